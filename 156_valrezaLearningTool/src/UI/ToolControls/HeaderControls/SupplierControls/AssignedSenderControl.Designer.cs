#region

using System.ComponentModel;

#endregion

namespace valreza.LearningTool.UI.ToolControls.HeaderControls.SupplierControls
{
    partial class AssignedSenderControl
    {

        #region Windows Form Designer generated code

        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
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
            this.txtSenderNo = new System.Windows.Forms.TextBox();
            this.btnRemoveSender = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // txtSenderNo
            // 
            this.txtSenderNo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtSenderNo.Location = new System.Drawing.Point(0, 0);
            this.txtSenderNo.Name = "txtSenderNo";
            this.txtSenderNo.Size = new System.Drawing.Size(142, 20);
            this.txtSenderNo.TabIndex = 0;
            this.txtSenderNo.TabStop = false;
            this.txtSenderNo.TextChanged += new System.EventHandler(this.TxtSenderNoTextChanged);
            this.txtSenderNo.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TxtSenderNoKeyDown);
            // 
            // btnRemoveSender
            // 
            this.btnRemoveSender.BackColor = System.Drawing.Color.Transparent;
            this.btnRemoveSender.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnRemoveSender.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnRemoveSender.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnRemoveSender.Location = new System.Drawing.Point(142, 0);
            this.btnRemoveSender.Name = "btnRemoveSender";
            this.btnRemoveSender.Size = new System.Drawing.Size(23, 20);
            this.btnRemoveSender.TabIndex = 16;
            this.btnRemoveSender.Click += new System.EventHandler(this.btnRemoveSender_Click);
            // 
            // AssignedSenderControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtSenderNo);
            this.Controls.Add(this.btnRemoveSender);
            this.Name = "AssignedSenderControl";
            this.Size = new System.Drawing.Size(242, 20);
            this.ResumeLayout(false);
            this.PerformLayout();

        }


        #endregion
        private System.Windows.Forms.TextBox txtSenderNo;
        private System.Windows.Forms.Label btnRemoveSender;
    }
}
