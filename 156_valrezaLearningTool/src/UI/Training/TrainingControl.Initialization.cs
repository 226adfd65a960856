/*
 * Sets up the training screen and keeps its tab state in step with the shared session. Initialize
 * subscribes to two events once and hands this control's field, region and address controls to the
 * TrainingSession singleton. It then moves the session-owned classification controls into
 * panTrainingControls, loads custom tabs from the chosen profile, and fixes z-order and captions
 * before marking the state Ready. The tab handlers map the selected outer and inner pages to
 * WorkingObject.Instance.LearningToolAction and refresh the overview controls. They also guard
 * against leaving the rules tab or the classification tab. A statistics event queues the static
 * Run on the thread pool, which walks the session's learning files under a shared lock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common.Training;
using valreza.CaptureThis.Common.Workflow;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Events;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.LearningTool.UI.ToolControls.HeaderControls;
using valreza.LearningTool.UI.ToolControls.HeaderControls.DoctypeControls;
using valreza.LearningTool.UI.ToolControls.HeaderControls.SupplierControls;
using valreza.Translation;
using Ninject;

namespace valreza.LearningTool.UI.Training
{
    public partial class TrainingControl : ControlBaseWithServices
    {
        #region Initialize

        /// <summary>
        /// InitializationState is Initializing while this runs and becomes Ready only after the
        /// last step. Any exception sets it to Failed and is rethrown with throw;, which keeps the
        /// original stack trace. The session references are assigned first because SortControls,
        /// the caption block and SortCompanyControls later read the same controls back from
        /// TrainingSession.Instance.
        /// </summary>
        internal void Initialize()
        {
            try
            {
                Stopwatch watch = Stopwatch.StartNew();
                DebugCTTools.WriteLine4Debug("TrainingControl.Initialize started ...", true);

                InitializationState = InitializationState.Initializing;

                // The _eventSetted flag limits these two subscriptions to the first call on this
                // instance. Without it, each repeated Initialize would attach another handler, and
                // LearningRangeChanged or StatisticRefreshNeeded would then run their work several
                // times per event.
                if (!_eventSetted)
                {
                    _eventSetted = true;

                    WorkingObject.Instance.LearningRangeChanged += workingObject_LearningRangeChanged;

                    IEventManager eventManager = IoC_Kernel.Kernel.Instance.Get<IEventManager>();
                    eventManager.StatisticRefreshNeeded += TrainingControl_StatisticRefreshNeeded;
                }

                // These assignments overwrite whatever the singleton held before. After this, the
                // session points at this instance's designer controls, and later code reaches them
                // through TrainingSession.Instance.
                TrainingSession.Instance.SupplierFieldElementControl = supplierFieldElementControl1;
                TrainingSession.Instance.LearningTrainControl = fieldTrainingControl;
                TrainingSession.Instance.ReceiverRegionControl = receiverRegionControl;
                TrainingSession.Instance.ReceiverOfGoodsRegionControl = receiverOfGoodsRegionControl;
                TrainingSession.Instance.SenderOfGoodsRegionControl = senderOfGoodsRegionControl;
                TrainingSession.Instance.ReceiverOfInvoiceRegionControl = receiverOfInvoiceRegionControl;
                TrainingSession.Instance.ReceiverOfGoodsAddressControl = receiverOfGoodsAddressControl;
                TrainingSession.Instance.SenderOfGoodsAddressControl = senderOfGoodsAddressControl;
                TrainingSession.Instance.ReceiverOfInvoiceAddressControl = receiverOfInvoiceAddressControl;
                TrainingSession.Instance.CompanyOrganizationvalreZa2 = companyOrganizationvalreZa2AddressControl;
                TrainingSession.Instance.CompanyOrganizationvalreZa3 = companyOrganizationvalreZa3AddressControl;
                TrainingSession.Instance.CompanyOrganizationvalreZa4 = companyOrganizationvalreZa4AddressControl;
                TrainingSession.Instance.CompanyOrganizationvalreZa5 = companyOrganizationvalreZa5AddressControl;
                TrainingSession.Instance.CompanyOrganizationvalreZa6 = companyOrganizationvalreZa6AddressControl;
                TrainingSession.Instance.CompanyOrganizationvalreZa7 = companyOrganizationvalreZa7AddressControl;

                // Removing a delegate that is not attached does nothing in .NET. Removing and then
                // adding therefore leaves exactly one subscription no matter how often Initialize
                // runs. The same pattern is used for DoctypeChanged and SelectedPageChanged below.
                TrainingSession.Instance.LookupCompletionService.LookupTableForTrainingChosen -= LookupCompletionService_LookupTableForTrainingChosen;
                TrainingSession.Instance.LookupCompletionService.LookupTableForTrainingChosen += LookupCompletionService_LookupTableForTrainingChosen;

                // Initialize our controls
                headlineNavigationPanel.Initialize(WorkingObject.Instance.LearningToolAction);

                // Initialize LineItem Tab
                lineItemControl.Initialize();

                // The doctype control is owned by the session rather than created by this form.
                // Any DoctypeFieldElementControl found among the classification page's children is
                // removed from panTrainingControls, and then the session's instance is added.
                if (TrainingSession.Instance.DoctypeFieldElementControl != null)
                {
                    foreach (Control c in xtraTabPageClassification.Controls)
                    {
                        DoctypeFieldElementControl doctypeFieldElementControl = c as DoctypeFieldElementControl;
                        if (doctypeFieldElementControl != null)
                        {
                            panTrainingControls.Controls.Remove(doctypeFieldElementControl);
                        }
                    }

                    // In WinForms, adding a control to another parent's Controls collection also
                    // detaches it from its previous parent, so the session control moves here
                    // rather than being copied.
                    panTrainingControls.Controls.Add(TrainingSession.Instance.DoctypeFieldElementControl);

                    // Only the doctype control gets an event wired here. Its DoctypeChanged drives
                    // which training and line-item pages are visible.
                    TrainingSession.Instance.DoctypeFieldElementControl.DoctypeChanged -= DoctypeFieldElementControl_DoctypeChanged;
                    TrainingSession.Instance.DoctypeFieldElementControl.DoctypeChanged += DoctypeFieldElementControl_DoctypeChanged;
                }

                // Same placement pattern as the doctype control, for the sub-doctype or
                // transaction-type control. No event is attached to it.
                if (TrainingSession.Instance.SubDoctypeOrTransactionTypeControl != null)
                {
                    foreach (Control c in xtraTabPageClassification.Controls)
                    {
                        SubDoctypeOrTransactionTypeControl subDoctypeFieldElementControl = c as SubDoctypeOrTransactionTypeControl;
                        if (subDoctypeFieldElementControl != null)
                        {
                            panTrainingControls.Controls.Remove(subDoctypeFieldElementControl);
                        }
                    }

                    panTrainingControls.Controls.Add(TrainingSession.Instance.SubDoctypeOrTransactionTypeControl);
                }

                // Same placement pattern for the document direction control. The loop variable is
                // var here, so each child is cast with as before the null test.
                if (TrainingSession.Instance.DocumentDirectionControl != null)
                {
                    foreach (var c in xtraTabPageClassification.Controls)
                    {
                        DocumentDirectionControl documentDirectionControl = c as DocumentDirectionControl;
                        if (documentDirectionControl != null)
                        {
                            panTrainingControls.Controls.Remove(documentDirectionControl);
                        }
                    }

                    panTrainingControls.Controls.Add(TrainingSession.Instance.DocumentDirectionControl);
                }

                // Same placement pattern for the personal account control. A session value of null
                // skips the whole block, and nothing is added to the panel.
                if (TrainingSession.Instance.PersonalAccountControl != null)
                {
                    foreach (Control c in xtraTabPageClassification.Controls)
                    {
                        PersonalAccountControl personalAccountFieldElementControl = c as PersonalAccountControl;
                        if (personalAccountFieldElementControl != null)
                        {
                            panTrainingControls.Controls.Remove(personalAccountFieldElementControl);
                        }
                    }

                    panTrainingControls.Controls.Add(TrainingSession.Instance.PersonalAccountControl);
                }

                fieldTrainingControl.Initialize();

                // Custom tabs are rebuilt before sorting so that the rule tab and its page are
                // known by the time the page handlers run.
                AddCustomTabControls();

                // SortControls must follow the placement above, because SendToBack only orders a
                // control among the siblings of its current parent.
                SortControls();

                ITrainingCaptionLabelGroupControl item;

                // Each of the three address controls that is set shows both its recorded and
                // recognized labels and hides its group caption. A null control is skipped.
                item = TrainingSession.Instance.ReceiverOfInvoiceAddressControl;
                if (item != null)
                {
                    item.ShowRecordedLabel();
                    item.ShowRecognizedLabel();
                    item.HideCaption();
                }

                item = TrainingSession.Instance.SenderOfGoodsAddressControl;
                if (item != null)
                {
                    item.ShowRecordedLabel();
                    item.ShowRecognizedLabel();
                    item.HideCaption();
                }

                item = TrainingSession.Instance.ReceiverOfGoodsAddressControl;
                if (item != null)
                {
                    item.ShowRecordedLabel();
                    item.ShowRecognizedLabel();
                    item.HideCaption();
                }
                SortSubDoctypeAndTransationTypeControls();
                // This runs after SortControls, so the topmost company control is chosen from the
                // order that step produced.
                SortCompanyControls();
                SetRuleFieldsVisibilityForClassification();

                InitializationState = InitializationState.Ready;

                watch.Stop();
                DebugCTTools.WriteLine4Debug(string.Format("TrainingControl.Initialized in {0}ms", watch.ElapsedMilliseconds), true);
            }
            catch (Exception)
            {
                // Callers can check for Failed, but the exception still propagates, and the steps
                // after the failing one never ran.
                InitializationState = InitializationState.Failed;
                throw;
            }
        }

        /// <summary>
        /// Each SendToBack pushes a control behind all its siblings, so the final z-order is the
        /// reverse of the call order. Among controls sharing a parent, DoctypeFieldElementControl
        /// ends up rearmost and ReceiverOfInvoiceAddressControl frontmost. The null-conditional
        /// calls skip any control the session does not hold.
        /// </summary>
        private static void SortControls()
        {
            TrainingSession.Instance.ReceiverOfInvoiceAddressControl?.SendToBack();
            TrainingSession.Instance.ReceiverOfInvoiceRegionControl?.SendToBack();
            TrainingSession.Instance.ReceiverOfGoodsAddressControl?.SendToBack();
            TrainingSession.Instance.ReceiverOfGoodsRegionControl?.SendToBack();
            TrainingSession.Instance.SenderOfGoodsAddressControl?.SendToBack();
            TrainingSession.Instance.SenderOfGoodsRegionControl?.SendToBack();
            TrainingSession.Instance.PersonalAccountControl?.SendToBack();
            TrainingSession.Instance.CompanyControl?.SendToBack();
            TrainingSession.Instance.CompanyOrganizationvalreZa7?.SendToBack();
            TrainingSession.Instance.CompanyOrganizationvalreZa6?.SendToBack();
            TrainingSession.Instance.CompanyOrganizationvalreZa5?.SendToBack();
            TrainingSession.Instance.CompanyOrganizationvalreZa4?.SendToBack();
            TrainingSession.Instance.CompanyOrganizationvalreZa3?.SendToBack();
            TrainingSession.Instance.CompanyOrganizationvalreZa2?.SendToBack();
            TrainingSession.Instance.DocumentDirectionControl?.SendToBack();
            TrainingSession.Instance.ReceiverRegionControl?.SendToBack();
            TrainingSession.Instance.SupplierFieldElementControl?.SendToBack();
            TrainingSession.Instance.SubDoctypeOrTransactionTypeControl?.SendToBack();
            TrainingSession.Instance.DoctypeFieldElementControl?.SendToBack();
        }

        private void SortSubDoctypeAndTransationTypeControls()
        {
            try
            {
                var addressTypesWithEmailTypes = false;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Only the company organization controls that are set take part. The helper decides their
        /// label visibility, and the topmost visible one then gets the group caption and the
        /// translated company heading.
        /// </summary>
        private void SortCompanyControls()
        {
            try
            {
                // The list runs from 7 down to 2, and the helpers receive it in that order.
                var companyControls = new List<Control>()
                                      {
                                          TrainingSession.Instance.CompanyOrganizationvalreZa7,
                                          TrainingSession.Instance.CompanyOrganizationvalreZa6,
                                          TrainingSession.Instance.CompanyOrganizationvalreZa5,
                                          TrainingSession.Instance.CompanyOrganizationvalreZa4,
                                          TrainingSession.Instance.CompanyOrganizationvalreZa3,
                                          TrainingSession.Instance.CompanyOrganizationvalreZa2
                                      };
                // Nulls are dropped so the helpers see only assigned controls. If none are set,
                // the list is empty.
                companyControls = companyControls.Where(x => x != null).ToList();

                TrainingCaptionLabelGroupControlHelper.ManageLabelVisibility(companyControls);

                var topMost = TrainingCaptionLabelGroupControlHelper.GetTopMostVisibleControl(companyControls);

                // The type pattern also rejects a null result. When no visible control is
                // returned, no caption is set.
                if (topMost is ITrainingCaptionLabelGroupControl labelGroupControl)
                {
                    labelGroupControl.ShowCaption();
                    labelGroupControl.ShowFieldCaption();
                    labelGroupControl.SetCaptionLabel(TranslationService.Translate(TranslationKeys.Firma));
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, so a captioning failure does not stop Initialize from
                // reaching Ready.
                _log.Error(ex);
            }
        }

        // Custom TabControls
        private void AddCustomTabControls()
        {
            // The pages of previously loaded custom tabs are removed first, so a repeated
            // Initialize does not add duplicate pages. Each page is found as the Parent of its
            // tab's control, which is where the loop below places it. Tabs that are not controls,
            // or have no page parent, are skipped.
            foreach (ICustomTrainingTab oldTab in _customTabControls)
            {
                DevExpress.XtraTab.XtraTabPage oldPage = (oldTab as Control)?.Parent as DevExpress.XtraTab.XtraTabPage;
                if (oldPage != null)
                {
                    xtraTabLearning.TabPages.Remove(oldPage);
                }
            }
            // The list is emptied even for tabs whose page was not found, so every tab object is
            // rebuilt from the profile.
            _customTabControls.Clear();

            xtraTabLearning.SelectedPageChanged -= CustomTabs_SelectedPageChanged;
            xtraTabLearning.SelectedPageChanged += CustomTabs_SelectedPageChanged;

            // The profile's TrainingTabControls holds one string per custom tab. A null or empty
            // list adds no tabs, though the old ones have already been removed above.
            Profile profile = WorkingObject.Instance.ChosenProfile;
            if (profile.TrainingTabControls != null && profile.TrainingTabControls.Count > 0)
            {
                IAssemblyService assemblyService = IoC_Kernel.Kernel.Instance.Get<IAssemblyService>();

                foreach (string assemblyQualifiedNameHelper in WorkingObject.Instance.ChosenProfile.TrainingTabControls)
                {
                    try
                    {
                        // Each entry has its own try block. One entry that fails to resolve or
                        // initialize is logged, and the remaining entries still load.
                        ICustomTrainingTab tabControl = assemblyService.GetInterfaceObject<ICustomTrainingTab>(assemblyQualifiedNameHelper);

                        // This is a flags test: the tab is kept only if the Training bit is set in
                        // CustomTabVisibility. For example, a tab with only other bits set is
                        // skipped before Initialize is called.
                        if ((tabControl.CustomTabVisibility & CustomTabVisibility.Training) != CustomTabVisibility.Training)
                        {
                            continue;
                        }

                        DevExpress.XtraTab.XtraTabPage tabPage = new DevExpress.XtraTab.XtraTabPage();
                    
                        tabControl.Initialize(WorkingObject.Instance.ChosenProfile);

                        // The tab is added to _customTabControls before the Control check below. A
                        // tab object that is not a Control therefore stays in the list and still
                        // receives OnEnterTab, even though it gets no page.
                        _customTabControls.Add(tabControl);
                        
                        tabPage.Text = tabControl.TabPageName;
                        // Spaces are removed from the page name. For example, a TabPageName of "My
                        // Rules" gives "MyRulesXtraTabPage".
                        tabPage.Name = $"{tabControl.TabPageName.Replace(" ", "")}XtraTabPage";

                        // The rule tab and its page are remembered for SetLearningToolAction and
                        // the page-changing guard. If the profile lists several rule tabs, the
                        // last one loaded wins.
                        if (tabControl is RuleTrainingControl)
                        {
                            _ruleTrainingControl = tabControl as RuleTrainingControl;
                            _tabPageLookups = tabPage;
                        }

                        Control control = tabControl as Control;

                        // The exception is caught by the catch block of this same iteration, so it
                        // is logged and the next entry continues.
                        if (control == null)
                            throw new OperationCanceledException(string.Format(TranslationService.Translate(TranslationKeys.TabControl_kein_Control), tabControl));
                        control.Dock = DockStyle.Fill;

                        tabPage.Controls.Add(control);

                        // Custom pages are appended after the designer's pages, in the order the
                        // profile lists them.
                        xtraTabLearning.TabPages.Add(tabPage);
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                }

            }
        }

        /// <summary>
        /// Every custom tab is notified on any page change of the outer tab control, not only when
        /// its own page is entered. ToList takes a snapshot so that a tab which changes the list
        /// during OnEnterTab does not break the enumeration.
        /// </summary>
        private void CustomTabs_SelectedPageChanged(object sender, DevExpress.XtraTab.TabPageChangedEventArgs args)
        {
            foreach (ICustomTrainingTab customTab in _customTabControls.ToList())
            {
                customTab.OnEnterTab(sender, args);
            }
        }

        /// <summary>
        /// Returns the first custom tab whose runtime type is T, or null if none matches. T is
        /// unconstrained, so any type can be asked for.
        /// </summary>
        public ICustomTrainingTab GetCustomTrainingTab<T>()
        {
            return _customTabControls.FirstOrDefault(x => x is T);
        }

        /// <summary>
        /// The refresh runs on a thread-pool thread instead of the UI thread. The empty array
        /// passed as state is not read by Run.
        /// </summary>
        private void TrainingControl_StatisticRefreshNeeded(object sender, TrainingEventArgs e)
        {
            ThreadPool.QueueUserWorkItem(Run, new object[] { });
        }

        /// <summary>
        /// The static lock serializes refreshes: two events raised close together run one after the
        /// other rather than walking the same files in parallel. All exceptions are logged here,
        /// because an unhandled exception on a thread-pool thread would end the process.
        /// </summary>
        public static void Run(object state)
        {
            try
            {
                 lock (_lock)
                 {
                     // If there is no container or file list, nothing is refreshed. Each file is
                     // refreshed against the currently chosen profile.
                     if (TrainingSession.Instance.LearningFileContainer != null && TrainingSession.Instance.LearningFileContainer.Files != null)
                     {
                         foreach (LearningFile learningFile in TrainingSession.Instance.LearningFileContainer.Files)
                         {
                             WorkingObject.Instance.RecognitionRunner.RefreshStatisticForDocument(learningFile, WorkingObject.Instance.ChosenProfile);
                         }
                     }
                 }
            }
            catch (Exception e)
            {
                _log.Error(e);
             }
        }

        /// <summary>
        /// A null doctype hides both the training page and the line-item page. Otherwise, line
        /// items are shown only when the doctype has table ids and line items are enabled in the
        /// settings, and the training page is shown only when the doctype has fields. For example,
        /// table ids [3] with line items disabled and no fields hide both pages.
        /// </summary>
        private void DoctypeFieldElementControl_DoctypeChanged(object sender, DoctypeChangedEventArgs e)
        {
            if (e.NewDoctype == null)
            {
                xtraTabPageTraining.PageVisible = false;
                xtraTabPageLineItems.PageVisible = false;
                return;
            }

            IDoctypeService doctypeService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
            List<int> tableIds = doctypeService.GetTableIdsForDoctype(e.NewDoctype);
            
            LearningSettings learningSettings = IoC_Kernel.Kernel.Instance.Get<LearningSettings>();
            if (tableIds != null && tableIds.Count > 0)
            {
                if (learningSettings.AreLineItemsEnabled)
                {
                    xtraTabPageLineItems.PageVisible = true;
                }
                else
                {
                    // Before a page that is currently selected is hidden, the selection is moved
                    // to the classification page, so the user lands on a known page.
                    if (xtraTabLearning.SelectedTabPage == xtraTabPageLineItems)
                    {
                        xtraTabLearning.SelectedTabPage = xtraTabPageClassification;
                    }
                    xtraTabPageLineItems.PageVisible = false;
                }
            }
            else
            {
                if (xtraTabLearning.SelectedTabPage == xtraTabPageLineItems)
                {
                    xtraTabLearning.SelectedTabPage = xtraTabPageClassification;
                }
                xtraTabPageLineItems.PageVisible = false;
            }

            List<Field> fields = doctypeService.GetFieldsForDoctype(e.NewDoctype.Id);

            if (fields != null && fields.Count > 0)
            {
                xtraTabPageTraining.PageVisible = true;
            }
            else
            {
                // Same rule for the training page: if it is selected when it must hide, the
                // classification page is selected first.
                if (xtraTabLearning.SelectedTabPage == xtraTabPageTraining)
                {
                    xtraTabLearning.SelectedTabPage = xtraTabPageClassification;
                }
                xtraTabPageTraining.PageVisible = false;
            }
        }
        
        /// <summary>
        /// When the container reports that no files are left, the user sees a message, and the
        /// close-button handler is called directly with null as the sender.
        /// </summary>
        private void FileContainer_RemovedFile(object sender, RemovedLearningFileEventArgs e)
        {
            if (TrainingSession.Instance.LearningFileContainer.Files.Count == 0)
            {
                MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Keine_Daten_zu_trainieren2, "Es sind keine Dateien zum Training vorhanden."), null, MessageBoxButtons.OK);
                btnClose_Click(null, new EventArgs());
            }
        }

        /// <summary>
        /// Rebuilds the navigation panel for the new learning range. Errors go to HandleException
        /// with false instead of being thrown back to the event source.
        /// </summary>
        private void workingObject_LearningRangeChanged(object sender, LearningRangeChangedEventArgs e)
        {
            try
            {
                headlineNavigationPanel.Initialize(e.LearningRange);
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        #endregion

        #region ClearControls
        /// <summary>
        /// Passing a null table to LoadTable empties the line-item control. Any error is logged and
        /// not rethrown.
        /// </summary>
        internal void ClearLineItemControl()
        {
            try
            {
                lineItemControl.LoadTable(null, false);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }
        #endregion

        #region ReloadPerformanceLog

        /// <summary>
        /// Maps the selected outer page, and for most pages the selected inner page, to a
        /// LearningToolAction. For example, the training page with its field-training subpage and
        /// TrainControlMode.Address_PartOfSender gives Training_AddressPartOfSender. If the outer
        /// page matches but its inner page matches no branch, the action is left unchanged.
        /// </summary>
        public void SetLearningToolAction()
        {
            if (xtraTabLearning.SelectedTabPage == xtraTabPageLineItems)
            {
                if (lineItemTrainingTabControl.SelectedTabPage == lineItemTrainingXtraTabPage)
                {
                    WorkingObject.Instance.LearningToolAction = LearningToolAction.TrainingLineItems;
                }
                else if (lineItemTrainingTabControl.SelectedTabPage == lineItemOverviewXtraTabPage)
                {
                    WorkingObject.Instance.LearningToolAction = LearningToolAction.TrainingLineItemsOverview;
                }
            }
            else if (xtraTabLearning.SelectedTabPage == xtraTabPageClassification)
            {
                if (xtraTabControlClassification.SelectedTabPage == xtraTabPageDoctypeAndSupplierTraining)
                {
                    WorkingObject.Instance.LearningToolAction = LearningToolAction.TrainingDoctypeAndSupplier;
                }
                else if (xtraTabControlClassification.SelectedTabPage == xtraTabPageDoctypeAndSupplierDetails)
                {
                    WorkingObject.Instance.LearningToolAction = LearningToolAction.TrainingDoctypeAndSupplierOverview;
                }
            }
            else if (xtraTabLearning.SelectedTabPage == xtraTabPageTraining)
            {
                if (xtraTabControlFields.SelectedTabPage == xtraTabPageFieldTraining)
                {
                    // Only the two address modes get their own actions. Every other mode maps to
                    // plain Training.
                    switch (TrainingSession.Instance.TrainControlMode)
                    {
                        case TrainControlMode.Address_PartOFReceiver:
                            WorkingObject.Instance.LearningToolAction = LearningToolAction.Training_AddressPartOfReceiver;
                            break;
                        case TrainControlMode.Address_PartOfSender:
                            WorkingObject.Instance.LearningToolAction = LearningToolAction.Training_AddressPartOfSender;
                            break;
                        default:
                            WorkingObject.Instance.LearningToolAction = LearningToolAction.Training;
                            break;
                    }
                }
                else if (xtraTabControlFields.SelectedTabPage == xtraTabPageTableFieldDetails)
                {
                    WorkingObject.Instance.LearningToolAction = LearningToolAction.TrainingOverview;
                }
            }
            else if (xtraTabLearning.SelectedTabPage == _tabPageLookups)
            {
                WorkingObject.Instance.LearningToolAction = LearningToolAction.Rules;
            }
            else if (xtraTabLearning.SelectedTabPage == xtraTabPageTrainingConfig)
            {
                WorkingObject.Instance.LearningToolAction = LearningToolAction.TrainingConfig;
            }
            else
            {
                // The warning about an undefined page is only written on machines where
                // IsValrezaPC returns true. The action is still set to Unknown everywhere.
                if (DebugTools.IsValrezaPC())
                {
                    _log.WarnFormat("{0} ist nicht als LearningToolAktion definiert!", xtraTabLearning.SelectedTabPage.Name);
                }
                WorkingObject.Instance.LearningToolAction = LearningToolAction.Unknown;
            }
        }

        /// <summary>
        /// Every change of the outer page restarts the session's lock timer. When the training page
        /// is entered with its overview subpage already selected, the overview is filled using the
        /// Text of the page's parent, and the action is then updated.
        /// </summary>
        private void xtraTabLearning_SelectedPageChanged(object sender, DevExpress.XtraTab.TabPageChangedEventArgs e)
        {
            TrainingSession.Instance.ResetAndStartLockTimer();

            if (e.Page == xtraTabPageTraining)
            {
                if (xtraTabControlFields.SelectedTabPage == xtraTabPageTableFieldDetails) FillOverviewData(e.Page.Parent.Text);
            }
            SetLearningToolAction();
        }

        /// <summary>
        /// Nothing is filled while a document address is being trained, unless the mode is
        /// Address_PartOfSender. currentPage is compared with the translation key constants.
        /// Klassifizierung fills only the doctype and supplier overview, Felder fills only the
        /// field overview, and any other value, including the default empty string, fills both.
        /// </summary>
        internal void FillOverviewData(string currentPage = "")
        {
            if (TrainingSession.Instance.AddressType == AddressType.DocumentAddress && TrainingSession.Instance.TrainControlMode != TrainControlMode.Address_PartOfSender)
            {
                return;
            }
            if (currentPage.Equals(TranslationKeys.Klassifizierung))
            {
                fieldOverviewControlDoctypeAndSupplier.Initialize(WorkingObject.Instance);
                return;
            }
            if (currentPage.Equals(TranslationKeys.Felder))
            {
                fieldOverviewControl1.Initialize(WorkingObject.Instance);
                return;
            }
            fieldOverviewControl1.Initialize(WorkingObject.Instance);
            fieldOverviewControlDoctypeAndSupplier.Initialize(WorkingObject.Instance);
        }

        /// <summary>
        /// The action is updated before the overview is filled. FillOverviewData is called with its
        /// default empty string, so both overview controls are initialized.
        /// </summary>
        private void xtraTabControlFields_SelectedPageChanged(object sender, DevExpress.XtraTab.TabPageChangedEventArgs e)
        {
            try
            {
                SetLearningToolAction();
                TrainingSession.Instance.ResetAndStartLockTimer();
                if (e.Page == xtraTabPageTableFieldDetails)
                {
                    FillOverviewData();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// The newly selected line-item subpage is initialized, and the action is updated. Errors
        /// are shown through HandleException without being rethrown.
        /// </summary>
        private void lineItemTrainingTabControl_SelectedPageChanged(object sender, DevExpress.XtraTab.TabPageChangedEventArgs e)
        {
            try
            {
                DevExpress.XtraTab.XtraTabPage newPage = e.Page;
                InitializeLineItemTabs(newPage);
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Lets callers refresh the line-item overview only when its page is the one on screen, so
        /// hidden pages are not rebuilt.
        /// </summary>
        public void InitializeLineItemOverviewIfSelected()
        {
            if (lineItemTrainingTabControl.SelectedTabPage == lineItemOverviewXtraTabPage)
            {
                InitializeLineItemOverview();
            }
        }

        public void InitializeLineItemOverview()
        {
            lineItemOverviewControl1.Initialize();
        }

        /// <summary>
        /// Only the two known line-item subpages trigger an Initialize. Any page change still ends
        /// by updating the action.
        /// </summary>
        private void InitializeLineItemTabs(DevExpress.XtraTab.XtraTabPage xtraTabPage)
        {
            if (xtraTabPage == lineItemOverviewXtraTabPage)
            {
                lineItemOverviewControl1.Initialize();
            }
            else if (xtraTabPage == lineItemTrainingXtraTabPage)
            {
                lineItemControl.Initialize();
            }

            SetLearningToolAction();
        }

        /// <summary>
        /// Runs before the outer tab changes. Setting e.Cancel keeps the previous page. Activity is
        /// logged on every attempt, even when the change is later cancelled.
        /// </summary>
        private void xtraTabLearning_SelectedPageChanging(object sender, DevExpress.XtraTab.TabPageChangingEventArgs e)
        {
            var loginLogService = IoC_Kernel.Kernel.Instance.Get<ILoginLogService>();
            loginLogService.LogActivity();

            // Leaving the rules tab with unsaved changes asks a Yes or No question. No cancels the
            // change and returns at once, skipping the remaining checks.
            if (e.PrevPage == _tabPageLookups && _tabPageLookups != null)
            {
                if(_ruleTrainingControl.SomethingChanged)
                {
                    string strNotSaved = TranslationService.Translate(TranslationKeys.Ungespeichert);
                    string strAskPage = TranslationService.Translate(TranslationKeys.Regeln_Seite_Wechseln);
                    string message = _tabPageLookups.Text + " : " + strNotSaved + Environment.NewLine + strAskPage;
                    string caption = TranslationService.Translate(TranslationKeys.Hinweis);
                    if(MessageBoxAdapter.Show(message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }
            // From classification, moving to the field-training, line-item or training pages
            // requires a recognized doctype. Without one, the user is told to choose a document,
            // and the change is cancelled.
            if (e.PrevPage == xtraTabPageClassification)
            {
                if (e.Page == xtraTabPageFieldTraining || e.Page == xtraTabPageLineItems || e.Page == xtraTabPageTraining)
                {
                    if(TrainingSession.Instance.DoctypeFieldElementControl.RecognizedDoctype == null)
                    {
                        MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Dokument_waehlen), null, MessageBoxButtons.OK);
                        e.Cancel = true;
                    }
                }
            }
            
            // Entering the rules tab lets the rule control run its own selection check before the
            // page is shown.
            if (e.Page == _tabPageLookups && _tabPageLookups != null)
            {
                _ruleTrainingControl.CheckOnControlSelection();
            }
        }
        #endregion

    }
}
