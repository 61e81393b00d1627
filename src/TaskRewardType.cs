/*
 * Task reward currencies; Coin is one, so Diamond is two.
 */
namespace LorleVan
{
    public enum TaskRewardType
    {
        Coin =1,
        Diamond
    }
}
