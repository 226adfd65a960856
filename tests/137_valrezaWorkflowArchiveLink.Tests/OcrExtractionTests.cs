/*
 * Extends the archive-connection tests with a batch in which one file has no OCR map at all:
 * GetBatch skips that file, writes the requested Abbyy OCR of the other file as scan.ocrXml, and
 * still reports Ok.
 */
using System.IO;
using System.Text;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Enums;
using valreza.CaptureThis.Common.Files;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Workflow.Stations;
using Xunit;

namespace valreza.Workflow.ArchiveLink.Tests
{
    public partial class WorkflowArchiveConnectionTests
    {
        [Fact]
        public void AFileWithoutAnOcrMapIsSkippedAndTheOcrOfTheOtherFilesIsWritten()
        {
            var cover = File("cover.tif", "II*", FileType.TIFF);
            // A null map, not an empty one, is the case under test.
            cover.OcrXmlFiles = null;
            var scan = File("scan.tif", "II*", FileType.TIFF);
            scan.OcrXmlFiles[OcrType.Abbyy] = Encoding.UTF8.GetBytes("<abbyy/>");
            var id = StoreDocument(cover, scan);

            // GetImageFile false limits the output to OCR files.
            var settings = new ArchiveSettings(_folder, id.ToString(), "Eingangsrechnungen", OcrType.Abbyy) { GetImageFile = false };
            new WorkflowArchiveConnection(new SupervisorProxyImpl("127.0.0.1", "18792", false)).GetBatch(settings);

            Assert.Equal(FileStatusInArchive.Ok, settings.FileStatusInArchive);
            Assert.Equal("<abbyy/>", Read(Path.Combine(_folder, "scan.ocrXml")));
        }
    }
}
