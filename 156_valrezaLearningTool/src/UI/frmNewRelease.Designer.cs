namespace valreza.LearningTool.UI
{
    partial class frmNewRelease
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.rtDescription = new System.Windows.Forms.RichTextBox();
            this.lblDesc3 = new System.Windows.Forms.Label();
            this.lblDesc1 = new System.Windows.Forms.Label();
            this.lblDesc2 = new System.Windows.Forms.Label();
            this.btnOk = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.lblLastReleaseDate = new System.Windows.Forms.Label();
            this.lblNewReleaseDate = new System.Windows.Forms.Label();
            this.rbNew = new System.Windows.Forms.RadioButton();
            this.rbDelete = new System.Windows.Forms.RadioButton();
            this.pContent = new System.Windows.Forms.Panel();
            this.lblWarning = new System.Windows.Forms.Label();
            this.pContent.SuspendLayout();
            this.SuspendLayout();
            // 
            // rtDescription
            // 
            this.rtDescription.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rtDescription.Location = new System.Drawing.Point(158, 89);
            this.rtDescription.Name = "rtDescription";
            this.rtDescription.Size = new System.Drawing.Size(340, 149);
            this.rtDescription.TabIndex = 0;
            this.rtDescription.Text = "";
            // 
            // lblDesc3
            // 
            this.lblDesc3.AutoSize = true;
            this.lblDesc3.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDesc3.Location = new System.Drawing.Point(7, 88);
            this.lblDesc3.Name = "lblDesc3";
            this.lblDesc3.Size = new System.Drawing.Size(87, 14);
            this.lblDesc3.TabIndex = 1;
            this.lblDesc3.Text = "Beschreibung:";
            // 
            // lblDesc1
            // 
            this.lblDesc1.AutoSize = true;
            this.lblDesc1.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDesc1.Location = new System.Drawing.Point(7, 10);
            this.lblDesc1.Name = "lblDesc1";
            this.lblDesc1.Size = new System.Drawing.Size(133, 14);
            this.lblDesc1.TabIndex = 2;
            this.lblDesc1.Text = "Datum letztes Release:";
            // 
            // lblDesc2
            // 
            this.lblDesc2.AutoSize = true;
            this.lblDesc2.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDesc2.Location = new System.Drawing.Point(7, 47);
            this.lblDesc2.Name = "lblDesc2";
            this.lblDesc2.Size = new System.Drawing.Size(130, 14);
            this.lblDesc2.TabIndex = 3;
            this.lblDesc2.Text = "Datum neues Release:";
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(342, 247);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 4;
            this.btnOk.Text = "Ok";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(423, 247);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Abbrechen";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // lblLastReleaseDate
            // 
            this.lblLastReleaseDate.AutoSize = true;
            this.lblLastReleaseDate.Location = new System.Drawing.Point(155, 10);
            this.lblLastReleaseDate.Name = "lblLastReleaseDate";
            this.lblLastReleaseDate.Size = new System.Drawing.Size(123, 13);
            this.lblLastReleaseDate.TabIndex = 6;
            this.lblLastReleaseDate.Text = "Kein Release vorhanden";
            // 
            // lblNewReleaseDate
            // 
            this.lblNewReleaseDate.AutoSize = true;
            this.lblNewReleaseDate.Location = new System.Drawing.Point(155, 47);
            this.lblNewReleaseDate.Name = "lblNewReleaseDate";
            this.lblNewReleaseDate.Size = new System.Drawing.Size(0, 13);
            this.lblNewReleaseDate.TabIndex = 7;
            // 
            // rbNew
            // 
            this.rbNew.AutoSize = true;
            this.rbNew.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rbNew.Location = new System.Drawing.Point(20, 45);
            this.rbNew.Name = "rbNew";
            this.rbNew.Size = new System.Drawing.Size(159, 18);
            this.rbNew.TabIndex = 8;
            this.rbNew.TabStop = true;
            this.rbNew.Text = "Neues Release bereitstellen";
            this.rbNew.UseVisualStyleBackColor = true;
            this.rbNew.CheckedChanged += new System.EventHandler(this.rbNew_CheckedChanged);
            // 
            // rbDelete
            // 
            this.rbDelete.AutoSize = true;
            this.rbDelete.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rbDelete.Location = new System.Drawing.Point(20, 22);
            this.rbDelete.Name = "rbDelete";
            this.rbDelete.Size = new System.Drawing.Size(140, 18);
            this.rbDelete.TabIndex = 9;
            this.rbDelete.TabStop = true;
            this.rbDelete.Text = "Änderungen verwerfen";
            this.rbDelete.UseVisualStyleBackColor = true;
            this.rbDelete.CheckedChanged += new System.EventHandler(this.rbDelete_CheckedChanged);
            // 
            // pContent
            // 
            this.pContent.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pContent.Controls.Add(this.lblWarning);
            this.pContent.Controls.Add(this.lblDesc1);
            this.pContent.Controls.Add(this.rtDescription);
            this.pContent.Controls.Add(this.btnCancel);
            this.pContent.Controls.Add(this.btnOk);
            this.pContent.Controls.Add(this.lblDesc3);
            this.pContent.Controls.Add(this.lblNewReleaseDate);
            this.pContent.Controls.Add(this.lblDesc2);
            this.pContent.Controls.Add(this.lblLastReleaseDate);
            this.pContent.Location = new System.Drawing.Point(20, 69);
            this.pContent.Name = "pContent";
            this.pContent.Size = new System.Drawing.Size(532, 277);
            this.pContent.TabIndex = 10;
            // 
            // lblWarning
            // 
            this.lblWarning.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblWarning.ForeColor = System.Drawing.Color.DarkRed;
            this.lblWarning.Location = new System.Drawing.Point(7, 126);
            this.lblWarning.Name = "lblWarning";
            this.lblWarning.Size = new System.Drawing.Size(491, 42);
            this.lblWarning.TabIndex = 8;
            this.lblWarning.Text = "Warnung:\r\nWenn Sie die Änderungen seit dem letzten Release verwerfen, werden alle seitdem\r\ntrainierten Daten gelöscht";
            // 
            // frmNewRelease
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(564, 365);
            this.Controls.Add(this.pContent);
            this.Controls.Add(this.rbDelete);
            this.Controls.Add(this.rbNew);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmNewRelease";
            this.Text = "Release bearbeiten";
            this.pContent.ResumeLayout(false);
            this.pContent.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.RichTextBox rtDescription;
        private System.Windows.Forms.Label lblDesc3;
        private System.Windows.Forms.Label lblDesc1;
        private System.Windows.Forms.Label lblDesc2;
        private DevExpress.XtraEditors.SimpleButton btnOk;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private System.Windows.Forms.Label lblLastReleaseDate;
        private System.Windows.Forms.Label lblNewReleaseDate;
        private System.Windows.Forms.RadioButton rbNew;
        private System.Windows.Forms.RadioButton rbDelete;
        private System.Windows.Forms.Panel pContent;
        private System.Windows.Forms.Label lblWarning;
    }
}
