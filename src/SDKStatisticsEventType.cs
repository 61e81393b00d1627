/*
 * Event kinds reported for statistics, covering unlocks, level-ups, ads, purchases, bonuses and
 * game entry.
 */
namespace LorleVan
{
    public enum SDKStatisticsEventType
    {
        WorkStationUnLock = 0,
        BurgerLevelUp = 1,
        PlayerLevelUp = 2,
        ElevatorLevelUp =3,
        RewardAd = 4,
        InterstAd = 5,
        OfflineReward = 6,
        SceneUnlock = 7,
        ResturantLevelUp = 8,
        VipCustomer = 9,
        /// <summary>
        /// Try and success members come in pairs: IAP as 10 and 11, diamond as 12 and 13.
        /// </summary>
        IAPTry = 10,
        IAPSuccess = 11,
        DiamondTry = 12,
        DiamondSuccess = 13,
        EarningAD = 14,
        EnterGame = 15,
        Task = 16,
        Bonus = 17,
    }
}
