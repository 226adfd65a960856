namespace valreza.LineItemQs
{
    partial class LineItemQsControl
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
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.btnSortOutGood = new DevExpress.XtraEditors.SimpleButton();
            this.qsCountControlComplete = new QsCountControl();
            this.btnRunQs = new DevExpress.XtraEditors.SimpleButton();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.lineItemQsDetailControl1 = new valreza.QualityAssurance.LineItems.LineItemQsDetailControl();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.lineItemQsConfiguration1 = new valreza.QualityAssurance.LineItems.Configuration.LineItemQsConfiguration();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(1156, 604);
            this.tabControl1.TabIndex = 0;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.btnSortOutGood);
            this.tabPage1.Controls.Add(this.qsCountControlComplete);
            this.tabPage1.Controls.Add(this.btnRunQs);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(1148, 578);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Hauptseite";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // btnSortOutGood
            // 
            this.btnSortOutGood.Location = new System.Drawing.Point(17, 313);
            this.btnSortOutGood.Name = "btnSortOutGood";
            this.btnSortOutGood.Size = new System.Drawing.Size(216, 23);
            this.btnSortOutGood.TabIndex = 4;
            this.btnSortOutGood.Text = "Gute Bellege umsortieren";
            this.btnSortOutGood.Click += new System.EventHandler(this.btnSortOutGood_Click);
            // 
            // qsCountControlComplete
            // 
            this.qsCountControlComplete.Location = new System.Drawing.Point(17, 65);
            this.qsCountControlComplete.Name = "qsCountControlComplete";
            this.qsCountControlComplete.Size = new System.Drawing.Size(216, 242);
            this.qsCountControlComplete.TabIndex = 3;
            // 
            // btnRunQs
            // 
            this.btnRunQs.Location = new System.Drawing.Point(17, 25);
            this.btnRunQs.Name = "btnRunQs";
            this.btnRunQs.Size = new System.Drawing.Size(157, 23);
            this.btnRunQs.TabIndex = 2;
            this.btnRunQs.Text = "Qs über Ordner starten";
            this.btnRunQs.Click += new System.EventHandler(this.btnRunQs_Click);
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.lineItemQsDetailControl1);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(1148, 578);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Details";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // lineItemQsDetailControl1
            // 
            this.lineItemQsDetailControl1.CurrentManager = null;
            this.lineItemQsDetailControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lineItemQsDetailControl1.Location = new System.Drawing.Point(3, 3);
            this.lineItemQsDetailControl1.Name = "lineItemQsDetailControl1";
            this.lineItemQsDetailControl1.Size = new System.Drawing.Size(186, 68);
            this.lineItemQsDetailControl1.TabIndex = 0;
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.lineItemQsConfiguration1);
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage3.Size = new System.Drawing.Size(1148, 578);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "Einstellungen";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // lineItemQsConfiguration1
            // 
            this.lineItemQsConfiguration1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lineItemQsConfiguration1.LineItemConfig = null;
            this.lineItemQsConfiguration1.Location = new System.Drawing.Point(3, 3);
            this.lineItemQsConfiguration1.Manager = null;
            this.lineItemQsConfiguration1.Name = "lineItemQsConfiguration1";
            this.lineItemQsConfiguration1.Size = new System.Drawing.Size(1142, 572);
            this.lineItemQsConfiguration1.TabIndex = 0;
            // 
            // LineItemQsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControl1);
            this.Name = "LineItemQsControl";
            this.Size = new System.Drawing.Size(1156, 604);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.tabPage3.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private DevExpress.XtraEditors.SimpleButton btnRunQs;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.TabPage tabPage3;
        private QsCountControl qsCountControlComplete;
        private DevExpress.XtraEditors.SimpleButton btnSortOutGood;
        private valreza.QualityAssurance.LineItems.Configuration.LineItemQsConfiguration lineItemQsConfiguration1;
        private valreza.QualityAssurance.LineItems.LineItemQsDetailControl lineItemQsDetailControl1;
    }
}
