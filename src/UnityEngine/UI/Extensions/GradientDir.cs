/*
 * Four gradient directions, vertical, horizontal and two diagonals; Vertical is 0 and so the
 * default value.
 */
namespace UnityEngine.UI.Extensions
{
    public enum GradientDir
    {
        Vertical,
        Horizontal,
        DiagonalLeftToRight,
        DiagonalRightToLeft
    }
}
