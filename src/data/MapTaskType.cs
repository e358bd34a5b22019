/*
 * Four map task kinds, MetropolisQuest at 0 through TechUnlock at 3.
 */
namespace meldenex.data
{
    public enum MapTaskType
    {
        MetropolisQuest,
        PassengerTransfer,
        AreaUnlock,
        TechUnlock
    }
}
