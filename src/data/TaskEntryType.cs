namespace meldenex.data
{
    /// <summary>
    /// Marks whether a task entry is a goal or a reward.
    /// </summary>
    public enum TaskEntryType
    {
        Goal,
        Reward,
    }
}
