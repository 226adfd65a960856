/*
 * Builds a table of last successful sync runs, with one row per client of the chosen profile and
 * sync name that has a recorded run. The sync names are the string constants declared on
 * SyncObjectName, read by reflection. Each client and name pair costs one GetLastRun call. The
 * table is rebuilt on load and on each "Aktualisieren", and errors go to HandleException.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Presentation;
using valreza.ImportExport.Import;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using Ninject;

namespace valreza.LearningTool.UI.Admin.Controls.DataSyncHistory
{
    /// <summary>
    /// The admin tab "DataSyncHistory": for each client of the chosen profile and each kind of
    /// master data (<see cref="SyncObjectName"/>) the time of the last successful sync run
    /// (<see cref="IDataSyncHistoryService.GetLastRun"/>); loaded when the tab is first shown.
    /// </summary>
    public class ucDataSyncHistory : ControlBase
    {
        private readonly DataGridView gridHistory = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells };
        private readonly Button btnRefresh = new Button { Dock = DockStyle.Top, Text = "Aktualisieren" };

        public ucDataSyncHistory()
        {
            Controls.Add(gridHistory);
            // The button, added last, docks at the top first and the grid fills the rest.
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
                var historyService = Kernel.Instance.Get<IDataSyncHistoryService>();
                var clients = Kernel.Instance.Get<IClientService>().GetClientsByProfile(WorkingObject.Instance.ChosenProfileId);
                // Public static literal fields are the class's constants; the cast requires them
                // to be strings, Distinct drops constants with equal values, and the names are
                // sorted.
                var syncNames = typeof(SyncObjectName).GetFields(BindingFlags.Public | BindingFlags.Static)
                    .Where(x => x.IsLiteral).Select(x => (string)x.GetRawConstantValue()).Distinct().OrderBy(x => x).ToList();

                var table = new DataTable();
                table.Columns.Add("Firma");
                table.Columns.Add("Daten");
                // A typed DateTime column makes the grid sort and show the value as a date, not as
                // text.
                table.Columns.Add("Letzter Lauf", typeof(DateTime));
                // Only clients with Id above 0 are listed.
                foreach (var client in clients.Where(x => x.Id > 0))
                {
                    foreach (var syncName in syncNames)
                    {
                        var lastRun = historyService.GetLastRun(client.Id, syncName);
                        // DateTime.MinValue means no run, so no row; e.g. 3 clients and 5 names
                        // make 15 service calls and at most 15 rows.
                        if (lastRun > DateTime.MinValue) table.Rows.Add(client.Name, syncName, lastRun);
                    }
                }
                gridHistory.DataSource = table;
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
    }
}
