/*
 * Lets a lookup table be picked in a combo box, lists the rules of that table, and loads the
 * selected rule into a LookupRuleControl for editing. Changing the table reloads the rules, and
 * changing the rule selection loads that rule, or none, into the rule control. New shows a rule
 * built from the table, Save passes the rule control's rule together with the loaded rules to the
 * conflict-checked insert or update, and Delete removes the selected rule after confirmation; each
 * reloads the rules afterwards. Initialize must run first to fill the table list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.WinForms.Lookups;
using Ninject;

namespace valreza.LearningTool.UI.Admin.Controls
{
    /// <summary>
    /// The admin tab "Wenn-Dann-Regeln": the lookup tables and their rules
    /// (<see cref="ILookupTableService"/>, <see cref="ILookupRuleService"/>); a rule is edited in the
    /// lookup rule control of the completion and saved with the table's conflict check, created
    /// from the table, or deleted.
    /// </summary>
    public class LookupAdminControl : ControlBase
    {
        private readonly ComboBox cbTables = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = nameof(LookupTable.Name) };
        private readonly ListBox lstRules = new ListBox { Dock = DockStyle.Fill };
        private readonly Panel leftPanel = new Panel { Dock = DockStyle.Left, Width = 300 };
        private readonly Panel rulePanel = new Panel { Dock = DockStyle.Fill, AutoScroll = true };
        private readonly LookupRuleControl lookupRuleControl = new LookupRuleControl { Dock = DockStyle.Top };
        private readonly FlowLayoutPanel buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
        private readonly Button btnNew = new Button { Text = "Neu", AutoSize = true };
        private readonly Button btnSave = new Button { Text = "Speichern", AutoSize = true };
        private readonly Button btnDelete = new Button { Text = "Löschen", AutoSize = true };
        /// <summary>
        /// The list bound to lstRules; Save passes it to the conflict check, so it must always
        /// belong to the selected table.
        /// </summary>
        private List<LookupRule> _rules = new List<LookupRule>();

        public LookupAdminControl()
        {
            leftPanel.Controls.Add(lstRules);
            leftPanel.Controls.Add(cbTables);
            rulePanel.Controls.Add(lookupRuleControl);
            buttonPanel.Controls.AddRange(new Control[] { btnNew, btnSave, btnDelete });
            // Added last, the button panel docks first across the top; the left panel and then the
            // rule panel share the space below it.
            Controls.Add(rulePanel);
            Controls.Add(leftPanel);
            Controls.Add(buttonPanel);
            cbTables.SelectedIndexChanged += (sender, e) => LoadRules();
            lstRules.SelectedIndexChanged += (sender, e) => ShowRule(lstRules.SelectedItem as LookupRule);
            btnNew.Click += BtnNew_Click;
            btnSave.Click += BtnSave_Click;
            btnDelete.Click += BtnDelete_Click;
        }

        private ILookupRuleService LookupRuleService => Kernel.Instance.Get<ILookupRuleService>();

        private LookupTable SelectedTable => cbTables.SelectedItem as LookupTable;

        /// <summary>
        /// Read on each access, so the profile chosen at that moment is used.
        /// </summary>
        private int ProfileId => WorkingObject.Instance.ChosenProfileId;

        public void Initialize()
        {
            try
            {
                // The current table's Id is kept before rebinding: if table 7 was selected and
                // still exists after the reload, it is selected again; otherwise the binding's own
                // selection stays. With no previous table the Id is null and matches nothing.
                var selectedId = SelectedTable?.Id;
                var tables = Kernel.Instance.Get<ILookupTableService>().GetLookupTables().OrderBy(x => x.Name).ToList();
                cbTables.DataSource = tables;
                var selected = tables.FirstOrDefault(x => x.Id == selectedId);
                if (selected != null) cbTables.SelectedItem = selected;
                // The rules are reloaded here in any case, also when the selected table stays the
                // same.
                LoadRules();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void LoadRules()
        {
            try
            {
                // With no table an empty list is bound, which empties the rule list.
                _rules = SelectedTable == null ? new List<LookupRule>() : LookupRuleService.GetLookupRulesForLookupTable(SelectedTable);
                lstRules.DataSource = _rules;
                // After rebinding, the rule control shows whatever item the list box now selects,
                // or no rule when the list is empty.
                ShowRule(lstRules.SelectedItem as LookupRule);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void ShowRule(LookupRule rule)
        {
            // Every rule, or null, is wrapped in a fresh LookupRuleView and shown in the lookup
            // list usage with the chosen profile and the selected table.
            lookupRuleControl.LoadRule(new LookupRuleView(null, null, true, false, false) { LookupRule = rule }, Usage.LookupListControl, ProfileId, SelectedTable, null);
        }

        private void BtnNew_Click(object sender, EventArgs e)
        {
            try
            {
                if (SelectedTable == null) return;
                lstRules.ClearSelected();
                // The selection is cleared first because that raises SelectedIndexChanged, which
                // loads no rule; the created rule is shown afterwards and so stays in the rule
                // control.
                ShowRule(LookupRuleService.CreateFromTable(SelectedTable, true, ProfileId, null));
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void BtnSave_Click(object sender, EventArgs e)
        {
            try
            {
                var rule = lookupRuleControl.LookupRule;
                if (rule == null) return;
                // The table's currently loaded rules go along for the conflict check; the list is
                // then reloaded from the service.
                LookupRuleService.UpdateOrInsertRuleWithConflictCheck(rule, _rules, ProfileId);
                LoadRules();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void BtnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                if (!(lstRules.SelectedItem is LookupRule rule)) return;
                // The prompt text comes from the rule's ToString; any answer but Yes cancels.
                if (MessageBox.Show(this, rule + " löschen?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
                LookupRuleService.DeleteRule(rule);
                LoadRules();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
    }
}
