using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using valreza.CaptureThis.Common.Presentation;

namespace valreza.LearningTool.UI.ToolControls
{
    /// <summary>
    /// Headline of the training and rule overview screens: shows where the user is, as the
    /// current learning range followed by the names of the open element, e.g.
    /// "RuleOverview &gt; Rechnungsnummer".
    /// </summary>
    public class NavigationPanel : ControlBase
    {
        private Label lblNavigation;
        private IContainer components = null;

        public NavigationPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the learning range and the given names, joined by " &gt; ". A set Prefix comes
        /// first; empty names are left out.
        /// </summary>
        public void Initialize(LearningToolAction learningRange, params string[] names)
        {
            var parts = new List<string>();
            if (!string.IsNullOrWhiteSpace(Prefix))
                parts.Add(Prefix);

            string rangeName = learningRange.ToString();
            parts.Add(TranslationService != null ? TranslationService.Translate(rangeName, rangeName) : rangeName);

            if (names != null)
                parts.AddRange(names.Where(n => !string.IsNullOrWhiteSpace(n)));

            lblNavigation.Text = string.Join(" > ", parts);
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
            this.lblNavigation = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblNavigation
            // 
            this.lblNavigation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblNavigation.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblNavigation.Location = new System.Drawing.Point(0, 0);
            this.lblNavigation.Name = "lblNavigation";
            this.lblNavigation.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.lblNavigation.Size = new System.Drawing.Size(600, 29);
            this.lblNavigation.TabIndex = 0;
            this.lblNavigation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // NavigationPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblNavigation);
            this.Name = "NavigationPanel";
            this.Size = new System.Drawing.Size(600, 29);
            this.ResumeLayout(false);
        }
    }
}
