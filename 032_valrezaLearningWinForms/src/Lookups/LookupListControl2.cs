using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.IoC_Kernel;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Recognition;
using Ninject;

namespace valreza.Learning.WinForms.Lookups
{
    /// <summary>
    /// The rules of one lookup table (the one handed to Initialize, else the one named by
    /// LookupTableNameToShow) as a list, with the editor of the chosen rule below it. From the
    /// training, the list holds the rules whose conditions match the search containers and opens
    /// the chosen rule, or a new rule built from the table and the containers. "Speichern" stores
    /// the rule with the table's conflict check.
    /// </summary>
    public class LookupListControl2 : UserControl
    {
        private readonly ListBox _lstRules = new ListBox { Name = "lstRules", Dock = DockStyle.Top, Height = 150 };
        private readonly LookupRuleControl _lookupRuleControl = new LookupRuleControl { Name = "lookupRuleControl", Dock = DockStyle.Fill, AutoSize = false, AutoScroll = true };
        private readonly FlowLayoutPanel _pnlButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
        private readonly Button _btnNew = new Button { Name = "btnNew", Text = "Neue Regel", AutoSize = true };
        private readonly Button _btnSave = new Button { Name = "btnSave", Text = "Speichern", AutoSize = true };
        private List<LookupRule> _rules = new List<LookupRule>();
        private LookupRule _loadedCopy;
        private LookupTable _lookupTable;
        private bool _fromTraining;

        public LookupListControl2()
        {
            _pnlButtons.Controls.Add(_btnNew);
            _pnlButtons.Controls.Add(_btnSave);
            Controls.Add(_lookupRuleControl);
            Controls.Add(_lstRules);
            Controls.Add(_pnlButtons);
            _lstRules.SelectedIndexChanged += (sender, e) => LoadRule(_lstRules.SelectedItem as LookupRule);
            _btnNew.Click += (sender, e) => LoadRule(CreateRule());
            _btnSave.Click += (sender, e) => Save();
        }

        public ICompletionProgrammability CompletionProgrammability { get; set; }

        /// <summary>The field values of the training document that the shown rules must match.</summary>
        public List<LookupFormSearchContainer> InitializationContainer { get; set; }

        public bool Initialized { get; set; }

        /// <summary>The name (display or internal) of the lookup table this list shows.</summary>
        public string LookupTableNameToShow { get; set; }

        /// <summary>Set when the rules are to be read again on the next selection.</summary>
        public bool MustReload { get; set; }

        /// <summary>Set when the rules are to be read past the cache on the next selection.</summary>
        public bool MustReloadCache { get; set; }

        public Profile Profile { get; set; }

        public WorkingObjectBase WorkingObject { get; set; }

        public LookupTable LookupTable => _lookupTable ?? (_lookupTable = FindLookupTable());

        public LookupRule LookupRule => _lookupRuleControl.LookupRule;

        /// <summary>Whether the rule in the editor differs from the one loaded (or is new and not saved).</summary>
        public bool SomethingChanged => LookupRule != null && (_loadedCopy == null || !LookupRule.CompareTo(_loadedCopy));

        public void Initialize(Profile profile, LookupTable lookupTable, List<LookupFormSearchContainer> initializationContainer,
            ICompletionProgrammability completionProgrammability, WorkingObjectBase workingObject, bool fromTraining)
        {
            Profile = profile;
            if (lookupTable != null) _lookupTable = lookupTable;
            InitializationContainer = initializationContainer;
            CompletionProgrammability = completionProgrammability;
            WorkingObject = workingObject;
            _fromTraining = fromTraining;
            MustReload = true;
            Initialized = true;
        }

        /// <summary>
        /// Shows the rules of the table that match the event's search containers (else this list's
        /// InitializationContainer) and opens the chosen rule; without one, the first rule, or a new
        /// rule when none matches and the event allows creating one.
        /// </summary>
        public void SelectFromTraining(OnLookupTableForTrainingChosenEventArgs e)
        {
            if (e == null || LookupTable == null || Profile == null) return;
            if (e.LookupTable != null && e.LookupTable.Id != LookupTable.Id) return;
            var containers = e.LookupFormSearchContainers ?? InitializationContainer ?? new List<LookupFormSearchContainer>();
            var lookupRuleService = Kernel.Instance.Get<ILookupRuleService>();
            _rules = lookupRuleService.GetLookupRulesForLookupTable(LookupTable, MustReloadCache || MustReload || e.ForceSearch)
                .Where(rule => Matches(rule, containers)).OrderBy(rule => rule.Prio).ThenBy(rule => rule.Id).ToList();
            MustReloadCache = MustReload = false;
            _lstRules.DataSource = null;
            _lstRules.DataSource = _rules;
            var chosen = _rules.FirstOrDefault(rule => rule.Id == e.LookupRuleId) ?? _rules.FirstOrDefault();
            if (chosen == null && e.CreateNew && _fromTraining) chosen = lookupRuleService.CreateFromTable(LookupTable, true, Profile.Id, containers);
            if (chosen != null && _rules.Contains(chosen)) _lstRules.SelectedItem = chosen;
            LoadRule(chosen);
            if (chosen != null) _lookupRuleControl.InitializeFromTraining(e);
        }

        /// <summary>
        /// A rule matches when each container with a value has a condition on its field with that
        /// value (case ignored); a container whose field has no condition in the rule is passed
        /// when it says so.
        /// </summary>
        private static bool Matches(LookupRule rule, List<LookupFormSearchContainer> containers)
        {
            foreach (var container in containers.Where(c => !string.IsNullOrEmpty(c.Value)))
            {
                var conditions = rule.RuleConditions.Where(c => c.FieldId == container.FieldId).ToList();
                if (!conditions.Any())
                {
                    if (container.ShowIfConditionNotExists) continue;
                    return false;
                }
                if (!conditions.Any(c => string.Equals(c.CheckValue, container.Value, StringComparison.InvariantCultureIgnoreCase))) return false;
            }
            return true;
        }

        private LookupTable FindLookupTable()
        {
            if (string.IsNullOrEmpty(LookupTableNameToShow)) return null;
            var tables = Kernel.Instance.Get<ILookupTableService>().GetLookupTables();
            return tables?.FirstOrDefault(t => t.DisplayName == LookupTableNameToShow || t.InternalName == LookupTableNameToShow || t.Name == LookupTableNameToShow);
        }

        private LookupRule CreateRule()
        {
            if (LookupTable == null || Profile == null) return null;
            return Kernel.Instance.Get<ILookupRuleService>().CreateFromTable(LookupTable, true, Profile.Id, InitializationContainer);
        }

        private void LoadRule(LookupRule rule)
        {
            if (rule == LookupRule && rule != null) return;
            _loadedCopy = rule != null && rule.Id > 0 ? (LookupRule)rule.Clone() : null;
            _lookupRuleControl.LoadRule(new LookupRuleView(null, null, true, false, false) { LookupRule = rule }, Usage.LookupListControl, Profile?.Id ?? 0, LookupTable, CompletionProgrammability);
        }

        private void Save()
        {
            if (LookupRule == null || Profile == null) return;
            var lookupRuleService = Kernel.Instance.Get<ILookupRuleService>();
            lookupRuleService.UpdateOrInsertRuleWithConflictCheck(LookupRule, lookupRuleService.GetLookupRulesForLookupTable(LookupTable), Profile.Id);
            _loadedCopy = (LookupRule)LookupRule.Clone();
            if (!_rules.Contains(LookupRule))
            {
                _rules.Add(LookupRule);
                _lstRules.DataSource = null;
                _lstRules.DataSource = _rules;
                _lstRules.SelectedItem = LookupRule;
            }
        }
    }

    /// <summary>
    /// The rule list of one given lookup table, as a page of the training's rule tab.
    /// </summary>
    public class SingleLookupListControl : LookupListControl2
    {
        public SingleLookupListControl(LookupTable lookupTable)
        {
            LookupTableNameToShow = lookupTable?.DisplayName;
            Initialize(null, lookupTable, null, null, null, true);
            Initialized = false;
        }

        public void Initialize(Profile profile, ICompletionProgrammability completionProgrammability, WorkingObjectBase workingObject)
        {
            Initialize(profile, LookupTable, InitializationContainer, completionProgrammability, workingObject, true);
        }
    }
}
