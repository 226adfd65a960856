namespace valreza.Jalretor.WebServiceClients.JalretorAsset {
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System;
    
    
    [SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class AssetPreview : ServiceData {
        private string yearField;
        
        private decimal normalDeprField;
        
        private bool normalDeprFieldSpecified;
        
        private decimal specialDeprField;
        
        private bool specialDeprFieldSpecified;
        
        private decimal partValueDeprField;
        
        private bool partValueDeprFieldSpecified;
        
        private decimal retirementPropDeprField;
        
        private bool retirementPropDeprFieldSpecified;
        
        private decimal deprYearField;
        
        private bool deprYearFieldSpecified;
        
        private decimal residualBookValueField;
        
        private bool residualBookValueFieldSpecified;
        
        private decimal deprTotalField;
        
        private bool deprTotalFieldSpecified;
        
        private decimal deprTotalBYStartField;
        
        private bool deprTotalBYStartFieldSpecified;
        
        private decimal specialDeprTotalField;
        
        private bool specialDeprTotalFieldSpecified;
        
        private decimal partValueDeprTotalField;
        
        private bool partValueDeprTotalFieldSpecified;
        
        private decimal subsidyTotalField;
        
        private bool subsidyTotalFieldSpecified;
        
        private decimal acquisitionCostsField;
        
        private bool acquisitionCostsFieldSpecified;
        
        private decimal totalAcquCostsField;
        
        private bool totalAcquCostsFieldSpecified;
        
        private decimal rBVBYBeginField;
        
        private bool rBVBYBeginFieldSpecified;
        
        private int residualUsefulLifeField;
        
        private bool residualUsefulLifeFieldSpecified;
        
        private decimal receiptField;
        
        private bool receiptFieldSpecified;
        
        private decimal appreciationField;
        
        private bool appreciationFieldSpecified;
        
        private decimal transferReceiptField;
        
        private bool transferReceiptFieldSpecified;
        
        private decimal transferRetirementField;
        
        private bool transferRetirementFieldSpecified;
        
        private decimal manualDeprField;
        
        private bool manualDeprFieldSpecified;
        
        private decimal manualSpecialDeprField;
        
        private bool manualSpecialDeprFieldSpecified;
        
        private decimal usageField;
        
        private bool usageFieldSpecified;
        
        private decimal subsidyField;
        
        private bool subsidyFieldSpecified;
        
        private decimal retirementField;
        
        private bool retirementFieldSpecified;
        
        private decimal retirementCumDeprField;
        
        private bool retirementCumDeprFieldSpecified;
        
        private decimal retirementRBVField;
        
        private bool retirementRBVFieldSpecified;
        
        private decimal retirementRevenueField;
        
        private bool retirementRevenueFieldSpecified;
        
        private decimal replacementValueField;
        
        private bool replacementValueFieldSpecified;
        
        private decimal computationBaseField;
        
        private bool computationBaseFieldSpecified;
        
        private decimal deprPercentageField;
        
        private bool deprPercentageFieldSpecified;
        
        private decimal interestsField;
        
        private bool interestsFieldSpecified;
        
        private decimal insuranceValueField;
        
        private bool insuranceValueFieldSpecified;
        
        public string Year {
            get {
                return this.yearField;
            }
            set {
                this.yearField = value;
            }
        }
        
        public decimal NormalDepr {
            get {
                return this.normalDeprField;
            }
            set {
                this.normalDeprField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NormalDeprSpecified {
            get {
                return this.normalDeprFieldSpecified;
            }
            set {
                this.normalDeprFieldSpecified = value;
            }
        }
        
        public decimal SpecialDepr {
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
        
        public decimal PartValueDepr {
            get {
                return this.partValueDeprField;
            }
            set {
                this.partValueDeprField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PartValueDeprSpecified {
            get {
                return this.partValueDeprFieldSpecified;
            }
            set {
                this.partValueDeprFieldSpecified = value;
            }
        }
        
        public decimal RetirementPropDepr {
            get {
                return this.retirementPropDeprField;
            }
            set {
                this.retirementPropDeprField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RetirementPropDeprSpecified {
            get {
                return this.retirementPropDeprFieldSpecified;
            }
            set {
                this.retirementPropDeprFieldSpecified = value;
            }
        }
        
        public decimal DeprYear {
            get {
                return this.deprYearField;
            }
            set {
                this.deprYearField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DeprYearSpecified {
            get {
                return this.deprYearFieldSpecified;
            }
            set {
                this.deprYearFieldSpecified = value;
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
        
        public decimal DeprTotalBYStart {
            get {
                return this.deprTotalBYStartField;
            }
            set {
                this.deprTotalBYStartField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DeprTotalBYStartSpecified {
            get {
                return this.deprTotalBYStartFieldSpecified;
            }
            set {
                this.deprTotalBYStartFieldSpecified = value;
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
        
        public decimal AcquisitionCosts {
            get {
                return this.acquisitionCostsField;
            }
            set {
                this.acquisitionCostsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AcquisitionCostsSpecified {
            get {
                return this.acquisitionCostsFieldSpecified;
            }
            set {
                this.acquisitionCostsFieldSpecified = value;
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
        
        public decimal RBVBYBegin {
            get {
                return this.rBVBYBeginField;
            }
            set {
                this.rBVBYBeginField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RBVBYBeginSpecified {
            get {
                return this.rBVBYBeginFieldSpecified;
            }
            set {
                this.rBVBYBeginFieldSpecified = value;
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
        
        public decimal Receipt {
            get {
                return this.receiptField;
            }
            set {
                this.receiptField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReceiptSpecified {
            get {
                return this.receiptFieldSpecified;
            }
            set {
                this.receiptFieldSpecified = value;
            }
        }
        
        public decimal Appreciation {
            get {
                return this.appreciationField;
            }
            set {
                this.appreciationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AppreciationSpecified {
            get {
                return this.appreciationFieldSpecified;
            }
            set {
                this.appreciationFieldSpecified = value;
            }
        }
        
        public decimal TransferReceipt {
            get {
                return this.transferReceiptField;
            }
            set {
                this.transferReceiptField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TransferReceiptSpecified {
            get {
                return this.transferReceiptFieldSpecified;
            }
            set {
                this.transferReceiptFieldSpecified = value;
            }
        }
        
        public decimal TransferRetirement {
            get {
                return this.transferRetirementField;
            }
            set {
                this.transferRetirementField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TransferRetirementSpecified {
            get {
                return this.transferRetirementFieldSpecified;
            }
            set {
                this.transferRetirementFieldSpecified = value;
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
        
        public decimal ManualSpecialDepr {
            get {
                return this.manualSpecialDeprField;
            }
            set {
                this.manualSpecialDeprField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ManualSpecialDeprSpecified {
            get {
                return this.manualSpecialDeprFieldSpecified;
            }
            set {
                this.manualSpecialDeprFieldSpecified = value;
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
        
        public decimal Subsidy {
            get {
                return this.subsidyField;
            }
            set {
                this.subsidyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SubsidySpecified {
            get {
                return this.subsidyFieldSpecified;
            }
            set {
                this.subsidyFieldSpecified = value;
            }
        }
        
        public decimal Retirement {
            get {
                return this.retirementField;
            }
            set {
                this.retirementField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RetirementSpecified {
            get {
                return this.retirementFieldSpecified;
            }
            set {
                this.retirementFieldSpecified = value;
            }
        }
        
        public decimal RetirementCumDepr {
            get {
                return this.retirementCumDeprField;
            }
            set {
                this.retirementCumDeprField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RetirementCumDeprSpecified {
            get {
                return this.retirementCumDeprFieldSpecified;
            }
            set {
                this.retirementCumDeprFieldSpecified = value;
            }
        }
        
        public decimal RetirementRBV {
            get {
                return this.retirementRBVField;
            }
            set {
                this.retirementRBVField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RetirementRBVSpecified {
            get {
                return this.retirementRBVFieldSpecified;
            }
            set {
                this.retirementRBVFieldSpecified = value;
            }
        }
        
        public decimal RetirementRevenue {
            get {
                return this.retirementRevenueField;
            }
            set {
                this.retirementRevenueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RetirementRevenueSpecified {
            get {
                return this.retirementRevenueFieldSpecified;
            }
            set {
                this.retirementRevenueFieldSpecified = value;
            }
        }
        
        public decimal ReplacementValue {
            get {
                return this.replacementValueField;
            }
            set {
                this.replacementValueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReplacementValueSpecified {
            get {
                return this.replacementValueFieldSpecified;
            }
            set {
                this.replacementValueFieldSpecified = value;
            }
        }
        
        public decimal ComputationBase {
            get {
                return this.computationBaseField;
            }
            set {
                this.computationBaseField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ComputationBaseSpecified {
            get {
                return this.computationBaseFieldSpecified;
            }
            set {
                this.computationBaseFieldSpecified = value;
            }
        }
        
        public decimal DeprPercentage {
            get {
                return this.deprPercentageField;
            }
            set {
                this.deprPercentageField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DeprPercentageSpecified {
            get {
                return this.deprPercentageFieldSpecified;
            }
            set {
                this.deprPercentageFieldSpecified = value;
            }
        }
        
        public decimal Interests {
            get {
                return this.interestsField;
            }
            set {
                this.interestsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool InterestsSpecified {
            get {
                return this.interestsFieldSpecified;
            }
            set {
                this.interestsFieldSpecified = value;
            }
        }
        
        public decimal InsuranceValue {
            get {
                return this.insuranceValueField;
            }
            set {
                this.insuranceValueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool InsuranceValueSpecified {
            get {
                return this.insuranceValueFieldSpecified;
            }
            set {
                this.insuranceValueFieldSpecified = value;
            }
        }
    }
    
    [SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DeprType))]
    public partial class Masterdata : ServiceData {
    }
    
    [SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class DeprType : Masterdata {
        private bool activeField;
        
        private bool activeFieldSpecified;
        
        private string shortNameField;
        
        private string designationField;
        
        private string sortingField;
        
        private bool validForFaField;
        
        private bool validForFaFieldSpecified;
        
        private bool deleteRegisteredField;
        
        private bool deleteRegisteredFieldSpecified;
        
        public bool Active {
            get {
                return this.activeField;
            }
            set {
                this.activeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ActiveSpecified {
            get {
                return this.activeFieldSpecified;
            }
            set {
                this.activeFieldSpecified = value;
            }
        }
        
        public string ShortName {
            get {
                return this.shortNameField;
            }
            set {
                this.shortNameField = value;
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
        
        public string Sorting {
            get {
                return this.sortingField;
            }
            set {
                this.sortingField = value;
            }
        }
        
        public bool ValidForFa {
            get {
                return this.validForFaField;
            }
            set {
                this.validForFaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ValidForFaSpecified {
            get {
                return this.validForFaFieldSpecified;
            }
            set {
                this.validForFaFieldSpecified = value;
            }
        }
        
        public bool DeleteRegistered {
            get {
                return this.deleteRegisteredField;
            }
            set {
                this.deleteRegisteredField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DeleteRegisteredSpecified {
            get {
                return this.deleteRegisteredFieldSpecified;
            }
            set {
                this.deleteRegisteredFieldSpecified = value;
            }
        }
    }
    
    [SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class Movement : ServiceData {
        private string assetnumberField;
        
        private string deprTypeField;
        
        private int postingnumberField;
        
        private bool postingnumberFieldSpecified;
        
        private string movementTypeField;
        
        private bool provisionalField;
        
        private bool provisionalFieldSpecified;
        
        private int reversalField;
        
        private bool reversalFieldSpecified;
        
        private string transactionNumberField;
        
        private int dVTransactionNumberField;
        
        private bool dVTransactionNumberFieldSpecified;
        
        private System.DateTime transactionDateField;
        
        private bool transactionDateFieldSpecified;
        
        private decimal amountField;
        
        private bool amountFieldSpecified;
        
        private decimal postedAmountField;
        
        private bool postedAmountFieldSpecified;
        
        private string accountField;
        
        private string versccountField;
        
        private decimal postedDepreciationField;
        
        private bool postedDepreciationFieldSpecified;
        
        private string deprAccountField;
        
        private string versDeprAccountField;
        
        private decimal postedSDepreciationField;
        
        private bool postedSDepreciationFieldSpecified;
        
        private string sDeprAccountField;
        
        private string versSDeprAccountField;
        
        private decimal postedTDepreciationField;
        
        private bool postedTDepreciationFieldSpecified;
        
        private string tDeprAccountField;
        
        private string versTDeprAccountField;
        
        private decimal quantityField;
        
        private bool quantityFieldSpecified;
        
        private string textField;
        
        private decimal revenueField;
        
        private bool revenueFieldSpecified;
        
        private decimal profitField;
        
        private bool profitFieldSpecified;
        
        private int sponsorshipField;
        
        private bool sponsorshipFieldSpecified;
        
        private decimal percentageField;
        
        private bool percentageFieldSpecified;
        
        private decimal cumDeprField;
        
        private bool cumDeprFieldSpecified;
        
        private decimal residualBookValueField;
        
        private bool residualBookValueFieldSpecified;
        
        private decimal proDeprRetirementField;
        
        private bool proDeprRetirementFieldSpecified;
        
        private decimal cumDeprRetirementField;
        
        private bool cumDeprRetirementFieldSpecified;
        
        private System.DateTime inputDeprbeginField;
        
        private bool inputDeprbeginFieldSpecified;
        
        private decimal inputRBVField;
        
        private bool inputRBVFieldSpecified;
        
        private string inputNewAssetNumberField;
        
        private int inputNewAssetGroupField;
        
        private bool inputNewAssetGroupFieldSpecified;
        
        private int assetNoRangeField;
        
        private bool assetNoRangeFieldSpecified;
        
        private int inputNewNumberField;
        
        private bool inputNewNumberFieldSpecified;
        
        private string inputNewNameField;
        
        private System.DateTime creationDateField;
        
        private bool creationDateFieldSpecified;
        
        private string createdByField;
        
        private bool jalretorCompanyField;
        
        private bool jalretorCompanyFieldSpecified;
        
        private int movementCompanyField;
        
        private bool movementCompanyFieldSpecified;
        
        private string externalAssetNumberField;
        
        private DeprType[] deprTypeTabField;
        
        public string Assetnumber {
            get {
                return this.assetnumberField;
            }
            set {
                this.assetnumberField = value;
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
        
        public int Postingnumber {
            get {
                return this.postingnumberField;
            }
            set {
                this.postingnumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PostingnumberSpecified {
            get {
                return this.postingnumberFieldSpecified;
            }
            set {
                this.postingnumberFieldSpecified = value;
            }
        }
        
        public string MovementType {
            get {
                return this.movementTypeField;
            }
            set {
                this.movementTypeField = value;
            }
        }
        
        public bool Provisional {
            get {
                return this.provisionalField;
            }
            set {
                this.provisionalField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ProvisionalSpecified {
            get {
                return this.provisionalFieldSpecified;
            }
            set {
                this.provisionalFieldSpecified = value;
            }
        }
        
        public int Reversal {
            get {
                return this.reversalField;
            }
            set {
                this.reversalField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReversalSpecified {
            get {
                return this.reversalFieldSpecified;
            }
            set {
                this.reversalFieldSpecified = value;
            }
        }
        
        public string TransactionNumber {
            get {
                return this.transactionNumberField;
            }
            set {
                this.transactionNumberField = value;
            }
        }
        
        public int DVTransactionNumber {
            get {
                return this.dVTransactionNumberField;
            }
            set {
                this.dVTransactionNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DVTransactionNumberSpecified {
            get {
                return this.dVTransactionNumberFieldSpecified;
            }
            set {
                this.dVTransactionNumberFieldSpecified = value;
            }
        }
        
        public System.DateTime TransactionDate {
            get {
                return this.transactionDateField;
            }
            set {
                this.transactionDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TransactionDateSpecified {
            get {
                return this.transactionDateFieldSpecified;
            }
            set {
                this.transactionDateFieldSpecified = value;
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
        
        public decimal PostedAmount {
            get {
                return this.postedAmountField;
            }
            set {
                this.postedAmountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PostedAmountSpecified {
            get {
                return this.postedAmountFieldSpecified;
            }
            set {
                this.postedAmountFieldSpecified = value;
            }
        }
        
        public string Account {
            get {
                return this.accountField;
            }
            set {
                this.accountField = value;
            }
        }
        
        public string Versccount {
            get {
                return this.versccountField;
            }
            set {
                this.versccountField = value;
            }
        }
        
        public decimal PostedDepreciation {
            get {
                return this.postedDepreciationField;
            }
            set {
                this.postedDepreciationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PostedDepreciationSpecified {
            get {
                return this.postedDepreciationFieldSpecified;
            }
            set {
                this.postedDepreciationFieldSpecified = value;
            }
        }
        
        public string DeprAccount {
            get {
                return this.deprAccountField;
            }
            set {
                this.deprAccountField = value;
            }
        }
        
        public string VersDeprAccount {
            get {
                return this.versDeprAccountField;
            }
            set {
                this.versDeprAccountField = value;
            }
        }
        
        public decimal PostedSDepreciation {
            get {
                return this.postedSDepreciationField;
            }
            set {
                this.postedSDepreciationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PostedSDepreciationSpecified {
            get {
                return this.postedSDepreciationFieldSpecified;
            }
            set {
                this.postedSDepreciationFieldSpecified = value;
            }
        }
        
        public string SDeprAccount {
            get {
                return this.sDeprAccountField;
            }
            set {
                this.sDeprAccountField = value;
            }
        }
        
        public string VersSDeprAccount {
            get {
                return this.versSDeprAccountField;
            }
            set {
                this.versSDeprAccountField = value;
            }
        }
        
        public decimal PostedTDepreciation {
            get {
                return this.postedTDepreciationField;
            }
            set {
                this.postedTDepreciationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PostedTDepreciationSpecified {
            get {
                return this.postedTDepreciationFieldSpecified;
            }
            set {
                this.postedTDepreciationFieldSpecified = value;
            }
        }
        
        public string TDeprAccount {
            get {
                return this.tDeprAccountField;
            }
            set {
                this.tDeprAccountField = value;
            }
        }
        
        public string VersTDeprAccount {
            get {
                return this.versTDeprAccountField;
            }
            set {
                this.versTDeprAccountField = value;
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
        
        public string Text {
            get {
                return this.textField;
            }
            set {
                this.textField = value;
            }
        }
        
        public decimal Revenue {
            get {
                return this.revenueField;
            }
            set {
                this.revenueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RevenueSpecified {
            get {
                return this.revenueFieldSpecified;
            }
            set {
                this.revenueFieldSpecified = value;
            }
        }
        
        public decimal Profit {
            get {
                return this.profitField;
            }
            set {
                this.profitField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ProfitSpecified {
            get {
                return this.profitFieldSpecified;
            }
            set {
                this.profitFieldSpecified = value;
            }
        }
        
        public int Sponsorship {
            get {
                return this.sponsorshipField;
            }
            set {
                this.sponsorshipField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SponsorshipSpecified {
            get {
                return this.sponsorshipFieldSpecified;
            }
            set {
                this.sponsorshipFieldSpecified = value;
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
        
        public decimal CumDepr {
            get {
                return this.cumDeprField;
            }
            set {
                this.cumDeprField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CumDeprSpecified {
            get {
                return this.cumDeprFieldSpecified;
            }
            set {
                this.cumDeprFieldSpecified = value;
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
        
        public decimal ProDeprRetirement {
            get {
                return this.proDeprRetirementField;
            }
            set {
                this.proDeprRetirementField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ProDeprRetirementSpecified {
            get {
                return this.proDeprRetirementFieldSpecified;
            }
            set {
                this.proDeprRetirementFieldSpecified = value;
            }
        }
        
        public decimal CumDeprRetirement {
            get {
                return this.cumDeprRetirementField;
            }
            set {
                this.cumDeprRetirementField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CumDeprRetirementSpecified {
            get {
                return this.cumDeprRetirementFieldSpecified;
            }
            set {
                this.cumDeprRetirementFieldSpecified = value;
            }
        }
        
        public System.DateTime InputDeprbegin {
            get {
                return this.inputDeprbeginField;
            }
            set {
                this.inputDeprbeginField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool InputDeprbeginSpecified {
            get {
                return this.inputDeprbeginFieldSpecified;
            }
            set {
                this.inputDeprbeginFieldSpecified = value;
            }
        }
        
        public decimal InputRBV {
            get {
                return this.inputRBVField;
            }
            set {
                this.inputRBVField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool InputRBVSpecified {
            get {
                return this.inputRBVFieldSpecified;
            }
            set {
                this.inputRBVFieldSpecified = value;
            }
        }
        
        public string InputNewAssetNumber {
            get {
                return this.inputNewAssetNumberField;
            }
            set {
                this.inputNewAssetNumberField = value;
            }
        }
        
        public int InputNewAssetGroup {
            get {
                return this.inputNewAssetGroupField;
            }
            set {
                this.inputNewAssetGroupField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool InputNewAssetGroupSpecified {
            get {
                return this.inputNewAssetGroupFieldSpecified;
            }
            set {
                this.inputNewAssetGroupFieldSpecified = value;
            }
        }
        
        public int AssetNoRange {
            get {
                return this.assetNoRangeField;
            }
            set {
                this.assetNoRangeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AssetNoRangeSpecified {
            get {
                return this.assetNoRangeFieldSpecified;
            }
            set {
                this.assetNoRangeFieldSpecified = value;
            }
        }
        
        public int InputNewNumber {
            get {
                return this.inputNewNumberField;
            }
            set {
                this.inputNewNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool InputNewNumberSpecified {
            get {
                return this.inputNewNumberFieldSpecified;
            }
            set {
                this.inputNewNumberFieldSpecified = value;
            }
        }
        
        public string InputNewName {
            get {
                return this.inputNewNameField;
            }
            set {
                this.inputNewNameField = value;
            }
        }
        
        public System.DateTime CreationDate {
            get {
                return this.creationDateField;
            }
            set {
                this.creationDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CreationDateSpecified {
            get {
                return this.creationDateFieldSpecified;
            }
            set {
                this.creationDateFieldSpecified = value;
            }
        }
        
        public string CreatedBy {
            get {
                return this.createdByField;
            }
            set {
                this.createdByField = value;
            }
        }
        
        public bool JalretorCompany {
            get {
                return this.jalretorCompanyField;
            }
            set {
                this.jalretorCompanyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool JalretorCompanySpecified {
            get {
                return this.jalretorCompanyFieldSpecified;
            }
            set {
                this.jalretorCompanyFieldSpecified = value;
            }
        }
        
        public int MovementCompany {
            get {
                return this.movementCompanyField;
            }
            set {
                this.movementCompanyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MovementCompanySpecified {
            get {
                return this.movementCompanyFieldSpecified;
            }
            set {
                this.movementCompanyFieldSpecified = value;
            }
        }
        
        public string ExternalAssetNumber {
            get {
                return this.externalAssetNumberField;
            }
            set {
                this.externalAssetNumberField = value;
            }
        }
        
        public DeprType[] DeprTypeTab {
            get {
                return this.deprTypeTabField;
            }
            set {
                this.deprTypeTabField = value;
            }
        }
    }
}
