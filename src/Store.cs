/*
 * The Store component runs a restaurant storage. It keeps a persisted stock total (TotalPrice),
 * shows it as text and as a count of visible burger objects, and hands stock to waiters queued
 * through QueueWaiter. Customers arrive on a random cooldown. Without a manager, CustomerCDCo
 * builds up a waiting count that the player spends by clicking the customer button; with a
 * manager, AutoCustomerCo spawns customers on its own up to the queue cap, and GoHome events free
 * their slots. Update serves one queued waiter at a time through TakePriceCo, and it relies on
 * Start having filled the lists and read the table parameters.
 */
using GameFramework.Event;
using GameFramework;
using GameFramework.Resource;
using GameFramework.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace LorleVan
{
    public class Store : MonoBehaviour
    {
        [SerializeField]
        private GameObject BurgerGroup;
        [SerializeField]
        private Text PriceText;
        [SerializeField]
        private GameObject Door;
        [SerializeField]
        private Button LevelupButton;
        [SerializeField]
        private Canvas canvas1;
        /// <summary>
        /// Customer counter button: visible while manual customers wait, hidden once a manager is
        /// hired.
        /// </summary>
        [SerializeField]
        private Canvas canvas2;
        [SerializeField]
        private Canvas canvas3;
        [SerializeField]
        private Button UnlockButton;
        [SerializeField]
        private Image UnlockImage;
        [SerializeField]
        private Image AddImage;
        [SerializeField]
        private Image IconImage;
        /// <summary>
        /// Manager character, active once a manager is owned; its Animation queues the welcome clip
        /// for each automatic customer.
        /// </summary>
        [SerializeField]
        private GameObject Manager;
        [SerializeField]
        private Waiter waiter1;
        [SerializeField]
        private Waiter waiter2;

        /// <summary>
        /// Number of burger objects currently shown; visibility is rewritten only when the
        /// recomputed level differs.
        /// </summary>
        private int BurgerLevel;
        /// <summary>
        /// The 54 children Burger0 to Burger53 in index order, enabled from the front as the level
        /// rises.
        /// </summary>
        private List<GameObject> BurgerList;
        /// <summary>
        /// Waiters waiting to load, served first come first served; curWaiter is the one being
        /// loaded, or null when idle.
        /// </summary>
        private List<Waiter> waiterList;
        private Waiter curWaiter;
        /// <summary>
        /// Stock value held in the store, persisted under store index 0 after each change.
        /// </summary>
        private BigInteger TotalPrice { get; set; }
        private int sceneId;
        /// <summary>
        /// Manual mode only: customers waiting for a button click, capped at the queue limit.
        /// </summary>
        private int CustomerCount;
        private int unlockManagerLevel;
        /// <summary>
        /// Manager mode only: customers currently out, raised on each spawn and lowered on GoHome.
        /// </summary>
        private int AutoCustomerCount;
        /// <summary>
        /// Handle of the manual coroutine, kept so that hiring a manager can stop it.
        /// </summary>
        private Coroutine manualCo;
        private bool hasManager;
        /// <summary>
        /// Customer cooldown range in seconds, read in Start.
        /// </summary>
        private float cdMin;
        private float cdMax;
        /// <summary>
        /// Cached restaurant row for the current level and scene; a store event clears it so the
        /// next CurrentResturant call reloads it.
        /// </summary>
        private DRResturant DRResturant;
        private GameObject handObject;
        private int showLevelFac;

        private void Start()
        {
            this.CustomerCount = 0;
            this.AutoCustomerCount = 0;
            this.handObject = null;
            this.hasManager = GameEntry.PersistentData.HasStoreManager(0);

            // The parameter value is read as two comma-separated floats, minimum then maximum
            // cooldown; without the row the range falls back to 2 to 3 seconds.
            var Defualt_Customer_ColdTime = GameEntry.DataTable.GetDataTable<DRParam>().GetDataRow(p => p.Name == "Defalut_Customer_ColdTime");
            if(Defualt_Customer_ColdTime != null)
            {
                var texts = Defualt_Customer_ColdTime.Value.Split(new char[] { ',' });
                this.cdMin = float.Parse(texts[0]);
                this.cdMax = float.Parse(texts[1]);
            }
            else
            {
                cdMin = 2f;
                cdMax = 3f;
            }
            this.manualCo = null;

            var Employer_Unlock_Level = GameEntry.DataTable.GetDataTable<DRParam>().GetDataRow(p => p.Name == "Employer_Unlock_Level_Resturant");
            this.unlockManagerLevel = int.Parse(Employer_Unlock_Level.Value);


            var Storage_BurgerShow = GameEntry.DataTable.GetDataTable<DRParam>().GetDataRow(p => p.Name == "Storage_BurgerShow");
            this.showLevelFac = int.Parse(Storage_BurgerShow.Value);

            // All three world-space canvases render through the camera at index 1 of
            // Camera.allCameras.
            canvas1.worldCamera = Camera.allCameras[1];
            canvas2.worldCamera = Camera.allCameras[1];
            canvas3.worldCamera = Camera.allCameras[1];

            // The burger objects must be found before UpdatePriceTextAndLevel runs, because it
            // toggles them by index.
            BurgerList = new List<GameObject>(54);
            waiterList = new List<Waiter>(3);

            sceneId = GameEntry.PersistentData.GetCurrentLevel();

            Global.DoorXPos = Door.transform.position.x - 0.35f;

            TotalPrice = GameEntry.PersistentData.GetStorePrice(0);
            for (var i = 0; i < 54; i++)
            {
                var name = string.Format("Burger{0}", i);
                var bo = BurgerGroup.transform.Find(name).gameObject;
                BurgerList.Add(bo);
            }
            this.UpdatePriceTextAndLevel();

            // Announces the store as ready, using an event object taken from ReferencePool.
            var evt = ReferencePool.Acquire<ObjectReadyEvent>();
            evt.Type = ObjectReadyEvent.ObjectType.Store;
            GameEntry.Event.Fire(this, evt);

            LevelupButton.GetComponentInChildren<Text>().text = string.Format("Lv.{0}", GameEntry.PersistentData.GetResturantLevel(0));
            // Existing listeners are cleared first so repeat registration never stacks handlers.
            LevelupButton.onClick.RemoveAllListeners();
            LevelupButton.onClick.AddListener(() =>
            {
                GameEntry.UI.OpenUIForm(UIFormId.BurgerForm, this.CurrentResturant());
            });

            // A saved manager starts automatic spawning straight away; otherwise the manual
            // cooldown loop runs and its handle is kept.
            if (this.hasManager)
            {
                canvas2.gameObject.SetActive(false);
                StartCoroutine(AutoCustomerCo());
            }
            else
            {
                this.manualCo = StartCoroutine(CustomerCDCo());
            }

            var btn2 = canvas2.GetComponentInChildren<Button>();
            btn2.onClick.RemoveAllListeners();
            // Each click serves one waiting customer. If the guide hand is showing, the click also
            // destroys it and advances the guide step to 10.
            btn2.onClick.AddListener(() =>
            {
                ShowCustomer();

                if (this.handObject != null)
                {
                    GameObject.Destroy(this.handObject);
                    this.handObject = null;

                    GameEntry.PersistentData.SetGuideStep(10);
                }
            });
            waiter1.Store = this;
            waiter2.Store = this;

            this.UpdateWaiterStatus();
            this.UpdateManagerLock();

            // At guide step 2, the hand is pointed at the customer button.
            if(GameEntry.PersistentData.GetGuideStep() == 2)
            {
                Guide();
            }
        }

        public void Guide()
        {
            // Loads the hand prefab asynchronously and places a copy on the customer canvas;
            // handObject is kept so a click or OnDestroy can remove it.
            ItemResourceHelper.SharedInstance().LoadGuideHand((hand) =>
            {
                this.handObject = GameObject.Instantiate(hand);
                this.handObject.transform.position = canvas2.transform.position;
                this.handObject.gameObject.SetActive(true);
            });
        }

        /// <summary>
        /// 更新Manager的锁
        /// </summary>
        void UpdateManagerLock()
        {
            // Three states: a manager is owned; the manager can be hired; the manager is still
            // locked behind the restaurant level.
            if (hasManager)
            {
                this.Manager.SetActive(true);
                this.IconImage.gameObject.SetActive(true);
                SetIconImageSprite();
                this.UnlockImage.gameObject.SetActive(false);
            }
            else
            {
                var level = GameEntry.PersistentData.GetResturantLevel(0);
                // Hiring opens once the restaurant level reaches the level read from
                // Employer_Unlock_Level_Resturant.
                if (level >= this.unlockManagerLevel)
                {
                    this.UnlockImage.gameObject.SetActive(false);
                    this.AddImage.gameObject.SetActive(true);
                    this.IconImage.gameObject.SetActive(false);

                    this.UnlockButton.onClick.RemoveAllListeners();
                    this.UnlockButton.onClick.AddListener(() =>
                    {
                        // The waiting count is copied before hasManager is set, then flushed
                        // through ShowCustomer under manager rules. Each call spawns only while
                        // AutoCustomerCount is below the cap, so with 3 waiting and a cap of 5 all
                        // three spawn.
                        int tmpCount = CustomerCount;
                        this.hasManager = true;

                        for (int i = 0; i < tmpCount; i++)
                        {
                            this.ShowCustomer();
                        }
                        this.canvas2.gameObject.SetActive(false);
                        GameEntry.PersistentData.SetStoreManagerStatus(true, 0);
                        this.Manager.SetActive(true);
                        this.AddImage.gameObject.SetActive(false);
                        this.IconImage.gameObject.SetActive(true);
                        this.SetIconImageSprite();

                        // The manual loop is stopped before the automatic one starts, so only one
                        // coroutine spawns customers.
                        if (this.manualCo != null)
                        {
                            StopCoroutine(this.manualCo);
                        }
                        StartCoroutine(this.AutoCustomerCo());
                    });
                }
                else
                {
                    // While locked, the button label shows the level needed to unlock.
                    this.UnlockImage.gameObject.SetActive(true);
                    this.UnlockButton.gameObject.GetComponentInChildren<Text>().text = string.Format("Lv.{0}", this.unlockManagerLevel);
                    this.AddImage.gameObject.SetActive(false);
                    this.IconImage.gameObject.SetActive(false);
                }
            }
        }

        void SetIconImageSprite()
        {
            // The sprite is loaded only while none is set, and it is assigned when the
            // asynchronous load calls back.
            if (IconImage.sprite == null)
            {
                GameEntry.Resource.LoadAsset(AssetUtility.GetUITextureAssets("U_Image_Role_Server"), typeof(Sprite),
                new LoadAssetCallbacks((assetName, asset, duration, userData) =>
                {
                    IconImage.sprite = (Sprite)asset;
                }));
            }
        }

        void OnDestroy()
        {
            if (this.handObject != null)
            {
                GameObject.Destroy(this.handObject);
            }
        }

        /// <summary>
        /// One-based index: 1 and 2 return the two waiters, and any other value returns null.
        /// </summary>
        public Waiter GetWaiter(int index)
        {
            if (index == 1)
            {
                return this.waiter1;
            }
            else if (index == 2)
            {
                return this.waiter2;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 饥饿顾客最大的排队数量
        /// </summary>
        int MaxCustomerQueueNum()
        {
            // The queue cap comes from CustomerMaxQueue in the player level row, and falls back to
            // 5 if there is no row.
            var level = GameEntry.PersistentData.GetPlayerLevel();
            var dr = GameEntry.DataTable.GetDataTable<DRPlayerLevel>().GetDataRow(level);
            if (dr != null)
            {
                return dr.CustomerMaxQueue;
            }
            else
            {
                return 5;
            }
        }

        /// <summary>
        /// 有可用的顾客
        /// </summary>
        void ShowCustomer()
        {
            // Manual mode needs at least one waiting customer; manager mode needs fewer customers
            // out than the cap. When the check passes, a ShowCustomer background event is fired.
            if (this.CustomerCount > 0 && !this.hasManager || this.hasManager && this.AutoCustomerCount < this.MaxCustomerQueueNum())
            {
                var evt = ReferencePool.Acquire<BackgroundCommentEvent>();
                evt.EventType = BackgroundEventType.ShowCustomer;
                GameEntry.Event.Fire(this, evt);

                if (this.hasManager)
                {
                    var animation = this.Manager.GetComponent<Animation>();
                    animation.PlayQueued("M1_Welcome");

                    this.AutoCustomerCount++;
                }
            }

            // In manual mode every call uses up one waiting customer, with a floor of 0. Reaching
            // 0 hides the button; otherwise the label shows the new count, so 2 waiting becomes 1.
            if (!this.hasManager)
            {
                this.CustomerCount--;
                if (this.CustomerCount < 0)
                {
                    this.CustomerCount = 0;
                }
                if (this.CustomerCount == 0)
                {
                    this.canvas2.gameObject.SetActive(false);
                }
                else
                {
                    var countText = this.canvas2.GetComponentInChildren<Text>();
                    countText.text = string.Format("{0}", this.CustomerCount);
                }
            }
        }

        float CustomerCDTime()
        {
            // Picks a random delay between cdMin and cdMax.
            return UnityEngine.Random.Range(this.cdMin, this.cdMax);
        }

        /// <summary>
        /// 自动生成顾客到资源加载处
        /// </summary>
        IEnumerator AutoCustomerCo()
        {
            // Runs until the coroutine is stopped; when the cap is reached, ShowCustomer simply
            // skips the spawn.
            while (true)
            {
                yield return new WaitForSeconds(this.CustomerCDTime());
                ShowCustomer();
            }
        }

        /// <summary>
        /// 冷却时间到了真正有可用的顾客
        /// </summary>
        IEnumerator CustomerCDCo()
        {
            // The cap is read once, when the loop starts. With a cap of 5, later ticks keep the
            // count at 5 and only refresh the label and show the button.
            int maxNum = this.MaxCustomerQueueNum();

            while (true)
            {
                yield return new WaitForSeconds(CustomerCDTime());
                this.CustomerCount++;
                if (this.CustomerCount > maxNum)
                {
                    this.CustomerCount = maxNum;
                }
                if (!this.canvas2.gameObject.activeSelf)
                {
                    this.canvas2.gameObject.SetActive(true);
                }
                var countText = this.canvas2.GetComponentInChildren<Text>();
                countText.text = string.Format("{0}", this.CustomerCount);
            }
        }

        void UpdateWaiterStatus()
        {
            // ServiceNum 1 sets only waiter1 to working; ServiceNum 2 sets waiter2 to working as
            // well.
            var dr = CurrentResturant();
            if(dr.ServiceNum == 1)
            {
                this.waiter1.SetWorking(true);
                this.waiter2.SetWorking(false);
            }else if(dr.ServiceNum == 2)
            {
                this.waiter2.SetWorking(true);
            }
        }

        private void OnStoreEvent(object sender, GameEventArgs e)
        {
            // A store change updates the level label and drops the cached row, so the waiter count
            // and manager unlock are checked against the new level.
            var arg = (StoreEventArgs)e;

            LevelupButton.GetComponentInChildren<Text>().text = string.Format("Lv.{0}", arg.Store.Level);
            this.DRResturant = null;

            this.UpdateWaiterStatus();
            this.UpdateManagerLock();
        }

        private void OnCustomerEvent(object sender, GameEventArgs e)
        {
            var arg = (CustomerEvent)e;
            // In manager mode, a customer going home frees a queue slot; the count never goes
            // below zero.
            if (arg.EventType == CustomerEvent.CustomerEventType.GoHome && this.hasManager)
            {
                this.AutoCustomerCount--;
                if (this.AutoCustomerCount < 0)
                {
                    this.AutoCustomerCount = 0;
                }
            }
        }

        /// <summary>
        /// Subscriptions are made in OnEnable and removed in OnDisable, so handlers run only while
        /// the component is enabled.
        /// </summary>
        private void OnEnable()
        {
            GameEntry.Event.Subscribe(StoreEventArgs.EventId, OnStoreEvent);
            GameEntry.Event.Subscribe(CustomerEvent.EventId, this.OnCustomerEvent);
        }

        private void OnDisable()
        {
            GameEntry.Event.Unsubscribe(StoreEventArgs.EventId, OnStoreEvent);
            GameEntry.Event.Unsubscribe(CustomerEvent.EventId, this.OnCustomerEvent);
        }

        /// <summary>
        /// Appends the waiter to the queue; Update picks it up on a later frame.
        /// </summary>
        public void QueueWaiter(Waiter waiter)
        {
            this.waiterList.Add(waiter);
        }

        /// <summary>
        /// Adds incoming stock, persists it and refreshes the display.
        /// </summary>
        public void GetPriceIn(BigInteger price)
        {
            this.TotalPrice += price;
            GameEntry.PersistentData.SetStorePrice(this.TotalPrice, 0);

            this.UpdatePriceTextAndLevel();
        }

        private void UpdatePriceTextAndLevel()
        {
            this.PriceText.text = this.TotalPrice.CustomString();

            int level = 0;

            // Level = ceil(TotalPrice * 5 / (LoadCapacity * showLevelFac)). With a capacity of
            // 100, a factor of 10 and a total of 250, that is ceil(1250 / 1000) = 2 burgers. A
            // zero total skips the division and gives level 0, and any level of 54 or more shows
            // every burger.
            if (this.TotalPrice != 0)
            {
                var dr = this.CurrentResturant();
                level = (int)Math.Ceiling((this.TotalPrice * 5).DivideFloat(dr.LoadCapacity * this.showLevelFac));
            }

            if (this.BurgerLevel != level)
            {
                this.BurgerLevel = level;
                for (int i = 0; i < this.BurgerList.Count; i++)
                {
                    if (i < level)
                    {
                        this.BurgerList[i].SetActive(true);
                    }
                    else
                    {
                        this.BurgerList[i].SetActive(false);
                    }
                }
            }
        }

        void Update()
        {
            // A load starts only when no waiter is being served. The amount taken is the smaller
            // of LoadCapacity and what the waiter still needs: with need 300, taken 100 and
            // capacity 150, take is 150.
            if (this.waiterList.Count > 0 && this.curWaiter == null)
            {
                this.curWaiter = this.waiterList[0];
                var dr = CurrentResturant();

                var need = this.curWaiter.NeedPrice - this.curWaiter.TakenPrice;
                BigInteger take = dr.LoadCapacity < need ? dr.LoadCapacity : need;
                if (this.TotalPrice >= take)
                {
                    this.curWaiter.HideBurgerDemand();
                    StartCoroutine(TakePriceCo(take, dr.LoadSpeed));
                }
                else
                {
                    // If the stock is short, the waiter shows its demand and curWaiter is
                    // released, so the same head waiter is tried again on the next frame.
                    this.curWaiter.ShowBurgerDemand();
                    this.curWaiter = null;
                }
            }
        }

        DRResturant CurrentResturant()
        {
            if (this.DRResturant == null)
            {
                var lv = GameEntry.PersistentData.GetResturantLevel(0);
                // The row must match both the current restaurant level and this scene.
                this.DRResturant = GameEntry.DataTable.GetDataTable<DRResturant>().GetDataRow(p => p.Level == lv && p.SceneId == this.sceneId);
            }

            return this.DRResturant;
        }

        void PlayDoorAnimation(bool open)
        {
            if (open)
            {
                // The door tween is found by its id, Door_Open or Door_Closed, among the door's
                // children.
                var da = Door.GetComponentsInChildren<DG.Tweening.DOTweenAnimation>().FirstOrDefault(p => p.id == "Door_Open");
                da.DORestartById("Door_Open");
            }
            else
            {
                var da = Door.GetComponentsInChildren<DG.Tweening.DOTweenAnimation>().FirstOrDefault(p => p.id == "Door_Closed");
                da.DORestartById("Door_Closed");
            }
        }

        IEnumerator TakePriceCo(BigInteger need, BigInteger speed)
        {
            // The door opens, and there is a 0.3 second pause before loading starts.
            this.PlayDoorAnimation(true);

            yield return new WaitForSeconds(0.3f);

            // Frame count = need / speed * 30, with a minimum of 1. With need 150 and speed 50,
            // cnt is 90, and the loop reports progress on 91 frames, from 0 to 1.
            int cnt = (int)(need.DivideFloat(speed) * 30);
            if (cnt == 0)
            {
                cnt = 1;
            }

            this.curWaiter.ShowLoadingProgress();
            for (var i = 0; i <= cnt; i++)
            {
                this.curWaiter.UpdateLoadingProgress(((float)i / (float)cnt));
                yield return new WaitForEndOfFrame();
            }
            this.curWaiter.HideLoadingProgress();

            yield return new WaitForEndOfFrame();
            // Once the waiter has been sent back with the amount and removed from the queue, the
            // stock is reduced by the same amount and persisted.
            this.curWaiter.GobackToDesk(need);
            this.waiterList.Remove(this.curWaiter);

            this.TotalPrice -= need;
            GameEntry.PersistentData.SetStorePrice(this.TotalPrice, 0);
            this.UpdatePriceTextAndLevel();

            // Clearing curWaiter lets Update start the next waiter; the door closes only when the
            // queue is empty.
            this.curWaiter = null;

            if (this.waiterList.Count == 0)
            {
                this.PlayDoorAnimation(false);
            }
        }
    }
}
