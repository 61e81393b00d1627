/*
 * Ways an item can be unlocked, with UnNecessary as zero.
 */
namespace LorleVan
{
    public enum UnLockType
    {
        UnNecessary = 0,
        GoldenUnlock = 1,
        DiamondUnlock = 2,
        TargetUnlock = 3,
        AdUnlock = 4,
    }
}
