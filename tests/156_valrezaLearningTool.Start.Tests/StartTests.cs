/*
 * Starts the learning tool in three ways: the login splash in-process against a SQL Server port
 * that refuses connections, the executable under mono with the version switch, and the main
 * control after a login placed directly in the WorkingObject session. Message boxes are answered
 * by a Windows Forms timer whose ticks run only while PumpUntil processes messages. Each wait ends
 * when its condition holds or after 30 seconds. The tests share the WorkingObject singleton and
 * the kernel's service bindings, so each one sets the bindings it needs.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Tools;
using valreza.LearningTool.LoginAndProfile;
using valreza.LearningTool.UI;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.DocumentMonitor;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Training;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Suppliers;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.AF.Common.IoC_Kernel;
using valreza.Translation.Service;
using Ninject;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace valreza.LearningTool.Tests
{
    /// <summary>The start of the program: its switches and the login splash up to the database (SQL Server is not on this machine).</summary>
    public class StartTests
    {
        // Nothing listens on port 1 of this machine.
        private const string ClosedPort = "Data Source=127.0.0.1,1;Initial Catalog=Learning;User ID=sa;Password=geheim;Connect Timeout=2";

        /// <summary>
        /// Application.DoEvents processes queued window messages, which lets timers tick and forms
        /// load on this thread; a timeout does not fail by itself, only the assert that follows
        /// does.
        /// </summary>
        private static void PumpUntil(Func<bool> done)
        {
            var end = DateTime.Now.AddSeconds(30);
            while (!done() && DateTime.Now < end) { Application.DoEvents(); Thread.Sleep(20); }
        }

        // Confirms the program's message boxes and keeps their texts.
        private static Timer Confirm(List<string> shown)
        {
            var answered = new HashSet<Form>();
            var timer = new Timer { Interval = 50 };
            // HashSet.Add returns false for a box already seen, so each box is answered once even
            // if it stays visible into the next tick; ToList takes a copy because pressing the
            // button can change Application.OpenForms while it is being walked.
            timer.Tick += (sender, e) =>
            {
                foreach (var box in Application.OpenForms.OfType<frmMessageBox>().Where(f => f.Visible && answered.Add(f)).ToList())
                {
                    shown.Add(Ui.Find<Label>(box, "messageLabel").Text);
                    Ui.Find<SimpleButton>(box, "button1").PerformClick();
                }
            };
            timer.Start();
            return timer;
        }

        [Fact]
        public void LoginWithAConnectionStringToAClosedPortEndsInTheProgramsOwnConnectionMessage()
        {
            string driverMessage = null;
            // Opening the same connection directly yields the driver's own error text, which the
            // splash must show unaltered.
            try { new SqlConnection(ClosedPort).Open(); }
            catch (SqlException ex) { driverMessage = ex.Message; }
            Assert.NotNull(driverMessage);

            // The program's own translation service (other tests bind a stand-in): it reads the database too.
            Kernel.Instance.Rebind<ITranslationService>().To<TranslationService>().InSingletonScope();

            var shown = new List<string>();
            using (var timer = Confirm(shown))
            using (var splash = new frmLoginSplash(new LearningArgumentParser(new[] { "/LearningDB=" + ClosedPort })))
            {
                // Load connects to the database of the argument; its SQL error is the splash's own message.
                splash.Show();
                PumpUntil(() => shown.Count >= 1);
                // Compared exactly, so the splash must show the driver's message with nothing
                // added.
                Assert.Equal(driverMessage, shown[0]);

                // The login then stops at the connection, with the password hidden.
                Ui.Find<Control>(splash, "txtUsername").Text = "admin";
                try { Ui.Find<SimpleButton>(splash, "btnLogin").PerformClick(); }
                catch (Exception ex)
                {
                    // In the running program the message loop hands this to Program.OnApplicationThreadException.
                    typeof(frmLearning).Assembly.GetType("valreza.LearningTool.Program").GetMethod("OnApplicationThreadException")
                        .Invoke(null, new object[] { splash, new ThreadExceptionEventArgs(ex) });
                }
                // The second box comes from the handler that received the exception from the
                // login.
                PumpUntil(() => shown.Count >= 2);
                // The expected text runs up to the password, which appears as an asterisk, and the
                // literal password from ClosedPort must not occur anywhere in the message.
                Assert.StartsWith("System.OperationCanceledException: Cann't open connection to:Data Source=127.0.0.1,1;Initial Catalog=Learning;User ID=sa;Password=*", shown[1]);
                Assert.DoesNotContain("geheim", shown[1]);
                // The failed connection leaves the session without a login.
                Assert.Null(WorkingObject.Instance.Login);
                splash.Close();
            }
        }

        [Fact]
        public void VersionSwitchPrintsTheFileVersionAndEndsBeforeAnyWindow()
        {
            // Started as the users start it; no display is needed because it ends before the first window.
            var start = new System.Diagnostics.ProcessStartInfo("mono", "\"" + System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "valreza.LearningTool.UI.exe") + "\" /VERSION")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = System.Text.Encoding.UTF8
            };
            // Without DISPLAY no window can open under mono, so a clean exit shows that the
            // program ended before creating one.
            start.EnvironmentVariables.Remove("DISPLAY");
            using (var process = System.Diagnostics.Process.Start(start))
            {
                // Both streams are read to their end before waiting, and the 60-second limit also
                // covers the start of mono.
                var output = process.StandardOutput.ReadToEnd();
                var errors = process.StandardError.ReadToEnd();
                Assert.True(process.WaitForExit(60000));
                // On a non-zero exit code the error output becomes the failure message.
                Assert.True(process.ExitCode == 0, errors);
                // The output is trimmed and a leading byte order mark removed before it is
                // compared with the file version in its default format.
                Assert.Equal(VersionHelper.GetAssemblyFileVersion().ToStringByDefaultFormat(), output.Trim().TrimStart('\uFEFF'));
            }
        }

        [Fact]
        public void AfterLoginTheMainWindowShowsTheTrainingListAndOnlyTheAreasTheUserMayUse()
        {
            // Translate answers with its last string argument, so texts appear untranslated.
            Fake<ITranslationService>.Bind((m, a) => m == "Translate" ? a.OfType<string>().LastOrDefault() : null);
            // Exactly one supplier entry, whose client 1 and profile 7 match the session set
            // below.
            Fake<ISupplierStatisticService>.Bind((m, a) => m == "GetVisibleSuppliersWithoutQs"
                ? new List<StatisticMonitorResult> { new StatisticMonitorResult(AddressType.Inbasket) { Number = "4711", Name = "Müller GmbH", FileCountNotExported = 3, ClientId = 1, ProfileId = 7 } }
                : null);
            Fake<ITrainingUserSettingsService>.Bind((m, a) => m == "Load" ? new TrainingUserSettings() : null);
            var session = WorkingObject.Instance;
            session.ChosenProfile = new Profile { Id = 7, Name = "Eingangsrechnungen" };
            // The user holds only the Learn permission and no admin permission.
            session.Login = new Login(new User { Name = "anna", Permissions = new List<Permissions> { Permissions.Learn } });
            session.SelectedClientIds = new List<int> { 1 };

            using (var form = new Form())
            using (var main = new MainLearningControl { Dock = DockStyle.Fill })
            {
                form.Controls.Add(main);
                form.Show();
                main.Login();
                try
                {
                    Assert.Same(main, session.LearningForm);
                    Assert.Equal(LearningToolAction.Start, session.LearningToolAction);
                    var list = main.Controls.Find("content", true).Single().Controls.OfType<TrainingListControl>().Single();
                    // The entries appear only while messages are processed, so the test pumps
                    // until the single entry is there.
                    PumpUntil(() => Ui.Find<Panel>(list, "pElements").Controls.Count == 1);
                    Assert.Equal("4711", Ui.Find<Panel>(list, "pElements").Controls.OfType<TrainingListEntryControl>().Single().StatisticMonitorResult.Number);

                    // A user without admin rights gets no admin and no workflow admin area; the viewer window of the documents is there.
                    Assert.False(Ui.Find<Button>(main, "btnAdminSettings").Visible);
                    Assert.False(Ui.Find<Button>(main, "btnAdminWorkflow").Visible);
                    Assert.True(Ui.Find<Button>(main, "btnStart").Visible);
                    Assert.NotNull(main.Viewer);
                    Assert.Same(main.Viewer.ViewerControl, session.ViewerControl);
                }
                finally
                {
                    // Runs even when an assert fails: it logs out, disposes the controls running
                    // in the background and clears the shared session, so the other tests start
                    // without this login.
                    main.Logout();
                    main.DisposeBackgroundControls();
                    WorkingObject.ClearInstance();
                }
            }
        }
    }
}
