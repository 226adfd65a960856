namespace valreza.Jalretor.WebServiceClients.JalretorGenLedgAccount {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PPCostObjectGroup))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AccountingRegulation4GLA))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Balance))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BalancePosition))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Account))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GenLedgAccount))]
    public abstract partial class ServiceData {
        
        private string keyField;
        
        private AddedField[] addedFieldTabField;
        
        /// <remarks/>
        public string Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        /// <remarks/>
        public AddedField[] AddedFieldTab {
            get {
                return this.addedFieldTabField;
            }
            set {
                this.addedFieldTabField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class AddedField {
        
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
        
        /// <remarks/>
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        public ValueType Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TypeSpecified {
            get {
                return this.typeFieldSpecified;
            }
            set {
                this.typeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string StringValue {
            get {
                return this.stringValueField;
            }
            set {
                this.stringValueField = value;
            }
        }
        
        /// <remarks/>
        public int IntValue {
            get {
                return this.intValueField;
            }
            set {
                this.intValueField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IntValueSpecified {
            get {
                return this.intValueFieldSpecified;
            }
            set {
                this.intValueFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal DecimalValue {
            get {
                return this.decimalValueField;
            }
            set {
                this.decimalValueField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DecimalValueSpecified {
            get {
                return this.decimalValueFieldSpecified;
            }
            set {
                this.decimalValueFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime DateTimeValue {
            get {
                return this.dateTimeValueField;
            }
            set {
                this.dateTimeValueField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DateTimeValueSpecified {
            get {
                return this.dateTimeValueFieldSpecified;
            }
            set {
                this.dateTimeValueFieldSpecified = value;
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
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class Message {
        
        private string textField;
        
        private string titleField;
        
        private int objectIndexField;

        private bool objectIndexFieldSpecified;
        
        private int messageNumberField;

        private bool messageNumberFieldSpecified;
        
        private bool isErrorField;

        private bool isErrorFieldSpecified;
        
        private string keyStringField;
        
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
        public string Title {
            get {
                return this.titleField;
            }
            set {
                this.titleField = value;
            }
        }
        
        /// <remarks/>
        public int ObjectIndex {
            get {
                return this.objectIndexField;
            }
            set {
                this.objectIndexField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ObjectIndexSpecified {
            get {
                return this.objectIndexFieldSpecified;
            }
            set {
                this.objectIndexFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int MessageNumber {
            get {
                return this.messageNumberField;
            }
            set {
                this.messageNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MessageNumberSpecified {
            get {
                return this.messageNumberFieldSpecified;
            }
            set {
                this.messageNumberFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool IsError {
            get {
                return this.isErrorField;
            }
            set {
                this.isErrorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsErrorSpecified {
            get {
                return this.isErrorFieldSpecified;
            }
            set {
                this.isErrorFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string KeyString {
            get {
                return this.keyStringField;
            }
            set {
                this.keyStringField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class SearchParameters {
        
        private ServiceDataUsedFields searchFieldsField;
        
        private string sortingField;
        
        private int maxLinesField;

        private bool maxLinesFieldSpecified;
        
        private string keyGreaterThanField;
        
        /// <remarks/>
        public ServiceDataUsedFields SearchFields {
            get {
                return this.searchFieldsField;
            }
            set {
                this.searchFieldsField = value;
            }
        }
        
        /// <remarks/>
        public string Sorting {
            get {
                return this.sortingField;
            }
            set {
                this.sortingField = value;
            }
        }
        
        /// <remarks/>
        public int MaxLines {
            get {
                return this.maxLinesField;
            }
            set {
                this.maxLinesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MaxLinesSpecified {
            get {
                return this.maxLinesFieldSpecified;
            }
            set {
                this.maxLinesFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string KeyGreaterThan {
            get {
                return this.keyGreaterThanField;
            }
            set {
                this.keyGreaterThanField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AccountUsedFields))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GenLedgAccountUsedFields))]
    public partial class ServiceDataUsedFields {
        
        private string keyField;
        
        private string addedFieldTabField;
        
        /// <remarks/>
        public string Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        /// <remarks/>
        public string AddedFieldTab {
            get {
                return this.addedFieldTabField;
            }
            set {
                this.addedFieldTabField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GenLedgAccountUsedFields))]
    public partial class AccountUsedFields : ServiceDataUsedFields {
        
        private string classField;
        
        private string accountNoField;
        
        private string designationField;
        
        private string designation2Field;
        
        private string matchcodeField;
        
        private string rightField;
        
        private string asOIAccountField;
        
        private string postBlockedField;
        
        private string validFromField;
        
        private string validToField;
        
        private string deleteRegisteredField;
        
        private string lastAccPageField;
        
        private string designationPrevField;
        
        private string designation2PrevField;
        
        private string oldDescValidUntilField;
        
        private string changeDateField;
        
        private string changedByField;
        
        private string versionField;
        
        private string groupObjectField;
        
        private string indivDifferenceField;
        
        private string balanceAmountField;
        
        private string dimension5Field;
        
        private string dimension6Field;
        
        private string accountingWithDim5Field;
        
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
        public string AccountNo {
            get {
                return this.accountNoField;
            }
            set {
                this.accountNoField = value;
            }
        }
        
        /// <remarks/>
        public string Designation {
            get {
                return this.designationField;
            }
            set {
                this.designationField = value;
            }
        }
        
        /// <remarks/>
        public string Designation2 {
            get {
                return this.designation2Field;
            }
            set {
                this.designation2Field = value;
            }
        }
        
        /// <remarks/>
        public string Matchcode {
            get {
                return this.matchcodeField;
            }
            set {
                this.matchcodeField = value;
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
        public string AsOIAccount {
            get {
                return this.asOIAccountField;
            }
            set {
                this.asOIAccountField = value;
            }
        }
        
        /// <remarks/>
        public string PostBlocked {
            get {
                return this.postBlockedField;
            }
            set {
                this.postBlockedField = value;
            }
        }
        
        /// <remarks/>
        public string ValidFrom {
            get {
                return this.validFromField;
            }
            set {
                this.validFromField = value;
            }
        }
        
        /// <remarks/>
        public string ValidTo {
            get {
                return this.validToField;
            }
            set {
                this.validToField = value;
            }
        }
        
        /// <remarks/>
        public string DeleteRegistered {
            get {
                return this.deleteRegisteredField;
            }
            set {
                this.deleteRegisteredField = value;
            }
        }
        
        /// <remarks/>
        public string LastAccPage {
            get {
                return this.lastAccPageField;
            }
            set {
                this.lastAccPageField = value;
            }
        }
        
        /// <remarks/>
        public string DesignationPrev {
            get {
                return this.designationPrevField;
            }
            set {
                this.designationPrevField = value;
            }
        }
        
        /// <remarks/>
        public string Designation2Prev {
            get {
                return this.designation2PrevField;
            }
            set {
                this.designation2PrevField = value;
            }
        }
        
        /// <remarks/>
        public string OldDescValidUntil {
            get {
                return this.oldDescValidUntilField;
            }
            set {
                this.oldDescValidUntilField = value;
            }
        }
        
        /// <remarks/>
        public string ChangeDate {
            get {
                return this.changeDateField;
            }
            set {
                this.changeDateField = value;
            }
        }
        
        /// <remarks/>
        public string ChangedBy {
            get {
                return this.changedByField;
            }
            set {
                this.changedByField = value;
            }
        }
        
        /// <remarks/>
        public string Version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
        
        /// <remarks/>
        public string GroupObject {
            get {
                return this.groupObjectField;
            }
            set {
                this.groupObjectField = value;
            }
        }
        
        /// <remarks/>
        public string IndivDifference {
            get {
                return this.indivDifferenceField;
            }
            set {
                this.indivDifferenceField = value;
            }
        }
        
        /// <remarks/>
        public string BalanceAmount {
            get {
                return this.balanceAmountField;
            }
            set {
                this.balanceAmountField = value;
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
        public string AccountingWithDim5 {
            get {
                return this.accountingWithDim5Field;
            }
            set {
                this.accountingWithDim5Field = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class GenLedgAccountUsedFields : AccountUsedFields {
        
        private string accountTypeField;
        
        private string accountType_TextField;
        
        private string discountAccountField;
        
        private string foreignCurrencyField;
        
        private string balanceForeignCurrencyField;
        
        private string hierarchyField;
        
        private string consolidateHistCurrencyRateField;
        
        private string withCostCenterField;
        
        private string costCenterField;
        
        private string withCostObjectField;
        
        private string costTypeField;
        
        private string costElementField;
        
        private string asCompressionAccountField;
        
        private string turnoverComputeField;
        
        private string fromCarryForwardField;
        
        private string vATIDField;
        
        private string taxCodeField;
        
        private string planValueDistribField;
        
        private string lastSettNoField;
        
        private string chequeDepositCtrlField;
        
        private string projectPaymentsField;
        
        private string withMovementTypeField;
        
        private string noteField;
        
        private string bankNoField;
        
        private string bankTypeField;
        
        private string bankCountryField;
        
        private string bankNameField;
        
        private string bankCodeNoField;
        
        private string bankBranchField;
        
        private string bankSwiftField;
        
        private string bankAccountNoField;
        
        private string daillyCodeField;
        
        private string billOfExchangeCtrlField;
        
        private string clearingAccountField;
        
        private string dDClearingAccountField;
        
        private string clarificationAccountField;
        
        private string promissoryNoteField;
        
        private string bOEClearingAccountField;
        
        private string transmissionTypeField;
        
        private string creditlineField;
        
        private string creditlineInterestField;
        
        private string overdraftInterestField;
        
        private string currentChequeNoField;
        
        private string currentBillOfExchangeNoField;
        
        private string chequeClearingAccountField;
        
        private string chequeControlField;
        
        private string senderIdentField;
        
        private string iBANNumberField;
        
        private string checkDigitField;
        
        private string shortPayablesField;
        
        private string eSRParticipatorNoField;
        
        private string eSRBankNoField;
        
        private string dMTIdentField;
        
        private string discountAllowedField;
        
        private string associatedCompanyField;
        
        private string filepathForeignPaymentsField;
        
        private string filepathDomesticPaymentsField;
        
        private string anbuAccountField;
        
        private string balancePositionsTabField;
        
        private string startBalancesTabField;
        
        private string accountingRegulationsTabField;
        
        private string pPCostObjectGroupsTabField;
        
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
        public string BalanceForeignCurrency {
            get {
                return this.balanceForeignCurrencyField;
            }
            set {
                this.balanceForeignCurrencyField = value;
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
        public string ConsolidateHistCurrencyRate {
            get {
                return this.consolidateHistCurrencyRateField;
            }
            set {
                this.consolidateHistCurrencyRateField = value;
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
        public string AsCompressionAccount {
            get {
                return this.asCompressionAccountField;
            }
            set {
                this.asCompressionAccountField = value;
            }
        }
        
        /// <remarks/>
        public string TurnoverCompute {
            get {
                return this.turnoverComputeField;
            }
            set {
                this.turnoverComputeField = value;
            }
        }
        
        /// <remarks/>
        public string FromCarryForward {
            get {
                return this.fromCarryForwardField;
            }
            set {
                this.fromCarryForwardField = value;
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
        public string TaxCode {
            get {
                return this.taxCodeField;
            }
            set {
                this.taxCodeField = value;
            }
        }
        
        /// <remarks/>
        public string PlanValueDistrib {
            get {
                return this.planValueDistribField;
            }
            set {
                this.planValueDistribField = value;
            }
        }
        
        /// <remarks/>
        public string LastSettNo {
            get {
                return this.lastSettNoField;
            }
            set {
                this.lastSettNoField = value;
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
        public string ProjectPayments {
            get {
                return this.projectPaymentsField;
            }
            set {
                this.projectPaymentsField = value;
            }
        }
        
        /// <remarks/>
        public string WithMovementType {
            get {
                return this.withMovementTypeField;
            }
            set {
                this.withMovementTypeField = value;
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
        public string DaillyCode {
            get {
                return this.daillyCodeField;
            }
            set {
                this.daillyCodeField = value;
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
        public string Creditline {
            get {
                return this.creditlineField;
            }
            set {
                this.creditlineField = value;
            }
        }
        
        /// <remarks/>
        public string CreditlineInterest {
            get {
                return this.creditlineInterestField;
            }
            set {
                this.creditlineInterestField = value;
            }
        }
        
        /// <remarks/>
        public string OverdraftInterest {
            get {
                return this.overdraftInterestField;
            }
            set {
                this.overdraftInterestField = value;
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
        public string CurrentBillOfExchangeNo {
            get {
                return this.currentBillOfExchangeNoField;
            }
            set {
                this.currentBillOfExchangeNoField = value;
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
        public string DiscountAllowed {
            get {
                return this.discountAllowedField;
            }
            set {
                this.discountAllowedField = value;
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
        public string AnbuAccount {
            get {
                return this.anbuAccountField;
            }
            set {
                this.anbuAccountField = value;
            }
        }
        
        /// <remarks/>
        public string BalancePositionsTab {
            get {
                return this.balancePositionsTabField;
            }
            set {
                this.balancePositionsTabField = value;
            }
        }
        
        /// <remarks/>
        public string StartBalancesTab {
            get {
                return this.startBalancesTabField;
            }
            set {
                this.startBalancesTabField = value;
            }
        }
        
        /// <remarks/>
        public string AccountingRegulationsTab {
            get {
                return this.accountingRegulationsTabField;
            }
            set {
                this.accountingRegulationsTabField = value;
            }
        }
        
        /// <remarks/>
        public string PPCostObjectGroupsTab {
            get {
                return this.pPCostObjectGroupsTabField;
            }
            set {
                this.pPCostObjectGroupsTabField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class PPCostObjectGroup : ServiceData {
        
        private string genLedgAccountField;
        
        private string fromCostObjectField;
        
        private string toCostObjectField;
        
        /// <remarks/>
        public string GenLedgAccount {
            get {
                return this.genLedgAccountField;
            }
            set {
                this.genLedgAccountField = value;
            }
        }
        
        /// <remarks/>
        public string FromCostObject {
            get {
                return this.fromCostObjectField;
            }
            set {
                this.fromCostObjectField = value;
            }
        }
        
        /// <remarks/>
        public string ToCostObject {
            get {
                return this.toCostObjectField;
            }
            set {
                this.toCostObjectField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class AccountingRegulation4GLA : ServiceData {
        
        private string genLedgAccountField;
        
        private string accountingRegulationField;
        
        private string shortDesignationField;
        
        private bool assignedField;

        private bool assignedFieldSpecified;
        
        /// <remarks/>
        public string GenLedgAccount {
            get {
                return this.genLedgAccountField;
            }
            set {
                this.genLedgAccountField = value;
            }
        }
        
        /// <remarks/>
        public string AccountingRegulation {
            get {
                return this.accountingRegulationField;
            }
            set {
                this.accountingRegulationField = value;
            }
        }
        
        /// <remarks/>
        public string ShortDesignation {
            get {
                return this.shortDesignationField;
            }
            set {
                this.shortDesignationField = value;
            }
        }
        
        /// <remarks/>
        public bool Assigned {
            get {
                return this.assignedField;
            }
            set {
                this.assignedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AssignedSpecified {
            get {
                return this.assignedFieldSpecified;
            }
            set {
                this.assignedFieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class Balance : ServiceData {
        
        private string accountField;
        
        private System.DateTime businessYearField;

        private bool businessYearFieldSpecified;
        
        private string postingPeriodField;
        
        private string dimension5Field;
        
        private string dimension6Field;
        
        private string currencyField;
        
        private decimal debitField;

        private bool debitFieldSpecified;
        
        private decimal creditField;

        private bool creditFieldSpecified;
        
        private decimal amountField;

        private bool amountFieldSpecified;
        
        private decimal turnoverField;

        private bool turnoverFieldSpecified;
        
        private decimal plannedValueField;

        private bool plannedValueFieldSpecified;
        
        private int planningAlternativeField;

        private bool planningAlternativeFieldSpecified;
        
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
        public System.DateTime BusinessYear {
            get {
                return this.businessYearField;
            }
            set {
                this.businessYearField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BusinessYearSpecified {
            get {
                return this.businessYearFieldSpecified;
            }
            set {
                this.businessYearFieldSpecified = value;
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
        public string Currency {
            get {
                return this.currencyField;
            }
            set {
                this.currencyField = value;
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
        public decimal Amount {
            get {
                return this.amountField;
            }
            set {
                this.amountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AmountSpecified {
            get {
                return this.amountFieldSpecified;
            }
            set {
                this.amountFieldSpecified = value;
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
        public decimal PlannedValue {
            get {
                return this.plannedValueField;
            }
            set {
                this.plannedValueField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PlannedValueSpecified {
            get {
                return this.plannedValueFieldSpecified;
            }
            set {
                this.plannedValueFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int PlanningAlternative {
            get {
                return this.planningAlternativeField;
            }
            set {
                this.planningAlternativeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PlanningAlternativeSpecified {
            get {
                return this.planningAlternativeFieldSpecified;
            }
            set {
                this.planningAlternativeFieldSpecified = value;
            }
        }
    }
}
