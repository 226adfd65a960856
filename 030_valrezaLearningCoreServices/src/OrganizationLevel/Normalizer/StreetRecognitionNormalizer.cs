using valreza.Learning.Core.IServices.OrganizationLevel;
using System;
using System.Text.RegularExpressions;

namespace valreza.Learning.Core.Services.OrganizationLevel.Normalizer
{
    /// <summary>
    /// Brings street spellings to the single form " strasse", removes "und"/"bis" between house
    /// numbers, and splits numbers from letter suffixes. The input is expected in lower case.
    /// </summary>
    public class StreetRecognitionNormalizer : IRecognitionNormalizer, IEquatable<StreetRecognitionNormalizer>
    {
        private readonly string ID = "{53ACCFD3-042A-477A-887F-1CD9C88261E3}";

        //Für alle Straßen muss "Straße" am Ende stehen
        private const string STREET_PLACEHOLDER = "{#{#{#}#}#}";
        /// <summary>
        /// Starts with a space, so every replacement also separates "strasse" from the word before
        /// it; the double spaces this creates are collapsed later.
        /// </summary>
        private const string STREET_STRING = RecognitionNormalizationService.SPACE + "strasse";

        /// <summary>
        /// Null and empty both return empty, and a lone space is returned unchanged.
        /// </summary>
        public string Normalize(string value)
        {
            //Falls der Wert null bzw. empty ist, return empty
            if (string.IsNullOrEmpty(value))
                return string.Empty;
            else
            {
                //Ist nur ein Space, dann return
                if (value == RecognitionNormalizationService.SPACE)
                    return value;

                //REGEX FÜR STRASSE
                value = value.Replace("stralle", STREET_STRING);
                // These patterns run first, so the "strasse" handling below sees them already in
                // their corrected spelling.
                value = value.Replace("stra3e", STREET_STRING);
                // The lookbehind requires a digit before "und", optionally followed by space and a
                // letter, for example "2a und 2b" becomes "2a 2b".
                value = Regex.Replace(value, "(?<=\\d\\s*\\w?)\\sund\\s", " "); //2a und 2b -> 2a 2b
                value = Regex.Replace(value, "(?<=\\d\\s*\\w?)\\sbis\\s", " "); //2a bis 2b -> 2a 2b
                value = Regex.Replace(value, "\\sund$", string.Empty);
                value = Regex.Replace(value, "\\sbis$", string.Empty);

                // Existing "strasse" is masked first, so the "str" rules cannot match inside it
                // and make it longer; the mask is undone two lines later.
                value = value.Replace("strasse", STREET_PLACEHOLDER);
                // A trailing "str", with or without a space before the end of the value, becomes "
                // strasse".
                value = Regex.Replace(value, "str\\s?$", STREET_STRING);
                value = value.Replace("str ", $" strasse ");
                value = value.Replace(STREET_PLACEHOLDER, STREET_STRING);
                value = Regex.Replace(value, "\\s+", " ");


                //die Straßen Hausnummern müssen leerzeichen getrennt sein
                //es gibt die Fallkonstellation, wenn kein Leerzeichen vorhanden ist, dass er die Straße und die Hausnummer zusammenschreibt
                foreach (Match match in Regex.Matches(value, "[0-9][a-z]"))
                    value = value.Replace(match.Value, match.Value[0] + RecognitionNormalizationService.SPACE + match.Value[1]);

                //Leerzeichen am Anfang und Ende des Strings entfernen, falls das Leerzeichen nicht der einzige Inhalt des Strings ist
                if (value != RecognitionNormalizationService.SPACE)
                    value = value.Trim();

                //Return normalized value
                return value;
            }
        }

        public bool Equals(StreetRecognitionNormalizer other)
        {
            if (other == null)
                return false;
            return this.ID == other.ID;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as StreetRecognitionNormalizer);
        }

        public override int GetHashCode()
        {
            return this.ID.GetHashCode();
        }
    }
}
