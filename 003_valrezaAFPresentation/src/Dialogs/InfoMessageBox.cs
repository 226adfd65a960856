using System;
using System.Resources;
using System.Windows.Forms;

using valreza.AF.Common.Extensions;
using valreza.AF.Presentation.Forms;
using DevExpress.XtraEditors;

namespace valreza.AF.Presentation.Dialogs
{
    /// <summary>
    /// Stellt einen Informationsdialog dar
    /// </summary>
    public partial class InfoMessageBox : XtraForm, IForm
    {
        #region Konstruktor
        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="InfoMessageBox"/> Klasse.
        /// </summary>
        public InfoMessageBox()
        {
            this.InitializeComponent();
            // The button text comes from resources, replacing the designer's "OK".
            this.btnClose.Text = Resource.Close;
        }
        #endregion

        #region Methoden
        /// <summary>
        /// Behandelt das Click-Ereignis des Buttons btnClose.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Zeigt eine Meldung an.
        /// </summary>
        /// <param name="detailMessage">Die anzuzeigende Meldung.</param>
        /// <param name="headMessage">Überschrift der Meldung.</param>
        /// <param name="font">Gibt eine andere Schriftart für die Meldung an.</param>
        public void ShowMessage(string detailMessage, string headMessage, System.Drawing.Font font = null)
        {
            try
            {
                // The window title is the headline, shortened to 50 characters.
                this.SetFormHeaderText(headMessage);
                var notHasHeadline = string.IsNullOrWhiteSpace(headMessage);
                // An empty headline or detail text collapses its panel so the other fills the
                // dialog; both empty collapses both.
                this.splitContainer1.Panel1Collapsed = notHasHeadline;
                var notHasDetailMessage = string.IsNullOrWhiteSpace(detailMessage);
                this.splitContainer1.Panel2Collapsed = notHasDetailMessage;
                this.lblHeadInfo.Text = headMessage;
                this.txtDetailedInfo.Text = detailMessage;

                // Without a font, the designer font stays.
                if (font != null)
                {
                    this.txtDetailedInfo.Font = font;
                }
            }
            catch (Exception mainException)
            {
                // Es folgt ein fataler Fehler 
                MessageBoxAdapter.Show(mainException.ToString(), Resource.FatalError,
                               System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand,
                               System.Windows.Forms.MessageBoxDefaultButton.Button1,
                               System.Windows.Forms.MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        /// <summary>
        /// Setzt die Überschrift des Formulars.
        /// </summary>
        /// <remarks>Falls der anzuzeigende Text länger als 50 Zeichen ist, wird er gekürzt und '...' angehängt.</remarks>
        private void SetFormHeaderText(string headMessage)
        {
            var maxTextLength = 50;
            if (headMessage != null && headMessage.Length > maxTextLength)
            {
                // Cuts to 46 characters and adds three dots, e.g. a 60-character headline becomes
                // 49 characters.
                this.Text = headMessage.SubstringWithLengthCheck(maxTextLength - 4) + "...";
            }
            else 
            {
                this.Text = headMessage;
            }
        }

        /// <summary>
        /// Zeigt eine Info-Meldung an.
        /// </summary>
        public static DialogResult Show(string detailMessage, string headMessage = "", System.Drawing.Font font = null)
        {
            // Content is set before the modal call; the form is disposed once the dialog returns.
            using (var dlg = new InfoMessageBox())
            {
                dlg.ShowMessage(detailMessage, headMessage, font);
                return dlg.ShowDialog();
            }
        }

        #endregion
    }
}
