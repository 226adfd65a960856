/*
 * Edits one custom-setting condition as a pair of controls: an operator drop-down and a value
 * editor that is chosen for the condition and placed in the second table column. Initialize stores
 * the setting, profile, condition and condition object, then builds or reuses the value editor and
 * fills the operator list. It does this while the event controller is disabled, so its own changes
 * do not run the change handlers. After setup, operator and value edits update the condition's
 * RuleName and CheckValue, write them back through WriteConditionToSetting and raise
 * RuleConditionChanged. Text reported by the image viewer is pushed into the value editor while
 * this control holds focus.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common.Lookup;
using valreza.CaptureThis.Common.Presentation;
using valreza.CompletionV2.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.CaptureIntelligence;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.WinForms.Lookups;
using valreza.Learning.WinForms.Lookups.ValueControls;
using valreza.Learning.WinForms.Lookups.V2;
using Ninject;

namespace valreza.Learning.WinForms.CustomSettings
{
    /// <summary>
    /// The handlers read the fields stored by Initialize, so Initialize must run before the user
    /// can change the operator or the value.
    /// </summary>
    public class ConditionSettingControl : ControlBase
    {
        /// <summary>
        /// Current value editor in table column 1. It is replaced only when a newly created editor
        /// has a different runtime type.
        /// </summary>
        private IValueControl _valueControl;
        private readonly IEventController _eventController;
        /// <summary>
        /// Condition logic object that writes the edited condition back into the setting.
        /// </summary>
        private ICustomSettingCondition _conditionObj;
        /// <summary>
        /// Condition being edited. RuleName holds a CheckType name and CheckValue holds the entered
        /// text.
        /// </summary>
        private CustomSettingCondition _condition;
        private CustomSetting _setting;
        private Domain.Entities.Profiles.Profile _profile;

        public IValueControl ValueControl => _valueControl;

        public event RuleConditionChangedEventHandler RuleConditionChanged;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The viewer subscription and focus wiring are skipped at design time and inside Visual
        /// Studio.
        /// </summary>
        public ConditionSettingControl()
        {
            InitializeComponent();

            _eventController = new EventController(this);

            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                if (CompletionSession.Instance.Viewer != null)
                {
                    if (CompletionSession.Instance.Viewer is IImageviewer viewer)
                    {
                        // Removing the handler before adding it keeps this instance from being
                        // subscribed twice to the shared viewer.
                        viewer.ReportItems -= c_ReportItems;
                        viewer.ReportItems += c_ReportItems;
                    }
                }

                this.Enter += ConditionSettingControl_Enter;

                this.GotFocus += ConditionSettingControl_GotFocus;

                cbConditionOperators.Visible = false;

                if (DebugTools.IsCurrentPc(DebugTools.CompanyPc.Drabero1Lap))
                {
                    // Makes the drop-down list four times taller, but only on the machine that
                    // DebugTools identifies.
                    cbConditionOperators.DropDownHeight = cbConditionOperators.DropDownHeight * 4;
                }
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            cbConditionOperators.Select();
            cbConditionOperators.Focus();

            ActiveControl = cbConditionOperators;
        }

        private void ConditionSettingControl_GotFocus(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Sends focus to the operator box only when no value editor exists yet and the box is
        /// shown.
        /// </summary>
        private void ConditionSettingControl_Enter(object sender, EventArgs e)
        {
            if (_valueControl == null && cbConditionOperators.Visible)
            {
                cbConditionOperators.Select();
                ActiveControl = cbConditionOperators;
            }
        }

        /// <summary>
        /// Receives recognized text from the image viewer. The text is accepted only when this
        /// control is visible and has focus, and it is set with an Equal check.
        /// </summary>
        private void c_ReportItems(object sender, ReportOcrItemEventArgs e)
        {
            if (Visible)
            {
                // Brings the parent form forward first, so that ContainsFocus below can reflect
                // this control.
                if (ParentForm != null && !ParentForm.ContainsFocus)
                {
                    ParentForm.Focus();
                }

                if (ContainsFocus)
                {
                    _valueControl?.SetValue(e.Text, CheckType.Equal, true);
                }
            }
            else
            {
                _log.DebugFormat("Control ist nicht sichtbar! OcrItems werden nicht angenommen.");
            }
        }

        /// <summary>
        /// Rebuilds the whole editor for a condition and can be called again for the same
        /// condition, which happens when the operator changes to a list check. The finally block
        /// re-enables events even if a step throws.
        /// </summary>
        public void Initialize(CustomSetting setting, Domain.Entities.Profiles.Profile profile, CustomSettingCondition condition, ICustomSettingCondition conditionObj)
        {
            try
            {
                // Disabling events turns the handlers into no-ops, so setting SelectedItem,
                // SelectedIndex or the value during setup raises no RuleConditionChanged.
                _eventController.DisableEvents();
                _conditionObj = conditionObj;
                _condition = condition;
                _setting = setting;
                _profile = profile;

                var tmpCtrl = GetCurrentValueControl(setting, profile, condition, conditionObj);
                if (tmpCtrl != null)
                {
                    SetValueControl(setting, profile, condition, conditionObj, tmpCtrl);

                    // Defaults to the display name. For field conditions it becomes the resolved
                    // field's internal name plus its value-list flag. If field lookup fails, the
                    // error is logged and the display name is kept.
                    var fieldinternalname = conditionObj.DisplayName;
                    bool? isValueList = null;

                    try
                    {
                        if (_condition.TypeName.Contains("FieldCondition"))
                        {
                            var field = GetFieldForCondition(_condition);
                            fieldinternalname = field.InternalName;
                            isValueList = field.IsValueList;
                        }
                    }
                    catch (Exception exc)
                    {
                        _log.Error(exc);
                    }

                    var mapping = new ConditionFieldOperatorMapper();
                    var osx = mapping.GetOperatorsByInternalName(fieldinternalname, profile, isValueList);
                    // Uses the mapper's operators when it returns any. Otherwise it falls back to
                    // the operators the condition object offers.
                    var os2z =
                        osx.Any() ? osx.Select(x => x.GetTranslatedName()).ToList() : conditionObj.GetPossibleOperators();
                    cbConditionOperators.Visible = os2z.Any();
                    cbConditionOperators.Items.Clear();
                    cbConditionOperators.Items.AddRange(os2z.ToArray());
                    var checkType = CheckType.Equal;
                    if (!string.IsNullOrEmpty(condition.RuleName))
                    {
                        try
                        {
                            // A stored RuleName is parsed back to a CheckType and shown by its
                            // translated name. If parsing fails, the error is logged and Equal is
                            // kept.
                            var check = condition.RuleName.GetCheckTypeFromString();
                            cbConditionOperators.SelectedItem = check.GetTranslatedName();
                            checkType = check;                            
                        }
                        catch (Exception ex)
                        {
                            _log.Error(ex);
                        }
                    }
                    else
                    {
                        // With events disabled, the SelectedIndexChanged handler returns early.
                        // The first operator must therefore be written into RuleName explicitly
                        // here.
                        cbConditionOperators.SelectedIndex = 0;
                        checkType = SetCheckTypeOnRuleCondition();
                    }

                    _valueControl.Location = new Point(1, 1);

                    if (_valueControl is Control valueControl)
                    {
                        valueControl.Dock = DockStyle.Top;
                        valueControl.Margin = new Padding(3);

                        tableLayoutPanel1.Controls.Add(valueControl, 1, 0);
                    }

                    _valueControl.ValueChanged += ctrl_ValueChanged;
                    _valueControl.TabIndex = cbConditionOperators.TabIndex + 1;

                    cbConditionOperators.Visible = true;

                    _valueControl.SetValue(condition.CheckValue, checkType, false);
                    // Hides the value editor for EqualsSequence and EqualsUnique checks.
                    _valueControl.Visible = CheckValueControlVisibility();
                }
                else
                {
                    tableLayoutPanel1.Controls.Remove(_valueControl as Control);
                    cbConditionOperators.Visible = false;
                }

                // Runs on both branches, so the setting always reflects the condition after
                // initialization.
                conditionObj.WriteConditionToSetting(setting, condition.Settings, condition.CheckValue, condition.RuleName, condition);
            }
            finally
            {
                _eventController.EnableEvents();
            }
        }

        /// <summary>
        /// Settings holds either a numeric system field id or a field name. For example, "42" calls
        /// GetField(42), while a non-numeric text calls GetField with the string.
        /// </summary>
        private static Field GetFieldForCondition(CustomSettingCondition customSettingCondition)
        {
            var fieldName = customSettingCondition.Settings;

            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            Field field;

            if (int.TryParse(fieldName, out var systemFieldId))
            {
                field = fieldService.GetField(systemFieldId);
            }
            else
            {
                field = fieldService.GetField(fieldName);
            }
            return field;
        }

        /// <summary>
        /// Swaps in the new editor only when none exists or its type differs. Otherwise the
        /// existing editor is kept and the new instance is dropped. Either way the kept editor is
        /// reinitialized with the profile id and -1.
        /// </summary>
        private void SetValueControl(CustomSetting setting, Domain.Entities.Profiles.Profile profile, CustomSettingCondition condition, ICustomSettingCondition conditionObj, IValueControl tmpCtrl)
        {
            if (_valueControl == null || _valueControl.GetType() != tmpCtrl.GetType())
            {
                if (_valueControl is Control control)
                {
                    tableLayoutPanel1.Controls.Remove(control);
                }

                _valueControl = tmpCtrl;

                if (_valueControl is Control control2)
                {
                    control2.Margin = new Padding(0);
                    tableLayoutPanel1.Controls.Add(control2, 1, 0);
                }
            }
            else
            {
                tmpCtrl = _valueControl;
            }

            tmpCtrl?.Initialize(profile.Id, -1, setting, condition, conditionObj);
        }

        /// <summary>
        /// Reads the stored fields rather than its parameters. The list operators, given as enum
        /// names or their literal German display texts, need a list editor bound to a field id.
        /// </summary>
        private IValueControl GetCurrentValueControl(CustomSetting setting, Domain.Entities.Profiles.Profile profile, CustomSettingCondition condition, ICustomSettingCondition conditionObj)
        {
            if (!string.IsNullOrWhiteSpace(_condition.RuleName) && (_condition.RuleName == CheckType.InList.ToString() ||
                _condition.RuleName.Equals("in Auswahl") ||
                _condition.RuleName == CheckType.NotInList.ToString() ||
                _condition.RuleName.Equals("nicht in Auswahl")))
            {
                // For list checks, Settings must be an integer field id. For example, "12" yields
                // FieldId 12, while an empty or non-numeric value throws InvalidDataException.
                if (string.IsNullOrWhiteSpace(_condition.Settings))
                {
                    throw new InvalidDataException("FieldId is empty");
                }

                if (!int.TryParse(_condition.Settings, out var fieldid))
                {
                    throw new InvalidDataException("FieldId is not a number " + _condition.Settings);
                }

                // Both InList and NotInList build the editor with CheckType.InList; only the field
                // id and document condition type matter for creating it.
                var fieldexist = new RuleCondition
                {
                    CheckType = CheckType.InList,
                    FieldId = fieldid
                };

                return ValueControlCreator.Create(ConditionType.Document, fieldexist, null, _profile.Id);
            }

            return ValueControlCreator.CreateValueControlForCustomSettingCondition(_conditionObj, _setting, _profile, _condition);
        }

        /// <summary>
        /// Writes every value change into the setting. It raises RuleConditionChanged only when the
        /// text actually differs from the stored CheckValue.
        /// </summary>
        private void ctrl_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            if (!_eventController.AreEventsEnabled) return;

            try
            {
                var raiseevent = _condition.CheckValue != e.Text;
                _condition.CheckValue = e.Text;
                _conditionObj.WriteConditionToSetting(_setting, _condition.Settings, e.Text, _condition.RuleName, _condition);
                if (raiseevent)
                {
                    OnRuleConditionChanged();
                }
            }
            catch (Exception ex)
            {
                // Errors are passed to HandleException with false instead of being thrown up into
                // the editor's event.
                HandleException(ex, false);
            }
        }

        private void OnRuleConditionChanged()
        {
            if (!_eventController.AreEventsEnabled) return;

            if (RuleConditionChanged != null)
            {
                RuleConditionChanged(this, new RuleConditionChangedEventArgs());
            }
        }

        /// <summary>
        /// Stores the newly chosen operator, updates the editor's check type and its visibility,
        /// and rebuilds the editor when the operator is a list check. RuleConditionChanged is
        /// raised even if one of these steps failed and was logged.
        /// </summary>
        private void cbConditionOperators_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_eventController.AreEventsEnabled) return;

            try
            {
                var CheckTypeValue = SetCheckTypeOnRuleCondition();

                _valueControl.CheckType = CheckTypeValue;
                _valueControl.Visible = CheckValueControlVisibility();

                if (_condition.RuleName == CheckType.NotInList.ToString() ||
                    _condition.RuleName == CheckType.InList.ToString())
                {
                    // List checks need a different editor type, so the full Initialize runs again
                    // and SetValueControl swaps the editor.
                    Initialize(_setting, _profile, _condition, _conditionObj);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            OnRuleConditionChanged();
        }

        /// <summary>
        /// Maps the selected translated operator text to a CheckType and stores its enum name in
        /// RuleName. A selection must exist, since SelectedItem is dereferenced.
        /// </summary>
        private CheckType SetCheckTypeOnRuleCondition()
        {
            var operatorvalue = cbConditionOperators.SelectedItem.ToString();
            var checkType = operatorvalue.GetCheckTypeFromTranslatedName();
            _condition.RuleName = checkType.ToString();

            return checkType;
        }

        /// <summary>
        /// Returns false only for EqualsSequence and EqualsUnique, which take no value input.
        /// </summary>
        private bool CheckValueControlVisibility()
        {
            var checkType = !_valueControl.CheckType.Equals(CheckType.EqualsSequence) && !_valueControl.CheckType.Equals(CheckType.EqualsUnique);
            return checkType;
        }

        /// <summary>
        /// Does nothing when no value editor has been created.
        /// </summary>
        internal void FocusInputControl()
        {
            _valueControl?.FocusInputControl();
        }

        protected override void Dispose(bool disposing)
        {
            // Unsubscribes under the same conditions as the constructor, so the shared viewer
            // stops calling into this disposed control.
            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                if (CompletionSession.Instance.Viewer is IImageviewer viewer)
                {
                    viewer.ReportItems -= c_ReportItems;
                }
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.cbConditionOperators = new System.Windows.Forms.ComboBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbConditionOperators
            // 
            this.cbConditionOperators.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbConditionOperators.FormattingEnabled = true;
            this.cbConditionOperators.Location = new System.Drawing.Point(2, 2);
            this.cbConditionOperators.Margin = new System.Windows.Forms.Padding(2);
            this.cbConditionOperators.Name = "cbConditionOperators";
            this.cbConditionOperators.Size = new System.Drawing.Size(179, 21);
            this.cbConditionOperators.TabIndex = 0;
            this.cbConditionOperators.SelectedIndexChanged += new System.EventHandler(this.cbConditionOperators_SelectedIndexChanged);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 171F));
            this.tableLayoutPanel1.Controls.Add(this.cbConditionOperators, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(355, 28);
            this.tableLayoutPanel1.TabIndex = 1;
            // 
            // ConditionSettingControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ConditionSettingControl";
            this.Size = new System.Drawing.Size(355, 28);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private static readonly ILog _log = LogManager.GetLogger(typeof(ConditionSettingControl));
        private ComboBox cbConditionOperators;
        private TableLayoutPanel tableLayoutPanel1;
    }
}
