namespace valreza.Jalretor.WebServiceClients.JalretorPrimCostElement
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="PrimCostElementServiceSoap", Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceData))]
    public class PrimCostElementService : System.Web.Services.Protocols.SoapHttpClientProtocol {
    
        private System.Threading.SendOrPostCallback LoadTabOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveTabOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
            
        public PrimCostElementService() {
            this.Url = "http://appserver.example/Produktiv/Rechnungswesen/services/WS7CElem/PrimCostElementService.asmx";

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
        
        public event LoadTabCompletedEventHandler LoadTabCompleted;
        
        public event SaveTabCompletedEventHandler SaveTabCompleted;
        
        public event LoadCompletedEventHandler LoadCompleted;
        
        public event SaveCompletedEventHandler SaveCompleted;
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/LoadTab", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PrimCostElement[] LoadTab(string Session, PrimCostElement Search, int Flags, PrimCostElementUsedFields FieldsToLoad, SearchParameters SearchParams, out Message[] Messages) {
            object[] results = this.Invoke("LoadTab", new object[] {
                        Session,
                        Search,
                        Flags,
                        FieldsToLoad,
                        SearchParams});
            Messages = ((Message[])(results[1]));
            return ((PrimCostElement[])(results[0]));
        }
        
        public System.IAsyncResult BeginLoadTab(string Session, PrimCostElement Search, int Flags, PrimCostElementUsedFields FieldsToLoad, SearchParameters SearchParams, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadTab", new object[] {
                        Session,
                        Search,
                        Flags,
                        FieldsToLoad,
                        SearchParams}, callback, asyncState);
        }
        
        public PrimCostElement[] EndLoadTab(System.IAsyncResult asyncResult, out Message[] Messages) {
            object[] results = this.EndInvoke(asyncResult);
            Messages = ((Message[])(results[1]));
            return ((PrimCostElement[])(results[0]));
        }
        
        public void LoadTabAsync(string Session, PrimCostElement Search, int Flags, PrimCostElementUsedFields FieldsToLoad, SearchParameters SearchParams) {
            this.LoadTabAsync(Session, Search, Flags, FieldsToLoad, SearchParams, null);
        }
        
        public void LoadTabAsync(string Session, PrimCostElement Search, int Flags, PrimCostElementUsedFields FieldsToLoad, SearchParameters SearchParams, object userState) {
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
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/SaveTab", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SaveTab(string Session, PrimCostElement[] DataTab, int Flags, PrimCostElementUsedFields FieldsToSave, out string[] KeyTab, out Message[] Messages) {
            object[] results = this.Invoke("SaveTab", new object[] {
                        Session,
                        DataTab,
                        Flags,
                        FieldsToSave});
            KeyTab = ((string[])(results[1]));
            Messages = ((Message[])(results[2]));
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginSaveTab(string Session, PrimCostElement[] DataTab, int Flags, PrimCostElementUsedFields FieldsToSave, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SaveTab", new object[] {
                        Session,
                        DataTab,
                        Flags,
                        FieldsToSave}, callback, asyncState);
        }
        
        public bool EndSaveTab(System.IAsyncResult asyncResult, out string[] KeyTab, out Message[] Messages) {
            object[] results = this.EndInvoke(asyncResult);
            KeyTab = ((string[])(results[1]));
            Messages = ((Message[])(results[2]));
            return ((bool)(results[0]));
        }
        
        public void SaveTabAsync(string Session, PrimCostElement[] DataTab, int Flags, PrimCostElementUsedFields FieldsToSave) {
            this.SaveTabAsync(Session, DataTab, Flags, FieldsToSave, null);
        }
        
        public void SaveTabAsync(string Session, PrimCostElement[] DataTab, int Flags, PrimCostElementUsedFields FieldsToSave, object userState) {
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
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/Load", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PrimCostElement Load(string Session, string Key, int Flags, PrimCostElementUsedFields FieldsToLoad, out Message[] Messages) {
            object[] results = this.Invoke("Load", new object[] {
                        Session,
                        Key,
                        Flags,
                        FieldsToLoad});
            Messages = ((Message[])(results[1]));
            return ((PrimCostElement)(results[0]));
        }
        
        public System.IAsyncResult BeginLoad(string Session, string Key, int Flags, PrimCostElementUsedFields FieldsToLoad, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Load", new object[] {
                        Session,
                        Key,
                        Flags,
                        FieldsToLoad}, callback, asyncState);
        }
        
        public PrimCostElement EndLoad(System.IAsyncResult asyncResult, out Message[] Messages) {
            object[] results = this.EndInvoke(asyncResult);
            Messages = ((Message[])(results[1]));
            return ((PrimCostElement)(results[0]));
        }
        
        public void LoadAsync(string Session, string Key, int Flags, PrimCostElementUsedFields FieldsToLoad) {
            this.LoadAsync(Session, Key, Flags, FieldsToLoad, null);
        }
        
        public void LoadAsync(string Session, string Key, int Flags, PrimCostElementUsedFields FieldsToLoad, object userState) {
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
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/Save", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool Save(string Session, PrimCostElement Data, int Flags, PrimCostElementUsedFields FieldsToSave, out string Key, out Message[] Messages) {
            object[] results = this.Invoke("Save", new object[] {
                        Session,
                        Data,
                        Flags,
                        FieldsToSave});
            Key = ((string)(results[1]));
            Messages = ((Message[])(results[2]));
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginSave(string Session, PrimCostElement Data, int Flags, PrimCostElementUsedFields FieldsToSave, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Save", new object[] {
                        Session,
                        Data,
                        Flags,
                        FieldsToSave}, callback, asyncState);
        }
        
        public bool EndSave(System.IAsyncResult asyncResult, out string Key, out Message[] Messages) {
            object[] results = this.EndInvoke(asyncResult);
            Key = ((string)(results[1]));
            Messages = ((Message[])(results[2]));
            return ((bool)(results[0]));
        }
        
        public void SaveAsync(string Session, PrimCostElement Data, int Flags, PrimCostElementUsedFields FieldsToSave) {
            this.SaveAsync(Session, Data, Flags, FieldsToSave, null);
        }
        
        public void SaveAsync(string Session, PrimCostElement Data, int Flags, PrimCostElementUsedFields FieldsToSave, object userState) {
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
