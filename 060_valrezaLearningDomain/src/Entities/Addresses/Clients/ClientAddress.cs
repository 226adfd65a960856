/*
 * Links one client to one address by their ids, beside EntityBase's members.
 */
using System;

namespace valreza.Learning.Domain.Entities.Addresses.Clients
{
    [Serializable]
    public class ClientAddress : EntityBase
    {
        #region Constructors

        public int ClientId { get; set; }

        public int AddressId { get; set; }

        #endregion
    }
}
