namespace valreza.Learning.Core.Services.Booking
{
    /// <summary>
    /// Log entry types of the booking; the names are the log types that are written (see LogStates).
    /// </summary>
    public enum SeverityCode
    {
        Info,
        Success,
        Warning,
        Error
    }
}
