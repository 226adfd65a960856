namespace valreza.CompletionV2.WinForm.Supplier
{
	partial class ContactSearchForm
	{
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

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

		private void InitializeComponent()
		{
			this.gridControlSearch = new DevExpress.XtraGrid.GridControl();
			this.gridViewSearch = new DevExpress.XtraGrid.Views.Grid.GridView();
			this.supplierRefIdColumn = new DevExpress.XtraGrid.Columns.GridColumn();
			this.nameColumn = new DevExpress.XtraGrid.Columns.GridColumn();
			this.StreetColumn = new DevExpress.XtraGrid.Columns.GridColumn();
			this.houseNoColumn = new DevExpress.XtraGrid.Columns.GridColumn();
			this.zipColumn = new DevExpress.XtraGrid.Columns.GridColumn();
			this.cityColumn = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gbxSearchParameter = new System.Windows.Forms.GroupBox();
			this.btnNewSearch = new DevExpress.XtraEditors.SimpleButton();
			this.lblSupplierHausNo = new System.Windows.Forms.Label();
			this.txtSupplierHausNo = new System.Windows.Forms.TextBox();
			this.lblTitle = new System.Windows.Forms.Label();
			this.lblSupplierCity = new System.Windows.Forms.Label();
			this.txtSupplierCity = new System.Windows.Forms.TextBox();
			this.lblSupplierZip = new System.Windows.Forms.Label();
			this.txtSupplierZip = new System.Windows.Forms.TextBox();
			this.lblSupplierStreet = new System.Windows.Forms.Label();
			this.txtSupplierStreet = new System.Windows.Forms.TextBox();
			this.lblSupplierName = new System.Windows.Forms.Label();
			this.txtSupplierName = new System.Windows.Forms.TextBox();
			this.lblSupplierNumber = new System.Windows.Forms.Label();
			this.txtSupplierNumber = new System.Windows.Forms.TextBox();
			((System.ComponentModel.ISupportInitialize)(this.gridControlSearch)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridViewSearch)).BeginInit();
			this.gbxSearchParameter.SuspendLayout();
			this.SuspendLayout();
			// 
			// gridControlSearch
			// 
			this.gridControlSearch.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gridControlSearch.Location = new System.Drawing.Point(0, 160);
			this.gridControlSearch.MainView = this.gridViewSearch;
			this.gridControlSearch.Name = "gridControlSearch";
			this.gridControlSearch.Size = new System.Drawing.Size(1103, 443);
			this.gridControlSearch.TabIndex = 0;
			this.gridControlSearch.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
			this.gridViewSearch});
			this.gridControlSearch.DoubleClick += new System.EventHandler(this.gridControlSearch_DoubleClick);
			// 
			// gridViewSearch
			// 
			this.gridViewSearch.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
			this.supplierRefIdColumn,
			this.nameColumn,
			this.StreetColumn,
			this.houseNoColumn,
			this.zipColumn,
			this.cityColumn});
			this.gridViewSearch.GridControl = this.gridControlSearch;
			this.gridViewSearch.Name = "gridViewSearch";
			this.gridViewSearch.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridViewSearch_KeyDown);
			// 
			// supplierRefIdColumn
			// 
			this.supplierRefIdColumn.Caption = "Nummer";
			this.supplierRefIdColumn.FieldName = "ExternalNumber";
			this.supplierRefIdColumn.Name = "supplierRefIdColumn";
			this.supplierRefIdColumn.Visible = true;
			this.supplierRefIdColumn.VisibleIndex = 0;
			// 
			// nameColumn
			// 
			this.nameColumn.Caption = "Name";
			this.nameColumn.FieldName = "Address.Name";
			this.nameColumn.Name = "nameColumn";
			this.nameColumn.Visible = true;
			this.nameColumn.VisibleIndex = 1;
			// 
			// StreetColumn
			// 
			this.StreetColumn.Caption = "Street";
			this.StreetColumn.FieldName = "Address.Street";
			this.StreetColumn.Name = "StreetColumn";
			this.StreetColumn.Visible = true;
			this.StreetColumn.VisibleIndex = 2;
			// 
			// houseNoColumn
			// 
			this.houseNoColumn.Caption = "Hausnummer";
			this.houseNoColumn.FieldName = "Address.HouseNo";
			this.houseNoColumn.Name = "houseNoColumn";
			// 
			// zipColumn
			// 
			this.zipColumn.Caption = "PLZ";
			this.zipColumn.FieldName = "Address.Zip";
			this.zipColumn.Name = "zipColumn";
			this.zipColumn.Visible = true;
			this.zipColumn.VisibleIndex = 3;
			// 
			// cityColumn
			// 
			this.cityColumn.Caption = "Stadt";
			this.cityColumn.FieldName = "Address.City";
			this.cityColumn.Name = "cityColumn";
			this.cityColumn.Visible = true;
			this.cityColumn.VisibleIndex = 4;
			// 
			// gbxSearchParameter
			// 
			this.gbxSearchParameter.Controls.Add(this.btnNewSearch);
			this.gbxSearchParameter.Controls.Add(this.lblSupplierHausNo);
			this.gbxSearchParameter.Controls.Add(this.txtSupplierHausNo);
			this.gbxSearchParameter.Controls.Add(this.lblTitle);
			this.gbxSearchParameter.Controls.Add(this.lblSupplierCity);
			this.gbxSearchParameter.Controls.Add(this.txtSupplierCity);
			this.gbxSearchParameter.Controls.Add(this.lblSupplierZip);
			this.gbxSearchParameter.Controls.Add(this.txtSupplierZip);
			this.gbxSearchParameter.Controls.Add(this.lblSupplierStreet);
			this.gbxSearchParameter.Controls.Add(this.txtSupplierStreet);
			this.gbxSearchParameter.Controls.Add(this.lblSupplierName);
			this.gbxSearchParameter.Controls.Add(this.txtSupplierName);
			this.gbxSearchParameter.Controls.Add(this.lblSupplierNumber);
			this.gbxSearchParameter.Controls.Add(this.txtSupplierNumber);
			this.gbxSearchParameter.Dock = System.Windows.Forms.DockStyle.Top;
			this.gbxSearchParameter.Location = new System.Drawing.Point(0, 0);
			this.gbxSearchParameter.Name = "gbxSearchParameter";
			this.gbxSearchParameter.Size = new System.Drawing.Size(1103, 160);
			this.gbxSearchParameter.TabIndex = 1;
			this.gbxSearchParameter.TabStop = false;
			this.gbxSearchParameter.Text = "Suchkriterien";
			this.gbxSearchParameter.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.gbxSearchParameter_PreviewKeyDown);
			// 
			// btnNewSearch
			// 
			this.btnNewSearch.Location = new System.Drawing.Point(294, 41);
			this.btnNewSearch.Name = "btnNewSearch";
			this.btnNewSearch.Size = new System.Drawing.Size(109, 23);
			this.btnNewSearch.TabIndex = 7;
			this.btnNewSearch.Text = "Erneut suchen";
			this.btnNewSearch.Click += new System.EventHandler(this.btnNewSearch_Click);
			// 
			// lblSupplierHausNo
			// 
			this.lblSupplierHausNo.AutoSize = true;
			this.lblSupplierHausNo.Location = new System.Drawing.Point(341, 111);
			this.lblSupplierHausNo.Name = "lblSupplierHausNo";
			this.lblSupplierHausNo.Size = new System.Drawing.Size(21, 13);
			this.lblSupplierHausNo.TabIndex = 70;
			this.lblSupplierHausNo.Text = "Nr:";
			this.lblSupplierHausNo.Visible = false;
			// 
			// txtSupplierHausNo
			// 
			this.txtSupplierHausNo.Location = new System.Drawing.Point(362, 107);
			this.txtSupplierHausNo.Name = "txtSupplierHausNo";
			this.txtSupplierHausNo.Size = new System.Drawing.Size(41, 20);
			this.txtSupplierHausNo.TabIndex = 4;
			this.txtSupplierHausNo.Visible = false;
			// 
			// lblTitle
			// 
			this.lblTitle.AutoSize = true;
			this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, 0);
			this.lblTitle.Location = new System.Drawing.Point(18, 19);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(55, 13);
			this.lblTitle.TabIndex = 68;
			this.lblTitle.Text = "Kontakt:";
			// 
			// lblSupplierCity
			// 
			this.lblSupplierCity.AutoSize = true;
			this.lblSupplierCity.Location = new System.Drawing.Point(206, 137);
			this.lblSupplierCity.Name = "lblSupplierCity";
			this.lblSupplierCity.Size = new System.Drawing.Size(24, 13);
			this.lblSupplierCity.TabIndex = 67;
			this.lblSupplierCity.Text = "Ort:";
			// 
			// txtSupplierCity
			// 
			this.txtSupplierCity.Location = new System.Drawing.Point(236, 133);
			this.txtSupplierCity.Name = "txtSupplierCity";
			this.txtSupplierCity.Size = new System.Drawing.Size(167, 20);
			this.txtSupplierCity.TabIndex = 6;
			// 
			// lblSupplierZip
			// 
			this.lblSupplierZip.AutoSize = true;
			this.lblSupplierZip.Location = new System.Drawing.Point(19, 137);
			this.lblSupplierZip.Name = "lblSupplierZip";
			this.lblSupplierZip.Size = new System.Drawing.Size(63, 13);
			this.lblSupplierZip.TabIndex = 65;
			this.lblSupplierZip.Text = "Postleitzahl:";
			// 
			// txtSupplierZip
			// 
			this.txtSupplierZip.Location = new System.Drawing.Point(102, 134);
			this.txtSupplierZip.Name = "txtSupplierZip";
			this.txtSupplierZip.Size = new System.Drawing.Size(80, 20);
			this.txtSupplierZip.TabIndex = 5;
			// 
			// lblSupplierStreet
			// 
			this.lblSupplierStreet.AutoSize = true;
			this.lblSupplierStreet.Location = new System.Drawing.Point(19, 111);
			this.lblSupplierStreet.Name = "lblSupplierStreet";
			this.lblSupplierStreet.Size = new System.Drawing.Size(41, 13);
			this.lblSupplierStreet.TabIndex = 63;
			this.lblSupplierStreet.Text = "Straße:";
			// 
			// txtSupplierStreet
			// 
			this.txtSupplierStreet.Location = new System.Drawing.Point(102, 107);
			this.txtSupplierStreet.Name = "txtSupplierStreet";
			this.txtSupplierStreet.Size = new System.Drawing.Size(301, 20);
			this.txtSupplierStreet.TabIndex = 3;
			// 
			// lblSupplierName
			// 
			this.lblSupplierName.AutoSize = true;
			this.lblSupplierName.Location = new System.Drawing.Point(19, 85);
			this.lblSupplierName.Name = "lblSupplierName";
			this.lblSupplierName.Size = new System.Drawing.Size(38, 13);
			this.lblSupplierName.TabIndex = 61;
			this.lblSupplierName.Text = "Name:";
			// 
			// txtSupplierName
			// 
			this.txtSupplierName.Location = new System.Drawing.Point(102, 82);
			this.txtSupplierName.Name = "txtSupplierName";
			this.txtSupplierName.Size = new System.Drawing.Size(301, 20);
			this.txtSupplierName.TabIndex = 2;
			// 
			// lblSupplierNumber
			// 
			this.lblSupplierNumber.AutoSize = true;
			this.lblSupplierNumber.Location = new System.Drawing.Point(19, 46);
			this.lblSupplierNumber.Name = "lblSupplierNumber";
			this.lblSupplierNumber.Size = new System.Drawing.Size(49, 13);
			this.lblSupplierNumber.TabIndex = 59;
			this.lblSupplierNumber.Text = "Nummer:";
			// 
			// txtSupplierNumber
			// 
			this.txtSupplierNumber.Location = new System.Drawing.Point(102, 43);
			this.txtSupplierNumber.Name = "txtSupplierNumber";
			this.txtSupplierNumber.Size = new System.Drawing.Size(167, 20);
			this.txtSupplierNumber.TabIndex = 1;
			// 
			// ContactSearchForm
			// 
			this.AcceptButton = this.btnNewSearch;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1103, 603);
			this.Controls.Add(this.gridControlSearch);
			this.Controls.Add(this.gbxSearchParameter);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Name = "ContactSearchForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Adresssuche";
			((System.ComponentModel.ISupportInitialize)(this.gridControlSearch)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridViewSearch)).EndInit();
			this.gbxSearchParameter.ResumeLayout(false);
			this.gbxSearchParameter.PerformLayout();
			this.ResumeLayout(false);
		}

		private DevExpress.XtraGrid.GridControl gridControlSearch;
		private DevExpress.XtraGrid.Views.Grid.GridView gridViewSearch;
		private System.Windows.Forms.GroupBox gbxSearchParameter;
		private System.Windows.Forms.Label lblSupplierHausNo;
		public System.Windows.Forms.TextBox txtSupplierHausNo;
		private System.Windows.Forms.Label lblSupplierCity;
		public System.Windows.Forms.TextBox txtSupplierCity;
		private System.Windows.Forms.Label lblSupplierZip;
		public System.Windows.Forms.TextBox txtSupplierZip;
		private System.Windows.Forms.Label lblSupplierStreet;
		public System.Windows.Forms.TextBox txtSupplierStreet;
		private System.Windows.Forms.Label lblSupplierName;
		public System.Windows.Forms.TextBox txtSupplierName;
		private System.Windows.Forms.Label lblSupplierNumber;
		public System.Windows.Forms.TextBox txtSupplierNumber;
		private DevExpress.XtraEditors.SimpleButton btnNewSearch;
		private DevExpress.XtraGrid.Columns.GridColumn supplierRefIdColumn;
		private DevExpress.XtraGrid.Columns.GridColumn nameColumn;
		private DevExpress.XtraGrid.Columns.GridColumn StreetColumn;
		private DevExpress.XtraGrid.Columns.GridColumn houseNoColumn;
		private DevExpress.XtraGrid.Columns.GridColumn zipColumn;
		private DevExpress.XtraGrid.Columns.GridColumn cityColumn;
		private System.Windows.Forms.Label lblTitle;
	}
}
