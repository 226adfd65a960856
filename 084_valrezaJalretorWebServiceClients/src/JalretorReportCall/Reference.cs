namespace valreza.Jalretor.WebServiceClients.JalretorReportCall {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ReportCallServiceSoap", Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceData))]
    public class ReportCallService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback LoadTabOperationCompleted;
        
        private System.Threading.SendOrPostCallback GenerateSimpleReportOperationCompleted;
        
        private System.Threading.SendOrPostCallback GenerateSimplePdfOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        public ReportCallService() {
            this.Url = global::valreza.Jalretor.WebServiceClients.Properties.Settings.Default.valreza_Jalretor_WebServiceClients_JalretorReportCall_ReportCallService;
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
        
        public event LoadTabCompletedEventHandler LoadTabCompleted;
        
        public event GenerateSimpleReportCompletedEventHandler GenerateSimpleReportCompleted;
        
        public event GenerateSimplePdfCompletedEventHandler GenerateSimplePdfCompleted;
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/LoadTab", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ReportCall[] LoadTab(string session, ReportCall search, int flags, ReportCallUsedFields fields_to_load, SearchParameters search_parameters, out Message[] messages) {
            object[] results = this.Invoke("LoadTab", new object[] {
                        session,
                        search,
                        flags,
                        fields_to_load,
                        search_parameters});
            messages = ((Message[])(results[1]));
            return ((ReportCall[])(results[0]));
        }
        
        public System.IAsyncResult BeginLoadTab(string session, ReportCall search, int flags, ReportCallUsedFields fields_to_load, SearchParameters search_parameters, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadTab", new object[] {
                        session,
                        search,
                        flags,
                        fields_to_load,
                        search_parameters}, callback, asyncState);
        }
        
        public ReportCall[] EndLoadTab(System.IAsyncResult asyncResult, out Message[] messages) {
            object[] results = this.EndInvoke(asyncResult);
            messages = ((Message[])(results[1]));
            return ((ReportCall[])(results[0]));
        }
        
        public void LoadTabAsync(string session, ReportCall search, int flags, ReportCallUsedFields fields_to_load, SearchParameters search_parameters) {
            this.LoadTabAsync(session, search, flags, fields_to_load, search_parameters, null);
        }
        
        public void LoadTabAsync(string session, ReportCall search, int flags, ReportCallUsedFields fields_to_load, SearchParameters search_parameters, object userState) {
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
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/GenerateSimpleReport", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GenerateSimpleReport(string aSessionID, string aReportCallKey, int aPeriodIntervall, string aBY, string aPeriod, out int aReportDataKey, out Message[] aMessages) {
            object[] results = this.Invoke("GenerateSimpleReport", new object[] {
                        aSessionID,
                        aReportCallKey,
                        aPeriodIntervall,
                        aBY,
                        aPeriod});
            aReportDataKey = ((int)(results[1]));
            aMessages = ((Message[])(results[2]));
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginGenerateSimpleReport(string aSessionID, string aReportCallKey, int aPeriodIntervall, string aBY, string aPeriod, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GenerateSimpleReport", new object[] {
                        aSessionID,
                        aReportCallKey,
                        aPeriodIntervall,
                        aBY,
                        aPeriod}, callback, asyncState);
        }
        
        public bool EndGenerateSimpleReport(System.IAsyncResult asyncResult, out int aReportDataKey, out Message[] aMessages) {
            object[] results = this.EndInvoke(asyncResult);
            aReportDataKey = ((int)(results[1]));
            aMessages = ((Message[])(results[2]));
            return ((bool)(results[0]));
        }
        
        public void GenerateSimpleReportAsync(string aSessionID, string aReportCallKey, int aPeriodIntervall, string aBY, string aPeriod) {
            this.GenerateSimpleReportAsync(aSessionID, aReportCallKey, aPeriodIntervall, aBY, aPeriod, null);
        }
        
        public void GenerateSimpleReportAsync(string aSessionID, string aReportCallKey, int aPeriodIntervall, string aBY, string aPeriod, object userState) {
            if ((this.GenerateSimpleReportOperationCompleted == null)) {
                this.GenerateSimpleReportOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGenerateSimpleReportOperationCompleted);
            }
            this.InvokeAsync("GenerateSimpleReport", new object[] {
                        aSessionID,
                        aReportCallKey,
                        aPeriodIntervall,
                        aBY,
                        aPeriod}, this.GenerateSimpleReportOperationCompleted, userState);
        }
        
        private void OnGenerateSimpleReportOperationCompleted(object arg) {
            if ((this.GenerateSimpleReportCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GenerateSimpleReportCompleted(this, new GenerateSimpleReportCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/GenerateSimplePdf", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GenerateSimplePdf(string aSessionID, string aReportCallKey, int aPeriodIntervall, string aBY, string aPeriod, out int aWriteResultKey, out Message[] aMessages) {
            object[] results = this.Invoke("GenerateSimplePdf", new object[] {
                        aSessionID,
                        aReportCallKey,
                        aPeriodIntervall,
                        aBY,
                        aPeriod});
            aWriteResultKey = ((int)(results[1]));
            aMessages = ((Message[])(results[2]));
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginGenerateSimplePdf(string aSessionID, string aReportCallKey, int aPeriodIntervall, string aBY, string aPeriod, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GenerateSimplePdf", new object[] {
                        aSessionID,
                        aReportCallKey,
                        aPeriodIntervall,
                        aBY,
                        aPeriod}, callback, asyncState);
        }
        
        public bool EndGenerateSimplePdf(System.IAsyncResult asyncResult, out int aWriteResultKey, out Message[] aMessages) {
            object[] results = this.EndInvoke(asyncResult);
            aWriteResultKey = ((int)(results[1]));
            aMessages = ((Message[])(results[2]));
            return ((bool)(results[0]));
        }
        
        public void GenerateSimplePdfAsync(string aSessionID, string aReportCallKey, int aPeriodIntervall, string aBY, string aPeriod) {
            this.GenerateSimplePdfAsync(aSessionID, aReportCallKey, aPeriodIntervall, aBY, aPeriod, null);
        }
        
        public void GenerateSimplePdfAsync(string aSessionID, string aReportCallKey, int aPeriodIntervall, string aBY, string aPeriod, object userState) {
            if ((this.GenerateSimplePdfOperationCompleted == null)) {
                this.GenerateSimplePdfOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGenerateSimplePdfOperationCompleted);
            }
            this.InvokeAsync("GenerateSimplePdf", new object[] {
                        aSessionID,
                        aReportCallKey,
                        aPeriodIntervall,
                        aBY,
                        aPeriod}, this.GenerateSimplePdfOperationCompleted, userState);
        }
        
        private void OnGenerateSimplePdfOperationCompleted(object arg) {
            if ((this.GenerateSimplePdfCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GenerateSimplePdfCompleted(this, new GenerateSimplePdfCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ReportCall))]
    public abstract class ServiceData {
        
        private string keyField;
        
        private AddedField[] addedFieldTabField;
        
        public string Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        public AddedField[] AddedFieldTab {
            get {
                return this.addedFieldTabField;
            }
            set {
                this.addedFieldTabField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public class ReportCall : ServiceData {
        
        private int reportDataKeyField;
        
        private bool reportDataKeyFieldSpecified;
        
        private string reportTitleField;
        
        private string requestNameField;
        
        private int ownerTypeField;
        
        private bool ownerTypeFieldSpecified;
        
        private string ownerKeyField;
        
        private int companyNumberField;
        
        private bool companyNumberFieldSpecified;
        
        private string userField;
        
        private System.DateTime changedAtField;
        
        private bool changedAtFieldSpecified;
        
        private int writeResultKeyField;
        
        private bool writeResultKeyFieldSpecified;
        
        private string hintField;
        
        private int folderField;
        
        private bool folderFieldSpecified;
        
        private string editedByField;
        
        private string createdByField;
        
        private int parentKeyField;
        
        private bool parentKeyFieldSpecified;
        
        public int ReportDataKey {
            get {
                return this.reportDataKeyField;
            }
            set {
                this.reportDataKeyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReportDataKeySpecified {
            get {
                return this.reportDataKeyFieldSpecified;
            }
            set {
                this.reportDataKeyFieldSpecified = value;
            }
        }
        
        public string ReportTitle {
            get {
                return this.reportTitleField;
            }
            set {
                this.reportTitleField = value;
            }
        }
        
        public string RequestName {
            get {
                return this.requestNameField;
            }
            set {
                this.requestNameField = value;
            }
        }
        
        public int OwnerType {
            get {
                return this.ownerTypeField;
            }
            set {
                this.ownerTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OwnerTypeSpecified {
            get {
                return this.ownerTypeFieldSpecified;
            }
            set {
                this.ownerTypeFieldSpecified = value;
            }
        }
        
        public string OwnerKey {
            get {
                return this.ownerKeyField;
            }
            set {
                this.ownerKeyField = value;
            }
        }
        
        public int CompanyNumber {
            get {
                return this.companyNumberField;
            }
            set {
                this.companyNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CompanyNumberSpecified {
            get {
                return this.companyNumberFieldSpecified;
            }
            set {
                this.companyNumberFieldSpecified = value;
            }
        }
        
        public string User {
            get {
                return this.userField;
            }
            set {
                this.userField = value;
            }
        }
        
        public System.DateTime ChangedAt {
            get {
                return this.changedAtField;
            }
            set {
                this.changedAtField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ChangedAtSpecified {
            get {
                return this.changedAtFieldSpecified;
            }
            set {
                this.changedAtFieldSpecified = value;
            }
        }
        
        public int WriteResultKey {
            get {
                return this.writeResultKeyField;
            }
            set {
                this.writeResultKeyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool WriteResultKeySpecified {
            get {
                return this.writeResultKeyFieldSpecified;
            }
            set {
                this.writeResultKeyFieldSpecified = value;
            }
        }
        
        public string Hint {
            get {
                return this.hintField;
            }
            set {
                this.hintField = value;
            }
        }
        
        public int Folder {
            get {
                return this.folderField;
            }
            set {
                this.folderField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FolderSpecified {
            get {
                return this.folderFieldSpecified;
            }
            set {
                this.folderFieldSpecified = value;
            }
        }
        
        public string EditedBy {
            get {
                return this.editedByField;
            }
            set {
                this.editedByField = value;
            }
        }
        
        public string CreatedBy {
            get {
                return this.createdByField;
            }
            set {
                this.createdByField = value;
            }
        }
        
        public int ParentKey {
            get {
                return this.parentKeyField;
            }
            set {
                this.parentKeyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ParentKeySpecified {
            get {
                return this.parentKeyFieldSpecified;
            }
            set {
                this.parentKeyFieldSpecified = value;
            }
        }
    }
    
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
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public ValueType Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TypeSpecified {
            get {
                return this.typeFieldSpecified;
            }
            set {
                this.typeFieldSpecified = value;
            }
        }
        
        public string StringValue {
            get {
                return this.stringValueField;
            }
            set {
                this.stringValueField = value;
            }
        }
        
        public int IntValue {
            get {
                return this.intValueField;
            }
            set {
                this.intValueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IntValueSpecified {
            get {
                return this.intValueFieldSpecified;
            }
            set {
                this.intValueFieldSpecified = value;
            }
        }
        
        public decimal DecimalValue {
            get {
                return this.decimalValueField;
            }
            set {
                this.decimalValueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DecimalValueSpecified {
            get {
                return this.decimalValueFieldSpecified;
            }
            set {
                this.decimalValueFieldSpecified = value;
            }
        }
        
        public System.DateTime DateTimeValue {
            get {
                return this.dateTimeValueField;
            }
            set {
                this.dateTimeValueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DateTimeValueSpecified {
            get {
                return this.dateTimeValueFieldSpecified;
            }
            set {
                this.dateTimeValueFieldSpecified = value;
            }
        }
        
        public string Text {
            get {
                return this.textField;
            }
            set {
                this.textField = value;
            }
        }
    }
    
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
        
        public string Text {
            get {
                return this.textField;
            }
            set {
                this.textField = value;
            }
        }
        
        public string Title {
            get {
                return this.titleField;
            }
            set {
                this.titleField = value;
            }
        }
        
        public int ObjectIndex {
            get {
                return this.objectIndexField;
            }
            set {
                this.objectIndexField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ObjectIndexSpecified {
            get {
                return this.objectIndexFieldSpecified;
            }
            set {
                this.objectIndexFieldSpecified = value;
            }
        }
        
        public int MessageNumber {
            get {
                return this.messageNumberField;
            }
            set {
                this.messageNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MessageNumberSpecified {
            get {
                return this.messageNumberFieldSpecified;
            }
            set {
                this.messageNumberFieldSpecified = value;
            }
        }
        
        public bool IsError {
            get {
                return this.isErrorField;
            }
            set {
                this.isErrorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsErrorSpecified {
            get {
                return this.isErrorFieldSpecified;
            }
            set {
                this.isErrorFieldSpecified = value;
            }
        }
        
        public string KeyString {
            get {
                return this.keyStringField;
            }
            set {
                this.keyStringField = value;
            }
        }
    }
    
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
        
        public ServiceDataUsedFields SearchFields {
            get {
                return this.searchFieldsField;
            }
            set {
                this.searchFieldsField = value;
            }
        }
        
        public string Sorting {
            get {
                return this.sortingField;
            }
            set {
                this.sortingField = value;
            }
        }
        
        public int MaxLines {
            get {
                return this.maxLinesField;
            }
            set {
                this.maxLinesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MaxLinesSpecified {
            get {
                return this.maxLinesFieldSpecified;
            }
            set {
                this.maxLinesFieldSpecified = value;
            }
        }
        
        public string KeyGreaterThan {
            get {
                return this.keyGreaterThanField;
            }
            set {
                this.keyGreaterThanField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ReportCallUsedFields))]
    public class ServiceDataUsedFields {
        
        private string keyField;
        
        private string addedFieldTabField;
        
        public string Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        public string AddedFieldTab {
            get {
                return this.addedFieldTabField;
            }
            set {
                this.addedFieldTabField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public class ReportCallUsedFields : ServiceDataUsedFields {
        
        private string reportDataKeyField;
        
        private string reportTitleField;
        
        private string requestNameField;
        
        private string ownerTypeField;
        
        private string ownerKeyField;
        
        private string companyNumberField;
        
        private string userField;
        
        private string changedAtField;
        
        private string writeResultKeyField;
        
        private string hintField;
        
        private string folderField;
        
        private string editedByField;
        
        private string createdByField;
        
        private string parentKeyField;
        
        public string ReportDataKey {
            get {
                return this.reportDataKeyField;
            }
            set {
                this.reportDataKeyField = value;
            }
        }
        
        public string ReportTitle {
            get {
                return this.reportTitleField;
            }
            set {
                this.reportTitleField = value;
            }
        }
        
        public string RequestName {
            get {
                return this.requestNameField;
            }
            set {
                this.requestNameField = value;
            }
        }
        
        public string OwnerType {
            get {
                return this.ownerTypeField;
            }
            set {
                this.ownerTypeField = value;
            }
        }
        
        public string OwnerKey {
            get {
                return this.ownerKeyField;
            }
            set {
                this.ownerKeyField = value;
            }
        }
        
        public string CompanyNumber {
            get {
                return this.companyNumberField;
            }
            set {
                this.companyNumberField = value;
            }
        }
        
        public string User {
            get {
                return this.userField;
            }
            set {
                this.userField = value;
            }
        }
        
        public string ChangedAt {
            get {
                return this.changedAtField;
            }
            set {
                this.changedAtField = value;
            }
        }
        
        public string WriteResultKey {
            get {
                return this.writeResultKeyField;
            }
            set {
                this.writeResultKeyField = value;
            }
        }
        
        public string Hint {
            get {
                return this.hintField;
            }
            set {
                this.hintField = value;
            }
        }
        
        public string Folder {
            get {
                return this.folderField;
            }
            set {
                this.folderField = value;
            }
        }
        
        public string EditedBy {
            get {
                return this.editedByField;
            }
            set {
                this.editedByField = value;
            }
        }
        
        public string CreatedBy {
            get {
                return this.createdByField;
            }
            set {
                this.createdByField = value;
            }
        }
        
        public string ParentKey {
            get {
                return this.parentKeyField;
            }
            set {
                this.parentKeyField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LoadTabCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal LoadTabCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public ReportCall[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ReportCall[])(this.results[0]));
            }
        }
        
        public Message[] messages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Message[])(this.results[1]));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class GenerateSimpleReportCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GenerateSimpleReportCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }
        
        public int aReportDataKey {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[1]));
            }
        }
        
        public Message[] aMessages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Message[])(this.results[2]));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class GenerateSimplePdfCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GenerateSimplePdfCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }
        
        public int aWriteResultKey {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[1]));
            }
        }
        
        public Message[] aMessages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Message[])(this.results[2]));
            }
        }
    }
}
