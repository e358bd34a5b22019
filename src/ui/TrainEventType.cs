/*
 * Seven train event kinds with fixed values, Create at 0 through DeleteStation at 6.
 */
namespace meldenex.ui
{
    public enum TrainEventType
    {
        Create = 0,
        Delete = 1,
        Change = 2,
        Update = 3,
        Edit = 4,
        ViewStation = 5,
        DeleteStation = 6
    }
}
