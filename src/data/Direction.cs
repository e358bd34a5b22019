/*
 * Seven directions stored in a byte: E, NE, SE, W, SW and NW as 0 to 5, then C as 6.
 */
namespace meldenex.data
{
    public enum Direction : byte
    {
        E,
        NE,
        SE,
        W,
        SW,
        NW,
        C
    }
}
