namespace valreza.Learning.WinForms.Sql {
    partial class FrmSqlConnectionStringEdit {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.panButtons = new System.Windows.Forms.Panel();
            this.btnTestConnection = new DevExpress.XtraEditors.SimpleButton();
            this.btnOptions = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.btnAccept = new DevExpress.XtraEditors.SimpleButton();
            this.panEdit = new System.Windows.Forms.Panel();
            this.tlpMain = new System.Windows.Forms.TableLayoutPanel();
            this.lblSqlServer = new System.Windows.Forms.Label();
            this.lblDatabase = new System.Windows.Forms.Label();
            this.lblAuthentificationType = new System.Windows.Forms.Label();
            this.lblUserName = new System.Windows.Forms.Label();
            this.lblPassword = new System.Windows.Forms.Label();
            this.cboDataSource = new System.Windows.Forms.ComboBox();
            this.cboInitialCatalog = new System.Windows.Forms.ComboBox();
            this.txtUserId = new System.Windows.Forms.TextBox();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.rdWindowsUser = new System.Windows.Forms.RadioButton();
            this.rdSqlUser = new System.Windows.Forms.RadioButton();
            this.panButtons.SuspendLayout();
            this.panEdit.SuspendLayout();
            this.tlpMain.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panButtons
            // 
            this.panButtons.Controls.Add(this.btnTestConnection);
            this.panButtons.Controls.Add(this.btnOptions);
            this.panButtons.Controls.Add(this.btnCancel);
            this.panButtons.Controls.Add(this.btnAccept);
            this.panButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panButtons.Location = new System.Drawing.Point(0, 169);
            this.panButtons.Name = "panButtons";
            this.panButtons.Size = new System.Drawing.Size(472, 37);
            this.panButtons.TabIndex = 0;
            // 
            // btnTestConnection
            // 
            this.btnTestConnection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnTestConnection.Location = new System.Drawing.Point(166, 6);
            this.btnTestConnection.Name = "btnTestConnection";
            this.btnTestConnection.Size = new System.Drawing.Size(94, 23);
            this.btnTestConnection.TabIndex = 1;
            this.btnTestConnection.Text = "Test";
            this.btnTestConnection.Click += new System.EventHandler(this.btnTestConnection_Click);
            // 
            // btnOptions
            // 
            this.btnOptions.Location = new System.Drawing.Point(6, 6);
            this.btnOptions.Name = "btnOptions";
            this.btnOptions.Size = new System.Drawing.Size(94, 23);
            this.btnOptions.TabIndex = 0;
            this.btnOptions.Text = "Options ...";
            this.btnOptions.Click += new System.EventHandler(this.btnOptions_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(266, 6);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(94, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnAccept
            // 
            this.btnAccept.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAccept.Location = new System.Drawing.Point(366, 6);
            this.btnAccept.Name = "btnAccept";
            this.btnAccept.Size = new System.Drawing.Size(94, 23);
            this.btnAccept.TabIndex = 3;
            this.btnAccept.Text = "Accept";
            this.btnAccept.Click += new System.EventHandler(this.btnAccept_Click);
            // 
            // panEdit
            // 
            this.panEdit.Controls.Add(this.tlpMain);
            this.panEdit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panEdit.Location = new System.Drawing.Point(0, 0);
            this.panEdit.Name = "panEdit";
            this.panEdit.Size = new System.Drawing.Size(472, 169);
            this.panEdit.TabIndex = 1;
            // 
            // tlpMain
            // 
            this.tlpMain.ColumnCount = 6;
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 63F));
            this.tlpMain.Controls.Add(this.lblSqlServer, 1, 1);
            this.tlpMain.Controls.Add(this.lblDatabase, 1, 5);
            this.tlpMain.Controls.Add(this.lblAuthentificationType, 1, 2);
            this.tlpMain.Controls.Add(this.lblUserName, 2, 3);
            this.tlpMain.Controls.Add(this.lblPassword, 2, 4);
            this.tlpMain.Controls.Add(this.cboDataSource, 4, 1);
            this.tlpMain.Controls.Add(this.cboInitialCatalog, 4, 5);
            this.tlpMain.Controls.Add(this.txtUserId, 4, 3);
            this.tlpMain.Controls.Add(this.txtPassword, 4, 4);
            this.tlpMain.Controls.Add(this.panel1, 4, 2);
            this.tlpMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpMain.Location = new System.Drawing.Point(0, 0);
            this.tlpMain.Name = "tlpMain";
            this.tlpMain.RowCount = 7;
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.tlpMain.Size = new System.Drawing.Size(472, 169);
            this.tlpMain.TabIndex = 0;
            // 
            // lblSqlServer
            // 
            this.lblSqlServer.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblSqlServer.AutoSize = true;
            this.tlpMain.SetColumnSpan(this.lblSqlServer, 2);
            this.lblSqlServer.Location = new System.Drawing.Point(23, 27);
            this.lblSqlServer.Name = "lblSqlServer";
            this.lblSqlServer.Size = new System.Drawing.Size(56, 13);
            this.lblSqlServer.TabIndex = 0;
            this.lblSqlServer.Text = "Sql Server";
            // 
            // lblDatabase
            // 
            this.lblDatabase.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblDatabase.AutoSize = true;
            this.tlpMain.SetColumnSpan(this.lblDatabase, 2);
            this.lblDatabase.Location = new System.Drawing.Point(23, 128);
            this.lblDatabase.Name = "lblDatabase";
            this.lblDatabase.Size = new System.Drawing.Size(53, 13);
            this.lblDatabase.TabIndex = 4;
            this.lblDatabase.Text = "Database";
            // 
            // lblAuthentificationType
            // 
            this.lblAuthentificationType.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblAuthentificationType.AutoSize = true;
            this.tlpMain.SetColumnSpan(this.lblAuthentificationType, 2);
            this.lblAuthentificationType.Location = new System.Drawing.Point(23, 51);
            this.lblAuthentificationType.Name = "lblAuthentificationType";
            this.lblAuthentificationType.Size = new System.Drawing.Size(75, 13);
            this.lblAuthentificationType.TabIndex = 1;
            this.lblAuthentificationType.Text = "Authentication";
            // 
            // lblUserName
            // 
            this.lblUserName.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblUserName.AutoSize = true;
            this.lblUserName.Location = new System.Drawing.Point(43, 75);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Size = new System.Drawing.Size(55, 13);
            this.lblUserName.TabIndex = 2;
            this.lblUserName.Text = "Username";
            // 
            // lblPassword
            // 
            this.lblPassword.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new System.Drawing.Point(43, 101);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(53, 13);
            this.lblPassword.TabIndex = 3;
            this.lblPassword.Text = "Password";
            // 
            // cboDataSource
            // 
            this.cboDataSource.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.cboDataSource.FormattingEnabled = true;
            this.cboDataSource.Location = new System.Drawing.Point(124, 23);
            this.cboDataSource.Name = "cboDataSource";
            this.cboDataSource.Size = new System.Drawing.Size(282, 21);
            this.cboDataSource.TabIndex = 0;
            this.cboDataSource.TextChanged += new System.EventHandler(this.cboDataSource_TextChanged);
            // 
            // cboInitialCatalog
            // 
            this.cboInitialCatalog.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.cboInitialCatalog.FormattingEnabled = true;
            this.cboInitialCatalog.Location = new System.Drawing.Point(124, 124);
            this.cboInitialCatalog.Name = "cboInitialCatalog";
            this.cboInitialCatalog.Size = new System.Drawing.Size(282, 21);
            this.cboInitialCatalog.TabIndex = 3;
            this.cboInitialCatalog.DropDown += new System.EventHandler(this.cboInitialCatalog_DropDown);
            this.cboInitialCatalog.TextChanged += new System.EventHandler(this.cboInitialCatalog_TextChanged);
            // 
            // txtUserId
            // 
            this.txtUserId.Location = new System.Drawing.Point(124, 72);
            this.txtUserId.Name = "txtUserId";
            this.txtUserId.Size = new System.Drawing.Size(282, 20);
            this.txtUserId.TabIndex = 1;
            this.txtUserId.TextChanged += new System.EventHandler(this.txtUserId_TextChanged);
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(124, 98);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(282, 20);
            this.txtPassword.TabIndex = 2;
            this.txtPassword.TextChanged += new System.EventHandler(this.txtPassword_TextChanged);
            // 
            // panel1
            // 
            this.panel1.AutoSize = true;
            this.panel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel1.Controls.Add(this.rdWindowsUser);
            this.panel1.Controls.Add(this.rdSqlUser);
            this.panel1.Location = new System.Drawing.Point(124, 50);
            this.panel1.MinimumSize = new System.Drawing.Size(0, 16);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(205, 16);
            this.panel1.TabIndex = 10;
            // 
            // rdWindowsUser
            // 
            this.rdWindowsUser.AutoSize = true;
            this.rdWindowsUser.Dock = System.Windows.Forms.DockStyle.Left;
            this.rdWindowsUser.Location = new System.Drawing.Point(114, 0);
            this.rdWindowsUser.Name = "rdWindowsUser";
            this.rdWindowsUser.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.rdWindowsUser.Size = new System.Drawing.Size(91, 16);
            this.rdWindowsUser.TabIndex = 1;
            this.rdWindowsUser.TabStop = true;
            this.rdWindowsUser.Text = "SQL User";
            this.rdWindowsUser.UseVisualStyleBackColor = true;
            // 
            // rdSqlUser
            // 
            this.rdSqlUser.AutoSize = true;
            this.rdSqlUser.Dock = System.Windows.Forms.DockStyle.Left;
            this.rdSqlUser.Location = new System.Drawing.Point(0, 0);
            this.rdSqlUser.Name = "rdSqlUser";
            this.rdSqlUser.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.rdSqlUser.Size = new System.Drawing.Size(114, 16);
            this.rdSqlUser.TabIndex = 0;
            this.rdSqlUser.TabStop = true;
            this.rdSqlUser.Text = "Windows User";
            this.rdSqlUser.UseVisualStyleBackColor = true;
            this.rdSqlUser.CheckedChanged += new System.EventHandler(this.RdAuthtype_CheckedChange);
            // 
            // FrmSqlConnectionStringEdit
            // 
            this.AcceptButton = this.btnAccept;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(472, 206);
            this.ControlBox = false;
            this.Controls.Add(this.panEdit);
            this.Controls.Add(this.panButtons);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "FrmSqlConnectionStringEdit";
            this.Text = "FrmSqlConnectionStringEdit";
            this.panButtons.ResumeLayout(false);
            this.panEdit.ResumeLayout(false);
            this.tlpMain.ResumeLayout(false);
            this.tlpMain.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel panButtons;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private DevExpress.XtraEditors.SimpleButton btnAccept;
        private System.Windows.Forms.Panel panEdit;
        private DevExpress.XtraEditors.SimpleButton btnOptions;
        private System.Windows.Forms.TableLayoutPanel tlpMain;
        private System.Windows.Forms.Label lblSqlServer;
        private System.Windows.Forms.Label lblDatabase;
        private System.Windows.Forms.Label lblAuthentificationType;
        private System.Windows.Forms.Label lblUserName;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.ComboBox cboDataSource;
        private System.Windows.Forms.ComboBox cboInitialCatalog;
        private System.Windows.Forms.TextBox txtUserId;
        private System.Windows.Forms.TextBox txtPassword;
        private DevExpress.XtraEditors.SimpleButton btnTestConnection;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.RadioButton rdWindowsUser;
        private System.Windows.Forms.RadioButton rdSqlUser;
    }
}
