/*
 * Wraps a Windows locale identifier and the CultureInfo built from it, together with a default
 * flag, and renders them for display. Setting Lcid rebuilds the culture, and Name and ToString
 * read from that culture.
 */
using System;
using System.Globalization;

namespace valreza.Learning.Domain.Entities.CI
{
    /// <summary>
    /// Summary for Culture
    /// </summary>
    [Serializable]
    public class Culture
    {
        private int lcid;
        private bool isDefault;
        private CultureInfo cultureInfo;

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            // For LCID 1031 this yields "deu (1031)".
            return Name + " (" + lcid.ToString() + ")";
        }

        public int Lcid
        {
            get
            {
                return lcid;
            }
            set
            {
                lcid = value;
                // Zero clears the culture, so Name falls back to its placeholder text. Any other
                // value goes to the CultureInfo constructor, which throws for an unknown
                // identifier.
                if (value == 0)
                    cultureInfo = null;
                else
                    cultureInfo = new System.Globalization.CultureInfo(lcid);
            }
        }

        public bool IsDefault
        {
            get
            {
                return isDefault;
            }
            set
            {
                isDefault = value;
            }
        }

        public CultureInfo CultureInfo
        {
            get
            {
                return cultureInfo;
            }
            // Assigning the culture directly leaves lcid unchanged, so ToString can show an
            // identifier that does not match Name.
            set
            {
                cultureInfo = value;
            }
        }

        public string Name
        {
            get
            {
                if (cultureInfo == null)
                    return "Undefiniertes Land";
                else
                    return cultureInfo.ThreeLetterISOLanguageName;
            }
        }

    }
}
