/*
 * Two gradient modes, Global and Local, with Global as the zero default.
 */
namespace UnityEngine.UI.Extensions
{
    public enum GradientMode
    {
        Global,
        Local
    }
}
