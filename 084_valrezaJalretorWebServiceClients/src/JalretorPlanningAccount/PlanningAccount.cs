namespace valreza.Jalretor.WebServiceClients.JalretorPlanningAccount
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class PlanningAccount : GenLedgAccount {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PlanningAccount))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class GenLedgAccount : Account {
        
        private string accountTypeField;
        
        private string accountType_TextField;
        
        private string discountAccountField;
        
        private string foreignCurrencyField;
        
        private decimal balanceForeignCurrencyField;
        
        private bool balanceForeignCurrencyFieldSpecified;
        
        private string hierarchyField;
        
        private bool consolidateHistCurrencyRateField;
        
        private bool consolidateHistCurrencyRateFieldSpecified;
        
        private string withCostCenterField;
        
        private string costCenterField;
        
        private string withCostObjectField;
        
        private string costTypeField;
        
        private string costElementField;
        
        private bool asCompressionAccountField;
        
        private bool asCompressionAccountFieldSpecified;
        
        private bool turnoverComputeField;
        
        private bool turnoverComputeFieldSpecified;
        
        private bool fromCarryForwardField;
        
        private bool fromCarryForwardFieldSpecified;
        
        private string vATIDField;
        
        private int taxCodeField;
        
        private bool taxCodeFieldSpecified;
        
        private int planValueDistribField;
        
        private bool planValueDistribFieldSpecified;
        
        private int lastSettNoField;
        
        private bool lastSettNoFieldSpecified;
        
        private string chequeDepositCtrlField;
        
        private bool projectPaymentsField;
        
        private bool projectPaymentsFieldSpecified;
        
        private int withMovementTypeField;
        
        private bool withMovementTypeFieldSpecified;
        
        private string noteField;
        
        private int bankNoField;
        
        private bool bankNoFieldSpecified;
        
        private int bankTypeField;
        
        private bool bankTypeFieldSpecified;
        
        private string bankCountryField;
        
        private string bankNameField;
        
        private int bankCodeNoField;
        
        private bool bankCodeNoFieldSpecified;
        
        private string bankBranchField;
        
        private string bankSwiftField;
        
        private string bankAccountNoField;
        
        private int daillyCodeField;
        
        private bool daillyCodeFieldSpecified;
        
        private string billOfExchangeCtrlField;
        
        private string clearingAccountField;
        
        private string dDClearingAccountField;
        
        private string clarificationAccountField;
        
        private string promissoryNoteField;
        
        private string bOEClearingAccountField;
        
        private string transmissionTypeField;
        
        private decimal creditlineField;
        
        private bool creditlineFieldSpecified;
        
        private decimal creditlineInterestField;
        
        private bool creditlineInterestFieldSpecified;
        
        private decimal overdraftInterestField;
        
        private bool overdraftInterestFieldSpecified;
        
        private string currentChequeNoField;
        
        private int currentBillOfExchangeNoField;
        
        private bool currentBillOfExchangeNoFieldSpecified;
        
        private string chequeClearingAccountField;
        
        private string chequeControlField;
        
        private string senderIdentField;
        
        private string iBANNumberField;
        
        private string checkDigitField;
        
        private string shortPayablesField;
        
        private string eSRParticipatorNoField;
        
        private string eSRBankNoField;
        
        private string dMTIdentField;
        
        private bool discountAllowedField;
        
        private bool discountAllowedFieldSpecified;
        
        private string associatedCompanyField;
        
        private string filepathForeignPaymentsField;
        
        private string filepathDomesticPaymentsField;
        
        private int anbuAccountField;
        
        private bool anbuAccountFieldSpecified;
        
        private BalancePosition[] balancePositionsTabField;
        
        private Balance[] startBalancesTabField;
        
        private AccountingRegulation4GLA[] accountingRegulationsTabField;
        
        private PPCostObjectGroup[] pPCostObjectGroupsTabField;
        
        /// <remarks/>
        public string AccountType {
            get {
                return this.accountTypeField;
            }
            set {
                this.accountTypeField = value;
            }
        }
        
        /// <remarks/>
        public string AccountType_Text {
            get {
                return this.accountType_TextField;
            }
            set {
                this.accountType_TextField = value;
            }
        }
        
        /// <remarks/>
        public string DiscountAccount {
            get {
                return this.discountAccountField;
            }
            set {
                this.discountAccountField = value;
            }
        }
        
        /// <remarks/>
        public string ForeignCurrency {
            get {
                return this.foreignCurrencyField;
            }
            set {
                this.foreignCurrencyField = value;
            }
        }
        
        /// <remarks/>
        public decimal BalanceForeignCurrency {
            get {
                return this.balanceForeignCurrencyField;
            }
            set {
                this.balanceForeignCurrencyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BalanceForeignCurrencySpecified {
            get {
                return this.balanceForeignCurrencyFieldSpecified;
            }
            set {
                this.balanceForeignCurrencyFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string Hierarchy {
            get {
                return this.hierarchyField;
            }
            set {
                this.hierarchyField = value;
            }
        }
        
        /// <remarks/>
        public bool ConsolidateHistCurrencyRate {
            get {
                return this.consolidateHistCurrencyRateField;
            }
            set {
                this.consolidateHistCurrencyRateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ConsolidateHistCurrencyRateSpecified {
            get {
                return this.consolidateHistCurrencyRateFieldSpecified;
            }
            set {
                this.consolidateHistCurrencyRateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string WithCostCenter {
            get {
                return this.withCostCenterField;
            }
            set {
                this.withCostCenterField = value;
            }
        }
        
        /// <remarks/>
        public string CostCenter {
            get {
                return this.costCenterField;
            }
            set {
                this.costCenterField = value;
            }
        }
        
        /// <remarks/>
        public string WithCostObject {
            get {
                return this.withCostObjectField;
            }
            set {
                this.withCostObjectField = value;
            }
        }
        
        /// <remarks/>
        public string CostType {
            get {
                return this.costTypeField;
            }
            set {
                this.costTypeField = value;
            }
        }
        
        /// <remarks/>
        public string CostElement {
            get {
                return this.costElementField;
            }
            set {
                this.costElementField = value;
            }
        }
        
        /// <remarks/>
        public bool AsCompressionAccount {
            get {
                return this.asCompressionAccountField;
            }
            set {
                this.asCompressionAccountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AsCompressionAccountSpecified {
            get {
                return this.asCompressionAccountFieldSpecified;
            }
            set {
                this.asCompressionAccountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool TurnoverCompute {
            get {
                return this.turnoverComputeField;
            }
            set {
                this.turnoverComputeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TurnoverComputeSpecified {
            get {
                return this.turnoverComputeFieldSpecified;
            }
            set {
                this.turnoverComputeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool FromCarryForward {
            get {
                return this.fromCarryForwardField;
            }
            set {
                this.fromCarryForwardField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FromCarryForwardSpecified {
            get {
                return this.fromCarryForwardFieldSpecified;
            }
            set {
                this.fromCarryForwardFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string VATID {
            get {
                return this.vATIDField;
            }
            set {
                this.vATIDField = value;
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
        public int PlanValueDistrib {
            get {
                return this.planValueDistribField;
            }
            set {
                this.planValueDistribField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PlanValueDistribSpecified {
            get {
                return this.planValueDistribFieldSpecified;
            }
            set {
                this.planValueDistribFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int LastSettNo {
            get {
                return this.lastSettNoField;
            }
            set {
                this.lastSettNoField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LastSettNoSpecified {
            get {
                return this.lastSettNoFieldSpecified;
            }
            set {
                this.lastSettNoFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string ChequeDepositCtrl {
            get {
                return this.chequeDepositCtrlField;
            }
            set {
                this.chequeDepositCtrlField = value;
            }
        }
        
        /// <remarks/>
        public bool ProjectPayments {
            get {
                return this.projectPaymentsField;
            }
            set {
                this.projectPaymentsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ProjectPaymentsSpecified {
            get {
                return this.projectPaymentsFieldSpecified;
            }
            set {
                this.projectPaymentsFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int WithMovementType {
            get {
                return this.withMovementTypeField;
            }
            set {
                this.withMovementTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool WithMovementTypeSpecified {
            get {
                return this.withMovementTypeFieldSpecified;
            }
            set {
                this.withMovementTypeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string Note {
            get {
                return this.noteField;
            }
            set {
                this.noteField = value;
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
        public int BankType {
            get {
                return this.bankTypeField;
            }
            set {
                this.bankTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BankTypeSpecified {
            get {
                return this.bankTypeFieldSpecified;
            }
            set {
                this.bankTypeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string BankCountry {
            get {
                return this.bankCountryField;
            }
            set {
                this.bankCountryField = value;
            }
        }
        
        /// <remarks/>
        public string BankName {
            get {
                return this.bankNameField;
            }
            set {
                this.bankNameField = value;
            }
        }
        
        /// <remarks/>
        public int BankCodeNo {
            get {
                return this.bankCodeNoField;
            }
            set {
                this.bankCodeNoField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BankCodeNoSpecified {
            get {
                return this.bankCodeNoFieldSpecified;
            }
            set {
                this.bankCodeNoFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string BankBranch {
            get {
                return this.bankBranchField;
            }
            set {
                this.bankBranchField = value;
            }
        }
        
        /// <remarks/>
        public string BankSwift {
            get {
                return this.bankSwiftField;
            }
            set {
                this.bankSwiftField = value;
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
        public int DaillyCode {
            get {
                return this.daillyCodeField;
            }
            set {
                this.daillyCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DaillyCodeSpecified {
            get {
                return this.daillyCodeFieldSpecified;
            }
            set {
                this.daillyCodeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string BillOfExchangeCtrl {
            get {
                return this.billOfExchangeCtrlField;
            }
            set {
                this.billOfExchangeCtrlField = value;
            }
        }
        
        /// <remarks/>
        public string ClearingAccount {
            get {
                return this.clearingAccountField;
            }
            set {
                this.clearingAccountField = value;
            }
        }
        
        /// <remarks/>
        public string DDClearingAccount {
            get {
                return this.dDClearingAccountField;
            }
            set {
                this.dDClearingAccountField = value;
            }
        }
        
        /// <remarks/>
        public string ClarificationAccount {
            get {
                return this.clarificationAccountField;
            }
            set {
                this.clarificationAccountField = value;
            }
        }
        
        /// <remarks/>
        public string PromissoryNote {
            get {
                return this.promissoryNoteField;
            }
            set {
                this.promissoryNoteField = value;
            }
        }
        
        /// <remarks/>
        public string BOEClearingAccount {
            get {
                return this.bOEClearingAccountField;
            }
            set {
                this.bOEClearingAccountField = value;
            }
        }
        
        /// <remarks/>
        public string TransmissionType {
            get {
                return this.transmissionTypeField;
            }
            set {
                this.transmissionTypeField = value;
            }
        }
        
        /// <remarks/>
        public decimal Creditline {
            get {
                return this.creditlineField;
            }
            set {
                this.creditlineField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CreditlineSpecified {
            get {
                return this.creditlineFieldSpecified;
            }
            set {
                this.creditlineFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal CreditlineInterest {
            get {
                return this.creditlineInterestField;
            }
            set {
                this.creditlineInterestField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CreditlineInterestSpecified {
            get {
                return this.creditlineInterestFieldSpecified;
            }
            set {
                this.creditlineInterestFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal OverdraftInterest {
            get {
                return this.overdraftInterestField;
            }
            set {
                this.overdraftInterestField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OverdraftInterestSpecified {
            get {
                return this.overdraftInterestFieldSpecified;
            }
            set {
                this.overdraftInterestFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string CurrentChequeNo {
            get {
                return this.currentChequeNoField;
            }
            set {
                this.currentChequeNoField = value;
            }
        }
        
        /// <remarks/>
        public int CurrentBillOfExchangeNo {
            get {
                return this.currentBillOfExchangeNoField;
            }
            set {
                this.currentBillOfExchangeNoField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CurrentBillOfExchangeNoSpecified {
            get {
                return this.currentBillOfExchangeNoFieldSpecified;
            }
            set {
                this.currentBillOfExchangeNoFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string ChequeClearingAccount {
            get {
                return this.chequeClearingAccountField;
            }
            set {
                this.chequeClearingAccountField = value;
            }
        }
        
        /// <remarks/>
        public string ChequeControl {
            get {
                return this.chequeControlField;
            }
            set {
                this.chequeControlField = value;
            }
        }
        
        /// <remarks/>
        public string SenderIdent {
            get {
                return this.senderIdentField;
            }
            set {
                this.senderIdentField = value;
            }
        }
        
        /// <remarks/>
        public string IBANNumber {
            get {
                return this.iBANNumberField;
            }
            set {
                this.iBANNumberField = value;
            }
        }
        
        /// <remarks/>
        public string CheckDigit {
            get {
                return this.checkDigitField;
            }
            set {
                this.checkDigitField = value;
            }
        }
        
        /// <remarks/>
        public string ShortPayables {
            get {
                return this.shortPayablesField;
            }
            set {
                this.shortPayablesField = value;
            }
        }
        
        /// <remarks/>
        public string ESRParticipatorNo {
            get {
                return this.eSRParticipatorNoField;
            }
            set {
                this.eSRParticipatorNoField = value;
            }
        }
        
        /// <remarks/>
        public string ESRBankNo {
            get {
                return this.eSRBankNoField;
            }
            set {
                this.eSRBankNoField = value;
            }
        }
        
        /// <remarks/>
        public string DMTIdent {
            get {
                return this.dMTIdentField;
            }
            set {
                this.dMTIdentField = value;
            }
        }
        
        /// <remarks/>
        public bool DiscountAllowed {
            get {
                return this.discountAllowedField;
            }
            set {
                this.discountAllowedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DiscountAllowedSpecified {
            get {
                return this.discountAllowedFieldSpecified;
            }
            set {
                this.discountAllowedFieldSpecified = value;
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
        public string FilepathForeignPayments {
            get {
                return this.filepathForeignPaymentsField;
            }
            set {
                this.filepathForeignPaymentsField = value;
            }
        }
        
        /// <remarks/>
        public string FilepathDomesticPayments {
            get {
                return this.filepathDomesticPaymentsField;
            }
            set {
                this.filepathDomesticPaymentsField = value;
            }
        }
        
        /// <remarks/>
        public int AnbuAccount {
            get {
                return this.anbuAccountField;
            }
            set {
                this.anbuAccountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AnbuAccountSpecified {
            get {
                return this.anbuAccountFieldSpecified;
            }
            set {
                this.anbuAccountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public BalancePosition[] BalancePositionsTab {
            get {
                return this.balancePositionsTabField;
            }
            set {
                this.balancePositionsTabField = value;
            }
        }
        
        /// <remarks/>
        public Balance[] StartBalancesTab {
            get {
                return this.startBalancesTabField;
            }
            set {
                this.startBalancesTabField = value;
            }
        }
        
        /// <remarks/>
        public AccountingRegulation4GLA[] AccountingRegulationsTab {
            get {
                return this.accountingRegulationsTabField;
            }
            set {
                this.accountingRegulationsTabField = value;
            }
        }
        
        /// <remarks/>
        public PPCostObjectGroup[] PPCostObjectGroupsTab {
            get {
                return this.pPCostObjectGroupsTabField;
            }
            set {
                this.pPCostObjectGroupsTabField = value;
            }
        }
    }
}
