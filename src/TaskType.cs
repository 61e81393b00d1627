/*
 * Task categories by player, function, burger level or special, numbered one to four.
 */
using GameFramework;

namespace LorleVan
{
    public enum TaskType
    {
        PlayerLevelTask = 1,
        FunctionLevelTask=2,
        BurgerLevelTask=3,
        SpecialTask=4,
        
    }
}
