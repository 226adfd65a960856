namespace valreza.Learning.Domain.Entities.Lookup
{
    public enum RuleStatus
    {
        /// <summary>
        /// Active and Ready share 0, and Inactive and Deactivated share 1. ToString and parsing
        /// cannot tell the aliases apart.
        /// </summary>
        Undefined = -1,
        Active = 0,
        Ready = 0,
        Inactive = 1,
        Deactivated = 1,
        Error = 2,
        /// <summary>
        /// Active, but an output value is missing from its value list.
        /// </summary>
        ActiveWithoutConnection = 3,
        /// <summary>
        /// Active for the learning of rules only.
        /// </summary>
        ActiveForLearning = 4,
        // used by the lookup rule editors (032)
        Invalid = Error
    }
}
