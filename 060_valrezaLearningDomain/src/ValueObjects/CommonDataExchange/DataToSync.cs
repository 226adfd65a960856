/*
 * Flags enum naming the kinds of data a sync can cover, so several kinds combine into one value
 * with bitwise OR.
 */
using System;

namespace valreza.Learning.Domain.ValueObjects.CommonDataExchange
{
    [Flags]
    public enum DataToSync
    {
        Unknown = 0,
        None = Unknown,
        /// <summary>
        /// Bits start at 1 &lt;&lt; 1, so no member uses the value 1.
        /// </summary>
        Clients = 1 << 1,
        Supplier = 1 << 2,
        Debitor = 1 << 3,
        CostCentre = 1 << 4,
        Sachkonten = 1 << 5,
        TaxKeys = 1 << 6,
        PaymentCondition = 1 << 7,
        CostObject = 1 << 8,
        Matchcode = 1 << 9,
        Project = 1 << 10,
        User = 1 << 11,
        Departments = 1 << 12,
        Orders = 1 << 13,
        DeliveryNotes = 1 << 14,
        AccountingProposal = 1 << 15,
        Quanetro = 1 << 16,
        JobNumber = 1 << 17,
        Sendergroup = 1 << 18,
        All = ~(0)
    }
}
