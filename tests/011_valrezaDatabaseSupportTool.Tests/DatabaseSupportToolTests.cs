/*
 * Drives the support tool's main form to restore a backup into an SQL Server that does not answer,
 * then checks the database name derived from the file and the error that is shown. The backup is
 * an empty file. The expected name is its file name up to the trailing backup suffix. A timer
 * closes the message box opened by the failed restore and keeps its text for the assertion.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using valreza.AF.Presentation.SplashScreen;
using Xunit;

namespace valreza.Database.SupportTool.Tests
{
    public class DatabaseSupportToolTests
    {
        [Fact]
        public void RestoreNamesTheDatabaseAfterTheBackupFileAndReachesTheSqlServer()
        {
            var bak = Path.Combine(Path.GetTempPath(), "Shop_Main_backup_01.bak");
            File.WriteAllBytes(bak, new byte[0]);
            // A port that was free a moment ago: nothing answers there.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Port 0 lets the system pick a free port, and stopping the listener leaves that port
            // closed, so a connection there is refused.
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            using (var form = new MainForm())
            {
                form.Show();
                form.Controls.Find("backupFileTextBox", true).Single().Text = bak;
                form.Controls.Find("connectionStringTextBox", true).Single().Text = $"Data Source=127.0.0.1,{port};User ID=sa;Password=x;Connect Timeout=3";

                string shownText = null;
                var timer = new Timer { Interval = 50 };
                timer.Tick += (sender, e) =>
                {
                    // The box is the first visible form other than the main form and the progress
                    // window.
                    var box = Application.OpenForms.OfType<Form>().FirstOrDefault(f => f.Visible && !(f is MainForm) && !(f is frmProgressCaptureThis));
                    if (box == null) return;
                    timer.Stop();
                    // The message box keeps its text in a private field, which is read by
                    // reflection before the box is closed.
                    shownText = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                    box.Close();
                };
                timer.Start();
                ((Button)form.Controls.Find("restoreBackupButton", true).Single()).PerformClick();
                timer.Dispose();

                Assert.Equal("Shop_Main", typeof(MainForm).GetMethod("GetDatabaseName", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, null));
                Assert.Contains("SqlException", shownText);
            }
        }
    }
}
