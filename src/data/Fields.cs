/*
 * Gathers in one place the string keys that saved objects use when they write their values into
 * dictionaries and read them back. The writing side and the reading side name the same constant
 * instead of each repeating a literal, so the two cannot drift apart by a typo. BuildingResource
 * shows the pattern: Serialize adds entries under Type, Value and Id, and Deserialize looks up the
 * same three keys. The keys are general names that many types reuse, so one key can appear in many
 * dictionaries of the same save, each time with its own meaning.
 */
namespace meldenex.data
{
    /// <summary>
    /// Keys of the save data and of the prefs. Each value is its own name, so every key is distinct
    /// within any dictionary; changing one would orphan what was saved under it.
    /// </summary>
    public static class Fields
    {
        /// <summary>
        /// These are compile-time constants, so their values are copied into every caller when it
        /// is compiled. A changed value therefore takes effect only in code that is rebuilt against
        /// it.
        /// </summary>
        public const string AreaType = "AreaType";
        public const string Areas = "Areas";
        public const string BaseLevel = "BaseLevel";
        public const string BoostLevels = "BoostLevels";
        public const string BoostMultiplier = "BoostMultiplier";
        public const string BoostTime = "BoostTime";
        public const string Cargo = "Cargo";
        public const string Cash = "Cash";
        public const string CashSession = "CashSession";
        public const string CashSpecial = "CashSpecial";
        public const string Col = "Col";
        public const string Crafted1 = "Crafted1";
        public const string Crafted2 = "Crafted2";
        public const string Crystals = "Crystals";
        public const string Earth = "Earth";
        public const string Extractors = "Extractors";
        public const string Fabricators = "Fabricators";
        public const string Factories = "Factories";
        public const string Friendliness = "Friendliness";
        /// <summary>
        /// BuildingResource stores its int id under this key.
        /// </summary>
        public const string Id = "Id";
        public const string InStation = "InStation";
        public const string IsFull = "IsFull";
        public const string Keys = "Keys";
        public const string KeysSession = "KeysSession";
        public const string LastSpecialLimit = "LastSpecialLimit";
        public const string LastTimeStamp = "LastTimeStamp";
        public const string LaunchPad = "LaunchPad";
        public const string Level = "Level";
        public const string LifeTimeCash = "LifeTimeCash";
        public const string LoaderVersion = "LoaderVersion";
        public const string Loading = "Loading";
        public const string Map = "Map";
        public const string MapArea = "MapArea";
        public const string MapType = "MapType";
        public const string Mars = "Mars";
        public const string MaxMapArea = "MaxMapArea";
        public const string MusicMuted = "MusicMuted";
        public const string Metropolis = "Metropolis";
        public const string Name = "Name";
        public const string Path = "Path";
        public const string PathI = "PathI";
        public const string Quantity1 = "Quantity1";
        public const string Quantity2 = "Quantity2";
        public const string RawTiles = "RawTiles";
        public const string Resets = "Resets";
        public const string RocketsLaunched = "RocketsLaunched";
        public const string Route = "Route";
        public const string Row = "Row";
        public const string Seed = "Seed";
        public const string ShowIcons = "ShowIcons";
        public const string ShowNumbers = "ShowNumbers";
        public const string SoundMuted = "SoundMuted";
        public const string Source = "Source";
        public const string StartTimeStamp = "StartTimeStamp";
        public const string Stats = "Stats";
        public const string Stops = "Stops";
        public const string Storage = "Storage";
        public const string Target = "Target";
        public const string TargetTracks = "TargetTracks";
        public const string TaskMode = "TaskMode";
        public const string TechLevel = "TechLevel";
        public const string TechPoints = "TechPoints";
        public const string TechTree = "TechTree";
        public const string TileId = "TileId";
        public const string TileType = "TileType";
        public const string Tiles = "Tiles";
        public const string TrainStations = "TrainStations";
        public const string TrainTracks = "TrainTracks";
        public const string Trains = "Trains";
        /// <summary>
        /// BuildingResource writes its ResourceType here as the enum's int value and reads it back
        /// with Convert.ToInt32.
        /// </summary>
        public const string Type = "Type";
        public const string Type1 = "Type1";
        public const string Type2 = "Type2";
        /// <summary>
        /// BuildingResource stores its long amount under this generic key rather than under a key
        /// of its own.
        /// </summary>
        public const string Value = "Value";
        public const string Value2 = "Value2";
        public const string Version = "Version";
        public const string Warehouses = "Warehouses";
    }
}
