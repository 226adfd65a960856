/*
 * Shows one labelled value row: a caption on the left, a disabled text box holding the value, and
 * a hidden marker on the right. Text goes in through SetText or Reset and comes out through
 * GetText or CompletionText, while focus, tab order and tab stop pass straight to the text box.
 * The validation members return fixed results. FieldValueChanged is raised only while the
 * EventController built in the constructor reports events as enabled. Exceptions from the
 * field-change relay go to the session's exception handler instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Control = System.Windows.Forms.Control;
using Label = System.Windows.Forms.Label;
using ValidityChangedEventArgs = valreza.CompletionV2.WinForm.BaseControls.ValidityChangedEventArgs;
using UserControl = System.Windows.Forms.UserControl;
using FieldValueChangedEventArgs = valreza.CompletionV2.WinForm.BaseControls.FieldValueChangedEventArgs;
using NeedsValidationChangedEventHandler = valreza.CompletionV2.WinForm.Base.BaseControls.NeedsValidationChangedEventHandler;
using NeedsValidationChangedEventHandlerArgs = valreza.CompletionV2.WinForm.Base.BaseControls.NeedsValidationChangedEventHandlerArgs;
using ValidationExecutionReason = valreza.CompletionV2.WinForm.Base.BaseControls.ValidationExecutionReason;
using ValidationResult = valreza.CompletionV2.WinForm.Base.Validations.ValidationResult;

using valreza.AF.Common;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Exceptions;
using valreza.CaptureThis.Common.Lookup.Completion;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureIntelligence.Services;
using valreza.CompletionV2.Common;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm.Base;
using valreza.CompletionV2.WinForm.Base.Validations;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using Button = System.Windows.Forms.Button;
using DateTimePicker = System.Windows.Forms.DateTimePicker;
using TextBox = System.Windows.Forms.TextBox;
using CheckBox = System.Windows.Forms.CheckBox;
using DebugTools = valreza.AF.Common.Tools.DebugTools;

namespace valreza.CompletionV2.WinForm.Controls
{
    public sealed class ValueListColumnControl : UserControl
    {
        /// <summary>
        /// One logger shared by all instances, used for the focus debug messages.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof (ValueListColumnControl));

        /// <summary>
        /// Created once in the constructor for this control, and its AreEventsEnabled decides
        /// whether OnFieldValueChanged raises anything.
        /// </summary>
        private readonly IEventController _eventController;
        private string _context;
        private bool _locationIsFixed;

        /// <summary>
        /// Backs both FieldName and InternalFieldName. It starts empty, so log lines print an empty
        /// name until it is set.
        /// </summary>
        private string _internalFieldName = "";
        /// <summary>
        /// Starts at -1, and only the TextBoxWidth property reads or writes it here.
        /// </summary>
        private int _textBoxWidth = -1;

        private TextBox inputTextbox;
        private Label CaptionLabel;
        private Label validIcon;
        private ToolTip fullCaptionTextToolTip;
        private IContainer components = null;

        public bool ProcessIfNotFoused { get; set; }
        public bool LocationIsFixed { get => _locationIsFixed; set => _locationIsFixed = value; }

        private CompletionFieldBehavior _behavior;

        public ValueListColumnControl()
        {

            InitializeComponent();
            // Created after InitializeComponent, so the child controls already exist when the
            // controller receives this control.
            _eventController = new EventController(this, "");
            // The transparent background is applied only outside Visual Studio, so the designer
            // shows the default colour.
            if (!DebugTools.IsVisualStudio)
            {
                BackColor = Color.Transparent;
            }
        }

        private void inputTextbox_ValidityChanged(object sender, valreza.CompletionV2.WinForm.BaseControls.ValidityChangedEventArgs e)
        {
            // The original sender is passed on, not this control, and the call is skipped when
            // nobody subscribes.
            ValidityChanged?.Invoke(sender, e);
        }
        private void inputTextbox_TextChanged(object sender, EventArgs e)
        {
            // Raises this control's own TextChanged so that subscribers to the row see edits made
            // in the inner text box.
            OnTextChanged(e);
        }
        
        private void inputTextbox_NeedsValidationChanged(object sender, NeedsValidationChangedEventHandlerArgs args)
        {
            OnNeedsValidationChanged(args);
        }

        public string Context
        {
            get
            {
                return _context;
            }
        }

        public event valreza.CompletionV2.WinForm.BaseControls.ValidityChangedEventHandler ValidityChanged;

        public void PostValidation()
        {
        }

        /// <summary>
        /// Shows or hides the right-hand marker, which starts hidden. Attributes keep it out of the
        /// property grid, IntelliSense, serialization and data binding.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        public bool ShowCheckBox
        {
            get { return validIcon.Visible;}
            set { validIcon.Visible = value;}

        }

        /// <summary>
        /// Applies only to the caption label, and the text box keeps its own font.
        /// </summary>
        public Font Font
        {
            get { return CaptionLabel.Font; }
            set { CaptionLabel.Font = value; }
        }

        public string Caption
        {
            get { return CaptionLabel.Text; }
            set { CaptionLabel.Text = value; }
        }

        public string FieldName
        {
            get
            {
                return _internalFieldName;
            }
        }

        /// <summary>
        /// Gets the name of the internal fieldname used by capturing systems.
        /// </summary>
        /// <value>The name of the fieldname used by completion.</value>
        public string InternalFieldName
        {
            get { return _internalFieldName; }
            set { _internalFieldName = value; }
        }

        public string CompletionText
        {
            get { return inputTextbox.Text; }
        }
        public void Reset()
        {
            // Clears only the text. ResetData also clears the marker's text and image.
            inputTextbox.Clear();
        }

        public ValidationResult ValidateContent(ValidationExecutionReason validationExecutionReason)
        {
            // Returns the same result for every execution reason.
            return new ValidationResult("", false);
        }

        public void SetText(string text)
        {
            // Passes the text as its own internal value, with no lookup result.
            SetText(text, text, null);
        }

        /// <summary>
        /// Sets the text to be shown in the control. This method doesn't induce any live logic.
        /// </summary>
        /// <param name="text">The text.</param>
        public void SetText(string text, object internalValue, LookupViewResultForCompletion lookupViewResult = null)
        {
            // Only the visible text is applied. The internal value and lookup result are not
            // stored.
            inputTextbox.Text = text;
        }

        public bool FocusInputControl()
        {
            // Focus returns false while the text box cannot take focus, as it cannot while
            // disabled, which it is after InitializeComponent.
            inputTextbox.Select();
            return inputTextbox.Focus();
        }

        public string GetText()
        {
            return inputTextbox.Text;
        }

        /// <summary>
        /// TabIndex and TabStop route to the inner text box, so tab ordering set on this control
        /// actually applies to the text box.
        /// </summary>
        public int TabIndex
        {
            get { return inputTextbox.TabIndex;}
            set { inputTextbox.TabIndex = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the user can give the focus to this control using the TAB key.
        /// </summary>
        /// <value><c>true</c> if the user can give the focus to the control using the TAB key; otherwise, <c>false</c>.</value>
        public bool TabStop
        {
            get { return inputTextbox.TabStop; }
            set { inputTextbox.TabStop = value; }
        }

        public override string ToString()
        {
            return string.Format("ValueListColumnControl: {0}", Name);
        }

        public bool NeedsValidation
        {
            get { return false; }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        public ValidityContainer Validity
        {
            // A new container is built on every read, so changes made to a returned instance are
            // not kept.
            get { return new ValidityContainer(); }
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            _log.DebugFormat("ValueListColumnControl {0} OnGotFocus", FieldName);
            // Moves focus on to the text box after the base handling, so focusing the row lands in
            // its input.
            inputTextbox.Focus();
        }
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            _log.DebugFormat("ValueListColumnControl {0} OnLostFocus", FieldName);
        }

        public event valreza.CompletionV2.WinForm.BaseControls.FieldValueChangedEventHandler FieldValueChanged;

        public void OnFieldValueChanged(FieldValueChangedEventArgs fieldValueChangedEventArgs)
        {
            // While events are disabled the call returns without raising or queuing anything.
            if (!_eventController.AreEventsEnabled)
                return;

            if (FieldValueChanged != null)
            {
                FieldValueChanged(this, fieldValueChangedEventArgs);
            }
        }

        private void inputTextbox_FieldValueChanged(object sender, FieldValueChangedEventArgs e)
        {
            // A throwing subscriber is passed to the session's exception handler instead of
            // escaping into the event chain.
            try
            {
                OnFieldValueChanged(e);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
        public int TextBoxWidth
        {
            get { return _textBoxWidth; }
            set { _textBoxWidth = value; }
        }
        private void CaptionLabel_TextChanged(object sender, EventArgs e)
        {
            // The caption label has a fixed 108-pixel width, so the tooltip lets the full caption
            // be read when it is cut off.
            fullCaptionTextToolTip.SetToolTip(CaptionLabel, CaptionLabel.Text);
        }

        public bool MustBeSafe
        {
            get { return false; }
        }

        public event NeedsValidationChangedEventHandler NeedsValidationChanged;
        private void OnNeedsValidationChanged(NeedsValidationChangedEventHandlerArgs needsValidationChangedEventHandlerArgs)
        {
            if (NeedsValidationChanged != null)
            {
                NeedsValidationChanged(this, needsValidationChangedEventHandlerArgs);
            }
        }
        public void OnDoctypeChanged()
        {
            
        }

        public ICollection<HighlightRegion> GetRegionsForHighlighting()
        {
            // A new empty list each time, so this control never contributes highlight regions.
            return new List<HighlightRegion>();
        }

        public CompletionFieldBehavior Behavior
        {
            get { return _behavior; }
            set { _behavior = value; }
        }

        internal void ResetData()
        {
            inputTextbox.Clear();
            // Clears the marker's text and image along with the input text, going further than
            // Reset.
            validIcon.ResetText();
            validIcon.BackgroundImage = null;
        }

        private void HandleException(Exception ex)
        {
            CompletionSession.Instance.ExceptionHandler.HandleException(ex);
        }


        public void OnFieldValueChanged()
        {
            // Raises FieldValueChanged with fixed arguments, and it is still subject to the
            // events-enabled check.
            this.OnFieldValueChanged(new FieldValueChangedEventArgs(null, -1, null, null, true, false, null, null, -1));
        }

        public void OnValidating()
        {
            // Raises Validating with a fresh CancelEventArgs, and its Cancel flag is not read
            // afterwards.
            this.OnValidating(new System.ComponentModel.CancelEventArgs());
        }

        protected override void Dispose(bool disposing)
        {
            // Disposing components also disposes the tooltip, because the tooltip was created
            // inside that container.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The caption is docked left at a minimum of 108 by 36, and the marker is docked right at
        /// a fixed 30 by 2. The text box sits at a fixed 220-pixel width and starts disabled, so
        /// the user cannot type into it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.CaptionLabel = new Label();
            this.validIcon = new Label();
            this.fullCaptionTextToolTip = new ToolTip(this.components);
            this.inputTextbox = new TextBox();
            this.SuspendLayout();
            // 
            // CaptionLabel
            // 
            this.CaptionLabel.BackColor = Color.Transparent;
            this.CaptionLabel.Dock = DockStyle.Left;
            this.CaptionLabel.Location = new Point(0, 0);
            this.CaptionLabel.MinimumSize = new Size(108, 36);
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
            this.validIcon.Location = new Point(354, 0);
            this.validIcon.MaximumSize = new Size(30, 2);
            this.validIcon.MinimumSize = new Size(30, 2);
            this.validIcon.Name = "validIcon";
            this.validIcon.Size = new Size(30, 2);
            this.validIcon.TabIndex = 13;
            this.validIcon.Visible = false;
            // 
            // inputTextbox
            // 
            this.inputTextbox.Enabled = false;
            this.inputTextbox.Location = new Point(137, 6);
            this.inputTextbox.MaximumSize = new Size(220, 21);
            this.inputTextbox.MinimumSize = new Size(220, 21);
            this.inputTextbox.Name = "inputTextbox";
            this.inputTextbox.Size = new Size(220, 20);
            this.inputTextbox.TabIndex = 3;
            // 
            // ValueListColumnControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.inputTextbox);
            this.Controls.Add(this.validIcon);
            this.Controls.Add(this.CaptionLabel);
            this.Name = "ValueListColumnControl";
            this.Size = new Size(384, 36);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
