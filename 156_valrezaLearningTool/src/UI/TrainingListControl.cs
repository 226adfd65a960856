/*
 * Loads per-sender statistic results on a BackgroundWorker, filters them by the search box and two
 * toggle flags, sorts them by the column picked in the headline control, and hands them to a
 * paging ListSwitcherControl that creates one TrainingListEntryControl per visible item inside
 * pElements. A reload goes from btnReload_Click to InitializeControl, which empties pElements, and
 * then to CheckForAndIfReqRunBackgroundWorker; DoWork fills _statisticMonitorResults and calls
 * RefreshView, which runs RunFilter into _filteredResults and marshals the list, sort and page
 * restore onto the UI thread. The worker only starts after Initialize has run, because Initialize
 * is the only place that sets _initialized. A context menu opens client and user filter dialogs,
 * toggles the filters, and writes statistics to CSV or Excel files. FillSupplierWarnings builds a
 * supplier's warning list from sender-routing conflicts and from two database queries that compare
 * recognised sender numbers with completed ones.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.CSVImportExport;
using valreza.AF.Common.Exceptionhandling;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Presentation;
using valreza.AF.Presentation.Forms;
using valreza.AF.Presentation.SplashScreen;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.DocumentMonitor;
using valreza.CaptureThis.Common.Files;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Supplier;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common.Workflow;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Events;
using valreza.Learning.Core.IServices.Training;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.QA;
using valreza.Learning.Domain.ValueObjects.Suppliers;
using valreza.Learning.WinForms;
using valreza.Recognition;
using valreza.Recognition.Configuration;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.Data;
using valreza.LearningTool.UI.Training;
using valreza.SystemReport.Services;
using Ninject;
using System.Data;
using System.Data.Common;

namespace valreza.LearningTool.UI
{
    /// <summary>
    /// Hosts the sender training list. The fields under "for ui Designer" are created in
    /// InitializeComponent, and the remaining members drive loading, filtering, sorting, warnings
    /// and exports around them.
    /// </summary>
    public class TrainingListControl : ControlBaseWithServices, IDisposable
    {
		/// <summary>
		/// Logger shared by all instances. Background and event-handler failures are written here
		/// instead of being shown to the user.
		/// </summary>
		private static readonly AF.Common.Logging.ILog _log =
		   AF.Common.Logging.LogManager.GetLogger(typeof(TrainingListControl));

		#region Fields

		/// <summary>
		/// Assigned only in the runtime branch of the constructor. Initialize disables it while the
		/// event-manager handlers are swapped and enables it again in a finally block.
		/// </summary>
		private readonly IEventController _eventController;

		/// <summary>
		/// Page index captured in InitializeControl before the list is cleared. RefreshView writes
		/// it back after the new items are set, so a reload stays on the same page.
		/// </summary>
		private int _lastSelectedPage;
		
		/// <summary>
		/// Translated caption used as the title of every message box this control shows. It is set
		/// in Translate.
		/// </summary>
		private string _captionHinweis;

		/// <summary>
		/// Toggled by the "no open documents" menu item. When true, RunFilter drops every result
		/// whose FileCountNotExported is zero or less.
		/// </summary>
		private bool _ignoreSendersWithoutNotExportedDocuments;

		/// <summary>
		/// Lazily filled cache behind MinSearchTextLength. It is null until the first read and is
		/// then kept for the life of the control.
		/// </summary>
		private int? _minSearchTextLength;

		#endregion Fields

		/// <summary>
		/// Runtime setup is skipped in the designer and inside Visual Studio, because the profile,
		/// login and kernel services used below are not available there.
		/// </summary>
		public TrainingListControl()
		{
			InitializeComponent();
			if (!DesignMode && !AF.Common.Tools.DebugTools.IsVisualStudio)
			{
				Translate();
                // The handler is removed before it is added, so it stays attached once even if
                // this code runs again on the same headline control.
                _trainingListEntryHeadlineControl.SortElements -= TrainingListEntryHeadlineControl1SortElements;
                _trainingListEntryHeadlineControl.SortElements += TrainingListEntryHeadlineControl1SortElements;

                // _initialized is still false here, so the chained
                // CheckForAndIfReqRunBackgroundWorker does not start the worker. The first load
                // needs Initialize followed by a reload.
                InitializeControl(false, false, false);
				tableLayoutPanel1.Controls.Add(pFilter, 0, 1);
				tableLayoutPanel1.Controls.Add(_trainingListEntryHeadlineControl, 0, 3);
				// The event controller wraps this control; Initialize uses it to suppress events
				// while the event-manager subscriptions are rebuilt.
				_eventController = new EventController(this);

				LayoutContainer layoutContainerInstance = LayoutContainer.CurrentLayoutContainer;
				listSwitcherControl1.ActiveBackroundColor = layoutContainerInstance.ListSwitcherBackgroundColorActive;
				listSwitcherControl1.InactiveBackgroundColor = layoutContainerInstance.ListSwitcherBackgroundColorInactive;

				// The dark-processing submenu is shown unless the profile setting is explicitly
				// false, because its default is true.
				bool showDarkProcessingQuote = WorkingObject.Instance.ChosenProfile.GetCustomSettingValue(ProfileCustomSettingConstants.EnableDarkProcessingFeature, 
					true);
				dunkelschaltungToolStripMenuItem.Visible = showDarkProcessingQuote;

				// The user filter entry is hidden unless the profile enables it, because this
				// setting defaults to false.
				benutzerfilterToolStripMenuItem.Visible = WorkingObject.Instance.ChosenProfile.GetCustomSettingValue(ProfileCustomSettingConstants.ENABLE_USER_FILTER, false);

				User activeUser = WorkingObject.Instance.Login.User;
				// Admin rights on the login user or a root session both count as admin for the
				// menu entries below.
				var isUserAdmin = activeUser.HasAdminPermissions || CurrentUserHelper.IsCurrentUserRoot; 
				anzahlTrainierteRegelnToolStripMenuItem.Visible = isUserAdmin;
				kreditorenToolStripMenuItem.Visible = isUserAdmin;
				felderToolStripMenuItem.Visible = isUserAdmin;
				classificationKeywordsToolStripMenuItem.Visible = isUserAdmin;

				tOPAbsenderToolStripMenuItem.Visible = isUserAdmin;

                trainingImportierenToolStripMenuItem.Visible = isUserAdmin;

                // The developer-PC result controls two debug-only entries. It is also the default
                // for the Excel-report setting below.
                bool isDeveloperPc = AF.Common.Tools.DebugTools.IsDeveloperPC();

				alleQuotenAktualisierenToolStripMenuItem.Visible = isDeveloperPc;
				developerEntriesToolStripMenuItem.Visible = isDeveloperPc;

				// When the profile has no explicit value, Excel reports are enabled exactly on
				// developer PCs.
				bool enableExcelReports = WorkingObject.Instance.ChosenProfile.GetCustomSettingValue(ProfileCustomSettingConstants.ENABLE_EXCEL_REPORTS, isDeveloperPc);

				if (enableExcelReports)
				{
					// Adds one menu item per active report under the statistics menu and shows the
					// separator only when at least one report exists.
					FillReportList();
				}
				else
				{
					// With reports disabled, the separator at the end of the statistics submenu
					// would have nothing after it, so it is hidden.
					toolStripSeparator1.Visible = false;
				}

				// Restores the last saved search text. Any TextChanged this raises reaches
				// RefreshView, which stops in RunFilter because no results are loaded yet.
				LoadTrainingUserSettings();
			}
		}

		/// <summary>
		/// Translates captions and menu texts once at construction. Items that have a specific key
		/// get their Text set directly; the rest go through the control-based overload.
		/// </summary>
		private void Translate()
		{
            btnReload.Text = TranslationService.Translate(TranslationKeys.Aktualisieren);

			TranslationService.Translate(btnOther);
			TranslationService.Translate(btnDocumentMonitor);
			TranslationService.Translate(searchCaptionLabel);

			TranslationService.Translate(listSwitcherControl1);

			TranslationService.Translate(alleTrainingshinweiseWiederEinblendenToolStripMenuItem);
			TranslationService.Translate(mandantenfilterToolStripMenuItem);
			TranslationService.Translate(synoTiallständigTrainiertenAbsenderAusblendenToolStripMenuItem);
			TranslationService.Translate(statistikToolStripMenuItem);
			TranslationService.Translate(erkennungsquoteToolStripMenuItem);
			TranslationService.Translate(anzahlTrainierteRegelnToolStripMenuItem);
			TranslationService.Translate(dunkelschaltungToolStripMenuItem);
			TranslationService.Translate(quoteProAbsenderToolStripMenuItem);
			TranslationService.Translate(informationenProDokumentToolStripMenuItem);
			TranslationService.Translate(anzahlTrainierteRegelnToolStripMenuItem);
			TranslationService.Translate(kreditorenToolStripMenuItem);
			TranslationService.Translate(felderToolStripMenuItem);
			TranslationService.Translate(trainingsübersichtToolStripMenuItem);
			feldinformationenProDokumentToolStripMenuItem.Text = TranslationService.Translate(TranslationKeys.Feldinformation_pro_Dokument);

			classificationKeywordsToolStripMenuItem.Text = TranslationService.Translate(TranslationKeys.Klassifizierungs_Schluesselwoerter_pro_Absender);
			alleAbsenderOhneOffeneDokumenteAusblendenToolStripMenuItem.Text = TranslationService.Translate(TranslationKeys.Alle_Absender_ohne_offene_Dokumente_ausblenden);
			trainingExportierenToolStripMenuItem.Text = TranslationService.Translate(TranslationKeys.Training_exportieren);
            trainingImportierenToolStripMenuItem.Text = TranslationService.Translate(TranslationKeys.Training_importieren);
            // Stored once and reused as the title of every later message box.
            _captionHinweis = TranslationService.Translate(TranslationKeys.Hinweis);

			// The translated template takes the profile's file-count quota, default 20. With the
			// designer text "*Quote = letzte {0} Dokumente" this yields "*Quote = letzte 20
			// Dokumente".
			string translatedInfoQuote = TranslationService.Translate(TranslationKeys.Quote_Asterix_Info_exported_Document_Count);
			var profile = WorkingObject.Instance.ChosenProfile;
			quoteInfoLabel.Text = string.Format(translatedInfoQuote, profile.GetCustomSettingValue(ProfileCustomSettingConstants.STATISTIC_FILECOUNT_QUOTA, 20));

            btnDocumentMonitor.Text = TranslationService.Translate(TranslationKeys.Dokumentmonitor);
		}

		/// <summary>
		/// Current sort state, shared by the header click handler and both instance sort overloads.
		/// It starts as Default/Descending until the first refresh replaces Default.
		/// </summary>
		private SortOrder _sortOrder = SortOrder.Descending;
		private SortElementsEventArgs.ColumnSort _sortColumn = SortElementsEventArgs.ColumnSort.Default;
		/// <summary>
		/// Clicking the current column flips the order, while clicking another column keeps the
		/// current order. After the first refresh the state is OpenDocumentCount/Descending:
		/// clicking that column gives Ascending, and clicking SenderName instead gives
		/// SenderName/Descending.
		/// </summary>
		private void TrainingListEntryHeadlineControl1SortElements(object sender, SortElementsEventArgs e)
		{
            try
			{
				//wenn die Sortierspalte gleich bleibt, soll die Sortierreihenfolge geändert werden
				if(_sortColumn == e.SortColumn)
				{
					_sortOrder = _sortOrder==SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending; 
				}

				_sortColumn = e.SortColumn;

				SortStatisticMonitorResultList(_sortColumn, _sortOrder);
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

        /// <summary>
        /// Used by RefreshView. It turns Undefined or Default into OpenDocumentCount/Descending and
        /// stores that in the fields, so later header clicks toggle from the stored value.
        /// </summary>
        private void SortStatisticMonitorResultList()
		{
			//Set Defaults
			if (_sortColumn == SortElementsEventArgs.ColumnSort.Undefined ||
				_sortColumn == SortElementsEventArgs.ColumnSort.Default)
			{
				_sortColumn = SortElementsEventArgs.ColumnSort.OpenDocumentCount;
				_sortOrder = SortOrder.Descending;
			}

            SortStatisticMonitorResultList(_sortColumn, _sortOrder);
        }

		/// <summary>
		/// Must run on the UI thread because it replaces the switcher's Items. Every item is cast
		/// to StatisticMonitorResult, so any other item type makes Cast throw InvalidCastException
		/// while sorting.
		/// </summary>
		private void SortStatisticMonitorResultList(SortElementsEventArgs.ColumnSort sortColumn, SortOrder sortOrder)
		{
            if (listSwitcherControl1.Items == null)
				return;

            // The two separator lines bracket the timing output in the debug log.
            DebugCTTools.WriteLine4Debug("".PadRight(80, '<'));
			Stopwatch sw = new Stopwatch();
			sw.Start();

			// The LINQ query is lazy; it is only evaluated inside the static overload when ToList
			// runs.
			var itemsToSort = listSwitcherControl1.Items.Cast<StatisticMonitorResult>();
			var sorted = SortStatisticMonitorResultList(itemsToSort, sortColumn, sortOrder);

            var sortedObjectList = sorted.Cast<object>().ToList();
            // Setting Items replaces the whole list; Initialize below rebuilds the pages from it.
            listSwitcherControl1.Items = sortedObjectList; //<object>

			// The first and last items are written to the debug log only on developer PCs.
			if (AF.Common.Tools.DebugTools.IsDeveloperPC())
			{
				//Debug
				var firstSorted = sortedObjectList.FirstOrDefault();
                var lastSorted = sortedObjectList.LastOrDefault();
				DebugCTTools.WriteLine4Debug(string.Format("TrainingListControl > First: {0} Last: {1}", firstSorted, lastSorted)); 
			}

			// refresh the list
			listSwitcherControl1.Initialize();
			sw.Stop();
			DebugCTTools.WriteLine4Debug(string.Format("Sorted {0} StatisticMonitorResults by {1} {2} in {3}ms",
				sortedObjectList.Count, sortColumn, sortOrder, sw.ElapsedMilliseconds)); 
			DebugCTTools.WriteLine4Debug("".PadRight(80, '<'));
		}

        /// <summary>
        /// Pure sorting helper. LINQ OrderBy is stable, so items with equal keys keep their
        /// previous relative order, and null Name values sort before non-null names when ascending.
        /// ToList materialises the result so later changes to the source do not affect it.
        /// </summary>
        private static IList<StatisticMonitorResult> SortStatisticMonitorResultList(
            IEnumerable<StatisticMonitorResult> toSort, 
            SortElementsEventArgs.ColumnSort sortColumn,
            SortOrder sortOrder)
        {
            IOrderedEnumerable<StatisticMonitorResult> listForSort;
            bool isSortedAscending = sortOrder == SortOrder.Ascending;
            switch (sortColumn)
            {
                case SortElementsEventArgs.ColumnSort.SenderNumber:
                    listForSort = isSortedAscending ? toSort.OrderBy(v => v.Number) : toSort.OrderByDescending(v => v.Number);
                    break;
                case SortElementsEventArgs.ColumnSort.SenderName:
                    listForSort = isSortedAscending ? toSort.OrderBy(v => v.Name) : toSort.OrderByDescending(v => v.Name);
                    break;
                // Default is sorted like ExportedCount here. The parameterless overload never
                // passes Default, because it replaces it first; only a header click can pass
                // Default directly.
                case SortElementsEventArgs.ColumnSort.Default:
                case SortElementsEventArgs.ColumnSort.ExportedCount:
                    listForSort = isSortedAscending ? toSort.OrderBy(v => v.FileCountInHistory) : toSort.OrderByDescending(v => v.FileCountInHistory);
                    break;
                case SortElementsEventArgs.ColumnSort.PercentageOfDarkProcessing:
                    listForSort = isSortedAscending ? toSort.OrderBy(v => v.PercentOfDarkProcessing) : toSort.OrderByDescending(v => v.PercentOfDarkProcessing);
                    break;
                case SortElementsEventArgs.ColumnSort.OpenDocumentCount:
                    listForSort = isSortedAscending ? toSort.OrderBy(v => v.FileCountNotExported) : toSort.OrderByDescending(v => v.FileCountNotExported);
                    break;
                case SortElementsEventArgs.ColumnSort.PercentageOfStatisticRelevantData:
                    listForSort = isSortedAscending ? toSort.OrderBy(v => v.DocumentFieldPercent) : toSort.OrderByDescending(v => v.DocumentFieldPercent);
                    break;
                case SortElementsEventArgs.ColumnSort.PercentageOfStatisticRelevantKnowledgeData:
                    listForSort = isSortedAscending ? toSort.OrderBy(v => v.RuleFieldPercent) : toSort.OrderByDescending(v => v.RuleFieldPercent);
                    break;
                case SortElementsEventArgs.ColumnSort.PercentageOfSender:
                    listForSort = isSortedAscending ? toSort.OrderBy(v => v.PercentOfSender) : toSort.OrderByDescending(v => v.PercentOfSender);
                    break;
                // Undefined and any unlisted column fall back to FileCountInHistory descending and
                // are logged. With a debugger attached the method throws instead, so the case is
                // noticed during development.
                default:
                    listForSort = toSort.OrderByDescending(v => v.FileCountInHistory);
                    _log.Error(string.Format("Unsupported SortColumn: {0}", sortColumn));
                    if (Debugger.IsAttached) throw new NotSupportedException(sortColumn.ToString());
                    break;
            }

            return listForSort.ToList();
        }

        /// <summary>
        /// Exposes ClearControls to the assembly.
        /// </summary>
        internal void Clear()
        {
            this.ClearControls();
        }

        /// <summary>
        /// Places the filter panel, headline and list switcher into their table rows. Adding
        /// listSwitcherControl1 moves it out of the control's own Controls, where the designer
        /// docked it at the bottom, because a WinForms control has only one parent.
        /// </summary>
        private void InitializeTrainingList(bool fromProfileLoading)
		{
            try
            {
                tableLayoutPanel1.SuspendLayout();
                listSwitcherControl1.Beschriftung = TranslationService.Translate(TranslationKeys.Absender);
                tableLayoutPanel1.Controls.Add(pFilter, 0, 1);
                tableLayoutPanel1.Controls.Add(_trainingListEntryHeadlineControl, 0, 3);
                tableLayoutPanel1.Controls.Add(listSwitcherControl1, 0, 6);

                // The outer finally still resumes layout on this early return.
                if (WorkingObject.Instance == null)
                    return;

                try
                {
                    _clientActive = false;

                    // During profile loading the list is only laid out; otherwise a background
                    // load is attempted.
                    if (!fromProfileLoading)
                    {
                        CheckForAndIfReqRunBackgroundWorker();
                    }
                }
                finally
                {
                    // The request time is stamped even if the worker check throws, because it sits
                    // in a finally block.
                    _lastRequest = DateTime.Now;
                }
            }
            finally
            {
                tableLayoutPanel1.ResumeLayout();
            }
        }

		/// <summary>
		/// True only while Initialize is swapping event subscriptions, so no load can start halfway
		/// through.
		/// </summary>
		bool _initializing = false;
		/// <summary>
		/// A request made while the worker is busy, before Initialize has completed, or during
		/// Initialize is dropped and not queued. The busy case is why btnReload_Click checks IsBusy
		/// and returns early.
		/// </summary>
		private void CheckForAndIfReqRunBackgroundWorker()
        {
            if (!backgroundWorker1.IsBusy && _initialized && !_initializing)
            {
                backgroundWorker1.RunWorkerAsync();
            }
        }

		/// <summary>
		/// Re-registers the event-manager handlers. Unsubscribing first keeps each handler attached
		/// once across repeated calls. The finally block guarantees that _initialized ends true and
		/// events are enabled again even if subscription throws.
		/// </summary>
		public void Initialize()
		{
            try
            {
                _eventController.DisableEvents();
                _initializing = true;
                _initialized = false;
                UnSetEvents();
                SetUpEvents();
            }
            finally
            {
                _initializing = false;
                _initialized = true;
                _eventController.EnableEvents();
            }
        }

		/// <summary>
		/// _threadAbort and _forceRefresh are volatile because the UI thread sets them while DoWork
		/// resets them on the worker thread in its finally block.
		/// </summary>
		volatile bool _threadAbort = false;
		volatile bool _forceRefresh = false;
		/// <summary>
		/// Set only by Initialize. Until then CheckForAndIfReqRunBackgroundWorker refuses to start
		/// a load.
		/// </summary>
		bool _initialized = false;
		volatile bool _clientActive = false;
		/// <summary>
		/// Time of the last load request, stamped by InitializeTrainingList.
		/// </summary>
		DateTime _lastRequest = DateTime.MinValue;

		/// <summary>
		/// Guards SetUpEvents and UnSetEvents, so subscriptions are neither doubled nor removed
		/// twice.
		/// </summary>
		bool eventsSetted;
		private void SetUpEvents()
		{
			if (eventsSetted) return;

			// The IEventManager is resolved from the kernel. The three handlers all route the
			// event's supplier to RefreshSenderStatistic.
			var eventManager = Kernel.Instance.Get<IEventManager>();
			eventManager.TrainingRecognitionCompleted += eventManager_TrainingRecognitionCompleted;
			eventManager.StatisticRefreshNeeded += eventManager_StatisticRefreshNeeded;
			eventManager.SupplierStatisticCompleted += eventManager_SupplierStatisticCompleted;
			eventsSetted = true;
		}

		/// <summary>
		/// Resolves the event manager again and detaches the same three handlers. It runs on
		/// Initialize and on Dispose.
		/// </summary>
		private void UnSetEvents()																			  
		{
			if (eventsSetted)
			{
				var eventManager = Kernel.Instance.Get<IEventManager>();
				eventManager.TrainingRecognitionCompleted -= eventManager_TrainingRecognitionCompleted;
				eventManager.StatisticRefreshNeeded -= eventManager_StatisticRefreshNeeded;
				eventManager.SupplierStatisticCompleted -= eventManager_SupplierStatisticCompleted;
				eventsSetted = false;
			}
		}

		/// <summary>
		/// The page is captured before ClearControls, so RefreshView can restore it. Layout is
		/// suspended around the clear and rebuild so the panel is not repainted for each removed
		/// child.
		/// </summary>
		public void InitializeControl(bool fromButton, bool fromProfileLoading, bool fromTabChange)
		{
			SuspendLayout();

			_lastSelectedPage = listSwitcherControl1.CurrentPage;

			ClearControls();

			InitializeTrainingList(fromProfileLoading);

			ResumeLayout();
		}

		/// <summary>
		/// Clear some field and data
		/// </summary>
		public void ClearControls()
		{
			pElements.SuspendLayout();
			//dispose all controls in order to avoid returning to defective controls
			foreach (Control control in pElements.Controls.Cast<Control>().ToList())
			{
				// The loop walks a ToList snapshot because disposing a child removes it from
				// pElements.Controls, which would skip items in a live enumeration. An empty
				// pElements is also what lets DoWork proceed, since it returns early while any
				// child is present.
				control.Dispose();
			}
			pElements.Controls.Clear();

			pElements.ResumeLayout();
		}

        /// <summary>
        /// Resolves display names for the visible results, walking from the last item to the first.
        /// Each item has its own try/catch, so one failing cast or lookup is logged and the
        /// remaining items are still named.
        /// </summary>
        private void LoadSupplier(ListSwitcherControl.ListSelectionChangedEventArgs e)
        {
			SuspendLayout();

			var statisticService = ServiceFactory.Get<IStatisticService>();
			//alles von unten 
			for (int i = e.visibleObjects.Count - 1; i >= 0; i--)
			{
				try
				{
					var sm = (StatisticMonitorResult)e.visibleObjects[i];

					statisticService.SetNameForStatisticResult(sm);
				}
				catch (Exception ex)
				{
					_log.Error(ex);
				} 
			}

			ResumeLayout(false);
		}


        #region Warnings
        /// <summary>
        /// Used as the ChangeDelegate of routing warnings. It opens the routed-supplier form
        /// modelessly for this supplier, so Show returns immediately.
        /// </summary>
        public void ChangeRoutedSupplierWarning(Supplier supplier, Profile profile, Warning warning)
        {
            var supplierForm = new frmRoutedSuppliers();

            supplierForm.Initialize(supplier, WorkingObject.Instance);
            supplierForm.Show();
        }

		/// <summary>
		/// Nimmt den Absender neuen Namen aus der routings-Tabelle
		/// </summary>
		/// <param name="supplier"></param>
		/// <param name="profile"></param>
		/// <param name="warning"></param>
        public void SolveRoutedSupplierWarning(Supplier supplier, Profile profile, Warning warning)
        {
            // Used as the SolvingDelegate. WarningObject must be a RoutedSupplier, otherwise the
            // cast throws. Each conflicted name that is present replaces the stored one, and the
            // route is then persisted through SupplierManagement.
            var auto = (RoutedSupplier)warning.WarningObject;
            if (!String.IsNullOrEmpty(auto.RouteFromNameConflicted)) auto.RouteFromName = auto.RouteFromNameConflicted;
            if (!String.IsNullOrEmpty(auto.RouteToNameConflicted)) auto.RouteToName = auto.RouteToNameConflicted;
            WorkingObject.Instance.MainManager.SupplierManagement.UpdateRoutedSupplier(auto);
        }

        /// <summary>
        /// Prüft Verschiedene Dinge
        /// 1. Ist im Absender-Routing eine Namensänderung Vorhanden. -> Diese wird dann den Absender (waiting2export) angezeigt.
        /// </summary>
        public void FillSupplierWarnings(Supplier supplier, Profile profile)
        {
            // Warnings are rebuilt only when the header QS config is active and an active sender
            // address-connection configuration exists. In every other case supplier.Warnings keeps
            // whatever it held before. Any failure is logged and rethrown to the caller.
            var hqm = new HeaderQsManager {HeaderConfig = profile.QsConfig.HeaderConfig};
            if(!hqm.HeaderConfig.Active) return;
            try
			{
				var addressService = Kernel.Instance.Get<IAddressService>();
				AddressConnectionConfiguration acc = addressService.GetAddressConnectionConfiguration(-1, profile.Id, AddressType.Sender);

				if (acc == null ) return;

                if (acc.Active)
                {
                    #region Absender-Routing-Konflikte

					// The list is replaced, not appended to, so calling this again for the same
					// supplier does not accumulate duplicate warnings.
					supplier.Warnings = new List<Warning>();

					List<Profile> cProfiles = WorkingObject.Instance.MainManager.ProfileService.GetAllActiveProfiles();

					// Fills RoutedSuppliersForProfiles for all active profiles, but only the entry
					// of the passed profile is examined below.
					WorkingObject.Instance.MainManager.SupplierManagement.FillRoutedSuppliers(supplier, cProfiles);

					if (supplier.RoutedSuppliersForProfiles.ContainsKey(profile.Id))
                    {
                        foreach (RoutedSupplier xy in supplier.RoutedSuppliersForProfiles[profile.Id])
                        {
                            if (xy.Conflict)
                            {
                                // The from side wins when its conflicted name is set; otherwise
                                // the to side is reported. For example, if RouteFromNameConflicted
                                // is "B", then from is RouteFromName, to is "B", and orig is
                                // RouteFrom.
                                string from = "", to = "", orig = "";
                                if (!String.IsNullOrEmpty(xy.RouteFromNameConflicted))
                                {
                                    from = xy.RouteFromName;
                                    to = xy.RouteFromNameConflicted;
                                    orig = xy.RouteFrom;
                                }
                                else
                                {
                                    from = xy.RouteToName;
                                    to = xy.RouteToNameConflicted;
                                    orig = xy.RouteTo;
                                }
                                // The text concatenates the translated parts with the sender
                                // number and the old and new names. The solving delegate adopts
                                // the new names when the user accepts them.
                                var w = new Warning {
                                    WarningText = TranslationService.Translate(TranslationKeys.Absender_Routing, "Bitte Absender-Routing überprüfen.") + " " +
                                                   String.Format(TranslationService.Translate(TranslationKeys.Absender_änderung, "Beim Absender {0} wurde folgendes geändert:"), orig) + ":" + Environment.NewLine +
                                                  TranslationService.Translate(TranslationKeys.Absender_änderung_3, "Name (alt)") + ": "+ from + Environment.NewLine +
                                                  TranslationService.Translate(TranslationKeys.Absender_änderung_4,"Name (Neu)") + ": "+ to + Environment.NewLine +
                                                  TranslationService.Translate(TranslationKeys.Übernehmen_oder_KR_anpassen,"Sie können die Änderungen übernehmen oder das Kreditoren-Routing anpassen."),
                                    WarningState = WarningState.Trained,
                                    WarningObject = xy,
                                    ChangeDelegate = ChangeRoutedSupplierWarning,
                                    SolvingDelegate = SolveRoutedSupplierWarning
                                };
								supplier.Warnings.Add(w);
                            }
                        }
                    }
                    #endregion
                    #region Dokumente falschen Absender zugeordnet

                    // The connection is opened once here and used by both queries below.
                    hqm.HeaderConfig.Connection.OpenConnection();
                    // Finds documents whose recognised sender is this supplier's number but whose
                    // completed sender differs, meaning another sender's documents were recognised
                    // as this one. Table and column names come from the header config; only the
                    // number is passed as a parameter.
                    string sqlCheck = "select c." + hqm.HeaderConfig.SupplierColumn + " as erfasst, r." + hqm.HeaderConfig.SupplierColumn + " as erkannt from " +
									 hqm.HeaderConfig.RecognitionTable + " r, " + hqm.HeaderConfig.CompletionTable + " c where r." + hqm.HeaderConfig.SupplierColumn + " = @supNum and" +
                                     " c." + hqm.HeaderConfig.IdColumnName + " = r." + hqm.HeaderConfig.IdColumnName + " and r." + hqm.HeaderConfig.SupplierColumn + " <> c." + hqm.HeaderConfig.SupplierColumn;
                    sqlCheck = sqlCheck.AdjustSqlCommandForOracle(hqm.HeaderConfig.Connection.Connection);
                    bool conflictFound = false;
                    using (IDbCommand cmd = Statics.GetCommand(sqlCheck, hqm.HeaderConfig.Connection))
                    {
						DbParameter numberParameter = Database.GetDbParameter("supNum", supplier.CustomerSupplierNumber, hqm.HeaderConfig.Connection.Connection);
						cmd.Parameters.Add(numberParameter);

						using (IDataReader rd = cmd.ExecuteReaderWithRetry())
						{
							// A single row is enough to flag the conflict; the loop still reads
							// every row.
							while (rd.Read())
							{
								conflictFound = true;
								supplier.HasSupplierConflict = true;
							}
						}
                    }
                    // This warning has no delegates, so the entry offers no change or solve
                    // action.
                    if (conflictFound)
                    {
                        var w = new Warning
                        {
                            WarningText = TranslationService.Translate(TranslationKeys.Dokumente_falschen_Absender_zugeordnet,"Dokumente eines anderen Kreditor wurden fälschlicherweise auf diese Kreditorennummer erkannt.") + " " + Environment.NewLine +
                                          TranslationService.Translate(TranslationKeys.An_Valreza_Support_wenden,"Bitte an den Valreza Support wenden."),
                            WarningState = WarningState.Trained
                        };
						supplier.Warnings.Add(w);
                    }


                    #endregion
                    #region Absender falsch erkannt
                    // The reverse check: documents completed under this number but recognised as
                    // another sender. The id column is also returned as Dateiname to list the
                    // affected files.
                    sqlCheck = "select c." + hqm.HeaderConfig.SupplierColumn + " as erfasst, r." + hqm.HeaderConfig.SupplierColumn + " as erkannt, c." + hqm.HeaderConfig.IdColumnName + " as Dateiname from " +
							   hqm.HeaderConfig.RecognitionTable + " r, " + hqm.HeaderConfig.CompletionTable + " c where c." + hqm.HeaderConfig.SupplierColumn + " = @supNum and" +
                               " c." + hqm.HeaderConfig.IdColumnName + " = r." + hqm.HeaderConfig.IdColumnName + " and r." + hqm.HeaderConfig.SupplierColumn + " <> c." + hqm.HeaderConfig.SupplierColumn;
                    sqlCheck = sqlCheck.AdjustSqlCommandForOracle(hqm.HeaderConfig.Connection.Connection);
					// Maps each wrongly recognised number to its file ids. Rows ("200","a"),
					// ("200","b") and ("300","c") give {"200":["a","b"], "300":["c"]}.
					supplier.WrongSupplierFiles = new Dictionary<string, List<string>>();
					conflictFound =  false;
					bool corrected = false; // wenn der absender durch Routing angepasst wird

					using (IDbCommand cmd = Statics.GetCommand(sqlCheck, hqm.HeaderConfig.Connection))
					{
						DbParameter numberParameter = Database.GetDbParameter("supNum", supplier.CustomerSupplierNumber, hqm.HeaderConfig.Connection.Connection);
						cmd.Parameters.Add(numberParameter);

						using (IDataReader rd = cmd.ExecuteReaderWithRetry())
						{
							while (rd.Read())
							{
								// A DBNull value turns into an empty string through ToString and
								// is skipped by the check below.
								string recognized = rd["erkannt"] != null ? rd["erkannt"].ToString() : "";
								if (!string.IsNullOrEmpty(recognized))
								{
									if (!supplier.WrongSupplierFiles.ContainsKey(recognized))
									{
										supplier.WrongSupplierFiles.Add(recognized, new List<string>());
									}
									supplier.WrongSupplierFiles[recognized].Add(rd["Dateiname"].ToString());
									// prüfen ob es für diesen Absender ein Routing gibt
									if (supplier.RoutedSuppliersForProfiles.ContainsKey(profile.Id))
									{
										// A row counts as corrected when an active route from the
										// recognised number exists for this profile. Only
										// uncorrected rows raise the conflict, although every row
										// is still listed in WrongSupplierFiles.
										corrected =
											supplier.RoutedSuppliersForProfiles[profile.Id].Any(
												c => c.RouteFrom == recognized && c.Active);
									}
									if (!corrected)
									{
										conflictFound = true;
										supplier.HasSupplierConflict = true;
									}
								}
							}
						}
					}

					// This warning uses the Waiting2Export state and offers only the change
					// action.
					if (conflictFound)
					{
						var w = new Warning
						{
							WarningText = TranslationService.Translate(TranslationKeys.Absendernummern_falsch_erkannt,"Es wurden Absendernummern falsch erkannt."),
							WarningState = WarningState.Waiting2Export,
							ChangeDelegate = ChangeRoutedSupplierWarning,
						};
						supplier.Warnings.Add(w);
					}
					#endregion
					#region Bedingtes Routing
					// Any active route for the profile, whether or not it is conflicted, adds an
					// informational Untrained warning.
					corrected = false;
					if (supplier.RoutedSuppliersForProfiles.ContainsKey(profile.Id))
					{
						corrected = supplier.RoutedSuppliersForProfiles[profile.Id].Any(c => c.Active);
					}
                    if (corrected)
                    {
						var w = new Warning
						{
							WarningText = TranslationService.Translate(TranslationKeys.Umgeleitete_Absender_vorhanden,"Es sind umgeleitete Absender vorhanden."),
							WarningState = WarningState.Untrained,
							ChangeDelegate = ChangeRoutedSupplierWarning,
						};
						supplier.Warnings.Add(w);
					}
					#endregion

				}
			}
            catch(Exception ex)
			{
                // The error is logged and rethrown, so the caller decides how to report it.
                if (_log.IsErrorEnabled) _log.Error(ex);
                throw;
			}
		}

		#endregion

		#region Other methods

		/// <summary>
		/// Runs the same path as clicking the reload button with a null sender; the Ctrl check
		/// there still applies to a programmatic call.
		/// </summary>
		public void Refresh()
        {
			btnReload_Click(null, new EventArgs());
        }

        #endregion

        #region Buttons

        /// <summary>
        /// Ctrl alone triggers a full statistic recalculation before reloading; Ctrl combined with
        /// Shift gives a different ModifierKeys value and does not. The recalculation runs before
        /// the busy check, so it happens even when the reload itself is then skipped.
        /// </summary>
        private void btnReload_Click(object sender, EventArgs e)
		{
			DebugCTTools.WriteLine4Debug("TrainingListControl.btnReload_Click"); 

			bool controlIsShiftPressed = ModifierKeys == (Keys.Control) || ModifierKeys == (Keys.ControlKey);
			if (controlIsShiftPressed)
			{
				// recalculate quote data
				RefreshStatisticData();
            }

			try
			{
			
				_forceRefresh = true;
				// A busy worker ends the click without queueing; the wait message appears only
				// under a debugger.
				if (backgroundWorker1.IsBusy)
				{
					if (Debugger.IsAttached)
					{
						WorkingObject.Instance.LearningForm.ShowMessage("Bitte warten. Daten werden geladen!");
					}
					return;
				}
                
                var learningSettings = Kernel.Instance.Get<LearningSettings>();
	            // Without workflow, completion data is imported before the list is reloaded. When
	            // any archive id failed, the error messages are reduced to distinct texts before
	            // they are logged on the learning form.
	            if (!learningSettings.UseWorkflow)
                {
					IStatisticService statisticService = Kernel.Instance.Get<IStatisticService>();
					CompletionImportResult importResult = statisticService.ImportCompletionData(WorkingObject.Instance.ChosenProfile, false);

					if (importResult.ArchiveIdsWithError != null &&
						importResult.ArchiveIdsWithError.Count > 0)
					{
						List<string> distinctErrorMessages = importResult.ErrorMessages.Distinct().ToList();
						WorkingObject.Instance.LearningForm.LogErrors(distinctErrorMessages);
					}
                }

				// Measures the time from the click to RunWorkerCompleted, where it is stopped.
				_refreshButtonClicked_SW = new Stopwatch();
				_refreshButtonClicked_SW.Start();
				InitializeControl(true, false, false);
			}
            catch (Exception ex)
			{
				HandleException(ex);
			}
        } 

        #endregion

        #region Exceptionhandling
        /// <summary>
        /// Logs first, then delegates to the base handler.
        /// </summary>
        private void HandleException(Exception ex)
        {
            if (_log.IsErrorEnabled) _log.Error(ex);
            base.HandleException(ex, false);
        }
        #endregion

        #region ListSwitcherControl event

        /// <summary>
        /// Names are loaded only on a page change, and only when the first visible object is
        /// exactly a StatisticMonitorResult; subclasses fail the GetType comparison.
        /// </summary>
        private void listSwitcherControl1_ListSelectionChanged(object sender, ListSwitcherControl.ListSelectionChangedEventArgs e)
        {
            try
            {
				if(e.SelectedPageChanged)
				{
					if (e.visibleObjects != null
						&& e.visibleObjects.Count > 0
						&& e.visibleObjects[0].GetType() == typeof (StatisticMonitorResult))
					{
						LoadSupplier(e);
					}
				}
            }
			catch (Exception ex)
			{
				HandleException(ex);
			}
        }

        #endregion

		#region Background

        /// <summary>
        /// The full loaded list. DoWork replaces the reference wholesale instead of editing it, and
        /// the event handlers and RunFilter read it.
        /// </summary>
        private List<StatisticMonitorResult> _statisticMonitorResults = new List<StatisticMonitorResult>();
        /// <summary>
        /// Output of RunFilter and the input to the switcher's Items. Until the first successful
        /// filter it is an empty list.
        /// </summary>
        private List<StatisticMonitorResult> _filteredResults = new List<StatisticMonitorResult>();
        private Stopwatch _refreshButtonClicked_SW;

        /// <summary>
        /// Runs on the worker thread. It exits early when the control is disposed, no profile is
        /// chosen, pElements still holds entries (InitializeControl clears them first), or
        /// cancellation is flagged.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
		{
            try
            {
                if (IsDisposed || Disposing)
                {
                    return;
                }

                Profile chosenProfile = WorkingObject.Instance.ChosenProfile;
                if (chosenProfile == null)
                {
                    return;
                }

                if (pElements.Controls.Count != 0) return;
                if (e.Cancel) return;

                Stopwatch sw = new Stopwatch();
                sw.Start();

                var statisticMonitorServices = new List<StatisticMonitorResult>();

                string progressMessage = TranslationService.Translate(TranslationKeys.Lade_Absenderliste, "Lade Absenderliste") + "...";
                // Progress is reported at 0, 70, 99 and 100. ProgressChanged runs on the thread
                // that started the worker, so it can update the learning form.
                backgroundWorker1.ReportProgress(0, progressMessage);

                List<int> selectedClientIds = WorkingObject.Instance.SelectedClientIds;
                var supplierStatisticService = Kernel.Instance.Get<ISupplierStatisticService>();
                // get from database: 
                // nur für den Mandanten
                var suppliersWithoutQs = supplierStatisticService.GetVisibleSuppliersWithoutQs(
                    chosenProfile, 
                    selectedClientIds,
                    new List<AddressType>() {AddressType.Inbasket, AddressType.Classification, AddressType.SenderWithinClassification}, 
                    2000000);

                // A null result from the service leaves the list empty, and RunFilter then reports
                // that there is nothing to show.
                if (suppliersWithoutQs != null)
                {
                    statisticMonitorServices.AddRange(suppliersWithoutQs);
                }

                backgroundWorker1.ReportProgress(70, progressMessage);
                sw.Stop();
                sw.Start();

                if (e.Cancel) return;

                backgroundWorker1.ReportProgress(99, progressMessage);
                if (e.Cancel) return;

                sw.Stop();
                // Reset means the elapsed time reported below covers only the assignment that
                // follows, not the database fetch above it.
                sw.Reset();
                sw.Start();
                // Publishing by reference assignment means readers on the UI thread see either the
                // old list or the new one, never a partly filled list.
                _statisticMonitorResults = statisticMonitorServices;
                sw.Stop();

                string timerMessage = "";
                // The timing suffix on the final progress message is added only on developer PCs.
                if (AF.Common.Tools.DebugTools.IsDeveloperPC())
                {
                    timerMessage = string.Format(" ({0}ms)", sw.ElapsedMilliseconds);
                }

                string message = string.Format("Load {0} StatisticMonitorResults in {1}ms", _statisticMonitorResults.Count, sw.ElapsedMilliseconds);
                DebugCTTools.WriteLine4Debug(message);
                _log.Info(message);

                backgroundWorker1.ReportProgress(100, TranslationService.Translate(TranslationKeys.Lade_Absenderliste_abgeschlossen, "Laden der Absender abgeschlossen.") + timerMessage);

                // Called from the worker thread; RefreshView reads the search box and updates the
                // switcher through Invoke. Its return value is not used here.
                RefreshView();
            }
            catch (ObjectDisposedException ode)
            {
                _log.Warn(ode);
            }
            catch (Exception ex)
            {
                _log.Error(ex);

                // The error dialog appears only on valreza PCs; elsewhere load failures are only
                // logged.
                if (AF.Common.Tools.DebugTools.IsValrezaPC())
                {
                    IExceptionHandler iExceptionHandler = Kernel.Instance.Get<IExceptionHandler>();
                    iExceptionHandler.HandleException(TranslationService.Translate(TranslationKeys.Fehler_beim_Laden_Absender, "Fehler beim Laden der Absender"), ex);
                }
            }
			finally
			{
				// The flags are reset on every exit path, including the early returns at the top.
				_threadAbort = false;
				_forceRefresh = false;
			}
        }

        /// <summary>
        /// Returns false when RunFilter has nothing to show, which happens before any load or when
        /// the search is too short. A completed refresh also falls through to false, and true comes
        /// only from the branch where the switcher was disposed between the two checks. No caller
        /// in this file uses the result.
        /// </summary>
        private bool RefreshView()
        {
            if (!RunFilter())
                return false;

            if (!IsDisposed && !listSwitcherControl1.IsDisposed && !listSwitcherControl1.Disposing)
            {
                // doRefresh is only run through Invoke below, so on the UI thread InvokeRequired
                // is false and the second branch runs; only that branch also sets ListControl.
                Action doRefresh = () =>
                {
                    try
                    {
                        if (listSwitcherControl1.IsDisposed || listSwitcherControl1.Disposing) return;
                        var refreshSW = new Stopwatch();
                        refreshSW.Start();
                        if (listSwitcherControl1.InvokeRequired)
                        {
                            {
                                listSwitcherControl1.Invoke(new Action<Control>(c =>
                                {

                                    listSwitcherControl1.ListPanel = pElements.Controls;
                                    listSwitcherControl1.TypeOfPanelToCreate = typeof(TrainingListEntryControl);

                                    // A null filtered list becomes an empty one, so the switcher
                                    // is always given a list.
                                    var objectList = _filteredResults != null ? _filteredResults.Cast<object>().ToList() : new List<object>();
                                    listSwitcherControl1.Items = objectList;

                                    // Sorting before the page is restored makes the restored page
                                    // show the sorted order.
                                    SortStatisticMonitorResultList();

                                    // Restores the page captured in InitializeControl.
                                    listSwitcherControl1.CurrentPage = _lastSelectedPage;
                                }));
                            }
                        }
                        else
                        {
                            listSwitcherControl1.ListPanel = pElements.Controls;
                            listSwitcherControl1.TypeOfPanelToCreate = typeof(TrainingListEntryControl);
                            listSwitcherControl1.ListControl = pElements;

                            var objectList = _filteredResults != null ? _filteredResults.Cast<object>().ToList() : new List<object>();
                            listSwitcherControl1.Items = objectList;

                            SortStatisticMonitorResultList();

                            listSwitcherControl1.CurrentPage = _lastSelectedPage;
                        }

                        refreshSW.Stop();
                        _log.InfoFormat("RefreshView in {0}ms", refreshSW.ElapsedMilliseconds);

                    }
                    catch (Exception ex)
					{
                        // Errors inside the UI delegate are logged here, so Invoke does not
                        // rethrow them to the worker.
                        _log.Error(ex);
                    }

                };
                try
                {
                    if (!listSwitcherControl1.IsDisposed && !listSwitcherControl1.Disposing)
					{
                        listSwitcherControl1.Invoke(doRefresh);
                    }
					else
					{
                        return true;
                    }
                }
                catch (Exception ex)
				{
                    _log.Error(ex);
                }
            }

            return false;
        }

		/// <summary>
		/// Returns false without touching _filteredResults when nothing is loaded or the search is
		/// shorter than MinSearchTextLength, so the previous list stays visible. Every call also
		/// saves the current search text to the user settings.
		/// </summary>
		private bool RunFilter()
		{
			if(!_statisticMonitorResults.Any())
				return false;

			string searchPhrase = string.Empty;
			// The text box is read through Invoke when RunFilter runs on the worker thread.
			if (txtSearch.InvokeRequired)
			{
				txtSearch.Invoke(new Action<Control>((c) =>
				{
					searchPhrase = c.Text;
				}), txtSearch);
			}
			else
			{
				searchPhrase = txtSearch.Text;
			}

			UpdateTrainingUserSettings(searchPhrase);

			if (!string.IsNullOrWhiteSpace(searchPhrase))
			{
				if (searchPhrase.Length < MinSearchTextLength)
					return false;

				Stopwatch sw = new Stopwatch();
				sw.Start();

				// Matching is case-insensitive by upper-casing both sides. The phrase is split on
				// spaces by SplitQuotedText; every token must occur in at least one of number,
				// name, additional text or comment. For "MÜLLER 100" a row with name "Müller GmbH"
				// and number "1005" matches, while a row with only the name does not.
				_filteredResults = new List<StatisticMonitorResult>();

				var filterPhrase = searchPhrase.ToUpper();
				var allFilterPhrases = SplitQuotedText.Split(filterPhrase, ' ').ToList();

				foreach (StatisticMonitorResult sm in _statisticMonitorResults)
				{
					// With the full-trained filter on, a result is skipped when it has no
					// threshold warning and a recognition above zero, when it has no
					// early-training files, or when its warning is ignored. For example, warning
					// "", 80 percent and 5 early files is skipped.
					if (_ignoreFullTrainedSuppliers)
					{
						if ((string.IsNullOrEmpty(sm.TresholdWarning) && sm.RecognitionPercent > 0) || sm.FileCountEarlyTraining == 0)
						{
							continue;
						}

						if (sm.IgnoreSupplierWarning)
						{
							continue;
						}
					}
					
					if (_ignoreSendersWithoutNotExportedDocuments)
					{
						if (sm.FileCountNotExported <= 0)
						{
							continue;
						}
					}

					// Number has no null fallback here; only Name, AdditionalSearchText and
					// Comment fall back to empty text.
					var number = sm.Number.ToUpper();
					var name = sm.Name != null ? sm.Name.ToUpper() : String.Empty;
					var addText = sm.AdditionalSearchText != null ? sm.AdditionalSearchText.ToUpper() : String.Empty;
					var comment = sm.Comment != null ? sm.Comment.ToUpper() : String.Empty;

					bool allowShow = true;

					foreach (var phrase in allFilterPhrases)
					{
						// Empty tokens, such as those produced by double spaces, are ignored
						// instead of rejecting every row.
						if (string.IsNullOrWhiteSpace(phrase))
						{
							continue;
						}
						
						if (!number.Contains(phrase) &&
							!name.Contains(phrase) &&
							!addText.Contains(phrase) &&
							!comment.Contains(phrase))
						{
							allowShow = false;
							break;
						}
					}

					if (allowShow)
					{
						_filteredResults.Add(sm);
					}
				}

				sw.Stop();
				if (AF.Common.Tools.DebugTools.IsDeveloperPC())
				{
					string timerMessage = string.Format("Filtered by Searchtext:'{0}' in {1}ms", searchPhrase, sw.ElapsedMilliseconds);
					if (Debugger.IsAttached)
					{
						WorkingObject.Instance.LearningForm.ShowMessage(timerMessage);
					}
					DebugCTTools.WriteLine4Debug("TrainingListControl: " + timerMessage);
				}
			}
			else
			{
				// Without a search text, the full list is copied and only the two toggle filters
				// apply. This branch tests the warning with IsNullOrWhiteSpace, where the search
				// branch uses IsNullOrEmpty.
				_filteredResults = _statisticMonitorResults.ToList();
				if (_ignoreFullTrainedSuppliers)
				{
					var sw = new Stopwatch();
					sw.Start();
					_filteredResults = _filteredResults.Where(c => !string.IsNullOrWhiteSpace(c.TresholdWarning) || c.RecognitionPercent == 0)
						.Where(c => !c.IgnoreSupplierWarning)
						.Where(c => c.FileCountEarlyTraining > 0)
						.ToList();
					sw.Stop();
					if (Debugger.IsAttached)
					{
						string timerMessage = string.Format("IgnoreFullTrainedSuppliers {0}ms", sw.ElapsedMilliseconds);
						WorkingObject.Instance.LearningForm.ShowMessage(timerMessage);
					}
				}
				if (_ignoreSendersWithoutNotExportedDocuments)
				{
					_filteredResults = _filteredResults.Where(c => c.FileCountNotExported > 0).ToList();
				}
			}
			return true;
		}

		/// <summary>
		/// Load, change and save of the search text. Failures are only logged, so filtering
		/// continues even if the settings cannot be stored.
		/// </summary>
		private void UpdateTrainingUserSettings(string searchPhrase)
		{
			try
			{
				var trainingUserSettingsService = Kernel.Instance.Get<ITrainingUserSettingsService>();
				var trainingUserSettings = trainingUserSettingsService.Load();

				trainingUserSettings.LastTrainingListSearch = searchPhrase;

				trainingUserSettingsService.Save(trainingUserSettings);
			}
			catch (Exception exc)
			{
				_log.Error(exc);
			}
		}

		/// <summary>
		/// Puts the saved search text into the box at construction; failures are logged and the box
		/// stays as it was.
		/// </summary>
		private void LoadTrainingUserSettings()
		{
			try
			{
				var trainingUserSettingsService = Kernel.Instance.Get<ITrainingUserSettingsService>();
				TrainingUserSettings trainingUserSettings = trainingUserSettingsService.Load();

				txtSearch.Text = trainingUserSettings.LastTrainingListSearch;
			}
			catch (Exception exc)
			{
				_log.Error(exc);
			}
		}

		/// <summary>
		/// Read once from the profile, default 1, and fixed to 1 when no profile is chosen. With a
		/// value of 3, typing "ab" makes RunFilter return false and the list keeps its old
		/// contents.
		/// </summary>
		protected int MinSearchTextLength
		{
			get
			{
				if (!_minSearchTextLength.HasValue)
				{
                    if(WorkingObject.Instance.ChosenProfile != null)
					    _minSearchTextLength = WorkingObject.Instance.ChosenProfile.GetCustomSettingValue(ProfileCustomSettingConstants.MinSearchTextLengthForTrainingList, 1);
                    else
                    {
                        _minSearchTextLength = 1;
                    }
				}
				return _minSearchTextLength.Value;
			}
		}

		/// <summary>
		/// Runs on the starting thread when DoWork ends. It stops the reload stopwatch and shows
		/// the total time only with a debugger attached.
		/// </summary>
		private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
            try
            {
                if (e.Cancelled)
                {
                    return;
                }

                if (_refreshButtonClicked_SW != null)
                {
                    _refreshButtonClicked_SW.Stop();
                    if (Debugger.IsAttached)
                    {
                        string message = string.Format("Finished BackgroundWorker in {0}ms", _refreshButtonClicked_SW.ElapsedMilliseconds);
                        WorkingObject.Instance.LearningForm.ShowMessage(message);
                    }
                }
            }
            catch (Exception exc)
            {
                HandleException(exc);
            }
		}

		/// <summary>
		/// With the untranslated defaults, "Lade Absenderliste..." at 70 becomes "Lade
		/// Absenderliste...70%", while the final "Laden der Absender abgeschlossen." starts with
		/// "Laden" and is shown without a percentage.
		/// </summary>
		private void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			MainLearningControl learningForm = WorkingObject.Instance.LearningForm;
			try
			{
                if (e.UserState.ToString().StartsWith("Schritt 1") || e.UserState.ToString().StartsWith("Laden"))
				learningForm.ShowMessage(e.UserState.ToString());
				else learningForm.ShowMessage(e.UserState?.ToString() + e.ProgressPercentage + "%");
			}
			catch (Exception ex)
			{
				// A failure while formatting the message is shown on the same form instead of
				// being rethrown.
				learningForm.ShowMessage(ex.ToString(), true);
			}
		}

		/// <summary>
		/// Leaving the control while a load runs sets _threadAbort; DoWork clears it again in its
		/// finally block.
		/// </summary>
		private void TrainedSupplierListControl_Leave(object sender, EventArgs e)
		{
			if (backgroundWorker1.IsBusy)
			{
				_threadAbort = true;
			}
		}

		/// <summary>
		/// Disposes the worker and detaches the event-manager handlers, so the event manager no
		/// longer calls into this control, before base disposal runs.
		/// </summary>
		public void Dispose()
		{
			if (backgroundWorker1 != null) backgroundWorker1.Dispose();

			if (!DesignMode && !AF.Common.Tools.DebugTools.IsVisualStudio) UnSetEvents();

			base.Dispose();
		}

		/// <summary>
		/// The switcher creates one TrainingListEntryControl per visible item, as set by
		/// TypeOfPanelToCreate. This binds each one to its result; a RelatedObject of another type
		/// is passed on as null.
		/// </summary>
		private void listSwitcherControl1_PanelControlAdded(object sender, PanelControlAddedEventArgs e)
		{
			try
			{
				if ((e.Control as TrainingListEntryControl) != null)
				{
					StatisticMonitorResult sm = e.RelatedObject as StatisticMonitorResult;
					TrainingListEntryControl tlec = (e.Control as TrainingListEntryControl);
					tlec.InitializeOrRefresh(sm, false);
				}
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

		#endregion

		#region txtSearch
        /// <summary>
        /// Filtering and refreshing run synchronously on the UI thread for the whole loaded list.
        /// </summary>
        private void txtSearch_TextChanged(object sender, EventArgs e)
		{
			RefreshView();
		}
		#endregion

		#region Sonstige Buttons

		private void btnOther_Click(object sender, EventArgs e)
		{
			try
			{
				// Aligns the menu's right edge with the button's right edge just below it. With
				// the designer sizes, a 23-pixel button and a 346-pixel menu give an offset of
				// (-323, 23).
				var pointToScreen = btnOther.PointToScreen(new Point(btnOther.Width - contextMenuStrip1.Width, btnOther.Height)); //contextmenu geht sonst auf links raus!
				contextMenuStrip1.Show(pointToScreen);
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}


		/// <summary>
		/// The client filter changes which clients are loaded, so confirming the dialog triggers a
		/// full reload.
		/// </summary>
		private void mandantenfilterToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				using (ClientsToCompleteForm form = new ClientsToCompleteForm(Kernel.Instance.Get<ILearningToolSession>()))
				{
					form.StartPosition = FormStartPosition.CenterParent;
					if (form.ShowDialog() == DialogResult.OK)
					{
						btnReload_Click(btnReload, new EventArgs());
					}
				}
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

		/// <summary>
		/// Opens the document monitor through its helper; errors go to HandleException.
		/// </summary>
		private void btnDocumentMonitor_Click(object sender, EventArgs e)
		{
			try
			{
				var dmhelper = new DocumentMonitorHelper();
				dmhelper.ShowDocumentMonitor();
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

		#endregion

		#region Events

		/// <summary>
		/// All three event-manager events route to RefreshSenderStatistic with the event's
		/// supplier.
		/// </summary>
		private void eventManager_StatisticRefreshNeeded(object sender, TrainingEventArgs e)
		{
			RefreshSenderStatistic(e.Supplier);
		}

		private void eventManager_TrainingRecognitionCompleted(object sender, TrainingEventArgs e)
		{
			RefreshSenderStatistic(e.Supplier);
		}

		private void eventManager_SupplierStatisticCompleted(object sender, TrainingEventArgs e)
		{
			RefreshSenderStatistic(e.Supplier);
		}

		/// <summary>
		/// Finds the loaded result whose Supplier has the same Id and passes it to
		/// ISupplierStatisticService.Refresh. A null supplier matches nothing, and no list refresh
		/// or re-sort is triggered here. Errors are only logged.
		/// </summary>
		private void RefreshSenderStatistic(Supplier supplier)
		{
			try
			{
				if (Disposing || IsDisposed || _statisticMonitorResults == null)
				{
					// closing program
					return;
				}
				StatisticMonitorResult statisticMonitorResult =
					_statisticMonitorResults.FirstOrDefault(c => c.Supplier != null && supplier != null && c.Supplier.Id == supplier.Id);

				if (statisticMonitorResult != null)
				{
					var statisticService = Kernel.Instance.Get<ISupplierStatisticService>();
					statisticService.Refresh(statisticMonitorResult);
				}
			}
			catch (Exception exc)
			{
				_log.Error(exc);
			}
		}

		#endregion

		#region Ui - Events

		/// <summary>
		/// Disposes the designer's components container, which owns contextMenuStrip1, then lets
		/// the base class dispose child controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Flips the full-trained filter. The menu text then names the opposite action, and the
		/// list is refiltered without reloading.
		/// </summary>
		private void synoTiallständigTrainiertenKreditorenAusblendenToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				var translatedTextHidden = TranslationService.Translate(TranslationKeys.Alle_Absender_ohne_Hinweis_ausbleden);
				var translatedTextShown = TranslationService.Translate(TranslationKeys.Alle_Absender_einblenden);

				_ignoreFullTrainedSuppliers = !_ignoreFullTrainedSuppliers;
				synoTiallständigTrainiertenAbsenderAusblendenToolStripMenuItem.Text = _ignoreFullTrainedSuppliers ? translatedTextShown : translatedTextHidden;

				RefreshView();
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

		/// <summary>
		/// After the service re-enables all warnings, the local flags are cleared too, so the next
		/// RefreshView shows the warnings without a reload.
		/// </summary>
		private void alleTrainingshinweiseWiederEinblendenToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Frage_Trainingshinweise_einblenden),
				_captionHinweis, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
			{
				var supService = Kernel.Instance.Get<ISupplierService>();

				supService.EnableAllSupplierWarnings();
				
				foreach (StatisticMonitorResult sm in _statisticMonitorResults)
				{
					sm.IgnoreSupplierWarning = false;
					if (sm.Supplier != null)
					{
						sm.Supplier.IgnoreWarning = false;
					}
				}

				RefreshView();
			}
		}

		/// <summary>
		/// The splash screen closes in finally even if the analysis throws, and the exception then
		/// propagates to the click handler. The CSV dialog opens only after the splash is gone.
		/// Profile settings default to a non-global master-data check and 28 days to keep.
		/// </summary>
		private void ExportTopSenderStatistic()
		{
			var statisticService = Kernel.Instance.Get<IStatisticService>();
            DataTable analyzed = null;
			try
			{
                LoadingSplashScreen.ShowSplashScreen();
				var translationService = Kernel.Instance.Get<ITranslationService>();
				var message = translationService.Translate(TranslationKeys.Bitte_warten_Sie_einen_Moment);
                LoadingSplashScreen.SetStatus(message, 0, true);

                var profile = WorkingObject.Instance.ChosenProfile;

                bool globalMDCheck = profile.GetCustomSettingValue(ProfileCustomSettingConstants.MASTERDATA_SENDERNO_GLOBAL, false);
                var cleanUpDaysToKeep = profile.GetCustomSettingValue(ProfileCustomSettingConstants.CLEANUP_DAYS_TO_KEEP, 28);

                var topList = statisticService.GetTopSendersPerClient(globalMDCheck, cleanUpDaysToKeep);
                var analyzer = new TopSenderAnalyser();
                analyzed = analyzer.Analyze(globalMDCheck, topList);
            }
			finally
			{
                LoadingSplashScreen.CloseForm(false);
            }

            var topSenderCaption = TranslationService.Translate(TranslationKeys.TOP_Sender_Statistic, "TOP Absender Statistik");

            DataTableToCSVHelper.ExportAsCSVWithFileDialog(analyzed, topSenderCaption);
        }

		/// <summary>
		/// Requires at least one selected client. The date picker defaults to 28 days before now,
		/// and cancelling it shows a message instead of exporting.
		/// </summary>
		private void ExportFieldStatisticOverviewPerDocument()
		{
			var clientIds = WorkingObject.Instance.SelectedClientIds;
			if (clientIds.Count == 0)
			{
				string message = TranslationService.Translate(TranslationKeys.Keine_Mandanten_ausgewählt);
				MessageBoxAdapter.Show(message, _captionHinweis, MessageBoxButtons.OK);
				return;
			}


			DateTime defaultDate = DateTime.Now.Subtract(TimeSpan.FromDays(28));
			string caption = TranslationService.Translate(TranslationKeys.Feldinformation_Datum_ab);
			DateTime? chosenDate = DateTimePickerDialog.GetDateTime(caption, defaultDate);

			if (chosenDate.HasValue)
			{
				var service = Kernel.Instance.Get<IStatisticService>();
				var table = service.GetFieldStatisticOverviewPerDocument(clientIds, chosenDate.Value);

				string tableDescription = TranslationService.Translate(TranslationKeys.Feldinformation_pro_Dokument);
				DataTableToCSVHelper.ExportAsCSVWithFileDialog(table, tableDescription);
			}
			else
			{
				string message = TranslationService.Translate(TranslationKeys.Kein_Datum_angegeben);
				MessageBoxAdapter.Show(message, _captionHinweis, MessageBoxButtons.OK);
			}
		}

		/// <summary>
		/// getQuote selects the dialog caption, the service query and the export description
		/// together: the per-sender quote when true, per-document details when false.
		/// </summary>
		private void ExportDarkProcessingInformations(bool getQuote)
		{
			var clientIds = WorkingObject.Instance.SelectedClientIds;
			if (clientIds.Count == 0)
			{
				string message = TranslationService.Translate(TranslationKeys.Keine_Mandanten_ausgewählt);
				MessageBoxAdapter.Show(message, _captionHinweis, MessageBoxButtons.OK);
				return;
			}


			DateTime defaultDate = DateTime.Now.Subtract(TimeSpan.FromDays(28));
			string caption;
			if (getQuote)
			{
				caption = TranslationService.Translate(TranslationKeys.Datum_Dunkelschaltungsquote);
			}
			else
			{
				caption = TranslationService.Translate(TranslationKeys.Datum_Dunkelschaltungsdetails);
			}
			DateTime? chosenDate = DateTimePickerDialog.GetDateTime(caption, defaultDate);

			if (chosenDate.HasValue)
			{
				var service = Kernel.Instance.Get<IStatisticService>();
				DataTable table;
				if(getQuote)
					table = service.GetDarkProcessingQuote(clientIds, chosenDate.Value);
				else
					table = service.GetDocumentDarkProcessingInfo(clientIds, chosenDate.Value);

				string tableDescription = getQuote ? 
					TranslationService.Translate(TranslationKeys.Dunkelschaltung_Quote_Absender) :
					TranslationService.Translate(TranslationKeys.Dunkelschaltung_Quote_Dokument);

				DataTableToCSVHelper.ExportAsCSVWithFileDialog(table, tableDescription);
			}
			else
			{
				string message = TranslationService.Translate(TranslationKeys.Kein_Datum_angegeben);
				MessageBoxAdapter.Show(message, _captionHinweis, MessageBoxButtons.OK);
			}
		}

		/// <summary>
		/// Hands out the selected client ids; when none are selected it shows the message and
		/// returns false.
		/// </summary>
		private bool GetClientFilter(out List<int> clientIds)
		{
			// export for current profile client
			clientIds = WorkingObject.Instance.SelectedClientIds;
			if (clientIds.Count == 0)
			{
				string message = TranslationService.Translate(TranslationKeys.Keine_Mandanten_ausgewählt);
				MessageBoxAdapter.Show(message, _captionHinweis, MessageBoxButtons.OK);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Wraps the sender-rule export so errors go to HandleException.
		/// </summary>
		private void kreditorenToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				ExportNumberOfTrainedRulesClients();
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

		/// <summary>
		/// Wraps the field-rule export so errors go to HandleException.
		/// </summary>
		private void felderToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				ExportNumberOfTrainedRulesFields();
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

		/// <summary>
		/// Clone copies the schema without rows, and every cell is rewritten as its ToString text
		/// with CRLF replaced by a space. "Line1\r\nLine2" becomes "Line1 Line2", while a lone LF
		/// or CR stays in place.
		/// </summary>
		private DataTable RemoveLineBreaks(DataTable originDataTable)
		{
            DataTable dt = originDataTable.Clone();

			foreach (DataRow row in originDataTable.Rows)
			{
				int i = 0;
                DataRow rowNewValues = dt.NewRow();
				foreach (object item in row.ItemArray)
				{
                    rowNewValues[i] = item.ToString().Replace("\r\n", " ");
					i += 1;
				}
                dt.Rows.Add(rowNewValues);
			}

            return dt;
		}

        /// <summary>
        /// Fetches the training overview for the selected clients and removes line breaks so each
        /// record stays on one CSV line. It writes the CSV only when rows exist and a target file
        /// was chosen, and reports each outcome in a message box.
        /// </summary>
        private void ExportTrainingOverview()
		{
            if (WorkingObject.Instance.SelectedClientIds.Count == 0)
            {
                string message = TranslationService.Translate(TranslationKeys.Keine_Mandanten_ausgewählt);
                MessageBoxAdapter.Show(message, _captionHinweis, MessageBoxButtons.OK);
                return;
            }

            List<int> clientIds;
            if (!GetClientFilter(out clientIds)) return;

            var service = Kernel.Instance.Get<IStatisticService>();
            var table = service.GetTrainingOverview(clientIds);

            DataTable table2 = RemoveLineBreaks(table);

			if (table2.Rows.Count > 0)
			{
				var csvWriter = new CSVWriter();
                 
				CSVImportExportSettings cis = CSVImportExportSettingsFactory.GetDefaultSettingsByDataTable(table2);
				csvWriter.Initialize(cis);

				string exportPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                // The proposed file name joins the menu text and the profile name, for example
                // "Trainingsübersicht_X" for a profile shown as X.
                string proposedFileName = trainingsübersichtToolStripMenuItem.Text + "_" + WorkingObject.Instance.ChosenProfile.DisplayName;
				string dialogCaption = TranslationService.Translate(TranslationKeys.CSV_Export);
                string targetFile = FileDialogs.SaveFile(dialogCaption, exportPath, "csv files (*.csv)|*.csv|All files (*.*)|*.*", proposedFileName);

				if (!String.IsNullOrWhiteSpace(targetFile))
				{
					csvWriter.WriteTableToFile(table2, targetFile, false);

					string template = TranslationService.Translate(TranslationKeys.Erfogreich_exportiert);
					string message = string.Format(template, targetFile);
                    MessageBoxAdapter.Show(message, _captionHinweis, MessageBoxButtons.OK);

					// The written file is opened automatically only on developer machines or with
					// a debugger attached.
					if (Debugger.IsAttached || AF.Common.Tools.DebugTools.IsDeveloperPC())
						Process.Start(targetFile);
				}
				else
				{
					string message = TranslationService.Translate(TranslationKeys.Export_abgebrochen);
                    MessageBoxAdapter.Show(message, _captionHinweis, MessageBoxButtons.OK);
				}
			}
			else
			{
				string message = TranslationService.Translate(TranslationKeys.Keine_Daten_vorhanden);
                MessageBoxAdapter.Show(message, _captionHinweis, MessageBoxButtons.OK);
			}
			
		}

        /// <summary>
        /// Same export flow as the training overview, without removing line breaks, using the
        /// field-rule counts and their own proposed file name.
        /// </summary>
        private void ExportNumberOfTrainedRulesFields()
		{
            if (WorkingObject.Instance.SelectedClientIds.Count == 0)
            {
                string message = TranslationService.Translate(TranslationKeys.Keine_Mandanten_ausgewählt);
                MessageBoxAdapter.Show(message, _captionHinweis, MessageBoxButtons.OK);
                return;
            }

			var clientIds = WorkingObject.Instance.SelectedClientIds;
            var service = Kernel.Instance.Get<IStatisticService>();
            var table = service.GetNumberOfTrainedRulesFields(clientIds);

			if (table.Rows.Count > 0)
			{
				var csvWriter = new CSVWriter();
				CSVImportExportSettings cis = CSVImportExportSettingsFactory.GetDefaultSettingsByDataTable(table);
				csvWriter.Initialize(cis);

				string exportPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                string dialogCaption = TranslationService.Translate(TranslationKeys.CSV_Export);
                string targetFile = FileDialogs.SaveFile(dialogCaption, exportPath, "csv files (*.csv)|*.csv|All files (*.*)|*.*", 
                    TranslationService.Translate(TranslationKeys.Anzahl_Regeln_Felder));

				if (!String.IsNullOrWhiteSpace(targetFile))
				{
					csvWriter.WriteTableToFile(table, targetFile, false);

                    string template = TranslationService.Translate(TranslationKeys.Erfogreich_exportiert);
                    string message = string.Format(template, targetFile);
                    MessageBoxAdapter.Show(message, _captionHinweis, MessageBoxButtons.OK);

					if (Debugger.IsAttached || AF.Common.Tools.DebugTools.IsDeveloperPC())
						Process.Start(targetFile);
				}
				else
				{
					string message = TranslationService.Translate(TranslationKeys.Export_abgebrochen);
					MessageBoxAdapter.Show(message, _captionHinweis, MessageBoxButtons.OK);
				}
			}
			else
			{
				string message = TranslationService.Translate(TranslationKeys.Keine_Daten_vorhanden);
				MessageBoxAdapter.Show(message, _captionHinweis, MessageBoxButtons.OK);
			}
		}

        /// <summary>
        /// Same export flow, using the per-client fingerprint rule counts and their own proposed
        /// file name.
        /// </summary>
        private void ExportNumberOfTrainedRulesClients()
		{
            if (WorkingObject.Instance.SelectedClientIds.Count == 0)
            {
                string message = TranslationService.Translate(TranslationKeys.Keine_Mandanten_ausgewählt);
                MessageBoxAdapter.Show(message, _captionHinweis, MessageBoxButtons.OK);
                return;
            }

			var clientIds = WorkingObject.Instance.SelectedClientIds;
            var service = Kernel.Instance.Get<IStatisticService>();
			var table = service.GetNumberOfTrainedFingerprintRulesForClients(clientIds);

			if (table.Rows.Count > 0)
			{
				var csvWriter = new CSVWriter();
				CSVImportExportSettings cis = CSVImportExportSettingsFactory.GetDefaultSettingsByDataTable(table);
				csvWriter.Initialize(cis);

				string exportPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                string dialogCaption = TranslationService.Translate(TranslationKeys.CSV_Export);
				string targetFile = FileDialogs.SaveFile(dialogCaption, exportPath, "csv files (*.csv)|*.csv|All files (*.*)|*.*",
                    TranslationService.Translate(TranslationKeys.Anzahl_Relegn_der_Kreditoren));

				if (!String.IsNullOrWhiteSpace(targetFile))
				{
					csvWriter.WriteTableToFile(table, targetFile, false);

                    string template = TranslationService.Translate(TranslationKeys.Erfogreich_exportiert);
                    string message = string.Format(template, targetFile);
                    MessageBoxAdapter.Show(message, _captionHinweis, MessageBoxButtons.OK);

					if (Debugger.IsAttached || AF.Common.Tools.DebugTools.IsDeveloperPC())
						Process.Start(targetFile);
				}
				else
				{
					string message = TranslationService.Translate(TranslationKeys.Export_abgebrochen);
					MessageBoxAdapter.Show(message, _captionHinweis, MessageBoxButtons.OK);
				}
			}
			else
			{
				string message = TranslationService.Translate(TranslationKeys.Keine_Daten_vorhanden);
				MessageBoxAdapter.Show(message, _captionHinweis, MessageBoxButtons.OK);
			}
		}

		private void benutzerfilterToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ShowUserFilter();
		}

		/// <summary>
		/// Confirming the user filter dialog reloads the list, just as the client filter does.
		/// </summary>
		private void ShowUserFilter()
		{
			try
			{
				ILearningToolSession learningToolSession = Kernel.Instance.Get<ILearningToolSession>();
				using (UserFilterForm form = new UserFilterForm(learningToolSession))
				{
					form.StartPosition = FormStartPosition.CenterParent;
					if (form.ShowDialog() == DialogResult.OK)
					{
						btnReload_Click(btnReload, new EventArgs());
					}
				}
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

		/// <summary>
		/// Exports the per-sender dark-processing quote.
		/// </summary>
		private void quoteProAbsenderToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				ExportDarkProcessingInformations(true);
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

		/// <summary>
		/// Exports per-document dark-processing information.
		/// </summary>
		private void informationenProDokumentToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				ExportDarkProcessingInformations(false);
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

		private void dunkelschaltungToolStripMenuItem_Click(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// Wraps the training overview export so errors go to HandleException.
		/// </summary>
		private void trainingsübersichtToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
                ExportTrainingOverview();
            }
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

		/// <summary>
		/// Wraps the per-document field information export so errors go to HandleException.
		/// </summary>
		private void feldinformationenProDokumentToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				ExportFieldStatisticOverviewPerDocument();
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

		/// <summary>
		/// Wraps the top-sender export so errors go to HandleException.
		/// </summary>
		private void tOPAbsenderToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				ExportTopSenderStatistic();
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

		/// <summary>
		/// The splash screen is closed both after the query and in the catch block, so a failing
		/// query does not leave it open.
		/// </summary>
		private void classificationKeywordsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				var clientIds = WorkingObject.Instance.SelectedClientIds;
				if (clientIds.Count == 0)
				{
					string message = TranslationService.Translate(TranslationKeys.Keine_Mandanten_ausgewählt);
					MessageBoxAdapter.Show(message, _captionHinweis, MessageBoxButtons.OK);
					return;
				}

				var service = Kernel.Instance.Get<IStatisticService>();

                LoadingSplashScreen.ShowSplashScreen();
                var translationService = Kernel.Instance.Get<ITranslationService>();
                var message2 = translationService.Translate(TranslationKeys.Bitte_warten_Sie_einen_Moment);
                LoadingSplashScreen.SetStatus(message2, 0, true);

				var table = service.GetClassificationKeywordsPerSender(clientIds);
                LoadingSplashScreen.CloseForm(false);

				string tableDescription = TranslationService.Translate(TranslationKeys.Klassifizierungs_Schluesselwoerter_pro_Absender);
				DataTableToCSVHelper.ExportAsCSVWithFileDialog(table, tableDescription); 
			}
			catch (Exception ex)
			{
                LoadingSplashScreen.CloseForm(false);
				HandleException(ex);
			}
		}

		/// <summary>
		/// Active reports are sorted by display name. Each menu item carries its report in Tag and
		/// is appended after the separator in the statistics submenu.
		/// </summary>
		private void FillReportList()
		{
            var reportService = ServiceFactory.Get<IReportService>();

			//Get all reports to view
			var reports = reportService.GetAll(false).Where(x => x.IsActive).OrderBy(x => x.DisplayName).ToList();

			foreach (var report in reports)
			{
				var item = new ToolStripMenuItem();
				item.Name = string.Format("report{0}ToolStripMenuItem", report.Id);
				item.Text = report.DisplayName;
				item.Tag = report;
				item.CheckOnClick = false;

				item.Click += ToolStripMenuItem_Click;
                
				statistikToolStripMenuItem.DropDownItems.Add(item);
			}
			toolStripSeparator1.Visible = reports.Count > 0;
        }

		/// <summary>
		/// The proposed name is the report's display name, an underscore, a timestamp in
		/// yyyyMMdd_HHmmss form and ".xlsx". The file is opened only if it exists after the report
		/// is created.
		/// </summary>
		private void ToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				var menuItem = sender as ToolStripMenuItem;
				var report = menuItem?.Tag as Report;

				if (report != null)
				{
					var reportService = ServiceFactory.Get<IReportService>();

					string date = DateTime.Now.ToString("yyyyMMdd_HHmmss");
					string proposedName = report.DisplayName + "_" + date + ".xlsx";

					string exportPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
					const string dialogCaption = "Bitte Zieldatei auswählen";
                    string targetFileName = FileDialogs.SaveFile(dialogCaption, exportPath, "Excel files (*.xlsx)|*.xlsx|csv files (*.csv)|*.csv|All files (*.*)|*.*", proposedName);

					if (!String.IsNullOrWhiteSpace(targetFileName))
					{
						reportService.CreateReportResult(report, targetFileName);

						if (File.Exists(targetFileName))
						{
							Process.Start(targetFileName);
						}
					}
				}
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

		/// <summary>
		/// Loads the suppliers from the supplier service and hands them to the export helper, which
		/// handles the file dialog.
		/// </summary>
		private void trainingExportierenToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				IList<Supplier> suppliersToExport;
				
				var supplierService = ServiceFactory.Get<ISupplierService>();
				suppliersToExport = supplierService.GetSuppliers(true, false);

				var uiHelper = new TrainingImportExportUiHelper();
				uiHelper.ExportTrainingData(suppliersToExport);
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

        /// <summary>
        /// The import helper handles file selection and import; errors go to HandleException.
        /// </summary>
        private void trainingImportierenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                var uiHelper = new TrainingImportExportUiHelper();
                uiHelper.ImportTrainingData();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

		/// <summary>
		/// Flips the open-documents filter, mirrors it in the menu check mark, and refilters
		/// without reloading.
		/// </summary>
		private void alleAbsenderOhneOffeneDokumenteAusblendenToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				_ignoreSendersWithoutNotExportedDocuments = !_ignoreSendersWithoutNotExportedDocuments;
				alleAbsenderOhneOffeneDokumenteAusblendenToolStripMenuItem.Checked = _ignoreSendersWithoutNotExportedDocuments;

				RefreshView();
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

		private void alleQuotenAktualisierenToolStripMenuItem_Click(object sender, EventArgs e)
		{
			RefreshStatisticData();
		}

		/// <summary>
		/// Recalculates all statistic results on the UI thread but does not reload the list itself;
		/// btnReload_Click calls it before reloading. The timing message appears only on developer
		/// PCs.
		/// </summary>
		private void RefreshStatisticData()
        {
            try
            {
                var sw = Stopwatch.StartNew();
                var s = ServiceFactory.Get<IStatisticService>();
                s.RefreshAllStatisticResults();
                sw.Stop();

                if (AF.Common.Tools.DebugTools.IsDeveloperPC())
                {
                    MessageBoxAdapter.Show(string.Format("'{0}' abgeschlossen in {1}ms", 
                            alleQuotenAktualisierenToolStripMenuItem.Text, sw.ElapsedMilliseconds), "Erfolgreich");
                }
            }
            catch (Exception ex)
			{
				HandleException(ex);
			}
        }


		private void developerEntriesToolStripMenuItem_Click(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Jumps to the sender fingerprint through TrainingGoToHelper.
		/// </summary>
		private void zurKlassifizierungsregelSpringenToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				TrainingGoToHelper.GoToSupplierFingerprint();
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

		/// <summary>
		/// Jumps to the learned field document through TrainingGoToHelper.
		/// </summary>
		private void zurTrainiertenFeldregelSpringenToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				TrainingGoToHelper.GoToLearningFieldDocument();
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

		#endregion


		#region for ui Designer

		/// <summary>
		/// Owns contextMenuStrip1 and is disposed in Dispose(bool).
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Configured in InitializeComponent to report progress and support cancellation, with the
		/// DoWork, ProgressChanged and RunWorkerCompleted handlers attached there.
		/// </summary>
		private System.ComponentModel.BackgroundWorker backgroundWorker1;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private TrainingListEntryHeadlineControl _trainingListEntryHeadlineControl;
		/// <summary>
		/// Hosts the entry controls that the switcher creates. DoWork only loads while it is empty.
		/// </summary>
		private System.Windows.Forms.Panel pElements;
		private System.Windows.Forms.Panel pFilter;
		private DevExpress.XtraEditors.SimpleButton btnOther;
		private DevExpress.XtraEditors.SimpleButton btnDocumentMonitor;
		/// <summary>
		/// A DelayTextBox with a Delay of 1000; its TextChanged event drives RefreshView.
		/// </summary>
		private valreza.CaptureThis.Common.Presentation.DelayTextBox txtSearch;
		private System.Windows.Forms.Label searchCaptionLabel;
		private DevExpress.XtraEditors.SimpleButton btnReload;
		/// <summary>
		/// Pages the results ten at a time (ViewingCountPerGroup is 10). It starts docked at the
		/// bottom of the control until InitializeTrainingList moves it into the table.
		/// </summary>
		private valreza.AF.Presentation.ListSwitcherControl listSwitcherControl1;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
		private System.Windows.Forms.ToolStripMenuItem mandantenfilterToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem benutzerfilterToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem alleAbsenderOhneOffeneDokumenteAusblendenToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem synoTiallständigTrainiertenAbsenderAusblendenToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem alleTrainingshinweiseWiederEinblendenToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem statistikToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem erkennungsquoteToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem dunkelschaltungToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem quoteProAbsenderToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem informationenProDokumentToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem anzahlTrainierteRegelnToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem kreditorenToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem felderToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem trainingsübersichtToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem feldinformationenProDokumentToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem classificationKeywordsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem tOPAbsenderToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem trainingExportierenToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem trainingImportierenToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem alleQuotenAktualisierenToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem developerEntriesToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem zurTrainiertenFeldregelSpringenToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem zurKlassifizierungsregelSpringenToolStripMenuItem;
		private System.Windows.Forms.Panel bottomInfoPanel;
		/// <summary>
		/// Shows the quota hint that Translate fills with the profile's file count.
		/// </summary>
		private System.Windows.Forms.Label quoteInfoLabel;

		/// <summary>
		/// Builds the controls, the five-row table whose fourth row stretches, the filter panel,
		/// the context menu tree and all event wiring. Layout is suspended while building and
		/// resumed at the end.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._trainingListEntryHeadlineControl = new valreza.LearningTool.UI.TrainingListEntryHeadlineControl();
            this.pElements = new System.Windows.Forms.Panel();
            this.pFilter = new System.Windows.Forms.Panel();
            this.btnOther = new DevExpress.XtraEditors.SimpleButton();
            this.btnDocumentMonitor = new DevExpress.XtraEditors.SimpleButton();
            this.txtSearch = new valreza.CaptureThis.Common.Presentation.DelayTextBox();
            this.searchCaptionLabel = new System.Windows.Forms.Label();
            this.btnReload = new DevExpress.XtraEditors.SimpleButton();
            this.listSwitcherControl1 = new valreza.AF.Presentation.ListSwitcherControl();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mandantenfilterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.benutzerfilterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.alleAbsenderOhneOffeneDokumenteAusblendenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.synoTiallständigTrainiertenAbsenderAusblendenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.alleTrainingshinweiseWiederEinblendenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statistikToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.erkennungsquoteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dunkelschaltungToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.quoteProAbsenderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.informationenProDokumentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.anzahlTrainierteRegelnToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.kreditorenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.felderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.trainingsübersichtToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.feldinformationenProDokumentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.classificationKeywordsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tOPAbsenderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.trainingExportierenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.trainingImportierenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.alleQuotenAktualisierenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.developerEntriesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zurTrainiertenFeldregelSpringenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zurKlassifizierungsregelSpringenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.bottomInfoPanel = new System.Windows.Forms.Panel();
            this.quoteInfoLabel = new System.Windows.Forms.Label();
            this.tableLayoutPanel1.SuspendLayout();
            this.pFilter.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.bottomInfoPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.WorkerReportsProgress = true;
            this.backgroundWorker1.WorkerSupportsCancellation = true;
            this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
            this.backgroundWorker1.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker1_ProgressChanged);
            this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this._trainingListEntryHeadlineControl, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.pElements, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.pFilter, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 5;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(817, 359);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // _trainingListEntryHeadlineControl
            // 
            this._trainingListEntryHeadlineControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._trainingListEntryHeadlineControl.Location = new System.Drawing.Point(3, 38);
            this._trainingListEntryHeadlineControl.MaximumSize = new System.Drawing.Size(0, 42);
            this._trainingListEntryHeadlineControl.MinimumSize = new System.Drawing.Size(200, 50);
            this._trainingListEntryHeadlineControl.Name = "_trainingListEntryHeadlineControl";
            this._trainingListEntryHeadlineControl.Prefix = null;
            this._trainingListEntryHeadlineControl.Size = new System.Drawing.Size(811, 50);
            this._trainingListEntryHeadlineControl.TabIndex = 1;
            this._trainingListEntryHeadlineControl.TabStop = false;
            // 
            // pElements
            // 
            this.pElements.AutoScroll = true;
            this.pElements.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pElements.Location = new System.Drawing.Point(3, 94);
            this.pElements.Name = "pElements";
            this.pElements.Size = new System.Drawing.Size(811, 262);
            this.pElements.TabIndex = 20;
            // 
            // pFilter
            // 
            this.pFilter.AutoSize = true;
            this.pFilter.Controls.Add(this.btnOther);
            this.pFilter.Controls.Add(this.btnDocumentMonitor);
            this.pFilter.Controls.Add(this.txtSearch);
            this.pFilter.Controls.Add(this.searchCaptionLabel);
            this.pFilter.Controls.Add(this.btnReload);
            this.pFilter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pFilter.Location = new System.Drawing.Point(3, 3);
            this.pFilter.Name = "pFilter";
            this.pFilter.Size = new System.Drawing.Size(811, 29);
            this.pFilter.TabIndex = 37;
            // 
            // btnOther
            // 
            this.btnOther.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right))));
            this.btnOther.Location = new System.Drawing.Point(785, 2);
            this.btnOther.Name = "btnOther";
            this.btnOther.Size = new System.Drawing.Size(23, 23);
            this.btnOther.TabIndex = 31;
            this.btnOther.TabStop = false;
            this.btnOther.Text = "...";
            this.btnOther.Click += new System.EventHandler(this.btnOther_Click);
            // 
            // btnDocumentMonitor
            // 
            this.btnDocumentMonitor.Location = new System.Drawing.Point(6, 3);
            this.btnDocumentMonitor.Name = "btnDocumentMonitor";
            this.btnDocumentMonitor.Size = new System.Drawing.Size(130, 23);
            this.btnDocumentMonitor.TabIndex = 30;
            this.btnDocumentMonitor.TabStop = false;
            this.btnDocumentMonitor.Text = "Dokument-Monitor";
            this.btnDocumentMonitor.Click += new System.EventHandler(this.btnDocumentMonitor_Click);
            // 
            // txtSearch
            // 
            this.txtSearch.Delay = 1000;
            this.txtSearch.Location = new System.Drawing.Point(219, 4);
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.Size = new System.Drawing.Size(197, 20);
            this.txtSearch.TabIndex = 19;
            this.txtSearch.TextChanged += new System.EventHandler(this.txtSearch_TextChanged);
            // 
            // searchCaptionLabel
            // 
            this.searchCaptionLabel.Location = new System.Drawing.Point(142, 8);
            this.searchCaptionLabel.Name = "searchCaptionLabel";
            this.searchCaptionLabel.Size = new System.Drawing.Size(71, 13);
            this.searchCaptionLabel.TabIndex = 18;
            this.searchCaptionLabel.Text = "Suche:";
            this.searchCaptionLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // btnReload
            // 
            this.btnReload.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right))));
            this.btnReload.Location = new System.Drawing.Point(649, 2);
            this.btnReload.Name = "btnReload";
            this.btnReload.Size = new System.Drawing.Size(130, 23);
            this.btnReload.TabIndex = 17;
            this.btnReload.Text = "Aktualisieren";
            this.btnReload.Click += new System.EventHandler(this.btnReload_Click);
            // 
            // listSwitcherControl1
            // 
            this.listSwitcherControl1.ActiveBackroundColor = System.Drawing.Color.Empty;
            this.listSwitcherControl1.ActiveBorderColor = System.Drawing.Color.Empty;
            this.listSwitcherControl1.Beschriftung = "Pages";
            this.listSwitcherControl1.ButtonBorderSize = -1;
            this.listSwitcherControl1.ButtonFlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.listSwitcherControl1.CurrentPage = 0;
            this.listSwitcherControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.listSwitcherControl1.InactiveBackgroundColor = System.Drawing.Color.Empty;
            this.listSwitcherControl1.InactiveBorderColor = System.Drawing.Color.Empty;
            this.listSwitcherControl1.Location = new System.Drawing.Point(0, 359);
            this.listSwitcherControl1.Name = "listSwitcherControl1";
            this.listSwitcherControl1.Size = new System.Drawing.Size(817, 48);
            this.listSwitcherControl1.TabIndex = 30;
            this.listSwitcherControl1.ViewingCountPerGroup = 10;
            this.listSwitcherControl1.ListSelectionChanged += new valreza.AF.Presentation.ListSwitcherControl.ListSelectionChangedEventHandler(this.listSwitcherControl1_ListSelectionChanged);
            this.listSwitcherControl1.PanelControlAdded += new valreza.AF.Presentation.PanelControlAddedEventHandler(this.listSwitcherControl1_PanelControlAdded);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mandantenfilterToolStripMenuItem,
            this.benutzerfilterToolStripMenuItem,
            this.alleAbsenderOhneOffeneDokumenteAusblendenToolStripMenuItem,
            this.synoTiallständigTrainiertenAbsenderAusblendenToolStripMenuItem,
            this.alleTrainingshinweiseWiederEinblendenToolStripMenuItem,
            this.statistikToolStripMenuItem,
            this.trainingExportierenToolStripMenuItem,
            this.trainingImportierenToolStripMenuItem,
            this.alleQuotenAktualisierenToolStripMenuItem,
            this.developerEntriesToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(346, 224);
            // 
            // mandantenfilterToolStripMenuItem
            // 
            this.mandantenfilterToolStripMenuItem.Name = "mandantenfilterToolStripMenuItem";
            this.mandantenfilterToolStripMenuItem.Size = new System.Drawing.Size(345, 22);
            this.mandantenfilterToolStripMenuItem.Text = "Firmenfilter";
            this.mandantenfilterToolStripMenuItem.Click += new System.EventHandler(this.mandantenfilterToolStripMenuItem_Click);
            // 
            // benutzerfilterToolStripMenuItem
            // 
            this.benutzerfilterToolStripMenuItem.Name = "benutzerfilterToolStripMenuItem";
            this.benutzerfilterToolStripMenuItem.Size = new System.Drawing.Size(345, 22);
            this.benutzerfilterToolStripMenuItem.Text = "Benutzerfilter";
            this.benutzerfilterToolStripMenuItem.Click += new System.EventHandler(this.benutzerfilterToolStripMenuItem_Click);
            // 
            // alleAbsenderOhneOffeneDokumenteAusblendenToolStripMenuItem
            // 
            this.alleAbsenderOhneOffeneDokumenteAusblendenToolStripMenuItem.Name = "alleAbsenderOhneOffeneDokumenteAusblendenToolStripMenuItem";
            this.alleAbsenderOhneOffeneDokumenteAusblendenToolStripMenuItem.Size = new System.Drawing.Size(345, 22);
            this.alleAbsenderOhneOffeneDokumenteAusblendenToolStripMenuItem.Text = "Alle Absender ohne offene Dokumente ausblenden";
            this.alleAbsenderOhneOffeneDokumenteAusblendenToolStripMenuItem.Click += new System.EventHandler(this.alleAbsenderOhneOffeneDokumenteAusblendenToolStripMenuItem_Click);
            // 
            // synoTiallständigTrainiertenAbsenderAusblendenToolStripMenuItem
            // 
            this.synoTiallständigTrainiertenAbsenderAusblendenToolStripMenuItem.Name = "synoTiallständigTrainiertenAbsenderAusblendenToolStripMenuItem";
            this.synoTiallständigTrainiertenAbsenderAusblendenToolStripMenuItem.Size = new System.Drawing.Size(345, 22);
            this.synoTiallständigTrainiertenAbsenderAusblendenToolStripMenuItem.Text = "Alle Absender ohne Trainingshinweis (!) ausblenden";
            this.synoTiallständigTrainiertenAbsenderAusblendenToolStripMenuItem.Visible = false;
            this.synoTiallständigTrainiertenAbsenderAusblendenToolStripMenuItem.Click += new System.EventHandler(this.synoTiallständigTrainiertenKreditorenAusblendenToolStripMenuItem_Click);
            // 
            // alleTrainingshinweiseWiederEinblendenToolStripMenuItem
            // 
            this.alleTrainingshinweiseWiederEinblendenToolStripMenuItem.Name = "alleTrainingshinweiseWiederEinblendenToolStripMenuItem";
            this.alleTrainingshinweiseWiederEinblendenToolStripMenuItem.Size = new System.Drawing.Size(345, 22);
            this.alleTrainingshinweiseWiederEinblendenToolStripMenuItem.Text = "Alle Absender (!) weiter trainieren";
            this.alleTrainingshinweiseWiederEinblendenToolStripMenuItem.Visible = false;
            this.alleTrainingshinweiseWiederEinblendenToolStripMenuItem.Click += new System.EventHandler(this.alleTrainingshinweiseWiederEinblendenToolStripMenuItem_Click);
            // 
            // statistikToolStripMenuItem
            // 
            this.statistikToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.erkennungsquoteToolStripMenuItem,
            this.dunkelschaltungToolStripMenuItem,
            this.anzahlTrainierteRegelnToolStripMenuItem,
            this.trainingsübersichtToolStripMenuItem,
            this.feldinformationenProDokumentToolStripMenuItem,
            this.classificationKeywordsToolStripMenuItem,
            this.tOPAbsenderToolStripMenuItem,
            this.toolStripSeparator1});
            this.statistikToolStripMenuItem.Name = "statistikToolStripMenuItem";
            this.statistikToolStripMenuItem.Size = new System.Drawing.Size(345, 22);
            this.statistikToolStripMenuItem.Text = "Statistik (CSV-Export)";
            // 
            // erkennungsquoteToolStripMenuItem
            // 
            this.erkennungsquoteToolStripMenuItem.Name = "erkennungsquoteToolStripMenuItem";
            this.erkennungsquoteToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
            this.erkennungsquoteToolStripMenuItem.Text = "Erkennungsquote";
            this.erkennungsquoteToolStripMenuItem.Visible = false;
            // 
            // dunkelschaltungToolStripMenuItem
            // 
            this.dunkelschaltungToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.quoteProAbsenderToolStripMenuItem,
            this.informationenProDokumentToolStripMenuItem});
            this.dunkelschaltungToolStripMenuItem.Name = "dunkelschaltungToolStripMenuItem";
            this.dunkelschaltungToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
            this.dunkelschaltungToolStripMenuItem.Text = "Automatischer Export";
            this.dunkelschaltungToolStripMenuItem.Click += new System.EventHandler(this.dunkelschaltungToolStripMenuItem_Click);
            // 
            // quoteProAbsenderToolStripMenuItem
            // 
            this.quoteProAbsenderToolStripMenuItem.Name = "quoteProAbsenderToolStripMenuItem";
            this.quoteProAbsenderToolStripMenuItem.Size = new System.Drawing.Size(230, 22);
            this.quoteProAbsenderToolStripMenuItem.Text = "Quote pro Absender";
            this.quoteProAbsenderToolStripMenuItem.Click += new System.EventHandler(this.quoteProAbsenderToolStripMenuItem_Click);
            // 
            // informationenProDokumentToolStripMenuItem
            // 
            this.informationenProDokumentToolStripMenuItem.Name = "informationenProDokumentToolStripMenuItem";
            this.informationenProDokumentToolStripMenuItem.Size = new System.Drawing.Size(230, 22);
            this.informationenProDokumentToolStripMenuItem.Text = "Informationen pro Dokument";
            this.informationenProDokumentToolStripMenuItem.Click += new System.EventHandler(this.informationenProDokumentToolStripMenuItem_Click);
            // 
            // anzahlTrainierteRegelnToolStripMenuItem
            // 
            this.anzahlTrainierteRegelnToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.kreditorenToolStripMenuItem,
            this.felderToolStripMenuItem});
            this.anzahlTrainierteRegelnToolStripMenuItem.Name = "anzahlTrainierteRegelnToolStripMenuItem";
            this.anzahlTrainierteRegelnToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
            this.anzahlTrainierteRegelnToolStripMenuItem.Text = "Anzahl Trainierte Regeln";
            // 
            // kreditorenToolStripMenuItem
            // 
            this.kreditorenToolStripMenuItem.Name = "kreditorenToolStripMenuItem";
            this.kreditorenToolStripMenuItem.Size = new System.Drawing.Size(165, 22);
            this.kreditorenToolStripMenuItem.Text = "Absender-Regeln";
            this.kreditorenToolStripMenuItem.Click += new System.EventHandler(this.kreditorenToolStripMenuItem_Click);
            // 
            // felderToolStripMenuItem
            // 
            this.felderToolStripMenuItem.Name = "felderToolStripMenuItem";
            this.felderToolStripMenuItem.Size = new System.Drawing.Size(165, 22);
            this.felderToolStripMenuItem.Text = "Felder-Regeln";
            this.felderToolStripMenuItem.Click += new System.EventHandler(this.felderToolStripMenuItem_Click);
            // 
            // trainingsübersichtToolStripMenuItem
            // 
            this.trainingsübersichtToolStripMenuItem.Name = "trainingsübersichtToolStripMenuItem";
            this.trainingsübersichtToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
            this.trainingsübersichtToolStripMenuItem.Text = "Trainingsübersicht";
            this.trainingsübersichtToolStripMenuItem.Click += new System.EventHandler(this.trainingsübersichtToolStripMenuItem_Click);
            // 
            // feldinformationenProDokumentToolStripMenuItem
            // 
            this.feldinformationenProDokumentToolStripMenuItem.Name = "feldinformationenProDokumentToolStripMenuItem";
            this.feldinformationenProDokumentToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
            this.feldinformationenProDokumentToolStripMenuItem.Text = "Feldinformationen pro Dokument";
            this.feldinformationenProDokumentToolStripMenuItem.Click += new System.EventHandler(this.feldinformationenProDokumentToolStripMenuItem_Click);
            // 
            // classificationKeywordsToolStripMenuItem
            // 
            this.classificationKeywordsToolStripMenuItem.Name = "classificationKeywordsToolStripMenuItem";
            this.classificationKeywordsToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
            this.classificationKeywordsToolStripMenuItem.Text = "Klassifizierungs-Schlüsselwörter";
            this.classificationKeywordsToolStripMenuItem.Click += new System.EventHandler(this.classificationKeywordsToolStripMenuItem_Click);
            // 
            // tOPAbsenderToolStripMenuItem
            // 
            this.tOPAbsenderToolStripMenuItem.Name = "tOPAbsenderToolStripMenuItem";
            this.tOPAbsenderToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
            this.tOPAbsenderToolStripMenuItem.Text = "TOP-Absender";
            this.tOPAbsenderToolStripMenuItem.Click += new System.EventHandler(this.tOPAbsenderToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(249, 6);
            // 
            // trainingExportierenToolStripMenuItem
            // 
            this.trainingExportierenToolStripMenuItem.Name = "trainingExportierenToolStripMenuItem";
            this.trainingExportierenToolStripMenuItem.Size = new System.Drawing.Size(345, 22);
            this.trainingExportierenToolStripMenuItem.Text = "Training exportieren";
            this.trainingExportierenToolStripMenuItem.Click += new System.EventHandler(this.trainingExportierenToolStripMenuItem_Click);
            // 
            // trainingImportierenToolStripMenuItem
            // 
            this.trainingImportierenToolStripMenuItem.Name = "trainingImportierenToolStripMenuItem";
            this.trainingImportierenToolStripMenuItem.Size = new System.Drawing.Size(345, 22);
            this.trainingImportierenToolStripMenuItem.Text = "Training importieren";
            this.trainingImportierenToolStripMenuItem.Click += new System.EventHandler(this.trainingImportierenToolStripMenuItem_Click);
            // 
            // alleQuotenAktualisierenToolStripMenuItem
            // 
            this.alleQuotenAktualisierenToolStripMenuItem.Name = "alleQuotenAktualisierenToolStripMenuItem";
            this.alleQuotenAktualisierenToolStripMenuItem.Size = new System.Drawing.Size(345, 22);
            this.alleQuotenAktualisierenToolStripMenuItem.Text = "Alle Quoten aktualisieren";
            this.alleQuotenAktualisierenToolStripMenuItem.Click += new System.EventHandler(this.alleQuotenAktualisierenToolStripMenuItem_Click);
            // 
            // developerEntriesToolStripMenuItem
            // 
            this.developerEntriesToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.zurTrainiertenFeldregelSpringenToolStripMenuItem,
            this.zurKlassifizierungsregelSpringenToolStripMenuItem});
            this.developerEntriesToolStripMenuItem.Name = "developerEntriesToolStripMenuItem";
            this.developerEntriesToolStripMenuItem.Size = new System.Drawing.Size(345, 22);
            this.developerEntriesToolStripMenuItem.Text = "Entwickler-Einträge";
            this.developerEntriesToolStripMenuItem.Visible = false;
            this.developerEntriesToolStripMenuItem.Click += new System.EventHandler(this.developerEntriesToolStripMenuItem_Click);
            // 
            // zurTrainiertenFeldregelSpringenToolStripMenuItem
            // 
            this.zurTrainiertenFeldregelSpringenToolStripMenuItem.Name = "zurTrainiertenFeldregelSpringenToolStripMenuItem";
            this.zurTrainiertenFeldregelSpringenToolStripMenuItem.Size = new System.Drawing.Size(250, 22);
            this.zurTrainiertenFeldregelSpringenToolStripMenuItem.Text = "Zur trainierten Feldregel springen";
            this.zurTrainiertenFeldregelSpringenToolStripMenuItem.Click += new System.EventHandler(this.zurTrainiertenFeldregelSpringenToolStripMenuItem_Click);
            // 
            // zurKlassifizierungsregelSpringenToolStripMenuItem
            // 
            this.zurKlassifizierungsregelSpringenToolStripMenuItem.Name = "zurKlassifizierungsregelSpringenToolStripMenuItem";
            this.zurKlassifizierungsregelSpringenToolStripMenuItem.Size = new System.Drawing.Size(250, 22);
            this.zurKlassifizierungsregelSpringenToolStripMenuItem.Text = "Zur Klassifizierungsregel springen";
            this.zurKlassifizierungsregelSpringenToolStripMenuItem.Click += new System.EventHandler(this.zurKlassifizierungsregelSpringenToolStripMenuItem_Click);
            // 
            // bottomInfoPanel
            // 
            this.bottomInfoPanel.Controls.Add(this.quoteInfoLabel);
            this.bottomInfoPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.bottomInfoPanel.Location = new System.Drawing.Point(0, 407);
            this.bottomInfoPanel.Name = "bottomInfoPanel";
            this.bottomInfoPanel.Size = new System.Drawing.Size(817, 21);
            this.bottomInfoPanel.TabIndex = 31;
            // 
            // quoteInfoLabel
            // 
            this.quoteInfoLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.quoteInfoLabel.Location = new System.Drawing.Point(0, 0);
            this.quoteInfoLabel.Name = "quoteInfoLabel";
            this.quoteInfoLabel.Size = new System.Drawing.Size(817, 21);
            this.quoteInfoLabel.TabIndex = 0;
            this.quoteInfoLabel.Text = "*Quote = letzte {0} Dokumente";
            // 
            // TrainingListControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.listSwitcherControl1);
            this.Controls.Add(this.bottomInfoPanel);
            this.Name = "TrainingListControl";
            this.Size = new System.Drawing.Size(817, 428);
            this.Leave += new System.EventHandler(this.TrainedSupplierListControl_Leave);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.pFilter.ResumeLayout(false);
            this.pFilter.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.bottomInfoPanel.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		#region Properties

		/// <summary>
		/// Toggled by the full-trained menu item and read in both branches of RunFilter.
		/// </summary>
		private bool _ignoreFullTrainedSuppliers = false;

		#endregion
    }
}
