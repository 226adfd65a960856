/*
 * Builds document types from an XML file whose root is DataDocumenttypes, creating one Doctype per
 * Documenttype child. Plain properties are set by matching local element names. ActiveFields and
 * ActiveTables hold names that are resolved through the field service and the line item service.
 * Names that cannot be resolved are collected, and once all elements of that document type are
 * read the import is cancelled. Any exception becomes a translated message box and a null result
 * from ExtractDoctype.
 */
using valreza.Learning.Domain.Entities.Doctypes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Doctypes;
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
using valreza.Translation;
using DocumentType = valreza.Learning.Domain.Entities.Doctypes.Doctype;

namespace valreza.ImportExport.DocumentContainerExport.XMLImport
{
    public class XmlDocumenttypeImport
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(XmlDocumenttypeImport));

        /// <summary>
        /// Only the dialog's FileName is read; the dialog is not opened here.
        /// </summary>
        public List<DocumentType> ImportDoctype(OpenFileDialog fileDialog)
        {
            return ExtractDoctype(fileDialog.FileName);
        }

        public List<DocumentType> ExtractDoctype(string fielname)
        {


            try
            {
                var doc = XDocument.Load(fielname);
                var dataElement = doc.Element("DataDocumenttypes");
                // A missing DataDocumenttypes root yields null with no message, which callers
                // cannot tell apart from a failure.
                if (dataElement == null) return null;
                var result = Import(dataElement);

                return result;
            }
            catch (Exception ex)
            {
                // its acceptable to throw ExceptionMessage Texts
                var translator = Kernel.Instance.Get<ITranslationService>();
                // The message joins the translated text with the raw exception message and is
                // shown on the default desktop only.
                MessageBoxAdapter.Show(
                    translator.Translate(Translation.TranslationKeys.Fehler_Dokumenttypen_import,
                        $"Fehler: Import der Dokumenttypen ist fehlgeschlagen!") + "Original error: " + ex.Message, "",
                    MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.DefaultDesktopOnly);
                return null;
            }
        }

        private List<DocumentType> Import(XElement dataElement)
        {
            var result = new List<DocumentType>();

            var documenttypeElements = dataElement.Elements("Documenttype");
            foreach (var documenttypeElement in documenttypeElements)
            {
                // Doctype and the DocumentType alias are the same type, so the object can go
                // straight into the result list.
                var documenttype = new Doctype();
                // The flag and message are reset for each document type, so a cancellation lists
                // only the names missing from the first failing one.
                bool notAdded = false;
                var message = "Die folgenden Felder und Tabllen müssen zunächst importiert werden:";

                var allElements = documenttypeElement.Elements();
                foreach (var element in allElements)
                {

                    if (element != null)
                    {
                        try
                        {
                            if (element.Name.LocalName.Equals("ChangedBy")) { documenttype.ChangedBy = element.Value; }
                            else if (element.Name.LocalName.Equals("CreatedBy")) { documenttype.CreatedBy = element.Value; }
                            else if (element.Name.LocalName.Equals("Description")) { documenttype.Description = element.Value; }
                            else if (element.Name.LocalName.Equals("DisplayNameTranslationCSV")) { documenttype.DisplayNameTranslationCSV = element.Value; }
                            else if (element.Name.LocalName.Equals("DisplayNameTranslationContainer")) { documenttype.DisplayNameTranslationContainer = XmlPartialElementImport.TranslationContainer(element); }
                            else if (element.Name.LocalName.Equals("Id")) { documenttype.Id = Convert.ToInt32(element.Value); }
                            else if (element.Name.LocalName.Equals("InternalName")) { documenttype.InternalName = element.Value; }
                            else if (element.Name.LocalName.Equals("LastChangeOn")) { documenttype.LastChangeOn = Convert.ToDateTime(element.Value); }
                            else if (element.Name.LocalName.Equals("Name")) { documenttype.Name = element.Value; }
                            else if (element.Name.LocalName.Equals("Revision")) { documenttype.Revision = Convert.ToInt32(element.Value); }
                            else if (element.Name.LocalName.Equals("StandardDoctype"))
                            {
                                // A value that does not parse leaves StandardDoctype at its
                                // default without an error. TryParse also accepts a numeric
                                // string.
                                if (Enum.TryParse(element.Value, out StandardDoctype stdDoctype))
                                {
                                    documenttype.StandardDoctype = stdDoctype;
                                }
                            }
                            else if (element.Name.LocalName.Equals("ActiveFields"))
                            {
                                // Each child holds one field name, which is resolved in the same
                                // way as in the cell type import.
                                foreach (var fieldElement in element.Elements())
                                {
                                    var field = GetField(fieldElement);
                                    if (field != null)
                                    {
                                        // For fields both the id and the Field object are stored,
                                        // while tables keep only their ids.
                                        documenttype.ActiveFieldIds.Add(field.Id);
                                        documenttype.ActiveFields.Add(field);
                                    }
                                    else
                                    {
                                        // The lookup failure is not raised here, so the remaining
                                        // names are still checked and all of them appear in the
                                        // message.
                                        notAdded = true;
                                        message += $" {fieldElement.Value}";
                                        continue;
                                    }
                                }
                            }
                            else if (element.Name.LocalName.Equals("ActiveTables"))
                            {
                                foreach (var tableElement in element.Elements())
                                {
                                    // A table is resolved by the element text passed to
                                    // GetLineItemTable, and null is taken to mean it does not
                                    // exist.
                                    var table = GetTable(tableElement);
                                    if (table != null)
                                    {
                                        documenttype.ActiveTableIds.Add(table.Id);
                                    }
                                    else
                                    {
                                        notAdded = true;
                                        message += $" {tableElement.Value}";
                                        continue;
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            _log.Error(ex);
                            throw;
                        }
                    }
                }

                if (notAdded)
                {
                    // Thrown outside the per-element try, so it skips the error log and goes
                    // straight to the message box in ExtractDoctype. Document types already read
                    // are discarded.
                    throw new OperationCanceledException(message);
                }

                result.Add(documenttype);
            }

            return result;
        }

        private Field GetField(XElement fieldElement)
        {
            var fieldService = Kernel.Instance.Get<IFieldService>();
            // The first field whose name exactly equals the element text is used. The list is
            // fetched again on every call.
            return fieldService.GetFields().FirstOrDefault(x => x.Name == fieldElement.Value);
        }

        private LineItemTable GetTable(XElement tableElement)
        {
            var tableService = Kernel.Instance.Get<ILineItemService>();
            // Returns whatever table the line item service finds for that text. Null marks the
            // table as missing.
            return tableService.GetLineItemTable(tableElement.Value);
        }
    }
}
