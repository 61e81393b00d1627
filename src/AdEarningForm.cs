/*
 * Shows a timed earnings boost that the player extends by watching a rewarded ad, as a slider and
 * an mm:ss countdown. Opening the form reads the add and max amounts from the parameter table,
 * then draws the remaining boost time from the stored start time and duration. Tapping the ad
 * button passes this form to the SDK manager as the ad source, which calls back into AdEvent. A
 * played ad stores new values, redraws the UI, fires a pooled event and sends statistics.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using GameFramework;
using GameFramework.Event;
using GameFramework.UI;
using UnityEngine;
using UnityEngine.UI;


namespace LorleVan
{
    public class AdEarningForm : UGuiForm, IAdSource
    {
        [SerializeField] private Slider Slider;
        [SerializeField] private Text CounterDownText;
        [SerializeField] private Button AdButton;
        [SerializeField] private Text AddTimeText;
        [SerializeField] private Button CloseButton;

        /// <summary>
        /// Seconds shown in the description text and handed to persistent data after each played
        /// ad. Read from the parameter table on every open.
        /// </summary>
        private int mAddSeconds;
        /// <summary>
        /// Denominator for the slider, so the slider is full only when the remaining time equals
        /// this maximum.
        /// </summary>
        private int mMaxAddSec;

        protected override void OnInit(object userData)
        {
            base.OnInit(userData);
        }

        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            var tween = GetComponents<DOTweenAnimation>().FirstOrDefault(p => p.id == "Shadow_In");
            // The tween is looked up on this object only, not on its children, unlike the close
            // animations.
            tween.DOPlayById("Shadow_In");
            CloseButton.onClick.RemoveAllListeners();
            CloseButton.onClick.AddListener(() => { AnimateClose(); });
            var template = LocalizeFormatHelper.GetLocalizedString("Income_Des");
            var param = GameEntry.DataTable.GetDataTable<DRParam>()
                .GetDataRow(p => p.Name == "Advertisement_Multiple_Add");
            mAddSeconds = int.Parse(param.Value);
            param = GameEntry.DataTable.GetDataTable<DRParam>()
                .GetDataRow(p => p.Name == "Advertisement_Multiple_Max");
            mMaxAddSec = int.Parse(param.Value);
            var newText = LocalizeFormatHelper.FormatValue(template, mAddSeconds);
            AddTimeText.text = newText;
            
            UpdateUI();
            AdButton.onClick.RemoveAllListeners();
            AdButton.onClick.AddListener(() =>
            {
                var sdkManager = Global.SDKManager.GetComponent<NORTETECManager>();
                sdkManager.ShowRewardVideo(this, AdType.AdEarning);
            });
        }

        /// <summary>
        /// True while the stored start time plus the stored duration (both read from persistent
        /// data) lies in the future. With no stored data it returns false.
        /// </summary>
        bool UnderEarning()
        { 
            var data = GameEntry.PersistentData.GetAdEarning();
            if (data != null)
            {
                DateTime start = (DateTime) data.Second;
                int duration = (int) data.First;
                if ((DateTime.Now - start).TotalSeconds < duration)
                {
                    return true;
                }

                return false;
            }

            return false;
        }

        void UpdateUI()
        {
            var data = GameEntry.PersistentData.GetAdEarning();
            if (data != null)
            {
                DateTime start = (DateTime) data.Second;
                int duration = (int) data.First;
                TimeSpan span = DateTime.Now - start;
                if (span.TotalSeconds < duration)
                {
                    // Example: duration 1800, elapsed 600.4 s and max 3600 give 1199.6 / 3600,
                    // about 0.33, with "19:59" as text.
                    Slider.value = (duration - (float) span.TotalSeconds) / mMaxAddSec;
                    int remain = duration - (int)span.TotalSeconds;
                    CounterDownText.text = String.Format("{0:D2}:{1:D2}",
                        remain / 60, remain % 60);
                    
                    // The coroutine is started by name, so it can only be stopped by name.
                    // Stopping first keeps two countdowns from ticking at once when this runs
                    // again after an ad.
                    StopCoroutine("CounterDownCo");
                    StartCoroutine("CounterDownCo", remain);
                }
                else
                {
                    Slider.value = 0;
                    CounterDownText.text = "00:00";
                }
            }
            else
            {
                CounterDownText.text = "00:00";
                Slider.value = 0;
            }
        }

        /// <summary>
        /// Counts down locally once per scaled-time second without rereading the clock. It only
        /// matches stored time again when UpdateUI restarts it. Example: 3 shows "00:03", "00:02",
        /// "00:01", then "00:00" after the last wait.
        /// </summary>
        IEnumerator CounterDownCo(int duration)
        {
            while (duration > 0)
            {
                Slider.value = duration / (float) mMaxAddSec;
                CounterDownText.text = String.Format("{0:D2}:{1:D2}",
                    duration / 60, duration % 60);
                duration--;
                yield return new WaitForSeconds(1.0f);
            }

            Slider.value = 0;
            CounterDownText.text = "00:00";
        }

        void AnimateClose()
        {
            var tween = GetComponentsInChildren<DOTweenAnimation>()
                .FirstOrDefault(p => p.id == "Frame_Out");
            // The callback is attached before playing, so the form closes only once the frame-out
            // animation has finished.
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
            // Rewinding every child tween puts the intro and outro animations back at their start
            // for the next open.
            var tweens = GetComponentsInChildren<DOTweenAnimation>();
            foreach (var t in tweens)
            {
                t.DORewind();
            }
        }

        void IAdSource.AdEvent(bool played, AdType adType)
        {
            if (adType == AdType.AdEarning && played)
            {
                var sdkManager = Global.SDKManager.GetComponent<NORTETECManager>();
                // Checked before the new values are stored, so the status reports whether a boost
                // was already running when the ad finished.
                var boostWasActive = UnderEarning();
                sdkManager.EarningAD.status = boostWasActive ? 1 : 0;
                sdkManager.SendEvent(SDKStatisticsEventType.EarningAD);
                // UpdateUI right after rereads the stored data, which restarts the countdown from
                // the new values.
                GameEntry.PersistentData.SetAdEarning(mAddSeconds, mMaxAddSec);
                UpdateUI();
                var evt = ReferencePool.Acquire<AdEarningEvent>();
                GameEntry.Event.Fire(this, evt);
                sdkManager.RAdSource.from = "earning2x";
                sdkManager.SendEvent(SDKStatisticsEventType.RewardAd);
            }
        }
    }
}
