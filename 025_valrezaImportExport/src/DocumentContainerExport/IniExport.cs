/*
 * Copies a container's first document file and writes its index as a block of lines, one per
 * value. The block goes into a per-document "<DocumentId>.par" or is appended to a shared meta
 * file. Export handles the paths, the file copy and the write. ActiveFieldsOnlyToINIExportString
 * builds the block and rethrows any error after logging it. Each block starts with a "Document:"
 * line and ends with an empty line, which keeps blocks apart in the shared file.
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
    public class IniExport : DocumentExportBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(IniExport));

        public override void Export(DocumentContainer container, Profile profile, List<string> fieldNamesToExport, string exportDirectory, string targetMetaFileName = "", bool fullimagepath = false, bool exportPages = false)
        {
            if (exportPages) throw new NotImplementedException("Seitenexport ist für den Ini Export nicht implementiert");
            // appendFile is true only when there is a shared meta file, so a per-document .par is
            // overwritten each time.
            bool appendFile = !String.IsNullOrEmpty(targetMetaFileName);
            string targetDir = String.IsNullOrEmpty(targetMetaFileName) ? container.Header.DocumentId + "\\" : "";
            var containerFile = container.GetFirstDocumentFile();
            var documentFileName = Path.Combine(exportDirectory, targetDir + $"{Path.GetFileName(containerFile.FileName)}");
            string fileName = String.IsNullOrEmpty(targetMetaFileName) ? Path.Combine(Path.Combine(exportDirectory, container.Header.DocumentId.ToString()), container.Header.DocumentId + ".par") : Path.Combine(new [] { Path.Combine(exportDirectory, targetMetaFileName) });
            string theDir = Path.GetDirectoryName(documentFileName);
            if (!Directory.Exists(theDir)) Directory.CreateDirectory(theDir);
            File.WriteAllBytes(documentFileName, containerFile.FileContent);
            string pathForIndex = "";
            // PathToImage is written only for the shared file, as the bare file name unless
            // fullimagepath is set.
            if (targetMetaFileName.Length > 0)
            {
                pathForIndex = documentFileName;
                if (!(fullimagepath)) pathForIndex = Path.GetFileName(documentFileName);
            }

            string exportString = ActiveFieldsOnlyToINIExportString(container, profile, pathForIndex, fieldNamesToExport);
            using (StreamWriter sr = new StreamWriter(fileName, appendFile, Encoding.Default))
            {
                sr.Write(exportString);
            }
        }

        private string ActiveFieldsOnlyToINIExportString(DocumentContainer doc, Profile p, string filePath, List<string> fieldNamesToExport)
        {
            string result = "";
            try
            {
                StringBuilder ret = new StringBuilder();
  
                // Example: DocumentId 42, client field "ClientNo" = "7", Amount "10", Date present
                // but empty, Note missing and path "scan.pdf" give the lines "Document: 42",
                // "ClientNo = 7", "Amount = 10", "Date =''", "Note=''", "PathToImage = scan.pdf"
                // and an empty line (assuming the labels equal the keys).
                ret.AppendLine("Document: " + doc.Header.DocumentId);

                var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
                string clientNumberFieldName = clientService.GetClientNumberFieldName(p.Id);
                // The client line is added only when the profile defines a client number field
                // name; a missing or null field writes "Name=''" without spaces.
                if (!string.IsNullOrEmpty(clientNumberFieldName))
                {
                    if (doc.FieldCollection.ContainsKey(clientNumberFieldName))
                    {
                        var field = doc.FieldCollection[clientNumberFieldName];
                        if (field != null)
                        {
                            ret.AppendLine(clientNumberFieldName + " = " + field.Text);
                        }
                        else
                        {
                            ret.AppendLine(clientNumberFieldName + "=''");
                        }
                    }
                    else
                    {
                        ret.AppendLine(clientNumberFieldName + "=''");
                    }
                }

                var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
                foreach (string fieldName in fieldNamesToExport)
                {
                    // A present field is labelled with its FieldName: empty text gives "Name =''"
                    // and any other text gives "Name = value". A missing or null field gives
                    // "key=''".
                    if (doc.FieldCollection.ContainsKey(fieldName))
                    {
                        var field = doc.FieldCollection[fieldName];
                        if (field != null)
                            ret.AppendLine(field.FieldName + " =" + (string.IsNullOrEmpty(field.Text) ? "''" : " " + field.Text));
                        else
                        {
                            ret.AppendLine(fieldName + "=''");
                        }
                    }
                    else
                    {
                        ret.AppendLine(fieldName + "=''");
                    }
                }
                if (filePath.Length > 0) ret.AppendLine("PathToImage = " + filePath);
                // The blank line ends the block, so blocks appended to a shared file stay
                // separate.
                ret.AppendLine("");
                result = ret.ToString();
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled) _log.Error("Fehler beim Erstellen des INI Index-Datensatzes  (" + doc.Header.DocumentId + "): " + ex);
                throw;
            }

            return result;
        }
    }


}
