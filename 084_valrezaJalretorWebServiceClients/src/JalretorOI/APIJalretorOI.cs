namespace valreza.Jalretor.WebServiceClients.JalretorOI {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OI))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public class Posting : ServiceData {
        
        private int transactionKeyField;
        
        private bool transactionKeyFieldSpecified;
        
        private string accountField;
        
        private string classField;
        
        private string postingPeriodField;
        
        private int taxCodeField;
        
        private bool taxCodeFieldSpecified;
        
        private string postingIDField;
        
        private string infoContraAccountField;
        
        private decimal debitField;
        
        private bool debitFieldSpecified;
        
        private decimal creditField;
        
        private bool creditFieldSpecified;
        
        private decimal postingAmountField;
        
        private bool postingAmountFieldSpecified;
        
        private decimal turnoverField;
        
        private bool turnoverFieldSpecified;
        
        private string textField;
        
        private decimal fCDebitField;
        
        private bool fCDebitFieldSpecified;
        
        private decimal fCCreditField;
        
        private bool fCCreditFieldSpecified;
        
        private decimal fCPostingAmountField;
        
        private bool fCPostingAmountFieldSpecified;
        
        private decimal fCTurnoverField;
        
        private bool fCTurnoverFieldSpecified;
        
        private string transTypeField;
        
        private int ledgerEntryNumberField;
        
        private bool ledgerEntryNumberFieldSpecified;
        
        private System.DateTime entryOnField;
        
        private bool entryOnFieldSpecified;
        
        private string entryFromField;
        
        private System.DateTime postingOnField;
        
        private bool postingOnFieldSpecified;
        
        private string postingFromField;
        
        private System.DateTime transDateField;
        
        private bool transDateFieldSpecified;
        
        private string transNumberField;
        
        private string internalTransNoField;
        
        private string refField;
        
        private string currencyField;
        
        private decimal rateField;
        
        private bool rateFieldSpecified;
        
        private string originField;
        
        private int genLedgeSettlementNumberField;
        
        private bool genLedgeSettlementNumberFieldSpecified;
        
        private bool genLedgeSettlementField;
        
        private bool genLedgeSettlementFieldSpecified;
        
        private bool selectedToPrintField;
        
        private bool selectedToPrintFieldSpecified;
        
        private string groupMovementTypeField;
        
        private string commentOnPostingField;
        
        private int sourceCompanyField;
        
        private bool sourceCompanyFieldSpecified;
        
        private string rightField;
        
        private string accountDesignationField;
        
        private string accountDesignation2Field;
        
        private string dimension5Field;
        
        private string dimension6Field;
        
        private decimal partiallySelectedPostingAmountField;
        
        private bool partiallySelectedPostingAmountFieldSpecified;
        
        private decimal partiallySelectedFCPostingAmountField;
        
        private bool partiallySelectedFCPostingAmountFieldSpecified;
        
        private CAccData[] cAccDataTabField;

        /// <remarks/>
        public int TransactionKey {
            get {
                return this.transactionKeyField;
            }
            set {
                this.transactionKeyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TransactionKeySpecified {
            get {
                return this.transactionKeyFieldSpecified;
            }
            set {
                this.transactionKeyFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string Account {
            get {
                return this.accountField;
            }
            set {
                this.accountField = value;
            }
        }
        
        /// <remarks/>
        public string Class {
            get {
                return this.classField;
            }
            set {
                this.classField = value;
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
        public string PostingID {
            get {
                return this.postingIDField;
            }
            set {
                this.postingIDField = value;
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
        public decimal PostingAmount {
            get {
                return this.postingAmountField;
            }
            set {
                this.postingAmountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PostingAmountSpecified {
            get {
                return this.postingAmountFieldSpecified;
            }
            set {
                this.postingAmountFieldSpecified = value;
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
        public decimal FCPostingAmount {
            get {
                return this.fCPostingAmountField;
            }
            set {
                this.fCPostingAmountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FCPostingAmountSpecified {
            get {
                return this.fCPostingAmountFieldSpecified;
            }
            set {
                this.fCPostingAmountFieldSpecified = value;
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
        public string TransType {
            get {
                return this.transTypeField;
            }
            set {
                this.transTypeField = value;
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
        public string Origin {
            get {
                return this.originField;
            }
            set {
                this.originField = value;
            }
        }
        
        /// <remarks/>
        public int GenLedgeSettlementNumber {
            get {
                return this.genLedgeSettlementNumberField;
            }
            set {
                this.genLedgeSettlementNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GenLedgeSettlementNumberSpecified {
            get {
                return this.genLedgeSettlementNumberFieldSpecified;
            }
            set {
                this.genLedgeSettlementNumberFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool GenLedgeSettlement {
            get {
                return this.genLedgeSettlementField;
            }
            set {
                this.genLedgeSettlementField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GenLedgeSettlementSpecified {
            get {
                return this.genLedgeSettlementFieldSpecified;
            }
            set {
                this.genLedgeSettlementFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool SelectedToPrint {
            get {
                return this.selectedToPrintField;
            }
            set {
                this.selectedToPrintField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SelectedToPrintSpecified {
            get {
                return this.selectedToPrintFieldSpecified;
            }
            set {
                this.selectedToPrintFieldSpecified = value;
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
        public string CommentOnPosting {
            get {
                return this.commentOnPostingField;
            }
            set {
                this.commentOnPostingField = value;
            }
        }
        
        /// <remarks/>
        public int SourceCompany {
            get {
                return this.sourceCompanyField;
            }
            set {
                this.sourceCompanyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SourceCompanySpecified {
            get {
                return this.sourceCompanyFieldSpecified;
            }
            set {
                this.sourceCompanyFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string Right {
            get {
                return this.rightField;
            }
            set {
                this.rightField = value;
            }
        }
        
        /// <remarks/>
        public string AccountDesignation {
            get {
                return this.accountDesignationField;
            }
            set {
                this.accountDesignationField = value;
            }
        }
        
        /// <remarks/>
        public string AccountDesignation2 {
            get {
                return this.accountDesignation2Field;
            }
            set {
                this.accountDesignation2Field = value;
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
        public decimal PartiallySelectedPostingAmount {
            get {
                return this.partiallySelectedPostingAmountField;
            }
            set {
                this.partiallySelectedPostingAmountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PartiallySelectedPostingAmountSpecified {
            get {
                return this.partiallySelectedPostingAmountFieldSpecified;
            }
            set {
                this.partiallySelectedPostingAmountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal PartiallySelectedFCPostingAmount {
            get {
                return this.partiallySelectedFCPostingAmountField;
            }
            set {
                this.partiallySelectedFCPostingAmountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PartiallySelectedFCPostingAmountSpecified {
            get {
                return this.partiallySelectedFCPostingAmountFieldSpecified;
            }
            set {
                this.partiallySelectedFCPostingAmountFieldSpecified = value;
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
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LoadTabCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal LoadTabCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public OI[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((OI[])(this.results[0]));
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LoadCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal LoadCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public OI Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((OI)(this.results[0]));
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LoadTabTestCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal LoadTabTestCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public OI[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((OI[])(this.results[0]));
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DeleteAllSettlementsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal DeleteAllSettlementsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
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
        public bool MustReloadOI {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[1]));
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
}
