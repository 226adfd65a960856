/*
 * UI tests for the sync launcher window. They show MainForm, find its controls by name, change
 * them, press the connection control's button, and then check the command line that the form
 * builds in argumentsTextBox. The first test also starts the sync console, with a loopback
 * listener standing in for SQL Server, which shows the console got as far as connecting.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using valreza.AF.Common.Security;
using Xunit;

namespace valreza.MasterDataSync.WinFormLauncher.Tests
{
    public class LauncherTests
    {
        [Fact]
        public void StartRunsTheSyncConsoleWithTheChosenDataUpToTheSqlServer()
        {
            // No SQL Server here: the test listens in its place.
            var server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            using (var form = new MainForm())
            {
                form.Show();
                var dataToSync = (CheckedListBox)form.Controls.Find("dataToSyncCheckedListBox", true).Single();
                // The first two items are checked; the arguments list them, comma-separated, in
                // item order.
                dataToSync.SetItemChecked(0, true);
                dataToSync.SetItemChecked(1, true);
                form.Controls.Find("clientNumbersToSyncTextBox", true).Single().Text = "100;200";
                ((CheckBox)form.Controls.Find("chkOnlyCreateSenderGroups", true).Single()).Checked = true;

                // The connection comes from the configuration; on "Erweitert" the user sets another server.
                var connection = (valreza.Data.Controls.DBConnectionControl)form.Controls.Find("dbConnectionControl", true).Single();
                ((TabControl)connection.Parent.Parent).SelectedTab = (TabPage)connection.Parent;
                // The user comes from the configuration before anything is changed.
                Assert.Equal("sync", connection.User);
                // The "host,port" form points the connection at the listener.
                connection.Server = "127.0.0.1," + ((IPEndPoint)server.LocalEndpoint).Port;
                // Once the control's only button has been pressed, the arguments text holds the
                // new connection string.
                connection.Controls.OfType<Button>().Single().PerformClick();

                var items = dataToSync.Items.Cast<object>().Select(x => x.ToString()).ToArray();
                var arguments = form.Controls.Find("argumentsTextBox", true).Single().Text;
                // Expected prefix, built from the checked items, the client numbers and the flags,
                // up to the opening quote of /DB.
                var start = $"/DataToSync=\"{items[0]}, {items[1]}\" /ClientNumbersToSync=\"100;200\" /DoNotCloseOnFinish /OnlyCreateSenderGroups /DB=\"";
                Assert.StartsWith(start, arguments);
                // Everything after the prefix, up to the closing quote, is parsed as a connection
                // string.
                var db = new SqlConnectionStringBuilder(arguments.Substring(start.Length).TrimEnd('"'));
                Assert.Equal("Learning", db.InitialCatalog);
                // The password on the command line is encrypted, and SqlEncryption turns it back
                // into the configured value.
                Assert.NotEqual("geheim", db.Password);
                Assert.Equal("geheim", new SqlEncryption().DecryptPasswordForSql(db.Password));

                // The launcher finds 111's console in the current directory: here, as at a user's, its own folder.
                // Without it the window's error box would wait for a click.
                Assert.True(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "valreza.MasterDataSyncConsole.exe")));
                // The current directory is changed only for the click and restored in finally.
                var oldDirectory = Environment.CurrentDirectory;
                Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
                try
                {
                    ((Button)form.Controls.Find("btnStart", true).Single()).PerformClick();
                }
                finally
                {
                    Environment.CurrentDirectory = oldDirectory;
                }

                // Waits at most one minute for the console to connect.
                var console = server.AcceptTcpClientAsync();
                Assert.True(console.Wait(TimeSpan.FromMinutes(1)));
                using (var client = console.Result)
                {
                    Assert.Equal(0x12, client.GetStream().ReadByte()); // the SQL client's pre-login packet
                }
            }
            // Stops the listener after the form is disposed.
            server.Stop();
        }

        [Fact]
        public void WindowsLoginGoesOnTheCommandLineWithoutUserAndPassword()
        {
            using (var form = new MainForm())
            {
                form.Show();
                var connection = (valreza.Data.Controls.DBConnectionControl)form.Controls.Find("dbConnectionControl", true).Single();
                ((TabControl)connection.Parent.Parent).SelectedTab = (TabPage)connection.Parent;
                // With integrated security, the connection string carries no User ID or Password.
                connection.IntegratedSecurity = true;
                connection.Controls.OfType<Button>().Single().PerformClick();

                // The server is the configured one, because this test does not change it.
                Assert.EndsWith("/DB=\"Data Source=127.0.0.1,1;Initial Catalog=Learning;Persist Security Info=True;Integrated Security=true;\"",
                    form.Controls.Find("argumentsTextBox", true).Single().Text);
            }
        }
    }
}
