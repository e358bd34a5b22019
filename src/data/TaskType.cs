namespace meldenex.data
{
    /// <summary>
    /// Groups tasks by the place they come from.
    /// </summary>
    public enum TaskType 
    {
        Tutorial,
        Task,
        Map,
        Metropolis,
    }
}
