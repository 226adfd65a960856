/*
 * Lists report entry severities; Unknown is zero and so the default value.
 */
namespace valreza.Learning.Domain.ValueObjects.Cleanup
{
    public enum ReportEntryType
    {
        Unknown,
        Debug,
        Info,
        Warning,
        Error,
        Fatal
    }
}
