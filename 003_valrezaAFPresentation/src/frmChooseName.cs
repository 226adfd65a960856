/*
 * Dialog for typing a name. OK or Enter accepts it unless the trimmed text matches an entry of
 * ForbiddenTextvalues, compared ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace valreza.AF.Presentation
{
	public partial class frmChooseName : DevExpress.XtraEditors.XtraForm, IForm {
        private string value = null;
		public frmChooseName()
		{
			InitializeComponent();

		    this.btnOK.Text = Resource.Ok;
		}
	
	private void btnOK_Click(object sender, EventArgs e)
	{
		// A forbidden text keeps the dialog open with its error message.
		if (ForbiddenTextvalues.Contains(textBox1.Text.Trim(), StringComparer.OrdinalIgnoreCase))
		{
			MessageBox.Show(this, ErrorMessageForVorbiddenTextvalues, Text);
			return;
		}
		this.DialogResult = DialogResult.OK;
		// Stores the text untrimmed; Value is written only here, on acceptance, and otherwise
		// keeps whatever it held before.
		this.value = textBox1.Text;
		this.Close();
	}

        public string Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public List<string> ForbiddenTextvalues { get; set; } = new List<string>();

        public string ErrorMessageForVorbiddenTextvalues { get; set; }

        /// <summary>
        /// Read-only alias of Value.
        /// </summary>
        public string EnteredTextvalue => Value;

        private void textBox1_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter goes through the OK path, including the forbidden-text check.
            if (e.KeyChar == 13 || e.KeyChar == '\r')
            {
                this.btnOK_Click(sender, e);
            }
        }
	}
}
