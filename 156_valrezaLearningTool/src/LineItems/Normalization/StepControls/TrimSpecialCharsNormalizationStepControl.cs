/*
 * Shows a caption-only panel for a normalization step that trims special characters; the step may
 * be used more than once. Unlike the other panels here, the constructor does not assign
 * Parameters, so GetFinalizedNormalizationStep and Clone use whatever the base class holds.
 * Translate is an ordinary public method because this class does not list
 * INormalizationStepControl.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using valreza.AF.Common.Extensions;
using valreza.Learning.Domain.Entities.Recognition.Normalization.Steps;
using valreza.Translation;

namespace valreza.LearningTool.LineItems.Normalization.StepControls
{
    public class TrimSpecialCharsNormalizationStepControl : NormalizationStepControl
    {
        private System.Windows.Forms.Label lblTrimSpecialChars;
        private System.ComponentModel.IContainer components = null;

        public TrimSpecialCharsNormalizationStepControl()
        {
            InitializeComponent();
            // In designer mode the constructor returns before Config and the step type are set.
            if (DesignMode || valreza.AF.Common.Tools.DebugTools.IsVisualStudio) return;

            Config = new Dictionary<string, string>
            {
                { NormalizationStepKeys.Priority, "0" },
                { NormalizationStepKeys.DisplayName, "Sonderzeichen abschneiden" },
                { NormalizationStepKeys.MultipleUsageAllowed, "true" }
            };

            NormalizationStepType = typeof(TrimSpecialCharsNormalizationStep).Name;

            Translate();
        }

        public void Translate()
        {
            // The label is translated using its designer text.
            TranslationService.Translate(lblTrimSpecialChars);
        }

        public override NormalizationStep GetFinalizedNormalizationStep()
        {
            var normalizationStep = new TrimSpecialCharsNormalizationStep();
            // The step is built without any validation, so a step is always returned.
            normalizationStep.Initialize(Config, Parameters);
            return normalizationStep;
        }

        public override NormalizationStepControl Clone()
        {
            int prio = Priority;
            // The clone calls Clone() on the Parameters value this control currently holds.
            Dictionary<string, string> par = Parameters.Clone();
            var clone = new TrimSpecialCharsNormalizationStepControl()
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
            this.lblTrimSpecialChars = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblTrimSpecialChars
            // 
            this.lblTrimSpecialChars.AutoSize = true;
            this.lblTrimSpecialChars.Location = new System.Drawing.Point(12, 12);
            this.lblTrimSpecialChars.Name = "lblTrimSpecialChars";
            this.lblTrimSpecialChars.Size = new System.Drawing.Size(142, 13);
            this.lblTrimSpecialChars.TabIndex = 0;
            this.lblTrimSpecialChars.Text = "Sonderzeichen abschneiden";
            // 
            // TrimSpecialCharsNormalizationStepControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblTrimSpecialChars);
            this.Name = "TrimSpecialCharsNormalizationStepControl";
            this.Size = new System.Drawing.Size(360, 36);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
