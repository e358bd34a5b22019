/*
 * Two navigation modes, Auto and Manual; Auto is 0 and thus the default value.
 */
namespace UnityEngine.UI.Extensions
{
    public enum NavigationMode
    {
        Auto,
        Manual
    }
}
