using valreza.CaptureThis.Common.Presentation;
using System.Web;

namespace valreza.ElectronicDataInterchange.Parser
{
    /// <summary>
    /// Parses a <see cref="string"/> object.
    /// </summary>
    [DisplayName("Text")]
    public class TextParser : IEdiParser
    {
        /// <summary>
        /// Decodes HTML-encoded text.
        /// </summary>
        /// <param name="valueToParse"></param>
        /// <returns>Decoded text or null if valueToParse is empty or consists of whitespace only.</returns>
        public object Parse(string valueToParse)
        {
            // Whitespace-only input is treated as absent and returns null. Any other value is
            // returned after decoding, with its surrounding whitespace kept.
            if (string.IsNullOrWhiteSpace(valueToParse))
            {
                return null;
            }

            // HTML-encoded strings in the XML sample documents will be normalized.
            valueToParse = HttpUtility.HtmlDecode(valueToParse);
            // An entity such as "&amp;" becomes "&". Text without entities is returned unchanged.
            return valueToParse;
        }
    }
}
