/*
 * Status values for the formal check; their _OK and _NOK suffixes are what
 * CountRecognizedValueForStatistic tests.
 */
namespace valreza.CaptureThis.Common.Recognition
{
    public class InternalNameFormalCheckStatusMapper : InternalNameBase
    {
        public const string FORMALCHECK_NOK = "FORMALCHECK_NOK";

        public const string FORMALCHECK_OK = "FORMALCHECK_OK";
    }
}
