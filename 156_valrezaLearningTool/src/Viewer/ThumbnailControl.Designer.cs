namespace valreza.LearningTool.Viewer
{
    partial class ThumbnailControl
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.imagePanel = new System.Windows.Forms.Panel();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.dateiSpeichernUnterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.alleDateienSpeichernUnterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dateiLöschenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dMSSystemAufUnbekanntÄndernToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.infoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteTrainedRulesFromFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageTextLabel = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.dateiSchließenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // imagePanel
            // 
            this.imagePanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.imagePanel.BackColor = System.Drawing.SystemColors.Control;
            this.imagePanel.BackgroundImage = global::valreza.LearningTool.Properties.Resources.thumbnail_white;
            this.imagePanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.imagePanel.ContextMenuStrip = this.contextMenuStrip1;
            this.imagePanel.Location = new System.Drawing.Point(14, 6);
            this.imagePanel.Name = "imagePanel";
            this.imagePanel.Size = new System.Drawing.Size(95, 120);
            this.imagePanel.TabIndex = 0;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.dateiSpeichernUnterToolStripMenuItem,
            this.alleDateienSpeichernUnterToolStripMenuItem,
            this.dateiSchließenToolStripMenuItem,
            this.dateiLöschenToolStripMenuItem,
            this.dMSSystemAufUnbekanntÄndernToolStripMenuItem,
            this.infoToolStripMenuItem,
            this.deleteTrainedRulesFromFileToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(340, 180);
            // 
            // dateiSpeichernUnterToolStripMenuItem
            // 
            this.dateiSpeichernUnterToolStripMenuItem.Image = global::valreza.LearningTool.Properties.Resources.saveHS;
            this.dateiSpeichernUnterToolStripMenuItem.Name = "dateiSpeichernUnterToolStripMenuItem";
            this.dateiSpeichernUnterToolStripMenuItem.Size = new System.Drawing.Size(339, 22);
            this.dateiSpeichernUnterToolStripMenuItem.Text = "Datei speichern unter...";
            this.dateiSpeichernUnterToolStripMenuItem.Click += new System.EventHandler(this.dateiSpeichernUnterToolStripMenuItem_Click);
            // 
            // alleDateienSpeichernUnterToolStripMenuItem
            // 
            this.alleDateienSpeichernUnterToolStripMenuItem.Image = global::valreza.LearningTool.Properties.Resources.SaveAllHS;
            this.alleDateienSpeichernUnterToolStripMenuItem.Name = "alleDateienSpeichernUnterToolStripMenuItem";
            this.alleDateienSpeichernUnterToolStripMenuItem.Size = new System.Drawing.Size(339, 22);
            this.alleDateienSpeichernUnterToolStripMenuItem.Text = "Alle Dateien speichern unter...";
            this.alleDateienSpeichernUnterToolStripMenuItem.Click += new System.EventHandler(this.alleDateienSpeichernUnterToolStripMenuItem_Click);
            // 
            // dateiLöschenToolStripMenuItem
            // 
            this.dateiLöschenToolStripMenuItem.Name = "dateiLöschenToolStripMenuItem";
            this.dateiLöschenToolStripMenuItem.Size = new System.Drawing.Size(339, 22);
            this.dateiLöschenToolStripMenuItem.Text = "Datei entfernen";
            this.dateiLöschenToolStripMenuItem.Click += new System.EventHandler(this.dateiLöschenToolStripMenuItem_Click);
            // 
            // dMSSystemAufUnbekanntÄndernToolStripMenuItem
            // 
            this.dMSSystemAufUnbekanntÄndernToolStripMenuItem.Name = "dMSSystemAufUnbekanntÄndernToolStripMenuItem";
            this.dMSSystemAufUnbekanntÄndernToolStripMenuItem.Size = new System.Drawing.Size(339, 22);
            this.dMSSystemAufUnbekanntÄndernToolStripMenuItem.Text = "DMS System auf unbekannt ändern";
            this.dMSSystemAufUnbekanntÄndernToolStripMenuItem.Click += new System.EventHandler(this.dMSSystemAufUnbekanntÄndernToolStripMenuItem_Click);
            // 
            // infoToolStripMenuItem
            // 
            this.infoToolStripMenuItem.Name = "infoToolStripMenuItem";
            this.infoToolStripMenuItem.Size = new System.Drawing.Size(339, 22);
            this.infoToolStripMenuItem.Text = "Info";
            this.infoToolStripMenuItem.Visible = false;
            this.infoToolStripMenuItem.Click += new System.EventHandler(this.infoToolStripMenuItem_Click);
            // 
            // deleteTrainedRulesFromFileToolStripMenuItem
            // 
            this.deleteTrainedRulesFromFileToolStripMenuItem.Name = "deleteTrainedRulesFromFileToolStripMenuItem";
            this.deleteTrainedRulesFromFileToolStripMenuItem.Size = new System.Drawing.Size(339, 22);
            this.deleteTrainedRulesFromFileToolStripMenuItem.Text = "Alle trainierten Regeln dieses Dokumentes löschen";
            this.deleteTrainedRulesFromFileToolStripMenuItem.Click += new System.EventHandler(this.deleteTrainedRulesFromFileToolStripMenuItem_Click);
            // 
            // imageTextLabel
            // 
            this.imageTextLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.imageTextLabel.BackColor = System.Drawing.SystemColors.Control;
            this.imageTextLabel.ContextMenuStrip = this.contextMenuStrip1;
            this.imageTextLabel.Location = new System.Drawing.Point(0, 131);
            this.imageTextLabel.Name = "imageTextLabel";
            this.imageTextLabel.Size = new System.Drawing.Size(122, 12);
            this.imageTextLabel.TabIndex = 1;
            this.imageTextLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // progressBar
            // 
            this.progressBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.progressBar.Location = new System.Drawing.Point(0, 145);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(122, 11);
            this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.progressBar.TabIndex = 0;
            this.progressBar.Visible = false;
            // 
            // dateiSchließenToolStripMenuItem
            // 
            this.dateiSchließenToolStripMenuItem.Name = "dateiSchließenToolStripMenuItem";
            this.dateiSchließenToolStripMenuItem.Size = new System.Drawing.Size(339, 22);
            this.dateiSchließenToolStripMenuItem.Text = "Datei schließen";
            this.dateiSchließenToolStripMenuItem.Click += new System.EventHandler(this.dateiSchließenToolStripMenuItem_Click);
            // 
            // ThumbnailControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ContextMenuStrip = this.contextMenuStrip1;
            this.Controls.Add(this.imageTextLabel);
            this.Controls.Add(this.imagePanel);
            this.Controls.Add(this.progressBar);
            this.Name = "ThumbnailControl";
            this.Size = new System.Drawing.Size(122, 156);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Panel imagePanel;
        private System.Windows.Forms.Label imageTextLabel;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem dateiSpeichernUnterToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem alleDateienSpeichernUnterToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem dateiLöschenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem dMSSystemAufUnbekanntÄndernToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem infoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteTrainedRulesFromFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem dateiSchließenToolStripMenuItem;
    }
}
