/*
 * Sides of an area, with zero kept for Unknown.
 */
namespace LorleVan
{
    public enum SidePosition
    {
        Unknown = 0,
        Left = 1,
        Right = 2,
        Top = 3,
        Bottom = 4,

    }
}
