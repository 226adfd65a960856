namespace valreza.Completion.LookupAutoTraining
{
  partial class frmCreateAutoLookupRule
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      this.btnAcceptRule = new DevExpress.XtraEditors.SimpleButton();
      this.btnDoNotUseRuleDoNotAskAnymore = new DevExpress.XtraEditors.SimpleButton();
      this.btnDoNotUseRule = new DevExpress.XtraEditors.SimpleButton();
      this.btnDoNotUseAnyRulesDoNotAskAnymore = new DevExpress.XtraEditors.SimpleButton();
      this.lblLookupTable = new System.Windows.Forms.Label();
      this.lblLookupTables = new System.Windows.Forms.Label();
      this.detailTextLabel = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // btnAcceptRule
      // 
      this.btnAcceptRule.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
      this.btnAcceptRule.Location = new System.Drawing.Point(12, 172);
      this.btnAcceptRule.Name = "btnAcceptRule";
      this.btnAcceptRule.Size = new System.Drawing.Size(520, 23);
      this.btnAcceptRule.TabIndex = 0;
      this.btnAcceptRule.Text = "Regel übernehmen";
      this.btnAcceptRule.Click += new System.EventHandler(this.btnAcceptRule_Click);
      // 
      // btnDoNotUseRuleDoNotAskAnymore
      // 
      this.btnDoNotUseRuleDoNotAskAnymore.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
      this.btnDoNotUseRuleDoNotAskAnymore.Location = new System.Drawing.Point(12, 201);
      this.btnDoNotUseRuleDoNotAskAnymore.Name = "btnDoNotUseRuleDoNotAskAnymore";
      this.btnDoNotUseRuleDoNotAskAnymore.Size = new System.Drawing.Size(520, 23);
      this.btnDoNotUseRuleDoNotAskAnymore.TabIndex = 1;
      this.btnDoNotUseRuleDoNotAskAnymore.Text = "Regel für Absender/Empfänger nicht anlegen und auch nicht wieder nachfragen";
      this.btnDoNotUseRuleDoNotAskAnymore.Click += new System.EventHandler(this.btnDoNotUseRuleDoNotAskAnymore_Click);
      // 
      // btnDoNotUseRule
      // 
      this.btnDoNotUseRule.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
      this.btnDoNotUseRule.Location = new System.Drawing.Point(12, 230);
      this.btnDoNotUseRule.Name = "btnDoNotUseRule";
      this.btnDoNotUseRule.Size = new System.Drawing.Size(520, 23);
      this.btnDoNotUseRule.TabIndex = 2;
      this.btnDoNotUseRule.Text = "Regel für Absender/Empfänger nicht anlegen aber beim Nächsten mal wieder fragen";
      this.btnDoNotUseRule.Click += new System.EventHandler(this.btnDoNotUseRule_Click);
      // 
      // btnDoNotUseAnyRulesDoNotAskAnymore
      // 
      this.btnDoNotUseAnyRulesDoNotAskAnymore.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
      this.btnDoNotUseAnyRulesDoNotAskAnymore.Location = new System.Drawing.Point(12, 259);
      this.btnDoNotUseAnyRulesDoNotAskAnymore.Name = "btnDoNotUseAnyRulesDoNotAskAnymore";
      this.btnDoNotUseAnyRulesDoNotAskAnymore.Size = new System.Drawing.Size(520, 23);
      this.btnDoNotUseAnyRulesDoNotAskAnymore.TabIndex = 3;
      this.btnDoNotUseAnyRulesDoNotAskAnymore.Text = "Grundsätzlich für Absender/Empfänger nie Regeln anlegen";
      this.btnDoNotUseAnyRulesDoNotAskAnymore.Click += new System.EventHandler(this.btnDoNotUseAnyRulesDoNotAskAnymore_Click);
      // 
      // lblLookupTable
      // 
      this.lblLookupTable.Location = new System.Drawing.Point(12, 9);
      this.lblLookupTable.Name = "lblLookupTable";
      this.lblLookupTable.Size = new System.Drawing.Size(520, 22);
      this.lblLookupTable.TabIndex = 4;
      this.lblLookupTable.Text = "<LookupTableName>";
      this.lblLookupTable.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // lblLookupTables
      // 
      this.lblLookupTables.Location = new System.Drawing.Point(12, 31);
      this.lblLookupTables.Name = "lblLookupTables";
      this.lblLookupTables.Size = new System.Drawing.Size(520, 22);
      this.lblLookupTables.TabIndex = 5;
      this.lblLookupTables.Text = "<LookupTableNames>";
      this.lblLookupTables.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // detailTextLabel
      // 
      this.detailTextLabel.Location = new System.Drawing.Point(12, 53);
      this.detailTextLabel.Name = "detailTextLabel";
      this.detailTextLabel.Size = new System.Drawing.Size(520, 112);
      this.detailTextLabel.TabIndex = 6;
      this.detailTextLabel.Text = "<DetailText>";
      // 
      // frmCreateAutoLookupRule
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(545, 287);
      this.Controls.Add(this.detailTextLabel);
      this.Controls.Add(this.lblLookupTables);
      this.Controls.Add(this.lblLookupTable);
      this.Controls.Add(this.btnDoNotUseAnyRulesDoNotAskAnymore);
      this.Controls.Add(this.btnDoNotUseRule);
      this.Controls.Add(this.btnDoNotUseRuleDoNotAskAnymore);
      this.Controls.Add(this.btnAcceptRule);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "frmCreateAutoLookupRule";
      this.ShowIcon = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Soll für dieses Dokument eine automatische Regel erstellt werden?";
      this.ResumeLayout(false);
    }

    private DevExpress.XtraEditors.SimpleButton btnAcceptRule;
    private DevExpress.XtraEditors.SimpleButton btnDoNotUseRuleDoNotAskAnymore;
    private DevExpress.XtraEditors.SimpleButton btnDoNotUseRule;
    private DevExpress.XtraEditors.SimpleButton btnDoNotUseAnyRulesDoNotAskAnymore;
    private System.Windows.Forms.Label lblLookupTable;
    private System.Windows.Forms.Label lblLookupTables;
    private System.Windows.Forms.Label detailTextLabel;
  }
}
