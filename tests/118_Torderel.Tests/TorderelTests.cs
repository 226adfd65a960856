/*
 * Runs the booking export, the importer launcher, two dialogs, the pre-export DMS step and the
 * batch converters against real files in a temporary folder for each test. Outside dependencies
 * are rebound in the shared Kernel.Instance. Some go to a RealProxy that answers every interface
 * call through one delegate. The learning data layer goes to a SQL Server Compact file built from
 * a table script. Nothing undoes these bindings, so one test's bindings stay for the next until
 * they are rebound. Plug-ins are built from assembly-qualified type names through AssemblyService.
 * Dialogs are driven by control name, and a timer reads and closes any message box they open.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Ninject;
using Torderel.Erfassung;
using Torderel.Torderel.Domain;
using Torderel.Torderel.Services;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.Tests;
using valreza.AF.Data.UnitOfWork;
using valreza.AF.Presentation.Forms;
using valreza.AF.Presentation.ShortCuts;
using valreza.CaptureThis.Common.Presentation.Layout;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Data;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Translation.Service;
using valreza.Workflow.Core;
using Xunit;

namespace Torderel.Tests
{
    // Answers the calls of a service interface through one delegate (the services live in 030 and the database).
    internal class ServiceFake<T> : RealProxy
    {
        /// <summary>
        /// Gets the called method's name and its argument array, and returns the value the proxied
        /// call will return.
        /// </summary>
        private readonly Func<string, object[], object> _answer;
        /// <summary>
        /// Passing typeof(T) to the RealProxy base makes the transparent proxy implement T, so T
        /// must be an interface or derive from MarshalByRefObject.
        /// </summary>
        public ServiceFake(Func<string, object[], object> answer) : base(typeof(T)) { _answer = answer; }
        /// <summary>
        /// Every call made on the transparent proxy arrives here as a method-call message.
        /// </summary>
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var returnType = ((MethodInfo)call.MethodBase).ReturnType;
            var result = _answer(call.MethodName, call.Args);
            // A null answer for a value-type return is replaced by that type's default instance.
            // For example, a null answer to a bool method becomes false rather than failing when
            // the proxy unboxes it. Void is excluded because Activator cannot create it.
            if (result == null && returnType.IsValueType && returnType != typeof(void)) result = Activator.CreateInstance(returnType);
            // No out arguments are returned, so the delegate cannot set ref or out parameters.
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
        /// <summary>
        /// Every later resolve of T yields this one proxy instance until T is rebound.
        /// </summary>
        public static void Bind(Func<string, object[], object> answer) => Kernel.Instance.Rebind<T>().ToConstant((T)new ServiceFake<T>(answer).GetTransparentProxy());
    }

    public class TorderelTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder named with a
        /// dash-free GUID.
        /// </summary>
        private readonly string _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "118-" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose()
        {
            // The delete is recursive, so export subfolders, the importer script and its argument
            // file are removed too.
            Directory.Delete(_folder, true);
        }

        private string PathOf(string name) => Path.Combine(_folder, name);

        /// <summary>
        /// SQL Server is not on this machine: the learning database is the SQL Server Compact stand-in holding the
        /// tables of 118's script, bound as the learning repository module binds the data layer.
        /// </summary>
        private static void BindLearningDatabase()
        {
            var factory = new SqlCeDBConnection();
            // A random file name gives each call a new, empty database outside the test folder.
            factory.Setup("Data Source=" + Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".sdf"));
            using (var connection = factory.Create())
            {
                connection.Open();
                var script = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Torderel_tables.sql"));
                // Splitting on ");\n" needs LF line endings in the script and cuts off each
                // statement's closing parenthesis. Chunks without CREATE TABLE are skipped.
                foreach (var sql in script.Split(new[] { ");\n" }, StringSplitOptions.RemoveEmptyEntries).Where(s => s.Contains("CREATE TABLE")))
                {
                    // Whatever precedes CREATE TABLE in a chunk is dropped, and the parenthesis
                    // lost in the split is appended again.
                    using (var command = (sql.Substring(sql.IndexOf("CREATE TABLE")) + ")").GetCommand(connection))
                        command.ExecuteNonQuery();
                }
            }
            // The factory is bound as a constant, so every unit of work opens connections to this
            // one database file.
            Kernel.Instance.Rebind<IDBConnectionFactory>().ToConstant(factory);
            Kernel.Instance.Rebind<IUnitOfWorkFactory>().To<UnitOfWorkFactory>();
            Kernel.Instance.Rebind<IRepositoryFactory>().To<RepositoryFactory>();
            // as the export plug-ins bind the booking records
            Kernel.Instance.Rebind<Torderel.Repositories.IAccountingRecordRepository>().To<Torderel.Repositories.AccountingRecordRepository>();
        }

        /// <summary>
        /// Each record gets a new upper-case GUID as archive id. The other values are fixed because
        /// the export assertions compare against them literally.
        /// </summary>
        private static AccountingRecord Record(string konto, decimal umsatz, string text) => new AccountingRecord
        {
            ArchiveId = Guid.NewGuid().ToString().ToUpper(), Datum = DateTime.Now, Mandant = "10000", Beraternummer = "27682", Jahr = "2024", Monat = "6",
            Typ = "Incoming", Konto = konto, Gegenkonto = "4400", Umsatz = umsatz, SollHaben = "S", WKZ = "EUR", BUSchlüssel = "9",
            Belegdatum = new DateTime(2024, 6, 15), BelegFeld1 = "RE-1", Buchungstext = text
        };

        /// <summary>An importer that writes the arguments it is started with beside itself and ends with the exit code.</summary>
        private string Importer(int exitCode)
        {
            var importer = PathOf("importer.sh");
            // "$@" writes all arguments on one line separated by spaces, so the test compares the
            // whole command line as one string.
            File.WriteAllText(importer, "#!/bin/sh\necho \"$@\" > \"" + PathOf("importer-args.txt") + "\"\nexit " + exitCode + "\n");
            // The script is made executable and the test waits for it, which needs sh and chmod on
            // the machine.
            System.Diagnostics.Process.Start("chmod", "+x " + importer).WaitForExit();
            return importer;
        }

        [Fact]
        public void BookingExportWritesTheOpenRecordsAsOneBatchFileAndStartsTheImporterOnIt()
        {
            BindLearningDatabase();
            var service = new AccountingRecordService();
            service.Insert(Record("70001", 119m, "Büromaterial"));
            service.Insert(Record("70002", 23.8m, "Porto"));
            var exportFolder = PathOf("export");
            var profile = new Profile();
            // Enables the automatic export, sets the target folder and a header-text template, and
            // turns on the importer call with the script's path.
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.TORDEREL_AUTOMATIC_EXPORT_ENABLED, true);
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.TORDEREL_BUCHUNGSEXPORTDIR, exportFolder);
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.TORDEREL_CONFIG_BOOKINGTEXT, "Buchungen {Monat}/{Jahr}");
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.TORDEREL_KRSTAPV_IN_EXPORT_ENABLED, true);
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.TORDEREL_KRSTAPV_PATH, Importer(0));

            // The plug-in is created from its assembly-qualified type name and run once for the
            // profile.
            new AssemblyService().GetInterfaceObject<IExportMainRunProcessing>("Torderel.ExportMainRun, Torderel").Process(profile);

            // Single fails if the two open records were written to more than one file or to none.
            var file = Assert.Single(Directory.GetFiles(exportFolder, "EXTF*.csv"));
            var lines = File.ReadAllLines(file, Encoding.Default);
            // The template "Buchungen {Monat}/{Jahr}" becomes "Buchungen 6/2024" from the records'
            // Monat "6" and Jahr "2024".
            Assert.Equal("\"EXTF\";\"27682\";\"10000\";\"2024\";\"6\";\"Buchungen 6/2024\"", lines[0]);
            Assert.StartsWith("\"Umsatz\";\"SollHaben\";\"Währung\";\"Konto\"", lines[1]);
            // 119m is written with two decimals and a comma separator. Belegdatum is written as
            // dd.MM.yyyy, and the text fields are quoted.
            Assert.Equal("119,00;\"S\";\"EUR\";\"70001\";\"4400\";\"9\";15.06.2024;\"RE-1\";\"\";\"\";\"\";\"Büromaterial\";\"\"", lines[2]);
            // Four lines: the header, the column line and one line for each of the two records.
            Assert.Equal(4, lines.Length);
            // The importer gets the export folder after -p, the file name after -d, and a log
            // folder inside the export folder after -l.
            Assert.Equal("-p" + exportFolder + " -d" + Path.GetFileName(file) + " -x -z -l" + Path.Combine(exportFolder, "log"), File.ReadAllText(PathOf("importer-args.txt")).Trim());
            // After the export neither record is returned as open for client 10000.
            Assert.Empty(service.GetRecordsToExport("10000"));
        }

        /// <summary>
        /// Searches all nested controls; Single throws if no control or more than one has the name.
        /// </summary>
        private static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true).Single();

        /// <summary>
        /// The export dialog of the completion script (its CompletionEvents waits for 116): opened for the profile's
        /// export folder, it lists the client's open records and exports them there.
        /// </summary>
        [Fact]
        public void ExportDialogListsTheClientsOpenRecordsAndExportsThemIntoTheExportFolder()
        {
            BindLearningDatabase();
            new AccountingRecordService().Insert(Record("70001", 119m, "Büromaterial"));
            var errors = new List<Exception>();
            // Each call on the exception handler adds its first argument to errors, which must
            // stay empty at the end.
            ServiceFake<IExceptionHandler>.Bind((m, a) => { errors.Add((Exception)a[0]); return null; });
            // Every client-service call returns one client whose external number matches the
            // records' Mandant.
            ServiceFake<IClientService>.Bind((m, a) => new List<Client> { new Client { Id = 1, ExternalNumber = "10000" } });
            // as the completion script binds the booking records before it opens the dialog
            Kernel.Instance.Rebind<IAccountingRecordService>().To<AccountingRecordService>();
            // as the completion program binds them before it opens a viewer
            ServiceFake<IEventManager>.Bind((m, a) => null);
            Kernel.Instance.Rebind<ILayoutUpdater>().To<LayoutUpdater>();
            Kernel.Instance.Rebind<ITranslationService>().ToConstant(new TranslationService());
            Kernel.Instance.Rebind<IShortCutList>().ToConstant(new ShortCutList());
            // the archive hands the selected record's document to the preview
            var record = new AccountingRecordService().GetRecordsToExport("10000").Single();
            var requested = new List<string>();
            // A real TIFF is written so the preview has an image to load.
            Tiff(PathOf("archive.tif"));
            ServiceFake<IArchiveConnection>.Bind((m, a) => null);
            ServiceFake<IFileService>.Bind((m, a) => null);
            // The second argument is the requested file. Its archive id is recorded and its path
            // is pointed at the TIFF written above.
            ServiceFake<IFileCommunication>.Bind((m, a) =>
            {
                var file = (valreza.Learning.Domain.ValueObjects.Files.LearningFile)a[1];
                requested.Add(file.ArchiveId);
                file.Filepath = PathOf("archive.tif");
                return null;
            });
            var exportFolder = Directory.CreateDirectory(PathOf("export")).FullName;
            string message = null;
            using (var form = new frmExportBookingItems())
            {
                form.Initialize(exportFolder, false, "Buchungen {Monat}", new Profile());
                form.Show();
                // Loading fills the grid with the client's open records.
                Find<Button>(form, "btnLoad").PerformClick();
                var grid = Find<DataGridView>(form, "dataGridView1");
                Assert.Equal("Büromaterial", ((AccountingRecord)grid.Rows.Cast<DataGridViewRow>().Single().DataBoundItem).Buchungstext);
                // Last is used because the preview may request the document more than once.
                Assert.Equal(record.ArchiveId, requested.Last());
                // Timer ticks run on the UI thread while the message box waits for input, so the
                // handler can read the box and close it, letting the export click return.
                var timer = new System.Windows.Forms.Timer { Interval = 50 };
                timer.Tick += (sender, e) =>
                {
                    var box = Application.OpenForms.OfType<frmMessageBox>().FirstOrDefault(f => f.Visible);
                    if (box == null) return;
                    // Stopping after the first visible box captures only the export's message.
                    timer.Stop();
                    message = Find<Label>(box, "messageLabel").Text;
                    box.Close();
                };
                timer.Start();

                Find<Button>(form, "btnExport").PerformClick();

                // Exported records disappear from the grid.
                Assert.Empty(grid.Rows);
            }
            Assert.Empty(errors);
            Assert.Equal("Erfolgreich exportiert nach: " + exportFolder, message);
            Assert.Single(Directory.GetFiles(exportFolder, "EXTF*.csv"));
        }

        /// <summary>The posting month dialog: a rejected month or an empty box keeps it open without OK; a valid one writes the tax fields.</summary>
        [Fact]
        public void ChangeMonthYearConfirmsOnlyAValidMonthAndYear()
        {
            Kernel.Instance.Rebind<ILayoutUpdater>().To<LayoutUpdater>();
            Kernel.Instance.Rebind<ITranslationService>().ToConstant(new TranslationService());
            Kernel.Instance.Rebind<IShortCutList>().ToConstant(new ShortCutList());
            var doc = new DocumentContainer();
            // Both tax fields start empty, so the test can see whether a rejected attempt wrote
            // anything.
            foreach (var name in new[] { "TaxBuchungsmonat", "TaxBuchungsjahr" })
                doc.FieldCollection.Add(name, new DocumentField { FieldName = name, Text = "" });
            var messages = new List<string>();
            // This timer keeps running across all clicks so that every message box is counted, one
            // for each rejected attempt.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                var box = Application.OpenForms.OfType<frmMessageBox>().FirstOrDefault(f => f.Visible);
                if (box == null) return;
                messages.Add(Find<Label>(box, "messageLabel").Text);
                box.Close();
            };
            timer.Start();
            using (var form = new frmChangeMonthYear())
            {
                form.Initialize(doc);
                form.Show();
                // "13" is outside 1 to 12. An empty month with year "20" is also rejected, though
                // only the first message's text is checked.
                foreach (var (month, year) in new[] { ("13", "20"), ("", "20") })
                {
                    Find<MaskedTextBox>(form, "txtMonth").Text = month;
                    Find<MaskedTextBox>(form, "txtYear").Text = year;
                    Find<Button>(form, "btnOK").PerformClick();
                    // DialogResult None keeps the dialog open.
                    Assert.Equal(DialogResult.None, form.DialogResult);
                }
                Assert.Equal("", doc.FieldCollection["TaxBuchungsmonat"].Text);

                // The year box still holds "20" from the last loop pass, so only the month
                // changes.
                Find<MaskedTextBox>(form, "txtMonth").Text = "05";
                Find<Button>(form, "btnOK").PerformClick();

                Assert.Equal(DialogResult.OK, form.DialogResult);
            }
            timer.Stop();
            // Exactly two boxes, so the accepted "05" opened none.
            Assert.Equal(2, messages.Count);
            Assert.Equal("Der Monat muss sich zwischen 1 und 12 befinden", messages[0]);
            Assert.Equal("05", doc.FieldCollection["TaxBuchungsmonat"].Text);
            Assert.Equal("20", doc.FieldCollection["TaxBuchungsjahr"].Text);
        }

        [Fact]
        public void ImporterFailureMovesTheFilesToErrAndMailsTheError()
        {
            var mails = new List<string>();
            // The third argument of every mail-service call is collected as the mail text.
            ServiceFake<IMailService>.Bind((m, a) => { mails.Add((string)a[2]); return null; });
            // One export file in the folder gives the importer something to process.
            File.WriteAllText(PathOf("EXTF_10000_2024_6.csv"), "\"EXTF\"");

            // Exit code 3 from the script makes RunImport throw.
            var error = Assert.Throws<ApplicationException>(() => new TorderelImporter().RunImport(_folder, Importer(3), sendMails: true));

            Assert.Contains("ExitCode 3", error.Message);
            // The failed file is moved into an err subfolder, and none is left in the import
            // folder.
            Assert.True(File.Exists(Path.Combine(_folder, "err", "EXTF_10000_2024_6.csv")));
            Assert.Empty(Directory.GetFiles(_folder, "EXTF*.csv"));
            Assert.Contains("ExitCode 3", Assert.Single(mails));
        }

        [Fact]
        public void DmsExportKeepsTheBookingRowsOfAnInvoiceForTheExport()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // The German culture makes "-119,00" and "15.07.2024" parse as intended. The old
            // culture is restored in finally even if an assertion fails.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                BindLearningDatabase();
                var supplier = new Field { Id = 1, Name = "Kreditor", InternalName = "SupplierNumber" };
                var client = new Field { Id = 2, Name = "Mandant", InternalName = "ExternalClientNumber" };
                var invoiceDate = new Field { Id = 3, Name = "Rechnungsdatum", InternalName = "InvoiceDate" };
                var invoiceNumber = new Field { Id = 4, Name = "Rechnungsnummer", InternalName = "InvoiceNumber" };
                var columns = new[]
                {
                    new Field { Id = 11, Name = "Konto", InternalName = "PostingAccount" }, new Field { Id = 12, Name = "Betrag", InternalName = "PostingGross" },
                    new Field { Id = 13, Name = "SH", InternalName = "DebitAndCreditSign" }, new Field { Id = 14, Name = "Steuer", InternalName = "TaxRateKey" },
                    new Field { Id = 15, Name = "Text", InternalName = "Description" }, new Field { Id = 16, Name = "Waehrung", InternalName = "CurrencyUnit" }
                };
                var accountingTable = new LineItemTable { Id = 5, InternalName = "AccountingTable" };
                var type = new LineItemType();
                foreach (var column in columns) type.AddField(column);
                accountingTable.Types.Add(type);
                // GetRelevantTablesForProfile returns the accounting table, and every other
                // profile-service call returns the date and number fields.
                ServiceFake<IProfileService>.Bind((m, a) => m == "GetRelevantTablesForProfile" ? new List<LineItemTable> { accountingTable } : (object)new List<Field> { invoiceDate, invoiceNumber });
                var direction = new Field { Id = 6, Name = "Eingangstyp", InternalName = "DocumentInputType" };
                // Each named getter returns its field, and any other call returns null.
                ServiceFake<IClientService>.Bind((m, a) => m == "GetSupplierNumberField" ? supplier : m == "GetClientNumberField" ? client : m == "GetDocumenttypeField" ? direction : null);

                var doc = new DocumentContainer();
                doc.Header.DocumentId = Guid.NewGuid();
                // Each tuple holds name, text and internal value. Only Periode has an internal
                // value, the first day of June 2024.
                foreach (var field in new[] { ("Doctype", "Rechnung", (object)null), ("Kreditor", "70001", null), ("Mandant", "10000", null),
                             ("Rechnungsdatum", "15.07.2024", null), ("Rechnungsnummer", "RE-2024/001_A", null), ("Periode", "06.2024", new DateTime(2024, 6, 1)),
                             ("TaxMandant", "10000", null), ("TaxBuchungsmonat", "06", null), ("TaxBuchungsjahr", "24", null), ("TaxBerater", "27682", null), ("Eingangstyp", "Eingangsdokument", null) })
                    doc.FieldCollection.Add(field.Item1, new DocumentField { FieldName = field.Item1, Text = field.Item2, InternalValue = field.Item3 });
                doc.FieldCollection["Periode"].InternalNameOfField = "AccountingPeriod";
                // Table id 5 matches accountingTable.Id and the LineItemData key used below.
                var rows = new LineItemDataTable("AccountingTable", 5);
                foreach (var column in columns) rows.Columns.Add(column.Name, column.InternalName, null, column.Id);
                var row = new LineItemDataRow();
                rows.Rows.Add(row);
                // The cell's two set values are the same string. The amount is negative here, but
                // the record below carries 119 as a positive Umsatz.
                foreach (var cell in new[] { ("Konto", "4400"), ("Betrag", "-119,00"), ("SH", "S"), ("Steuer", "9"), ("Text", "Büromaterial"), ("Waehrung", "EUR") })
                    row.GetOrCreateCell(cell.Item1).Set(cell.Item2, cell.Item2);
                doc.LineItemData[5] = rows;
                doc.CreateDocumentFile("scan.tif", new byte[] { 7 });
                var profile = new Profile();
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.Torderel_TaxBerater, "27682");
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.EXPORT_BELEGLINK, true);

                var dms = Directory.CreateDirectory(PathOf("dms")).FullName;

                // skipNormalExport comes back through the out parameter.
                new AssemblyService().GetInterfaceObject<IPreExportFileProcessing>("Torderel.PreExportBatchProcessing, Torderel").Process(dms, profile, doc, out bool skipNormalExport);

                Assert.True(skipNormalExport);
                // The DMS gets a folder with the document's image and its index line.
                var index = File.ReadAllLines(Path.Combine(Assert.Single(Directory.GetDirectories(dms)), "index.txt"));
                var id = doc.Header.DocumentId.ToString();
                // The second index line holds the document id twice, upper-case as an id and
                // lower-case in the image file name.
                Assert.Equal("10000@Eingangsrechnung@2024@06@@@@Export aus VALREZA@erledigt@@" + id.ToUpper() + "@" + id + ".tif", index[1]);
                var record = Assert.Single(new AccountingRecordService().GetRecordsToExport("10000"));
                Assert.Equal(doc.Header.DocumentId.ToString(), record.ArchiveId);
                // The supplier number becomes Konto and the row's account 4400 becomes Gegenkonto.
                Assert.Equal(("70001", "4400", 119m, "S", "9", "EUR"), (record.Konto, record.Gegenkonto, record.Umsatz, record.SollHaben, record.BUSchlüssel, record.WKZ));
                // The invoice date after the booking period is moved to the period's last day; the number keeps only allowed characters.
                Assert.Equal(new DateTime(2024, 6, 30), record.Belegdatum);
                // The underscore in "RE-2024/001_A" is removed, while the dash and the slash stay.
                Assert.Equal("RE-2024/001A", record.BelegFeld1);
                // TaxBuchungsjahr "24" ends up as Jahr "2024", and month "06" ends up as Monat
                // "6".
                Assert.Equal(("27682", "2024", "6", "Büromaterial"), (record.Beraternummer, record.Jahr, record.Monat, record.Buchungstext));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        private void Tiff(string path)
        {
            // The parent folder is created first, because Save does not create it.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var bitmap = new Bitmap(40, 60))
                bitmap.Save(path, ImageFormat.Tiff);
        }

        [Fact]
        public void IrisConverterCopiesEachDocumentWithItsBatchIndexIntoTheImportFolder()
        {
            var iris = PathOf("iris");
            var import = Directory.CreateDirectory(PathOf("import")).FullName;
            // Builds the batch layout: batch folder Stapel7, document folder D0001 holding one
            // page image, and the batch index beside them.
            Tiff(Path.Combine(iris, "Stapel7", "D0001", "seite1.tif"));
            File.WriteAllText(Path.Combine(iris, "Stapel7", "stapel.idx"), "<TaxMandant>10000</TaxMandant>");
            var profile = new Profile();
            profile.SetCustomSettingValue("IRIS_DIR", iris);

            new AssemblyService().GetInterfaceObject<IPreInputBatchProcessing>("Torderel.PreInputBatchProcessing, Torderel").Process(import, profile);

            // Output files are named batch_document; the batch index is copied as a .txt file.
            Assert.Equal("<TaxMandant>10000</TaxMandant>", File.ReadAllText(Path.Combine(import, "Stapel7_D0001.txt")));
            using (var image = Image.FromFile(Path.Combine(import, "Stapel7_D0001.tif")))
                Assert.Equal(new Size(40, 60), image.Size);
            // The processed document folder afterwards exists with the suffix _ready.
            Assert.True(Directory.Exists(Path.Combine(iris, "Stapel7", "D0001_ready")));
        }

        /// <summary>A one-page PDF.</summary>
        private static void Pdf(string path)
        {
            // Catalog, page tree and one page. Objects are numbered from 1 in array order,
            // matching the 2 0 R and 3 0 R references.
            var objects = new[] { "<< /Type /Catalog /Pages 2 0 R >>", "<< /Type /Pages /Kids [3 0 R] /Count 1 >>", "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] >>" };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new int[objects.Length];
            // Each object's start position is recorded before it is written, for the
            // cross-reference table. The first one is 9, the length of "%PDF-1.4\n".
            for (int i = 0; i < objects.Length; i++) { offsets[i] = pdf.Length; pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n"); }
            int xref = pdf.Length;
            // The table counts the objects plus entry 0, which is the fixed free entry.
            pdf.Append("xref\n0 ").Append(objects.Length + 1).Append("\n0000000000 65535 f \n");
            // Offsets are padded to ten digits, as each cross-reference entry requires.
            foreach (var o in offsets) pdf.Append(o.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objects.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // ASCII keeps one byte per character, so the recorded character offsets are byte
            // offsets.
            File.WriteAllText(path, pdf.ToString(), Encoding.ASCII);
        }

        [Fact]
        public void SeparatorToolConverterMergesTheDocumentsPdfsAndCopiesTheBatchIndex()
        {
            var batches = PathOf("trenntool");
            var import = Directory.CreateDirectory(PathOf("import")).FullName;
            Pdf(Path.Combine(batches, "B1", "Doc1", "p1.pdf"));
            Pdf(Path.Combine(batches, "B1", "Doc1", "p2.pdf"));
            // The batch's index.xml is to be copied beside the merged document.
            File.WriteAllText(Path.Combine(batches, "B1", "index.xml"), "<Stapel/>");
            var profile = new Profile();
            profile.SetCustomSettingValue("TRENNTOOL_DIR", batches);

            new AssemblyService().GetInterfaceObject<IPreInputBatchProcessing>("Torderel.PreInputBatchProcessingValreza, Torderel").Process(import, profile);

            Assert.Equal("<Stapel/>", File.ReadAllText(Path.Combine(import, "B1_Doc1.xml")));
            // The two one-page PDFs of Doc1 are merged into one file of two pages named
            // B1_Doc1.pdf.
            Assert.Equal(2, new valreza.Imaging.Tools.PdfTools().GetPageCount(Path.Combine(import, "B1_Doc1.pdf")));
            Assert.True(Directory.Exists(Path.Combine(batches, "B1", "Doc1_ready")));
        }

        [Fact]
        public void BatchHeaderImportReadsTheTaxFieldsFromTheTextFileBesideTheDocument()
        {
            // The text file has the image's base name. Its tags name the fields that the
            // processing fills.
            File.WriteAllText(PathOf("scan.txt"), "<Stapel>\n<TaxBerater>27682</TaxBerater><TaxMandant>10000</TaxMandant>\n<TaxBuchungsmonat>06</TaxBuchungsmonat>\n</Stapel>");
            var doc = new DocumentContainer();
            doc.CreateDocumentFile("scan.tif", new byte[] { 1 }, PathOf("scan.tif"));

            new AssemblyService().GetInterfaceObject<IPreInputFileProcessing>("Torderel.PreInputFileProcessing, Torderel").Process(PathOf("scan.tif"), new Profile(), doc, false);

            Assert.Equal("27682", doc.FieldCollection["TaxBerater"].Text);
            Assert.Equal("10000", doc.FieldCollection["TaxMandant"].Text);
            Assert.Equal("06", doc.FieldCollection["TaxBuchungsmonat"].Text);
            // The file has no TaxBuchungsjahr tag, so no such field is created.
            Assert.False(doc.FieldCollection.ContainsKey("TaxBuchungsjahr"));
        }
    }
}
