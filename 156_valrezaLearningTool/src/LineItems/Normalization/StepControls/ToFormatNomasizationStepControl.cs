/*
 * Edits a format normalization step. The constructor sets Config, the step type and empty
 * Parameters, then translates the labels. Text box changes are stored in Parameters under the
 * TargetFormat key, and InitGui writes that value back into the box. GetFinalizedNormalizationStep
 * returns a ToFormatNormalizationStep built from Config and Parameters, or null when the format is
 * missing or empty.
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
    public partial class ToFormatNomasizationStepControl : NormalizationStepControl, INormalizationStepControl
    {
        #region Constructor
        public ToFormatNomasizationStepControl()
        {
            InitializeComponent();

            // In design mode the constructor stops after the layout, so Config and Parameters stay
            // unset.
            if (this.DesignMode || DebugTools.IsVisualStudio) return;

            this.Config = new Dictionary<string, string>
            {
                { NormalizationStepKeys.Priority, "0" },
                { NormalizationStepKeys.DisplayName, "Format Normalisierung" },
                { NormalizationStepKeys.MultipleUsageAllowed, "true" },
            };
            this.NormalizationStepType = "ToFormatNormalizationStep";
            this.Parameters = new Dictionary<string, string>();

            Translate();
        }
        #endregion

        #region Translation

        public void Translate()
        {
            lblStepTitle.Text = this.DisplayName;
            TranslationService.Translate(this.lblFormatToMatch);
        }

        #endregion

        #region INormalizationControl Implementation

        public override void InitGui(INormalizationStep normalizationStep)
        {
            // The TargetFormat key must already exist, because the Dictionary made in the
            // constructor throws otherwise; setting Text also fires tbRegexToMatch_TextChanged,
            // which stores the same value again.
            this.tbFormatToMatch.Text = Parameters[NormalizationStepKeys.TargetFormat];
        }

        /// <summary>
        /// The designer attaches this handler to tbFormatToMatch.TextChanged, so it keeps
        /// Parameters in step with the format box on every keystroke.
        /// </summary>
        private void tbRegexToMatch_TextChanged(object sender, EventArgs e)
        {
            // Empty text stores an empty format, so clearing the box means no step is built.
            if (String.IsNullOrEmpty(tbFormatToMatch.Text))
            {
                this.Parameters[NormalizationStepKeys.TargetFormat] = String.Empty;
                return;
            }

            this.Parameters[NormalizationStepKeys.TargetFormat] = tbFormatToMatch.Text;
        }

        public override NormalizationStep GetFinalizedNormalizationStep()
        {
            // A missing key and an empty format are treated alike, and both return null.
            if (!this.Parameters.ContainsKey(NormalizationStepKeys.TargetFormat) || String.IsNullOrEmpty(this.Parameters[NormalizationStepKeys.TargetFormat]))
            {
                return null;
            }

            var result = new ToFormatNormalizationStep();
            result.Initialize(Config, Parameters);
            return result;
        }

        public override NormalizationStepControl Clone()
        {
            // The copy gets Priority and a clone of Parameters, while its own constructor supplies
            // Config and the step type.
            var priority = this.Priority;
            var parameters = this.Parameters.Clone();
            var result = new ToFormatNomasizationStepControl()
            {
                Priority = priority,
                Parameters = parameters
            };
            return result;
        }
        #endregion
    }
}
