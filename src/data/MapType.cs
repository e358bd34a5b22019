/*
 * Map types Story, FreePlay and Unlimited with fixed values 0 to 2.
 */
namespace meldenex.data
{
    public enum MapType
    {
        Story = 0,
        FreePlay = 1,
        Unlimited = 2,
    }
}
