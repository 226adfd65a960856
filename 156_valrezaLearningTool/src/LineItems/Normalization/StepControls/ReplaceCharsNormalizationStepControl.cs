/*
 * Lets the user build a table of single-character replacements and turns it into a
 * replace-characters normalization step. The rules live in _charsToReplace, and lstReplaceExplicit
 * shows one formatted line per rule in the same order. A list selection is mapped back to a rule
 * by position through ElementAt, so the two collections must stay aligned. InitGui loads the rules
 * of an existing step, and the add and remove buttons change both collections together.
 * GetFinalizedNormalizationStep serializes the table into Parameters before it initializes the
 * step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.Extensions;
using valreza.Learning.Domain.Entities.Recognition.Normalization.Steps;
using valreza.Translation;

namespace valreza.LearningTool.LineItems.Normalization.StepControls
{
    public class ReplaceCharsNormalizationStepControl : NormalizationStepControl, INormalizationStepControl
    {
        /// <summary>
        /// Holds target to replacement, one character each; enumeration position i matches list
        /// item i.
        /// </summary>
        private Dictionary<string, string> _charsToReplace;
        private string _replacementText;
        /// <summary>
        /// Translate fills these message texts, and the add button's validation uses them as format
        /// strings.
        /// </summary>
        private string _replacementCharDuplicateMessage;
        private string _eingabezulangMessage;
        private string _eingabeFehlt;
        private string _caption;
        private System.Windows.Forms.ListBox lstReplaceExplicit;
        private System.Windows.Forms.Label lblCharToReplace;
        private System.Windows.Forms.TextBox tbCharTarget;
        private System.Windows.Forms.TextBox tbCharReplacement;
        private System.Windows.Forms.Label lblReplacementChar;
        private DevExpress.XtraEditors.SimpleButton btnAddCharReplacement;
        private DevExpress.XtraEditors.SimpleButton btnRemoveCharReplacement;
        private System.Windows.Forms.Label lblStepTitle;
        private System.ComponentModel.IContainer components = null;
        public ReplaceCharsNormalizationStepControl()
        {
            InitializeComponent();
            // In designer mode the constructor stops here, so the message texts and the rule table
            // stay null.
            if (DesignMode || valreza.AF.Common.Tools.DebugTools.IsVisualStudio) return;

            Config = new Dictionary<string, string>
            {
                { NormalizationStepKeys.Priority, "0" },
                { NormalizationStepKeys.DisplayName, "Zeichen ersetzen" },   
                { NormalizationStepKeys.MultipleUsageAllowed, "false" }
            };

            NormalizationStepType = typeof(ReplaceCharsNormalizationStep).Name;
            Parameters = new Dictionary<string, string>();
            _charsToReplace = new Dictionary<string, string>();

            Translate();
        }

        public void Translate()
        {
            lblStepTitle.Text = DisplayName;
            _replacementCharDuplicateMessage = TranslationService.Translate(TranslationKeys.Normalization_Ersetzungsregel_duplikat);
            _replacementText = TranslationService.Translate(TranslationKeys.Ersetzen_durch);
            _eingabezulangMessage = TranslationService.Translate(TranslationKeys.Normalization_Ersetzungsregel_Eingabe_zu_lang);
            _eingabeFehlt = TranslationService.Translate(TranslationKeys.Bitte_geben_Sie_ein_Zeichen_als_p0_ein);
            _caption = TranslationService.Translate(TranslationKeys.Achtung);

            // The designer texts of the labels serve as translation keys, so this must run after
            // InitializeComponent; the appended colon also appears in the missing-input message.
            lblCharToReplace.Text = TranslationService.Translate(lblCharToReplace.Text) + ":";
            lblReplacementChar.Text = TranslationService.Translate(lblReplacementChar.Text) + ":";
        }

        public override void InitGui(INormalizationStep normalizationStep)
        {
            // The direct cast throws InvalidCastException when a different step type is passed.
            var replaceCharNormalizationStep = (ReplaceCharsNormalizationStep)normalizationStep;
            foreach (KeyValuePair<string, string> pair in replaceCharNormalizationStep.CharsToReplace)
            {
                string displayText = string.Format(_replacementText, pair.Key, pair.Value);
                lstReplaceExplicit.Items.Add(displayText);
                // Rules are added after any already in the table, and Dictionary.Add throws
                // ArgumentException for a key that is already present.
                _charsToReplace.Add(pair.Key, pair.Value);
            }
            lstReplaceExplicit.SelectedIndex = 0;
            ShowSelectedReplacement();

        }



        private void lstReplaceExplicit_MouseClick(object sender, MouseEventArgs e)
        {
            // The text boxes follow the selection when the list is clicked with the mouse.
            ShowSelectedReplacement();
        }

        private void ShowSelectedReplacement()
        {
            int selectedIndex = lstReplaceExplicit.SelectedIndex;

            if (selectedIndex >= 0)
            {
                // The list index picks the rule by dictionary position; with rules a→b and c→d,
                // index 1 shows c and d.
                KeyValuePair<string, string> item = _charsToReplace.ElementAt(selectedIndex);
                tbCharTarget.Text = item.Key;
                tbCharReplacement.Text = item.Value;
            }
            else
            {
                // With no selection (index -1) both boxes are cleared.
                tbCharTarget.Text = tbCharReplacement.Text = "";
            }
        }

        private void btnAddCharReplacement_Click(object sender, EventArgs e)
        {
            // The checks run in order: missing target, missing replacement, then length, so one
            // message appears per click.
            if (tbCharTarget.Text.Length == 0)
            {
                string msg = string.Format(_eingabeFehlt, lblCharToReplace.Text);
                MessageBox.Show(msg, _caption);
            }
            else if (tbCharReplacement.Text.Length == 0)
            {
                string msg = string.Format(_eingabeFehlt, lblReplacementChar.Text);
                MessageBox.Show(msg, _caption);
            }
            else if (tbCharTarget.Text.Length == 1 && tbCharReplacement.Text.Length == 1)
            {
                string replaceText = tbCharTarget.Text;
                string withText = tbCharReplacement.Text;
                // A target that is already mapped is rejected even when its replacement differs,
                // so changing a mapping means removing it first.
                if (!_charsToReplace.ContainsKey(replaceText))
                {
                    _charsToReplace.Add(replaceText, withText);
                    string displayText = string.Format(_replacementText, replaceText, withText);
                    lstReplaceExplicit.Items.Add(displayText);
                    lstReplaceExplicit.Refresh();
                }
                else
                {
                    MessageBox.Show(_replacementCharDuplicateMessage, _caption);
                }
            }
            else
            {
                // Both entered texts are passed as format arguments to the translated too-long
                // message.
                string msg = string.Format(_eingabezulangMessage, tbCharTarget.Text, tbCharReplacement.Text);
                MessageBox.Show(msg, _caption);
            }
        }

        private void btnRemoveCharReplacement_Click(object sender, EventArgs e)
        {
            int selectedIndex = lstReplaceExplicit.SelectedIndex;
            if (selectedIndex >= 0)
            {
                KeyValuePair<string, string> item = _charsToReplace.ElementAt(selectedIndex);
                _charsToReplace.Remove(item.Key);
                // The table is rebuilt from a compacted copy so that later additions come last in
                // enumeration order instead of filling the freed slot, which keeps dictionary
                // positions matching list positions.
                List<KeyValuePair<string, string>> remaining = _charsToReplace.ToList();
                _charsToReplace.Clear();
                foreach (KeyValuePair<string, string> pair in remaining)
                    _charsToReplace.Add(pair.Key, pair.Value);
                lstReplaceExplicit.Items.RemoveAt(selectedIndex);
                // This selects the previous entry; removing index 0 gives -1, which clears the
                // selection.
                lstReplaceExplicit.SelectedIndex = selectedIndex - 1;
                lstReplaceExplicit.Refresh();
            }
        }

        public override NormalizationStep GetFinalizedNormalizationStep()
        {
            // An empty table yields no step at all, so the caller gets null rather than a step
            // that does nothing.
            if ((_charsToReplace == null) || (_charsToReplace.Count <= 0))
                return null;
            var replaceCharNormalizationStep = new ReplaceCharsNormalizationStep();
            replaceCharNormalizationStep.CharsToReplace = _charsToReplace;
            // The rules are stored in serialized form under Charstoreplace, so Initialize receives
            // them through Parameters just as other steps receive theirs.
            string rep = replaceCharNormalizationStep.SerializeParameters();
            Parameters[NormalizationStepKeys.Charstoreplace] = rep;
            replaceCharNormalizationStep.Initialize(Config, Parameters);
            return replaceCharNormalizationStep;
        }

        /// <summary>
        /// Only Priority and Parameters carry over; the clone's own rule table and list start
        /// empty.
        /// </summary>
        public override NormalizationStepControl Clone()
        {
            int prio = Priority;
            Dictionary<string, string> par = Parameters.Clone();
            var clone = new ReplaceCharsNormalizationStepControl()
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
            this.btnRemoveCharReplacement = new DevExpress.XtraEditors.SimpleButton();
            this.btnAddCharReplacement = new DevExpress.XtraEditors.SimpleButton();
            this.lstReplaceExplicit = new System.Windows.Forms.ListBox();
            this.lblCharToReplace = new System.Windows.Forms.Label();
            this.tbCharTarget = new System.Windows.Forms.TextBox();
            this.tbCharReplacement = new System.Windows.Forms.TextBox();
            this.lblReplacementChar = new System.Windows.Forms.Label();
            this.lblStepTitle = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnRemoveCharReplacement
            // 
            this.btnRemoveCharReplacement.Image = global::valreza.LearningTool.Properties.Resources.Cancel_color;
            this.btnRemoveCharReplacement.ImageIndex = 0;
            this.btnRemoveCharReplacement.Location = new System.Drawing.Point(397, 42);
            this.btnRemoveCharReplacement.Name = "btnRemoveCharReplacement";
            this.btnRemoveCharReplacement.Size = new System.Drawing.Size(24, 24);
            this.btnRemoveCharReplacement.TabIndex = 79;
            this.btnRemoveCharReplacement.Click += new System.EventHandler(this.btnRemoveCharReplacement_Click);
            // 
            // btnAddCharReplacement
            // 
            this.btnAddCharReplacement.Image = global::valreza.LearningTool.Properties.Resources._1289225112_add_small;
            this.btnAddCharReplacement.ImageIndex = 0;
            this.btnAddCharReplacement.Location = new System.Drawing.Point(157, 42);
            this.btnAddCharReplacement.Name = "btnAddCharReplacement";
            this.btnAddCharReplacement.Size = new System.Drawing.Size(24, 24);
            this.btnAddCharReplacement.TabIndex = 78;
            this.btnAddCharReplacement.Click += new System.EventHandler(this.btnAddCharReplacement_Click);
            // 
            // lstReplaceExplicit
            // 
            this.lstReplaceExplicit.FormattingEnabled = true;
            this.lstReplaceExplicit.Location = new System.Drawing.Point(199, 42);
            this.lstReplaceExplicit.Name = "lstReplaceExplicit";
            this.lstReplaceExplicit.Size = new System.Drawing.Size(192, 108);
            this.lstReplaceExplicit.TabIndex = 44;
            this.lstReplaceExplicit.MouseClick += new System.Windows.Forms.MouseEventHandler(this.lstReplaceExplicit_MouseClick);
            // 
            // lblCharToReplace
            // 
            this.lblCharToReplace.AutoSize = true;
            this.lblCharToReplace.Location = new System.Drawing.Point(18, 42);
            this.lblCharToReplace.Margin = new System.Windows.Forms.Padding(0);
            this.lblCharToReplace.Name = "lblCharToReplace";
            this.lblCharToReplace.Size = new System.Drawing.Size(125, 13);
            this.lblCharToReplace.TabIndex = 39;
            this.lblCharToReplace.Text = "Zu ersetzendes Zeichen";
            // 
            // tbCharTarget
            // 
            this.tbCharTarget.Location = new System.Drawing.Point(18, 58);
            this.tbCharTarget.Name = "tbCharTarget";
            this.tbCharTarget.Size = new System.Drawing.Size(114, 20);
            this.tbCharTarget.TabIndex = 40;
            // 
            // tbCharReplacement
            // 
            this.tbCharReplacement.Location = new System.Drawing.Point(18, 105);
            this.tbCharReplacement.Name = "tbCharReplacement";
            this.tbCharReplacement.Size = new System.Drawing.Size(113, 20);
            this.tbCharReplacement.TabIndex = 41;
            // 
            // lblReplacementChar
            // 
            this.lblReplacementChar.AutoSize = true;
            this.lblReplacementChar.Location = new System.Drawing.Point(18, 88);
            this.lblReplacementChar.Name = "lblReplacementChar";
            this.lblReplacementChar.Size = new System.Drawing.Size(99, 13);
            this.lblReplacementChar.TabIndex = 43;
            this.lblReplacementChar.Text = "Ersetzungszeichen";
            // 
            // lblStepTitle
            // 
            this.lblStepTitle.AutoSize = true;
            this.lblStepTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStepTitle.Location = new System.Drawing.Point(12, 12);
            this.lblStepTitle.Name = "lblStepTitle";
            this.lblStepTitle.Size = new System.Drawing.Size(126, 13);
            this.lblStepTitle.TabIndex = 45;
            this.lblStepTitle.Text = "Zeichen explizit ersetzen";
            // 
            // ReplaceCharsNormalizationStepControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnRemoveCharReplacement);
            this.Controls.Add(this.btnAddCharReplacement);
            this.Controls.Add(this.lblStepTitle);
            this.Controls.Add(this.lblReplacementChar);
            this.Controls.Add(this.lstReplaceExplicit);
            this.Controls.Add(this.tbCharReplacement);
            this.Controls.Add(this.lblCharToReplace);
            this.Controls.Add(this.tbCharTarget);
            this.Name = "ReplaceCharsNormalizationStepControl";
            this.Size = new System.Drawing.Size(443, 196);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
