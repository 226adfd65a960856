/*
 * Builds a DisplayNameTranslationContainer element with one DisplayNameTranslationContainerEntry
 * child per entry, each holding LCID, TWOLetterISOCode and Text; an empty container gives an
 * element with no children.
 */
using System.Xml.Linq;
using valreza.Translation.Domain;

namespace valreza.ImportExport.DocumentContainerExport.XMLExport
{
    class XmlPartialElements
    {
        public static XElement translations(DisplayNameTranslationContainer nameTranslationContainer)
        {
            XElement container = new XElement("DisplayNameTranslationContainer");
            foreach (DisplayNameTranslationContainerEntry entry in nameTranslationContainer)
            {
                XElement containerentry = new XElement("DisplayNameTranslationContainerEntry");
                containerentry.Add(
                    new XElement("LCID", entry.LCID),
                    new XElement("TWOLetterISOCode", entry.TWOLetterISOCode),
                    new XElement("Text", entry.Text));
                container.Add(containerentry);
            }
            return container;
        }
    }
}
