/*
 * Names the outcomes of a solve step; NoConflicts is zero and so the default.
 */
namespace valreza.Learning.Domain.ValueObjects.Lookup
{
    public enum SolveResult
    {
        NoConflicts,
        ConflictPrimary,
        ConflictSecondary,
        ConflictBoth,
        ConflictStatic,
        ErrorUpdateOrInsert
    }
}
