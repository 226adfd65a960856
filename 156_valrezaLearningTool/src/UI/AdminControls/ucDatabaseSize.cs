/*
 * Shows the database tables and their sizes from the database size service in a read-only grid,
 * loaded on first show and again on each "Aktualisieren"; errors go to HandleException.
 */
using System;
using System.Windows.Forms;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.IServices;
using Ninject;

namespace valreza.LearningTool.UI.Admin.Controls
{
    /// <summary>
    /// The admin tab "Größe der Datenbank": the tables of the database with their sizes, as
    /// <see cref="IDatabaseSizeService"/> reads them; loaded when the tab is first shown.
    /// </summary>
    public class ucDatabaseSize : ControlBase
    {
        private readonly DataGridView gridTables = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells };
        private readonly Button btnRefresh = new Button { Dock = DockStyle.Top, Text = "Aktualisieren" };

        public ucDatabaseSize()
        {
            Controls.Add(gridTables);
            // The button docks at the top first, being added last, and the grid fills below it.
            Controls.Add(btnRefresh);
            btnRefresh.Click += (sender, e) => LoadData();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // No data is loaded in the designer or when DebugTools.IsVisualStudio is true.
            if (DesignMode || DebugTools.IsVisualStudio) return;
            LoadData();
        }

        private void LoadData()
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                // Each refresh replaces the data source; the finally resets the wait cursor even
                // when the service throws.
                gridTables.DataSource = Kernel.Instance.Get<IDatabaseSizeService>().GetContentOfTable();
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
    }
}
