/*
 * Seventeen booster kinds with positional values, TimeCrystals2 at 0 through SpecialPack2 at 16;
 * inserting a member anywhere but the end renumbers every member after it.
 */
namespace meldenex.data
{
    public enum BoosterType
    {
        TimeCrystals2,
        TimeCrystals24,
        DoubleProduction4,
        DoubleProduction24,
        ChangeTile,
        ResetKeep,
        TimeCrystals100,
        InstaReplenish,
        Coins1,
        Coins2,
        Coins3,
        SpecialPack1,
        InstaUpgrade,
        TimeCrystal,
        CoinsAssist,
        ProductionBoost,
        SpecialPack2
    }
}
