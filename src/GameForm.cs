/*
 * Main in-game HUD form showing coins, diamonds, player level progress, a level-up button, a timed
 * double-earnings panel and a bonus item that appears again and again. OnInit wires the buttons
 * once. OnOpen reads saved values, fires GameFormShown, subscribes to the ad-earning and
 * bonus-closed events (unsubscribed in OnClose) and starts the bonus timer. The displayed coin
 * count lives in startCoinCnt and is animated toward the saved count. Coroutine handles are kept
 * so a restart can stop the previous run, and UpdateScoreCoinsUI is the public entry point that
 * moves the level slider as the score changes.
 */
using DG.Tweening;
using GameFramework;
using GameFramework.DataTable;
using GameFramework.Event;
using GameFramework.Resource;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace LorleVan
{
    /// <summary>
    /// All its data is read from and written to GameEntry.PersistentData. The fields here only hold
    /// what is currently on screen and the running coroutines.
    /// </summary>
    public class GameForm : IPxLayout, IAdSource
    {
        [SerializeField] private GameObject TopPanel;
        [SerializeField] private Text LevelText;
        [SerializeField] private Slider LevelSlider;
        [SerializeField] private GameObject LevelButtonCont;
        [SerializeField] private Button LevelButton;
        [SerializeField] private Text DiamondText;
        [SerializeField] private Text CoinText;
        [SerializeField] private Image CoinImage;
        [SerializeField] private Button AdEarningButton;
        [SerializeField] private Image ImgEarningCont;
        [SerializeField] private Slider EarningSlider;
        [SerializeField] private Text EarningFacText;
        [SerializeField] private Text EarningText;
        [SerializeField] private Button ShopButton;
        [SerializeField] private Button TaskButton;
        [SerializeField] private Button SettingButton;
        [SerializeField] private Button SwitchSceneButton;
        /// <summary>
        /// The coin value currently on screen. UpdateCoinsCo counts from it to the saved count and
        /// stores the target only when it finishes, so an interrupted animation leaves this value
        /// at its older number.
        /// </summary>
        BigInteger startCoinCnt;
        /// <summary>
        /// Remaining double-earnings time, stored as an offset from midnight of 2001-01-01 so that
        /// "HH:mm:ss" prints it directly. For example, 90 seconds left prints "00:01:30".
        /// </summary>
        private DateTime EarningCounterDownTime;
        Coroutine earningCoroutine;
        Coroutine coinCoroutine;

        /// <summary>
        /// The bonus prefab is created the first time it is needed and then reused. Null means it
        /// has not been loaded yet.
        /// </summary>
        private GameObject BonusObject;
        private Coroutine bonusCoroutine;

        protected override void OnInit(object userData)
        {
            base.OnInit(userData);
            BonusObject = null;
            LevelButton.onClick.RemoveAllListeners();
            // The level is capped at 200. At the cap a click only plays the tap sound. Below it,
            // the level goes up by one, the score resets to 0, the button gives way to the slider
            // (animated back to 0) and two level-up events fire. For example, clicking at level
            // 199 saves 200.
            LevelButton.onClick.AddListener(() =>
            {
                SoundExtension.PlaySound(GameEntry.Sound, Constant.Sound.ButtonTap);
                int level = GameEntry.PersistentData.GetPlayerLevel();
                if (level >= 200)
                {
                    return;
                }
                // The pre-increment stores the new level, and the same value is later shown by
                // UpdateLevelText.
                GameEntry.PersistentData.SetPlayerLevel(++level);
                GameEntry.PersistentData.SetScore(0);
                LevelButtonCont.gameObject.SetActive(false);
                StartCoroutine(SetLevelSliderValue(0f, .2f));
                LevelSlider.gameObject.SetActive(true);

                CommonEvent evt = ReferencePool.Acquire<CommonEvent>();
                evt.EventType = CommonEventType.PlayerLevelUpgrade;
                GameEntry.Event.Fire(this, evt);

                OutletGroupEventArgs outletEvt = ReferencePool.Acquire<OutletGroupEventArgs>();
                outletEvt.EventType = OutletGroupEventArgs.OutletGroupEventType.PlayerLevelUp;
                GameEntry.Event.Fire(this, outletEvt);
                UpdateLevelText();
            });
            AdEarningButton.onClick.RemoveAllListeners();
            // This button opens AdEarningForm without the tap sound that the other menu buttons
            // play.
            AdEarningButton.onClick.AddListener(() =>
            {
                GameEntry.UI.OpenUIForm(UIFormId.AdEarningForm);
            });
            OpenOnClick(ShopButton, UIFormId.ShopForm);
            OpenOnClick(TaskButton, UIFormId.TaskForm);
            OpenOnClick(SettingButton, UIFormId.SettingForm);
            OpenOnClick(SwitchSceneButton, UIFormId.SwitchScene);
        }

        /// <summary>
        /// A menu button opens its form.
        /// </summary>
        private void OpenOnClick(Button button, UIFormId formId)
        {
            // Clearing the listeners first leaves exactly one handler, even if this is called
            // again for the same button.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                SoundExtension.PlaySound(GameEntry.Sound, Constant.Sound.ButtonTap);
                GameEntry.UI.OpenUIForm(formId);
            });
        }

        /// <summary>
        /// Only one bonus timer should run: any pending one is stopped before a new wait starts. It
        /// is called from OnOpen, when the bonus path finishes, and after the bonus form closes.
        /// </summary>
        private void HandleBonus()
        {
            if(bonusCoroutine != null)
            {
                StopCoroutine(bonusCoroutine);
            }
            bonusCoroutine = StartCoroutine(BonusCo());
        }

        private IEnumerator BonusCo()
        {
            // The delay comes from the DRParam row named "Bonus_Show", and its Value must be
            // integer text. For example, "30" gives a 30-second wait, while text that is not an
            // integer makes int.Parse throw.
            DRParam param = GameEntry.DataTable.GetDataTable<DRParam>().GetDataRow(p => p.Name == "Bonus_Show");
            float seconds = int.Parse(param.Value);
            yield return new WaitForSeconds(seconds);
            if (BonusObject == null)
            {
                // On first use the prefab is loaded asynchronously and instantiated under this
                // form. Its DOTweenPath and Button are wired once inside the load callback.
                GameEntry.Resource.LoadAsset(AssetUtility.GetUIItemAssets("B_Reward"), new LoadAssetCallbacks((assetName, asset, duration, userData) =>
                {
                    this.BonusObject = Instantiate<GameObject>(asset as GameObject, transform);
                    BonusObject.SetActive(true);
                    DOTweenPath path = BonusObject.GetComponentInChildren<DOTweenPath>();
                    // When the path ends untapped, the item hides and the timer restarts, so it
                    // comes back every cycle.
                    path.tween.OnComplete(() =>
                    {
                        BonusObject.SetActive(false);
                        HandleBonus();
                    });
                    Button button = BonusObject.GetComponentInChildren<Button>();
                    button.onClick.RemoveAllListeners();
                    // A tap does not restart the timer. The next cycle begins only when
                    // BonusFormClosedEvent reaches OnBonusFormClosed.
                    button.onClick.AddListener(() =>
                    {
                        BonusObject.SetActive(false);
                        GameEntry.UI.OpenUIForm(UIFormId.BonusForm);
                    });
                }));
            }
            else
            {
                // The reused item is rewound before it is shown, so it starts at the start of its
                // path rather than where it last stopped.
                DOTweenPath path = BonusObject.GetComponentInChildren<DOTweenPath>();
                path.DORewind();
                BonusObject.SetActive(true);
                path.DORestart();
            }

            // Cleared once the wait is over. In the first-use case the asset may still be loading
            // when this runs.
            bonusCoroutine = null;
        }


        /// <summary>
        /// startCoinCnt is set to the saved count before UpdateCoinText. This makes the difference
        /// zero, so the coin text is written at once with no counting animation.
        /// </summary>
        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            earningCoroutine = null;
            startCoinCnt = GameEntry.PersistentData.GetCoinCount();
            GameEntry.UnloadSplash();
            DOTweenAnimation anim = TopPanel.GetComponent<DOTweenAnimation>();
            anim.DOPlayById("TopFrame_In");
            UpdateCoinText();
            UpdateDiamondText();
            UpdateLevelText();

            CommonEvent evt = ReferencePool.Acquire<CommonEvent>();
            evt.EventType = CommonEventType.GameFormShown;
            GameEntry.Event.Fire(this,evt);
            LevelSlider.value = 0f;

            // Both subscriptions are removed in OnClose, which keeps them from stacking across
            // repeated opens.
            GameEntry.Event.Subscribe(AdEarningEvent.EventId, OnGetAdEarning);
            GameEntry.Event.Subscribe(BonusFormClosedEvent.EventId, OnBonusFormClosed);
            UpdateEarningPanel();
            HandleBonus();
        }

        private void OnBonusFormClosed(object sender, GameEventArgs e)
        {
            // Adds the bonus from the event to the saved coins. UpdateCoinText then counts the
            // display up from the old value.
            GameEntry.PersistentData.SetCoinCount(GameEntry.PersistentData.GetCoinCount() + ((BonusFormClosedEvent)e).Bonus);
            UpdateCoinText();
            HandleBonus();
        }

        private void OnGetAdEarning(object sender, GameEventArgs e)
        {
            UpdateEarningPanel();
        }

        /// <summary>
        /// GetAdEarning's pair holds the duration in seconds (First) and the start time (Second).
        /// Within that window, earnings are set to x2 and the countdown restarts. For example, with
        /// a duration of 600 and 150 seconds elapsed, the slider is 0.75 and the text reads
        /// "00:07:30". Otherwise the panel is hidden, while the button's parent is always shown.
        /// </summary>
        public void UpdateEarningPanel()
        {
            bool showEarning = false;
            ObjectPair pair = GameEntry.PersistentData.GetAdEarning();
            AdEarningButton.transform.parent.gameObject.SetActive(true);
            if (pair != null)
            {
                DateTime setTime = (DateTime)pair.Second;
                int seconds = (int)pair.First;
                TimeSpan diff = DateTime.Now - setTime;
                if (diff.TotalSeconds <= seconds)
                {
                    showEarning = true;
                    BurgerUtility.AdEarning = 2;
                    EarningFacText.text = string.Format("x{0}", 2);
                    EarningSlider.value = 1 - (float)(diff.TotalSeconds / seconds);
                    EarningCounterDownTime = new DateTime(2001, 1, 1, 0, 0, 0);
                    EarningCounterDownTime = EarningCounterDownTime.AddSeconds(seconds - diff.TotalSeconds);
                    EarningText.text = EarningCounterDownTime.ToString("HH:mm:ss");
                    // Stopping the running countdown first keeps each ad-earning event from adding
                    // a second ticker.
                    if (earningCoroutine != null)
                    {
                        StopCoroutine(earningCoroutine);
                    }
                    earningCoroutine = StartCoroutine(EarningCounterDown(setTime, seconds));
                }
            }
            if (showEarning)
            {
                ImgEarningCont.gameObject.SetActive(true);
                DOTweenAnimation anim = ImgEarningCont.gameObject.GetComponent<DOTweenAnimation>();
                // Rewinding returns the panel's animation to its first frame, which can matter if
                // an earlier "earning2x_Out" left it hidden.
                anim.DORewind();
            }
            else
            {
                ImgEarningCont.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Ticks once a second, recomputing the remaining time from setTime. Once the time runs
        /// out, the offset falls before 2001-01-01 and the loop ends. Each tick displays the value
        /// computed on the tick before.
        /// </summary>
        private IEnumerator EarningCounterDown(DateTime setTime, int seconds)
        {
            DateTime orgDt = new DateTime(2001, 1, 1, 0, 0, 0);
            while (EarningCounterDownTime >= orgDt)
            {
                TimeSpan diff = DateTime.Now - setTime;
                EarningSlider.value = 1 - (float)(diff.TotalSeconds / seconds);
                EarningText.text = EarningCounterDownTime.ToString("HH:mm:ss");
                EarningCounterDownTime = orgDt.AddSeconds(seconds - diff.TotalSeconds);
                yield return new WaitForSeconds(1f);
            }
            // After expiry, both BurgerUtility multipliers return to 1 and the panel plays its
            // "earning2x_Out" animation.
            EarningSlider.value = 0;
            EarningText.text = "0:0:0";
            BurgerUtility.CoinTimes = 1;
            BurgerUtility.AdEarning = 1;
            DOTweenAnimation anim = ImgEarningCont.GetComponent<DOTweenAnimation>();
            anim.DOPlayById("earning2x_Out");
            AdEarningButton.transform.parent.gameObject.SetActive(true);
        }

        /// <summary>
        /// Counts the displayed coins from startCoinCnt to the saved count over duration, in
        /// integer percent steps of 0 to 100. For example, from 1000 to 1500 at the halfway point,
        /// v is 50 and the text shows 1000 + 500 * 50 / 100 = 1250. Both Lerp forms reduce to
        /// time/duration, so the increase flag only decides whether the zoom animation plays.
        /// </summary>
        private IEnumerator UpdateCoinsCo(float duration)
        {
            float time = 0;
            bool increase = true;
            var tagCoin = GameEntry.PersistentData.GetCoinCount();
            BigInteger orgCoin = startCoinCnt;
            var diff = tagCoin - startCoinCnt;
            if(diff < 0)
            {
                increase = false;
            }
            else if(diff == 0)
            {
                // No change means the final text is set and the method returns. startCoinCnt
                // already equals the target.
                CoinText.text = tagCoin.CustomString();
                yield break;
            }
            else
            {
                UIExtension.PlayCoinAnimation(CoinImage, "Resource_Zoom");
            }
            while (time < duration)
            {
                time += Time.deltaTime;
                int v;
                if (increase)
                {
                    v = (int)(Mathf.Lerp(0, 1, time / duration) * 100);
                }
                else
                {
                    v = (int)(Mathf.Lerp(1, 0, 1-time / duration) * 100);
                }
                CoinText.text = (orgCoin + diff * v / 100).CustomString();
                yield return new WaitForEndOfFrame();
            }
            // The exact target is written at the end, because the last step may stop short of 100
            // percent. Storing it makes it the start of the next animation.
            CoinText.text = tagCoin.CustomString();
            startCoinCnt = tagCoin;
        }

        public void UpdateDiamondText()
        {
            DiamondText.text = string.Format("{0}", GameEntry.PersistentData.GetDiamondCount());
        }

        /// <summary>
        /// Each call restarts the 0.5-second count from the coins currently shown.
        /// </summary>
        private void UpdateCoinText()
        {
            if (coinCoroutine != null)
            {
                StopCoroutine(coinCoroutine);
            }
            coinCoroutine = StartCoroutine(UpdateCoinsCo(.5f));
        }
        private void UpdateLevelText()
        {
            // The localized "Level_Level" format gets the saved level filled in, so ChangeLanguage
            // can rebuild it.
            string levelFormat = LocalizeFormatHelper.GetLocalizedString("Level_Level");
            int level = GameEntry.PersistentData.GetPlayerLevel();
            LevelText.text = LocalizeFormatHelper.FormatValue(levelFormat, level);
        }

        /// <summary>
        /// Moves the slider from its current value to value, frame by frame over duration, and then
        /// snaps it to value exactly.
        /// </summary>
        private IEnumerator SetLevelSliderValue(float value, float duration)
        {
            float time = 0;
            float orgValue = LevelSlider.value;
            while (time < duration)
            {
                time += Time.deltaTime;
                LevelSlider.value = Mathf.Lerp(orgValue, value, time / duration);
                yield return new WaitForEndOfFrame();
            }
            LevelSlider.value = value;
        }

        /// <summary>
        /// Compares the saved score with the Target of the DRPlayerLevel row for the next level.
        /// Reaching the target hides the slider and shows the level-up button. Below the target the
        /// slider moves to a fraction from DivideFloatLessOne. If there is no next row, the slider
        /// is shown full and the button stays hidden.
        /// </summary>
        public void UpdateScoreCoinsUI()
        {
            var score = GameEntry.PersistentData.GetScore();
            UpdateCoinText();
            UpdateLevelText();

            int level = GameEntry.PersistentData.GetPlayerLevel();
            DRPlayerLevel nextPlayerLevel = GameEntry.DataTable.GetDataTable<DRPlayerLevel>().GetDataRow(level + 1);
            if (nextPlayerLevel != null)
            {
                if (score >= nextPlayerLevel.Target)
                {
                    StartCoroutine(SetLevelSliderValue(1f, .2f));
                    LevelSlider.gameObject.SetActive(false);
                    LevelButtonCont.gameObject.SetActive(true);
                }
                else
                {
                    // A score of 0, as right after a level-up, snaps the slider to 0 with no
                    // animation.
                    if (score == 0)
                    {
                        LevelSlider.value = 0f;
                    }
                    else
                    {
                        float v = score.DivideFloatLessOne(nextPlayerLevel.Target);
                        StartCoroutine(SetLevelSliderValue(v, .2f));
                    }
                }
            }
            else
            {
                LevelSlider.gameObject.SetActive(true);
                LevelButtonCont.gameObject.SetActive(false);
                LevelSlider.value = 1f;
            }
        }

        /// <summary>
        /// Only the level text is built from a localized format on this form, so it is the only
        /// text rebuilt here.
        /// </summary>
        public void ChangeLanguage()
        {
            UpdateLevelText();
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

        /// <summary>
        /// Unsubscribes the two handlers that OnOpen subscribed.
        /// </summary>
        protected override void OnClose(object userData)
        {
            base.OnClose(userData);
            GameEntry.Event.Unsubscribe(AdEarningEvent.EventId, OnGetAdEarning);
            GameEntry.Event.Unsubscribe(BonusFormClosedEvent.EventId, OnBonusFormClosed);
        }

        void IAdSource.AdEvent(bool played, AdType adType)
        {
        }

    }
}
