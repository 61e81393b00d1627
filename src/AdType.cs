/*
 * Ad placement kinds, numbered explicitly from zero to seven.
 */
namespace LorleVan
{
    public enum AdType
    {
        
        GameFormRightAd=0,
        LevelUp=1,
        Offline=2,
        FreeDiamond=3,
        UnlockScene=4,
        AdEarning = 5,
        UnlockWorkstation = 6,
        BonusAd=7
        
    }

    

}
