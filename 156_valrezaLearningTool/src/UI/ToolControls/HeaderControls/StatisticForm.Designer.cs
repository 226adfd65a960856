#region

using System.ComponentModel;
using valreza.LearningTool.UI.ToolControls.HeaderControls.SupplierControls;

#endregion

namespace valreza.LearningTool.UI.ToolControls.HeaderControls
{
    partial class StatisticForm
    {
        #region Fields

        private System.Windows.Forms.FlowLayoutPanel headlinePanel;

        private IContainer components = null;

        #endregion

        #region Properties

        #endregion

        #region Methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private System.Windows.Forms.Label dfQuote;
        private System.Windows.Forms.Label aeQuote;
        private System.Windows.Forms.Label rfQuote;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StatisticForm));
            this.headlinePanel = new System.Windows.Forms.FlowLayoutPanel();
            this.dfQuote = new System.Windows.Forms.Label();
            this.rfQuote = new System.Windows.Forms.Label();
            this.aeQuote = new System.Windows.Forms.Label();
            this.statisticControl = new valreza.LearningTool.UI.ToolControls.HeaderControls.SupplierControls.StatisticControl();
            this.headlinePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // headlinePanel
            // 
            this.headlinePanel.Controls.Add(this.dfQuote);
            this.headlinePanel.Controls.Add(this.rfQuote);
            this.headlinePanel.Controls.Add(this.aeQuote);
            this.headlinePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.headlinePanel.Location = new System.Drawing.Point(0, 0);
            this.headlinePanel.Name = "headlinePanel";
            this.headlinePanel.Size = new System.Drawing.Size(616, 26);
            this.headlinePanel.TabIndex = 1;
            // 
            // dfQuote
            // 
            this.dfQuote.AutoSize = true;
            this.dfQuote.Location = new System.Drawing.Point(3, 3);
            this.dfQuote.Margin = new System.Windows.Forms.Padding(3);
            this.dfQuote.Name = "dfQuote";
            this.dfQuote.Padding = new System.Windows.Forms.Padding(3);
            this.dfQuote.Size = new System.Drawing.Size(83, 19);
            this.dfQuote.TabIndex = 0;
            this.dfQuote.Text = "DF-Quote: ?%";
            // 
            // rfQuote
            // 
            this.rfQuote.AutoSize = true;
            this.rfQuote.Location = new System.Drawing.Point(92, 3);
            this.rfQuote.Margin = new System.Windows.Forms.Padding(3);
            this.rfQuote.Name = "rfQuote";
            this.rfQuote.Padding = new System.Windows.Forms.Padding(3);
            this.rfQuote.Size = new System.Drawing.Size(83, 19);
            this.rfQuote.TabIndex = 1;
            this.rfQuote.Text = "RF-Quote: ?%";
            // 
            // aeQuote
            // 
            this.aeQuote.AutoSize = true;
            this.aeQuote.Location = new System.Drawing.Point(181, 3);
            this.aeQuote.Margin = new System.Windows.Forms.Padding(3);
            this.aeQuote.Name = "aeQuote";
            this.aeQuote.Padding = new System.Windows.Forms.Padding(3);
            this.aeQuote.Size = new System.Drawing.Size(83, 19);
            this.aeQuote.TabIndex = 0;
            this.aeQuote.Text = "AE-Quote: ?%";
            // 
            // statisticControl
            // 
            this.statisticControl.AutoScroll = true;
            this.statisticControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.statisticControl.Location = new System.Drawing.Point(0, 26);
            this.statisticControl.Name = "statisticControl";
            this.statisticControl.Prefix = null;
            this.statisticControl.Size = new System.Drawing.Size(616, 505);
            this.statisticControl.TabIndex = 0;
            // 
            // StatisticForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(616, 531);
            this.Controls.Add(this.statisticControl);
            this.Controls.Add(this.headlinePanel);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(366, 352);
            this.Name = "StatisticForm";
            this.Text = "Statistik-Details";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.StatisticForm_FormClosing);
            this.Load += new System.EventHandler(this.StatisticForm_Load);
            this.SizeChanged += new System.EventHandler(this.StatisticForm_SizeChanged);
            this.headlinePanel.ResumeLayout(false);
            this.headlinePanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        private StatisticControl statisticControl;

        #endregion
    }
}
