/*
 * Drives the learning tool's admin controls on real forms with faked services. It covers plug-in
 * assembly upload and delete, the post-processing type choice and tolerance checks in a profile's
 * advanced options, the fingerprint conflict report and training reset of the developer tools, and
 * the CI method choice for line-item tables. Dialogs are answered by WinForms timers that poll the
 * open forms, and actions that finish later are awaited by pumping messages. Each instance binds
 * translation and exception-handler fakes and puts a profile and an admin login on the shared
 * WorkingObject session; Dispose clears them again. Private controls are reached by reflection
 * through their field names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using Ninject;
using Xunit;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.PageOcr;
using valreza.AF.Presentation.Dialogs;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.CaptureIntelligence;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services.CaptureIntelligence;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.LearningTool.UI.Admin.Controls;
using valreza.LearningTool.UI.Admin.Controls.LineItemEditingControls;
using valreza.LearningTool.UI.Admin.Controls.ProfileControls;
using valreza.LearningTool.UI.Admin.Recognition.Tables;
using valreza.Recognition;
using valreza.Translation;
using valreza.Translation.Service;
using Timer = System.Windows.Forms.Timer;

namespace valreza.LearningTool.Tests
{
    /// <summary>The admin tools of UI/Admin: plug-in management, "Programmierung" and checks of the advanced profile options, developer and maintenance tools, table CI rules.</summary>
    public class AdminTests : IDisposable
    {
        /// <summary>
        /// Per instance: every exception the handler fake receives; most tests assert it stays
        /// empty and print its contents on failure.
        /// </summary>
        private readonly List<Exception> _errors = new List<Exception>();

        public AdminTests()
        {
            // Texts are shown untranslated: the default text, else the key.
            Fake<ITranslationService>.Bind((m, a) => m == "Translate" ? a.OfType<string>().LastOrDefault() : null);
            // Collects all Exception arguments of every handler call.
            Fake<IExceptionHandler>.Bind((m, a) => { _errors.AddRange(a.OfType<Exception>()); return null; });
            var session = WorkingObject.Instance;
            session.ChosenProfile = new Profile { Id = 7, Name = "Eingangsrechnungen", DisplayName = "Eingangsrechnungen" };
            // An admin login; the tests for the programming and CI tools replace it with root.
            session.Login = new Login(new User { Name = "admin", Permissions = new List<Permissions> { Permissions.Admin } });
        }

        // The session ends as after a logout.
        public void Dispose()
        {
            // Clears the main-manager fake, the learning-form reference and the login data the
            // tests set on the shared session, so the next test starts without them.
            FakeMainManager.Use(null);
            WorkingObject.Instance.LearningForm = null;
            WorkingObject.Instance.ClearLoginRelatedData();
        }

        /// <summary>
        /// Reads a private instance field by name; a wrong name makes GetField return null and this
        /// line throw a NullReferenceException.
        /// </summary>
        private static T Field<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

        /// <summary>
        /// Processes the message queue in 20 ms steps until done returns true or 20 seconds pass;
        /// on timeout it returns silently and the following assertions fail.
        /// </summary>
        private static void PumpUntil(Func<bool> done)
        {
            var end = DateTime.Now.AddSeconds(20);
            while (!done() && DateTime.Now < end) { Application.DoEvents(); Thread.Sleep(20); }
        }

        // Answers the program's message boxes in turn with the given buttons ("button1" = OK/Yes, "button2" = Cancel/No) and keeps their texts.
        private static Timer Answer(List<string> shown, params string[] buttons)
        {
            // Each box is answered once: HashSet.Add returns false for a form already seen, so a
            // box still visible on the next tick is not clicked again.
            var answered = new HashSet<Form>();
            // Index of the next button to press; once the given buttons run out, every further box
            // gets button1.
            var next = 0;
            var timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                // ToList takes a snapshot first, because clicking closes the box and changes
                // Application.OpenForms during the loop.
                foreach (var box in Application.OpenForms.OfType<frmMessageBox>().Where(f => f.Visible && answered.Add(f)).ToList())
                {
                    shown.Add(Ui.Find<Label>(box, "messageLabel").Text);
                    Ui.Find<SimpleButton>(box, next < buttons.Length ? buttons[next++] : "button1").PerformClick();
                }
                // Info boxes get no button: their detailed text is recorded and they are closed.
                foreach (var box in Application.OpenForms.OfType<InfoMessageBox>().Where(f => f.Visible && answered.Add(f)).ToList())
                {
                    shown.Add(Ui.Find<TextBox>(box, "txtDetailedInfo").Text);
                    box.Close();
                }
            };
            // The timer ticks on the UI thread, so it can answer modal boxes while the click that
            // opened them is still running; disposing the returned timer stops it.
            timer.Start();
            return timer;
        }

        // Types the file name into the next file dialog and confirms it (null: cancels the dialog).
        private static Timer ChooseFile(string path)
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                // Looks for a visible form whose type name is DialogForm; ticks before one appears
                // do nothing.
                var form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "DialogForm");
                if (form == null) return;
                // Stopped before acting, so a dialog is handled only once.
                timer.Stop();
                // Reaches the FileDialog through the form's private owner field, then the dialog's
                // private controls by name.
                var dialog = form.GetType().GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                object DialogField(string name) => typeof(FileDialog).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
                // A null path presses Cancel.
                if (path == null) { ((Button)DialogField("cancelButton")).PerformClick(); return; }
                ((ComboBox)DialogField("fileNameComboBox")).Text = path;
                ((Button)DialogField("openSaveButton")).PerformClick();
            };
            timer.Start();
            return timer;
        }

        private static string[] Listed(ListBox list) => list.Items.Cast<LearningAssembly>().Select(a => a?.Id + " " + a?.Name).ToArray();

        private AssembliesControl ShownAssemblies(Form form, Func<string, object[], object> service)
        {
            // Bound before Initialize, which fills the list through this service.
            Fake<IAssemblyService>.Bind(service);
            var control = new AssembliesControl { Dock = DockStyle.Fill };
            form.Controls.Add(control);
            form.Show();
            control.Initialize(WorkingObject.Instance);
            return control;
        }

        private static string PluginFile(string name)
        {
            // A new folder per call, so any file name can be used without clashing with earlier
            // runs.
            var folder = Path.Combine(Path.GetTempPath(), "T2Plugins" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, name);
            // Writes a two-byte file; the upload fakes receive only its path.
            File.WriteAllBytes(path, new byte[] { 0x4D, 0x5A });
            return path;
        }

        [Fact]
        public void PluginUploadReplacesTheListedAssemblyOfTheSameNameOnceTheUserAgrees()
        {
            var path = PluginFile("Export.dll");
            var calls = new List<string>();
            using (var form = new Form())
            using (var control = ShownAssemblies(form, (m, a) =>
            {
                switch (m)
                {
                    // Two assemblies are listed, and the uploaded file has the same name as the
                    // second.
                    case "GetAllAssemblyObjects": return new List<LearningAssembly> { new LearningAssembly { Id = 1, Name = "Kontierung" }, new LearningAssembly { Id = 2, Name = "Export" } };
                    case "DeleteArchive": calls.Add("delete " + a[0]); return null;
                    case "AddAssemblyFromFile": calls.Add("add " + a[0]); return new LearningAssembly { Id = 3, Name = "Export" };
                    default: return null;
                }
            }))
            {
                var list = Field<ListBox>(control, "lstArchiveLinks");
                // Entries show as id and name.
                Assert.Equal(new[] { "1 Kontierung", "2 Export" }, Listed(list));

                var shown = new List<string>();
                // button1 agrees to the single question asked, and the file dialog receives the
                // temp path.
                using (Answer(shown, "button1"))
                using (ChooseFile(path))
                {
                    Field<Button>(control, "btnLoadArchive").PerformClick();
                    // The upload completes later, so the test waits until the control is enabled
                    // again and both service calls were made.
                    PumpUntil(() => control.Enabled && calls.Count == 2);
                }

                Assert.Single(shown);
                // The old entry with id 2 is deleted before the file is added; the list then shows
                // id 3 from AddAssemblyFromFile in its place.
                Assert.Equal(new[] { "delete 2", "add " + path }, calls);
                Assert.Equal(new[] { "1 Kontierung", "3 Export" }, Listed(list));
                // The progress bar must be hidden again after the upload.
                Assert.False(Field<ProgressBar>(control, "progressBarAssembly").Visible);
                Assert.True(_errors.Count == 0, string.Join("\n", _errors));
            }
        }

        [Fact]
        public void PluginUploadThatTheServerRefusesAddsNoEntryAndLeavesTheControlUsable()
        {
            var path = PluginFile("Neu.dll");
            using (var form = new Form())
            using (var control = ShownAssemblies(form, (m, a) =>
            {
                switch (m)
                {
                    case "GetAllAssemblyObjects": return new List<LearningAssembly> { new LearningAssembly { Id = 1, Name = "Kontierung" } };
                    // The refusal is thrown by AddAssemblyFromFile and must reach the exception
                    // handler.
                    case "AddAssemblyFromFile": throw new BadImageFormatException("keine .NET-Assembly", (string)a[0]);
                    default: return null;
                }
            }))
            {
                var list = Field<ListBox>(control, "lstArchiveLinks");
                using (ChooseFile(path))
                {
                    Field<Button>(control, "btnLoadArchive").PerformClick();
                    // Waits until the error is handled and the control is enabled; the second wait
                    // makes sure it is enabled before the assertions.
                    PumpUntil(() => _errors.Count > 0 && control.Enabled);
                }
                PumpUntil(() => control.Enabled);

                // Exactly one BadImageFormatException was handled, and the list keeps only its
                // first entry.
                Assert.IsType<BadImageFormatException>(Assert.Single(_errors));
                Assert.Equal(new[] { "1 Kontierung" }, Listed(list));
                Assert.True(control.Enabled);
                Assert.False(Field<ProgressBar>(control, "progressBarAssembly").Visible);
            }
        }

        // The programming and CI tools are the root account's; the user is read through the kernel's IUserSession, the session of the UI.
        private static void LoginAsRoot()
        {
            // The kernel's IUserSession becomes the UI session, so the root login set next is the
            // user those tools read.
            Kernel.Instance.Rebind<IUserSession>().ToConstant(WorkingObject.Instance);
            WorkingObject.Instance.Login = new Login(new User { Name = "root", Permissions = new List<Permissions> { Permissions.Admin } });
        }

        // The advanced options of a profile as the profile editing opens them (MainLearningControl.ShowProfileAdvancedOptions), for the root account.
        private static ProfileAdvandedOptionsControl ShownAdvancedOptions(Form form, MainLearningControl main, Profile profile)
        {
            // The assembly service currently bound in the kernel, a test's fake, is returned for
            // get_AssemblyManager.
            var assemblies = Kernel.Instance.Get<IAssemblyService>();
            // A script service without scripts.
            var scripts = Fake<IScriptService>.Bind((m, a) => m == "GetAllScriptObjects" ? new List<Script>() : null);
            FakeMainManager.Use(m => m == "get_AssemblyManager" ? assemblies : m == "get_ScriptManagement" ? (object)scripts : null);
            LoginAsRoot();
            form.Controls.Add(main);
            form.Show();
            WorkingObject.Instance.LearningForm = main;
            // DoEvents lets the control be placed before it is looked up; Single fails unless
            // exactly one options control sits in the content panel.
            main.ShowProfileAdvancedOptions(profile, null, null, null);
            Application.DoEvents();
            return Ui.Find<Panel>(main, "content").Controls.OfType<ProfileAdvandedOptionsControl>().Single();
        }

        /// <summary>
        /// Index 2, so it is listed after the cost-centre type even though it is declared first.
        /// </summary>
        [Programmability("Skonto nachrechnen", 2)]
        public class DiscountPostProcessing : IPostProcessing { public void Process(RecognitionDocument document, Profile profile) { } }

        /// <summary>
        /// Index 1, so it is offered first in the choice.
        /// </summary>
        [Programmability("Kostenstelle setzen", 1)]
        public class CostCenterPostProcessing : IPostProcessing { public void Process(RecognitionDocument document, Profile profile) { } }

        [Fact]
        public void ProgrammingHookKeepsTheTypesTickedInTheChoiceOnTheEditedCopyOfTheProfile()
        {
            var asked = new List<Type>();
            Fake<IAssemblyService>.Bind((m, a) =>
            {
                // Each GetProgrammabilityTypes call records the interface asked for and returns
                // both types in declaration order; GetAllAssemblyObjects returns an empty list.
                if (m != "GetProgrammabilityTypes") return m == "GetAllAssemblyObjects" ? new List<LearningAssembly>() : null;
                asked.Add((Type)a[0]);
                return new List<ProgrammabilityType> { new ProgrammabilityType { Type = typeof(DiscountPostProcessing) }, new ProgrammabilityType { Type = typeof(CostCenterPostProcessing) } };
            });
            var profile = new Profile { Id = 7, Name = "Eingangsrechnungen", DisplayName = "Eingangsrechnungen" };
            var shown = new List<string>();
            using (var form = new Form())
            using (var main = new MainLearningControl { Dock = DockStyle.Fill })
            using (Answer(shown))
            {
                var control = ShownAdvancedOptions(form, main, profile);
                // Selects the SDK tab, and within it the recognition SDK page, before the
                // post-processing button is used.
                Field<XtraTabControl>(control, "xtraTabControl1").SelectedTabPage = Field<XtraTabPage>(control, "xtraTabPageSDK");
                Field<XtraTabControl>(control, "developerXtraTabControl").SelectedTabPage = Field<XtraTabPage>(control, "xtraTabPageRecognitionSDK");

                // The offered types come sorted by their index; the user ticks "Skonto nachrechnen".
                Ui.WhenShown<frmChooseType>(f =>
                {
                    var types = Ui.Find<CheckedListBox>(f, "chkAssemblies");
                    Assert.Equal(new[] { "Kostenstelle setzen", "Skonto nachrechnen" }, types.Items.Cast<ProgrammabilityType>().Select(t => t.Description));
                    // After sorting, index 1 is the discount type.
                    types.SetItemChecked(1, true);
                    Ui.Find<SimpleButton>(f, "btnOK").PerformClick();
                });
                Field<SimpleButton>(control, "btnPostProcessing").PerformClick();
                Assert.True(_errors.Count == 0, string.Join("\n", _errors));
                // The choice lands on the cloned profile as assembly-qualified names, not on the
                // profile passed in.
                Assert.Equal(new[] { typeof(DiscountPostProcessing).AssemblyQualifiedName }, control.ClonedProfile.PostProcessingTypeNames);

                // Opened again, the chosen type stands ticked at the top; ticking a second one and cancelling keeps the choice.
                Ui.WhenShown<frmChooseType>(f =>
                {
                    var types = Ui.Find<CheckedListBox>(f, "chkAssemblies");
                    Assert.Equal(new[] { "Skonto nachrechnen" }, types.CheckedItems.Cast<ProgrammabilityType>().Select(t => t.Description));
                    Assert.Equal(0, types.Items.IndexOf(types.CheckedItems[0]));
                    // Index 1 is now the other type, because the ticked one moved to the top;
                    // Cancel discards this tick.
                    types.SetItemChecked(1, true);
                    Ui.Find<SimpleButton>(f, "btnCancel").PerformClick();
                });
                Field<SimpleButton>(control, "btnPostProcessing").PerformClick();
                Assert.Equal(new[] { typeof(DiscountPostProcessing).AssemblyQualifiedName }, control.ClonedProfile.PostProcessingTypeNames);

                // Without a running workflow monitor the storage tab warns once.
                Assert.Equal(new[] { "Observation Service muss laufen!" }, shown);
                // Both openings asked for IPostProcessing types.
                Assert.Equal(new[] { typeof(IPostProcessing), typeof(IPostProcessing) }, asked);
                // The profile passed in stays unchanged; a null list counts as empty.
                Assert.Empty(profile.PostProcessingTypeNames ?? new List<string>());
                Assert.True(_errors.Count == 0, string.Join("\n", _errors));
            }
        }

        /// <summary>
        /// A rule with its id and fingerprint id, holding one keyword combination per given text.
        /// </summary>
        private static SupplierFingerprint Rule(int id, int fingerprintId, params string[] keywords) => new SupplierFingerprint
        {
            Id = id,
            FingerprintId = fingerprintId,
            LastChangeOn = new DateTime(2026, 3, 1, 8, 30, 0),
            Data = new global::valreza.Learning.Domain.Entities.Recognition.Fingerprint { Combinations = keywords.Select(k => new RegionKeywordCombination { RelatedItem = new OcrItem { Text = k } }).ToList() }
        };

        [Fact]
        public void FingerprintCheckReportsAKeywordThatRulesOfTwoSendersOfOneClientShareAndIgnoresDeletedSenders()
        {
            // Three senders of client 1, one of them deleted, and one sender of client 2.
            var suppliers = new[]
            {
                new Supplier { Id = 11, ClientId = 1, CustomerSupplierNumber = "70001", Name = "Muster GmbH" },
                new Supplier { Id = 12, ClientId = 1, CustomerSupplierNumber = "70002", Name = "Beispiel AG" },
                new Supplier { Id = 13, ClientId = 2, CustomerSupplierNumber = "70003", Name = "Andere KG" },
                new Supplier { Id = 14, ClientId = 1, CustomerSupplierNumber = "70004", Name = "Alt GmbH", Deleted = true },
            };
            var clients = new List<Client> { new Client { Id = 1, ExternalNumber = "100" }, new Client { Id = 2, ExternalNumber = "200" } };
            // Fingerprint ids 501 to 504 belong to suppliers 11 to 14.
            var ruleOwner = new Dictionary<int, int> { { 501, 11 }, { 502, 12 }, { 503, 13 }, { 504, 14 } };
            // Keywords that differ only in blanks and dots compare equal, so rules 1, 2 and 3 all
            // come to DE123456. Rules 1 and 4 also share the name keyword.
            Fake<IFingerprintService>.Bind((m, a) => m == "GetAllSupplierFingerprints"
                ? new List<SupplierFingerprint> { Rule(1, 501, "DE12 3456", "Muster GmbH"), Rule(2, 502, "DE12.3456"), Rule(3, 503, "DE123456"), Rule(4, 504, "Muster GmbH") }
                : m == "GetSupplierIdByFingerprintId" ? (object)ruleOwner[(int)a[0]] : null);
            Fake<ISupplierService>.Bind((m, a) => m == "GetSupplier" ? suppliers.Single(x => x.Id == (int)a[0]) : null);
            // Clients 1 and 2 have the external numbers 100 and 200.
            Fake<IClientService>.Bind((m, a) => m == "GetClients" ? clients : m == "Get" ? clients.Single(c => c.Id == (int)a[0]) : null);

            var shown = new List<string>();
            using (var form = new Form())
            using (var control = new DeveloperControl { Dock = DockStyle.Fill })
            using (Answer(shown))
            using (ChooseFile(null))
            {
                form.Controls.Add(control);
                form.Show();
                Field<SimpleButton>(control, "checkFingerprintsButton").PerformClick();
            }

            // The whole report is the text of one box, split into non-empty lines.
            var report = Assert.Single(shown).Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            // Only the two client-1 senders conflict: client 2's sender is alone at its client,
            // and the deleted sender's shared name keyword is ignored. That gives 1 conflict.
            Assert.Equal(new[]
            {
                "#1 Conflict between:",
                "Sender: '70001 Muster GmbH' at Client: '100' FP: #1 (2026-03-01 08:30:00) Problem: 'DE123456' All-Keywords: 'DE123456, MusterGmbH'",
                "Sender: '70002 Beispiel AG' at Client: '100' FP: #2 (2026-03-01 08:30:00) Problem: 'DE123456' All-Keywords: 'DE123456'",
                "Found 1 conflicts",
            }, report);
            Assert.True(_errors.Count == 0, string.Join("\n", _errors));
        }

        [Fact]
        public void MaintenanceResetDeletesTheTrainingRulesOnlyAfterTheUserSaysYes()
        {
            var resets = 0;
            // Counts ResetTraining calls; every other call answers null.
            Fake<IDeveloperUtilsService>.Bind((m, a) => { if (m == "ResetTraining") resets++; return null; });
            var shown = new List<string>();
            using (var form = new Form())
            using (var control = new DeveloperControl { Dock = DockStyle.Fill })
            {
                form.Controls.Add(control);
                form.Show();
                // button2 declines: no reset is made, and a cancel notice follows.
                using (Answer(shown, "button2"))
                    Field<SimpleButton>(control, "btnTrainingReset").PerformClick();
                Assert.Equal(0, resets);

                // button1 agrees: one reset is made, and a success notice follows.
                using (Answer(shown, "button1"))
                    Field<SimpleButton>(control, "btnTrainingReset").PerformClick();
                Assert.Equal(1, resets);
            }
            // Question, cancel notice, question, success notice, in that order.
            Assert.Equal(new[] { "Möchten Sie alle Trainingsregeln löschen?", TranslationKeys.Loeschen_abgebrochen, "Möchten Sie alle Trainingsregeln löschen?", TranslationKeys.Loeschen_erfolgreich }, shown);
            Assert.True(_errors.Count == 0, string.Join("\n", _errors));
        }

        [Fact]
        public void AdvancedOptionsWithAToleranceOfOneOrMoreAskOnOkAndStayOpenUntilTheUserKeepsTheValues()
        {
            Fake<IAssemblyService>.Bind((m, a) => m == "GetAllAssemblyObjects" ? new List<LearningAssembly>() : null);
            var profile = new Profile { Id = 7, Name = "Eingangsrechnungen", DisplayName = "Eingangsrechnungen" };
            // A sum tolerance of 1.0 is reported, while a product tolerance of 0.99 is not, so
            // only the sum tolerance is listed.
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.Validation_SumTolerance, 1.0m);
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.Validation_ProductTolerance, 0.99m);
            var shown = new List<string>();
            using (var form = new Form())
            using (var main = new MainLearningControl { Dock = DockStyle.Fill })
            using (Answer(shown, "button1", "button1", "button2"))
            {
                var control = ShownAdvancedOptions(form, main, profile);
                var content = Ui.Find<Panel>(main, "content");

                // "Yes, fix them": the options stay open.
                Field<SimpleButton>(control, "btnOk").PerformClick();
                Assert.Contains(control, content.Controls.Cast<Control>());

                // "No": the values are kept and the options close.
                Field<SimpleButton>(control, "btnOk").PerformClick();
                Assert.Empty(content.Controls.OfType<ProfileAdvandedOptionsControl>());
            }
            // shown[1] is the first tolerance question: a header line, then one line per value
            // that is out of range.
            var question = shown[1].Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(new[] { "Die nachfolgenden Werte sind nicht in Ordnung und müssen überprüft werden. Möchten Sie die Fehler beheben?", $"* Validation_SumTolerance={1.0m}" }, question);
            // Both OK clicks asked the same question.
            Assert.Equal(shown[1], shown[2]);
            // Without a workflow monitor no storage folder is given: the storage tab says so and keeps its values.
            Assert.Equal("Storageordner nicht angegeben!", shown[3]);
            // Four boxes in all.
            Assert.Equal(4, shown.Count);
            Assert.True(_errors.Count == 0, string.Join("\n", _errors));
        }

        [Fact]
        public void PluginDeleteRemovesTheAssemblyOnlyWhenTheServerDeletedIt()
        {
            var deleted = new List<int>();
            using (var form = new Form())
            using (var control = ShownAssemblies(form, (m, a) =>
            {
                switch (m)
                {
                    case "GetAllAssemblyObjects": return new List<LearningAssembly> { new LearningAssembly { Id = 1, Name = "Kontierung" }, new LearningAssembly { Id = 2, Name = "Export" } };
                    // Deleting id 1 fails on the server, so only id 2 is recorded as deleted.
                    case "DeleteArchive": if ((int)a[0] == 1) throw new InvalidOperationException("Assembly wird von einem Profil verwendet"); deleted.Add((int)a[0]); return null;
                    default: return null;
                }
            }))
            {
                var list = Field<ListBox>(control, "lstArchiveLinks");
                var shown = new List<string>();
                // Both confirmation questions are answered with yes.
                using (Answer(shown, "button1", "button1"))
                {
                    // Export is deleted first, then Kontierung.
                    list.SelectedIndex = 1;
                    Field<Button>(control, "btnDeleteArchive").PerformClick();
                    list.SelectedIndex = 0;
                    Field<Button>(control, "btnDeleteArchive").PerformClick();
                }

                Assert.Equal(new[] { 2 }, deleted);
                // The refused assembly stays listed; the deleted one is removed.
                Assert.Equal(new[] { "1 Kontierung" }, Listed(list));
                Assert.Equal(new[] { "Sind Sie sicher, dass Sie die Assembly Export löschen möchten?", "Sind Sie sicher, dass Sie die Assembly Kontierung löschen möchten?" }, shown);
                // The refusal reached the exception handler exactly once.
                Assert.IsType<InvalidOperationException>(Assert.Single(_errors));
            }
        }

        [Fact]
        public void TableValidationRulesStoreARuleForANewlyTickedMethodAndDeleteTheRulesOfAnUntickedOne()
        {
            // The CI method list reads the field names of the active profiles once.
            Fake<IProfileService>.Bind((m, a) => m == "GetAllActiveProfiles" ? new List<Profile> { WorkingObject.Instance.ChosenProfile }
                : m == "GetRelevantFieldsForProfile" ? (object)new List<Field>() : null);
            // An empty field-name map.
            Fake<ICustomSettingService>.Bind((m, a) => m == "CreateFieldNameDict" ? new Dictionary<int, string>() : null);
            // Two distinct line-item validation methods from the CI type manager; the test needs
            // at least two.
            var methods = CiTypeManager.GetCiObjects(new List<CiMethodRequestSetting> { new CiMethodRequestSetting { CiType = CiType.Validation, MethodValidity = CiMethodValidity.LineItems } }, CiType.Validation)
                .Distinct().Take(2).ToList();
            Assert.Equal(2, methods.Count);
            // An existing rule whose formula uses the first method's short name, so that method
            // starts ticked.
            var existing = new CiRule { Id = 40, Name = "alt", Formula = methods[0].ShortFormulaName + "(Menge)" };
            var calls = new List<string>();
            // One table, with id 5, the id for which GetCiRules returns the existing rule.
            Fake<ILineItemService>.Bind((m, a) => m == "GetTables" ? new List<LineItemTable> { new LineItemTable { Id = 5, TableName = "Positionen" } }
                : m == "GetLineItemTypes" ? new List<LineItemType>() : null);
            Fake<ITablesStatisticConfigurationService>.Bind((m, a) => null);
            Fake<ICIService>.Bind((m, a) =>
            {
                switch (m)
                {
                    // Only the query for table 5 returns the rule.
                    case "GetCiRules": return ((CiDbContentContainer)a[0]).TableId == 5 ? new List<CiRule> { existing } : new List<CiRule>();
                    case "Delete": calls.Add("delete " + ((CiRule)a[0]).Id); return null;
                    // Records the short formula name, table id and CI type of each created method.
                    case "CreateMethod": calls.Add($"create {((CiMethodInfo)a[2]).ShortFormulaName} table {((CiDbContentContainer)a[1]).TableId} {((CiDbContentContainer)a[1]).CiType}"); return null;
                    case "InsertOrUpdate": calls.Add("save " + ((CiRule)a[0]).Name); return null;
                    default: return null;
                }
            });
            // Records every main-manager call by name, so InitializeCi can be seen as the last
            // call.
            FakeMainManager.Use(m => { calls.Add(m); return null; });
            LoginAsRoot();
            using (var form = new Form())
            using (var control = new TablesControl { Dock = DockStyle.Fill })
            {
                form.Controls.Add(control);
                form.Show();
                control.Initialize(WorkingObject.Instance);

                // The method of the table's rule stands ticked; the user unticks it and ticks another one.
                Ui.WhenShown<frmSimpleCi>(f =>
                {
                    var list = Ui.Find<CheckedListBox>(f, "lstMethods");
                    // Items match by their text: the short formula name alone, or the name
                    // followed by " - " and more.
                    int IndexOf(CiMethodInfo method) => list.Items.Cast<object>().ToList().FindIndex(i => i.ToString() == method.ShortFormulaName || i.ToString().StartsWith(method.ShortFormulaName + " - "));
                    // Only the method of the existing rule stands ticked.
                    Assert.Equal(new[] { IndexOf(methods[0]) }, list.CheckedIndices.Cast<int>());
                    list.SetItemChecked(IndexOf(methods[0]), false);
                    list.SetItemChecked(IndexOf(methods[1]), true);
                    Ui.Find<Button>(f, "btnOk").PerformClick();
                });
                // Opens the method choice for the table.
                Field<SimpleButton>(control, "btnValidateTable").PerformClick();
            }

            // OK stores and deletes in the order of the list, then the CI rules are built again.
            Assert.Equal(new[] { "delete 40", $"create {methods[1].ShortFormulaName} table 5 Validation", "save " + methods[1].Description }.OrderBy(c => c),
                calls.Where(c => c != "get_CIService" && c != "InitializeCi").OrderBy(c => c));
            // The comparison above sorts both sides, so it fixes which changes happen but not
            // their order; only InitializeCi being the last call is checked.
            Assert.Equal("InitializeCi", calls.Last());
            Assert.True(_errors.Count == 0, string.Join("\n", _errors));
        }
    }
}
