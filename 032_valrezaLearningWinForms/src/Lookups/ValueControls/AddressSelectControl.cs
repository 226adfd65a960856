using System.Collections.Generic;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.ValueObjects.Addresses;

namespace valreza.Learning.WinForms.Lookups.ValueControls
{
    /// <summary>
    /// The number of an address of one address type of the profile, typed or picked from the
    /// addresses.
    /// </summary>
    public class AddressSelectControl : SearchValueControlBase
    {
        public AddressType AddressType { get; private set; }

        public void Initialize(int profileId, int clientId, AddressType addressType)
        {
            Initialize(profileId, clientId);
            AddressType = addressType;
        }

        protected override IDatabaseSearchCacheList GetSearchCache(ref List<int> clientIds)
        {
            return new DatabaseSearchCacheHelper().GetDatabaseSearchCache(ProfileId, AddressType, ref clientIds);
        }
    }
}
