namespace valreza.Jalretor.WebServiceClients.JalretorCustomer {
  using System.Xml.Serialization;


  /// <remarks/>
  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
  [System.SerializableAttribute()]
  [System.Xml.Serialization.XmlIncludeAttribute(typeof(CustomerUsedFields))]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
  public partial class PersAccountUsedFields : AccountUsedFields {
    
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
    public string TaxCode {
      get {
        return this.taxCodeField;
      }
      set {
        this.taxCodeField = value;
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
    public string BankNo {
      get {
        return this.bankNoField;
      }
      set {
        this.bankNoField = value;
      }
    }
    
    /// <remarks/>
    public string BankType {
      get {
        return this.bankTypeField;
      }
      set {
        this.bankTypeField = value;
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
    public string BankCodeNo {
      get {
        return this.bankCodeNoField;
      }
      set {
        this.bankCodeNoField = value;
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
    public string CheckDigit {
      get {
        return this.checkDigitField;
      }
      set {
        this.checkDigitField = value;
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
    public string LastUsageBankConnection {
      get {
        return this.lastUsageBankConnectionField;
      }
      set {
        this.lastUsageBankConnectionField = value;
      }
    }
    
    /// <remarks/>
    public string IsVariousAccount {
      get {
        return this.isVariousAccountField;
      }
      set {
        this.isVariousAccountField = value;
      }
    }
    
    /// <remarks/>
    public string DunningType {
      get {
        return this.dunningTypeField;
      }
      set {
        this.dunningTypeField = value;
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
    public string DunningExclusion {
      get {
        return this.dunningExclusionField;
      }
      set {
        this.dunningExclusionField = value;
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
    public string PayingAdvice {
      get {
        return this.payingAdviceField;
      }
      set {
        this.payingAdviceField = value;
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
    public string PaymentsExclusion {
      get {
        return this.paymentsExclusionField;
      }
      set {
        this.paymentsExclusionField = value;
      }
    }
    
    /// <remarks/>
    public string GraceDays {
      get {
        return this.graceDaysField;
      }
      set {
        this.graceDaysField = value;
      }
    }
    
    /// <remarks/>
    public string PayOIsSeparate {
      get {
        return this.payOIsSeparateField;
      }
      set {
        this.payOIsSeparateField = value;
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
    public string PaymentBehaviour {
      get {
        return this.paymentBehaviourField;
      }
      set {
        this.paymentBehaviourField = value;
      }
    }
    
    /// <remarks/>
    public string DiscountQuota {
      get {
        return this.discountQuotaField;
      }
      set {
        this.discountQuotaField = value;
      }
    }
    
    /// <remarks/>
    public string IsAssociationAccount {
      get {
        return this.isAssociationAccountField;
      }
      set {
        this.isAssociationAccountField = value;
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
    public string NoteLiability {
      get {
        return this.noteLiabilityField;
      }
      set {
        this.noteLiabilityField = value;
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
    public string RefPersAccount {
      get {
        return this.refPersAccountField;
      }
      set {
        this.refPersAccountField = value;
      }
    }
    
    /// <remarks/>
    public string InfoAddressNo {
      get {
        return this.infoAddressNoField;
      }
      set {
        this.infoAddressNoField = value;
      }
    }
    
    /// <remarks/>
    public string ROCAddressNo {
      get {
        return this.rOCAddressNoField;
      }
      set {
        this.rOCAddressNoField = value;
      }
    }
    
    /// <remarks/>
    public string LegalForm {
      get {
        return this.legalFormField;
      }
      set {
        this.legalFormField = value;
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
    public string Country4Z5A {
      get {
        return this.country4Z5AField;
      }
      set {
        this.country4Z5AField = value;
      }
    }
    
    /// <remarks/>
    public string CreditLimit {
      get {
        return this.creditLimitField;
      }
      set {
        this.creditLimitField = value;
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
    public string ExclusionCentralClearing {
      get {
        return this.exclusionCentralClearingField;
      }
      set {
        this.exclusionCentralClearingField = value;
      }
    }
    
    /// <remarks/>
    public string AmountDueOIs {
      get {
        return this.amountDueOIsField;
      }
      set {
        this.amountDueOIsField = value;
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
    public string AccAccountSettle {
      get {
        return this.accAccountSettleField;
      }
      set {
        this.accAccountSettleField = value;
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
