/*
 * Windows locale identifiers for the supported cultures, with German (1031) as the default.
 */
namespace valreza.CaptureThis.Common
{
    public class LCID_Constants
    {
        /// <summary>
        /// The default refers to DE, so changing DE also changes it.
        /// </summary>
        public const int DefaultLCID = DE;

        public const int DE = 1031;
        public const int AT = 3079;
        public const int NL = 1043;
        public const int NO = 2068;
        public const int FR = 1036;
        public const int EN_US = 1033;
        public const int EN_GB = 2057;
        public const int PL = 1045;
        public const int SK = 1051;
    }
}
