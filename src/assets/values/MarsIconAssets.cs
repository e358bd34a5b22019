/*
 * Maps each Mars resource type to its inventory icon through IIconAssets, with one sprite field
 * per icon set in the Unity inspector. ResolveType is the only lookup. It tries one switch, then a
 * second switch for the types the first did not return, and yields null when neither matches. A
 * named group of types, TinnedCopperWire, Wood and others, breaks out of the first switch and so
 * also ends at null. Callers must therefore handle a null sprite.
 */
using UnityEngine;

using meldenex.data;
using ResourceType = meldenex.data.ResourceType;

namespace meldenex.assets.values
{
    /// <summary>
    /// Holds no state besides the icon fields. A field left unassigned makes ResolveType return
    /// null for its type, just as an unlisted type does.
    /// </summary>
    public class MarsIconAssets : MonoBehaviour, IIconAssets
    {
        /// <summary>
        /// The first thirteen fields cover the same resource types that MarsGraphicAssets.GetDrill
        /// has drill sprites for.
        /// </summary>
        public Sprite Dust;
        public Sprite Ice;
        public Sprite Methane;
        public Sprite CarbonDioxide;
        public Sprite CopperOre;
        public Sprite Quartz;
        public Sprite Limestone;
        public Sprite TinOre;
        public Sprite GalenaOre;
        public Sprite Gold;
        public Sprite IronOre;
        public Sprite Lithium;
        public Sprite Sulfur;
        /// <summary>
        /// The remaining fields are returned by the ResolveType case with the same name, Passenger
        /// and Engineer included.
        /// </summary>
        public Sprite Water;
        public Sprite Cyanobacteria;
        public Sprite ChlorineGas;
        public Sprite Chloride;
        public Sprite Hydrogen;
        public Sprite GoldFoil;
        public Sprite CarbonMonoxide;
        public Sprite LeadPlates;
        public Sprite SulfuricAcid;
        public Sprite LithiumPlates;
        public Sprite Methanol;
        public Sprite Biopolymers;
        public Sprite PrintingSand3D;
        public Sprite Dichloromethane;
        public Sprite HydrogenChloride;
        public Sprite Oxygen;
        public Sprite LiSBattery;
        public Sprite CopperPlates;
        public Sprite PrintingInk3D;
        public Sprite LiquidCopper;
        public Sprite Silicone;
        public Sprite CalciumChloride;
        public Sprite IronPlates;
        public Sprite TinPlates;
        public Sprite HydrogenPeroxide;
        public Sprite PrintedCircuitBoard;
        public Sprite PrintedTubes;
        public Sprite LiquidTinCopper;
        public Sprite SteelPlates;
        public Sprite HTPRocketFuel;
        public Sprite PrintedElectronicComponents;
        public Sprite Plating;
        public Sprite RobotCasing;
        public Sprite HTPRocketEngine;
        public Sprite RoboticParts;
        public Sprite PrintedElectronicBoard;
        public Sprite BuildBots;
        public Sprite FreighterCockpit;
        public Sprite SpaceStationComponents;
        public Sprite FreighterUpper;
        public Sprite FreighterLower;
        public Sprite Freighter;
        public Sprite Passenger;
        public Sprite Engineer;

        /// <summary>
        /// The lookup is split into two switches, and each resource type appears in only one of
        /// them. Because of this, moving a case between the switches changes no result. Only the
        /// break group and unlisted types reach the final null.
        /// </summary>
        public Sprite ResolveType(ResourceType type)
        {
            switch (type)
            {
                case ResourceType.Sulfur: return Sulfur;
                case ResourceType.GoldFoil: return GoldFoil;
                case ResourceType.SulfuricAcid: return SulfuricAcid;
                case ResourceType.Silicone: return Silicone;
                case ResourceType.TinPlates: return TinPlates;
                case ResourceType.SteelPlates: return SteelPlates;

                // These types break out without an icon and fall through to the second switch.
                // They match nothing there, so they get null.
                case ResourceType.TinnedCopperWire:
                case ResourceType.Wood:
                case ResourceType.WoodPlanks:
                case ResourceType.Lower:
                case ResourceType.Upper:
                case ResourceType.Rocket:
                case ResourceType.Key:
                case ResourceType.Drill:
                    break;
                case ResourceType.Passenger:

                    return Passenger;
                case ResourceType.Engineer:
                    return Engineer;

                case ResourceType.PrintingInk3D:
                    return PrintingInk3D;
                case ResourceType.PrintingSand3D:
                    return PrintingSand3D;
                case ResourceType.Biopolymers:
                    return Biopolymers;
                case ResourceType.BuildBots:
                    return BuildBots;
                case ResourceType.CarbonDioxide:
                    return CarbonDioxide;
                case ResourceType.CarbonMonoxide:
                    return CarbonMonoxide;
                case ResourceType.ChlorineGas:
                    return ChlorineGas;
                case ResourceType.FreighterCockpit:
                    return FreighterCockpit;
                case ResourceType.Cyanobacteria:
                    return Cyanobacteria;
                case ResourceType.Dichloromethane:
                    return Dichloromethane;
                case ResourceType.Dust:
                    return Dust;
                case ResourceType.Freighter:
                    return Freighter;
                case ResourceType.HTPRocketFuel:
                    return HTPRocketFuel;
                case ResourceType.HTPRocketEngine:
                    return HTPRocketEngine;
                case ResourceType.HydrogenPeroxide:
                    return HydrogenPeroxide;
                case ResourceType.Ice:
                    return Ice;
                case ResourceType.LiquidCopper:
                    return LiquidCopper;
                case ResourceType.LiquidTinCopper:
                    return LiquidTinCopper;
                case ResourceType.LiSBattery:
                    return LiSBattery;
                case ResourceType.Lithium:
                    return Lithium;
                case ResourceType.LithiumPlates:
                    return LithiumPlates;
                case ResourceType.FreighterLower:
                    return FreighterLower;
                case ResourceType.Methane:
                    return Methane;
                case ResourceType.Methanol:
                    return Methanol;
                case ResourceType.Oxygen:
                    return Oxygen;
                case ResourceType.Plating:
                    return Plating;
                case ResourceType.PrintedCircuitBoard:
                    return PrintedCircuitBoard;
                case ResourceType.PrintedElectronicBoard:
                    return PrintedElectronicBoard;
                case ResourceType.PrintedElectronicComponents:
                    return PrintedElectronicComponents;
                case ResourceType.PrintedTubes:
                    return PrintedTubes;
                case ResourceType.RobotCasing:
                    return RobotCasing;
                case ResourceType.RoboticParts:
                    return RoboticParts;
                case ResourceType.SpaceStationComponents:
                    return SpaceStationComponents;
                case ResourceType.FreighterUpper:
                    return FreighterUpper;
            }

            // Holds ores, plates and some intermediates. A type reaches this switch only if the
            // first switch broke out or did not match it.
            switch (type)
            {
                case ResourceType.CopperOre: return CopperOre;
                case ResourceType.Quartz: return Quartz;
                case ResourceType.Limestone: return Limestone;
                case ResourceType.TinOre: return TinOre;
                case ResourceType.GalenaOre: return GalenaOre;
                case ResourceType.Gold: return Gold;
                case ResourceType.IronOre: return IronOre;

                case ResourceType.Water: return Water;
                case ResourceType.Chloride: return Chloride;
                case ResourceType.Hydrogen: return Hydrogen;
                case ResourceType.LeadPlates: return LeadPlates;
                case ResourceType.HydrogenChloride: return HydrogenChloride;
                case ResourceType.CopperPlates: return CopperPlates;
                case ResourceType.CalciumChloride: return CalciumChloride;
                case ResourceType.IronPlates: return IronPlates;

                // Any type missing from both switches, the break group above included, returns
                // null.
                default:
                    return null;
            } 
        }
    }
}
