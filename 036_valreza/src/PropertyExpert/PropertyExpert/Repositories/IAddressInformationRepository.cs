/*
 * Data access contract for AddressInformation records: reads by address id, writes through insert,
 * update and delete, and queries the list of Gewerk entries.
 */
using valreza.AF.Data.Repositories;
using valreza.PropertyExpert.PropertyExpert.Domain;
using System.Collections.Generic;

namespace valreza.PropertyExpert.PropertyExpert.Repositories
{
    public interface IAddressInformationRepository: IRepository
    {
        AddressInformation GetAddressInformation(int addressId);
        void Insert(AddressInformation addressInformation);
        void Update(AddressInformation addressInformation);
        void Delete(AddressInformation addressInformation);
        List<Gewerk> GetGewerke();
    }
}
