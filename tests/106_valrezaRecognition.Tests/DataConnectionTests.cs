using System;
using System.Collections.Generic;
using System.IO;
using valreza.CaptureThis.Common.Recognition;
using VistaDB.Provider;
using Xunit;

namespace valreza.Recognition.Tests
{
    /// <summary>
    /// The master-data and validation sources of a recognition script: the script names its connections file, the
    /// script processor loads and initializes the connections in it, and a field's database validator accepts only
    /// the words that the source holds.
    /// </summary>
    public class DataConnectionTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "106-" + Guid.NewGuid().ToString("N"));
        private const string Identifier = "5f0c2a56-7d3e-4a43-9a5e-0b4c1d2e3f40";

        private const string OcrXml =
            "<!--XML document generated using CaptureThis! Internal OCR FORMAT-->\n" +
            "<document><version>1.0</version><source file=\"invoice.tif\" /><pages>\n" +
            "<page page=\"1\" dpix=\"300\" dpiy=\"300\" width=\"2480\" height=\"3508\">\n" +
            "<wd l=\"100\" t=\"100\" r=\"400\" b=\"140\">Lieferant</wd>\n" +
            "<wd l=\"600\" t=\"100\" r=\"900\" b=\"140\">lief-9999</wd>\n" +
            "<wd l=\"100\" t=\"300\" r=\"400\" b=\"340\">Kreditor</wd>\n" +
            "<wd l=\"600\" t=\"300\" r=\"900\" b=\"340\">lief-1001</wd>\n" +
            "</page></pages></document>";

        // One field, the supplier number, checked against the column "SupplierNo" of the connection.
        private const string Script =
            "<Valreza.RecognitionScript><Script>\n" +
            "<Property Name=\"ScriptProcessor\" Type=\"valreza.Recognition.ScriptProcessor, valreza.Recognition\"><Value>\n" +
            "<Property Name=\"DatabaseConfigurationFile\" Type=\"System.String\" Value=\"connections.xml\" />\n" +
            "<Property Name=\"RecognitionSteps\" Type=\"System.Collections.Generic.List`1[[valreza.Recognition.IRecognitionStep, valreza.Recognition]]\">\n" +
            "<Key Type=\"System.Int32\" Value=\"0\" />\n" +
            "<Value Type=\"valreza.Recognition.RecognitionField, valreza.Recognition\">\n" +
            "<Property Name=\"ItemName\" Type=\"System.String\" Value=\"SupplierNo\" />\n" +
            "<Property Name=\"FieldValidator\" Type=\"valreza.Recognition.Recognition.FieldValidator.ValidationDatabase, valreza.Recognition\">\n" +
            "<Property Name=\"ColumnName\" Type=\"System.String\" Value=\"SupplierNo\" />\n" +
            "<Property Name=\"CheckUpperCase\" Type=\"System.Boolean\" Value=\"True\" />\n" +
            "<Property Name=\"ConnectionIdentifier\" Type=\"System.Guid\" Value=\"" + Identifier + "\" />\n" +
            "</Property>\n" +
            "</Value></Property>\n" +
            "</Value></Property>\n" +
            "</Script></Valreza.RecognitionScript>";

        public DataConnectionTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private static string Connections(string type, string properties)
        {
            return "<DataConnections><Property Name=\"Container\" Type=\"valreza.Recognition.ScriptDataConnection.DataConnectionContainer, valreza.Recognition\">\n" +
                "<Property Name=\"DataConnections\" Type=\"System.Object[]\"><Key Type=\"System.Int32\" Value=\"0\" />\n" +
                "<Value Type=\"" + type + ", valreza.Recognition\">\n" +
                "<Property Name=\"Name\" Type=\"System.String\" Value=\"Suppliers\" />\n" +
                "<Property Name=\"Identifier\" Type=\"System.Guid\" Value=\"" + Identifier + "\" />\n" +
                properties +
                "</Value></Property></Property></DataConnections>";
        }

        private ScriptProcessor RecognizeWithConnections(string connections)
        {
            File.WriteAllText(Path.Combine(folder, "supplier.xml"), Script);
            File.WriteAllText(Path.Combine(folder, "connections.xml"), connections);
            File.WriteAllText(Path.Combine(folder, "invoice.xml"), OcrXml);
            var processor = new ScriptProcessor();
            processor.Initialize(Path.Combine(folder, "supplier.xml"), "", "");
            processor.EnableClassification = false;
            processor.ProcessScript(Path.Combine(folder, "invoice.xml"), null, 0, false);
            return processor;
        }

        // A semicolon-separated file with a header row: its first column is the supplier number.
        [Fact]
        public void SupplierNumberIsAcceptedWhenTheDataFileHoldsIt()
        {
            File.WriteAllText(Path.Combine(folder, "suppliers.csv"), "Nummer;Name\nLIEF-1001;Lieferant GmbH\nLIEF-2002;Andere AG\n");

            var processor = RecognizeWithConnections(Connections("valreza.Core.DataConnection.DataFileValidation",
                "<Property Name=\"Path\" Type=\"System.String\" Value=\"suppliers.csv\" />\n" +
                "<Property Name=\"ColumnDelimiter\" Type=\"System.String\" Value=\";\" />\n" +
                "<Property Name=\"FirstColumnContainsDescription\" Type=\"System.Boolean\" Value=\"True\" />\n" +
                "<Property Name=\"TextFileColumnIndicies\" Type=\"System.Int32[]\"><Key Type=\"System.Int32\" Value=\"0\" /><Value Type=\"System.Int32\" Value=\"0\" /></Property>\n" +
                "<Property Name=\"ColumnNames\" Type=\"System.String[]\"><Key Type=\"System.Int32\" Value=\"0\" /><Value Type=\"System.String\" Value=\"SupplierNo\" /></Property>\n"));

            Assert.Equal("lief-1001", processor.Results.GetResult("SupplierNo", 1).Text);
        }

        // The zip/city improvement on a VistaDB source (its stand-in): the city read next to a known zip code is
        // replaced by the city of that zip code whose alternative name contains it.
        [Fact]
        public void CityIsCorrectedFromTheZipCodeTableOfTheVistaDBSource()
        {
            using (var connection = new VistaDBConnection("Data Source=" + Path.Combine(folder, "cities.vdb3")))
            {
                connection.Open();
                var command = connection.CreateCommand();
                command.CommandText = "CREATE TABLE CITY (Zip NVARCHAR(10), City NVARCHAR(50), AlterCity NVARCHAR(50), Soundex NVARCHAR(10)); " +
                    "INSERT INTO CITY VALUES ('50667', 'KÖLN', 'KOELN AM RHEIN', 'K450'); INSERT INTO CITY VALUES ('80331', 'MÜNCHEN', 'MUENCHEN', 'M525')";
                command.ExecuteNonQuery();
            }
            var source = new VistaDBValidation { Path = "\\cities.vdb3", Identifier = new Guid(Identifier), ScriptPath = folder };
            source.Initialize();
            var zip = new RecognitionResult { ItemName = "Zip", Text = "50667" };
            var city = new RecognitionResult { ItemName = "City", Text = "Koeln" };
            var improvement = new ZipCityImprovement { ZipFieldName = "Zip", CityFieldName = "City", FuzzySearchType = FuzzyType.Like, ConnectionIdentifier = source.Identifier };
            improvement.DataConnections = new object[] { source };

            var result = improvement.Improve(new List<RecognitionResult[]> { new[] { zip, city } });

            Assert.Equal(FuzzyType.Like, result.FuzzyType);
            Assert.Equal("KÖLN", city.Text.ToUpper());
        }

        // The invoice-number check of a SQL CE source (its stand-in): the Validations table holds the number's pattern
        // for the supplier found on the page; a number read with a trailing separator is trimmed until it fits.
        [Fact]
        public void InvoiceNumberIsTrimmedToThePatternOfTheSqlCeSource()
        {
            using (var connection = new System.Data.SqlServerCe.SqlCeConnection("Data Source=" + Path.Combine(folder, "validations.sdf")))
            {
                connection.Open();
                var command = connection.CreateCommand();
                command.CommandText = "CREATE TABLE Validations (SupplierRefId NVARCHAR(20), Fieldname NVARCHAR(50), Type NVARCHAR(5), Value NVARCHAR(100)); " +
                    "INSERT INTO Validations VALUES ('lief-1001', 'InvoiceNo', '1', '^RE-\\d{4}$')";
                command.ExecuteNonQuery();
            }
            string field(string name, string pattern) =>
                "<Property Name=\"ItemName\" Type=\"System.String\" Value=\"" + name + "\" />\n" +
                "<Property Name=\"FieldValidator\" Type=\"valreza.Recognition.Recognition.FieldValidator.ValidationRegex, valreza.Recognition\">\n" +
                "<Property Name=\"Regexes\" Type=\"System.String[]\"><Key Type=\"System.Int32\" Value=\"0\" /><Value Type=\"System.String\" Value=\"" + pattern + "\" /></Property>\n</Property>\n";
            File.WriteAllText(Path.Combine(folder, "supplier.xml"),
                "<Valreza.RecognitionScript><Script>\n" +
                "<Property Name=\"ScriptProcessor\" Type=\"valreza.Recognition.ScriptProcessor, valreza.Recognition\"><Value>\n" +
                "<Property Name=\"DatabaseConfigurationFile\" Type=\"System.String\" Value=\"connections.xml\" />\n" +
                Step(0, "valreza.Recognition.RecognitionField", field("SupplierRefId", "^lief-1\\d+$")) +
                Step(1, "valreza.Recognition.RecognitionField", field("InvoiceNo", "^RE-")) +
                Step(2, "valreza.Recognition.ValidationGroup",
                    "<Property Name=\"Validation\" Type=\"valreza.Recognition.Validation.DatabaseFormatValidation, valreza.Recognition\">\n" +
                    "<Property Name=\"FieldName\" Type=\"System.String\" Value=\"InvoiceNo\" />\n" +
                    "<Property Name=\"ConnectionIdentifier\" Type=\"System.Guid\" Value=\"" + Identifier + "\" />\n</Property>\n") +
                "</Value></Property>\n</Script></Valreza.RecognitionScript>");
            File.WriteAllText(Path.Combine(folder, "connections.xml"), Connections("valreza.Recognition.ScriptDataConnection.SqlCeDatabaseConnection",
                "<Property Name=\"Path\" Type=\"System.String\" Value=\"validations.sdf\" />\n"));
            File.WriteAllText(Path.Combine(folder, "invoice.xml"), OcrXml.Replace("<wd l=\"100\" t=\"300\" r=\"400\" b=\"340\">Kreditor</wd>", "<wd l=\"100\" t=\"500\" r=\"400\" b=\"540\">RE-4712;</wd>"));
            var processor = new ScriptProcessor();
            processor.Initialize(Path.Combine(folder, "supplier.xml"), "", "");
            processor.EnableClassification = false;

            processor.ProcessScript(Path.Combine(folder, "invoice.xml"), null, 0, false);

            var invoiceNo = processor.Results.GetResult("InvoiceNo", 1);
            Assert.Equal("RE-4712", invoiceNo.Text);
            Assert.True(invoiceNo.Valid);
        }
    
        private static string Step(int index, string type, string properties)
        {
            return "<Property Name=\"RecognitionSteps\" Type=\"System.Collections.Generic.List`1[[valreza.Recognition.IRecognitionStep, valreza.Recognition]]\">\n" +
                "<Key Type=\"System.Int32\" Value=\"" + index + "\" />\n<Value Type=\"" + type + ", valreza.Recognition\">\n" + properties + "</Value></Property>\n";
        }
    }
}
