/*
 * Lets an administrator edit document types (doctypes): pick one in the left list, edit its name,
 * export value and translated display name, assign fields and line-item tables by moving them
 * between a "defined" list and an "assigned" list, reorder assigned fields, and mark assigned
 * fields and tables as ignored in statistics through their check boxes. Initialize loads
 * everything from the kernel's services, and the selection handler draws one doctype through
 * UpdateDoctypeGUI. Edits go straight into the selected list object, and DataChanged compares that
 * object and the lists with the server to decide whether Cancel is enabled. Save and Cancel write
 * or reload, then Initialize rebuilds the view. The event controller, _isSaving and noEvent are
 * the three gates that keep handlers from reacting to the control's own programmatic changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.AF.Presentation.ExceptionHandler;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Lookup;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Presentation.Layout;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common.Workflow;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.QA;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.Learning.WinForms.Lookups.V2;
using valreza.LearningTool.UI.Admin.Controls;
using valreza.LearningTool.UI.Admin.Controls.FieldEditingControls;
using valreza.Translation;
using Ninject;

namespace valreza.LearningTool.UI.AdminControls
{
    public partial class DoctypeEditingControl : ControlBase
    {
        /// <summary>
        /// Shared logger; HandleException writes every handled exception here, and the
        /// statistic-ignore choice is logged as info.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof (DoctypeEditingControl));
        /// <summary>
        /// Created only in the constructor outside the designer. Bulk updates call
        /// DisableEvents/EnableEvents around their work, and the handlers return early while
        /// AreEventsEnabled is false.
        /// </summary>
        private readonly IEventController _eventController;
        /// <summary>
        /// DoctypeField rows for every listed doctype, collected in Initialize. Adding a field
        /// appends a row, removing one drops it, and MoveItem renumbers the priorities of the
        /// selected doctype's rows. Save does not read this list: it takes priorities from the
        /// order of lstAddedFields and the rows from the service.
        /// </summary>
        private List<DoctypeField> _doctypeFields;
        /// <summary>
        /// Fields that may be assigned, already filtered in Initialize by role, profile product and
        /// check settings. UpdateDoctypeGUI shows in lstFields those of them not active on the
        /// doctype.
        /// </summary>
        private List<Field> _fields;
        /// <summary>
        /// The doctype object held by lstSelectedDoctypes. The text handlers write into it
        /// directly, so the list entry itself carries unsaved edits until Save persists them or
        /// Cancel overwrites them.
        /// </summary>
        private Doctype _selectedDoctype;
        /// <summary>
        /// All line-item tables from the line-item service, split by UpdateDoctypeGUI into assigned
        /// and unassigned tables.
        /// </summary>
        private List<LineItemTable> _tables;
        /// <summary>
        /// Set to WorkingObject.Instance in Initialize; DataChanged and Cancel reach the field and
        /// doctype services through its MainManager, so Initialize must run before either of them.
        /// </summary>
        private WorkingObject _workingObject;
        /// <summary>
        /// Working copy of the Field whose DoctypeId points at the selected doctype, with its QA
        /// level attached. DataChanged compares it with the server field, and Save copies the
        /// doctype name and display name into it before writing it back.
        /// </summary>
        private Field _clonedDoctypeField;
        /// <summary>
        /// True while Save or Delete runs. Initialize, the selection handler, the text handlers and
        /// DataChanged do nothing while it is set, so the text and selection updates that Save and
        /// Delete make themselves do not feed back into the edited doctype.
        /// </summary>
        private bool _isSaving;

        public WorkingObject WorkingObject
        {
            get { return _workingObject; }
            set { _workingObject = value; }
        }

        private List<Field> Fields
        {
            get { return _fields; }
            set { _fields = value; }
        }

        public List<LineItemTable> Tables
        {
            get { return _tables; }
            set { _tables = value; }
        }

        /// <summary>
        /// Casts the selected list item and also stores it in _selectedDoctype as a side effect. It
        /// returns null when nothing is selected; any non-Doctype item would make the cast throw.
        /// </summary>
        private Doctype GetSelectedDoctype()
        {
            return _selectedDoctype = (Doctype) lstSelectedDoctypes.SelectedItem;
        }

        /// <summary>
        /// Resolves the item at the index that the ItemCheck event reports, which is the item whose
        /// box was clicked and not necessarily the selected item. Assigned tables sit in the
        /// checked list wrapped in CheckedListBoxItem, so the table is read from the item's Value.
        /// </summary>
        private LineItemTable GetSelectedLineItemTable(object sender, DevExpress.XtraEditors.Controls.ItemCheckEventArgs e)
        {
            var listbox = sender as DevExpress.XtraEditors.CheckedListBoxControl;
            var checkedListBoxItem = listbox.Items[e.Index];
            var detectTable = GetSelectedLineItemTable(checkedListBoxItem);
            return detectTable;
        }

        /// <summary>
        /// Returns null when the item's Value is not a LineItemTable.
        /// </summary>
        private LineItemTable GetSelectedLineItemTable(DevExpress.XtraEditors.Controls.CheckedListBoxItem item)
        {
            return item.Value as LineItemTable;
        }

        /// <summary>
        /// Set while SetStatisticCheckedForDoctype puts stored ignore states into the check boxes,
        /// so that the ItemCheck handlers do not write those same states straight back to the
        /// services.
        /// </summary>
        private bool noEvent = false;

        /// <summary>
        /// Builds the designer layout first. All service-dependent setup below depends on that
        /// layout, because it hides, shows and relabels the controls created there.
        /// </summary>
        public DoctypeEditingControl()
        {
            InitializeComponent();
            // In the designer or when running inside Visual Studio, no services are touched and
            // _eventController stays null.
            if (DesignMode == false && DebugTools.IsVisualStudio == false)
            {
                _eventController = new EventController(this, "DoctypeEditingControl");
                // Copy, delete and the other non-create buttons start disabled; the selection
                // handler enables copy and delete once a doctype is selected.
                contentManagementControl1.AllButNewEnabled = false;
                contentManagementControl1.Initialize(TranslationService.Translate(TranslationKeys.Dokumenttyp, "Dokumenttyp"));
                // Every toolbar action (create, copy, save, cancel, delete, refresh) arrives
                // through this single event and is dispatched in
                // contentManagementControl1_MenuButtonClicked.
                contentManagementControl1.MenuButtonClicked += contentManagementControl1_MenuButtonClicked;

                Profile selectedProfile = WorkingObject.Instance.ChosenProfile;

                // Two product switches decide the layout below: the post distributor flag comes
                // from the chosen profile, and the line-item flag comes from the global
                // LearningSettings.
                var isPostDistributorVersion = selectedProfile.IsPostDistributorProduct();
                var isLigenVersion = Kernel.Instance.Get<LearningSettings>().AreLineItemsEnabled;
                // The six table-assignment controls are visible only when line items are enabled.
                // Initialize may hide them again under the demo setting, and the post distributor
                // product hides their whole panel.
                definedTablesLabelControl.Visible = isLigenVersion;
                lstTables.Visible = isLigenVersion;
                assignedTablesLabelControl.Visible = isLigenVersion;
                lstAddedTables.Visible = isLigenVersion;
                btnAddTable.Visible = isLigenVersion;
                btnDeleteTable.Visible = isLigenVersion;


                // set icons
                LayoutContainer currentLayout = LayoutContainer.CurrentLayoutContainer;
                // Each layout icon replaces a button's background image only when the current
                // layout provides one. Otherwise the arrow images set in the designer stay in use.
                if (currentLayout.ArrowMoveLeftIcon != null)
                {
                    btnAddField.BackgroundImage = currentLayout.ArrowMoveLeftIcon;
                    btnAddTable.BackgroundImage = currentLayout.ArrowMoveLeftIcon;
                }
                if (currentLayout.ArrowMoveRightIcon != null)
                {
                    btnDeleteField.BackgroundImage = currentLayout.ArrowMoveRightIcon;
                    btnDeleteTable.BackgroundImage = currentLayout.ArrowMoveRightIcon;
                }
                if (currentLayout.ArrowMoveDownIcon != null)
                {
                    btnMoveFieldDown.BackgroundImage = currentLayout.ArrowMoveDownIcon;
                }
                if (currentLayout.ArrowMoveUpIcon != null)
                {
                    btnMoveFieldUp.BackgroundImage = currentLayout.ArrowMoveUpIcon;
                }

                var isUserRoot = CurrentUserHelper.IsCurrentUserRoot;
                // Root users and the post distributor product get the full toolbar; everyone else
                // can only save and cancel changes to existing doctypes.
                if (isUserRoot || isPostDistributorVersion)
                {
                    contentManagementControl1.ViewButtons(ContentManagementControl.Action.createNew
                                                          | ContentManagementControl.Action.copy
                                                          | ContentManagementControl.Action.save
                                                          | ContentManagementControl.Action.cancel
                                                          | ContentManagementControl.Action.delete);
                }
                else
                {
                    contentManagementControl1.ViewButtons(ContentManagementControl.Action.save
                                                          | ContentManagementControl.Action.cancel);
                }
                // Only root users see and edit the doctype name. For them the used-doctypes filter
                // is also shown and checked; because the box starts unchecked, this raises
                // CheckedChanged and so already runs Initialize from inside the constructor.
                lblDoctypeName.Visible = isUserRoot;
                txtName.Visible = isUserRoot;
                cbShowOnlyUsedDoctypes.Visible = isUserRoot;
                cbShowOnlyUsedDoctypes.Checked = isUserRoot;

                // The post distributor product hides the whole table panel, whatever the line-item
                // setting says.
                if (isPostDistributorVersion)
                {
                    tableDataPanel.Visible = false;
                }

                ToolTipLayoutUpdater.SetDefaultLayout(toolTip1);
                // Replaces the German designer captions with translated texts; it runs only
                // outside the designer, so the designer keeps showing the German text.
                Translate();
            }

            // Runs in every mode, including the designer.
            detailPanel.BorderStyle = BorderStyle.None;
        }

        /// <summary>
        /// Each label gets its translated text plus a trailing colon. The statistics icon's tooltip
        /// is set again here, replacing the fixed text from the designer.
        /// </summary>
        private void Translate()
        {
            lblDisplayName.Text = TranslationService.Translate(TranslationKeys.Anzeigename) + ":";
            lblDoctypeName.Text = TranslationService.Translate(TranslationKeys.Name) + ":";
            assignedFieldsLabelControl.Text = TranslationService.Translate(TranslationKeys.ZugeordneteFelder) + ":";
            assignedTablesLabelControl.Text = TranslationService.Translate(TranslationKeys.ZugeordneteTabellen) + ":";
            defindeFieldsLabelControl.Text = TranslationService.Translate(TranslationKeys.DefinierteFelder) + ":";
            definedTablesLabelControl.Text = TranslationService.Translate(TranslationKeys.DefinierteTabellen) + ":";
            lblExportValue.Text = TranslationService.Translate(TranslationKeys.Exportwert) + ":";
            var tooltip = TranslationService.Translate(TranslationKeys.In_Statistik_ignorieren);
            toolTip1.SetToolTip(_ignoreInStatisikIcon, tooltip);
        }

        /// <summary>
        /// Reloads fields, tables and doctypes from the services and rebuilds every list. It is
        /// called after save, cancel, refresh, copy, a failed create, sync, default sorting and
        /// filter changes. While a save is running it returns at once, so a reload cannot start in
        /// the middle of persisting.
        /// </summary>
        public void Initialize()
        {
            // Checked before DisableEvents, so the early return leaves the event state untouched.
            if (_isSaving)
                return;
            _eventController.DisableEvents();
            // Save is enabled on every reload.
            contentManagementControl1.SaveEnabled = true;
            try
            {
                _workingObject = WorkingObject.Instance;
                var fieldService = Kernel.Instance.Get<IFieldService>();
                var lineItemService = Kernel.Instance.Get<ILineItemService>();
                var doctypeService = Kernel.Instance.Get<IDoctypeService>();
                // Called with true before reading any doctype data. UpdateDoctypeGUI calls it the
                // same way before reading doctype fields.
                doctypeService.InitCache(true);
                _doctypeFields = new List<DoctypeField>();

                // Remembers the current position so the same slot is selected again after the
                // rebuild. It falls back to 0 when nothing was selected, and it is clamped below:
                // with position 5 and only 3 doctypes after the reload, index 2 is selected.
                var selectedIndex = 0;
                if (lstSelectedDoctypes.SelectedItem != null)
                    selectedIndex = lstSelectedDoctypes.SelectedIndex;
                // Leaves out the per-doctype fields (the kind _clonedDoctypeField holds), fields
                // excluded from this control and position-only fields. What remains is the pool
                // offered for assignment.
                _fields = (from c in fieldService.GetFields()
                    where (!c.IsDoctypeField && !c.InternalName.IgnoreInDoctypeAdminControl() && !c.InternalName.IsPositionFieldOnly())
                    select c).ToList();
                

                // Non-root users see a further reduced pool.
                if (!CurrentUserHelper.IsCurrentUserRoot)
                {
                    _fields = _fields.Where(x => !x.InternalName.IgnoreInAdminControlsForNonValrezaUser()).ToList();
                }

                var currentProfile = WorkingObject.Instance.ChosenProfile;

                var isPostDistributorVersion = currentProfile.IsPostDistributorProduct();
                // The post distributor product offers only visible fields that are valid for that
                // product.
                if (isPostDistributorVersion)
                {
                    // filter to allowed fields only for the post distributor product
                    _fields = _fields.Where(x => !x.IsInvisible)
                        .Where(x => x.IsValidForPostDistributorProduct()).ToList();
                }

                // When the profile's factual check setting reads false, the factual check fields
                // and both of its status fields are removed from the pool. The formal check block
                // below does the same for the formal check fields.
                if (currentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.FactualCheckEnabled, true) == false)
                {
                    _fields = _fields.Where(x => !InternalNameFieldMapper.IsFactualCheckField(x.InternalName)
                                                 && !InternalNameFieldMapper.IsFactualCheckDetailStatusField(x.InternalName)
                                                 && !InternalNameFieldMapper.IsFactualCheckHeaderStatusTextField(x.InternalName)).ToList();
                }

                if (currentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.FormalCheckEnabled, true) == false)
                {
                    _fields = _fields.Where(x => !InternalNameFieldMapper.IsFormalCheck(x.InternalName)
                                                 && !InternalNameFieldMapper.IsAnyFormalCheckStatusField(x.InternalName)
                                                 && !InternalNameFieldMapper.IsAnyFormalCheckTextField(x.InternalName)).ToList();
                }

                _tables = lineItemService.GetTables();

                // Sorted by display name here, but the list box also has SortOrder Ascending from
                // the designer, so the list box sorts the shown order itself.
                var doctypesTemp = doctypeService.GetDoctypes().OrderBy(x => x.DisplayName).ToList();


                // With the filter checked, only doctypes linked to the current profile's
                // DoctypeIds are listed.
                if (cbShowOnlyUsedDoctypes.Checked)
                {
                    doctypesTemp = doctypesTemp.Where(x => currentProfile.DoctypeIds.Contains(x.Id)).ToList();
                }
                lstSelectedDoctypes.Items.Clear();
                foreach (var doctype in doctypesTemp)
                {
                    // The list holds the Clone() result, and all later edits go into that object.
                    // Each doctype's fields, ordered by priority, are appended to _doctypeFields.
                    lstSelectedDoctypes.Items.Add(doctype.Clone());
                    var doctypeFields = doctypeService.GetDoctypeFields(doctype.Id).OrderBy(x => x.Priority).ToList();
                    _doctypeFields.AddRange(doctypeFields);
                }
                // Selecting an index here does not redraw the details, because events are
                // disabled; the handler call in the finally block does that.
                if (lstSelectedDoctypes.Items.Count != 0)
                {
                    lstSelectedDoctypes.SelectedIndex = Math.Min(selectedIndex, lstSelectedDoctypes.Items.Count - 1);
                    EnableControls();
                }
                else
                {
                    // With no doctypes at all, every pooled field and every table is shown as
                    // unassigned and the detail panel is hidden.
                    lstFields.Items.Clear();
                    lstTables.Items.Clear();
                    lstAddedFields.Items.Clear();
                    lstAddedTables.Items.Clear();
                    foreach (var field in _fields)
                    {
                        lstFields.Items.Add(field);
                    }
                    var tables = lineItemService.GetTables();
                    foreach (var table in tables)
                    {
                        lstTables.Items.Add(table);
                    }
                    DisableControls();
                }

                var settings = Kernel.Instance.Get<LearningSettings>();

                // The demo setting hides the table controls after the constructor may have shown
                // them.
                if (settings.IsNornetixDemo)
                {
                    lstAddedTables.Visible = false;
                    lstTables.Visible = false;
                    btnAddTable.Visible = false;
                    btnDeleteTable.Visible = false;
                    assignedTablesLabelControl.Visible = false;
                    definedTablesLabelControl.Visible = false;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and shown, and the finally block still runs.
                HandleException(ex);
            }
            finally
            {
                // Events must be enabled before the handler below is called, because the handler
                // returns immediately while they are disabled.
                _eventController.EnableEvents();
                // Called by hand because the SelectedIndex set above happened while events were
                // disabled. This one call draws the selected doctype, or disables the details when
                // the list is empty.
                lstSelectedDoctypes_SelectedIndexChanged(lstSelectedDoctypes, new EventArgs());
            }
        }

        /// <summary>
        /// Shows the detail panel and enables the name box; DisableControls is its exact inverse.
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
        /// Exact, case-sensitive name match, first against the listed doctypes (including unsaved
        /// new ones) and then against every doctype the service returns. GetNameForCopy calls it
        /// once per candidate name.
        /// </summary>
        private bool DoesDoctypeAlreadyExist(string doctypeName)
        {
            foreach (Doctype doctype in lstSelectedDoctypes.Items)
            {
                if (doctype.Name == doctypeName)
                    return true;
            }

            var doctypesInDb = Kernel.Instance.Get<IDoctypeService>().GetDoctypes();
            foreach (var doctypeInDb in doctypesInDb)
            {
                if (doctypeInDb.Name == doctypeName)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Redraws the details for the new selection and sets the toolbar state. It does nothing
        /// while events are disabled or while saving, and it is also called by hand from Initialize
        /// and Delete.
        /// </summary>
        private void lstSelectedDoctypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (_eventController.AreEventsEnabled == false) return;
                if (_isSaving)
                    return;
                if (lstSelectedDoctypes.SelectedItem != null)
                {
                    // GetSelectedDoctype already assigns _selectedDoctype; the assignment here
                    // repeats it.
                    _selectedDoctype = GetSelectedDoctype();
                    UpdateDoctypeGUI(_selectedDoctype);
                    EnableControls();
                    contentManagementControl1.CopyEnabled = true;
                    contentManagementControl1.DeleteEnabled = true;
                    // Cancel is enabled only when DataChanged finds a difference from the server.
                    // That call reads services and may create the doctype field on the server.
                    var b = DataChanged();
                    contentManagementControl1.CancelEnabled = b;
                }
                else
                {
                    _selectedDoctype = null;
                    DisableControls();
                    contentManagementControl1.CopyEnabled = false;
                    contentManagementControl1.DeleteEnabled = false;
                }
            }
            catch
                (Exception
                    ex)
            {
                HandleException(ex);
            }
        }

        private void saveCIControl1_DataChanged(object sender, SaveCIControl.DataChangedEventArgs e)
        {
            // Recomputes whether Cancel should be enabled, just like the other edit handlers.
            var b = DataChanged();
            contentManagementControl1.CancelEnabled = b;
        }

        /// <summary>
        /// Fills every detail control and all four lists from one doctype. Events stay disabled
        /// until the finally block, so setting the text boxes does not run their TextChanged
        /// handlers and write back into the doctype. Any exception thrown here reaches the caller's
        /// catch.
        /// </summary>
        private void UpdateDoctypeGUI(Doctype
            selectedDoctype)
        {
            try
            {
                _eventController.DisableEvents();
                txtName.Text = selectedDoctype.Name;
                txtExportValue.Text = selectedDoctype.ExportValue;
                // Reads _selectedDoctype rather than the parameter; both callers pass
                // _selectedDoctype, so the two are the same object.
                displayNameTranslationTextBox.DisplayNameTranslationContainer = _selectedDoctype.DisplayNameTranslationContainer;
                lstAddedFields.Items.Clear();
                lstFields.Items.Clear();
                lstAddedTables.Items.Clear();
                lstTables.Items.Clear();
                var activeFieldIds =
                    selectedDoctype.ActiveFields.Select(x => x.Id).ToList();
                var doctypeService = Kernel.Instance.Get<IDoctypeService>();
                doctypeService.InitCache(true);
                var doctypeFields = doctypeService.GetDoctypeFields(_selectedDoctype.Id)
                    .OrderBy(x => x.Priority).ToList();
                var selectedDoctypeFields = doctypeFields.Where(y => { return y.DoctypeId == selectedDoctype.Id; });
                // Orders the active field ids by the stored priority of their doctype-field rows.
                // For example, ids [7, 3, 9] with priorities 3→1, 9→2 and 7→3 become [3, 9, 7].
                // Single throws when an active field has no row or has more than one.
                var ids = activeFieldIds.OrderBy(x => selectedDoctypeFields.Single(y => y.FieldId == x).Priority)
                    .ToList();
                var fieldService = Kernel.Instance.Get<IFieldService>();
                foreach (var id in ids)
                {
                    // Each assigned field is fetched from the field service on its own, and its
                    // ignore-in-statistics state is loaded into its check box right after it is
                    // added.
                    var field = fieldService.GetField(id);
                    lstAddedFields.Items.Add(field);
                    SetStatisticCheckedForDoctype(lstAddedFields, field);
                }
                // Unassigned fields come only from the filtered pool, while assigned fields come
                // from the doctype. A filtered-out field that is still active therefore appears
                // only on the assigned side.
                var unChosenFields = _fields.Where(x => !activeFieldIds.Contains(x.Id)).ToList();
                foreach (var field in unChosenFields)
                {
                    lstFields.Items.Add(field);
                }
                // Every known table goes to exactly one side: assigned tables get their stored
                // ignore state, and the rest go to the plain list.
                var tableIds = selectedDoctype.ActiveTableIds;
                foreach (var table in _tables)
                {
                    if (tableIds.Contains(table.Id))
                    {
                        lstAddedTables.Items.Add(table);
                        SetStatisticCheckedForDoctype(lstAddedTables, table);
                    }
                    else lstTables.Items.Add(table);
                }
                // Takes the first field whose DoctypeId is this doctype and works on a clone of
                // it. When no such field exists, an empty Field with Id 0 stands in, and no QA
                // level is loaded for it.
                var doctypeField = fieldService.GetFields().FirstOrDefault(c => { return c.DoctypeId == selectedDoctype.Id; });
                if (doctypeField != null)
                {
                    _clonedDoctypeField = (Field)doctypeField.Clone();
                }
                else
                {
                    _clonedDoctypeField = new Field();
                }

                if (_clonedDoctypeField.Id > 0)
                {
                    _clonedDoctypeField.QaLevelForAdminTool = fieldService.GetQALevel(_clonedDoctypeField.Id, -1, -1);
                }

                // A missing QA level gets a new one. Whatever was loaded, Level is then set to 2.
                // DataChanged and Cancel use 3 for the same purpose.
                if (_clonedDoctypeField.QaLevelForAdminTool == null)
                {
                    _clonedDoctypeField.QaLevelForAdminTool = new QALevel() {Level = 2};
                }
                _clonedDoctypeField.QaLevelForAdminTool.Level = 2;
                // The tooltips of the two list headers show how many fields are assigned and how
                // many are offered.
                toolTip1.SetToolTip(assignedFieldsLabelControl, ids.Count + "");
                toolTip1.SetToolTip(defindeFieldsLabelControl, unChosenFields.Count + "");
                EnableButtonsForDoctypeEditing();
            }
            finally
            {
                _eventController.EnableEvents();
            }
        }

        /// <summary>
        /// Answers whether the selected doctype differs from the server, and returns true at the
        /// first difference found. During a save it always returns false, and with no selection it
        /// returns false. It is not read-only: when the server has no doctype field for the
        /// doctype, it asks the doctype service to create one.
        /// </summary>
        private bool DataChanged()
        {
            if (!_isSaving)
            {
                if (_selectedDoctype == null) return false;
                var doctypeService = Kernel.Instance.Get<IDoctypeService>();
                var serverDoctype = doctypeService.GetDoctype(_selectedDoctype.Id);

                // A doctype the server does not know, such as one not yet saved, always counts as
                // changed.
                if (serverDoctype == null)
                {
                    return true;
                }

                // CompareTo returning false means that the listed object and the server copy
                // differ in their own properties.
                if (!_selectedDoctype.CompareTo(serverDoctype))
                {
                    return true;
                }

                var fieldIds = doctypeService.GetFieldIdsForDoctype(_selectedDoctype);
                int i = 0;
                // The count is checked first so that fieldIds[i] below stays in range. The fields
                // are then compared position by position, so order matters: server [4, 8] against
                // the list [8, 4] differs at i = 0.
                if (lstAddedFields.ItemCount != fieldIds.Count)
                    return true;
                foreach (var item in lstAddedFields.Items)
                {
                    var field = (((DevExpress.XtraEditors.Controls.ListBoxItem) item).Value as Field);
                    if (fieldIds[i] != field.Id)
                        return true;
                    var doctype = lstSelectedDoctypes.SelectedItem as Doctype;
                    if (doctype != null)
                    {
                        // A listed field without a doctype-field row on the server, such as a
                        // newly added one, also counts as a change.
                        var doctypeField = doctypeService.GetDoctypeField(field.Id, doctype.Id);
                        if (doctypeField == null)
                            return true;
                    }
                    i++;
                }
                // Tables are checked in both directions: an assigned table missing on the server,
                // or an unassigned table still linked there. Their order is not compared.
                var tableIds = doctypeService.GetTableIdsForDoctype(_selectedDoctype);
                foreach (var item in lstAddedTables.Items)
                {
                    var table = (((DevExpress.XtraEditors.Controls.ListBoxItem) item).Value as LineItemTable);
                    if (!tableIds.Contains(table.Id))
                        return true;
                }
                foreach (var item in lstTables.Items)
                {
                    var table = item as LineItemTable;
                    if (tableIds.Contains(table.Id))
                        return true;
                }


                var serverField = _workingObject.MainManager.FieldService.GetDoctypeField(_selectedDoctype.Id);
                if (serverField == null)
                {
                    // Creates the missing doctype field on the server and reads it again; the
                    // exception below is thrown only when it is still missing.
                    doctypeService.CreateDoctypeFieldForDoctype(_selectedDoctype);
                    serverField = _workingObject.MainManager.FieldService.GetDoctypeField(_selectedDoctype.Id);
                }

                if (serverField == null)
                {
                    throw new InvalidDataException($"GetDoctypeField for {_selectedDoctype.Name}|Id:{_selectedDoctype.Id} failed");
                }

                serverField.QaLevelForAdminTool =
                    _workingObject.MainManager.FieldService.GetQALevel(serverField.Id, -1, -1);

                // A clone without a QA level is given Level 3 before the comparison.
                if (_clonedDoctypeField.QaLevelForAdminTool == null)
                {
                    _clonedDoctypeField.QaLevelForAdminTool = new QALevel() {Level = 3};
                }

                // Throws when == holds between the clone and the freshly loaded server field. The
                // comparisons below only mean something between two distinct objects.
                if (_clonedDoctypeField == serverField)
                {
                    throw new Exception(TranslationService.Translate(TranslationKeys.Objekt_und_Klon_ungleich_QA));
                }

                // The QA level is compared first, then the field's own data; either difference
                // counts as a change.
                if (!_clonedDoctypeField.QaLevelForAdminTool.CompareTo(serverField.QaLevelForAdminTool))
                {
                    return true;
                }
                if (!_clonedDoctypeField.CompareTo(serverField))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Writes the raw text into the listed doctype on each keystroke. Trimming and the
        /// duplicate and empty-name checks happen only in Save. While saving, the text Save sets
        /// here is ignored.
        /// </summary>
        private void txtName_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (_eventController.AreEventsEnabled == false) return;

                if (!_isSaving)
                {
                    if (_selectedDoctype != null) _selectedDoctype.Name = txtName.Text;
                    var b = DataChanged();
                    contentManagementControl1.CancelEnabled = b;
                }
            }
            catch
                (Exception
                    ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// The internal name box is hidden in the designer. It is only filled by Save, which would
        /// pass through this handler if _isSaving were not set then.
        /// </summary>
        private void txtInternalName_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (_eventController.AreEventsEnabled == false) return;
                if (!_isSaving)
                {
                    if (_selectedDoctype != null)
                    {
                        _selectedDoctype.InternalName = txtInternalName.Text;
                    }
                    var b = DataChanged();
                    contentManagementControl1.CancelEnabled = b;
                }
            }
            catch
                (Exception
                    ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Same pattern as the name box; the designer caps the text at 100 characters.
        /// </summary>
        private void txtExportValue_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (_eventController.AreEventsEnabled == false) return;

                if (!_isSaving)
                {
                    if (_selectedDoctype != null) _selectedDoctype.ExportValue = txtExportValue.Text;
                    var b = DataChanged();
                    contentManagementControl1.CancelEnabled = b;
                }
            }
            catch
                (Exception
                    ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Moves the selected assigned tables back to the unassigned list. Nothing reaches the
        /// server until Save, but the tables' stored ignore settings are not changed. The selected
        /// items are copied to a list first, because removing items changes the selection being
        /// enumerated.
        /// </summary>
        private void btnDeleteTable_Click(object sender, EventArgs e)
        {
            try
            {
                if (lstAddedTables.SelectedItems != null)
                {
                    var removeList = new List<DevExpress.XtraEditors.Controls.CheckedListBoxItem>();
                    foreach (DevExpress.XtraEditors.Controls.CheckedListBoxItem item in lstAddedTables.SelectedItems)
                    {
                        removeList.Add(item);
                    }
                    // Keeps the same position selected after removal, or the last item when the
                    // position is gone: removing from index 3 and leaving 2 items selects index 1.
                    var oldIndex = lstAddedTables.SelectedIndex;

                    foreach (var item in removeList)
                    {
                        // The assigned side wraps each table in a CheckedListBoxItem, so the table
                        // is read from its Value, while the plain list receives the table object
                        // itself.
                        var table = ((DevExpress.XtraEditors.Controls.ListBoxItem) item).Value as LineItemTable;
                        lstAddedTables.Items.Remove(item);
                        lstTables.Items.Add(table);
                    }

                    if (lstAddedTables.Items.Count != 0)
                    {
                        if (lstAddedTables.Items.Count > oldIndex)
                            lstAddedTables.SelectedIndex = oldIndex;
                        else
                            lstAddedTables.SelectedIndex = lstAddedTables.Items.Count - 1;
                    }

                    EnableButtonsForDoctypeEditing();
                    var b = DataChanged();
                    contentManagementControl1.CancelEnabled = b;
                }
                else
                {
                    // Shown when SelectedItems is null; the message is shown on the default
                    // desktop.
                    MessageBoxAdapter.Show(
                        TranslationService.Translate(TranslationKeys.Tabelle_aus_zugeordneten_Tabellen_auswählen,
                                                     "Bitte wählen Sie zuerst eine Tabelle aus den zugeordneten Tabellen aus."),
                        TranslationService.Translate(TranslationKeys.Keine_Tabelle_ausgewählt, "Keine Tabelle ausgewählt"),
                        MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1,
                        MessageBoxOptions.DefaultDesktopOnly);
                }
            }
            catch
                (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Moves the selected unassigned tables to the assigned side and loads each table's stored
        /// ignore state into its new check box. The plain list holds the tables themselves, so each
        /// selected item is cast directly.
        /// </summary>
        private void btnAddTable_Click(object sender, EventArgs e)
        {
            try
            {
                if (lstTables.SelectedItems != null)
                {
                    var addList = new List<LineItemTable>();
                    foreach (var item in lstTables.SelectedItems)
                    {
                        addList.Add(item as LineItemTable);
                    }
                    // The list position is restored the same way as when removing tables.
                    var oldIndex = lstTables.SelectedIndex;
                    foreach (var table in addList)
                    {
                        lstTables.Items.Remove(table);
                        lstAddedTables.Items.Add(table);
                        SetStatisticCheckedForDoctype(lstAddedTables, table);
                    }

                    if (lstTables.Items.Count != 0)
                    {
                        if (lstTables.Items.Count > oldIndex)
                            lstTables.SelectedIndex = oldIndex;
                        else
                            lstTables.SelectedIndex = lstTables.Items.Count - 1;
                    }

                    EnableButtonsForDoctypeEditing();
                    var b = DataChanged();
                    contentManagementControl1.CancelEnabled = b;
                }
                else
                {
                    MessageBoxAdapter.Show(
                        TranslationService.Translate(TranslationKeys.Tabelle_zuerst_auswählen_zum_hinzufügen,
                                                     "Bitte wählen Sie zuerst eine Tabelle, die Sie hinzufügen wollen, aus."),
                        TranslationService.Translate(TranslationKeys.Keine_Tabelle_ausgewählt, "Keine Tabelle ausgewählt"),
                        MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1,
                        MessageBoxOptions.DefaultDesktopOnly);
                }
            }
            catch
                (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void btnMoveFieldUp_Click(object sender, EventArgs e)
        {
            try
            {
                // Works on the selected assigned item only; without a selection, or with a Value
                // that is not a Field, the click does nothing.
                var checkedListBoxItem =
                    lstAddedFields.SelectedItem as
                        DevExpress.XtraEditors.Controls.CheckedListBoxItem;
                if (checkedListBoxItem == null)
                {
                    return;
                }
                var selectedField = checkedListBoxItem.Value as
                                    Field;
                if (selectedField == null)
                {
                    return;
                }

                MoveUp(selectedField);
            }
            catch
                (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void btnMoveFieldDown_Click(object sender, EventArgs e)
        {
            try
            {
                var checkedListBoxItem =
                    lstAddedFields.SelectedItem as
                        DevExpress.XtraEditors.Controls.CheckedListBoxItem;
                if (checkedListBoxItem == null)
                {
                    return;
                }

                var selectedField = checkedListBoxItem.Value as
                                    Field;
                if (selectedField == null)
                {
                    return;
                }

                MoveDown(selectedField);
            }
            catch
                (Exception ex)
            {
                HandleException(ex);
            }
        }

        public void MoveUp(Field fieldToMove)
        {
            // Holding exactly Ctrl turns Up into Top; with any other modifier added, the
            // comparison fails and the field moves one step.
            var sendToTopBtnPressed = Control.ModifierKeys == Keys.Control ||
                                      Control.ModifierKeys == Keys.ControlKey;
            if (sendToTopBtnPressed)
            {
                MoveItem(PriorizationType.Top, fieldToMove);
            }
            else
            {
                MoveItem(PriorizationType.Up, fieldToMove);
            }
        }

        public void MoveDown(Field fieldToMove)
        {
            // Holding exactly Ctrl turns Down into Bottom, as in MoveUp.
            var sendToBottomBtnPressed = Control.ModifierKeys == Keys.Control ||
                                         Control.ModifierKeys == Keys.ControlKey;
            if (sendToBottomBtnPressed)
            {
                MoveItem(PriorizationType.Bottom, fieldToMove);
            }
            else
            {
                MoveItem(PriorizationType.Down, fieldToMove);
            }
        }

        /// <summary>
        /// Moves the currently selected assigned field to its new position, renumbers the selected
        /// doctype's rows in _doctypeFields to match, and refreshes the Cancel state. Unknown
        /// throws ArgumentNullException; any other value outside the four cases throws
        /// NotSupportedException.
        /// </summary>
        public void MoveItem(PriorizationType direction, Field fieldToMove)
        {
            if (direction == PriorizationType.Unknown)
            {
                throw new ArgumentNullException("direction", "PriorizationType.Unknown");
            }
            // Nothing selected means nothing to move, and layout is not suspended yet at this
            // point.
            if (lstAddedFields.SelectedItem == null || lstAddedFields.SelectedIndex < 0)
            {
                return;
            }
            base.SuspendLayout();
            lstAddedFields.SuspendLayout();

            int newIndex;

            // Down and Up shift the index by one; Bottom and Top jump to the ends.
            switch (direction)
            {
                case PriorizationType.Down:
                    newIndex = lstAddedFields.SelectedIndex + 1;
                    break;
                case PriorizationType.Up:
                    newIndex = lstAddedFields.SelectedIndex - 1;
                    break;
                case PriorizationType.Bottom:
                    newIndex = lstAddedFields.Items.Count - 1;
                    break;
                case PriorizationType.Top:
                    newIndex = 0;
                    break;
                default:
                    throw new NotSupportedException("Direction: " + direction);
            }

            // A step past either end is a no-op: with 5 items, Down from index 4 gives 5, which is
            // out of range. Both layouts are resumed before returning, to balance the suspends
            // above.
            if (newIndex < 0 || newIndex >= lstAddedFields.Items.Count)
            {
                lstAddedFields.ResumeLayout();
                base.ResumeLayout(true);
                return;
            }

            object selected = lstAddedFields.SelectedItem;
            // The item is removed and inserted again at the new index. Both lists are deselected
            // first, so that only the moved item ends up selected.
            lstAddedFields.Items.Remove(selected);
            lstAddedFields.Items.Insert(newIndex, selected);
            lstAddedFields.SelectedIndex = -1;
            lstFields.SelectedIndex = -1;
            lstAddedFields.SetSelected(newIndex, true);

            // Priorities are renumbered from 1 in list order, and only fields that have a row take
            // a number. For the list A, B, C where B has no row, A gets 1 and C gets 2.
            var selectedDoctypeFields = _doctypeFields.Where(x => { return x.DoctypeId == _selectedDoctype.Id; })
                .ToList();
            int index = 1;
            foreach (var item in lstAddedFields.Items)
            {
                var field = ((DevExpress.XtraEditors.Controls.ListBoxItem) item).Value as Field;
                var doctypeField = selectedDoctypeFields.FirstOrDefault(x => { return x.FieldId == field.Id; });

                if (doctypeField != null)
                {
                    doctypeField.Priority = index;
                    index++;
                }
                else
                {
                    // A field with no row only breaks into an attached debugger once; in normal
                    // runs it is skipped.
                    DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Feld nicht in den DoctypeFields?!");
                }
            }
            lstAddedFields.ResumeLayout();
            base.ResumeLayout(true);

            // A new order against the server's order is a change, so this usually enables Cancel.
            var b = DataChanged();
            contentManagementControl1.CancelEnabled = b;
        }

        private void lstAddedFields_SelectedIndexChanged(object sender,
                                                         EventArgs e)
        {
            try
            {
                // Events stay disabled for the rest of the handler and are enabled again in the
                // finally block.
                _eventController.DisableEvents();
                if (_eventController.AreEventsEnabled == false) return;

                var selectedField = lstAddedFields.SelectedItem as Field;
                if (selectedField != null)
                {
                    var b = DataChanged();
                    contentManagementControl1.CancelEnabled = b;
                }
            }
            catch
                (Exception
                    ex)
            {
                HandleException(ex);
            }
            finally
            {
                _eventController.EnableEvents();
            }
        }

        /// <summary>
        /// Every handled exception is logged. A MessageBoxException shows itself; anything else
        /// goes to the exception handler registered in the kernel.
        /// </summary>
        private void HandleException(Exception ex)
        {
            _log.Error(ex);
            if (ex is MessageBoxException)
            {
                MessageBoxException m = ex as MessageBoxException;
                m.Show();
            }
            else
            {
                IExceptionHandler handler = Kernel.Instance.Get<IExceptionHandler>();
                handler.HandleException(ex);
            }
        }

        /// <summary>
        /// Each move button is enabled only when the list it takes items from is not empty.
        /// </summary>
        private void EnableButtonsForDoctypeEditing()
        {
            btnDeleteField.Enabled = lstAddedFields.Items.Count != 0;
            btnAddField.Enabled = lstFields.Items.Count != 0;
            btnAddTable.Enabled = lstTables.Items.Count != 0;
            btnDeleteTable.Enabled = lstAddedTables.ItemCount != 0;
        }

        /// <summary>
        /// Moves the selected assigned fields back to the pool and drops their rows from
        /// _doctypeFields. SingleOrDefault throws if a field has two rows for this doctype; when it
        /// has none, Remove(null) just returns false.
        /// </summary>
        private void btnDeleteField_Click(object sender, EventArgs e)
        {
            try
            {
                if (lstAddedFields.SelectedItem != null)
                {
                    var removedFields = new List<DevExpress.XtraEditors.Controls.CheckedListBoxItem>();
                    foreach (DevExpress.XtraEditors.Controls.CheckedListBoxItem item in lstAddedFields.SelectedItems)
                    {
                        removedFields.Add(item);
                    }
                    // The selected position is restored as for tables: removing at index 4 and
                    // leaving 3 items selects index 2.
                    var selectedIndex = lstAddedFields.SelectedIndex;
                    foreach (var item in removedFields)
                    {
                        var selectedField = ((DevExpress.XtraEditors.Controls.ListBoxItem)item).Value as Field;
                        lstAddedFields.Items.Remove(item);
                        lstFields.Items.Add(selectedField);
                        var selectedDoctypeFields = _doctypeFields.SingleOrDefault(x =>
                        { return x.DoctypeId == _selectedDoctype.Id && x.FieldId == selectedField.Id; });
                        _doctypeFields.Remove(selectedDoctypeFields);
                    }

                    if (lstAddedFields.Items.Count > 0)
                    {
                        if (lstAddedFields.Items.Count > selectedIndex)
                            lstAddedFields.SelectedIndex = selectedIndex;
                        else
                            lstAddedFields.SelectedIndex = lstAddedFields.Items.Count - 1;
                    }

                    EnableButtonsForDoctypeEditing();
                    var b = DataChanged();
                    contentManagementControl1.CancelEnabled = b;
                }
                else
                {
                    MessageBoxAdapter.Show(
                        TranslationService.Translate(TranslationKeys.Feld_zuerst_aus_zugeordneten_auswählen,
                                                     "Bitte wählen Sie zuerst ein Feld aus den zugeordneten Feldern aus."),
                        TranslationService.Translate(TranslationKeys.Kein_Feld_ausgewaehlt, "Kein Feld ausgewählt"), MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                }
            }
            catch
                (Exception
                    ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Appends the selected pool fields to the end of the assigned list, loads each one's
        /// ignore state, and records a row in _doctypeFields. Nothing reaches the server until
        /// Save.
        /// </summary>
        private void btnAddField_Click(object sender, EventArgs e)
        {
            try
            {
                if (lstFields.SelectedItems != null)
                {
                    var selectedFields = new List<Field>();
                    foreach (Field field in lstFields.SelectedItems)
                    {
                        selectedFields.Add(field);
                    }
                    var oldIndex = lstFields.SelectedIndex;
                    foreach (var field in selectedFields)
                    {
                        lstFields.Items.Remove(field);
                        lstAddedFields.Items.Add(field);
                        SetStatisticCheckedForDoctype(lstAddedFields, field);

                        // Priority is the assigned count after adding, which is the field's
                        // 1-based position at the end: with 3 assigned fields, adding two gives
                        // priorities 4 and 5.
                        var doctypeField = new DoctypeField
                        {
                            DoctypeId = _selectedDoctype.Id,
                            FieldId = field.Id,
                            Priority = lstAddedFields.ItemCount
                        };

                        _doctypeFields.Add(doctypeField);
                    }

                    // The pool keeps the old position selected, or its last item.
                    if (lstFields.Items.Count > 0)
                    {
                        if (lstFields.Items.Count > oldIndex)
                            lstFields.SelectedIndex = oldIndex;
                        else
                            lstFields.SelectedIndex = lstFields.Items.Count - 1;
                    }

                    EnableButtonsForDoctypeEditing();
                    var b = DataChanged();
                    contentManagementControl1.CancelEnabled = b;
                }
                else
                {
                    MessageBoxAdapter.Show(
                        TranslationService.Translate(TranslationKeys.Feld_zuerst_zum_hinzufügen_auswählen, "Bitte wählen Sie zuerst ein Feld, dass Sie hinzufügen wollen, aus."),
                        TranslationService.Translate(TranslationKeys.Kein_Feld_ausgewaehlt, "Kein Feld ausgewählt"), MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                }
            }
            catch
                (Exception
                    ex)
            {
                HandleException(ex);
            }
        }

        private void contentManagementControl1_MenuButtonClicked(object sender,
                                                                 ContentManagementControl.MenuButtonClickedEventArgs e)
        {
            try
            {
                // Save and Cancel are each followed by a full Initialize, so the view always shows
                // server state afterwards; refresh only reloads. Any other action throws, and the
                // catch below shows the error.
                switch (e.clickedButton)
                {
                    case ContentManagementControl.Action.createNew:
                        Create();
                        break;
                    case ContentManagementControl.Action.copy:
                        Copy();
                        break;
                    case ContentManagementControl.Action.save:
                        Save();
                        Initialize();
                        break;
                    case ContentManagementControl.Action.cancel:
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
                        throw new NotImplementedException(TranslationService.Translate(TranslationKeys.Button_nicht_implementiert, "Dieser Button wurde noch nicht implementiert"));
                }
            }
            catch
                (Exception
                    ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// The control is disabled while the creation dialog is open. On OK, the chosen standard
        /// doctypes and the names already listed go to the service, and the returned doctypes are
        /// listed as clones and the last list index is selected. On failure, the error is shown and
        /// Initialize rebuilds the list.
        /// </summary>
        private void Create()
        {
            this.Enabled = false;
            try
            {
                frmDoctypeCreation creator = new frmDoctypeCreation();
                if (creator.ShowDialog() == DialogResult.OK)
                {
                    List<StandardDoctype> standardDoctypes = creator.StandardDoctypes;
                    List<string> existingDoctypeNames = new List<string>();
                    foreach (Doctype doctype in lstSelectedDoctypes.Items)
                    {
                        existingDoctypeNames.Add(doctype.Name);
                    }
                    var doctypeService = Kernel.Instance.Get<IDoctypeService>();
                    var createdDoctypes = doctypeService.CreateNewDoctypes(standardDoctypes, existingDoctypeNames);
                    foreach (var createdDoctype in createdDoctypes)
                    {
                        lstSelectedDoctypes.Items.Add(createdDoctype.Clone());
                    }
                    lstSelectedDoctypes.SelectedIndex = lstSelectedDoctypes.Items.Count - 1;
                }
            }
            catch
                (Exception
                    ex)
            {
                MessageBoxAdapter.Show(
                    TranslationService.Translate(TranslationKeys.Erstellen_ist_fehlgeschlagen) + " " +
                    TranslationService.Translate(TranslationKeys.Folgender_Fehler_ist_aufgetreten) + Environment.NewLine + ex.Message,
                    TranslationService.Translate(TranslationKeys.Fehler_beim_Erstellen), MessageBoxButtons.OK, MessageBoxIcon.Stop,
                    MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                Initialize();
            }
            finally
            {
                this.Enabled = true;
            }
        }

        /// <summary>
        /// Copies the selected doctype under a free name through DoctypeCopyHelper, which also
        /// saves the copy, then reloads. The MessageBoxException thrown when nothing is selected is
        /// caught by the general catch here, so its text appears in the copy-failure message.
        /// </summary>
        private void Copy()
        {
            try
            {
                if (_selectedDoctype == null)
                {
                    throw new MessageBoxException(
                        TranslationService.Translate(TranslationKeys.Kein_Dokumenttyp_ausgewählt, "Kein Dokumenttyp ausgewählt."),
                        TranslationService.Translate(TranslationKeys.Fehler, "Fehler"),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk);
                }
                this.Enabled = false;
                var doctypeService = Kernel.Instance.Get<IDoctypeService>();

                var newDoctypeName = GetNameForCopy();

                var doctypeCopyHelper = new DoctypeCopyHelper(doctypeService);
                var createdDoctype = doctypeCopyHelper.CreateAndSaveCopyOf(_selectedDoctype, newDoctypeName);
                lstSelectedDoctypes.Items.Add(createdDoctype);
                // The new item's index is taken before Initialize rebuilds the list, and is then
                // selected again.
                var lastIndex = lstSelectedDoctypes.Items.IndexOf(createdDoctype);
                Initialize();
                lstSelectedDoctypes.SelectedIndex = lastIndex;
            }
            catch
                (Exception ex)
            {
                MessageBoxAdapter.Show(
                    TranslationService.Translate(TranslationKeys.Kopieren_ist_fehlgeschlagen, "Kopieren ist fehlgeschlagen. Folgender Fehler ist aufgetreten:") + "\n" + ex.Message, TranslationService.Translate(TranslationKeys.Fehler_beim_Kopieren, "Fehler beim Kopieren"), MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
            finally
            {
                this.Enabled = true;
            }
        }

        /// <summary>
        /// Strips any existing copy suffix, then counts up until a name is free. With a translated
        /// suffix " Copy" and an existing "Invoice Copy", copying "Invoice" gives "Invoice Copy
        /// (2)"; copying "Invoice Copy (2)" strips back to "Invoice" and searches again. The cut is
        /// made at the first occurrence of the suffix.
        /// </summary>
        private string GetNameForCopy()
        {
            string copyString = " " + TranslationService.Translate(TranslationKeys.Kopie);
            string baseName = _selectedDoctype.Name.Contains(copyString) ? _selectedDoctype.Name.Substring(0, _selectedDoctype.Name.IndexOf(copyString)) : _selectedDoctype.Name;
            int copyCount = 1;
            string newName = baseName + copyString;
            while (DoesDoctypeAlreadyExist(newName))
            {
                copyCount++;
                newName = baseName + copyString + " (" + copyCount.ToString() + ")";
            }
            return newName;
        }

        /// <summary>
        /// Persists the selected doctype: the statistic question comes first and is asked even when
        /// nothing is selected, then the name is checked, then the doctype, its field rows, its
        /// tables, its doctype field and its QA level are written. The control stays disabled
        /// throughout. The menu handler calls Initialize afterwards.
        /// </summary>
        private void Save()
        {
            this.Enabled = false;

            CheckToIgnoreDoctypeInStatistic();

            if (_selectedDoctype != null)
            {
                // The translation box's container is taken over before the checks, so it is kept
                // even when validation fails.
                _selectedDoctype.DisplayNameTranslationContainer = displayNameTranslationTextBox.DisplayNameTranslationContainer;
                try
                {
                    // Collects all listed names, then removes one occurrence of the selected name
                    // so that the doctype does not clash with itself. Listing "A" and a selected
                    // "A " gives ["A", "A "], removal leaves ["A"], and the trimmed "A" is found
                    // as a duplicate.
                    List<string> otherDocypeNames = new List<string>();
                    foreach (var item in lstSelectedDoctypes.Items)
                    {
                        var doctypeList = item as Doctype;
                        otherDocypeNames.Add(doctypeList.Name);
                    }
                    otherDocypeNames.Remove(_selectedDoctype.Name);
                    if (otherDocypeNames.Contains(_selectedDoctype.Name.Trim()) || string.IsNullOrEmpty(_selectedDoctype.Name))
                    {
                        if (otherDocypeNames.Contains(_selectedDoctype.Name.Trim()))
                        {
                            var message = TranslationService.Translate(TranslationKeys.Dokumenttyp_existiert_bereits_msg) + Environment.NewLine + TranslationService.Translate(TranslationKeys.Dokumenttyp_existiert_bereits_msg);
                            var header = TranslationService.Translate(TranslationKeys.Dokumenttyp_existiert_bereits_header);
                            throw new MessageBoxException(message, header, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        if (string.IsNullOrEmpty(_selectedDoctype.Name))
                        {
                            var message = TranslationService.Translate(TranslationKeys.Namen_für_Dokumenttyp_eingeben);
                            var header = TranslationService.Translate(TranslationKeys.Fehlende_Eingabe);
                            throw new MessageBoxException(message, header, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                    }
                    else
                    {
                        var doctypeService = Kernel.Instance.Get<IDoctypeService>();
                        var fieldService = Kernel.Instance.Get<IFieldService>();
                        var completionFieldBehaviorService = Kernel.Instance.Get<ICompletionFieldBehaviorService>();
                        // Set before the text boxes are reassigned below, so their TextChanged
                        // handlers do not write back or call DataChanged during the save.
                        _isSaving = true;
                        if (string.IsNullOrEmpty(_selectedDoctype.Description))
                        {
                            _selectedDoctype.Description = TranslationService.Translate(TranslationKeys.Dokumenttyp_keine__weitere_Beschreibung, "Dokumenttyp, keine weitere Beschreibung");
                        }

                        Doctype doctype = null;
                        // An Id of 0 or less, or an Id the server does not know, leads to an
                        // insert of a clone, and the new Id is copied back into the edited object.
                        // Otherwise the loaded doctype is updated.
                        if (_selectedDoctype.Id > 0)
                        {
                            doctype = doctypeService.GetDoctype(_selectedDoctype.Id);
                        }

                        var doctypeId = 0;
                        _selectedDoctype.Name = _selectedDoctype.Name.Trim();
                        txtName.Text = _selectedDoctype.Name;
                        txtInternalName.Text = _selectedDoctype.InternalName;
                        txtExportValue.Text = _selectedDoctype.ExportValue;
                        if (doctype == null)
                        {
                            var newDoctype = (Doctype) _selectedDoctype.Clone();
                            doctypeService.Insert(newDoctype);
                            doctypeId = newDoctype.Id;
                            _selectedDoctype.Id = doctypeId;
                        }
                        else
                        {
                            // Copies the edits onto the loaded server doctype, updates it, and
                            // copies the result back into the listed object.
                            _selectedDoctype.WriteDataToNoFields(doctype);
                            doctypeService.Update(doctype);
                            doctype.WriteDataToNoFields(_selectedDoctype);
                            doctypeId = doctype.Id;
                        }

                        // The existing rows are read before anything changes; the loops below
                        // compare the list against this snapshot.
                        var doctypeFields = doctypeService.GetDoctypeFields(_selectedDoctype.Id);
                        // The active field collections are cleared here and not refilled in this
                        // method; only ActiveTableIds is rebuilt below.
                        _selectedDoctype.ActiveFieldIds.Clear();
                        _selectedDoctype.ActiveFields.Clear();
                        _selectedDoctype.ActiveTableIds.Clear();
                        List<Field> fields =
                            (from DevExpress.XtraEditors.Controls.CheckedListBoxItem c in lstAddedFields.Items
                             select c.Value as Field).ToList();

                        // Rows for fields that are no longer assigned are deleted.
                        foreach (var oldDoctypeField in doctypeFields)
                        {
                            if (fields.All(x => x.Id != oldDoctypeField.FieldId))
                            {
                                doctypeService.DeleteDoctypeField(oldDoctypeField);
                            }
                        }

                        // Priorities here start at 0 in list order: new fields are added with the
                        // next number and existing rows are updated to it. For [X new, Y
                        // existing], X gets 0 and Y gets 1.
                        int index = 0;
                        int index2 = 0;
                        foreach (var currentField in fields)
                        {
                            if (!doctypeFields.Any(x => x.FieldId == currentField.Id))
                            {
                                doctypeService.AddFieldToDoctype(currentField.Id, _selectedDoctype.Id, index++);
                            }
                            else
                            {
                                var dypetypeField = doctypeFields.FirstOrDefault(x =>
                                {
                                    return x.FieldId == currentField.Id && x.DoctypeId == _selectedDoctype.Id;
                                });
                                if (dypetypeField != null)
                                {
                                    dypetypeField.Priority = index++;
                                    doctypeService.UpdateDoctypeField(dypetypeField);
                                }
                            }
                        }
                        // Tables are synced against the server's current links: unassigned ones
                        // are unlinked, assigned ones are linked when missing, and every assigned
                        // id goes back into ActiveTableIds.
                        var tableIds = doctypeService.GetTableIdsForDoctype(_selectedDoctype);
                        foreach (var item in lstTables.Items)
                        {
                            var table = item as LineItemTable;
                            if (tableIds.Contains(table.Id))
                                doctypeService.RemoveTableFromDoctype(table.Id, _selectedDoctype.Id);
                        }
                        foreach (var item in lstAddedTables.Items)
                        {
                            var table = (((DevExpress.XtraEditors.Controls.ListBoxItem) item).Value as LineItemTable);
                            if (!tableIds.Contains(table.Id))
                                doctypeService.AddTableToDoctype(table.Id, _selectedDoctype.Id);
                            _selectedDoctype.ActiveTableIds.Add(table.Id);
                        }
                        //Doctypefield holen
                        var serverField = fieldService.GetDoctypeField(_selectedDoctype.Id);

                        // The doctype field takes the doctype's name and display name and is
                        // written only when it differs from the server copy; the QA level below
                        // follows the same rule.
                        _clonedDoctypeField.Name = _selectedDoctype.Name;
                        _clonedDoctypeField.DisplayNameTranslationContainer = _selectedDoctype.DisplayNameTranslationContainer;
                        if (!_clonedDoctypeField.CompareTo(serverField))
                        {
                            _clonedDoctypeField.WriteDataTo(serverField);
                            fieldService.Update(serverField);
                        }

                        var qaLevel = fieldService.GetQALevel(_clonedDoctypeField.Id, -1, -1);
                        if (!_clonedDoctypeField.QaLevelForAdminTool.CompareTo(qaLevel))
                        {
                            fieldService.SetQALevel(_clonedDoctypeField.Id, _clonedDoctypeField.QaLevelForAdminTool);
                        }

                        //cache zurue setzen
                        completionFieldBehaviorService.InitCache(true);

                        // _isSaving is still true here, so DataChanged returns false and Cancel
                        // ends up disabled after a successful save.
                        var b = DataChanged();
                        contentManagementControl1.CancelEnabled = b;
                        LookupControlCache.Reset();
                    }
                }

                catch (MessageBoxException ex)
                {
                    // Validation errors arrive as MessageBoxException and show their own text; all
                    // other errors get the generic save-failure message.
                    ex.Show();
                }
                catch
                (Exception ex)
                {
                    MessageBoxAdapter.Show(
                        TranslationService.Translate(TranslationKeys.Speichern_ist_fehlgeschlagen, "Speichern ist fehlgeschlagen. Folgender Fehler ist aufgetreten:") + "\n" + ex.Message, TranslationService.Translate(TranslationKeys.Fehler_beim_Speichern, "Fehler beim Speichern"),
                        MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                }
                finally
                {
                    // Both reset here whether the save succeeded or not.
                    this.Enabled = true;
                    _isSaving = false;
                }
            }
            // Also re-enables the control when no doctype was selected and the try block never
            // ran.
            this.Enabled = true;
        }

        /// <summary>
        /// Acts only when the three-state box is not Indeterminate, which is its designer default.
        /// Checked means ignored and Unchecked means not ignored, and each needs a Yes in a
        /// confirmation first. The service call takes only the flag, not a doctype id. Nothing here
        /// resets the box, so later saves ask again.
        /// </summary>
        private void CheckToIgnoreDoctypeInStatistic()
        {
            if (ignoreInStatisticCheckBox.CheckState != CheckState.Indeterminate)
            {
                try
                {
                    var isIgnored = ignoreInStatisticCheckBox.CheckState == CheckState.Checked;
                    string message;
                    if (isIgnored)
                    {
                        message = TranslationService.Translate(TranslationKeys.Trainingshinweis_deaktivieren);
                    }
                    else
                    {
                        message = TranslationService.Translate(TranslationKeys.Trainingshinweis_Mindestquote_anzeigen);
                    }
                    var caption = TranslationService.Translate(TranslationKeys.Frage);
                    if (MessageBoxAdapter.Show(message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly) == DialogResult.Yes)
                    {
                        _log.Info($"SetIgnoredDoctypeForStatistic to {isIgnored} by {ignoreInStatisticCheckBox.CheckState}");
                        var statisticService = Kernel.Instance.Get<IStatisticService>();
                        statisticService.SetIgnoredDoctypeForStatistic(isIgnored);
                    }
                    else
                    {
                        // On No, only an information box is shown; nothing is written.
                        caption = TranslationService.Translate(TranslationKeys.Hinweis);
                        message = TranslationService.Translate(TranslationKeys.Absendereinstellungen_unverändert);
                        MessageBoxAdapter.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    }
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                }
            }
        }

        /// <summary>
        /// Discards the unsaved edits of the selected doctype. A doctype never saved (Id 0 or less)
        /// is removed from the list. A saved one is overwritten with server data, its doctype field
        /// is cloned again with Level 3, and it is redrawn. The second try block below runs in both
        /// cases and aligns the clone with the server again.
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
                        lstSelectedDoctypes.Items.Remove(_selectedDoctype);

                        // After removing an unsaved doctype, the first item is selected, or only
                        // create stays enabled when the list is empty.
                        if (lstSelectedDoctypes.Items.Count > 0)
                            lstSelectedDoctypes.SelectedIndex = 0;
                        else
                            contentManagementControl1.AllButNewEnabled = false;
                    }
                    else
                    {
                        //Dokumenttyp holen
                        var serverDoctype = _workingObject.MainManager.DoctypeService.GetDoctype(_selectedDoctype.Id);
                        // WriteDataTo copies the server values into the listed object, which
                        // undoes the in-place text edits.
                        serverDoctype.WriteDataTo(_selectedDoctype);
                        //Doctypefield holen
                        var serverField = _workingObject.MainManager.FieldService.GetDoctypeField(_selectedDoctype.Id);
                        _clonedDoctypeField = (Field) serverField.Clone();
                        _clonedDoctypeField.QaLevelForAdminTool = _workingObject.MainManager.FieldService.GetQALevel(_clonedDoctypeField.Id, -1, -1);
                        if (_clonedDoctypeField.QaLevelForAdminTool == null)
                        {
                            _clonedDoctypeField.QaLevelForAdminTool = new QALevel() { Level = 3 };
                        }
                        _clonedDoctypeField.QaLevelForAdminTool.Level = 3;
                        UpdateDoctypeGUI(_selectedDoctype);
                    }
                }
                catch
                (Exception ex)
                {
                    MessageBoxAdapter.Show(
                        TranslationService.Translate(TranslationKeys.Rückgängigmachen_ist_fehlgeschlagen, "Rückgängigmachen ist fehlgeschlagen. Folgender Fehler ist aufgetreten:") + "\n" + ex.Message,
                        TranslationService.Translate(TranslationKeys.Fehler_beim_Rückgängigmachen, "Fehler beim Rückgängigmachen"), MessageBoxButtons.OK, MessageBoxIcon.Stop,
                        MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    this.Enabled = true;
                }
            }
            try
            {
                //Doctypefield holen
                var serverField = _workingObject.MainManager.FieldService.GetDoctypeField(_selectedDoctype.Id);
                // Copies server data into the clone only when they differ, and does the same for
                // the QA level.
                if (!_clonedDoctypeField.CompareTo(serverField))
                {
                    serverField.WriteDataTo(_clonedDoctypeField);
                }
                var qaLevel = _workingObject.MainManager.FieldService.GetQALevel(serverField.Id, -1, -1);
                if (!_clonedDoctypeField.QaLevelForAdminTool.CompareTo(qaLevel))
                {
                    qaLevel.WriteDataTo(_clonedDoctypeField.QaLevelForAdminTool);
                }
                var hasChanged = DataChanged();
            }
            catch
                (Exception ex)
            {
                MessageBoxAdapter.Show(
                    TranslationService.Translate(TranslationKeys.Rückgängigmachen_ist_fehlgeschlagen, "Rückgängigmachen ist fehlgeschlagen. Folgender Fehler ist aufgetreten:") + "\n" + ex.Message,
                    TranslationService.Translate(TranslationKeys.Fehler_beim_Rückgängigmachen, "Fehler beim Rückgängig machen"), MessageBoxButtons.OK, MessageBoxIcon.Stop,
                    MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                this.Enabled = true;
            }
            this.Enabled = true;
        }

        /// <summary>
        /// Deletes the selected doctype after a confirmation. A saved doctype that is still linked
        /// to active profiles needs a second Yes; it is then removed from those profiles and the
        /// chosen profile is reloaded. An unsaved doctype is only removed from the list. The lookup
        /// cache is reset after any Yes to the first question.
        /// </summary>
        private void Delete()
        {
            this.Enabled = false;
            _selectedDoctype = lstSelectedDoctypes.SelectedItem as Doctype;
            if (_selectedDoctype != null)
            {
                try
                {
                    var dr = MessageBoxAdapter.Show(string.Format(TranslationService.Translate(TranslationKeys.Dokumenttyp_löschen_frage, "Sind Sie sicher, dass Sie den Dokumenttyp {0} löschen möchten?"), _selectedDoctype.Name),
                                                    TranslationService.Translate(TranslationKeys.Dokumenttyp_löschen_header, "Dokumenttyp löschen?"),
                                                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2, MessageBoxOptions.DefaultDesktopOnly);
                    if (dr == DialogResult.Yes)
                    {
                        // Set for the whole deletion so that the selection changes below do not
                        // redraw details half way; the finally block clears it and then redraws
                        // once.
                        _isSaving = true;
                        bool ok = true;
                        if (_selectedDoctype.Id > 0)
                        {
                            var profileService = Kernel.Instance.Get<IProfileService>();
                            var doctypeService = Kernel.Instance.Get<IDoctypeService>();
                            var serverDoctype = doctypeService.GetDoctype(_selectedDoctype.Id);
                            //Datentyp aus allen Profilen entfernen, direkt bei den Profilen löschen

                            var allActiveProfiles = profileService.GetAllActiveProfiles();
                            var allowedProfiles = new List<Profile>();
                            string message = "";
                            // Lists each active profile that links the doctype by name, one per
                            // line, for the second question.
                            foreach (var profile in allActiveProfiles)
                            {
                                if (profile.DoctypeIds.Contains(serverDoctype.Id))
                                {
                                    allowedProfiles.Add(profile);
                                    message += profile.Name + "\n";
                                }
                            }
                            if (allowedProfiles.Count > 0)
                            {
                                ok = MessageBoxAdapter.Show(
                                    TranslationService.Translate(TranslationKeys.Dokumenttyp_auf_Projekt_verlinkt, "Der Dokumenttyp ist noch auf folgenden Projekten verlinkt:") + "\n" + message + "\n" +
                                    TranslationService.Translate(TranslationKeys.Dokumettyp_löschen_und_vom_Projekt_entferen, "Soll der Löschvorgang fortgeführt und der Dokumenttyp von diesen Projekten entfernt werden?"),
                                    TranslationService.Translate(TranslationKeys.Dokumenttyp_wird_noch_verwendet, "Dokumenttyp wird noch verwendet"),
                                    MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Question, MessageBoxDefaultButton.Button2,
                                    MessageBoxOptions.DefaultDesktopOnly) == DialogResult.Yes;
                            }
                            if (ok)
                            {
                                if (allowedProfiles.Any())
                                {
                                    foreach (Profile profile in allowedProfiles)
                                    {
                                        profile.DoctypeIds.Remove(serverDoctype.Id);
                                        profileService.Update(profile);
                                    }
                                    // The chosen profile is reloaded from the service so that it
                                    // no longer carries the removed doctype id.
                                    WorkingObject.Instance.ChosenProfile = profileService.GetById(WorkingObject.Instance.ChosenProfile.Id);
                                }

                                doctypeService.DeleteDoctype(serverDoctype);
                            }
                        }

                        if (ok)
                        {
                            // Keeps the same position selected, or the last item: deleting index 2
                            // of 3 selects index 1.
                            var index = lstSelectedDoctypes.SelectedIndex;
                            lstSelectedDoctypes.Items.Remove(_selectedDoctype);
                            if (lstSelectedDoctypes.Items.Count > index)
                                lstSelectedDoctypes.SelectedIndex = index;
                            else
                                lstSelectedDoctypes.SelectedIndex = lstSelectedDoctypes.Items.Count - 1;
                        }
                        LookupControlCache.Reset();
                    }
                }
                catch
                    (Exception ex)
                {
                    MessageBoxAdapter.Show(
                        TranslationService.Translate(TranslationKeys.Löschen_fehlgeschlagen, "Löschen ist fehlgeschlagen. Folgender Fehler ist aufgetreten:") + "\n" + ex.Message, TranslationService.Translate(TranslationKeys.Fehler_beim_Löschen, "Fehler beim Löschen"),
                        MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    this.Enabled = true;
                }
                finally
                {
                    _isSaving = false;
                    // Called by hand with null EventArgs after _isSaving is cleared, so that the
                    // details match the new selection.
                    lstSelectedDoctypes_SelectedIndexChanged(lstSelectedDoctypes, null);
                }
            }
            this.Enabled = true;
        }

        private void DoctypeEditingControl_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Passes the key to the content management control.
            contentManagementControl1.HandleKey(e);
        }

        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            // The base call raises PreviewKeyDown, and the key is then passed to the content
            // management control from here as well.
            contentManagementControl1.HandleKey(e);
        }

        /// <summary>
        /// After a confirmation (text not run through TranslationService), saves the selected
        /// doctype, re-sorts the fields of every doctype with DoctypeFieldSorter, and reloads.
        /// </summary>
        private void defaultOrderButton_Click(object sender, EventArgs e)
        {
            try
            {
                var msg = "Achtung dies speichert alle Änderungen und sortiert die Felder auf allen Dokumenttypen nach der Standard Reihenfolge";
                var dr = MessageBoxAdapter.Show(msg, "?", MessageBoxButtons.OKCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                if (dr == DialogResult.OK)
                {
                    Save();
                    var sorter = new DoctypeFieldSorter();

                    sorter.SortFieldsByDefaultOrder();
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
        /// Offers to save unsaved changes first, then opens the sync dialog and reloads unless it
        /// was cancelled. The dialog opens even when the user declines to save.
        /// </summary>
        private void syncDoctypes_Click(object sender, EventArgs e)
        {
            try
            {
                bool hasChanges = DataChanged();
                if (hasChanges)
                {
                    string message = "Es sind ungespeicherte Änderungen vorhanden. Wollen Sie zuerst speichern?";
                    if (MessageBoxAdapter.Show(message, "?", MessageBoxButtons.YesNo, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly) == DialogResult.Yes)
                    {
                        Save();
                    }
                }
                var frm = new frmSyncDoctypes();

                var res = frm.ShowDialog();

                if (res != DialogResult.Cancel)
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
        /// Loads the stored ignore flag for this table on the selected doctype, creating the
        /// configuration if needed (null for the second argument), into the table's check box. The
        /// Items indexer finds that box by the table object, and noEvent keeps
        /// lstAddedTables_ItemCheck from writing the flag back.
        /// </summary>
        private void SetStatisticCheckedForDoctype(DevExpress.XtraEditors.CheckedListBoxControl listbox, LineItemTable table)
        {
            try
            {
                noEvent = true;
                var statisticService = Kernel.Instance.Get<ITablesStatisticConfigurationService>();
                var tableSettings = statisticService.GetOrCreateTablesStatisticConfiguration(table.Id, null,
                    _selectedDoctype.Id);
                var isIgnored = tableSettings.IgnoreForStatistic;
                var checkBoxItem = listbox.Items[table];
                if (isIgnored)
                {
                    checkBoxItem.CheckState = CheckState.Checked;
                }
                else
                {
                    checkBoxItem.CheckState = CheckState.Unchecked;
                }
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
        /// Same as the table variant, with the flag read from IStatisticService for this field on
        /// the selected doctype (-1 for the middle argument).
        /// </summary>
        private void SetStatisticCheckedForDoctype(DevExpress.XtraEditors.CheckedListBoxControl listbox, Field field)
        {
            try
            {
                noEvent = true;
                var statistikService = Kernel.Instance.Get<IStatisticService>();
                var isIgnored = statistikService.IgnoringFieldEnabled(field.Id, -1, _selectedDoctype.Id);
                var checkBoxItem = listbox.Items[field];
                if (isIgnored)
                {
                    checkBoxItem.CheckState = CheckState.Checked;
                }
                else
                {
                    checkBoxItem.CheckState = CheckState.Unchecked;
                }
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
        /// Writes the new check state straight to the table statistics configuration, independent
        /// of Save and Cancel. e.State is the state being set, so Checked means ignore.
        /// Programmatic changes under noEvent are skipped.
        /// </summary>
        private void lstAddedTables_ItemCheck(object sender, DevExpress.XtraEditors.Controls.ItemCheckEventArgs e)
        {
            try
            {
                if (noEvent)
                    return;
                var detectedTable = this.GetSelectedLineItemTable(sender, e);
                var tableSettingsService = Kernel.Instance.Get<ITablesStatisticConfigurationService>();
                // GetSelectedDoctype also reassigns _selectedDoctype here.
                var doctypeId = GetSelectedDoctype().Id;

                var configuration =
                    tableSettingsService.GetOrCreateTablesStatisticConfiguration(detectedTable.Id, null,
                        doctypeId);

                configuration.IgnoreForStatistic = e.State == CheckState.Checked;
                tableSettingsService.InsertOrUpdate(configuration);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Writes the field's ignore flag straight to the statistics service for the selected
        /// doctype, without waiting for Save. Items whose Value is not a Field are skipped.
        /// </summary>
        private void lstAddedFields_ItemCheck(object sender, DevExpress.XtraEditors.Controls.ItemCheckEventArgs e)
        {
            try
            {
                if (noEvent)
                    return;
                var listbox = sender as DevExpress.XtraEditors.CheckedListBoxControl;
                var checkBoxItem = listbox.Items[e.Index];
                var field = checkBoxItem.Value as Field;
                if (field == null)
                    return;
                var statisticService = Kernel.Instance.Get<IStatisticService>();
                var ignoreEnabled = e.State == CheckState.Checked;
                statisticService.AddIgnoringField(field.Id, -1, _selectedDoctype.Id, ignoreEnabled);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Reloads the list with the new filter, keeping the same position where it still exists.
        /// </summary>
        private void cbShowOnlyUsedDoctypes_CheckedChanged(object sender, EventArgs e)
        {
            Initialize();
        }

        private void lstFields_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // A double-click on either field list shows the item under the cursor in a message
            // box.
            ShowItemAsMessageBox(sender, e);
        }

        private void lstAddedFields_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            ShowItemAsMessageBox(sender, e);
        }

        private void ShowItemAsMessageBox(object sender, MouseEventArgs e)
        {
            try
            {
                // The sender is cast to ListBoxControl and its item under the cursor is shown with
                // ShowItemUnderCursorAsMessageBox; any error goes to HandleException.
                var list = sender as
                        DevExpress.XtraEditors.ListBoxControl;
                list.ShowItemUnderCursorAsMessageBox();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
    }
}
