/*
 * Small dialog that asks for a two-digit booking month and year and writes them into the
 * TaxBuchungsmonat and TaxBuchungsjahr fields of a document. Initialize must be called before OK
 * is clicked, because the click handler writes to that container. Focus moves from month to year
 * to the button once two digits are typed. Invalid input shows an error and keeps the dialog open;
 * success closes it with DialogResult.OK.
 */
namespace Torderel.Erfassung
{
    using valreza.AF.Presentation.Forms;
    using valreza.CaptureThis.Common.Presentation;
    using valreza.Workflow.Core;
    using System;
    using System.Windows.Forms;

    public class frmChangeMonthYear : FormBaseWithServices
    {
        private DocumentContainer _documentContainer;
        /// <summary>
        /// Guards the TextChanged handlers against reacting while the form is being set up.
        /// </summary>
        private Boolean _noEvent = false;

        private DevExpress.XtraEditors.SimpleButton btnOK;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.MaskedTextBox txtYear;
        private System.Windows.Forms.MaskedTextBox txtMonth;
        private System.ComponentModel.IContainer components = null;

        public frmChangeMonthYear()
        {
            InitializeComponent();
        }

        public void Initialize(DocumentContainer documentContainer)
        {
            _noEvent = true;
            _documentContainer = documentContainer;
            _noEvent = false;
        }
        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                // The "00" masks allow at most two digits; empty or non-numeric text makes
                // int.Parse throw, and the catch below reports it.
                var year = int.Parse(txtYear.Text);
                var month = int.Parse(txtMonth.Text);
                if (month < 1 || month > 12)
                {
                    throw new Exception("Der Monat muss sich zwischen 1 und 12 befinden");
                }
                // The year is compared with the current year minus 2000, its last two digits, so
                // any larger two-digit value counts as future.
                if (year > DateTime.Now.Year - 2000)
                {
                    throw new Exception("Das Jahr darf sich nicht in der Zukunft befinden");
                }

                // Texts are stored exactly as typed, so a month entered as "03" keeps its leading
                // zero.
                _documentContainer.FieldCollection["TaxBuchungsmonat"].Text = txtMonth.Text;
                _documentContainer.FieldCollection["TaxBuchungsjahr"].Text = txtYear.Text;
                DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                // DialogResult stays unset and the form stays open so the user can correct the
                // input.
                MessageBoxAdapter.Show(ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        private void txtMonth_TextChanged(object sender, EventArgs e)
        {
            if (_noEvent) return;
            if (txtMonth.Text.Length == 2)
            {
                txtYear.Focus();
            }
        }

        private void txtYear_TextChanged(object sender, EventArgs e)
        {
            if (_noEvent) return;
            if (txtYear.Text.Length == 2)
            {
                btnOK.Focus();
            }
        }

        private void txtMonth_MaskInputRejected(object sender, MaskInputRejectedEventArgs e)
        {

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: tab order runs month, year, button, matching the focus jumps in the
        /// TextChanged handlers.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmChangeMonthYear));
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.txtYear = new System.Windows.Forms.MaskedTextBox();
            this.txtMonth = new System.Windows.Forms.MaskedTextBox();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(108, 22);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "Ändern";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(37, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Monat";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(49, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(27, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Jahr";
            // 
            // txtYear
            // 
            this.txtYear.Location = new System.Drawing.Point(52, 25);
            this.txtYear.Mask = "00";
            this.txtYear.Name = "txtYear";
            this.txtYear.Size = new System.Drawing.Size(24, 20);
            this.txtYear.TabIndex = 1;
            this.txtYear.TextChanged += new System.EventHandler(this.txtYear_TextChanged);
            // 
            // txtMonth
            // 
            this.txtMonth.Location = new System.Drawing.Point(12, 25);
            this.txtMonth.Mask = "00";
            this.txtMonth.Name = "txtMonth";
            this.txtMonth.Size = new System.Drawing.Size(25, 20);
            this.txtMonth.TabIndex = 0;
            this.txtMonth.MaskInputRejected += new System.Windows.Forms.MaskInputRejectedEventHandler(this.txtMonth_MaskInputRejected);
            this.txtMonth.TextChanged += new System.EventHandler(this.txtMonth_TextChanged);
            // 
            // frmChangeMonthYear
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(227, 54);
            this.Controls.Add(this.txtMonth);
            this.Controls.Add(this.txtYear);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnOK);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmChangeMonthYear";
            this.Text = "Buchungsmonat / Jahr ändern";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
