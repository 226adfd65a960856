using System.Windows.Forms;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.LearningTool.LineItems.V2
{
    /// <summary>
    /// Shows the value rows of a file (order, delivery and article reference data ...), one grid
    /// row per value row with the internal name of its field.
    /// </summary>
    public class ValueRowDisplayControl : UserControl
    {
        private readonly DataGridView _grid;

        public ValueRowDisplayControl()
        {
            _grid = new DataGridView
            {
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                RowHeadersVisible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells,
                Name = "dgValueRows"
            };
            _grid.Columns.Add("Field", "Feld");
            _grid.Columns.Add("Key", "Schlüssel");
            _grid.Columns.Add("Text", "Text");
            _grid.Columns.Add("Value", "Wert");
            Controls.Add(_grid);
            Name = "ValueRowDisplayControl";
            Size = new System.Drawing.Size(600, 400);
        }

        public ValueRowsByInternalNameOfField ValueRows { get; set; }

        /// <summary>
        /// Fills the grid from ValueRows; a field without rows is listed with empty cells.
        /// </summary>
        public void Initialize()
        {
            _grid.Rows.Clear();
            if (ValueRows == null) return;
            foreach (var internalNameOfField in ValueRows.GetKeys())
            {
                var rows = ValueRows.GetData(internalNameOfField);
                if (rows == null || rows.Count == 0)
                {
                    _grid.Rows.Add(internalNameOfField, "", "", "");
                    continue;
                }
                foreach (var row in rows)
                {
                    _grid.Rows.Add(internalNameOfField, row.Key, row.Text, row.DisplayValue);
                }
            }
        }
    }
}
