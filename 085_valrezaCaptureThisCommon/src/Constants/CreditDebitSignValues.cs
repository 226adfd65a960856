namespace valreza.CaptureThis.Common.Constants
{
    /// <summary>
    /// The credit debit sign values.
    /// </summary>
    public static class CreditDebitSignValues
    {
        /// <summary>
        /// credit sign
        /// </summary>
        public const string CreditSign = "H";

        /// <summary>
        /// debit sign
        /// </summary>
        public const string DebitSign = "S";
    }
}
