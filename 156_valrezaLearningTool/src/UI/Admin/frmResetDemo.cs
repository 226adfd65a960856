/*
 * Offers two radio buttons for resetting the trained data and reports the choice through
 * DbResetStyle once the dialog closes. Both buttons share the form as their container, so checking
 * one unchecks the other, and a full reset is preselected. OK and Cancel close the form through
 * their DialogResult and are bound to Enter and Esc.
 */
using System.Drawing;
using System.Windows.Forms;

namespace valreza.LearningTool.UI.Admin
{
    /// <summary>
    /// Asks how the trained data of the demo database is reset: completely (with the DMS data) or
    /// without the DMS data. OK closes with DialogResult.OK and the choice in DbResetStyle.
    /// </summary>
    internal class frmResetDemo : Form
    {
        /// <summary>
        /// Checked from the start, so OK without any other choice gives DBResetStyle.Complete.
        /// </summary>
        private readonly RadioButton _rbComplete = new RadioButton { Name = "rbComplete", Text = "Vollständig zurücksetzen (inklusive DMS-Daten)", AutoSize = true, Location = new Point(12, 40), Checked = true };
        private readonly RadioButton _rbWithoutDms = new RadioButton { Name = "rbWithoutDms", Text = "Ohne DMS-Daten zurücksetzen", AutoSize = true, Location = new Point(12, 66) };

        public frmResetDemo()
        {
            Text = "Demo zurücksetzen";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(380, 140);
            var lblInfo = new Label { Name = "lblInfo", Text = "Alle trainierten Daten werden gelöscht. Wie soll zurückgesetzt werden?", AutoSize = true, Location = new Point(12, 12) };
            var btnOk = new Button { Name = "btnOk", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(206, 104) };
            var btnCancel = new Button { Name = "btnCancel", Text = "Abbrechen", DialogResult = DialogResult.Cancel, Location = new Point(290, 104) };
            Controls.AddRange(new Control[] { lblInfo, _rbComplete, _rbWithoutDms, btnOk, btnCancel });
            AcceptButton = btnOk;
            CancelButton = btnCancel;
        }

        /// <summary>
        /// The without-DMS button is tested first. Unknown is returned only when neither button is
        /// checked.
        /// </summary>
        public DBResetStyle DbResetStyle => _rbWithoutDms.Checked ? DBResetStyle.WithoutDMS : _rbComplete.Checked ? DBResetStyle.Complete : DBResetStyle.Unknown;
    }
}
