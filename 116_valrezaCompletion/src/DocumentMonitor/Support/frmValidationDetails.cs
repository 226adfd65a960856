/*
 * Shows the log entries recorded for one document, found by barcode or archive GUID, in a grid,
 * and shows the document itself in a detail panel below. A search reads the text box and the
 * station and revision combos, loads a DataTable from the log service, deletes rows whose level is
 * outside the chosen filter, translates station names and headers, binds the table, then resolves
 * an archive id from the rows or the search text and hands it to ShowDetails. ShowDetails loads
 * the document container and caches it, and it remembers an id that failed to load so the error
 * box is not repeated. Entering a grid row calls ShowDetails again for that row's archive id, and
 * the loaded container is what the support export and the analysis button use. Combo handlers
 * rerun the search, and an event controller mutes them while items are filled in programmatically.
 */
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.AF.Presentation.ControlHelper;
using valreza.AF.Presentation.Dialogs;
using valreza.AF.Presentation.Forms;
using valreza.AF.Presentation.SplashScreen;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Tools;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm.Layout;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.Services.Log;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.Support;
using valreza.Translation;
using valreza.Workflow.Core;
using DevExpress.XtraEditors.Controls;
using Ninject;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using valreza.CaptureThis.Common;

namespace valreza.Completion.DocumentMonitor.Support
{
  public partial class frmValidationDetails : CaptureThis.Common.Presentation.FormBaseWithServices
  {
    // MemberVariables

    #region MemberVariables

    private readonly Translation.Service.ITranslationService _translationService;
    private static readonly AF.Common.Logging.ILog _log = LogManager.GetLogger(typeof(frmValidationDetails));
    /// <summary>
    /// These column names are the keys the grid and the DataTable use to look up columns;
    /// TranslateColumn only relabels their headers for display.
    /// </summary>
    private const string _archiveIdColumnName = "ArchiveId";
    private const string _messageColumnName = "Nachricht";
    private const string _documentHintColumnName = "Hinweis";
    private const string _solutionColumnName = "Lösung";
    private const string _barcodeColumnName = "Schlüssel";
    private const string _workingStepColumnName = "Station";
    private const string _logLevelColumnName = "Stufe";
    private const string _dateAndTimeColumnName = "Datum/Uhrzeit";

    /// <summary>
    /// These two fields hold the filters of the last completed load; Search compares them with the
    /// current choice to decide whether a repeat within five seconds may be skipped.
    /// </summary>
    private string _currentLogLevel;
    private string _currentRevisionInfo;
    private Guid _currentid;
    /// <summary>
    /// This is the id whose container could not be loaded. ShowDetails returns false for it at
    /// once, so the error box appears once per id until another document loads successfully.
    /// </summary>
    private Guid _lastFailedDocumentId;
    /// <summary>
    /// Container of the document shown in the detail panel. ShowDetails sets it, a search with
    /// nothing to show clears it, and the support export and analysis button read it.
    /// </summary>
    private DocumentContainer _documentContainerFromCurrentWorkflowStep;

    /// <summary>
    /// Text, station and time of the last search that got past the throttle check. They are set
    /// before the running check, so a call refused because a search is running still updates them.
    /// </summary>
    private string _lastSearchText;
    private DateTime _lastSearchTimeStamp;
    private string _lastSearchStation;
    private string _lastSearchDocumentIssueClass;

    /// <summary>
    /// Level name passed to FilterByLogLevel. It is overwritten from cbLogFilter whenever its
    /// selection changes, including the initial selection made in AddLogFilter.
    /// </summary>
    private string _loglevelToShow = "Info";

    private readonly AF.Presentation.IEventController _eventController;

    /// <summary>
    /// Guards against re-entry, because Application.DoEvents during a search can process clicks or
    /// key presses that call Search again.
    /// </summary>
    private bool _searchIsRunning;

    /// <summary>
    /// Holds the last text entered in the Ctrl+F box, which is offered again as the default next
    /// time.
    /// </summary>
    private string _searchTextForLogging;

    #endregion

    public frmValidationDetails()
    {
      InitializeComponent();

      // In the designer, or when run from Visual Studio, the constructor stops here and leaves
      // _translationService and _eventController null.
      if ( DesignMode || DebugTools.IsVisualStudio )
        return;

      _translationService = Kernel.Instance.Get<Translation.Service.ITranslationService>();
      Translate();
      _eventController = new EventController( this );

      var layoutUpdater = Kernel.Instance.TryGet<CaptureThis.Common.Presentation.Layout.ILayoutUpdater>();
      layoutUpdater?.Update(this);

      DebugCTTools.WriteLine4Debug( $"Create {GetType()} {Text}" );

      // Items are stored as TranslatedKey objects: the combo displays the translation, while
      // SelectedStationName passes the untranslated Key to the log service.
      cbStation.SuspendLayout();
      cbStation.Properties.Items.Clear();

      // Stationen hinzufügen
      AddStationForFilter( TranslationKeys.Alle_Stationen );
      var stationNames = LogServiceStationNames.GetAllStationNamesForUserFilter();
      foreach ( var stationName in stationNames )
        AddStationForFilter( stationName );

      // With a profile, an export entry is added only when one of its pre-export file type names
      // contains the matching substring; for example, names containing "CSV" and "Database" add
      // the CSV and SQL entries. Without a profile, the three standard exports are offered.
      var profile = CompletionSession.Instance.ChosenProfile;
      if ( profile != null )
      {
        var preExportFileTypeNames = profile.PreExportFileTypeNames;
        if ( preExportFileTypeNames.Any( x => x.Contains( "CSV" ) ) )
          AddStationForFilter( "Standard CSV Export" );
        if ( preExportFileTypeNames.Any( x => x.Contains( "XML" ) ) )
          AddStationForFilter( "Standard XML Export" );
        if ( preExportFileTypeNames.Any( x => x.Contains( "Database" ) ) )
          AddStationForFilter( "Standard SQL Export" );
        if ( preExportFileTypeNames.Any( x => x.Contains( "Jalretor" ) ) )
          AddStationForFilter( "Jalretor Export" );
        if ( preExportFileTypeNames.Any( x => x.Contains( "Nornetix" ) ) )
          AddStationForFilter( "Nornetix Export" );
        if ( preExportFileTypeNames.Any( x => x.Contains( "ELO" ) ) )
          AddStationForFilter( "ELO XML Export" );
      }
      else
      {
        AddStationForFilter( "Standard CSV Export" );
        AddStationForFilter( "Standard XML Export" );
        AddStationForFilter( "Standard SQL Export" );
      }

      // Setting SelectedIndex to 0 fires cbRevision_SelectedIndexChanged with events enabled, but
      // the text box is still empty, so Search(true) does nothing.
      AddRevisionForFilter( "Neuste Revision" );
      AddRevisionForFilter( "Alle Revisionen" );
      cbRevision.SelectedIndex = 0;

      var root = CurrentUserHelper.IsCurrentUserRoot;
      AddLogFilter();
      cbLogFilter.Visible = true;
      lblLogFilter.Visible = true;
      cbRevision.Visible = true;
      lblRevision.Visible = true;

      // Shrinks the header panel from its designer height of 114.
      headlinePanel.Size = new Size( 734, 88 );
      cbStation.ResumeLayout();

      // The non-short-circuit | evaluates both operands. The form opens maximized when a debugger
      // is attached or the current user is root.
      if ( Debugger.IsAttached | root )
      {
        WindowState = FormWindowState.Maximized;
      }

      // The analysis button is visible only when DebugTools.IsCurrentPc matches the named machine.
      analyzeButton.Visible = DebugTools.IsCurrentPc( DebugTools.CompanyPc.Valreza );
      splitContainer1.Paint += SplitContainer1_Paint;
    }

    /// <summary>
    /// Draws a line across the horizontal splitter each time the container paints.
    /// </summary>
    private void SplitContainer1_Paint(object sender, PaintEventArgs e)
    {
      var container = sender as SplitContainer;
      SplitContainerLinePainter.PaintHorizontal( container, e.Graphics );
    }

    /// <summary>
    /// Events are muted while the item is added, so selection changes do not start a search; the
    /// finally block re-enables them even if translation throws. The Contains check skips keys
    /// already present.
    /// </summary>
    private void AddStationForFilter(string stationName)
    {
      try
      {
        _eventController.DisableEvents();

        var tnKey = _translationService.CreateTranslatedKey( stationName );

        if ( !cbStation.Properties.Items.Contains( tnKey ) )
        {
          cbStation.Properties.Items.Add( tnKey );
        }
      }
      finally
      {
        _eventController.EnableEvents();
      }
    }

    /// <summary>
    /// Uses the same muted-add pattern as AddStationForFilter, for the revision combo.
    /// </summary>
    private void AddRevisionForFilter(string revisionName)
    {
      try
      {
        _eventController.DisableEvents();

        var tnKey = _translationService.CreateTranslatedKey( revisionName );

        if ( !cbRevision.Properties.Items.Contains( tnKey ) )
        {
          cbRevision.Properties.Items.Add( tnKey );
        }
      }
      finally
      {
        _eventController.EnableEvents();
      }
    }

    /// <summary>
    /// Fills the filter with levels in hierarchy order, then preselects Info on developer machines
    /// and Error elsewhere. That selection fires cbLogFilter_SelectedIndexChanged, which is how
    /// _loglevelToShow gets its starting value.
    /// </summary>
    private void AddLogFilter()
    {
      var logLevels = LogEntryType.GetLogLevelsSortedByHierarchy();

      cbLogFilter.Properties.Items.BeginUpdate();
      cbLogFilter.Properties.Items.Clear();

      foreach ( var entry in logLevels )
      {
        cbLogFilter.Properties.Items.Add( entry );
      }

      cbLogFilter.Properties.Items.EndUpdate();
      if ( DebugTools.IsDeveloperPC() )
      {
        cbLogFilter.SelectedItem = "Info";
      }
      else
      {
        cbLogFilter.SelectedItem = "Error";
      }
    }

    /// <summary>
    /// Anzeigen wenn von außen aufgerufen.
    /// </summary>
    public void Initialize(
        string barcodeOrDocumentId
        , string stationFilter = null
    )
    {
      // Only presets the inputs: events are muted, so no search starts and the caller has to call
      // Search. A blank station filter selects item 0, the all-stations entry, and a filter
      // matching no Key leaves the current selection unchanged.
      try
      {
        _eventController.DisableEvents();
        txtBarcodeOrDocumentId.Text = barcodeOrDocumentId;

        if ( string.IsNullOrWhiteSpace( stationFilter ) )
        {
          cbStation.SelectedItem = cbStation.Properties.Items[ 0 ];
        }
        else
        {
          foreach ( TranslatedKey station in cbStation.Properties.Items )
          {
            if ( station.Key == stationFilter )
            {
              cbStation.SelectedItem = station;
              break;
            }
          }
        }
      }
      finally
      {
        _eventController.EnableEvents();
      }
    }

    private void btnSearch_Click(object sender, EventArgs e)
    {
      try
      {
        Search( true );
      }
      catch ( Exception ex )
      {
        HandleException( ex );
      }
    }

    /// <summary>
    /// With onlyWithText true, an empty text box does nothing. With false, the empty text reaches
    /// the private overload, which throws OperationCanceledException carrying a translated prompt.
    /// </summary>
    public void Search(bool onlyWithText = true)
    {
      string barcodeOrDocumentId = txtBarcodeOrDocumentId.Text;
      var doSearch = !string.IsNullOrWhiteSpace( barcodeOrDocumentId);

      if (doSearch || !onlyWithText)
        Search( barcodeOrDocumentId, false );
    }

    private void Search(string barcodeOrDocumentId, bool force = false)
    {
      barcodeOrDocumentId = barcodeOrDocumentId.Trim();

      if ( string.IsNullOrWhiteSpace( barcodeOrDocumentId ) )
      {
        throw new OperationCanceledException( _translationService.Translate( TranslationKeys.Barcode_eingegben ) );
      }

      Stopwatch stopwatch = new Stopwatch();
      stopwatch.Start();
      DebugCTTools.WriteLine4Debug( $"Search for '{barcodeOrDocumentId}'" );

      var stationSelected = SelectedStationName;
      var revisionSelected = SelectedRevisionInfo;

      // Skips a repeat of the same text and station within five seconds when the log level and
      // revision are also unchanged. For example, a search for a barcode at 10:00:00 repeated at
      // 10:00:03 returns here, while a repeat at 10:00:06, or one with another log level chosen,
      // reloads.
      if ( !force && _lastSearchText == barcodeOrDocumentId && _lastSearchStation == stationSelected && _lastSearchTimeStamp.AddSeconds( 5 ) > DateTime.Now )
      {
        if ( _currentLogLevel == _loglevelToShow && _currentRevisionInfo == revisionSelected )
        {
          return;
        }
      }

      _lastSearchText = barcodeOrDocumentId;
      _lastSearchStation = stationSelected;
      _lastSearchTimeStamp = DateTime.Now;
      // If a search is already running, this call ends here, although the last-search fields above
      // have already been updated.
      if ( _searchIsRunning )
        return;

      try
      {
        _searchIsRunning = true;
        dgDetails.SuspendLayout();
        dgDetails.ReadOnly = true;

        string message = _translationService.Translate( TranslationKeys.Bitte_warten_Sie_einen_Moment, "Bitte warten Sie einen Moment." );
        // The splash screen shows progress 0, 20 and 70 as the steps advance, and DoEvents lets it
        // repaint while the UI thread is busy.
        LoadingSplashScreen.ShowSplashScreen();
        LoadingSplashScreen.SetStatus( message, 0, true );
        Application.DoEvents();

        // Daten holen
        var logService = Kernel.Instance.Get<ILogService>();
        // The table is filtered in place: rows are deleted when their log level is outside the
        // chosen filter and, when an issue class is set, when their hint value differs.
        var table = logService.GetLogEntriesAsDataTable( barcodeOrDocumentId, stationSelected, revisionSelected );

        FilterByLogLevel( table , _loglevelToShow );
        FilterByDocumentIssueClass( table , _lastSearchDocumentIssueClass );

        // These are recorded only after loading, so the throttle compares against filters that
        // were actually applied.
        _currentLogLevel = _loglevelToShow;
        _currentRevisionInfo = revisionSelected;

        // The export button stays disabled until ShowDetails confirms that a container is loaded.
        btnExportForSupport.Enabled = false;

        // Übersetzungen
        TranslateData( table );

        // Anzeige befüllen
        dgDetails.DataSource = table;
        // Column formatting and header translation need the columns that binding creates, so they
        // come after setting DataSource.
        FormateDateTimeColumn();

        // Übersetzungen
        TranslateColumn( dgDetails, TranslationKeys.ArchivID, _archiveIdColumnName );
        TranslateColumn( dgDetails, TranslationKeys.Schluessel, _barcodeColumnName );
        TranslateColumn( dgDetails, TranslationKeys.Nachricht, _messageColumnName );
        TranslateColumn( dgDetails, TranslationKeys.Hinweis, _documentHintColumnName );
        TranslateColumn( dgDetails, TranslationKeys.Loesung, _solutionColumnName );
        TranslateColumn( dgDetails, TranslationKeys.Datum_Uhrzeit, _dateAndTimeColumnName );
        TranslateColumn( dgDetails, TranslationKeys.Stufe, _logLevelColumnName );
        TranslateColumn( dgDetails, TranslationKeys.Benutzer, "Benutzer" );
        TranslateColumn( dgDetails, TranslationKeys.Station, _workingStepColumnName );

        // The message and solution columns get a fixed width of 500 pixels with wrapping instead
        // of the grid's AllCells auto size, and the hint column gets 60.
        SetColumnSizeLayout( _messageColumnName, 500 );
        SetColumnSizeLayout( _documentHintColumnName, 60 );
        SetColumnSizeLayout( _solutionColumnName, 500 );

        LoadingSplashScreen.SetStatus( message, 20 , false);
        Application.DoEvents();

        // The last row with a non-blank ArchiveId wins. With none, a search text that parses as a
        // GUID is used itself; otherwise _currentid becomes Guid.Empty and archiveId stays empty,
        // so ShowDetails returns false and the panel is cleared.
        string archiveId = string.Empty;
        if ( table != null && table.Rows.Count > 0 )
        {
          // The ArchiveId column is hidden once the table has rows, but RowEnter still reads its
          // value.
          DataGridViewColumn archivColumn = dgDetails.Columns[ _archiveIdColumnName ];
          if ( archivColumn != null )
            archivColumn.Visible = false;
          archiveId = GetArchiveId( table );
        }

        if ( string.IsNullOrWhiteSpace( archiveId ) )
        {
          if ( Guid.TryParse( barcodeOrDocumentId, out _currentid ) )
          {
            archiveId = barcodeOrDocumentId;
          }
          else
          {
            _currentid = Guid.Empty;
          }
        }
        else
        {
          // The parsed id is stored before ShowDetails runs, because ShowDetails compares it
          // against the cached container.
          Guid.TryParse( archiveId, out _currentid );
        }

        LoadingSplashScreen.SetStatus( message, 70, false );
        Application.DoEvents();

        // Anzeige befüllen
        var exportSupportActive = ShowDetails( archiveId );
        btnExportForSupport.Enabled = exportSupportActive;

        // With nothing to show, the cached container is dropped so that export and analysis no
        // longer use the previous document.
        if ( !exportSupportActive )
        {
          _documentContainerFromCurrentWorkflowStep = null;
          documentContainerDetailPanel.ClearData();
        }

        // Selecting the last row moves the current cell, which raises RowEnter and lets that row's
        // archive id drive the detail panel.
        FocusLastRow();
        dgDetails.ResumeLayout();
      }
      finally
      {
        // This runs even when loading throws, so the splash closes and later searches are not
        // blocked by the running flag.
        _searchIsRunning = false;
        LoadingSplashScreen.CloseForm();

        stopwatch.Stop();
        DebugCTTools.WriteLine4Debug( $"Loaded DocumentDetails in {HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration( stopwatch.Elapsed )}" );
      }
    }

    /// <summary>
    /// Switches the column from auto sizing to a fixed, user-resizable width with wrapped text, and
    /// ignores a missing column.
    /// </summary>
    private void SetColumnSizeLayout(string columnName, int columnWidth)
    {
      DataGridViewColumn column = dgDetails.Columns[ columnName ];

      if ( column != null )
      {
        column.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
        column.Width = columnWidth;
        column.Resizable = DataGridViewTriState.True;
        column.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
      }
    }

    /// <summary>
    /// Keeps only rows whose Stufe value is in the set GetLogLevelsByLevel returns for the chosen
    /// level; a null cell counts as empty text. Rows are collected first and deleted in a second
    /// loop, so the Rows collection is not changed while it is enumerated. Errors are logged and
    /// not rethrown, leaving the table filtered as far as it got.
    /// </summary>
    private static void FilterByLogLevel( DataTable table , string loglevelToShow)
    {
      try
      {
        var logLevelsToShow = LogEntryType.GetLogLevelsByLevel( loglevelToShow );
        List<DataRow> rowsToRemove = new List<DataRow>();

        foreach ( DataRow row in table.Rows )
        {
          string loglevel = row[ _logLevelColumnName ]?.ToString() ?? "";
          if (!logLevelsToShow.Contains(loglevel))
          {
            rowsToRemove.Add( row );
          }
        }

        foreach ( var row in rowsToRemove )
        {
          row.Delete();
        }
      }
      catch (Exception ex)
      {
        _log.Error( ex );
      }
    }

    /// <summary>
    /// A null class or "Alle" keeps every row. Otherwise only rows whose Hinweis text equals the
    /// class exactly remain, using the same collect-then-delete pattern as FilterByLogLevel.
    /// </summary>
    private static void FilterByDocumentIssueClass(DataTable table, string documentIssueClass)
    {
      if ( documentIssueClass == null || documentIssueClass.Equals("Alle") )
      {
        return;
      }
      try
      {
        List<DataRow> rowsToRemove = new List<DataRow>();

        foreach ( DataRow row in table.Rows )
        {
          string issueClass = row[ _documentHintColumnName ]?.ToString() ?? "";
          if ( !issueClass.Equals( documentIssueClass ) )
          {
            rowsToRemove.Add( row );
          }
        }

        foreach ( var row in rowsToRemove )
        {
          row.Delete();
        }
      }
      catch ( Exception ex )
      {
        _log.Error( ex );
      }
    }

    /// <summary>
    /// Errors while setting the current cell are only logged, so a failure here does not abort the
    /// search.
    /// </summary>
    private void FocusLastRow()
    {
      try
      {
        var count = dgDetails.Rows.Count;
        if ( count > 0 )
        {
          var lastRow = dgDetails.Rows[ count - 1 ];
          var dataGridCell = lastRow.Cells[ 0 ];
          dgDetails.CurrentCell = dataGridCell;
        }
      }
      catch ( Exception ex )
      {
        _log.Error( ex );
      }
    }

    /// <summary>
    /// Applies a day-first date format with milliseconds to the Datum/Uhrzeit column when the grid
    /// has that column.
    /// </summary>
    private void FormateDateTimeColumn()
    {
      DataGridViewColumn column = dgDetails.Columns[ _dateAndTimeColumnName ];

      if ( column != null )
      {
        var showPreciseTimestamps = DebugCTTools.IsPerformanceCheckActive
                                    || DebugTools.IsCurrentPc( DebugTools.CompanyPc.Valreza );

        if ( showPreciseTimestamps )
        {
          column.DefaultCellStyle.Format = "dd.MM.yyyy HH:mm:ss,fff";
        }
        else
        {
          column.DefaultCellStyle.Format = "dd.MM.yyyy HH:mm:ss,fff";
        }
      }
    }

    /// <summary>
    /// Walks the rows from last to first and returns the first non-blank ArchiveId text, so later
    /// entries win. For example, three rows with ids X, blank and blank return X after two skips,
    /// and a table with no id at all returns null.
    /// </summary>
    private static string GetArchiveId(DataTable table)
    {
      if ( table == null ) throw new ArgumentNullException( nameof( table ) );

      if ( table.Rows.Count > 0 )
      {
        for ( int i = table.Rows.Count - 1 ; i >= 0 ; i-- )
        {
          var row = table.Rows[ i ];
          string id = row[ _archiveIdColumnName ]?.ToString() ?? "";
          if ( !string.IsNullOrWhiteSpace( id ) )
          {
            return id;
          }
        }
      }

      return null;
    }

    /// <summary>
    /// Sets the translated captions and the tooltip on the document label; the form title passes
    /// its current text alongside the key.
    /// </summary>
    private void Translate()
    {
      btnSearch.Text = _translationService.Translate( TranslationKeys.Suchen );
      lblStationFilter.Text = _translationService.Translate( TranslationKeys.Station );
      btnExportForSupport.Text = _translationService.Translate( TranslationKeys.Dokument_fuer_Support_speichern );
      barcodeSearchLabel.Text = _translationService.Translate( TranslationKeys.Dokument );
      var toolTipText = _translationService.Translate( TranslationKeys.Barcodep0OderArchiveIdp1 );
      toolTip1.SetToolTip( barcodeSearchLabel, toolTipText );
      this.Text = _translationService.Translate( TranslationKeys.Details_für_Beleg_anzeigen, this.Text );
    }

    /// <summary>
    /// Replaces each station cell with its translation before binding, so both the grid and the CSV
    /// export built from the same table show translated names.
    /// </summary>
    private void TranslateData(DataTable table)
    {
      foreach ( DataRow row in table.Rows )
      {
        TranslateStation( row );
      }
    }

    /// <summary>
    /// The station text serves as both the key and the second argument to Translate.
    /// </summary>
    private void TranslateStation(DataRow row)
    {
      string station = row[ _workingStepColumnName ]?.ToString() ?? "";
      row[ _workingStepColumnName ] = _translationService.Translate( station , station );
    }

    /// <summary>
    /// Relabels only the header; the column keeps its untranslated name, which the rest of the form
    /// uses for lookups. The column must exist, since its header is set without a null check.
    /// </summary>
    private void TranslateColumn(DataGridView dataGridView, string key, string column)
    {
      DataGridViewColumn tableColumn = dataGridView.Columns[ column ];

      tableColumn.HeaderText = _translationService.Translate( key , column );
    }

    /// <summary>
    /// Returns true when a container for the id is loaded and shown, and callers use this result to
    /// enable the support export. A blank or non-GUID id returns false.
    /// </summary>
    private bool ShowDetails(string archiveIdObj)
    {
      if ( string.IsNullOrWhiteSpace( archiveIdObj ) )
        return false;

      if ( !Guid.TryParse( archiveIdObj, out Guid currentDocumentId ) )
      {
        return false;
      }

      var station = SelectedStationName;
      bool isStationStatistic = station == "Statistik";

      // Reuses the cached container when it belongs to this id and the panel already shows the
      // same source, statistic or workflow, so each RowEnter does not reload it.
      if ( _currentid == currentDocumentId && _documentContainerFromCurrentWorkflowStep != null &&
                   _documentContainerFromCurrentWorkflowStep.Header != null &&
                   _documentContainerFromCurrentWorkflowStep.Header.DocumentId == currentDocumentId )
      {
        if ( documentContainerDetailPanel.ShowDocumentFromStatistic == isStationStatistic )
          return true;
      }

      // This is updated before loading, so a failure below still leaves _currentid on this id.
      _currentid = currentDocumentId;
      // An id that failed last time returns false without another load attempt or message box.
      if ( _lastFailedDocumentId == currentDocumentId )
        return false;

      _documentContainerFromCurrentWorkflowStep = SaveDocument4SupportTool.GetDocumentContainer(currentDocumentId, false);
      // On failure, the error box is shown and the id is remembered. For example, entering two
      // rows with the same unloadable id shows the message only once.
      if ( _documentContainerFromCurrentWorkflowStep == null )
      {
        var message = string.Format( _translationService.Translate( TranslationKeys.Laden_nicht_möglich_Archiv ), Environment.NewLine );
        var caption = _translationService.Translate( TranslationKeys.Achtung );
        MessageBoxAdapter.Show( message , caption, MessageBoxButtons.OK, MessageBoxIcon.Error );

        _lastFailedDocumentId = currentDocumentId;

        return false;
      }
      else
      {
        // For the statistic station, the panel is filled from the recognition document stored for
        // statistics, if one exists; otherwise it is filled from the workflow container. The flag
        // records which source is shown, for the cache check above.
        if ( isStationStatistic )
        {
          var recognitionService = Kernel.Instance.Get<IRecognitionDocumentService>();
          RecognitionDocument recognitionDocument = recognitionService.GetByArchiveId( currentDocumentId.ToString() , CaptureThis.Common.Recognition.RecognitionSource.Statistics );

          if ( recognitionDocument != null )
          {
            documentContainerDetailPanel.Initialize( recognitionDocument );
          }
          documentContainerDetailPanel.ShowDocumentFromStatistic = true;
        }
        else
        {
          documentContainerDetailPanel.Initialize( _documentContainerFromCurrentWorkflowStep );
          documentContainerDetailPanel.ShowDocumentFromStatistic = false;
        }

        // Success clears the failure marker, so an id that failed earlier is tried again later.
        _lastFailedDocumentId = Guid.Empty;

        return true;
      }
    }

    /// <summary>
    /// Returns the untranslated key of the selected station, or an empty string when nothing is
    /// selected.
    /// </summary>
    private string SelectedStationName => ( cbStation.SelectedItem as TranslatedKey )?.Key ?? "";

    /// <summary>
    /// Colours every cell of a row by that row's Stufe value and leaves header cells (index -1)
    /// alone. DBNull and unknown levels get white, and any exception is logged as a warning so
    /// painting continues.
    /// </summary>
    private void dgDetails_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
    {
      try
      {
        if ( e.RowIndex == -1 || e.ColumnIndex == -1 )
          return;

        DataGridViewRow row = dgDetails.Rows[ e.RowIndex ];

        if ( row != null )
        {
          DataGridViewCell cell = row.Cells[ e.ColumnIndex ];

          if ( cell != null )
          {
            DataGridViewCell loggingTypeCell = row.Cells[ _logLevelColumnName ];

            var celltype = loggingTypeCell.Value;
            if ( celltype == DBNull.Value )
            {
              e.CellStyle.BackColor = ColorsForCompletion.White;
            }
            else
            {
              switch ( (string) celltype )
              {
                case "Error":
                  e.CellStyle.BackColor = ColorsForCompletion.Error;
                  break;

                case "Success":
                  e.CellStyle.BackColor = ColorsForCompletion.Success;
                  break;

                case "Warning":
                  e.CellStyle.BackColor = ColorsForCompletion.Warning;
                  break;

                case "Info":
                  e.CellStyle.BackColor = ColorsForCompletion.Info;
                  break;

                case "Debug":
                  e.CellStyle.BackColor = ColorsForCompletion.Debug;
                  break;

                default:
                  e.CellStyle.BackColor = ColorsForCompletion.White;
                  break;
              }
            }
          }
        }
      }
      catch ( Exception ex )
      {
        _log.Warn( ex );
      }
    }

    private void dgDetails_RowEnter(object sender, DataGridViewCellEventArgs e)
    {
      try
      {
        if ( e.RowIndex > -1 )
        {
          DataGridViewRow row = dgDetails.Rows[ e.RowIndex ];
          object archiveIdObj = row.Cells[ _archiveIdColumnName ].Value;

          // When the ArchiveId equals this literal, the row's barcode is used to look up a
          // document, and that document's Id, if one is found, replaces the value passed to
          // ShowDetails.
          if ( archiveIdObj != null && archiveIdObj.ToString().Equals( "00000000-0000-0000-0000-000000000000" ) )
          {
            var barcode = row.Cells[ _barcodeColumnName ].Value?.ToString() ?? "";
            if ( !string.IsNullOrWhiteSpace( barcode ) )
            {
              var documentService = Kernel.Instance.Get<IDocumentService>();
              Document document = documentService.GetByBarcode( barcode );

              if ( document != null )
              {
                archiveIdObj = document.Id;
              }
            }
          }

          // The export button is enabled only when the entered row's document could be shown.
          btnExportForSupport.Enabled = ShowDetails( archiveIdObj?.ToString() ?? "" );
        }
      }
      catch ( Exception ex )
      {
        _log.Warn( ex );
      }
    }

    private void btnExportForSupport_Click(object sender, EventArgs e)
    {
      try
      {
        // Saves the container that ShowDetails loaded last.
        SaveDocument4SupportTool.SaveDocumentForSupport( _documentContainerFromCurrentWorkflowStep , "" );
      }
      catch ( Exception ex )
      {
        HandleException( ex );
      }
    }

    /// <summary>
    /// Pressing Enter in the search box starts a search.
    /// </summary>
    private void txtBarcodeOrDocumentId_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
    {
      if ( e.KeyCode == Keys.Return )
      {
        Search(true);
      }
    }

    /// <summary>
    /// Resolves the exception handler from the container on each call.
    /// </summary>
    private static void HandleException( Exception ex )
    {
      var _exceptionHandler = Kernel.Instance.Get<IExceptionHandler>();
      _exceptionHandler.HandleException(ex);
    }

    /// <summary>
    /// Ignores the event while the combo is being filled programmatically.
    /// </summary>
    private void cbStation_SelectedIndexChanged(object sender, EventArgs e)
    {
      if ( !_eventController.AreEventsEnabled )
        return;

      try
      {
        Search(true);
      }
      catch ( Exception ex )
      {
        HandleException( ex );
      }
    }

    /// <summary>
    /// Default CSV settings are built only for a table with rows, and every DateTime field is then
    /// forced to an ISO-style format with milliseconds. With no rows, null settings are passed to
    /// the export helper.
    /// </summary>
    private void tsmiCSVexport_Click(object sender, EventArgs e)
    {
      try
      {
        var dataTable = dgDetails.DataSource as DataTable;
        AF.Common.CSVImportExport.CSVImportExportSettings settings = null;

        if ( dataTable != null && dataTable.Rows.Count > 0 )
        {
          settings = AF.Common.CSVImportExport.CSVImportExportSettingsFactory.GetDefaultSettingsByDataTable( dataTable );
        }

        if ( settings != null )
        {
          foreach ( var field in settings.FieldSettings.Fields )
          {
            if ( field.FieldType == typeof( DateTime ) )
            {
              var format = "[yyyy-MM-ddTHH:mm:ss.fffZ]";
              if ( field.Format != format )
              {
                DebugCTTools.WriteLine4Debug( $"Update DateTime-CSV format from '{field.Format}' to '{format}'" );
                field.Format = format;
              }
            }
          }
        }

        DataTableToCSVHelper.ExportAsCSVWithFileDialog( dataTable, "Details", settings );
      }
      catch ( Exception ex )
      {
        HandleException( ex );
      }
    }

    /// <summary>
    /// Stores the chosen level before searching, so a later search uses it even when this one does
    /// nothing because the text box is empty.
    /// </summary>
    private void cbLogFilter_SelectedIndexChanged( object sender , EventArgs e )
    {
      _loglevelToShow = cbLogFilter.SelectedItem.ToString();
      try
      {
        Search( true );
      }
      catch ( Exception ex )
      {
        HandleException( ex );
      }
    }

    /// <summary>
    /// Returns the untranslated key of the chosen revision entry, which is passed to the log
    /// service.
    /// </summary>
    private string SelectedRevisionInfo => ( cbRevision.SelectedItem as TranslatedKey )?.Key ?? "";

    private void cbRevision_SelectedIndexChanged( object sender , EventArgs e )
    {
      if ( !_eventController.AreEventsEnabled )
        return;

      try
      {
        Search( true );
      }
      catch ( Exception ex )
      {
        HandleException( ex );
      }
    }

    private void lblRevision_Click( object sender , EventArgs e )
    {

    }

    private void lblLogFilter_Click( object sender , EventArgs e )
    {

    }

    private void lblStationFilter_Click( object sender , EventArgs e )
    {

    }

    /// <summary>
    /// Analyses the log entries for the text box content under station Erkennung, using the page
    /// count of the first file in the loaded container. This needs a container from an earlier
    /// ShowDetails call, any exception goes to HandleException, and a non-blank result is shown in
    /// a box.
    /// </summary>
    private void analyzeButton_Click( object sender , EventArgs e )
    {
      try
      {
        var logService = Kernel.Instance.Get<ILogService>();
        var logentries = logService.GetLogEntriesByArchiveId( txtBarcodeOrDocumentId.Text, "Erkennung");
        var analyzeText = LogEntryAnalyzer.AnalyzeLogEntries( logentries, _documentContainerFromCurrentWorkflowStep.GetFirstDocumentFile().PageCount );

        if (!string.IsNullOrWhiteSpace(analyzeText))
          InfoMessageBox.Show( analyzeText );
      }
      catch ( Exception ex )
      {
        HandleException( ex );
      }
    }

    /// <summary>
    /// Ctrl+F asks for text, prefilled with the previous entry, and selects the matching cell in
    /// the grid. Errors are shown in full in a message box.
    /// </summary>
    private void dgDetails_PreviewKeyDown( object sender , PreviewKeyDownEventArgs e )
    {
      try
      {
        if ( e.Control && e.KeyCode == Keys.F )
        {
          _searchTextForLogging = InputBox.Show( _searchTextForLogging, "Text zur Suche:" );

          if ( !string.IsNullOrWhiteSpace( _searchTextForLogging ) )
          {
            dgDetails.SearchAndSelectCell( _searchTextForLogging );
          }
        }
      }
      catch ( Exception ex )
      {
        MessageBoxAdapter.Show( ex.ToString() );
      }
    }

    /// <summary>
    /// Ctrl+F10 opens the control tree viewer, but only with a debugger attached or on developer
    /// machines.
    /// </summary>
    private void frmValidationDetails_KeyDown( object sender , KeyEventArgs e )
    {
      try
      {
        if ( e.Control && e.KeyCode == Keys.F10 )
        {
          if (
                Debugger.IsAttached
                || DebugTools.IsDeveloperPC()
                || DebugTools.IsValrezaPC()
              )
          {
            ControlTreeForm.ShowControlsDetails( this );
          }
        }
      }
      catch ( Exception ex )
      {
        HandleException( ex );
      }
    }

  }
}
