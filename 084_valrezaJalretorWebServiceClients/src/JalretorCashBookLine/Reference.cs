namespace valreza.Jalretor.WebServiceClients.JalretorCashBookLine {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="CashBookLineServiceSoap", Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceData))]
    public partial class CashBookLineService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback SaveTabOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadTabOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        public CashBookLineService() {
            this.Url = "http://accounting-server.example/Produktiv/Rechnungswesen/services/WS5CBook/CashBookLineService.asmx";
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
        public event SaveTabCompletedEventHandler SaveTabCompleted;
        
        /// <remarks/>
        public event LoadTabCompletedEventHandler LoadTabCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/SaveTab", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SaveTab(string session, CashBookLine[] dataTab, int flags, CashBookLineUsedFields fields_to_save, out string[] keyTab, out Message[] messages) {
            object[] results = this.Invoke("SaveTab", new object[] {
                        session,
                        dataTab,
                        flags,
                        fields_to_save});
            keyTab = ((string[])(results[1]));
            messages = ((Message[])(results[2]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginSaveTab(string session, CashBookLine[] dataTab, int flags, CashBookLineUsedFields fields_to_save, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SaveTab", new object[] {
                        session,
                        dataTab,
                        flags,
                        fields_to_save}, callback, asyncState);
        }
        
        /// <remarks/>
        public bool EndSaveTab(System.IAsyncResult asyncResult, out string[] keyTab, out Message[] messages) {
            object[] results = this.EndInvoke(asyncResult);
            keyTab = ((string[])(results[1]));
            messages = ((Message[])(results[2]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void SaveTabAsync(string session, CashBookLine[] dataTab, int flags, CashBookLineUsedFields fields_to_save) {
            this.SaveTabAsync(session, dataTab, flags, fields_to_save, null);
        }
        
        /// <remarks/>
        public void SaveTabAsync(string session, CashBookLine[] dataTab, int flags, CashBookLineUsedFields fields_to_save, object userState) {
            if ((this.SaveTabOperationCompleted == null)) {
                this.SaveTabOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSaveTabOperationCompleted);
            }
            this.InvokeAsync("SaveTab", new object[] {
                        session,
                        dataTab,
                        flags,
                        fields_to_save}, this.SaveTabOperationCompleted, userState);
        }
        
        private void OnSaveTabOperationCompleted(object arg) {
            if ((this.SaveTabCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SaveTabCompleted(this, new SaveTabCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/LoadTab", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CashBookLine[] LoadTab(string Session, CashBookLine Search, int Flags, CashBookLineUsedFields FieldsToLoad, SearchParameters SearchParams, out Message[] Messages) {
            object[] results = this.Invoke("LoadTab", new object[] {
                        Session,
                        Search,
                        Flags,
                        FieldsToLoad,
                        SearchParams});
            Messages = ((Message[])(results[1]));
            return ((CashBookLine[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoadTab(string Session, CashBookLine Search, int Flags, CashBookLineUsedFields FieldsToLoad, SearchParameters SearchParams, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadTab", new object[] {
                        Session,
                        Search,
                        Flags,
                        FieldsToLoad,
                        SearchParams}, callback, asyncState);
        }
        
        /// <remarks/>
        public CashBookLine[] EndLoadTab(System.IAsyncResult asyncResult, out Message[] Messages) {
            object[] results = this.EndInvoke(asyncResult);
            Messages = ((Message[])(results[1]));
            return ((CashBookLine[])(results[0]));
        }
        
        /// <remarks/>
        public void LoadTabAsync(string Session, CashBookLine Search, int Flags, CashBookLineUsedFields FieldsToLoad, SearchParameters SearchParams) {
            this.LoadTabAsync(Session, Search, Flags, FieldsToLoad, SearchParams, null);
        }
        
        /// <remarks/>
        public void LoadTabAsync(string Session, CashBookLine Search, int Flags, CashBookLineUsedFields FieldsToLoad, SearchParameters SearchParams, object userState) {
            if ((this.LoadTabOperationCompleted == null)) {
                this.LoadTabOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLoadTabOperationCompleted);
            }
            this.InvokeAsync("LoadTab", new object[] {
                        Session,
                        Search,
                        Flags,
                        FieldsToLoad,
                        SearchParams}, this.LoadTabOperationCompleted, userState);
        }
        
        private void OnLoadTabOperationCompleted(object arg) {
            if ((this.LoadTabCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.LoadTabCompleted(this, new LoadTabCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class CashBookLine : ServiceData {
        private string cashBookAccountField;
        private int cashBookNumberField;
        private bool cashBookNumberFieldSpecified;
        private System.DateTime dayField;
        private bool dayFieldSpecified;
        private string internalTransNoField;
        private string transNo2Field;
        private string postingTextField;
        private string accountField;
        private int taxCodeField;
        private bool taxCodeFieldSpecified;
        private decimal inPaymentField;
        private bool inPaymentFieldSpecified;
        private decimal outPaymentField;
        private bool outPaymentFieldSpecified;
        private string lineTypeField;
        private string archiveKeyField;
        private string barcodeField;
        private int movementTypeField;
        private bool movementTypeFieldSpecified;
        private string comment1Field;
        private string comment2Field;
        private string comment3Field;
        private System.DateTime additionalDate1Field;
        private bool additionalDate1FieldSpecified;
        private System.DateTime additionalDate2Field;
        private bool additionalDate2FieldSpecified;
        private string groupIssueField;
        private string recAssociatedCompanyField;
        private CashBookCostAcc[] cashBookCostAccTabField;

        /// <remarks/>
        public string CashBookAccount {
            get {
                return this.cashBookAccountField;
            }
            set {
                this.cashBookAccountField = value;
            }
        }

        /// <remarks/>
        public int CashBookNumber {
            get {
                return this.cashBookNumberField;
            }
            set {
                this.cashBookNumberField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CashBookNumberSpecified {
            get {
                return this.cashBookNumberFieldSpecified;
            }
            set {
                this.cashBookNumberFieldSpecified = value;
            }
        }

        /// <remarks/>
        public System.DateTime Day {
            get {
                return this.dayField;
            }
            set {
                this.dayField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DaySpecified {
            get {
                return this.dayFieldSpecified;
            }
            set {
                this.dayFieldSpecified = value;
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
        public string TransNo2 {
            get {
                return this.transNo2Field;
            }
            set {
                this.transNo2Field = value;
            }
        }

        /// <remarks/>
        public string PostingText {
            get {
                return this.postingTextField;
            }
            set {
                this.postingTextField = value;
            }
        }

        /// <remarks/>
        public string Account {
            get {
                return this.accountField;
            }
            set {
                this.accountField = value;
            }
        }

        /// <remarks/>
        public int TaxCode {
            get {
                return this.taxCodeField;
            }
            set {
                this.taxCodeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TaxCodeSpecified {
            get {
                return this.taxCodeFieldSpecified;
            }
            set {
                this.taxCodeFieldSpecified = value;
            }
        }

        /// <remarks/>
        public decimal InPayment {
            get {
                return this.inPaymentField;
            }
            set {
                this.inPaymentField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool InPaymentSpecified {
            get {
                return this.inPaymentFieldSpecified;
            }
            set {
                this.inPaymentFieldSpecified = value;
            }
        }

        /// <remarks/>
        public decimal OutPayment {
            get {
                return this.outPaymentField;
            }
            set {
                this.outPaymentField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OutPaymentSpecified {
            get {
                return this.outPaymentFieldSpecified;
            }
            set {
                this.outPaymentFieldSpecified = value;
            }
        }

        /// <remarks/>
        public string LineType {
            get {
                return this.lineTypeField;
            }
            set {
                this.lineTypeField = value;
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
        public int MovementType {
            get {
                return this.movementTypeField;
            }
            set {
                this.movementTypeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MovementTypeSpecified {
            get {
                return this.movementTypeFieldSpecified;
            }
            set {
                this.movementTypeFieldSpecified = value;
            }
        }

        /// <remarks/>
        public string Comment1 {
            get {
                return this.comment1Field;
            }
            set {
                this.comment1Field = value;
            }
        }

        /// <remarks/>
        public string Comment2 {
            get {
                return this.comment2Field;
            }
            set {
                this.comment2Field = value;
            }
        }

        /// <remarks/>
        public string Comment3 {
            get {
                return this.comment3Field;
            }
            set {
                this.comment3Field = value;
            }
        }

        /// <remarks/>
        public System.DateTime AdditionalDate1 {
            get {
                return this.additionalDate1Field;
            }
            set {
                this.additionalDate1Field = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AdditionalDate1Specified {
            get {
                return this.additionalDate1FieldSpecified;
            }
            set {
                this.additionalDate1FieldSpecified = value;
            }
        }

        /// <remarks/>
        public System.DateTime AdditionalDate2 {
            get {
                return this.additionalDate2Field;
            }
            set {
                this.additionalDate2Field = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AdditionalDate2Specified {
            get {
                return this.additionalDate2FieldSpecified;
            }
            set {
                this.additionalDate2FieldSpecified = value;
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
        public string RecAssociatedCompany {
            get {
                return this.recAssociatedCompanyField;
            }
            set {
                this.recAssociatedCompanyField = value;
            }
        }

        /// <remarks/>
        public CashBookCostAcc[] CashBookCostAccTab {
            get {
                return this.cashBookCostAccTabField;
            }
            set {
                this.cashBookCostAccTabField = value;
            }
        }
    }
}
