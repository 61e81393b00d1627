/*
 * Drives an upgrade form for one data row, which is a burger, an elevator or a restaurant
 * depending on the type of the object passed to OnOpen. OnOpen wires the close button, the upgrade
 * button and four step buttons (1x, 10x, 50x, Max). UpdateButtonsStatus enables the steps that the
 * remaining levels allow, then UpdateUpButtonText sets the shared fields upLevel and cost, and
 * UpdateUI uses upLevel to draw the level text, the boots slider and the detail panel. Pressing
 * upgrade spends cost, stores the new level, swaps in the row for that level and runs the same
 * refresh again. Closing plays a frame tween, and the form closes when that tween completes.
 */
using DG.Tweening;
using GameFramework;
using GameFramework.Resource;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityGameFramework.Runtime;
using Random = UnityEngine.Random;

namespace LorleVan
{
    /// <summary>
    /// All per-open state sits in the fields below and is reset or rebuilt in OnOpen, so a reopened
    /// form starts from the row it was given.
    /// </summary>
    public class LevelUpBase : UGuiForm
    {
        /// <summary>
        /// Button1x, Button10x, Button50x and ButtonMax are stored in ButtonList at indexes 0 to 3,
        /// and those indexes are the values that selectedIndex and UpdateUpButtonText work with.
        /// </summary>
        [SerializeField]
        private Button CloseButton, UpButton, Button1x, Button10x, Button50x, ButtonMax;
        /// <summary>
        /// Shown only when no levels remain above the current row; all four step buttons are
        /// disabled at the same time.
        /// </summary>
        [SerializeField]
        private Image ImageMax;
        [SerializeField]
        private Text UpgradeCostText, UpgradeLevelText, TitleText;
        [SerializeField]
        private Image DynamicIcon;
        [SerializeField]
        private Text LevelText, BootsLevelText;
        /// <summary>
        /// Shows progress from the previous boots level to the next one as a value from 0 to 1, and
        /// is full when there is no next boots level.
        /// </summary>
        [SerializeField]
        private Slider BootsSlider;


        /// <summary>
        /// Found by DOTween id on every open; frameOut's completion callback is what actually
        /// closes the form.
        /// </summary>
        private DOTweenAnimation shadowIn, frameOut;

        /// <summary>
        /// OnOpen sets at most one of these three rows, and every method branches on whichever one
        /// is non-null. After each upgrade that row is replaced with the row for the new level.
        /// </summary>
        private DRBurger Burger;
        private DRElevator mElevator;
        private DRResturant Resturant;
        /// <summary>
        /// Allocated in OnOpen and filled before the first SetButtonOn call, which indexes into it.
        /// </summary>
        private Button[] ButtonList;

        /// <summary>
        /// Burger preview object instantiated under DynamicIcon; it is destroyed and reloaded only
        /// when the matching prefab row changes.
        /// </summary>
        private GameObject dynamicIconObject;
        /// <summary>
        /// Detail panel instantiated once under Panel_Frame when the form opens; later refreshes
        /// reuse it.
        /// </summary>
        private GameObject dynamicList;
        /// <summary>
        /// Prefab row whose object is currently shown; it is compared by reference so that the same
        /// preview is not loaded again.
        /// </summary>
        private DRBurgerPrefab curPrefab;

        /// <summary>
        /// Summed coin price of the next upLevel levels, recomputed by UpdateUpButtonText and
        /// compared with the coin count when upgrading.
        /// </summary>
        private BigInteger cost;
        /// <summary>
        /// Number of levels the upgrade button will add: 1, 10 or 50 for the fixed steps, the
        /// affordable count for Max, or 0 at max level.
        /// </summary>
        private int upLevel;
        /// <summary>
        /// Index into ButtonList of the chosen step, or -1 once the row is at its max level.
        /// </summary>
        private int selectedIndex;

        /// <summary>
        /// Statistics component; its level fields are filled in just before each SendEvent call.
        /// </summary>
        private NORTETECManager manager;

        protected override void OnInit(object userData)
        {
            base.OnInit(userData);
        }
        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            // Clears the previous opening's values so that a stale row cannot steer the type
            // branches below.
            cost = 0L;
            mElevator = null;
            Resturant = null;
            Burger = null;

            manager = Global.SDKManager.GetComponent<NORTETECManager>();

            if (userData is DRBurger)
            {
                Burger = (DRBurger)userData;
                TitleText.text = LocalizeFormatHelper.GetLocalizedString(Burger.Name);
                // Forces UpdateItem to load the burger preview, because null never equals a
                // freshly looked-up prefab row.
                curPrefab = null;
            }
            else if (userData is DRElevator)
            {
                mElevator = (DRElevator)userData;
                TitleText.text = LocalizeFormatHelper.GetLocalizedString("Upgrade_Elevator");
            }
            else if (userData is DRResturant)
            {
                Resturant = (DRResturant)userData;
                TitleText.text = LocalizeFormatHelper.GetLocalizedString("Upgrade_Resturant");
            }

            ButtonList = new Button[4];

            // shadowIn is looked up on this object and frameOut on its children; both ids must
            // exist, or the calls below dereference null.
            shadowIn = GetComponents<DOTweenAnimation>().FirstOrDefault(p => p.id == "Shadow_In");
            frameOut = GetComponentsInChildren<DOTweenAnimation>().FirstOrDefault(p => p.id == "Frame_Out");

            shadowIn.DOPlayById("Shadow_In");
            // DOTween's OnComplete sets the tween's callback rather than adding to it, so
            // reopening the form does not stack Close calls.
            frameOut.tween.OnComplete(
                () =>
                {
                    Close();
                });


            // Listeners are cleared before being added on every open, so each click runs exactly
            // one handler even on a reused form.
            CloseButton.onClick.RemoveAllListeners();
            CloseButton.onClick.AddListener(() =>
            {
                // The event type tells listeners which kind of form closed; the event is fired
                // before the closing animation starts.
                BackgroundCommentEvent eventArgs = ReferencePool.Acquire<BackgroundCommentEvent>();
                if (mElevator != null)
                {
                    eventArgs.EventType = BackgroundEventType.ELevelupFormClosed;
                }
                else if (Burger != null)
                {
                    eventArgs.EventType = BackgroundEventType.BLevelupFormClosed;
                }
                else if (Resturant != null)
                {
                    eventArgs.EventType = BackgroundEventType.RLevelupFormClosed;
                }

                GameEntry.Event.Fire(this, eventArgs);

                // Only starts the frame-out tween; Close runs later from the tween's completion
                // callback.
                AnimateClose();
            });


            // Re-enabled on each open, because UpdateUpButtonText disables it when a previous
            // opening reached max level.
            UpButton.interactable = true;
            UpButton.onClick.RemoveAllListeners();
            UpButton.onClick.AddListener(() =>
            {
                    var current = GameEntry.PersistentData.GetCoinCount();
                    // A shortfall only shows a tip, and no state changes in that case.
                    if (current >= cost)
                    {
                        GameEntry.PersistentData.SetCoinCount(current - cost);

                        if (Burger != null)
                        {
                            // The new level is the old row's level plus the selected step, for
                            // example 12 + 10 = 22.
                            var level = Burger.Level + upLevel;
                            GameEntry.PersistentData.SetBurgerLevel(Burger.BurgerType, level);
                            // The predicate still reads the old row's SceneId and BurgerType,
                            // because the field is reassigned only after GetDataRow returns.
                            Burger = GameEntry.DataTable.GetDataTable<DRBurger>().GetDataRow(
                                p => p.SceneId == Burger.SceneId && p.BurgerType == Burger.BurgerType && p.Level == level);

                            // Buttons are refreshed before the UI because UpdateUpButtonText
                            // recalculates upLevel and cost for the lower coin count and the new
                            // level, and UpdateItem reads that upLevel.
                            UpdateButtonsStatus(false);
                            UpdateUI(false);


                            // Listeners receive the new row, not the one that was upgraded from.
                            BurgerLevelUpEvent eventArgs = ReferencePool.Acquire<BurgerLevelUpEvent>();
                            eventArgs.Burger = Burger;
                            GameEntry.Event.Fire(this, eventArgs);

                            manager.BurgerLevelupObj.level = level;
                            manager.BurgerLevelupObj.playerlevel = GameEntry.PersistentData.GetPlayerLevel();
                            manager.SendEvent(SDKStatisticsEventType.BurgerLevelUp);
                        }
                        else if (mElevator != null)
                        {
                            var level = mElevator.Level + upLevel;
                            GameEntry.PersistentData.SetElevetorLevel(mElevator.SceneId, level);
                            // The new row is found by scene and level, using the old row's SceneId
                            // inside the predicate.
                            mElevator = GameEntry.DataTable.GetDataTable<DRElevator>().GetDataRow(
                                p => p.SceneId == mElevator.SceneId && p.Level == level);

                            UpdateButtonsStatus(false);
                            UpdateUI(false);

                            ElevatorUpEvent eventArgs = ReferencePool.Acquire<ElevatorUpEvent>();
                            eventArgs.Elevator = mElevator;
                            GameEntry.Event.Fire(this, eventArgs);

                            manager.ElevatorLevelUpObj.level = level;
                            manager.SendEvent(SDKStatisticsEventType.ElevatorLevelUp);
                        }
                        else if (Resturant != null)
                        {
                            var level = Resturant.Level + upLevel;
                            GameEntry.PersistentData.SetResturantLevel(level, 0);
                            Resturant = GameEntry.DataTable.GetDataTable<DRResturant>().GetDataRow(
                                p => p.SceneId == Resturant.SceneId  && p.Level == level);

                            UpdateButtonsStatus(false);
                            UpdateUI(false);

                            StoreEventArgs eventArgs = ReferencePool.Acquire<StoreEventArgs>();
                            eventArgs.Store = Resturant;
                            GameEntry.Event.Fire(this, eventArgs);

                            manager.ResturantLevelUp.level = level;
                            manager.SendEvent(SDKStatisticsEventType.ResturantLevelUp);
                        }

                        // Fired after whichever branch ran, once the coins have already been
                        // deducted.
                        CommonEvent eventArgs2 = ReferencePool.Acquire<CommonEvent>();
                        eventArgs2.EventType = CommonEventType.CoinsSpent;
                        GameEntry.Event.Fire(this, eventArgs2);
                    }
                    else 
                    {
                        UIExtension.OpenUIForm(GameEntry.UI, UIFormId.TipMessageForm, "Tips_NotEnoughCoins");
                    }
            });

            // The buttons are stored here before UpdateButtonsStatus runs, because its init path
            // calls SetButtonOn(0), which indexes ButtonList.
            ButtonList[0] = Button1x;
            ButtonList[1] = Button10x;
            ButtonList[2] = Button50x;
            ButtonList[3] = ButtonMax;
            
            // Must run before UpdateUI(true), since it sets upLevel and UpdateItem passes upLevel
            // to the detail panel.
            UpdateButtonsStatus(true);

            UpdateUI(true);


            Button1x.onClick.RemoveAllListeners();
            // Each step button highlights itself, recalculates cost and upLevel for its index, and
            // refreshes the panel and preview without reloading the panel.
            Button1x.onClick.AddListener(() =>
            {
                SetButtonOn(0);
                UpdateUpButtonText(0);
                UpdateItem(false);
            });
            Button10x.onClick.RemoveAllListeners();
            Button10x.onClick.AddListener(() =>
            {
                SetButtonOn(1);
                UpdateUpButtonText(1);
                UpdateItem(false);
            });
            Button50x.onClick.RemoveAllListeners();
            Button50x.onClick.AddListener(() =>
            {
                SetButtonOn(2);
                UpdateUpButtonText(2);
                UpdateItem(false);
            });
            ButtonMax.onClick.RemoveAllListeners();
            ButtonMax.onClick.AddListener(() =>
            {
                SetButtonOn(3);
                UpdateUpButtonText(3);
                UpdateItem(false);
            });
        }

        /// <summary>
        /// Puts every other interactable button whose animator bool "Normal" is false back into the
        /// "Normal" state, then highlights the chosen one. It does not recalculate cost, so callers
        /// follow it with UpdateUpButtonText.
        /// </summary>
        private void SetButtonOn(int index)
        {
            for (int i = 0; i < ButtonList.Length; i++)
            {
                if (ButtonList[i].interactable && index != i && !ButtonList[i].animator.GetBool("Normal"))
                {
                    ButtonList[i].animator.Play("Normal");
                }
            }

            ButtonList[index].animator.Play("Highlighted");
            selectedIndex = index;
        }

        /// <summary>
        /// Works out how many levels remain before the row's max level and enables only the steps
        /// that fit within them. A step that no longer fits is replaced by the 1x step. It ends by
        /// recalculating cost for the surviving selection.
        /// </summary>
        private void UpdateButtonsStatus(bool init)
        {
            int dis = 0;
            if (Burger != null)
            {
                var burger = Burger.MaxLevel();
                // dis is the number of levels left, for example max 100 minus current 93 gives 7.
                dis = burger.Level - Burger.Level;
            }
            else if (mElevator != null)
            {
                var elevator = mElevator.MaxLevel();
                dis = elevator.Level - mElevator.Level;
            }
            else if (Resturant != null)
            {
                var resturant = Resturant.MaxLevel();
                dis = resturant.Level - Resturant.Level;
            }

            // At max level nothing can be selected; selectedIndex -1 makes UpdateUpButtonText
            // disable the upgrade button.
            if (dis == 0)
            {
                Button1x.interactable = false;
                Button10x.interactable = false;
                Button50x.interactable = false;
                ButtonMax.interactable = false;
                ImageMax.gameObject.SetActive(true);
                selectedIndex = -1;
            }
            else
            {
                if (init)
                {
                    // Only the first refresh after opening picks 1x; later refreshes keep the
                    // player's selection when it still fits.
                    SetButtonOn(0);
                }
                Button1x.interactable = true;
                Button10x.interactable = true;
                Button50x.interactable = true;
                ButtonMax.interactable = true;
                ImageMax.gameObject.SetActive(false);

                // With 7 levels left, both 10x and 50x are disabled and a 10x or 50x selection
                // falls back to 1x. With 30 left, only 50x is disabled.
                if (dis < 10)
                {
                    Button10x.interactable = false;
                    Button50x.interactable = false;

                    if (selectedIndex == 1 || selectedIndex == 2)
                    {
                        if (dis > 0) SetButtonOn(0);
                    }
                }
                else if (dis < 50)
                {
                    Button50x.interactable = false;

                    if (selectedIndex == 2 && dis > 0)
                    {
                        SetButtonOn(0);
                    }
                }
            }

            // Runs after any fallback, so cost and upLevel match the step that is actually
            // highlighted.
            UpdateUpButtonText(selectedIndex);
        }

        /// <summary>
        /// Handle of the running slider animation, which is stopped before a new one starts so that
        /// two coroutines never drive the slider at once.
        /// </summary>
        private Coroutine prevCoroutine;

        /// <summary>
        /// Moves the slider from its current value to value over duration seconds, one frame at a
        /// time. When the target is 1 and resetToZero is set, it then sweeps back to 0 over the
        /// same duration, which shows a completed boots segment rolling over.
        /// </summary>
        private IEnumerator SetSliderValueCo(float value, float duration, bool resetToZero)
        {
            float time = 0;

            // Starts from the slider's current value, so an interrupted animation continues from
            // wherever it stopped.
            float orgv = BootsSlider.value;

            while (time < duration)
            {
                time += Time.deltaTime;
                BootsSlider.value = Mathf.Lerp(orgv, value, time / duration);
                yield return new WaitForEndOfFrame();
            }

            // Snaps to the exact target, because the last frame's time / duration can pass 1
            // before the loop ends.
            BootsSlider.value = value;


            if (value == 1 && resetToZero)
            {
                time = 0;
                while (time < duration)
                {
                    time += Time.deltaTime;
                    BootsSlider.value = Mathf.Lerp(1, 0, time / duration);
                    yield return new WaitForEndOfFrame();
                }
                BootsSlider.value = 0;
            }

            // Cleared only when the animation runs to the end; a stopped coroutine leaves the
            // handle to be overwritten by SetSliderValue.
            prevCoroutine = null;
        }

        /// <summary>
        /// Shows the detail panel for the row with upLevel levels added. On init it loads the panel
        /// prefab asynchronously and instantiates it, and later calls reuse that instance. For
        /// burgers it also swaps the preview object when the target level reaches a different
        /// prefab row.
        /// </summary>
        private void UpdateItem(bool init)
        {
            if (Burger != null)
            {
                if (init)
                {
                    // The load is asynchronous, so the panel is created and filled in a callback
                    // after this method has already returned.
                    GameEntry.Resource.LoadAsset(AssetUtility.GetUIItemAssets("Panel_Para_Burger"), typeof(GameObject), new LoadAssetCallbacks((assetName, asset, duration, userData) =>
                    {
                        GameObject go = (GameObject)asset;

                        dynamicList = Instantiate(go, transform.Find("Panel_Frame"));

                        BurgerLevelUpItem levelUpItem = dynamicList.GetComponent<BurgerLevelUpItem>();
                        levelUpItem.SetBurger(Burger, upLevel);

                    }));
                }
                else
                {
                    BurgerLevelUpItem levelUpItem = dynamicList.GetComponent<BurgerLevelUpItem>();
                    levelUpItem.SetBurger(Burger, upLevel);
                }


                // Picks the highest-Id prefab row unlocked at the target level. For example, with
                // rows at levels 1, 10 and 25 and a target level of 12, the level-10 row is
                // chosen.
                var dynamicDr = GameEntry.DataTable.GetDataTable<DRBurgerPrefab>().GetDataRows(
                    p => p.BurgerId == Burger.BurgerType && p.Level <= Burger.Level + upLevel).OrderBy(p => p.Id).LastOrDefault();



                if (curPrefab != dynamicDr)
                {
                    curPrefab = dynamicDr;

                    if (dynamicIconObject != null)
                    {
                        Destroy(dynamicIconObject);
                    }

                    if (dynamicDr != null)
                    {
                        GameEntry.Resource.LoadAsset(AssetUtility.GetUIBurgerAssets(dynamicDr.Prefab), typeof(GameObject), new LoadAssetCallbacks((assetName, asset, duration, userData) =>
                        {
                            GameObject go = (GameObject)asset;

                            // The sprite is cleared and the image's alpha set to 0 so that only
                            // the instantiated preview is visible. The elevator and restaurant
                            // branches of UpdateUI set the alpha back to 1.
                            DynamicIcon.sprite = null;
                            dynamicIconObject = Instantiate(go, DynamicIcon.transform);
                            var color = DynamicIcon.color;
                            DynamicIcon.color = new Color(color.r, color.g, color.b, 0);



                        }));
                    }
                }
            }
            else if (mElevator != null)
            {
                if (init)
                {
                    GameEntry.Resource.LoadAsset(AssetUtility.GetUIItemAssets("Panel_Para_Elevator"), typeof(GameObject), new LoadAssetCallbacks((assetName, asset, duration, userData) =>
                    {
                        GameObject go = (GameObject)asset;

                        dynamicList = Instantiate(go, transform.Find("Panel_Frame"));

                        ElevatorLevelUpItem levelUpItem = dynamicList.GetComponent<ElevatorLevelUpItem>();
                        levelUpItem.SetElevator(mElevator, upLevel);

                    }));
                }
                else
                {
                    ElevatorLevelUpItem levelUpItem = dynamicList.GetComponent<ElevatorLevelUpItem>();
                    levelUpItem.SetElevator(mElevator, upLevel);
                }
            }
            else if (Resturant != null)
            {
                if (init)
                {
                    GameEntry.Resource.LoadAsset(AssetUtility.GetUIItemAssets("Panel_Para_Resturant"), typeof(GameObject), new LoadAssetCallbacks((assetName, asset, duration, userData) =>
                    {
                        GameObject go = (GameObject)asset;

                        dynamicList = Instantiate(go, transform.Find("Panel_Frame"));

                        ResturantLevelUpItem levelUpItem = dynamicList.GetComponent<ResturantLevelUpItem>();
                        levelUpItem.SetResturant(Resturant, upLevel);

                    }));
                }
                else
                {
                    ResturantLevelUpItem levelUpItem = dynamicList.GetComponent<ResturantLevelUpItem>();
                    levelUpItem.SetResturant(Resturant, upLevel);
                }
            }
        }

        /// <summary>
        /// Stops any slider animation that is running and starts a new one from the slider's
        /// present value.
        /// </summary>
        private void SetSliderValue(float value, float duration, bool resetToZero = false)
        {
            if (prevCoroutine != null)
            {
                StopCoroutine(prevCoroutine);
            }

            prevCoroutine = StartCoroutine(SetSliderValueCo(value, duration, resetToZero));
        }

        /// <summary>
        /// Refreshes the level text, the boots text and the slider for the current row, then the
        /// detail panel. On init the slider is set directly; afterwards it animates over 0.3
        /// seconds.
        /// </summary>
        private void UpdateUI(bool init)
        {
            if (Burger != null)
            {
                var nextBurger = Burger.NextLevel(1);
                var nextBoots = Burger.NextBoots();
                // With no further boots level, the slider is shown full and the boots text is
                // hidden.
                if (nextBoots == null)
                {
                    BootsLevelText.gameObject.SetActive(false);
                    if (init)
                    {
                        BootsSlider.value = 1;
                    }
                    else 
                    {
                        SetSliderValue(1, 0.3f);
                    }
                }
                else
                {
                    BootsLevelText.gameObject.SetActive(true);
                    BootsLevelText.text = string.Format("Next boots at Lv.{0}", nextBoots.Level);

                    float rate = 0;
                    // A row that is itself a boots level counts as a full segment.
                    if (Burger.Boots)
                    {
                        rate = 1;
                    }
                    else
                    {
                        var prev = Burger.PreviousBoots();
                        int minLevel = 0;
                        if (prev == null)
                        {
                            // With no earlier boots level, the segment starts at level 1.
                            minLevel = 1;
                        }
                        else
                        {
                            minLevel = prev.Level;
                        }

                        // Counts the rows in the segment (minLevel, nextBoots]. For example, with
                        // previous boots at 10, next boots at 20 and level 14: 10 rows, so rate =
                        // (14 - 10) / 10 = 0.4. With no previous boots, next boots at 10 and level
                        // 5: 9 rows, so rate = 4 / 9.
                        var burgers = GameEntry.DataTable.GetDataTable<DRBurger>().GetDataRows(p => p.BurgerType == Burger.BurgerType && p.SceneId == Burger.SceneId && p.Level <= nextBoots.Level && p.Level > minLevel);
                        var total = burgers.Count();
                        rate = (float)(Burger.Level - minLevel) / ((float)total);
                    }

                    if (init)
                    {
                        // When the form opens on a boots level, the slider shows the start of the
                        // new segment instead of a full bar.
                        BootsSlider.value = rate == 1 ? 0 : rate;
                    }
                    else 
                    {
                        // resetToZero makes a just-completed segment fill to 1 and then sweep back
                        // to 0.
                        SetSliderValue(rate, 0.3f, true);
                    }
                }

                UpdateItem(init);

                LevelText.text = string.Format("Lv.{0}", Burger.Level);
            }
            else if (mElevator != null)
            {
                var nextElevator = mElevator.NextLevel(1);
                var nextBoots = mElevator.NextBoots();
                if (nextBoots == null)
                {
                    BootsLevelText.gameObject.SetActive(false);

                    if (init)
                    {
                        BootsSlider.value = 1;
                    }
                    else
                    {
                        SetSliderValue(1, 0.3f);
                    }
                }
                else
                {
                    BootsLevelText.gameObject.SetActive(true);

                    BootsLevelText.text = string.Format("Next boots at Lv.{0}", nextBoots.Level);

                    float rate = 0;
                    if (mElevator.Boots)
                    {
                        rate = 1;
                    }
                    else
                    {
                        var prev = mElevator.PreviousBoots();
                        int minLevel = 0;
                        if (prev == null)
                        {
                            minLevel = 1;
                        }
                        else
                        {
                            minLevel = prev.Level;
                        }

                        var elevators = GameEntry.DataTable.GetDataTable<DRElevator>().GetDataRows(p => p.SceneId == mElevator.SceneId && p.Level <= nextBoots.Level && p.Level > minLevel);
                        var total = elevators.Count();
                        rate = (float)(mElevator.Level - minLevel) / ((float)total);
                    }

                    if (init)
                    {
                        BootsSlider.value = rate == 1 ? 0 : rate;
                    }
                    else
                    {
                        SetSliderValue(rate, 0.3f, true);
                    }

                }

                if (init)
                {
                    // The elevator icon is a plain sprite loaded once on open; alpha is restored
                    // to 1 because the burger path may have set it to 0.
                    GameEntry.Resource.LoadAsset(AssetUtility.GetUITextureAssets("U_Icon_Elevator"), typeof(Sprite), new LoadAssetCallbacks((assetName, asset, duration, userData) =>
                    {
                        Sprite sp = (Sprite)asset;

                        DynamicIcon.sprite = sp;

                        var color = DynamicIcon.color;
                        DynamicIcon.color = new Color(color.r, color.g, color.b, 1);

                    }));
                }


                UpdateItem(init);
                LevelText.text = string.Format("Lv.{0}", mElevator.Level);
            }
            else if (Resturant != null)
            {
                var nextResturant = Resturant.NextLevel(1);
                var nextBoots = Resturant.NextBoots();
                if (nextBoots == null)
                {
                    BootsLevelText.gameObject.SetActive(false);

                    if (init)
                    {
                        BootsSlider.value = 1;
                    }
                    else
                    {
                        SetSliderValue(1, 0.3f);
                    }
                }
                else
                {
                    BootsLevelText.gameObject.SetActive(true);
                    BootsLevelText.text = string.Format("Next boots at Lv.{0}", nextBoots.Level);

                    float rate = 0;
                    if (Resturant.Boots)
                    {
                        rate = 1;
                    }
                    else
                    {
                        var prev = Resturant.PreviousBoots();
                        int minLevel = 0;
                        if (prev == null)
                        {
                            minLevel = 1;
                        }
                        else
                        {
                            minLevel = prev.Level;
                        }

                        var resturants = GameEntry.DataTable.GetDataTable<DRResturant>().GetDataRows(p => p.SceneId == Resturant.SceneId  && p.Level <= nextBoots.Level && p.Level > minLevel);
                        var total = resturants.Count();
                        rate = (float)(Resturant.Level - minLevel) / ((float)total);
                    }

                    if (init)
                    {
                        BootsSlider.value = rate == 1 ? 0 : rate;
                    }
                    else
                    {
                        SetSliderValue(rate, 0.3f, true);
                    }

                }

                if (init)
                {
                    // Same as the elevator icon: loaded once on open, with alpha set back to 1.
                    GameEntry.Resource.LoadAsset(AssetUtility.GetUITextureAssets("U_Icon_Resturant"), typeof(Sprite), new LoadAssetCallbacks((assetName, asset, duration, userData) =>
                    {
                        Sprite sp = (Sprite)asset;

                        DynamicIcon.sprite = sp;

                        var color = DynamicIcon.color;
                        DynamicIcon.color = new Color(color.r, color.g, color.b, 1);

                    }));
                }


                UpdateItem(init);
                LevelText.text = string.Format("Lv.{0}", Resturant.Level);
            }
        }

        /// <summary>
        /// Turns a step index into upLevel and cost and writes the step and price labels. Index -1
        /// disables the upgrade button and returns before any label is changed.
        /// </summary>
        private void UpdateUpButtonText(int index)
        {
            cost = 0;
            if (index < 0)
            {
                UpButton.interactable = false;
                upLevel = 0;
                return;
            }

            int dis = 0;
            var coins = GameEntry.PersistentData.GetCoinCount();
            // Max walks the remaining rows, adding each price, and stops at the first one that
            // overshoots the coin count. For example, with 100 coins and next prices 30, 40 and
            // 50: 30 gives 1, 70 gives 2, and 120 breaks, so upLevel is 2.
            if(index == 3) 
            {

                if (Burger != null)
                {
                    var dt = GameEntry.DataTable.GetDataTable<DRBurger>();
                    // The Max walk takes this venue's rows in table order, as the cost sum below does.
                    var bs = dt.GetDataRows(p => p.BurgerType == Burger.BurgerType && p.SceneId == Burger.SceneId && p.Level > Burger.Level );
                    BigInteger price = 0;
                    int affordableLevels = 0;
                    for (int i = 0; i < bs.Length; i++)
                    {
                        price += bs[i].UpgradeCost;
                        if (price > coins)
                        {
                            break;
                        }
                        affordableLevels = i + 1;
                    }
                    upLevel = affordableLevels;
                }
                else if (mElevator != null)
                {
                    var dt = GameEntry.DataTable.GetDataTable<DRElevator>();
                    var es = dt.GetDataRows(p => p.SceneId == mElevator.SceneId && p.Level > mElevator.Level );
                    BigInteger price = 0;
                    int affordableLevels = 0;
                    for (int i = 0; i < es.Length; i++)
                    {
                        price += es[i].Price;
                        if (price > coins)
                        {
                            break;
                        }
                        affordableLevels = i + 1;
                    }
                    upLevel = affordableLevels;
                }
                else if (Resturant != null)
                {
                    var dt = GameEntry.DataTable.GetDataTable<DRResturant>();
                    var rs = dt.GetDataRows(p => p.SceneId == Resturant.SceneId  && p.Level > Resturant.Level );
                    BigInteger price = 0;
                    int affordableLevels = 0;
                    for (int i = 0; i < rs.Length; i++)
                    {
                        price += rs[i].Price;
                        if (price > coins)
                        {
                            break;
                        }
                        affordableLevels = i + 1;
                    }
                    upLevel = affordableLevels;
                }


                dis = upLevel;
                // When not even one level is affordable, Max still targets one level, so the label
                // shows a real price and pressing upgrade shows the not-enough-coins tip.
                if (dis == 0)
                {
                    dis = 1;
                    upLevel = 1;
                }
            }
            else if (index == 0)
            {
                // The fixed steps only set the span here; UpdateButtonsStatus has already disabled
                // any span longer than the levels that remain.
                dis = 1;
            }
            else if(index == 1)
            {
                dis = 10;
            }
            else if(index == 2)
            {
                dis = 50;
            }

            if (dis > 0)
            {
                if (Burger != null)
                {
                    // Adds up the prices of levels current+1 through current+dis. For example, at
                    // level 5 with dis 10, this sums the rows for levels 6 to 15.
                    var burgers = GameEntry.DataTable.GetDataTable<DRBurger>().GetDataRows(p => p.BurgerType == Burger.BurgerType && p.SceneId == Burger.SceneId && p.Level > Burger.Level && p.Level <= Burger.Level + dis);
                    foreach (var item in burgers)
                    {
                        cost += item.UpgradeCost;
                    }
                }
                else if (mElevator != null)
                {
                    var elevators = GameEntry.DataTable.GetDataTable<DRElevator>().GetDataRows(p => p.SceneId == mElevator.SceneId && p.Level > mElevator.Level && p.Level <= mElevator.Level + dis);
                    foreach (var item in elevators)
                    {
                        cost += item.Price;
                    }
                }
                else if (Resturant != null)
                {
                    var resturants = GameEntry.DataTable.GetDataTable<DRResturant>().GetDataRows(p => p.SceneId == Resturant.SceneId && p.Level > Resturant.Level && p.Level <= Resturant.Level + dis);
                    foreach (var item in resturants)
                    {
                        cost += item.Price;
                    }
                }

                UpgradeLevelText.text = string.Format("Level + {0}", dis);
                // For Max this equals the affordable count from the walk above, or 1 when none is
                // affordable.
                upLevel = dis;
            }


            // Written even when the sum is zero, so the label always matches the cost field.
            UpgradeCostText.text = cost.CustomString();

        }
        /// <summary>
        /// Virtual so that a subclass can change how closing is animated; the form closes only when
        /// Frame_Out finishes.
        /// </summary>
        protected virtual void AnimateClose() 
        {
            frameOut.DOPlayById("Frame_Out");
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
        /// Rewinds every DOTween animation so that the next open plays from the start. It destroys
        /// the preview and the panel, which OnOpen and UpdateItem create again.
        /// </summary>
        protected override void OnClose(object userData)
        {
            base.OnClose(userData);

            var tweens = GetComponentsInChildren<DOTweenAnimation>();
            foreach (var tween in tweens)
            {
                tween.DORewind();
            }

            if (dynamicIconObject != null)
            {
                Destroy(dynamicIconObject);
            }
            if (dynamicList != null)
            {
                Destroy(dynamicList);
            }
        }
    }
}
