using System;
using System.Data;
using System.IO;
using System.Linq;
using valreza.AF.Common.PageOcr;
using valreza.Recognition.Learning;
using Xunit;

namespace valreza.Recognition.Tests
{
    public class LearnedDoctypeTests
    {
        private static MultiPageResultReader WriteAndReadOcr(string folder, string name, params string[] words)
        {
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, name + ".xml");
            string wds = string.Concat(words.Select((w, i) =>
                $"<wd l=\"200\" t=\"{300 + i * 200}\" r=\"{200 + w.Length * 40}\" b=\"{340 + i * 200}\">{w}</wd>\n"));
            File.WriteAllText(file,
                "<!--XML document generated using CaptureThis! Internal OCR FORMAT-->\n" +
                "<document><version>1.0</version><source file=\"" + name + ".tif\" /><pages>\n" +
                "<page page=\"1\" dpix=\"300\" dpiy=\"300\" width=\"2480\" height=\"3508\">\n" + wds + "</page></pages></document>");
            return new MultiPageResultReaderFactory().Create(file);
        }

        // The doctype learned on a training document (value and region, as the learning table stores it) is
        // found again on a new document that has the value at that place, and not on one that lacks it.
        [Fact]
        public void LearnedDoctypeIsFoundWhereItsValueStands()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var training = WriteAndReadOcr(folder, "training", "RECHNUNG", "Lieferant GmbH");
            var learnedItem = training.GetPage(1).Words.First(w => w.Text == "RECHNUNG");

            var table = new DataTable();
            foreach (var column in new[] { "Region", "Value", "DoctypeId", "Id" })
                table.Columns.Add(column, typeof(string));
            table.Columns.Add("Counter", typeof(int));
            table.Columns.Add("Startposition", typeof(int));
            table.Rows.Add(learnedItem.Region.ToString(), "RECHNUNG", "3", "17", 1, -1);

            var invoice = WriteAndReadOcr(folder, "invoice", "RECHNUNG", "Andere Firma AG");
            var letter = WriteAndReadOcr(folder, "letter", "ANSCHREIBEN", "Andere Firma AG");

            var found = new DocTypeField().FindDoctype(table, invoice);
            Assert.NotNull(found);
            Assert.Equal("3", found.DocTypeName);
            Assert.Null(new DocTypeField().FindDoctype(table, letter));
        }
    }
}
