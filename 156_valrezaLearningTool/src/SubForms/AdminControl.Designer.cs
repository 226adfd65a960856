namespace valreza.LearningTool.SubForms
{
	/// <summary>
	/// The admin control.
	/// </summary>
	partial class AdminControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private DevExpress.XtraTab.XtraTabControl xtraTabControl;

		private DevExpress.XtraTab.XtraTabPage xtraTabFelder;
		private DevExpress.XtraTab.XtraTabPage xtraTabDuplicateConfig;
		private DevExpress.XtraTab.XtraTabPage xtraTabDokumenttyp;
		private DevExpress.XtraTab.XtraTabPage xtraTabQualitaetssicherung;
		private UI.Admin.Controls.DoctypeEditingControl doctypeEditingControl1;
		private DevExpress.XtraTab.XtraTabPage xtraTabDeveloper;
		private DevExpress.XtraTab.XtraTabPage xtraTabProfil;
		private UI.Admin.Controls.ProfilEditingControl profilEditingControl1;
		private UI.Admin.Controls.DeveloperControl developerControl1;
        private UI.AdminControls.QualityEditingControl qualityEditingControl1;
		private DevExpress.XtraTab.XtraTabPage xtraTabPageTables;
		private UI.Admin.Controls.LineItemEditingControl lineItemEditingControl1;
		private DevExpress.XtraTab.XtraTabPage xtraTabPageFieldTypes;
		private UI.Admin.Controls.Fieldtype.UcFieldTypeConfig ucFieldTypeConfig1;
		private DevExpress.XtraTab.XtraTabPage xtraTabPageVersionHistory;
		private UI.Admin.Controls.VersionHistory.UcVersionHistory ucVersionHistory1;
		private DevExpress.XtraTab.XtraTabPage xtraTabPageSqlQuery;
		private Learning.WinForms.SqlQuery.UcSqlQuery ucSqlQuery;
		private DevExpress.XtraTab.XtraTabPage xtraTabPageDatabaseSize;
		private UI.Admin.Controls.ucDatabaseSize ucDatabaseSize;
		private DevExpress.XtraTab.XtraTabPage xtraTabPageDataSyncHistory;
		private UI.Admin.Controls.DataSyncHistory.ucDataSyncHistory ucDataSyncHistory;
		private DevExpress.XtraTab.XtraTabPage xtraTabPageClients;
		public UI.Admin.Controls.AddressConfigControls.ClientAdminControl clientAdminControl1;
		private DevExpress.XtraTab.XtraTabPage xtraTabPageLicensing;
		private DevExpress.XtraTab.XtraTabPage xtraTabFieldBehaviour;
		private DevExpress.XtraTab.XtraTabPage xtraTabLookup;
		private UI.Admin.Controls.FieldBehaviour.UcFieldBehaviourConfig ucFieldBehaviourConfig1;
		private UI.Admin.Controls.LookupAdminControl lookupAdminControl1;
		private UI.Admin.Controls.FieldEditingControls.UcFieldConfig ucFieldConfig1;
		private Learning.WinForms.DuplicateCheck.DuplicateCheckControl duplicateCheckControl;
		private DevExpress.XtraTab.XtraTabPage xtraTabUserControl;
		private UI.Admin.Controls.Groups.UserAdminControl userAdminControl;
		private DevExpress.XtraTab.XtraTabPage xtraTabGroupControl;
		private UI.Admin.Controls.Groups.GroupAdminControl groupAdminControl1;
		private DevExpress.XtraTab.XtraTabPage xtraTabEmailTrust;
		private UI.Admin.Controls.Email.EmailTrustControl emailTrustControl1;
		private DevExpress.XtraTab.XtraTabPage xtraTabConfigImportExport;
		private Learning.WinForms.ConfigImportExportControl configImportExportControl1;
		private DevExpress.XtraTab.XtraTabPage xtraTabMaintenance;
		private Learning.WinForms.Maintenance.MaintenanceControl maintenanceControl1;
		private DevExpress.XtraTab.XtraTabPage xtraTabDuplicateSearch;
		private Learning.WinForms.DuplicateSearch.DuplicateSearchControl duplicateSearchControl1;
		private DevExpress.XtraTab.XtraTabPage xtraTabScripts;
		private DevExpress.XtraTab.XtraTabPage xtraTabAssemblies;
		private UI.Admin.Controls.ScriptsControl scriptsControl1;
		private UI.Admin.Controls.AssembliesControl assembliesControl1;
		private DevExpress.XtraTab.XtraTabPage xtraTabReports;
		private Learning.WinForms.Reports.ReportAdminControl reportAdminControl;
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.xtraTabControl = new DevExpress.XtraTab.XtraTabControl();
			this.xtraTabProfil = new DevExpress.XtraTab.XtraTabPage();
			this.profilEditingControl1 = new valreza.LearningTool.UI.Admin.Controls.ProfilEditingControl();
			this.xtraTabDokumenttyp = new DevExpress.XtraTab.XtraTabPage();
			this.doctypeEditingControl1 = new valreza.LearningTool.UI.Admin.Controls.DoctypeEditingControl();
			this.xtraTabFelder = new DevExpress.XtraTab.XtraTabPage();
			this.ucFieldConfig1 = new valreza.LearningTool.UI.Admin.Controls.FieldEditingControls.UcFieldConfig();
			this.xtraTabPageFieldTypes = new DevExpress.XtraTab.XtraTabPage();
			this.ucFieldTypeConfig1 = new valreza.LearningTool.UI.Admin.Controls.Fieldtype.UcFieldTypeConfig();
			this.xtraTabFieldBehaviour = new DevExpress.XtraTab.XtraTabPage();
			this.ucFieldBehaviourConfig1 = new valreza.LearningTool.UI.Admin.Controls.FieldBehaviour.UcFieldBehaviourConfig();
			this.xtraTabPageTables = new DevExpress.XtraTab.XtraTabPage();
			this.lineItemEditingControl1 = new valreza.LearningTool.UI.Admin.Controls.LineItemEditingControl();
			this.xtraTabLookup = new DevExpress.XtraTab.XtraTabPage();
			this.lookupAdminControl1 = new valreza.LearningTool.UI.Admin.Controls.LookupAdminControl();
			this.xtraTabPageClients = new DevExpress.XtraTab.XtraTabPage();
			this.clientAdminControl1 = new valreza.LearningTool.UI.Admin.Controls.AddressConfigControls.ClientAdminControl();
			this.xtraTabUserControl = new DevExpress.XtraTab.XtraTabPage();
			this.userAdminControl = new valreza.LearningTool.UI.Admin.Controls.Groups.UserAdminControl();
			this.xtraTabGroupControl = new DevExpress.XtraTab.XtraTabPage();
			this.groupAdminControl1 = new valreza.LearningTool.UI.Admin.Controls.Groups.GroupAdminControl();
			this.xtraTabQualitaetssicherung = new DevExpress.XtraTab.XtraTabPage();
            this.qualityEditingControl1 = new valreza.LearningTool.UI.AdminControls.QualityEditingControl();
			this.xtraTabDeveloper = new DevExpress.XtraTab.XtraTabPage();
			this.developerControl1 = new valreza.LearningTool.UI.Admin.Controls.DeveloperControl();
			this.xtraTabScripts = new DevExpress.XtraTab.XtraTabPage();
			this.scriptsControl1 = new valreza.LearningTool.UI.Admin.Controls.ScriptsControl();
			this.xtraTabAssemblies = new DevExpress.XtraTab.XtraTabPage();
			this.assembliesControl1 = new valreza.LearningTool.UI.Admin.Controls.AssembliesControl();
			this.xtraTabPageLicensing = new DevExpress.XtraTab.XtraTabPage();
			this.xtraTabEmailTrust = new DevExpress.XtraTab.XtraTabPage();
			this.emailTrustControl1 = new valreza.LearningTool.UI.Admin.Controls.Email.EmailTrustControl();
			this.xtraTabDuplicateConfig = new DevExpress.XtraTab.XtraTabPage();
			this.duplicateCheckControl = new valreza.Learning.WinForms.DuplicateCheck.DuplicateCheckControl();
			this.xtraTabDuplicateSearch = new DevExpress.XtraTab.XtraTabPage();
			this.duplicateSearchControl1 = new valreza.Learning.WinForms.DuplicateSearch.DuplicateSearchControl();
			this.xtraTabConfigImportExport = new DevExpress.XtraTab.XtraTabPage();
			this.configImportExportControl1 = new valreza.Learning.WinForms.ConfigImportExportControl();
			this.xtraTabMaintenance = new DevExpress.XtraTab.XtraTabPage();
			this.maintenanceControl1 = new valreza.Learning.WinForms.Maintenance.MaintenanceControl();
			this.xtraTabPageVersionHistory = new DevExpress.XtraTab.XtraTabPage();
			this.ucVersionHistory1 = new valreza.LearningTool.UI.Admin.Controls.VersionHistory.UcVersionHistory();
			this.xtraTabPageDataSyncHistory = new DevExpress.XtraTab.XtraTabPage();
			this.ucDataSyncHistory = new valreza.LearningTool.UI.Admin.Controls.DataSyncHistory.ucDataSyncHistory();
			this.xtraTabPageSqlQuery = new DevExpress.XtraTab.XtraTabPage();
			this.ucSqlQuery = new valreza.Learning.WinForms.SqlQuery.UcSqlQuery();
			this.xtraTabPageDatabaseSize = new DevExpress.XtraTab.XtraTabPage();
			this.ucDatabaseSize = new valreza.LearningTool.UI.Admin.Controls.ucDatabaseSize();
			this.xtraTabReports = new DevExpress.XtraTab.XtraTabPage();
			this.reportAdminControl = new valreza.Learning.WinForms.Reports.ReportAdminControl();
			((System.ComponentModel.ISupportInitialize)(this.xtraTabControl)).BeginInit();
			this.xtraTabControl.SuspendLayout();
			this.xtraTabProfil.SuspendLayout();
			this.xtraTabDokumenttyp.SuspendLayout();
			this.xtraTabFelder.SuspendLayout();
			this.xtraTabPageFieldTypes.SuspendLayout();
			this.xtraTabFieldBehaviour.SuspendLayout();
			this.xtraTabPageTables.SuspendLayout();
			this.xtraTabLookup.SuspendLayout();
			this.xtraTabPageClients.SuspendLayout();
			this.xtraTabUserControl.SuspendLayout();
			this.xtraTabGroupControl.SuspendLayout();
			this.xtraTabQualitaetssicherung.SuspendLayout();
			this.xtraTabDeveloper.SuspendLayout();
			this.xtraTabScripts.SuspendLayout();
			this.xtraTabAssemblies.SuspendLayout();
			this.xtraTabEmailTrust.SuspendLayout();
			this.xtraTabDuplicateConfig.SuspendLayout();
			this.xtraTabDuplicateSearch.SuspendLayout();
			this.xtraTabConfigImportExport.SuspendLayout();
			this.xtraTabMaintenance.SuspendLayout();
			this.xtraTabPageVersionHistory.SuspendLayout();
			this.xtraTabPageDataSyncHistory.SuspendLayout();
			this.xtraTabPageSqlQuery.SuspendLayout();
			this.xtraTabPageDatabaseSize.SuspendLayout();
			this.xtraTabReports.SuspendLayout();
			this.SuspendLayout();
			// 
			// xtraTabControl
			// 
			this.xtraTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.xtraTabControl.Location = new System.Drawing.Point(0, 0);
			this.xtraTabControl.Name = "xtraTabControl";
			this.xtraTabControl.SelectedTabPage = this.xtraTabProfil;
			this.xtraTabControl.Size = new System.Drawing.Size(881, 668);
			this.xtraTabControl.TabIndex = 0;
			this.xtraTabControl.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.xtraTabProfil,
            this.xtraTabDokumenttyp,
            this.xtraTabFelder,
            this.xtraTabPageFieldTypes,
            this.xtraTabFieldBehaviour,
            this.xtraTabPageTables,
            this.xtraTabLookup,
            this.xtraTabPageClients,
            this.xtraTabUserControl,
            this.xtraTabGroupControl,
            this.xtraTabQualitaetssicherung,
            this.xtraTabDeveloper,
            this.xtraTabScripts,
            this.xtraTabAssemblies,
            this.xtraTabPageLicensing,
            this.xtraTabEmailTrust,
            this.xtraTabDuplicateConfig,
            this.xtraTabDuplicateSearch,
            this.xtraTabConfigImportExport,
            this.xtraTabMaintenance,
            this.xtraTabPageVersionHistory,
            this.xtraTabPageDataSyncHistory,
            this.xtraTabPageSqlQuery,
            this.xtraTabPageDatabaseSize,
            this.xtraTabReports});
			this.xtraTabControl.SelectedPageChanged += new DevExpress.XtraTab.TabPageChangedEventHandler(this.xtraTabControl_SelectedPageChanged);
			this.xtraTabControl.SelectedPageChanging += new DevExpress.XtraTab.TabPageChangingEventHandler(this.xtraTabControl_SelectedPageChanging);
			// 
			// xtraTabProfil
			// 
			this.xtraTabProfil.AutoScroll = true;
			this.xtraTabProfil.Controls.Add(this.profilEditingControl1);
			this.xtraTabProfil.Name = "xtraTabProfil";
			this.xtraTabProfil.Size = new System.Drawing.Size(875, 640);
			this.xtraTabProfil.Text = "Profil";
			// 
			// profilEditingControl1
			// 
			this.profilEditingControl1.AutoScroll = true;
			this.profilEditingControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.profilEditingControl1.Location = new System.Drawing.Point(0, 0);
			this.profilEditingControl1.Margin = new System.Windows.Forms.Padding(5);
			this.profilEditingControl1.MinimumSize = new System.Drawing.Size(634, 576);
			this.profilEditingControl1.Name = "profilEditingControl1";
			this.profilEditingControl1.Prefix = null;
			this.profilEditingControl1.Size = new System.Drawing.Size(875, 640);
			this.profilEditingControl1.TabIndex = 0;
			// 
			// xtraTabDokumenttyp
			// 
			this.xtraTabDokumenttyp.AutoScroll = true;
			this.xtraTabDokumenttyp.Controls.Add(this.doctypeEditingControl1);
			this.xtraTabDokumenttyp.Name = "xtraTabDokumenttyp";
			this.xtraTabDokumenttyp.Size = new System.Drawing.Size(875, 640);
			this.xtraTabDokumenttyp.Text = "Dokumenttypen";
			// 
			// doctypeEditingControl1
			// 
			this.doctypeEditingControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.doctypeEditingControl1.Location = new System.Drawing.Point(0, 0);
			this.doctypeEditingControl1.Margin = new System.Windows.Forms.Padding(5);
			this.doctypeEditingControl1.MinimumSize = new System.Drawing.Size(717, 501);
			this.doctypeEditingControl1.Name = "doctypeEditingControl1";
			this.doctypeEditingControl1.Prefix = null;
			this.doctypeEditingControl1.Size = new System.Drawing.Size(875, 640);
			this.doctypeEditingControl1.TabIndex = 0;
			this.doctypeEditingControl1.Tables = null;
			// 
			// xtraTabFelder
			// 
			this.xtraTabFelder.AutoScroll = true;
			this.xtraTabFelder.Controls.Add(this.ucFieldConfig1);
			this.xtraTabFelder.Name = "xtraTabFelder";
			this.xtraTabFelder.Size = new System.Drawing.Size(875, 640);
			this.xtraTabFelder.Text = "Felder";
			// 
			// ucFieldConfig1
			// 
			this.ucFieldConfig1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ucFieldConfig1.Location = new System.Drawing.Point(0, 0);
			this.ucFieldConfig1.Margin = new System.Windows.Forms.Padding(5);
			this.ucFieldConfig1.Name = "ucFieldConfig1";
			this.ucFieldConfig1.Prefix = null;
			this.ucFieldConfig1.Size = new System.Drawing.Size(875, 640);
			this.ucFieldConfig1.TabIndex = 0;
			// 
			// xtraTabPageFieldTypes
			// 
			this.xtraTabPageFieldTypes.AutoScroll = true;
			this.xtraTabPageFieldTypes.Controls.Add(this.ucFieldTypeConfig1);
			this.xtraTabPageFieldTypes.Name = "xtraTabPageFieldTypes";
			this.xtraTabPageFieldTypes.Size = new System.Drawing.Size(875, 640);
			this.xtraTabPageFieldTypes.Text = "Feldtypen";
			// 
			// ucFieldTypeConfig1
			// 
			this.ucFieldTypeConfig1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.ucFieldTypeConfig1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ucFieldTypeConfig1.Location = new System.Drawing.Point(0, 0);
			this.ucFieldTypeConfig1.Margin = new System.Windows.Forms.Padding(5);
			this.ucFieldTypeConfig1.Name = "ucFieldTypeConfig1";
			this.ucFieldTypeConfig1.Prefix = null;
			this.ucFieldTypeConfig1.Size = new System.Drawing.Size(875, 640);
			this.ucFieldTypeConfig1.TabIndex = 0;
			// 
			// xtraTabFieldBehaviour
			// 
			this.xtraTabFieldBehaviour.AutoScroll = true;
			this.xtraTabFieldBehaviour.Controls.Add(this.ucFieldBehaviourConfig1);
			this.xtraTabFieldBehaviour.Name = "xtraTabFieldBehaviour";
			this.xtraTabFieldBehaviour.Size = new System.Drawing.Size(875, 640);
			this.xtraTabFieldBehaviour.Text = "Erfassungsverhalten";
			// 
			// ucFieldBehaviourConfig1
			// 
			this.ucFieldBehaviourConfig1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ucFieldBehaviourConfig1.Location = new System.Drawing.Point(0, 0);
			this.ucFieldBehaviourConfig1.Margin = new System.Windows.Forms.Padding(5);
			this.ucFieldBehaviourConfig1.Name = "ucFieldBehaviourConfig1";
			this.ucFieldBehaviourConfig1.Prefix = null;
			this.ucFieldBehaviourConfig1.Size = new System.Drawing.Size(875, 640);
			this.ucFieldBehaviourConfig1.TabIndex = 0;
			// 
			// xtraTabPageTables
			// 
			this.xtraTabPageTables.AutoScroll = true;
			this.xtraTabPageTables.Controls.Add(this.lineItemEditingControl1);
			this.xtraTabPageTables.Name = "xtraTabPageTables";
			this.xtraTabPageTables.Size = new System.Drawing.Size(875, 640);
			this.xtraTabPageTables.Text = "Tabellen";
			// 
			// lineItemEditingControl1
			// 
			this.lineItemEditingControl1.AutoScroll = true;
			this.lineItemEditingControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lineItemEditingControl1.Location = new System.Drawing.Point(0, 0);
			this.lineItemEditingControl1.Margin = new System.Windows.Forms.Padding(5);
			this.lineItemEditingControl1.MinimumSize = new System.Drawing.Size(634, 576);
			this.lineItemEditingControl1.Name = "lineItemEditingControl1";
			this.lineItemEditingControl1.Prefix = null;
			this.lineItemEditingControl1.Size = new System.Drawing.Size(875, 640);
			this.lineItemEditingControl1.TabIndex = 0;
			// 
			// xtraTabLookup
			// 
			this.xtraTabLookup.AutoScroll = true;
			this.xtraTabLookup.Controls.Add(this.lookupAdminControl1);
			this.xtraTabLookup.Name = "xtraTabLookup";
			this.xtraTabLookup.Size = new System.Drawing.Size(875, 640);
			this.xtraTabLookup.Text = "Wenn-Dann-Regeln";
			// 
			// lookupAdminControl1
			// 
			this.lookupAdminControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lookupAdminControl1.Location = new System.Drawing.Point(0, 0);
			this.lookupAdminControl1.Margin = new System.Windows.Forms.Padding(5);
			this.lookupAdminControl1.Name = "lookupAdminControl1";
			this.lookupAdminControl1.Prefix = null;
			this.lookupAdminControl1.Size = new System.Drawing.Size(875, 640);
			this.lookupAdminControl1.TabIndex = 0;
			// 
			// xtraTabPageClients
			// 
			this.xtraTabPageClients.AutoScroll = true;
			this.xtraTabPageClients.Controls.Add(this.clientAdminControl1);
			this.xtraTabPageClients.Name = "xtraTabPageClients";
			this.xtraTabPageClients.Size = new System.Drawing.Size(875, 640);
			this.xtraTabPageClients.Text = "Firmen";
			// 
			// clientAdminControl1
			// 
			this.clientAdminControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.clientAdminControl1.Location = new System.Drawing.Point(0, 0);
			this.clientAdminControl1.Margin = new System.Windows.Forms.Padding(5);
			this.clientAdminControl1.Name = "clientAdminControl1";
			this.clientAdminControl1.Prefix = null;
			this.clientAdminControl1.Size = new System.Drawing.Size(875, 640);
			this.clientAdminControl1.TabIndex = 0;
			// 
			// xtraTabUserControl
			// 
			this.xtraTabUserControl.AutoScroll = true;
			this.xtraTabUserControl.Controls.Add(this.userAdminControl);
			this.xtraTabUserControl.Name = "xtraTabUserControl";
			this.xtraTabUserControl.Size = new System.Drawing.Size(875, 640);
			this.xtraTabUserControl.Text = "Benutzer";
			// 
			// userAdminControl
			// 
			this.userAdminControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.userAdminControl.Location = new System.Drawing.Point(0, 0);
			this.userAdminControl.Margin = new System.Windows.Forms.Padding(12);
			this.userAdminControl.Name = "userAdminControl";
			this.userAdminControl.Prefix = null;
			this.userAdminControl.Size = new System.Drawing.Size(875, 640);
			this.userAdminControl.TabIndex = 0;
			// 
			// xtraTabGroupControl
			// 
			this.xtraTabGroupControl.AutoScroll = true;
			this.xtraTabGroupControl.Controls.Add(this.groupAdminControl1);
			this.xtraTabGroupControl.Name = "xtraTabGroupControl";
			this.xtraTabGroupControl.Size = new System.Drawing.Size(875, 640);
			this.xtraTabGroupControl.Text = "Benutzergruppen";
			// 
			// groupAdminControl1
			// 
			this.groupAdminControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupAdminControl1.Location = new System.Drawing.Point(0, 0);
			this.groupAdminControl1.Margin = new System.Windows.Forms.Padding(4);
			this.groupAdminControl1.Name = "groupAdminControl1";
			this.groupAdminControl1.Prefix = null;
			this.groupAdminControl1.Size = new System.Drawing.Size(875, 640);
			this.groupAdminControl1.TabIndex = 0;
			// 
			// xtraTabQualitaetssicherung
			// 
			this.xtraTabQualitaetssicherung.AutoScroll = true;
			this.xtraTabQualitaetssicherung.Controls.Add(this.qualityEditingControl1);
			this.xtraTabQualitaetssicherung.Name = "xtraTabQualitaetssicherung";
			this.xtraTabQualitaetssicherung.PageVisible = false;
			this.xtraTabQualitaetssicherung.Size = new System.Drawing.Size(875, 640);
			this.xtraTabQualitaetssicherung.Text = "Qualitätssicherung";
			// 
			// qualityEditingControl1
			// 
			this.qualityEditingControl1.AnzahlFelder = 80;
			this.qualityEditingControl1.ClearNoneDarkFields = false;
			this.qualityEditingControl1.DarkInCompletion = true;
			this.qualityEditingControl1.DarkProcessingEnabled = true;
			this.qualityEditingControl1.Location = new System.Drawing.Point(11, 4);
			this.qualityEditingControl1.Margin = new System.Windows.Forms.Padding(5);
			this.qualityEditingControl1.Name = "qualityEditingControl1";
			this.qualityEditingControl1.Percent = new decimal(new int[] {
            97,
            0,
            0,
            0});
			this.qualityEditingControl1.Prefix = null;
			this.qualityEditingControl1.Size = new System.Drawing.Size(273, 291);
			this.qualityEditingControl1.TabIndex = 0;
			// 
			// xtraTabDeveloper
			// 
			this.xtraTabDeveloper.Appearance.Header.BackColor = System.Drawing.Color.Yellow;
			this.xtraTabDeveloper.Appearance.Header.Options.UseBackColor = true;
			this.xtraTabDeveloper.Appearance.HeaderActive.BackColor = System.Drawing.Color.Yellow;
			this.xtraTabDeveloper.Appearance.HeaderActive.Options.UseBackColor = true;
			this.xtraTabDeveloper.Appearance.HeaderDisabled.BackColor = System.Drawing.Color.Yellow;
			this.xtraTabDeveloper.Appearance.HeaderDisabled.Options.UseBackColor = true;
			this.xtraTabDeveloper.Appearance.HeaderHotTracked.BackColor = System.Drawing.Color.Yellow;
			this.xtraTabDeveloper.Appearance.HeaderHotTracked.Options.UseBackColor = true;
			this.xtraTabDeveloper.Appearance.PageClient.BackColor = System.Drawing.Color.Yellow;
			this.xtraTabDeveloper.Appearance.PageClient.Options.UseBackColor = true;
			this.xtraTabDeveloper.AutoScroll = true;
			this.xtraTabDeveloper.Controls.Add(this.developerControl1);
			this.xtraTabDeveloper.Name = "xtraTabDeveloper";
			this.xtraTabDeveloper.Size = new System.Drawing.Size(875, 640);
			this.xtraTabDeveloper.Text = "Entwickler";
			// 
			// developerControl1
			// 
			this.developerControl1.AutoScroll = true;
			this.developerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.developerControl1.Location = new System.Drawing.Point(0, 0);
			this.developerControl1.Margin = new System.Windows.Forms.Padding(5);
			this.developerControl1.MinimumSize = new System.Drawing.Size(634, 576);
			this.developerControl1.Name = "developerControl1";
			this.developerControl1.Prefix = null;
			this.developerControl1.Size = new System.Drawing.Size(875, 640);
			this.developerControl1.TabIndex = 0;
			// 
			// xtraTabScripts
			// 
			this.xtraTabScripts.Controls.Add(this.scriptsControl1);
			this.xtraTabScripts.Name = "xtraTabScripts";
			this.xtraTabScripts.Size = new System.Drawing.Size(875, 640);
			this.xtraTabScripts.Text = "Skripte";
			// 
			// scriptsControl1
			// 
			this.scriptsControl1.Location = new System.Drawing.Point(0, 0);
			this.scriptsControl1.Name = "scriptsControl1";
			this.scriptsControl1.Prefix = null;
			this.scriptsControl1.Size = new System.Drawing.Size(871, 636);
			this.scriptsControl1.TabIndex = 0;
			// 
			// xtraTabAssemblies
			// 
			this.xtraTabAssemblies.Controls.Add(this.assembliesControl1);
			this.xtraTabAssemblies.Name = "xtraTabAssemblies";
			this.xtraTabAssemblies.Size = new System.Drawing.Size(875, 640);
			this.xtraTabAssemblies.Text = "Erweiterungsmodule";
			// 
			// assembliesControl1
			// 
			this.assembliesControl1.Location = new System.Drawing.Point(3, 3);
			this.assembliesControl1.Name = "assembliesControl1";
			this.assembliesControl1.Prefix = null;
			this.assembliesControl1.Size = new System.Drawing.Size(868, 613);
			this.assembliesControl1.TabIndex = 26;
			// 
			// xtraTabPageLicensing
			// 
			this.xtraTabPageLicensing.AutoScroll = true;
			this.xtraTabPageLicensing.Name = "xtraTabPageLicensing";
			this.xtraTabPageLicensing.Size = new System.Drawing.Size(875, 640);
			this.xtraTabPageLicensing.Text = "Lizensierung";
			// 
			// xtraTabEmailTrust
			// 
			this.xtraTabEmailTrust.AutoScroll = true;
			this.xtraTabEmailTrust.Controls.Add(this.emailTrustControl1);
			this.xtraTabEmailTrust.Name = "xtraTabEmailTrust";
			this.xtraTabEmailTrust.Size = new System.Drawing.Size(875, 640);
			this.xtraTabEmailTrust.Text = "EMail Filter";
			// 
			// emailTrustControl1
			// 
			this.emailTrustControl1.Location = new System.Drawing.Point(3, 3);
			this.emailTrustControl1.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
			this.emailTrustControl1.Name = "emailTrustControl1";
			this.emailTrustControl1.Prefix = null;
			this.emailTrustControl1.Size = new System.Drawing.Size(710, 439);
			this.emailTrustControl1.TabIndex = 0;
			// 
			// xtraTabDuplicateConfig
			// 
			this.xtraTabDuplicateConfig.AutoScroll = true;
			this.xtraTabDuplicateConfig.Controls.Add(this.duplicateCheckControl);
			this.xtraTabDuplicateConfig.Name = "xtraTabDuplicateConfig";
			this.xtraTabDuplicateConfig.Size = new System.Drawing.Size(875, 640);
			this.xtraTabDuplicateConfig.Text = "Doublettenprüfung";
			// 
			// duplicateCheckControl
			// 
			this.duplicateCheckControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.duplicateCheckControl.Location = new System.Drawing.Point(0, 0);
			this.duplicateCheckControl.Margin = new System.Windows.Forms.Padding(5);
			this.duplicateCheckControl.Name = "duplicateCheckControl";
			this.duplicateCheckControl.Prefix = null;
			this.duplicateCheckControl.Size = new System.Drawing.Size(875, 640);
			this.duplicateCheckControl.TabIndex = 0;
			// 
			// xtraTabDuplicateSearch
			// 
			this.xtraTabDuplicateSearch.Controls.Add(this.duplicateSearchControl1);
			this.xtraTabDuplicateSearch.Name = "xtraTabDuplicateSearch";
			this.xtraTabDuplicateSearch.Size = new System.Drawing.Size(875, 640);
			this.xtraTabDuplicateSearch.Text = "Doublettensuche";
			// 
			// duplicateSearchControl1
			// 
			this.duplicateSearchControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.duplicateSearchControl1.Location = new System.Drawing.Point(0, 0);
			this.duplicateSearchControl1.Name = "duplicateSearchControl1";
			this.duplicateSearchControl1.Prefix = null;
			this.duplicateSearchControl1.Size = new System.Drawing.Size(875, 640);
			this.duplicateSearchControl1.TabIndex = 24;
			// 
			// xtraTabConfigImportExport
			// 
			this.xtraTabConfigImportExport.Controls.Add(this.configImportExportControl1);
			this.xtraTabConfigImportExport.Name = "xtraTabConfigImportExport";
			this.xtraTabConfigImportExport.Size = new System.Drawing.Size(875, 640);
			this.xtraTabConfigImportExport.Text = "Konfigurationen";
			// 
			// configImportExportControl1
			// 
			this.configImportExportControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.configImportExportControl1.Location = new System.Drawing.Point(0, 0);
			this.configImportExportControl1.Name = "configImportExportControl1";
			this.configImportExportControl1.Prefix = null;
			this.configImportExportControl1.Size = new System.Drawing.Size(875, 640);
			this.configImportExportControl1.TabIndex = 0;
			// 
			// xtraTabMaintenance
			// 
			this.xtraTabMaintenance.Controls.Add(this.maintenanceControl1);
			this.xtraTabMaintenance.Name = "xtraTabMaintenance";
			this.xtraTabMaintenance.Size = new System.Drawing.Size(875, 640);
			this.xtraTabMaintenance.Text = "Wartungsmodus";
			// 
			// maintenanceControl1
			// 
			this.maintenanceControl1.AutoSize = true;
			this.maintenanceControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.maintenanceControl1.Location = new System.Drawing.Point(3, 3);
			this.maintenanceControl1.Name = "maintenanceControl1";
			this.maintenanceControl1.Prefix = null;
			this.maintenanceControl1.Size = new System.Drawing.Size(736, 462);
			this.maintenanceControl1.TabIndex = 0;
			// 
			// xtraTabPageVersionHistory
			// 
			this.xtraTabPageVersionHistory.AutoScroll = true;
			this.xtraTabPageVersionHistory.Controls.Add(this.ucVersionHistory1);
			this.xtraTabPageVersionHistory.MaximumSize = new System.Drawing.Size(1600, 1600);
			this.xtraTabPageVersionHistory.MinimumSize = new System.Drawing.Size(800, 600);
			this.xtraTabPageVersionHistory.Name = "xtraTabPageVersionHistory";
			this.xtraTabPageVersionHistory.Size = new System.Drawing.Size(875, 640);
			this.xtraTabPageVersionHistory.Text = "Versionsverlauf";
			// 
			// ucVersionHistory1
			// 
			this.ucVersionHistory1.AutoScroll = true;
			this.ucVersionHistory1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ucVersionHistory1.Location = new System.Drawing.Point(0, 0);
			this.ucVersionHistory1.Margin = new System.Windows.Forms.Padding(5);
			this.ucVersionHistory1.Name = "ucVersionHistory1";
			this.ucVersionHistory1.Prefix = null;
			this.ucVersionHistory1.Size = new System.Drawing.Size(875, 640);
			this.ucVersionHistory1.TabIndex = 0;
			// 
			// xtraTabPageDataSyncHistory
			// 
			this.xtraTabPageDataSyncHistory.AutoScroll = true;
			this.xtraTabPageDataSyncHistory.Controls.Add(this.ucDataSyncHistory);
			this.xtraTabPageDataSyncHistory.MaximumSize = new System.Drawing.Size(1600, 1600);
			this.xtraTabPageDataSyncHistory.MinimumSize = new System.Drawing.Size(800, 600);
			this.xtraTabPageDataSyncHistory.Name = "xtraTabPageDataSyncHistory";
			this.xtraTabPageDataSyncHistory.Size = new System.Drawing.Size(875, 640);
			this.xtraTabPageDataSyncHistory.Text = "DataSyncHistory";
			// 
			// ucDataSyncHistory
			// 
			this.ucDataSyncHistory.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ucDataSyncHistory.Location = new System.Drawing.Point(0, 0);
			this.ucDataSyncHistory.Margin = new System.Windows.Forms.Padding(5);
			this.ucDataSyncHistory.Name = "ucDataSyncHistory";
			this.ucDataSyncHistory.Prefix = null;
			this.ucDataSyncHistory.Size = new System.Drawing.Size(875, 640);
			this.ucDataSyncHistory.TabIndex = 0;
			// 
			// xtraTabPageSqlQuery
			// 
			this.xtraTabPageSqlQuery.AutoScroll = true;
			this.xtraTabPageSqlQuery.Controls.Add(this.ucSqlQuery);
			this.xtraTabPageSqlQuery.MaximumSize = new System.Drawing.Size(1600, 1600);
			this.xtraTabPageSqlQuery.MinimumSize = new System.Drawing.Size(800, 600);
			this.xtraTabPageSqlQuery.Name = "xtraTabPageSqlQuery";
			this.xtraTabPageSqlQuery.Size = new System.Drawing.Size(875, 640);
			this.xtraTabPageSqlQuery.Text = "SQL-Abfrage";
			// 
			// ucSqlQuery
			// 
			this.ucSqlQuery.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ucSqlQuery.Location = new System.Drawing.Point(0, 0);
			this.ucSqlQuery.Margin = new System.Windows.Forms.Padding(5);
			this.ucSqlQuery.Name = "ucSqlQuery";
			this.ucSqlQuery.Prefix = null;
			this.ucSqlQuery.Size = new System.Drawing.Size(875, 640);
			this.ucSqlQuery.TabIndex = 0;
			// 
			// xtraTabPageDatabaseSize
			// 
			this.xtraTabPageDatabaseSize.AutoScroll = true;
			this.xtraTabPageDatabaseSize.Controls.Add(this.ucDatabaseSize);
			this.xtraTabPageDatabaseSize.MaximumSize = new System.Drawing.Size(1600, 1600);
			this.xtraTabPageDatabaseSize.MinimumSize = new System.Drawing.Size(800, 600);
			this.xtraTabPageDatabaseSize.Name = "xtraTabPageDatabaseSize";
			this.xtraTabPageDatabaseSize.Size = new System.Drawing.Size(875, 640);
			this.xtraTabPageDatabaseSize.Text = "Größe der Datenbank";
			// 
			// ucDatabaseSize
			// 
			this.ucDatabaseSize.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ucDatabaseSize.Location = new System.Drawing.Point(0, 0);
			this.ucDatabaseSize.Margin = new System.Windows.Forms.Padding(5);
			this.ucDatabaseSize.Name = "ucDatabaseSize";
			this.ucDatabaseSize.Prefix = null;
			this.ucDatabaseSize.Size = new System.Drawing.Size(875, 640);
			this.ucDatabaseSize.TabIndex = 0;
			// 
			// xtraTabReports
			// 
			this.xtraTabReports.Controls.Add(this.reportAdminControl);
			this.xtraTabReports.Name = "xtraTabReports";
			this.xtraTabReports.PageVisible = false;
			this.xtraTabReports.Size = new System.Drawing.Size(875, 640);
			this.xtraTabReports.Text = "Reports";
			// 
			// reportAdminControl
			// 
			this.reportAdminControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.reportAdminControl.Location = new System.Drawing.Point(0, 0);
			this.reportAdminControl.Name = "reportAdminControl";
			this.reportAdminControl.Prefix = null;
			this.reportAdminControl.Size = new System.Drawing.Size(875, 640);
			this.reportAdminControl.TabIndex = 0;
			// 
			// AdminControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.xtraTabControl);
			this.Margin = new System.Windows.Forms.Padding(4);
			this.Name = "AdminControl";
			this.Size = new System.Drawing.Size(881, 668);
			((System.ComponentModel.ISupportInitialize)(this.xtraTabControl)).EndInit();
			this.xtraTabControl.ResumeLayout(false);
			this.xtraTabProfil.ResumeLayout(false);
			this.xtraTabDokumenttyp.ResumeLayout(false);
			this.xtraTabFelder.ResumeLayout(false);
			this.xtraTabPageFieldTypes.ResumeLayout(false);
			this.xtraTabFieldBehaviour.ResumeLayout(false);
			this.xtraTabPageTables.ResumeLayout(false);
			this.xtraTabLookup.ResumeLayout(false);
			this.xtraTabPageClients.ResumeLayout(false);
			this.xtraTabUserControl.ResumeLayout(false);
			this.xtraTabGroupControl.ResumeLayout(false);
			this.xtraTabQualitaetssicherung.ResumeLayout(false);
			this.xtraTabDeveloper.ResumeLayout(false);
			this.xtraTabScripts.ResumeLayout(false);
			this.xtraTabAssemblies.ResumeLayout(false);
			this.xtraTabEmailTrust.ResumeLayout(false);
			this.xtraTabDuplicateConfig.ResumeLayout(false);
			this.xtraTabDuplicateSearch.ResumeLayout(false);
			this.xtraTabConfigImportExport.ResumeLayout(false);
			this.xtraTabMaintenance.ResumeLayout(false);
			this.xtraTabMaintenance.PerformLayout();
			this.xtraTabPageVersionHistory.ResumeLayout(false);
			this.xtraTabPageDataSyncHistory.ResumeLayout(false);
			this.xtraTabPageSqlQuery.ResumeLayout(false);
			this.xtraTabPageDatabaseSize.ResumeLayout(false);
			this.xtraTabReports.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion
    }
}
