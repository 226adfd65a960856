/*
 * Runs the SQL text from the editor through the report service and shows the returned table with a
 * row count. F5 in the editor or the button runs it. If text is selected, only the selection runs,
 * so one statement among several can be tried. Errors are written to the status label and also
 * passed to HandleException.
 */
using System;
using System.Windows.Forms;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.IServices;
using Ninject;

namespace valreza.Learning.WinForms.SqlQuery
{
    /// <summary>
    /// The admin tab "SQL-Abfrage" (VALREZA users only): runs the query typed in on the learning
    /// database (<see cref="IReportService.GetDataTableFromSqlQuery"/>) and shows its rows.
    /// </summary>
    public class UcSqlQuery : ControlBase
    {
        /// <summary>
        /// Horizontal orientation puts the editor above the results, with 120 pixels for the
        /// editor.
        /// </summary>
        private readonly SplitContainer splitContainer = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal, SplitterDistance = 120 };
        private readonly TextBox txtQuery = new TextBox { Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Both, AcceptsReturn = true, AcceptsTab = true, Font = new System.Drawing.Font("Consolas", 9F) };
        private readonly Button btnExecute = new Button { Dock = DockStyle.Bottom, Text = "Ausführen (F5)" };
        private readonly DataGridView gridResult = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false };
        private readonly Label lblStatus = new Label { Dock = DockStyle.Bottom, Height = 20 };

        public UcSqlQuery()
        {
            splitContainer.Panel1.Controls.Add(txtQuery);
            // Added after the text box, so the button docks at the bottom first and the editor
            // fills the rest of the panel.
            splitContainer.Panel1.Controls.Add(btnExecute);
            splitContainer.Panel2.Controls.Add(gridResult);
            splitContainer.Panel2.Controls.Add(lblStatus);
            Controls.Add(splitContainer);
            btnExecute.Click += (sender, e) => Execute();
            txtQuery.KeyDown += (sender, e) =>
            {
                if (e.KeyCode != Keys.F5) return;
                // Marks F5 as handled so the text box does nothing further with it.
                e.Handled = true;
                Execute();
            };
        }

        private void Execute()
        {
            // e.g. with "SELECT 1; SELECT 2" in the box and "SELECT 2" selected, only "SELECT 2"
            // runs.
            var query = string.IsNullOrEmpty(txtQuery.SelectedText) ? txtQuery.Text : txtQuery.SelectedText;
            // Empty or whitespace-only input leaves the grid and status unchanged.
            if (string.IsNullOrWhiteSpace(query)) return;
            try
            {
                Cursor = Cursors.WaitCursor;
                var table = Kernel.Instance.Get<IReportService>().GetDataTableFromSqlQuery(query);
                gridResult.DataSource = table;
                // A null table gives "0 Zeilen" and an empty grid.
                lblStatus.Text = (table?.Rows.Count ?? 0) + " Zeilen";
            }
            catch (Exception ex)
            {
                // Set before HandleException so the message stays visible; the grid keeps the
                // previous result.
                lblStatus.Text = ex.Message;
                HandleException(ex);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }
    }
}
