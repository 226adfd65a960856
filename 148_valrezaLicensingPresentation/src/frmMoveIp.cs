/*
 * Hosts a single LicensingIpMovingControl docked to fill a fixed-size dialog without a maximize
 * box. All behavior comes from that control; the form only builds the layout and releases its
 * designer components.
 */
using System.Windows.Forms;
using valreza.AF.Presentation.Forms;

namespace valreza.Licensing.Presentation
{
    public class frmMoveIp : FormBase
    {
        private LicensingIpMovingControl licensingIpMovingControl1;

        private System.ComponentModel.IContainer components = null;

        public frmMoveIp()
        {
            InitializeComponent();
        }

        #region Dispose

        protected override void Dispose( bool disposing )
        {
            if( disposing
                && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #endregion

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMoveIp));
            this.licensingIpMovingControl1 = new valreza.Licensing.Presentation.LicensingIpMovingControl();
            this.SuspendLayout();
            // 
            // licensingIpMovingControl1
            // 
            this.licensingIpMovingControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.licensingIpMovingControl1.Location = new System.Drawing.Point(0, 0);
            this.licensingIpMovingControl1.Name = "licensingIpMovingControl1";
            this.licensingIpMovingControl1.Size = new System.Drawing.Size(287, 128);
            this.licensingIpMovingControl1.TabIndex = 0;
            // 
            // frmMoveIp
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(287, 128);
            this.Controls.Add(this.licensingIpMovingControl1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "frmMoveIp";
            this.Text = "IP umziehen";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
