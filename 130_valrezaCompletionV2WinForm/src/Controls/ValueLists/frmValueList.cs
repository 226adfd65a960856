/*
 * Shows the rows of a field's value lists in a read-only grid, queries them again whenever the
 * search text changes, and reselects the row whose key matches the row passed in. Initialize must
 * run first: it builds the search cache from the field's value lists, sets the client filter from
 * FromCompletion and fills the grid. Until then Fill does nothing. While the form is shown from
 * completion, it registers itself on the completion session so that SetText can push image text
 * into the search box. That refills the grid through the TextChanged handler, and closing the form
 * removes the registration.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Ninject;
using valreza.AF.Common;
using valreza.CaptureThis.Common.Recognition;
using valreza.CompletionV2.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Addresses;

namespace valreza.CompletionV2.WinForm.Controls.ValueLists
{
    /// <summary>
    /// Shows the value lists of a field with the given row selected; the search box (or a text
    /// selected on the image while the form is open from completion) narrows the rows.
    /// </summary>
    public class frmValueList : Form, IValueListForm
    {
        private TextBox txtSearch;
        private DGValueList dgValueList;
        /// <summary>
        /// Null until Initialize runs, and Fill takes that null as the sign that there is nothing
        /// to query yet.
        /// </summary>
        private IDatabaseSearchCacheList _databaseSearchCache;
        /// <summary>
        /// Always holds exactly one id: the session's client in completion, otherwise
        /// Client.NonClientId.
        /// </summary>
        private List<int> _clientIds;
        /// <summary>
        /// After each fill the grid looks for the key of this row; a null row means no row is
        /// preselected.
        /// </summary>
        private IValueRow _selectedValueRow;

        public frmValueList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Opened from completion, the form takes the text selected on the image and shows the
        /// rows of the session's client; from the admin tools it shows the rows of all clients.
        /// </summary>
        public bool FromCompletion { get; set; } = true;

        public DataGridView Grid => dgValueList;

        public void Initialize(Field field, IValueRow valueRow) => Initialize(field, valueRow, field.DisplayName);

        public void Initialize(Field field, IValueRow valueRow, string valueListTitle)
        {
            Text = valueListTitle;
            _selectedValueRow = valueRow;
            _databaseSearchCache = IoC_Kernel.Kernel.Instance.Get<IValueListService>().CreateDatabaseSearchCache(field.ValueLists);
            // FromCompletion must be set before this call, because the client id here and the
            // cache's client filter below are both derived from it.
            _clientIds = new List<int> { FromCompletion ? CompletionSession.Instance.ClientId : Client.NonClientId };
            // Outside completion the cache ignores the client filter, so the non-client id in the
            // list does not narrow the rows.
            _databaseSearchCache.IgnoreClientFilter = !FromCompletion;
            Fill();
        }

        public void SetText(string text, Rectangle region, int page)
        {
            // Only the text is used, and the region and page are ignored; assigning the text
            // raises TextChanged, which refills the grid.
            txtSearch.Text = text;
        }

        private void Fill()
        {
            if (_databaseSearchCache == null) return;
            // Each call queries again with the whole current search text instead of filtering the
            // rows already shown.
            var table = DatabaseSearchFormWithGrid.GetEntries(_databaseSearchCache, txtSearch.Text, _clientIds, null);
            dgValueList.DataSource = table;
            var keyColumn = _databaseSearchCache.KeyColumnName;
            // Selection is skipped when no row was given or when the result has no key column,
            // because the cell lookup by column name below needs that column.
            if (_selectedValueRow == null || string.IsNullOrEmpty(keyColumn) || !table.Columns.Contains(keyColumn)) return;
            foreach (DataGridViewRow row in dgValueList.Rows)
            {
                // Cell values are compared as strings; only the first matching row is selected and
                // the loop stops there.
                if (Convert.ToString(row.Cells[keyColumn].Value) != _selectedValueRow.Key) continue;
                row.Selected = true;
                dgValueList.CurrentCell = row.Cells[keyColumn];
                break;
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Registration happens on Shown rather than in Initialize, so a form that was
            // initialized but never shown cannot be reached through the session.
            if (FromCompletion) CompletionSession.Instance.ValueListForm = this;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // The registration is cleared only while the session still points to this form, so
            // closing an older form does not unregister a newer one that replaced it.
            if (CompletionSession.Instance.ValueListForm == this) CompletionSession.Instance.ValueListForm = null;
            base.OnFormClosed(e);
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Escape closes the form even while the grid or the search box has focus.
            if (keyData == Keys.Escape)
            {
                Close();
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        private void InitializeComponent()
        {
            txtSearch = new TextBox { Name = "txtSearch", Dock = DockStyle.Top };
            dgValueList = new DGValueList
            {
                Name = "dgValueList",
                Dock = DockStyle.Fill,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                ReadOnly = true,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                RowHeadersVisible = false
            };
            txtSearch.TextChanged += (s, e) => Fill();
            Controls.Add(dgValueList);
            Controls.Add(txtSearch);
            ClientSize = new Size(600, 400);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            ShowInTaskbar = false;
            Name = "frmValueList";
        }
    }
}
