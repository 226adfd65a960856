/*
 * Edits an AmountFormatProvider taken from a Format. Initialize copies the provider's settings
 * into the checkboxes, the decimals spinner and the currency text box, and each control's change
 * handler writes its value straight back into the provider. While Initialize runs, the
 * initializing flag lets those handlers update the provider but skips the preview, which is then
 * drawn once at the end. ShowSample renders 1000 and -1000 through the provider so the user sees
 * the effect of a change. Initialize must run before the user touches any control, because the
 * handlers dereference the provider.
 */
namespace valreza.LearningTool.UI.CI.Format
{
  using valreza.CaptureThis.Common.Presentation;
  using valreza.CaptureIntelligence.Services.FormatProvider;
  using valreza.Learning.CI.Formats;
  using valreza.Learning.Domain.Entities.CI;
  using System.Windows.Forms;

  public class AmountControl : ControlBase, ICiFormatControl
  {
    /// <summary>
    /// Set only for the duration of Initialize, so that handlers raised by programmatic control
    /// updates skip ShowSample.
    /// </summary>
    private bool initializing = false;
    /// <summary>
    /// Provider being edited. It is null until Initialize runs, so no change handler may fire
    /// before then.
    /// </summary>
    AmountFormatProvider p = null;
    private bool hasErrors = false;

    public AmountControl()
    {
      this.InitializeComponent();
    }

    public void Initialize(object workingObject, Format format)
    {
      this.initializing = true;

      // The as cast yields null for any other provider type, and the next line would then throw.
      this.p = format.FormatProvider as AmountFormatProvider;

      this.txtCurrencySymbol.Text = this.p.CurrencySymbol;
      // The percentage box is checked only for exactly "%". If its state changes, its handler
      // fires and rewrites the percent settings on the provider from the checkbox states.
      if (this.p.PercentSymbol == "%") 
        this.chkPercentage.Checked = true;
      else
        this.chkPercentage.Checked = false;

      // The items are the strings "8" down to "0", so a provider value of 2 selects the item "2".
      this.dmDecimals.SelectedItem = this.p.DecimalDigits.ToString();

      // Either sign position counts as allowing negatives. If this changes the box, its handler
      // sets both positions and the "-" sign on the provider.
      this.chkAllowNegative.Checked = this.p.EndsWithNegativeSign || this.p.StartWithNegativeSign;
      this.chkUseThausends.Checked = this.p.HasThousands;
      this.chkInvariant.Checked = this.p.InvariantCulture;

      this.initializing = false;

      this.ShowSample();
    }

    public bool HasErrors
    {
      get
      {
        return this.hasErrors;
      }
      set
      {
        this.hasErrors = value;
      }
    }

    /// <summary>
    /// Despite its name, this handler is wired to the percentage checkbox's CheckedChanged. The
    /// sub-options are enabled only while percentage is on, and unchecking clears the symbol and
    /// both sub-flags.
    /// </summary>
    private void txtPercentSymbol_TextChanged(object sender, System.EventArgs e)
    {
      this.chkPctOptional.Enabled = this.chkPercentage.Checked;
      this.chkPctStartsWith.Enabled = this.chkPercentage.Checked;

      if (this.chkPercentage.Checked)
      {
        this.p.PercentSymbol = "%";
        this.p.StartsWithPercentSymbol = this.chkPctStartsWith.Checked;
        this.p.PercentSymbolOptional = this.chkPctOptional.Checked;
      }
      else
      {
        this.p.PercentSymbol = "";
        this.p.StartsWithPercentSymbol = false;
        this.p.PercentSymbolOptional = false;
      }

      // With a symbol present, AllowPercent and both position flags are set true and the optional
      // flag is reset. With no symbol, only AllowPercent is cleared.
      if (!string.IsNullOrEmpty(this.p.PercentSymbol))
      {
        this.p.PercentSymbolOptional = false;
        this.p.AllowPercent = true;
        this.p.EndsWithPercentSymbol = true;
        this.p.StartsWithPercentSymbol = true;
      }
      else
      {
        this.p.AllowPercent = false;
      }
      
      if (!this.initializing)
        this.ShowSample();
    }

    private void txtCurrencySymbol_TextChanged(object sender, System.EventArgs e)
    {
      this.p.CurrencySymbol = this.txtCurrencySymbol.Text;
      if (!this.initializing)
        this.ShowSample();
    }

    private void chkUseThausends_CheckedChanged(object sender, System.EventArgs e)
    {
      this.p.HasThousands = this.chkUseThausends.Checked;
      if (!this.initializing)
        this.ShowSample();
    }

    private void chkAllowNegative_CheckedChanged(object sender, System.EventArgs e)
    {
      this.p.StartWithNegativeSign = this.chkAllowNegative.Checked;
      this.p.EndsWithNegativeSign = this.chkAllowNegative.Checked;
      this.p.NegativeSign = "-";

      if (!this.initializing)
        this.ShowSample();
    }

    private void dmDecimals_SelectedItemChanged(object sender, System.EventArgs e)
    {
      // Parsing cannot fail here, because every item is a digit string from "0" to "8".
      int value = int.Parse(this.dmDecimals.SelectedItem.ToString());
      this.p.DecimalDigits = value;

      if (!this.initializing)
        this.ShowSample();
    }

    private void ShowSample()
    {
      // Both values are boxed decimals passed through the base class's ToString(object). A null
      // result leaves the first label unchanged and hides the second.
      object sample = ((FormatProviderBase)this.p).ToString((object)1000m);
      object sample2 = ((FormatProviderBase)this.p).ToString((object)-1000m);

      if (sample != null)
      {
        this.lblSample1.Text = sample.ToString();
      }

      if (sample2 != null)
      {
        this.lblSample2.Text = sample2.ToString();
        this.lblSample2.Visible = true;
        // The negative sample is always shown in red.
        this.lblSample2.ForeColor = System.Drawing.Color.Red;
      }
      else
      {
        this.lblSample2.Visible = false;
      }
    }

    private void chkPctOptional_CheckedChanged(object sender, System.EventArgs e)
    {
      this.p.PercentSymbolOptional = this.chkPctOptional.Checked;
      if (!this.initializing)
        this.ShowSample();
    }

    private void chkPctStartsWith_CheckedChanged(object sender, System.EventArgs e)
    {
      this.p.StartsWithPercentSymbol = this.chkPctStartsWith.Checked;
      if (!this.initializing)
        this.ShowSample();
    }

    private void chkAllowPositive_CheckedChanged(object sender, System.EventArgs e)
    {
      this.p.StartWithNegativeSign = this.chkAllowNegative.Checked;
      this.p.EndsWithNegativeSign = this.chkAllowNegative.Checked;
      this.p.NegativeSign = "-";

      if (!this.initializing)
        this.ShowSample();
    }

    private void chkInvariant_CheckedChanged(object sender, System.EventArgs e)
    {
      this.p.InvariantCulture = this.chkInvariant.Checked;
    }

    #region Vom Komponenten-Designer generierter Code
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Verwendete Ressourcen bereinigen.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
      {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.label1 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.dmDecimals = new System.Windows.Forms.DomainUpDown();
      this.chkUseThausends = new DevExpress.XtraEditors.CheckEdit();
      this.chkAllowNegative = new DevExpress.XtraEditors.CheckEdit();
      this.txtCurrencySymbol = new System.Windows.Forms.TextBox();
      this.label4 = new System.Windows.Forms.Label();
      this.lblSample1 = new System.Windows.Forms.Label();
      this.lblSample2 = new System.Windows.Forms.Label();
      this.chkPercentage = new DevExpress.XtraEditors.CheckEdit();
      this.chkPctStartsWith = new DevExpress.XtraEditors.CheckEdit();
      this.chkPctOptional = new DevExpress.XtraEditors.CheckEdit();
      this.chkAllowPositive = new DevExpress.XtraEditors.CheckEdit();
      this.chkInvariant = new DevExpress.XtraEditors.CheckEdit();
      this.SuspendLayout();
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(11, 138);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(91, 13);
      this.label1.TabIndex = 2;
      this.label1.Text = "Währungssymbol:";
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(11, 184);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(108, 13);
      this.label2.TabIndex = 3;
      this.label2.Text = "Dezimaltrennzeichen:";
      // 
      // dmDecimals
      // 
      this.dmDecimals.Items.Add("8");
      this.dmDecimals.Items.Add("7");
      this.dmDecimals.Items.Add("6");
      this.dmDecimals.Items.Add("5");
      this.dmDecimals.Items.Add("4");
      this.dmDecimals.Items.Add("3");
      this.dmDecimals.Items.Add("2");
      this.dmDecimals.Items.Add("1");
      this.dmDecimals.Items.Add("0");
      this.dmDecimals.Location = new System.Drawing.Point(14, 200);
      this.dmDecimals.Name = "dmDecimals";
      this.dmDecimals.Size = new System.Drawing.Size(44, 20);
      this.dmDecimals.TabIndex = 4;
      this.dmDecimals.Text = "domainUpDown1";
      this.dmDecimals.SelectedItemChanged += new System.EventHandler(this.dmDecimals_SelectedItemChanged);
      // 
      // chkUseThausends
      // 
      this.chkUseThausends.AutoSize = true;
      this.chkUseThausends.Location = new System.Drawing.Point(14, 13);
      this.chkUseThausends.Name = "chkUseThausends";
      this.chkUseThausends.Size = new System.Drawing.Size(201, 17);
      this.chkUseThausends.TabIndex = 5;
      this.chkUseThausends.Text = "Tausender Trennzeichen verwenden";
      this.chkUseThausends.CheckedChanged += new System.EventHandler(this.chkUseThausends_CheckedChanged);
      // 
      // chkAllowNegative
      // 
      this.chkAllowNegative.AutoSize = true;
      this.chkAllowNegative.Location = new System.Drawing.Point(14, 36);
      this.chkAllowNegative.Name = "chkAllowNegative";
      this.chkAllowNegative.Size = new System.Drawing.Size(153, 17);
      this.chkAllowNegative.TabIndex = 6;
      this.chkAllowNegative.Text = "Negative Beträge erlauben";
      this.chkAllowNegative.CheckedChanged += new System.EventHandler(this.chkAllowNegative_CheckedChanged);
      // 
      // txtCurrencySymbol
      // 
      this.txtCurrencySymbol.Location = new System.Drawing.Point(14, 156);
      this.txtCurrencySymbol.Name = "txtCurrencySymbol";
      this.txtCurrencySymbol.Size = new System.Drawing.Size(113, 20);
      this.txtCurrencySymbol.TabIndex = 9;
      this.txtCurrencySymbol.TextChanged += new System.EventHandler(this.txtCurrencySymbol_TextChanged);
      // 
      // label4
      // 
      this.label4.AutoSize = true;
      this.label4.Location = new System.Drawing.Point(250, 97);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(52, 13);
      this.label4.TabIndex = 11;
      this.label4.Text = "Beispiele:";
      // 
      // lblSample1
      // 
      this.lblSample1.AutoSize = true;
      this.lblSample1.Location = new System.Drawing.Point(257, 120);
      this.lblSample1.Name = "lblSample1";
      this.lblSample1.Size = new System.Drawing.Size(0, 13);
      this.lblSample1.TabIndex = 12;
      // 
      // lblSample2
      // 
      this.lblSample2.AutoSize = true;
      this.lblSample2.Location = new System.Drawing.Point(257, 144);
      this.lblSample2.Name = "lblSample2";
      this.lblSample2.Size = new System.Drawing.Size(0, 13);
      this.lblSample2.TabIndex = 13;
      // 
      // chkPercentage
      // 
      this.chkPercentage.AutoSize = true;
      this.chkPercentage.Location = new System.Drawing.Point(14, 82);
      this.chkPercentage.Name = "chkPercentage";
      this.chkPercentage.Size = new System.Drawing.Size(150, 17);
      this.chkPercentage.TabIndex = 14;
      this.chkPercentage.Text = "Prozentsymbol verwenden";
      this.chkPercentage.CheckedChanged += new System.EventHandler(this.txtPercentSymbol_TextChanged);
      // 
      // chkPctStartsWith
      // 
      this.chkPctStartsWith.AutoSize = true;
      this.chkPctStartsWith.Enabled = false;
      this.chkPctStartsWith.Location = new System.Drawing.Point(99, 105);
      this.chkPctStartsWith.Name = "chkPctStartsWith";
      this.chkPctStartsWith.Size = new System.Drawing.Size(86, 17);
      this.chkPctStartsWith.TabIndex = 15;
      this.chkPctStartsWith.Text = "vorangestellt";
      this.chkPctStartsWith.CheckedChanged += new System.EventHandler(this.chkPctStartsWith_CheckedChanged);
      // 
      // chkPctOptional
      // 
      this.chkPctOptional.AutoSize = true;
      this.chkPctOptional.Enabled = false;
      this.chkPctOptional.Location = new System.Drawing.Point(30, 105);
      this.chkPctOptional.Name = "chkPctOptional";
      this.chkPctOptional.Size = new System.Drawing.Size(63, 17);
      this.chkPctOptional.TabIndex = 16;
      this.chkPctOptional.Text = "optional";
      this.chkPctOptional.CheckedChanged += new System.EventHandler(this.chkPctOptional_CheckedChanged);
      // 
      // chkAllowPositive
      // 
      this.chkAllowPositive.AutoSize = true;
      this.chkAllowPositive.Checked = true;
      this.chkAllowPositive.CheckState = System.Windows.Forms.CheckState.Checked;
      this.chkAllowPositive.Location = new System.Drawing.Point(14, 59);
      this.chkAllowPositive.Name = "chkAllowPositive";
      this.chkAllowPositive.Size = new System.Drawing.Size(147, 17);
      this.chkAllowPositive.TabIndex = 17;
      this.chkAllowPositive.Text = "Positive Beträge erlauben";
      this.chkAllowPositive.CheckedChanged += new System.EventHandler(this.chkAllowPositive_CheckedChanged);
      // 
      // chkInvariant
      // 
      this.chkInvariant.AutoSize = true;
      this.chkInvariant.Location = new System.Drawing.Point(14, 226);
      this.chkInvariant.Name = "chkInvariant";
      this.chkInvariant.Size = new System.Drawing.Size(159, 17);
      this.chkInvariant.TabIndex = 18;
      this.chkInvariant.Text = "Invariante Kultur verwenden";
      this.chkInvariant.CheckedChanged += new System.EventHandler(this.chkInvariant_CheckedChanged);
      // 
      // AmountControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.chkInvariant);
      this.Controls.Add(this.chkAllowPositive);
      this.Controls.Add(this.chkPctOptional);
      this.Controls.Add(this.chkPctStartsWith);
      this.Controls.Add(this.chkPercentage);
      this.Controls.Add(this.lblSample2);
      this.Controls.Add(this.lblSample1);
      this.Controls.Add(this.label4);
      this.Controls.Add(this.txtCurrencySymbol);
      this.Controls.Add(this.chkAllowNegative);
      this.Controls.Add(this.chkUseThausends);
      this.Controls.Add(this.dmDecimals);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.label1);
      this.Name = "AmountControl";
      this.Size = new System.Drawing.Size(374, 257);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.DomainUpDown dmDecimals;
    private DevExpress.XtraEditors.CheckEdit chkUseThausends;
    private DevExpress.XtraEditors.CheckEdit chkAllowNegative;
    private System.Windows.Forms.TextBox txtCurrencySymbol;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.Label lblSample1;
    private System.Windows.Forms.Label lblSample2;
    private DevExpress.XtraEditors.CheckEdit chkPercentage;
    private DevExpress.XtraEditors.CheckEdit chkPctStartsWith;
    private DevExpress.XtraEditors.CheckEdit chkPctOptional;
    private DevExpress.XtraEditors.CheckEdit chkAllowPositive;
    private DevExpress.XtraEditors.CheckEdit chkInvariant;
  }
}
