using valreza.Learning.Domain.Entities.Addresses.AddressConnections;

namespace valreza.Learning.Core.IServices.Programmability
{
    /// <summary>
    /// This interface defines the methods of the DeleteAdditionalAddressInformationProgrammability.
    /// This is used to delete some additional information that is related to the address.
    /// </summary>
    public interface IDeleteAdditionalAddressInformation
    {
        /// <summary>
        /// This method is called when an address should be deleted.
        /// </summary>
        /// <param name="addressId">Id of the address.</param>
        /// <param name="customerSupplierNumber">Number of the customer or supplier that was assigned to the address.</param>
        /// <param name="addressType">Type of the address.</param>
        void Delete(int addressId, string customerSupplierNumber, AddressType addressType, int clientId);
    }
}
