/*
 * Exports a document container as its document files plus one XML file of field and table data.
 * Process first runs the base class steps: setup, output directory preparation, container
 * preparation and a field name reset. It then writes each file that is not ignored through
 * DocumentFileExportHelper and records the written names on the container. XmlExportToSingleFile
 * writes the field data, and PostExportAction receives the first document file and the data file.
 * The field and table names come from GetFieldNamesToExport and GetTableNamesToExport, which read
 * either a doctype or the profile through services resolved from the Ninject kernel.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using valreza.AF.Common;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.FormatProvider;
using valreza.ImportExport.DocumentContainerExport.StandardExport;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using valreza.Workflow.Core.Util;
using Ninject;

namespace valreza.ImportExport.DocumentContainerExport
{
    [Programmability("Standard Welvorio-XML Export", 999999)]
    public class WelvorioXmlExport: StandardExportBase, IPreExportFileProcessing
    {
        /// <summary>
        /// Writes a XML-file at given location. Contains container-data and fields in XML-Format. In conjunction with XMLFileImport.cs this file can be restored to a imageclient. 
        /// </summary>
        public void Process(string directoryName, Profile profile, object documentContainer, out bool skipNormalExport)
        {
            if (!Directory.Exists(directoryName))
                Directory.CreateDirectory(directoryName);

            // The caller's own export is skipped whenever this method returns normally.
            skipNormalExport = true;

            // A null argument and a non-DocumentContainer argument both end in the
            // ArgumentException below. This check sits outside the try, so that exception is not
            // logged.
            DocumentContainer container = documentContainer as DocumentContainer;
            if (container == null)
                throw new ArgumentException("Parameter documentContainer is no DocumentContainer");

            try
            {
                Setup(container, "Standard XML Export");
                // Everything below writes to whatever directory PrepareOutputDirectory returns,
                // which may differ from the one created above.
                directoryName = PrepareOutputDirectory(directoryName, profile, container);
                PrepareContainer(container, profile);
                var helper = new DocumentFileExportHelper(profile, container);
                var firstFileName = string.Empty;

                ResetFieldNames(container);

                foreach (DocumentContainerFile file in container.DocumentFiles)
                {
                    // Ignored files are only logged at Debug level and get no file name entry on
                    // the container.
                    if (file.IgnoreInExport())
                    {
                        WriteLog("Ignore: " + file.FullDetails + " in Export", "Debug");
                        continue;
                    }

                    var fileName = helper.WriteDocument(directoryName, WriteLog, file);
                    // Each written name is recorded on the container under the file's type.
                    SetFileNameByFileType(container, fileName, file.GetFileType());
                    // Only the first file actually written becomes the container's main file name
                    // and is later passed to PostExportAction. If every file is ignored,
                    // firstFileName stays empty.
                    if (string.IsNullOrEmpty(firstFileName))
                    {
                        SetFileName(container, fileName);
                        firstFileName = fileName;
                    }
                }

                XmlExportToSingleFile fieldExporter = new XmlExportToSingleFile(true);
                // The data file name is created in the prepared directory, alongside the written
                // document files.
                string outFileFromDb = helper.CreateFileName(directoryName, "welvorio");

                var doctypeId = container.GetDoctypeId();
                // Unless a debugger is attached, the id is set to 0, so both name lists below are
                // taken from the profile rather than from the container's doctype.
                if (!Debugger.IsAttached)
                {
                    doctypeId = 0;
                }

                List<string> fieldNamesToExport = GetFieldNamesToExport(profile, doctypeId);
                List<string> tableNamesToExport = GetTableNamesToExport(profile, doctypeId);
                
                // The field data goes into a separate file, with the extension welvorio, next to the
                // exported documents.
                fieldExporter.Export(container, profile, fieldNamesToExport, directoryName, outFileFromDb, false,
                    false, tableNamesToExport);
               

                WriteLog(string.Format(TranslationKeys.Export_Save_Document_Successful, outFileFromDb), "Info");

                var postExportAction = new PostExportAction();
                // Receives the first document file name, or an empty string if none was written,
                // and the path of the data file.
                postExportAction.Run(profile, firstFileName, outFileFromDb, WriteLog);
            }
            catch (Exception ex)
            {
                // The full exception text, stack trace included, is logged before the bare throw
                // rethrows the exception with its original stack.
                WriteLog(ex.ToString(), "Error");
                throw;
            }
        }

        /// <summary>
        /// Collects the line item table names to export. For a positive doctype id, each table
        /// linked to that doctype is loaded by id through ILineItemService; otherwise the profile
        /// service supplies the relevant tables. Names are de-duplicated in first-seen order, so
        /// tables named Positions, Taxes, Positions give Positions, Taxes.
        /// </summary>
        private List<string> GetTableNamesToExport(Profile profile, int doctypeId = 0)
        {
            var tables = new List<LineItemTable>();

            if (doctypeId > 0)
            {
                var doctypeService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
                var doctype = doctypeService.GetDoctype(doctypeId);
                var tableIds = doctypeService.GetTableIdsForDoctype(doctype);
                var tableService = IoC_Kernel.Kernel.Instance.Get<ILineItemService>();

                foreach (var tableId in tableIds)
                {
                   tables.Add(tableService.GetTable(tableId));
                }
            }
            else
            {
                var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
                tables.AddRange(profileService.GetRelevantTablesForProfile(profile));
            }

            var result = new List<string>();
            result.AddRange(tables.Select(c=>c.TableName).Distinct());

            return result;
        }

        /// <summary>
        /// Collects field names from the doctype's fields when the id is positive, otherwise from
        /// the profile's relevant fields. Doctype fields are dropped and names are de-duplicated in
        /// first-seen order, then Dokumenttyp is appended if missing, so it is always in the list.
        /// For example, Amount, Date, Amount plus one doctype field give Amount, Date, Dokumenttyp.
        /// </summary>
        private List<string> GetFieldNamesToExport(Profile profile, int doctypeId = 0)
        {
            var fields = new List<Field>();

            if (doctypeId > 0)
            {
                var docTypeService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
                var docFields = docTypeService.GetFieldsForDoctype(doctypeId);
                fields.AddRange(docFields);
            }
            else
            {
                var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
                fields.AddRange(profileService.GetRelevantFieldsForProfile(profile));
            }

            var result = new List<string>();
            result.AddRange(fields.Where(c=>!c.IsDoctypeField).Select(c=>c.Name).Distinct());

            if (!result.Contains("Dokumenttyp"))
                result.Add("Dokumenttyp");

            return result;
        }

        protected override System.Collections.Generic.ICollection<string> GetConfigFiles(Profile profile)
        {
            throw new NotSupportedException();
        }
    }
}
