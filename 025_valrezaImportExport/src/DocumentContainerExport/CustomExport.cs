/*
 * Exports a container the same way as the other exporters but leaves the index content to a
 * Converter delegate supplied by the caller. It copies the first document file to the same paths
 * the CSV exporter uses. It then writes whatever string Converter returns to the per-document
 * "<DocumentId>.csv", or appends it to the shared file when a meta file name is given.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using valreza.AF.Common;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;

namespace valreza.ImportExport.DocumentContainerExport
{
    public class CustomExport : DocumentExportBase
    {
        /// <summary>
        /// When this is null, Export still copies the document file but creates no index file.
        /// </summary>
        public Func<DocumentContainerBase, string> Converter { get; set; }

        public override void Export(DocumentContainer container, Profile profile, List<string> fieldNamesToExport, string exportDirectory, string targetMetaFileName = "", bool fullimagepath = false, bool exportPages = false)
        {
            if (exportPages) throw new NotImplementedException("Seitenexport ist für den Custom Export nicht implementiert");

            bool appendFile = !String.IsNullOrEmpty(targetMetaFileName);
            string targetDir = String.IsNullOrEmpty(targetMetaFileName) ? container.Header.DocumentId + "\\" : "";
            var containerFile = container.GetFirstDocumentFile();
            var documentFileName = Path.Combine(exportDirectory, targetDir + $"{Path.GetFileName(containerFile.FileName)}");
            string fileName = String.IsNullOrEmpty(targetMetaFileName) ? Path.Combine(Path.Combine(exportDirectory, container.Header.DocumentId.ToString()), container.Header.DocumentId + ".csv") : Path.Combine(exportDirectory, targetMetaFileName);
            string theDir = Path.GetDirectoryName(documentFileName);
            if (!Directory.Exists(theDir)) Directory.CreateDirectory(theDir);
            File.WriteAllBytes(documentFileName, containerFile.FileContent);
            string pathForIndex = "";
            if(targetMetaFileName.Length > 0)
            {
                pathForIndex = documentFileName;
                if (!(fullimagepath)) pathForIndex = Path.GetFileName(documentFileName);
            }

            // Converter gets only the container and its result is written unchanged, so any header
            // row or line break has to come from the delegate.
            if (Converter != null)
            {
                using (StreamWriter sr = new StreamWriter(fileName, appendFile, Encoding.Default))
                {
                    sr.Write(Converter(container));
                }
            }
        }

    }



}
