namespace valreza.QualityAssurance
{
    partial class LineItemQuickQsViewer
    {
        private System.ComponentModel.IContainer components = null;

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
            this.lblIncorrectPercent = new System.Windows.Forms.Label();
            this.lblInvalidPercent = new System.Windows.Forms.Label();
            this.lblValidPercent = new System.Windows.Forms.Label();
            this.lblDocumentCount = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.lblIncorrectCount = new System.Windows.Forms.Label();
            this.lblInvalidCount = new System.Windows.Forms.Label();
            this.lblValidCount = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblIncorrectPercent
            // 
            this.lblIncorrectPercent.AutoSize = true;
            this.lblIncorrectPercent.ForeColor = System.Drawing.Color.Crimson;
            this.lblIncorrectPercent.Location = new System.Drawing.Point(259, 181);
            this.lblIncorrectPercent.Name = "lblIncorrectPercent";
            this.lblIncorrectPercent.Size = new System.Drawing.Size(24, 13);
            this.lblIncorrectPercent.TabIndex = 22;
            this.lblIncorrectPercent.Text = "0 %";
            // 
            // lblInvalidPercent
            // 
            this.lblInvalidPercent.AutoSize = true;
            this.lblInvalidPercent.ForeColor = System.Drawing.Color.DarkOrange;
            this.lblInvalidPercent.Location = new System.Drawing.Point(259, 136);
            this.lblInvalidPercent.Name = "lblInvalidPercent";
            this.lblInvalidPercent.Size = new System.Drawing.Size(24, 13);
            this.lblInvalidPercent.TabIndex = 21;
            this.lblInvalidPercent.Text = "0 %";
            // 
            // lblValidPercent
            // 
            this.lblValidPercent.AutoSize = true;
            this.lblValidPercent.ForeColor = System.Drawing.Color.ForestGreen;
            this.lblValidPercent.Location = new System.Drawing.Point(259, 89);
            this.lblValidPercent.Name = "lblValidPercent";
            this.lblValidPercent.Size = new System.Drawing.Size(24, 13);
            this.lblValidPercent.TabIndex = 20;
            this.lblValidPercent.Text = "0 %";
            // 
            // lblDocumentCount
            // 
            this.lblDocumentCount.AutoSize = true;
            this.lblDocumentCount.Location = new System.Drawing.Point(221, 46);
            this.lblDocumentCount.Name = "lblDocumentCount";
            this.lblDocumentCount.Size = new System.Drawing.Size(13, 13);
            this.lblDocumentCount.TabIndex = 19;
            this.lblDocumentCount.Text = "0";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(100, 46);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(102, 13);
            this.label4.TabIndex = 18;
            this.label4.Text = "Dokumente gesamt:";
            // 
            // lblIncorrectCount
            // 
            this.lblIncorrectCount.AutoSize = true;
            this.lblIncorrectCount.ForeColor = System.Drawing.Color.Crimson;
            this.lblIncorrectCount.Location = new System.Drawing.Point(221, 181);
            this.lblIncorrectCount.Name = "lblIncorrectCount";
            this.lblIncorrectCount.Size = new System.Drawing.Size(13, 13);
            this.lblIncorrectCount.TabIndex = 17;
            this.lblIncorrectCount.Text = "0";
            // 
            // lblInvalidCount
            // 
            this.lblInvalidCount.AutoSize = true;
            this.lblInvalidCount.ForeColor = System.Drawing.Color.DarkOrange;
            this.lblInvalidCount.Location = new System.Drawing.Point(221, 136);
            this.lblInvalidCount.Name = "lblInvalidCount";
            this.lblInvalidCount.Size = new System.Drawing.Size(13, 13);
            this.lblInvalidCount.TabIndex = 16;
            this.lblInvalidCount.Text = "0";
            // 
            // lblValidCount
            // 
            this.lblValidCount.AutoSize = true;
            this.lblValidCount.ForeColor = System.Drawing.Color.ForestGreen;
            this.lblValidCount.Location = new System.Drawing.Point(221, 89);
            this.lblValidCount.Name = "lblValidCount";
            this.lblValidCount.Size = new System.Drawing.Size(13, 13);
            this.lblValidCount.TabIndex = 15;
            this.lblValidCount.Text = "0";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.ForeColor = System.Drawing.Color.Crimson;
            this.label3.Location = new System.Drawing.Point(5, 181);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(197, 13);
            this.label3.TabIndex = 14;
            this.label3.Text = "Nicht (vollständig) erkannte Dokumente:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.Color.ForestGreen;
            this.label2.Location = new System.Drawing.Point(105, 89);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(97, 13);
            this.label2.TabIndex = 13;
            this.label2.Text = "Valide Dokumente:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.Color.DarkOrange;
            this.label1.Location = new System.Drawing.Point(78, 136);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(124, 13);
            this.label1.TabIndex = 12;
            this.label1.Text = "Nicht valide Dokumente:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.Location = new System.Drawing.Point(5, 10);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(160, 13);
            this.label5.TabIndex = 23;
            this.label5.Text = "Positionsdaten Ergebnisse:";
            // 
            // LineItemQuickQsViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label5);
            this.Controls.Add(this.lblIncorrectPercent);
            this.Controls.Add(this.lblInvalidPercent);
            this.Controls.Add(this.lblValidPercent);
            this.Controls.Add(this.lblDocumentCount);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.lblIncorrectCount);
            this.Controls.Add(this.lblInvalidCount);
            this.Controls.Add(this.lblValidCount);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Name = "LineItemQuickQsViewer";
            this.Size = new System.Drawing.Size(304, 222);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblIncorrectPercent;
        private System.Windows.Forms.Label lblInvalidPercent;
        private System.Windows.Forms.Label lblValidPercent;
        private System.Windows.Forms.Label lblDocumentCount;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label lblIncorrectCount;
        private System.Windows.Forms.Label lblInvalidCount;
        private System.Windows.Forms.Label lblValidCount;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label5;
    }
}
