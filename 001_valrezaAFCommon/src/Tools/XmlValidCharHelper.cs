using System.Xml;

namespace valreza.AF.Common.Tools
{
    public static class XmlValidCharHelper
    {
        /// <summary>
        /// Entfernt die Zeichen, die XML 1.0 nicht erlaubt (z.B. Steuerzeichen außer Tab, CR, LF);
        /// null bleibt null.
        /// </summary>
        public static string RemoveInvalidXmlChars(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            var result = new System.Text.StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                if (XmlConvert.IsXmlChar(text[i]))
                {
                    result.Append(text[i]);
                }
                else if (i + 1 < text.Length && XmlConvert.IsXmlSurrogatePair(text[i + 1], text[i]))
                {
                    result.Append(text[i]).Append(text[++i]);
                }
            }

            return result.ToString();
        }
    }
}
