/*
 * Hosts a LookupRuleControl and a save button for training one lookup rule. Initialize stores the
 * table, profile, completion programmability and working object and must come first, because
 * SelectFromTraining and the save handler read them. SelectFromTraining loads either the stored
 * rule or a new one built from the table and the event's search containers, then lets the rule
 * control fill it from the training data. Saving hands the edited rule and all rules of the table
 * to the rule service and closes the form.
 */
using System;
using System.Windows.Forms;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Presentation.Forms;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Recognition;
using valreza.Translation;
using Ninject;

namespace valreza.Learning.WinForms.Lookups
{
    /// <summary>
    /// Lookup training from the completion: one rule of a lookup table (the one the completion
    /// names, else a new rule built from the table), its values filled from the completed fields;
    /// saving stores it with the table's conflict check.
    /// </summary>
    public class frmLookups : FormBase
    {
        private readonly LookupRuleControl lookupRuleControl = new LookupRuleControl { Dock = DockStyle.Fill, AutoScroll = true };
        /// <summary>
        /// The German caption is replaced by the translated text in Initialize.
        /// </summary>
        private readonly Button btnSave = new Button { Dock = DockStyle.Bottom, Text = "Speichern" };
        private LookupTable _lookupTable;
        private Profile _profile;
        private ICompletionProgrammability _completionProgrammability;

        public frmLookups()
        {
            Size = new System.Drawing.Size(800, 500);
            Controls.Add(lookupRuleControl);
            Controls.Add(btnSave);
            btnSave.Click += BtnSave_Click;
        }

        /// <summary>The working object of the completion the training started from.</summary>
        public WorkingObjectBase WorkingObject { get; private set; }

        public LookupRule LookupRule => lookupRuleControl.LookupRule;

        public void Initialize(LookupTable lookupTable, Profile profile, ICompletionProgrammability completionProgrammability, WorkingObjectBase workingObject)
        {
            _lookupTable = lookupTable;
            _profile = profile;
            _completionProgrammability = completionProgrammability;
            WorkingObject = workingObject;
            // A null table only leaves the title empty. SelectFromTraining and saving still read
            // _profile.Id, so they need a non-null profile.
            Text = lookupTable?.Name;
            btnSave.Text = Kernel.Instance.Get<valreza.Translation.Service.ITranslationService>().Translate(TranslationKeys.Speichern);
        }

        public void SelectFromTraining(OnLookupTableForTrainingChosenEventArgs e)
        {
            var lookupRuleService = Kernel.Instance.Get<ILookupRuleService>();
            // A positive id loads an existing rule. Zero or less builds a new rule from the table
            // for this profile.
            var rule = e.LookupRuleId > 0
                ? lookupRuleService.GetById(e.LookupRuleId)
                : lookupRuleService.CreateFromTable(_lookupTable, true, _profile.Id, e.LookupFormSearchContainers);
            // The view wraps the chosen rule for list-control usage. The training event is applied
            // only after this rule is in the control.
            lookupRuleControl.LoadRule(new LookupRuleView(null, null, true, false, false) { LookupRule = rule }, Usage.LookupListControl, _profile.Id, _lookupTable, _completionProgrammability);
            lookupRuleControl.InitializeFromTraining(e);
        }

        private void BtnSave_Click(object sender, EventArgs e)
        {
            // Before any rule is loaded there is nothing to save, and the form stays open.
            if (LookupRule == null) return;
            var lookupRuleService = Kernel.Instance.Get<ILookupRuleService>();
            // The table's current rules are passed so the service can check the edited rule
            // against them before storing it.
            lookupRuleService.UpdateOrInsertRuleWithConflictCheck(LookupRule, lookupRuleService.GetLookupRulesForLookupTable(_lookupTable), _profile.Id);
            Close();
        }
    }
}
