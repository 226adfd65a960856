using System;
using valreza.Learning.Domain.ValueObjects.Addresses;

namespace valreza.Learning.Core.IServices
{
    /// <summary>
    /// Events of the contact service: duplicates found before an address is saved, and an address
    /// inserted or updated.
    /// </summary>
    public delegate void DuplicateAddressesFoundEventHandler(object sender, DuplicateAddressesFoundEventArgs e);

    public delegate void AddressInsertedOrUpdatedEventHandler(object sender, EventArgs e);

    /// <summary>
    /// A handler sets Action, and the number to update if it chose one by hand.
    /// </summary>
    public class DuplicateAddressesFoundEventArgs : EventArgs
    {
        public DuplicateAddressesFoundEventArgs(DuplicateAddressResult duplicates, AddressConflictAction action)
        {
            Duplicates = duplicates;
            Action = action;
        }

        public DuplicateAddressResult Duplicates { get; }
        public AddressConflictAction Action { get; set; }
        public string ManualChosenNumber { get; set; }
    }

    public enum AddressConflictAction
    {
        NOT_DEFINED,
        AskUser,
        UPDATE_EXISTING,
        CANCEL,
        ReturnConflict
    }
}
