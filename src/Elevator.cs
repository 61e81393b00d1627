/*
 * Runs an elevator tower that carries burger value between floors. It keeps a running total,
 * TotalPrice, capped by Capacity, and shows it as price text, a slider fraction and up to 42
 * visible burger models. Ropes, wheels, masks, doors, a barrel and a lever are animated by looking
 * up DOTween animations by id. Start loads the level's data row and parameters, builds the burger
 * list, fires ObjectReadyEvent and wires the level-up, manual and manager-unlock buttons, and
 * OnElevatorUpgrade swaps in a new row later. The public methods let other code stop, move, turn,
 * fill and empty the elevator, while the persisted manager unlock, ElevatorUnlocked(0), decides
 * whether the manual button works and whether lever animations play.
 */
using DG.Tweening;
using GameFramework;
using GameFramework.DataTable;
using GameFramework.Event;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace LorleVan
{
    public class Elevator : MonoBehaviour
    {

        //电梯方向
        public ElevatorDirection Direction { get; private set; }
        /// <summary>
        /// Copied from the data row's MoveSpeed by UpdateParam and refreshed on every upgrade; the
        /// same value is also pushed to both ropes.
        /// </summary>
        public float Speed { get; set; }

        /// <summary>
        /// Taken from the row's LoadSpeed and refreshed on every upgrade, like Speed.
        /// </summary>
        public BigInteger SuckSpeed { get; set; }
        /// <summary>
        /// Set only in Start: it defaults to 1.0 and is replaced by the parsed
        /// "Defalut_Elevator_BurgerRelease" parameter when that row exists, so an upgrade does not
        /// change it.
        /// </summary>
        public float GetOutSpeed { get; set; }
        //容量
        public BigInteger Capacity { get; private set; }
        //总价格
        public BigInteger TotalPrice { get; set; }

        //汉堡模型本体
        [SerializeField]
        private GameObject BurgerGroup;
        /// <summary>
        /// Shows TotalPrice as formatted text; Start blanks it and UpdatePriceTextAndLevel rewrites
        /// it on every change.
        /// </summary>
        [SerializeField]
        private Text PriceText;
        /// <summary>
        /// DownMask and UpMask are switched opposite to each other by direction, and both are shown
        /// while the elevator is stopped.
        /// </summary>
        [SerializeField]
        private GameObject DownMask;
        [SerializeField]
        private GameObject UpMask;
        [SerializeField]
        private Slider BurgerSlider;
        /// <summary>
        /// The two ropes always run in opposite directions: when one moves up, the other moves
        /// down.
        /// </summary>
        [SerializeField]
        private Rope LeftRope;
        [SerializeField]
        private Rope RightRope;
        [SerializeField]
        private Button LevelUpButton;
        [SerializeField]
        private GameObject Barrel;
        [SerializeField]
        private Button ManualButton;
        [SerializeField]
        private Image ManagerLockedImage;
        [SerializeField]
        private Image AddManagerImage;
        [SerializeField]
        private Image IconImage;
        [SerializeField]
        private Button UnlockManagerButton;
        /// <summary>
        /// Holds the Animation with the W3_Push, W3_Pull and W3_Wait clips used by the lever
        /// methods; it is activated once the manager is unlocked.
        /// </summary>
        [SerializeField]
        private GameObject Manager;
        /// <summary>
        /// Its DOTween animations are found by the ids Roll_Left, Roll_Right and Roll_Rewind.
        /// </summary>
        [SerializeField]
        private GameObject OperationStick;

        //电梯开关门工作标志
        private bool elevatorWorking;
        //控杆状态 0-前拨 1-归位 2-后拨
        private uint stickStatus;
        //记录已经放置的汉堡数量
        private int BurgerLevel;

       
        //放置在电送塔中的汉堡模型集合
        private List<GameObject> burgerList;

        //电梯数据配置
        private DRElevator DRElevator;
        /// <summary>
        /// Set when the manual button starts a trip and cleared only by ResetManualWorking; while
        /// it is true, further manual presses are ignored and the unlock event is held back.
        /// </summary>
        private bool manualWorking;
        //是否领取了自动电梯
        private bool unlockingManager;
        //自动电梯解锁等级
        private int unlockManagerLevel;
        //手对象
        private GameObject handObject;


        void Start()
        {
            //这个脚本在工具地块的电梯塔预制装上
            //刚开始电梯方向是出商店上楼
            SetDirection(ElevatorDirection.Up);

            // Lever state 1 is the rest position, so PlayStickRewind does nothing until a push or
            // pull has played.
            manualWorking = false;
            unlockingManager = false;
            stickStatus = 1;

            int sId = GameEntry.PersistentData.GetCurrentLevel();
            //获取当前场景工具对应电梯等级
            int lev = GameEntry.PersistentData.GetElevetorLevel(sId);
            // GetDataRow must find a row for this scene and level, because UpdateParam reads its
            // fields straight away.
            DRElevator = GameEntry.DataTable.GetDataTable<DRElevator>().GetDataRow(
                p => p.Level == lev && p.SceneId == sId);

            // This has to run before the slider is first set below, because the slider divides by
            // Capacity.
            UpdateParam();

            DRParam burgerRelease = GameEntry.DataTable.GetDataTable<DRParam>().GetDataRow(
               p => p.Name == "Defalut_Elevator_BurgerRelease");

            GetOutSpeed = 1.0f;
            if (burgerRelease != null)
            {
                GetOutSpeed = float.Parse(burgerRelease.Value);
            }

            DRParam param = GameEntry.DataTable.GetDataTable<DRParam>().GetDataRow(
               p => p.Name == "Employer_Unlock_Level_Elevator");

            // Unlike the release parameter, this one is parsed without a null check, so the row
            // has to exist.
            unlockManagerLevel = int.Parse(param.Value);


            //电梯总储量
            TotalPrice = 0;
            // The count of 42 matches the fixed child models Burger0 to Burger41; each one must
            // exist under BurgerGroup, and each starts hidden.
            burgerList = new List<GameObject>(42);
            //刚开始金额为空
            PriceText.text = string.Empty;
            //把电梯塔上所有汉堡对象放入集合
            for (int i = 0; i < 42; ++i)
            {
                string name = string.Format("Burger{0}", i);
                var burger = BurgerGroup.transform.Find(name).gameObject;
                burger.SetActive(false);
                burgerList.Add(burger);
            }

            // Fired only after the data row, the parameters and the burger list are ready; the
            // event object comes from ReferencePool.
            ObjectReadyEvent eData = ReferencePool.Acquire<ObjectReadyEvent>();
            eData.Type = ObjectReadyEvent.ObjectType.Elevator;
            GameEntry.Event.Fire(this, eData);

            //滑动条默认值是0.0f
            BurgerSlider.value = TotalPrice.DivideFloatLessOne(Capacity);

            // Removing the old listeners first stops handlers from stacking if the same button is
            // wired again.
            LevelUpButton.onClick.RemoveAllListeners();
            LevelUpButton.onClick.AddListener(() =>
            {
                // The lambda reads the DRElevator field when clicked, so after an upgrade the form
                // gets the new row.
                GameEntry.UI.OpenUIForm(UIFormId.BurgerForm, DRElevator);
            });

            //下降按钮
            if (GameEntry.PersistentData.ElevatorUnlocked(0))
            {
                // With the manager already unlocked, the button is disabled and no manual handler
                // is attached.
                ManualButton.interactable = false;
            }
            else
            {
                ManualButton.interactable = true;


                ManualButton.onClick.RemoveAllListeners();
                ManualButton.onClick.AddListener(() =>
                {
                    // The unlock state is checked again because the manager can be unlocked after
                    // this listener was attached.
                    if (manualWorking || GameEntry.PersistentData.ElevatorUnlocked(0))
                    {
                        return;
                    }

                    //手控电梯模式是进商店取烤好的汉堡
                    //取出汉堡再从商店离开电梯
                    Direction = ElevatorDirection.Up;

                    BackgroundCommentEvent eData1 = ReferencePool.Acquire<BackgroundCommentEvent>();
                    eData1.EventType = BackgroundEventType.ManualElevatorClicked;
                    GameEntry.Event.Fire(this, eData1);

                    // With Direction now Up, this shows the lower mask, runs the ropes and the
                    // upward wheel animation; no lever animation plays, because this path only
                    // runs while the manager is locked.
                    SetWorkingFlag(false);
                    manualWorking = true;

                    // The hand exists only if Guide ran, so the first manual press after it moves
                    // the guide to step 2, removes the hand and reports the guide as completed.
                    if (handObject != null)
                    {
                        GameEntry.PersistentData.SetGuideStep(2);

                        Destroy(handObject);
                        handObject = null;

                        BackgroundCommentEvent eDate = ReferencePool.Acquire<BackgroundCommentEvent>();
                        eDate.EventType = BackgroundEventType.ElevatorGuideCompleted;
                        GameEntry.Event.Fire(this, eDate);
                    }
                });
            }

            // This shows one of three manager states for the level loaded at start.
            UpdateManagerStatus(true);

            handObject = null;
            // Step 1 of the guide points the hand at the manual button.
            if (GameEntry.PersistentData.GetGuideStep() == 1)
            {
                Guide();
            }
        }


        //在关卡中很晚出现的电梯（金钻场景）需要调用这个启示一下
        public void Guide()
        {
            // The object is activated first, because a tower that appears late in a scene may
            // still be inactive.
            gameObject.SetActive(true);
            // The null check in the callback keeps a single hand if Guide runs more than once.
            ItemResourceHelper.SharedInstance().LoadGuideHand(hand =>
            {
                if (handObject == null)
                {
                    handObject = Instantiate(hand);
                    handObject.transform.position = ManualButton.transform.position;
                    handObject.gameObject.SetActive(true);
                }
            });
        }

        //恢复第二次手动送汉堡功能
        public void ResetManualWorking()
        {
            // This reopens the manual button after a trip; if the manager was unlocked during that
            // trip, the held-back ElevatorManagerUnlocked event is fired here, exactly once.
            manualWorking = false;
            if (unlockingManager)
            {
                BackgroundCommentEvent eData = ReferencePool.Acquire<BackgroundCommentEvent>();
                eData.EventType = BackgroundEventType.ElevatorManagerUnlocked;

                GameEntry.Event.Fire(this, eData);
                unlockingManager = false;
            }
        }


        private void UpdateManagerStatus(bool init)
        {
            // Below unlockManagerLevel the lock image shows the level it needs; at or above it,
            // the button is offered until the manager is unlocked, and after that the manager is
            // shown.
            if (DRElevator.Level >= unlockManagerLevel)
            {
                if (!GameEntry.PersistentData.ElevatorUnlocked(0))
                {
                    AddManagerImage.gameObject.SetActive(true);
                    ManagerLockedImage.gameObject.SetActive(false);
                    IconImage.gameObject.SetActive(false);

                    UnlockManagerButton.interactable = true;
                    UnlockManagerButton.onClick.RemoveAllListeners();
                    UnlockManagerButton.onClick.AddListener(() =>
                    {
                        // The unlock is stored at once, so the manual button's guard and
                        // SetWorkingFlag's lever logic see it straight away.
                        GameEntry.PersistentData.SetElevatorUnlocked(true, 0);

                        // During a manual trip the unlock event is held back, and
                        // ResetManualWorking fires it when the trip ends.
                        if (manualWorking)
                        {
                            unlockingManager = true;
                        }
                        else
                        {
                            BackgroundCommentEvent eData = ReferencePool.Acquire<BackgroundCommentEvent>();
                            eData.EventType = BackgroundEventType.ElevatorManagerUnlocked;
                            GameEntry.Event.Fire(this, eData);
                        }

                        Manager.SetActive(true);
                        UnlockManagerButton.interactable = false;
                        AddManagerImage.gameObject.SetActive(false);
                        IconImage.gameObject.SetActive(true);
                    });
                }
                else
                {
                    Manager.SetActive(true);
                    ManagerLockedImage.gameObject.SetActive(false);
                    UnlockManagerButton.interactable = false;
                    IconImage.gameObject.SetActive(true);
                }
            }
            else
            {
                ManagerLockedImage.gameObject.SetActive(true);
                AddManagerImage.gameObject.SetActive(false);
                UnlockManagerButton.interactable = false;

                // For example, an unlockManagerLevel of 5 shows "Lv.5".
                ManagerLockedImage.GetComponentInChildren<Text>().text = string.Format("Lv.{0}", unlockManagerLevel);
            }
        }

        //手柄制衡动画
        public void PlayPushAnim()
        {
            // stickStatus is 0 after a push, 1 at rest and 2 after a pull; each lever method
            // returns early if the lever is already in its state, so repeated calls do not restart
            // the clips.
            if (stickStatus != 0)
            {
                Animation animation = Manager.GetComponent<Animation>();
                // PlayQueued lets the push clip start after the clip now playing ends.
                animation.PlayQueued("W3_Push");

                DOTweenAnimation stickTween = OperationStick.GetComponents<DOTweenAnimation>().FirstOrDefault(p => p.id == "Roll_Left");
                stickTween.DORestartById("Roll_Left");

                stickStatus = 0;
            }
        }

        public void PlayPullAnim()
        {
            if (stickStatus != 2)
            {
                Animation animation = Manager.GetComponent<Animation>();
                animation.PlayQueued("W3_Pull");

                DOTweenAnimation stickTween = OperationStick.GetComponents<DOTweenAnimation>().FirstOrDefault(p => p.id == "Roll_Right");
                stickTween.DORestartById("Roll_Right");

                stickStatus = 2;
            }
        }

        //手柄复位动画
        public void PlayStickRewind()
        {
            if (stickStatus != 1)
            {
                Animation animation = Manager.GetComponent<Animation>();
                // Stopping first clears any push or pull clip, so W3_Wait is not left waiting
                // behind it.
                animation.Stop();
                animation.PlayQueued("W3_Wait");

                DOTweenAnimation stickTween = OperationStick.GetComponents<DOTweenAnimation>().FirstOrDefault(p => p.id == "Roll_Rewind");
                stickTween.DORestartById("Roll_Rewind");

                stickStatus = 1;
            }
        }

        //注册
        private void OnEnable()
        {
            // This is paired with the Unsubscribe in OnDisable, so a disabled tower ignores
            // upgrades.
            GameEntry.Event.Subscribe(ElevatorUpEvent.EventId, OnElevatorUpgrade);
        }

        //开门
        public void OpenDoor(Action<GameObject> callback)
        {
            DOTweenAnimation doorTween = GetComponentsInChildren<DOTweenAnimation>().FirstOrDefault(p => p.id == "Door_Open");
            // The completion handler is set on the tween before each restart and receives the
            // elevator's GameObject.
            doorTween.tween.OnComplete(() => callback(gameObject));
            doorTween.DORestartById("Door_Open");
        }

        //关门(时机一定要控制好)
        public void CloseDoor(Action<GameObject> callback)
        {
            DOTweenAnimation leftDoorTween = GetComponentsInChildren<DOTweenAnimation>().FirstOrDefault(p => p.id == "Left_Close");
            DOTweenAnimation rightDoorTween = GetComponentsInChildren<DOTweenAnimation>().FirstOrDefault(p => p.id == "Right_Close");
            // Only the left door's completion triggers the callback; both doors are restarted
            // together.
            leftDoorTween.tween.OnComplete(() => callback(gameObject));
            leftDoorTween.DORestartById("Left_Close");
            rightDoorTween.DORestartById("Right_Close");
        }


        /// <summary>
        /// 漏斗伸出，打开
        /// </summary>
        /// <param name="callback"></param>
        public void BarrelOut(Action<GameObject> callback)
        {
            DOTweenAnimation barrelOutTween = Barrel.GetComponents<DOTweenAnimation>().FirstOrDefault(p => p.id == "Barrel_Out");
            // When Barrel_Out finishes, the callback gets the Barrel and then the Barrel_Active
            // animation starts.
            barrelOutTween.tween.OnComplete(() =>
            {
                callback(Barrel);
                DOTweenAnimation barrelActiveTween = Barrel.GetComponents<DOTweenAnimation>().FirstOrDefault(p => p.id == "Barrel_Active");
                barrelActiveTween.DORestartById("Barrel_Active");
            });
            barrelOutTween.DORestartById("Barrel_Out");
        }

        /// <summary>
        /// 漏斗缩回，关闭
        /// </summary>
        /// <param name="callback"></param>
        public void BarrelIn(Action<GameObject> callback)
        {
            DOTweenAnimation barrelInTween = Barrel.GetComponents<DOTweenAnimation>().FirstOrDefault(p => p.id == "Barrel_In");
            // When Barrel_In finishes, the callback runs and Barrel_Active is rewound to its
            // start.
            barrelInTween.tween.OnComplete(() =>
            {
                callback(Barrel);
                DOTweenAnimation barrelActiveTween = Barrel.GetComponents<DOTweenAnimation>().FirstOrDefault(p => p.id == "Barrel_Active");
                barrelActiveTween.DORewind();
            });
            barrelInTween.DORestartById("Barrel_In");
        }

        private void OnDestroy()
        {
            // The hand was instantiated without a parent, so it is destroyed here along with the
            // tower.
            if (handObject != null)
            {
                Destroy(handObject);
            }
        }

        //注销
        private void OnDisable()
        {
            GameEntry.Event.Unsubscribe(ElevatorUpEvent.EventId, OnElevatorUpgrade);
        }

        //更换电梯参数
        private void UpdateParam()
        {
            // Called from Start and on every upgrade; it copies the row's capacity, load and move
            // speeds and relabels the level button.
            Capacity = DRElevator.Storage;
            SuckSpeed = DRElevator.LoadSpeed;
            Speed = DRElevator.MoveSpeed;

            LeftRope.SetSpeed(DRElevator.MoveSpeed);
            RightRope.SetSpeed(DRElevator.MoveSpeed);

            LevelUpButton.GetComponentInChildren<Text>().text = string.Format("Lv.{0}", DRElevator.Level);
        }

        //事件函数，电梯升级
        private void OnElevatorUpgrade(object sender, GameEventArgs e)
        {
            var ev = (ElevatorUpEvent)e;
            // The row carried by the event replaces the current one; TotalPrice is left unchanged,
            // so only the capacity it is compared against moves.
            DRElevator = ev.Elevator;
            UpdateParam();

            // An upgrade can reach unlockManagerLevel, which turns on the unlock button.
            UpdateManagerStatus(false);
        }

        private void WheelDownAnim()
        {
            // The wheel tweens are on the tower's own GameObject, not on a child.
            DOTweenAnimation wheelTween = GetComponents<DOTweenAnimation>().FirstOrDefault(p => p.id == "Elevator_MoveDown");
            wheelTween.DORestartById("Elevator_MoveDown");
        }

        //轮子静止动画
        private void WheelStop()
        {
            DOTweenAnimation wheelTween = GetComponents<DOTweenAnimation>().FirstOrDefault(p => p.id == "Elevator_Stop");
            wheelTween.DORestartById("Elevator_Stop");
        }

        private void WheelUpAnim()
        {
            DOTweenAnimation wheelTween = GetComponents<DOTweenAnimation>().FirstOrDefault(p => p.id == "Elevator_MoveUp");
            wheelTween.DORestartById("Elevator_MoveUp");
        }

        //绳子停止滚动,电梯滚动除了电梯也会改变上下两座shader的属性
        public void SetWorkingFlag(bool flag)
        {
            // true means the doors are working: both masks are shown, the ropes and wheels stop,
            // and the lever returns to rest if the manager is unlocked; false means the elevator
            // moves in the current Direction.
            elevatorWorking = flag;

            var isUnlocked = GameEntry.PersistentData.ElevatorUnlocked(0);

            
            if (flag)
            {
                DownMask.SetActive(true);
                UpMask.SetActive(true);

                LeftRope.Stop();
                RightRope.Stop();

                WheelStop();
                if (isUnlocked)
                {
                    PlayStickRewind();
                }
            }
            else
            {
                // This applies the same masks, ropes and wheel animation as SetDirection, and adds
                // a push for Up or a pull for Down when the manager is unlocked.
                if (Direction == ElevatorDirection.Up)
                {
                    DownMask.SetActive(true);
                    UpMask.SetActive(false);

                    LeftRope.MoveDown();
                    RightRope.MoveUp();

                    WheelUpAnim();

                    if (isUnlocked)
                    {
                        PlayPushAnim();
                    }
                }
                else
                {
                    DownMask.SetActive(false);
                    UpMask.SetActive(true);

                    LeftRope.MoveUp();
                    RightRope.MoveDown();

                    WheelDownAnim();

                    if (isUnlocked)
                    {
                        PlayPullAnim();
                    }
                }
            }

        }

        public bool WorkingFlag()
        {
            return elevatorWorking;
        }

        //获取当前电梯剩余容量
        public BigInteger RemainingCapacity()
        {
            // Suck keeps TotalPrice at or below Capacity, so after filling this is zero or more.
            return Capacity - TotalPrice;
        }

        //改变电梯方向
        public void ChangeDirection()
        {
            // The lever animation plays for the new direction before it is set: a pull when
            // turning to Down, a push when turning to Up.
            if (GameEntry.PersistentData.ElevatorUnlocked(0))
            {
                if (Direction == ElevatorDirection.Up)
                {
                    PlayPullAnim();
                }
                else
                {
                    PlayPushAnim();
                }
            }

            // SetDirection restarts the rope and wheel motion for the new direction whatever
            // elevatorWorking is.
            SetDirection((Direction == ElevatorDirection.Up) ? ElevatorDirection.Down : ElevatorDirection.Up);
        }

        //吸入操作
        public void Suck(BigInteger n)
        {
            // Any amount above Capacity is dropped: with Capacity 100 and a total of 90, adding 30
            // gives 120, which is clamped to 100.
            TotalPrice += n;
            if(TotalPrice > Capacity)
            { 
                TotalPrice = Capacity;
            }
           
            //取餐是多个多个来的
            UpdatePriceTextAndLevel();
        }

        //放出操作
        public void SwitchToStore(BigInteger n)
        {
            // There is no lower clamp here, so callers have to pass at most TotalPrice.
            TotalPrice -= n;

            //每当标价变化时就由电梯本身更新电梯塔上金额显示和汉堡模型数量
            //取餐是一个一个送的
            UpdatePriceTextAndLevel();
        }

        private void UpdatePriceTextAndLevel()
        {
            PriceText.text = TotalPrice.CustomString();

            //当前状态下吸进了多少钱并转换为百分比，0-100%
            BurgerSlider.value = TotalPrice.DivideFloatLessOne(Capacity);

            //Mathf.Ceil向正无穷取整，如0.01取1.0，那么值就等于1
            int level = (int)Mathf.Ceil(BurgerSlider.value * 42);
            // Burger models are reset only when the count changes: a slider at 0.5 gives
            // ceil(21.0) = 21 models, and 0.01 gives ceil(0.42) = 1.
            if (BurgerLevel != level)
            {
                BurgerLevel = level;
                for (int i = 0; i < burgerList.Count; ++i)
                {
                    if (i < level)
                        burgerList[i].SetActive(true);
                    else
                        burgerList[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// This sets the masks, ropes and wheels for the direction but leaves the lever and
        /// elevatorWorking alone.
        /// </summary>
        private void SetDirection(ElevatorDirection direction)
        {
            Direction = direction;
            if (Direction == ElevatorDirection.Down)
            {
                DownMask.SetActive(false);
                UpMask.SetActive(true);

                LeftRope.MoveUp();
                RightRope.MoveDown();

                WheelDownAnim();
            }
            else
            {
                DownMask.SetActive(true);
                UpMask.SetActive(false);

                LeftRope.MoveDown();
                RightRope.MoveUp();

                WheelUpAnim();
            }
        }

        //汉堡货物送上楼后电梯自动切换方向
        public void LeaveStore()
        {
            // This forces Up whatever the current direction, unlike ChangeDirection, which toggles
            // and plays the lever.
            SetDirection(ElevatorDirection.Up);
        }

        void Update()
        {

        }
    }
}
