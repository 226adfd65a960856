/*
 * Shows a grid of line items bound to a LineItemDataTable and, when a row is selected, explains in
 * a label why that line was deleted. Initialize must be called after construction to bind the
 * table and image viewer to the grid. The grid's RowSelected event, wired in InitializeComponent,
 * drives the reason label.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Presentation;
using valreza.AF.Common.ImageViewer;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.WinForms;
using valreza.LearningTool.UI.Training;
using valreza.Translation;
using valreza.Learning.Domain.Entities;

namespace valreza.LearningTool.LineItems
{
  public class DeletedLineItemsControl : ControlBase
  {
    private LineItemDataTable _table;

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public LineItemDataTable Table
    {
      get { return _table; }
      set { _table = value; }
    }

    private ISimpleImageviewer _viewer;

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public ISimpleImageviewer Viewer
    {
      get { return _viewer; }
      set { _viewer = value; }
    }

    private Label lblGrundZumLöschen;
    private Label lblUrsache;
    private Label lblReason;
    private TrDatagridView datagridView1;
    private IContainer components = null;

    private void Translate()
    {
      base.TranslationService.Translate(lblGrundZumLöschen);
      base.TranslationService.Translate(lblUrsache);
      base.TranslationService.Translate(lblReason);
    }

    public DeletedLineItemsControl()
    {
      //
      // The InitializeComponent() call is required for Windows Forms designer support.
      //
      InitializeComponent();
      // Translation is skipped in the designer and under Visual Studio, so the labels keep their
      // built-in text there.
      if (this.DesignMode == false && DebugTools.IsVisualStudio == false)
      {
        this.Translate();
      }
    }

    public void Initialize(LineItemDataTable table, WorkingObject workingObject, ISimpleImageviewer viewer)
    {
      _viewer = viewer;
      this._table = table;
      // Data source, linked table and viewer are all set on the grid here, and the grid holds no
      // rows until this runs.
      datagridView1.DataSource = table;
      datagridView1.Viewer = this._viewer;
      datagridView1.LinkedTable = table;
    }


    private void datagridView1_RowSelected(object sender, valreza.LearningTool.UI.Training.TrRowSelectedEventArgs e)
    {
      // A missing row, or a row without a deletion source, resets the label to the translated
      // fallback text.
      if (e.Row == null
        || e.Row.DeletedSource == null)
      {
        lblReason.Text = base.TranslationService.Translate(TranslationKeys.Keine_Ursache_ermittelt, "Keine Ursache ermittelt");
        return;
      }
      // Only an exact CiRule type gets a reason, with the rule name appended. Any other source
      // type leaves the label as it was after the previous selection.
      if (e.Row.DeletedSource.GetType() == typeof(CiRule))
      {
        lblReason.Text = base.TranslationService.Translate(TranslationKeys.Ci_Regel, "Ci Regel: ")
          + ((CiRule)e.Row.DeletedSource).Name;
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.lblGrundZumLöschen = new System.Windows.Forms.Label();
      this.lblUrsache = new System.Windows.Forms.Label();
      this.lblReason = new System.Windows.Forms.Label();
      this.datagridView1 = new valreza.LearningTool.UI.Training.TrDatagridView();
      ((System.ComponentModel.ISupportInitialize)(this.datagridView1)).BeginInit();
      this.SuspendLayout();
      // 
      // lblGrundZumLöschen
      // 
      this.lblGrundZumLöschen.AutoSize = true;
      this.lblGrundZumLöschen.Location = new System.Drawing.Point(6, 8);
      this.lblGrundZumLöschen.Name = "lblGrundZumLöschen";
      this.lblGrundZumLöschen.Size = new System.Drawing.Size(331, 13);
      this.lblGrundZumLöschen.TabIndex = 1;
      this.lblGrundZumLöschen.Text = "Wählen Sie eine Position um den Grund für das Löschen anzuzeigen";
      // 
      // lblUrsache
      // 
      this.lblUrsache.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right)));
      this.lblUrsache.AutoSize = true;
      this.lblUrsache.Location = new System.Drawing.Point(6, 103);
      this.lblUrsache.Name = "lblUrsache";
      this.lblUrsache.Size = new System.Drawing.Size(173, 13);
      this.lblUrsache.TabIndex = 2;
      this.lblUrsache.Text = "Ursache für das Löschen der Zeile:";
      // 
      // lblReason
      // 
      this.lblReason.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right)));
      this.lblReason.AutoSize = true;
      this.lblReason.Location = new System.Drawing.Point(8, 123);
      this.lblReason.Name = "lblReason";
      this.lblReason.Size = new System.Drawing.Size(116, 13);
      this.lblReason.TabIndex = 3;
      this.lblReason.Text = "Keine Ursache ermittelt";
      // 
      // datagridView1
      // 
      this.datagridView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
        | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right)));
      this.datagridView1.BackgroundColor = System.Drawing.Color.White;
      this.datagridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.datagridView1.Location = new System.Drawing.Point(11, 24);
      this.datagridView1.Name = "datagridView1";
      this.datagridView1.Size = new System.Drawing.Size(614, 76);
      this.datagridView1.TabIndex = 6;
      this.datagridView1.RowSelected += new valreza.LearningTool.UI.Training.TrRowSelectedEventHandler(this.datagridView1_RowSelected);
      // 
      // DeletedLineItemsControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.datagridView1);
      this.Controls.Add(this.lblReason);
      this.Controls.Add(this.lblUrsache);
      this.Controls.Add(this.lblGrundZumLöschen);
      this.Name = "DeletedLineItemsControl";
      this.Size = new System.Drawing.Size(628, 142);
      ((System.ComponentModel.ISupportInitialize)(this.datagridView1)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
