namespace meldenex.data
{
    /// <summary>
    /// Special effects a tech unlock can grant.
    /// </summary>
    public enum TechSpecialType
    {
        Boost,
        Gold,
        Key,
        Colonists
    }
}
