namespace valreza.Jalretor.WebServiceClients.JalretorGenLedgAccount
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public class GenLedgAccount : Account {
        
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
        
        public string AccountType {
            get {
                return this.accountTypeField;
            }
            set {
                this.accountTypeField = value;
            }
        }
        
        public string AccountType_Text {
            get {
                return this.accountType_TextField;
            }
            set {
                this.accountType_TextField = value;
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
        
        public string ForeignCurrency {
            get {
                return this.foreignCurrencyField;
            }
            set {
                this.foreignCurrencyField = value;
            }
        }
        
        public decimal BalanceForeignCurrency {
            get {
                return this.balanceForeignCurrencyField;
            }
            set {
                this.balanceForeignCurrencyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BalanceForeignCurrencySpecified {
            get {
                return this.balanceForeignCurrencyFieldSpecified;
            }
            set {
                this.balanceForeignCurrencyFieldSpecified = value;
            }
        }
        
        public string Hierarchy {
            get {
                return this.hierarchyField;
            }
            set {
                this.hierarchyField = value;
            }
        }
        
        public bool ConsolidateHistCurrencyRate {
            get {
                return this.consolidateHistCurrencyRateField;
            }
            set {
                this.consolidateHistCurrencyRateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ConsolidateHistCurrencyRateSpecified {
            get {
                return this.consolidateHistCurrencyRateFieldSpecified;
            }
            set {
                this.consolidateHistCurrencyRateFieldSpecified = value;
            }
        }
        
        public string WithCostCenter {
            get {
                return this.withCostCenterField;
            }
            set {
                this.withCostCenterField = value;
            }
        }
        
        public string CostCenter {
            get {
                return this.costCenterField;
            }
            set {
                this.costCenterField = value;
            }
        }
        
        public string WithCostObject {
            get {
                return this.withCostObjectField;
            }
            set {
                this.withCostObjectField = value;
            }
        }
        
        public string CostType {
            get {
                return this.costTypeField;
            }
            set {
                this.costTypeField = value;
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
        
        public bool AsCompressionAccount {
            get {
                return this.asCompressionAccountField;
            }
            set {
                this.asCompressionAccountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AsCompressionAccountSpecified {
            get {
                return this.asCompressionAccountFieldSpecified;
            }
            set {
                this.asCompressionAccountFieldSpecified = value;
            }
        }
        
        public bool TurnoverCompute {
            get {
                return this.turnoverComputeField;
            }
            set {
                this.turnoverComputeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TurnoverComputeSpecified {
            get {
                return this.turnoverComputeFieldSpecified;
            }
            set {
                this.turnoverComputeFieldSpecified = value;
            }
        }
        
        public bool FromCarryForward {
            get {
                return this.fromCarryForwardField;
            }
            set {
                this.fromCarryForwardField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FromCarryForwardSpecified {
            get {
                return this.fromCarryForwardFieldSpecified;
            }
            set {
                this.fromCarryForwardFieldSpecified = value;
            }
        }
        
        public string VATID {
            get {
                return this.vATIDField;
            }
            set {
                this.vATIDField = value;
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
        
        public int PlanValueDistrib {
            get {
                return this.planValueDistribField;
            }
            set {
                this.planValueDistribField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PlanValueDistribSpecified {
            get {
                return this.planValueDistribFieldSpecified;
            }
            set {
                this.planValueDistribFieldSpecified = value;
            }
        }
        
        public int LastSettNo {
            get {
                return this.lastSettNoField;
            }
            set {
                this.lastSettNoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LastSettNoSpecified {
            get {
                return this.lastSettNoFieldSpecified;
            }
            set {
                this.lastSettNoFieldSpecified = value;
            }
        }
        
        public string ChequeDepositCtrl {
            get {
                return this.chequeDepositCtrlField;
            }
            set {
                this.chequeDepositCtrlField = value;
            }
        }
        
        public bool ProjectPayments {
            get {
                return this.projectPaymentsField;
            }
            set {
                this.projectPaymentsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ProjectPaymentsSpecified {
            get {
                return this.projectPaymentsFieldSpecified;
            }
            set {
                this.projectPaymentsFieldSpecified = value;
            }
        }
        
        public int WithMovementType {
            get {
                return this.withMovementTypeField;
            }
            set {
                this.withMovementTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool WithMovementTypeSpecified {
            get {
                return this.withMovementTypeFieldSpecified;
            }
            set {
                this.withMovementTypeFieldSpecified = value;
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
        
        public int BankType {
            get {
                return this.bankTypeField;
            }
            set {
                this.bankTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BankTypeSpecified {
            get {
                return this.bankTypeFieldSpecified;
            }
            set {
                this.bankTypeFieldSpecified = value;
            }
        }
        
        public string BankCountry {
            get {
                return this.bankCountryField;
            }
            set {
                this.bankCountryField = value;
            }
        }
        
        public string BankName {
            get {
                return this.bankNameField;
            }
            set {
                this.bankNameField = value;
            }
        }
        
        public int BankCodeNo {
            get {
                return this.bankCodeNoField;
            }
            set {
                this.bankCodeNoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BankCodeNoSpecified {
            get {
                return this.bankCodeNoFieldSpecified;
            }
            set {
                this.bankCodeNoFieldSpecified = value;
            }
        }
        
        public string BankBranch {
            get {
                return this.bankBranchField;
            }
            set {
                this.bankBranchField = value;
            }
        }
        
        public string BankSwift {
            get {
                return this.bankSwiftField;
            }
            set {
                this.bankSwiftField = value;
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
        
        public int DaillyCode {
            get {
                return this.daillyCodeField;
            }
            set {
                this.daillyCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DaillyCodeSpecified {
            get {
                return this.daillyCodeFieldSpecified;
            }
            set {
                this.daillyCodeFieldSpecified = value;
            }
        }
        
        public string BillOfExchangeCtrl {
            get {
                return this.billOfExchangeCtrlField;
            }
            set {
                this.billOfExchangeCtrlField = value;
            }
        }
        
        public string ClearingAccount {
            get {
                return this.clearingAccountField;
            }
            set {
                this.clearingAccountField = value;
            }
        }
        
        public string DDClearingAccount {
            get {
                return this.dDClearingAccountField;
            }
            set {
                this.dDClearingAccountField = value;
            }
        }
        
        public string ClarificationAccount {
            get {
                return this.clarificationAccountField;
            }
            set {
                this.clarificationAccountField = value;
            }
        }
        
        public string PromissoryNote {
            get {
                return this.promissoryNoteField;
            }
            set {
                this.promissoryNoteField = value;
            }
        }
        
        public string BOEClearingAccount {
            get {
                return this.bOEClearingAccountField;
            }
            set {
                this.bOEClearingAccountField = value;
            }
        }
        
        public string TransmissionType {
            get {
                return this.transmissionTypeField;
            }
            set {
                this.transmissionTypeField = value;
            }
        }
        
        public decimal Creditline {
            get {
                return this.creditlineField;
            }
            set {
                this.creditlineField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CreditlineSpecified {
            get {
                return this.creditlineFieldSpecified;
            }
            set {
                this.creditlineFieldSpecified = value;
            }
        }
        
        public decimal CreditlineInterest {
            get {
                return this.creditlineInterestField;
            }
            set {
                this.creditlineInterestField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CreditlineInterestSpecified {
            get {
                return this.creditlineInterestFieldSpecified;
            }
            set {
                this.creditlineInterestFieldSpecified = value;
            }
        }
        
        public decimal OverdraftInterest {
            get {
                return this.overdraftInterestField;
            }
            set {
                this.overdraftInterestField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OverdraftInterestSpecified {
            get {
                return this.overdraftInterestFieldSpecified;
            }
            set {
                this.overdraftInterestFieldSpecified = value;
            }
        }
        
        public string CurrentChequeNo {
            get {
                return this.currentChequeNoField;
            }
            set {
                this.currentChequeNoField = value;
            }
        }
        
        public int CurrentBillOfExchangeNo {
            get {
                return this.currentBillOfExchangeNoField;
            }
            set {
                this.currentBillOfExchangeNoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CurrentBillOfExchangeNoSpecified {
            get {
                return this.currentBillOfExchangeNoFieldSpecified;
            }
            set {
                this.currentBillOfExchangeNoFieldSpecified = value;
            }
        }
        
        public string ChequeClearingAccount {
            get {
                return this.chequeClearingAccountField;
            }
            set {
                this.chequeClearingAccountField = value;
            }
        }
        
        public string ChequeControl {
            get {
                return this.chequeControlField;
            }
            set {
                this.chequeControlField = value;
            }
        }
        
        public string SenderIdent {
            get {
                return this.senderIdentField;
            }
            set {
                this.senderIdentField = value;
            }
        }
        
        public string IBANNumber {
            get {
                return this.iBANNumberField;
            }
            set {
                this.iBANNumberField = value;
            }
        }
        
        public string CheckDigit {
            get {
                return this.checkDigitField;
            }
            set {
                this.checkDigitField = value;
            }
        }
        
        public string ShortPayables {
            get {
                return this.shortPayablesField;
            }
            set {
                this.shortPayablesField = value;
            }
        }
        
        public string ESRParticipatorNo {
            get {
                return this.eSRParticipatorNoField;
            }
            set {
                this.eSRParticipatorNoField = value;
            }
        }
        
        public string ESRBankNo {
            get {
                return this.eSRBankNoField;
            }
            set {
                this.eSRBankNoField = value;
            }
        }
        
        public string DMTIdent {
            get {
                return this.dMTIdentField;
            }
            set {
                this.dMTIdentField = value;
            }
        }
        
        public bool DiscountAllowed {
            get {
                return this.discountAllowedField;
            }
            set {
                this.discountAllowedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DiscountAllowedSpecified {
            get {
                return this.discountAllowedFieldSpecified;
            }
            set {
                this.discountAllowedFieldSpecified = value;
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
        
        public string FilepathForeignPayments {
            get {
                return this.filepathForeignPaymentsField;
            }
            set {
                this.filepathForeignPaymentsField = value;
            }
        }
        
        public string FilepathDomesticPayments {
            get {
                return this.filepathDomesticPaymentsField;
            }
            set {
                this.filepathDomesticPaymentsField = value;
            }
        }
        
        public int AnbuAccount {
            get {
                return this.anbuAccountField;
            }
            set {
                this.anbuAccountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AnbuAccountSpecified {
            get {
                return this.anbuAccountFieldSpecified;
            }
            set {
                this.anbuAccountFieldSpecified = value;
            }
        }
        
        public BalancePosition[] BalancePositionsTab {
            get {
                return this.balancePositionsTabField;
            }
            set {
                this.balancePositionsTabField = value;
            }
        }
        
        public Balance[] StartBalancesTab {
            get {
                return this.startBalancesTabField;
            }
            set {
                this.startBalancesTabField = value;
            }
        }
        
        public AccountingRegulation4GLA[] AccountingRegulationsTab {
            get {
                return this.accountingRegulationsTabField;
            }
            set {
                this.accountingRegulationsTabField = value;
            }
        }
        
        public PPCostObjectGroup[] PPCostObjectGroupsTab {
            get {
                return this.pPCostObjectGroupsTabField;
            }
            set {
                this.pPCostObjectGroupsTabField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public class BalancePosition : ServiceData {
        
        private string genLedgAccountField;
        
        private int chartOfAccountsField;
        
        private bool chartOfAccountsFieldSpecified;
        
        private int balanceSheetField;
        
        private bool balanceSheetFieldSpecified;
        
        private string positionField;
        
        private string position_TextField;
        
        private int altChartOfAccountsField;
        
        private bool altChartOfAccountsFieldSpecified;
        
        private int altBalanceSheetField;
        
        private bool altBalanceSheetFieldSpecified;
        
        private string altPositionField;
        
        private string altPosition_TextField;
        
        private int groupField;
        
        private bool groupFieldSpecified;
        
        public string GenLedgAccount {
            get {
                return this.genLedgAccountField;
            }
            set {
                this.genLedgAccountField = value;
            }
        }
        
        public int ChartOfAccounts {
            get {
                return this.chartOfAccountsField;
            }
            set {
                this.chartOfAccountsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ChartOfAccountsSpecified {
            get {
                return this.chartOfAccountsFieldSpecified;
            }
            set {
                this.chartOfAccountsFieldSpecified = value;
            }
        }
        
        public int BalanceSheet {
            get {
                return this.balanceSheetField;
            }
            set {
                this.balanceSheetField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BalanceSheetSpecified {
            get {
                return this.balanceSheetFieldSpecified;
            }
            set {
                this.balanceSheetFieldSpecified = value;
            }
        }
        
        public string Position {
            get {
                return this.positionField;
            }
            set {
                this.positionField = value;
            }
        }
        
        public string Position_Text {
            get {
                return this.position_TextField;
            }
            set {
                this.position_TextField = value;
            }
        }
        
        public int AltChartOfAccounts {
            get {
                return this.altChartOfAccountsField;
            }
            set {
                this.altChartOfAccountsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AltChartOfAccountsSpecified {
            get {
                return this.altChartOfAccountsFieldSpecified;
            }
            set {
                this.altChartOfAccountsFieldSpecified = value;
            }
        }
        
        public int AltBalanceSheet {
            get {
                return this.altBalanceSheetField;
            }
            set {
                this.altBalanceSheetField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AltBalanceSheetSpecified {
            get {
                return this.altBalanceSheetFieldSpecified;
            }
            set {
                this.altBalanceSheetFieldSpecified = value;
            }
        }
        
        public string AltPosition {
            get {
                return this.altPositionField;
            }
            set {
                this.altPositionField = value;
            }
        }
        
        public string AltPosition_Text {
            get {
                return this.altPosition_TextField;
            }
            set {
                this.altPosition_TextField = value;
            }
        }
        
        public int Group {
            get {
                return this.groupField;
            }
            set {
                this.groupField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GroupSpecified {
            get {
                return this.groupFieldSpecified;
            }
            set {
                this.groupFieldSpecified = value;
            }
        }
    }
}
