using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace valreza.LearningTool.UI.Admin.Controls
{
    /// <summary>
    /// Edits a dictionary of named settings as a table of keys and values (rows can be added and
    /// deleted); OK closes with DialogResult.OK and the edited entries in Dictionary. Context names
    /// what is edited, e.g. "ProfileSettings_Default", and is shown in the title.
    /// </summary>
    public class frmDictionary : Form
    {
        private readonly DataGridView _grid = new DataGridView
        {
            Name = "gridEntries", Dock = DockStyle.Fill, AllowUserToAddRows = true, AllowUserToDeleteRows = true,
            RowHeadersVisible = true, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
        };
        private string _context;

        public frmDictionary()
        {
            Text = "Einstellungen";
            StartPosition = FormStartPosition.CenterParent;
            _grid.Columns.Add("colKey", "Name");
            _grid.Columns.Add("colValue", "Wert");
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 32 };
            var btnOk = new Button { Name = "btnOk", Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right, Width = 90 };
            var btnCancel = new Button { Name = "btnCancel", Text = "Abbrechen", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right, Width = 90 };
            buttons.Controls.Add(btnOk);
            buttons.Controls.Add(btnCancel);
            Controls.Add(_grid);
            Controls.Add(buttons);
            CancelButton = btnCancel;
        }

        public string Context
        {
            get { return _context; }
            set { _context = value; Text = string.IsNullOrEmpty(value) ? "Einstellungen" : "Einstellungen - " + value; }
        }

        /// <summary>
        /// Shows the entries, sorted by key; with keysToShow only those keys (null: all).
        /// </summary>
        public void Initialize(Dictionary<string, string> dictionary, IEnumerable<string> keysToShow)
        {
            _grid.Rows.Clear();
            var keys = keysToShow?.ToList();
            foreach (var entry in (dictionary ?? new Dictionary<string, string>()).Where(e => keys == null || keys.Contains(e.Key)).OrderBy(e => e.Key))
                _grid.Rows.Add(entry.Key, entry.Value);
        }

        /// <summary>
        /// The entries as edited; rows without a key are left out, a key given twice keeps its last value.
        /// </summary>
        public Dictionary<string, string> Dictionary
        {
            get
            {
                var result = new Dictionary<string, string>();
                foreach (DataGridViewRow row in _grid.Rows)
                {
                    if (row.IsNewRow) continue;
                    var key = row.Cells[0].Value?.ToString();
                    if (string.IsNullOrWhiteSpace(key)) continue;
                    result[key.Trim()] = row.Cells[1].Value?.ToString() ?? string.Empty;
                }
                return result;
            }
        }
    }
}
