/*
 * Names the four color channels and the hue, saturation and value components; with no explicit
 * numbers R is 0 and Value is 6.
 */
namespace UnityEngine.UI.Extensions.ColorPicker
{
    public enum ColorValues
    {
        R,
        G,
        B,
        A,
        Hue,
        Saturation,
        Value
    }
}
