/*
 * Runs the main game scene. An elevator climbs past unlocked burger boxes, draws money from each
 * into its barrel, then goes down to the store at y = -1.5 and pours the load into it. Meanwhile
 * customers queue at the store's waiters, place timed orders and are paid in coins. Boxes, the
 * elevator and the store register through ObjectReadyEvent. OnUpdate then moves the elevator each
 * frame, but only while its working flag is clear; coroutines set that flag while a box is sucked
 * or the store is filled, and clear it in their completion callbacks. Customers arrive through
 * OnAttached and pass through CustomerEvent Ready, PlayOrderCo and the waiter, then back through
 * BackgroundCommentEvent CustomerGotPrice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using GameFramework;
using GameFramework.Event;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityGameFramework.Runtime;

namespace LorleVan
{
    public class GameBackground : Entity
    {
        private List<GameObject> particleList;
        private Waiter waiter1;
        private Waiter waiter2;
        private List<BurgerBox> boxList;
        private Elevator elevator;
        private Store Store;
        private bool arrivalStore;
        /// <summary>
        /// Box the elevator is heading for or sucking on the way up; cleared when the store unload
        /// finishes.
        /// </summary>
        private BurgerBox tagBox;
        /// <summary>
        /// Last box sucked, skipped on the way up so the elevator does not stop at it twice; reset
        /// to null whenever the elevator reaches the bottom.
        /// </summary>
        private BurgerBox preBox;
        /// <summary>
        /// One queue per waiter; element 0 is the customer being served, and queue order matches
        /// the slots along x.
        /// </summary>
        private Dictionary<Waiter, List<Customer>> customerList;
        private List<Waiter> waiterList;
        private int outletNumber;

        /// <summary>
        /// When true the elevator runs trips on its own; when false each trip ends with the working
        /// flag held set until a manual click releases it.
        /// </summary>
        private bool elevatorManualUnlocked;
        private float customerMoveDuration;
        private float customerQueueDuration;
        /// <summary>
        /// Minimum seconds between interstitial ads that are not level-up ads.
        /// </summary>
        private int IntAdInterval;

        public GameBackground()
        {
        }

        /// <summary>
        /// OnInit runs once per entity instance, so boxList and the waiters are never cleared by
        /// ResetData. Boxes and the store's waiters, registered once (from their Start), are still
        /// there after the next show of a reused instance; only the customer queues are emptied on hide.
        /// </summary>
        protected override void OnInit(object userData)
        {
            base.OnInit(userData);
            boxList = new List<BurgerBox>();
            customerList = new Dictionary<Waiter, List<Customer>>(3);
            waiterList = new List<Waiter>(3);
        }

        protected override void OnShow(object userData)
        {
            base.OnShow(userData);

            CommonEvent ie = ReferencePool.Acquire<CommonEvent>();
            ie.EventType = CommonEventType.BackgroundReady;
            GameEntry.Event.Fire(this, ie);

            // Reloads the per-show state and reads the unlock state before the handlers are
            // subscribed and can use it.
            ResetData();
            GameEntry.Event.Subscribe(OutletsReadyEvent.EventId, OnOutletsReady);
            GameEntry.Event.Subscribe(ObjectReadyEvent.EventId, OnObjectReady);
            GameEntry.Event.Subscribe(CustomerEvent.EventId, OnCustomerEvent);
            GameEntry.Event.Subscribe(BackgroundCommentEvent.EventId, OnCommonEvent);

            // Starting the ad clock at show time means the first non-level-up interstitial waits a
            // full interval.
            Global.IntAdShowTime = System.DateTime.Now;

            DRParam param = GameEntry.DataTable.GetDataTable<DRParam>()
        .GetDataRow((DRParam p) => { return p.Name == "Advertisement_Interstitial"; });
            // Defaults to 60 seconds when the table has no interstitial row.
            IntAdInterval = 60;
            if (param != null)
                IntAdInterval = int.Parse(param.Value);
        }

        private void ResetData()
        {
            outletNumber = 0;
            particleList = new List<GameObject>();
            tagBox = null;

            elevatorManualUnlocked = GameEntry.PersistentData.ElevatorUnlocked(0);

            arrivalStore = false;

            // Both duration rows are read without a null check, so the table must contain them.
            DRParam param = GameEntry.DataTable.GetDataTable<DRParam>()
                .GetDataRow((DRParam p) => { return p.Name == "Customer_Movement_Duration"; });
            customerMoveDuration = float.Parse(param.Value);
            param = GameEntry.DataTable.GetDataTable<DRParam>()
                .GetDataRow((DRParam p) => { return p.Name == "Customer_Movement_Queue"; });
            customerQueueDuration = float.Parse(param.Value);
        }

        protected override void OnAttached(EntityLogic childEntity, Transform parentTransform, object userData)
        {
            if (childEntity is Customer)
            {
                Customer customer = (Customer)childEntity;
                // Picks the shortest queue among the first ServiceNum waiters; the strict < sends
                // ties to the lower index, and if every queue holds 10 or more, index 0 is kept.
                int level = GameEntry.PersistentData.GetResturantLevel(0);
                DRResturant resturant = GameEntry.DataTable.GetDataTable<DRResturant>().GetDataRow(level);
                int needWaiter = resturant.ServiceNum;
                int waiterIndex = 0;
                int shortestQueue = 10;
                for (int i = 0; i < needWaiter; i++)
                {
                    int cnt = 0;
                    if (customerList.ContainsKey(waiterList[i]))
                    {
                        cnt = customerList[waiterList[i]].Count;
                    }
                    if (cnt < shortestQueue)
                    {
                        waiterIndex = i;
                        shortestQueue = cnt;
                    }
                }
                customer.SetWaiterIndex(waiterIndex);
                customer.BuyPointX = -0.7f;
                List<Customer> customers = customerList[waiterList[waiterIndex]];
                customers.Add(customer);
                // Slots run leftward from x = -0.7 in steps of 1.08: the first customer stands at
                // -0.7, the second at -1.78, the third at -2.86, all at the waiter's height.
                customer.MoveToPosition(
                    new Vector2(-0.7f - 1.08f * (customers.Count - 1), waiterList[waiterIndex].transform.position.y),
                    customerMoveDuration);
            }
        }

        /// <summary>
        /// Moves min(remaining capacity, box price) from the box into the elevator over cnt frames,
        /// where cnt is seconds at SuckSpeed times 30. For example, amount = 900 at SuckSpeed 300
        /// gives cnt = 90 and 10 per frame. For amount = 3 with cnt = 30, perFrame is 0 and
        /// frameStep is 10, so 1 moves at i = 10 and i = 20 and the last 1 moves after the loop.
        /// </summary>
        private IEnumerator SuckBoxCo()
        {
            BigInteger amount = 0;
            // amount is at least 1, because OnUpdate only targets a box with TotalPrice > 0 and
            // only while RemainingCapacity() > 0.
            if (elevator.RemainingCapacity() > tagBox.TotalPrice)
            {
                amount = tagBox.TotalPrice;
            }
            else
            {
                amount = elevator.RemainingCapacity();
            }
            int cnt = (int)(amount.DivideFloat(elevator.SuckSpeed) * 30);
            if (cnt == 0) cnt = 1;
            BigInteger perFrame = amount / cnt;
            BigInteger rest = amount % cnt;
            int frameStep = 0;
            if (perFrame == 0)
            {
                // Reached only when amount < cnt, so amount fits in an int and frameStep is at
                // least 1.
                frameStep = cnt / int.Parse(amount.ToString());
            }
            BigInteger total = 0;
            for (int i = 0; i < cnt; i++)
            {
                if (perFrame > 0)
                {
                    elevator.Suck(perFrame);
                    tagBox.SuckOut(perFrame);
                }
                else if (i % frameStep == 0 && i > 0 && total < amount)
                {
                    total += 1;
                    elevator.Suck(1);
                    tagBox.SuckOut(1);
                }
                yield return new WaitForEndOfFrame();
            }
            // Adds what the per-frame steps left over, so exactly amount leaves the box.
            if (perFrame > 0)
            {
                if (rest > 0)
                {
                    elevator.Suck(rest);
                    tagBox.SuckOut(rest);
                }
            }
            else
            {
                elevator.Suck(amount - total);
                tagBox.SuckOut(amount - total);
            }
            // The working flag stays set until the barrel is back, so OnUpdate does not move the
            // elevator mid-suck; preBox then makes the next upward pass skip this box.
            elevator.BarrelIn(barrel =>
            {
                elevator.SetWorkingFlag(false);
                preBox = tagBox;
            });
        }

        private void SuckBox()
        {
            // Sucking starts only after the barrel-out animation completes.
            elevator.BarrelOut((barrel) => { StartCoroutine(SuckBoxCo()); });
        }

        protected override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(elapseSeconds, realElapseSeconds);
            // Nothing moves until at least one box is registered and no suck or unload is in
            // progress.
            if (elevator != null && !elevator.WorkingFlag() &&
                this.boxList.Count > 0)
            {
                if (elevator.RemainingCapacity() > 0)
                {
                    if (elevator.Direction == ElevatorDirection.Up)
                    {
                        // boxList is sorted by ascending y, so this takes the lowest box with
                        // money at or above the elevator.
                        tagBox = this.boxList.FindAll(p => { return p.TotalPrice > 0 && p.PosForElevator() >= elevator.transform.position.y; }).FirstOrDefault();

                        // Speed is a distance per frame, not per second, so the climb rate follows
                        // the frame rate.
                        float y = elevator.transform.position.y + elevator.Speed;

                        // If this frame's step would reach or pass the target, the elevator snaps
                        // to the box's position and starts sucking instead of overshooting.
                        if (tagBox != null && preBox != tagBox && y >= tagBox.PosForElevator())
                        {
                            y = tagBox.PosForElevator();
                            elevator.SetWorkingFlag(true);
                            SuckBox();
                        }
                        elevator.transform.position = new Vector3(elevator.transform.position.x,
                            y, elevator.transform.position.z);

                        // At or above the top box with nothing left to collect, the elevator turns
                        // back down.
                        if (elevator.transform.position.y >= boxList.Last().PosForElevator() && tagBox == null)
                        {
                            elevator.ChangeDirection();
                        }
                    }
                    else
                    {
                        float y = elevator.transform.position.y - elevator.Speed;

                        elevator.transform.position = new Vector3(elevator.transform.position.x,
                            y, elevator.transform.position.z);

                        // The bottom stop is fixed at y = -1.5; for example, at Speed 0.05 a step
                        // from -1.48 gives -1.53, which is clamped back to -1.5.
                        if (elevator.transform.position.y <= -1.5f)
                        {
                            preBox = null;
                            elevator.transform.position = new Vector3(elevator.transform.position.x,
                            -1.5f, elevator.transform.position.z);
                            elevator.ChangeDirection();
                            // A loaded elevator unloads into the store; an empty one either turns
                            // straight back up or, if the manual elevator is still locked, waits
                            // for a click.
                            if (elevator.TotalPrice > 0)
                            {
                                elevator.SetWorkingFlag(true);
                                arrivalStore = true;
                                SwitchToStore();
                            }
                            else
                            {
                                if (!elevatorManualUnlocked)
                                {
                                    elevator.SetWorkingFlag(true);
                                    elevator.ResetManualWorking();
                                }
                            }
                        }
                    }
                }
                else if (!arrivalStore)
                {
                    float y = elevator.transform.position.y - elevator.Speed;
                    if (y <= -1.5f)
                    {
                        y = -1.5f;
                        preBox = null;
                        arrivalStore = true;
                        elevator.SetWorkingFlag(true);
                        SwitchToStore();
                    }
                    else if (elevator.Direction == ElevatorDirection.Up)
                    {
                        elevator.ChangeDirection();
                    }
                    elevator.transform.position = new Vector3(elevator.transform.position.x,
                            y, elevator.transform.position.z);
                }
            }
        }

        private IEnumerator SwitchToStoreCo(float duration)
        {
            // Transfers in thousandths of the load so the store's total rises smoothly; for
            // example, with total 5000 and p = 0.4567, cur = 5000 * 456 / 1000 = 2280.
            BigInteger total = elevator.TotalPrice;
            BigInteger done = (BigInteger)0;
            float time = 0;
            while (time < duration)
            {
                time += Time.deltaTime;
                // Mathf.Lerp clamps t, so p never exceeds 1 even when the last frame overshoots
                // the duration.
                float p = Mathf.Lerp(0, 1f, time / duration);
                BigInteger cur = total * (int)(p * 1000) / 1000;
                elevator.SwitchToStore(cur - done);
                Store.GetPriceIn(cur - done);
                done = cur;
                yield return new WaitForEndOfFrame();
            }
            // Integer truncation can leave part of the load undelivered; this adds it, so exactly
            // total reaches the store.
            if (total > done)
            {
                elevator.SwitchToStore(total - done);
                Store.GetPriceIn(total - done);
            }
            elevator.CloseDoor((go) =>
            {
                // With the unlock, clearing the flag lets OnUpdate start the next trip at once;
                // without it, the flag stays set until ManualElevatorClicked clears it.
                if (elevatorManualUnlocked)
                {
                    elevator.SetWorkingFlag(false);
                }
                else
                {
                    elevator.SetWorkingFlag(true);
                    elevator.ResetManualWorking();
                }
                arrivalStore = false;
                tagBox = null;
            });
        }

        private void SwitchToStore()
        {
            elevator.OpenDoor((go) =>
            {
                // GetOutSpeed is used as the unload duration in seconds.
                StartCoroutine(SwitchToStoreCo(elevator.GetOutSpeed));
            });
        }

        private void OnOutletsReady(object sender, GameEventArgs e)
        {
            OutletGroup outletGroup = (OutletGroup)sender;
            outletGroup.StartProduce();
            // Outlets are numbered in the order their ready events arrive, starting from 1 after
            // each show.
            outletNumber++;
            outletGroup.SetNumberText(string.Format("{0}", outletNumber));
        }

        protected override void OnHide(object userData)
        {
            base.OnHide(userData);
            foreach (GameObject item in particleList)
            {
                Destroy(item);
            }
            foreach (var item in customerList)
            {
                List<Customer> waiterCustomers = item.Value;
                foreach (Customer customer in waiterCustomers)
                {
                    // Only customers whose entity still exists are hidden; the queues are emptied,
                    // but their waiter keys stay for the next show.
                    if (GameEntry.Entity.GetEntity(customer.Id))
                    {
                        GameEntry.Entity.HideEntity(customer.Id);
                    }
                }
                waiterCustomers.Clear();
            }

            GameEntry.Event.Unsubscribe(OutletsReadyEvent.EventId, OnOutletsReady);
            GameEntry.Event.Unsubscribe(ObjectReadyEvent.EventId, OnObjectReady);
            GameEntry.Event.Unsubscribe(CustomerEvent.EventId, OnCustomerEvent);
            GameEntry.Event.Unsubscribe(BackgroundCommentEvent.EventId, OnCommonEvent);
        }

        private IEnumerator PlayOrderCo(Waiter waiter, Customer customer)
        {
            customer.ShowProgress();

            int level = GameEntry.PersistentData.GetPlayerLevel();
            DRPlayerLevel row = GameEntry.DataTable.GetDataTable<DRPlayerLevel>().GetDataRow(level);
            // The customer's order value comes from the player-level row, and the order time from
            // the restaurant row for the current scene.
            BigInteger need = row.JuniorCustomerValue;
            customer.SetNeedPrice(need);

            level = GameEntry.PersistentData.GetResturantLevel(0);
            DRResturant row1 = GameEntry.DataTable.GetDataTable<DRResturant>().GetDataRow((DRResturant p) =>
                            {
                                return p.Level == level && p.SceneId == GameEntry.PersistentData.GetCurrentLevel();
                            });

            int cnt = (int)(need.DivideFloat(row1.OrderSpeed) * 30);
            if (cnt == 0) cnt = 1;
            // The loop runs cnt + 1 times so progress ends at exactly 1.0; forcing cnt to at least
            // 1 avoids dividing by zero.
            for (int i = 0; i <= cnt; i++)
            {
                customer.UpdateProgress(i * 1.0f / cnt);
                yield return new WaitForEndOfFrame();
            }
            customer.HideProgress();

            waiter.NeedPrice = need;
            // The waiter now carries the price; serving continues when CustomerGotPrice comes back
            // with the waiter as sender.
            waiter.GoGetPrice();
        }

        private void OnCommonEvent(object sender, GameEventArgs e)
        {
            BackgroundCommentEvent ie = (BackgroundCommentEvent)e;
            if (ie.EventType == BackgroundEventType.CustomerGotPrice)
            {
                Waiter waiter = (Waiter)sender;
                List<Customer> customers = customerList[waiter];
                // Serves the front of the sending waiter's queue, the customer whose order started
                // first.
                Customer customer = customers[0];
                BigInteger point = BurgerUtility.BurgerCoin(customer.GetNeedPrice(), false);
                ItemResourceHelper.SharedInstance().LoadBurgerPoint(delegate (GameObject go)
       {
           // The floating point label is spawned at the customer's position and destroys itself
           // when its zoom-out tween completes.
           GameObject pointObj = GameObject.Instantiate(go, this.transform);
           pointObj.transform.position = customer.transform.position;
           Text textGo = pointObj.GetComponentInChildren<Text>();
           textGo.text = point.CustomString();
           DOTweenAnimation[] anis = pointObj.GetComponents<DOTweenAnimation>();
           DOTweenAnimation pointIn = anis.FirstOrDefault(p => p.id == "Point_In");
           DOTweenAnimation pointZoomOut = anis.FirstOrDefault(p => p.id == "Point_ZoomOut");
           pointZoomOut.tween.OnComplete(() =>
           {
               GameObject.Destroy(pointObj);
           });
           pointIn.DOPlayById("Point_In");
       });

                BigInteger coin = GameEntry.PersistentData.GetCoinCount();
                // Coins are added to persistent data straight away, before the label animation
                // plays.
                GameEntry.PersistentData.SetCoinCount(coin + point);

                CommonEvent ceCoin = ReferencePool.Acquire<CommonEvent>();
                ceCoin.EventType = CommonEventType.CustomerGotPrice;
                ceCoin.ExtraData = point;
                GameEntry.Event.Fire(this, ceCoin);

                customer.GoHome(customerMoveDuration);
                customers.Remove(customer);
                // The remaining customers shift one slot toward the front, so index j goes back to
                // x = -0.7 - 1.08 * j.
                int j = 0;
                foreach (Customer item in customers)
                {
                    item.MoveToPosition(new Vector2(-0.7f - 1.08f * j, waiter.transform.position.y), customerQueueDuration);
                    j++;
                }
            }
            else if (ie.EventType == BackgroundEventType.ManualElevatorClicked)
            {
                // A click only matters before the unlock; it releases the working flag so the
                // elevator makes one trip.
                if (!elevatorManualUnlocked)
                {
                    elevator.SetWorkingFlag(false);
                }
            }
            else if (ie.EventType == BackgroundEventType.ElevatorManagerUnlocked)
            {
                // The unlock turns the elevator automatic from now on and starts it moving at
                // once.
                elevator.SetWorkingFlag(false);
                elevatorManualUnlocked = true;
            }
            else if (ie.EventType == BackgroundEventType.ShowCustomer)
            {
                int sceneId = GameEntry.PersistentData.GetCurrentLevel();
                // At least one customer row must have SceneId at or below the current scene,
                // otherwise customerRows[randIndex] throws. Random.Range with int bounds excludes the
                // upper bound.
                List<DRCustomer> customerRows = GameEntry.DataTable.GetDataTable<DRCustomer>()
                    .GetDataRows((DRCustomer p) => { return p.SceneId <= sceneId; }).ToList();
                int randIndex = UnityEngine.Random.Range(0, customerRows.Count);
                int serial = GameEntry.Entity.GenerateSerialId();
                GameEntry.Entity.ShowCustomer(new CustomerData(serial, customerRows[randIndex].Prefab, Id, false, customerRows[randIndex].Id));
            }
            else if(ie.EventType == BackgroundEventType.BLevelupFormClosed)
            {
                // Flags 1, 2 and 3 pick the source label ShowInterstitialAd reports for the
                // burger, restaurant and elevator level-up forms.
                ShowInterstitialAd(false, 1);
            }
            else if (ie.EventType == BackgroundEventType.RLevelupFormClosed)
            {
                ShowInterstitialAd(false, 2);
            }
            else if (ie.EventType == BackgroundEventType.ELevelupFormClosed)
            {
                ShowInterstitialAd(false, 3);
            }
            else if (ie.EventType == BackgroundEventType.WorkstationGuideCompleted)
            {
                elevator.Guide();
            }
            else if (ie.EventType == BackgroundEventType.ElevatorGuideCompleted)
            {
                this.Store.Guide();
            }
        }

        private void OnCustomerEvent(object sender, GameEventArgs e)
        {
            CustomerEvent ie = (CustomerEvent)e;
            Customer customer = (Customer)sender;
            if (ie.EventType == CustomerEvent.CustomerEventType.Ready)
            {
                // The order is taken by the waiter OnAttached assigned, found by index in
                // waiterList.
                StartCoroutine(PlayOrderCo(waiterList[customer.WaiterIndex], customer));
            }
            else if (ie.EventType == CustomerEvent.CustomerEventType.GoHome)
            {
                GameEntry.Entity.HideEntity(customer.Id);
            }
        }

        private void OnObjectReady(object sender, GameEventArgs e)
        {
            ObjectReadyEvent ie = (ObjectReadyEvent)e;
            if (ie.Type == ObjectReadyEvent.ObjectType.Box)
            {
                BurgerBox box = (BurgerBox)sender;
                // Boxes for locked burger types are never added, so the elevator ignores them.
                bool locked = GameEntry.PersistentData.BurgerLocked(box.DRBurger.BurgerType);
                if (!locked)
                {
                    this.boxList.Add((BurgerBox)sender);
                    // Re-sorting after every add keeps boxList in ascending y, which OnUpdate
                    // relies on for the first match and for Last() as the top box.
                    this.boxList = this.boxList.OrderBy(p => p.transform.position.y).ToList();
                }
            }
            else if (ie.Type == ObjectReadyEvent.ObjectType.Elevator)
            {
                elevator = (Elevator)sender;
                if (GameEntry.PersistentData.GetGuideStep() < 1)
                {
                    // Before the first guide step, the elevator object is hidden.
                    elevator.gameObject.SetActive(false);
                }
                if (elevatorManualUnlocked)
                {
                    elevator.SetWorkingFlag(false);
                }
                else
                {
                    elevator.SetWorkingFlag(true);
                }
            }
            else if (ie.Type == ObjectReadyEvent.ObjectType.Store)
            {
                this.Store = (Store)sender;
                waiter1 = this.Store.GetWaiter(1);
                waiter2 = this.Store.GetWaiter(2);
                // Waiters are added in the order 1, then 2, so index 0 and index 1 match the
                // waiter indexes customers are given.
                waiterList.Add(waiter1);
                waiterList.Add(waiter2);
                customerList.Add(waiter1, new List<Customer>(5));
                customerList.Add(waiter2, new List<Customer>(5));
            }
        }

        public void StartGame()
        {
            // The global flag limits the enter-game statistic to one send per run, however many
            // times the scene is shown.
            if (!Global.GameStartEventSent)
            {
                Global.GameStartEventSent = true;
                NORTETECManager sdk = Global.SDKManager.GetComponent<NORTETECManager>();
                sdk.EnterGame.status = 1;
                sdk.SendEvent(SDKStatisticsEventType.EnterGame);
            }
        }

        /// <summary>
        /// The push texts handed to the device and the belts' status labels follow the new language.
        /// </summary>
        public void ChangeLanguage()
        {
            Global.SDKManager.GetComponent<NORTETECManager>().RefreshPushMessageText();
            foreach (LineConveyor conveyor in GetComponentsInChildren<LineConveyor>(true))
            {
                conveyor.ChangeLanguage();
            }
        }

        public void ShowInterstitialAd(bool isLevelup, int flag)
        {
            if (GameEntry.PersistentData.NoAdFlag()) return;

            int minAdLevel = 3;
            DRParam param = GameEntry.DataTable.GetDataTable<DRParam>().GetDataRow((DRParam p) => { return p.Name == "Advertisement_level"; });
            if (param != null) minAdLevel = int.Parse(param.Value);
            // Ads start only once the player level is above the threshold, 3 unless the table sets
            // another.
            if (GameEntry.PersistentData.GetPlayerLevel() <= minAdLevel) return;

            NORTETECManager sdk = Global.SDKManager.GetComponent<NORTETECManager>();
            bool adShown = false;
            if (isLevelup) {
                sdk.ShowIntAd();
                adShown = true;
                Global.IntAdShowTime = System.DateTime.Now;
            }
            else {
                System.TimeSpan span = System.DateTime.Now - Global.IntAdShowTime;
                // Level-up ads ignore the interval; others need more than IntAdInterval seconds
                // since the last ad, so with 60 seconds an ad 45 seconds ago blocks this one.
                if (span.TotalSeconds > IntAdInterval)
                {
                    sdk.ShowIntAd();
                    adShown = true;
                    Global.IntAdShowTime = System.DateTime.Now;
                }
            }

            if (adShown)
            {
                // The flag only labels the statistic event; values outside 0 to 3 leave the source
                // label unchanged.
                if (flag == 0)
                    sdk.IAdSouarce.from = "levelup";
                else if (flag == 1)
                    sdk.IAdSouarce.from = "burgerLevelup";
                else if (flag == 2)
                    sdk.IAdSouarce.from = "resturantLevelup";
                else if (flag == 3)
                    sdk.IAdSouarce.from = "elevatorLevelup";
                sdk.SendEvent(SDKStatisticsEventType.InterstAd);
            }
        }
    }
}
