namespace valreza.LineItemQs
{
    partial class QsCountControl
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
            if (disposing && (components != null))
            {
                components.Dispose();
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
            this.lblRowsRecognition = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.lblRowsCompletion = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this.lblRowsWrong = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.lblRowsCorrect = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.lblWrong = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.lblCorrect = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.lblFiles = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblRowsRecognition
            // 
            this.lblRowsRecognition.AutoSize = true;
            this.lblRowsRecognition.Location = new System.Drawing.Point(174, 220);
            this.lblRowsRecognition.Name = "lblRowsRecognition";
            this.lblRowsRecognition.Size = new System.Drawing.Size(13, 13);
            this.lblRowsRecognition.TabIndex = 30;
            this.lblRowsRecognition.Text = "0";
            this.lblRowsRecognition.Visible = false;
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(17, 220);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(126, 13);
            this.label18.TabIndex = 29;
            this.label18.Text = "Anzahl Zeilen Erkennung";
            this.label18.Visible = false;
            // 
            // lblRowsCompletion
            // 
            this.lblRowsCompletion.AutoSize = true;
            this.lblRowsCompletion.Location = new System.Drawing.Point(174, 108);
            this.lblRowsCompletion.Name = "lblRowsCompletion";
            this.lblRowsCompletion.Size = new System.Drawing.Size(13, 13);
            this.lblRowsCompletion.TabIndex = 28;
            this.lblRowsCompletion.Text = "0";
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(17, 108);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(126, 13);
            this.label20.TabIndex = 27;
            this.label20.Text = "Anzahl Zeilen Completion";
            // 
            // lblRowsWrong
            // 
            this.lblRowsWrong.AutoSize = true;
            this.lblRowsWrong.Location = new System.Drawing.Point(174, 168);
            this.lblRowsWrong.Name = "lblRowsWrong";
            this.lblRowsWrong.Size = new System.Drawing.Size(13, 13);
            this.lblRowsWrong.TabIndex = 26;
            this.lblRowsWrong.Text = "0";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(17, 168);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(105, 13);
            this.label16.TabIndex = 25;
            this.label16.Text = "Anzahl Zeilen Falsch";
            // 
            // lblRowsCorrect
            // 
            this.lblRowsCorrect.AutoSize = true;
            this.lblRowsCorrect.Location = new System.Drawing.Point(174, 138);
            this.lblRowsCorrect.Name = "lblRowsCorrect";
            this.lblRowsCorrect.Size = new System.Drawing.Size(13, 13);
            this.lblRowsCorrect.TabIndex = 24;
            this.lblRowsCorrect.Text = "0";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(17, 138);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(108, 13);
            this.label14.TabIndex = 23;
            this.label14.Text = "Anzahl Zeilen Korrekt";
            // 
            // lblWrong
            // 
            this.lblWrong.AutoSize = true;
            this.lblWrong.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblWrong.Location = new System.Drawing.Point(174, 78);
            this.lblWrong.Name = "lblWrong";
            this.lblWrong.Size = new System.Drawing.Size(13, 13);
            this.lblWrong.TabIndex = 22;
            this.lblWrong.Text = "0";
            this.lblWrong.Click += new System.EventHandler(this.lblWrong_Click);
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(17, 78);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(73, 13);
            this.label12.TabIndex = 21;
            this.label12.Text = "Anzahl Falsch";
            // 
            // lblCorrect
            // 
            this.lblCorrect.AutoSize = true;
            this.lblCorrect.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblCorrect.Location = new System.Drawing.Point(174, 48);
            this.lblCorrect.Name = "lblCorrect";
            this.lblCorrect.Size = new System.Drawing.Size(13, 13);
            this.lblCorrect.TabIndex = 20;
            this.lblCorrect.Text = "0";
            this.lblCorrect.Click += new System.EventHandler(this.lblCorrect_Click);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(17, 48);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(76, 13);
            this.label10.TabIndex = 19;
            this.label10.Text = "Anzahl Korrekt";
            // 
            // lblFiles
            // 
            this.lblFiles.AutoSize = true;
            this.lblFiles.Location = new System.Drawing.Point(174, 18);
            this.lblFiles.Name = "lblFiles";
            this.lblFiles.Size = new System.Drawing.Size(13, 13);
            this.lblFiles.TabIndex = 18;
            this.lblFiles.Text = "0";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(17, 18);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(79, 13);
            this.label7.TabIndex = 17;
            this.label7.Text = "Anzahl Dateien";
            // 
            // QsCountControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblRowsRecognition);
            this.Controls.Add(this.label18);
            this.Controls.Add(this.lblRowsCompletion);
            this.Controls.Add(this.label20);
            this.Controls.Add(this.lblRowsWrong);
            this.Controls.Add(this.label16);
            this.Controls.Add(this.lblRowsCorrect);
            this.Controls.Add(this.label14);
            this.Controls.Add(this.lblWrong);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.lblCorrect);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.lblFiles);
            this.Controls.Add(this.label7);
            this.Name = "QsCountControl";
            this.Size = new System.Drawing.Size(216, 242);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblRowsRecognition;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label lblRowsCompletion;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label lblRowsWrong;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label lblRowsCorrect;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label lblWrong;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label lblCorrect;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label lblFiles;
        private System.Windows.Forms.Label label7;
    }
}
