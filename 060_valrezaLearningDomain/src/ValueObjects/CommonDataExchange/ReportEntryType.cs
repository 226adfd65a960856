namespace valreza.Learning.Domain.ValueObjects.CommonDataExchange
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
