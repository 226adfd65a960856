using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Recognition.Configuration;
using valreza.Recognition.LineItems;
using Xunit;

namespace valreza.Recognition.Tests
{
    /// <summary>
    /// Line item (table) extraction on an OCR page: the header finder hands the headers it found to
    /// the line item structure, which finds the cells of each row below them.
    /// </summary>
    public class LineItemTests
    {
        // A table under the headers Menge, Einzelpreis, Gesamt with two rows.
        private const string TableOcrXml =
            "<!--XML document generated using CaptureThis! Internal OCR FORMAT-->\n" +
            "<document><version>1.0</version><source file=\"scan.tif\" /><pages>\n" +
            "<page page=\"1\" dpix=\"300\" dpiy=\"300\" width=\"2480\" height=\"3508\">\n" +
            "<wd l=\"200\" t=\"1000\" r=\"330\" b=\"1040\">Menge</wd>" +
            "<wd l=\"600\" t=\"1000\" r=\"830\" b=\"1040\">Einzelpreis</wd>" +
            "<wd l=\"1000\" t=\"1000\" r=\"1150\" b=\"1040\">Gesamt</wd>\n" +
            "<wd l=\"300\" t=\"1100\" r=\"325\" b=\"1140\">2</wd>" +
            "<wd l=\"720\" t=\"1100\" r=\"830\" b=\"1140\">10,00</wd>" +
            "<wd l=\"1040\" t=\"1100\" r=\"1150\" b=\"1140\">20,00</wd>\n" +
            "<wd l=\"300\" t=\"1200\" r=\"325\" b=\"1240\">3</wd>" +
            "<wd l=\"740\" t=\"1200\" r=\"830\" b=\"1240\">5,50</wd>" +
            "<wd l=\"1040\" t=\"1200\" r=\"1150\" b=\"1240\">16,50</wd>\n" +
            "</page></pages></document>";

        private static SinglePageResultReader ReadPage()
        {
            var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".ocr");
            File.WriteAllText(file, TableOcrXml);
            return new MultiPageResultReaderFactory().Create(file).OcrPages.First();
        }

        private static LineItemConfiguration Column(string field, string header, string regex)
        {
            return new LineItemConfiguration { Fieldname = field, LinkedHeader = header, Regexes = new[] { regex } };
        }

        [Fact]
        public void HeaderStructureFindsTheColumnsOfEachRow()
        {
            var page = ReadPage();
            var headerFinder = new LineItemHeaderFinder();
            headerFinder.HeaderFields = new Dictionary<int, List<RecognitionResult>>
            {
                { 1, page.OcrLines[0].InnerItems.Select(w => new RecognitionResult { ItemName = w.Text, Text = w.Text, Region = w.Region, Page = 1, Line = w.Line }).ToList() }
            };
            var structure = new LineItemStructure
            {
                LineItemConfiguration = new[] { Column("Quantity", "Menge", "^\\d+$"), Column("UnitPrice", "Einzelpreis", "^\\d+,\\d{2}$"), Column("TotalPrice", "Gesamt", "^\\d+,\\d{2}$") }
            };
            structure.InitializeStructureConfigurations();
            headerFinder.HeaderStructure = structure;
            headerFinder.InitializeHeaderStructure(1);

            var rows = page.OcrLines.Skip(1).Select(l => structure.GetRow(l, page, false, 0, new ScriptConfiguration())).ToList();

            Assert.Equal(new[] { "2", "10,00", "20,00" }, new[] { "Quantity", "UnitPrice", "TotalPrice" }.Select(c => rows[0].Columns[c].Text));
            Assert.Equal(new[] { "3", "5,50", "16,50" }, new[] { "Quantity", "UnitPrice", "TotalPrice" }.Select(c => rows[1].Columns[c].Text));
            Assert.True(rows[1].GoodRow);
        }

        [Fact]
        public void PriceCalculationMarksRowsWhoseQuantityTimesUnitPriceIsTheTotal()
        {
            var table = new LineItemDataTable("Positions");
            foreach (var column in new[] { "Quantity", "UnitPrice", "TotalPrice" })
                table.Columns.Add(column);
            var good = table.CreateNewRow();
            var wrong = table.CreateNewRow();
            foreach (var cells in new[] { new { Row = good, Texts = new[] { "2", "10,00", "20,00" } }, new { Row = wrong, Texts = new[] { "3", "5,50", "20,00" } } })
            {
                cells.Row.AddDataCell("Quantity", cells.Texts[0]);
                cells.Row.AddDataCell("UnitPrice", cells.Texts[1]);
                cells.Row.AddDataCell("TotalPrice", cells.Texts[2]);
            }

            new PriceCalculationValidation { QuantityColumn = "Quantity", UnitPriceColumn = "UnitPrice", TotalPriceColumn = "TotalPrice" }.Validate(table);

            Assert.True(good.PriceCalculationValid);
            Assert.True(good["UnitPrice"].Validity.IsSafe());
            Assert.True(wrong.PriceCalculationPossible);
            Assert.False(wrong.PriceCalculationValid);
        }
    }
}
