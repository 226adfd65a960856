/*
 * Exports a recognized document into a folder named after the profile. The document is first
 * translated into a container. The registration code, DataMatrix and barcode properties are added
 * to the shared XmlExportToSingleFile instance's export list. When the document's container is a
 * DocumentContainer, the original file's bytes are written to that folder, and an XML file with
 * the same base name is exported next to them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using valreza.CaptureThis.Common.Assemblies;
using valreza.ImportExport.DocumentContainerExport;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Workflow.Core;

namespace valreza.Workflow.PostProcessing.Example
{
    [Programmability("Export aus Erkennung", 999999)]
    public class ExportInPostProcessing : IPostProcessing
    {
        private readonly XmlExportToSingleFile _exportLogic;

        /// <summary>
        /// Konstruktor.
        /// </summary>
        public ExportInPostProcessing()
        {
            _exportLogic = new XmlExportToSingleFile(true);
        }


        public void Process(RecognitionDocument document, Profile profile)
        {
            if (document == null) throw new ArgumentNullException(nameof(document));
            if (profile == null) throw new ArgumentNullException(nameof(profile));
            var docTranslator = new DocumentTranslation.RecognitionDocumentToDocumentContainer();
            var documentContainer = docTranslator.Translate(document, profile);
            _exportLogic.PropertiesToExport.Add(PropertyToExport.RegistrationCode);
            _exportLogic.PropertiesToExport.Add(PropertyToExport.DataMatrix);
            _exportLogic.PropertiesToExport.Add(PropertyToExport.Barcode);
            // For example, profile "Invoices" gives c:\RecExport\Invoices. The folder is created
            // when it is missing, and CreateDirectory also creates any missing parent folders.
            var exportLocation = Path.Combine(@"c:\RecExport\", profile.Name);
            if (!Directory.Exists(exportLocation))
            {
                Directory.CreateDirectory(exportLocation);
            }
            // Nothing is written unless the container is a DocumentContainer, though the
            // translation and the list additions above have already run by then.
            var docContainer = document.DocumentContainer as DocumentContainer;
            if (docContainer != null)
            {
                var docFile = docContainer.GetDocumentFile(document.OriginalFileName);
                // GetFileName drops the source directory, so C:\in\a.tif is written as
                // c:\RecExport\Invoices\a.tif and its XML as c:\RecExport\Invoices\a.xml.
                var dstFile = Path.Combine(exportLocation, Path.GetFileName(document.OriginalFileName));
                File.WriteAllBytes(dstFile, docFile.FileContent);
                _exportLogic.Export(documentContainer, profile, (List<string>)null, exportLocation, Path.Combine(exportLocation, Path.GetFileNameWithoutExtension(document.OriginalFileName) + ".xml"), false, true, (List<string>)null);
            }
        }
    }
}
