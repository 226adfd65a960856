namespace valreza.Jalretor.WebServiceClients.JalretorVendor {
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
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Vendor))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public class PersAccount : Account {
        
        private string vATIdentNoField;
        
        private string taxNumberField;
        
        private string commonGenLedgAccField;
        
        private string commonGenLedgAcc_TextField;
        
        private string vendorCustomerField;
        
        private string generalLedgerAccField;
        
        private int taxCodeField;
        
        private bool taxCodeFieldSpecified;
        
        private string proposalCurrencyField;
        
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
        
        private int checkDigitField;
        
        private bool checkDigitFieldSpecified;
        
        private string eSRParticipatorNoField;
        
        private string eSRBankNoField;
        
        private string iBANNumberField;
        
        private System.DateTime lastUsageBankConnectionField;
        
        private bool lastUsageBankConnectionFieldSpecified;
        
        private bool isVariousAccountField;
        
        private bool isVariousAccountFieldSpecified;
        
        private int dunningTypeField;
        
        private bool dunningTypeFieldSpecified;
        
        private string dunningLanguageField;
        
        private System.DateTime dunningExclusionField;
        
        private bool dunningExclusionFieldSpecified;
        
        private string paymentConditionField;
        
        private string paymentField;
        
        private string paymentAccountField;
        
        private bool payingAdviceField;
        
        private bool payingAdviceFieldSpecified;
        
        private string payAdviceField;
        
        private System.DateTime paymentsExclusionField;
        
        private bool paymentsExclusionFieldSpecified;
        
        private int graceDaysField;
        
        private bool graceDaysFieldSpecified;
        
        private bool payOIsSeparateField;
        
        private bool payOIsSeparateFieldSpecified;
        
        private string customerIdByVendorField;
        
        private string accountHolderField;
        
        private int paymentBehaviourField;
        
        private bool paymentBehaviourFieldSpecified;
        
        private decimal discountQuotaField;
        
        private bool discountQuotaFieldSpecified;
        
        private bool isAssociationAccountField;
        
        private bool isAssociationAccountFieldSpecified;
        
        private string addedAssociationField;
        
        private string costAllocationBaseField;
        
        private string costAllocationNedeField;
        
        private string customerIDField;
        
        private string declRegisterField;
        
        private string declRegisterTypeField;
        
        private string declRegCountryField;
        
        private string declRegCountryCodeField;
        
        private string declRegTransTypeField;
        
        private string declRegServiceCodeField;
        
        private string declRegInvestField;
        
        private string declRegInvestCodeField;
        
        private string declRegDescriptionField;
        
        private string declRegOeNBItemNoField;
        
        private string declRegDesciptionATField;
        
        private string declRegDesciptionNL1Field;
        
        private string declRegDesciptionNL2Field;
        
        private string costAllocationRecipientField;
        
        private string declRegDNBRegNoField;
        
        private string declRegItemNoField;
        
        private string declRegTraderNumberField;
        
        private string declRegGoodsCodeField;
        
        private string maxDunningLevelField;
        
        private decimal noteLiabilityField;
        
        private bool noteLiabilityFieldSpecified;
        
        private string addressStringField;
        
        private string rOCAddressStringField;
        
        private string rOCAddressNameField;
        
        private int refPersAccountField;
        
        private bool refPersAccountFieldSpecified;
        
        private int infoAddressNoField;
        
        private bool infoAddressNoFieldSpecified;
        
        private int rOCAddressNoField;
        
        private bool rOCAddressNoFieldSpecified;
        
        private int legalFormField;
        
        private bool legalFormFieldSpecified;
        
        private string country4FPTField;
        
        private int country4Z5AField;
        
        private bool country4Z5AFieldSpecified;
        
        private decimal creditLimitField;
        
        private bool creditLimitFieldSpecified;
        
        private string creditWorthinessField;
        
        private string associatedCompanyField;
        
        private bool exclusionCentralClearingField;
        
        private bool exclusionCentralClearingFieldSpecified;
        
        private decimal amountDueOIsField;
        
        private bool amountDueOIsFieldSpecified;
        
        private string crefonumberField;
        
        private int accAccountSettleField;
        
        private bool accAccountSettleFieldSpecified;
        
        private string refVendorCustomerField;
        
        private string paymExclusionReasonField;
        
        private string paymExclusionReason_TextField;
        
        private BankDetails[] alternativeBankDetailsTabField;
        
        public string VATIdentNo {
            get {
                return this.vATIdentNoField;
            }
            set {
                this.vATIdentNoField = value;
            }
        }
        
        public string TaxNumber {
            get {
                return this.taxNumberField;
            }
            set {
                this.taxNumberField = value;
            }
        }
        
        public string CommonGenLedgAcc {
            get {
                return this.commonGenLedgAccField;
            }
            set {
                this.commonGenLedgAccField = value;
            }
        }
        
        public string CommonGenLedgAcc_Text {
            get {
                return this.commonGenLedgAcc_TextField;
            }
            set {
                this.commonGenLedgAcc_TextField = value;
            }
        }
        
        public string VendorCustomer {
            get {
                return this.vendorCustomerField;
            }
            set {
                this.vendorCustomerField = value;
            }
        }
        
        public string GeneralLedgerAcc {
            get {
                return this.generalLedgerAccField;
            }
            set {
                this.generalLedgerAccField = value;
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
        
        public string ProposalCurrency {
            get {
                return this.proposalCurrencyField;
            }
            set {
                this.proposalCurrencyField = value;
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
        
        public int CheckDigit {
            get {
                return this.checkDigitField;
            }
            set {
                this.checkDigitField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CheckDigitSpecified {
            get {
                return this.checkDigitFieldSpecified;
            }
            set {
                this.checkDigitFieldSpecified = value;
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
        
        public string IBANNumber {
            get {
                return this.iBANNumberField;
            }
            set {
                this.iBANNumberField = value;
            }
        }
        
        public System.DateTime LastUsageBankConnection {
            get {
                return this.lastUsageBankConnectionField;
            }
            set {
                this.lastUsageBankConnectionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LastUsageBankConnectionSpecified {
            get {
                return this.lastUsageBankConnectionFieldSpecified;
            }
            set {
                this.lastUsageBankConnectionFieldSpecified = value;
            }
        }
        
        public bool IsVariousAccount {
            get {
                return this.isVariousAccountField;
            }
            set {
                this.isVariousAccountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsVariousAccountSpecified {
            get {
                return this.isVariousAccountFieldSpecified;
            }
            set {
                this.isVariousAccountFieldSpecified = value;
            }
        }
        
        public int DunningType {
            get {
                return this.dunningTypeField;
            }
            set {
                this.dunningTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DunningTypeSpecified {
            get {
                return this.dunningTypeFieldSpecified;
            }
            set {
                this.dunningTypeFieldSpecified = value;
            }
        }
        
        public string DunningLanguage {
            get {
                return this.dunningLanguageField;
            }
            set {
                this.dunningLanguageField = value;
            }
        }
        
        public System.DateTime DunningExclusion {
            get {
                return this.dunningExclusionField;
            }
            set {
                this.dunningExclusionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DunningExclusionSpecified {
            get {
                return this.dunningExclusionFieldSpecified;
            }
            set {
                this.dunningExclusionFieldSpecified = value;
            }
        }
        
        public string PaymentCondition {
            get {
                return this.paymentConditionField;
            }
            set {
                this.paymentConditionField = value;
            }
        }
        
        public string Payment {
            get {
                return this.paymentField;
            }
            set {
                this.paymentField = value;
            }
        }
        
        public string PaymentAccount {
            get {
                return this.paymentAccountField;
            }
            set {
                this.paymentAccountField = value;
            }
        }
        
        public bool PayingAdvice {
            get {
                return this.payingAdviceField;
            }
            set {
                this.payingAdviceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PayingAdviceSpecified {
            get {
                return this.payingAdviceFieldSpecified;
            }
            set {
                this.payingAdviceFieldSpecified = value;
            }
        }
        
        public string PayAdvice {
            get {
                return this.payAdviceField;
            }
            set {
                this.payAdviceField = value;
            }
        }
        
        public System.DateTime PaymentsExclusion {
            get {
                return this.paymentsExclusionField;
            }
            set {
                this.paymentsExclusionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PaymentsExclusionSpecified {
            get {
                return this.paymentsExclusionFieldSpecified;
            }
            set {
                this.paymentsExclusionFieldSpecified = value;
            }
        }
        
        public int GraceDays {
            get {
                return this.graceDaysField;
            }
            set {
                this.graceDaysField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GraceDaysSpecified {
            get {
                return this.graceDaysFieldSpecified;
            }
            set {
                this.graceDaysFieldSpecified = value;
            }
        }
        
        public bool PayOIsSeparate {
            get {
                return this.payOIsSeparateField;
            }
            set {
                this.payOIsSeparateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PayOIsSeparateSpecified {
            get {
                return this.payOIsSeparateFieldSpecified;
            }
            set {
                this.payOIsSeparateFieldSpecified = value;
            }
        }
        
        public string CustomerIdByVendor {
            get {
                return this.customerIdByVendorField;
            }
            set {
                this.customerIdByVendorField = value;
            }
        }
        
        public string AccountHolder {
            get {
                return this.accountHolderField;
            }
            set {
                this.accountHolderField = value;
            }
        }
        
        public int PaymentBehaviour {
            get {
                return this.paymentBehaviourField;
            }
            set {
                this.paymentBehaviourField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PaymentBehaviourSpecified {
            get {
                return this.paymentBehaviourFieldSpecified;
            }
            set {
                this.paymentBehaviourFieldSpecified = value;
            }
        }
        
        public decimal DiscountQuota {
            get {
                return this.discountQuotaField;
            }
            set {
                this.discountQuotaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DiscountQuotaSpecified {
            get {
                return this.discountQuotaFieldSpecified;
            }
            set {
                this.discountQuotaFieldSpecified = value;
            }
        }
        
        public bool IsAssociationAccount {
            get {
                return this.isAssociationAccountField;
            }
            set {
                this.isAssociationAccountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsAssociationAccountSpecified {
            get {
                return this.isAssociationAccountFieldSpecified;
            }
            set {
                this.isAssociationAccountFieldSpecified = value;
            }
        }
        
        public string AddedAssociation {
            get {
                return this.addedAssociationField;
            }
            set {
                this.addedAssociationField = value;
            }
        }
        
        public string CostAllocationBase {
            get {
                return this.costAllocationBaseField;
            }
            set {
                this.costAllocationBaseField = value;
            }
        }
        
        public string CostAllocationNede {
            get {
                return this.costAllocationNedeField;
            }
            set {
                this.costAllocationNedeField = value;
            }
        }
        
        public string CustomerID {
            get {
                return this.customerIDField;
            }
            set {
                this.customerIDField = value;
            }
        }
        
        public string DeclRegister {
            get {
                return this.declRegisterField;
            }
            set {
                this.declRegisterField = value;
            }
        }
        
        public string DeclRegisterType {
            get {
                return this.declRegisterTypeField;
            }
            set {
                this.declRegisterTypeField = value;
            }
        }
        
        public string DeclRegCountry {
            get {
                return this.declRegCountryField;
            }
            set {
                this.declRegCountryField = value;
            }
        }
        
        public string DeclRegCountryCode {
            get {
                return this.declRegCountryCodeField;
            }
            set {
                this.declRegCountryCodeField = value;
            }
        }
        
        public string DeclRegTransType {
            get {
                return this.declRegTransTypeField;
            }
            set {
                this.declRegTransTypeField = value;
            }
        }
        
        public string DeclRegServiceCode {
            get {
                return this.declRegServiceCodeField;
            }
            set {
                this.declRegServiceCodeField = value;
            }
        }
        
        public string DeclRegInvest {
            get {
                return this.declRegInvestField;
            }
            set {
                this.declRegInvestField = value;
            }
        }
        
        public string DeclRegInvestCode {
            get {
                return this.declRegInvestCodeField;
            }
            set {
                this.declRegInvestCodeField = value;
            }
        }
        
        public string DeclRegDescription {
            get {
                return this.declRegDescriptionField;
            }
            set {
                this.declRegDescriptionField = value;
            }
        }
        
        public string DeclRegOeNBItemNo {
            get {
                return this.declRegOeNBItemNoField;
            }
            set {
                this.declRegOeNBItemNoField = value;
            }
        }
        
        public string DeclRegDesciptionAT {
            get {
                return this.declRegDesciptionATField;
            }
            set {
                this.declRegDesciptionATField = value;
            }
        }
        
        public string DeclRegDesciptionNL1 {
            get {
                return this.declRegDesciptionNL1Field;
            }
            set {
                this.declRegDesciptionNL1Field = value;
            }
        }
        
        public string DeclRegDesciptionNL2 {
            get {
                return this.declRegDesciptionNL2Field;
            }
            set {
                this.declRegDesciptionNL2Field = value;
            }
        }
        
        public string CostAllocationRecipient {
            get {
                return this.costAllocationRecipientField;
            }
            set {
                this.costAllocationRecipientField = value;
            }
        }
        
        public string DeclRegDNBRegNo {
            get {
                return this.declRegDNBRegNoField;
            }
            set {
                this.declRegDNBRegNoField = value;
            }
        }
        
        public string DeclRegItemNo {
            get {
                return this.declRegItemNoField;
            }
            set {
                this.declRegItemNoField = value;
            }
        }
        
        public string DeclRegTraderNumber {
            get {
                return this.declRegTraderNumberField;
            }
            set {
                this.declRegTraderNumberField = value;
            }
        }
        
        public string DeclRegGoodsCode {
            get {
                return this.declRegGoodsCodeField;
            }
            set {
                this.declRegGoodsCodeField = value;
            }
        }
        
        public string MaxDunningLevel {
            get {
                return this.maxDunningLevelField;
            }
            set {
                this.maxDunningLevelField = value;
            }
        }
        
        public decimal NoteLiability {
            get {
                return this.noteLiabilityField;
            }
            set {
                this.noteLiabilityField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NoteLiabilitySpecified {
            get {
                return this.noteLiabilityFieldSpecified;
            }
            set {
                this.noteLiabilityFieldSpecified = value;
            }
        }
        
        public string AddressString {
            get {
                return this.addressStringField;
            }
            set {
                this.addressStringField = value;
            }
        }
        
        public string ROCAddressString {
            get {
                return this.rOCAddressStringField;
            }
            set {
                this.rOCAddressStringField = value;
            }
        }
        
        public string ROCAddressName {
            get {
                return this.rOCAddressNameField;
            }
            set {
                this.rOCAddressNameField = value;
            }
        }
        
        public int RefPersAccount {
            get {
                return this.refPersAccountField;
            }
            set {
                this.refPersAccountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RefPersAccountSpecified {
            get {
                return this.refPersAccountFieldSpecified;
            }
            set {
                this.refPersAccountFieldSpecified = value;
            }
        }
        
        public int InfoAddressNo {
            get {
                return this.infoAddressNoField;
            }
            set {
                this.infoAddressNoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool InfoAddressNoSpecified {
            get {
                return this.infoAddressNoFieldSpecified;
            }
            set {
                this.infoAddressNoFieldSpecified = value;
            }
        }
        
        public int ROCAddressNo {
            get {
                return this.rOCAddressNoField;
            }
            set {
                this.rOCAddressNoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ROCAddressNoSpecified {
            get {
                return this.rOCAddressNoFieldSpecified;
            }
            set {
                this.rOCAddressNoFieldSpecified = value;
            }
        }
        
        public int LegalForm {
            get {
                return this.legalFormField;
            }
            set {
                this.legalFormField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LegalFormSpecified {
            get {
                return this.legalFormFieldSpecified;
            }
            set {
                this.legalFormFieldSpecified = value;
            }
        }
        
        public string Country4FPT {
            get {
                return this.country4FPTField;
            }
            set {
                this.country4FPTField = value;
            }
        }
        
        public int Country4Z5A {
            get {
                return this.country4Z5AField;
            }
            set {
                this.country4Z5AField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Country4Z5ASpecified {
            get {
                return this.country4Z5AFieldSpecified;
            }
            set {
                this.country4Z5AFieldSpecified = value;
            }
        }
        
        public decimal CreditLimit {
            get {
                return this.creditLimitField;
            }
            set {
                this.creditLimitField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CreditLimitSpecified {
            get {
                return this.creditLimitFieldSpecified;
            }
            set {
                this.creditLimitFieldSpecified = value;
            }
        }
        
        public string CreditWorthiness {
            get {
                return this.creditWorthinessField;
            }
            set {
                this.creditWorthinessField = value;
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
        
        public bool ExclusionCentralClearing {
            get {
                return this.exclusionCentralClearingField;
            }
            set {
                this.exclusionCentralClearingField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ExclusionCentralClearingSpecified {
            get {
                return this.exclusionCentralClearingFieldSpecified;
            }
            set {
                this.exclusionCentralClearingFieldSpecified = value;
            }
        }
        
        public decimal AmountDueOIs {
            get {
                return this.amountDueOIsField;
            }
            set {
                this.amountDueOIsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AmountDueOIsSpecified {
            get {
                return this.amountDueOIsFieldSpecified;
            }
            set {
                this.amountDueOIsFieldSpecified = value;
            }
        }
        
        public string Crefonumber {
            get {
                return this.crefonumberField;
            }
            set {
                this.crefonumberField = value;
            }
        }
        
        public int AccAccountSettle {
            get {
                return this.accAccountSettleField;
            }
            set {
                this.accAccountSettleField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AccAccountSettleSpecified {
            get {
                return this.accAccountSettleFieldSpecified;
            }
            set {
                this.accAccountSettleFieldSpecified = value;
            }
        }
        
        public string RefVendorCustomer {
            get {
                return this.refVendorCustomerField;
            }
            set {
                this.refVendorCustomerField = value;
            }
        }
        
        public string PaymExclusionReason {
            get {
                return this.paymExclusionReasonField;
            }
            set {
                this.paymExclusionReasonField = value;
            }
        }
        
        public string PaymExclusionReason_Text {
            get {
                return this.paymExclusionReason_TextField;
            }
            set {
                this.paymExclusionReason_TextField = value;
            }
        }
        
        public BankDetails[] AlternativeBankDetailsTab {
            get {
                return this.alternativeBankDetailsTabField;
            }
            set {
                this.alternativeBankDetailsTabField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BankDetails))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Account))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PersAccount))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Vendor))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public class BankDetails : ServiceData {
        
        private string accountField;
        
        private int bankNoField;
        
        private bool bankNoFieldSpecified;
        
        private int bankTypeField;
        
        private bool bankTypeFieldSpecified;
        
        private string bankCountryField;
        
        private string bankNameField;
        
        private int bankCodeNoField;
        
        private bool bankCodeNoFieldSpecified;
        
        private string bankSwiftField;
        
        private string bankAccountNoField;
        
        private int checkDigitField;
        
        private bool checkDigitFieldSpecified;
        
        private string iBANNumberField;
        
        private string accountHolderField;
        
        private string eSRParticipatorNoField;
        
        private string eSRBankNoField;
        
        private System.DateTime lastUsageField;
        
        private bool lastUsageFieldSpecified;
        
        private string bankBranchField;
        
        public string Account {
            get {
                return this.accountField;
            }
            set {
                this.accountField = value;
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
        
        public int CheckDigit {
            get {
                return this.checkDigitField;
            }
            set {
                this.checkDigitField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CheckDigitSpecified {
            get {
                return this.checkDigitFieldSpecified;
            }
            set {
                this.checkDigitFieldSpecified = value;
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
        
        public string AccountHolder {
            get {
                return this.accountHolderField;
            }
            set {
                this.accountHolderField = value;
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
        
        public System.DateTime LastUsage {
            get {
                return this.lastUsageField;
            }
            set {
                this.lastUsageField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LastUsageSpecified {
            get {
                return this.lastUsageFieldSpecified;
            }
            set {
                this.lastUsageFieldSpecified = value;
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
}
