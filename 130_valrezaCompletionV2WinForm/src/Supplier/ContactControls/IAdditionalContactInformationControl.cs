using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;

namespace valreza.CompletionV2.WinForm.Supplier.ContactControls;
/// <summary>
/// Addition usercontrol for additional information of contact completion control.
/// </summary>
public interface IAdditionalContactInformationControl
{
    /// <summary>
    /// Initializes the completion control with the existing contact.
    /// </summary>
    /// <param name="contact">The contact.</param>
    /// <param name="addressType">Type of the address.</param>
    /// <param name="clientId">The client id.</param>
    void Initialize(ContactContainer contact, AddressType addressType, int clientId);

    /// <summary>
    /// Is called after saving existing contact in database or creating new contact.
    /// </summary>
    /// <param name="contact">The contact.</param>
    /// <param name="addressType">Type of the address.</param>
    /// <param name="clientId">The client id.</param>
    void OnContactSaved(ContactContainer contact, AddressType addressType, int clientId);
}
