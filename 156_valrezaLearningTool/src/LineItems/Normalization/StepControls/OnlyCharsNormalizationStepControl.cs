/*
 * Provides the editor panel for a letters-only normalization step whose single option is a
 * checkbox for applying the standard character replacements. The constructor sets Config, which
 * does not allow multiple use, along with the step type and an empty Parameters, and then runs
 * Translate. Translate sets the texts and attaches a tooltip to the info icon listing each pair
 * from NormalizationStepKeys.OnlyCharsStandardCharReplacements. GetFinalizedNormalizationStep
 * stores the checkbox state as a parameter and always returns a new step.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using valreza.AF.Common.Extensions;
using valreza.Learning.Domain.Entities.Recognition.Normalization.Steps;
using valreza.Translation;

namespace valreza.LearningTool.LineItems.Normalization.StepControls
{
    public partial class OnlyCharsNormalizationStepControl : NormalizationStepControl, INormalizationStepControl
    {
        public OnlyCharsNormalizationStepControl()
        {
            InitializeComponent();

            // In the designer this returns early, leaving Config and Parameters unset and skipping
            // translation.
            if (DesignMode || valreza.AF.Common.Tools.DebugTools.IsVisualStudio) return;

            Config = new Dictionary<string, string>
                     {
                         { NormalizationStepKeys.Priority, "0" },
                         { NormalizationStepKeys.DisplayName, "Nur Buchstaben verwenden" },
                         { NormalizationStepKeys.MultipleUsageAllowed, "false" }
                     };
            NormalizationStepType = "OnlyCharsNormalizationStep";
            Parameters = new Dictionary<string, string>();

            Translate();
        }

        public void Translate()
        {
            lblTitle.Text = DisplayName;
            lblDescription.Text = TranslationService.Translate(TranslationKeys.NormalizationStep_OnlyChars_Description);
            cbUseStandardCharReplacements.Text = TranslationService.Translate(TranslationKeys.NormalizationStep_OnlyDigitsChars_UseStandardReplacements);
            // The info icon goes 6 px to the right of the checkbox, using the width read after the
            // checkbox text has been replaced.
            lblReplacementToolitp.Left = cbUseStandardCharReplacements.Location.X + cbUseStandardCharReplacements.Width + 6;

            // standardCharReplacements
            string standardToolTip = TranslationService.Translate(TranslationKeys.NormalizationStep_UseStandardReplacements_Tooltip) + " :";
            string charsGroup = TranslationService.Translate(TranslationKeys.Zahlen);
            // The translated text serves as a composite format string with one argument, the
            // lower-cased group name, so a brace in the translation that is not a valid
            // placeholder makes string.Format throw FormatException.
            standardToolTip = string.Format(standardToolTip, charsGroup.ToLower());
            // Each pair adds a line "Item1 > Item2"; for example, Tuple("a", "b") becomes "a > b".
            foreach (Tuple<string, string> standardCharReplacement in NormalizationStepKeys.OnlyCharsStandardCharReplacements)
                standardToolTip += Environment.NewLine + standardCharReplacement.Item1 + " > " + standardCharReplacement.Item2;
            // A 30 ms delay makes the tooltip appear almost at once, it stays for 5 s, and
            // ShowAlways shows it even when the form is inactive.
            var tooltip = new ToolTip
                          {
                              Active = true,
                              AutomaticDelay = 30,
                              AutoPopDelay = 5000,
                              InitialDelay = 30,
                              ReshowDelay = 200,
                              ShowAlways = true
                          };
            tooltip.SetToolTip(lblReplacementToolitp, standardToolTip);
        }

        public override NormalizationStep GetFinalizedNormalizationStep()
        {
            var normalizationStep = new OnlyCharsNormalizationStep();

            // Dictionary.Add throws on an existing key, so the old entry is removed first and
            // repeated calls still work. bool.ToString() gives "True", which is stored lower-cased
            // as "true".
            if (Parameters.ContainsKey(NormalizationStepKeys.UseStandardCharReplacement))
                Parameters.Remove(NormalizationStepKeys.UseStandardCharReplacement);
            Parameters.Add(NormalizationStepKeys.UseStandardCharReplacement, cbUseStandardCharReplacements.Checked.ToString().ToLower());

            normalizationStep.Initialize(Config, Parameters);

            return normalizationStep;
        }

        /// <summary>
        /// Builds a fresh control and lets the base class WriteDataTo copy the shared state into
        /// it.
        /// </summary>
        public override NormalizationStepControl Clone()
        {
            OnlyCharsNormalizationStepControl newNormalizationStepControl = new OnlyCharsNormalizationStepControl();

            WriteDataTo(newNormalizationStepControl);

            return newNormalizationStepControl;
        }
    }
}
