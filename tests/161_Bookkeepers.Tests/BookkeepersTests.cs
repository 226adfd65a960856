/*
 * Tests the Bookkeepers plug-ins. ExportToPortal turns an invoice into one incoming RechnungItem
 * record, checked through a repository factory that records its calls; its database failure is
 * checked against a SQL Server address where nothing listens. FileImport reads tag values from a
 * text file next to the scanned PDF and assigns the client. FileImportForEmail copies each mail
 * folder's welvorio file and attachment into the input folder under one shared name. Services are
 * replaced in the shared kernel before each plug-in is created.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Bookkeepers.Domain;
using Bookkeepers.Export;
using Bookkeepers.Input;
using Bookkeepers.Repositories;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Data.NHibernate;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Profiles;
using valreza.Data;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Workflow.Core;
using Xunit;

namespace Bookkeepers.Tests
{
    // Answers the calls of a service interface through one delegate (the services live in the database layer).
    internal class ServiceFake<T> : RealProxy
    {
        private readonly Func<string, object[], object> _answer;
        public ServiceFake(Func<string, object[], object> answer) : base(typeof(T)) { _answer = answer; }
        public T Service => (T)GetTransparentProxy();
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            return new ReturnMessage(_answer(call.MethodName, call.Args), null, 0, call.LogicalCallContext, call);
        }
        /// <summary>
        /// Rebind replaces the earlier binding of T, so each test's Bind calls override those left
        /// by earlier tests.
        /// </summary>
        public static void Bind(Func<string, object[], object> answer) => Kernel.Instance.Rebind<T>().ToConstant(new ServiceFake<T>(answer).Service);
    }

    // Hands the portal service a repository that records its calls instead of the SQL Server one.
    internal class RecordingRepositoryFactory : IRepositoryFactory
    {
        /// <summary>
        /// Repository method names in call order.
        /// </summary>
        public readonly List<string> Calls = new List<string>();
        /// <summary>
        /// The argument of every Insert or Update.
        /// </summary>
        public readonly List<RechnungItem> Records = new List<RechnungItem>();
        /// <summary>
        /// Whatever repository type is asked for, the answer is a recording
        /// IRechnungRecordRepository; every call gets null, so a lookup finds no existing record.
        /// </summary>
        public T Get<T>(IUnitOfWork unitOfWork) where T : class, IRepository =>
            (T)(object)new ServiceFake<IRechnungRecordRepository>((m, a) =>
            {
                Calls.Add(m);
                if (m == "Insert" || m == "Update") Records.Add((RechnungItem)a[0]);
                return null;
            }).Service;
        /// <summary>
        /// The NHibernate overload is not supported by this factory.
        /// </summary>
        public T Get<T>(INHUnitOfWork unitOfWork) where T : class, INHRepository => throw new NotSupportedException();
    }

    public class BookkeepersTests
    {
        /// <summary>
        /// Field definitions handed out by the profile fake; the test documents key their fields by
        /// the display Name.
        /// </summary>
        private static readonly Field InvoiceDate = new Field { Id = 1, Name = "Rechnungsdatum", InternalName = "InvoiceDate" };
        private static readonly Field InvoiceNumber = new Field { Id = 2, Name = "Rechnungsnummer", InternalName = "InvoiceNumber" };
        private static readonly Field Gross = new Field { Id = 3, Name = "Brutto", InternalName = "Gross" };
        private static readonly Field Supplier = new Field { Id = 4, Name = "Kreditor", InternalName = "SupplierNumber" };

        internal static void BindProfileAndClientServices()
        {
            // Every IProfileService call gets the three-field list, whichever method is called.
            ServiceFake<IProfileService>.Bind((m, a) => new List<Field> { InvoiceDate, InvoiceNumber, Gross });
            // The supplier number field is the only answer of the client service.
            ServiceFake<IClientService>.Bind((m, a) => m == "GetSupplierNumberField" ? Supplier : null);
        }

        internal static DocumentContainer CreateInvoice()
        {
            var doc = new DocumentContainer();
            doc.Header.DocumentId = Guid.NewGuid();
            // Expected back as the record's ClientId.
            doc.Header.ClientId = 7;
            // Date and amount are set as internal values, invoice number and supplier as text.
            doc.FieldCollection.Add(InvoiceDate.Name, new DocumentField { FieldName = InvoiceDate.Name, InternalValue = new DateTime(2024, 5, 3) });
            doc.FieldCollection.Add(InvoiceNumber.Name, new DocumentField { FieldName = InvoiceNumber.Name, Text = "RE-99" });
            doc.FieldCollection.Add(Gross.Name, new DocumentField { FieldName = Gross.Name, InternalValue = 119.95m });
            doc.FieldCollection.Add(Supplier.Name, new DocumentField { FieldName = Supplier.Name, Text = "70001" });
            // BillCompany is expected back as KredDebName.
            doc.FieldCollection.Add("BillCompany", new DocumentField { FieldName = "BillCompany", Text = "Muster GmbH" });
            return doc;
        }

        [Fact]
        public void ExportToPortalWritesOneIncomingInvoiceRecordAndSkipsNormalExport()
        {
            BindProfileAndClientServices();
            var repositories = new RecordingRepositoryFactory();
            // The recording factory stands in for the real repository factory.
            Kernel.Instance.Rebind<IRepositoryFactory>().ToConstant(repositories);
            // Every unit of work request gets a UnitOfWorkForWeb.
            ServiceFake<IUnitOfWorkFactory>.Bind((m, a) => new UnitOfWorkForWeb());
            var doc = CreateInvoice();

            new AssemblyService().GetInterfaceObject<IPreExportFileProcessing>("Bookkeepers.Export.ExportToPortal, Bookkeepers").Process("out", new Profile(), doc, out bool skip);

            // The plug-in tells the host to skip its normal export.
            Assert.True(skip);
            // The record is looked up first and, since none is found, inserted.
            Assert.Equal(new[] { "GetByArchiveId", "Insert" }, repositories.Calls);
            var record = repositories.Records.Single();
            // ReferenzNr is the document id in string form.
            Assert.Equal(doc.Header.DocumentId.ToString(), record.ReferenzNr);
            Assert.Equal(119.95m, record.Betrag);
            Assert.Equal(new DateTime(2024, 5, 3), record.Rechnungsdatum);
            // An incoming invoice, not an outgoing one.
            Assert.True(record.IsEingang && !record.IsAusgang);
            Assert.Equal("70001", record.KredDebId);
            Assert.Equal("Muster GmbH", record.KredDebName);
            Assert.Equal("RE-99", record.RechnungsNr);
            Assert.Equal(7, record.ClientId);
            // The full text lists fields as "name: value".
            Assert.Contains("Rechnungsnummer: RE-99", record.FullTextSearch);
        }

        [Fact]
        public void ExportToPortalReachesThePortalDatabase()
        {
            BindProfileAndClientServices();
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            // The port was free and is released again, so the connection finds nothing there.
            listener.Stop();
            // Bound as the Learning repository module binds the data layer.
            Kernel.Instance.Rebind<IDBConnectionFactory>().ToConstant(new DBConnectionFactory().Setup(
                "Data Source=127.0.0.1," + port + ";Initial Catalog=Portal;Integrated Security=false;User ID=u;Password=p;Connect Timeout=3"));
            // The real unit-of-work and repository factories make the plug-in connect through the
            // connection factory above; the 3 second connect timeout bounds how long the test
            // waits.
            Kernel.Instance.Rebind<IUnitOfWorkFactory>().To<UnitOfWorkFactory>();
            Kernel.Instance.Rebind<IRepositoryFactory>().To<RepositoryFactory>();

            // The failed connection reaches the host as OperationCanceledException.
            var error = Assert.Throws<OperationCanceledException>(() => new AssemblyService().GetInterfaceObject<IPreExportFileProcessing>("Bookkeepers.Export.ExportToPortal, Bookkeepers").Process("out", new Profile(), CreateInvoice(), out bool skip));
            // The SqlException is kept as the inner exception.
            Assert.IsAssignableFrom<SqlException>(error.InnerException);
        }

        [Fact]
        public void FileImportReadsClientAndDocumentFieldsFromTheSideFile()
        {
            // A random folder under temp, created at once.
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            // Side file with the PDF's base name and .txt; each tag becomes a field of that name
            // with its text, across two lines.
            File.WriteAllText(Path.Combine(folder, "4711_scan.txt"), "<Belegart>ER</Belegart>\n<Mandant>M2</Mandant><Buchungsjahr>2024</Buchungsjahr>\n");
            var defaultProfile = new Profile();
            // Turns off Use411ClientSyncLogic on the profile the service answers with.
            defaultProfile.SetCustomSettingValue(ProfileCustomSettingConstants.Use411ClientSyncLogic, false);
            ServiceFake<IProfileService>.Bind((m, a) => defaultProfile);
            // Every client service call gets both clients; "M2" from the side file matches the
            // second by ExternalNumber.
            ServiceFake<IClientService>.Bind((m, a) => new List<Client> { new Client { Id = 1, ExternalNumber = "M1" }, new Client { Id = 2, ExternalNumber = "M2" } });
            var doc = new DocumentContainer();
            doc.Header.DocumentFileName = "4711_scan.pdf";
            // The document file's path places the side file right next to it.
            doc.CreateDocumentFile("4711_scan.pdf", new byte[] { 1 }, Path.Combine(folder, "4711_scan.pdf"));

            new AssemblyService().GetInterfaceObject<IPreInputFileProcessing>("Bookkeepers.Input.FileImport, Bookkeepers").Process("4711_scan.pdf", new Profile(), doc, false);

            Assert.Equal("ER", doc.FieldCollection["Belegart"].Text);
            Assert.Equal("2024", doc.FieldCollection["Buchungsjahr"].Text);
            // "4711" comes only from the file name, before the underscore.
            Assert.Equal("4711", doc.Barcode);
            // Client "M2" is written as the ExternalClientNumber field.
            Assert.Equal("M2", doc.FieldCollection.Values.Single(f => f.InternalNameOfField == "ExternalClientNumber").Text);
            // The matched client's Id 2 is stored as text.
            Assert.Equal("2", doc.PropertyCollection["ClientId"].Value);
        }

        [Fact]
        public void FileImportForEmailCopiesEachMailWithItsWelvorioUnderOneNewName()
        {
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var mail = Path.Combine(root, "mails", "mail1");
            var target = Path.Combine(root, "in");
            Directory.CreateDirectory(mail);
            Directory.CreateDirectory(target);
            // One mail folder with its welvorio file and one attachment.
            File.WriteAllText(Path.Combine(mail, "mail.welvorio"), "<welvorio/>");
            File.WriteAllText(Path.Combine(mail, "Rechnung.pdf"), "%PDF");
            var profile = new Profile();
            // Mails are read from the folders below EMAIL_INPUT_DIR.
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.EMAIL_INPUT_DIR, Path.Combine(root, "mails"));

            new AssemblyService().GetInterfaceObject<IPreInputBatchProcessing>("Bookkeepers.Input.FileImportForEmail, Bookkeepers").Process(target, profile);

            // Exactly one welvorio file arrives, with its content unchanged.
            var welvorio = Assert.Single(Directory.GetFiles(target, "*.welvorio"));
            Assert.Equal("<welvorio/>", File.ReadAllText(welvorio));
            // The attachment shares its base name, with .pdf.
            Assert.True(File.Exists(Path.ChangeExtension(welvorio, ".pdf")));
        }
    }
}
