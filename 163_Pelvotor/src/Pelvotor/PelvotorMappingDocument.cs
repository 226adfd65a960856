/*
 * Holds the rows produced by the export parser; ComposeFile writes one CSV line per item, in list
 * order.
 */
using System.Collections.Generic;

namespace Pelvotor
{
    public class PelvotorMappingDocument
    {
        public string CustomerName { get; set; }

        public string SalesAgreementNumber { get; set; }


        public List<PelvotorMappingRow> PelvotorMappingItems { get; set; } = new List<PelvotorMappingRow>();
    }
}
