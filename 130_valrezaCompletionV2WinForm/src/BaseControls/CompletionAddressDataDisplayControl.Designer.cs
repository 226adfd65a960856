namespace valreza.CompletionV2.WinForm.BaseControls
{
    partial class CompletionAddressDataDisplayControl
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.tlpAddressData = new System.Windows.Forms.TableLayoutPanel();
            this.sltTitle = new SimpleLableAndTextBoxControl();
            this.sltIban3 = new SimpleLableAndTextBoxControl();
            this.sltBankCode3 = new SimpleLableAndTextBoxControl();
            this.sltAccountNumber4 = new SimpleLableAndTextBoxControl();
            this.sltBankCode4 = new SimpleLableAndTextBoxControl();
            this.sltIban4 = new SimpleLableAndTextBoxControl();
            this.sltAccountNumber5 = new SimpleLableAndTextBoxControl();
            this.sltBankCode5 = new SimpleLableAndTextBoxControl();
            this.sltIban5 = new SimpleLableAndTextBoxControl();
            this.sltWorkflowschritt2Benutzer = new SimpleLableAndTextBoxControl();
            this.sltWorkflowschritt3Benutzer = new SimpleLableAndTextBoxControl();
            this.sltWorkflowschritt4Benutzer = new SimpleLableAndTextBoxControl();
            this.sltWorkflowschritt5Benutzer = new SimpleLableAndTextBoxControl();
            this.sltWorkflowschritt1Benutzer = new SimpleLableAndTextBoxControl();
            this.sltAccountNumber3 = new SimpleLableAndTextBoxControl();
            this.sltIban2 = new SimpleLableAndTextBoxControl();
            this.sltBankCode2 = new SimpleLableAndTextBoxControl();
            this.sltAccountNumber2 = new SimpleLableAndTextBoxControl();
            this.sltIban = new SimpleLableAndTextBoxControl();
            this.sltBankCode = new SimpleLableAndTextBoxControl();
            this.sltAccountNumber = new SimpleLableAndTextBoxControl();
            this.sltTaxNumber = new SimpleLableAndTextBoxControl();
            this.sltSalesTaxId = new SimpleLableAndTextBoxControl();
            this.sltEmail = new SimpleLableAndTextBoxControl();
            this.sltFax = new SimpleLableAndTextBoxControl();
            this.sltPhone = new SimpleLableAndTextBoxControl();
            this.sltCountry = new SimpleLableAndTextBoxControl();
            this.sltCity = new SimpleLableAndTextBoxControl();
            this.sltStreet = new SimpleLableAndTextBoxControl();
            this.sltZipcode = new SimpleLableAndTextBoxControl();
            this.sltCompany = new SimpleLableAndTextBoxControl();
            this.sltSurname = new SimpleLableAndTextBoxControl();
            this.sltFirstName = new SimpleLableAndTextBoxControl();
            this.sltSalutation = new SimpleLableAndTextBoxControl();
            this.sltDepartment = new SimpleLableAndTextBoxControl();
            this.sltDescription = new SimpleLableAndTextBoxControl();
            this.tlpAddressData.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlpAddressData
            // 
            this.tlpAddressData.AutoSize = true;
            this.tlpAddressData.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpAddressData.ColumnCount = 1;
            this.tlpAddressData.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpAddressData.Controls.Add(this.sltTitle, 0, 37);
            this.tlpAddressData.Controls.Add(this.sltIban3, 0, 25);
            this.tlpAddressData.Controls.Add(this.sltBankCode3, 0, 24);
            this.tlpAddressData.Controls.Add(this.sltAccountNumber4, 0, 26);
            this.tlpAddressData.Controls.Add(this.sltBankCode4, 0, 27);
            this.tlpAddressData.Controls.Add(this.sltIban4, 0, 28);
            this.tlpAddressData.Controls.Add(this.sltAccountNumber5, 0, 29);
            this.tlpAddressData.Controls.Add(this.sltBankCode5, 0, 30);
            this.tlpAddressData.Controls.Add(this.sltIban5, 0, 31);
            this.tlpAddressData.Controls.Add(this.sltWorkflowschritt2Benutzer, 0, 36);
            this.tlpAddressData.Controls.Add(this.sltWorkflowschritt3Benutzer, 0, 32);
            this.tlpAddressData.Controls.Add(this.sltWorkflowschritt4Benutzer, 0, 33);
            this.tlpAddressData.Controls.Add(this.sltWorkflowschritt5Benutzer, 0, 34);
            this.tlpAddressData.Controls.Add(this.sltWorkflowschritt1Benutzer, 0, 35);
            this.tlpAddressData.Controls.Add(this.sltAccountNumber3, 0, 23);
            this.tlpAddressData.Controls.Add(this.sltIban2, 0, 22);
            this.tlpAddressData.Controls.Add(this.sltBankCode2, 0, 21);
            this.tlpAddressData.Controls.Add(this.sltAccountNumber2, 0, 20);
            this.tlpAddressData.Controls.Add(this.sltIban, 0, 19);
            this.tlpAddressData.Controls.Add(this.sltBankCode, 0, 18);
            this.tlpAddressData.Controls.Add(this.sltAccountNumber, 0, 17);
            this.tlpAddressData.Controls.Add(this.sltTaxNumber, 0, 16);
            this.tlpAddressData.Controls.Add(this.sltSalesTaxId, 0, 15);
            this.tlpAddressData.Controls.Add(this.sltEmail, 0, 14);
            this.tlpAddressData.Controls.Add(this.sltFax, 0, 13);
            this.tlpAddressData.Controls.Add(this.sltPhone, 0, 12);
            this.tlpAddressData.Controls.Add(this.sltCountry, 0, 11);
            this.tlpAddressData.Controls.Add(this.sltCity, 0, 10);
            this.tlpAddressData.Controls.Add(this.sltStreet, 0, 8);
            this.tlpAddressData.Controls.Add(this.sltZipcode, 0, 9);
            this.tlpAddressData.Controls.Add(this.sltCompany, 0, 1);
            this.tlpAddressData.Controls.Add(this.sltSurname, 0, 6);
            this.tlpAddressData.Controls.Add(this.sltFirstName, 0, 5);
            this.tlpAddressData.Controls.Add(this.sltSalutation, 0, 4);
            this.tlpAddressData.Controls.Add(this.sltDepartment, 0, 3);
            this.tlpAddressData.Controls.Add(this.sltDescription, 0, 2);
            this.tlpAddressData.Dock = System.Windows.Forms.DockStyle.Top;
            this.tlpAddressData.Location = new System.Drawing.Point(0, 0);
            this.tlpAddressData.Margin = new System.Windows.Forms.Padding(0);
            this.tlpAddressData.Name = "tlpAddressData";
            this.tlpAddressData.RowCount = 38;
            this.tlpAddressData.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 3F));
            this.tlpAddressData.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAddressData.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAddressData.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAddressData.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAddressData.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAddressData.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAddressData.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAddressData.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAddressData.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAddressData.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAddressData.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAddressData.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAddressData.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAddressData.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAddressData.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAddressData.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAddressData.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAddressData.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAddressData.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAddressData.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAddressData.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAddressData.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAddressData.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAddressData.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAddressData.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAddressData.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAddressData.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAddressData.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAddressData.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAddressData.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAddressData.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAddressData.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAddressData.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAddressData.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAddressData.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAddressData.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAddressData.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAddressData.Size = new System.Drawing.Size(364, 1083);
            this.tlpAddressData.TabIndex = 12;
            // 
            // sltTitle
            // 
            this.sltTitle.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.sltTitle.LabelPanelWidth = 138;
            this.sltTitle.LabelText = "sltTitle";
            this.sltTitle.Location = new System.Drawing.Point(3, 1056);
            this.sltTitle.Name = "sltTitle";
            this.sltTitle.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.sltTitle.ReadOnly = true;
            this.sltTitle.Size = new System.Drawing.Size(358, 24);
            this.sltTitle.TabIndex = 17;
            this.sltTitle.TextBoxLableWidth = 220;
            // 
            // sltIban3
            // 
            this.sltIban3.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.sltIban3.LabelPanelWidth = 138;
            this.sltIban3.LabelText = "sltIban3";
            this.sltIban3.Location = new System.Drawing.Point(3, 696);
            this.sltIban3.Name = "sltIban3";
            this.sltIban3.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.sltIban3.ReadOnly = true;
            this.sltIban3.Size = new System.Drawing.Size(358, 24);
            this.sltIban3.TabIndex = 13;
            this.sltIban3.TextBoxLableWidth = 220;
            // 
            // sltBankCode3
            // 
            this.sltBankCode3.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.sltBankCode3.LabelPanelWidth = 138;
            this.sltBankCode3.LabelText = "sltBankCode3";
            this.sltBankCode3.Location = new System.Drawing.Point(3, 666);
            this.sltBankCode3.Name = "sltBankCode3";
            this.sltBankCode3.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.sltBankCode3.ReadOnly = true;
            this.sltBankCode3.Size = new System.Drawing.Size(358, 24);
            this.sltBankCode3.TabIndex = 13;
            this.sltBankCode3.TextBoxLableWidth = 220;
            // 
            // sltAccountNumber4
            // 
            this.sltAccountNumber4.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.sltAccountNumber4.LabelPanelWidth = 138;
            this.sltAccountNumber4.LabelText = "sltAccountNumber4";
            this.sltAccountNumber4.Location = new System.Drawing.Point(3, 726);
            this.sltAccountNumber4.Name = "sltAccountNumber4";
            this.sltAccountNumber4.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.sltAccountNumber4.ReadOnly = true;
            this.sltAccountNumber4.Size = new System.Drawing.Size(358, 24);
            this.sltAccountNumber4.TabIndex = 13;
            this.sltAccountNumber4.TextBoxLableWidth = 220;
            // 
            // sltBankCode4
            // 
            this.sltBankCode4.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.sltBankCode4.LabelPanelWidth = 138;
            this.sltBankCode4.LabelText = "sltBankCode4";
            this.sltBankCode4.Location = new System.Drawing.Point(3, 756);
            this.sltBankCode4.Name = "sltBankCode4";
            this.sltBankCode4.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.sltBankCode4.ReadOnly = true;
            this.sltBankCode4.Size = new System.Drawing.Size(358, 24);
            this.sltBankCode4.TabIndex = 13;
            this.sltBankCode4.TextBoxLableWidth = 220;
            // 
            // sltIban4
            // 
            this.sltIban4.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.sltIban4.LabelPanelWidth = 138;
            this.sltIban4.LabelText = "sltIban4";
            this.sltIban4.Location = new System.Drawing.Point(3, 786);
            this.sltIban4.Name = "sltIban4";
            this.sltIban4.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.sltIban4.ReadOnly = true;
            this.sltIban4.Size = new System.Drawing.Size(358, 24);
            this.sltIban4.TabIndex = 14;
            this.sltIban4.TextBoxLableWidth = 220;
            // 
            // sltAccountNumber5
            // 
            this.sltAccountNumber5.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.sltAccountNumber5.LabelPanelWidth = 138;
            this.sltAccountNumber5.LabelText = "sltAccountNumber5";
            this.sltAccountNumber5.Location = new System.Drawing.Point(3, 816);
            this.sltAccountNumber5.Name = "sltAccountNumber5";
            this.sltAccountNumber5.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.sltAccountNumber5.ReadOnly = true;
            this.sltAccountNumber5.Size = new System.Drawing.Size(358, 24);
            this.sltAccountNumber5.TabIndex = 13;
            this.sltAccountNumber5.TextBoxLableWidth = 220;
            // 
            // sltBankCode5
            // 
            this.sltBankCode5.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.sltBankCode5.LabelPanelWidth = 138;
            this.sltBankCode5.LabelText = "sltBankCode5";
            this.sltBankCode5.Location = new System.Drawing.Point(3, 846);
            this.sltBankCode5.Name = "sltBankCode5";
            this.sltBankCode5.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.sltBankCode5.ReadOnly = true;
            this.sltBankCode5.Size = new System.Drawing.Size(358, 24);
            this.sltBankCode5.TabIndex = 14;
            this.sltBankCode5.TextBoxLableWidth = 220;
            // 
            // sltIban5
            // 
            this.sltIban5.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.sltIban5.LabelPanelWidth = 138;
            this.sltIban5.LabelText = "sltIban5";
            this.sltIban5.Location = new System.Drawing.Point(3, 876);
            this.sltIban5.Name = "sltIban5";
            this.sltIban5.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.sltIban5.ReadOnly = true;
            this.sltIban5.Size = new System.Drawing.Size(358, 24);
            this.sltIban5.TabIndex = 15;
            this.sltIban5.TextBoxLableWidth = 220;
            // 
            // sltWorkflowschritt2Benutzer
            // 
            this.sltWorkflowschritt2Benutzer.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.sltWorkflowschritt2Benutzer.LabelPanelWidth = 138;
            this.sltWorkflowschritt2Benutzer.LabelText = "sltWorkflowschritt2Benutzer";
            this.sltWorkflowschritt2Benutzer.Location = new System.Drawing.Point(3, 1026);
            this.sltWorkflowschritt2Benutzer.Name = "sltWorkflowschritt2Benutzer";
            this.sltWorkflowschritt2Benutzer.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.sltWorkflowschritt2Benutzer.ReadOnly = true;
            this.sltWorkflowschritt2Benutzer.Size = new System.Drawing.Size(358, 24);
            this.sltWorkflowschritt2Benutzer.TabIndex = 16;
            this.sltWorkflowschritt2Benutzer.TextBoxLableWidth = 220;
            // 
            // sltWorkflowschritt3Benutzer
            // 
            this.sltWorkflowschritt3Benutzer.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.sltWorkflowschritt3Benutzer.LabelPanelWidth = 138;
            this.sltWorkflowschritt3Benutzer.LabelText = "sltWorkflowschritt3Benutzer";
            this.sltWorkflowschritt3Benutzer.Location = new System.Drawing.Point(3, 906);
            this.sltWorkflowschritt3Benutzer.Name = "sltWorkflowschritt3Benutzer";
            this.sltWorkflowschritt3Benutzer.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.sltWorkflowschritt3Benutzer.ReadOnly = true;
            this.sltWorkflowschritt3Benutzer.Size = new System.Drawing.Size(358, 24);
            this.sltWorkflowschritt3Benutzer.TabIndex = 17;
            this.sltWorkflowschritt3Benutzer.TextBoxLableWidth = 220;
            // 
            // sltWorkflowschritt4Benutzer
            // 
            this.sltWorkflowschritt4Benutzer.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.sltWorkflowschritt4Benutzer.LabelPanelWidth = 138;
            this.sltWorkflowschritt4Benutzer.LabelText = "sltWorkflowschritt4Benutzer";
            this.sltWorkflowschritt4Benutzer.Location = new System.Drawing.Point(3, 936);
            this.sltWorkflowschritt4Benutzer.Name = "sltWorkflowschritt4Benutzer";
            this.sltWorkflowschritt4Benutzer.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.sltWorkflowschritt4Benutzer.ReadOnly = true;
            this.sltWorkflowschritt4Benutzer.Size = new System.Drawing.Size(358, 24);
            this.sltWorkflowschritt4Benutzer.TabIndex = 18;
            this.sltWorkflowschritt4Benutzer.TextBoxLableWidth = 220;
            // 
            // sltWorkflowschritt5Benutzer
            // 
            this.sltWorkflowschritt5Benutzer.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.sltWorkflowschritt5Benutzer.LabelPanelWidth = 138;
            this.sltWorkflowschritt5Benutzer.LabelText = "sltWorkflowschritt5Benutzer";
            this.sltWorkflowschritt5Benutzer.Location = new System.Drawing.Point(3, 966);
            this.sltWorkflowschritt5Benutzer.Name = "sltWorkflowschritt5Benutzer";
            this.sltWorkflowschritt5Benutzer.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.sltWorkflowschritt5Benutzer.ReadOnly = true;
            this.sltWorkflowschritt5Benutzer.Size = new System.Drawing.Size(358, 24);
            this.sltWorkflowschritt5Benutzer.TabIndex = 19;
            this.sltWorkflowschritt5Benutzer.TextBoxLableWidth = 220;
            // 
            // sltWorkflowschritt1Benutzer
            // 
            this.sltWorkflowschritt1Benutzer.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.sltWorkflowschritt1Benutzer.LabelPanelWidth = 138;
            this.sltWorkflowschritt1Benutzer.LabelText = "sltWorkflowschritt1Benutzer";
            this.sltWorkflowschritt1Benutzer.Location = new System.Drawing.Point(3, 996);
            this.sltWorkflowschritt1Benutzer.Name = "sltWorkflowschritt1Benutzer";
            this.sltWorkflowschritt1Benutzer.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.sltWorkflowschritt1Benutzer.ReadOnly = true;
            this.sltWorkflowschritt1Benutzer.Size = new System.Drawing.Size(358, 24);
            this.sltWorkflowschritt1Benutzer.TabIndex = 20;
            this.sltWorkflowschritt1Benutzer.TextBoxLableWidth = 220;
            // 
            // sltAccountNumber3
            // 
            this.sltAccountNumber3.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.sltAccountNumber3.LabelPanelWidth = 138;
            this.sltAccountNumber3.LabelText = "sltAccountNumber3";
            this.sltAccountNumber3.Location = new System.Drawing.Point(3, 636);
            this.sltAccountNumber3.Name = "sltAccountNumber3";
            this.sltAccountNumber3.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.sltAccountNumber3.ReadOnly = true;
            this.sltAccountNumber3.Size = new System.Drawing.Size(358, 24);
            this.sltAccountNumber3.TabIndex = 22;
            this.sltAccountNumber3.TextBoxLableWidth = 220;
            // 
            // sltIban2
            // 
            this.sltIban2.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.sltIban2.LabelPanelWidth = 138;
            this.sltIban2.LabelText = "sltIban2";
            this.sltIban2.Location = new System.Drawing.Point(3, 606);
            this.sltIban2.Name = "sltIban2";
            this.sltIban2.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.sltIban2.ReadOnly = true;
            this.sltIban2.Size = new System.Drawing.Size(358, 24);
            this.sltIban2.TabIndex = 23;
            this.sltIban2.TextBoxLableWidth = 220;
            // 
            // sltBankCode2
            // 
            this.sltBankCode2.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.sltBankCode2.LabelPanelWidth = 138;
            this.sltBankCode2.LabelText = "sltBankCode2";
            this.sltBankCode2.Location = new System.Drawing.Point(3, 576);
            this.sltBankCode2.Name = "sltBankCode2";
            this.sltBankCode2.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.sltBankCode2.ReadOnly = true;
            this.sltBankCode2.Size = new System.Drawing.Size(358, 24);
            this.sltBankCode2.TabIndex = 24;
            this.sltBankCode2.TextBoxLableWidth = 220;
            // 
            // sltAccountNumber2
            // 
            this.sltAccountNumber2.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.sltAccountNumber2.LabelPanelWidth = 138;
            this.sltAccountNumber2.LabelText = "sltAccountNumber2";
            this.sltAccountNumber2.Location = new System.Drawing.Point(3, 546);
            this.sltAccountNumber2.Name = "sltAccountNumber2";
            this.sltAccountNumber2.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.sltAccountNumber2.ReadOnly = true;
            this.sltAccountNumber2.Size = new System.Drawing.Size(358, 24);
            this.sltAccountNumber2.TabIndex = 25;
            this.sltAccountNumber2.TextBoxLableWidth = 220;
            // 
            // sltIban
            // 
            this.sltIban.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.sltIban.LabelPanelWidth = 138;
            this.sltIban.LabelText = "sltIban";
            this.sltIban.Location = new System.Drawing.Point(3, 516);
            this.sltIban.Name = "sltIban";
            this.sltIban.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.sltIban.ReadOnly = true;
            this.sltIban.Size = new System.Drawing.Size(358, 24);
            this.sltIban.TabIndex = 26;
            this.sltIban.TextBoxLableWidth = 220;
            // 
            // sltBankCode
            // 
            this.sltBankCode.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.sltBankCode.LabelPanelWidth = 138;
            this.sltBankCode.LabelText = "sltBankCode";
            this.sltBankCode.Location = new System.Drawing.Point(3, 486);
            this.sltBankCode.Name = "sltBankCode";
            this.sltBankCode.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.sltBankCode.ReadOnly = true;
            this.sltBankCode.Size = new System.Drawing.Size(358, 24);
            this.sltBankCode.TabIndex = 13;
            this.sltBankCode.TextBoxLableWidth = 220;
            // 
            // sltAccountNumber
            // 
            this.sltAccountNumber.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.sltAccountNumber.LabelPanelWidth = 138;
            this.sltAccountNumber.LabelText = "sltAccountNumber";
            this.sltAccountNumber.Location = new System.Drawing.Point(3, 456);
            this.sltAccountNumber.Name = "sltAccountNumber";
            this.sltAccountNumber.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.sltAccountNumber.ReadOnly = true;
            this.sltAccountNumber.Size = new System.Drawing.Size(358, 24);
            this.sltAccountNumber.TabIndex = 14;
            this.sltAccountNumber.TextBoxLableWidth = 220;
            // 
            // sltTaxNumber
            // 
            this.sltTaxNumber.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.sltTaxNumber.LabelPanelWidth = 138;
            this.sltTaxNumber.LabelText = "sltTaxNumber";
            this.sltTaxNumber.Location = new System.Drawing.Point(3, 426);
            this.sltTaxNumber.Name = "sltTaxNumber";
            this.sltTaxNumber.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.sltTaxNumber.ReadOnly = true;
            this.sltTaxNumber.Size = new System.Drawing.Size(358, 24);
            this.sltTaxNumber.TabIndex = 15;
            this.sltTaxNumber.TextBoxLableWidth = 220;
            // 
            // sltSalesTaxId
            // 
            this.sltSalesTaxId.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.sltSalesTaxId.LabelPanelWidth = 138;
            this.sltSalesTaxId.LabelText = "sltSalesTaxId";
            this.sltSalesTaxId.Location = new System.Drawing.Point(3, 396);
            this.sltSalesTaxId.Name = "sltSalesTaxId";
            this.sltSalesTaxId.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.sltSalesTaxId.ReadOnly = true;
            this.sltSalesTaxId.Size = new System.Drawing.Size(358, 24);
            this.sltSalesTaxId.TabIndex = 16;
            this.sltSalesTaxId.TextBoxLableWidth = 220;
            // 
            // sltEmail
            // 
            this.sltEmail.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.sltEmail.LabelPanelWidth = 138;
            this.sltEmail.LabelText = "sltEmail";
            this.sltEmail.Location = new System.Drawing.Point(3, 366);
            this.sltEmail.Name = "sltEmail";
            this.sltEmail.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.sltEmail.ReadOnly = true;
            this.sltEmail.Size = new System.Drawing.Size(358, 24);
            this.sltEmail.TabIndex = 17;
            this.sltEmail.TextBoxLableWidth = 220;
            // 
            // sltFax
            // 
            this.sltFax.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.sltFax.LabelPanelWidth = 138;
            this.sltFax.LabelText = "sltFax";
            this.sltFax.Location = new System.Drawing.Point(3, 336);
            this.sltFax.Name = "sltFax";
            this.sltFax.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.sltFax.ReadOnly = true;
            this.sltFax.Size = new System.Drawing.Size(358, 24);
            this.sltFax.TabIndex = 18;
            this.sltFax.TextBoxLableWidth = 220;
            // 
            // sltPhone
            // 
            this.sltPhone.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.sltPhone.LabelPanelWidth = 138;
            this.sltPhone.LabelText = "sltPhone";
            this.sltPhone.Location = new System.Drawing.Point(3, 306);
            this.sltPhone.Name = "sltPhone";
            this.sltPhone.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.sltPhone.ReadOnly = true;
            this.sltPhone.Size = new System.Drawing.Size(358, 24);
            this.sltPhone.TabIndex = 19;
            this.sltPhone.TextBoxLableWidth = 220;
            // 
            // sltCountry
            // 
            this.sltCountry.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.sltCountry.LabelPanelWidth = 138;
            this.sltCountry.LabelText = "sltCountry";
            this.sltCountry.Location = new System.Drawing.Point(3, 276);
            this.sltCountry.Name = "sltCountry";
            this.sltCountry.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.sltCountry.ReadOnly = true;
            this.sltCountry.Size = new System.Drawing.Size(358, 24);
            this.sltCountry.TabIndex = 20;
            this.sltCountry.TextBoxLableWidth = 220;
            // 
            // sltCity
            // 
            this.sltCity.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.sltCity.LabelPanelWidth = 138;
            this.sltCity.LabelText = "sltCity";
            this.sltCity.Location = new System.Drawing.Point(3, 246);
            this.sltCity.Name = "sltCity";
            this.sltCity.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.sltCity.ReadOnly = true;
            this.sltCity.Size = new System.Drawing.Size(358, 24);
            this.sltCity.TabIndex = 21;
            this.sltCity.TextBoxLableWidth = 220;
            // 
            // sltStreet
            // 
            this.sltStreet.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.sltStreet.LabelPanelWidth = 138;
            this.sltStreet.LabelText = "sltStreet";
            this.sltStreet.Location = new System.Drawing.Point(3, 186);
            this.sltStreet.Name = "sltStreet";
            this.sltStreet.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.sltStreet.ReadOnly = true;
            this.sltStreet.Size = new System.Drawing.Size(358, 24);
            this.sltStreet.TabIndex = 13;
            this.sltStreet.TextBoxLableWidth = 220;
            // 
            // sltZipcode
            // 
            this.sltZipcode.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.sltZipcode.LabelPanelWidth = 138;
            this.sltZipcode.LabelText = "sltZipcode";
            this.sltZipcode.Location = new System.Drawing.Point(3, 216);
            this.sltZipcode.Name = "sltZipcode";
            this.sltZipcode.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.sltZipcode.ReadOnly = true;
            this.sltZipcode.Size = new System.Drawing.Size(358, 24);
            this.sltZipcode.TabIndex = 14;
            this.sltZipcode.TextBoxLableWidth = 220;
            // 
            // sltCompany
            // 
            this.sltCompany.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.sltCompany.LabelPanelWidth = 138;
            this.sltCompany.LabelText = "sltCompany";
            this.sltCompany.Location = new System.Drawing.Point(3, 6);
            this.sltCompany.Name = "sltCompany";
            this.sltCompany.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.sltCompany.ReadOnly = true;
            this.sltCompany.Size = new System.Drawing.Size(358, 24);
            this.sltCompany.TabIndex = 6;
            this.sltCompany.TextBoxLableWidth = 220;
            // 
            // sltSurname
            // 
            this.sltSurname.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.sltSurname.LabelPanelWidth = 138;
            this.sltSurname.LabelText = "sltSurname";
            this.sltSurname.Location = new System.Drawing.Point(3, 156);
            this.sltSurname.Name = "sltSurname";
            this.sltSurname.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.sltSurname.ReadOnly = true;
            this.sltSurname.Size = new System.Drawing.Size(358, 24);
            this.sltSurname.TabIndex = 5;
            this.sltSurname.TextBoxLableWidth = 220;
            // 
            // sltFirstName
            // 
            this.sltFirstName.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.sltFirstName.LabelPanelWidth = 138;
            this.sltFirstName.LabelText = "sltFirstName";
            this.sltFirstName.Location = new System.Drawing.Point(3, 126);
            this.sltFirstName.Name = "sltFirstName";
            this.sltFirstName.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.sltFirstName.ReadOnly = true;
            this.sltFirstName.Size = new System.Drawing.Size(358, 24);
            this.sltFirstName.TabIndex = 4;
            this.sltFirstName.TextBoxLableWidth = 220;
            // 
            // sltSalutation
            // 
            this.sltSalutation.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.sltSalutation.LabelPanelWidth = 138;
            this.sltSalutation.LabelText = "sltSalutation";
            this.sltSalutation.Location = new System.Drawing.Point(3, 96);
            this.sltSalutation.Name = "sltSalutation";
            this.sltSalutation.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.sltSalutation.ReadOnly = true;
            this.sltSalutation.Size = new System.Drawing.Size(358, 24);
            this.sltSalutation.TabIndex = 3;
            this.sltSalutation.TextBoxLableWidth = 220;
            // 
            // sltDepartment
            // 
            this.sltDepartment.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.sltDepartment.LabelPanelWidth = 138;
            this.sltDepartment.LabelText = "sltDepartment";
            this.sltDepartment.Location = new System.Drawing.Point(3, 66);
            this.sltDepartment.Name = "sltDepartment";
            this.sltDepartment.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.sltDepartment.ReadOnly = true;
            this.sltDepartment.Size = new System.Drawing.Size(358, 24);
            this.sltDepartment.TabIndex = 2;
            this.sltDepartment.TextBoxLableWidth = 220;
            // 
            // sltDescription
            // 
            this.sltDescription.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.sltDescription.LabelPanelWidth = 138;
            this.sltDescription.LabelText = "sltDescription";
            this.sltDescription.Location = new System.Drawing.Point(3, 36);
            this.sltDescription.Name = "sltDescription";
            this.sltDescription.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.sltDescription.ReadOnly = true;
            this.sltDescription.Size = new System.Drawing.Size(358, 24);
            this.sltDescription.TabIndex = 1;
            this.sltDescription.TextBoxLableWidth = 220;
            // 
            // CompletionAddressDataDisplayControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tlpAddressData);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "CompletionAddressDataDisplayControl";
            this.Size = new System.Drawing.Size(364, 1135);
            this.tlpAddressData.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TableLayoutPanel tlpAddressData;
        private SimpleLableAndTextBoxControl sltSurname;
        private SimpleLableAndTextBoxControl sltFirstName;
        private SimpleLableAndTextBoxControl sltSalutation;
        private SimpleLableAndTextBoxControl sltDepartment;
        private SimpleLableAndTextBoxControl sltDescription;
        private SimpleLableAndTextBoxControl sltIban3;
        private SimpleLableAndTextBoxControl sltBankCode3;
        private SimpleLableAndTextBoxControl sltAccountNumber4;
        private SimpleLableAndTextBoxControl sltBankCode4;
        private SimpleLableAndTextBoxControl sltIban4;
        private SimpleLableAndTextBoxControl sltAccountNumber5;
        private SimpleLableAndTextBoxControl sltBankCode5;
        private SimpleLableAndTextBoxControl sltIban5;
        private SimpleLableAndTextBoxControl sltWorkflowschritt2Benutzer;
        private SimpleLableAndTextBoxControl sltWorkflowschritt3Benutzer;
        private SimpleLableAndTextBoxControl sltWorkflowschritt4Benutzer;
        private SimpleLableAndTextBoxControl sltWorkflowschritt5Benutzer;
        private SimpleLableAndTextBoxControl sltWorkflowschritt1Benutzer;
        private SimpleLableAndTextBoxControl sltAccountNumber3;
        private SimpleLableAndTextBoxControl sltIban2;
        private SimpleLableAndTextBoxControl sltBankCode2;
        private SimpleLableAndTextBoxControl sltAccountNumber2;
        private SimpleLableAndTextBoxControl sltIban;
        private SimpleLableAndTextBoxControl sltBankCode;
        private SimpleLableAndTextBoxControl sltAccountNumber;
        private SimpleLableAndTextBoxControl sltTaxNumber;
        private SimpleLableAndTextBoxControl sltSalesTaxId;
        private SimpleLableAndTextBoxControl sltEmail;
        private SimpleLableAndTextBoxControl sltFax;
        private SimpleLableAndTextBoxControl sltPhone;
        private SimpleLableAndTextBoxControl sltCountry;
        private SimpleLableAndTextBoxControl sltCity;
        private SimpleLableAndTextBoxControl sltStreet;
        private SimpleLableAndTextBoxControl sltZipcode;
        private SimpleLableAndTextBoxControl sltCompany;
        private SimpleLableAndTextBoxControl sltTitle;
    }
}
