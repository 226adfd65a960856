/*
 * Builds LineItemType cell types from an XML file whose root is DataCelltypes. ExtractCelltypes
 * loads the document and returns null when that root is missing. Otherwise Import creates one
 * LineItemType per Celltype child, setting a property for each child element whose local name
 * matches. Fields are looked up by name through the field service, and any unknown name cancels
 * the whole import with a message listing the missing names. Every exception, including that
 * cancellation, ends in a translated message box and a null result, so callers must handle null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Forms;
using valreza.CaptureThis.Common.Profiles;
using valreza.ImportExport.DocumentContainerExport.StandardExport;
using valreza.ImportExport.DocumentContainerExport.XMLExport;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.CSVImportExport;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Mail;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.Entities;
using valreza.Workflow.Core;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Translation.Service;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.CaptureThis.Common.Doctypes;
using SpecialFormatFieldType = valreza.Learning.Domain.Entities.CI.SpecialFormatFieldType;
using valreza.Learning.Domain.ValueObjects.CI;

namespace valreza.ImportExport.DocumentContainerExport.XMLImport
{
    public class XmlCellTypeImport
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(XmlCellTypeImport));

        /// <summary>
        /// Only the dialog's FileName is used; the dialog is not shown here.
        /// </summary>
        public List<LineItemType> ImportCelltypes(OpenFileDialog fileDialog)
        {
            return ExtractCelltypes(fileDialog.FileName);
        }

        public List<LineItemType> ExtractCelltypes(string filename)
        {
            try
            {
                var doc = XDocument.Load(filename);
                var dataElement = doc.Element("DataCelltypes");
                // A wrong or missing root returns null without any message, the same result as a
                // failed import.
                if (dataElement == null) return null;
                var result = Import(dataElement);

                return result;
            }
            catch (Exception ex)
            {
                // its acceptable to throw ExceptionMessage Texts
                var translator = Kernel.Instance.Get<ITranslationService>();
                // The text is the translated prefix followed by the raw exception message, shown
                // on the default desktop.
                MessageBoxAdapter.Show(
                    translator.Translate(Translation.TranslationKeys.Fehler_Zellentyp_import,
                        $"Fehler: Import der Zellentypen ist fehlgeschlagen!") + "Original error: " + ex.Message, "",
                    MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.DefaultDesktopOnly);
                return null;
            }
        }

        private List<LineItemType> Import(XElement dataElement)
        {
            var result = new List<LineItemType>();

            var cellTypeElements = dataElement.Elements("Celltype");
            foreach (var cellTypeElement in cellTypeElements)
            {
                // Child elements with names that match no property are ignored, so a Celltype with
                // no known children still yields a default LineItemType.
                var cellType = new LineItemType();

                var allElements = cellTypeElement.Elements();
                foreach (var element in allElements)
                {
                    if (element != null)
                    {
                        // A conversion error on any element is logged and rethrown, which abandons
                        // the whole file rather than only this cell type.
                        try
                        {

                            // Names are compared by exact, case-sensitive local name, and any XML
                            // namespace is ignored.
                            if (element.Name.LocalName.Equals("AreColumnsFilled")) { cellType.AreColumnsFilled = Convert.ToBoolean(element.Value); }
                            else if (element.Name.LocalName.Equals("ChangedBy")) { cellType.ChangedBy = element.Value; }
                            else if (element.Name.LocalName.Equals("CreatedBy")) { cellType.CreatedBy = element.Value; }
                            else if (element.Name.LocalName.Equals("DisplayNameTranslationCSV")) { cellType.DisplayNameTranslationCSV = element.Value; }
                            else if (element.Name.LocalName.Equals("DisplayNameTranslationContainer")) { cellType.DisplayNameTranslationContainer = XmlPartialElementImport.TranslationContainer(element); }
                            else if (element.Name.LocalName.Equals("Fields"))
                            {
                                var notImported = false;
                                var message = "Folgende Felder müssen zuerst importiert werden: ";


                                // Each child of Fields is one entry holding a Key and a Fieldname.
                                // For example, Key 2 with Fieldname Total stores the field named
                                // Total under index 2.
                                foreach (var fieldsElement in element.Elements())
                                {
                                    // An index of -1 means no Key was seen, so an entry without a
                                    // Key or with an unresolved field is not added.
                                    var index = -1;
                                    Field field = null;
                                    foreach (var fieldElement in fieldsElement.Elements())
                                    {
                                        if (fieldElement.Name.LocalName.Equals("Key"))
                                        { index = Convert.ToInt32(fieldElement.Value); }
                                        else if (fieldElement.Name.LocalName.Equals("Fieldname"))
                                        {
                                            field = GetField(fieldElement);
                                            if (field == null)
                                            {
                                                notImported = true;
                                                // Unresolved names are appended one after another,
                                                // each followed by a space, so every missing field
                                                // of this Fields element is reported together.
                                                message += fieldElement.Value + " ";
                                                continue;
                                            }

                                        }
                                    }
                                    if (index != -1 && field != null)
                                    {
                                        cellType.Fields.Add(index, field);
                                    }
                                }
                                if (notImported)
                                {
                                    // This throw is caught by the catch below, logged, rethrown
                                    // and finally turned into the message box by ExtractCelltypes.
                                    // Cell types read before it are discarded.
                                    throw new OperationCanceledException(message);
                                }
                            }
                            else if (element.Name.LocalName.Equals("Id")) { cellType.Id = Convert.ToInt32(element.Value); }
                            else if (element.Name.LocalName.Equals("InternalName")) { cellType.InternalName = element.Value; }
                            else if (element.Name.LocalName.Equals("LastChangeOn")) { cellType.LastChangeOn = Convert.ToDateTime(element.Value); }
                            else if (element.Name.LocalName.Equals("Name")) { cellType.Name = element.Value; }
                            else if (element.Name.LocalName.Equals("Revision")) { cellType.Revision = Convert.ToInt32(element.Value); }
                        }
                        catch (Exception ex)
                        {
                            _log.Error(ex);
                            throw;
                        }
                    }
                }
                result.Add(cellType);
            }

            return result;
        }

        private Field GetField(XElement fieldElement)
        {
            // The service is resolved and the full field list fetched again for every lookup. The
            // first field whose name matches exactly wins, and null means the field is not found.
            var fieldService = Kernel.Instance.Get<IFieldService>();
            return fieldService.GetFields().FirstOrDefault(x => x.Name == fieldElement.Value);
        }
    }
}
