using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Tools;
using valreza.Completion;
using valreza.Completion.DocumentMonitor;
using valreza.Completion.DocumentMonitor.Controls;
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
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Support;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Domain;
using Xunit;

namespace valreza.Completion.Tests
{
    // Answers the calls of an interface through one delegate (services of the database layer).
    internal class Fake<T> : RealProxy
    {
        private readonly Func<string, object[], object> _answer;
        private Fake(Func<string, object[], object> answer) : base(typeof(T)) { _answer = answer; }
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var returnType = ((MethodInfo)call.MethodBase).ReturnType;
            var result = _answer(call.MethodName, call.Args);
            if (result == null && returnType.IsValueType && returnType != typeof(void)) result = Activator.CreateInstance(returnType);
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
        public static T Bind(Func<string, object[], object> answer)
        {
            var service = (T)new Fake<T>(answer).GetTransparentProxy();
            Kernel.Instance.Rebind<T>().ToConstant(service);
            return service;
        }
    }

    // A customer script as a profile names it.
    public class SavingScript : valreza.CompletionV2.WinForm.Programmability.CompletionEventBase
    {
    }

    public class CompletionTests
    {
        private static readonly Document[] Documents =
        {
            new Document { Id = "0f8fad5b-d9cb-469f-a165-70867728950e", Barcode = "BC-1", ClientId = 1, NextStep = 5, SenderNumber = "70001" },
            new Document { Id = "7c9e6679-7425-40de-944b-e07fc1f90ae7", Barcode = "BC-2", ClientId = 2, NextStep = 5, SenderNumber = "70002" },
        };

        public CompletionTests()
        {
            Fake<valreza.Translation.Service.ITranslationService>.Bind((m, a) => m == "Translate" ? a.OfType<string>().FirstOrDefault()
                : m == "CreateTranslatedKey" ? new valreza.Translation.TranslatedKey((string)a[0], (string)a[0]) : (object)null);
            Fake<IDocumentService>.Bind((m, a) => m == "GetDocuments" ? Documents.ToList() : null);
            Fake<IUserLoginService>.Bind((m, a) => m == "HasPermission" ? (object)true : null);
            Fake<IFieldService>.Bind((m, a) => null);
            Fake<IProfileService>.Bind((m, a) => null);
        }

        private static T Member<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);

        // CompletionModule: the completion's services come from the kernel as the module binds them.
        [Fact]
        public void CompletionModuleBindsTheCompletionServices()
        {
            using (var kernel = new StandardKernel(new CompletionModule()))
            {
                kernel.Bind<IProfileService>().ToConstant(Kernel.Instance.Get<IProfileService>());
                Assert.IsType<CompletionService>(kernel.Get<ICompletionService>());
                Assert.Same(kernel.Get<ICanStatusBeChangedEngine>(), kernel.Get<ICanStatusBeChangedEngine>());
            }
        }

        // Document monitor: lists the profile's documents, filters them by the search text and asks
        // its form to open the selected one; the training monitor opens it for training.
        [Fact]
        public void DocumentMonitorListsFiltersAndOpensDocuments()
        {
            var monitor = new TrainingDocumentMonitorAdminControl();
            monitor.Initialize(new Profile { Name = "BUCHHALTUNG" }, new StationInitializationContainer(), new User(), canOpen: true);
            var inner = (DocumentMonitorAdminControl)monitor.Controls[0];
            var grid = Member<DataGridView>(inner, "dgFiles");
            Assert.Equal(2, grid.Rows.Count);

            monitor.SearchText = "BC-2";
            inner.RefreshDocumentDisplay();
            Assert.Single(grid.Rows.Cast<DataGridViewRow>());
            grid.Rows[0].Selected = true;

            LoadDocumentFromMonitorEventArgs opened = null;
            monitor.LoadDocumentFromMonitor += (s, e) => opened = e;
            Member<Button>(inner, "btnOpen").PerformClick();
            Assert.Equal(Guid.Parse(Documents[1].Id), opened.DocumentToLoad);
            Assert.Equal(DocumentLoadMode.Training, opened.DocumentLoadMode);
        }

        // Completion screen: the layout comes from the factory that the profile's name, or the
        // COMPLETION_LAYOUT_FOR_DOCTYPE_<doctype> setting (a factory's type name), picks.
        [Fact]
        public void CompletionLayoutIsPickedByProfileNameAndDoctypeSetting()
        {
            Kernel.Instance.Rebind<IAssemblyService>().ToConstant(new AssemblyService());
            var layout = new ConfiguredLayout();
            Assert.IsType<ZahlungsavisLayoutFactory>(layout.CreateConfiguredLayoutContainer(new Profile { Name = "Zahlungsavis" }, null).LayoutFactory);

            var profile = new Profile { Name = "Standard" };
            profile.CustomSettings[ProfileCustomSettingConstants.ENABLE_COMPLETION_LAYOUT_FOR_DOCTYPE] = "true";
            profile.CustomSettings["COMPLETION_LAYOUT_FOR_DOCTYPE_Rechnung"] = "valreza.Completion.Layouts.PreConfigured.SampleLayoutFactory, valreza.Completion";
            var container = layout.CreateConfiguredLayoutContainer(profile, new Doctype { Name = "Rechnung", InternalName = "Rechnung" });
            Assert.IsType<SampleLayoutFactory>(container.LayoutFactory);
            Assert.Equal("RootPanel", container.Root.Name);
        }

        // Station monitor: the station choice lists the workflow's stations the user may move
        // documents to (never recognition; only the package opening without "change station").
        [Fact]
        public void StationSelectOffersTheAllowedStationsOnly()
        {
            var workflow = new WorkflowFullConfigData { ProcessingConfigDataByStep = new Dictionary<int, List<WorkstationConfigData>>() };
            foreach (var station in new[] { StationType2.PackageOpenStation, StationType2.Recognition, StationType2.Completion })
                workflow.ProcessingConfigDataByStep[workflow.ProcessingConfigDataByStep.Count + 1] = new List<WorkstationConfigData> { new WorkstationConfigData { Name = station.ToString(), Type = station } };
            using (var form = new frmStationSelect())
            {
                form.Initialize(workflow, false, true);
                var stations = Member<FlowLayoutPanel>(form, "flpStations").Controls.OfType<StationCheckbox>().ToList();
                Assert.Equal(new[] { 1 }, stations.Select(s => s.ProcessingStep));

                form.Initialize(workflow);
                form.Show();
                stations = Member<FlowLayoutPanel>(form, "flpStations").Controls.OfType<StationCheckbox>().ToList();
                stations.Last().Checked = true;
                Member<DevExpress.XtraEditors.SimpleButton>(form, "btnOK").PerformClick();
                Assert.Equal(3, form.StationId);
                Assert.Equal(DialogResult.OK, form.DialogResult);
            }
        }

        // Booking lines: splitting a value recomputes the net amount from a new gross amount at the
        // line's tax rate (here taken from the gross and net it was opened with).
        [Fact]
        public void SplitValueFormComputesNetFromGross()
        {
            CompletionSession.Instance.CompletionService = Fake<ICompletionService>.Bind((m, a) => null);
            using (var form = new valreza.Completion.Tax.Forms.SplittValueForm { BruttoUmsatz = 119m, NettoUmsatz = 100m })
            {
                Member<TextBox>(form, "bruttoTextBox").Text = "238,00";
                Assert.Equal(200m, form.NettoUmsatz);
            }
        }

        // Script hooks: the completion screen creates the scripts of the profile's lists by their
        // type names when it takes the profile.
        [Fact]
        public void CompletionScreenCreatesTheProfilesScripts()
        {
            CompletionSession.Instance.CompletionService = Fake<ICompletionService>.Bind((m, a) =>
                m == "GetInterfaceObject" ? Activator.CreateInstance(Type.GetType((string)a[0], true)) : null);
            var profile = new Profile { Name = "Standard" };
            profile.CompletionDocumentSavingEvents.Add(typeof(SavingScript).AssemblyQualifiedName);
            profile.CompletionDocumentLoadingEvents.Add(typeof(SavingScript).AssemblyQualifiedName);
            CompletionSession.Instance.ChosenProfile = profile;
            Kernel.Instance.Rebind<valreza.AF.Presentation.ShortCuts.IShortCutList>().ToConstant(new valreza.AF.Presentation.ShortCuts.ShortCutList());
            Fake<valreza.Learning.Core.IServices.Log.ILogService>.Bind((m, a) => null);
            using (var screen = new valreza.Completion.Controls.CompletionLayoutContainer())
            {
                typeof(valreza.Completion.Controls.CompletionLayoutContainer).GetMethod("LoadProfile", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(screen, null);
                Assert.IsType<SavingScript>(Assert.Single(screen.PreSavingDocumentEvents));
                Assert.IsType<SavingScript>(Assert.Single(screen.PreLoadingDocumentEvents));
                Assert.Empty(screen.OnkeyPressEvents);
            }
        }

        // Lookup auto-training: the completion's "don't ask again for this sender" is stored for the
        // user and stops the question for that sender and table only.
        [Fact]
        public void AutoLookupRuleQuestionIsNotAskedAgainForTheSender()
        {
            var service = new AutoTrainingUserSettingsService();
            var stored = service.Load(EnvironmentTools.UserName);
            stored.AutoTrainingUserSettingsEntries.Add(new AutoTrainingUserSettingsEntry
            {
                DoNotCreateRulesAndDoNotAskAnymore = true, ProfileId = 3, ClientNumber = "1", SenderNumber = "70001", ReceiverNumber = "", TableId = 9
            });
            service.Save(stored, EnvironmentTools.UserName);

            var settings = service.Load(EnvironmentTools.UserName);
            Assert.False(settings.IsCreationOfAutoLookupRulesEnabled(3, "1", "70001", null, 9));
            Assert.True(settings.IsCreationOfAutoLookupRulesEnabled(3, "1", "70002", null, 9));
            Assert.True(settings.IsCreationOfAutoLookupRulesEnabled(3, "1", "70001", null, 10));
        }
    }
}
