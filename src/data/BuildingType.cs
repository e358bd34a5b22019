/*
 * Nine building kinds with fixed values 0 to 8, Extractor being the zero default, so int casts
 * stay stable if members are reordered.
 */
namespace meldenex.data
{
    public enum BuildingType
    {
        Extractor = 0,
        Factory = 1,
        Station = 2,
        Tracks = 3,
        Metropolis = 4,
        Unlock = 5,
        LaunchPad = 6,
        Fabricator = 7,
        Warehouse = 8
    }
}
