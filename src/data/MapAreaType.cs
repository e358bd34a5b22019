/*
 * Map areas with None fixed at 0 as the default; Earth to Dimension follow as 1 to 7.
 */
namespace meldenex.data
{
    public enum MapAreaType
    {
        None = 0,
        Earth,
        Mars,
        Moon,
        Space,
        Jupiter,
        Alien,
        Dimension
    }
}
