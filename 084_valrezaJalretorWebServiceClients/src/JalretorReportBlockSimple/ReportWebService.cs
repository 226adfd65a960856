namespace valreza.Jalretor.WebServiceClients.JalretorReportBlockSimple {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System.Xml;
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class ReportBlockSimple : ReportBlock {
        private int fontAttribInternField;
        
        private bool fontAttribInternFieldSpecified;
        
        private string dF_Text_00Field;
        
        private string dF_Text_01Field;
        
        private string dF_Text_02Field;
        
        private string dF_Text_03Field;
        
        private decimal dF_Number_00Field;
        
        private bool dF_Number_00FieldSpecified;
        
        private decimal dF_Number_01Field;
        
        private bool dF_Number_01FieldSpecified;
        
        private decimal dF_Number_02Field;
        
        private bool dF_Number_02FieldSpecified;
        
        private decimal dF_Number_03Field;
        
        private bool dF_Number_03FieldSpecified;
        
        private decimal dF_Number_04Field;
        
        private bool dF_Number_04FieldSpecified;
        
        private decimal dF_Number_05Field;
        
        private bool dF_Number_05FieldSpecified;
        
        private decimal dF_Number_06Field;
        
        private bool dF_Number_06FieldSpecified;
        
        private decimal dF_Number_07Field;
        
        private bool dF_Number_07FieldSpecified;
        
        private decimal dF_Number_08Field;
        
        private bool dF_Number_08FieldSpecified;
        
        private decimal dF_Number_09Field;
        
        private bool dF_Number_09FieldSpecified;
        
        private decimal dF_Number_10Field;
        
        private bool dF_Number_10FieldSpecified;
        
        private decimal dF_Number_11Field;
        
        private bool dF_Number_11FieldSpecified;
        
        private decimal dF_Number_12Field;
        
        private bool dF_Number_12FieldSpecified;
        
        private decimal dF_Number_13Field;
        
        private bool dF_Number_13FieldSpecified;
        
        private decimal dF_Number_14Field;
        
        private bool dF_Number_14FieldSpecified;
        
        private decimal dF_Number_15Field;
        
        private bool dF_Number_15FieldSpecified;
        
        private System.DateTime dF_Date_00Field;
        
        private bool dF_Date_00FieldSpecified;
        
        private System.DateTime dF_Date_01Field;
        
        private bool dF_Date_01FieldSpecified;
        
        private System.DateTime dF_Date_02Field;
        
        private bool dF_Date_02FieldSpecified;
        
        private System.DateTime dF_Date_03Field;
        
        private bool dF_Date_03FieldSpecified;

        public int FontAttribIntern {
            get {
                return this.fontAttribInternField;
            }
            set {
                this.fontAttribInternField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FontAttribInternSpecified {
            get {
                return this.fontAttribInternFieldSpecified;
            }
            set {
                this.fontAttribInternFieldSpecified = value;
            }
        }
        
        public string DF_Text_00 {
            get {
                return this.dF_Text_00Field;
            }
            set {
                this.dF_Text_00Field = value;
            }
        }
        
        public string DF_Text_01 {
            get {
                return this.dF_Text_01Field;
            }
            set {
                this.dF_Text_01Field = value;
            }
        }
        
        public string DF_Text_02 {
            get {
                return this.dF_Text_02Field;
            }
            set {
                this.dF_Text_02Field = value;
            }
        }
        
        public string DF_Text_03 {
            get {
                return this.dF_Text_03Field;
            }
            set {
                this.dF_Text_03Field = value;
            }
        }
        
        public decimal DF_Number_00 {
            get {
                return this.dF_Number_00Field;
            }
            set {
                this.dF_Number_00Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DF_Number_00Specified {
            get {
                return this.dF_Number_00FieldSpecified;
            }
            set {
                this.dF_Number_00FieldSpecified = value;
            }
        }
        
        public decimal DF_Number_01 {
            get {
                return this.dF_Number_01Field;
            }
            set {
                this.dF_Number_01Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DF_Number_01Specified {
            get {
                return this.dF_Number_01FieldSpecified;
            }
            set {
                this.dF_Number_01FieldSpecified = value;
            }
        }
        
        public decimal DF_Number_02 {
            get {
                return this.dF_Number_02Field;
            }
            set {
                this.dF_Number_02Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DF_Number_02Specified {
            get {
                return this.dF_Number_02FieldSpecified;
            }
            set {
                this.dF_Number_02FieldSpecified = value;
            }
        }
        
        public decimal DF_Number_03 {
            get {
                return this.dF_Number_03Field;
            }
            set {
                this.dF_Number_03Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DF_Number_03Specified {
            get {
                return this.dF_Number_03FieldSpecified;
            }
            set {
                this.dF_Number_03FieldSpecified = value;
            }
        }
        
        public decimal DF_Number_04 {
            get {
                return this.dF_Number_04Field;
            }
            set {
                this.dF_Number_04Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DF_Number_04Specified {
            get {
                return this.dF_Number_04FieldSpecified;
            }
            set {
                this.dF_Number_04FieldSpecified = value;
            }
        }
        
        public decimal DF_Number_05 {
            get {
                return this.dF_Number_05Field;
            }
            set {
                this.dF_Number_05Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DF_Number_05Specified {
            get {
                return this.dF_Number_05FieldSpecified;
            }
            set {
                this.dF_Number_05FieldSpecified = value;
            }
        }
        
        public decimal DF_Number_06 {
            get {
                return this.dF_Number_06Field;
            }
            set {
                this.dF_Number_06Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DF_Number_06Specified {
            get {
                return this.dF_Number_06FieldSpecified;
            }
            set {
                this.dF_Number_06FieldSpecified = value;
            }
        }
        
        public decimal DF_Number_07 {
            get {
                return this.dF_Number_07Field;
            }
            set {
                this.dF_Number_07Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DF_Number_07Specified {
            get {
                return this.dF_Number_07FieldSpecified;
            }
            set {
                this.dF_Number_07FieldSpecified = value;
            }
        }
        
        public decimal DF_Number_08 {
            get {
                return this.dF_Number_08Field;
            }
            set {
                this.dF_Number_08Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DF_Number_08Specified {
            get {
                return this.dF_Number_08FieldSpecified;
            }
            set {
                this.dF_Number_08FieldSpecified = value;
            }
        }
        
        public decimal DF_Number_09 {
            get {
                return this.dF_Number_09Field;
            }
            set {
                this.dF_Number_09Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DF_Number_09Specified {
            get {
                return this.dF_Number_09FieldSpecified;
            }
            set {
                this.dF_Number_09FieldSpecified = value;
            }
        }
        
        public decimal DF_Number_10 {
            get {
                return this.dF_Number_10Field;
            }
            set {
                this.dF_Number_10Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DF_Number_10Specified {
            get {
                return this.dF_Number_10FieldSpecified;
            }
            set {
                this.dF_Number_10FieldSpecified = value;
            }
        }
        
        public decimal DF_Number_11 {
            get {
                return this.dF_Number_11Field;
            }
            set {
                this.dF_Number_11Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DF_Number_11Specified {
            get {
                return this.dF_Number_11FieldSpecified;
            }
            set {
                this.dF_Number_11FieldSpecified = value;
            }
        }
        
        public decimal DF_Number_12 {
            get {
                return this.dF_Number_12Field;
            }
            set {
                this.dF_Number_12Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DF_Number_12Specified {
            get {
                return this.dF_Number_12FieldSpecified;
            }
            set {
                this.dF_Number_12FieldSpecified = value;
            }
        }
        
        public decimal DF_Number_13 {
            get {
                return this.dF_Number_13Field;
            }
            set {
                this.dF_Number_13Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DF_Number_13Specified {
            get {
                return this.dF_Number_13FieldSpecified;
            }
            set {
                this.dF_Number_13FieldSpecified = value;
            }
        }
        
        public decimal DF_Number_14 {
            get {
                return this.dF_Number_14Field;
            }
            set {
                this.dF_Number_14Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DF_Number_14Specified {
            get {
                return this.dF_Number_14FieldSpecified;
            }
            set {
                this.dF_Number_14FieldSpecified = value;
            }
        }
        
        public decimal DF_Number_15 {
            get {
                return this.dF_Number_15Field;
            }
            set {
                this.dF_Number_15Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DF_Number_15Specified {
            get {
                return this.dF_Number_15FieldSpecified;
            }
            set {
                this.dF_Number_15FieldSpecified = value;
            }
        }
        
        public System.DateTime DF_Date_00 {
            get {
                return this.dF_Date_00Field;
            }
            set {
                this.dF_Date_00Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DF_Date_00Specified {
            get {
                return this.dF_Date_00FieldSpecified;
            }
            set {
                this.dF_Date_00FieldSpecified = value;
            }
        }
        
        public System.DateTime DF_Date_01 {
            get {
                return this.dF_Date_01Field;
            }
            set {
                this.dF_Date_01Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DF_Date_01Specified {
            get {
                return this.dF_Date_01FieldSpecified;
            }
            set {
                this.dF_Date_01FieldSpecified = value;
            }
        }
        
        public System.DateTime DF_Date_02 {
            get {
                return this.dF_Date_02Field;
            }
            set {
                this.dF_Date_02Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DF_Date_02Specified {
            get {
                return this.dF_Date_02FieldSpecified;
            }
            set {
                this.dF_Date_02FieldSpecified = value;
            }
        }
        
        public System.DateTime DF_Date_03 {
            get {
                return this.dF_Date_03Field;
            }
            set {
                this.dF_Date_03Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DF_Date_03Specified {
            get {
                return this.dF_Date_03FieldSpecified;
            }
            set {
                this.dF_Date_03FieldSpecified = value;
            }
        }
    }



    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ReportBlockSimple))]
    public partial class ReportBlock : ServiceData {
        private string formatKeyField;
        
        private int levelField;
        
        private bool levelFieldSpecified;
        
        private string levelFieldField;
        
        private int typeField;
        
        private bool typeFieldSpecified;
        
        private int posTypeField;
        
        private bool posTypeFieldSpecified;
        
        private bool newPageField;
        
        private bool newPageFieldSpecified;
        
        private string labelField;
        
        private int lineControlTypeField;
        
        private bool lineControlTypeFieldSpecified;
        
        private string lineControlMasterKeyField;
        
        private string lineControlSubKeyField;
        
        private string graphicRefField;
        
        private int groupTypeField;
        
        private bool groupTypeFieldSpecified;
        
        private bool groupIsHighLevelField;
        
        private bool groupIsHighLevelFieldSpecified;
        
        private bool groupIsOpenedField;
        
        private bool groupIsOpenedFieldSpecified;
        
        private int groupBeginKeyField;
        
        private bool groupBeginKeyFieldSpecified;
        
        private int groupLevelField;
        
        private bool groupLevelFieldSpecified;
        
        private bool withBenchmarkField;
        
        private bool withBenchmarkFieldSpecified;
        
        private string benchmarkTypeField;
        
        private string benchmarkBordersField;
        
        private string dimInfoField;

        public string FormatKey {
            get {
                return this.formatKeyField;
            }
            set {
                this.formatKeyField = value;
            }
        }
        
        public int Level {
            get {
                return this.levelField;
            }
            set {
                this.levelField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LevelSpecified {
            get {
                return this.levelFieldSpecified;
            }
            set {
                this.levelFieldSpecified = value;
            }
        }
        
        public string LevelField {
            get {
                return this.levelFieldField;
            }
            set {
                this.levelFieldField = value;
            }
        }
        
        public int Type {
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
        
        public int PosType {
            get {
                return this.posTypeField;
            }
            set {
                this.posTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PosTypeSpecified {
            get {
                return this.posTypeFieldSpecified;
            }
            set {
                this.posTypeFieldSpecified = value;
            }
        }
        
        public bool NewPage {
            get {
                return this.newPageField;
            }
            set {
                this.newPageField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NewPageSpecified {
            get {
                return this.newPageFieldSpecified;
            }
            set {
                this.newPageFieldSpecified = value;
            }
        }
        
        public string Label {
            get {
                return this.labelField;
            }
            set {
                this.labelField = value;
            }
        }
        
        public int LineControlType {
            get {
                return this.lineControlTypeField;
            }
            set {
                this.lineControlTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LineControlTypeSpecified {
            get {
                return this.lineControlTypeFieldSpecified;
            }
            set {
                this.lineControlTypeFieldSpecified = value;
            }
        }
        
        public string LineControlMasterKey {
            get {
                return this.lineControlMasterKeyField;
            }
            set {
                this.lineControlMasterKeyField = value;
            }
        }
        
        public string LineControlSubKey {
            get {
                return this.lineControlSubKeyField;
            }
            set {
                this.lineControlSubKeyField = value;
            }
        }
        
        public string GraphicRef {
            get {
                return this.graphicRefField;
            }
            set {
                this.graphicRefField = value;
            }
        }
        
        public int GroupType {
            get {
                return this.groupTypeField;
            }
            set {
                this.groupTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GroupTypeSpecified {
            get {
                return this.groupTypeFieldSpecified;
            }
            set {
                this.groupTypeFieldSpecified = value;
            }
        }
        
        public bool GroupIsHighLevel {
            get {
                return this.groupIsHighLevelField;
            }
            set {
                this.groupIsHighLevelField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GroupIsHighLevelSpecified {
            get {
                return this.groupIsHighLevelFieldSpecified;
            }
            set {
                this.groupIsHighLevelFieldSpecified = value;
            }
        }
        
        public bool GroupIsOpened {
            get {
                return this.groupIsOpenedField;
            }
            set {
                this.groupIsOpenedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GroupIsOpenedSpecified {
            get {
                return this.groupIsOpenedFieldSpecified;
            }
            set {
                this.groupIsOpenedFieldSpecified = value;
            }
        }
        
        public int GroupBeginKey {
            get {
                return this.groupBeginKeyField;
            }
            set {
                this.groupBeginKeyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GroupBeginKeySpecified {
            get {
                return this.groupBeginKeyFieldSpecified;
            }
            set {
                this.groupBeginKeyFieldSpecified = value;
            }
        }
        
        public int GroupLevel {
            get {
                return this.groupLevelField;
            }
            set {
                this.groupLevelField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GroupLevelSpecified {
            get {
                return this.groupLevelFieldSpecified;
            }
            set {
                this.groupLevelFieldSpecified = value;
            }
        }
        
        public bool WithBenchmark {
            get {
                return this.withBenchmarkField;
            }
            set {
                this.withBenchmarkField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool WithBenchmarkSpecified {
            get {
                return this.withBenchmarkFieldSpecified;
            }
            set {
                this.withBenchmarkFieldSpecified = value;
            }
        }
        
        public string BenchmarkType {
            get {
                return this.benchmarkTypeField;
            }
            set {
                this.benchmarkTypeField = value;
            }
        }
        
        public string BenchmarkBorders {
            get {
                return this.benchmarkBordersField;
            }
            set {
                this.benchmarkBordersField = value;
            }
        }

        public string DimInfo {
            get {
                return this.dimInfoField;
            }
            set {
                this.dimInfoField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ReportBlockSimple))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ReportBlock))]
    public abstract partial class ServiceData  {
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

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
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

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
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
}

#pragma warning disable 1591

namespace valreza.Jalretor.WebServiceClients.JalretorReportBlockSimple {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class LoadBlockTabOfReportCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal LoadBlockTabOfReportCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public valreza.Jalretor.WebServiceClients.JalretorReportBlockSimple.ReportBlockSimple[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((valreza.Jalretor.WebServiceClients.JalretorReportBlockSimple.ReportBlockSimple[])(this.results[0]));
            }
        }
        
        public valreza.Jalretor.WebServiceClients.JalretorReportBlockSimple.Message[] messages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((valreza.Jalretor.WebServiceClients.JalretorReportBlockSimple.Message[])(this.results[1]));
            }
        }
    }
}

#pragma warning restore 1591
