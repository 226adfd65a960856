namespace valreza.Jalretor.WebServiceClients.JalretorExchangeRate {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ExchangeRateServiceSoap", Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceData))]
    public class ExchangeRateService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback LoadOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadTabOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveTabOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        public ExchangeRateService() {
            this.Url = global::valreza.Jalretor.WebServiceClients.Properties.Settings.Default.valreza_Jalretor_WebServiceClients_JalretorExchangeRate_ExchangeRateService;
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
        
        public event LoadCompletedEventHandler LoadCompleted;
        
        public event LoadTabCompletedEventHandler LoadTabCompleted;
        
        public event SaveCompletedEventHandler SaveCompleted;
        
        public event SaveTabCompletedEventHandler SaveTabCompleted;
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/Load", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ExchangeRate Load(string Session, string Key, int Flags, ExchangeRateUsedFields fields_to_load, out Message[] Messages) {
            object[] results = this.Invoke("Load", new object[] {
                        Session,
                        Key,
                        Flags,
                        fields_to_load});
            Messages = ((Message[])(results[1]));
            return ((ExchangeRate)(results[0]));
        }
        
        public System.IAsyncResult BeginLoad(string Session, string Key, int Flags, ExchangeRateUsedFields fields_to_load, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Load", new object[] {
                        Session,
                        Key,
                        Flags,
                        fields_to_load}, callback, asyncState);
        }
        
        public ExchangeRate EndLoad(System.IAsyncResult asyncResult, out Message[] Messages) {
            object[] results = this.EndInvoke(asyncResult);
            Messages = ((Message[])(results[1]));
            return ((ExchangeRate)(results[0]));
        }
        
        public void LoadAsync(string Session, string Key, int Flags, ExchangeRateUsedFields fields_to_load) {
            this.LoadAsync(Session, Key, Flags, fields_to_load, null);
        }
        
        public void LoadAsync(string Session, string Key, int Flags, ExchangeRateUsedFields fields_to_load, object userState) {
            if ((this.LoadOperationCompleted == null)) {
                this.LoadOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLoadOperationCompleted);
            }
            this.InvokeAsync("Load", new object[] {
                        Session,
                        Key,
                        Flags,
                        fields_to_load}, this.LoadOperationCompleted, userState);
        }
        
        private void OnLoadOperationCompleted(object arg) {
            if ((this.LoadCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.LoadCompleted(this, new LoadCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/LoadTab", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ExchangeRate[] LoadTab(string Session, ExchangeRate Search, int Flags, ExchangeRateUsedFields fields_to_load, SearchParameters SearchParameters, out Message[] Messages) {
            object[] results = this.Invoke("LoadTab", new object[] {
                        Session,
                        Search,
                        Flags,
                        fields_to_load,
                        SearchParameters});
            Messages = ((Message[])(results[1]));
            return ((ExchangeRate[])(results[0]));
        }
        
        public System.IAsyncResult BeginLoadTab(string Session, ExchangeRate Search, int Flags, ExchangeRateUsedFields fields_to_load, SearchParameters SearchParameters, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadTab", new object[] {
                        Session,
                        Search,
                        Flags,
                        fields_to_load,
                        SearchParameters}, callback, asyncState);
        }
        
        public ExchangeRate[] EndLoadTab(System.IAsyncResult asyncResult, out Message[] Messages) {
            object[] results = this.EndInvoke(asyncResult);
            Messages = ((Message[])(results[1]));
            return ((ExchangeRate[])(results[0]));
        }
        
        public void LoadTabAsync(string Session, ExchangeRate Search, int Flags, ExchangeRateUsedFields fields_to_load, SearchParameters SearchParameters) {
            this.LoadTabAsync(Session, Search, Flags, fields_to_load, SearchParameters, null);
        }
        
        public void LoadTabAsync(string Session, ExchangeRate Search, int Flags, ExchangeRateUsedFields fields_to_load, SearchParameters SearchParameters, object userState) {
            if ((this.LoadTabOperationCompleted == null)) {
                this.LoadTabOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLoadTabOperationCompleted);
            }
            this.InvokeAsync("LoadTab", new object[] {
                        Session,
                        Search,
                        Flags,
                        fields_to_load,
                        SearchParameters}, this.LoadTabOperationCompleted, userState);
        }
        
        private void OnLoadTabOperationCompleted(object arg) {
            if ((this.LoadTabCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.LoadTabCompleted(this, new LoadTabCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/Save", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool Save(string session, ExchangeRate data, int flags, ExchangeRateUsedFields fields_to_save, out string key, out Message[] messages) {
            object[] results = this.Invoke("Save", new object[] {
                        session,
                        data,
                        flags,
                        fields_to_save});
            key = ((string)(results[1]));
            messages = ((Message[])(results[2]));
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginSave(string session, ExchangeRate data, int flags, ExchangeRateUsedFields fields_to_save, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Save", new object[] {
                        session,
                        data,
                        flags,
                        fields_to_save}, callback, asyncState);
        }
        
        public bool EndSave(System.IAsyncResult asyncResult, out string key, out Message[] messages) {
            object[] results = this.EndInvoke(asyncResult);
            key = ((string)(results[1]));
            messages = ((Message[])(results[2]));
            return ((bool)(results[0]));
        }
        
        public void SaveAsync(string session, ExchangeRate data, int flags, ExchangeRateUsedFields fields_to_save) {
            this.SaveAsync(session, data, flags, fields_to_save, null);
        }
        
        public void SaveAsync(string session, ExchangeRate data, int flags, ExchangeRateUsedFields fields_to_save, object userState) {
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
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/SaveTab", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SaveTab(string session, ExchangeRate[] dataTab, int flags, ExchangeRateUsedFields fields_to_save, out string[] keyTab, out Message[] messages) {
            object[] results = this.Invoke("SaveTab", new object[] {
                        session,
                        dataTab,
                        flags,
                        fields_to_save});
            keyTab = ((string[])(results[1]));
            messages = ((Message[])(results[2]));
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginSaveTab(string session, ExchangeRate[] dataTab, int flags, ExchangeRateUsedFields fields_to_save, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SaveTab", new object[] {
                        session,
                        dataTab,
                        flags,
                        fields_to_save}, callback, asyncState);
        }
        
        public bool EndSaveTab(System.IAsyncResult asyncResult, out string[] keyTab, out Message[] messages) {
            object[] results = this.EndInvoke(asyncResult);
            keyTab = ((string[])(results[1]));
            messages = ((Message[])(results[2]));
            return ((bool)(results[0]));
        }
        
        public void SaveTabAsync(string session, ExchangeRate[] dataTab, int flags, ExchangeRateUsedFields fields_to_save) {
            this.SaveTabAsync(session, dataTab, flags, fields_to_save, null);
        }
        
        public void SaveTabAsync(string session, ExchangeRate[] dataTab, int flags, ExchangeRateUsedFields fields_to_save, object userState) {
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
