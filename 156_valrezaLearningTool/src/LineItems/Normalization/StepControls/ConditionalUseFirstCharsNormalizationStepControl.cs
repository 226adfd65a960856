/*
 * Edits a conditional first-characters normalization step, with a text box for a non-negative
 * character count and an embedded conditions control. The constructor fills Config, the step type
 * and empty Parameters and Conditions, then translates the labels. Typing stores the count in
 * Parameters under the Firstcharcount key, and InitGui pushes stored values back into the box and
 * the conditions control. GetFinalizedNormalizationStep combines Parameters with the joined
 * condition strings into a ConditionalUseFirstCharsNormalizationStep, and returns null when the
 * count check fails or a condition is null.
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
using System.Linq;
using System.Windows.Forms;

namespace valreza.LearningTool.LineItems.Normalization.StepControls
{
    public partial class ConditionalUseFirstCharsNormalizationStepControl : NormalizationStepControl, INormalizationStepControl
    {
        #region Fields
        public IDictionary<string, string> Conditions;

        /// <summary>
        /// Format string built in Translate; tbUseFirstChar_TextChanged passes it to String.Format
        /// with the rejected text as its only argument.
        /// </summary>
        private string _eingabeUngueltig;

        #endregion Fields

        #region Constructor

        public ConditionalUseFirstCharsNormalizationStepControl()
        {
            InitializeComponent();

            // When either check is true the constructor stops after the layout, so Config,
            // Parameters and Conditions stay unset.
            if (this.DesignMode || DebugTools.IsVisualStudio) return;

            this.Config = new Dictionary<string, string>
            {
                { NormalizationStepKeys.Priority, "0" },
                { NormalizationStepKeys.DisplayName, "Erste Zeichen mit Bedingung verwenden" },
                { NormalizationStepKeys.MultipleUsageAllowed, "true" },
            };

            this.NormalizationStepType = "ConditionalUseFirstCharsNormalizationStep";
            this.Parameters = new Dictionary<string, string>();
            this.Conditions = new Dictionary<string, string>();

            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;

            Translate();
        }

        #endregion Constructor

        #region Translation

        public void Translate()
        {
            lblStepTitle.Text = this.DisplayName;

            TranslationService.Translate(this.lblKeepChars);
            TranslationService.Translate(this.lblUseFirstChar);

            var eingabeUngueltig = TranslationService.Translate(TranslationKeys.Eingabe_0_ungueltig);
            var pleaseEnterValidNumericValue = TranslationService.Translate(TranslationKeys.Bitte_geben_Sie_einen_gueltigen_numerischen_Wert_ein);
            // The two translations are joined with one space into the single message shown for
            // rejected input.
            this._eingabeUngueltig = eingabeUngueltig + " " + pleaseEnterValidNumericValue;
        }

        #endregion Translation

        #region INormalizationStepControl implementation

        public override void InitGui(INormalizationStep normalizationStep)
        {
            // Reads the count directly, so the Firstcharcount key must already exist, because the
            // Dictionary made in the constructor throws KeyNotFoundException otherwise; setting
            // Text also fires tbUseFirstChar_TextChanged, which stores the same value again.
            this.tbUseFirstChar.Text = Parameters[NormalizationStepKeys.Firstcharcount];

            // The conditions control is shown and enabled only when the step has conditions;
            // otherwise its state is left unchanged.
            if (normalizationStep.Conditions.Any())
            {
                this.normalizationStepConditionsControl.Visible = this.normalizationStepConditionsControl.Enabled = true;
                this.normalizationStepConditionsControl.Initialize(normalizationStep.Conditions);
            }
        }

        private void tbUseFirstChar_TextChanged(object sender, EventArgs e)
        {
            // Empty text clears the stored count.
            if (String.IsNullOrEmpty(tbUseFirstChar.Text))
            {
                this.Parameters[NormalizationStepKeys.Firstcharcount] = String.Empty;
                return;
            }

            var number = -1;
            // Only text that parses as Int32 and is zero or more is stored. "5" is kept, while
            // "-1", "abc" or a number beyond Int32.MaxValue show the message and leave the
            // previous count in Parameters.
            if (!Int32.TryParse(this.tbUseFirstChar.Text, out number) || number < 0)
            {
                var message = String.Format(this._eingabeUngueltig, this.tbUseFirstChar.Text);
                MessageBox.Show(message);
            }
            else
                this.Parameters[NormalizationStepKeys.Firstcharcount] = this.tbUseFirstChar.Text;
        }

        public override NormalizationStep GetFinalizedNormalizationStep()
        {
            // When the base-class check fails, a warning is shown and null is returned, so no step
            // is built.
            if (!CheckParameters(new List<String>
            {
                NormalizationStepKeys.Firstcharcount,
                NormalizationStepKeys.Firstcharcount
            }))
            {
                var title = IoC_Kernel.Kernel.Instance.Get<valreza.Translation.Service.ITranslationService>().Translate(TranslationKeys.Achtung);
                var message = "Keine Normalisierungsparameter eingegeben.";

                MessageBoxAdapter.Show(this, message, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }

            // The Conditions entry from an earlier call is dropped first, so the Add below never
            // meets a duplicate key and an empty condition list leaves no entry.
            this.Parameters.Remove(NormalizationStepKeys.Conditions);

            var conditionsParameterString = "";
            var normalizationConditions = this.normalizationStepConditionsControl.GetFinalizedConditions();
            if (normalizationConditions.Any(x => x == null))
            {
                return null;
            }
            if (normalizationConditions.Any())
            {

                // Condition strings are joined with no separator: ParameterString values "A" and
                // "B" give "AB".
                conditionsParameterString = normalizationConditions.Aggregate(conditionsParameterString, (current, condition) => current + condition.ParameterString);
                this.Parameters.Add(NormalizationStepKeys.Conditions, conditionsParameterString);
            }

            var result = new ConditionalUseFirstCharsNormalizationStep();
            result.Initialize(Config, Parameters);

            return result;
        }

        /// <summary>
        /// The copy takes Priority and a clone of Parameters; its own constructor supplies Config
        /// and an empty Conditions dictionary.
        /// </summary>
        public override NormalizationStepControl Clone()
        {
            var priority = this.Priority;
            var parameters = this.Parameters.Clone();
            var result = new ConditionalUseFirstCharsNormalizationStepControl()
            {
                Priority = priority,
                Parameters = parameters
            };
            return result;
        }

        #endregion INormalizationStepControl implementation
    }
}
