#pragma warning disable 1591

namespace valreza.Jalretor.WebServiceClients.JalretorSettlement {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public class Settlement : Transaction {
        
        private int settlementNumberField;
        private bool settlementNumberFieldSpecified;
        private System.DateTime settlementDateField;
        private bool settlementDateFieldSpecified;
        private string settlementPeriodField;
        private string settlementCurrencyField;
        private string searchTransNoField;
        private System.DateTime discountReferenceDateField;
        private bool discountReferenceDateFieldSpecified;
        private string typeField;
        private SettlementAccount[] settlementAccountTabField;
        
        public int SettlementNumber {
            get {
                return this.settlementNumberField;
            }
            set {
                this.settlementNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SettlementNumberSpecified {
            get {
                return this.settlementNumberFieldSpecified;
            }
            set {
                this.settlementNumberFieldSpecified = value;
            }
        }
        
        public System.DateTime SettlementDate {
            get {
                return this.settlementDateField;
            }
            set {
                this.settlementDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SettlementDateSpecified {
            get {
                return this.settlementDateFieldSpecified;
            }
            set {
                this.settlementDateFieldSpecified = value;
            }
        }
        
        public string SettlementPeriod {
            get {
                return this.settlementPeriodField;
            }
            set {
                this.settlementPeriodField = value;
            }
        }
        
        public string SettlementCurrency {
            get {
                return this.settlementCurrencyField;
            }
            set {
                this.settlementCurrencyField = value;
            }
        }
        
        public string SearchTransNo {
            get {
                return this.searchTransNoField;
            }
            set {
                this.searchTransNoField = value;
            }
        }
        
        public System.DateTime DiscountReferenceDate {
            get {
                return this.discountReferenceDateField;
            }
            set {
                this.discountReferenceDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DiscountReferenceDateSpecified {
            get {
                return this.discountReferenceDateFieldSpecified;
            }
            set {
                this.discountReferenceDateFieldSpecified = value;
            }
        }
        
        public string Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        public SettlementAccount[] SettlementAccountTab {
            get {
                return this.settlementAccountTabField;
            }
            set {
                this.settlementAccountTabField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public class SettlementAccount : ServiceData {
        
        private string accountField;
        private string accountClassField;
        private string postingTextField;
        private decimal amountDifferenceField;
        private bool amountDifferenceFieldSpecified;
        private decimal discountValueField;
        private bool discountValueFieldSpecified;
        private decimal unentitledDiscountValueField;
        private bool unentitledDiscountValueFieldSpecified;
        private bool viewedField;
        private bool viewedFieldSpecified;
        private bool selectedField;
        private bool selectedFieldSpecified;
        private bool associationAccountField;
        private bool associationAccountFieldSpecified;
        private string openAccountField;
        private int openAccountPropField;
        private bool openAccountPropFieldSpecified;
        private string transNoIndexField;
        private SettlementRow[] settlementRowTabField;
        private ChargingOffRow[] chargingOffRowTabField;
        
        public string Account {
            get {
                return this.accountField;
            }
            set {
                this.accountField = value;
            }
        }
        
        public string AccountClass {
            get {
                return this.accountClassField;
            }
            set {
                this.accountClassField = value;
            }
        }
        
        public string PostingText {
            get {
                return this.postingTextField;
            }
            set {
                this.postingTextField = value;
            }
        }
        
        public decimal AmountDifference {
            get {
                return this.amountDifferenceField;
            }
            set {
                this.amountDifferenceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AmountDifferenceSpecified {
            get {
                return this.amountDifferenceFieldSpecified;
            }
            set {
                this.amountDifferenceFieldSpecified = value;
            }
        }
        
        public decimal DiscountValue {
            get {
                return this.discountValueField;
            }
            set {
                this.discountValueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DiscountValueSpecified {
            get {
                return this.discountValueFieldSpecified;
            }
            set {
                this.discountValueFieldSpecified = value;
            }
        }
        
        public decimal UnentitledDiscountValue {
            get {
                return this.unentitledDiscountValueField;
            }
            set {
                this.unentitledDiscountValueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UnentitledDiscountValueSpecified {
            get {
                return this.unentitledDiscountValueFieldSpecified;
            }
            set {
                this.unentitledDiscountValueFieldSpecified = value;
            }
        }
        
        public bool Viewed {
            get {
                return this.viewedField;
            }
            set {
                this.viewedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ViewedSpecified {
            get {
                return this.viewedFieldSpecified;
            }
            set {
                this.viewedFieldSpecified = value;
            }
        }
        
        public bool Selected {
            get {
                return this.selectedField;
            }
            set {
                this.selectedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SelectedSpecified {
            get {
                return this.selectedFieldSpecified;
            }
            set {
                this.selectedFieldSpecified = value;
            }
        }
        
        public bool AssociationAccount {
            get {
                return this.associationAccountField;
            }
            set {
                this.associationAccountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AssociationAccountSpecified {
            get {
                return this.associationAccountFieldSpecified;
            }
            set {
                this.associationAccountFieldSpecified = value;
            }
        }
        
        public string OpenAccount {
            get {
                return this.openAccountField;
            }
            set {
                this.openAccountField = value;
            }
        }
        
        public int OpenAccountProp {
            get {
                return this.openAccountPropField;
            }
            set {
                this.openAccountPropField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OpenAccountPropSpecified {
            get {
                return this.openAccountPropFieldSpecified;
            }
            set {
                this.openAccountPropFieldSpecified = value;
            }
        }
        
        public string TransNoIndex {
            get {
                return this.transNoIndexField;
            }
            set {
                this.transNoIndexField = value;
            }
        }
        
        public SettlementRow[] SettlementRowTab {
            get {
                return this.settlementRowTabField;
            }
            set {
                this.settlementRowTabField = value;
            }
        }
        
        public ChargingOffRow[] ChargingOffRowTab {
            get {
                return this.chargingOffRowTabField;
            }
            set {
                this.chargingOffRowTabField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public class SettlementRow : OI {
        
        private bool includeField;
        private bool includeFieldSpecified;
        private string settlementFunctionField;
        private decimal settlementAmountField;
        private bool settlementAmountFieldSpecified;
        private decimal calcDiscountField;
        private bool calcDiscountFieldSpecified;
        private decimal expectedDiscountField;
        private bool expectedDiscountFieldSpecified;
        private string oIOrPostingTextField;
        private ChargingOffRow[] chargingOffRowTabField;
        
        public bool Include {
            get {
                return this.includeField;
            }
            set {
                this.includeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IncludeSpecified {
            get {
                return this.includeFieldSpecified;
            }
            set {
                this.includeFieldSpecified = value;
            }
        }
        
        public string SettlementFunction {
            get {
                return this.settlementFunctionField;
            }
            set {
                this.settlementFunctionField = value;
            }
        }
        
        public decimal SettlementAmount {
            get {
                return this.settlementAmountField;
            }
            set {
                this.settlementAmountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SettlementAmountSpecified {
            get {
                return this.settlementAmountFieldSpecified;
            }
            set {
                this.settlementAmountFieldSpecified = value;
            }
        }
        
        public decimal CalcDiscount {
            get {
                return this.calcDiscountField;
            }
            set {
                this.calcDiscountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CalcDiscountSpecified {
            get {
                return this.calcDiscountFieldSpecified;
            }
            set {
                this.calcDiscountFieldSpecified = value;
            }
        }
        
        public decimal ExpectedDiscount {
            get {
                return this.expectedDiscountField;
            }
            set {
                this.expectedDiscountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ExpectedDiscountSpecified {
            get {
                return this.expectedDiscountFieldSpecified;
            }
            set {
                this.expectedDiscountFieldSpecified = value;
            }
        }
        
        public string OIOrPostingText {
            get {
                return this.oIOrPostingTextField;
            }
            set {
                this.oIOrPostingTextField = value;
            }
        }
        
        public ChargingOffRow[] ChargingOffRowTab {
            get {
                return this.chargingOffRowTabField;
            }
            set {
                this.chargingOffRowTabField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public class ChargingOffRow : ServiceData {
        
        private string persAccountField;
        private decimal amountField;
        private bool amountFieldSpecified;
        private string caseField;
        private string chargingOffAccountField;
        private int chargingOffTaxCodeField;
        private bool chargingOffTaxCodeFieldSpecified;
        private string nameField;
        private string bankCodeNoField;
        private string bankAccNoField;
        private string iBANNumberField;
        private string bICField;
        private bool payImmediateField;
        private bool payImmediateFieldSpecified;
        private System.DateTime dueField;
        private bool dueFieldSpecified;
        private System.DateTime transDateField;
        private bool transDateFieldSpecified;
        private string internalTransNoField;
        private string reminderField;
        private bool dunningImmediateField;
        private bool dunningImmediateFieldSpecified;
        private string oITextField;
        private string oINoteField;
        private string additionalField1Field;
        private string additionalField2Field;
        private string additionalField3Field;
        private string additionalField4Field;
        private string additionalField5Field;
        private string additionalField6Field;
        private string additionalField7Field;
        private string additionalField8Field;
        private string additionalField9Field;
        private string additionalField10Field;
        private string oIIDField;
        private System.DateTime dunExclusionToField;
        private bool dunExclusionToFieldSpecified;
        private System.DateTime payExclusionToField;
        private bool payExclusionToFieldSpecified;
        private string chargingOffTextField;
        private string plusMinusField;
        private decimal rateField;
        private bool rateFieldSpecified;
        private int sRIndexField;
        private bool sRIndexFieldSpecified;
        private bool cAccDataTabInitializedField;
        private bool cAccDataTabInitializedFieldSpecified;
        private bool cAccDataTabChangedField;
        private bool cAccDataTabChangedFieldSpecified;
        private CAccData[] cAccDataTabField;
        
        public string PersAccount {
            get {
                return this.persAccountField;
            }
            set {
                this.persAccountField = value;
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
        
        public string Case {
            get {
                return this.caseField;
            }
            set {
                this.caseField = value;
            }
        }
        
        public string ChargingOffAccount {
            get {
                return this.chargingOffAccountField;
            }
            set {
                this.chargingOffAccountField = value;
            }
        }
        
        public int ChargingOffTaxCode {
            get {
                return this.chargingOffTaxCodeField;
            }
            set {
                this.chargingOffTaxCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ChargingOffTaxCodeSpecified {
            get {
                return this.chargingOffTaxCodeFieldSpecified;
            }
            set {
                this.chargingOffTaxCodeFieldSpecified = value;
            }
        }
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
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
        
        public string BankAccNo {
            get {
                return this.bankAccNoField;
            }
            set {
                this.bankAccNoField = value;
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
        
        public string BIC {
            get {
                return this.bICField;
            }
            set {
                this.bICField = value;
            }
        }
        
        public bool PayImmediate {
            get {
                return this.payImmediateField;
            }
            set {
                this.payImmediateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PayImmediateSpecified {
            get {
                return this.payImmediateFieldSpecified;
            }
            set {
                this.payImmediateFieldSpecified = value;
            }
        }
        
        public System.DateTime Due {
            get {
                return this.dueField;
            }
            set {
                this.dueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DueSpecified {
            get {
                return this.dueFieldSpecified;
            }
            set {
                this.dueFieldSpecified = value;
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
        
        public string InternalTransNo {
            get {
                return this.internalTransNoField;
            }
            set {
                this.internalTransNoField = value;
            }
        }
        
        public string Reminder {
            get {
                return this.reminderField;
            }
            set {
                this.reminderField = value;
            }
        }
        
        public bool DunningImmediate {
            get {
                return this.dunningImmediateField;
            }
            set {
                this.dunningImmediateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DunningImmediateSpecified {
            get {
                return this.dunningImmediateFieldSpecified;
            }
            set {
                this.dunningImmediateFieldSpecified = value;
            }
        }
        
        public string OIText {
            get {
                return this.oITextField;
            }
            set {
                this.oITextField = value;
            }
        }
        
        public string OINote {
            get {
                return this.oINoteField;
            }
            set {
                this.oINoteField = value;
            }
        }
        
        public string AdditionalField1 {
            get {
                return this.additionalField1Field;
            }
            set {
                this.additionalField1Field = value;
            }
        }
        
        public string AdditionalField2 {
            get {
                return this.additionalField2Field;
            }
            set {
                this.additionalField2Field = value;
            }
        }
        
        public string AdditionalField3 {
            get {
                return this.additionalField3Field;
            }
            set {
                this.additionalField3Field = value;
            }
        }
        
        public string AdditionalField4 {
            get {
                return this.additionalField4Field;
            }
            set {
                this.additionalField4Field = value;
            }
        }
        
        public string AdditionalField5 {
            get {
                return this.additionalField5Field;
            }
            set {
                this.additionalField5Field = value;
            }
        }
        
        public string AdditionalField6 {
            get {
                return this.additionalField6Field;
            }
            set {
                this.additionalField6Field = value;
            }
        }
        
        public string AdditionalField7 {
            get {
                return this.additionalField7Field;
            }
            set {
                this.additionalField7Field = value;
            }
        }
        
        public string AdditionalField8 {
            get {
                return this.additionalField8Field;
            }
            set {
                this.additionalField8Field = value;
            }
        }
        
        public string AdditionalField9 {
            get {
                return this.additionalField9Field;
            }
            set {
                this.additionalField9Field = value;
            }
        }
        
        public string AdditionalField10 {
            get {
                return this.additionalField10Field;
            }
            set {
                this.additionalField10Field = value;
            }
        }
        
        public string OIID {
            get {
                return this.oIIDField;
            }
            set {
                this.oIIDField = value;
            }
        }
        
        public System.DateTime DunExclusionTo {
            get {
                return this.dunExclusionToField;
            }
            set {
                this.dunExclusionToField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DunExclusionToSpecified {
            get {
                return this.dunExclusionToFieldSpecified;
            }
            set {
                this.dunExclusionToFieldSpecified = value;
            }
        }
        
        public System.DateTime PayExclusionTo {
            get {
                return this.payExclusionToField;
            }
            set {
                this.payExclusionToField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PayExclusionToSpecified {
            get {
                return this.payExclusionToFieldSpecified;
            }
            set {
                this.payExclusionToFieldSpecified = value;
            }
        }
        
        public string ChargingOffText {
            get {
                return this.chargingOffTextField;
            }
            set {
                this.chargingOffTextField = value;
            }
        }
        
        public string PlusMinus {
            get {
                return this.plusMinusField;
            }
            set {
                this.plusMinusField = value;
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
        
        public int SRIndex {
            get {
                return this.sRIndexField;
            }
            set {
                this.sRIndexField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SRIndexSpecified {
            get {
                return this.sRIndexFieldSpecified;
            }
            set {
                this.sRIndexFieldSpecified = value;
            }
        }
        
        public bool CAccDataTabInitialized {
            get {
                return this.cAccDataTabInitializedField;
            }
            set {
                this.cAccDataTabInitializedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CAccDataTabInitializedSpecified {
            get {
                return this.cAccDataTabInitializedFieldSpecified;
            }
            set {
                this.cAccDataTabInitializedFieldSpecified = value;
            }
        }
        
        public bool CAccDataTabChanged {
            get {
                return this.cAccDataTabChangedField;
            }
            set {
                this.cAccDataTabChangedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CAccDataTabChangedSpecified {
            get {
                return this.cAccDataTabChangedFieldSpecified;
            }
            set {
                this.cAccDataTabChangedFieldSpecified = value;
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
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
}

#pragma warning restore 1591
