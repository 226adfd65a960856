namespace valreza.LineItemQs
{
    partial class QsColumnCountControl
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
            this.lblCells = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this.lblCellsWrong = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.lblCellsCorrect = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.lblWrong = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.lblCompleteCorrect = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.lblFiles = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblCells
            // 
            this.lblCells.AutoSize = true;
            this.lblCells.Location = new System.Drawing.Point(174, 96);
            this.lblCells.Name = "lblCells";
            this.lblCells.Size = new System.Drawing.Size(13, 13);
            this.lblCells.TabIndex = 28;
            this.lblCells.Text = "0";
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(17, 96);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(71, 13);
            this.label20.TabIndex = 27;
            this.label20.Text = "Anzahl Zellen";
            // 
            // lblCellsWrong
            // 
            this.lblCellsWrong.AutoSize = true;
            this.lblCellsWrong.Location = new System.Drawing.Point(174, 148);
            this.lblCellsWrong.Name = "lblCellsWrong";
            this.lblCellsWrong.Size = new System.Drawing.Size(13, 13);
            this.lblCellsWrong.TabIndex = 26;
            this.lblCellsWrong.Text = "0";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(17, 148);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(102, 13);
            this.label16.TabIndex = 25;
            this.label16.Text = "Anzahl Zellen falsch";
            // 
            // lblCellsCorrect
            // 
            this.lblCellsCorrect.AutoSize = true;
            this.lblCellsCorrect.Location = new System.Drawing.Point(174, 122);
            this.lblCellsCorrect.Name = "lblCellsCorrect";
            this.lblCellsCorrect.Size = new System.Drawing.Size(13, 13);
            this.lblCellsCorrect.TabIndex = 24;
            this.lblCellsCorrect.Text = "0";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(17, 122);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(107, 13);
            this.label14.TabIndex = 23;
            this.label14.Text = "Anzahl Zellen korrekt";
            // 
            // lblWrong
            // 
            this.lblWrong.AutoSize = true;
            this.lblWrong.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblWrong.Location = new System.Drawing.Point(174, 70);
            this.lblWrong.Name = "lblWrong";
            this.lblWrong.Size = new System.Drawing.Size(13, 13);
            this.lblWrong.TabIndex = 22;
            this.lblWrong.Text = "0";
            this.lblWrong.Click += new System.EventHandler(this.lblWrong_Click);
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(17, 70);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(70, 13);
            this.label12.TabIndex = 21;
            this.label12.Text = "Anzahl falsch";
            // 
            // lblCompleteCorrect
            // 
            this.lblCompleteCorrect.AutoSize = true;
            this.lblCompleteCorrect.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblCompleteCorrect.Location = new System.Drawing.Point(174, 44);
            this.lblCompleteCorrect.Name = "lblCompleteCorrect";
            this.lblCompleteCorrect.Size = new System.Drawing.Size(13, 13);
            this.lblCompleteCorrect.TabIndex = 20;
            this.lblCompleteCorrect.Text = "0";
            this.lblCompleteCorrect.Click += new System.EventHandler(this.lblCorrect_Click);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(17, 44);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(118, 13);
            this.label10.TabIndex = 19;
            this.label10.Text = "Anzahl komplett korrekt";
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
            // QsColumnCountControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblCells);
            this.Controls.Add(this.label20);
            this.Controls.Add(this.lblCellsWrong);
            this.Controls.Add(this.label16);
            this.Controls.Add(this.lblCellsCorrect);
            this.Controls.Add(this.label14);
            this.Controls.Add(this.lblWrong);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.lblCompleteCorrect);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.lblFiles);
            this.Controls.Add(this.label7);
            this.Name = "QsColumnCountControl";
            this.Size = new System.Drawing.Size(216, 242);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblCells;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label lblCellsWrong;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label lblCellsCorrect;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label lblWrong;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label lblCompleteCorrect;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label lblFiles;
        private System.Windows.Forms.Label label7;
    }
}
