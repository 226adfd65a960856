namespace valreza.Jalretor.WebServiceClients.JalretorSettlement {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(valreza.Jalretor.WebServiceClients.JalretorSettlement.Settlement))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public class Transaction : ServiceData {
        
        private string transactionTypeField;
        
        private System.DateTime transDateField;
        
        private bool transDateFieldSpecified;
        
        private string postingPeriodField;
        
        private string transNumberField;
        
        private string internalTransNoField;
        
        private string refField;
        
        private string currencyField;
        
        private decimal rateField;
        
        private bool rateFieldSpecified;
        
        private string archiveKeyField;
        
        private string barcodeField;
        
        private bool allowDuplicateBarcodeField;
        
        private bool allowDuplicateBarcodeFieldSpecified;
        
        private bool postWithoutArchiveField;
        
        private bool postWithoutArchiveFieldSpecified;
        
        private int ledgerEntryNumberField;
        
        private bool ledgerEntryNumberFieldSpecified;
        
        private System.DateTime entryOnField;
        
        private bool entryOnFieldSpecified;
        
        private System.DateTime entryOnAsTimestampField;
        
        private bool entryOnAsTimestampFieldSpecified;
        
        private string entryFromField;
        
        private System.DateTime postingOnField;
        
        private bool postingOnFieldSpecified;
        
        private string postingFromField;
        
        private string selectionTransNoUpdateField;
        
        private int transNumberInternField;
        
        private bool transNumberInternFieldSpecified;
        
        private System.DateTime bYTransNumberInternField;
        
        private bool bYTransNumberInternFieldSpecified;
        
        private int freeTransNumberField;
        
        private bool freeTransNumberFieldSpecified;
        
        private int transactionDefaultKeyField;
        
        private bool transactionDefaultKeyFieldSpecified;
        
        private string originField;
        
        private int stacknumberField;
        
        private bool stacknumberFieldSpecified;
        
        private int integrationStateField;
        
        private bool integrationStateFieldSpecified;
        
        private int keyOutstFiAccTransField;
        
        private bool keyOutstFiAccTransFieldSpecified;
        
        private bool silentConfirmField;
        
        private bool silentConfirmFieldSpecified;
        
        private string groupIssueField;
        
        private bool keepSignField;
        
        private bool keepSignFieldSpecified;
        
        private AccountAssignment[] accountAssignmentTabField;
        
        private DownPaymentRequest[] dPRequestTabField;
        
        private FollowerTransactionInfo[] followerTransactionInfoTabField;
        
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
        public string PostingPeriod {
            get {
                return this.postingPeriodField;
            }
            set {
                this.postingPeriodField = value;
            }
        }
        
        /// <remarks/>
        public string TransNumber {
            get {
                return this.transNumberField;
            }
            set {
                this.transNumberField = value;
            }
        }
        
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
        public string Ref {
            get {
                return this.refField;
            }
            set {
                this.refField = value;
            }
        }
        
        /// <remarks/>
        public string Currency {
            get {
                return this.currencyField;
            }
            set {
                this.currencyField = value;
            }
        }
        
        /// <remarks/>
        public decimal Rate {
            get {
                return this.rateField;
            }
            set {
                this.rateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RateSpecified {
            get {
                return this.rateFieldSpecified;
            }
            set {
                this.rateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string ArchiveKey {
            get {
                return this.archiveKeyField;
            }
            set {
                this.archiveKeyField = value;
            }
        }
        
        /// <remarks/>
        public string Barcode {
            get {
                return this.barcodeField;
            }
            set {
                this.barcodeField = value;
            }
        }
        
        /// <remarks/>
        public bool AllowDuplicateBarcode {
            get {
                return this.allowDuplicateBarcodeField;
            }
            set {
                this.allowDuplicateBarcodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AllowDuplicateBarcodeSpecified {
            get {
                return this.allowDuplicateBarcodeFieldSpecified;
            }
            set {
                this.allowDuplicateBarcodeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool PostWithoutArchive {
            get {
                return this.postWithoutArchiveField;
            }
            set {
                this.postWithoutArchiveField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PostWithoutArchiveSpecified {
            get {
                return this.postWithoutArchiveFieldSpecified;
            }
            set {
                this.postWithoutArchiveFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int LedgerEntryNumber {
            get {
                return this.ledgerEntryNumberField;
            }
            set {
                this.ledgerEntryNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LedgerEntryNumberSpecified {
            get {
                return this.ledgerEntryNumberFieldSpecified;
            }
            set {
                this.ledgerEntryNumberFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime EntryOn {
            get {
                return this.entryOnField;
            }
            set {
                this.entryOnField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EntryOnSpecified {
            get {
                return this.entryOnFieldSpecified;
            }
            set {
                this.entryOnFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime EntryOnAsTimestamp {
            get {
                return this.entryOnAsTimestampField;
            }
            set {
                this.entryOnAsTimestampField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EntryOnAsTimestampSpecified {
            get {
                return this.entryOnAsTimestampFieldSpecified;
            }
            set {
                this.entryOnAsTimestampFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string EntryFrom {
            get {
                return this.entryFromField;
            }
            set {
                this.entryFromField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime PostingOn {
            get {
                return this.postingOnField;
            }
            set {
                this.postingOnField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PostingOnSpecified {
            get {
                return this.postingOnFieldSpecified;
            }
            set {
                this.postingOnFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string PostingFrom {
            get {
                return this.postingFromField;
            }
            set {
                this.postingFromField = value;
            }
        }
        
        /// <remarks/>
        public string SelectionTransNoUpdate {
            get {
                return this.selectionTransNoUpdateField;
            }
            set {
                this.selectionTransNoUpdateField = value;
            }
        }
        
        /// <remarks/>
        public int TransNumberIntern {
            get {
                return this.transNumberInternField;
            }
            set {
                this.transNumberInternField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TransNumberInternSpecified {
            get {
                return this.transNumberInternFieldSpecified;
            }
            set {
                this.transNumberInternFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime BYTransNumberIntern {
            get {
                return this.bYTransNumberInternField;
            }
            set {
                this.bYTransNumberInternField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BYTransNumberInternSpecified {
            get {
                return this.bYTransNumberInternFieldSpecified;
            }
            set {
                this.bYTransNumberInternFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int FreeTransNumber {
            get {
                return this.freeTransNumberField;
            }
            set {
                this.freeTransNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FreeTransNumberSpecified {
            get {
                return this.freeTransNumberFieldSpecified;
            }
            set {
                this.freeTransNumberFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int TransactionDefaultKey {
            get {
                return this.transactionDefaultKeyField;
            }
            set {
                this.transactionDefaultKeyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TransactionDefaultKeySpecified {
            get {
                return this.transactionDefaultKeyFieldSpecified;
            }
            set {
                this.transactionDefaultKeyFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string Origin {
            get {
                return this.originField;
            }
            set {
                this.originField = value;
            }
        }
        
        /// <remarks/>
        public int Stacknumber {
            get {
                return this.stacknumberField;
            }
            set {
                this.stacknumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StacknumberSpecified {
            get {
                return this.stacknumberFieldSpecified;
            }
            set {
                this.stacknumberFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int IntegrationState {
            get {
                return this.integrationStateField;
            }
            set {
                this.integrationStateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IntegrationStateSpecified {
            get {
                return this.integrationStateFieldSpecified;
            }
            set {
                this.integrationStateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int KeyOutstFiAccTrans {
            get {
                return this.keyOutstFiAccTransField;
            }
            set {
                this.keyOutstFiAccTransField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool KeyOutstFiAccTransSpecified {
            get {
                return this.keyOutstFiAccTransFieldSpecified;
            }
            set {
                this.keyOutstFiAccTransFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool SilentConfirm {
            get {
                return this.silentConfirmField;
            }
            set {
                this.silentConfirmField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SilentConfirmSpecified {
            get {
                return this.silentConfirmFieldSpecified;
            }
            set {
                this.silentConfirmFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string GroupIssue {
            get {
                return this.groupIssueField;
            }
            set {
                this.groupIssueField = value;
            }
        }
        
        /// <remarks/>
        public bool KeepSign {
            get {
                return this.keepSignField;
            }
            set {
                this.keepSignField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool KeepSignSpecified {
            get {
                return this.keepSignFieldSpecified;
            }
            set {
                this.keepSignFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public AccountAssignment[] AccountAssignmentTab {
            get {
                return this.accountAssignmentTabField;
            }
            set {
                this.accountAssignmentTabField = value;
            }
        }
        
        /// <remarks/>
        public DownPaymentRequest[] DPRequestTab {
            get {
                return this.dPRequestTabField;
            }
            set {
                this.dPRequestTabField = value;
            }
        }
        
        /// <remarks/>
        public FollowerTransactionInfo[] FollowerTransactionInfoTab {
            get {
                return this.followerTransactionInfoTabField;
            }
            set {
                this.followerTransactionInfoTabField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SaveCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal SaveCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }
        
        /// <remarks/>
        public string key {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[1]));
            }
        }
        
        /// <remarks/>
        public Message[] messages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Message[])(this.results[2]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SaveTabCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal SaveTabCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }
        
        /// <remarks/>
        public string[] keyTab {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string[])(this.results[1]));
            }
        }
        
        /// <remarks/>
        public Message[] messages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Message[])(this.results[2]));
            }
        }
    }
}
#pragma warning restore 1591
