/*
 * Lets a user edit a line-item QS configuration, either chosen from a dropdown or loaded from disk
 * for an input folder, and writes each edit straight into the current LineItemConfig. Choosing or
 * loading a config runs Initialize, which copies its values into the controls and, if it has a
 * database connection, opens it and hands it to the table and column selectors. The control event
 * handlers then write changes into _lineItemConfig, so a config must be current before the user
 * edits anything. Loading and saving keep the config in a binary file under the application data
 * folder and also call the manager's own Load and Save for the folder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.Serialization;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Profiles;
using valreza.Data;
using valreza.Data.Controls;
using valreza.Learning.Domain.ValueObjects.Profiles;
using valreza.LineItemQs.Manager;

namespace valreza.QualityAssurance.LineItems.Configuration
{
    public partial class LineItemQsConfiguration : ControlBase
    {
        /// <summary>
        /// The config now shown. Every change handler writes into it, and Initialize reads Active
        /// and UpdateTable from this field rather than from its argument.
        /// </summary>
        private LineItemConfig _lineItemConfig;
        private Dictionary<string, LineItemConfig> _configs;
        /// <summary>
        /// Set only by btnLoadQs_Click, and saving refuses to run while it is null.
        /// </summary>
        private LineItemQsManager _manager;

        public LineItemQsConfiguration()
        {
            InitializeComponent();

            // No field initializer sets _configs, so this ensures Configs starts as an empty
            // dictionary instead of null.
            if (_configs == null)
                _configs = new Dictionary<string, LineItemConfig>();
        }

        /// <summary>
        /// Hides the active checkbox and the dropdown and forces Active on. If the box was
        /// unchecked, setting Checked fires chkActive_CheckedChanged, which writes to
        /// _lineItemConfig, so a config must already be assigned.
        /// </summary>
        public void InitializeEmptyConfig()
        {
            chkActive.Visible = false;
            chkActive.Checked = true;
            cbConfigs.Visible = false;
        }

        public LineItemConfig LineItemConfig
        {
            get { return _lineItemConfig; }
            set { _lineItemConfig = value; }
        }

        /// <summary>
        /// Assigning a dictionary fills the dropdown from its values. It is hidden from designer
        /// serialization, so the designer generates no code for it.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Dictionary<string, LineItemConfig> Configs
        {
            get { return _configs; }
            set
            {
                _configs = value;
                Initialize(value);
            }
        }

        public LineItemQsManager Manager
        {
            get { return _manager; }
            set { _manager = value; }
        }


        /// <summary>
        /// Appends each config to the dropdown and does not remove existing items. It then selects
        /// the first item, which fires cbConfigs_SelectedIndexChanged and loads that config into
        /// the controls. An empty dictionary leaves the selection and _lineItemConfig unchanged.
        /// </summary>
        private void Initialize(Dictionary<string, LineItemConfig> configs)
        {
            foreach (var config in configs)
            {
                cbConfigs.Items.Add(config.Value);
            }

            if (cbConfigs.Items.Count > 0)
                cbConfigs.SelectedIndex = 0;
        }

        /// <summary>
        /// Callers assign _lineItemConfig to the same object first, because Active and UpdateTable
        /// are read from the field. Setting the checkboxes can fire their handlers, which write the
        /// same values back into the config.
        /// </summary>
        private void Initialize(LineItemConfig lineItemConfig)
        {
            columnFieldReationControl1.Profile = lineItemConfig;

            chkActive.Checked = lineItemConfig.Active;
            groupBox1.Enabled = _lineItemConfig.Active;
            dbConnectionControlQsDb.DbConnection = lineItemConfig.Connection;


            txtInputFiles.Text = lineItemConfig.InputDir;
            tlbTableCompletion.Text = lineItemConfig.TableName;
            tlbTableRecognition.Text = lineItemConfig.RecognitionTableName;
            cscAmountField.Text = lineItemConfig.AmountFieldname;
            cscFilenameColumn.Text = lineItemConfig.FileNameColumn;
            chkUpdateTable.Checked = _lineItemConfig.UpdateTable;

            try
            {
                // An underlying connection that is not open yet is opened here. Both table
                // selectors and both column selectors then share it, and both column selectors
                // list the columns of the recognition table.
                if (lineItemConfig.Connection != null)
                {
                    if (lineItemConfig.Connection.Connection == null)
                    {                        
                        lineItemConfig.Connection.OpenConnection();
                    }

                    tlbTableCompletion.Connection = lineItemConfig.Connection.Connection;
                    tlbTableRecognition.Connection = lineItemConfig.Connection.Connection;
                    cscAmountField.Connection = lineItemConfig.Connection.Connection;
                    cscAmountField.TableName = lineItemConfig.RecognitionTableName;
                    cscFilenameColumn.Connection = lineItemConfig.Connection.Connection;
                    cscFilenameColumn.TableName = lineItemConfig.RecognitionTableName;
                }
            }
            catch (Exception e)
            {
                // If opening fails, a message box reports it. The text fields set above stay
                // filled, but the selectors keep their previous connections.
                MessageBoxAdapter.Show("Qs Datenbank fehlerhaft konfiguriert:" + Environment.NewLine + e.Message,
                    null,
                    MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        /// <summary>
        /// Opens the newly chosen connection, stores it in the config and points every selector at
        /// it. The cast throws if the event's connection does not implement IDBConnection.
        /// cscFilenameColumn reads the connection back from the config, which holds the same object
        /// that was just assigned.
        /// </summary>
        private void dbConnectionControlQsDb_ChangedDataConnection(object sender, DataConnectionChangedEventArgs e)
        {
            e.DbConnection.OpenConnection();
            _lineItemConfig.Connection = (IDBConnection) e.DbConnection;
            tlbTableCompletion.Connection = e.DbConnection.Connection;
            tlbTableRecognition.Connection = e.DbConnection.Connection;
            cscFilenameColumn.Connection = _lineItemConfig.Connection.Connection;
            cscAmountField.Connection = e.DbConnection.Connection;
        }

        /// <summary>
        /// Example: D:\TEST has the name TEST, so the config is read from &lt;app
        /// data&gt;\LineItemQs\TEST\Config.bin. Only the last folder name is used, so two folders
        /// with the same name map to one file.
        /// </summary>
        private void btnLoadQs_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtInputFiles.Text))
            {
                MessageBoxAdapter.Show("Bitte zuerst den Eingangsdateien Ordner konfigurieren", null,
                    MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.DefaultDesktopOnly);
                return;
            }

            try
            {
                var path = CaptureThisPathHelper.GetAppDataPath();
                var info = new DirectoryInfo(txtInputFiles.Text);


                if (!info.Exists)
                {
                    throw new DirectoryNotFoundException(txtInputFiles.Text);
                }

                var dir = path + @"\LineItemQs\" + info.Name;
                var configFile = dir + @"\Config.bin";

                // The loaded config replaces the current one but is not added to the dropdown or
                // to Configs.
                _lineItemConfig = BinarySerializer.Deserialize<LineItemConfig>(configFile);

                Initialize(_lineItemConfig);

                _manager = LineItemQsManager.Load(txtInputFiles.Text);
                // If the loaded config has no connection, this line throws, and the catch reports
                // the error.
                _manager.Connection = _lineItemConfig.Connection.Connection;
            }
            catch (Exception ex)
            {
                MessageBoxAdapter.Show("Qs konnte nicht geladen werden." + Environment.NewLine + ex.Message,
                    null,
                    MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        /// <summary>
        /// Checks, in this order, for a folder, for a manager from an earlier load and for a
        /// database connection. The target directory is created before the connection check, so it
        /// can exist even when nothing is written. Config.bin is written before the manager saves,
        /// so a failed manager save still leaves a new config file.
        /// </summary>
        private void btnSaveQs_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtInputFiles.Text))
            {
                MessageBoxAdapter.Show("Bitte zuerst den Eingangsdateien Ordner konfigurieren", null,
                    MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.DefaultDesktopOnly);
                return;
            }

            if (_manager == null)
            {
                MessageBoxAdapter.Show("Qs wurde noch nicht ausgeführt.", null,
                    MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.DefaultDesktopOnly);
                return;
            }

            try
            {
                var path = CaptureThisPathHelper.GetAppDataPath();
                var info = new DirectoryInfo(txtInputFiles.Text);

                if (!info.Exists)
                {
                    throw new DirectoryNotFoundException(txtInputFiles.Text);
                }

                var dir = path + @"\LineItemQs\" + info.Name;

                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                if (_lineItemConfig.Connection == null)
                {
                    MessageBoxAdapter.Show("Keine Datenbank verbindung definiert.", null,
                        MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1,
                        MessageBoxOptions.DefaultDesktopOnly);
                    return;
                }

                BinarySerializer.Serialize(_lineItemConfig, dir + "\\Config.bin");


                _manager.Save(txtInputFiles.Text);

                MessageBoxAdapter.Show("Speichern erfolgreich", null,
                    MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.DefaultDesktopOnly);
            }
            catch (Exception ex)
            {
                MessageBoxAdapter.Show("Qs konnte nicht geladen werden." + Environment.NewLine + ex.Message,
                    null,
                    MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        /// <summary>
        /// Selecting the config already shown does nothing. Otherwise the chosen config becomes
        /// current and the controls are reloaded from it.
        /// </summary>
        private void cbConfigs_SelectedIndexChanged(object sender, EventArgs e)
        {
            var config = cbConfigs.SelectedItem as LineItemConfig;
            if (config == _lineItemConfig)
                return;

            _lineItemConfig = config;
            Initialize(config);
        }

        /// <summary>
        /// Turning a config off disables the whole settings group, the same rule Initialize applies
        /// when it loads a config.
        /// </summary>
        private void chkActive_CheckedChanged(object sender, EventArgs e)
        {
            _lineItemConfig.Active = chkActive.Checked;
            groupBox1.Enabled = _lineItemConfig.Active;
        }

        /// <summary>
        /// The recognition table drives both column selectors, so choosing it reloads both their
        /// column lists.
        /// </summary>
        private void tlbTableRecognition_TableSelected(object sender, EventArgs e)
        {
            _lineItemConfig.RecognitionTableName = tlbTableRecognition.Text;
            cscFilenameColumn.TableName = _lineItemConfig.RecognitionTableName;
            cscAmountField.TableName = _lineItemConfig.RecognitionTableName;
        }

        /// <summary>
        /// Also points the amount column selector at the completion table, so that selector lists
        /// the columns of whichever table was picked last.
        /// </summary>
        private void tlbTableCompletion_TableSelected(object sender, EventArgs e)
        {
            _lineItemConfig.TableName = tlbTableCompletion.Text;
            cscAmountField.TableName = tlbTableCompletion.Text;
        }

        /// <summary>
        /// The column handlers only store the selector's text in the config. Nothing reaches disk
        /// until btnSaveQs is clicked.
        /// </summary>
        private void cscAmountField_ColumnSelected(object sender, EventArgs e)
        {
            _lineItemConfig.AmountFieldname = cscAmountField.Text;
        }

        private void cscFilenameColumn_ColumnSelected(object sender, EventArgs e)
        {
            _lineItemConfig.FileNameColumn = cscFilenameColumn.Text;
        }

        private void chkUpdateTable_CheckedChanged(object sender, EventArgs e)
        {
            _lineItemConfig.UpdateTable = chkUpdateTable.Checked;
        }

        /// <summary>
        /// Shows or hides the load and save buttons together.
        /// </summary>
        public void SetVisibleForLoadSaveButtons(bool visible)
        {
            btnLoadQs.Visible = visible;
            btnSaveQs.Visible = visible;
        }
    }
}
