/*
 * Five floor kinds, Management to Transport, fixed at 0 to 4.
 */
namespace meldenex.ui
{
    public enum FloorType
    {
        Management = 0,
        Production = 1,
        Storage = 2,
        Crafting = 3,
        Transport = 4,
    }
}
