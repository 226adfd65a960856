/*
 * Tests the QA recognition-rate export and its CSV format. The first test points a reset kernel at
 * a new database file and creates the tables the export reads. It then stores a completion and a
 * recognized version of one document through IRecognitionDocumentService and checks the rows
 * QA_Exporter writes. The second test writes one StatisticRowItem with StatisticRowItemCSVExport
 * and reads it back. Both tests delete their CSV in finally, and the first also resets the shared
 * Kernel.Instance there.
 */
using System.IO;
using System.Linq;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Data.Tests;
using valreza.CaptureThis.Common.Recognition;
using valreza.Data;
using valreza.Learning;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.QualityAssurance.RecognitionRate;
using Xunit;

namespace valreza.QualityAssurance.Tests
{
    public class QA_ExporterTests
    {
        private static readonly string[] MaintenanceColumns = { "Artikelnummer", "Quantity", "TotalPrice" };

        /// <summary>
        /// Every document built here has the archive id DOC1 and a single line-item table with the
        /// Artikelnummer, Quantity and TotalPrice columns.
        /// </summary>
        private static RecognitionDocument Document(params string[][] rows)
        {
            var document = new RecognitionDocument { ArchiveId = "DOC1" };
            document.DataTables.Add(LineItemQsTests.Table(MaintenanceColumns, rows));
            return document;
        }

        [Fact]
        public void Export_writes_the_recognition_rate_of_the_stored_documents_to_csv()
        {
            // The learning database is the SQL Server Compact stand-in (an SQLite file), bound as 028's modules bind the services.
            var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var connectionString = "Data Source=" + file + ".sdf";
            // Module search is switched off and the kernel reset, so only the two modules
            // registered next and the database rebinding supply the services. The finally block
            // turns the search back on.
            Kernel.SearchModules = false;
            Kernel.Reset();
            Kernel.Instance.Register(new RepositoryModule());
            Kernel.Instance.Register(new ServiceModule());
            var database = new SqlCeDBConnection();
            Kernel.Instance.Rebind<IDBConnectionFactory>().ToConstant(database);
            database.Setup(connectionString);
            using (var connection = database.Create())
            {
                connection.Open();
                // DOC1 is entered with the file name rechnung1.pdf, which every exported row
                // carries right after the archive id.
                foreach (var sql in new[]
                {
                    "CREATE TABLE RecognitionResults (ArchiveId NVARCHAR(50))",
                    "CREATE TABLE RecognitionDocuments (ArchiveId NVARCHAR(50), Data BLOB, RecognitionSource NVARCHAR(50))",
                    "CREATE TABLE RecognitionFieldResults (ArchiveId NVARCHAR(50), FieldId INT, Exported BIT)",
                    "CREATE TABLE Documents (Id NVARCHAR(50), DocumentFileName NVARCHAR(255))",
                    "INSERT INTO RecognitionResults VALUES ('DOC1')",
                    "INSERT INTO Documents VALUES ('DOC1', 'rechnung1.pdf')"
                })
                    using (var command = sql.GetCommand(connection))
                        command.ExecuteNonQuery();
            }

            var documents = Kernel.Instance.Get<IRecognitionDocumentService>();
            // Both line-item documents hold one row with article A-1 and price 10,00 and differ
            // only in the quantity: 2 in the completion version and 3 in the version stored with
            // RecognitionSource.None.
            documents.Insert(Document(new[] { "A-1", "2", "10,00" }), RecognitionSource.Completion);
            documents.Insert(Document(new[] { "A-1", "3", "10,00" }), RecognitionSource.None);
            // The header field is stored on a document of its own under RecognitionSource.Merged,
            // with matching recognized and completion text R-100.
            var recognized = new RecognitionDocument { ArchiveId = "DOC1" };
            recognized.Results["Rechnungsnummer"] = new RecognitionResult { ArchiveId = "DOC1", FieldName = "Rechnungsnummer", Text = "R-100", CompletionText = "R-100", Validity = new ValidityContainer(ValidityState.Safe) };
            documents.Insert(recognized, RecognitionSource.Merged);

            try
            {
                new QA_Exporter().Export(connectionString, file + ".csv");

                var lines = File.ReadAllLines(file + ".csv");
                // The headline, a row for each line-item cell (Artikelnummer, Quantity, TotalPrice), then the header field.
                Assert.Equal(5, lines.Length);
                Assert.True(lines.Skip(1).All(l => l.StartsWith("\"DOC1\";\"rechnung1.pdf\";")));
                // The Quantity row is the second cell row. It carries 3 from the None document and
                // 2 from the completion, so it is marked "Erkennung falsch", while the matching
                // invoice number on the last line is "Erkennung richtig".
                Assert.StartsWith("\"DOC1\";\"rechnung1.pdf\";\"LineItem\";\"Quantity\";\"Unknown\";\"SenderTraining\";\"richtig\";\"3\";\"2\";\"Erkennung falsch\";", lines[2]);
                Assert.StartsWith("\"DOC1\";\"rechnung1.pdf\";\"Field\";\"Rechnungsnummer\";\"Unknown\";\"SenderTraining\";\"richtig\";\"R-100\";\"R-100\";\"Erkennung richtig\";", lines[4]);
            }
            finally
            {
                File.Delete(file + ".csv");
                Kernel.Reset();
                Kernel.SearchModules = true;
            }
        }

        [Fact]
        public void Import_reads_back_the_rows_that_Export_wrote()
        {
            var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".csv");
            var item = new StatisticRowItem
            {
                ArchiveId = "DOC1", FileName = "rechnung1.pdf", Type = StatisticRowItem.ItemType.Field, FieldName = "Rechnungsnummer",
                RecognitionSource = RecognitionSource.SenderTraining, RecognizedText = "R-100", CompletedText = "R-100", RecEqualsCompl = true,
                Validity = new ValidityContainer(ValidityState.Safe), SupplierNo = "70001", DmsName = "Archiv"
            };
            var csv = new StatisticRowItemCSVExport();
            try
            {
                csv.Export(new[] { item }, file);
                // Single fails unless the file yields exactly one row.
                var read = csv.Import(file).Single();

                // Both sides are compared as object arrays, so one assertion covers ten
                // properties, including the validity state and the boolean RecEqualsCompl.
                Assert.Equal(new object[] { "DOC1", StatisticRowItem.ItemType.Field, "Rechnungsnummer", RecognitionSource.SenderTraining, "R-100", "R-100", true, ValidityState.Safe, "70001", "Archiv" },
                    new object[] { read.ArchiveId, read.Type, read.FieldName, read.RecognitionSource, read.RecognizedText, read.CompletedText, read.RecEqualsCompl, read.Validity.State, read.SupplierNo, read.DmsName });
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
