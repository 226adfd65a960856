/*
 * Edits a profile's header quality-assurance settings: a database connection, a recognition table,
 * a completion table, a valid-column suffix and several column names from the completion table.
 * Initialize takes the header config from the profile and copies its values into the controls, and
 * after that each change handler writes its control's value straight back into that config. When
 * the connection changes, it is opened if needed and handed to the table and column pickers, and
 * the column pickers are pointed at the completion table. The handlers dereference the config, so
 * they need Initialize to have been called with a non-null profile.
 */
using System;
using System.Windows.Forms;
using valreza.Data;
using valreza.Data.Controls;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.LearningTool;
using valreza.Translation;

namespace valreza.QualityAssurance.Header.Configuration
{
    public partial class HeaderQsConfiguration : CaptureThis.Common.Presentation.ControlBase
    {
        /// <summary>
        /// Kept so that the column-field control can be initialized again after the connection
        /// changes.
        /// </summary>
        private WorkingObject workingObject = null;
        private Learning.Domain.Entities.Profiles.Profile profile = null;
        /// <summary>
        /// The config that every change handler writes into; it stays null when no profile is
        /// given.
        /// </summary>
        private valreza.Learning.Domain.ValueObjects.Profiles.HeaderConfig headerConfig;

        public void Initialize(WorkingObject workingObject, Learning.Domain.Entities.Profiles.Profile profile)
        {
            // Cleared first so that a call with a null profile leaves no config from an earlier
            // call in place.
            this.headerConfig = null;

            this.columnFieldReationControl1.Initialize(workingObject, profile);
            this.workingObject = workingObject;
            this.profile = profile;

            if (this.profile != null)
                this.headerConfig = profile.QsConfig.HeaderConfig;

            // The controls are filled only after headerConfig is set, because setting their text
            // can fire the change handlers, which write into it.
            Initialize();
            Translate();
        }

        private void Translate()
        {
            this.TranslationService.Translate(label1);
            this.TranslationService.Translate(label2);
            this.TranslationService.Translate(label3);
            this.TranslationService.Translate(this.cscCheckOut);
            this.TranslationService.Translate(this.cscDocType);
            this.TranslationService.Translate(this.cscIdName);
            this.TranslationService.Translate(this.cscScanDate);
            this.TranslationService.Translate(this.cscSupplier);
            this.TranslationService.Translate(this.tlbTableCompletion);
            this.TranslationService.Translate(this.tlbTableRecognition);
        }

        private void Initialize()
        {
            // Re-initializes the column-field control with WorkingObject.Instance rather than the
            // stored working object, and does so before checking for a config.
            this.columnFieldReationControl1.Initialize(WorkingObject.Instance, profile);
            if (this.headerConfig == null)
                return;

            this.tlbTableCompletion.Text = this.headerConfig.CompletionTable;
            this.tlbTableRecognition.Text = this.headerConfig.RecognitionTable;
            // Setting this text box fires txtSuffix_TextChanged, which writes the value back into
            // the config; a null suffix comes back as an empty string, because a text box turns
            // null text into "".
            this.txtSuffix.Text = this.headerConfig.ValidSuffix;
            this.dbConnectionControl1.DbConnection = this.headerConfig.Connection;

            this.cscIdName.Text = this.headerConfig.IdColumnName;
            this.cscScanDate.Text = this.headerConfig.DateColumn;
            this.cscSupplier.Text = this.headerConfig.SupplierColumn;
            this.cscCheckOut.Text = this.headerConfig.CheckOutColumn;
            this.txtValue.Text = this.headerConfig.DoctypeValue;
            this.cscDocType.Text = this.headerConfig.DoctypeColumn;

            // Here a failure to open the connection is not caught and leaves this method, unlike
            // in the connection-change handler.
            if (this.headerConfig.Connection != null)
            {
                if (this.headerConfig.Connection.Connection == null)
                {
                    this.headerConfig.Connection.OpenConnection();
                }
                this.tlbTableRecognition.Connection = this.headerConfig.Connection.Connection;
                this.tlbTableCompletion.Connection = this.headerConfig.Connection.Connection;

                this.cscIdName.Connection = this.headerConfig.Connection.Connection;
                // Each of the five column pickers gets the completion table as its table, so they
                // list columns of the completion table.
                this.cscIdName.TableName = this.headerConfig.CompletionTable;
                this.cscScanDate.Connection = this.headerConfig.Connection.Connection;
                this.cscSupplier.Connection = this.headerConfig.Connection.Connection;

                this.cscScanDate.TableName = this.headerConfig.CompletionTable;
                this.cscSupplier.TableName = this.headerConfig.CompletionTable;
                this.cscCheckOut.Connection = this.headerConfig.Connection.Connection;
                this.cscCheckOut.TableName = this.headerConfig.CompletionTable;

                this.cscDocType.Connection = this.headerConfig.Connection.Connection;
                this.cscDocType.TableName = this.headerConfig.CompletionTable;
            }
        }

        public HeaderQsConfiguration()
        {
            InitializeComponent();

            // Overrides the designer's OracleEnabled = false, turning on the Oracle option in the
            // connection control.
            this.dbConnectionControl1.OracleEnabled = true;
        }

        private void txtTableRecognition_TextChanged(object sender, EventArgs e)
        {
            this.headerConfig.RecognitionTable = this.tlbTableRecognition.Text;
        }

        private void txtTableCompletion_TextChanged(object sender, EventArgs e)
        {
            // Besides storing the name, this passes the new completion table and the current
            // connection to the column-field control; the column pickers keep their old table name
            // until Initialize or a connection change sets it again.
            this.headerConfig.CompletionTable = this.tlbTableCompletion.Text;

            if (this.headerConfig.Connection != null)
            {
                this.columnFieldReationControl1.SetDBConnection(this.headerConfig.Connection.Connection, this.tlbTableCompletion.Text);
                
            }
        }

        private void txtSuffix_TextChanged(object sender, EventArgs e)
        {
            this.headerConfig.ValidSuffix = this.txtSuffix.Text;
        }

        private void dbConnectionControl1_ChangedDataConnection(object sender, DataConnectionChangedEventArgs e)
        {
            // The cast expects the control's connection to be a DBConnection; a null connection
            // clears the config's connection and skips all of the wiring below.
            this.headerConfig.Connection = (DBConnection)e.DbConnection;
            if (this.headerConfig.Connection != null)
            {
                if (this.headerConfig.Connection.Connection == null)
                {
                    try
                    {
                        this.headerConfig.Connection.OpenConnection();
                    }
                    catch (Exception exception)
                    {
                        // A failed open is reported in a message box, and the wiring below still
                        // runs with whatever Connection holds.
                        AF.Presentation.Forms.MessageBoxAdapter.Show(exception.Message,
                            this.TranslationService.Translate(Translation.TranslationKeys.Fehler, "Fehler"), 
                            MessageBoxButtons.OK, 
                            MessageBoxIcon.Hand, 
                            MessageBoxDefaultButton.Button1, 
                            MessageBoxOptions.DefaultDesktopOnly);
                    }
                }

                this.tlbTableRecognition.Connection = this.headerConfig.Connection.Connection;
                this.tlbTableCompletion.Connection = this.headerConfig.Connection.Connection;
                
                // Re-initialized with the stored working object and profile once the new
                // connection is in the config.
                this.columnFieldReationControl1.Initialize(workingObject, profile);

                this.cscIdName.TableName = this.headerConfig.CompletionTable;
                this.cscIdName.Connection = this.headerConfig.Connection.Connection;
                this.cscScanDate.Connection = this.headerConfig.Connection.Connection;
                this.cscSupplier.Connection = this.headerConfig.Connection.Connection;

                this.cscScanDate.TableName = this.headerConfig.CompletionTable;
                this.cscSupplier.TableName = this.headerConfig.CompletionTable;

                this.cscCheckOut.Connection = this.headerConfig.Connection.Connection;
                this.cscCheckOut.TableName = this.headerConfig.CompletionTable;
                this.cscDocType.Connection = this.headerConfig.Connection.Connection;
                this.cscDocType.TableName = this.headerConfig.CompletionTable;
            }
        }

        private void cscIdName_ColumnSelected(object sender, EventArgs e)
        {
            this.headerConfig.IdColumnName = this.cscIdName.Text;
        }

        private void cscScanDate_ColumnSelected(object sender, EventArgs e)
        {
            this.headerConfig.DateColumn = this.cscScanDate.Text;
        }

        private void cscSupplier_ColumnSelected(object sender, EventArgs e)
        {
            this.headerConfig.SupplierColumn = this.cscSupplier.Text;
        }

        private void cscCheckOut_ColumnSelected(object sender, EventArgs e)
        {
            headerConfig.CheckOutColumn = cscCheckOut.Text;
        }

        private void txtValue_TextChanged(object sender, EventArgs e)
        {
            // Unlike the column pickers, this text box writes on every text change, so the config
            // follows each keystroke.
            this.headerConfig.DoctypeValue = txtValue.Text;
        }

        private void cscDocType_ColumnSelected(object sender, EventArgs e)
        {
            this.headerConfig.DoctypeColumn = cscDocType.Text;
        }
    }
}
