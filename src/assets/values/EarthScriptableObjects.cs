/*
 * Supplies Earth-specific sprites, resource icons and starting resource deposits for map tiles.
 * EarthGraphicAssets and EarthIconAssets are MonoBehaviours with public Sprite fields that must be
 * assigned before use. Their methods only map an enum or integer to one of those fields and return
 * null or a fixed fallback for unmatched input. EarthResourceValues is a plain class:
 * CreateResource draws a raw resource for a tile from a working list for its terrain, which is
 * refilled from a shuffled base list whenever it runs empty, and SetBaseResource then gives the
 * tile a fixed starting amount of that resource. The twelve raw types that the base lists can
 * place on tiles are the same twelve that GetDrill has sprites for.
 */
using System.Collections.Generic;
using UnityEngine;
using meldenex.data;
using meldenex.data.location;

namespace meldenex.assets.values
{
    /// <summary>
    /// Holds the Earth graphics that IGraphicAssets exposes, and picks sprites for map tiles,
    /// buildings, trains, zeppelins and extractor drills. No method caches or changes state, so any
    /// method can be called at any time once the fields are set. A field left unassigned comes back
    /// as null from whichever lookup returns it.
    /// </summary>
    public class EarthGraphicAssets : MonoBehaviour, IGraphicAssets
    {
        /// <summary>
        /// One field per sprite, with no array or dictionary behind them, so adding a new tile or
        /// building variant means adding a field here and a matching case in the lookup method that
        /// returns it.
        /// </summary>
        public Sprite WelcomeBG, ResetPanelBG, TaskButton, ExtractorBG, FactoryBG, TrainStationBG, CityBackBG, CityFrontBG, FabricatorBG,
                      FabricatorBackBG, LaunchPadBG, WarehouseBG,
                      spriteTrainEW, spriteTrainNS, spriteTrainSWNE, spriteTrainSENW,
                      ZeppelinNE, ZeppelinSE, ZeppelinNW, ZeppelinSW,
                      spriteFactory, spriteExtractor, spriteStation, spriteTracks,
                      spriteMetropolis, spriteLaunchPad, spriteFabricator, spriteWarehouse,
                      spriteTileMetropolisLevel1, spriteTileMetropolisLevel2, spriteTileMetropolisLevel3,
                      spriteTileMetropolisLevel4, spriteTileMetropolisLevel5, spriteTileMetropolisLevel6,
                      spriteTileMetropolisLevel7, spriteTileMetropolisLevel8, spriteTileMetropolisLevel9,
                      spriteTileMetropolisLevel10, spriteTileCloud1, spriteTileCloud2, spriteTileBuilding,
                      spriteTileDesertCactus1, spriteTileDesertCactus2, spriteTileDesertCanyon1, spriteTileDesertCanyon2,
                      spriteTileDesertHills1, spriteTileDesertHills2, spriteTileDesertMountain1, spriteTileDesertMountain2,
                      spriteTileDesertPlain1, spriteTileDesertPlain2, spriteTileForest1, spriteTileForest2,
                      spriteTileGrassLand1, spriteTileGrassLand2, spriteTileHills1, spriteTileHills2,
                      spriteTileMountain1, spriteTileMountain2, spriteTilePlain1, spriteTilePlain2,
                      spriteTileSnowCanyon1, spriteTileSnowCanyon2, spriteTileSnowForest1, spriteTileSnowForest2,
                      spriteTileSnowHills1, spriteTileSnowHills2, spriteTileSnowMountain1, spriteTileSnowMountain2,
                      spriteTileSnowPlain1, spriteTileSnowPlain2,
                      spriteDrillWood, spriteDrillCopper, spriteDrillCoal, spriteDrillWater, spriteDrillLimestone,
                      spriteDrillTinOre, spriteDrillSulfur, spriteDrillIronOre, spriteDrillCrudeOil, spriteDrillQuartz,
                      spriteDrillGalenaOre, spriteDrillGold;

        /// <summary>
        /// Picks one of the two cloud sprites at random. The var parameter is ignored, so passing 1
        /// or 2 makes no difference to the result.
        /// </summary>
        public Sprite GetCloud(int var = 1)
        {
            // UnityEngine.Random.value returns a float in the range 0 to 1 inclusive, so
            // spriteTileCloud1 and spriteTileCloud2 each come back about half the time.
            return Random.value < .5f ? this.spriteTileCloud1 : this.spriteTileCloud2;
        }

        /// <summary>
        /// Maps a direction number to a zeppelin sprite: 0 gives NE, 1 gives SE and 2 gives NW.
        /// </summary>
        public Sprite GetZeppelin(int direction)
        {
            switch (direction)
            {
                case 0:
                    return this.ZeppelinNE;
                case 1:
                    return this.ZeppelinSE;
                case 2:
                    return this.ZeppelinNW;
            }
            // Any other number, including 3, negatives and out-of-range values, falls through to
            // the SW sprite, so this method never returns a different sprite for bad input.
            return this.ZeppelinSW;
        }

        /// <summary>
        /// Only Direction.E and Direction.W get the east-west train. Every other direction,
        /// including the diagonals, gets the north-south sprite, so diagonal pieces should use
        /// GetTrainMid instead.
        /// </summary>
        public Sprite GetTrain(Direction dir)
        {
            if (dir == Direction.E || dir == Direction.W)
            {
                return spriteTrainEW;
            }
            return spriteTrainNS;
        }

        /// <summary>
        /// Chooses the diagonal train sprite. NE and SW return spriteTrainSENW, and every other
        /// direction, including E, W, N and S, returns spriteTrainSWNE.
        /// </summary>
        public Sprite GetTrainMid(Direction dir)
        {
            if (dir == Direction.NE || dir == Direction.SW)
            {
                return spriteTrainSENW;
            }
            return spriteTrainSWNE;
        }

        /// <summary>
        /// Covers exactly the twelve raw resources that EarthResourceValues can place on a tile.
        /// Processed goods such as CopperPlates or RP1 fuel have no drill sprite.
        /// </summary>
        public Sprite GetDrill(ResourceType type)
        {
            switch (type)
            {
                case ResourceType.Sulfur: return spriteDrillSulfur;
                case ResourceType.CrudeOil: return spriteDrillCrudeOil;
                case ResourceType.RawWood: return spriteDrillWood;
                case ResourceType.Water: return spriteDrillWater;
                case ResourceType.Coal: return spriteDrillCoal;
                case ResourceType.CopperOre: return spriteDrillCopper;
                case ResourceType.GalenaOre: return spriteDrillGalenaOre;
                case ResourceType.Gold: return spriteDrillGold;
                case ResourceType.IronOre: return spriteDrillIronOre;
                case ResourceType.Quartz: return spriteDrillQuartz;
                case ResourceType.Limestone: return spriteDrillLimestone;
                case ResourceType.TinOre: return spriteDrillTinOre;
            }
            // Any resource without a case returns null rather than a fallback sprite, so callers
            // must handle null before assigning it to a renderer.
            return null;
        }

        /// <summary>
        /// Maps a terrain type to its ground sprite. Each terrain has two variants, and var chooses
        /// between them.
        /// </summary>
        public Sprite GetSprite(TileType type, int var = 1)
        {
            switch (type)
            {
                // Only var equal to 1 selects the first variant. Every other value, such as 0, 2
                // or -1, selects the second, so a caller choosing randomly between 1 and 2 gets an
                // even split.
                case TileType.DesertPlain: return var == 1 ? spriteTileDesertPlain1 : spriteTileDesertPlain2;
                case TileType.DesertPlants: return var == 1 ? spriteTileDesertCactus1 : spriteTileDesertCactus2;
                case TileType.DesertFeatures: return var == 1 ? spriteTileDesertCanyon1 : spriteTileDesertCanyon2;
                case TileType.DesertHills: return var == 1 ? spriteTileDesertHills1 : spriteTileDesertHills2;
                case TileType.DesertMountain: return var == 1 ? spriteTileDesertMountain1 : spriteTileDesertMountain2;
                case TileType.ForestPlain: return var == 1 ? spriteTilePlain1 : spriteTilePlain2;
                case TileType.ForestPlants: return var == 1 ? spriteTileForest1 : spriteTileForest2;
                case TileType.ForestFeatures: return var == 1 ? spriteTileGrassLand1 : spriteTileGrassLand2;
                case TileType.ForestHills: return var == 1 ? spriteTileHills1 : spriteTileHills2;
                case TileType.ForestMountain: return var == 1 ? spriteTileMountain1 : spriteTileMountain2;
                case TileType.SnowPlain: return var == 1 ? spriteTileSnowPlain1 : spriteTileSnowPlain2;
                case TileType.SnowPlants: return var == 1 ? spriteTileSnowForest1 : spriteTileSnowForest2;
                case TileType.SnowFeatures: return var == 1 ? spriteTileSnowCanyon1 : spriteTileSnowCanyon2;
                case TileType.SnowHills: return var == 1 ? spriteTileSnowHills1 : spriteTileSnowHills2;
                case TileType.SnowMountain: return var == 1 ? spriteTileSnowMountain1 : spriteTileSnowMountain2;
            }
            // A tile type with no case here, for example a new enum member, is drawn as the first
            // forest-plain sprite instead of returning null.
            return spriteTilePlain1;
        }

        /// <summary>
        /// Writes two renderers at once: the building sprite on top and the shared building ground
        /// sprite beneath it. For a handled type both renderers must be non-null. A BuildingType
        /// with no case, such as one added later, leaves both renderers unchanged.
        /// </summary>
        public void SetTile(BuildingType type, SpriteRenderer building, SpriteRenderer tile, int cityLevel = 0)
        {
            switch (type)
            {
                case BuildingType.Extractor:
                    building.sprite = spriteExtractor;
                    tile.sprite = spriteTileBuilding;
                    break;
                case BuildingType.Factory:
                    building.sprite = spriteFactory;
                    tile.sprite = spriteTileBuilding;
                    break;
                case BuildingType.Station:
                    building.sprite = spriteStation;
                    tile.sprite = spriteTileBuilding;
                    break;
                case BuildingType.Metropolis:
                    // Levels 1 to 9 each have their own sprite. The default branch catches
                    // everything else, so the default cityLevel of 0, negatives and levels above
                    // 10 all show the level-10 city. For example, calling
                    // SetTile(BuildingType.Metropolis, b, t) with no level draws the largest city.
                    switch (cityLevel)
                    {
                        case 1:
                            building.sprite = spriteTileMetropolisLevel1;
                            break;
                        case 2:
                            building.sprite = spriteTileMetropolisLevel2;
                            break;
                        case 3:
                            building.sprite = spriteTileMetropolisLevel3;
                            break;
                        case 4:
                            building.sprite = spriteTileMetropolisLevel4;
                            break;
                        case 5:
                            building.sprite = spriteTileMetropolisLevel5;
                            break;
                        case 6:
                            building.sprite = spriteTileMetropolisLevel6;
                            break;
                        case 7:
                            building.sprite = spriteTileMetropolisLevel7;
                            break;
                        case 8:
                            building.sprite = spriteTileMetropolisLevel8;
                            break;
                        case 9:
                            building.sprite = spriteTileMetropolisLevel9;
                            break;
                        default:
                            building.sprite = spriteTileMetropolisLevel10;
                            break;
                    }
                    // Every handled building type, the metropolis included, puts the same
                    // spriteTileBuilding under the building, whatever the terrain was before.
                    tile.sprite = spriteTileBuilding;
                    break;
                case BuildingType.LaunchPad:
                    building.sprite = spriteLaunchPad;
                    tile.sprite = spriteTileBuilding;
                    break;
                case BuildingType.Fabricator:
                    building.sprite = spriteFabricator;
                    tile.sprite = spriteTileBuilding;
                    break;
                case BuildingType.Warehouse:
                    building.sprite = spriteWarehouse;
                    tile.sprite = spriteTileBuilding;
                    break;
            }
        }
    }

    /// <summary>
    /// Holds the inventory icon for each resource type that IIconAssets exposes. It keeps no state
    /// beyond its assigned Sprite fields.
    /// </summary>
    public class EarthIconAssets : MonoBehaviour, IIconAssets
    {
        /// <summary>
        /// Each field matches one ResourceType case in ResolveType. A few names differ from their
        /// enum member: Rocker is returned for ResourceType.Rocket, and RP1RocketFuel is returned
        /// for ResourceType.R1RocketFuel.
        /// </summary>
        public Sprite BasicCircuitBoard,
                    BasicElectronicBoard,
                    BasicElectronicComponents,
                    CalciumChloride,
                    Carbon,
                    Chloride,
                    CircuitBoard,
                    CircuitPanels,
                    Coal,
                    Cockpit,
                    ColonistPod,
                    CopperOre,
                    CopperPlates,
                    CopperWire,
                    CrudeOil,
                    ElectronicCircuitBoard,
                    F1RocketEngine,
                    GalenaOre,
                    Gold,
                    GoldFoil,
                    Hydrogen,
                    HydrogenChloride,
                    IronChloride,
                    IronOre,
                    IronPlates,
                    Kerosine,
                    LeadAcidBattery,
                    LeadPlates,
                    Limestone,
                    Quartz,
                    RawWood,
                    RocketHydrogenTank,
                    RP1RocketFuel,
                    Silicone,
                    SteelPlates,
                    SulfuricAcid,
                    Sulfur,
                    TinnedCopperWire,
                    TinOre,
                    TinPlates,
                    Water,
                    Wood,
                    WoodPlanks,
                    Lower,
                    Upper,
                    Rocker,
                    Passenger,
                    Engineer;

        /// <summary>
        /// Maps a resource type to its icon through a plain switch. Adding a resource means adding
        /// a field above and a case here.
        /// </summary>
        public Sprite ResolveType(ResourceType type)
        {
            switch (type)
            {
                case ResourceType.BasicCircuitBoard:
                    return BasicCircuitBoard;
                case ResourceType.BasicElectronicBoard:
                    return BasicElectronicBoard;
                case ResourceType.BasicElectronicComponents:
                    return BasicElectronicComponents;
                case ResourceType.CalciumChloride:
                    return CalciumChloride;
                case ResourceType.Carbon:
                    return Carbon;
                case ResourceType.Chloride:
                    return Chloride;
                case ResourceType.CircuitBoard:
                    return CircuitBoard;
                case ResourceType.CircuitPanels:
                    return CircuitPanels;
                case ResourceType.Coal:
                    return Coal;
                case ResourceType.Cockpit:
                    return Cockpit;
                case ResourceType.CopperOre:
                    return CopperOre;
                case ResourceType.CopperPlates:
                    return CopperPlates;
                case ResourceType.CopperWire:
                    return CopperWire;
                case ResourceType.CrudeOil:
                    return CrudeOil;
                case ResourceType.ElectronicCircuitBoard:
                    return ElectronicCircuitBoard;
                case ResourceType.F1RocketEngine:
                    return F1RocketEngine;
                case ResourceType.GalenaOre:
                    return GalenaOre;
                case ResourceType.Gold:
                    return Gold;
                case ResourceType.GoldFoil:
                    return GoldFoil;
                case ResourceType.Hydrogen:
                    return Hydrogen;
                case ResourceType.HydrogenChloride:
                    return HydrogenChloride;
                case ResourceType.IronChloride:
                    return IronChloride;
                case ResourceType.IronOre:
                    return IronOre;
                case ResourceType.IronPlates:
                    return IronPlates;
                case ResourceType.Kerosine:
                    return Kerosine;
                case ResourceType.LeadAcidBattery:
                    return LeadAcidBattery;
                case ResourceType.LeadPlates:
                    return LeadPlates;
                case ResourceType.Limestone:
                    return Limestone;
                case ResourceType.ColonistPod:
                    return ColonistPod;
                case ResourceType.Quartz:
                    return Quartz;
                case ResourceType.RawWood:
                    return RawWood;
                case ResourceType.RocketHydrogenTank:
                    return RocketHydrogenTank;
                case ResourceType.R1RocketFuel:
                    return RP1RocketFuel;
                case ResourceType.Silicone:
                    return Silicone;
                case ResourceType.SteelPlates:
                    return SteelPlates;
                case ResourceType.SulfuricAcid:
                    return SulfuricAcid;
                case ResourceType.Sulfur:
                    return Sulfur;
                case ResourceType.TinnedCopperWire:
                    return TinnedCopperWire;
                case ResourceType.TinOre:
                    return TinOre;
                case ResourceType.TinPlates:
                    return TinPlates;
                case ResourceType.Water:
                    return Water;
                case ResourceType.Wood:
                    return Wood;
                case ResourceType.WoodPlanks:
                    return WoodPlanks;
                case ResourceType.Lower:
                    return Lower;
                case ResourceType.Upper:
                    return Upper;
                // The enum member and the field name differ here, so a search for either name
                // alone will not find both.
                case ResourceType.Rocket:
                    return Rocker;
                case ResourceType.Passenger:
                    return Passenger;
                case ResourceType.Engineer:
                    return Engineer;
            }
            // Resource types without a case return null, so UI code that calls this method must
            // handle a missing icon.
            return null;
        }
    }

    /// <summary>
    /// Decides which raw resource each generated tile holds and how much of it the tile starts
    /// with. It is not a MonoBehaviour, and its working lists carry state between calls, so draws
    /// depend on earlier calls made on the same instance.
    /// </summary>
    public class EarthResourceValues
    {
        /// <summary>
        /// The base lists set which resources each terrain group can hold, and how often relative
        /// to each other. The working lists are refilled from these, so editing a public base list
        /// changes draws from the next refill on.
        /// </summary>
        public List<ResourceType> PlainBase = new List<ResourceType> { ResourceType.CrudeOil, ResourceType.RawWood, ResourceType.Water,
                                                                        ResourceType.Coal, ResourceType.CopperOre, ResourceType.GalenaOre,
                                                                        ResourceType.Gold, ResourceType.IronOre, ResourceType.Quartz,
                                                                        ResourceType.Limestone, ResourceType.TinOre, };
        public List<ResourceType> ForestBase = new List<ResourceType> { ResourceType.RawWood, ResourceType.GalenaOre, ResourceType.Sulfur,
                                                                        ResourceType.Water, ResourceType.Coal,
                                                                        ResourceType.Limestone };
        public List<ResourceType> FeaturesBase = new List<ResourceType> { ResourceType.RawWood, ResourceType.IronOre, ResourceType.Limestone,
                                                                        ResourceType.GalenaOre, ResourceType.Coal, ResourceType.CrudeOil,
                                                                        ResourceType.Water};
        public List<ResourceType> HillsBase = new List<ResourceType> { ResourceType.CopperOre, ResourceType.Quartz, ResourceType.IronOre,
                                                                        ResourceType.GalenaOre, ResourceType.Gold, ResourceType.Sulfur,
                                                                        ResourceType.CrudeOil, ResourceType.TinOre};
        /// <summary>
        /// Gold appears twice, so it takes 2 of every 10 mountain draws, while each of the other
        /// eight resources takes 1.
        /// </summary>
        List<ResourceType> MountainBase = new List<ResourceType> { ResourceType.Gold, ResourceType.CopperOre, ResourceType.Quartz,
                                                                        ResourceType.Limestone, ResourceType.IronOre, ResourceType.TinOre,
                                                                        ResourceType.GalenaOre, ResourceType.Gold, ResourceType.Sulfur,
                                                                        ResourceType.Coal};
        /// <summary>
        /// These working lists start empty, so the first draw for each terrain group triggers a
        /// refill from its base list.
        /// </summary>
        List<ResourceType> Plain = new List<ResourceType>();
        List<ResourceType> Forest = new List<ResourceType>();
        List<ResourceType> Features = new List<ResourceType>();
        List<ResourceType> Hills = new List<ResourceType>();
        List<ResourceType> Mountain = new List<ResourceType>();

        /// <summary>
        /// Replaces target's contents with base list entries in the order left after Shuffle.
        /// Shuffle is called on the base list itself, so calling this again reorders the same base
        /// list before copying.
        /// </summary>
        void AddResources(List<ResourceType> from, List<ResourceType> target)
        {
            target.Clear();
            // Shuffling before the copy means the order of resources varies from one refill to the
            // next, while the set of entries in each refill stays the same as the base list.
            from.Shuffle();
            target.AddRange(from);
        }

        /// <summary>
        /// Draws the next plain-terrain resource. It refills first when the list is empty, so
        /// PopFirstItem is never called on an empty Plain list from here.
        /// </summary>
        public ResourceType RandomPlain()
        {
            if (Plain.Count == 0)
                AddResources(PlainBase, Plain);
            return Plain.PopFirstItem();
        }

        /// <summary>
        /// Picks a resource for the tile from the working list that matches its terrain group.
        /// Desert, forest and snow variants of the same landform share one list. The draw then goes
        /// to SetBaseResource. For example, a SnowHills tile and a DesertHills tile both take their
        /// next resource from Hills.
        /// </summary>
        public void CreateResource(Tile tile)
        {
            // Water is the fallback for a tile type with no case below, so an unknown terrain
            // still gets 300000000000 water.
            ResourceType type = ResourceType.Water;
            switch (tile.type)
            {
                case TileType.DesertPlain:
                case TileType.ForestPlain:
                case TileType.SnowPlain:
                    type = RandomPlain();
                    break;
                case TileType.DesertPlants:
                case TileType.ForestPlants:
                case TileType.SnowPlants:
                    // Each group repeats the same pattern: refill from its base list only once it
                    // is empty, then take the first entry. Only the plain group has its own
                    // method, RandomPlain.
                    if (Forest.Count == 0)
                        AddResources(ForestBase, Forest);
                    type = Forest.PopFirstItem();
                    break;
                case TileType.DesertFeatures:
                case TileType.ForestFeatures:
                case TileType.SnowFeatures:
                    if (Features.Count == 0)
                        AddResources(FeaturesBase, Features);
                    type = Features.PopFirstItem();
                    break;
                case TileType.DesertHills:
                case TileType.ForestHills:
                case TileType.SnowHills:
                    if (Hills.Count == 0)
                        AddResources(HillsBase, Hills);
                    type = Hills.PopFirstItem();
                    break;
                case TileType.DesertMountain:
                case TileType.ForestMountain:
                case TileType.SnowMountain:
                    if (Mountain.Count == 0)
                        AddResources(MountainBase, Mountain);
                    type = Mountain.PopFirstItem();
                    break;
            }
            // Runs for every tile, even when the fallback type was kept, so each call ends with a
            // base resource set through SetBaseResource.
            SetBaseResource(tile, type);
        }

        /// <summary>
        /// Assigns a fixed starting amount for each raw type. Every type in the five base lists, as
        /// initialized, has a case here. A type with no case, such as a processed good, leaves the
        /// tile unchanged.
        /// </summary>
        public void SetBaseResource(Tile tile, ResourceType type)
        {
            switch (type)
            {
                case ResourceType.Coal:
                    // These amounts are far above int.MaxValue (2147483647), so the literals are
                    // typed as long. For example, RawWood at 500000000000 is fifty times Gold at
                    // 10000000000.
                    tile.BaseResource(ResourceType.Coal, 150000000000);
                    break;
                case ResourceType.Sulfur:
                    tile.BaseResource(ResourceType.Sulfur, 40000000000);
                    break;
                case ResourceType.Gold:
                    tile.BaseResource(ResourceType.Gold, 10000000000);
                    break;
                case ResourceType.GalenaOre:
                    tile.BaseResource(ResourceType.GalenaOre, 40000000000);
                    break;
                case ResourceType.IronOre:
                    tile.BaseResource(ResourceType.IronOre, 150000000000);
                    break;
                case ResourceType.TinOre:
                    tile.BaseResource(ResourceType.TinOre, 80000000000);
                    break;
                case ResourceType.Limestone:
                    tile.BaseResource(ResourceType.Limestone, 50000000000);
                    break;
                case ResourceType.Quartz:
                    tile.BaseResource(ResourceType.Quartz, 80000000000);
                    break;
                case ResourceType.CopperOre:
                    tile.BaseResource(ResourceType.CopperOre, 120000000000);
                    break;
                case ResourceType.Water:
                    tile.BaseResource(ResourceType.Water, 300000000000);
                    break;
                case ResourceType.RawWood:
                    tile.BaseResource(ResourceType.RawWood, 500000000000);
                    break;
                case ResourceType.CrudeOil:
                    tile.BaseResource(ResourceType.CrudeOil, 150000000000);
                    // CrudeOil, Coal and IronOre share the same 150000000000 amount, so a tile's
                    // starting quantity depends only on its resource type, never on its terrain.
                    break;
            }
        }

    }
}
