namespace valreza.Learning.Domain.Entities.Profiles
{
    /// <summary>
    /// How the fields of a document validation rule are joined: all must pass, or one suffices.
    /// </summary>
    public enum LogicalOperator
    {
        And,
        Or
    }
}
