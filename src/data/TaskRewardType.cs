namespace meldenex.data
{
    /// <summary>
    /// None is the first value, so a default reward grants nothing.
    /// </summary>
    public enum TaskRewardType
    {
        None,
        Gold,
        Key,
        TimeCrystal,
        Friendship,
    }
}
