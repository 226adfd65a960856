/*
 * Shows one document contact (sender, receiver or client) as its number plus the address the
 * contact service holds for that number. LoadData must run first. It stores the client, profile,
 * address type and address connection configuration that every later lookup uses, reads the number
 * from the document field and sets the validity. After that the user changes the contact by typing
 * a number and leaving the box, or by choosing one in the search form. Both paths look the contact
 * up, mark the validity and raise FieldValueChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Recognition;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm.Base;
using valreza.CompletionV2.WinForm.Programmability;
using valreza.CompletionV2.WinForm.Supplier.Address;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Workflow.Core;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.CaptureThis.Common.Addresses;

namespace valreza.CompletionV2.WinForm.Supplier
{
    /// <summary>
    /// A contact of the document (sender, receiver or client) on the completion screen: its
    /// number, read from the document's field of that contact, and the address that the contact
    /// service holds for the number. The search button lets the user choose another contact.
    /// </summary>
    public class ContactControl : CompletionControlBase, IContactControl
    {
        private readonly Label lblHeadline = new Label { Dock = DockStyle.Top, Height = 20 };
        private readonly Panel numberPanel = new Panel { Dock = DockStyle.Top, Height = 26 };
        private readonly TextBox txtNumber = new TextBox { Width = 200, Left = 3, Top = 2 };
        private readonly Button btnSearch = new Button { Text = "...", Width = 30, Left = 206, Top = 1 };
        private readonly AddressControl addressControl = new AddressControl { Dock = DockStyle.Fill };
        private AddressType _addressType = AddressType.Sender;
        private ContactContainer _contact;
        /// <summary>
        /// Client and profile stay -1, and the configuration stays null, until LoadData runs.
        /// </summary>
        private int _clientId = -1;
        private int _profileId = -1;
        private IAddressConnectionConfiguration _configuration;

        public ContactControl()
        {
            // Controls added last are docked first: the headline takes the top edge, the number
            // panel sits below it and the address fills the rest.
            numberPanel.Controls.Add(txtNumber);
            numberPanel.Controls.Add(btnSearch);
            Controls.Add(addressControl);
            Controls.Add(numberPanel);
            Controls.Add(lblHeadline);
            btnSearch.Click += btnSearch_Click;
            txtNumber.Leave += txtNumber_Leave;
        }

        public event ChooseContactEventHandler ChooseContact;
        public event FieldValueChangedEventHandler FieldValueChanged;

        public string Headline { get => lblHeadline.Text; set => lblHeadline.Text = value; }
        public bool Initialized { get; set; }
        public bool ProcessIfNotFoused { get; set; }
        public bool DocumentLoaded { get; set; }
        public Field LinkedField { get; set; }
        public List<ICompletionEvents> CompletionEvents { get; } = new List<ICompletionEvents>();
        /// <summary>
        /// Mandatory follows the base class's MustBeSafe flag.
        /// </summary>
        public bool IsMandatory => MustBeSafe;
        public bool ContactNumberIsEmpty => string.IsNullOrWhiteSpace(ContactNumber);
        /// <summary>
        /// The found contact, or null when the number matched none.
        /// </summary>
        public object CompletionInternalValue => _contact;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ContactNumber { get => txtNumber.Text; set => txtNumber.Text = value; }

        public AddressType AddressType
        {
            get => _addressType;
            set => _addressType = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Learning.Domain.Entities.Addresses.Address Address
        {
            get => addressControl.Address;
            set => addressControl.Address = value;
        }

        /// <summary>
        /// The document field that holds the contact's number: the linked field, or else the
        /// standard field of the address type.
        /// </summary>
        public string FieldName => LinkedField?.Name ?? (_addressType == AddressType.Receiver ? "DebitorNumber" : _addressType == AddressType.Client ? "MandantNo" : "SupplierRefId");

        /// <summary>
        /// Shows the contact whose number the document holds, with the address the contact
        /// service finds for it in the client's address connection.
        /// </summary>
        public void LoadData(DocumentContainer documentContainer, int clientId, AddressType addressType, int profileId)
        {
            _clientId = clientId;
            _profileId = profileId;
            _addressType = addressType;
            // The configuration is fetched before the address control and the lookup below,
            // because both of them use it.
            _configuration = Kernel.Instance.Get<IAddressService>().GetAddressConnectionConfiguration(clientId, profileId, addressType);

            addressControl.Initialize(_configuration, documentContainer, null, CompletionSession.Instance.Viewer, addressType);
            // A document without this field yields an empty number, which finds no contact.
            var field = documentContainer.FieldCollection.ContainsKey(FieldName) ? documentContainer.FieldCollection[FieldName] : null;
            ContactNumber = field?.Text ?? string.Empty;
            // When no contact is found, _contact becomes null and the address control keeps
            // whatever it showed before.
            ShowContact(FindContact(ContactNumber));
            // A found contact keeps the field's own validity, or SafeByUser when the document has
            // no such field; an empty or unknown number gives WrongByCompletion.
            Validity = _contact != null ? (field?.Validity ?? ValidityContainer.SafeByUser) : ValidityContainer.WrongByCompletion;
            DocumentLoaded = true;
            Initialized = true;
        }

        public bool ContactExists()
        {
            // An empty number returns false without asking the service.
            return !ContactNumberIsEmpty && Kernel.Instance.Get<IContactService>().ContactExists(_clientId, _addressType, _profileId, _configuration, ContactNumber);
        }

        public ContactContainer GetContactData()
        {
            return _contact;
        }

        public void SetText(string text)
        {
            ContactNumber = text;
            // Unlike the Leave and search paths, this leaves the validity unchanged and raises no
            // FieldValueChanged.
            ShowContact(FindContact(text));
        }

        public override void Reset()
        {
            ContactNumber = string.Empty;
            _contact = null;
            addressControl.Reset();
            DocumentLoaded = false;
            // The base reset runs last, after this control's own state is cleared.
            base.Reset();
        }

        private ContactContainer FindContact(string number)
        {
            // Returns null for a blank number, and before LoadData, because the configuration is
            // still null then.
            if (string.IsNullOrWhiteSpace(number) || _configuration == null) return null;
            return Kernel.Instance.Get<IContactService>().GetContact(_clientId, _addressType, _profileId, _configuration, number);
        }

        private void ShowContact(ContactContainer contact)
        {
            _contact = contact;
            if (contact != null) addressControl.Initialize(contact);
        }

        private void txtNumber_Leave(object sender, EventArgs e)
        {
            // Leaving the box without changing the shown contact's number does nothing. With no
            // contact shown, _contact?.ExternalNumber is null, so even an empty box goes on: the
            // lookup finds nothing, the validity becomes WrongByCompletion and the event is
            // raised.
            if (_contact?.ExternalNumber == ContactNumber) return;
            ShowContact(FindContact(ContactNumber));
            Validity = _contact != null ? ValidityContainer.SafeByUser : ValidityContainer.WrongByCompletion;
            FieldValueChanged?.Invoke(this, new FieldValueChangedEventArgs(LinkedField, -1, ContactNumber, _contact, true));
        }

        /// <summary>
        /// The contact chosen in the search form becomes the document's contact.
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            // The using block disposes the form once ShowDialog returns, whether the handler below
            // closed it or the user did.
            using (var searchForm = new ContactSearchForm(false, _configuration, _clientId, _addressType, _profileId))
            {
                // Runs while the dialog is still open. Number, contact and validity are set before
                // ChooseContact and FieldValueChanged fire, so listeners read the new state, and
                // Close then ends ShowDialog.
                searchForm.ChooseSupplier += (s, args) =>
                {
                    ContactNumber = args.ContactContainer.ExternalNumber;
                    ShowContact(args.ContactContainer);
                    Validity = ValidityContainer.SafeByUser;
                    ChooseContact?.Invoke(this, args);
                    FieldValueChanged?.Invoke(this, new FieldValueChangedEventArgs(LinkedField, -1, ContactNumber, _contact, true));
                    searchForm.Close();
                };
                // The search starts from the number currently in the box.
                searchForm.InitialiseSearch(ContactNumber);
                searchForm.ShowDialog(this);
            }
        }
    }
}
