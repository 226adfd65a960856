using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ninject;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.Services.CaptureIntelligence;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.ValueObjects.CI;

namespace valreza.LearningTool.UI.Admin.Recognition.Tables
{
    /// <summary>
    /// The validation or normalization rules of one scope (e.g. a table): every CI method that the
    /// request settings allow is listed, checked when a rule of the scope uses it. OK stores a new
    /// rule for each newly checked method (in the scope of the second container) and deletes the
    /// rules of the methods that were unchecked.
    /// </summary>
    public class frmSimpleCi : Form
    {
        private readonly Label _lblInfo = new Label { Name = "lblInfo", Dock = DockStyle.Top, Height = 44 };
        private readonly CheckedListBox _lstMethods = new CheckedListBox { Name = "lstMethods", Dock = DockStyle.Fill, CheckOnClick = true };
        private readonly List<CiRule> _existingRules = new List<CiRule>();
        private CiDbContentContainer _ruleContainer;

        public frmSimpleCi()
        {
            Text = "Regeln";
            StartPosition = FormStartPosition.CenterParent;
            Size = new Size(520, 520);
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 32 };
            var btnOk = new Button { Name = "btnOk", Text = "OK", Dock = DockStyle.Right, Width = 90 };
            var btnCancel = new Button { Name = "btnCancel", Text = "Abbrechen", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right, Width = 90 };
            btnOk.Click += BtnOk_Click;
            buttons.Controls.Add(btnOk);
            buttons.Controls.Add(btnCancel);
            Controls.Add(_lstMethods);
            Controls.Add(_lblInfo);
            Controls.Add(buttons);
            CancelButton = btnCancel;
        }

        /// <param name="ciDb">the scope whose rules are shown; its CiType selects validations or normalizations</param>
        /// <param name="requestSettings">which CI methods may be chosen</param>
        /// <param name="activeRules">validities whose rules also apply here (shown only)</param>
        /// <param name="activeCiValidities">the validities of the scope (shown only)</param>
        /// <param name="ciDb2">the scope that new rules get</param>
        /// <param name="title">the caption; empty keeps "Regeln"</param>
        /// <param name="description">a text above the list; empty shows the validities</param>
        public void Initialize(CiDbContentContainer ciDb, List<CiMethodRequestSetting> requestSettings, List<CiValidity> activeRules,
            List<CiValidity> activeCiValidities, CiDbContentContainer ciDb2, string title, string description)
        {
            _ruleContainer = ciDb2 ?? ciDb;
            if (!string.IsNullOrEmpty(title))
                Text = title;
            var validities = (activeCiValidities ?? new List<CiValidity>()).Concat(activeRules ?? new List<CiValidity>()).Distinct().ToList();
            _lblInfo.Text = !string.IsNullOrEmpty(description)
                ? description
                : (ciDb.CiType == CiType.Normalization ? "Normalisierungen" : "Validierungen") + (validities.Count > 0 ? " (" + string.Join(", ", validities) + ")" : "");

            var ciService = AF.Common.IoC_Kernel.Kernel.Instance.Get<ICIService>();
            _existingRules.Clear();
            _existingRules.AddRange(ciService.GetCiRules(ciDb, true));
            _lstMethods.Items.Clear();
            foreach (var methodInfo in CiTypeManager.GetCiObjects(requestSettings, ciDb.CiType).Distinct().OrderBy(m => m.ShortFormulaName))
            {
                _lstMethods.Items.Add(new MethodItem(methodInfo), _existingRules.Any(rule => UsesMethod(rule, methodInfo)));
            }
        }

        private void BtnOk_Click(object sender, EventArgs e)
        {
            try
            {
                var ciService = AF.Common.IoC_Kernel.Kernel.Instance.Get<ICIService>();
                for (var index = 0; index < _lstMethods.Items.Count; index++)
                {
                    var methodInfo = ((MethodItem)_lstMethods.Items[index]).MethodInfo;
                    var rules = _existingRules.Where(rule => UsesMethod(rule, methodInfo)).ToList();
                    if (_lstMethods.GetItemChecked(index) && rules.Count == 0)
                    {
                        var rule = new CiRule { Name = methodInfo.Description, ValidityContainer = (CiDbContentContainer)_ruleContainer.Clone() };
                        ciService.CreateMethod(rule, rule.ValidityContainer, methodInfo);
                        ciService.InsertOrUpdate(rule);
                    }
                    else if (!_lstMethods.GetItemChecked(index))
                    {
                        foreach (var rule in rules)
                            ciService.Delete(rule);
                    }
                }
                DialogResult = DialogResult.OK;
            }
            catch (Exception exception)
            {
                MessageBoxAdapter.Show(exception.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        private static bool UsesMethod(CiRule rule, CiMethodInfo methodInfo)
        {
            return rule.Formula != null && rule.Formula.Contains(methodInfo.ShortFormulaName + "(");
        }

        private class MethodItem
        {
            public MethodItem(CiMethodInfo methodInfo) { MethodInfo = methodInfo; }

            public CiMethodInfo MethodInfo { get; }

            public override string ToString() => string.IsNullOrEmpty(MethodInfo.Description) ? MethodInfo.ShortFormulaName : MethodInfo.ShortFormulaName + " - " + MethodInfo.Description;
        }
    }
}
