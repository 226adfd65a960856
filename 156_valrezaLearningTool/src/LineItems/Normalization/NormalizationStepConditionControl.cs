/*
 * Edits one normalization condition as a row: a combo box of the available NormalizationCondition
 * objects, a parameter text box, a tooltip icon and a delete icon. The owner calls Initialize with
 * a key/parameter pair and the list of available conditions. Initialize fills the combo and
 * preselects the condition whose key matches. After that, the combo and text box event handlers
 * keep SelectedNormalizationCondition and its Parameter in step with the inputs.
 * GetFinalizedCondition checks that state, shows a warning box on the first failed check and
 * returns null, or returns the selected condition; the delete icon clears the selection and
 * disposes the row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition.Normalization.Steps;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;

namespace valreza.LearningTool.LineItems.Normalization
{
    /// <summary>
    /// Repräsentiert eine Einheit einer oder mehrerer Normalisierungsbedingungen.
    /// </summary>
    public class NormalizationStepConditionControl : ControlBaseWithServices
    {
        /// <summary>
        /// Resolved from the Ninject kernel in the constructor; GetFinalizedCondition uses it for
        /// its last, service-side parameter check.
        /// </summary>
        public INormalizationService NormalizationService { get; set; }

        /// <summary>
        /// Alle verfügbaren Normalisierungsbedingungen.
        /// </summary>
        public List<NormalizationCondition> AllNormalizationConditions;

        /// <summary>
        /// Die ausgewählte Normalisierungsbedingung.
        /// </summary>
        public NormalizationCondition SelectedNormalizationCondition;

        /// <summary>
        /// Initialisier einen neuen Steuerlement der Normalisierungsbedingungen.
        /// </summary>
        public NormalizationStepConditionControl()
        {
            InitializeComponent();
            // The service lookup and translation are skipped when running under Visual Studio, so
            // the control can be built without the kernel; NormalizationService then stays null.
            if (!DebugTools.IsVisualStudio)
            {
                NormalizationService = IoC_Kernel.Kernel.Instance.Get<INormalizationService>();
                Translate();
            }
        }

        private void Translate()
        {
        }

        private System.ComponentModel.IContainer components = null;       

        /// <summary>
        /// Initialisiert diesen Bedingungssteuerlement mit der gegebenen Normalisierungsbedingung bzw. mir leeren Bedingung, welche zu verfügbaren Normalisierungsbedingungen passt.
        /// </summary>
        /// <param name="normalizationCondition"></param>
        /// <param name="allConditions">Alle verfügbaren Normalisierungsbedingungen</param>
        public void Initialize(KeyValuePair<string, string> normalizationCondition, List<NormalizationCondition> allConditions)
        {
            // The list is required because the combo items and the key lookup below both come from
            // it.
            if (allConditions == null)
                throw new ArgumentNullException("Bedingungen müssen übergeben werden.");

            // The list is kept by reference, not copied, so the combo items are the same objects
            // the caller holds.
            AllNormalizationConditions = allConditions;
            this.cbNormalizationConditions.Items.AddRange(AllNormalizationConditions.ToArray());

            // An all-empty pair, as sent by the parent's Add button, leaves the row with no
            // selection and an empty text box.
            if (!string.IsNullOrEmpty(normalizationCondition.Key) || !string.IsNullOrEmpty(normalizationCondition.Value))
            {
                // Placeholder built from the key and parameter with blank middle fields; it stays
                // the selection only if no available condition has this key.
                SelectedNormalizationCondition =
                    new NormalizationCondition(normalizationCondition.Key, "", "", normalizationCondition.Value.ToString());
                // SingleOrDefault throws InvalidOperationException when two available conditions
                // share the key, and yields null when none does.
                var normalizationConditionToUse =
                    AllNormalizationConditions.SingleOrDefault(x => x.Key == normalizationCondition.Key);
                if (normalizationConditionToUse != null)
                {
                    SelectedNormalizationCondition = normalizationConditionToUse;
                    // The matched object comes from the shared list, so the parameter is written
                    // onto that instance, which any other row given the same list and key also
                    // holds.
                    SelectedNormalizationCondition.Parameter = normalizationCondition.Value;
                    // Setting SelectedItem raises SelectedIndexChanged, whose handler assigns the
                    // same instance again; setting Text next raises TextChanged, which writes the
                    // same parameter once more.
                    this.cbNormalizationConditions.SelectedItem = SelectedNormalizationCondition;
                    this.tbNormalizationParameter.Text = normalizationCondition.Value;
                }
                else
                {
                    // With an unknown key the combo stays unselected and the placeholder is kept,
                    // so GetFinalizedCondition later stops at its first check.
                    DebugTools.BreakIfOnDevelopmentPc();
                }
            }

            // Visible only when a condition is selected and it carries a non-blank tooltip; this
            // is evaluated here, from the selection Initialize made.
            pBTooltip.Visible = SelectedNormalizationCondition != null &&
                                !string.IsNullOrWhiteSpace(SelectedNormalizationCondition.Tooltip);
        }

        /// <summary>
        /// Ausgewählten Normalisierungstyp ändern
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbNormalizationType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The as-cast yields null when nothing is selected, so the field is cleared along with
            // the combo.
            var selectedNormalizationCondition = this.cbNormalizationConditions.SelectedItem as NormalizationCondition;
            // Either way the field ends up equal to the combo item; the text box is not copied
            // over, so a newly chosen condition keeps whatever Parameter it had until the text
            // changes.
            if (selectedNormalizationCondition != SelectedNormalizationCondition || SelectedNormalizationCondition == null)
            {
                SelectedNormalizationCondition = selectedNormalizationCondition;
            }
        }

        /// <summary>
        /// Ändert den ausgewählten Normalisierungsparameter.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbNormalizationParameter_TextChanged(object sender, EventArgs e)
        {            
            // Text typed while nothing is selected is not stored on any condition.
            if (SelectedNormalizationCondition != null)
                SelectedNormalizationCondition.Parameter = this.tbNormalizationParameter.Text;
        }

        /// <summary>
        /// Holt die aktuelle Normalisierungsbedingung ab.
        /// </summary>
        /// <returns></returns>
        public NormalizationCondition GetFinalizedCondition()
        {
            // The checks run in a fixed order and stop at the first failure; each failure shows a
            // modal warning with a translated caption and returns null.
            string message = "";
            // Reached when the user picked nothing, and also when Initialize found no condition
            // with the given key.
            if (cbNormalizationConditions.SelectedItem == null || cbNormalizationConditions.SelectedIndex < 0)
            {
                var translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
                string keyAttention = translationService.Translate(TranslationKeys.Achtung);
                message = translationService.Translate(TranslationKeys.Bitte_waehlen_Sie_Normalisierungstyp);
                MessageBoxAdapter.Show(this, message, keyAttention, MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.DefaultDesktopOnly);
                return null;
            }

            // The field is checked separately from the combo because the two are kept in step only
            // by the selection handler.
            if (SelectedNormalizationCondition == null)
            {
                var translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
                string keyAttention = translationService.Translate(TranslationKeys.Achtung);
                message = translationService.Translate(TranslationKeys
                    .Die_Bedingung_fuer_Normalisierung_konnte_nicht_erzeugt_werden);
                MessageBoxAdapter.Show(this, message, keyAttention, MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.DefaultDesktopOnly);
                return null;
            }

            // Both values are checked because Parameter only changes on text edits. For example,
            // typing "x" and then switching to another condition leaves the text "x", while the
            // new condition's Parameter may still be blank.
            if (string.IsNullOrWhiteSpace(tbNormalizationParameter.Text) ||
                string.IsNullOrWhiteSpace(SelectedNormalizationCondition.Parameter))
            {
                var translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
                string keyAttention = translationService.Translate(TranslationKeys.Achtung);
                message = translationService.Translate(TranslationKeys.Keine_Normalisierungsparameter_angegeben);
                MessageBoxAdapter.Show(this, message, keyAttention, MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.DefaultDesktopOnly);
                return null;
            }

            // The service returns a pair: Item1 tells whether the parameter fits the condition,
            // and Item2 is the message, shown as is without translation.
            var result = NormalizationService.CheckNormalizationParameter(SelectedNormalizationCondition, SelectedNormalizationCondition.Parameter);
            if (!result.Item1)
            {
                var translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
                string keyAttention = translationService.Translate(TranslationKeys.Achtung);

                MessageBoxAdapter.Show(this, result.Item2, keyAttention, MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.DefaultDesktopOnly);
                return null;
            }

            // Returns the live selected instance, not a copy, so later edits in this row still
            // change it.
            return SelectedNormalizationCondition;
        }

        /// <summary>
        /// Entfernt diese Bedingung.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pBDelete_Click(object sender, EventArgs e)
        {
            SelectedNormalizationCondition = null;
            // Disposing raises the Disposed event, which the parent control listens to in order to
            // refresh its row count and buttons.
            Dispose(true);
        }

        /// <summary>
        /// Releases the designer container, if one was created, then lets the base control dispose
        /// itself and its children.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Komponenten-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlNormalizationStepConditions = new System.Windows.Forms.Panel();
            this.pBDelete = new System.Windows.Forms.PictureBox();
            this.pBTooltip = new System.Windows.Forms.PictureBox();
            this.tbNormalizationParameter = new System.Windows.Forms.TextBox();
            this.cbNormalizationConditions = new System.Windows.Forms.ComboBox();
            this.pnlNormalizationStepConditions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pBDelete)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pBTooltip)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlNormalizationStepConditions
            // 
            this.pnlNormalizationStepConditions.AutoSize = true;
            this.pnlNormalizationStepConditions.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.pnlNormalizationStepConditions.Controls.Add(this.pBDelete);
            this.pnlNormalizationStepConditions.Controls.Add(this.pBTooltip);
            this.pnlNormalizationStepConditions.Controls.Add(this.tbNormalizationParameter);
            this.pnlNormalizationStepConditions.Controls.Add(this.cbNormalizationConditions);
            this.pnlNormalizationStepConditions.Location = new System.Drawing.Point(3, 4);
            this.pnlNormalizationStepConditions.Name = "pnlNormalizationStepConditions";
            this.pnlNormalizationStepConditions.Size = new System.Drawing.Size(453, 30);
            this.pnlNormalizationStepConditions.TabIndex = 3;
            // 
            // pBDelete
            // 
            this.pBDelete.Image = global::valreza.LearningTool.Properties.Resources.ico_del;
            this.pBDelete.Location = new System.Drawing.Point(379, 6);
            this.pBDelete.Name = "pBDelete";
            this.pBDelete.Size = new System.Drawing.Size(38, 20);
            this.pBDelete.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pBDelete.TabIndex = 11;
            this.pBDelete.TabStop = false;
            this.pBDelete.Click += new System.EventHandler(this.pBDelete_Click);
            // 
            // pBTooltip
            // 
            this.pBTooltip.Image = global::valreza.LearningTool.Properties.Resources._109_AllAnnotations_Info_16x16_72;
            this.pBTooltip.Location = new System.Drawing.Point(178, 5);
            this.pBTooltip.Name = "pBTooltip";
            this.pBTooltip.Size = new System.Drawing.Size(16, 16);
            this.pBTooltip.TabIndex = 10;
            this.pBTooltip.TabStop = false;
            // 
            // tbNormalizationParameter
            // 
            this.tbNormalizationParameter.Location = new System.Drawing.Point(211, 5);
            this.tbNormalizationParameter.Name = "tbNormalizationParameter";
            this.tbNormalizationParameter.Size = new System.Drawing.Size(170, 20);
            this.tbNormalizationParameter.TabIndex = 9;
            this.tbNormalizationParameter.TextChanged += new System.EventHandler(this.tbNormalizationParameter_TextChanged);
            // 
            // cbNormalizationConditions
            // 
            this.cbNormalizationConditions.FormattingEnabled = true;
            this.cbNormalizationConditions.Location = new System.Drawing.Point(3, 5);
            this.cbNormalizationConditions.Name = "cbNormalizationConditions";
            this.cbNormalizationConditions.Size = new System.Drawing.Size(169, 21);
            this.cbNormalizationConditions.TabIndex = 8;
            this.cbNormalizationConditions.SelectedIndexChanged += new System.EventHandler(this.cbNormalizationType_SelectedIndexChanged);
            // 
            // NormalizationStepConditionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Dock = System.Windows.Forms.DockStyle.Top;
            this.Controls.Add(this.pnlNormalizationStepConditions);
            this.Name = "NormalizationStepConditionControl";
            this.Size = new System.Drawing.Size(1315, 37);
            this.pnlNormalizationStepConditions.ResumeLayout(false);
            this.pnlNormalizationStepConditions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pBDelete)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pBTooltip)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }


        #endregion

        private System.Windows.Forms.Panel pnlNormalizationStepConditions;
        private System.Windows.Forms.PictureBox pBTooltip;
        private System.Windows.Forms.TextBox tbNormalizationParameter;
        private System.Windows.Forms.ComboBox cbNormalizationConditions;
        private System.Windows.Forms.PictureBox pBDelete;
        public EventHandler DeleteConditionEvent;
    }
}
