namespace valreza.ImageViewer
{
    partial class ViewerForm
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
            this.valrezaViewer1 = new ValrezaViewer();
            this.btLoad = new global::valreza.CaptureThis.Common.Presentation.CaptureThisIconButton();
            this.SuspendLayout();
            // 
            // valrezaViewer1
            // 
            this.valrezaViewer1.DisableDrawing = false;
            this.valrezaViewer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.valrezaViewer1.Location = new System.Drawing.Point(0, 0);
            this.valrezaViewer1.Margin = new System.Windows.Forms.Padding(2);
            this.valrezaViewer1.Name = "valrezaViewer1";
            this.valrezaViewer1.ProcessIfNotFoused = true;
            this.valrezaViewer1.RotateAllPages = false;
            this.valrezaViewer1.Size = new System.Drawing.Size(1060, 527);
            this.valrezaViewer1.TabIndex = 0;
            this.valrezaViewer1.DragDrop += new System.Windows.Forms.DragEventHandler(this.valrezaViewer1_DragDrop);
            this.valrezaViewer1.DragEnter += new System.Windows.Forms.DragEventHandler(this.valrezaViewer1_DragEnter);
            // 
            // btLoad
            // 
            this.btLoad.AllowDrop = true;
            this.btLoad.BackColor = System.Drawing.Color.FromArgb(230, 230, 230);
            this.btLoad.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btLoad.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btLoad.ForeColor = System.Drawing.Color.Black;
            this.btLoad.Image = null;
            this.btLoad.Location = new System.Drawing.Point(211, 2);
            this.btLoad.Margin = new System.Windows.Forms.Padding(2);
            this.btLoad.MaximumSize = new System.Drawing.Size(32, 25);
            this.btLoad.MinimumSize = new System.Drawing.Size(20, 20);
            this.btLoad.Name = "btLoad";
            this.btLoad.Size = new System.Drawing.Size(22, 24);
            this.btLoad.TabIndex = 1;
            this.btLoad.UseVisualStyleBackColor = false;
            this.btLoad.Click += new System.EventHandler(this.btLoad_Click);
            // 
            // ViewerForm
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1060, 527);
            this.Controls.Add(this.btLoad);
            this.Controls.Add(this.valrezaViewer1);
            this.Name = "ViewerForm";
            this.Text = "VALREZA Viewer";
            this.ResumeLayout(false);

        }

        #endregion

        private ValrezaViewer valrezaViewer1;
        private global::valreza.CaptureThis.Common.Presentation.CaptureThisIconButton btLoad;
    }
}
