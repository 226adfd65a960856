/*
 * Shortens written-out German and European company legal forms in a recognition value to their
 * usual abbreviations. It uses a fixed series of case-sensitive string replacements. Compound
 * forms come before the plain forms they contain, because each replacement sees the result of the
 * previous one. Null and empty input give an empty string, a lone space is returned as is, and all
 * instances are equal through one shared identifier.
 */
using valreza.Learning.Core.IServices.OrganizationLevel;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace valreza.Learning.Core.Services.OrganizationLevel.Normalizer
{
    public class CompanyFormNormalizer : IRecognitionNormalizer, IEquatable<CompanyFormNormalizer>
    {
        private readonly string specialCharsForRegex;
        private readonly string ID = "{E7A1F528-8739-46A3-808A-6EC4CFE5053D}";

        public CompanyFormNormalizer()
        {
            //Alle Sonderzeichen zu einem String transformieren, damit man mit RegEx alle Sonderzeichen ausschließt
            specialCharsForRegex = string.Join("", RecognitionNormalizationService.SpecialChars.Select(s => Regex.Escape(s.ToString())));
        }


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

                //Firmenformen abkürzen
                //Finde ausgeschriebene Firmenformen im Wert, wenn ja, wird der entsprechende Wert im Satz abgekürzt
                value = value.Replace("Anstalt des öffentlichen Rechts", "AdöR");
                // Runs before the shorter "Kommanditgesellschaft" variant and before plain
                // "Aktiengesellschaft". In the reverse order, the text would first become "AG &
                // Compagnie Kommanditgesellschaft auf Aktien" and never reach "AG & Co. KGaA".
                value = value.Replace("Aktiengesellschaft & Compagnie Kommanditgesellschaft auf Aktien", "AG & Co. KGaA");
                value = value.Replace("Aktiengesellschaft & Compagnie Kommanditgesellschaft", "AG & Co. KG ");
                value = value.Replace("Gemeinnützige Aktiengesellschaft", "gAG");
                value = value.Replace("REIT-Aktiengesellschaft", "G-REIT");
                // The match is case-sensitive, so it leaves "Investmentaktiengesellschaft" alone;
                // that form's lowercase "aktiengesellschaft" is handled by the InvAG entry below.
                value = value.Replace("Aktiengesellschaft", "AG");
                value = value.Replace("Eingetragener Kaufmann", "e. Kfm.");
                value = value.Replace("Eingetragener Kaufm.", "e. Kfm.");
                value = value.Replace("Eingetragene Kauffrau", "e. Kffr.");
                value = value.Replace("Eingetragene Kauff.", "e. Kffr.");
                value = value.Replace("Eingetragener Verein", "e. V");
                value = value.Replace("Eingetragene Genossenschaft", "eG");
                value = value.Replace("Gesellschaft bürgerlichen Rechts", "GbR");
                value = value.Replace("Gemeinnützige Gesellschaft mit beschränkter Haftung", "gGmbH");
                // The three GmbH compounds, like the gemeinnützige GmbH entry above them, must
                // stay above the plain GmbH entry, which is contained in each of them.
                value = value.Replace("Gesellschaft mit beschränkter Haftung & Compagnie Kommanditgesellschaft auf Aktien", "GmbH & Co. KGaA");
                value = value.Replace("Gesellschaft mit beschränkter Haftung & Compagnie Kommanditgesellschaft", "GmbH & Co. KG");
                value = value.Replace("Gesellschaft mit beschränkter Haftung & Compagnie offene Handelsgesellschaft", "GmbH & Co. OHG");
                value = value.Replace("Gesellschaft mit beschränkter Haftung", "GmbH");
                value = value.Replace("in Gründung", "i. G.");
                value = value.Replace("Investmentaktiengesellschaft", "InvAG");
                value = value.Replace("Körperschaft des öffentlichen Rechts", "KdöR");
                // Must come before plain "Kommanditgesellschaft", otherwise "Kommanditgesellschaft
                // auf Aktien" would end up as "KG auf Aktien".
                value = value.Replace("Kommanditgesellschaft auf Aktien", "KGaA");
                value = value.Replace("Kommanditgesellschaft", "KG");
                value = value.Replace("Offene Handelsgesellschaft", "OHG");
                value = value.Replace("Partnerschaftsgesellschaft", "PartG");
                value = value.Replace("Europäische wirtschaftliche Interessenvereinigung", "EWIV");
                value = value.Replace("Europäische Genossenschaft", "SCE");
                value = value.Replace("Europäische Gesellschaft", "SE");
                value = value.Replace("Unternehmensgesellschaft & Compagnie Kommanditgesellschaft", "UG & Co. KG");
                value = value.Replace("Unternehmensgesellschaft & Compagnie KG", "UG & Co. KG");
                value = value.Replace("Unternehmensgesellschaft", "UG");
                value = value.Replace("Versicherungsverein auf Gegenseitigkeit", "VVaG");


                //Return normalized value
                return value;
            }
        }

        /// <summary>
        /// Equal to any non-null instance of this class, since ID is the same constant for all of
        /// them.
        /// </summary>
        public bool Equals(CompanyFormNormalizer other)
        {
            if (other == null)
                return false;
            return this.ID == other.ID;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as CompanyFormNormalizer);
        }

        public override int GetHashCode()
        {
            return this.ID.GetHashCode();
        }
    }
}
