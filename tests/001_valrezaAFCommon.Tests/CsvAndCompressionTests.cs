using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using valreza.AF.Common.CSV;
using valreza.AF.Common.CSVImportExport;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Tools;
using Xunit;

namespace valreza.AF.Common.Tests
{
    public class CsvAndCompressionTests
    {
        [Fact]
        public void CsvWrittenAndReadBackKeepsQuotedCells()
        {
            var table = new DataTable();
            table.Columns.Add("Ort");
            table.Columns.Add("Name");
            table.Rows.Add("Köln", "Müller; Söhne");
            table.Rows.Add("Bonn", "Der \"Laden\"");
            var converter = new CSVtoDataTableConverter();

            string csv = converter.WriteToString(table, CSVConfig.DEFAULT);
            DataTable read = converter.ReadFromString(csv, CSVConfig.DEFAULT);

            Assert.Equal(new[] { "Ort", "Name" }, read.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(2, read.Rows.Count);
            Assert.Equal("Müller; Söhne", read.Rows[0]["Name"]);
            Assert.Equal("Der \"Laden\"", read.Rows[1]["Name"]);
            Assert.Equal("Bonn", read.Rows[1]["Ort"]);
        }

        [Fact]
        public void QuotedFirstCellOfALineKeepsItsSeparator()
        {
            DataTable read = new CSVtoDataTableConverter().ReadFromString("\"Name; Firma\";Ort\r\n\"Müller; Söhne\";Köln\r\n", CSVConfig.DEFAULT);

            Assert.Equal(new[] { "Name; Firma", "Ort" }, read.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal("Müller; Söhne", read.Rows[0][0]);
            Assert.Equal("Köln", read.Rows[0]["Ort"]);
        }

        [Fact]
        public void TabSeparatedExportWritesDefaultsAndReadsBackFromText()
        {
            var settings = new CSVImportExportSettings();
            settings.StructureSettings.FieldSeparator = '\t';
            settings.StructureSettings.HasFieldHeader = true;
            settings.FieldSettings.Fields.Add(new CSVImportExportField { SourceFieldname = "Nr", DestinationFieldname = "Nr" });
            settings.FieldSettings.Fields.Add(new CSVImportExportField { SourceFieldname = "Menge", DestinationFieldname = "Menge", DefaultValue = "0" });
            var table = new DataTable();
            table.Columns.Add("Nr");
            table.Columns.Add("Menge");
            table.Rows.Add("4711", System.DBNull.Value);
            table.Rows.Add("4712", "3");
            string file = Path.GetTempFileName();
            var writer = new CSVWriter();
            writer.Initialize(settings);

            writer.WriteTableToFile(table, file, false);

            Assert.Equal(new[] { "Nr\tMenge", "4711\t0", "4712\t3" }, File.ReadAllLines(file));
            var reader = new CSVReader();
            reader.InitializeWithContent(File.ReadAllText(file), settings);
            DataTable read = reader.ReadIntoDataTable();
            Assert.Equal(new[] { "0", "3" }, read.Rows.Cast<DataRow>().Select(r => r["Menge"]));
            File.Delete(file);
        }

        [Fact]
        public void CsvSeparatorIsDetected()
        {
            var config = new CSVConfig { AutoDetectColumnSeparator = true };
            var read = new CSVtoDataTableConverter().ReadFromString("Key,Value\r\nA,1\r\nB,2\r\n", config);

            Assert.Equal(',', config.ColumnSeparator);
            Assert.Equal("2", read.Rows[1]["Value"]);
        }

        [Fact]
        public void CompressedDataUnzipsToTheOriginal()
        {
            byte[] data = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("Rechnung 4711 ", 200)));
            var compressor = new ByteArrayCompressor();

            byte[] zipped = compressor.ZipArray(data);

            Assert.True(zipped.Length < data.Length / 10);
            Assert.Equal(data, compressor.UnzipArray(zipped));
        }

        [Fact]
        public void ObjectsSurviveTheIonicZipRoundTrip()
        {
            var zipped = new[] { "a", "b", "c" }.ToZipByteArray();

            Assert.Equal(new[] { "a", "b", "c" }, zipped.ToObjectFromZipByteArray<string[]>());
        }
    }
}
