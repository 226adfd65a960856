/*
 * Drives the licensing forms in process by filling their controls and clicking their buttons, with
 * the services they call replaced by Moq fakes bound into the IoC kernel. A modal dialog opened by
 * a click blocks the test until it closes, so WhenShown sets up a timer beforehand that finds the
 * new form, acts on it and closes it, which lets the click return. Because the kernel bindings and
 * the list of open forms are shared by the whole process, the assembly turns off parallel test
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Moq;
using Ninject;
using valreza.AF.Presentation.Forms;
using valreza.Learning.Core.IServices.Licensing;
using valreza.Learning.Domain.Entities.Licensing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace valreza.Licensing.Presentation.Tests
{
    public class LicensingScreenTests
    {
        /// <summary>Once a form of type T is open, the action runs on it.</summary>
        private static void WhenShown<T>(Action<T> action) where T : Form
        {
            // Forms that are already open are remembered, so only a form opened after this call
            // can be chosen.
            var before = Application.OpenForms.OfType<T>().ToList();
            // A Windows Forms timer ticks on the UI thread's message loop, and that loop keeps
            // running while a modal dialog is shown, so the action can reach the dialog.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                var form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && !before.Contains(f));
                if (form == null) return;
                // The timer is stopped and disposed before the action runs, so the action runs
                // only once even if it opens further message loops.
                timer.Stop();
                timer.Dispose();
                action(form);
            };
            timer.Start();
        }

        /// <summary>
        /// Controls.Find searches all nested controls, and Single throws unless exactly one control
        /// has that name.
        /// </summary>
        private static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true).Single();

        /// <summary>
        /// Yields every nested control depth first, each parent before its children.
        /// </summary>
        private static IEnumerable<Control> All(Control parent) => parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        private static Mock<IDbIdentityService> BindIdentityService()
        {
            var identity = new Mock<IDbIdentityService>();
            // Only this one address counts as an IP; any other input gets the mock's default of
            // false.
            identity.Setup(s => s.IsIPAdress("192.168.10.20")).Returns(true);
            // This stored database id list is what the move form shows in its list box.
            identity.Setup(s => s.GetDataBaseID()).Returns(new List<string> { "192.168.10.5" });
            // Rebind replaces whatever an earlier test bound, so each test sees its own mock.
            IoC_Kernel.Kernel.Instance.Rebind<IDbIdentityService>().ToConstant(identity.Object);
            return identity;
        }

        [Fact]
        public void MovingTheIpAsksForAnActivationKeyWhichTheLicenceServerRefuses()
        {
            var identity = BindIdentityService();
            string refusal = null;
            bool keyHandedOver = false;
            // Registered before the click, because the click blocks until this dialog closes.
            WhenShown<LicenseActivationFrm>(form =>
            {
                form.KeyObject += (s, e) => keyHandedOver = true;
                var buttons = All(form).OfType<Button>().ToList();
                All(form).OfType<TextBox>().Single().Text = "AB12-CD34";
                buttons.Single(b => b.Text == "Activate").PerformClick();
                // After Activate, the dialog's only label holds the refusal text.
                refusal = All(form).OfType<Label>().Single().Text;
                // Closing the dialog lets the click in the test body return.
                buttons.Single(b => b.Text == "Close").PerformClick();
            });

            using (var form = new frmMoveIp())
            {
                form.Show();
                Find<TextBox>(form, "txtIP").Text = "192.168.10.20";
                // The address passes the IP check, so this click opens the activation dialog.
                Find<Button>(form, "enterKeyAndMoveDatabaseButton").PerformClick();

                Assert.Equal("The license server refused the activation of key 'AB12-CD34'.", refusal);
                // A refused key is never handed over, so the stored database ids are neither
                // deleted nor replaced and the list still shows the old entry.
                Assert.False(keyHandedOver);
                identity.Verify(s => s.DeleteDataBaseID(), Times.Never);
                identity.Verify(s => s.InsertDataBaseID(It.IsAny<List<string>>()), Times.Never);
                Assert.Equal(new object[] { "192.168.10.5" }, Find<ListBox>(form, "lstIps").Items.Cast<object>());
            }
        }

        [Fact]
        public void AnAddressThatIsNoIpIsRefusedBeforeAnyKeyIsAskedFor()
        {
            var identity = BindIdentityService();
            string message = null;
            // A message box is expected here instead of the activation dialog.
            WhenShown<frmMessageBox>(box =>
            {
                message = Find<Label>(box, "messageLabel").Text;
                box.Close();
            });

            using (var form = new frmMoveIp())
            {
                form.Show();
                Find<TextBox>(form, "txtIP").Text = "server-neu";
                Find<Button>(form, "enterKeyAndMoveDatabaseButton").PerformClick();
            }

            Assert.Equal("Bitte geben Sie eine gültige IP-Adresse ein.", message);
            // The address check fails before any activation dialog opens.
            Assert.Empty(Application.OpenForms.OfType<LicenseActivationFrm>());
            identity.Verify(s => s.InsertDataBaseID(It.IsAny<List<string>>()), Times.Never);
        }

        [Fact]
        public void TheAdminLicensingTabListsTheStoredFeaturesReadOnly()
        {
            var licensing = new Mock<ILicensingService>();
            licensing.Setup(s => s.GetAllFeatureData()).Returns(new List<FeatureData>
            {
                new FeatureData(new DateTime(2026, 1, 1), new DateTime(2027, 3, 31), "Vollversion", true, Guid.NewGuid(), "KEY")
            });
            IoC_Kernel.Kernel.Instance.Rebind<ILicensingService>().ToConstant(licensing.Object);

            // As the admin panel adds it to its licensing tab.
            var control = new LicensingControl();
            control.Readonly = true;
            // Initialize fills the list from the licensing service bound above.
            control.Initialize();

            // Each entry is the feature name followed by its end date in two-digit day.month.year
            // form.
            Assert.Equal(new[] { "Vollversion (31.03.27)" }, Find<ListBox>(control, "lstFeatures").Items.Cast<object>().Select(i => i.ToString()));
            // Read-only mode hides the button that moves the IP.
            Assert.False(Find<Button>(control, "btnMoveIp").Visible);
        }

        [Fact]
        public void TheTestFeatureDialogReturnsTheTickedFeaturesUnderTheLicenceNames()
        {
            using (var form = new frmTestFeatures())
            {
                form.Show();
                Find<DevExpress.XtraEditors.CheckEdit>(form, "Demo").Checked = true;
                Find<DevExpress.XtraEditors.CheckEdit>(form, "DevideDocumentCountBy10").Checked = true;
                Find<DateTimePicker>(form, "dateTimePicker1").Value = new DateTime(2027, 6, 30);
                // Clicking OK sets the dialog result and builds TestFeatures from the ticked
                // boxes.
                Find<DevExpress.XtraEditors.SimpleButton>(form, "btnOK").PerformClick();

                Assert.Equal(DialogResult.OK, form.DialogResult);
                // The keys are licence names rather than control names, so the
                // DevideDocumentCountBy10 box appears as Mandanten-Version, while Demo keeps its
                // name.
                Assert.Equal(new[] { "Demo", "Mandanten-Version" }, form.TestFeatures.Keys.OrderBy(k => k));
                Assert.True(form.TestFeatures.Values.All(f => f.IsActive));
                // Only the date part is compared, so any time of day on the expiration is ignored.
                Assert.Equal(new DateTime(2027, 6, 30), form.ExpirationDate.Date);
            }
        }
    }
}
