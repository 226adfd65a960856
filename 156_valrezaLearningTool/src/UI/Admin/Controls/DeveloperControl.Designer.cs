namespace valreza.LearningTool.UI.Admin.Controls
{
    partial class DeveloperControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnEmptyObjectCache = new DevExpress.XtraEditors.SimpleButton();
            this.btnEmptyFileCache = new DevExpress.XtraEditors.SimpleButton();
            this.btnMoveAll = new DevExpress.XtraEditors.SimpleButton();
            this.btnResetExportInfo = new DevExpress.XtraEditors.SimpleButton();
            this.btnDelDuplicates = new DevExpress.XtraEditors.SimpleButton();
            this.btnDelLicenseInfo = new DevExpress.XtraEditors.SimpleButton();
            this.btnRemoveDeletedDataFromDB = new DevExpress.XtraEditors.SimpleButton();
            this.btnPrepareForTestrun = new DevExpress.XtraEditors.SimpleButton();
            this.btnTrainingReset = new DevExpress.XtraEditors.SimpleButton();
            this.btnResetLookups = new DevExpress.XtraEditors.SimpleButton();
            this.btnResetCustomSettings = new DevExpress.XtraEditors.SimpleButton();
            this.btnInfoText = new DevExpress.XtraEditors.SimpleButton();
            this.cleanUpTrainingRules = new DevExpress.XtraEditors.SimpleButton();
            this.btnResetRecognition = new DevExpress.XtraEditors.SimpleButton();
            this.checkFingerprintsButton = new DevExpress.XtraEditors.SimpleButton();
            this.exportFieldListButton = new DevExpress.XtraEditors.SimpleButton();
            this.checkFingerprintsAgainstClientDataButton = new DevExpress.XtraEditors.SimpleButton();
            this.valueListRowResetButton = new DevExpress.XtraEditors.SimpleButton();
            this.analyseValueListRowsButton = new DevExpress.XtraEditors.SimpleButton();
            this.deleteMissingDocumentsButton = new DevExpress.XtraEditors.SimpleButton();
            this.performanceTestButton = new DevExpress.XtraEditors.SimpleButton();
            this.testWorkflowPerformanceButton = new DevExpress.XtraEditors.SimpleButton();
            this.refeshIndicesButton = new DevExpress.XtraEditors.SimpleButton();
            this._warningHint = new System.Windows.Forms.Label();
            this.cryptPasswordButton = new DevExpress.XtraEditors.SimpleButton();
            this.moveTrainingRulesToSenderOfFile = new DevExpress.XtraEditors.SimpleButton();
            this.customMigrationButton = new DevExpress.XtraEditors.SimpleButton();
            this.exportPossibleDarkProcessingConditionsButton = new DevExpress.XtraEditors.SimpleButton();
            this.refreshAllStatisticResultsButton = new DevExpress.XtraEditors.SimpleButton();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnEmptyObjectCache
            // 
            this.btnEmptyObjectCache.Location = new System.Drawing.Point(306, 3);
            this.btnEmptyObjectCache.Name = "btnEmptyObjectCache";
            this.btnEmptyObjectCache.Size = new System.Drawing.Size(297, 25);
            this.btnEmptyObjectCache.TabIndex = 3;
            this.btnEmptyObjectCache.Text = "Objekt Cache leeren";
            this.btnEmptyObjectCache.Click += new System.EventHandler(this.btnEmptyObjectCache_Click);
            // 
            // btnEmptyFileCache
            // 
            this.btnEmptyFileCache.Location = new System.Drawing.Point(306, 34);
            this.btnEmptyFileCache.Name = "btnEmptyFileCache";
            this.btnEmptyFileCache.Size = new System.Drawing.Size(297, 25);
            this.btnEmptyFileCache.TabIndex = 4;
            this.btnEmptyFileCache.Text = "Datei Cache leeren";
            this.btnEmptyFileCache.Click += new System.EventHandler(this.btnEmptyFileCache_Click);
            // 
            // btnMoveAll
            // 
            this.btnMoveAll.Location = new System.Drawing.Point(3, 65);
            this.btnMoveAll.Name = "btnMoveAll";
            this.btnMoveAll.Size = new System.Drawing.Size(297, 25);
            this.btnMoveAll.TabIndex = 5;
            this.btnMoveAll.Text = "Alle Dokumente in die Erkennung verschieben";
            this.btnMoveAll.Click += new System.EventHandler(this.btnMoveAll_Click);
            // 
            // btnResetExportInfo
            // 
            this.btnResetExportInfo.Location = new System.Drawing.Point(306, 65);
            this.btnResetExportInfo.Name = "btnResetExportInfo";
            this.btnResetExportInfo.Size = new System.Drawing.Size(297, 25);
            this.btnResetExportInfo.TabIndex = 6;
            this.btnResetExportInfo.Text = "Alle Export Informationen für Dokumente löschen";
            this.btnResetExportInfo.Click += new System.EventHandler(this.btnResetExportInfo_Click);
            // 
            // btnDelDuplicates
            // 
            this.btnDelDuplicates.Location = new System.Drawing.Point(3, 96);
            this.btnDelDuplicates.Name = "btnDelDuplicates";
            this.btnDelDuplicates.Size = new System.Drawing.Size(297, 25);
            this.btnDelDuplicates.TabIndex = 7;
            this.btnDelDuplicates.Text = "Alle Duplikatseinträge löschen";
            this.btnDelDuplicates.Click += new System.EventHandler(this.btnDelDuplicates_Click);
            // 
            // btnDelLicenseInfo
            // 
            this.btnDelLicenseInfo.Location = new System.Drawing.Point(3, 158);
            this.btnDelLicenseInfo.Name = "btnDelLicenseInfo";
            this.btnDelLicenseInfo.Size = new System.Drawing.Size(297, 25);
            this.btnDelLicenseInfo.TabIndex = 8;
            this.btnDelLicenseInfo.Text = "Lizenzinformationen löschen";
            this.btnDelLicenseInfo.Click += new System.EventHandler(this.btnDelLicenseInfo_Click);
            // 
            // btnRemoveDeletedDataFromDB
            // 
            this.btnRemoveDeletedDataFromDB.Location = new System.Drawing.Point(306, 158);
            this.btnRemoveDeletedDataFromDB.Name = "btnRemoveDeletedDataFromDB";
            this.btnRemoveDeletedDataFromDB.Size = new System.Drawing.Size(297, 25);
            this.btnRemoveDeletedDataFromDB.TabIndex = 8;
            this.btnRemoveDeletedDataFromDB.Text = "Gelöschte Daten bereinigen";
            this.btnRemoveDeletedDataFromDB.Click += new System.EventHandler(this.btnRemoveDeletedDataFromDB_Click);
            // 
            // btnPrepareForTestrun
            // 
            this.btnPrepareForTestrun.Location = new System.Drawing.Point(3, 34);
            this.btnPrepareForTestrun.Name = "btnPrepareForTestrun";
            this.btnPrepareForTestrun.Size = new System.Drawing.Size(297, 25);
            this.btnPrepareForTestrun.TabIndex = 3;
            this.btnPrepareForTestrun.Text = "Datenbank für Testlauf vorbereiten";
            this.btnPrepareForTestrun.Click += new System.EventHandler(this.btnPrepareForTestrun_Click);
            // 
            // btnTrainingReset
            // 
            this.btnTrainingReset.Location = new System.Drawing.Point(306, 96);
            this.btnTrainingReset.Name = "btnTrainingReset";
            this.btnTrainingReset.Size = new System.Drawing.Size(297, 25);
            this.btnTrainingReset.TabIndex = 7;
            this.btnTrainingReset.Text = "Alle Trainingsregeln löschen";
            this.btnTrainingReset.Click += new System.EventHandler(this.btnTrainingReset_Click);
            // 
            // btnResetLookups
            // 
            this.btnResetLookups.Location = new System.Drawing.Point(3, 127);
            this.btnResetLookups.Name = "btnResetLookups";
            this.btnResetLookups.Size = new System.Drawing.Size(297, 25);
            this.btnResetLookups.TabIndex = 7;
            this.btnResetLookups.Text = "Alle Wenn-Dann-Regeln löschen";
            this.btnResetLookups.Click += new System.EventHandler(this.btnResetLookups_Click);
            // 
            // btnResetCustomSettings
            // 
            this.btnResetCustomSettings.Location = new System.Drawing.Point(306, 127);
            this.btnResetCustomSettings.Name = "btnResetCustomSettings";
            this.btnResetCustomSettings.Size = new System.Drawing.Size(297, 25);
            this.btnResetCustomSettings.TabIndex = 7;
            this.btnResetCustomSettings.Text = "Alle autom. Export Regeln löschen";
            this.btnResetCustomSettings.Click += new System.EventHandler(this.btnResetCustomSettings_Click);
            // 
            // btnInfoText
            // 
            this.btnInfoText.Location = new System.Drawing.Point(3, 3);
            this.btnInfoText.Name = "btnInfoText";
            this.btnInfoText.Size = new System.Drawing.Size(297, 25);
            this.btnInfoText.TabIndex = 5;
            this.btnInfoText.Text = "Info";
            this.btnInfoText.Click += new System.EventHandler(this.btnInfoText_Click);
            // 
            // cleanUpTrainingRules
            // 
            this.cleanUpTrainingRules.Location = new System.Drawing.Point(3, 189);
            this.cleanUpTrainingRules.Name = "cleanUpTrainingRules";
            this.cleanUpTrainingRules.Size = new System.Drawing.Size(297, 25);
            this.cleanUpTrainingRules.TabIndex = 9;
            this.cleanUpTrainingRules.Text = "Doppelte Trainingsregeln löschen";
            this.cleanUpTrainingRules.Click += new System.EventHandler(this.cleanUpTrainingRules_Click);
            // 
            // btnResetRecognition
            // 
            this.btnResetRecognition.Location = new System.Drawing.Point(306, 189);
            this.btnResetRecognition.Name = "btnResetRecognition";
            this.btnResetRecognition.Size = new System.Drawing.Size(297, 25);
            this.btnResetRecognition.TabIndex = 10;
            this.btnResetRecognition.Text = "Erkennungsergebnisse löschen";
            this.btnResetRecognition.Click += new System.EventHandler(this.btnResetRecognition_Click);
            // 
            // checkFingerprintsButton
            // 
            this.checkFingerprintsButton.Location = new System.Drawing.Point(3, 220);
            this.checkFingerprintsButton.Name = "checkFingerprintsButton";
            this.checkFingerprintsButton.Size = new System.Drawing.Size(297, 25);
            this.checkFingerprintsButton.TabIndex = 11;
            this.checkFingerprintsButton.Text = "Fingerprints der Absender analysieren";
            this.checkFingerprintsButton.Click += new System.EventHandler(this.checkFingerprintsButton_Click);
            // 
            // exportFieldListButton
            // 
            this.exportFieldListButton.Location = new System.Drawing.Point(306, 220);
            this.exportFieldListButton.Name = "exportFieldListButton";
            this.exportFieldListButton.Size = new System.Drawing.Size(297, 25);
            this.exportFieldListButton.TabIndex = 12;
            this.exportFieldListButton.Text = "Felderliste exportieren";
            this.exportFieldListButton.Click += new System.EventHandler(this.exportFieldListButton_Click);
            // 
            // checkFingerprintsAgainstClientDataButton
            // 
            this.checkFingerprintsAgainstClientDataButton.Location = new System.Drawing.Point(3, 251);
            this.checkFingerprintsAgainstClientDataButton.Name = "checkFingerprintsAgainstClientDataButton";
            this.checkFingerprintsAgainstClientDataButton.Size = new System.Drawing.Size(297, 25);
            this.checkFingerprintsAgainstClientDataButton.TabIndex = 13;
            this.checkFingerprintsAgainstClientDataButton.Text = "Fingerprints gegen Mandantendaten prüfen";
            this.checkFingerprintsAgainstClientDataButton.Click += new System.EventHandler(this.checkFingerprintsAgainstClientDataButton_Click);
            // 
            // valueListRowResetButton
            // 
            this.valueListRowResetButton.Location = new System.Drawing.Point(306, 251);
            this.valueListRowResetButton.Name = "valueListRowResetButton";
            this.valueListRowResetButton.Size = new System.Drawing.Size(297, 25);
            this.valueListRowResetButton.TabIndex = 14;
            this.valueListRowResetButton.Text = "Daten in Wertelisten zurücksetzen";
            this.valueListRowResetButton.Click += new System.EventHandler(this.valueListRowResetButton_Click);
            // 
            // analyseValueListRowsButton
            // 
            this.analyseValueListRowsButton.Location = new System.Drawing.Point(306, 282);
            this.analyseValueListRowsButton.Name = "analyseValueListRowsButton";
            this.analyseValueListRowsButton.Size = new System.Drawing.Size(297, 25);
            this.analyseValueListRowsButton.TabIndex = 15;
            this.analyseValueListRowsButton.Text = "Daten in Wertelisten analysieren";
            this.analyseValueListRowsButton.Click += new System.EventHandler(this.analyseValueListRowsButton_Click);
            // 
            // deleteMissingDocumentsButton
            // 
            this.deleteMissingDocumentsButton.Location = new System.Drawing.Point(3, 282);
            this.deleteMissingDocumentsButton.Name = "deleteMissingDocumentsButton";
            this.deleteMissingDocumentsButton.Size = new System.Drawing.Size(297, 25);
            this.deleteMissingDocumentsButton.TabIndex = 14;
            this.deleteMissingDocumentsButton.Text = "Fehlende Dokumente in den Papierkorb verschieben";
            this.deleteMissingDocumentsButton.Click += new System.EventHandler(this.deleteMissingDocumentsButton_Click);
            // 
            // performanceTestButton
            // 
            this.performanceTestButton.Location = new System.Drawing.Point(3, 313);
            this.performanceTestButton.Name = "performanceTestButton";
            this.performanceTestButton.Size = new System.Drawing.Size(297, 25);
            this.performanceTestButton.TabIndex = 16;
            this.performanceTestButton.Text = "Test Disk Performance";
            this.performanceTestButton.Click += new System.EventHandler(this.performanceDiskTestButton_Click);
            // 
            // testWorkflowPerformanceButton
            // 
            this.testWorkflowPerformanceButton.Location = new System.Drawing.Point(306, 313);
            this.testWorkflowPerformanceButton.Name = "testWorkflowPerformanceButton";
            this.testWorkflowPerformanceButton.Size = new System.Drawing.Size(297, 25);
            this.testWorkflowPerformanceButton.TabIndex = 17;
            this.testWorkflowPerformanceButton.Text = "Test Workflow Performance";
            this.testWorkflowPerformanceButton.Click += new System.EventHandler(this.testWorkflowPerformanceButton_Click);
            // 
            // refeshIndicesButton
            // 
            this.refeshIndicesButton.Location = new System.Drawing.Point(3, 344);
            this.refeshIndicesButton.Name = "refeshIndicesButton";
            this.refeshIndicesButton.Size = new System.Drawing.Size(297, 25);
            this.refeshIndicesButton.TabIndex = 18;
            this.refeshIndicesButton.Text = "Refesh Indices";
            this.refeshIndicesButton.Click += new System.EventHandler(this.refeshIndicesButton_Click);
            // 
            // _warningHint
            // 
            this._warningHint.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._warningHint.BackColor = System.Drawing.Color.Yellow;
            this._warningHint.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._warningHint.ForeColor = System.Drawing.Color.Red;
            this._warningHint.Location = new System.Drawing.Point(3, 555);
            this._warningHint.Name = "_warningHint";
            this._warningHint.Size = new System.Drawing.Size(628, 18);
            this._warningHint.TabIndex = 35;
            this._warningHint.Text = "Achtung: Bitte nicht ohne Anleitung verwenden! Falsche Verwendung kann zum Datenverlust führen!";
            this._warningHint.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cryptPasswordButton
            // 
            this.cryptPasswordButton.Location = new System.Drawing.Point(3, 375);
            this.cryptPasswordButton.Name = "cryptPasswordButton";
            this.cryptPasswordButton.Size = new System.Drawing.Size(297, 25);
            this.cryptPasswordButton.TabIndex = 36;
            this.cryptPasswordButton.Text = "SQL-Passwort verschlüsseln";
            this.cryptPasswordButton.Click += new System.EventHandler(this.cryptPasswordButton_Click);
            // 
            // customMigrationButton
            // 
            this.customMigrationButton.Location = new System.Drawing.Point(306, 344);
            this.customMigrationButton.Name = "customMigrationButton";
            this.customMigrationButton.Size = new System.Drawing.Size(297, 25);
            this.customMigrationButton.TabIndex = 36;
            this.customMigrationButton.Text = "Kundenspezifische Migration";
            this.customMigrationButton.Click += new System.EventHandler(this.customMigrationButton_Click);
            // 
            // moveTrainingRulesToSenderOfFile
            // 
            this.moveTrainingRulesToSenderOfFile.Location = new System.Drawing.Point(115, 469);
            this.moveTrainingRulesToSenderOfFile.Name = "moveTrainingRulesToSenderOfFile";
            this.moveTrainingRulesToSenderOfFile.Size = new System.Drawing.Size(297, 25);
            this.moveTrainingRulesToSenderOfFile.TabIndex = 9;
            this.moveTrainingRulesToSenderOfFile.Text = "Trainingsregeln zu Datei-Absender verschieben";
            this.moveTrainingRulesToSenderOfFile.Click += new System.EventHandler(this.moveTrainingRulesToSenderOfFile_Click);
            // 
            // exportPossibleDarkProcessingConditionsButton
            // 
            this.exportPossibleDarkProcessingConditionsButton.Location = new System.Drawing.Point(306, 375);
            this.exportPossibleDarkProcessingConditionsButton.Name = "exportPossibleDarkProcessingConditionsButton";
            this.exportPossibleDarkProcessingConditionsButton.Size = new System.Drawing.Size(297, 25);
            this.exportPossibleDarkProcessingConditionsButton.TabIndex = 37;
            this.exportPossibleDarkProcessingConditionsButton.Text = "Export Bedingungen für den autom. Export";
            this.exportPossibleDarkProcessingConditionsButton.Click += new System.EventHandler(this.exportPossibleDarkProcessingConditionsButton_Click);
            // 
            // refreshAllStatisticResultsButton
            // 
            this.refreshAllStatisticResultsButton.Location = new System.Drawing.Point(3, 406);
            this.refreshAllStatisticResultsButton.Name = "refreshAllStatisticResultsButton";
            this.refreshAllStatisticResultsButton.Size = new System.Drawing.Size(297, 25);
            this.refreshAllStatisticResultsButton.TabIndex = 38;
            this.refreshAllStatisticResultsButton.Text = "RefreshAllStatisticResults";
            this.refreshAllStatisticResultsButton.Visible = false;
            this.refreshAllStatisticResultsButton.Click += new System.EventHandler(this.refreshAllStatisticResultsTestButton_Click);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanel1.Controls.Add(this.btnInfoText);
            this.flowLayoutPanel1.Controls.Add(this.btnEmptyObjectCache);
            this.flowLayoutPanel1.Controls.Add(this.btnPrepareForTestrun);
            this.flowLayoutPanel1.Controls.Add(this.btnEmptyFileCache);
            this.flowLayoutPanel1.Controls.Add(this.btnMoveAll);
            this.flowLayoutPanel1.Controls.Add(this.btnResetExportInfo);
            this.flowLayoutPanel1.Controls.Add(this.btnDelDuplicates);
            this.flowLayoutPanel1.Controls.Add(this.btnTrainingReset);
            this.flowLayoutPanel1.Controls.Add(this.btnResetLookups);
            this.flowLayoutPanel1.Controls.Add(this.btnResetCustomSettings);
            this.flowLayoutPanel1.Controls.Add(this.btnDelLicenseInfo);
            this.flowLayoutPanel1.Controls.Add(this.btnRemoveDeletedDataFromDB);
            this.flowLayoutPanel1.Controls.Add(this.cleanUpTrainingRules);
            this.flowLayoutPanel1.Controls.Add(this.btnResetRecognition);
            this.flowLayoutPanel1.Controls.Add(this.checkFingerprintsButton);
            this.flowLayoutPanel1.Controls.Add(this.exportFieldListButton);
            this.flowLayoutPanel1.Controls.Add(this.checkFingerprintsAgainstClientDataButton);
            this.flowLayoutPanel1.Controls.Add(this.valueListRowResetButton);
            this.flowLayoutPanel1.Controls.Add(this.deleteMissingDocumentsButton);
            this.flowLayoutPanel1.Controls.Add(this.analyseValueListRowsButton);
            this.flowLayoutPanel1.Controls.Add(this.performanceTestButton);
            this.flowLayoutPanel1.Controls.Add(this.testWorkflowPerformanceButton);
            this.flowLayoutPanel1.Controls.Add(this.refeshIndicesButton);
            this.flowLayoutPanel1.Controls.Add(this.customMigrationButton);
            this.flowLayoutPanel1.Controls.Add(this.cryptPasswordButton);
            this.flowLayoutPanel1.Controls.Add(this.exportPossibleDarkProcessingConditionsButton);
            this.flowLayoutPanel1.Controls.Add(this.refreshAllStatisticResultsButton);
            this.flowLayoutPanel1.Controls.Add(this.moveTrainingRulesToSenderOfFile);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(3, 3);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(628, 549);
            this.flowLayoutPanel1.TabIndex = 39;
            // 
            // DeveloperControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this._warningHint);
            this.MinimumSize = new System.Drawing.Size(634, 576);
            this.Name = "DeveloperControl";
            this.Size = new System.Drawing.Size(634, 576);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private DevExpress.XtraEditors.SimpleButton btnEmptyObjectCache;
        private DevExpress.XtraEditors.SimpleButton btnEmptyFileCache;
        private DevExpress.XtraEditors.SimpleButton btnMoveAll;
        private DevExpress.XtraEditors.SimpleButton btnResetExportInfo;
        private DevExpress.XtraEditors.SimpleButton btnDelDuplicates;
        private DevExpress.XtraEditors.SimpleButton btnDelLicenseInfo;
        private DevExpress.XtraEditors.SimpleButton btnRemoveDeletedDataFromDB;
        private DevExpress.XtraEditors.SimpleButton btnPrepareForTestrun;
        private DevExpress.XtraEditors.SimpleButton btnTrainingReset;
        private DevExpress.XtraEditors.SimpleButton btnResetLookups;
        private DevExpress.XtraEditors.SimpleButton btnResetCustomSettings;
        private DevExpress.XtraEditors.SimpleButton btnInfoText;
        private DevExpress.XtraEditors.SimpleButton cleanUpTrainingRules;
        private DevExpress.XtraEditors.SimpleButton btnResetRecognition;
        private DevExpress.XtraEditors.SimpleButton checkFingerprintsButton;
        private DevExpress.XtraEditors.SimpleButton exportFieldListButton;
        private DevExpress.XtraEditors.SimpleButton checkFingerprintsAgainstClientDataButton;
        private DevExpress.XtraEditors.SimpleButton valueListRowResetButton;
        private DevExpress.XtraEditors.SimpleButton analyseValueListRowsButton;
        private DevExpress.XtraEditors.SimpleButton deleteMissingDocumentsButton;
        private DevExpress.XtraEditors.SimpleButton performanceTestButton;
        private DevExpress.XtraEditors.SimpleButton testWorkflowPerformanceButton;
        private DevExpress.XtraEditors.SimpleButton refeshIndicesButton;
        private System.Windows.Forms.Label _warningHint;
        private DevExpress.XtraEditors.SimpleButton cryptPasswordButton;
        private DevExpress.XtraEditors.SimpleButton moveTrainingRulesToSenderOfFile;
        private DevExpress.XtraEditors.SimpleButton customMigrationButton;
        private DevExpress.XtraEditors.SimpleButton exportPossibleDarkProcessingConditionsButton;
        private DevExpress.XtraEditors.SimpleButton refreshAllStatisticResultsButton;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
    }
}
