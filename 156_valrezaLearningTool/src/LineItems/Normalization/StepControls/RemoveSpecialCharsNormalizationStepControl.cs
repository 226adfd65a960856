/*
 * Provides the editor panel for the step that removes special characters, which has no inputs. The
 * constructor sets a fixed Config (priority, display name, single use) and the step type name,
 * then translates the label. GetFinalizedNormalizationStep builds the step from Config and
 * Parameters without any validation. Clone copies only priority and parameters into a new panel,
 * whose own constructor rebuilds the Config.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using valreza.AF.Common.Extensions;
using valreza.Learning.Domain.Entities.Recognition.Normalization.Steps;
using valreza.Translation;

namespace valreza.LearningTool.LineItems.Normalization.StepControls
{
    /// <summary>
    /// Panel for the step that removes special characters; it has no inputs.
    /// </summary>
    public class RemoveSpecialCharsNormalizationStepControl : NormalizationStepControl
    {
        private System.Windows.Forms.Label lblRemoveSpecialChars;
        private System.ComponentModel.IContainer components = null;

        public RemoveSpecialCharsNormalizationStepControl()
        {
            InitializeComponent();
            // At design time the runtime setup is skipped, so Config, the step type name and the
            // translation stay unset in the designer.
            if (DesignMode || valreza.AF.Common.Tools.DebugTools.IsVisualStudio) return;

            // Config holds fixed values that are not edited in this panel; a clone gets them again
            // through this constructor instead of copying them.
            Config = new Dictionary<string, string>
            {
                { NormalizationStepKeys.Priority, "0" },
                { NormalizationStepKeys.DisplayName, "Sonderzeichen entfernen" },
                { NormalizationStepKeys.MultipleUsageAllowed, "false" }
            };

            NormalizationStepType = typeof(RemoveSpecialCharsNormalizationStep).Name;

            Translate();
        }

        public void Translate()
        {
            TranslationService.Translate(lblRemoveSpecialChars);
        }

        public override NormalizationStep GetFinalizedNormalizationStep()
        {
            // Always returns a step, since there is nothing to validate.
            var normalizationStep = new RemoveSpecialCharsNormalizationStep();
            // Initialize receives both the fixed Config and the Parameters, although this panel
            // offers nothing that edits the Parameters.
            normalizationStep.Initialize(Config, Parameters);
            return normalizationStep;
        }

        public override NormalizationStepControl Clone()
        {
            // Only Priority and Parameters pass to the clone; Parameters goes through Clone()
            // before it is assigned.
            int prio = Priority;
            Dictionary<string, string> par = Parameters.Clone();
            var clone = new RemoveSpecialCharsNormalizationStepControl()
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
            this.lblRemoveSpecialChars = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblRemoveSpecialChars
            // 
            this.lblRemoveSpecialChars.AutoSize = true;
            this.lblRemoveSpecialChars.Location = new System.Drawing.Point(12, 12);
            this.lblRemoveSpecialChars.Name = "lblRemoveSpecialChars";
            this.lblRemoveSpecialChars.Size = new System.Drawing.Size(142, 13);
            this.lblRemoveSpecialChars.TabIndex = 0;
            this.lblRemoveSpecialChars.Text = "Sonderzeichen entfernen";
            // 
            // RemoveSpecialCharsNormalizationStepControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblRemoveSpecialChars);
            this.Name = "RemoveSpecialCharsNormalizationStepControl";
            this.Size = new System.Drawing.Size(360, 36);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
