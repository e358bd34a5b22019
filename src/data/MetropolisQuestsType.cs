/*
 * Four metropolis quest kinds; Starting is 0 and the default, then Normal, OnlyRaw and
 * OnlySecondary.
 */
namespace meldenex.data
{
    public enum MetropolisQuestsType
    {
        Starting,
        Normal,
        OnlyRaw,
        OnlySecondary
    }
}
