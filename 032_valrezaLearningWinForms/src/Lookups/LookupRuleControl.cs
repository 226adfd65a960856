using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.WinForms.Lookups.V2;

namespace valreza.Learning.WinForms.Lookups
{
    /// <summary>
    /// One lookup rule in the editor: its conditions ("Wenn"), a row each, with a panel to add a
    /// condition, and the outputs of its default output group. The last condition can't be
    /// deleted, and a custom check may stand only once in a rule.
    /// </summary>
    public class LookupRuleControl : UserControl
    {
        private readonly FlowLayoutPanel _pnlConditions = new FlowLayoutPanel { Name = "pnlConditions", Dock = DockStyle.Top, AutoSize = true, FlowDirection = FlowDirection.TopDown, WrapContents = false };
        private readonly OutputMappingGroupControl _outputMappingGroupControl = new OutputMappingGroupControl { Name = "outputMappingGroupControl" };
        private readonly Panel _pnlAddCondition;
        private Usage _usage;
        private int _profileId;
        private LookupTable _lookupTable;
        private ICompletionProgrammability _completionProgrammability;

        public LookupRuleControl()
        {
            AutoSize = true;
            _pnlAddCondition = RulePanelHelper.Create("Condition", 0, 0, "Bedingung hinzufügen", (sender, e) => AddCondition(new RuleCondition { IsActive = true }, true));
            Controls.Add(_outputMappingGroupControl);
            Controls.Add(_pnlAddCondition);
            Controls.Add(_pnlConditions);
        }

        public LookupRuleView LookupRuleView { get; private set; }

        public LookupRule LookupRule => LookupRuleView?.LookupRule;

        public void LoadRule(LookupRuleView lookupRuleView, Usage usage, int profileId, LookupTable lookupTable, ICompletionProgrammability completionProgrammability)
        {
            LookupRuleView = lookupRuleView;
            _usage = usage;
            _profileId = profileId;
            _lookupTable = lookupTable;
            _completionProgrammability = completionProgrammability;
            _pnlConditions.Controls.Clear();
            if (LookupRule == null) return;
            foreach (var ruleCondition in LookupRule.RuleConditions) AddCondition(ruleCondition, false);
            _outputMappingGroupControl.LoadGroup(LookupRule.GetOrCreateDefaultOutputgroup(), profileId, lookupTable?.Id ?? 0, completionProgrammability);
        }

        public void Highlight(bool highlight)
        {
            BackColor = highlight ? SystemColors.GradientInactiveCaption : SystemColors.Control;
        }

        /// <summary>
        /// Whether a condition of this rule checks the custom setting shown under the given name.
        /// </summary>
        public bool IsCustomSettingUsed(string customSettingDisplayName)
        {
            var impl = _lookupTable != null && LookupControlCache.Cache.TryGetValue(_lookupTable.Id, out var entry)
                ? entry.CustomCheckEntries.FirstOrDefault(check => check.DisplayName == customSettingDisplayName)?.CustomSettingImpl
                : null;
            return ConditionControls.Any(control => control.RuleCondition?.CustomSettingImpl != null
                && (control.RuleCondition.CustomSettingImpl == customSettingDisplayName || control.RuleCondition.CustomSettingImpl == impl));
        }

        /// <summary>
        /// Fills the values of the rule's conditions and outputs from the completed fields of the
        /// document the training started from; entries without a field keep their value.
        /// </summary>
        internal void InitializeFromTraining(OnLookupTableForTrainingChosenEventArgs e)
        {
            foreach (var control in ConditionControls.Where(c => c.RuleCondition?.FieldId != null)) control.InitializeFromTraining(e);
            foreach (var control in _outputMappingGroupControl.OutputMappingControls.Where(c => c.OutputMapping?.FieldId != null)) control.InitializeFromTraining(e);
        }

        public bool IsLastCondition()
        {
            return ConditionControls.Count() <= 1;
        }

        private System.Collections.Generic.IEnumerable<RuleConditionControlV2> ConditionControls => _pnlConditions.Controls.OfType<RuleConditionControlV2>();

        private void AddCondition(RuleCondition ruleCondition, bool isNew)
        {
            if (isNew) LookupRule?.RuleConditions.Add(ruleCondition);
            var control = new RuleConditionControlV2();
            control.LoadCondition(ruleCondition, !ConditionControls.Any(), _usage, LookupRule?.Id ?? 0, _profileId, _lookupTable, _completionProgrammability);
            control.DeleteButtonClicked += (sender, e) =>
            {
                LookupRule?.RuleConditions.Remove(control.RuleCondition);
                _pnlConditions.Controls.Remove(control);
                control.Dispose();
            };
            _pnlConditions.Controls.Add(control);
        }
    }
}
