/*
 * Event data for a training run: the archive ids, a supplier, a client id, an address type and a
 * queue id, each set by the constructor, where queueId defaults to 0.
 */
using System;
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Suppliers;

namespace valreza.Learning.Core.IServices.Events
{
    public class TrainingEventArgs : EventArgs
    {


        public List<string> ArchiveIds { get; set; }
        public Supplier Supplier { get; set; }

        public TrainingEventArgs(List<string> archiveIds, Supplier supplier, int clientId, AddressType addressType, int queueId = 0)
        {
            ArchiveIds = archiveIds;
            Supplier = supplier;
            ClientId = clientId;
            AddressType = addressType;
            QueueId = queueId;
        }
        public AddressType AddressType { get; set; }
        public int ClientId { get; set; }
        public int QueueId { get; set; }

        public override string ToString()
        {
            // Prints only the count of archive ids, so ArchiveIds must be non-null when this runs;
            // the supplier is shown through its own ToString.
            return $"QueueId: {QueueId}, ClientId: {ClientId}, AddressType: {AddressType}, Supplier: {Supplier}, ArchiveIds: {ArchiveIds.Count}";
        }
    }
}
