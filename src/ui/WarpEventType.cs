/*
 * Two warp events, Tick at 0 and Complete at 1.
 */
namespace meldenex.ui
{
    public enum WarpEventType
    {
        Tick,
        Complete
    }
}
