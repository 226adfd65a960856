using System;
using System.Windows.Forms;
using valreza.AF.Presentation.Forms;

namespace valreza.BarcodeRecognizer
{
    /// <summary>
    /// Base of the settings dialogs: the settings go into splitContainer.Panel1, below them OK and Abbrechen
    /// close the dialog. LoadForm fills the controls when the form is loaded.
    /// </summary>
    public abstract class frmSettings : FormBase
    {
        protected SplitContainer splitContainer;

        protected frmSettings()
        {
            splitContainer = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal, IsSplitterFixed = true };
            Button btnOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Top | AnchorStyles.Right, Location = new System.Drawing.Point(250, 10) };
            Button btnCancel = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Top | AnchorStyles.Right, Location = new System.Drawing.Point(330, 10) };
            splitContainer.Panel2.Controls.AddRange(new Control[] { btnOk, btnCancel });
            Controls.Add(splitContainer);
            AcceptButton = btnOk;
            CancelButton = btnCancel;
        }

        protected abstract void LoadForm();

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            LoadForm();
        }
    }
}
