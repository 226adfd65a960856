/*
 * Shows a line-item QS configuration editor as an options page and binds it to a profile. The
 * constructor hides the editor's own load/save buttons, and Initialize hands the editor the
 * profile's line-item configurations to work on.
 */
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Profiles;
using valreza.Learning.WinForms;
using valreza.LineItemQs.Manager;
using System.ComponentModel;
using System.Windows.Forms;

namespace valreza.LearningTool.Options
{
  public class frmQsLineItemOptions : OptionBaseForm
  {


    public frmQsLineItemOptions()
    {
      InitializeComponent();
      // The editor's own load and save buttons stay hidden on this page.
      lineItemQsConfiguration1.SetVisibleForLoadSaveButtons(false);

    }

    public override void Initialize(Profile profile)
    {
      // The profile's list is passed by reference, so edits made in the editor act on the
      // profile's own configuration objects.
      lineItemQsConfiguration1.Configs = profile.QsConfig.LineItemConfigs;
    }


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


    #region Vom Windows Form-Designer generierter Code

    /// <summary>
    /// Erforderliche Designervariable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    private valreza.QualityAssurance.LineItems.Configuration.LineItemQsConfiguration lineItemQsConfiguration1;

    /// <summary>
    /// Erforderliche Methode für die Designerunterstützung. 
    /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmQsLineItemOptions));
        this.lineItemQsConfiguration1 = new valreza.QualityAssurance.LineItems.Configuration.LineItemQsConfiguration();
        this.SuspendLayout();
        // 
        // lineItemQsConfiguration1
        // 
        this.lineItemQsConfiguration1.LineItemConfig = null;
        this.lineItemQsConfiguration1.Location = new System.Drawing.Point(12, 12);
        this.lineItemQsConfiguration1.Manager = null;
        this.lineItemQsConfiguration1.Name = "lineItemQsConfiguration1";
        this.lineItemQsConfiguration1.Size = new System.Drawing.Size(752, 534);
        this.lineItemQsConfiguration1.TabIndex = 0;
        // 
        // frmQsLineItemOptions
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(782, 558);
        this.Controls.Add(this.lineItemQsConfiguration1);
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "frmQsLineItemOptions";
        this.Text = "Positionsdaten Qs Konfiguration";
        this.ResumeLayout(false);

    }

    #endregion
  }
}
