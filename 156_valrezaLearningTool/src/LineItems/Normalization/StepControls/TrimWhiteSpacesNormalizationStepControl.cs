/*
 * Shows the caption-only panel for a whitespace-trimming normalization step, which may be added
 * more than once. The constructor sets fixed Config values, an empty Parameters dictionary and the
 * step type name, and then copies DisplayName into the label. GetFinalizedNormalizationStep always
 * builds a new step from those dictionaries.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using valreza.AF.Common.Extensions;
using valreza.Learning.Domain.Entities.Recognition.Normalization.Steps;
using valreza.Translation;

namespace valreza.LearningTool.LineItems.Normalization.StepControls
{
    public class TrimWhiteSpacesNormalizationStepControl : NormalizationStepControl, INormalizationStepControl
    {
        private System.Windows.Forms.Label lblTrimWhiteSpaces;
        private System.ComponentModel.IContainer components = null;

        public TrimWhiteSpacesNormalizationStepControl()
        {
            InitializeComponent();
            // Under the designer or Visual Studio, Config, Parameters and the step type stay
            // unset.
            if (DesignMode || valreza.AF.Common.Tools.DebugTools.IsVisualStudio) return;

            Config = new Dictionary<string, string>
            {
                { NormalizationStepKeys.Priority, "0" },
                { NormalizationStepKeys.DisplayName, "Leerzeichen abschneiden" },
                { NormalizationStepKeys.MultipleUsageAllowed, "true" }
            };

            NormalizationStepType = typeof(TrimWhitespacesNormalizationStep).Name;
            Parameters = new Dictionary<string, string>();

            Translate();
        }

        public void Translate()
        {
            // The caption is the base DisplayName, not a translated label text.
            lblTrimWhiteSpaces.Text = DisplayName;
        }

        public override NormalizationStep GetFinalizedNormalizationStep()
        {
            var normalizationStep = new TrimWhitespacesNormalizationStep();
            normalizationStep.Initialize(Config, Parameters);
            return normalizationStep;
        }

        public override NormalizationStepControl Clone()
        {
            int prio = Priority;
            // The clone gets its own Config from the constructor plus this control's Priority and
            // a Parameters.Clone() result.
            Dictionary<string, string> par = Parameters.Clone();
            var clone = new TrimWhiteSpacesNormalizationStepControl()
            {
                Priority = prio,
                Parameters = par
            };
            return clone;
        }

        protected override void Dispose(bool disposing)
        {
            // components is disposed only when disposing is true, that is, from Dispose() and not
            // from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblTrimWhiteSpaces = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblTrimWhiteSpaces
            // 
            this.lblTrimWhiteSpaces.AutoSize = true;
            this.lblTrimWhiteSpaces.Location = new System.Drawing.Point(12, 12);
            this.lblTrimWhiteSpaces.Name = "lblTrimWhiteSpaces";
            this.lblTrimWhiteSpaces.Size = new System.Drawing.Size(129, 13);
            this.lblTrimWhiteSpaces.TabIndex = 0;
            this.lblTrimWhiteSpaces.Text = "Leerzeichen abschneiden";
            // 
            // TrimWhiteSpacesNormalizationStepControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblTrimWhiteSpaces);
            this.Name = "TrimWhiteSpacesNormalizationStepControl";
            this.Size = new System.Drawing.Size(360, 36);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
