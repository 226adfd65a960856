/*
 * Implements a WinForms completion field that collects several document regions for one linked
 * field, each shown in its own SearchRegionControl stacked in a panel. One region control is the
 * selected one. SetText writes into it and keeps a matching text/region/page entry in a parallel
 * list, and highlighting and colouring apply to it. Clicking a region's text selects it and draws
 * its rectangle on the image viewer. LoadData empties the panel down to one fresh region, binds
 * the field's document field through FieldCompletionController and seeds the text according to a
 * status. FieldValueChanged is raised from SetText, from region text edits and on leaving, and an
 * EventController switches these raises off while Reset rebuilds the panel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.AF.Presentation.SplashScreen;
using valreza.CaptureThis.Common.Lookup.Completion;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Recognition;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using valreza.CompletionV2.Common;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm.Base.Validations;
using valreza.CompletionV2.WinForm.Layout;
using valreza.CompletionV2.WinForm.Programmability;
using valreza.CompletionV2.WinForm.Properties;
using valreza.Core.Events;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Completion.Validation;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using Ninject;
using valreza.Workflow.Core;
using IoC = valreza.AF.Common.IoC_Kernel.Kernel;

namespace valreza.CompletionV2.WinForm.Controls
{
  public class MultiSearchRegionControl : ControlBase, IFieldCompletionControl, ICanBeHighlighted
  {
    /// <summary>
    /// Logger used by FocusInputControl for its debug output.
    /// </summary>
    private static readonly valreza.AF.Common.Logging.ILog _log = LogManager.GetLogger(typeof(RichTextControlWPF));
    /// <summary>
    /// Holds the linked field, the bound document field, behaviour and validity state; most
    /// properties below only forward to it.
    /// </summary>
    private readonly FieldCompletionController _fieldCompletionController = new FieldCompletionController();
    /// <summary>
    /// One entry per region control that has received text through SetText; IsEmpty and
    /// GetRegionsAsRecognitionResults read only this list, not the controls' current texts.
    /// </summary>
    private readonly TextWithRegionAndPageList _textWithRegionAndPageList = new TextWithRegionAndPageList();

    /// <summary>
    /// Taken from LoadData, so DisableForCompletion needs LoadData to have run first.
    /// </summary>
    private ErrorProvider _errorProvider;
    /// <summary>
    /// Target of SetText, SetForeColor, SetBackColorByValidationStatus and
    /// GetRegionsForHighlighting; Reset and SearchRegion_Remove replace it so that it points at a
    /// control still in the panel.
    /// </summary>
    private SearchRegionControl _selectedSearchRegionControl;
    /// <summary>
    /// Counts regions added since the last Reset and never goes down on removal, so generated
    /// control names stay distinct; it also sets the tab-index base.
    /// </summary>
    private int _panelCount;
    /// <summary>
    /// Gates OnFieldValueChanged, text-change events and validation updates; Reset turns it off
    /// while it rebuilds the panel.
    /// </summary>
    private readonly IEventController _eventController;

    /// <summary>
    /// Resolved only outside Visual Studio and used when leaving the field to decide whether
    /// validity may become ValidatedByUser.
    /// </summary>
    private readonly ICanStatusBeChangedEngine _canStatusBeChangedEngine;

    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Panel pnlLabel;
    private System.Windows.Forms.Label lblFieldname;
    private System.Windows.Forms.ToolTip developerInfoToolTip;
    private valreza.CaptureThis.Common.Presentation.CaptureThisIconButton btnAddRegion;
    private System.Windows.Forms.Panel pnlSearchRegions;

    /// <summary>
    /// At runtime the constructor creates the first region control and selects it, so SetText has a
    /// target before LoadData runs; in the designer the panel stays empty.
    /// </summary>
    public MultiSearchRegionControl()
    {
      this.InitializeComponent();

      if ((!this.DesignMode) && (!DebugTools.IsVisualStudio))
      {
        _panelCount = 0;
        _selectedSearchRegionControl = this.AddSearchRegionControl();
        Behavior = CompletionFieldBehavior.SelectAlwaysIfNotSafe;
        Validity = ValidityContainer.SafeByCompletion;
      }

      if (!DebugTools.IsVisualStudio)
      {
        _canStatusBeChangedEngine = IoC.Instance.Get<ICanStatusBeChangedEngine>();
      }


      _eventController = new EventController(this, "");
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Bindable(false)]
    public Field LinkedField { get => _fieldCompletionController.LinkedField; set => _fieldCompletionController.LinkedField = value; }

    /// <summary>
    /// Reads LinkedField without a null check, so callers need a linked field to be set.
    /// </summary>
    public string InternalNameOfField
    {
      get
      {
        return LinkedField.InternalName;
      }
    }

    [Browsable(true)]
    [Category(@"Daten")]
    public string FieldName { get => _fieldCompletionController.FieldName; }

    public RecognitionSource RecognitionSource { get => _fieldCompletionController.RecognitionSource; }

    public bool AreInputControlsEnabled { get => true; }

    public string CompletionText { get => ""; }

    public List<ICompletionEvents> CompletionEvents { get => new List<ICompletionEvents>(); }

    public object CompletionInternalValue { get => CompletionText; }

    /// <summary>
    /// False while no field is linked.
    /// </summary>
    public bool OcrSelectEnabled { get => LinkedField?.AllowOcrSelect ?? false; }

    /// <summary>
    /// The doctype display name when one exists, otherwise FieldName.
    /// </summary>
    public string Context { get => GetDisplayName(); }

    public string ValidationInfoText { get; set; }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Bindable(false)]
    public ValidityContainer Validity
    {
      get => _fieldCompletionController.Validity;
      set { }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Bindable(false)]
    public bool DocumentLoaded { get => _fieldCompletionController.DocumentLoaded; set => _fieldCompletionController.DocumentLoaded = value; }

    public CompletionFieldBehavior Behavior { get => _fieldCompletionController.Behavior; set => _fieldCompletionController.Behavior = value; }

    public bool Initialized { get; private set; }

    public int FieldId { get => LinkedField.Id; }

    /// <summary>
    /// Comes from the bound document field; it is Rectangle.Empty before LoadData binds one, and
    /// Page is -1 in that case.
    /// </summary>
    public Rectangle RegionOnImage { get => _fieldCompletionController.DocumentField?.Region ?? Rectangle.Empty; }

    public int Page { get => _fieldCompletionController.DocumentField?.Page ?? -1; }

    public int ValuePage
    {
      get
      {
        return Page;
      }
    }

    public Rectangle ValueRegion
    {
      get
      {
        return RegionOnImage;
      }
    }

    /// <summary>
    /// The explicit interface members from here on forward straight to the matching Control members
    /// of the base class.
    /// </summary>
    bool ICompletionControl.Visible { get => base.Visible; set => base.Visible = value; }

    bool IControl.IsDisposed { get => base.IsDisposed; }

    int IControl.TabIndex { get => base.TabIndex; set => base.TabIndex = value; }

    bool IControl.TabStop { get => base.TabStop; set => base.TabStop = value; }

    System.Drawing.Point IControl.Location { get => base.Location; set => base.Location = value; }

    Region IControl.Region { get => base.Region; set => base.Region = value; }

    int IControl.Top { get => base.Top; set => base.Top = value; }

    int IControl.Width { get => base.Width; set => base.Width = value; }

    int IControl.Height { get => base.Height; set => base.Height = value; }

    int IControl.Bottom { get => base.Bottom; }

    int IControl.Left { get => base.Left; set => base.Left = value; }

    Control IControl.TopLevelControl { get => base.TopLevelControl; }

    bool IControl.UseWaitCursor { get => base.UseWaitCursor; set => base.UseWaitCursor = value; }

    bool IControl.Visible { get => base.Visible; set => base.Visible = value; }

    bool IControl.IsHandleCreated { get => base.IsHandleCreated; }

    string IControl.Name { get => base.Name; set => base.Name = value; }

    Control IControl.Parent { get => base.Parent; set => base.Parent = value; }

    Padding IControl.Margin { get => base.Margin; set => base.Margin = value; }

    public event FieldValueChangedEventHandler FieldValueChanged;

    public event ValidityChangedEventHandler ValidityChanged;

    /// <summary>
    /// Call order matters here. Reset comes first, so any regions from a previous document are
    /// dropped before the document field is bound and seeded. With an empty FieldName the method
    /// returns after Reset, leaving Initialized false and no document field bound.
    /// </summary>
    public void LoadData(DocumentContainer container, ErrorProvider errorProvider)
    {
      if (container == null)
      {
        throw new ArgumentNullException(nameof(container));
      }

      if (_fieldCompletionController.LinkedField == null)
      {
        throw new OperationCanceledException("No linked Field");
      }

      this.Reset();

      _errorProvider = errorProvider;

      if (string.IsNullOrEmpty(_fieldCompletionController.FieldName))
        return;

      _fieldCompletionController.DocumentField = container.GetOrCreateDocumentField(_fieldCompletionController.LinkedField);
      _fieldCompletionController.RecognitionSource = _fieldCompletionController.DocumentField.RecognitionSource;

      // The latest document version forces PreSetAlways. Any other version passes
      // RecognizeIfPreFilled, which lets SetControlsEnabledAndText use the controller's own
      // status.
      DarkStatus preSetStatus = DarkStatus.RecognizeIfPreFilled;
      if (container.Header.IsLatestDocumentVersion)
      {
        preSetStatus = DarkStatus.PreSetAlways;
      }


      SetControlsEnabledAndText(true, null, preSetStatus, _fieldCompletionController.DocumentField.Text, _fieldCompletionController.DocumentField.Page, _fieldCompletionController.DocumentField.Region);
      lblFieldname.Text = this.GetDisplayName();
      Validity = _fieldCompletionController.DocumentField.Validity;
      this.Initialized = true;
    }

    /// <summary>
    /// Events stay off while the controls are rebuilt, so removing and re-adding regions raises no
    /// FieldValueChanged. The finally block turns them on again even if the rebuild throws.
    /// </summary>
    public void Reset()
    {
      try
      {
        this._eventController.DisableEvents();

        // ToList takes a copy first because RemoveSearchRegion removes from the same Controls
        // collection being walked.
        foreach (SearchRegionControl control in pnlSearchRegions.Controls.Cast<SearchRegionControl>().ToList())
        {
          RemoveSearchRegion(control);
        }

        // The counter restarts, so the new single region gets suffix 1 and tab index 5.
        _panelCount = 0;
        _selectedSearchRegionControl = this.AddSearchRegionControl();

        _fieldCompletionController.Reset();
      }
      finally
      {
        this._eventController.EnableEvents();
      }

      Initialized = false;
      Validity = new ValidityContainer(ValiditySource.DataEntry);
      this.ValidationInfoText = string.Empty;
      // Colours the newly created selected region from the current validity and behaviour.
      this.SetBackColorByValidationStatus();
    }

    public void OnDoctypeChanged()
    {
      lblFieldname.Text = GetDisplayName();
    }

    public bool IsEmpty()
    {
      return (_textWithRegionAndPageList == null) || (!_textWithRegionAndPageList.Any());
    }

    /// <summary>
    /// Skips entries with no quick OCR items or with blank text. For example, an entry "ABC" with
    /// three quick items and an entry with empty text yield one result whose OCR line holds three
    /// inner items.
    /// </summary>
    public List<RecognitionResult> GetRegionsAsRecognitionResults()
    {
      List<RecognitionResult> ret = new List<RecognitionResult>();

      IEnumerable<TextWithRegionAndPage> regions = _textWithRegionAndPageList.Where(x => (x.OcrItemsQuick != null) && !string.IsNullOrWhiteSpace(x.Text));
      foreach (TextWithRegionAndPage regionItem in regions)
      {
        RecognitionResult recognitionResult = new RecognitionResult(RecognitionSource.Manual, LinkedField.Id, LinkedField.Name, LinkedField.InternalName)
        {
          Text = regionItem.Text,
          OriginalText = regionItem.Text,
          Region = regionItem.Region,
          Page = regionItem.Page,
          Attributes = new List<valreza.AF.Common.PageOcr.OcrItem>()
        };

        valreza.AF.Common.PageOcr.OcrItem ocrLine = new AF.Common.PageOcr.OcrItem()
        {
          Page = regionItem.Page,
          Region = regionItem.Region,
          Text = regionItem.Text,
          InnerItems = new List<valreza.AF.Common.PageOcr.OcrItem>()
        };

        foreach (valreza.AF.Common.PageOcr.Quick.OcrItemQuick ocrLineQuickItem in regionItem.OcrItemsQuick)
        {
          valreza.AF.Common.PageOcr.OcrItem ocrAttribute = new AF.Common.PageOcr.OcrItem()
          {
            Region = ocrLineQuickItem.ItemRegion,
            ItemRegion = ocrLineQuickItem.ItemRegion,
            Text = ocrLineQuickItem.Text,
            Line = ocrLineQuickItem.Line,
            Page = ocrLineQuickItem.Page
          };
          ocrLine.InnerItems.Add(ocrAttribute);
        }

        // The same OCR line object is both the linked item and the only attribute of the result.
        recognitionResult.LinkedOcrItem = ocrLine;
        recognitionResult.Attributes.Add(ocrLine);
        ret.Add(recognitionResult);
      }

      return ret;
    }

    /// <summary>
    /// The lookup result parameter is not used; alternatives are passed as null.
    /// </summary>
    public void SetText(string text, object internalValue, LookupViewResultForCompletion lookupViewResult = null)
    {
      var setTextContainer = SetTextContainer.Create(text, null, internalValue);
      this.SetText(setTextContainer);
    }

    public void SetText(string textToSet, List<string> alternatives, object internalValue, Rectangle region = new Rectangle(), int page = 0, ValidityContainer validity = null, bool disableEvents = true, bool disableValidation = false, bool fromOcrSelect = false)
    {
      var setTextContainer = SetTextContainer.Create(textToSet, alternatives, internalValue, region, page, validity, disableEvents, disableValidation, fromOcrSelect);
      this.SetText(setTextContainer);
    }

    public void SetText(SetTextContainer setTextContainer)
    {
      if (setTextContainer == null)
      {
        throw new ArgumentNullException(nameof(setTextContainer));
      }

      // Blank text is dropped once any region entry exists, so a blank value clears the field only
      // while the list is empty (as right after Reset).
      string textToSet = setTextContainer.Text;
      if (string.IsNullOrWhiteSpace(textToSet) && _textWithRegionAndPageList.Count > 0)
      {
        return;
      }

      SearchRegionControl searchRegionControl = _selectedSearchRegionControl;
      // Compared before the control is updated; when the selected region already shows this text,
      // no FieldValueChanged is raised.
      bool changed = !searchRegionControl.Text.Equals(textToSet);

      TextWithRegionAndPage textWithRegionAndPage = new TextWithRegionAndPage(textToSet, setTextContainer.Page, setTextContainer.Region, setTextContainer.OcrItemsQuick);

      // The entry previously held by the selected control is taken out first, so the list never
      // keeps a stale copy for that control.
      _textWithRegionAndPageList.Remove(searchRegionControl.TextWithRegionAndPage);
      searchRegionControl.SetText(textWithRegionAndPage);
      // Every accepted call replaces the entry the selected region held before, so the list holds
      // one entry per region, and RemoveSearchRegion takes out only the entry the removed control
      // holds.
      _textWithRegionAndPageList.Add(textWithRegionAndPage);

      _fieldCompletionController.SetCompletionResult(textToSet);
      Validity = ValidityContainer.SafeByCompletion;

      if (changed)
      {
        // For the region named ReceiverRegion, a loading splash screen is shown while the event
        // handlers run and is closed once the raise returns.
        if (LinkedField.InternalName.Equals("ReceiverRegion"))
        {
          LoadingSplashScreen.ShowSplashScreen();
          LoadingSplashScreen.SetStatus("Empfängerermittlung wird ausgeführt", 0, true);
          this.OnFieldValueChanged();
          LoadingSplashScreen.CloseForm();
        }
        else
        {
          this.OnFieldValueChanged();
        }


      }
    }

    /// <summary>
    /// Nothing happens without both fields, and the target is matched by Name rather than by Id.
    /// </summary>
    public void SetTextIfFieldIsSet(string text, object internalValue, Field field, bool overrideExistingValues = true, bool clearExistingValues = false, ValidityContainer validity = null)
    {
      if (field == null)
      {
        return;
      }

      if (LinkedField == null)
      {
        // no value determined at the moment
        return;
      }

      if (LinkedField.Name != field.Name)
      {
        // Field is no target for set othervalue
        return;
      }

      if (_fieldCompletionController.LinkedField != null)
      {
        if (overrideExistingValues || string.IsNullOrWhiteSpace(GetText()))
          this.SetText(text, internalValue);
      }
    }

    public string GetText()
    {
      return "";
    }

    /// <summary>
    /// Clears only when disabling, and only when forced or the value is not safe; otherwise it just
    /// recolours the selected region. Through SetText, the empty text is applied only while no
    /// region entry exists.
    /// </summary>
    public void DisableForCompletion(bool disable, bool force = false)
    {
      bool forceDisable = disable && (force || !Validity.IsSafe());
      if (forceDisable)
      {
        SetText(string.Empty, null);
        _errorProvider.SetError(this, "");
      }
      else
      {
        SetBackColorByValidationStatus();
      }
    }

    /// <summary>
    /// Returns false only when no region control is selected.
    /// </summary>
    public bool FocusInputControl()
    {
      SearchRegionControl searchRegionControl = _selectedSearchRegionControl;
      if (searchRegionControl!= null)
      {
        _log.DebugFormat("FocusInputControl: {0}", this.FieldName);
        searchRegionControl.Select();
        searchRegionControl.Focus();
        return true;
      }
      return false;
    }

    /// <summary>
    /// Returns exactly one region, taken from the selected control and coloured by the layout
    /// factory for the current Validity and Behavior. FromFocusedControl is true while focus is
    /// anywhere inside this control.
    /// </summary>
    public ICollection<HighlightRegion> GetRegionsForHighlighting()
    {
      var behaviorChange = IoC.Instance.Get<ILayoutForValidityStateFactory>().Create(Validity, Behavior);

      List<HighlightRegion> regions = new List<HighlightRegion>();
      TextWithRegionAndPage textWithRegionAndPage = _selectedSearchRegionControl.TextWithRegionAndPage;
      HighlightRegion highlightRegion = new HighlightRegion(textWithRegionAndPage.Text, textWithRegionAndPage.Region, behaviorChange.Color, textWithRegionAndPage.Page);
      highlightRegion.MustBeVisible = true;
      highlightRegion.FromFocusedControl = this.ContainsFocus;
      regions.Add(highlightRegion);
      return regions;
    }

    /// <summary>
    /// Suppressed while events are disabled or the document is still loading, so SetText calls made
    /// during loading raise nothing. The arguments come from the controller's completion values,
    /// not from the region controls.
    /// </summary>
    public void OnFieldValueChanged()
    {
      if (!_eventController.AreEventsEnabled)
        return;

      if (!CompletionSession.Instance.IsDocumentLoadingFinished)
        return;


      FieldValueChanged?.Invoke(this, new FieldValueChangedEventArgs(this.LinkedField, _fieldCompletionController.ValuePage, _fieldCompletionController.TextFromCompletion, _fieldCompletionController.InternalCompletionValue, true, false, Validity, _fieldCompletionController.DocumentField));
    }

    public bool CanLeaveControl()
    {
      return true;
    }

    /// <summary>
    /// Selection is wanted only when the value is not safe and the behaviour requires a safe value.
    /// </summary>
    public bool ShouldBeSelected()
    {
      return !Validity.IsSafe() && CompletionFieldBehaviorAnalyzer.MustBeSafe(Behavior);
    }

    protected override void OnLeave(EventArgs e)
    {
      // ReceiverRegion already raises its change from SetText behind a splash screen, so leaving
      // does not raise it again.
      if (!LinkedField.InternalName.Equals("ReceiverRegion"))
      {
        OnFieldValueChanged();
      }

      ValidateOnLeaving(ValidationExecutionReason.FieldLeaving);
      // Cleared after validation so that OnEnter of the next field sets its own field.
      CompletionSession.Instance.CurrentSelectedField = null;
      base.OnLeave(e);
    }

    protected override void OnGotFocus(EventArgs e)
    {
      base.OnGotFocus(e);
      this.HighlightRegionOnViewer();
    }

    protected override void OnEnter(EventArgs e)
    {
      base.OnEnter(e);
      // Registers this control as current with the next-control engine and the session, the
      // counterpart of the reset in OnLeave.
      CompletionSession.Instance.SelectNextControlEngine?.SetCurrentControl(this);
      CompletionSession.Instance.CurrentSelectedField = this.LinkedField;
    }

    public ValidationResult ValidateContent(ValidationExecutionReason validationExecutionReason)
    {
      // The result depends only on the context and on whether the behaviour requires a safe value,
      // not on any region text.
      return new ValidationResult(this.Context, CompletionFieldBehaviorAnalyzer.MustBeSafe(Behavior));
    }

    protected override void OnValidating(CancelEventArgs e)
    {
      // Nothing is validated before LoadData has bound a document field.
      if (this._fieldCompletionController.DocumentField == null)
        return;

      // Validating with reason None means the leaving flag is false, so this path can mark the
      // value unsafe but never ValidatedByUser; afterwards the parent is asked to validate its
      // input when it supports that.
      this.ValidateOnLeaving(ValidationExecutionReason.None);

      (this.Parent as ICanValidateInput)?.ValidateInput(false);
    }

    private void ValidateOnLeaving(ValidationExecutionReason validationExecutionReason)
    {
      ValidationResult res = ValidateContent(validationExecutionReason);
      ValidationAfterTextChanged(res, validationExecutionReason == ValidationExecutionReason.FieldLeaving);
    }

    /// <summary>
    /// Runs only while events are enabled. A committable result moves validity to ValidatedByUser
    /// only when leaving and the status engine allows it; a non-committable one sets Unsafe from
    /// data entry.
    /// </summary>
    private void ValidationAfterTextChanged(ValidationResult res, bool leaving)
    {
      if (_eventController.AreEventsEnabled)
      {
        if (res.CanCommit)
        {
          if (leaving && _canStatusBeChangedEngine.CanBeChangedByValidation(this._fieldCompletionController.LinkedField, this.Validity, ValidityContainer.ValidatedByUser))
          {
            Validity = ValidityContainer.ValidatedByUser;
          }
        }
        else
        {
          Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.DataEntry);
        }
      }
    }

    private string GetDisplayName()
    {
      if (this.LinkedField != null)
      {
        DoctypeDisplaySetting displaySetting = CompletionSession.Instance.CompletionService.GetDoctypeDisplaySettingForField(LinkedField.Id);
        if (displaySetting != null)
          return displaySetting.DisplayName;
      }

      return FieldName;
    }

    private void SetBackColorByValidationStatus()
    {
      ILayoutForValidityStateFactory layoutForStatusFactory = IoC.Instance.Get<ILayoutForValidityStateFactory>();
      LayoutForValidityState layoutForValidityState = layoutForStatusFactory.Create(Validity, Behavior);

      _selectedSearchRegionControl.SetBackColor(layoutForValidityState.Color);
    }

    /// <summary>
    /// The controller's status is used only when preSetStatus is RecognizeIfPreFilled; any other
    /// preSetStatus forces PreSetAlways. For example, a latest-version document always takes the
    /// green PreSetAlways branch.
    /// </summary>
    private void SetControlsEnabledAndText(bool setText, List<string> alternatives, DarkStatus preSetStatus, string text, int page, Rectangle region)
    {
      DarkStatus status = _fieldCompletionController.MustSetText();

      if (preSetStatus != DarkStatus.RecognizeIfPreFilled)
      {
        status = DarkStatus.PreSetAlways;
      }

      switch (status)
      {
        case DarkStatus.RecognizeAlways:
          SetForeColor(Color.Black);
          if (setText)
            this.SetText(text, alternatives, null, region, page);
          Enabled = true;
          break;
        case DarkStatus.PreSetAlways:
          SetForeColor(Color.Green);
          if (setText)
            this.SetText(text, alternatives, null, region, page);

          Enabled = true;
          break;
        // Sets empty text but keeps the region and page of the document field.
        case DarkStatus.RecognizeIfPreFilled:
          SetForeColor(Color.Black);
          if (setText)
            this.SetText(string.Empty, null, null, region, page);

          Enabled = true;
          break;
        // The text is set, and then the whole control is disabled.
        case DarkStatus.RecognizeNever:
          SetForeColor(Color.Black);
          if (setText)
            SetText(text, alternatives, null, region, page);

          Enabled = false;
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// Only the selected region gets the colour; other region controls keep theirs.
    /// </summary>
    private void SetForeColor(Color color)
    {
      _selectedSearchRegionControl.ForeColor = color;
    }

    /// <summary>
    /// Reports the edited region's text and, as alternatives, the texts of all region controls in
    /// panel order, including the edited one. The page is -1 and no validity is sent.
    /// </summary>
    private void RtbTextBlockOnTextChanged(object sender)
    {
      if (!_eventController.AreEventsEnabled)
        return;
      string text = (sender as SearchRegionControl)?.Text;

      List<string> alternatives = new List<string>();
      foreach (SearchRegionControl sc in pnlSearchRegions.Controls)
      {
        alternatives.Add(sc.Text);
      }

      FieldValueChangedEventArgs ev = new FieldValueChangedEventArgs(this.LinkedField, -1, text, alternatives, true, false, null, _fieldCompletionController.DocumentField);
      this.FieldValueChanged?.Invoke(this, ev);
    }


    #region Optionale Dokumentbereiche
    
    /// <summary>
    /// The new control is appended and docked to the top. Tab indices are then renumbered over the
    /// collection, counting down from 4 plus the counter: after a third add they are 7, 6 and 5.
    /// After three adds and one removal, the next add gives 8, 7 and 6.
    /// </summary>
    private SearchRegionControl AddSearchRegionControl()
    {
      this.SuspendLayout();

      int tabIndex = 4;

      _panelCount++;

      SearchRegionControl searchRegionControl = new SearchRegionControl
      {
        BackColor = Color.Transparent,
        Dock = DockStyle.Top,
        Name = $"searchRegionControl{FieldName}{_panelCount}",
        Size = new Size(180, 90),
        TabIndex = tabIndex + _panelCount
      };
      // Removal, text clicks and text edits of each region are routed back to this control.
      searchRegionControl.RemoveButtonClicked += new ButtonClickedEventHandler(SearchRegion_Remove);
      searchRegionControl.RegionTextClicked += new MouseEventHandler(SearchRegion_RegionTextClicked);
      searchRegionControl.TextChanged += NewTbSearchRegion_TextChanged;

      pnlSearchRegions.Controls.Add(searchRegionControl);
      
      int index = tabIndex + _panelCount;
      foreach (Control control in pnlSearchRegions.Controls)
      {
        control.TabIndex = index--;
      }

      this.ResumeLayout(true);

      return searchRegionControl;

    }

    /// <summary>
    /// The entry is removed from the list before the control is disposed, so list and panel stay in
    /// step; senders of any other type are ignored.
    /// </summary>
    private void RemoveSearchRegion(object sender)
    {
      SearchRegionControl searchRegionControl = sender as SearchRegionControl;
      if (searchRegionControl != null)
      {
        _textWithRegionAndPageList.Remove(searchRegionControl.TextWithRegionAndPage);

        pnlSearchRegions.SuspendLayout();
        pnlSearchRegions.Controls.Remove(searchRegionControl);
        pnlSearchRegions.ResumeLayout();
        searchRegionControl.Dispose();
      }
    }

    /// <summary>
    /// The clicked region becomes the selected one before anything is drawn. An empty region clears
    /// the viewer's regions, and a filled one draws only its rectangle, provided quick OCR results
    /// are loaded.
    /// </summary>
    private void RegionTextClicked(SearchRegionControl searchRegionControl)
    {
      _selectedSearchRegionControl = searchRegionControl;
      IImageviewer viewer = CompletionSession.Instance.Viewer as IImageviewer;

      if (viewer != null)
      {
        if (_selectedSearchRegionControl.TextWithRegionAndPage.IsEmpty(true))
        {
          viewer.ClearRegions();
        }
        else
        {
          if (viewer.OcrResultsQuick != null)
          {
            List<HighlightRegion> regions = new List<HighlightRegion>();
            HighlightRegion highlightRegion = new HighlightRegion(_selectedSearchRegionControl.TextWithRegionAndPage.Region, _selectedSearchRegionControl.TextWithRegionAndPage.Page);
            regions.Add(highlightRegion);
            viewer.DrawRectangle(regions, PaintMode.ShowTheOne, false);
          }
        }

      }
    }

    /// <summary>
    /// Clears the zoom view region unless the user selected it by hand, then passes this control to
    /// the session's highlight controller.
    /// </summary>
    private void HighlightRegionOnViewer()
    {
      CompletionSession completionSession = CompletionSession.Instance;
      if (completionSession != null)
      {
        if (completionSession.ZoomViewCompletion != null)
        {
          if (!completionSession.ZoomViewCompletion.IsManualSelectedRegion)
          {
            completionSession.ZoomViewCompletion.ClearRegion();
          }
        }

        Stopwatch stopwatch = new Stopwatch();

        stopwatch.Start();
        completionSession.HighlightController?.Highlight(this);
        stopwatch.Stop();
      }
    }

    private void NewTbSearchRegion_TextChanged(object sender, EventArgs e)
    {
      RtbTextBlockOnTextChanged(sender);
    }

    #endregion

    #region Event handling

    /// <summary>
    /// The new region becomes the selected one, so the next SetText fills it.
    /// </summary>
    private void BtnAddRegion_Click(object sender, EventArgs e)
    {
      _selectedSearchRegionControl = this.AddSearchRegionControl();
    }

    /// <summary>
    /// When the selected region is removed, the last remaining region becomes selected. If none is
    /// left, a fresh one is added, so the field never ends with an empty panel.
    /// </summary>
    private void SearchRegion_Remove(object sender, ButtonClickedEventArgs e)
    {
      this.RemoveSearchRegion(sender);
      if (ReferenceEquals(sender, _selectedSearchRegionControl))
      {
        _selectedSearchRegionControl = pnlSearchRegions.Controls.OfType<SearchRegionControl>().LastOrDefault() ?? this.AddSearchRegionControl();
      }
    }

    private void SearchRegion_RegionTextClicked(object sender, MouseEventArgs e)
    {
      SearchRegionControl searchRegionControl = sender as SearchRegionControl;
      if (searchRegionControl != null)
      {
        this.RegionTextClicked(searchRegionControl);
      }
    }
    #endregion

    /// <summary>
    /// The components container owns the tooltip created in InitializeComponent.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Lays out a 135-pixel label column with the add button on the left and the auto-sizing region
    /// panel docked at the top. The control is 350 pixels wide, and its height grows between 96 and
    /// 1500 pixels as regions are added.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.pnlLabel = new System.Windows.Forms.Panel();
      this.btnAddRegion = new valreza.CaptureThis.Common.Presentation.CaptureThisIconButton();
      this.lblFieldname = new System.Windows.Forms.Label();
      this.developerInfoToolTip = new System.Windows.Forms.ToolTip(this.components);
      this.pnlSearchRegions = new System.Windows.Forms.Panel();
      this.pnlLabel.SuspendLayout();
      this.SuspendLayout();
      // 
      // pnlLabel
      // 
      this.pnlLabel.Controls.Add(this.btnAddRegion);
      this.pnlLabel.Controls.Add(this.lblFieldname);
      this.pnlLabel.Dock = System.Windows.Forms.DockStyle.Left;
      this.pnlLabel.Location = new System.Drawing.Point(0, 0);
      this.pnlLabel.Name = "pnlLabel";
      this.pnlLabel.Size = new System.Drawing.Size(135, 150);
      this.pnlLabel.TabIndex = 1;
      // 
      // btnAddRegion
      // 
      this.btnAddRegion.BackColor = System.Drawing.Color.FromArgb(230, 230, 230);
      this.btnAddRegion.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
      this.btnAddRegion.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.btnAddRegion.ForeColor = System.Drawing.Color.Black;
      this.btnAddRegion.Image = Resources._1289225112_add_small;
      this.btnAddRegion.Location = new System.Drawing.Point(103, 1);
      this.btnAddRegion.MaximumSize = new System.Drawing.Size(32, 25);
      this.btnAddRegion.MinimumSize = new System.Drawing.Size(20, 20);
      this.btnAddRegion.Name = "btnAddRegion";
      this.btnAddRegion.Size = new System.Drawing.Size(26, 23);
      this.btnAddRegion.TabIndex = 1;
      this.btnAddRegion.UseVisualStyleBackColor = true;
      this.btnAddRegion.Click += new System.EventHandler(this.BtnAddRegion_Click);
      // 
      // lblFieldname
      // 
      this.lblFieldname.AutoSize = true;
      this.lblFieldname.Location = new System.Drawing.Point(3, 6);
      this.lblFieldname.Name = "lblFieldname";
      this.lblFieldname.Size = new System.Drawing.Size(53, 13);
      this.lblFieldname.TabIndex = 0;
      this.lblFieldname.Text = "Feldname";
      // 
      // pnlSearchRegions
      // 
      this.pnlSearchRegions.AutoSize = true;
      this.pnlSearchRegions.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.pnlSearchRegions.Dock = System.Windows.Forms.DockStyle.Top;
      this.pnlSearchRegions.Location = new System.Drawing.Point(135, 0);
      this.pnlSearchRegions.MinimumSize = new System.Drawing.Size(120, 36);
      this.pnlSearchRegions.Name = "pnlSearchRegions";
      this.pnlSearchRegions.Size = new System.Drawing.Size(215, 36);
      this.pnlSearchRegions.TabIndex = 2;
      // 
      // MultiSearchRegionControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.AutoSize = true;
      this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.Controls.Add(this.pnlSearchRegions);
      this.Controls.Add(this.pnlLabel);
      this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
      this.MaximumSize = new System.Drawing.Size(350, 1500);
      this.MinimumSize = new System.Drawing.Size(350, 96);
      this.Name = "MultiSearchRegionControl";
      this.Size = new System.Drawing.Size(350, 96);
      this.pnlLabel.ResumeLayout(false);
      this.pnlLabel.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
