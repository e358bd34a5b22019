/*
 * Supplies the Mars map's sprites through IGraphicAssets, turning enum values and small integers
 * into sprites assigned in the Unity inspector. Each lookup is a plain switch with a fallback.
 * Terrain tiles fall back to a red plains tile, drills return null for unknown resources, and
 * zeppelins and trains fall back to one fixed orientation. SetTile leaves both renderers alone for
 * building types it does not list. The class holds no state besides these references, so the
 * lookups can be called in any order.
 */
using System;
using UnityEngine;
using meldenex.data;
using TileType = meldenex.data.TileType;
using BuildingType = meldenex.data.BuildingType;

namespace meldenex.assets.values
{
    public class MarsGraphicAssets : MonoBehaviour, IGraphicAssets
    {
        public Sprite WelcomeBG;
        public Sprite ResetPanelBG;
        public Sprite TaskButton;

        public Sprite ExtractorBG;
        public Sprite FactoryBG;
        public Sprite TrainStationBG;
        public Sprite CityBackBG;
        public Sprite CityFrontBG;
        public Sprite FabricatorBG;
        public Sprite FabricatorBackBG;
        public Sprite LaunchPadBG;
        public Sprite WarehouseBG;
        /// <summary>
        /// Train sprites: GetTrain uses the EW and NS pair for straight runs, and GetTrainMid uses
        /// the two diagonal ones.
        /// </summary>
        public Sprite spriteTrainEW;
        public Sprite spriteTrainNS;
        public Sprite spriteTrainSWNE;
        public Sprite spriteTrainSENW;
        /// <summary>
        /// GetZeppelin indexes these 0 to 3 in this order, and any other index yields the SW
        /// sprite.
        /// </summary>
        public Sprite ZeppelinNE;
        public Sprite ZeppelinSE;
        public Sprite ZeppelinNW;
        public Sprite ZeppelinSW;
        /// <summary>
        /// Building overlays that SetTile places on the building renderer.
        /// </summary>
        public Sprite spriteFactory;
        public Sprite spriteExtractor;
        public Sprite spriteStation;
        public Sprite spriteTracks;

        public Sprite spriteMetropolis;
        public Sprite spriteLaunchPad;
        public Sprite spriteFabricator;
        public Sprite spriteWarehouse;

        /// <summary>
        /// SetTile picks one of these by cityLevel. Level 10 also covers every level outside 1..9.
        /// </summary>
        public Sprite spriteTileMetropolisLevel1;
        public Sprite spriteTileMetropolisLevel2;
        public Sprite spriteTileMetropolisLevel3;
        public Sprite spriteTileMetropolisLevel4;
        public Sprite spriteTileMetropolisLevel5;
        public Sprite spriteTileMetropolisLevel6;
        public Sprite spriteTileMetropolisLevel7;
        public Sprite spriteTileMetropolisLevel8;
        public Sprite spriteTileMetropolisLevel9;
        public Sprite spriteTileMetropolisLevel10;

        /// <summary>
        /// GetCloud picks one of these two at random.
        /// </summary>
        public Sprite spriteTileCloud1;
        public Sprite spriteTileCloud2;
        /// <summary>
        /// Base tile that SetTile puts under every building type it handles.
        /// </summary>
        public Sprite spriteTileBuilding;

        /// <summary>
        /// Terrain tiles come in pairs. GetSprite takes the 1 variant when var is 1 and the 2
        /// variant for any other value.
        /// </summary>
        public Sprite spriteTileBrownCrater1;
        public Sprite spriteTileBrownCrater2;
        public Sprite spriteTileBrownDust1;
        public Sprite spriteTileBrownDust2;
        public Sprite spriteTileBrownHills1;
        public Sprite spriteTileBrownHills2;
        public Sprite spriteTileBrownMountains1;
        public Sprite spriteTileBrownMountains2;
        public Sprite spriteTileBrownPlain1;
        public Sprite spriteTileBrownPlain2;

        public Sprite spriteTileDarkRedCrater1;
        public Sprite spriteTileDarkRedCrater2;
        public Sprite spriteTileDarkRedHills1;
        public Sprite spriteTileDarkRedHills2;
        public Sprite spriteTileDarkRedMountains1;
        public Sprite spriteTileDarkRedMountains2;
        public Sprite spriteTileDarkRedPlains1;
        public Sprite spriteTileDarkRedPlains2;
        public Sprite spriteTileDarkRedStones1;
        public Sprite spriteTileDarkRedStones2;

        public Sprite spriteTileRedCrater1;
        public Sprite spriteTileRedCrater2;
        public Sprite spriteTileRedHills1;
        public Sprite spriteTileRedHills2;
        public Sprite spriteTileRedMountains1;
        public Sprite spriteTileRedMountains2;
        public Sprite spriteTileRedPlains1;
        public Sprite spriteTileRedPlains2;
        public Sprite spriteTileRedRocks1;
        public Sprite spriteTileRedRocks2;

        /// <summary>
        /// GetDrill returns these for the matching resource type, and null for any type without a
        /// sprite here.
        /// </summary>
        public Sprite spriteDrillCopper;
        public Sprite spriteDrillLimestone;
        public Sprite spriteDrillTinOre;
        public Sprite spriteDrillSulfur;
        public Sprite spriteDrillIronOre;
        public Sprite spriteDrillQuartz;
        public Sprite spriteDrillGalenaOre;
        public Sprite spriteDrillGold;
        public Sprite spriteDrillDust;
        public Sprite spriteDrillIce;
        public Sprite spriteDrillCarbonDioxide;
        public Sprite spriteDrillLithium;
        public Sprite spriteDrillMethane;

        /// <summary>
        /// var is ignored. UnityEngine.Random.value lies in 0..1, so each cloud is picked about
        /// half the time and repeated calls can differ.
        /// </summary>
        public Sprite GetCloud(int var = 1)
        {
            return UnityEngine.Random.value < 0.5f ? spriteTileCloud1 : spriteTileCloud2;
        }

        /// <summary>
        /// direction is a 0..3 index: 0 is NE, 1 is SE, 2 is NW and 3 is SW. Negative or larger
        /// values also reach SW through the default label.
        /// </summary>
        public Sprite GetZeppelin(int direction)
        {
            switch (direction)
            {
                case 0:
                    return ZeppelinNE;
                case 1:
                    return ZeppelinSE;
                case 2:
                    return ZeppelinNW;
                case 3:
                default:
                    return ZeppelinSW;
            }
        }

        /// <summary>
        /// Only E and W give the horizontal sprite; every other direction, diagonals included, gets
        /// the NS sprite.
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
        /// NE and SW share one diagonal sprite, and every other direction value gets the SENW
        /// sprite.
        /// </summary>
        public Sprite GetTrainMid(Direction dir)
        {
            if (dir == Direction.NE || dir == Direction.SW)
            {
                return spriteTrainSWNE;
            }

            return spriteTrainSENW;
        }

        /// <summary>
        /// Split into two switches. A type that matches neither returns null, so callers must
        /// handle resources that have no drill sprite.
        /// </summary>
        public Sprite GetDrill(ResourceType type)
        {
            switch (type)
            {
                case ResourceType.Lithium:
                    return spriteDrillLithium;
                case ResourceType.Methane:
                    return spriteDrillMethane;
                case ResourceType.CopperOre:
                    return spriteDrillCopper;
                case ResourceType.GalenaOre:
                    return spriteDrillGalenaOre;
                case ResourceType.Gold:
                    return spriteDrillGold;
                case ResourceType.IronOre:
                    return spriteDrillIronOre;
                case ResourceType.Quartz:
                    return spriteDrillQuartz;
                case ResourceType.Limestone:
                    return spriteDrillLimestone;
                case ResourceType.TinOre:
                    return spriteDrillTinOre;
            }

            // Reached only by types the first switch did not return for; its default gives null.
            switch (type)
            {
                case ResourceType.Sulfur:
                    return spriteDrillSulfur;
                case ResourceType.Dust:
                    return spriteDrillDust;
                case ResourceType.Ice:
                    return spriteDrillIce;
                case ResourceType.CarbonDioxide:
                    return spriteDrillCarbonDioxide;
                default:
                    return null;
            }

        }

        /// <summary>
        /// Any tile type not listed, including DesertPlain, the MapValues default, falls back to
        /// the first red plains sprite. For example, BrownHills with var 2 gives
        /// spriteTileBrownHills2, and var 0 gives the same sprite because only 1 selects the first
        /// variant.
        /// </summary>
        public Sprite GetSprite(TileType type, int var = 1)
        {
            switch (type)
            {
                case TileType.BrownCrater:
                    return var == 1 ? spriteTileBrownCrater1 : spriteTileBrownCrater2;
                case TileType.BrownDust:
                    return var == 1 ? spriteTileBrownDust1 : spriteTileBrownDust2;
                case TileType.BrownHills:
                    return var == 1 ? spriteTileBrownHills1 : spriteTileBrownHills2;
                case TileType.BrownMountains:
                    return var == 1 ? spriteTileBrownMountains1 : spriteTileBrownMountains2;
                case TileType.BrownPlain:
                    return var == 1 ? spriteTileBrownPlain1 : spriteTileBrownPlain2;

                case TileType.DarkRedCrater:
                    return var == 1 ? spriteTileDarkRedCrater1 : spriteTileDarkRedCrater2;
                case TileType.DarkRedHills:
                    return var == 1 ? spriteTileDarkRedHills1 : spriteTileDarkRedHills2;
                case TileType.DarkRedMountains:
                    return var == 1 ? spriteTileDarkRedMountains1 : spriteTileDarkRedMountains2;
                case TileType.DarkRedPlains:
                    return var == 1 ? spriteTileDarkRedPlains1 : spriteTileDarkRedPlains2;
                case TileType.DarkRedStones:
                    return var == 1 ? spriteTileDarkRedStones1 : spriteTileDarkRedStones2;

                case TileType.RedCrater:
                    return var == 1 ? spriteTileRedCrater1 : spriteTileRedCrater2;
                case TileType.RedHills:
                    return var == 1 ? spriteTileRedHills1 : spriteTileRedHills2;
                case TileType.RedMountains:
                    return var == 1 ? spriteTileRedMountains1 : spriteTileRedMountains2;
                case TileType.RedPlains:
                    return var == 1 ? spriteTileRedPlains1 : spriteTileRedPlains2;
                case TileType.RedRocks:
                    return var == 1 ? spriteTileRedRocks1 : spriteTileRedRocks2;
            }
            return spriteTileRedPlains1;
        }

        /// <summary>
        /// Sets both the overlay sprite and the base tile for one building. Types not in the switch
        /// leave both renderers unchanged, and cityLevel matters only for Metropolis.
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
                    // Levels 1 to 9 map one to one. Level 10 and every other value, including the
                    // default 0 and negatives, use the level 10 sprite.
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
                    // After the level switch, Metropolis gets the same base tile as the other
                    // buildings.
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
}
