namespace valreza.Jalretor.WebServiceClients.JalretorAsset {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using System;
    using System.ComponentModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AssetPreview))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Masterdata))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DeprType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Movement))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(InvestTaxCredit))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AssetCCe))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AssetDeprType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Asset))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public abstract partial class ServiceData {
        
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
    public partial class SearchParameters {
        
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class AssetDeprType : ServiceData {
        
        private int keyAssetField;
        
        private bool keyAssetFieldSpecified;
        
        private string keyDeprTypeField;
        
        private string deprMethodField;
        
        private decimal targetUsageField;
        
        private bool targetUsageFieldSpecified;
        
        private decimal totalUsageField;
        
        private bool totalUsageFieldSpecified;
        
        private decimal displayAcquCostsField;
        
        private bool displayAcquCostsFieldSpecified;
        
        private decimal totalAcquCostsField;
        
        private bool totalAcquCostsFieldSpecified;
        
        private decimal deprTotalField;
        
        private bool deprTotalFieldSpecified;
        
        private decimal specialDeprTotalField;
        
        private bool specialDeprTotalFieldSpecified;
        
        private decimal partValueDeprTotalField;
        
        private bool partValueDeprTotalFieldSpecified;
        
        private decimal subsidyTotalField;
        
        private bool subsidyTotalFieldSpecified;
        
        private decimal residualBookValueField;
        
        private bool residualBookValueFieldSpecified;
        
        private int usefulLifeField;
        
        private bool usefulLifeFieldSpecified;
        
        private int residualUsefulLifeField;
        
        private bool residualUsefulLifeFieldSpecified;
        
        private decimal percentageField;
        
        private bool percentageFieldSpecified;
        
        private System.DateTime deprStartField;
        
        private bool deprStartFieldSpecified;
        
        private decimal shiftFactorField;
        
        private bool shiftFactorFieldSpecified;
        
        private bool simplificationRuleField;
        
        private bool simplificationRuleFieldSpecified;
        
        private int specialDeprField;
        
        private bool specialDeprFieldSpecified;
        
        private decimal manualDeprField;
        
        private bool manualDeprFieldSpecified;
        
        private decimal usageField;
        
        private bool usageFieldSpecified;
        
        private System.DateTime retirementCompToField;
        
        private bool retirementCompToFieldSpecified;
        
        private int retirementCompVersField;
        
        private bool retirementCompVersFieldSpecified;
        
        public int KeyAsset {
            get {
                return this.keyAssetField;
            }
            set {
                this.keyAssetField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool KeyAssetSpecified {
            get {
                return this.keyAssetFieldSpecified;
            }
            set {
                this.keyAssetFieldSpecified = value;
            }
        }
        
        public string KeyDeprType {
            get {
                return this.keyDeprTypeField;
            }
            set {
                this.keyDeprTypeField = value;
            }
        }
        
        public string DeprMethod {
            get {
                return this.deprMethodField;
            }
            set {
                this.deprMethodField = value;
            }
        }
        
        public decimal TargetUsage {
            get {
                return this.targetUsageField;
            }
            set {
                this.targetUsageField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TargetUsageSpecified {
            get {
                return this.targetUsageFieldSpecified;
            }
            set {
                this.targetUsageFieldSpecified = value;
            }
        }
        
        public decimal TotalUsage {
            get {
                return this.totalUsageField;
            }
            set {
                this.totalUsageField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TotalUsageSpecified {
            get {
                return this.totalUsageFieldSpecified;
            }
            set {
                this.totalUsageFieldSpecified = value;
            }
        }
        
        public decimal DisplayAcquCosts {
            get {
                return this.displayAcquCostsField;
            }
            set {
                this.displayAcquCostsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DisplayAcquCostsSpecified {
            get {
                return this.displayAcquCostsFieldSpecified;
            }
            set {
                this.displayAcquCostsFieldSpecified = value;
            }
        }
        
        public decimal TotalAcquCosts {
            get {
                return this.totalAcquCostsField;
            }
            set {
                this.totalAcquCostsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TotalAcquCostsSpecified {
            get {
                return this.totalAcquCostsFieldSpecified;
            }
            set {
                this.totalAcquCostsFieldSpecified = value;
            }
        }
        
        public decimal DeprTotal {
            get {
                return this.deprTotalField;
            }
            set {
                this.deprTotalField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DeprTotalSpecified {
            get {
                return this.deprTotalFieldSpecified;
            }
            set {
                this.deprTotalFieldSpecified = value;
            }
        }
        
        public decimal SpecialDeprTotal {
            get {
                return this.specialDeprTotalField;
            }
            set {
                this.specialDeprTotalField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SpecialDeprTotalSpecified {
            get {
                return this.specialDeprTotalFieldSpecified;
            }
            set {
                this.specialDeprTotalFieldSpecified = value;
            }
        }
        
        public decimal PartValueDeprTotal {
            get {
                return this.partValueDeprTotalField;
            }
            set {
                this.partValueDeprTotalField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PartValueDeprTotalSpecified {
            get {
                return this.partValueDeprTotalFieldSpecified;
            }
            set {
                this.partValueDeprTotalFieldSpecified = value;
            }
        }
        
        public decimal SubsidyTotal {
            get {
                return this.subsidyTotalField;
            }
            set {
                this.subsidyTotalField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SubsidyTotalSpecified {
            get {
                return this.subsidyTotalFieldSpecified;
            }
            set {
                this.subsidyTotalFieldSpecified = value;
            }
        }
        
        public decimal ResidualBookValue {
            get {
                return this.residualBookValueField;
            }
            set {
                this.residualBookValueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ResidualBookValueSpecified {
            get {
                return this.residualBookValueFieldSpecified;
            }
            set {
                this.residualBookValueFieldSpecified = value;
            }
        }
        
        public int UsefulLife {
            get {
                return this.usefulLifeField;
            }
            set {
                this.usefulLifeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UsefulLifeSpecified {
            get {
                return this.usefulLifeFieldSpecified;
            }
            set {
                this.usefulLifeFieldSpecified = value;
            }
        }
        
        public int ResidualUsefulLife {
            get {
                return this.residualUsefulLifeField;
            }
            set {
                this.residualUsefulLifeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ResidualUsefulLifeSpecified {
            get {
                return this.residualUsefulLifeFieldSpecified;
            }
            set {
                this.residualUsefulLifeFieldSpecified = value;
            }
        }
        
        public decimal Percentage {
            get {
                return this.percentageField;
            }
            set {
                this.percentageField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PercentageSpecified {
            get {
                return this.percentageFieldSpecified;
            }
            set {
                this.percentageFieldSpecified = value;
            }
        }
        
        public System.DateTime DeprStart {
            get {
                return this.deprStartField;
            }
            set {
                this.deprStartField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DeprStartSpecified {
            get {
                return this.deprStartFieldSpecified;
            }
            set {
                this.deprStartFieldSpecified = value;
            }
        }
        
        public decimal ShiftFactor {
            get {
                return this.shiftFactorField;
            }
            set {
                this.shiftFactorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShiftFactorSpecified {
            get {
                return this.shiftFactorFieldSpecified;
            }
            set {
                this.shiftFactorFieldSpecified = value;
            }
        }
        
        public bool SimplificationRule {
            get {
                return this.simplificationRuleField;
            }
            set {
                this.simplificationRuleField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SimplificationRuleSpecified {
            get {
                return this.simplificationRuleFieldSpecified;
            }
            set {
                this.simplificationRuleFieldSpecified = value;
            }
        }
        
        public int SpecialDepr {
            get {
                return this.specialDeprField;
            }
            set {
                this.specialDeprField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SpecialDeprSpecified {
            get {
                return this.specialDeprFieldSpecified;
            }
            set {
                this.specialDeprFieldSpecified = value;
            }
        }
        
        public decimal ManualDepr {
            get {
                return this.manualDeprField;
            }
            set {
                this.manualDeprField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ManualDeprSpecified {
            get {
                return this.manualDeprFieldSpecified;
            }
            set {
                this.manualDeprFieldSpecified = value;
            }
        }
        
        public decimal Usage {
            get {
                return this.usageField;
            }
            set {
                this.usageField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UsageSpecified {
            get {
                return this.usageFieldSpecified;
            }
            set {
                this.usageFieldSpecified = value;
            }
        }
        
        public System.DateTime RetirementCompTo {
            get {
                return this.retirementCompToField;
            }
            set {
                this.retirementCompToField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RetirementCompToSpecified {
            get {
                return this.retirementCompToFieldSpecified;
            }
            set {
                this.retirementCompToFieldSpecified = value;
            }
        }
        
        public int RetirementCompVers {
            get {
                return this.retirementCompVersField;
            }
            set {
                this.retirementCompVersField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RetirementCompVersSpecified {
            get {
                return this.retirementCompVersFieldSpecified;
            }
            set {
                this.retirementCompVersFieldSpecified = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AssetUsedFields))]
    public partial class ServiceDataUsedFields {
        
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class AssetUsedFields : ServiceDataUsedFields {
        
        private string assetGroupField;
        
        private string assetTypeField;
        
        private string assetNumberField;
        
        private string additionalNumberField;
        
        private string designationField;
        
        private string designation2Field;
        
        private string stateField;
        
        private string quantityField;
        
        private string finishedFromField;
        
        private string oldAssetEntryField;
        
        private string assetAccountField;
        
        private string balanceSheetItemField;
        
        private string acquisitionDateField;
        
        private string supplierField;
        
        private string persAccountField;
        
        private string branchField;
        
        private string serialNumberField;
        
        private string selectionField;
        
        private string matchcodeField;
        
        private string promotionMeasureField;
        
        private string indexRVField;
        
        private string manualRVField;
        
        private string scrapValueField;
        
        private string leasContractStartField;
        
        private string leasInstallmentField;
        
        private string leasIntervalField;
        
        private string leasNoInstallmentsField;
        
        private string leasInterestRateField;
        
        private string leasCashvalueField;
        
        private string insuranceField;
        
        private string insuranceNoField;
        
        private string lifespanFromField;
        
        private string lifespanUntilField;
        
        private string riskCategoryField;
        
        private string assetLocationField;
        
        private string indexInsuranceField;
        
        private string insuranceBaseField;
        
        private string manInsuranceValueField;
        
        private string assessedValueField;
        
        private string textField;
        
        private string manPropertyValueField;
        
        private string cutoffPercentageField;
        
        private string cutoffValueField;
        
        private string propertyValueField;
        
        private string deprTypeField;
        
        private string amountOfYearsField;
        
        private string previewStartYearField;
        
        private string toPeriodField;
        
        private string fromPeriodField;
        
        private string recordedDeprField;
        
        private string cancelledField;
        
        private string viewTypeField;
        
        private string showAdditionalNumbersField;
        
        private string lockingUpField;
        
        private string orderDateField;
        
        private string changeDateField;
        
        private string changedByField;
        
        private string assetChoiceField;
        
        private string producerField;
        
        private string deprTypeTabField;
        
        private string costCenterTabField;
        
        private string invTaxCreditTabField;
        
        private string movementTabField;
        
        private string storedMovementTabField;
        
        private string previewTabField;
        
        private string deprValuesTabField;
        
        public string AssetGroup {
            get {
                return this.assetGroupField;
            }
            set {
                this.assetGroupField = value;
            }
        }
        
        public string AssetType {
            get {
                return this.assetTypeField;
            }
            set {
                this.assetTypeField = value;
            }
        }
        
        public string AssetNumber {
            get {
                return this.assetNumberField;
            }
            set {
                this.assetNumberField = value;
            }
        }
        
        public string AdditionalNumber {
            get {
                return this.additionalNumberField;
            }
            set {
                this.additionalNumberField = value;
            }
        }
        
        public string Designation {
            get {
                return this.designationField;
            }
            set {
                this.designationField = value;
            }
        }
        
        public string Designation2 {
            get {
                return this.designation2Field;
            }
            set {
                this.designation2Field = value;
            }
        }
        
        public string State {
            get {
                return this.stateField;
            }
            set {
                this.stateField = value;
            }
        }
        
        public string Quantity {
            get {
                return this.quantityField;
            }
            set {
                this.quantityField = value;
            }
        }
        
        public string FinishedFrom {
            get {
                return this.finishedFromField;
            }
            set {
                this.finishedFromField = value;
            }
        }
        
        public string OldAssetEntry {
            get {
                return this.oldAssetEntryField;
            }
            set {
                this.oldAssetEntryField = value;
            }
        }
        
        public string AssetAccount {
            get {
                return this.assetAccountField;
            }
            set {
                this.assetAccountField = value;
            }
        }
        
        public string BalanceSheetItem {
            get {
                return this.balanceSheetItemField;
            }
            set {
                this.balanceSheetItemField = value;
            }
        }
        
        public string AcquisitionDate {
            get {
                return this.acquisitionDateField;
            }
            set {
                this.acquisitionDateField = value;
            }
        }
        
        public string Supplier {
            get {
                return this.supplierField;
            }
            set {
                this.supplierField = value;
            }
        }
        
        public string PersAccount {
            get {
                return this.persAccountField;
            }
            set {
                this.persAccountField = value;
            }
        }
        
        public string Branch {
            get {
                return this.branchField;
            }
            set {
                this.branchField = value;
            }
        }
        
        public string SerialNumber {
            get {
                return this.serialNumberField;
            }
            set {
                this.serialNumberField = value;
            }
        }
        
        public string Selection {
            get {
                return this.selectionField;
            }
            set {
                this.selectionField = value;
            }
        }
        
        public string Matchcode {
            get {
                return this.matchcodeField;
            }
            set {
                this.matchcodeField = value;
            }
        }
        
        public string PromotionMeasure {
            get {
                return this.promotionMeasureField;
            }
            set {
                this.promotionMeasureField = value;
            }
        }
        
        public string IndexRV {
            get {
                return this.indexRVField;
            }
            set {
                this.indexRVField = value;
            }
        }
        
        public string ManualRV {
            get {
                return this.manualRVField;
            }
            set {
                this.manualRVField = value;
            }
        }
        
        public string ScrapValue {
            get {
                return this.scrapValueField;
            }
            set {
                this.scrapValueField = value;
            }
        }
        
        public string LeasContractStart {
            get {
                return this.leasContractStartField;
            }
            set {
                this.leasContractStartField = value;
            }
        }
        
        public string LeasInstallment {
            get {
                return this.leasInstallmentField;
            }
            set {
                this.leasInstallmentField = value;
            }
        }
        
        public string LeasInterval {
            get {
                return this.leasIntervalField;
            }
            set {
                this.leasIntervalField = value;
            }
        }
        
        public string LeasNoInstallments {
            get {
                return this.leasNoInstallmentsField;
            }
            set {
                this.leasNoInstallmentsField = value;
            }
        }
        
        public string LeasInterestRate {
            get {
                return this.leasInterestRateField;
            }
            set {
                this.leasInterestRateField = value;
            }
        }
        
        public string LeasCashvalue {
            get {
                return this.leasCashvalueField;
            }
            set {
                this.leasCashvalueField = value;
            }
        }
        
        public string Insurance {
            get {
                return this.insuranceField;
            }
            set {
                this.insuranceField = value;
            }
        }
        
        public string InsuranceNo {
            get {
                return this.insuranceNoField;
            }
            set {
                this.insuranceNoField = value;
            }
        }
        
        public string LifespanFrom {
            get {
                return this.lifespanFromField;
            }
            set {
                this.lifespanFromField = value;
            }
        }
        
        public string LifespanUntil {
            get {
                return this.lifespanUntilField;
            }
            set {
                this.lifespanUntilField = value;
            }
        }
        
        public string RiskCategory {
            get {
                return this.riskCategoryField;
            }
            set {
                this.riskCategoryField = value;
            }
        }
        
        public string AssetLocation {
            get {
                return this.assetLocationField;
            }
            set {
                this.assetLocationField = value;
            }
        }
        
        public string IndexInsurance {
            get {
                return this.indexInsuranceField;
            }
            set {
                this.indexInsuranceField = value;
            }
        }
        
        public string InsuranceBase {
            get {
                return this.insuranceBaseField;
            }
            set {
                this.insuranceBaseField = value;
            }
        }
        
        public string ManInsuranceValue {
            get {
                return this.manInsuranceValueField;
            }
            set {
                this.manInsuranceValueField = value;
            }
        }
        
        public string AssessedValue {
            get {
                return this.assessedValueField;
            }
            set {
                this.assessedValueField = value;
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
        
        public string ManPropertyValue {
            get {
                return this.manPropertyValueField;
            }
            set {
                this.manPropertyValueField = value;
            }
        }
        
        public string CutoffPercentage {
            get {
                return this.cutoffPercentageField;
            }
            set {
                this.cutoffPercentageField = value;
            }
        }
        
        public string CutoffValue {
            get {
                return this.cutoffValueField;
            }
            set {
                this.cutoffValueField = value;
            }
        }
        
        public string PropertyValue {
            get {
                return this.propertyValueField;
            }
            set {
                this.propertyValueField = value;
            }
        }
        
        public string DeprType {
            get {
                return this.deprTypeField;
            }
            set {
                this.deprTypeField = value;
            }
        }
        
        public string AmountOfYears {
            get {
                return this.amountOfYearsField;
            }
            set {
                this.amountOfYearsField = value;
            }
        }
        
        public string PreviewStartYear {
            get {
                return this.previewStartYearField;
            }
            set {
                this.previewStartYearField = value;
            }
        }
        
        public string ToPeriod {
            get {
                return this.toPeriodField;
            }
            set {
                this.toPeriodField = value;
            }
        }
        
        public string FromPeriod {
            get {
                return this.fromPeriodField;
            }
            set {
                this.fromPeriodField = value;
            }
        }
        
        public string RecordedDepr {
            get {
                return this.recordedDeprField;
            }
            set {
                this.recordedDeprField = value;
            }
        }
        
        public string Cancelled {
            get {
                return this.cancelledField;
            }
            set {
                this.cancelledField = value;
            }
        }
        
        public string ViewType {
            get {
                return this.viewTypeField;
            }
            set {
                this.viewTypeField = value;
            }
        }
        
        public string ShowAdditionalNumbers {
            get {
                return this.showAdditionalNumbersField;
            }
            set {
                this.showAdditionalNumbersField = value;
            }
        }
        
        public string LockingUp {
            get {
                return this.lockingUpField;
            }
            set {
                this.lockingUpField = value;
            }
        }
        
        public string OrderDate {
            get {
                return this.orderDateField;
            }
            set {
                this.orderDateField = value;
            }
        }
        
        public string ChangeDate {
            get {
                return this.changeDateField;
            }
            set {
                this.changeDateField = value;
            }
        }
        
        public string ChangedBy {
            get {
                return this.changedByField;
            }
            set {
                this.changedByField = value;
            }
        }
        
        public string AssetChoice {
            get {
                return this.assetChoiceField;
            }
            set {
                this.assetChoiceField = value;
            }
        }
        
        public string Producer {
            get {
                return this.producerField;
            }
            set {
                this.producerField = value;
            }
        }
        
        public string DeprTypeTab {
            get {
                return this.deprTypeTabField;
            }
            set {
                this.deprTypeTabField = value;
            }
        }
        
        public string CostCenterTab {
            get {
                return this.costCenterTabField;
            }
            set {
                this.costCenterTabField = value;
            }
        }
        
        public string InvTaxCreditTab {
            get {
                return this.invTaxCreditTabField;
            }
            set {
                this.invTaxCreditTabField = value;
            }
        }
        
        public string MovementTab {
            get {
                return this.movementTabField;
            }
            set {
                this.movementTabField = value;
            }
        }
        
        public string StoredMovementTab {
            get {
                return this.storedMovementTabField;
            }
            set {
                this.storedMovementTabField = value;
            }
        }
        
        public string PreviewTab {
            get {
                return this.previewTabField;
            }
            set {
                this.previewTabField = value;
            }
        }
        
        public string DeprValuesTab {
            get {
                return this.deprValuesTabField;
            }
            set {
                this.deprValuesTabField = value;
            }
        }
    }
}
