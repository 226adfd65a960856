/*
 * Hosts a variable number of condition rows stacked in pnlNormalizationConditions and manages
 * adding, counting and reading them. The constructor loads the available conditions and translates
 * their display names and tooltips in place; every row then receives this same list. Rows come
 * from Initialize, one per dictionary entry, or from the Add button as an empty row. A row removes
 * itself by disposing, and the Disposed subscription refreshes panel visibility, height and the
 * Add button. Conditions reads the raw selections, while GetFinalizedConditions runs each row's
 * validation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.Tools;
using valreza.Learning.Domain.Entities.Recognition.Normalization.Steps;
using valreza.Translation.Service;
using DevExpress.XtraEditors;
using Ninject;

namespace valreza.LearningTool.LineItems.Normalization
{
    /// <summary>
    /// Steuerelement zum Anzeigen und Verwalten von verschiedenen Normalisierungsschritt-Bedingungen.
    /// </summary>
    public class NormalizationStepConditionsControl : UserControl
    {
        /// <summary>
        /// Alle verfügbaren Normalisierungsbedingungen.
        /// </summary>
        public List<NormalizationCondition> AllConditions;

        private System.ComponentModel.IContainer components = null;

        public NormalizationStepConditionsControl()
        {
            InitializeComponent();
            // When either check fails, AllConditions stays null and neither translation nor the
            // state update runs.
            if (!this.DesignMode && !DebugTools.IsVisualStudio)
            {
                AllConditions = new NormalizationConditions().All;
                Translate();
                UpdateGuiState();
            }
        }

        private void Translate()
        {
            var translation = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
            foreach (var normalizationCondition in AllConditions)
            {
                // DisplayName is used as a translation key and replaced by its text, changing the
                // condition objects that every row will share.
                normalizationCondition.DisplayName = translation.Translate(normalizationCondition.DisplayName);
                // Blank tooltips are left untouched rather than passed to the translator.
                if (!string.IsNullOrWhiteSpace(normalizationCondition.Tooltip))
                {
                    normalizationCondition.Tooltip = translation.Translate(normalizationCondition.Tooltip);
                }
            }
        }

        /// <summary>
        /// Initialisiert dieses Steuerelement mit den übergebenen Bedingungen.
        /// </summary>
        /// <param name="conditions"></param>
        /// <returns></returns>
        public bool Initialize(IDictionary<string, string> conditions)
        {
            var returnBool = false;
            SuspendLayout();

            // Adds one row per entry, in the dictionary's enumeration order; the key picks the
            // condition and the value becomes its parameter.
            foreach (var condition in conditions)
            {
                AddConditionControl(condition);
            }

            ResumeLayout(true);
            UpdateGuiState();
            // The result is true whenever the loop completes; failures surface as exceptions
            // instead.
            returnBool = true;
            return returnBool;
        }

        /// <summary>
        /// Fügt eine Normalisierungsbedingung zu der Bedingungsübersicht hinzu.
        /// </summary>
        /// <param name="condition"></param>
        private void AddConditionControl(KeyValuePair<string, string> condition)
        {
            this.pnlNormalizationConditions.SuspendLayout();

            var conditionControl = new NormalizationStepConditionControl();
            // Lets a row that disposes itself through its delete icon trigger a refresh here.
            conditionControl.Disposed += ConditionControlOnDisposed;
            conditionControl.Initialize(condition, AllConditions);

            this.pnlNormalizationConditions.Controls.Add(conditionControl);

            // The height is the row count times the new row's height, e.g. 3 rows of 37 pixels
            // give 111; UpdateGuiState later resets it to 40 per row.
            this.pnlNormalizationConditions.Height = CurrentConditionCount * conditionControl.Height;
            this.pnlNormalizationConditions.ResumeLayout(true);
        }

        private void ConditionControlOnDisposed(object sender, EventArgs eventArgs)
        {
            // Disposing a control removes it from its parent, so the recount in UpdateGuiState no
            // longer includes the deleted row.
            UpdateGuiState();
        }

        /// <summary>
        /// (De-)aktiviert je nach aktuellen Bedingungen verschiedene GuiElemente.
        /// </summary>
        public void UpdateGuiState()
        {
            SuspendLayout();
            var conditionCount = CurrentConditionCount;

            // The panel is shown and enabled only while it holds at least one row.
            this.pnlNormalizationConditions.Enabled = this.pnlNormalizationConditions.Visible = (CurrentConditionCount > 0);
            // Add stays enabled while there are fewer rows than available conditions; e.g. 4
            // available and 4 rows disables it, whatever the rows actually select.
            this.btnAddCondition.Enabled = (AllConditions.Count > conditionCount);
            // A fixed 40 pixels per row, e.g. 3 rows give 120, replaces the height set in
            // AddConditionControl.
            this.pnlNormalizationConditions.Height = CurrentConditionCount * 40;                                                                                                                  
            ResumeLayout(true);
        }

        /// <summary>
        /// Holt die tatsächlichen NormalisierungsBedingungen ab.
        /// </summary>
        public List<NormalizationCondition> Conditions => pnlNormalizationConditions.Controls.OfType<NormalizationStepConditionControl>().Select(conditionControl => conditionControl.SelectedNormalizationCondition).ToList();

        /// <summary>
        /// Holt die aktuelle Anzahl von Bedingungen ab.
        /// </summary>
        public int CurrentConditionCount
        {
            get
            {
                // Counts only condition rows, ignoring any other child of the panel.
                var count = this.pnlNormalizationConditions.Controls.OfType<NormalizationStepConditionControl>().Count();
                return count;
            }
        }

        /// <summary>
        /// Holt die aktuellen Bedingungen inklusiver der entsprechenden Parameter ab.
        /// </summary>
        /// <returns></returns>
        public List<NormalizationCondition> GetFinalizedConditions()
        {
            // Gives one entry per row in panel order. A row that fails validation shows its own
            // warning and contributes null, so callers must check for nulls.
            var conditions = this.pnlNormalizationConditions.Controls.OfType<NormalizationStepConditionControl>().Select(conditionControl => conditionControl.GetFinalizedCondition()).ToList();
            return conditions;
        }

        /// <summary>
        /// Fügt neue Normalisierungsbedingungssteuerelemente hinzu.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAddCondition_Click(object sender, EventArgs e)
        {
            SuspendLayout();
            // An empty key and parameter make the new row start with no selection.
            this.AddConditionControl(new KeyValuePair<string, string>("", ""));
            ResumeLayout(true);
            UpdateGuiState();
        }

        #region Komponenten-Designer generierter Code

        /// <summary>
        /// Releases the designer container, if one was created, before the base control disposes
        /// itself and its child rows.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnAddCondition = new SimpleButton();
            this.lblConditions = new System.Windows.Forms.Label();
            this.pnlNormalizationConditions = new System.Windows.Forms.Panel();
            this.pnlAddNormalizationConditions = new System.Windows.Forms.Panel();
            this.pnlAddNormalizationConditions.SuspendLayout();
            this.SuspendLayout();
            //
            // btnAddCondition
            //
            this.btnAddCondition.Location = new System.Drawing.Point(6, 6);
            this.btnAddCondition.Margin = new System.Windows.Forms.Padding(0);
            this.btnAddCondition.Name = "btnAddCondition";
            this.btnAddCondition.Size = new System.Drawing.Size(75, 23);
            this.btnAddCondition.TabIndex = 0;
            this.btnAddCondition.Text = "Hinzufügen";
            this.btnAddCondition.Click += new System.EventHandler(this.btnAddCondition_Click);
            //
            // lblConditions
            //
            this.lblConditions.AutoSize = true;
            this.lblConditions.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblConditions.Location = new System.Drawing.Point(0, 0);
            this.lblConditions.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.lblConditions.Name = "lblConditions";
            this.lblConditions.Padding = new System.Windows.Forms.Padding(6);
            this.lblConditions.Size = new System.Drawing.Size(82, 25);
            this.lblConditions.TabIndex = 1;
            this.lblConditions.Text = "Bedingungen";
            //
            // pnlNormalizationConditions
            //
            this.pnlNormalizationConditions.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlNormalizationConditions.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlNormalizationConditions.ForeColor = System.Drawing.SystemColors.ControlText;
            this.pnlNormalizationConditions.Location = new System.Drawing.Point(0, 25);
            this.pnlNormalizationConditions.Name = "pnlNormalizationConditions";
            this.pnlNormalizationConditions.Size = new System.Drawing.Size(516, 30);
            this.pnlNormalizationConditions.TabIndex = 2;
            //
            // pnlAddNormalizationConditions
            //
            this.pnlAddNormalizationConditions.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlAddNormalizationConditions.Controls.Add(this.btnAddCondition);
            this.pnlAddNormalizationConditions.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlAddNormalizationConditions.ForeColor = System.Drawing.SystemColors.ControlText;
            this.pnlAddNormalizationConditions.Location = new System.Drawing.Point(0, 55);
            this.pnlAddNormalizationConditions.Margin = new System.Windows.Forms.Padding(0);
            this.pnlAddNormalizationConditions.Name = "pnlAddNormalizationConditions";
            this.pnlAddNormalizationConditions.Size = new System.Drawing.Size(516, 36);
            this.pnlAddNormalizationConditions.TabIndex = 3;
            //
            // NormalizationStepConditionsControl
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.pnlAddNormalizationConditions);
            this.Controls.Add(this.pnlNormalizationConditions);
            this.Controls.Add(this.lblConditions);
            this.MinimumSize = new System.Drawing.Size(516, 60);
            this.Name = "NormalizationStepConditionsControl";
            this.Size = new System.Drawing.Size(516, 91);
            this.pnlAddNormalizationConditions.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private SimpleButton btnAddCondition;
        private System.Windows.Forms.Label lblConditions;
        private System.Windows.Forms.Panel pnlNormalizationConditions;
        private System.Windows.Forms.Panel pnlAddNormalizationConditions;
    }
}
