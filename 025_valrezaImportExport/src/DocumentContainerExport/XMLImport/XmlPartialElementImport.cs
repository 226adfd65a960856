/*
 * Shared helpers that read two small XML fragments used by the importers: a list of integer ids
 * and a display-name translation container.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using valreza.AF.Common.IoC_Kernel;
using valreza.Translation.Domain;

namespace valreza.ImportExport.DocumentContainerExport.XMLImport
{
    internal class XmlPartialElementImport
    {
        /// <summary>
        /// Converts the text of every child, whatever its name, to an int in document order;
        /// non-numeric text throws FormatException to the caller.
        /// </summary>
        public static List<int> IdListImport(XElement listElement)
        {

            var idList = new List<int>();
            foreach (var child in listElement.Elements())
            {
                idList.Add(Convert.ToInt32(child.Value));
            }

            return idList;

        }

        public static DisplayNameTranslationContainer TranslationContainer(XElement translationContainerElement)
        {
            var displayNameTranslationContainer = new DisplayNameTranslationContainer();

            // Only DisplayNameTranslationContainerEntry children are read; within each, LCID and
            // Text are picked by local name, and a missing one leaves the entry's default.
            foreach (var child in translationContainerElement.Elements("DisplayNameTranslationContainerEntry"))
            {
                var translationContainerEntry = new DisplayNameTranslationContainerEntry();
                
                foreach (var childchild in child.Elements())
                {
                    if (childchild.Name.LocalName.Equals("LCID"))
                        translationContainerEntry.LCID = Convert.ToInt32(childchild.Value);
                    if (childchild.Name.LocalName.Equals("Text"))
                        translationContainerEntry.Text = childchild.Value;
                }
                displayNameTranslationContainer.Add(translationContainerEntry);
            }
            return displayNameTranslationContainer;
        }
    }
}
