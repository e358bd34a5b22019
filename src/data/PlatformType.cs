/*
 * Platform kinds; Android is the only member, so it is 0 and the default.
 */
namespace meldenex.data
{
    public enum PlatformType
    {
        Android,
    }
}
