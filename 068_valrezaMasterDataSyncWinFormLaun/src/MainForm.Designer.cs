using System.Windows.Forms;

namespace valreza.MasterDataSync.WinFormLauncher
{
  partial class MainForm
  {
    /// <summary>
    /// Erforderliche Designervariable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    private Label lblOnlyCreateInvoiceAddressData;
    private CheckBox chkOnlyCreateInvoiceAddressData;

    /// <summary>
    /// Verwendete Ressourcen bereinigen.
    /// </summary>
    /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Vom Windows Form-Designer generierter Code

    /// <summary>
    /// Erforderliche Methode für die Designerunterstützung.
    /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
    /// </summary>
    private void InitializeComponent()
    {
      btnStart = new DevExpress.XtraEditors.SimpleButton();
      xtraTabControl1 = new DevExpress.XtraTab.XtraTabControl();
      xtraTabPageParams = new DevExpress.XtraTab.XtraTabPage();
      lblOnlyCreateGoodsData = new Label();
      chkOnlyCreateGoodsAddressData = new CheckBox();
      lblOnlyCreatePersonalAccountData = new Label();
      chkOnlyCreatePersonalAccountData = new CheckBox();
      lblOnlyCreateReceiverData = new Label();
      chkOnlyCreateReceiverData = new CheckBox();
      lblOnlySynchronizeOrganizationvalreZaTexts = new Label();
      chkOnlySynchronizeOrganizationvalreZaTexts = new CheckBox();
      lblOnlyCreateSenderGroups = new Label();
      chkOnlyCreateSenderGroups = new CheckBox();
      attachDebuggerCheckBox = new CheckBox();
      dataNotToSyncLabel = new Label();
      dataNotToSyncCheckedListBox = new CheckedListBox();
      forceSyncLabel = new Label();
      forceSyncCheckBox = new CheckBox();
      dataToSyncLabel = new Label();
      attachDebuggerLabel = new Label();
      doNotCloseOnFinishLabel = new Label();
      label1 = new Label();
      clientNumbersToSyncTextBox = new TextBox();
      doNotCloseOnFinishCheckBox = new CheckBox();
      dataToSyncCheckedListBox = new CheckedListBox();
      xtraTabPageAdvanced = new DevExpress.XtraTab.XtraTabPage();
      dbConnectionControl = new global::valreza.Data.Controls.DBConnectionControl();
      argumentsTextBox = new TextBox();
      lblOnlyCreateInvoiceAddressData = new Label();
      chkOnlyCreateInvoiceAddressData = new CheckBox();
      ((System.ComponentModel.ISupportInitialize)xtraTabControl1).BeginInit();
      xtraTabControl1.SuspendLayout();
      xtraTabPageParams.SuspendLayout();
      xtraTabPageAdvanced.SuspendLayout();
      SuspendLayout();
      // 
      // btnStart
      // 
      btnStart.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      btnStart.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
      btnStart.Appearance.Options.UseFont = true;
      btnStart.Location = new System.Drawing.Point(690, 460);
      btnStart.Name = "btnStart";
      btnStart.Size = new System.Drawing.Size(98, 28);
      btnStart.TabIndex = 4;
      btnStart.Text = "Start";
      btnStart.Click += btnStart_Click;
      // 
      // xtraTabControl1
      // 
      xtraTabControl1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      xtraTabControl1.Location = new System.Drawing.Point(12, 12);
      xtraTabControl1.Name = "xtraTabControl1";
      xtraTabControl1.SelectedTabPage = xtraTabPageParams;
      xtraTabControl1.Size = new System.Drawing.Size(776, 447);
      xtraTabControl1.TabIndex = 9;
      xtraTabControl1.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] { xtraTabPageParams, xtraTabPageAdvanced });
      // 
      // xtraTabPageParams
      // 
      xtraTabPageParams.Controls.Add(lblOnlyCreateInvoiceAddressData);
      xtraTabPageParams.Controls.Add(chkOnlyCreateInvoiceAddressData);
      xtraTabPageParams.Controls.Add(lblOnlyCreateGoodsData);
      xtraTabPageParams.Controls.Add(chkOnlyCreateGoodsAddressData);
      xtraTabPageParams.Controls.Add(lblOnlyCreatePersonalAccountData);
      xtraTabPageParams.Controls.Add(chkOnlyCreatePersonalAccountData);
      xtraTabPageParams.Controls.Add(lblOnlyCreateReceiverData);
      xtraTabPageParams.Controls.Add(chkOnlyCreateReceiverData);
      xtraTabPageParams.Controls.Add(lblOnlySynchronizeOrganizationvalreZaTexts);
      xtraTabPageParams.Controls.Add(chkOnlySynchronizeOrganizationvalreZaTexts);
      xtraTabPageParams.Controls.Add(lblOnlyCreateSenderGroups);
      xtraTabPageParams.Controls.Add(chkOnlyCreateSenderGroups);
      xtraTabPageParams.Controls.Add(attachDebuggerCheckBox);
      xtraTabPageParams.Controls.Add(dataNotToSyncLabel);
      xtraTabPageParams.Controls.Add(dataNotToSyncCheckedListBox);
      xtraTabPageParams.Controls.Add(forceSyncLabel);
      xtraTabPageParams.Controls.Add(forceSyncCheckBox);
      xtraTabPageParams.Controls.Add(dataToSyncLabel);
      xtraTabPageParams.Controls.Add(attachDebuggerLabel);
      xtraTabPageParams.Controls.Add(doNotCloseOnFinishLabel);
      xtraTabPageParams.Controls.Add(label1);
      xtraTabPageParams.Controls.Add(clientNumbersToSyncTextBox);
      xtraTabPageParams.Controls.Add(doNotCloseOnFinishCheckBox);
      xtraTabPageParams.Controls.Add(dataToSyncCheckedListBox);
      xtraTabPageParams.Name = "xtraTabPageParams";
      xtraTabPageParams.Size = new System.Drawing.Size(770, 419);
      xtraTabPageParams.Text = "Parameter";
      // 
      // lblOnlyCreateGoodsData
      // 
      lblOnlyCreateGoodsData.AutoSize = true;
      lblOnlyCreateGoodsData.Location = new System.Drawing.Point(445, 64);
      lblOnlyCreateGoodsData.Name = "lblOnlyCreateGoodsData";
      lblOnlyCreateGoodsData.Size = new System.Drawing.Size(158, 13);
      lblOnlyCreateGoodsData.TabIndex = 21;
      lblOnlyCreateGoodsData.Text = "/OnlyCreateGoodsAddressData";
      // 
      // chkOnlyCreateGoodsAddressData
      // 
      chkOnlyCreateGoodsAddressData.AutoSize = true;
      chkOnlyCreateGoodsAddressData.Location = new System.Drawing.Point(614, 63);
      chkOnlyCreateGoodsAddressData.Name = "chkOnlyCreateGoodsAddressData";
      chkOnlyCreateGoodsAddressData.Size = new System.Drawing.Size(15, 14);
      chkOnlyCreateGoodsAddressData.TabIndex = 20;
      chkOnlyCreateGoodsAddressData.UseVisualStyleBackColor = true;
      // 
      // lblOnlyCreatePersonalAccountData
      // 
      lblOnlyCreatePersonalAccountData.AutoSize = true;
      lblOnlyCreatePersonalAccountData.Location = new System.Drawing.Point(198, 64);
      lblOnlyCreatePersonalAccountData.Name = "lblOnlyCreatePersonalAccountData";
      lblOnlyCreatePersonalAccountData.Size = new System.Drawing.Size(169, 13);
      lblOnlyCreatePersonalAccountData.TabIndex = 19;
      lblOnlyCreatePersonalAccountData.Text = "/OnlyCreatePersonalAccountData";
      // 
      // chkOnlyCreatePersonalAccountData
      // 
      chkOnlyCreatePersonalAccountData.AutoSize = true;
      chkOnlyCreatePersonalAccountData.Location = new System.Drawing.Point(414, 63);
      chkOnlyCreatePersonalAccountData.Name = "chkOnlyCreatePersonalAccountData";
      chkOnlyCreatePersonalAccountData.Size = new System.Drawing.Size(15, 14);
      chkOnlyCreatePersonalAccountData.TabIndex = 18;
      chkOnlyCreatePersonalAccountData.UseVisualStyleBackColor = true;
      // 
      // lblOnlyCreateReceiverData
      // 
      lblOnlyCreateReceiverData.AutoSize = true;
      lblOnlyCreateReceiverData.Location = new System.Drawing.Point(3, 64);
      lblOnlyCreateReceiverData.Name = "lblOnlyCreateReceiverData";
      lblOnlyCreateReceiverData.Size = new System.Drawing.Size(131, 13);
      lblOnlyCreateReceiverData.TabIndex = 17;
      lblOnlyCreateReceiverData.Text = "/OnlyCreateReceiverData";
      // 
      // chkOnlyCreateReceiverData
      // 
      chkOnlyCreateReceiverData.AutoSize = true;
      chkOnlyCreateReceiverData.Location = new System.Drawing.Point(167, 63);
      chkOnlyCreateReceiverData.Name = "chkOnlyCreateReceiverData";
      chkOnlyCreateReceiverData.Size = new System.Drawing.Size(15, 14);
      chkOnlyCreateReceiverData.TabIndex = 16;
      chkOnlyCreateReceiverData.UseVisualStyleBackColor = true;
      // 
      // lblOnlySynchronizeOrganizationvalreZaTexts
      // 
      lblOnlySynchronizeOrganizationvalreZaTexts.AutoSize = true;
      lblOnlySynchronizeOrganizationvalreZaTexts.Location = new System.Drawing.Point(198, 86);
      lblOnlySynchronizeOrganizationvalreZaTexts.Name = "lblOnlySynchronizeOrganizationvalreZaTexts";
      lblOnlySynchronizeOrganizationvalreZaTexts.Size = new System.Drawing.Size(212, 13);
      lblOnlySynchronizeOrganizationvalreZaTexts.TabIndex = 13;
      lblOnlySynchronizeOrganizationvalreZaTexts.Text = "/OnlySynchronizeOrganizationvalreZaTexts";
      // 
      // chkOnlySynchronizeOrganizationvalreZaTexts
      // 
      chkOnlySynchronizeOrganizationvalreZaTexts.AutoSize = true;
      chkOnlySynchronizeOrganizationvalreZaTexts.Location = new System.Drawing.Point(414, 85);
      chkOnlySynchronizeOrganizationvalreZaTexts.Name = "chkOnlySynchronizeOrganizationvalreZaTexts";
      chkOnlySynchronizeOrganizationvalreZaTexts.Size = new System.Drawing.Size(15, 14);
      chkOnlySynchronizeOrganizationvalreZaTexts.TabIndex = 12;
      chkOnlySynchronizeOrganizationvalreZaTexts.UseVisualStyleBackColor = true;
      // 
      // lblOnlyCreateSenderGroups
      // 
      lblOnlyCreateSenderGroups.AutoSize = true;
      lblOnlyCreateSenderGroups.Location = new System.Drawing.Point(445, 86);
      lblOnlyCreateSenderGroups.Name = "lblOnlyCreateSenderGroups";
      lblOnlyCreateSenderGroups.Size = new System.Drawing.Size(134, 13);
      lblOnlyCreateSenderGroups.TabIndex = 11;
      lblOnlyCreateSenderGroups.Text = "/OnlyCreateSenderGroups";
      // 
      // chkOnlyCreateSenderGroups
      // 
      chkOnlyCreateSenderGroups.AutoSize = true;
      chkOnlyCreateSenderGroups.Location = new System.Drawing.Point(614, 85);
      chkOnlyCreateSenderGroups.Name = "chkOnlyCreateSenderGroups";
      chkOnlyCreateSenderGroups.Size = new System.Drawing.Size(15, 14);
      chkOnlyCreateSenderGroups.TabIndex = 10;
      chkOnlyCreateSenderGroups.UseVisualStyleBackColor = true;
      // 
      // attachDebuggerCheckBox
      // 
      attachDebuggerCheckBox.AutoSize = true;
      attachDebuggerCheckBox.Location = new System.Drawing.Point(414, 39);
      attachDebuggerCheckBox.Name = "attachDebuggerCheckBox";
      attachDebuggerCheckBox.Size = new System.Drawing.Size(15, 14);
      attachDebuggerCheckBox.TabIndex = 9;
      attachDebuggerCheckBox.UseVisualStyleBackColor = true;
      // 
      // dataNotToSyncLabel
      // 
      dataNotToSyncLabel.AutoSize = true;
      dataNotToSyncLabel.Location = new System.Drawing.Point(316, 111);
      dataNotToSyncLabel.Name = "dataNotToSyncLabel";
      dataNotToSyncLabel.Size = new System.Drawing.Size(94, 13);
      dataNotToSyncLabel.TabIndex = 8;
      dataNotToSyncLabel.Text = "/DataNotToSync=";
      // 
      // dataNotToSyncCheckedListBox
      // 
      dataNotToSyncCheckedListBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
      dataNotToSyncCheckedListBox.FormattingEnabled = true;
      dataNotToSyncCheckedListBox.Location = new System.Drawing.Point(316, 133);
      dataNotToSyncCheckedListBox.Name = "dataNotToSyncCheckedListBox";
      dataNotToSyncCheckedListBox.Size = new System.Drawing.Size(307, 276);
      dataNotToSyncCheckedListBox.TabIndex = 7;
      dataNotToSyncCheckedListBox.SelectedValueChanged += dataNotToSyncCheckedListBox_SelectedValueChanged;
      // 
      // forceSyncLabel
      // 
      forceSyncLabel.AutoSize = true;
      forceSyncLabel.Location = new System.Drawing.Point(3, 40);
      forceSyncLabel.Name = "forceSyncLabel";
      forceSyncLabel.Size = new System.Drawing.Size(59, 13);
      forceSyncLabel.TabIndex = 6;
      forceSyncLabel.Text = "/forceSync";
      // 
      // forceSyncCheckBox
      // 
      forceSyncCheckBox.AutoSize = true;
      forceSyncCheckBox.Location = new System.Drawing.Point(167, 39);
      forceSyncCheckBox.Name = "forceSyncCheckBox";
      forceSyncCheckBox.Size = new System.Drawing.Size(15, 14);
      forceSyncCheckBox.TabIndex = 5;
      forceSyncCheckBox.UseVisualStyleBackColor = true;
      // 
      // dataToSyncLabel
      // 
      dataToSyncLabel.AutoSize = true;
      dataToSyncLabel.Location = new System.Drawing.Point(3, 111);
      dataToSyncLabel.Name = "dataToSyncLabel";
      dataToSyncLabel.Size = new System.Drawing.Size(77, 13);
      dataToSyncLabel.TabIndex = 4;
      dataToSyncLabel.Text = "/DataToSync=";
      // 
      // attachDebuggerLabel
      // 
      attachDebuggerLabel.AutoSize = true;
      attachDebuggerLabel.Location = new System.Drawing.Point(198, 40);
      attachDebuggerLabel.Name = "attachDebuggerLabel";
      attachDebuggerLabel.Size = new System.Drawing.Size(89, 13);
      attachDebuggerLabel.TabIndex = 4;
      attachDebuggerLabel.Text = "/attachDebugger";
      // 
      // doNotCloseOnFinishLabel
      // 
      doNotCloseOnFinishLabel.AutoSize = true;
      doNotCloseOnFinishLabel.Location = new System.Drawing.Point(445, 40);
      doNotCloseOnFinishLabel.Name = "doNotCloseOnFinishLabel";
      doNotCloseOnFinishLabel.Size = new System.Drawing.Size(108, 13);
      doNotCloseOnFinishLabel.TabIndex = 4;
      doNotCloseOnFinishLabel.Text = "/DoNotCloseOnFinish";
      // 
      // label1
      // 
      label1.AutoSize = true;
      label1.Location = new System.Drawing.Point(3, 11);
      label1.Name = "label1";
      label1.Size = new System.Drawing.Size(123, 13);
      label1.TabIndex = 3;
      label1.Text = "/ClientNumbersToSync=";
      // 
      // clientNumbersToSyncTextBox
      // 
      clientNumbersToSyncTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      clientNumbersToSyncTextBox.Location = new System.Drawing.Point(132, 8);
      clientNumbersToSyncTextBox.Name = "clientNumbersToSyncTextBox";
      clientNumbersToSyncTextBox.Size = new System.Drawing.Size(635, 21);
      clientNumbersToSyncTextBox.TabIndex = 2;
      clientNumbersToSyncTextBox.TextChanged += clientNumbersToSyncTextBox_TextChanged;
      // 
      // doNotCloseOnFinishCheckBox
      // 
      doNotCloseOnFinishCheckBox.AutoSize = true;
      doNotCloseOnFinishCheckBox.Checked = true;
      doNotCloseOnFinishCheckBox.CheckState = CheckState.Checked;
      doNotCloseOnFinishCheckBox.Location = new System.Drawing.Point(614, 39);
      doNotCloseOnFinishCheckBox.Name = "doNotCloseOnFinishCheckBox";
      doNotCloseOnFinishCheckBox.Size = new System.Drawing.Size(15, 14);
      doNotCloseOnFinishCheckBox.TabIndex = 1;
      doNotCloseOnFinishCheckBox.UseVisualStyleBackColor = true;
      doNotCloseOnFinishCheckBox.CheckedChanged += doNotCloseOnFinishCheckBox_CheckedChanged;
      // 
      // dataToSyncCheckedListBox
      // 
      dataToSyncCheckedListBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
      dataToSyncCheckedListBox.FormattingEnabled = true;
      dataToSyncCheckedListBox.Location = new System.Drawing.Point(3, 133);
      dataToSyncCheckedListBox.Name = "dataToSyncCheckedListBox";
      dataToSyncCheckedListBox.Size = new System.Drawing.Size(307, 276);
      dataToSyncCheckedListBox.TabIndex = 0;
      dataToSyncCheckedListBox.SelectedIndexChanged += dataToSyncCheckedListBox_SelectedIndexChanged;
      dataToSyncCheckedListBox.SelectedValueChanged += dataToSyncCheckedListBox_SelectedValueChanged;
      // 
      // xtraTabPageAdvanced
      // 
      xtraTabPageAdvanced.Controls.Add(dbConnectionControl);
      xtraTabPageAdvanced.Name = "xtraTabPageAdvanced";
      xtraTabPageAdvanced.Size = new System.Drawing.Size(770, 419);
      xtraTabPageAdvanced.Text = "Erweitert";
      // 
      // dbConnectionControl
      // 
      dbConnectionControl.Catalog = "";
      dbConnectionControl.DbConnection = null;
      dbConnectionControl.IntegratedSecurity = false;
      dbConnectionControl.Location = new System.Drawing.Point(3, 3);
      dbConnectionControl.Name = "dbConnectionControl";
      dbConnectionControl.OracleEnabled = false;
      dbConnectionControl.Password = "";
      dbConnectionControl.Provider = valreza.Data.DatabaseProvider.SqlServer;
      dbConnectionControl.Server = "";
      dbConnectionControl.Size = new System.Drawing.Size(359, 271);
      dbConnectionControl.SubControlsEnabled = false;
      dbConnectionControl.TabIndex = 12;
      dbConnectionControl.User = "";
      dbConnectionControl.VistaDBEnabled = false;
      dbConnectionControl.ChangedDataConnection += dbConnectionControl_ChangedDataConnection;
      // 
      // argumentsTextBox
      // 
      argumentsTextBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      argumentsTextBox.Location = new System.Drawing.Point(12, 464);
      argumentsTextBox.Name = "argumentsTextBox";
      argumentsTextBox.ReadOnly = true;
      argumentsTextBox.Size = new System.Drawing.Size(672, 21);
      argumentsTextBox.TabIndex = 10;
      // 
      // lblOnlyCreateInvoiceAddressData
      // 
      lblOnlyCreateInvoiceAddressData.AutoSize = true;
      lblOnlyCreateInvoiceAddressData.Location = new System.Drawing.Point(3, 86);
      lblOnlyCreateInvoiceAddressData.Name = "lblOnlyCreateInvoiceAddressData";
      lblOnlyCreateInvoiceAddressData.Size = new System.Drawing.Size(163, 13);
      lblOnlyCreateInvoiceAddressData.TabIndex = 23;
      lblOnlyCreateInvoiceAddressData.Text = "/OnlyCreateInvoiceAddressData";
      // 
      // chkOnlyCreateInvoiceAddressData
      // 
      chkOnlyCreateInvoiceAddressData.AutoSize = true;
      chkOnlyCreateInvoiceAddressData.Location = new System.Drawing.Point(167, 85);
      chkOnlyCreateInvoiceAddressData.Name = "chkOnlyCreateInvoiceAddressData";
      chkOnlyCreateInvoiceAddressData.Size = new System.Drawing.Size(15, 14);
      chkOnlyCreateInvoiceAddressData.TabIndex = 22;
      chkOnlyCreateInvoiceAddressData.UseVisualStyleBackColor = true;
      // 
      // MainForm
      // 
      AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      ClientSize = new System.Drawing.Size(800, 500);
      Controls.Add(argumentsTextBox);
      Controls.Add(xtraTabControl1);
      Controls.Add(btnStart);
      Name = "MainForm";
      Text = "Data Sync Console Launcher";
      Load += MainForm_Load;
      ((System.ComponentModel.ISupportInitialize)xtraTabControl1).EndInit();
      xtraTabControl1.ResumeLayout(false);
      xtraTabPageParams.ResumeLayout(false);
      xtraTabPageParams.PerformLayout();
      xtraTabPageAdvanced.ResumeLayout(false);
      ResumeLayout(false);
      PerformLayout();
    }

    #endregion

    private DevExpress.XtraEditors.SimpleButton btnStart;
    private DevExpress.XtraTab.XtraTabControl xtraTabControl1;
    private DevExpress.XtraTab.XtraTabPage xtraTabPageParams;
    private DevExpress.XtraTab.XtraTabPage xtraTabPageAdvanced;
    private System.Windows.Forms.CheckedListBox dataToSyncCheckedListBox;
    private System.Windows.Forms.TextBox clientNumbersToSyncTextBox;
    private System.Windows.Forms.CheckBox doNotCloseOnFinishCheckBox;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label doNotCloseOnFinishLabel;
    private System.Windows.Forms.TextBox argumentsTextBox;
    private System.Windows.Forms.Label forceSyncLabel;
    private System.Windows.Forms.CheckBox forceSyncCheckBox;
    private System.Windows.Forms.CheckedListBox dataNotToSyncCheckedListBox;
    private System.Windows.Forms.Label dataNotToSyncLabel;
    private System.Windows.Forms.Label dataToSyncLabel;
    private valreza.Data.Controls.DBConnectionControl dbConnectionControl;
    private System.Windows.Forms.CheckBox attachDebuggerCheckBox;
    private System.Windows.Forms.Label attachDebuggerLabel;
    private System.Windows.Forms.CheckBox chkOnlyCreateSenderGroups;
    private Label lblOnlySynchronizeOrganizationvalreZaTexts;
    private CheckBox chkOnlySynchronizeOrganizationvalreZaTexts;
    private Label lblOnlyCreateSenderGroups;
    private Label lblOnlyCreateGoodsData;
    private CheckBox chkOnlyCreateGoodsAddressData;
    private Label lblOnlyCreatePersonalAccountData;
    private CheckBox chkOnlyCreatePersonalAccountData;
    private Label lblOnlyCreateReceiverData;
    private CheckBox chkOnlyCreateReceiverData;
  }
}
