namespace valreza.Jalretor.WebServiceClients.JalretorCaTransaction {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public class CaTransaction : ServiceData {
        
        private int caCollectiveTransactionField;
        
        private bool caCollectiveTransactionFieldSpecified;
        
        private string transactionNumberField;
        
        private int planningField;
        
        private bool planningFieldSpecified;
        
        private bool selectActivityTypeField;
        
        private bool selectActivityTypeFieldSpecified;
        
        private string measureUnitField;
        
        private System.DateTime dateField;
        
        private bool dateFieldSpecified;
        
        private string postingPeriodField;
        
        private System.DateTime businessYearField;
        
        private bool businessYearFieldSpecified;
        
        private int apportionQuantityField;
        
        private bool apportionQuantityFieldSpecified;
        
        private string apportionTypeField;
        
        private string transactionTypeField;
        
        private decimal quantityField;
        
        private bool quantityFieldSpecified;
        
        private string quantityUnitField;
        
        private int planningCostRateField;
        
        private bool planningCostRateFieldSpecified;
        
        private int numberCostRateField;
        
        private bool numberCostRateFieldSpecified;
        
        private decimal costRateFixedField;
        
        private bool costRateFixedFieldSpecified;
        
        private decimal costRateVariableField;
        
        private bool costRateVariableFieldSpecified;
        
        private decimal costRateField;
        
        private bool costRateFieldSpecified;
        
        private string textField;
        
        private CaPosting[] postingsTabField;
        
        /// <remarks/>
        public int CaCollectiveTransaction {
            get {
                return this.caCollectiveTransactionField;
            }
            set {
                this.caCollectiveTransactionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CaCollectiveTransactionSpecified {
            get {
                return this.caCollectiveTransactionFieldSpecified;
            }
            set {
                this.caCollectiveTransactionFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string TransactionNumber {
            get {
                return this.transactionNumberField;
            }
            set {
                this.transactionNumberField = value;
            }
        }
        
        /// <remarks/>
        public int Planning {
            get {
                return this.planningField;
            }
            set {
                this.planningField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PlanningSpecified {
            get {
                return this.planningFieldSpecified;
            }
            set {
                this.planningFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool SelectActivityType {
            get {
                return this.selectActivityTypeField;
            }
            set {
                this.selectActivityTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SelectActivityTypeSpecified {
            get {
                return this.selectActivityTypeFieldSpecified;
            }
            set {
                this.selectActivityTypeFieldSpecified = value;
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
        public System.DateTime Date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DateSpecified {
            get {
                return this.dateFieldSpecified;
            }
            set {
                this.dateFieldSpecified = value;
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
        public int ApportionQuantity {
            get {
                return this.apportionQuantityField;
            }
            set {
                this.apportionQuantityField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ApportionQuantitySpecified {
            get {
                return this.apportionQuantityFieldSpecified;
            }
            set {
                this.apportionQuantityFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string ApportionType {
            get {
                return this.apportionTypeField;
            }
            set {
                this.apportionTypeField = value;
            }
        }
        
        /// <remarks/>
        public string TransactionType {
            get {
                return this.transactionTypeField;
            }
            set {
                this.transactionTypeField = value;
            }
        }
        
        /// <remarks/>
        public decimal Quantity {
            get {
                return this.quantityField;
            }
            set {
                this.quantityField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool QuantitySpecified {
            get {
                return this.quantityFieldSpecified;
            }
            set {
                this.quantityFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string QuantityUnit {
            get {
                return this.quantityUnitField;
            }
            set {
                this.quantityUnitField = value;
            }
        }
        
        /// <remarks/>
        public int PlanningCostRate {
            get {
                return this.planningCostRateField;
            }
            set {
                this.planningCostRateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PlanningCostRateSpecified {
            get {
                return this.planningCostRateFieldSpecified;
            }
            set {
                this.planningCostRateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int NumberCostRate {
            get {
                return this.numberCostRateField;
            }
            set {
                this.numberCostRateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NumberCostRateSpecified {
            get {
                return this.numberCostRateFieldSpecified;
            }
            set {
                this.numberCostRateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal CostRateFixed {
            get {
                return this.costRateFixedField;
            }
            set {
                this.costRateFixedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CostRateFixedSpecified {
            get {
                return this.costRateFixedFieldSpecified;
            }
            set {
                this.costRateFixedFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal CostRateVariable {
            get {
                return this.costRateVariableField;
            }
            set {
                this.costRateVariableField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CostRateVariableSpecified {
            get {
                return this.costRateVariableFieldSpecified;
            }
            set {
                this.costRateVariableFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal CostRate {
            get {
                return this.costRateField;
            }
            set {
                this.costRateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CostRateSpecified {
            get {
                return this.costRateFieldSpecified;
            }
            set {
                this.costRateFieldSpecified = value;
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
        
        /// <remarks/>
        public CaPosting[] PostingsTab {
            get {
                return this.postingsTabField;
            }
            set {
                this.postingsTabField = value;
            }
        }
    }
}
