using System.Data;
using System.Linq;
using System.Text;
using valreza.AF.Common.CSV;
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
