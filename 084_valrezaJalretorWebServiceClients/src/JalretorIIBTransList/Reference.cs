namespace valreza.Jalretor.WebServiceClients.JalretorIIBTransList {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(IIBTransList))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public abstract partial class ServiceData {
        private string keyField;
        
        private AddedField[] addedFieldTabField;
        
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
        public AddedField[] AddedFieldTab {
            get {
                return this.addedFieldTabField;
            }
            set {
                this.addedFieldTabField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(IIBTransListUsedFields))]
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
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1055.0")]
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
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class IIBTransList : ServiceData {
        private string transactionTypeField;
        
        private System.DateTime transDateField;
        
        private bool transDateFieldSpecified;
        
        private string postingPeriodField;
        
        private string transNumberField;
        
        private string internalTransNoField;
        
        private string currencyField;
        
        private decimal rateField;
        
        private bool rateFieldSpecified;
        
        private string refField;
        
        private int serialNumberField;
        
        private bool serialNumberFieldSpecified;
        
        private int iIBStatusField;
        
        private bool iIBStatusFieldSpecified;
        
        private int generalStatusField;
        
        private bool generalStatusFieldSpecified;
        
        private int generalStatusSelectionField;
        
        private bool generalStatusSelectionFieldSpecified;
        
        private System.DateTime dateOfReceiptField;

        private bool dateOfReceiptFieldSpecified;

        private string iIBEntryByField;

        private System.DateTime lastChangedField;

        private bool lastChangedFieldSpecified;

        private string lastChangedByField;

        private int persAccountIDField;
        
        private bool persAccountIDFieldSpecified;
        
        private string persAccountNoField;
        
        private string persAccDesignationField;
        
        private string persAccountClassField;
        
        private string infoContraAccountField;
        
        private string infoContraAccDesignationField;
        
        private decimal amountField;
        
        private bool amountFieldSpecified;
        
        private decimal bCAmountField;
        
        private bool bCAmountFieldSpecified;
        
        private decimal debitField;
        
        private bool debitFieldSpecified;
        
        private decimal creditField;
        
        private bool creditFieldSpecified;
        
        private decimal fCDebitField;
        
        private bool fCDebitFieldSpecified;
        
        private decimal fCCreditField;
        
        private bool fCCreditFieldSpecified;
        
        private int instalmentCountField;
        
        private bool instalmentCountFieldSpecified;
        
        private string dimension5Field;
        
        private string dimension6Field;
        
        private string postingTextField;
        
        private string postingComment1Field;
        
        private string postingComment2Field;
        
        private string postingComment3Field;
        
        private System.DateTime additionalDate1Field;
        
        private bool additionalDate1FieldSpecified;
        
        private System.DateTime additionalDate2Field;
        
        private bool additionalDate2FieldSpecified;
        
        private System.DateTime dueField;
        
        private bool dueFieldSpecified;
        
        private System.DateTime cDiscount1DeadlineField;
        
        private bool cDiscount1DeadlineFieldSpecified;
        
        private decimal cDiscount1PercentField;
        
        private bool cDiscount1PercentFieldSpecified;
        
        private System.DateTime cDiscount2DeadlineField;
        
        private bool cDiscount2DeadlineFieldSpecified;
        
        private decimal cDiscount2PercentField;
        
        private bool cDiscount2PercentFieldSpecified;
        
        private System.DateTime valuedateField;
        
        private bool valuedateFieldSpecified;
        
        private string originField;
        
        private string archivKeyField;
        
        private string barcodeField;
        
        private int workflowStepStateField;
        
        private bool workflowStepStateFieldSpecified;
        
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
        public string Ref {
            get {
                return this.refField;
            }
            set {
                this.refField = value;
            }
        }
        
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
        public int GeneralStatusSelection {
            get {
                return this.generalStatusSelectionField;
            }
            set {
                this.generalStatusSelectionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GeneralStatusSelectionSpecified {
            get {
                return this.generalStatusSelectionFieldSpecified;
            }
            set {
                this.generalStatusSelectionFieldSpecified = value;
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
        public int PersAccountID {
            get {
                return this.persAccountIDField;
            }
            set {
                this.persAccountIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PersAccountIDSpecified {
            get {
                return this.persAccountIDFieldSpecified;
            }
            set {
                this.persAccountIDFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string PersAccountNo {
            get {
                return this.persAccountNoField;
            }
            set {
                this.persAccountNoField = value;
            }
        }
        
        /// <remarks/>
        public string PersAccDesignation {
            get {
                return this.persAccDesignationField;
            }
            set {
                this.persAccDesignationField = value;
            }
        }
        
        /// <remarks/>
        public string PersAccountClass {
            get {
                return this.persAccountClassField;
            }
            set {
                this.persAccountClassField = value;
            }
        }
        
        /// <remarks/>
        public string InfoContraAccount {
            get {
                return this.infoContraAccountField;
            }
            set {
                this.infoContraAccountField = value;
            }
        }
        
        /// <remarks/>
        public string InfoContraAccDesignation {
            get {
                return this.infoContraAccDesignationField;
            }
            set {
                this.infoContraAccDesignationField = value;
            }
        }
        
        /// <remarks/>
        public decimal Amount {
            get {
                return this.amountField;
            }
            set {
                this.amountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AmountSpecified {
            get {
                return this.amountFieldSpecified;
            }
            set {
                this.amountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal BCAmount {
            get {
                return this.bCAmountField;
            }
            set {
                this.bCAmountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BCAmountSpecified {
            get {
                return this.bCAmountFieldSpecified;
            }
            set {
                this.bCAmountFieldSpecified = value;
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
        public int InstalmentCount {
            get {
                return this.instalmentCountField;
            }
            set {
                this.instalmentCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool InstalmentCountSpecified {
            get {
                return this.instalmentCountFieldSpecified;
            }
            set {
                this.instalmentCountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string Dimension5 {
            get {
                return this.dimension5Field;
            }
            set {
                this.dimension5Field = value;
            }
        }
        
        /// <remarks/>
        public string Dimension6 {
            get {
                return this.dimension6Field;
            }
            set {
                this.dimension6Field = value;
            }
        }
        
        /// <remarks/>
        public string PostingText {
            get {
                return this.postingTextField;
            }
            set {
                this.postingTextField = value;
            }
        }
        
        /// <remarks/>
        public string PostingComment1 {
            get {
                return this.postingComment1Field;
            }
            set {
                this.postingComment1Field = value;
            }
        }
        
        /// <remarks/>
        public string PostingComment2 {
            get {
                return this.postingComment2Field;
            }
            set {
                this.postingComment2Field = value;
            }
        }
        
        /// <remarks/>
        public string PostingComment3 {
            get {
                return this.postingComment3Field;
            }
            set {
                this.postingComment3Field = value;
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
        public System.DateTime Due {
            get {
                return this.dueField;
            }
            set {
                this.dueField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DueSpecified {
            get {
                return this.dueFieldSpecified;
            }
            set {
                this.dueFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime CDiscount1Deadline {
            get {
                return this.cDiscount1DeadlineField;
            }
            set {
                this.cDiscount1DeadlineField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CDiscount1DeadlineSpecified {
            get {
                return this.cDiscount1DeadlineFieldSpecified;
            }
            set {
                this.cDiscount1DeadlineFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal CDiscount1Percent {
            get {
                return this.cDiscount1PercentField;
            }
            set {
                this.cDiscount1PercentField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CDiscount1PercentSpecified {
            get {
                return this.cDiscount1PercentFieldSpecified;
            }
            set {
                this.cDiscount1PercentFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime CDiscount2Deadline {
            get {
                return this.cDiscount2DeadlineField;
            }
            set {
                this.cDiscount2DeadlineField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CDiscount2DeadlineSpecified {
            get {
                return this.cDiscount2DeadlineFieldSpecified;
            }
            set {
                this.cDiscount2DeadlineFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal CDiscount2Percent {
            get {
                return this.cDiscount2PercentField;
            }
            set {
                this.cDiscount2PercentField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CDiscount2PercentSpecified {
            get {
                return this.cDiscount2PercentFieldSpecified;
            }
            set {
                this.cDiscount2PercentFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime Valuedate {
            get {
                return this.valuedateField;
            }
            set {
                this.valuedateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ValuedateSpecified {
            get {
                return this.valuedateFieldSpecified;
            }
            set {
                this.valuedateFieldSpecified = value;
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
        public string ArchivKey {
            get {
                return this.archivKeyField;
            }
            set {
                this.archivKeyField = value;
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
        public int WorkflowStepState {
            get {
                return this.workflowStepStateField;
            }
            set {
                this.workflowStepStateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool WorkflowStepStateSpecified {
            get {
                return this.workflowStepStateFieldSpecified;
            }
            set {
                this.workflowStepStateFieldSpecified = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class IIBTransListUsedFields : ServiceDataUsedFields {
        
        private string transactionTypeField;
        
        private string transDateField;
        
        private string postingPeriodField;
        
        private string transNumberField;
        
        private string internalTransNoField;
        
        private string currencyField;
        
        private string rateField;
        
        private string refField;
        
        private string serialNumberField;
        
        private string iIBStatusField;
        
        private string generalStatusField;
        
        private string generalStatusSelectionField;
        
        private string dateOfReceiptField;

        private string iIBEntryByField;

        private string lastChangedField;

        private string lastChangedByField;

        private string persAccountIDField;
        
        private string persAccountNoField;
        
        private string persAccDesignationField;
        
        private string persAccountClassField;
        
        private string infoContraAccountField;
        
        private string infoContraAccDesignationField;
        
        private string amountField;
        
        private string bCAmountField;
        
        private string debitField;
        
        private string creditField;
        
        private string fCDebitField;
        
        private string fCCreditField;
        
        private string instalmentCountField;
        
        private string dimension5Field;
        
        private string dimension6Field;
        
        private string postingTextField;
        
        private string postingComment1Field;
        
        private string postingComment2Field;
        
        private string postingComment3Field;
        
        private string additionalDate1Field;
        
        private string additionalDate2Field;
        
        private string dueField;
        
        private string cDiscount1DeadlineField;
        
        private string cDiscount1PercentField;
        
        private string cDiscount2DeadlineField;
        
        private string cDiscount2PercentField;
        
        private string valuedateField;
        
        private string originField;
        
        private string archivKeyField;
        
        private string barcodeField;
        
        private string workflowStepStateField;
        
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
        public string Ref {
            get {
                return this.refField;
            }
            set {
                this.refField = value;
            }
        }
        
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
        public string GeneralStatusSelection {
            get {
                return this.generalStatusSelectionField;
            }
            set {
                this.generalStatusSelectionField = value;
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
        public string PersAccountID {
            get {
                return this.persAccountIDField;
            }
            set {
                this.persAccountIDField = value;
            }
        }
        
        /// <remarks/>
        public string PersAccountNo {
            get {
                return this.persAccountNoField;
            }
            set {
                this.persAccountNoField = value;
            }
        }
        
        /// <remarks/>
        public string PersAccDesignation {
            get {
                return this.persAccDesignationField;
            }
            set {
                this.persAccDesignationField = value;
            }
        }
        
        /// <remarks/>
        public string PersAccountClass {
            get {
                return this.persAccountClassField;
            }
            set {
                this.persAccountClassField = value;
            }
        }
        
        /// <remarks/>
        public string InfoContraAccount {
            get {
                return this.infoContraAccountField;
            }
            set {
                this.infoContraAccountField = value;
            }
        }
        
        /// <remarks/>
        public string InfoContraAccDesignation {
            get {
                return this.infoContraAccDesignationField;
            }
            set {
                this.infoContraAccDesignationField = value;
            }
        }
        
        /// <remarks/>
        public string Amount {
            get {
                return this.amountField;
            }
            set {
                this.amountField = value;
            }
        }
        
        /// <remarks/>
        public string BCAmount {
            get {
                return this.bCAmountField;
            }
            set {
                this.bCAmountField = value;
            }
        }
        
        /// <remarks/>
        public string Debit {
            get {
                return this.debitField;
            }
            set {
                this.debitField = value;
            }
        }
        
        /// <remarks/>
        public string Credit {
            get {
                return this.creditField;
            }
            set {
                this.creditField = value;
            }
        }
        
        /// <remarks/>
        public string FCDebit {
            get {
                return this.fCDebitField;
            }
            set {
                this.fCDebitField = value;
            }
        }
        
        /// <remarks/>
        public string FCCredit {
            get {
                return this.fCCreditField;
            }
            set {
                this.fCCreditField = value;
            }
        }
        
        /// <remarks/>
        public string InstalmentCount {
            get {
                return this.instalmentCountField;
            }
            set {
                this.instalmentCountField = value;
            }
        }
        
        /// <remarks/>
        public string Dimension5 {
            get {
                return this.dimension5Field;
            }
            set {
                this.dimension5Field = value;
            }
        }
        
        /// <remarks/>
        public string Dimension6 {
            get {
                return this.dimension6Field;
            }
            set {
                this.dimension6Field = value;
            }
        }
        
        /// <remarks/>
        public string PostingText {
            get {
                return this.postingTextField;
            }
            set {
                this.postingTextField = value;
            }
        }
        
        /// <remarks/>
        public string PostingComment1 {
            get {
                return this.postingComment1Field;
            }
            set {
                this.postingComment1Field = value;
            }
        }
        
        /// <remarks/>
        public string PostingComment2 {
            get {
                return this.postingComment2Field;
            }
            set {
                this.postingComment2Field = value;
            }
        }
        
        /// <remarks/>
        public string PostingComment3 {
            get {
                return this.postingComment3Field;
            }
            set {
                this.postingComment3Field = value;
            }
        }
        
        /// <remarks/>
        public string AdditionalDate1 {
            get {
                return this.additionalDate1Field;
            }
            set {
                this.additionalDate1Field = value;
            }
        }
        
        /// <remarks/>
        public string AdditionalDate2 {
            get {
                return this.additionalDate2Field;
            }
            set {
                this.additionalDate2Field = value;
            }
        }
        
        /// <remarks/>
        public string Due {
            get {
                return this.dueField;
            }
            set {
                this.dueField = value;
            }
        }
        
        /// <remarks/>
        public string CDiscount1Deadline {
            get {
                return this.cDiscount1DeadlineField;
            }
            set {
                this.cDiscount1DeadlineField = value;
            }
        }
        
        /// <remarks/>
        public string CDiscount1Percent {
            get {
                return this.cDiscount1PercentField;
            }
            set {
                this.cDiscount1PercentField = value;
            }
        }
        
        /// <remarks/>
        public string CDiscount2Deadline {
            get {
                return this.cDiscount2DeadlineField;
            }
            set {
                this.cDiscount2DeadlineField = value;
            }
        }
        
        /// <remarks/>
        public string CDiscount2Percent {
            get {
                return this.cDiscount2PercentField;
            }
            set {
                this.cDiscount2PercentField = value;
            }
        }
        
        /// <remarks/>
        public string Valuedate {
            get {
                return this.valuedateField;
            }
            set {
                this.valuedateField = value;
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
        public string ArchivKey {
            get {
                return this.archivKeyField;
            }
            set {
                this.archivKeyField = value;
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
        public string WorkflowStepState {
            get {
                return this.workflowStepStateField;
            }
            set {
                this.workflowStepStateField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class AddedField {
        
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
        
        /// <remarks/>
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        public ValueType Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TypeSpecified {
            get {
                return this.typeFieldSpecified;
            }
            set {
                this.typeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string StringValue {
            get {
                return this.stringValueField;
            }
            set {
                this.stringValueField = value;
            }
        }
        
        /// <remarks/>
        public int IntValue {
            get {
                return this.intValueField;
            }
            set {
                this.intValueField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IntValueSpecified {
            get {
                return this.intValueFieldSpecified;
            }
            set {
                this.intValueFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal DecimalValue {
            get {
                return this.decimalValueField;
            }
            set {
                this.decimalValueField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DecimalValueSpecified {
            get {
                return this.decimalValueFieldSpecified;
            }
            set {
                this.decimalValueFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime DateTimeValue {
            get {
                return this.dateTimeValueField;
            }
            set {
                this.dateTimeValueField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DateTimeValueSpecified {
            get {
                return this.dateTimeValueFieldSpecified;
            }
            set {
                this.dateTimeValueFieldSpecified = value;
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
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1055.0")]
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
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class LoadTabCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal LoadTabCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public IIBTransList[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((IIBTransList[])(this.results[0]));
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
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class LoadTabTestCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal LoadTabTestCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public IIBTransList[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((IIBTransList[])(this.results[0]));
            }
        }
    }
}
