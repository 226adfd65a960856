/*
 * Cleans master-data strings before import. NormalizeText collapses whitespace and blanks out
 * quotes and line breaks. NormalizeZipCode left-pads short zip codes with zeros when the profile
 * setting asks for it. Both methods return null or empty input unchanged.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Domain.Entities.Profiles;
using System.Text.RegularExpressions;

namespace valreza.ImportExport.Import
{
    public static class MasterdataTextNormalizer
    {
        public static string NormalizeText(string originalText, bool trimSpecialChars = true)
        {
            if (string.IsNullOrEmpty(originalText))
                return originalText;

            var normalizedText =
                Regex.Replace(originalText, @"\s+", " ", RegexOptions.Multiline);
            // Quotes become spaces only after whitespace was collapsed, so a "b" c ends as a  b
            // c, with the double spaces kept.
            normalizedText = normalizedText.Replace(@"""", " ")
                .Replace("\'", " ").Replace("\t", " ")
                .Replace("\n", " ").Replace("\r", " ").Trim();

            if (trimSpecialChars)
                normalizedText = normalizedText.TrimSpecialChars();

            // The check is case-sensitive and runs after trimming, so only the exact text NULL
            // becomes empty.
            if (normalizedText == "NULL")   // Kann vom TM-Converter kommen, NULL soll zu Empty werden (UPA-5768)
                return string.Empty;

            return normalizedText;
        }

        public static string NormalizeZipCode(string zipcode, Profile profile)
        {
            if (!string.IsNullOrEmpty(zipcode) && zipcode.Length < 5)   // see OcrLetterProcessor.PatternManager.LetterPattern.NormalizeZipCode
            {
                var normalizeToGermanLength =
                    profile.GetCustomSettingValue(ProfileCustomSettingConstants.MasterData_UseGermanFormating_For_Zipcode, false);
                // Example: 123 becomes 00123; with the setting off, or at length 5 or more, the
                // value is returned as given.
                if (normalizeToGermanLength)
                    while (zipcode.Length < 5) // see OcrLetterProcessor.PatternManager.LetterPattern.NormalizeZipCode
                        zipcode = zipcode.Insert(0, "0");
            }
            return zipcode;
        }
    }
}
