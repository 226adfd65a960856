/*
 * Lets the user edit a SQL Server connection string in a dialog, with a SqlConnectionStringBuilder
 * holding the value being edited. Initialize parses the given string into the builder, starts a
 * background search for servers, translates the captions and copies the builder's values into the
 * controls. After that, each control's change handler writes straight back into the builder, and
 * ConnectionString reads the result. The _isInitalizing flag makes those write-backs do nothing
 * while the controls are being filled. Accept and Cancel cancel the shared token, which stops a
 * server list that arrives later from being applied.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Presentation.Forms;
using valreza.Translation;
using valreza.Translation.Service;
using DevExpress.XtraEditors;
using Ninject;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data.Sql;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Threading.Tasks;
using System.Threading;
using System.Data;

namespace valreza.Learning.WinForms.Sql {
    public partial class FrmSqlConnectionStringEdit : Form {
        /// <summary>
        /// Holds the connection string for the whole dialog; the options dialog, the connection
        /// test and the database list all work from this one instance.
        /// </summary>
        private SqlConnectionStringBuilder _connectionStringBuilder = new SqlConnectionStringBuilder();
        /// <summary>
        /// While true, every Set* method returns at once, so filling the controls does not write
        /// their values back into the builder.
        /// </summary>
        private bool _isInitalizing = false;
        private ITranslationService _translationService = Kernel.Instance.Get<ITranslationService>();
        /// <summary>
        /// Created once per form, so after Accept or Cancel has cancelled it, any lookup started
        /// later with it would also be cancelled.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        public FrmSqlConnectionStringEdit() {
            this.InitializeComponent();
            this.Initialize(string.Empty);
        }
        public FrmSqlConnectionStringEdit(string sqlConnectionString) {
            this.InitializeComponent();
            this.Initialize(sqlConnectionString);
        }
        /// <summary>
        /// Read by the caller after the dialog closes; it reflects every edit made, including those
        /// made before Cancel.
        /// </summary>
        public string ConnectionString { get => this._connectionStringBuilder.ConnectionString; }
        /// <summary>
        /// The order matters: the builder must be filled before SetControlData copies it, and
        /// Translate adds the placeholder entry that the server lookup later replaces. The finally
        /// block clears the flag even if a step throws.
        /// </summary>
        private void Initialize(string sqlConnectionString) {
            try {
                this._isInitalizing = true;
                this.SetConnectionString(sqlConnectionString);
                this.LookupSqlServer();
                this.Translate();
                this.SetControlData();
                // Called directly because SetControlData's Checked changes are ignored by
                // SetIntegratedSecurity during setup, and the user name and password boxes still
                // need to be enabled or disabled.
                this.RdAuthtype_CheckedChange(this, new EventArgs());
                this.btnCancel.Focus();
            } finally {
                this._isInitalizing = false;
            }
        }
        /// <summary>
        /// Splits the string on ';' and then each part on '='. Only parts with exactly one '=' are
        /// applied, so "Password=a=b" and an empty trailing part are skipped without any message.
        /// An empty input yields one empty part and no error. The key is trimmed but the value is
        /// not.
        /// </summary>
        private void SetConnectionString(string sqlConnectionString) {
            var builder = new StringBuilder();
            var s = sqlConnectionString.Split(';');
            foreach(var p in s) {
                var a = p.Split('=');
                if (a.Length != 2) { continue; }
                try {
                    this._connectionStringBuilder[a[0].Trim()] = a[1];
                } catch(ArgumentException ex) {
                    var message = this._translationService.Translate(TranslationKeys.Parameter_p0_wird_nicht_unterstuetzt);
                    builder.AppendFormat(message, a[0]);
                    builder.AppendLine();
                }catch(FormatException ex) {
                    var message = this._translationService.Translate(TranslationKeys.Der_Wert_p0_ist_fuer_den_Parameter_p1_ungueltig);
                    builder.AppendFormat(message, a[1], a[0]);
                    builder.AppendLine();
                }
            }
            // All problems are shown together in one box after parsing, not one box per bad part.
            if (builder.Length > 0) {
                var c = this._translationService.Translate(TranslationKeys.Verbindungszeichenfolge_enthaelt_p0_Fehler);
                var message = string.Format(c, builder, Environment.NewLine);
                var caption = this._translationService.Translate(TranslationKeys.Information);
                MessageBoxAdapter.Show(
                    message,
                    caption,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk,
                    MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.DefaultDesktopOnly);
            }
        }
        private void SetControlData() {
            this.cboDataSource.Text = this._connectionStringBuilder.DataSource;
            this.cboInitialCatalog.Text = this._connectionStringBuilder.InitialCatalog;
            this.txtUserId.Text = this._connectionStringBuilder.UserID;
            this.txtPassword.Text = this._connectionStringBuilder.Password;
            // Exactly one radio button ends up checked, and it matches the parsed Integrated
            // Security value.
            if (this._connectionStringBuilder.IntegratedSecurity) {
                this.rdWindowsUser.Checked = true;
            } else
                this.rdSqlUser.Checked = true;
        }
        private void Translate() {
            this.Text = this._translationService.Translate(TranslationKeys.VerbindungszeichenfolgeSqlBearbeiten);
            this.lblAuthentificationType.Text = this._translationService.Translate(TranslationKeys.Anmeldeart) + ":";
            this.lblUserName.Text = this._translationService.Translate(TranslationKeys.Benutzername);
            this.lblPassword.Text = this._translationService.Translate(TranslationKeys.Passwort) + ":"; 
            this.lblDatabase.Text = this._translationService.Translate(TranslationKeys.Datenbank) + ":";
            // This replaces the designer captions, which are set the other way round on these two
            // buttons.
            this.rdSqlUser.Text = "SQL " + this._translationService.Translate(TranslationKeys.Benutzer);
            this.rdWindowsUser.Text = "Windows " + this._translationService.Translate(TranslationKeys.Benutzer);
            this.btnAccept.Text = this._translationService.Translate(TranslationKeys.Übernehmen);
            this.btnCancel.Text = this._translationService.Translate(TranslationKeys.Abbrechen);
            this.btnOptions.Text = this._translationService.Translate(TranslationKeys.Optionen) + " ...";
            // A "please wait" placeholder that the server lookup clears when it finishes; if the
            // lookup fails or is cancelled, the placeholder stays.
            this.cboDataSource.Items.Add(this._translationService.Translate(TranslationKeys.Bitte_warten_Sie_einen_Moment));
        }
        private void btnCancel_Click(object sender, EventArgs e) {
            // Cancelling stops a pending server-list continuation from touching the combo box
            // after the form has closed.
            this._cancellationTokenSource.Cancel();
            this.DialogResult = DialogResult.Cancel;
        }

        private void btnAccept_Click(object sender, EventArgs e) {
            this._cancellationTokenSource.Cancel();
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Enumerating network servers can be slow, so it runs on a worker task. The continuation
        /// runs on the UI thread through the captured synchronization context, so only it touches
        /// cboDataSource.
        /// </summary>
        private void LookupSqlServer() {
            var serverList = new List<object>();
            var cancellationToken = this._cancellationTokenSource.Token;
            var taskFactory = new TaskFactory(cancellationToken);
            try {
                taskFactory.StartNew(() => {
                    SqlDataSourceEnumerator instance = SqlDataSourceEnumerator.Instance;
                    DataTable dataSources = instance.GetDataSources();
                    if (cancellationToken.IsCancellationRequested) {
                        cancellationToken.ThrowIfCancellationRequested();
                    }

                    for (int i = 0; i < dataSources.Rows.Count; i++) {
                        // A named instance gives "server\instance", for example ServerName HOST
                        // and InstanceName SQLEXPRESS become "HOST\SQLEXPRESS"; a default instance
                        // has a non-string InstanceName and gives only the server name.
                        if (dataSources.Rows[i]["InstanceName"] is string) {
                            serverList.Add(dataSources.Rows[i]["ServerName"]?.ToString() + "\\" + dataSources.Rows[i]["InstanceName"]?.ToString());
                        } else {
                            serverList.Add(dataSources.Rows[i]["ServerName"].ToString());
                        }
                    }
                }, cancellationToken).ContinueWith((task) => {
                    if (cancellationToken.IsCancellationRequested)
                        cancellationToken.ThrowIfCancellationRequested();
                    // A faulted enumeration leaves the combo box as it is, including the
                    // placeholder.
                    if (task.Status != TaskStatus.RanToCompletion)
                        return;
                    this.cboDataSource.Items.Clear();
                    this.cboDataSource.Items.AddRange(serverList.ToArray());
                }, cancellationToken, TaskContinuationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
            } catch (OperationCanceledException) {
                Console.WriteLine("CANCELD ###########################################");
            }
        }
        /// <summary>
        /// Wired only to rdSqlUser in the designer. Both radio buttons share one panel, so checking
        /// either one flips the other, and this handler runs for both choices.
        /// </summary>
        private void RdAuthtype_CheckedChange(object sender, EventArgs e) {
            if (this.rdWindowsUser.Checked) {
                this.txtPassword.Enabled = false;
                this.txtUserId.Enabled = false;
                this.SetIntegratedSecurity(this.rdWindowsUser.Checked);
            } else {
                this.txtPassword.Enabled = true;
                this.txtUserId.Enabled = true;
                this.SetIntegratedSecurity(this.rdWindowsUser.Checked);
            }
        }
        /// <summary>
        /// Choosing Windows login removes User ID and Password from the builder but leaves the text
        /// boxes alone. Switching back to SQL login copies the boxes' contents into the builder
        /// again.
        /// </summary>
        private void SetIntegratedSecurity(bool value) {
            if (this._isInitalizing) { return; }
            this._connectionStringBuilder.IntegratedSecurity = value;
            if (value) {
                this.SetPassword(string.Empty);
                this.SetUserId(string.Empty);
            } else {
                this.SetPassword(this.txtPassword.Text);
                this.SetUserId(this.txtUserId.Text);
            }
        }
        private void SetDataSource(string value) {
            if (this._isInitalizing) { return; }
            this._connectionStringBuilder.DataSource = value;
        }
        private void SetInitialCatalog(string value) {
            if (this._isInitalizing) { return; }
            this._connectionStringBuilder.InitialCatalog = value;
        }
        /// <summary>
        /// A blank or whitespace value removes the keyword, so the connection string never carries
        /// an empty "User ID=" entry.
        /// </summary>
        private void SetUserId(string value) {
            if (this._isInitalizing) { return; }
            if (string.IsNullOrWhiteSpace(value)) {
                this._connectionStringBuilder.Remove("User ID");
            }else
                this._connectionStringBuilder.UserID = value;
        }
        /// <summary>
        /// Same rule as SetUserId: a whitespace-only password removes the keyword instead of being
        /// stored.
        /// </summary>
        private void SetPassword(string value) {
            if (this._isInitalizing) { return; }
            if (string.IsNullOrWhiteSpace(value)) {
                this._connectionStringBuilder.Remove("Password");
            } else
                this._connectionStringBuilder.Password = value;
        }
        /// <summary>
        /// The TextChanged handlers below keep the builder in step with each keystroke, except
        /// during setup, when the Set* guards ignore them.
        /// </summary>
        private void cboDataSource_TextChanged(object sender, EventArgs e) {
            this.SetDataSource(this.cboDataSource.Text);
        }
        private void cboInitialCatalog_TextChanged(object sender, EventArgs e) {
            this.SetInitialCatalog(this.cboInitialCatalog.Text);
        }
        private void txtUserId_TextChanged(object sender, EventArgs e) {
            this.SetUserId(this.txtUserId.Text);
        }
        private void txtPassword_TextChanged(object sender, EventArgs e) {
            this.SetPassword(this.txtPassword.Text);
        }
        private void btnTestConnection_Click(object sender, EventArgs e) {
            this.TestConnection();
        }
        /// <summary>
        /// Declared async void so the button click can start it without awaiting. The button panel
        /// is disabled until the attempt ends, so Accept, Cancel and Options cannot be used during
        /// the open.
        /// </summary>
        private async void TestConnection() {
            SqlConnection con = null;
            try {
                panButtons.Enabled = false;
                con = new SqlConnection(this._connectionStringBuilder.ConnectionString);
                await con.OpenAsync();
                var msg = this._translationService.Translate(TranslationKeys.Verbindungstest_erfolgreich);
                var caption = this._translationService.Translate(TranslationKeys.Test);
                MessageBoxAdapter.Show(
                    msg,
                    caption,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk,
                    MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.DefaultDesktopOnly);
            } catch (SqlException sqlEx) {
                var msg = this._translationService.Translate(TranslationKeys.Verbindungsfehler) + Environment.NewLine + Environment.NewLine + sqlEx.Message;
                var caption = this._translationService.Translate(TranslationKeys.Test);
                System.Windows.Forms.MessageBox.Show(
                    msg, 
                    caption,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation
                    );
            } catch (Exception e) {
                var msg = this._translationService.Translate(TranslationKeys.Verbindungsfehler) + Environment.NewLine + Environment.NewLine + e.Message;
                var caption = this._translationService.Translate(TranslationKeys.Test);
                System.Windows.Forms.MessageBox.Show(
                    msg, 
                    caption,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation
                    );
            } finally {
                // Runs after success or either error box, so the connection is closed and the
                // buttons come back in every case.
                if (con != null && con.State != System.Data.ConnectionState.Closed) {
                    con.Close();
                }
                panButtons.Enabled = true;
            }
        }
        /// <summary>
        /// Fills the database combo box from sys.databases, leaving out the four system databases,
        /// sorted by name. The list is cleared first, so each drop-down rebuilds it.
        /// </summary>
        private async Task LoadTables() {
            SqlConnection con = null;
            string sqlQuery = "Select name from sys.Databases WHERE name NOT IN ('master', 'tempdb', 'model', 'msdb') ORDER BY name";
            try {
                panButtons.Enabled = false;
                cboInitialCatalog.Items.Clear();
                // A copy without Initial Catalog is used so that a database name that is mistyped
                // or not yet existing does not stop the server login; the edited builder itself is
                // left unchanged.
                var tempConnectionStringBuilder = new SqlConnectionStringBuilder(this._connectionStringBuilder.ConnectionString);
                tempConnectionStringBuilder.Remove("Initial Catalog");
                con = new SqlConnection(tempConnectionStringBuilder.ConnectionString);
                await con.OpenAsync();
                if (con.State == ConnectionState.Open) {
                    SqlCommand cmd = new SqlCommand(sqlQuery, con);
                    SqlDataReader reader = await cmd.ExecuteReaderAsync();
                    if (reader.HasRows == true) {
                        while (await reader.ReadAsync()) {
                            this.cboInitialCatalog.Items.Add(reader.GetString(0));
                        }
                        reader.Close();

                    }
                }
            } catch (Exception e) {
                Console.WriteLine(e);
            } finally {
                if (con != null && con.State != System.Data.ConnectionState.Closed) {
                    con.Close();
                }
                panButtons.Enabled = true;
            }
        }
        private async void cboInitialCatalog_DropDown(object sender, EventArgs e) {
            await this.LoadTables();
        }

        private void btnOptions_Click(object sender, EventArgs e) {
            // The dialog gets the builder being edited, and ShowDialog's result is not checked
            // here.
            using (var frm = new FrmSqlConnectionStringOptionsEdit(this._connectionStringBuilder, this._translationService)) {
                frm.StartPosition = FormStartPosition.CenterParent;
                frm.ShowDialog(this);
            }
        }
    }
}
