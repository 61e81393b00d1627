/*
 * Two elevator travel directions, with Up as zero and Down as one.
 */
namespace LorleVan
{
    public enum ElevatorDirection
    {
        Up = 0,
        Down = 1,
       
    }
}
