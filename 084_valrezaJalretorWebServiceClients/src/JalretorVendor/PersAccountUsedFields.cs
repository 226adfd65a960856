namespace valreza.Jalretor.WebServiceClients.JalretorVendor {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VendorUsedFields))]
    public class PersAccountUsedFields : AccountUsedFields {
        
        private string vATIdentNoField;
        
        private string taxNumberField;
        
        private string commonGenLedgAccField;
        
        private string commonGenLedgAcc_TextField;
        
        private string vendorCustomerField;
        
        private string generalLedgerAccField;
        
        private string taxCodeField;
        
        private string proposalCurrencyField;
        
        private string bankNoField;
        
        private string bankTypeField;
        
        private string bankCountryField;
        
        private string bankNameField;
        
        private string bankCodeNoField;
        
        private string bankBranchField;
        
        private string bankSwiftField;
        
        private string bankAccountNoField;
        
        private string checkDigitField;
        
        private string eSRParticipatorNoField;
        
        private string eSRBankNoField;
        
        private string iBANNumberField;
        
        private string lastUsageBankConnectionField;
        
        private string isVariousAccountField;
        
        private string dunningTypeField;
        
        private string dunningLanguageField;
        
        private string dunningExclusionField;
        
        private string paymentConditionField;
        
        private string paymentField;
        
        private string paymentAccountField;
        
        private string payingAdviceField;
        
        private string payAdviceField;
        
        private string paymentsExclusionField;
        
        private string graceDaysField;
        
        private string payOIsSeparateField;
        
        private string customerIdByVendorField;
        
        private string accountHolderField;
        
        private string paymentBehaviourField;
        
        private string discountQuotaField;
        
        private string isAssociationAccountField;
        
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
        
        private string noteLiabilityField;
        
        private string addressStringField;
        
        private string rOCAddressStringField;
        
        private string rOCAddressNameField;
        
        private string refPersAccountField;
        
        private string infoAddressNoField;
        
        private string rOCAddressNoField;
        
        private string legalFormField;
        
        private string country4FPTField;
        
        private string country4Z5AField;
        
        private string creditLimitField;
        
        private string creditWorthinessField;
        
        private string associatedCompanyField;
        
        private string exclusionCentralClearingField;
        
        private string amountDueOIsField;
        
        private string crefonumberField;
        
        private string accAccountSettleField;
        
        private string refVendorCustomerField;
        
        private string paymExclusionReasonField;
        
        private string paymExclusionReason_TextField;
        
        private string alternativeBankDetailsTabField;
        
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
        
        public string TaxCode {
            get {
                return this.taxCodeField;
            }
            set {
                this.taxCodeField = value;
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
        
        public string BankNo {
            get {
                return this.bankNoField;
            }
            set {
                this.bankNoField = value;
            }
        }
        
        public string BankType {
            get {
                return this.bankTypeField;
            }
            set {
                this.bankTypeField = value;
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
        
        public string BankCodeNo {
            get {
                return this.bankCodeNoField;
            }
            set {
                this.bankCodeNoField = value;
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
        
        public string CheckDigit {
            get {
                return this.checkDigitField;
            }
            set {
                this.checkDigitField = value;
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
        
        public string LastUsageBankConnection {
            get {
                return this.lastUsageBankConnectionField;
            }
            set {
                this.lastUsageBankConnectionField = value;
            }
        }
        
        public string IsVariousAccount {
            get {
                return this.isVariousAccountField;
            }
            set {
                this.isVariousAccountField = value;
            }
        }
        
        public string DunningType {
            get {
                return this.dunningTypeField;
            }
            set {
                this.dunningTypeField = value;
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
        
        public string DunningExclusion {
            get {
                return this.dunningExclusionField;
            }
            set {
                this.dunningExclusionField = value;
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
        
        public string PayingAdvice {
            get {
                return this.payingAdviceField;
            }
            set {
                this.payingAdviceField = value;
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
        
        public string PaymentsExclusion {
            get {
                return this.paymentsExclusionField;
            }
            set {
                this.paymentsExclusionField = value;
            }
        }
        
        public string GraceDays {
            get {
                return this.graceDaysField;
            }
            set {
                this.graceDaysField = value;
            }
        }
        
        public string PayOIsSeparate {
            get {
                return this.payOIsSeparateField;
            }
            set {
                this.payOIsSeparateField = value;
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
        
        public string PaymentBehaviour {
            get {
                return this.paymentBehaviourField;
            }
            set {
                this.paymentBehaviourField = value;
            }
        }
        
        public string DiscountQuota {
            get {
                return this.discountQuotaField;
            }
            set {
                this.discountQuotaField = value;
            }
        }
        
        public string IsAssociationAccount {
            get {
                return this.isAssociationAccountField;
            }
            set {
                this.isAssociationAccountField = value;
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
        
        public string NoteLiability {
            get {
                return this.noteLiabilityField;
            }
            set {
                this.noteLiabilityField = value;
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
        
        public string RefPersAccount {
            get {
                return this.refPersAccountField;
            }
            set {
                this.refPersAccountField = value;
            }
        }
        
        public string InfoAddressNo {
            get {
                return this.infoAddressNoField;
            }
            set {
                this.infoAddressNoField = value;
            }
        }
        
        public string ROCAddressNo {
            get {
                return this.rOCAddressNoField;
            }
            set {
                this.rOCAddressNoField = value;
            }
        }
        
        public string LegalForm {
            get {
                return this.legalFormField;
            }
            set {
                this.legalFormField = value;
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
        
        public string Country4Z5A {
            get {
                return this.country4Z5AField;
            }
            set {
                this.country4Z5AField = value;
            }
        }
        
        public string CreditLimit {
            get {
                return this.creditLimitField;
            }
            set {
                this.creditLimitField = value;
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
        
        public string ExclusionCentralClearing {
            get {
                return this.exclusionCentralClearingField;
            }
            set {
                this.exclusionCentralClearingField = value;
            }
        }
        
        public string AmountDueOIs {
            get {
                return this.amountDueOIsField;
            }
            set {
                this.amountDueOIsField = value;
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
        
        public string AccAccountSettle {
            get {
                return this.accAccountSettleField;
            }
            set {
                this.accAccountSettleField = value;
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
        
        public string AlternativeBankDetailsTab {
            get {
                return this.alternativeBankDetailsTabField;
            }
            set {
                this.alternativeBankDetailsTabField = value;
            }
        }
    }
}
