/*
 * Hosts the training view's four action buttons: start recognition, show the required-field
 * evaluation, save training rules and switch to completion. The click handlers read shared state
 * from the TrainingSession and WorkingObject singletons. Most handlers route any exception to
 * HandleException so that it does not leave the UI event. Recognition first resets the session
 * lock timer, then either recognizes only the selected file or resets every recognition state in
 * the viewer control. ReadOnly hides two buttons, while ShowAsReadonly only disables one.
 */
using System;
using System.Windows.Forms;
using Ninject;
using valreza.Learning.Core.IServices;
using valreza.AF.Common;
using valreza.AF.Common.Tools;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Exceptions;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Presentation.Layout;
using valreza.CaptureThis.Common.Tools;
using valreza.Translation;
using valreza.CompletionV2.WinForm;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.LearningTool.UI.ToolControls.HeaderControls;

namespace valreza.LearningTool.UI.Training
{
  public class TrainingActionButtonsControl : ControlBaseWithServices, ICanShowAsReadonly
  {
    private static readonly ILog _log = LogManager.GetLogger(typeof(TrainingActionButtonsControl));
    /// <summary>
    /// The flag is read once, when the type is initialised, and it gates the debug traces in every
    /// click handler.
    /// </summary>
    private static readonly bool _writeLineForDebug = DebugCTTools.EnableWriteLine4Debug;

    #region private fields

    private bool _readOnly = false;

    #endregion private fields
    public TrainingActionButtonsControl()
    {
      InitializeComponent();
      // InitializeComponent must run before this, because Translate writes into the buttons it
      // creates. In the designer or under Visual Studio, the German default texts stay.
      if (!DesignMode && !DebugTools.IsVisualStudio)
      {
        Translate();
        ToolTipLayoutUpdater.SetDefaultLayout(toolTipForButtons);
      }
    }

    #region translation

    private void Translate()
    {
      btnStartRecognition.Text = TranslationService.Translate(TranslationKeys.Erkennung_starten);
      toolTipForButtons.SetToolTip(btnStartRecognition, TranslationService.Translate(TranslationKeys.Dokumente_erkennen_lassen));
      
      btnShowDecisionStates.Text = TranslationService.Translate(TranslationKeys.Auswertung_Pflichtfelder);
      toolTipForButtons.SetToolTip(btnShowDecisionStates, TranslationService.Translate(TranslationKeys.Training_StatistikAnzeigen_ToolTip));

      btnTrainDocument.Text = TranslationService.Translate(TranslationKeys.Trainingsregeln_speichern);
      toolTipForButtons.SetToolTip(btnTrainDocument, TranslationService.Translate(TranslationKeys.Training_Dokument_trainieren_ToolTip));

      btnCompleteDocument.Text = TranslationService.Translate(TranslationKeys.Zur_Erfassung_wechseln);
      toolTipForButtons.SetToolTip(btnCompleteDocument, TranslationService.Translate(TranslationKeys.Training_Dokument_erfassen_ToolTip));
    }
    #endregion translation

    #region properties
    /// <summary>
    /// These properties give direct access to the button instances that InitializeComponent
    /// creates.
    /// </summary>
    public DevExpress.XtraEditors.SimpleButton BtnStartRecognition
    {
      get { return btnStartRecognition; }
    }

    public DevExpress.XtraEditors.SimpleButton BtnShowDecisionStates
    {
      get { return btnShowDecisionStates; }
    }

    public DevExpress.XtraEditors.SimpleButton BtnTrainDocument
    {
      get { return btnTrainDocument; }
    }

    public DevExpress.XtraEditors.SimpleButton BtnCompleteDocument
    {
      get { return btnCompleteDocument; }
    }
    #endregion properties

    #region private methods

    /// <summary>
    /// Passes the session's current archive id to TrainingToCompletionHelper. A null, empty or
    /// whitespace id only logs a warning and does nothing else.
    /// </summary>
    private void btnCompleteDocument_Click(object sender, EventArgs e)
    {
     if (_writeLineForDebug)
      {
        DebugCTTools.WriteLine4Debug("".PadRight(80, '>'));
        DebugCTTools.WriteLine4Debug("TrainingActionButtonsControl.btnCompleteDocument_Click");
        DebugCTTools.BreakIfDebuggerIsAttachedAndShortcutIsPressed();
      }
      try
      {
        var archiveId = TrainingSession.Instance.CurrentArchiveId;
        if (string.IsNullOrWhiteSpace(archiveId))
        {
          _log.WarnFormat("btnCompleteDocument_Click ArchiveId is empty");
          return;
        }
        TrainingToCompletionHelper.CompleteDocument(archiveId);
      }
      catch (Exception exception)
      {
        HandleException(exception);
      }
    }
    #endregion

    /// <summary>
    /// GetOrCreateForm reuses the form registered as "StatisticForm" if one exists, so repeated
    /// clicks refresh its title and raise it instead of opening a new window.
    /// </summary>
    private void BtnShowDecisionStates_Click(object sender, EventArgs e)
    {
      if (_writeLineForDebug)
      {
        DebugCTTools.WriteLine4Debug("".PadRight(80, '>'));
        DebugCTTools.WriteLine4Debug("TrainingActionButtonsControl.BtnShowDecisionStates_Click");
        DebugCTTools.BreakIfDebuggerIsAttachedAndShortcutIsPressed();
      }
      try
      {
        var frm = ActiveFormController.Instance.GetOrCreateForm("StatisticForm", typeof(StatisticForm));
        frm.Text = TrainingSession.Instance.GetStatisticText();
        frm.Show();
        frm.BringToFront();
      }
      catch (Exception exception)
      {
        HandleException(exception);
      }
    }
    /// <summary>
    /// The button stays disabled while recognition runs, to block a second start. The finally block
    /// re-enables it even after a failure, and passing true bypasses
    /// DisableRecognitionOnTrainingAction.
    /// </summary>
    private void btnStartRecognition_Click(object sender, EventArgs e)
    {
      if (_writeLineForDebug)
      {
        DebugCTTools.WriteLine4Debug("".PadRight(80, '>'));
        DebugCTTools.WriteLine4Debug("TrainingActionButtonsControl.btnStartRecognition_Click");
      }

      try
      {
        btnStartRecognition.Enabled = false;
        RecognizeAndShow(true);
      }
      catch (Exception exception)
      {
        HandleException(exception);
      }
      finally
      {
        btnStartRecognition.Enabled = true;
      }
    }

    /// <summary>
    /// With the default false, recognition runs only when DisableRecognitionOnTrainingAction is
    /// off. The lock timer is reset in either case, and exceptions are handled here, not passed to
    /// the caller.
    /// </summary>
    public void RecognizeAndShow(bool forceRecognition = false)
    {
      try
      {
        TrainingSession.Instance.ResetAndStartLockTimer();
        if (forceRecognition || !TrainingSession.Instance.DisableRecognitionOnTrainingAction)
        {
          RecognizeCurrentFile();
        }
      }
      catch (Exception exception)
      {
        HandleException(exception);
      }
    }

    /// <summary>
    /// Old regions are cleared first, so that earlier results are not shown next to the new ones.
    /// </summary>
    private void RecognizeCurrentFile()
    {
      TrainingSession.Instance.ResetAndStartLockTimer();
      WorkingObject.Instance.Viewer.ClearRegions();
      var currentFile = TrainingSession.Instance.LearningFile;
      // For example, when a file is loaded and RecognizeOnlyCurrentSelectedFile is true, a
      // one-element list with its ArchiveId is recognized. When there is no file or the flag is
      // off, all recognition states are reset instead.
      if (currentFile != null && TrainingSession.Instance.RecognizeOnlyCurrentSelectedFile)
      {
        var files = new System.Collections.Generic.List<string>() { currentFile.ArchiveId };
        WorkingObject.Instance.ViewerControl.RecognizeDocuments(files);
      }
      else
      {
        WorkingObject.Instance.ViewerControl.ResetAllRecognitionStates();
      }
    }

    /// <summary>
    /// A right-click opens the recognition options menu, while a left-click still goes through the
    /// Click handler.
    /// </summary>
    private void btnStartRecognition_MouseDown(object sender, MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Right)
      {
        RecStarterContextMenueHelper.ShowRecOptions();
      }
    }

    private void btnTrainDocument_Click(object sender, EventArgs e)
    {
      if (_writeLineForDebug)
      {
        DebugCTTools.WriteLine4Debug("".PadRight(80, '>'));
        DebugCTTools.WriteLine4Debug("TrainingActionButtonsControl.btnTrainDocument_Click");
        DebugCTTools.BreakIfDebuggerIsAttachedAndShortcutIsPressed();
      }

      // The handler's only action is to log activity through an ILoginLogService, which is
      // resolved from the Ninject kernel on each click.
      IoC_Kernel.Kernel.Instance.Get<ILoginLogService>().LogActivity();
    }

    #region properties
    public bool ReadOnly
    {
      get
      {
        return _readOnly;
      }
      // Only the completion and training buttons are hidden. The recognition and statistics
      // buttons stay visible.
      set
      {
        _readOnly = value;
        btnCompleteDocument.Visible = !value;
        btnTrainDocument.Visible = !value;
      }
    }
    #endregion properties

    #region ICanShowAsReadonly

    /// <summary>
    /// The training button is disabled but stays visible. _readOnly is not touched, so this setting
    /// and ReadOnly act independently.
    /// </summary>
    public void ShowAsReadonly(bool showAsReadonly)
    {
      btnTrainDocument.Enabled = !showAsReadonly;
    }
    #endregion ICanShowAsReadonly

    #region Component Designer generated code

    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      // The components container owns the tooltip, so disposing it releases the tooltip as well.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.btnStartRecognition = new DevExpress.XtraEditors.SimpleButton();
      this.btnShowDecisionStates = new DevExpress.XtraEditors.SimpleButton();
      this.btnTrainDocument = new DevExpress.XtraEditors.SimpleButton();
      this.btnCompleteDocument = new DevExpress.XtraEditors.SimpleButton();
      this.toolTipForButtons = new System.Windows.Forms.ToolTip(this.components);
      this.SuspendLayout();
      // 
      // btnStartRecognition
      // 
      this.btnStartRecognition.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this.btnStartRecognition.Appearance.Font = new System.Drawing.Font("Arial Rounded MT Bold", 9.75F);
      this.btnStartRecognition.Appearance.Options.UseFont = true;
      this.btnStartRecognition.Location = new System.Drawing.Point(382, 2);
      this.btnStartRecognition.Name = "btnStartRecognition";
      this.btnStartRecognition.Size = new System.Drawing.Size(147, 34);
      this.btnStartRecognition.TabIndex = 26;
      this.btnStartRecognition.TabStop = false;
      this.btnStartRecognition.Text = "Erkennung starten";
      this.btnStartRecognition.Click += new System.EventHandler(this.btnStartRecognition_Click);
      this.btnStartRecognition.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnStartRecognition_MouseDown);
      // 
      // btnShowDecisionStates
      // 
      this.btnShowDecisionStates.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this.btnShowDecisionStates.Appearance.Font = new System.Drawing.Font("Arial Rounded MT Bold", 9.75F);
      this.btnShowDecisionStates.Appearance.Options.UseFont = true;
      this.btnShowDecisionStates.Location = new System.Drawing.Point(182, 2);
      this.btnShowDecisionStates.Name = "btnShowDecisionStates";
      this.btnShowDecisionStates.Size = new System.Drawing.Size(194, 34);
      this.btnShowDecisionStates.TabIndex = 23;
      this.btnShowDecisionStates.TabStop = false;
      this.btnShowDecisionStates.Text = "Auswertung Pflichtfelder";
      this.btnShowDecisionStates.Click += new System.EventHandler(this.BtnShowDecisionStates_Click);
      // 
      // btnTrainDocument
      // 
      this.btnTrainDocument.Anchor = System.Windows.Forms.AnchorStyles.Right;
      this.btnTrainDocument.Appearance.Font = new System.Drawing.Font("Arial Rounded MT Bold", 9.75F);
      this.btnTrainDocument.Appearance.Options.UseFont = true;
      this.btnTrainDocument.Location = new System.Drawing.Point(510, 2);
      this.btnTrainDocument.Name = "btnTrainDocument";
      this.btnTrainDocument.Size = new System.Drawing.Size(186, 34);
      this.btnTrainDocument.TabIndex = 16;
      this.btnTrainDocument.TabStop = false;
      this.btnTrainDocument.Text = "Trainingsregeln speichern";
      this.btnTrainDocument.Click += new System.EventHandler(this.btnTrainDocument_Click);
      // 
      // btnCompleteDocument
      // 
      this.btnCompleteDocument.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this.btnCompleteDocument.Appearance.Font = new System.Drawing.Font("Arial Rounded MT Bold", 9.75F);
      this.btnCompleteDocument.Appearance.Options.UseFont = true;
      this.btnCompleteDocument.Location = new System.Drawing.Point(3, 2);
      this.btnCompleteDocument.Name = "btnCompleteDocument";
      this.btnCompleteDocument.Size = new System.Drawing.Size(173, 34);
      this.btnCompleteDocument.TabIndex = 27;
      this.btnCompleteDocument.TabStop = false;
      this.btnCompleteDocument.Text = "Zur Erfassung wechseln";
      this.btnCompleteDocument.Click += new System.EventHandler(this.btnCompleteDocument_Click);
      // 
      // TrainingActionButtonsControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.btnCompleteDocument);
      this.Controls.Add(this.btnStartRecognition);
      this.Controls.Add(this.btnTrainDocument);
      this.Controls.Add(this.btnShowDecisionStates);
      this.MinimumSize = new System.Drawing.Size(612, 40);
      this.Name = "TrainingActionButtonsControl";
      this.Size = new System.Drawing.Size(699, 40);
      this.ResumeLayout(false);
    }

    private DevExpress.XtraEditors.SimpleButton btnStartRecognition;
    private DevExpress.XtraEditors.SimpleButton btnShowDecisionStates;
    private DevExpress.XtraEditors.SimpleButton btnTrainDocument;
    private DevExpress.XtraEditors.SimpleButton btnCompleteDocument;
    private System.Windows.Forms.ToolTip toolTipForButtons;

    #endregion Component Designer generated code
  }
}
