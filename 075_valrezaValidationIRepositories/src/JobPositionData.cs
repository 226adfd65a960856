/*
 * Holds one position of a job with an optional ValueRow reference. It keeps job and position
 * identifiers, sender numbers and MandantNo, calculated and converted net and gross totals with
 * their currency codes, service and Leistungscode fields, five Ansprechpartner fields and posting
 * fields. Every property except ValueRow reads and writes a private backing field directly, with
 * no checks, trimming or conversion, so each value reads back exactly as it was stored. ToString
 * prints only the identifying fields.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;

namespace valreza.Validation.IRepositories
{
    public class JobPositionData
    {
        /// <summary>
        /// Each property below has one backing field. Each field starts null until its setter runs,
        /// so an unset amount reads as null, not zero.
        /// </summary>
        private string _senderNumber;
        private string _jobNumber;
        private string _mandantNo;
        private string _senderNumber2;
        private decimal? _totalAmountNetCalculated;
        private string _currencyCodeCalculated;
        private decimal? _totalAmountGrossCalculated;
        private decimal? _totalAmountNetConverted;
        private string _currencyCodeConverted;
        private decimal? _totalAmountGrossConverted;
        private string _leistungscode;
        private string _leistungsbezeichnung;
        private string _menge;
        private string _konnosementsnummerIntern;
        private string _ansprechpartner1;
        private string _ansprechpartner2;
        private string _ansprechpartner3;
        private string _ansprechpartner4;
        private string _ansprechpartner5;
        private string _taxRateKey;
        private string _postingAccount;
        private string _costCentre;
        private string _costObject;
        private string _project;
        private string _jobNumberPositionId;
        private string _servicecode;
        private string _servicedescription;

        /// <summary>
        /// Passes null to the ValueRow constructor, so ValueRow stays null until assigned.
        /// </summary>
        public JobPositionData() : this(null) { }

        /// <summary>
        /// Takes the concrete ValueRow type but stores it in an IValueRow property, so any
        /// IValueRow can be assigned later through the setter.
        /// </summary>
        public JobPositionData(ValueRow valueRow)
        {
            ValueRow = valueRow;
        }

        /// <summary>
        /// JobNumberPositionId is stored separately from JobNumber; the class does not build one
        /// from the other.
        /// </summary>
        public string JobNumberPositionId
        {
            get { return _jobNumberPositionId; }
            set { _jobNumberPositionId = value; }
        }

        public string JobNumber
        {
            get { return _jobNumber; }
            set { _jobNumber = value; }
        }

        public string MandantNo
        {
            get { return _mandantNo; }
            set { _mandantNo = value; }
        }

        public string SenderNumber
        {
            get { return _senderNumber; }
            set { _senderNumber = value; }
        }

        public string SenderNumber2
        {
            get { return _senderNumber2; }
            set { _senderNumber2 = value; }
        }

        /// <summary>
        /// The calculated and converted totals each have their own currency code field. No property
        /// here computes gross from net or converts between currencies.
        /// </summary>
        public decimal? TotalAmountNetCalculated
        {
            get { return _totalAmountNetCalculated; }
            set { _totalAmountNetCalculated = value; }
        }

        public string CurrencyCodeCalculated
        {
            get { return _currencyCodeCalculated; }
            set { _currencyCodeCalculated = value; }
        }

        public decimal? TotalAmountGrossCalculated
        {
            get { return _totalAmountGrossCalculated; }
            set { _totalAmountGrossCalculated = value; }
        }

        public decimal? TotalAmountNetConverted
        {
            get { return _totalAmountNetConverted; }
            set { _totalAmountNetConverted = value; }
        }

        public string CurrencyCodeConverted
        {
            get { return _currencyCodeConverted; }
            set { _currencyCodeConverted = value; }
        }

        public decimal? TotalAmountGrossConverted
        {
            get { return _totalAmountGrossConverted; }
            set { _totalAmountGrossConverted = value; }
        }

        /// <summary>
        /// Leistungscode and Leistungsbezeichnung sit beside Servicecode and Servicedescription as
        /// four independent fields; setting one pair never fills the other.
        /// </summary>
        public string Leistungscode
        {
            get { return _leistungscode; }
            set { _leistungscode = value; }
        }

        public string Leistungsbezeichnung
        {
            get { return _leistungsbezeichnung; }
            set { _leistungsbezeichnung = value; }
        }

        /// <summary>
        /// Menge is stored as text, unlike the decimal quantities on the order and delivery
        /// position types, so the caller must parse any number from it.
        /// </summary>
        public string Menge
        {
            get { return _menge; }
            set { _menge = value; }
        }

        public string KonnosementsnummerIntern
        {
            get { return _konnosementsnummerIntern; }
            set { _konnosementsnummerIntern = value; }
        }

        /// <summary>
        /// Ansprechpartner1 to Ansprechpartner5 are five independent slots, and nothing here orders
        /// or deduplicates them.
        /// </summary>
        public string Ansprechpartner1
        {
            get { return _ansprechpartner1; }
            set { _ansprechpartner1 = value; }
        }

        public string Ansprechpartner2
        {
            get { return _ansprechpartner2; }
            set { _ansprechpartner2 = value; }
        }

        public string Ansprechpartner3
        {
            get { return _ansprechpartner3; }
            set { _ansprechpartner3 = value; }
        }

        public string Ansprechpartner4
        {
            get { return _ansprechpartner4; }
            set { _ansprechpartner4 = value; }
        }

        public string Ansprechpartner5
        {
            get { return _ansprechpartner5; }
            set { _ansprechpartner5 = value; }
        }
        /// <summary>
        /// The posting fields TaxRateKey through Project are plain strings with no format rules
        /// applied.
        /// </summary>
        public string TaxRateKey
        {
            get { return _taxRateKey; }
            set { _taxRateKey = value; }
        }
        public string PostingAccount
        {
            get { return _postingAccount; }
            set { _postingAccount = value; }
        }
        public string CostCentre
        {
            get { return _costCentre; }
            set { _costCentre = value; }
        }
        public string CostObject
        {
            get { return _costObject; }
            set { _costObject = value; }
        }
        public string Project
        {
            get { return _project; }
            set { _project = value; }
        }
        public string Servicecode
        {
            get { return _servicecode; }
            set { _servicecode = value; }
        }
        public string Servicedescription
        {
            get { return _servicedescription; }
            set { _servicedescription = value; }
        }

        /// <summary>
        /// Unlike the other properties, this one is an auto-property with no explicit backing
        /// field.
        /// </summary>
        public IValueRow ValueRow { get; set; }

        /// <summary>
        /// Prints only the identifiers and sender numbers; null values appear as empty text.
        /// </summary>
        public override string ToString()
        {
            return
              $"JobNumber: {JobNumber}, JobNumberPositionId: {JobNumberPositionId}, SenderNumber: {SenderNumber}, SenderNumber2: {SenderNumber2}";
        }
    }
}
