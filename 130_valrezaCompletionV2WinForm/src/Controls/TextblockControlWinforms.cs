/*
 * Binds a caption and a text editor to one Field of the document. A FieldCompletionController
 * holds the field's document value, validity, behaviour and completion result. LoadData resets the
 * editor, takes text, region, page and recognition source from the document field, and lets the
 * dark status decide whether the text is preset, left empty, shown green or locked. Programmatic
 * text changes run with the event controller disabled, so only typing reaches OnEditorTextChanged,
 * which marks the value unsafe. Validity changes recolour the editor and raise ValidityChanged;
 * leaving the control confirms non-empty content and reports it through FieldValueChanged once
 * document loading has finished.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common.Lookup.Completion;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Recognition;
using valreza.CompletionV2.Common;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using valreza.CompletionV2.WinForm.Base.Validations;
using valreza.AF.Common.ImageViewer;
using valreza.Learning.Core.IServices.Completion.Validation;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.CompletionV2.WinForm.Layout;
using valreza.CompletionV2.WinForm.Programmability;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using Ninject;
using valreza.Workflow.Core;
using IoC = valreza.AF.Common.IoC_Kernel.Kernel;

namespace valreza.CompletionV2.WinForm.Controls
{
    /// <summary>
    /// Text block of the completion screen: a caption over a multi-line text that the user types
    /// or selects on the image (layout type "TextblockControlWinforms"; TextblockControl uses the
    /// WPF editor). The text is the field's completion result.
    /// </summary>
    public class TextblockControlWinforms : ControlBase, IFieldCompletionControl, ICanBeHighlighted
    {
        /// <summary>
        /// Holds the state behind most properties; the control itself keeps only the editor text
        /// and caption.
        /// </summary>
        private readonly FieldCompletionController _fieldCompletionController = new FieldCompletionController();
        /// <summary>
        /// Silences the editor's TextChanged reaction while code sets the text.
        /// </summary>
        private readonly IEventController _eventController;
        private readonly Label lblFieldname = new Label { Dock = DockStyle.Top, AutoSize = false, Height = 16 };
        /// <summary>
        /// Kept from LoadData so DisableForCompletion can clear the error mark.
        /// </summary>
        private ErrorProvider _errorProvider;

        /// <summary>
        /// The default editor is a multi-line text box with a vertical scroll bar that takes Enter
        /// as a new line.
        /// </summary>
        public TextblockControlWinforms() : this(new TextBox { Multiline = true, ScrollBars = ScrollBars.Vertical, AcceptsReturn = true })
        {
        }

        protected TextblockControlWinforms(Control editor)
        {
            Editor = editor;
            Editor.Dock = DockStyle.Fill;
            // The fill editor is added before the top-docked caption, so the caption is docked
            // first and the editor takes the space left under it.
            Controls.Add(Editor);
            Controls.Add(lblFieldname);
            Size = new Size(768, 150);
            _eventController = new EventController(this, "");
            // Every text change goes through OnEditorTextChanged, which does nothing while events
            // are disabled.
            Editor.TextChanged += (sender, e) => OnEditorTextChanged();
        }

        /// <summary>The text editor: a multi-line text box here, the WPF rich text in TextblockControl.</summary>
        protected Control Editor { get; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Field LinkedField { get => _fieldCompletionController.LinkedField; set => _fieldCompletionController.LinkedField = value; }
        /// <summary>
        /// Reads LinkedField directly, as FieldId does, so both require it to be set.
        /// </summary>
        public string InternalNameOfField => LinkedField.InternalName;
        public string FieldName => _fieldCompletionController.FieldName;
        public RecognitionSource RecognitionSource => _fieldCompletionController.RecognitionSource;
        public bool AreInputControlsEnabled => Editor.Enabled;
        public string CompletionText => Editor.Text;
        /// <summary>
        /// Returns a new empty list on every read.
        /// </summary>
        public List<ICompletionEvents> CompletionEvents => new List<ICompletionEvents>();
        /// <summary>
        /// The internal value is the editor text itself.
        /// </summary>
        public object CompletionInternalValue => CompletionText;
        public bool OcrSelectEnabled => LinkedField?.AllowOcrSelect ?? false;
        public string Context => lblFieldname.Text;
        public string ValidationInfoText { get; set; }
        public ValidityContainer Validity
        {
            get => _fieldCompletionController.Validity;
            set
            {
                // Null, or a value equal to the current one, is ignored, so the editor is not
                // recoloured and ValidityChanged is not raised again for the same state.
                if (value == null || Equals(_fieldCompletionController.Validity, value)) return;
                _fieldCompletionController.Validity = value;
                Editor.BackColor = IoC.Instance.Get<ILayoutForValidityStateFactory>().Create(value, Behavior).Color;
                ValidityChanged?.Invoke(this, new ValidityChangedEventArgs(this, value, Editor.Text, LinkedField));
            }
        }
        public bool DocumentLoaded { get => _fieldCompletionController.DocumentLoaded; set => _fieldCompletionController.DocumentLoaded = value; }
        public CompletionFieldBehavior Behavior { get => _fieldCompletionController.Behavior; set => _fieldCompletionController.Behavior = value; }
        public bool Initialized { get; private set; }
        public int FieldId => LinkedField.Id;
        /// <summary>
        /// An empty rectangle and page -1 while no document field is loaded; ValuePage and
        /// ValueRegion return the same values.
        /// </summary>
        public Rectangle RegionOnImage => _fieldCompletionController.DocumentField?.Region ?? Rectangle.Empty;
        public int Page => _fieldCompletionController.DocumentField?.Page ?? -1;
        public int ValuePage => Page;
        public Rectangle ValueRegion => RegionOnImage;

        public event FieldValueChangedEventHandler FieldValueChanged;
        public event ValidityChangedEventHandler ValidityChanged;

        public void LoadData(DocumentContainer container, ErrorProvider errorProvider)
        {
            if (container == null) throw new ArgumentNullException(nameof(container));
            // A linked field is a precondition; without one loading stops with
            // OperationCanceledException.
            if (LinkedField == null) throw new OperationCanceledException("No linked Field");
            // Reset clears the editor and Initialized before anything is loaded.
            Reset();
            _errorProvider = errorProvider;
            // Without a field name the control stays empty and not initialized; only the error
            // provider is kept.
            if (string.IsNullOrEmpty(FieldName)) return;
            // The document field is stored on the controller; region, page and validity are read
            // from it from here on.
            var documentField = _fieldCompletionController.DocumentField = container.GetOrCreateDocumentField(LinkedField);
            _fieldCompletionController.RecognitionSource = documentField.RecognitionSource;
            // For the latest document version the text is always preset; otherwise the
            // controller's MustSetText decides.
            var status = container.Header.IsLatestDocumentVersion ? DarkStatus.PreSetAlways : _fieldCompletionController.MustSetText();
            // RecognizeIfPreFilled starts with an empty editor; every other status shows the
            // stored text together with its region and page.
            SetText(status == DarkStatus.RecognizeIfPreFilled ? string.Empty : documentField.Text, null, null, documentField.Region, documentField.Page);
            // Preset text is green and everything else black; RecognizeNever also disables the
            // editor.
            Editor.ForeColor = status == DarkStatus.PreSetAlways ? Color.Green : Color.Black;
            Editor.Enabled = status != DarkStatus.RecognizeNever;
            // The caption is the doctype's display name for this field id, or the field name when
            // there is none.
            lblFieldname.Text = CompletionSession.Instance.CompletionService.GetDoctypeDisplaySettingForField(LinkedField.Id)?.DisplayName ?? FieldName;
            // Taken from the document field; a null validity is ignored by the setter and leaves
            // the current one.
            Validity = documentField.Validity;
            Initialized = true;
        }

        public void Reset()
        {
            _eventController.DisableEvents();
            // Clearing with events disabled does not mark the value unsafe, and finally re-enables
            // events even on failure. Validity and the document field are left as they are.
            try { Editor.Text = ""; }
            finally { _eventController.EnableEvents(); }
            Initialized = false;
        }

        /// <summary>
        /// A doctype change has no effect on this control.
        /// </summary>
        public void OnDoctypeChanged() { }

        /// <summary>
        /// Whitespace-only text counts as empty.
        /// </summary>
        public bool IsEmpty() => string.IsNullOrWhiteSpace(Editor.Text);

        /// <summary>
        /// Both overloads forward to the container overload; the lookup result is not used.
        /// </summary>
        public void SetText(string text, object internalValue, LookupViewResultForCompletion lookupViewResult = null) =>
            SetText(SetTextContainer.Create(text, null, internalValue));

        public void SetText(string textToSet, List<string> alternatives, object internalValue, Rectangle region = new Rectangle(), int page = 0, ValidityContainer validity = null, bool disableEvents = true, bool disableValidation = false, bool fromOcrSelect = false) =>
            SetText(SetTextContainer.Create(textToSet, alternatives, internalValue, region, page, validity, disableEvents, disableValidation, fromOcrSelect));

        public void SetText(SetTextContainer setTextContainer)
        {
            if (setTextContainer == null) throw new ArgumentNullException(nameof(setTextContainer));
            // Compared before writing, with null taken as "", so FieldValueChanged follows only a
            // real change.
            var changed = Editor.Text != (setTextContainer.Text ?? "");
            _eventController.DisableEvents();
            // Events are off, so the write is not treated as typing and leaves validity alone.
            try { Editor.Text = setTextContainer.Text ?? ""; }
            finally { _eventController.EnableEvents(); }
            // The result is set here because OnEditorTextChanged skipped it.
            _fieldCompletionController.SetCompletionResult(Editor.Text);
            // Region and page are taken only with a document field and a page above 0. The
            // two-argument SetText passes page 0 and so keeps the stored position.
            if (_fieldCompletionController.DocumentField != null && setTextContainer.Page > 0)
            {
                _fieldCompletionController.DocumentField.Region = setTextContainer.Region;
                _fieldCompletionController.DocumentField.Page = setTextContainer.Page;
            }
            // Validity changes only when the container brings one.
            if (setTextContainer.Validity != null) Validity = setTextContainer.Validity;
            // Raised only after a change, and OnFieldValueChanged further requires enabled events
            // and finished loading.
            if (changed) OnFieldValueChanged();
        }

        public void SetTextIfFieldIsSet(string text, object internalValue, Field field, bool overrideExistingValues = true, bool clearExistingValues = false, ValidityContainer validity = null)
        {
            // Fields are matched by Name; other fields, or a missing link, are ignored.
            if (field == null || LinkedField == null || LinkedField.Name != field.Name) return;
            // Without override, only empty or whitespace text is replaced.
            if (overrideExistingValues || string.IsNullOrWhiteSpace(GetText()))
                SetText(text, internalValue);
        }

        public string GetText() => Editor.Text;

        public void DisableForCompletion(bool disable, bool force = false)
        {
            // Disabling clears the text only if forced or not yet safe; passing false does
            // nothing.
            if (disable && (force || !Validity.IsSafe()))
            {
                SetText(string.Empty, null);
                // An empty message removes the error mark from the control.
                _errorProvider?.SetError(this, "");
            }
        }

        public bool FocusInputControl() => Editor.Focus();

        public ICollection<HighlightRegion> GetRegionsForHighlighting()
        {
            // Returns one region with the editor text, the document field's region and page, and
            // the editor's validity colour. FromFocusedControl tells whether the focus is inside
            // this control.
            var color = IoC.Instance.Get<ILayoutForValidityStateFactory>().Create(Validity, Behavior).Color;
            return new List<HighlightRegion> { new HighlightRegion(Editor.Text, RegionOnImage, color, Page) { MustBeVisible = true, FromFocusedControl = ContainsFocus } };
        }

        public void OnFieldValueChanged()
        {
            // Nothing is raised while events are disabled or the session is still loading the
            // document, so loading and programmatic phases stay silent.
            if (!_eventController.AreEventsEnabled || !CompletionSession.Instance.IsDocumentLoadingFinished) return;
            // Carries the controller's text and internal value rather than reading the editor.
            FieldValueChanged?.Invoke(this, new FieldValueChangedEventArgs(LinkedField, ValuePage, _fieldCompletionController.TextFromCompletion, _fieldCompletionController.InternalCompletionValue, true, false, Validity, _fieldCompletionController.DocumentField));
        }

        /// <summary>
        /// The user can always leave this control.
        /// </summary>
        public bool CanLeaveControl() => true;

        /// <summary>
        /// Asks for focus only when the value is not safe and the behaviour requires it to be safe.
        /// </summary>
        public bool ShouldBeSelected() => !Validity.IsSafe() && CompletionFieldBehaviorAnalyzer.MustBeSafe(Behavior);

        /// <summary>
        /// Built only from the context and whether the behaviour needs safety; the text itself is
        /// not checked here.
        /// </summary>
        public ValidationResult ValidateContent(ValidationExecutionReason validationExecutionReason) =>
            new ValidationResult(Context, CompletionFieldBehaviorAnalyzer.MustBeSafe(Behavior));

        private void OnEditorTextChanged()
        {
            if (!_eventController.AreEventsEnabled) return;
            _fieldCompletionController.SetCompletionResult(Editor.Text);
            // Any typing makes the value unsafe by data entry until OnLeave confirms it.
            Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.DataEntry);
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            // Registers as the current control for next-control navigation, sets the current field
            // and asks for highlighting.
            CompletionSession.Instance.SelectNextControlEngine?.SetCurrentControl(this);
            CompletionSession.Instance.CurrentSelectedField = LinkedField;
            CompletionSession.Instance.HighlightController?.Highlight(this);
        }

        protected override void OnLeave(EventArgs e)
        {
            // Leaving marks the value validated by user only with a document field, a committable
            // result and non-empty text; empty text keeps its validity.
            if (_fieldCompletionController.DocumentField != null && ValidateContent(ValidationExecutionReason.FieldLeaving).CanCommit && !IsEmpty())
                Validity = ValidityContainer.ValidatedByUser;
            // Attempted on every leave, even without a text change, subject to the guards in
            // OnFieldValueChanged.
            OnFieldValueChanged();
            // The current field is cleared before base.OnLeave runs.
            CompletionSession.Instance.CurrentSelectedField = null;
            base.OnLeave(e);
        }

        /// <summary>
        /// These explicit interface members map ICompletionControl and IControl onto the Control
        /// members of the same names.
        /// </summary>
        bool ICompletionControl.Visible { get => base.Visible; set => base.Visible = value; }
        bool IControl.IsDisposed => base.IsDisposed;
        int IControl.TabIndex { get => base.TabIndex; set => base.TabIndex = value; }
        bool IControl.TabStop { get => base.TabStop; set => base.TabStop = value; }
        Point IControl.Location { get => base.Location; set => base.Location = value; }
        Region IControl.Region { get => base.Region; set => base.Region = value; }
        int IControl.Top { get => base.Top; set => base.Top = value; }
        int IControl.Width { get => base.Width; set => base.Width = value; }
        int IControl.Height { get => base.Height; set => base.Height = value; }
        int IControl.Bottom => base.Bottom;
        int IControl.Left { get => base.Left; set => base.Left = value; }
        Control IControl.TopLevelControl => base.TopLevelControl;
        bool IControl.UseWaitCursor { get => base.UseWaitCursor; set => base.UseWaitCursor = value; }
        bool IControl.Visible { get => base.Visible; set => base.Visible = value; }
        bool IControl.IsHandleCreated => base.IsHandleCreated;
        string IControl.Name { get => base.Name; set => base.Name = value; }
        Control IControl.Parent { get => base.Parent; set => base.Parent = value; }
        Padding IControl.Margin { get => base.Margin; set => base.Margin = value; }
    }

    /// <summary>The text block with the WPF rich text editor (layout type "TextblockControl").</summary>
    public class TextblockControl : TextblockControlWinforms
    {
        /// <summary>
        /// The same control with RichTextControlWPF as the editor; all behaviour is inherited.
        /// </summary>
        public TextblockControl() : base(new RichTextControlWPF())
        {
        }
    }
}
