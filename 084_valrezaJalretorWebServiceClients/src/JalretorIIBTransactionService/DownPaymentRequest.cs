namespace valreza.Jalretor.WebServiceClients.JalretorIIBTransactionService {
    using System.Xml.Serialization;


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class DownPaymentRequest : ServiceData {
        
        private string internalTransNoField;
        
        private System.DateTime transDateField;
        
        private bool transDateFieldSpecified;
        
        private decimal origAmountField;
        
        private bool origAmountFieldSpecified;
        
        private decimal fCOrigAmountField;
        
        private bool fCOrigAmountFieldSpecified;
        
        private decimal paidAmountField;
        
        private bool paidAmountFieldSpecified;
        
        private decimal fCPaidAmountField;
        
        private bool fCPaidAmountFieldSpecified;
        
        private decimal disposalAmountField;
        
        private bool disposalAmountFieldSpecified;
        
        private decimal fCDisposalAmountField;
        
        private bool fCDisposalAmountFieldSpecified;
        
        private decimal clearingAmountField;
        
        private bool clearingAmountFieldSpecified;
        
        private decimal reverseAmountField;
        
        private bool reverseAmountFieldSpecified;
        
        private decimal fCReverseAmountField;
        
        private bool fCReverseAmountFieldSpecified;
        
        private decimal openAmountField;
        
        private bool openAmountFieldSpecified;
        
        private decimal fCOpenAmountField;
        
        private bool fCOpenAmountFieldSpecified;
        
        private bool reverseOpenAmountField;
        
        private bool reverseOpenAmountFieldSpecified;
        
        /// <remarks/>
        public string InternalTransNo {
            get {
                return this.internalTransNoField;
            }
            set {
                this.internalTransNoField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime TransDate {
            get {
                return this.transDateField;
            }
            set {
                this.transDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TransDateSpecified {
            get {
                return this.transDateFieldSpecified;
            }
            set {
                this.transDateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal OrigAmount {
            get {
                return this.origAmountField;
            }
            set {
                this.origAmountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OrigAmountSpecified {
            get {
                return this.origAmountFieldSpecified;
            }
            set {
                this.origAmountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal FCOrigAmount {
            get {
                return this.fCOrigAmountField;
            }
            set {
                this.fCOrigAmountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FCOrigAmountSpecified {
            get {
                return this.fCOrigAmountFieldSpecified;
            }
            set {
                this.fCOrigAmountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal PaidAmount {
            get {
                return this.paidAmountField;
            }
            set {
                this.paidAmountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PaidAmountSpecified {
            get {
                return this.paidAmountFieldSpecified;
            }
            set {
                this.paidAmountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal FCPaidAmount {
            get {
                return this.fCPaidAmountField;
            }
            set {
                this.fCPaidAmountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FCPaidAmountSpecified {
            get {
                return this.fCPaidAmountFieldSpecified;
            }
            set {
                this.fCPaidAmountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal DisposalAmount {
            get {
                return this.disposalAmountField;
            }
            set {
                this.disposalAmountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DisposalAmountSpecified {
            get {
                return this.disposalAmountFieldSpecified;
            }
            set {
                this.disposalAmountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal FCDisposalAmount {
            get {
                return this.fCDisposalAmountField;
            }
            set {
                this.fCDisposalAmountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FCDisposalAmountSpecified {
            get {
                return this.fCDisposalAmountFieldSpecified;
            }
            set {
                this.fCDisposalAmountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal ClearingAmount {
            get {
                return this.clearingAmountField;
            }
            set {
                this.clearingAmountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ClearingAmountSpecified {
            get {
                return this.clearingAmountFieldSpecified;
            }
            set {
                this.clearingAmountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal ReverseAmount {
            get {
                return this.reverseAmountField;
            }
            set {
                this.reverseAmountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReverseAmountSpecified {
            get {
                return this.reverseAmountFieldSpecified;
            }
            set {
                this.reverseAmountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal FCReverseAmount {
            get {
                return this.fCReverseAmountField;
            }
            set {
                this.fCReverseAmountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FCReverseAmountSpecified {
            get {
                return this.fCReverseAmountFieldSpecified;
            }
            set {
                this.fCReverseAmountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal OpenAmount {
            get {
                return this.openAmountField;
            }
            set {
                this.openAmountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OpenAmountSpecified {
            get {
                return this.openAmountFieldSpecified;
            }
            set {
                this.openAmountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal FCOpenAmount {
            get {
                return this.fCOpenAmountField;
            }
            set {
                this.fCOpenAmountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FCOpenAmountSpecified {
            get {
                return this.fCOpenAmountFieldSpecified;
            }
            set {
                this.fCOpenAmountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool ReverseOpenAmount {
            get {
                return this.reverseOpenAmountField;
            }
            set {
                this.reverseOpenAmountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReverseOpenAmountSpecified {
            get {
                return this.reverseOpenAmountFieldSpecified;
            }
            set {
                this.reverseOpenAmountFieldSpecified = value;
            }
        }
    }
}
