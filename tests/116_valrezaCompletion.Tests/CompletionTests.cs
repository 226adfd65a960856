/*
 * These tests drive the completion module's services, forms and controls against fake services
 * bound in the one shared kernel, Kernel.Instance. Fake<T> wraps one delegate in a RealProxy, so
 * any call on the interface reaches the delegate as a method name plus its arguments. Bind then
 * rebinds the interface in the kernel, so code under test that resolves T gets the fake. xUnit
 * builds a new instance of the test class for each test, so the constructor's translation,
 * document, login, field and profile fakes are bound again before every test. Tests that open
 * modal windows register a WhenShown timer first, which answers the window once it appears.
 * CompletionSession.Instance and the kernel outlive each test, so each test sets the session state
 * it relies on, and some tests restore it in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Data;
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Tools;
using valreza.Completion;
using valreza.Completion.DocumentMonitor;
using valreza.Completion.DocumentMonitor.Controls;
using valreza.Completion.DocumentMonitor.Support;
using valreza.Completion.LookupAutoTraining;
using valreza.Completion.Layouts;
using valreza.Completion.Layouts.PreConfigured;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.CompletionV2.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Completion.Validation;
using valreza.Learning.Core.IServices.Login;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Support;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Domain;
using Xunit;

namespace valreza.Completion.Tests
{
    // Answers the calls of an interface through one delegate (services of the database layer).
    internal class Fake<T> : RealProxy
    {
        /// <summary>
        /// Receives the called method's name and its arguments and returns the answer. Property
        /// accessors arrive under their method names, such as get_CurrentDocument and
        /// set_CurrentDocument.
        /// </summary>
        private readonly Func<string, object[], object> _answer;
        /// <summary>
        /// RealProxy is given the interface type to imitate. The constructor is private, so an
        /// instance comes only through Bind.
        /// </summary>
        private Fake(Func<string, object[], object> answer) : base(typeof(T)) { _answer = answer; }
        /// <summary>
        /// Every call made on the transparent proxy arrives here as a message.
        /// </summary>
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            // The return type decides whether a null answer has to be replaced before it goes back
            // to the caller.
            var returnType = ((MethodInfo)call.MethodBase).ReturnType;
            var result = _answer(call.MethodName, call.Args);
            // A null cannot be unboxed into a value type, so the type's default is returned
            // instead. A bool method answered with null gives false, and an int method gives 0.
            // Void is excluded because Activator cannot create it.
            if (result == null && returnType.IsValueType && returnType != typeof(void)) result = Activator.CreateInstance(returnType);
            // No out or ref arguments are returned: the array is null and its count is 0. The
            // call's context and message are passed back with the result.
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
        /// <summary>
        /// Returns the proxy as well, so a test can assign it directly, for example to
        /// CompletionSession.Instance.CompletionService.
        /// </summary>
        public static T Bind(Func<string, object[], object> answer)
        {
            var service = (T)new Fake<T>(answer).GetTransparentProxy();
            // Rebind replaces any earlier binding, so a Bind inside a test overrides the
            // constructor's fake for the same interface. ToConstant makes every resolution return
            // this same proxy.
            Kernel.Instance.Rebind<T>().ToConstant(service);
            return service;
        }
    }

    // A customer script as a profile names it.
    public class SavingScript : valreza.CompletionV2.WinForm.Programmability.CompletionEventBase
    {
    }

    // The user's session as a program hands it to the completion screen.
    internal class UserSession : valreza.Recognition.WorkingObjectBase { }

    // The program's layout hook (085's LayoutUpdater), which every details form runs when it is
    // created; here it also takes the new-row line off the grids, as Mono's DataGridView throws when
    // a DataTable is bound with AllCells sizing while that line is on (a plain grid does too).
    internal class MonoGridLayoutUpdater : valreza.CaptureThis.Common.Presentation.Layout.LayoutUpdater, valreza.CaptureThis.Common.Presentation.Layout.ILayoutUpdater
    {
        /// <summary>
        /// This is an explicit interface implementation, so the extra grid step runs only when the
        /// form is updated through ILayoutUpdater.
        /// </summary>
        void valreza.CaptureThis.Common.Presentation.Layout.ILayoutUpdater.Update(Form form)
        {
            // The inherited layout update runs first, so the form is laid out as usual before its
            // grids are changed.
            Update(form);
            // Find searches nested containers as well, because its second argument is true. OfType
            // skips any control with that name that is not a grid.
            foreach (var grid in form.Controls.Find("dgDetails", true).OfType<DataGridView>()) grid.AllowUserToAddRows = false;
        }
    }

    public class CompletionTests
    {
        /// <summary>
        /// These are the documents the fake IDocumentService returns. The monitor test expects both
        /// rows, then filters to BC-2 and compares the opened id with Documents[1].Id, so each Id
        /// must parse as a GUID.
        /// </summary>
        private static readonly Document[] Documents =
        {
            new Document { Id = "0f8fad5b-d9cb-469f-a165-70867728950e", Barcode = "BC-1", ClientId = 1, NextStep = 5, SenderNumber = "70001" },
            new Document { Id = "7c9e6679-7425-40de-944b-e07fc1f90ae7", Barcode = "BC-2", ClientId = 2, NextStep = 5, SenderNumber = "70002" },
        };

        /// <summary>
        /// Runs before each test, so every test starts from these fakes unless it binds its own.
        /// </summary>
        public CompletionTests()
        {
            // Translate returns its first string argument unchanged, so assertions can compare
            // screen texts with their keys, for example "Kostenstellen" and
            // "Speichern_erfogreich". CreateTranslatedKey builds both parts of the key from the
            // first argument.
            Fake<valreza.Translation.Service.ITranslationService>.Bind((m, a) => m == "Translate" ? a.OfType<string>().FirstOrDefault()
                : m == "CreateTranslatedKey" ? new valreza.Translation.TranslatedKey((string)a[0], (string)a[0]) : (object)null);
            // ToList returns a new list on each call, so a caller that changes the list does not
            // change the array.
            Fake<IDocumentService>.Bind((m, a) => m == "GetDocuments" ? Documents.ToList() : null);
            // Every permission check passes. The bool is cast to object so both branches of the
            // conditional have one type.
            Fake<IUserLoginService>.Bind((m, a) => m == "HasPermission" ? (object)true : null);
            Fake<IFieldService>.Bind((m, a) => null);
            Fake<IProfileService>.Bind((m, a) => null);
        }

        /// <summary>
        /// Reads a private instance field by reflection. If no such field exists, GetField returns
        /// null and the GetValue call throws.
        /// </summary>
        private static T Member<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);

        // Answers a modal window of type T once it is open (as 003's tests answer its message boxes).
        private static void WhenShown<T>(Action<T> answer) where T : Form
        {
            // Windows of type T that are already open are recorded, so only a window opened after
            // this call is answered.
            var before = Application.OpenForms.OfType<T>().ToList();
            // A Windows Forms timer ticks on the UI thread's message loop. A modal window pumps
            // that loop, so ticks keep firing while ShowDialog blocks the test.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // The window must be visible, so it is answered only once it is actually shown.
                var form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && !before.Contains(f));
                // Nothing new is open yet, so the next tick checks again.
                if (form == null) return;
                // The timer is disposed before answering. The answer then runs only once, even if
                // it opens another modal loop that would keep ticking.
                timer.Dispose();
                answer(form);
            };
            // The timer must be started before the blocking call that opens the window, because
            // the test cannot run any code after that call until the window closes.
            timer.Start();
        }

        // CompletionModule: the completion's services come from the kernel as the module binds them.
        [Fact]
        public void CompletionModuleBindsTheCompletionServices()
        {
            // This kernel is built from the module alone, apart from Kernel.Instance, and is
            // disposed at the end.
            using (var kernel = new StandardKernel(new CompletionModule()))
            {
                // The fake profile service from the shared kernel is copied into this kernel, so
                // that binding is present when the module's services are resolved.
                kernel.Bind<IProfileService>().ToConstant(Kernel.Instance.Get<IProfileService>());
                Assert.IsType<CompletionService>(kernel.Get<ICompletionService>());
                // Two resolutions give the same object, which shows the engine is bound as a
                // single instance.
                Assert.Same(kernel.Get<ICanStatusBeChangedEngine>(), kernel.Get<ICanStatusBeChangedEngine>());
            }
        }

        // Document monitor: lists the profile's documents, filters them by the search text and asks
        // its form to open the selected one; the training monitor opens it for training.
        [Fact]
        public void DocumentMonitorListsFiltersAndOpensDocuments()
        {
            var monitor = new TrainingDocumentMonitorAdminControl();
            // The documents shown come from the constructor's fake IDocumentService.
            monitor.Initialize(new Profile { Name = "BUCHHALTUNG" }, new StationInitializationContainer(), new User(), canOpen: true);
            var inner = (DocumentMonitorAdminControl)monitor.Controls[0];
            var grid = Member<DataGridView>(inner, "dgFiles");
            // Both documents in Documents are listed.
            Assert.Equal(2, grid.Rows.Count);

            // The search text is set on the outer monitor, and the inner control applies it when
            // it refreshes. Only the document with barcode BC-2 matches.
            monitor.SearchText = "BC-2";
            inner.RefreshDocumentDisplay();
            Assert.Single(grid.Rows.Cast<DataGridViewRow>());
            // A row must be selected before Open has a document to load.
            grid.Rows[0].Selected = true;

            LoadDocumentFromMonitorEventArgs opened = null;
            // The handler is attached to the outer monitor, even though the button belongs to the
            // inner control.
            monitor.LoadDocumentFromMonitor += (s, e) => opened = e;
            Member<Button>(inner, "btnOpen").PerformClick();
            // Documents[1] is the BC-2 document, the only row left after filtering.
            Assert.Equal(Guid.Parse(Documents[1].Id), opened.DocumentToLoad);
            Assert.Equal(DocumentLoadMode.Training, opened.DocumentLoadMode);
        }

        // Completion screen: the layout comes from the factory that the profile's name, or the
        // COMPLETION_LAYOUT_FOR_DOCTYPE_<doctype> setting (a factory's type name), picks.
        [Fact]
        public void CompletionLayoutIsPickedByProfileNameAndDoctypeSetting()
        {
            // The real assembly service is bound so that the type name in the profile setting can
            // be loaded.
            Kernel.Instance.Rebind<IAssemblyService>().ToConstant(new AssemblyService());
            var layout = new ConfiguredLayout();
            // The profile name alone picks this factory. No doctype is passed.
            Assert.IsType<ZahlungsavisLayoutFactory>(layout.CreateConfiguredLayoutContainer(new Profile { Name = "Zahlungsavis" }, null).LayoutFactory);

            var profile = new Profile { Name = "Standard" };
            // The per-doctype key below is read only when this flag is "true".
            profile.CustomSettings[ProfileCustomSettingConstants.ENABLE_COMPLETION_LAYOUT_FOR_DOCTYPE] = "true";
            // The key ends with the doctype's name. The value is the factory type's full name,
            // then a comma, then the assembly name.
            profile.CustomSettings["COMPLETION_LAYOUT_FOR_DOCTYPE_Rechnung"] = "valreza.Completion.Layouts.PreConfigured.SampleLayoutFactory, valreza.Completion";
            var container = layout.CreateConfiguredLayoutContainer(profile, new Doctype { Name = "Rechnung", InternalName = "Rechnung" });
            Assert.IsType<SampleLayoutFactory>(container.LayoutFactory);
            // The container's root is the one the chosen factory builds.
            Assert.Equal("RootPanel", container.Root.Name);
        }

        // Station monitor: the station choice lists the workflow's stations the user may move
        // documents to (never recognition; only the package opening without "change station").
        [Fact]
        public void StationSelectOffersTheAllowedStationsOnly()
        {
            // Steps are the dictionary keys.
            var workflow = new WorkflowFullConfigData { ProcessingConfigDataByStep = new Dictionary<int, List<WorkstationConfigData>>() };
            // Each station gets the next step number, Count + 1. Package opening is step 1,
            // recognition step 2 and completion step 3.
            foreach (var station in new[] { StationType2.PackageOpenStation, StationType2.Recognition, StationType2.Completion })
                workflow.ProcessingConfigDataByStep[workflow.ProcessingConfigDataByStep.Count + 1] = new List<WorkstationConfigData> { new WorkstationConfigData { Name = station.ToString(), Type = station } };
            using (var form = new frmStationSelect())
            {
                // With these arguments only step 1, package opening, is offered.
                form.Initialize(workflow, false, true);
                var stations = Member<FlowLayoutPanel>(form, "flpStations").Controls.OfType<StationCheckbox>().ToList();
                Assert.Equal(new[] { 1 }, stations.Select(s => s.ProcessingStep));

                // The default initialization lists the stations again. Recognition is left out, so
                // the last checkbox belongs to completion.
                form.Initialize(workflow);
                // The form is shown without blocking, so the test can go on to check a box and
                // click OK.
                form.Show();
                stations = Member<FlowLayoutPanel>(form, "flpStations").Controls.OfType<StationCheckbox>().ToList();
                stations.Last().Checked = true;
                Member<DevExpress.XtraEditors.SimpleButton>(form, "btnOK").PerformClick();
                // StationId is the processing step of the checked station, here completion at step
                // 3.
                Assert.Equal(3, form.StationId);
                Assert.Equal(DialogResult.OK, form.DialogResult);
            }
        }

        // Booking lines: splitting a value recomputes the net amount from a new gross amount at the
        // line's tax rate (here taken from the gross and net it was opened with).
        [Fact]
        public void SplitValueFormComputesNetFromGross()
        {
            // The session's completion service answers every call with null or a default value.
            CompletionSession.Instance.CompletionService = Fake<ICompletionService>.Bind((m, a) => null);
            // Opening with gross 119 and net 100 gives a factor of 119 / 100 = 1.19, a tax rate of
            // 19 %.
            using (var form = new valreza.Completion.Tax.Forms.SplittValueForm { BruttoUmsatz = 119m, NettoUmsatz = 100m })
            {
                // Typing 238,00 as the new gross amount gives 238 / 1.19 = 200 as the net amount.
                Member<TextBox>(form, "bruttoTextBox").Text = "238,00";
                Assert.Equal(200m, form.NettoUmsatz);
            }
        }

        // Booking lines: a key that the split-value form does not use itself goes to the bound
        // shortcut list, which handles it.
        [Fact]
        public void SplitValueFormHandsKeysItDoesNotUseToTheShortcutList()
        {
            CompletionSession.Instance.CompletionService = Fake<ICompletionService>.Bind((m, a) => null);
            // A real shortcut list is bound as a constant, so the form and the test share the same
            // list.
            var shortCuts = new valreza.AF.Presentation.ShortCuts.ShortCutList();
            Kernel.Instance.Rebind<valreza.AF.Presentation.ShortCuts.IShortCutList>().ToConstant(shortCuts);
            var pressed = 0;
            // The event args are kept so the test can check Handled after the key press.
            var key = new KeyEventArgs(Keys.F5);
            using (var form = new valreza.Completion.Tax.Forms.SplittValueForm())
            {
                // The shortcut is registered for F5 with this form as its owner. Its action counts
                // each run and returns true.
                shortCuts.Add(new valreza.AF.Presentation.ShortCuts.ShortCut(Keys.F5, "Speichern", false, false, false, form, () => ++pressed > 0, "Erfassung", Guid.NewGuid(), true));
                // OnKeyDown is protected, so it is invoked by reflection, as a real key press
                // would trigger it.
                typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { key });
            }
            // The action ran exactly once, and the key was marked handled.
            Assert.Equal(1, pressed);
            Assert.True(key.Handled);
        }

        // Script hooks: the completion screen creates the scripts of the profile's lists by their
        // type names when it takes the profile.
        [Fact]
        public void CompletionScreenCreatesTheProfilesScripts()
        {
            // GetInterfaceObject creates an instance of the named type and throws if the type
            // cannot be loaded. The empty dictionary means no list has lookup tables.
            CompletionSession.Instance.CompletionService = Fake<ICompletionService>.Bind((m, a) =>
                m == "GetInterfaceObject" ? Activator.CreateInstance(Type.GetType((string)a[0], true)) : m == "GetLookupTableNamesForList" ? new Dictionary<string, int>() : null);
            var profile = new Profile { Name = "Standard" };
            // Assembly-qualified names let Type.GetType find the script type in this test
            // assembly.
            profile.CompletionDocumentSavingEvents.Add(typeof(SavingScript).AssemblyQualifiedName);
            profile.CompletionDocumentLoadingEvents.Add(typeof(SavingScript).AssemblyQualifiedName);
            CompletionSession.Instance.ChosenProfile = profile;
            // A fresh shortcut list keeps shortcuts registered by earlier tests away from this
            // screen.
            Kernel.Instance.Rebind<valreza.AF.Presentation.ShortCuts.IShortCutList>().ToConstant(new valreza.AF.Presentation.ShortCuts.ShortCutList());
            Fake<valreza.Learning.Core.IServices.Log.ILogService>.Bind((m, a) => null);
            using (var screen = new valreza.Completion.Controls.CompletionLayoutContainer())
            {
                // LoadProfile is private and takes no arguments, so it is invoked directly.
                typeof(valreza.Completion.Controls.CompletionLayoutContainer).GetMethod("LoadProfile", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(screen, null);
                // Assert.Single returns the one script, and IsType then checks that it is a
                // SavingScript.
                Assert.IsType<SavingScript>(Assert.Single(screen.PreSavingDocumentEvents));
                Assert.IsType<SavingScript>(Assert.Single(screen.PreLoadingDocumentEvents));
                // The profile lists no key-press scripts, so none are created.
                Assert.Empty(screen.OnkeyPressEvents);
            }
        }

        // Lookup auto-training: the completion's "don't ask again for this sender" is stored for the
        // user and stops the question for that sender and table only.
        [Fact]
        public void AutoLookupRuleQuestionIsNotAskedAgainForTheSender()
        {
            var service = new AutoTrainingUserSettingsService();
            // The stored settings are loaded, an entry is added and they are saved under the
            // current user's name.
            var stored = service.Load(EnvironmentTools.UserName);
            // The entry blocks rule creation for profile 3, client "1", sender 70001 and table 9.
            stored.AutoTrainingUserSettingsEntries.Add(new AutoTrainingUserSettingsEntry
            {
                DoNotCreateRulesAndDoNotAskAnymore = true, ProfileId = 3, ClientNumber = "1", SenderNumber = "70001", ReceiverNumber = "", TableId = 9
            });
            service.Save(stored, EnvironmentTools.UserName);

            // Loading again checks that the entry survived the save.
            var settings = service.Load(EnvironmentTools.UserName);
            // The same profile, client, sender and table as the entry means no rule is created.
            Assert.False(settings.IsCreationOfAutoLookupRulesEnabled(3, "1", "70001", null, 9));
            Assert.True(settings.IsCreationOfAutoLookupRulesEnabled(3, "1", "70002", null, 9));
            Assert.True(settings.IsCreationOfAutoLookupRulesEnabled(3, "1", "70001", null, 10));
        }

        // Lookup auto-training: the sent document's value that a lookup gave teaches the table that
        // trains itself; the completion's handler asks the user, and on "Ja" the rule is stored.
        [Fact]
        public void SendingADocumentAsksWhetherToStoreTheAutoTrainedLookupRule()
        {
            var costCentre = new Field { Id = 11, Name = "Kostenstelle", InternalName = "CostCenter" };
            // Field 12 is the client number field that the client service returns. Only the first
            // two fields belong to the doctype.
            var fields = new[] { costCentre, new Field { Id = 12, Name = "Mandant", InternalName = "ClientNumber" }, new Field { Id = 13, Name = "Mandantenname", InternalName = "CompanyOrganizationvalreZa3", ValueType = FieldValueType.GetValueType(FieldValueType.Value.ValueList), ValueListIds = new List<int> { 1 } } };
            // The table must be active and marked for auto-training. Its virtual field is the cost
            // centre field.
            var table = new LookupTable { Id = 9, Name = "Kostenstellen", IsActive = true, UseForAutoTraining = true };
            table.VirtualFields.Add(FieldForLookup.Convert(costCentre));
            // Collects every rule the learning service inserts.
            var stored = new List<LookupRule>();
            Fake<ILookupTableService>.Bind((m, a) => m == "GetLookupTables" ? new List<LookupTable> { table } : m == "GetLookupTable" ? table : null);
            // Methods whose names start with Get return empty lists, so no existing rule is found.
            Fake<ILookupRuleService>.Bind((m, a) => { if (m == "InsertRuleWithConflictCheck") stored.Add((LookupRule)a[0]); return m.StartsWith("Get") ? new List<LookupRule>() : null; });
            Fake<ILineItemService>.Bind((m, a) => m == "GetTables" ? new List<valreza.Learning.Domain.Entities.Recognition.LineItems.LineItemTable>() : null);
            var invoice = new Doctype { Id = 4, Name = "Rechnung", InternalName = "Rechnung" };
            Fake<IDoctypeService>.Bind((m, a) => m == "GetDoctypes" ? new List<Doctype> { invoice } : m == "GetDoctype" ? invoice : m.StartsWith("GetAll") ? new List<int>() : m == "GetFieldsForDoctype" ? fields.Take(2).ToList() : null);
            // GetById returns the session's profile as it is at the time of the call.
            Fake<IProfileService>.Bind((m, a) => m == "GetRelevantFieldsForProfile" ? new List<Field> { costCentre } : m == "GetById" ? (object)CompletionSession.Instance.ChosenProfile : null);
            // The argument is compared with both the id and the internal name, so a lookup by
            // either finds the field.
            Fake<IFieldService>.Bind((m, a) => m.EndsWith("GetField") ? fields.FirstOrDefault(f => a[0].Equals(f.Id) || a[0].Equals(f.InternalName)) : null);
            // Creating a search cache returns a second fake, which answers every call with null.
            Fake<IValueListService>.Bind((m, a) => m == "CreateDatabaseSearchCache" ? Fake<valreza.Learning.Domain.ValueObjects.Addresses.IDatabaseSearchCache>.Bind((n, b) => null) : null);
            // The real service factory and learning service are bound, so real rule building runs
            // on the faked data.
            Kernel.Instance.Rebind<valreza.AF.Core.Services.IServiceFactory>().To<valreza.AF.Core.Services.ServiceFactory>();
            Kernel.Instance.Rebind<ILookupAutoLearningService>().To<valreza.Learning.Core.Services.Lookups.LookupAutoLearningService>();
            Kernel.Instance.Rebind<valreza.AF.Presentation.ShortCuts.IShortCutList>().ToConstant(new valreza.AF.Presentation.ShortCuts.ShortCutList());
            Fake<valreza.Learning.Core.IServices.Log.ILogService>.Bind((m, a) => null);
            // Table 9 is the only lookup table, and its display name is Kostenstellen.
            CompletionSession.Instance.CompletionService = Fake<ICompletionService>.Bind((m, a) =>
                m == "GetLookupsTableIds" ? new List<int> { 9 } : m == "GetLookupTableNames" ? new Dictionary<int, string> { { 9, "Kostenstellen" } } : m == "GetLookupTableNamesForList" ? new Dictionary<string, int>() : null);
            var profile = new Profile { Id = 5, Name = "Standard" };
            // Profile 5 carries doctype 4, which matches the document's assigned profile and the
            // fake doctype.
            profile.DoctypeIds.Add(4);
            CompletionSession.Instance.ChosenProfile = profile;
            CompletionSession.Instance.Viewer = Fake<valreza.AF.Common.ImageViewer.ISimpleImageviewer>.Bind((m, a) => null);
            Fake<valreza.Learning.Core.IServices.Addresses.Clients.IClientService>.Bind((m, a) =>
                m == "GetClientNumberField" ? fields[1] : m == "GetClients" ? new List<valreza.Learning.Domain.Entities.Addresses.Clients.Client>() : null);

            // The document needs an id, profile 5 and one file before it can be opened.
            var document = new DocumentContainer();
            document.Header.DocumentId = Guid.NewGuid();
            document.Header.AssignedProfileId = 5;
            document.DocumentFiles.Add(new valreza.Workflow.Core.Document.DocumentContainerFile("RE-1.pdf"));
            var field = document.GetOrCreateDocumentField("CostCenter", "Kostenstelle", 11);
            // The value 4711 is marked as coming from a lookup, so it can train the auto-training
            // table.
            field.Set("4711", "4711");
            field.RecognitionSource = valreza.CaptureThis.Common.Recognition.RecognitionSource.Lookup;
            // The doctype field's value matches the name of the fake doctype.
            document.GetOrCreateDocumentField("Dokumenttyp").Set("Rechnung", "Rechnung");
            DocumentContainer open = null;
            // The fake station keeps the current document: the setter stores it and the getter
            // returns it. Methods whose names start with Document return true.
            var station = Fake<IInteractiveWorkStation>.Bind((m, a) =>
            {
                if (m == "set_CurrentDocument") open = (DocumentContainer)a[0];
                return m == "get_CurrentDocument" ? open : m.StartsWith("Document") ? (object)true : null;
            });

            string asked = null;
            // Registered before sending, because the question blocks inside SendDocument. The
            // handler reads the question and clicks button1, which accepts it.
            WhenShown<valreza.AF.Presentation.Forms.frmMessageBox>(box =>
            {
                asked = box.Controls.Find("messageLabel", true).Single().Text;
                ((DevExpress.XtraEditors.SimpleButton)box.Controls.Find("button1", true).Single()).PerformClick();
            });
            using (var screen = new valreza.Completion.Controls.CompletionLayoutContainer())
            {
                // The screen gets a working object that carries the chosen profile.
                screen.WorkingObject = new UserSession { ChosenProfile = profile };
                screen.InitializeWorkstationEngine(station, "Prüfung");
                // The document is opened under its id as a string.
                CompletionSession.Instance.OpenDocument(document.Header.DocumentId.ToString(), document);
                Assert.True(CompletionSession.Instance.DocumentLoaded);
                // A sender chosen once the document has loaded puts its name on the document.
                Fake<valreza.Learning.Core.IServices.Addresses.IAddressService>.Bind((m, a) => m == "GetByClient" ? new valreza.Learning.Domain.Entities.Addresses.Address { Name = "Muster GmbH" } : null);
                // The private sender handler is invoked with a contact whose number is 70001 and
                // with null event arguments.
                typeof(valreza.Completion.Controls.CompletionLayoutContainer).GetMethod("ContactControlChooseSender", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(screen, new object[] { new valreza.CompletionV2.WinForm.Supplier.ContactControl { ContactNumber = "70001" }, null });
                // The sender's name comes from the address that the fake address service returns.
                Assert.Equal("Muster GmbH", document.FieldCollection["SenderName"].Text);
                Assert.True(screen.SendDocument());
            }
            // The question text is the table's name, because Translate returns its key.
            Assert.Equal("Kostenstellen", asked);
            // One rule was stored. Its default output group has a single mapping, whose value is
            // the document's 4711.
            Assert.Equal("4711", Assert.Single(Assert.Single(stored).CreateAndGetDefaultOutputgroup().OutputMappings).OutputValue);
            // After sending, no document remains loaded.
            Assert.False(CompletionSession.Instance.DocumentLoaded);
        }

        // Support copies: the document is saved for support into the folder under its first file's
        // name, with the problem description the user types; the success is reported.
        [Fact]
        public void SupportCopyIsSavedWithTheUsersProblemDescription()
        {
            var saved = new List<object[]>();
            // Records the arguments of each SaveData call.
            Fake<ISupportService>.Bind((m, a) => { if (m == "SaveData") saved.Add(a); return null; });
            var container = new DocumentContainer();
            container.DocumentFiles.Add(new valreza.Workflow.Core.Document.DocumentContainerFile("RE-4711.pdf"));
            // A unique folder name for each run keeps runs from sharing files.
            var dir = Path.Combine(Path.GetTempPath(), "support-" + Guid.NewGuid().ToString("N"));
            string reported = null;
            // The watcher for the message box is registered inside this handler, just before OK is
            // clicked, because the success box appears only after the text window closes.
            WhenShown<valreza.AF.Presentation.frmChooseText>(form =>
            {
                form.Value = "Betrag falsch erkannt";
                WhenShown<valreza.AF.Presentation.Forms.frmMessageBox>(box =>
                {
                    reported = box.Controls.Find("messageLabel", true).Single().Text;
                    ((DevExpress.XtraEditors.SimpleButton)box.Controls.Find("button1", true).Single()).PerformClick();
                });
                // Clicks the first button among the window's direct children, which confirms the
                // typed description.
                form.Controls.OfType<Button>().First().PerformClick();
            });

            Assert.True(SaveDocument4SupportTool.SaveDocumentForSupport(container, dir));
            var call = Assert.Single(saved);
            // The support file takes the first file's name with a new extension: RE-4711.pdf
            // becomes RE-4711.ct-support inside dir.
            Assert.Equal(Path.Combine(dir, "RE-4711.ct-support"), call[1]);
            // The problem description is the fourth argument.
            Assert.Equal("Betrag falsch erkannt", call[3]);
            // The reported text is the untranslated key, because Translate returns its key.
            Assert.Equal("Speichern_erfogreich", reported);
            // The tool remembers the folder it last saved to.
            Assert.Equal(dir, SaveDocument4SupportTool.CurrentSupportPath);
        }

        // Document and validation details (one window): the monitor opens it for a barcode and
        // station; it shows the document's log entries there at the chosen level (Warning and
        // above), with the stations translated.
        [Fact]
        public void DocumentDetailsShowTheDocumentsLogAtTheChosenLevel()
        {
            string[] asked = null;
            // Records the query arguments as strings and returns a table with one Warning row and
            // one Info row.
            Fake<valreza.Learning.Core.IServices.Log.ILogService>.Bind((m, a) =>
            {
                if (m != "GetLogEntriesAsDataTable") return null;
                asked = a.Cast<string>().ToArray();
                var table = new DataTable();
                // Columns are named as the grid reads them. The test checks Nachricht and Station.
                foreach (var column in new[] { "ArchiveId", "Schlüssel", "Nachricht", "Hinweis", "Lösung", "Datum/Uhrzeit", "Stufe", "Benutzer", "Station" })
                    table.Columns.Add(column);
                table.Rows.Add("", "BC-2", "Lieferant unbekannt", "", "", "", "Warning", "anna", "Erkennung");
                table.Rows.Add("", "BC-2", "Geladen", "", "", "", "Info", "anna", "Erkennung");
                return table;
            });
            // Translations get a "T:" prefix, so a translated cell can be told apart from a raw
            // one.
            Fake<valreza.Translation.Service.ITranslationService>.Bind((m, a) => m == "Translate" ? "T:" + a.OfType<string>().FirstOrDefault()
                : m == "CreateTranslatedKey" ? new valreza.Translation.TranslatedKey((string)a[0], (string)a[0]) : (object)null);
            // Grids on details forms lose their new-row line. The binding is removed in finally so
            // that later tests do not get this updater.
            Kernel.Instance.Rebind<valreza.CaptureThis.Common.Presentation.Layout.ILayoutUpdater>().ToConstant(new MonoGridLayoutUpdater());
            try
            {
                Assert.Equal(DialogResult.OK, frmDocumentDetailsController.ShowDialog("BC-2", "Erkennung"));
                // The log is queried by barcode, station and revision.
                Assert.Equal(new[] { "BC-2", "Erkennung", "Neuste Revision" }, asked);
                using (var form = Application.OpenForms.OfType<frmDocumentDetails>().Single(f => f.Visible))
                {
                    ((DevExpress.XtraEditors.ComboBoxEdit)form.Controls.Find("cbLogFilter", true).Single()).SelectedItem = "Warning";
                    var grid = (DataGridView)form.Controls.Find("dgDetails", true).Single();
                    var row = Assert.Single(grid.Rows.Cast<DataGridViewRow>());
                    Assert.Equal("Lieferant unbekannt", row.Cells["Nachricht"].Value);
                    // The station column is translated, as the "T:" prefix shows.
                    Assert.Equal("T:Erkennung", row.Cells["Station"].Value);
                }
            }
            finally
            {
                Kernel.Instance.Unbind<valreza.CaptureThis.Common.Presentation.Layout.ILayoutUpdater>();
            }
        }

        // Completion layout validator: a forced run validates the screen's fields with the
        // validation config of the profile and client (their tax rates) and shows each field's
        // verdict; an empty field goes back to the default state.
        [Fact]
        public void LayoutValidatorShowsTheVerdictOnTheScreensFields()
        {
            var plate = new Field { Id = 7, Name = "Rechnungsnummer", InternalName = "InvoiceNumber" };
            Fake<valreza.Validation.IRepositories.IValidationRepository>.Bind((m, a) => null);
            Fake<IValueListService>.Bind((m, a) => null);
            // Tax rates come from the fake, set to 19, 7 and 0.
            Fake<ITaxRateService>.Bind((m, a) => m == "GetTaxRateContainer" ? new valreza.Learning.Domain.ValueObjects.TaxRateContainer { TaxRate1 = 19m, TaxRate2 = 7m, TaxRate3 = 0m } : null);
            Fake<IDoctypeService>.Bind((m, a) => m == "GetFieldsForDoctype" ? new List<Field> { plate } : null);
            // The real factory is bound, so validation actually runs.
            Kernel.Instance.Rebind<valreza.CompletionV2.WinForm.Factories.IValidationExecuterFactory>().To<valreza.CompletionV2.WinForm.Factories.ValidationExecuterFactory>();
            var document = new DocumentContainer();
            // The document's field is empty.
            document.GetOrCreateDocumentField("InvoiceNumber", "Rechnungsnummer", 7).Set("", "");
            CompletionSession.Instance.ChosenProfile = new Profile { Name = "Standard" };
            CompletionSession.Instance.CurrentDocument = document;
            CompletionSession.Instance.CompletionProgrammability = new valreza.CompletionV2.WinForm.Programmability.CompletionProgrammabilityBase();
            try
            {
                var validator = new CompletionLayoutValidator();
                using (var screen = new Panel())
                using (var control = new valreza.CompletionV2.WinForm.Controls.InputFieldControl { LinkedField = plate })
                {
                    screen.Controls.Add(control);
                    control.LoadData(document, new ErrorProvider());
                    // The field is set to Wrong with events disabled, so its state before
                    // validation is Wrong.
                    control.SetText(new valreza.CompletionV2.WinForm.SetTextContainer { Text = "", InternalValue = "", Validity = new valreza.CaptureThis.Common.Recognition.ValidityContainer(valreza.CaptureThis.Common.Recognition.ValidityState.Wrong), DisableEvents = true });
                    CompletionSession.Instance.ChosenDoctype = new Doctype { Id = 4, Name = "Rechnung" };
                    // Loads the doctype's fields, which here is only field 7.
                    CompletionSession.Instance.LoadRelevantFieldsForDoctype();

                    Assert.Equal(valreza.CaptureThis.Common.Recognition.ValidityState.Wrong, control.Validity.State);

                    // The second argument forces a run.
                    validator.Validate(screen, true);
                    // The empty field goes back to Unknown.
                    Assert.Equal(valreza.CaptureThis.Common.Recognition.ValidityState.Unknown, control.Validity.State);
                }
                Assert.NotEqual(DateTime.MinValue, validator.LastValidationRun);
            }
            finally
            {
                // The session's document and doctype are cleared, so later tests do not see them.
                CompletionSession.Instance.CurrentDocument = null;
                CompletionSession.Instance.ChosenDoctype = null;
            }
        }
    }
}
