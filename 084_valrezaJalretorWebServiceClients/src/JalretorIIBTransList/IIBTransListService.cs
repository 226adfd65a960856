namespace valreza.Jalretor.WebServiceClients.JalretorIIBTransList {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="IIBTransListServiceSoap", Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceData))]
    public partial class IIBTransListService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback LoadTabOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadTabTestOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        public IIBTransListService() {
            this.Url = global::valreza.Jalretor.WebServiceClients.Properties.Settings.Default.valreza_Jalretor_WebServiceClients_JalretorIIBTransList_IIBTransListService;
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
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/LoadTab", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public IIBTransList[] LoadTab(string session, IIBTransList search, int flags, IIBTransListUsedFields fields_to_load, SearchParameters search_parameters, out Message[] messages) {
            object[] results = this.Invoke("LoadTab", new object[] {
                        session,
                        search,
                        flags,
                        fields_to_load,
                        search_parameters});
            messages = ((Message[])(results[1]));
            return ((IIBTransList[])(results[0]));
        }
        
        public System.IAsyncResult BeginLoadTab(string session, IIBTransList search, int flags, IIBTransListUsedFields fields_to_load, SearchParameters search_parameters, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadTab", new object[] {
                        session,
                        search,
                        flags,
                        fields_to_load,
                        search_parameters}, callback, asyncState);
        }
        
        public IIBTransList[] EndLoadTab(System.IAsyncResult asyncResult, out Message[] messages) {
            object[] results = this.EndInvoke(asyncResult);
            messages = ((Message[])(results[1]));
            return ((IIBTransList[])(results[0]));
        }
        
        public void LoadTabAsync(string session, IIBTransList search, int flags, IIBTransListUsedFields fields_to_load, SearchParameters search_parameters) {
            this.LoadTabAsync(session, search, flags, fields_to_load, search_parameters, null);
        }
        
        public void LoadTabAsync(string session, IIBTransList search, int flags, IIBTransListUsedFields fields_to_load, SearchParameters search_parameters, object userState) {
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
        
        public event LoadTabTestCompletedEventHandler LoadTabTestCompleted;
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/LoadTabTest", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public IIBTransList[] LoadTabTest(string Session, string Account, int GenaralStatusSelection) {
            object[] results = this.Invoke("LoadTabTest", new object[] {
                        Session,
                        Account,
                        GenaralStatusSelection});
            return ((IIBTransList[])(results[0]));
        }
        
        public System.IAsyncResult BeginLoadTabTest(string Session, string Account, int GenaralStatusSelection, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadTabTest", new object[] {
                        Session,
                        Account,
                        GenaralStatusSelection}, callback, asyncState);
        }
        
        public IIBTransList[] EndLoadTabTest(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((IIBTransList[])(results[0]));
        }
        
        public void LoadTabTestAsync(string Session, string Account, int GenaralStatusSelection) {
            this.LoadTabTestAsync(Session, Account, GenaralStatusSelection, null);
        }
        
        public void LoadTabTestAsync(string Session, string Account, int GenaralStatusSelection, object userState) {
            if ((this.LoadTabTestOperationCompleted == null)) {
                this.LoadTabTestOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLoadTabTestOperationCompleted);
            }
            this.InvokeAsync("LoadTabTest", new object[] {
                        Session,
                        Account,
                        GenaralStatusSelection}, this.LoadTabTestOperationCompleted, userState);
        }
        
        private void OnLoadTabTestOperationCompleted(object arg) {
            if ((this.LoadTabTestCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.LoadTabTestCompleted(this, new LoadTabTestCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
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
