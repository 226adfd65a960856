using System.Windows.Forms;

using valreza.AF.Presentation.Forms;

namespace valreza.AF.Presentation.ControlHelper
{
    partial class ControlTreeForm
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ControlTreeForm));
            this.contentPanel = new System.Windows.Forms.Panel();
            this.resetButton = new System.Windows.Forms.Button();
            this.colorizeButton = new System.Windows.Forms.Button();
            this.focusTreeNodeButton = new System.Windows.Forms.Button();
            this.headlineFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.searchButton = new System.Windows.Forms.Button();
            this.focusControlButton = new System.Windows.Forms.Button();
            this.blinkButton = new System.Windows.Forms.Button();
            this.expandColapseButton = new System.Windows.Forms.Button();
            this.newTreeButton = new System.Windows.Forms.Button();
            this.exportButton = new System.Windows.Forms.Button();
            this.addBorderButton = new System.Windows.Forms.Button();
            this.addToolTipsButton = new System.Windows.Forms.Button();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.resetControlsButton = new System.Windows.Forms.Button();
            this.headlineFlowLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // contentPanel
            // 
            this.contentPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.contentPanel.Location = new System.Drawing.Point(0, 0);
            this.contentPanel.Name = "contentPanel";
            this.contentPanel.Size = new System.Drawing.Size(1047, 654);
            this.contentPanel.TabIndex = 0;
            // 
            // resetButton
            // 
            this.resetButton.Location = new System.Drawing.Point(603, 3);
            this.resetButton.Name = "resetButton";
            this.resetButton.Size = new System.Drawing.Size(94, 23);
            this.resetButton.TabIndex = 1;
            this.resetButton.Text = "Reset Nodes";
            this.resetButton.UseVisualStyleBackColor = true;
            this.resetButton.Click += new System.EventHandler(this.resetButton_Click);
            // 
            // colorizeButton
            // 
            this.colorizeButton.Location = new System.Drawing.Point(503, 3);
            this.colorizeButton.Name = "colorizeButton";
            this.colorizeButton.Size = new System.Drawing.Size(94, 23);
            this.colorizeButton.TabIndex = 1;
            this.colorizeButton.Text = "Colorize";
            this.colorizeButton.UseVisualStyleBackColor = true;
            this.colorizeButton.Click += new System.EventHandler(this.colorizeButton_Click);
            // 
            // focusTreeNodeButton
            // 
            this.focusTreeNodeButton.BackColor = System.Drawing.Color.Fuchsia;
            this.focusTreeNodeButton.Location = new System.Drawing.Point(103, 3);
            this.focusTreeNodeButton.Name = "focusTreeNodeButton";
            this.focusTreeNodeButton.Size = new System.Drawing.Size(94, 23);
            this.focusTreeNodeButton.TabIndex = 1;
            this.focusTreeNodeButton.Text = "Control->Tree";
            this.focusTreeNodeButton.UseVisualStyleBackColor = false;
            this.focusTreeNodeButton.Visible = false;
            this.focusTreeNodeButton.Click += new System.EventHandler(this.focusTreeNodeButton_Click);
            // 
            // headlineFlowLayoutPanel
            // 
            this.headlineFlowLayoutPanel.AutoScroll = true;
            this.headlineFlowLayoutPanel.Controls.Add(this.searchButton);
            this.headlineFlowLayoutPanel.Controls.Add(this.focusTreeNodeButton);
            this.headlineFlowLayoutPanel.Controls.Add(this.focusControlButton);
            this.headlineFlowLayoutPanel.Controls.Add(this.blinkButton);
            this.headlineFlowLayoutPanel.Controls.Add(this.expandColapseButton);
            this.headlineFlowLayoutPanel.Controls.Add(this.colorizeButton);
            this.headlineFlowLayoutPanel.Controls.Add(this.resetButton);
            this.headlineFlowLayoutPanel.Controls.Add(this.newTreeButton);
            this.headlineFlowLayoutPanel.Controls.Add(this.exportButton);
            this.headlineFlowLayoutPanel.Controls.Add(this.addBorderButton);
            this.headlineFlowLayoutPanel.Controls.Add(this.addToolTipsButton);
            this.headlineFlowLayoutPanel.Controls.Add(this.resetControlsButton);
            this.headlineFlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.headlineFlowLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.headlineFlowLayoutPanel.Name = "headlineFlowLayoutPanel";
            this.headlineFlowLayoutPanel.Size = new System.Drawing.Size(1047, 78);
            this.headlineFlowLayoutPanel.TabIndex = 2;
            // 
            // searchButton
            // 
            this.searchButton.Location = new System.Drawing.Point(3, 3);
            this.searchButton.Name = "searchButton";
            this.searchButton.Size = new System.Drawing.Size(94, 23);
            this.searchButton.TabIndex = 1;
            this.searchButton.Text = "Search";
            this.searchButton.UseVisualStyleBackColor = true;
            this.searchButton.Click += new System.EventHandler(this.searchButton_Click);
            // 
            // focusControlButton
            // 
            this.focusControlButton.Location = new System.Drawing.Point(203, 3);
            this.focusControlButton.Name = "focusControlButton";
            this.focusControlButton.Size = new System.Drawing.Size(94, 23);
            this.focusControlButton.TabIndex = 2;
            this.focusControlButton.Text = "Tree->Control";
            this.focusControlButton.UseVisualStyleBackColor = true;
            this.focusControlButton.Click += new System.EventHandler(this.focusControlButton_Click);
            // 
            // blinkButton
            // 
            this.blinkButton.Location = new System.Drawing.Point(303, 3);
            this.blinkButton.Name = "blinkButton";
            this.blinkButton.Size = new System.Drawing.Size(94, 23);
            this.blinkButton.TabIndex = 1;
            this.blinkButton.Text = "Blink";
            this.blinkButton.UseVisualStyleBackColor = true;
            this.blinkButton.Click += new System.EventHandler(this.blinkButton_Click);
            // 
            // expandColapseButton
            // 
            this.expandColapseButton.Location = new System.Drawing.Point(403, 3);
            this.expandColapseButton.Name = "expandColapseButton";
            this.expandColapseButton.Size = new System.Drawing.Size(94, 23);
            this.expandColapseButton.TabIndex = 1;
            this.expandColapseButton.Text = "Expand/Colapse";
            this.expandColapseButton.UseVisualStyleBackColor = true;
            this.expandColapseButton.Click += new System.EventHandler(this.expandCollapseButton_Click);
            // 
            // newTreeButton
            // 
            this.newTreeButton.Location = new System.Drawing.Point(703, 3);
            this.newTreeButton.Name = "newTreeButton";
            this.newTreeButton.Size = new System.Drawing.Size(94, 23);
            this.newTreeButton.TabIndex = 1;
            this.newTreeButton.Text = "new Tree";
            this.newTreeButton.UseVisualStyleBackColor = true;
            this.newTreeButton.Click += new System.EventHandler(this.newTreeButton_Click);
            // 
            // exportButton
            // 
            this.exportButton.Location = new System.Drawing.Point(803, 3);
            this.exportButton.Name = "exportButton";
            this.exportButton.Size = new System.Drawing.Size(94, 23);
            this.exportButton.TabIndex = 1;
            this.exportButton.Text = "Export";
            this.exportButton.UseVisualStyleBackColor = true;
            this.exportButton.Click += new System.EventHandler(this.exportButton_Click);
            // 
            // addBorderButton
            // 
            this.addBorderButton.Location = new System.Drawing.Point(903, 3);
            this.addBorderButton.Name = "addBorderButton";
            this.addBorderButton.Size = new System.Drawing.Size(94, 23);
            this.addBorderButton.TabIndex = 1;
            this.addBorderButton.Text = "+Rahmen";
            this.addBorderButton.UseVisualStyleBackColor = true;
            this.addBorderButton.Click += new System.EventHandler(this.addBorderButton_Click);
            // 
            // addToolTipsButton
            // 
            this.addToolTipsButton.Location = new System.Drawing.Point(3, 32);
            this.addToolTipsButton.Name = "addToolTipsButton";
            this.addToolTipsButton.Size = new System.Drawing.Size(94, 23);
            this.addToolTipsButton.TabIndex = 1;
            this.addToolTipsButton.Text = "+Tooltips";
            this.addToolTipsButton.UseVisualStyleBackColor = true;
            this.addToolTipsButton.Click += new System.EventHandler(this.addToolTipsButton_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.headlineFlowLayoutPanel);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.contentPanel);
            this.splitContainer1.Size = new System.Drawing.Size(1047, 736);
            this.splitContainer1.SplitterDistance = 78;
            this.splitContainer1.TabIndex = 3;
            // 
            // resetControlsButton
            // 
            this.resetControlsButton.Location = new System.Drawing.Point(103, 32);
            this.resetControlsButton.Name = "resetControlsButton";
            this.resetControlsButton.Size = new System.Drawing.Size(94, 23);
            this.resetControlsButton.TabIndex = 1;
            this.resetControlsButton.Text = "Reset Controls";
            this.resetControlsButton.UseVisualStyleBackColor = true;
            this.resetControlsButton.Click += new System.EventHandler(this.resetControlsButton_Click);
            // 
            // ControlTreeForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1047, 736);
            this.Controls.Add(this.splitContainer1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(600, 600);
            this.Name = "ControlTreeForm";
            this.Text = "Control Details";
            this.Load += new System.EventHandler(this.ControlTreeForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ControlTreeForm_KeyDown);
            this.headlineFlowLayoutPanel.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel contentPanel;
        private System.Windows.Forms.Button resetButton;
        private System.Windows.Forms.Button colorizeButton;
        private System.Windows.Forms.Button focusTreeNodeButton;
        private System.Windows.Forms.FlowLayoutPanel headlineFlowLayoutPanel;
        private System.Windows.Forms.Button expandColapseButton;
        private System.Windows.Forms.Button exportButton;
        private System.Windows.Forms.Button searchButton;
        private System.Windows.Forms.Button focusControlButton;
        private System.Windows.Forms.Button blinkButton;
        private System.Windows.Forms.Button newTreeButton;
        private System.Windows.Forms.Button addBorderButton;
        private System.Windows.Forms.Button addToolTipsButton;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Button resetControlsButton;

        #region IForm

        string IForm.Name
        {
            get { return base.Name; }
        }

        string IForm.AccessibleName
        {
            get { return base.AccessibleName; }
        }

        bool IForm.Disposing
        {
            get { return base.Disposing; }
        }

        bool IForm.IsDisposed
        {
            get { return base.IsDisposed; }
        }

        void IForm.Show()
        {
            base.Show();
        }

        void IForm.Close()
        {
            base.Close();
        }

        DialogResult IForm.ShowDialog()
        {
            return base.ShowDialog();
        }

        Control.ControlCollection IForm.Controls
        {
            get { return base.Controls; }
        }

        void IForm.Hide()
        {
            base.Hide();
        }
        #endregion
    }
}
