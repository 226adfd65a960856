/*
 * Status values for the bank data check; CountRecognizedValueForStatistic counts BANKDATA_OK as
 * recognized and BANKDATA_NOK as not.
 */
namespace valreza.CaptureThis.Common.Recognition
{
    public class InternalNameBankDataCheckStatusMapper : InternalNameBase
    {
        public const string BANKDATA_NOK = "BANKDATA_NOK";

        public const string BANKDATA_OK = "BANKDATA_OK";
    }
}
