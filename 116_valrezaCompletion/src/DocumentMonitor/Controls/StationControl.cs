/*
 * Shows one workflow station as a row: its translated name, three document counters and bulk
 * actions for the documents at the station's processing step. Initialize binds the control to a
 * WorkstationConfigData and a user, sets button visibility from permissions and, for Root users,
 * builds the move-to-station menu. It has to run before any action, since each action filters on
 * _workstationConfigData.ProcessingStep. LoadRuntimeData pushes counter values in from outside.
 * Each confirmed action goes through a new DocumentStatusManager and then raises DataChanged,
 * while clicks on the labels, the panel or the show-documents item are forwarded as the control's
 * own Click.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.DocumentMonitor;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.FormatProvider;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Login;
using valreza.Recognition;
using valreza.Translation;
using valreza.Workflow.Admin;
using valreza.Workflow.Admin.ObservationProxy;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Domain;

namespace valreza.Completion.DocumentMonitor.Controls
{
  public partial class StationControl : ControlBaseWithServices
    
  {
    /// <summary>
    /// Set by Initialize; the station whose processing step every bulk action and move filters on.
    /// </summary>
    private WorkstationConfigData _workstationConfigData;
    /// <summary>
    /// Only filled when the user has Root permission, while the move menu is built.
    /// </summary>
    private WorkflowFullConfigData _stationSettings;
    /// <summary>
    /// Kept from Initialize so btnMoreOptions_Click can recheck Root permission on each click.
    /// </summary>
    private User _user;
    /// <summary>
    /// Null until the first LoadRuntimeData call; exposed through StatisticData.
    /// </summary>
    private DocumentProcessingStatistic _statisticData;

    /// <summary>
    /// Raised after a confirmed suspend, activate, delete or move so the owner can reload counts;
    /// not raised when the user answers No or when the action throws.
    /// </summary>
    public event EventHandler DataChanged;

    #region public members
    public DocumentProcessingStatistic StatisticData
    {
      get
      {
        return _statisticData;
      }
    }

    private void OnDataChanged()
    {
      if (DataChanged != null) { 
        DataChanged(this, new EventArgs());
      }
    }

    public WorkstationConfigData ConfigData
    {
      get
      {
        return _workstationConfigData;
      }
    }
    #endregion

    public StationControl()
    {
      InitializeComponent();
      // Runtime setup runs only outside the designer and Visual Studio; there the layout
      // container's admin colors replace the designer's fixed green, yellow and red.
      if (!DesignMode && !DebugTools.IsVisualStudio)
      {
        Color red = LayoutContainer.CurrentLayoutContainer.Admin_Red;
        Color yellow = LayoutContainer.CurrentLayoutContainer.Admin_Yellow;
        Color green = LayoutContainer.CurrentLayoutContainer.Admin_Green;
        lblActiveDocuments.ForeColor = green;
        lblStoppedDocuments.ForeColor = yellow;
        lblErrorDocuments.ForeColor = red;
        Translate();
        // Counters show "-" until LoadRuntimeData supplies values.
        ResetCounters();
      }
    }

    /// <summary>
    /// Menu items are translated by key, with their designer text as fallback; buttons and the name
    /// label are handed whole to the translation service.
    /// </summary>
    private void Translate()
    {
      inStationVerschiebenToolStripMenuItem.Text = TranslationService.Translate(TranslationKeys.Alle_verschieben,
                                                                 inStationVerschiebenToolStripMenuItem.Text);
      belegeAnzeigenToolStripMenuItem.Text = TranslationService.Translate(TranslationKeys.Belege_Anzeigen,
                                                                    belegeAnzeigenToolStripMenuItem.Text);
      TranslationService.Translate(btnSuspend);
      TranslationService.Translate(btnMoreOptions);
      TranslationService.Translate(btnDeleteAll);
      TranslationService.Translate(btnActivate);
      TranslationService.Translate(lblStationname);
    }

    #region public methods
    public void Initialize(WorkstationConfigData workstationConfigData, User user)
    {
      _user = user;
      var userRightService = new UserRightService();
      // Activate and suspend appear only for Admin users; delete-all stays hidden whatever the
      // rights.
      btnActivate.Visible = userRightService.UserHasPermission(Permissions.Admin, user);
      btnDeleteAll.Visible = false;
      btnSuspend.Visible = userRightService.UserHasPermission(Permissions.Admin, user);
      _workstationConfigData = workstationConfigData;
      // The station name is translated with the config's ToString() as key and its Name as
      // fallback.
      lblStationname.Text = TranslationService.Translate(workstationConfigData.ToString(), workstationConfigData.Name);

      // Only Root users get move targets; for anyone else the move submenu stays empty.
      if (userRightService.UserHasPermission(Permissions.Root, user))
      {
        IObservationManager observationManager = WorkflowSession.Instance.WorkflowMonitor;
        _stationSettings = observationManager.GetWorkflowConfigData("1");
        // One entry per processing step; only the first workstation of each step is used, an empty
        // list yields null and is skipped, and Input stations are not offered as targets. Each
        // item's StationId is the target step that tsItem_Click reads, and items are appended
        // without clearing earlier ones.
        foreach (KeyValuePair<int, List<WorkstationConfigData>> configDataEntry in _stationSettings.ProcessingConfigDataByStep)
        {
          WorkstationConfigData stationConfigData = configDataEntry.Value.ElementAtOrDefault(0);
          if (stationConfigData != null)
          {
            if (stationConfigData.Type == StationType2.Input)
            {
              continue;
            }
            string name = TranslationService.Translate(stationConfigData.ToString(), stationConfigData.Name);
            var tsItem = new StationItem()
            {
              StationId = stationConfigData.ProcessingStep,
              Size = new Size(156, 24),
              Text = name
            };
            tsItem.Click += tsItem_Click;
            inStationVerschiebenToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { tsItem });
          }          
        }
      }

      // For Input stations the show-documents item is removed entirely, leaving only the move
      // submenu in the context menu.
      if (workstationConfigData.Type == StationType2.Input)
      {
        belegeAnzeigenToolStripMenuItem.Enabled = false;
        belegeAnzeigenToolStripMenuItem.Visible = false;
        contextMenuStrip1.Items.Remove(belegeAnzeigenToolStripMenuItem);
      }
    }

    /// <summary>
    /// Handles every move item: after a Yes, all documents at this station's step are moved to the
    /// item's StationId step, then DataChanged is raised. Senders that are not a StationItem are
    /// ignored; failures go to HandleException.
    /// </summary>
    void tsItem_Click(object sender, EventArgs e)
    {
      try
      {
        var sItem = sender as StationItem;
        if (sItem != null)
        {
          string question = TranslationService.Translate(TranslationKeys.Verschieben_sicher_Frage);
          string caption = TranslationService.Translate(TranslationKeys.Frage);

          if (MessageBoxAdapter.Show(question, caption,
                                     MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                                     MessageBoxDefaultButton.Button1,
                                     MessageBoxOptions.DefaultDesktopOnly) == DialogResult.Yes)
          {
            var documentStatusManager = new DocumentStatusManager();
            documentStatusManager.MoveDocuments(new DocumentMonitorFilter { ProcessingSteps = new List<int> { _workstationConfigData.ProcessingStep } },
                                                 sItem.StationId);
            OnDataChanged();
          }
        }
      }
      catch (Exception err)
      {
        HandleException(err, false);
      }
    }


    /// <summary>
    /// Counts arrive as strings; only the exact text "0" becomes "-", so "0" shows "-" and "12"
    /// shows "12". The data argument's properties are read directly, so it must not be null.
    /// </summary>
    public void LoadRuntimeData(DocumentProcessingStatistic data)
    {
      _statisticData = data;
      lblActiveDocuments.Text = data.DocumentCount != "0" ? data.DocumentCount : "-";
      lblErrorDocuments.Text = data.ErrorDocumentCount != "0" ? data.ErrorDocumentCount : "-";
      lblStoppedDocuments.Text = data.HaltedDocumentCount != "0" ? data.HaltedDocumentCount : "-";
    }

    public void ResetCounters()
    {
      lblActiveDocuments.Text = "-"; 
      lblErrorDocuments.Text = "-"; 
      lblStoppedDocuments.Text = "-"; 
    }
   #endregion

    #region events
    /// <summary>
    /// After confirmation, documents at this step in Wait, LogicalDocumentIsWaiting or InProcessing
    /// are set to ManualInput, which the activate button later turns back into Wait.
    /// </summary>
    private void btnSuspend_Click(object sender, EventArgs e)
    {
      try
      {
        DialogResult result =
          MessageBoxAdapter.Show(
            TranslationService.Translate(TranslationKeys.Dokumente_anhalten_Frage, "Sind Sie sicher, dass Sie die Dokumente anhalten möchten?"), "",
            MessageBoxButtons.YesNo, MessageBoxIcon.Question,
            MessageBoxDefaultButton.Button1,
            MessageBoxOptions.DefaultDesktopOnly);
        if (result == DialogResult.Yes)
        {
          var documentStatusManager = new DocumentStatusManager();
          documentStatusManager.ChangeState(
            new DocumentMonitorFilter
              {
                ProcessingSteps = new List<int> { _workstationConfigData.ProcessingStep }, 
                States = new List<int>() {(int)DocumentStatus.Wait, (int)DocumentStatus.LogicalDocumentIsWaiting, (int)DocumentStatus.InProcessing}
              }, DocumentStatus.ManualInput);
          OnDataChanged();
        }
      }
      catch (Exception err)
      {
        HandleException(err, false);
      }
    }

    /// <summary>
    /// Moves documents in ManualInput or InProcessing back to Wait; unlike suspend,
    /// LogicalDocumentIsWaiting is not part of this filter.
    /// </summary>
    private void btnActivate_Click(object sender, EventArgs e)
    {
      try
      {
        DialogResult result =
            MessageBoxAdapter.Show(
              TranslationService.Translate(TranslationKeys.Dokumente_aktivieren_Frage, "Sind Sie sicher, dass Sie die Dokumente aktivieren möchten?"), "",
                                     MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                                     MessageBoxDefaultButton.Button1,
                                     MessageBoxOptions.DefaultDesktopOnly);

        if (result == DialogResult.Yes)
        {
          var documentStatusManager = new DocumentStatusManager();
          documentStatusManager.ChangeState(
            new DocumentMonitorFilter { ProcessingSteps = new List<int> { _workstationConfigData.ProcessingStep }, 
              States = new List<int> { (int)DocumentStatus.ManualInput, (int)DocumentStatus.InProcessing} },
            DocumentStatus.Wait);
          OnDataChanged();
        }
      }
      catch (Exception err)
      {
        HandleException(err, false);
      }
    }

    /// <summary>
    /// Marks documents in any of the four waiting, manual or processing states as
    /// DocumentDefectLogicalDeleted; both the designer and Initialize keep this button hidden.
    /// </summary>
    private void btnDeleteAll_Click(object sender, EventArgs e)
    {
      try
      {
        DialogResult result =
          MessageBoxAdapter.Show(
            TranslationService.Translate(TranslationKeys.Dokumente_löschen_Frage2, "Sind Sie sicher, dass Sie die Dokumente löschen möchten?"), "",
                                   MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                                   MessageBoxDefaultButton.Button1,
                                   MessageBoxOptions.DefaultDesktopOnly);
        if (result == DialogResult.Yes)
        {
          var documentStatusManager = new DocumentStatusManager();
          documentStatusManager.ChangeState(
            new DocumentMonitorFilter
              {
                ProcessingSteps = new List<int> { _workstationConfigData.ProcessingStep }, 
                States = new List<int>(){(int)DocumentStatus.Wait, (int)DocumentStatus.LogicalDocumentIsWaiting, 
                (int)DocumentStatus.ManualInput, (int)DocumentStatus.InProcessing}
              },
            DocumentStatus.DocumentDefectLogicalDeleted);
          OnDataChanged();
        }
      }
      catch (Exception err)
      {
        HandleException(err, false);
      }
    }

    /// <summary>
    /// The menu opens only for Root users, rechecked on every click against the stored user.
    /// </summary>
    private void btnMoreOptions_Click(object sender, EventArgs e)
    {
      try
      {
        var userRightService = new UserRightService();
        if (userRightService.UserHasPermission(Permissions.Root, _user))
        {
          // The point is in button coordinates: x = button width minus menu width right-aligns the
          // menu with the button, and y = button height puts it just below. With the designer
          // sizes 36, 23 and 214 this gives (-178, 23) before conversion to screen coordinates.
          contextMenuStrip1.Show(btnMoreOptions.PointToScreen(new Point(btnMoreOptions.Width - contextMenuStrip1.Width, btnMoreOptions.Height)));
        }
      }
      catch (Exception err)
      {
        HandleException(err, false);
      }
    }

    #region click through

    /// <summary>
    /// Child controls take the clicks themselves, so each handler here re-raises the control's own
    /// Click; clicking anywhere on the row, or choosing show documents, reaches the same Click
    /// subscribers.
    /// </summary>
    private void lblStationname_Click(object sender, EventArgs e)
    {
      OnClick(e);
    }

    private void lblActiveDocuments_Click(object sender, EventArgs e)
    {
      OnClick(e);
    }

    private void lblStoppedDocuments_Click(object sender, EventArgs e)
    {
      OnClick(e);
    }

    private void lblErrorDocuments_Click(object sender, EventArgs e)
    {
      OnClick(e);
    }

    private void belegeAnzeigenToolStripMenuItem_Click(object sender, EventArgs e)
    {
      OnClick(e);
    }

    private void flowLayoutPanel1_Click(object sender, EventArgs e)
    {
      OnClick(e);
    }
    #endregion

    #endregion

  }
}
