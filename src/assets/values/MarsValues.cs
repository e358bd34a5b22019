/*
 * Supplies the Mars map's data: terrain tile types, starting resource deposits, crafting tiers,
 * quest level sequences and the tech tree. MarsValues builds every table in its constructor and
 * answers MapValues queries from them. It hands resource placement to a MarsResourceValues
 * instance it owns. During map generation, RandomAreaTileType picks a tile type from HeightTiles
 * by noise, CreateResource draws a resource from that terrain's shuffled deck, and SetBaseResource
 * gives the tile that resource's fixed amount. Apply copies Mars assets and costs into the shared
 * Values object and, when graphics is on, swaps UI sprites, so graphicAssets and resourceIcons
 * must be set before it runs.
 */
using System;
using System.Collections.Generic;
using meldenex.data;
using meldenex.data.location;
using meldenex.utils;

namespace meldenex.assets.values {
	/// <summary>
	/// Deals resources to tiles deck-style. Each terrain group has a base list and a working list.
	/// Every draw goes through PopFirstItem on the working list, and a fresh shuffled copy of the
	/// base list is made only when the working list is empty. The decks are instance state, so
	/// successive calls continue from where earlier draws left off.
	/// </summary>
	public class MarsResourceValues {
		public List<ResourceType> PlainBase = new List<ResourceType> {
			ResourceType.Dust, ResourceType.Ice, ResourceType.Methane, ResourceType.CarbonDioxide, ResourceType.CopperOre,
			ResourceType.Quartz, ResourceType.Limestone, ResourceType.TinOre, ResourceType.GalenaOre, ResourceType.Gold,
			ResourceType.IronOre, ResourceType.Lithium, ResourceType.Sulfur
		};

		/// <summary>
		/// Ice appears twice, so each refilled crater deck of nine entries holds two Ice draws,
		/// twice the share of any other crater resource.
		/// </summary>
		public List<ResourceType> CraterBase = new List<ResourceType> {
			ResourceType.Dust, ResourceType.Ice, ResourceType.Ice, ResourceType.Methane, ResourceType.CopperOre, ResourceType.Quartz, ResourceType.TinOre,
			ResourceType.IronOre, ResourceType.Lithium
		};

		public List<ResourceType> FeaturesBase = new List<ResourceType> {
			ResourceType.Dust, ResourceType.Ice, ResourceType.Methane, ResourceType.CarbonDioxide, ResourceType.Limestone, ResourceType.GalenaOre,
			ResourceType.IronOre, ResourceType.Sulfur
		};

		public List<ResourceType> HillsBase = new List<ResourceType> {
			ResourceType.Dust, ResourceType.Ice, ResourceType.CarbonDioxide, ResourceType.CopperOre, ResourceType.Quartz, ResourceType.Limestone,
			ResourceType.TinOre, ResourceType.GalenaOre, ResourceType.Gold, ResourceType.IronOre, ResourceType.Lithium
		};

		/// <summary>
		/// Mountains have no Ice, Methane or Quartz, so mountain tiles never start with those.
		/// </summary>
		private List<ResourceType> MountainBase = new List<ResourceType> {
			ResourceType.Dust, ResourceType.CarbonDioxide, ResourceType.CopperOre, ResourceType.Limestone, ResourceType.TinOre, ResourceType.GalenaOre,
			ResourceType.Gold, ResourceType.IronOre, ResourceType.Lithium, ResourceType.Sulfur
		};

		/// <summary>
		/// The working decks start empty, so the first draw from each group triggers a refill.
		/// </summary>
		private List<ResourceType> Plain = new List<ResourceType>();
		private List<ResourceType> Crater = new List<ResourceType>();
		private List<ResourceType> Features = new List<ResourceType>();
		private List<ResourceType> Hills = new List<ResourceType>();
		private List<ResourceType> Mountain = new List<ResourceType>();

		/// <summary>
		/// Clearing first keeps any leftovers from mixing into the new order. Shuffle is applied to
		/// the base list itself rather than a copy, and AddRange then copies the base list's order
		/// at that moment into the target. Each refill shuffles again, so the draw order differs
		/// from one pass to the next.
		/// </summary>
		private void AddResources(List<ResourceType> from, List<ResourceType> target) {
			target.Clear();
			from.Shuffle();
			target.AddRange(from);
		}

		/// <summary>
		/// Runs the same refill-then-draw step as the other terrain branches of CreateResource.
		/// Because it is public, GetRandomPlainResource and plain tiles share one plain deck.
		/// </summary>
		public ResourceType RandomPlain() {
			if (Plain.Count == 0) {
				AddResources(PlainBase, Plain);
			}

			return Plain.PopFirstItem();
		}

		/// <summary>
		/// Tile types outside the five switched groups keep the Dust default, and that Dust is
		/// still applied with its 300000000000 amount. For example, a RedCrater tile takes the next
		/// crater draw, say CopperOre, and SetBaseResource then gives it 80000000000.
		/// </summary>
		public void CreateResource(Tile tile) {
			var resource = ResourceType.Dust;
			switch (tile.type) {
				case TileType.BrownPlain:
				case TileType.DarkRedPlains:
				case TileType.RedPlains:
					resource = RandomPlain();
					break;
				case TileType.BrownCrater:
				case TileType.DarkRedCrater:
				case TileType.RedCrater:
					if (Crater.Count == 0) {
						AddResources(CraterBase, Crater);
					}
					resource = Crater.PopFirstItem();
					break;
				case TileType.BrownDust:
				case TileType.DarkRedStones:
				case TileType.RedRocks:
					if (Features.Count == 0) {
						AddResources(FeaturesBase, Features);
					}
					resource = Features.PopFirstItem();
					break;
				case TileType.BrownHills:
				case TileType.DarkRedHills:
				case TileType.RedHills:
					if (Hills.Count == 0) {
						AddResources(HillsBase, Hills);
					}
					resource = Hills.PopFirstItem();
					break;
				case TileType.BrownMountains:
				case TileType.DarkRedMountains:
				case TileType.RedMountains:
					if (Mountain.Count == 0) {
						AddResources(MountainBase, Mountain);
					}
					resource = Mountain.PopFirstItem();
					break;
			}

			SetBaseResource(tile, resource);
		}

		/// <summary>
		/// The outer switch covers nine types, and its default branch nests a second switch for
		/// Dust, Ice, CarbonDioxide and Sulfur. Together they cover all thirteen raw materials. Any
		/// other type, such as a crafted material, leaves the tile unchanged. Amounts range from
		/// 10000000000 for Gold to 400000000000 for CarbonDioxide.
		/// </summary>
		public void SetBaseResource(Tile tile, ResourceType type) {
			switch (type) {
				case ResourceType.Methane:
					tile.BaseResource(ResourceType.Methane, 120000000000L);
					break;
				case ResourceType.CopperOre:
					tile.BaseResource(ResourceType.CopperOre, 80000000000L);
					break;
				case ResourceType.Quartz:
					tile.BaseResource(ResourceType.Quartz, 50000000000L);
					break;
				case ResourceType.Limestone:
					tile.BaseResource(ResourceType.Limestone, 100000000000L);
					break;
				case ResourceType.TinOre:
					tile.BaseResource(ResourceType.TinOre, 110000000000L);
					break;
				case ResourceType.GalenaOre:
					tile.BaseResource(ResourceType.GalenaOre, 50000000000L);
					break;
				case ResourceType.Gold:
					tile.BaseResource(ResourceType.Gold, 10000000000L);
					break;
				case ResourceType.IronOre:
					tile.BaseResource(ResourceType.IronOre, 160000000000L);
					break;
				case ResourceType.Lithium:
					tile.BaseResource(ResourceType.Lithium, 25000000000L);
					break;

				default:
					switch (type) {
						case ResourceType.Dust:
							tile.BaseResource(ResourceType.Dust, 300000000000L);
							break;
						case ResourceType.Ice:
							tile.BaseResource(ResourceType.Ice, 40000000000L);
							break;
						case ResourceType.CarbonDioxide:
							tile.BaseResource(ResourceType.CarbonDioxide, 400000000000L);
							break;
						case ResourceType.Sulfur:
							tile.BaseResource(ResourceType.Sulfur, 40000000000L);
							break;
					}

					break;
			}
		}
	}

	public class MarsValues : MapValues {
		/// <summary>
		/// The constructor leaves graphicAssets and resourceIcons unset. Apply copies them as they
		/// are and, with graphics on, dereferences graphicAssets, which throws
		/// NullReferenceException if it is still null.
		/// </summary>
		public MarsGraphicAssets graphicAssets;
		public MarsIconAssets resourceIcons;
		public MarsResourceValues resourceValues;

		/// <summary>
		/// HeightTiles is static and initialized before any instance constructor runs, so its
		/// Length (57) is available here as _tilesCount.
		/// </summary>
		public MarsValues() {
			resourceValues = new MarsResourceValues();
			_tilesCount = HeightTiles.Length;
			_rawMaterials = new List<ResourceType> {
				ResourceType.Dust, ResourceType.Ice, ResourceType.Methane, ResourceType.CarbonDioxide, ResourceType.CopperOre, ResourceType.Quartz,
				ResourceType.Limestone, ResourceType.TinOre, ResourceType.GalenaOre, ResourceType.Gold, ResourceType.IronOre, ResourceType.Lithium,
				ResourceType.Sulfur
			};
			// The outer index is the level, with nine lists in all. Index 0 repeats the raw
			// materials in the same order as _rawMaterials, and indices 1 to 8 hold the crafted
			// tiers.
			_craftedLevels = new List<List<ResourceType>> {
				new List<ResourceType> {
					ResourceType.Dust, ResourceType.Ice, ResourceType.Methane, ResourceType.CarbonDioxide, ResourceType.CopperOre,
					ResourceType.Quartz, ResourceType.Limestone, ResourceType.TinOre, ResourceType.GalenaOre, ResourceType.Gold,
					ResourceType.IronOre, ResourceType.Lithium, ResourceType.Sulfur
				},
				new List<ResourceType> {
					// Level 1
					ResourceType.Water, ResourceType.Cyanobacteria, ResourceType.ChlorineGas, ResourceType.Chloride, ResourceType.Hydrogen, ResourceType.GoldFoil,
					ResourceType.CarbonMonoxide, ResourceType.LeadPlates, ResourceType.SulfuricAcid, ResourceType.LithiumPlates, ResourceType.Methanol
				},
				new List<ResourceType> {
					// Level 2
					ResourceType.Biopolymers, ResourceType.PrintingSand3D, ResourceType.Dichloromethane, ResourceType.HydrogenChloride, ResourceType.Oxygen,
					ResourceType.LiSBattery, ResourceType.CopperPlates
				},
				new List<ResourceType> {
					// Level 3
					ResourceType.PrintingInk3D, ResourceType.LiquidCopper, ResourceType.Silicone, ResourceType.CalciumChloride, ResourceType.IronPlates,
					ResourceType.TinPlates, ResourceType.HydrogenPeroxide
				},
				new List<ResourceType> {
					// Level 4
					ResourceType.PrintedCircuitBoard, ResourceType.PrintedTubes, ResourceType.LiquidTinCopper, ResourceType.SteelPlates,
					ResourceType.HTPRocketFuel
				},
				new List<ResourceType> {
					// Level 5
					ResourceType.PrintedElectronicComponents, ResourceType.Plating, ResourceType.RobotCasing, ResourceType.HTPRocketEngine
				},
				new List<ResourceType> {
					// Level 6
					ResourceType.RoboticParts, ResourceType.PrintedElectronicBoard, ResourceType.BuildBots, ResourceType.FreighterCockpit,
					ResourceType.SpaceStationComponents
				},
				new List<ResourceType> {
					// Level 7
					ResourceType.FreighterUpper, ResourceType.FreighterLower
				},
				new List<ResourceType> {
					// Level 8
					ResourceType.Freighter
				}
			};
			// Each sequence is a list of level numbers, and every value lies in 0 to 8, the same
			// range as the indices of _craftedLevels. Only Normal contains 0 or 1. Starting and
			// OnlySecondary both begin at 3 and never go below 2.
			_questsLevels = new Dictionary<MetropolisQuestsType, List<int>> {
				{
					MetropolisQuestsType.Starting, new List<int> {
						3, 3, 2, 3, 3, 2, 2, 3, 3, 3, 2, 3, 3, 3, 3, 2, 3, 4, 4, 3, 4, 3, 4, 4, 4, 3, 3, 4, 4, 4, 3, 4, 5, 4, 5,
						5, 4, 5, 5, 5, 4, 5, 5, 4, 5, 6, 6, 5, 6, 7, 7, 5, 7, 5, 5, 7, 7, 7, 6, 7, 7, 5, 4, 7, 8, 8, 7, 7, 7, 8, 8, 8, 7, 8
					}
				},
				{
					MetropolisQuestsType.OnlySecondary, new List<int> {
						3, 3, 3, 4, 4, 3, 4, 3, 4, 3, 4, 5, 5, 5, 4, 4, 3, 5, 5, 4, 5, 5, 5, 4, 4, 5, 4, 3, 3, 5, 5, 5, 6, 6, 5, 4, 3, 2, 3, 4,
						5, 5, 6, 6, 6, 7, 6, 6, 7, 6, 7, 7, 7, 5, 5, 7, 7, 6, 7, 7, 7, 7, 6, 6, 6, 7, 7,
						6, 8, 7, 8, 8, 7, 8, 7, 7, 7, 6, 6, 5, 6, 7, 6, 5, 6, 5, 6, 5, 5, 5, 5, 6, 5, 5, 6, 7, 7, 8, 8, 6, 6, 7, 7, 8, 8
					}
				},
				{
					MetropolisQuestsType.Normal, new List<int> {
						0, 1, 1, 2, 2, 2, 2, 1, 2, 2, 3, 2, 2, 3, 3, 3, 4, 3, 4, 4, 4, 4, 3, 4, 4, 4, 5, 4, 5, 5, 4, 5, 4, 5, 5, 5, 4, 5, 5, 5, 4, 5, 5, 6,
						6, 5, 5, 5, 5, 6, 5, 6, 6, 6, 7, 6, 7, 7, 7, 5, 6, 7, 8, 8, 7, 7, 8, 7, 6, 5, 6, 7, 8, 8, 7, 8, 8
					}
				}
			};
			// Mixes five raw materials with two level 1 products, Water and Cyanobacteria.
			_startingQuests = new List<ResourceType> {
				ResourceType.Dust, ResourceType.Ice, ResourceType.Methane, ResourceType.CopperOre, ResourceType.CarbonDioxide, ResourceType.Water,
				ResourceType.Cyanobacteria
			};
			// This order is both the tab order and the tech level order. UpdateTechLevel reads it
			// 1-based, TechTreeResources reads it 0-based after normalizing, and Apply sets
			// TechLevelMax to its count of 8.
			TechTreeLevels = new List<ResourceType> {
				ResourceType.PrintedCircuitBoard, ResourceType.PrintedElectronicComponents, ResourceType.RoboticParts, ResourceType.HTPRocketEngine,
				ResourceType.BuildBots, ResourceType.SpaceStationComponents, ResourceType.FreighterCockpit, ResourceType.Freighter
			};
			// There is one entry per TechTreeLevels item, so any in-range index used by
			// TechTreeResources finds a list. Each list ends with its own key.
			TechTree = new Dictionary<ResourceType, List<ResourceType>> {
				{
					ResourceType.PrintedCircuitBoard, new List<ResourceType> {
						ResourceType.Dust, ResourceType.Ice, ResourceType.Methane, ResourceType.CarbonDioxide, ResourceType.CopperOre,
						ResourceType.Water, ResourceType.Cyanobacteria, ResourceType.ChlorineGas, ResourceType.Hydrogen, ResourceType.CarbonMonoxide,
						ResourceType.CopperPlates, ResourceType.PrintingSand3D, ResourceType.Biopolymers, ResourceType.Dichloromethane,
						ResourceType.LiquidCopper, ResourceType.PrintingInk3D, ResourceType.PrintedCircuitBoard
					}
				}, {
					ResourceType.PrintedElectronicComponents, new List<ResourceType> {
						ResourceType.Quartz, ResourceType.Ice, ResourceType.CarbonDioxide, ResourceType.CopperOre, ResourceType.Limestone,
						ResourceType.TinOre, ResourceType.PrintingInk3D, ResourceType.Water, ResourceType.Chloride, ResourceType.Hydrogen,
						ResourceType.CarbonMonoxide, ResourceType.CopperPlates, ResourceType.Cyanobacteria, ResourceType.HydrogenChloride,
						ResourceType.CalciumChloride, ResourceType.TinPlates, ResourceType.Silicone, ResourceType.Oxygen, ResourceType.PrintedTubes,
						ResourceType.LiquidCopper, ResourceType.PrintedElectronicComponents
					}
				}, {
					ResourceType.RoboticParts, new List<ResourceType> {

						ResourceType.Dust, ResourceType.Ice, ResourceType.Methane, ResourceType.Dust, ResourceType.Water, ResourceType.Cyanobacteria,
						ResourceType.ChlorineGas, ResourceType.PrintedElectronicComponents, ResourceType.PrintingSand3D, ResourceType.Biopolymers,
						ResourceType.Dichloromethane, ResourceType.PrintingInk3D, ResourceType.RoboticParts
					}
				}, {
					ResourceType.HTPRocketEngine, new List<ResourceType> {
						ResourceType.Lithium, ResourceType.Sulfur, ResourceType.Ice, ResourceType.CarbonDioxide, ResourceType.SulfuricAcid,
						ResourceType.SulfuricAcid, ResourceType.Water, ResourceType.Methanol, ResourceType.LiSBattery, ResourceType.Cyanobacteria,
						ResourceType.CarbonMonoxide, ResourceType.HydrogenPeroxide, ResourceType.Oxygen, ResourceType.HTPRocketFuel, ResourceType.HTPRocketEngine
					}
				}, {
					ResourceType.BuildBots, new List<ResourceType> {
						ResourceType.Quartz, ResourceType.Ice, ResourceType.CarbonDioxide, ResourceType.IronOre, ResourceType.Limestone, ResourceType.GalenaOre,
						ResourceType.RoboticParts, ResourceType.Water, ResourceType.Hydrogen, ResourceType.CarbonMonoxide, ResourceType.IronPlates, ResourceType.LeadPlates, ResourceType.Cyanobacteria, ResourceType.Silicone, ResourceType.Oxygen, ResourceType.SteelPlates, ResourceType.RobotCasing, ResourceType.BuildBots
					}
				}, {
					ResourceType.SpaceStationComponents, new List<ResourceType> {
						ResourceType.Gold, ResourceType.Quartz, ResourceType.Ice, ResourceType.CarbonDioxide, ResourceType.IronOre, ResourceType.PrintedCircuitBoard,
						ResourceType.PrintedElectronicComponents, ResourceType.Water, ResourceType.Hydrogen, ResourceType.CarbonMonoxide, ResourceType.IronPlates, ResourceType.Cyanobacteria, ResourceType.GoldFoil, ResourceType.Silicone, ResourceType.Oxygen, ResourceType.PrintedElectronicBoard, ResourceType.Plating, ResourceType.SteelPlates, ResourceType.SpaceStationComponents
					}
				}, {
					ResourceType.FreighterCockpit, new List<ResourceType> {
						ResourceType.Limestone, ResourceType.GalenaOre, ResourceType.PrintedCircuitBoard, ResourceType.PrintedElectronicComponents, ResourceType.LeadPlates, ResourceType.PrintedElectronicBoard, ResourceType.FreighterCockpit
					}
				}, {
					ResourceType.Freighter, new List<ResourceType> {
						ResourceType.FreighterCockpit, ResourceType.SpaceStationComponents, ResourceType.BuildBots, ResourceType.HTPRocketEngine, ResourceType.FreighterUpper, ResourceType.FreighterLower, ResourceType.Freighter
					}
				}
			};
			// Holds the same 42 items as _craftedLevels[1] through [8], concatenated in the same
			// order, so a new crafted material must be added to both.
			_craftedMaterials = new List<ResourceType> {
				ResourceType.Water, ResourceType.Cyanobacteria, ResourceType.ChlorineGas, ResourceType.Chloride, ResourceType.Hydrogen, ResourceType.GoldFoil,
				ResourceType.CarbonMonoxide, ResourceType.LeadPlates, ResourceType.SulfuricAcid, ResourceType.LithiumPlates, ResourceType.Methanol,
				ResourceType.Biopolymers, ResourceType.PrintingSand3D, ResourceType.Dichloromethane, ResourceType.HydrogenChloride, ResourceType.Oxygen,
				ResourceType.LiSBattery, ResourceType.CopperPlates, ResourceType.PrintingInk3D, ResourceType.LiquidCopper, ResourceType.Silicone,
				ResourceType.CalciumChloride, ResourceType.IronPlates, ResourceType.TinPlates, ResourceType.HydrogenPeroxide, ResourceType.PrintedCircuitBoard,
				ResourceType.PrintedTubes, ResourceType.LiquidTinCopper, ResourceType.SteelPlates, ResourceType.HTPRocketFuel,
				ResourceType.PrintedElectronicComponents, ResourceType.Plating, ResourceType.RobotCasing, ResourceType.HTPRocketEngine, ResourceType.RoboticParts,
				ResourceType.PrintedElectronicBoard, ResourceType.BuildBots, ResourceType.FreighterCockpit, ResourceType.SpaceStationComponents,
				ResourceType.FreighterUpper, ResourceType.FreighterLower, ResourceType.Freighter
			};
		}

		/// <summary>
		/// base.Apply runs first, and techValues is read afterwards. Freighter's baseValue times
		/// 100 becomes LauncherBaseCost, so a base value of 5 gives 500. With graphics false, only
		/// the data fields are copied and no sprite is touched. CreateTracks takes its sprite from
		/// commonGraphicAssets rather than the Mars set.
		/// </summary>
		public override void Apply(Values values, bool graphics = true) {
			base.Apply(values, graphics);
			values.LauncherBaseCost = techValues.resources[ResourceType.Freighter].baseValue * 100d;
			values.graphicAssets = graphicAssets;
			values.resourceIcons = resourceIcons;
			TechLevelMax = TechTreeLevels.Count;
			if (graphics) {
				values.uireplace.WelcomeBG.sprite = graphicAssets.WelcomeBG;
				values.uireplace.ResetPanelBG.sprite = graphicAssets.ResetPanelBG;
				values.uireplace.TaskButton.sprite = graphicAssets.TaskButton;
				values.uireplace.CreateExtractor.sprite = graphicAssets.spriteExtractor;
				values.uireplace.CreateFactory.sprite = graphicAssets.spriteFactory;
				values.uireplace.CreateSpecial.sprite = graphicAssets.spriteLaunchPad;
				values.uireplace.CreateStation.sprite = graphicAssets.spriteStation;
				values.uireplace.CreateTracks.sprite = values.commonGraphicAssets.spriteTracks;
				values.uireplace.FabricatorType.sprite = graphicAssets.spriteFabricator;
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
				values.uireplace.StationTrain.sprite = graphicAssets.spriteTrainEW;
				values.uireplace.TechExtractor.sprite = graphicAssets.spriteExtractor;
				values.uireplace.TrainStationSelect.sprite = graphicAssets.spriteStation;
				values.uireplace.CityIcon = graphicAssets.spriteMetropolis;
				values.uireplace.ExtractorIcon = graphicAssets.spriteExtractor;
				values.uireplace.FactoryIcon = graphicAssets.spriteFactory;
				values.uireplace.TrainIcon = graphicAssets.spriteTrainEW;
				values.uireplace.TrainSWNE = graphicAssets.spriteTrainSWNE;
				values.uireplace.StationIcon = graphicAssets.spriteStation;
			}
		}

		/// <summary>
		/// techLevel is 1-based here. Any level at or above the list count returns false before
		/// the index is used, as on Earth.
		/// </summary>
		public override bool UpdateTechLevel(int techLevel, ResourceType type) {
			// With eight tabs, techLevel 3 compares type against RoboticParts at index 2.
			// techLevel 0 passes this check and then indexes -1, which throws
			// ArgumentOutOfRangeException, so callers must pass at least 1.
			if (techLevel >= TechTreeLevels.Count) {
				return false;
			}
			return TechTreeLevels[techLevel - 1] == type;
		}

		/// <summary>
		/// NormalizeTechLevel writes its result back into techLevel, which then indexes
		/// TechTreeLevels zero-based. The lookup relies on that result lying in 0 to 7.
		/// </summary>
		public override List<ResourceType> TechTreeResources(int techLevel) {
			NormalizeTechLevel(techLevel, out techLevel);
			return TechTree[TechTreeLevels[techLevel]];
		}

		/// <summary>
		/// Has 57 entries in brown, then dark red, then red blocks. Repeats weight the choice: each
		/// mountain type appears once, while plain types fill most slots.
		/// </summary>
		private static TileType[] HeightTiles = {
			TileType.BrownPlain, TileType.BrownPlain, TileType.BrownCrater, TileType.BrownPlain, TileType.BrownPlain, TileType.BrownDust,
			TileType.BrownPlain, TileType.BrownHills, TileType.BrownHills, TileType.BrownMountains, TileType.BrownHills, TileType.BrownHills, TileType.BrownPlain,
			TileType.BrownPlain, TileType.BrownCrater, TileType.BrownPlain, TileType.BrownDust, TileType.BrownPlain, TileType.DarkRedPlains, TileType.DarkRedPlains,
			TileType.DarkRedCrater, TileType.DarkRedPlains, TileType.DarkRedPlains, TileType.DarkRedStones, TileType.DarkRedPlains, TileType.DarkRedHills, TileType.DarkRedHills,
			TileType.DarkRedMountains, TileType.DarkRedHills, TileType.DarkRedHills, TileType.DarkRedPlains, TileType.DarkRedPlains, TileType.DarkRedCrater, TileType.DarkRedPlains,
			TileType.DarkRedPlains, TileType.DarkRedStones, TileType.DarkRedPlains, TileType.DarkRedPlains, TileType.RedPlains, TileType.RedPlains, TileType.RedRocks,
			TileType.RedPlains, TileType.RedCrater, TileType.RedPlains, TileType.RedPlains, TileType.RedHills, TileType.RedHills, TileType.RedMountains,
			TileType.RedHills, TileType.RedHills, TileType.RedPlains, TileType.RedPlains, TileType.RedCrater, TileType.RedPlains, TileType.RedPlains,
			TileType.RedRocks, TileType.RedPlains
		};
		/// <summary>
		/// Passed to MapNoise as the table length so the noise result can index HeightTiles.
		/// </summary>
		private int _tilesCount;
		private List<ResourceType> _rawMaterials;
		private List<List<ResourceType>> _craftedLevels;
		private Dictionary<MetropolisQuestsType, List<int>> _questsLevels;
		private List<ResourceType> _startingQuests;
		private List<ResourceType> TechTreeLevels;
		private Dictionary<ResourceType, List<ResourceType>> TechTree;
		private List<ResourceType> _craftedMaterials;
		/// <summary>
		/// RedPlains falls in the plain branch of CreateResource.
		/// </summary>
		public override TileType startTileType {
			get { return TileType.RedPlains; }
		}
		public override List<ResourceType> techTreeTabs {
			get { return TechTreeLevels; }
		}
		/// <summary>
		/// Both this override and GetRandomPlainResource go through resourceValues, so they share
		/// its decks.
		/// </summary>
		public override void CreateResource(Tile tile) {
			resourceValues.CreateResource(tile);
		}
		public override void SetBaseResource(Tile tile, ResourceType type) {
			resourceValues.SetBaseResource(tile, type);
		}
		public override ResourceType GetRandomPlainResource() {
			return resourceValues.RandomPlain();
		}

		public override List<ResourceType> rawMaterials {
			get { return _rawMaterials; }
		}
		public override List<ResourceType> craftedMaterials {
			get { return _craftedMaterials; }
		}
		public override List<List<ResourceType>> craftedLevels {
			get { return _craftedLevels; }
		}
		public override Dictionary<MetropolisQuestsType, List<int>> questsLevels {
			get { return _questsLevels; }
		}
		public override List<ResourceType> startingQuests {
			get { return _startingQuests; }
		}
		/// <summary>
		/// The tile type depends only on what MapNoise returns for seed, row and col. That result
		/// indexes HeightTiles directly, so it must lie in 0 to _tilesCount - 1.
		/// </summary>
		public override TileType RandomAreaTileType(int mapSeed, int row, int col) {
			return HeightTiles[MapNoise.Random(mapSeed, row, col, _tilesCount)];
		}
	}
}
