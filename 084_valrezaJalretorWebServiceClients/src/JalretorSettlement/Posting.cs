using System.Xml.Serialization;

namespace valreza.Jalretor.WebServiceClients.JalretorSettlement {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OI))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SettlementRow))]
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
        
        public string Account {
            get {
                return this.accountField;
            }
            set {
                this.accountField = value;
            }
        }
        
        public string Class {
            get {
                return this.classField;
            }
            set {
                this.classField = value;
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
        
        public int TaxCode {
            get {
                return this.taxCodeField;
            }
            set {
                this.taxCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TaxCodeSpecified {
            get {
                return this.taxCodeFieldSpecified;
            }
            set {
                this.taxCodeFieldSpecified = value;
            }
        }
        
        public string PostingID {
            get {
                return this.postingIDField;
            }
            set {
                this.postingIDField = value;
            }
        }
        
        public string InfoContraAccount {
            get {
                return this.infoContraAccountField;
            }
            set {
                this.infoContraAccountField = value;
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
        
        public decimal PostingAmount {
            get {
                return this.postingAmountField;
            }
            set {
                this.postingAmountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PostingAmountSpecified {
            get {
                return this.postingAmountFieldSpecified;
            }
            set {
                this.postingAmountFieldSpecified = value;
            }
        }
        
        public decimal Turnover {
            get {
                return this.turnoverField;
            }
            set {
                this.turnoverField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TurnoverSpecified {
            get {
                return this.turnoverFieldSpecified;
            }
            set {
                this.turnoverFieldSpecified = value;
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
        
        public decimal FCPostingAmount {
            get {
                return this.fCPostingAmountField;
            }
            set {
                this.fCPostingAmountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FCPostingAmountSpecified {
            get {
                return this.fCPostingAmountFieldSpecified;
            }
            set {
                this.fCPostingAmountFieldSpecified = value;
            }
        }
        
        public decimal FCTurnover {
            get {
                return this.fCTurnoverField;
            }
            set {
                this.fCTurnoverField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FCTurnoverSpecified {
            get {
                return this.fCTurnoverFieldSpecified;
            }
            set {
                this.fCTurnoverFieldSpecified = value;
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
        
        public int LedgerEntryNumber {
            get {
                return this.ledgerEntryNumberField;
            }
            set {
                this.ledgerEntryNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LedgerEntryNumberSpecified {
            get {
                return this.ledgerEntryNumberFieldSpecified;
            }
            set {
                this.ledgerEntryNumberFieldSpecified = value;
            }
        }
        
        public System.DateTime EntryOn {
            get {
                return this.entryOnField;
            }
            set {
                this.entryOnField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EntryOnSpecified {
            get {
                return this.entryOnFieldSpecified;
            }
            set {
                this.entryOnFieldSpecified = value;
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
        
        public System.DateTime PostingOn {
            get {
                return this.postingOnField;
            }
            set {
                this.postingOnField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PostingOnSpecified {
            get {
                return this.postingOnFieldSpecified;
            }
            set {
                this.postingOnFieldSpecified = value;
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
        
        public string Origin {
            get {
                return this.originField;
            }
            set {
                this.originField = value;
            }
        }
        
        public int GenLedgeSettlementNumber {
            get {
                return this.genLedgeSettlementNumberField;
            }
            set {
                this.genLedgeSettlementNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GenLedgeSettlementNumberSpecified {
            get {
                return this.genLedgeSettlementNumberFieldSpecified;
            }
            set {
                this.genLedgeSettlementNumberFieldSpecified = value;
            }
        }
        
        public bool GenLedgeSettlement {
            get {
                return this.genLedgeSettlementField;
            }
            set {
                this.genLedgeSettlementField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GenLedgeSettlementSpecified {
            get {
                return this.genLedgeSettlementFieldSpecified;
            }
            set {
                this.genLedgeSettlementFieldSpecified = value;
            }
        }
        
        public bool SelectedToPrint {
            get {
                return this.selectedToPrintField;
            }
            set {
                this.selectedToPrintField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SelectedToPrintSpecified {
            get {
                return this.selectedToPrintFieldSpecified;
            }
            set {
                this.selectedToPrintFieldSpecified = value;
            }
        }
        
        public string GroupMovementType {
            get {
                return this.groupMovementTypeField;
            }
            set {
                this.groupMovementTypeField = value;
            }
        }
        
        public string CommentOnPosting {
            get {
                return this.commentOnPostingField;
            }
            set {
                this.commentOnPostingField = value;
            }
        }
        
        public int SourceCompany {
            get {
                return this.sourceCompanyField;
            }
            set {
                this.sourceCompanyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SourceCompanySpecified {
            get {
                return this.sourceCompanyFieldSpecified;
            }
            set {
                this.sourceCompanyFieldSpecified = value;
            }
        }
        
        public string Right {
            get {
                return this.rightField;
            }
            set {
                this.rightField = value;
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
        
        public string Dimension5 {
            get {
                return this.dimension5Field;
            }
            set {
                this.dimension5Field = value;
            }
        }
        
        public string Dimension6 {
            get {
                return this.dimension6Field;
            }
            set {
                this.dimension6Field = value;
            }
        }
        
        public decimal PartiallySelectedPostingAmount {
            get {
                return this.partiallySelectedPostingAmountField;
            }
            set {
                this.partiallySelectedPostingAmountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PartiallySelectedPostingAmountSpecified {
            get {
                return this.partiallySelectedPostingAmountFieldSpecified;
            }
            set {
                this.partiallySelectedPostingAmountFieldSpecified = value;
            }
        }
        
        public decimal PartiallySelectedFCPostingAmount {
            get {
                return this.partiallySelectedFCPostingAmountField;
            }
            set {
                this.partiallySelectedFCPostingAmountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PartiallySelectedFCPostingAmountSpecified {
            get {
                return this.partiallySelectedFCPostingAmountFieldSpecified;
            }
            set {
                this.partiallySelectedFCPostingAmountFieldSpecified = value;
            }
        }
        
        public CAccData[] CAccDataTab {
            get {
                return this.cAccDataTabField;
            }
            set {
                this.cAccDataTabField = value;
            }
        }
    }
}
