/*
 * Copies a container's first document file into an export directory and writes a
 * semicolon-separated index record for it. Export works out the target paths, copies the file,
 * decides whether a header row is needed, then gets the text from
 * ActiveFieldsOnlyToCSVExportString and writes it in one go. With no target meta file name, each
 * document gets its own subdirectory and its own .csv, which is overwritten. With a meta file
 * name, records from many calls are appended to one shared file. Whether a header row is written
 * depends on whether that file exists yet, so the existence check has to come before the write.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using Ninject;

namespace valreza.ImportExport.DocumentContainerExport
{
    public class CsvExport : DocumentExportBase
    {
        /// <summary>
        /// Every column ends with this separator, including the last field column; only the
        /// PathToImage column has none.
        /// </summary>
        private const string _csvSeparator = ";";
        /// <summary>
        /// Honoured only while the target index file does not exist yet, so a shared file that is
        /// appended to gets its header once.
        /// </summary>
        public bool FieldsInFirstRow { get; set; }

        private static readonly ILog _log = LogManager.GetLogger(typeof(CsvExport));

        public override void Export(DocumentContainer container, Profile profile, List<string> fieldNamesToExport, string exportDirectory, string targetMetaFileName = "", bool fullimagepath = false, bool exportPages = false)
        {
            if (exportPages) throw new NotImplementedException("Seitenexport ist für den CSV Export nicht implementiert");

            bool appendFile = !String.IsNullOrEmpty(targetMetaFileName);
            // Example: exportDirectory "C:\out", DocumentId 42 and file "scan.pdf" give
            // "C:\out\42\scan.pdf" and "C:\out\42\42.csv" when there is no meta file name. With
            // "index.csv" they give "C:\out\scan.pdf", and the record is appended to
            // "C:\out\index.csv".
            string targetDir = String.IsNullOrEmpty(targetMetaFileName) ? container.Header.DocumentId + "\\" : "";
            var containerFile = container.GetFirstDocumentFile();
            var documentFileName = Path.Combine(exportDirectory, targetDir + $"{Path.GetFileName(containerFile.FileName)}");
            string fileName = String.IsNullOrEmpty(targetMetaFileName)
                ? Path.Combine(Path.Combine(exportDirectory, container.Header.DocumentId.ToString()), container.Header.DocumentId + ".csv")
                : Path.Combine(new[] { Path.Combine(exportDirectory, targetMetaFileName) });
            string theDir = Path.GetDirectoryName(documentFileName);
            // Creates the folder of the document copy; in the per-document case the .csv goes in
            // that same folder, so the StreamWriter later finds it there.
            if (!Directory.Exists(theDir)) Directory.CreateDirectory(theDir);
            File.WriteAllBytes(documentFileName, containerFile.FileContent);
            bool writeFirstLineWithFieldNames = false;
            // This must run before the StreamWriter below creates the file, or the header would
            // never be written.
            if(!File.Exists(fileName) && FieldsInFirstRow)
            {
                writeFirstLineWithFieldNames = true;
            }
            string pathForIndex = "";
                // A PathToImage column is added only for the shared file: the bare file name, or
                // the full path when fullimagepath is set.
                if (!string.IsNullOrWhiteSpace(targetMetaFileName))
                {
                    pathForIndex = documentFileName;
                    if(!(fullimagepath)) pathForIndex = Path.GetFileName(documentFileName);
                }

            string exportString = ActiveFieldsOnlyToCSVExportString(container, profile, pathForIndex, writeFirstLineWithFieldNames, fieldNamesToExport);
            // Written with Encoding.Default; appendFile is false for the per-document file, so
            // output from an earlier run is replaced.
            using (StreamWriter sr = new StreamWriter(fileName, appendFile, Encoding.Default))
            {
                sr.Write(exportString);
            }
        }

        /// <summary>
        /// Builds one CSV record, optionally preceded by a header line. On any exception it logs
        /// and rethrows, so the caller does not treat the document as exported.
        /// </summary>
        public static string ActiveFieldsOnlyToCSVExportString(DocumentContainer doc, Profile profile, string filePath, bool withFieldNames, List<string> fieldNamesToExport)
        {
            string result = "";
            try
            {
                // Example: fields ["Amount","Date"], client number field name "ClientNo",
                // SupplierRefId "S1", Amount "10", no Date and filePath "scan.pdf", with
                // withFieldNames set, give "ClientNo;Amount;Date;PathToImage" followed by
                // "S1;10;;scan.pdf", each ending in a line break.
                StringBuilder ret = new StringBuilder();
                var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
                var isClientField = clientService.IsClientFieldActive(profile.Id);
                string clientNumberFieldNameForAC = clientService.GetClientNumberFieldName(profile.Id);
                string clientNumberFieldName = clientService.GetClientNumberFieldName(profile.Id);
                if (withFieldNames)
                {
                    // The client column is added only when the profile has a client number field
                    // name, and the record below checks the same condition so header and values
                    // line up.
                    if (!string.IsNullOrEmpty(clientNumberFieldName))
                    {
                        ret.Append(clientNumberFieldName + _csvSeparator);
                    }
                    foreach (string fieldName in fieldNamesToExport)
                    {
                        ret.Append(fieldName + _csvSeparator);
                    }
                    if (filePath.Length > 0) ret.Append("PathToImage");
                    ret.AppendLine();
                }
                if (!string.IsNullOrEmpty(clientNumberFieldName))
                {
                    // The value under the client column is taken from the "SupplierRefId" field;
                    // if that field is missing or null, the column is left empty but its separator
                    // is still written.
                    if(doc.FieldCollection.ContainsKey("SupplierRefId")) {
                        var supplierNoField = doc.FieldCollection["SupplierRefId"];
                        if (supplierNoField != null)
                        {
                            ret.Append(supplierNoField.Text + _csvSeparator);
                        }
                        else
                        {
                            ret.Append( _csvSeparator);
                        }                        
                    }
                    else { ret.Append(_csvSeparator); }
                }

                // Values are appended as their raw Text without quoting; a missing or null field
                // gives an empty column, so later fields keep their positions.
                foreach (string fieldName in fieldNamesToExport)
                {
                    if (doc.FieldCollection.ContainsKey(fieldName))
                    {
                        var field = doc.FieldCollection[fieldName];
                        if (field != null)
                        {
                            ret.Append(field.Text + _csvSeparator);
                        }
                        else
                        {
                            ret.Append(_csvSeparator);
                        }                        
                    }
                    else
                    {
                        ret.Append(_csvSeparator);
                    }
                }
                if (filePath.Length > 0) ret.Append(filePath);
                ret.AppendLine();
                result = ret.ToString();
            }
            catch (Exception ex)
            {
                // The document id goes into the log text before the exception is rethrown to
                // Export, which then writes no index text; the document file copied earlier stays
                // in place.
                if(_log.IsErrorEnabled) _log.Error("Fehler beim Erstellen des CSV Index-Datensatzes (" + doc.Header.DocumentId + "): " + ex);
                throw;
            }

            return result;
        }
    }


}
