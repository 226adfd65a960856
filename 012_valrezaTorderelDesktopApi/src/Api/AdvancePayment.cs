/*
 * Holds an advance payment's tax key, serialized as tax_key inside an AccountingRecord.
 */
namespace valreza.TorderelDesktopApi.Api
{
    public class AdvancePayment
    {
        [Newtonsoft.Json.JsonProperty("tax_key")]
        public int TaxKey { get; set; }
    }
}
