/*
 * Tests three ways of finding a document's supplier in an address database held in a temporary SQL
 * CE file: by the sender's mail address, through sender recognition on the EmailFrom result, and
 * by tax numbers read from the document. The constructor creates and fills the table. It then
 * rebinds the address service so that client 1 gets a configuration pointing at that open
 * connection, and rebinds the learning database factory to a connection mock. Each test rebinds
 * the further services it needs on the shared kernel before resolving the service it tests.
 * Dispose closes the connection and then deletes the file.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.IO;
using Moq;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.Data;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using Xunit;

namespace valreza.Learning.Core.Services.Tests
{
    [Collection("Kernel")]
    public class SupplierIdentificationTests : System.IDisposable
    {
        /// <summary>
        /// xUnit creates the class anew for every test, so each test gets its own random database
        /// file.
        /// </summary>
        private readonly string _file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".sdf");
        private readonly SqlCeConnection _addresses;
        private readonly AddressConfig _config;

        /// <summary>
        /// The suppliers in an address database of the customer's own (an SQL CE file, not the learning database),
        /// as an address configuration names it; the learning database itself is not read on these paths.
        /// </summary>
        public SupplierIdentificationTests()
        {
            Modules.Register();
            _addresses = new SqlCeConnection("Data Source=" + _file);
            _addresses.Open();
            using (var command = _addresses.CreateCommand())
            {
                // Four suppliers. One mail address belongs to two suppliers of client 1, while
                // another belongs to one supplier of client 1 and one of client 2, so only the
                // client filter leaves a single match. The last column holds tax numbers as digits
                // only, and one supplier has none.
                command.CommandText = "CREATE TABLE Lieferanten (ExternalNumber TEXT, ClientId INT, EMail TEXT, NormalizedTaxNo TEXT);" +
                    "INSERT INTO Lieferanten VALUES ('K70001', 1, 'rechnung@mueller.de', '14381508152');" +
                    "INSERT INTO Lieferanten VALUES ('K70002', 1, 'info@schmidt.de', '14381508153');" +
                    "INSERT INTO Lieferanten VALUES ('K70003', 1, 'info@schmidt.de', '');" +
                    "INSERT INTO Lieferanten VALUES ('K70009', 2, 'rechnung@mueller.de', '14381508152');";
                command.ExecuteNonQuery();
            }
            var connection = new Mock<IDBConnection>();
            connection.Setup(c => c.Connection).Returns(_addresses);
            // Both built-in connection flags are off, so the configuration refers to its own
            // DBConnection: the mock that returns the open SQL CE connection. Table and column
            // names point into the table created above.
            _config = new AddressConfig { Data = new AddressConnectionConfiguration { UseValrezaConnection = false, UseInternalConnection = false, DBConnection = connection.Object, ContactTableName = "Lieferanten", ContactNumberColumn = "ExternalNumber", EmailColumn = "EMail", TaxNoColumn = "TaxNo" } };
            var addressService = new Mock<IAddressService>();
            // Only client 1 is set up; for any other client id, Moq's default behavior returns
            // null instead of a configuration.
            addressService.Setup(a => a.GetAddressConfig(1, It.IsAny<int>(), It.IsAny<AddressType>())).Returns(_config);
            Kernel.Instance.Rebind<IAddressService>().ToConstant(addressService.Object);
            var learningDatabase = new Mock<IDBConnectionFactory>();
            // The learning database factory hands out a connection mock without setups.
            learningDatabase.Setup(f => f.Create()).Returns(new Mock<IDBConnection>().Object);
            Kernel.Instance.Rebind<IDBConnectionFactory>().ToConstant(learningDatabase.Object);
        }

        public void Dispose()
        {
            _addresses.Dispose();
            File.Delete(_file);
        }

        /// <summary>
        /// Builds a container for client 1 whose supplier results carry the given sender address
        /// under BilleMail, with an empty profile.
        /// </summary>
        private static RecognitionContainer Mail(string from)
        {
            var document = new RecognitionDocument { ClientId = 1 };
            document.SupplierResults.Fields["BilleMail"] = new RecognitionResult { Text = from };
            return new RecognitionContainer(document) { Profile = new Profile() };
        }

        [Fact]
        public void SenderEmailFindsTheOneSupplierOfTheClientWithThatAddress()
        {
            var fields = new Mock<IFieldService>();
            fields.Setup(f => f.GetFieldByInternalName("EmailFrom")).Returns(new Field { Name = "EmailFrom", InternalName = "EmailFrom" });
            var service = Kernel.Instance.Get<IEmailSenderService>();

            // The first address yields only K70001, because K70009 has the same address but
            // belongs to client 2.
            Assert.Equal("K70001", service.GetSenderByEmail(Mail("rechnung@mueller.de"), null, fields.Object, false));
            // Two suppliers share the address: none is chosen.
            Assert.Equal("", service.GetSenderByEmail(Mail("info@schmidt.de"), null, fields.Object, false));
        }

        [Fact]
        public void SenderRecognitionTakesTheSupplierOfTheSendersMailAddress()
        {
            var senderField = new Field(9) { Name = "SupplierRefId", InternalName = "SupplierRefId" };
            var clients = new Mock<IClientService>();
            clients.Setup(c => c.GetSupplierNumberField(It.IsAny<int>())).Returns(senderField);
            Kernel.Instance.Rebind<IClientService>().ToConstant(clients.Object);
            var fields = new Mock<IFieldService>();
            // Any internal name resolves to a plain field of that name, except SupplierRefId. That
            // name returns the same field instance the client service gives as the supplier number
            // field, so the written result lands under that name.
            fields.Setup(f => f.GetFieldByInternalName(It.IsAny<string>())).Returns((string name) => name == "SupplierRefId" ? senderField : new Field { Name = name, InternalName = name });
            Kernel.Instance.Rebind<IFieldService>().ToConstant(fields.Object);
            var supplier = new valreza.Learning.Domain.Entities.Suppliers.Supplier { CustomerSupplierNumber = "K70001" };
            var suppliers = new Mock<ISupplierService>();
            // Only the number found through the mail address yields a supplier, and the container
            // must hold this same instance afterwards.
            suppliers.Setup(s => s.GetOrCreateSupplier("K70001", It.IsAny<int>(), 1, AddressType.Sender)).Returns(supplier);
            Kernel.Instance.Rebind<ISupplierService>().ToConstant(suppliers.Object);
            // The senders learned from earlier documents are in SQL Server: none here.
            var learned = new Mock<ISenderLearningRecognitionService>();
            Kernel.Instance.Rebind<ISenderLearningRecognitionService>().ToConstant(learned.Object);
            // The host program binds its learning processor (as 034 does).
            Kernel.Instance.Rebind<ILearningProcessor>().ToConstant(new Mock<ILearningProcessor>().Object);
            Kernel.Instance.Rebind<valreza.Learning.Core.IServices.Log.ILogService>().ToConstant(new Mock<valreza.Learning.Core.IServices.Log.ILogService>().Object);
            // The mail import wrote the sender's address into EmailFrom.
            var document = new RecognitionDocument { ClientId = 1 };
            // Unlike Mail, the address goes into Results rather than SupplierResults, so
            // recognition has to take it from the EmailFrom result.
            document.Results["EmailFrom"] = new RecognitionResult { FieldName = "EmailFrom", Text = "rechnung@mueller.de" };
            var container = new RecognitionContainer(document) { Profile = new Profile() };
            var profiles = new Mock<IProfileService>();
            profiles.Setup(p => p.GetDefaultProfile()).Returns(container.Profile);
            Kernel.Instance.Rebind<IProfileService>().ToConstant(profiles.Object);
            Kernel.Instance.Rebind<IValueListService>().ToConstant(new Mock<IValueListService>().Object);
            // These switches are set on the container's profile, which is also the instance the
            // profile mock returns as the default profile.
            container.Profile.EnableFreeFormRecognition = true;
            container.Profile.SetCustomSettingValue(valreza.CaptureThis.Common.Profiles.ProfileCustomSettingConstants.Enable_SenderRecognitionByEmail, true);

            Kernel.Instance.Get<IAddressesRecognitionService>().RecognizeSender(container, null);

            Assert.Same(supplier, container.Supplier);
            // The number is written as a result named after the client service's supplier number
            // field.
            Assert.Equal("K70001", container.RecognitionDocument.Results["SupplierRefId"].Text);
        }

        [Fact]
        public void TaxNumberFindsTheSupplierButNotTheReceiversOwnNumber()
        {
            var clients = new Mock<IClientService>();
            // The client's own address carries the second tax number read from the document, which
            // marks that number as the receiver's own.
            clients.Setup(c => c.GetAddressesForClient(1)).Returns(new List<Address> { new Address { Name = "Empfänger GmbH", TaxNo = "143/815/08153" } });
            Kernel.Instance.Rebind<IClientService>().ToConstant(clients.Object);
            var document = new RecognitionDocument { ClientId = 1 };
            // Read numbers contain slashes and stored ones do not: 143/815/08152 without its
            // slashes is 14381508152, the number stored for K70001.
            document.DocumentValues.TaxNumbers.Add(new OcrItem { Text = "143/815/08152", ModifiedText = "143/815/08152", Page = 1 });
            document.DocumentValues.TaxNumbers.Add(new OcrItem { Text = "143/815/08153", ModifiedText = "143/815/08153", Page = 1 });

            var supplier = Kernel.Instance.Get<ITaxNoSupplierService>().GetSupplierNoByTaxNo(null, new Profile(), document, null, 1, false);

            Assert.Equal("K70001", supplier);
            // The matching number is kept as TaxNo and the other read numbers follow as TaxNo1
            // onward; with two numbers read, nothing goes past TaxNo1.
            Assert.Equal("143/815/08152", document.Results["TaxNo"].Text);
            // The other tax numbers read are kept as results, the receiver's own among them.
            Assert.Equal("143/815/08153", document.Results["TaxNo1"].Text);
            Assert.False(document.Results.ContainsKey("TaxNo2"));
        }

        [Fact]
        public void TaxNumberWritesTheCreditorWhenADebitorSharesIt()
        {
            using (var command = _addresses.CreateCommand())
            {
                // Two entries of client 1, D10001 and K70004, share one tax number; only K70004 is
                // expected back.
                command.CommandText = "INSERT INTO Lieferanten VALUES ('D10001', 1, '', '14381508154');" +
                    "INSERT INTO Lieferanten VALUES ('K70004', 1, '', '14381508154');";
                command.ExecuteNonQuery();
            }
            var senderField = new Field(9) { Name = "SupplierRefId", InternalName = "SupplierRefId" };
            var clients = new Mock<IClientService>();
            // An empty address list means no read number counts as the receiver's own.
            clients.Setup(c => c.GetAddressesForClient(1)).Returns(new List<Address>());
            // The field returned here gives the written result its name, SupplierRefId.
            clients.Setup(c => c.GetSupplierNumberField(It.IsAny<int>())).Returns(senderField);
            Kernel.Instance.Rebind<IClientService>().ToConstant(clients.Object);
            Kernel.Instance.Rebind<valreza.Learning.Core.IServices.Log.ILogService>().ToConstant(new Mock<valreza.Learning.Core.IServices.Log.ILogService>().Object);
            var document = new RecognitionDocument { ClientId = 1 };
            document.DocumentValues.TaxNumbers.Add(new OcrItem { Text = "143/815/08154", ModifiedText = "143/815/08154", Page = 1 });

            // The call is made with true as the last argument; the returned number must be K70004,
            // not D10001.
            Assert.Equal("K70004", Kernel.Instance.Get<ITaxNoSupplierService>().GetSupplierNoByTaxNo(null, new Profile(), document, null, 1, true));
            // The debitor sharing the number is left out before the sender number is written.
            Assert.Equal("K70004", document.Results["SupplierRefId"].Text);
        }
    }
}
