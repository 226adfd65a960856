using System;

namespace valreza.AF.Common.Parser
{
    public static class CharParser
    {
        #region Methods

        /// <summary>
        /// verwendet den ersten Buchstaben, außer der String fängt mit '\' an und enthält weiteres.
        /// bsp: "\t" wird zu einem Tabulator
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static char Parse(string value)
        {
            // Empty, null and the text "null" all give the '\0' char.
            if (string.IsNullOrEmpty(value)) return new char();
            if (value.ToLower() == "null") return new char();

            if (value.StartsWith("\\"))
            {
                // '\' ist ein Escape Character 
                // der folgende Buchstabe wird als Sonderbuchstabe angesehen

                if (value.Contains("\\t")) return '\t';
                if (value.Contains("\\r")) return '\r';
                if (value.Contains("\\n")) return '\n';
                if (value.Contains("\\0")) return '\0';
            }

            return value[0];
        }

        /// <summary>
        /// konvertiert Sonderbuchstaben in eine lesbare version
        /// </summary>
        /// <param name="charValue"></param>
        /// <returns></returns>
        public static string ParseToString(char charValue)
        {
            // Inverse of Parse for the four supported escapes, so values round-trip.
            if (charValue == '\t') return "\\t";
            if (charValue == '\r') return "\\r";
            if (charValue == '\n') return "\\n";
            if (charValue == '\0') return "\\0";

            return charValue.ToString();
        }

        public static char Parse(object internalValue)
        {
            return Parse(internalValue?.ToString() ?? "");
        }

        #endregion
    }
}
