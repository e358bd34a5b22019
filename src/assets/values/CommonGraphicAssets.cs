/*
 * A scene component that only holds sprite references for other code to read. Unity fills them in
 * by serializing its public fields, and it has no behaviour of its own.
 */
using UnityEngine;

namespace meldenex.assets.values
{
  public class CommonGraphicAssets : MonoBehaviour
  {
    // STYLE IMAGES
    public Sprite spriteTechBlueMetal;
    /// <summary>
    /// Style sprites come in pairs, a normal sprite followed by its Pressed counterpart.
    /// </summary>
    public Sprite spriteTechBlueMetalPressed;
    public Sprite spriteTechDarkBlue;
    public Sprite spriteTechDarkBluePressed;
    public Sprite spriteTechGold;
    public Sprite spriteTechGoldPressed;
    public Sprite spriteTechGreen;
    public Sprite spriteTechGreenPressed;
    public Sprite spriteTechLightGreen;
    public Sprite spriteTechLightGreenPressed;
    public Sprite spriteTechLightBlue;
    public Sprite spriteTechLightBluePressed;
    public Sprite spriteTechLightBrown;
    public Sprite spriteTechLightBrownPressed;
    public Sprite spriteTechLightRed;
    public Sprite spriteTechLightRedPressed;
    public Sprite spriteTechLightYellow;
    public Sprite spriteTechLightYellowPressed;
    public Sprite spriteTechOrange;
    public Sprite spriteTechOrangePressed;
    public Sprite spriteTechRed;
    public Sprite spriteTechRedPressed;
    public Sprite spriteTechAqua;
    public Sprite spriteTechAquaPressed;
    public Sprite spriteTechYellow;
    public Sprite spriteTechYellowPressed;
    /// <summary>
    /// Grey and locked are the only style sprites without a Pressed partner.
    /// </summary>
    public Sprite spriteTechGrey;
    public Sprite spriteTechLocked;
    // CARGO GALLERY SPRITES

    public Sprite spriteCargoItemFactory;
    public Sprite spriteCargoItemCity;
    public Sprite spriteCargoItemUnlock;
    public Sprite spriteCargoItemLaunchPad;
    public Sprite spriteCargoItemExtractor;
    public Sprite spriteUnknown;

    // ICONS
    public Sprite spriteWarningGreen;
    public Sprite spriteWarningYellow;
    public Sprite spriteWarningRed;
    public Sprite spriteOff;

    // TRANSPORTATION
    public Sprite spriteCargo;
    public Sprite spriteFriendship;
    public Sprite spriteTracks;

    /// <summary>
    /// None of the sprites from here to the end has a Pressed variant.
    /// </summary>
    public Sprite spriteGoldCoin;
    public Sprite spriteKey;
    public Sprite spriteTimeCrystal;
    public Sprite spriteCola;
    public Sprite spriteTechPoints;
    public Sprite spritePassenger;
    public Sprite spriteEngineer;
    // TECH TREE
    public Sprite spriteTechTree;
  }
}
