namespace valreza.CaptureThis.Common.Recognition
{
    /// <summary>
    /// Keys of the formal check status value list (field FormalCheckStatus).
    /// </summary>
    public static class FormalCheckStatus
    {
        public const string FORMALCHECK_OK = "FORMALCHECK_OK";
        public const string FORMALCHECK_NOK = "FORMALCHECK_NOK";
    }

    /// <summary>
    /// Values of the bank data check status (field BankDataCheckStatus).
    /// </summary>
    public static class BankDataCheckStatus
    {
        public const string BANKDATA_OK = "BANKDATA_OK";
        public const string BANKDATA_NOK = "BANKDATA_NOK";
    }
}
