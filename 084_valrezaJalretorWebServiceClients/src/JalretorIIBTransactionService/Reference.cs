namespace valreza.Jalretor.WebServiceClients.JalretorIIBTransactionService {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class IIBTransactionUsedFields: TransactionUsedFields {
        
        private string serialNumberField;
        
        private string iIBStatusField;
        
        private string generalStatusField;
        
        private string dateOfReceiptField;
        
        private string overrideIIBEntryByField;
        
        private string iIBEntryByField;
        
        private string lastChangedField;
        
        private string lastChangedByField;
        
        private string workflowTemplateField;
        
        private string inCirculationField;
        
        private string inCirculationPresetField;
        
        private string recognitionStateField;
        
        private string workflowStepTabField;
        
        private string workflowTabField;
        
        /// <remarks/>
        public string SerialNumber {
            get {
                return this.serialNumberField;
            }
            set {
                this.serialNumberField = value;
            }
        }
        
        /// <remarks/>
        public string IIBStatus {
            get {
                return this.iIBStatusField;
            }
            set {
                this.iIBStatusField = value;
            }
        }
        
        /// <remarks/>
        public string GeneralStatus {
            get {
                return this.generalStatusField;
            }
            set {
                this.generalStatusField = value;
            }
        }
        
        /// <remarks/>
        public string DateOfReceipt {
            get {
                return this.dateOfReceiptField;
            }
            set {
                this.dateOfReceiptField = value;
            }
        }
        
        /// <remarks/>
        public string OverrideIIBEntryBy {
            get {
                return this.overrideIIBEntryByField;
            }
            set {
                this.overrideIIBEntryByField = value;
            }
        }
        
        /// <remarks/>
        public string IIBEntryBy {
            get {
                return this.iIBEntryByField;
            }
            set {
                this.iIBEntryByField = value;
            }
        }
        
        /// <remarks/>
        public string LastChanged {
            get {
                return this.lastChangedField;
            }
            set {
                this.lastChangedField = value;
            }
        }
        
        /// <remarks/>
        public string LastChangedBy {
            get {
                return this.lastChangedByField;
            }
            set {
                this.lastChangedByField = value;
            }
        }
        
        /// <remarks/>
        public string WorkflowTemplate {
            get {
                return this.workflowTemplateField;
            }
            set {
                this.workflowTemplateField = value;
            }
        }
        
        /// <remarks/>
        public string InCirculation {
            get {
                return this.inCirculationField;
            }
            set {
                this.inCirculationField = value;
            }
        }
        
        /// <remarks/>
        public string InCirculationPreset {
            get {
                return this.inCirculationPresetField;
            }
            set {
                this.inCirculationPresetField = value;
            }
        }
        
        /// <remarks/>
        public string RecognitionState {
            get {
                return this.recognitionStateField;
            }
            set {
                this.recognitionStateField = value;
            }
        }
        
        /// <remarks/>
        public string WorkflowStepTab {
            get {
                return this.workflowStepTabField;
            }
            set {
                this.workflowStepTabField = value;
            }
        }
        
        /// <remarks/>
        public string WorkflowTab {
            get {
                return this.workflowTabField;
            }
            set {
                this.workflowTabField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(IIBTransactionUsedFields))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class TransactionUsedFields: ServiceDataUsedFields {
        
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
        
        private string numberOfAccrualPeriodsField;
        
        private string numberOfPeriodsField;
        
        private string accrualPeriodField;
        
        private string accrualPeriodFromField;
        
        private string accrualPeriodToField;
        
        private string accrualIntervalField;
        
        private string accrualAccountField;
        
        private string groupIssueField;
        
        private string keepSignField;
        
        private string filingTargetField;
        
        private string paymentConditionField;
        
        private string accountAssignmentTabField;
        
        private string dPRequestTabField;
        
        private string followerTransactionInfoTabField;
        
        /// <remarks/>
        public string TransactionType {
            get {
                return this.transactionTypeField;
            }
            set {
                this.transactionTypeField = value;
            }
        }
        
        /// <remarks/>
        public string TransDate {
            get {
                return this.transDateField;
            }
            set {
                this.transDateField = value;
            }
        }
        
        /// <remarks/>
        public string PostingPeriod {
            get {
                return this.postingPeriodField;
            }
            set {
                this.postingPeriodField = value;
            }
        }
        
        /// <remarks/>
        public string TransNumber {
            get {
                return this.transNumberField;
            }
            set {
                this.transNumberField = value;
            }
        }
        
        /// <remarks/>
        public string InternalTransNo {
            get {
                return this.internalTransNoField;
            }
            set {
                this.internalTransNoField = value;
            }
        }
        
        /// <remarks/>
        public string Ref {
            get {
                return this.refField;
            }
            set {
                this.refField = value;
            }
        }
        
        /// <remarks/>
        public string Currency {
            get {
                return this.currencyField;
            }
            set {
                this.currencyField = value;
            }
        }
        
        /// <remarks/>
        public string Rate {
            get {
                return this.rateField;
            }
            set {
                this.rateField = value;
            }
        }
        
        /// <remarks/>
        public string ArchiveKey {
            get {
                return this.archiveKeyField;
            }
            set {
                this.archiveKeyField = value;
            }
        }
        
        /// <remarks/>
        public string Barcode {
            get {
                return this.barcodeField;
            }
            set {
                this.barcodeField = value;
            }
        }
        
        /// <remarks/>
        public string AllowDuplicateBarcode {
            get {
                return this.allowDuplicateBarcodeField;
            }
            set {
                this.allowDuplicateBarcodeField = value;
            }
        }
        
        /// <remarks/>
        public string PostWithoutArchive {
            get {
                return this.postWithoutArchiveField;
            }
            set {
                this.postWithoutArchiveField = value;
            }
        }
        
        /// <remarks/>
        public string LedgerEntryNumber {
            get {
                return this.ledgerEntryNumberField;
            }
            set {
                this.ledgerEntryNumberField = value;
            }
        }
        
        /// <remarks/>
        public string EntryOn {
            get {
                return this.entryOnField;
            }
            set {
                this.entryOnField = value;
            }
        }
        
        /// <remarks/>
        public string EntryFrom {
            get {
                return this.entryFromField;
            }
            set {
                this.entryFromField = value;
            }
        }
        
        /// <remarks/>
        public string PostingOn {
            get {
                return this.postingOnField;
            }
            set {
                this.postingOnField = value;
            }
        }
        
        /// <remarks/>
        public string PostingFrom {
            get {
                return this.postingFromField;
            }
            set {
                this.postingFromField = value;
            }
        }
        
        /// <remarks/>
        public string SelectionTransNoUpdate {
            get {
                return this.selectionTransNoUpdateField;
            }
            set {
                this.selectionTransNoUpdateField = value;
            }
        }
        
        /// <remarks/>
        public string TransNumberIntern {
            get {
                return this.transNumberInternField;
            }
            set {
                this.transNumberInternField = value;
            }
        }
        
        /// <remarks/>
        public string BYTransNumberIntern {
            get {
                return this.bYTransNumberInternField;
            }
            set {
                this.bYTransNumberInternField = value;
            }
        }
        
        /// <remarks/>
        public string FreeTransNumber {
            get {
                return this.freeTransNumberField;
            }
            set {
                this.freeTransNumberField = value;
            }
        }
        
        /// <remarks/>
        public string TransactionDefaultKey {
            get {
                return this.transactionDefaultKeyField;
            }
            set {
                this.transactionDefaultKeyField = value;
            }
        }
        
        /// <remarks/>
        public string Origin {
            get {
                return this.originField;
            }
            set {
                this.originField = value;
            }
        }
        
        /// <remarks/>
        public string Stacknumber {
            get {
                return this.stacknumberField;
            }
            set {
                this.stacknumberField = value;
            }
        }
        
        /// <remarks/>
        public string IntegrationState {
            get {
                return this.integrationStateField;
            }
            set {
                this.integrationStateField = value;
            }
        }
        
        /// <remarks/>
        public string KeyOutstFiAccTrans {
            get {
                return this.keyOutstFiAccTransField;
            }
            set {
                this.keyOutstFiAccTransField = value;
            }
        }
        
        /// <remarks/>
        public string SilentConfirm {
            get {
                return this.silentConfirmField;
            }
            set {
                this.silentConfirmField = value;
            }
        }
        
        /// <remarks/>
        public string NumberOfAccrualPeriods {
            get {
                return this.numberOfAccrualPeriodsField;
            }
            set {
                this.numberOfAccrualPeriodsField = value;
            }
        }
        
        /// <remarks/>
        public string NumberOfPeriods {
            get {
                return this.numberOfPeriodsField;
            }
            set {
                this.numberOfPeriodsField = value;
            }
        }
        
        /// <remarks/>
        public string AccrualPeriod {
            get {
                return this.accrualPeriodField;
            }
            set {
                this.accrualPeriodField = value;
            }
        }
        
        /// <remarks/>
        public string AccrualPeriodFrom {
            get {
                return this.accrualPeriodFromField;
            }
            set {
                this.accrualPeriodFromField = value;
            }
        }
        
        /// <remarks/>
        public string AccrualPeriodTo {
            get {
                return this.accrualPeriodToField;
            }
            set {
                this.accrualPeriodToField = value;
            }
        }
        
        /// <remarks/>
        public string AccrualInterval {
            get {
                return this.accrualIntervalField;
            }
            set {
                this.accrualIntervalField = value;
            }
        }
        
        /// <remarks/>
        public string AccrualAccount {
            get {
                return this.accrualAccountField;
            }
            set {
                this.accrualAccountField = value;
            }
        }
        
        /// <remarks/>
        public string GroupIssue {
            get {
                return this.groupIssueField;
            }
            set {
                this.groupIssueField = value;
            }
        }
        
        /// <remarks/>
        public string KeepSign {
            get {
                return this.keepSignField;
            }
            set {
                this.keepSignField = value;
            }
        }
        
        /// <remarks/>
        public string FilingTarget {
            get {
                return this.filingTargetField;
            }
            set {
                this.filingTargetField = value;
            }
        }
        
        /// <remarks/>
        public string PaymentCondition {
            get {
                return this.paymentConditionField;
            }
            set {
                this.paymentConditionField = value;
            }
        }
        
        /// <remarks/>
        public string AccountAssignmentTab {
            get {
                return this.accountAssignmentTabField;
            }
            set {
                this.accountAssignmentTabField = value;
            }
        }
        
        /// <remarks/>
        public string DPRequestTab {
            get {
                return this.dPRequestTabField;
            }
            set {
                this.dPRequestTabField = value;
            }
        }
        
        /// <remarks/>
        public string FollowerTransactionInfoTab {
            get {
                return this.followerTransactionInfoTabField;
            }
            set {
                this.followerTransactionInfoTabField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(IIBTransactionUsedFields))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(TransactionUsedFields))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class ServiceDataUsedFields {
        
        private string keyField;
        
        private string addedFieldTabField;
        
        /// <remarks/>
        public string Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        /// <remarks/>
        public string AddedFieldTab {
            get {
                return this.addedFieldTabField;
            }
            set {
                this.addedFieldTabField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class SearchParameters {
        
        private ServiceDataUsedFields searchFieldsField;
        
        private string sortingField;
        
        private int maxLinesField;
        
        private bool maxLinesFieldSpecified;
        
        private string keyGreaterThanField;
        
        /// <remarks/>
        public ServiceDataUsedFields SearchFields {
            get {
                return this.searchFieldsField;
            }
            set {
                this.searchFieldsField = value;
            }
        }
        
        /// <remarks/>
        public string Sorting {
            get {
                return this.sortingField;
            }
            set {
                this.sortingField = value;
            }
        }
        
        /// <remarks/>
        public int MaxLines {
            get {
                return this.maxLinesField;
            }
            set {
                this.maxLinesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MaxLinesSpecified {
            get {
                return this.maxLinesFieldSpecified;
            }
            set {
                this.maxLinesFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string KeyGreaterThan {
            get {
                return this.keyGreaterThanField;
            }
            set {
                this.keyGreaterThanField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class Message {
        
        private string textField;
        
        private string titleField;
        
        private int objectIndexField;
        
        private bool objectIndexFieldSpecified;
        
        private int messageNumberField;
        
        private bool messageNumberFieldSpecified;
        
        private bool isErrorField;
        
        private bool isErrorFieldSpecified;
        
        private string keyStringField;
        
        /// <remarks/>
        public string Text {
            get {
                return this.textField;
            }
            set {
                this.textField = value;
            }
        }
        
        /// <remarks/>
        public string Title {
            get {
                return this.titleField;
            }
            set {
                this.titleField = value;
            }
        }
        
        /// <remarks/>
        public int ObjectIndex {
            get {
                return this.objectIndexField;
            }
            set {
                this.objectIndexField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ObjectIndexSpecified {
            get {
                return this.objectIndexFieldSpecified;
            }
            set {
                this.objectIndexFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int MessageNumber {
            get {
                return this.messageNumberField;
            }
            set {
                this.messageNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MessageNumberSpecified {
            get {
                return this.messageNumberFieldSpecified;
            }
            set {
                this.messageNumberFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool IsError {
            get {
                return this.isErrorField;
            }
            set {
                this.isErrorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsErrorSpecified {
            get {
                return this.isErrorFieldSpecified;
            }
            set {
                this.isErrorFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string KeyString {
            get {
                return this.keyStringField;
            }
            set {
                this.keyStringField = value;
            }
        }
    }
}
