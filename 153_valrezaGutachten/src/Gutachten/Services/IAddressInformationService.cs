/*
 * Mirrors the repository's four AddressInformation operations at the service level: lookup by
 * address id, insert, update and delete.
 */
namespace valreza.Gutachten.Gutachten.Services
{
    using valreza.AF.Core.Services;
    using valreza.Gutachten.Gutachten.Domain;

    public interface IAddressInformationService : IService
    {
        AddressInformation GetAddressInformation(int addressId);

        void Insert(AddressInformation addressInformation);
        void Update(AddressInformation addressInformation);
        void Delete(AddressInformation addressInformation);
    }
}
