namespace Garsatix
{
    /// <summary>
    /// Values are persisted or compared numerically, so keep the numbers stable.
    /// </summary>
    public enum IdentificationType
    {
        None = 0,
        ByForwardSearch = 1,
        ByBackwardSearch = 2,
        ByCombination = 3,
        ByVoting = 4,
        ByPrice = 5
    }
}
