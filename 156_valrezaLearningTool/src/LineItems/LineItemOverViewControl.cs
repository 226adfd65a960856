/*
 * Builds a scrolling list of trained line items for the current training session, one
 * LineItemOverviewElementControl per item. RefreshData loads items through ILineItemService
 * according to the session's training mode and keeps those matching the session's fingerprint. It
 * turns each into a LineItemOverviewElement and replaces the panel's child controls with new
 * element controls. Deleting a line item in any element control triggers a full rebuild.
 * Initialize must be called to fill the panel, since the constructor only lays out and translates.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Training;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Translation;
using Ninject;

namespace valreza.LearningTool.LineItems
{
  public sealed partial class LineItemOverviewControl : ControlBase
  {
    private static readonly ILog _log = LogManager.GetLogger(typeof (LineItemOverviewControl));

    private void Translate()
    {
      TranslationService.Translate(this.trainedCellsLabel);
      TranslationService.Translate(this.lineItemTypeLabel);
    }

    public LineItemOverviewControl()
    {
      //
      // The InitializeComponent() call is required for Windows Forms designer support.
      //
      InitializeComponent();
      // Outside the designer the labels are translated and the background color is taken from the
      // current layout container.
      if (DesignMode == false && DebugTools.IsVisualStudio == false)
      {
        Translate();
        var layoutContainer = LayoutContainer.CurrentLayoutContainer;
        this.BackColor = layoutContainer.DefaultPanelBackground;
      }
    }

    public void Initialize()
    {
      // When the session's training mode is the enum's default value, nothing is loaded and the
      // panel is emptied.
      if (TrainingSession.Instance.TrainControlMode != default(TrainControlMode))
      {
        RefreshData();
      }
      else
      {
        Clear();
      }
    }

    public void Clear()
    {
      if (this.lineItemOverviewPanel != null)
        this.lineItemOverviewPanel.Controls.Clear();
    }

    private void RefreshData()
    {
      ILineItemService lineItemService = Kernel.Instance.Get<ILineItemService>();
      List<TrainedLineItem> trainedLineItems = GetTrainedLineItems(lineItemService);
      List<LineItemOverviewElement> lineItemOverviewElements = GetLineItemOverviewElements(lineItemService, trainedLineItems);
      this.lineItemOverviewPanel.SuspendLayout();
      // Old element controls are removed before new ones are added, so repeated refreshes do not
      // stack duplicates. Layout stays suspended meanwhile so the panel is not laid out again for
      // each added control.
      this.lineItemOverviewPanel.Controls.Clear();
      foreach (LineItemOverviewElement element in lineItemOverviewElements)
      {
        LineItemOverviewElementControl control = new LineItemOverviewElementControl();
        control.Initialize(element);
        control.Dock = DockStyle.Top;
        this.lineItemOverviewPanel.Controls.Add(control);
        // Each new control reports deletions back here, which rebuilds the whole list.
        control.TrainedLineItemDeleted += control_TrainedLineItemDeleted;
      }
      this.lineItemOverviewPanel.ResumeLayout();
    }

    private static List<LineItemOverviewElement> GetLineItemOverviewElements(ILineItemService lineItemService, List<TrainedLineItem> trainedLineItems)
    {
      List<LineItemOverviewElement> retval = new List<LineItemOverviewElement>();
      foreach (TrainedLineItem trainedLineItem in trainedLineItems)
      {
        LineItemOverviewElement element = new LineItemOverviewElement();
        element.Page = trainedLineItem.Data.GetPage();
        element.FileId = trainedLineItem.FileId;
        LineItemType lineType = lineItemService.GetLineItemType(trainedLineItem.LineItemTypeId);
        // LineItemType stays null when the service finds no type for the id.
        if(lineType!=null)
          element.LineItemType = lineType.Name;
        element.Active = trainedLineItem.Active;
        element.TrainedLineItemId = trainedLineItem.Id;
        element.TrainedCells = trainedLineItem.GetTrainedCellsAsText();
        retval.Add(element);
      }
      return retval;
    }

    private static List<TrainedLineItem> GetTrainedLineItems(ILineItemService lineItemService)
    {
      TrainingSession trainingSession;
      List<TrainedLineItem> retval = GetTrainedLineItems(lineItemService, out trainingSession);
      int fingerprintId = trainingSession.GetFingerprintId();
      // A fingerprint of zero or below is only logged. Filtering still runs, so only items
      // carrying that same id remain.
      if (fingerprintId <= 0)
        _log.WarnFormat("Fingerprint is {0} for {1}", fingerprintId, trainingSession.LearningFile.ArchiveId);
      // Items are narrowed to the session's fingerprint and sorted by Id descending, so ids 3, 9,
      // 5 become 9, 5, 3.
      retval = retval.Where(c => c.FingerprintId == fingerprintId).OrderByDescending(c => c.Id).ToList();
      return retval;
    }

    /// <summary>
    /// The session is handed back through the out parameter so the caller reads its fingerprint
    /// from the same instance.
    /// </summary>
    private static List<TrainedLineItem> GetTrainedLineItems(ILineItemService lineItemService, out TrainingSession trainingSession)
    {
      trainingSession = TrainingSession.Instance;
      List<TrainedLineItem> retval;
      // Supplier training reads by supplier, DMS training by fingerprint, and no training always
      // yields an empty list; any other mode throws.
      switch (trainingSession.TrainControlMode)
      {
        case TrainControlMode.SupplierTraining:
          retval = lineItemService.GetTrainedLineItemsForSupplier(trainingSession.CurrentSupplierInTraining.Id);
          break;
        case TrainControlMode.DmsSupplierTraining:
          {
            retval = lineItemService.GetAllTrainedLineItemsForFingerprint(trainingSession.DmsFingerprint.Id);
            break;
          }
        case TrainControlMode.None:
          retval = new List<TrainedLineItem>();
          break;
        default:
          throw new System.NotSupportedException(trainingSession.TrainControlMode.ToString());
      }
      return retval;
    }

    private void control_TrainedLineItemDeleted(object sender, TrainedLineItemsDeletedEventArgs e)
    {
      try
      {
        // Any failure while reloading goes to HandleException instead of escaping the event
        // handler.
        RefreshData();
      }
      catch (System.Exception exception)
      {
        HandleException(exception, false);
      }
    }
  }

  /// <summary>
  /// Flat data for one overview row, filled by GetLineItemOverviewElements and passed to an element
  /// control's Initialize.
  /// </summary>
  public class LineItemOverviewElement
  {
    public bool Active { get; set;}
    public string LineItemType { get; set;}
    public string TrainedCells { get; set;}
    public int FileId { get; set;}
    public int Page { get; set;}
    public int TrainedLineItemId { get; set;}

    public override string ToString()
    {
      return string.Format("TrainedLineItemId: {0}, FileId: {1}, LineItemType: {2}, TrainedCells: {3}",TrainedLineItemId,FileId, LineItemType, TrainedCells);
    }
  }
}
