/*
 * Edits the rule and check value of one custom setting action: a combo box lists the rules the
 * action allows, and a value control built by ValueControlCreator sits in the second column.
 * Intitialze rebinds the control to a setting, configuration and action object, then writes the
 * configuration back into the setting. Later value edits are written to the setting at once and
 * raise RuleConditionChanged. A rule change only updates RuleName before raising the same event.
 * Text reported by the image viewer fills the value control when this control holds focus.
 */
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.WinForms.Lookups.ValueControls;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.Learning.Core.IServices.CaptureIntelligence;

namespace valreza.Learning.WinForms.CustomSettings {
    public partial class ActionSettingControl : ControlBase {
        /// <summary>
        /// Mutes the value and rule handlers while Intitialze sets values from code.
        /// </summary>
        private bool _noEvents;
        private ICustomSettingAction _actionObj;
        private CustomSettingAction _action;
        private CustomSetting _setting;

        public ActionSettingControl() {
            InitializeComponent();
            if (!DesignMode && !DebugTools.IsVisualStudio) {
                // Subscribes to the viewer's reported OCR items. Removing first keeps a single
                // subscription, and the lambda drops it when the control is disposed.
                if (CompletionSession.Instance.Viewer != null) {
                    IImageviewer c = CompletionSession.Instance.Viewer as IImageviewer;
                    if (c != null) {
                        c.ReportItems -= c_ReportItems;
                        c.ReportItems += c_ReportItems;
                        this.Disposed += (s, e) => c.ReportItems -= c_ReportItems;
                    }
                }
            }
        }
        /// <summary>
        /// Brings the parent form forward, then passes the text only if focus is inside this
        /// control, so of several rows just the active one receives it.
        /// </summary>
        private void c_ReportItems(object sender, ReportOcrItemEventArgs e) {
            if (ctrl != null) {
                if (ParentForm != null && !ParentForm.ContainsFocus) ParentForm.Focus();
                if (this.ContainsFocus) {
                    ctrl.SetValue(e.Text, valreza.CaptureThis.Common.Lookup.CheckType.Equal, true);

                }
            }
        }

        /// <summary>
        /// A value control of the same type as the current one is kept and reinitialized, while a
        /// control of a different type replaces it in column 1.
        /// </summary>
        public void Intitialze(CustomSetting setting, Profile profile, CustomSettingAction condition, valreza.Learning.Core.IServices.CaptureIntelligence.ICustomSettingAction conditionObj) {
            _noEvents = true;
            _actionObj = conditionObj;
            _action = condition;
            _setting = setting;
            valreza.Learning.WinForms.Lookups.ValueControls.IValueControl control = ValueControlCreator.CreateValueControlForCustomSettingAction(conditionObj, setting, profile, condition);
            if (control != null) {
                if (this.ctrl == null || this.ctrl.GetType() != control.GetType()) {
                    if (this.ctrl != null) tableLayoutPanel1.Controls.Remove(this.ctrl as Control);
                    this.ctrl = control;
                    tableLayoutPanel1.Controls.Add(this.ctrl as Control, 1,0);

                }

             
                if (control != null) {
                    this.ctrl.Initialize(profile.Id, -1, setting, condition, conditionObj);
                }
                List<string> rules = conditionObj.GetPossibleRules(_action, setting, profile);
                cbAll.Items.Clear();
                cbAll.Items.AddRange(rules.ToArray());
                if (!string.IsNullOrEmpty(condition.RuleName)) {
                    cbAll.SelectedItem = condition.RuleName;
                }
                cbAll.Visible = true;
                (this.ctrl as Control).Location = new Point(1, 1);
                (this.ctrl as Control).Dock = DockStyle.Fill;
                (this.ctrl as Control).Margin = new Padding(3);
                this.ctrl.TabIndex = cbAll.TabIndex + 1;
                // Removing before adding keeps one handler when Intitialze runs again on the same
                // value control.
                this.ctrl.ValueChanged -= new Lookups.ValueControls.ValueChangedEventHandler(ctrl_ValueChanged);
                this.ctrl.ValueChanged += new Lookups.ValueControls.ValueChangedEventHandler(ctrl_ValueChanged);
                this.ctrl.SetValue(condition.CheckValue, valreza.CaptureThis.Common.Lookup.CheckType.Equal, false);
            } else {
                this.cbAll.Visible = false;
                tableLayoutPanel1.Controls.Remove(this.ctrl as Control);
                this.ctrl = null;
            }
            // Runs in both branches, so the setting reflects the configuration after every
            // initialization.
            conditionObj.WriteActionToSetting(setting, condition.Settings, condition.CheckValue, condition.RuleName, condition);
            _noEvents = false;
        }

        /// <summary>
        /// The value control currently shown, or null when the action needs none.
        /// </summary>
        public Lookups.ValueControls.IValueControl ctrl { get; set; }

        public event RuleConditionChangedEventHandler RuleConditionChanged;

        /// <summary>
        /// Writes the new value together with the configuration's settings and rule name into the
        /// setting.
        /// </summary>
        private void ctrl_ValueChanged(object sender, Lookups.ValueControls.ValueChangedEventArgs e) {
            if (_noEvents) return;
            _actionObj.WriteActionToSetting(_setting, this._action.Settings, e.Text, this._action.RuleName, _action);
            OnRuleConditionChanged();
        }



        private void OnRuleConditionChanged() {
            if (_noEvents) return;
            if (RuleConditionChanged != null) {
                RuleConditionChanged(this, new RuleConditionChangedEventArgs());
            }
        }

        /// <summary>
        /// Only RuleName on the configuration changes here; the setting is written on the next
        /// value change or Intitialze.
        /// </summary>
        private void cbAll_SelectedIndexChanged(object sender, EventArgs e) {
            if (_noEvents) return;
            _action.RuleName = cbAll.SelectedItem.ToString();
            OnRuleConditionChanged();
        }


    }
}
