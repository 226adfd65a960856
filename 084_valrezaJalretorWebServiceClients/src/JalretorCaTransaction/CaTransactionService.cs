namespace valreza.Jalretor.WebServiceClients.JalretorCaTransaction {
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
    [System.Web.Services.WebServiceBindingAttribute(Name="CaTransactionServiceSoap", Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceData))]
    public class CaTransactionService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback LoadTabOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveTabOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        /// <remarks/>
        public CaTransactionService() {
            this.Url = "http://ws-host.example/Produktiv/Rechnungswesen/services/WS7Post/CaTransactionService.asmx";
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
        public CaTransaction[] LoadTab(string Session, CaTransaction Search, int Flags, CaTransactionUsedFields FieldsToLoad, SearchParameters SearchParams, out Message[] Messages) {
            object[] results = this.Invoke("LoadTab", new object[] {
                        Session,
                        Search,
                        Flags,
                        FieldsToLoad,
                        SearchParams});
            Messages = ((Message[])(results[1]));
            return ((CaTransaction[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoadTab(string Session, CaTransaction Search, int Flags, CaTransactionUsedFields FieldsToLoad, SearchParameters SearchParams, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadTab", new object[] {
                        Session,
                        Search,
                        Flags,
                        FieldsToLoad,
                        SearchParams}, callback, asyncState);
        }
        
        /// <remarks/>
        public CaTransaction[] EndLoadTab(System.IAsyncResult asyncResult, out Message[] Messages) {
            object[] results = this.EndInvoke(asyncResult);
            Messages = ((Message[])(results[1]));
            return ((CaTransaction[])(results[0]));
        }
        
        /// <remarks/>
        public void LoadTabAsync(string Session, CaTransaction Search, int Flags, CaTransactionUsedFields FieldsToLoad, SearchParameters SearchParams) {
            this.LoadTabAsync(Session, Search, Flags, FieldsToLoad, SearchParams, null);
        }
        
        /// <remarks/>
        public void LoadTabAsync(string Session, CaTransaction Search, int Flags, CaTransactionUsedFields FieldsToLoad, SearchParameters SearchParams, object userState) {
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
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/SaveTab", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SaveTab(string Session, CaTransaction[] DataTab, int Flags, CaTransactionUsedFields FieldsToSave, out string[] KeyTab, out Message[] Messages) {
            object[] results = this.Invoke("SaveTab", new object[] {
                        Session,
                        DataTab,
                        Flags,
                        FieldsToSave});
            KeyTab = ((string[])(results[1]));
            Messages = ((Message[])(results[2]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginSaveTab(string Session, CaTransaction[] DataTab, int Flags, CaTransactionUsedFields FieldsToSave, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SaveTab", new object[] {
                        Session,
                        DataTab,
                        Flags,
                        FieldsToSave}, callback, asyncState);
        }
        
        /// <remarks/>
        public bool EndSaveTab(System.IAsyncResult asyncResult, out string[] KeyTab, out Message[] Messages) {
            object[] results = this.EndInvoke(asyncResult);
            KeyTab = ((string[])(results[1]));
            Messages = ((Message[])(results[2]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void SaveTabAsync(string Session, CaTransaction[] DataTab, int Flags, CaTransactionUsedFields FieldsToSave) {
            this.SaveTabAsync(Session, DataTab, Flags, FieldsToSave, null);
        }
        
        /// <remarks/>
        public void SaveTabAsync(string Session, CaTransaction[] DataTab, int Flags, CaTransactionUsedFields FieldsToSave, object userState) {
            if ((this.SaveTabOperationCompleted == null)) {
                this.SaveTabOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSaveTabOperationCompleted);
            }
            this.InvokeAsync("SaveTab", new object[] {
                        Session,
                        DataTab,
                        Flags,
                        FieldsToSave}, this.SaveTabOperationCompleted, userState);
        }
        
        private void OnSaveTabOperationCompleted(object arg) {
            if ((this.SaveTabCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SaveTabCompleted(this, new SaveTabCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/Load", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CaTransaction Load(string Session, string Key, int Flags, CaTransactionUsedFields FieldsToLoad, out Message[] Messages) {
            object[] results = this.Invoke("Load", new object[] {
                        Session,
                        Key,
                        Flags,
                        FieldsToLoad});
            Messages = ((Message[])(results[1]));
            return ((CaTransaction)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoad(string Session, string Key, int Flags, CaTransactionUsedFields FieldsToLoad, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Load", new object[] {
                        Session,
                        Key,
                        Flags,
                        FieldsToLoad}, callback, asyncState);
        }
        
        /// <remarks/>
        public CaTransaction EndLoad(System.IAsyncResult asyncResult, out Message[] Messages) {
            object[] results = this.EndInvoke(asyncResult);
            Messages = ((Message[])(results[1]));
            return ((CaTransaction)(results[0]));
        }
        
        /// <remarks/>
        public void LoadAsync(string Session, string Key, int Flags, CaTransactionUsedFields FieldsToLoad) {
            this.LoadAsync(Session, Key, Flags, FieldsToLoad, null);
        }
        
        /// <remarks/>
        public void LoadAsync(string Session, string Key, int Flags, CaTransactionUsedFields FieldsToLoad, object userState) {
            if ((this.LoadOperationCompleted == null)) {
                this.LoadOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLoadOperationCompleted);
            }
            this.InvokeAsync("Load", new object[] {
                        Session,
                        Key,
                        Flags,
                        FieldsToLoad}, this.LoadOperationCompleted, userState);
        }
        
        private void OnLoadOperationCompleted(object arg) {
            if ((this.LoadCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.LoadCompleted(this, new LoadCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/Save", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool Save(string Session, CaTransaction Data, int Flags, CaTransactionUsedFields FieldsToSave, out string Key, out Message[] Messages) {
            object[] results = this.Invoke("Save", new object[] {
                        Session,
                        Data,
                        Flags,
                        FieldsToSave});
            Key = ((string)(results[1]));
            Messages = ((Message[])(results[2]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginSave(string Session, CaTransaction Data, int Flags, CaTransactionUsedFields FieldsToSave, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Save", new object[] {
                        Session,
                        Data,
                        Flags,
                        FieldsToSave}, callback, asyncState);
        }
        
        /// <remarks/>
        public bool EndSave(System.IAsyncResult asyncResult, out string Key, out Message[] Messages) {
            object[] results = this.EndInvoke(asyncResult);
            Key = ((string)(results[1]));
            Messages = ((Message[])(results[2]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void SaveAsync(string Session, CaTransaction Data, int Flags, CaTransactionUsedFields FieldsToSave) {
            this.SaveAsync(Session, Data, Flags, FieldsToSave, null);
        }
        
        /// <remarks/>
        public void SaveAsync(string Session, CaTransaction Data, int Flags, CaTransactionUsedFields FieldsToSave, object userState) {
            if ((this.SaveOperationCompleted == null)) {
                this.SaveOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSaveOperationCompleted);
            }
            this.InvokeAsync("Save", new object[] {
                        Session,
                        Data,
                        Flags,
                        FieldsToSave}, this.SaveOperationCompleted, userState);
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
}
