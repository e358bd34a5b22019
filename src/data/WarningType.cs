/*
 * Warning levels None, Green, Yellow, Red and Off, fixed as 0 to 4.
 */
namespace meldenex.data
{
    public enum WarningType
    {
        None = 0,
        Green = 1,
        Yellow = 2,
        Red = 3,
        Off = 4
    }
}
