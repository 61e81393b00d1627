/*
 * Drives a burger worker's animations. PlayPress queues the press clip. PressPlayed queues the
 * walk clip, restarts the Turn_Right tween and fires a BurgerWorkerPress event.
 */
using DG.Tweening;
using System.Linq;
using UnityEngine;

namespace LorleVan
{
    public class BurgerManager : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {

        }

        void PressPlayed(int cnt)
        {
            Animation animation = GetComponent<Animation>();
            animation.PlayQueued("W2_Walk");

            DOTweenAnimation doTween = GetComponents<DOTweenAnimation>().FirstOrDefault(p => p.id == "Turn_Right");           
            doTween.DORestartById("Turn_Right");

            // The event object comes from the framework's reference pool rather than being created
            // with new.
            var eve = GameFramework.ReferencePool.Acquire<OutletGroupEventArgs>();
            eve.EventType = OutletGroupEventArgs.OutletGroupEventType.BurgerWorkerPress;
            GameEntry.Event.Fire(this, eve);
        }

        public void PlayPress()
        {
            Animation animation = GetComponent<Animation>();
            animation.PlayQueued("W2_Press");
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
