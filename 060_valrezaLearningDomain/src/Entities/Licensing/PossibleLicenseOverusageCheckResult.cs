/*
 * Pairs a possible-overusage flag with a message; the constructor sets both, and both stay
 * writable afterward.
 */
namespace valreza.Learning.Domain.Entities.Licensing
{
    public class PossibleLicenseOverusageCheckResult
    {
        public PossibleLicenseOverusageCheckResult(bool possibleOverusageDetected, string message)
        {
            this.PossibleOverusageDetected = possibleOverusageDetected;
            this.Message = message;
        }

        public bool PossibleOverusageDetected
        {
            get;
            set;
        }

        public string Message
        {
            get;
            set;
        }

        public override string ToString()
        {
            // A null message renders as an empty string, so ToString never returns null.
            return this.Message ?? "";
        }
    }
}
