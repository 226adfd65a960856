/*
 * Tests for two profile settings panels and for the permanent statistic watcher. The constructor
 * fakes translation, collects every exception passed to the exception handler into _errors, and
 * puts a profile and an admin login on the shared WorkingObject. The panel tests call Initialize
 * with a profile, change controls, and then inspect that same profile object. The watcher test
 * triggers checks through its own EventManager and listens for refresh requests on the kernel's
 * IEventManager. A finally block detaches the handler and clears the singleton watcher, so its
 * state does not leak into later tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Events;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.MainManagement;
using valreza.LearningTool.UI.Admin.Controls.ProfileControls;
using valreza.LearningTool.UI.LearningMonitorControls;
using valreza.Translation.Service;
using Ninject;
using Xunit;

namespace valreza.LearningTool.Tests
{
    /// <summary>Profile settings panels of the advanced options, and the permanent statistic watcher behind the training lists.</summary>
    public class ProfileSettingsAndStatisticWatcherTests
    {
        /// <summary>
        /// Filled by the faked exception handler. The workflow test asserts it stays empty.
        /// </summary>
        private readonly List<Exception> _errors = new List<Exception>();

        public ProfileSettingsAndStatisticWatcherTests()
        {
            // Texts are shown untranslated: the default text, else the key.
            Fake<ITranslationService>.Bind((m, a) => m == "Translate" ? a.OfType<string>().LastOrDefault() : null);
            Fake<IExceptionHandler>.Bind((m, a) => { _errors.AddRange(a.OfType<Exception>()); return null; });
            var session = WorkingObject.Instance;
            session.ChosenProfile = new Profile { Id = 7, Name = "Eingangsrechnungen" };
            session.Login = new Login(new User { Name = "admin", Permissions = new List<Permissions> { Permissions.Admin } });
        }

        [Fact]
        public void UncheckingTheInvoiceReceiverActivationRemovesTheChosenAddressKindsFromTheProfile()
        {
            const string key = ProfileCustomSettingConstants.MasterData_ReceiverOfInvoice_OrganizationvalreZaAddressTypes;
            var profile = new Profile { Id = 7, Name = "Eingangsrechnungen" };
            // A non-empty stored value, which makes the activation box start out checked.
            profile.SetCustomSettingValue(key, "M;D");
            using (var control = new InvoiceAddressesRecognitionControl())
            {
                control.Initialize(profile);
                var activate = Ui.Find<CheckEdit>(control, "activateInvoiceAddressForOrders");
                Assert.True(activate.Checked);

                // Only the box is unchecked, with no apply call, yet the profile is expected to
                // change at once.
                activate.Checked = false;

                // Nothing is left that would switch the feature on again at the next load.
                Assert.Empty(profile.GetCustomSettingValues(key));
            }
        }

        [Fact]
        public void WorkflowTabShowsAndKeepsTheWorkflowAndStorageFolderSavedInTheProfile()
        {
            var profile = new Profile { Id = 7, Name = "Eingangsrechnungen", WorkflowID = "3", WorkflowName = "Eingang" };
            // The "system" station entry must exist before its Settings dictionary can be written.
            profile.WorkflowConfig.StationSettings["system"] = new StationSettings();
            profile.WorkflowConfig.StationSettings["system"].Settings["StorageRootLocation"] = "/srv/storage/Eingang";
            // Without a running observation service the tab warns once and loads on.
            using (Ui.WhenShown<frmMessageBox>(box => Ui.Find<SimpleButton>(box, "button1").PerformClick()))
            using (var control = new WorkflowStationConfigControl())
            {
                control.Initialize(profile);
                // Reads the id, name and storage boxes in that order.
                Assert.Equal(new[] { "3", "Eingang", "/srv/storage/Eingang" }, new[] { "tbxWorkflowId", "tbxWorkflowName", "tbxStorage" }.Select(n => Ui.Find<Control>(control, n).Text));

                // Applying without edits must write back the same values and must not clear the
                // storage folder.
                control.ApplyChanges();
                Assert.Equal(new[] { "3", "Eingang" }, new[] { profile.WorkflowID, profile.WorkflowName });
                Assert.Equal("/srv/storage/Eingang", profile.WorkflowConfig.StationSettings["system"].Settings["StorageRootLocation"]);
                // The failure message lists any exceptions the handler received.
                Assert.True(_errors.Count == 0, string.Join("\n", _errors));
            }
        }

        [Fact]
        public void SenderWithDocumentsInRecognitionCountsAsWorkingUntilTheyLeaveAndThenGetsALastRefresh()
        {
            var inRecognition = new List<Supplier> { new Supplier { Id = 9104, ClientId = 1 } };
            // ToList returns a copy on each call, so clearing inRecognition later changes only the
            // answers to later checks.
            Fake<IStatisticService>.Bind((m, a) =>
                m == "GetSuppliersWorkingInRecognition" ? inRecognition.ToList() : m == "GetChangedSupplier" ? new List<Supplier>() : (object)null);
            var refreshed = new List<int>();
            TrainingEventHandler refresh = (sender, e) => refreshed.Add(e.Supplier.Id);
            // Refresh requests are expected on the kernel's IEventManager, while checks are
            // triggered on the separate EventManager passed to the watcher.
            var kernelEvents = Kernel.Instance.Get<IEventManager>();
            kernelEvents.SupplierStatisticRefreshNeeded += refresh;
            var events = new EventManager();
            var watcher = TrainingPermanentStatisticWatcher.Instance;
            watcher.Initialize(null, events, WorkingObject.Instance.ChosenProfile);
            try
            {
                // The first check finds 9104 in recognition and marks it as working.
                events.OnTrainingPermanentStatisticCheckNeeded();
                Assert.True(WorkingSuppliers.IsSupplierWorkingInRecognition(9104));

                // The documents left recognition: the sender is refreshed once more and no longer working.
                inRecognition.Clear();
                // Cleared so that only refreshes caused by the second check are counted.
                refreshed.Clear();
                events.OnTrainingPermanentStatisticCheckNeeded();
                Assert.False(WorkingSuppliers.IsSupplierWorkingInRecognition(9104));
                // One last refresh for 9104 when it stops working, and no more.
                Assert.Equal(new[] { 9104 }, refreshed);
            }
            finally
            {
                kernelEvents.SupplierStatisticRefreshNeeded -= refresh;
                // The handler is detached and the singleton watcher cleared so later tests start
                // without this state.
                watcher.Clear();
            }
        }
    }
}
