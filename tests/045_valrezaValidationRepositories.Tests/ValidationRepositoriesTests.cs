/*
 * Tests the validation repositories in two ways. Private row mappers are invoked by reflection
 * over a one-row reader built from an in-memory DataTable. Lookups are run against a SQL Server
 * connection string that points at a loopback port with no listener. A lookup on an uninitialized
 * repository must throw InvalidOperationException, and a blank argument must throw
 * ArgumentNullException. Once initialized, the call must get as far as the network and fail with
 * SqlException, which shows the argument and initialization checks run before any connection. The
 * helpers keep no state; the only shared thing is the thread's culture, which one test sets and
 * then restores.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using valreza.Validation.IRepositories;
using valreza.Learning.Domain.Validation.FactualCheck;
using valreza.Validation.Repositories;
using Xunit;

namespace valreza.Validation.Repositories.Tests
{
    public class ValidationRepositoriesTests
    {
        // A SQL Server connection string to a port on this machine that nobody listens on.
        private static string ClosedPortConnectionString()
        {
            // Port 0 lets the operating system pick a free loopback port. Reading it back and then
            // stopping the listener leaves a port that nothing listens on, so a connection attempt
            // is refused rather than answered.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // Connect Timeout=3 caps the wait at three seconds if the refusal is not immediate.
            // The catalog and credentials are never checked, because no server answers.
            return "Data Source=127.0.0.1," + port + ";Initial Catalog=Erp;Integrated Security=false;User ID=u;Password=p;Connect Timeout=3";
        }

        // Runs the repository's private row mapper over the first row of a generic IDataReader.
        private static T MapFirstRow<T>(object repository, string mapper, DataTable table)
        {
            using (IDataReader reader = table.CreateDataReader())
            {
                // Read puts the reader on the first row before the mapper gets it. The assertion
                // fails the test early if the table was left empty.
                Assert.True(reader.Read());
                // The mappers are private instance methods that take the reader as their only
                // argument. They are therefore found with Instance | NonPublic and invoked with a
                // one-element argument array.
                var method = repository.GetType().GetMethod(mapper, BindingFlags.Instance | BindingFlags.NonPublic);
                return (T)method.Invoke(repository, new object[] { reader });
            }
        }

        /// <summary>
        /// Builds an empty table from specs of the form Name or Name:TypeName. For example,
        /// "NetCash:System.Decimal" gives a decimal column, while a bare "SenderNo" gives a string
        /// column. Type.GetType is given full type names, so the specs spell core types out in
        /// full.
        /// </summary>
        private static DataTable Table(params string[] columns)
        {
            var table = new DataTable();
            foreach (var column in columns)
            {
                var parts = column.Split(':');
                table.Columns.Add(parts[0], parts.Length > 1 ? Type.GetType(parts[1]) : typeof(string));
            }
            return table;
        }

        /// <summary>
        /// The first table has no NetCash column at all, so a missing amount must map to 0m. A
        /// DBNull sender must map to null. The second table spells the order column "orderno", and
        /// its value is still read, so the mapper matches that column name without regard to case.
        /// </summary>
        [Fact]
        public void Nornetix_OrderRow_MissingNetCashIsZero_DbNullSenderIsNull()
        {
            var table = Table("OrderNo", "SenderNo");
            table.Rows.Add("A-17", DBNull.Value);
            var order = MapFirstRow<OrderData>(new PrototypeRepositoryForNornetix(), "CreateOrderFromReader", table);
            Assert.Equal("A-17", order.OrderNumber);
            Assert.Null(order.SenderNumber);
            Assert.Equal(0m, order.TotalAmountNet);

            table = Table("orderno", "SenderNo", "NetCash:System.Decimal");
            table.Rows.Add("A-18", "S1", 12.5m);
            order = MapFirstRow<OrderData>(new PrototypeRepositoryForNornetix(), "CreateOrderFromReader", table);
            Assert.Equal("A-18", order.OrderNumber);
            Assert.Equal("S1", order.SenderNumber);
            Assert.Equal(12.5m, order.TotalAmountNet);
        }

        /// <summary>
        /// The table has only the note number and NetCash. The absent sender column must therefore
        /// come back null instead of throwing.
        /// </summary>
        [Fact]
        public void Nornetix_DeliveryNoteRow_TakesSenderAndNumber_MissingColumnIsNull()
        {
            var table = Table("DeliveryNoteNumber", "NetCash:System.Decimal");
            table.Rows.Add("LS-1", 3m);
            var note = MapFirstRow<DeliveryNoteData>(new PrototypeRepositoryForNornetix(), "CreateDeliveryNoteDataFromReader", table);
            Assert.Equal("LS-1", note.DeliveryNoteNumber);
            Assert.Null(note.SenderNumber);
        }

        [Fact]
        public void Nornetix_Lookups_ReachTheErpServer()
        {
            var repository = new PrototypeRepositoryForNornetix();
            // An empty connection string is rejected before Initialized is set, so the failed call
            // leaves the repository uninitialized.
            Assert.Throws<ArgumentNullException>(() => repository.Initialize(""));
            Assert.False(repository.Initialized);
            repository.Initialize(ClosedPortConnectionString());
            // Initialize does not contact the server: it succeeds with the closed port and enables
            // both lookups. The first connection attempt happens in the queries below.
            Assert.True(repository.Initialized && repository.CanCheckOrderNo && repository.CanCheckDeliveryNoteNumber);
            Assert.Throws<ArgumentNullException>(() => repository.GetByOrderNo(""));
            // A blank order number was rejected before any connection. A real one gets as far as
            // connecting and fails with SqlException.
            Assert.ThrowsAny<SqlException>(() => repository.GetByOrderNo("A-17"));
            Assert.ThrowsAny<SqlException>(() => repository.GetByDeliveryNoteNumber("LS-1"));
        }

        [Fact]
        public void Maintenence_PartTableAndPriceLookup()
        {
            var repository = new DemoRepositoryForMaintenence();
            // The part-table name is resolved without the server. An exact manufacturer key gives
            // the Parts_ table, while the same key in lower case gives an empty string.
            Assert.Equal("Parts_BMW", repository.GetManufacturerPartTable("BMW"));
            Assert.Equal(string.Empty, repository.GetManufacturerPartTable("bmw"));
            var parts = new List<UPECalculationPartContainer> { new UPECalculationPartContainer { PartNumber = "P1" } };
            // An empty part list is rejected as a missing argument before the initialization
            // check. The non-empty list then trips that check, and after Initialize it reaches the
            // server.
            Assert.Throws<ArgumentNullException>(() => repository.FillPartPrices(new List<UPECalculationPartContainer>(), "Parts_BMW"));
            Assert.Throws<InvalidOperationException>(() => repository.FillPartPrices(parts, "Parts_BMW"));
            repository.Initialize(ClosedPortConnectionString());
            Assert.ThrowsAny<SqlException>(() => repository.FillPartPrices(parts, "Parts_BMW"));
            Assert.ThrowsAny<SqlException>(() => repository.GetManufacturerByVin("WBA123"));
        }

        [Fact]
        public void PropertyExpert_And_Datasec_ArticleLookup_ChecksArgumentsThenInitialization()
        {
            string description;
            var propertyExpert = new PrototypeRepositoryForPropertyExpert();
            // The order is: blank article number, then initialization, then the query. Initialize
            // accepts null for its second argument.
            Assert.Throws<ArgumentNullException>(() => propertyExpert.ArticleNumberExists("", out description));
            Assert.Throws<InvalidOperationException>(() => propertyExpert.ArticleNumberExists("4711", out description));
            propertyExpert.Initialize(ClosedPortConnectionString(), null);
            Assert.ThrowsAny<SqlException>(() => propertyExpert.ArticleNumberExists("4711", out description));

            // The second repository is checked only for the initialization guard and the server
            // call.
            var datasec = new PrototypeRepositoryForDatasecDemo();
            Assert.Throws<InvalidOperationException>(() => datasec.ArticleNumberExists("4711", out description));
            datasec.Initialize(ClosedPortConnectionString());
            Assert.ThrowsAny<SqlException>(() => datasec.ArticleNumberExists("4711", out description));
        }

        [Fact]
        public void Expertise_PartTableLookups_ReachTheServer()
        {
            var repository = new PrototypeRepositoryForExpertise();
            // PartTableIsActive refuses before Initialize. Afterwards, a whitespace-only
            // manufacturer counts as missing, and both lookups go to the server.
            Assert.Throws<InvalidOperationException>(() => repository.PartTableIsActive("Parts_BMW"));
            repository.Initialize(ClosedPortConnectionString());
            Assert.Throws<ArgumentNullException>(() => repository.GetManufacturerPartTable(" "));
            Assert.ThrowsAny<SqlException>(() => repository.GetManufacturerPartTable("BMW"));
            Assert.ThrowsAny<SqlException>(() => repository.PartTableIsActive("Parts_BMW"));
        }

        [Fact]
        public void CeDemo_VehicleRow_ParsesNumbersWithCurrentCulture()
        {
            // Every cell is text. Under de-DE, "1.598" must become 1598m because the dot is the
            // group separator. A DBNull power gives null, "4.0" for the doors gives null, and
            // "0005" keeps its leading zeros as a string.
            var table = Table("Dat-E-Code", "Fahrzeugartcode", "Fahrzeugart", "Hersteller", "Herstellercode", "Typ", "Haupttypcode", "Untertyp", "Untertypcode", "HSN", "TSN", "Hubraum", "Leistung", "AnzahlTueren");
            table.Rows.Add("D1", "1", "PKW", "BMW", "130", "3er", "22", "320d", "5", "0005", "ABC", "1.598", DBNull.Value, "4.0");
            // The culture is saved and restored in finally, so later code on this thread does not
            // inherit de-DE even when an assertion fails.
            var culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                var vehicle = MapFirstRow<DATVehicleData>(new PrototypeRepositoryForCE_Demo(), "BuildVehicleDataFromReader", table);
                Assert.Equal("BMW", vehicle.Manufacturer);
                Assert.Equal("0005", vehicle.HSN);
                Assert.Equal(1598m, vehicle.Displacement);
                Assert.Null(vehicle.Power);
                Assert.Null(vehicle.Doors);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void CeDemo_ReleaseRow_And_Lookups()
        {
            var table = Table("ReleaseNumber", "Mileage:System.Int32", "TotalAmount:System.Decimal");
            // A DBNull mileage in an Int32 column maps to 0, while the decimal total is taken as
            // stored.
            table.Rows.Add("R1", DBNull.Value, 99.9m);
            var release = MapFirstRow<ReleaseData>(new PrototypeRepositoryForCE_Demo(), "CreateReleaseFromReader", table);
            Assert.Equal("R1", release.ReleaseNumber);
            Assert.Equal(0m, release.Mileage);
            Assert.Equal(99.9m, release.TotalAmount);

            var repository = new PrototypeRepositoryForCE_Demo();
            // ArticleNumberExistsInParts refuses with InvalidOperationException before Initialize.
            Assert.Throws<InvalidOperationException>(() => repository.ArticleNumberExistsInParts("BMW", "4711"));
            var closed = ClosedPortConnectionString();
            // Initialize takes four connection strings. All of them point at the closed port, so
            // every lookup fails at connecting, whichever string it uses.
            repository.Initialize(closed, closed, closed, closed);
            Assert.ThrowsAny<SqlException>(() => repository.ArticleNumberExists("BMW", "4711"));
            Assert.ThrowsAny<SqlException>(() => repository.GetReleases("M-AB 1"));
            Assert.ThrowsAny<SqlException>(() => repository.ManufacturerCorrectByVIN("BMW", "WBA123"));
        }
    }
}
