using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace valreza.Jalretor.WebServiceClients.JalretorBank {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="BankServiceSoap", Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceDataUsedFields))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceData))]
    public class BankService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback SaveOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveTabOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        /// <remarks/>
        public BankService() {
            this.Url = "http://accounting-host.example/Produktiv/Rechnungswesen/services/WS3Base/BankService.asmx";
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
        public event SaveCompletedEventHandler SaveCompleted;
        
        /// <remarks/>
        public event SaveTabCompletedEventHandler SaveTabCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/Save", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool Save(string session, Bank data, int flags, BankUsedFields fields_to_save, out string key, out Message[] messages) {
            object[] results = this.Invoke("Save", new object[] {
                        session,
                        data,
                        flags,
                        fields_to_save});
            key = ((string)(results[1]));
            messages = ((Message[])(results[2]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginSave(string session, Bank data, int flags, BankUsedFields fields_to_save, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Save", new object[] {
                        session,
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
        public void SaveAsync(string session, Bank data, int flags, BankUsedFields fields_to_save) {
            this.SaveAsync(session, data, flags, fields_to_save, null);
        }
        
        /// <remarks/>
        public void SaveAsync(string session, Bank data, int flags, BankUsedFields fields_to_save, object userState) {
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
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/SaveTab", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SaveTab(string session, Bank[] dataTab, int flags, BankUsedFields fields_to_save, out string[] keyTab, out Message[] messages) {
            object[] results = this.Invoke("SaveTab", new object[] {
                        session,
                        dataTab,
                        flags,
                        fields_to_save});
            keyTab = ((string[])(results[1]));
            messages = ((Message[])(results[2]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginSaveTab(string session, Bank[] dataTab, int flags, BankUsedFields fields_to_save, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SaveTab", new object[] {
                        session,
                        dataTab,
                        flags,
                        fields_to_save}, callback, asyncState);
        }
        
        /// <remarks/>
        public bool EndSaveTab(System.IAsyncResult asyncResult, out string[] keyTab, out Message[] messages) {
            object[] results = this.EndInvoke(asyncResult);
            keyTab = ((string[])(results[1]));
            messages = ((Message[])(results[2]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void SaveTabAsync(string session, Bank[] dataTab, int flags, BankUsedFields fields_to_save) {
            this.SaveTabAsync(session, dataTab, flags, fields_to_save, null);
        }
        
        /// <remarks/>
        public void SaveTabAsync(string session, Bank[] dataTab, int flags, BankUsedFields fields_to_save, object userState) {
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
    
    [System.Serializable()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MasterdataUsedFields))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BankUsedFields))]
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
    
    [System.Serializable()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Masterdata))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Bank))]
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
    
    [System.Serializable()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Bank))]
    public class Masterdata : ServiceData {
    }
    
    [System.Serializable()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public class Bank : Masterdata {
        
        private int bankSortingCodeField;
        
        private bool bankSortingCodeFieldSpecified;
        
        private string designationField;
        
        private string sWIFT_AddField;
        
        private string name1Field;
        
        private string name2Field;
        
        private string streetField;
        
        private string townField;
        
        private int countryField;
        
        private bool countryFieldSpecified;
        
        private string countryIDField;
        
        private int stateField;
        
        private bool stateFieldSpecified;
        
        private int bankIDField;
        
        private bool bankIDFieldSpecified;
        
        private string branchField;
        
        private System.DateTime changeDateField;
        
        private bool changeDateFieldSpecified;
        
        private string changedByField;
        
        /// <remarks/>
        public int BankSortingCode {
            get {
                return this.bankSortingCodeField;
            }
            set {
                this.bankSortingCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BankSortingCodeSpecified {
            get {
                return this.bankSortingCodeFieldSpecified;
            }
            set {
                this.bankSortingCodeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string Designation {
            get {
                return this.designationField;
            }
            set {
                this.designationField = value;
            }
        }
        
        /// <remarks/>
        public string SWIFT_Add {
            get {
                return this.sWIFT_AddField;
            }
            set {
                this.sWIFT_AddField = value;
            }
        }
        
        /// <remarks/>
        public string Name1 {
            get {
                return this.name1Field;
            }
            set {
                this.name1Field = value;
            }
        }
        
        /// <remarks/>
        public string Name2 {
            get {
                return this.name2Field;
            }
            set {
                this.name2Field = value;
            }
        }
        
        /// <remarks/>
        public string Street {
            get {
                return this.streetField;
            }
            set {
                this.streetField = value;
            }
        }
        
        /// <remarks/>
        public string Town {
            get {
                return this.townField;
            }
            set {
                this.townField = value;
            }
        }
        
        /// <remarks/>
        public int Country {
            get {
                return this.countryField;
            }
            set {
                this.countryField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CountrySpecified {
            get {
                return this.countryFieldSpecified;
            }
            set {
                this.countryFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string CountryID {
            get {
                return this.countryIDField;
            }
            set {
                this.countryIDField = value;
            }
        }
        
        /// <remarks/>
        public int State {
            get {
                return this.stateField;
            }
            set {
                this.stateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StateSpecified {
            get {
                return this.stateFieldSpecified;
            }
            set {
                this.stateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int BankID {
            get {
                return this.bankIDField;
            }
            set {
                this.bankIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BankIDSpecified {
            get {
                return this.bankIDFieldSpecified;
            }
            set {
                this.bankIDFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string Branch {
            get {
                return this.branchField;
            }
            set {
                this.branchField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime ChangeDate {
            get {
                return this.changeDateField;
            }
            set {
                this.changeDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ChangeDateSpecified {
            get {
                return this.changeDateFieldSpecified;
            }
            set {
                this.changeDateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string ChangedBy {
            get {
                return this.changedByField;
            }
            set {
                this.changedByField = value;
            }
        }
    }
    
    [System.Serializable()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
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
    
    [System.Serializable()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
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
    
    [System.Serializable()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BankUsedFields))]
    public class MasterdataUsedFields : ServiceDataUsedFields {
    }
}
