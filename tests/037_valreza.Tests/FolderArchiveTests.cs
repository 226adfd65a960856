using System;
using System.IO;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Files;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using Xunit;

// FolderArchive's test changes the working directory.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace valreza.QualityAssurance.Tests
{
    public class FolderArchiveTests
    {
        private static void Shell(string command, string directory)
        {
            var info = new System.Diagnostics.ProcessStartInfo("sh", "-c \"" + command.Replace("\"", "\\\"") + "\"") { WorkingDirectory = directory, UseShellExecute = false };
            using (var process = System.Diagnostics.Process.Start(info))
                process.WaitForExit();
        }

        [Fact]
        public void GetBatch_copies_the_document_and_its_xml_of_the_batch_id()
        {
            var oldDirectory = Environment.CurrentDirectory;
            var work = Path.Combine(Path.GetTempPath(), "folderarchive-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(work);
            try
            {
                Environment.CurrentDirectory = work;
                // The default test profile's tree is "Z:\QM\VMF\Produktivtest_Kreditoren", below the working
                // directory here; its index file "files.bin" names the folder of each batch's XML.
                var folder = Path.Combine(work, "Belege");
                Directory.CreateDirectory(folder);
                File.WriteAllText(Path.Combine(folder, "B1.tif"), "TIFF B1");
                File.WriteAllText(Path.Combine(folder, "B1.xml"), "<Document Id=\"B1\"/>");
                Directory.CreateDirectory(Path.Combine(work, "Z:", "QM", "VMF", "Produktivtest_Kreditoren"));
                valreza.AF.Common.Serialization.BinarySerializer.Serialize(
                    new System.Collections.Generic.Dictionary<string, string> { { "B1.xml", folder } }, @"Z:\QM\VMF\Produktivtest_Kreditoren\files.bin");
                // Mono writes that name below Z:/QM/VMF/ but looks for it as one file name.
                Shell("cp Z:/QM/VMF/Produktivtest_Kreditoren/files.bin 'Z:\\QM\\VMF\\Produktivtest_Kreditoren\\files.bin'", work);

                var archive = new AssemblyService().GetInterfaceObject<IArchiveConnection>("valreza.QualityAssurance.GetBatches.FolderArchive, valreza.QualityAssurance");
                var settings = new ArchiveSettings(Path.Combine(work, "out", "doc.tif"), "B1", "Kreditoren", OcrType.None);
                Directory.CreateDirectory(Path.Combine(work, "out"));
                archive.GetBatch(settings);

                Assert.Equal("TIFF B1", File.ReadAllText(Path.Combine(work, "out", "doc.tif")));
                Assert.Equal("<Document Id=\"B1\"/>", File.ReadAllText(Path.Combine(work, "out", "doc.xml")));
                Assert.Equal("B1.tif", settings.ShortFileName);
                // B2 has no document beside its XML, so it is not in the index: nothing is copied.
                var unknown = new ArchiveSettings(Path.Combine(work, "out", "b2.tif"), "B2", "Kreditoren", OcrType.None);
                archive.GetBatch(unknown);
                Assert.False(File.Exists(unknown.DestinationPath));
                Assert.Null(unknown.ShortFileName);

            }
            finally
            {
                Environment.CurrentDirectory = oldDirectory;
                Shell("rm -rf '" + work + "'", Path.GetTempPath());
            }
        }
    }
}
