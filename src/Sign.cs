/*
 * Internal sign marker, with Positive as zero and Negative as one.
 */
namespace LorleVan
{
    enum Sign
    {
        Positive = 0,
        Negative = 1,
    }
}
