namespace valreza.Jalretor.WebServiceClients.JalretorIIBTransactionService {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(IIBTransaction))]
    public class Transaction : ServiceData {
        
        private string transactionTypeField;
        
        private System.DateTime transDateField;
        
        private bool transDateFieldSpecified;
        
        private string postingPeriodField;
        
        private string transNumberField;
        
        private string internalTransNoField;
        
        private string refField;
        
        private string currencyField;
        
        private decimal rateField;
        
        private bool rateFieldSpecified;
        
        private string archiveKeyField;
        
        private string barcodeField;
        
        private bool allowDuplicateBarcodeField;
        
        private bool allowDuplicateBarcodeFieldSpecified;
        
        private bool postWithoutArchiveField;
        
        private bool postWithoutArchiveFieldSpecified;
        
        private int ledgerEntryNumberField;
        
        private bool ledgerEntryNumberFieldSpecified;
        
        private System.DateTime entryOnField;
        
        private bool entryOnFieldSpecified;
        
        private string entryFromField;
        
        private System.DateTime postingOnField;
        
        private bool postingOnFieldSpecified;
        
        private string postingFromField;
        
        private string selectionTransNoUpdateField;
        
        private int transNumberInternField;
        
        private bool transNumberInternFieldSpecified;
        
        private System.DateTime bYTransNumberInternField;
        
        private bool bYTransNumberInternFieldSpecified;
        
        private int freeTransNumberField;
        
        private bool freeTransNumberFieldSpecified;
        
        private int transactionDefaultKeyField;
        
        private bool transactionDefaultKeyFieldSpecified;
        
        private string originField;
        
        private int stacknumberField;
        
        private bool stacknumberFieldSpecified;
        
        private int integrationStateField;
        
        private bool integrationStateFieldSpecified;
        
        private int keyOutstFiAccTransField;
        
        private bool keyOutstFiAccTransFieldSpecified;
        
        private bool silentConfirmField;
        
        private bool silentConfirmFieldSpecified;
        
        private int numberOfAccrualPeriodsField;
        
        private bool numberOfAccrualPeriodsFieldSpecified;
        
        private int numberOfPeriodsField;
        
        private bool numberOfPeriodsFieldSpecified;
        
        private string accrualPeriodField;
        
        private System.DateTime accrualPeriodFromField;
        
        private bool accrualPeriodFromFieldSpecified;
        
        private System.DateTime accrualPeriodToField;
        
        private bool accrualPeriodToFieldSpecified;
        
        private string accrualIntervalField;
        
        private string accrualAccountField;
        
        private string groupIssueField;
        
        private bool keepSignField;
        
        private bool keepSignFieldSpecified;
        
        private int filingTargetField;
        
        private bool filingTargetFieldSpecified;
        
        private string paymentConditionField;
        
        private AccountAssignment[] accountAssignmentTabField;
        
        private DownPaymentRequest[] dPRequestTabField;
        
        private FollowerTransactionInfo[] followerTransactionInfoTabField;
        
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
        public System.DateTime TransDate {
            get {
                return this.transDateField;
            }
            set {
                this.transDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TransDateSpecified {
            get {
                return this.transDateFieldSpecified;
            }
            set {
                this.transDateFieldSpecified = value;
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
        public decimal Rate {
            get {
                return this.rateField;
            }
            set {
                this.rateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RateSpecified {
            get {
                return this.rateFieldSpecified;
            }
            set {
                this.rateFieldSpecified = value;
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
        public bool AllowDuplicateBarcode {
            get {
                return this.allowDuplicateBarcodeField;
            }
            set {
                this.allowDuplicateBarcodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AllowDuplicateBarcodeSpecified {
            get {
                return this.allowDuplicateBarcodeFieldSpecified;
            }
            set {
                this.allowDuplicateBarcodeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool PostWithoutArchive {
            get {
                return this.postWithoutArchiveField;
            }
            set {
                this.postWithoutArchiveField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PostWithoutArchiveSpecified {
            get {
                return this.postWithoutArchiveFieldSpecified;
            }
            set {
                this.postWithoutArchiveFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int LedgerEntryNumber {
            get {
                return this.ledgerEntryNumberField;
            }
            set {
                this.ledgerEntryNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LedgerEntryNumberSpecified {
            get {
                return this.ledgerEntryNumberFieldSpecified;
            }
            set {
                this.ledgerEntryNumberFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime EntryOn {
            get {
                return this.entryOnField;
            }
            set {
                this.entryOnField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EntryOnSpecified {
            get {
                return this.entryOnFieldSpecified;
            }
            set {
                this.entryOnFieldSpecified = value;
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
        public System.DateTime PostingOn {
            get {
                return this.postingOnField;
            }
            set {
                this.postingOnField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PostingOnSpecified {
            get {
                return this.postingOnFieldSpecified;
            }
            set {
                this.postingOnFieldSpecified = value;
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
        public int TransNumberIntern {
            get {
                return this.transNumberInternField;
            }
            set {
                this.transNumberInternField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TransNumberInternSpecified {
            get {
                return this.transNumberInternFieldSpecified;
            }
            set {
                this.transNumberInternFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime BYTransNumberIntern {
            get {
                return this.bYTransNumberInternField;
            }
            set {
                this.bYTransNumberInternField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BYTransNumberInternSpecified {
            get {
                return this.bYTransNumberInternFieldSpecified;
            }
            set {
                this.bYTransNumberInternFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int FreeTransNumber {
            get {
                return this.freeTransNumberField;
            }
            set {
                this.freeTransNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FreeTransNumberSpecified {
            get {
                return this.freeTransNumberFieldSpecified;
            }
            set {
                this.freeTransNumberFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int TransactionDefaultKey {
            get {
                return this.transactionDefaultKeyField;
            }
            set {
                this.transactionDefaultKeyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TransactionDefaultKeySpecified {
            get {
                return this.transactionDefaultKeyFieldSpecified;
            }
            set {
                this.transactionDefaultKeyFieldSpecified = value;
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
        public int Stacknumber {
            get {
                return this.stacknumberField;
            }
            set {
                this.stacknumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StacknumberSpecified {
            get {
                return this.stacknumberFieldSpecified;
            }
            set {
                this.stacknumberFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int IntegrationState {
            get {
                return this.integrationStateField;
            }
            set {
                this.integrationStateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IntegrationStateSpecified {
            get {
                return this.integrationStateFieldSpecified;
            }
            set {
                this.integrationStateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int KeyOutstFiAccTrans {
            get {
                return this.keyOutstFiAccTransField;
            }
            set {
                this.keyOutstFiAccTransField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool KeyOutstFiAccTransSpecified {
            get {
                return this.keyOutstFiAccTransFieldSpecified;
            }
            set {
                this.keyOutstFiAccTransFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool SilentConfirm {
            get {
                return this.silentConfirmField;
            }
            set {
                this.silentConfirmField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SilentConfirmSpecified {
            get {
                return this.silentConfirmFieldSpecified;
            }
            set {
                this.silentConfirmFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int NumberOfAccrualPeriods {
            get {
                return this.numberOfAccrualPeriodsField;
            }
            set {
                this.numberOfAccrualPeriodsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NumberOfAccrualPeriodsSpecified {
            get {
                return this.numberOfAccrualPeriodsFieldSpecified;
            }
            set {
                this.numberOfAccrualPeriodsFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int NumberOfPeriods {
            get {
                return this.numberOfPeriodsField;
            }
            set {
                this.numberOfPeriodsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NumberOfPeriodsSpecified {
            get {
                return this.numberOfPeriodsFieldSpecified;
            }
            set {
                this.numberOfPeriodsFieldSpecified = value;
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
        public System.DateTime AccrualPeriodFrom {
            get {
                return this.accrualPeriodFromField;
            }
            set {
                this.accrualPeriodFromField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AccrualPeriodFromSpecified {
            get {
                return this.accrualPeriodFromFieldSpecified;
            }
            set {
                this.accrualPeriodFromFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime AccrualPeriodTo {
            get {
                return this.accrualPeriodToField;
            }
            set {
                this.accrualPeriodToField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AccrualPeriodToSpecified {
            get {
                return this.accrualPeriodToFieldSpecified;
            }
            set {
                this.accrualPeriodToFieldSpecified = value;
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
        public bool KeepSign {
            get {
                return this.keepSignField;
            }
            set {
                this.keepSignField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool KeepSignSpecified {
            get {
                return this.keepSignFieldSpecified;
            }
            set {
                this.keepSignFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int FilingTarget {
            get {
                return this.filingTargetField;
            }
            set {
                this.filingTargetField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FilingTargetSpecified {
            get {
                return this.filingTargetFieldSpecified;
            }
            set {
                this.filingTargetFieldSpecified = value;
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
        public AccountAssignment[] AccountAssignmentTab {
            get {
                return this.accountAssignmentTabField;
            }
            set {
                this.accountAssignmentTabField = value;
            }
        }
        
        /// <remarks/>
        public DownPaymentRequest[] DPRequestTab {
            get {
                return this.dPRequestTabField;
            }
            set {
                this.dPRequestTabField = value;
            }
        }
        
        /// <remarks/>
        public FollowerTransactionInfo[] FollowerTransactionInfoTab {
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
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public class IIBTransaction : Transaction {
        
        private int serialNumberField;
        
        private bool serialNumberFieldSpecified;
        
        private int iIBStatusField;
        
        private bool iIBStatusFieldSpecified;
        
        private int generalStatusField;
        
        private bool generalStatusFieldSpecified;
        
        private System.DateTime dateOfReceiptField;
        
        private bool dateOfReceiptFieldSpecified;
        
        private bool overrideIIBEntryByField;
        
        private bool overrideIIBEntryByFieldSpecified;
        
        private string iIBEntryByField;
        
        private System.DateTime lastChangedField;
        
        private bool lastChangedFieldSpecified;
        
        private string lastChangedByField;
        
        private string workflowTemplateField;
        
        private bool inCirculationField;
        
        private bool inCirculationFieldSpecified;
        
        private bool inCirculationPresetField;
        
        private bool inCirculationPresetFieldSpecified;
        
        private int recognitionStateField;
        
        private bool recognitionStateFieldSpecified;
        
        private WorkflowStep[] workflowStepTabField;
        
        private Workflow[] workflowTabField;
        
        /// <remarks/>
        public int SerialNumber {
            get {
                return this.serialNumberField;
            }
            set {
                this.serialNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SerialNumberSpecified {
            get {
                return this.serialNumberFieldSpecified;
            }
            set {
                this.serialNumberFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int IIBStatus {
            get {
                return this.iIBStatusField;
            }
            set {
                this.iIBStatusField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IIBStatusSpecified {
            get {
                return this.iIBStatusFieldSpecified;
            }
            set {
                this.iIBStatusFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int GeneralStatus {
            get {
                return this.generalStatusField;
            }
            set {
                this.generalStatusField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GeneralStatusSpecified {
            get {
                return this.generalStatusFieldSpecified;
            }
            set {
                this.generalStatusFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime DateOfReceipt {
            get {
                return this.dateOfReceiptField;
            }
            set {
                this.dateOfReceiptField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DateOfReceiptSpecified {
            get {
                return this.dateOfReceiptFieldSpecified;
            }
            set {
                this.dateOfReceiptFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool OverrideIIBEntryBy {
            get {
                return this.overrideIIBEntryByField;
            }
            set {
                this.overrideIIBEntryByField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OverrideIIBEntryBySpecified {
            get {
                return this.overrideIIBEntryByFieldSpecified;
            }
            set {
                this.overrideIIBEntryByFieldSpecified = value;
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
        public System.DateTime LastChanged {
            get {
                return this.lastChangedField;
            }
            set {
                this.lastChangedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LastChangedSpecified {
            get {
                return this.lastChangedFieldSpecified;
            }
            set {
                this.lastChangedFieldSpecified = value;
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
        public bool InCirculation {
            get {
                return this.inCirculationField;
            }
            set {
                this.inCirculationField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool InCirculationSpecified {
            get {
                return this.inCirculationFieldSpecified;
            }
            set {
                this.inCirculationFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool InCirculationPreset {
            get {
                return this.inCirculationPresetField;
            }
            set {
                this.inCirculationPresetField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool InCirculationPresetSpecified {
            get {
                return this.inCirculationPresetFieldSpecified;
            }
            set {
                this.inCirculationPresetFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int RecognitionState {
            get {
                return this.recognitionStateField;
            }
            set {
                this.recognitionStateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RecognitionStateSpecified {
            get {
                return this.recognitionStateFieldSpecified;
            }
            set {
                this.recognitionStateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public WorkflowStep[] WorkflowStepTab {
            get {
                return this.workflowStepTabField;
            }
            set {
                this.workflowStepTabField = value;
            }
        }
        
        /// <remarks/>
        public Workflow[] WorkflowTab {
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
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public class AccountAssignment : ServiceData {
        
        private string accountNoField;
        
        private int taxCodeField;
        
        private bool taxCodeFieldSpecified;
        
        private decimal debitField;
        
        private bool debitFieldSpecified;
        
        private decimal creditField;
        
        private bool creditFieldSpecified;
        
        private decimal turnoverField;
        
        private bool turnoverFieldSpecified;
        
        private string textField;
        
        private decimal fCDebitField;
        
        private bool fCDebitFieldSpecified;
        
        private decimal fCCreditField;
        
        private bool fCCreditFieldSpecified;
        
        private decimal fCTurnoverField;
        
        private bool fCTurnoverFieldSpecified;
        
        private string summaryAccountField;
        
        private string balanceField;
        
        private int bankNoField;
        
        private bool bankNoFieldSpecified;
        
        private int banksortingCodeField;
        
        private bool banksortingCodeFieldSpecified;
        
        private string bankAccountNoField;
        
        private int depositFormNoField;
        
        private bool depositFormNoFieldSpecified;
        
        private System.DateTime depositFormDateField;
        
        private bool depositFormDateFieldSpecified;
        
        private string chequeNumberField;
        
        private System.DateTime expiryDateField;
        
        private bool expiryDateFieldSpecified;
        
        private string groupMovementTypeField;
        
        private string associatedCompanyField;
        
        private string comment1Field;
        
        private string comment2Field;
        
        private string comment3Field;
        
        private System.DateTime additionalDate1Field;
        
        private bool additionalDate1FieldSpecified;
        
        private System.DateTime additionalDate2Field;
        
        private bool additionalDate2FieldSpecified;
        
        private CAccData[] cAccDataTabField;
        
        private OIData[] oIDataTabField;
        
        /// <remarks/>
        public string AccountNo {
            get {
                return this.accountNoField;
            }
            set {
                this.accountNoField = value;
            }
        }
        
        /// <remarks/>
        public int TaxCode {
            get {
                return this.taxCodeField;
            }
            set {
                this.taxCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TaxCodeSpecified {
            get {
                return this.taxCodeFieldSpecified;
            }
            set {
                this.taxCodeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal Debit {
            get {
                return this.debitField;
            }
            set {
                this.debitField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DebitSpecified {
            get {
                return this.debitFieldSpecified;
            }
            set {
                this.debitFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal Credit {
            get {
                return this.creditField;
            }
            set {
                this.creditField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CreditSpecified {
            get {
                return this.creditFieldSpecified;
            }
            set {
                this.creditFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal Turnover {
            get {
                return this.turnoverField;
            }
            set {
                this.turnoverField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TurnoverSpecified {
            get {
                return this.turnoverFieldSpecified;
            }
            set {
                this.turnoverFieldSpecified = value;
            }
        }
        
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
        public decimal FCDebit {
            get {
                return this.fCDebitField;
            }
            set {
                this.fCDebitField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FCDebitSpecified {
            get {
                return this.fCDebitFieldSpecified;
            }
            set {
                this.fCDebitFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal FCCredit {
            get {
                return this.fCCreditField;
            }
            set {
                this.fCCreditField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FCCreditSpecified {
            get {
                return this.fCCreditFieldSpecified;
            }
            set {
                this.fCCreditFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal FCTurnover {
            get {
                return this.fCTurnoverField;
            }
            set {
                this.fCTurnoverField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FCTurnoverSpecified {
            get {
                return this.fCTurnoverFieldSpecified;
            }
            set {
                this.fCTurnoverFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string SummaryAccount {
            get {
                return this.summaryAccountField;
            }
            set {
                this.summaryAccountField = value;
            }
        }
        
        /// <remarks/>
        public string Balance {
            get {
                return this.balanceField;
            }
            set {
                this.balanceField = value;
            }
        }
        
        /// <remarks/>
        public int BankNo {
            get {
                return this.bankNoField;
            }
            set {
                this.bankNoField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BankNoSpecified {
            get {
                return this.bankNoFieldSpecified;
            }
            set {
                this.bankNoFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int BanksortingCode {
            get {
                return this.banksortingCodeField;
            }
            set {
                this.banksortingCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BanksortingCodeSpecified {
            get {
                return this.banksortingCodeFieldSpecified;
            }
            set {
                this.banksortingCodeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string BankAccountNo {
            get {
                return this.bankAccountNoField;
            }
            set {
                this.bankAccountNoField = value;
            }
        }
        
        /// <remarks/>
        public int DepositFormNo {
            get {
                return this.depositFormNoField;
            }
            set {
                this.depositFormNoField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DepositFormNoSpecified {
            get {
                return this.depositFormNoFieldSpecified;
            }
            set {
                this.depositFormNoFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime DepositFormDate {
            get {
                return this.depositFormDateField;
            }
            set {
                this.depositFormDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DepositFormDateSpecified {
            get {
                return this.depositFormDateFieldSpecified;
            }
            set {
                this.depositFormDateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string ChequeNumber {
            get {
                return this.chequeNumberField;
            }
            set {
                this.chequeNumberField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime ExpiryDate {
            get {
                return this.expiryDateField;
            }
            set {
                this.expiryDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ExpiryDateSpecified {
            get {
                return this.expiryDateFieldSpecified;
            }
            set {
                this.expiryDateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string GroupMovementType {
            get {
                return this.groupMovementTypeField;
            }
            set {
                this.groupMovementTypeField = value;
            }
        }
        
        /// <remarks/>
        public string AssociatedCompany {
            get {
                return this.associatedCompanyField;
            }
            set {
                this.associatedCompanyField = value;
            }
        }
        
        /// <remarks/>
        public string Comment1 {
            get {
                return this.comment1Field;
            }
            set {
                this.comment1Field = value;
            }
        }
        
        /// <remarks/>
        public string Comment2 {
            get {
                return this.comment2Field;
            }
            set {
                this.comment2Field = value;
            }
        }
        
        /// <remarks/>
        public string Comment3 {
            get {
                return this.comment3Field;
            }
            set {
                this.comment3Field = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime AdditionalDate1 {
            get {
                return this.additionalDate1Field;
            }
            set {
                this.additionalDate1Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AdditionalDate1Specified {
            get {
                return this.additionalDate1FieldSpecified;
            }
            set {
                this.additionalDate1FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime AdditionalDate2 {
            get {
                return this.additionalDate2Field;
            }
            set {
                this.additionalDate2Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AdditionalDate2Specified {
            get {
                return this.additionalDate2FieldSpecified;
            }
            set {
                this.additionalDate2FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public CAccData[] CAccDataTab {
            get {
                return this.cAccDataTabField;
            }
            set {
                this.cAccDataTabField = value;
            }
        }
        
        /// <remarks/>
        public OIData[] OIDataTab {
            get {
                return this.oIDataTabField;
            }
            set {
                this.oIDataTabField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4084.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LoadCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal LoadCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <remarks/>
        public IIBTransaction Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((IIBTransaction)(this.results[0]));
            }
        }
        
        /// <remarks/>
        public Message[] messages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Message[])(this.results[1]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4084.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LoadTabCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal LoadTabCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <remarks/>
        public IIBTransaction[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((IIBTransaction[])(this.results[0]));
            }
        }

        /// <remarks/>
        public Message[] messages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Message[])(this.results[1]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4084.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SaveCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal SaveCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }

        /// <remarks/>
        public string key {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[1]));
            }
        }
        
        /// <remarks/>
        public Message[] messages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Message[])(this.results[2]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4084.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SaveTabCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal SaveTabCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }

        /// <remarks/>
        public string[] keyTab {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string[])(this.results[1]));
            }
        }
        
        /// <remarks/>
        public Message[] messages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Message[])(this.results[2]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4084.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SaveAndPostCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal SaveAndPostCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }
        
        /// <remarks/>
        public string key {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[1]));
            }
        }
        
        /// <remarks/>
        public Message[] aMessages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Message[])(this.results[2]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4084.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DeleteTransactionCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal DeleteTransactionCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <remarks/>
        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }

        /// <remarks/>
        public Message[] aMessages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Message[])(this.results[1]));
            }
        }
    }
}
