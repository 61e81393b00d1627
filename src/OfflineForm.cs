/*
 * Shows the offline earnings passed in at open, rolls the number up, and pays either the plain
 * amount on close or a multiplied amount after a finished reward video. The multiplier comes from
 * the Advertisement_Offline parameter row and is shown as "x3"-style text. A shared closing flag
 * lets only the first payout through. Both paths fire the same GotOfflineBonus event and run the
 * same exit animation. Closing clears Global.OfflineFormShown.
 */
using GameFramework;
using GameFramework.Event;
using System.Linq;
using System.Numerics;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace LorleVan
{
    public class OfflineForm : UGuiForm, IAdSource
    {
        [SerializeField]
        private Button AdButton;
        [SerializeField]
        private Button CloseButton;
        [SerializeField]
        private Text RewardText;
        [SerializeField]
        private Text TimesText;

        /// <summary>
        /// coins is the offline amount given at open; times is the ad multiplier, also shown in
        /// TimesText.
        /// </summary>
        private BigInteger coins;
        private int times;
        // Set by the first payout, so a second tap or an ad during the exit animation pays nothing more.
        private bool closing;
        public OfflineForm()
        {
        }

        protected override void OnInit(object userData)
        {
            base.OnInit(userData);
        }

        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);

            var anims = GetComponentsInChildren<DOTweenAnimation>();
            var shadowIn = anims.FirstOrDefault(p => p.id == "Shadow_In");
            var frameIn = anims.FirstOrDefault(p => p.id == "Frame_In");
            RewardText.text = "0";
            frameIn.tween.OnPlay(() =>
            {
                StartCoroutine(RollCoinTextCo(0.3f));
            });
            shadowIn.DOPlayById("Shadow_In");

            // userData must be a boxed BigInteger; any other type, or null, makes this unboxing
            // cast throw.
            coins = (BigInteger)userData;
            closing = false;
            AdButton.onClick.RemoveAllListeners();
            // Starts the reward video with this form as source; the payout comes later through
            // AdEvent.
            AdButton.onClick.AddListener(() =>
            {
                GameEntry.Sound.PlaySound((int)UIAudioType.UISwitch);

                var nortetec = Global.SDKManager.GetComponent<NORTETECManager>();
                nortetec.ShowRewardVideo(this, AdType.Offline);
                nortetec.RAdSource.from = "offline";
                nortetec.SendEvent(SDKStatisticsEventType.RewardAd);
            });
            CloseButton.onClick.RemoveAllListeners();
            CloseButton.onClick.AddListener(() =>
            {
                if (closing)
                {
                    return;
                }
                closing = true;
                GameEntry.Sound.PlaySound((int)UIAudioType.UISwitch);

                BigInteger coinCount = GameEntry.PersistentData.GetCoinCount();
                PlaySound((int)SoundId.GetCoin);
                // Adds the plain amount: with 1000 coins and 400 offline coins, the saved count
                // becomes 1400.
                GameEntry.PersistentData.SetCoinCount(coins + coinCount);
                SendEvent();
                AnimationClose();
            });

            // The default is 3 when the table has no row; int.Parse throws on a non-integer Value.
            times = 3;
            var paramRow = GameEntry.DataTable.GetDataTable<DRParam>().GetDataRow(p => p.Name == "Advertisement_Offline");
            if (paramRow != null)
            {
                times = int.Parse(paramRow.Value);
            }
            TimesText.text = string.Format("x{0}", times);
        }

        private System.Collections.IEnumerator RollCoinTextCo(float duration)
        {
            yield return new WaitForSeconds(0.3f);
            float time = 0;
            while (time < duration)
            {
                time += Time.deltaTime;
                int percent = (int)(Mathf.Lerp(0, 1, time / duration) * 100);
                var curr = coins * percent / 100;
                RewardText.text = curr.CustomString();
                yield return new WaitForEndOfFrame();
            }
            RewardText.text = coins.CustomString();

            // Here the entry animation is taken from the close button itself, not from its parent.
            var buttonIn = CloseButton.GetComponent<DOTweenAnimation>();
            buttonIn.DOPlayById("Button_In");
        }

        /// <summary>
        /// No ExtraData is set, so listeners cannot tell the ad payout from the plain one.
        /// </summary>
        private void SendEvent()
        {
            var lEvent = ReferencePool.Acquire<CommonEvent>();
            lEvent.EventType = CommonEventType.GotOfflineBonus;
            GameEntry.Event.Fire(this, lEvent);
        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        private void AnimationClose()
        {
            var anims = GetComponentsInChildren<DOTweenAnimation>();
            var shadowOut = anims.FirstOrDefault(p => p.id == "Shadow_Out");
            // Close runs when Shadow_Out completes, though only Frame_Out is started here.
            shadowOut.tween.OnComplete(() =>
            {
                Close();
            });
            var frameOut = anims.FirstOrDefault(p => p.id == "Frame_Out");
            frameOut.DOPlayById("Frame_Out");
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
            var anims = GetComponentsInChildren<DOTweenAnimation>();
            foreach (var anim in anims)
            {
                anim.DORewind();
            }
            // Cleared on every close, so the shared flag reports the form as no longer shown.
            Global.OfflineFormShown = false;
        }

        public void AdEvent(bool played, AdType adType)
        {
            if (played && adType == AdType.Offline && !closing)
            {
                closing = true;
                BigInteger coinCount = GameEntry.PersistentData.GetCoinCount();
                PlaySound((int)SoundId.GetCoin);
                // With 400 offline coins and times 3, 1200 are added; the multiplied amount
                // replaces the plain one.
                GameEntry.PersistentData.SetCoinCount(coins * times + coinCount);
                SendEvent();
                AnimationClose();
            }
        }
    }
}
