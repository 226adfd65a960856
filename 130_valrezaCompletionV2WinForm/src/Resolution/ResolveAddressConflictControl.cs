/*
 * Shows the existing contacts behind a list of duplicate numbers and turns the user's actions into
 * events. Initialize fetches each contact through the contact service and stores it in its row's
 * Tag, which SelectedContact and DeleteSelectedEntry read back. Every selection change and every
 * deletion raises ChosenContact with the contact that is now selected, and a deletion raises
 * ListEntryDeleted first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.CompletionV2.WinForm.Events;
using valreza.CompletionV2.WinForm.Supplier;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;

namespace valreza.CompletionV2.WinForm.Resolution
{
    /// <summary>
    /// Lists the existing contacts that a new or changed contact duplicates, so the user chooses
    /// one of them (<see cref="ChosenContact"/>) or deletes one (<see cref="DeleteSelectedEntry"/>).
    /// </summary>
    public class ResolveAddressConflictControl : UserControl
    {
        private readonly Label _messageLabel = new Label();
        private readonly ListView _duplicatesListView = new ListView();

        public ResolveAddressConflictControl()
        {
            _messageLabel.Dock = DockStyle.Top;
            _messageLabel.AutoSize = true;
            _duplicatesListView.Dock = DockStyle.Fill;
            _duplicatesListView.View = View.Details;
            _duplicatesListView.FullRowSelect = true;
            _duplicatesListView.MultiSelect = false;
            _duplicatesListView.HideSelection = false;
            // Column order matches the subitem order built in Initialize: number, name, street,
            // zip, city.
            foreach (var column in new[] { "Nummer", "Name", "Straße", "PLZ", "Ort" })
                _duplicatesListView.Columns.Add(column, 120);
            // ListView raises this on deselection as well, so ChosenContact can carry null, for
            // example while the selection moves from one row to another.
            _duplicatesListView.SelectedIndexChanged += (s, e) => OnChosenContact(SelectedContact);
            // The Fill list is added before the Top label, so the label claims the top edge first
            // and the list takes only the rest.
            Controls.Add(_duplicatesListView);
            Controls.Add(_messageLabel);
        }

        public event ChooseContactEventHandler ChosenContact;

        public event ListEntryDeletedEventHandler ListEntryDeleted;

        /// <summary>
        /// What the contact service does with the conflict.
        /// </summary>
        public AddressConflictAction Action { get; set; }

        public string Message
        {
            get { return _messageLabel.Text; }
            set { _messageLabel.Text = value; }
        }

        public ContactContainer SelectedContact
        {
            // Null when nothing is selected or the row's Tag is not a contact; MultiSelect is off,
            // so at most one row counts.
            get { return _duplicatesListView.SelectedItems.Cast<ListViewItem>().Select(i => i.Tag as ContactContainer).FirstOrDefault(); }
        }

        /// <summary>
        /// Loads the contacts with the given numbers from the address configuration.
        /// </summary>
        public void Initialize(int clientId, AddressType addressType, int addressConfigId, int profileId, List<string> duplicateNumbers)
        {
            var addressConfig = Kernel.Instance.Get<IAddressService>().GetAddressConfig(addressConfigId);
            var contactService = Kernel.Instance.Get<IContactService>();

            _duplicatesListView.Items.Clear();
            // A null list is read as empty, which leaves the control with no rows.
            foreach (var number in duplicateNumbers ?? new List<string>())
            {
                var contact = contactService.GetContact(clientId, addressType, profileId, addressConfig.Data, number);
                // Numbers the service finds no contact for are skipped, so the list can have fewer
                // rows than there are numbers.
                if (contact == null)
                    continue;
                var address = contact.Address;
                var item = new ListViewItem(new[] { contact.ExternalNumber, address?.Name, address?.Street, address?.Zip, address?.City });
                // The Tag is the only link from a row back to its contact.
                item.Tag = contact;
                _duplicatesListView.Items.Add(item);
            }
        }

        /// <summary>
        /// Deletes the selected contact's address (soft delete) and removes it from the list.
        /// </summary>
        public void DeleteSelectedEntry()
        {
            var item = _duplicatesListView.SelectedItems.Cast<ListViewItem>().FirstOrDefault();
            var contact = item?.Tag as ContactContainer;
            if (contact == null)
                return;
            // A contact without an address has nothing to delete in the service, but its row still
            // leaves the list.
            if (contact.Address != null)
                Kernel.Instance.Get<IAddressService>().Delete(contact.Address);
            _duplicatesListView.Items.Remove(item);
            ListEntryDeleted?.Invoke(this, new ListEntryDeletedEventArgs(contact));
            // The removed row was the only selected one, so this normally reports null to
            // ChosenContact listeners.
            OnChosenContact(SelectedContact);
        }

        private void OnChosenContact(ContactContainer contact)
        {
            ChosenContact?.Invoke(this, new ContactChoosenEventArgs(contact, false));
        }
    }
}
