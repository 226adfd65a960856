using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using DevExpress.XtraEditors.ViewInfo;

namespace valreza.LearningTool.UI.ToolControls.HeaderControls
{
    public partial class KeywordControl
    {
        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraEditors.ComboBoxEdit cbKeyword;
        private System.Windows.Forms.Label btnRemove;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.cbKeyword = new DevExpress.XtraEditors.ComboBoxEdit();
            this.btnRemove = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.cbKeyword.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // cbKeyword
            // 
            this.cbKeyword.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbKeyword.Location = new System.Drawing.Point(0, 0);
            this.cbKeyword.Name = "cbKeyword";
            this.cbKeyword.Properties.Appearance.Options.UseFont = true;
            this.cbKeyword.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbKeyword.Size = new System.Drawing.Size(219, 20);
            this.cbKeyword.TabIndex = 2;
            this.cbKeyword.TabStop = false;
            this.cbKeyword.SelectedIndexChanged += new System.EventHandler(this.cbKeyword_SelectedIndexChanged);
            this.cbKeyword.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cbKeyword_KeyDown);
            // 
            // btnRemove
            // 
            this.btnRemove.BackColor = System.Drawing.Color.Transparent;
            this.btnRemove.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnRemove.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnRemove.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnRemove.Location = new System.Drawing.Point(219, 0);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(23, 20);
            this.btnRemove.TabIndex = 3;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // KeywordControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.cbKeyword);
            this.Controls.Add(this.btnRemove);
            this.Name = "KeywordControl";
            this.Size = new System.Drawing.Size(242, 20);
            ((System.ComponentModel.ISupportInitialize)(this.cbKeyword.Properties)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
