/*
 * Reads profile definitions from an XML file whose root is DataProfiles and rebuilds each Profile
 * element as a Profile object. ExtractProfiles loads the file and passes the root to Import.
 * Import matches every child of a profile by local name and either copies its text into a string
 * property or appends the text of each of that child's children to a list property. Doctype
 * references are resolved rather than copied: each id is looked up through the doctype service
 * from the IoC kernel, and only ids that parse and resolve to a doctype are added. Errors in
 * Import are logged and rethrown, then caught in ExtractProfiles, shown in a message box and
 * returned as null.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Linq;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;

namespace valreza.ImportExport.DocumentContainerExport.XMLImport
{
    public class XmlProfilImport
    {
        /// <summary>
        /// Logger that Import uses to record the exception for a failing profile child before
        /// rethrowing it.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(XmlProfilImport));

        /// <summary>
        /// Reads only the dialog's FileName; the caller must have shown the dialog first.
        /// </summary>
        public List<Profile> ImportProfiles(OpenFileDialog fileDialog)
        {
            return ExtractProfiles(fileDialog.FileName);
        }

        /// <summary>
        /// Returns null both on any exception and when the root element is not DataProfiles; only
        /// the exception case shows a message to the user.
        /// </summary>
        public List<Profile> ExtractProfiles(string filename)
        {
            try
            {
                var xDocument = XDocument.Load(filename);
                // Element returns null unless the root has exactly this name.
                var dataListElement = xDocument.Element("DataProfiles");

                if (dataListElement != null)
                {
                    return Import(dataListElement);
                }
            }
            catch (Exception ex)
            {
                // The translation service is resolved only on failure; the message is the
                // translated error text for the key followed by "Original error: " and the
                // exception's own message.
                ITranslationService translator = Kernel.Instance.Get<ITranslationService>();

                MessageBoxAdapter.Show(
                    translator.Translate(TranslationKeys.Fehler_Profil_import,
                     "Fehler: Import des Profils ist fehlgeschlagen!") +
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


        private List<Profile> Import(XElement dataElement)
        {
            List<Profile> profiles = new List<Profile>();

            // Only direct children named Profile are read, in file order; each one yields one
            // Profile even if none of its children are recognised.
            var profileList = dataElement.Elements("Profile");

            foreach (XElement profile in profileList)
            {
                var t = new Profile();

                var profilChildren = profile.Elements();

                // Children not named in the chain below are ignored. A repeated single-value
                // element overwrites the earlier one, while a repeated list element adds its items
                // again.
                foreach (XElement child in profilChildren)
                {
                    if (child != null)
                    {
                        // A failure in any child, such as a non-numeric ArchiveLinkAssemblyId, is
                        // logged and rethrown; this discards every profile read so far, since
                        // ExtractProfiles then returns null.
                        try
                        {
                            // Convert.ToInt32 throws FormatException on non-numeric text and
                            // OverflowException on values outside the int range.
                            if (child.Name.LocalName.Equals("ArchiveLinkAssemblyId"))
                                t.ArchiveLinkAssemblyId = Convert.ToInt32(child.Value);
                            else if (child.Name.LocalName.Equals("ChangedBy"))
                                t.ChangedBy = child.Value;
                            else if (child.Name.LocalName.Equals("Comment"))
                                t.Comment = child.Value;
                            else if (child.Name.LocalName.Equals("DisplayName"))
                                t.DisplayName = child.Value;
                            else if (child.Name.LocalName.Equals("Name"))
                                t.Name = child.Value;
                            else if (child.Name.LocalName.Equals("CreatedBy"))
                                t.CreatedBy = child.Value;
                            else if (child.Name.LocalName.Equals("CustomJalretorExportTypeNames"))
                            {

                                // List elements are read item by item: each child's text is
                                // appended whatever the child's element name, and items are not
                                // deduplicated, so two identical entries stay as two.
                                foreach (XElement item in child.Elements())
                                {
                                    t.CustomJalretorExportTypeNames.Add(item.Value);
                                }

                            }
                            else if (child.Name.LocalName.Equals("CustomJalretorWorkflowStepLogicTypeNames"))
                            {
                                foreach (XElement item in child.Elements())
                                {
                                    t.CustomJalretorWorkflowStepLogicTypeNames.Add(item.Value);
                                }
                            }
                            else if (child.Name.LocalName.Equals("CustomOcrTypeName"))
                            {
                                // Single type names such as this one are copied as plain text;
                                // nothing here checks that the named type exists.
                                t.CustomOcrTypeName = child.Value;
                            }
                            else if (child.Name.LocalName.Equals("CustomProcessingLogTypeNames"))
                            {
                                foreach (XElement item in child.Elements())
                                {
                                    t.CustomProcessingLogTypeNames.Add(item.Value);
                                }
                            }
                            else if (child.Name.LocalName.Equals("ExportMainRunTypeNames"))
                            {
                                foreach (XElement item in child.Elements())
                                {
                                    t.ExportMainRunTypeNames.Add(item.Value);
                                }
                            }
                            else if (child.Name.LocalName.Equals("GetCompletionDataTypeName"))
                            {
                                // Single-value properties take the element's full text as written,
                                // with no trimming or conversion.
                                t.GetCompletionDataTypeName = child.Value;
                            }
                            else if (child.Name.LocalName.Equals("GetCompletionImageFileTypeName"))
                            {
                                t.GetCompletionImageFileTypeName = child.Value;
                            }
                            else if (child.Name.LocalName.Equals("IgnorePageInOcrTypeName"))
                            {
                                t.IgnorePageInOcrTypeName = child.Value;
                            }
                            else if (child.Name.LocalName.Equals("IgnorePageInRecognitionTypeName"))
                            {
                                t.IgnorePageInRecognitionTypeName = child.Value;
                            }
                            else if (child.Name.LocalName.Equals("PostProcessingTypeNames"))
                            {
                                foreach (XElement item in child.Elements())
                                {
                                    t.PostProcessingTypeNames.Add(item.Value);
                                }
                            }
                            else if (child.Name.LocalName.Equals("PostRecognitionTypeNames"))
                            {
                                foreach (XElement item in child.Elements())
                                {
                                    t.PostRecognitionTypeNames.Add(item.Value);
                                }
                            }
                            else if (child.Name.LocalName.Equals("PreExportFileConditionTypeNames"))
                            {
                                foreach (XElement item in child.Elements())
                                {
                                    t.PreExportFileConditionTypeNames.Add(item.Value);
                                }
                            }
                            else if (child.Name.LocalName.Equals("PreExportFileTypeNames"))
                            {
                                foreach (XElement item in child.Elements())
                                {
                                    t.PreExportFileTypeNames.Add(item.Value);
                                }
                            }
                            else if (child.Name.LocalName.Equals("PreInputBatchTypeNames"))
                            {
                                foreach (XElement item in child.Elements())
                                {
                                    t.PreInputBatchTypeNames.Add(item.Value);
                                }
                            }
                            else if (child.Name.LocalName.Equals("PreInputFileTypeNames"))
                            {
                                foreach (XElement item in child.Elements())
                                {
                                    t.PreInputFileTypeNames.Add(item.Value);
                                }
                            }
                            else if (child.Name.LocalName.Equals("SyncMasterDataTypeNames"))
                            {
                                foreach (XElement item in child.Elements())
                                {
                                    t.SyncMasterDataTypeNames.Add(item.Value);
                                }
                            }
                            else if (child.Name.LocalName.Equals("CompletionDocumentLoadingEvents"))
                            {
                                foreach (XElement item in child.Elements())
                                {
                                    t.CompletionDocumentLoadingEvents.Add(item.Value);
                                }
                            }
                            else if (child.Name.LocalName.Equals("CompletionDocumentSavingEvents"))
                            {
                                foreach (XElement item in child.Elements())
                                {
                                    t.CompletionDocumentSavingEvents.Add(item.Value);
                                }
                            }
                            else if (child.Name.LocalName.Equals("CompletionFieldLeavingEvents"))
                            {
                                foreach (XElement item in child.Elements())
                                {
                                    t.CompletionFieldLeavingEvents.Add(item.Value);
                                }
                            }
                            else if (child.Name.LocalName.Equals("CompletionOnKeyPressEvents"))
                            {
                                foreach (XElement item in child.Elements())
                                {
                                    t.CompletionOnKeyPressEvents.Add(item.Value);
                                }
                            }
                            else if (child.Name.LocalName.Equals("CompletionOnLeaveEvents"))
                            {
                                // CompletionOnLeaveEvents is read as one string from the element's
                                // whole text, unlike the neighbouring event elements that are
                                // lists; if this element has children, Value joins all their text
                                // together.
                                t.CompletionOnLeaveEvents = child.Value;
                            }
                            else if (child.Name.LocalName.Equals("CompletionPostDocumentLoadingEvents"))
                            {
                                foreach (XElement item in child.Elements())
                                {
                                    t.CompletionPostDocumentLoadingEvents.Add(item.Value);
                                }
                            }
                            else if (child.Name.LocalName.Equals("HealthMonitorOnErrorEvent"))
                            {
                                t.HealthMonitorOnErrorEvent = child.Value;
                            }
                            else if (child.Name.LocalName.Equals("AdditionalContactInformationControl"))
                            {
                                t.AdditionalContactInformationControl = child.Value;
                            }
                            else if (child.Name.LocalName.Equals("AdminTabControls"))
                            {
                                // Control lists such as AdminTabControls get one entry per child
                                // element, in document order.
                                foreach (XElement item in child.Elements())
                                {
                                    t.AdminTabControls.Add(item.Value);
                                }
                            }
                            else if (child.Name.LocalName.Equals("CompletionControl"))
                            {
                                t.CompletionControl = child.Value;
                            }
                            else if (child.Name.LocalName.Equals("CompletionCustomInfoControl"))
                            {
                                t.CompletionCustomInfoControl = child.Value;
                            }
                            else if (child.Name.LocalName.Equals("CompletionLineItemControl"))
                            {
                                t.CompletionLineItemControl = child.Value;
                            }
                            else if (child.Name.LocalName.Equals("TrainingTabControls"))
                            {
                                foreach (XElement item in child.Elements())
                                {
                                    t.TrainingTabControls.Add(item.Value);
                                }
                            }
                            else if (child.Name.LocalName.Equals("DoctypeIds"))
                            {
                                // Each item's text is treated as a doctype id and resolved against
                                // the doctype service, so only references to doctypes the service
                                // returns are kept.
                                foreach (XElement item in child.Elements())
                                {

                                    var doctype = GetDoctypeById(item);
                                    if (doctype != null)
                                    {
                                        // The id added is taken from the resolved doctype; for
                                        // example, item text "12" that resolves leads to
                                        // AddDoctypeId receiving that doctype's Id.
                                        t.AddDoctypeId(doctype.Id);
                                    }
                                }
                            }
                            else if (child.Name.LocalName.Equals("WorkflowName"))
                            {
                                t.WorkflowName = child.Value;
                            }
                            else if (child.Name.LocalName.Equals("WorkflowID"))
                            {
                                // WorkflowID is stored as text, not converted to a number.
                                t.WorkflowID = child.Value;
                            }
                            else if (child.Name.LocalName.Equals("WorkflowConfig"))
                            {
                            }
                        }
                        catch (Exception e)
                        {
                            // The log records the full exception before it propagates;
                            // ExtractProfiles shows the user only its message text.
                            _log.Error(e);
                            throw;
                        }
                    }
                }
                // The profile is added only after all its children have been processed, so an
                // exception midway never leaves a partly read profile in the list.
                profiles.Add(t);
            }
            return profiles;
        }

        /// <summary>
        /// Returns the doctype for the element's numeric text, or null when the text is not an
        /// integer or the service returns null.
        /// </summary>
        private Doctype GetDoctypeById(XElement doctypeName)
        {
            // The service is fetched from the IoC kernel on every call, which means once per
            // DoctypeIds item.
            IDoctypeService doctypeService = Kernel.Instance.Get<IDoctypeService>();

            int doctypeId;
            // Unlike the Convert calls elsewhere, TryParse does not throw: text such as "abc"
            // yields null and the item is skipped, while "12" leads to GetDoctype(12).
            if (int.TryParse(doctypeName.Value, out doctypeId))
            {
                return doctypeService.GetDoctype(doctypeId);
            }
            return null;
        }
    }
}
