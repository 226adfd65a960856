using System.IO;
using System.Linq;
using System.Xml.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.PageOcr.Abbyy;
using valreza.AF.Common.PageOcr.Valreza;
using Xunit;

namespace valreza.AF.Common.Tests
{
    public class OcrReadingTests
    {
        private const string InternalOcrXml =
            "<!--XML document generated using CaptureThis! Internal OCR FORMAT-->\n" +
            "<document><version>1.0</version><source file=\"scan.tif\" /><pages>\n" +
            "<page page=\"1\" dpix=\"300\" dpiy=\"300\" width=\"2480\" height=\"3508\">\n" +
            "<wd l=\"100\" t=\"100\" r=\"300\" b=\"140\">Rechnung</wd>\n" +
            "<wd l=\"320\" t=\"102\" r=\"400\" b=\"140\">Nr</wd>\n" +
            "<wd l=\"100\" t=\"400\" r=\"260\" b=\"440\">Betrag</wd>\n" +
            "<wd l=\"300\" t=\"400\" r=\"340\" b=\"440\">12</wd><wd l=\"341\" t=\"430\" r=\"350\" b=\"440\">,</wd>" +
            "<wd l=\"351\" t=\"400\" r=\"390\" b=\"440\">50</wd>\n" +
            "</page>\n" +
            "<page page=\"2\" dpix=\"0\" dpiy=\"0\" width=\"2480\" height=\"3508\">\n" +
            "<wd l=\"100\" t=\"100\" r=\"200\" b=\"140\">Seite&amp;amp;2</wd>\n" +
            "</page></pages></document>";

        private static string WriteTemp(string content)
        {
            var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".ocr");
            File.WriteAllText(file, content);
            return file;
        }

        [Fact]
        public void ReadsTheInternalFormatIntoPagesLinesAndWords()
        {
            var file = WriteTemp(InternalOcrXml);
            Assert.Equal(OcrType.InternalOcrFormat, file.GetOcrType());
            Assert.IsType<ValrezaOcrPlugin>(file.GetOcrPlugin());

            MultiPageResultReader reader = new MultiPageResultReaderFactory().Create(file);

            Assert.Equal(2, reader.PageCount);
            var first = reader.OcrPages.First();
            // A separator that touches its neighbours is joined with them.
            Assert.Equal(new[] { "Rechnung", "Nr", "Betrag", "12,50" }, first.Words.Select(w => w.Text).ToArray());
            Assert.Equal(200, first.Words[0].Region.Width);
            Assert.Equal(2, first.OcrLines.Count);
            Assert.Equal(first.Words[0].Line, first.Words[1].Line);
            // The second page has no resolution and takes the highest one of the document.
            Assert.Equal(300, reader.OcrPages.Last().DpiX);
            // The parser unescapes once and the plugin once more.
            Assert.Equal("Seite&2", reader.OcrPages.Last().Words.Single().Text);

            var text = OcrLinePrinter.Print(reader, true);
            Assert.Contains("Rechnung Nr", text);
            Assert.Contains("Betrag 12,50", text);
        }

        [Fact]
        public void WrittenInternalFormatReadsBackTheSameWords()
        {
            var reader = new MultiPageResultReaderFactory().Create(WriteTemp(InternalOcrXml));
            byte[] data = new ValrezaOcrPlugin().WriteToArray(reader);

            var again = new MultiPageResultReaderFactory().Create(data);

            Assert.Equal(reader.OcrPages.SelectMany(p => p.Words).Select(w => w.Text + w.Region),
                again.OcrPages.SelectMany(p => p.Words).Select(w => w.Text + w.Region));
        }

        [Fact]
        public void UnknownFormatIsNotAssignedToAnEngine()
        {
            var file = WriteTemp("line one\nline two\nline three\nline four\nline five\n");
            Assert.Equal(OcrType.Unknown, file.GetOcrType());
            Assert.Null(file.GetOcrPlugin());
        }

        [Fact]
        public void MaxWordsStopsReadingAfterTheLimit()
        {
            var reader = new MultiPageResultReaderFactory().Create(WriteTemp(InternalOcrXml), 1);
            var first = reader.OcrPages.First();
            // The check follows the Add, so a limit of 1 keeps two words.
            Assert.Equal(2, first.Words.Length);
            Assert.Equal(OcrInitializeationType.MaxWordBreakUp, first.InitializationType);
        }

        [Fact]
        public void AbbyyPageOverTheWordLimitKeepsTheWordsUpToTheLimit()
        {
            var page = XElement.Parse(
                "<page xmlns=\"http://www.abbyy.com/FineReader_xml/FineReader6-schema-v1.xml\" width=\"2480\" height=\"3508\" resolution=\"300\">" +
                "<charParams l=\"100\" t=\"100\" r=\"120\" b=\"140\" wordStart=\"true\">R</charParams>" +
                "<charParams l=\"120\" t=\"100\" r=\"140\" b=\"140\" wordStart=\"false\">e</charParams>" +
                "<charParams l=\"200\" t=\"100\" r=\"220\" b=\"140\" wordStart=\"true\">N</charParams>" +
                "<charParams l=\"300\" t=\"100\" r=\"320\" b=\"140\" wordStart=\"true\">1</charParams></page>");

            var reader = new AbbyyOcrPlugin().InitializeReader(page, 1, 2);

            Assert.Equal(new[] { "Re", "N" }, reader.Words.Select(w => w.Text));
            Assert.Equal(OcrInitializeationType.MaxWordBreakUp, reader.InitializationType);
        }
    }
}
