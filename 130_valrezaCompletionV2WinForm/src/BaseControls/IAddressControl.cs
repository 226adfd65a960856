/*
 * Describes an address-bound control with a read-only address type and field name, a settable
 * address and contact number, and a text setter.
 */
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;

namespace valreza.CompletionV2.WinForm.BaseControls;

public interface IAddressControl
{
    AddressType AddressType { get; }

    Address Address { get; set; }

    string FieldName { get; }

    string ContactNumber { get; set; }
    void SetText(string text);
}
