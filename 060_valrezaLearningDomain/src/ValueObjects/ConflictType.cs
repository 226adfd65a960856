namespace valreza.Learning.Domain.ValueObjects
{
    /// <summary>
    /// Represents a Value object which describes the kind of conflict by any 
    /// sql conflict request which was started. 
    /// </summary>
    public enum ConflictType
    {
        /// <summary>
        /// No coflict found.
        /// </summary>
        None = 0,
        /// <summary>
        /// An existing rule has the same conditions, but the same output, so ther is no reason to create a new rule.
        /// </summary>
        Equal = 1, 
        /// <summary>
        /// Conditions equal, but output differ.
        /// </summary>
        OutputDiffers = 2,
        /// <summary>
        /// Condition incomplete. No raiting.
        /// </summary>
        RuleIncomplete = 3,
        /// <summary>
        /// On some field does not match the initialization requirements.
        /// </summary>
        ConditionInitialization = 4
    }
}
