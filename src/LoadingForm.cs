/*
 * Plays the loading screen's Shadow_In animation on open and stores itself in Global.LoadingFrom.
 * On close, its tweens are rewound for the next showing.
 */
using GameFramework.Event;
using System.Linq;
using DG.Tweening;

namespace LorleVan
{
    public class LoadingForm : UGuiForm
    {
        protected override void OnInit(object userData)
        {
            base.OnInit(userData);
        }

        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            var anims = GetComponents<DOTweenAnimation>();
            var shadowIn = anims.FirstOrDefault(p => p.id == "Shadow_In");
            shadowIn.DOPlayById("Shadow_In");

            // Puts this form in a shared static field, where other code can reach the loading
            // screen; OnClose does not reset that field.
            Global.LoadingFrom = this;
        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        protected override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(elapseSeconds, realElapseSeconds);
        }

        protected override void OnClose(object userData)
        {
            base.OnClose(userData);
            // Uses GetComponents, so only tweens on this object itself are rewound, not those on
            // its children, matching the lookup in OnOpen.
            var anims = GetComponents<DOTweenAnimation>();
            foreach (var anim in anims)
            {
                anim.DORewind();
            }
        }
    }
}
