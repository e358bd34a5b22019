/*
 * Building modes Off, Store and Sell with fixed values 0 to 2; Off is the default.
 */
namespace meldenex.data
{
    public enum BuildingMode
    {
        Off = 0,
        Store = 1,
        Sell = 2
    }
}
