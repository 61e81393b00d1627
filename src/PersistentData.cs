using System;
using System.Linq;
using UnityEngine;

namespace LorleVan
{
    /// <summary>
    /// The save game. It sits on the launcher object (GameEntry.PersistentData). Every value is kept in the
    /// framework's settings (GameEntry.Setting) and saved at each change, so a restart resumes the progress.
    /// Money (BigInteger) is kept as its digits, times as DateTime ticks. A sceneId of 0 means the current venue.
    /// </summary>
    public class PersistentData : MonoBehaviour
    {
        private static UnityGameFramework.Runtime.SettingComponent S { get { return GameEntry.Setting; } }

        public int GetPlayerLevel() { return S.GetInt("PlayerLevel", 1); }
        public void SetPlayerLevel(int level) { SetInt("PlayerLevel", level); }
        public BigInteger GetScore() { return GetBig("Score"); }
        public void SetScore(BigInteger score) { SetString("Score", score.ToString()); }
        public BigInteger GetCoinCount() { return GetBig("Coins"); }
        public void SetCoinCount(BigInteger coins) { SetString("Coins", coins.ToString()); }
        public int GetDiamondCount() { return S.GetInt("Diamonds", 0); }
        public void SetDiamondCount(int diamonds) { SetInt("Diamonds", diamonds); }

        /// <summary>The current venue (DRScene id); a fresh save starts in the first venue.</summary>
        public int GetCurrentLevel()
        {
            return S.GetInt("CurrentScene", GameEntry.DataTable.GetDataTable<DRScene>().GetAllDataRows().Min(p => p.Id));
        }
        public void SetCurrentLevel(int sceneId) { SetInt("CurrentScene", sceneId); }

        /// <summary>Whether a venue is locked; the current venue never is, others are as stored, else lockedByDefault.</summary>
        public bool GetLevelLockState(int sceneId, bool lockedByDefault)
        {
            return sceneId != GetCurrentLevel() && S.GetBool("SceneLocked." + sceneId, lockedByDefault);
        }
        public void SetLevelLockState(int sceneId, bool locked) { SetBool("SceneLocked." + sceneId, locked); }

        /// <summary>Level of a burger type (1 until upgraded). Unlocking a line stores its level (SetBurgerLevel(type, 1)).</summary>
        public int GetBurgerLevel(int burgerType) { return S.GetInt("BurgerLevel." + burgerType, 1); }
        public void SetBurgerLevel(int burgerType, int level) { SetInt("BurgerLevel." + burgerType, level); }

        /// <summary>The first burger type of each venue is open from the start; the others until their level is stored.</summary>
        public bool BurgerLocked(int burgerType)
        {
            if (S.HasSetting("BurgerLevel." + burgerType)) return false;
            DRBurger[] rows = GameEntry.DataTable.GetDataTable<DRBurger>().GetAllDataRows();
            int sceneId = rows.First(p => p.BurgerType == burgerType).SceneId;
            return burgerType != rows.Where(p => p.SceneId == sceneId).Min(p => p.BurgerType);
        }

        public bool HasBurgerManager(int burgerId) { return S.GetBool("BurgerManager." + burgerId, false); }

        public int GetElevetorLevel(int sceneId) { return S.GetInt(SceneKey("ElevatorLevel", sceneId), 1); }
        public void SetElevetorLevel(int sceneId, int level) { SetInt(SceneKey("ElevatorLevel", sceneId), level); }
        /// <summary>Whether the elevator manager of the venue is hired.</summary>
        public bool ElevatorUnlocked(int sceneId) { return S.GetBool(SceneKey("ElevatorManager", sceneId), false); }
        public void SetElevatorUnlocked(bool unlocked, int sceneId) { SetBool(SceneKey("ElevatorManager", sceneId), unlocked); }
        public int GetResturantLevel(int sceneId) { return S.GetInt(SceneKey("ResturantLevel", sceneId), 1); }
        public void SetResturantLevel(int level, int sceneId) { SetInt(SceneKey("ResturantLevel", sceneId), level); }
        public bool HasStoreManager(int sceneId) { return S.GetBool(SceneKey("StoreManager", sceneId), false); }
        public void SetStoreManagerStatus(bool hired, int sceneId) { SetBool(SceneKey("StoreManager", sceneId), hired); }
        /// <summary>The burger value waiting in the venue's store.</summary>
        public BigInteger GetStorePrice(int sceneId) { return GetBig(SceneKey("StorePrice", sceneId)); }
        public void SetStorePrice(BigInteger price, int sceneId) { SetString(SceneKey("StorePrice", sceneId), price.ToString()); }

        public int GetGuideStep() { return S.GetInt("GuideStep", 0); }
        public void SetGuideStep(int step) { SetInt("GuideStep", step); }
        /// <summary>0: the first task of the type, -1: none left, else the DRTask id.</summary>
        public int GetCurrentTaskId(TaskType type) { return S.GetInt("TaskId." + type, 0); }
        public void SetCurrentTaskId(TaskType type, int taskId) { SetInt("TaskId." + type, taskId); }

        /// <summary>The ad earning boost: First = its seconds (int), Second = when granted (DateTime); null if never granted.</summary>
        public ObjectPair GetAdEarning()
        {
            return S.HasSetting("AdEarningTime") ? new ObjectPair(S.GetInt("AdEarningSeconds", 0), GetTime("AdEarningTime")) : null;
        }

        /// <summary>Adds seconds to what is left of the boost, up to maxSeconds, counted from now.</summary>
        public void SetAdEarning(int addSeconds, int maxSeconds)
        {
            ObjectPair data = GetAdEarning();
            int left = data == null ? 0 : Math.Max(0, (int)data.First - (int)(DateTime.Now - (DateTime)data.Second).TotalSeconds);
            S.SetInt("AdEarningSeconds", Math.Min(left + addSeconds, maxSeconds));
            SetString("AdEarningTime", DateTime.Now.Ticks.ToString());
        }

        /// <summary>The bought earning boost: First = DREarning id (int), Second = when bought (DateTime); null if never bought.</summary>
        public ObjectPair GetEarningData()
        {
            return S.HasSetting("EarningTime") ? new ObjectPair(S.GetInt("EarningId", 0), GetTime("EarningTime")) : null;
        }

        public void SetEarningData(int earningId)
        {
            S.SetInt("EarningId", earningId);
            SetString("EarningTime", DateTime.Now.Ticks.ToString());
        }

        public bool NoAdFlag() { return S.GetBool("NoAd", false); }
        public void SetNoAdFlag(bool flag) { SetBool("NoAd", flag); }
        public bool GetNewPlayerGiftFlag() { return S.GetBool("NewPlayerGift", false); }
        public void SetNewPlayerGiftFlag(bool flag) { SetBool("NewPlayerGift", flag); }
        public bool GetLobbyFlag() { return S.GetBool("LobbyManager", false); }
        public void SetLobbyFlag(bool flag) { SetBool("LobbyManager", flag); }
        public bool GetDutyFlag() { return S.GetBool("DutyManager", false); }
        public void SetDutyFlag(bool flag) { SetBool("DutyManager", flag); }
        public bool GetReviewFlag() { return S.GetBool("Reviewed", false); }
        public void SetReviewFlag(bool flag) { SetBool("Reviewed", flag); }

        /// <summary>How often the diamond pack (0..3) was bought.</summary>
        public int GetBuyDiamondTimes(int pack) { return S.GetInt("BuyDiamond." + pack, 0); }
        public void SetBuyDiamondTimes(int pack, int times) { SetInt("BuyDiamond." + pack, times); }
        /// <summary>How often coins were bought with diamonds: more = the big pack, else the small one.</summary>
        public int GetBuyCoinsTimes(bool more) { return S.GetInt(more ? "BuyCoins.More" : "BuyCoins.Less", 0); }
        public void BuyCoins(bool more) { SetInt(more ? "BuyCoins.More" : "BuyCoins.Less", GetBuyCoinsTimes(more) + 1); }

        /// <summary>When free diamonds were last taken; DateTime.MinValue if never.</summary>
        public DateTime GetFreeDiamondTime() { return GetTime("FreeDiamondTime"); }

        /// <summary>Stamps now; the count of free diamonds taken starts again on a new day.</summary>
        public void SetFreeDiamondTime()
        {
            if (GetFreeDiamondTime().Date != DateTime.Today) S.SetInt("FreeDiamondTimes", 0);
            SetString("FreeDiamondTime", DateTime.Now.Ticks.ToString());
        }

        /// <summary>How often free diamonds were taken on the day of the last stamp; 0 on a later day.</summary>
        public int GotFreeDiamondTimes() { return GetFreeDiamondTime().Date == DateTime.Today ? S.GetInt("FreeDiamondTimes", 0) : 0; }
        public void SetGotFreeDiamondTimes(int times) { SetInt("FreeDiamondTimes", times); }

        /// <summary>VIP and super burger levels start at the first row of their tables.</summary>
        public int GetVipLevel() { return S.GetInt("VipLevel", GameEntry.DataTable.GetDataTable<DRVipLevel>().GetAllDataRows().Min(p => p.Id)); }
        public void SetVipLevel(int level) { SetInt("VipLevel", level); }
        public int GetVipShownCount() { return S.GetInt("VipShown", 0); }
        public void SetVipShownCount(int count) { SetInt("VipShown", count); }
        public int GetSuperBurgerLevel() { return S.GetInt("SuperBurgerLevel", GameEntry.DataTable.GetDataTable<DRSuperBurgerLevel>().GetAllDataRows().Min(p => p.Id)); }
        public void SetSuperBurgerLevel(int level) { SetInt("SuperBurgerLevel", level); }
        public int GetSuperBurgerShownCnt() { return S.GetInt("SuperBurgerShown", 0); }
        public void SetSuperBurgerShownCnt(int count) { SetInt("SuperBurgerShown", count); }

        private string SceneKey(string name, int sceneId) { return name + "." + (sceneId == 0 ? GetCurrentLevel() : sceneId); }

        private static BigInteger GetBig(string key) { return new BigInteger(S.GetString(key, "0")); }

        private static DateTime GetTime(string key)
        {
            return S.HasSetting(key) ? new DateTime(long.Parse(S.GetString(key, "0"))) : DateTime.MinValue;
        }

        private static void SetInt(string key, int value) { S.SetInt(key, value); S.Save(); }
        private static void SetBool(string key, bool value) { S.SetBool(key, value); S.Save(); }
        private static void SetString(string key, string value) { S.SetString(key, value); S.Save(); }
    }
}
