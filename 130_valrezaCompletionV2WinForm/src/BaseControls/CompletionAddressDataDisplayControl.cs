/*
 * Shows one address value row as a column of read-only labelled text boxes, one per address,
 * bank-account and workflow-step field. At construction each box gets a tag that serves both as
 * its translation key and as the value-list column name it displays, and is moved to its own table
 * row. Callers pass a row through LoadData or SetText; the row is stored in InternalValueRow, the
 * boxes are cleared, then filled by matching each column setting's name to a box tag. The column
 * settings, swapped with SetAddressDataDisplayColumnSettings, also decide which boxes are visible.
 */
using valreza.CaptureThis.Common.Completion;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Workflow.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace valreza.CompletionV2.WinForm.BaseControls
{
    public partial class CompletionAddressDataDisplayControl : ControlBase
    {
        /// <summary>
        /// Row currently displayed; assign it through InternalValueRow so that a change triggers a
        /// refresh.
        /// </summary>
        private IValueRow _internalValueRow;
        private string _internalValueListName;
        /// <summary>
        /// Used in two ways: its entries choose which columns FillUiTextBoxes copies, and
        /// IsSelected on a box tag decides that box's visibility.
        /// </summary>
        private AddressDataDisplayColumnSettings _addressDataDisplayColumnSettings;

        /// <summary>
        /// Its InternalName selects the document field read by LoadData(DocumentContainer,
        /// ErrorProvider), so it must be set before that call.
        /// </summary>
        public Field LinkedField { get; set; }

        public CompletionAddressDataDisplayControl()
        {
            InitializeComponent();
            // In the designer the setup below is skipped, so the boxes keep their designer labels
            // and get no tags.
            if (DesignMode || AF.Common.Tools.DebugTools.IsVisualStudio) return;

            _addressDataDisplayColumnSettings = new AddressDataDisplayColumnSettings();
            DisableTabstop();
            ConfigureControls();
            Reset();
            // Removing before adding keeps the handler attached exactly once.
            VisibleChanged -= OnVisibleChanged;
            VisibleChanged += OnVisibleChanged;
        }

        private void OnVisibleChanged(object sender, EventArgs e)
        {
            DebugCTTools.WriteLine4Debug("CompletionAddressDataDisplayControl.OnVisibleChanged " + Name, true);
        }



        private void DisableTabstop()
        {
            TabStop = false;
        }

        /// <summary>
        /// The tag is the key for both translation and data matching, so it must equal the
        /// value-list column name exactly, spaces included, e.g. "AccountNumber 2".
        /// </summary>
        private void ConfigureControl(SimpleLableAndTextBoxControl control, int rowIndex, string tag)
        {
            control.Tag = tag;
            control.LabelText = TranslationService.Translate(control.Tag.ToString());
            // Row assignment at runtime overrides the designer's placement, e.g. sltTitle moves
            // from row 37 to row 5.
            tlpAddressData.SetRow(control, rowIndex);
            control.TabStop = false;
            control.TabIndex = rowIndex;
        }

        private void ConfigureControls()
        {
            // Starts at 1 because row 0 is the fixed 3-pixel spacer row set up in
            // InitializeComponent. The 36 calls fill rows 1 through 36; the last call passes i
            // without incrementing because no row follows it.
            var i = 1;
            ConfigureControl(sltCompany, i++, "Company");
            ConfigureControl(sltDescription, i++, "Description");
            ConfigureControl(sltDepartment, i++, "Department");
            ConfigureControl(sltSalutation, i++, "Salutation");
            ConfigureControl(sltTitle, i++, "Title");
            ConfigureControl(sltFirstName, i++, "FirstName");
            ConfigureControl(sltSurname, i++, "Surname");

            ConfigureControl(sltStreet, i++, "Street");
            ConfigureControl(sltZipcode, i++, "Zipcode");
            ConfigureControl(sltCity, i++, "City");
            ConfigureControl(sltCountry, i++, "Country");

            ConfigureControl(sltPhone, i++, "Phone");
            ConfigureControl(sltFax, i++, "Fax");
            ConfigureControl(sltEmail, i++, "Email");

            ConfigureControl(sltSalesTaxId, i++, "SalesTaxId");
            ConfigureControl(sltTaxNumber, i++, "TaxNumber");
            ConfigureControl(sltAccountNumber, i++, "AccountNumber");
            ConfigureControl(sltBankCode, i++, "BankCode");
            ConfigureControl(sltIban, i++, "Iban");
            ConfigureControl(sltAccountNumber2, i++, "AccountNumber 2");
            ConfigureControl(sltBankCode2, i++, "BankCode 2");
            ConfigureControl(sltIban2, i++, "Iban 2");
            ConfigureControl(sltAccountNumber3, i++, "AccountNumber 3");
            ConfigureControl(sltBankCode3, i++, "BankCode 3");
            ConfigureControl(sltIban3, i++, "Iban 3");
            ConfigureControl(sltAccountNumber4, i++, "AccountNumber 4");
            ConfigureControl(sltBankCode4, i++, "BankCode 4");
            ConfigureControl(sltIban4, i++, "Iban 4");
            ConfigureControl(sltAccountNumber5, i++, "AccountNumber 5");
            ConfigureControl(sltBankCode5, i++, "BankCode 5");
            ConfigureControl(sltIban5, i++, "Iban 5");

            ConfigureControl(sltWorkflowschritt1Benutzer, i++, "Workflowschritt 1 Benutzer");
            ConfigureControl(sltWorkflowschritt2Benutzer, i++, "Workflowschritt 2 Benutzer");
            ConfigureControl(sltWorkflowschritt3Benutzer, i++, "Workflowschritt 3 Benutzer");
            ConfigureControl(sltWorkflowschritt4Benutzer, i++, "Workflowschritt 4 Benutzer");
            ConfigureControl(sltWorkflowschritt5Benutzer, i,   "Workflowschritt 5 Benutzer");
        }

        private IValueRow InternalValueRow
        {
            get => _internalValueRow;
            set
            {
                // Assigning the same row does nothing, so callers that must refresh anyway call
                // Reset and FillUiTextBoxes themselves, as LoadData does.
                if (Equals(_internalValueRow, value)) return;

                _internalValueRow = value;
                Reset();
                FillUiTextBoxes();
            }
        }

        public void SetAddressDataDisplayColumnSettings(AddressDataDisplayColumnSettings settings)
        {
            _addressDataDisplayColumnSettings = settings;
            // Only visibility changes here; the text boxes keep their current contents until the
            // next fill.
            SetAddressDataVisableState();
        }

        private void SetAddressDataVisableState()
        {
            // The finally block resumes layout even when a tag lookup throws, so the control is
            // not left with its layout suspended.
            try
            {
                SuspendLayout();
                foreach (var simpleLableAndTextBoxControl in GetSimpleLableAndTextBoxControls())
                {
                    // A box whose tag is not selected is hidden, but FillUiTextBoxes still writes
                    // text into hidden boxes.
                    var newState = _addressDataDisplayColumnSettings.IsSelected(simpleLableAndTextBoxControl.Tag.ToString());
                    simpleLableAndTextBoxControl.Visible = newState;
                }
            }
            finally
            {
                ResumeLayout();
            }
        }

        /// <summary>
        /// Yields lazily, in the table's control-collection order, and skips any child that is not
        /// a labelled text box.
        /// </summary>
        private IEnumerable<SimpleLableAndTextBoxControl> GetSimpleLableAndTextBoxControls()
        {
            foreach (var control in tlpAddressData.Controls)
            {
                if (!(control is SimpleLableAndTextBoxControl)) continue;
                yield return (SimpleLableAndTextBoxControl)control;
            }
        }

        /// <summary>
        /// Linear search with an exact, case-sensitive string comparison; returns the first match,
        /// or null when no box carries the tag.
        /// </summary>
        private SimpleLableAndTextBoxControl GetSimpleLableAndTextBoxControlByTag(string tagName)
        {
            foreach (var control in GetSimpleLableAndTextBoxControls())
            {
                if (control.Tag.ToString() != tagName) continue;
                return control;
            }
            return null;
        }

        private void FillUiTextBoxes()
        {
            // With no row, the boxes stay as Reset left them, which is empty.
            if (InternalValueRow == null) return;

            foreach (var addressDataDisplayColumnSetting in _addressDataDisplayColumnSettings)
            {
                var simpleLableAndTextBoxControl = GetSimpleLableAndTextBoxControlByTag(addressDataDisplayColumnSetting.ValueListColumnName);
                // Setting columns that have no matching box are ignored.
                if (simpleLableAndTextBoxControl == null) continue;

                InternalValueRow.RowData.TryGetValue(addressDataDisplayColumnSetting.ValueListColumnName, out object propValue);
                // A missing column leaves propValue null, and concatenating it with an empty
                // string turns that into "". Other values become their ToString text, e.g. an int
                // 12345 shows as "12345".
                simpleLableAndTextBoxControl.Text = propValue + string.Empty;
            }
        }

        /// <summary>
        /// Clears the text of every box but leaves visibility and InternalValueRow unchanged.
        /// </summary>
        public void Reset()
        {
            foreach (var control in GetSimpleLableAndTextBoxControls())
            {
                control.Text = string.Empty;
            }
        }

        public bool DocumentLoaded { get; set; }

        public void LoadData(DocumentContainer container, ErrorProvider errorProvider)
        {
            // A field value that is not an IValueRow becomes null here, which leaves every box
            // empty.
            DocumentField documentField = container.GetOrCreateDocumentField(this.LinkedField.InternalName);
            this.LoadData(documentField.InternalValue as IValueRow);
        }

        public void LoadData(IValueRow valueRow)
        {
            // When valueRow differs, the setter has already refreshed the boxes; the explicit
            // Reset and fill repeat this so that passing the same row still redraws it.
            InternalValueRow = valueRow;
            Reset();
            FillUiTextBoxes();
        }

        public void SetText(SetTextContainer setTextContainer)
        {
            // ResetText clears this control's own Text, not the boxes; the boxes are cleared only
            // when the row changes.
            ResetText();

            // Anything other than an IValueRow, including null, returns early and keeps the
            // previous row and box contents.
            if (!(setTextContainer.InternalValue is IValueRow)) return;

            InternalValueRow = setTextContainer.InternalValue as IValueRow;
            // Filling again means an unchanged row still writes its values over the boxes, without
            // clearing them first.
            FillUiTextBoxes();
        }

        /// <summary>
        /// Only internalValue affects the display; text and lookupViewResult travel in the
        /// container but are not shown.
        /// </summary>
        public void SetText(string text, object internalValue, valreza.CaptureThis.Common.Lookup.Completion.LookupViewResultForCompletion lookupViewResult = null)
        {
            var setTextContainer = new SetTextContainer
            {
                Text = text,
                InternalValue = internalValue,
                LookupViewResult = lookupViewResult
            };
            SetText(setTextContainer);
        }

        /// <summary>
        /// Packs the recognition-related arguments into a container; as in the other overloads,
        /// only internalValue reaches the boxes.
        /// </summary>
        public void SetText(string text, List<string> alternatives, object internalValue, Rectangle region = default(Rectangle), int page = 0, ValidityContainer validity = null, bool disableEvents = true, bool disableValidation = false, bool ocrSelect = false)
        {
            var setTextContainer = new SetTextContainer
            {
                Text = text,
                Alternatives = alternatives,
                InternalValue = internalValue,
                Region = region,
                Page = page,
                Validity = validity,
                DisableEvents = disableEvents,
                DisableValidation = disableValidation,
            };
            SetText(setTextContainer);
        }

        /// <summary>
        /// Disposes the designer components before the base class disposes the control and its
        /// children.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
