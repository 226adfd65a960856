namespace valreza.CompletionV2.WinForm.Supplier.Address
{
    partial class AddressControl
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
            this.components = new System.ComponentModel.Container();
            this.lblHouseNo = new System.Windows.Forms.Label();
            this.lblZip = new System.Windows.Forms.Label();
            this.lblStreet = new System.Windows.Forms.Label();
            this.lblCity = new System.Windows.Forms.Label();
            this.lblName = new System.Windows.Forms.Label();
            this.lblPhone = new System.Windows.Forms.Label();
            this.lblFax = new System.Windows.Forms.Label();
            this.lblEmail = new System.Windows.Forms.Label();
            this.lblVatId = new System.Windows.Forms.Label();
            this.lblTaxNumber = new System.Windows.Forms.Label();
            this.lblIban1 = new System.Windows.Forms.Label();
            this.txtCity = new ContactDataTextBox();
            this.txtZip = new ContactDataTextBox();
            this.txtIban1 = new ContactDataTextBox();
            this.txtPhone = new ContactDataTextBox();
            this.txtFax = new ContactDataTextBox();
            this.txtVatId = new ContactDataTextBox();
            this.txtEmail = new ContactDataTextBox();
            this.txtTaxNumber = new ContactDataTextBox();
            this.txtName = new ContactDataTextBox();
            this.txtStreet = new ContactDataTextBox();
            this.txtHouseNo = new ContactDataTextBox();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.btnShowFullBankData = new DevExpress.XtraEditors.SimpleButton();
            this.lblIban2 = new System.Windows.Forms.Label();
            this.lblIban3 = new System.Windows.Forms.Label();
            this.lblIban5 = new System.Windows.Forms.Label();
            this.lblIban4 = new System.Windows.Forms.Label();
            this.txtIban2 = new ContactDataTextBox();
            this.txtIban3 = new ContactDataTextBox();
            this.txtIban4 = new ContactDataTextBox();
            this.txtIban5 = new ContactDataTextBox();
            this.pnlFullBankData = new System.Windows.Forms.Panel();
            this.lblBankCode5 = new System.Windows.Forms.Label();
            this.txtBankCode5 = new ContactDataTextBox();
            this.lblBankCode4 = new System.Windows.Forms.Label();
            this.txtBankCode4 = new ContactDataTextBox();
            this.lblBankCode3 = new System.Windows.Forms.Label();
            this.txtBankCode3 = new ContactDataTextBox();
            this.lblBankCode2 = new System.Windows.Forms.Label();
            this.txtBankCode2 = new ContactDataTextBox();
            this.txtBankAccount5 = new ContactDataTextBox();
            this.lblBankAccount2 = new System.Windows.Forms.Label();
            this.txtBankAccount4 = new ContactDataTextBox();
            this.lblBankAccount3 = new System.Windows.Forms.Label();
            this.txtBankAccount3 = new ContactDataTextBox();
            this.lblBankAccount4 = new System.Windows.Forms.Label();
            this.txtBankAccount2 = new ContactDataTextBox();
            this.lblBankAccount5 = new System.Windows.Forms.Label();
            this.lblBankCode1 = new System.Windows.Forms.Label();
            this.txtBankCode1 = new ContactDataTextBox();
            this.txtBankAccount = new ContactDataTextBox();
            this.lblBankAccount1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.pnlFullBankData.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblHouseNo
            // 
            this.lblHouseNo.AutoSize = true;
            this.lblHouseNo.Location = new System.Drawing.Point(264, 32);
            this.lblHouseNo.Name = "lblHouseNo";
            this.lblHouseNo.Size = new System.Drawing.Size(21, 13);
            this.lblHouseNo.TabIndex = 43;
            this.lblHouseNo.Text = "Nr:";
            this.lblHouseNo.Visible = false;
            // 
            // lblZip
            // 
            this.lblZip.Location = new System.Drawing.Point(5, 54);
            this.lblZip.Name = "lblZip";
            this.lblZip.Size = new System.Drawing.Size(100, 20);
            this.lblZip.TabIndex = 35;
            this.lblZip.Text = "Postleitzahl:";
            this.lblZip.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblStreet
            // 
            this.lblStreet.Location = new System.Drawing.Point(5, 28);
            this.lblStreet.Name = "lblStreet";
            this.lblStreet.Size = new System.Drawing.Size(100, 20);
            this.lblStreet.TabIndex = 33;
            this.lblStreet.Text = "Straße:";
            this.lblStreet.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblCity
            // 
            this.lblCity.Location = new System.Drawing.Point(194, 54);
            this.lblCity.Name = "lblCity";
            this.lblCity.Size = new System.Drawing.Size(42, 20);
            this.lblCity.TabIndex = 37;
            this.lblCity.Text = "Ort:";
            this.lblCity.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblName
            // 
            this.lblName.Location = new System.Drawing.Point(5, 3);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(100, 20);
            this.lblName.TabIndex = 31;
            this.lblName.Text = "Name:";
            this.lblName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblPhone
            // 
            this.lblPhone.Location = new System.Drawing.Point(386, 3);
            this.lblPhone.Name = "lblPhone";
            this.lblPhone.Size = new System.Drawing.Size(100, 20);
            this.lblPhone.TabIndex = 45;
            this.lblPhone.Text = "Telefon:";
            this.lblPhone.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblFax
            // 
            this.lblFax.Location = new System.Drawing.Point(386, 28);
            this.lblFax.Name = "lblFax";
            this.lblFax.Size = new System.Drawing.Size(100, 20);
            this.lblFax.TabIndex = 47;
            this.lblFax.Text = "Fax:";
            this.lblFax.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblEmail
            // 
            this.lblEmail.Location = new System.Drawing.Point(386, 54);
            this.lblEmail.Name = "lblEmail";
            this.lblEmail.Size = new System.Drawing.Size(100, 20);
            this.lblEmail.TabIndex = 9;
            this.lblEmail.Text = "EMail:";
            this.lblEmail.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblVatId
            // 
            this.lblVatId.Location = new System.Drawing.Point(5, 79);
            this.lblVatId.Name = "lblVatId";
            this.lblVatId.Size = new System.Drawing.Size(100, 20);
            this.lblVatId.TabIndex = 49;
            this.lblVatId.Text = "Ust.Id.:";
            this.lblVatId.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblTaxNumber
            // 
            this.lblTaxNumber.Location = new System.Drawing.Point(386, 79);
            this.lblTaxNumber.Name = "lblTaxNumber";
            this.lblTaxNumber.Size = new System.Drawing.Size(100, 20);
            this.lblTaxNumber.TabIndex = 51;
            this.lblTaxNumber.Text = "Steuernr.:";
            this.lblTaxNumber.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblIban1
            // 
            this.lblIban1.Location = new System.Drawing.Point(5, 104);
            this.lblIban1.Name = "lblIban1";
            this.lblIban1.Size = new System.Drawing.Size(100, 20);
            this.lblIban1.TabIndex = 55;
            this.lblIban1.Text = "IBAN:";
            this.lblIban1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtCity
            // 
            this.txtCity.CharsToCut = 0;
            this.txtCity.Enabled = false;
            this.txtCity.ErrorProvider = null;
            this.txtCity.Location = new System.Drawing.Point(238, 54);
            this.txtCity.Name = "txtCity";
            this.txtCity.OriginalText = null;
            this.txtCity.Size = new System.Drawing.Size(112, 20);
            this.txtCity.TabIndex = 3;
            this.txtCity.TextFromDatabase = null;
            this.txtCity.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtName_KeyDown);
            // 
            // txtZip
            // 
            this.txtZip.CharsToCut = 0;
            this.txtZip.Enabled = false;
            this.txtZip.ErrorProvider = null;
            this.txtZip.Location = new System.Drawing.Point(127, 54);
            this.txtZip.Name = "txtZip";
            this.txtZip.OriginalText = null;
            this.txtZip.Size = new System.Drawing.Size(65, 20);
            this.txtZip.TabIndex = 2;
            this.txtZip.TextFromDatabase = null;
            this.txtZip.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtName_KeyDown);
            // 
            // txtIban1
            // 
            this.txtIban1.CharsToCut = 0;
            this.txtIban1.Enabled = false;
            this.txtIban1.ErrorProvider = null;
            this.txtIban1.Location = new System.Drawing.Point(127, 104);
            this.txtIban1.Name = "txtIban1";
            this.txtIban1.OriginalText = null;
            this.txtIban1.Size = new System.Drawing.Size(223, 20);
            this.txtIban1.TabIndex = 4;
            this.txtIban1.TextFromDatabase = null;
            this.txtIban1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtName_KeyDown);
            this.txtIban1.Leave += new System.EventHandler(this.txtIban_Leave);
            this.txtIban1.Validating += new System.ComponentModel.CancelEventHandler(this.txtIban_Validating);
            // 
            // txtPhone
            // 
            this.txtPhone.CharsToCut = 0;
            this.txtPhone.Enabled = false;
            this.txtPhone.ErrorProvider = null;
            this.txtPhone.Location = new System.Drawing.Point(516, 3);
            this.txtPhone.Name = "txtPhone";
            this.txtPhone.OriginalText = null;
            this.txtPhone.Size = new System.Drawing.Size(223, 20);
            this.txtPhone.TabIndex = 6;
            this.txtPhone.TextFromDatabase = null;
            this.txtPhone.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtName_KeyDown);
            // 
            // txtFax
            // 
            this.txtFax.CharsToCut = 0;
            this.txtFax.Enabled = false;
            this.txtFax.ErrorProvider = null;
            this.txtFax.Location = new System.Drawing.Point(516, 28);
            this.txtFax.Name = "txtFax";
            this.txtFax.OriginalText = null;
            this.txtFax.Size = new System.Drawing.Size(223, 20);
            this.txtFax.TabIndex = 7;
            this.txtFax.TextFromDatabase = null;
            this.txtFax.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtName_KeyDown);
            // 
            // txtVatId
            // 
            this.txtVatId.CharsToCut = 0;
            this.txtVatId.Enabled = false;
            this.txtVatId.ErrorProvider = null;
            this.txtVatId.Location = new System.Drawing.Point(127, 79);
            this.txtVatId.Name = "txtVatId";
            this.txtVatId.OriginalText = null;
            this.txtVatId.Size = new System.Drawing.Size(223, 20);
            this.txtVatId.TabIndex = 8;
            this.txtVatId.TextFromDatabase = null;
            this.txtVatId.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtName_KeyDown);
            // 
            // txtEmail
            // 
            this.txtEmail.CharsToCut = 0;
            this.txtEmail.Enabled = false;
            this.txtEmail.ErrorProvider = null;
            this.txtEmail.Location = new System.Drawing.Point(516, 54);
            this.txtEmail.Name = "txtEmail";
            this.txtEmail.OriginalText = null;
            this.txtEmail.Size = new System.Drawing.Size(223, 20);
            this.txtEmail.TabIndex = 10;
            this.txtEmail.TextFromDatabase = null;
            this.txtEmail.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtName_KeyDown);
            // 
            // txtTaxNumber
            // 
            this.txtTaxNumber.CharsToCut = 0;
            this.txtTaxNumber.Enabled = false;
            this.txtTaxNumber.ErrorProvider = null;
            this.txtTaxNumber.Location = new System.Drawing.Point(516, 79);
            this.txtTaxNumber.Name = "txtTaxNumber";
            this.txtTaxNumber.OriginalText = null;
            this.txtTaxNumber.Size = new System.Drawing.Size(223, 20);
            this.txtTaxNumber.TabIndex = 9;
            this.txtTaxNumber.TextFromDatabase = null;
            this.txtTaxNumber.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtName_KeyDown);
            // 
            // txtName
            // 
            this.txtName.CharsToCut = 0;
            this.txtName.Enabled = false;
            this.txtName.ErrorProvider = null;
            this.txtName.Location = new System.Drawing.Point(127, 3);
            this.txtName.Name = "txtName";
            this.txtName.OriginalText = null;
            this.txtName.Size = new System.Drawing.Size(223, 20);
            this.txtName.TabIndex = 0;
            this.txtName.TextFromDatabase = null;
            this.txtName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtName_KeyDown);
            // 
            // txtStreet
            // 
            this.txtStreet.CharsToCut = 0;
            this.txtStreet.Enabled = false;
            this.txtStreet.ErrorProvider = null;
            this.txtStreet.Location = new System.Drawing.Point(127, 28);
            this.txtStreet.Name = "txtStreet";
            this.txtStreet.OriginalText = null;
            this.txtStreet.Size = new System.Drawing.Size(223, 20);
            this.txtStreet.TabIndex = 1;
            this.txtStreet.TextFromDatabase = null;
            this.txtStreet.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtName_KeyDown);
            // 
            // txtHouseNo
            // 
            this.txtHouseNo.CharsToCut = 0;
            this.txtHouseNo.Enabled = false;
            this.txtHouseNo.ErrorProvider = null;
            this.txtHouseNo.Location = new System.Drawing.Point(287, 28);
            this.txtHouseNo.Name = "txtHouseNo";
            this.txtHouseNo.OriginalText = null;
            this.txtHouseNo.Size = new System.Drawing.Size(39, 20);
            this.txtHouseNo.TabIndex = 12;
            this.txtHouseNo.TextFromDatabase = null;
            this.txtHouseNo.Visible = false;
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // btnShowFullBankData
            // 
            this.btnShowFullBankData.Enabled = false;
            this.btnShowFullBankData.Location = new System.Drawing.Point(-1008, 145);
            this.btnShowFullBankData.Name = "btnShowFullBankData";
            this.btnShowFullBankData.Size = new System.Drawing.Size(75, 23);
            this.btnShowFullBankData.TabIndex = 56;
            this.btnShowFullBankData.Text = "Anzeigen";
            this.btnShowFullBankData.Visible = false;
            this.btnShowFullBankData.Click += new System.EventHandler(this.btnShowFullBankData_Click);
            // 
            // lblIban2
            // 
            this.lblIban2.Location = new System.Drawing.Point(5, 2);
            this.lblIban2.Name = "lblIban2";
            this.lblIban2.Size = new System.Drawing.Size(100, 20);
            this.lblIban2.TabIndex = 57;
            this.lblIban2.Text = "IBAN 2:";
            this.lblIban2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblIban3
            // 
            this.lblIban3.Location = new System.Drawing.Point(5, 27);
            this.lblIban3.Name = "lblIban3";
            this.lblIban3.Size = new System.Drawing.Size(100, 20);
            this.lblIban3.TabIndex = 58;
            this.lblIban3.Text = "IBAN 3:";
            this.lblIban3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblIban5
            // 
            this.lblIban5.Location = new System.Drawing.Point(5, 77);
            this.lblIban5.Name = "lblIban5";
            this.lblIban5.Size = new System.Drawing.Size(100, 20);
            this.lblIban5.TabIndex = 60;
            this.lblIban5.Text = "IBAN 5:";
            this.lblIban5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblIban4
            // 
            this.lblIban4.Location = new System.Drawing.Point(5, 52);
            this.lblIban4.Name = "lblIban4";
            this.lblIban4.Size = new System.Drawing.Size(100, 20);
            this.lblIban4.TabIndex = 59;
            this.lblIban4.Text = "IBAN 4:";
            this.lblIban4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtIban2
            // 
            this.txtIban2.CharsToCut = 0;
            this.txtIban2.Enabled = false;
            this.txtIban2.ErrorProvider = null;
            this.txtIban2.Location = new System.Drawing.Point(127, 2);
            this.txtIban2.Name = "txtIban2";
            this.txtIban2.OriginalText = null;
            this.txtIban2.Size = new System.Drawing.Size(223, 20);
            this.txtIban2.TabIndex = 61;
            this.txtIban2.TextFromDatabase = null;
            this.txtIban2.Visible = false;
            this.txtIban2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtName_KeyDown);
            this.txtIban2.Validating += new System.ComponentModel.CancelEventHandler(this.txtIban_Validating);
            // 
            // txtIban3
            // 
            this.txtIban3.CharsToCut = 0;
            this.txtIban3.Enabled = false;
            this.txtIban3.ErrorProvider = null;
            this.txtIban3.Location = new System.Drawing.Point(127, 27);
            this.txtIban3.Name = "txtIban3";
            this.txtIban3.OriginalText = null;
            this.txtIban3.Size = new System.Drawing.Size(223, 20);
            this.txtIban3.TabIndex = 62;
            this.txtIban3.TextFromDatabase = null;
            this.txtIban3.Visible = false;
            this.txtIban3.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtName_KeyDown);
            this.txtIban3.Validating += new System.ComponentModel.CancelEventHandler(this.txtIban_Validating);
            // 
            // txtIban4
            // 
            this.txtIban4.CharsToCut = 0;
            this.txtIban4.Enabled = false;
            this.txtIban4.ErrorProvider = null;
            this.txtIban4.Location = new System.Drawing.Point(127, 52);
            this.txtIban4.Name = "txtIban4";
            this.txtIban4.OriginalText = null;
            this.txtIban4.Size = new System.Drawing.Size(223, 20);
            this.txtIban4.TabIndex = 63;
            this.txtIban4.TextFromDatabase = null;
            this.txtIban4.Visible = false;
            this.txtIban4.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtName_KeyDown);
            this.txtIban4.Validating += new System.ComponentModel.CancelEventHandler(this.txtIban_Validating);
            // 
            // txtIban5
            // 
            this.txtIban5.CharsToCut = 0;
            this.txtIban5.Enabled = false;
            this.txtIban5.ErrorProvider = null;
            this.txtIban5.Location = new System.Drawing.Point(127, 77);
            this.txtIban5.Name = "txtIban5";
            this.txtIban5.OriginalText = null;
            this.txtIban5.Size = new System.Drawing.Size(223, 20);
            this.txtIban5.TabIndex = 64;
            this.txtIban5.TextFromDatabase = null;
            this.txtIban5.Visible = false;
            this.txtIban5.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtName_KeyDown);
            this.txtIban5.Validating += new System.ComponentModel.CancelEventHandler(this.txtIban_Validating);
            // 
            // pnlFullBankData
            // 
            this.pnlFullBankData.Controls.Add(this.lblBankCode5);
            this.pnlFullBankData.Controls.Add(this.txtBankCode5);
            this.pnlFullBankData.Controls.Add(this.lblBankCode4);
            this.pnlFullBankData.Controls.Add(this.txtBankCode4);
            this.pnlFullBankData.Controls.Add(this.lblBankCode3);
            this.pnlFullBankData.Controls.Add(this.txtBankCode3);
            this.pnlFullBankData.Controls.Add(this.lblBankCode2);
            this.pnlFullBankData.Controls.Add(this.txtBankCode2);
            this.pnlFullBankData.Controls.Add(this.txtBankAccount5);
            this.pnlFullBankData.Controls.Add(this.lblBankAccount2);
            this.pnlFullBankData.Controls.Add(this.txtBankAccount4);
            this.pnlFullBankData.Controls.Add(this.lblBankAccount3);
            this.pnlFullBankData.Controls.Add(this.txtBankAccount3);
            this.pnlFullBankData.Controls.Add(this.lblBankAccount4);
            this.pnlFullBankData.Controls.Add(this.txtBankAccount2);
            this.pnlFullBankData.Controls.Add(this.lblBankAccount5);
            this.pnlFullBankData.Controls.Add(this.txtIban5);
            this.pnlFullBankData.Controls.Add(this.lblIban2);
            this.pnlFullBankData.Controls.Add(this.txtIban4);
            this.pnlFullBankData.Controls.Add(this.lblIban3);
            this.pnlFullBankData.Controls.Add(this.txtIban3);
            this.pnlFullBankData.Controls.Add(this.lblIban4);
            this.pnlFullBankData.Controls.Add(this.txtIban2);
            this.pnlFullBankData.Controls.Add(this.lblIban5);
            this.pnlFullBankData.Location = new System.Drawing.Point(0, 127);
            this.pnlFullBankData.Name = "pnlFullBankData";
            this.pnlFullBankData.Size = new System.Drawing.Size(754, 108);
            this.pnlFullBankData.TabIndex = 65;
            // 
            // lblBankCode5
            // 
            this.lblBankCode5.Location = new System.Drawing.Point(386, 77);
            this.lblBankCode5.Name = "lblBankCode5";
            this.lblBankCode5.Size = new System.Drawing.Size(39, 20);
            this.lblBankCode5.TabIndex = 84;
            this.lblBankCode5.Text = "Blz";
            this.lblBankCode5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtBankCode5
            // 
            this.txtBankCode5.CharsToCut = 0;
            this.txtBankCode5.Enabled = false;
            this.txtBankCode5.ErrorProvider = null;
            this.txtBankCode5.Location = new System.Drawing.Point(430, 77);
            this.txtBankCode5.Name = "txtBankCode5";
            this.txtBankCode5.OriginalText = null;
            this.txtBankCode5.Size = new System.Drawing.Size(113, 20);
            this.txtBankCode5.TabIndex = 83;
            this.txtBankCode5.TextFromDatabase = null;
            this.txtBankCode5.Visible = false;
            // 
            // lblBankCode4
            // 
            this.lblBankCode4.Location = new System.Drawing.Point(386, 52);
            this.lblBankCode4.Name = "lblBankCode4";
            this.lblBankCode4.Size = new System.Drawing.Size(39, 20);
            this.lblBankCode4.TabIndex = 82;
            this.lblBankCode4.Text = "Blz";
            this.lblBankCode4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtBankCode4
            // 
            this.txtBankCode4.CharsToCut = 0;
            this.txtBankCode4.Enabled = false;
            this.txtBankCode4.ErrorProvider = null;
            this.txtBankCode4.Location = new System.Drawing.Point(430, 52);
            this.txtBankCode4.Name = "txtBankCode4";
            this.txtBankCode4.OriginalText = null;
            this.txtBankCode4.Size = new System.Drawing.Size(113, 20);
            this.txtBankCode4.TabIndex = 81;
            this.txtBankCode4.TextFromDatabase = null;
            this.txtBankCode4.Visible = false;
            // 
            // lblBankCode3
            // 
            this.lblBankCode3.Location = new System.Drawing.Point(386, 27);
            this.lblBankCode3.Name = "lblBankCode3";
            this.lblBankCode3.Size = new System.Drawing.Size(39, 20);
            this.lblBankCode3.TabIndex = 80;
            this.lblBankCode3.Text = "Blz";
            this.lblBankCode3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtBankCode3
            // 
            this.txtBankCode3.CharsToCut = 0;
            this.txtBankCode3.Enabled = false;
            this.txtBankCode3.ErrorProvider = null;
            this.txtBankCode3.Location = new System.Drawing.Point(430, 27);
            this.txtBankCode3.Name = "txtBankCode3";
            this.txtBankCode3.OriginalText = null;
            this.txtBankCode3.Size = new System.Drawing.Size(113, 20);
            this.txtBankCode3.TabIndex = 79;
            this.txtBankCode3.TextFromDatabase = null;
            this.txtBankCode3.Visible = false;
            // 
            // lblBankCode2
            // 
            this.lblBankCode2.Location = new System.Drawing.Point(386, 2);
            this.lblBankCode2.Name = "lblBankCode2";
            this.lblBankCode2.Size = new System.Drawing.Size(39, 20);
            this.lblBankCode2.TabIndex = 78;
            this.lblBankCode2.Text = "Blz";
            this.lblBankCode2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtBankCode2
            // 
            this.txtBankCode2.CharsToCut = 0;
            this.txtBankCode2.Enabled = false;
            this.txtBankCode2.ErrorProvider = null;
            this.txtBankCode2.Location = new System.Drawing.Point(430, 2);
            this.txtBankCode2.Name = "txtBankCode2";
            this.txtBankCode2.OriginalText = null;
            this.txtBankCode2.Size = new System.Drawing.Size(113, 20);
            this.txtBankCode2.TabIndex = 77;
            this.txtBankCode2.TextFromDatabase = null;
            this.txtBankCode2.Visible = false;
            // 
            // txtBankAccount5
            // 
            this.txtBankAccount5.CharsToCut = 0;
            this.txtBankAccount5.Enabled = false;
            this.txtBankAccount5.ErrorProvider = null;
            this.txtBankAccount5.Location = new System.Drawing.Point(600, 77);
            this.txtBankAccount5.Name = "txtBankAccount5";
            this.txtBankAccount5.OriginalText = null;
            this.txtBankAccount5.Size = new System.Drawing.Size(139, 20);
            this.txtBankAccount5.TabIndex = 72;
            this.txtBankAccount5.TextFromDatabase = null;
            this.txtBankAccount5.Visible = false;
            this.txtBankAccount5.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtName_KeyDown);
            // 
            // lblBankAccount2
            // 
            this.lblBankAccount2.Location = new System.Drawing.Point(550, 2);
            this.lblBankAccount2.Name = "lblBankAccount2";
            this.lblBankAccount2.Size = new System.Drawing.Size(44, 20);
            this.lblBankAccount2.TabIndex = 65;
            this.lblBankAccount2.Text = "KtoNr 2";
            this.lblBankAccount2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtBankAccount4
            // 
            this.txtBankAccount4.CharsToCut = 0;
            this.txtBankAccount4.Enabled = false;
            this.txtBankAccount4.ErrorProvider = null;
            this.txtBankAccount4.Location = new System.Drawing.Point(600, 52);
            this.txtBankAccount4.Name = "txtBankAccount4";
            this.txtBankAccount4.OriginalText = null;
            this.txtBankAccount4.Size = new System.Drawing.Size(139, 20);
            this.txtBankAccount4.TabIndex = 71;
            this.txtBankAccount4.TextFromDatabase = null;
            this.txtBankAccount4.Visible = false;
            this.txtBankAccount4.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtName_KeyDown);
            // 
            // lblBankAccount3
            // 
            this.lblBankAccount3.Location = new System.Drawing.Point(550, 27);
            this.lblBankAccount3.Name = "lblBankAccount3";
            this.lblBankAccount3.Size = new System.Drawing.Size(44, 20);
            this.lblBankAccount3.TabIndex = 66;
            this.lblBankAccount3.Text = "KtoNr 3";
            this.lblBankAccount3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtBankAccount3
            // 
            this.txtBankAccount3.CharsToCut = 0;
            this.txtBankAccount3.Enabled = false;
            this.txtBankAccount3.ErrorProvider = null;
            this.txtBankAccount3.Location = new System.Drawing.Point(600, 27);
            this.txtBankAccount3.Name = "txtBankAccount3";
            this.txtBankAccount3.OriginalText = null;
            this.txtBankAccount3.Size = new System.Drawing.Size(139, 20);
            this.txtBankAccount3.TabIndex = 70;
            this.txtBankAccount3.TextFromDatabase = null;
            this.txtBankAccount3.Visible = false;
            this.txtBankAccount3.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtName_KeyDown);
            // 
            // lblBankAccount4
            // 
            this.lblBankAccount4.Location = new System.Drawing.Point(550, 52);
            this.lblBankAccount4.Name = "lblBankAccount4";
            this.lblBankAccount4.Size = new System.Drawing.Size(44, 20);
            this.lblBankAccount4.TabIndex = 67;
            this.lblBankAccount4.Text = "KtoNr 4";
            this.lblBankAccount4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtBankAccount2
            // 
            this.txtBankAccount2.CharsToCut = 0;
            this.txtBankAccount2.Enabled = false;
            this.txtBankAccount2.ErrorProvider = null;
            this.txtBankAccount2.Location = new System.Drawing.Point(600, 2);
            this.txtBankAccount2.Name = "txtBankAccount2";
            this.txtBankAccount2.OriginalText = null;
            this.txtBankAccount2.Size = new System.Drawing.Size(139, 20);
            this.txtBankAccount2.TabIndex = 69;
            this.txtBankAccount2.TextFromDatabase = null;
            this.txtBankAccount2.Visible = false;
            this.txtBankAccount2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtName_KeyDown);
            // 
            // lblBankAccount5
            // 
            this.lblBankAccount5.Location = new System.Drawing.Point(550, 77);
            this.lblBankAccount5.Name = "lblBankAccount5";
            this.lblBankAccount5.Size = new System.Drawing.Size(44, 20);
            this.lblBankAccount5.TabIndex = 68;
            this.lblBankAccount5.Text = "KtoNr 5";
            this.lblBankAccount5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblBankCode1
            // 
            this.lblBankCode1.Location = new System.Drawing.Point(386, 104);
            this.lblBankCode1.Name = "lblBankCode1";
            this.lblBankCode1.Size = new System.Drawing.Size(39, 20);
            this.lblBankCode1.TabIndex = 76;
            this.lblBankCode1.Text = "BLZ:";
            this.lblBankCode1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtBankCode1
            // 
            this.txtBankCode1.CharsToCut = 0;
            this.txtBankCode1.Enabled = false;
            this.txtBankCode1.ErrorProvider = null;
            this.txtBankCode1.Location = new System.Drawing.Point(430, 104);
            this.txtBankCode1.Name = "txtBankCode1";
            this.txtBankCode1.OriginalText = null;
            this.txtBankCode1.Size = new System.Drawing.Size(113, 20);
            this.txtBankCode1.TabIndex = 75;
            this.txtBankCode1.TextFromDatabase = null;
            this.txtBankCode1.Visible = false;
            // 
            // txtBankAccount
            // 
            this.txtBankAccount.CharsToCut = 0;
            this.txtBankAccount.Enabled = false;
            this.txtBankAccount.ErrorProvider = null;
            this.txtBankAccount.Location = new System.Drawing.Point(600, 104);
            this.txtBankAccount.Name = "txtBankAccount";
            this.txtBankAccount.OriginalText = null;
            this.txtBankAccount.Size = new System.Drawing.Size(139, 20);
            this.txtBankAccount.TabIndex = 74;
            this.txtBankAccount.TextFromDatabase = null;
            this.txtBankAccount.Visible = false;
            this.txtBankAccount.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtName_KeyDown);
            // 
            // lblBankAccount1
            // 
            this.lblBankAccount1.Location = new System.Drawing.Point(550, 104);
            this.lblBankAccount1.Name = "lblBankAccount1";
            this.lblBankAccount1.Size = new System.Drawing.Size(44, 20);
            this.lblBankAccount1.TabIndex = 73;
            this.lblBankAccount1.Text = "Kto:";
            this.lblBankAccount1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // AddressControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlFullBankData);
            this.Controls.Add(this.btnShowFullBankData);
            this.Controls.Add(this.txtZip);
            this.Controls.Add(this.lblCity);
            this.Controls.Add(this.txtCity);
            this.Controls.Add(this.lblIban1);
            this.Controls.Add(this.txtIban1);
            this.Controls.Add(this.txtPhone);
            this.Controls.Add(this.lblBankCode1);
            this.Controls.Add(this.lblPhone);
            this.Controls.Add(this.txtBankCode1);
            this.Controls.Add(this.txtFax);
            this.Controls.Add(this.txtBankAccount);
            this.Controls.Add(this.lblBankAccount1);
            this.Controls.Add(this.lblFax);
            this.Controls.Add(this.lblEmail);
            this.Controls.Add(this.txtVatId);
            this.Controls.Add(this.txtEmail);
            this.Controls.Add(this.lblVatId);
            this.Controls.Add(this.lblTaxNumber);
            this.Controls.Add(this.txtTaxNumber);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.txtStreet);
            this.Controls.Add(this.lblHouseNo);
            this.Controls.Add(this.lblZip);
            this.Controls.Add(this.txtHouseNo);
            this.Controls.Add(this.lblStreet);
            this.Controls.Add(this.lblName);
            this.Name = "AddressControl";
            this.Size = new System.Drawing.Size(754, 237);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.pnlFullBankData.ResumeLayout(false);
            this.pnlFullBankData.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblHouseNo;
        private System.Windows.Forms.Label lblZip;
        private System.Windows.Forms.Label lblStreet;
        private System.Windows.Forms.Label lblCity;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.Label lblPhone;
        private System.Windows.Forms.Label lblFax;
        private System.Windows.Forms.Label lblEmail;
        private System.Windows.Forms.Label lblVatId;
        private System.Windows.Forms.Label lblTaxNumber;
        private System.Windows.Forms.Label lblIban1;
        internal ContactDataTextBox txtName;
        internal ContactDataTextBox txtStreet;
        internal ContactDataTextBox txtZip;
        internal ContactDataTextBox txtCity;
        internal ContactDataTextBox txtHouseNo;
        internal ContactDataTextBox txtPhone;
        internal ContactDataTextBox txtFax;
        internal ContactDataTextBox txtVatId;
        internal ContactDataTextBox txtEmail;
        internal ContactDataTextBox txtTaxNumber;
        internal ContactDataTextBox txtIban1;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.Label lblIban2;
        private DevExpress.XtraEditors.SimpleButton btnShowFullBankData;
        private System.Windows.Forms.Panel pnlFullBankData;
        internal ContactDataTextBox txtIban5;
        internal ContactDataTextBox txtIban4;
        private System.Windows.Forms.Label lblIban3;
        internal ContactDataTextBox txtIban3;
        private System.Windows.Forms.Label lblIban4;
        internal ContactDataTextBox txtIban2;
        private System.Windows.Forms.Label lblIban5;
        internal ContactDataTextBox txtBankAccount5;
        private System.Windows.Forms.Label lblBankAccount2;
        internal ContactDataTextBox txtBankAccount4;
        private System.Windows.Forms.Label lblBankAccount3;
        internal ContactDataTextBox txtBankAccount3;
        private System.Windows.Forms.Label lblBankAccount4;
        internal ContactDataTextBox txtBankAccount2;
        private System.Windows.Forms.Label lblBankAccount5;
        internal ContactDataTextBox txtBankAccount;
        private System.Windows.Forms.Label lblBankAccount1;
        private System.Windows.Forms.Label lblBankCode5;
        internal ContactDataTextBox txtBankCode5;
        private System.Windows.Forms.Label lblBankCode4;
        internal ContactDataTextBox txtBankCode4;
        private System.Windows.Forms.Label lblBankCode3;
        internal ContactDataTextBox txtBankCode3;
        private System.Windows.Forms.Label lblBankCode2;
        internal ContactDataTextBox txtBankCode2;
        private System.Windows.Forms.Label lblBankCode1;
        internal ContactDataTextBox txtBankCode1;
    }
}
