namespace valreza.Jalretor.WebServiceClients.JalretorTransaction {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.Web.Services;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1055.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(IIBTransactionUsedFields))]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class TransactionUsedFields : ServiceDataUsedFields {
        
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
        
        public string NumberOfAccrualPeriods {
            get {
                return this.numberOfAccrualPeriodsField;
            }
            set {
                this.numberOfAccrualPeriodsField = value;
            }
        }
        
        public string NumberOfPeriods {
            get {
                return this.numberOfPeriodsField;
            }
            set {
                this.numberOfPeriodsField = value;
            }
        }
        
        public string AccrualPeriod {
            get {
                return this.accrualPeriodField;
            }
            set {
                this.accrualPeriodField = value;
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1055.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class IIBTransactionUsedFields : TransactionUsedFields {
        
        private string serialNumberField;
        
        private string iIBStatusField;
        
        private string generalStatusField;
        
        private string dateOfReceiptField;
        
        private string iIBEntryByField;
        
        private string lastChangedField;
        
        private string lastChangedByField;
        
        private string workflowTemplateField;
        
        private string inCirculationField;
        
        private string workflowStepTabField;
        
        private string workflowTabField;
        
        public string SerialNumber {
            get {
                return this.serialNumberField;
            }
            set {
                this.serialNumberField = value;
            }
        }
        
        public string IIBStatus {
            get {
                return this.iIBStatusField;
            }
            set {
                this.iIBStatusField = value;
            }
        }
        
        public string GeneralStatus {
            get {
                return this.generalStatusField;
            }
            set {
                this.generalStatusField = value;
            }
        }
        
        public string DateOfReceipt {
            get {
                return this.dateOfReceiptField;
            }
            set {
                this.dateOfReceiptField = value;
            }
        }
        
        public string IIBEntryBy {
            get {
                return this.iIBEntryByField;
            }
            set {
                this.iIBEntryByField = value;
            }
        }
        
        public string LastChanged {
            get {
                return this.lastChangedField;
            }
            set {
                this.lastChangedField = value;
            }
        }
        
        public string LastChangedBy {
            get {
                return this.lastChangedByField;
            }
            set {
                this.lastChangedByField = value;
            }
        }
        
        public string WorkflowTemplate {
            get {
                return this.workflowTemplateField;
            }
            set {
                this.workflowTemplateField = value;
            }
        }
        
        public string InCirculation {
            get {
                return this.inCirculationField;
            }
            set {
                this.inCirculationField = value;
            }
        }
        
        public string WorkflowStepTab {
            get {
                return this.workflowStepTabField;
            }
            set {
                this.workflowStepTabField = value;
            }
        }
        
        public string WorkflowTab {
            get {
                return this.workflowTabField;
            }
            set {
                this.workflowTabField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1055.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class Workflow : ServiceData {
        
        private int templateField;
        
        private bool templateFieldSpecified;
        
        private string typeField;
        
        private int objectIDField;
        
        private bool objectIDFieldSpecified;
        
        private int nextActivityField;
        
        private bool nextActivityFieldSpecified;
        
        private bool editableField;
        
        private bool editableFieldSpecified;
        
        private WorkflowStep[] wFStepTabField;
        
        public int Template {
            get {
                return this.templateField;
            }
            set {
                this.templateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TemplateSpecified {
            get {
                return this.templateFieldSpecified;
            }
            set {
                this.templateFieldSpecified = value;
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
        
        public int ObjectID {
            get {
                return this.objectIDField;
            }
            set {
                this.objectIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ObjectIDSpecified {
            get {
                return this.objectIDFieldSpecified;
            }
            set {
                this.objectIDFieldSpecified = value;
            }
        }
        
        public int NextActivity {
            get {
                return this.nextActivityField;
            }
            set {
                this.nextActivityField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NextActivitySpecified {
            get {
                return this.nextActivityFieldSpecified;
            }
            set {
                this.nextActivityFieldSpecified = value;
            }
        }
        
        public bool Editable {
            get {
                return this.editableField;
            }
            set {
                this.editableField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EditableSpecified {
            get {
                return this.editableFieldSpecified;
            }
            set {
                this.editableFieldSpecified = value;
            }
        }
        
        public WorkflowStep[] WFStepTab {
            get {
                return this.wFStepTabField;
            }
            set {
                this.wFStepTabField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1055.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class WorkflowStep : ServiceData {
        
        private int workflowIDField;
        
        private bool workflowIDFieldSpecified;
        
        private int serialNumberField;
        
        private bool serialNumberFieldSpecified;
        
        private int activityField;
        
        private bool activityFieldSpecified;
        
        private string activityDesignationField;
        
        private string activityAbbreviationField;
        
        private string userField;
        
        private System.DateTime dateField;
        
        private bool dateFieldSpecified;
        
        private int stateField;
        
        private bool stateFieldSpecified;
        
        private string commentField;
        
        private string noteField;
        
        private bool finishedField;
        
        private bool finishedFieldSpecified;
        
        private System.DateTime changedField;
        
        private bool changedFieldSpecified;
        
        private System.DateTime originallyChangedAtField;
        
        private bool originallyChangedAtFieldSpecified;
        
        private string changedByField;
        
        private string guidField;
        
        private int object1IDField;
        
        private bool object1IDFieldSpecified;
        
        private string typeField;
        
        private bool isRelevantForUserField;
        
        private bool isRelevantForUserFieldSpecified;
        
        public int WorkflowID {
            get {
                return this.workflowIDField;
            }
            set {
                this.workflowIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool WorkflowIDSpecified {
            get {
                return this.workflowIDFieldSpecified;
            }
            set {
                this.workflowIDFieldSpecified = value;
            }
        }
        
        public int SerialNumber {
            get {
                return this.serialNumberField;
            }
            set {
                this.serialNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SerialNumberSpecified {
            get {
                return this.serialNumberFieldSpecified;
            }
            set {
                this.serialNumberFieldSpecified = value;
            }
        }
        
        public int Activity {
            get {
                return this.activityField;
            }
            set {
                this.activityField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ActivitySpecified {
            get {
                return this.activityFieldSpecified;
            }
            set {
                this.activityFieldSpecified = value;
            }
        }
        
        public string ActivityDesignation {
            get {
                return this.activityDesignationField;
            }
            set {
                this.activityDesignationField = value;
            }
        }
        
        public string ActivityAbbreviation {
            get {
                return this.activityAbbreviationField;
            }
            set {
                this.activityAbbreviationField = value;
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
        
        public int State {
            get {
                return this.stateField;
            }
            set {
                this.stateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StateSpecified {
            get {
                return this.stateFieldSpecified;
            }
            set {
                this.stateFieldSpecified = value;
            }
        }
        
        public string Comment {
            get {
                return this.commentField;
            }
            set {
                this.commentField = value;
            }
        }
        
        public string Note {
            get {
                return this.noteField;
            }
            set {
                this.noteField = value;
            }
        }
        
        public bool Finished {
            get {
                return this.finishedField;
            }
            set {
                this.finishedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FinishedSpecified {
            get {
                return this.finishedFieldSpecified;
            }
            set {
                this.finishedFieldSpecified = value;
            }
        }
        
        public System.DateTime Changed {
            get {
                return this.changedField;
            }
            set {
                this.changedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ChangedSpecified {
            get {
                return this.changedFieldSpecified;
            }
            set {
                this.changedFieldSpecified = value;
            }
        }
        
        public System.DateTime OriginallyChangedAt {
            get {
                return this.originallyChangedAtField;
            }
            set {
                this.originallyChangedAtField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OriginallyChangedAtSpecified {
            get {
                return this.originallyChangedAtFieldSpecified;
            }
            set {
                this.originallyChangedAtFieldSpecified = value;
            }
        }
        
        public string ChangedBy {
            get {
                return this.changedByField;
            }
            set {
                this.changedByField = value;
            }
        }
        
        public string Guid {
            get {
                return this.guidField;
            }
            set {
                this.guidField = value;
            }
        }
        
        public int Object1ID {
            get {
                return this.object1IDField;
            }
            set {
                this.object1IDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Object1IDSpecified {
            get {
                return this.object1IDFieldSpecified;
            }
            set {
                this.object1IDFieldSpecified = value;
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
        
        public bool IsRelevantForUser {
            get {
                return this.isRelevantForUserField;
            }
            set {
                this.isRelevantForUserField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsRelevantForUserSpecified {
            get {
                return this.isRelevantForUserFieldSpecified;
            }
            set {
                this.isRelevantForUserFieldSpecified = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1055.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PostingNote))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FollowerTransactionInfo))]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class Masterdata : ServiceData {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1055.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FollowerTransactionInfo))]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class PostingNote : Masterdata {
        
        private int postingNoField;
        
        private bool postingNoFieldSpecified;
        
        public int PostingNo {
            get {
                return this.postingNoField;
            }
            set {
                this.postingNoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PostingNoSpecified {
            get {
                return this.postingNoFieldSpecified;
            }
            set {
                this.postingNoFieldSpecified = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1055.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class FollowerTransactionInfo : PostingNote {
        
        private string followerAccountField;
        
        public string FollowerAccount {
            get {
                return this.followerAccountField;
            }
            set {
                this.followerAccountField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1055.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class DownPaymentRequest : ServiceData {
        
        private string internalTransNoField;
        
        private System.DateTime transDateField;
        
        private bool transDateFieldSpecified;
        
        private decimal origAmountField;
        
        private bool origAmountFieldSpecified;
        
        private decimal fCOrigAmountField;
        
        private bool fCOrigAmountFieldSpecified;
        
        private decimal paidAmountField;
        
        private bool paidAmountFieldSpecified;
        
        private decimal fCPaidAmountField;
        
        private bool fCPaidAmountFieldSpecified;
        
        private decimal disposalAmountField;
        
        private bool disposalAmountFieldSpecified;
        
        private decimal fCDisposalAmountField;
        
        private bool fCDisposalAmountFieldSpecified;
        
        private decimal clearingAmountField;
        
        private bool clearingAmountFieldSpecified;
        
        private decimal reverseAmountField;
        
        private bool reverseAmountFieldSpecified;
        
        private decimal fCReverseAmountField;
        
        private bool fCReverseAmountFieldSpecified;
        
        private decimal openAmountField;
        
        private bool openAmountFieldSpecified;
        
        private decimal fCOpenAmountField;
        
        private bool fCOpenAmountFieldSpecified;
        
        private bool reverseOpenAmountField;
        
        private bool reverseOpenAmountFieldSpecified;
        
        public string InternalTransNo {
            get {
                return this.internalTransNoField;
            }
            set {
                this.internalTransNoField = value;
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
        
        public decimal OrigAmount {
            get {
                return this.origAmountField;
            }
            set {
                this.origAmountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OrigAmountSpecified {
            get {
                return this.origAmountFieldSpecified;
            }
            set {
                this.origAmountFieldSpecified = value;
            }
        }
        
        public decimal FCOrigAmount {
            get {
                return this.fCOrigAmountField;
            }
            set {
                this.fCOrigAmountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FCOrigAmountSpecified {
            get {
                return this.fCOrigAmountFieldSpecified;
            }
            set {
                this.fCOrigAmountFieldSpecified = value;
            }
        }
        
        public decimal PaidAmount {
            get {
                return this.paidAmountField;
            }
            set {
                this.paidAmountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PaidAmountSpecified {
            get {
                return this.paidAmountFieldSpecified;
            }
            set {
                this.paidAmountFieldSpecified = value;
            }
        }
        
        public decimal FCPaidAmount {
            get {
                return this.fCPaidAmountField;
            }
            set {
                this.fCPaidAmountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FCPaidAmountSpecified {
            get {
                return this.fCPaidAmountFieldSpecified;
            }
            set {
                this.fCPaidAmountFieldSpecified = value;
            }
        }
        
        public decimal DisposalAmount {
            get {
                return this.disposalAmountField;
            }
            set {
                this.disposalAmountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DisposalAmountSpecified {
            get {
                return this.disposalAmountFieldSpecified;
            }
            set {
                this.disposalAmountFieldSpecified = value;
            }
        }
        
        public decimal FCDisposalAmount {
            get {
                return this.fCDisposalAmountField;
            }
            set {
                this.fCDisposalAmountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FCDisposalAmountSpecified {
            get {
                return this.fCDisposalAmountFieldSpecified;
            }
            set {
                this.fCDisposalAmountFieldSpecified = value;
            }
        }
        
        public decimal ClearingAmount {
            get {
                return this.clearingAmountField;
            }
            set {
                this.clearingAmountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ClearingAmountSpecified {
            get {
                return this.clearingAmountFieldSpecified;
            }
            set {
                this.clearingAmountFieldSpecified = value;
            }
        }
        
        public decimal ReverseAmount {
            get {
                return this.reverseAmountField;
            }
            set {
                this.reverseAmountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReverseAmountSpecified {
            get {
                return this.reverseAmountFieldSpecified;
            }
            set {
                this.reverseAmountFieldSpecified = value;
            }
        }
        
        public decimal FCReverseAmount {
            get {
                return this.fCReverseAmountField;
            }
            set {
                this.fCReverseAmountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FCReverseAmountSpecified {
            get {
                return this.fCReverseAmountFieldSpecified;
            }
            set {
                this.fCReverseAmountFieldSpecified = value;
            }
        }
        
        public decimal OpenAmount {
            get {
                return this.openAmountField;
            }
            set {
                this.openAmountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OpenAmountSpecified {
            get {
                return this.openAmountFieldSpecified;
            }
            set {
                this.openAmountFieldSpecified = value;
            }
        }
        
        public decimal FCOpenAmount {
            get {
                return this.fCOpenAmountField;
            }
            set {
                this.fCOpenAmountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FCOpenAmountSpecified {
            get {
                return this.fCOpenAmountFieldSpecified;
            }
            set {
                this.fCOpenAmountFieldSpecified = value;
            }
        }
        
        public bool ReverseOpenAmount {
            get {
                return this.reverseOpenAmountField;
            }
            set {
                this.reverseOpenAmountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReverseOpenAmountSpecified {
            get {
                return this.reverseOpenAmountFieldSpecified;
            }
            set {
                this.reverseOpenAmountFieldSpecified = value;
            }
        }
    }
}
