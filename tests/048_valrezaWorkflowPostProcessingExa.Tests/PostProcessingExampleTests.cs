/*
 * Tests three plug-ins of the post-processing example assembly. Each is created by its
 * assembly-qualified type name through AssemblyService and driven only through its interface. One
 * flags a recognition document and its container for dark processing. One exports the document
 * file and an XML of its final results into a folder named after the profile. One copies a
 * companion file that lies beside a scan into the profile's export location. Each test builds its
 * document and profile in memory and uses its own temp folder, so runs share no files.
 */
using System;
using System.IO;
using System.Xml.Linq;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.ImportExport.Tests;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using Xunit;

namespace valreza.Workflow.PostProcessing.Example.Tests
{
    public class PostProcessingExampleTests
    {
        /// <summary>
        /// Prefixes the namespace and appends the assembly name, so "AllSafePostProcessing"
        /// resolves to the class of that name in the valreza.Workflow.PostProcessing.Example
        /// assembly; T must be an interface that class implements.
        /// </summary>
        private static T Create<T>(string typeName) =>
            new AssemblyService().GetInterfaceObject<T>("valreza.Workflow.PostProcessing.Example." + typeName + ", valreza.Workflow.PostProcessing.Example");

        [Fact]
        public void AllSafeMarksTheDocumentAndItsContainerForDarkProcessing()
        {
            var container = new DocumentContainer();
            // The container is reachable only through the document, so the CanProcessDark
            // assertion shows the plug-in follows that link.
            var document = new RecognitionDocument { DocumentContainer = container };

            Create<IPostProcessing>("AllSafePostProcessing").Process(document, new Profile());

            Assert.True(document.AllSafe);
            Assert.True(container.CanProcessDark);
        }

        [Fact]
        public void ExportWritesTheDocumentFileAndItsXmlIntoTheProfilesFolder()
        {
            var amount = new Field { Id = 7, Name = "Betrag", InternalName = "Amount" };
            // The delegate returns the same field for GetField and TryGetField when the first
            // argument is the id 7 or the name "Betrag", and null for every other call. This lets
            // the export look the amount up by either key.
            ServiceFake<IFieldService>.Bind((m, a) => (m == "GetField" || m == "TryGetField") && (Equals(a[0], 7) || Equals(a[0], "Betrag")) ? amount : null);
            var container = new DocumentContainer();
            // The bytes 1, 2, 3 are what the exported scan.pdf must hold, byte for byte.
            container.DocumentFiles.Add(new DocumentContainerFile("scan.pdf", new byte[] { 1, 2, 3 }));
            var document = new RecognitionDocument { DocumentContainer = container, ArchiveId = Guid.NewGuid().ToString(), OriginalFileName = "scan.pdf" };
            // The single final result whose text "10,00" is later read back as the first Field
            // element under Fields in scan.xml.
            document.AddFinalResult(amount, new RecognitionResult { FieldId = 7, FieldName = "Betrag", Text = "10,00" });
            var profile = new Profile { Id = 3, Name = "Rechnung" };
            // The example writes below the fixed drive path c:\RecExport; Mono maps it below the current folder
            // (MONO_IOMAP), where the profile's folder is made first as it would stand on a Windows server.
            var previous = Directory.GetCurrentDirectory();
            // A new folder per run keeps the mapped drive path of repeated runs apart.
            var work = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "048_" + Guid.NewGuid().ToString("N"))).FullName;
            var exportLocation = Directory.CreateDirectory(Path.Combine(work, "c:", "RecExport", "Rechnung")).FullName;
            // The current directory is process-wide, which is why the finally block restores it
            // before the folder is removed.
            Directory.SetCurrentDirectory(work);
            try
            {
                Create<IPostProcessing>("ExportInPostProcessing").Process(document, profile);

                Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(exportLocation, "scan.pdf")));
                // The XML takes the original file name with its extension swapped, so scan.pdf
                // gives scan.xml.
                Assert.Equal("10,00", XDocument.Load(Path.Combine(exportLocation, "scan.xml")).Root.Element("Fields").Element("Field").Value);
            }
            finally
            {
                Directory.SetCurrentDirectory(previous);
                // the mapped names hold backslashes that Directory.Delete maps again
                System.Diagnostics.Process.Start("rm", "-rf \"" + work + "\"").WaitForExit();
            }
        }

        [Fact]
        public void PreInputCopiesTheCompanionFileIntoTheExportLocationOfTheProfile()
        {
            // Every path of this test lies inside this one temp folder, which is deleted at the
            // end.
            var input = Path.Combine(Path.GetTempPath(), "048_" + Guid.NewGuid().ToString("N"));
            var export = Path.Combine(input, "export");
            Directory.CreateDirectory(export);
            var scan = Path.Combine(input, "a.tif");
            File.WriteAllText(scan, "tif");
            File.WriteAllText(Path.Combine(input, "a.welvorio_comp"), "companion");
            var profile = new Profile();
            // The plug-in takes its target folder from the ExportLocation setting of the station
            // keyed "export" in the profile's workflow config.
            profile.WorkflowConfig.StationSettings["export"] = new StationSettings();
            profile.WorkflowConfig.StationSettings["export"].Settings["ExportLocation"] = export;
            var preInput = Create<IPreInputFileProcessing>("PreInputFileProcessingExample");

            // Called as an attachment, the scan must not bring its companion file into the export
            // folder.
            preInput.Process(scan, profile, null, isAttatchment: true);
            Assert.False(File.Exists(Path.Combine(export, "a.welvorio_comp")));

            // Called as a normal input, the companion with the scan's base name (a.tif gives
            // a.welvorio_comp) is copied into the export folder with its content unchanged.
            preInput.Process(scan, profile, null);
            Assert.Equal("companion", File.ReadAllText(Path.Combine(export, "a.welvorio_comp")));
            Directory.Delete(input, true);
        }
    }
}
