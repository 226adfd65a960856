/*
 * A supplier or customer address panel that links its text boxes to recognised document fields or
 * to stored address data, and writes the edited values back into an Address object. The
 * constructor reads profile settings for the extended bank block and IBAN cutting, then translates
 * labels and sizes the control. Initialize(IAddressConnectionConfiguration, ...) binds each box to
 * a document field chosen by address type and keeps the configuration, viewer and error provider
 * for the later Initialize(ContactContainer) overload. The Address property and Reset push values
 * in through ModelToControls, and CreateOrUpdateAddressByControlValues reads them back through
 * ControlsToModel. GetRegionsForHighlighting collects viewer regions from the number field and
 * every box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Addresses;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.CompletionV2.WinForm.Layout;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.Services.SupplierFinder;
using valreza.Learning.Core.Services.Sepa;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Util;
using Ninject;

namespace valreza.CompletionV2.WinForm.Supplier.Address
{
    public partial class AddressControl : ControlBase, IAddressControl
    {
        #region member

        /// <summary>
        /// Backing store for Address and CreateOrUpdateAddressByControlValues; created lazily and
        /// reused, so callers share one instance that each read-back overwrites.
        /// </summary>
        private Learning.Domain.Entities.Addresses.Address _address;

        /// <summary>
        /// Set only by the document-based Initialize; it selects which document fields are bound
        /// and which boxes SetAddressViewMode may show.
        /// </summary>
        private AddressType _addressType;

        /// <summary>
        /// Cleared by Reset and filled from ContactContainer.ExternalNumber by
        /// Initialize(ContactContainer).
        /// </summary>
        private string _contactNumber;
		
        /// <summary>
        /// Filled with the Name of the number field resolved in Initialize; left unchanged when
        /// that field lookup returns null.
        /// </summary>
        private string _fieldName;

        /// <summary>
        /// Kept from the document-based Initialize so that Initialize(ContactContainer) can pass it
        /// to every box again.
        /// </summary>
        private IAddressConnectionConfiguration _addressConnectionConfiguration;

        /// <summary>
        /// Kept for the same reason as the configuration: Initialize(ContactContainer) has no
        /// viewer parameter of its own.
        /// </summary>
        private ISimpleImageviewer _viewer;

        /// <summary>
        /// The caller's error provider, handed to each box; IBAN validation errors go to the
        /// designer's errorProvider1 instead.
        /// </summary>
        private ErrorProvider _errorprovider;

        /// <summary>
        /// The document field holding the address number; GetRegionsForHighlighting adds its
        /// region, and Reset nulls it so nothing is highlighted.
        /// </summary>
        private DocumentField _addressNumberResult;

        /// <summary>
        /// Stays 0 unless the profile enables sender database validation and also defines how many
        /// trailing IBAN characters to check.
        /// </summary>
        private int _ibanCharsToCut;

        /// <summary>
        /// Read by Translate, Initialize, CanEdit, ControlsToModel and ModelToControls; the
        /// numbered bank boxes 2 to 5 are only touched while it is true.
        /// </summary>
        private bool _useExtendedSenderBankData;

        #endregion

        /// <summary>
        /// Es wird die Kontaktart zurückgegeben
        /// </summary>
        public AddressType AddressType
        {
            // Before any Initialize call this is the enum's default value.
            get { return _addressType; }
        }

        /// <summary>
        /// Sets label texts through the translation service. It must run after
        /// _useExtendedSenderBankData is set, because it only fills the numbered bank labels when
        /// that flag is true.
        /// </summary>
        private void Translate()
        {
            ITranslationService translator = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();

            translator.Translate(lblHouseNo);
            translator.Translate(lblZip);
            translator.Translate(lblStreet);
            // The city label uses an explicit key with a colon appended instead of translating the
            // label in place.
            this.lblCity.Text = translator.Translate(TranslationKeys.Stadt) + ":";
            translator.Translate(lblName);
            translator.Translate(lblPhone);
            translator.Translate(lblFax);
            translator.Translate(lblEmail);
            translator.Translate(lblVatId);
            translator.Translate(lblTaxNumber);
            translator.Translate(lblIban1);

            // The account and bank-code abbreviations are translated once and reused for the first
            // row and rows 2 to 5.
            string kontonummer = translator.Translate(TranslationKeys.Kontonummer_Kuerzel);
            lblBankAccount1.Text = kontonummer + ":";

            string bankleitzahl = translator.Translate(TranslationKeys.Bankleitzahl_Kuerzel);
            lblBankCode1.Text = bankleitzahl + ":";
            if (_useExtendedSenderBankData)
            {
                // Builds the numbered labels from the already translated IBAN label. For example
                // "IBAN:" becomes "IBAN", which gives "IBAN2:" to "IBAN5:"; every colon is
                // removed, not only the trailing one.
                string iban = lblIban1.Text.Replace(":", "");

                lblIban2.Text = iban + "2:";
                lblIban3.Text = iban + "3:";
                lblIban4.Text = iban + "4:";
                lblIban5.Text = iban + "5:";

                lblBankCode2.Text = bankleitzahl + "2:";
                lblBankCode3.Text = bankleitzahl + "3:";
                lblBankCode4.Text = bankleitzahl + "4:";
                lblBankCode5.Text = bankleitzahl + "5:";

                lblBankAccount2.Text = kontonummer + "2:";
                lblBankAccount3.Text = kontonummer + "3:";
                lblBankAccount4.Text = kontonummer + "4:";
                lblBankAccount5.Text = kontonummer + "5:";
            }
        }

        /// <summary>
        /// Builds the designer layout, then applies profile settings that need a live completion
        /// session.
        /// </summary>
        public AddressControl()
        {
            InitializeComponent();

            // In the designer or under Visual Studio the profile setup is skipped, so the control
            // keeps the designer values (all bank extras hidden, height 237).
            if (DesignMode) return;
            if (DebugTools.IsVisualStudio) return;

            this.SuspendLayout();
            // Profile settings come from the current completion session, so a session and a chosen
            // profile must exist when this runs outside the designer.
            Profile profile = CompletionSession.Instance.ChosenProfile;

            string ibanValidationModus = profile.GetCustomSettingValue(ProfileCustomSettingConstants.SENDER_DATABASE_VALIDATION_TYPE, ProfileCustomSettingConstants.DISABLED);

            // Set before Translate so the numbered labels get their texts in the same pass.
            UseExtendedSenderBankData = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Completion_ShowExtendedSenderBankData, false);

            Translate();

            // IBAN cutting is only enabled when validation is not DISABLED and the
            // trailing-characters key is present; otherwise _ibanCharsToCut stays 0.
            if (ibanValidationModus.Equals(ProfileCustomSettingConstants.DISABLED) == false && profile.CustomSettings.ContainsKey(ProfileCustomSettingConstants.SENDER_DATABASE_VALIDATION_IBAN_LASTCHARS_TO_CHECK))
            {
                this._ibanCharsToCut = profile.GetCustomSettingValue(ProfileCustomSettingConstants.SENDER_DATABASE_VALIDATION_IBAN_LASTCHARS_TO_CHECK, 0);
            }

            // Called directly because the property setter returns early when the value does not
            // change. If the profile says false, the field is already false, so without this call
            // the height of 150 and the hidden panel would never be applied.
            OnUseExtendedSenderBankDataChanged(UseExtendedSenderBankData);
            this.ResumeLayout(true);
        }

        /// <summary>
        /// Hidden from designer serialization so the profile value set at runtime is not written
        /// into designer code.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool UseExtendedSenderBankData
        {
            get
            {
                return _useExtendedSenderBankData;
            }
            set
            {
                // Assigning the same value does nothing, so the layout is only rebuilt on a real
                // change.
                if (_useExtendedSenderBankData == value) return;

                _useExtendedSenderBankData = value;

                OnUseExtendedSenderBankDataChanged(_useExtendedSenderBankData);
            }
        }

        /// <summary>
        /// Switches between the compact layout and the layout with the numbered bank panel. The
        /// "show full bank data" button is hidden and disabled in both branches.
        /// </summary>
        private void OnUseExtendedSenderBankDataChanged(bool useExtendedSenderBankData)
        {
            if (useExtendedSenderBankData == true)
            {
                this.btnShowFullBankData.Enabled = this.btnShowFullBankData.Visible = false;
                this.pnlFullBankData.Visible = this.pnlFullBankData.Enabled = true;
                // Height 250 leaves room for the panel that starts at y=127 and is 108 high; the
                // compact height of 150 cuts it off.
                this.Height = 250;
            }
            else
            {
                this.btnShowFullBankData.Enabled = this.btnShowFullBankData.Visible = this.pnlFullBankData.Enabled = this.pnlFullBankData.Visible = false;
                this.Height = 150;
            }

        }

        #region control kapselung

        /// <summary>
        /// Gibt die Textbox für den Namen zurück
        /// </summary>
        [Browsable(false)]
        public ContactDataTextBox ContactName
        {
            // The wrapper properties below hand out the designer boxes themselves, so callers
            // change the live controls and not copies.
            get { return txtName; }
        }

        /// <summary>
        /// Gibt die Textbox für die Strasse zurück
        /// </summary>
        [Browsable(false)]
        public ContactDataTextBox Street
        {
            get { return txtStreet; }
        }

        /// <summary>
        /// Gibt die Textbox für die Hausnnummer zurück
        /// </summary>
        [Browsable(false)]
        public ContactDataTextBox HouseNo
        {
            get { return txtHouseNo; }
        }

        /// <summary>
        /// Gibt die Textbox für die Postleitzahl zurück
        /// </summary>
        [Browsable(false)]
        public ContactDataTextBox Zip
        {
            get { return txtZip; }
        }

        /// <summary>
        /// Gibt die Textbox für die Stadt zurück
        /// </summary>
        [Browsable(false)]
        public ContactDataTextBox City
        {
            get { return txtCity; }
        }

        /// <summary>
        /// Gibt die Textbox für die Steuernummer zurück
        /// </summary>
        [Browsable(false)]
        public ContactDataTextBox TaxNumber
        {
            get { return txtTaxNumber; }
        }

        /// <summary>
        /// Gibt die Textbox für die USt-ID zurück
        /// </summary>
        [Browsable(false)]
        public ContactDataTextBox VatId
        {
            get { return txtVatId; }
        }

        /// <summary>
        /// Gibt die Textbox für die Telefonnummer zurück
        /// </summary>
        [Browsable(false)]
        public ContactDataTextBox Phone
        {
            get { return txtPhone; }
        }

        /// <summary>
        /// Gibt die Textbox für die Faxnummer zurück
        /// </summary>
        [Browsable(false)]
        public ContactDataTextBox Fax
        {
            get { return txtFax; }
        }

        /// <summary>
        /// Gibt die Textbox für die E-Mail zurück
        /// </summary>
        [Browsable(false)]
        public ContactDataTextBox Email
        {
            get { return txtEmail; }
        }

        /// <summary>
        /// Gibt die Textbox für die Bankdaten zurück
        /// </summary>
        [Browsable(false)]
        public ContactDataTextBox Iban
        {
            // Only the first IBAN box is exposed; boxes 2 to 5 are reached only inside this class.
            get { return txtIban1; }
        }

        #endregion

        /// <summary>
        /// Erstellt aus den Kontrolleinträgen eine Addressinstanz.
        /// </summary>
        /// <returns>Gibt die Contact-Instanz zurück. Wenn noch keine Contact-Instanz angelegt worden ist, wird eine neue Instanz erstellt</returns>
        public Learning.Domain.Entities.Addresses.Address CreateOrUpdateAddressByControlValues()
        {
            // Reuses the existing instance when there is one, so fields that ControlsToModel does
            // not write keep their earlier values.
            if (_address == null) _address = new Learning.Domain.Entities.Addresses.Address();
            ControlsToModel(_address);
            return _address;
        }

        /// <summary>
        /// Gibt die Address zurück oder setzt Sie und prüft, ob bereits eine vorhanden ist. Wenn nicht wird sie angelegt.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        public Learning.Domain.Entities.Addresses.Address Address
        {
            // Reading this never returns null; the first read creates an empty Address and keeps
            // it.
            get
            {
                if (_address == null) _address = new Learning.Domain.Entities.Addresses.Address();

                return _address;
            }
            set
            {
                // Assigning null clears the stored address but leaves the boxes showing their last
                // values; a non-null value is pushed into the boxes as database text.
                _address = value;
                if (_address != null) ModelToControls(_address);
            }
        }

        /// <summary>
        /// Gibt den Feldnamen (für die Darstellung beim DevExpress Griddataset) zurück oder setzt den Feldnamen für das DatagridView
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        public string FieldName
        {
            get { return _fieldName; }
            set { _fieldName = value; }
        }

        /// <summary>
        /// Gibt die Kundennummer (für die Darstellung beim DevExpress Griddataset) zurück oder setzt die Kundennummer für das DatagridView
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        public string ContactNumber
        {
            get { return _contactNumber; }
            set { _contactNumber = value; }
        }

        #region IAddressControl member


        public void SetText(string text)
        {
        }

        /// <summary>
        /// Diese Methode bindet die Textboxen an die Datenquelle (Dokumentenfelder) an
        /// </summary>
        /// <param name="addressConnectionConfiguration">Addressconfiguration einer addressconnection </param>
        /// <param name="container">Der DocumentContainer aus welchem die Dokumentenfelder der Textboxen gelesen werden</param>
        /// <param name="errorProvider">Der ErrorProvider für das prüfen der Textboxen.</param>
        /// <param name="viewer">das Viewerinterface des Thumbnailviewers</param>
        /// <param name="addressType"></param>
        /// <param name="createContact"></param>
        public void Initialize(IAddressConnectionConfiguration addressConnectionConfiguration, DocumentContainer container, ErrorProvider errorProvider, ISimpleImageviewer viewer, AddressType addressType, bool createContact = false)
        {
            // A null container throws before any state is stored; a container without fields
            // resets the control instead.
            if (container == null) throw new ArgumentNullException("container");

            // These are stored before the early return, so Initialize(ContactContainer) can use
            // them even when the container had no fields.
            this._addressConnectionConfiguration = addressConnectionConfiguration;
            this._addressType = addressType;
            this._viewer = viewer;
            this._errorprovider = errorProvider;

            DebugCTTools.WriteLine4Debug(String.Format("Initialize AdressControl for: {0}", this._addressType), true);

            if (container.FieldCollection == null)
            {
                // Wenn keine Felder übergeben wurden (FieldCollection = null) muss die Kontrolle zurückgesetzt werden, da folglich keine Initialisierung erfolgen kann.
                Reset();
                // The state is set after Reset so the control ends NotInitialized.
                InitializationState = InitializationState.NotInitialized;

                return;
            }

            // The state moves to Initializing before binding and to Initialized at the end; an
            // exception in between leaves it at Initializing.
            InitializationState = InitializationState.Initializing;

            IFieldService fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();

            // The address number field depends on the type: Sender and any type not listed below
            // use SupplierRefId, Customer uses DebitorNumber, ExternalClient uses
            // ExternalClientNumber.
            Field field;
            if (_addressType == AddressType.Sender)
            {
                field = fieldService.GetFieldByInternalName("SupplierRefId");
            }
            else if (_addressType == AddressType.Customer)
            {
                field = fieldService.GetFieldByInternalName("DebitorNumber");
            }
            else if (_addressType == AddressType.ExternalClient)
            {
                field = fieldService.GetFieldByInternalName("ExternalClientNumber");
            }
            else
            {
                field = fieldService.GetFieldByInternalName("SupplierRefId");
            }

            // When the field service has no such field, _fieldName and _addressNumberResult keep
            // their previous values.
            if (field != null)
            {
                _fieldName = field.Name;
                _addressNumberResult = container.GetOrCreateDocumentField(field);
            }

            // Only Sender and Customer bind text boxes; for ExternalClient or Undefined just the
            // number field is resolved and the state still becomes Initialized.
            if (_addressType == AddressType.Sender)
            {
                #region DocumentField für Supplier

                // All fifteen bank boxes switch to the alternative-list mode, because each of them
                // gets a list of alternative fields below.
                foreach (ContactDataTextBox textBoxs in new[]{this.txtIban1, this.txtIban2,this.txtIban3,this.txtIban4,this.txtIban5,this.txtBankCode1, this.txtBankCode2, this.txtBankCode3, this.txtBankCode4, this.txtBankCode5,  this.txtBankAccount,
                    this.txtBankAccount2, this.txtBankAccount3, this.txtBankAccount4, this.txtBankAccount5})
                {
                    textBoxs.AlternativeTextMode = AlternativeTextMode.AlternativeList;
                }

                // Base address fields use GetOrCreateDocumentField, so each box is bound to a
                // container field even when recognition produced none.
                DocumentField documentField = container.GetOrCreateDocumentField("BillCompany");
                txtName.Initialize(addressConnectionConfiguration, documentField, viewer, errorProvider, container, null);

                documentField = container.GetOrCreateDocumentField("BillStreet");
                txtStreet.Initialize(addressConnectionConfiguration, documentField, viewer, errorProvider, container, null);

                documentField = container.GetOrCreateDocumentField("BillCity");
                txtCity.Initialize(addressConnectionConfiguration, documentField, viewer, errorProvider, container, null);

                documentField = container.GetOrCreateDocumentField("BillHouseNo");
                txtHouseNo.Initialize(addressConnectionConfiguration, documentField, viewer, errorProvider, container, null);

                documentField = container.GetOrCreateDocumentField("BillZipCode");
                txtZip.Initialize(addressConnectionConfiguration, documentField, viewer, errorProvider, container, null);

                documentField = container.GetOrCreateDocumentField("SalesTaxNo");
                txtVatId.Initialize(addressConnectionConfiguration, documentField, viewer, errorProvider, container, null);

                documentField = container.GetOrCreateDocumentField("TaxNo");
                txtTaxNumber.Initialize(addressConnectionConfiguration, documentField, viewer, errorProvider, container, null);

                documentField = container.GetOrCreateDocumentField("BillPhoneNo");
                txtPhone.Initialize(addressConnectionConfiguration, documentField, viewer, errorProvider, container, null);

                documentField = container.GetOrCreateDocumentField("BillFaxNo");
                txtFax.Initialize(addressConnectionConfiguration, documentField, viewer, errorProvider, container, null);

                documentField = container.GetOrCreateDocumentField("BilleMail");
                txtEmail.Initialize(addressConnectionConfiguration, documentField, viewer, errorProvider, container, null);

                // Iban
                List<DocumentField> ibanDocumentFieldAlternatives;
                DocumentField documentFieldIban = GetIbanWithAlternatives(container, out ibanDocumentFieldAlternatives);
                // When the sender's stored bank data was found on the document, or a new contact
                // is being created, the IBAN is shown uncut; otherwise the profile's cut length
                // applies.
                bool senderDataFromDbFoundOnDocument = container.IsDocumentFieldTrue("SenderBankDataFromDbFoundOnDocument");
                this.txtIban1.CharsToCut = createContact || senderDataFromDbFoundOnDocument ? 0 : this._ibanCharsToCut;
                txtIban1.Initialize(addressConnectionConfiguration, documentFieldIban, viewer, errorProvider, container, ibanDocumentFieldAlternatives);

                // Bankdaten
                DocumentField documentFieldAccountNo = container.GetDocumentField("AccountNo");
                DocumentField documentFieldBankCode = container.GetDocumentField("BankCode");
                List<DocumentField> bankAccountDocumentFieldAlternatives;
                List<DocumentField> bankCodeDocumentFieldAlternatives;
                GetBankAndAccountWithAlternatives(container, ref documentFieldAccountNo, ref documentFieldBankCode, out bankAccountDocumentFieldAlternatives, out bankCodeDocumentFieldAlternatives);
                txtBankAccount.Initialize(addressConnectionConfiguration, documentFieldAccountNo, viewer, errorProvider, container, bankAccountDocumentFieldAlternatives);
                txtBankCode1.Initialize(addressConnectionConfiguration, documentFieldBankCode, viewer, errorProvider, container, bankCodeDocumentFieldAlternatives);
                #endregion
                if (_useExtendedSenderBankData)
                {
                    // Alle IBANs
                    DocumentField documentFieldIban2 = container.GetDocumentField("BillIban2");
                    // IBAN boxes 2 to 5 get the same alternative list as the first IBAN box.
                    txtIban2.Initialize(addressConnectionConfiguration, documentFieldIban2, viewer, errorProvider, container, ibanDocumentFieldAlternatives);

                    DocumentField documentFieldIban3 = container.GetDocumentField("BillIban3");
                    txtIban3.Initialize(addressConnectionConfiguration, documentFieldIban3, viewer, errorProvider, container, ibanDocumentFieldAlternatives);

                    DocumentField documentFieldIban4 = container.GetDocumentField("BillIban4");
                    txtIban4.Initialize(addressConnectionConfiguration, documentFieldIban4, viewer, errorProvider, container, ibanDocumentFieldAlternatives);

                    DocumentField documentFieldIban5 = container.GetDocumentField("BillIban5");
                    txtIban5.Initialize(addressConnectionConfiguration, documentFieldIban5, viewer, errorProvider, container, ibanDocumentFieldAlternatives);


                    // Alle Kontonr
                    DocumentField documentFieldAccountNo2 = container.GetDocumentField("AccountNo2");
                    txtBankAccount2.Initialize(addressConnectionConfiguration, documentFieldAccountNo2, viewer, errorProvider, container, bankAccountDocumentFieldAlternatives);

                    DocumentField documentFieldAccounNo3 = container.GetDocumentField("AccountNo3");
                    txtBankAccount3.Initialize(addressConnectionConfiguration, documentFieldAccounNo3, viewer, errorProvider, container, bankAccountDocumentFieldAlternatives);

                    DocumentField documentFieldAccountNo4 = container.GetDocumentField("AccountNo4");
                    txtBankAccount4.Initialize(addressConnectionConfiguration, documentFieldAccountNo4, viewer, errorProvider, container, bankAccountDocumentFieldAlternatives);

                    DocumentField documentFieldAccounNo5 = container.GetDocumentField("AccountNo5");
                    txtBankAccount5.Initialize(addressConnectionConfiguration, documentFieldAccounNo5, viewer, errorProvider, container, bankAccountDocumentFieldAlternatives);

                    // Alle Bankdaten
                    DocumentField documentFieldBankCode2 = container.GetDocumentField("BankCode2");
                    txtBankCode2.Initialize(addressConnectionConfiguration, documentFieldBankCode2, viewer, errorProvider, container, bankCodeDocumentFieldAlternatives);

                    DocumentField documentFieldBankCode3 = container.GetDocumentField("BankCode3");
                    txtBankCode3.Initialize(addressConnectionConfiguration, documentFieldBankCode3, viewer, errorProvider, container, bankCodeDocumentFieldAlternatives);

                    DocumentField documentFieldBankCode4 = container.GetDocumentField("BankCode4");
                    txtBankCode4.Initialize(addressConnectionConfiguration, documentFieldBankCode4, viewer, errorProvider, container, bankCodeDocumentFieldAlternatives);

                    DocumentField documentFieldBankCode5 = container.GetDocumentField("BankCode5");
                    txtBankCode5.Initialize(addressConnectionConfiguration, documentFieldBankCode5, viewer, errorProvider, container, bankCodeDocumentFieldAlternatives);

                    // The panel is switched on here as well, so it shows even if the layout method
                    // ran with another setting.
                    SuspendLayout();
                    pnlFullBankData.Enabled = pnlFullBankData.Visible = true;
                    ResumeLayout(true);
                }
            } else if (_addressType == AddressType.Customer)
            {
                #region DocumentField für Debitor

                // Customers bind only name, street, city and zip to the Rec fields; house number
                // and all bank boxes are not initialized on this path.
                DocumentField documentField = container.GetOrCreateDocumentField("RecCompany");
                txtName.Initialize(addressConnectionConfiguration, documentField, viewer, errorProvider, container, null);

                documentField = container.GetOrCreateDocumentField("RecStreet");
                txtStreet.Initialize(addressConnectionConfiguration, documentField, viewer, errorProvider, container, null);

                documentField = container.GetOrCreateDocumentField("RecCity");
                txtCity.Initialize(addressConnectionConfiguration, documentField, viewer, errorProvider, container, null);

                documentField = container.GetOrCreateDocumentField("RecZipCode");
                txtZip.Initialize(addressConnectionConfiguration, documentField, viewer, errorProvider, container, null);

                // Tax, VAT, phone, fax and email boxes are initialized with a null document field
                // for customers.
                txtVatId.Initialize(addressConnectionConfiguration, null, viewer, errorProvider, container, null);

                txtTaxNumber.Initialize(addressConnectionConfiguration, null, viewer, errorProvider, container, null);

                txtPhone.Initialize(addressConnectionConfiguration, null, viewer, errorProvider, container, null);

                txtFax.Initialize(addressConnectionConfiguration, null, viewer, errorProvider, container, null);

                txtEmail.Initialize(addressConnectionConfiguration, null, viewer, errorProvider, container, null);
                #endregion
            }

            InitializationState = InitializationState.Initialized;
        }

        /// <summary>
        /// Picks the primary account/bank-code pair and builds matching alternative lists from
        /// AccountNo0..AccountNo14 and BankCode0..BankCode14. A pair counts only when both fields
        /// exist and both are non-blank, and both go in at the same position, so index k of one
        /// list pairs with index k of the other.
        /// </summary>
        private static void GetBankAndAccountWithAlternatives(DocumentContainer container, ref DocumentField account, ref DocumentField bankcode, out List<DocumentField> bankAccountAlternatives, out List<DocumentField> bankCodeAlternatives)
        {
            bankCodeAlternatives = new List<DocumentField>();
            bankAccountAlternatives = new List<DocumentField>();
            // Keys run from 0 to 14, so "AccountNo0" is included and is a different key from the
            // plain "AccountNo". The keys AccountNo2..5 and BankCode2..5, which the extended boxes
            // read, are also in this range and show up as alternatives.
            for (int i = 0; i < 15; i++)
            {
                var accountKey = "AccountNo" + i;
                DocumentField accountField = container.FieldCollection.ContainsKey(accountKey) ? container.FieldCollection[accountKey] : null;

                var bankKey = "BankCode" + i;
                DocumentField bankField = container.FieldCollection.ContainsKey(bankKey) ? container.FieldCollection[bankKey] : null;

                if (accountField != null && string.IsNullOrWhiteSpace(accountField.Text) == false && bankField != null && string.IsNullOrWhiteSpace(bankField.Text) == false)
                {
                    bankCodeAlternatives.Add(bankField);
                    bankAccountAlternatives.Add(accountField);
                    // Only the first complete pair replaces a blank primary; once the primary is
                    // filled, later pairs are only collected. Example: AccountNo blank and
                    // AccountNo3/BankCode3 both filled means the primary becomes index 3, and a
                    // filled index 7 only lands in the lists.
                    if (bankcode == null || string.IsNullOrWhiteSpace(bankcode.Text) || account == null || string.IsNullOrWhiteSpace(account.Text))
                    {
                        bankcode = bankField;
                        account = accountField;
                    }
                }
            }

            // If no complete pair filled the primary, each of the two is fetched again from its
            // plain key, even when that field is blank.
            if (account == null || string.IsNullOrWhiteSpace(account.Text))
            {
                account = container.GetDocumentField("AccountNo");
            }
            if (bankcode == null || string.IsNullOrWhiteSpace(bankcode.Text))
            {
                bankcode = container.GetDocumentField("BankCode");
            }
        }

        /// <summary>
        /// Same scheme for BillIban0..BillIban14: every non-blank one is an alternative, and the
        /// first one replaces the base BillIban when that is blank. Base BillIban is created when
        /// it is missing.
        /// </summary>
        private static DocumentField GetIbanWithAlternatives(DocumentContainer container, out List<DocumentField> ibanAlternatives)
        {
            DocumentField documentFieldIban = container.GetOrCreateDocumentField("BillIban");
            ibanAlternatives = new List<DocumentField>();
            // The range also covers BillIban2..BillIban5, which the extended IBAN boxes are bound
            // to.
            for (int i = 0; i < 15; i++)
            {
                var ibanKey = "BillIban" + i;
                DocumentField alternativeIban = container.FieldCollection.ContainsKey(ibanKey) ? container.FieldCollection[ibanKey] : null;

                if (alternativeIban != null && string.IsNullOrWhiteSpace(alternativeIban.Text) == false)
                {
                    ibanAlternatives.Add(alternativeIban);
                    if (documentFieldIban == null || string.IsNullOrWhiteSpace(documentFieldIban.Text))
                    {
                        documentFieldIban = alternativeIban;
                    }
                }
            }
            return documentFieldIban;
        }

        /// <summary>
        /// Mit dieser Methode können alle Felder Editierbar oder nicht Editierbar geschaltet werden.
        /// <remarks>
        /// Wenn ein Feld nicht editierbar ist, wird der Hintergrund grau.
        /// </remarks>
        /// </summary>
        /// <param name="canEdit">true = editierbar, false nicht editierbar</param>
        public void CanEdit(bool canEdit)
        {
            // The first row of boxes is always switched, including house number and the bank boxes
            // that the customer path leaves uninitialized.
            txtName.Enabled = canEdit;
            txtStreet.Enabled = canEdit;
            txtHouseNo.Enabled = canEdit;
            txtZip.Enabled = canEdit;
            txtCity.Enabled = canEdit;
            txtTaxNumber.Enabled = canEdit;
            txtVatId.Enabled = canEdit;
            txtPhone.Enabled = canEdit;
            txtFax.Enabled = canEdit;
            txtEmail.Enabled = canEdit;
            txtIban1.Enabled = canEdit;
            txtBankCode1.Enabled = canEdit;
            txtBankAccount.Enabled = canEdit;

            // The numbered bank boxes keep their designer state (disabled) unless the extended
            // bank data is on.
            if (_useExtendedSenderBankData)
            {
                this.txtIban2.Enabled = this.txtIban3.Enabled = this.txtIban4.Enabled = this.txtIban5.Enabled = canEdit;
                this.txtBankCode2.Enabled = this.txtBankCode3.Enabled = this.txtBankCode4.Enabled = this.txtBankCode5.Enabled = canEdit;
                this.txtBankAccount2.Enabled = this.txtBankAccount3.Enabled = this.txtBankAccount4.Enabled = this.txtBankAccount5.Enabled = canEdit;
            }
        }

        /// <summary>
        /// Maps an address type to a view mode: Customer shows only the address block, Sender shows
        /// all. Other types leave visibility unchanged.
        /// </summary>
        public void SetAddressViewMode(Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType)
        {
            switch (addressType)
            {
                case AddressType.Customer:
                    SetAddressViewMode(AddressViewMode.Address);
                    break;
                case AddressType.Sender:
                    SetAddressViewMode(AddressViewMode.All);
                    break;
            }
        }

        /// <summary>
        /// Reads the mode as bit flags; a group is visible only when all bits of its flag are set
        /// in mode.
        /// </summary>
        public void SetAddressViewMode(AddressViewMode mode)
        {
            // Zusammenstellung der anzuzeigenden Werte
            this.txtName.Visible = true;
            this.txtStreet.Visible = (mode & AddressViewMode.Address) == AddressViewMode.Address;
            this.lblStreet.Visible = (mode & AddressViewMode.Address) == AddressViewMode.Address;
            this.txtZip.Visible = (mode & AddressViewMode.Address) == AddressViewMode.Address;
            this.lblZip.Visible = (mode & AddressViewMode.Address) == AddressViewMode.Address;
            this.txtCity.Visible = (mode & AddressViewMode.Address) == AddressViewMode.Address;
            this.lblCity.Visible = (mode & AddressViewMode.Address) == AddressViewMode.Address;

            // Bank data counts as shown when the BankData flag is set, or in any case when the
            // extended bank block is on.
            var bankData = (mode & AddressViewMode.BankData) == AddressViewMode.BankData;
            // For customers, tax, phone, email and bank visibility are not changed here.
            if (_addressType != AddressType.Customer)
            {
                this.txtTaxNumber.Visible = (mode & AddressViewMode.TaxData) == AddressViewMode.TaxData;
                this.lblTaxNumber.Visible = (mode & AddressViewMode.TaxData) == AddressViewMode.TaxData;
                this.txtVatId.Visible = (mode & AddressViewMode.TaxData) == AddressViewMode.TaxData;
                this.lblVatId.Visible = (mode & AddressViewMode.TaxData) == AddressViewMode.TaxData;
                this.txtPhone.Visible = (mode & AddressViewMode.PhoneAndFax) == AddressViewMode.PhoneAndFax;
                this.lblPhone.Visible = (mode & AddressViewMode.PhoneAndFax) == AddressViewMode.PhoneAndFax;
                this.txtFax.Visible = (mode & AddressViewMode.PhoneAndFax) == AddressViewMode.PhoneAndFax;
                this.lblFax.Visible = (mode & AddressViewMode.PhoneAndFax) == AddressViewMode.PhoneAndFax;
                this.txtEmail.Visible = (mode & AddressViewMode.Web) == AddressViewMode.Web;
                this.lblEmail.Visible = (mode & AddressViewMode.Web) == AddressViewMode.Web;

                // ExternalClient gets the tax, phone and web settings above but keeps its bank
                // visibility unchanged.
                if (_addressType == AddressType.Sender || _addressType == AddressType.Undefined)
                {
                    this.lblIban1.Visible = this.txtIban1.Visible = (UseExtendedSenderBankData || bankData);
                    this.lblBankAccount1.Visible = this.txtBankAccount.Visible = (UseExtendedSenderBankData || bankData);
                    this.lblBankCode1.Visible = this.txtBankCode1.Visible = (UseExtendedSenderBankData || bankData);

                     // All IBAN, bank-code and account boxes 1 to 5 and their labels end up
                     // sharing one value. Example: BankData not set and extended off hides every
                     // one; extended on shows them whatever the mode.
                     this.lblIban1.Visible = this.txtIban1.Visible = this.lblIban2.Visible = this.txtIban2.Visible = this.lblIban3.Visible = this.txtIban3.Visible = this.lblIban4.Visible = this.txtIban4.Visible = this.lblIban5.Visible = this.txtIban5.Visible
                        = this.lblBankCode2.Visible = this.txtBankCode2.Visible = this.lblBankCode3.Visible = this.txtBankCode3.Visible = this.lblBankCode4.Visible = this.txtBankCode4.Visible = this.lblBankCode5.Visible = this.txtBankCode5.Visible
                        = this.lblBankAccount2.Visible = this.txtBankAccount2.Visible = this.lblBankAccount3.Visible = this.txtBankAccount3.Visible = this.lblBankAccount4.Visible = this.txtBankAccount4.Visible = this.lblBankAccount5.Visible = this.txtBankAccount5.Visible = (UseExtendedSenderBankData || bankData);
                }

            }
        }

        /// <summary>
        /// Erstellt anhand des Adressobjektes eine neue Addresseninstanz
        /// </summary>
        /// <param name="address">Die Addressinstanz die die Werte von den Kontrollen beinhaltet.</param>
        private void ControlsToModel(valreza.Learning.Domain.Entities.Addresses.Address address)
        {
            // Writes every box into the given address; the numbered bank fields are written only
            // in extended mode and otherwise keep what the address already held.
            if (address == null) throw new ArgumentNullException("address");

            address.City = City.Text;
            address.EMail = Email.Text;
            address.FaxNo = Fax.Text;
            address.HouseNo = HouseNo.Text;
            // When the IBAN is shown cut, the full OriginalText is stored and not the shortened
            // display text.
            address.Iban = Iban.CharsToCut != 0 ? Iban.OriginalText : Iban.Text;
            address.Name = ContactName.Text;
            address.PhoneNo = Phone.Text;
            address.Street = Street.Text;
            address.TaxNo = TaxNumber.Text;
            address.VatId = VatId.CharsToCut != 0 ? VatId.OriginalText : VatId.Text; // wenn die USt-ID gekürzt dargestellt wird, muss hier der OriginalText zurück gegeben werden
            address.Zip = Zip.Text;
            address.Accountno = this.txtBankAccount.Text;
            address.BankCode = this.txtBankCode1.Text;

            if (this._useExtendedSenderBankData)
            {
                // The numbered boxes store their display Text directly, with no cut-length
                // handling.
                address.Iban2 = this.txtIban2.Text;
                address.Iban3 = this.txtIban3.Text;
                address.Iban4 = this.txtIban4.Text;
                address.Iban5 = this.txtIban5.Text;

                address.Accountno2 = this.txtBankAccount2.Text;
                address.Accountno3 = this.txtBankAccount3.Text;
                address.Accountno4 = this.txtBankAccount4.Text;
                address.Accountno5 = this.txtBankAccount5.Text;

                address.BankCode2 = this.txtBankCode2.Text;
                address.BankCode3 = this.txtBankCode3.Text;
                address.BankCode4 = this.txtBankCode4.Text;
                address.BankCode5 = this.txtBankCode5.Text;
            }
        }

        /// <summary>
        /// Überträgt das Addressobjekt in die Kontrollen
        /// </summary>
        /// <param name="address">Addresseninstanz</param>
        private void ModelToControls(valreza.Learning.Domain.Entities.Addresses.Address address)
        {
            // Values go into TextFromDatabase, not into Text, so each box holds the stored value
            // apart from the recognised one.
            if (address == null) throw new ArgumentNullException("address");

            DebugCTTools.WriteLine4Debug(String.Format("AdressControl.ModelToControls: {0}", address), true);
            
            City.TextFromDatabase = address.City;
            Email.TextFromDatabase = address.EMail;
            Fax.TextFromDatabase = address.FaxNo;
            HouseNo.TextFromDatabase = address.HouseNo;
            Iban.TextFromDatabase = address.Iban;
            ContactName.TextFromDatabase = address.Name;
            Phone.TextFromDatabase = address.PhoneNo;
            Street.TextFromDatabase = address.Street;
            TaxNumber.TextFromDatabase = address.TaxNo;
            VatId.TextFromDatabase = address.VatId;
            Zip.TextFromDatabase = address.Zip;
            this.txtBankAccount.TextFromDatabase = address.Accountno;
            this.txtBankCode1.TextFromDatabase = address.BankCode;

            // Outside extended mode, the numbered boxes keep their old database texts.
            if (this._useExtendedSenderBankData)
            {
                this.txtIban2.TextFromDatabase = address.Iban2;
                this.txtIban3.TextFromDatabase = address.Iban3;
                this.txtIban4.TextFromDatabase = address.Iban4;
                this.txtIban5.TextFromDatabase = address.Iban5;

                this.txtBankAccount2.TextFromDatabase = address.Accountno2;
                this.txtBankAccount3.TextFromDatabase = address.Accountno3;
                this.txtBankAccount4.TextFromDatabase = address.Accountno4;
                this.txtBankAccount5.TextFromDatabase = address.Accountno5;

                this.txtBankCode2.TextFromDatabase = address.BankCode2;
                this.txtBankCode3.TextFromDatabase = address.BankCode3;
                this.txtBankCode4.TextFromDatabase = address.BankCode4;
                this.txtBankCode5.TextFromDatabase = address.BankCode5;
            }
        }

        /// <summary>
        /// Setzt das Control zurück
        /// </summary>
        public void Reset()
        {
            // Clears the number, the highlight source and the database texts. _address is kept, so
            // a later CreateOrUpdateAddressByControlValues still writes into the same object.
            DebugCTTools.WriteLine4Debug(String.Format("Reset AdressControl for: {0} and ContactNumber: {1}", this._addressType, this.ContactNumber), true);

            ContactNumber = "";
            _addressNumberResult = null;
            // A new Address gives its default property values as the database texts for every box.
            Learning.Domain.Entities.Addresses.Address address = new Learning.Domain.Entities.Addresses.Address();

            ModelToControls(address);
            // When the name box is editable and enabled, all boxes get the Deactivated completion
            // color; otherwise they get the system control color.
            if (this.ContactName.ReadOnly == false && this.ContactName.Enabled)
            {
                SetBGColor(ColorsForCompletion.Deactivated);
            }
            else
            {
                this.SetBGColor(SystemColors.Control);
            }
        }

        /// <summary>
        /// Shared Return-key handler for most boxes: it moves focus to the next tab stop inside
        /// this control without wrapping, and when there is none it asks the parent to move past
        /// this whole control.
        /// </summary>
        private void txtName_KeyDown(Object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Return)
            {
                if (!SelectNextControl(sender as Control, true, true, true, false))
                {
                    if (this.Parent != null)
                    {
                        this.Parent.SelectNextControl(this, true, true, true, false);
                    }
                }
            }
        }

        /// <summary>
        /// Rebinds the boxes to stored contact values instead of document fields. It reuses the
        /// configuration, viewer and error provider kept by the document-based Initialize, so that
        /// call should come first, or null is passed for them. No container is passed and there are
        /// no alternatives.
        /// </summary>
        public void Initialize(Learning.Domain.Entities.Addresses.ContactContainer contact)
        {
            if (contact == null) throw new ArgumentNullException("contact");

            txtName.Initialize(this._addressConnectionConfiguration, CreateFieldForDBValue(contact.Address.Name), _viewer, _errorprovider, null, null);
            txtStreet.Initialize(this._addressConnectionConfiguration, CreateFieldForDBValue(contact.Address.Street), _viewer, _errorprovider, null, null);
            txtCity.Initialize(this._addressConnectionConfiguration, CreateFieldForDBValue(contact.Address.City), _viewer, _errorprovider, null, null);
            txtHouseNo.Initialize(this._addressConnectionConfiguration, CreateFieldForDBValue(contact.Address.HouseNo), _viewer, _errorprovider, null, null);
            txtZip.Initialize(this._addressConnectionConfiguration, CreateFieldForDBValue(contact.Address.Zip), _viewer, _errorprovider, null, null);
            txtVatId.Initialize(this._addressConnectionConfiguration, CreateFieldForDBValue(contact.Address.VatId), _viewer, _errorprovider, null, null);
            txtTaxNumber.Initialize(this._addressConnectionConfiguration, CreateFieldForDBValue(contact.Address.TaxNo), _viewer, _errorprovider, null, null);
            txtPhone.Initialize(this._addressConnectionConfiguration, CreateFieldForDBValue(contact.Address.PhoneNo), _viewer, _errorprovider, null, null);
            txtFax.Initialize(this._addressConnectionConfiguration, CreateFieldForDBValue(contact.Address.FaxNo), _viewer, _errorprovider, null, null);
            txtEmail.Initialize(this._addressConnectionConfiguration, CreateFieldForDBValue(contact.Address.EMail), _viewer, _errorprovider, null, null);

            // Unlike the document path, the profile's IBAN cut length is always applied here.
            this.txtIban1.CharsToCut = this._ibanCharsToCut;
            txtIban1.Initialize(this._addressConnectionConfiguration, CreateFieldForDBValue(contact.Address.Iban), _viewer, _errorprovider, null, null);

            txtBankAccount.Initialize(this._addressConnectionConfiguration, CreateFieldForDBValue(contact.Address.Accountno), _viewer, _errorprovider, null, null);
            txtBankCode1.Initialize(this._addressConnectionConfiguration, CreateFieldForDBValue(contact.Address.BankCode), _viewer, _errorprovider, null, null);

            if (this._useExtendedSenderBankData)
            {
                txtIban2.Initialize(this._addressConnectionConfiguration, CreateFieldForDBValue(contact.Address.Iban2), _viewer, _errorprovider, null, null);
                txtIban3.Initialize(this._addressConnectionConfiguration, CreateFieldForDBValue(contact.Address.Iban3), _viewer, _errorprovider, null, null);
                txtIban4.Initialize(this._addressConnectionConfiguration, CreateFieldForDBValue(contact.Address.Iban4), _viewer, _errorprovider, null, null);
                txtIban5.Initialize(this._addressConnectionConfiguration, CreateFieldForDBValue(contact.Address.Iban5), _viewer, _errorprovider, null, null);

                txtBankAccount2.Initialize(this._addressConnectionConfiguration, CreateFieldForDBValue(contact.Address.Accountno2), _viewer, _errorprovider, null, null);
                txtBankAccount3.Initialize(this._addressConnectionConfiguration, CreateFieldForDBValue(contact.Address.Accountno3), _viewer, _errorprovider, null, null);
                txtBankAccount4.Initialize(this._addressConnectionConfiguration, CreateFieldForDBValue(contact.Address.Accountno4), _viewer, _errorprovider, null, null);
                txtBankAccount5.Initialize(this._addressConnectionConfiguration, CreateFieldForDBValue(contact.Address.Accountno5), _viewer, _errorprovider, null, null);

                txtBankCode2.Initialize(this._addressConnectionConfiguration, CreateFieldForDBValue(contact.Address.BankCode2), _viewer, _errorprovider, null, null);
                txtBankCode3.Initialize(this._addressConnectionConfiguration, CreateFieldForDBValue(contact.Address.BankCode3), _viewer, _errorprovider, null, null);
                txtBankCode4.Initialize(this._addressConnectionConfiguration, CreateFieldForDBValue(contact.Address.BankCode4), _viewer, _errorprovider, null, null);
                txtBankCode5.Initialize(this._addressConnectionConfiguration, CreateFieldForDBValue(contact.Address.BankCode5), _viewer, _errorprovider, null, null);
            }

            // The contact's external number becomes ContactNumber only after all boxes are bound.
            ContactNumber = contact.ExternalNumber;
        }

        /// <summary>
        /// Wraps a stored value as a document field marked as coming from the address database.
        /// Page -1 and an empty region mean AddHighlightRegion skips such fields.
        /// </summary>
        private DocumentField CreateFieldForDBValue(string text)
        {
            DocumentField field = new DocumentField
            {
                Text = text,
                InternalValue = text,
                RecognitionSource = RecognitionSource.AddressDbService,
                Page = -1,
                Region = Rectangle.Empty
            };
            return field;
        }

        /// <summary>
        /// Diese Methode werden alle Textboxen der Kontrolle die einen Kontakt darstellen eingefärbt
        /// </summary>
        /// <param name="color">Die Farbe</param>
        public void SetBGColor(Color color)
        {
            // Colors every ContactDataTextBox that ControlTools.GetListOfControls returns for this
            // control.
            var textBoxes = AF.Presentation.ControlTools.GetListOfControls<ContactDataTextBox>(this);
            foreach (ContactDataTextBox textBox in textBoxes)
            {
                textBox.BackColor = color;
            }
        }

        /// <summary>
        /// The address number field's region goes first, then each box adds its own regions in the
        /// order the control list returns them.
        /// </summary>
        internal ICollection<HighlightRegion> GetRegionsForHighlighting()
        {
            List<HighlightRegion> regionsForHighlighting = new List<HighlightRegion>();
            AddHighlightRegion(_addressNumberResult, regionsForHighlighting);

            var controls = AF.Presentation.ControlTools.GetListOfControls<ContactDataTextBox>(this);
            foreach (ContactDataTextBox control in controls)
            {
                ICollection<HighlightRegion> highlightRegions = control.GetRegionsForHighlighting();
                regionsForHighlighting.AddRange(highlightRegions);
            }

            return regionsForHighlighting;
        }


        private static void AddHighlightRegion(DocumentField documentField, List<HighlightRegion> regionsForHighlighting)
        {
            // Fields without a region or with a page of 0 or less are not highlighted, including
            // the database fields built by CreateFieldForDBValue.
            if (documentField == null) return;
            if (documentField.Region.IsEmpty) return;
            if (documentField.Page <= 0) return;

            HighlightRegion highlightRegion = new HighlightRegion(documentField.Region, documentField.Page);

            // The factory's DisableColors setting picks the plain viewer highlight color instead
            // of the free-form result color.
            if (IoC_Kernel.Kernel.Instance.Get<ILayoutForValidityStateFactory>().DisableColors)
            {
                highlightRegion.RegionColor = ColorsForCompletion.Highlight4Viewer;
            }
            else
            {
                highlightRegion.RegionColor = ColorsForCompletion.FreeFormResult;
            }

            regionsForHighlighting.Add(highlightRegion);
        }

        #endregion

        /// <summary>
        /// The unmasked text is normalised by removing spaces and dots before it is checked, and this
        /// changes what the user sees. Validation runs only when OriginalText is not blank, and the
        /// check itself is made against OriginalText. The error is set on errorProvider1 and never
        /// cleared here, and e.Cancel is not set, so focus can still leave the box.
        /// </summary>
        private void txtIban_Validating(object sender, CancelEventArgs e)
        {
            // Handles Validating for IBAN boxes 1 to 5. A sender that is not a ContactDataTextBox
            // is reported, and the null check below then skips validation.
            var dbtxt = sender as ContactDataTextBox;

            if (dbtxt == null)
                HandleException(new ArgumentNullException("sender as ContactDataTextBox"), false);

            try
            {
                string errMsg = string.Empty;
                if (dbtxt != null && !string.IsNullOrWhiteSpace(dbtxt.OriginalText))
                {
                    // für die Validierung die Rohdaten ohne Leerzeichen prüfen
                    dbtxt.SetText(dbtxt.OriginalText.Replace(" ", "").Replace(".", ""));

                    var ibanValidator = new IbanValidator();
                    // The message is the translated "not validated" pattern with the translated
                    // IBAN name filled in as its first placeholder.
                    if (ibanValidator.IsMatch(dbtxt.OriginalText) == false)
                    {
                        ITranslationService translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
                        string msg = translationService.Translate(TranslationKeys.p0_nicht_validiert);
                        string tr = translationService.Translate(TranslationKeys.Iban);
                        string field = string.Format(msg, tr);
                        errMsg = field;
                        errorProvider1.SetError(dbtxt, errMsg);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception during normalisation, validation or translation is passed to
                // HandleException with false, and validation ends without an error mark.
                HandleException(ex, false);
            }
        }

        private void txtIban_Leave(object sender, EventArgs e)
        {

        }

        private void btnShowFullBankData_Click(object sender, EventArgs e)
        {
        }
    }
}
