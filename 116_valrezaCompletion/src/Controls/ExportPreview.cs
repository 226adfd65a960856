/*
 * DevExpress form showing one DataGridView that is docked to fill its whole client area.
 */
#region

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Workflow;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Workflow.Core;

#endregion

namespace valreza.Completion.Controls {
 public class ExportPreview : XtraForm
    {
        private System.Windows.Forms.DataGridView dataGridView1;
        /// <summary>
        /// Stays null here because InitializeComponent creates no container, so Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public ExportPreview()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Grid and form both start at 738 by 150 pixels; Dock.Fill keeps the grid matching the
        /// form when resized.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.Location = new System.Drawing.Point(0, 0);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.Size = new System.Drawing.Size(738, 150);
            this.dataGridView1.TabIndex = 0;
            // 
            // ExportPreview
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(738, 150);
            this.Controls.Add(this.dataGridView1);
            this.Name = "ExportPreview";
            this.Text = "ExportPreview";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
