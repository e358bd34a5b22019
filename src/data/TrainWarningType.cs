/*
 * Train warning states with fixed values 0 to 7; None is 0 and thus the default.
 */
namespace meldenex.data
{
    public enum TrainWarningType
    {
        None = 0,
        TargetFull = 1,
        TargetAlmostFull = 2,
        NoMaterialsAvailable = 3,
        DisabledStop = 4,
        TrainFull = 5,
        TrainAlmostFull = 6,
        Error = 7
    }
}
