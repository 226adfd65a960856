/*
 * Service contract that matches IAddressInformationRepository one to one: AddressInformation read
 * by address id, insert, update, delete, and the Gewerk list.
 */
using valreza.AF.Core.Services;
using valreza.PropertyExpert.PropertyExpert.Domain;
using System.Collections.Generic;

namespace valreza.PropertyExpert.PropertyExpert.Services
{
    public interface IAddressInformationService: IService
    {
        AddressInformation GetAddressInformation(int addressId);
        void Insert(AddressInformation addressInformation);
        void Update(AddressInformation addressInformation);
        void Delete(AddressInformation addressInformation);
        List<Gewerk> GetGewerke();
    }
}
