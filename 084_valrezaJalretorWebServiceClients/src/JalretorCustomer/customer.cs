namespace valreza.Jalretor.WebServiceClients.JalretorCustomer {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="CustomerServiceSoap", Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceData))]
    public class CustomerService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback LoadTabOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveTabOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        /// <remarks/>
        public CustomerService() {
            this.Url = "http://accounting-server.example/Produktiv/Rechnungswesen/services/WS3Accnt/CustomerService.asmx";
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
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
        
        /// <remarks/>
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
        public event LoadTabCompletedEventHandler LoadTabCompleted;
        
        /// <remarks/>
        public event SaveTabCompletedEventHandler SaveTabCompleted;
        
        /// <remarks/>
        public event LoadCompletedEventHandler LoadCompleted;
        
        /// <remarks/>
        public event SaveCompletedEventHandler SaveCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/LoadTab", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Customer[] LoadTab(string session, Customer search, int flags, CustomerUsedFields fields_to_load, SearchParameters search_parameters, out Message[] messages) {
            object[] results = this.Invoke("LoadTab", new object[] {
                        session,
                        search,
                        flags,
                        fields_to_load,
                        search_parameters});
            messages = ((Message[])(results[1]));
            return ((Customer[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoadTab(string session, Customer search, int flags, CustomerUsedFields fields_to_load, SearchParameters search_parameters, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadTab", new object[] {
                        session,
                        search,
                        flags,
                        fields_to_load,
                        search_parameters}, callback, asyncState);
        }
        
        /// <remarks/>
        public Customer[] EndLoadTab(System.IAsyncResult asyncResult, out Message[] messages) {
            object[] results = this.EndInvoke(asyncResult);
            messages = ((Message[])(results[1]));
            return ((Customer[])(results[0]));
        }
        
        /// <remarks/>
        public void LoadTabAsync(string session, Customer search, int flags, CustomerUsedFields fields_to_load, SearchParameters search_parameters) {
            this.LoadTabAsync(session, search, flags, fields_to_load, search_parameters, null);
        }
        
        /// <remarks/>
        public void LoadTabAsync(string session, Customer search, int flags, CustomerUsedFields fields_to_load, SearchParameters search_parameters, object userState) {
            if ((this.LoadTabOperationCompleted == null)) {
                this.LoadTabOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLoadTabOperationCompleted);
            }
            this.InvokeAsync("LoadTab", new object[] {
                        session,
                        search,
                        flags,
                        fields_to_load,
                        search_parameters}, this.LoadTabOperationCompleted, userState);
        }
        
        private void OnLoadTabOperationCompleted(object arg) {
            if ((this.LoadTabCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.LoadTabCompleted(this, new LoadTabCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/SaveTab", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SaveTab(string session, Customer[] dataTab, int flags, CustomerUsedFields fields_to_save, out string[] keyTab, out Message[] messages) {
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
        public System.IAsyncResult BeginSaveTab(string session, Customer[] dataTab, int flags, CustomerUsedFields fields_to_save, System.AsyncCallback callback, object asyncState) {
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
        public void SaveTabAsync(string session, Customer[] dataTab, int flags, CustomerUsedFields fields_to_save) {
            this.SaveTabAsync(session, dataTab, flags, fields_to_save, null);
        }
        
        /// <remarks/>
        public void SaveTabAsync(string session, Customer[] dataTab, int flags, CustomerUsedFields fields_to_save, object userState) {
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
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/Load", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Customer Load(string session, string key, int flags, CustomerUsedFields fields_to_load, out Message[] messages) {
            object[] results = this.Invoke("Load", new object[] {
                        session,
                        key,
                        flags,
                        fields_to_load});
            messages = ((Message[])(results[1]));
            return ((Customer)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoad(string session, string key, int flags, CustomerUsedFields fields_to_load, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Load", new object[] {
                        session,
                        key,
                        flags,
                        fields_to_load}, callback, asyncState);
        }
        
        /// <remarks/>
        public Customer EndLoad(System.IAsyncResult asyncResult, out Message[] messages) {
            object[] results = this.EndInvoke(asyncResult);
            messages = ((Message[])(results[1]));
            return ((Customer)(results[0]));
        }
        
        /// <remarks/>
        public void LoadAsync(string session, string key, int flags, CustomerUsedFields fields_to_load) {
            this.LoadAsync(session, key, flags, fields_to_load, null);
        }
        
        /// <remarks/>
        public void LoadAsync(string session, string key, int flags, CustomerUsedFields fields_to_load, object userState) {
            if ((this.LoadOperationCompleted == null)) {
                this.LoadOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLoadOperationCompleted);
            }
            this.InvokeAsync("Load", new object[] {
                        session,
                        key,
                        flags,
                        fields_to_load}, this.LoadOperationCompleted, userState);
        }
        
        private void OnLoadOperationCompleted(object arg) {
            if ((this.LoadCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.LoadCompleted(this, new LoadCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/Save", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool Save(string session, Customer data, int flags, CustomerUsedFields fields_to_save, out string key, out Message[] messages) {
            object[] results = this.Invoke("Save", new object[] {
                        session,
                        data,
                        flags,
                        fields_to_save});
            key = ((string)(results[1]));
            messages = ((Message[])(results[2]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginSave(string session, Customer data, int flags, CustomerUsedFields fields_to_save, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Save", new object[] {
                        session,
                        data,
                        flags,
                        fields_to_save}, callback, asyncState);
        }
        
        /// <remarks/>
        public bool EndSave(System.IAsyncResult asyncResult, out string key, out Message[] messages) {
            object[] results = this.EndInvoke(asyncResult);
            key = ((string)(results[1]));
            messages = ((Message[])(results[2]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void SaveAsync(string session, Customer data, int flags, CustomerUsedFields fields_to_save) {
            this.SaveAsync(session, data, flags, fields_to_save, null);
        }
        
        /// <remarks/>
        public void SaveAsync(string session, Customer data, int flags, CustomerUsedFields fields_to_save, object userState) {
            if ((this.SaveOperationCompleted == null)) {
                this.SaveOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSaveOperationCompleted);
            }
            this.InvokeAsync("Save", new object[] {
                        session,
                        data,
                        flags,
                        fields_to_save}, this.SaveOperationCompleted, userState);
        }
        
        private void OnSaveOperationCompleted(object arg) {
            if ((this.SaveCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SaveCompleted(this, new SaveCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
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
    public class Customer : PersAccount {
        
        private bool zaCExclusionField;
        
        private bool zaCExclusionFieldSpecified;
        
        private string dunningAddressNoField;
        
        private string dunningAddressStringField;
        
        private string dunningAddressNameField;
        
        private string debitAdviceField;
        
        private string dunExclusionReasonField;
        
        private string dunExclusionReason_TextField;
        
        private ZaCInformation[] zaCInformationTabField;
        
        /// <remarks/>
        public bool ZaCExclusion {
            get {
                return this.zaCExclusionField;
            }
            set {
                this.zaCExclusionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ZaCExclusionSpecified {
            get {
                return this.zaCExclusionFieldSpecified;
            }
            set {
                this.zaCExclusionFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string DunningAddressNo {
            get {
                return this.dunningAddressNoField;
            }
            set {
                this.dunningAddressNoField = value;
            }
        }
        
        /// <remarks/>
        public string DunningAddressString {
            get {
                return this.dunningAddressStringField;
            }
            set {
                this.dunningAddressStringField = value;
            }
        }
        
        /// <remarks/>
        public string DunningAddressName {
            get {
                return this.dunningAddressNameField;
            }
            set {
                this.dunningAddressNameField = value;
            }
        }
        
        /// <remarks/>
        public string DebitAdvice {
            get {
                return this.debitAdviceField;
            }
            set {
                this.debitAdviceField = value;
            }
        }
        
        /// <remarks/>
        public string DunExclusionReason {
            get {
                return this.dunExclusionReasonField;
            }
            set {
                this.dunExclusionReasonField = value;
            }
        }
        
        /// <remarks/>
        public string DunExclusionReason_Text {
            get {
                return this.dunExclusionReason_TextField;
            }
            set {
                this.dunExclusionReason_TextField = value;
            }
        }
        
        /// <remarks/>
        public ZaCInformation[] ZaCInformationTab {
            get {
                return this.zaCInformationTabField;
            }
            set {
                this.zaCInformationTabField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public class ZaCInformation : ServiceData {
        
        private string accountField;
        
        private string membershipNumberField;
        
        private System.DateTime redeliveryDateField;
        
        private bool redeliveryDateFieldSpecified;
        
        private int myNoTransactionsField;
        
        private bool myNoTransactionsFieldSpecified;
        
        private int poolNoTransactionsInclField;
        
        private bool poolNoTransactionsInclFieldSpecified;
        
        private int poolNoTransactionsExclField;
        
        private bool poolNoTransactionsExclFieldSpecified;
        
        private decimal myAmountField;
        
        private bool myAmountFieldSpecified;
        
        private decimal poolAmountInclField;
        
        private bool poolAmountInclFieldSpecified;
        
        private decimal amountPoolExclField;
        
        private bool amountPoolExclFieldSpecified;
        
        private int myDueDaysField;
        
        private bool myDueDaysFieldSpecified;
        
        private int poolDueDaysInclField;
        
        private bool poolDueDaysInclFieldSpecified;
        
        private int poolDueDaysExclField;
        
        private bool poolDueDaysExclFieldSpecified;
        
        private int myActualDaysField;
        
        private bool myActualDaysFieldSpecified;
        
        private int poolActualDaysInclField;
        
        private bool poolActualDaysInclFieldSpecified;
        
        private int poolActualDaysExclField;
        
        private bool poolActualDaysExclFieldSpecified;
        
        private int myDifferenceDaysField;
        
        private bool myDifferenceDaysFieldSpecified;
        
        private int poolDifferenceDaysInclField;
        
        private bool poolDifferenceDaysInclFieldSpecified;
        
        private int poolDifferenceDaysExclField;
        
        private bool poolDifferenceDaysExclFieldSpecified;
        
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
        public string MembershipNumber {
            get {
                return this.membershipNumberField;
            }
            set {
                this.membershipNumberField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime RedeliveryDate {
            get {
                return this.redeliveryDateField;
            }
            set {
                this.redeliveryDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RedeliveryDateSpecified {
            get {
                return this.redeliveryDateFieldSpecified;
            }
            set {
                this.redeliveryDateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int MyNoTransactions {
            get {
                return this.myNoTransactionsField;
            }
            set {
                this.myNoTransactionsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MyNoTransactionsSpecified {
            get {
                return this.myNoTransactionsFieldSpecified;
            }
            set {
                this.myNoTransactionsFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int PoolNoTransactionsIncl {
            get {
                return this.poolNoTransactionsInclField;
            }
            set {
                this.poolNoTransactionsInclField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PoolNoTransactionsInclSpecified {
            get {
                return this.poolNoTransactionsInclFieldSpecified;
            }
            set {
                this.poolNoTransactionsInclFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int PoolNoTransactionsExcl {
            get {
                return this.poolNoTransactionsExclField;
            }
            set {
                this.poolNoTransactionsExclField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PoolNoTransactionsExclSpecified {
            get {
                return this.poolNoTransactionsExclFieldSpecified;
            }
            set {
                this.poolNoTransactionsExclFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal MyAmount {
            get {
                return this.myAmountField;
            }
            set {
                this.myAmountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MyAmountSpecified {
            get {
                return this.myAmountFieldSpecified;
            }
            set {
                this.myAmountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal PoolAmountIncl {
            get {
                return this.poolAmountInclField;
            }
            set {
                this.poolAmountInclField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PoolAmountInclSpecified {
            get {
                return this.poolAmountInclFieldSpecified;
            }
            set {
                this.poolAmountInclFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal AmountPoolExcl {
            get {
                return this.amountPoolExclField;
            }
            set {
                this.amountPoolExclField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AmountPoolExclSpecified {
            get {
                return this.amountPoolExclFieldSpecified;
            }
            set {
                this.amountPoolExclFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int MyDueDays {
            get {
                return this.myDueDaysField;
            }
            set {
                this.myDueDaysField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MyDueDaysSpecified {
            get {
                return this.myDueDaysFieldSpecified;
            }
            set {
                this.myDueDaysFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int PoolDueDaysIncl {
            get {
                return this.poolDueDaysInclField;
            }
            set {
                this.poolDueDaysInclField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PoolDueDaysInclSpecified {
            get {
                return this.poolDueDaysInclFieldSpecified;
            }
            set {
                this.poolDueDaysInclFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int PoolDueDaysExcl {
            get {
                return this.poolDueDaysExclField;
            }
            set {
                this.poolDueDaysExclField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PoolDueDaysExclSpecified {
            get {
                return this.poolDueDaysExclFieldSpecified;
            }
            set {
                this.poolDueDaysExclFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int MyActualDays {
            get {
                return this.myActualDaysField;
            }
            set {
                this.myActualDaysField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MyActualDaysSpecified {
            get {
                return this.myActualDaysFieldSpecified;
            }
            set {
                this.myActualDaysFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int PoolActualDaysIncl {
            get {
                return this.poolActualDaysInclField;
            }
            set {
                this.poolActualDaysInclField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PoolActualDaysInclSpecified {
            get {
                return this.poolActualDaysInclFieldSpecified;
            }
            set {
                this.poolActualDaysInclFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int PoolActualDaysExcl {
            get {
                return this.poolActualDaysExclField;
            }
            set {
                this.poolActualDaysExclField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PoolActualDaysExclSpecified {
            get {
                return this.poolActualDaysExclFieldSpecified;
            }
            set {
                this.poolActualDaysExclFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int MyDifferenceDays {
            get {
                return this.myDifferenceDaysField;
            }
            set {
                this.myDifferenceDaysField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MyDifferenceDaysSpecified {
            get {
                return this.myDifferenceDaysFieldSpecified;
            }
            set {
                this.myDifferenceDaysFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int PoolDifferenceDaysIncl {
            get {
                return this.poolDifferenceDaysInclField;
            }
            set {
                this.poolDifferenceDaysInclField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PoolDifferenceDaysInclSpecified {
            get {
                return this.poolDifferenceDaysInclFieldSpecified;
            }
            set {
                this.poolDifferenceDaysInclFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int PoolDifferenceDaysExcl {
            get {
                return this.poolDifferenceDaysExclField;
            }
            set {
                this.poolDifferenceDaysExclField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PoolDifferenceDaysExclSpecified {
            get {
                return this.poolDifferenceDaysExclFieldSpecified;
            }
            set {
                this.poolDifferenceDaysExclFieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ZaCInformation))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BankDetails))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Account))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PersAccount))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Customer))]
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
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AccountUsedFields))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PersAccountUsedFields))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CustomerUsedFields))]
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
}
