/*
 * Holds the header values of one job, optionally tied to its ValueRow. It keeps two sender
 * numbers, three Ansprechpartner fields, and a calculated and a converted net total, each paired
 * with its own currency code.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;

namespace valreza.Validation.IRepositories
{
    public class JobData
    {
        /// <summary>
        /// Passes null on, so ValueRow starts unset.
        /// </summary>
        public JobData() : this(null) { }

        public JobData(ValueRow valueRow)
        {
            ValueRow = valueRow;
        }

        public string JobNumber { get; set; }
        public string MandantNo { get; set; }
        public string SenderNumber { get; set; }
        public string SenderNumber2 { get; set; }
        /// <summary>
        /// The calculated and converted pairs are kept apart, and the class does no conversion
        /// between them.
        /// </summary>
        public decimal? TotalAmountNetCalculated { get; set; }
        public string CurrencyCodeCalculated { get; set; }
        public decimal? TotalAmountNetConverted { get; set; }
        public string CurrencyCodeConverted { get; set; }
        public string Ansprechpartner1 { get; set; }
        public string Ansprechpartner2 { get; set; }
        public string Ansprechpartner3 { get; set; }

        public IValueRow ValueRow { get; set; }

        public override string ToString()
        {
            return
              $"JobNumber: {JobNumber}, SenderNumber: {SenderNumber}, SenderNumber2: {SenderNumber2}, TotalAmountNetCalculated: {TotalAmountNetCalculated}, CurrencyCodeCalculated: {CurrencyCodeCalculated}";
        }
    }
}
