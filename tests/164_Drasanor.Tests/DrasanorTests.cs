using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Recognition;
using valreza.CompletionV2.WinForm.Programmability;
using valreza.Data;
using valreza.ImportExport.Tests;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.DuplicateCheck;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.VersionUpdater.VersionUpdates;
using valreza.Workflow.Core;
using Xunit;

namespace Drasanor.Tests
{
    public class DrasanorTests
    {
        // The hosts (143, 106, 116) create the plug-ins by the type names that the profile stores.
        internal static T Create<T>(string typeName) => new AssemblyService().GetInterfaceObject<T>("Drasanor." + typeName + ", Drasanor");

        internal static string NewFolder() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "164_" + Guid.NewGuid().ToString("N"))).FullName;

        private static List<string> BindLog()
        {
            var log = new List<string>();
            ServiceFake<ILogService>.Bind((m, a) => { if (m == "Insert" && a.Length > 3) log.Add(a[3] + ": " + a[1]); return null; });
            return log;
        }

        // A SQL Server address on 127.0.0.1 that takes the connection and drops it: the job runs up to its connection.
        private static int _sqlServerConnections;

        private static TcpListener BindSqlServerThatDropsTheConnection()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            new Thread(() =>
            {
                try { while (true) { var client = listener.AcceptTcpClient(); Interlocked.Increment(ref _sqlServerConnections); client.Close(); } }
                catch (SocketException) { }
                catch (ObjectDisposedException) { }
            }) { IsBackground = true }.Start();
            Kernel.Instance.Rebind<IDBConnectionFactory>().ToConstant(new DBConnectionFactory().Setup(
                "Data Source=127.0.0.1," + ((IPEndPoint)listener.LocalEndpoint).Port + ";Initial Catalog=Learning;Integrated Security=false;User ID=u;Password=p;Connect Timeout=3"));
            return listener;
        }

        // Every field name is a configured field (name = internal name), each with its own id.
        private static void BindFields()
        {
            var fields = new Dictionary<string, Field>();
            ServiceFake<IFieldService>.Bind((m, a) =>
            {
                if ((m != "GetFieldByInternalName" && m != "GetField") || !(a[0] is string name)) return null;
                if (!fields.TryGetValue(name, out var field))
                    fields[name] = field = new Field { Id = 100 + fields.Count, Name = name, InternalName = name };
                return field;
            });
        }

        [Fact]
        public void BatchInputMergesTheNscaleExportIntoTheBatchFolderWithTheIndexBesideEachFile()
        {
            var import = NewFolder();
            var backup = NewFolder();
            var batch = NewFolder();
            File.WriteAllBytes(Path.Combine(import, "scan1.pdf"), new byte[] { 1, 2, 3 });
            File.WriteAllText(Path.Combine(import, "export.xml"),
                "<export><properties><property name=\"MandantID\" value=\"17\"/></properties>" +
                "<document id=\"D1\"><primarycontent><file contentfile=\"scan1.pdf\"/></primarycontent></document></export>");
            var profile = new Profile();
            profile.SetCustomSettingValue("DrasanorImportPath", import);
            profile.SetCustomSettingValue("DrasanorBackupPath", backup);

            Create<IPreInputBatchProcessing>("PreInputBatchProcessing").Process(batch, profile);

            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(batch, "scan1.pdf")));
            var index = XElement.Load(Path.Combine(batch, "scan1.xml"));
            Assert.Equal("17", index.Element("property").Attribute("value").Value);
            Assert.Equal("D1", index.Element("document").Attribute("id").Value);
            Assert.Empty(Directory.GetFiles(import));
            Assert.Equal(new[] { "export.xml", "scan1.pdf" }, Directory.GetFiles(backup).Select(Path.GetFileName).OrderBy(n => n));
        }

        [Fact]
        public void FileInputTakesTheSideFilePropertiesAndTheClientAndLooksTheMandantUpInTheDatabase()
        {
            var folder = NewFolder();
            File.WriteAllText(Path.Combine(folder, "scan1.xml"),
                "<file><property name=\"Barcode\" value=\"B-4711\"/><property name=\"Betreff\" value=\"Rechnung 12\"/><property name=\"Other\" value=\"x\"/></file>");
            ServiceFake<IClientService>.Bind((m, a) => m == "GetClients" ? new List<Client> { new Client { Id = 7, ExternalNumber = "VDE" }, new Client { Id = 9, ExternalNumber = "VAT" } } : null);
            var document = new DocumentContainer();
            document.CreateDocumentFile("scan1.pdf", new byte[] { 1 }, Path.Combine(folder, "scan1.pdf"));
            var input = Create<IPreInputFileProcessing>("PreInputFileProcessing");

            input.Process("scan1.pdf", new Profile(), document, false);

            Assert.Equal("B-4711", document.Barcode);
            Assert.Equal("Rechnung 12", document.FieldCollection["Betreff"].Text);
            Assert.False(document.FieldCollection.ContainsKey("Other"));
            // without a MandantID the client is VDE
            Assert.Equal("VDE", document.FieldCollection["MandantNo"].Text);
            Assert.Equal("7", document.PropertyCollection["ClientId"].Value);

            // a MandantID is looked up in V_VIRT_MANDANT (SQL Server)
            File.WriteAllText(Path.Combine(folder, "scan1.xml"), "<file><property name=\"MandantID\" value=\"17\"/></file>");
            var second = new DocumentContainer();
            second.CreateDocumentFile("scan1.pdf", new byte[] { 1 }, Path.Combine(folder, "scan1.pdf"));
            var listener = BindSqlServerThatDropsTheConnection();
            try
            {
                Assert.ThrowsAny<SqlException>(() => input.Process("scan1.pdf", new Profile(), second, false));
            }
            finally { listener.Stop(); }
        }

        [Fact]
        public void ValidationsStartWithTheTableUpdateAndStopAtTheSqlServerConnection()
        {
            BindLog();
            var listener = BindSqlServerThatDropsTheConnection();
            var connectionsBefore = _sqlServerConnections;
            var document = new RecognitionDocument { ArchiveId = Guid.NewGuid().ToString(), DocumentContainer = new DocumentContainer() };
            try
            {
                var module = Create<IRecognitionModule>("PostProcessing");
                // the recognition station (106) catches and logs what a module throws
                Assert.ThrowsAny<Exception>(() => module.Process(document, new Profile { Id = 3 }));
            }
            finally { listener.Stop(); }

            Assert.True(_sqlServerConnections > connectionsBefore);

            Assert.False(document.AllSafe);
            Assert.False(document.CanProcessDark);
        }

        [Fact]
        public void HahnValidationsMakeTheDocumentSafeWhenTypeAmountAndPropertyAreSafe()
        {
            var log = BindLog();
            ServiceFake<IClientService>.Bind();
            BindFields();
            ServiceFake<ICustomSettingProcessor>.Bind((m, a) => { ((DocumentContainer)a[2]).CanProcessDark = true; return new CustomSettingReaction(); });
            var document = new RecognitionDocument { ArchiveId = Guid.NewGuid().ToString(), DocumentContainer = new DocumentContainer() };
            document.AddFinalResult("Barcode", new RecognitionResult { FieldName = "Barcode", Text = "B-1" });
            document.AddFinalResult("Dokumenttyp", new RecognitionResult { FieldName = "Dokumenttyp", Text = "Rechnung", RecognitionSource = RecognitionSource.XmlTraining });
            document.AddFinalResult("Gross", new RecognitionResult { FieldName = "Gross", Text = "119,00", InternalValue = 119m, Validity = ValidityContainer.SafeByCalculation });
            var module = Create<IRecognitionModule>("Erkennung.PostProcessingHahn");

            module.Process(document, new Profile { Id = 3 });
            Assert.False(document.AllSafe);
            Assert.Contains("Error: Keine Liegenschaft gefunden", log);

            document.AddFinalResult("Liegenschaft", new RecognitionResult { FieldName = "Liegenschaft", Text = "Hauptstr. 1" });
            module.Process(document, new Profile { Id = 3 });
            Assert.True(document.AllSafe);
            Assert.True(((DocumentContainer)document.DocumentContainer).CanProcessDark);
            Assert.Contains("Success: Dokument konnte vollständig validiert werden", log);
        }

        [Fact]
        public void HahnValidationsKeepTheDocumentFromDarkProcessingWhenTheCustomSettingsDoNotAllowIt()
        {
            var log = BindLog();
            ServiceFake<IClientService>.Bind();
            BindFields();
            ServiceFake<ICustomSettingProcessor>.Bind((m, a) => new CustomSettingReaction());
            var document = new RecognitionDocument { ArchiveId = Guid.NewGuid().ToString(), DocumentContainer = new DocumentContainer() };
            document.AddFinalResult("Barcode", new RecognitionResult { FieldName = "Barcode", Text = "B-2" });
            document.AddFinalResult("Dokumenttyp", new RecognitionResult { FieldName = "Dokumenttyp", Text = "Rechnung", RecognitionSource = RecognitionSource.XmlTraining });
            document.AddFinalResult("Gross", new RecognitionResult { FieldName = "Gross", Text = "119,00", InternalValue = 119m, Validity = ValidityContainer.SafeByCalculation });
            document.AddFinalResult("Liegenschaft", new RecognitionResult { FieldName = "Liegenschaft", Text = "Hauptstr. 1" });

            Create<IRecognitionModule>("Erkennung.PostProcessingHahn").Process(document, new Profile { Id = 3 });

            Assert.False(document.AllSafe);
            Assert.False(((DocumentContainer)document.DocumentContainer).CanProcessDark);
            Assert.Contains("Error: Das Dokument wurde über die Benutzereinstellungen nicht auf Dunkel geschaltet", log);
        }

        [Fact]
        public void SavingADocumentWhoseInvoiceIsADuplicateThatMayNotBeSentIsRefused()
        {
            var log = BindLog();
            BindFields();
            Kernel.Instance.Rebind<ITranslationService>().ToConstant(new TranslationService());
            var inserted = new List<DuplicateRecord>();
            ServiceFake<IDuplicateRecordService>.Bind((m, a) =>
            {
                if (m == "Insert") inserted.Add((DuplicateRecord)a[0]);
                if (m != "GetDuplicateDocuments") return null;
                var found = new DuplicateRecordCheckResult { DuplicateRecordAction = DuplicateRecordAction.Abort };
                found.DuplicateRecords.Add(new DuplicateRecord { Barcode = "B-0815", ArchiveId = Guid.NewGuid().ToString() });
                return found;
            });
            var document = new DocumentContainer();
            document.Header.DocumentId = Guid.NewGuid();
            document.Barcode = "B-1";
            // the completion screen (116) creates the events by type name and hands them the document
            var events = Create<ICompletionEvents>("CompletionEvents");
            ((ICompletionProgrammability)events).Initialize(document, null, null);
            string shown = null;
            WhenShown<frmMessageBox>(box => { shown = box.Controls.Find("messageLabel", true).Single().Text; box.Close(); });

            var saving = new PreDocumentSavingEventArgs(document, "user");
            events.OnDocumentSaving(this, saving);

            Assert.True(saving.Cancel);
            // without the translation database the texts are their keys
            Assert.StartsWith("Dokument_duplikat_p0", shown);
            Assert.Contains("Warning: Dokument_duplikat_p0", log);
            Assert.Empty(inserted);
        }

        [Fact]
        public void HahnSavingRecordsAnInvoiceWithoutNumberAndAmountAndStopsWhenTheRecordCannotBeStored()
        {
            BindLog();
            BindFields();
            var inserted = new List<DuplicateRecord>();
            var insertFails = false;
            ServiceFake<IDuplicateRecordService>.Bind((m, a) =>
            {
                if (m == "Insert" && insertFails) throw new InvalidOperationException("Insert failed");
                if (m == "Insert") inserted.Add((DuplicateRecord)a[0]);
                return null;
            });
            var document = new DocumentContainer();
            document.Header.DocumentId = Guid.NewGuid();
            document.AddOrReplaceDocumentField(new DocumentField { FieldName = "Barcode", InternalNameOfField = "Barcode", Text = "B-1" });
            // the field names come with the loaded profile (OnDocumentLoaded needs SQL Server): here every field reads empty
            var events = Create<ICompletionEvents>("CompletionEventsHahn");
            ((ICompletionProgrammability)events).Initialize(document, null, null);

            var saving = new PreDocumentSavingEventArgs(document, "user");
            events.OnDocumentSaving(this, saving);

            Assert.False(saving.Cancel);
            Assert.Equal("", inserted.Single().DocumentNumber);
            Assert.Equal(0m, inserted.Single().TotalAmount);

            insertFails = true;
            var second = new PreDocumentSavingEventArgs(document, "user");
            events.OnDocumentSaving(this, second);
            Assert.True(second.Cancel);
            Assert.Equal("Insert failed", second.Message);
        }

        [Fact]
        public void UpdateRunsItsBundledTableScriptUpToTheSqlServerConnection()
        {
            var script = new ResourceManager("Drasanor.Properties.Resources", typeof(DrasanorUpdater).Assembly).GetString("CreateDrasanorTables");
            Assert.Contains("CREATE TABLE [V_VIRT_MANDANT]", script);
            Assert.Contains("CREATE TABLE [v_mandant]", script);

            var listener = BindSqlServerThatDropsTheConnection();
            try
            {
                var connectionsBefore = _sqlServerConnections;
                Assert.ThrowsAny<SqlException>(() => new DrasanorUpdater().ExecuteUpdate());
                Assert.True(_sqlServerConnections > connectionsBefore);
            }
            finally { listener.Stop(); }
        }

        // Runs the action on the next form of type T that opens (a modal dialog keeps the message loop running).
        private static void WhenShown<T>(Action<T> action) where T : Form
        {
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                var form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form == null) return;
                timer.Stop();
                timer.Dispose();
                action(form);
            };
            timer.Start();
        }
    }
}
