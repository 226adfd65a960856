/*
 * Shows the caption-only panel for an uppercase normalization step that may be used only once. The
 * constructor fills Config, an empty Parameters dictionary and the step type name, and then
 * translates the label. GetFinalizedNormalizationStep passes those dictionaries to a new step
 * without any checks.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using valreza.AF.Common.Extensions;
using valreza.Learning.Domain.Entities.Recognition.Normalization.Steps;
using valreza.Translation;

namespace valreza.LearningTool.LineItems.Normalization.StepControls
{
    public class UpperCaseNormalizationStepControl : NormalizationStepControl, INormalizationStepControl
    {
        private System.Windows.Forms.Label lblUpperCase;
        private System.ComponentModel.IContainer components = null;

        public UpperCaseNormalizationStepControl()
        {
            InitializeComponent();
            // In designer mode the constructor stops here, leaving Config, Parameters and the step
            // type unset.
            if (DesignMode || valreza.AF.Common.Tools.DebugTools.IsVisualStudio) return;

            Config = new Dictionary<string, string>
            {
                { NormalizationStepKeys.Priority, "0" },
                { NormalizationStepKeys.DisplayName, "Großbuchstaben" },
                { NormalizationStepKeys.MultipleUsageAllowed, "false" }
            };

            NormalizationStepType = typeof(UpperCaseNormalizationStep).Name;
            Parameters = new Dictionary<string, string>();

            Translate();
        }

        public void Translate()
        {
            // The label's designer text serves as the translation key, so this runs after
            // InitializeComponent.
            TranslationService.Translate(lblUpperCase);
        }

        public override NormalizationStep GetFinalizedNormalizationStep()
        {
            var normalizationStep = new UpperCaseNormalizationStep();
            // No parameters are needed, so a step is always returned.
            normalizationStep.Initialize(Config, Parameters);
            return normalizationStep;
        }

        public override NormalizationStepControl Clone()
        {
            int prio = Priority;
            Dictionary<string, string> par = Parameters.Clone();
            // Priority and the result of Parameters.Clone() are assigned after the constructor has
            // set its defaults.
            var clone = new UpperCaseNormalizationStepControl()
            {
                Priority = prio,
                Parameters = par
            };
            return clone;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblUpperCase = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblUpperCase
            // 
            this.lblUpperCase.AutoSize = true;
            this.lblUpperCase.Location = new System.Drawing.Point(12, 12);
            this.lblUpperCase.Name = "lblUpperCase";
            this.lblUpperCase.Size = new System.Drawing.Size(155, 13);
            this.lblUpperCase.TabIndex = 0;
            this.lblUpperCase.Text = "In Großbuchstaben umwandeln";
            // 
            // UpperCaseNormalizationStepControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblUpperCase);
            this.Name = "UpperCaseNormalizationStepControl";
            this.Size = new System.Drawing.Size(360, 36);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
