/*
 * Declares data access for AddressInformation records: loading one by its address id, and
 * inserting, updating or deleting a given record.
 */
namespace valreza.Gutachten.Gutachten.Repositories
{
    using valreza.AF.Data.Repositories;
    using valreza.Gutachten.Gutachten.Domain;

    public interface IAddressInformationRepository : IRepository
    {
        AddressInformation GetAddressInformation(int addressId);

        void Insert(AddressInformation addressInformation);
        void Update(AddressInformation addressInformation);
        void Delete(AddressInformation addressInformation);
    }
}
