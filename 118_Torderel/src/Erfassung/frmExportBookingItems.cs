/*
 * Lists the accounting records awaiting export for one client number, shows the archived document
 * of the selected row in a viewer, and runs the export to a fixed or a chosen folder. Initialize
 * must be called first: it stores the export settings and the profile and fills in the client
 * number. LoadRecordsToExport uses that number to fetch records into the grid and to set the
 * export buttons. Both export handlers pass the same cached _records list to RunExport and then
 * reload it. Each grid edit is saved back through the record service, and entering a row loads
 * that row's document through the file services.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation.Forms;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Files;
using Torderel.Torderel.Domain;
using Torderel.Torderel.Services;
using DevExpress.XtraEditors;
using Ninject;

namespace Torderel.Erfassung;

/// <summary>
///   Dialog für die Auswahl und Freigabe zum Export
/// </summary>
public class frmExportBookingItems : valreza.CaptureThis.Common.Presentation.FormBaseWithServices
{
    private static readonly valreza.AF.Common.Logging.ILog _log = valreza.AF.Common.Logging.LogManager.GetLogger(typeof(frmExportBookingItems));

    private bool _exportBelegLink;
    /// <summary>
    /// Archive ID of the document now in the viewer; RowEnter reloads only when a row with a
    /// different ID is entered.
    /// </summary>
    private string _lastSelectedArchiveId;
    private Profile _profile;
    /// <summary>
    /// Records bound to the grid and handed to RunExport; replaced on each load and null until the
    /// first load.
    /// </summary>
    private List<AccountingRecord> _records;
    /// <summary>
    /// Set while an export runs, so a further click on either export button returns at once.
    /// </summary>
    private bool _exporting;
    private System.Windows.Forms.TextBox txtMandant;
    private System.Windows.Forms.Label label1;
    private SimpleButton btnExport;
    private SimpleButton btnExportTo;
    private System.Windows.Forms.DataGridView dataGridView1;
    private SimpleButton btnLoad;
    private System.Windows.Forms.SplitContainer splitContainer1;
    private valreza.ImageViewer.ValrezaViewer valrezaViewer1;
    private SimpleButton closeButton;
    private string _bookingText = "";
    private string _exportDir = "";
    /// <summary>
    /// Shared by both export handlers, so their flag test and flag set happen under one lock.
    /// </summary>
    private volatile object _lockObj = new();

    public frmExportBookingItems()
    {
        InitializeComponent();
        // Outside a Visual Studio session, the viewer's file-loading and OCR functions are turned
        // off.
        if (!DebugTools.IsVisualStudio)
        {
            valrezaViewer1.EnableLoadFileFunctions = false;
            valrezaViewer1.EnableOcrFunctions = false;
        }
    }

    public Profile Profile { get; set; }

    /// <summary>
    /// Must run before the form is used, since InitClients and the row handler read _profile; a
    /// null profile throws before any field is set. An empty or missing exportDir leaves the plain
    /// export button disabled after loading.
    /// </summary>
    public void Initialize(string exportDir, bool exportBelegLink, string bookingText, Profile profile)
    {
        if (profile == null) throw new ArgumentNullException(nameof(profile));
        _profile = profile;

        _exportDir = exportDir;
        _exportBelegLink = exportBelegLink;
        _bookingText = bookingText;

        InitClients();
    }

    /// <summary>
    /// Picks the client number in three steps: the only client of the profile, else the client of
    /// the current completion session, else the profile's default setting. For example, with three
    /// clients and a session ClientId of 0, the text box gets the DEFAULT_MANDANT_NO setting, or
    /// the empty default.
    /// </summary>
    private void InitClients()
    {
        var service = IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.Addresses.Clients.IClientService>();
        var clients = service.GetClientsByProfile(_profile.Id);
        if (clients.Count == 1)
        {
            txtMandant.Text = clients[0].ExternalNumber;
        }
        else
        {
            try
            {
                // A failure to read the session is logged and treated like having no session
                // client, so the fallback below still runs.
                var clientId = valreza.CompletionV2.Services.CompletionSession.Instance.ClientId;
                if (clientId > 0)
                {
                    var client = clients.FirstOrDefault(x => x.Id == clientId);
                    if (client != null)
                        txtMandant.Text = client.ExternalNumber;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            if (string.IsNullOrWhiteSpace(txtMandant.Text))
                txtMandant.Text = _profile.GetCustomSettingValue<string>(
                    valreza.CaptureThis.Common.Profiles.ProfileCustomSettingConstants.DEFAULT_MANDANT_NO, "");
        }
    }

    /// <summary>
    /// Enter or Return in the client field loads the records, the same as the refresh button.
    /// </summary>
    private void txtMandant_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
    {
        try
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Enter || e.KeyCode == System.Windows.Forms.Keys.Return)
            {
                LoadRecordsToExport();
            }
        }
        catch (Exception exception)
        {
            HandleException(exception);
        }
    }

    private void HandleException(Exception ex)
    {
        var exceptionHandler = IoC_Kernel.Kernel.Instance.Get<valreza.AF.Common.Exceptionhandling.ExceptionHandlers.IExceptionHandler>();
        exceptionHandler.HandleException(ex);
    }

    internal void LoadRecordsToExport()
    {
        try
        {
            // The grid is cleared first, so an empty client field leaves the grid empty and both
            // buttons in their previous state.
            dataGridView1.DataSource = null;
            var accSvc = IoC_Kernel.Kernel.Instance.Get<IAccountingRecordService>();
            if (!string.IsNullOrWhiteSpace(txtMandant.Text))
            {
                _records = accSvc.GetRecordsToExport(txtMandant.Text);
                dataGridView1.DataSource = _records;
                // The hidden column names must match properties of AccountingRecord bound by the
                // grid; only the remaining columns stay visible.
                dataGridView1.Columns["ArchiveId"].Visible = false;
                dataGridView1.Columns["ExportiertAm"].Visible = false;
                dataGridView1.Columns["FehlerZahl"].Visible = false;
                dataGridView1.Columns["ExportId"].Visible = false;
                dataGridView1.Columns["Datum"].Visible = false;
                dataGridView1.Columns["Exportiert"].Visible = false;
                dataGridView1.Columns["Mandant"].Visible = false;
                dataGridView1.Columns["Beraternummer"].Visible = false;
                dataGridView1.Columns["ErrorText"].Visible = false;
                dataGridView1.Columns["Id"].Visible = false;
                dataGridView1.Columns["LastChangeOn"].Visible = false;
                dataGridView1.Columns["Revision"].Visible = false;
                dataGridView1.Columns["ObjectCreation"].Visible = false;
                dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.ColumnHeader;
                // With records, plain export needs an existing _exportDir while export-to needs
                // only records; without records, both buttons are disabled.
                if (_records is { Count: > 0 })
                {
                    btnExport.Enabled = !string.IsNullOrEmpty(_exportDir) && Directory.Exists(_exportDir);
                    btnExportTo.Enabled = true;
                }
                else
                {
                    btnExport.Enabled = false;
                    btnExportTo.Enabled = false;
                }
            }
        }
        catch (Exception ex)
        {
            HandleException(ex);
            _log.Error(ex);
        }
    }

    //###########################################################################
    //
    // Events 
    //
    //###########################################################################
    //
    private void btnExportTo_Click(object sender, EventArgs e)
    {
        lock (_lockObj)
        {
            // Returns without any action while another export has the flag set.
            if (_exporting) return;
            _exporting = true;
            try
            {
                btnExport.Enabled = false;
                btnExportTo.Enabled = false;
                var accSvc = IoC_Kernel.Kernel.Instance.Get<IAccountingRecordService>();

                // The folder dialog starts at _exportDir; cancelling it exports nothing but still
                // runs the finally block.
                using var dlg = new System.Windows.Forms.FolderBrowserDialog();
                dlg.SelectedPath = _exportDir;
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    accSvc.RunExport(dlg.SelectedPath, _exportBelegLink, _records, _bookingText);
                    var msg = $"Erfolgreich exportiert nach: {dlg.SelectedPath}";
                    MessageBoxAdapter.Show(msg);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                _log.Error(ex);
            }
            finally
            {
                // Both buttons are re-enabled and the flag is cleared even after a failure. The
                // reload then fetches the records again and, when a client number is entered, sets
                // the buttons from the new list.
                btnExport.Enabled = true;
                btnExportTo.Enabled = true;
                _exporting = false;
                LoadRecordsToExport();
            }
        }
    }

    private void btnExport_Click(object sender, EventArgs e)
    {
        lock (_lockObj)
        {
            if (_exporting) return;
            _exporting = true;
            try
            {
                btnExport.Enabled = false;
                btnExportTo.Enabled = false;
                var accSvc = IoC_Kernel.Kernel.Instance.Get<IAccountingRecordService>();
                // Exports to the configured folder without asking; this button is enabled only
                // when that folder existed at load time.
                accSvc.RunExport(_exportDir, _exportBelegLink, _records, _bookingText);
                var msg = $"Erfolgreich exportiert nach: {_exportDir}";
                MessageBoxAdapter.Show(msg);
            }
            catch (Exception ex)
            {
                HandleException(ex);
                _log.Error(ex);
            }
            finally
            {
                btnExport.Enabled = true;
                btnExportTo.Enabled = true;
                _exporting = false;
                LoadRecordsToExport();
            }
        }
    }

    private void btnLoad_Click(object sender, EventArgs e)
    {
        try
        {
            LoadRecordsToExport();
        }
        catch (Exception ex)
        {
            HandleException(ex);
        }
    }

    private void dataGridView1_CellValueChanged(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
    {
        try
        {
            // Each edited cell saves its whole bound record immediately through the record
            // service.
            var row = dataGridView1.Rows[e.RowIndex];
            var rec = row.DataBoundItem as AccountingRecord;

            var accSvc = IoC_Kernel.Kernel.Instance.Get<IAccountingRecordService>();
            accSvc.Update(rec);
        }
        catch (Exception ex)
        {
            HandleException(ex);
        }
    }

    private void dataGridView1_RowEnter(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
    {
        try
        {
            // RowIndex -1 and rows not bound to an AccountingRecord are skipped.
            if (e.RowIndex > -1)
            {
                var r = dataGridView1.Rows[e.RowIndex];
                if (r.DataBoundItem is AccountingRecord record)
                {
                    // Entering another row with the same archive ID keeps the current image and
                    // skips the file request.
                    if (_lastSelectedArchiveId != record.ArchiveId)
                    {
                        _lastSelectedArchiveId = record.ArchiveId;

                        var con = IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.Programmability.IArchiveConnection>();
                        var service = IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.IFileCommunication>();
                        var fileService = IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.IFileService>();
                        var files = fileService.GetFilesByArchiveId(_lastSelectedArchiveId);
                        // When the archive has no file entries, a single File holding only the
                        // archive ID, the profile ID and the current time is built, so
                        // RequestFiles still gets one entry to work on.
                        if (files == null || !files.Any())
                        {
                            files = new List<valreza.Learning.Domain.Entities.Files.File>
                            {
                                new valreza.Learning.Domain.Entities.Files.File
                                {
                                    ArchiveId = _lastSelectedArchiveId,
                                    ProfileId = _profile.Id,
                                    EntryDate = DateTime.Now
                                }
                            };
                        }
                        var lf = new LearningFile
                        {
                            Files = files,
                            ArchiveId = _lastSelectedArchiveId
                        };
                        // The viewer is given lf.Filepath after RequestFiles has run on lf with
                        // the profile and the archive connection.
                        service.RequestFiles(_profile, lf, con, true, false);

                        valrezaViewer1.ShowImage(lf.Filepath);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            HandleException(ex);
        }
    }

    private void closeButton_Click(object sender, EventArgs e)
    {
        // Closes with Cancel; records saved by earlier cell edits stay saved.
        DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.Close();
    }

    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    #region Vom Komponenten-Designer generierter Code

    /// <summary>
    ///   Erforderliche Methode für die Designerunterstützung.
    ///   Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmExportBookingItems));
        txtMandant = new System.Windows.Forms.TextBox();
        label1 = new System.Windows.Forms.Label();
        btnExport = new SimpleButton();
        btnExportTo = new SimpleButton();
        dataGridView1 = new System.Windows.Forms.DataGridView();
        btnLoad = new SimpleButton();
        splitContainer1 = new System.Windows.Forms.SplitContainer();
        closeButton = new SimpleButton();
        valrezaViewer1 = new valreza.ImageViewer.ValrezaViewer();
        ((System.ComponentModel.ISupportInitialize)(dataGridView1)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(splitContainer1)).BeginInit();
        splitContainer1.Panel1.SuspendLayout();
        splitContainer1.Panel2.SuspendLayout();
        splitContainer1.SuspendLayout();
        SuspendLayout();
        // 
        // txtMandant
        // 
        txtMandant.Location = new System.Drawing.Point(66, 6);
        txtMandant.Name = "txtMandant";
        txtMandant.Size = new System.Drawing.Size(106, 20);
        txtMandant.TabIndex = 1;
        txtMandant.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(txtMandant_PreviewKeyDown);
        // 
        // label1
        // 
        label1.AutoSize = true;
        label1.Location = new System.Drawing.Point(11, 10);
        label1.Name = "label1";
        label1.Size = new System.Drawing.Size(52, 13);
        label1.TabIndex = 1;
        label1.Text = "Mandant:";
        // 
        // btnExport
        // 
        btnExport.Location = new System.Drawing.Point(379, 5);
        btnExport.Name = "btnExport";
        btnExport.Size = new System.Drawing.Size(83, 23);
        btnExport.TabIndex = 4;
        btnExport.Text = "Exportieren";
        btnExport.Click += new EventHandler(btnExport_Click);
        // 
        // btnExportTo
        // 
        btnExportTo.Location = new System.Drawing.Point(265, 5);
        btnExportTo.Name = "btnExportTo";
        btnExportTo.Size = new System.Drawing.Size(110, 23);
        btnExportTo.TabIndex = 3;
        btnExportTo.Text = "Exportieren nach...";
        btnExportTo.Click += new EventHandler(btnExportTo_Click);
        // 
        // dataGridView1
        // 
        dataGridView1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom
                               | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        dataGridView1.Location = new System.Drawing.Point(3, 31);
        dataGridView1.Name = "dataGridView1";
        dataGridView1.Size = new System.Drawing.Size(546, 496);
        dataGridView1.TabIndex = 5;
        dataGridView1.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(dataGridView1_CellValueChanged);
        dataGridView1.RowEnter += new System.Windows.Forms.DataGridViewCellEventHandler(dataGridView1_RowEnter);
        // 
        // btnLoad
        // 
        btnLoad.Location = new System.Drawing.Point(178, 5);
        btnLoad.Name = "btnLoad";
        btnLoad.Size = new System.Drawing.Size(83, 23);
        btnLoad.TabIndex = 2;
        btnLoad.Text = "Aktualisieren";
        btnLoad.Click += new EventHandler(btnLoad_Click);
        // 
        // splitContainer1
        // 
        splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
        splitContainer1.Location = new System.Drawing.Point(0, 0);
        splitContainer1.Name = "splitContainer1";
        // 
        // splitContainer1.Panel1
        // 
        splitContainer1.Panel1.Controls.Add(btnExportTo);
        splitContainer1.Panel1.Controls.Add(btnLoad);
        splitContainer1.Panel1.Controls.Add(closeButton);
        splitContainer1.Panel1.Controls.Add(btnExport);
        splitContainer1.Panel1.Controls.Add(label1);
        splitContainer1.Panel1.Controls.Add(dataGridView1);
        splitContainer1.Panel1.Controls.Add(txtMandant);
        // 
        // splitContainer1.Panel2
        // 
        splitContainer1.Panel2.Controls.Add(valrezaViewer1);
        splitContainer1.Size = new System.Drawing.Size(949, 530);
        splitContainer1.SplitterDistance = 552;
        splitContainer1.TabIndex = 6;
        // 
        // closeButton
        // 
        closeButton.Location = new System.Drawing.Point(466, 5);
        closeButton.Name = "closeButton";
        closeButton.Size = new System.Drawing.Size(83, 23);
        closeButton.TabIndex = 4;
        closeButton.Text = "Schließen";
        closeButton.Click += new EventHandler(closeButton_Click);
        // 
        // valrezaViewer1
        // 
        valrezaViewer1.DisableDrawing = false;
        valrezaViewer1.Dock = System.Windows.Forms.DockStyle.Fill;
        valrezaViewer1.LastSelectedScreenRegion = new System.Drawing.Rectangle(0, 0, 0, 0);
        valrezaViewer1.Location = new System.Drawing.Point(0, 0);
        valrezaViewer1.Margin = new System.Windows.Forms.Padding(2);
        valrezaViewer1.Name = "valrezaViewer1";
        valrezaViewer1.ProcessIfNotFoused = true;
        valrezaViewer1.Size = new System.Drawing.Size(393, 530);
        valrezaViewer1.TabIndex = 0;
        // 
        // frmExportBookingItems
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        ClientSize = new System.Drawing.Size(949, 530);
        Controls.Add(splitContainer1);
        Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        MinimumSize = new System.Drawing.Size(965, 568);
        Name = "frmExportBookingItems";
        Text = "Buchungsexport";
        ((System.ComponentModel.ISupportInitialize)(dataGridView1)).EndInit();
        splitContainer1.Panel1.ResumeLayout(false);
        splitContainer1.Panel1.PerformLayout();
        splitContainer1.Panel2.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(splitContainer1)).EndInit();
        splitContainer1.ResumeLayout(false);
        ResumeLayout(false);
    }

    #endregion
}
