/*
 * Searches stored duplicate records by the trimmed text box content and shows them in a read-only
 * grid; the "Suchen" button or Enter runs the search. "Löschen" takes the grid's current row,
 * deletes through the service by that record's archive id, then runs the search again so the grid
 * shows what remains. Nothing is loaded until the first search.
 */
using System;
using System.Windows.Forms;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.DuplicateCheck;
using Ninject;

namespace valreza.Learning.WinForms.DuplicateSearch
{
    /// <summary>
    /// The admin tab "Doublettensuche": searches the stored duplicate check records
    /// (<see cref="IDuplicateRecordService.GetDuplicateRecordsForSearchTerm"/>) and deletes the
    /// records of a document (by its archive id).
    /// </summary>
    public class DuplicateSearchControl : ControlBase
    {
        private readonly FlowLayoutPanel searchPanel = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
        private readonly TextBox txtSearch = new TextBox { Width = 300 };
        private readonly Button btnSearch = new Button { Text = "Suchen", AutoSize = true };
        private readonly Button btnDelete = new Button { Text = "Löschen", AutoSize = true };
        /// <summary>
        /// Rows come only from the data source; full-row selection makes the current row the record
        /// that "Löschen" acts on.
        /// </summary>
        private readonly DataGridView gridRecords = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells };

        public DuplicateSearchControl()
        {
            searchPanel.Controls.AddRange(new Control[] { txtSearch, btnSearch, btnDelete });
            Controls.Add(gridRecords);
            Controls.Add(searchPanel);
            btnSearch.Click += (sender, e) => Search();
            txtSearch.KeyDown += (sender, e) =>
            {
                if (e.KeyCode != Keys.Enter) return;
                // Keeps the Enter key from being passed on to the text box as a key press.
                e.SuppressKeyPress = true;
                Search();
            };
            btnDelete.Click += BtnDelete_Click;
        }

        private IDuplicateRecordService DuplicateRecordService => Kernel.Instance.Get<IDuplicateRecordService>();

        private void Search()
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                // The wait cursor is reset in finally even when the service throws.
                gridRecords.DataSource = DuplicateRecordService.GetDuplicateRecordsForSearchTerm(txtSearch.Text.Trim());
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void BtnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                // CurrentRow is null on an empty grid, so the pattern fails and nothing happens;
                // the bound item must be a DuplicateRecord for a delete to run.
                if (!(gridRecords.CurrentRow?.DataBoundItem is DuplicateRecord record)) return;
                // Only the row's ArchiveId reaches the service; the row object itself is not
                // passed.
                DuplicateRecordService.Delete(record.ArchiveId);
                // Searches again with the box's current text, so if the text was edited since the
                // last search the grid shows results for the new text.
                Search();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
    }
}
