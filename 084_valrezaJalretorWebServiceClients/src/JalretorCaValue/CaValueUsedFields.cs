namespace valreza.Jalretor.WebServiceClients.JalretorCaValue {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public class CaValueUsedFields : ServiceDataUsedFields {
        
        private string businessYearField;
        
        private string planningField;
        
        private string valueCharacterField;
        
        private string costElementField;
        
        private string costElementTypeField;
        
        private string measureUnitField;
        
        private string costCenterField;
        
        private string vsCostCenterField;
        
        private string costObjectField;
        
        private string vsCostObjectField;
        
        private string dimension3Field;
        
        private string vsDimension3Field;
        
        private string dimension4Field;
        
        private string vsDimension4Field;
        
        private string dimension5Field;
        
        private string vsDimension5Field;
        
        private string dimension6Field;
        
        private string vsDimension6Field;
        
        private string dimension7Field;
        
        private string vsDimension7Field;
        
        private string dimension8Field;
        
        private string vsDimension8Field;
        
        private string totalField;
        
        private string bYPeriod01Field;
        
        private string bYPeriod02Field;
        
        private string bYPeriod03Field;
        
        private string bYPeriod04Field;
        
        private string bYPeriod05Field;
        
        private string bYPeriod06Field;
        
        private string bYPeriod07Field;
        
        private string bYPeriod08Field;
        
        private string bYPeriod09Field;
        
        private string bYPeriod10Field;
        
        private string bYPeriod11Field;
        
        private string bYPeriod12Field;
        
        private string bYPeriod13Field;
        
        private string bYPeriod14Field;
        
        /// <remarks/>
        public string BusinessYear {
            get {
                return this.businessYearField;
            }
            set {
                this.businessYearField = value;
            }
        }
        
        /// <remarks/>
        public string Planning {
            get {
                return this.planningField;
            }
            set {
                this.planningField = value;
            }
        }
        
        /// <remarks/>
        public string ValueCharacter {
            get {
                return this.valueCharacterField;
            }
            set {
                this.valueCharacterField = value;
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
        public string CostElementType {
            get {
                return this.costElementTypeField;
            }
            set {
                this.costElementTypeField = value;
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
        public string CostCenter {
            get {
                return this.costCenterField;
            }
            set {
                this.costCenterField = value;
            }
        }
        
        /// <remarks/>
        public string VsCostCenter {
            get {
                return this.vsCostCenterField;
            }
            set {
                this.vsCostCenterField = value;
            }
        }
        
        /// <remarks/>
        public string CostObject {
            get {
                return this.costObjectField;
            }
            set {
                this.costObjectField = value;
            }
        }
        
        /// <remarks/>
        public string VsCostObject {
            get {
                return this.vsCostObjectField;
            }
            set {
                this.vsCostObjectField = value;
            }
        }
        
        /// <remarks/>
        public string Dimension3 {
            get {
                return this.dimension3Field;
            }
            set {
                this.dimension3Field = value;
            }
        }
        
        /// <remarks/>
        public string VsDimension3 {
            get {
                return this.vsDimension3Field;
            }
            set {
                this.vsDimension3Field = value;
            }
        }
        
        /// <remarks/>
        public string Dimension4 {
            get {
                return this.dimension4Field;
            }
            set {
                this.dimension4Field = value;
            }
        }
        
        /// <remarks/>
        public string VsDimension4 {
            get {
                return this.vsDimension4Field;
            }
            set {
                this.vsDimension4Field = value;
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
        public string VsDimension5 {
            get {
                return this.vsDimension5Field;
            }
            set {
                this.vsDimension5Field = value;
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
        public string VsDimension6 {
            get {
                return this.vsDimension6Field;
            }
            set {
                this.vsDimension6Field = value;
            }
        }
        
        /// <remarks/>
        public string Dimension7 {
            get {
                return this.dimension7Field;
            }
            set {
                this.dimension7Field = value;
            }
        }
        
        /// <remarks/>
        public string VsDimension7 {
            get {
                return this.vsDimension7Field;
            }
            set {
                this.vsDimension7Field = value;
            }
        }
        
        /// <remarks/>
        public string Dimension8 {
            get {
                return this.dimension8Field;
            }
            set {
                this.dimension8Field = value;
            }
        }
        
        /// <remarks/>
        public string VsDimension8 {
            get {
                return this.vsDimension8Field;
            }
            set {
                this.vsDimension8Field = value;
            }
        }
        
        /// <remarks/>
        public string Total {
            get {
                return this.totalField;
            }
            set {
                this.totalField = value;
            }
        }
        
        /// <remarks/>
        public string BYPeriod01 {
            get {
                return this.bYPeriod01Field;
            }
            set {
                this.bYPeriod01Field = value;
            }
        }
        
        /// <remarks/>
        public string BYPeriod02 {
            get {
                return this.bYPeriod02Field;
            }
            set {
                this.bYPeriod02Field = value;
            }
        }
        
        /// <remarks/>
        public string BYPeriod03 {
            get {
                return this.bYPeriod03Field;
            }
            set {
                this.bYPeriod03Field = value;
            }
        }
        
        /// <remarks/>
        public string BYPeriod04 {
            get {
                return this.bYPeriod04Field;
            }
            set {
                this.bYPeriod04Field = value;
            }
        }
        
        /// <remarks/>
        public string BYPeriod05 {
            get {
                return this.bYPeriod05Field;
            }
            set {
                this.bYPeriod05Field = value;
            }
        }
        
        /// <remarks/>
        public string BYPeriod06 {
            get {
                return this.bYPeriod06Field;
            }
            set {
                this.bYPeriod06Field = value;
            }
        }
        
        /// <remarks/>
        public string BYPeriod07 {
            get {
                return this.bYPeriod07Field;
            }
            set {
                this.bYPeriod07Field = value;
            }
        }
        
        /// <remarks/>
        public string BYPeriod08 {
            get {
                return this.bYPeriod08Field;
            }
            set {
                this.bYPeriod08Field = value;
            }
        }
        
        /// <remarks/>
        public string BYPeriod09 {
            get {
                return this.bYPeriod09Field;
            }
            set {
                this.bYPeriod09Field = value;
            }
        }
        
        /// <remarks/>
        public string BYPeriod10 {
            get {
                return this.bYPeriod10Field;
            }
            set {
                this.bYPeriod10Field = value;
            }
        }
        
        /// <remarks/>
        public string BYPeriod11 {
            get {
                return this.bYPeriod11Field;
            }
            set {
                this.bYPeriod11Field = value;
            }
        }
        
        /// <remarks/>
        public string BYPeriod12 {
            get {
                return this.bYPeriod12Field;
            }
            set {
                this.bYPeriod12Field = value;
            }
        }
        
        /// <remarks/>
        public string BYPeriod13 {
            get {
                return this.bYPeriod13Field;
            }
            set {
                this.bYPeriod13Field = value;
            }
        }
        
        /// <remarks/>
        public string BYPeriod14 {
            get {
                return this.bYPeriod14Field;
            }
            set {
                this.bYPeriod14Field = value;
            }
        }
    }
}
