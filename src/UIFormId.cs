/*
 * Identifiers of the game's UI forms, with zero as Undefined and forms numbered from one to
 * thirteen.
 */
namespace LorleVan
{
    public enum UIFormId
    {
        Undefined = 0,

        /// <summary>
        /// 主界面。
        /// </summary> 
        GameForm = 1,

        /// <summary>
        /// 插入式界面。
        /// </summary> 
        BurgerForm = 2,

        LevelUpForm = 3,

        TipMessageForm = 4,

        OfflineEarning =5,

        SwitchScene=6,

        ShopForm=7,

        SettingForm=8,

        ReviewForm=9,


        TaskForm=10,

        AdEarningForm =11,

        LoadingForm =12,

        BonusForm=13,



    }
}
