/*
 * Edits a digits-only normalization step whose only setting is a check box for applying standard
 * character replacements. The constructor sets Config, the step type and empty Parameters, then
 * Translate fills the labels and builds a tooltip that lists every replacement pair.
 * GetFinalizedNormalizationStep writes the check box state into Parameters and returns a new
 * OnlyDigitsNormalizationStep on every call, because there is no input to reject.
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
    public partial class OnlyDigitsNormalizationStepControl : NormalizationStepControl, INormalizationStepControl
    {
        #region Constructor
        public OnlyDigitsNormalizationStepControl()
        {
            InitializeComponent();

            // In design mode the constructor stops here, leaving Config and Parameters unset and
            // the labels untranslated.
            if (this.DesignMode || DebugTools.IsVisualStudio) return;

            this.Config = new Dictionary<string, string>
            {
                { NormalizationStepKeys.Priority, "0" },
                { NormalizationStepKeys.DisplayName, "Nur Ziffern verwenden" },
                { NormalizationStepKeys.MultipleUsageAllowed, "false" },
            };
            this.NormalizationStepType = "OnlyDigitsNormalizationStep";
            this.Parameters = new Dictionary<string, string>();

            Translate();

        }
        #endregion

        #region Translation

        public void Translate()
        {
            this.lblTitle.Text = DisplayName;
            this.lblDescription.Text = TranslationService.Translate(TranslationKeys.NormalizationStep_OnlyDigits_Description);
            this.cbUseStandardCharReplacements.Text = TranslationService.Translate(TranslationKeys.NormalizationStep_OnlyDigitsChars_UseStandardReplacements);

            // The icon is placed after the check box text is set, so it sits 6 pixels to the right
            // of the check box's width at that moment.
            lblReplacementToolitp.Left = cbUseStandardCharReplacements.Location.X + cbUseStandardCharReplacements.Width + 6;
            var toolTipText = TranslationService.Translate(TranslationKeys.NormalizationStep_UseStandardReplacements_Tooltip) + " :";
            var charTranslated = TranslationService.Translate(TranslationKeys.Buchstaben);
            // " :" is appended before formatting, and the lower-cased translation of letters fills
            // the format's first placeholder.
            var createdText = String.Format(toolTipText, charTranslated.ToLower());

            // Each replacement pair adds its own line in the form "Item1 > Item2".
            foreach (var entry in NormalizationStepKeys.OnlyDigitsStandardCharReplacements)
            {
                createdText += Environment.NewLine + entry.Item1 + " > " + entry.Item2;
            }

            // Every Translate call creates a new ToolTip; it appears after 30 ms and stays for
            // 5000 ms.
            var tooltip = new ToolTip()
            {
                Active = true,
                AutomaticDelay = 30,
                AutoPopDelay = 5000,
                InitialDelay = 30,
                ReshowDelay = 200,
                ShowAlways = true
            };
            tooltip.SetToolTip(lblReplacementToolitp, createdText);
        }

        #endregion

        #region INormalizationControl Implementation

        public override NormalizationStep GetFinalizedNormalizationStep()
        {
            
            var result = new OnlyDigitsNormalizationStep();
            // Removing the old entry first keeps the Add from throwing when this method runs more
            // than once; the stored value is "true" or "false" in lower case.
            if (Parameters.ContainsKey(NormalizationStepKeys.UseStandardCharReplacement))
            {
                Parameters.Remove(NormalizationStepKeys.UseStandardCharReplacement);
            }
            Parameters.Add(NormalizationStepKeys.UseStandardCharReplacement, cbUseStandardCharReplacements.Checked.ToString().ToLower());
            result.Initialize(Config, Parameters);
            return result;
        }

        public override NormalizationStepControl Clone()
        {
            // The copy comes from the constructor and is then filled from this control by the
            // base-class WriteDataTo.
            var result = new OnlyDigitsNormalizationStepControl();
            this.WriteDataTo(result);
            return result;
        }
        #endregion
    }
}
