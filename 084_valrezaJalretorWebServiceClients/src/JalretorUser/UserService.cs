#pragma warning disable 1591

namespace valreza.Jalretor.WebServiceClients.JalretorUser {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.ComponentModel;
    using System.CodeDom.Compiler;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="UserServiceSoap", Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceData))]
    public class UserService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback LoadTabOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveOperationCompleted;
        
        private System.Threading.SendOrPostCallback ChangePasswordOperationCompleted;
        
        private System.Threading.SendOrPostCallback ValidateUserOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        public UserService() {
            this.Url = "http://services-host.example/Produktiv/Rechnungswesen/services/WS1Login/User.asmx";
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
        
        public event SaveCompletedEventHandler SaveCompleted;
        
        public event ChangePasswordCompletedEventHandler ChangePasswordCompleted;
        
        public event ValidateUserCompletedEventHandler ValidateUserCompleted;
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/LoadTab", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public User[] LoadTab(string session, User search, int flags, UserUsedFields fields_to_load, SearchParameters search_parameters, out Message[] Messages) {
            object[] results = this.Invoke("LoadTab", new object[] {
                        session,
                        search,
                        flags,
                        fields_to_load,
                        search_parameters});
            Messages = ((Message[])(results[1]));
            return ((User[])(results[0]));
        }
        
        public System.IAsyncResult BeginLoadTab(string session, User search, int flags, UserUsedFields fields_to_load, SearchParameters search_parameters, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadTab", new object[] {
                        session,
                        search,
                        flags,
                        fields_to_load,
                        search_parameters}, callback, asyncState);
        }
        
        public User[] EndLoadTab(System.IAsyncResult asyncResult, out Message[] Messages) {
            object[] results = this.EndInvoke(asyncResult);
            Messages = ((Message[])(results[1]));
            return ((User[])(results[0]));
        }
        
        public void LoadTabAsync(string session, User search, int flags, UserUsedFields fields_to_load, SearchParameters search_parameters) {
            this.LoadTabAsync(session, search, flags, fields_to_load, search_parameters, null);
        }
        
        public void LoadTabAsync(string session, User search, int flags, UserUsedFields fields_to_load, SearchParameters search_parameters, object userState) {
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
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/Save", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool Save(string session, User DataUser, int flags, UserUsedFields fields_to_save, out string Key, out Message[] Messages) {
            object[] results = this.Invoke("Save", new object[] {
                        session,
                        DataUser,
                        flags,
                        fields_to_save});
            Key = ((string)(results[1]));
            Messages = ((Message[])(results[2]));
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginSave(string session, User DataUser, int flags, UserUsedFields fields_to_save, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Save", new object[] {
                        session,
                        DataUser,
                        flags,
                        fields_to_save}, callback, asyncState);
        }
        
        public bool EndSave(System.IAsyncResult asyncResult, out string Key, out Message[] Messages) {
            object[] results = this.EndInvoke(asyncResult);
            Key = ((string)(results[1]));
            Messages = ((Message[])(results[2]));
            return ((bool)(results[0]));
        }
        
        public void SaveAsync(string session, User DataUser, int flags, UserUsedFields fields_to_save) {
            this.SaveAsync(session, DataUser, flags, fields_to_save, null);
        }
        
        public void SaveAsync(string session, User DataUser, int flags, UserUsedFields fields_to_save, object userState) {
            if ((this.SaveOperationCompleted == null)) {
                this.SaveOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSaveOperationCompleted);
            }
            this.InvokeAsync("Save", new object[] {
                        session,
                        DataUser,
                        flags,
                        fields_to_save}, this.SaveOperationCompleted, userState);
        }
        
        private void OnSaveOperationCompleted(object arg) {
            if ((this.SaveCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SaveCompleted(this, new SaveCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/ChangePassword", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool ChangePassword(string session, string OldPassword, string NewPassword, string KeyUser, out Message[] Messages) {
            object[] results = this.Invoke("ChangePassword", new object[] {
                        session,
                        OldPassword,
                        NewPassword,
                        KeyUser});
            Messages = ((Message[])(results[1]));
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginChangePassword(string session, string OldPassword, string NewPassword, string KeyUser, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ChangePassword", new object[] {
                        session,
                        OldPassword,
                        NewPassword,
                        KeyUser}, callback, asyncState);
        }
        
        public bool EndChangePassword(System.IAsyncResult asyncResult, out Message[] Messages) {
            object[] results = this.EndInvoke(asyncResult);
            Messages = ((Message[])(results[1]));
            return ((bool)(results[0]));
        }
        
        public void ChangePasswordAsync(string session, string OldPassword, string NewPassword, string KeyUser) {
            this.ChangePasswordAsync(session, OldPassword, NewPassword, KeyUser, null);
        }
        
        public void ChangePasswordAsync(string session, string OldPassword, string NewPassword, string KeyUser, object userState) {
            if ((this.ChangePasswordOperationCompleted == null)) {
                this.ChangePasswordOperationCompleted = new System.Threading.SendOrPostCallback(this.OnChangePasswordOperationCompleted);
            }
            this.InvokeAsync("ChangePassword", new object[] {
                        session,
                        OldPassword,
                        NewPassword,
                        KeyUser}, this.ChangePasswordOperationCompleted, userState);
        }
        
        private void OnChangePasswordOperationCompleted(object arg) {
            if ((this.ChangePasswordCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ChangePasswordCompleted(this, new ChangePasswordCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/ValidateUser", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool ValidateUser(string aSession, string aBkz, string aWindowsName, string aName, out Message[] aMessages) {
            object[] results = this.Invoke("ValidateUser", new object[] {
                        aSession,
                        aBkz,
                        aWindowsName,
                        aName});
            aMessages = ((Message[])(results[1]));
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginValidateUser(string aSession, string aBkz, string aWindowsName, string aName, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ValidateUser", new object[] {
                        aSession,
                        aBkz,
                        aWindowsName,
                        aName}, callback, asyncState);
        }
        
        public bool EndValidateUser(System.IAsyncResult asyncResult, out Message[] aMessages) {
            object[] results = this.EndInvoke(asyncResult);
            aMessages = ((Message[])(results[1]));
            return ((bool)(results[0]));
        }
        
        public void ValidateUserAsync(string aSession, string aBkz, string aWindowsName, string aName) {
            this.ValidateUserAsync(aSession, aBkz, aWindowsName, aName, null);
        }
        
        public void ValidateUserAsync(string aSession, string aBkz, string aWindowsName, string aName, object userState) {
            if ((this.ValidateUserOperationCompleted == null)) {
                this.ValidateUserOperationCompleted = new System.Threading.SendOrPostCallback(this.OnValidateUserOperationCompleted);
            }
            this.InvokeAsync("ValidateUser", new object[] {
                        aSession,
                        aBkz,
                        aWindowsName,
                        aName}, this.ValidateUserOperationCompleted, userState);
        }
        
        private void OnValidateUserOperationCompleted(object arg) {
            if ((this.ValidateUserCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ValidateUserCompleted(this, new ValidateUserCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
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

#pragma warning restore 1591
