namespace valreza.Jalretor.WebServiceClients.JalretorSettlement {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ChargingOffRow))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ProofOfSettlement))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Posting))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OI))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SettlementRow))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SettlementAccount))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Masterdata))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PostingNote))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FollowerTransactionInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DownPaymentRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OIData))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CAccData))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AccountAssignment))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Transaction))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Settlement))]
    public abstract class ServiceData {

        private string keyField;

        private AddedField[] addedFieldTabField;

        public string Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }

        public AddedField[] AddedFieldTab {
            get {
                return this.addedFieldTabField;
            }
            set {
                this.addedFieldTabField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://jalretor-software/webservices/")]
    public class AddedField {

        private string nameField;

        private ValueType typeField;

        private bool typeFieldSpecified;

        private string stringValueField;

        private int intValueField;

        private bool intValueFieldSpecified;

        private decimal decimalValueField;

        private bool decimalValueFieldSpecified;

        private System.DateTime dateTimeValueField;

        private bool dateTimeValueFieldSpecified;

        private string textField;

        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }

        public ValueType Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TypeSpecified {
            get {
                return this.typeFieldSpecified;
            }
            set {
                this.typeFieldSpecified = value;
            }
        }

        public string StringValue {
            get {
                return this.stringValueField;
            }
            set {
                this.stringValueField = value;
            }
        }

        public int IntValue {
            get {
                return this.intValueField;
            }
            set {
                this.intValueField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IntValueSpecified {
            get {
                return this.intValueFieldSpecified;
            }
            set {
                this.intValueFieldSpecified = value;
            }
        }

        public decimal DecimalValue {
            get {
                return this.decimalValueField;
            }
            set {
                this.decimalValueField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DecimalValueSpecified {
            get {
                return this.decimalValueFieldSpecified;
            }
            set {
                this.decimalValueFieldSpecified = value;
            }
        }

        public System.DateTime DateTimeValue {
            get {
                return this.dateTimeValueField;
            }
            set {
                this.dateTimeValueField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DateTimeValueSpecified {
            get {
                return this.dateTimeValueFieldSpecified;
            }
            set {
                this.dateTimeValueFieldSpecified = value;
            }
        }

        public string Text {
            get {
                return this.textField;
            }
            set {
                this.textField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://jalretor-software/webservices/")]
    public class Message {

        private string textField;

        private string titleField;

        private int objectIndexField;

        private bool objectIndexFieldSpecified;

        private int messageNumberField;

        private bool messageNumberFieldSpecified;

        private bool isErrorField;

        private bool isErrorFieldSpecified;

        private string keyStringField;

        public string Text {
            get {
                return this.textField;
            }
            set {
                this.textField = value;
            }
        }

        public string Title {
            get {
                return this.titleField;
            }
            set {
                this.titleField = value;
            }
        }

        public int ObjectIndex {
            get {
                return this.objectIndexField;
            }
            set {
                this.objectIndexField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ObjectIndexSpecified {
            get {
                return this.objectIndexFieldSpecified;
            }
            set {
                this.objectIndexFieldSpecified = value;
            }
        }

        public int MessageNumber {
            get {
                return this.messageNumberField;
            }
            set {
                this.messageNumberField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MessageNumberSpecified {
            get {
                return this.messageNumberFieldSpecified;
            }
            set {
                this.messageNumberFieldSpecified = value;
            }
        }

        public bool IsError {
            get {
                return this.isErrorField;
            }
            set {
                this.isErrorField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsErrorSpecified {
            get {
                return this.isErrorFieldSpecified;
            }
            set {
                this.isErrorFieldSpecified = value;
            }
        }

        public string KeyString {
            get {
                return this.keyStringField;
            }
            set {
                this.keyStringField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(TransactionUsedFields))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SettlementUsedFields))]
    public class ServiceDataUsedFields {

        private string keyField;

        private string addedFieldTabField;

        public string Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }

        public string AddedFieldTab {
            get {
                return this.addedFieldTabField;
            }
            set {
                this.addedFieldTabField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SettlementUsedFields))]
    public class TransactionUsedFields : ServiceDataUsedFields {

        private string transactionTypeField;

        private string transDateField;

        private string postingPeriodField;

        private string transNumberField;

        private string internalTransNoField;

        private string refField;

        private string currencyField;

        private string rateField;

        private string archiveKeyField;

        private string barcodeField;

        private string allowDuplicateBarcodeField;

        private string postWithoutArchiveField;

        private string ledgerEntryNumberField;

        private string entryOnField;

        private string entryOnAsTimestampField;

        private string entryFromField;

        private string postingOnField;

        private string postingFromField;

        private string selectionTransNoUpdateField;

        private string transNumberInternField;

        private string bYTransNumberInternField;

        private string freeTransNumberField;

        private string transactionDefaultKeyField;

        private string originField;

        private string stacknumberField;

        private string integrationStateField;

        private string keyOutstFiAccTransField;

        private string silentConfirmField;

        private string groupIssueField;

        private string keepSignField;

        private string accountAssignmentTabField;

        private string dPRequestTabField;

        private string followerTransactionInfoTabField;

        public string TransactionType {
            get {
                return this.transactionTypeField;
            }
            set {
                this.transactionTypeField = value;
            }
        }

        public string TransDate {
            get {
                return this.transDateField;
            }
            set {
                this.transDateField = value;
            }
        }

        public string PostingPeriod {
            get {
                return this.postingPeriodField;
            }
            set {
                this.postingPeriodField = value;
            }
        }

        public string TransNumber {
            get {
                return this.transNumberField;
            }
            set {
                this.transNumberField = value;
            }
        }

        public string InternalTransNo {
            get {
                return this.internalTransNoField;
            }
            set {
                this.internalTransNoField = value;
            }
        }

        public string Ref {
            get {
                return this.refField;
            }
            set {
                this.refField = value;
            }
        }

        public string Currency {
            get {
                return this.currencyField;
            }
            set {
                this.currencyField = value;
            }
        }

        public string Rate {
            get {
                return this.rateField;
            }
            set {
                this.rateField = value;
            }
        }

        public string ArchiveKey {
            get {
                return this.archiveKeyField;
            }
            set {
                this.archiveKeyField = value;
            }
        }

        public string Barcode {
            get {
                return this.barcodeField;
            }
            set {
                this.barcodeField = value;
            }
        }

        public string AllowDuplicateBarcode {
            get {
                return this.allowDuplicateBarcodeField;
            }
            set {
                this.allowDuplicateBarcodeField = value;
            }
        }

        public string PostWithoutArchive {
            get {
                return this.postWithoutArchiveField;
            }
            set {
                this.postWithoutArchiveField = value;
            }
        }

        public string LedgerEntryNumber {
            get {
                return this.ledgerEntryNumberField;
            }
            set {
                this.ledgerEntryNumberField = value;
            }
        }

        public string EntryOn {
            get {
                return this.entryOnField;
            }
            set {
                this.entryOnField = value;
            }
        }

        public string EntryOnAsTimestamp {
            get {
                return this.entryOnAsTimestampField;
            }
            set {
                this.entryOnAsTimestampField = value;
            }
        }

        public string EntryFrom {
            get {
                return this.entryFromField;
            }
            set {
                this.entryFromField = value;
            }
        }

        public string PostingOn {
            get {
                return this.postingOnField;
            }
            set {
                this.postingOnField = value;
            }
        }

        public string PostingFrom {
            get {
                return this.postingFromField;
            }
            set {
                this.postingFromField = value;
            }
        }

        public string SelectionTransNoUpdate {
            get {
                return this.selectionTransNoUpdateField;
            }
            set {
                this.selectionTransNoUpdateField = value;
            }
        }

        public string TransNumberIntern {
            get {
                return this.transNumberInternField;
            }
            set {
                this.transNumberInternField = value;
            }
        }

        public string BYTransNumberIntern {
            get {
                return this.bYTransNumberInternField;
            }
            set {
                this.bYTransNumberInternField = value;
            }
        }

        public string FreeTransNumber {
            get {
                return this.freeTransNumberField;
            }
            set {
                this.freeTransNumberField = value;
            }
        }

        public string TransactionDefaultKey {
            get {
                return this.transactionDefaultKeyField;
            }
            set {
                this.transactionDefaultKeyField = value;
            }
        }

        public string Origin {
            get {
                return this.originField;
            }
            set {
                this.originField = value;
            }
        }

        public string Stacknumber {
            get {
                return this.stacknumberField;
            }
            set {
                this.stacknumberField = value;
            }
        }

        public string IntegrationState {
            get {
                return this.integrationStateField;
            }
            set {
                this.integrationStateField = value;
            }
        }

        public string KeyOutstFiAccTrans {
            get {
                return this.keyOutstFiAccTransField;
            }
            set {
                this.keyOutstFiAccTransField = value;
            }
        }

        public string SilentConfirm {
            get {
                return this.silentConfirmField;
            }
            set {
                this.silentConfirmField = value;
            }
        }

        public string GroupIssue {
            get {
                return this.groupIssueField;
            }
            set {
                this.groupIssueField = value;
            }
        }

        public string KeepSign {
            get {
                return this.keepSignField;
            }
            set {
                this.keepSignField = value;
            }
        }

        public string AccountAssignmentTab {
            get {
                return this.accountAssignmentTabField;
            }
            set {
                this.accountAssignmentTabField = value;
            }
        }

        public string DPRequestTab {
            get {
                return this.dPRequestTabField;
            }
            set {
                this.dPRequestTabField = value;
            }
        }

        public string FollowerTransactionInfoTab {
            get {
                return this.followerTransactionInfoTabField;
            }
            set {
                this.followerTransactionInfoTabField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://jalretor-software/webservices/")]
    public class SettlementUsedFields : TransactionUsedFields {

        private string settlementNumberField;

        private string settlementDateField;

        private string settlementPeriodField;

        private string settlementCurrencyField;

        private string searchTransNoField;

        private string discountReferenceDateField;

        private string typeField;

        private string settlementAccountTabField;

        public string SettlementNumber {
            get {
                return this.settlementNumberField;
            }
            set {
                this.settlementNumberField = value;
            }
        }

        public string SettlementDate {
            get {
                return this.settlementDateField;
            }
            set {
                this.settlementDateField = value;
            }
        }

        public string SettlementPeriod {
            get {
                return this.settlementPeriodField;
            }
            set {
                this.settlementPeriodField = value;
            }
        }

        public string SettlementCurrency {
            get {
                return this.settlementCurrencyField;
            }
            set {
                this.settlementCurrencyField = value;
            }
        }

        public string SearchTransNo {
            get {
                return this.searchTransNoField;
            }
            set {
                this.searchTransNoField = value;
            }
        }

        public string DiscountReferenceDate {
            get {
                return this.discountReferenceDateField;
            }
            set {
                this.discountReferenceDateField = value;
            }
        }

        public string Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }

        public string SettlementAccountTab {
            get {
                return this.settlementAccountTabField;
            }
            set {
                this.settlementAccountTabField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://jalretor-software/webservices/")]
    public class ProofOfSettlement : ServiceData {

        private int iD_OIField;

        private bool iD_OIFieldSpecified;

        private int settlementWithField;

        private bool settlementWithFieldSpecified;

        private decimal amountField;

        private bool amountFieldSpecified;

        private decimal fCAmountField;

        private bool fCAmountFieldSpecified;

        private decimal rateField;

        private bool rateFieldSpecified;

        private string accountField;

        private string transTypeField;

        private System.DateTime transDateField;

        private bool transDateFieldSpecified;

        private string transNumberField;

        private string postingPeriodField;

        private int settlementOnField;

        private bool settlementOnFieldSpecified;

        private int settlementNoField;

        private bool settlementNoFieldSpecified;

        private bool iSSettlementListField;

        private bool iSSettlementListFieldSpecified;

        private bool automaticField;

        private bool automaticFieldSpecified;

        private System.DateTime dateField;

        private bool dateFieldSpecified;

        private string userField;

        public int ID_OI {
            get {
                return this.iD_OIField;
            }
            set {
                this.iD_OIField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ID_OISpecified {
            get {
                return this.iD_OIFieldSpecified;
            }
            set {
                this.iD_OIFieldSpecified = value;
            }
        }

        public int SettlementWith {
            get {
                return this.settlementWithField;
            }
            set {
                this.settlementWithField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SettlementWithSpecified {
            get {
                return this.settlementWithFieldSpecified;
            }
            set {
                this.settlementWithFieldSpecified = value;
            }
        }

        public decimal Amount {
            get {
                return this.amountField;
            }
            set {
                this.amountField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AmountSpecified {
            get {
                return this.amountFieldSpecified;
            }
            set {
                this.amountFieldSpecified = value;
            }
        }

        public decimal FCAmount {
            get {
                return this.fCAmountField;
            }
            set {
                this.fCAmountField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FCAmountSpecified {
            get {
                return this.fCAmountFieldSpecified;
            }
            set {
                this.fCAmountFieldSpecified = value;
            }
        }

        public decimal Rate {
            get {
                return this.rateField;
            }
            set {
                this.rateField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RateSpecified {
            get {
                return this.rateFieldSpecified;
            }
            set {
                this.rateFieldSpecified = value;
            }
        }

        public string Account {
            get {
                return this.accountField;
            }
            set {
                this.accountField = value;
            }
        }

        public string TransType {
            get {
                return this.transTypeField;
            }
            set {
                this.transTypeField = value;
            }
        }

        public System.DateTime TransDate {
            get {
                return this.transDateField;
            }
            set {
                this.transDateField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TransDateSpecified {
            get {
                return this.transDateFieldSpecified;
            }
            set {
                this.transDateFieldSpecified = value;
            }
        }

        public string TransNumber {
            get {
                return this.transNumberField;
            }
            set {
                this.transNumberField = value;
            }
        }

        public string PostingPeriod {
            get {
                return this.postingPeriodField;
            }
            set {
                this.postingPeriodField = value;
            }
        }

        public int SettlementOn {
            get {
                return this.settlementOnField;
            }
            set {
                this.settlementOnField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SettlementOnSpecified {
            get {
                return this.settlementOnFieldSpecified;
            }
            set {
                this.settlementOnFieldSpecified = value;
            }
        }

        public int SettlementNo {
            get {
                return this.settlementNoField;
            }
            set {
                this.settlementNoField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SettlementNoSpecified {
            get {
                return this.settlementNoFieldSpecified;
            }
            set {
                this.settlementNoFieldSpecified = value;
            }
        }

        public bool ISSettlementList {
            get {
                return this.iSSettlementListField;
            }
            set {
                this.iSSettlementListField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ISSettlementListSpecified {
            get {
                return this.iSSettlementListFieldSpecified;
            }
            set {
                this.iSSettlementListFieldSpecified = value;
            }
        }

        public bool Automatic {
            get {
                return this.automaticField;
            }
            set {
                this.automaticField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AutomaticSpecified {
            get {
                return this.automaticFieldSpecified;
            }
            set {
                this.automaticFieldSpecified = value;
            }
        }

        public System.DateTime Date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DateSpecified {
            get {
                return this.dateFieldSpecified;
            }
            set {
                this.dateFieldSpecified = value;
            }
        }

        public string User {
            get {
                return this.userField;
            }
            set {
                this.userField = value;
            }
        }
    }
}
