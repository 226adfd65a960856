using System;
using System.Windows.Forms;
using valreza.AF.Presentation;

namespace valreza.Learning.WinForms.CommonDataSync
{
    /// <summary>
    /// Base of the data-source dialogs (SQL, CSV, LDAP): the save/cancel toolbar at the top, a
    /// status line with import progress at the bottom, and the edit state the dialogs switch
    /// between (view, edit, test, import).
    /// </summary>
    public class BaseExternalDataSourceConfigForm : Form
    {
        private readonly StatusStrip _statusStrip;
        private readonly ToolStripStatusLabel _statusLabel;
        private readonly ToolStripProgressBar _statusProgress;

        public BaseExternalDataSourceConfigForm()
        {
            CmcToolbar = new ContentManagementControl { Name = "CmcToolbar", Dock = DockStyle.Top };
            CmcToolbar.ViewButtons(ContentManagementControl.Action.save | ContentManagementControl.Action.cancel);

            _statusLabel = new ToolStripStatusLabel { Spring = true, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
            _statusProgress = new ToolStripProgressBar { Minimum = 0, Maximum = 100, Visible = false };
            _statusStrip = new StatusStrip { Name = "statusStrip", Dock = DockStyle.Bottom };
            _statusStrip.Items.AddRange(new ToolStripItem[] { _statusLabel, _statusProgress });

            Controls.Add(CmcToolbar);
            Controls.Add(_statusStrip);
        }

        /// <summary>
        /// Toolbar with the save and cancel buttons; the dialogs enable them by their edit state.
        /// </summary>
        protected ContentManagementControl CmcToolbar { get; }

        /// <summary>
        /// The state the dialog is in; the dialogs set it in their SetEditState.
        /// </summary>
        public EditState CurrentEditState { get; protected set; }

        /// <summary>
        /// The state before a test or import started, to return to when it ends.
        /// </summary>
        protected EditState EditStateTemp { get; set; }

        /// <summary>
        /// Shows a status text and the progress (0-100) of a running import; 0 hides the bar.
        /// </summary>
        protected void WriteStatus(string text, int progress)
        {
            _statusLabel.Text = text;
            _statusProgress.Value = Math.Max(_statusProgress.Minimum, Math.Min(_statusProgress.Maximum, progress));
            _statusProgress.Visible = progress > 0;
        }

        protected override void OnLoad(EventArgs e)
        {
            // The dialog's own panels are added after these two; moving them to the back docks
            // toolbar and status line first, so the panels fill the space between them.
            CmcToolbar.SendToBack();
            _statusStrip.SendToBack();
            base.OnLoad(e);
        }
    }
}
