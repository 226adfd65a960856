using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Lookup.Completion;
using valreza.CaptureThis.Common.Recognition;
using valreza.CompletionV2.Common.Models;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm.Base;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using valreza.CompletionV2.WinForm.Base.Validations;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.CompletionV2.WinForm.Layout;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities.FieldBehaviour;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Translation;
using valreza.Workflow.Core;
using Field = valreza.Learning.Domain.Entities.Recognition.Field;

namespace valreza.CompletionV2.WinForm.Controls
{
    /// <summary>
    /// DocumentInputTypeControl
    /// </summary>
    public partial class DocumentInputTypeControl : CompletionControlBase, IDocumentInputTypeControl, CanReactOnDoctypeChanged, ISelectNextControlBehaviour
    {

        /// <summary>
        /// Event controller
        /// </summary>
        private readonly IEventController _eventController;

        /// <summary>
        /// Must focus
        /// </summary>
        private bool _mustFocus;

        /// <summary>
        /// Field
        /// </summary>
        private Field _field;

        /// <summary>
        /// Gets the error provider.
        /// </summary>
        /// <value>
        /// The error provider.
        /// </value>
        public ErrorProvider ErrorProvider { get; private set; }

        /// <summary>
        /// Gets the context.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Context => TranslationService.Translate("Dokumenteingangstyp");

        #region CONSTRUCTORS

        /// <summary>
        /// Constructor of the DocumentInputTypeControl.
        /// </summary>
        public DocumentInputTypeControl()
        {
            InitializeComponent();

            // The designer and Visual Studio hosts get only the layout: no items, no wheel handler
            // and no event controller, so every member that uses _eventController expects a
            // runtime host.
            if (DesignMode || AF.Common.Tools.DebugTools.IsVisualStudio)
                return;

            // Register MouseWheel event
            cbField.MouseWheel += CbFieldOnMouseWheel;

            _eventController = new EventController(this, "") { };
            // The list holds the display names of the selectable directions; every later lookup
            // converts a selected name back through GetFromName.
            DocumentInputTypeExtension.GetSelectableValues().ForEach(name => cbField.Items.Add(name));
        }

        /// <summary>
        /// Marks wheel events as handled so scrolling over the closed list does not change the
        /// selected direction; the cast relies on WinForms passing HandledMouseEventArgs for wheel
        /// events.
        /// </summary>
        private void CbFieldOnMouseWheel(object sender, MouseEventArgs e)
        {
            ((HandledMouseEventArgs)e).Handled = true;
        }

        #endregion CONSTRUCTORS

        #region EVENT

        /// <summary>
        /// Event that is raised everytime the Validity has been changed
        /// </summary>
        public event ValidityChangedEventHandler ValidityChanged;

        /// <summary>
        /// Event that is raised everytime the FieldValue has been changed
        /// </summary>
        public event FieldValueChangedEventHandler FieldValueChanged;

        /// <summary>
        /// Fire the FieldValueChanged event
        /// </summary>
        private void OnFieldValueChanged()
        {

            if (!_eventController.AreEventsEnabled)
                return;

            FieldValueChanged?.Invoke(this, new FieldValueChangedEventArgs(GetField(), -1, GetText(), null, true));
        }

        #endregion EVENT

        #region IDocumentControl
        /// <summary>
        /// Gets cached field or resolve it
        /// </summary>
        /// <returns></returns>
        public Field GetField()
        {
            // Resolved lazily and cached for the lifetime of the control, so the service is
            // queried at most once unless it returns null.
            if (_field == null)
            {
                var fieldService = Kernel.Instance.Get<IFieldService>();
                var field = fieldService.GetField("DocumentInputType");
                _field = field;
            }
            return _field;
        }

        /// <summary>
        /// Loads the data.
        /// </summary>
        /// <param name="container"></param>
        /// <param name="errorProvider"></param>
        public void LoadData(DocumentContainer container, ErrorProvider errorProvider)
        {
            // Set before loading so that a document without a stored direction leaves the control
            // wanting focus; SelectDocumentInputType clears it once a real direction is found.
            _mustFocus = true;
            try
            {
                // Events stay off for the whole load so that Reset and the programmatic selection
                // neither raise FieldValueChanged nor mark the value as manually entered; the
                // finally block turns them back on even if loading throws.
                _eventController.DisableEvents();

                InitializeCompletionBehavior();

                ErrorProvider = errorProvider;
                Reset();

                var docInputType = GetDocumentInputTypeFromContainer(container);
                SelectDocumentInputType(docInputType);

                // Set again after selection because SelectDocumentInputType only writes the
                // session when an entry matches; with no match the session would otherwise keep
                // the previous document's direction.
                CompletionSession.Instance.DocumentInputType = docInputType;

                // Set the initial Validity depending on the current State
                SetValidity();

                DocumentLoaded = true;
            }
            finally
            {
                _eventController.EnableEvents();
            }
        }

        /// <summary>
        /// Inits the completion behavior.
        /// </summary>
        private void InitializeCompletionBehavior()
        {
            // Without a chosen doctype, visibility, Behavior and caption are left untouched.
            if (CompletionSession.Instance.ChosenDoctype == null)
                return;

            var behaviorService = Kernel.Instance.Get<ICompletionFieldBehaviorService>();
            DoctypeDisplaySettingContainer completionBehaviorContainer = behaviorService.GetSettingContainer((int)GetField().Id, null);

            // A doctype with no display setting for this field hides the control and keeps the
            // previous Behavior and caption.
            if (completionBehaviorContainer[(int)CompletionSession.Instance.ChosenDoctype.Id] == null)
            {
                Visible = false;
                return;
            }

            Behavior = completionBehaviorContainer[(int)CompletionSession.Instance.ChosenDoctype.Id].DisplayBehaviour.DisplayBehaviour;

            CaptionLabel.Text = completionBehaviorContainer[(int)CompletionSession.Instance.ChosenDoctype.Id].DisplayName;
            // The caption is replaced before the visibility check, so a hidden field still carries
            // the doctype's display name.
            Visible = Behavior != Learning.Domain.ValueObjects.FieldBehaviour.CompletionFieldBehavior.HiddenField;
        }

        private void SelectDocumentInputType(DocumentInputType documentInputType)
        {
            foreach (var obj in cbField.Items)
            {
                if (!(obj is string name))
                    continue;

                if (name.GetFromName() != documentInputType)
                    continue;

                // Only a real direction clears the focus request; when the stored value is
                // UNDEFINED the matching entry is still selected, but the control keeps asking for
                // focus.
                if (documentInputType != DocumentInputType.Unknown)
                    _mustFocus = false;

                cbField.SelectedItem = name;
                CompletionSession.Instance.DocumentInputType = documentInputType;
                // Invoked by hand because events are disabled during LoadData; the handler's own
                // guard makes this call a no-op there, so the session and recognition icon keep
                // the loaded values rather than being set to Manual.
                cbField_SelectedIndexChanged(this, EventArgs.Empty);
            }
        }

        private DocumentInputType GetDocumentInputTypeFromContainer(DocumentContainer container)
        {
            string fieldName = GetField().Name;
            // A missing field name or a document without this field yields UNDEFINED and leaves
            // the recognition icon as Reset left it.
            if (!string.IsNullOrEmpty(fieldName) && container.FieldCollection.ContainsKey(fieldName))
            {
                DocumentField documentField = container.FieldCollection[fieldName];
                // A field entry that is present but null still sets the icon, falling back to
                // File.
                recSourceImage.RecognitionSource = documentField?.RecognitionSource ?? RecognitionSource.File;

                // A typed internal value wins over the text; the text is parsed only when no
                // DocumentInputType value is stored.
                if (documentField?.InternalValue is DocumentInputType docType)
                    return docType;
                if (!string.IsNullOrEmpty(documentField?.Text))
                    return DocumentInputTypeExtension.FromString(documentField.Text);
            }
            return DocumentInputType.Unknown;
        }
        #endregion IDocumentControl

        #region IValidatableControl

        /// <summary>
        /// Validates the content.
        /// </summary>
        /// <param name="validationExecutionReason">The validation execution reason.</param>
        /// <returns></returns>
        public ValidationResult ValidateContent(ValidationExecutionReason validationExecutionReason)
        {
            DocumentInputType documentInputType = GetSelectedDocumentInputType();
            var validationError = string.Empty;

            // A hidden control never reports an error, so doctypes that hide the field are not
            // blocked by an empty direction.
            if (documentInputType == DocumentInputType.Unknown && Visible)
            {
                validationError = TranslationService.Translate("Ein- oder Ausgangsdokument muss ausgewählt werden!");
                SetValidSate(new ValidityContainer(ValidityState.Wrong, ValiditySource.FC_LookupValidator), validationError);
            }
            else
            {
                SetValidSate(new ValidityContainer(ValidityState.Safe, ValiditySource.FC_LookupValidator), validationError);
            }

            return new ValidationResult(TranslationService.Translate("Dokumenteingangstyp"), MustBeSafe)
            {
                Message = validationError,
                Validity = Validity
            };
        }

        #endregion IValidatableControl

        #region IResetableControl

        /// <summary>
        /// Sets the given values ifs field is not null.
        /// For further information please see: <see cref="ICompletionControl.SetTextIfFieldIsSet"/>
        /// </summary>
        /// <param name="text"></param>
        /// <param name="internalValue"></param>
        /// <param name="field"></param>
        /// <param name="overrideExistingValues"></param>
        /// <param name="clearExistingValues"></param>
        /// <param name="validity"></param>
        public void SetTextIfFieldIsSet(string text, object internalValue, Field field, bool overrideExistingValues = true, bool clearExistingValues = false, ValidityContainer validity = null)
        {
        }

        /// <summary>
        /// Sets the text.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="internalValue"></param>
        /// <param name="lookupViewResult"></param>
        public void SetText(string text, object internalValue, LookupViewResultForCompletion lookupViewResult = null)
        {

        }

        public void SetText(string textToSet, List<string> alternatives, object internalValue, Rectangle region = default, int page = 0, ValidityContainer validity = null, bool disableEvents = true, bool disableValidation = false, bool fromOcrSelect = false)
        {

        }

        public void SetText(SetTextContainer setTextContainer)
        {

        }

        /// <summary>
        /// Resets this control.
        /// </summary>
        public override void Reset()
        {
            try
            {
                _eventController.DisableEvents();

                Initialized = false;
                // A fresh control starts as wrong, so the field is flagged until a direction is
                // chosen or loaded.
                SetValidSate(ValidityContainer.WrongByDefault, string.Empty);

                // Clearing the selection makes GetSelectedDocumentInputType return UNDEFINED, and
                // events are off here, so clearing does not write the session or raise
                // FieldValueChanged.
                cbField.SelectedIndex = -1;
                recSourceImage.Reset();

                DocumentLoaded = false;
            }
            finally
            {
                _eventController.EnableEvents();
            }
        }

        /// <summary>
        /// Sets the focus to the main field.
        /// </summary>
        /// <returns></returns>
        public bool FocusInputControl()
        {
            cbField.Select();
            return cbField.Focus();
        }

        /// <summary>
        /// Gets the Text.
        /// </summary>
        /// <returns></returns>
        public string GetText()
        {
            return GetSelectedDocumentInputType().ToString();
        }

        /// <summary>
        /// Gets a value indicating whether [document loaded].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [document loaded]; otherwise, <c>false</c>.
        /// </value>
        public bool DocumentLoaded { get; set; }

        /// <summary>
        /// Gets a value indicating whether this <see cref="DocumentInputTypeControl"/> is initialized.
        /// </summary>
        /// <value>
        ///   <c>true</c> if initialized; otherwise, <c>false</c>.
        /// </value>
        public bool Initialized { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is fixed location.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is fixed location; otherwise, <c>false</c>.
        /// </value>
        public bool LocationIsFixed { get; set; }

        /// <summary>
        /// Gets a value indicating whether ocr-select is enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if ocr-select is enabled; otherwise, <c>false</c>.
        /// </value>
        public bool OcrSelectEnabled => GetField()?.AllowOcrSelect ?? false;

        /// <summary>
        /// Gets the source of the recognition.
        /// </summary>
        /// <value>
        /// The source of the recognition.
        /// </value>
        public RecognitionSource RecognitionSource => RecognitionSource.Manual;

        #endregion IResetableControl

        #region Events

        /// <summary>
        /// Handles the OnSelectedIndexChanged event of the cbField control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void cbField_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Inside the try so that a fault anywhere in the handler goes to the session
                // exception handler instead of escaping the WinForms event loop.
                if (!_eventController.AreEventsEnabled)
                    return;

                DocumentInputType documentInputType = GetSelectedDocumentInputType();
                CompletionSession.Instance.DocumentInputType = documentInputType;
                // Any selection that passes the event guard is treated as an operator choice, so
                // the icon switches to Manual.
                recSourceImage.RecognitionSource = RecognitionSource.Manual;

                OnFieldValueChanged();

                Validate();
            }
            catch (Exception exception)
            {
                CompletionSession.Instance.ExceptionHandler.HandleException(exception);
            }
        }

        /// <summary>
        /// Gets the selected document input type.
        /// </summary>
        /// <returns></returns>
        private DocumentInputType GetSelectedDocumentInputType()
        {
            var documentInputType = DocumentInputType.Unknown;
            // No selection maps to UNDEFINED; otherwise the displayed name is mapped back through
            // GetFromName.
            if (cbField.SelectedItem != null)
                documentInputType = cbField.SelectedItem.ToString().GetFromName();

            return documentInputType;
        }

        private void DocumentInputTypeControl_Enter(object sender, EventArgs e)
        {
            selectionPanel.BackColor = ColorsForCompletion.Highlight4Control;
        }

        private void DocumentInputTypeControl_Leave(object sender, EventArgs e)
        {
            // Leaving restores the colour for the current validity and behavior, undoing the
            // highlight set on Enter.
            var layout = Kernel.Instance.Get<ILayoutForValidityStateFactory>().Create(Validity, Behavior);

            selectionPanel.BackColor = layout.Color;
        }

        private void cbField_Validating(object sender, CancelEventArgs e)
        {
            SetValidity();
        }

        /// <summary>
        /// Sets the Validity.
        /// </summary>
        private void SetValidity()
        {
            // Any chosen direction counts as confirmed by the user, even when it was loaded from
            // the document rather than picked.
            Validity = CompletionSession.Instance.DocumentInputType != DocumentInputType.Unknown
                ? ValidityContainer.SafeByUser
                : ValidityContainer.WrongByCompletion;
        }

        /// <summary>
        /// Sets the valid sate.
        /// </summary>
        /// <param name="validityState">true, if valid.</param>
        /// <param name="message"></param>
        private void SetValidSate(ValidityContainer validityState, string message)
        {
            Validity = validityState;

            // The error is attached to the panel, not the combo box, and an empty message clears
            // it.
            ErrorProvider?.SetError(selectionPanel, message);
        }

        protected override void OnValidityChanged(ValidityContainer validityState)
        {
            LayoutForValidityState layout = Kernel.Instance.Get<ILayoutForValidityStateFactory>().Create(Validity, Behavior);

            selectionPanel.BackColor = layout.Color;
            // The layout also decides whether the panel takes part in tab order.
            selectionPanel.TabStop = layout.TabStop;

            base.OnValidityChanged(validityState);
        }
        #endregion Events

        public override void ValidateInput(bool force = false)
        {
            // Non-short-circuit OR: both operands are always evaluated.
            if (NeedsValidation | force)
            {
                SetValidity();
            }
        }

        #region IDoctypeChangingAwareControl
        
        public void OnDoctypeChanged()
        {
            InitializeCompletionBehavior();
        }

        #endregion
        public bool CanLeaveControl()
        {
            return true;
        }

        public bool ShouldBeSelected()
        {
            // Keyboard navigation stops here only while the value is not yet safe.
            return !Validity.IsSafe();
        }
    }
}
