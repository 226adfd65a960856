/*
 * Reads lookup table definitions from an XML file whose root is DataLookups and turns each Lookup
 * element into a LookupTable. ExtractLookup loads the file and hands the root to Import. Import
 * walks each Lookup's children by local name and passes field entries to ExtraxtField, custom
 * condition entries to ExtraxtCustomCondition, and display-name translations to
 * XmlPartialElementImport.TranslationContainer. Any exception along that path is shown to the user
 * in a message box and the caller receives null, the same result as for a file whose root is not
 * DataLookups.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Presentation.Forms;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.Normalization;
using valreza.Learning.Domain.Entities.Recognition.Normalization.Steps;
using valreza.Translation;
using valreza.Translation.Domain;
using valreza.Translation.Service;
using Ninject;


namespace valreza.ImportExport.DocumentContainerExport.XMLImport
{
    public class XmlLookupImport
    {

        /// <summary>
        /// Only the dialog's FileName is read; the dialog is not shown here, so the caller must
        /// already have run it.
        /// </summary>
        public List<LookupTable> ImportLookup(OpenFileDialog fileDialog)
        {
            return ExtractLookup(fileDialog.FileName);
        }


        /// <summary>
        /// Returns the parsed tables, or null both when loading or parsing throws and when the root
        /// element is not DataLookups; the return value alone does not tell these two cases apart.
        /// </summary>
        public List<LookupTable> ExtractLookup(string fileName)
        {
            try
            {
                var xDocument = XDocument.Load(fileName);

                // On an XDocument, Elements("DataLookups") can only match the root element, so
                // this is a check of the root's name.
                if (xDocument.Elements("DataLookups").Any())
                {
                    var dataListElement = xDocument.Elements("DataLookups").FirstOrDefault();
                    return Import(dataListElement);
                }
            }
            catch (Exception ex)
            {

                // The translation service is fetched from the IoC kernel only on failure; the
                // message shown is the translated text for the key followed by "Original error: "
                // and the exception's own message.
                ITranslationService translator = Kernel.Instance.Get<ITranslationService>();

                MessageBoxAdapter.Show(
                   translator.Translate(TranslationKeys.Fehler_Feldtypen_import,
                    "Fehler: Import der Feldtypen ist fehlgeschlagen!") +
                     "Original error: " +
                     ex.Message,
                   "",
                   MessageBoxButtons.OK,
                   MessageBoxIcon.Asterisk,
                   MessageBoxDefaultButton.Button1,
                   MessageBoxOptions.DefaultDesktopOnly);
            }
            return null;
        }

        private List<LookupTable> Import(XElement dataElement)
        {
            List<LookupTable> lookupTables = new List<LookupTable>();

            // Only direct children named Lookup become tables; other children of the root are
            // ignored.
            IEnumerable<XElement> dataListChildren = dataElement.Elements("Lookup");

            foreach (XElement lookupElement in dataListChildren)
            {
                var lookupTable = new LookupTable();

                // Children are matched by local name, so namespaces make no difference; unknown
                // names are skipped and a repeated single-value element overwrites the earlier
                // value.
                foreach (XElement child in lookupElement.Elements())
                {
                    if (child.Name.LocalName.Equals("Name"))
                    {
                        lookupTable.Name = child.Value;
                    }
                    else if (child.Name.LocalName.Equals("InternalName"))
                    {
                        lookupTable.InternalName = child.Value;
                    }
                    else if (child.Name.LocalName.Equals("Id"))
                    {
                        // Convert.ToInt32 throws FormatException on non-numeric text, which aborts
                        // the whole import and ends in the catch of ExtractLookup.
                        lookupTable.Id = Convert.ToInt32(child.Value);
                    }
                    else if (child.Name.LocalName.Equals("UseForAutoTraining"))
                    {
                        // Convert.ToBoolean accepts only "True" or "False" in any casing; other
                        // text throws and ends the import.
                        lookupTable.UseForAutoTraining = Convert.ToBoolean(child.Value);
                    }
                    else if (child.Name.LocalName.Equals("CanUseMultipleOutputGroups"))
                    {
                        lookupTable.CanUseMultipleOutputGroups = Convert.ToBoolean(child.Value);
                    }
                    else if (child.Name.LocalName.Equals("Prio"))
                    {
                        // Parsed with the invariant culture, so "1.5" means one and a half
                        // whatever culture the application runs under.
                        lookupTable.Prio = Convert.ToDecimal(child.Value, CultureInfo.InvariantCulture);
                    }
                    else if (child.Name.LocalName.Equals("DisplayNameTranslationContainer"))
                        lookupTable.DisplayNameTranslationContainer =
                            XmlPartialElementImport.TranslationContainer(child);
                    else if (child.Name.LocalName.Equals("Fields"))
                    {
                        // Every child of Fields is read as a field regardless of its own element
                        // name, and fields are appended in document order.
                        foreach (var childchild in child.Elements())
                        {
                            lookupTable.Fields.Add(ExtraxtField(childchild));
                        }
                    }
                    else if (child.Name.LocalName.Equals("VirtualFields"))
                    {
                        foreach (var childchild in child.Elements())
                        {
                            lookupTable.VirtualFields.Add(ExtraxtField(childchild));
                        }
                    }
                    else if (child.Name.LocalName.Equals("CustomConditions"))
                    {
                        foreach (var childchild in child.Elements())
                        {
                            // Each child of CustomConditions becomes one CustomConditionType,
                            // appended in document order.
                            lookupTable.CustomConditionTypes.Add(ExtraxtCustomCondition(childchild));
                        }
                    }
                }
                lookupTables.Add(lookupTable);
            }
            return lookupTables;
        }

        /// <summary>
        /// Builds one field from its child elements; properties without a matching child keep their
        /// defaults. The checks are independent ifs, so a repeated child name is applied again and
        /// the last one wins.
        /// </summary>
        private FieldForLookup ExtraxtField(XElement dataElement)
        {
            var field = new FieldForLookup();

            foreach (XElement child in dataElement.Elements())
            {
                if (child.Name.LocalName.Equals("Addition"))
                {
                    field.Addition = child.Value;
                }

                if (child.Name.LocalName.Equals("Id"))
                {
                    field.Id = Convert.ToInt32(child.Value);
                }

                if (child.Name.LocalName.Equals("IsDoctypeField"))
                {
                    field.IsDoctypeField = Convert.ToBoolean(child.Value);
                }
                if (child.Name.LocalName.Equals("IsVirtual"))
                {
                    field.IsVirtual = Convert.ToBoolean(child.Value);
                }
                if (child.Name.LocalName.Equals("Name"))
                {
                    field.Name = child.Value;
                }
            }
            return field;
        }
        /// <summary>
        /// Builds a CustomConditionType from its Id, TypeName, IsActive and DisplayName children;
        /// other children are ignored and a missing one leaves its property at the default.
        /// </summary>
        private CustomConditionType ExtraxtCustomCondition(XElement dataElement)
        {
            var lookupTableCustomtype = new CustomConditionType();

            foreach (XElement child in dataElement.Elements())
            {
                if (child.Name.LocalName.Equals("Id"))
                {
                    lookupTableCustomtype.Id = Convert.ToInt32(child.Value);
                }
                else if (child.Name.LocalName.Equals("TypeName"))
                {
                    lookupTableCustomtype.TypeName = child.Value;
                }
                else if (child.Name.LocalName.Equals("IsActive"))
                {
                    lookupTableCustomtype.IsActive = Convert.ToBoolean(child.Value);
                }
                else if (child.Name.LocalName.Equals("DisplayName"))
                {
                    lookupTableCustomtype.DisplayName = child.Value;
                }
            }
            return lookupTableCustomtype;
        }
    }
}
