/*
 * The four travel directions of a conveyor, numbered one to four.
 */
namespace LorleVan
{
    public enum ConveyorDirection
    {
       LeftToRight = 1,
       RightToLeft,
       DownToUp,
       UpToDown,
    }
}
