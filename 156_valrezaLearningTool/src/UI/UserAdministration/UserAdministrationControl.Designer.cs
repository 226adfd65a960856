namespace valreza.LearningTool.UI.UserAdministration
{
    partial class UserAdministrationControl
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.lstUser = new System.Windows.Forms.ListBox();
            this.usercontrolPanel = new System.Windows.Forms.Panel();
            this.cbUserMembers = new System.Windows.Forms.ComboBox();
            this.contentManagementControlUser = new valreza.AF.Presentation.ContentManagementControl();
            this.pictureSpeichernOK = new System.Windows.Forms.PictureBox();
            this.panel4UserConfig = new System.Windows.Forms.Panel();
            this.btnAddClientToUser = new DevExpress.XtraEditors.SimpleButton();
            this.lstClientsOfUser = new System.Windows.Forms.ListBox();
            this.userGroupsLabel = new System.Windows.Forms.Label();
            this.lstGroupsOfUser = new System.Windows.Forms.ListBox();
            this.benutzerrechteLabel = new System.Windows.Forms.Label();
            this.panel4UserRights = new System.Windows.Forms.FlowLayoutPanel();
            this.chkUserCanCompleteClient = new System.Windows.Forms.CheckBox();
            this.chkUserCanTrainClient = new System.Windows.Forms.CheckBox();
            this.chkUserCompletion = new System.Windows.Forms.CheckBox();
            this.chkUserIsAdmin = new System.Windows.Forms.CheckBox();
            this.chkUserCanDeleteRule = new System.Windows.Forms.CheckBox();
            this.chkUserCanChangeStateOfDocument = new System.Windows.Forms.CheckBox();
            this.chkUserCanDeleteDocuments = new System.Windows.Forms.CheckBox();
            this.chkUserCanMoveDocumentsToRec = new System.Windows.Forms.CheckBox();
            this.chkUserCanMoveDocuments = new System.Windows.Forms.CheckBox();
            this.panelUserEdit = new System.Windows.Forms.Panel();
            this.txtUserPassword = new System.Windows.Forms.TextBox();
            this.chkHidePW = new System.Windows.Forms.CheckBox();
            this.usernameLabel = new System.Windows.Forms.Label();
            this.passwordLabel = new System.Windows.Forms.Label();
            this.txtUserName = new System.Windows.Forms.TextBox();
            this.UserHeadlinelabel = new System.Windows.Forms.Label();
            this.usergroupcontrolPanel = new System.Windows.Forms.Panel();
            this.cbGroupMembers = new System.Windows.Forms.ComboBox();
            this.contentManagementControlUserGroups = new valreza.AF.Presentation.ContentManagementControl();
            this.pictureSpeichernOK2 = new System.Windows.Forms.PictureBox();
            this.panel4GroupConfig = new System.Windows.Forms.Panel();
            this.lstClientsOfGroup = new System.Windows.Forms.ListBox();
            this.btnAddUserToGroup = new DevExpress.XtraEditors.SimpleButton();
            this.loggedInUsersLabel = new System.Windows.Forms.Label();
            this.lstUsersOfGroup = new System.Windows.Forms.ListBox();
            this.gruppenrechteLabel = new System.Windows.Forms.Label();
            this.panel4GroupRights = new System.Windows.Forms.FlowLayoutPanel();
            this.chkGroupCanCompleteClient = new System.Windows.Forms.CheckBox();
            this.chkGroupCanTrainClient = new System.Windows.Forms.CheckBox();
            this.chkGroupCanViewClient = new System.Windows.Forms.CheckBox();
            this.chkGroupCompletion = new System.Windows.Forms.CheckBox();
            this.chkGroupAdmin = new System.Windows.Forms.CheckBox();
            this.chkGroupDeleteRule = new System.Windows.Forms.CheckBox();
            this.chkGroupLearn = new System.Windows.Forms.CheckBox();
            this.chkGroupCanChangeStateOfDocument = new System.Windows.Forms.CheckBox();
            this.chkGroupCanDeleteDocuments = new System.Windows.Forms.CheckBox();
            this.chkGroupCanMoveDocumentsToRec = new System.Windows.Forms.CheckBox();
            this.chkGroupCanMoveDocuments = new System.Windows.Forms.CheckBox();
            this.panel4GroupName = new System.Windows.Forms.Panel();
            this.groupNameLabel = new System.Windows.Forms.Label();
            this.txtGroupName = new System.Windows.Forms.TextBox();
            this.UsergroupHeadlinelabel = new System.Windows.Forms.Label();
            this.lstGroups = new System.Windows.Forms.ListBox();
            this.usercontrolPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureSpeichernOK)).BeginInit();
            this.panel4UserConfig.SuspendLayout();
            this.panel4UserRights.SuspendLayout();
            this.panelUserEdit.SuspendLayout();
            this.usergroupcontrolPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureSpeichernOK2)).BeginInit();
            this.panel4GroupConfig.SuspendLayout();
            this.panel4GroupRights.SuspendLayout();
            this.panel4GroupName.SuspendLayout();
            this.SuspendLayout();
            // 
            // lstUser
            // 
            this.lstUser.Dock = System.Windows.Forms.DockStyle.Left;
            this.lstUser.FormattingEnabled = true;
            this.lstUser.Location = new System.Drawing.Point(0, 0);
            this.lstUser.Name = "lstUser";
            this.lstUser.Size = new System.Drawing.Size(167, 360);
            this.lstUser.Sorted = true;
            this.lstUser.TabIndex = 0;
            this.lstUser.SelectedIndexChanged += new System.EventHandler(this.lstUser_SelectedIndexChanged);
            // 
            // usercontrolPanel
            // 
            this.usercontrolPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.usercontrolPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.usercontrolPanel.Controls.Add(this.cbUserMembers);
            this.usercontrolPanel.Controls.Add(this.contentManagementControlUser);
            this.usercontrolPanel.Controls.Add(this.pictureSpeichernOK);
            this.usercontrolPanel.Controls.Add(this.panel4UserConfig);
            this.usercontrolPanel.Controls.Add(this.benutzerrechteLabel);
            this.usercontrolPanel.Controls.Add(this.panel4UserRights);
            this.usercontrolPanel.Controls.Add(this.panelUserEdit);
            this.usercontrolPanel.Controls.Add(this.UserHeadlinelabel);
            this.usercontrolPanel.Controls.Add(this.lstUser);
            this.usercontrolPanel.Location = new System.Drawing.Point(4, 4);
            this.usercontrolPanel.Name = "usercontrolPanel";
            this.usercontrolPanel.Size = new System.Drawing.Size(720, 362);
            this.usercontrolPanel.TabIndex = 1;
            // 
            // cbUserMembers
            // 
            this.cbUserMembers.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbUserMembers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbUserMembers.FormattingEnabled = true;
            this.cbUserMembers.Items.AddRange(new object[] {
            "Gruppen",
            "Mandanten"});
            this.cbUserMembers.Location = new System.Drawing.Point(534, 60);
            this.cbUserMembers.Name = "cbUserMembers";
            this.cbUserMembers.Size = new System.Drawing.Size(181, 21);
            this.cbUserMembers.TabIndex = 29;
            this.cbUserMembers.Visible = false;
            this.cbUserMembers.SelectedIndexChanged += new System.EventHandler(this.cbUserMembers_SelectedIndexChanged);
            // 
            // contentManagementControlUser
            // 
            this.contentManagementControlUser.CancelEnabled = true;
            this.contentManagementControlUser.CopyEnabled = false;
            this.contentManagementControlUser.DeleteEnabled = true;
            this.contentManagementControlUser.Dock = System.Windows.Forms.DockStyle.Top;
            this.contentManagementControlUser.Location = new System.Drawing.Point(167, 13);
            this.contentManagementControlUser.Margin = new System.Windows.Forms.Padding(4);
            this.contentManagementControlUser.MinimumSize = new System.Drawing.Size(150, 30);
            this.contentManagementControlUser.Name = "contentManagementControlUser";
            this.contentManagementControlUser.NewEnabled = true;
            this.contentManagementControlUser.ObjectName = "";
            this.contentManagementControlUser.SaveEnabled = true;
            this.contentManagementControlUser.Size = new System.Drawing.Size(551, 41);
            this.contentManagementControlUser.TabIndex = 28;
            // 
            // pictureSpeichernOK
            // 
            this.pictureSpeichernOK.Image = global::valreza.LearningTool.Properties.Resources._1291824208_check;
            this.pictureSpeichernOK.Location = new System.Drawing.Point(302, 342);
            this.pictureSpeichernOK.Name = "pictureSpeichernOK";
            this.pictureSpeichernOK.Size = new System.Drawing.Size(25, 0);
            this.pictureSpeichernOK.TabIndex = 27;
            this.pictureSpeichernOK.TabStop = false;
            // 
            // panel4UserConfig
            // 
            this.panel4UserConfig.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel4UserConfig.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel4UserConfig.Controls.Add(this.btnAddClientToUser);
            this.panel4UserConfig.Controls.Add(this.lstClientsOfUser);
            this.panel4UserConfig.Controls.Add(this.userGroupsLabel);
            this.panel4UserConfig.Controls.Add(this.lstGroupsOfUser);
            this.panel4UserConfig.Location = new System.Drawing.Point(534, 87);
            this.panel4UserConfig.Name = "panel4UserConfig";
            this.panel4UserConfig.Size = new System.Drawing.Size(181, 270);
            this.panel4UserConfig.TabIndex = 18;
            // 
            // btnAddClientToUser
            // 
            this.btnAddClientToUser.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAddClientToUser.Location = new System.Drawing.Point(3, 242);
            this.btnAddClientToUser.Name = "btnAddClientToUser";
            this.btnAddClientToUser.Size = new System.Drawing.Size(173, 23);
            this.btnAddClientToUser.TabIndex = 26;
            this.btnAddClientToUser.Text = "Mandanten hinzufügen/entfernen";
            this.btnAddClientToUser.Visible = false;
            this.btnAddClientToUser.Click += new System.EventHandler(this.btnAddClientToUser_Click);
            // 
            // lstClientsOfUser
            // 
            this.lstClientsOfUser.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lstClientsOfUser.BackColor = System.Drawing.SystemColors.ControlDark;
            this.lstClientsOfUser.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lstClientsOfUser.FormattingEnabled = true;
            this.lstClientsOfUser.Location = new System.Drawing.Point(3, 17);
            this.lstClientsOfUser.Name = "lstClientsOfUser";
            this.lstClientsOfUser.Size = new System.Drawing.Size(173, 221);
            this.lstClientsOfUser.TabIndex = 17;
            this.lstClientsOfUser.Visible = false;
            this.lstClientsOfUser.SelectedIndexChanged += new System.EventHandler(this.lstClientsOfUser_SelectedIndexChanged);
            // 
            // userGroupsLabel
            // 
            this.userGroupsLabel.AutoSize = true;
            this.userGroupsLabel.Location = new System.Drawing.Point(3, 1);
            this.userGroupsLabel.Name = "userGroupsLabel";
            this.userGroupsLabel.Size = new System.Drawing.Size(170, 13);
            this.userGroupsLabel.TabIndex = 9;
            this.userGroupsLabel.Text = "Benutzer ist in folgenden Gruppen:";
            // 
            // lstGroupsOfUser
            // 
            this.lstGroupsOfUser.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lstGroupsOfUser.BackColor = System.Drawing.SystemColors.ControlDark;
            this.lstGroupsOfUser.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lstGroupsOfUser.FormattingEnabled = true;
            this.lstGroupsOfUser.Location = new System.Drawing.Point(3, 17);
            this.lstGroupsOfUser.Name = "lstGroupsOfUser";
            this.lstGroupsOfUser.SelectionMode = System.Windows.Forms.SelectionMode.None;
            this.lstGroupsOfUser.Size = new System.Drawing.Size(173, 221);
            this.lstGroupsOfUser.TabIndex = 16;
            // 
            // benutzerrechteLabel
            // 
            this.benutzerrechteLabel.AutoSize = true;
            this.benutzerrechteLabel.Location = new System.Drawing.Point(179, 154);
            this.benutzerrechteLabel.Name = "benutzerrechteLabel";
            this.benutzerrechteLabel.Size = new System.Drawing.Size(79, 13);
            this.benutzerrechteLabel.TabIndex = 16;
            this.benutzerrechteLabel.Text = "Benutzerrechte";
            // 
            // panel4UserRights
            // 
            this.panel4UserRights.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel4UserRights.Controls.Add(this.chkUserCanCompleteClient);
            this.panel4UserRights.Controls.Add(this.chkUserCanTrainClient);
            this.panel4UserRights.Controls.Add(this.chkUserCompletion);
            this.panel4UserRights.Controls.Add(this.chkUserIsAdmin);
            this.panel4UserRights.Controls.Add(this.chkUserCanDeleteRule);
            this.panel4UserRights.Controls.Add(this.chkUserCanChangeStateOfDocument);
            this.panel4UserRights.Controls.Add(this.chkUserCanDeleteDocuments);
            this.panel4UserRights.Controls.Add(this.chkUserCanMoveDocumentsToRec);
            this.panel4UserRights.Controls.Add(this.chkUserCanMoveDocuments);
            this.panel4UserRights.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.panel4UserRights.Location = new System.Drawing.Point(170, 170);
            this.panel4UserRights.Name = "panel4UserRights";
            this.panel4UserRights.Size = new System.Drawing.Size(358, 187);
            this.panel4UserRights.TabIndex = 15;
            // 
            // chkUserCanCompleteClient
            // 
            this.chkUserCanCompleteClient.AutoSize = true;
            this.chkUserCanCompleteClient.Location = new System.Drawing.Point(3, 3);
            this.chkUserCanCompleteClient.Name = "chkUserCanCompleteClient";
            this.chkUserCanCompleteClient.Size = new System.Drawing.Size(67, 17);
            this.chkUserCanCompleteClient.TabIndex = 20;
            this.chkUserCanCompleteClient.Text = "Erfassen";
            this.chkUserCanCompleteClient.UseVisualStyleBackColor = true;
            this.chkUserCanCompleteClient.Visible = false;
            // 
            // chkUserCanTrainClient
            // 
            this.chkUserCanTrainClient.AutoSize = true;
            this.chkUserCanTrainClient.Location = new System.Drawing.Point(3, 26);
            this.chkUserCanTrainClient.Name = "chkUserCanTrainClient";
            this.chkUserCanTrainClient.Size = new System.Drawing.Size(73, 17);
            this.chkUserCanTrainClient.TabIndex = 19;
            this.chkUserCanTrainClient.Text = "Trainieren";
            this.chkUserCanTrainClient.UseVisualStyleBackColor = true;
            this.chkUserCanTrainClient.Visible = false;
            // 
            // chkUserCompletion
            // 
            this.chkUserCompletion.AutoSize = true;
            this.chkUserCompletion.Location = new System.Drawing.Point(3, 49);
            this.chkUserCompletion.Name = "chkUserCompletion";
            this.chkUserCompletion.Size = new System.Drawing.Size(73, 17);
            this.chkUserCompletion.TabIndex = 17;
            this.chkUserCompletion.Text = "Erfassung";
            this.chkUserCompletion.UseVisualStyleBackColor = true;
            this.chkUserCompletion.CheckedChanged += new System.EventHandler(this.chkCompletion_CheckedChanged);
            // 
            // chkUserIsAdmin
            // 
            this.chkUserIsAdmin.AutoSize = true;
            this.chkUserIsAdmin.Location = new System.Drawing.Point(3, 72);
            this.chkUserIsAdmin.Name = "chkUserIsAdmin";
            this.chkUserIsAdmin.Size = new System.Drawing.Size(86, 17);
            this.chkUserIsAdmin.TabIndex = 10;
            this.chkUserIsAdmin.Text = "Administrator";
            this.chkUserIsAdmin.UseVisualStyleBackColor = true;
            this.chkUserIsAdmin.CheckedChanged += new System.EventHandler(this.chkAdmin_CheckedChanged);
            // 
            // chkUserCanDeleteRule
            // 
            this.chkUserCanDeleteRule.AutoSize = true;
            this.chkUserCanDeleteRule.Location = new System.Drawing.Point(3, 95);
            this.chkUserCanDeleteRule.Name = "chkUserCanDeleteRule";
            this.chkUserCanDeleteRule.Size = new System.Drawing.Size(94, 17);
            this.chkUserCanDeleteRule.TabIndex = 11;
            this.chkUserCanDeleteRule.Text = "Regel löschen";
            this.chkUserCanDeleteRule.UseVisualStyleBackColor = true;
            this.chkUserCanDeleteRule.CheckedChanged += new System.EventHandler(this.chkDeleteRule_CheckedChanged);
            // 
            // chkUserCanChangeStateOfDocument
            // 
            this.chkUserCanChangeStateOfDocument.AutoSize = true;
            this.chkUserCanChangeStateOfDocument.Location = new System.Drawing.Point(3, 118);
            this.chkUserCanChangeStateOfDocument.Name = "chkUserCanChangeStateOfDocument";
            this.chkUserCanChangeStateOfDocument.Size = new System.Drawing.Size(191, 17);
            this.chkUserCanChangeStateOfDocument.TabIndex = 24;
            this.chkUserCanChangeStateOfDocument.Text = "Darf Status der Dokumente ändern";
            this.chkUserCanChangeStateOfDocument.UseVisualStyleBackColor = true;
            this.chkUserCanChangeStateOfDocument.CheckedChanged += new System.EventHandler(this.chkUserCanChangeStateOfDocument_CheckedChanged);
            // 
            // chkUserCanDeleteDocuments
            // 
            this.chkUserCanDeleteDocuments.AutoSize = true;
            this.chkUserCanDeleteDocuments.Location = new System.Drawing.Point(3, 141);
            this.chkUserCanDeleteDocuments.Name = "chkUserCanDeleteDocuments";
            this.chkUserCanDeleteDocuments.Size = new System.Drawing.Size(144, 17);
            this.chkUserCanDeleteDocuments.TabIndex = 24;
            this.chkUserCanDeleteDocuments.Text = "Darf Dokumente löschen";
            this.chkUserCanDeleteDocuments.UseVisualStyleBackColor = true;
            this.chkUserCanDeleteDocuments.CheckedChanged += new System.EventHandler(this.chkUserCanDeleteDocuments_CheckedChanged);
            // 
            // chkUserCanMoveDocumentsToRec
            // 
            this.chkUserCanMoveDocumentsToRec.AutoSize = true;
            this.chkUserCanMoveDocumentsToRec.Location = new System.Drawing.Point(3, 164);
            this.chkUserCanMoveDocumentsToRec.Name = "chkUserCanMoveDocumentsToRec";
            this.chkUserCanMoveDocumentsToRec.Size = new System.Drawing.Size(184, 17);
            this.chkUserCanMoveDocumentsToRec.TabIndex = 24;
            this.chkUserCanMoveDocumentsToRec.Text = "Darf Belege neu erkennen lassen";
            this.chkUserCanMoveDocumentsToRec.UseVisualStyleBackColor = true;
            this.chkUserCanMoveDocumentsToRec.CheckedChanged += new System.EventHandler(this.chkUserCanMoveDocumentsToRec_CheckedChanged);
            // 
            // chkUserCanMoveDocuments
            // 
            this.chkUserCanMoveDocuments.AutoSize = true;
            this.chkUserCanMoveDocuments.Location = new System.Drawing.Point(200, 3);
            this.chkUserCanMoveDocuments.Name = "chkUserCanMoveDocuments";
            this.chkUserCanMoveDocuments.Size = new System.Drawing.Size(165, 17);
            this.chkUserCanMoveDocuments.TabIndex = 24;
            this.chkUserCanMoveDocuments.Text = "Darf Dokumente verschieben";
            this.chkUserCanMoveDocuments.UseVisualStyleBackColor = true;
            this.chkUserCanMoveDocuments.CheckedChanged += new System.EventHandler(this.chkUserCanMoveDocuments_CheckedChanged);
            // 
            // panelUserEdit
            // 
            this.panelUserEdit.Controls.Add(this.txtUserPassword);
            this.panelUserEdit.Controls.Add(this.chkHidePW);
            this.panelUserEdit.Controls.Add(this.usernameLabel);
            this.panelUserEdit.Controls.Add(this.passwordLabel);
            this.panelUserEdit.Controls.Add(this.txtUserName);
            this.panelUserEdit.Location = new System.Drawing.Point(170, 60);
            this.panelUserEdit.Name = "panelUserEdit";
            this.panelUserEdit.Size = new System.Drawing.Size(214, 89);
            this.panelUserEdit.TabIndex = 9;
            // 
            // txtUserPassword
            // 
            this.txtUserPassword.Location = new System.Drawing.Point(13, 63);
            this.txtUserPassword.Name = "txtUserPassword";
            this.txtUserPassword.Size = new System.Drawing.Size(195, 20);
            this.txtUserPassword.TabIndex = 6;
            this.txtUserPassword.UseSystemPasswordChar = true;
            this.txtUserPassword.TextChanged += new System.EventHandler(this.txtUserPassword_TextChanged);
            // 
            // chkHidePW
            // 
            this.chkHidePW.AutoSize = true;
            this.chkHidePW.Checked = true;
            this.chkHidePW.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkHidePW.Location = new System.Drawing.Point(82, 47);
            this.chkHidePW.Name = "chkHidePW";
            this.chkHidePW.Size = new System.Drawing.Size(127, 17);
            this.chkHidePW.TabIndex = 17;
            this.chkHidePW.Text = "Passwort ausblenden";
            this.chkHidePW.UseVisualStyleBackColor = true;
            this.chkHidePW.CheckedChanged += new System.EventHandler(this.chkHidePW_CheckedChanged);
            // 
            // usernameLabel
            // 
            this.usernameLabel.AutoSize = true;
            this.usernameLabel.Location = new System.Drawing.Point(3, 2);
            this.usernameLabel.Name = "usernameLabel";
            this.usernameLabel.Size = new System.Drawing.Size(38, 13);
            this.usernameLabel.TabIndex = 7;
            this.usernameLabel.Text = "Name:";
            // 
            // passwordLabel
            // 
            this.passwordLabel.AutoSize = true;
            this.passwordLabel.Location = new System.Drawing.Point(3, 49);
            this.passwordLabel.Name = "passwordLabel";
            this.passwordLabel.Size = new System.Drawing.Size(53, 13);
            this.passwordLabel.TabIndex = 8;
            this.passwordLabel.Text = "Passwort:";
            // 
            // txtUserName
            // 
            this.txtUserName.Location = new System.Drawing.Point(13, 18);
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.Size = new System.Drawing.Size(195, 20);
            this.txtUserName.TabIndex = 5;
            this.txtUserName.TextChanged += new System.EventHandler(this.txtUserName_TextChanged);
            // 
            // UserHeadlinelabel
            // 
            this.UserHeadlinelabel.AutoSize = true;
            this.UserHeadlinelabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.UserHeadlinelabel.Location = new System.Drawing.Point(167, 0);
            this.UserHeadlinelabel.Name = "UserHeadlinelabel";
            this.UserHeadlinelabel.Size = new System.Drawing.Size(143, 13);
            this.UserHeadlinelabel.TabIndex = 2;
            this.UserHeadlinelabel.Text = "BENUTZERVERWALTUNG";
            // 
            // usergroupcontrolPanel
            // 
            this.usergroupcontrolPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.usergroupcontrolPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.usergroupcontrolPanel.Controls.Add(this.cbGroupMembers);
            this.usergroupcontrolPanel.Controls.Add(this.contentManagementControlUserGroups);
            this.usergroupcontrolPanel.Controls.Add(this.pictureSpeichernOK2);
            this.usergroupcontrolPanel.Controls.Add(this.panel4GroupConfig);
            this.usergroupcontrolPanel.Controls.Add(this.gruppenrechteLabel);
            this.usergroupcontrolPanel.Controls.Add(this.panel4GroupRights);
            this.usergroupcontrolPanel.Controls.Add(this.panel4GroupName);
            this.usergroupcontrolPanel.Controls.Add(this.UsergroupHeadlinelabel);
            this.usergroupcontrolPanel.Controls.Add(this.lstGroups);
            this.usergroupcontrolPanel.Location = new System.Drawing.Point(4, 372);
            this.usergroupcontrolPanel.Name = "usergroupcontrolPanel";
            this.usergroupcontrolPanel.Size = new System.Drawing.Size(721, 359);
            this.usergroupcontrolPanel.TabIndex = 16;
            // 
            // cbGroupMembers
            // 
            this.cbGroupMembers.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbGroupMembers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbGroupMembers.FormattingEnabled = true;
            this.cbGroupMembers.Items.AddRange(new object[] {
            "Gruppen",
            "Mandanten"});
            this.cbGroupMembers.Location = new System.Drawing.Point(526, 59);
            this.cbGroupMembers.Name = "cbGroupMembers";
            this.cbGroupMembers.Size = new System.Drawing.Size(185, 21);
            this.cbGroupMembers.TabIndex = 30;
            this.cbGroupMembers.SelectedIndexChanged += new System.EventHandler(this.cbGroupMembers_SelectedIndexChanged);
            // 
            // contentManagementControlUserGroups
            // 
            this.contentManagementControlUserGroups.CancelEnabled = true;
            this.contentManagementControlUserGroups.CopyEnabled = false;
            this.contentManagementControlUserGroups.DeleteEnabled = true;
            this.contentManagementControlUserGroups.Dock = System.Windows.Forms.DockStyle.Top;
            this.contentManagementControlUserGroups.Location = new System.Drawing.Point(167, 13);
            this.contentManagementControlUserGroups.Margin = new System.Windows.Forms.Padding(4);
            this.contentManagementControlUserGroups.MinimumSize = new System.Drawing.Size(150, 30);
            this.contentManagementControlUserGroups.Name = "contentManagementControlUserGroups";
            this.contentManagementControlUserGroups.NewEnabled = true;
            this.contentManagementControlUserGroups.ObjectName = "";
            this.contentManagementControlUserGroups.SaveEnabled = true;
            this.contentManagementControlUserGroups.Size = new System.Drawing.Size(552, 41);
            this.contentManagementControlUserGroups.TabIndex = 29;
            // 
            // pictureSpeichernOK2
            // 
            this.pictureSpeichernOK2.Image = global::valreza.LearningTool.Properties.Resources._1291824208_check;
            this.pictureSpeichernOK2.Location = new System.Drawing.Point(302, 238);
            this.pictureSpeichernOK2.Name = "pictureSpeichernOK2";
            this.pictureSpeichernOK2.Size = new System.Drawing.Size(25, 0);
            this.pictureSpeichernOK2.TabIndex = 25;
            this.pictureSpeichernOK2.TabStop = false;
            // 
            // panel4GroupConfig
            // 
            this.panel4GroupConfig.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel4GroupConfig.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel4GroupConfig.Controls.Add(this.lstClientsOfGroup);
            this.panel4GroupConfig.Controls.Add(this.btnAddUserToGroup);
            this.panel4GroupConfig.Controls.Add(this.loggedInUsersLabel);
            this.panel4GroupConfig.Controls.Add(this.lstUsersOfGroup);
            this.panel4GroupConfig.Location = new System.Drawing.Point(526, 86);
            this.panel4GroupConfig.Name = "panel4GroupConfig";
            this.panel4GroupConfig.Size = new System.Drawing.Size(185, 267);
            this.panel4GroupConfig.TabIndex = 19;
            // 
            // lstClientsOfGroup
            // 
            this.lstClientsOfGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lstClientsOfGroup.BackColor = System.Drawing.SystemColors.ControlDark;
            this.lstClientsOfGroup.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lstClientsOfGroup.FormattingEnabled = true;
            this.lstClientsOfGroup.Location = new System.Drawing.Point(3, 17);
            this.lstClientsOfGroup.Name = "lstClientsOfGroup";
            this.lstClientsOfGroup.Size = new System.Drawing.Size(177, 208);
            this.lstClientsOfGroup.TabIndex = 25;
            this.lstClientsOfGroup.Visible = false;
            this.lstClientsOfGroup.SelectedIndexChanged += new System.EventHandler(this.lstClientsOfGroup_SelectedIndexChanged);
            // 
            // btnAddUserToGroup
            // 
            this.btnAddUserToGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAddUserToGroup.Enabled = false;
            this.btnAddUserToGroup.Location = new System.Drawing.Point(3, 239);
            this.btnAddUserToGroup.Name = "btnAddUserToGroup";
            this.btnAddUserToGroup.Size = new System.Drawing.Size(177, 23);
            this.btnAddUserToGroup.TabIndex = 24;
            this.btnAddUserToGroup.Text = "Benutzer hinzufügen/entfernen";
            this.btnAddUserToGroup.Click += new System.EventHandler(this.btnAddUserToGroup_Click);
            // 
            // loggedInUsersLabel
            // 
            this.loggedInUsersLabel.AutoSize = true;
            this.loggedInUsersLabel.Location = new System.Drawing.Point(3, 1);
            this.loggedInUsersLabel.Name = "loggedInUsersLabel";
            this.loggedInUsersLabel.Size = new System.Drawing.Size(132, 13);
            this.loggedInUsersLabel.TabIndex = 17;
            this.loggedInUsersLabel.Text = "Benutzer in dieser Gruppe:";
            // 
            // lstUsersOfGroup
            // 
            this.lstUsersOfGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lstUsersOfGroup.BackColor = System.Drawing.SystemColors.ControlDark;
            this.lstUsersOfGroup.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lstUsersOfGroup.FormattingEnabled = true;
            this.lstUsersOfGroup.Location = new System.Drawing.Point(3, 17);
            this.lstUsersOfGroup.Name = "lstUsersOfGroup";
            this.lstUsersOfGroup.SelectionMode = System.Windows.Forms.SelectionMode.None;
            this.lstUsersOfGroup.Size = new System.Drawing.Size(177, 208);
            this.lstUsersOfGroup.TabIndex = 17;
            // 
            // gruppenrechteLabel
            // 
            this.gruppenrechteLabel.AutoSize = true;
            this.gruppenrechteLabel.Location = new System.Drawing.Point(176, 117);
            this.gruppenrechteLabel.Name = "gruppenrechteLabel";
            this.gruppenrechteLabel.Size = new System.Drawing.Size(78, 13);
            this.gruppenrechteLabel.TabIndex = 16;
            this.gruppenrechteLabel.Text = "Gruppenrechte";
            // 
            // panel4GroupRights
            // 
            this.panel4GroupRights.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel4GroupRights.Controls.Add(this.chkGroupCanCompleteClient);
            this.panel4GroupRights.Controls.Add(this.chkGroupCanTrainClient);
            this.panel4GroupRights.Controls.Add(this.chkGroupCanViewClient);
            this.panel4GroupRights.Controls.Add(this.chkGroupCompletion);
            this.panel4GroupRights.Controls.Add(this.chkGroupAdmin);
            this.panel4GroupRights.Controls.Add(this.chkGroupDeleteRule);
            this.panel4GroupRights.Controls.Add(this.chkGroupLearn);
            this.panel4GroupRights.Controls.Add(this.chkGroupCanChangeStateOfDocument);
            this.panel4GroupRights.Controls.Add(this.chkGroupCanDeleteDocuments);
            this.panel4GroupRights.Controls.Add(this.chkGroupCanMoveDocumentsToRec);
            this.panel4GroupRights.Controls.Add(this.chkGroupCanMoveDocuments);
            this.panel4GroupRights.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.panel4GroupRights.Location = new System.Drawing.Point(171, 133);
            this.panel4GroupRights.Name = "panel4GroupRights";
            this.panel4GroupRights.Size = new System.Drawing.Size(353, 221);
            this.panel4GroupRights.TabIndex = 15;
            // 
            // chkGroupCanCompleteClient
            // 
            this.chkGroupCanCompleteClient.AutoSize = true;
            this.chkGroupCanCompleteClient.Location = new System.Drawing.Point(3, 3);
            this.chkGroupCanCompleteClient.Name = "chkGroupCanCompleteClient";
            this.chkGroupCanCompleteClient.Size = new System.Drawing.Size(67, 17);
            this.chkGroupCanCompleteClient.TabIndex = 23;
            this.chkGroupCanCompleteClient.Text = "Erfassen";
            this.chkGroupCanCompleteClient.UseVisualStyleBackColor = true;
            this.chkGroupCanCompleteClient.Visible = false;
            // 
            // chkGroupCanTrainClient
            // 
            this.chkGroupCanTrainClient.AutoSize = true;
            this.chkGroupCanTrainClient.Location = new System.Drawing.Point(3, 26);
            this.chkGroupCanTrainClient.Name = "chkGroupCanTrainClient";
            this.chkGroupCanTrainClient.Size = new System.Drawing.Size(73, 17);
            this.chkGroupCanTrainClient.TabIndex = 22;
            this.chkGroupCanTrainClient.Text = "Trainieren";
            this.chkGroupCanTrainClient.UseVisualStyleBackColor = true;
            this.chkGroupCanTrainClient.Visible = false;
            // 
            // chkGroupCanViewClient
            // 
            this.chkGroupCanViewClient.AutoSize = true;
            this.chkGroupCanViewClient.Location = new System.Drawing.Point(3, 49);
            this.chkGroupCanViewClient.Name = "chkGroupCanViewClient";
            this.chkGroupCanViewClient.Size = new System.Drawing.Size(70, 17);
            this.chkGroupCanViewClient.TabIndex = 21;
            this.chkGroupCanViewClient.Text = "Anzeigen";
            this.chkGroupCanViewClient.UseVisualStyleBackColor = true;
            this.chkGroupCanViewClient.Visible = false;
            // 
            // chkGroupCompletion
            // 
            this.chkGroupCompletion.AutoSize = true;
            this.chkGroupCompletion.Location = new System.Drawing.Point(3, 72);
            this.chkGroupCompletion.Name = "chkGroupCompletion";
            this.chkGroupCompletion.Size = new System.Drawing.Size(73, 17);
            this.chkGroupCompletion.TabIndex = 17;
            this.chkGroupCompletion.Text = "Erfassung";
            this.chkGroupCompletion.UseVisualStyleBackColor = true;
            this.chkGroupCompletion.CheckedChanged += new System.EventHandler(this.chkGroupCompletion_CheckedChanged);
            // 
            // chkGroupAdmin
            // 
            this.chkGroupAdmin.AutoSize = true;
            this.chkGroupAdmin.Location = new System.Drawing.Point(3, 95);
            this.chkGroupAdmin.Name = "chkGroupAdmin";
            this.chkGroupAdmin.Size = new System.Drawing.Size(86, 17);
            this.chkGroupAdmin.TabIndex = 10;
            this.chkGroupAdmin.Text = "Administrator";
            this.chkGroupAdmin.UseVisualStyleBackColor = true;
            this.chkGroupAdmin.CheckedChanged += new System.EventHandler(this.chkGroupAdmin_CheckedChanged);
            // 
            // chkGroupDeleteRule
            // 
            this.chkGroupDeleteRule.AutoSize = true;
            this.chkGroupDeleteRule.Location = new System.Drawing.Point(3, 118);
            this.chkGroupDeleteRule.Name = "chkGroupDeleteRule";
            this.chkGroupDeleteRule.Size = new System.Drawing.Size(94, 17);
            this.chkGroupDeleteRule.TabIndex = 11;
            this.chkGroupDeleteRule.Text = "Regel löschen";
            this.chkGroupDeleteRule.UseVisualStyleBackColor = true;
            this.chkGroupDeleteRule.CheckedChanged += new System.EventHandler(this.chkGroupDeleteRule_CheckedChanged);
            // 
            // chkGroupLearn
            // 
            this.chkGroupLearn.AutoSize = true;
            this.chkGroupLearn.Location = new System.Drawing.Point(3, 141);
            this.chkGroupLearn.Name = "chkGroupLearn";
            this.chkGroupLearn.Size = new System.Drawing.Size(73, 17);
            this.chkGroupLearn.TabIndex = 13;
            this.chkGroupLearn.Text = "Trainieren";
            this.chkGroupLearn.UseVisualStyleBackColor = true;
            this.chkGroupLearn.CheckedChanged += new System.EventHandler(this.chkGroupLearn_CheckedChanged);
            // 
            // chkGroupCanChangeStateOfDocument
            // 
            this.chkGroupCanChangeStateOfDocument.AutoSize = true;
            this.chkGroupCanChangeStateOfDocument.Location = new System.Drawing.Point(3, 164);
            this.chkGroupCanChangeStateOfDocument.Name = "chkGroupCanChangeStateOfDocument";
            this.chkGroupCanChangeStateOfDocument.Size = new System.Drawing.Size(191, 17);
            this.chkGroupCanChangeStateOfDocument.TabIndex = 24;
            this.chkGroupCanChangeStateOfDocument.Text = "Darf Status der Dokumente ändern";
            this.chkGroupCanChangeStateOfDocument.UseVisualStyleBackColor = true;
            this.chkGroupCanChangeStateOfDocument.CheckedChanged += new System.EventHandler(this.chkGroupCanChangeStateOfDocument_CheckedChanged);
            // 
            // chkGroupCanDeleteDocuments
            // 
            this.chkGroupCanDeleteDocuments.AutoSize = true;
            this.chkGroupCanDeleteDocuments.Location = new System.Drawing.Point(3, 187);
            this.chkGroupCanDeleteDocuments.Name = "chkGroupCanDeleteDocuments";
            this.chkGroupCanDeleteDocuments.Size = new System.Drawing.Size(144, 17);
            this.chkGroupCanDeleteDocuments.TabIndex = 24;
            this.chkGroupCanDeleteDocuments.Text = "Darf Dokumente löschen";
            this.chkGroupCanDeleteDocuments.UseVisualStyleBackColor = true;
            this.chkGroupCanDeleteDocuments.CheckedChanged += new System.EventHandler(this.chkGroupCanDeleteDocuments_CheckedChanged);
            // 
            // chkGroupCanMoveDocumentsToRec
            // 
            this.chkGroupCanMoveDocumentsToRec.AutoSize = true;
            this.chkGroupCanMoveDocumentsToRec.Location = new System.Drawing.Point(200, 3);
            this.chkGroupCanMoveDocumentsToRec.Name = "chkGroupCanMoveDocumentsToRec";
            this.chkGroupCanMoveDocumentsToRec.Size = new System.Drawing.Size(206, 17);
            this.chkGroupCanMoveDocumentsToRec.TabIndex = 24;
            this.chkGroupCanMoveDocumentsToRec.Text = "Darf Dokumente neu erkennen lassen";
            this.chkGroupCanMoveDocumentsToRec.UseVisualStyleBackColor = true;
            this.chkGroupCanMoveDocumentsToRec.CheckedChanged += new System.EventHandler(this.chkGroupCanMoveDocumentsToRec_CheckedChanged);
            // 
            // chkGroupCanMoveDocuments
            // 
            this.chkGroupCanMoveDocuments.AutoSize = true;
            this.chkGroupCanMoveDocuments.Location = new System.Drawing.Point(200, 26);
            this.chkGroupCanMoveDocuments.Name = "chkGroupCanMoveDocuments";
            this.chkGroupCanMoveDocuments.Size = new System.Drawing.Size(165, 17);
            this.chkGroupCanMoveDocuments.TabIndex = 24;
            this.chkGroupCanMoveDocuments.Text = "Darf Dokumente verschieben";
            this.chkGroupCanMoveDocuments.UseVisualStyleBackColor = true;
            this.chkGroupCanMoveDocuments.CheckedChanged += new System.EventHandler(this.chkGroupCanMoveDocuments_CheckedChanged);
            // 
            // panel4GroupName
            // 
            this.panel4GroupName.Controls.Add(this.groupNameLabel);
            this.panel4GroupName.Controls.Add(this.txtGroupName);
            this.panel4GroupName.Location = new System.Drawing.Point(171, 60);
            this.panel4GroupName.Name = "panel4GroupName";
            this.panel4GroupName.Size = new System.Drawing.Size(213, 48);
            this.panel4GroupName.TabIndex = 9;
            // 
            // groupNameLabel
            // 
            this.groupNameLabel.AutoSize = true;
            this.groupNameLabel.Location = new System.Drawing.Point(3, 2);
            this.groupNameLabel.Name = "groupNameLabel";
            this.groupNameLabel.Size = new System.Drawing.Size(38, 13);
            this.groupNameLabel.TabIndex = 7;
            this.groupNameLabel.Text = "Name:";
            // 
            // txtGroupName
            // 
            this.txtGroupName.Location = new System.Drawing.Point(13, 18);
            this.txtGroupName.Name = "txtGroupName";
            this.txtGroupName.Size = new System.Drawing.Size(196, 20);
            this.txtGroupName.TabIndex = 5;
            this.txtGroupName.TextChanged += new System.EventHandler(this.txtGroupName_TextChanged);
            // 
            // UsergroupHeadlinelabel
            // 
            this.UsergroupHeadlinelabel.AutoSize = true;
            this.UsergroupHeadlinelabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.UsergroupHeadlinelabel.Location = new System.Drawing.Point(167, 0);
            this.UsergroupHeadlinelabel.Name = "UsergroupHeadlinelabel";
            this.UsergroupHeadlinelabel.Size = new System.Drawing.Size(137, 13);
            this.UsergroupHeadlinelabel.TabIndex = 2;
            this.UsergroupHeadlinelabel.Text = "GRUPPENVERWALTUNG";
            // 
            // lstGroups
            // 
            this.lstGroups.Dock = System.Windows.Forms.DockStyle.Left;
            this.lstGroups.FormattingEnabled = true;
            this.lstGroups.Location = new System.Drawing.Point(0, 0);
            this.lstGroups.Name = "lstGroups";
            this.lstGroups.Size = new System.Drawing.Size(167, 357);
            this.lstGroups.Sorted = true;
            this.lstGroups.TabIndex = 0;
            this.lstGroups.SelectedIndexChanged += new System.EventHandler(this.lstGroups_SelectedIndexChanged);
            // 
            // UserAdministrationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.usergroupcontrolPanel);
            this.Controls.Add(this.usercontrolPanel);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MinimumSize = new System.Drawing.Size(634, 576);
            this.Name = "UserAdministrationControl";
            this.Size = new System.Drawing.Size(730, 739);
            this.usercontrolPanel.ResumeLayout(false);
            this.usercontrolPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureSpeichernOK)).EndInit();
            this.panel4UserConfig.ResumeLayout(false);
            this.panel4UserConfig.PerformLayout();
            this.panel4UserRights.ResumeLayout(false);
            this.panel4UserRights.PerformLayout();
            this.panelUserEdit.ResumeLayout(false);
            this.panelUserEdit.PerformLayout();
            this.usergroupcontrolPanel.ResumeLayout(false);
            this.usergroupcontrolPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureSpeichernOK2)).EndInit();
            this.panel4GroupConfig.ResumeLayout(false);
            this.panel4GroupConfig.PerformLayout();
            this.panel4GroupRights.ResumeLayout(false);
            this.panel4GroupRights.PerformLayout();
            this.panel4GroupName.ResumeLayout(false);
            this.panel4GroupName.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ListBox lstUser;
        private System.Windows.Forms.Panel usercontrolPanel;
        private System.Windows.Forms.FlowLayoutPanel panel4UserRights;
        private System.Windows.Forms.Label benutzerrechteLabel;
        private System.Windows.Forms.CheckBox chkUserIsAdmin;
        private System.Windows.Forms.CheckBox chkUserCanDeleteRule;
        private System.Windows.Forms.Panel panelUserEdit;
        private System.Windows.Forms.Label usernameLabel;
        private System.Windows.Forms.Label passwordLabel;
        private System.Windows.Forms.TextBox txtUserPassword;
        private System.Windows.Forms.TextBox txtUserName;
        private System.Windows.Forms.Label UserHeadlinelabel;
        private System.Windows.Forms.Panel usergroupcontrolPanel;
        private System.Windows.Forms.FlowLayoutPanel panel4GroupRights;
        private System.Windows.Forms.Label gruppenrechteLabel;
        private System.Windows.Forms.CheckBox chkGroupAdmin;
        private System.Windows.Forms.CheckBox chkGroupDeleteRule;
        private System.Windows.Forms.CheckBox chkGroupLearn;
        private System.Windows.Forms.Panel panel4GroupName;
        private System.Windows.Forms.Label groupNameLabel;
        private System.Windows.Forms.TextBox txtGroupName;
        private System.Windows.Forms.Label UsergroupHeadlinelabel;
        private System.Windows.Forms.ListBox lstGroups;
        private System.Windows.Forms.ListBox lstGroupsOfUser;
        private System.Windows.Forms.ListBox lstUsersOfGroup;
        private System.Windows.Forms.Label userGroupsLabel;
        private System.Windows.Forms.Label loggedInUsersLabel;
        private System.Windows.Forms.Panel panel4UserConfig;
        private System.Windows.Forms.Panel panel4GroupConfig;
        private DevExpress.XtraEditors.SimpleButton btnAddUserToGroup;
        private System.Windows.Forms.CheckBox chkHidePW;
        private System.Windows.Forms.PictureBox pictureSpeichernOK;
        private System.Windows.Forms.PictureBox pictureSpeichernOK2;
        private System.Windows.Forms.CheckBox chkUserCompletion;
        private System.Windows.Forms.CheckBox chkGroupCompletion;
        private valreza.AF.Presentation.ContentManagementControl contentManagementControlUser;
        private valreza.AF.Presentation.ContentManagementControl contentManagementControlUserGroups;
        private System.Windows.Forms.ListBox lstClientsOfUser;
        private System.Windows.Forms.ListBox lstClientsOfGroup;
        private System.Windows.Forms.ComboBox cbUserMembers;
        private System.Windows.Forms.ComboBox cbGroupMembers;
        private DevExpress.XtraEditors.SimpleButton btnAddClientToUser;
        private System.Windows.Forms.CheckBox chkUserCanTrainClient;
        private System.Windows.Forms.CheckBox chkUserCanCompleteClient;
        private System.Windows.Forms.CheckBox chkGroupCanViewClient;
        private System.Windows.Forms.CheckBox chkGroupCanTrainClient;
        private System.Windows.Forms.CheckBox chkGroupCanCompleteClient;
        private System.Windows.Forms.CheckBox chkUserCanChangeStateOfDocument;
        private System.Windows.Forms.CheckBox chkUserCanDeleteDocuments;
        private System.Windows.Forms.CheckBox chkUserCanMoveDocumentsToRec;
        private System.Windows.Forms.CheckBox chkUserCanMoveDocuments;
        private System.Windows.Forms.CheckBox chkGroupCanChangeStateOfDocument;
        private System.Windows.Forms.CheckBox chkGroupCanDeleteDocuments;
        private System.Windows.Forms.CheckBox chkGroupCanMoveDocumentsToRec;
        private System.Windows.Forms.CheckBox chkGroupCanMoveDocuments;
    }
}
