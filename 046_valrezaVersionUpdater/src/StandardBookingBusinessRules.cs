/*
 * An obsolete alias that adds nothing to StandardBookingSettings.
 */
namespace valreza.VersionUpdater
{
    [System.Obsolete("use StandardBookingSettings")]
    class StandardBookingBusinessRules : StandardBookingSettings
    {
    }
}
