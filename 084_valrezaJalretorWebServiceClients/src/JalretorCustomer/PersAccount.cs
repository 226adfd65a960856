namespace valreza.Jalretor.WebServiceClients.JalretorCustomer {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Customer))]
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

        /// <remarks/>
        public string VATIdentNo {
            get {
                return this.vATIdentNoField;
            }
            set {
                this.vATIdentNoField = value;
            }
        }
        
        /// <remarks/>
        public string TaxNumber {
            get {
                return this.taxNumberField;
            }
            set {
                this.taxNumberField = value;
            }
        }
        
        /// <remarks/>
        public string CommonGenLedgAcc {
            get {
                return this.commonGenLedgAccField;
            }
            set {
                this.commonGenLedgAccField = value;
            }
        }
        
        /// <remarks/>
        public string CommonGenLedgAcc_Text {
            get {
                return this.commonGenLedgAcc_TextField;
            }
            set {
                this.commonGenLedgAcc_TextField = value;
            }
        }
        
        /// <remarks/>
        public string VendorCustomer {
            get {
                return this.vendorCustomerField;
            }
            set {
                this.vendorCustomerField = value;
            }
        }
        
        /// <remarks/>
        public string GeneralLedgerAcc {
            get {
                return this.generalLedgerAccField;
            }
            set {
                this.generalLedgerAccField = value;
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
        public string ProposalCurrency {
            get {
                return this.proposalCurrencyField;
            }
            set {
                this.proposalCurrencyField = value;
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
        public int CheckDigit {
            get {
                return this.checkDigitField;
            }
            set {
                this.checkDigitField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CheckDigitSpecified {
            get {
                return this.checkDigitFieldSpecified;
            }
            set {
                this.checkDigitFieldSpecified = value;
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
        public string IBANNumber {
            get {
                return this.iBANNumberField;
            }
            set {
                this.iBANNumberField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime LastUsageBankConnection {
            get {
                return this.lastUsageBankConnectionField;
            }
            set {
                this.lastUsageBankConnectionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LastUsageBankConnectionSpecified {
            get {
                return this.lastUsageBankConnectionFieldSpecified;
            }
            set {
                this.lastUsageBankConnectionFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool IsVariousAccount {
            get {
                return this.isVariousAccountField;
            }
            set {
                this.isVariousAccountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsVariousAccountSpecified {
            get {
                return this.isVariousAccountFieldSpecified;
            }
            set {
                this.isVariousAccountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int DunningType {
            get {
                return this.dunningTypeField;
            }
            set {
                this.dunningTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DunningTypeSpecified {
            get {
                return this.dunningTypeFieldSpecified;
            }
            set {
                this.dunningTypeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string DunningLanguage {
            get {
                return this.dunningLanguageField;
            }
            set {
                this.dunningLanguageField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime DunningExclusion {
            get {
                return this.dunningExclusionField;
            }
            set {
                this.dunningExclusionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DunningExclusionSpecified {
            get {
                return this.dunningExclusionFieldSpecified;
            }
            set {
                this.dunningExclusionFieldSpecified = value;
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
        public string Payment {
            get {
                return this.paymentField;
            }
            set {
                this.paymentField = value;
            }
        }
        
        /// <remarks/>
        public string PaymentAccount {
            get {
                return this.paymentAccountField;
            }
            set {
                this.paymentAccountField = value;
            }
        }
        
        /// <remarks/>
        public bool PayingAdvice {
            get {
                return this.payingAdviceField;
            }
            set {
                this.payingAdviceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PayingAdviceSpecified {
            get {
                return this.payingAdviceFieldSpecified;
            }
            set {
                this.payingAdviceFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string PayAdvice {
            get {
                return this.payAdviceField;
            }
            set {
                this.payAdviceField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime PaymentsExclusion {
            get {
                return this.paymentsExclusionField;
            }
            set {
                this.paymentsExclusionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PaymentsExclusionSpecified {
            get {
                return this.paymentsExclusionFieldSpecified;
            }
            set {
                this.paymentsExclusionFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int GraceDays {
            get {
                return this.graceDaysField;
            }
            set {
                this.graceDaysField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GraceDaysSpecified {
            get {
                return this.graceDaysFieldSpecified;
            }
            set {
                this.graceDaysFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool PayOIsSeparate {
            get {
                return this.payOIsSeparateField;
            }
            set {
                this.payOIsSeparateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PayOIsSeparateSpecified {
            get {
                return this.payOIsSeparateFieldSpecified;
            }
            set {
                this.payOIsSeparateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string CustomerIdByVendor {
            get {
                return this.customerIdByVendorField;
            }
            set {
                this.customerIdByVendorField = value;
            }
        }
        
        /// <remarks/>
        public string AccountHolder {
            get {
                return this.accountHolderField;
            }
            set {
                this.accountHolderField = value;
            }
        }
        
        /// <remarks/>
        public int PaymentBehaviour {
            get {
                return this.paymentBehaviourField;
            }
            set {
                this.paymentBehaviourField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PaymentBehaviourSpecified {
            get {
                return this.paymentBehaviourFieldSpecified;
            }
            set {
                this.paymentBehaviourFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal DiscountQuota {
            get {
                return this.discountQuotaField;
            }
            set {
                this.discountQuotaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DiscountQuotaSpecified {
            get {
                return this.discountQuotaFieldSpecified;
            }
            set {
                this.discountQuotaFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool IsAssociationAccount {
            get {
                return this.isAssociationAccountField;
            }
            set {
                this.isAssociationAccountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsAssociationAccountSpecified {
            get {
                return this.isAssociationAccountFieldSpecified;
            }
            set {
                this.isAssociationAccountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string AddedAssociation {
            get {
                return this.addedAssociationField;
            }
            set {
                this.addedAssociationField = value;
            }
        }
        
        /// <remarks/>
        public string CostAllocationBase {
            get {
                return this.costAllocationBaseField;
            }
            set {
                this.costAllocationBaseField = value;
            }
        }
        
        /// <remarks/>
        public string CostAllocationNede {
            get {
                return this.costAllocationNedeField;
            }
            set {
                this.costAllocationNedeField = value;
            }
        }
        
        /// <remarks/>
        public string CustomerID {
            get {
                return this.customerIDField;
            }
            set {
                this.customerIDField = value;
            }
        }
        
        /// <remarks/>
        public string DeclRegister {
            get {
                return this.declRegisterField;
            }
            set {
                this.declRegisterField = value;
            }
        }
        
        /// <remarks/>
        public string DeclRegisterType {
            get {
                return this.declRegisterTypeField;
            }
            set {
                this.declRegisterTypeField = value;
            }
        }
        
        /// <remarks/>
        public string DeclRegCountry {
            get {
                return this.declRegCountryField;
            }
            set {
                this.declRegCountryField = value;
            }
        }
        
        /// <remarks/>
        public string DeclRegCountryCode {
            get {
                return this.declRegCountryCodeField;
            }
            set {
                this.declRegCountryCodeField = value;
            }
        }
        
        /// <remarks/>
        public string DeclRegTransType {
            get {
                return this.declRegTransTypeField;
            }
            set {
                this.declRegTransTypeField = value;
            }
        }
        
        /// <remarks/>
        public string DeclRegServiceCode {
            get {
                return this.declRegServiceCodeField;
            }
            set {
                this.declRegServiceCodeField = value;
            }
        }
        
        /// <remarks/>
        public string DeclRegInvest {
            get {
                return this.declRegInvestField;
            }
            set {
                this.declRegInvestField = value;
            }
        }
        
        /// <remarks/>
        public string DeclRegInvestCode {
            get {
                return this.declRegInvestCodeField;
            }
            set {
                this.declRegInvestCodeField = value;
            }
        }
        
        /// <remarks/>
        public string DeclRegDescription {
            get {
                return this.declRegDescriptionField;
            }
            set {
                this.declRegDescriptionField = value;
            }
        }
        
        /// <remarks/>
        public string DeclRegOeNBItemNo {
            get {
                return this.declRegOeNBItemNoField;
            }
            set {
                this.declRegOeNBItemNoField = value;
            }
        }
        
        /// <remarks/>
        public string DeclRegDesciptionAT {
            get {
                return this.declRegDesciptionATField;
            }
            set {
                this.declRegDesciptionATField = value;
            }
        }
        
        /// <remarks/>
        public string DeclRegDesciptionNL1 {
            get {
                return this.declRegDesciptionNL1Field;
            }
            set {
                this.declRegDesciptionNL1Field = value;
            }
        }
        
        /// <remarks/>
        public string DeclRegDesciptionNL2 {
            get {
                return this.declRegDesciptionNL2Field;
            }
            set {
                this.declRegDesciptionNL2Field = value;
            }
        }
        
        /// <remarks/>
        public string CostAllocationRecipient {
            get {
                return this.costAllocationRecipientField;
            }
            set {
                this.costAllocationRecipientField = value;
            }
        }
        
        /// <remarks/>
        public string DeclRegDNBRegNo {
            get {
                return this.declRegDNBRegNoField;
            }
            set {
                this.declRegDNBRegNoField = value;
            }
        }
        
        /// <remarks/>
        public string DeclRegItemNo {
            get {
                return this.declRegItemNoField;
            }
            set {
                this.declRegItemNoField = value;
            }
        }
        
        /// <remarks/>
        public string DeclRegTraderNumber {
            get {
                return this.declRegTraderNumberField;
            }
            set {
                this.declRegTraderNumberField = value;
            }
        }
        
        /// <remarks/>
        public string DeclRegGoodsCode {
            get {
                return this.declRegGoodsCodeField;
            }
            set {
                this.declRegGoodsCodeField = value;
            }
        }
        
        /// <remarks/>
        public string MaxDunningLevel {
            get {
                return this.maxDunningLevelField;
            }
            set {
                this.maxDunningLevelField = value;
            }
        }
        
        /// <remarks/>
        public decimal NoteLiability {
            get {
                return this.noteLiabilityField;
            }
            set {
                this.noteLiabilityField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NoteLiabilitySpecified {
            get {
                return this.noteLiabilityFieldSpecified;
            }
            set {
                this.noteLiabilityFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string AddressString {
            get {
                return this.addressStringField;
            }
            set {
                this.addressStringField = value;
            }
        }
        
        /// <remarks/>
        public string ROCAddressString {
            get {
                return this.rOCAddressStringField;
            }
            set {
                this.rOCAddressStringField = value;
            }
        }
        
        /// <remarks/>
        public string ROCAddressName {
            get {
                return this.rOCAddressNameField;
            }
            set {
                this.rOCAddressNameField = value;
            }
        }
        
        /// <remarks/>
        public int RefPersAccount {
            get {
                return this.refPersAccountField;
            }
            set {
                this.refPersAccountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RefPersAccountSpecified {
            get {
                return this.refPersAccountFieldSpecified;
            }
            set {
                this.refPersAccountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int InfoAddressNo {
            get {
                return this.infoAddressNoField;
            }
            set {
                this.infoAddressNoField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool InfoAddressNoSpecified {
            get {
                return this.infoAddressNoFieldSpecified;
            }
            set {
                this.infoAddressNoFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int ROCAddressNo {
            get {
                return this.rOCAddressNoField;
            }
            set {
                this.rOCAddressNoField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ROCAddressNoSpecified {
            get {
                return this.rOCAddressNoFieldSpecified;
            }
            set {
                this.rOCAddressNoFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int LegalForm {
            get {
                return this.legalFormField;
            }
            set {
                this.legalFormField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LegalFormSpecified {
            get {
                return this.legalFormFieldSpecified;
            }
            set {
                this.legalFormFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string Country4FPT {
            get {
                return this.country4FPTField;
            }
            set {
                this.country4FPTField = value;
            }
        }
        
        /// <remarks/>
        public int Country4Z5A {
            get {
                return this.country4Z5AField;
            }
            set {
                this.country4Z5AField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Country4Z5ASpecified {
            get {
                return this.country4Z5AFieldSpecified;
            }
            set {
                this.country4Z5AFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal CreditLimit {
            get {
                return this.creditLimitField;
            }
            set {
                this.creditLimitField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CreditLimitSpecified {
            get {
                return this.creditLimitFieldSpecified;
            }
            set {
                this.creditLimitFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string CreditWorthiness {
            get {
                return this.creditWorthinessField;
            }
            set {
                this.creditWorthinessField = value;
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
        public bool ExclusionCentralClearing {
            get {
                return this.exclusionCentralClearingField;
            }
            set {
                this.exclusionCentralClearingField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ExclusionCentralClearingSpecified {
            get {
                return this.exclusionCentralClearingFieldSpecified;
            }
            set {
                this.exclusionCentralClearingFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal AmountDueOIs {
            get {
                return this.amountDueOIsField;
            }
            set {
                this.amountDueOIsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AmountDueOIsSpecified {
            get {
                return this.amountDueOIsFieldSpecified;
            }
            set {
                this.amountDueOIsFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string Crefonumber {
            get {
                return this.crefonumberField;
            }
            set {
                this.crefonumberField = value;
            }
        }
        
        /// <remarks/>
        public int AccAccountSettle {
            get {
                return this.accAccountSettleField;
            }
            set {
                this.accAccountSettleField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AccAccountSettleSpecified {
            get {
                return this.accAccountSettleFieldSpecified;
            }
            set {
                this.accAccountSettleFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string RefVendorCustomer {
            get {
                return this.refVendorCustomerField;
            }
            set {
                this.refVendorCustomerField = value;
            }
        }
        
        /// <remarks/>
        public string PaymExclusionReason {
            get {
                return this.paymExclusionReasonField;
            }
            set {
                this.paymExclusionReasonField = value;
            }
        }
        
        /// <remarks/>
        public string PaymExclusionReason_Text {
            get {
                return this.paymExclusionReason_TextField;
            }
            set {
                this.paymExclusionReason_TextField = value;
            }
        }
        
        /// <remarks/>
        public BankDetails[] AlternativeBankDetailsTab {
            get {
                return this.alternativeBankDetailsTabField;
            }
            set {
                this.alternativeBankDetailsTabField = value;
            }
        }
    }
}
