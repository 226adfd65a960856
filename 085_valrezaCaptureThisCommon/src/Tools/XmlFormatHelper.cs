/*
 * Repairs XML text files by deleting hexadecimal character references of one or two digits,
 * rewriting the file in the encoding its declaration names, and then test-loading it. A failure at
 * any step is logged and reported as false.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using valreza.AF.Common.Logging;

namespace valreza.CaptureThis.Common.Tools
{
    public class XmlFormatHelper
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(XmlFormatHelper));

        /// <summary>
        /// fix file so a xml-file is readable
        /// </summary>
        /// <param name="ocrFileName"></param>
        /// <returns></returns>
        public static bool FixXmlText(String ocrFileName)
        {
            try
            {
                var xmlString = System.IO.File.ReadAllText(ocrFileName);
                var cleanString = CleanInvalidXmlCharacters(xmlString);
                // Encoding.Default is used unless the original text declares UTF-16 (exact,
                // case-sensitive match) or UTF-8 (any case).
                var encoding = Encoding.Default;
                if (xmlString.Contains("<?xml version=\"1.0\" encoding=\"UTF-16\"?>"))
                {
                    encoding = Encoding.Unicode;
                }
                else if (xmlString.IndexOf("encoding=\"UTF-8\"", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    encoding = Encoding.UTF8;
                }
                // The file is overwritten before the load check, so a file that still fails to
                // parse has already been rewritten.
                System.IO.File.WriteAllText(ocrFileName, cleanString, encoding);
                // The load only proves that the file parses; the loaded element is not used.
                var xml = XElement.Load(ocrFileName);
                return true;
            }
            catch (Exception e)
            {
                _log.Error(e);
                return false;
            }
        }

        private static Regex _rx;

        /// <summary>
        /// clean Control-Chars like xml-sequences
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public static string CleanInvalidXmlCharacters(string xml, string replaceString)
        {
            if (string.IsNullOrWhiteSpace(xml))
            {
                return xml;
            }

            if (_rx == null)
            {
                // Built on first use and reused afterwards. It matches "&#x1F;" or "&#x9;" but not
                // "&#x20AC;", which has four digits.
                _rx = new Regex("&#x[0-9a-fA-F]([0-9a-fA-F])?;", RegexOptions.Compiled);
            }
            return _rx.Replace(xml, replaceString);
        }

        /// <summary>
        /// clean Control-Chars like xml-sequences
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public static string CleanInvalidXmlCharacters(string xml)
        {
            return CleanInvalidXmlCharacters(xml, String.Empty);
        }
    }
}
