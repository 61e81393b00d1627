/*
 * Offers a level-based coin bonus that the player collects either as it is or multiplied by
 * watching a rewarded ad. Opening the form reads the multiplier from the parameter table and the
 * bonus from the player's level row. It also resets the closing flag and wires both buttons. Each
 * path animates the form out, fires a pooled closed event carrying the amount and sends bonus
 * statistics. The shared closing flag lets only the first path pay.
 */
using System.Linq;
using DG.Tweening;
using GameFramework;
using GameFramework.Event;
using GameFramework.UI;
using UnityEngine;
using UnityEngine.UI;


namespace LorleVan
{
    public class BonusForm : UGuiForm, IAdSource
    {
        [SerializeField] private Button CloseButton;
        [SerializeField] private Text CoinText;
        [SerializeField] private Button AdButton;
        [SerializeField] private Text TimesText;

        /// <summary>
        /// Multiplier applied to the bonus when a played ad pays out. It also goes to statistics as
        /// the multiple type.
        /// </summary>
        private int times;
        /// <summary>
        /// Base bonus from the player's level row, paid unchanged by the close button.
        /// </summary>
        private BigInteger bonus;
        // Set by the first payout, so a second tap or an ad during the exit animation pays nothing more.
        private bool closing;

        protected override void OnInit(object userData)
        {
            base.OnInit(userData);
        }

        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            var tween = GetComponents<DOTweenAnimation>().FirstOrDefault(p => p.id == "Shadow_In");
            tween.DOPlayById("Shadow_In");
            // The same form object can be opened again after it closed, so the flag must be
            // cleared here or no payout would ever happen again.
            closing = false;
            CloseButton.onClick.RemoveAllListeners();
            CloseButton.onClick.AddListener(() =>
            {
                if (closing)
                {
                    return;
                }
                closing = true;
                AnimateClose();
                var evt = ReferencePool.Acquire<BonusFormClosedEvent>();
                evt.Bonus = bonus;
                GameEntry.Event.Fire(this, evt);
                var sdkManager = Global.SDKManager.GetComponent<NORTETECManager>();
                // Type 1 marks the plain, unmultiplied payout in statistics.
                sdkManager.Bonus.multiple_type = 1;
                sdkManager.Bonus.level = GameEntry.PersistentData.GetPlayerLevel();
                sdkManager.SendEvent(SDKStatisticsEventType.Bonus);
            });
            AdButton.onClick.RemoveAllListeners();
            AdButton.onClick.AddListener(() =>
            {
                var sdkManager = Global.SDKManager.GetComponent<NORTETECManager>();
                sdkManager.ShowRewardVideo(this, AdType.BonusAd);
                // The source and the reward-ad statistic are sent as soon as the ad is requested,
                // before its result is known.
                sdkManager.RAdSource.from = "bonus";
                sdkManager.SendEvent(SDKStatisticsEventType.RewardAd);
            });
            var param = GameEntry.DataTable.GetDataTable<DRParam>()
                .GetDataRow(p => p.Name == "Bonus_Multiple");
            times = int.Parse(param.Value);
            TimesText.text = string.Format("x{0}", times);

            var level = GameEntry.PersistentData.GetPlayerLevel();
            var drPlayerLevel = GameEntry.DataTable.GetDataTable<DRPlayerLevel>().GetDataRow(level);
            // If the level has no row, bonus keeps whatever value it held before, and the coin
            // text is not updated.
            if (drPlayerLevel != null)
            {
                bonus = drPlayerLevel.Bonus;
                CoinText.text = bonus.CustomString();
            }
        }

        void AnimateClose()
        {
            var tween = GetComponentsInChildren<DOTweenAnimation>()
                .FirstOrDefault(p => p.id == "Frame_Out");
            tween.tween.OnComplete(() => { Close(); });
            tween.DOPlayById("Frame_Out");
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
            var tweens = GetComponentsInChildren<DOTweenAnimation>();
            foreach (var t in tweens)
            {
                t.DORewind();
            }
        }

        /// <summary>
        /// Ignores unplayed ads, other ad types, and ads that finish after the close button has
        /// already paid.
        /// </summary>
        public void AdEvent(bool played, AdType adType)
        {
            if (played && adType == AdType.BonusAd && !closing)
            {
                closing = true;
                // The ad path closes the form itself and fires its own closed event with the
                // multiplied bonus; only the first of the two payouts is made.
                AnimateClose();
                var evt = ReferencePool.Acquire<BonusFormClosedEvent>();
                // Example: a bonus of 500 with a multiplier of 3 sends 1500, and statistics record
                // multiple type 3.
                evt.Bonus = bonus * times;
                GameEntry.Event.Fire(this, evt);
                var sdkManager = Global.SDKManager.GetComponent<NORTETECManager>();
                sdkManager.Bonus.level = GameEntry.PersistentData.GetPlayerLevel();
                sdkManager.Bonus.multiple_type = this.times;
                sdkManager.SendEvent(SDKStatisticsEventType.Bonus);
            }
        }
    }
}
