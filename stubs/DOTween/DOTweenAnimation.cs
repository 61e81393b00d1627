// Stand-in for DOTween Pro's DOTweenAnimation and DOTweenPath components: the tween is made on Awake from the
// serialized settings (id, duration, delay, loops, autoPlay, autoKill) with the inspector's onComplete event as
// its completion callback (a later OnComplete from code replaces it, as in DOTween), and killed on destroy.
// Only timing and callbacks are simulated: the animated property (position, scale, colour, path) is not moved.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace DG.Tweening
{
    /// <summary>What DOTween Pro's animation components share: the settings and the tween made from them.</summary>
    public abstract class ABSAnimationComponent : MonoBehaviour
    {
        public string id = "";
        public float duration = 1f;
        public float delay;
        public int loops = 1;
        public bool autoPlay;   // Unity's inspector default is true; the views set it where a tween plays by itself
        public bool autoKill;   // Unity's inspector default is true; off here so played-again tweens stay alive
        public UnityEvent onComplete = new UnityEvent();
        [NonSerialized] public Tween tween;

        /// <summary>What the tween is registered under: DOTweenAnimation's calls by id act on its GameObject.</summary>
        protected virtual object Target { get { return this; } }

        void Awake()
        {
            tween = new Tween(Target, id, duration, delay, loops, autoKill);
            Tween created = tween;
            created.onKill = () => { if (tween == created) tween = null; };
            if (onComplete != null) created.onComplete = onComplete.Invoke;
            if (autoPlay) created.Play();
        }

        void OnDestroy()
        {
            if (tween != null) tween.Kill();
            tween = null;
        }
    }

    public class DOTweenAnimation : ABSAnimationComponent
    {
        protected override object Target { get { return gameObject; } }

        // The *ById and target calls act on every tween of this GameObject, as DOTween.Play(gameObject, id) does.
        public void DOPlayById(string id) { TweenRunner.Play(gameObject, id); }
        public void DORestartById(string id) { TweenRunner.Restart(gameObject, id); }
        public void DOPause() { TweenRunner.Pause(gameObject); }

        // Rewinds every DOTweenAnimation on this GameObject, last first, as DOTween Pro does.
        public void DORewind()
        {
            DOTweenAnimation[] anims = GetComponents<DOTweenAnimation>();
            for (int i = anims.Length - 1; i >= 0; i--)
                if (anims[i].tween != null) anims[i].tween.Rewind();
        }
    }

    public class DOTweenPath : ABSAnimationComponent
    {
        public void DORestart() { if (tween != null) tween.Restart(); }
        public void DORewind() { if (tween != null) tween.Rewind(); }
    }
}
