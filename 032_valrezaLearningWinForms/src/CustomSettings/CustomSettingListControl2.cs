/*
 * Hosts a list of rules above a CustomSettingControl editor, with "Neue Regel" and "Speichern" at
 * the bottom. Initialize must run first: it stores the profile that SelectFromTraining and "Neue
 * Regel" need, and without it both do nothing. Rules reach the editor only through LoadRule. The
 * _changed flag is set by edits in the editor and by new rules, is cleared on load and save, and
 * backs SomethingChanged. Rule lookup, creation and storing go through services resolved from
 * Kernel.Instance at the moment they are needed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.CaptureIntelligence;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Recognition;
using Ninject;

namespace valreza.Learning.WinForms.CustomSettings
{
    /// <summary>
    /// The custom settings (if-then rules of the automatic processing) as a list, with the editor
    /// of the chosen rule below it. From the training, the list holds the rules found by the
    /// search text of the document's field values and opens the chosen rule, or a new rule made
    /// from those values. "Speichern" stores the rule.
    /// </summary>
    public class CustomSettingListControl2 : ControlBase
    {
        private readonly ListBox _lstRules = new ListBox { Name = "lstRules", Dock = DockStyle.Top, Height = 150 };
        private readonly CustomSettingControl _customSettingControl = new CustomSettingControl { Name = "customSettingControl", Dock = DockStyle.Fill, AutoScroll = true };
        private readonly FlowLayoutPanel _pnlButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
        private readonly Button _btnNew = new Button { Name = "btnNew", Text = "Neue Regel", AutoSize = true };
        private readonly Button _btnSave = new Button { Name = "btnSave", Text = "Speichern", AutoSize = true };
        private List<CustomSetting> _rules = new List<CustomSetting>();
        private Profile _profile;
        /// <summary>
        /// Becomes true on any edit or new rule; false after LoadRule or Save.
        /// </summary>
        private bool _changed;

        public CustomSettingListControl2()
        {
            _pnlButtons.Controls.Add(_btnNew);
            _pnlButtons.Controls.Add(_btnSave);
            Controls.Add(_customSettingControl);
            Controls.Add(_lstRules);
            Controls.Add(_pnlButtons);
            // Edits made in the editor mark the rule as unsaved.
            _customSettingControl.CustomSettingChanged += (sender, e) => _changed = true;
            // A null selection is ignored by LoadRule. This includes the null that can appear
            // while DataSource is being replaced.
            _lstRules.SelectedIndexChanged += (sender, e) => LoadRule(_lstRules.SelectedItem as CustomSetting);
            _btnNew.Click += (sender, e) =>
            {
                if (_profile == null) return;
                // The new rule is built from the training field values and loaded into the editor.
                // It joins the list only once it has been saved. _changed is set after LoadRule
                // because LoadRule clears it.
                LoadRule(Kernel.Instance.Get<ICustomSettingService>().Create(_profile.Id, InitializationContainer));
                _changed = true;
            };
            _btnSave.Click += (sender, e) => Save();
        }

        public ICompletionProgrammability CompletionProgrammability { get; set; }

        /// <summary>The field values of the training document that the shown rules are searched by.</summary>
        public List<CustomSettingFormSearchContainer> InitializationContainer { get; set; }

        public bool Initialized { get; set; }

        public WorkingObjectBase WorkingObject { get; set; }

        /// <summary>Whether the rule in the editor was changed and not saved.</summary>
        public bool SomethingChanged => _changed;

        /// <summary>
        /// Stores the profile and collaborators and marks the control as initialized; no rules are
        /// loaded here.
        /// </summary>
        public void Initialize(Profile profile, ICompletionProgrammability completionProgrammability, WorkingObjectBase workingObject, bool fromTraining)
        {
            _profile = profile;
            CompletionProgrammability = completionProgrammability;
            WorkingObject = workingObject;
            Initialized = true;
        }

        public void SelectFromTraining(OnCustomSettingTableForTrainingChosenEventArgs e)
        {
            if (e == null || _profile == null) return;
            // Field values from the event come first, then InitializationContainer, then an empty
            // list.
            var containers = e.CustomSettingFormSearchContainers ?? InitializationContainer ?? new List<CustomSettingFormSearchContainer>();
            var service = Kernel.Instance.Get<ICustomSettingService>();
            var searchText = service.GetSearchText(containers, _profile.Id);
            // The found rules are listed in ascending Id order.
            _rules = service.GetCustomSettingsByFilter(searchText, _profile, null, null).OrderBy(rule => rule.Id).ToList();
            // DataSource is cleared first so that assigning the list again makes the box re-read
            // its items.
            _lstRules.DataSource = null;
            _lstRules.DataSource = _rules;
            // The rule with the event's id is preferred; otherwise the first listed one, for
            // example the lowest id when id 7 is not found. With no rules found, nothing is
            // selected and the editor keeps its previous rule.
            var chosen = _rules.FirstOrDefault(rule => rule.Id == e.CustomSettingRuleId) ?? _rules.FirstOrDefault();
            // Selecting the rule raises SelectedIndexChanged, which already loads it. The call
            // below then returns early if the editor holds this rule.
            if (chosen != null) _lstRules.SelectedItem = chosen;
            LoadRule(chosen);
        }

        private void LoadRule(CustomSetting rule)
        {
            // Reloading the rule that is already shown is skipped, so unsaved edits and the
            // _changed flag survive a repeated selection.
            if (rule == null || rule == _customSettingControl.Rule) return;
            _customSettingControl.LoadRule(rule, _profile, CompletionProgrammability);
            _changed = false;
        }

        private void Save()
        {
            var rule = _customSettingControl.Rule;
            if (rule == null) return;
            _customSettingControl.Update();
            var ciService = Kernel.Instance.Get<ICIService>();
            // An Id above zero means the rule is already stored; zero or below inserts it.
            if (rule.Id > 0) ciService.UpdateCustomSetting(rule);
            else ciService.InsertCustomSetting(rule);
            _changed = false;
            // A rule saved for the first time, such as one made with "Neue Regel", is appended to
            // the list, which is rebound and selects it.
            if (!_rules.Contains(rule))
            {
                _rules.Add(rule);
                _lstRules.DataSource = null;
                _lstRules.DataSource = _rules;
                _lstRules.SelectedItem = rule;
            }
        }
    }
}
