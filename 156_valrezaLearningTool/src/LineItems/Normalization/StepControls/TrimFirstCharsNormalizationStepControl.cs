/*
 * Provides the editor panel for a step that removes leading characters, with a single text box.
 * Its TextChanged handler writes each edit into Parameters, so Parameters, not the box, is what
 * GetFinalizedNormalizationStep reads. Clone carries over Priority and a copy of Parameters but
 * not the text box contents.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using valreza.AF.Common.Extensions;
using valreza.Learning.Domain.Entities.Recognition.Normalization.Steps;

namespace valreza.LearningTool.LineItems.Normalization.StepControls
{
    public partial class TrimFirstCharsNormalizationStepControl : NormalizationStepControl, INormalizationStepControl
    {
        public TrimFirstCharsNormalizationStepControl()
        {
            InitializeComponent();

            // In the designer this returns early, leaving Config and Parameters unset.
            if (DesignMode || valreza.AF.Common.Tools.DebugTools.IsVisualStudio) return;

            Config = new Dictionary<string, string>
                     {
                         { NormalizationStepKeys.Priority, "0" },
                         { NormalizationStepKeys.DisplayName, "Führende Zeichen entfernen" },
                         { NormalizationStepKeys.MultipleUsageAllowed, "true" }
                     };
            NormalizationStepType = "TrimFirstCharsNormalizationStep";
            Parameters = new Dictionary<string, string>();

            Translate();
        }

        public void Translate()
        {
            lblStepTitle.Text = DisplayName;
            lblCharsToTrim.Text = TranslationService.Translate(lblCharsToTrim.Text) + ":";
        }

        /// <summary>
        /// Reads from this control's own Parameters rather than from the argument. Setting Text
        /// raises TextChanged, which writes the same value back.
        /// </summary>
        public override void InitGui(INormalizationStep normalizationStep)
        {
            // Text anzeigen
            tbCharsToTrim.Text = Parameters[NormalizationStepKeys.Charstotrim];
        }

        private void tbCharsToTrim_TextChanged(object sender, EventArgs e)
        {
            // Runs on every edit; clearing the box stores "", which GetFinalizedNormalizationStep
            // treats as missing.
            if (tbCharsToTrim.Text != null)
                Parameters[NormalizationStepKeys.Charstotrim] = tbCharsToTrim.Text;
        }

        public override NormalizationStep GetFinalizedNormalizationStep()
        {
            // Returns null when nothing was ever typed (no key) or when the box was cleared. A
            // value of " " passes, because only null or empty is rejected.
            if (!Parameters.ContainsKey(NormalizationStepKeys.Charstotrim)
                || string.IsNullOrEmpty(Parameters[NormalizationStepKeys.Charstotrim]))
                return null;
            var normalizationStep = new TrimFirstCharsNormalizationStep();
            normalizationStep.Initialize(Config, Parameters);
            return normalizationStep;
        }

        public override NormalizationStepControl Clone()
        {
            var priority = Priority;
            var parameters = Parameters.Clone();

            // The clone's text box stays empty, but its GetFinalizedNormalizationStep still works
            // because it reads the copied Parameters.
            var newNormalizationStepControl = new TrimFirstCharsNormalizationStepControl
                                              {
                                                  Priority = priority,
                                                  Parameters = parameters
                                              };
            return newNormalizationStepControl;
        }
    }
}
