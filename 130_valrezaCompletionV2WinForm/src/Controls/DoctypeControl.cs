/*
 * Shows the profile's doctypes in a drop-down list and keeps the selection in step with the
 * document's "Dokumenttyp" field. Initialize fills the list once per profile, LoadData selects the
 * document's doctype, and Reset clears the selection. All three run with the event controller
 * disabled, so only a user's choice gets past the guard in cbField_SelectedIndexChanged. There, a
 * choice marks the field as manual and safe by user, then raises DoctypeSelected followed by
 * FieldValueChanged. Validity colours the selection panel and is wrong by completion whenever
 * nothing is selected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Lookup.Completion;
using valreza.CaptureThis.Common.Recognition;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm.Base;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using valreza.CompletionV2.WinForm.Base.Validations;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.CompletionV2.WinForm.Programmability;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Workflow.Core;
using Ninject;
using valreza.AF.Presentation;
using valreza.CompletionV2.WinForm.Layout;

namespace valreza.CompletionV2.WinForm.Controls
{
    /// <summary>
    /// The doctype of the document on the completion screen: a list of the profile's doctypes,
    /// preset from the document's "Dokumenttyp" field. Choosing another doctype raises
    /// DoctypeSelected, on which the screen builds the fields of that doctype.
    /// </summary>
    public class DoctypeControl : CompletionControlBase, IDoctypeControl, ISelectNextControlBehaviour
    {
        /// <summary>
        /// Key of the doctype entry in the document's field collection.
        /// </summary>
        public const string DoctypeFieldName = "Dokumenttyp";

        private readonly Label CaptionLabel = new Label { Dock = DockStyle.Left, Width = 108, Text = "Dokumenttyp", TextAlign = ContentAlignment.MiddleLeft, BackColor = Color.Transparent };
        private readonly RecognitionSourceIcon recSourceImage = new RecognitionSourceIcon { Dock = DockStyle.Left, Width = 24, BackColor = Color.Transparent };
        /// <summary>
        /// Holds the combo box, so that OnValidityChanged can colour its background by validity.
        /// </summary>
        private readonly Panel selectionPanel = new Panel { Location = new Point(132, 3), Size = new Size(227, 30), BackColor = Color.Transparent, TabStop = true };
        private readonly ComboBox cbField = new ComboBox { Location = new Point(3, 5), Size = new Size(220, 21), DropDownStyle = ComboBoxStyle.DropDownList };
        /// <summary>
        /// Stays null in the designer and inside Visual Studio; members using ?. then act without
        /// suppressing events, and the selection handler returns at once.
        /// </summary>
        private readonly IEventController _eventController;
        /// <summary>
        /// Kept in the same order as the combo box items, so a combo index is also an index into
        /// this list.
        /// </summary>
        private List<Doctype> _doctypes = new List<Doctype>();
        /// <summary>
        /// The document's "Dokumenttyp" field from the last LoadData, or null.
        /// </summary>
        private DocumentField _documentField;

        public DoctypeControl()
        {
            Size = new Size(384, 36);
            selectionPanel.Controls.Add(cbField);
            Controls.Add(selectionPanel);
            Controls.Add(recSourceImage);
            Controls.Add(CaptionLabel);
            cbField.SelectedIndexChanged += cbField_SelectedIndexChanged;
            if (DesignMode || AF.Common.Tools.DebugTools.IsVisualStudio)
                return;
            _eventController = new EventController(this, "");
        }

        public event DoctypeSelectedEventHandler DoctypeSelected;
        public event FieldValueChangedEventHandler FieldValueChanged;

        /// <summary>
        /// Set by LoadData; ValidateContent puts its message on the selection panel.
        /// </summary>
        public ErrorProvider ErrorProvider { get; private set; }
        public DocumentField DocumentField => _documentField;
        public List<ICompletionEvents> CompletionEvents { get; set; } = new List<ICompletionEvents>();
        public bool IsInitialized { get; private set; }
        public bool DocumentLoaded { get; set; }
        public bool OcrSelectEnabled => false;
        public RecognitionSource RecognitionSource => recSourceImage.RecognitionSource;
        /// <summary>
        /// Context is the translated caption, falling back to the untranslated text when no
        /// translation service is set.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string Context => TranslationService?.Translate("Dokumenttyp") ?? "Dokumenttyp";

        /// <summary>-1 while no doctype is chosen.</summary>
        public int DoctypeId => SelectedDoctype?.Id ?? -1;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Doctype SelectedDoctype
        {
            // Relies on the combo items and _doctypes sharing their order; index -1 means no
            // selection.
            get => cbField.SelectedIndex < 0 ? null : _doctypes[cbField.SelectedIndex];
            // A doctype missing from the list makes FindIndex return -1, which clears the
            // selection, just as null does.
            set => cbField.SelectedIndex = value == null ? -1 : _doctypes.FindIndex(d => d.Id == value.Id);
        }

        /// <summary>
        /// Lists the doctypes of the profile, by display name.
        /// </summary>
        public override void Initialize(Profile profile)
        {
            base.Initialize(profile);
            _eventController?.DisableEvents();
            try
            {
                // A null profile or null id list counts as empty.
                var doctypeIds = profile?.DoctypeIds?.ToList() ?? new List<int>();
                // With no ids the doctype service is not asked; doctypes the service returns as
                // null are dropped so the index mapping stays valid.
                _doctypes = doctypeIds.Count == 0 ? new List<Doctype>() : Kernel.Instance.Get<IDoctypeService>().GetDoctypes(doctypeIds).Where(d => d != null).ToList();
                cbField.Items.Clear();
                // Shows the display name if set, else the name. A doctype without a display name
                // shows its Name.
                _doctypes.ForEach(d => cbField.Items.Add(d.DisplayName ?? d.Name));
                // Nothing is preselected; LoadData chooses per document.
                cbField.SelectedIndex = -1;
                recSourceImage.Reset();
                IsInitialized = true;
            }
            finally
            {
                // Re-enabled in finally even if loading throws, so later user choices still reach
                // the handler.
                _eventController?.EnableEvents();
            }
        }

        /// <summary>
        /// Selects the doctype of the document's "Dokumenttyp" field, by id or else by name,
        /// without raising DoctypeSelected.
        /// </summary>
        public void LoadData(DocumentContainer container, ErrorProvider errorProvider)
        {
            ErrorProvider = errorProvider;
            // A selection made while loading must not count as a user choice, so the selection
            // handler is silenced until the finally block.
            _eventController.DisableEvents();
            try
            {
                _documentField = container.FieldCollection.ContainsKey(DoctypeFieldName) ? container.FieldCollection[DoctypeFieldName] : null;
                Doctype doctype = null;
                if (_documentField != null)
                {
                    // An id match wins. Only without one is the field's text compared with each
                    // doctype's Name or InternalName, taking the first match in list order.
                    doctype = _doctypes.FirstOrDefault(d => d.Id == _documentField.DoctypeId)
                              ?? _doctypes.FirstOrDefault(d => d.Name == _documentField.Text || d.InternalName == _documentField.Text);
                    // The recognition source is taken only when the field exists; otherwise the
                    // icon keeps its earlier state.
                    recSourceImage.RecognitionSource = _documentField.RecognitionSource;
                }
                // A missing field, or one matching no doctype, clears the selection.
                SelectedDoctype = doctype;
                // _documentField is non-null whenever a doctype was found, since the search runs
                // only then. A field without its own validity counts as safe by user.
                Validity = doctype == null ? ValidityContainer.WrongByCompletion : _documentField.Validity ?? ValidityContainer.SafeByUser;
                DocumentLoaded = true;
            }
            finally
            {
                _eventController.EnableEvents();
            }
        }

        public ValidationResult ValidateContent(ValidationExecutionReason validationExecutionReason)
        {
            // The message is empty once a doctype is chosen, which clears the error mark on the
            // panel.
            var message = SelectedDoctype == null ? TranslationService.Translate("Dokumenttyp muss ausgewählt werden!") : string.Empty;
            ErrorProvider?.SetError(selectionPanel, message);
            // Validity is passed as it stands and is not recomputed here.
            return new ValidationResult(Context, MustBeSafe) { Message = message, Validity = Validity };
        }

        public override void ValidateInput(bool force = false)
        {
            // The single | evaluates both operands. The check can only downgrade to wrong when
            // nothing is chosen; otherwise the current validity is kept.
            if (NeedsValidation | force)
                Validity = SelectedDoctype == null ? ValidityContainer.WrongByCompletion : Validity;
        }

        /// <summary>A doctype is chosen by the user or by the document only.</summary>
        public void SetText(SetTextContainer setTextContainer)
        {
        }

        public void SetText(string text, object internalValue, LookupViewResultForCompletion lookupViewResult = null)
        {
        }

        public void SetText(string text, List<string> alternatives, object internalValue, Rectangle region = default, int page = 0, ValidityContainer validity = null, bool disableEvents = true, bool disableValidation = false, bool ocrSelect = false)
        {
        }

        public void SetTextIfFieldIsSet(string text, object internalValue, Field field, bool overrideExistingValues = true, bool clearExistingValues = false, ValidityContainer validity = null)
        {
        }

        /// <summary>
        /// Returns the doctype's Name, not the display name shown in the list; empty when nothing
        /// is selected.
        /// </summary>
        public string GetText() => SelectedDoctype?.Name ?? string.Empty;

        public bool FocusInputControl()
        {
            // Select makes the combo box the active control before Focus, whose result is
            // returned.
            cbField.Select();
            return cbField.Focus();
        }

        public override void Reset()
        {
            _eventController?.DisableEvents();
            try
            {
                // Clearing the index with events disabled raises no DoctypeSelected. The doctype
                // list is kept, so Initialize is needed only for a new profile.
                cbField.SelectedIndex = -1;
                recSourceImage.Reset();
                _documentField = null;
                DocumentLoaded = false;
                base.Reset();
            }
            finally
            {
                _eventController?.EnableEvents();
            }
        }

        /// <summary>
        /// The user cannot leave the control until a doctype is chosen.
        /// </summary>
        public bool CanLeaveControl() => SelectedDoctype != null;

        /// <summary>
        /// Asks for focus while its validity is not safe.
        /// </summary>
        public bool ShouldBeSelected() => !Validity.IsSafe();

        private void cbField_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Programmatic changes from Initialize, LoadData and Reset end here.
                if (_eventController == null || !_eventController.AreEventsEnabled)
                    return;

                // A user choice always counts as manual; a real doctype becomes safe by user,
                // while an empty choice is wrong by completion.
                recSourceImage.RecognitionSource = RecognitionSource.Manual;
                Validity = SelectedDoctype == null ? ValidityContainer.WrongByCompletion : ValidityContainer.SafeByUser;
                // DoctypeSelected is raised first. FieldValueChanged then carries no field, page
                // -1, the doctype's Name as text and the Doctype object as value.
                DoctypeSelected?.Invoke(this, new DoctypeSelectedEventHandlerArgs());
                FieldValueChanged?.Invoke(this, new FieldValueChangedEventArgs(null, -1, GetText(), SelectedDoctype, true));
            }
            catch (Exception exception)
            {
                // Exceptions from the handlers go to the session's exception handler instead of
                // leaving the UI event.
                CompletionSession.Instance.ExceptionHandler.HandleException(exception);
            }
        }

        protected override void OnValidityChanged(ValidityContainer validityState)
        {
            // The colour comes from the layout factory for the Validity property and Behavior, not
            // from the passed state.
            var layout = Kernel.Instance.Get<ILayoutForValidityStateFactory>().Create(Validity, Behavior);
            selectionPanel.BackColor = layout.Color;
            base.OnValidityChanged(validityState);
        }
    }
}
