using System;
using System.Drawing;
using System.Windows.Forms;
using valreza.LearningTool.UI.BaseClasses;

namespace valreza.LearningTool.UI
{
    /// <summary>
    /// Erfasst allgemeine Informationen zum neuen Release.
    /// wird im Bundling aufgerufen.
    /// </summary>
    public partial class frmNewRelease : DevExpressFormBase
    {
        /// <summary>
        /// Dialog for choosing between publishing a new release and discarding the changes made
        /// since the last one.
        /// </summary>
        public frmNewRelease()
        {
            InitializeComponent();
            
            //Initialisierung
            this.lblWarning.Location = new System.Drawing.Point(7, 10);
            
            rtDescription.Text = "Keine";
            lblNewReleaseDate.Text = DateTime.Now.ToString();
       
            // Discarding is preselected. Setting it raises rbDelete_CheckedChanged, so the warning
            // shows from the start and the release inputs stay hidden.
            rbDelete.Checked = true;
            rbNew.Checked = false;
        }

        /// <summary>
        /// liefert die Beschreibung für das Release
        /// </summary>
        internal string Description
        {
            // The text is still read when discarding is chosen, and then it holds the preset
            // "Keine".
            get { return rtDescription.Text; }
        }
        /// <summary>
        /// setzt das Releasedatum des letzten Release
        /// </summary>
        internal DateTime lastReleaseDate
        {
            set
            {
				lblLastReleaseDate.Text = value.ToString(); 
            }
        }
        /// <summary>
        /// Wenn gesetzt wird das Release Bundling
        /// ohne neue Lernjobs durchgeführt.
        /// </summary>
        internal bool DeleteChanges
        {
            // True means the trained data since the last release is to be deleted. The caller has
            // to check this before using Description.
            get { return rbDelete.Checked; }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes the modal dialog. A caller that acts on anything other
            // than OK therefore treats Cancel and closing the window alike.
            this.DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Setzt je nach Aktion (Neues Release, Letzte Änderungen verwerfen)
        /// die dafür notwendigen Labels auf sichtbar oder unsichtbar.
        /// </summary>
        private void rbNew_CheckedChanged(object sender, EventArgs e)
        {
            // Only the radio button that becomes checked does the work. The event also fires on
            // the one that is unchecked, and its handler does nothing then.
            if (rbNew.Checked)
            {
                lblDesc1.Visible = true;
                lblDesc2.Visible = true;
                lblDesc3.Visible = true;
                rtDescription.Visible = true;
                lblLastReleaseDate.Visible = true;
                lblNewReleaseDate.Visible = true;
                lblWarning.Visible = false;
            }
        }

        /// <summary>
        /// SetzT je nach Aktion (Neues Release, Letzte Änderungen verwerfen)
        /// die dafür notwendigen Labels auf sichtbar oder unsichtbar.
        /// </summary>
        private void rbDelete_CheckedChanged(object sender, EventArgs e)
        {
            if (rbDelete.Checked)
            {
                lblDesc1.Visible = false;
                lblDesc2.Visible = false;
                lblDesc3.Visible = false;
                rtDescription.Visible = false;
                lblLastReleaseDate.Visible = false;
                lblNewReleaseDate.Visible = false;
                lblWarning.Visible = true;
            }
        }
    }
}
