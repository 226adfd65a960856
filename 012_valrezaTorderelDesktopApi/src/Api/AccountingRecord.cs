/*
 * Plain data record for one posting line, serialized by Newtonsoft.Json under snake_case names.
 * TorderelDesktopApiExport fills one record per accounting-table row, or a single record when that
 * table has no rows, and adds it to a RequestBody's AccountingRecords list.
 */
using Newtonsoft.Json;
using System;

namespace valreza.TorderelDesktopApi.Api
{
    public class AccountingRecord
    {
        [JsonProperty("accounting_transaction_key")]
        public int AccountingTransactionKey { get; set; }

        /// <summary>
        /// Filled from the PostingAccount value of a table row, or of the document when the table
        /// has no rows.
        /// </summary>
        [JsonProperty("account_number")]
        public int AccountNumber { get; set; }

        [JsonProperty("advance_payment")]
        public AdvancePayment AdvancePayment { get; set; }

        [JsonProperty("amount")]
        public decimal Amount { get; set; }

        [JsonProperty("cash_discount")]
        public decimal CashDiscount { get; set; }

        /// <summary>
        /// Set from the PersonalAccount field; GetPersonenkonto leaves it 0 when that field is
        /// empty or not numeric.
        /// </summary>
        [JsonProperty("contra_account_number")]
        public int ContraAccountNumber { get; set; }

        [JsonProperty("currency_code")]
        public string CurrencyCode { get; set; }

        [JsonProperty("date")]
        public DateTime Date { get; set; }

        /// <summary>
        /// Takes "S" or "H" after the sign has been swapped for TORDEREL.
        /// </summary>
        [JsonProperty("debit_credit_identifier")]
        public string DebitCreditIdentifier { get; set; }

        [JsonProperty("document_field1")]
        public string DocumentField1 { get; set; }

        [JsonProperty("document_field2")]
        public string DocumentField2 { get; set; }

        [JsonProperty("document_link")]
        public string DocumentLink { get; set; }

        [JsonProperty("document_system")]
        public string DocumentSystem { get; set; }

        /// <summary>
        /// Kost1 comes from the CostCentre value, and Kost2 from the last eight characters of the
        /// VIN field.
        /// </summary>
        [JsonProperty("kost1_cost_center_id")]
        public string Kost1CostCenterId { get; set; }

        [JsonProperty("kost2_cost_center_id")]
        public string Kost2CostCenterId { get; set; }

        [JsonProperty("posting_description")]
        public string PostingDescription { get; set; }
    }
}
