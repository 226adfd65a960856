/*
 * Shows the workstations of one workflow as paged rows and keeps each row's document counts and
 * the deleted-documents count current. The constructor applies layout and translations. Initialize
 * must then be called with a user and profile: it loads the workflow configuration, flattens every
 * step's station configurations into the list switcher, and records their processing steps. The
 * switcher creates StationControl rows in pElements and raises PanelControlAdded, where each row
 * is initialized and wired for clicks. A 3-second timer starts a background worker that marshals
 * RefreshStationData back to the UI thread, which queries the observation manager and pushes
 * statistics into each row. The trash buttons change or delete documents across all recorded
 * steps, then refresh at once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.AF.Presentation.Forms;
using valreza.Completion.DocumentMonitor.Forms;
using valreza.CaptureThis.Common.DocumentMonitor;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Recognition;
using valreza.Translation.Service;
using valreza.Translation;
using valreza.Workflow.Admin.ObservationProxy;
using valreza.Workflow.Core.Domain;

using Ninject;
using DevExpress.XtraEditors;

namespace valreza.Completion.DocumentMonitor.Controls
{
    /// <summary>
    /// Eine <see cref="ControlBase"/>-Klasse, welche die <see cref="AdminMonitorControl"/> des Erfassungsserver-Dokumentenmonitors darstellt.
    /// </summary>
	public class AdminMonitorControl : ControlBase
    {
        private object _workflowFullConfigIntern;
        /// <summary>
        /// Die <see cref="WorkflowFullConfigData"/>-Instanz, welche die Konfiguration des Workflows enthält.
        /// </summary>
		private valreza.Workflow.Core.Domain.WorkflowFullConfigData _workflowConfigData;
        /// <summary>
        /// Die übergebene <see cref="Profile"/>-Instanz.
        /// </summary>
		Profile _profile;
        /// <summary>
        /// Die IDs der ProcessingSteps
        /// </summary>
		List<int> _processingSteps;
        /// <summary>
        /// Die <see cref="User"/>-Instanz des angemeldeten Benutzers.
        /// </summary>
		User _user;

		private System.Windows.Forms.Panel headlinePanel;
        private System.Windows.Forms.Panel pElements;
        /// <summary>
        /// Pages the station list. Initialize points its ListPanel at pElements.Controls, so the
        /// rows it creates land in pElements, where refresh, the count labels and RemoveEvents look
        /// for them.
        /// </summary>
        private ListSwitcherControl listSwitcherControl1;
        private System.Windows.Forms.Panel trashPanel;
        private System.Windows.Forms.Panel trashIconPanel;
        /// <summary>
        /// Placeholder row placed by the designer; Initialize clears pElements, so it never
        /// receives runtime data.
        /// </summary>
        private StationControl stationControl1;
        private SimpleButton btnActivate;
        private SimpleButton btnDeleteAll;
        /// <summary>
        /// Shows the DeletedDocumentCount string from the latest successful refresh. It is also a
        /// click target for the trash view, and the constructor recolors it from the layout.
        /// </summary>
        private System.Windows.Forms.Label lblDeletedDocuments;
        private System.Windows.Forms.Panel footerSeparatorPanel;
        private System.Windows.Forms.Label trashLabel;
        /// <summary>
        /// The designer does not start this timer; only StartLoading does, and SuspendLoading stops
        /// it.
        /// </summary>
        private System.Windows.Forms.Timer refreshTimer;
        /// <summary>
        /// The three header labels double as click targets that total the matching per-row counts.
        /// </summary>
        private System.Windows.Forms.Label lblErrorDocuments;
        private System.Windows.Forms.Label lblStoppedDocuments;
        private System.Windows.Forms.Label lblActiveDocuments;
        private System.Windows.Forms.Label lblStationname;
        private System.Windows.Forms.Panel headlineSeparatorPanel;

        /// <summary>
        /// Übersetzt die Beschriftungen der Steuerelemente.
        /// </summary>
        private void Translate()
        {
            // Designer controls are translated in place, while the trash caption is assigned from
            // the string the translation call returns.
            TranslationService.Translate(listSwitcherControl1);
            TranslationService.Translate(btnActivate);
            TranslationService.Translate(btnDeleteAll);

            TranslationService.Translate(lblErrorDocuments);
            TranslationService.Translate(lblStoppedDocuments);
            TranslationService.Translate(lblActiveDocuments);
            TranslationService.Translate(lblStationname);

            trashLabel.Text = TranslationService.Translate(TranslationKeys.Papierkorb, TranslationKeys.Papierkorb);
        }

        /// <summary>
        /// Liefert eine BackgroundWorker-Instanz, welche die Ansicht der StationControl-Elemente immer auf aktuelle Infos wie Dokumentenanzahl etc. bringt.
        /// </summary>
        private System.ComponentModel.BackgroundWorker _backgroundWorker = null;
        /// <summary>
        /// Das Objekt, welches fungiert, um dafür zu sorgen, dass während des Schreibzugriffs kein anderer Thread denselben
        /// Zugriff auf diesen Block erledigen kann.
        /// </summary>
        private volatile object _lock = new object();
        /// <summary>
        /// Eine IContainer-Instanz, welche die zugrundeliegenden Container enthält.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="AdminMonitorControl"/>-Klasse.
        /// </summary>
        public AdminMonitorControl()
        {
            // Must run first, because the following lines touch trashIconPanel and
            // lblDeletedDocuments, which are created here.
            InitializeComponent();
            // Skipped in the designer and under Visual Studio, so the layout container lookup and
            // translation run only in the real application.
            if (!this.DesignMode && !DebugTools.IsVisualStudio)
            {
                LayoutContainer lc = LayoutContainer.CurrentLayoutContainer;
                // A layout-supplied trash icon wins; otherwise the bundled resource is used, which
                // is the same image the designer already assigned.
                if (lc.TrashIcon != null)
                {
                    this.trashIconPanel.BackgroundImage = lc.TrashIcon;
                }
                else
                {
                    this.trashIconPanel.BackgroundImage = Properties.Resources.ico_del_color;
                }
                this.trashIconPanel.Cursor = Cursors.Hand;


                // Replaces the designer's fixed red with the layout's color.
                lblDeletedDocuments.ForeColor = lc.Training_Red;
                
                Translate();
            }
        }
        /// <summary>
        /// Initialisiert das Fenster.
        /// </summary>
        /// <param name="user">Die <see cref="User"/>-Instanz des angemeldeten Benutzers.</param>
        /// <param name="profile">Die zu verwendende <see cref="Profile"/>-Instanz.</param>
        public void Initialize(User user, Profile profile)
        {
            // Both are required: _user goes to every row and to the permission checks, and
            // _profile goes to the document monitor.
            if (user == null)
                throw new ArgumentNullException("user");
            if (profile == null)
                throw new ArgumentNullException("profile");

            try
            {
                // While the state is not Successful, timer ticks only log and the worker skips
                // refreshing, so a repeated Initialize does not refresh half-built rows.
                InitializationState = CaptureThis.Common.InitializationState.Initializing;
                _profile = profile;
                _user = user;

                // The configuration is requested with the fixed argument "1"; a null result is
                // handled below.
                _workflowConfigData = Recognition.WorkflowSession.Instance.WorkflowMonitor.GetWorkflowConfigData("1");

                // Removes the designer placeholder row and any rows from an earlier Initialize
                // before the switcher builds new ones.
                pElements.Controls.Clear();

                listSwitcherControl1.ListPanel = pElements.Controls;
                // Tells the switcher to create a StationControl for each item; every creation
                // raises PanelControlAdded.
                listSwitcherControl1.TypeOfPanelToCreate = typeof(StationControl);

                // With no configuration, a translated message label is left in pElements and
                // OperationCanceledException is thrown. The catch below marks the state Failed and
                // rethrows, so the caller sees the error while the label stays visible.
                if (this._workflowConfigData == null)
                {
                    string msg = TranslationService.Translate(TranslationKeys.Kein_Workflow_oder_Dienst);

                    Label lbl1 = new Label();

                    lbl1.Text = msg;
                    lbl1.AutoSize = true;
                    lbl1.Dock = DockStyle.Top;

                    pElements.Controls.Add(lbl1);
                    throw new System.OperationCanceledException(msg);
                }

                // Flattens every step's station list into one list in enumeration order and skips
                // null lists. For each station, _processingSteps gets the station's own
                // ProcessingStep, so a step shared by two stations appears twice. Example: {10:[A
                // with step 10, B with step 10], 20:null} gives items [A, B] and steps [10, 10].
                // The steps list is the filter for the trash actions.
                List<object> lstConfig = new List<object>();

                _processingSteps = new List<int>();
                foreach (var kvp in this._workflowConfigData.ProcessingConfigDataByStep)
                {
                    if (kvp.Value != null)
                    {
                        foreach (var item in kvp.Value)
                        {
                            this._processingSteps.Add(item.ProcessingStep);
                            lstConfig.Add(item);
                        }
                    }
                }

                // Ten rows per page overrides the designer's 5. Page size and items are set before
                // the switcher's Initialize, and page 1 is selected afterwards.
                listSwitcherControl1.ViewingCountPerGroup = 10;
                listSwitcherControl1.Items = lstConfig;
                listSwitcherControl1.Initialize();
                listSwitcherControl1.CurrentPage = 1;


                // A fresh worker is created on each Initialize; its DoWork only marshals the
                // refresh onto the UI thread.
                _backgroundWorker = new BackgroundWorker();
                _backgroundWorker.DoWork += backgroundWorker_DoWork;

                // 3000 ms, the same value the designer sets.
                refreshTimer.Interval = 3000;

                // The timer starts before the state becomes Successful. Ticks seen before the
                // state changes only log.
                StartLoading();

                InitializationState = CaptureThis.Common.InitializationState.Successful;
            }
            catch (Exception)
            {
                // Any failure, including a missing configuration, sets Failed so later ticks log
                // instead of refreshing; the exception is then rethrown unchanged.
                InitializationState = CaptureThis.Common.InitializationState.Failed;
                throw;
            }
        }
        /// <summary>
        /// Versucht, die Stationen zu aktualisieren, so dass z. B. die Dokumentenanzahl eine aktuelle Anzahl enthält.
        /// </summary>
        /// <param name="sender">Das Objekt, das diesen Handler aufruft.</param>
        /// <param name="e">Enthält alle DoWork-spezifischen Daten.</param>
        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {

            // Runs on a worker thread, but RefreshStationData reads and writes controls, so it is
            // marshalled with Invoke. Invoke blocks until the UI thread finishes, so IsBusy stays
            // true for the whole refresh and the tick skips overlapping runs.
            try
            {
                // Invoke needs a window handle, hence the IsHandleCreated check. The state check
                // repeats the tick's check, because the state can change before the worker runs.
                if (this.IsHandleCreated && this.InitializationState == CaptureThis.Common.InitializationState.Successful)
                {
                    base.Invoke(new Action(() =>
                    {
                        // The inner catch logs refresh errors on the UI thread. The outer catch
                        // logs failures of Invoke itself, such as the handle being destroyed
                        // during the call.
                        try
                        {
                            this.RefreshStationData();
                        }
                        catch (Exception ex)
                        {
                            _log.Error(ex);
                        }
                    }));
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }
        /// <summary>
        /// Öffnet den Dokumentenmonitor für die angeklickte Station.
        /// </summary>
        /// <param name="sender">Das <see cref="StationControl"/>, das den Aufruf veranlasste.</param>
        /// <param name="e">Ein <see cref="EventArgs"/>-Objekt mit Informationen. Wird nicht verwendet.</param>
        private void c_Click(object sender, EventArgs e)
        {
            try
            {
		        // Always false here, so the station view is opened with showAllDocs off.
		        bool showAllDocsIntern = false;

                // The monitor comes from GetOrCreate and is reinitialized for the clicked station
                // on every click.
                frmStandardDocumentMonitor documentMonitor = frmStandardDocumentMonitor.GetOrCreate();
                // If the sender is not a StationControl, sc is null and the monitor is shown
                // without being initialized.
                StationControl sc = (StationControl)(sender as StationControl);
                if (sc != null)
                {
                    documentMonitor.Text = sc.ConfigData.Name;
                    StationInitializationContainer sec = new StationInitializationContainer();
                    // The station id handed to the monitor is the row's ProcessingStep.
                    sec.StationId = sc.ConfigData.ProcessingStep;
                    // The session is resolved from the Ninject kernel to supply the selected
                    // client ids and numbers.
                    valreza.CaptureThis.Common.ILearningToolSession lts = IoC_Kernel.Kernel.Instance.Get<valreza.CaptureThis.Common.ILearningToolSession>();
                    var selectedClientIds = lts.SelectedClientIds;
                    // The filter argument is null here, unlike the trash view, which passes a
                    // Deleted-state filter.
                    documentMonitor.Initialize(_profile, sec, _user, selectedClientIds, showAllDocsIntern, true, null, lts.SelectedClientNumbers);
                }
                documentMonitor.Show();
                documentMonitor.BringToFront();
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Versucht, Informationen zu den Stationen (Anzahl der im Monitor befindlichen Dokumente) zu aktualisieren.
        /// </summary>
        private void RefreshStationData()
        {
            // Serializes refreshes with RemoveEvents. Every caller reaches this on the UI thread,
            // and a Monitor lock is re-entrant for the same thread.
            lock (_lock)
            {
                // A new request is built from the configuration on every refresh; with a null
                // configuration it carries no step data.
                WorkflowRuntimeData workflowRuntimeData = PrepareWorkflowRuntimeData(_workflowConfigData);

                Workflow.Admin.IObservationManager observationManager = WorkflowSession.Instance.WorkflowMonitor;
                Workflow.Admin.ObservationProxy.WorkflowRuntimeData wfRuntimeData = observationManager.GetWorkflowRuntimeData(workflowRuntimeData);

                // A null answer updates nothing, so the rows and the deleted count keep their
                // previous values.
                if (wfRuntimeData != null)
                {
                    // Children that are not StationControl, such as the no-workflow label, are
                    // skipped. Rows without configuration or without statistics for their step
                    // also keep their previous display.
                    foreach (var containerControl in pElements.Controls)
                    {
                        try
                        {
                            StationControl stationControl = containerControl as StationControl;
                            if (stationControl == null)
                                continue;

                            valreza.Workflow.Core.Domain.WorkstationConfigData wsConfigData = stationControl.ConfigData;
                            if (wsConfigData == null)
                                continue;

                            valreza.Workflow.Admin.ObservationProxy.DocumentProcessingStatistic docProcStat;

                            // Statistics are looked up by the row's ProcessingStep, so two
                            // stations with the same step show the same numbers.
                            if (!wfRuntimeData.DocumentProcessingRuntimeStatisticByStep.TryGetValue(
                                wsConfigData.ProcessingStep, out docProcStat))
                                continue;

                            // Removing before adding keeps exactly one subscription per row even
                            // though this runs on every tick. Removing a handler that is not
                            // attached does nothing, and the new delegates compare equal by target
                            // and method.
                            stationControl.DataChanged -= new EventHandler(stationControl_DataChanged);
                            stationControl.DataChanged += new EventHandler(stationControl_DataChanged);

                            stationControl.LoadRuntimeData(docProcStat);
                        }
                        catch (Exception e)
                        {
                            // A per-row catch so one failing row does not stop the others or the
                            // deleted-count update.
                            _log.Error(e);
                        }
                    }

                    // The count arrives as a string and is shown as is.
                    this.lblDeletedDocuments.Text = wfRuntimeData.DocumentProcessingRuntimeStatistic.DeletedDocumentCount;
                }
            }
        }

        /// <summary>
        /// Führt die Aktualisierung der StationControl-Daten aus.
        /// </summary>
        /// <param name="sender">Das Objekt (z. B. <see cref="StationControl"/>), welches das Event auslöst.</param>
        /// <param name="e">Ein <see cref="EventArgs"/>-Objekt mit Informationen. Wird nicht verwendet.</param>
        private void stationControl_DataChanged(object sender, EventArgs e)
        {
            try
            {
                // Re-queries the whole workflow and updates every row, not only the sender.
                RefreshStationData();
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Liefert zu einer <see cref="WorkflowFullConfigData"/>-Instanz die äquivalente <see cref="Workflow.Admin.ObservationProxy.WorkflowRuntimeData"/>-Instanz,
        /// die notwendig ist, um die Anzahl (z. B.) an Dokumenten pro Station zu erhalten.
        /// </summary>
        /// <param name="wfconfig">Die <see cref="WorkflowFullConfigData"/>-Instanz, zu welcher ein äquivalentes <see cref="Workflow.Admin.ObservationProxy.WorkflowRuntimeData"/>-Objekt benötigt wird.</param>
        /// <returns>Die <see cref="Workflow.Admin.ObservationProxy.WorkflowRuntimeData"/>-Instanz, welche die Laufzeitkonfiguration des Monitors abbildet.</returns>
        private Workflow.Admin.ObservationProxy.WorkflowRuntimeData PrepareWorkflowRuntimeData(valreza.Workflow.Core.Domain.WorkflowFullConfigData wfconfig)
        {
            // Mirrors the configuration: it copies the Id and, for each step key, builds a list
            // with one runtime entry per station config. A null step list becomes an empty list,
            // so every configured key appears in the request. Example: {10:[A], 20:null} gives
            // {10:[A'], 20:[]}.
            valreza.Workflow.Admin.ObservationProxy.WorkflowRuntimeData council = new valreza.Workflow.Admin.ObservationProxy.WorkflowRuntimeData();

            // For a null configuration the request is returned with nothing set beyond
            // construction.
            if (wfconfig == null)
                return council;

            council.Id = wfconfig.Id;

            Dictionary<int, List<Workflow.Admin.ObservationProxy.WorkstationRuntimeData>> processingRuntimeDataByStep = new Dictionary<int, List<Workflow.Admin.ObservationProxy.WorkstationRuntimeData>>();

            if (wfconfig.ProcessingConfigDataByStep != null)
            {
                foreach (KeyValuePair<int, List<valreza.Workflow.Core.Domain.WorkstationConfigData>> kvp 
                    in wfconfig.ProcessingConfigDataByStep)
                {
                    List<valreza.Workflow.Admin.ObservationProxy.WorkstationRuntimeData> lstWsRD = 
                        new List<valreza.Workflow.Admin.ObservationProxy.WorkstationRuntimeData>();
                    if (kvp.Value != null)
                    {
                        foreach (valreza.Workflow.Core.Domain.WorkstationConfigData wsConfig in kvp.Value)
                        {
                            valreza.Workflow.Admin.ObservationProxy.WorkstationRuntimeData wsRuntimeData = PrepareWorkstationRuntimeData(wsConfig);
                            lstWsRD.Add(wsRuntimeData);
                        }
                    }
                    processingRuntimeDataByStep.Add(kvp.Key, lstWsRD);
                }
            }
            council.ProcessingRuntimeDataByStep = processingRuntimeDataByStep;
           
            return council;
        }

        /// <summary>
        /// Liefert zu einer <see cref="valreza.Workflow.Core.Domain.WorkstationConfigData"/>-Instanz die äquivalente <see cref="Workflow.Admin.ObservationProxy.WorkstationRuntimeData"/>-Instanz,
        /// die notwendig ist, um die Anzahl (z. B.) an Dokumenten pro Station zu erhalten.
        /// </summary>
        /// <param name="workstationConfigData">Die Workstation-Konfiguration, zu welcher ein äquivalentes <see cref="Workflow.Admin.ObservationProxy.WorkstationRuntimeData"/>-Objekt benötigt wird.</param>
        /// <returns>Die <see cref="Workflow.Admin.ObservationProxy.WorkstationRuntimeData"/>-Instanz, welche die Laufzeitkonfiguration der Station abbildet.</returns>
        private Workflow.Admin.ObservationProxy.WorkstationRuntimeData PrepareWorkstationRuntimeData(valreza.Workflow.Core.Domain.WorkstationConfigData workstationConfigData)
        {
            // A null entry in a step list throws, with a translated text as the parameter name. It
            // is thrown before the per-row loop, so it escapes RefreshStationData to its caller's
            // catch.
            if (workstationConfigData == null)
                throw new ArgumentNullException(TranslationService.Translate(TranslationKeys.Workstation_Konfig, "workstationConfigData"));

            valreza.Workflow.Admin.ObservationProxy.WorkstationRuntimeData context = new valreza.Workflow.Admin.ObservationProxy.WorkstationRuntimeData();

            // Only these five fields are copied into the request entry.
            context.Id = workstationConfigData.Id;
            context.Name = workstationConfigData.Name;
            context.Type = workstationConfigData.StationType;
            context.AppProcess = workstationConfigData.ServiceName;
            context.AppComputerName = workstationConfigData.Computer;

            return context;
        }

        /// <summary>
        /// Wird aufgerufen, wenn ein Kontrollelement zur Liste des <see cref="ListSwitcherControl"/> hinzugefügt worden ist.
        /// </summary>
        /// <param name="sender"><see cref="ListSwitcherControl"/></param>
        /// <param name="e"><see cref="PanelControlAddedEventArgs"/></param>
        private void listSwitcherControl1_PanelControlAdded(object sender, PanelControlAddedEventArgs e)
        {
            // Runs once for each control the switcher creates. Controls that are not
            // StationControl are ignored, and a RelatedObject of another type reaches the row's
            // Initialize as null.
            System.Windows.Forms.Control c = e.Control;

            StationControl sc = c as StationControl;
            if (sc != null)
            {
                sc.Cursor = Cursors.Hand;
                // Clicking a row opens the document monitor for that station through c_Click.
                sc.Click += c_Click;
                sc.Initialize(e.RelatedObject as valreza.Workflow.Core.Domain.WorkstationConfigData, _user);
            }
        }

        /// <summary>
        /// Aktiviert alle Dokumente der Stationen, die sich im Papierkorb befinden.
        /// </summary>
        /// <param name="sender">Das Objekt, welches das Event auslöst.</param>
        /// <param name="e">Ein <see cref="EventArgs"/>-Objekt mit Informationen. Wird nicht verwendet.</param>
        private void btnActivate_Click(object sender, EventArgs e)
        {
            // The permission check comes first; without the permission the click returns silently,
            // with no message.
            try
            {
                UserRightService urs = new UserRightService();
                if (!urs.UserHasPermission(valreza.Learning.Domain.Entities.Login.Permissions.AdminMonitorActivateStation, _user))
                    return;

                // The question uses Yes as the default button and shows on the default desktop
                // only.
                if (MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Dokumente_aktivieren), "",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly)
                    == DialogResult.Yes)
                {
                    DocumentStatusManager dsm = new DocumentStatusManager();
                    // Only documents in the Deleted state within the steps recorded by Initialize
                    // are set to Ready. The view is then refreshed at once instead of waiting for
                    // the next tick.
                    dsm.ChangeState(new DocumentMonitorFilter() 
                    { 
                        ProcessingSteps = this._processingSteps, 
                        States = new List<int>() { (int)valreza.Workflow.Core.DocumentStatus.Deleted }
                    }, valreza.Workflow.Core.DocumentStatus.Ready);
                    RefreshStationData();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Löscht alle Dokumente, die sich in ihren jeweiligen Stationen befinden.
        /// </summary>
        /// <param name="sender">Das Objekt, welches das Event auslöst.</param>
        /// <param name="e">Ein <see cref="EventArgs"/>-Objekt mit Informationen. Wird nicht verwendet.</param>
        private void btnDeleteAll_Click(object sender, EventArgs e)
        {
            try
            {
                UserRightService urs = new UserRightService();
                if (!urs.UserHasPermission(valreza.Learning.Domain.Entities.Login.Permissions.AdminMonitorDeleteDocuments, _user))
                    return;

                if (MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Dokumente_löschen_Frage), "",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly)
                    == DialogResult.Yes)
                {
                    DocumentStatusManager dsm = new DocumentStatusManager();
                    // Unlike activation, this filter sets no States, only the steps recorded by
                    // Initialize.
                    dsm.DeleteDocuments(new DocumentMonitorFilter() { ProcessingSteps = this._processingSteps });
                    RefreshStationData();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Aktualisiert alle Informationen im <see cref="AdminMonitorControl"/> (innerhalb des Timer-Intervalls; Standard: 3 sek).
        /// </summary>
        /// <param name="sender">Das Objekt, welches das Event auslöst.</param>
        /// <param name="e">Ein <see cref="EventArgs"/>-Objekt mit Informationen. Wird nicht verwendet.</param>
        private void refreshTimer_Tick(object sender, EventArgs e)
        {
            // Refresh runs only after a successful Initialize. A busy worker is skipped, because
            // RunWorkerAsync throws InvalidOperationException while one is still running.
            if (InitializationState == CaptureThis.Common.InitializationState.Successful)
            {
                if (_backgroundWorker != null)
                {
                    if (_backgroundWorker.IsBusy)
                    {
                        return;
                    }
                    _backgroundWorker.RunWorkerAsync();
                }
            }
            else
            {
                // The lock here only wraps the debug log line.
                lock (_lock)
                {
                    _log.DebugFormat("AdminMonitorControl is not initialized!");
                }
            }
        }

        /// <summary>
        /// Hält die Aktualisierung des <see cref="AdminMonitorControl">AdminMonitorControls</see> an.
        /// </summary>
        public void SuspendLoading()
        {
            // Only stops future ticks; a refresh already in progress still completes.
            refreshTimer.Stop();
        }

        /// <summary>
        /// Startet die Aktualisierung des <see cref="AdminMonitorControl">AdminMonitorControls</see>.
        /// </summary>
        public void StartLoading()
        {
            // Also called by Initialize, so a caller needs this only after SuspendLoading.
            refreshTimer.Start();
        }

        /// <summary>
        /// Zeigt die Dokumente des Papierkorbs im Dokumentenmonitor an.
        /// </summary>
        /// <param name="sender">Das Panel bzw. Label, das das Event sendet.</param>
        /// <param name="e">Ein <see cref="EventArgs"/>-Objekt mit Informationen. Wird nicht verwendet.</param>
        private void trashPanel_Click(object sender, EventArgs e)
        {
            try
            {
                // Shared click handler for the trash panel, its label, the deleted count and the
                // icon.
                ShowDocumentMonitor();
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Initialisiert den <see cref="frmStandardDocumentMonitor"/> mit den gelöschten Dokumenten und
        /// stellt diesen in den Vordergrund.
        /// </summary>
        private void ShowDocumentMonitor()
        {
                // The station container is left at its defaults, so no station id is set for the
                // trash view.
                StationInitializationContainer sec = new StationInitializationContainer();
                DocumentMonitorFilter dmf = new DocumentMonitorFilter();
                // The filter matches what the activate button changes: Deleted documents within
                // all recorded steps.
                dmf.States.Add((int)valreza.Workflow.Core.DocumentStatus.Deleted);
                dmf.ProcessingSteps.AddRange(_processingSteps);
                frmStandardDocumentMonitor documentMonitor = frmStandardDocumentMonitor.GetOrCreate();
                var lts = IoC_Kernel.Kernel.Instance.Get<valreza.CaptureThis.Common.ILearningToolSession>();
            documentMonitor.Initialize(_profile, sec, _user, lts.SelectedClientIds, false, true, dmf, lts.SelectedClientNumbers);
               
                // The caption is set after Initialize, whereas the station path sets it before.
                documentMonitor.Text = TranslationService.Translate(TranslationKeys.Papierkorb);
                documentMonitor.Show();
                documentMonitor.BringToFront();
        }

        /// <summary>
        /// Entfernt die Eventhandler der StationControls.
        /// </summary>
        private void RemoveEvents()
	    {
		    // Called from Dispose, so a row that raises DataChanged later no longer reaches this
		    // control's handler.
		    lock (_lock)
		    {			
			    foreach (var containerControl in pElements.Controls)
			    {
				    StationControl stationControl = containerControl as StationControl;
				    if (stationControl != null)
				    {
					    stationControl.DataChanged -= new EventHandler(stationControl_DataChanged);
				    }
			    }		
		    }
	    }

        /// <summary>
        /// Zeigt die Anzahl aller Dokumente an, die im Zustand "Ready" sind.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lblActiveDocuments_Click(object sender, EventArgs e)
        {
            try
            {
                // Sums the rows' DocumentCount strings. Rows without statistics and values that do
                // not parse as int add nothing. Example: "12", "abc", "3" gives 15. Only rows
                // currently in pElements are counted.
                int totalCount = 0;
                foreach (var containerControl in pElements.Controls)
                {
                    StationControl stationControl = containerControl as StationControl;
                    if (stationControl != null && stationControl.StatisticData != null)
                    {
                        int count = 0;
                        if (int.TryParse(stationControl.StatisticData.DocumentCount, out count))
                        {
                            totalCount += count;
                        }
                    }
                }
                ShowDocuments(totalCount);
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Zeigt die Anzahl aller im Status "Halted" befindlichen Dokumente an.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lblStoppedDocuments_Click(object sender, EventArgs e)
        {
            try
            {
                // Same summation as for ready documents, over HaltedDocumentCount.
                int totalCount = 0;
                foreach (var containerControl in pElements.Controls)
                {
                    StationControl stationControl = containerControl as StationControl;
                    if (stationControl != null && stationControl.StatisticData != null)
                    {
                        int count = 0;
                        if (int.TryParse(stationControl.StatisticData.HaltedDocumentCount, out count))
                        {
                            totalCount += count;
                        }
                    }
                }
                ShowDocuments(totalCount);
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Zeigt die Anzahl der Dokumente im Status "Error" an.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lblErrorDocuments_Click(object sender, EventArgs e)
        {
            try
            {
                // Same summation, over ErrorDocumentCount.
                int totalCount = 0;
                foreach (var containerControl in pElements.Controls)
                {
                    StationControl stationControl = containerControl as StationControl;
                    if (stationControl != null && stationControl.StatisticData != null)
                    {
                        int count = 0;
                        if (int.TryParse(stationControl.StatisticData.ErrorDocumentCount, out count))
                        {
                            totalCount += count;
                        }
                    }
                }
                ShowDocuments(totalCount);
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Informiert den Benutzer über die aktuell im Monitor vorhandene Dokumentenanzahl.
        /// </summary>
        /// <param name="totalCount">Die im Monitor vorhandene Dokumentenanzahl.</param>
        private static void ShowDocuments(int totalCount)
        {
            // Shows the count followed by the translated word, for example 15 becomes "15 " plus
            // that word, in a plain MessageBox.
            ITranslationService ts = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
            string msgDocuments = ts.Translate(TranslationKeys.Dokumente);
            MessageBox.Show(string.Format("{0} {1}", totalCount, msgDocuments));

        }

        /// <summary>
        /// Gibt die Ressourcen des AdminMonitorControl frei.
        /// </summary>
        /// <param name="disposing"><c>true</c>, wenn verwaltete Ressourcen mit <c>Dispose()</c> freigegeben werden; andernfalls <c>false</c>.</param>
        protected override void Dispose(bool disposing)
        {
            // Runs on every Dispose call, before the components and the base class are disposed.
            RemoveEvents();

            // The components container owns refreshTimer, which was created with it, so disposing
            // it also disposes the timer.
            if (disposing && (components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Diese Methode wird automatisch generiert. Der Inhalt der Methode wird automatisch generiert.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.headlinePanel = new System.Windows.Forms.Panel();
            this.headlineSeparatorPanel = new System.Windows.Forms.Panel();
            this.lblErrorDocuments = new System.Windows.Forms.Label();
            this.lblStoppedDocuments = new System.Windows.Forms.Label();
            this.lblActiveDocuments = new System.Windows.Forms.Label();
            this.lblStationname = new System.Windows.Forms.Label();
            this.pElements = new System.Windows.Forms.Panel();
            this.stationControl1 = new valreza.Completion.DocumentMonitor.Controls.StationControl();
            this.listSwitcherControl1 = new valreza.AF.Presentation.ListSwitcherControl();
            this.trashPanel = new System.Windows.Forms.Panel();
            this.trashLabel = new System.Windows.Forms.Label();
            this.footerSeparatorPanel = new System.Windows.Forms.Panel();
            this.lblDeletedDocuments = new System.Windows.Forms.Label();
            this.btnActivate = new DevExpress.XtraEditors.SimpleButton();
            this.btnDeleteAll = new DevExpress.XtraEditors.SimpleButton();
            this.trashIconPanel = new System.Windows.Forms.Panel();
            this.refreshTimer = new System.Windows.Forms.Timer(this.components);
            this.headlinePanel.SuspendLayout();
            this.pElements.SuspendLayout();
            this.trashPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // headlinePanel
            // 
            this.headlinePanel.Controls.Add(this.headlineSeparatorPanel);
            this.headlinePanel.Controls.Add(this.lblErrorDocuments);
            this.headlinePanel.Controls.Add(this.lblStoppedDocuments);
            this.headlinePanel.Controls.Add(this.lblActiveDocuments);
            this.headlinePanel.Controls.Add(this.lblStationname);
            this.headlinePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.headlinePanel.Location = new System.Drawing.Point(0, 0);
            this.headlinePanel.Name = "headlinePanel";
            this.headlinePanel.Size = new System.Drawing.Size(797, 31);
            this.headlinePanel.TabIndex = 1;
            // 
            // headlineSeparatorPanel
            // 
            this.headlineSeparatorPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.headlineSeparatorPanel.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.headlineSeparatorPanel.Location = new System.Drawing.Point(7, 26);
            this.headlineSeparatorPanel.Name = "headlineSeparatorPanel";
            this.headlineSeparatorPanel.Size = new System.Drawing.Size(782, 1);
            this.headlineSeparatorPanel.TabIndex = 10;
            // 
            // lblErrorDocuments
            // 
            this.lblErrorDocuments.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblErrorDocuments.AutoSize = true;
            this.lblErrorDocuments.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblErrorDocuments.ForeColor = System.Drawing.Color.Black;
            this.lblErrorDocuments.Location = new System.Drawing.Point(474, 5);
            this.lblErrorDocuments.Name = "lblErrorDocuments";
            this.lblErrorDocuments.Size = new System.Drawing.Size(60, 19);
            this.lblErrorDocuments.TabIndex = 7;
            this.lblErrorDocuments.Text = "Fehler";
            this.lblErrorDocuments.Click += new System.EventHandler(this.lblErrorDocuments_Click);
            // 
            // lblStoppedDocuments
            // 
            this.lblStoppedDocuments.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblStoppedDocuments.AutoSize = true;
            this.lblStoppedDocuments.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStoppedDocuments.ForeColor = System.Drawing.Color.Black;
            this.lblStoppedDocuments.Location = new System.Drawing.Point(365, 5);
            this.lblStoppedDocuments.Name = "lblStoppedDocuments";
            this.lblStoppedDocuments.Size = new System.Drawing.Size(103, 19);
            this.lblStoppedDocuments.TabIndex = 6;
            this.lblStoppedDocuments.Text = "Angehalten";
            this.lblStoppedDocuments.Click += new System.EventHandler(this.lblStoppedDocuments_Click);
            // 
            // lblActiveDocuments
            // 
            this.lblActiveDocuments.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblActiveDocuments.AutoSize = true;
            this.lblActiveDocuments.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblActiveDocuments.ForeColor = System.Drawing.Color.Black;
            this.lblActiveDocuments.Location = new System.Drawing.Point(300, 5);
            this.lblActiveDocuments.Name = "lblActiveDocuments";
            this.lblActiveDocuments.Size = new System.Drawing.Size(59, 19);
            this.lblActiveDocuments.TabIndex = 5;
            this.lblActiveDocuments.Text = "Bereit";
            this.lblActiveDocuments.Click += new System.EventHandler(this.lblActiveDocuments_Click);
            // 
            // lblStationname
            // 
            this.lblStationname.AutoSize = true;
            this.lblStationname.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.lblStationname.Location = new System.Drawing.Point(15, 5);
            this.lblStationname.Name = "lblStationname";
            this.lblStationname.Size = new System.Drawing.Size(56, 19);
            this.lblStationname.TabIndex = 4;
            this.lblStationname.Text = "Name";
            // 
            // pElements
            // 
            this.pElements.Controls.Add(this.stationControl1);
            this.pElements.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pElements.Location = new System.Drawing.Point(0, 31);
            this.pElements.Name = "pElements";
            this.pElements.Size = new System.Drawing.Size(797, 278);
            this.pElements.TabIndex = 2;
            // 
            // stationControl1
            // 
            this.stationControl1.BackColor = System.Drawing.Color.Gray;
            this.stationControl1.Location = new System.Drawing.Point(0, 3);
            this.stationControl1.Name = "stationControl1";
            this.stationControl1.Size = new System.Drawing.Size(797, 45);
            this.stationControl1.TabIndex = 0;
            // 
            // listSwitcherControl1
            // 
            this.listSwitcherControl1.ActiveBackroundColor = System.Drawing.Color.Empty;
            this.listSwitcherControl1.ActiveBorderColor = System.Drawing.Color.Empty;
            this.listSwitcherControl1.Beschriftung = "Pages";
            this.listSwitcherControl1.ButtonBorderSize = 1;
            this.listSwitcherControl1.ButtonFlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.listSwitcherControl1.CurrentPage = 0;
            this.listSwitcherControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.listSwitcherControl1.InactiveBackgroundColor = System.Drawing.Color.Empty;
            this.listSwitcherControl1.InactiveBorderColor = System.Drawing.Color.Empty;
            this.listSwitcherControl1.Location = new System.Drawing.Point(0, 375);
            this.listSwitcherControl1.Name = "listSwitcherControl1";
            this.listSwitcherControl1.Size = new System.Drawing.Size(797, 48);
            this.listSwitcherControl1.TabIndex = 3;
            this.listSwitcherControl1.ViewingCountPerGroup = 5;
            this.listSwitcherControl1.PanelControlAdded += new valreza.AF.Presentation.PanelControlAddedEventHandler(this.listSwitcherControl1_PanelControlAdded);
            // 
            // trashPanel
            // 
            this.trashPanel.Controls.Add(this.trashLabel);
            this.trashPanel.Controls.Add(this.footerSeparatorPanel);
            this.trashPanel.Controls.Add(this.lblDeletedDocuments);
            this.trashPanel.Controls.Add(this.btnActivate);
            this.trashPanel.Controls.Add(this.btnDeleteAll);
            this.trashPanel.Controls.Add(this.trashIconPanel);
            this.trashPanel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.trashPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.trashPanel.Location = new System.Drawing.Point(0, 309);
            this.trashPanel.Name = "trashPanel";
            this.trashPanel.Size = new System.Drawing.Size(797, 66);
            this.trashPanel.TabIndex = 4;
            this.trashPanel.Click += new System.EventHandler(this.trashPanel_Click);
            // 
            // trashLabel
            // 
            this.trashLabel.AutoSize = true;
            this.trashLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.trashLabel.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trashLabel.Location = new System.Drawing.Point(74, 25);
            this.trashLabel.Name = "trashLabel";
            this.trashLabel.Size = new System.Drawing.Size(78, 16);
            this.trashLabel.TabIndex = 10;
            this.trashLabel.Text = "Papierkorb";
            this.trashLabel.Click += new System.EventHandler(this.trashPanel_Click);
            // 
            // footerSeparatorPanel
            // 
            this.footerSeparatorPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.footerSeparatorPanel.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.footerSeparatorPanel.Location = new System.Drawing.Point(6, 3);
            this.footerSeparatorPanel.Name = "footerSeparatorPanel";
            this.footerSeparatorPanel.Size = new System.Drawing.Size(782, 1);
            this.footerSeparatorPanel.TabIndex = 9;
            // 
            // lblDeletedDocuments
            // 
            this.lblDeletedDocuments.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDeletedDocuments.AutoSize = true;
            this.lblDeletedDocuments.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDeletedDocuments.ForeColor = System.Drawing.Color.Red;
            this.lblDeletedDocuments.Location = new System.Drawing.Point(375, 22);
            this.lblDeletedDocuments.Name = "lblDeletedDocuments";
            this.lblDeletedDocuments.Size = new System.Drawing.Size(22, 23);
            this.lblDeletedDocuments.TabIndex = 8;
            this.lblDeletedDocuments.Text = "0";
            this.lblDeletedDocuments.Click += new System.EventHandler(this.trashPanel_Click);
            // 
            // btnActivate
            // 
            this.btnActivate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnActivate.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnActivate.Appearance.Options.UseFont = true;
            this.btnActivate.Location = new System.Drawing.Point(541, 22);
            this.btnActivate.Name = "btnActivate";
            this.btnActivate.Size = new System.Drawing.Size(98, 23);
            this.btnActivate.TabIndex = 7;
            this.btnActivate.Text = "Alle aktivieren";
            this.btnActivate.Click += new System.EventHandler(this.btnActivate_Click);
            // 
            // btnDeleteAll
            // 
            this.btnDeleteAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDeleteAll.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnDeleteAll.Appearance.Options.UseFont = true;
            this.btnDeleteAll.Location = new System.Drawing.Point(651, 22);
            this.btnDeleteAll.Name = "btnDeleteAll";
            this.btnDeleteAll.Size = new System.Drawing.Size(90, 23);
            this.btnDeleteAll.TabIndex = 6;
            this.btnDeleteAll.Text = "Leeren";
            this.btnDeleteAll.Click += new System.EventHandler(this.btnDeleteAll_Click);
            // 
            // trashIconPanel
            // 
            this.trashIconPanel.BackgroundImage = global::valreza.Completion.Properties.Resources.ico_del_color;
            this.trashIconPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.trashIconPanel.Location = new System.Drawing.Point(3, 6);
            this.trashIconPanel.Name = "trashIconPanel";
            this.trashIconPanel.Size = new System.Drawing.Size(54, 54);
            this.trashIconPanel.TabIndex = 0;
            this.trashIconPanel.Click += new System.EventHandler(this.trashPanel_Click);
            // 
            // refreshTimer
            // 
            this.refreshTimer.Interval = 3000;
            this.refreshTimer.Tick += new System.EventHandler(this.refreshTimer_Tick);
            // 
            // AdminMonitorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pElements);
            this.Controls.Add(this.trashPanel);
            this.Controls.Add(this.listSwitcherControl1);
            this.Controls.Add(this.headlinePanel);
            this.Name = "AdminMonitorControl";
            this.Size = new System.Drawing.Size(797, 423);
            this.headlinePanel.ResumeLayout(false);
            this.headlinePanel.PerformLayout();
            this.pElements.ResumeLayout(false);
            this.trashPanel.ResumeLayout(false);
            this.trashPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Ein <see cref="ILog"/>-Instanz, mit der Diagnoseausgaben geloggt werden.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(AdminMonitorControl));
    }
}
