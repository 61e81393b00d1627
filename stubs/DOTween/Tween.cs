// Stand-in for DOTween (DG.Tweening): Tween with its play state (delay, loops, complete, killed), the OnComplete /
// OnPlay settings (each sets the single callback, as DOTween does), and the tween manager's per-frame update
// (TweenRunner.Step, called by the engine's player loop) and its lookups by target and id.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal object target;
        internal string id;
        internal float duration, delay, elapsed, elapsedDelay;
        internal int loops = 1;
        internal bool autoKill, active = true, isPlaying, isComplete, playedOnce, delayComplete;
        internal TweenCallback onComplete, onPlay, onKill;

        internal Tween(object target, string id, float duration, float delay, int loops, bool autoKill)
        {
            this.target = target;
            this.id = id;
            this.duration = Math.Max(0f, duration);
            this.delay = delay;
            this.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
            this.autoKill = autoKill;
            delayComplete = delay <= 0f;
            TweenRunner.s_Tweens.Add(this);
        }

        // Each sets the single callback, replacing the earlier one (instance methods: src calls them without using DG.Tweening).
        public Tween OnComplete(TweenCallback action) { if (active) onComplete = action; return this; }
        public Tween OnPlay(TweenCallback action) { if (active) onPlay = action; return this; }

        public bool IsPlaying() { return active && isPlaying; }

        internal void Play()
        {
            if (!active || isPlaying || isComplete) return;
            isPlaying = true;
            if (playedOnce && delayComplete) Call(onPlay);
        }

        internal void Pause() { if (active) isPlaying = false; }

        internal void Rewind()
        {
            if (!active) return;
            isPlaying = false;
            isComplete = false;
            elapsed = 0f;
            elapsedDelay = 0f;
            delayComplete = delay <= 0f;
        }

        internal void Restart()
        {
            if (!active) return;
            bool wasPaused = !isPlaying;
            Rewind();
            isPlaying = true;
            if (wasPaused && playedOnce && delayComplete) Call(onPlay);
        }

        internal void Kill()
        {
            if (!active) return;
            active = false;
            isPlaying = false;
            TweenRunner.s_Tweens.Remove(this);
            Call(onKill);
        }

        // One frame of the tween: the delay first, then the loops; infinite loops (-1) never complete.
        internal void Update(float dt)
        {
            if (!delayComplete)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay - TweenRunner.Epsilon) return;
                dt = elapsedDelay - delay;
                elapsedDelay = delay;
                delayComplete = true;
                if (playedOnce) Call(onPlay);
                if (!active || !isPlaying) return;
            }
            if (!playedOnce)
            {
                playedOnce = true;
                Call(onPlay);
                if (!active || !isPlaying) return;
            }
            elapsed += dt;
            if (loops < 0 || elapsed < duration * loops - TweenRunner.Epsilon) return;
            elapsed = duration * loops;
            isPlaying = false;
            isComplete = true;
            Call(onComplete);
            if (autoKill && active && isComplete && !isPlaying) Kill();
        }

        private static void Call(TweenCallback callback) { if (callback != null) callback(); }
    }

    // The tween manager: every live tween, stepped once a frame by the player loop.
    public static class TweenRunner
    {
        internal const float Epsilon = 1e-4f;
        internal static readonly List<Tween> s_Tweens = new List<Tween>();

        // Advances every tween that is playing at the start of the frame; tweens played by a callback start next frame.
        public static void Step(float dt)
        {
            foreach (Tween t in s_Tweens.FindAll(t => t.isPlaying))
                if (t.active && t.isPlaying) t.Update(dt);
        }

        // DOTween.Play / Pause / Restart(target[, id]): act on the live tweens with that target (and id).
        internal static void Play(object target, string id = null) { ForEach(target, id, t => t.Play()); }
        internal static void Pause(object target) { ForEach(target, null, t => t.Pause()); }
        internal static void Restart(object target, string id = null) { ForEach(target, id, t => t.Restart()); }
        internal static void Kill(object target) { ForEach(target, null, t => t.Kill()); }

        private static void ForEach(object target, string id, Action<Tween> action)
        {
            foreach (Tween t in s_Tweens.FindAll(t => ReferenceEquals(t.target, target) && (id == null || t.id == id)))
                action(t);
        }
    }
}
