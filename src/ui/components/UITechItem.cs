/*
 * One node of a tech tree for the ResourceType set on the component. Unlocked picks one of three
 * looks: locked items show only the disabled icon and label, unlocked items without a building get
 * a grey button, and items with a building get a sprite set and label colour chosen by type. The
 * chosen sprites go into the UITapButton's spriteState, image and defaultSprite, so its own state
 * handling keeps them. Clicks forward TechType through itemSelected.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using meldenex.control;
using meldenex.data;
using meldenex.utils;

namespace meldenex.ui.components {
    public class UITechItem : MonoBehaviour {
        /// <summary>
        /// Press callback type, shared with UITechItemTab; it receives TechType.
        /// </summary>
        public delegate void ItemSelected(ResourceType type);

        public ItemSelected itemSelected;

        const string Unknown = "????????";

        public UITapButton ClickArea;
        public GameObject  newIcon;
        public Image       Icon, IconDisabled;
        public TextMeshProUGUI Label, LabelDisabled;

        public ResourceType TechType;

        /// <summary>
        /// Last values passed to Unlocked; Start and SetNew read them, and both stay false until
        /// Unlocked runs.
        /// </summary>
        bool unlock;
        bool hasbuilding;
        /// <summary>
        /// Working copy of the button's SpriteState; being a struct, it takes effect only when
        /// assigned back to ClickArea.
        /// </summary>
        SpriteState spriteState;

        void Start() {
            ClickArea.onClick.AddListener(OnClick);
            // Replays the stored flags, so an item set up before Start keeps its look and one
            // never set up shows as locked.
            Unlocked(unlock,hasbuilding);
        }

        void OnClick() {
            // With no listener assigned the press is ignored.
            if (itemSelected != null) {
                itemSelected.Invoke(TechType);
            }
        }

        public void SetNew(bool newResource) {
            // Reads hasbuilding from the latest Unlocked call, so the order of the two calls
            // matters; an item with a building never shows the marker.
            this.newIcon.SetActive(newResource && !hasbuilding);
        }
        
        /// <summary>
        /// Neither flag gives the locked look, unlock alone gives the grey button, and hasbuilding,
        /// with or without unlock, gives a coloured set chosen by type; calling it again switches
        /// looks.
        /// </summary>
        public void Unlocked(bool unlock, bool hasbuilding) {
            this.unlock = unlock;
            this.hasbuilding = hasbuilding;
            
            // Starts from the button's current sprite, so a type with a building but no matching
            // case keeps the sprite it already had.
            var sprite = ClickArea.image.sprite;

            // Exactly one of the button and the disabled label is active.
            ClickArea.gameObject.SetActive(unlock || hasbuilding);
            LabelDisabled.gameObject.SetActive(!(unlock || hasbuilding));

            if (unlock || hasbuilding) {
                Icon.sprite = GameControl.game.values.resourceIcons.ResolveType(TechType);
                Label.text = TypeUtil.GetTypeString(TechType.ToString());

                // White unless a case below switches it to black.
                Color labelColor = Color.white;

                // Copying the current state means a type without a matching case also keeps its
                // existing pressed and disabled sprites.
                spriteState = ClickArea.spriteState;
                
                // Each case picks a normal sprite and one pressed sprite that also serves as the
                // disabled sprite; the yellow, light brown, light yellow, aqua and gold sets get a
                // black label, all others white. For example Sulfur takes the yellow set with
                // black text, and Coal the blue metal set with white text.
                if (hasbuilding) {
                    switch (TechType) {
                        case ResourceType.CrudeOil:
                        case ResourceType.Kerosine:
                        case ResourceType.LeadAcidBattery:
                        case ResourceType.R1RocketFuel:
                        case ResourceType.SteelPlates:
                        case ResourceType.HTPRocketFuel:
                        case ResourceType.Plating:
                        case ResourceType.RobotCasing:
                            sprite = GameControl.game.values.commonGraphicAssets.spriteTechRed;
                            spriteState.pressedSprite = GameControl.game.values.commonGraphicAssets.spriteTechRedPressed;
                            spriteState.disabledSprite = GameControl.game.values.commonGraphicAssets.spriteTechRedPressed;
                            break;
                        case ResourceType.SulfuricAcid:
                        case ResourceType.Sulfur:
                            sprite = GameControl.game.values.commonGraphicAssets.spriteTechYellow;
                            spriteState.pressedSprite = GameControl.game.values.commonGraphicAssets.spriteTechYellowPressed;
                            spriteState.disabledSprite = GameControl.game.values.commonGraphicAssets.spriteTechYellowPressed;
                            labelColor = Color.black;
                            break;
                        case ResourceType.Quartz:
                        case ResourceType.Silicone:
                        case ResourceType.PrintedTubes:
                            sprite = GameControl.game.values.commonGraphicAssets.spriteTechLightBrown;
                            spriteState.pressedSprite = GameControl.game.values.commonGraphicAssets.spriteTechLightBrownPressed;
                            spriteState.disabledSprite = GameControl.game.values.commonGraphicAssets.spriteTechLightBrownPressed;
                            labelColor = Color.black;
                            break;
                        case ResourceType.BasicCircuitBoard:
                        case ResourceType.BasicElectronicBoard:
                        case ResourceType.BasicElectronicComponents:
                        case ResourceType.CircuitBoard:
                        case ResourceType.ElectronicCircuitBoard:
                        case ResourceType.PrintedCircuitBoard:
                        case ResourceType.PrintedElectronicComponents:
                        case ResourceType.RoboticParts:
                            sprite = GameControl.game.values.commonGraphicAssets.spriteTechLightRed;
                            spriteState.pressedSprite = GameControl.game.values.commonGraphicAssets.spriteTechLightRedPressed;
                            spriteState.disabledSprite = GameControl.game.values.commonGraphicAssets.spriteTechLightRedPressed;
                            break;
                        case ResourceType.Coal:
                        case ResourceType.GalenaOre:
                        case ResourceType.IronOre:
                        case ResourceType.Carbon:
                        case ResourceType.IronChloride:
                        case ResourceType.IronPlates:
                        case ResourceType.LeadPlates:
                            sprite = GameControl.game.values.commonGraphicAssets.spriteTechBlueMetal;
                            spriteState.pressedSprite = GameControl.game.values.commonGraphicAssets.spriteTechBlueMetalPressed;
                            spriteState.disabledSprite = GameControl.game.values.commonGraphicAssets.spriteTechBlueMetalPressed;
                            break;
                        case ResourceType.Limestone:
                        case ResourceType.CalciumChloride:
                            sprite = GameControl.game.values.commonGraphicAssets.spriteTechLightYellow;
                            spriteState.pressedSprite = GameControl.game.values.commonGraphicAssets.spriteTechLightYellowPressed;
                            spriteState.disabledSprite = GameControl.game.values.commonGraphicAssets.spriteTechLightYellowPressed;
                            labelColor = Color.black;
                            break;
                        case ResourceType.TinOre:
                        case ResourceType.CircuitPanels:
                        case ResourceType.TinnedCopperWire:
                        case ResourceType.TinPlates:
                        case ResourceType.LiquidTinCopper:
                            sprite = GameControl.game.values.commonGraphicAssets.spriteTechAqua;
                            spriteState.pressedSprite = GameControl.game.values.commonGraphicAssets.spriteTechAquaPressed;
                            spriteState.disabledSprite = GameControl.game.values.commonGraphicAssets.spriteTechAquaPressed;
                            labelColor = Color.black;
                            break;
                        case ResourceType.Water:
                        case ResourceType.Chloride:
                        case ResourceType.Hydrogen:
                        case ResourceType.HydrogenChloride:
                        case ResourceType.HydrogenPeroxide:
                        case ResourceType.Ice:
                            sprite = GameControl.game.values.commonGraphicAssets.spriteTechLightBlue;
                            spriteState.pressedSprite = GameControl.game.values.commonGraphicAssets.spriteTechLightBluePressed;
                            spriteState.disabledSprite = GameControl.game.values.commonGraphicAssets.spriteTechLightBluePressed;
                            break;
                        case ResourceType.Gold:
                        case ResourceType.GoldFoil:
                            sprite = GameControl.game.values.commonGraphicAssets.spriteTechGold;
                            spriteState.pressedSprite = GameControl.game.values.commonGraphicAssets.spriteTechGoldPressed;
                            spriteState.disabledSprite = GameControl.game.values.commonGraphicAssets.spriteTechGoldPressed;
                            labelColor = Color.black;
                            break;
                        case ResourceType.Cockpit:
                        case ResourceType.F1RocketEngine:
                        case ResourceType.ColonistPod:
                        case ResourceType.RocketHydrogenTank:
                        case ResourceType.BuildBots:
                        case ResourceType.FreighterCockpit:
                        case ResourceType.HTPRocketEngine:
                        case ResourceType.SpaceStationComponents:
                            sprite = GameControl.game.values.commonGraphicAssets.spriteTechDarkBlue;
                            spriteState.pressedSprite = GameControl.game.values.commonGraphicAssets.spriteTechDarkBluePressed;
                            spriteState.disabledSprite = GameControl.game.values.commonGraphicAssets.spriteTechDarkBluePressed;
                            break;
                        case ResourceType.CopperOre:
                        case ResourceType.CopperPlates:
                        case ResourceType.CopperWire:
                        case ResourceType.PrintingInk3D:
                        case ResourceType.PrintingSand3D:
                        case ResourceType.Dust:
                        case ResourceType.LiquidCopper:
                            sprite = GameControl.game.values.commonGraphicAssets.spriteTechOrange;
                            spriteState.pressedSprite = GameControl.game.values.commonGraphicAssets.spriteTechOrangePressed;
                            spriteState.disabledSprite = GameControl.game.values.commonGraphicAssets.spriteTechOrangePressed;
                            break;
                        case ResourceType.RawWood:
                        case ResourceType.Wood:
                        case ResourceType.WoodPlanks:
                        case ResourceType.LiSBattery:
                        case ResourceType.Lithium:
                        case ResourceType.LithiumPlates:
                            sprite = GameControl.game.values.commonGraphicAssets.spriteTechGreen;
                            spriteState.pressedSprite = GameControl.game.values.commonGraphicAssets.spriteTechGreenPressed;
                            spriteState.disabledSprite = GameControl.game.values.commonGraphicAssets.spriteTechGreenPressed;
                            break;
                        case ResourceType.Biopolymers:
                        case ResourceType.ChlorineGas:
                        case ResourceType.Cyanobacteria:
                        case ResourceType.Dichloromethane:
                        case ResourceType.Methane:
                        case ResourceType.Oxygen:
                            sprite = GameControl.game.values.commonGraphicAssets.spriteTechLightGreen;
                            spriteState.pressedSprite = GameControl.game.values.commonGraphicAssets.spriteTechLightGreenPressed;
                            spriteState.disabledSprite = GameControl.game.values.commonGraphicAssets.spriteTechLightGreenPressed;
                            break;
                        // These three types reuse the red set of the first group.
                        case ResourceType.Lower:
                        case ResourceType.Upper:
                        case ResourceType.Rocket:
                            sprite = GameControl.game.values.commonGraphicAssets.spriteTechRed;
                            spriteState.pressedSprite = GameControl.game.values.commonGraphicAssets.spriteTechRedPressed;
                            spriteState.disabledSprite = GameControl.game.values.commonGraphicAssets.spriteTechRedPressed;
                            break;
                    }
                } else {
                    // Unlocked without a building: the grey sprite fills all three slots, so a
                    // press does not change the sprite, and the label stays white.
                    sprite = GameControl.game.values.commonGraphicAssets.spriteTechGrey;
                    spriteState.pressedSprite = GameControl.game.values.commonGraphicAssets.spriteTechGrey;
                    spriteState.disabledSprite = GameControl.game.values.commonGraphicAssets.spriteTechGrey;
                }

                Label.color = labelColor;
                ClickArea.spriteState = spriteState;
                ClickArea.image.sprite = sprite;
                // defaultSprite must change too, since UITapButton.SetNormal puts it back on the
                // image and would otherwise restore the sprite captured in its Awake.
                ClickArea.defaultSprite = sprite;
                // Sizes the button to the new sprite, as UITapButton does on each state change.
                ClickArea.targetGraphic.SetNativeSize();
            } else {
                // Locked items fill only the disabled icon and label; Icon and Label keep their
                // previous contents.
                IconDisabled.sprite = GameControl.game.values.resourceIcons.ResolveType(TechType);
                LabelDisabled.text = TypeUtil.GetTypeString(TechType.ToString());
            }
        }
    }
}
