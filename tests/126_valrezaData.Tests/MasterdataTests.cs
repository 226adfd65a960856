/*
 * Checks the data layer's two master-data stores against real database files, each test in a fresh
 * temporary folder. The MasterdataSqlCe path creates the database and adds a supplier with a
 * client-specific number. It reads that number back both by supplier id and by its generated
 * reference id, then adds invoice masks. The MasterdataVistaDb path fills tables through
 * DatabaseFactory and reads them back through MasterdataVistaDb.
 */
using System.IO;
using valreza.Data;
using valreza.Data.MasterData;
using Xunit;

namespace valreza.Data.MasterData.Tests
{
    public class MasterdataTests
    {
        /// <summary>
        /// Each call makes a new random folder under the temp path with a script subfolder, so no
        /// two tests share a database file.
        /// </summary>
        private static string NewScriptPath() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "script")).FullName;

        [Fact]
        public void SqlCeMasterdataStoresSupplierWithNumberAndInvoiceMask()
        {
            var scriptPath = NewScriptPath();
            // The returned object is disposed at once, because the later calls only need the file
            // found by script path and database name.
            MasterdataSqlCe.CreateDatabase(scriptPath, "invoice").Dispose();
            MasterdataSqlCe.AddSupplierWithNumber(new TopSupplierDataContainerInternal { SupplierId = "4711", Name = "Acme", City = "Bonn" },
                new ClientDataContainerInternal { ClientId = "C1", Name = "Client" }, scriptPath, "invoice");

            var number = MasterdataSqlCe.GetSupplierNumber("4711", "C1", scriptPath, "invoice");
            Assert.False(string.IsNullOrEmpty(number.SupplierRefId));
            Assert.Equal(number.SupplierRefId, MasterdataSqlCe.GetSupplierNumberByRefId(number.SupplierRefId, "C1", scriptPath, "invoice").SupplierRefId);

            // Two masks for the same supplier reference must leave exactly one row in Validations,
            // so the second call does not add a row of its own.
            MasterdataSqlCe.AddInvoiceNumberMask("RE-123", number.SupplierRefId, scriptPath, "invoice");
            MasterdataSqlCe.AddInvoiceNumberMask("RE-12345", number.SupplierRefId, scriptPath, "invoice");
            using (var context = new Valreza_Invoice_masterdata(MasterdataSqlCe.CreateConnectionString(scriptPath, "invoice")))
                Assert.Single(context.Validations);
        }

        [Fact]
        public void AddSupplierWithNumberNeedsSupplierId()
        {
            // No database is created in this folder first, and the supplier has no SupplierId; the
            // test only pins the exception type.
            Assert.Throws<System.Data.DataException>(() => MasterdataSqlCe.AddSupplierWithNumber(new TopSupplierDataContainerInternal(),
                new ClientDataContainerInternal { ClientId = "C1" }, NewScriptPath(), "invoice"));
        }

        [Fact]
        public void VistaDbMasterdataReadsRowsOfTheScriptDatabase()
        {
            var scriptPath = NewScriptPath();
            using (var db = DatabaseFactory.CreateDatabase("invoice", scriptPath))
            {
                db.ExecuteNonQuery("insert into Clients (ClientId, Name, City) values ('C1', 'Client', 'Bonn')");
                // Street is never inserted, so the read below shows that a missing column value
                // comes back as an empty string.
                db.ExecuteNonQuery("insert into Validations (SupplierRefId, Fieldname, Type, Value) values ('S1', 'InvoiceNo', 1, 'x')");
            }
            var client = MasterdataVistaDb.GetClient("C1", scriptPath, "invoice");
            Assert.Equal("Bonn", client.City);
            Assert.Equal("", client.Street);
            // An id with no matching row gives null rather than an exception.
            Assert.Null(MasterdataVistaDb.GetClient("C2", scriptPath, "invoice"));
            Assert.Equal(1, MasterdataVistaDb.GetValidation("S1", scriptPath, "invoice").Type);
        }
    }
}
