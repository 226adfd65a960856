namespace valreza.Jalretor.WebServiceClients.JalretorCaValue {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.ComponentModel;
    using System.Web.Services;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="CaValueServiceSoap", Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceData))]
    public class CaValueService : System.Web.Services.Protocols.SoapHttpClientProtocol {

        private System.Threading.SendOrPostCallback LoadTabOperationCompleted;

        private System.Threading.SendOrPostCallback SaveTabOperationCompleted;

        private System.Threading.SendOrPostCallback SaveOperationCompleted;

        private bool useDefaultCredentialsSetExplicitly;

        /// <remarks/>
        public CaValueService() {
            this.Url = global::valreza.Jalretor.WebServiceClients.Properties.Settings.Default.valreza_Jalretor_WebServiceClients_JalretorCaValue_CaValueService;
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
        public event LoadTabCompletedEventHandler LoadTabCompleted;
        
        /// <remarks/>
        public event SaveTabCompletedEventHandler SaveTabCompleted;
        
        /// <remarks/>
        public event SaveCompletedEventHandler SaveCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/LoadTab", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CaValue[] LoadTab(string Session, CaValue Search, int Flags, CaValueUsedFields FieldsToLoad, SearchParameters SearchParams, out Message[] Messages) {
            object[] results = this.Invoke("LoadTab", new object[] {
                        Session,
                        Search,
                        Flags,
                        FieldsToLoad,
                        SearchParams});
            Messages = ((Message[])(results[1]));
            return ((CaValue[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoadTab(string Session, CaValue Search, int Flags, CaValueUsedFields FieldsToLoad, SearchParameters SearchParams, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadTab", new object[] {
                        Session,
                        Search,
                        Flags,
                        FieldsToLoad,
                        SearchParams}, callback, asyncState);
        }
        
        /// <remarks/>
        public CaValue[] EndLoadTab(System.IAsyncResult asyncResult, out Message[] Messages) {
            object[] results = this.EndInvoke(asyncResult);
            Messages = ((Message[])(results[1]));
            return ((CaValue[])(results[0]));
        }
        
        /// <remarks/>
        public void LoadTabAsync(string Session, CaValue Search, int Flags, CaValueUsedFields FieldsToLoad, SearchParameters SearchParams) {
            this.LoadTabAsync(Session, Search, Flags, FieldsToLoad, SearchParams, null);
        }
        
        /// <remarks/>
        public void LoadTabAsync(string Session, CaValue Search, int Flags, CaValueUsedFields FieldsToLoad, SearchParameters SearchParams, object userState) {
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
        public bool SaveTab(string Session, CaValue[] DataTab, int Flags, CaValueUsedFields FieldsToSave, out string[] KeyTab, out Message[] Messages) {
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
        public System.IAsyncResult BeginSaveTab(string Session, CaValue[] DataTab, int Flags, CaValueUsedFields FieldsToSave, System.AsyncCallback callback, object asyncState) {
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
        public void SaveTabAsync(string Session, CaValue[] DataTab, int Flags, CaValueUsedFields FieldsToSave) {
            this.SaveTabAsync(Session, DataTab, Flags, FieldsToSave, null);
        }
        
        /// <remarks/>
        public void SaveTabAsync(string Session, CaValue[] DataTab, int Flags, CaValueUsedFields FieldsToSave, object userState) {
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
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/Save", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool Save(string Session, CaValue Data, int Flags, CaValueUsedFields FieldsToSave, out string Key, out Message[] Messages) {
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
        public System.IAsyncResult BeginSave(string Session, CaValue Data, int Flags, CaValueUsedFields FieldsToSave, System.AsyncCallback callback, object asyncState) {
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
        public void SaveAsync(string Session, CaValue Data, int Flags, CaValueUsedFields FieldsToSave) {
            this.SaveAsync(Session, Data, Flags, FieldsToSave, null);
        }
        
        /// <remarks/>
        public void SaveAsync(string Session, CaValue Data, int Flags, CaValueUsedFields FieldsToSave, object userState) {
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
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public class CaValue : ServiceData {
        
        private System.DateTime businessYearField;
        
        private bool businessYearFieldSpecified;
        
        private int planningField;
        
        private bool planningFieldSpecified;
        
        private string valueCharacterField;
        
        private string costElementField;
        
        private string costElementTypeField;
        
        private string measureUnitField;
        
        private string costCenterField;
        
        private string vsCostCenterField;
        
        private string costObjectField;
        
        private string vsCostObjectField;
        
        private string dimension3Field;
        
        private string vsDimension3Field;
        
        private string dimension4Field;
        
        private string vsDimension4Field;
        
        private string dimension5Field;
        
        private string vsDimension5Field;
        
        private string dimension6Field;
        
        private string vsDimension6Field;
        
        private string dimension7Field;
        
        private string vsDimension7Field;
        
        private string dimension8Field;
        
        private string vsDimension8Field;
        
        private decimal totalField;
        
        private bool totalFieldSpecified;
        
        private decimal bYPeriod01Field;
        
        private bool bYPeriod01FieldSpecified;
        
        private decimal bYPeriod02Field;
        
        private bool bYPeriod02FieldSpecified;
        
        private decimal bYPeriod03Field;
        
        private bool bYPeriod03FieldSpecified;
        
        private decimal bYPeriod04Field;
        
        private bool bYPeriod04FieldSpecified;
        
        private decimal bYPeriod05Field;
        
        private bool bYPeriod05FieldSpecified;
        
        private decimal bYPeriod06Field;
        
        private bool bYPeriod06FieldSpecified;
        
        private decimal bYPeriod07Field;
        
        private bool bYPeriod07FieldSpecified;
        
        private decimal bYPeriod08Field;
        
        private bool bYPeriod08FieldSpecified;
        
        private decimal bYPeriod09Field;
        
        private bool bYPeriod09FieldSpecified;
        
        private decimal bYPeriod10Field;
        
        private bool bYPeriod10FieldSpecified;
        
        private decimal bYPeriod11Field;
        
        private bool bYPeriod11FieldSpecified;
        
        private decimal bYPeriod12Field;
        
        private bool bYPeriod12FieldSpecified;
        
        private decimal bYPeriod13Field;
        
        private bool bYPeriod13FieldSpecified;
        
        private decimal bYPeriod14Field;
        
        private bool bYPeriod14FieldSpecified;
        
        /// <remarks/>
        public System.DateTime BusinessYear {
            get {
                return this.businessYearField;
            }
            set {
                this.businessYearField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BusinessYearSpecified {
            get {
                return this.businessYearFieldSpecified;
            }
            set {
                this.businessYearFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int Planning {
            get {
                return this.planningField;
            }
            set {
                this.planningField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PlanningSpecified {
            get {
                return this.planningFieldSpecified;
            }
            set {
                this.planningFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string ValueCharacter {
            get {
                return this.valueCharacterField;
            }
            set {
                this.valueCharacterField = value;
            }
        }
        
        /// <remarks/>
        public string CostElement {
            get {
                return this.costElementField;
            }
            set {
                this.costElementField = value;
            }
        }
        
        /// <remarks/>
        public string CostElementType {
            get {
                return this.costElementTypeField;
            }
            set {
                this.costElementTypeField = value;
            }
        }
        
        /// <remarks/>
        public string MeasureUnit {
            get {
                return this.measureUnitField;
            }
            set {
                this.measureUnitField = value;
            }
        }
        
        /// <remarks/>
        public string CostCenter {
            get {
                return this.costCenterField;
            }
            set {
                this.costCenterField = value;
            }
        }
        
        /// <remarks/>
        public string VsCostCenter {
            get {
                return this.vsCostCenterField;
            }
            set {
                this.vsCostCenterField = value;
            }
        }
        
        /// <remarks/>
        public string CostObject {
            get {
                return this.costObjectField;
            }
            set {
                this.costObjectField = value;
            }
        }
        
        /// <remarks/>
        public string VsCostObject {
            get {
                return this.vsCostObjectField;
            }
            set {
                this.vsCostObjectField = value;
            }
        }
        
        /// <remarks/>
        public string Dimension3 {
            get {
                return this.dimension3Field;
            }
            set {
                this.dimension3Field = value;
            }
        }
        
        /// <remarks/>
        public string VsDimension3 {
            get {
                return this.vsDimension3Field;
            }
            set {
                this.vsDimension3Field = value;
            }
        }
        
        /// <remarks/>
        public string Dimension4 {
            get {
                return this.dimension4Field;
            }
            set {
                this.dimension4Field = value;
            }
        }
        
        /// <remarks/>
        public string VsDimension4 {
            get {
                return this.vsDimension4Field;
            }
            set {
                this.vsDimension4Field = value;
            }
        }
        
        /// <remarks/>
        public string Dimension5 {
            get {
                return this.dimension5Field;
            }
            set {
                this.dimension5Field = value;
            }
        }
        
        /// <remarks/>
        public string VsDimension5 {
            get {
                return this.vsDimension5Field;
            }
            set {
                this.vsDimension5Field = value;
            }
        }
        
        /// <remarks/>
        public string Dimension6 {
            get {
                return this.dimension6Field;
            }
            set {
                this.dimension6Field = value;
            }
        }
        
        /// <remarks/>
        public string VsDimension6 {
            get {
                return this.vsDimension6Field;
            }
            set {
                this.vsDimension6Field = value;
            }
        }
        
        /// <remarks/>
        public string Dimension7 {
            get {
                return this.dimension7Field;
            }
            set {
                this.dimension7Field = value;
            }
        }
        
        /// <remarks/>
        public string VsDimension7 {
            get {
                return this.vsDimension7Field;
            }
            set {
                this.vsDimension7Field = value;
            }
        }
        
        /// <remarks/>
        public string Dimension8 {
            get {
                return this.dimension8Field;
            }
            set {
                this.dimension8Field = value;
            }
        }
        
        /// <remarks/>
        public string VsDimension8 {
            get {
                return this.vsDimension8Field;
            }
            set {
                this.vsDimension8Field = value;
            }
        }
        
        /// <remarks/>
        public decimal Total {
            get {
                return this.totalField;
            }
            set {
                this.totalField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TotalSpecified {
            get {
                return this.totalFieldSpecified;
            }
            set {
                this.totalFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal BYPeriod01 {
            get {
                return this.bYPeriod01Field;
            }
            set {
                this.bYPeriod01Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BYPeriod01Specified {
            get {
                return this.bYPeriod01FieldSpecified;
            }
            set {
                this.bYPeriod01FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal BYPeriod02 {
            get {
                return this.bYPeriod02Field;
            }
            set {
                this.bYPeriod02Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BYPeriod02Specified {
            get {
                return this.bYPeriod02FieldSpecified;
            }
            set {
                this.bYPeriod02FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal BYPeriod03 {
            get {
                return this.bYPeriod03Field;
            }
            set {
                this.bYPeriod03Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BYPeriod03Specified {
            get {
                return this.bYPeriod03FieldSpecified;
            }
            set {
                this.bYPeriod03FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal BYPeriod04 {
            get {
                return this.bYPeriod04Field;
            }
            set {
                this.bYPeriod04Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BYPeriod04Specified {
            get {
                return this.bYPeriod04FieldSpecified;
            }
            set {
                this.bYPeriod04FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal BYPeriod05 {
            get {
                return this.bYPeriod05Field;
            }
            set {
                this.bYPeriod05Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BYPeriod05Specified {
            get {
                return this.bYPeriod05FieldSpecified;
            }
            set {
                this.bYPeriod05FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal BYPeriod06 {
            get {
                return this.bYPeriod06Field;
            }
            set {
                this.bYPeriod06Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BYPeriod06Specified {
            get {
                return this.bYPeriod06FieldSpecified;
            }
            set {
                this.bYPeriod06FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal BYPeriod07 {
            get {
                return this.bYPeriod07Field;
            }
            set {
                this.bYPeriod07Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BYPeriod07Specified {
            get {
                return this.bYPeriod07FieldSpecified;
            }
            set {
                this.bYPeriod07FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal BYPeriod08 {
            get {
                return this.bYPeriod08Field;
            }
            set {
                this.bYPeriod08Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BYPeriod08Specified {
            get {
                return this.bYPeriod08FieldSpecified;
            }
            set {
                this.bYPeriod08FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal BYPeriod09 {
            get {
                return this.bYPeriod09Field;
            }
            set {
                this.bYPeriod09Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BYPeriod09Specified {
            get {
                return this.bYPeriod09FieldSpecified;
            }
            set {
                this.bYPeriod09FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal BYPeriod10 {
            get {
                return this.bYPeriod10Field;
            }
            set {
                this.bYPeriod10Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BYPeriod10Specified {
            get {
                return this.bYPeriod10FieldSpecified;
            }
            set {
                this.bYPeriod10FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal BYPeriod11 {
            get {
                return this.bYPeriod11Field;
            }
            set {
                this.bYPeriod11Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BYPeriod11Specified {
            get {
                return this.bYPeriod11FieldSpecified;
            }
            set {
                this.bYPeriod11FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal BYPeriod12 {
            get {
                return this.bYPeriod12Field;
            }
            set {
                this.bYPeriod12Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BYPeriod12Specified {
            get {
                return this.bYPeriod12FieldSpecified;
            }
            set {
                this.bYPeriod12FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal BYPeriod13 {
            get {
                return this.bYPeriod13Field;
            }
            set {
                this.bYPeriod13Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BYPeriod13Specified {
            get {
                return this.bYPeriod13FieldSpecified;
            }
            set {
                this.bYPeriod13FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal BYPeriod14 {
            get {
                return this.bYPeriod14Field;
            }
            set {
                this.bYPeriod14Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BYPeriod14Specified {
            get {
                return this.bYPeriod14FieldSpecified;
            }
            set {
                this.bYPeriod14FieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CaValue))]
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
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CaValueUsedFields))]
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
