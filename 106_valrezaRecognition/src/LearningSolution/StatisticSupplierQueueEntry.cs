/*
 * Holds one queue entry's ids, address type and supplier as settable properties. The parameterized
 * constructor fills everything except ArchiveIds, and ToString formats those four values.
 */
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Suppliers;

namespace valreza.Recognition.LearningSolution
{
    internal class StatisticSupplierQueueEntry
    {
        public StatisticSupplierQueueEntry()
        {
        }

        public StatisticSupplierQueueEntry(int queueId, int clientId, AddressType addressType, Supplier supplier)
        {
            QueueId = queueId;
            ClientId = clientId;
            AddressType = addressType;
            Supplier = supplier;
        }

        public int QueueId { get; set; }

        public int ClientId { get; set; }

        public AddressType AddressType { get; set; }

        public Supplier Supplier { get; set; }

        /// <summary>
        /// Neither constructor sets this list, so it stays null until a caller assigns it; ToString
        /// leaves it out.
        /// </summary>
        public List<string> ArchiveIds { get; set; }

        public override string ToString()
        {
            return string.Format("QueueId: {0}, ClientId: {1}, AddressType: {2}, Supplier: {3}", QueueId, ClientId, AddressType, Supplier);
        }
    }
}
