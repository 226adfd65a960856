/*
 * Wraps a CompletionTextbox with a caption label and a collapsible side panel
 * (completionAddressDataDisplayControl) that shows chosen columns of a value-list row. Most
 * interface members forward straight to the inner textbox. Text set through SetText goes to both
 * the textbox and the panel, and a FieldValueChanged from the textbox whose internal value is an
 * IValueRow loads that row into the panel. Panel visibility and the chosen columns are stored per
 * field InternalName through the local user settings service. They are read each time LinkedField
 * is assigned and written after the show, hide and column-selector actions. Outgoing
 * FieldValueChanged notifications pass through _eventController, which some SetText paths switch
 * off for the length of their call.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr.Quick;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common.Completion;
using valreza.CaptureThis.Common.Lookup.Completion;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Recognition;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using valreza.CompletionV2.WinForm.Base.Validations;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.FieldBehaviour;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Workflow.Core;
using DevExpress.XtraEditors;
using Ninject;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Application = System.Windows.Forms.Application;
using Button = System.Windows.Forms.Button;
using UserControl = System.Windows.Forms.UserControl;

namespace valreza.CompletionV2.WinForm.Controls
{
    using LayoutContainer = valreza.CaptureThis.Common.Presentation.LayoutContainer;
    /// <summary>
    /// Besides the three listed interfaces, the explicit IControl and ICompletionControl members
    /// near the end map straight onto the Control base properties of this control.
    /// </summary>
    public sealed class InputFieldControlWithAddressExtension : UserControl, IFieldCompletionControl, IExtendedCompletionControl, CanReactOnDoctypeChanged
    {
        /// <summary>
        /// One logger is shared by every instance. It receives errors caught while applying
        /// settings or toggling the panel, and debug traces on focus changes.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(InputFieldControlWithAddressExtension));
        /// <summary>
        /// Created in the constructor before the design-mode check, so it exists in the designer
        /// too. OnFieldValueChanged reads its AreEventsEnabled flag, and every DisableEvents call
        /// here is paired with EnableEvents in a finally block.
        /// </summary>
        private readonly IEventController _eventController;
        
        /// <summary>
        /// Resolved from the IoC kernel in the constructor. It stays null when the constructor
        /// returns early in design mode or under Visual Studio.
        /// </summary>
        private ICompletionComputerLocalUserSettingsService _localUserSettingsService;
        /// <summary>
        /// The same instance is passed to the column selector dialog, re-applied to the display
        /// control and stored by SaveUserProps; it is not copied. ApplyLocalUserSettings swaps it
        /// for the saved settings object.
        /// </summary>
        private AddressDataDisplayColumnSettings _addressDataDisplayColumnSettings;

        /// <summary>
        /// This is a public delegate field, not an event. Any holder can assign it or invoke it. It
        /// is raised either with the textbox's own sender and args, or with this control and the
        /// current CompletionInternalValue from NotifyCompletionValueChanged.
        /// </summary>
        public AfterInternalCompletionValueChanged AfterInternalCompletionValueChanged;
        
        #region Properties

        /// <summary>
        /// Only stored. Reading or setting ShowRightPanel does not touch any child control.
        /// </summary>
        private bool _showRightPanel = true;
        private bool _showLeftPanel = true;

        public bool LocationIsFixed { get; set; }
        /// <summary>
        /// Kept on this control only and not passed on. The inner textbox's own ProcessIfNotFoused
        /// is set to false in InitializeComponent.
        /// </summary>
        public bool ProcessIfNotFoused { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowRightPanel
        {
            get => _showRightPanel;
            set => _showRightPanel = value;
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowLeftPanel
        {
            get => _showLeftPanel;
            set
            {
                _showLeftPanel = value;
                // The value is mirrored into the textbox, but the getter returns the local copy
                // rather than the textbox's value.
                inputTextbox.ShowLeftPanel = value;
            }
        }
        #endregion

        public InputFieldControlWithAddressExtension()
        {
            InitializeComponent();

            // Built before the design-mode return, so OnFieldValueChanged and SetText can use it
            // in every mode.
            _eventController = new EventController(this, "");

            // In the designer the method stops here, so the designer never reaches the IoC kernel,
            // the settings service or the event wiring below.
            if (DesignMode || DebugTools.IsVisualStudio)
                return;

            BackColor = Color.Transparent;
           
            // These handlers re-raise the textbox's notifications from this control.
            // FieldValueChanged is wired separately in InitializeComponent.
            inputTextbox.NeedsValidationChanged += inputTextbox_NeedsValidationChanged;
            inputTextbox.ValidityChanged += inputTextbox_ValidityChanged;
            inputTextbox.TextChanged += inputTextbox_TextChanged;
            inputTextbox.AfterInternalCompletionValueChanged += inputTextbox_OnInternalCompletionValueChanged;
            _localUserSettingsService = IoC_Kernel.Kernel.Instance.Get<ICompletionComputerLocalUserSettingsService>();
            _addressDataDisplayColumnSettings = new AddressDataDisplayColumnSettings();

            // With TabStop off on all three buttons, keyboard tabbing inside this control only
            // lands on the textbox.
            btnShowSelector.TabStop = false;            
            btnHideAddressDataControl.TabStop = false;
            btnShowAddressDataControl.TabStop = false;
            // The panel starts collapsed. At this point the display control's LinkedField is still
            // null from InitializeComponent, so ApplyLocalUserSettings hides it again. The saved
            // state takes effect only once LinkedField is assigned.
            HideAddressDataDisplay();

            ApplyLocalUserSettings();
            ApplyLayout();
        }

        /// <summary>
        /// Sets the selector button to "..." and picks either images or text arrows for the show
        /// and hide buttons.
        /// </summary>
        private void ApplyLayout()
        {
            btnShowSelector.Image = null;
            btnShowSelector.Text = "...";

            LayoutContainer layout = LayoutContainer.CurrentLayoutContainer;
            // When there is no current layout container, the buttons fall back to "<" and ">"
            // text. Otherwise the text is cleared so that only the white angle icons show.
            if (layout == null)
            {
                btnHideAddressDataControl.Image = null;
                btnHideAddressDataControl.Text = "<";
                btnShowAddressDataControl.Image = null;
                btnShowAddressDataControl.Text = ">";                
            }
            else
            {
                btnHideAddressDataControl.Image = layout.Angle_left_White_16;
                btnHideAddressDataControl.Text = string.Empty;
                btnShowAddressDataControl.Image = layout.Angle_right_White_16;
                btnShowAddressDataControl.Text = string.Empty;
            }
        }

        /// <summary>
        /// Reads the saved entry for the linked field and applies it. Any exception is logged and
        /// swallowed, so a failed load keeps whatever visibility is current.
        /// </summary>
        private void ApplyLocalUserSettings()
        {
            try
            {
                // This guards on the display control's LinkedField, which the LinkedField setter
                // assigns just before calling here. With no field, the panel is forced hidden.
                if (this.completionAddressDataDisplayControl.LinkedField == null)
                {
                    HideAddressDataDisplay();
                    return;
                }

                // Both the load and the entry lookup are keyed by the field's InternalName, the
                // same key that SaveUserProps writes under.
                CompletionComputerLocalUserSettings settings = _localUserSettingsService.Load(this.LinkedField.InternalName);
                var fieldWithAddressExtensionSettings = settings.GetCompletionInputFieldWithAddressExtensionSettingsById(this.LinkedField.InternalName);

                ApplyLocalUserSettings(fieldWithAddressExtensionSettings);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }        
        
        /// <summary>
        /// A null settings object, meaning nothing is saved for this field, leaves visibility and
        /// column settings unchanged.
        /// </summary>
        private void ApplyLocalUserSettings(CompletionInputFieldWithAddressExtensionSettings settings)
        {
            if (settings == null)
                return;

            // Visibility is applied before the field check, so a saved ShowAddressData still takes
            // effect while the column settings are skipped.
            SetAddressDataDisplayVisable(settings.ShowAddressData);

            if (this.completionAddressDataDisplayControl.LinkedField == null)
                return;

            // The saved object replaces the current one. A later LoadData calls
            // InitializeByValueNames on this replaced instance.
            this._addressDataDisplayColumnSettings = settings.AddressDataDisplayColumnSettings;
            completionAddressDataDisplayControl.SetAddressDataDisplayColumnSettings(_addressDataDisplayColumnSettings);
        }

        private void HideAddressDataDisplay()
        {
            SetAddressDataDisplayVisable(false);
        }

        private void ShowAddressDataDisplay()
        {
            SetAddressDataDisplayVisable(true);
        }

        /// <summary>
        /// All toggles happen in one SuspendLayout/ResumeLayout pass. For example, true hides the
        /// show button and shows the hide button, the selector button and the panel; false does the
        /// reverse.
        /// </summary>
        private void SetAddressDataDisplayVisable(bool value)
        {
            try
            {
                SuspendLayout();
                btnShowAddressDataControl.Visible = !value;
                btnHideAddressDataControl.Visible = value;
                btnShowSelector.Visible = value;
                completionAddressDataDisplayControl.Visible = value;
            }
            catch (Exception exception)
            {
                _log.Error(exception);
            }
            finally
            {
                // ResumeLayout runs in finally, so layout resumes even if one of the Visible
                // setters throws.
                ResumeLayout();
            }
        }

        private void inputTextbox_OnInternalCompletionValueChanged(object sender, AfterInternalCompletionValueChangedEventArgs e)
        {
            AfterInternalCompletionValueChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// Unlike the forwarded handler above, this passes this control as sender and builds fresh
        /// args from the current CompletionInternalValue.
        /// </summary>
        public void NotifyCompletionValueChanged()
        {
            AfterInternalCompletionValueChanged?.Invoke(this, new AfterInternalCompletionValueChangedEventArgs(CompletionInternalValue));
        }
        
        #region Events

        private void inputTextbox_ValidityChanged(object sender, ValidityChangedEventArgs e)
        {
            // The textbox stays the sender, so subscribers see the inner textbox, not this
            // control.
            ValidityChanged?.Invoke(sender, e);
        }

        private void inputTextbox_TextChanged(object sender, System.EventArgs e)
        {
            // Calling base.OnTextChanged with the textbox's args raises this control's own
            // TextChanged whenever the textbox text changes.
            base.OnTextChanged(e);
        }
       
        private void inputTextbox_NeedsValidationChanged(object sender, NeedsValidationChangedEventHandlerArgs args)
        {
            // Re-raised through OnNeedsValidationChanged, which swaps the sender to this control.
            OnNeedsValidationChanged(args);
        }

        #endregion Events

        #region Public Methods

        public string Context
        {
            get { return inputTextbox.Context; }
        }

        public event ValidityChangedEventHandler ValidityChanged;
        
        public void PostValidation()
        {
        }

        /// <summary>
        /// Reads and writes only the caption label's font; the textbox keeps its own font.
        /// </summary>
        public Font Font
        {
            get { return CaptionLabel.Font; }
            set { CaptionLabel.Font = value; }
        }

        public string Caption {
            get => CaptionLabel.Text;
            set {
                // Each change fires CaptionLabel_TextChanged, which refreshes the tooltip that
                // holds the full caption.
                CaptionLabel.Text = value;                                
            }
        }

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
        
        /// <summary>
        /// Properties set overrides
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        public Field LinkedField
        {
            get { return inputTextbox.LinkedField; }
            // The caption is recomputed only for a non-null field that differs from the textbox's
            // current one. The children are reassigned and the saved settings re-applied on every
            // assignment, including null or the same field.
            set
            {
                if (value != null && value != inputTextbox.LinkedField)
                {
                    // Changed by DisplayName which returns Completion> Display name unless it's not set 
                    string fieldDisplayName = value.DisplayName;
                    // The displayed name starts as the field's DisplayName. It is replaced only
                    // when a doctype is chosen, a setting container exists for the field id, and
                    // that container has an entry for the doctype id.
                    Doctype doctype = CompletionSession.Instance.ChosenDoctype;
                    if (doctype != null)
                    {
                        // The behavior service is resolved from the kernel on each assignment, not
                        // cached.
                        ICompletionFieldBehaviorService setting = IoC_Kernel.Kernel.Instance.Get<ICompletionFieldBehaviorService>();
                        DoctypeDisplaySettingContainer container = setting.GetSettingContainer(value.Id);
                        if (container != null)
                        {
                            // The container is indexed by doctype id; a null result keeps the
                            // default display name.
                            DoctypeDisplaySetting result = container[doctype.Id];
                            if (result != null)
                            {
                                fieldDisplayName = result.DisplayName;
                            }
                        }
                    }

                    Caption = fieldDisplayName;
                }
                // The textbox is assigned first because the LinkedField getter reads it. The
                // display control comes next because ApplyLocalUserSettings guards on the display
                // control's field.
                inputTextbox.LinkedField = value;
                this.completionAddressDataDisplayControl.LinkedField = value;
                ApplyLocalUserSettings();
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

        public bool RecSourceVisible { get => inputTextbox.RecSourceVisible; set => inputTextbox.RecSourceVisible = value; }

        public void LoadDataNoRecResult(ErrorProvider provider, CompletionTextbox.ShowFieldControlType showType = CompletionTextbox.ShowFieldControlType.Unknown)
        {
            inputTextbox.LoadDataNoRecResults(provider, showType);
        }

        public void SetDocumentField(DocumentField field, DocumentContainer container)
        {
            inputTextbox.SetDocumentField(field, container);            
        }

        public void SetRecognitionResult(DocumentField field, DocumentContainer container)
        {
            inputTextbox.SetRecognitionResult(field, container, false);
        }

        /// <summary>
        /// Inherited from IFieldCompletionControl
        /// </summary>
        /// <param name="container"></param>
        public void LoadData(DocumentContainer container, System.Windows.Forms.ErrorProvider errorProvider)
        {
            // Column settings are initialized from the value list's column names before the panel
            // receives them, so the panel's columns match the current field. With no field or
            // value list, the name list is empty.
            _addressDataDisplayColumnSettings.InitializeByValueNames(GetValueListColumnNames());
            inputTextbox.LoadData(container, errorProvider);
            this.completionAddressDataDisplayControl.SetAddressDataDisplayColumnSettings(_addressDataDisplayColumnSettings);
            this.completionAddressDataDisplayControl.LoadData(container, errorProvider);
            
        }

        /// <summary>
        /// Only the first value list of the linked field is read. For a field with two lists, the
        /// result holds the first list's column names in description order; with none, it is an
        /// empty list, never null.
        /// </summary>
        private List<string> GetValueListColumnNames()
        {
            List<string> columnsName = new List<string>();

            if (LinkedField == null)
                return columnsName;

            IValueList valueList = LinkedField.ValueLists.FirstOrDefault();
            if (valueList == null)
                return columnsName;

            foreach (ValueListColumnDescription valueListColumnDescription in valueList.ValueListDescription.ValueListColumnDescriptions)
            {
                columnsName.Add(valueListColumnDescription.ColumnName);
            }

            return columnsName;
        }

        private IValueRow GetValueRow(string InternalFieldName, DocumentContainer container)
        {
            if (string.IsNullOrWhiteSpace(InternalFieldName))
                return null;

            DocumentField documentField = container.GetOrCreateDocumentField(LinkedField.InternalName);

            IValueRow valueRow = documentField.InternalValue as IValueRow;

            return valueRow;
        }

        /// <summary>
        /// Inherited from IFieldCompletionControl
        /// </summary>
        /// <param name="state"></param>
        public void SetValidityState(ValidityContainer state)
        {           
            inputTextbox.SetValidityState(state);
        }

        /// <summary>
        /// Clears both the textbox and the side panel.
        /// </summary>
        public void Reset()
        {
            inputTextbox.Reset();
            completionAddressDataDisplayControl.Reset();
        }

        public ValidationResult ValidateContent(ValidationExecutionReason validationExecutionReason)
        {
            return inputTextbox.ValidateContent(validationExecutionReason);
        }

        public void SetText(string text)
        {
            // The text doubles as the internal value. For example, SetText("abc") stores "abc" as
            // both the display text and the internal value.
            SetText(text, text);
        }

        public void SetText(string text, object internalValue, LookupViewResultForCompletion lookupViewResult = null)
        {
            // This overload updates both children, unlike SetTextWithoutClearing and
            // SetTextIfFieldIsSet, which touch only the textbox.
            inputTextbox.SetText(text, internalValue, lookupViewResult);
            completionAddressDataDisplayControl.SetText(text, internalValue, lookupViewResult);
        }

        public List<string> GetAlternatives()
        {
            return inputTextbox.GetAlternatives();
        }

        public void SetTextWithoutClearing(string text, List<string> alternatives, object internalValue, Rectangle region = default(Rectangle), int page = 0, bool noAutoComplete = false)
        {
            // Only the textbox is updated, so the panel keeps its previous contents.
            inputTextbox.SetTextWithoutClearing(text, alternatives, internalValue, region, page, noAutoComplete);
        }

        [Obsolete("use SetText(SetTextContainer setTextContainer)")]
        public void SetText(string textToSet, List<string> alternatives, object internalValue, Rectangle region = default(Rectangle), int page = 0, ValidityContainer validity = null, bool disableEvents = true, bool disableValidation = false, bool fromOcrSelect = false)
        {            
            // The arguments are packed into a container and sent through
            // SetText(SetTextContainer), so event suppression behaves the same as on the newer
            // path.
            SetTextContainer setTextContainer = SetTextContainer.Create(textToSet, alternatives, internalValue, region, page, validity, disableEvents, disableValidation, fromOcrSelect);
            this.SetText(setTextContainer);
        }


        public void SetText(SetTextContainer setTextContainer)
        {
            // A null container throws before any child is changed.
            if (setTextContainer == null)
                throw new ArgumentNullException(nameof(setTextContainer));

            try
            {
                // While events are off, any FieldValueChanged that reaches OnFieldValueChanged
                // during both child updates is dropped. The panel refresh in
                // inputTextbox_FieldValueChanged still runs.
                if (setTextContainer.DisableEvents)
                    this._eventController.DisableEvents();

                inputTextbox.SetText(setTextContainer);
                completionAddressDataDisplayControl.SetText(setTextContainer);
            }
            finally
            {
                // EnableEvents runs in finally, so events come back even if a child's SetText
                // throws.
                if (setTextContainer.DisableEvents)
                    this._eventController.EnableEvents();
            }
        }
       
        public bool FocusInputControl()
        {
            // Select runs before Focus; the return value is Focus's result only.
            inputTextbox.Select();
            return inputTextbox.Focus();
        }

        public string GetText()
        {
            return inputTextbox.GetText();
        }
        #endregion Public Methods
        #region Public Props
        /// <summary>
        /// The new keyword hides the base property: this reads and writes the textbox's tab index.
        /// Code that holds this control typed as Control still reaches the base TabIndex.
        /// </summary>
        public new int TabIndex
        {
            get
            {
                return inputTextbox.TabIndex;
            }
            set
            {
                inputTextbox.TabIndex = value;
            }
        }
        /// <summary>
        /// Same hiding as TabIndex. Only callers using this type see the textbox's TabStop.
        /// </summary>
        public new bool TabStop
        {
            get
            {
                return inputTextbox.TabStop;
            }
            set
            {
                inputTextbox.TabStop = value;
            }
        }
        #endregion

        public override string ToString()
        {
            return $"InputFieldControl: {Name}";
        }

        public void ValidateInput(bool force = false)
        {
            inputTextbox.ValidateInput(force);
        }

        public bool NeedsValidation { get => inputTextbox.NeedsValidation; set => inputTextbox.NeedsValidation = value; }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        public ValidityContainer Validity
        {
            get
            {
                return inputTextbox.Validity;
            }
            set
            {
                inputTextbox.Validity = value;
            }
        }

        #region Control Events

        protected override void OnEnter(EventArgs e)
        {
            // After the base handling, the control registers itself with the session's
            // SelectNextControlEngine when one exists.
            base.OnEnter(e);
            if (CompletionSession.Instance.SelectNextControlEngine != null)
            {
                CompletionSession.Instance.SelectNextControlEngine.SetCurrentControl(this);
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);            
            _log.DebugFormat("InputFieldControl {0} OnGotFocus", FieldName);            
            // Focus is handed on to the inner textbox, so the wrapper does not keep focus itself.
            inputTextbox.Focus();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            _log.DebugFormat("InputFieldControl {0} OnLostFocus", FieldName);
        }

        public event FieldValueChangedEventHandler FieldValueChanged;

        /// <summary>
        /// Nothing is raised while _eventController has events disabled, or when there are no
        /// subscribers.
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
        /// Wired in InitializeComponent, so it is hooked even in design mode. Exceptions go to the
        /// session ExceptionHandler rather than back into the textbox.
        /// </summary>
        private void inputTextbox_FieldValueChanged(object sender, FieldValueChangedEventArgs e)
        {
            try
            {
                // The panel is refreshed before the gated forward, so it follows the value even
                // when outgoing events are suppressed.
                this.SetAddressDataDisplay(e.InternalValue);

                OnFieldValueChanged(e);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void SetAddressDataDisplay(object internalValue)
        {
            // Only IValueRow internal values reach the panel. A plain value, such as the string
            // from SetText(text), leaves the panel showing its earlier row.
            IValueRow valueRow = internalValue as IValueRow;
            if (valueRow == null)
                return;

            this.completionAddressDataDisplayControl.LoadData(valueRow);
        }

        public void SetTextIfFieldIsSet(string text, object internalValue, Field field, bool overrideExistingValues = true, bool clearExistingValues = false, ValidityContainer validity = null)
        {
            this.inputTextbox.SetTextIfFieldIsSet(text, internalValue, field, overrideExistingValues, clearExistingValues, validity);
        }

        public bool CanHandleKey(KeyEventArgs keyEventArgs)
        {
            return inputTextbox.CanHandleKey(keyEventArgs);
        }

        public List<Programmability.ICompletionEvents> CompletionEvents
        {
            get { return inputTextbox.CompletionEvents; }
        }

        public int TextBoxWidth
        {
            get
            {
                return inputTextbox.TextBoxWidth;
            }

            set
            {
                // For example, a current width of 276 and a new width of 226 give diffSize 50: the
                // textbox moves 50 right, the caption widens by 50, and the total width stays the
                // same. A new width of 326 gives -50, which reverses both moves.
                int diffSize = inputTextbox.TextBoxWidth - value;
                // Math.Max keeps X at 0 or above. If X is already 0 and diffSize is -50, the
                // textbox stays put while the caption still narrows by 50.
                inputTextbox.Location = new Point(Math.Max(inputTextbox.Location.X + diffSize, 0), inputTextbox.Location.Y);

                CaptionLabel.Size = new Size(CaptionLabel.Size.Width + diffSize, CaptionLabel.Size.Height);
                // The width is set last because diffSize must be taken from the old width.
                inputTextbox.TextBoxWidth = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ValidationInfoText { get => inputTextbox.ValidationInfoText; set => inputTextbox.ValidationInfoText = value; }

        public void DisableForCompletion(bool disable, bool force = false)
        {
            inputTextbox.DisableForCompletion(disable, force);
        }

        public bool AreInputControlsEnabled
        {
            get
            {
                return inputTextbox.AreInputControlsEnabled;
            }
        }

        public RecognitionSource RecognitionSource
        {
            get {
                return inputTextbox.RecognitionSource; 
            }
        }


        private void CaptionLabel_TextChanged(object sender, EventArgs e)
        {
            // The label has a fixed designer size of 102 by 36, so the tooltip carries the full
            // caption text.
            fullCaptionTextToolTip.SetToolTip(this.CaptionLabel, this.CaptionLabel.Text);
        }

        #endregion Control Events


        public bool MustBeSafe
        {
            get { return inputTextbox.MustBeSafe; }
        }

        public event NeedsValidationChangedEventHandler NeedsValidationChanged;

        private void OnNeedsValidationChanged(NeedsValidationChangedEventHandlerArgs needsValidationChangedEventHandlerArgs)
        {
            // The sender is this control rather than the textbox that raised the original event.
            if (NeedsValidationChanged != null)
            {
                NeedsValidationChanged(this, needsValidationChangedEventHandlerArgs);
            }
        }

        public bool OcrSelectEnabled
        {
            get { return inputTextbox.OcrSelectEnabled; }
        }

        #region CanReactOnDoctypeChanged

        public void OnDoctypeChanged()
        {
            // The textbox's LinkedField must be set before this call, since its Id is read without
            // a check. Unlike the LinkedField setter, there is no fallback to the field's
            // DisplayName: with no setting, the caption is left as is.
            DoctypeDisplaySetting display = CompletionSession.Instance.CompletionService.GetDoctypeDisplaySettingForField(inputTextbox.LinkedField.Id);
            if (display != null)
                Caption = display.DisplayName;
        }
        #endregion

        public System.Collections.Generic.ICollection<valreza.AF.Common.ImageViewer.HighlightRegion> GetRegionsForHighlighting()
        {
            return inputTextbox.GetRegionsForHighlighting();
        }

        public Learning.Domain.ValueObjects.FieldBehaviour.CompletionFieldBehavior Behavior { get => inputTextbox.Behavior; set => inputTextbox.Behavior = value; }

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

        public void SetTextEventsEnabled(string text, object internalValue)
        {
            // Events are disabled for the whole call. Any FieldValueChanged that reaches this
            // control meanwhile is dropped by the gate.
            try
            {
                _eventController.DisableEvents();

                // The text goes only to the textbox, with no alternatives, an empty region, page 0
                // and no validity, so the panel is not updated here.
                inputTextbox.SetText(text, null, internalValue, Rectangle.Empty, 0, null, false, false, false);
            }
            finally
            {
                _eventController.EnableEvents();
            }
        }

        public object RecognitionInternalValue => inputTextbox.RecognitionInternalValue;

        public void ShowControlType(CompletionTextbox.ShowFieldControlType type)
        {
            inputTextbox.ShowControlType(type);
        }

        private void HandleException(Exception ex)
        {
            // Passes the exception to the session-wide handler; nothing is rethrown here.
            CompletionSession.Instance.ExceptionHandler.HandleException(ex);
        }

        public void OnFieldValueChanged()
        {
            // Raises FieldValueChanged with a fixed argument set instead of one coming from the
            // textbox, still subject to the event gate.
            OnFieldValueChanged(new FieldValueChangedEventArgs(null, -1, null, null, true));
        }

        public void OnValidating()
        {
            // Raises the Validating event with fresh CancelEventArgs; whether a handler sets
            // Cancel is not reported back.
            OnValidating(new CancelEventArgs());
        }

        /// <summary>
        /// When columns are already selected, the panel is shown and the state saved at once.
        /// Otherwise the column selector opens first, so the first expand with nothing selected
        /// goes through the dialog.
        /// </summary>
        private void btnShowAddressDataControl_Click(object sender, EventArgs e)
        {
            if (_addressDataDisplayColumnSettings.HasAnySelected())
            {
                ShowAddressDataDisplay();
                SaveUserProps();
                return;
            }
            ShowAddressDataDisplayControlColumnSelector();
        }

        private void ShowAddressDataDisplayControlColumnSelector()
        {
            // The dialog receives the live settings object, and the using block disposes it after
            // it closes.
            using (AddressDataDisplayControlColumnSelector addressDataDisplayControlColumnSelector = new AddressDataDisplayControlColumnSelector(_addressDataDisplayColumnSettings, "Translation", inputTextbox.DisplayName))
            {
                var dialogResult = addressDataDisplayControlColumnSelector.ShowDialog(this);
                // Only OK applies anything; any other result returns without touching visibility
                // or saving.
                if (dialogResult == System.Windows.Forms.DialogResult.OK)
                {
                    this.completionAddressDataDisplayControl.SetAddressDataDisplayColumnSettings(_addressDataDisplayColumnSettings);
                    if (_addressDataDisplayColumnSettings.HasAnySelected())
                    {
                        ShowAddressDataDisplay();
                    }

                    // This is the complement of the check above, so exactly one of show or hide
                    // runs after OK.
                    if (!_addressDataDisplayColumnSettings.HasAnySelected())
                    {
                        HideAddressDataDisplay();
                    }
                    SaveUserProps();
                }
            }            
        }

        /// <summary>
        /// A load-modify-save round trip keyed by the field's InternalName. The entry is created on
        /// first save, and the panel's current Visible value is stored, so callers change
        /// visibility before calling this.
        /// </summary>
        private void SaveUserProps()
        {
            // With no linked field there is no key, so nothing is saved.
            if (this.completionAddressDataDisplayControl.LinkedField == null)
                return;

            CompletionComputerLocalUserSettings settings = _localUserSettingsService.Load(this.LinkedField.InternalName);
            CompletionInputFieldWithAddressExtensionSettings fieldWithAddressExtensionSettings = settings.GetCompletionInputFieldWithAddressExtensionSettingsById(this.LinkedField.InternalName);
            if (fieldWithAddressExtensionSettings == null)
            {
                fieldWithAddressExtensionSettings = new CompletionInputFieldWithAddressExtensionSettings();
                fieldWithAddressExtensionSettings.Id = this.LinkedField.InternalName;
            }
            fieldWithAddressExtensionSettings.AddressDataDisplayColumnSettings = this._addressDataDisplayColumnSettings;
            fieldWithAddressExtensionSettings.ShowAddressData = this.completionAddressDataDisplayControl.Visible;
            // Update replaces or adds the entry in the loaded settings; Save then persists the
            // whole settings object.
            settings.Update(fieldWithAddressExtensionSettings);
            _localUserSettingsService.Save(settings);
        }

        private void btnHideAddressDataControl_Click(object sender, EventArgs e)
        {
            // The state is saved right after hiding, so the collapsed state is restored the next
            // time LinkedField is assigned.
            HideAddressDataDisplay();
            SaveUserProps();
        }

        /// <summary>
        /// These explicit IControl members map straight onto the Control base properties of this
        /// control.
        /// </summary>
        bool IControl.IsDisposed { get => this.IsDisposed; }
        Point IControl.Location { get => this.Location; set => this.Location = value; }
        System.Drawing.Region IControl.Region { get => this.Region; set => this.Region = value; }
        int IControl.Top { get => this.Top; set => this.Top = value; }
        int IControl.Width { get => this.Width; set => this.Width = value; }
        int IControl.Height { get => this.Height; set => this.Height = value; }
        int IControl.Bottom { get => this.Bottom; }
        int IControl.Left { get => this.Left; set => this.Left = value; }
        Control IControl.TopLevelControl { get => this.TopLevelControl; }
        bool IControl.UseWaitCursor { get => this.UseWaitCursor; set => this.UseWaitCursor = value; }
        bool IControl.Visible { get => this.Visible; set => this.Visible = value; }
        bool IControl.IsHandleCreated { get => this.IsHandleCreated; }
        string IControl.Name { get => this.Name; set => this.Name = value; }
        Control IControl.Parent { get => this.Parent; set => this.Parent = value; }
        Padding IControl.Margin { get => this.Margin; set => this.Margin = value; }

        bool ICompletionControl.Visible { get => this.Visible; set => this.Visible = value; }

        private void btnShowSelector_Click(object sender, EventArgs e)
        {
            // Opens the selector even when columns are already chosen, so the user can change them
            // while the panel is open.
            ShowAddressDataDisplayControlColumnSelector();
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The main editor; most public members of this control forward to it.
        /// </summary>
        private CompletionTextbox inputTextbox;
        private System.Windows.Forms.Label CaptionLabel;
        private System.Windows.Forms.ToolTip fullCaptionTextToolTip;
        private System.Windows.Forms.TableLayoutPanel tblPanelFieldAndAddress;
        private System.Windows.Forms.Panel panTextBoxAndErrProvider;
        private DevExpress.XtraEditors.SimpleButton btnShowAddressDataControl;
        private DevExpress.XtraEditors.SimpleButton btnHideAddressDataControl;
        /// <summary>
        /// The side panel that shows the chosen columns of an IValueRow. It spans both table rows
        /// in column 3.
        /// </summary>
        private CompletionAddressDataDisplayControl completionAddressDataDisplayControl;
        private DevExpress.XtraEditors.SimpleButton btnShowSelector;

        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; base.Dispose handles the child
            // controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Table layout: caption in column 0, the textbox panel in column 1, the show button in
        /// column 2, the panel in column 3, and the hide and selector buttons in column 4, rows 0
        /// and 1. The panel, hide button and selector start hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.CaptionLabel = new System.Windows.Forms.Label();
            this.fullCaptionTextToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.tblPanelFieldAndAddress = new System.Windows.Forms.TableLayoutPanel();
            this.panTextBoxAndErrProvider = new System.Windows.Forms.Panel();
            this.inputTextbox = new CompletionTextbox();
            this.btnShowAddressDataControl = new DevExpress.XtraEditors.SimpleButton();
            this.btnHideAddressDataControl = new DevExpress.XtraEditors.SimpleButton();
            this.completionAddressDataDisplayControl = new CompletionAddressDataDisplayControl();
            this.btnShowSelector = new DevExpress.XtraEditors.SimpleButton();
            this.tblPanelFieldAndAddress.SuspendLayout();
            this.panTextBoxAndErrProvider.SuspendLayout();
            this.SuspendLayout();
            // 
            // CaptionLabel
            // 
            this.CaptionLabel.Location = new System.Drawing.Point(3, 0);
            this.CaptionLabel.Name = "CaptionLabel";
            this.CaptionLabel.Size = new System.Drawing.Size(102, 36);
            this.CaptionLabel.TabIndex = 2;
            this.CaptionLabel.Text = "<Caption>";
            this.CaptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.CaptionLabel.TextChanged += new System.EventHandler(this.CaptionLabel_TextChanged);
            // 
            // tblPanelFieldAndAddress
            // 
            this.tblPanelFieldAndAddress.AutoSize = true;
            this.tblPanelFieldAndAddress.ColumnCount = 5;
            this.tblPanelFieldAndAddress.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 108F));
            this.tblPanelFieldAndAddress.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 279F));
            this.tblPanelFieldAndAddress.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tblPanelFieldAndAddress.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 363F));
            this.tblPanelFieldAndAddress.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 521F));
            this.tblPanelFieldAndAddress.Controls.Add(this.panTextBoxAndErrProvider, 1, 0);
            this.tblPanelFieldAndAddress.Controls.Add(this.CaptionLabel, 0, 0);
            this.tblPanelFieldAndAddress.Controls.Add(this.btnShowAddressDataControl, 2, 0);
            this.tblPanelFieldAndAddress.Controls.Add(this.btnHideAddressDataControl, 4, 0);
            this.tblPanelFieldAndAddress.Controls.Add(this.completionAddressDataDisplayControl, 3, 0);
            this.tblPanelFieldAndAddress.Controls.Add(this.btnShowSelector, 4, 1);
            this.tblPanelFieldAndAddress.Dock = System.Windows.Forms.DockStyle.Top;
            this.tblPanelFieldAndAddress.Location = new System.Drawing.Point(0, 0);
            this.tblPanelFieldAndAddress.Name = "tblPanelFieldAndAddress";
            this.tblPanelFieldAndAddress.RowCount = 2;
            this.tblPanelFieldAndAddress.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblPanelFieldAndAddress.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblPanelFieldAndAddress.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tblPanelFieldAndAddress.Size = new System.Drawing.Size(1142, 1083);
            this.tblPanelFieldAndAddress.TabIndex = 14;
            // 
            // panTextBoxAndErrProvider
            // 
            this.panTextBoxAndErrProvider.Controls.Add(this.inputTextbox);
            this.panTextBoxAndErrProvider.Dock = System.Windows.Forms.DockStyle.Top;
            this.panTextBoxAndErrProvider.Location = new System.Drawing.Point(111, 3);
            this.panTextBoxAndErrProvider.Name = "panTextBoxAndErrProvider";
            this.panTextBoxAndErrProvider.Size = new System.Drawing.Size(273, 30);
            this.panTextBoxAndErrProvider.TabIndex = 15;
            // 
            // inputTextbox
            // 
            this.inputTextbox.BackColor = System.Drawing.Color.Transparent;
            this.inputTextbox.FieldName = null;
            this.inputTextbox.Location = new System.Drawing.Point(0, 0);
            this.inputTextbox.LocationIsFixed = true;
            this.inputTextbox.Margin = new System.Windows.Forms.Padding(5);
            this.inputTextbox.MaximumSize = new System.Drawing.Size(2500, 36);
            this.inputTextbox.MinimumSize = new System.Drawing.Size(108, 0);
            this.inputTextbox.Name = "inputTextbox";
            this.inputTextbox.NeedsValidation = false;
            this.inputTextbox.Prefix = null;
            this.inputTextbox.ProcessIfNotFoused = false;
            this.inputTextbox.Size = new System.Drawing.Size(276, 30);
            this.inputTextbox.TabIndex = 3;
            this.inputTextbox.ThrowFieldValueChangedOnTextChange = false;
            this.inputTextbox.FieldValueChanged += new FieldValueChangedEventHandler(this.inputTextbox_FieldValueChanged);
            // 
            // btnShowAddressDataControl
            // 
            this.btnShowAddressDataControl.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnShowAddressDataControl.Appearance.Options.UseFont = true;
            this.btnShowAddressDataControl.Location = new System.Drawing.Point(390, 6);
            this.btnShowAddressDataControl.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            this.btnShowAddressDataControl.MinimumSize = new System.Drawing.Size(10, 15);
            this.btnShowAddressDataControl.Name = "btnShowAddressDataControl";
            this.btnShowAddressDataControl.Size = new System.Drawing.Size(25, 23);
            this.btnShowAddressDataControl.TabIndex = 15;
            this.btnShowAddressDataControl.Text = ">";
            this.btnShowAddressDataControl.Click += new System.EventHandler(this.btnShowAddressDataControl_Click);
            // 
            // btnHideAddressDataControl
            // 
            this.btnHideAddressDataControl.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnHideAddressDataControl.Appearance.Options.UseFont = true;
            this.btnHideAddressDataControl.Location = new System.Drawing.Point(784, 6);
            this.btnHideAddressDataControl.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            this.btnHideAddressDataControl.MinimumSize = new System.Drawing.Size(10, 15);
            this.btnHideAddressDataControl.Name = "btnHideAddressDataControl";
            this.btnHideAddressDataControl.Size = new System.Drawing.Size(25, 23);
            this.btnHideAddressDataControl.TabIndex = 17;
            this.btnHideAddressDataControl.Text = "<";
            this.btnHideAddressDataControl.Visible = false;
            this.btnHideAddressDataControl.Click += new System.EventHandler(this.btnHideAddressDataControl_Click);
            // 
            // completionAddressDataDisplayControl
            // 
            this.completionAddressDataDisplayControl.AutoSize = true;
            this.completionAddressDataDisplayControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.completionAddressDataDisplayControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.completionAddressDataDisplayControl.DocumentLoaded = false;
            this.completionAddressDataDisplayControl.LinkedField = null;
            this.completionAddressDataDisplayControl.Location = new System.Drawing.Point(418, 0);
            this.completionAddressDataDisplayControl.Margin = new System.Windows.Forms.Padding(0);
            this.completionAddressDataDisplayControl.Name = "completionAddressDataDisplayControl";
            this.completionAddressDataDisplayControl.Prefix = null;
            this.tblPanelFieldAndAddress.SetRowSpan(this.completionAddressDataDisplayControl, 2);
            this.completionAddressDataDisplayControl.Size = new System.Drawing.Size(363, 1083);
            this.completionAddressDataDisplayControl.TabIndex = 18;
            this.completionAddressDataDisplayControl.Visible = false;
            // 
            // btnShowSelector
            // 
            this.btnShowSelector.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnShowSelector.Appearance.Options.UseFont = true;
            this.btnShowSelector.Location = new System.Drawing.Point(784, 37);
            this.btnShowSelector.Margin = new System.Windows.Forms.Padding(3, 1, 3, 3);
            this.btnShowSelector.MinimumSize = new System.Drawing.Size(10, 15);
            this.btnShowSelector.Name = "btnShowSelector";
            this.btnShowSelector.Size = new System.Drawing.Size(25, 23);
            this.btnShowSelector.TabIndex = 19;
            this.btnShowSelector.Text = "...";
            this.btnShowSelector.Visible = false;
            this.btnShowSelector.Click += new System.EventHandler(this.btnShowSelector_Click);
            // 
            // InputFieldControlWithAddressExtension
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.tblPanelFieldAndAddress);
            this.Name = "InputFieldControlWithAddressExtension";
            this.Size = new System.Drawing.Size(1142, 1083);
            this.tblPanelFieldAndAddress.ResumeLayout(false);
            this.tblPanelFieldAndAddress.PerformLayout();
            this.panTextBoxAndErrProvider.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
