/*
 * Holds a catalogue of value-list name strings with membership tests, an equality key made of a
 * row key and a client id, and serializable column, row and per-supplier match objects. The name
 * checks compare the caller's string against fixed constants using exact, case-sensitive string
 * equality. A row keeps its cell contents in a dictionary keyed by column index. It also keeps
 * per-supplier match records, which are hidden by setting their state to Delete rather than
 * removed. Columns, rows and matches each carry a ValueListElementDataState, and a match moves
 * itself to Update when edited unless it is still marked Insert. In each copyable type, Clone
 * creates a default instance and hands it to WriteDataTo, so WriteDataTo alone decides what a copy
 * holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.CaptureThis.Common.Recognition.ValueLists {
    /// <summary>
    /// Static lookup of value-list name strings plus predicates that sort a given name into groups.
    /// Every check uses List.Contains, which compares strings ordinally, so the caller must pass
    /// the exact constant value, including case, spaces and the suffix.
    /// </summary>
    public class InternalNameValueListMapper : InternalNameBase {
        
        /// <summary>
        /// Returns false only for the eight names in the exclusion list and true for every other
        /// string. A null argument matches nothing in that list, so it also yields true.
        /// </summary>
        public static bool ShouldSetDatabaseSearchCacheGroupResultsByKey(string internalValuelistName) {
            // The exclusion list is rebuilt on each call. Tickets stands for the value
            // "ActivityNumber_ValueList", so that is the string excluded, not one spelled with
            // "Tickets".
            List<String> itemsThatShouldNotBeConsidered = new List<string>() { Tickets, CompanyOrganizationvalreZa2, CompanyOrganizationvalreZa3, CompanyOrganizationvalreZa4, CompanyOrganizationvalreZa5, CompanyOrganizationvalreZa6, CompanyOrganizationvalreZa7, PersonalAccount };
            if (itemsThatShouldNotBeConsidered.Contains(internalValuelistName)) { return false; } else { return true; }
        }
        /// <summary>
        /// Stays empty until the first call to IsCompanyOrganizationalValueList fills it. After
        /// that it holds the six CompanyOrganization names for the life of the process.
        /// </summary>
        private static readonly List<string> _companyOrganizationalValueListNames = new List<string>();
        /// <summary>
        /// Returns true only for the CompanyOrganizationvalreZa2 through
        /// CompanyOrganizationvalreZa7 values. For example, "CompanyOrganizationvalreZa4_ValueList"
        /// gives true, while the Receiver variant with the same number gives false.
        /// </summary>
        public static bool IsCompanyOrganizationalValueList(string valueListName) {
            // An empty list is the signal to fill it, so it is filled on the first call and never
            // refilled afterwards.
            if(_companyOrganizationalValueListNames.Count == 0) {
                _companyOrganizationalValueListNames.Add(InternalNameValueListMapper.CompanyOrganizationvalreZa2);
                _companyOrganizationalValueListNames.Add(InternalNameValueListMapper.CompanyOrganizationvalreZa3);
                _companyOrganizationalValueListNames.Add(InternalNameValueListMapper.CompanyOrganizationvalreZa4);
                _companyOrganizationalValueListNames.Add(InternalNameValueListMapper.CompanyOrganizationvalreZa5);
                _companyOrganizationalValueListNames.Add(InternalNameValueListMapper.CompanyOrganizationvalreZa6);
                _companyOrganizationalValueListNames.Add(InternalNameValueListMapper.CompanyOrganizationvalreZa7);
            }
            return _companyOrganizationalValueListNames.Contains(valueListName);
        }
        
        /// <summary>
        /// Filled lazily on first use with the six ReceiverOrganization names, in the same way as
        /// the company list.
        /// </summary>
        private static readonly List<string> _receiverOrganizationalValueListNames = new List<string>();
        /// <summary>
        /// True only for ReceiverOrganizationvalreZa2 through ReceiverOrganizationvalreZa7. The
        /// CompanyOrganization names of the same number are not members.
        /// </summary>
        public static bool IsReceiverOrganizationalValueList(string valueListName) {
            if (_receiverOrganizationalValueListNames.Count == 0) {
                _receiverOrganizationalValueListNames.Add(InternalNameValueListMapper.ReceiverOrganizationvalreZa2);
                _receiverOrganizationalValueListNames.Add(InternalNameValueListMapper.ReceiverOrganizationvalreZa3);
                _receiverOrganizationalValueListNames.Add(InternalNameValueListMapper.ReceiverOrganizationvalreZa4);
                _receiverOrganizationalValueListNames.Add(InternalNameValueListMapper.ReceiverOrganizationvalreZa5);
                _receiverOrganizationalValueListNames.Add(InternalNameValueListMapper.ReceiverOrganizationvalreZa6);
                _receiverOrganizationalValueListNames.Add(InternalNameValueListMapper.ReceiverOrganizationvalreZa7);
            }
            return _receiverOrganizationalValueListNames.Contains(valueListName);
        }

        /// <summary>
        /// Filled on first use with exactly two names: the receiver of goods and the sender of
        /// goods.
        /// </summary>
        private static readonly List<string> _goodsAddressValueListNames = new List<string>();
        /// <summary>
        /// True for "ReceiverOfGoods_ValueList" or "SenderOfGoods_ValueList". The invoice receiver
        /// name is tested separately by IsInvoiceAddressValueList.
        /// </summary>
        public static bool IsGoodsAddressValueList(string valueListName) {
            if (_goodsAddressValueListNames.Count == 0) {
                _goodsAddressValueListNames.Add(InternalNameValueListMapper.ReceiverOfGoods);
                _goodsAddressValueListNames.Add(InternalNameValueListMapper.SenderOfGoods);
            }
            return _goodsAddressValueListNames.Contains(valueListName);
        }

        /// <summary>
        /// A one-element list filled on first use, checked the same way as the other name groups.
        /// </summary>
        private static readonly List<string> _invoiceAddressValueListNames = new List<string>();
        /// <summary>
        /// True only for the exact string "ReceiverOfInvoice_ValueList".
        /// </summary>
        public static bool IsInvoiceAddressValueList(string valueListName) {
            if (_invoiceAddressValueListNames.Count == 0) {
                _invoiceAddressValueListNames.Add(InternalNameValueListMapper.ReceiverOfInvoice);
            }
            return _invoiceAddressValueListNames.Contains(valueListName);
        }

        /// <summary>
        /// Each constant's value, not its identifier, is what the predicates above and any caller
        /// compare against. Most values are the identifier followed by "_ValueList", but several
        /// are not.
        /// </summary>
        public const string Abteilung = "Abteilung_ValueList";
        public const string AccountingArea = "AccountingArea_ValueList";
        public const string ActivityCategory = "ActivityCategory_ValueList";
        public const string Ansprechpartner = "Ansprechpartner_ValueList";
        public const string AreaCode = "AreaCode_ValueList";
        public const string ArticleCheckStatus = "ArticleCheckStatus_ValueList";
        public const string ArticleReferenceData = "ArticleReferenceData_ValueList";
        public const string AssignedUser = "AssignedUser_ValueList";
        public const string BankDataCheckStatus = "BankDataCheckStatus_ValueList";
        /// <summary>
        /// The identifier and the value differ here: Bestellnummer holds "OrderNo_ValueList", which
        /// is the same string as OrderNo further down, so both names match the same list.
        /// </summary>
        public const string Bestellnummer = "OrderNo_ValueList";
        public const string BruttoEqNetto = "Brutto=Netto_ValueList";
        public const string CompanyOrganizationvalreZa2 = "CompanyOrganizationvalreZa2_ValueList";
        public const string CompanyOrganizationvalreZa3 = "CompanyOrganizationvalreZa3_ValueList";
        public const string CompanyOrganizationvalreZa4 = "CompanyOrganizationvalreZa4_ValueList";
        public const string CompanyOrganizationvalreZa5 = "CompanyOrganizationvalreZa5_ValueList";
        public const string CompanyOrganizationvalreZa6 = "CompanyOrganizationvalreZa6_ValueList";
        public const string CompanyOrganizationvalreZa7 = "CompanyOrganizationvalreZa7_ValueList";
        public const string CostCentre2 = "CostCentre2_ValueList";
        public const string CostType = "CostType_ValueList";
        public const string CurrencyUnitCalculated = "CurrencyUnitCalculated_ValueList";
        public const string DataSourceToExport = "DataSourceToExport_ValueList";
        public const string DeliveryPositionData = "DeliveryPositionData_ValueList";
        public const string DocumentExportSource = "DocumentExportSource_ValueList";
        public const string DocumentInputType = "DocumentInputType_ValueList";
        public const string DocumentRecord = "DocumentRecord_ValueList";
        public const string FactualCheckArticleRowCheckRowmatchStatus = "FactualCheckArticleRowCheckRowmatchStatus_ValueList";
        public const string FactualCheckArticleRowCheckSenderStatus = "FactualCheckArticleRowCheckSenderStatus_ValueList";
        public const string FactualCheckArticleRowCheckUnitPriceAmountStatus = "FactualCheckArticleRowCheckUnitPriceAmountStatus_ValueList";
        public const string FactualCheckDeliveryCheckAmountStatus = "FactualCheckDeliveryCheckAmountStatus_ValueList";
        public const string FactualCheckDeliveryCheckLockedStatus = "FactualCheckDeliveryCheckLockedStatus_ValueList";
        public const string FactualCheckDeliveryCheckNumberInReferenceSystemUniqueStatus = "FactualCheckDeliveryCheckNumberInReferenceSystemUniqueStatus_ValueList";
        public const string FactualCheckDeliveryCheckNumberOnDocumentStatus = "FactualCheckDeliveryCheckNumberOnDocumentStatus_ValueList";
        public const string FactualCheckDeliveryCheckRowmatchStatus = "FactualCheckDeliveryCheckRowmatchStatus_ValueList";
        public const string FactualCheckDeliveryCheckSenderStatus = "FactualCheckDeliveryCheckSenderStatus_ValueList";
        public const string FactualCheckDeliveryRowCheckAmountStatus = "FactualCheckDeliveryRowCheckAmountStatus_ValueList";
        public const string FactualCheckDeliveryRowCheckLockedStatus = "FactualCheckDeliveryRowCheckLockedStatus_ValueList";
        public const string FactualCheckDeliveryRowCheckNumberInReferenceSystemUniqueStatus = "FactualCheckDeliveryRowCheckNumberInReferenceSystemUniqueStatus_ValueList";
        public const string FactualCheckDeliveryRowCheckNumberOnDocumentStatus = "FactualCheckDeliveryRowCheckNumberOnDocumentStatus_ValueList";
        public const string FactualCheckDeliveryRowCheckQuantityStatus = "FactualCheckDeliveryRowCheckQuantityStatus_ValueList";
        public const string FactualCheckDeliveryRowCheckRowmatchStatus = "FactualCheckDeliveryRowCheckRowmatchStatus_ValueList";
        public const string FactualCheckDeliveryRowCheckSenderStatus = "FactualCheckDeliveryRowCheckSenderStatus_ValueList";
        public const string FactualCheckDeliveryRowCheckUnitPriceAmountStatus = "FactualCheckDeliveryRowCheckUnitPriceAmountStatus_ValueList";
        public const string FactualCheckJobNumberCheckAmountStatus = "FactualCheckJobNumberCheckAmountStatus_ValueList";
        public const string FactualCheckJobNumberCheckLockedStatus = "FactualCheckJobNumberCheckLockedStatus_ValueList";
        public const string FactualCheckJobNumberCheckNumberInReferenceSystemUniqueStatus = "FactualCheckJobNumberCheckNumberInReferenceSystemUniqueStatus_ValueList";
        public const string FactualCheckJobNumberCheckNumberOnDocumentStatus = "FactualCheckJobNumberCheckNumberOnDocumentStatus_ValueList";
        public const string FactualCheckJobNumberCheckRowmatchStatus = "FactualCheckJobNumberCheckRowmatchStatus_ValueList";
        public const string FactualCheckJobNumberCheckSenderStatus = "FactualCheckJobNumberCheckSenderStatus_ValueList";
        public const string FactualCheckJobNumberCheckServicePeriodStatus = "FactualCheckJobNumberCheckServicePeriodStatus_ValueList";
        public const string FactualCheckJobNumberRowCheckAmountStatus = "FactualCheckJobNumberRowCheckAmountStatus_ValueList";
        public const string FactualCheckJobNumberRowCheckLockedStatus = "FactualCheckJobNumberRowCheckLockedStatus_ValueList";
        public const string FactualCheckJobNumberRowCheckNumberInReferenceSystemUniqueStatus = "FactualCheckJobNumberRowCheckNumberInReferenceSystemUniqueStatus_ValueList";
        public const string FactualCheckJobNumberRowCheckNumberOnDocumentStatus = "FactualCheckJobNumberRowCheckNumberOnDocumentStatus_ValueList";
        public const string FactualCheckJobNumberRowCheckQuantityStatus = "FactualCheckJobNumberRowCheckQuantityStatus_ValueList";
        public const string FactualCheckJobNumberRowCheckRowmatchStatus = "FactualCheckJobNumberRowCheckRowmatchStatus_ValueList";
        public const string FactualCheckJobNumberRowCheckSenderStatus = "FactualCheckJobNumberRowCheckSenderStatus_ValueList";
        public const string FactualCheckJobNumberRowCheckServicePeriodStatus = "FactualCheckJobNumberRowCheckServicePeriodStatus_ValueList";
        public const string FactualCheckJobNumberRowCheckUnitPriceAmountStatus = "FactualCheckJobNumberRowCheckUnitPriceAmountStatus_ValueList";
        public const string FactualCheckOrderCheckAmountStatus = "FactualCheckOrderCheckAmountStatus_ValueList";
        public const string FactualCheckOrderCheckLockedStatus = "FactualCheckOrderCheckLockedStatus_ValueList";
        public const string FactualCheckOrderCheckNumberInReferenceSystemUniqueStatus = "FactualCheckOrderCheckNumberInReferenceSystemUniqueStatus_ValueList";
        public const string FactualCheckOrderCheckNumberOnDocumentStatus = "FactualCheckOrderCheckNumberOnDocumentStatus_ValueList";
        public const string FactualCheckOrderCheckRowmatchStatus = "FactualCheckOrderCheckRowmatchStatus_ValueList";
        public const string FactualCheckOrderCheckSenderStatus = "FactualCheckOrderCheckSenderStatus_ValueList";
        public const string FactualCheckOrderCheckServicePeriodStatus = "FactualCheckOrderCheckServicePeriodStatus_ValueList";
        public const string FactualCheckOrderRowCheckAmountStatus = "FactualCheckOrderRowCheckAmountStatus_ValueList";
        public const string FactualCheckOrderRowCheckLockedStatus = "FactualCheckOrderRowCheckLockedStatus_ValueList";
        public const string FactualCheckOrderRowCheckNumberInReferenceSystemUniqueStatus = "FactualCheckOrderRowCheckNumberInReferenceSystemUniqueStatus_ValueList";
        public const string FactualCheckOrderRowCheckNumberOnDocumentStatus = "FactualCheckOrderRowCheckNumberOnDocumentStatus_ValueList";
        public const string FactualCheckOrderRowCheckQuantityStatus = "FactualCheckOrderRowCheckQuantityStatus_ValueList";
        public const string FactualCheckOrderRowCheckRowmatchStatus = "FactualCheckOrderRowCheckRowmatchStatus_ValueList";
        public const string FactualCheckOrderRowCheckSenderStatus = "FactualCheckOrderRowCheckSenderStatus_ValueList";
        public const string FactualCheckOrderRowCheckServicePeriodStatus = "FactualCheckOrderRowCheckServicePeriodStatus_ValueList";
        public const string FactualCheckOrderRowCheckUnitPriceAmountStatus = "FactualCheckOrderRowCheckUnitPriceAmountStatus_ValueList";
        public const string FactualCheckStatus = "FactualCheckStatus_ValueList";
        public const string FormalCheckStatus = "FormalCheckStatus_ValueList";
        /// <summary>
        /// Geschäftskennzeichen holds "AccountingBusinessKey_ValueList", so a search for the German
        /// word as a value finds nothing.
        /// </summary>
        public const string Geschäftskennzeichen = "AccountingBusinessKey_ValueList";
        public const string HouseholdServiceType = "HouseholdServiceType_ValueList";
        public const string IgnoreInExport = "IgnoreInExport_ValueList";
        public const string JobNumber = "JobNumber_ValueList";
        public const string JobPositionData = "JobPositionData_ValueList";
        public const string JobReference1 = "JobReference1_ValueList";
        public const string JobReference2 = "JobReference2_ValueList";
        public const string JobReference3 = "JobReference3_ValueList";
        public const string Kostenstelle = "Kostenstelle_ValueList";
        public const string Kostenträger = "Kostenträger_ValueList";
        public const string KreditorenSachkonten = "KreditorenSachkonten_ValueList";
        /// <summary>
        /// The value here, "SupplierWorkflowStepUsers_ValueList", does not follow the identifier;
        /// comparisons must use the value.
        /// </summary>
        public const string KreditorenWorkflowUser = "SupplierWorkflowStepUsers_ValueList";
        public const string KreditorGlnNummer = "KreditorGlnNummer_ValueList";
        public const string KreditorPaymentCondition = "KreditorPaymentCondition_ValueList";
        public const string KreditorTaxCodes = "KreditorTaxCodes_ValueList";
        /// <summary>
        /// Lieferscheinnummer and DeliveryNoteNumber hold the same string, so either identifier
        /// selects the same list.
        /// </summary>
        public const string Lieferscheinnummer = "DeliveryNoteNumber_ValueList";
        public const string MainJobNumber1 = "MainJobNumber1_ValueList";
        public const string MainJobNumber2 = "MainJobNumber2_ValueList";
        public const string MainJobNumber3 = "MainJobNumber3_ValueList";
        public const string Mengeneinheit = "Mengeneinheit_ValueList";
        public const string OrderPositionData = "OrderPositionData_ValueList";
        public const string Owner = "Owner_ValueList";
        public const string PersonalAccount = "PersonalAccount_ValueList";
        public const string PostingCategory = "PostingCategory_ValueList";
        public const string Projekt = "Projekt_ValueList";
        /// <summary>
        /// Prüfstatus holds "CheckStatus_ValueList", an English value under a German identifier.
        /// </summary>
        public const string Prüfstatus = "CheckStatus_ValueList";
        /// <summary>
        /// RecCountry expands to "ReceiverCountry_ValueList" in its value, not to its own
        /// identifier.
        /// </summary>
        public const string RecCountry = "ReceiverCountry_ValueList";
        public const string ReceiverOfGoods = "ReceiverOfGoods_ValueList";
        public const string ReceiverOfInvoice = "ReceiverOfInvoice_ValueList";
        public const string ReceiverOrganizationvalreZa2 = "ReceiverOrganizationvalreZa2_ValueList";
        public const string ReceiverOrganizationvalreZa3 = "ReceiverOrganizationvalreZa3_ValueList";
        public const string ReceiverOrganizationvalreZa4 = "ReceiverOrganizationvalreZa4_ValueList";
        public const string ReceiverOrganizationvalreZa5 = "ReceiverOrganizationvalreZa5_ValueList";
        public const string ReceiverOrganizationvalreZa6 = "ReceiverOrganizationvalreZa6_ValueList";
        public const string ReceiverOrganizationvalreZa7 = "ReceiverOrganizationvalreZa7_ValueList";
        public const string ReceiverVatIdFromDbFoundOnDocument = "ReceiverVatIdFromDbFoundOnDocument_ValueList";
        public const string RentalUnit = "RentalUnit_ValueList";
        public const string Sachkonto = "Sachkonto_ValueList";
        public const string SenderBankDataFromDbFoundOnDocument = "SenderBankDataFromDbFoundOnDocument_ValueList";
        public const string SenderCheckedMissingIbanOnDocument = "SenderCheckedMissingIbanOnDocument_ValueList";
        public const string SenderCheckedWrongIbanInDatabase = "SenderCheckedWrongIbanInDatabase_ValueList";
        public const string SenderGroup = "SenderGroup_ValueList";
        /// <summary>
        /// This value contains a space before "_ValueList", and ordinal comparison keeps that space
        /// significant. The same holds for the SenderTaxId and SenderVatId constants just below.
        /// </summary>
        public const string SenderIbanFromDbFoundOnDocument = "SenderIbanFromDbFoundOnDocument _ValueList";
        public const string SenderOfGoods = "SenderOfGoods_ValueList";
        public const string SenderTaxIdFromDbFoundOnDocument = "SenderTaxIdFromDbFoundOnDocument _ValueList";
        public const string SenderVatIdFromDbFoundOnDocument = "SenderVatIdFromDbFoundOnDocument _ValueList";
        public const string Servicecode = "Servicecode_ValueList";
        /// <summary>
        /// The value contains spaces ("Soll und Haben_ValueList"), so it must be passed with the
        /// spaces kept.
        /// </summary>
        public const string SollUndHaben = "Soll und Haben_ValueList";
        public const string StartApprovalWorkflow = "StartApprovalWorkflow_ValueList";
        /// <summary>
        /// The three StatusDes constants hold English values: JobNumberCheckStatus,
        /// OrderCheckStatus and DeliveryCheckStatus.
        /// </summary>
        public const string StatusDesAuftragsabgleichs = "JobNumberCheckStatus_ValueList";
        public const string StatusDesBestellabgleichs = "OrderCheckStatus_ValueList";
        public const string StatusDesLieferabgleichs = "DeliveryCheckStatus_ValueList";
        public const string Steuerschlüssel = "Steuerschlüssel_ValueList";
        /// <summary>
        /// These three tax-key values contain a space before the number, while the StSteuer
        /// constants below use "StSchlüssel" with no space. They are therefore six distinct
        /// strings, not aliases of one another.
        /// </summary>
        public const string SteuerSchlüssel0 = "Steuerschlüssel 0_ValueList";
        public const string Steuerschlüssel19 = "Steuerschlüssel 19_ValueList";
        public const string Steuerschlüssel7 = "Steuerschlüssel 7_ValueList";
        public const string StSteuerSchlüssel0 = "StSchlüssel0_ValueList";
        public const string StSteuerschlüssel19 = "StSchlüssel19_ValueList";
        public const string StSteuerschlüssel7 = "StSchlüssel7_ValueList";
        public const string SupplierCostCentre1 = "SupplierCostCentre1_ValueList";
        public const string SupplierCostCentre2 = "SupplierCostCentre2_ValueList";
        public const string SupplierCostObject = "SupplierCostObject_ValueList";
        public const string SupplierProject = "SupplierProject_ValueList";
        public const string SupplierSubDoctype = "SupplierSubDoctype_ValueList";
        public const string Tenant = "Tenant_ValueList";
        public const string TransactionType = "TransactionType_ValueList";
        public const string TransportEquipment = "TransportEquipment_ValueList";
        /// <summary>
        /// Unterdokumenttyp holds "SubDoctype_ValueList", and Zeilenkategorie further down holds
        /// "LineCategory_ValueList".
        /// </summary>
        public const string Unterdokumenttyp = "SubDoctype_ValueList";
        public const string Währung = "Währung_ValueList";
        public const string WorkflowAccessGroup = "WorkflowAccessGroup_ValueList";
        public const string WorkflowStep1State = "WorkflowStep1State_ValueList";
        public const string WorkflowStep2State = "WorkflowStep2State_ValueList";
        public const string WorkflowStep3State = "WorkflowStep3State_ValueList";
        public const string WorkflowStep4State = "WorkflowStep4State_ValueList";
        public const string WorkflowStep5State = "WorkflowStep5State_ValueList";
        public const string WorkflowStep1User = "WorkflowStep1User_ValueList";
        public const string WorkflowStep2User = "WorkflowStep2User_ValueList";
        public const string WorkflowStep3User = "WorkflowStep3User_ValueList";
        public const string WorkflowStep4User = "WorkflowStep4User_ValueList";
        public const string WorkflowStep5User = "WorkflowStep5User_ValueList";
        public const string Zahlungskonditionen = "Zahlungskonditionen_ValueList";
        public const string Zeilenkategorie = "LineCategory_ValueList";
        /// <summary>
        /// From here, the English identifiers reuse values already defined above: PostingAccount
        /// equals Sachkonto, TaxRateKey equals Steuerschlüssel, Project equals Projekt, CostCentre
        /// equals Kostenstelle, CostObject equals Kostenträger, and SupplierPaymentCondition equals
        /// Zahlungskonditionen.
        /// </summary>
        public const string PostingAccount = "Sachkonto_ValueList";
        public const string TaxRateKey = "Steuerschlüssel_ValueList";
        public const string Project = "Projekt_ValueList";
        public const string CostCentre = "Kostenstelle_ValueList";
        public const string CostObject = "Kostenträger_ValueList";
        public const string SupplierPaymentCondition = "Zahlungskonditionen_ValueList";
        /// <summary>
        /// The same string as Bestellnummer. OrderNoPosition on the next line is a separate value.
        /// </summary>
        public const string OrderNo = "OrderNo_ValueList";
        public const string OrderNoPosition = "OrderNoPosition_ValueList";
        public const string DeliveryNoteNumber = "DeliveryNoteNumber_ValueList";
        /// <summary>
        /// This value is also one of the entries excluded by
        /// ShouldSetDatabaseSearchCacheGroupResultsByKey.
        /// </summary>
        public const string Tickets = "ActivityNumber_ValueList";
    }

    /// <summary>
    /// An immutable pair of row key and client id that can serve as a dictionary or set key. Two
    /// instances are equal only when both Key (ordinal string equality) and ClientId match.
    /// </summary>
    public class ValueListRowIdentifier : IEquatable<ValueListRowIdentifier> {
        public ValueListRowIdentifier(string key, int clientId) {
            this.Key = key;
            this.ClientId = clientId;
        }
        public string Key { get; }
        public int ClientId { get; }
        /// <summary>
        /// A null argument yields false. The == here is a reference check, because the type defines
        /// no operator overload.
        /// </summary>
        public bool Equals(ValueListRowIdentifier other) {
            if (other == null) { return false; }
            return (this.Key == other.Key && this.ClientId == other.ClientId);
        }

        /// <summary>
        /// An object of any other type becomes null through the as cast, so it compares unequal
        /// instead of throwing.
        /// </summary>
        public override bool Equals(object obj) {
            return this.Equals(obj as ValueListRowIdentifier);
        }

        /// <summary>
        /// XORs the key's string hash with the client id, so equal instances produce equal hashes.
        /// For example, the same key with client 5 on both sides gives the same value. Key must be
        /// non-null here, because its hash is taken directly.
        /// </summary>
        public override int GetHashCode() {
            return this.Key.GetHashCode() ^ this.ClientId.GetHashCode();
        }

        /// <summary>
        /// Produces text such as "Key: abc, ClientId: 5"; nameof supplies the labels.
        /// </summary>
        public override string ToString() {
            return $"{nameof(this.Key)}: {this.Key}, {nameof(this.ClientId)}: {this.ClientId}";
        }
    }

    /// <summary>
    /// A value-list column made of an id, a name and a positional index. Edits to the name or index
    /// raise a private change flag, which has no public getter and is copied and compared only by
    /// WriteDataTo and CompareTo.
    /// </summary>
    [Serializable]
    public class ValueListColumn : ICloneable {

        #region Fields

        private int id;
        private string columnName;
        private int columnIndex;
        /// <summary>
        /// Under the runtime's binary serialization, this flag and the state are not written. A
        /// deserialized column therefore holds false and the enum's zero value, not whatever the
        /// field initializer gave.
        /// </summary>
        [NonSerialized]
        private bool hasChanged;
        [NonSerialized]
        private ValueListElementDataState state = ValueListElementDataState.Unknown;

        #endregion

        #region Properties

        /// <summary>
        /// Assigning Id does not raise the change flag; only the name and index setters do.
        /// </summary>
        public int Id {
            get { return this.id; }
            set { this.id = value; }
        }
        /// <summary>
        /// A plain field: setting it does not touch the change flag.
        /// </summary>
        public ValueListElementDataState State {
            get { return this.state; }
            set { this.state = value; }
        }
        /// <summary>
        /// Every assignment marks the column as changed, even when the new name equals the old one.
        /// </summary>
        public string ColumnName {
            get { return this.columnName; }
            set {
                this.columnName = value;
                this.hasChanged = true;
            }
        }
        /// <summary>
        /// A read-only view of the same field that ColIndex reads and writes.
        /// </summary>
        public int ColumnIndex { get { return this.columnIndex; } }
        /// <summary>
        /// The writable index. Setting it, like setting ColumnName, marks the column changed.
        /// </summary>
        public int ColIndex {
            get { return this.columnIndex; }
            set {
                this.columnIndex = value;
                this.hasChanged = true;
            }
        }
        #endregion

        /// <summary>
        /// Id and index start at -1 and the change flag is off. State keeps its initializer value
        /// of Unknown.
        /// </summary>
        public ValueListColumn() {
            this.id = -1;
            this.hasChanged = false;
            this.columnIndex = -1;
        }


        /// <summary>
        /// Checks for equality and returns a bool; it does not order columns. The change flag and
        /// state count as well, so two columns with the same name and index but different edit
        /// history are unequal.
        /// </summary>
        public bool CompareTo(ValueListColumn other) {
            if (other == null) return false;
            if (other.ColIndex != this.ColIndex) return false;
            if (other.columnIndex != this.columnIndex) return false;
            if (other.columnName != this.columnName) return false;
            if (other.hasChanged != this.hasChanged) return false;
            if (other.id != this.Id) return false;
            if (other.state != this.state) return false;
            return true;
        }

        /// <summary>
        /// A freshly built column receives every field through WriteDataTo, so CompareTo between
        /// the clone and its source returns true.
        /// </summary>
        public object Clone() {
            ValueListColumn clone = new ValueListColumn();
            WriteDataTo(clone);
            return clone;
        }
        /// <summary>
        /// Copies every field into an existing column, overwriting what it held.
        /// </summary>
        public void WriteDataTo( ValueListColumn other ) {
            // Setting ColIndex raises the target's change flag as a side effect. The later
            // assignment of hasChanged therefore has to stay after this line to restore the
            // source's flag. If it moved earlier, every copy would end up marked as changed.
            other.ColIndex = this.ColIndex;
            other.columnIndex= this.columnIndex;
            other.columnName = this.columnName;
            other.hasChanged = this.hasChanged;
            other.id = this.id;
            other.state = this.state;
        }

        /// <summary>
        /// Shows the name and index only. Id and state are omitted.
        /// </summary>
        public override string ToString() {
            return $"ColumnName: {this.columnName}, ColumnIndex: {this.columnIndex}";
        }
    }

    /// <summary>
    /// One value-list row. It holds cell contents keyed by column index, plus group membership and
    /// per-supplier match records. Matches are never taken out of the dictionary; RemoveMatch only
    /// sets their state to Delete, and GetMatch and GetMatches skip those entries.
    /// </summary>
    [Serializable]
    public class ValueListRow : ICloneable {

        #region Nested types

        /// <summary>
        /// Only three distinct values exist: AllRows, OnlyGroupRows and OnlyNonGroupRows. Every
        /// other member is an alias of one of them. Because of that, converting a value to text may
        /// yield any alias that shares it, and a switch cannot use two aliases of one value as
        /// separate cases.
        /// </summary>
        public enum ValueListRowGroupLoadType {
            AllRows, OnlyGroupRows, OnlyNonGroupRows,
            /// <summary>
            /// For example, None, LoadAll and Normal are all equal to AllRows, and OnlyItems equals
            /// OnlyNonGroupRows.
            /// </summary>
            None = AllRows, OnlyGroups = OnlyGroupRows, OnlyItems = OnlyNonGroupRows, LoadAll = AllRows,
            AllGroups = AllRows, NoGroup = AllRows, OnlyGroup = OnlyGroupRows, OnlyValue = OnlyNonGroupRows,
            Normal = AllRows,
            Active = AllRows,
            AllExceptDeleted = AllRows,
            IncludeGroupRows = AllRows,
            DefaultOnly = OnlyNonGroupRows,
            OnlyIdentifier = OnlyGroupRows,
            AllRowsMultidimensional = AllRows,
            WithAttributes = AllRows,
            // used by the validation core (044)
            WithoutGroups = OnlyNonGroupRows,
            // used by the learning services (030): no group filter
            All = AllRows,
            NoGroupLoad = AllRows,
            // used by the learning services (030)
            ActiveRows = AllRows,
            BoundByGroup = AllRows,
            Data = AllRows,
            DistinctByValue = AllRows,
            GroupedRowsOnly = OnlyGroupRows,
            ReplaceGrouped = AllRows,
            SkipFirstRow = AllRows,
            // used by the Quanetro scripts (099): the group rows alone, and the group rows with their own rows
            Self = OnlyGroupRows,
            GroupSelfRows = AllRows
        }

        #endregion

        #region Fields

            /// <summary>
            /// Starts at -1 in the constructor.
            /// </summary>
            private int _id;
            private Dictionary<int, object> _values; //contains the cell contents,
                                                     //Key must correspond to a ColumnIndex of the current ValueList
            private int _supplierId;
            private int _clientId;
            /// <summary>
            /// Neither the state nor the match dictionary is written by binary serialization, so
            /// both come back as default values, not as the constructor's values.
            /// </summary>
            [NonSerialized]
            private ValueListElementDataState _state;
            [NonSerialized]
            private Dictionary<int, ValueListValueMatch> _matches;

        #endregion

        #region Properties

            public int Id {
                get { return this._id; }
                set { this._id = value; }
            }
            /// <summary>
            /// Direct access returns every entry, including those marked Delete. Use GetMatch or
            /// GetMatches to leave those out.
            /// </summary>
            public Dictionary<int, ValueListValueMatch> Matches {
                get { return this._matches; }
                set { this._matches = value; }
            }
            public int ClientId {
                get {
                    return this._clientId;
                }
                set {
                    this._clientId = value;
                }
            }
            /// <summary>
            /// Set to -1 by the constructor. IsGroup on the next line starts false.
            /// </summary>
            public int GroupId { get; set; }
            public bool IsGroup { get; set; }
            /// <summary>
            /// The setter may replace the dictionary with another one or with null. CompareTo and
            /// WriteDataTo both handle a null dictionary.
            /// </summary>
            public Dictionary<int, object> Values {
                get { return this._values; }
                set { this._values = value; }
            }
            public ValueListElementDataState State {
                get { return this._state; }
                set { this._state = value; }
            }

        #endregion

        /// <summary>
        /// Starts with id -1, state None, empty value and match dictionaries, and no group.
        /// </summary>
        public ValueListRow() {
            this._id = -1;
            this._values = new Dictionary<int, object>();
            this._state = ValueListElementDataState.None;
            this._matches = new Dictionary<int, ValueListValueMatch>();
            this.IsGroup = false;
            this.GroupId = -1;
        }


        /// <summary>
        /// Returns the supplier's match only if it exists and is not marked Delete; otherwise it
        /// returns null. For example, after RemoveMatch(7), GetMatch(7) gives null although the
        /// entry is still stored.
        /// </summary>
        public ValueListValueMatch GetMatch(int supplierId) {
            if (this._matches.ContainsKey(supplierId) && this._matches[supplierId].State != ValueListElementDataState.Delete) {
                return this._matches[supplierId];
            }
            return null;
        }
        /// <summary>
        /// Builds a new list each time, holding only the entries whose state is not Delete.
        /// </summary>
        public List<ValueListValueMatch> GetMatches() {
            return this._matches.Values.Where(v => v.State != ValueListElementDataState.Delete).ToList();
        }
        /// <summary>
        /// Requires a non-null match with a positive SupplierId. A zero or negative id raises
        /// ArgumentNullException as well.
        /// </summary>
        public void AddMatch(ValueListValueMatch match) {
            if (match == null) throw new ArgumentNullException("match");
            if (match.SupplierId <= 0) throw new ArgumentNullException("match");
            // Dictionary.Add throws if the supplier already has an entry, even one marked Delete.
            // Re-adding a removed supplier therefore fails unless the stored entry is changed
            // directly.
            this._matches.Add(match.SupplierId, match);
        }
        /// <summary>
        /// Creates a match and fills it. Because a new match starts as Insert, the three setters
        /// leave it as Insert.
        /// </summary>
        public void AddMatch(int supplierId, int matched, int correct) {
            if (supplierId <= 0) throw new ArgumentNullException("supplierId");
            ValueListValueMatch match = new ValueListValueMatch();
            match.Matched = matched;
            match.MatchedCorrect = correct;
            match.SupplierId = supplierId;
            this._matches.Add(supplierId, match);
        }
        /// <summary>
        /// Marks the given object as Delete without checking that it belongs to this row.
        /// </summary>
        public void RemoveMatch(ValueListValueMatch match) {
            if (match == null) throw new ArgumentNullException("match");
            match.State = ValueListElementDataState.Delete;
        }
        /// <summary>
        /// Looks the supplier up by key. A supplier with no entry raises KeyNotFoundException from
        /// the indexer.
        /// </summary>
        public void RemoveMatch(int supplierId) {
            if (supplierId <= 0) throw new ArgumentNullException("supplierId");
            this._matches[supplierId].State = ValueListElementDataState.Delete;
        }

                        
        /// <summary>
        /// Checks for equality and returns a bool. It compares the scalar fields and the cell
        /// contents, but not Matches, so rows that differ only in their matches count as equal.
        /// </summary>
        public bool CompareTo(ValueListRow other) {
            if (other == null) return false;
            if (other._id != this._id) return false;
            if (other._state != this._state) return false;
            if (other._supplierId != this._supplierId) return false;
            if (other._clientId != this._clientId) return false;
            if (other.GroupId != this.GroupId) return false;
            if (other.IsGroup != this.IsGroup) return false;
            // If exactly one side has a null value dictionary, the rows differ; if both are null,
            // they are equal on this point.
            if (this._values == null && other._values != null) return false;
            if (this._values != null && other._values == null) return false;
            if (this._values != null) {
                if (other._values == null) return false;

                if (this._values.Count != other._values.Count) return false;
                foreach (KeyValuePair<int, object> de in this._values) {
                    if (!other._values.ContainsKey(de.Key)) return false;
                    // Cells are compared with object.Equals on the boxed values. For example, a
                    // cell holding the int 1 differs from one holding the long 1, and two distinct
                    // mutable objects differ unless their type overrides Equals.
                    if (!object.Equals(other._values[de.Key], de.Value)) return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The clone starts with a fresh, empty match dictionary, and WriteDataTo does not copy
        /// matches, so a clone has no matches.
        /// </summary>
        public object Clone() {
            ValueListRow clone = new ValueListRow();
            WriteDataTo(clone);
            return clone;
        }
        /// <summary>
        /// Copies scalars and cell contents into the target; matches are left untouched.
        /// </summary>
        public void WriteDataTo(ValueListRow target) {
            if (target == null) throw new ArgumentNullException("target");

            target._id = this._id;
            target._state = this._state;
            target._supplierId = this._supplierId;
            target._clientId = this._clientId;
            target.GroupId = this.GroupId;
            target.IsGroup = this.IsGroup;
            // When the source has no value dictionary, the target keeps whatever dictionary it
            // already had.
            if (this._values != null) {
                target._values = new Dictionary<int, object>();
                foreach (KeyValuePair<int, object> de in this._values) {
                    // The dictionary is new, but each cell object is the same reference as in the
                    // source. Mutating a cell object therefore shows up in both rows.
                    target._values.Add(de.Key, de.Value);
                }
            }
        }

        public override string ToString() {
            return $"ID: {this._id}";
        }


        /// <summary>
        /// Adds or overwrites the cell at that column index and returns this row, so calls can be
        /// chained.
        /// </summary>
        public ValueListRow SetCellValue(int textColumnIndex, string description) {
            this.Values[textColumnIndex] = description;
            return this;
        }
        /// <summary>
        /// A missing column sets value to null instead of throwing. The row is returned for
        /// chaining.
        /// </summary>
        public ValueListRow GetCellValue(int textColumnIndex, out object value) {
            this.Values.TryGetValue(textColumnIndex, out value);
            return this;
        }
        /// <summary>
        /// Reads from the row passed in, not from this instance, and returns null when that row has
        /// no cell for the index.
        /// </summary>
        public object GetCellValue(int textColumnIndex, ValueListRow row) {
            object value;
            row.GetCellValue(textColumnIndex, out value);
            return value;
        }
    }

    /// <summary>
    /// One supplier's match record for a row. Editing any of the three data properties moves the
    /// state to Update unless it is still Insert.
    /// </summary>
    [Serializable]
    public class ValueListValueMatch {

        private int id;
        private int supplierId;
        private int matched;
        private int matchedCorrect;
        /// <summary>
        /// The constructor replaces this Unknown with Insert.
        /// </summary>
        private ValueListElementDataState state = ValueListElementDataState.Unknown;

        public int Id {
            get { return this.id; }
            set { this.id = value; }
        }
        /// <summary>
        /// Changing the id does not re-key the row's match dictionary, which stays filed under the
        /// old supplier id.
        /// </summary>
        public int SupplierId {
            get { return this.supplierId; }
            set {
                this.supplierId = value;
                // Any state other than Insert, including Delete, becomes Update here. Editing a
                // removed match therefore brings it back into GetMatch and GetMatches.
                if (this.state != ValueListElementDataState.Insert) this.state = ValueListElementDataState.Update;
            }
        }
        public int Matched {
            get { return this.matched; }
            set {
                this.matched = value;
                if (this.state != ValueListElementDataState.Insert) this.state = ValueListElementDataState.Update;
            }
        }
        public int MatchedCorrect {
            get { return this.matchedCorrect; }
            set {
                this.matchedCorrect = value;
                if (this.state != ValueListElementDataState.Insert) this.state = ValueListElementDataState.Update;
            }
        }
        /// <summary>
        /// Assigning State directly is the only way to leave Insert. For example, after setting
        /// State to None, writing Matched changes it to Update.
        /// </summary>
        public ValueListElementDataState State {
            get { return this.state; }
            set { this.state = value; }
        }

        /// <summary>
        /// A new match has id -1 and supplier id -1, and it starts in Insert state.
        /// </summary>
        public ValueListValueMatch() {
            this.id = -1;
            this.state = ValueListElementDataState.Insert;
            this.supplierId = -1;
        }
    }
}
