namespace valreza.AF.Common.ProcessStatus
{
    /// <summary>
    /// Kennzeichnet eine Klasse als Fortschrittsmeldung.
    /// Erlaubt es Antworten auf neue Fortschrittswerte entgegenzunehmen.
    /// </summary>
    public interface IHasProcessPercentStatusEvent
    {
        /// <summary>
        /// Raised whenever a new progress value is reported.
        /// </summary>
        event ProcessPercentStatusChangedEventHandler ProcessPercentStatusChanged;
    }
}
