/*
 * Task condition kinds, with None as zero, Task as one and Level as two.
 */
namespace LorleVan
{
    public enum TaskConditionType
    {
        None=0,
        Task=1,
        Level=2,
        
    }
}
