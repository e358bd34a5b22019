/*
 * Every resource kind with an explicit integer, contiguous from NULL at 0 to FreighterUpper at 84,
 * so each value casts to and from int without depending on member order. Names that belong
 * together by prefix are not kept in one numeric range, so code cannot test a family of resources
 * by comparing numbers.
 */
namespace meldenex.data
{
    public enum ResourceType
    {
        /// <summary>
        /// NULL is 0, so default(ResourceType), an unset field or a fresh array slot all read as
        /// NULL rather than as a real resource.
        /// </summary>
        NULL = 0,
        CrudeOil = 1,
        RawWood = 2,
        Water = 3,
        Coal = 4,
        CopperOre = 5,
        GalenaOre = 6,
        Gold = 7,
        IronOre = 8,
        Quartz = 9,
        Limestone = 10,
        TinOre = 11,
        BasicCircuitBoard = 12,
        BasicElectronicBoard = 13,
        BasicElectronicComponents = 14,
        CalciumChloride = 15,
        Carbon = 16,
        Chloride = 17,
        CircuitBoard = 18,
        CircuitPanels = 19,
        Cockpit = 20,
        CopperPlates = 21,
        CopperWire = 22,
        ElectronicCircuitBoard = 23,
        F1RocketEngine = 24,
        Hydrogen = 25,
        HydrogenChloride = 26,
        IronChloride = 27,
        IronPlates = 28,
        Kerosine = 29,
        LeadAcidBattery = 30,
        LeadPlates = 31,
        ColonistPod = 32,
        RocketHydrogenTank = 33,
        R1RocketFuel = 34,
        Silicone = 35,
        SteelPlates = 36,
        SulfuricAcid = 37,
        Sulfur = 38,
        TinnedCopperWire = 39,
        TinPlates = 40,
        Wood = 41,
        WoodPlanks = 42,
        GoldFoil = 43,
        Lower = 44,
        Upper = 45,
        Rocket = 46,
        Key = 47,
        Passenger = 48,
        Drill = 49,
        Engineer = 50,
        PrintingInk3D = 51,
        PrintingSand3D = 52,
        Biopolymers = 53,
        BuildBots = 54,
        CarbonDioxide = 55,
        CarbonMonoxide = 56,
        ChlorineGas = 57,
        FreighterCockpit = 58,
        Cyanobacteria = 59,
        Dichloromethane = 60,
        Dust = 61,
        Freighter = 62,
        HTPRocketFuel = 63,
        HTPRocketEngine = 64,
        HydrogenPeroxide = 65,
        Ice = 66,
        LiquidCopper = 67,
        LiquidTinCopper = 68,
        LiSBattery = 69,
        Lithium = 70,
        LithiumPlates = 71,
        /// <summary>
        /// FreighterLower sits at 72 while FreighterCockpit is 58, Freighter 62 and FreighterUpper
        /// 84.
        /// </summary>
        FreighterLower = 72,
        Methane = 73,
        Methanol = 74,
        Oxygen = 75,
        Plating = 76,
        PrintedCircuitBoard = 77,
        PrintedElectronicBoard = 78,
        PrintedElectronicComponents = 79,
        PrintedTubes = 80,
        RobotCasing = 81,
        RoboticParts = 82,
        SpaceStationComponents = 83,
        /// <summary>
        /// A new member needs an unused number, 85 next; C# accepts a duplicate value without error
        /// and the two names would then compare equal.
        /// </summary>
        FreighterUpper = 84
    }
}
