/*
 * Builds a small fixed dialog in code, with a layout choice and two debug switches. The check
 * boxes start from the current DebugCTTools flags, while the layout list always starts on its
 * first entry. OK writes both flags back and then passes the chosen layout to
 * AppLayoutController.SetupLayout as a command-line style argument. Cancel changes nothing, and an
 * exception during applying goes to HandleException.
 */
using System;
using System.Windows.Forms;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Tools;

namespace valreza.LearningTool.LoginAndProfile
{
    /// <summary>
    /// Developer tools of the login mask (F12, only for debug settings or the developer machine): choose the layout
    /// (OEM) of the program and switch the debug output and the performance measurement on or off.
    /// </summary>
    public class DevToolForm : FormBase
    {
        private readonly ComboBox _cbLayout;
        private readonly CheckBox _chkWriteLine4Debug;
        private readonly CheckBox _chkPerformanceCheck;

        public DevToolForm()
        {
            Text = "Entwicklerwerkzeuge";
            StoreOrLoadSizeAndLocation = false;
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ClientSize = new System.Drawing.Size(380, 150);

            Controls.Add(new Label { Text = "Layout", Location = new System.Drawing.Point(12, 15), AutoSize = true });
            _cbLayout = new ComboBox { Name = "cbLayout", DropDownStyle = ComboBoxStyle.DropDownList, Location = new System.Drawing.Point(100, 12), Width = 200 };
            _cbLayout.Items.AddRange(new object[] { "VALREZA", "NORNETIX", "TEST" });
            // The list does not preselect the layout that is currently active, so pressing OK
            // without a choice applies the first entry.
            _cbLayout.SelectedIndex = 0;
            _chkWriteLine4Debug = new CheckBox { Name = "chkWriteLine4Debug", Text = "Debug-Ausgaben", Location = new System.Drawing.Point(100, 45), AutoSize = true, Checked = DebugCTTools.EnableWriteLine4Debug };
            _chkPerformanceCheck = new CheckBox { Name = "chkPerformanceCheck", Text = "Zeiten messen (PERFORMANCECHECK)", Location = new System.Drawing.Point(100, 70), AutoSize = true, Checked = DebugCTTools.IsPerformanceCheckActive };
            // The button's DialogResult closes the dialog as OK whether or not the click handler
            // succeeds in applying the settings.
            var btnOk = new Button { Name = "btnOk", Text = "OK", Location = new System.Drawing.Point(204, 110), DialogResult = DialogResult.OK };
            var btnCancel = new Button { Name = "btnCancel", Text = "Abbrechen", Location = new System.Drawing.Point(285, 110), DialogResult = DialogResult.Cancel };
            btnOk.Click += btnOk_Click;
            Controls.AddRange(new Control[] { _cbLayout, _chkWriteLine4Debug, _chkPerformanceCheck, btnOk, btnCancel });
            // Enter triggers OK and Esc triggers Cancel.
            AcceptButton = btnOk;
            CancelButton = btnCancel;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            try
            {
                // The two flags are set before the layout, so they stay applied even if
                // SetupLayout throws.
                DebugCTTools.EnableWriteLine4Debug = _chkWriteLine4Debug.Checked;
                DebugCTTools.IsPerformanceCheckActive = _chkPerformanceCheck.Checked;
                // The selection is wrapped as a single argument; for example, choosing "TEST"
                // passes "/Layout=TEST".
                AppLayoutController.SetupLayout(new[] { "/Layout=" + _cbLayout.SelectedItem });
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
    }
}
