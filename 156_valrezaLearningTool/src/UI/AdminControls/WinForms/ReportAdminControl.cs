/*
 * Lists reports from the report service and edits the selected or a new one in a property grid.
 * The four actions all run through Run, which does nothing unless the grid holds a Report and
 * sends any error to HandleException. Save and delete reload the list afterwards. Loading a
 * template only changes the report in memory, so it must be saved afterwards. Creating a report
 * writes the result to a file that the user chooses.
 */
using System;
using System.IO;
using System.Windows.Forms;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition;
using Ninject;

namespace valreza.Learning.WinForms.Reports
{
    /// <summary>
    /// The admin tab "Reports" (Excel reports): the reports of <see cref="IReportService"/> with
    /// their query and description; a report is created, saved, deleted, given an xlsx template,
    /// or run into an xlsx or csv file.
    /// </summary>
    public class ReportAdminControl : ControlBase
    {
        private readonly ListBox lstReports = new ListBox { Dock = DockStyle.Left, Width = 220 };
        private readonly PropertyGrid propertyGrid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false };
        private readonly FlowLayoutPanel buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
        private readonly Button btnNew = new Button { Text = "Neu", AutoSize = true };
        private readonly Button btnSave = new Button { Text = "Speichern", AutoSize = true };
        private readonly Button btnDelete = new Button { Text = "Löschen", AutoSize = true };
        private readonly Button btnTemplate = new Button { Text = "Vorlage laden", AutoSize = true };
        private readonly Button btnCreate = new Button { Text = "Report erstellen", AutoSize = true };

        public ReportAdminControl()
        {
            buttonPanel.Controls.AddRange(new Control[] { btnNew, btnSave, btnDelete, btnTemplate, btnCreate });
            // The last-added control docks first, so the buttons take the top, the list the left
            // and the grid the rest.
            Controls.Add(propertyGrid);
            Controls.Add(lstReports);
            Controls.Add(buttonPanel);
            // The grid edits the listed report object itself, so changes stay in memory until
            // saved or until LoadData rebinds.
            lstReports.SelectedIndexChanged += (sender, e) => propertyGrid.SelectedObject = lstReports.SelectedItem;
            btnNew.Click += (sender, e) =>
            {
                // Clearing fires SelectedIndexChanged and empties the grid, so the new report is
                // assigned after it.
                lstReports.ClearSelected();
                propertyGrid.SelectedObject = new Report { IsActive = true };
            };
            // Save and delete reload the list because they change stored data; the template and
            // create actions keep the list and the grid as they are.
            btnSave.Click += (sender, e) => Run(() => ReportService.InsertOrUpdate(SelectedReport), true);
            btnDelete.Click += (sender, e) => Run(() => ReportService.Delete(SelectedReport), true);
            btnTemplate.Click += (sender, e) => Run(LoadTemplate, false);
            btnCreate.Click += (sender, e) => Run(CreateReport, false);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (DesignMode || DebugTools.IsVisualStudio) return;
            LoadData();
        }

        private IReportService ReportService => Kernel.Instance.Get<IReportService>();

        /// <summary>
        /// Null when the grid is empty, as after every LoadData, or holds no Report.
        /// </summary>
        private Report SelectedReport => propertyGrid.SelectedObject as Report;

        private void LoadData()
        {
            try
            {
                lstReports.DataSource = ReportService.GetAll(false);
                propertyGrid.SelectedObject = null;
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void Run(Action action, bool reload)
        {
            // Checked before the try, so LoadTemplate and CreateReport can use SelectedReport
            // without a null check.
            if (SelectedReport == null) return;
            try
            {
                action();
                if (reload) LoadData();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void LoadTemplate()
        {
            using (var dialog = new OpenFileDialog { Filter = "Excel (*.xlsx)|*.xlsx" })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                // Stores the whole file's bytes on the report in memory; it is stored only when
                // "Speichern" follows, and a cancelled dialog leaves the template unchanged.
                SelectedReport.TemplateFile = File.ReadAllBytes(dialog.FileName);
            }
        }

        private void CreateReport()
        {
            // The suggested file name is the report's DisplayName, and the full chosen path is
            // passed to the service.
            using (var dialog = new SaveFileDialog { Filter = "Excel (*.xlsx)|*.xlsx|CSV (*.csv)|*.csv", FileName = SelectedReport.DisplayName })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                // The inner finally resets the cursor even when the service throws; the exception
                // then reaches Run's handler.
                Cursor = Cursors.WaitCursor;
                try
                {
                    ReportService.CreateReportResult(SelectedReport, dialog.FileName);
                }
                finally
                {
                    Cursor = Cursors.Default;
                }
            }
        }
    }
}
