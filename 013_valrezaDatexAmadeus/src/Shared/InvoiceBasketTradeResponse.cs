/*
 * Trade record returned per project by RetrieveTrades and RetrieveProjectTrades. ProjectNumber is
 * not nullable, so a missing value reads as 0, which GetTrades uses to skip the entry.
 */
using System;

namespace valreza.DatexAmadeus.Shared
{
    public class InvoiceBasketTradeResponse
    {
        public int ProjectNumber { get; set; }
        public string ProjectSearchCode { get; set; }
        public int? SupplierNumber { get; set; }
        public string SupplierSearchCode { get; set; }
        public int TradeNumber { get; set; }
        public string TradeDescription { get; set; }
        public int? ContractNumber { get; set; }
        public string ExternalContractNumber { get; set; }
        public DateTime? Date { get; set; }
        public bool IsConstructionWork { get; set; }
        public double? Vat { get; set; }
        public string ConstructionManager { get; set; }
        public bool IsBankGuaranteeExisting { get; set; }
        public bool IsTradeFinalized { get; set; }
        public bool IsInstallmentContract { get; set; }
        public bool SupplierMayNotBeChanged { get; set; }
        public string TradeId { get; set; }
    }
}
