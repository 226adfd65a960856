using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace valreza.Jalretor.WebServiceClients.JalretorAdvice
{

/// <remarks/>
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(AdviceUsedFields))]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1590.0")]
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
[System.SerializableAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1590.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
public class AdviceUsedFields : ServiceDataUsedFields {
    
    private string typeField;
    
    private string adviceNumberField;
    
    private string adviceDateField;
    
    private string amountField;
    
    private string incompleteField;
    
    private string adviceItemTabField;
    
    /// <remarks/>
    public string Type {
        get {
            return this.typeField;
        }
        set {
            this.typeField = value;
        }
    }
    
    /// <remarks/>
    public string AdviceNumber {
        get {
            return this.adviceNumberField;
        }
        set {
            this.adviceNumberField = value;
        }
    }
    
    /// <remarks/>
    public string AdviceDate {
        get {
            return this.adviceDateField;
        }
        set {
            this.adviceDateField = value;
        }
    }
    
    /// <remarks/>
    public string Amount {
        get {
            return this.amountField;
        }
        set {
            this.amountField = value;
        }
    }
    
    /// <remarks/>
    public string Incomplete {
        get {
            return this.incompleteField;
        }
        set {
            this.incompleteField = value;
        }
    }
    
    /// <remarks/>
    public string AdviceItemTab {
        get {
            return this.adviceItemTabField;
        }
        set {
            this.adviceItemTabField = value;
        }
    }
}

/// <remarks/>
[System.SerializableAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1590.0")]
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
[System.SerializableAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1590.0")]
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
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1590.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Web.Services.WebServiceBindingAttribute(Name="AdviceServiceSoap", Namespace="http://jalretor-software/webservices/")]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceData))]
public class AdviceService : System.Web.Services.Protocols.SoapHttpClientProtocol {
    
    private System.Threading.SendOrPostCallback LoadOperationCompleted;
    
    private System.Threading.SendOrPostCallback LoadTabOperationCompleted;
    
    private System.Threading.SendOrPostCallback SaveOperationCompleted;
    
    private System.Threading.SendOrPostCallback SaveTabOperationCompleted;
    
    private bool useDefaultCredentialsSetExplicitly;
    
    /// <remarks/>
    public AdviceService() {
        this.Url = "http://erp-server.example/Produktiv/Rechnungswesen/services/WS3OI/AdviceService.asmx";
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
    public event LoadCompletedEventHandler LoadCompleted;
    
    /// <remarks/>
    public event LoadTabCompletedEventHandler LoadTabCompleted;
    
    /// <remarks/>
    public event SaveCompletedEventHandler SaveCompleted;
    
    /// <remarks/>
    public event SaveTabCompletedEventHandler SaveTabCompleted;
    
    /// <remarks/>
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/Load", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public Advice Load(string Session, string Key, int flags, AdviceUsedFields fields_to_load, out Message[] Messages) {
        object[] results = this.Invoke("Load", new object[] {
                    Session,
                    Key,
                    flags,
                    fields_to_load});
        Messages = ((Message[])(results[1]));
        return ((Advice)(results[0]));
    }
    
    /// <remarks/>
    public System.IAsyncResult BeginLoad(string Session, string Key, int flags, AdviceUsedFields fields_to_load, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("Load", new object[] {
                    Session,
                    Key,
                    flags,
                    fields_to_load}, callback, asyncState);
    }
    
    /// <remarks/>
    public Advice EndLoad(System.IAsyncResult asyncResult, out Message[] Messages) {
        object[] results = this.EndInvoke(asyncResult);
        Messages = ((Message[])(results[1]));
        return ((Advice)(results[0]));
    }
    
    /// <remarks/>
    public void LoadAsync(string Session, string Key, int flags, AdviceUsedFields fields_to_load) {
        this.LoadAsync(Session, Key, flags, fields_to_load, null);
    }
    
    /// <remarks/>
    public void LoadAsync(string Session, string Key, int flags, AdviceUsedFields fields_to_load, object userState) {
        if ((this.LoadOperationCompleted == null)) {
            this.LoadOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLoadOperationCompleted);
        }
        this.InvokeAsync("Load", new object[] {
                    Session,
                    Key,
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
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/LoadTab", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public Advice[] LoadTab(string Session, Advice Search, int flags, AdviceUsedFields fields_to_load, SearchParameters SearchParameters, out Message[] Messages) {
        object[] results = this.Invoke("LoadTab", new object[] {
                    Session,
                    Search,
                    flags,
                    fields_to_load,
                    SearchParameters});
        Messages = ((Message[])(results[1]));
        return ((Advice[])(results[0]));
    }
    
    /// <remarks/>
    public System.IAsyncResult BeginLoadTab(string Session, Advice Search, int flags, AdviceUsedFields fields_to_load, SearchParameters SearchParameters, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("LoadTab", new object[] {
                    Session,
                    Search,
                    flags,
                    fields_to_load,
                    SearchParameters}, callback, asyncState);
    }
    
    /// <remarks/>
    public Advice[] EndLoadTab(System.IAsyncResult asyncResult, out Message[] Messages) {
        object[] results = this.EndInvoke(asyncResult);
        Messages = ((Message[])(results[1]));
        return ((Advice[])(results[0]));
    }
    
    /// <remarks/>
    public void LoadTabAsync(string Session, Advice Search, int flags, AdviceUsedFields fields_to_load, SearchParameters SearchParameters) {
        this.LoadTabAsync(Session, Search, flags, fields_to_load, SearchParameters, null);
    }
    
    /// <remarks/>
    public void LoadTabAsync(string Session, Advice Search, int flags, AdviceUsedFields fields_to_load, SearchParameters SearchParameters, object userState) {
        if ((this.LoadTabOperationCompleted == null)) {
            this.LoadTabOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLoadTabOperationCompleted);
        }
        this.InvokeAsync("LoadTab", new object[] {
                    Session,
                    Search,
                    flags,
                    fields_to_load,
                    SearchParameters}, this.LoadTabOperationCompleted, userState);
    }
    
    private void OnLoadTabOperationCompleted(object arg) {
        if ((this.LoadTabCompleted != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.LoadTabCompleted(this, new LoadTabCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    /// <remarks/>
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/Save", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public bool Save(string Session, Advice Data, int flags, AdviceUsedFields fields_to_save, out string Key, out Message[] Messages) {
        object[] results = this.Invoke("Save", new object[] {
                    Session,
                    Data,
                    flags,
                    fields_to_save});
        Key = ((string)(results[1]));
        Messages = ((Message[])(results[2]));
        return ((bool)(results[0]));
    }
    
    /// <remarks/>
    public System.IAsyncResult BeginSave(string Session, Advice Data, int flags, AdviceUsedFields fields_to_save, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("Save", new object[] {
                    Session,
                    Data,
                    flags,
                    fields_to_save}, callback, asyncState);
    }
    
    /// <remarks/>
    public bool EndSave(System.IAsyncResult asyncResult, out string Key, out Message[] Messages) {
        object[] results = this.EndInvoke(asyncResult);
        Key = ((string)(results[1]));
        Messages = ((Message[])(results[2]));
        return ((bool)(results[0]));
    }
    
    /// <remarks/>
    public void SaveAsync(string Session, Advice Data, int flags, AdviceUsedFields fields_to_save) {
        this.SaveAsync(Session, Data, flags, fields_to_save, null);
    }
    
    /// <remarks/>
    public void SaveAsync(string Session, Advice Data, int flags, AdviceUsedFields fields_to_save, object userState) {
        if ((this.SaveOperationCompleted == null)) {
            this.SaveOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSaveOperationCompleted);
        }
        this.InvokeAsync("Save", new object[] {
                    Session,
                    Data,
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
    public bool SaveTab(string Session, Advice[] Data, int flags, AdviceUsedFields fields_to_save, out string[] KeyTab, out Message[] Messages) {
        object[] results = this.Invoke("SaveTab", new object[] {
                    Session,
                    Data,
                    flags,
                    fields_to_save});
        KeyTab = ((string[])(results[1]));
        Messages = ((Message[])(results[2]));
        return ((bool)(results[0]));
    }
    
    /// <remarks/>
    public System.IAsyncResult BeginSaveTab(string Session, Advice[] Data, int flags, AdviceUsedFields fields_to_save, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("SaveTab", new object[] {
                    Session,
                    Data,
                    flags,
                    fields_to_save}, callback, asyncState);
    }
    
    /// <remarks/>
    public bool EndSaveTab(System.IAsyncResult asyncResult, out string[] KeyTab, out Message[] Messages) {
        object[] results = this.EndInvoke(asyncResult);
        KeyTab = ((string[])(results[1]));
        Messages = ((Message[])(results[2]));
        return ((bool)(results[0]));
    }
    
    /// <remarks/>
    public void SaveTabAsync(string Session, Advice[] Data, int flags, AdviceUsedFields fields_to_save) {
        this.SaveTabAsync(Session, Data, flags, fields_to_save, null);
    }
    
    /// <remarks/>
    public void SaveTabAsync(string Session, Advice[] Data, int flags, AdviceUsedFields fields_to_save, object userState) {
        if ((this.SaveTabOperationCompleted == null)) {
            this.SaveTabOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSaveTabOperationCompleted);
        }
        this.InvokeAsync("SaveTab", new object[] {
                    Session,
                    Data,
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

    /// <remarks/>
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
