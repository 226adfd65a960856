using System.Drawing;
using System.Windows.Forms;

namespace valreza.CompletionV2.WinForm.Controls
{
    partial class frmAutoCorrectionEdit
    {
        private ListBox lstCorrections;
        private TextBox txtWord;
        private TextBox txtCorrectTo;
        private Button btnAdd;
        private Button btnEdit;
        private Button btnDelete;

        private void InitializeComponent()
        {
            lstCorrections = new ListBox { Name = "lstCorrections", Location = new Point(12, 12), Size = new Size(300, 200), FormattingEnabled = true };
            txtWord = new TextBox { Name = "txtWord", Location = new Point(12, 220), Size = new Size(145, 20) };
            txtCorrectTo = new TextBox { Name = "txtCorrectTo", Location = new Point(167, 220), Size = new Size(145, 20) };
            btnAdd = new Button { Name = "btnAdd", Text = "Hinzufügen", Location = new Point(12, 250), Size = new Size(95, 25) };
            btnEdit = new Button { Name = "btnEdit", Text = "Ändern", Location = new Point(114, 250), Size = new Size(95, 25) };
            btnDelete = new Button { Name = "btnDelete", Text = "Löschen", Location = new Point(217, 250), Size = new Size(95, 25) };
            lstCorrections.SelectedIndexChanged += lstCorrections_SelectedIndexChanged;
            lstCorrections.Format += lstCorrections_Format;
            btnAdd.Click += btnAdd_Click;
            btnEdit.Click += btnEdit_Click;
            btnDelete.Click += btnDelete_Click;
            ClientSize = new Size(324, 287);
            Controls.AddRange(new Control[] { lstCorrections, txtWord, txtCorrectTo, btnAdd, btnEdit, btnDelete });
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.CenterParent;
        }
    }
}
