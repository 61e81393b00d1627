/*
 * Bridges the game to native platform code for analytics, ads, purchases and push notifications.
 * For analytics, callers fill one of the manager's payload objects and then call SendEvent.
 * SendEvent pairs the event name with the payload's JsonUtility serialization and passes both to
 * the Android activity's SendCustomEvent. Ad, purchase, push and score requests are forwarded the
 * same way through GetJavaObject and do nothing when no activity is returned. The On... methods
 * turn results into game actions: ad outcomes go to the stored IAdSource, purchases fire
 * ProductBoughtArgs, and background time triggers Global.CheckOfflineReward.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using LorleVan;
using GameFramework;
using GameFramework.DataTable;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace LorleVan
{

    /// <summary>
    /// Analytics payload classes. JsonUtility writes their public fields, so each field name
    /// becomes a JSON key in the sent event, and renaming a field changes what is sent.
    /// </summary>
    public class WorkstationUnlock
    {
        public int type;
        public string from;
    }

    public class BurgerLevelUp
    {
        public int level;
        public int playerlevel;
    }

    public class PlayerLevelUp
    {
        public int level;
        public int multiple_type;
    }

    public class ElevatorLevelUp
    {
        public int level;
        public int multiple_type;
    }

    public class RewardAdSource
    {
        public string from;
    }

    public class InterstAdSource
    {
        public string from;
    }

    public class OfflineReward
    {
        public int time;
        public int level;
    }

    public class SceneUnlock
    {
        public int level;
        public int scene;
        public string method;
    }

    public class ResturantLevelUp
    {
        public int level;
    }

    public class VipCustomer
    {
        public int lv;
        public int level;
    }

    public class IAPTry
    {
        public string goods;
    }

    public class IAPSuccess
    {
        public string goods;
    }

    public class DiamondTry
    {
        public string goods;
        public int level;
        public int diamond;
    }

    public class DiamondSuccess
    {
        public string goods;
        public int level;
        public int diamond;
    }

    public class Earning_AD
    {
        public int status;
    }

    public class EnterGame
    {
        public int status;
    }

    public class TaskUE
    {
        public int type;
        public int playerlevel;
    }

    public class Bonus
    {
        public int level;
        public int multiple_type;
    }

    public class PurchaseData
    {
        public string orderId;
        public string packageName;
        public string productId;
        public long purchaseTime;
        public int purchaseState;
        public string developerPayload;
        public string purchaseToken;
    }

    public class NORTETECManager : MonoBehaviour
    {
        /// <summary>
        /// One reusable payload per event type. Callers overwrite its fields before each SendEvent,
        /// and the values persist until changed.
        /// </summary>
        public WorkstationUnlock WorkstationUnlock { get; set; }
        public BurgerLevelUp BurgerLevelupObj { get; set; }
        public PlayerLevelUp PlayerLevelupObj { get; set; }
        public ElevatorLevelUp ElevatorLevelUpObj { get; set; }
        public RewardAdSource RAdSource { get; set; }
        public InterstAdSource IAdSouarce { get; set; }
        public OfflineReward OfflineReward { get; set; }
        public SceneUnlock SceneUnlock { get; set; }
        public ResturantLevelUp ResturantLevelUp { get; set; }
        public VipCustomer VipCustomer { get; set; }
        public DiamondTry DiamondTry { get; set; }
        public DiamondSuccess DiamondSuccess { get; set; }
        public IAPTry IAPTry { get; set; }
        public IAPSuccess IAPSuccess { get; set; }
        public Earning_AD EarningAD { get; set; }
        public EnterGame EnterGame { get; set; }
        public TaskUE Task { get; set; }
        public Bonus Bonus { get; set; }

        /// <summary>
        /// Native entry points for iOS builds, resolved from the statically linked app binary
        /// through "__Internal".
        /// </summary>
        [DllImport("__Internal")]
        private static extern void SubmitScoreIOS(string score);

        [DllImport("__Internal")]
        private static extern void SendCustomEventIOS(string eventName, string jsonString);

        [DllImport("__Internal")]
        private static extern void ShowIntAdIOS();

        [DllImport("__Internal")]
        private static extern void ShowRewardIOS();

        [DllImport("__Internal")]
        private static extern void IOSOnSDKManagerCreated(string args);

        [DllImport("__Internal")]
        private static extern void SetupFreePushTaskIOS(string interval);

        [DllImport("__Internal")]
        private static extern void GotPlayerLevelIOS(string level);

        [DllImport("__Internal")]
        private static extern void BuyProductIOS(string productId);

        [DllImport("__Internal")]
        private static extern void ConsumePurchaseIOS(string puchaseData);

        /// <summary>
        /// Set by ShowRewardVideo and read by the video callbacks, so only the most recent request
        /// receives the outcome.
        /// </summary>
        private IAdSource mAdSource;
        private AdType mAdType;
        /// <summary>
        /// Caches the UnityPlayer Java class; it is static, so every manager instance shares it.
        /// </summary>
        private static AndroidJavaObject JavaObject;

        /// <summary>
        /// The ??= assignments keep any payloads already present, so calling Init again does not
        /// discard filled fields. The Android creation notice and push-text setup run only while
        /// Global.SDKOfflineNotified is false, which Global.SDKManager arranges for the first
        /// manager only.
        /// </summary>
        public void Init()
        {
            this.WorkstationUnlock ??= new WorkstationUnlock();
            BurgerLevelupObj ??= new BurgerLevelUp();
            RAdSource ??= new RewardAdSource();
            IAdSouarce ??= new InterstAdSource();
            PlayerLevelupObj ??= new PlayerLevelUp();
            ElevatorLevelUpObj ??= new ElevatorLevelUp();
            this.OfflineReward ??= new OfflineReward();
            this.SceneUnlock ??= new SceneUnlock();
            this.ResturantLevelUp ??= new ResturantLevelUp();
            this.VipCustomer ??= new VipCustomer();
            this.IAPTry ??= new IAPTry();
            this.IAPSuccess ??= new IAPSuccess();
            this.DiamondTry ??= new DiamondTry();
            this.DiamondSuccess ??= new DiamondSuccess();
            EarningAD ??= new Earning_AD();
            this.EnterGame ??= new EnterGame();
            Task ??= new TaskUE();
            this.Bonus ??= new Bonus();
            if (!Global.SDKOfflineNotified)
            {
                var obj = GetJavaObject();
                if (obj != null)
                {
                    obj.Call("OnSDKManagerCreated", new object[] { string.Empty });
                    obj.Call("SetLocalizedPushMessageText", new object[] { JoinPushMessageText() });
                }
            }
        }

        /// <summary>
        /// Resends the texts built by JoinPushMessageText, so the native side receives the
        /// localized strings current at the time of the call.
        /// </summary>
        public void RefreshPushMessageText()
        {
            var obj = GetJavaObject();
            if (obj != null)
            {
                obj.Call("SetLocalizedPushMessageText", new object[] { JoinPushMessageText() });
            }
        }

        /// <summary>
        /// A coroutine defers pausing to the end of the current frame, so the frame finishes
        /// rendering before GameEntry.Base pauses the game; ResumeGame acts at once.
        /// </summary>
        public void PauseGame()
        {
            StartCoroutine(innerPause());
        }

        private IEnumerator innerPause()
        {
            yield return new WaitForEndOfFrame();
            GameEntry.Base.PauseGame();
        }

        public void ResumeGame()
        {
            GameEntry.Base.ResumeGame();
        }

        /// <summary>
        /// Schedules a native push task, passing the interval as text; players at level 3 or lower
        /// get none.
        /// </summary>
        public void SetupFreePushTask(long interval)
        {
            int playerLevel = GameEntry.PersistentData.GetPlayerLevel();
            if (playerLevel <= 3)
            {
                return;
            }
            var obj = GetJavaObject();
            if (obj != null)
            {
                obj.Call("SetupFreePushTask", new object[] { interval.ToString() });
            }
        }

        public void SubmitScore(int score)
        {

            var obj = GetJavaObject();
            if (obj != null)
            {
                obj.Call("SubmitScore", new object[] { score.ToString() });
            }
        }

        /// <summary>
        /// Joins four localized strings with "||" in a fixed order (free gems, 2 hours, 24 hours,
        /// 48 hours), for example "A||B||C||D". A text's position is its only label in the joined
        /// string, so the order must be kept.
        /// </summary>
        private string JoinPushMessageText()
        {
            string freeGems = LocalizeFormatHelper.GetLocalizedString("Push_FreeGems");
            string twoHours = LocalizeFormatHelper.GetLocalizedString("Push_2Hours");
            string oneDay = LocalizeFormatHelper.GetLocalizedString("Push_24Hours");
            string twoDays = LocalizeFormatHelper.GetLocalizedString("Push_48Hours");
            return string.Format("{0}||{1}||{2}||{3}", freeGems, twoHours, oneDay, twoDays);
        }

        /// <summary>
        /// Each Get...Params method pairs a fixed event name with the JSON of its payload as it
        /// stands at call time. The first string reaches SendCustomEvent as the event name, so
        /// changing it renames the event.
        /// </summary>
        public Pair<string, string> GetWorkStationUnlockParams()
        {
            return new Pair<string, string>("workstations_unlock", JsonUtility.ToJson(this.WorkstationUnlock));
        }

        public Pair<string, string> GetBurgerLevelupParams()
        {
            return new Pair<string, string>("burger_levelup", JsonUtility.ToJson(BurgerLevelupObj));
        }

        public Pair<string, string> GetPlayerLevelupParams()
        {
            return new Pair<string, string>("player_levelup", JsonUtility.ToJson(PlayerLevelupObj));
        }

        public Pair<string, string> GetElevatorLevelUpParams()
        {
            return new Pair<string, string>("elevator_levelup", JsonUtility.ToJson(ElevatorLevelUpObj));
        }

        public Pair<string, string> GetInterstitialAdSourceParams()
        {
            return new Pair<string, string>("active_interstitial", JsonUtility.ToJson(IAdSouarce));
        }

        public Pair<string, string> GetRewardAdParams()
        {
            return new Pair<string, string>("active_rewardvideo", JsonUtility.ToJson(RAdSource));
        }

        public Pair<string, string> GetOfflineParams()
        {
            return new Pair<string, string>("offline_reward", JsonUtility.ToJson(this.OfflineReward));
        }

        public Pair<string, string> GetSceneUnlockParams()
        {
            return new Pair<string, string>("scene_unlock", JsonUtility.ToJson(this.SceneUnlock));
        }

        public Pair<string, string> GetResturantLevelUpParams()
        {
            return new Pair<string, string>("superBurger", JsonUtility.ToJson(this.ResturantLevelUp));
        }

        public Pair<string, string> GetVipCustomerParams()
        {
            return new Pair<string, string>("VipCustomer", JsonUtility.ToJson(this.VipCustomer));
        }

        public Pair<string, string> GetIAPTryParams()
        {
            return new Pair<string, string>("IAP_try", JsonUtility.ToJson(this.IAPTry));
        }

        public Pair<string, string> GetIAPSuccessParams()
        {
            return new Pair<string, string>("IAP_success", JsonUtility.ToJson(this.IAPSuccess));
        }

        public Pair<string, string> GetDiamondTryParams()
        {
            return new Pair<string, string>("diamond_try", JsonUtility.ToJson(this.DiamondTry));
        }

        public Pair<string, string> GetDiamondSuccessParams()
        {
            return new Pair<string, string>("diamond_success", JsonUtility.ToJson(this.DiamondSuccess));
        }

        public Pair<string, string> GetEarningADParams()
        {
            return new Pair<string, string>("earning_AD", JsonUtility.ToJson(EarningAD));
        }

        public Pair<string, string> GetEnterGameParams()
        {
            return new Pair<string, string>("EnterGame", JsonUtility.ToJson(this.EnterGame));
        }

        public Pair<string, string> GetTaskParams()
        {
            return new Pair<string, string>("Task", JsonUtility.ToJson(Task));
        }

        public Pair<string, string> GetBonusParams()
        {
            return new Pair<string, string>("BurgermaxReward", JsonUtility.ToJson(this.Bonus));
        }

        public void Reset()
        {
        }

        /// <summary>
        /// Remembers the requester and the ad type, then asks the activity to play a reward video;
        /// the result arrives later through OnRewardVideoCompleted or OnVideoFailed.
        /// </summary>
        public void ShowRewardVideo(IAdSource adSource, AdType adType)
        {
            mAdSource = adSource;
            mAdType = adType;
            var obj = GetJavaObject();
            if (obj != null)
            {
                obj.Call("ShowRewardVideo", new object[] { string.Empty });
            }
        }

        /// <summary>
        /// The UnityPlayer class is looked up once and cached, but currentActivity is read on every
        /// call. Callers therefore get the activity current at that moment and check it for null
        /// before use.
        /// </summary>
        private AndroidJavaObject GetJavaObject()
        {
            if (JavaObject == null)
            {
                JavaObject = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            }
            return JavaObject.GetStatic<AndroidJavaObject>("currentActivity");
        }

        /// <summary>
        /// The payload pair is built before the activity is checked, so serialization happens even
        /// when nothing is sent. Types without a case produce a null name and a null payload.
        /// </summary>
        public void SendEvent(SDKStatisticsEventType type)
        {
            var obj = GetJavaObject();

            Pair<string, string> p;
            switch (type)
            {
                case SDKStatisticsEventType.WorkStationUnLock:
                    p = GetWorkStationUnlockParams();
                    break;
                case SDKStatisticsEventType.RewardAd:
                    p = GetRewardAdParams();
                    break;
                case SDKStatisticsEventType.InterstAd:
                    p = GetInterstitialAdSourceParams();
                    break;
                case SDKStatisticsEventType.BurgerLevelUp:
                    p = GetBurgerLevelupParams();
                    break;
                case SDKStatisticsEventType.PlayerLevelUp:
                    p = GetPlayerLevelupParams();
                    break;
                case SDKStatisticsEventType.ElevatorLevelUp:
                    p = GetElevatorLevelUpParams();
                    break;
                case SDKStatisticsEventType.OfflineReward:
                    p = GetOfflineParams();
                    break;
                case SDKStatisticsEventType.SceneUnlock:
                    p = GetSceneUnlockParams();
                    break;
                case SDKStatisticsEventType.ResturantLevelUp:
                    p = GetResturantLevelUpParams();
                    break;
                case SDKStatisticsEventType.VipCustomer:
                    p = GetVipCustomerParams();
                    break;
                case SDKStatisticsEventType.IAPTry:
                    p = GetIAPTryParams();
                    break;
                case SDKStatisticsEventType.IAPSuccess:
                    p = GetIAPSuccessParams();
                    break;
                case SDKStatisticsEventType.DiamondTry:
                    p = GetDiamondTryParams();
                    break;
                case SDKStatisticsEventType.DiamondSuccess:
                    p = GetDiamondSuccessParams();
                    break;
                case SDKStatisticsEventType.EarningAD:
                    p = GetEarningADParams();
                    break;
                case SDKStatisticsEventType.EnterGame:
                    p = GetEnterGameParams();
                    break;
                case SDKStatisticsEventType.Task:
                    p = GetTaskParams();
                    break;
                case SDKStatisticsEventType.Bonus:
                    p = GetBonusParams();
                    break;
                default:
                    p = new Pair<string, string>(null, null);
                    break;
            }

            if (obj != null)
            {
                obj.Call("SendCustomEvent", new object[] { p.First, p.Second });
            }
        }

        public void SendPlayerLevelMessage(string msg)
        {
            var obj = GetJavaObject();
            if (obj != null)
            {
                obj.Call("GotPlayerLevel", new object[] { msg });
            }
        }

        /// <summary>
        /// Requests an interstitial with no arguments; unlike reward videos, no requester is stored
        /// for this call.
        /// </summary>
        public void ShowIntAd()
        {
            var obj = GetJavaObject();
            if (obj != null)
            {
                obj.Call("ShowInterstitialAD", new object[] { });
            }
        }

        public void OnVideoReady(string msg)
        {
            Debug.Log("reward video loaded");
        }

        /// <summary>
        /// Records the completion time in Global.IntAdShowTime, then reports success to the
        /// requester stored by ShowRewardVideo.
        /// </summary>
        public void OnRewardVideoCompleted(string msg)
        {
            Global.IntAdShowTime = DateTime.Now;
            if (mAdSource != null)
            {
                mAdSource.AdEvent(true, mAdType);
            }
        }

        /// <summary>
        /// Shows a tip form, then reports failure to the stored requester with the same ad type.
        /// </summary>
        public void OnVideoFailed(string msg)
        {
            GameEntry.UI.OpenUIForm(UIFormId.TipMessageForm, "Tips_UnAdvertisement");
            if (mAdSource != null)
            {
                mAdSource.AdEvent(false, mAdType);
            }
        }

        /// <summary>
        /// The outcome is not returned here; OnProductBought and OnBoughtFailed fire the result
        /// event.
        /// </summary>
        public void BuyProduct(string productId)
        {
            var obj = GetJavaObject();
            if (obj != null)
            {
                obj.Call("BuyProduct", new object[] { productId });
            }
        }

        /// <summary>
        /// Wraps the raw purchase data in a pooled ProductBoughtArgs with Success set to true and
        /// fires it.
        /// </summary>
        public void OnProductBought(string purchaseData)
        {
            var e = ReferencePool.Acquire<ProductBoughtArgs>();
            e.EventData = purchaseData;
            e.Success = true;
            GameEntry.Event.Fire(this,e);
        }

        /// <summary>
        /// Restores purchases by product id into persistent flags. The first id sets two flags, and
        /// ids not listed are ignored.
        /// </summary>
        public void OnRestoreProduct(string productId)
        {
            if (productId == "burger.tapper.freshgift.1")
            {
                GameEntry.PersistentData.SetNewPlayerGiftFlag(true);
                GameEntry.PersistentData.SetNoAdFlag(true);
            }
            else if (productId == "burger.tapper.freshgift.3")
            {
                GameEntry.PersistentData.SetNoAdFlag(true);
            }
            else if (productId == "burger.tapper.manager.1")
            {
                GameEntry.PersistentData.SetLobbyFlag(true);
            }
            else if (productId == "burger.tapper.manager.2")
            {
                GameEntry.PersistentData.SetDutyFlag(true);
            }
        }

        public void ConsumePurchase(string puchaseData)
        {
            var obj = GetJavaObject();
            if (obj != null)
                obj.Call("ConsumePurchase", new object[] { puchaseData });
        }

        /// <summary>
        /// Fires the same event as OnProductBought, but with Success false and the failure message
        /// as EventData, so one listener handles both outcomes.
        /// </summary>
        public void OnBoughtFailed(string msg)
        {
            var e = ReferencePool.Acquire<ProductBoughtArgs>();
            e.Success = false;
            e.EventData = msg;
            GameEntry.Event.Fire(this,e);
        }

        /// <summary>
        /// Receives the background interval in seconds as text. int.Parse throws on non-numeric
        /// text, and values of zero or less are ignored. Positive values go to
        /// Global.CheckOfflineReward, where only absences over 60 seconds earn anything.
        /// </summary>
        public void BackgroundBonus(string interval)
        {
            int iInterval = int.Parse(interval);
            if (iInterval > 0)
            {
                Global.CheckOfflineReward(iInterval);
            }
        }
    }
}
