/*
 * Holds the German word for an outgoing invoice and the English word Outgoing as constants.
 */
namespace valreza.CaptureThis.Common.Constants
{
    /// <summary>
    /// The constant values.
    /// </summary>
    public static class ConstantValues
    {
        public const string AusgangsrechnungStr = "Ausgangsrechnung";
        public const string OutgoingStr = "Outgoing";
    }
}
