/*
 * Four shop pages, Boosters at 0 through Cola at 3, with Boosters as the default.
 */
namespace meldenex.ui
{
    public enum ShopPage
    {
        Boosters,
        Packs,
        Coins,
        Cola
    }
}
