namespace valreza.Jalretor.WebServiceClients.JalretorPrimCostElement
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class PrimCostElement : CostElement {
        
        private int organisationAreaField;
        
        private bool organisationAreaFieldSpecified;
        
        private string organisationArea_TextField;
        
        private string userNumberField;
        
        private string designationField;
        
        private string designation2Field;
        
        private string matchcodeField;
        
        private bool finAccBlockedField;
        
        private bool finAccBlockedFieldSpecified;
        
        private string withCCeField;
        
        private string preCCeField;
        
        private string withCObField;
        
        private string preCObField;
        
        private string withDim3Field;
        
        private string preDim3Field;
        
        private string rightField;
        
        private int seasonFactorsField;
        
        private bool seasonFactorsFieldSpecified;
        
        private string hierarchyField;
        
        private int versionField;
        
        private bool versionFieldSpecified;
        
        private string groupObjectField;
        
        private bool indivDifferenceField;
        
        private bool indivDifferenceFieldSpecified;
        
        private bool deleteRegisteredField;
        
        private bool deleteRegisteredFieldSpecified;
        
        private string noteField;
        
        private CElemDependency[] dependenciesTabField;
        
        private CElemCCeProportion[] cCeProportionsTabField;
        
        private CElemCCeVariator[] cCeVariatorsTabField;

        public int OrganisationArea {
            get {
                return this.organisationAreaField;
            }
            set {
                this.organisationAreaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OrganisationAreaSpecified {
            get {
                return this.organisationAreaFieldSpecified;
            }
            set {
                this.organisationAreaFieldSpecified = value;
            }
        }

        public string OrganisationArea_Text {
            get {
                return this.organisationArea_TextField;
            }
            set {
                this.organisationArea_TextField = value;
            }
        }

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

        public string Matchcode {
            get {
                return this.matchcodeField;
            }
            set {
                this.matchcodeField = value;
            }
        }

        public bool FinAccBlocked {
            get {
                return this.finAccBlockedField;
            }
            set {
                this.finAccBlockedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FinAccBlockedSpecified {
            get {
                return this.finAccBlockedFieldSpecified;
            }
            set {
                this.finAccBlockedFieldSpecified = value;
            }
        }

        public string WithCCe {
            get {
                return this.withCCeField;
            }
            set {
                this.withCCeField = value;
            }
        }

        public string PreCCe {
            get {
                return this.preCCeField;
            }
            set {
                this.preCCeField = value;
            }
        }

        public string WithCOb {
            get {
                return this.withCObField;
            }
            set {
                this.withCObField = value;
            }
        }

        public string PreCOb {
            get {
                return this.preCObField;
            }
            set {
                this.preCObField = value;
            }
        }

        public string WithDim3 {
            get {
                return this.withDim3Field;
            }
            set {
                this.withDim3Field = value;
            }
        }

        public string PreDim3 {
            get {
                return this.preDim3Field;
            }
            set {
                this.preDim3Field = value;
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

        public string Hierarchy {
            get {
                return this.hierarchyField;
            }
            set {
                this.hierarchyField = value;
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

        public string Note {
            get {
                return this.noteField;
            }
            set {
                this.noteField = value;
            }
        }

        public CElemDependency[] DependenciesTab {
            get {
                return this.dependenciesTabField;
            }
            set {
                this.dependenciesTabField = value;
            }
        }

        public CElemCCeProportion[] CCeProportionsTab {
            get {
                return this.cCeProportionsTabField;
            }
            set {
                this.cCeProportionsTabField = value;
            }
        }

        public CElemCCeVariator[] CCeVariatorsTab {
            get {
                return this.cCeVariatorsTabField;
            }
            set {
                this.cCeVariatorsTabField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class CElemDependency : ServiceData {
        
        private string costElementField;
        
        private string dimensionField;
        
        private string fromUserNumberField;
        
        private string toUserNumberField;

        public string CostElement {
            get {
                return this.costElementField;
            }
            set {
                this.costElementField = value;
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

        public string FromUserNumber {
            get {
                return this.fromUserNumberField;
            }
            set {
                this.fromUserNumberField = value;
            }
        }

        public string ToUserNumber {
            get {
                return this.toUserNumberField;
            }
            set {
                this.toUserNumberField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CElemCCeVariator))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CElemCCeProportion))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CElemDependency))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CostElement))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PrimCostElement))]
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
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CostElementUsedFields))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PrimCostElementUsedFields))]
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
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PrimCostElementUsedFields))]
    public partial class CostElementUsedFields : ServiceDataUsedFields {
        
        private string measureUnitField;
        
        private string measureUnit_TextField;
        
        private string costTypeField;
        
        private string isImportedField;
        
        private string changeDateField;
        
        private string changedByField;
        
        private string cCeCObField;
        
        private string isDeductionField;

        public string MeasureUnit {
            get {
                return this.measureUnitField;
            }
            set {
                this.measureUnitField = value;
            }
        }

        public string MeasureUnit_Text {
            get {
                return this.measureUnit_TextField;
            }
            set {
                this.measureUnit_TextField = value;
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

        public string IsImported {
            get {
                return this.isImportedField;
            }
            set {
                this.isImportedField = value;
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

        public string CCeCOb {
            get {
                return this.cCeCObField;
            }
            set {
                this.cCeCObField = value;
            }
        }

        public string IsDeduction {
            get {
                return this.isDeductionField;
            }
            set {
                this.isDeductionField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class PrimCostElementUsedFields : CostElementUsedFields {
        
        private string organisationAreaField;
        
        private string organisationArea_TextField;
        
        private string userNumberField;
        
        private string designationField;
        
        private string designation2Field;
        
        private string matchcodeField;
        
        private string finAccBlockedField;
        
        private string withCCeField;
        
        private string preCCeField;
        
        private string withCObField;
        
        private string preCObField;
        
        private string withDim3Field;
        
        private string preDim3Field;
        
        private string rightField;
        
        private string seasonFactorsField;
        
        private string hierarchyField;
        
        private string versionField;
        
        private string groupObjectField;
        
        private string indivDifferenceField;
        
        private string deleteRegisteredField;
        
        private string noteField;
        
        private string dependenciesTabField;
        
        private string cCeProportionsTabField;
        
        private string cCeVariatorsTabField;

        public string OrganisationArea {
            get {
                return this.organisationAreaField;
            }
            set {
                this.organisationAreaField = value;
            }
        }

        public string OrganisationArea_Text {
            get {
                return this.organisationArea_TextField;
            }
            set {
                this.organisationArea_TextField = value;
            }
        }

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

        public string Matchcode {
            get {
                return this.matchcodeField;
            }
            set {
                this.matchcodeField = value;
            }
        }

        public string FinAccBlocked {
            get {
                return this.finAccBlockedField;
            }
            set {
                this.finAccBlockedField = value;
            }
        }

        public string WithCCe {
            get {
                return this.withCCeField;
            }
            set {
                this.withCCeField = value;
            }
        }

        public string PreCCe {
            get {
                return this.preCCeField;
            }
            set {
                this.preCCeField = value;
            }
        }

        public string WithCOb {
            get {
                return this.withCObField;
            }
            set {
                this.withCObField = value;
            }
        }

        public string PreCOb {
            get {
                return this.preCObField;
            }
            set {
                this.preCObField = value;
            }
        }

        public string WithDim3 {
            get {
                return this.withDim3Field;
            }
            set {
                this.withDim3Field = value;
            }
        }

        public string PreDim3 {
            get {
                return this.preDim3Field;
            }
            set {
                this.preDim3Field = value;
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

        public string SeasonFactors {
            get {
                return this.seasonFactorsField;
            }
            set {
                this.seasonFactorsField = value;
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

        public string Version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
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

        public string IndivDifference {
            get {
                return this.indivDifferenceField;
            }
            set {
                this.indivDifferenceField = value;
            }
        }

        public string DeleteRegistered {
            get {
                return this.deleteRegisteredField;
            }
            set {
                this.deleteRegisteredField = value;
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

        public string DependenciesTab {
            get {
                return this.dependenciesTabField;
            }
            set {
                this.dependenciesTabField = value;
            }
        }

        public string CCeProportionsTab {
            get {
                return this.cCeProportionsTabField;
            }
            set {
                this.cCeProportionsTabField = value;
            }
        }

        public string CCeVariatorsTab {
            get {
                return this.cCeVariatorsTabField;
            }
            set {
                this.cCeVariatorsTabField = value;
            }
        }
    }
}
