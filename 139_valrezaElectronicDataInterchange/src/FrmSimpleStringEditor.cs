/*
 * Two small modal editors, one for a single text and one for a list of texts shown one per line.
 * The buttons' DialogResult values close the dialog with OK or Cancel.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace valreza.ElectronicDataInterchange.MappingCreatorTool
{
    /// <summary>
    /// Edits one text; <see cref="ResultText"/> holds it after OK.
    /// </summary>
    public class FrmSimpleStringEditor : Form
    {
        protected readonly TextBox tbText = new TextBox { Multiline = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, AcceptsReturn = true };

        public FrmSimpleStringEditor(string text)
        {
            var btnOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            var btnAbort = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var panButtons = new Panel { Dock = DockStyle.Bottom, Height = 28 };
            // Both buttons dock right, and the later one, Abbrechen, is docked first, so it sits
            // at the far right with OK to its left.
            panButtons.Controls.AddRange(new Control[] { btnOk, btnAbort });
            // The Fill text box is added before the Bottom panel, so the panel keeps its strip.
            Controls.Add(tbText);
            Controls.Add(panButtons);
            ClientSize = new System.Drawing.Size(500, 250);
            ShowIcon = false;
            CancelButton = btnAbort;
            tbText.Text = text;
        }

        public string ResultText => tbText.Text;
    }

    /// <summary>
    /// Edits a list of texts, one a line; <see cref="StringArray"/> holds the non-empty lines after OK.
    /// </summary>
    public class FrmSimpleStringArrayEditor : FrmSimpleStringEditor
    {
        public FrmSimpleStringArrayEditor(string[] strings)
            : base(strings == null ? string.Empty : string.Join(Environment.NewLine, strings))
        {
        }

        /// <summary>
        /// Blank lines are dropped but the rest are kept untrimmed, so the lines "A", "" and "  B"
        /// give "A" and "  B".
        /// </summary>
        public string[] StringArray => tbText.Lines.Where(x => !string.IsNullOrWhiteSpace(x)).ToArray();
    }
}
