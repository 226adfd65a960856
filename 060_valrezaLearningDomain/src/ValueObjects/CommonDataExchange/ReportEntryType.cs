/*
 * Lists report entry severities. The last five names alias Info or Error, so they compare equal to
 * them and cannot be separate case labels in one switch.
 */
namespace valreza.Learning.Domain.ValueObjects.CommonDataExchange
{
    public enum ReportEntryType
    {
        Unknown,
        Debug,
        Info,
        Warning,
        Error,
        Fatal,
        Information = Info,
        Success = Info,
        Failed = Error,
        Exception = Error,
        OperationError = Error
    }
}
