/*
 * Hosts four rule-editing tab pages (fields, booking codes, paint systems, wage/parts), each
 * filled by its own LookupListControl2, inside a training tab. Initialize binds every list to the
 * profile and subscribes to the training lookup-completion service. ReInitialize then builds
 * supplier and client search containers from the current training result and pushes them into all
 * four lists with a forced cache reload. Switching tabs asks for confirmation when the page being
 * left reports unsaved changes, and SomethingChanged rolls those flags up across all four lists.
 * The constructor must run outside the designer first, because it resolves the shared translation
 * service that later methods call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using valreza.AF.Common;
using valreza.AF.Common.Tools;
using valreza.AF.Data;
using valreza.AF.Data.Repositories;
using valreza.AF.Presentation.Forms;
using valreza.AF.Presentation.Tools;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Assemblies;
using valreza.DocumentTranslation;
using valreza.EmailConnector;
using valreza.Learning.Core;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Data;
using valreza.Learning.Data.Cache;
using valreza.Learning.Data.Repositories;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.Learning.Domain.ValueObjects.Suppliers;
using valreza.Learning.WinForms.Lookups;
using valreza.Learning.WinForms.Tools;
using valreza.QualityAssurance;
using valreza.Recognition;
using valreza.SplitThis.Core.Services;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Stations;
using DevExpress.Utils;
using valreza.CaptureThis.Common.Profiles;
using valreza.CompletionV2.WinForm;
using valreza.Learning.Data.Repositories.Lookup;
using valreza.Learning.WinForms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using valreza.CaptureThis.Common.Extensions;
using valreza.Learning.Core.Services.Addresses;
using valreza.Translation;
using valreza.Translation.Service;
using DevExpress.XtraBars;
using Ninject;
using Ninject.Parameters;
using DevExpress.Data;
using DevExpress.XtraTab;
using DevExpress.XtraEditors.Repository;
using valreza.Learning.Domain.Entities.CI;

namespace valreza.LearningTool.UI.Training
{
    [Programmability("Regel-Editor (Buchungscode, Felder und Volldurchläufe)")]
    public class ExpertiseRuleTrainingControl : CustomTrainingTab
    {

        /// <summary>
        /// Static, so every instance shares it. Each instance constructed outside design mode
        /// assigns it again, and all instances then use the service resolved last.
        /// </summary>
        private static ITranslationService translationService;

        /// <summary>
        /// Backing field for Profile. It stays null until a profile is assigned or the getter falls
        /// back to the working object's chosen profile.
        /// </summary>
        private Profile _profile = null;

        private DevExpress.XtraTab.XtraTabControl xtraTabControl1;
        private DevExpress.XtraTab.XtraTabPage xtraTabPageFields;
        /// <summary>
        /// Page-to-list pairing: lookupListControl41 is on the fields page, 31 on booking codes, 51
        /// on paint systems, and 21 (declared after the designer region) on the wage/parts page.
        /// Each tab's unsaved-change check reads the list on its own page.
        /// </summary>
        private valreza.Learning.WinForms.Lookups.LookupListControl2 lookupListControl41;
        private DevExpress.XtraTab.XtraTabPage xtraTabPageBookingCodes;
        private valreza.Learning.WinForms.Lookups.LookupListControl2 lookupListControl31;
        private DevExpress.XtraTab.XtraTabPage xtraTabPagePaintSystems;
        private valreza.Learning.WinForms.Lookups.LookupListControl2 lookupListControl51;
        private DevExpress.XtraTab.XtraTabPage xtraTabPageWagePart;

        /// <summary>
        /// Called once from the constructor, after translationService has been resolved. Calling it
        /// earlier would dereference a null static field.
        /// </summary>
        private void Translate()
        {
            translationService.Translate(xtraTabPageFields);
            translationService.Translate(xtraTabPageBookingCodes);
        }

        /// <summary>
        /// Remains null in design mode, because the constructor returns before translating the tab
        /// name.
        /// </summary>
        private string _tabPageName = null;

        public ExpertiseRuleTrainingControl()
        {
            // Must run first so the lookup lists exist before their LookupTableNameToShow values
            // are set below.
            InitializeComponent();

            // In the designer, or under the DebugTools check, construction stops here. The IoC
            // kernel is never touched, and translationService, the tab name and the table names
            // stay unset.
            if (DesignMode || DebugTools.IsVisualStudio) return;

            translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
            _tabPageName = translationService.Translate(TranslationKeys.Regeln, "Regeln");
            Translate();
            // Each list is given the lookup table name for its page, passed as the literal string.
            lookupListControl41.LookupTableNameToShow = "Felder ermitteln";
            lookupListControl31.LookupTableNameToShow = "Buchungscode Ermittlung";
            lookupListControl51.LookupTableNameToShow = "Lacksystem ermitteln";
            lookupListControl21.LookupTableNameToShow = "Lohn/Teile Ermittlung";
        }

        public List<LookupFormSearchContainer> InitializationContainer { get; set; }

        /// <summary>
        /// Only the fields list is forwarded the event, and only when e is non-null. A null e does
        /// nothing, and eCustom is not read here.
        /// </summary>
        internal void SelectFromTraining(OnLookupTableForTrainingChosenEventArgs e, OnCustomSettingTableForTrainingChosenEventArgs eCustom)
        {
            if (e != null)
            {
                lookupListControl41.SelectFromTraining(e);
            }
        }

        public Profile Profile
        {
            // On first read the getter falls back to WorkingObject.Instance.ChosenProfile through
            // the setter, so OnProfileChanged fires for that value. If the chosen profile is also
            // null, the field stays null and the next read tries again.
            get
            {
                if (_profile == null)
                    Profile = WorkingObject.Instance.ChosenProfile;

                return _profile;
            }
            set
            {
                // The != guard means assigning the same profile again does not call
                // OnProfileChanged a second time.
                if (_profile != value)
                {
                    _profile = value;
                    OnProfileChanged(_profile);
                }
            }
        }

        /// <summary>
        /// Reached only from the Profile setter when the value actually changes. A null profile
        /// skips the custom-setting read.
        /// </summary>
        private void OnProfileChanged(Profile profile)
        {
            if (profile != null)
            {
                bool hasDarkProcessing = profile.GetCustomSettingValue(
                    ProfileCustomSettingConstants.EnableDarkProcessingFeature,
                    false);
            }
        }

        public override void ReInitialize(CiDbContentContainer ciDbContentContainer, Profile profile)
        {
            // Assigned first because both container builders below read Profile.Id.
            Profile = profile;

            StatisticMonitorResult supplierResult = null;
            // A supplier result is used only when the container exists and carries a non-empty
            // supplier external number. Otherwise supplierResult stays null and both builders
            // return empty lists, so the lists are reinitialized without supplier or client
            // filters.
            if (ciDbContentContainer != null &&
                !string.IsNullOrEmpty(ciDbContentContainer.SupplierExternalNumber))
            {
                supplierResult = TrainingSession.Instance.CurrentStatisticMonitorResultInTraining;
            }

            var lookupFormSearchContainers = CreateLookupFormSearchContainers(supplierResult);
            var customSettingFormSearchContainers = CreateCustomSettingFormSearchContainers(supplierResult);

            // One event-args instance is built here and passed to all four lists below.
            var eventargs = new OnLookupTableForTrainingChosenEventArgs(null, -1, -1, -1, new Point(1, 1), lookupFormSearchContainers, true, -1);
            eventargs.ForceSearch = true;
            var eventargsCustomSetting = new OnCustomSettingTableForTrainingChosenEventArgs(-1, -1, -1, new Point(1, 1), customSettingFormSearchContainers, true, -1);
            eventargsCustomSetting.ForceSearch = true;

            // All four lists receive the same list instance, not copies. A change made to it
            // through one list is visible to the others.
            lookupListControl41.InitializationContainer = lookupFormSearchContainers;
            lookupListControl41.MustReloadCache = true;

            lookupListControl31.InitializationContainer = lookupFormSearchContainers;
            lookupListControl31.MustReloadCache = true;

            lookupListControl51.InitializationContainer = lookupFormSearchContainers;
            lookupListControl51.MustReloadCache = true;

            lookupListControl21.InitializationContainer = lookupFormSearchContainers;
            lookupListControl21.MustReloadCache = true;

            // Each list has already had its container and MustReloadCache set before
            // SelectFromTraining runs on it, so the selection happens after both are in place.
            lookupListControl41.SelectFromTraining(eventargs);
            lookupListControl31.SelectFromTraining(eventargs);
            lookupListControl51.SelectFromTraining(eventargs);
            lookupListControl21.SelectFromTraining(eventargs);

        }

        public override string TabPageName
        {
            get { return _tabPageName; }
            set { _tabPageName = value; }
        }

        /// <summary>
        /// Always Training, whatever the profile or state.
        /// </summary>
        public override CustomTabVisibility CustomTabVisibility
        {
            get
            {
                return CustomTabVisibility.Training;
            }
        }

        /// <summary>
        /// A null profile is rejected before anything is bound. Each list gets its own new
        /// TrainingCompletionProgrammability together with the shared WorkingObject.Instance.
        /// </summary>
        public override void Initialize(Profile profile)
        {
            if (profile == null)  throw new ArgumentNullException("profile");

            Profile = profile;

            lookupListControl41.Initialize(profile, null, null, new TrainingCompletionProgrammability(), WorkingObject.Instance, true);
            lookupListControl31.Initialize(profile, null, null, new TrainingCompletionProgrammability(), WorkingObject.Instance, true);
            lookupListControl51.Initialize(profile, null, null, new TrainingCompletionProgrammability(), WorkingObject.Instance, true);
            lookupListControl21.Initialize(profile, null, null, new TrainingCompletionProgrammability(), WorkingObject.Instance, true);

            TrainingSession.Instance.LookupCompletionService.Initialize();
            // Each call to Initialize adds one more subscription, so the handler runs once for
            // every Initialize call made on this instance.
            TrainingSession.Instance.LookupCompletionService.LookupTableForTrainingChosen += new OnLookupTableForTrainingChosenEventHandler(LookupCompletionService_LookupTableForTrainingChosen);
        }

        /// <summary>
        /// Returns an empty list when supplierResult is null. Otherwise it returns exactly two
        /// containers, supplier number first and client number second, each keyed by the field the
        /// client service reports for the current profile.
        /// </summary>
        private List<LookupFormSearchContainer> CreateLookupFormSearchContainers(StatisticMonitorResult supplierResult)
        {
            var list = new List<LookupFormSearchContainer>();

            if (supplierResult != null)
            {
                // Profile has already fallen back to the chosen profile at this point, so the
                // exception is thrown only when both are null. Its message comes from
                // translationService.
                if (Profile == null)
                {
                    throw new OperationCanceledException(translationService.Translate(TranslationKeys.Profil_initialisieren, "Profile not set! Initialize first!"));
                }

                var profileId = Profile.Id;

                var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
                var supplierNumberField = clientService.GetSupplierNumberField(profileId);
                var supplierFormSearchContainer = new LookupFormSearchContainer();
                // True only for the internal names "SupplierRefId" or "ExternalClientNumber". For
                // example, a supplier field named "ExternalClientNumber" gives true, and any other
                // name gives false.
                supplierFormSearchContainer.ShowIfConditionNotExists = (supplierNumberField.InternalName == "SupplierRefId" || supplierNumberField.InternalName == "ExternalClientNumber");
                supplierFormSearchContainer.FieldId = supplierNumberField.Id;
                supplierFormSearchContainer.Value = supplierResult.Supplier.CustomerSupplierNumber;

                list.Add(supplierFormSearchContainer);

                var clientNumberField = clientService.GetClientNumberField(profileId);
                // The client is looked up by the result's ClientId, and its ExternalNumber becomes
                // the search value.
                var client = clientService.Get(supplierResult.ClientId);
                var clientFormSearchContainer = new LookupFormSearchContainer();
                clientFormSearchContainer.ShowIfConditionNotExists = (clientNumberField.InternalName == "SupplierRefId" || clientNumberField.InternalName == "ExternalClientNumber");
                clientFormSearchContainer.FieldId = clientNumberField.Id;
                clientFormSearchContainer.Value = client.ExternalNumber;

                list.Add(clientFormSearchContainer);
            }

            return list;
        }

        /// <summary>
        /// Builds the same two containers, supplier then client, under the same null and profile
        /// rules as the lookup version. The difference is that ShowIfConditionNotExists is always
        /// true here, whatever the field's internal name.
        /// </summary>
        private List<CustomSettingFormSearchContainer> CreateCustomSettingFormSearchContainers(StatisticMonitorResult supplierResult)
        {
            var list = new List<CustomSettingFormSearchContainer>();

            if (supplierResult != null)
            {
                if (Profile == null)
                {
                    throw new OperationCanceledException(translationService.Translate(TranslationKeys.Profil_initialisieren, "Profile not set! Initialize first!"));
                }

                var profileId = Profile.Id;

                var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
                var supplierNumberField = clientService.GetSupplierNumberField(profileId);
                var supplierFormSearchContainer = new CustomSettingFormSearchContainer();
                supplierFormSearchContainer.FieldId = supplierNumberField.Id;
                supplierFormSearchContainer.Value = supplierResult.Supplier.CustomerSupplierNumber;
                supplierFormSearchContainer.ShowIfConditionNotExists = true;

                list.Add(supplierFormSearchContainer);

                var clientNumberField = clientService.GetClientNumberField(profileId);
                var client = clientService.Get(supplierResult.ClientId);
                var clientFormSearchContainer = new CustomSettingFormSearchContainer();
                clientFormSearchContainer.FieldId = clientNumberField.Id;
                clientFormSearchContainer.Value = client.ExternalNumber;
                clientFormSearchContainer.ShowIfConditionNotExists = true;

                list.Add(clientFormSearchContainer);
            }

            return list;
        }

        /// <summary>
        /// Raised by the training completion service, and only the fields list reacts. Exceptions
        /// go to HandleException with false instead of propagating back into the service that
        /// raised the event.
        /// </summary>
        private void LookupCompletionService_LookupTableForTrainingChosen(object sender, OnLookupTableForTrainingChosenEventArgs e)
        {
            try
            {
                lookupListControl41.SelectFromTraining(e);
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }

        }


        /// <summary>
        /// Builds one prompt from three translated texts, then checks the page being left. PrevPage
        /// is a single page, so at most one branch can match.
        /// </summary>
        private void xtraTabControl1_SelectedPageChanging(object sender, DevExpress.XtraTab.TabPageChangingEventArgs e)
        {
            try
            {
                var unsavedMsg = translationService.Translate(TranslationKeys.Ungespeichert);
                var captionMsg = TranslationService.Translate(TranslationKeys.Hinweis);
                var notseriousMsg = TranslationService.Translate(TranslationKeys.Regeln_Seite_Wechseln);
                unsavedMsg += Environment.NewLine + notseriousMsg;

                if (e.PrevPage == xtraTabPageFields)
                {
                    var somethingChanged = lookupListControl41.SomethingChanged;

                    if (somethingChanged)
                    {
                        // The page's own caption prefixes the message, so the user sees which page
                        // holds the changes. Answering Yes lets the switch go ahead and leaves the
                        // unsaved changes in that list.
                        var result = MessageBoxAdapter.Show(xtraTabPageFields.Text + " " + unsavedMsg, captionMsg, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        if (result == DialogResult.No)
                        {
                            // Cancelling keeps the current page selected, so the user can still
                            // save that page's list.
                            e.Cancel = true;
                        }
                    }
                }

                if (e.PrevPage == xtraTabPageBookingCodes)
                {
                    var somethingChanged = lookupListControl31.SomethingChanged;

                    if (somethingChanged)
                    {
                        var result = MessageBoxAdapter.Show(xtraTabPageBookingCodes.Text + " " + unsavedMsg, captionMsg, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        if (result == DialogResult.No)
                        {
                            e.Cancel = true;
                        }
                    }
                }

                if (e.PrevPage == xtraTabPagePaintSystems)
                {
                    var somethingChanged = lookupListControl51.SomethingChanged;

                    if (somethingChanged)
                    {
                        var result = MessageBoxAdapter.Show(xtraTabPagePaintSystems.Text + " " + unsavedMsg, captionMsg, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        if (result == DialogResult.No)
                        {
                            e.Cancel = true;
                        }
                    }
                }

                if (e.PrevPage == xtraTabPageWagePart)
                {
                    var somethingChanged = lookupListControl21.SomethingChanged;

                    if (somethingChanged)
                    {
                        var result = MessageBoxAdapter.Show(xtraTabPageWagePart.Text + " " + unsavedMsg, captionMsg, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        if (result == DialogResult.No)
                        {
                            e.Cancel = true;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }

        }

        /// <summary>
        /// True as soon as any one of the four lists reports a change. The || chain stops at the
        /// first true.
        /// </summary>
        public bool SomethingChanged
        {
            get
            {
                return lookupListControl41.SomethingChanged
                    || lookupListControl31.SomethingChanged
                    || lookupListControl51.SomethingChanged
                    || lookupListControl21.SomethingChanged;
            }
        }
        

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes the designer container only when disposing is true and it was created, then
        /// always defers to the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if( disposing &&
                (components != null))
            {
            components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// The four pages are added in the order fields, booking codes, paint systems, wage/parts,
        /// with the fields page selected. The SelectedPageChanging handler is attached here, so the
        /// unsaved-changes prompt is active from construction.
        /// </summary>
        private void InitializeComponent()
        {
            this.xtraTabControl1 = new DevExpress.XtraTab.XtraTabControl();
            this.xtraTabPageFields = new DevExpress.XtraTab.XtraTabPage();
            this.lookupListControl41 = new valreza.Learning.WinForms.Lookups.LookupListControl2();
            this.xtraTabPageBookingCodes = new DevExpress.XtraTab.XtraTabPage();
            this.lookupListControl31 = new valreza.Learning.WinForms.Lookups.LookupListControl2();
            this.xtraTabPagePaintSystems = new DevExpress.XtraTab.XtraTabPage();
            this.lookupListControl51 = new valreza.Learning.WinForms.Lookups.LookupListControl2();
            this.xtraTabPageWagePart = new DevExpress.XtraTab.XtraTabPage();
            this.lookupListControl21 = new valreza.Learning.WinForms.Lookups.LookupListControl2();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).BeginInit();
            this.xtraTabControl1.SuspendLayout();
            this.xtraTabPageFields.SuspendLayout();
            this.xtraTabPageBookingCodes.SuspendLayout();
            this.xtraTabPagePaintSystems.SuspendLayout();
            this.xtraTabPageWagePart.SuspendLayout();
            this.SuspendLayout();
            // 
            // xtraTabControl1
            // 
            this.xtraTabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xtraTabControl1.Location = new System.Drawing.Point(0, 0);
            this.xtraTabControl1.Name = "xtraTabControl1";
            this.xtraTabControl1.SelectedTabPage = this.xtraTabPageFields;
            this.xtraTabControl1.Size = new System.Drawing.Size(877, 611);
            this.xtraTabControl1.TabIndex = 0;
            this.xtraTabControl1.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.xtraTabPageFields,
            this.xtraTabPageBookingCodes,
            this.xtraTabPagePaintSystems,
            this.xtraTabPageWagePart});
            this.xtraTabControl1.SelectedPageChanging += new DevExpress.XtraTab.TabPageChangingEventHandler(this.xtraTabControl1_SelectedPageChanging);
            // 
            // xtraTabPageFields
            // 
            this.xtraTabPageFields.Controls.Add(this.lookupListControl41);
            this.xtraTabPageFields.Name = "xtraTabPageFields";
            this.xtraTabPageFields.Size = new System.Drawing.Size(870, 582);
            this.xtraTabPageFields.Text = "Felder befüllen";
            // 
            // lookupListControl41
            // 
            this.lookupListControl41.CompletionProgrammability = null;
            this.lookupListControl41.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lookupListControl41.InitializationContainer = null;
            this.lookupListControl41.Initialized = false;
            this.lookupListControl41.Location = new System.Drawing.Point(0, 0);
            this.lookupListControl41.LookupTableNameToShow = null;
            this.lookupListControl41.MustReload = false;
            this.lookupListControl41.MustReloadCache = false;
            this.lookupListControl41.Name = "lookupListControl41";
            this.lookupListControl41.Profile = null;
            this.lookupListControl41.Size = new System.Drawing.Size(870, 582);
            this.lookupListControl41.TabIndex = 0;
            this.lookupListControl41.WorkingObject = null;
            // 
            // xtraTabPageBookingCodes
            // 
            this.xtraTabPageBookingCodes.Controls.Add(this.lookupListControl31);
            this.xtraTabPageBookingCodes.Name = "xtraTabPageBookingCodes";
            this.xtraTabPageBookingCodes.Size = new System.Drawing.Size(870, 582);
            this.xtraTabPageBookingCodes.Text = "Buchungscodes ermitteln";
            // 
            // lookupListControl31
            // 
            this.lookupListControl31.CompletionProgrammability = null;
            this.lookupListControl31.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lookupListControl31.InitializationContainer = null;
            this.lookupListControl31.Initialized = false;
            this.lookupListControl31.Location = new System.Drawing.Point(0, 0);
            this.lookupListControl31.LookupTableNameToShow = null;
            this.lookupListControl31.MustReload = false;
            this.lookupListControl31.MustReloadCache = false;
            this.lookupListControl31.Name = "lookupListControl31";
            this.lookupListControl31.Profile = null;
            this.lookupListControl31.Size = new System.Drawing.Size(870, 582);
            this.lookupListControl31.TabIndex = 0;
            this.lookupListControl31.WorkingObject = null;
            // 
            // xtraTabPagePaintSystems
            // 
            this.xtraTabPagePaintSystems.Controls.Add(this.lookupListControl51);
            this.xtraTabPagePaintSystems.Name = "xtraTabPagePaintSystems";
            this.xtraTabPagePaintSystems.Size = new System.Drawing.Size(870, 582);
            this.xtraTabPagePaintSystems.Text = "Lacksystem ermitteln";
            // 
            // lookupListControl51
            // 
            this.lookupListControl51.CompletionProgrammability = null;
            this.lookupListControl51.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lookupListControl51.InitializationContainer = null;
            this.lookupListControl51.Initialized = false;
            this.lookupListControl51.Location = new System.Drawing.Point(0, 0);
            this.lookupListControl51.LookupTableNameToShow = null;
            this.lookupListControl51.MustReload = false;
            this.lookupListControl51.MustReloadCache = false;
            this.lookupListControl51.Name = "lookupListControl51";
            this.lookupListControl51.Profile = null;
            this.lookupListControl51.Size = new System.Drawing.Size(870, 582);
            this.lookupListControl51.TabIndex = 0;
            this.lookupListControl51.WorkingObject = null;
            // 
            // xtraTabPageWagePart
            // 
            this.xtraTabPageWagePart.Controls.Add(this.lookupListControl21);
            this.xtraTabPageWagePart.Name = "xtraTabPageWagePart";
            this.xtraTabPageWagePart.Size = new System.Drawing.Size(870, 582);
            this.xtraTabPageWagePart.Text = "Lohn/Teile Ermittlung";
            // 
            // lookupListControl21
            // 
            this.lookupListControl21.CompletionProgrammability = null;
            this.lookupListControl21.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lookupListControl21.InitializationContainer = null;
            this.lookupListControl21.Initialized = false;
            this.lookupListControl21.Location = new System.Drawing.Point(0, 0);
            this.lookupListControl21.LookupTableNameToShow = null;
            this.lookupListControl21.MustReload = false;
            this.lookupListControl21.MustReloadCache = false;
            this.lookupListControl21.Name = "lookupListControl21";
            this.lookupListControl21.Profile = null;
            this.lookupListControl21.Size = new System.Drawing.Size(870, 582);
            this.lookupListControl21.TabIndex = 1;
            this.lookupListControl21.WorkingObject = null;
            // 
            // ExpertiseRuleTrainingControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.xtraTabControl1);
            this.Name = "ExpertiseRuleTrainingControl";
            this.Size = new System.Drawing.Size(877, 611);
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).EndInit();
            this.xtraTabControl1.ResumeLayout(false);
            this.xtraTabPageFields.ResumeLayout(false);
            this.xtraTabPageBookingCodes.ResumeLayout(false);
            this.xtraTabPagePaintSystems.ResumeLayout(false);
            this.xtraTabPageWagePart.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        
        #endregion

        /// <summary>
        /// Belongs to the wage/parts page and is wired in InitializeComponent like the other three
        /// lists.
        /// </summary>
        private valreza.Learning.WinForms.Lookups.LookupListControl2 lookupListControl21;

    }

    /// <summary>
    /// Holds no state, and its only member is a parameterless constructor with an empty body.
    /// </summary>
    public class AlreadyTrainedManager
    {
        public AlreadyTrainedManager()
        {
        }
    }
}
