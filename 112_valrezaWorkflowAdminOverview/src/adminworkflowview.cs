/*
 * Shows one workflow as a chain of station boxes on a designer canvas, next to a paged document
 * grid, using an IObservationManager. InitializeMonitoring stores the manager, arms
 * StartMonitoringAsync and binds commands; invoking that delegate loads the workflow list, whose
 * selection builds the canvas, and starts an eight-second poll that checks the connection and,
 * while the view is visible, reloads statistics and documents. Drawing, refresh and command code
 * share the config and runtime fields; volatile flags keep background loads from overlapping. Menu
 * commands, clicks and drops go through confirmation dialogs to the manager, then refresh.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;
using System.Xml;

using valreza.AF.Common.Logging;
using valreza.Workflow.Admin.ObservationProxy;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Domain;

namespace valreza.Workflow.Admin.Overview
{
    /// <summary>
    /// Interaction logic for AdminWorkflowView
    /// </summary>
    public partial class AdminWorkflowView : UserControl
    {
        /// <summary>
        /// Static logger shared by all instances of the view; the connection-check error handler
        /// also uses it off the UI thread.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(AdminWorkflowView));

        // ReSharper disable once InconsistentNaming
        public System.Action StartMonitoringAsync;

        /// <summary>
        /// Gates the periodic refresh: the poll updates station statistics and documents only while
        /// this is true. The constructor sets it to false, so the host has to switch it on.
        /// </summary>
        public bool VisibleToUser { get; set; }

        #region UI-Control public Properties

        /// <summary>
        /// Connection flag written by the poll and by the refresh paths. The setter logs only when
        /// the value changes, so a run of failures produces one warning until a success flips it
        /// back.
        /// </summary>
        public bool IsConnectedToHost 
        { 
            get 
            { 
                return _isConnected; 
            }
            set
            {
                if (value != _isConnected)
                {
                    _isConnected = value;
                    // Going false logs a warning, going true logs an info entry; nothing else
                    // reacts here, the reconnect handling lives in CreateOnNextAction.
                    if (!_isConnected)
                    {
                        // Verbindung fehlgeschlagen. Fehleranzeige aktivieren
                        if (_log.IsWarnEnabled) _log.WarnFormat("Verbindung zum Host fehlgeschlagen. Weitere Information im Ereignisprotokoll 'Valreza'.");
                    }
                    else
                    {
                        // Verbindung wird wiederhergestellt.
                        if (_log.IsInfoEnabled) _log.InfoFormat("Verbindet mit Host.");
                    }
                }
            }
        }

        /// <summary>
        /// Exposes the same collection instance for the lifetime of the view;
        /// PreInitWorkflowDispaly refills it in place rather than replacing it.
        /// </summary>
        public ObservableCollection<WorkflowShortConfigData> WorkflowShortConfigCollection { get { return _workflowShortConfigCollectionIntern; } }

        #endregion

        #region local Properties

        /// <summary>
        /// Readonly, so anything bound to WorkflowShortConfigCollection never sees a different
        /// instance.
        /// </summary>
        private readonly ObservableCollection<WorkflowShortConfigData> _workflowShortConfigCollectionIntern = new ObservableCollection<WorkflowShortConfigData>();

        #endregion

        #region local Monitoring Properties

        /// <summary>
        /// Set by InitializeMonitoring; every data call in this class goes through it, so no
        /// refresh, drawing or action may run before that call.
        /// </summary>
        private IObservationManager _observationManager;
        
        #endregion

        #region Konstruktor

        /// <summary>
        /// Starts hidden to the user so the poll does no refresh work until the host sets
        /// VisibleToUser.
        /// </summary>
        public AdminWorkflowView()
        {
            VisibleToUser = false;
            InitializeComponent();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Precondition for everything else: stores the manager, prepares StartMonitoringAsync and
        /// adds the command bindings. A null manager is rejected. Each call adds another full set
        /// of CommandBindings, so it is meant to run once per view.
        /// </summary>
        public void InitializeMonitoring(IObservationManager observer)
        {
            if (observer == null) throw new ArgumentNullException("observer");

            _observationManager = observer;

            // Only arms the delegate; no data is loaded until someone invokes
            // StartMonitoringAsync.
            StartMonitoring();
            InitializeCommands();
        }

        /// <summary>
        /// Lifecycle marker: Starting when the delegate is armed, Running inside
        /// StartMonitoringCore, Stopping then Stopped in StopMonitoring.
        /// </summary>
        private MonitoringState state = MonitoringState.Unknown;

        /// <summary>
        /// Marks the state and assigns StartMonitoringAsync; the start work itself happens in
        /// StartMonitoringCore when the delegate is invoked.
        /// </summary>
        public void StartMonitoring()
        {
            state = MonitoringState.Starting;

            StartMonitoringAsync = () => Dispatcher.Invoke(new Action(StartMonitoringCore));
        }

        /// <summary>
        /// Changes only the state field, passing through Stopping to Stopped.
        /// </summary>
        public void StopMonitoring()
        {
            state = MonitoringState.Stopping;
            
            state = MonitoringState.Stopped;
        }

        #endregion

        #region Monitoring - to Refresh and Initialize Data

        /// <summary>
        /// Takes a refresh flag like the other Refresh methods but has an empty body;
        /// StartMonitoringCore and the reconnect path still call it in sequence.
        /// </summary>
        private void RefreshMessageDisplay(bool refresh = true)
        {
        }

        /// <summary>
        /// Lock objects: _busyDoc serialises document list rebuilds between RefreshDocumentDisplay
        /// and RefreshSource, _busySta guards the swap of runtime data in
        /// FuncGetWorkflowRuntimeDataAsync.
        /// </summary>
        private readonly object _busyDoc = new object();
        private readonly object _busyMsg = new object();
        private readonly object _busySta = new object();
        /// <summary>
        /// Synchronous document reload used at start-up, on reconnect and after document actions.
        /// The refresh argument is only logged. It needs runtime statistics and a page descriptor;
        /// without either it returns silently, and any exception is logged instead of thrown.
        /// </summary>
        public void RefreshDocumentDisplay(bool refresh = true)
        {
            _log.DebugFormat("RefreshDocumentDisplay:{0}", refresh);
            try
            {
                // Before a workflow has been drawn the statistic can be missing, so there is no
                // total to page against.
                if (_workflowRuntimeDataIntern.DocumentProcessingRuntimeStatistic == null) 
                    return;
                lock (_busyDoc)
                {
                    // Null here means a background RefreshSource is marked running; this call then
                    // gives way instead of loading a second time.
                    var pgparam = GetDocumentPageInfo();
                    if (pgparam == null)
                        return;
                    // DocumentCount arrives as text; a non-numeric value throws and ends up in the
                    // catch below.
                    var doccount = int.Parse(_workflowRuntimeDataIntern.DocumentProcessingRuntimeStatistic.DocumentCount);
                    var doclist = new List<DocumentViewDataRowSource>();

                    // Counts down from the newest document. Example: 1200 documents, page size
                    // 500: i=1200 fetches 701..1200, then i becomes 700, 700 > 700 fails, so one
                    // page of the newest documents is requested.
                    for (int i = doccount; i > doccount - pgparam.PageSize; i = i - pgparam.PageSize)
                    {
                        // Requests the inclusive range from i - PageSize + 1 to i for the current
                        // workflow; with 300 documents and page size 500 the range is -199..300.
                        var pdocs = _observationManager.GetDocuments(
                            _workflowFullConfigIntern.Id,
                            i - pgparam.PageSize + 1,
                            i);

                        // A null page from the manager is skipped rather than failing the refresh.
                        if (pdocs != null)
                            doclist.AddRange(pdocs);
                    }
                    // Shows total(loaded), e.g. 1200(500) for the trace above when the manager
                    // returns all 500 rows.
                    txbDocCount.Text = string.Format("{0}({1})", doccount, doclist.Count);
                    valrezaWfDocuments.UpdateSource(doclist, true);  
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Drag state for the document grid: armed on mouse down with a selection, cleared on mouse
        /// up or once a drag has run.
        /// </summary>
        private bool _dragIsStatDragging;
        /// <summary>
        /// Window-relative position of the mouse down; compared exactly on mouse up and by distance
        /// on mouse move.
        /// </summary>
        private Point _dragStartPoint;

        /// <summary>
        /// Re-entrancy flags, volatile because they are read on thread-pool threads and written on
        /// dispatcher threads. _isRunningDocumentUpdate makes GetDocumentPageInfo and RefreshSource
        /// back off while a document load is in progress.
        /// </summary>
        private volatile bool _isRunningDocumentUpdate;
        private volatile bool _isRunningMessageUpdate;
        /// <summary>
        /// Set when station runtime data starts arriving and cleared only when that sequence
        /// completes or fails.
        /// </summary>
        private volatile bool _isRunningStationUpdate;

        /// <summary>
        /// Configuration of the workflow selected in the list; replaced by
        /// CreateWorkflowVisualUnits and becomes null when the manager returns nothing.
        /// </summary>
        private WorkflowFullConfigData _workflowFullConfigIntern = new WorkflowFullConfigData();

        /// <summary>
        /// Latest runtime data, totals and per-step statistics included; read by drawing, refresh
        /// and the CanExecute handlers of the tray commands.
        /// </summary>
        private WorkflowRuntimeData _workflowRuntimeDataIntern = new WorkflowRuntimeData();

        /// <summary>
        /// Starts true, so the first failed poll logs a warning, and only a success after a failure
        /// takes the reconnect path in CreateOnNextAction.
        /// </summary>
        private bool _isConnected = true;

        #region WorkflowDataDisplay

        /// <summary>
        /// True updates the statistics of the existing boxes; false rebuilds the canvas from
        /// scratch. Station actions call it with the default, so they only refresh numbers.
        /// </summary>
        public void RefreshWorkflowDisplay(bool refresh = true)
        {
            if (refresh)
                // only if already configured
                RefreshWorkflowDynamicData();
            else
                // initialize there created visual elements
                CreateWorkflowVisualUnits();
        }

        /// <summary>
        /// Rebuilds the canvas for the selected workflow: loads its config, clears the designer,
        /// loads runtime data, adds one box per step from left to right, links neighbours and
        /// finally adds the two info trays. It requires a selected list item, since SelectedValue
        /// is dereferenced.
        /// </summary>
        private void CreateWorkflowVisualUnits()
        {
            _workflowFullConfigIntern = _observationManager.GetWorkflowConfigData(valrezaWfList.SelectedValue.ToString());

            valrezaWfDesigner.Children.Clear();

            // The designer is already cleared at this point, so a null config leaves an empty
            // canvas.
            if (_workflowFullConfigIntern == null)
            {
                // Something went wrong
                return;
            }

            // Builds the skeleton with step keys and stations from the config, then lets the
            // manager fill in live values; every configured step must be present in both runtime
            // dictionaries or the lookups below throw.
            _workflowRuntimeDataIntern = PrepareWorkflowRuntimeData(_workflowFullConfigIntern);
            _workflowRuntimeDataIntern = _observationManager.GetWorkflowRuntimeData(_workflowRuntimeDataIntern);

            // Each box is 210 by 240, and the anchor moves 235 right and 10 down before every box,
            // leaving a 25-pixel gap. Anchors: first box (240, 20), second (475, 30), third (710,
            // 40).
            var wfDispStartPos = new Point(5, 10);
            var wfDispDispSize = new Size(210, 240);
            var wfDispNextPos = wfDispStartPos;

            // Falls back to an empty menu when the resource is missing, so every box gets a
            // ContextMenu; the resource menu instance is shared by all station boxes.
            var stationMenu = new ContextMenu();
            if (Resources.Contains("DisplayWorkstationItemContextMenu"))
            {
                stationMenu = (ContextMenu)Resources["DisplayWorkstationItemContextMenu"];
            }
            // Remembers the previous box so each new one is linked to it; Guid.Empty marks the
            // first box, which gets no incoming line.
            var oldPuid = Guid.Empty;

            foreach (var processingConfigDataByStep in _workflowFullConfigIntern.ProcessingConfigDataByStep)
            {
                // Not hit-test visible, so clicks reach the surrounding DesignerItem, which
                // carries the menu and the drop handler.
                var display = new WorkstationDisplay {IsHitTestVisible = false};
                var currentStep = processingConfigDataByStep.Key;
                display.UpdateSource(
                    _workflowRuntimeDataIntern.ProcessingRuntimeDataByStep[currentStep],
                    _workflowRuntimeDataIntern.DocumentProcessingRuntimeStatisticByStep[currentStep],
                    true);
                wfDispNextPos.Offset(wfDispDispSize.Width + 25, 10);
                var newpuid = AddNewItem(display, wfDispNextPos, wfDispDispSize, stationMenu);
                if (oldPuid != Guid.Empty)
                    AddConnectionLine(oldPuid, newpuid);
                oldPuid = newpuid;
            }
            // Trays are added after the stations; they read their totals from the runtime data
            // loaded above.
            AddInfoControlBadDocs();
            AddInfoControlDeletedDocs();
        }

        /// <summary>
        /// Periodic and post-action path: rebuilds the skeleton, asks the manager for fresh values
        /// and updates the existing boxes in place. A null config returns at once; a null answer is
        /// treated as a lost connection and leaves the canvas untouched.
        /// </summary>
        private void RefreshWorkflowDynamicData()
        {
            if (_workflowFullConfigIntern == null)
            {
                return;
            }
            _workflowRuntimeDataIntern = PrepareWorkflowRuntimeData(_workflowFullConfigIntern);
            _workflowRuntimeDataIntern = _observationManager.GetWorkflowRuntimeData(_workflowRuntimeDataIntern);

            if (_workflowRuntimeDataIntern == null)
            {
                IsConnectedToHost = false;
                return;
            }
            IsConnectedToHost = true;
            UpdateWorkflowUI();
        }

        /// <summary>
        /// Pushes _workflowRuntimeDataIntern into every box on the canvas. Connections and other
        /// children that are not DesignerItems are skipped.
        /// </summary>
        private void UpdateWorkflowUI()
        {
            // for all connected containers!
            // members of designerControl
            foreach (var child in valrezaWfDesigner.Children)
            {
                var item = child as DesignerItem;
                if (item == null)
                {
                    continue;
                }
                // Station boxes know their step only through their DataContext; info trays are
                // recognised by their InfoType.
                var station = item.Content as WorkstationDisplay;
                if (station == null)
                {
                    var info = item.Content as InfoTrayDisplay;
                    if (info == null)
                    {
                        continue;
                    }
                    // Compared lower-case because the trays are created with 'ERR' and 'DEL'; a
                    // tray with any other type is left unchanged.
                    if (info.InfoType.ToLower() == "err")
                        info.RefreshSource(
                            _workflowRuntimeDataIntern.DocumentProcessingRuntimeStatistic.ErrorDocumentCount);
                    else if (info.InfoType.ToLower() == "del")
                        info.RefreshSource(
                            _workflowRuntimeDataIntern.DocumentProcessingRuntimeStatistic.DeletedDocumentCount);
                    continue;
                }
                // The step comes from the first statistic entry; a box without statistics is
                // skipped.
                var stationContext =
                    station.DataContext as
                    ObservableCollection<DocumentProcessingStatistic>;
                if (stationContext == null || stationContext.Count <= 0)
                    continue;
                var currStep = stationContext[0].CurrentStep;
                station.RefreshSource(
                    _workflowRuntimeDataIntern.ProcessingRuntimeDataByStep[currStep],
                    _workflowRuntimeDataIntern.DocumentProcessingRuntimeStatisticByStep[currStep]);
            }
        }

        /// <summary>
        /// Adds the deleted-documents tray, 90 by 100, centred at (800, 300), i.e. top-left (755,
        /// 250), showing DeletedDocumentCount and using its own context menu resource when present.
        /// </summary>
        private void AddInfoControlDeletedDocs()
        {
            var infoDispStartPos = new Point(800, 300);
            var infoDispSize = new Size(90, 100);
            var infoDispNextPos = infoDispStartPos;
            // InfoType 'DEL' is how UpdateWorkflowUI finds this tray again; the number starts at 0
            // until UpdateSource below sets it.
            var display = new InfoTrayDisplay
            {
                InfoType = "DEL",
                txtInfoStaticText = {Text = @"Gelöscht:"},
                txtInfoDynamicText = {Text = @"0"}
            };
            display.UpdateSource(_workflowRuntimeDataIntern.DocumentProcessingRuntimeStatistic.DeletedDocumentCount, true);

            var infoMenu = new ContextMenu();
            if (Resources.Contains("DisplayDeletedDocItemContextMenu"))
            {
                infoMenu = (ContextMenu) Resources["DisplayDeletedDocItemContextMenu"];
            }

            // ReSharper disable once RedundantAssignment
            var newpuid = AddNewItem(display, infoDispNextPos, infoDispSize, infoMenu);
        }

        /// <summary>
        /// Same as the deleted tray but for error documents, centred at (900, 300), i.e. top-left
        /// (855, 250), with InfoType 'ERR' matched in UpdateWorkflowUI.
        /// </summary>
        private void AddInfoControlBadDocs()
        {
            var infoDispStartPos = new Point(900, 300);
            var infoDispSize = new Size(90, 100);
            var infoDispNextPos = infoDispStartPos;
            var display = new InfoTrayDisplay
            {
                InfoType = "ERR",
                txtInfoStaticText = {Text = @"Fehlerhaft:"},
                txtInfoDynamicText = {Text = @"0"}
            };
            display.UpdateSource(_workflowRuntimeDataIntern.DocumentProcessingRuntimeStatistic.ErrorDocumentCount, true);

            var infoMenu = new ContextMenu();
            if (Resources.Contains("DisplayErrorDocItemContextMenu"))
            {
                infoMenu = (ContextMenu) Resources["DisplayErrorDocItemContextMenu"];
            }

            // ReSharper disable once RedundantAssignment
            var newpuid = AddNewItem(display, infoDispNextPos, infoDispSize, infoMenu);
        }

        /// <summary>
        /// Creates a canvas item from a XAML string: it is parsed with XamlReader, wrapped in a
        /// DesignerItem with the station menu, placed like AddNewItem and brought to the top.
        /// Returns the item's ID, or Guid.Empty when the parse yields null; malformed XAML throws
        /// from XamlReader.Load.
        /// </summary>
        private Guid AddNewDesignerItem(string xamlAsString, Point relativePosition, Size desiredSize)
        {
            DesignerItem item = null;
            var obj = XamlReader.Load(XmlReader.Create(new StringReader(xamlAsString)));
            var menu = new ContextMenu();
            if (Resources.Contains("DisplayWorkstationItemContextMenu"))
            {
                menu = (ContextMenu) Resources["DisplayWorkstationItemContextMenu"];
            }

            if (obj != null)
            {
                item = new DesignerItem {Content = obj, ContextMenu = menu};
                var relPos = relativePosition;
                if (desiredSize != Size.Empty)
                {
                    item.Width = desiredSize.Width;
                    item.Height = desiredSize.Height;
                    Canvas.SetLeft(item, Math.Max(0, relPos.X - item.Width / 2));
                    Canvas.SetTop(item, Math.Max(0, relPos.Y - item.Height / 2));
                }
                else
                {
                    Canvas.SetLeft(item, Math.Max(0, relPos.X));
                    Canvas.SetTop(item, Math.Max(0, relPos.Y));
                }

                Panel.SetZIndex(item, valrezaWfDesigner.Children.Count);

                valrezaWfDesigner.Children.Add(item);
                valrezaWfDesigner.SetConnectorDecoratorTemplate(item);

                //update selection
                item.Focus();
            }
            return item == null ? Guid.Empty : item.ID;
        }

        /// <summary>
        /// Wraps given content in a DesignerItem, places it, adds it on top of the canvas, attaches
        /// connectors and the drop handler, and returns its ID for AddConnectionLine. Null content
        /// adds nothing and returns Guid.Empty.
        /// </summary>
        private Guid AddNewItem(object content, Point relativePosition, Size desiredSize, ContextMenu menu)
        {
            DesignerItem item = null;
            if (content != null)
            {
                item = new DesignerItem {Content = content, IsHitTestVisible = true, ContextMenu = menu};
                var relPos = relativePosition;
                // With an explicit size the point is the item's centre, clamped at 0; Size.Empty
                // means the point is the top-left corner. Example: point (240, 20), size 210 by
                // 240 gives left 135 and top max(0, -100) = 0.
                if (desiredSize != Size.Empty)
                {
                    item.Width = desiredSize.Width;
                    item.Height = desiredSize.Height;
                    Canvas.SetLeft(item, Math.Max(0, relPos.X - item.Width/2));
                    Canvas.SetTop(item, Math.Max(0, relPos.Y - item.Height/2));
                }
                else
                {
                    Canvas.SetLeft(item, Math.Max(0, relPos.X));
                    Canvas.SetTop(item, Math.Max(0, relPos.Y));
                }
                // Z-index equals the current child count, so each new item lies above everything
                // added before it.
                Panel.SetZIndex(item, valrezaWfDesigner.Children.Count);

                valrezaWfDesigner.Children.Add(item);
                // Runs after the Add, so connectors are set up on an item already on the canvas;
                // AddConnectionLine later asks the designer for them by item ID.
                valrezaWfDesigner.SetConnectorDecoratorTemplate(item);

                // for drag-drop actions
                item.Drop += StationDisplay_Drop;

                //update selection
                item.Focus();
            }
            return item == null ? Guid.Empty : item.ID;
        }

        // Read Configuration
        private WorkflowRuntimeData PrepareWorkflowRuntimeData(WorkflowFullConfigData wfconfig)
        {

            // Builds a runtime skeleton from a config: the workflow Id plus, per step key, one
            // WorkstationRuntimeData per configured station in config order. A null config yields
            // an empty object; a null step map yields an empty dictionary. Live values are left
            // for the manager to fill.
            var workflow = new WorkflowRuntimeData();
            if (wfconfig == null)
                return workflow;

            workflow.Id = wfconfig.Id;

            // step - list(workstation)
            var wsData = new Dictionary<int, List<WorkstationRuntimeData>>();

            if (wfconfig.ProcessingConfigDataByStep != null)
            {
                foreach (var wdicentry in wfconfig.ProcessingConfigDataByStep)
                {
                    var wsdata = new List<WorkstationRuntimeData>();

                    // Each station goes through PrepareWorkstationRuntimeData, so a null entry in
                    // a step's list throws ArgumentNullException out of this method.
                    foreach (var stationConfigData in wdicentry.Value)
                    {
                        var wsRuntime = PrepareWorkstationRuntimeData(stationConfigData);
                        wsdata.Add(wsRuntime);
                    }
                    // Dictionary.Add throws on a repeated key, so each step key may appear only
                    // once in the config.
                    wsData.Add(wdicentry.Key, wsdata);
                }
            }
            workflow.ProcessingRuntimeDataByStep = wsData;

            return workflow;
        }
        /// <summary>
        /// Copies identity fields only: Id, Name, StationType as Type, ServiceName as AppProcess
        /// and Computer as AppComputerName; no live state is set here.
        /// </summary>
        private WorkstationRuntimeData PrepareWorkstationRuntimeData(WorkstationConfigData workstationConfigData)
        {
            if (workstationConfigData == null) throw new ArgumentNullException("workstationConfigData");

            var workstationRuntimeData = new WorkstationRuntimeData
            {
                Id = workstationConfigData.Id,
                Name = workstationConfigData.Name,
                Type = workstationConfigData.StationType,
                AppProcess = workstationConfigData.ServiceName,
                AppComputerName = workstationConfigData.Computer,
            };

            return workstationRuntimeData;
        }
        /// <summary>
        /// Loads the workflow list from the manager. Null marks the host unreachable. An empty list
        /// leaves the list control without a source. A non-empty list refills the shared collection
        /// and selects the first entry, which raises SelectionChanged and so builds the canvas.
        /// </summary>
        private void PreInitWorkflowDispaly()
        {
            var wflist = _observationManager.GetWorkflows();
            if (wflist == null)
            {
                IsConnectedToHost = false;
            }
            else
            {
                IsConnectedToHost = true;
                valrezaWfList.ItemsSource = null;
                if (wflist.Count > 0)
                {
                    _workflowShortConfigCollectionIntern.Clear();
                    foreach (var wfc in wflist)
                        _workflowShortConfigCollectionIntern.Add(wfc);
                    valrezaWfList.ItemsSource = WorkflowShortConfigCollection;
                    valrezaWfList.SelectedIndex = 0;
                }
            }
        }
        #endregion

        /// <summary>
        /// Draws a line from the right connector of the source item to the left connector of the
        /// sink item, placed above all existing children. In this class both IDs come from
        /// AddNewItem.
        /// </summary>
        public void AddConnectionLine(Guid sourceID, Guid sinkID)
        {
            Connector sourceConnector = valrezaWfDesigner.GetConnector(sourceID, "Right");
            Connector sinkConnector = valrezaWfDesigner.GetConnector(sinkID, "Left");
            var connection = new Connection(sourceConnector, sinkConnector);
            Panel.SetZIndex(connection, valrezaWfDesigner.Children.Count);
            valrezaWfDesigner.Children.Add(connection);
        }

        /// <summary>
        /// Rebuilds the canvas for the newly selected workflow and sets the list tooltip to that
        /// workflow's description, looked up by name in the shared collection; with no added item
        /// the tooltip becomes empty.
        /// </summary>
        private void valrezaWfList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (valrezaWfList.SelectedItem == null)
                return;
            // The rebuild is skipped only when both arguments are the same list instance.
            if (!ReferenceEquals(e.AddedItems, e.RemovedItems))
            {
                CreateWorkflowVisualUnits();
            }
            var newTipValue = "";
            if (e.AddedItems != null && e.AddedItems.Count > 0)
            {
                // First() takes the first entry with that name, so duplicate names share the first
                // one's description, and it throws if none matches.
                var wf = e.AddedItems[0] as WorkflowShortConfigData;
                if (wf != null)
                    newTipValue = _workflowShortConfigCollectionIntern.Where(x => x.Name == wf.Name)
                        .Select(x => x.Description).First();
            }
            valrezaWfList.ToolTip = newTipValue;
        }

        /// <summary>
        /// Completes a click that mouse down suppressed: if the drag was armed and the pointer has
        /// not moved at all, the grid row under the pointer becomes the only selection. The drag
        /// flag is always cleared.
        /// </summary>
        private void DocDisplay_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Point danchorPoint = e.GetPosition(null);

            if (_dragIsStatDragging && _dragStartPoint == danchorPoint)
            {
                var result = VisualTreeHelper.HitTest(this, danchorPoint);
                // Walks up from the hit visual to its DataGridRow; a click outside a row changes
                // nothing.
                var selectedRow = UIFindHelpers.TryFindParent<DataGridRow>(result.VisualHit);
                if (selectedRow != null)
                {
                    // Locks on the grid object, the same monitor SelectAll and ClearSelection use,
                    // so clear and add happen as one step relative to them.
                    lock (valrezaWfDocuments.DocumentListControl)
                    {
                        valrezaWfDocuments.DocumentListControl.SelectedItems.Clear();
                        valrezaWfDocuments.DocumentListControl.SelectedItems.Add(selectedRow.DataContext);
                    }
                }
            }
            _dragIsStatDragging = false;
        }

        /// <summary>
        /// Arms a drag when documents are selected and no Shift or Ctrl is held; modifier clicks go
        /// to the grid unchanged so multi-selection keeps working.
        /// </summary>
        private void DocDisplay_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if ((Keyboard.Modifiers & ModifierKeys.Shift) > 0 || (Keyboard.Modifiers & ModifierKeys.Control) > 0)
                return;

            var selectedDocs = valrezaWfDocuments.GetSelectedDocuments();

            if (selectedDocs != null && selectedDocs.Count > 0)
            {
                // Window-relative coordinates, matching the points MouseMove and MouseLeftButtonUp
                // compare against.
                _dragStartPoint = e.GetPosition(null);
                _dragIsStatDragging = true;
                // Abbruch der SelectedItem-Reihenfolge, da Mouse down zurück geworden wird bei Drag and Drop
                if (selectedDocs.Count > 1)
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Starts the drag once the button is still down and the pointer has moved beyond the
        /// system minimum in either axis. Example: with a minimum of 4 pixels, a 3-pixel move does
        /// nothing and a 5-pixel move starts it.
        /// </summary>
        private void DocDisplay_MouseMove(object sender, MouseEventArgs e)
        {
            // Get the current mouse position
            if (_dragIsStatDragging)
            {
                Point mousePos = e.GetPosition(null);
                Vector diff = _dragStartPoint - mousePos;

                if (e.LeftButton == MouseButtonState.Pressed &&
                    (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
                     Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance))
                {
                    // The payload is only marker text; the drop handler checks for non-empty text
                    // and then reads the documents from the grid selection, not from the payload.
                    var data = new DataObject();
                    data.SetData(DataFormats.Text, "Drag");

                    var selectedDocs = valrezaWfDocuments.GetSelectedDocuments();
                    if (selectedDocs != null && selectedDocs.Count > 0)
                    {
                        var dragSource = (DependencyObject) valrezaWfDocuments.DocumentListControl;
                        // DoDragDrop blocks until the drop finishes, so the flag is cleared only
                        // after StationDisplay_Drop has run or the drag was cancelled.
                        DragDrop.DoDragDrop(dragSource, data, DragDropEffects.Move);
                        _dragIsStatDragging = false;
                    }
                }
            }
        }

        /// <summary>
        /// Handles clicks on the workflow area in two ways. A click inside a ListViewItem holding a
        /// WorkstationRuntimeData toggles that station if its type is 'a', then clears the designer
        /// selection. Any other click turns the designer selection into a document filter.
        /// </summary>
        private void WfDisplay_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var result = VisualTreeHelper.HitTest(this, e.GetPosition(this));
            ListViewItem listViewItem = null;
            if (result != null)
            {
                listViewItem = UIFindHelpers.TryFindParent<ListViewItem>(result.VisualHit);
            }
            if (listViewItem != null)
            {
                var workstation = listViewItem.Content as WorkstationRuntimeData;
                if (workstation != null)
                {
                    // Only stations of type 'a', compared case-insensitively, are started or
                    // stopped: a running one gets stop, any other gets start, each after a
                    // confirmation dialog.
                    if (workstation.Type.ToLower() == "a")
                    {

                        var workstationName = workstation.Name;
                        if (!string.IsNullOrEmpty(workstationName))
                        {
                            if (workstation.Running)
                            {
                                actionStationStop(workstationName);
                            }
                            else
                            {
                                actionStationStart(workstationName);
                            }


                        }
                    }
                    // Runs for every station row, toggled or not, so the designer selection is
                    // cleared after any row click.
                    valrezaWfDesigner.SelectionService.ClearSelection();
                    Focus();
                }
                // Marked handled only for station-row clicks; other clicks keep routing.
                e.Handled = true;
            }
            else
            {
                //=> only DESIGNER selection
                var cselection = valrezaWfDesigner.SelectionService.CurrentSelection;
                // Filters the document grid to the step of the first selected item when it is a
                // station box; a selected tray leaves the filter unchanged.
                if (cselection != null && cselection.Count > 0)
                {
                    var item = cselection[0] as DesignerItem;
                    if (item != null)
                    {
                        var station = item.Content as WorkstationDisplay;
                        if (station != null)
                        {
                            var stationContext =
                                station.DataContext as
                                ObservableCollection<DocumentProcessingStatistic>;

                            if (stationContext != null && stationContext.Count > 0)
                            {
                                var processingStatistic = stationContext[0];
                                valrezaWfDocuments.ApplyMultiFilter(processingStatistic.CurrentStep);
                            }
                        }
                    } 
                }
                else
                {
                    // With nothing selected the filter is called with -1 instead of a step number.
                    valrezaWfDocuments.ApplyMultiFilter(-1);
                }
            }
        }

        /// <summary>
        /// Drop target of every canvas item: finds the DesignerItem under the drop point and, for a
        /// station box, asks to move the selected documents to that box's step. The event is always
        /// marked handled, even when nothing is moved.
        /// </summary>
        private void StationDisplay_Drop(object sender, DragEventArgs e)
        {
            string droppedData = Convert.ToString(e.Data.GetData(DataFormats.Text));

            e.Handled = true;
            if (!string.IsNullOrEmpty(droppedData))
            {
                // The item is looked up by position instead of from sender; a drop on a tray finds
                // no station and does nothing.
                var item = UIFindHelpers.TryFindFromPoint<DesignerItem>(this, e.GetPosition(this));
                if (item != null)
                {
                    var station = item.Content as WorkstationDisplay;
                    if (station != null)
                    {
                        var stationContext =
                            station.DataContext as
                            ObservableCollection<DocumentProcessingStatistic>;

                        if (stationContext != null && stationContext.Count > 0)
                        {
                            var processingStatistic = stationContext[0];
                            var newStep = processingStatistic.CurrentStep;
                            actionChangeStep(newStep);
                        }
                    }
                }

            }
        }
        #endregion

        #region commands

        /// <summary>
        /// Static routed commands shared by all instances; each instance binds its own handlers in
        /// InitializeCommands.
        /// </summary>
        public static RoutedCommand SelectAll = new RoutedCommand();
        public static RoutedCommand ClearSelection = new RoutedCommand();
        public static RoutedCommand InvalidateSelected = new RoutedCommand();
        public static RoutedCommand SuspendSelected = new RoutedCommand();
        public static RoutedCommand RecoverSelected = new RoutedCommand();
        public static RoutedCommand DeleteSelected = new RoutedCommand();

        public static RoutedCommand StationRefreshDispaly = new RoutedCommand();
        public static RoutedCommand StationStopAll = new RoutedCommand();
        public static RoutedCommand StationStartAll = new RoutedCommand();

        public static RoutedCommand RecoverAllBadDocs = new RoutedCommand();
        public static RoutedCommand DeleteAllBadDocsPermanently = new RoutedCommand();

        public static RoutedCommand RecoverAllDeletedDocs = new RoutedCommand();
        public static RoutedCommand DeleteAllDeletedDocsPermanently = new RoutedCommand();


        /// <summary>
        /// Binds each command to its Executed and CanExecute handler on this control, so they act
        /// only when routed through this view. Called after the manager is set, because the
        /// handlers use it.
        /// </summary>
        private void InitializeCommands()
        {
            CommandBindings.Add(new CommandBinding(SelectAll, SelectAll_Executed, SelectAll_Enabled));
            CommandBindings.Add(new CommandBinding(ClearSelection, ClearSelection_Executed, ClearSelection_Enabled));
            CommandBindings.Add(new CommandBinding(InvalidateSelected, InvalidateSelected_Executed, InvalidateSelected_Enabled));
            CommandBindings.Add(new CommandBinding(SuspendSelected, SuspendSelected_Executed, SuspendSelected_Enabled));
            CommandBindings.Add(new CommandBinding(RecoverSelected, RecoverSelected_Executed, RecoverSelected_Enabled));
            CommandBindings.Add(new CommandBinding(DeleteSelected, DeleteSelected_Executed, DeleteSelected_Enabled));

            CommandBindings.Add(new CommandBinding(StationRefreshDispaly, StationRefreshDispaly_Executed, StationRefreshDispaly_Enabled));
            CommandBindings.Add(new CommandBinding(StationStopAll, StationStopAll_Executed, StationStopAll_Enabled));
            CommandBindings.Add(new CommandBinding(StationStartAll, StationStartAll_Executed, StationStartAll_Enabled));

            CommandBindings.Add(new CommandBinding(RecoverAllBadDocs, RecoverAllBadDocs_Executed, RecoverAllBadDocs_Enabled));
            CommandBindings.Add(new CommandBinding(DeleteAllBadDocsPermanently, DeleteAllBadDocsPermanently_Executed, DeleteAllBadDocsPermanently_Enabled));

            CommandBindings.Add(new CommandBinding(RecoverAllDeletedDocs, RecoverAllDeletedDocs_Executed, RecoverAllDeletedDocs_Enabled));
            CommandBindings.Add(new CommandBinding(DeleteAllDeletedDocsPermanently, DeleteAllDeletedDocsPermanently_Executed, DeleteAllDeletedDocsPermanently_Enabled));
        }

        #region command of StationDesignerItem
        /// <summary>
        /// Refreshes the statistics of all boxes, not only the clicked one.
        /// </summary>
        private void StationRefreshDispaly_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            RefreshWorkflowDisplay();
        }

        /// <summary>
        /// Enabled only when the command comes from a DesignerItem hosting a station box; trays and
        /// the empty canvas disable it. The same test guards StationStopAll and StationStartAll.
        /// </summary>
        private void StationRefreshDispaly_Enabled(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            if (e.OriginalSource != null)
            {
                var oitem = e.OriginalSource as DesignerItem;
                if (oitem != null)
                {
                    var oStation = oitem.Content as WorkstationDisplay;
                    if (oStation != null)
                    {
                        e.CanExecute = true;
                    }
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Collects the distinct names of running type-'a' stations in the clicked box and stops
        /// them after one confirmation; the dialog appears even when the list is empty.
        /// </summary>
        private void StationStopAll_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.OriginalSource != null)
            {
                var oitem = e.OriginalSource as DesignerItem;
                if (oitem != null)
                {
                    var oStation = oitem.Content as WorkstationDisplay;
                    if (oStation != null)
                    {
                        var stations = new List<string>();
                        // Iterates the box's own station list rather than
                        // _workflowRuntimeDataIntern, so it reflects the data last pushed into
                        // this box.
                        foreach (var wsitem in oStation._wsRuntimeDataIntern)
                        {
                            if (wsitem.Running && wsitem.Type.ToLower() == "a")
                            {
                                if (!stations.Contains(wsitem.Name))
                                    stations.Add(wsitem.Name);
                            }
                        }
                        actionStationStop(stations.ToArray());
                    }
                }
            }
        }
        private void StationStopAll_Enabled(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            if (e.OriginalSource != null)
            {
                var oitem = e.OriginalSource as DesignerItem;
                if (oitem != null)
                {
                    var oStation = oitem.Content as WorkstationDisplay;
                    if (oStation != null)
                    {
                        e.CanExecute = true;
                    }
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Mirror of StationStopAll for stations that are not running; the start call sits outside
        /// the station check, so a non-station item reaches the dialog with an empty list.
        /// </summary>
        private void StationStartAll_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.OriginalSource != null)
            {
                var oitem = e.OriginalSource as DesignerItem;
                if (oitem != null)
                {
                    var stations = new List<string>();
                    var oStation = oitem.Content as WorkstationDisplay;
                    if (oStation != null)
                    {
                        foreach (var wsitem in oStation._wsRuntimeDataIntern)
                        {
                            if (!wsitem.Running && wsitem.Type.ToLower() == "a")
                            {
                                if (!stations.Contains(wsitem.Name))
                                    stations.Add(wsitem.Name);
                            }
                        }
                    }
                    actionStationStart(stations.ToArray());
                }
            }
        }
        private void StationStartAll_Enabled(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            if (e.OriginalSource != null)
            {
                var oitem = e.OriginalSource as DesignerItem;
                if (oitem != null)
                {
                    var oStation = oitem.Content as WorkstationDisplay;
                    if (oStation != null)
                    {
                        e.CanExecute = true;
                    }
                }
            }
            e.Handled = true;
        }

        #endregion
        #region commands of selected documents

        /// <summary>
        /// Locks on the grid object like the other selection changes in this class.
        /// </summary>
        private void SelectAll_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            lock (valrezaWfDocuments.DocumentListControl)
            {
                valrezaWfDocuments.DocumentListControl.SelectAll();
            }
        }

        /// <summary>
        /// The document commands enable on grid content: SelectAll needs at least one row, the
        /// others at least one selected row.
        /// </summary>
        private void SelectAll_Enabled(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = valrezaWfDocuments.DocumentListControl.Items.Count > 0;
            e.Handled = true;
        }

        private void ClearSelection_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            lock (valrezaWfDocuments.DocumentListControl)
            {
                valrezaWfDocuments.DocumentListControl.SelectedItems.Clear();
            }
        }

        private void ClearSelection_Enabled(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = valrezaWfDocuments.DocumentListControl.SelectedItems.Count > 0;
            e.Handled = true;
        }

        /// <summary>
        /// Each status command passes its DocumentStatus value as a numeric string, via format 'D',
        /// into the same confirmation and update path.
        /// </summary>
        private void InvalidateSelected_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            actionChangeStatus(DocumentStatus.Error.ToString("D"));
        }

        private void InvalidateSelected_Enabled(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = valrezaWfDocuments.DocumentListControl.SelectedItems.Count > 0;
            e.Handled = true;
        }
        private void SuspendSelected_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            actionChangeStatus(DocumentStatus.ManualInput.ToString("D"));
        }

        private void SuspendSelected_Enabled(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = valrezaWfDocuments.DocumentListControl.SelectedItems.Count > 0;
            e.Handled = true;
        }

        private void RecoverSelected_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            actionChangeStatus(DocumentStatus.Ready.ToString("D"));
        }

        private void RecoverSelected_Enabled(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = valrezaWfDocuments.DocumentListControl.SelectedItems.Count > 0;
            e.Handled = true;
        }

        private void DeleteSelected_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            actionDelete();
        }

        private void DeleteSelected_Enabled(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = valrezaWfDocuments.DocumentListControl.SelectedItems.Count > 0;
            e.Handled = true;
        }
        #endregion

        #region commands of info about documents error count

        /// <summary>
        /// Compares the error count as text against "0", not as a number; the same test guards the
        /// permanent delete below.
        /// </summary>
        private void RecoverAllBadDocs_Enabled(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _workflowRuntimeDataIntern.DocumentProcessingRuntimeStatistic.ErrorDocumentCount != @"0";
            e.Handled = true;
        }

        private void RecoverAllBadDocs_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            actionRecoverErrorDocs();
        }

        private void DeleteAllBadDocsPermanently_Enabled(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _workflowRuntimeDataIntern.DocumentProcessingRuntimeStatistic.ErrorDocumentCount != @"0";
            e.Handled = true;
        }

        private void DeleteAllBadDocsPermanently_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            actionDeleteErrorDocsPermanently();
        }

        #endregion
        #region commands of info deleted documents

        /// <summary>
        /// Enabled while the deleted count text differs from "0"; shared by the permanent-delete
        /// command below.
        /// </summary>
        private void RecoverAllDeletedDocs_Enabled(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _workflowRuntimeDataIntern.DocumentProcessingRuntimeStatistic.DeletedDocumentCount != @"0";
            e.Handled = true;
        }

        private void RecoverAllDeletedDocs_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            actionRecoverDeletedDocs();
        }

        private void DeleteAllDeletedDocsPermanently_Enabled(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _workflowRuntimeDataIntern.DocumentProcessingRuntimeStatistic.DeletedDocumentCount != @"0";
            e.Handled = true;
        }

        private void DeleteAllDeletedDocsPermanently_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            actionDeleteDeletedDocsPermanently();
        }
        #endregion

        #endregion

        #region actions

        /// <summary>
        /// Deletes the grid's selected documents after a Yes (the default button is No). A failure
        /// shows the manager's StringValue; the document list is reloaded either way, but not the
        /// station statistics.
        /// </summary>
        private void actionDelete()
        {
            var selectedDocs = valrezaWfDocuments.GetSelectedDocuments();
            if (selectedDocs == null || selectedDocs.Count <= 0)
                return;

            if (MessageBoxResult.Yes == MessageBox.Show("Wollen Sie die ausgewählten Dokumente tatsächlich löschen?",
                    "Dokumente werden gelöscht!",
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question,
                    MessageBoxResult.No,
                    MessageBoxOptions.None))
            {
                var dataResult = _observationManager.DocumentActionDelete(selectedDocs);
                if (!dataResult.BoolValue)
                {
                    MessageBox.Show(@"Fehler beim Löschen: " + dataResult.StringValue);
                }
                RefreshDocumentDisplay();
            }
        }

        /// <summary>
        /// Permanently removes the error documents of the workflow selected in the list, after
        /// confirmation; without a selected workflow it stops after the dialog. Reloads documents
        /// and then station statistics, so the tray counts update at once.
        /// </summary>
        private void actionDeleteErrorDocsPermanently()
        {
            if (MessageBoxResult.Yes != MessageBox.Show("Wollen Sie die fehlerhaften Dokumente unwiderruflich löschen?",
                    "Dokumente werden gelöscht!",
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question,
                    MessageBoxResult.No,
                    MessageBoxOptions.None)) return;

            var wfc = valrezaWfList.SelectedItem as WorkflowShortConfigData;
            if (wfc == null)
            {
                return;
            }
            var dataResult = _observationManager.DocumentActionDeleteErrorDocs(wfc.Id);
            if (!dataResult.BoolValue)
            {
                MessageBox.Show(@"Fehler beim Löschen: " + dataResult.StringValue);
            }
            RefreshDocumentDisplay();
            RefreshWorkflowDynamicData();
        }

        /// <summary>
        /// Same flow as the error-document purge, for documents counted as deleted in the selected
        /// workflow.
        /// </summary>
        private void actionDeleteDeletedDocsPermanently()
        {
            if (MessageBoxResult.Yes != MessageBox.Show("Wollen Sie die Dokumente jetzt unwiderruflich löschen?",
                "Dokumente werden gelöscht!",
                MessageBoxButton.YesNo,
                MessageBoxImage.Question,
                MessageBoxResult.No,
                MessageBoxOptions.None)) return;

            var wfc = valrezaWfList.SelectedItem as WorkflowShortConfigData;
            if (wfc == null)
            {
                return;
            }
            var dataResult = _observationManager.DocumentActionDeleteDeletedDocs(wfc.Id);
            if (!dataResult.BoolValue)
            {
                MessageBox.Show(@"Fehler beim Löschen: " + dataResult.StringValue);
            }
            RefreshDocumentDisplay();
            RefreshWorkflowDynamicData();
        }

        /// <summary>
        /// Recovers error documents after confirmation; only the document list is reloaded
        /// afterwards, not the station statistics.
        /// </summary>
        private void actionRecoverErrorDocs()
        {
            if (MessageBoxResult.Yes != MessageBox.Show("Wollen Sie alle fehlerhaften Dokumente wiederherstellen?",
                "Dokumente werden weiter bearbeitet!",
                MessageBoxButton.YesNo,
                MessageBoxImage.Question,
                MessageBoxResult.No,
                MessageBoxOptions.None)) return;
            var dataResult = _observationManager.DocumentActionRecoverErrorDocs("");
            if (!dataResult.BoolValue)
            {
                MessageBox.Show(@"Fehler beim Wiederherstellen: " + dataResult.StringValue);
            }

            RefreshDocumentDisplay();
        }

        /// <summary>
        /// Recovers deleted documents after confirmation and reloads both the documents and the
        /// station statistics.
        /// </summary>
        private void actionRecoverDeletedDocs()
        {
            if (MessageBoxResult.Yes != MessageBox.Show("Wollen Sie die gelöschte Dokumente jetzt wiederherstellen?",
                "Dokumente werden weiter bearbeitet!",
                MessageBoxButton.YesNo,
                MessageBoxImage.Question,
                MessageBoxResult.No,
                MessageBoxOptions.None)) return;
            var dataResult = _observationManager.DocumentActionRecoverDeletedDocs("");
            if (!dataResult.BoolValue)
            {
                MessageBox.Show(@"Fehler beim Wiederherstellen: " + dataResult.StringValue);
            }
            RefreshDocumentDisplay();
            RefreshWorkflowDynamicData();
        }

        /// <summary>
        /// Sets the selected documents to the given numeric status string after confirmation, then
        /// reloads documents and statistics. With no selection no dialog is shown.
        /// </summary>
        private void actionChangeStatus(string status)
        {
            var selectedDocs = valrezaWfDocuments.GetSelectedDocuments();

            if (selectedDocs == null || selectedDocs.Count <= 0)
                return;

            if (MessageBoxResult.Yes == MessageBox.Show("Wollen Sie den Status der ausgewählten Dokumente tatsächlich ändern?",
                "Status wird geändert!",
                MessageBoxButton.YesNo,
                MessageBoxImage.Question,
                MessageBoxResult.No,
                MessageBoxOptions.None))
            {
                var dataResult = _observationManager.DocumentActionChangeStatus(selectedDocs, status);
                if (!dataResult.BoolValue)
                {
                    MessageBox.Show(@"Fehler beim Statusänderung: " + dataResult.StringValue);
                }

                RefreshDocumentDisplay();
                RefreshWorkflowDynamicData();
            }

        }

        /// <summary>
        /// Moves the selected documents to the given step after confirmation; called from a drop on
        /// a station box. Step 2 is excluded before anything is asked, so a drop on that box does
        /// nothing.
        /// </summary>
        private void actionChangeStep(int step)
        {
            if (step == 2)
                return;
            var selectedDocs = valrezaWfDocuments.GetSelectedDocuments();

            if (selectedDocs == null || selectedDocs.Count <= 0)
                return;

            if (MessageBoxResult.Yes == MessageBox.Show("Wollen Sie die ausgewählten Dokumente tatsächlich verschieben?",
                "Dokumente werden verschoben!",
                MessageBoxButton.YesNo,
                MessageBoxImage.Question,
                MessageBoxResult.No,
                MessageBoxOptions.None))
            {
                var dataResult = _observationManager.DocumentActionChangeProcessingStep(selectedDocs, step);
                if (!dataResult.BoolValue)
                {
                    MessageBox.Show(@"Fehler bei der Dokumentverschiebung: " + dataResult.StringValue);
                }
                RefreshDocumentDisplay();
            }
        }

        #region StationRuntimes Actions
        /// <summary>
        /// Stops one station by name: the config is searched step by step and the command goes to
        /// the first entry with that name, after which the method returns.
        /// </summary>
        private void actionStationStop(string station)
        {
            if (MessageBoxResult.Yes !=
                MessageBox.Show("Wollen Sie die Station tatsächlich stoppen?",
                    "Station wird beendet!",
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question,
                    MessageBoxResult.No,
                    MessageBoxOptions.None)) return;
            foreach (var processingConfigData in _workflowFullConfigIntern.ProcessingConfigDataByStep)
            {
                foreach (var wsconfig in processingConfigData.Value)
                {
                    if (wsconfig.Name != station) continue;
                    var dataResult = _observationManager.StationSendCommand(wsconfig, "stop");
                    if (!dataResult.BoolValue)
                    {
                        MessageBox.Show(@"Fehler beim Beenden der Station: " + dataResult.StringValue);
                    }
                    return;
                }

            }
            RefreshWorkflowDisplay();
        }

        /// <summary>
        /// Sends stop to every configured entry whose name is in the array, across all steps,
        /// showing one error box per failed entry, then refreshes the statistics.
        /// </summary>
        private void actionStationStop(string[] stations)
        {
            if (MessageBoxResult.Yes !=
                MessageBox.Show("Wollen Sie die Station tatsächlich stoppen?",
                    "Station wird beendet!",
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question,
                    MessageBoxResult.No,
                    MessageBoxOptions.None)) return;
            foreach (var processingConfigData in _workflowFullConfigIntern.ProcessingConfigDataByStep)
            {
                foreach (var wsconfig in processingConfigData.Value)
                {
                    // A name configured under several steps receives one command per entry.
                    if (!stations.Contains(wsconfig.Name)) continue;
                    var dataResult = _observationManager.StationSendCommand(wsconfig, "stop");
                    if (!dataResult.BoolValue)
                    {
                        MessageBox.Show(@"Fehler beim Beenden der Station: " + dataResult.StringValue);
                    }
                }

            }
            RefreshWorkflowDisplay();
        }

        /// <summary>
        /// Unlike the single-name stop, the loop does not return after a match, so every configured
        /// entry with that name gets start before the statistics refresh.
        /// </summary>
        private void actionStationStart(string station)
        {
            if (MessageBoxResult.Yes !=
                MessageBox.Show("Wollen Sie die Station tatsächlich starten?",
                    "Station wird gestartet!",
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question,
                    MessageBoxResult.No,
                    MessageBoxOptions.None)) return;
            foreach (var processingConfigData in _workflowFullConfigIntern.ProcessingConfigDataByStep)
            {
                foreach (var wsconfig in processingConfigData.Value)
                {
                    if (wsconfig.Name != station) continue;
                    var dataResult = _observationManager.StationSendCommand(wsconfig, "start");
                    if (!dataResult.BoolValue)
                    {
                        MessageBox.Show(@"Fehler beim Starten der Station: " + dataResult.StringValue);
                    }
                }

            }
            RefreshWorkflowDisplay();
        }

        /// <summary>
        /// Start counterpart of the array stop: one confirmation, one command per matching entry,
        /// one refresh.
        /// </summary>
        private void actionStationStart(string[] stations)
        {
            if (MessageBoxResult.Yes !=
                MessageBox.Show("Wollen Sie die Station tatsächlich starten?",
                    "Station wird gestartet!",
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question,
                    MessageBoxResult.No,
                    MessageBoxOptions.None)) return;
            foreach (var processingConfigData in _workflowFullConfigIntern.ProcessingConfigDataByStep)
            {
                foreach (var wsconfig in processingConfigData.Value)
                {
                    if (!stations.Contains(wsconfig.Name)) continue;
                    var dataResult = _observationManager.StationSendCommand(wsconfig, "start");
                    if (!dataResult.BoolValue)
                    {
                        MessageBox.Show(@"Fehler beim Starten der Station: " + dataResult.StringValue);
                    }
                }

            }
            RefreshWorkflowDisplay();
        }


        #endregion
        #endregion

        #region Nextformatted

        /// <summary>
        /// Runs on the UI thread via StartMonitoringAsync. Loads the workflow list, does the first
        /// document load, then subscribes the eight-second poll. An exception before the
        /// subscription is logged as fatal and leaves the view without polling.
        /// </summary>
        private void StartMonitoringCore()
        {
            state = MonitoringState.Running;

            try
            {
                PreInitWorkflowDispaly();
                // Order matters: RefreshDocumentDisplay returns early unless runtime statistics
                // exist, and they are loaded when PreInitWorkflowDispaly selects a workflow.
                RefreshMessageDisplay(false);
                RefreshDocumentDisplay(false);

                // Emits 0, 1, 2, ... every eight seconds; each tick becomes one connection check
                // in CreateUiUpdater.
                var oneCallPer8Seconds = Observable.Interval(TimeSpan.FromSeconds(8));

                var uiUpdater = CreateUiUpdater(oneCallPer8Seconds);

                // isInit false is captured in the handler and passed to the refresh methods on
                // reconnect.
                var observerOnNext = CreateOnNextAction(false);
                var observerOnError = CreateOnErrorAction();
                var observerOnCompleted = CreateOnCompletedAction();

                // SubscribeOn moves the subscription work to the thread pool;
                // ObserveOn(Dispatcher) delivers each connection result on the UI thread, which
                // the handler needs because it touches controls.
                uiUpdater.SubscribeOn(Scheduler.ThreadPool).ObserveOn(Dispatcher)
                    .Subscribe(observerOnNext, observerOnError, observerOnCompleted);
            }
            catch (Exception ex)
            {
                _log.Fatal(ex);
            }
        }

        /// <summary>
        /// Error handler for the poll: it only logs, and after an error the sequence has ended, so
        /// no further ticks arrive.
        /// </summary>
        private static Action<Exception> CreateOnErrorAction()
        {
            Action<Exception> result = ex => { _log.Error(ex); };
            return result;
        }

        /// <summary>
        /// Logs and shows a message box when the poll sequence completes.
        /// </summary>
        private static Action CreateOnCompletedAction()
        {
            Action result = () =>
            {
                _log.Debug("Bearbeitung beendet");
                MessageBox.Show("Timer stopped");
            };

            return result;
        }
        /// <summary>
        /// Handler for each connection result. A true after a known disconnection reloads the
        /// workflow list and documents and returns early. Otherwise it stores the result and, while
        /// connected and visible, starts the async station refresh and the background document
        /// reload. The group box header then shows the current date and time.
        /// </summary>
        private Action<bool> CreateOnNextAction(bool isInit)
        {
            return newStatusForConnected =>
            {
                try
                {
                    _log.Debug("CreateOnNextAction");
                    // _isConnected is false only after an earlier failure, so this branch is the
                    // reconnect path, never the first tick.
                    if (!IsConnectedToHost && newStatusForConnected)
                    {
                        // UI is not aware of a valid host-connection. Start initializing up
                        if (!VisibleToUser)
                            _log.DebugFormat("Sollte ggf. nicht ausgeführt werden !?");
                        IsConnectedToHost = true;
                        PreInitWorkflowDispaly();

                        RefreshMessageDisplay(isInit);
                        RefreshDocumentDisplay(isInit);

                        return;
                    }
                    // A false result only sets the flag and the header; the canvas keeps its last
                    // values.
                    IsConnectedToHost = newStatusForConnected;
                    if (IsConnectedToHost && VisibleToUser)
                    {
                        FuncGetWorkflowRuntimeDataAsync();
                        RefreshSource();
                    }
                    boxAdminView.Header = @"Workflow Arbeitsschritte " + DateTime.Now.ToLongDateString() + @" " +
                                          DateTime.Now.ToShortTimeString();
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    // Rethrown after logging, so the exception leaves the observer instead of
                    // being swallowed.
                    throw;
                }
            };
        }

        /// <summary>
        /// Turns each tick into one bool: the manager's async connection check is called, any error
        /// becomes false, and First() blocks the interval thread until that single answer arrives.
        /// Errors are logged only while the view still believes it is connected, so an outage is
        /// not logged on every tick.
        /// </summary>
        private IObservable<bool> CreateUiUpdater(IObservable<long> oneCallPer8Seconds)
        {
            // Outer Select == Interval.Select
            return oneCallPer8Seconds.Select(_ => _observationManager.FuncIsConnectedAsync()()
                                                      .Catch((Exception ex) =>
                                                      {
                                                          _log.Debug("CreateUiUpdater");
                                                          if (IsConnectedToHost)
                                                          {
                                                              var exm = ex.Message;
                                                              if (ex.InnerException != null)
                                                                  exm = exm + " (" + ex.InnerException.Message + ")";
                                                              _log.Error(ex);
                                                          }
                                                          return Observable.Return(false);
                                                      })
                                                      .First());
        }

        /// <summary>
        /// Background document reload for the poll. Returns when a load is marked running;
        /// otherwise computes the page descriptor on the thread pool, marks the load running,
        /// builds the list on the grid's dispatcher under _busyDoc and clears the flag in every
        /// outcome.
        /// </summary>
        private void RefreshSource()
        {
            if (_isRunningDocumentUpdate) return;

            // GetDocumentPageInfo runs on a pool thread here, which is why it reads the load limit
            // through the grid's dispatcher.
            Observable.Start(
                () => GetDocumentPageInfo())
                .SkipWhile(_ => _isRunningDocumentUpdate)
                .Do(_ => 
                {
                    _isRunningDocumentUpdate = true;
                })
                .ObserveOn(valrezaWfDocuments.Dispatcher)
                .Subscribe(
                    (pgparam) =>
                    {
                        // Exceptions while building or showing the list are swallowed here; the
                        // finally still clears the flag so the next tick can try again.
                        try
                        {
                            _log.Debug("RefreshSource");
                            lock (_busyDoc)
                            {
                                List<DocumentViewDataRowSource> doclist = CreateDocList(pgparam);
                                Action action = () => SetDocumentCountTextBox(doclist);
                                // Invoke on the text box's dispatcher writes total(loaded)
                                // synchronously before the grid receives the list.
                                txbDocCount.Dispatcher.Invoke(action);
                                txbDocCount.InvalidateVisual();
                                valrezaWfDocuments.UpdateSource(doclist, true);
                            }
                        }
                        catch (Exception)
                        {
                        }
                        finally
                        {
                            _isRunningDocumentUpdate = false;
                        }
                    },
                    ex => 
                    {
                        _isRunningDocumentUpdate = false;
                    }, 
                    () => 
                    {
                        _isRunningDocumentUpdate = false;
                    });
        }
        
        /// <summary>
        /// Asks the manager for fresh runtime data based on a skeleton of the current config and
        /// applies each result on the designer's dispatcher: replaces _workflowRuntimeDataIntern
        /// under _busySta and pushes it into the boxes. The running flag is set on the first result
        /// and cleared only on completion or error.
        /// </summary>
        private void FuncGetWorkflowRuntimeDataAsync()
        {
            _observationManager.FuncGetWorkflowRuntimeDataAsync()(PrepareWorkflowRuntimeData(_workflowFullConfigIntern))
                .ObserveOn(valrezaWfDesigner.Dispatcher)
                .SkipWhile(_ => _isRunningStationUpdate)
                .Do(_ => 
                {
                    _isRunningStationUpdate = true;
                })
                .Subscribe(
                workflowRuntimeData =>
                {
                    lock (_busySta)
                    {
                        _workflowRuntimeDataIntern = workflowRuntimeData;

                        UpdateWorkflowUI();
                    }
                },
                ex =>
                {
                    _isRunningStationUpdate = false;
                },
                () =>
                {
                    _isRunningStationUpdate = false;
                });
        }

        /// <summary>
        /// Builds the document list for RefreshSource from the total count and the page descriptor.
        /// maxdoc is the total minus DocNum, clamped at 0, and DocNum 0 is replaced by the total,
        /// giving maxdoc 0. Example: 1200 documents, DocNum 500 gives maxdoc 700; DocNum 2000 gives
        /// -800, clamped to 0. Paging is left to DocumentDataSourceEnumerable; null pages are
        /// skipped.
        /// </summary>
        private List<DocumentViewDataRowSource> CreateDocList(DocumentPageInfo pgparam)
        {
            var all = int.Parse(_workflowRuntimeDataIntern.DocumentProcessingRuntimeStatistic.DocumentCount);
            int first = pgparam.DocNum;
            if (first == 0)
            {
                first = all;
            }
            var maxdoc = all - first;
            if (maxdoc < 0) maxdoc = 0;
            _log.DebugFormat("Count: {0} All:{1} pgsize:{2}", maxdoc, all, pgparam.PageSize);
            var docs = new List<DocumentViewDataRowSource>();
            var datacol = DocumentDataSourceEnumerable.EnumerateWorkflowDocuments(all, maxdoc, pgparam.PageSize,
                _workflowFullConfigIntern.Id, _observationManager);

            foreach (var pdocs in datacol)
            {
                if (pdocs != null)
                    docs.AddRange(pdocs);
            }
            return docs;
        }

        /// <summary>
        /// Writes total(loaded) into the count box and returns the same text, e.g. 1200(500) for
        /// 1200 documents with 500 loaded. It has to run on the text box's thread, hence the Invoke
        /// in RefreshSource.
        /// </summary>
        private string SetDocumentCountTextBox(List<DocumentViewDataRowSource> doclist)
        {
            return txbDocCount.Text = string.Format("{0}({1})",
                _workflowRuntimeDataIntern.DocumentProcessingRuntimeStatistic.DocumentCount, doclist.Count);
        }

        /// <summary>
        /// Returns the page size and load limit for a document reload, or null while one is already
        /// running. Both start at 500; a numeric DocLoadLimit text replaces the limit, and a
        /// non-zero limit below 500 also becomes the page size. Examples: "200" gives 200/200,
        /// "2000" gives 500/2000, "0" gives 500/0. Unparsable text is logged and the defaults stay.
        /// </summary>
        private DocumentPageInfo GetDocumentPageInfo()
        {
            _log.DebugFormat("GetDocumentPageInfo");
            if (_isRunningDocumentUpdate)
            {
                _log.WarnFormat("GetDocumentPageInfo() läuft bereits");
                return null;
            }
            int pageSize = 500;
            var docnum = pageSize;
            try
            {
                // Reads the limit through the grid's dispatcher because this method also runs on
                // pool threads; DocLoadLimit is invoked as a delegate and its result is taken as
                // text.
                var txt = valrezaWfDocuments.Dispatcher.Invoke(
                    System.Windows.Threading.DispatcherPriority.Normal,
                    valrezaWfDocuments.DocLoadLimit) as string;
                if (!string.IsNullOrEmpty(txt))
                    docnum = Int32.Parse(txt);
            }
            catch (Exception e)
            {
                _log.Warn(e);
            }

            if (docnum != 0 && docnum < pageSize)
                pageSize = docnum;
            return new DocumentPageInfo {PageSize = pageSize, DocNum = docnum};

        }

        #endregion

        /// <summary>
        /// Lifecycle values stored in the state field by StartMonitoring, StartMonitoringCore and
        /// StopMonitoring.
        /// </summary>
        private enum MonitoringState
        {
            Unknown,
            Starting,
            Running,
            Stopping,
            Stopped
        }
    }
}
