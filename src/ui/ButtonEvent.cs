/*
 * Pointer events with fixed values: PointerDown is 0 and PointerUp is 1.
 */
namespace meldenex.ui
{
    public enum ButtonEvent
    {
        PointerDown = 0,
        PointerUp = 1
    }
}
