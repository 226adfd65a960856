using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ninject;
using valreza.FieldDefinitions;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.LearningTool.UI.Admin.Controls.Interfaces;

namespace valreza.Learning.WinForms
{
    /// <summary>
    /// The columns of one line type of a table (for example the accounting table's data lines):
    /// the default view lists them, the sort view moves them up and down. The order is the column
    /// order of the line type; with AutoSave each move is stored at once.
    /// </summary>
    public class TableFieldConfigControl : UserControl, ISupportsFieldConfigSort
    {
        private readonly DataGridView _grid = new DataGridView
        {
            Name = "gridFields", Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
            RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
        };
        private readonly FlowLayoutPanel _sortButtons = new FlowLayoutPanel { Name = "pnlSortButtons", Dock = DockStyle.Right, Width = 40, FlowDirection = FlowDirection.TopDown, Visible = false };
        private LineItemTable _table;
        private LineItemType _lineItemType;
        private List<Field> _columns = new List<Field>();

        public TableFieldConfigControl()
        {
            _grid.Columns.Add("colName", "Feld");
            _grid.Columns.Add("colInternalName", "Interner Name");
            var up = new Button { Name = "btnUp", Text = "▲", Width = 32 };
            var down = new Button { Name = "btnDown", Text = "▼", Width = 32 };
            up.Click += (sender, e) => MoveSelected(-1);
            down.Click += (sender, e) => MoveSelected(1);
            _sortButtons.Controls.Add(up);
            _sortButtons.Controls.Add(down);
            Controls.Add(_grid);
            Controls.Add(_sortButtons);
        }

        /// <summary>
        /// Whether a changed order is stored at once.
        /// </summary>
        public bool AutoSave { get; set; }

        /// <summary>
        /// The columns in their current order.
        /// </summary>
        public IReadOnlyList<Field> Columns => _columns;

        public void Initialize(LineItemTable table, TableLineType tableLineType, Profile profile)
        {
            _table = table;
            _lineItemType = table?.Types.FirstOrDefault(type => type.TableLineType == tableLineType);
            _columns = _lineItemType?.Fields.OrderBy(entry => entry.Key).Select(entry => entry.Value).ToList() ?? new List<Field>();
            FillGrid();
        }

        /// <summary>
        /// The table of a document type: shows the columns of its data lines, or, when the table
        /// has no data line type, of its block headline or block sum lines.
        /// </summary>
        public void Initialize(valreza.Learning.Domain.Entities.Doctypes.Doctype doctype, LineItemTable table, TableLineType tableLineTypeBlockHeadline,
            TableLineType tableLineTypeData, TableLineType tableLineTypeBlockSum, Profile profile)
        {
            var tableLineType = new[] { tableLineTypeData, tableLineTypeBlockHeadline, tableLineTypeBlockSum }
                .FirstOrDefault(lineType => table != null && table.Types.Any(type => type.TableLineType == lineType));
            Initialize(table, tableLineType, profile);
        }

        public bool IsDefaultViewActive() => !_sortButtons.Visible;

        public void ActivateDefaultView() => _sortButtons.Visible = false;

        public void ActivateSortView() => _sortButtons.Visible = true;

        /// <summary>
        /// Writes the order into the line type and stores the table.
        /// </summary>
        public void SaveChanges()
        {
            if (_table == null || _lineItemType == null) return;
            _lineItemType.Fields = _columns.Select((field, index) => new { field, index }).ToDictionary(item => item.index, item => item.field);
            AF.Common.IoC_Kernel.Kernel.Instance.Get<ILineItemService>().InsertOrUpdate(_table);
        }

        private void FillGrid()
        {
            _grid.Rows.Clear();
            foreach (var field in _columns) _grid.Rows.Add(field.DisplayName ?? field.Name, field.InternalName);
        }

        private void MoveSelected(int offset)
        {
            var index = _grid.CurrentRow?.Index ?? -1;
            var target = index + offset;
            if (index < 0 || target < 0 || target >= _columns.Count) return;
            var field = _columns[index];
            _columns.RemoveAt(index);
            _columns.Insert(target, field);
            FillGrid();
            _grid.CurrentCell = _grid.Rows[target].Cells[0];
            if (AutoSave) SaveChanges();
        }
    }
}
