/*
 * Shows the editor panel for a normalization step that removes whitespace; the step has no
 * settings, so the panel holds only a caption. The constructor fills Config with fixed values,
 * gives Parameters an empty dictionary, records the step type name and then sets the caption.
 * GetFinalizedNormalizationStep passes those same two dictionaries to a new step.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using valreza.AF.Common.Extensions;
using valreza.Learning.Domain.Entities.Recognition.Normalization.Steps;
using valreza.Translation;

namespace valreza.LearningTool.LineItems.Normalization.StepControls
{
    public class RemoveWhitespacesNormalizationStepControl : NormalizationStepControl, INormalizationStepControl
    {
        private System.Windows.Forms.Label lblTrimWhiteSpaces;
        private System.ComponentModel.IContainer components = null;

        public RemoveWhitespacesNormalizationStepControl()
        {
            InitializeComponent();
            // In the designer or under Visual Studio the constructor stops here, so Config,
            // Parameters and the step type stay unset and the label keeps its designer text.
            if (DesignMode || valreza.AF.Common.Tools.DebugTools.IsVisualStudio) return;

            Config = new Dictionary<string, string>
            {
                { NormalizationStepKeys.Priority, "0" },
                { NormalizationStepKeys.DisplayName, "Leerzeichen entfernen" },
                { NormalizationStepKeys.MultipleUsageAllowed, "false" }
            };

            NormalizationStepType = typeof(RemoveWhitespacesNormalizationStep).Name;
            Parameters = new Dictionary<string, string>();

            Translate();
        }

        public void Translate()
        {
            // The caption comes from the base DisplayName rather than from a translation key.
            lblTrimWhiteSpaces.Text = DisplayName;
        }


        public override NormalizationStep GetFinalizedNormalizationStep()
        {
            var normalizationStep = new RemoveWhitespacesNormalizationStep();
            // No validation is needed because the step has no parameters, so a step is always
            // returned.
            normalizationStep.Initialize(Config, Parameters);
            return normalizationStep;
        }

        /// <summary>
        /// The clone goes through the full constructor, so it gets its own Config and then takes
        /// this control's Priority and the result of Parameters.Clone().
        /// </summary>
        public override NormalizationStepControl Clone()
        {
            int prio = Priority;
            Dictionary<string, string> par = Parameters.Clone();
            var clone = new RemoveWhitespacesNormalizationStepControl()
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
            this.lblTrimWhiteSpaces = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblTrimWhiteSpaces
            // 
            this.lblTrimWhiteSpaces.AutoSize = true;
            this.lblTrimWhiteSpaces.Location = new System.Drawing.Point(12, 12);
            this.lblTrimWhiteSpaces.Name = "lblTrimWhiteSpaces";
            this.lblTrimWhiteSpaces.Size = new System.Drawing.Size(113, 13);
            this.lblTrimWhiteSpaces.TabIndex = 1;
            this.lblTrimWhiteSpaces.Text = "Leerzeichen entfernen";
            // 
            // RemoveWhitespacesNormalizationStepControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblTrimWhiteSpaces);
            this.Name = "RemoveWhitespacesNormalizationStepControl";
            this.Size = new System.Drawing.Size(360, 36);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
