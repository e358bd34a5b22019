/*
 * Nine ad reward kinds, numbered by position from ResumePlay at 0 to TVBoost at 8.
 */
namespace meldenex.data
{
    public enum AdRewardType
    {
        ResumePlay,
        MetropolisReward,
        MetropolisUpgrade,
        Drill,
        Zeppelin,
        Prestige,
        Colonists,
        LaunchPad,
        TVBoost
    }
}
