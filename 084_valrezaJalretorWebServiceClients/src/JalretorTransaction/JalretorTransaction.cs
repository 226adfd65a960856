namespace valreza.Jalretor.WebServiceClients.JalretorTransaction {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(IIBTransaction))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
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
        
        private string groupIssueField;
        
        private bool keepSignField;

        private bool keepSignFieldSpecified;
        
        private AccountAssignment[] accountAssignmentTabField;
        
        private DownPaymentRequest[] dPRequestTabField;
        
        private FollowerTransactionInfo[] followerTransactionInfoTabField;
        
        public string TransactionType {
            get {
                return this.transactionTypeField;
            }
            set {
                this.transactionTypeField = value;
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
        
        public bool AllowDuplicateBarcode {
            get {
                return this.allowDuplicateBarcodeField;
            }
            set {
                this.allowDuplicateBarcodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AllowDuplicateBarcodeSpecified {
            get {
                return this.allowDuplicateBarcodeFieldSpecified;
            }
            set {
                this.allowDuplicateBarcodeFieldSpecified = value;
            }
        }
        
        public bool PostWithoutArchive {
            get {
                return this.postWithoutArchiveField;
            }
            set {
                this.postWithoutArchiveField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PostWithoutArchiveSpecified {
            get {
                return this.postWithoutArchiveFieldSpecified;
            }
            set {
                this.postWithoutArchiveFieldSpecified = value;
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
        
        public string SelectionTransNoUpdate {
            get {
                return this.selectionTransNoUpdateField;
            }
            set {
                this.selectionTransNoUpdateField = value;
            }
        }
        
        public int TransNumberIntern {
            get {
                return this.transNumberInternField;
            }
            set {
                this.transNumberInternField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TransNumberInternSpecified {
            get {
                return this.transNumberInternFieldSpecified;
            }
            set {
                this.transNumberInternFieldSpecified = value;
            }
        }
        
        public System.DateTime BYTransNumberIntern {
            get {
                return this.bYTransNumberInternField;
            }
            set {
                this.bYTransNumberInternField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BYTransNumberInternSpecified {
            get {
                return this.bYTransNumberInternFieldSpecified;
            }
            set {
                this.bYTransNumberInternFieldSpecified = value;
            }
        }
        
        public int FreeTransNumber {
            get {
                return this.freeTransNumberField;
            }
            set {
                this.freeTransNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FreeTransNumberSpecified {
            get {
                return this.freeTransNumberFieldSpecified;
            }
            set {
                this.freeTransNumberFieldSpecified = value;
            }
        }
        
        public int TransactionDefaultKey {
            get {
                return this.transactionDefaultKeyField;
            }
            set {
                this.transactionDefaultKeyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TransactionDefaultKeySpecified {
            get {
                return this.transactionDefaultKeyFieldSpecified;
            }
            set {
                this.transactionDefaultKeyFieldSpecified = value;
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
        
        public int Stacknumber {
            get {
                return this.stacknumberField;
            }
            set {
                this.stacknumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StacknumberSpecified {
            get {
                return this.stacknumberFieldSpecified;
            }
            set {
                this.stacknumberFieldSpecified = value;
            }
        }
        
        public int IntegrationState {
            get {
                return this.integrationStateField;
            }
            set {
                this.integrationStateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IntegrationStateSpecified {
            get {
                return this.integrationStateFieldSpecified;
            }
            set {
                this.integrationStateFieldSpecified = value;
            }
        }
        
        public int KeyOutstFiAccTrans {
            get {
                return this.keyOutstFiAccTransField;
            }
            set {
                this.keyOutstFiAccTransField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool KeyOutstFiAccTransSpecified {
            get {
                return this.keyOutstFiAccTransFieldSpecified;
            }
            set {
                this.keyOutstFiAccTransFieldSpecified = value;
            }
        }
        
        public bool SilentConfirm {
            get {
                return this.silentConfirmField;
            }
            set {
                this.silentConfirmField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SilentConfirmSpecified {
            get {
                return this.silentConfirmFieldSpecified;
            }
            set {
                this.silentConfirmFieldSpecified = value;
            }
        }
        
        public int NumberOfAccrualPeriods {
            get {
                return this.numberOfAccrualPeriodsField;
            }
            set {
                this.numberOfAccrualPeriodsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NumberOfAccrualPeriodsSpecified {
            get {
                return this.numberOfAccrualPeriodsFieldSpecified;
            }
            set {
                this.numberOfAccrualPeriodsFieldSpecified = value;
            }
        }
        
        public int NumberOfPeriods {
            get {
                return this.numberOfPeriodsField;
            }
            set {
                this.numberOfPeriodsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NumberOfPeriodsSpecified {
            get {
                return this.numberOfPeriodsFieldSpecified;
            }
            set {
                this.numberOfPeriodsFieldSpecified = value;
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
        
        public bool KeepSign {
            get {
                return this.keepSignField;
            }
            set {
                this.keepSignField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool KeepSignSpecified {
            get {
                return this.keepSignFieldSpecified;
            }
            set {
                this.keepSignFieldSpecified = value;
            }
        }
        
        public AccountAssignment[] AccountAssignmentTab {
            get {
                return this.accountAssignmentTabField;
            }
            set {
                this.accountAssignmentTabField = value;
            }
        }
        
        public DownPaymentRequest[] DPRequestTab {
            get {
                return this.dPRequestTabField;
            }
            set {
                this.dPRequestTabField = value;
            }
        }
        
        public FollowerTransactionInfo[] FollowerTransactionInfoTab {
            get {
                return this.followerTransactionInfoTabField;
            }
            set {
                this.followerTransactionInfoTabField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1055.0")]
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
        
        public string AccountNo {
            get {
                return this.accountNoField;
            }
            set {
                this.accountNoField = value;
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
        
        public string SummaryAccount {
            get {
                return this.summaryAccountField;
            }
            set {
                this.summaryAccountField = value;
            }
        }
        
        public string Balance {
            get {
                return this.balanceField;
            }
            set {
                this.balanceField = value;
            }
        }
        
        public int BankNo {
            get {
                return this.bankNoField;
            }
            set {
                this.bankNoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BankNoSpecified {
            get {
                return this.bankNoFieldSpecified;
            }
            set {
                this.bankNoFieldSpecified = value;
            }
        }
        
        public int BanksortingCode {
            get {
                return this.banksortingCodeField;
            }
            set {
                this.banksortingCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BanksortingCodeSpecified {
            get {
                return this.banksortingCodeFieldSpecified;
            }
            set {
                this.banksortingCodeFieldSpecified = value;
            }
        }
        
        public string BankAccountNo {
            get {
                return this.bankAccountNoField;
            }
            set {
                this.bankAccountNoField = value;
            }
        }
        
        public int DepositFormNo {
            get {
                return this.depositFormNoField;
            }
            set {
                this.depositFormNoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DepositFormNoSpecified {
            get {
                return this.depositFormNoFieldSpecified;
            }
            set {
                this.depositFormNoFieldSpecified = value;
            }
        }
        
        public System.DateTime DepositFormDate {
            get {
                return this.depositFormDateField;
            }
            set {
                this.depositFormDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DepositFormDateSpecified {
            get {
                return this.depositFormDateFieldSpecified;
            }
            set {
                this.depositFormDateFieldSpecified = value;
            }
        }
        
        public string ChequeNumber {
            get {
                return this.chequeNumberField;
            }
            set {
                this.chequeNumberField = value;
            }
        }
        
        public System.DateTime ExpiryDate {
            get {
                return this.expiryDateField;
            }
            set {
                this.expiryDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ExpiryDateSpecified {
            get {
                return this.expiryDateFieldSpecified;
            }
            set {
                this.expiryDateFieldSpecified = value;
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
        
        public string AssociatedCompany {
            get {
                return this.associatedCompanyField;
            }
            set {
                this.associatedCompanyField = value;
            }
        }
        
        public string Comment1 {
            get {
                return this.comment1Field;
            }
            set {
                this.comment1Field = value;
            }
        }
        
        public string Comment2 {
            get {
                return this.comment2Field;
            }
            set {
                this.comment2Field = value;
            }
        }
        
        public string Comment3 {
            get {
                return this.comment3Field;
            }
            set {
                this.comment3Field = value;
            }
        }
        
        public System.DateTime AdditionalDate1 {
            get {
                return this.additionalDate1Field;
            }
            set {
                this.additionalDate1Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AdditionalDate1Specified {
            get {
                return this.additionalDate1FieldSpecified;
            }
            set {
                this.additionalDate1FieldSpecified = value;
            }
        }
        
        public System.DateTime AdditionalDate2 {
            get {
                return this.additionalDate2Field;
            }
            set {
                this.additionalDate2Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AdditionalDate2Specified {
            get {
                return this.additionalDate2FieldSpecified;
            }
            set {
                this.additionalDate2FieldSpecified = value;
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
        
        public OIData[] OIDataTab {
            get {
                return this.oIDataTabField;
            }
            set {
                this.oIDataTabField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public class CAccData : ServiceData {
        
        private string costCenterField;
        
        private string costObjectField;
        
        private string dimension3Field;
        
        private string dimension4Field;
        
        private string dimension5Field;
        
        private string dimension6Field;
        
        private string dimension7Field;
        
        private string dimension8Field;
        
        private string discountAccountField;
        
        private int taxCodeField;

        private bool taxCodeFieldSpecified;
        
        private decimal amountField;

        private bool amountFieldSpecified;
        
        private decimal fCAmountField;

        private bool fCAmountFieldSpecified;
        
        private decimal quantityField;

        private bool quantityFieldSpecified;
        
        private string unitField;
        
        private int apportioningField;

        private bool apportioningFieldSpecified;
        
        private decimal factorVariablePartField;

        private bool factorVariablePartFieldSpecified;
        
        private bool statisticalField;

        private bool statisticalFieldSpecified;
        
        private string costElementField;
        
        private string accountNoField;
        
        public string CostCenter {
            get {
                return this.costCenterField;
            }
            set {
                this.costCenterField = value;
            }
        }
        
        public string CostObject {
            get {
                return this.costObjectField;
            }
            set {
                this.costObjectField = value;
            }
        }
        
        public string Dimension3 {
            get {
                return this.dimension3Field;
            }
            set {
                this.dimension3Field = value;
            }
        }
        
        public string Dimension4 {
            get {
                return this.dimension4Field;
            }
            set {
                this.dimension4Field = value;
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
        
        public string Dimension7 {
            get {
                return this.dimension7Field;
            }
            set {
                this.dimension7Field = value;
            }
        }
        
        public string Dimension8 {
            get {
                return this.dimension8Field;
            }
            set {
                this.dimension8Field = value;
            }
        }
        
        public string DiscountAccount {
            get {
                return this.discountAccountField;
            }
            set {
                this.discountAccountField = value;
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
        
        public decimal Quantity {
            get {
                return this.quantityField;
            }
            set {
                this.quantityField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool QuantitySpecified {
            get {
                return this.quantityFieldSpecified;
            }
            set {
                this.quantityFieldSpecified = value;
            }
        }
        
        public string Unit {
            get {
                return this.unitField;
            }
            set {
                this.unitField = value;
            }
        }
        
        public int Apportioning {
            get {
                return this.apportioningField;
            }
            set {
                this.apportioningField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ApportioningSpecified {
            get {
                return this.apportioningFieldSpecified;
            }
            set {
                this.apportioningFieldSpecified = value;
            }
        }
        
        public decimal FactorVariablePart {
            get {
                return this.factorVariablePartField;
            }
            set {
                this.factorVariablePartField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FactorVariablePartSpecified {
            get {
                return this.factorVariablePartFieldSpecified;
            }
            set {
                this.factorVariablePartFieldSpecified = value;
            }
        }
        
        public bool Statistical {
            get {
                return this.statisticalField;
            }
            set {
                this.statisticalField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StatisticalSpecified {
            get {
                return this.statisticalFieldSpecified;
            }
            set {
                this.statisticalFieldSpecified = value;
            }
        }
        
        public string CostElement {
            get {
                return this.costElementField;
            }
            set {
                this.costElementField = value;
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
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Workflow))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(WorkflowStep))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Masterdata))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PostingNote))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FollowerTransactionInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DownPaymentRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OIData))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CAccData))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AccountAssignment))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Transaction))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(IIBTransaction))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1055.0")]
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1055.0")]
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(TransactionUsedFields))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(IIBTransactionUsedFields))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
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
}
