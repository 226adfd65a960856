/*
 * Copies a container's first document file and writes its index as one text line of "name = value;
 * " pairs. Export chooses the paths the same way as the CSV exporter: either a per-document
 * "<DocumentId>.txt" or a shared file to append to. It copies the file and then writes the line
 * built by ActiveFieldsOnlyToFlatExportString. If building that line fails, the error is rethrown,
 * so no index text is written for that document.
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
    public class FlatExport : DocumentExportBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(FlatExport));

        public override void Export(DocumentContainer container, Profile profile, List<string> fieldNamesToExport, string exportDirectory, string targetMetaFileName = "", bool fullimagepath = false, bool exportPages = false)
        {
            if (exportPages) throw new NotImplementedException("Seitenexport ist für den Flatfile Export nicht implementiert");
            // A shared meta file is appended to; a per-document .txt is overwritten.
            bool appendFile = !String.IsNullOrEmpty(targetMetaFileName);
            string targetDir = String.IsNullOrEmpty(targetMetaFileName) ? container.Header.DocumentId + "\\" : "";
            var containerFile = container.GetFirstDocumentFile();
            var documentFileName = Path.Combine(exportDirectory, targetDir + $"{Path.GetFileName(containerFile.FileName)}");
            string fileName = String.IsNullOrEmpty(targetMetaFileName)? Path.Combine(Path.Combine(exportDirectory, container.Header.DocumentId.ToString()), container.Header.DocumentId + ".txt") : Path.Combine(new [] { Path.Combine(exportDirectory, targetMetaFileName) });
            string theDir = Path.GetDirectoryName(documentFileName);
            if (!Directory.Exists(theDir)) Directory.CreateDirectory(theDir);
            File.WriteAllBytes(documentFileName, containerFile.FileContent);
            string pathForIndex = "";
            // The image path is written only for the shared file, as a bare name unless
            // fullimagepath is set.
            if (targetMetaFileName.Length > 0)
            {
                pathForIndex = documentFileName;
                if (!(fullimagepath)) pathForIndex = Path.GetFileName(documentFileName);
            }

            string exportString = ActiveFieldsOnlyToFlatExportString(container, profile, pathForIndex, fieldNamesToExport);
            // The bytes written depend on Encoding.Default.
            using (StreamWriter sr = new StreamWriter(fileName, appendFile, Encoding.Default))
            {
                sr.Write(exportString);
            }
        }

        /// <summary>
        /// Logs and rethrows any exception raised while building the record, so the export
        /// fails instead of writing the document without an index line.
        /// </summary>
        private static string ActiveFieldsOnlyToFlatExportString(DocumentContainer doc, Profile p, string filePath, List<string> fieldNamesToExport)
        {
            string result = "";
            try
            {
                // Example: DocumentId 42, client field "ClientNo" with text "7", fields
                // ["Amount","Date"] with Amount "10" and no Date, and filePath "scan.pdf" give:
                // Document 42; ClientNo = 7; Amount = 10; Date = ''; PathToImage = "scan.pdf"
                // (assuming the labels equal the keys).
                StringBuilder ret = new StringBuilder();

                    // Every line starts with the document id, so lines appended to a shared file
                    // can be told apart.
                    ret.Append("Document " + doc.Header.DocumentId + "; ");
                var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
                var isClientField = clientService.IsClientFieldActive(p.Id);
                string clientNumberFieldNameForAC = clientService.GetClientNumberFieldName(p.Id);
                string clientNumberFieldName = clientService.GetClientNumberFieldName(p.Id);
                if (!string.IsNullOrEmpty(clientNumberFieldName))
                {
                    // The client value comes from the field named by the profile's client number
                    // field name; an empty text is written as ''.
                    if (doc.FieldCollection.ContainsKey(clientNumberFieldName))
                    {
                        var field = doc.FieldCollection[clientNumberFieldName];
                        if (field != null)
                        {
                            // The label is the field's own FieldName, while the '' fallbacks use
                            // the lookup key instead.
                            ret.Append(field.FieldName + " = " + (string.IsNullOrEmpty(field.Text) ? "''" : field.Text) + "; ");
                        }
                        else
                        {
                            ret.Append(clientNumberFieldName + " = ''; ");
                        }
                    }
                    else
                    {
                        ret.Append(clientNumberFieldName + " = ''; ");
                    }

                }

                var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
                foreach (string fieldName in fieldNamesToExport)
                {
                    if (doc.FieldCollection.ContainsKey(fieldName))
                    {
                        var field = doc.FieldCollection[fieldName];
                        if (field != null)
                        {
                            // Unlike the client entry, a present field with empty text gives "Name
                            // = ; ". Only missing or null fields are written with ''.
                            ret.Append(field.FieldName + " = " + field.Text + "; ");
                        }
                        else
                        {
                            ret.Append(fieldName + " = ''; ");
                        }
                    }
                    else
                    {
                        ret.Append(fieldName + " = ''; ");
                    }
                }
                // The path is quoted and closes the line without a trailing separator.
                if (filePath.Length > 0) ret.Append("PathToImage = \"" + filePath + "\"");
                ret.AppendLine();
                result = ret.ToString();
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled) _log.Error("Fehler beim Erstellen des Flat Index-Datensatzes  (" + doc.Header.DocumentId + "): " + ex);
                throw;
            }

            return result;
        }

    }


}
