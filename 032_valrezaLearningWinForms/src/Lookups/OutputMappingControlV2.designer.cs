using System.ComponentModel;
using valreza.Learning.WinForms.Properties;

namespace valreza.Learning.WinForms.Lookups
{
    partial class OutputMappingControlV2
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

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
            this.lblOutputField = new System.Windows.Forms.Label();
            this.pnlTxtLblThen = new System.Windows.Forms.Panel();
            this.lblTextThen = new System.Windows.Forms.Label();
            this.outputFieldPanel = new System.Windows.Forms.Panel();
            this.pnlConflict = new System.Windows.Forms.Panel();
            this.lblConflict = new System.Windows.Forms.Label();
            this.pnlDelete = new System.Windows.Forms.Panel();
            this.pnlDelete.SuspendLayout();
            this.pnlTxtLblThen.SuspendLayout();
            this.outputFieldPanel.SuspendLayout();
            this.pnlConflict.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlTxtLblThen
            // 
            this.pnlTxtLblThen.AutoSize = true;
            this.pnlTxtLblThen.Controls.Add(this.lblTextThen);
            this.pnlTxtLblThen.Dock = System.Windows.Forms.DockStyle.None;
            this.pnlTxtLblThen.Location = new System.Drawing.Point(0, 0);
            this.pnlTxtLblThen.Margin = new System.Windows.Forms.Padding(0);
            this.pnlTxtLblThen.Name = "pnlTxtLblThen";
            this.pnlTxtLblThen.Size = new System.Drawing.Size(96, 32);
            this.pnlTxtLblThen.TabIndex = 0;
            this.pnlTxtLblThen.Click += new System.EventHandler(this.panelTop1_Click);
            // 
            // lblTextThen
            // 
            this.lblTextThen.Dock = System.Windows.Forms.DockStyle.None;
            this.lblTextThen.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTextThen.Location = new System.Drawing.Point(0, 0);
            this.lblTextThen.Name = "lblTextThen";
            this.lblTextThen.Size = new System.Drawing.Size(96, 32);
            this.lblTextThen.TabIndex = 8;
            this.lblTextThen.Text = "Dann";
            this.lblTextThen.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblOutputField
            // 
            this.lblOutputField.Location = new System.Drawing.Point(2, 6);
            this.lblOutputField.Name = "lblOutputField";
            this.lblOutputField.Size = new System.Drawing.Size(169, 24);
            this.lblOutputField.TabIndex = 2;
            this.lblOutputField.Text = " AUSGABE FELD:";
            // 
            // outputFieldPanel
            // 
            this.outputFieldPanel.Controls.Add(this.lblOutputField);
            this.outputFieldPanel.Dock = System.Windows.Forms.DockStyle.None;
            this.outputFieldPanel.Location = new System.Drawing.Point(100, 6);
            this.outputFieldPanel.Margin = new System.Windows.Forms.Padding(0);
            this.outputFieldPanel.Name = "outputFieldPanel";
            this.outputFieldPanel.Size = new System.Drawing.Size(181, 36);
            this.outputFieldPanel.TabIndex = 0;
            this.outputFieldPanel.Click += new System.EventHandler(this.panelTop1_Click);
            // 
            // pnlConflict
            // 
            this.pnlConflict.AutoSize = true;
            this.pnlConflict.Controls.Add(this.lblConflict);
            this.pnlConflict.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlConflict.Location = new System.Drawing.Point(443, 0);
            this.pnlConflict.Margin = new System.Windows.Forms.Padding(0);
            this.pnlConflict.Name = "pnlConflict";
            this.pnlConflict.Size = new System.Drawing.Size(9, 36);
            this.pnlConflict.TabIndex = 8;
            this.pnlConflict.Click += new System.EventHandler(this.panelTop1_Click);
            // 
            // lblConflict
            // 
            this.lblConflict.AutoSize = true;
            this.lblConflict.Location = new System.Drawing.Point(6, 8);
            this.lblConflict.Name = "lblConflict";
            this.lblConflict.Size = new System.Drawing.Size(0, 13);
            this.lblConflict.TabIndex = 0;
            // 
            // pnlDelete
            // 
            this.pnlDelete.BackgroundImage = global::valreza.Learning.WinForms.Properties.Resources.CaptureThis_ico_del_small;
            this.pnlDelete.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pnlDelete.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pnlDelete.Location = new System.Drawing.Point(678, 6);
            this.pnlDelete.Name = "pnlDelete";
            this.pnlDelete.Size = new System.Drawing.Size(20, 20);
            this.pnlDelete.TabIndex = 0;
            this.pnlDelete.MouseClick += new System.Windows.Forms.MouseEventHandler(this.panelDeleteOutputValue_MouseClick);
            // 
            // OutputMappingControlV2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Name = "OutputMappingControlV2";
            this.Size = new System.Drawing.Size(720, 36);
            this.Controls.Add(this.pnlTxtLblThen);
            this.Controls.Add(this.outputFieldPanel);
            this.Controls.Add(this.pnlDelete);
            this.Controls.Add(this.pnlConflict);
            this.outputFieldPanel.Location = new System.Drawing.Point(112, 0);
            this.pnlTxtLblThen.ResumeLayout(false);
            this.outputFieldPanel.ResumeLayout(false);
            this.pnlConflict.ResumeLayout(false);
            this.pnlConflict.PerformLayout();
            this.pnlDelete.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Label lblOutputField;
        private System.Windows.Forms.Panel pnlTxtLblThen;
        private System.Windows.Forms.Panel outputFieldPanel;
        private System.Windows.Forms.Panel pnlConflict;
        private System.Windows.Forms.Label lblConflict;
        private System.Windows.Forms.Label lblTextThen;
        private System.Windows.Forms.Panel pnlDelete;

    }
}
