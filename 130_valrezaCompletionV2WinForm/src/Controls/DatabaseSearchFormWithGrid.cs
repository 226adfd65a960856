/*
 * A search form that builds on DatabaseSearchFormWithGridBase, which holds _databaseSearchCache
 * and _columnWidths. Text typed in the input box goes to _searchText, and Search re-queries on
 * each change. GetEntries merges the hits of every list in the cache into one DataTable, which is
 * bound to the grid with a client column and the saved column widths. Taking a row resolves its
 * key to a value row, looking it up first by key and client and then by id. The event controller
 * stops the TextChanged handler from running a second search when SearchText is set from code.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Recognition;
using valreza.CompletionV2.WinForm.Base.Layout;
using valreza.CompletionV2.WinForm.Events;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.ValueLists;

namespace valreza.CompletionV2.WinForm.Controls
{
    /// <summary>
    /// The search form over a value list or address cache: the typed text searches every list of
    /// the cache for the given clients, the hits stand in the grid, and Return, Tab or a double
    /// click takes the current row (its key, client and value row); Escape cancels.
    /// </summary>
    public class DatabaseSearchFormWithGrid : DatabaseSearchFormWithGridBase, IDatabaseSearchFormWithGrid
    {
        /// <summary>
        /// Never null: a null list from the caller becomes an empty one in the constructor.
        /// </summary>
        private readonly List<int> _clientIds;
        private readonly ISimpleImageviewer _viewer;
        private readonly bool _showAllEntries;
        private readonly DatabaseSearchCacheFilter _filter;
        private readonly IEventController _eventController;
        private TextBox inputTextBox;
        private DataGridView foundlookupDataGridView;
        private string _searchText = "";

        /// <summary>
        /// Protected; instances come from Create, which also places the form relative to a parent.
        /// </summary>
        protected DatabaseSearchFormWithGrid(IDatabaseSearchCacheList databaseSearchCache, List<int> clientIds, ISimpleImageviewer viewer,
            bool showAllEntries, DatabaseSearchCacheFilter filter, Field field)
        {
            _databaseSearchCache = databaseSearchCache;
            _clientIds = clientIds ?? new List<int>();
            _viewer = viewer;
            _showAllEntries = showAllEntries;
            _filter = filter;
            Field = field;
            _eventController = new EventController(this);
            // The widths are remembered per table name; when nothing is stored, layout starts from
            // an empty map.
            _columnWidths = TableColumnWidthCacheHelper.LoadColumnWidths(databaseSearchCache.TableName) ?? new Dictionary<string, int>();
            InitializeComponent();
        }

        /// <summary>
        /// Creates the form; with a parent it opens below (or above) that control.
        /// </summary>
        public static DatabaseSearchFormWithGrid Create(IDatabaseSearchCacheList databaseSearchCache, List<int> clientIds, ISimpleImageviewer viewer,
            Control parent = null, bool showAllEntries = true, DatabaseSearchCacheFilter filter = null, Field field = null)
        {
            var form = new DatabaseSearchFormWithGrid(databaseSearchCache, clientIds, viewer, showAllEntries, filter, field);
            if (parent != null) form.SetPosition(parent);
            return form;
        }

        public Field Field { get; set; }

        /// <summary>Where the search was started from ("DropDown" when from a drop-down); the document monitor applies a drop-down search to the checked rows.</summary>
        public string SourceOfSearch { get; set; }

        public IValueRow ValueListItem { get; set; }

        public object InternalValue => ValueListItem;

        public List<string> DeletedNumbers { get; set; } = new List<string>();

        public event ListEntryDeletedEventHandler ListEntryDeleted;

        public DataGridView ResultGrid => foundlookupDataGridView;

        public string SearchText
        {
            get => _searchText;
            set
            {
                // Null becomes "", so the search and the caret position below always have a
                // string.
                _searchText = value ?? "";
                // Disabled so that setting the box text does not trigger the TextChanged search;
                // exactly one Search then runs below, and the finally re-enables events even if
                // the assignment throws.
                _eventController.DisableEvents();
                try
                {
                    inputTextBox.Text = _searchText;
                    // Puts the caret after the text, so further typing appends.
                    inputTextBox.SelectionStart = _searchText.Length;
                }
                finally
                {
                    _eventController.EnableEvents();
                }
                Search();
            }
        }

        public void SetFormPosition() => FormPositionizer.SetFormPosition(this);

        /// <summary>
        /// The hits of all lists of the cache as one table: all entries for an empty text (when
        /// the form shows all entries), else the entries that the cache finds for the text.
        /// </summary>
        public static DataTable GetEntries(IDatabaseSearchCacheList databaseSearchCache, string searchText, List<int> clientIds,
            DatabaseSearchCacheFilter filter, bool showAllEntries = true)
        {
            var table = new DataTable(databaseSearchCache.TableName);
            // With empty or whitespace text and showAllEntries false, the result is a named table
            // with no columns and no rows.
            if (string.IsNullOrWhiteSpace(searchText) && !showAllEntries) return table;

            foreach (var cache in databaseSearchCache.DatabaseSearchCaches)
            {
                // Whitespace-only text counts as empty and lists all entries.
                ValuesPerColumnList values = string.IsNullOrWhiteSpace(searchText)
                    ? cache.GetAllEntries(clientIds, filter)
                    : cache.GetValues(searchText, clientIds, null, filter);
                if (values == null || values.Count == 0) continue;

                // The columns are a union over all caches: a column keeps the position of the
                // first cache that brings it, and new ones are appended; Columns.Add(name) makes
                // them string columns.
                foreach (var columnName in values.Keys.Where(c => !table.Columns.Contains(c)))
                    table.Columns.Add(columnName);
                // Columns can differ in length, so the row count is that of the longest: for A =
                // [1, 2, 3] and B = [x] there are 3 rows, and B is set only in the first.
                var rowCount = values.Values.Max(v => v.Count);
                for (var i = 0; i < rowCount; i++)
                {
                    var row = table.NewRow();
                    foreach (var column in values)
                        if (i < column.Value.Count) row[column.Key] = column.Value[i]?.ToString();
                    table.Rows.Add(row);
                }
            }

            return table;
        }

        private void Search()
        {
            ResetKey();
            var table = GetEntries(_databaseSearchCache, _searchText, _clientIds, _filter, _showAllEntries);
            AddClientNoColumn(table);
            foundlookupDataGridView.DataSource = table;
            // Passed by ref so the layout helper can update the remembered column widths.
            UpdateColumnLayout(foundlookupDataGridView, ref _columnWidths, _eventController);
            SetKeyColumnError(foundlookupDataGridView, _databaseSearchCache.KeyColumnName);
        }

        /// <summary>
        /// Takes over the key, client and value row of the grid's current row.
        /// </summary>
        public void TakeCurrentRow()
        {
            var row = foundlookupDataGridView.CurrentRow;
            // Skips an empty grid and the placeholder new row.
            if (row == null || row.IsNewRow) return;
            var key = SetValuesForCurrentRow(row);
            // A null key clears the selection; otherwise it looks up the key for the row's client
            // and, if that finds nothing, falls back to the row's id across all client ids.
            ValueListItem = key == null ? null
                : (IValueRow)_databaseSearchCache.GetEntryByKey(key, ClientIdForKey, _filter) ?? _databaseSearchCache.GetEntryById(IdForCurrentRow, _clientIds, _filter);
        }

        private void inputTextBox_TextChanged(object sender, EventArgs e)
        {
            // Text set by SearchText is skipped here, since that setter searches on its own.
            if (!_eventController.AreEventsEnabled) return;
            _searchText = inputTextBox.Text;
            Search();
        }

        private void inputTextBox_KeyDown(object sender, KeyEventArgs e) => InputTextBoxKeyDown(sender, e, foundlookupDataGridView, _viewer);

        private void foundlookupDataGridView_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Also wired to the input box, so Return or Tab there takes the grid's current row
            // before the base key handling runs.
            if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Tab) TakeCurrentRow();
            LookupCellDataFormPreviewKeyDown(sender, e);
        }

        private void foundlookupDataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Double clicks on the header row (index -1) are ignored.
            if (e.RowIndex < 0) return;
            TakeCurrentRow();
            // Only a double click closes the form with OK here; Return and Tab in this handler
            // merely take the row.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            inputTextBox = new TextBox { Name = "inputTextBox", Dock = DockStyle.Top };
            foundlookupDataGridView = new DataGridView
            {
                Name = "foundlookupDataGridView",
                Dock = DockStyle.Fill,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                ReadOnly = true,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                MultiSelect = false,
                RowHeadersVisible = false
            };
            inputTextBox.TextChanged += inputTextBox_TextChanged;
            inputTextBox.KeyDown += inputTextBox_KeyDown;
            inputTextBox.PreviewKeyDown += foundlookupDataGridView_PreviewKeyDown;
            foundlookupDataGridView.PreviewKeyDown += foundlookupDataGridView_PreviewKeyDown;
            foundlookupDataGridView.CellDoubleClick += foundlookupDataGridView_CellDoubleClick;
            Controls.Add(foundlookupDataGridView);
            Controls.Add(inputTextBox);
            ClientSize = new Size(600, 300);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            KeyPreview = true;
            Name = "DatabaseSearchFormWithGrid";
            ShowInTaskbar = false;
        }
    }
}
