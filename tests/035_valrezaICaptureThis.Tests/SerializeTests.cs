using System.Drawing;
using System.IO;
using Xunit;

namespace valreza.ICaptureThis.Tests
{
    public class SerializeTests
    {
        private static OCRResultsSDK Sample()
        {
            var results = new OCRResultsSDK { DocPages = 2, Rechnungsnr = new OCRResultSDK("RE-4711", new Rectangle(10, 20, 30, 40), 1, 3) };
            results.supplier.Bank1 = new Bank(new OCRResultSDK("37040044", Rectangle.Empty, 1, 5), new OCRResultSDK("532013000", Rectangle.Empty, 1, 5));
            return results;
        }

        [Fact]
        public void ResultsRoundTripThroughXmlFiles()
        {
            var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            Assert.True(Serialize.OCRResultsToXML(Sample(), file));
            var read = Serialize.XMLtoOCRResults(file);
            Assert.Equal(2, read.DocPages);
            Assert.Equal("RE-4711", read.Rechnungsnr.Value);
            Assert.Equal(new Rectangle(10, 20, 30, 40), read.Rechnungsnr.Region);
            Assert.Equal("532013000", read.supplier.Bank1.AccountNr.Value);
        }

        [Fact]
        public void ResultsRoundTripThroughBinaryFiles()
        {
            var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Serialize.PutFile(Serialize.Bin_Serialize(Sample()), file);
            var read = (OCRResultsSDK)Serialize.Bin_DeSerialize(Serialize.GetFile(file));
            Assert.Equal(3, read.Rechnungsnr.Line);
        }

        [Fact]
        public void AnUnreadableXmlFileNamesTheFile()
        {
            var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            File.WriteAllText(file, "<broken");
            var ex = Assert.ThrowsAny<System.Exception>(() => Serialize.XMLtoOCRResults(file));
            Assert.Equal(Path.GetFileName(file), ex.Message);
        }
    }
}
