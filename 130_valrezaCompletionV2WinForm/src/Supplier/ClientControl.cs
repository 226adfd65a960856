/*
 * Provides the client entry of the completion screen: the user types an external client number or
 * picks one from a search dialog. The control looks the client up, shows its first address in the
 * embedded address control, writes the client id into the shared CompletionSession and mirrors the
 * text into the DocumentField held by a FieldCompletionController. That controller holds the field
 * state (linked field, document field, validity, recognition source), and this class mostly
 * forwards to it. LoadData fills the control from a DocumentContainer while the event controller
 * is disabled. Leaving the text box sets the validity, which recolors the box and validates.
 * FieldValueChanged fires only when the session's client id actually changes after document
 * loading has finished.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CompletionV2.Common;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.CompletionV2.WinForm.Controls;
using valreza.CompletionV2.WinForm.Layout;
using valreza.CompletionV2.WinForm.Supplier.Address;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using valreza.Translation;
using valreza.Translation.Service;
using DevExpress.Utils;
using valreza.Workflow.Core;
using Ninject;
using DatabaseSearchCacheHelper = valreza.Learning.Core.Services.DatabaseSearchCacheHelper;

namespace valreza.CompletionV2.WinForm.Supplier
{
    public partial class ClientControl : valreza.CompletionV2.WinForm.Base.CompletionControlBase, IClientControl, ICanBeHighlighted
    {
        #region Fields und Kram

        /// <summary>
        /// Shared by all instances; receives the exception from OnDoctypeChanged and the focus
        /// debug messages.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(ClientControl));

        /// <summary>
        /// Gates interactive behaviour: ShowAddressSearch does nothing while its events are
        /// disabled, so every programmatic write below wraps DisableEvents/EnableEvents in
        /// try/finally to re-enable them even when the write throws.
        /// </summary>
        private readonly IEventController _eventController;
        /// <summary>
        /// Created with the field so it exists before InitializeComponent runs and before any
        /// property setter below forwards to it.
        /// </summary>
        private readonly FieldCompletionController _fieldCompletionController = new FieldCompletionController();
        private ValidityContainer _validity;
        private ErrorProvider _errorProvider = new ErrorProvider();
        #endregion

        #region Events

        /// <summary>
        /// Occurs when the FieldValue has changed.
        /// </summary>
        public event FieldValueChangedEventHandler FieldValueChanged;
        #endregion

        #region Ctor

        public ClientControl()
        {
            // Builds the designer children first; every later step moves or restyles them.
            InitializeComponent();

            // Must be created before LinkedField is assigned, because that setter sets FieldName,
            // which copies the name into the event controller's Context only when the controller
            // is non-null.
            _eventController = new EventController(this, "");

            // zum Testen deaktiviert, wird in den eigenen Routinen gesetzt
            if (DesignMode || DebugTools.IsVisualStudio)
                return;

            // Get linked field
            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            // Assigning LinkedField also sets FieldName and the text box alignment from the field;
            // the linked field is needed later by InitCompletionBehavior, LoadData and
            // InternalNameOfField.
            LinkedField = fieldService.GetFieldByInternalName("ExternalClientNumber");

            // Runs before the single-field branch, which replaces the translated label text with
            // the field's display name.
            Translate();
            // At runtime the number box becomes editable and white; the designer defaults
            // (disabled, control color) then apply only in design mode.
            txtContactNumber.Enabled = true;
            txtContactNumber.BackColor = Color.White;
            recognitionSourceIcon.BorderStyle = BorderStyle.None;
            addressControl1.SetAddressViewMode(AddressViewMode.Address);
            
            //
            // Für die Mandanten soll es die Einstellung geben, ob die Adresse ein- und ausgeblendet oder ob nur die Kundennummer angezeigt werden kann...
            //
            var currentProfile = CompletionSession.Instance.ChosenProfile;
            // Defaults to true, so a profile without this setting shows the address block.
            var showAddress = currentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.Completion_ClientControl_ShowAddress, true);
            if (!showAddress)
            {
                // Layout is suspended while several children are hidden and moved, then resumed
                // once at the end.
                SuspendLayout();
                addressControl1.Visible = false;
                // Defaults to false; only relevant when the address is hidden.
                var useSingleFieldInput = currentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.Completion_Client_UseSingleFieldInput, false);
                if (useSingleFieldInput)
                {
                    lblCaption.Visible = false;
                    // Moves the number row to the top: the panel goes from y 33 to y 3, the icon
                    // from y 30 to y 0, and the label to y 8 (panel y 3 plus 5), leaving a
                    // 32-pixel-high control instead of 150.
                    numberPanel.Location = new Point(numberPanel.Location.X, 3);
                    recognitionSourceIcon.Location = new Point(recognitionSourceIcon.Location.X, 0);
                    lblContactNumber.Text = LinkedField.DisplayName;
                    lblContactNumber.Location = new Point(3, numberPanel.Location.Y + 5);
                    Height = 32;
                }
                else
                {
                    // Without single-field input the caption stays and the children keep their
                    // designer positions and the 150-pixel height, with only the address area
                    // hidden.
                    lblCaption.Visible = true;
                }
                ResumeLayout();
            }
        }

       

        #endregion

        #region Methoden

        #region DoctypeChange

        /// <summary>
        /// Reads the completion behaviour for the linked field under the chosen doctype; with no
        /// doctype chosen, both Behavior and the caption keep their previous values. LinkedField
        /// must be set, because its Id is used.
        /// </summary>
        private void InitCompletionBehavior()
        {
            if (CompletionSession.Instance.ChosenDoctype == null)
                return;

            var behaviourService = IoC_Kernel.Kernel.Instance.Get<ICompletionFieldBehaviorService>();
            // Behavior is what SetBackColorByValidationStatus and ShouldBeSelected use, so it must
            // be refreshed before either runs.
            Behavior = behaviourService.Get(LinkedField.Id, CompletionSession.Instance.ChosenDoctype.Id);
            lblCaption.Text = _fieldCompletionController.DisplayName;
        }

        /// <summary>
        /// Refreshes the behaviour for the new doctype, then looks up this field's display setting
        /// for the current recognition source. Any exception from that lookup, including from the
        /// dictionary indexer, is logged and swallowed, so a doctype change never fails here.
        /// </summary>
        public void OnDoctypeChanged()
        {
            InitCompletionBehavior();
            try
            {
                var settingForField = CompletionSession.Instance.CompletionService.GetDoctypeDisplaySettingForField(LinkedField.Id);
                if (settingForField != null)
                {
                    var codeSetting = settingForField.SourceDisplaySettings[RecognitionSource];
                    if (codeSetting != null)
                    {
                        //
                        // Hier können die Einstellungen aus dem DoctypeDisplaySetting genutzt werden, um die Eigenschaften des Controls ggf. zu ändern...
                        //
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        #endregion

        #region Eigenschaften

        /// <summary>
        /// In this case the Control should always be focused
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        public override bool MustFocus
        {
            get
            {
                // Always true, whatever the field's state.
                return true;
            }
        }

        /// <summary>
        /// Gets or sets the linked field.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        public Field LinkedField
        {
            get
            {
                return _fieldCompletionController.LinkedField;
            }
            set
            {
                // Assigning the same field again is a no-op, so FieldName and alignment are not
                // recomputed.
                if (_fieldCompletionController.LinkedField == value)
                    return;
                
                _fieldCompletionController.LinkedField = value;
                // A null field is stored, but FieldName and the text alignment keep their previous
                // values.
                if (_fieldCompletionController.LinkedField != null)
                {
                    FieldName = _fieldCompletionController.LinkedField.Name;
                    var horizontalAlignment = _fieldCompletionController.LinkedField.GetHorizontalAlignment();
                    txtContactNumber.TextAlign = horizontalAlignment;
                }
            }
        }

        #endregion

        #region Highlighting

        public ICollection<AF.Common.ImageViewer.HighlightRegion> GetRegionsForHighlighting()
        {
            // Returns an empty list or one region; a region is produced only when a document field
            // exists, its region is non-empty and its page is 1 or higher.
            var regions = new List<AF.Common.ImageViewer.HighlightRegion>();
            var field = _fieldCompletionController.DocumentField;
            if (field != null && !field.Region.IsEmpty && field.Page > 0)
            {
                var highlightRegion = new AF.Common.ImageViewer.HighlightRegion(field.Region, field.Page)
                {
                    Name = field.FieldName,
                    MustBeVisible = true
                };

                // When the layout factory has colors disabled, the viewer's generic highlight
                // color is used instead of the free-form result color.
                if (IoC_Kernel.Kernel.Instance.Get<ILayoutForValidityStateFactory>().DisableColors)
                {
                    highlightRegion.RegionColor = ColorsForCompletion.Highlight4Viewer;
                }
                else
                {
                    highlightRegion.RegionColor = ColorsForCompletion.FreeFormResult;
                }

                regions.Add(highlightRegion);
            }
            return regions;
        }

        #endregion

        #region InternalCompletionValue / SetBackColorByValidationStatus

        /// <summary>
        /// Beachtet Validity vorrangig und Behavior nachrangig
        /// </summary>
        private void SetBackColorByValidationStatus()
        {
            // The factory combines validity and behaviour into one layout; validity takes
            // precedence over behaviour.
            var layoutFactory = IoC_Kernel.Kernel.Instance.Get<ILayoutForValidityStateFactory>();
            var layoutForValiditiyState = layoutFactory.Create(Validity, Behavior);
            // Tab stop is applied before the color; the color only reaches the text box, while the
            // panel color is driven by Enter/Leave.
            SetTabStop(layoutForValiditiyState.TabStop);
            SetBackColor(layoutForValiditiyState.Color);
        }

        /// <summary>
        /// Esetzt Tabstop für Control/Label und Control/TextBox
        /// {katastrophaler Code}
        /// </summary>
        /// <param name="stop"></param>
        private void SetTabStop(bool stop)
        {
            // A disabled control never takes a tab stop, whatever the layout asks for.
            if (!Enabled)
                stop = false;

            TabStop = stop;
            txtContactNumber.TabStop = stop;
            // Requires Parent to be set. The exact type comparison means only a parent of exactly
            // InputFieldControl, not a subclass, gets its tab stop changed.
            if (Parent.GetType() == typeof(InputFieldControl))
                Parent.TabStop = stop;
        }

        private void SetBackColor(Color color)
        {
            txtContactNumber.BackColor = color;
        }

        /// <summary>
        /// gets the value of the control itself. 
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        public Object CompletionInternalValue
        {
            get
            {
                // The value the completion controller currently holds, which may differ from the
                // recognized value exposed below.
                return _fieldCompletionController.InternalCompletionValue;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        public string InternalNameOfField
        {
            get
            {
                // Dereferences LinkedField; LoadData checks for a null linked field before calling
                // this.
                return LinkedField.InternalName;
            }
        }

        public Object RecognitionInternalValue
        {
            get
            {
                return _fieldCompletionController.RecognitionInternalValue;
            }
        }

        #endregion

        #region IAddressControl

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        public AddressType AddressType
        {
            get
            {
                // Always Client, so the address search is restricted to client addresses.
                return AddressType.Client;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        public Learning.Domain.Entities.Addresses.Address Address
        {
            get
            {
                // Passes through to the embedded address control, which ContactNumber fills from
                // the client lookup.
                return addressControl1.Address;
            }
            set
            {
                addressControl1.Address = value;
            }
        }

        #endregion

        #region IResetableControl (vom BaseControlHandler) / Reset / IClientControl

        /// <summary>
        /// Clears the controller state, the number and the recognition source with events disabled.
        /// Clearing the number still runs the full ContactNumber setter: the address control is
        /// reset, the session client id becomes NonClientId, and FieldValueChanged can fire if that
        /// changes the client after loading has finished, because the setter does not consult the
        /// event controller.
        /// </summary>
        public void ResetData()
        {
            try
            {
                _eventController.DisableEvents();

                _fieldCompletionController.Reset();
                ContactNumber = String.Empty;
                // Refreshes the source icon only when the source was not already Unknown.
                RecognitionSource = RecognitionSource.Unknown;
            }
            finally
            {
                _eventController.EnableEvents();
            }
        }

        #endregion

        #region Contactnumber

        /// <summary>
        /// gets or sets the contact number
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        public string ContactNumber
        {
            get
            {
                return txtContactNumber.Text;
            }
            set
            {
                // Each write, repeated or not, repeats the lookup, session update and
                // document-field update below; only the text box assignment is skipped for
                // identical text.
                var txt = value;
                // Skips reassigning identical text so the text box does not raise TextChanged
                // needlessly.
                if (txtContactNumber.Text != txt)
                {
                    txtContactNumber.Text = txt;
                }

                var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
                Client client = null;
                // Whitespace-only input counts as blank: no lookup is made and the address control
                // is reset.
                if (!string.IsNullOrWhiteSpace(txt))
                    client = clientService.GetByExternalNumber(txt);
                else
                    addressControl1.Reset();

                // The same text is passed for both arguments.
                _fieldCompletionController.SetLastEntered(txt, txt);

                int clientId;
                bool hasClientChanged;
                if (client != null)
                {
                    clientId = client.Id;

                    // Only the first address is shown; a client with no addresses leaves Address
                    // null.
                    var addresses = clientService.GetAddressesForClient(client.Id);
                    var address = addresses.FirstOrDefault();
                    Address = address;
                }
                else
                {
                    // Example: an unknown number or a blank one both map to NonClientId with no
                    // address.
                    clientId = Client.NonClientId;
                    Address = null;
                }                
                // The comparison is made before the session is overwritten, so it reflects the
                // previous client.
                hasClientChanged = CompletionSession.Instance.ClientId != clientId;
                CompletionSession.Instance.ClientId = clientId;

                if (_fieldCompletionController.DocumentField != null)
                {
                    // Reset is called only when the stored text differs; writing the same text
                    // again just calls Set.
                    if (_fieldCompletionController.DocumentField.Text != txt)
                    {
                        _fieldCompletionController.DocumentField.Reset();
                    }
                    _fieldCompletionController.DocumentField.Set(txt);
                }
                else
                {
                    // No document field yet (nothing loaded for this field): a new one is built
                    // from the controller's field id and name and the linked field's internal
                    // name, so LinkedField must be set.
                    _fieldCompletionController.DocumentField = new DocumentField(
                        _fieldCompletionController.FieldId,
                        _fieldCompletionController.FieldName,
                        _fieldCompletionController.LinkedField.InternalName);
                    _fieldCompletionController.DocumentField.Set(txt);
                }

                // While the document is still loading, the session and document field are updated
                // but no change event is raised.
                if (!CompletionSession.Instance.IsDocumentLoadingFinished)
                {
                    return;
                }

                // The event follows the client, not the text: changing one unknown number to
                // another keeps NonClientId and raises nothing.
                if (hasClientChanged)
                {
                    OnValueChanged(txt);
                }
            }
        }
        #endregion

        #region ISetTextControl

        public void SetText(string text)
        {
            // Routes through ContactNumber so lookups, session update and the change event behave
            // exactly as for a typed value.
            ContactNumber = text;
        }

        #endregion

        #region IFieldControl

        /// <summary>
        /// The the FieldName are used for the displayrecognitionzones.
        /// </summary>
        [Category("Daten")]
        [Description("The internal fieldname of the processing solution")]
        [Browsable(true)]
        public string FieldName
        {
            get
            {
                return _fieldCompletionController.FieldName;
            }
            set
            {
                // Only a changed name is propagated; the null check covers an assignment made
                // before the event controller exists.
                if (_fieldCompletionController.FieldName != value)
                {
                    _fieldCompletionController.FieldName = value;
                    if (_eventController != null)
                        _eventController.Context = _fieldCompletionController.FieldName;
                }
            }
        }

        /// <summary>
        /// Gets or sets the errorprovider.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        public ErrorProvider ErrorProvider
        {
            get
            {
                return _errorProvider;
            }
            set
            {
                _errorProvider = value;
            }
        }

        public override void Reset()
        {
            // Order: base reset, data reset, a second controller reset under disabled events,
            // recolor for the cleared state, and finally the event controller's own reset.
            base.Reset();

            try
            {
                // ResetData disables and re-enables events itself, so events are enabled again
                // before the following DisableEvents.
                ResetData();

                _eventController.DisableEvents();

                _fieldCompletionController.Reset();
            }
            finally
            {
                _eventController.EnableEvents();
            }

            // Runs after the resets so colors and tab stops reflect the cleared validity.
            SetBackColorByValidationStatus();

            _eventController.Reset();
        }

        /// <summary>
        /// Gets or sets a value indicating whether [document loaded].
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        public bool DocumentLoaded
        {
            get
            {
                return _fieldCompletionController.DocumentLoaded;
            }
            set
            {
                _fieldCompletionController.DocumentLoaded = value;
            }
        }

        public bool LocationIsFixed { get; set; }

        /// <summary>
        /// Load data for fields and tables
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="errorProvider">the errorprovider</param>
        public void LoadData(DocumentContainer container, ErrorProvider errorProvider)
        {
            // Preconditions: a container and a linked field; the error message uses Parent.Name,
            // so the control must have a parent.
            if (container == null) throw new ArgumentNullException("container");

            if (LinkedField == null)
            {
                var message = string.Format("No linked Field for {0}", Parent.Name);
                throw new OperationCanceledException(message);
            }

            // Refreshes behaviour first so the recolor at the end uses the current doctype.
            InitCompletionBehavior();

            // May be null when the container has no result for this field; it is assigned before
            // ContactNumber so the setter updates this field instead of creating a new one.
            var docField = container.GetResultByInternalName(InternalNameOfField);
            _fieldCompletionController.DocumentField = docField;

            try
            {
                // While disabled, ShowAddressSearch cannot open a dialog during loading.
                _eventController.DisableEvents();

                // A result with blank or whitespace text is treated like a missing one: empty
                // number and Unknown source.
                if (docField != null && !String.IsNullOrWhiteSpace(docField.Text))
                {
                    ContactNumber = docField.Text;
                    RecognitionSource = docField.RecognitionSource;
                }
                else
                {
                    ContactNumber = String.Empty;
                    RecognitionSource = RecognitionSource.Unknown;
                }
            }
            finally
            {
                _eventController.EnableEvents();
            }
            // Applies colors and tab stops once, after the loaded value and source are in place.
            SetBackColorByValidationStatus();

        }

        public Base.Validations.ValidationResult ValidateContent(Base.BaseControls.ValidationExecutionReason validationExecutionReason)
        {
            // Builds the result from the fixed name "Client", MustBeSafe and the current validity;
            // the content is not checked and the execution reason is not used.
            return new Base.Validations.ValidationResult("Client", MustBeSafe, Validity, null);
        }

        #endregion

        #region ViewerCowards

        public Boolean OcrSelectEnabled
        {
            get
            {
                return _ocrSelectEnabled;
            }
        }
        private Boolean _ocrSelectEnabled;

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        public RecognitionSource RecognitionSource
        {
            get
            {
                return _fieldCompletionController.RecognitionSource;
            }
            set
            {
                // The icon is refreshed only on an actual change; SetRecognitionSourceIcon also
                // makes it visible.
                if (_fieldCompletionController.RecognitionSource != value)
                {
                    _fieldCompletionController.RecognitionSource = value;
                    SetRecognitionSourceIcon();
                }
            }
        }

        #region NextPrevControl - Methode / FocusInputControl

        public bool CanLeaveControl()
        {
            // Leaving is never blocked.
            return true;
        }

        public bool ShouldBeSelected()
        {
            // True only for a not-safe validity on a mandatory or optional field; any other
            // behaviour is never preselected, whatever its validity.
            return (!Validity.IsSafe() &&
                    (Behavior == CompletionFieldBehavior.MandatoryField || Behavior == CompletionFieldBehavior.OptionalField));
        }

        public bool FocusInputControl()
        {
            // Select then Focus; the result is whether Focus succeeded.
            txtContactNumber.Select();
            return txtContactNumber.Focus();
        }

        #endregion
        #endregion

        #region Form-Events
        protected override void OnEnter(EventArgs e)
        {
            // The user control passes focus on to its text box, after highlighting the field on
            // the viewer.
            base.OnEnter(e);

            HighlightRegionOnViewer();
            FocusInputControl();
        }
        protected override void OnGotFocus(EventArgs e)
        {
            // Same as OnEnter, with a debug log of the field name.
            base.OnGotFocus(e);

            _log.DebugFormat("OnGotFocus: {0}", FieldName);

            HighlightRegionOnViewer();
            FocusInputControl();
        }
  

        private void Translate()
        {
            var ts = TranslationService;
            // Gives the label the translated word for number plus a colon; single-field mode later
            // replaces this text.
            lblContactNumber.Text = ts.Translate(TranslationKeys.Nummer) + ": ";
        }

        #endregion
        #region Userintercation

        private void SetRecognitionSourceIcon()
        {
            // Every recognition source, including Unknown, leaves the icon visible.
            recognitionSourceIcon.RecognitionSource = RecognitionSource;
            recognitionSourceIcon.Visible = true;
        }

        private void ShowAddressSearch(string textForSearch)
        {
            // Only interactive use opens the dialog; programmatic writes keep events disabled.
            if (!_eventController.AreEventsEnabled)
                return;

            var profileId = CompletionSession.Instance.ChosenProfile.Id;
            // The list starts with NonClientId and is passed by reference, so the cache helper may
            // change it before it reaches the form.
            var clientIds = new List<int>() { Client.NonClientId };
            var cacheHelper = new DatabaseSearchCacheHelper();
            IDatabaseSearchCacheList cacheList = cacheHelper.GetDatabaseSearchCacheForAddressType(ref clientIds, profileId, AddressType);

            // The form is disposed when the using block ends, whichever way the dialog closed.
            using (var form = DatabaseSearchFormWithGrid.Create(cacheList, clientIds, CompletionSession.Instance.Viewer))
            {
                form.SearchText = textForSearch;
                try
                {
                    // Events stay disabled while the dialog runs and the result is written, so
                    // writing the result cannot reopen the search.
                    _eventController.DisableEvents();

                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        // OK writes the chosen key, which triggers the client lookup and address
                        // display.
                        ContactNumber = form.Key;
                    }
                    else
                    {
                        // Any other result clears the number, which resets the address and sets
                        // NonClientId.
                        ContactNumber = "";
                    }
                }
                finally
                {
                    _eventController.EnableEvents();
                }
            }
        }


        #endregion
        #region Validation

        /// <summary>
        /// gets the field validity (as enum)
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        public ValidityContainer Validity
        {
            get
            {
                return _fieldCompletionController.Validity;
            }
            set
            {
                // Assigning the same validity does nothing; a change clears NeedsValidation, then
                // recolors and validates.
                if (_fieldCompletionController.Validity != value)
                {
                    _fieldCompletionController.Validity = value;
                    NeedsValidation = false;
                    OnValidityChanged();
                }
            }
        }

        private void OnValidityChanged()
        {
            SetBackColorByValidationStatus();
            // Recoloring happens first so the control already shows the new state when validation
            // runs.
            Validate(false);
        }

        #endregion
        #region OnValueChange

        private void OnValueChanged(string text)
        {
            // Raised only when a handler is attached.
            if (FieldValueChanged != null)
            {
                const bool IsFirstValueChange = true;
                // The text is passed as both values, the first-change flag is always true, and the
                // current validity and document field go along.
                var args = new FieldValueChangedEventArgs(LinkedField, -1, text, text, true, IsFirstValueChange, Validity, _fieldCompletionController.DocumentField, -1);
                FieldValueChanged(this, args);
            }
        }

        #endregion

        #region Events - Feldangleichung wegen E-Learning und so Codekatastrophe

        private void txtContactNumber_TextChanged(object sender, EventArgs e)
        {
            try
            {
                var effectedTxt = txtContactNumber.Text;
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Zooms the magnifier only when the profile enables it, a zoom view exists and the
        /// document field has a page of 1 or higher and a non-empty region; afterwards the
        /// session's highlight controller, if any, is given this control.
        /// </summary>
        private void HighlightRegionOnViewer()
        {
            //zoom to result field
            if (CompletionSession.Instance.ChosenProfile.EnableMagnifier)
            {
                var zc = CompletionSession.Instance.ZoomViewCompletion;
                if (zc != null)
                {

                    if (_fieldCompletionController.DocumentField != null && _fieldCompletionController.DocumentField.Page > 0 && _fieldCompletionController.DocumentField.Region != Rectangle.Empty)
                    {
                        zc.ShowRectangle(_fieldCompletionController.DocumentField.Region, _fieldCompletionController.DocumentField.Page, true);
                    }
                }
            }

            //highlight recognition zones
            if (CompletionSession.Instance.HighlightController != null)
            {
                CompletionSession.Instance.HighlightController.Highlight(this);
            }
        }

        #endregion

        #region Eventhandling
        private void txtContactNumber_Enter(object sender, EventArgs e)
        {
            // Entering is ignored until a document is loaded and while final loading runs.
            if (!CompletionSession.Instance.DocumentLoaded)
                return;
            if (CompletionSession.Instance.FinallyLoadingRunning)
                return;

            // Calls the control's OnEnter, which highlights again and refocuses the text box.
            OnEnter(e);

            CompletionSession.Instance.CurrentField = LinkedField;
            // Marks a header field, so table and row ids are cleared.
            CompletionSession.Instance.TableId = -1;//no table
            CompletionSession.Instance.RowId = -1;

            // With the designer layout the text box sits at (3,3), size 223x21, so the point
            // (3,24) is converted with the text box's own PointToScreen.
            var rect = new Rectangle(txtContactNumber.Location, txtContactNumber.Size);
            var point = txtContactNumber.PointToScreen(new Point(rect.X, rect.Bottom));
            CompletionSession.Instance.ScreenPosition = point;

            FocusFirstControl();

            // The panel stays highlighted until Leave sets it back to transparent.
            numberPanel.BackColor = ColorsForCompletion.Highlight4Control;
            HighlightRegionOnViewer();
        }

        private void txtContactNumber_Leave(object sender, EventArgs e)
        {
            try
            {
                numberPanel.BackColor = Color.Transparent;

                // A non-blank number counts as confirmed by the user; a blank one becomes unsafe.
                // Either assignment recolors and validates only if the validity changed.
                if (!string.IsNullOrWhiteSpace(ContactNumber))
                {
                    Validity = ValidityContainer.ValidatedByUser;
                }
                else
                {
                    Validity = ValidityContainer.UnsafeByCompletion;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void txtContactNumber_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                string currentNumber = txtContactNumber.Text;

                // Opens the search dialog prefilled with the current text; an empty box opens it
                // with an empty search.
                ShowAddressSearch(currentNumber);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
        #endregion
        #endregion
    }
}
