namespace valreza.Jalretor.WebServiceClients.JalretorReportBlockSimple {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ReportBlockSimpleServiceSoap", Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceData))]
    public class ReportBlockSimpleService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback LoadBlockTabOfReportOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        public ReportBlockSimpleService() {
            this.Url = global::valreza.Jalretor.WebServiceClients.Properties.Settings.Default.valreza_Jalretor_WebServiceClients_JalretorReportBlockSimple_ReportBlockSimpleService;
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
                if (((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && ((this.useDefaultCredentialsSetExplicitly == false) 
                            && (this.IsLocalFileSystemWebService(value) == false)))) {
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
        
        public event LoadBlockTabOfReportCompletedEventHandler LoadBlockTabOfReportCompleted;
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/LoadBlockTabOfReport", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ReportBlockSimple[] LoadBlockTabOfReport(string session, int reportdatakey, int flags, out Message[] messages) {
            object[] results = this.Invoke("LoadBlockTabOfReport", new object[] {
                        session,
                        reportdatakey,
                        flags});
            messages = ((Message[])(results[1]));
            return ((ReportBlockSimple[])(results[0]));
        }
        
        public System.IAsyncResult BeginLoadBlockTabOfReport(string session, int reportdatakey, int flags, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadBlockTabOfReport", new object[] {
                        session,
                        reportdatakey,
                        flags}, callback, asyncState);
        }
        
        public ReportBlockSimple[] EndLoadBlockTabOfReport(System.IAsyncResult asyncResult, out Message[] messages) {
            object[] results = this.EndInvoke(asyncResult);
            messages = ((Message[])(results[1]));
            return ((ReportBlockSimple[])(results[0]));
        }
        
        public void LoadBlockTabOfReportAsync(string session, int reportdatakey, int flags) {
            this.LoadBlockTabOfReportAsync(session, reportdatakey, flags, null);
        }
        
        public void LoadBlockTabOfReportAsync(string session, int reportdatakey, int flags, object userState) {
            if ((this.LoadBlockTabOfReportOperationCompleted == null)) {
                this.LoadBlockTabOfReportOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLoadBlockTabOfReportOperationCompleted);
            }
            this.InvokeAsync("LoadBlockTabOfReport", new object[] {
                        session,
                        reportdatakey,
                        flags}, this.LoadBlockTabOfReportOperationCompleted, userState);
        }
        
        private void OnLoadBlockTabOfReportOperationCompleted(object arg) {
            if ((this.LoadBlockTabOfReportCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.LoadBlockTabOfReportCompleted(this, new LoadBlockTabOfReportCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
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
