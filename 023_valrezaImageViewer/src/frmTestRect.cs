/*
 * A dialog collects the parameters for drawing or erasing one highlight rectangle on a page: page
 * number, rectangle text, twips flag, color, page-jump flag and paint mode. A caller can pass
 * earlier settings to SetSettings to prefill the controls, then show the form and read
 * DrawRectangleSettings and TryToLoadOCR once it closes with OK. Clicking OK runs CollectData. If
 * parsing throws, the click handler shows a translated message and sets DialogResult to Abort
 * instead. A small extension at the end tells which image sources are shown in a rich text box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Tools;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.AF.Presentation;
using Ninject;
using valreza.AF.Presentation.Forms;

namespace valreza.ImageViewer 
{
  public class frmTestRect : FormBase
  {
    /// <summary>
    /// SetSettings replaces this instance and CollectData writes into it. The getter returns this
    /// same object, so a caller reading it after OK sees the collected values.
    /// </summary>
    private DrawRectangleSettings _drawRectangleSettings = new DrawRectangleSettings();

    #region Ninject

    public frmTestRect()
    {
      InitializeComponent();

      // Translation is skipped in the designer and under Visual Studio, so the German designer
      // texts stay visible there.
      if (!DesignMode && !DebugTools.IsVisualStudio)
      {
        Translate();
      }

      InitColors();
    }

    private void Translate()
    {
      var translationService = Kernel.Instance.Get<ITranslationService>();

      translationService.Translate(maxSizeLabel);
      translationService.Translate(rectangleLabel);
      translationService.Translate(pageLabel);
      translationService.Translate(isInTwipsCheckBox);

      cbJump.Text = translationService.Translate( TranslationKeys.Seite_wechseln );
      cbPaintmode.Text = translationService.Translate( TranslationKeys.Bestehende_Regionen_loeschen );
      translationService.Translate(acceptButton);
      lblColor.Text = translationService.Translate( TranslationKeys.Farbe );

      // The current caption is passed as the second argument, as the German fallback text is at
      // the error message below.
      Text = translationService.Translate( TranslationKeys.Form_Parameter_zum_Zeichnen, Text);
    }

    #endregion
 
    /// <summary>
    /// The list is fixed. Index 0 preselects Aqua, so CollectData normally finds a selected item
    /// and rarely needs its fallback.
    /// </summary>
    private void InitColors()
    {
      colorComboBox.BeginUpdate();
      colorComboBox.Items.Add(Color.Aqua);
      colorComboBox.Items.Add(Color.Blue);
      colorComboBox.Items.Add(Color.Green);
      colorComboBox.Items.Add(Color.GreenYellow);
      colorComboBox.Items.Add(Color.Yellow);
      colorComboBox.Items.Add(Color.Orange);
      colorComboBox.Items.Add(Color.Red);
      colorComboBox.Items.Add(Color.Purple);
      colorComboBox.Items.Add(Color.Black);
      colorComboBox.Items.Add(Color.White);
      colorComboBox.EndUpdate();

      colorComboBox.SelectedIndex = 0;
    }

    /// <summary>
    /// This property can only be written. It shows the size in Size.ToString form, for example
    /// "{Width=800, Height=600}".
    /// </summary>
    public Size MaxSizeForCurrentPage
    {
      set
      {
        lblMaxRegion.Text = value.ToString();
      }
    }

    public DrawRectangleSettings DrawRectangleSettings
    {
      get
      {
        return _drawRectangleSettings;
      }
    }

    public bool TryToLoadOCR
    {
      // This reads the checkbox each time it is called, so its value should be read before the
      // form is disposed.
      get { return cbSelectOCR.Checked; }
    }

    private void drawRectangleButton_Click(object sender, EventArgs e)
    {
      try
      {
        // CollectData runs first, so a parse failure skips both the OK result and Close.
        CollectData();
        DialogResult = DialogResult.OK;
        Close();
      }
      catch (Exception exception)
      {
        ITranslationService ts = Kernel.Instance.Get<ITranslationService>();
        string message = ts.Translate(TranslationKeys.Parameter_ungültig, "Parameter ungültig") + ": " + exception.Message;
        MessageBoxAdapter.Show(message, null, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
        DialogResult = DialogResult.Abort;
      }
    }

    private void CollectData()
    {
      // A non-empty result is written back in Rectangle.ToString form, for example
      // "{X=10,Y=20,Width=300,Height=30}". An all-zero rectangle leaves the typed text as it is.
      Rectangle rectangle = rectangleTextBox.Text.ToRectangle();
      if (!rectangle.IsEmpty)
      {
        rectangleTextBox.Text = rectangle.ToString();
      }
      HighlightRegion result = new HighlightRegion(rectangle);
      // Blank page text becomes "1" and is written back. Non-numeric or too-large text makes
      // int.Parse throw, and the click handler catches that.
      if (string.IsNullOrWhiteSpace(pageTextBox.Text)) pageTextBox.Text = "1";
      result.Page = int.Parse(pageTextBox.Text);
      result.RegionInTwips = isInTwipsCheckBox.Checked;

      Color backColor;
      if (colorComboBox.SelectedItem != null)
      {
        backColor = (Color)colorComboBox.SelectedItem;
      }
      else
      {
        backColor = SystemColors.Highlight;
      }
      result.RegionColor = backColor;

      _drawRectangleSettings.PageJumping = cbJump.Checked;
      _drawRectangleSettings.Region = result;
      // A checked box maps to Draw and an unchecked one to Erase. SetSettings applies the reverse
      // of this mapping.
      _drawRectangleSettings.Mode = cbPaintmode.Checked ? PaintMode.Draw : PaintMode.Erase;
    }

    public void SetSettings(DrawRectangleSettings lastDrawRectangleSettings)
    {
      // The caller's object is kept by reference, so a later CollectData changes that same object.
      // When the settings or their Region are null, the controls keep their designer defaults.
      _drawRectangleSettings = lastDrawRectangleSettings;
      if (_drawRectangleSettings == null || _drawRectangleSettings.Region == null)
      {
        _drawRectangleSettings = new DrawRectangleSettings();
      }
      else
      {
        rectangleTextBox.Text = _drawRectangleSettings.Region.Region.ToString();
        colorComboBox.SelectedItem = _drawRectangleSettings.Region.RegionColor;

        cbPaintmode.Checked = _drawRectangleSettings.Mode == PaintMode.Draw;
        cbJump.Checked = _drawRectangleSettings.PageJumping;
        // A null RegionInTwips counts as twips, which matches the checkbox's default state.
        isInTwipsCheckBox.Checked = !_drawRectangleSettings.Region.RegionInTwips.HasValue ||
                                    _drawRectangleSettings.Region.RegionInTwips.Value;
        pageTextBox.Text = _drawRectangleSettings.Region.Page.ToString();
      }
    }

    private void frmTestRect_Load(object sender, EventArgs e)
    {
      rectangleTextBox.Focus();

    }

    private void frmTestRect_Shown(object sender, EventArgs e)
    {
      // This repeats the focus call from Load once the form is actually visible.
      rectangleTextBox.Focus();
    }

    #region Windows.Forms.Designer

    protected override void Dispose( bool disposing )
    {
      if ( disposing && components != null )
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #endregion

    #region Windows.Form-Designer

    private DevExpress.XtraEditors.SimpleButton acceptButton;
    private DevExpress.XtraEditors.CheckEdit cbPaintmode;
    private DevExpress.XtraEditors.CheckEdit cbJump;
    private System.Windows.Forms.TextBox rectangleTextBox;
    private System.Windows.Forms.Label rectangleLabel;
    private System.Windows.Forms.ComboBox colorComboBox;
    private System.Windows.Forms.Label maxSizeLabel;
    private DevExpress.XtraEditors.CheckEdit isInTwipsCheckBox;
    private System.Windows.Forms.Label pageLabel;
    private System.Windows.Forms.TextBox pageTextBox;
    private System.Windows.Forms.Label lblColor;
    private System.Windows.Forms.Label lblMaxRegion;
    private DevExpress.XtraEditors.CheckEdit cbSelectOCR;

    private System.ComponentModel.IContainer components = null;

    /// <summary>
    ///  Required method for Designer support - do not modify
    ///  the contents of this method with the Windows.Form-editor. 
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmTestRect));
      this.acceptButton = new DevExpress.XtraEditors.SimpleButton();
      this.cbPaintmode = new DevExpress.XtraEditors.CheckEdit();
      this.cbJump = new DevExpress.XtraEditors.CheckEdit();
      this.rectangleTextBox = new System.Windows.Forms.TextBox();
      this.rectangleLabel = new System.Windows.Forms.Label();
      this.colorComboBox = new System.Windows.Forms.ComboBox();
      this.maxSizeLabel = new System.Windows.Forms.Label();
      this.isInTwipsCheckBox = new DevExpress.XtraEditors.CheckEdit();
      this.pageLabel = new System.Windows.Forms.Label();
      this.pageTextBox = new System.Windows.Forms.TextBox();
      this.lblColor = new System.Windows.Forms.Label();
      this.lblMaxRegion = new System.Windows.Forms.Label();
      this.cbSelectOCR = new DevExpress.XtraEditors.CheckEdit();
      this.SuspendLayout();
      // 
      // acceptButton
      // 
      this.acceptButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
      this.acceptButton.Location = new System.Drawing.Point(12, 188);
      this.acceptButton.Name = "acceptButton";
      this.acceptButton.Size = new System.Drawing.Size(256, 27);
      this.acceptButton.TabIndex = 8;
      this.acceptButton.Text = "OK";
      this.acceptButton.Click += new System.EventHandler(this.drawRectangleButton_Click);
      // 
      // cbPaintmode
      // 
      this.cbPaintmode.AutoSize = true;
      this.cbPaintmode.Checked = true;
      this.cbPaintmode.CheckState = System.Windows.Forms.CheckState.Checked;
      this.cbPaintmode.Location = new System.Drawing.Point(6, 137);
      this.cbPaintmode.Name = "cbPaintmode";
      this.cbPaintmode.Size = new System.Drawing.Size(170, 17);
      this.cbPaintmode.TabIndex = 9;
      this.cbPaintmode.Text = "Bestehende Regionen löschen";
      // 
      // cbJump
      // 
      this.cbJump.AutoSize = true;
      this.cbJump.Checked = true;
      this.cbJump.CheckState = System.Windows.Forms.CheckState.Checked;
      this.cbJump.Location = new System.Drawing.Point(112, 8);
      this.cbJump.Name = "cbJump";
      this.cbJump.Size = new System.Drawing.Size(157, 17);
      this.cbJump.TabIndex = 10;
      this.cbJump.Text = "Seite wechseln, wenn nötig";
      // 
      // rectangleTextBox
      // 
      this.rectangleTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
      this.rectangleTextBox.Location = new System.Drawing.Point(6, 43);
      this.rectangleTextBox.Name = "rectangleTextBox";
      this.rectangleTextBox.Size = new System.Drawing.Size(256, 21);
      this.rectangleTextBox.TabIndex = 11;
      this.rectangleTextBox.Text = "{X = 10 Y = 20 Width = 300 Height = 30}";
      // 
      // rectangleLabel
      // 
      this.rectangleLabel.AutoSize = true;
      this.rectangleLabel.Location = new System.Drawing.Point(6, 27);
      this.rectangleLabel.Name = "rectangleLabel";
      this.rectangleLabel.Size = new System.Drawing.Size(59, 13);
      this.rectangleLabel.TabIndex = 6;
      this.rectangleLabel.Text = "Rectangle:";
      // 
      // colorComboBox
      // 
      this.colorComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
      this.colorComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.colorComboBox.FormattingEnabled = true;
      this.colorComboBox.Location = new System.Drawing.Point(61, 108);
      this.colorComboBox.Name = "colorComboBox";
      this.colorComboBox.Size = new System.Drawing.Size(204, 21);
      this.colorComboBox.TabIndex = 12;
      // 
      // maxSizeLabel
      // 
      this.maxSizeLabel.AutoSize = true;
      this.maxSizeLabel.Location = new System.Drawing.Point(6, 67);
      this.maxSizeLabel.Name = "maxSizeLabel";
      this.maxSizeLabel.Size = new System.Drawing.Size(53, 13);
      this.maxSizeLabel.TabIndex = 13;
      this.maxSizeLabel.Text = "Max Size:";
      // 
      // isInTwipsCheckBox
      // 
      this.isInTwipsCheckBox.AutoSize = true;
      this.isInTwipsCheckBox.Checked = true;
      this.isInTwipsCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
      this.isInTwipsCheckBox.Location = new System.Drawing.Point(6, 87);
      this.isInTwipsCheckBox.Name = "isInTwipsCheckBox";
      this.isInTwipsCheckBox.Size = new System.Drawing.Size(100, 17);
      this.isInTwipsCheckBox.TabIndex = 14;
      this.isInTwipsCheckBox.Text = "Region in Twips";
      // 
      // pageLabel
      // 
      this.pageLabel.AutoSize = true;
      this.pageLabel.Location = new System.Drawing.Point(6, 8);
      this.pageLabel.Name = "pageLabel";
      this.pageLabel.Size = new System.Drawing.Size(35, 13);
      this.pageLabel.TabIndex = 16;
      this.pageLabel.Text = "Page:";
      // 
      // pageTextBox
      // 
      this.pageTextBox.Location = new System.Drawing.Point(73, 6);
      this.pageTextBox.Name = "pageTextBox";
      this.pageTextBox.Size = new System.Drawing.Size(33, 21);
      this.pageTextBox.TabIndex = 15;
      this.pageTextBox.Text = "1";
      // 
      // lblColor
      // 
      this.lblColor.AutoSize = true;
      this.lblColor.Location = new System.Drawing.Point(6, 111);
      this.lblColor.Name = "lblColor";
      this.lblColor.Size = new System.Drawing.Size(39, 13);
      this.lblColor.TabIndex = 16;
      this.lblColor.Text = "Farbe:";
      // 
      // lblMaxRegion
      // 
      this.lblMaxRegion.AutoSize = true;
      this.lblMaxRegion.Location = new System.Drawing.Point(77, 67);
      this.lblMaxRegion.Name = "lblMaxRegion";
      this.lblMaxRegion.Size = new System.Drawing.Size(89, 13);
      this.lblMaxRegion.TabIndex = 13;
      this.lblMaxRegion.Text = "<MaxRectange>";
      // 
      // cbSelectOCR
      // 
      this.cbSelectOCR.AutoSize = true;
      this.cbSelectOCR.Checked = true;
      this.cbSelectOCR.CheckState = System.Windows.Forms.CheckState.Checked;
      this.cbSelectOCR.Location = new System.Drawing.Point(6, 160);
      this.cbSelectOCR.Name = "cbSelectOCR";
      this.cbSelectOCR.Size = new System.Drawing.Size(80, 17);
      this.cbSelectOCR.TabIndex = 10;
      this.cbSelectOCR.Text = "Select OCR";
      // 
      // frmTestRect
      // 
      this.AcceptButton = this.acceptButton;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(280, 227);
      this.Controls.Add(this.lblColor);
      this.Controls.Add(this.pageLabel);
      this.Controls.Add(this.pageTextBox);
      this.Controls.Add(this.isInTwipsCheckBox);
      this.Controls.Add(this.lblMaxRegion);
      this.Controls.Add(this.maxSizeLabel);
      this.Controls.Add(this.colorComboBox);
      this.Controls.Add(this.rectangleTextBox);
      this.Controls.Add(this.cbSelectOCR);
      this.Controls.Add(this.cbJump);
      this.Controls.Add(this.cbPaintmode);
      this.Controls.Add(this.acceptButton);
      this.Controls.Add(this.rectangleLabel);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "frmTestRect";
      this.Text = "Parameter zum Zeichnen";
      this.Load += new System.EventHandler(this.frmTestRect_Load);
      this.Shown += new System.EventHandler(this.frmTestRect_Shown);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion
  }

  public static class ImageSourceExtension
  {
    /// <summary>
    /// This returns true only for the Xml and Txt sources.
    /// </summary>
    public static bool ShowInRichTextBox( this ImageSource imageSource )
    {
      return imageSource == ImageSource.Xml || imageSource == ImageSource.Txt;
    }
  }
}
