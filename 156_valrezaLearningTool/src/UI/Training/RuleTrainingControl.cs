/*
 * Hosts the rule-training tab: a DevExpress tab control with one page per active lookup table plus
 * one fixed page for custom-setting rules. Initialize sets the profile, prepares the
 * custom-setting list and subscribes to the lookup completion service, then InitializeRuleTabs
 * rebuilds the lookup pages, but only when the entity cache has been refilled since the last
 * rebuild. ReInitialize pushes search containers, built from the current training statistic
 * result, into every lookup page and into the custom-setting list. Before a tab change,
 * SomethingChanged refreshes the shared list of tabs with unsaved changes, and the user is asked
 * to confirm leaving a tab that has pending edits.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Data.Cache.Cache;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.Suppliers;
using valreza.Learning.WinForms.CustomSettings;
using valreza.Learning.WinForms.Lookups;
using valreza.Recognition;
using valreza.Translation;
using DevExpress.Utils;
using DevExpress.XtraTab;
using Ninject;
using Profile = valreza.Learning.Domain.Entities.Profiles.Profile;

namespace valreza.LearningTool.UI.Training {
    /// <summary>
    ///     UserControl um Regeln anzulegen bzw. zu bearbeiten
    /// </summary>
    [Programmability("Reiter Wenn-Dann-Regeln (Im und Außerhalb des Trainings)", 999999)]
    public class RuleTrainingControl : CustomTrainingTab {
        /// <summary>
        ///     ToolTipController für das ganze Control.
        /// </summary>
        DevExpress.Utils.ToolTipController _toolTipController;

        /// <summary>
        /// Backing field for Profile; it is filled lazily from the chosen profile, and any change
        /// to it updates the visibility of the custom-setting page.
        /// </summary>
        private Profile _profile;
        /// <summary>
        /// Name prefix of every generated lookup page. ReInitialize and SomethingChanged test for
        /// it to tell lookup pages from the custom-setting page.
        /// </summary>
        private const string SingleLookupListControllNamePrefix = "xtraTabPageSingleLookups_";

        /// <summary>
        ///     Der Name der aktuellen TabPage
        /// </summary>
        private string _tabPageName = "Geschaeftsregeln";

        /// <summary>
        ///     Der Tab-Index
        /// </summary>
        private int tabindex;


        /// <summary>
        ///     Wann wurde zuletzt die Tabs für die Lookup-Tabellen neu erzeugt?
        /// </summary>
        DateTime _lastInitialize = DateTime.MinValue;

        /// <summary>
        /// Texts of the tabs that have pending edits. Each read of SomethingChanged rebuilds this
        /// list, so the list is only current right after that getter has run.
        /// </summary>
        private readonly List<string> _tabsWithUnsavedChanges = new List<string>();

        #region Designerdefinierte Felder

        private DevExpress.XtraTab.XtraTabControl xtraTabControl1;
        private XtraTabPage xtraTabPageCustomSettings;
        private CustomSettingListControl2 customSettingListControl;
        private System.ComponentModel.IContainer components = null;

        #endregion

        /// <summary>
        /// Builds the designer controls and applies the translations.
        /// </summary>
        public RuleTrainingControl()
        {
            InitializeComponent();

            // Translation is skipped in design mode and inside Visual Studio, where the
            // translation service is not used.
            if (!DesignMode && !DebugTools.IsVisualStudio) {
                Translate();
            }
        }

        /// <summary>
        /// Replaces the default German tab name and tooltip texts with translated ones. The literal
        /// strings passed here are the fallback texts used for those keys.
        /// </summary>
        private void Translate() {
            _tabPageName = TranslationService.Translate(TranslationKeys.Geschaeftsregeln);
            TranslationService.Translate(xtraTabPageCustomSettings);
            TabPageTooltipTitle = TranslationService.Translate(
                TranslationKeys.IfThenRules_Tab_ToolTipTitle, "Verwaltung der Wenn-Dann-Regeln:");
            TabPageTooltip = TranslationService.Translate(
                TranslationKeys.IfThenRules_Tab_ToolTip,
                "Hier haben Sie eine Übersicht über alle Wenn-Dann-Regeln und können globale Wenn-Dann-Regeln anlegen. Absender-spezifische Wenn-Dann-Regeln können Sie auch unter \"Trainieren\" eines Absenders anlegen.");
        }

        /// <summary>
        ///     Container zur Initialisierung der Control
        /// </summary>
        public List<LookupFormSearchContainer> InitializationContainer { get; set; }


        /// <summary>
        ///     Anzeige der gerade ausgewählten Regeln im Control
        /// </summary>
        internal void SelectFromTraining(OnLookupTableForTrainingChosenEventArgs onLookupTableForTrainingChosenEventArgs,
            OnCustomSettingTableForTrainingChosenEventArgs onCustomSettingTableForTrainingChosenEventArgs)
        {
            // Either argument may be null, and a null argument is simply skipped, so callers can
            // forward only the part they have.
            if (onLookupTableForTrainingChosenEventArgs != null)
            {
                SelectLookupTableFromTraining(onLookupTableForTrainingChosenEventArgs);
            }

            if (onCustomSettingTableForTrainingChosenEventArgs != null)
            {
                this.customSettingListControl.SelectFromTraining(onCustomSettingTableForTrainingChosenEventArgs);
            }
        }

        /// <summary>
        /// Forwards a lookup selection to the page that belongs to the chosen table and shows that
        /// page's list control. If no matching page exists, nothing happens.
        /// </summary>
        private void SelectLookupTableFromTraining(OnLookupTableForTrainingChosenEventArgs onLookupTableForTrainingChosenEventArgs) {
            // The table's DisplayName is used as the search key because the generated pages take
            // their Name suffix and their Text from DisplayName.
            string internalName = onLookupTableForTrainingChosenEventArgs.LookupTable.DisplayName;

            SingleLookupListControl singleLookupListControl = this.GetSingleLookupListControl(internalName);
            if (singleLookupListControl != null) {
                singleLookupListControl.SelectFromTraining(onLookupTableForTrainingChosenEventArgs);
                singleLookupListControl.Show();
            }
        }

        /// <summary>
        /// Returns the first tab page whose Name or Text contains the given string, cast to
        /// SingleLookupListControl. The match is a substring match, so "Export" also matches any
        /// page whose text contains that word. If the first match's child is not a lookup list, for
        /// example the custom-setting page, the result is null.
        /// </summary>
        private SingleLookupListControl GetSingleLookupListControl(string lookupTableName) {
            var result = (from XtraTabPage x in xtraTabControl1.TabPages 
                where x.Name.Contains(lookupTableName) || x.Text.Contains(lookupTableName) 
                select x.Controls[0]).FirstOrDefault() as SingleLookupListControl;
            return result;
        }

        /// <summary>
        ///     Das Profil des aktuell Control
        /// </summary>
        public Profile Profile {
            // Reading the property while no profile is set pulls in WorkingObject's chosen profile
            // through the setter, so OnProfileChanged also runs in that case.
            get {
                if (_profile == null) Profile = WorkingObject.Instance.ChosenProfile;
                return _profile;
            }
            set {
                // Assigning the same instance again does nothing, which avoids repeated visibility
                // updates.
                if (_profile == value) return;
                _profile = value;
                OnProfileChanged(_profile);
            }
        }

        /// <summary>
        /// Shows or hides the custom-setting page according to the profile's
        /// EnableDarkProcessingFeature setting, which counts as enabled when the setting is absent.
        /// A null profile leaves the current visibility as it is.
        /// </summary>
        private void OnProfileChanged(Profile profile) {
            if (profile != null) {
                bool enableDarkProcessingFeature = profile.GetCustomSettingValue(ProfileCustomSettingConstants.EnableDarkProcessingFeature,true);
                xtraTabPageCustomSettings.PageVisible = enableDarkProcessingFeature;
                xtraTabPageCustomSettings.Visible = enableDarkProcessingFeature;
            }
        }

        /// <summary>
        ///     Reinitialisiert die Tabs
        /// </summary>
        /// <param name="ciDbContentContainer">Container mit aktuellen Profildaten</param>
        public override void ReInitialize(CiDbContentContainer ciDbContentContainer, Profile profile) {
            // Sets the profile first, because SearchContainerFactory below is built from Profile.
            Profile = profile;
            DebugCTTools.WriteLine4Debug("ReInitialize RuleTrainingControl",true);

            // The statistic result of the current training run decides whether the lookup pages
            // get new search containers. Without it, only the custom-setting part further down is
            // refreshed.
            StatisticMonitorResult statisticMonitorResult = TrainingSession.Instance.CurrentStatisticMonitorResultInTraining;
            SearchContainerFactory searchContainerFactory = new SearchContainerFactory(Profile);
            if (statisticMonitorResult != null) {
                if (xtraTabControl1.TabPages.Any()) {
                    List<LookupFormSearchContainer> lookupFormSearchContainer = searchContainerFactory.CreateLookupFormSearchContainers(statisticMonitorResult);
                    // A single set of event arguments with no specific lookup table is shared by
                    // all pages. ForceSearch makes each page search again with the new containers.
                    OnLookupTableForTrainingChosenEventArgs onLookupTableForTrainingChosenEventArgs = new OnLookupTableForTrainingChosenEventArgs(null, -1, -1, -1, new Point(1,1), lookupFormSearchContainer, true);
                    onLookupTableForTrainingChosenEventArgs.ForceSearch = true;
                    foreach (XtraTabPage xtraTabPage in xtraTabControl1.TabPages) {
                        if(xtraTabPage == null) continue;
                        // The custom-setting page is handled separately after this loop.
                        if (xtraTabPage.Name == "xtraTabPageCustomSettings") {
                            continue;
                        }
                        // Each page is wrapped in its own try, so a failure on one page is logged
                        // and the remaining pages are still refreshed.
                        try {
                            if (xtraTabPage.Name.Contains(SingleLookupListControllNamePrefix)) {
                                SingleLookupListControl singleLookupListControl = xtraTabPage.Controls[0] as SingleLookupListControl;
                                if (singleLookupListControl != null) {
                                    singleLookupListControl.InitializationContainer = lookupFormSearchContainer;
                                    // The page reloads its cache before applying the new
                                    // selection.
                                    singleLookupListControl.MustReloadCache = true;
                                    singleLookupListControl.SelectFromTraining(onLookupTableForTrainingChosenEventArgs);
                                } else {
                                    string msg = "SingleLookupListControl not set!";
                                    _log.WarnFormat(msg);
                                    DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(msg);
                                }
                            } else {
                                _log.DebugFormat("{0} is no {1}", xtraTabPage.Name, SingleLookupListControllNamePrefix);
                            }
                        } catch (Exception e) {
                            _log.Error(e);
                        }
                    }
                }  else {
                    // Reached when the control has no pages at all, for example when ReInitialize
                    // runs before Initialize has built the tabs.
                    string msg = "LookupTabs not set!";
                    _log.WarnFormat(msg);
                    DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(msg);
                }
            } else {
                _log.DebugFormat("StatisticMonitorResult ist nicht gesetzt!");
            }

            // Everything from here on runs whether or not a statistic result exists; in that case
            // the factory receives null. The stopwatch times only the custom-setting reload.
            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();
            List<CustomSettingFormSearchContainer> customSettingFormSearchContainers  = searchContainerFactory.CreateCustomSettingFormSearchContainers(statisticMonitorResult);
            OnCustomSettingTableForTrainingChosenEventArgs onCustomSettingTableForTrainingChosenEventArgs = new OnCustomSettingTableForTrainingChosenEventArgs(-1,-1,-1,new Point(1,1),customSettingFormSearchContainers,true){ForceSearch = true};
            // The containers are set on the list before SelectFromTraining is called, so that the
            // list uses them when it searches.
            customSettingListControl.InitializationContainer = customSettingFormSearchContainers;
            customSettingListControl.SelectFromTraining(onCustomSettingTableForTrainingChosenEventArgs);
            stopWatch.Stop();
            string msg2 = $"Load CustomSettingRules in {stopWatch.ElapsedMilliseconds}ms";
            _log.InfoFormat(msg2);
            DebugCTTools.WriteLine4Debug(msg2, true);
        }



        /// <summary>
        ///     Gibt den Reiter-Namen an
        /// </summary>
        public override string TabPageName {
            // Starts as the German default and is replaced by Translate.
            get { return _tabPageName; }
            set { _tabPageName = value; }
        }

        /// <summary>
        ///     Ermittelt, ob der Reiter angezeigt wird.
        /// </summary>
        public override CustomTabVisibility CustomTabVisibility {
            // The tab is shown both in training mode and in admin mode.
            get { return CustomTabVisibility.Training | CustomTabVisibility.Admin; }
        }

        /// <summary>
        ///     Methode zum Dispose des XtraUserControl
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing) {
            // Only the designer's components container is disposed here; the tab pages are
            // children of the control.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// One logger shared by all instances.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof (RuleTrainingControl));


        /// <summary>
        ///     Initialisierung der Control
        /// </summary>
        public override void Initialize(Profile profile) {
            // A null profile is rejected before anything changes, so a failed call leaves the
            // control's state as it was.
            if (profile == null) throw new ArgumentNullException("profile");

            try {
                Profile = profile;

                // The custom-setting list is initialized with its fourth argument set to true. The
                // lookup pages, created in InitializeRuleTabs, use the overload without that
                // argument.
                customSettingListControl.Initialize(profile, new TrainingCompletionProgrammability(), WorkingObject.Instance,true);

                TrainingSession.Instance.LookupCompletionService.Initialize();

                // Removing the handler before adding it keeps exactly one subscription, even
                // though Initialize runs again on every CheckOnControlSelection.
                TrainingSession.Instance.LookupCompletionService.LookupTableForTrainingChosen -= 
                    LookupCompletionService_LookupTableForTrainingChosen;
                TrainingSession.Instance.LookupCompletionService.LookupTableForTrainingChosen += 
                    LookupCompletionService_LookupTableForTrainingChosen;

            } catch (Exception ex) {
                // Errors here are handled and the method goes on, so the rule tabs are still
                // built.
                HandleException(ex);
            }

            // Called outside the try because InitializeRuleTabs handles its own exceptions.
            InitializeRuleTabs(profile);
        }

        /// <summary>
        /// Rebuilds all tab pages from the active lookup tables, then adds the custom-setting page
        /// back when its feature is enabled. The work is skipped entirely when the lookup-table
        /// cache has not been refilled since the last rebuild.
        /// </summary>
        private void InitializeRuleTabs(Profile profile)
        {

            try
            {
                var lookupTableService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<ILookupTableService>();

                // The cache is initialized before NeedsReinitialization reads its LastFill time.
                // Returning at this point, before BeginUpdate, leaves no update pending on the tab
                // control.
                lookupTableService.InitCache(false);
                if (!NeedsReinitialization()) return;

                xtraTabControl1.BeginUpdate();

                var cache = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IEntityCache>();
                IEntityCacheContainer<LookupTable> lookupTableCache = cache.LookupTables;
                // The fill time is recorded before the rebuild, so later calls skip the rebuild
                // until the cache is filled again.
                _lastInitialize = lookupTableCache.LastFill;

                // The selected index is kept so the same position can be selected again after the
                // pages have been replaced.
                var selTabIdx = xtraTabControl1.SelectedTabPageIndex;

                xtraTabControl1.SelectedTabPage?.Hide();
                // Clearing removes the designer's custom-setting page too. It is added back below
                // only when its feature is enabled.
                xtraTabControl1.TabPages.Clear();


                if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.EnableLookupFeature, true))
                {
                    IList<LookupTable> lookupTables = lookupTableService.GetLookupTables();
                    // Only active tables are used, ordered by Prio and then by DisplayName. For
                    // example, tables with Prio 1 "Sender", Prio 1 "Export" and Prio 2
                    // "Accounting" give the tab order Export, Sender, Accounting.
                    var allTables = lookupTables
                        .Where(x=>x.IsActive)
                        .OrderBy(x => x.Prio)
                        .ThenBy(x=>x.DisplayName)
                        .ToList();
                    foreach (LookupTable lt in allTables)
                    {
                        var ctrlName = SingleLookupListControllNamePrefix + lt.DisplayName;
                        // A separate local is captured by the lambda below.
                        var ctrName = ctrlName;
                        // Pages are keyed by DisplayName, so a second active table with the same
                        // DisplayName gets no page of its own.
                        if (xtraTabControl1.TabPages.All(x => x.Name != ctrName))
                        {
                            var luRuleCtrl = new SingleLookupListControl(lt);
                            luRuleCtrl.Dock = DockStyle.Fill;
                            luRuleCtrl.Initialize(profile, new TrainingCompletionProgrammability(), WorkingObject.Instance);

                            
                            // The tooltip is looked up by InternalName, while the page's name and
                            // text use DisplayName.
                            string tooltip = GetRuleTabTooltipText(lt.InternalName);
                            var xtraTabPageSingleLookups = new XtraTabPage
                            {
                                Name = ctrlName,
                                Size = new Size(870, 582),
                                Text = lt.DisplayName,
                                Tooltip = tooltip
                            };

                            xtraTabPageSingleLookups.Controls.Add(luRuleCtrl);

                            xtraTabControl1.TabPages.Add(xtraTabPageSingleLookups);
                        }
                    }
                }

                // The custom-setting page is added after all lookup pages, and only when the
                // feature setting is enabled or absent.
                if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.EnableDarkProcessingFeature, true)) {
                    xtraTabPageCustomSettings.Tooltip = GetRuleTabTooltipText("DarkProcessing");
                    xtraTabControl1.TabPages.Add(xtraTabPageCustomSettings);
                    var numberOfXtraTabPages = xtraTabControl1.TabPages.Count + 1;
                    xtraTabControl1.TabPages.Move(numberOfXtraTabPages, xtraTabPageCustomSettings);
                }

                xtraTabControl1.EndUpdate();
                // The saved index is applied after EndUpdate, once the new page set is complete.
                xtraTabControl1.SelectedTabPageIndex = selTabIdx;

                xtraTabControl1.SelectedTabPage?.Show();
            } catch (Exception ex) {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Maps a table's internal name to a translated tooltip. Names not listed below produce an
        /// empty string, and the translation service is not called for them.
        /// </summary>
        private string GetRuleTabTooltipText(string lookupTableInternalName) {
            string translationKey = "";
            switch (lookupTableInternalName) {
                case "Accounting": translationKey = TranslationKeys.RuleArea_Tooltip_Accounting; break;
                case "ApprovalWorkflow": translationKey = TranslationKeys.RuleArea_Tooltip_ApprovalWorkflow; break;
                case "FormalCheck": translationKey = TranslationKeys.RuleArea_Tooltip_FormalCheck; break;
                case "FactualCheck": translationKey = TranslationKeys.RuleArea_Tooltip_FactualCheck; break;
                case "Sender": translationKey = TranslationKeys.RuleArea_Tooltip_Sender; break;
                case "BankData": translationKey = TranslationKeys.RuleArea_Tooltip_BankData; break;
                case "UserAssignment": translationKey = TranslationKeys.RuleArea_Tooltip_UserAssignment; break;
                case "Export": translationKey = TranslationKeys.RuleArea_Tooltip_Export; break;
                case "ControlledPrice": translationKey = TranslationKeys.RuleArea_Tooltip_ControlledPrice; break;
                // This text is used as a format string: a {0} placeholder in the translated text
                // becomes a line break. The method returns the text directly, skipping the shared
                // translation step at the end.
                case "AmountSplitting":
                    var text = TranslationService.Translate(TranslationKeys.RuleArea_Tooltip_AmountSplitting);
                    text = String.Format(text, Environment.NewLine);
                    return text;
                case "DarkProcessing": translationKey = TranslationKeys.RuleArea_Tooltip_DarkProcessing; break;

            }
            if (!String.IsNullOrEmpty(translationKey)) {
                translationKey = TranslationService.Translate(translationKey);
            }

            return translationKey;
        }

        /// <summary>
        /// Returns true when the lookup-table cache was filled later than the last rebuild. Since
        /// _lastInitialize starts at DateTime.MinValue, the first call returns true unless LastFill
        /// is also MinValue.
        /// </summary>
        private bool NeedsReinitialization() {
            var cache = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IEntityCache>();

            IEntityCacheContainer<LookupTable> lookupTableCache = cache.LookupTables;
            var needsReinitialization = _lastInitialize < lookupTableCache.LastFill;
            return needsReinitialization;
        }


        /// <summary>
        /// Handler for the lookup completion service's chosen-table event. It forwards the
        /// selection to the matching page, and exceptions are handled here so that none of them go
        /// back into the service.
        /// </summary>
        private void LookupCompletionService_LookupTableForTrainingChosen(object sender, OnLookupTableForTrainingChosenEventArgs onLookupTableForTrainingChosenEventArgs) {
            try {
                SelectLookupTableFromTraining(onLookupTableForTrainingChosenEventArgs);
            } catch (Exception ex) {
                HandleException(ex);
            }
        }

        #region TabPage

        /// <summary>
        /// Before the selected page changes, asks the user to confirm when leaving a tab that has
        /// pending edits. If the change is accepted, shows the new page's controls and checks
        /// whether the tabs need rebuilding.
        /// </summary>
        private void xtraTabControl1_SelectedPageChanging(object sender, DevExpress.XtraTab.TabPageChangingEventArgs e) {
            try {
                // A change from no page, or from an unnamed page, is never checked.
                if (e.PrevPage == null || String.IsNullOrWhiteSpace(e.PrevPage.Name)) return;
                // Reading SomethingChanged refreshes _tabsWithUnsavedChanges, which the conditions
                // below depend on.
                var somethingChanged = SomethingChanged;
                // The prompt appears only when leaving a dirty tab for a clean one. For example,
                // if "Export" has edits and "Sender" has none, going from Export to Sender asks,
                // while going from Sender to Export does not.
                if (
                    somethingChanged 
                    && !_tabsWithUnsavedChanges.Contains(e.Page.Text) 
                    && _tabsWithUnsavedChanges.Contains(e.PrevPage.Text)) {
                    string tabs = string.Join(", ", _tabsWithUnsavedChanges);
                    var part1 = TranslationService.Translate(TranslationKeys.Ungespeichert_p0_p1);
                    // Chooses the singular or plural wording depending on how many tabs have
                    // edits.
                    var areas = _tabsWithUnsavedChanges.Count > 1
                        ? TranslationService.Translate(TranslationKeys.Die_Bereiche)
                        : TranslationService.Translate(TranslationKeys.Den_Bereich);
                    string part2 = TranslationService.Translate(TranslationKeys.Regeln_Seite_Wechseln);
                    var message = String.Format(part1, areas, tabs) + Environment.NewLine + part2;
                    string title = TranslationService.Translate(TranslationKeys.Hinweis);

                    // Any answer other than Yes cancels the change, so the user stays on the tab
                    // with the edits.
                    if (MessageBoxAdapter.Show(message, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly) !=
                        DialogResult.Yes) {
                        e.Cancel = true;
                    }
                }

                if (!e.Cancel) {
                    // Soll nicht aktive Tabs nicht anzeigen, da SingleLookups jetzt läd
                    foreach (Control control in e.PrevPage.Controls) {
                        control.Hide();
                    }
                    foreach (Control control in e.Page.Controls) {
                        control.Show();
                    }
                    // In most cases this returns early, because it rebuilds only after the
                    // lookup-table cache has been refilled.
                    InitializeRuleTabs(Profile);
                }

            } catch (Exception ex) {
                HandleException(ex);
            }
        }

        /// <summary>
        /// 	Gibt an, ob sich IRGENDWELCHE Textwerte geändert haben.
        /// </summary>
        /// <value>
        /// 	<c>true</c> wenn sich IRGENDWELCHE Textwerte geändert haben, sonst <c>false</c>.
        /// </value>
        public bool SomethingChanged {
            // Checks the first child control of every page. Pages with the lookup prefix are read
            // as SingleLookupListControl and all others as CustomSettingListControl2; a child of
            // any other type counts as unchanged. The texts of changed tabs are collected into
            // _tabsWithUnsavedChanges.
            get {
                bool result = false;
                _tabsWithUnsavedChanges.Clear();

                var showWarningHint = false;
                foreach (XtraTabPage xtraTabPage in xtraTabControl1.TabPages) {
                    bool tmpSomethingChanged = false;
                    if (xtraTabPage.HasChildren) {
                        Control childControl = xtraTabPage.Controls[0];
                        if (xtraTabPage.Name.Contains(SingleLookupListControllNamePrefix)) {
                            SingleLookupListControl singleLookupListControl = childControl as SingleLookupListControl;
                            tmpSomethingChanged = singleLookupListControl != null && singleLookupListControl.SomethingChanged;                            
                        } else {
                            CustomSettingListControl2 customSettingListControl2 = childControl as CustomSettingListControl2;
                            tmpSomethingChanged = customSettingListControl2 != null && customSettingListControl2.SomethingChanged;
                        }
                    }
                    if (tmpSomethingChanged) {
                        if (showWarningHint) {
                            var infoIconSmall = ((LayoutContainerBase)LayoutContainer.CurrentLayoutContainer).InfoIconSmall;
                            xtraTabPage.Image = infoIconSmall;
                            xtraTabPage.Tooltip = "Für diesen Bereich liegen ungespeicherte Änderungen vor";
                        }

                        _log.Info("Pending Changes in " + xtraTabPage.Text);
                        _tabsWithUnsavedChanges.Add(xtraTabPage.Text);
                    } else if (showWarningHint && xtraTabPage.Image != null) {
                        xtraTabPage.Image = null;
                        xtraTabPage.Tooltip = null;
                    }
                    // The loop does not stop at the first changed tab, so every changed tab is
                    // recorded.
                    result |= tmpSomethingChanged;
                }

                return result;
            }
        }
        #endregion

        /// <summary>
        /// Runs the whole Initialize again with the current profile. If neither a profile nor a
        /// chosen profile is available, Initialize throws ArgumentNullException.
        /// </summary>
        public void CheckOnControlSelection() {
            Initialize(Profile);
        }

        #region Component Designer generated code

        /// <summary>
        /// Designer setup. At start the custom-setting page is the only page and the selected one,
        /// and SelectedPageChanging is wired to the confirmation handler.
        /// </summary>
        private void InitializeComponent() {
            this.xtraTabControl1 = new DevExpress.XtraTab.XtraTabControl();
            this.xtraTabPageCustomSettings = new DevExpress.XtraTab.XtraTabPage();
            this.customSettingListControl = new valreza.Learning.WinForms.CustomSettings.CustomSettingListControl2();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).BeginInit();
            this.xtraTabControl1.SuspendLayout();
            this.xtraTabPageCustomSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // xtraTabControl1
            // 
            this.xtraTabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xtraTabControl1.Location = new System.Drawing.Point(0, 0);
            this.xtraTabControl1.Name = "xtraTabControl1";
            this.xtraTabControl1.SelectedTabPage = this.xtraTabPageCustomSettings;
            this.xtraTabControl1.Size = new System.Drawing.Size(877, 611);
            this.xtraTabControl1.TabIndex = 0;
            this.xtraTabControl1.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.xtraTabPageCustomSettings});
            this.xtraTabControl1.SelectedPageChanging += new DevExpress.XtraTab.TabPageChangingEventHandler(this.xtraTabControl1_SelectedPageChanging);
            // 
            // xtraTabPageCustomSettings
            // 
            this.xtraTabPageCustomSettings.Controls.Add(this.customSettingListControl);
            this.xtraTabPageCustomSettings.Name = "xtraTabPageCustomSettings";
            this.xtraTabPageCustomSettings.Size = new System.Drawing.Size(871, 583);
            this.xtraTabPageCustomSettings.Text = "Automatischer Export";
            // 
            // customSettingListControl
            // 
            this.customSettingListControl.CompletionProgrammability = null;
            this.customSettingListControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.customSettingListControl.InitializationContainer = null;
            this.customSettingListControl.Initialized = false;
            this.customSettingListControl.Location = new System.Drawing.Point(0, 0);
            this.customSettingListControl.Name = "customSettingListControl";
            this.customSettingListControl.Prefix = null;
            this.customSettingListControl.Size = new System.Drawing.Size(871, 583);
            this.customSettingListControl.TabIndex = 0;
            // 
            // RuleTrainingControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.xtraTabControl1);
            this.Name = "RuleTrainingControl";
            this.Size = new System.Drawing.Size(877, 611);
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).EndInit();
            this.xtraTabControl1.ResumeLayout(false);
            this.xtraTabPageCustomSettings.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
