/*
 * Edits the characters that a trim-characters normalization step removes; this step may be added
 * more than once. The TextChanged handler copies the text box into Parameters under Charstotrim,
 * and InitGui copies the stored value back into the box. GetFinalizedNormalizationStep builds a
 * step only when that value is present and non-empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using valreza.AF.Common.Extensions;
using valreza.Learning.Domain.Entities.Recognition.Normalization.Steps;
using valreza.Translation;

namespace valreza.LearningTool.LineItems.Normalization.StepControls
{
    public class TrimCharsNormalizationStepControl : NormalizationStepControl, INormalizationStepControl
    {
        private System.Windows.Forms.TextBox tbCharsToTrim;
        private System.Windows.Forms.Label lblTrimExplizitChars;
        private System.ComponentModel.IContainer components = null;

        public TrimCharsNormalizationStepControl()
        {
            InitializeComponent();
            if (DesignMode || valreza.AF.Common.Tools.DebugTools.IsVisualStudio) return;

            Config = new Dictionary<string, string>
            {
                { NormalizationStepKeys.Priority, "0" },
                { NormalizationStepKeys.DisplayName, "Zeichen abschneiden" },
                { NormalizationStepKeys.MultipleUsageAllowed, "true" }
            };

            NormalizationStepType = typeof(TrimCharsNormalizationStep).Name;
            Parameters = new Dictionary<string, string>();

            Translate();
        }

        public void Translate()
        {
            // TranslationService translates the label directly, so its caption starts from the
            // designer text instead of DisplayName.
            TranslationService.Translate(lblTrimExplizitChars);
        }

        public override void InitGui(INormalizationStep normalizationStep)
        {
            // Parameters must already hold the Charstotrim key, because the dictionary indexer
            // throws KeyNotFoundException otherwise; setting Text raises TextChanged, which writes
            // the same value back.
            tbCharsToTrim.Text = Parameters[NormalizationStepKeys.Charstotrim];
        }

        private void tbCharsToTrim_TextChanged(object sender, EventArgs e)
        {
            if (tbCharsToTrim.Text != null)
            {
                // Each edit is stored immediately and without character checks, so Parameters
                // always matches the box.
                Parameters[NormalizationStepKeys.Charstotrim] = tbCharsToTrim.Text;
            }
        }

        public override NormalizationStep GetFinalizedNormalizationStep()
        {
            // If the user clears the box, "" is stored, so this returns null and no step is built.
            if (!Parameters.ContainsKey(NormalizationStepKeys.Charstotrim) ||
                string.IsNullOrEmpty(Parameters[NormalizationStepKeys.Charstotrim]))
                return null;
            var normalizationStep = new TrimCharsNormalizationStep();
            // The step receives the raw string of characters exactly as it was typed.
            normalizationStep.Initialize(Config, Parameters);
            return normalizationStep;
        }

        public override NormalizationStepControl Clone()
        {
            int prio = Priority;
            Dictionary<string, string> par = Parameters.Clone();
            // The copied Parameters carry the Charstotrim text, but the clone's text box stays
            // empty until InitGui runs.
            var clone = new TrimCharsNormalizationStepControl()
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
            this.tbCharsToTrim = new System.Windows.Forms.TextBox();
            this.lblTrimExplizitChars = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // tbCharsToTrim
            // 
            this.tbCharsToTrim.Location = new System.Drawing.Point(12, 36);
            this.tbCharsToTrim.Name = "tbCharsToTrim";
            this.tbCharsToTrim.Size = new System.Drawing.Size(300, 20);
            this.tbCharsToTrim.TabIndex = 56;
            this.tbCharsToTrim.TextChanged += new System.EventHandler(this.tbCharsToTrim_TextChanged);
            // 
            // lblTrimExplizitChars
            // 
            this.lblTrimExplizitChars.AutoSize = true;
            this.lblTrimExplizitChars.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTrimExplizitChars.Location = new System.Drawing.Point(12, 12);
            this.lblTrimExplizitChars.Name = "lblTrimExplizitChars";
            this.lblTrimExplizitChars.Size = new System.Drawing.Size(154, 13);
            this.lblTrimExplizitChars.TabIndex = 57;
            this.lblTrimExplizitChars.Text = "Explizite Zeichen abschneiden:";
            // 
            // TrimCharsNormalizationStepControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblTrimExplizitChars);
            this.Controls.Add(this.tbCharsToTrim);
            this.Name = "TrimCharsNormalizationStepControl";
            this.Size = new System.Drawing.Size(360, 120);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
