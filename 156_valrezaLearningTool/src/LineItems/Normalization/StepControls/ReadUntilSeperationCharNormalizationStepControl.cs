/*
 * Editor panel for one read-until-separator normalization step. It keeps the fixed step settings
 * in Config and the user's separator in Parameters, under the SeperationChar key. Edits in the
 * text box reach Parameters right away, and InitGui fills the box from Parameters.
 * GetFinalizedNormalizationStep creates a ReadUntilSeperationCharNormalizationStep from both
 * dictionaries, or returns null if the separator is missing. Clone makes a new panel with the same
 * priority and a cloned parameter set.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using valreza.AF.Common.Extensions;
using valreza.Learning.Domain.Entities.Recognition.Normalization.Steps;

namespace valreza.LearningTool.LineItems.Normalization.StepControls
{
    /// <summary>
    /// Panel for the step that keeps the text before the first separator.
    /// </summary>
    public class ReadUntilSeperationCharNormalizationStepControl : NormalizationStepControl, INormalizationStepControl
    {
        private System.Windows.Forms.Label lblStepTitle;
        private System.Windows.Forms.Label lblParameter;
        private System.Windows.Forms.TextBox tbParameter;
        private System.ComponentModel.IContainer components = null;

        public ReadUntilSeperationCharNormalizationStepControl()
        {
            InitializeComponent();
            // In the designer only the controls are built; Config, Parameters and the step type
            // stay unset.
            if (DesignMode || valreza.AF.Common.Tools.DebugTools.IsVisualStudio) return;

            Config = new Dictionary<string, string>
            {
                { NormalizationStepKeys.Priority, "0" },
                { NormalizationStepKeys.DisplayName, NormalizationStepDisplayNames.ReadUntilSeperationChar },
                { NormalizationStepKeys.MultipleUsageAllowed, "true" }
            };

            // Stored as the short class name, without the namespace.
            NormalizationStepType = typeof(ReadUntilSeperationCharNormalizationStep).Name;
            Parameters = new Dictionary<string, string>();

            // Runs after Config is set, since the title text comes from DisplayName.
            Translate();
        }

        public void Translate()
        {
            lblStepTitle.Text = DisplayName;
            // Translates the designer's label text and appends a colon, so repeated calls would
            // rework text that already ends in a colon.
            lblParameter.Text = TranslationService.Translate(lblParameter.Text) + ":";
        }

        public override void InitGui(INormalizationStep normalizationStep)
        {
            string value;
            // Shows an empty box when no separator has been stored yet; the passed step is not
            // consulted.
            tbParameter.Text = Parameters.TryGetValue(NormalizationStepKeys.SeperationChar, out value) ? value : "";
        }

        private void tbParameter_TextChanged(object sender, EventArgs e)
        {
            // Each change overwrites the key; an emptied box leaves an empty string stored, not a
            // missing key.
            Parameters[NormalizationStepKeys.SeperationChar] = tbParameter.Text;
        }

        public override NormalizationStep GetFinalizedNormalizationStep()
        {
            // Without a value the step is incomplete and the editor rejects the chain.
            if (!CheckParameters(new[] { NormalizationStepKeys.SeperationChar }))
                return null;
            var normalizationStep = new ReadUntilSeperationCharNormalizationStep();
            normalizationStep.Initialize(Config, Parameters);
            return normalizationStep;
        }

        public override NormalizationStepControl Clone()
        {
            int prio = Priority;
            // Copying before construction keeps the new panel's parameters separate from this
            // one's dictionary. The initializer overrides the empty dictionary set in the
            // constructor.
            Dictionary<string, string> par = Parameters.Clone();
            var clone = new ReadUntilSeperationCharNormalizationStepControl()
            {
                Priority = prio,
                Parameters = par
            };
            return clone;
        }

        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit Dispose, not from a
            // finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblStepTitle = new System.Windows.Forms.Label();
            this.lblParameter = new System.Windows.Forms.Label();
            this.tbParameter = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // lblStepTitle
            // 
            this.lblStepTitle.AutoSize = true;
            this.lblStepTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStepTitle.Location = new System.Drawing.Point(12, 12);
            this.lblStepTitle.Name = "lblStepTitle";
            this.lblStepTitle.TabIndex = 0;
            this.lblStepTitle.Text = "Bis Trennzeichen lesen";
            // 
            // lblParameter
            // 
            this.lblParameter.AutoSize = true;
            this.lblParameter.Location = new System.Drawing.Point(12, 39);
            this.lblParameter.Name = "lblParameter";
            this.lblParameter.TabIndex = 1;
            this.lblParameter.Text = "Trennzeichen";
            // 
            // tbParameter
            // 
            this.tbParameter.Location = new System.Drawing.Point(150, 36);
            this.tbParameter.Name = "tbParameter";
            this.tbParameter.Size = new System.Drawing.Size(200, 20);
            this.tbParameter.TabIndex = 2;
            this.tbParameter.TextChanged += new System.EventHandler(this.tbParameter_TextChanged);
            // 
            // ReadUntilSeperationCharNormalizationStepControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblStepTitle);
            this.Controls.Add(this.lblParameter);
            this.Controls.Add(this.tbParameter);
            this.Name = "ReadUntilSeperationCharNormalizationStepControl";
            this.Size = new System.Drawing.Size(360, 70);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
