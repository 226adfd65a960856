/*
 * A Windows Forms window that restores a SQL Server backup file into a database. On load, it fills
 * the backup path and connection string from the command line, then from machine-specific or fixed
 * defaults. The restore button derives the database name from the backup file name and runs the
 * restore behind a progress splash. Every error ends up in a message box showing the full
 * exception text.
 */
using System;
using System.IO;
using System.Windows.Forms;
using valreza.AF.Common.Extensions;
using valreza.AF.Presentation.SplashScreen;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Tools;

namespace valreza.Database.SupportTool
{
    public partial class MainForm : Form
    {
        public MainForm()
        {
            InitializeComponent();
            this.TopMost = true;
        }

        private void restoreBackupButton_Click(object sender, EventArgs e)
        {
            try
            {
                // The connection string is read at click time, so edits made in the text box after
                // loading take effect.
                var sqlServerTools = new SQLServerTools(connectionStringTextBox.Text);

                // The name is computed before the splash opens, so a bad path fails without
                // showing progress.
                var databaseName = this.GetDatabaseName();
                try
                {
                    frmProgressCaptureThis.ShowSplashScreen();
                    frmProgressCaptureThis.SetStatus("", 0, true);

                    sqlServerTools.RestoreBackup(backupFileTextBox.Text, databaseName);
                }
                finally
                {
                    frmProgressCaptureThis.CloseForm();
                }

                // Reached only when RestoreBackup returned without throwing.
                MessageBox.Show(backupFileTextBox.Text + " wurde als " + databaseName + " wiederhergestellt!");
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
        }

        /// <summary>
        /// Keeps the file name up to its second underscore, e.g. "Alpha_Beta_backup_7.bak" gives
        /// "Alpha_Beta". With fewer than two underscores the whole name without extension is
        /// returned, e.g. "Alpha_Beta".
        /// </summary>
        private string GetDatabaseName()
        {
            var filename = Path.GetFileNameWithoutExtension(backupFileTextBox.Text);

            var index = filename.IndexOf('_');
            if (index >= 0)
            {
                index = filename.IndexOf('_', index + 1);
                if (index >= 0)
                {
                    filename = filename.Substring(0, index);
                }
            }

            return filename;
        }

        private void HandleException(Exception exception)
        {
            MessageBox.Show(exception.ToString());
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            try
            {
                // The first element is the program's own path. It ends in ".exe", so only later
                // arguments can match ".bak".
                var args = Environment.GetCommandLineArgs();
                // If the backup setup throws, the connection setup is skipped and the exception is
                // shown.
                this.SetUpSqlBackupFile(args);
                this.SetUpDataBaseConnection(args);
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
        }

        private void SetUpSqlBackupFile(String[] args)
        {
            // The loop does not stop at a match, so the last ".bak" argument wins. The match is
            // case-sensitive, so ".BAK" is ignored.
            foreach (var arg in args)
            {
                if (arg.EndsWith(".bak"))
                {
                    backupFileTextBox.Text = arg;
                }
            }

            if(String.IsNullOrWhiteSpace(backupFileTextBox.Text))
            {
                if (Environment.MachineName.ToUpper() == "WKSDEV02")
                {
                    backupFileTextBox.Text = @"D:\_Kundendaten\Beispielkunde\DB&ST\CaptureThis_Beispielkunde_backup_2020_05_11_010003_7683719.bak";
                }
            }

            // Any path that does not exist, including an empty one, is replaced by the fixed
            // default. That default is used even if it is missing too.
            if (!System.IO.File.Exists(backupFileTextBox.Text))
            {
                backupFileTextBox.Text = @"C:\VALREZA\DB&ST\CaptureThis_SqlServerBackupFile.bak";
            }
        }

        private void SetUpDataBaseConnection(String[] args)
        {
            connectionStringTextBox.Text = args.GetValueForArgument("/DB");

            if (String.IsNullOrWhiteSpace(connectionStringTextBox.Text))
            {
                if (Environment.MachineName.ToUpper() == "WKSDEV02")
                {
                    connectionStringTextBox.Text = "Data Source=(local)\\MSSQL2019;Persist Security Info=True;User Id=sqluser; Password=<password>";
                }
            }

            // This is checked again so the shared default also covers the other machines when no
            // "/DB" value was given.
            if (String.IsNullOrWhiteSpace(connectionStringTextBox.Text))
            {
                connectionStringTextBox.Text = DataBases.GetConnectionString();
            }
        }

        private void selectBackupFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();

            // An existing path opens the dialog in that file's folder; otherwise it opens on the
            // desktop or a machine-specific folder.
            if (File.Exists(backupFileTextBox.Text))
            {
                openFileDialog.InitialDirectory = Path.GetDirectoryName(backupFileTextBox.Text);
                openFileDialog.FileName = backupFileTextBox.Text;
            }
            else
            {
                openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

                if (Environment.MachineName.ToUpper() == "WKSDEV02")
                {
                    openFileDialog.InitialDirectory = @"D:\_Kundendaten";
                }
            }

            openFileDialog.Filter = "SQL-Backup(*.bak)|*.bak|All Files (*.*)|*.*";
            openFileDialog.FilterIndex = 0;
            // Restores the process's current directory once the dialog closes.
            openFileDialog.RestoreDirectory = true;

            // Cancelling leaves the current path unchanged.
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                backupFileTextBox.Text = openFileDialog.FileName;
            }
        }
    }
}
