/*
 * Shows the contact data of one value row (name, street, zip code, city, sales tax id, IBAN) in
 * six read-only text boxes. The row arrives in one of two ways: LoadData reads it from the
 * document field "PersonalAccount", or the controller's change event supplies it. Both paths
 * assign InternalValueRow, whose setter refreshes the boxes only when the row differs. The
 * text-setting and focus members of IFieldCompletionControl do nothing or return fixed values, so
 * the display changes only through that property. The explicitly implemented IControl and
 * ICompletionControl members forward to the inherited WinForms Control properties.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common.Lookup.Completion;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Translation;
using valreza.Workflow.Core;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using valreza.CompletionV2.WinForm.Base.Validations;
using valreza.CompletionV2.WinForm.Programmability;

namespace valreza.CompletionV2.WinForm.BaseControls
{
    /// <summary>
    /// Zum Anzeigen der Kontodaten im Kreditorstammsatz.
    /// </summary>
    public class CompletionPersonalAccountContactDataDisplayControl : ControlBase, IFieldCompletionControl, CanReactOnDoctypeChanged
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CompletionPersonalAccountContactDataDisplayControl()
        {
            // InitializeComponent must run first, because Translate and ClearUiTextBoxes use the
            // label and text box fields it creates.
            InitializeComponent();

            // In the designer the early return keeps the designer's English label texts and the
            // "text" placeholders in the boxes; at run time both are replaced below.
            if (DesignMode || DebugTools.IsVisualStudio)
                return;

            // ClearUiTextBoxes removes the "text" placeholders that InitializeComponent writes, so
            // the boxes start empty until a row is loaded.
            Translate();
            ClearUiTextBoxes();
        }

        /// <summary>
        /// Intern benutzte Field-Name
        /// </summary>
        public string FieldName { get; } = "PersonalAccount";

        /// <summary>
        /// Intern benutzter Field-Name
        /// </summary>
        public const string InternalName = nameof(CompletionPersonalAccountContactDataDisplayControl);

        public string InternalNameOfField { get; } = nameof(CompletionPersonalAccountContactDataDisplayControl);

        #region InternalValue

        /// <summary>
        /// Stays null until LoadData or the change event supplies an IValueRow.
        /// </summary>
        private IValueRow _internalValueRow;

        /// <summary>
        /// Intern benutzter Value des Feldes
        /// </summary>
        private IValueRow InternalValueRow
        {
            get { return _internalValueRow; }
            // The static object.Equals treats two nulls as equal, so assigning null again does
            // nothing; it also skips a different instance whose Equals override reports equality.
            set
            {
                // Only do any actions if the value has changed.
                if (Equals(_internalValueRow, value))
                    return;

                _internalValueRow = value;

                // Clearing before filling is required: FillUiTextBoxes writes only the keys
                // present in RowData, so a box whose key is missing from the new row would
                // otherwise keep the previous row's text. Assigning null leaves all six boxes
                // empty.
                Reset();
                ClearUiTextBoxes();
                FillUiTextBoxes();
            }
        }

        #endregion // InternalValue

        /// <summary>
        /// Wird ausgelöst wenn der InternalCompletionValue des Completion-Controllers geändert wurde.
        /// Kann dadurch von der Control, z.B. wenn neue Region ermittelt wurde, auch geändert werden.
        /// </summary>
        public void CompletionControllerOnInternalCompletionValueChanged(object sender, AfterInternalCompletionValueChangedEventArgs e)
        {
            // The 'as' cast turns null or any value that is not an IValueRow into null, which
            // empties the display.
            InternalValueRow = e.InternalCompletionValue as IValueRow;
        }

        /// <summary>
        /// Labels übersetzen nach aktueller GUI-Sprache.
        /// </summary>
        private void Translate()
        {
            // Each label gets the translated text with a trailing colon, e.g. the key for Name
            // becomes "Name:" in an English interface.
            lblName.Text = TranslationService.Translate(TranslationKeys.Name) + ":";
            lblStreet.Text = TranslationService.Translate(TranslationKeys.Straße) + ":";
            lblZipCode.Text = TranslationService.Translate(TranslationKeys.Plz) + ":";
            lblCity.Text = TranslationService.Translate(TranslationKeys.Ort) + ":";
            lblSalesTaxId.Text = TranslationService.Translate(TranslationKeys.UmsatzsteuerId) + ":";
            lblIban.Text = TranslationService.Translate(TranslationKeys.Iban) + ":";
        }

        /// <summary>
        /// Befüllen die Texboxen anhand des aktuellen Wertes, den der Anwender einsehen kann.
        /// </summary>
        private void FillUiTextBoxes()
        {
            // With no row, the boxes keep whatever state the caller left, which is empty when this
            // is called from the InternalValueRow setter.
            if (InternalValueRow == null)
                return;

            {   // Name
                object value;
                // Appending string.Empty turns a stored null into "" and any other object into its
                // ToString() text. A key that is absent leaves the box unchanged, which is why the
                // setter clears first.
                if (InternalValueRow.RowData.TryGetValue("Company", out value))
                    txtName.Text = value + string.Empty;
            }

            {   // Strasse
                object value;
                if (InternalValueRow.RowData.TryGetValue("Street", out value))
                    txtStreet.Text = value + string.Empty;
            }

            {   // Postleitzahl
                object value;
                if (InternalValueRow.RowData.TryGetValue("Zipcode", out value))
                    txtZipCode.Text = value + string.Empty;
            }

            { // Ort
                object value;
                if (InternalValueRow.RowData.TryGetValue("City", out value))
                    txtCity.Text = value + string.Empty;
            }

            { // Umsatzsteuer-ID
                object value;
                if (InternalValueRow.RowData.TryGetValue("SalesTaxId", out value))
                    txtSalesTaxId.Text = value + string.Empty;
            }

            { // Iban
                object value;
                if (InternalValueRow.RowData.TryGetValue("Iban", out value))
                    txtIban.Text = value + string.Empty;
            }
        }

        /// <summary>
        /// Leert alle Textboxen.
        /// </summary>
        private void ClearUiTextBoxes()
        {
            // Each box is emptied individually; together these six boxes are all the text boxes
            // this control fills.
            txtName.Clear();
            txtStreet.Clear();
            txtZipCode.Clear();
            txtCity.Clear();
            txtSalesTaxId.Clear();
            txtIban.Clear();
        }

        #region IFieldCompletionControl-Members

        /// <summary>
        /// Called by the InternalValueRow setter before the boxes are refilled, so any control-only
        /// state added here is reset on every row change.
        /// </summary>
        public void Reset()
        {
            // Irgendwelche Zustände, die den Control nur betreffen, aber nicht im InternalValueRow abgespeichert werden, hier neu setzen.
        }

        public bool DocumentLoaded { get; set; }

        public void LoadData(DocumentContainer container, ErrorProvider errorProvider)
        {
            // GetOrCreateDocumentField receives the fixed FieldName "PersonalAccount". The stored
            // InternalValue goes through the same 'as IValueRow' cast and change check as the
            // event path.
            var documentField = container.GetOrCreateDocumentField(FieldName);
            InternalValueRow = documentField.InternalValue as IValueRow;
        }

        public ValidationResult ValidateContent(ValidationExecutionReason validationExecutionReason)
        {
            // Returns the same result for every validation reason without looking at the displayed
            // values.
            return new ValidationResult(string.Empty, false);
        }

        public event FieldValueChangedEventHandler FieldValueChanged;
        public event ValidityChangedEventHandler ValidityChanged;

        public ValidityContainer Validity { get; set; }

        /// <summary>
        /// Setzt den Fokus in das Eingabe-Control.
        /// </summary>
        /// <returns>true wenn erfolgreich</returns>
        public bool FocusInputControl()
        {
            // Always reports false and moves no focus; the text boxes are read-only and have
            // TabStop set to false.
            return false;
        }

        public bool OcrSelectEnabled { get; }

        public CompletionFieldBehavior Behavior { get; }

        public string Context { get; }

        public RecognitionSource RecognitionSource { get; }

        /// <summary>
        /// The SetText overloads and SetTextIfFieldIsSet discard all their arguments, so text or
        /// values pushed by callers never reach this control's display.
        /// </summary>
        public void SetText(SetTextContainer setTextContainer)
        {
            // Wird nicht unterstützt, weil zu viele Werte gesetzt werden.
        }

        public void SetText(string text, object internalValue, LookupViewResultForCompletion lookupViewResult = null)
        {
            // Wird nicht unterstützt, weil zu viele Werte gesetzt werden.
        }

        public void SetText(string text, System.Collections.Generic.List<string> alternatives, object internalValue,
            Rectangle region = new Rectangle(), int page = 0, ValidityContainer validity = null,
            bool disableEvents = true, bool disableValidation = false, bool ocrSelect = false)
        {
            // Wird nicht unterstützt, weil zu viele Werte gesetzt werden.
        }

        public void SetTextIfFieldIsSet(string text, object internalValue, Field field, bool overrideExistingValues = true,
            bool clearExistingValues = false, ValidityContainer validity = null)
        {
            // Wird nicht unterstützt, weil zu viele Werte gesetzt werden.
        }

        public string GetText()
        {
            // Returns the row's DisplayValue rather than any text box content; with no row it
            // returns an empty string.
            return InternalValueRow == null ? string.Empty : InternalValueRow.DisplayValue;
        }
        #endregion IFieldCompletionControl-Members

        #region CanReactOnDoctypeChanged-Members

        public void OnDoctypeChanged()
        {
        }

        #endregion // CanReactOnDoctypeChanged-Members

        #region IExtendedCompletionControl-Members

        public string CompletionText { get; }

        /// <summary>
        /// Each read builds a new empty list, so items added by a caller are not kept.
        /// </summary>
        public System.Collections.Generic.List<ICompletionEvents> CompletionEvents => new System.Collections.Generic.List<ICompletionEvents>();

        public object CompletionInternalValue { get; }

        /// <summary>
        /// ValuePage is fixed at 1 and ValueRegion is empty, because this control keeps no page or
        /// region of its own.
        /// </summary>
        public int ValuePage => 1;

        public Rectangle ValueRegion => Rectangle.Empty;

        public Field LinkedField { get; set; }

        public string ValidationInfoText { get; set; }

        public void DisableForCompletion(bool disable, bool force = false)
        {
            // Wird nicht unterstützt
        }

        public bool AreInputControlsEnabled { get; }

        #endregion // IExtendedCompletionControl-Members

        #region Inherited Methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is never assigned in InitializeComponent, so this branch does nothing
            // unless a component container is added later.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Inherited Methods

        #region Windows Form Designer generated code

        /// <summary>
        /// Stays null unless the designer adds components that need a container.
        /// </summary>
        private IContainer components = null;

        private Label lblName;
        private Label lblStreet;
        private Label lblZipCode;
        private Label lblCity;
        private Label lblSalesTaxId;
        private Label lblIban;
        private TextBox txtName;
        private TextBox txtStreet;
        private TextBox txtZipCode;
        private TextBox txtCity;
        private TextBox txtSalesTaxId;
        private TextBox txtIban;
        /// <summary>
        /// Two-column table: labels sit in column 0 and the matching read-only text boxes in column
        /// 1, in rows 0 to 5 ordered Name, Street, Zipcode, City, VatId, IBAN.
        /// </summary>
        private TableLayoutPanel tlpAddressData;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblName = new System.Windows.Forms.Label();
            this.lblStreet = new System.Windows.Forms.Label();
            this.lblZipCode = new System.Windows.Forms.Label();
            this.lblCity = new System.Windows.Forms.Label();
            this.lblSalesTaxId = new System.Windows.Forms.Label();
            this.lblIban = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.txtStreet = new System.Windows.Forms.TextBox();
            this.txtZipCode = new System.Windows.Forms.TextBox();
            this.txtCity = new System.Windows.Forms.TextBox();
            this.txtSalesTaxId = new System.Windows.Forms.TextBox();
            this.txtIban = new System.Windows.Forms.TextBox();
            this.tlpAddressData = new System.Windows.Forms.TableLayoutPanel();
            this.tlpAddressData.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblName
            // 
            this.lblName.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblName.Location = new System.Drawing.Point(3, 6);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(38, 13);
            this.lblName.TabIndex = 0;
            this.lblName.Text = "Name:";
            // 
            // lblStreet
            // 
            this.lblStreet.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblStreet.AutoSize = true;
            this.lblStreet.Location = new System.Drawing.Point(3, 32);
            this.lblStreet.Name = "lblStreet";
            this.lblStreet.Size = new System.Drawing.Size(38, 13);
            this.lblStreet.TabIndex = 1;
            this.lblStreet.Text = "Street:";
            // 
            // lblZipCode
            // 
            this.lblZipCode.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblZipCode.AutoSize = true;
            this.lblZipCode.Location = new System.Drawing.Point(3, 58);
            this.lblZipCode.Name = "lblZipCode";
            this.lblZipCode.Size = new System.Drawing.Size(49, 13);
            this.lblZipCode.TabIndex = 2;
            this.lblZipCode.Text = "Zipcode:";
            // 
            // lblCity
            // 
            this.lblCity.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblCity.AutoSize = true;
            this.lblCity.Location = new System.Drawing.Point(3, 84);
            this.lblCity.Name = "lblCity";
            this.lblCity.Size = new System.Drawing.Size(27, 13);
            this.lblCity.TabIndex = 3;
            this.lblCity.Text = "City:";
            // 
            // lblSalesTaxId
            // 
            this.lblSalesTaxId.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblSalesTaxId.AutoSize = true;
            this.lblSalesTaxId.Location = new System.Drawing.Point(3, 110);
            this.lblSalesTaxId.Name = "lblSalesTaxId";
            this.lblSalesTaxId.Size = new System.Drawing.Size(35, 13);
            this.lblSalesTaxId.TabIndex = 4;
            this.lblSalesTaxId.Text = "VatId:";
            // 
            // lblIban
            // 
            this.lblIban.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblIban.AutoSize = true;
            this.lblIban.Location = new System.Drawing.Point(3, 136);
            this.lblIban.Name = "lblIban";
            this.lblIban.Size = new System.Drawing.Size(35, 13);
            this.lblIban.TabIndex = 5;
            this.lblIban.Text = "IBAN:";
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(58, 3);
            this.txtName.Name = "txtName";
            this.txtName.ReadOnly = true;
            this.txtName.Size = new System.Drawing.Size(261, 20);
            this.txtName.TabIndex = 6;
            this.txtName.TabStop = false;
            this.txtName.Text = "text";
            this.txtName.WordWrap = false;
            // 
            // txtStreet
            // 
            this.txtStreet.Location = new System.Drawing.Point(58, 29);
            this.txtStreet.Name = "txtStreet";
            this.txtStreet.ReadOnly = true;
            this.txtStreet.Size = new System.Drawing.Size(261, 20);
            this.txtStreet.TabIndex = 7;
            this.txtStreet.TabStop = false;
            this.txtStreet.Text = "text";
            this.txtStreet.WordWrap = false;
            // 
            // txtZipCode
            // 
            this.txtZipCode.Location = new System.Drawing.Point(58, 55);
            this.txtZipCode.Name = "txtZipCode";
            this.txtZipCode.ReadOnly = true;
            this.txtZipCode.Size = new System.Drawing.Size(261, 20);
            this.txtZipCode.TabIndex = 8;
            this.txtZipCode.TabStop = false;
            this.txtZipCode.Text = "text";
            this.txtZipCode.WordWrap = false;
            // 
            // txtCity
            // 
            this.txtCity.Location = new System.Drawing.Point(58, 81);
            this.txtCity.Name = "txtCity";
            this.txtCity.ReadOnly = true;
            this.txtCity.Size = new System.Drawing.Size(261, 20);
            this.txtCity.TabIndex = 9;
            this.txtCity.TabStop = false;
            this.txtCity.Text = "text";
            this.txtCity.WordWrap = false;
            // 
            // txtSalesTaxId
            // 
            this.txtSalesTaxId.Location = new System.Drawing.Point(58, 107);
            this.txtSalesTaxId.Name = "txtSalesTaxId";
            this.txtSalesTaxId.ReadOnly = true;
            this.txtSalesTaxId.Size = new System.Drawing.Size(261, 20);
            this.txtSalesTaxId.TabIndex = 10;
            this.txtSalesTaxId.TabStop = false;
            this.txtSalesTaxId.Text = "text";
            this.txtSalesTaxId.WordWrap = false;
            // 
            // txtIban
            // 
            this.txtIban.Location = new System.Drawing.Point(58, 133);
            this.txtIban.Name = "txtIban";
            this.txtIban.ReadOnly = true;
            this.txtIban.Size = new System.Drawing.Size(261, 20);
            this.txtIban.TabIndex = 11;
            this.txtIban.TabStop = false;
            this.txtIban.Text = "text";
            this.txtIban.WordWrap = false;
            // 
            // tlpAddressData
            // 
            this.tlpAddressData.AutoSize = true;
            this.tlpAddressData.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpAddressData.ColumnCount = 2;
            this.tlpAddressData.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpAddressData.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpAddressData.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpAddressData.Controls.Add(this.lblName, 0, 0);
            this.tlpAddressData.Controls.Add(this.txtIban, 1, 5);
            this.tlpAddressData.Controls.Add(this.lblStreet, 0, 1);
            this.tlpAddressData.Controls.Add(this.txtSalesTaxId, 1, 4);
            this.tlpAddressData.Controls.Add(this.lblZipCode, 0, 2);
            this.tlpAddressData.Controls.Add(this.txtCity, 1, 3);
            this.tlpAddressData.Controls.Add(this.lblCity, 0, 3);
            this.tlpAddressData.Controls.Add(this.txtZipCode, 1, 2);
            this.tlpAddressData.Controls.Add(this.lblSalesTaxId, 0, 4);
            this.tlpAddressData.Controls.Add(this.txtStreet, 1, 1);
            this.tlpAddressData.Controls.Add(this.lblIban, 0, 5);
            this.tlpAddressData.Controls.Add(this.txtName, 1, 0);
            this.tlpAddressData.Location = new System.Drawing.Point(0, 0);
            this.tlpAddressData.Margin = new System.Windows.Forms.Padding(0);
            this.tlpAddressData.Name = "tlpAddressData";
            this.tlpAddressData.RowCount = 6;
            this.tlpAddressData.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAddressData.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAddressData.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAddressData.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAddressData.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAddressData.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAddressData.Size = new System.Drawing.Size(322, 156);
            this.tlpAddressData.TabIndex = 12;
            // 
            // CompletionPersonalAccountContactDataDisplayControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.tlpAddressData);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "CompletionPersonalAccountContactDataDisplayControl";
            this.Size = new System.Drawing.Size(322, 156);
            this.tlpAddressData.ResumeLayout(false);
            this.tlpAddressData.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion // Windows Form Designer generated code

        #region Explicitly Implemented Interface Members

        /// <summary>
        /// Both ICompletionControl.Visible and IControl.Visible forward to the same inherited
        /// Control.Visible, so setting either one changes both.
        /// </summary>
        bool ICompletionControl.Visible
        {
            get { return this.Visible; }
            set { this.Visible = value; }
        }

        /// <summary>
        /// Each explicit IControl member forwards to the inherited Control property of the same
        /// name; Bottom, TopLevelControl, IsDisposed and IsHandleCreated are read-only here.
        /// </summary>
        bool IControl.IsDisposed { get { return this.IsDisposed; } }

        int IControl.TabIndex
        {
            get { return this.TabIndex; }
            set { this.TabIndex = value; }
        }

        bool IControl.TabStop
        {
            get { return this.TabStop; }
            set { this.TabStop = value; }
        }

        Point IControl.Location
        {
            get { return this.Location; }
            set { this.Location = value; }
        }

        Region IControl.Region
        {
            get { return this.Region; }
            set { this.Region = value; }
        }

        int IControl.Top
        {
            get { return this.Top; }
            set { this.Top = value; }
        }

        int IControl.Width
        {
            get { return this.Width; }
            set { this.Width = value; }
        }

        int IControl.Height
        {
            get { return this.Height; }
            set { this.Height = value; }
        }

        int IControl.Bottom
        {
            get { return this.Bottom; }
        }

        int IControl.Left
        {
            get { return this.Left; }
            set { this.Left = value; }
        }

        Control IControl.TopLevelControl
        {
            get { return this.TopLevelControl; }
        }

        bool IControl.UseWaitCursor
        {
            get { return this.UseWaitCursor; }
            set { this.UseWaitCursor = value; }
        }

        bool IControl.Visible
        {
            get { return Visible; }
            set { Visible = value; }
        }

        bool IControl.IsHandleCreated { get { return this.IsHandleCreated; } }

        string IControl.Name
        {
            get { return this.Name; }
            set { this.Name = value; }
        }

        /// <summary>
        /// Setting Parent through IControl follows WinForms rules: the control is removed from its
        /// old parent's Controls collection and added to the new parent's collection.
        /// </summary>
        Control IControl.Parent
        {
            get { return Parent; }
            set { Parent = value; }
        }

        Padding IControl.Margin
        {
            get { return this.Margin; }
            set { this.Margin = value; }
        }
        #endregion Explicitly Implemented Interface Members
    }
}
