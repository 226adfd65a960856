/*
 * Edits a regex-match normalization step. Every change to the text box is written to Parameters
 * under the RegexToMatch key, and InitGui copies that value back into the box.
 * GetFinalizedNormalizationStep builds a RegexNormalizationStep from Config and Parameters, or
 * returns null when the pattern is absent or empty. Clone copies Priority and Parameters into a
 * freshly constructed control.
 */
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation.Forms;
using valreza.Learning.Domain.Entities.Recognition.Normalization.Steps;
using valreza.Translation;
using Ninject;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace valreza.LearningTool.LineItems.Normalization.StepControls
{
    public partial class RegexNormalizationStepControl : NormalizationStepControl, INormalizationStepControl
    {
        #region Fields
        public IDictionary<string, string> Conditions;
        public Control NormalizationStepConditionsControl;

        #endregion

        #region Constructor

        public RegexNormalizationStepControl()
        {
            InitializeComponent();

            // In design mode the constructor stops after the layout, so Config, Parameters and
            // Conditions stay unset.
            if (this.DesignMode || DebugTools.IsVisualStudio) return;

            this.Config = new Dictionary<string, string>
            {
                { NormalizationStepKeys.Priority, "0" },
                { NormalizationStepKeys.DisplayName, "Regex treffer" },
                { NormalizationStepKeys.MultipleUsageAllowed, "true" },
            };
            this.NormalizationStepType = "RegexNormalizationStep";
            this.Parameters = new Dictionary<string, string>();
            this.Conditions = new Dictionary<string, string>();

            Translate();
        }

        #endregion Constructor

        #region Translation

        public void Translate()
        {
            lblStepTitle.Text = this.DisplayName;
            TranslationService.Translate(this.lblRegexToMatch);
        }

        #endregion Translation

        #region INormalizationStepControl implementation

        public override void InitGui(INormalizationStep normalizationStep)
        {
            // The RegexToMatch key must already exist, because the Dictionary made in the
            // constructor throws otherwise; setting Text also fires the TextChanged handler, which
            // stores the same value again.
            this.tbRegexToMatch.Text = Parameters[NormalizationStepKeys.RegexToMatch];
        }

        /// <summary>
        /// Any non-empty text is stored as typed, with no check here that it compiles as a regular
        /// expression.
        /// </summary>
        private void tbRegexToMatch_TextChanged(object sender, EventArgs e)
        {
            // Empty text clears the stored pattern.
            if (string.IsNullOrEmpty(tbRegexToMatch.Text))
            {
                this.Parameters[NormalizationStepKeys.RegexToMatch] = string.Empty;
                return;
            }

            this.Parameters[NormalizationStepKeys.RegexToMatch] = tbRegexToMatch.Text;
        }

        public override NormalizationStep GetFinalizedNormalizationStep()
        {
            // A missing key and an empty pattern both return null, so no step is built; a pattern
            // such as "(BE)([0-9]{7})" passes.
            if (!this.Parameters.ContainsKey(NormalizationStepKeys.RegexToMatch) || String.IsNullOrEmpty(this.Parameters[NormalizationStepKeys.RegexToMatch]))
            {
                return null;
            }

            var result = new RegexNormalizationStep();
            result.Initialize(Config, Parameters);
            return result;
        }

        public override NormalizationStepControl Clone()
        {
            // The copy's constructor supplies Config and empty Conditions; only Priority and a
            // clone of Parameters come from this control.
            var priority = this.Priority;
            var parameters = this.Parameters.Clone();
            var result = new RegexNormalizationStepControl()
            {
                Priority = priority,
                Parameters = parameters
            };
            return result;
        }

        #endregion INormalizationStepControl implementation
    }
}
