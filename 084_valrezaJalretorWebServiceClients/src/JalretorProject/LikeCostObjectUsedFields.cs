#pragma warning disable 1591

namespace valreza.Jalretor.WebServiceClients.JalretorProject {
    
    
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ProjectUsedFields))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public class LikeCostObjectUsedFields : CaDimensionUsedFields {
        
        private string costObjectAreaField;
        
        private string costObjectArea_TextField;
        
        private string mUnitField;
        
        private string mUnitSalesField;
        
        private string quantityUnitField;
        
        private string quantityUnit_TextField;
        
        private string associatedSBU1Field;
        
        private string associatedSBU1_TextField;
        
        private string associatedSBU2Field;
        
        private string associatedSBU2_TextField;
        
        private string associatedSBUField;
        
        private string noteField;
        
        private string costObjectTypeField;
        
        private string area1Field;
        
        private string area1_TextField;
        
        private string area2Field;
        
        private string area2_TextField;
        
        private string area3Field;
        
        private string area3_TextField;
        
        private string area4Field;
        
        private string area4_TextField;
        
        private string area5Field;
        
        private string area5_TextField;
        
        private string customerField;
        
        private string associatedSBUsTabField;
        
        private string quantitiesTabField;
        
        private string utilizationsTabField;
        
        private string salesQuantitiesTabField;
        
        public string CostObjectArea {
            get {
                return this.costObjectAreaField;
            }
            set {
                this.costObjectAreaField = value;
            }
        }
        
        public string CostObjectArea_Text {
            get {
                return this.costObjectArea_TextField;
            }
            set {
                this.costObjectArea_TextField = value;
            }
        }
        
        public string MUnit {
            get {
                return this.mUnitField;
            }
            set {
                this.mUnitField = value;
            }
        }
        
        public string MUnitSales {
            get {
                return this.mUnitSalesField;
            }
            set {
                this.mUnitSalesField = value;
            }
        }
        
        public string QuantityUnit {
            get {
                return this.quantityUnitField;
            }
            set {
                this.quantityUnitField = value;
            }
        }
        
        public string QuantityUnit_Text {
            get {
                return this.quantityUnit_TextField;
            }
            set {
                this.quantityUnit_TextField = value;
            }
        }
        
        public string AssociatedSBU1 {
            get {
                return this.associatedSBU1Field;
            }
            set {
                this.associatedSBU1Field = value;
            }
        }
        
        public string AssociatedSBU1_Text {
            get {
                return this.associatedSBU1_TextField;
            }
            set {
                this.associatedSBU1_TextField = value;
            }
        }
        
        public string AssociatedSBU2 {
            get {
                return this.associatedSBU2Field;
            }
            set {
                this.associatedSBU2Field = value;
            }
        }
        
        public string AssociatedSBU2_Text {
            get {
                return this.associatedSBU2_TextField;
            }
            set {
                this.associatedSBU2_TextField = value;
            }
        }
        
        public string AssociatedSBU {
            get {
                return this.associatedSBUField;
            }
            set {
                this.associatedSBUField = value;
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
        
        public string CostObjectType {
            get {
                return this.costObjectTypeField;
            }
            set {
                this.costObjectTypeField = value;
            }
        }
        
        public string Area1 {
            get {
                return this.area1Field;
            }
            set {
                this.area1Field = value;
            }
        }
        
        public string Area1_Text {
            get {
                return this.area1_TextField;
            }
            set {
                this.area1_TextField = value;
            }
        }
        
        public string Area2 {
            get {
                return this.area2Field;
            }
            set {
                this.area2Field = value;
            }
        }
        
        public string Area2_Text {
            get {
                return this.area2_TextField;
            }
            set {
                this.area2_TextField = value;
            }
        }
        
        public string Area3 {
            get {
                return this.area3Field;
            }
            set {
                this.area3Field = value;
            }
        }
        
        public string Area3_Text {
            get {
                return this.area3_TextField;
            }
            set {
                this.area3_TextField = value;
            }
        }
        
        public string Area4 {
            get {
                return this.area4Field;
            }
            set {
                this.area4Field = value;
            }
        }
        
        public string Area4_Text {
            get {
                return this.area4_TextField;
            }
            set {
                this.area4_TextField = value;
            }
        }
        
        public string Area5 {
            get {
                return this.area5Field;
            }
            set {
                this.area5Field = value;
            }
        }
        
        public string Area5_Text {
            get {
                return this.area5_TextField;
            }
            set {
                this.area5_TextField = value;
            }
        }
        
        public string Customer {
            get {
                return this.customerField;
            }
            set {
                this.customerField = value;
            }
        }
        
        public string AssociatedSBUsTab {
            get {
                return this.associatedSBUsTabField;
            }
            set {
                this.associatedSBUsTabField = value;
            }
        }
        
        public string QuantitiesTab {
            get {
                return this.quantitiesTabField;
            }
            set {
                this.quantitiesTabField = value;
            }
        }
        
        public string UtilizationsTab {
            get {
                return this.utilizationsTabField;
            }
            set {
                this.utilizationsTabField = value;
            }
        }
        
        public string SalesQuantitiesTab {
            get {
                return this.salesQuantitiesTabField;
            }
            set {
                this.salesQuantitiesTabField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public class ProjectUsedFields : LikeCostObjectUsedFields {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public class CaQuantity : ServiceData {
        
        private System.DateTime businessYearField;
        
        private bool businessYearFieldSpecified;
        
        private int planningField;
        
        private bool planningFieldSpecified;
        
        private int mUnitField;
        
        private bool mUnitFieldSpecified;
        
        private string measureUnitField;
        
        private int measureUnitTypeField;
        
        private bool measureUnitTypeFieldSpecified;
        
        private string mUnitDesignationField;
        
        private string costCenterField;
        
        private string costObjectField;
        
        private string dimension3Field;
        
        private string dimension4Field;
        
        private string dimension5Field;
        
        private string dimension6Field;
        
        private string dimension7Field;
        
        private string dimension8Field;
        
        private string freeDimensionField;
        
        private decimal initialQuantityField;
        
        private bool initialQuantityFieldSpecified;
        
        private decimal bYPeriod01Field;
        
        private bool bYPeriod01FieldSpecified;
        
        private decimal bYPeriod02Field;
        
        private bool bYPeriod02FieldSpecified;
        
        private decimal bYPeriod03Field;
        
        private bool bYPeriod03FieldSpecified;
        
        private decimal bYPeriod04Field;
        
        private bool bYPeriod04FieldSpecified;
        
        private decimal bYPeriod05Field;
        
        private bool bYPeriod05FieldSpecified;
        
        private decimal bYPeriod06Field;
        
        private bool bYPeriod06FieldSpecified;
        
        private decimal bYPeriod07Field;
        
        private bool bYPeriod07FieldSpecified;
        
        private decimal bYPeriod08Field;
        
        private bool bYPeriod08FieldSpecified;
        
        private decimal bYPeriod09Field;
        
        private bool bYPeriod09FieldSpecified;
        
        private decimal bYPeriod10Field;
        
        private bool bYPeriod10FieldSpecified;
        
        private decimal bYPeriod11Field;
        
        private bool bYPeriod11FieldSpecified;
        
        private decimal bYPeriod12Field;
        
        private bool bYPeriod12FieldSpecified;
        
        private decimal bYPeriod13Field;
        
        private bool bYPeriod13FieldSpecified;
        
        private decimal bYPeriod14Field;
        
        private bool bYPeriod14FieldSpecified;
        
        private decimal totalField;
        
        private bool totalFieldSpecified;
        
        private bool accumulatedField;
        
        private bool accumulatedFieldSpecified;
        
        public System.DateTime BusinessYear {
            get {
                return this.businessYearField;
            }
            set {
                this.businessYearField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BusinessYearSpecified {
            get {
                return this.businessYearFieldSpecified;
            }
            set {
                this.businessYearFieldSpecified = value;
            }
        }
        
        public int Planning {
            get {
                return this.planningField;
            }
            set {
                this.planningField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PlanningSpecified {
            get {
                return this.planningFieldSpecified;
            }
            set {
                this.planningFieldSpecified = value;
            }
        }
        
        public int MUnit {
            get {
                return this.mUnitField;
            }
            set {
                this.mUnitField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MUnitSpecified {
            get {
                return this.mUnitFieldSpecified;
            }
            set {
                this.mUnitFieldSpecified = value;
            }
        }
        
        public string MeasureUnit {
            get {
                return this.measureUnitField;
            }
            set {
                this.measureUnitField = value;
            }
        }
        
        public int MeasureUnitType {
            get {
                return this.measureUnitTypeField;
            }
            set {
                this.measureUnitTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MeasureUnitTypeSpecified {
            get {
                return this.measureUnitTypeFieldSpecified;
            }
            set {
                this.measureUnitTypeFieldSpecified = value;
            }
        }
        
        public string MUnitDesignation {
            get {
                return this.mUnitDesignationField;
            }
            set {
                this.mUnitDesignationField = value;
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
        
        public string FreeDimension {
            get {
                return this.freeDimensionField;
            }
            set {
                this.freeDimensionField = value;
            }
        }
        
        public decimal InitialQuantity {
            get {
                return this.initialQuantityField;
            }
            set {
                this.initialQuantityField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool InitialQuantitySpecified {
            get {
                return this.initialQuantityFieldSpecified;
            }
            set {
                this.initialQuantityFieldSpecified = value;
            }
        }
        
        public decimal BYPeriod01 {
            get {
                return this.bYPeriod01Field;
            }
            set {
                this.bYPeriod01Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BYPeriod01Specified {
            get {
                return this.bYPeriod01FieldSpecified;
            }
            set {
                this.bYPeriod01FieldSpecified = value;
            }
        }
        
        public decimal BYPeriod02 {
            get {
                return this.bYPeriod02Field;
            }
            set {
                this.bYPeriod02Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BYPeriod02Specified {
            get {
                return this.bYPeriod02FieldSpecified;
            }
            set {
                this.bYPeriod02FieldSpecified = value;
            }
        }
        
        public decimal BYPeriod03 {
            get {
                return this.bYPeriod03Field;
            }
            set {
                this.bYPeriod03Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BYPeriod03Specified {
            get {
                return this.bYPeriod03FieldSpecified;
            }
            set {
                this.bYPeriod03FieldSpecified = value;
            }
        }
        
        public decimal BYPeriod04 {
            get {
                return this.bYPeriod04Field;
            }
            set {
                this.bYPeriod04Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BYPeriod04Specified {
            get {
                return this.bYPeriod04FieldSpecified;
            }
            set {
                this.bYPeriod04FieldSpecified = value;
            }
        }
        
        public decimal BYPeriod05 {
            get {
                return this.bYPeriod05Field;
            }
            set {
                this.bYPeriod05Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BYPeriod05Specified {
            get {
                return this.bYPeriod05FieldSpecified;
            }
            set {
                this.bYPeriod05FieldSpecified = value;
            }
        }
        
        public decimal BYPeriod06 {
            get {
                return this.bYPeriod06Field;
            }
            set {
                this.bYPeriod06Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BYPeriod06Specified {
            get {
                return this.bYPeriod06FieldSpecified;
            }
            set {
                this.bYPeriod06FieldSpecified = value;
            }
        }
        
        public decimal BYPeriod07 {
            get {
                return this.bYPeriod07Field;
            }
            set {
                this.bYPeriod07Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BYPeriod07Specified {
            get {
                return this.bYPeriod07FieldSpecified;
            }
            set {
                this.bYPeriod07FieldSpecified = value;
            }
        }
        
        public decimal BYPeriod08 {
            get {
                return this.bYPeriod08Field;
            }
            set {
                this.bYPeriod08Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BYPeriod08Specified {
            get {
                return this.bYPeriod08FieldSpecified;
            }
            set {
                this.bYPeriod08FieldSpecified = value;
            }
        }
        
        public decimal BYPeriod09 {
            get {
                return this.bYPeriod09Field;
            }
            set {
                this.bYPeriod09Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BYPeriod09Specified {
            get {
                return this.bYPeriod09FieldSpecified;
            }
            set {
                this.bYPeriod09FieldSpecified = value;
            }
        }
        
        public decimal BYPeriod10 {
            get {
                return this.bYPeriod10Field;
            }
            set {
                this.bYPeriod10Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BYPeriod10Specified {
            get {
                return this.bYPeriod10FieldSpecified;
            }
            set {
                this.bYPeriod10FieldSpecified = value;
            }
        }
        
        public decimal BYPeriod11 {
            get {
                return this.bYPeriod11Field;
            }
            set {
                this.bYPeriod11Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BYPeriod11Specified {
            get {
                return this.bYPeriod11FieldSpecified;
            }
            set {
                this.bYPeriod11FieldSpecified = value;
            }
        }
        
        public decimal BYPeriod12 {
            get {
                return this.bYPeriod12Field;
            }
            set {
                this.bYPeriod12Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BYPeriod12Specified {
            get {
                return this.bYPeriod12FieldSpecified;
            }
            set {
                this.bYPeriod12FieldSpecified = value;
            }
        }
        
        public decimal BYPeriod13 {
            get {
                return this.bYPeriod13Field;
            }
            set {
                this.bYPeriod13Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BYPeriod13Specified {
            get {
                return this.bYPeriod13FieldSpecified;
            }
            set {
                this.bYPeriod13FieldSpecified = value;
            }
        }
        
        public decimal BYPeriod14 {
            get {
                return this.bYPeriod14Field;
            }
            set {
                this.bYPeriod14Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BYPeriod14Specified {
            get {
                return this.bYPeriod14FieldSpecified;
            }
            set {
                this.bYPeriod14FieldSpecified = value;
            }
        }
        
        public decimal Total {
            get {
                return this.totalField;
            }
            set {
                this.totalField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TotalSpecified {
            get {
                return this.totalFieldSpecified;
            }
            set {
                this.totalFieldSpecified = value;
            }
        }
        
        public bool Accumulated {
            get {
                return this.accumulatedField;
            }
            set {
                this.accumulatedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AccumulatedSpecified {
            get {
                return this.accumulatedFieldSpecified;
            }
            set {
                this.accumulatedFieldSpecified = value;
            }
        }
    }
    
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LikeCostObject))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Project))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public class CaDimension : ServiceData {
        
        private string userNumberField;
        
        private string designationField;
        
        private string designation2Field;
        
        private string responsibleField;
        
        private string matchcodeField;
        
        private string dimensionField;
        
        private int seasonFactorsField;
        
        private bool seasonFactorsFieldSpecified;
        
        private bool deleteRegisteredField;
        
        private bool deleteRegisteredFieldSpecified;
        
        private bool postBlockedField;
        
        private bool postBlockedFieldSpecified;
        
        private System.DateTime validFromField;
        
        private bool validFromFieldSpecified;
        
        private System.DateTime validToField;
        
        private bool validToFieldSpecified;
        
        private string lineControlField;
        
        private string rightField;
        
        private bool statisticalField;
        
        private bool statisticalFieldSpecified;
        
        private System.DateTime changeDateField;
        
        private bool changeDateFieldSpecified;
        
        private string changedByField;
        
        private int versionField;
        
        private bool versionFieldSpecified;
        
        private string groupObjectField;
        
        private bool indivDifferenceField;
        
        private bool indivDifferenceFieldSpecified;
        
        public string UserNumber {
            get {
                return this.userNumberField;
            }
            set {
                this.userNumberField = value;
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
        
        public string Responsible {
            get {
                return this.responsibleField;
            }
            set {
                this.responsibleField = value;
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
        
        public string Dimension {
            get {
                return this.dimensionField;
            }
            set {
                this.dimensionField = value;
            }
        }
        
        public int SeasonFactors {
            get {
                return this.seasonFactorsField;
            }
            set {
                this.seasonFactorsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SeasonFactorsSpecified {
            get {
                return this.seasonFactorsFieldSpecified;
            }
            set {
                this.seasonFactorsFieldSpecified = value;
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
        
        public bool PostBlocked {
            get {
                return this.postBlockedField;
            }
            set {
                this.postBlockedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PostBlockedSpecified {
            get {
                return this.postBlockedFieldSpecified;
            }
            set {
                this.postBlockedFieldSpecified = value;
            }
        }
        
        public System.DateTime ValidFrom {
            get {
                return this.validFromField;
            }
            set {
                this.validFromField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ValidFromSpecified {
            get {
                return this.validFromFieldSpecified;
            }
            set {
                this.validFromFieldSpecified = value;
            }
        }
        
        public System.DateTime ValidTo {
            get {
                return this.validToField;
            }
            set {
                this.validToField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ValidToSpecified {
            get {
                return this.validToFieldSpecified;
            }
            set {
                this.validToFieldSpecified = value;
            }
        }
        
        public string LineControl {
            get {
                return this.lineControlField;
            }
            set {
                this.lineControlField = value;
            }
        }
        
        public string Right {
            get {
                return this.rightField;
            }
            set {
                this.rightField = value;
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
        
        public System.DateTime ChangeDate {
            get {
                return this.changeDateField;
            }
            set {
                this.changeDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ChangeDateSpecified {
            get {
                return this.changeDateFieldSpecified;
            }
            set {
                this.changeDateFieldSpecified = value;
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
        
        public int Version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool VersionSpecified {
            get {
                return this.versionFieldSpecified;
            }
            set {
                this.versionFieldSpecified = value;
            }
        }
        
        public string GroupObject {
            get {
                return this.groupObjectField;
            }
            set {
                this.groupObjectField = value;
            }
        }
        
        public bool IndivDifference {
            get {
                return this.indivDifferenceField;
            }
            set {
                this.indivDifferenceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IndivDifferenceSpecified {
            get {
                return this.indivDifferenceFieldSpecified;
            }
            set {
                this.indivDifferenceFieldSpecified = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LoadTabCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal LoadTabCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public Project[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Project[])(this.results[0]));
            }
        }
        
        public Message[] Messages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Message[])(this.results[1]));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SaveTabCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal SaveTabCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }
        
        public string[] KeyTab {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string[])(this.results[1]));
            }
        }
        
        public Message[] Messages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Message[])(this.results[2]));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LoadCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal LoadCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public Project Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Project)(this.results[0]));
            }
        }
        
        public Message[] Messages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Message[])(this.results[1]));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SaveCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal SaveCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }
        
        public string Key {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[1]));
            }
        }
        
        public Message[] Messages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Message[])(this.results[2]));
            }
        }
    }
}

#pragma warning restore 1591
