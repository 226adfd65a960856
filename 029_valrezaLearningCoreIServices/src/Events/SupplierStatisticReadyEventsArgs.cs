/*
 * Event data carrying a supplier together with its external number as a string, both set by the
 * constructor and writable afterwards.
 */
using System;
using valreza.Learning.Domain.Entities.Suppliers;

namespace valreza.Learning.Core.IServices.Events
{
    public class SupplierStatisticReadyEventsArgs : EventArgs
    {
        public string SupplierExternalNumber { get; set; }
        public Supplier Supplier { get; set; }

        public SupplierStatisticReadyEventsArgs(string supplierExternalNumber, Supplier supplier)
        {
            SupplierExternalNumber = supplierExternalNumber;
            Supplier = supplier;
        }
    }
}
