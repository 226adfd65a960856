/*
 * Edits document types in an admin screen: a sorted list on the left holds clones of the stored
 * doctypes, and the selected clone feeds a detail panel, nested tab controls of field
 * configuration controls and two lists that move line-item tables between assigned and defined.
 * Initialize reloads everything from the services and then drives UpdateDoctypeGUI through the
 * list's selection handler. Text edits write straight into the selected clone, and DataChanged
 * compares that clone, the table lists and a cloned doctype field against stored data to decide
 * whether Cancel is enabled. The content management menu dispatches to Create, Copy, Save, Cancel
 * and Delete, and save, cancel and refresh are each followed by a full Initialize.
 * _selectedDoctype, _clonedDoctypeField and _isSaving are shared across these methods, while the
 * event controller and the noEvent flag silence handlers whenever the code itself changes control
 * values.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Presentation;
using valreza.AF.Presentation.ExceptionHandler;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Presentation.Layout;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common.Workflow;
using valreza.FieldDefinitions.Tables;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.QA;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.Learning.WinForms.Lookups.V2;
using valreza.LearningTool.UI.Admin.Controls.Interfaces;
using valreza.Translation;
using valreza.Translation.UI;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTab;
using DevExpress.XtraTab.Buttons;
using DevExpress.XtraTab.ViewInfo;
using Ninject;
using valreza.FieldDefinitions;

namespace valreza.LearningTool.UI.Admin.Controls
{
    public partial class DoctypeEditingControl : valreza.CaptureThis.Common.Presentation.ControlBase
    {
        /// <summary>
        /// Class-wide logger; HandleException writes every exception it receives here before
        /// showing or delegating it.
        /// </summary>
        private static readonly valreza.AF.Common.Logging.ILog _log = valreza.AF.Common.Logging.LogManager.GetLogger(typeof(DoctypeEditingControl));
        /// <summary>
        /// Gate for the UI event handlers: Initialize and UpdateDoctypeGUI disable it while filling
        /// controls, so the TextChanged and SelectedIndexChanged handlers return early instead of
        /// writing half-loaded values into the selected doctype. It is only created outside the
        /// designer.
        /// </summary>
        private readonly IEventController _eventController;
        private readonly IFieldService _fieldService;
        private readonly ILineItemService _lineItemService;
        private readonly IDoctypeService _doctypeService;
        private readonly ICompletionFieldBehaviorService _completionFieldBehaviourService;
        /// <summary>
        /// Fields left after Initialize applies its filters (doctype fields, ignored and
        /// position-only names, role, product and task settings); rebuilt on every Initialize.
        /// </summary>
        private List<Field> _fields;
        /// <summary>
        /// The doctype being edited. It is the clone object held in lstSelectedDoctypes, not the
        /// stored instance, so the text handlers change it in place and DataChanged compares it
        /// against a fresh read from the service.
        /// </summary>
        private Doctype _selectedDoctype;
        /// <summary>
        /// Snapshot of WorkingObject.Instance taken in Initialize; Cancel, DataChanged and
        /// AddTabForTableFieldConfiguration use its MainManager and ChosenProfile.
        /// </summary>
        private WorkingObject _workingObject;
        /// <summary>
        /// Copy of the field that represents the selected doctype, with its QA level attached; Save
        /// pushes its name, translations and QA level to the stored field when they differ, and
        /// Cancel rebuilds it from storage.
        /// </summary>
        private Field _clonedDoctypeField;
        /// <summary>
        /// Set while Save and Delete run. Initialize, the selection handler, the text handlers and
        /// DataChanged all return early while it is true, so the programmatic text updates inside
        /// Save do not feed back into the doctype or trigger a reload.
        /// </summary>
        private bool _isSaving = false;
        private CustomHeaderButton _tabCustomHeaderButtonEdit;
        private CustomHeaderButton _tabCustomHeaderButtonSort;
        /// <summary>
        /// The field configuration controls whose default/sort view is toggled by the tab header
        /// buttons; the constructor replaces this empty list with the eight hosted controls.
        /// </summary>
        private readonly List<ISupportsFieldConfigSort> _sortableControls = new List<ISupportsFieldConfigSort>();


        /// <summary>
        /// Builds the designer layout first; services, permissions, icons and translations are
        /// applied only outside design mode and Visual Studio, so at design time the services and
        /// the event controller stay unassigned.
        /// </summary>
        public DoctypeEditingControl()
        {
            this.InitializeComponent();
            if (this.DesignMode || valreza.AF.Common.Tools.DebugTools.IsVisualStudio)
            {
            }
            else
            {
                _eventController = new EventController(this, nameof(DoctypeEditingControl));
                _fieldService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.IFieldService>();
                _lineItemService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.ILineItemService>();
                _doctypeService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.IDoctypeService>();
                _completionFieldBehaviourService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.Completion.ICompletionFieldBehaviorService>();
                // Only New is usable until a doctype is selected; the selection handler turns Copy
                // and Delete on once there is a selection.
                contentManagementControl1.AllButNewEnabled = false;
                contentManagementControl1.Initialize(TranslationService.Translate(TranslationKeys.Dokumenttyp, "Dokumenttyp"));
                this.contentManagementControl1.MenuButtonClicked += this.contentManagementControl1_MenuButtonClicked;

                // Permissions are derived from the chosen profile here for the initial layout;
                // Initialize and UpdateDoctypeGUI read the profile again and recompute the same
                // flags.
                var profile = WorkingObject.Instance.ChosenProfile;
                var isPostDistributorProduct = profile.IsPostDistributorProduct();

                // The line-item table widgets on the Tables tab are shown only when line items are
                // enabled in the learning settings.
                var learningSettings = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<LearningSettings>();
                var areLineItemsEnabled = learningSettings.AreLineItemsEnabled;
                definedTablesLabelControl.Visible = areLineItemsEnabled;
                lstTables.Visible = areLineItemsEnabled;
                assignedTablesLabelControl.Visible = areLineItemsEnabled;
                lstAddedTables.Visible = areLineItemsEnabled;
                btnAddTable.Visible = areLineItemsEnabled;
                btnDeleteTable.Visible = areLineItemsEnabled;

                // The move buttons keep their designer look when the current layout provides no
                // arrow icon.
                var layoutContainer = LayoutContainer.CurrentLayoutContainer;
                if (layoutContainer.ArrowMoveLeftIcon != null)
                    btnAddTable.BackgroundImage = layoutContainer.ArrowMoveLeftIcon;

                if (layoutContainer.ArrowMoveRightIcon != null)
                    btnDeleteTable.BackgroundImage = layoutContainer.ArrowMoveRightIcon;

                // isValrezaUser already includes isDevProfile, so the button condition below
                // reduces to a root user with developer features, or a post distributor product.
                var isDevProfile = profile.DeveloperFeaturesAreEnabledAndUserIsVALREZA();
                var isValrezaUser = CurrentUserHelper.IsCurrentUserRoot && isDevProfile;

                // Those users get the full create/copy/save/cancel/delete set; everyone else can
                // only save and cancel edits to the listed doctypes.
                if (isValrezaUser && isDevProfile || isPostDistributorProduct)
                {
                    contentManagementControl1.ViewButtons(AF.Presentation.ContentManagementControl.Action.createNew | AF.Presentation.ContentManagementControl.Action.copy | AF.Presentation.ContentManagementControl.Action.save | AF.Presentation.ContentManagementControl.Action.cancel | AF.Presentation.ContentManagementControl.Action.delete);
                }
                else
                {
                    contentManagementControl1.ViewButtons(AF.Presentation.ContentManagementControl.Action.save | AF.Presentation.ContentManagementControl.Action.cancel);
                }

                defaultOrderButton.Visible = isDevProfile;
                lblDoctypeName.Visible = isDevProfile;
                txtName.Visible = isDevProfile;
                cbShowOnlyUsedDoctypes.Visible = isValrezaUser;
                // The initial checked state decides which doctypes Initialize lists; see the
                // profile filter there.
                cbShowOnlyUsedDoctypes.Checked = true;

                // Hides the Tables page at construction; UpdateDoctypeGUI later sets this page's
                // visibility again from the developer-profile flag whenever a doctype is loaded.
                if (isPostDistributorProduct)
                {
                    this.tabTables.PageVisible= false;
                }

                ToolTipLayoutUpdater.SetDefaultLayout(toolTip1);

                // Overwrites the German designer captions with translated ones.
                Translate();

                // Collects every field configuration control hosted in the tab pages, including
                // the table field control, so a header button click switches all of them together.
                _sortableControls = new List<ISupportsFieldConfigSort>
                {
                    classificationDocumentFieldsControl,
                    classificationRuleFieldsControl,
                    documentFieldsControl,
                    ruleFieldsControl,
                    helperFieldsControl,
                    documentPropertiesControl,
                    jalretorSpezificControl,
                    tableFieldConfigControl
                };

                // Each of the three inner tab controls carries an Edit and a Sort header button
                // from the designer, found by their Tag; both get an image from the current layout
                // container.
                var customHeaderButtonEdit = GetCustomHeaderEditButton(tabsClassification);
                customHeaderButtonEdit.Image = LayoutContainer.CurrentLayoutContainer.Pen_Blue_16;

                customHeaderButtonEdit = GetCustomHeaderEditButton(tabsFields);
                customHeaderButtonEdit.Image = LayoutContainer.CurrentLayoutContainer.Pen_Blue_16;

                customHeaderButtonEdit = GetCustomHeaderEditButton(tabsTable);
                customHeaderButtonEdit.Image = LayoutContainer.CurrentLayoutContainer.Pen_Blue_16;

                var customHeaderButtonSort = GetCustomHeaderSortButton(tabsClassification);
                customHeaderButtonSort.Image = LayoutContainer.CurrentLayoutContainer.Arrow_Up_Down_Blue_16;

                customHeaderButtonSort = GetCustomHeaderSortButton(tabsFields);
                customHeaderButtonSort.Image = LayoutContainer.CurrentLayoutContainer.Arrow_Up_Down_Blue_16;

                customHeaderButtonSort = GetCustomHeaderSortButton(tabsTable);
                customHeaderButtonSort.Image = LayoutContainer.CurrentLayoutContainer.Arrow_Up_Down_Blue_16;

                // Sets the initial visibility of the Edit and Sort header buttons from the
                // controls' current views.
                SetSortAndEditTabButtons();
            }

            // Runs in design mode too, so the designer preview also shows the detail panel without
            // a border.
            this.detailPanel.BorderStyle = BorderStyle.None;
        }

        /// <summary>
        /// Returns the first header button whose Tag is "Edit", or null when the control has none;
        /// used to set its image and to switch its visibility.
        /// </summary>
        private CustomHeaderButton GetCustomHeaderEditButton(XtraTabControl tabControl)
        {
            foreach (CustomHeaderButton customHeaderButton in tabControl.CustomHeaderButtons)
            {
                if (customHeaderButton.Tag == "Edit")
                {
                    return customHeaderButton;
                }
            }

            return null;
        }

        /// <summary>
        /// Same lookup as GetCustomHeaderEditButton, for the "Sort" tag.
        /// </summary>
        private CustomHeaderButton GetCustomHeaderSortButton(XtraTabControl tabControl)
        {
            foreach (CustomHeaderButton customHeaderButton in tabControl.CustomHeaderButtons)
            {
                if (customHeaderButton.Tag == "Sort")
                {
                    return customHeaderButton;
                }
            }

            return null;
        }

        /// <summary>
        /// Replaces designer captions with translated text; the labels get a colon appended after
        /// translation, so the translation entries hold the bare word.
        /// </summary>
        private void Translate()
        {
            cbShowOnlyUsedDoctypes.Text = TranslationService.Translate(TranslationKeys.NurVerwendeteDocumenttypenAnzeigen);
            defaultOrderButton.Text = TranslationService.Translate(TranslationKeys.StandardReihenfolge_kurz);
            syncDoctypesButton.Text = TranslationService.Translate(TranslationKeys.Angleichen);
            lblDisplayName.Text = TranslationService.Translate(TranslationKeys.Anzeigename)+":";
            lblDoctypeName.Text = TranslationService.Translate(TranslationKeys.Name)+":";
            assignedTablesLabelControl.Text = TranslationService.Translate(TranslationKeys.ZugeordneteTabellen)+":";
            definedTablesLabelControl.Text = TranslationService.Translate(TranslationKeys.DefinierteTabellen)+":";
            lblExportValue.Text = TranslationService.Translate(TranslationKeys.Exportwert)+":";
            tabClassification.Text = TranslationService.Translate(TranslationKeys.Klassifizierung);
            tabFields.Text = TranslationService.Translate(TranslationKeys.Felder);
            tabTables.Text = TranslationService.Translate(TranslationKeys.Tabellen);
            tabClassificationDocumentFields.Text = TranslationService.Translate(TranslationKeys.Dokumentenfelder);
            tabClassificationRuleFields.Text = TranslationService.Translate(TranslationKeys.Regelfelder);
            tabDocumentFields.Text = TranslationService.Translate(TranslationKeys.Dokumentenfelder);
            tabRuleFields.Text = TranslationService.Translate(TranslationKeys.Regelfelder);
            tabHelperFields.Text = TranslationService.Translate(TranslationKeys.Hilfsfelder);
            tabDocumentProperties.Text = TranslationService.Translate(TranslationKeys.Dokumenteneigenschaften);
            tabJalretorSpezific.Text = TranslationService.Translate(TranslationKeys.Jalretorspezifisch);
            tabTableFieldConfig.Text =  TranslationService.Translate(TranslationKeys.DokumentenUndRegelfelder);
        }

        /// <summary>
        /// Reloads the whole screen from the services: refreshes the doctype cache, rebuilds the
        /// filtered field list and the table list, refills the doctype list with clones and
        /// reselects by position. It runs after save, cancel, refresh, a failed create, copy,
        /// default sorting and sync, and whenever the filter checkbox changes.
        /// </summary>
        public void Initialize()
        {
            // Skipped while Save or Delete runs, so a reload cannot replace the list items that
            // are being written.
            if (_isSaving)
                return;
            // Events stay off while the list is refilled, so setting SelectedIndex below does not
            // run the selection handler; the finally block turns them back on and calls that
            // handler once by hand.
            _eventController.DisableEvents();
            this.contentManagementControl1.SaveEnabled = true;
            try
            {
                _workingObject = WorkingObject.Instance;

                // InitCache(true) runs before any doctype is read here, just as UpdateDoctypeGUI
                // does before it reads table assignments.
                _doctypeService.InitCache(true);

                // Remembers the selected position, not the object, because the list is cleared and
                // refilled with fresh clones below. The same index, limited to the last entry, is
                // then selected again, so after a reload the selection may land on a different
                // doctype if the order or filter changed. With no selection it falls back to index 0.
                int pIndex = (this.lstSelectedDoctypes.SelectedItem != null) ? this.lstSelectedDoctypes.SelectedIndex : 0;

                // Fields that represent doctypes themselves, fields whose internal name is marked
                // to be ignored in this control and position-only fields are dropped first; the
                // following filters narrow the list further by role, product and profile task
                // settings.
                _fields = _fieldService.GetFields().Where(c => !c.IsDoctypeField && !c.InternalName.IgnoreInDoctypeAdminControl() && !c.InternalName.IsPositionFieldOnly()).ToList();
                // Non-root users additionally lose the fields that
                // IgnoreInAdminControlsForNonValrezaUser marks by internal name.
                if (!CurrentUserHelper.IsCurrentUserRoot)
                {
                    _fields = _fields.Where(x => !x.InternalName.IgnoreInAdminControlsForNonValrezaUser()).ToList();
                }

                var profile = _workingObject.ChosenProfile;
                var isDevProfile = profile.DeveloperFeaturesAreEnabledAndUserIsVALREZA();
                var isValrezaUser = CurrentUserHelper.IsCurrentUserRoot && isDevProfile;
                bool isPostDistributorProduct = profile.IsPostDistributorProduct();
                // Post distributor products keep only visible fields that pass
                // IsValidForPostDistributorProduct.
                if (isPostDistributorProduct)
                {
                    _fields = _fields.Where(x => !x.IsInvisible).Where(x => x.IsValidForPostDistributorProduct()).ToList();
                }

                // Both task settings default to true, so the factual check fields are removed only
                // when the profile explicitly turns that task off; the formal check filter below
                // works the same way.
                if (!profile.GetCustomSettingValue(ProfileCustomSettingConstants.Task_FactualCheck, true))
                {
                    _fields = _fields.Where(x => !InternalNameFieldMapper.IsFactualCheckField(x.InternalName) && !InternalNameFieldMapper.IsFactualCheckDetailStatusField(x.InternalName) && !InternalNameFieldMapper.IsFactualCheckHeaderStatusTextField(x.InternalName)).ToList();
                }

                if (!profile.GetCustomSettingValue(ProfileCustomSettingConstants.Task_FormalCheck, true))
                {
                    _fields = _fields.Where(x => !InternalNameFieldMapper.IsFormalCheck(x.InternalName) && !InternalNameFieldMapper.IsAnyFormalCheckStatusField(x.InternalName) && !InternalNameFieldMapper.IsAnyFormalCheckTextField(x.InternalName)).ToList();
                }

                // The full table list that UpdateDoctypeGUI later splits into assigned and defined
                // entries for the selected doctype.
                Tables = _lineItemService.GetTables();

                // Ordered by display name here; the list box itself is also set to sort its items
                // in ascending order.
                var doctypes = _doctypeService.GetDoctypes().OrderBy(x => x.DisplayName).ToList();
                // The checkbox is set to true in the constructor and is only visible when
                // isValrezaUser is true. Every other user therefore always sees only the doctypes
                // assigned to the chosen profile.
                if (cbShowOnlyUsedDoctypes.Checked)
                {
                    doctypes = doctypes.Where(x => profile.DoctypeIds.Contains(x.Id)).ToList();
                }

                // Items are clones, so editing the selected entry leaves the service's doctype
                // untouched until Save writes it.
                lstSelectedDoctypes.Items.Clear();
                foreach (Doctype doctype in doctypes)
                {
                    lstSelectedDoctypes.Items.Add(doctype.Clone());
                }

                if (lstSelectedDoctypes.Items.Count != 0)
                {
                    // For example, a remembered index of 5 with three doctypes listed selects
                    // index 2.
                    this.lstSelectedDoctypes.SelectedIndex = Math.Min(pIndex, lstSelectedDoctypes.Items.Count - 1);

                    EnableControls();
                }
                else 
                {
                    // With no doctype listed, every table goes to the defined list, the assigned
                    // list is emptied and the detail panel is hidden.
                    lstTables.Items.Clear();
                    lstAddedTables.Items.Clear();
                    var tables= _lineItemService.GetTables();
                    foreach (LineItemTable lineItemTable in tables)
                    {
                        lstTables.Items.Add(lineItemTable);                    
                    }
                    DisableControls();
                }
                // These three pages follow isValrezaUser here, but the handler call in the finally
                // block runs UpdateDoctypeGUI when a doctype is selected, and that sets them again
                // from isDevProfile.
                tabTables.PageVisible = isValrezaUser;
                tabHelperFields.PageVisible = isValrezaUser;
                tabDocumentProperties.PageVisible = isValrezaUser;
            }
            catch (Exception ex)
            {
                // Errors are logged and shown; the finally block still re-enables events and
                // refreshes the selection state.
                HandleException(ex);
            }
            finally
            {
                _eventController.EnableEvents();
                // Needed because the SelectedIndex change above happened with events off; this
                // call loads the selected doctype into the editors, or disables them when the list
                // is empty.
                lstSelectedDoctypes_SelectedIndexChanged(lstSelectedDoctypes, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Shows the detail panel and unlocks the name box; DisableControls is the exact inverse.
        /// </summary>
        private void EnableControls()
        {
            detailPanel.Visible = true;
            txtName.Enabled = true;
        }

        private void DisableControls()
        {
            detailPanel.Visible = false;
            txtName.Enabled = false;
        }

        /// <summary>
        /// Also stores the list's selection into _selectedDoctype, so each call re-syncs that field
        /// with the list; yields null when nothing is selected.
        /// </summary>
        private Doctype GetSelectedDoctype()
        {
            return _selectedDoctype = (Doctype)lstSelectedDoctypes.SelectedItem;
        }

        /// <summary>
        /// Checks a name against the listed clones first, which include unsaved renames, then
        /// against all stored doctypes, which also covers doctypes hidden by the profile filter.
        /// The comparison is exact and case-sensitive; GetNameForCopy uses it to find a free name.
        /// </summary>
        private bool DoesDoctypeAlreadyExist(string doctypeName)
        {
            foreach (Doctype doctype in lstSelectedDoctypes.Items)
            {
                if (doctype.Name == doctypeName)
                    return true;
            }

            List<Doctype> doctypes = _doctypeService.GetDoctypes();
            foreach (Doctype doctype in doctypes)
            {
                if (doctype.Name == doctypeName)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Loads the newly selected doctype into every editor and refreshes the menu buttons;
        /// ignored while events are off or a save or delete is running.
        /// </summary>
        private void lstSelectedDoctypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (!_eventController.AreEventsEnabled)
                    return;

                if (_isSaving)
                    return;

                // Without a selection the editors are disabled and Copy and Delete are turned off,
                // since both act on _selectedDoctype.
                if (this.lstSelectedDoctypes.SelectedItem != null)
                {
                    _selectedDoctype = GetSelectedDoctype();
                    UpdateDoctypeGUI(_selectedDoctype);
                    EnableControls();
                    contentManagementControl1.CopyEnabled = true;
                    contentManagementControl1.DeleteEnabled = true;

                    // Edits stay in the list's clone when switching entries, so returning to an
                    // edited doctype re-enables Cancel here.
                    var cancelEnabled = DataChanged();
                    contentManagementControl1.CancelEnabled = cancelEnabled;
                }
                else
                {
                    _selectedDoctype = null;
                    DisableControls();
                    contentManagementControl1.CopyEnabled = false;
                    contentManagementControl1.DeleteEnabled = false;
                }

                DebugCTTools.WriteLine4Debug(string.Format("Selected Doctype: {0}", _selectedDoctype), true);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Copies the doctype into the name, export value and translation editors, splits all
        /// tables into assigned and defined by ActiveTableIds, prepares _clonedDoctypeField,
        /// reinitializes the field configuration controls for the doctype and resets every tab
        /// control to its first page. Events are off throughout, so filling the text boxes does not
        /// write back into the doctype.
        /// </summary>
        private void UpdateDoctypeGUI(Doctype selectedDoctype)
        {
            try
            {
                _eventController.DisableEvents();
                txtName.Text = selectedDoctype.Name;
                txtExportValue.Text = selectedDoctype.ExportValue;
                // The translation box receives the container from _selectedDoctype rather than
                // from the parameter; both callers pass _selectedDoctype, so the two refer to the
                // same object.
                displayNameTranslationTextBox.DisplayNameTranslationContainer = _selectedDoctype.DisplayNameTranslationContainer;

                lstAddedTables.Items.Clear();
                lstTables.Items.Clear();
                _doctypeService.InitCache(true);
                var addedTableIds = selectedDoctype.ActiveTableIds;

                // Assigned tables go to the checked list and get their statistic check state; e.g.
                // with tables 1, 2 and 3 and ActiveTableIds {2}, table 2 lands in the assigned
                // list and tables 1 and 3 in the defined list.
                foreach (LineItemTable lineItemTable in Tables)
                {
                    if (addedTableIds.Contains(lineItemTable.Id))
                    {
                        lstAddedTables.Items.Add(lineItemTable);
                        SetStatisticCheckedForDoctype(lstAddedTables, lineItemTable);
                    }
                    else
                        lstTables.Items.Add(lineItemTable);
                }

                // Finds the field whose DoctypeId matches the doctype; without one a new empty
                // Field is used instead, and whether a QA level is read for it depends on its Id
                // below.
                var doctypeField = _fieldService.GetFields().FirstOrDefault(c => c.DoctypeId == selectedDoctype.Id);
                if (doctypeField != null)
                {
                    // Works on a clone so DataChanged and Save can compare it with the stored
                    // field.
                    _clonedDoctypeField = (Field)doctypeField.Clone();
                }
                else
                {
                    _clonedDoctypeField = new Field();
                }

                // Only a field with a positive Id has a stored QA level to read; GetQALevel is
                // called with -1 for its other two arguments here and everywhere else in this
                // control.
                if (_clonedDoctypeField.Id > 0)
                {
                    _clonedDoctypeField.QaLevelForAdminTool = _fieldService.GetQALevel(_clonedDoctypeField.Id, -1, -1);
                }

                if (_clonedDoctypeField.QaLevelForAdminTool == null)
                {
                    _clonedDoctypeField.QaLevelForAdminTool = new QALevel();
                    _clonedDoctypeField.QaLevelForAdminTool.Level = 2;
                }
                _clonedDoctypeField.QaLevelForAdminTool.Level = 2;  // disable edit mode of field



                // Enables each move button only when the list it takes from has entries.
                EnableButtonsForDoctypeEditing();

                var doctype = GetSelectedDoctype();

                // The classification and plain variants share their categories and differ only in
                // the third argument.
                classificationDocumentFieldsControl.Initialize(doctype, MainCategory.DocumentField, true);
                classificationRuleFieldsControl.Initialize(doctype, MainCategory.RuleField, true);
                documentFieldsControl.Initialize(doctype, MainCategory.DocumentField, false);
                ruleFieldsControl.Initialize(doctype, MainCategory.RuleField, false);
                jalretorSpezificControl.Initialize(doctype, MainCategory.Jalretor, false);
                
                var profile = WorkingObject.Instance.ChosenProfile;
                var isDevProfile = profile.DeveloperFeaturesAreEnabledAndUserIsVALREZA();

                // Helper fields, document properties and the Tables page appear only for developer
                // profiles; otherwise those pages are hidden and their controls are not
                // reinitialized for the new doctype.
                if (isDevProfile)
                {
                    this.tabHelperFields.PageVisible = true;
                    helperFieldsControl.Initialize(doctype, MainCategory.HelperField, false);
                    this.tabDocumentProperties.PageVisible = true;
                    documentPropertiesControl.Initialize(doctype, MainCategory.DocumentProperty, false);
                    this.tabTables.PageVisible= true;
                    this.tablesPanel.Visible = true;
                }
                else
                {
                    this.tabHelperFields.PageVisible = false;
                    this.tabDocumentProperties.PageVisible = false;
                    this.tabTables.PageVisible= false;
                    this.tablesPanel.Visible = false;
                }
                
                // Defaults to false, so the Jalretor tab is hidden unless the profile explicitly
                // sets the setting.
                var hasJalretorLicense = profile.GetCustomSettingValue(ProfileCustomSettingConstants.CAN_USE_JALRETOR, defaultValue: false);
                // Only the page visibility depends on the setting; the Jalretor control was
                // already initialized for this doctype above.
                if (hasJalretorLicense)
                {
                    this.tabJalretorSpezific.PageVisible = true;
                    jalretorSpezificControl.Initialize(doctype, MainCategory.Jalretor, false);
                }
                else
                {
                    this.tabJalretorSpezific.PageVisible = false;
                }

                // Shows or hides the Table page depending on whether the doctype maps to a known
                // line-item table.
                this.AddTabForTableFieldConfiguration();
                // Resets every tab control to its first page each time a doctype is loaded, so the
                // user starts on Classification and its document fields.
                tabsTable.SelectedTabPage = tabTableFieldConfig;
                tabsFields.SelectedTabPage = tabDocumentFields;
                tabsClassification.SelectedTabPage = tabClassificationDocumentFields;
                tabsDoctypeConfiguration.SelectedTabPage = this.tabClassification;
            }
            finally
            {
                _eventController.EnableEvents();
            }
        }

        /// <summary>
        /// Picks the line-item table for the selected doctype and initializes the table field
        /// control with it and its three line types; when the doctype maps to no table, the whole
        /// Table page is hidden and its caption set to "N/A".
        /// </summary>
        private void AddTabForTableFieldConfiguration()
        {
            // Without a selection the Table page keeps whatever state the previous doctype left.
            if (this._selectedDoctype == null)
            {
                return;
            }

            var lineItemTable = this.GetLineItemTable(
                out TableLineType tableLineTypeBlockHeadline,
                out TableLineType tableLineTypeData,
                out TableLineType tableLineTypeBlockSum);

            if (lineItemTable == null)
            {
                this.tableFieldConfigControl.Visible = false;
                this.tabTableFieldConfig.PageVisible = false;
                this.tabTableFieldConfig.Visible = false;
                this.tabTable.PageVisible = false;
                this.tabTable.Visible = false;
                this.tabTable.Text = "N/A";
                return;
            }

            // The control also receives the chosen profile from the snapshot taken in Initialize.
            this.tableFieldConfigControl.Initialize(
                this._selectedDoctype, 
                lineItemTable, 
                tableLineTypeBlockHeadline, 
                tableLineTypeData, 
                tableLineTypeBlockSum, 
                this._workingObject.ChosenProfile);
            
            this.tableFieldConfigControl.Visible = true;
            this.tabTableFieldConfig.PageVisible = true;
            this.tabTableFieldConfig.Visible = true;
            this.tabTable.PageVisible = true;
            this.tabTable.Visible = true;
            // The Table page caption shows the matched table's display name.
            this.tabTable.Text = lineItemTable.DisplayName;
        }

        /// <summary>
        /// Maps the selected doctype's internal name to a line-item table by testing each table
        /// definition's Doctypes list in a fixed order: invoice/credit note, avis, order, delivery
        /// note, order confirmation, request for payment, statement of account; the first match
        /// wins. The out parameters give that table's headline, data and sum line types.
        /// </summary>
        private LineItemTable GetLineItemTable(
            out TableLineType tableLineTypeBlockHeadline,
            out TableLineType tableLineTypeData,
            out TableLineType tableLineTypeBlockSum)
        {
            // Resolves its own ILineItemService from the IoC kernel rather than using
            // _lineItemService.
            var tmpLineItemService = AF.Common.IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
            LineItemTable lineItemTable = null;

            // All three line types start as None, so they are assigned on the path where no
            // definition matches and the result is null.
            tableLineTypeBlockHeadline = valreza.FieldDefinitions.TableLineType.None;
            tableLineTypeData = valreza.FieldDefinitions.TableLineType.None;
            tableLineTypeBlockSum = valreza.FieldDefinitions.TableLineType.None;

            var internalDoctypeName = _selectedDoctype.InternalName;

            // Each branch looks the table up by a fixed internal name; if that lookup returns
            // null, the caller treats the doctype as having no table even though the line types
            // were set.
            if (new InvoiceCreditNoteTable().Doctypes.Contains(internalDoctypeName))
            {
                lineItemTable = tmpLineItemService.GetTableByInternalName("Invoice Line Items");
                tableLineTypeBlockHeadline = valreza.FieldDefinitions.TableLineType.InvoiceBlockHeadline;
                tableLineTypeData = valreza.FieldDefinitions.TableLineType.InvoiceData;
                tableLineTypeBlockSum = valreza.FieldDefinitions.TableLineType.InvoiceBlockSum;
            }
            else if (new AvisTable().Doctypes.Contains(internalDoctypeName))
            {
                lineItemTable = tmpLineItemService.GetTableByInternalName("Avis Line Items");
                tableLineTypeBlockHeadline = valreza.FieldDefinitions.TableLineType.AvisBlockHeadline;
                tableLineTypeData = valreza.FieldDefinitions.TableLineType.AvisData;
                tableLineTypeBlockSum = valreza.FieldDefinitions.TableLineType.AvisBlockSum;
            }
            else if (new OrderTable().Doctypes.Contains(internalDoctypeName))
            {
                lineItemTable = tmpLineItemService.GetTableByInternalName("Order Line Items");
                tableLineTypeBlockHeadline = valreza.FieldDefinitions.TableLineType.OrderBlockHeadline;
                tableLineTypeData = valreza.FieldDefinitions.TableLineType.OrderData;
                tableLineTypeBlockSum = valreza.FieldDefinitions.TableLineType.OrderBlockSum;
            }
            else if (new DeliveryNoteTable().Doctypes.Contains(internalDoctypeName))
            {
                lineItemTable = tmpLineItemService.GetTableByInternalName("Delivery note Line Items");
                tableLineTypeBlockHeadline = valreza.FieldDefinitions.TableLineType.DeliveryNoteBlockHeadline;
                tableLineTypeData = valreza.FieldDefinitions.TableLineType.DeliveryNoteData;
                tableLineTypeBlockSum = valreza.FieldDefinitions.TableLineType.DeliveryNoteBlockSum;
            }
            else if (new OrderConfirmationTable().Doctypes.Contains(internalDoctypeName))
            {
                lineItemTable = tmpLineItemService.GetTableByInternalName("Order Confirmation Line Items");
                tableLineTypeBlockHeadline = valreza.FieldDefinitions.TableLineType.OrderConfirmationBlockHeadline;
                tableLineTypeData = valreza.FieldDefinitions.TableLineType.OrderConfirmationData;
                tableLineTypeBlockSum = valreza.FieldDefinitions.TableLineType.OrderConfirmationBlockSum;
            }
            else if (new RequestForPaymentTable().Doctypes.Contains(internalDoctypeName))
            {
                lineItemTable = tmpLineItemService.GetTableByInternalName("RequestForPayment Line Items");
                tableLineTypeBlockHeadline = valreza.FieldDefinitions.TableLineType.RequestForPaymentBlockHeadline;
                tableLineTypeData = valreza.FieldDefinitions.TableLineType.RequestForPaymentData;
                tableLineTypeBlockSum = valreza.FieldDefinitions.TableLineType.RequestForPaymentBlockSum;
            }
            else if (new StatementOfAccountTable().Doctypes.Contains(internalDoctypeName))
            {
                lineItemTable = tmpLineItemService.GetTableByInternalName("Statement Of Account Line Items");
                tableLineTypeBlockHeadline = valreza.FieldDefinitions.TableLineType.AccountStatementBlockHeadline;
                tableLineTypeData = valreza.FieldDefinitions.TableLineType.AccountStatementData;
                tableLineTypeBlockSum = valreza.FieldDefinitions.TableLineType.AccountStatementBlockSum;
            }
            else
            {
                DebugCTTools.WriteLine4Debug("No Implementation for Doctype: " + internalDoctypeName, true);
            }

            // Only writes debug output; the result is returned as found.
            if (lineItemTable != null)
            {
                DebugCTTools.WriteLine4Debug("Selected LineItemTable " + lineItemTable.DisplayName
                                                                       + " (" + lineItemTable.InternalName + ") for Doctype: "
                                                                       + internalDoctypeName, true);
            }
            else
            {
                DebugCTTools.WriteLine4Debug("No LineItemTable for Doctype: " + internalDoctypeName, true);
            }

            return lineItemTable;
        }

        /// <summary>
        /// Returns true as soon as any difference between the edited state and storage is found,
        /// checking in this order: the doctype object, tables newly assigned, tables moved out of
        /// the assigned list, the doctype field's QA level and the doctype field itself. Returns
        /// false during a save or without a selection. If the doctype has no doctype field yet, one
        /// is created in storage as part of the check.
        /// </summary>
        private bool DataChanged()
        {
            if (!_isSaving)
            {
                if (_selectedDoctype == null)
                    return false;

                // A doctype the service cannot return counts as changed.
                var selectedDoctype = _doctypeService.GetDoctype(_selectedDoctype.Id);
                if (selectedDoctype == null)
                {
                    return true;
                }

                // CompareTo yields false when the clone differs from the stored doctype.
                if (!_selectedDoctype.CompareTo(selectedDoctype))
                {                    
                    return true;
                }

                // Table assignment is compared against the stored ids rather than the clone's
                // ActiveTableIds, so moving tables between the two lists is detected before
                // saving.
                var activeTableIds = _doctypeService.GetTableIdsForDoctype(_selectedDoctype);

                // The assigned list holds CheckedListBoxItem wrappers, so the table is read from
                // Value; the defined list holds the tables directly.
                foreach (ListBoxItem tableItem in lstAddedTables.Items)
                {
                    var table = tableItem.Value as LineItemTable;
                    if (table != null)
                    {
                        if (!activeTableIds.Contains(table.Id))
                        {
                            return true;
                        }
                    }
                }

                // A stored table that now sits in the defined list was removed by the user.
                foreach (LineItemTable table in lstTables.Items)
                {
                    if (activeTableIds.Contains(table.Id))
                    {
                        return true;
                    }
                }

                // Ensures a doctype field exists; creating it here writes to storage as part of
                // the check.
                var doctypeField = _workingObject.MainManager.FieldService.GetDoctypeField(_selectedDoctype.Id);

                if (doctypeField == null)
                {
                    _doctypeService.CreateDoctypeFieldForDoctype(_selectedDoctype);
                    doctypeField = _workingObject.MainManager.FieldService.GetDoctypeField(_selectedDoctype.Id);
                }

                // If creation did not produce a field either, the check fails with an exception
                // naming the doctype and its Id.
                if (doctypeField == null)
                {
                    throw new InvalidDataException(string.Format("GetDoctypeField for {0}|Id:{1} failed", _selectedDoctype.Name, _selectedDoctype.Id));
                }
                else
                {
                    doctypeField.QaLevelForAdminTool = _workingObject.MainManager.FieldService.GetQALevel(doctypeField.Id, -1, -1);
                }

                // Fills a missing QA level on the clone only; UpdateDoctypeGUI normally leaves one
                // in place.
                if (_clonedDoctypeField.QaLevelForAdminTool == null)
                {
                    _clonedDoctypeField.QaLevelForAdminTool = new QALevel();
                    _clonedDoctypeField.QaLevelForAdminTool.Level = 3; // disable edit mode of field
                }

                // Reference check: the clone and the stored field must be distinct objects,
                // otherwise the comparisons below would compare an object with itself, so that
                // case raises an error instead.
                if (_clonedDoctypeField == doctypeField)
                {
                    throw new Exception(TranslationService.Translate(TranslationKeys.Objekt_und_Klon_ungleich_QA));
                }

                if (!_clonedDoctypeField.QaLevelForAdminTool.CompareTo(doctypeField.QaLevelForAdminTool))
                {
                    return true;
                }

                if (!_clonedDoctypeField.CompareTo(doctypeField))
                    return true;
            }
            // Reached when nothing differs, and directly while a save is running.
            return false;
        }

        /// <summary>
        /// Writes the typed name straight into the selected clone, then recomputes whether Cancel
        /// is enabled; the other two text handlers follow the same pattern.
        /// </summary>
        private void txtName_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (!_eventController.AreEventsEnabled)
                {
                    return;
                }

                if (!_isSaving)
                {
                    if (_selectedDoctype != null)
                    {
                        _selectedDoctype.Name = txtName.Text;
                    }

                    var cancelEnabled = DataChanged();
                    this.contentManagementControl1.CancelEnabled = cancelEnabled;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// This box is hidden, so users cannot type here; when Save sets its text, _isSaving makes
        /// the handler skip the write.
        /// </summary>
        private void txtInternalName_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (!_eventController.AreEventsEnabled)
                    return;

                if (!_isSaving)
                {
                    if (_selectedDoctype != null)
                    {
                        _selectedDoctype.InternalName = txtInternalName.Text;
                    }

                    var cancelEnabled = DataChanged();
                    contentManagementControl1.CancelEnabled = cancelEnabled;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Same pattern as the name handler, for the export value; an empty box stores an empty
        /// string.
        /// </summary>
        private void txtExportValue_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (!_eventController.AreEventsEnabled)
                    return;

                if (!_isSaving)
                {
                    if (_selectedDoctype != null)
                        _selectedDoctype.ExportValue = txtExportValue.Text;

                    var cancelEnabled = DataChanged();
                    contentManagementControl1.CancelEnabled = cancelEnabled;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Logs first, then shows a MessageBoxException directly and hands any other exception to
        /// the IExceptionHandler registered in the IoC kernel.
        /// </summary>
        private void HandleException(Exception ex)
        {
            _log.Error(ex);
            if (ex is MessageBoxException)
            {
                (ex as MessageBoxException)?.Show();
            }
            else
            {
                var ctExceptionMain = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IExceptionHandler>();
                ctExceptionMain.HandleException(ex);
            }
        }

        /// <summary>
        /// E.g. once the defined list is empty, the add button is disabled; the delete button
        /// likewise depends on the assigned list.
        /// </summary>
        private void EnableButtonsForDoctypeEditing()
        {
            btnAddTable.Enabled = lstTables.Items.Count != 0;
            btnDeleteTable.Enabled = lstAddedTables.ItemCount != 0;
        }

        /// <summary>
        /// Dispatches the menu buttons; save, cancel and refresh reload the whole screen
        /// afterwards, while create, copy and delete manage the list themselves. Any other action
        /// raises NotImplementedException, which ends up in HandleException.
        /// </summary>
        private void contentManagementControl1_MenuButtonClicked(object sender, ContentManagementControl.MenuButtonClickedEventArgs e)
        {
            try
            {
                switch (e.clickedButton)
                {
                    case ContentManagementControl.Action.createNew:
                        Create();
                        break;
                    case ContentManagementControl.Action.copy:
                        Copy();
                        break;
                    case ContentManagementControl.Action.save:
                        // Save catches and shows its own errors and returns, so Initialize follows
                        // in every case and replaces the list's clones with fresh ones from
                        // storage.
                        Save();
                        Initialize();
                        break;
                    case ContentManagementControl.Action.cancel:
                        // Cancel reverts the selected doctype; the reload then rebuilds the list
                        // from stored data.
                        Cancel();
                        Initialize();
                        break;
                    case ContentManagementControl.Action.delete:
                        Delete();
                        break;
                    case ContentManagementControl.Action.refresh:
                        Initialize();
                        break;
                    default:
                        throw new NotImplementedException(TranslationService.Translate(TranslationKeys.Button_nicht_implementiert,"Dieser Button wurde noch nicht implementiert"));
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
        
        /// <summary>
        /// Opens the creation dialog and asks the service to create doctypes from the chosen
        /// standard doctypes, passing along the names already listed; the returned doctypes are
        /// appended as clones. The control is disabled while this runs and re-enabled in the
        /// finally block.
        /// </summary>
        private void Create()
        {
            this.Enabled = false;
            try
            {

                frmDoctypeCreation DocTypeDlg = new frmDoctypeCreation();
                if (DocTypeDlg.ShowDialog() == DialogResult.OK)
                {
                    List<StandardDoctype> standardDoctypes = DocTypeDlg.StandardDoctypes;

                    List<string> allDoctypeNames = new List<string>();
                    foreach (Doctype doctype in lstSelectedDoctypes.Items)
                    {
                        allDoctypeNames.Add(doctype.Name);
                    }

                    var newDoctypes = _doctypeService.CreateNewDoctypes(standardDoctypes, allDoctypeNames);

                    foreach (var newDoctype in newDoctypes)
                    {
                        lstSelectedDoctypes.Items.Add(newDoctype.Clone());
                    }

                    // Selecting the last entry raises the selection handler, which loads that
                    // entry into the editors.
                    lstSelectedDoctypes.SelectedIndex = (lstSelectedDoctypes.Items.Count - 1);
                }
            }
            catch (Exception ex)
            {
                // On failure the error is shown and the whole screen reloaded from storage.
                string message = TranslationService.Translate(TranslationKeys.Erstellen_ist_fehlgeschlagen) + " " + TranslationService.Translate(TranslationKeys.Folgender_Fehler_ist_aufgetreten) + System.Environment.NewLine + ex.Message;
                string title = TranslationService.Translate(TranslationKeys.Fehler_beim_Erstellen);
                MessageBoxAdapter.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                Initialize();
            }
            finally
            {
                this.Enabled = true;
            }
        }

        /// <summary>
        /// Saves a copy of the selected doctype under a free copy name through DoctypeCopyHelper,
        /// then reloads and reselects. Without a selection the thrown MessageBoxException is caught
        /// by the general catch below and appears in the copy error box.
        /// </summary>
        private void Copy()
        {
            try
            {
                if (_selectedDoctype == null)
                {
                    throw new MessageBoxException(TranslationService.Translate(TranslationKeys.Kein_Dokumenttyp_ausgewählt,"Kein Dokumenttyp ausgewählt."), TranslationService.Translate(TranslationKeys.Fehler,"Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }

                this.Enabled = false;
                string name = GetNameForCopy();

                var doctypeCopyHelper = new DoctypeCopyHelper(_doctypeService);
                Doctype newDoctype = doctypeCopyHelper.CreateAndSaveCopyOf(_selectedDoctype, name);

                lstSelectedDoctypes.Items.Add(newDoctype);

                // The position is read while the copy is the appended entry; after Initialize
                // rebuilds the list, that position is selected again.
                int index = lstSelectedDoctypes.Items.IndexOf(newDoctype);
                Initialize();
                lstSelectedDoctypes.SelectedIndex = index;
            }
            catch (Exception ex)
            {
                MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Kopieren_ist_fehlgeschlagen,"Kopieren ist fehlgeschlagen. Folgender Fehler ist aufgetreten:") + "\n" + ex.Message, TranslationService.Translate(TranslationKeys.Fehler_beim_Kopieren, "Fehler beim Kopieren"), MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
            finally
            {
                this.Enabled = true;
            }
        }

        /// <summary>
        /// Builds a name from the base name plus a translated copy suffix and adds a counter until
        /// DoesDoctypeAlreadyExist returns false. Example, assuming the suffix is " Kopie" and
        /// "Rechnung" and "Rechnung Kopie" exist: copying "Rechnung" tries "Rechnung Kopie", then
        /// "Rechnung Kopie (2)". The counter starts at 1 and is raised before first use, so
        /// numbering begins at 2.
        /// </summary>
        private string GetNameForCopy()
        {
            string copy = " " + TranslationService.Translate(TranslationKeys.Kopie);
            // Everything from the first occurrence of the suffix on is dropped, so copying
            // "Rechnung Kopie (3)" starts again from the base "Rechnung" and suffixes do not
            // stack.
            string name = _selectedDoctype.Name.Contains(copy) ? _selectedDoctype.Name.Substring(0, _selectedDoctype.Name.IndexOf(copy, StringComparison.OrdinalIgnoreCase)) : _selectedDoctype.Name;
            int counter = 1;
            string newDoctypeName = name + copy;
            while (DoesDoctypeAlreadyExist(newDoctypeName))
            {
                counter++;
                newDoctypeName = name + copy + " (" + counter.ToString() + ")";
            }
            return newDoctypeName;
        }

        /// <summary>
        /// Validates the selected doctype's name, writes the doctype (insert or update), syncs
        /// table assignments, the doctype field and its QA level, resets caches, then tells every
        /// field configuration control to save. Validation failures are thrown as
        /// MessageBoxException and shown, and the controls' own changes are then not saved.
        /// </summary>
        private void Save()
        {
            this.Enabled = false;

            if (_selectedDoctype != null)
            {
                // Takes over the translation editor's container before validation, so even a
                // rejected save leaves it on the clone.
                _selectedDoctype.DisplayNameTranslationContainer = displayNameTranslationTextBox.DisplayNameTranslationContainer;
                try
                {
                    // Names come from the listed clones, so unsaved renames of other entries take
                    // part in the check, while doctypes filtered out of the list do not.
                    List<string> allDoctypeNames = new List<string>();
                    foreach (Doctype doctype in lstSelectedDoctypes.Items)
                    {
                        allDoctypeNames.Add(doctype.Name);
                    }
                    // Removes one occurrence of the own name, so a second entry with that name
                    // remains. E.g. names ["A","A","B"] with "A" selected become ["A","B"], which
                    // still contains "A", and the save is rejected.
                    allDoctypeNames.Remove(_selectedDoctype.Name);

                    // The duplicate check compares the trimmed name, so "B " is rejected when "B"
                    // exists; the empty check uses the untrimmed name.
                    if (allDoctypeNames.Contains(_selectedDoctype.Name.Trim()) || string.IsNullOrEmpty(_selectedDoctype.Name))
                    {
                        if (allDoctypeNames.Contains(_selectedDoctype.Name.Trim()))
                        {
                            string message = TranslationService.Translate(TranslationKeys.Dokumenttyp_existiert_bereits_msg) + System.Environment.NewLine
                                           + TranslationService.Translate(TranslationKeys.Dokumenttyp_existiert_bereits_msg);
                            string title = TranslationService.Translate(TranslationKeys.Dokumenttyp_existiert_bereits_header);
                            throw new MessageBoxException(message, title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }

                        if (string.IsNullOrEmpty(_selectedDoctype.Name))
                        {
                            string message = TranslationService.Translate(TranslationKeys.Namen_für_Dokumenttyp_eingeben);
                            string title = TranslationService.Translate(TranslationKeys.Fehlende_Eingabe);
                            throw new MessageBoxException(message, title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                    }
                    else
                    {
                        // From here on the handlers and Initialize are suppressed until the
                        // finally block.
                        _isSaving = true;

                        // A missing description gets a translated default text before storage.
                        if (string.IsNullOrEmpty(_selectedDoctype.Description))
                        {
                            _selectedDoctype.Description = TranslationService.Translate(TranslationKeys.Dokumenttyp_keine__weitere_Beschreibung, "Dokumenttyp, keine weitere Beschreibung");
                        }
                        Doctype selectedDoctype = null;
                        // A doctype without a positive Id has no stored counterpart, so
                        // selectedDoctype stays null and the insert branch runs.
                        if (_selectedDoctype.Id > 0)
                        {
                            selectedDoctype = _doctypeService.GetDoctype(_selectedDoctype.Id);
                        }

                        // The trimmed name is stored and pushed back into the editors; _isSaving
                        // keeps their TextChanged handlers from writing back.
                        _selectedDoctype.Name = _selectedDoctype.Name.Trim();
                        txtName.Text = _selectedDoctype.Name;
                        txtInternalName.Text = _selectedDoctype.InternalName;
                        txtExportValue.Text = _selectedDoctype.ExportValue;

                        if (selectedDoctype == null)
                        {
                            // Inserts a clone, then copies its Id onto the listed object so later
                            // saves of this entry take the update branch.
                            Doctype doctype = (Doctype)_selectedDoctype.Clone();
                            _doctypeService.Insert(doctype);
                            _selectedDoctype.Id = doctype.Id;
                        }
                        else
                        {
                            // For an existing doctype the edited data is written onto the freshly
                            // read instance, that instance is updated, and WriteDataToNoFields
                            // then runs the other way so the listed clone matches what was passed
                            // to Update.
                            _selectedDoctype.WriteDataToNoFields(selectedDoctype);
                            _doctypeService.Update(selectedDoctype);
                            selectedDoctype.WriteDataToNoFields(_selectedDoctype);
                        }

                        // The clone's active lists are cleared; ActiveTableIds is rebuilt below
                        // from the assigned list.
                        _selectedDoctype.ActiveFieldIds.Clear();
                        _selectedDoctype.ActiveFields.Clear();

                        _selectedDoctype.ActiveTableIds.Clear();
                        // The stored assignment is read before any change; removals run first for
                        // tables now in the defined list, then additions for assigned tables not
                        // yet stored. E.g. stored {1,2} and assigned list {2,3}: table 1 is
                        // removed, table 3 added, and ActiveTableIds ends as {2,3}.
                        var activeTableIds = _doctypeService.GetTableIdsForDoctype(_selectedDoctype);
                        // First remove the LineItems
                        foreach (LineItemTable table in lstTables.Items)
                        {
                            if (activeTableIds.Contains(table.Id))
                                _doctypeService.RemoveTableFromDoctype(table.Id, _selectedDoctype.Id);
                        }
                        // Then add them
                        foreach (ListBoxItem tableItem in lstAddedTables.Items)
                        {
                            var table = tableItem.Value as LineItemTable;
                            if (table != null)
                            {
                                if (!activeTableIds.Contains(table.Id))
                                {

                                    _doctypeService.AddTableToDoctype(table.Id, _selectedDoctype.Id);
                                }

                                _selectedDoctype.ActiveTableIds.Add(table.Id);
                            }
                        }

                        // The stored field is read fresh and only updated when the clone, now
                        // carrying the doctype's name and translations, differs from it.
                        var doctypeField = _fieldService.GetDoctypeField(_selectedDoctype.Id);

                        _clonedDoctypeField.Name = _selectedDoctype.Name;
                        _clonedDoctypeField.DisplayNameTranslationContainer = _selectedDoctype.DisplayNameTranslationContainer;

                        if (!_clonedDoctypeField.CompareTo(doctypeField))
                        {
                            _clonedDoctypeField.WriteDataTo(doctypeField);
                            _fieldService.Update(doctypeField);
                        }
                        // The QA level is written only when the clone's level differs from the
                        // stored one.
                        var qalevel = _fieldService.GetQALevel(_clonedDoctypeField.Id, -1, -1);
                        if (!_clonedDoctypeField.QaLevelForAdminTool.CompareTo(qalevel))
                        {
                            _fieldService.SetQALevel(_clonedDoctypeField.Id, _clonedDoctypeField.QaLevelForAdminTool);
                        }

                        // Reloads the completion field behaviour cache once the doctype field has
                        // been written.
                        this._completionFieldBehaviourService.InitCache(true);

                        // DataChanged returns false while _isSaving is set, so Cancel ends up
                        // disabled after a successful save.
                        var cancelEnabled = DataChanged();
                        this.contentManagementControl1.CancelEnabled = cancelEnabled;
                        // LookupControlCache is reset after the write; Delete does the same after
                        // a confirmed delete.
                        LookupControlCache.Reset();
                    }

                    // Reached only when the doctype part succeeded, since both validation branches
                    // throw before this point.
                    classificationDocumentFieldsControl.SaveChanges();
                    classificationRuleFieldsControl.SaveChanges();
                    documentFieldsControl.SaveChanges();
                    ruleFieldsControl.SaveChanges();
                    helperFieldsControl.SaveChanges();
                    documentPropertiesControl.SaveChanges();
                    jalretorSpezificControl.SaveChanges();
                    this.tableFieldConfigControl.SaveChanges();
                }
                catch (MessageBoxException ex)
                {
                    ex.Show();
                }
                catch (Exception ex)
                {
                    MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Speichern_ist_fehlgeschlagen, "Speichern ist fehlgeschlagen. Folgender Fehler ist aufgetreten:") + "\n" + ex.Message, TranslationService.Translate(TranslationKeys.Fehler_beim_Speichern,"Fehler beim Speichern"), MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                }
                finally
                {
                    // Re-enables the control and clears _isSaving whether the save succeeded or
                    // not.
                    this.Enabled = true;
                    _isSaving = false;
                }
            }
        }

        /// <summary>
        /// Reverts the selected doctype: an unsaved one (Id not positive) is removed from the list,
        /// while a stored one is reread, written onto the clone and its doctype field clone
        /// rebuilt. A second block then reconciles the field clone and its QA level with storage.
        /// </summary>
        private void Cancel()
        {
            this.Enabled = false;

            if (_selectedDoctype != null)
            {
                try
                {
                    if (_selectedDoctype.Id <= 0)
                    {
                        // Selecting index 0 loads the first remaining doctype; with an empty list
                        // only New stays available.
                        lstSelectedDoctypes.Items.Remove(_selectedDoctype);
                        if (lstSelectedDoctypes.Items.Count > 0)
                            lstSelectedDoctypes.SelectedIndex = 0;
                        else
                            contentManagementControl1.AllButNewEnabled = false;
                    }
                    else
                    {
                        var doctype = _workingObject.MainManager.DoctypeService.GetDoctype(_selectedDoctype.Id);

                        // The stored data overwrites the clone in place, so the list entry itself
                        // is reverted.
                        doctype.WriteDataTo(_selectedDoctype);
                        var doctypeField = _workingObject.MainManager.FieldService.GetDoctypeField(_selectedDoctype.Id);
                        _clonedDoctypeField = (Field)doctypeField.Clone();
                        _clonedDoctypeField.QaLevelForAdminTool = _workingObject.MainManager.FieldService.GetQALevel(_clonedDoctypeField.Id, -1, -1);
                        if (_clonedDoctypeField.QaLevelForAdminTool == null)
                        {
                            _clonedDoctypeField.QaLevelForAdminTool = new QALevel();
                            _clonedDoctypeField.QaLevelForAdminTool.Level = 3; // disable edit mode of field
                        }

                        // Level 3 is set whether or not a stored level was found.
                        _clonedDoctypeField.QaLevelForAdminTool.Level = 3;
                        // Reloads the editors from the reverted clone.
                        UpdateDoctypeGUI(_selectedDoctype);
                    }
                }
                catch (Exception ex)
                {
                    MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Rückgängigmachen_ist_fehlgeschlagen, "Rückgängigmachen ist fehlgeschlagen. Folgender Fehler ist aufgetreten:") + "\n" + ex.Message, TranslationService.Translate(TranslationKeys.Fehler_beim_Rückgängigmachen, "Fehler beim Rückgängigmachen"), MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    this.Enabled = true;
                }
            }

            // Runs after both branches: copies the stored doctype field and QA level onto the
            // clone where they still differ, then calls DataChanged, which creates a missing
            // doctype field as a side effect.
            try
            {
                Field doctypeField = _workingObject.MainManager.FieldService.GetDoctypeField(_selectedDoctype.Id);
                if (!_clonedDoctypeField.CompareTo(doctypeField))
                {
                    doctypeField.WriteDataTo(_clonedDoctypeField);
                }

                var qaLevel = _workingObject.MainManager.FieldService.GetQALevel(doctypeField.Id, -1, -1);
                if (!_clonedDoctypeField.QaLevelForAdminTool.CompareTo(qaLevel))
                {
                    qaLevel.WriteDataTo(_clonedDoctypeField.QaLevelForAdminTool);
                }

                DataChanged();
            }
            catch (Exception ex)
            {
                MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Rückgängigmachen_ist_fehlgeschlagen, "Rückgängigmachen ist fehlgeschlagen. Folgender Fehler ist aufgetreten:") + "\n" + ex.Message, TranslationService.Translate(TranslationKeys.Fehler_beim_Rückgängigmachen, "Fehler beim Rückgängig machen"), MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                this.Enabled = true;
            }

            this.Enabled = true;
        }

        /// <summary>
        /// Asks for confirmation, finds the active profiles that still reference the doctype and,
        /// after a second confirmation, unlinks it from them and deletes it; the list entry is then
        /// removed and a neighbouring entry selected. A doctype without a positive Id is only
        /// removed from the list.
        /// </summary>
        private void Delete()
        {
            this.Enabled = false;

            // Rereads the selection so the deleted entry is exactly what the list shows.
            _selectedDoctype = lstSelectedDoctypes.SelectedItem as Doctype;

            if (_selectedDoctype != null)
            {
                try
                {
                    // The default button is No, so pressing Enter does not delete.
                    DialogResult dr = MessageBoxAdapter.Show(string.Format(TranslationService.Translate(TranslationKeys.Dokumenttyp_löschen_frage, "Sind Sie sicher, dass Sie den Dokumenttyp {0} löschen möchten?"),_selectedDoctype.Name), TranslationService.Translate(TranslationKeys.Dokumenttyp_löschen_header,"Dokumenttyp löschen?"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2, MessageBoxOptions.DefaultDesktopOnly);
                    if (dr == DialogResult.Yes)
                    {
                        // Suppresses the selection handler and Initialize while entries are
                        // removed; the finally block clears the flag and runs the handler once.
                        _isSaving = true;
                        bool deletePossible = true;

                        if (_selectedDoctype.Id > 0)
                        {
                            var tmpProfileService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IProfileService>();
                            // Uses service instances resolved from the IoC kernel here rather than
                            // the fields set in the constructor.
                            var tmpDoctypeSevice = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();

                            var doctype = tmpDoctypeSevice.GetDoctype(_selectedDoctype.Id);

                            // Collects every active profile whose DoctypeIds contains this
                            // doctype.
                            var profiles = tmpProfileService.GetAllActiveProfiles();
                            var usedProfiles = new List<Profile>();
                            foreach (var profile in profiles)
                            {
                                if (profile.DoctypeIds.Contains(doctype.Id))
                                {
                                    usedProfiles.Add(profile);
                                }
                            }

                            if (usedProfiles.Count > 0)
                            {
                                // Declining sets deletePossible to false, which also keeps the
                                // entry in the list below.
                                deletePossible = MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Dokumenttyp_auf_Profil_verlinkt, "Der Dokumenttyp ist noch auf dem Profil verlinkt.") + "\n" + TranslationService.Translate(TranslationKeys.Dokumettyp_löschen_und_vom_Profil_entferen, "Soll der Löschvorgang fortgeführt und der Dokumenttyp von dem Profil entfernt werden?"), TranslationService.Translate(TranslationKeys.Dokumenttyp_wird_noch_verwendet, "Dokumenttyp wird noch verwendet"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2, MessageBoxOptions.DefaultDesktopOnly) == DialogResult.Yes;
                            }

                            if (deletePossible)
                            {
                                if (usedProfiles.Any())
                                {
                                    foreach (var profile in usedProfiles)
                                    {
                                        profile.RemoveDoctypeId(doctype.Id);
                                        tmpProfileService.Update(profile);
                                    }

                                    // The chosen profile is reloaded after the updates, so the
                                    // profile held by WorkingObject no longer lists the removed
                                    // doctype.
                                    WorkingObject.Instance.ChosenProfile = tmpProfileService.GetById(WorkingObject.Instance.ChosenProfile.Id);
                                }

                                tmpDoctypeSevice.DeleteDoctype(doctype);
                            }
                        }


                        if (deletePossible)
                        {
                            // Keeps the same position after removal, or the last one when the
                            // removed entry was last; e.g. removing index 4 of 5 selects index 3,
                            // and removing the only entry sets -1.
                            var selectedIndex = lstSelectedDoctypes.SelectedIndex;
                            lstSelectedDoctypes.Items.Remove(_selectedDoctype);
                            if (lstSelectedDoctypes.Items.Count > selectedIndex)
                                lstSelectedDoctypes.SelectedIndex = selectedIndex;
                            else
                                lstSelectedDoctypes.SelectedIndex = lstSelectedDoctypes.Items.Count - 1;
                        }

                        // Runs after any confirmed first question, even when the user declined at
                        // the profile question.
                        LookupControlCache.Reset();
                    }
                }
                catch (Exception ex)
                {
                    MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Löschen_fehlgeschlagen, "Löschen ist fehlgeschlagen. Folgender Fehler ist aufgetreten:") + "\n" + ex.Message, TranslationService.Translate(TranslationKeys.Fehler_beim_Löschen,"Fehler beim Löschen"), MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    this.Enabled = true;
                }
                finally
                {
                    _isSaving = false;
                    // Called by hand because the selection changed while _isSaving suppressed the
                    // handler; it receives null args, which it does not read.
                    this.lstSelectedDoctypes_SelectedIndexChanged(lstSelectedDoctypes, null);
                }

            }
            this.Enabled = true;
        }

        /// <summary>
        /// Forwards preview key events to the content management control, which decides what to do
        /// with the key.
        /// </summary>
        private void DoctypeEditingControl_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            this.contentManagementControl1.HandleKey(e);
        }

        /// <summary>
        /// base.OnPreviewKeyDown raises PreviewKeyDown, so DoctypeEditingControl_PreviewKeyDown
        /// also receives this key before the call below.
        /// </summary>
        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            this.contentManagementControl1.HandleKey(e);
        }
        
        /// <summary>
        /// After confirmation, saves the current doctype, sorts the fields on every doctype by the
        /// default order, reloads and reports success; the texts here are fixed German strings.
        /// </summary>
        private void defaultOrderButton_Click(object sender, EventArgs e)
        {
            try
            {
                string message = "Achtung dies speichert alle Änderungen und sortiert die Felder auf allen Dokumenttypen nach der Standard Reihenfolge";
                var dr = MessageBoxAdapter.Show(message, "?", MessageBoxButtons.OKCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                if (dr == DialogResult.OK)
                {
                    // Saves first so pending edits are in storage before the sorter rewrites field
                    // order.
                    Save();
                    var doctypeFieldSorter = new DoctypeFieldSorter();
                    doctypeFieldSorter.SortFieldsByDefaultOrder();
                    Initialize();
                    MessageBoxAdapter.Show("Sortierung erfolgreich", null, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Offers to save unsaved edits, opens the sync dialog and reloads unless it was cancelled.
        /// </summary>
        private void syncDoctypes_Click(object sender, EventArgs e)
        {
            try
            {
                // DataChanged may create a missing doctype field in storage as part of this check.
                var changeDetected = DataChanged();
                if (changeDetected)
                {
                    string message = "Es sind ungespeicherte Änderungen vorhanden. Wollen Sie zuerst speichern?";
                    var dr1 = MessageBoxAdapter.Show(message, "?", MessageBoxButtons.YesNo, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    if (dr1 == DialogResult.Yes)
                    {
                        // Answering No keeps the edits only in the list clone, and the Initialize
                        // after the dialog replaces that clone with stored data.
                        Save();
                    }
                }

                var syncDoctypesForm = new frmSyncDoctypes();
                var dr = syncDoctypesForm.ShowDialog();
                // Any result other than Cancel triggers a reload.
                if (dr != DialogResult.Cancel)
                {
                    Initialize();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Reads the statistic configuration of a table for the selected doctype, creating it if
        /// needed, and mirrors IgnoreForStatistic into the item's check box: checked means ignored
        /// for statistics.
        /// </summary>
        private void SetStatisticCheckedForDoctype(CheckedListBoxControl listbox, LineItemTable table)
        {
            try
            {
                // noEvent keeps lstAddedTables_ItemCheck from writing the configuration straight
                // back while the check state is set here.
                noEvent = true;
                var tmpTablesStatisticConfigurationService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<ITablesStatisticConfigurationService>();
                var tablesStatisticConfiguration = tmpTablesStatisticConfigurationService.GetOrCreateTablesStatisticConfiguration(table.Id, null, this._selectedDoctype.Id);
                var ignoreForStatistic = tablesStatisticConfiguration.IgnoreForStatistic;
                // Looks up the CheckedListBoxItem that wraps this table in the list.
                CheckedListBoxItem item = (CheckedListBoxItem)listbox.Items[table];
                item.CheckState = ignoreForStatistic ? CheckState.Checked : CheckState.Unchecked;
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            finally
            {
                noEvent = false;
            }
        }

        /// <summary>
        /// True only while SetStatisticCheckedForDoctype sets a check state from code.
        /// </summary>
        private bool noEvent = false;
        
        /// <summary>
        /// Persists a user's check change at once, independent of Save: a checked table is ignored
        /// for statistics for the selected doctype.
        /// </summary>
        private void lstAddedTables_ItemCheck(object sender, DevExpress.XtraEditors.Controls.ItemCheckEventArgs e)
        {
            try
            {
                if (noEvent)
                {
                    return;
                }

                LineItemTable lineItemTable = GetSelectedLineItemTable(sender, e);
                if(lineItemTable == null) {
                    return;
                }

                var tmpTablesStatisticConfigurationService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<ITablesStatisticConfigurationService>();
                var doctypeId = GetSelectedDoctype().Id;
                var tablesStatisticConfiguration = tmpTablesStatisticConfigurationService.GetOrCreateTablesStatisticConfiguration(lineItemTable.Id, null, doctypeId);

                // e.State carries the state the item is being set to, which becomes the stored
                // flag.
                tablesStatisticConfiguration.IgnoreForStatistic = e.State == CheckState.Checked;

                tmpTablesStatisticConfigurationService.InsertOrUpdate(tablesStatisticConfiguration);
            }
            catch(Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Returns the table behind the item at the event index, or null when the sender is not a
        /// checked list.
        /// </summary>
        private LineItemTable GetSelectedLineItemTable(object sender, DevExpress.XtraEditors.Controls.ItemCheckEventArgs e)
        {
            var cbl = sender as CheckedListBoxControl;

            if (cbl != null)
            {
                var item = (CheckedListBoxItem)cbl.Items[e.Index];
                return (item.Value as LineItemTable);
            }
            return null;
        }

        /// <summary>
        /// Rebuilds the list with or without the profile filter.
        /// </summary>
        private void cbShowOnlyUsedDoctypes_CheckedChanged(object sender, EventArgs e)
        {
            this.Initialize(); 
        }

        /// <summary>
        /// Moves the selected defined tables into the assigned list, gives each its statistic check
        /// state, keeps a selection in the defined list and refreshes the buttons and Cancel.
        /// Nothing is stored until Save, apart from the statistic configuration that the check
        /// lookup may create.
        /// </summary>
        private void btnAddTable_Click(object sender, EventArgs e)
        {
            try
            {
                if (lstTables.SelectedItems != null)
                {
                    // The selection is copied first because removing items while iterating
                    // SelectedItems would change that collection.
                    var selectedAddedTables = new List<LineItemTable>();
                    foreach (LineItemTable table in lstTables.SelectedItems)
                    {
                        selectedAddedTables.Add(table);
                    }

                    // Reselects the old position or the last remaining entry, e.g. index 4 with
                    // three tables left selects index 2.
                    var index = lstTables.SelectedIndex;
                    foreach(var selectedAddedTable in selectedAddedTables)
                    {
                        lstTables.Items.Remove(selectedAddedTable);
                        lstAddedTables.Items.Add(selectedAddedTable);
                        SetStatisticCheckedForDoctype(lstAddedTables, selectedAddedTable);
                    }

                    if (lstTables.Items.Count != 0)
                    {
                        if (lstTables.Items.Count > index)
                        {
                            lstTables.SelectedIndex = index;
                        }
                        else
                        {
                            lstTables.SelectedIndex = lstTables.Items.Count - 1;
                        }
                    }

                    EnableButtonsForDoctypeEditing();
                    var cancelEnabled = DataChanged();
                    contentManagementControl1.CancelEnabled = cancelEnabled;
                }
                else
                {
                    string message = TranslationService.Translate(TranslationKeys.Tabelle_zuerst_auswählen_zum_hinzufügen, "Bitte wählen Sie zuerst eine Tabelle, die Sie hinzufügen wollen, aus.");
                    string title = TranslationService.Translate(TranslationKeys.Keine_Tabelle_ausgewählt, "Keine Tabelle ausgewählt");
                    MessageBoxAdapter.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                }

            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Mirror of btnAddTable_Click: moves the selected assigned tables back to the defined
        /// list, unwrapping each CheckedListBoxItem to its table; the stored statistic
        /// configuration is left as it is.
        /// </summary>
        private void btnDeleteTable_Click(object sender, EventArgs e)
        {
            try
            {
                if (lstAddedTables.SelectedItems != null)
                {
                    // The assigned list yields CheckedListBoxItem wrappers, so they are collected
                    // before any removal.
                    var selectedAddedTables = new List<CheckedListBoxItem>();
                    foreach (CheckedListBoxItem table in lstAddedTables.SelectedItems)
                    {
                        selectedAddedTables.Add(table);
                    }

                    var index = lstAddedTables.SelectedIndex;
                    foreach(var selectedAddedTable in selectedAddedTables)
                    {
                        var lineItemTable = selectedAddedTable.Value as LineItemTable;

                        lstAddedTables.Items.Remove(selectedAddedTable);
                        lstTables.Items.Add(lineItemTable);
                    }

                    if (lstAddedTables.Items.Count != 0)
                    {
                        if (lstAddedTables.Items.Count > index)
                        {
                            lstAddedTables.SelectedIndex = index;
                        }
                        else
                        {
                            lstAddedTables.SelectedIndex = lstAddedTables.Items.Count - 1;
                        }
                    }

                    EnableButtonsForDoctypeEditing();
                    var cancelEnabled = DataChanged();
                    contentManagementControl1.CancelEnabled = cancelEnabled;
                }
                else
                {
                    string message = TranslationService.Translate(TranslationKeys.Tabelle_aus_zugeordneten_Tabellen_auswählen, "Bitte wählen Sie zuerst eine Tabelle aus den zugeordneten Tabellen aus.");
                    string title = TranslationService.Translate(TranslationKeys.Keine_Tabelle_ausgewählt, "Keine Tabelle ausgewählt");
                    MessageBoxAdapter.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                }

            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Any page switch in the outer or the inner tab controls refreshes the Edit/Sort header
        /// buttons.
        /// </summary>
        private void selectedPageChanged(object sender, TabPageChangedEventArgs e)
        {
            SetSortAndEditTabButtons();
        }

        /// <summary>
        /// Refreshes header button visibility on all three inner tab controls, then sets their
        /// tooltips; the Table tab gets column-specific texts.
        /// </summary>
        private void SetSortAndEditTabButtons()
        {
            SetSortAndEditTabButtons(tabsClassification);
            SetSortAndEditTabButtons(tabsFields);
            SetSortAndEditTabButtons(tabsTable);
            string tooltipEdit = TranslationService.Translate(TranslationKeys.Tooltip_Edit_Fields_on_Doctype, "In dieser Ansicht kann man die zugewiesenen Felder auf dem Dokumenttyp festlegen");
            string tooltipSort = TranslationService.Translate(TranslationKeys.Tooltip_Sort_Fields_on_Doctype, "In dieser Ansicht kann man die Reihenfolge der Felder auf dem Dokumenttyp festlegen");
            DevExpressExtension.UpdateToolTipsForCustomHeaderButtons(this.tabsClassification, tooltipSort, tooltipEdit);
            DevExpressExtension.UpdateToolTipsForCustomHeaderButtons(this.tabsFields, tooltipSort, tooltipEdit);

            string tooltipEditColumns = TranslationService.Translate(TranslationKeys.Tooltip_Edit_Columns_in_Table, "In dieser Ansicht kann man die zugewiesenen Spalten der Tabelle festlegen");
            string tooltipSortColumns = TranslationService.Translate(TranslationKeys.Tooltip_Sort_Columns_in_Table, "In dieser Ansicht kann man die Spaltenreihenfolge der Tabelle festlegen");
            DevExpressExtension.UpdateToolTipsForCustomHeaderButtons(this.tabsTable, tooltipSortColumns, tooltipEditColumns);
        }

        /// <summary>
        /// Shows Sort while a control is in its default view and Edit otherwise. Each iteration
        /// overwrites both buttons, so the visibility follows the last control in
        /// _sortableControls.
        /// </summary>
        private void SetSortAndEditTabButtons(XtraTabControl tabControl)
        {
            var customHeaderButtonEdit = GetCustomHeaderEditButton(tabControl);
            var customHeaderButtonSort = GetCustomHeaderSortButton(tabControl);

            // Leaves a tab control alone when it has no selected page or lacks either header
            // button.
            if (tabControl.SelectedTabPage == null || customHeaderButtonEdit == null || customHeaderButtonSort == null)
            {
                return;
            }

            foreach (ISupportsFieldConfigSort controlWithFieldConfig in this._sortableControls)
            {
                if (controlWithFieldConfig.IsDefaultViewActive())
                {
                    customHeaderButtonEdit.Visible = false;
                    customHeaderButtonSort.Visible = true;
                }
                else
                {
                    customHeaderButtonEdit.Visible = true;
                    customHeaderButtonSort.Visible = false;
                }
            }
        }

        /// <summary>
        /// A click on any header button is applied to all three inner tab controls, so every field
        /// configuration control switches together; the Edit tag means back to the default view,
        /// anything else the sort view.
        /// </summary>
        private void customHeaderButtonClick(object sender, CustomHeaderButtonEventArgs e)
        {
            var clickedOnEditButton = e.Button.Tag == "Edit";
            customHeaderButtonClick(tabsClassification, clickedOnEditButton);
            customHeaderButtonClick(tabsFields, clickedOnEditButton);
            customHeaderButtonClick(tabsTable, clickedOnEditButton);
        }

        /// <summary>
        /// Switches every control in _sortableControls to the requested view and swaps this tab
        /// control's two header buttons; since it runs once per tab control, each control receives
        /// the switch three times per click.
        /// </summary>
        private void customHeaderButtonClick(XtraTabControl tabControl, bool clickedOnEditButton)
        {
            var customHeaderButtonEdit = GetCustomHeaderEditButton(tabControl);
            var customHeaderButtonSort = GetCustomHeaderSortButton(tabControl);

            if (tabControl.SelectedTabPage == null || customHeaderButtonEdit == null || customHeaderButtonSort == null)
            {
                return;
            }

            foreach (ISupportsFieldConfigSort controlWithFieldConfig in this._sortableControls)
            {
                if (clickedOnEditButton)
                {
                    controlWithFieldConfig.ActivateDefaultView();
                    customHeaderButtonEdit.Visible = false;
                    customHeaderButtonSort.Visible = true;
                }
                else
                {
                    controlWithFieldConfig.ActivateSortView();
                    customHeaderButtonEdit.Visible = true;
                    customHeaderButtonSort.Visible = false;
                }
            }
        }
    }
}
