/*
 * Shows one action row of a custom setting: a combo box of the actions the CI service allows for
 * that setting, an ActionSettingControl for the chosen action's rule and value, and a delete icon.
 * LoadMapping stores the setting, action configuration and profile, and fills the combo through
 * UpdateOutputMapping. It then selects the entry matching the stored action, which initializes the
 * embedded control. Choosing another entry clears the old action from the setting, rewrites the
 * configuration and reinitializes the embedded control. Combo and embedded-control changes surface
 * as OutputMappingChanged, and a confirmed delete as RemoveButtonClicked, while the _noEvents flag
 * mutes these during loading.
 */
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.WinForms.Lookups.ValueControls;
using valreza.CompletionV2.WinForm;
using System;
using System.Linq;
using System.Windows.Forms;
using Ninject;
using valreza.Translation;
using valreza.Learning.Core.IServices;
using valreza.AF.Common;
using valreza.Learning.Core.IServices.CaptureIntelligence;
using valreza.Learning.WinForms.Lookups;
using valreza.Learning;
using valreza.Data;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities;

namespace valreza.Learning.WinForms.CustomSettings {
    public partial class ActionControl : ControlBase {
        private Lookups.ValueControls.IValueControl ctrl = null;
        /// <summary>
        /// Raised while the combo box is filled or a selection is made from code, so the handlers
        /// ignore those changes and no OutputMappingChanged fires.
        /// </summary>
        private bool _noEvents = false;
        public ICustomSettingAction _action = null;
        private Learning.Domain.Entities.CI.CustomSetting _customSetting = null;
        private CustomSettingAction _actionConf;
        private Profile _profile;

        public ActionControl() {
            InitializeComponent();
            // Outside the designer the labels are translated and embedded rule changes are
            // forwarded. The layout's trash icon replaces the default delete image when one is
            // set.
            if (!DesignMode && !DebugTools.IsVisualStudio) {
                this.Translate();

                actionSettingControl1.RuleConditionChanged += actionSettingControl1_RuleConditionChanged;
                LayoutContainer layout = LayoutContainer.CurrentLayoutContainer;
                if (layout.TrashIcon != null) {
                    this.pDelete.BackgroundImage = layout.TrashIcon;
                }
            }
        }

        private void actionSettingControl1_RuleConditionChanged(object sender, RuleConditionChangedEventArgs e) {
            OnOutputMappingChanged();
        }

      

        /// <summary>
        /// Needs a non-null actionConf, since it is read during matching and written on a later
        /// selection change. With firstControl the delete icon is hidden, so the first row offers
        /// no delete.
        /// </summary>
        internal void LoadMapping(ICustomSettingAction c, Learning.Domain.Entities.CI.CustomSetting customSetting, bool firstControl, CustomSettingAction actionConf, Profile profile) {
            _noEvents = true;
            _customSetting = customSetting;
            _action = c;
            _actionConf = actionConf;
            _profile = profile;
            UpdateOutputMapping();
            // UpdateOutputMapping resets the flag to false, so it is raised again before the
            // selection is set from code below.
            _noEvents = true;
            // With a single possible action there is nothing to choose, so its name is shown as a
            // plain label instead.
            if (cbAction.Items.Count == 1) {
                this.cbAction.Visible = false;
                this.lblRule.Visible = true;
            }
            if (firstControl) {
                pDelete.Visible = false;
            }
            // Matching runs in two passes: first an entry with the same action type and the same
            // Settings, then, if none matched, the first entry with the same type. When neither
            // matches, nothing is selected and the embedded control is not initialized.
            if (_action != null) {
                foreach (var item in cbAction.Items) {
                    CustomSettingsActionMapper actionMapper = (item as ActionContainer).CustomSettingAction;
                    if (actionMapper.Action.GetType() == _action.GetType() && actionMapper.Settings == actionConf.Settings) {
                        cbAction.SelectedItem = item;
                        lblRule.Text = item.ToString();
                        actionSettingControl1.Intitialze(customSetting, _profile, _actionConf, c);
                        break;

                    }
                }
                if (cbAction.SelectedItem == null) {
                    foreach (var item in cbAction.Items) {
                        CustomSettingsActionMapper actionMapper = (item as ActionContainer).CustomSettingAction;
                        if (actionMapper.Action.GetType() == _action.GetType()) {
                            cbAction.SelectedItem = item;
                            lblRule.Text = item.ToString();
                            actionSettingControl1.Intitialze(customSetting, _profile, _actionConf, c);
                            break;
                        }
                    }

                }
            }
            _noEvents = false;
        }

        public event OutputMappingChangedEventHandler OutputMappingChanged;

        private void OnOutputMappingChanged() {
            if (_noEvents) return;
            if (OutputMappingChanged != null) {
                OutputMappingChanged(this, new OutputMappingChangedEventArgs());
            }
        }

        private void Translate() {
            this.TranslationService.Translate(lblRule);
            this.TranslationService.Translate(lblOutput);
        }

        private void tableLayoutPanel1_Enter(object sender, EventArgs e) {
            this.OnEnter(e);
        }

        private void panelTop1_Click(object sender, EventArgs e) {
            // Clicks on the row's panels and labels raise Enter for the whole control, so a
            // container can track the active row. This is skipped when the control already has
            // focus.
            if (this.Focused) return;
            this.OnEnter(e);
        }



        /// <summary>
        /// Rebuilds the combo box from the service's possible actions for the current setting,
        /// configuration and profile. The previous selection is lost and must be restored by the
        /// caller, as LoadMapping does.
        /// </summary>
        internal void UpdateOutputMapping() {
            _noEvents = true;
            cbAction.Items.Clear();

            ICIService cIService = IoC_Kernel.Kernel.Instance.Get<ICIService>();
            var actions = cIService.GetPossibleActionsForCustomSettingForm(_customSetting, _actionConf, _profile);
            foreach (CustomSettingsActionMapper item in actions) {
                ActionContainer ctrl = new ActionContainer(item);
                cbAction.Items.Add(ctrl);
            }
            _noEvents = false;
        }

        /// <summary>
        /// First removes what the old action wrote to the setting. The configuration then takes the
        /// new action's assembly-qualified type name and settings before the embedded control is
        /// reinitialized and the change is reported.
        /// </summary>
        private void cbAction_SelectedIndexChanged(object sender, EventArgs e) {
            if (_noEvents) return;
            if (_action != null) {
                _action.ClearFromSetting(_customSetting, this._actionConf);
            }
            _action = (cbAction.SelectedItem as ActionContainer).CustomSettingAction.Action;
            _actionConf.TypeName = (cbAction.SelectedItem as ActionContainer).CustomSettingAction.Action.GetType().AssemblyQualifiedName;
            _actionConf.Settings = (cbAction.SelectedItem as ActionContainer).CustomSettingAction.Settings;
            actionSettingControl1.Intitialze(_customSetting, _profile, _actionConf, _action);

            OnOutputMappingChanged();

        }

        /// <summary>
        /// Only after the user answers Yes does the action clear itself from the setting. Removing
        /// the row itself is left to RemoveButtonClicked subscribers.
        /// </summary>
        private void deleteIcon_Click(object sender, EventArgs e) {
            if (MessageBoxAdapter.Show(this.TranslationService.Translate(valreza.Translation.TranslationKeys.Frage_Aktion_löschen, "Sind Sie sicher, dass Sie die Aktion löschen möchten?"), this.TranslationService.Translate(valreza.Translation.TranslationKeys.Loeschen, "Löschen"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly) == DialogResult.Yes) {
                if (_action != null) _action.ClearFromSetting(_customSetting, _actionConf);
                OnRemoveButtonClicked();
            }
        }

        private void OnRemoveButtonClicked() {
            if (RemoveButtonClicked != null) {
                RemoveButtonClicked(this, new EventArgs());
            }
        }

        public event EventHandler RemoveButtonClicked;

    }

    class ActionContainer {
        public override string ToString() {
            return this.Text;
        }

        public string Text { get; set; }

        public CustomSettingsActionMapper CustomSettingAction { get; set; }

        public CustomSettingActionAttribute Attribute { get; set; }
        
        /// <summary>
        /// The action type must carry CustomSettingActionAttribute, as the first found attribute is
        /// taken without a check. The display text comes from the action for the mapper's settings.
        /// </summary>
        public ActionContainer(CustomSettingsActionMapper action) {
            this.CustomSettingAction = action;
            var atts = action.Action.GetType().GetCustomAttributes(typeof(CustomSettingActionAttribute), false);
            this.Attribute = (CustomSettingActionAttribute)atts.ElementAt(0);
            this.Text = action.Action.GetText(action.Settings);
        }

    }
}
