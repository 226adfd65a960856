/*
 * Data holders for ERP records used by the factual check: articles, order, delivery note and job
 * heads, and goods, delivery and job positions. Each class maps the abstract Key from DataFromERP
 * onto one of its own identifiers. DeliveryNoteData is the exception: it builds a composite key
 * from three fields and caches it. Every class exposes a ValueRow; constructors taking an
 * IValueRow store it, and parameterless ones leave it null. Several classes add read-only strings
 * that append the currency code to an amount, and most override ToString with a one-line summary
 * of their identifying fields.
 */
using System;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Domain.Validation.FactualCheck
{
    /// <summary>
    /// Article data keyed on ArticleNumber1; it has no ValueRow-free constructor.
    /// </summary>
    public class ArticleData : PositionDataFromERP
    {
        /// <summary>
        /// There is no parameterless constructor, so every ArticleData is created with a value row
        /// argument; null is accepted and stored as is.
        /// </summary>
        public ArticleData(IValueRow valueRow)
        {
            ValueRow = valueRow;
        }

        public string ExternalClientNo { get; set; }

        public string SenderNumber { get; set; }

        public string ArticleNumber1 { get; set; }

        public string ArticleNumber2 { get; set; }

        public string ArticleNumber3 { get; set; }

        public string Description { get; set; }

        public string Mengeneinheit { get; set; }

        public decimal? UnitPrice { get; set; }

        public IValueRow ValueRow { get; set; }

        public string UserDefined1 { get; set; }
        public string UserDefined2 { get; set; }
        public string UserDefined3 { get; set; }
        public string UserDefined4 { get; set; }
        public string UserDefined5 { get; set; }

        /// <summary>
        /// Alias for ArticleNumber1: both read and write the same value, so ArticleNumber2 and
        /// ArticleNumber3 play no part in the key.
        /// </summary>
        public override string Key
        {
            get
            {
                return ArticleNumber1;
            }
            set
            {
                ArticleNumber1 = value;
            }
        }
    }
    /// <summary>
    /// Delivery note head data. Unlike the other classes, its key is composite and cached in _key
    /// rather than mapped onto one property.
    /// </summary>
    public class DeliveryNoteData : OrderDeliveryData, IOrderDeliveryData
    {
        #region Private_Fields
        /// <summary>
        /// Backing store for Key; holds either a value assigned through the setter or the composite
        /// key built on the first read.
        /// </summary>
        private string _key;
        #endregion

        #region Constructors
        /// <summary>
        /// Leaves ValueRow null by chaining to the IValueRow constructor.
        /// </summary>
        public DeliveryNoteData()
            : this(null)
        {
        }

        public DeliveryNoteData(IValueRow valueRow)
        {
            ValueRow = valueRow;
        }
        #endregion

        #region Properties

        #region IDataFromERP
        /// <summary>
        /// The getter builds the key lazily. When _key is null, empty or whitespace, it fills a
        /// MultipleKey with the delivery note number, order number and sender number and stores its
        /// string form. After that the stored key is returned unchanged, so later edits to
        /// DeliveryNoteNumber, OrderNo or SenderNumber do not affect it unless Key is first set to
        /// null or whitespace. Assigning a non-blank value bypasses the composite key entirely.
        /// </summary>
        public override string Key
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_key))
                {
                    // Each value goes in under the literal name given; SenderNumber2 and MandantNo
                    // are not part of the key.
                    MultipleKey multipleKey = new MultipleKey();
                    multipleKey.SetKeyValue("Lieferscheinnummer", DeliveryNoteNumber);
                    multipleKey.SetKeyValue("Bestellnummer", OrderNo);
                    multipleKey.SetKeyValue("Absender", SenderNumber);

                    _key = multipleKey.WriteToString();
                }

                return _key;
            }
            set
            {
                _key = value;
            }
        }
        #endregion

        public string DeliveryNoteNumber { get; set; }

        public string MandantNo { get; set; }

        public string SenderNumber { get; set; }

        public string SenderNumber2 { get; set; }

        public string OrderNo { get; set; }

        public decimal? TotalAmountNet { get; set; }

        /// <summary>
        /// Returns the bare amount when CurrencyCode is blank, otherwise the amount, a space and
        /// the code. For example, 250.5 with "EUR" gives "250.5 EUR", with decimal formatting
        /// following the current culture. A null TotalAmountNet yields an empty string, or " EUR"
        /// when a code is set, because a null nullable formats as empty text.
        /// </summary>
        public string TotalAmountNetWithCurrencyCode { get { return string.IsNullOrWhiteSpace(CurrencyCode) ? TotalAmountNet.ToString() ?? "" : TotalAmountNet + " " + CurrencyCode; } }

        public decimal? TotalAmountGross { get; set; }

        public decimal? AmountOfGoodsNet { get; set; }

        public decimal? DeliveryNet { get; set; }

        public decimal? PackagingNet { get; set; }

        public decimal? PackagingAndDeliveryNet { get; set; }

        public string CurrencyCode { get; set; }
        
        public bool? IsLocked { get; set; }

        public IValueRow ValueRow { get; set; }

        #endregion

        #region Methods
        /// <summary>
        /// String.Format prints null values as empty text, so missing fields leave nothing after
        /// their label.
        /// </summary>
        public override string ToString()
        {
            return string.Format("OrderNo {0}, DeliveryNoteNumber: {1}, SenderNumber: {2}, TotalAmountNet: {3}, TotalAmountGross: {4} MandantNo: {5}, ", OrderNo, DeliveryNoteNumber, SenderNumber, TotalAmountNet, TotalAmountGross, MandantNo);
        }


        #endregion
    }

    /// <summary>
    /// Delivery position data: it inherits every goods position field from GoodsPositionData but
    /// keys on PositionId instead of OrderPositionId.
    /// </summary>
    public class DeliveryPositionData: GoodsPositionData
    {
        #region Constructors

        /// <summary>
        /// Leaves ValueRow null by chaining to the IValueRow constructor.
        /// </summary>
        public DeliveryPositionData()
            : this(null)
        {
        }

        public DeliveryPositionData(IValueRow valueRow)
        {
            ValueRow = valueRow;
        }

        #endregion

        #region Properties

        #region DataFromERP
        /// <summary>
        /// Overrides the inherited Key. Setting Key here changes PositionId and leaves the
        /// inherited OrderPositionId untouched.
        /// </summary>
        public override string Key
        {
            get
            {
                return PositionId;
            }
            set
            {
                PositionId = value;
            }
        }
        #endregion

        public string PositionId { get; set; }

        public string PositionNumber { get; set; }

        public string DeliveryNoteNumber { get; set; }

        #endregion

        #region Methods

        public override string ToString()
        {
            // OrderNumber, TotalPriceNet and TotalPriceGross come from GoodsPositionData.
            return string.Format("PositionId: {0}, PositionNumber: {1}, DeliveryNoteNumber: {2}, OrderNumber: {3}, TotalPriceNet: {4}, TotalPriceGross: {5}", PositionId, PositionNumber, DeliveryNoteNumber, OrderNumber, TotalPriceNet, TotalPriceGross);
        }
        #endregion
    }

    /// <summary>
    /// Goods position data, also the base of DeliveryPositionData. It declares no constructor, so
    /// ValueRow is null unless it is assigned after creation.
    /// </summary>
    public class GoodsPositionData : PositionDataFromERP
    {
        #region Properties
        #region DataFromERP
        /// <summary>
        /// Alias for OrderPositionId in this class; DeliveryPositionData replaces this mapping with
        /// PositionId.
        /// </summary>
        public override string Key
        {
            get
            {
                return OrderPositionId;
            }
            set
            {
                OrderPositionId = value;
            }
        }
        #endregion
        public string OrderPositionId { get; set; }

        public string OrderPositionNumber { get; set; }

        public string OrderNumber { get; set; }

        public string ExternalClientNo { get; set; }

        public string SenderNumber { get; set; }
        public string SenderNumber2 { get; set; }

        public string WKZ { get; set; }

        /// <summary>
        /// Has no storage of its own: it reads and writes WKZ, so setting either one changes both.
        /// </summary>
        public string CurrencyCode
        {
            get
            {
                return WKZ;
            }
            set
            {
                WKZ = value;
            }
        }

        public decimal? Quantity { get; set; }

        public string ArticleNumber1 { get; set; }

        public string ArticleNumber2 { get; set; }

        public string ArticleNumber3 { get; set; }

        public string Description { get; set; }

        public decimal? UnitPrice { get; set; }

        /// <summary>
        /// Formats the amount with the ToStringByDefaultFormat extension and appends a space and
        /// CurrencyCode only when the code is not blank. The job and order classes use plain
        /// decimal formatting instead.
        /// </summary>
        public string UnitPriceWithCurrencyCode { get { return string.IsNullOrWhiteSpace(CurrencyCode) ? UnitPrice.ToStringByDefaultFormat() : UnitPrice.ToStringByDefaultFormat() + " " + CurrencyCode; } }


        public decimal? TotalPriceNet { get; set; }

        /// <summary>
        /// Same pattern as UnitPriceWithCurrencyCode, applied to TotalPriceNet.
        /// </summary>
        public string TotalPriceNetWithCurrencyCode { get { return string.IsNullOrWhiteSpace(CurrencyCode) ? TotalPriceNet.ToStringByDefaultFormat() : TotalPriceNet.ToStringByDefaultFormat() + " " + CurrencyCode; } }


        public decimal? TotalPriceGross { get; set; }

        public string TaxRateKey { get; set; }

        public string PostingAccount { get; set; }

        public string CostCentre { get; set; }

        public string CostObject { get; set; }

        public string Project { get; set; }


        public string PostingText { get; set; }

        public string AccountingAttribute1 { get; set; }

        public string AccountingAttribute2 { get; set; }

        public string AccountingAttribute3 { get; set; }
    

        public IValueRow ValueRow { get; set; }
        
        /// <summary>
        /// Nullable, unlike JobData.IsLocked, so an unset state (null) can be told apart from
        /// false.
        /// </summary>
        public bool? IsLocked { get; set; }
        #endregion

        #region Userdefined
        public string UserDefined1 { get; set; }

        public string UserDefined2 { get; set; }

        public string UserDefined3 { get; set; }

        public string UserDefined4 { get; set; }

        public string UserDefined5 { get; set; }
        #endregion
    }

    /// <summary>
    /// Job head data keyed on JobNumber, with amounts, workflow users, LeistungVon and LeistungBis
    /// dates, and three main job numbers.
    /// </summary>
    public class JobData : HeadDataFromERP
    {
        #region Constructors

        public JobData()
            : this(null)
        {
        }

        public JobData(IValueRow valueRow)
        {
            ValueRow = valueRow;
        }

        #endregion

        #region Properties
        #region DataFromERP
        /// <summary>
        /// Alias for JobNumber.
        /// </summary>
        public override string Key
        {
            get
            {
                return JobNumber;
            }
            set
            {
                JobNumber = value;
            }
        }
        #endregion

        public string JobNumber { get; set; }

        public string MandantNo { get; set; }

        public string SenderNumber { get; set; }

        public string SenderNumber2 { get; set; }

        public decimal? TotalAmountNet { get; set; }

        /// <summary>
        /// Formats like DeliveryNoteData: the bare amount when there is no code, otherwise the
        /// amount, a space and the code; a null amount gives empty text before the code.
        /// </summary>
        public string TotalAmountNetWithCurrencyCode { get { return string.IsNullOrWhiteSpace(CurrencyCode) ? TotalAmountNet.ToString() ?? "" : TotalAmountNet + " " + CurrencyCode; } }

        public string CurrencyCode { get; set; }

        public string WorkflowStep1User { get; set; }

        public string WorkflowStep2User { get; set; }

        public string WorkflowStep3User { get; set; }

        public IValueRow ValueRow { get; set; }

        private bool _isLocked;

        public DateTime? LeistungVon { get; set; }

        public DateTime? LeistungBis { get; set; }

        /// <summary>
        /// A plain bool, so an unset lock reads as false, whereas OrderData and GoodsPositionData
        /// use bool? for the same name.
        /// </summary>
        public bool IsLocked
        {
            get { return _isLocked; }
            set { _isLocked = value; }
        }

        private string _commercialTerm;

        public string CommercialTerm
        {
            get { return _commercialTerm; }
            set { _commercialTerm = value; }
        }

        private string _mainJobNumber1;

        public string MainJobNumber1
        {
            get { return _mainJobNumber1; }
            set { _mainJobNumber1 = value; }
        }

        private string _mainJobNumber2;

        public string MainJobNumber2
        {
            get { return _mainJobNumber2; }
            set { _mainJobNumber2 = value; }
        }

        private string _mainJobNumber3;

        public string MainJobNumber3
        {
            get { return _mainJobNumber3; }
            set { _mainJobNumber3 = value; }
        }

        private decimal? _netTotalWeight;

        public decimal? NetTotalWeight
        {
            get { return _netTotalWeight; }
            set { _netTotalWeight = value; }
        }

        #endregion

        #region Methods
        public override string ToString()
        {
            // Omits MandantNo, the workflow users and the dates.
            return string.Format("JobNumber: {0}, SenderNumber: {1}, SenderNumber2: {2}, TotalAmountNet: {3}, CurrencyCode: {4}", JobNumber, SenderNumber, SenderNumber2, TotalAmountNet, CurrencyCode);
        }
        #endregion
    }

    /// <summary>
    /// Job position data keyed on JobPositionId. It derives from HeadDataFromERP rather than
    /// PositionDataFromERP, so it shares a base with JobData, not with GoodsPositionData. Most of
    /// its properties wrap explicit backing fields; ValueRow and the user-defined and accounting
    /// attributes are auto-properties.
    /// </summary>
    public class JobPositionData : HeadDataFromERP
    {
        #region Private_fields
        private string _senderNumber;
        private string _jobNumber;
        private string _mandantNo;
        private string _senderNumber2;
        private decimal? _totalPriceNet;
        private string _currencyCode;
        private decimal? _totalAmountGross;
        private string _servicecode;
        private string _servicedescription;
        private decimal? _quantity;
        private string _taxRateKey;
        private string _postingAccount;
        private string _costCentre;
        private string _costObject;
        private string _project;
        private string _jobPositionId;
        private string _jobPositionNumber;
        private bool _isLocked;
        private DateTime? _leistungVon;
        private DateTime? _leistungBis;
        private decimal? _unitPrice;
        private string _postingText;
        #endregion

        #region Constructors

        public JobPositionData()
            : this(null)
        {
        }

        /// <summary>
        /// Stores the given value row, which may be null; the parameterless constructor passes
        /// null.
        /// </summary>
        public JobPositionData(IValueRow valueRow)
        {
            ValueRow = valueRow;
        }

        #endregion

        #region Properties
        #region DataFromERP
        /// <summary>
        /// Alias for JobPositionId; JobPositionNumber is a separate value and not part of the key.
        /// </summary>
        public override string Key
        {
            get
            {
                return JobPositionId;
            }
            set
            {
                JobPositionId = value;
            }
        }
        #endregion
        public string JobPositionId
        {
            get { return _jobPositionId; }
            set { _jobPositionId = value; }
        }

        public string JobPositionNumber
        {
            get { return _jobPositionNumber; }
            set { _jobPositionNumber = value; }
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

        public decimal? UnitPrice
        {
            get { return _unitPrice; }
            set { _unitPrice = value; }
        }

        /// <summary>
        /// Uses plain decimal ToString, not ToStringByDefaultFormat as in GoodsPositionData, so the
        /// output follows the current culture; a blank CurrencyCode leaves just the number.
        /// </summary>
        public string UnitPriceWithCurrencyCode { get { return string.IsNullOrWhiteSpace(CurrencyCode) ? UnitPrice.ToString() ?? "" : UnitPrice + " " + CurrencyCode; } }

        public decimal? TotalPriceNet
        {
            get { return _totalPriceNet; }
            set { _totalPriceNet = value; }
        }

        /// <summary>
        /// Same pattern applied to TotalPriceNet; RowDisplayText uses this text as its amount.
        /// </summary>
        public string TotalPriceNetWithCurrencyCode { get { return string.IsNullOrWhiteSpace(CurrencyCode) ? TotalPriceNet.ToString() ?? "" : TotalPriceNet + " " + CurrencyCode; } }

        public string CurrencyCode
        {
            get { return _currencyCode; }
            set { _currencyCode = value; }
        }

        public decimal? TotalAmountGross
        {
            get { return _totalAmountGross; }
            set { _totalAmountGross = value; }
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

        public decimal? Quantity
        {
            get { return _quantity; }
            set { _quantity = value; }
        }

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

        public IValueRow ValueRow { get; set; }

        public bool IsLocked
        {
            get { return _isLocked; }
            set { _isLocked = value; }
        }

        public DateTime? LeistungVon
        {
            get { return _leistungVon; }
            set { _leistungVon = value; }
        }

        public DateTime? LeistungBis
        {
            get { return _leistungBis; }
            set { _leistungBis = value; }
        }

        public string PostingText
        {
            get { return _postingText; }
            set { _postingText = value; }
        }
        #endregion

        #region Userdefined
        public string UserDefined1 { get; set; }

        public string UserDefined2 { get; set; }

        public string UserDefined3 { get; set; }

        public string UserDefined4 { get; set; }

        public string UserDefined5 { get; set; }
        #endregion

        #region SAP-Posting related properties
        public string AccountingAttribute1 { get; set; }
        public string AccountingAttribute2 { get; set; }
        public string AccountingAttribute3 { get; set; }
        #endregion

        #region Methods

        /// <summary>
        /// Builds the one-line summary returned by ToString from the job number, position id,
        /// sender and amount. For example, JobNumber "J1", JobPositionId "7", SenderNumber "100",
        /// SenderNumber2 "200", TotalPriceNet 5 and CurrencyCode "EUR" give "JobNumber: J1,
        /// JobNumberPositionId: 7,Sender: 100/200,Amount: 5 EUR".
        /// </summary>
        public string RowDisplayText
        {
            get
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.Append("JobNumber: " + JobNumber + ", ");
                sb.Append("JobNumberPositionId: " + JobPositionId + ",");

                // Without SenderNumber2, only SenderNumber is shown, which is empty if both are
                // blank. Without SenderNumber, only SenderNumber2 is shown. With both, they are
                // joined by a slash.
                if (string.IsNullOrWhiteSpace(SenderNumber2))
                {
                    sb.Append("Sender: " + SenderNumber + ",");
                }
                else if (string.IsNullOrWhiteSpace(SenderNumber))
                {
                    sb.Append("Sender: " + SenderNumber2 + ",");
                }
                else
                {
                    sb.Append("Sender: " + SenderNumber + "/" + SenderNumber2 + ",");
                }

                sb.Append("Amount: " + TotalPriceNetWithCurrencyCode);

                // A single Replace pass turns each pair of spaces into one, so a run of three or
                // four spaces still leaves two; Trim then strips leading and trailing whitespace.
                string result = sb.ToString().Replace("  ", " ").Trim();

                return result;
            }
        }

        /// <summary>
        /// Same text as RowDisplayText.
        /// </summary>
        public override string ToString()
        {
            return RowDisplayText;
        }
        #endregion
    }

    /// <summary>
    /// Order head data keyed on OrderNumber; like DeliveryNoteData, it derives from
    /// OrderDeliveryData and implements IOrderDeliveryData.
    /// </summary>
    public class OrderData : OrderDeliveryData, IOrderDeliveryData
    {
        #region Constructors
        /// <summary>
        /// Leaves ValueRow null by chaining to the IValueRow constructor.
        /// </summary>
        public OrderData()
            : this(null)
        {
        }

        public OrderData(IValueRow valueRow)
        {
            ValueRow = valueRow;
        }
        #endregion

        #region Properties
        public string OrderNumber { get; set; }

        public string SenderNumber { get; set; }
        public string SenderNumber2 { get; set; }
        public decimal? TotalAmountNet { get; set; }

        /// <summary>
        /// Same formatting as JobData.TotalAmountNetWithCurrencyCode: the bare amount without a
        /// code, otherwise the amount, a space and the code.
        /// </summary>
        public string TotalAmountNetWithCurrencyCode { get { return string.IsNullOrWhiteSpace(CurrencyCode) ? TotalAmountNet.ToString() ?? "" : TotalAmountNet + " " + CurrencyCode; } }

        public decimal? TotalAmountGross { get; set; }

        public decimal? PackagingNet { get; set; }

        public decimal? PackagingAndDeliveryNet { get; set; }

        public decimal? DeliveryNet { get; set; }

        public decimal? AmountOfGoodsNet { get; set; }

        public string CurrencyCode { get; set; }

        public string MandantNo { get; set; }

        public string WorkflowStep1User { get; set; }

        public string WorkflowStep2User { get; set; }

        public string WorkflowStep3User { get; set; }

        public IValueRow ValueRow { get; set; }

        public override string ToString()
        {
            // Lists only the order number, the first sender and the two totals; SenderNumber2,
            // CurrencyCode and MandantNo are left out.
            return string.Format("OrderNumber: {0}, SenderNumber: {1}, TotalAmountNet: {2}, TotalAmountGross: {3}", OrderNumber, SenderNumber, TotalAmountNet, TotalAmountGross);
        }
        #endregion

        #region IDataFromERP
        /// <summary>
        /// Alias for OrderNumber, so assigning Key replaces the order number.
        /// </summary>
        public override string Key
        {
            get
            {
                return OrderNumber;
            }
            set
            {
                OrderNumber = value;
            }
        }
        #endregion

        #region LeistungVon
        private DateTime? _leistungVon;

        public DateTime? LeistungVon
        {
            get { return _leistungVon; }
            set { _leistungVon = value; }
        }
        #endregion

        #region LeistungBis
        private DateTime? _leistungBis;

        public DateTime? LeistungBis
        {
            get { return _leistungBis; }
            set { _leistungBis = value; }
        }
        #endregion

        #region IsLocked
        /// <summary>
        /// Nullable lock flag: null means no lock state was set, which is distinct from false.
        /// </summary>
        private bool? _isLocked;

        public bool? IsLocked
        {
            get { return _isLocked; }
            set { _isLocked = value; }
        }
        #endregion

    }
}
