/*
 * Runs one workstation's production cycle through shared events and a producing flag. A worker
 * press from its own manager calls Produce, as does the belt's idle signal when a burger manager
 * is owned, and Produce has every joined outlet make a burger. Outlets report back through
 * DropResIn. Once the last outlet within the burger's ConcurrentCount has reported, a coroutine
 * waits the making time and queues their ingredients onto the conveyor, tagged with this group's
 * instance id. The idle event carrying that id clears producing, so a new run starts only after
 * the previous one has left the belt.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameFramework;
using GameFramework.Event;
using UnityEngine;
using UnityEngine.UI;

namespace LorleVan
{
    /// <summary>
    /// The workstation of one burger type. Its outlets join it on Start; once all are in it tells the
    /// background (OutletsReadyEvent). A press of its worker makes the outlets produce a burger, whose
    /// ingredients then ride the group's belt into its box. A locked line offers its unlock from the
    /// player level of its DRBurgerUnlock row.
    /// </summary>
    public class OutletGroup : MonoBehaviour
    {
        /// <summary>
        /// Matched against DRBurgerUnlock.BurgerTypeId and handed to the outlets and the conveyor
        /// as the burger id.
        /// </summary>
        [SerializeField] private int BurgerType;
        [SerializeField] private LineConveyor Conveyor;
        /// <summary>
        /// Worker presses count only when this object is their sender, since every group hears
        /// every press.
        /// </summary>
        [SerializeField] private BurgerManager Manager;
        [SerializeField] private TextMesh NumberText;
        [SerializeField] private GameObject LockObject;
        [SerializeField] private Button UnlockButton;
        [SerializeField] private Text UnlockCostText;

        /// <summary>
        /// Filled by JoinGroup; the join order decides which outlet is outlets[0] in DropResIn.
        /// </summary>
        private readonly List<Outlet> outlets = new List<Outlet>();
        /// <summary>
        /// Reset by Produce at the start of each run and counted up by DropResIn.
        /// </summary>
        private int droppedCount;
        /// <summary>
        /// True from Produce until this group's belt reports idle, so a second run cannot start
        /// meanwhile.
        /// </summary>
        private bool producing;

        void Start()
        {
            Conveyor.InitBurgerId(BurgerType);
            // Clearing first leaves Unlock as the button's only listener.
            UnlockButton.onClick.RemoveAllListeners();
            UnlockButton.onClick.AddListener(Unlock);
        }

        private void OnEnable()
        {
            GameEntry.Event.Subscribe(OutletGroupEventArgs.EventId, OnOutletGroupEvent);
            GameEntry.Event.Subscribe(LineConveyorIdleEvent.EventId, OnLineConveyorIdle);
        }

        private void OnDisable()
        {
            GameEntry.Event.Unsubscribe(OutletGroupEventArgs.EventId, OnOutletGroupEvent);
            GameEntry.Event.Unsubscribe(LineConveyorIdleEvent.EventId, OnLineConveyorIdle);
        }

        /// <summary>
        /// Outlets join from their Start; the group is ready when every outlet under it is in.
        /// </summary>
        public void JoinGroup(Outlet outlet)
        {
            outlets.Add(outlet);
            // Inactive outlets are counted too, so the ready event waits for them; with three
            // outlets under the group, it fires on the third join.
            if (outlets.Count == GetComponentsInChildren<Outlet>(true).Length)
            {
                OutletsReadyEvent ie = ReferencePool.Acquire<OutletsReadyEvent>();
                GameEntry.Event.Fire(this, ie);
            }
        }

        public void SetNumberText(string text)
        {
            NumberText.text = text;
        }

        public void StartProduce()
        {
            foreach (Outlet outlet in outlets)
            {
                outlet.SetBurgerId(BurgerType);
            }
            UpdateLockState();
            // Without a burger manager, the line waits for a worker press.
            if (!Locked() && GameEntry.PersistentData.HasBurgerManager(BurgerType))
            {
                Produce();
            }
        }

        private bool Locked()
        {
            return GameEntry.PersistentData.BurgerLocked(BurgerType);
        }

        private DRBurgerUnlock UnlockRow()
        {
            return GameEntry.DataTable.GetDataTable<DRBurgerUnlock>().GetDataRow(p => p.BurgerTypeId == BurgerType);
        }

        /// <summary>
        /// A locked line shows its lock; the unlock is offered once the player level reaches the row's level.
        /// </summary>
        private void UpdateLockState()
        {
            bool locked = Locked();
            LockObject.SetActive(locked);
            DRBurgerUnlock row = locked ? UnlockRow() : null;
            // The button stays hidden when the line is unlocked or has no unlock row; a row with
            // level 5 offers it from player level 5.
            bool offered = row != null && GameEntry.PersistentData.GetPlayerLevel() >= row.UnlockLevel;
            UnlockButton.gameObject.SetActive(offered);
            if (offered)
            {
                UnlockCostText.text = row.UnlockCost.CustomString();
            }
        }

        private void Unlock()
        {
            DRBurgerUnlock row = UnlockRow();
            // Repeats the checks of UpdateLockState, so a press made outside those conditions does
            // nothing.
            if (!Locked() || row == null || GameEntry.PersistentData.GetPlayerLevel() < row.UnlockLevel)
            {
                return;
            }
            BigInteger coins = GameEntry.PersistentData.GetCoinCount();
            if (coins < row.UnlockCost)
            {
                UIExtension.OpenUIForm(GameEntry.UI, UIFormId.TipMessageForm, "Tips_NotEnoughCoins");
                return;
            }
            GameEntry.PersistentData.SetCoinCount(coins - row.UnlockCost);
            GameEntry.PersistentData.SetBurgerLevel(BurgerType, 1);
            CommonEvent spent = ReferencePool.Acquire<CommonEvent>();
            spent.EventType = CommonEventType.CoinsSpent;
            // CoinsSpent makes GameEntry refresh the HUD's coin counter.
            GameEntry.Event.Fire(this, spent);

            NORTETECManager sdk = Global.SDKManager.GetComponent<NORTETECManager>();
            sdk.WorkstationUnlock.type = BurgerType;
            sdk.WorkstationUnlock.from = "coin";
            sdk.SendEvent(SDKStatisticsEventType.WorkStationUnLock);

            // Runs after the level change so the lock object and the button show the new state.
            UpdateLockState();
            Conveyor.UnlockBox();
        }

        private void Produce()
        {
            if (producing || Locked())
            {
                return;
            }
            // Set before the outlets start, so a press that arrives meanwhile returns early.
            producing = true;
            droppedCount = 0;
            Conveyor.ChangeToWorkingStatus();
            foreach (Outlet outlet in outlets)
            {
                outlet.ProduceABurger();
            }
        }

        /// <summary>
        /// Called by each producing outlet when its ingredients are in; the last one sends the burgers
        /// down the belt once the making time has passed.
        /// </summary>
        public void DropResIn()
        {
            droppedCount++;
            DRBurger burger = outlets[0].GetDRBurger();
            // Only outlets whose position index is below ConcurrentCount take part; with four
            // outlets and ConcurrentCount 2, the second report starts the coroutine.
            if (droppedCount == outlets.Count(p => p.GetPosIndex() < burger.ConcurrentCount))
            {
                StartCoroutine(QueueBurgersCo(burger));
            }
        }

        private IEnumerator QueueBurgersCo(DRBurger burger)
        {
            yield return new WaitForSeconds(burger.MakingTime);
            Conveyor.InitBurgerId(BurgerType);
            foreach (Outlet outlet in outlets.Where(p => p.GetPosIndex() < burger.ConcurrentCount))
            {
                Conveyor.QueueBurger(outlet.transform.position.x, outlet.GetBurgerResources(), outlet.GetPosIndex());
            }
            // The instance id comes back in LineConveyorIdleEvent, where OnLineConveyorIdle
            // matches it to this group.
            Conveyor.StartMovingWithBurger(burger, GetInstanceID());
        }

        private void OnOutletGroupEvent(object sender, GameEventArgs e)
        {
            OutletGroupEventArgs ie = (OutletGroupEventArgs)e;
            if (ie.EventType == OutletGroupEventArgs.OutletGroupEventType.BurgerWorkerPress)
            {
                if (!ReferenceEquals(sender, Manager) || Locked())
                {
                    return;
                }
                // The first press of the new-player guide moves the guide on to the elevator.
                if (GameEntry.PersistentData.GetGuideStep() == 0)
                {
                    GameEntry.PersistentData.SetGuideStep(1);
                    BackgroundCommentEvent guide = ReferencePool.Acquire<BackgroundCommentEvent>();
                    guide.EventType = BackgroundEventType.WorkstationGuideCompleted;
                    GameEntry.Event.Fire(this, guide);
                }
                Produce();
            }
            else if (ie.EventType == OutletGroupEventArgs.OutletGroupEventType.PlayerLevelUp)
            {
                UpdateLockState();
            }
        }

        private void OnLineConveyorIdle(object sender, GameEventArgs e)
        {
            LineConveyorIdleEvent ie = (LineConveyorIdleEvent)e;
            // Every group receives every idle event; only the group whose belt finished goes on.
            if (ie.InstanceId != GetInstanceID())
            {
                return;
            }
            producing = false;
            if (GameEntry.PersistentData.HasBurgerManager(BurgerType))
            {
                // A burger manager keeps the line running without presses.
                Produce();
            }
        }
    }
}
