namespace valreza.Jalretor.WebServiceClients.JalretorPlanningAccount
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class BalancePosition : ServiceData {
        
        private string genLedgAccountField;
        
        private int chartOfAccountsField;
        
        private bool chartOfAccountsFieldSpecified;
        
        private int balanceSheetField;
        
        private bool balanceSheetFieldSpecified;
        
        private string positionField;
        
        private string position_TextField;
        
        private int altChartOfAccountsField;
        
        private bool altChartOfAccountsFieldSpecified;
        
        private int altBalanceSheetField;
        
        private bool altBalanceSheetFieldSpecified;
        
        private string altPositionField;
        
        private string altPosition_TextField;
        
        private int groupField;
        
        private bool groupFieldSpecified;
        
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
        public int ChartOfAccounts {
            get {
                return this.chartOfAccountsField;
            }
            set {
                this.chartOfAccountsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ChartOfAccountsSpecified {
            get {
                return this.chartOfAccountsFieldSpecified;
            }
            set {
                this.chartOfAccountsFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int BalanceSheet {
            get {
                return this.balanceSheetField;
            }
            set {
                this.balanceSheetField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BalanceSheetSpecified {
            get {
                return this.balanceSheetFieldSpecified;
            }
            set {
                this.balanceSheetFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string Position {
            get {
                return this.positionField;
            }
            set {
                this.positionField = value;
            }
        }
        
        /// <remarks/>
        public string Position_Text {
            get {
                return this.position_TextField;
            }
            set {
                this.position_TextField = value;
            }
        }
        
        /// <remarks/>
        public int AltChartOfAccounts {
            get {
                return this.altChartOfAccountsField;
            }
            set {
                this.altChartOfAccountsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AltChartOfAccountsSpecified {
            get {
                return this.altChartOfAccountsFieldSpecified;
            }
            set {
                this.altChartOfAccountsFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int AltBalanceSheet {
            get {
                return this.altBalanceSheetField;
            }
            set {
                this.altBalanceSheetField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AltBalanceSheetSpecified {
            get {
                return this.altBalanceSheetFieldSpecified;
            }
            set {
                this.altBalanceSheetFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string AltPosition {
            get {
                return this.altPositionField;
            }
            set {
                this.altPositionField = value;
            }
        }
        
        /// <remarks/>
        public string AltPosition_Text {
            get {
                return this.altPosition_TextField;
            }
            set {
                this.altPosition_TextField = value;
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
    }
}
