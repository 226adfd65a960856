#pragma warning disable 1591

namespace valreza.Jalretor.WebServiceClients.JalretorSession {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.Xml;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="SessionServiceSoap", Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceDataUsedFields))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceData))]
    public class SessionService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback AllowOnlyWindowsUserLoginOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveBySpecificClientOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateGuiSessionIdOperationCompleted;
        
        private System.Threading.SendOrPostCallback TryWindowsLoginOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveTestOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        /// <remarks/>
        public SessionService() {
            this.Url = "http://accounting-server.example/Produktiv/Rechnungswesen/services/WS1Login/SessionService.asm" +
                "x";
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
        public event AllowOnlyWindowsUserLoginCompletedEventHandler AllowOnlyWindowsUserLoginCompleted;
        
        /// <remarks/>
        public event SaveCompletedEventHandler SaveCompleted;
        
        /// <remarks/>
        public event SaveBySpecificClientCompletedEventHandler SaveBySpecificClientCompleted;
        
        /// <remarks/>
        public event CreateGuiSessionIdCompletedEventHandler CreateGuiSessionIdCompleted;
        
        /// <remarks/>
        public event TryWindowsLoginCompletedEventHandler TryWindowsLoginCompleted;
        
        /// <remarks/>
        public event LoadCompletedEventHandler LoadCompleted;
        
        /// <remarks/>
        public event DeleteCompletedEventHandler DeleteCompleted;
        
        /// <remarks/>
        public event SaveTestCompletedEventHandler SaveTestCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/AllowOnlyWindowsUserLogin", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool AllowOnlyWindowsUserLogin() {
            object[] results = this.Invoke("AllowOnlyWindowsUserLogin", new object[0]);
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginAllowOnlyWindowsUserLogin(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("AllowOnlyWindowsUserLogin", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public bool EndAllowOnlyWindowsUserLogin(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void AllowOnlyWindowsUserLoginAsync() {
            this.AllowOnlyWindowsUserLoginAsync(null);
        }
        
        /// <remarks/>
        public void AllowOnlyWindowsUserLoginAsync(object userState) {
            if ((this.AllowOnlyWindowsUserLoginOperationCompleted == null)) {
                this.AllowOnlyWindowsUserLoginOperationCompleted = new System.Threading.SendOrPostCallback(this.OnAllowOnlyWindowsUserLoginOperationCompleted);
            }
            this.InvokeAsync("AllowOnlyWindowsUserLogin", new object[0], this.AllowOnlyWindowsUserLoginOperationCompleted, userState);
        }
        
        private void OnAllowOnlyWindowsUserLoginOperationCompleted(object arg) {
            if ((this.AllowOnlyWindowsUserLoginCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.AllowOnlyWindowsUserLoginCompleted(this, new AllowOnlyWindowsUserLoginCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/Save", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool Save(Session data, int flags, SessionUsedFields fields_to_save, out string key, out Message[] messages) {
            object[] results = this.Invoke("Save", new object[] {
                        data,
                        flags,
                        fields_to_save});
            key = ((string)(results[1]));
            messages = ((Message[])(results[2]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginSave(Session data, int flags, SessionUsedFields fields_to_save, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Save", new object[] {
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
        public void SaveAsync(Session data, int flags, SessionUsedFields fields_to_save) {
            this.SaveAsync(data, flags, fields_to_save, null);
        }
        
        /// <remarks/>
        public void SaveAsync(Session data, int flags, SessionUsedFields fields_to_save, object userState) {
            if ((this.SaveOperationCompleted == null)) {
                this.SaveOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSaveOperationCompleted);
            }
            this.InvokeAsync("Save", new object[] {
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
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/SaveBySpecificClient", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SaveBySpecificClient(Session data, int flags, SessionUsedFields fields_to_save, string ClientType, out string key, out Message[] messages) {
            object[] results = this.Invoke("SaveBySpecificClient", new object[] {
                        data,
                        flags,
                        fields_to_save,
                        ClientType});
            key = ((string)(results[1]));
            messages = ((Message[])(results[2]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginSaveBySpecificClient(Session data, int flags, SessionUsedFields fields_to_save, string ClientType, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SaveBySpecificClient", new object[] {
                        data,
                        flags,
                        fields_to_save,
                        ClientType}, callback, asyncState);
        }
        
        /// <remarks/>
        public bool EndSaveBySpecificClient(System.IAsyncResult asyncResult, out string key, out Message[] messages) {
            object[] results = this.EndInvoke(asyncResult);
            key = ((string)(results[1]));
            messages = ((Message[])(results[2]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void SaveBySpecificClientAsync(Session data, int flags, SessionUsedFields fields_to_save, string ClientType) {
            this.SaveBySpecificClientAsync(data, flags, fields_to_save, ClientType, null);
        }
        
        /// <remarks/>
        public void SaveBySpecificClientAsync(Session data, int flags, SessionUsedFields fields_to_save, string ClientType, object userState) {
            if ((this.SaveBySpecificClientOperationCompleted == null)) {
                this.SaveBySpecificClientOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSaveBySpecificClientOperationCompleted);
            }
            this.InvokeAsync("SaveBySpecificClient", new object[] {
                        data,
                        flags,
                        fields_to_save,
                        ClientType}, this.SaveBySpecificClientOperationCompleted, userState);
        }
        
        private void OnSaveBySpecificClientOperationCompleted(object arg) {
            if ((this.SaveBySpecificClientCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SaveBySpecificClientCompleted(this, new SaveBySpecificClientCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/CreateGuiSessionId", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool CreateGuiSessionId(Session data, int flags, SessionUsedFields fields_to_save, out string key, out Message[] messages) {
            object[] results = this.Invoke("CreateGuiSessionId", new object[] {
                        data,
                        flags,
                        fields_to_save});
            key = ((string)(results[1]));
            messages = ((Message[])(results[2]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginCreateGuiSessionId(Session data, int flags, SessionUsedFields fields_to_save, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("CreateGuiSessionId", new object[] {
                        data,
                        flags,
                        fields_to_save}, callback, asyncState);
        }
        
        /// <remarks/>
        public bool EndCreateGuiSessionId(System.IAsyncResult asyncResult, out string key, out Message[] messages) {
            object[] results = this.EndInvoke(asyncResult);
            key = ((string)(results[1]));
            messages = ((Message[])(results[2]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void CreateGuiSessionIdAsync(Session data, int flags, SessionUsedFields fields_to_save) {
            this.CreateGuiSessionIdAsync(data, flags, fields_to_save, null);
        }
        
        /// <remarks/>
        public void CreateGuiSessionIdAsync(Session data, int flags, SessionUsedFields fields_to_save, object userState) {
            if ((this.CreateGuiSessionIdOperationCompleted == null)) {
                this.CreateGuiSessionIdOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateGuiSessionIdOperationCompleted);
            }
            this.InvokeAsync("CreateGuiSessionId", new object[] {
                        data,
                        flags,
                        fields_to_save}, this.CreateGuiSessionIdOperationCompleted, userState);
        }
        
        private void OnCreateGuiSessionIdOperationCompleted(object arg) {
            if ((this.CreateGuiSessionIdCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CreateGuiSessionIdCompleted(this, new CreateGuiSessionIdCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/TryWindowsLogin", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool TryWindowsLogin(string aDialogLanguage, string aSystemInfEntry, string aUserDescription, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] aTransferAppSettings, out string aSessionKey, out Message[] aMessages) {
            object[] results = this.Invoke("TryWindowsLogin", new object[] {
                        aDialogLanguage,
                        aSystemInfEntry,
                        aUserDescription,
                        aTransferAppSettings});
            aSessionKey = ((string)(results[1]));
            aMessages = ((Message[])(results[2]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginTryWindowsLogin(string aDialogLanguage, string aSystemInfEntry, string aUserDescription, byte[] aTransferAppSettings, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("TryWindowsLogin", new object[] {
                        aDialogLanguage,
                        aSystemInfEntry,
                        aUserDescription,
                        aTransferAppSettings}, callback, asyncState);
        }
        
        /// <remarks/>
        public bool EndTryWindowsLogin(System.IAsyncResult asyncResult, out string aSessionKey, out Message[] aMessages) {
            object[] results = this.EndInvoke(asyncResult);
            aSessionKey = ((string)(results[1]));
            aMessages = ((Message[])(results[2]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void TryWindowsLoginAsync(string aDialogLanguage, string aSystemInfEntry, string aUserDescription, byte[] aTransferAppSettings) {
            this.TryWindowsLoginAsync(aDialogLanguage, aSystemInfEntry, aUserDescription, aTransferAppSettings, null);
        }
        
        /// <remarks/>
        public void TryWindowsLoginAsync(string aDialogLanguage, string aSystemInfEntry, string aUserDescription, byte[] aTransferAppSettings, object userState) {
            if ((this.TryWindowsLoginOperationCompleted == null)) {
                this.TryWindowsLoginOperationCompleted = new System.Threading.SendOrPostCallback(this.OnTryWindowsLoginOperationCompleted);
            }
            this.InvokeAsync("TryWindowsLogin", new object[] {
                        aDialogLanguage,
                        aSystemInfEntry,
                        aUserDescription,
                        aTransferAppSettings}, this.TryWindowsLoginOperationCompleted, userState);
        }
        
        private void OnTryWindowsLoginOperationCompleted(object arg) {
            if ((this.TryWindowsLoginCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.TryWindowsLoginCompleted(this, new TryWindowsLoginCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/Load", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Session Load(string key, int flags, SessionUsedFields fields_to_load, out Message[] messages) {
            object[] results = this.Invoke("Load", new object[] {
                        key,
                        flags,
                        fields_to_load});
            messages = ((Message[])(results[1]));
            return ((Session)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoad(string key, int flags, SessionUsedFields fields_to_load, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Load", new object[] {
                        key,
                        flags,
                        fields_to_load}, callback, asyncState);
        }
        
        /// <remarks/>
        public Session EndLoad(System.IAsyncResult asyncResult, out Message[] messages) {
            object[] results = this.EndInvoke(asyncResult);
            messages = ((Message[])(results[1]));
            return ((Session)(results[0]));
        }
        
        /// <remarks/>
        public void LoadAsync(string key, int flags, SessionUsedFields fields_to_load) {
            this.LoadAsync(key, flags, fields_to_load, null);
        }
        
        /// <remarks/>
        public void LoadAsync(string key, int flags, SessionUsedFields fields_to_load, object userState) {
            if ((this.LoadOperationCompleted == null)) {
                this.LoadOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLoadOperationCompleted);
            }
            this.InvokeAsync("Load", new object[] {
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
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/Delete", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool Delete(string key, out Message[] messages) {
            object[] results = this.Invoke("Delete", new object[] {
                        key});
            messages = ((Message[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginDelete(string key, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Delete", new object[] {
                        key}, callback, asyncState);
        }
        
        /// <remarks/>
        public bool EndDelete(System.IAsyncResult asyncResult, out Message[] messages) {
            object[] results = this.EndInvoke(asyncResult);
            messages = ((Message[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void DeleteAsync(string key) {
            this.DeleteAsync(key, null);
        }
        
        /// <remarks/>
        public void DeleteAsync(string key, object userState) {
            if ((this.DeleteOperationCompleted == null)) {
                this.DeleteOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteOperationCompleted);
            }
            this.InvokeAsync("Delete", new object[] {
                        key}, this.DeleteOperationCompleted, userState);
        }
        
        private void OnDeleteOperationCompleted(object arg) {
            if ((this.DeleteCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DeleteCompleted(this, new DeleteCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/SaveTest", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string SaveTest(string user, string password, string companyNr) {
            object[] results = this.Invoke("SaveTest", new object[] {
                        user,
                        password,
                        companyNr});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginSaveTest(string user, string password, string companyNr, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SaveTest", new object[] {
                        user,
                        password,
                        companyNr}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndSaveTest(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void SaveTestAsync(string user, string password, string companyNr) {
            this.SaveTestAsync(user, password, companyNr, null);
        }
        
        /// <remarks/>
        public void SaveTestAsync(string user, string password, string companyNr, object userState) {
            if ((this.SaveTestOperationCompleted == null)) {
                this.SaveTestOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSaveTestOperationCompleted);
            }
            this.InvokeAsync("SaveTest", new object[] {
                        user,
                        password,
                        companyNr}, this.SaveTestOperationCompleted, userState);
        }
        
        private void OnSaveTestOperationCompleted(object arg) {
            if ((this.SaveTestCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SaveTestCompleted(this, new SaveTestCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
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
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public class Session : ServiceData {
        
        private int autoDeletionTimeField;
        
        private bool autoDeletionTimeFieldSpecified;
        
        private string settingsField;
        
        private string userField;
        
        private string passwordField;
        
        private string dialogLanguageField;
        
        private string formatLanguageField;
        
        private bool runsInSepProcessField;
        
        private bool runsInSepProcessFieldSpecified;
        
        private string jobKeyField;
        
        private int companyField;
        
        private bool companyFieldSpecified;
        
        private string profilenameField;
        
        private bool isReadOnlyUserField;
        
        private bool isReadOnlyUserFieldSpecified;
        
        /// <remarks/>
        public int AutoDeletionTime {
            get {
                return this.autoDeletionTimeField;
            }
            set {
                this.autoDeletionTimeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AutoDeletionTimeSpecified {
            get {
                return this.autoDeletionTimeFieldSpecified;
            }
            set {
                this.autoDeletionTimeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string Settings {
            get {
                return this.settingsField;
            }
            set {
                this.settingsField = value;
            }
        }
        
        /// <remarks/>
        public string User {
            get {
                return this.userField;
            }
            set {
                this.userField = value;
            }
        }
        
        /// <remarks/>
        public string Password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }
        
        /// <remarks/>
        public string DialogLanguage {
            get {
                return this.dialogLanguageField;
            }
            set {
                this.dialogLanguageField = value;
            }
        }
        
        /// <remarks/>
        public string FormatLanguage {
            get {
                return this.formatLanguageField;
            }
            set {
                this.formatLanguageField = value;
            }
        }
        
        /// <remarks/>
        public bool RunsInSepProcess {
            get {
                return this.runsInSepProcessField;
            }
            set {
                this.runsInSepProcessField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RunsInSepProcessSpecified {
            get {
                return this.runsInSepProcessFieldSpecified;
            }
            set {
                this.runsInSepProcessFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string JobKey {
            get {
                return this.jobKeyField;
            }
            set {
                this.jobKeyField = value;
            }
        }
        
        /// <remarks/>
        public int Company {
            get {
                return this.companyField;
            }
            set {
                this.companyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CompanySpecified {
            get {
                return this.companyFieldSpecified;
            }
            set {
                this.companyFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string Profilename {
            get {
                return this.profilenameField;
            }
            set {
                this.profilenameField = value;
            }
        }
        
        /// <remarks/>
        public bool IsReadOnlyUser {
            get {
                return this.isReadOnlyUserField;
            }
            set {
                this.isReadOnlyUserField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsReadOnlyUserSpecified {
            get {
                return this.isReadOnlyUserFieldSpecified;
            }
            set {
                this.isReadOnlyUserFieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Session))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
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
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1055.0")]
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
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1055.0")]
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
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SessionUsedFields))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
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
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public class SessionUsedFields : ServiceDataUsedFields {
        
        private string autoDeletionTimeField;
        
        private string settingsField;
        
        private string userField;
        
        private string passwordField;
        
        private string dialogLanguageField;
        
        private string formatLanguageField;
        
        private string runsInSepProcessField;
        
        private string jobKeyField;
        
        private string companyField;
        
        private string profilenameField;
        
        private string isReadOnlyUserField;
        
        /// <remarks/>
        public string AutoDeletionTime {
            get {
                return this.autoDeletionTimeField;
            }
            set {
                this.autoDeletionTimeField = value;
            }
        }
        
        /// <remarks/>
        public string Settings {
            get {
                return this.settingsField;
            }
            set {
                this.settingsField = value;
            }
        }
        
        /// <remarks/>
        public string User {
            get {
                return this.userField;
            }
            set {
                this.userField = value;
            }
        }
        
        /// <remarks/>
        public string Password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }
        
        /// <remarks/>
        public string DialogLanguage {
            get {
                return this.dialogLanguageField;
            }
            set {
                this.dialogLanguageField = value;
            }
        }
        
        /// <remarks/>
        public string FormatLanguage {
            get {
                return this.formatLanguageField;
            }
            set {
                this.formatLanguageField = value;
            }
        }
        
        /// <remarks/>
        public string RunsInSepProcess {
            get {
                return this.runsInSepProcessField;
            }
            set {
                this.runsInSepProcessField = value;
            }
        }
        
        /// <remarks/>
        public string JobKey {
            get {
                return this.jobKeyField;
            }
            set {
                this.jobKeyField = value;
            }
        }
        
        /// <remarks/>
        public string Company {
            get {
                return this.companyField;
            }
            set {
                this.companyField = value;
            }
        }
        
        /// <remarks/>
        public string Profilename {
            get {
                return this.profilenameField;
            }
            set {
                this.profilenameField = value;
            }
        }
        
        /// <remarks/>
        public string IsReadOnlyUser {
            get {
                return this.isReadOnlyUserField;
            }
            set {
                this.isReadOnlyUserField = value;
            }
        }
    }
}

#pragma warning restore 1591
