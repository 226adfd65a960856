namespace valreza.Jalretor.WebServiceClients.JalretorCostObject {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="CostObjectServiceSoap", Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceData))]
    public partial class CostObjectService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback LoadTabOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveTabOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        public CostObjectService() {
            this.Url = "http://server.example/Produktiv/Rechnungswesen/services/WS7COb/CostObjectService.asmx";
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
        public CostObject[] LoadTab(string Session, CostObject Search, int Flags, CostObjectUsedFields FieldsToLoad, SearchParameters SearchParams, out Message[] Messages) {
            object[] results = this.Invoke("LoadTab", new object[] {
                        Session,
                        Search,
                        Flags,
                        FieldsToLoad,
                        SearchParams});
            Messages = ((Message[])(results[1]));
            return ((CostObject[])(results[0]));
        }
        
        public System.IAsyncResult BeginLoadTab(string Session, CostObject Search, int Flags, CostObjectUsedFields FieldsToLoad, SearchParameters SearchParams, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadTab", new object[] {
                        Session,
                        Search,
                        Flags,
                        FieldsToLoad,
                        SearchParams}, callback, asyncState);
        }
        
        public CostObject[] EndLoadTab(System.IAsyncResult asyncResult, out Message[] Messages) {
            object[] results = this.EndInvoke(asyncResult);
            Messages = ((Message[])(results[1]));
            return ((CostObject[])(results[0]));
        }
        
        public void LoadTabAsync(string Session, CostObject Search, int Flags, CostObjectUsedFields FieldsToLoad, SearchParameters SearchParams) {
            this.LoadTabAsync(Session, Search, Flags, FieldsToLoad, SearchParams, null);
        }
        
        public void LoadTabAsync(string Session, CostObject Search, int Flags, CostObjectUsedFields FieldsToLoad, SearchParameters SearchParams, object userState) {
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
        public bool SaveTab(string Session, CostObject[] DataTab, int Flags, CostObjectUsedFields FieldsToSave, out string[] KeyTab, out Message[] Messages) {
            object[] results = this.Invoke("SaveTab", new object[] {
                        Session,
                        DataTab,
                        Flags,
                        FieldsToSave});
            KeyTab = ((string[])(results[1]));
            Messages = ((Message[])(results[2]));
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginSaveTab(string Session, CostObject[] DataTab, int Flags, CostObjectUsedFields FieldsToSave, System.AsyncCallback callback, object asyncState) {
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
        
        public void SaveTabAsync(string Session, CostObject[] DataTab, int Flags, CostObjectUsedFields FieldsToSave) {
            this.SaveTabAsync(Session, DataTab, Flags, FieldsToSave, null);
        }
        
        public void SaveTabAsync(string Session, CostObject[] DataTab, int Flags, CostObjectUsedFields FieldsToSave, object userState) {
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
        public CostObject Load(string Session, string Key, int Flags, CostObjectUsedFields FieldsToLoad, out Message[] Messages) {
            object[] results = this.Invoke("Load", new object[] {
                        Session,
                        Key,
                        Flags,
                        FieldsToLoad});
            Messages = ((Message[])(results[1]));
            return ((CostObject)(results[0]));
        }
        
        public System.IAsyncResult BeginLoad(string Session, string Key, int Flags, CostObjectUsedFields FieldsToLoad, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Load", new object[] {
                        Session,
                        Key,
                        Flags,
                        FieldsToLoad}, callback, asyncState);
        }
        
        public CostObject EndLoad(System.IAsyncResult asyncResult, out Message[] Messages) {
            object[] results = this.EndInvoke(asyncResult);
            Messages = ((Message[])(results[1]));
            return ((CostObject)(results[0]));
        }
        
        public void LoadAsync(string Session, string Key, int Flags, CostObjectUsedFields FieldsToLoad) {
            this.LoadAsync(Session, Key, Flags, FieldsToLoad, null);
        }
        
        public void LoadAsync(string Session, string Key, int Flags, CostObjectUsedFields FieldsToLoad, object userState) {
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
        public bool Save(string Session, CostObject Data, int Flags, CostObjectUsedFields FieldsToSave, out string Key, out Message[] Messages) {
            object[] results = this.Invoke("Save", new object[] {
                        Session,
                        Data,
                        Flags,
                        FieldsToSave});
            Key = ((string)(results[1]));
            Messages = ((Message[])(results[2]));
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginSave(string Session, CostObject Data, int Flags, CostObjectUsedFields FieldsToSave, System.AsyncCallback callback, object asyncState) {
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
        
        public void SaveAsync(string Session, CostObject Data, int Flags, CostObjectUsedFields FieldsToSave) {
            this.SaveAsync(Session, Data, Flags, FieldsToSave, null);
        }
        
        public void SaveAsync(string Session, CostObject Data, int Flags, CostObjectUsedFields FieldsToSave, object userState) {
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class CostObject : LikeCostObject {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CostObject))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class LikeCostObject : CaDimension {
        
        private string costObjectAreaField;
        
        private string costObjectArea_TextField;
        
        private int mUnitField;
        
        private bool mUnitFieldSpecified;
        
        private int mUnitSalesField;
        
        private bool mUnitSalesFieldSpecified;
        
        private string quantityUnitField;
        
        private string quantityUnit_TextField;
        
        private string associatedSBU1Field;
        
        private string associatedSBU1_TextField;
        
        private string associatedSBU2Field;
        
        private string associatedSBU2_TextField;
        
        private string associatedSBUField;
        
        private string noteField;
        
        private string costObjectTypeField;
        
        private int area1Field;
        
        private bool area1FieldSpecified;
        
        private string area1_TextField;
        
        private int area2Field;
        
        private bool area2FieldSpecified;
        
        private string area2_TextField;
        
        private int area3Field;
        
        private bool area3FieldSpecified;
        
        private string area3_TextField;
        
        private int area4Field;
        
        private bool area4FieldSpecified;
        
        private string area4_TextField;
        
        private int area5Field;
        
        private bool area5FieldSpecified;
        
        private string area5_TextField;
        
        private string customerField;
        
        private CCeCObAssociatedSBU[] associatedSBUsTabField;
        
        private CaQuantity[] quantitiesTabField;
        
        private CaQuantity[] utilizationsTabField;
        
        private CaQuantity[] salesQuantitiesTabField;
        
        public string CostObjectArea {
            get {
                return this.costObjectAreaField;
            }
            set {
                this.costObjectAreaField = value;
            }
        }
        
        public string CostObjectArea_Text {
            get {
                return this.costObjectArea_TextField;
            }
            set {
                this.costObjectArea_TextField = value;
            }
        }
        
        public int MUnit {
            get {
                return this.mUnitField;
            }
            set {
                this.mUnitField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MUnitSpecified {
            get {
                return this.mUnitFieldSpecified;
            }
            set {
                this.mUnitFieldSpecified = value;
            }
        }
        
        public int MUnitSales {
            get {
                return this.mUnitSalesField;
            }
            set {
                this.mUnitSalesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MUnitSalesSpecified {
            get {
                return this.mUnitSalesFieldSpecified;
            }
            set {
                this.mUnitSalesFieldSpecified = value;
            }
        }
        
        public string QuantityUnit {
            get {
                return this.quantityUnitField;
            }
            set {
                this.quantityUnitField = value;
            }
        }
        
        public string QuantityUnit_Text {
            get {
                return this.quantityUnit_TextField;
            }
            set {
                this.quantityUnit_TextField = value;
            }
        }
        
        public string AssociatedSBU1 {
            get {
                return this.associatedSBU1Field;
            }
            set {
                this.associatedSBU1Field = value;
            }
        }
        
        public string AssociatedSBU1_Text {
            get {
                return this.associatedSBU1_TextField;
            }
            set {
                this.associatedSBU1_TextField = value;
            }
        }
        
        public string AssociatedSBU2 {
            get {
                return this.associatedSBU2Field;
            }
            set {
                this.associatedSBU2Field = value;
            }
        }
        
        public string AssociatedSBU2_Text {
            get {
                return this.associatedSBU2_TextField;
            }
            set {
                this.associatedSBU2_TextField = value;
            }
        }
        
        public string AssociatedSBU {
            get {
                return this.associatedSBUField;
            }
            set {
                this.associatedSBUField = value;
            }
        }
        
        public string Note {
            get {
                return this.noteField;
            }
            set {
                this.noteField = value;
            }
        }
        
        public string CostObjectType {
            get {
                return this.costObjectTypeField;
            }
            set {
                this.costObjectTypeField = value;
            }
        }
        
        public int Area1 {
            get {
                return this.area1Field;
            }
            set {
                this.area1Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Area1Specified {
            get {
                return this.area1FieldSpecified;
            }
            set {
                this.area1FieldSpecified = value;
            }
        }
        
        public string Area1_Text {
            get {
                return this.area1_TextField;
            }
            set {
                this.area1_TextField = value;
            }
        }
        
        public int Area2 {
            get {
                return this.area2Field;
            }
            set {
                this.area2Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Area2Specified {
            get {
                return this.area2FieldSpecified;
            }
            set {
                this.area2FieldSpecified = value;
            }
        }
        
        public string Area2_Text {
            get {
                return this.area2_TextField;
            }
            set {
                this.area2_TextField = value;
            }
        }
        
        public int Area3 {
            get {
                return this.area3Field;
            }
            set {
                this.area3Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Area3Specified {
            get {
                return this.area3FieldSpecified;
            }
            set {
                this.area3FieldSpecified = value;
            }
        }
        
        public string Area3_Text {
            get {
                return this.area3_TextField;
            }
            set {
                this.area3_TextField = value;
            }
        }
        
        public int Area4 {
            get {
                return this.area4Field;
            }
            set {
                this.area4Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Area4Specified {
            get {
                return this.area4FieldSpecified;
            }
            set {
                this.area4FieldSpecified = value;
            }
        }
        
        public string Area4_Text {
            get {
                return this.area4_TextField;
            }
            set {
                this.area4_TextField = value;
            }
        }
        
        public int Area5 {
            get {
                return this.area5Field;
            }
            set {
                this.area5Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Area5Specified {
            get {
                return this.area5FieldSpecified;
            }
            set {
                this.area5FieldSpecified = value;
            }
        }
        
        public string Area5_Text {
            get {
                return this.area5_TextField;
            }
            set {
                this.area5_TextField = value;
            }
        }
        
        public string Customer {
            get {
                return this.customerField;
            }
            set {
                this.customerField = value;
            }
        }
        
        public CCeCObAssociatedSBU[] AssociatedSBUsTab {
            get {
                return this.associatedSBUsTabField;
            }
            set {
                this.associatedSBUsTabField = value;
            }
        }
        
        public CaQuantity[] QuantitiesTab {
            get {
                return this.quantitiesTabField;
            }
            set {
                this.quantitiesTabField = value;
            }
        }
        
        public CaQuantity[] UtilizationsTab {
            get {
                return this.utilizationsTabField;
            }
            set {
                this.utilizationsTabField = value;
            }
        }
        
        public CaQuantity[] SalesQuantitiesTab {
            get {
                return this.salesQuantitiesTabField;
            }
            set {
                this.salesQuantitiesTabField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class CCeCObAssociatedSBU : ServiceData {
        
        private string cCeCObField;
        
        private string fromPeriodField;
        
        private string associatedSBU1Field;
        
        private string associatedSBU2Field;
        
        public string CCeCOb {
            get {
                return this.cCeCObField;
            }
            set {
                this.cCeCObField = value;
            }
        }
        
        public string FromPeriod {
            get {
                return this.fromPeriodField;
            }
            set {
                this.fromPeriodField = value;
            }
        }
        
        public string AssociatedSBU1 {
            get {
                return this.associatedSBU1Field;
            }
            set {
                this.associatedSBU1Field = value;
            }
        }
        
        public string AssociatedSBU2 {
            get {
                return this.associatedSBU2Field;
            }
            set {
                this.associatedSBU2Field = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CaQuantity))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CCeCObAssociatedSBU))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CaDimension))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LikeCostObject))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CostObject))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public abstract partial class ServiceData {
        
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
    public partial class AddedField {
        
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
    public partial class Message {
        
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
    public partial class SearchParameters {
        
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
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CaDimensionUsedFields))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LikeCostObjectUsedFields))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CostObjectUsedFields))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class ServiceDataUsedFields {
        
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
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LikeCostObjectUsedFields))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CostObjectUsedFields))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class CaDimensionUsedFields : ServiceDataUsedFields {
        
        private string userNumberField;
        
        private string designationField;
        
        private string designation2Field;
        
        private string responsibleField;
        
        private string matchcodeField;
        
        private string dimensionField;
        
        private string seasonFactorsField;
        
        private string deleteRegisteredField;
        
        private string postBlockedField;
        
        private string validFromField;
        
        private string validToField;
        
        private string lineControlField;
        
        private string rightField;
        
        private string statisticalField;
        
        private string changeDateField;
        
        private string changedByField;
        
        private string versionField;
        
        private string groupObjectField;
        
        private string indivDifferenceField;

        public string UserNumber {
            get {
                return this.userNumberField;
            }
            set {
                this.userNumberField = value;
            }
        }
        
        public string Designation {
            get {
                return this.designationField;
            }
            set {
                this.designationField = value;
            }
        }
        
        public string Designation2 {
            get {
                return this.designation2Field;
            }
            set {
                this.designation2Field = value;
            }
        }
        
        public string Responsible {
            get {
                return this.responsibleField;
            }
            set {
                this.responsibleField = value;
            }
        }
        
        public string Matchcode {
            get {
                return this.matchcodeField;
            }
            set {
                this.matchcodeField = value;
            }
        }
        
        public string Dimension {
            get {
                return this.dimensionField;
            }
            set {
                this.dimensionField = value;
            }
        }
        
        public string SeasonFactors {
            get {
                return this.seasonFactorsField;
            }
            set {
                this.seasonFactorsField = value;
            }
        }
        
        public string DeleteRegistered {
            get {
                return this.deleteRegisteredField;
            }
            set {
                this.deleteRegisteredField = value;
            }
        }
        
        public string PostBlocked {
            get {
                return this.postBlockedField;
            }
            set {
                this.postBlockedField = value;
            }
        }
        
        public string ValidFrom {
            get {
                return this.validFromField;
            }
            set {
                this.validFromField = value;
            }
        }
        
        public string ValidTo {
            get {
                return this.validToField;
            }
            set {
                this.validToField = value;
            }
        }
        
        public string LineControl {
            get {
                return this.lineControlField;
            }
            set {
                this.lineControlField = value;
            }
        }
        
        public string Right {
            get {
                return this.rightField;
            }
            set {
                this.rightField = value;
            }
        }
        
        public string Statistical {
            get {
                return this.statisticalField;
            }
            set {
                this.statisticalField = value;
            }
        }
        
        public string ChangeDate {
            get {
                return this.changeDateField;
            }
            set {
                this.changeDateField = value;
            }
        }
        
        public string ChangedBy {
            get {
                return this.changedByField;
            }
            set {
                this.changedByField = value;
            }
        }
        
        public string Version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
        
        public string GroupObject {
            get {
                return this.groupObjectField;
            }
            set {
                this.groupObjectField = value;
            }
        }
        
        public string IndivDifference {
            get {
                return this.indivDifferenceField;
            }
            set {
                this.indivDifferenceField = value;
            }
        }
    }
}
