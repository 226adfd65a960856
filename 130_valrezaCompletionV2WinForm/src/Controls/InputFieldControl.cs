/*
 * Wraps a CompletionTextbox in a labelled WinForms row: a caption label docked left, a small
 * validity label docked right and hidden by default, and the textbox filling the space between
 * them. Almost every property and method forwards to the inner textbox, so the textbox holds the
 * field's value, validity and recognition state, not this control. Events raised by the textbox
 * are re-raised from here, so subscribers only attach to the wrapper. An event controller created
 * in the constructor lets SetText calls mute FieldValueChanged while a value is written in code.
 * The caption comes from the linked field's display name, which the current doctype's display
 * setting can override.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.Logging;
using valreza.AF.Presentation;
using valreza.AF.Presentation.ShortCuts;
using valreza.CaptureThis.Common.Lookup.Completion;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.FieldBehaviour;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using valreza.Workflow.Core;
using DevExpress.Utils;
using Ninject;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm.Base;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using valreza.CompletionV2.WinForm.Base.Validations;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.CompletionV2.WinForm.Controls;
using valreza.CompletionV2.WinForm.Programmability;
using valreza.AF.Common.PageOcr.Quick;
using PointF = System.Drawing.PointF;

namespace valreza.CompletionV2.WinForm.Controls
{
    public sealed class InputFieldControl : UserControl, IFieldCompletionControl, IExtendedCompletionControl,
        ICompletionControl, IResetableControl, IUserControl, IControl, IDisposable, CanReactOnDoctypeChanged,
        ICanValidateInput, ICanBeValidated, IShortCutControl, ISelectNextControlBehaviour, ICanBeHighlighted,
        ICanBeMappedForValidation
    {
        /// <summary>
        /// One logger shared by all instances; it only records focus changes at debug level.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(InputFieldControl));

        /// <summary>
        /// Created once in the constructor and shared by the SetText overloads and
        /// OnFieldValueChanged, which checks AreEventsEnabled before raising FieldValueChanged.
        /// </summary>
        private readonly IEventController _eventController;
        /// <summary>
        /// A public delegate field, not an event, invoked both when the textbox reports a change
        /// and from NotifyCompletionValueChanged.
        /// </summary>
        public AfterInternalCompletionValueChanged AfterInternalCompletionValueChanged;

        private CompletionTextbox inputTextbox;
        private Label CaptionLabel;
        private Label validIcon;
        private ToolTip fullCaptionTextToolTip;
        private IContainer components = null;

        public bool LocationIsFixed { get; set; }

        public bool ProcessIfNotFoused { get; set; }

        /// <summary>
        /// InitializeComponent must run first, because the handlers below attach to the
        /// inputTextbox it creates.
        /// </summary>
        public InputFieldControl()
        {
            InitializeComponent();
            _eventController = new valreza.AF.Presentation.EventController(this);
            // The background and these four forwarding handlers are set only when IsVisualStudio
            // is false; otherwise those textbox events never reach this control's subscribers.
            // FieldValueChanged is wired in InitializeComponent and is forwarded either way.
            if (!AF.Common.Tools.DebugTools.IsVisualStudio)
            {
                BackColor = Color.Transparent;
                inputTextbox.NeedsValidationChanged += inputTextbox_NeedsValidationChanged;
                inputTextbox.ValidityChanged += inputTextbox_ValidityChanged;
                inputTextbox.TextChanged += inputTextbox_TextChanged;
                inputTextbox.AfterInternalCompletionValueChanged += inputTextbox_OnInternalCompletionValueChanged;
            }
        }

        /// <summary>
        /// Passes on the textbox's own sender and arguments unchanged, so handlers see the textbox,
        /// not this control, as sender.
        /// </summary>
        private void inputTextbox_OnInternalCompletionValueChanged(object sender, AfterInternalCompletionValueChangedEventArgs e)
        {
            AfterInternalCompletionValueChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// Raises the same delegate with this control as sender, using the textbox's current
        /// internal value in the arguments.
        /// </summary>
        public void NotifyCompletionValueChanged()
        {
            AfterInternalCompletionValueChanged?.Invoke(this,
                new AfterInternalCompletionValueChangedEventArgs(CompletionInternalValue));
        }

        /// <summary>
        /// Like the completion-value forwarder, this keeps the textbox as sender.
        /// </summary>
        private void inputTextbox_ValidityChanged(object sender, ValidityChangedEventArgs e)
        {
            if (ValidityChanged != null)
                ValidityChanged(sender, e);
        }

        /// <summary>
        /// Re-raises through OnTextChanged, so TextChanged subscribers of this control get this
        /// control as sender.
        /// </summary>
        private void inputTextbox_TextChanged(object sender, EventArgs e)
        {
            OnTextChanged(e);
        }

        private void inputTextbox_NeedsValidationChanged(object sender, NeedsValidationChangedEventHandlerArgs args)
        {
            OnNeedsValidationChanged(args);
        }

        public string Context
        {
            get { return inputTextbox.Context; }
        }

        public event ValidityChangedEventHandler ValidityChanged;

        /// <summary>
        ///   Führt Post-Recognition-Validierungen durch.
        ///   Muss immer vor Anzeige der Recognition-Ergebnisse aufgerufen werden!
        ///   Ergebnisse der Validierung können im ValidityContainer angefordert werden.
        ///   Wichtig: Aufruf kann vom Thread kommen, in dem die Recognition durchgeführt wurde 
        ///            und nicht unbedingt vom UI-Thread!
        /// </summary>
        public void PostValidation()
        {
            // Do Nothing.
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        public bool ShowCheckBox
        {
            get
            {
                return validIcon.Visible;
            }
            set
            {
                validIcon.Visible = value;
            }
        }

        /// <summary>
        /// Hides Control.Font, so the font reaches only the caption label, not the textbox.
        /// </summary>
        public Font Font
        {
            get { return CaptionLabel.Font; }
            set { CaptionLabel.Font = value; }
        }

        [Category("Darstellung")]
        [Description("Anzeigename des Feldes")]
        public string Caption
        {
            get
            {
                return CaptionLabel.Text;
            }
            set
            {
                CaptionLabel.Text = value;
            }
        }

        /// <summary>
        ///   Instanz von ErrorProvider, die für die Anzeige von Fehlermeldungen verwendet wird.
        /// </summary>
        public ErrorProvider ErrorProvider
        {
            get { return inputTextbox.ErrorProvider; }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        public bool DocumentLoaded
        {
            get { return inputTextbox.DocumentLoaded; }
            set { inputTextbox.DocumentLoaded = value; }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        public Field LinkedField
        {
            get { return inputTextbox.LinkedField; }
            set
            {
                if (value != null && value != inputTextbox.LinkedField)
                {
                    string caption = value.DisplayName;
                    // Starts from the field's DisplayName; if a doctype is chosen and the
                    // behaviour service has a display setting for this field and doctype, that
                    // setting's DisplayName replaces it.
                    Doctype doctype = CompletionSession.Instance.ChosenDoctype;
                    if (doctype != null)
                    {
                        // Resolves the service from the IoC kernel on each caption change rather
                        // than holding it in a field.
                        ICompletionFieldBehaviorService fieldService = AF.Common.IoC_Kernel.Kernel.Instance.Get<ICompletionFieldBehaviorService>();
                        DoctypeDisplaySettingContainer container = fieldService.GetSettingContainer(value.Id);
                        if (container != null)
                        {
                            DoctypeDisplaySetting setting = container[doctype.Id];
                            if (setting != null) caption = setting.DisplayName;
                        }
                    }
                    Caption = caption;
                }

                // Assigned after the caption is set, so CaptionLabel_TextChanged has already
                // updated the tooltip by the time the textbox learns its new field.
                inputTextbox.LinkedField = value;
            }
        }

        public string FieldName
        {
            get { return inputTextbox.FieldName; }
            set { inputTextbox.FieldName = value; }
        }

        public string InternalNameOfField
        {
            get { return inputTextbox.InternalNameOfField; }
        }

        public string CompletionText
        {
            get { return inputTextbox.CompletionText; }
        }

        public object CompletionInternalValue
        {
            get { return inputTextbox.CompletionInternalValue; }
        }

        public int ValuePage
        {
            get { return inputTextbox.ValuePage; }
        }

        public Rectangle ValueRegion
        {
            get { return inputTextbox.ValueRegion; }
        }

        public bool IsMandatory
        {
            get { return inputTextbox.IsMandatory; }
        }

        /// <summary>
        ///   Legt fest, ob ggf. vorhandene Recognition-Werte in der gleichen Zeile angezeigt werden sollen.
        /// </summary>
        public bool RecSourceVisible
        {
            get
            {
                return inputTextbox.RecSourceVisible;
            }
            set
            {
                inputTextbox.RecSourceVisible = value;
            }
        }

        ///<summary>
        /// Wird von der Maske zum Füllen der Eingabefelder aufgerufen.
       ///</summary>
        public void LoadDataNoRecResult(ErrorProvider provider, CompletionTextbox.ShowFieldControlType showType = CompletionTextbox.ShowFieldControlType.Unknown)
        {
            inputTextbox.LoadDataNoRecResults(provider, showType);
        }

        public void SetDocumentField(DocumentField field, DocumentContainer container)
        {
            inputTextbox.SetDocumentField(field, container);
        }

        /// <summary>
        /// Forwards with a fixed false third argument. The three-argument textbox overload stays
        /// hidden behind this.
        /// </summary>
        public void SetRecognitionResult(DocumentField field, DocumentContainer container)
        {
            inputTextbox.SetRecognitionResult(field, container, false);
        }

        public void LoadData(DocumentContainer container, ErrorProvider errorProvider)
        {
            inputTextbox.LoadData(container, errorProvider);
        }

        public void SetValidityState(ValidityContainer state)
        {
            inputTextbox.SetValidityState(state);
        }

        /// <summary>
        ///   Setzt die Recognition-Ergebnisse zurück (nicht die alternativen Werten).
        /// </summary>
        public void Reset()
        {
            inputTextbox.Reset();
        }

        public ValidationResult ValidateContent(ValidationExecutionReason validationExecutionReason)
        {
            return inputTextbox.ValidateContent(validationExecutionReason);
        }

        /// <summary>
        /// Uses the display text as the internal value as well: SetText("42") stores "42" as both.
        /// </summary>
        public void SetText(string text)
        {
            SetText(text, text);
        }

        public void SetText(string text, object internalValue, LookupViewResultForCompletion lookupViewResult = null)
        {
            inputTextbox.SetText(text, internalValue, lookupViewResult);
        }

        public List<string> GetAlternatives()
        {
            return inputTextbox.GetAlternatives();
        }

        /// <summary>
        /// Unlike the SetText overloads, this one does not touch the event controller, so
        /// FieldValueChanged is not muted here.
        /// </summary>
        public void SetTextWithoutClearing(string text, List<string> alternatives, object internalValue,
            Rectangle region = new Rectangle(), int page = 0, bool noAutoComplete = false)
        {
            inputTextbox.SetTextWithoutClearing(text, alternatives, internalValue, region, page, noAutoComplete);
        }

        /// <summary>
        /// Packs the loose arguments into a SetTextContainer, with null as the last argument, and
        /// goes through SetText(SetTextContainer), so event muting works the same on both paths.
        /// </summary>
        [Obsolete("use SetText(SetTextContainer setTextContainer)")]
        public void SetText(string textToSet, List<string> alternatives, object internalValue, Rectangle region = new Rectangle(),
            int page = 0, ValidityContainer validity = null, bool disableEvents = true, bool disableValidation = false, 
            bool fromOcrSelect = false)
        {
            var setTextContainer = SetTextContainer.Create(textToSet, alternatives, internalValue,
                region, page, validity, disableEvents, disableValidation, fromOcrSelect, null);
            SetText(setTextContainer);
        }

        public void SetText(SetTextContainer setTextContainer)
        {
            // A null container is rejected before any event state changes, so the controller never
            // stays disabled.
            if (setTextContainer == null)
                throw new ArgumentNullException(nameof(setTextContainer));
            try
            {
                // Events are muted only when the container asks for it. The finally block
                // re-enables them under the same condition, so even if the textbox throws the
                // controller returns to its previous state and a caller's own DisableEvents is not
                // undone.
                if (setTextContainer.DisableEvents)
                    _eventController.DisableEvents();
                inputTextbox.SetText(setTextContainer);
            }
            finally
            {
                if (setTextContainer.DisableEvents)
                    _eventController.EnableEvents();
            }
        }

        /// <summary>
        /// Select moves the container's active control to the textbox. The result is Focus's answer
        /// on whether the textbox actually took focus.
        /// </summary>
        public bool FocusInputControl()
        {
            inputTextbox.Select();
            return inputTextbox.Focus();
        }

        public string GetText()
        {
            return inputTextbox.GetText();
        }

        /// <summary>
        /// The explicit interface members in this block hand each interface property straight to
        /// the matching member of the base Control.
        /// </summary>
        bool ICompletionControl.Visible { get { return Visible; } set { Visible = value; } }

        bool IControl.Visible { get { return Visible; } set { Visible = value; } }

        bool IControl.IsDisposed
        {
            get { return IsDisposed; }
        }

        Point IControl.Location
        {
            get { return Location; }
            set { Location = value; }
        }

        Region IControl.Region
        {
            get { return Region; }
            set { Region = value; }
        }

        /// <summary>
        /// Hides Control.TabIndex and moves the inner textbox within this control's children. The
        /// user control's own place in the form's tab order is unchanged.
        /// </summary>
        public int TabIndex
        {
            get { return inputTextbox.TabIndex; }
            set { inputTextbox.TabIndex = value; }
        }

        /// <summary>
        ///   Gibt an, ob dieses Control durch le Tab-Taste erreichbar sein soll.
        /// </summary>
        public bool TabStop
        {
            get { return inputTextbox.TabStop; }
            set { inputTextbox.TabStop = value; }
        }

        public override string ToString()
        {
            return $"InputFieldControl: {Name}";
        }

        int IControl.Top
        {
            get { return Top; }
            set { Top = value; }
        }

        int IControl.Width
        {
            get { return Width; }
            set { Width = value; }
        }

        int IControl.Height
        {
            get { return Height; }
            set { Height = value; }
        }

        int IControl.Bottom
        {
            get { return Bottom; }
        }

        int IControl.Left
        {
            get { return Left; }
            set { Left = value; }
        }

        Control IControl.TopLevelControl
        {
            get { return TopLevelControl; }
        }

        bool IControl.UseWaitCursor
        {
            get { return UseWaitCursor; }
            set { UseWaitCursor = value; }
        }

        bool IControl.IsHandleCreated
        {
            get { return IsHandleCreated; }
        }

        string IControl.Name
        {
            get { return Name; }
            set { Name = value; }
        }

        Control IControl.Parent
        {
            get { return Parent; }
            set { Parent = value; }
        }

        Padding IControl.Margin
        {
            get { return Margin; }
            set { Margin = value; }
        }

        /// <summary>
        ///   Wenn "true" wird vor der Anzeige der Recognitionergebnisse eine
        ///   Pre-Recognition-Validierung durchgeführt.
        /// </summary>
        public void ValidateInput(bool force = false)
        {
            inputTextbox.ValidateInput(force);
        }

        /// <summary>
        ///   Legt fest, wie das Control auf das Validate-Event reagiert. 
        ///   Bei true: ValidationBehavior wird durchgeführt.
        /// </summary>
        public bool NeedsValidation
        {
            get { return inputTextbox.NeedsValidation; }
            set { inputTextbox.NeedsValidation = value; }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        public ValidityContainer Validity
        {
            get { return inputTextbox.Validity; }
            set
            {
                inputTextbox.Validity = value;
            }
        }

        /// <summary>
        /// Registers this control as current with the session's navigation engine when one exists,
        /// so next-control selection can start from this field. A missing engine is skipped
        /// silently.
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            if (CompletionSession.Instance.SelectNextControlEngine != null)
            {
                CompletionSession.Instance.SelectNextControlEngine.SetCurrentControl(this);
            }
        }

        /// <summary>
        /// Passes focus on to the textbox, so focusing the wrapper puts the caret in the editable
        /// field.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            _log.DebugFormat("InputFieldControl {0} OnGotFocus", FieldName);
            inputTextbox.Focus();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            _log.DebugFormat("InputFieldControl {0} OnLostFocus", FieldName);
        }

        public event FieldValueChangedEventHandler FieldValueChanged;
        
        /// <summary>
        /// Public entry point that drops the event while the controller reports events disabled.
        /// This is how the SetText overloads with DisableEvents keep listeners quiet during value
        /// changes made in code.
        /// </summary>
        public void OnFieldValueChanged(FieldValueChangedEventArgs fieldValueChangedEventArgs)
        {
            if (!_eventController.AreEventsEnabled)
                return;

            if (FieldValueChanged != null)
            {
                FieldValueChanged(this, fieldValueChangedEventArgs);
            }
        }

        /// <summary>
        /// Errors thrown by FieldValueChanged subscribers are caught and handed to the session's
        /// exception handler, so they never propagate back into the textbox.
        /// </summary>
        private void inputTextbox_FieldValueChanged(object sender, FieldValueChangedEventArgs e)
        {
            try
            {
                OnFieldValueChanged(e);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        public void SetTextIfFieldIsSet(string text, object internalValue, Field field, bool overrideExistingValues = true,
            bool clearExistingValues = false, ValidityContainer validity = null)
        {
            inputTextbox.SetTextIfFieldIsSet(text, internalValue, field, overrideExistingValues, clearExistingValues, validity);
        }

        public bool CanHandleKey(KeyEventArgs keyEventArgs)
        {
            return inputTextbox.CanHandleKey(keyEventArgs);
        }

        public List<ICompletionEvents> CompletionEvents
        {
            get { return inputTextbox.CompletionEvents; }
        }

        /// <summary>
        /// Stores the flag and shows or hides the validity label. The label's visibility is shared
        /// with ShowCheckBox.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowRightPanel
        {
            get { return _showRightPanel; }
            set
            {
                _showRightPanel = value;
                validIcon.Visible = value;
            }
        }
        private bool _showRightPanel = true;

        /// <summary>
        /// Stores the flag and passes it to the textbox, which owns the left panel.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowLeftPanel
        {
            get { return _showLeftPanel; }
            set
            {
                _showLeftPanel = value;
                inputTextbox.ShowLeftPanel = value;
            }
        }

        private bool _showLeftPanel = true;

        /// <summary>
        /// The width difference moves the textbox and widens or narrows the caption label by the
        /// same amount. Example: old width 195, new 150 gives 45, so the textbox X goes from 108 to
        /// 153 and the caption from 108 to 153 pixels wide. Math.Max keeps X from going below 0;
        /// the caption width has no such floor.
        /// </summary>
        public int TextBoxWidth
        {
            get { return inputTextbox.TextBoxWidth; }
            set
            {
                var oldWidth = inputTextbox.TextBoxWidth;
                int changeWith = oldWidth - value;

                inputTextbox.Location = new Point(Math.Max((inputTextbox.Location.X+changeWith),0), inputTextbox.Location.Y);
                CaptionLabel.Size = new Size(CaptionLabel.Size.Width + changeWith, CaptionLabel.Size.Height);
                inputTextbox.TextBoxWidth = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ValidationInfoText
        {
            get { return inputTextbox.ValidationInfoText; }
            set { inputTextbox.ValidationInfoText = value; }
        }

        public void DisableForCompletion(bool disable, bool force = false)
        {
            inputTextbox.DisableForCompletion(disable, force);
        }

        public bool AreInputControlsEnabled { get { return inputTextbox.AreInputControlsEnabled; } }

        public RecognitionSource RecognitionSource
        {
            get { return inputTextbox.RecognitionSource; }
        }

        public Rectangle RegionOnImage
        {
            get { return inputTextbox.RegionOnImage; }
        }

        public int Page
        {
            get { return inputTextbox.Page; }
        }

        /// <summary>
        /// Keeps the tooltip in step with the caption, so the full text shows on hover even when
        /// the 108-pixel label cuts it off.
        /// </summary>
        private void CaptionLabel_TextChanged(object sender, EventArgs e)
        {
            fullCaptionTextToolTip.SetToolTip(CaptionLabel, CaptionLabel.Text);
        }

        public bool MustBeSafe { get { return inputTextbox.MustBeSafe; } }

        public event NeedsValidationChangedEventHandler NeedsValidationChanged;

        private void OnNeedsValidationChanged(NeedsValidationChangedEventHandlerArgs needsValidationChangedEventHandlerArgs)
        {
            if (NeedsValidationChanged != null)
            {
                NeedsValidationChanged(this, needsValidationChangedEventHandlerArgs);
            }
        }

        public bool OcrSelectEnabled { get { return inputTextbox.OcrSelectEnabled; } }

        /// <summary>
        /// Reads inputTextbox.LinkedField.Id directly, so LinkedField must be set before a doctype
        /// change reaches this control. If no setting is found, the current caption stays as it is.
        /// </summary>
        public void OnDoctypeChanged()
        {
            // Caption des Feldes anpassen ggf.
            DoctypeDisplaySetting setting = CompletionSession.Instance.CompletionService.GetDoctypeDisplaySettingForField(inputTextbox.LinkedField.Id);
            if (setting != null)
                Caption = setting.DisplayName;
        }

        public ICollection<HighlightRegion> GetRegionsForHighlighting()
        {
            return inputTextbox.GetRegionsForHighlighting();
        }

        public CompletionFieldBehavior Behavior
        {
            get
            {
                return inputTextbox.Behavior;
            }
            set
            {
                inputTextbox.Behavior = value;
            }
        }

        internal void ResetData()
        {
            inputTextbox.ResetData();
        }

        public bool CanLeaveControl()
        {
            return inputTextbox.CanLeaveControl();
        }

        public bool ShouldBeSelected()
        {
            return inputTextbox.ShouldBeSelected();
        }

        /// <summary>
        /// Always mutes controller events, whatever the method name suggests. It writes the text
        /// with no alternatives, an empty region, page 0, no validity and all three flags false,
        /// then re-enables events unconditionally in finally.
        /// </summary>
        public void SetTextEventsEnabled(string text, object internalValue)
        {
            try
            {
                _eventController.DisableEvents();
                inputTextbox.SetText(text, null, internalValue, Rectangle.Empty, 0, null, false, false, false);
            }
            finally
            {
                _eventController.EnableEvents();
            }
        }

        public object RecognitionInternalValue
        {
            get { return inputTextbox.RecognitionInternalValue; }
        }

        public void ShowControlType(CompletionTextbox.ShowFieldControlType type)
        {
            inputTextbox.ShowControlType(type);
        }

        /// <summary>
        /// Hands errors to the session-wide handler; used by the FieldValueChanged forwarder.
        /// </summary>
        private void HandleException(Exception ex)
        {
            CompletionSession.Instance.ExceptionHandler.HandleException(ex);
        }

        /// <summary>
        /// Raises FieldValueChanged with placeholder arguments (nulls, -1 indexes, and true then
        /// false for the two flags). It passes through the same event-controller gate as the
        /// overload above.
        /// </summary>
        public void OnFieldValueChanged()
        {
            OnFieldValueChanged(new FieldValueChangedEventArgs(null, -1, null, null, true, false, null, null, -1));
        }

        /// <summary>
        /// Raises Validating with a fresh CancelEventArgs. Any Cancel a handler sets is discarded
        /// because the arguments are not kept.
        /// </summary>
        public void OnValidating()
        {
            OnValidating(new CancelEventArgs());
        }

        /// <summary>
        /// Disposes the designer component container when one exists; child controls are disposed
        /// by the base implementation.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the three children and wires the textbox's FieldValueChanged. This wiring, unlike
        /// the handlers in the constructor, does not depend on IsVisualStudio.
        /// </summary>
        private void InitializeComponent()
        {
            this.CaptionLabel = new Label();
            this.validIcon = new Label();
            this.fullCaptionTextToolTip = new ToolTip();
            this.inputTextbox = new CompletionTextbox();
            this.SuspendLayout();
            // 
            // CaptionLabel
            // 
            this.CaptionLabel.Dock = DockStyle.Left;
            this.CaptionLabel.Location = new Point(0, 0);
            this.CaptionLabel.Name = "CaptionLabel";
            this.CaptionLabel.Size = new Size(108, 36);
            this.CaptionLabel.TabIndex = 2;
            this.CaptionLabel.Text = "<Caption>";
            this.CaptionLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.CaptionLabel.TextChanged += new EventHandler(this.CaptionLabel_TextChanged);
            // 
            // validIcon
            // 
            this.validIcon.BackgroundImageLayout = ImageLayout.Center;
            this.validIcon.BorderStyle = BorderStyle.FixedSingle;
            this.validIcon.Dock = DockStyle.Right;
            this.validIcon.Location = new Point(303, 0);
            this.validIcon.MaximumSize = new Size(30, 2);
            this.validIcon.MinimumSize = new Size(30, 2);
            this.validIcon.Name = "validIcon";
            this.validIcon.Size = new Size(30, 2);
            this.validIcon.TabIndex = 13;
            this.validIcon.Visible = false;
            // 
            // inputTextbox
            // 
            this.inputTextbox.BackColor = Color.Transparent;
            this.inputTextbox.Dock = DockStyle.Fill;
            this.inputTextbox.FieldName = null;
            this.inputTextbox.Location = new Point(108, 0);
            this.inputTextbox.LocationIsFixed = true;
            this.inputTextbox.MaximumSize = new Size(2500, 36);
            this.inputTextbox.MinimumSize = new Size(40, 28);
            this.inputTextbox.Name = "inputTextbox";
            this.inputTextbox.NeedsValidation = false;
            this.inputTextbox.Prefix = null;
            this.inputTextbox.ProcessIfNotFoused = false;
            this.inputTextbox.Size = new Size(195, 36);
            this.inputTextbox.TabIndex = 3;
            this.inputTextbox.ThrowFieldValueChangedOnTextChange = false;
            this.inputTextbox.FieldValueChanged += new FieldValueChangedEventHandler(this.inputTextbox_FieldValueChanged);
            // 
            // InputFieldControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.inputTextbox);
            this.Controls.Add(this.validIcon);
            this.Controls.Add(this.CaptionLabel);
            this.Name = "InputFieldControl";
            this.Size = new Size(333, 36);
            this.ResumeLayout(false);
        }
    }
}
