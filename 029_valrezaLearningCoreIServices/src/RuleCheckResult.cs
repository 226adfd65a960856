/*
 * A rule outcome in which Ok and OK are aliases equal to Okay.
 */
namespace valreza.Learning.Core.IServices
{
    public enum RuleCheckResult
    {
        Unknown,
        Okay,
        Failed,
        Ok = Okay,
        OK = Okay
    }
}
