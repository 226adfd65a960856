namespace valreza.Learning.WinForms.CaptureIntelligence.Rules
{
    partial class RuleEngineCategoryResultHeader
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.headPanel = new System.Windows.Forms.Panel();
            this.descriptionHeadPanel = new System.Windows.Forms.Panel();
            this.lblDescription = new System.Windows.Forms.Label();
            this.iconHeadPanel = new System.Windows.Forms.Panel();
            this.lblTest = new System.Windows.Forms.Label();
            this.checkedHeadPanel = new System.Windows.Forms.Panel();
            this.lblChecked = new System.Windows.Forms.Label();
            this.lblCategory = new System.Windows.Forms.Label();
            this.btnCheck = new System.Windows.Forms.Button();
            this.headPanel.SuspendLayout();
            this.descriptionHeadPanel.SuspendLayout();
            this.iconHeadPanel.SuspendLayout();
            this.checkedHeadPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // headPanel
            // 
            this.headPanel.BackColor = System.Drawing.SystemColors.Control;
            this.headPanel.Controls.Add(this.descriptionHeadPanel);
            this.headPanel.Controls.Add(this.iconHeadPanel);
            this.headPanel.Controls.Add(this.checkedHeadPanel);
            this.headPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.headPanel.Location = new System.Drawing.Point(0, 31);
            this.headPanel.Name = "headPanel";
            this.headPanel.Size = new System.Drawing.Size(360, 29);
            this.headPanel.TabIndex = 1;
            // 
            // descriptionHeadPanel
            // 
            this.descriptionHeadPanel.Controls.Add(this.lblDescription);
            this.descriptionHeadPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.descriptionHeadPanel.Location = new System.Drawing.Point(69, 0);
            this.descriptionHeadPanel.Name = "descriptionHeadPanel";
            this.descriptionHeadPanel.Size = new System.Drawing.Size(234, 29);
            this.descriptionHeadPanel.TabIndex = 4;
            // 
            // lblDescription
            // 
            this.lblDescription.AutoSize = true;
            this.lblDescription.Location = new System.Drawing.Point(18, 8);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(72, 13);
            this.lblDescription.TabIndex = 0;
            this.lblDescription.Text = "Beschreibung";
            // 
            // iconHeadPanel
            // 
            this.iconHeadPanel.Controls.Add(this.lblTest);
            this.iconHeadPanel.Dock = System.Windows.Forms.DockStyle.Right;
            this.iconHeadPanel.Location = new System.Drawing.Point(303, 0);
            this.iconHeadPanel.Name = "iconHeadPanel";
            this.iconHeadPanel.Size = new System.Drawing.Size(57, 29);
            this.iconHeadPanel.TabIndex = 5;
            // 
            // lblTest
            // 
            this.lblTest.AutoSize = true;
            this.lblTest.Location = new System.Drawing.Point(3, 8);
            this.lblTest.Name = "lblTest";
            this.lblTest.Size = new System.Drawing.Size(0, 13);
            this.lblTest.TabIndex = 1;
            // 
            // checkedHeadPanel
            // 
            this.checkedHeadPanel.Controls.Add(this.lblChecked);
            this.checkedHeadPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.checkedHeadPanel.Location = new System.Drawing.Point(0, 0);
            this.checkedHeadPanel.Name = "checkedHeadPanel";
            this.checkedHeadPanel.Size = new System.Drawing.Size(69, 29);
            this.checkedHeadPanel.TabIndex = 3;
            // 
            // lblChecked
            // 
            this.lblChecked.AutoSize = true;
            this.lblChecked.Location = new System.Drawing.Point(16, 8);
            this.lblChecked.Name = "lblChecked";
            this.lblChecked.Size = new System.Drawing.Size(42, 13);
            this.lblChecked.TabIndex = 1;
            this.lblChecked.Text = "Geprüft";
            // 
            // lblCategory
            // 
            this.lblCategory.AutoSize = true;
            this.lblCategory.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCategory.Location = new System.Drawing.Point(3, 9);
            this.lblCategory.Name = "lblCategory";
            this.lblCategory.Size = new System.Drawing.Size(59, 13);
            this.lblCategory.TabIndex = 2;
            this.lblCategory.Text = "lblCategory";
            // 
            // btnCheck
            // 
            this.btnCheck.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCheck.Location = new System.Drawing.Point(282, 3);
            this.btnCheck.Name = "btnCheck";
            this.btnCheck.Size = new System.Drawing.Size(75, 23);
            this.btnCheck.TabIndex = 3;
            this.btnCheck.Text = "Prüfen";
            this.btnCheck.UseVisualStyleBackColor = true;
            // 
            // RuleEngineCategoryResultHeader
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.btnCheck);
            this.Controls.Add(this.lblCategory);
            this.Controls.Add(this.headPanel);
            this.Name = "RuleEngineCategoryResultHeader";
            this.Size = new System.Drawing.Size(360, 60);
            this.headPanel.ResumeLayout(false);
            this.descriptionHeadPanel.ResumeLayout(false);
            this.descriptionHeadPanel.PerformLayout();
            this.iconHeadPanel.ResumeLayout(false);
            this.iconHeadPanel.PerformLayout();
            this.checkedHeadPanel.ResumeLayout(false);
            this.checkedHeadPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Panel headPanel;
        private System.Windows.Forms.Panel descriptionHeadPanel;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.Panel iconHeadPanel;
        private System.Windows.Forms.Panel checkedHeadPanel;
        private System.Windows.Forms.Label lblChecked;
        private System.Windows.Forms.Label lblCategory;
        public System.Windows.Forms.Button btnCheck;
        private System.Windows.Forms.Label lblTest;
    }
}
