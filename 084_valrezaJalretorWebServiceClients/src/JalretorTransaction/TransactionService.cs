namespace valreza.Jalretor.WebServiceClients.JalretorTransaction {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="TransactionServiceSoap", Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceDataUsedFields))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceData))]
    public class TransactionService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback SaveOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveTabOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetMaxOriginOperationCompleted;
        
        private System.Threading.SendOrPostCallback ReverseTransactionOperationCompleted;
        
        private System.Threading.SendOrPostCallback OpenStackOperationCompleted;
        
        private System.Threading.SendOrPostCallback CloseStackOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadIIBOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveTabIIBOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadTestOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadIIBTestOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        /// <remarks/>
        public TransactionService() {
            this.Url = "http://accounting-server.example/Produktiv/Rechnungswesen/services/ws3trans/transactionservice.asmx";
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
                if (((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false) 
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
        public event SaveCompletedEventHandler SaveCompleted;
        
        /// <remarks/>
        public event SaveTabCompletedEventHandler SaveTabCompleted;
        
        /// <remarks/>
        public event GetMaxOriginCompletedEventHandler GetMaxOriginCompleted;
        
        /// <remarks/>
        public event ReverseTransactionCompletedEventHandler ReverseTransactionCompleted;
        
        /// <remarks/>
        public event OpenStackCompletedEventHandler OpenStackCompleted;
        
        /// <remarks/>
        public event CloseStackCompletedEventHandler CloseStackCompleted;
        
        /// <remarks/>
        public event LoadIIBCompletedEventHandler LoadIIBCompleted;
        
        /// <remarks/>
        public event SaveTabIIBCompletedEventHandler SaveTabIIBCompleted;
        
        /// <remarks/>
        public event LoadTestCompletedEventHandler LoadTestCompleted;
        
        /// <remarks/>
        public event LoadIIBTestCompletedEventHandler LoadIIBTestCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/Save", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool Save(string session, Transaction data, int flags, TransactionUsedFields fields_to_save, out string key, out Message[] messages) {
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
        public System.IAsyncResult BeginSave(string session, Transaction data, int flags, TransactionUsedFields fields_to_save, System.AsyncCallback callback, object asyncState) {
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
        public void SaveAsync(string session, Transaction data, int flags, TransactionUsedFields fields_to_save) {
            this.SaveAsync(session, data, flags, fields_to_save, null);
        }
        
        /// <remarks/>
        public void SaveAsync(string session, Transaction data, int flags, TransactionUsedFields fields_to_save, object userState) {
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
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/SaveTab", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SaveTab(string session, Transaction[] dataTab, int flags, TransactionUsedFields fields_to_save, out string[] keyTab, out Message[] messages) {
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
        public System.IAsyncResult BeginSaveTab(string session, Transaction[] dataTab, int flags, TransactionUsedFields fields_to_save, System.AsyncCallback callback, object asyncState) {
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
        public void SaveTabAsync(string session, Transaction[] dataTab, int flags, TransactionUsedFields fields_to_save) {
            this.SaveTabAsync(session, dataTab, flags, fields_to_save, null);
        }
        
        /// <remarks/>
        public void SaveTabAsync(string session, Transaction[] dataTab, int flags, TransactionUsedFields fields_to_save, object userState) {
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
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/GetMaxOrigin", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetMaxOrigin(string session, string SearchOrigin, string FromPeriod, string ToPeriod, out string MaxOrigin, out Message[] messages) {
            object[] results = this.Invoke("GetMaxOrigin", new object[] {
                        session,
                        SearchOrigin,
                        FromPeriod,
                        ToPeriod});
            MaxOrigin = ((string)(results[1]));
            messages = ((Message[])(results[2]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetMaxOrigin(string session, string SearchOrigin, string FromPeriod, string ToPeriod, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetMaxOrigin", new object[] {
                        session,
                        SearchOrigin,
                        FromPeriod,
                        ToPeriod}, callback, asyncState);
        }
        
        /// <remarks/>
        public bool EndGetMaxOrigin(System.IAsyncResult asyncResult, out string MaxOrigin, out Message[] messages) {
            object[] results = this.EndInvoke(asyncResult);
            MaxOrigin = ((string)(results[1]));
            messages = ((Message[])(results[2]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void GetMaxOriginAsync(string session, string SearchOrigin, string FromPeriod, string ToPeriod) {
            this.GetMaxOriginAsync(session, SearchOrigin, FromPeriod, ToPeriod, null);
        }
        
        /// <remarks/>
        public void GetMaxOriginAsync(string session, string SearchOrigin, string FromPeriod, string ToPeriod, object userState) {
            if ((this.GetMaxOriginOperationCompleted == null)) {
                this.GetMaxOriginOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetMaxOriginOperationCompleted);
            }
            this.InvokeAsync("GetMaxOrigin", new object[] {
                        session,
                        SearchOrigin,
                        FromPeriod,
                        ToPeriod}, this.GetMaxOriginOperationCompleted, userState);
        }
        
        private void OnGetMaxOriginOperationCompleted(object arg) {
            if ((this.GetMaxOriginCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetMaxOriginCompleted(this, new GetMaxOriginCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/ReverseTransaction", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool ReverseTransaction(string session, string Key, string ReverseDate, string ReversePeriod, out Message[] messages) {
            object[] results = this.Invoke("ReverseTransaction", new object[] {
                        session,
                        Key,
                        ReverseDate,
                        ReversePeriod});
            messages = ((Message[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginReverseTransaction(string session, string Key, string ReverseDate, string ReversePeriod, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ReverseTransaction", new object[] {
                        session,
                        Key,
                        ReverseDate,
                        ReversePeriod}, callback, asyncState);
        }
        
        /// <remarks/>
        public bool EndReverseTransaction(System.IAsyncResult asyncResult, out Message[] messages) {
            object[] results = this.EndInvoke(asyncResult);
            messages = ((Message[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void ReverseTransactionAsync(string session, string Key, string ReverseDate, string ReversePeriod) {
            this.ReverseTransactionAsync(session, Key, ReverseDate, ReversePeriod, null);
        }
        
        /// <remarks/>
        public void ReverseTransactionAsync(string session, string Key, string ReverseDate, string ReversePeriod, object userState) {
            if ((this.ReverseTransactionOperationCompleted == null)) {
                this.ReverseTransactionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnReverseTransactionOperationCompleted);
            }
            this.InvokeAsync("ReverseTransaction", new object[] {
                        session,
                        Key,
                        ReverseDate,
                        ReversePeriod}, this.ReverseTransactionOperationCompleted, userState);
        }
        
        private void OnReverseTransactionOperationCompleted(object arg) {
            if ((this.ReverseTransactionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ReverseTransactionCompleted(this, new ReverseTransactionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/OpenStack", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool OpenStack(string session, out int StackNumber, out Message[] messages) {
            object[] results = this.Invoke("OpenStack", new object[] {
                        session});
            StackNumber = ((int)(results[1]));
            messages = ((Message[])(results[2]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginOpenStack(string session, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("OpenStack", new object[] {
                        session}, callback, asyncState);
        }
        
        /// <remarks/>
        public bool EndOpenStack(System.IAsyncResult asyncResult, out int StackNumber, out Message[] messages) {
            object[] results = this.EndInvoke(asyncResult);
            StackNumber = ((int)(results[1]));
            messages = ((Message[])(results[2]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void OpenStackAsync(string session) {
            this.OpenStackAsync(session, null);
        }
        
        /// <remarks/>
        public void OpenStackAsync(string session, object userState) {
            if ((this.OpenStackOperationCompleted == null)) {
                this.OpenStackOperationCompleted = new System.Threading.SendOrPostCallback(this.OnOpenStackOperationCompleted);
            }
            this.InvokeAsync("OpenStack", new object[] {
                        session}, this.OpenStackOperationCompleted, userState);
        }
        
        private void OnOpenStackOperationCompleted(object arg) {
            if ((this.OpenStackCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.OpenStackCompleted(this, new OpenStackCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/CloseStack", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool CloseStack(string session, int Stacknumber, out Message[] messages) {
            object[] results = this.Invoke("CloseStack", new object[] {
                        session,
                        Stacknumber});
            messages = ((Message[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginCloseStack(string session, int Stacknumber, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("CloseStack", new object[] {
                        session,
                        Stacknumber}, callback, asyncState);
        }
        
        /// <remarks/>
        public bool EndCloseStack(System.IAsyncResult asyncResult, out Message[] messages) {
            object[] results = this.EndInvoke(asyncResult);
            messages = ((Message[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void CloseStackAsync(string session, int Stacknumber) {
            this.CloseStackAsync(session, Stacknumber, null);
        }
        
        /// <remarks/>
        public void CloseStackAsync(string session, int Stacknumber, object userState) {
            if ((this.CloseStackOperationCompleted == null)) {
                this.CloseStackOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCloseStackOperationCompleted);
            }
            this.InvokeAsync("CloseStack", new object[] {
                        session,
                        Stacknumber}, this.CloseStackOperationCompleted, userState);
        }
        
        private void OnCloseStackOperationCompleted(object arg) {
            if ((this.CloseStackCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CloseStackCompleted(this, new CloseStackCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/LoadIIB", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public IIBTransaction LoadIIB(string session, string key, int flags, IIBTransactionUsedFields fields_to_load, out Message[] messages) {
            object[] results = this.Invoke("LoadIIB", new object[] {
                        session,
                        key,
                        flags,
                        fields_to_load});
            messages = ((Message[])(results[1]));
            return ((IIBTransaction)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoadIIB(string session, string key, int flags, IIBTransactionUsedFields fields_to_load, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadIIB", new object[] {
                        session,
                        key,
                        flags,
                        fields_to_load}, callback, asyncState);
        }
        
        /// <remarks/>
        public IIBTransaction EndLoadIIB(System.IAsyncResult asyncResult, out Message[] messages) {
            object[] results = this.EndInvoke(asyncResult);
            messages = ((Message[])(results[1]));
            return ((IIBTransaction)(results[0]));
        }
        
        /// <remarks/>
        public void LoadIIBAsync(string session, string key, int flags, IIBTransactionUsedFields fields_to_load) {
            this.LoadIIBAsync(session, key, flags, fields_to_load, null);
        }
        
        /// <remarks/>
        public void LoadIIBAsync(string session, string key, int flags, IIBTransactionUsedFields fields_to_load, object userState) {
            if ((this.LoadIIBOperationCompleted == null)) {
                this.LoadIIBOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLoadIIBOperationCompleted);
            }
            this.InvokeAsync("LoadIIB", new object[] {
                        session,
                        key,
                        flags,
                        fields_to_load}, this.LoadIIBOperationCompleted, userState);
        }
        
        private void OnLoadIIBOperationCompleted(object arg) {
            if ((this.LoadIIBCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.LoadIIBCompleted(this, new LoadIIBCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/SaveTabIIB", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SaveTabIIB(string session, IIBTransaction[] dataTab, int flags, IIBTransactionUsedFields fields_to_save, out string[] keyTab, out Message[] messages) {
            object[] results = this.Invoke("SaveTabIIB", new object[] {
                        session,
                        dataTab,
                        flags,
                        fields_to_save});
            keyTab = ((string[])(results[1]));
            messages = ((Message[])(results[2]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginSaveTabIIB(string session, IIBTransaction[] dataTab, int flags, IIBTransactionUsedFields fields_to_save, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SaveTabIIB", new object[] {
                        session,
                        dataTab,
                        flags,
                        fields_to_save}, callback, asyncState);
        }
        
        /// <remarks/>
        public bool EndSaveTabIIB(System.IAsyncResult asyncResult, out string[] keyTab, out Message[] messages) {
            object[] results = this.EndInvoke(asyncResult);
            keyTab = ((string[])(results[1]));
            messages = ((Message[])(results[2]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void SaveTabIIBAsync(string session, IIBTransaction[] dataTab, int flags, IIBTransactionUsedFields fields_to_save) {
            this.SaveTabIIBAsync(session, dataTab, flags, fields_to_save, null);
        }
        
        /// <remarks/>
        public void SaveTabIIBAsync(string session, IIBTransaction[] dataTab, int flags, IIBTransactionUsedFields fields_to_save, object userState) {
            if ((this.SaveTabIIBOperationCompleted == null)) {
                this.SaveTabIIBOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSaveTabIIBOperationCompleted);
            }
            this.InvokeAsync("SaveTabIIB", new object[] {
                        session,
                        dataTab,
                        flags,
                        fields_to_save}, this.SaveTabIIBOperationCompleted, userState);
        }
        
        private void OnSaveTabIIBOperationCompleted(object arg) {
            if ((this.SaveTabIIBCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SaveTabIIBCompleted(this, new SaveTabIIBCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/LoadTest", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Transaction LoadTest(string session, string key) {
            object[] results = this.Invoke("LoadTest", new object[] {
                        session,
                        key});
            return ((Transaction)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoadTest(string session, string key, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadTest", new object[] {
                        session,
                        key}, callback, asyncState);
        }
        
        /// <remarks/>
        public Transaction EndLoadTest(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((Transaction)(results[0]));
        }
        
        /// <remarks/>
        public void LoadTestAsync(string session, string key) {
            this.LoadTestAsync(session, key, null);
        }
        
        /// <remarks/>
        public void LoadTestAsync(string session, string key, object userState) {
            if ((this.LoadTestOperationCompleted == null)) {
                this.LoadTestOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLoadTestOperationCompleted);
            }
            this.InvokeAsync("LoadTest", new object[] {
                        session,
                        key}, this.LoadTestOperationCompleted, userState);
        }
        
        private void OnLoadTestOperationCompleted(object arg) {
            if ((this.LoadTestCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.LoadTestCompleted(this, new LoadTestCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/LoadIIBTest", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Transaction LoadIIBTest(string session, string key) {
            object[] results = this.Invoke("LoadIIBTest", new object[] {
                        session,
                        key});
            return ((Transaction)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoadIIBTest(string session, string key, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadIIBTest", new object[] {
                        session,
                        key}, callback, asyncState);
        }
        
        /// <remarks/>
        public Transaction EndLoadIIBTest(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((Transaction)(results[0]));
        }
        
        /// <remarks/>
        public void LoadIIBTestAsync(string session, string key) {
            this.LoadIIBTestAsync(session, key, null);
        }
        
        /// <remarks/>
        public void LoadIIBTestAsync(string session, string key, object userState) {
            if ((this.LoadIIBTestOperationCompleted == null)) {
                this.LoadIIBTestOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLoadIIBTestOperationCompleted);
            }
            this.InvokeAsync("LoadIIBTest", new object[] {
                        session,
                        key}, this.LoadIIBTestOperationCompleted, userState);
        }
        
        private void OnLoadIIBTestOperationCompleted(object arg) {
            if ((this.LoadIIBTestCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.LoadIIBTestCompleted(this, new LoadIIBTestCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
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
}
