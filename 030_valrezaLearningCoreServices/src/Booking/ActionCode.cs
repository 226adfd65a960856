namespace valreza.Learning.Core.Services.Booking
{
    /// <summary>
    /// Document issue classes that the booking writes with its log entries (see DocumentIssueClass).
    /// </summary>
    public enum ActionCode
    {
        /// <summary>
        /// Booking table: the amounts do not add up.
        /// </summary>
        BUT
    }
}
