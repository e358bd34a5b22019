/*
 * Thirty tile kinds with explicit values 0 to 29, laid out in six groups of five by prefix.
 */
namespace meldenex.data
{
    public enum TileType
    {
        /// <summary>
        /// For 0 to 14, value / 5 picks Desert, Forest or Snow and value % 5 the landform; for
        /// example, SnowHills 13 gives 2 and 3. From 15 onward the five-member groups order their
        /// landforms differently, so the same remainder means different things.
        /// </summary>
        DesertPlain = 0,
        DesertPlants = 1,
        DesertFeatures = 2,
        DesertHills = 3,
        DesertMountain = 4,
        ForestPlain = 5,
        ForestPlants = 6,
        ForestFeatures = 7,
        ForestHills = 8,
        ForestMountain = 9,
        SnowPlain = 10,
        SnowPlants = 11,
        SnowFeatures = 12,
        SnowHills = 13,
        SnowMountain = 14,
        BrownCrater = 15,
        BrownDust = 16,
        BrownHills = 17,
        BrownMountains = 18,
        BrownPlain = 19,
        DarkRedCrater = 20,
        DarkRedHills = 21,
        DarkRedMountains = 22,
        DarkRedPlains = 23,
        DarkRedStones = 24,
        RedCrater = 25,
        RedHills = 26,
        RedMountains = 27,
        RedPlains = 28,
        RedRocks = 29
    }
}
