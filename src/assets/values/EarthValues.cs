/*
 * Supplies the Earth map's fixed game data and hooks to the shared Values object: a weighted table
 * of terrain tile types, raw and crafted resource lists grouped into ten tiers, a starting quest
 * list and per-mode quest level lists, and an eight-step tech tree whose tabs each map to the
 * resources they involve. Apply must be called with a Values instance to push in the launcher
 * cost, asset sets and the starting unlocked resources, and, when graphics is true, to swap the UI
 * sprites for Earth art. After that, the overrides answer tech-level checks, pick terrain tiles
 * from map noise, and pass resource creation to the EarthResourceValues built in the constructor.
 * The list properties return the stored collections themselves, not copies, so changes made by a
 * caller persist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using meldenex.data;
using meldenex.data.location;
using meldenex.utils;

namespace meldenex.assets.values {
    public class EarthValues : MapValues {
        /// <summary>
        /// Copied onto values by every Apply call; when Apply runs with graphics true, nearly every
        /// sprite is read from it, so it must be set by then.
        /// </summary>
        public EarthGraphicAssets graphicAssets;
        /// <summary>
        /// Only handed on to values in Apply; nothing else here reads it.
        /// </summary>
        public EarthIconAssets resourceIcons;

        /// <summary>
        /// Terrain lookup table of 51 entries in three runs of 17: desert, forest, then snow. Each
        /// run has the same layout, with Plain in 10 slots, Plants, Features and Hills in 2 each
        /// and Mountain in 1. A type repeated in more slots comes up more often in
        /// RandomAreaTileType as far as the noise spreads evenly, and the runs are equal in length,
        /// so each of the three climates gets the same number of slots.
        /// </summary>
        private static TileType[] HeightTiles = {
            TileType.DesertPlain, TileType.DesertPlain, TileType.DesertPlants, TileType.DesertPlain, TileType.DesertFeatures, TileType.DesertPlain, TileType.DesertPlain, TileType.DesertHills, TileType.DesertMountain, TileType.DesertHills, TileType.DesertPlain, TileType.DesertPlain, TileType.DesertFeatures, TileType.DesertPlain, TileType.DesertPlants, TileType.DesertPlain, TileType.DesertPlain,
            TileType.ForestPlain, TileType.ForestPlain, TileType.ForestPlants, TileType.ForestPlain, TileType.ForestFeatures, TileType.ForestPlain, TileType.ForestPlain, TileType.ForestHills, TileType.ForestMountain, TileType.ForestHills, TileType.ForestPlain, TileType.ForestPlain, TileType.ForestFeatures, TileType.ForestPlain, TileType.ForestPlants, TileType.ForestPlain, TileType.ForestPlain,
            TileType.SnowPlain, TileType.SnowPlain, TileType.SnowPlants, TileType.SnowPlain, TileType.SnowFeatures, TileType.SnowPlain, TileType.SnowPlain, TileType.SnowHills, TileType.SnowMountain, TileType.SnowHills, TileType.SnowPlain, TileType.SnowPlain, TileType.SnowFeatures, TileType.SnowPlain, TileType.SnowPlants, TileType.SnowPlain, TileType.SnowPlain
        };

        /// <summary>
        /// Built in the constructor; CreateResource, SetBaseResource and GetRandomPlainResource all
        /// forward to whatever instance this field holds.
        /// </summary>
        public EarthResourceValues resourceValues;
        /// <summary>
        /// Holds HeightTiles.Length (51), set in the constructor, and passed as the range bound to
        /// the noise function.
        /// </summary>
        private readonly int _tilesCount;

        /// <summary>
        /// Lists the same twelve raw types in the same order as tier 0 of _craftedLevels; Apply
        /// unlocks the first five of them at the start.
        /// </summary>
        private List<ResourceType> _rawMaterials = new List<ResourceType>() {
            ResourceType.RawWood,
            ResourceType.Coal,
            ResourceType.Water,
            ResourceType.CopperOre,
            ResourceType.Quartz,
            ResourceType.Limestone,
            ResourceType.TinOre,
            ResourceType.IronOre,
            ResourceType.GalenaOre,
            ResourceType.CrudeOil,
            ResourceType.Gold,
            ResourceType.Sulfur
        };

        /// <summary>
        /// Holds one list of small integers per quest mode, with lists of different lengths.
        /// Starting and OnlySecondary begin at 2 or 3, while Normal begins at 0, and each list ends
        /// at 9. That is also the highest index of _craftedLevels, which has ten tiers.
        /// </summary>
        private Dictionary<MetropolisQuestsType, List<int>> _questsLevels = new Dictionary<MetropolisQuestsType, List<int>> {
            {
                MetropolisQuestsType.Starting, new List<int> {
                        3, 3, 2, 3, 3, 2, 2, 3, 3, 3, 2, 3, 3, 3, 3, 2, 3,
                        4, 4, 3, 4, 3, 4, 4, 4, 3, 3, 4, 4, 4, 3, 4, 5,
                        4, 5, 5, 4, 5, 5, 5, 4, 5, 5, 4, 5, 6, 6, 5, 6,
                        7, 7, 5, 7, 5, 5, 7, 7, 7, 6, 7, 7, 5, 4, 7, 8,
                        8, 7, 7, 7, 8, 8, 8, 7, 8, 9
                }
            },
            {
                MetropolisQuestsType.OnlySecondary, new List<int> {
                        3, 3, 3, 4, 4, 3, 4, 3, 4, 3, 4, 5, 5, 5, 4, 4, 3,
                        5, 5, 4, 5, 5, 5, 4, 4, 5, 4, 3, 3, 5, 5, 5, 6, 6, 5, 
                        4, 3, 2, 3, 4, 5, 5, 6, 6, 6, 7, 6, 6, 7, 6, 7, 7, 7,
                        5, 5, 7, 7, 6, 7, 7, 7, 7, 6, 6, 6, 7, 7, 6,
                        8, 7, 8, 8, 7, 8, 7, 7, 7, 6, 6, 5, 6, 7, 6,
                        5, 6, 5, 6, 5, 5, 5, 5, 6, 5,
                        5, 6, 7, 7, 8, 8, 6, 6, 7, 7, 8, 8, 9

                }
            },
            {
                MetropolisQuestsType.Normal, new List<int> {
                        0, 1, 1, 2, 2, 
                        2, 2, 1, 2, 2, 
                        3, 2, 2, 3, 3, 3, 4, 3, 4, 
                        4, 4, 4, 3, 4, 4, 4, 5, 4, 
                        5, 5, 4, 5, 4, 5, 5, 5, 4, 5, 
                        5, 5, 4, 5, 5, 6, 6, 5, 5, 5, 5,
                        6, 5, 6, 6, 6, 7, 6, 7, 7,
                        7, 5, 6, 7, 8, 8, 7, 7, 8, 7,
                        6, 5, 6, 7, 8, 8, 7, 8, 8, 9
                }
            }
        };
        /// <summary>
        /// Ordered quest targets that start with raw materials (RawWood, Coal, Water) and climb
        /// through intermediate goods. Later entries repeat earlier ones as new items come in, and
        /// the last entry is Rocket, the final tech tab.
        /// </summary>
        private List<ResourceType> _startingQuests = new List<ResourceType>() {
            ResourceType.RawWood,
            ResourceType.Coal,
            ResourceType.Water,
            ResourceType.CopperOre,
            ResourceType.Gold,
            ResourceType.RawWood,
            ResourceType.CrudeOil,
            ResourceType.Wood,
            ResourceType.Coal,
            ResourceType.Wood,
            ResourceType.Carbon,
            ResourceType.WoodPlanks,
            ResourceType.Wood,
            ResourceType.Carbon,
            ResourceType.WoodPlanks,
            ResourceType.CopperPlates,
            ResourceType.Carbon,
            ResourceType.Wood,
            ResourceType.WoodPlanks,
            ResourceType.Carbon,
            ResourceType.CopperPlates,
            ResourceType.Carbon,
            ResourceType.WoodPlanks,
            ResourceType.CopperPlates,
            ResourceType.Carbon,
            ResourceType.WoodPlanks,
            ResourceType.CopperPlates,
            ResourceType.CopperWire,
            ResourceType.Carbon,
            ResourceType.CopperPlates,
            ResourceType.WoodPlanks,
            ResourceType.CopperWire,
            ResourceType.Carbon,
            ResourceType.CopperPlates,
            ResourceType.WoodPlanks,
            ResourceType.CopperWire,
            ResourceType.BasicCircuitBoard,
            ResourceType.Hydrogen,
            ResourceType.Chloride,
            ResourceType.Silicone,
            ResourceType.Hydrogen,
            ResourceType.Carbon,
            ResourceType.BasicCircuitBoard,
            ResourceType.CopperWire,
            ResourceType.Chloride,
            ResourceType.Silicone,
            ResourceType.HydrogenChloride,
            ResourceType.Hydrogen,
            ResourceType.Carbon,
            ResourceType.BasicCircuitBoard,
            ResourceType.Silicone,
            ResourceType.HydrogenChloride,
            ResourceType.TinPlates,
            ResourceType.CalciumChloride,
            ResourceType.BasicCircuitBoard,
            ResourceType.Silicone,
            ResourceType.TinPlates,
            ResourceType.BasicCircuitBoard,
            ResourceType.Silicone,
            ResourceType.TinPlates,
            ResourceType.TinPlates,
            ResourceType.TinnedCopperWire,
            ResourceType.BasicCircuitBoard,
            ResourceType.Silicone,
            ResourceType.TinPlates,
            ResourceType.TinnedCopperWire,
            ResourceType.BasicElectronicComponents,
            ResourceType.TinnedCopperWire,
            ResourceType.BasicElectronicComponents,
            ResourceType.IronChloride,
            ResourceType.TinPlates,
            ResourceType.BasicElectronicComponents,
            ResourceType.CircuitPanels,
            ResourceType.BasicElectronicComponents,
            ResourceType.CircuitPanels,
            ResourceType.CircuitBoard,
            ResourceType.BasicElectronicComponents,
            ResourceType.SteelPlates,
            ResourceType.CircuitBoard,
            ResourceType.RocketHydrogenTank,
            ResourceType.CircuitPanels,
            ResourceType.BasicElectronicComponents,
            ResourceType.LeadAcidBattery,
            ResourceType.LeadAcidBattery,
            ResourceType.F1RocketEngine,
            ResourceType.BasicElectronicBoard,
            ResourceType.F1RocketEngine,
            ResourceType.BasicElectronicBoard,
            ResourceType.LeadAcidBattery,
            ResourceType.BasicElectronicBoard,
            ResourceType.CircuitPanels,
            ResourceType.BasicElectronicBoard,
            ResourceType.Cockpit,
            ResourceType.ElectronicCircuitBoard,
            ResourceType.CircuitPanels,
            ResourceType.BasicElectronicBoard,
            ResourceType.ElectronicCircuitBoard,
            ResourceType.Cockpit,
            ResourceType.CircuitPanels,
            ResourceType.ElectronicCircuitBoard,
            ResourceType.Cockpit,
            ResourceType.ColonistPod,
            ResourceType.Lower,
            ResourceType.Cockpit,
            ResourceType.CircuitPanels,
            ResourceType.Lower,
            ResourceType.ElectronicCircuitBoard,
            ResourceType.Cockpit,
            ResourceType.CircuitPanels,
            ResourceType.ElectronicCircuitBoard,
            ResourceType.Lower,
            ResourceType.Upper,
            ResourceType.Rocket
        };

        /// <summary>
        /// Groups resources into ten tiers, with index 0 holding the twelve raw materials and index
        /// 9 holding Rocket alone. Tiers vary in size, so code that walks them cannot assume a
        /// fixed width.
        /// </summary>
        private List<List<ResourceType>> _craftedLevels = new List<List<ResourceType>>() {
            new List<ResourceType>() {
                 ResourceType.RawWood,
                 ResourceType.Coal,
                 ResourceType.Water,
                 ResourceType.CopperOre,
                 ResourceType.Quartz,
                 ResourceType.Limestone,
                 ResourceType.TinOre,
                 ResourceType.IronOre,
                 ResourceType.GalenaOre,
                 ResourceType.CrudeOil,
                 ResourceType.Gold,
                 ResourceType.Sulfur
            },
            new List<ResourceType>(){
                 ResourceType.Carbon,
                 ResourceType.Wood,
                 ResourceType.WoodPlanks,
                 ResourceType.Chloride,
                 ResourceType.Hydrogen,
            },
            new List<ResourceType>() {
                ResourceType.GoldFoil,
                ResourceType.CopperPlates,
                ResourceType.HydrogenChloride,
                ResourceType.IronPlates,
                ResourceType.SulfuricAcid,
                ResourceType.LeadPlates,
                ResourceType.Kerosine,
                ResourceType.Silicone,
            },
            new List<ResourceType>() {
                ResourceType.CopperWire,
                ResourceType.CalciumChloride,
                ResourceType.LeadAcidBattery,
                ResourceType.SteelPlates,
                ResourceType.R1RocketFuel,
            },
            new List<ResourceType>() {
                ResourceType.IronChloride,
                ResourceType.TinPlates,
                ResourceType.BasicCircuitBoard,
                ResourceType.TinnedCopperWire,
            },
            new List<ResourceType>() {
                ResourceType.BasicElectronicComponents,
                ResourceType.BasicElectronicBoard,
                ResourceType.CircuitPanels,
                ResourceType.CircuitBoard,
            },
            new List<ResourceType>() {
                ResourceType.ElectronicCircuitBoard,
            },
            new List<ResourceType>() {
                ResourceType.Cockpit,
                ResourceType.ColonistPod,
                ResourceType.RocketHydrogenTank,
                ResourceType.F1RocketEngine,
            },
            new List<ResourceType>() {
                ResourceType.Lower,
                ResourceType.Upper,
            },
            new List<ResourceType>() {
                ResourceType.Rocket,
            }
        };

        /// <summary>
        /// Sets the order of the tech levels: eight goal resources from BasicCircuitBoard up to
        /// Rocket. Apply sets TechLevelMax from its count, techTreeTabs returns this same list, and
        /// UpdateTechLevel and TechTreeResources index into it.
        /// </summary>
        private List<ResourceType> TechTreeLevels = new List<ResourceType> {
            ResourceType.BasicCircuitBoard,
            ResourceType.BasicElectronicComponents,
            ResourceType.CircuitBoard,
            ResourceType.RocketHydrogenTank,
            ResourceType.F1RocketEngine,
            ResourceType.Cockpit,
            ResourceType.ColonistPod,
            ResourceType.Rocket
        };

        /// <summary>
        /// Maps each of the eight TechTreeLevels entries to the resources involved in reaching it.
        /// Each list ends with its own key, and every key in TechTreeLevels is present, so
        /// TechTreeResources finds an entry for any index in range. The Rocket list names only
        /// finished parts plus Upper and Lower, not their raw inputs.
        /// </summary>
        private Dictionary<ResourceType, List<ResourceType>> TechTree = new Dictionary<ResourceType, List<ResourceType>> {
            {
                ResourceType.BasicCircuitBoard, new List<ResourceType>() {
                    ResourceType.RawWood,
                    ResourceType.CopperOre,
                    ResourceType.Water,
                    ResourceType.Coal,
                    ResourceType.Carbon,
                    ResourceType.Wood,
                    ResourceType.WoodPlanks,
                    ResourceType.CopperPlates,
                    ResourceType.CopperWire,
                    ResourceType.BasicCircuitBoard
                }
            },
            {
                ResourceType.BasicElectronicComponents, new List<ResourceType>() {
                     ResourceType.Quartz,
                     ResourceType.CopperOre,
                     ResourceType.Coal,
                     ResourceType.Water,
                     ResourceType.Limestone,
                     ResourceType.TinOre,
                     ResourceType.Silicone,
                     ResourceType.Carbon,
                     ResourceType.Hydrogen,
                     ResourceType.Chloride,
                     ResourceType.CopperPlates,
                     ResourceType.HydrogenChloride,
                     ResourceType.CalciumChloride,
                     ResourceType.TinPlates,
                     ResourceType.TinnedCopperWire,
                     ResourceType.BasicElectronicComponents,
                }
            },
            {
                ResourceType.CircuitBoard, new List<ResourceType>() {
                    ResourceType.CopperOre,
                    ResourceType.Coal,
                    ResourceType.Water,
                    ResourceType.Limestone,
                    ResourceType.TinOre,
                    ResourceType.IronOre,
                    ResourceType.Carbon,
                    ResourceType.Hydrogen,
                    ResourceType.Chloride,
                    ResourceType.HydrogenChloride,
                    ResourceType.CopperPlates,
                    ResourceType.IronChloride,
                    ResourceType.CalciumChloride,
                    ResourceType.TinPlates,
                    ResourceType.CircuitPanels,
                    ResourceType.CircuitBoard
                }
            },
            {
                ResourceType.RocketHydrogenTank, new List<ResourceType>() {
                    ResourceType.IronOre,
                    ResourceType.Coal,
                    ResourceType.Water,
                    ResourceType.Quartz,
                    ResourceType.Carbon,
                    ResourceType.IronPlates,
                    ResourceType.Silicone,
                    ResourceType.Hydrogen,
                    ResourceType.SteelPlates,
                    ResourceType.RocketHydrogenTank
                }
            },
            {
                ResourceType.F1RocketEngine, new List<ResourceType>() {
                    ResourceType.Limestone,
                    ResourceType.GalenaOre,
                    ResourceType.Sulfur,
                    ResourceType.Water,
                    ResourceType.Coal,
                    ResourceType.CrudeOil,
                    ResourceType.LeadPlates,
                    ResourceType.SulfuricAcid,
                    ResourceType.Carbon,
                    ResourceType.Kerosine,
                    ResourceType.LeadAcidBattery,
                    ResourceType.R1RocketFuel,
                    ResourceType.F1RocketEngine
                }
            },
            {
                ResourceType.Cockpit, new List<ResourceType>() {
                    ResourceType.Limestone,
                    ResourceType.GalenaOre,
                    ResourceType.BasicElectronicComponents,
                    ResourceType.BasicCircuitBoard,
                    ResourceType.LeadPlates,
                    ResourceType.BasicElectronicBoard,
                    ResourceType.Cockpit
                }
            },
            {
                ResourceType.ColonistPod, new List<ResourceType>() {
                    ResourceType.Gold,
                    ResourceType.Water,
                    ResourceType.Coal,
                    ResourceType.Carbon,
                    ResourceType.GoldFoil,
                    ResourceType.BasicElectronicComponents,
                    ResourceType.CircuitBoard,
                    ResourceType.ElectronicCircuitBoard,
                    ResourceType.ColonistPod
                }
            },
            {
                ResourceType.Rocket, new List<ResourceType>() {
                    ResourceType.Cockpit,
                    ResourceType.ColonistPod,
                    ResourceType.RocketHydrogenTank,
                    ResourceType.F1RocketEngine,
                    ResourceType.Upper,
                    ResourceType.Lower,
                    ResourceType.Rocket
                }
            }
        };

        /// <summary>
        /// A flat list of 35 crafted types, kept apart from the tier grouping in _craftedLevels;
        /// rawMaterials and craftedMaterials expose the two lists side by side.
        /// </summary>
        private List<ResourceType> _craftedMaterials = new List<ResourceType>() {
            ResourceType.BasicCircuitBoard,
            ResourceType.BasicElectronicBoard,
            ResourceType.BasicElectronicComponents,
            ResourceType.CalciumChloride,
            ResourceType.Carbon,
            ResourceType.Chloride,
            ResourceType.CircuitBoard,
            ResourceType.CircuitPanels,
            ResourceType.GoldFoil,
            ResourceType.Cockpit,
            ResourceType.CopperPlates,
            ResourceType.CopperWire,
            ResourceType.ElectronicCircuitBoard,
            ResourceType.F1RocketEngine,
            ResourceType.Hydrogen,
            ResourceType.HydrogenChloride,
            ResourceType.IronChloride,
            ResourceType.IronPlates,
            ResourceType.Kerosine,
            ResourceType.LeadAcidBattery,
            ResourceType.LeadPlates,
            ResourceType.ColonistPod,
            ResourceType.RocketHydrogenTank,
            ResourceType.R1RocketFuel,
            ResourceType.Silicone,
            ResourceType.SteelPlates,
            ResourceType.SulfuricAcid,
            ResourceType.TinnedCopperWire,
            ResourceType.TinOre,
            ResourceType.TinPlates,
            ResourceType.Wood,
            ResourceType.WoodPlanks,
            ResourceType.Lower,
            ResourceType.Upper,
            ResourceType.Rocket
        };

        // Constructor
        public EarthValues() {
            // Created here so the resource-forwarding overrides never find this field unset on a
            // freshly built instance.
            resourceValues = new EarthResourceValues();
            // Cached once; HeightTiles is static and never reassigned here, so the count stays 51.
            _tilesCount = HeightTiles.Length;
        }

        // Overrides
        public override void Apply(Values values, bool graphics = true) {
            // Runs first, so each assignment below replaces whatever the base class put in the
            // same fields.
            base.Apply(values, graphics);

            // Derives the launcher cost as 100 times the Rocket's base value. For example, a
            // baseValue of 40 gives a cost of 4000. This reads techValues, so it has to come after
            // base.Apply.
            values.LauncherBaseCost = techValues.resources[ResourceType.Rocket].baseValue * 100;

            // Both asset references are stored even when graphics is false, so values always
            // points at Earth's sets after Apply.
            values.graphicAssets = graphicAssets;
            values.resourceIcons = resourceIcons;

            // Becomes 8, one per tech tab.
            TechLevelMax = TechTreeLevels.Count;
            // Each Apply builds a new list with the first five raw materials, which drops any
            // resources unlocked before the call.
            _resourcesUnlocked = new List<ResourceType>() {
                                    ResourceType.RawWood,
                                    ResourceType.Coal,
                                    ResourceType.Water,
                                    ResourceType.CopperOre,
                                    ResourceType.Quartz
                                 };

            // With graphics false, the steps below are skipped and every UI sprite keeps its
            // current image; only the data steps above take effect.
            if (graphics) {
                // This group sets the sprite of existing UI elements, while the last group further
                // down stores sprite references directly on uireplace.
                values.uireplace.WelcomeBG.sprite = graphicAssets.WelcomeBG;
                values.uireplace.ResetPanelBG.sprite = graphicAssets.ResetPanelBG;
                values.uireplace.TaskButton.sprite = graphicAssets.TaskButton;

                values.uireplace.CreateExtractor.sprite = graphicAssets.spriteExtractor;
                values.uireplace.CreateFactory.sprite = graphicAssets.spriteFactory;
                values.uireplace.CreateSpecial.sprite = graphicAssets.spriteLaunchPad;
                values.uireplace.CreateStation.sprite = graphicAssets.spriteStation;
                // The tracks button takes its image from the shared commonGraphicAssets, not from
                // the Earth set.
                values.uireplace.CreateTracks.sprite = values.commonGraphicAssets.spriteTracks;

                values.uireplace.FabricatorType.sprite = graphicAssets.spriteFabricator;
                // The launch pad sprite is used twice, here and for CreateSpecial, so both show
                // the same image.
                values.uireplace.LaunchPadType.sprite = graphicAssets.spriteLaunchPad;
                values.uireplace.WarehouseType.sprite = graphicAssets.spriteWarehouse;

                values.uireplace.ExtractorBG.sprite = graphicAssets.ExtractorBG;
                values.uireplace.FactoryBG.sprite = graphicAssets.FactoryBG;
                values.uireplace.TrainStationBG.sprite = graphicAssets.TrainStationBG;

                values.uireplace.CityBackBG.sprite = graphicAssets.CityBackBG;
                values.uireplace.CityFrontBG.sprite = graphicAssets.CityFrontBG;

                values.uireplace.FabricatorBG.sprite = graphicAssets.FabricatorBG;
                values.uireplace.FabricatorBackBG.sprite = graphicAssets.FabricatorBackBG;
                values.uireplace.LaunchPadBG.sprite = graphicAssets.LaunchPadBG;
                values.uireplace.WarehouseBG.sprite = graphicAssets.WarehouseBG;

                // The east-west train sprite fills StationTrain and TrainIcon, while TrainSWNE
                // gets the other diagonal sprite below.
                values.uireplace.StationTrain.sprite = graphicAssets.spriteTrainEW;
                values.uireplace.TechExtractor.sprite = graphicAssets.spriteExtractor;
                values.uireplace.TrainStationSelect.sprite = graphicAssets.spriteStation;

                // These are plain sprite assignments with no .sprite member, so they replace the
                // references kept on uireplace rather than updating a displayed element.
                values.uireplace.CityIcon = graphicAssets.spriteMetropolis;
                values.uireplace.ExtractorIcon = graphicAssets.spriteExtractor;
                values.uireplace.FactoryIcon = graphicAssets.spriteFactory;
                values.uireplace.TrainIcon = graphicAssets.spriteTrainEW;
                values.uireplace.TrainSWNE = graphicAssets.spriteTrainSWNE;
                values.uireplace.StationIcon = graphicAssets.spriteStation;
            }
        }

        /// <summary>
        /// Tells whether resource type is the goal of tech level techLevel, counted from 1, so
        /// level 1 checks BasicCircuitBoard and level 3 checks CircuitBoard.
        /// </summary>
        public override bool UpdateTechLevel(int techLevel, ResourceType type) {
            // Level 8 or higher returns false before any comparison.
            if (techLevel >= TechTreeLevels.Count) {
                return false;
            }
            // Subtracts one because levels count from 1 here. A techLevel of 0 or below would give
            // a negative index, and List then throws ArgumentOutOfRangeException, so callers must
            // pass at least 1.
            return TechTreeLevels[techLevel - 1] == type;
        }

        /// <summary>
        /// Returns the resource list for one tech tab. The tab is picked by the normalized level
        /// used as a zero-based index, unlike UpdateTechLevel, which subtracts one.
        /// </summary>
        public override List<ResourceType> TechTreeResources(int techLevel) {
            // Overwrites techLevel with the inherited normalization's result before it is used as
            // an index.
            NormalizeTechLevel(techLevel, out techLevel);
            // For example, a normalized level of 2 selects CircuitBoard and returns its 16-entry
            // list. The stored list itself is returned.
            return TechTree[TechTreeLevels[techLevel]];
        }

        /// <summary>
        /// Picks a terrain type for a map cell. The noise value is used directly as an index into
        /// HeightTiles, so it must fall between 0 and 50; the same seed, row and column then give
        /// the same tile again.
        /// </summary>
        public override TileType RandomAreaTileType(int mapSeed, int row, int col) {
            return HeightTiles[MapNoise.Random(mapSeed, row, col, _tilesCount)];
        }

        // Public properties
        public override TileType startTileType {
            // Forest plain, one of the types in the forest run of HeightTiles.
            get { return TileType.ForestPlain; }
        }

        /// <summary>
        /// Returns TechTreeLevels itself, so the tabs appear in tech-level order.
        /// </summary>
        public override List<ResourceType> techTreeTabs {
            get { return TechTreeLevels; }
        }

        /// <summary>
        /// Hands tile resource setup to resourceValues.
        /// </summary>
        public override void CreateResource(Tile tile) {
            resourceValues.CreateResource(tile);
        }

        /// <summary>
        /// Forwards to resourceValues as well, keeping Earth's resource rules in one class.
        /// </summary>
        public override void SetBaseResource(Tile tile, ResourceType type) {
            resourceValues.SetBaseResource(tile, type);
        }

        /// <summary>
        /// The choice of plain resource comes entirely from resourceValues.RandomPlain.
        /// </summary>
        public override ResourceType GetRandomPlainResource() {
            return resourceValues.RandomPlain();
        }

        /// <summary>
        /// Both getters hand out the stored lists, so a caller that adds or removes entries changes
        /// them for every later reader.
        /// </summary>
        public override List<ResourceType> rawMaterials { get { return _rawMaterials; } }
        public override List<ResourceType> craftedMaterials { get { return _craftedMaterials; } }

        /// <summary>
        /// The nested tier lists are shared in the same way.
        /// </summary>
        public override List<List<ResourceType>> craftedLevels { get { return _craftedLevels; } }

        /// <summary>
        /// The same dictionary instance is returned on every call, so mode entries edited by a
        /// caller stay edited.
        /// </summary>
        public override Dictionary<MetropolisQuestsType, List<int>> questsLevels { get { return _questsLevels; } }

        /// <summary>
        /// Exposes the ordered quest list ending in Rocket.
        /// </summary>
        public override List<ResourceType> startingQuests { get { return _startingQuests; } }
    }
}
