/*
 * Drives the learning tool's screens end to end with real WinForms controls and faked services.
 * The areas covered are the training list with its search, filters and CSV exports, the client
 * filter, the training headline charts, the DMS editor, the date-format dialog, the statistic
 * watcher, the completion area, shortcut handling and the saving of window sizes. Each test binds
 * the services it needs with Fake<T>. It answers modal dialogs with timers (AnswerMessages,
 * SaveAs, Ui.WhenShown), which tick inside the dialog's loop, and waits for delayed list updates
 * with PumpUntil. The constructor puts profile 7, an admin login and client 1 into the singleton
 * session, and Dispose clears these again. A test's unexpected exceptions are gathered through the
 * faked exception handler and must stay empty.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraCharts;
using DevExpress.XtraEditors;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.DocumentMonitor;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Login;
using valreza.Learning.Core.IServices.Training;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.Suppliers;
using valreza.Learning.MainManagement;
using valreza.LearningTool.UI;
using valreza.LearningTool.UI.CI.Format;
using valreza.LearningTool.UI.Classification;
using valreza.LearningTool.UI.LearningMonitorControls;
using valreza.Translation;
using valreza.Translation.Service;
using System.ServiceModel;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Presentation.ShortCuts;
using valreza.Completion;
using valreza.CompletionV2.Services;
using valreza.Recognition;
using valreza.Workflow.Services.Stations.Tests;
using Ninject;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace valreza.LearningTool.Tests
{
    // A customer's custom info window, as a profile names it.
    public class InfoWindow : valreza.CompletionV2.WinForm.Programmability.CustomInfoFormBase { }

    // A window of the learning tool, which keeps its size in a file of its own.
    public class SizedWindow : valreza.LearningTool.UI.BaseClasses.DevExpressFormBase { }

    // Settings of another kind; counts how often a file creates them.
    [Serializable]
    public class OtherSettings
    {
        /// <summary>
        /// Static, so the count covers every deserialisation in the test run. It is never reset.
        /// </summary>
        public static int Read;
        /// <summary>
        /// Runs after each deserialisation of an instance.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized] private void Counted(System.Runtime.Serialization.StreamingContext context) { Read++; }
    }

    /// <summary>
    /// xUnit creates a new instance per test, so the constructor runs before each test and Dispose
    /// after it.
    /// </summary>
    public class UiTests : IDisposable
    {
        /// <summary>
        /// Receives each Exception passed to the faked exception handler. Assertions print the
        /// collected texts on failure.
        /// </summary>
        private readonly List<Exception> _errors = new List<Exception>();

        public UiTests()
        {
            // Texts are shown untranslated: the default text, else the key.
            Fake<ITranslationService>.Bind((m, a) => m == "Translate" ? a.OfType<string>().LastOrDefault() : null);
            Fake<IExceptionHandler>.Bind((m, a) => { _errors.AddRange(a.OfType<Exception>()); return null; });
            var session = WorkingObject.Instance;
            // Profile 7 and client 1 match the ProfileId and ClientId that Sender puts on every
            // list entry.
            session.ChosenProfile = new Profile { Id = 7, Name = "Eingangsrechnungen" };
            session.Login = new Login(new User { Name = "admin", Permissions = new List<Permissions> { Permissions.Admin } });
            // The services are expected to be asked for exactly this client list, as the
            // askedClients assertions check.
            session.SelectedClientIds = new List<int> { 1 };
        }

        // The session is a singleton: the next test class finds it as it was before.
        public void Dispose()
        {
            var session = WorkingObject.Instance;
            session.ChosenProfile = null;
            session.Login = null;
            session.SelectedClientIds = null;
            // Also cleared because the client filter test sets it.
            session.SelectedClientNumbers = null;
        }

        /// <summary>
        /// open is the number of documents not yet exported, and history the number in the history.
        /// </summary>
        private static StatisticMonitorResult Sender(string number, string name, int open, int history) =>
            new StatisticMonitorResult(AddressType.Inbasket) { Number = number, Name = name, FileCountNotExported = open, FileCountInHistory = history, ClientId = 1, ProfileId = 7 };

        /// <summary>
        /// Processes queued window messages and timer ticks until done() holds or 20 seconds pass.
        /// On timeout it returns quietly, and the following assertion reports the failure.
        /// </summary>
        private static void PumpUntil(Func<bool> done)
        {
            var end = DateTime.Now.AddSeconds(20);
            while (!done() && DateTime.Now < end) { Application.DoEvents(); Thread.Sleep(20); }
        }

        // Answers every custom message box that opens with its first button and keeps its text.
        private static Timer AnswerMessages(List<string> shown)
        {
            // Add returns false for a box that was already answered, so a box still visible on the
            // next tick is not clicked twice.
            var answered = new HashSet<Form>();
            var timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                // ToList takes a copy, because clicking a button closes the box and changes
                // OpenForms during the loop.
                foreach (var box in Application.OpenForms.OfType<frmMessageBox>().Where(f => f.Visible && answered.Add(f)).ToList())
                {
                    shown.Add(Ui.Find<Label>(box, "messageLabel").Text);
                    Ui.Find<SimpleButton>(box, "button1").PerformClick();
                }
            };
            timer.Start();
            return timer;
        }

        // Types the file name into the next save dialog and confirms it.
        private static Timer SaveAs(string path)
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                // The dialog is found by its type name, and its private owner field leads back to
                // the FileDialog that opened it.
                var form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "DialogForm");
                if (form == null) return;
                timer.Stop();
                var dialog = form.GetType().GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                // Reads a private field of the FileDialog, such as its file-name combo box or its
                // open/save button.
                object Field(string name) => typeof(FileDialog).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
                ((ComboBox)Field("fileNameComboBox")).Text = path;
                ((Button)Field("openSaveButton")).PerformClick();
            };
            timer.Start();
            return timer;
        }

        /// <summary>
        /// Clicks the list's private menu item with the given field name, as choosing it from the
        /// menu would.
        /// </summary>
        private static void Click(TrainingListControl list, string menuItem) =>
            ((ToolStripMenuItem)typeof(TrainingListControl).GetField(menuItem, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(list)).PerformClick();

        private static TrainingListControl ShownTrainingList(Form form, TrainingUserSettings settings = null)
        {
            // The given settings object is what the service's Load returns, so a test can inspect
            // what the list writes into it.
            settings = settings ?? new TrainingUserSettings();
            Fake<ITrainingUserSettingsService>.Bind((m, a) => m == "Load" ? settings : null);
            var list = new TrainingListControl { Dock = DockStyle.Fill };
            form.Controls.Add(list);
            form.Show();
            return list;
        }

        [Fact]
        public void TrainingListShowsTheSendersOfTheProfileMostOpenDocumentsFirstAndFiltersBySearchText()
        {
            // Open counts of 2, 9 and 5 give the expected order 0815 (9), 4712 (5), 4711 (2).
            var senders = new List<StatisticMonitorResult> { Sender("4711", "Müller GmbH", 2, 40), Sender("0815", "Beispiel AG", 9, 10), Sender("4712", "Müller & Söhne", 5, 3) };
            List<int> askedClients = null;
            Fake<ISupplierStatisticService>.Bind((m, a) =>
            {
                // a[1] is the client id list; the session's client 1 is expected.
                if (m == "GetVisibleSuppliersWithoutQs") { askedClients = (List<int>)a[1]; return senders; }
                return null;
            });
            var settings = new TrainingUserSettings();

            using (var form = new Form())
            using (var list = ShownTrainingList(form, settings))
            {
                list.Initialize();
                list.Refresh();
                var entries = Ui.Find<Panel>(list, "pElements").Controls;
                // Entries are ordered by their Top position, which is the order in which they are
                // shown from top to bottom.
                string[] Shown() => entries.OfType<TrainingListEntryControl>().OrderBy(c => c.Top).Select(c => c.StatisticMonitorResult.Number).ToArray();
                // The entries appear only after messages are pumped, so the test waits until all
                // three exist.
                PumpUntil(() => entries.Count == 3);

                Assert.Equal(new[] { "0815", "4712", "4711" }, Shown());
                Assert.Equal(new[] { 1 }, askedClients);

                // Every word of the search must stand in the number, name, search text or comment.
                Ui.Find<TextBox>(list, "txtSearch").Text = "müller 47";
                // Both 4711 and 4712 contain 47 in their number and the lowercase word müller in
                // their names, so matching ignores case. Sender 0815 matches neither word.
                Assert.Equal(new[] { "4712", "4711" }, Shown());
                // The search text is written into the settings that the faked service loaded.
                Assert.Equal("müller 47", settings.LastTrainingListSearch);
                Assert.True(_errors.Count == 0, string.Join("\n", _errors));
            }
        }

        [Fact]
        public void TrainingOverviewIsSavedAsCsvWithOneLinePerRow()
        {
            var overview = new DataTable();
            overview.Columns.Add("Absender");
            overview.Columns.Add("Bemerkung");
            // The remark holds a line break. In the CSV it must become a space ("Kontierung neu
            // trainiert"), so each row stays on one line.
            overview.Rows.Add("4711", "Kontierung\r\nneu trainiert");
            List<int> askedClients = null;
            // a[0] of GetTrainingOverview is the client id list.
            Fake<IStatisticService>.Bind((m, a) => { if (m == "GetTrainingOverview") { askedClients = (List<int>)a[0]; return overview; } return null; });
            // A random name keeps the export file apart from any other file in the temp folder.
            var path = Path.Combine(Path.GetTempPath(), "T6_Trainingsuebersicht_" + Guid.NewGuid().ToString("N") + ".csv");
            var messages = new List<string>();

            using (var form = new Form())
            using (var list = ShownTrainingList(form))
            using (SaveAs(path))
            using (AnswerMessages(messages))
            {
                Click(list, "trainingsübersichtToolStripMenuItem");

                Assert.Equal(new[] { 1 }, askedClients);
                // Quotes are removed before comparing, so only the semicolon-separated values and
                // the line count are checked.
                Assert.Equal(new[] { "Absender;Bemerkung", "4711;Kontierung neu trainiert" }, File.ReadAllLines(path).Select(l => l.Replace("\"", "")));
                // The success message is expected to be the only message shown.
                Assert.Equal(TranslationKeys.Erfogreich_exportiert, messages.Single());

                // Without a chosen client nothing is asked for and the user is told why.
                WorkingObject.Instance.SelectedClientIds = new List<int>();
                askedClients = null;
                Click(list, "trainingsübersichtToolStripMenuItem");
                Assert.Null(askedClients);
                // The newest message is the reason that no client is selected.
                Assert.Equal(TranslationKeys.Keine_Mandanten_ausgewählt, messages.Last());
            }
            // Deleted after the using block ends, when no dialog or timer still uses the path.
            File.Delete(path);
            Assert.True(_errors.Count == 0, string.Join("\n", _errors));
        }

        [Fact]
        public void TopSendersAreRankedByDocumentsWithTheirShareAndTrainedRules()
        {
            var top = new DataTable();
            top.Columns.Add("Mandant");
            top.Columns.Add("Absender");
            top.Columns.Add("Gesamtanzahl", typeof(int));
            top.Rows.Add("M1", "0815", 10);
            top.Rows.Add("M1", "4711", 30);
            // A sender with 0 documents is expected to be left out of the export.
            top.Rows.Add("M1", "9999", 0);
            var rules = new DataTable();
            rules.Columns.Add("Mandant");
            rules.Columns.Add("Absender");
            rules.Columns.Add("Regeln", typeof(int));
            rules.Columns.Add("Trainingsbereich");
            rules.Rows.Add("M1", "4711", 3, "Felder");
            // Sender 4711 has rules in two training areas: 3 plus 5 give the expected 8 trained
            // rules.
            rules.Rows.Add("M1", "4711", 5, "Positionen");
            object[] topArgs = null;
            Fake<IStatisticService>.Bind((m, a) =>
            {
                switch (m)
                {
                    case "GetTopSendersPerClient": topArgs = a; return top;
                    case "GetNumberOfTotalTrainedRules": return rules;
                    // Supplier id 2, which GetSupplier below gives to 4711, has a full-run quote
                    // of 40; every other supplier has 0.
                    case "GetDarkProcessingQuoteForSupplier": return (int)a[0] == 2 ? 40m : 0m;
                    default: return null;
                }
            });
            Fake<IClientService>.Bind((m, a) => m == "GetByExternalNumber" ? new Client { Id = 1 } : null);
            // Only the three-argument overload answers. Number 4711 becomes supplier 2, any other
            // number supplier 3.
            Fake<ISupplierService>.Bind((m, a) => m == "GetSupplier" && a.Length == 3 ? new Supplier { Id = (string)a[0] == "4711" ? 2 : 3, CustomerSupplierNumber = (string)a[0] } : null);
            var path = Path.Combine(Path.GetTempPath(), "T6_TopAbsender_" + Guid.NewGuid().ToString("N") + ".csv");
            var messages = new List<string>();

            using (var form = new Form())
            using (var list = ShownTrainingList(form))
            using (SaveAs(path))
            using (AnswerMessages(messages))
            {
                Click(list, "tOPAbsenderToolStripMenuItem");
            }

            // 28 days of history unless the profile says otherwise; senders without documents drop out.
            Assert.Equal(new object[] { false, 28 }, topArgs);
            var lines = File.ReadAllLines(path).Select(l => l.Replace("\"", "")).ToList();
            // Worked example for the rows below: 30 plus 10 make 40 documents in total, so 4711
            // has 30/40 = 75 % and 0815 has 10/40 = 25 %, with running totals of 75 and 100.
            Assert.Equal("Position;Mandant;Absender;Dokumente;DokumenteDerLetztenXTage;TrainierteRegeln;VolldurchlaufsQuote;AnteilAnGesamtmenge;AnteilAnGesamtmengeAufsummiert", lines[0]);
            // Rules of all training areas of a sender are summed; the shares add up to 100.
            Assert.Equal(new[] { "1;M1;4711;30;0;8;40;75;75", "2;M1;0815;10;0;0;0;25;100" }, lines.Skip(1));
            File.Delete(path);
            Assert.True(_errors.Count == 0, string.Join("\n", _errors));
        }

        [Fact]
        public void ClientFilterOffersTheClientsTheUserMayWorkOnAndReloadsTheTrainingListForTheChosenOnes()
        {
            var clients = new List<Client> { new Client { Id = 1, Name = "Nord", ExternalNumber = "M1" }, new Client { Id = 2, Name = "Süd", ExternalNumber = "M2" }, new Client { Id = 3, Name = "Ost", ExternalNumber = "M3" } };
            // Clients are answered only for profile 7, the session's profile.
            Fake<IClientService>.Bind((m, a) => m == "GetClientsByProfile" && (int)a[0] == 7 ? clients : null);
            // The user may train or complete only for Nord and Süd.
            Fake<IUserLoginService>.Bind((m, a) => m == "FilterClients" ? ((IEnumerable<Client>)a[1]).Where(c => c.Id != 3).ToList() : null);
            // Records the client ids of every reload, so the test can wait for the reload and
            // check its argument.
            var askedClients = new List<List<int>>();
            Fake<ISupplierStatisticService>.Bind((m, a) =>
            {
                if (m != "GetVisibleSuppliersWithoutQs") return null;
                askedClients.Add((List<int>)a[1]);
                return new List<StatisticMonitorResult> { Sender("4711", "Müller GmbH", 2, 40) };
            });
            string[] offered = null, checkedBefore = null;

            using (var form = new Form())
            using (var list = ShownTrainingList(form))
            using (Ui.WhenShown<ClientsToCompleteForm>(filter =>
            {
                // The filter window holds a single CheckedListBox, whose items are Client objects.
                var items = filter.Controls.OfType<CheckedListBox>().Single();
                offered = items.Items.Cast<Client>().Select(c => c.Name).ToArray();
                // Nord is expected to be checked at the start, because the session's selected
                // client ids hold only 1.
                checkedBefore = items.CheckedItems.Cast<Client>().Select(c => c.Name).ToArray();
                items.SetItemChecked(0, false);
                // Unchecks Nord at index 0 and checks Süd at index 1. Ost is not offered, since
                // FilterClients removed client 3.
                items.SetItemChecked(1, true);
                ((Button)filter.AcceptButton).PerformClick();
            }))
            {
                list.Initialize();
                Click(list, "mandantenfilterToolStripMenuItem");
                // The reload runs after the filter closes, so messages are pumped until one client
                // list has been asked for.
                PumpUntil(() => askedClients.Count == 1);
            }

            Assert.Equal(new[] { "Nord", "Süd" }, offered);
            Assert.Equal(new[] { "Nord" }, checkedBefore);
            Assert.Equal(new[] { 2 }, WorkingObject.Instance.SelectedClientIds);
            // The client number is taken from Süd's ExternalNumber.
            Assert.Equal(new[] { "M2" }, WorkingObject.Instance.SelectedClientNumbers);
            Assert.Equal(new[] { 2 }, askedClients.Single());
            Assert.True(_errors.Count == 0, string.Join("\n", _errors));
        }

        [Fact]
        public void TrainingHeadlineCountsTheDocumentsInTrainingAndTheirShareReadyForAutomaticExport()
        {
            // This local File hides System.IO.File inside this test. Its dark flag becomes the
            // document's CanProcessDark.
            LearningFile File(string archiveId, bool dark) => new LearningFile { ArchiveId = archiveId, RecognitionDocument = new RecognitionDocument { CanProcessDark = dark } };
            // One of the four documents can be processed dark, which gives the expected
            // automatic-export share of 25 and a rest of 75.
            var container = new LearingFileContainer { Files = { File("A1", true), File("A2", false), File("A3", false), File("A4", false) } };
            var sender = new Supplier { Id = 2, CustomerSupplierNumber = "4711" };
            List<string> askedArchiveIds = null;
            Fake<IStatisticService>.Bind((m, a) =>
            {
                if (m != "RefreshQuotaAndCounters") return null;
                askedArchiveIds = (List<string>)a[1];
                // The fake fills the counters on the very object it is given and returns that
                // object, so the headline shows these values.
                var counted = (StatisticMonitorResult)a[0];
                counted.FileCountInHistory = 1200;
                counted.DocumentFieldPercent = 62.5;
                // NaN stands for a quota that cannot be computed, and the knowledge chart is
                // expected to show 0 for it.
                counted.RuleFieldPercent = double.NaN;
                counted.FileCountEarlyTraining = 9;
                return counted;
            });
            // Set on the singleton and cleared in finally. The headline is expected to count these
            // four files.
            TrainingSession.Instance.LearningFileContainer = container;
            try
            {
                using (var form = new Form())
                using (var headline = new TrainingStatisticHeadlineControl { Dock = DockStyle.Fill })
                {
                    form.Controls.Add(headline);
                    form.Show();
                    headline.InitializeOrRefresh(new StatisticMonitorResult(AddressType.Sender) { Number = "4711", Name = "Müller GmbH", SupplierId = 2, Supplier = sender, ClientId = 1 });

                    // Reads the value of the second point of a chart's first series. For the
                    // automatic-export chart, the first point is the rest.
                    double Trained(string chart) => Ui.Find<ChartControl>(headline, chart).Series[0].Points[1].Values[0];
                    Assert.Equal(new[] { "A1", "A2", "A3", "A4" }, askedArchiveIds);
                    // The training count is the container's four files, not the
                    // FileCountEarlyTraining value of 9 returned by the fake.
                    Assert.Equal("4", Ui.Find<Label>(headline, "lblCountTrainingValue").Text);
                    // N0 formats with the current culture, so the check matches the culture's
                    // group separator.
                    Assert.Equal(1200.ToString("N0"), Ui.Find<Label>(headline, "lblAmountExportedDocuments").Text);
                    Assert.Equal("4711", Ui.Find<Label>(headline, "lblSupplierNumber").Text);
                    Assert.Equal(62.5, Trained("chartProductionQuota"));
                    // A quota that cannot be computed shows as 0; one of four documents may be exported automatically.
                    Assert.Equal(0, Trained("chartControlForKnowledge"));
                    Assert.Equal(25, Trained("chartAeQuotaControl"));
                    Assert.Equal(75, Ui.Find<ChartControl>(headline, "chartAeQuotaControl").Series[0].Points[0].Values[0]);
                }
            }
            finally
            {
                TrainingSession.Instance.LearningFileContainer = null;
            }
            Assert.True(_errors.Count == 0, string.Join("\n", _errors));
        }

        [Fact]
        public void DmsParametersAreCreatedFromTheEditedFieldsAndRefusedWhenAValueIsOutOfRange()
        {
            var messages = new List<string>();
            var created = new List<DmsParamChangedEventArgs>();
            using (var form = new Form())
            using (var editor = new DmsParameterConfigControl { Dock = DockStyle.Fill })
            using (AnswerMessages(messages))
            {
                form.Controls.Add(editor);
                form.Show();
                editor.DmsParamChanged += (sender, e) => created.Add(e);
                // The editor starts at 80 %, and the create button is expected to stay off until a
                // field changes.
                editor.Initialize(new DmsParametersV2 { MinPercentKeywords = 80 });
                var btnCreate = Ui.Find<SimpleButton>(editor, "btnCreate");
                var txtMinPercentKeywords = Ui.Find<TextBox>(editor, "txtMinPercentKeywords");
                Assert.False(btnCreate.Enabled);

                txtMinPercentKeywords.Text = "90";
                // Changing the field to 90 enables the create button.
                Assert.True(btnCreate.Enabled);
                btnCreate.PerformClick();
                Assert.Equal(90, created.Single().param.MinPercentKeywords);
                // The created parameters are reported with save set to true.
                Assert.True(created.Single().save);

                // A share above 100 % is named in the error message and creates nothing.
                txtMinPercentKeywords.Text = "120";
                // After the failed create, the list still holds only the first event, and the last
                // message names the range.
                btnCreate.PerformClick();
                Assert.Single(created);
                Assert.Contains("Prozentwert erkannter Schlüsselworte muss zwischen 0 und 100 liegen", messages.Last());
            }
        }

        [Fact]
        public void HidingTrainedSendersKeepsThoseWithAHintOrWithoutQuotaThatHaveDocumentsToTrain()
        {
            // toTrain is used both as the open count and as FileCountEarlyTraining.
            StatisticMonitorResult Result(string number, string warning, double quota, int toTrain, bool ignored = false)
            {
                var result = Sender(number, "Absender " + number, toTrain, 10);
                result.TresholdWarning = warning;
                result.RecognitionPercent = quota;
                result.FileCountEarlyTraining = toTrain;
                result.IgnoreSupplierWarning = ignored;
                return result;
            }
            // Expected after hiding: 1001 (hint, 3 to train) and 1002 (quota 0, 2 to train) stay.
            // 1003 has no hint and an 80 % quota, 1004 has nothing to train, and 1005's hint is
            // ignored, so all three are hidden.
            var senders = new List<StatisticMonitorResult>
            {
                Result("1001", "Quote unter Schwelle", 90, 3), Result("1002", null, 0, 2), Result("1003", null, 80, 5),
                Result("1004", "Quote unter Schwelle", 40, 0), Result("1005", "Quote unter Schwelle", 40, 4, ignored: true)
            };
            Fake<ISupplierStatisticService>.Bind((m, a) => m == "GetVisibleSuppliersWithoutQs" ? senders : null);

            using (var form = new Form())
            using (var list = ShownTrainingList(form))
            {
                list.Initialize();
                list.Refresh();
                var entries = Ui.Find<Panel>(list, "pElements").Controls;
                // Sorted by number, so only which entries are shown matters, not their order.
                string[] Shown() => entries.OfType<TrainingListEntryControl>().Select(c => c.StatisticMonitorResult.Number).OrderBy(n => n).ToArray();
                PumpUntil(() => entries.Count == 5);

                // The same menu item hides the senders here and, clicked again below, shows all
                // five.
                Click(list, "synoTiallständigTrainiertenAbsenderAusblendenToolStripMenuItem");
                Assert.Equal(new[] { "1001", "1002" }, Shown());
                // A search keeps the same rule.
                Ui.Find<TextBox>(list, "txtSearch").Text = "100";
                Assert.Equal(new[] { "1001", "1002" }, Shown());

                // "Alle Trainingshinweise wieder einblenden" (answered Yes) brings back the ignored sender at once.
                var enabled = false;
                // The flag becomes true if any call to EnableAllSupplierWarnings reaches the
                // service.
                Fake<ISupplierService>.Bind((m, a) => { enabled |= m == "EnableAllSupplierWarnings"; return null; });
                using (AnswerMessages(new List<string>()))
                {
                    Click(list, "alleTrainingshinweiseWiederEinblendenToolStripMenuItem");
                }
                Assert.True(enabled);
                Assert.Equal(new[] { "1001", "1002", "1005" }, Shown());

                Click(list, "synoTiallständigTrainiertenAbsenderAusblendenToolStripMenuItem");
                // Clicking the hide item a second time shows all five senders again.
                Assert.Equal(5, Shown().Length);
            }
            Assert.True(_errors.Count == 0, string.Join("\n", _errors));
        }

        [Fact]
        public void FormatConflictDialogOffersTheSuccessfulReadingsAndHandsBackTheChosenOne()
        {
            var dayFirst = new FormatResult(true, new DateTime(2024, 3, 4)) { FormattedText = "04.03.2024" };
            var monthFirst = new FormatResult(true, new DateTime(2024, 4, 3)) { FormattedText = "03.04.2024" };
            // This reading failed and has no date, so the dialog is expected not to offer it.
            var failed = new FormatResult(false, null) { FormattedText = "03/04" };
            var match = new StandardFormatMatchResult("03/04/2024", true, new List<FormatResult> { dayFirst, failed, monthFirst });
            string[] offered = null;
            int preselected = -1;

            var selector = new FormatSelector();
            // The value the document holds now is preselected.
            selector.Initialize(match, new DateTime(2024, 4, 3), "03/04/2024", "", null, null, null);
            // The dialog is not yet shown when WhenShown records the open forms, so it is not in
            // the list of earlier forms and triggers the action once ShowDialog opens it.
            using (var form = new frmConfig())
            using (Ui.WhenShown<frmConfig>(dialog =>
            {
                var formats = Ui.Find<ListBox>(dialog, "lstFormats");
                offered = formats.Items.Cast<string>().ToArray();
                // Index 1 is the month-first reading, the value the document holds. Indexes count
                // only the offered, successful readings.
                preselected = formats.SelectedIndex;
                // Index 0 chooses the day-first reading, which must come back as the same object.
                formats.SelectedIndex = 0;
                Ui.Find<Button>(dialog, "btnApply").PerformClick();
            }))
            {
                form.SetControl(selector);
                // ShowDialog blocks while the timer's tick answers the dialog inside its modal
                // loop.
                Assert.Equal(DialogResult.OK, form.ShowDialog());
            }

            // Each offered entry is the formatted text followed by empty brackets.
            Assert.Equal(new[] { "04.03.2024 ()", "03.04.2024 ()" }, offered);
            Assert.Equal(1, preselected);
            Assert.Same(dayFirst, selector.ChosenFormat);
        }

        [Fact]
        public void SenderStatisticKeepsRunningWhenTheStatisticOfAnotherSenderOfTheClientCompletes()
        {
            // Both the fake and the check below lock the list while they use it.
            var run = new List<int>();
            Fake<IStatisticService>.Bind((m, a) =>
            {
                if (m == "RunStatisticEventsForSupplierStatistic") lock (run) run.Add(((Supplier)a[0]).Id);
                return null;
            });
            var events = new EventManager();
            var watcher = TrainingListTriggeredStatisticWatcher.Instance;
            // The watcher is a singleton. It is given a fresh event manager here and cleared in
            // finally.
            watcher.Initialize(null, events, WorkingObject.Instance.ChosenProfile);
            try
            {
                Supplier muller = new Supplier { Id = 2 }, beispiel = new Supplier { Id = 3 };
                events.OnSupplierStatisticStarted(null, muller, 1, AddressType.Sender, 11);
                // Two senders of the same client (1) start their statistics, with ids 2 and 3.
                events.OnSupplierStatisticStarted(null, beispiel, 1, AddressType.Sender, 12);
                // The statistic events of every running sender are raised on the watcher's timer.
                PumpUntil(() => { lock (run) return run.Contains(2) && run.Contains(3); });
                // Distinct is used because a sender's statistic events may run on more than one
                // timer tick.
                Assert.Equal(new[] { 2, 3 }, run.Distinct().OrderBy(id => id));

                events.OnSupplierStatisticCompleted(muller, 1, AddressType.Sender);
                // Completing sender 2 stops only sender 2, and sender 3 keeps working.
                Assert.False(watcher.IsSupplierWorking(2));
                Assert.True(watcher.IsSupplierWorking(3));
            }
            finally
            {
                watcher.Clear();
            }
        }

        // A document of the document monitor opens in the completion area, whose loader is the area's screen, at the
        // completion station of the app settings' workflow and station; that station reaches the supervisor host on
        // 127.0.0.1, which fails at its SQL Server, so the station is not initialised and the document stays closed.
        [Fact]
        public void ADocumentOpenedInCompletionReachesTheSupervisorHost()
        {
            // bound at login
            Kernel.Instance.Rebind<IShortCutList>().ToConstant(new ShortCutList());
            // The host gives its port, and the session's workflow is opened on it.
            SupervisorHost.Run(port =>
            {
                WorkflowSession.Instance.InitializeWorkflow("127.0.0.1", port, false);
                using (var main = new MainLearningControl())
                {
                    try
                    {
                        // Loading is expected to fail with a WorkflowInitializationException whose
                        // inner exception is a WCF FaultException.
                        var refused = Assert.Throws<WorkflowInitializationException>(() => main.LoadDocumentForCompletion(Guid.NewGuid()));
                        Assert.IsType<FaultException>(refused.InnerException);
                        Assert.False(main.CompletionDocumentLoaded);
                        // The document loader is expected to be the completion area's layout
                        // container.
                        Assert.Same(CompletionSession.Instance.CompletionLayoutContainer, CompletionSession.Instance.DocumentLoader);
                    }
                    finally
                    {
                        // Logging out, disposing the background controls and clearing the
                        // completion session leave the singletons empty for the next test.
                        main.Logout();
                        main.DisposeBackgroundControls();
                        CompletionSession.Instance.Clear();
                    }
                }
            });
        }

        // In the document monitor every key of the main window goes to the shortcut list that the login binds.
        [Fact]
        public void AKeyInTheDocumentMonitorIsHandledByTheShortcutListBoundAtLogin()
        {
            // Binds the shortcut list that the kernel returns below.
            valreza.Learning.WinForms.ShortCutListHelper.InitShortCutList();
            var pressed = 0;
            using (var main = new frmLearning())
            {
                // An F5 shortcut for the main window that counts each call and reports it as
                // handled.
                Kernel.Instance.Get<IShortCutList>().Add(new ShortCut(Keys.F5, "Aktualisieren", false, false, false, main, () => ++pressed > 0, "Dokumentenmonitor", Guid.NewGuid(), true));
                // Set before the key press, so the window handles the key as it does in the
                // document monitor.
                WorkingObject.Instance.LearningToolAction = valreza.CaptureThis.Common.Presentation.LearningToolAction.DocumentMonitor;
                // Calls the protected OnKeyDown directly, as a key press reaching the window
                // would.
                typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(main, new object[] { new KeyEventArgs(Keys.F5) });
            }
            // Exactly one call shows the key was handled once.
            Assert.Equal(1, pressed);
            Assert.True(_errors.Count == 0, string.Join("\n", _errors));
        }

        // The completion area hands the session the magnifier and the custom info window that the profile names; the
        // window reads the document that the area loads, and the logout closes it.
        [Fact]
        public void CompletionShownFromTheLearningToolHasTheZoomViewAndTheProfilesCustomInfoWindow()
        {
            Kernel.Instance.Rebind<IShortCutList>().ToConstant(new ShortCutList());
            Kernel.Instance.Rebind<IAssemblyService>().ToConstant(new valreza.Learning.Core.Services.AssemblyService());
            // The profile names the info window by its assembly-qualified type name, and the
            // session is expected to create an InfoWindow from it.
            WorkingObject.Instance.ChosenProfile.CompletionCustomInfoControl = typeof(InfoWindow).AssemblyQualifiedName;
            WorkingObject.Instance.ChosenProfile.DoctypeIds.Add(4);
            var fields = new[] { new Field { Id = 11, Name = "Kostenstelle", InternalName = "CostCenter" }, new Field { Id = 12, Name = "Mandant", InternalName = "ClientNumber" }, new Field { Id = 13, Name = "Mandantenname", InternalName = "CompanyOrganizationvalreZa3", ValueType = FieldValueType.GetValueType(FieldValueType.Value.ValueList), ValueListIds = new List<int> { 1 } } };
            // Every GetField* method looks up the first argument as either a field id or an
            // internal name.
            Fake<IFieldService>.Bind((m, a) => m.StartsWith("GetField") ? fields.FirstOrDefault(f => a[0].Equals(f.Id) || a[0].Equals(f.InternalName)) : null);
            Fake<valreza.Learning.Core.IServices.Completion.ICompletionService>.Bind((m, a) =>
                m == "GetLookupTableNames" ? new Dictionary<int, string>() : m == "GetLookupTableNamesForList" ? new Dictionary<string, int>() : m == "GetLookupsTableIds" ? new List<int>() : null);
            Fake<valreza.Learning.Core.IServices.Log.ILogService>.Bind((m, a) => null);
            // The value list service returns a second fake as its database search cache.
            Fake<IValueListService>.Bind((m, a) => m == "CreateDatabaseSearchCache" ? Fake<valreza.Learning.Domain.ValueObjects.Addresses.IDatabaseSearchCache>.Bind((n, b) => null) : null);
            Fake<IProfileService>.Bind((m, a) => m == "GetById" ? WorkingObject.Instance.ChosenProfile : null);
            // fields[1] is the client number field.
            Fake<IClientService>.Bind((m, a) => m == "GetClientNumberField" ? fields[1] : m == "GetClients" ? new List<Client>() : null);
            var document = new valreza.Workflow.Core.DocumentContainer();
            document.Header.DocumentId = Guid.NewGuid();
            document.Header.AssignedProfileId = 7;
            document.DocumentFiles.Add(new valreza.Workflow.Core.Document.DocumentContainerFile("RE-1.pdf"));
            // The document holds 4711 in the CostCenter field, which the info window must read.
            document.GetOrCreateDocumentField("CostCenter", "Kostenstelle", 11).Set("4711", "4711");
            using (var form = new Form())
            using (var main = new MainLearningControl { Dock = DockStyle.Fill })
            {
                form.Controls.Add(main);
                form.Show();
                try
                {
                    // Clicking the completion button builds the completion area and fills the
                    // session's zoom view and custom info window.
                    Ui.Find<Button>(main, "btnCompletion").PerformClick();
                    Assert.IsType<valreza.ImageViewer.frmZoomView>(CompletionSession.Instance.ZoomViewCompletion);
                    var info = Assert.IsType<InfoWindow>(CompletionSession.Instance.CustomInfoForm);
                    // The working session and the completion session are expected to hold the same
                    // info window.
                    Assert.Same(WorkingObject.Instance.CustomInfoForm, info);

                    CompletionSession.Instance.OpenDocument(document.Header.DocumentId.ToString(), document);
                    // After the document opens, the info window reads its CostCenter value.
                    Assert.Equal("4711", info.GetFieldValue("CostCenter"));

                    // the main window's logout; the window is not loaded, as its login needs SQL Server, so no learning form is set
                    Fake<ILoginLogService>.Bind((m, a) => null);
                    Fake<IMaintenanceService>.Bind((m, a) => null);
                    Fake<valreza.Learning.Core.Services.IFingerprintLockService>.Bind((m, a) => null);
                    Fake<ICleanupService>.Bind((m, a) => null);
                    // No learning form is set, because this window is never logged in.
                    WorkingObject.Instance.LearningForm = null;
                    using (var learning = new frmLearning())
                    {
                        // Reading Handle creates the window handle before LogOut runs.
                        Assert.NotEqual(IntPtr.Zero, learning.Handle);
                        learning.LogOut();
                    }
                    // The logout is expected to dispose the info window.
                    Assert.True(info.IsDisposed);
                }
                finally
                {
                    // Closes the zoom view and the info window and clears the sessions, so later
                    // tests start without them.
                    valreza.LearningTool.UI.Completion.ZoomViewController.Instance.CloseZoomView();
                    WorkingObject.Instance.ZoomViewCompletion = null;
                    WorkingObject.Instance.CustomInfoForm?.Close();
                    WorkingObject.Instance.CustomInfoForm = null;
                    main.Logout();
                    main.DisposeBackgroundControls();
                    CompletionSession.Instance.Clear();
                }
            }
        }

        [Fact]
        public void WindowRestoresItsSavedSizeAndCreatesNoOtherTypeFromItsFile()
        {
            // The window's size file lives in the FormSizes folder under the app data path and is
            // named after the window type's full name.
            var file = Path.Combine(valreza.CaptureThis.Common.CaptureThisPathHelper.GetAppDataPath(), "FormSizes", typeof(SizedWindow).FullName);
            try
            {
                using (var saved = new SizedWindow())
                {
                    saved.Show();
                    saved.Size = new System.Drawing.Size(432, 321);
                    // Closing the window after the resize is expected to write the 432 by 321 size
                    // to its file.
                    saved.Close();
                }
                using (var restored = new SizedWindow())
                {
                    restored.Show();
                    // A new window of the same type is expected to come back at the saved size.
                    Assert.Equal(new System.Drawing.Size(432, 321), restored.Size);
                }

                // Puts an object of another type into the window's size file.
                valreza.AF.Common.Serialization.BinarySerializer.Serialize(new OtherSettings(), file);
                using (var window = new SizedWindow()) window.Show();
                // A count of 0 shows that reading the file created no OtherSettings object.
                Assert.Equal(0, OtherSettings.Read);
            }
            finally { File.Delete(file); }
        }
    }
}
