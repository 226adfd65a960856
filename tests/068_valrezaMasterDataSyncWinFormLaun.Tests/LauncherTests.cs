using System;
using System.CodeDom.Compiler;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.CSharp;
using valreza.AF.Common.Security;
using valreza.Data;
using Xunit;
using Kernel = valreza.AF.Common.IoC_Kernel.Kernel;

namespace valreza.MasterDataSync.WinFormLauncher.Tests
{
    public class LauncherTests
    {
        [Fact]
        public void StartRunsTheSyncConsoleWithTheChosenDataAndTheEncryptedPassword()
        {
            // 111's console is not in the build: in its place a program that writes down its arguments.
            var dir = Path.Combine(Path.GetTempPath(), "launcher068-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var compiled = new CSharpCodeProvider().CompileAssemblyFromSource(
                new CompilerParameters { GenerateExecutable = true, OutputAssembly = Path.Combine(dir, "valreza.MasterDataSyncConsole.exe") },
                "class P { static void Main(string[] a) { System.IO.File.WriteAllLines(\"args.txt\", a); } }");
            Assert.Empty(compiled.Errors);
            // 028's RepositoryModule binds the factory; 028 is not in the build.
            Kernel.Instance.Rebind<IDBConnectionFactory>().To<DBConnectionFactory>().InSingletonScope();

            using (var form = new MainForm())
            {
                form.Show();
                var dataToSync = (CheckedListBox)form.Controls.Find("dataToSyncCheckedListBox", true).Single();
                dataToSync.SetItemChecked(0, true);
                dataToSync.SetItemChecked(1, true);
                form.Controls.Find("clientNumbersToSyncTextBox", true).Single().Text = "100;200";
                ((CheckBox)form.Controls.Find("chkOnlyCreateSenderGroups", true).Single()).Checked = true;

                // The connection comes from the configuration; on "Erweitert" the user sets another server.
                var connection = (valreza.Data.Controls.DBConnectionControl)form.Controls.Find("dbConnectionControl", true).Single();
                ((TabControl)connection.Parent.Parent).SelectedTab = (TabPage)connection.Parent;
                Assert.Equal("sync", connection.User);
                connection.Server = "127.0.0.1,2";
                connection.Controls.OfType<Button>().Single().PerformClick();

                // The launcher finds the console in the current directory.
                var oldDirectory = Environment.CurrentDirectory;
                Environment.CurrentDirectory = dir;
                try
                {
                    ((Button)form.Controls.Find("btnStart", true).Single()).PerformClick();
                }
                finally
                {
                    Environment.CurrentDirectory = oldDirectory;
                }

                var argsFile = Path.Combine(dir, "args.txt");
                for (int i = 0; i < 200 && !File.Exists(argsFile); i++) Thread.Sleep(100);
                Thread.Sleep(200);
                var args = File.ReadAllLines(argsFile);
                var items = dataToSync.Items.Cast<object>().Select(x => x.ToString()).ToArray();
                Assert.Equal(new[] { "/DataToSync=" + items[0] + ", " + items[1], "/ClientNumbersToSync=100;200", "/DoNotCloseOnFinish", "/OnlyCreateSenderGroups" }, args.Take(4));
                Assert.Equal(5, args.Length);
                Assert.StartsWith("/DB=", args[4]);
                // The window shows the command line that it started.
                Assert.Equal($"/DataToSync=\"{items[0]}, {items[1]}\" /ClientNumbersToSync=\"100;200\" /DoNotCloseOnFinish /OnlyCreateSenderGroups /DB=\"{args[4].Substring(4)}\"",
                    form.Controls.Find("argumentsTextBox", true).Single().Text);

                var db = new SqlConnectionStringBuilder(args[4].Substring(4));
                Assert.Equal("127.0.0.1,2", db.DataSource);
                Assert.Equal("Learning", db.InitialCatalog);
                Assert.NotEqual("geheim", db.Password);
                Assert.Equal("geheim", new SqlEncryption().DecryptPasswordForSql(db.Password));
            }
            Directory.Delete(dir, true);
        }

        [Fact]
        public void WindowsLoginGoesOnTheCommandLineWithoutUserAndPassword()
        {
            Kernel.Instance.Rebind<IDBConnectionFactory>().To<DBConnectionFactory>().InSingletonScope();
            using (var form = new MainForm())
            {
                form.Show();
                var connection = (valreza.Data.Controls.DBConnectionControl)form.Controls.Find("dbConnectionControl", true).Single();
                ((TabControl)connection.Parent.Parent).SelectedTab = (TabPage)connection.Parent;
                connection.IntegratedSecurity = true;
                connection.Controls.OfType<Button>().Single().PerformClick();

                Assert.EndsWith("/DB=\"Data Source=127.0.0.1,1;Initial Catalog=Learning;Persist Security Info=True;Integrated Security=true;\"",
                    form.Controls.Find("argumentsTextBox", true).Single().Text);
            }
        }
    }
}
