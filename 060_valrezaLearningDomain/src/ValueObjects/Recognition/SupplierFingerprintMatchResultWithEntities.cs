/*
 * Extends a supplier fingerprint match with the Client and Supplier entities it refers to, plus a
 * list of client ids. The entity fields are marked NonSerialized, so serializers that honour that
 * attribute write only the base ids and the other state.
 */
using System;
using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Suppliers;

namespace valreza.Learning.Domain.ValueObjects.Recognition
{
    /// <summary>
    /// This class contains a SupplierFingerprintMatchResult and also 2 members of Client and Supplier matching this result
    /// the members are ignored on serialization 
    /// </summary>
    public class SupplierFingerprintMatchResultWithEntities : SupplierFingerprintMatchResult
    {
        /// <summary>
        /// Copies only ClientId, SupplierId and FingerprintId from the given result; Client and
        /// Supplier start out null and must be assigned afterwards.
        /// </summary>
        public SupplierFingerprintMatchResultWithEntities(SupplierFingerprintMatchResult supplierFingerprintMatchResult)
            : base(supplierFingerprintMatchResult.ClientId, supplierFingerprintMatchResult.SupplierId, supplierFingerprintMatchResult.FingerprintId)
        {

        }
        public SupplierFingerprintMatchResultWithEntities(int clientId, int supplierId, int fingerprintId)
            : base(clientId, supplierId, fingerprintId)
        {

        }
        [NonSerialized]
        private Client _client;
        public Client Client
        {
            get => this._client;
            set => this._client = value;
        }

        [NonSerialized]
        private Supplier _supplier;

        public Supplier Supplier
        {
            get => this._supplier;
            set => this._supplier = value;
        }

        /// <summary>
        /// Uses the loaded Supplier when there is one, otherwise falls back to the base SupplierId.
        /// With ParentSendergroupId 12 and Id 40 it returns 12; with ParentSendergroupId 0 it
        /// returns 40.
        /// </summary>
        public int SupplierIdOrParentIfGroup
        {
            get
            {
                if(Supplier != null)
                {
                    if (this.Supplier.ParentSendergroupId > 0)
                    {
                        return this.Supplier.ParentSendergroupId;
                    }
                    else
                    {
                        return this.Supplier.Id;

                    }
                }

                else
                {
                    return this.SupplierId;
                }

            }
        }

        private List<int> _clientIdsForGroup;

        public List<int> ClientIdsForGroup
        {
            // The list is created lazily, so the getter never returns null; after the setter
            // assigns null, the next get creates a new empty list.
            get
            {
                if (this._clientIdsForGroup == null)
                    this._clientIdsForGroup = new List<int>();

                return this._clientIdsForGroup;
            }
            set
            {
                this._clientIdsForGroup = value;
            }
        }
    }
}
