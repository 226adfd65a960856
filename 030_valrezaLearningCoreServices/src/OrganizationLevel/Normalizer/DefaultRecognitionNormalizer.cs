using valreza.Learning.Core.IServices.OrganizationLevel;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using valreza.AF.Common.Extensions;

namespace valreza.Learning.Core.Services.OrganizationLevel.Normalizer
{
    /// <summary>
    /// The main normalizer for comparing text: it spells out umlauts, replaces foreign letters,
    /// turns special characters into spaces, collapses spaces and trims. Equality depends only on
    /// the fixed ID.
    /// </summary>
    public class DefaultRecognitionNormalizer : IRecognitionNormalizer, IEquatable<DefaultRecognitionNormalizer>
    {
        private readonly string specialCharsForRegex;
        private readonly string ID = "{B965089D-65FB-42AA-80D0-928AE0F76900}";

        //Constructor
        public DefaultRecognitionNormalizer()
        {
            //Alle Sonderzeichen zu einem String transformieren, damit man mit RegEx alle Sonderzeichen ausschließt
            specialCharsForRegex = string.Join("", RecognitionNormalizationService.SpecialChars.Select(s => Regex.Escape(s.ToString())));
        }


        /// <summary>
        /// The order matters. "&amp;" and "u." become "und" before special characters are removed,
        /// because the dot and comma they depend on disappear at that step.
        /// </summary>
        public virtual string Normalize(string value)
        {
            //Falls der Wert null bzw. empty ist, return empty
            if (string.IsNullOrEmpty(value))
                return string.Empty;
            else
            {
                //Ist nur ein Space, dann return
                if (value == RecognitionNormalizationService.SPACE)
                    return value;

                //ALLE UMLAUTE WERDEN AUSGESCHRIEBEN (äöü)
                value = value.ReplaceUmlaut();

                //ALLE ß WERDEN DURCH SS ERSETZT
                value = value.Replace("ß", "ss");

                //& WIRD DURCH UND ERSETZT (BZW. AUCH durch u z.B. Wanderer u Sohn)
                value = value.Replace("&", " und ");
                // A "u" followed by a dot or comma and preceded by whitespace means "und", for
                // example "Wanderer u. Sohn" becomes "Wanderer und Sohn".
                value = Regex.Replace(value, "(\\su\\.)|(\\su,)", " und");
                // Without grouping, the alternation means "u." at the start or "u," at the end of
                // the value, not both anchors on both forms.
                value = Regex.Replace(value, "^(u\\.)|(u,)$", "und");

                //ALLE FREMDSPRACHLICHEN ZEICHEN, DIE EBENFALLS KEINE UMLAUTE SIND, D.H. ALLE ZEICHEN DIE NICHT IM ALPHABET SIND, WERDEN DURCH DIE LATEINISCHEN ZEICHEN ERSETZT, Z.B. É=e, Ö=ö, ...
                value = value.ReplaceForeignCharacters();


                //ALLE SONDERZEICHEN WERDEN ENTFERNT
                value = Regex.Replace(value, "[" + specialCharsForRegex + "]", " ");

                //MEHRFACH-LEERZEICHEN WERDEN DURCH EIN LEERZEICHEN ERSETZT
                value = Regex.Replace(value, "\\s+", " ");

                //VV WIRD DURCH W ERSETZT
                value = value.Replace("vv", "w");

                //Leerzeichen am Anfang und Ende des Strings entfernen, falls das Leerzeichen nicht der einzige Inhalt des Strings ist
                if (value != RecognitionNormalizationService.SPACE)
                    value = value.Trim();

                //Return normalized value
                return value;
            }
        }

        public bool Equals(DefaultRecognitionNormalizer other)
        {
            if (other == null)
                return false;
            return this.ID == other.ID;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as DefaultRecognitionNormalizer);
        }

        public override int GetHashCode()
        {
            return this.ID.GetHashCode();
        }
    }
}
