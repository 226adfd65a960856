namespace valreza.CaptureIntelligence.Services.FormatProvider
{
    /// <summary>
    /// Container for possible format definition that can be used to guess
    /// possible matches of DateTime objects.
    /// </summary>
    public class PossibleDateTimeFormat
    {
        /// <summary>
        /// The current culture, in where the datetime format is valid.
        /// </summary>
        private int lcid;

        /// <summary>
        /// The formatting rule that must be used to parse and create
        /// DateTime compatible strings.
        /// </summary>
        private string formatString;

        /// <summary>
        /// Culture lcid. Required to be able to process the format string.
        /// </summary>
        public int Lcid
        {
            // Plain storage with no validation, so zero and unknown LCIDs are kept as given.
            get
            {
                return lcid;
            }
            set
            {
                lcid = value;
            }
        }

        /// <summary>
        /// The format string used to create and parse the value.
        /// </summary>
        public string FormatString
        {
            // Kept verbatim. Nothing here checks that it is a valid DateTime pattern or that it
            // matches Lcid.
            get
            {
                return formatString;
            }
            set
            {
                formatString = value;
            }
        }
    }
}
