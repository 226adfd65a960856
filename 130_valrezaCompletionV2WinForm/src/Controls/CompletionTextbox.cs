/*
 * An editable text box with an optional prefix label that holds one field's value for the
 * completion UI. The state is split in two. The display text, alternatives, internal value and
 * value region or page live here. The recognition data is read through the attached DocumentField,
 * with defaults when none is attached. Every SetText overload ends in SetText(SetTextContainer),
 * which follows a fixed order. It writes the text and values, mirrors them into the DocumentField,
 * updates validity and NeedsValidation, and then raises the change events. The IEventController
 * only gates ValidityChanged and FieldValueChanged. Reset returns the control to the unloaded
 * state, with Unknown validity.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common.Lookup.Completion;
using valreza.CaptureThis.Common.Recognition;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using valreza.CompletionV2.WinForm.Base.Validations;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.CompletionV2.WinForm.Programmability;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using valreza.Workflow.Core;

namespace valreza.CompletionV2.WinForm.Controls
{
    /// <summary>
    /// The text box of one document field inside InputFieldControl: it holds the field's completion
    /// text and internal value, the recognised value with its page and region, and its validity.
    /// </summary>
    public class CompletionTextbox : UserControl, IExtendedCompletionControl, ICanValidateInput
    {
        /// <summary>
        /// Label makes the box read-only and borderless; Unknown and Text both leave it editable
        /// with a 3D border.
        /// </summary>
        public enum ShowFieldControlType { Unknown, Text, Label }

        private readonly TextBox _textBox = new TextBox { Dock = DockStyle.Fill };
        private readonly Label _prefixLabel = new Label { Dock = DockStyle.Left, AutoSize = true, Visible = false };
        private readonly IEventController _eventController;
        /// <summary>
        /// Starts as Unknown; Reset puts it back to Unknown directly, without raising
        /// ValidityChanged.
        /// </summary>
        private ValidityContainer _validity = new ValidityContainer(ValidityState.Unknown);
        private bool _needsValidation;
        private List<string> _alternatives = new List<string>();
        private DocumentField _documentField;

        public CompletionTextbox()
        {
            _eventController = new EventController(this);
            Controls.Add(_textBox);
            // Added after the text box so that the left-docked prefix label takes its strip first
            // and the text box fills the rest.
            Controls.Add(_prefixLabel);
            // Re-raises the inner box's TextChanged as this control's own, including changes made
            // by SetText and ResetData, whatever the event controller's state.
            _textBox.TextChanged += (s, e) => OnTextChanged(e);
        }

        public event AfterInternalCompletionValueChanged AfterInternalCompletionValueChanged;
        public event FieldValueChangedEventHandler FieldValueChanged;
        public event ValidityChangedEventHandler ValidityChanged;
        public event NeedsValidationChangedEventHandler NeedsValidationChanged;

        public Field LinkedField { get; set; }
        public string FieldName { get; set; }
        /// <summary>
        /// Without a LinkedField, the plain FieldName serves as internal name, display name and
        /// validation context.
        /// </summary>
        public string InternalNameOfField => LinkedField?.InternalName ?? FieldName;
        public string DisplayName => LinkedField?.DisplayName ?? FieldName;
        public string Context => InternalNameOfField;
        public string Prefix { get => _prefixLabel.Text; set { _prefixLabel.Text = value; _prefixLabel.Visible = !string.IsNullOrEmpty(value); } }
        public bool ShowLeftPanel { get => _prefixLabel.Visible; set => _prefixLabel.Visible = value; }
        /// <summary>
        /// The setter sizes the whole control so the text box gets the requested width: with a
        /// visible 30-pixel prefix, setting 120 makes Width 150 and leaves the text box about 120.
        /// </summary>
        public int TextBoxWidth { get => _textBox.Width; set => Width = value + (_prefixLabel.Visible ? _prefixLabel.Width : 0); }
        public bool LocationIsFixed { get; set; }
        public bool ProcessIfNotFoused { get; set; }
        public bool ThrowFieldValueChangedOnTextChange { get; set; }
        public bool RecSourceVisible { get; set; }
        public string ValidationInfoText { get; set; }
        public ErrorProvider ErrorProvider { get; private set; }
        public bool DocumentLoaded { get; set; }
        public CompletionFieldBehavior Behavior { get; set; }
        /// <summary>
        /// Only MandatoryField counts as mandatory, and MustBeSafe follows it exactly.
        /// </summary>
        public bool IsMandatory => Behavior == CompletionFieldBehavior.MandatoryField;
        public bool MustBeSafe => IsMandatory;
        public bool OcrSelectEnabled => AreInputControlsEnabled;
        public bool AreInputControlsEnabled => _textBox.Enabled;
        public List<ICompletionEvents> CompletionEvents { get; } = new List<ICompletionEvents>();
        public string CompletionText => _textBox.Text;
        public object CompletionInternalValue { get; private set; }
        public string TextFromRecognition => _documentField?.RecognitionText;
        public bool Dark => _documentField?.Dark ?? false;
        public object RecognitionInternalValue => _documentField?.RecognitionInternalValue;
        /// <summary>
        /// Without a document field, these fall back to AI, Rectangle.Empty and page 0.
        /// </summary>
        public RecognitionSource RecognitionSource => _documentField?.RecognitionSource ?? RecognitionSource.AI;
        public Rectangle RegionOnImage => _documentField?.Region ?? Rectangle.Empty;
        public int Page => _documentField?.Page ?? 0;
        public Rectangle ValueRegion { get; private set; }
        public int ValuePage { get; private set; }

        public bool NeedsValidation
        {
            get => _needsValidation;
            set
            {
                // Assigning the current value raises no NeedsValidationChanged; this event is not
                // gated by the event controller.
                if (_needsValidation == value) return;
                _needsValidation = value;
                NeedsValidationChanged?.Invoke(this, new NeedsValidationChangedEventHandlerArgs(value));
            }
        }

        public ValidityContainer Validity
        {
            get => _validity;
            set => SetValidityState(value);
        }

        public void SetValidityState(ValidityContainer state)
        {
            // Uses Equals(object, object), so whether a new container with the same content counts
            // as a change depends on ValidityContainer's own Equals; when events are disabled, the
            // state is still stored, but no event is raised.
            if (Equals(_validity, state)) return;
            _validity = state;
            if (_eventController.AreEventsEnabled)
                ValidityChanged?.Invoke(this, new ValidityChangedEventArgs(this, state, CompletionText, LinkedField, -1, -1));
        }

        public void LoadData(DocumentContainer container, ErrorProvider errorProvider)
        {
            ErrorProvider = errorProvider;
            // With no LinkedField the id passed is -1, and the container is asked to get or create
            // the field by its names.
            SetDocumentField(container.GetOrCreateDocumentField(InternalNameOfField, FieldName, LinkedField?.Id ?? -1), container);
            DocumentLoaded = true;
        }

        public void LoadDataNoRecResults(ErrorProvider provider, ShowFieldControlType showType = ShowFieldControlType.Unknown)
        {
            ErrorProvider = provider;
            ShowControlType(showType);
            DocumentLoaded = true;
        }

        public void ShowControlType(ShowFieldControlType type)
        {
            _textBox.ReadOnly = type == ShowFieldControlType.Label;
            _textBox.BorderStyle = type == ShowFieldControlType.Label ? BorderStyle.None : BorderStyle.Fixed3D;
        }

        public void SetDocumentField(DocumentField field, DocumentContainer container)
        {
            _documentField = field;
            // Shows the field's completion text and alternatives with the default disableEvents =
            // true, which silences only what is raised inside the write.
            SetText(field.CompletionText, field.Alternatives?.Select(a => a.Text).ToList(), field.CompletionInternalValue, field.Region, field.Page);
        }

        public void SetRecognitionResult(DocumentField field, DocumentContainer container, bool disableEvents)
        {
            _documentField = field;
            // Shows the recognised text instead, with no alternatives (they become an empty list),
            // and passes the caller's disableEvents through.
            SetText(field.RecognitionText, null, field.RecognitionInternalValue, field.Region, field.Page, null, disableEvents);
        }

        public void SetText(SetTextContainer c)
        {
            // Events are disabled before any write, so that a ValidityChanged raised by
            // SetValidityState inside the try is suppressed.
            if (c.DisableEvents) _eventController.DisableEvents();
            try
            {
                _alternatives = c.Alternatives ?? new List<string>();
                // The box gets an empty string for null text, while the DocumentField below
                // receives the raw c.Text.
                _textBox.Text = c.Text ?? string.Empty;
                CompletionInternalValue = c.InternalValue;
                ValueRegion = c.Region;
                ValuePage = c.Page;
                if (_documentField != null) _documentField.Set(c.Text, c.InternalValue);
                if (c.Validity != null) SetValidityState(c.Validity);
                // Every write marks the field as needing validation unless DisableValidation is
                // set, and raises NeedsValidationChanged when the flag flips.
                NeedsValidation = !c.DisableValidation;
            }
            finally
            {
                // EnableEvents runs in finally, so an exception in the writes cannot leave events
                // switched off.
                if (c.DisableEvents) _eventController.EnableEvents();
            }
            // Raised on every call, gated by nothing, so even a silenced write notifies listeners
            // of the internal value.
            AfterInternalCompletionValueChanged?.Invoke(this, new AfterInternalCompletionValueChangedEventArgs(CompletionInternalValue));
            // Checked after the finally has called EnableEvents, so DisableEvents on the container
            // does not stop FieldValueChanged by itself; only the controller's state at this point
            // does.
            if (_eventController.AreEventsEnabled)
                FieldValueChanged?.Invoke(this, new FieldValueChangedEventArgs(LinkedField, -1, CompletionText, CompletionInternalValue, validity: _validity, documentField: _documentField));
        }

        public void SetText(string text, object internalValue, LookupViewResultForCompletion lookupViewResult = null) =>
            SetText(new SetTextContainer { Text = text, InternalValue = internalValue, LookupViewResult = lookupViewResult });

        public void SetText(string text, List<string> alternatives, object internalValue, Rectangle region = default(Rectangle), int page = 0,
            ValidityContainer validity = null, bool disableEvents = true, bool disableValidation = false, bool ocrSelect = false) =>
            SetText(SetTextContainer.Create(text, alternatives, internalValue, region, page, validity, disableEvents, disableValidation, ocrSelect, null));

        public void SetTextWithoutClearing(string text, List<string> alternatives, object internalValue, Rectangle region = new Rectangle(), int page = 0, bool noAutoComplete = false)
        {
            // A null or empty text is ignored, so the existing value stays; otherwise it writes
            // with events enabled.
            if (!string.IsNullOrEmpty(text)) SetText(text, alternatives, internalValue, region, page, null, false);
        }

        public void SetTextIfFieldIsSet(string text, object internalValue, Field field, bool overrideExistingValues = true, bool clearExistingValues = false,
            ValidityContainer validity = null)
        {
            // Acts only when the given field has the same Id as LinkedField; any mismatch or null
            // is silently ignored.
            if (field == null || LinkedField == null || field.Id != LinkedField.Id) return;
            // With the default overrideExistingValues = true it always writes. With both flags
            // false it writes only into an empty box: current "ABC" stays, an empty box receives
            // the text.
            if (clearExistingValues || overrideExistingValues || string.IsNullOrEmpty(CompletionText))
                SetText(text, null, internalValue, Rectangle.Empty, 0, validity, false);
        }

        public string GetText() => CompletionText;
        public List<string> GetAlternatives() => _alternatives;

        /// <summary>
        /// Yields an empty list when no region is set, so the viewer highlights nothing.
        /// </summary>
        public ICollection<HighlightRegion> GetRegionsForHighlighting() =>
            ValueRegion == Rectangle.Empty ? new List<HighlightRegion>() : new List<HighlightRegion> { new HighlightRegion(ValueRegion, ValuePage) };

        /// <summary>
        /// The reason is not used; the result simply reports the stored Validity together with
        /// MustBeSafe and the info text.
        /// </summary>
        public ValidationResult ValidateContent(ValidationExecutionReason validationExecutionReason) =>
            new ValidationResult(Context, MustBeSafe, Validity, ValidationInfoText);

        public void ValidateInput(bool force = false)
        {
            // Performs no content check; it only clears NeedsValidation, when forced or pending.
            if (force || NeedsValidation) PostValidation();
        }

        public void PostValidation() => NeedsValidation = false;

        public void DisableForCompletion(bool disable, bool force = false) => _textBox.Enabled = !disable;
        /// <summary>
        /// The key itself is not inspected; focus, or ProcessIfNotFoused, alone decides.
        /// </summary>
        public bool CanHandleKey(KeyEventArgs keyEventArgs) => ContainsFocus || ProcessIfNotFoused;
        /// <summary>
        /// A mandatory field with empty text blocks leaving; optional fields can always be left.
        /// </summary>
        public bool CanLeaveControl() => !IsMandatory || !string.IsNullOrEmpty(CompletionText);
        public bool ShouldBeSelected() => Visible && AreInputControlsEnabled && TabStop;
        public bool FocusInputControl() => _textBox.Focus();

        /// <summary>
        /// Clears the value state but leaves validity, NeedsValidation and DocumentLoaded as they
        /// are; clearing the box still raises TextChanged.
        /// </summary>
        public void ResetData()
        {
            _documentField = null;
            _alternatives = new List<string>();
            CompletionInternalValue = null;
            ValueRegion = Rectangle.Empty;
            ValuePage = 0;
            _textBox.Text = string.Empty;
        }

        public void Reset()
        {
            ResetData();
            // Set on the field, bypassing SetValidityState, so no ValidityChanged is raised.
            _validity = new ValidityContainer(ValidityState.Unknown);
            DocumentLoaded = false;
        }
    }
}
