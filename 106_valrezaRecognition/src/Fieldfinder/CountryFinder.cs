/*
 * Detects a country prefix at the start of a zip code, removes it from the caller's variable
 * through the ref parameter, and returns the matching two-letter code constant. Prefixes are
 * checked in a fixed order, each followed by a hyphen and matched case-insensitively: D, 0 or O
 * give DE, then FR, GB, NL and PL.
 */
namespace valreza.Recognition.Fieldfinder
{
    using System;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Hilfsklasse um an bestimmte Informationen eines Dokuments zu gelangen
    /// </summary>
    [Serializable]
    class CountryFinder
    {
        internal static string COUNTRY_DE = "DE";
        internal static string COUNTRY_FR = "FR";
        internal static string COUNTRY_GB = "GB";
        internal static string COUNTRY_PL = "PL";
        internal static string COUNTRY_NL = "NL";

        /// <summary>
        /// Extrahiert das Land aus dem Zip
        /// </summary>
        /// <param name="zipCode">Der zip</param>
        public static string ExtractCountryFromZip(ref string zipCode)
        {
            // A null or empty zip code yields null, and the caller's variable stays as it was.
            if (string.IsNullOrEmpty(zipCode))
                return null;

            // The pattern is anchored with ^, so only a leading prefix is removed and only once;
            // for example "o-12345" becomes "12345" and DE is returned.
            if (Regex.IsMatch(zipCode, "^(D|0|O)-", RegexOptions.IgnoreCase))
            {
                zipCode = Regex.Replace(zipCode, "^(D|0|O)-", "", RegexOptions.IgnoreCase);
                return COUNTRY_DE;
            }

            if (Regex.IsMatch(zipCode, "^(FR)-", RegexOptions.IgnoreCase))
            {
                zipCode = Regex.Replace(zipCode, "^(FR)-", "", RegexOptions.IgnoreCase);
                return COUNTRY_FR;
            }
            if (Regex.IsMatch(zipCode, "^(GB)-", RegexOptions.IgnoreCase))
            {
                zipCode = Regex.Replace(zipCode, "^(GB)-", "", RegexOptions.IgnoreCase);
                return COUNTRY_GB;
            }

            if (Regex.IsMatch(zipCode, "^(NL)-", RegexOptions.IgnoreCase))
            {
                zipCode = Regex.Replace(zipCode, "^(NL)-", "", RegexOptions.IgnoreCase);
                return COUNTRY_NL;
            }

            if (Regex.IsMatch(zipCode, "^(PL)-", RegexOptions.IgnoreCase))
            {
                zipCode = Regex.Replace(zipCode, "^(PL)-", "", RegexOptions.IgnoreCase);
                return COUNTRY_PL;
            }

            // No known prefix means null is returned and zipCode is left unchanged, e.g. "12345"
            // or "AT-1010".
            return null;
        }
    }
}
