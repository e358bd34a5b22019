/*
 * Four card effect kinds, Production to Storage, numbered by position 0 to 3.
 */
namespace meldenex.data
{
    public enum CardEffectType
    {
        Production,
        SellPrice,
        Deposits,
        Storage,
        
    }
}
