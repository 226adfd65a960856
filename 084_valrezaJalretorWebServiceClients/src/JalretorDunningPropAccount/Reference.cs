namespace valreza.Jalretor.WebServiceClients.JalretorDunningPropAccount {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DunningProposalOI))]
    public class ProposalOI : ServiceData {
        
        private int transactionKeyField;
        
        private bool transactionKeyFieldSpecified;
        
        private int proposalPostingIDField;
        
        private bool proposalPostingIDFieldSpecified;
        
        private int proposalPostingOIIDField;
        
        private bool proposalPostingOIIDFieldSpecified;
        
        private int proposalTransactionIDField;
        
        private bool proposalTransactionIDFieldSpecified;
        
        private int proposalTransactionPostingIDField;
        
        private bool proposalTransactionPostingIDFieldSpecified;
        
        private int proposalAccountIDField;
        
        private bool proposalAccountIDFieldSpecified;
        
        private int statusField;
        
        private bool statusFieldSpecified;
        
        private string postingPeriodField;
        
        private string transactionTypeField;
        
        private int ledgerEntryNoField;
        
        private bool ledgerEntryNoFieldSpecified;
        
        private string postingByField;
        
        private bool incompleteField;
        
        private bool incompleteFieldSpecified;
        
        private string transactionReferenceField;
        
        private string transactionBranchField;
        
        private string accountNoField;
        
        private string contraAccountField;
        
        private string postingTextField;
        
        private string oITextField;
        
        private string transactionNumberField;
        
        private string internalTransactionNumberField;
        
        private System.DateTime transactionDateField;
        
        private bool transactionDateFieldSpecified;
        
        private string eSRCodeField;
        
        private bool addedByUserField;
        
        private bool addedByUserFieldSpecified;
        
        private string reasonForExlusionField;
        
        private string currencyField;
        
        private string currencySignField;
        
        private decimal exchangeRateField;
        
        private bool exchangeRateFieldSpecified;
        
        private decimal debitField;
        
        private bool debitFieldSpecified;
        
        private decimal creditField;
        
        private bool creditFieldSpecified;
        
        private decimal amountPostedField;
        
        private bool amountPostedFieldSpecified;
        
        private decimal fCDebitField;
        
        private bool fCDebitFieldSpecified;
        
        private decimal fCCreditField;
        
        private bool fCCreditFieldSpecified;
        
        private decimal fCAmountPostedField;
        
        private bool fCAmountPostedFieldSpecified;
        
        private decimal bCAmountField;
        
        private bool bCAmountFieldSpecified;
        
        private decimal fCAmountField;
        
        private bool fCAmountFieldSpecified;
        
        private decimal amountToPayField;
        
        private bool amountToPayFieldSpecified;
        
        private decimal bCAmountToPayField;
        
        private bool bCAmountToPayFieldSpecified;
        
        private decimal cDiscountDeductedField;
        
        private bool cDiscountDeductedFieldSpecified;
        
        private decimal fCCDiscountDeductedField;
        
        private bool fCCDiscountDeductedFieldSpecified;
        
        private System.DateTime dateDueField;
        
        private bool dateDueFieldSpecified;
        
        private System.DateTime datePaidField;
        
        private bool datePaidFieldSpecified;
        
        private string dimension5Field;

        public int TransactionKey {
            get {
                return this.transactionKeyField;
            }
            set {
                this.transactionKeyField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TransactionKeySpecified {
            get {
                return this.transactionKeyFieldSpecified;
            }
            set {
                this.transactionKeyFieldSpecified = value;
            }
        }

        public int ProposalPostingID {
            get {
                return this.proposalPostingIDField;
            }
            set {
                this.proposalPostingIDField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ProposalPostingIDSpecified {
            get {
                return this.proposalPostingIDFieldSpecified;
            }
            set {
                this.proposalPostingIDFieldSpecified = value;
            }
        }

        public int ProposalPostingOIID {
            get {
                return this.proposalPostingOIIDField;
            }
            set {
                this.proposalPostingOIIDField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ProposalPostingOIIDSpecified {
            get {
                return this.proposalPostingOIIDFieldSpecified;
            }
            set {
                this.proposalPostingOIIDFieldSpecified = value;
            }
        }

        public int ProposalTransactionID {
            get {
                return this.proposalTransactionIDField;
            }
            set {
                this.proposalTransactionIDField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ProposalTransactionIDSpecified {
            get {
                return this.proposalTransactionIDFieldSpecified;
            }
            set {
                this.proposalTransactionIDFieldSpecified = value;
            }
        }

        public int ProposalTransactionPostingID {
            get {
                return this.proposalTransactionPostingIDField;
            }
            set {
                this.proposalTransactionPostingIDField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ProposalTransactionPostingIDSpecified {
            get {
                return this.proposalTransactionPostingIDFieldSpecified;
            }
            set {
                this.proposalTransactionPostingIDFieldSpecified = value;
            }
        }

        public int ProposalAccountID {
            get {
                return this.proposalAccountIDField;
            }
            set {
                this.proposalAccountIDField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ProposalAccountIDSpecified {
            get {
                return this.proposalAccountIDFieldSpecified;
            }
            set {
                this.proposalAccountIDFieldSpecified = value;
            }
        }

        public int Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StatusSpecified {
            get {
                return this.statusFieldSpecified;
            }
            set {
                this.statusFieldSpecified = value;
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

        public string TransactionType {
            get {
                return this.transactionTypeField;
            }
            set {
                this.transactionTypeField = value;
            }
        }

        public int LedgerEntryNo {
            get {
                return this.ledgerEntryNoField;
            }
            set {
                this.ledgerEntryNoField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LedgerEntryNoSpecified {
            get {
                return this.ledgerEntryNoFieldSpecified;
            }
            set {
                this.ledgerEntryNoFieldSpecified = value;
            }
        }

        public string PostingBy {
            get {
                return this.postingByField;
            }
            set {
                this.postingByField = value;
            }
        }

        public bool Incomplete {
            get {
                return this.incompleteField;
            }
            set {
                this.incompleteField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IncompleteSpecified {
            get {
                return this.incompleteFieldSpecified;
            }
            set {
                this.incompleteFieldSpecified = value;
            }
        }

        public string TransactionReference {
            get {
                return this.transactionReferenceField;
            }
            set {
                this.transactionReferenceField = value;
            }
        }

        public string TransactionBranch {
            get {
                return this.transactionBranchField;
            }
            set {
                this.transactionBranchField = value;
            }
        }

        public string AccountNo {
            get {
                return this.accountNoField;
            }
            set {
                this.accountNoField = value;
            }
        }

        public string ContraAccount {
            get {
                return this.contraAccountField;
            }
            set {
                this.contraAccountField = value;
            }
        }

        public string PostingText {
            get {
                return this.postingTextField;
            }
            set {
                this.postingTextField = value;
            }
        }

        public string OIText {
            get {
                return this.oITextField;
            }
            set {
                this.oITextField = value;
            }
        }

        public string TransactionNumber {
            get {
                return this.transactionNumberField;
            }
            set {
                this.transactionNumberField = value;
            }
        }

        public string InternalTransactionNumber {
            get {
                return this.internalTransactionNumberField;
            }
            set {
                this.internalTransactionNumberField = value;
            }
        }

        public System.DateTime TransactionDate {
            get {
                return this.transactionDateField;
            }
            set {
                this.transactionDateField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TransactionDateSpecified {
            get {
                return this.transactionDateFieldSpecified;
            }
            set {
                this.transactionDateFieldSpecified = value;
            }
        }

        public string ESRCode {
            get {
                return this.eSRCodeField;
            }
            set {
                this.eSRCodeField = value;
            }
        }

        public bool AddedByUser {
            get {
                return this.addedByUserField;
            }
            set {
                this.addedByUserField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AddedByUserSpecified {
            get {
                return this.addedByUserFieldSpecified;
            }
            set {
                this.addedByUserFieldSpecified = value;
            }
        }

        public string ReasonForExlusion {
            get {
                return this.reasonForExlusionField;
            }
            set {
                this.reasonForExlusionField = value;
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

        public string CurrencySign {
            get {
                return this.currencySignField;
            }
            set {
                this.currencySignField = value;
            }
        }

        public decimal ExchangeRate {
            get {
                return this.exchangeRateField;
            }
            set {
                this.exchangeRateField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ExchangeRateSpecified {
            get {
                return this.exchangeRateFieldSpecified;
            }
            set {
                this.exchangeRateFieldSpecified = value;
            }
        }

        public decimal Debit {
            get {
                return this.debitField;
            }
            set {
                this.debitField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DebitSpecified {
            get {
                return this.debitFieldSpecified;
            }
            set {
                this.debitFieldSpecified = value;
            }
        }

        public decimal Credit {
            get {
                return this.creditField;
            }
            set {
                this.creditField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CreditSpecified {
            get {
                return this.creditFieldSpecified;
            }
            set {
                this.creditFieldSpecified = value;
            }
        }

        public decimal AmountPosted {
            get {
                return this.amountPostedField;
            }
            set {
                this.amountPostedField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AmountPostedSpecified {
            get {
                return this.amountPostedFieldSpecified;
            }
            set {
                this.amountPostedFieldSpecified = value;
            }
        }

        public decimal FCDebit {
            get {
                return this.fCDebitField;
            }
            set {
                this.fCDebitField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FCDebitSpecified {
            get {
                return this.fCDebitFieldSpecified;
            }
            set {
                this.fCDebitFieldSpecified = value;
            }
        }

        public decimal FCCredit {
            get {
                return this.fCCreditField;
            }
            set {
                this.fCCreditField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FCCreditSpecified {
            get {
                return this.fCCreditFieldSpecified;
            }
            set {
                this.fCCreditFieldSpecified = value;
            }
        }

        public decimal FCAmountPosted {
            get {
                return this.fCAmountPostedField;
            }
            set {
                this.fCAmountPostedField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FCAmountPostedSpecified {
            get {
                return this.fCAmountPostedFieldSpecified;
            }
            set {
                this.fCAmountPostedFieldSpecified = value;
            }
        }

        public decimal BCAmount {
            get {
                return this.bCAmountField;
            }
            set {
                this.bCAmountField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BCAmountSpecified {
            get {
                return this.bCAmountFieldSpecified;
            }
            set {
                this.bCAmountFieldSpecified = value;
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

        public decimal AmountToPay {
            get {
                return this.amountToPayField;
            }
            set {
                this.amountToPayField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AmountToPaySpecified {
            get {
                return this.amountToPayFieldSpecified;
            }
            set {
                this.amountToPayFieldSpecified = value;
            }
        }

        public decimal BCAmountToPay {
            get {
                return this.bCAmountToPayField;
            }
            set {
                this.bCAmountToPayField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BCAmountToPaySpecified {
            get {
                return this.bCAmountToPayFieldSpecified;
            }
            set {
                this.bCAmountToPayFieldSpecified = value;
            }
        }

        public decimal CDiscountDeducted {
            get {
                return this.cDiscountDeductedField;
            }
            set {
                this.cDiscountDeductedField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CDiscountDeductedSpecified {
            get {
                return this.cDiscountDeductedFieldSpecified;
            }
            set {
                this.cDiscountDeductedFieldSpecified = value;
            }
        }

        public decimal FCCDiscountDeducted {
            get {
                return this.fCCDiscountDeductedField;
            }
            set {
                this.fCCDiscountDeductedField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FCCDiscountDeductedSpecified {
            get {
                return this.fCCDiscountDeductedFieldSpecified;
            }
            set {
                this.fCCDiscountDeductedFieldSpecified = value;
            }
        }

        public System.DateTime DateDue {
            get {
                return this.dateDueField;
            }
            set {
                this.dateDueField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DateDueSpecified {
            get {
                return this.dateDueFieldSpecified;
            }
            set {
                this.dateDueFieldSpecified = value;
            }
        }

        public System.DateTime DatePaid {
            get {
                return this.datePaidField;
            }
            set {
                this.datePaidField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DatePaidSpecified {
            get {
                return this.datePaidFieldSpecified;
            }
            set {
                this.datePaidFieldSpecified = value;
            }
        }

        public string Dimension5 {
            get {
                return this.dimension5Field;
            }
            set {
                this.dimension5Field = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ProposalOI))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DunningProposalOI))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ProposalAccount))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DunningPropAccount))]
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
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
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
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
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
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public class SearchParameters {
        
        private ServiceDataUsedFields searchFieldsField;
        
        private string sortingField;
        
        private int maxLinesField;
        
        private bool maxLinesFieldSpecified;
        
        private string keyGreaterThanField;

        public ServiceDataUsedFields SearchFields {
            get {
                return this.searchFieldsField;
            }
            set {
                this.searchFieldsField = value;
            }
        }

        public string Sorting {
            get {
                return this.sortingField;
            }
            set {
                this.sortingField = value;
            }
        }

        public int MaxLines {
            get {
                return this.maxLinesField;
            }
            set {
                this.maxLinesField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MaxLinesSpecified {
            get {
                return this.maxLinesFieldSpecified;
            }
            set {
                this.maxLinesFieldSpecified = value;
            }
        }

        public string KeyGreaterThan {
            get {
                return this.keyGreaterThanField;
            }
            set {
                this.keyGreaterThanField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ProposalAccountUsedFields))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DunningPropAccountUsedFields))]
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
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DunningPropAccountUsedFields))]
    public class ProposalAccountUsedFields : ServiceDataUsedFields {
        
        private string proposalIDField;
        
        private string adviceDateField;
        
        private string accountNoField;
        
        private string accountDesignationField;
        
        private string accountDesignation2Field;
        
        private string matchcodeField;
        
        private string accountClassField;
        
        private string statusField;
        
        private string numberOfItemsField;
        
        private string accountBalanceField;
        
        private string currencyField;
        
        private string amountDueField;
        
        private string amountField;
        
        private string bCAmountField;
        
        private string excludeUntilField;
        
        private string termsOfPaymentField;
        
        private string sendAdviceByField;
        
        private string adviceTypeFixField;
        
        private string languageField;
        
        private string addressField;
        
        private string addressReferenceField;
        
        private string contactPersonField;
        
        private string faxField;
        
        private string emailField;
        
        private string countryField;
        
        private string notificationCompletedField;
        
        private string dimension5Field;

        public string ProposalID {
            get {
                return this.proposalIDField;
            }
            set {
                this.proposalIDField = value;
            }
        }

        public string AdviceDate {
            get {
                return this.adviceDateField;
            }
            set {
                this.adviceDateField = value;
            }
        }

        public string AccountNo {
            get {
                return this.accountNoField;
            }
            set {
                this.accountNoField = value;
            }
        }

        public string AccountDesignation {
            get {
                return this.accountDesignationField;
            }
            set {
                this.accountDesignationField = value;
            }
        }

        public string AccountDesignation2 {
            get {
                return this.accountDesignation2Field;
            }
            set {
                this.accountDesignation2Field = value;
            }
        }

        public string Matchcode {
            get {
                return this.matchcodeField;
            }
            set {
                this.matchcodeField = value;
            }
        }

        public string AccountClass {
            get {
                return this.accountClassField;
            }
            set {
                this.accountClassField = value;
            }
        }

        public string Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }

        public string NumberOfItems {
            get {
                return this.numberOfItemsField;
            }
            set {
                this.numberOfItemsField = value;
            }
        }

        public string AccountBalance {
            get {
                return this.accountBalanceField;
            }
            set {
                this.accountBalanceField = value;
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

        public string AmountDue {
            get {
                return this.amountDueField;
            }
            set {
                this.amountDueField = value;
            }
        }

        public string Amount {
            get {
                return this.amountField;
            }
            set {
                this.amountField = value;
            }
        }

        public string BCAmount {
            get {
                return this.bCAmountField;
            }
            set {
                this.bCAmountField = value;
            }
        }

        public string ExcludeUntil {
            get {
                return this.excludeUntilField;
            }
            set {
                this.excludeUntilField = value;
            }
        }

        public string TermsOfPayment {
            get {
                return this.termsOfPaymentField;
            }
            set {
                this.termsOfPaymentField = value;
            }
        }

        public string SendAdviceBy {
            get {
                return this.sendAdviceByField;
            }
            set {
                this.sendAdviceByField = value;
            }
        }

        public string AdviceTypeFix {
            get {
                return this.adviceTypeFixField;
            }
            set {
                this.adviceTypeFixField = value;
            }
        }

        public string Language {
            get {
                return this.languageField;
            }
            set {
                this.languageField = value;
            }
        }

        public string Address {
            get {
                return this.addressField;
            }
            set {
                this.addressField = value;
            }
        }

        public string AddressReference {
            get {
                return this.addressReferenceField;
            }
            set {
                this.addressReferenceField = value;
            }
        }

        public string ContactPerson {
            get {
                return this.contactPersonField;
            }
            set {
                this.contactPersonField = value;
            }
        }

        public string Fax {
            get {
                return this.faxField;
            }
            set {
                this.faxField = value;
            }
        }

        public string Email {
            get {
                return this.emailField;
            }
            set {
                this.emailField = value;
            }
        }

        public string Country {
            get {
                return this.countryField;
            }
            set {
                this.countryField = value;
            }
        }

        public string NotificationCompleted {
            get {
                return this.notificationCompletedField;
            }
            set {
                this.notificationCompletedField = value;
            }
        }

        public string Dimension5 {
            get {
                return this.dimension5Field;
            }
            set {
                this.dimension5Field = value;
            }
        }
    }
}
