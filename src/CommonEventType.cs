/*
 * Game-wide event kinds such as level upgrades, spending, bonuses, scene switches and form
 * changes.
 */
namespace LorleVan
{
    public enum CommonEventType
    {
        /// <summary>
        /// Starts at one, so each later member counts up from it, for example CoinsSpent is 3.
        /// </summary>
        BackgroundReady = 1,
        PlayerLevelUpgrade,
        CoinsSpent,
        GotLevelBonus,
        GotOfflineBonus,
        ShowVipCustomer,
        ShowAdvBurger,
        LeftAdBonusStart,
        LeftAdBonusEnd,
        SwitchScene,
        LobbyManagerBought,
        DutyManagerBought,
        TmpEarningBought,
        SuperBurgerLevelUp,
        VipLevelUp,
        ChangeLanguage,
        DiamondChanged,
        BurgerReachMaxLevel,
        GameFormShown,
        CustomerGotPrice,
        SwitchFormShown,
        TaskFormClosing,
        
    }
}
