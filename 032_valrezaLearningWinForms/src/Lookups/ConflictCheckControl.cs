/*
 * Shows a lookup rule next to every rule that takes part in its conflicts, with one
 * LookupRuleControl panel per rule, placed through the list switcher into the scrolling panel.
 * Initialize must run first: it builds the rule list with the starting rule at the front and
 * stores the profile id that each panel is loaded with. When the user confirms, the first rule is
 * solved against the other shown rules and all rules of its lookup table through
 * ILookupRuleService. The outcome is reported through the CloseForm event, which the hosting form
 * turns into its own DialogResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Presentation;
using valreza.AF.Presentation.Forms;
using Forms = valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.ValueObjects.Lookup;
using valreza.Learning.WinForms.Lookups;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.Entities;

namespace valreza.Learning.WinForms.Lookups
{
    public partial class ConflictCheckControl : ControlBase
    {
        private List<LookupRuleConflict> _conflicts = null;
        private LookupRule _rule = null;
        /// <summary>
        /// Passed to LookupRuleControl.LoadRule for each panel the list switcher creates.
        /// </summary>
        private int _profileId;

        /// <summary>
        /// Carries the dialog result that the hosting form should take over when the control asks
        /// to close.
        /// </summary>
        public class CloseFormEventArgs : EventArgs
        {
            private DialogResult _result;
            public DialogResult result { get { return this._result; }  set{ this._result=value; }   }
        }

        public delegate void CloseFormEventHandler(object sender, CloseFormEventArgs e);
        public event CloseFormEventHandler CloseForm;
        /// <summary>
        /// Raises CloseForm only when a handler is attached; with no subscriber the close request
        /// has no effect.
        /// </summary>
        private void OnCloseForm(DialogResult result)
        {
            if(CloseForm != null)
            {
                CloseFormEventArgs e = new CloseFormEventArgs();
                e.result = result;
                CloseForm(this, e);
            }
        }

        public ConflictCheckControl()
        {
            InitializeComponent();
        }




        /// <summary>
        /// Warns first if any output mapping of any shown rule is inactive, then solves the
        /// conflicts; a "No" to that question leaves the dialog open without solving.
        /// </summary>
        private void btnResolved_Click(object sender, EventArgs e)
        {
            try
            {
                bool showInactive = false;
                // The switcher items are the rules set by Initialize, so index 0 is the starting
                // rule.
                List<LookupRule> rules = listSwitcherControl1.Items.Cast<LookupRule>().ToList();
                foreach (LookupRule rule in rules)
                {
                    foreach (OutputMappingGroup grp in rule.OutputMappingGroups)
                    {
                        foreach (OutputMapping mapping in grp.OutputMappings)
                        {
                            if (!mapping.IsActive)
                                showInactive = true;
                        }
                    }
                }

                // Short-circuit: the question is asked only when an inactive mapping was found.
                if (!showInactive || Forms.MessageBoxAdapter.Show("Sie haben nicht alle Ausgaben aktiviert. Sind Sie sicher, dass Sie die Konflikte gelöst haben?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly) == DialogResult.Yes)
                {
                    // check
                    if (rules != null && rules.Count > 0)
                    {
                        // The starting rule is taken out so it is solved against the remaining
                        // rules only, e.g. shown rules [A, B, C] become SolveLogicalConflict(A,
                        // [B, C], all rules of A's table).
                        LookupRule rule = rules[0];
                        rules.Remove(rule);

                        ILookupRuleService service = IoC_Kernel.Kernel.Instance.Get<ILookupRuleService>();

                        List<LookupRule> allLookupRulesOfLookupTable = service.GetLookupRulesForLookupTable(rule.LookupTable, true);


                        LookupRuleConflictSolveResult result = service.SolveLogicalConflict(rule, rules, allLookupRulesOfLookupTable);

                        // Only NoConflicts closes the dialog with OK; any other result without
                        // UpdateExceptions leaves it open and shows nothing.
                        if (result.SolveResult == SolveResult.NoConflicts)
                        {
                            // alles geklärt
                            OnCloseForm(DialogResult.OK);
                        }
                        else
                        {
                            if (result.UpdateExceptions != null)
                            {
                                // Thrown into the surrounding catch so it reaches the user through
                                // the error message box.
                                throw new Exception("Fehler beim Lösen der Konflikte.\nEs ist unerwartet zu Update-Fehlern gekommen.");
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Every failure in the handler, service errors included, ends here and the dialog
                // stays open.
                Forms.MessageBoxAdapter.Show("Beim Auflösen der Konflikte ist folgender Fehler aufgetreten" + Environment.NewLine + exc.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            OnCloseForm(DialogResult.Cancel);
        }


        /// <summary>
        /// Sets the rules shown: the starting rule first, then each rule named in a conflict entry,
        /// in order of first appearance.
        /// </summary>
        public void Initialize(LookupRule rule, List<LookupRuleConflict> conflicts, int profileId)
        {
            _conflicts = conflicts;
            _rule = rule;
            _profileId = profileId;

            // Ausgangsregel immer an erste Stelle:
            List<LookupRule> rules = new List<LookupRule>();
            rules.Add(rule);

            // Regeln, die an Konflikten beteiligt sind.
            foreach (LookupRuleConflict conflict in conflicts)
            {

                foreach (LookupRuleConflictEntry entry in conflict.LookupRuleConflictEntries)
                {
                    // Matching by Id keeps a rule that occurs in several entries, or that is the
                    // starting rule, from being listed twice.
                    if (!rules.Any(c => c.Id == entry.LookupRule.Id ))
                    {
                        if(!rules.Contains(entry.LookupRule))
                        {
                            rules.Add(entry.LookupRule);
                        }
                    }
                }
            }

            // The panel type and target collection are set before Initialize so the switcher
            // creates LookupRuleControl panels inside pElements.
            listSwitcherControl1.TypeOfPanelToCreate = typeof(LookupRuleControl);
            this.listSwitcherControl1.ListPanel = this.pElements.Controls;
            this.listSwitcherControl1.Items = rules.Cast<object>().ToList();
            this.listSwitcherControl1.Initialize();
        }

        /// <summary>
        /// Runs for each panel the switcher creates: fetches the rule's lookup table, hooks Enter
        /// for highlighting and loads the rule in conflict-check usage.
        /// </summary>
        private void listSwitcherControl1_PanelControlAdded(object sender, PanelControlAddedEventArgs e)
        {
            valreza.Learning.Core.IServices.Lookup.ILookupTableService service = IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.Lookup.ILookupTableService>();

            LookupTable table = service.GetLookupTable((e.RelatedObject as LookupRuleView).LookupRuleForAdmin.LookupTableId);

            e.Control.Enter += ctrl_Enter;

            (e.Control as UserControl).AutoSize = true;
            (e.Control as LookupRuleControl).LoadRule(e.RelatedObject as LookupRuleView, Usage.ConflictCheckForm, _profileId, table, null);
        }


        /// <summary>
        /// Highlights only the rule panel that received focus and clears the highlight on all
        /// others in pElements.
        /// </summary>
        void ctrl_Enter(object sender, EventArgs e)
        {
            foreach( object ctrl in this.pElements.Controls )
            {
                LookupRuleControl control = ctrl as LookupRuleControl;
                if( control != null )
                {
                    if( control == sender )
                    {
                        control.Highlight(true);
                    }
                    else
                    {
                        control.Highlight(false);
                    }
                }
            }
        }
    }
}
