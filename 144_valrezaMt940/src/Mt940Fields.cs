namespace valreza.Mt940
{
    /// <summary>
    /// Field tags that open a line; AddBlock tests them with StartsWith in switch order.
    /// </summary>
    public class Mt940Fields
    {
        /// <summary>
        /// Transaction reference number
        /// </summary>
        public const string TransactionReference = ":20:";
        /// <summary>
        /// Related reference
        /// Customer fields
        /// </summary>
        public const string ReferenceNumber = ":21:";
        /// <summary>
        /// Account identification
        /// </summary>
        public const string AccountNumber = ":25:";
        /// <summary>
        /// Statement number/sequence number
        /// </summary>
        public const string StatementNumber = ":28:";
        /// <summary>
        /// Statement number/sequence number
        /// </summary>
        public const string StatementNumber2 = ":28C:";
        /// <summary>
        /// Opening balance
        /// </summary>
        public const string OpeningBalance = ":60F:";
        /// <summary>
        /// Opening balance
        /// </summary>
        public const string InterimBalance60 = ":60M:";
        /// <summary>
        /// Transaction Details
        /// </summary>
        public const string TransactionDetails = ":61:";
        /// <summary>
        /// Information to account owner
        /// </summary>
        public const string IntendedUse = ":86:";
        /// <summary>
        /// Closing balance
        /// </summary>
        public const string ClosingBalance = ":62F:";
        /// <summary>
        /// Interim balance
        /// </summary>
        public const string InterimBalance62 = ":62M:";

    }
}
