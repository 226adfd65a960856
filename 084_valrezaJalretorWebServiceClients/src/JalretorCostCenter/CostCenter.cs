#pragma warning disable 1591

namespace valreza.Jalretor.WebServiceClients.JalretorCostCenter {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public class CostCenter : LikeCostCenter {
        
        private string mUnitICAField;
        
        private string costCenterAreaListField;
        
        private bool separateICAFromRefSizeField;
        
        private bool separateICAFromRefSizeFieldSpecified;
        
        private string mUnitAllocCObjField;
        
        private string costObjectAreaListField;
        
        private string surchargeElementField;
        
        private bool directCostsToCObjField;
        
        private bool directCostsToCObjFieldSpecified;
        
        private int groupField;
        
        private bool groupFieldSpecified;
        
        private string group_TextField;
        
        private string referenceAreaListField;
        
        private RefSize[] iCAHistoryTabField;
        
        private RefSize[] refSizesTabField;
        
        private CaQuantity[] utilizationsTabField;
        
        private CostRate[] costRatesTabField;
        
        private RefValueProportion[] refValueProportionsTabField;
        
        /// <remarks/>
        public string MUnitICA {
            get {
                return this.mUnitICAField;
            }
            set {
                this.mUnitICAField = value;
            }
        }
        
        /// <remarks/>
        public string CostCenterAreaList {
            get {
                return this.costCenterAreaListField;
            }
            set {
                this.costCenterAreaListField = value;
            }
        }
        
        /// <remarks/>
        public bool SeparateICAFromRefSize {
            get {
                return this.separateICAFromRefSizeField;
            }
            set {
                this.separateICAFromRefSizeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SeparateICAFromRefSizeSpecified {
            get {
                return this.separateICAFromRefSizeFieldSpecified;
            }
            set {
                this.separateICAFromRefSizeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string MUnitAllocCObj {
            get {
                return this.mUnitAllocCObjField;
            }
            set {
                this.mUnitAllocCObjField = value;
            }
        }
        
        /// <remarks/>
        public string CostObjectAreaList {
            get {
                return this.costObjectAreaListField;
            }
            set {
                this.costObjectAreaListField = value;
            }
        }
        
        /// <remarks/>
        public string SurchargeElement {
            get {
                return this.surchargeElementField;
            }
            set {
                this.surchargeElementField = value;
            }
        }
        
        /// <remarks/>
        public bool DirectCostsToCObj {
            get {
                return this.directCostsToCObjField;
            }
            set {
                this.directCostsToCObjField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DirectCostsToCObjSpecified {
            get {
                return this.directCostsToCObjFieldSpecified;
            }
            set {
                this.directCostsToCObjFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int Group {
            get {
                return this.groupField;
            }
            set {
                this.groupField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GroupSpecified {
            get {
                return this.groupFieldSpecified;
            }
            set {
                this.groupFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string Group_Text {
            get {
                return this.group_TextField;
            }
            set {
                this.group_TextField = value;
            }
        }
        
        /// <remarks/>
        public string ReferenceAreaList {
            get {
                return this.referenceAreaListField;
            }
            set {
                this.referenceAreaListField = value;
            }
        }
        
        /// <remarks/>
        public RefSize[] ICAHistoryTab {
            get {
                return this.iCAHistoryTabField;
            }
            set {
                this.iCAHistoryTabField = value;
            }
        }
        
        /// <remarks/>
        public RefSize[] RefSizesTab {
            get {
                return this.refSizesTabField;
            }
            set {
                this.refSizesTabField = value;
            }
        }
        
        /// <remarks/>
        public CaQuantity[] UtilizationsTab {
            get {
                return this.utilizationsTabField;
            }
            set {
                this.utilizationsTabField = value;
            }
        }
        
        /// <remarks/>
        public CostRate[] CostRatesTab {
            get {
                return this.costRatesTabField;
            }
            set {
                this.costRatesTabField = value;
            }
        }
        
        /// <remarks/>
        public RefValueProportion[] RefValueProportionsTab {
            get {
                return this.refValueProportionsTabField;
            }
            set {
                this.refValueProportionsTabField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RefValueProportion))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CostRate))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RefSize))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CaQuantity))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CCeCObAssociatedSBU))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CaDimension))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LikeCostCenter))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CostCenter))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public abstract class ServiceData {
        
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
    public class RefSize : ServiceData {
        
        private string costCenterField;
        
        private string usageField;
        
        private string measureUnitField;
        
        private string measureUnit_TextField;
        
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
        public string Usage {
            get {
                return this.usageField;
            }
            set {
                this.usageField = value;
            }
        }
        
        /// <remarks/>
        public string MeasureUnit {
            get {
                return this.measureUnitField;
            }
            set {
                this.measureUnitField = value;
            }
        }
        
        /// <remarks/>
        public string MeasureUnit_Text {
            get {
                return this.measureUnit_TextField;
            }
            set {
                this.measureUnit_TextField = value;
            }
        }
    }

    /// <remarks/>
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
    public class SearchParameters {
        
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
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CaDimensionUsedFields))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LikeCostCenterUsedFields))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CostCenterUsedFields))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public class ServiceDataUsedFields {
        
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
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CostCenterUsedFields))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LikeCostCenterUsedFields))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public class CaDimensionUsedFields : ServiceDataUsedFields {
        
        private string userNumberField;
        
        private string designationField;
        
        private string designation2Field;
        
        private string responsibleField;
        
        private string matchcodeField;
        
        private string dimensionField;
        
        private string seasonFactorsField;
        
        private string deleteRegisteredField;
        
        private string postBlockedField;
        
        private string validFromField;
        
        private string validToField;
        
        private string lineControlField;
        
        private string rightField;
        
        private string statisticalField;
        
        private string changeDateField;
        
        private string changedByField;
        
        private string versionField;
        
        private string groupObjectField;
        
        private string indivDifferenceField;
        
        /// <remarks/>
        public string UserNumber {
            get {
                return this.userNumberField;
            }
            set {
                this.userNumberField = value;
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
        public string Responsible {
            get {
                return this.responsibleField;
            }
            set {
                this.responsibleField = value;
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
        public string Dimension {
            get {
                return this.dimensionField;
            }
            set {
                this.dimensionField = value;
            }
        }
        
        /// <remarks/>
        public string SeasonFactors {
            get {
                return this.seasonFactorsField;
            }
            set {
                this.seasonFactorsField = value;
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
        public string LineControl {
            get {
                return this.lineControlField;
            }
            set {
                this.lineControlField = value;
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
        public string Statistical {
            get {
                return this.statisticalField;
            }
            set {
                this.statisticalField = value;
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
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CostCenterUsedFields))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public class LikeCostCenterUsedFields : CaDimensionUsedFields {
        
        private string costCenterAreaField;
        
        private string costCenterArea_TextField;
        
        private string costCenterTypeField;
        
        private string associatedSBU1Field;
        
        private string associatedSBU1_TextField;
        
        private string associatedSBU2Field;
        
        private string associatedSBU2_TextField;
        
        private string associatedSBUField;
        
        private string noteField;
        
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
        
        private string associatedSBUsTabField;
        
        private string quantitiesTabField;
        
        /// <remarks/>
        public string CostCenterArea {
            get {
                return this.costCenterAreaField;
            }
            set {
                this.costCenterAreaField = value;
            }
        }
        
        /// <remarks/>
        public string CostCenterArea_Text {
            get {
                return this.costCenterArea_TextField;
            }
            set {
                this.costCenterArea_TextField = value;
            }
        }
        
        /// <remarks/>
        public string CostCenterType {
            get {
                return this.costCenterTypeField;
            }
            set {
                this.costCenterTypeField = value;
            }
        }
        
        /// <remarks/>
        public string AssociatedSBU1 {
            get {
                return this.associatedSBU1Field;
            }
            set {
                this.associatedSBU1Field = value;
            }
        }
        
        /// <remarks/>
        public string AssociatedSBU1_Text {
            get {
                return this.associatedSBU1_TextField;
            }
            set {
                this.associatedSBU1_TextField = value;
            }
        }
        
        /// <remarks/>
        public string AssociatedSBU2 {
            get {
                return this.associatedSBU2Field;
            }
            set {
                this.associatedSBU2Field = value;
            }
        }
        
        /// <remarks/>
        public string AssociatedSBU2_Text {
            get {
                return this.associatedSBU2_TextField;
            }
            set {
                this.associatedSBU2_TextField = value;
            }
        }
        
        /// <remarks/>
        public string AssociatedSBU {
            get {
                return this.associatedSBUField;
            }
            set {
                this.associatedSBUField = value;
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
        public string Area1 {
            get {
                return this.area1Field;
            }
            set {
                this.area1Field = value;
            }
        }
        
        /// <remarks/>
        public string Area1_Text {
            get {
                return this.area1_TextField;
            }
            set {
                this.area1_TextField = value;
            }
        }
        
        /// <remarks/>
        public string Area2 {
            get {
                return this.area2Field;
            }
            set {
                this.area2Field = value;
            }
        }
        
        /// <remarks/>
        public string Area2_Text {
            get {
                return this.area2_TextField;
            }
            set {
                this.area2_TextField = value;
            }
        }
        
        /// <remarks/>
        public string Area3 {
            get {
                return this.area3Field;
            }
            set {
                this.area3Field = value;
            }
        }
        
        /// <remarks/>
        public string Area3_Text {
            get {
                return this.area3_TextField;
            }
            set {
                this.area3_TextField = value;
            }
        }
        
        /// <remarks/>
        public string Area4 {
            get {
                return this.area4Field;
            }
            set {
                this.area4Field = value;
            }
        }
        
        /// <remarks/>
        public string Area4_Text {
            get {
                return this.area4_TextField;
            }
            set {
                this.area4_TextField = value;
            }
        }
        
        /// <remarks/>
        public string Area5 {
            get {
                return this.area5Field;
            }
            set {
                this.area5Field = value;
            }
        }
        
        /// <remarks/>
        public string Area5_Text {
            get {
                return this.area5_TextField;
            }
            set {
                this.area5_TextField = value;
            }
        }
        
        /// <remarks/>
        public string AssociatedSBUsTab {
            get {
                return this.associatedSBUsTabField;
            }
            set {
                this.associatedSBUsTabField = value;
            }
        }
        
        /// <remarks/>
        public string QuantitiesTab {
            get {
                return this.quantitiesTabField;
            }
            set {
                this.quantitiesTabField = value;
            }
        }
    }
}

#pragma warning restore 1591
