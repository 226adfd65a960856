/*
 * Links an address configuration, by AddressConfigId, to a client, a profile and an address type.
 * It adds nothing to EntityBase beyond these four values.
 */
using System;

namespace valreza.Learning.Domain.Entities.Addresses.AddressConnections
{
    [Serializable]
    public class AddressConfigMapping : EntityBase
    {
        #region Constructors

        public AddressConfigMapping()
        {
        }

        #endregion

        #region Getter and Setters

        public int AddressConfigId { get; set; }

        public int ClientId { get; set; }

        public int ProfileId { get; set; }

        public AddressType AddressType { get; set; }

        #endregion

        /// <summary>
        /// Puts the entity Id and all four mapping values on one line. An unset AddressType shows
        /// as its enum name, or as its number when no member matches.
        /// </summary>
        public override string ToString()
        {
            return
                string.Format(
                    "Id: {0}, ClientId: {1}, ProfileId: {2}, AddressType: {3}, AddressConfigId: {4}", Id, ClientId, ProfileId, AddressType,
                    AddressConfigId);
        }
    }
}
