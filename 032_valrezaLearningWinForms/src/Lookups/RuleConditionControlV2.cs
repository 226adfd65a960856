/*
 * A user control for editing one RuleCondition of a lookup table. The grouped combo box gcbFields
 * picks a field, the doctype group or a custom check, cbCondition picks the check type, and a
 * value control built by ValueControlCreator holds the check value. LoadCondition fills the combo
 * from LookupControlCache, selects the entry matching the condition, filters the check types and
 * builds the value control, all while _eventController has events disabled so no handler reacts.
 * User edits then flow through gcbFields_SelectedIndexChanged, cbCondition_SelectedIndexChanged
 * and valueControl_ValueChanged, which write straight into the shared RuleCondition and raise
 * RuleConditionChanged. OCR text from the image viewer goes into the value control while this
 * control has focus, and delete and conflict clicks are passed on to listeners as events.
 */
#region
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Lookup;
using valreza.CaptureThis.Common.Presentation;
using valreza.CompletionV2.Services;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Events;
using valreza.Learning.WinForms.Lookups.ValueControls;
using valreza.Learning.WinForms.Lookups.V2;
using valreza.Translation;
using Ninject;
using valreza.Learning.WinForms.Properties;
#endregion

namespace valreza.Learning.WinForms.Lookups
{
    public partial class RuleConditionControlV2 : ControlBaseWithServices
    {
        /// <summary>
        /// Stored by LoadCondition and passed to every ValueControlCreator.Create call, so
        /// LoadCondition must run before any value control is built.
        /// </summary>
        private int _profileId;
        /// <summary>
        /// Backing field of RuleCondition; the control changes FieldId, CheckType, CheckValue and
        /// CustomSettingImpl on this object directly, so whoever handed it in sees every edit.
        /// </summary>
        private RuleCondition _ruleCondition;
        private ICompletionProgrammability _completionProgrammability;
        /// <summary>
        /// Check value captured just before the field or check type changes, so SetInitValue can
        /// carry it over to the newly built value control when the old and new control types are
        /// compatible.
        /// </summary>
        private string _previousCheckValue;
        /// <summary>
        /// Created only outside design mode; DisableEvents/EnableEvents bracket programmatic
        /// updates, and every handler here returns early while events are disabled.
        /// </summary>
        private readonly IEventController _eventController;
        private static readonly ILog _log = LogManager.GetLogger(typeof(RuleConditionControlV2));
        /// <summary>
        /// Typed to LookupComboBoxEntry and bound to gcbFields; LoadCondition clears and refills it
        /// each time, so the combo items always reflect the last loaded lookup table.
        /// </summary>
        private BindingSource _gcbItemsBindingSource;
        /// <summary>
        /// Set by cbCondition_SelectedIndexChanged when the new check type needs a different value
        /// control; it makes InitializeValueControlForField rebuild a Field control even though the
        /// selected field has not changed.
        /// </summary>
        private bool _needsReinitialization;

        /// <summary>
        /// Gets the completion programmability.
        /// </summary>
        /// <value>
        /// The completion programmability.
        /// </value>
        public ICompletionProgrammability CompletionProgrammability { get { return _completionProgrammability; } }

        /// <summary>
        /// Gets or sets the rule condition.
        /// </summary>
        /// <value>
        /// The rule condition.
        /// </value>
        public RuleCondition RuleCondition
        {
            get
            {
                return _ruleCondition;
            }

            set
            {
                _ruleCondition = value;
            }
        }

        public LookupTable LookupTable { get; set; }

        public bool IsLastCondition { get; set; }

        #region Constructor and private methods

        /// <summary>
        /// Runs once from the constructor, and only at run time, to translate the label and button
        /// captions.
        /// </summary>
        private void Translate()
        {
            TranslationService.Translate(lblCheckType);
            TranslationService.Translate(lblConditionIf);
            TranslationService.Translate(this.btnMoreOptions);
            TranslationService.Translate(this.btnResolveConflict);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RuleConditionControlV2"/> class.
        /// </summary>
        public RuleConditionControlV2()
        {
            InitializeComponent();

            // Run-time setup is skipped while the designer hosts the control, so in that case
            // _eventController and the binding source stay unset and the session is never touched.
            if (this.DesignMode == false && !DebugTools.IsVisualStudio)
            {
                Translate();

                _eventController = new EventController(this);

                // The viewer's ReportItems handler is removed again on Disposed, so the viewer
                // stops calling into this control once it is gone.
                if (CompletionSession.Instance.Viewer != null)
                {
                    var viewer = CompletionSession.Instance.Viewer as IImageviewer;
                    if (viewer != null) viewer.ReportItems += RuleConditionControl_ReportItems;
                    if (viewer != null) Disposed += (s, e) => viewer.ReportItems -= RuleConditionControl_ReportItems;
                }

                // Starts as an empty string so SetInitValue can call Contains on it even before
                // any selection change has stored a value.
                _previousCheckValue = "";
                // These member names are properties of LookupComboBoxEntry; with ValueMember
                // "Value", SelectedValue returns the wrapped FieldEntry, DoctypeEntry or
                // CustomCheckEntry, which the handlers cast to RuleConditionEntry.
                gcbFields.ValueMember = "Value";
                gcbFields.DisplayMember = "Display";
                gcbFields.GroupMember = "Group";

                // A typed DataSource gives the binding source an empty list with the right schema,
                // so gcbFields can bind before any items are added.
                _gcbItemsBindingSource = new BindingSource() { DataSource = typeof(LookupComboBoxEntry) };
                gcbFields.DataSource = _gcbItemsBindingSource;
                // Replaces the designer's delete image with the trash icon of the current layout
                // container.
                pnlDelete.BackgroundImage = LayoutContainer.CurrentLayoutContainer.Trash_Blue_24;
            }


        }



        /// <summary>
        /// Current value editor; it is replaced only by InitializeValueControlForField, which also
        /// moves the ValueChanged subscription to the new instance.
        /// </summary>
        private IValueControl _valueControl = null;
        /// <summary>
        /// While false, custom checks are listed without a group under their plain DisplayName, and
        /// SetPositionDataDisplayGroup is not called.
        /// </summary>
        private bool _usePostionDataDisplayGroups = false;
        /// <summary>
        /// Overwritten by LoadCondition; decides whether the conflict label and the resolve button
        /// may be shown.
        /// </summary>
        private Usage _usage = Usage.LookupListControl;

        /// <summary>
        /// Builds the value control for the selected entry and swaps it into Controls under the
        /// name "valueControl". Field entries reuse the current control unless a rebuild is
        /// flagged, no control exists yet or the field id differs. Doctype entries receive the
        /// doctype fields, and the chosen field's id and doctype id are copied into the condition.
        /// Custom checks clear FieldId and force CheckType.Custom.
        /// </summary>
        private void InitializeValueControlForField()
        {
            RuleConditionEntry entry = gcbFields.SelectedValue as RuleConditionEntry;
            // With nothing selected in gcbFields there is nothing to build, and the current value
            // control stays as it is.
            if (entry == null) return;
            IValueControl newValueControl = null;

            switch (entry.ConditionType)
            {
                case ConditionType.Field:
                    FieldEntry fieldEntry = entry as FieldEntry;
                    if (fieldEntry != null)
                    {
                        // Reselecting the same field with no rebuild flagged returns here, which
                        // keeps the existing control and the value typed into it.
                        if (_needsReinitialization || _valueControl == null || RuleCondition.FieldId != fieldEntry.Field.Id)
                        {
                            RuleCondition.FieldId = fieldEntry.Field.Id;
                            // A field condition has no custom check, so any custom setting left
                            // from an earlier selection is cleared.
                            RuleCondition.CustomSettingImpl = null;
                            newValueControl = ValueControlCreator.Create(ConditionType.Field, RuleCondition, null, _profileId);
                        }
                        else
                            return;
                    }
                    break;

                case ConditionType.Doctype:
                    DoctypeEntry doctypeEntry = entry as DoctypeEntry;
                    if (doctypeEntry != null)
                    {
                        // Keeps a positive field id and turns null, zero or negative values into
                        // -1 before Create; for example null becomes -1 and 17 stays 17.
                        RuleCondition.FieldId = RuleCondition.FieldId > 0 ? RuleCondition.FieldId : -1; // Wert setzen, sonst nullException
                        RuleCondition.CustomSettingImpl = null;
                        newValueControl = ValueControlCreator.Create(ConditionType.Doctype, RuleCondition, null, _profileId, doctypeEntry.Fields);
                        // The doctype's id is stored as text in CheckValue, so the condition
                        // compares against a doctype id rather than a typed value.
                        if (newValueControl.Field != null)
                        {
                            RuleCondition.FieldId = newValueControl.Field.Id;
                            RuleCondition.CheckValue = newValueControl.Field.DoctypeId.ToString();
                        }
                    }
                    break;

                case ConditionType.CustomCheck:
                    // Custom checks are not tied to a field, so FieldId is cleared and the check
                    // type fixed to Custom.
                    RuleCondition.FieldId = null; // null ist übergebene FildId
                    RuleCondition.CheckType = CheckType.Custom;
                    newValueControl = ValueControlCreator.Create(ConditionType.CustomCheck, RuleCondition, null, _profileId);
                    break;
            }

            // check Prüfart; falls Werteliste ausgewählt wurde soll SelectedItem nicht überschrieben werden
            if (!string.IsNullOrWhiteSpace(cbCondition.Text))
            {
                // cbCondition was already filled by FilterCheckTypes, so its translated text is
                // mapped back to a CheckType and copied into the condition if it differs; empty
                // text only logs an error and keeps the current CheckType.
                var checkType = CheckTypeExtensions.GetCheckTypeFromTranslatedName(cbCondition.Text);
                if (!RuleCondition.CheckType.Equals(checkType))
                {
                    RuleCondition.CheckType = checkType;
                }
            }
            else
            {
                _log.ErrorFormat("cbCondition.Text is Empty for {0}", entry);
                
            }

            SuspendLayout();

            // A control added by an earlier build carries the name "valueControl"; removing it
            // first keeps exactly one value editor in Controls.
            bool changing = Controls.ContainsKey("valueControl");
            if (changing)
            {
                Controls.RemoveByKey("valueControl");
            }

            // On the first build nothing is being replaced, so the new control starts empty;
            // SetInitValue still sees the old control in _valueControl here, because the swap only
            // happens below.
            string newValue = changing ? SetInitValue(entry.ConditionType, newValueControl) : "";

            // Unhooks the control being replaced so it can no longer raise changes into this
            // condition.
            if (_valueControl != null) _valueControl.ValueChanged -= valueControl_ValueChanged;
            _valueControl = newValueControl;

            // When no new control was created, the old one has already been removed and dropped,
            // and no value editor is shown.
            if (_valueControl == null) return;

            SetToolTips();

            // Puts the value editor right after cbCondition in the tab order.
            _valueControl.TabIndex = cbCondition.TabIndex + 1;

            // SetLayout returns the Control that hosts the editor; its name is what the next
            // rebuild looks for when removing it.
            Control ctr = ValueControlCreator.SetLayout(_valueControl);
            ctr.Name = "valueControl";
            // IsEmpty and IsNotEmpty take no operand, so the editor is hidden for those two check
            // types.
            ctr.Visible = !(RuleCondition.CheckType == CheckType.IsEmpty || RuleCondition.CheckType == CheckType.IsNotEmpty);
            Controls.Add(ctr);
            // The ValueChanged handler is attached only after SetValue, so it cannot run for this
            // initial value.
            _valueControl.SetValue(newValue, RuleCondition.CheckType, false);
            _valueControl.ValueChanged += valueControl_ValueChanged;

            if(ctr.Visible)
            {
                ctr.Show();
                ctr.BringToFront();
            }
            // The row takes the height of the value control, so a taller editor such as a
            // multi-line textbox makes the whole condition row taller.
            Height = ctr.Height;

            ResumeLayout(true);
        }

        private void SetToolTips()
        {
            // Tool tips naming the check type and check value are set only on developer PCs.
            if (DebugTools.IsDeveloperPC())
            {
                toolTip1.SetToolTip(cbCondition, "Prüfart");

                var tempControl = _valueControl as Control;
                if(tempControl != null)
                toolTip1.SetToolTip(tempControl, "Prüfwert");
            }

        }

        /// <summary>
        /// Fills the check value from a completed training field via FillLookupTextFromTraining. It
        /// reads RuleCondition.FieldId.Value, so FieldId must be set; on a null nullable, Value
        /// throws InvalidOperationException, and custom checks set FieldId to null.
        /// </summary>
        internal void InitializeFromTraining(OnLookupTableForTrainingChosenEventArgs e)
        {
            var mappingProvider = new FillLookupTextFromTraining();
            var extractedValue = mappingProvider.GetValueFromCompletedField(e, RuleCondition.FieldId.Value, _completionProgrammability);
            // An empty extraction leaves both the condition and the value control unchanged.
            if (!string.IsNullOrEmpty(extractedValue))
            {
                RuleCondition.CheckValue = extractedValue;

                if (_valueControl != null)
                {
                    _valueControl.SetValue(RuleCondition.CheckValue, RuleCondition.CheckType, false);
                }
            }
        }

        /// <summary>
        /// Loads one condition into the control. It stores the profile and programmability, fills
        /// gcbFields with fields, the doctype group and custom checks, selects the entry matching
        /// the condition, applies the usage mode, filters the check types, builds the value control
        /// and finally pushes the stored value into it. The whole sequence runs with events
        /// disabled.
        /// </summary>
        internal void LoadCondition(RuleCondition ruleCondition, bool firstControl, Usage usage, int ruleId, int profileId, LookupTable lookupTable, ICompletionProgrammability completionProgrammability)
        {
            try
            {
                // With events disabled, the selection changes below do not run the handlers or
                // raise RuleConditionChanged; the finally block turns events back on even when an
                // unknown usage throws.
                _eventController.DisableEvents();

                _profileId = profileId;
                _completionProgrammability = completionProgrammability;
                _gcbItemsBindingSource.Clear();

                // Only the first condition row keeps the "Wenn" label visible; later rows
                // translate it and then hide it.
                if (!firstControl)
                {
                    lblConditionIf.Text = TranslationService.Translate(TranslationKeys.Wenn, "Wenn");
                    lblConditionIf.Visible = false;
                }

                pnlDelete.Visible = true;

                object selectedValue = null;
                gcbFields.SelectedIndex = -1; // Ohne -1 wird SelectedItem nicht gelöscht
                gcbFields.SuspendLayout();


                // Init fills the cache for this table and profile, and the entries are then read
                // by table id.
                LookupControlCache.Init(lookupTable, profileId);
                var fieldsAndDoctypesEntries = LookupControlCache.Cache[lookupTable.Id];

                // Fields
                foreach (var fieldEntry in fieldsAndDoctypesEntries.FieldEntries)
                {
                    LookupComboBoxEntry item = new LookupComboBoxEntry("", fieldEntry, fieldEntry.DisplayName);
                    _gcbItemsBindingSource.Add(item);
                    // A field entry is chosen when its field id equals the condition's FieldId; if
                    // several match, the last one wins.
                    if (ruleCondition.FieldId != null && fieldEntry.Field.Id == ruleCondition.FieldId)
                    {
                        selectedValue = fieldEntry;
                    }
                }

                // Doctype-Fields
                DoctypeEntry doctypeEntry = fieldsAndDoctypesEntries.DoctypeEntries;
                // A FieldId that belongs to a doctype field selects the doctype group entry and
                // overrides any field match; otherwise the earlier choice stays.
                selectedValue = lookupTable.Fields.Any(x => x.IsDoctypeField && x.Id == ruleCondition.FieldId) ? doctypeEntry : selectedValue;
                // The doctype group is listed only when it has fields; if it was chosen above but
                // not listed, the select loop finds no matching item and nothing is selected.
                if (doctypeEntry.Fields.Any())
                {
                    LookupComboBoxEntry doctypeFieldsWrapperItem = new LookupComboBoxEntry("", doctypeEntry, doctypeEntry.DisplayName);
                    _gcbItemsBindingSource.Add(doctypeFieldsWrapperItem);
                }

                // Customchecks
                if (fieldsAndDoctypesEntries.CustomCheckEntries.Any())
                {
                    var customSettingHasBeenSet = !string.IsNullOrEmpty(ruleCondition.CustomSettingImpl); // only needed for performance reason

                    foreach (CustomCheckEntry customCheckEntry in fieldsAndDoctypesEntries.CustomCheckEntries)
                    {

                        string group = "";
                        string itemText = "";

                        if (_usePostionDataDisplayGroups)
                        {
                            string[] data = SetPositionDataDisplayGroup(customCheckEntry);
                            group = data[0];
                            itemText = data[1];
                        }
                        else
                        {
                            itemText = customCheckEntry.DisplayName;
                        }


                        var customItem = new LookupComboBoxEntry(group, customCheckEntry, itemText);
                        _gcbItemsBindingSource.Add(customItem);

                        // select the current customsetting item
                        if (customSettingHasBeenSet && (customCheckEntry.CustomSettingImpl.Equals(ruleCondition.CustomSettingImpl) || customCheckEntry.DisplayName.Equals(ruleCondition.CustomSettingImpl)))
                        {
                            selectedValue = customCheckEntry;
                        }
                    }
                }

                // unselect
                if (gcbFields.SelectedIndex == -1 || gcbFields.SelectedItem != null)
                {
                    gcbFields.SelectedItem = null;
                    gcbFields.SelectedIndex = -1; // Rufen SelectedValueChanged auf
                }

                // select
                if (selectedValue != null)
                {
                    // Items are compared by the wrapped entry; if several match, the last one
                    // stays selected.
                    foreach (LookupComboBoxEntry item in gcbFields.Items)
                    {
                        if (item.Value.Equals(selectedValue))
                        {
                            gcbFields.SelectedItem = item;
                        }
                    }
                }

                gcbFields.ResumeLayout(true);
                _usage = usage;
                LookupTable = lookupTable;
                btnResolveConflict.Visible = false;

                // The usage decides whether the conflict label is shown; an unknown usage throws
                // ArgumentException, and events are still re-enabled by the finally block.
                switch (_usage)
                {
                    case Usage.ConflictCheckForm:
                        lblConflict.Visible = true;
                        break;

                    case Usage.LookupListControl:
                        lblConflict.Visible = false;
                        break;

                    default:
                        throw new ArgumentException(usage + " " + TranslationService.Translate(TranslationKeys.Ist_nicht_bekannt));
                }

                // The new condition is assigned only here, after the combo was filled, so
                // FilterCheckTypes and InitializeValueControlForField below work on it.
                RuleCondition = ruleCondition;
                string translatedCheckType = "";
                // set the values from the condition
                if (gcbFields.Items.Count > 0 && gcbFields.SelectedValue != null)
                {
                    var condtionEntry = gcbFields.SelectedValue as RuleConditionEntry;
                    if (condtionEntry != null)
                    {
                        // Entries without operators get a disabled check type box;
                        // FilterCheckTypes returns at once for null and leaves the old items in
                        // place.
                        cbCondition.Enabled = condtionEntry.ConditionOperators != null;

                        FilterCheckTypes(condtionEntry.ConditionOperators);
                    }

                    // A check type is shown only when an entry is selected; otherwise the empty
                    // text disables cbCondition below.
                    translatedCheckType = ruleCondition.CheckType.GetTranslatedName();
                }

                // Auswahl der Prüfart für den cbCondition
                if (!string.IsNullOrWhiteSpace(translatedCheckType))
                {
                    cbCondition.SelectedItem = translatedCheckType;
                }
                else
                {
                    cbCondition.Enabled = false;
                }

                // The first build gives the new control an empty value, so UpdateRuleCondition
                // then writes the stored CheckValue into it.
                InitializeValueControlForField();

                UpdateRuleCondition();
            }
            finally
            {
                _eventController.EnableEvents();
            }
        }

        /// <summary>
        /// Replaces the cbCondition items with the translated names of the allowed operators and
        /// reselects the condition's type. If the current type is not allowed, the first operator
        /// is selected and written back to RuleCondition.CheckType; for example with [Between,
        /// NotBetween] and a condition of IsEmpty, Between is selected and becomes the check type.
        /// </summary>
        private void FilterCheckTypes(System.Collections.Generic.List<CheckType> currentConditionOperators)
        {
            if (currentConditionOperators == null)
                return;

            cbCondition.Enabled = true;
            gcbFields.SuspendLayout();
            cbCondition.SuspendLayout();
            cbCondition.BeginUpdate();

            cbCondition.Items.Clear();

            foreach (var item in currentConditionOperators)
            {
                cbCondition.Items.Add(item.GetTranslatedName());
            }


            cbCondition.SelectedItem = RuleCondition.CheckType.GetTranslatedName();

            // A single allowed operator is selected and locked, since the user has nothing else to
            // choose.
            if (cbCondition.Items.Count == 1)
            {
                cbCondition.SelectedIndex = 0;
                cbCondition.Enabled = false;
            }

            // SelectedItem stays null when the condition's type is not among the listed names.
            if (cbCondition.SelectedItem == null)
            {
                cbCondition.SelectedIndex = 0;
                var check = CheckTypeExtensions.GetCheckTypeFromTranslatedName(cbCondition.Text);
                RuleCondition.CheckType = check;
            }

            cbCondition.EndUpdate();
            cbCondition.ResumeLayout();
            gcbFields.ResumeLayout();
            
        }

        /// <summary>
        /// Pushes the condition's current value and type into the value control with events
        /// disabled, so the update is not reported back as a user change.
        /// </summary>
        internal void UpdateRuleCondition()
        {
            try
            {
                _eventController.DisableEvents();

                if (_valueControl != null)
                {
                    _valueControl.SetValue(RuleCondition.CheckValue, RuleCondition.CheckType, false);
                }
            }
            finally
            {
                _eventController.EnableEvents();
            }
        }

        /// <summary>
        /// Handles OCR text reported by the image viewer. The parent form is focused first, and the
        /// text is applied only if this row holds the focus, so exactly the row being edited
        /// receives it.
        /// </summary>
        private void RuleConditionControl_ReportItems(object sender, ReportOcrItemEventArgs e)
        {
            if (ParentForm != null && !ParentForm.ContainsFocus) ParentForm.Focus();
            if (ContainsFocus && _valueControl != null && RuleCondition != null)
            {
                _valueControl.SetValue(e.Text, RuleCondition.CheckType, true);
            }
        }

        internal void FocusControl()
        {
            if (_valueControl != null)
            {
                _valueControl.FocusInputControl();
            }
        }

        /// <summary>
        /// Passes the conflict flag to the value control and shows the resolve button only in
        /// LookupListControl mode while a conflict exists; without a value control it does nothing,
        /// and an unknown usage throws.
        /// </summary>
        public void SetConflictButton(bool conflict)
        {
            if (_valueControl != null)
            {
                
                _valueControl.SetConflict(conflict);

                switch (_usage)
                {
                    case Usage.ConflictCheckForm:
                        btnResolveConflict.Visible = false;
                        break;

                    case Usage.LookupListControl:
                        btnResolveConflict.Visible = conflict;
                        break;

                    default:
                        throw new ArgumentException(_usage + " " + TranslationService.Translate(TranslationKeys.Ist_nicht_bekannt, "ist nicht bekannt."));
                }
            }
        }

        /// <summary>
        /// Only ConflictCheckForm shows the info text; LookupListControl hides the label and clears
        /// its text. An unknown usage throws ArgumentException.
        /// </summary>
        public void SetConflictText(bool conflict, string info)
        {
            switch (_usage)
            {
                case Usage.ConflictCheckForm:
                    lblConflict.Visible = true;
                    lblConflict.Text = info;
                    break;

                case Usage.LookupListControl:
                    lblConflict.Visible = false;
                    lblConflict.Text = "";
                    break;

                default:
                    throw new ArgumentException(_usage + " " + TranslationService.Translate(TranslationKeys.Ist_nicht_bekannt, "ist nicht bekannt."));
            }
        }

        public void SetTextLabel(bool visible)
        {
            lblConditionIf.Visible = visible;
        }

        /// <summary>
        /// Splits a custom check's display name into a group and item text on one of two known
        /// prefixes, taking the text after the prefix's length. For "Single entries completed with
        /// X" it returns the group "Single entries completed with" and the item text " X"; without
        /// a known prefix both parts are empty.
        /// </summary>
        private static string[] SetPositionDataDisplayGroup(CustomCheckEntry customCheckEntry)
        {
            const string bothpart1 = "Single entries completed with";
            const string bothpart2 = "Positionsdaten vollständig mit";

            string group = "";
            string itemText = "";

            if (customCheckEntry.DisplayName.Contains(bothpart1))
            {
                group = bothpart1;
                itemText = customCheckEntry.DisplayName.Substring(bothpart1.Length, customCheckEntry.DisplayName.Length - bothpart1.Length);
            }
            else if (customCheckEntry.DisplayName.Contains(bothpart2))
            {
                group = bothpart2;
                itemText = customCheckEntry.DisplayName.Substring(bothpart2.Length, customCheckEntry.DisplayName.Length - bothpart2.Length);
            }
            return new[] { group, itemText };
        }

        /// <summary>
        /// Decides whether the value saved in _previousCheckValue carries over to the new control,
        /// and if so writes it to RuleCondition.CheckValue as well. For Field it carries when the
        /// old control is a multi-line textbox or FieldValueControl and the new one is a multi-line
        /// textbox, or when a multi-line textbox gives way to a FieldValueControl. Doctype never
        /// carries, and CustomCheck carries only between two CustomCheckComboBoxControls.
        /// </summary>
        private string SetInitValue(ConditionType conditionType, IValueControl newValueControl)
        {
            string newValue = "";
            switch (conditionType)
            {
                case ConditionType.Field:


                    if (!(_valueControl is MultiLineTextboxControl || _valueControl is FieldValueControl) || !(newValueControl is MultiLineTextboxControl))
                    {
                        if (!(_valueControl is MultiLineTextboxControl) || !(newValueControl is FieldValueControl))
                        {
                            break;
                        }
                        // Multi-line text is not carried into a FieldValueControl; for example
                        // "a\nb" is dropped and the new control starts empty.
                        if (_previousCheckValue.Contains("\n"))
                        {
                            break;
                        }
                    }
                    newValue = RuleCondition.CheckValue = _previousCheckValue;
                    break;

                case ConditionType.Doctype:
                    break;

                case ConditionType.CustomCheck:
                    if (!(_valueControl is CustomCheckComboBoxControl) || !(newValueControl is CustomCheckComboBoxControl))
                    {
                        break;
                    }
                    
                    newValue = RuleCondition.CheckValue = _previousCheckValue;
                    break;
            }


            return newValue;
        }

        private void panelTop1_Click(object sender, EventArgs e)
        {
            if (Focused)
                return; // diverse Steuerelementen feuieren einen Button_Click-Event, wenn der Focus gesetzt wird, obwohl bereits eins den Focus hat.
            OnEnter(e);
        }

        private void lblConflict_Click(object sender, EventArgs e)
        {
        }

        private void btnResolveConflict_Click(object sender, EventArgs e)
        {
            OnConflictButtonClicked();
        }

        /// <summary>
        /// Reacts to a new selection in gcbFields by the user; programmatic changes during a load
        /// are ignored. It saves the old value, resets the custom setting and the value for the new
        /// entry, filters the check types, rebuilds the value control and raises
        /// RuleConditionChanged.
        /// </summary>
        private void gcbFields_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_eventController.AreEventsEnabled) return;

            RuleConditionEntry entry = gcbFields.SelectedValue as RuleConditionEntry;
            if (entry == null) return;

            SuspendLayout();

            // Captured before CheckValue is cleared below, so SetInitValue can restore it on the
            // rebuilt control.
            _previousCheckValue = RuleCondition.CheckValue;

            if (entry.ConditionType == ConditionType.CustomCheck)
            {
                CustomCheckEntry customCheckEntry = gcbFields.SelectedValue as CustomCheckEntry;
                //Lookup: Globale Customcheck dürfen nur einmal verwendet werden
                LookupRuleControl parent = Parent as LookupRuleControl;
                // Only with a LookupRuleControl parent is the use of the custom check verified and
                // its setting stored; otherwise the condition keeps its previous custom setting
                // and value.
                if (parent != null)
                {
                    if (parent.IsCustomSettingUsed(customCheckEntry.DisplayName))
                    {
                        string caption = TranslationService.Translate(TranslationKeys.Hinweis, TranslationKeys.Hinweis);
                        string text = string.Format(TranslationService.Translate(TranslationKeys.Pruefung_p0_nur_einmal), customCheckEntry.DisplayName);
                        MessageBoxAdapter.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        // Clearing the selection runs this handler again, but SelectedValue is
                        // then null, so that second call returns at the entry check.
                        gcbFields.SelectedItem = null;
                        ResumeLayout(true);
                        return;
                    }

                    RuleCondition.CustomSettingImpl = customCheckEntry.CustomSettingImpl;
                    RuleCondition.CheckValue = "";
                }

            }
            else
            {
                RuleCondition.CustomSettingImpl = null;
                RuleCondition.CheckValue = "";
            }

            var currentConditionOperators = entry.ConditionOperators;

            FilterCheckTypes(currentConditionOperators);
            InitializeValueControlForField();
            ResumeLayout(true);
            OnRuleConditionChanged();
        }

        private void btnMoveUp_Click(object sender, EventArgs e)
        {
            OnMoveUpButtonClicked();
        }

        private void btnMoveDown_Click(object sender, EventArgs e)
        {
            OnMoveDownButtonClicked();
        }

        /// <summary>
        /// Raised with this control as sender; the delete event fires only after pDelete_Click's
        /// checks.
        /// </summary>
        public event EventHandler MoveDownButtonClicked;
        public event EventHandler MoveUpButtonClicked;
        public event EventHandler DeleteButtonClicked;
        public event ConflictButtonClickedEventHandler ConflictButtonClicked;

        /// <summary>
        /// Suppressed while events are disabled; the event args carry no data (both arguments are
        /// null).
        /// </summary>
        private void OnConflictButtonClicked()
        {
            if (!_eventController.AreEventsEnabled) return;

            if (ConflictButtonClicked != null)
            {
                ConflictButtonClicked(this, new ConflictButtonClickedEventArgs(null,null));
            }
        }

        /// <summary>
        /// Copies user input into the condition. A doctype control sets FieldId and stores the
        /// doctype id as CheckValue; any other control stores its text, where an empty value is
        /// logged as a warning but still stored, and a multi-line textbox passes its height on to
        /// the row.
        /// </summary>
        private void valueControl_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            if (!_eventController.AreEventsEnabled) return;
            if (sender is Lookup.WinForms.ValueControls.DoctypeControl)
            {
                Lookup.WinForms.ValueControls.DoctypeControl control = sender as Lookup.WinForms.ValueControls.DoctypeControl;
                if (control.Field != null)
                {
                    RuleCondition.FieldId = control.Field.Id;
                    RuleCondition.CheckValue = control.Field.DoctypeId.ToString();
                }
            }
            else
            {
                try
                {
                    SuspendLayout();
                    if (string.IsNullOrWhiteSpace(e.Text))
                    {
                        _log.WarnFormat("Kein Wert für FieldId: {0} ausgewählt", RuleCondition.FieldId);
                    }
                    RuleCondition.CheckValue = e.Text;

                    if (sender is MultiLineTextboxControl)
                    {
                        Height = (sender as MultiLineTextboxControl).Height;
                    }
                }
                finally     
                {
                    ResumeLayout(true);
                }
            }

            OnRuleConditionChanged();
        }

        #endregion Constructor and private methods
        /// <summary>
        /// Applies a new check type. It reuses the value control when the new type fits it and
        /// rebuilds it otherwise; errors are passed to HandleException instead of escaping the
        /// event.
        /// </summary>
        private void cbCondition_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (!_eventController.AreEventsEnabled) return;

                if (_valueControl == null)
                {
                    // Without a value control there is nothing to adjust, so the next
                    // InitializeValueControlForField call is forced to rebuild.
                    _needsReinitialization = true;
                    return;
                }
                var checkType = CheckTypeExtensions.GetCheckTypeFromTranslatedName(cbCondition.Text);
                if (Equals(RuleCondition.CheckType, checkType)) return;
                bool controlChanged = !checkType.Equals(_valueControl.CheckType);
                // Equals moving into or out of Between or NotBetween; for example Equals to
                // Between, or NotBetween to Equals, forces a rebuild.
                bool shouldReinitialize = !(checkType != CheckType.Between && RuleCondition.CheckType != CheckType.Between && checkType != CheckType.NotBetween) || RuleCondition.CheckType == CheckType.NotBetween;
                // A control built for IsEmpty or IsNotEmpty must be rebuilt once another type is
                // chosen.
                bool typeChanged = (_valueControl.CheckType == CheckType.IsNotEmpty || _valueControl.CheckType == CheckType.IsEmpty) && controlChanged;
                _needsReinitialization = shouldReinitialize || typeChanged;

                RuleCondition.CheckType = checkType;

                if (!_needsReinitialization && _valueControl != null)
                {
                    _valueControl.CheckType = checkType;

                    _valueControl.Visible = (!checkType.Equals(CheckType.IsNotEmpty)) && (!checkType.Equals(CheckType.IsEmpty));

                    // The hidden empty-check types take no operand, so a stored value is cleared
                    // and does not linger in the condition.
                    if (!_valueControl.Visible && !string.IsNullOrWhiteSpace(RuleCondition.CheckValue))
                    {
                        RuleCondition.CheckValue = "";
                    }
                }
                else if (_needsReinitialization)
                {
                    // Saved so SetInitValue can carry the value over to the rebuilt control.
                    _previousCheckValue = RuleCondition.CheckValue;
                    InitializeValueControlForField();
                }

                OnRuleConditionChanged();
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        public event RuleConditionChangedEventHandler RuleConditionChanged;

        /// <summary>
        /// Suppressed while events are disabled, so LoadCondition and UpdateRuleCondition never
        /// notify listeners.
        /// </summary>
        private void OnRuleConditionChanged()
        {
            if (!_eventController.AreEventsEnabled) return;

            if (RuleConditionChanged != null)
            {
                RuleConditionChanged(this, new RuleConditionChangedEventArgs());
            }
        }

        private void OnMoveDownButtonClicked()
        {
            if (MoveDownButtonClicked != null)
            {
                MoveDownButtonClicked(this, new EventArgs());
            }
        }

        private void OnMoveUpButtonClicked()
        {
            if (MoveUpButtonClicked != null)
            {
                MoveUpButtonClicked(this, new EventArgs());
            }
        }

        private void OnDeleteButtonClicked()
        {
            if (DeleteButtonClicked != null)
            {
                DeleteButtonClicked(this, new EventArgs());
            }
        }

        private void btnMoreOptions_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Deletes this row through DeleteButtonClicked. A row with a selection needs a Yes
        /// confirmation, while an empty row is deleted at once. When the parent reports the last
        /// condition, or the parent is not a LookupRuleControl, only a warning is shown and nothing
        /// is deleted.
        /// </summary>
        private void pDelete_Click(object sender, EventArgs e)
        {
            // Bedingung löschen, letzte Zeile nicht löschen, nachfragen wen eine Bedingung ausgewählt war
            LookupRuleControl parentControl = Parent as LookupRuleControl;
            if (parentControl != null && !parentControl.IsLastCondition())
            {
                if (gcbFields.SelectedItem != null)
                {
                    var question = TranslationService.Translate(TranslationKeys.Frage_Bedingung_löschen);
                    var caption = TranslationService.Translate(TranslationKeys.Bedingung_löschen);
                    if (MessageBoxAdapter.Show(question, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly) == DialogResult.Yes)
                    {
                        OnDeleteButtonClicked();
                    }
                }
                else
                {
                    OnDeleteButtonClicked();
                }
            }
            else
            {
                var lastCondition = TranslationService.Translate(TranslationKeys.Bedingung_löschen_letzte);
                var caption = TranslationService.Translate(TranslationKeys.Bedingung_löschen);
                MessageBoxAdapter.Show(lastCondition, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        private void panelTop1_Paint(object sender, PaintEventArgs e)
        {
        }
    }
}
