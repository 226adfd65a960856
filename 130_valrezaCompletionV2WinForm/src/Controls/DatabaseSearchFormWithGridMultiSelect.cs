/*
 * Lets the user tick several rows of the database search grid and keeps those ticks in a
 * MultiSelectContainer that outlives the form. After each data binding, a check column is put in
 * front and preset from the container's keys. Each committed tick first removes the row's key from
 * the container and then adds it back only if the box is checked. GetSelectedValueRows turns the
 * container's keys into value rows through the search cache, restricted to the client ids the form
 * was opened with.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.ImageViewer;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Addresses;

namespace valreza.CompletionV2.WinForm.Controls
{
    /// <summary>
    /// The search form with a check column: the entries already in the MultiSelectContainer stand
    /// checked, ticking a row adds its key ("Key", "ClientId") to the container and unticking
    /// removes it; OK or a double click closes the form with the container as the selection.
    /// </summary>
    public class DatabaseSearchFormWithGridMultiSelect : DatabaseSearchFormWithGrid
    {
        /// <summary>
        /// Client ids that restrict GetSelectedValueRows; never null after the constructor.
        /// </summary>
        private readonly List<int> _selectionClientIds;

        protected DatabaseSearchFormWithGridMultiSelect(IDatabaseSearchCacheList databaseSearchCache, ISimpleImageviewer viewer, List<int> clientIds,
            bool showAllEntries, MultiSelectContainer multiSelectContainer, Field field)
            : base(databaseSearchCache, clientIds, viewer, showAllEntries, null, field)
        {
            _selectionClientIds = clientIds ?? new List<int>();
            MultiSelectContainer = multiSelectContainer ?? new MultiSelectContainer();
            // The whole grid must be editable for the check boxes to toggle; AddSelectionColumn
            // locks every other column again.
            ResultGrid.ReadOnly = false;
            // Binding can complete more than once, so AddSelectionColumn returns early once the
            // column exists.
            ResultGrid.DataBindingComplete += (sender, e) => AddSelectionColumn();
            // A check box edit normally stays pending until the cell is left; committing on the
            // dirty-state change makes CellValueChanged fire at the click itself.
            ResultGrid.CurrentCellDirtyStateChanged += (sender, e) => ResultGrid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            ResultGrid.CellValueChanged += ResultGrid_CellValueChanged;
            // Setting DialogResult to OK lets the button close a modal form without a click
            // handler.
            var okButton = new Button { Name = "btnOk", Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            Controls.Add(okButton);
        }

        /// <summary>
        /// Creates the form; the alternatives are not shown in the multi-select form.
        /// </summary>
        public static DatabaseSearchFormWithGridMultiSelect Create(IDatabaseSearchCacheList databaseSearchCache, ISimpleImageviewer viewer, List<int> clientIds,
            AlternativeContainer alternatives, bool showAllEntries, MultiSelectContainer multiSelectContainer, Field field = null)
        {
            // The alternatives argument is not passed on.
            return new DatabaseSearchFormWithGridMultiSelect(databaseSearchCache, viewer, clientIds, showAllEntries, multiSelectContainer, field);
        }

        public MultiSelectContainer MultiSelectContainer { get; }

        /// <summary>
        /// The value rows of the selected keys, read from the cache for the form's clients.
        /// </summary>
        public List<IValueRow> GetSelectedValueRows()
        {
            var keys = MultiSelectContainer.GetSelectedKeys();
            // An empty selection returns an empty list without a cache lookup.
            if (keys.Count == 0) return new List<IValueRow>();
            // Each cache entry can hold several value rows; they are flattened into one list.
            return DatabaseSearchCache.GetEntriesByKeys(keys, _selectionClientIds)
                .SelectMany(values => values.GetAllValueRows())
                .Cast<IValueRow>()
                .ToList();
        }

        private void AddSelectionColumn()
        {
            if (ResultGrid.Columns.Contains(IsSelectedColumnName)) return;
            var column = new DataGridViewCheckBoxColumn { Name = IsSelectedColumnName, HeaderText = "", Width = 30 };
            ResultGrid.Columns.Insert(0, column);
            // Only the new check column stays writable.
            foreach (DataGridViewColumn other in ResultGrid.Columns)
                other.ReadOnly = other != column;
            var keyColumnName = DatabaseSearchCache.KeyColumnName;
            // Without a key column in the grid the ticks cannot be matched to keys, so all boxes
            // stay unchecked.
            if (keyColumnName == null || !ResultGrid.Columns.Contains(keyColumnName)) return;
            var selectedKeys = MultiSelectContainer.GetSelectedKeys();
            foreach (DataGridViewRow row in ResultGrid.Rows)
                row.Cells[IsSelectedColumnName].Value = selectedKeys.Contains(row.Cells[keyColumnName].Value?.ToString());
        }

        private void ResultGrid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Ignores header changes (row index below zero) and changes in any column but the
            // check column.
            if (e.RowIndex < 0 || ResultGrid.Columns[e.ColumnIndex].Name != IsSelectedColumnName) return;
            var row = ResultGrid.Rows[e.RowIndex];
            // SetValuesForCurrentRow supplies the row's key; a null key leaves the container
            // unchanged.
            var key = SetValuesForCurrentRow(row);
            if (key == null) return;
            // Every entry with the same "Key" is removed, whatever its "ClientId". After this step
            // a row is in the container at most once, and an untick ends here.
            foreach (var existing in MultiSelectContainer.GetKeys().Where(k => k.GetKeyValue("Key") == key))
                MultiSelectContainer.Remove(existing);
            // true.Equals treats a null or non-boolean cell value as unticked; ClientIdForKey
            // supplies the client id stored with the key.
            if (true.Equals(row.Cells[IsSelectedColumnName].Value))
                MultiSelectContainer.Add(new MultipleKey().SetKeyValue("Key", key).SetKeyValue("ClientId", ClientIdForKey.ToString()), string.Empty);
        }
    }
}
