using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace valreza.Jalretor.WebServiceClients.JalretorSBU2 {

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Web.Services.WebServiceBindingAttribute(Name="SBU2ServiceSoap", Namespace="http://jalretor-software/webservices/")]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceData))]
public class SBU2Service : System.Web.Services.Protocols.SoapHttpClientProtocol {
    
    private System.Threading.SendOrPostCallback LoadTabOperationCompleted;
    
    private System.Threading.SendOrPostCallback SaveTabOperationCompleted;
    
    private System.Threading.SendOrPostCallback LoadOperationCompleted;
    
    private System.Threading.SendOrPostCallback SaveOperationCompleted;
    
    private System.Threading.SendOrPostCallback GetDimensionDesignationOperationCompleted;
    
    private bool useDefaultCredentialsSetExplicitly;
    
    /// <remarks/>
    public SBU2Service() {
        this.Url = global::valreza.Jalretor.WebServiceClients.Properties.Settings.Default.valreza_Jalretor_WebServiceClients_JalretorSBU2_SBU2Service;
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
    public event LoadTabCompletedEventHandler LoadTabCompleted;
    
    /// <remarks/>
    public event SaveTabCompletedEventHandler SaveTabCompleted;
    
    /// <remarks/>
    public event LoadCompletedEventHandler LoadCompleted;
    
    /// <remarks/>
    public event SaveCompletedEventHandler SaveCompleted;
    
    /// <remarks/>
    public event GetDimensionDesignationCompletedEventHandler GetDimensionDesignationCompleted;
    
    /// <remarks/>
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/LoadTab", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public SBU2[] LoadTab(string session, SBU2 search, int flags, SBU2UsedFields fields_to_load, SearchParameters search_parameters, out Message[] messages) {
        object[] results = this.Invoke("LoadTab", new object[] {
                    session,
                    search,
                    flags,
                    fields_to_load,
                    search_parameters});
        messages = ((Message[])(results[1]));
        return ((SBU2[])(results[0]));
    }
    
    /// <remarks/>
    public System.IAsyncResult BeginLoadTab(string session, SBU2 search, int flags, SBU2UsedFields fields_to_load, SearchParameters search_parameters, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("LoadTab", new object[] {
                    session,
                    search,
                    flags,
                    fields_to_load,
                    search_parameters}, callback, asyncState);
    }
    
    /// <remarks/>
    public SBU2[] EndLoadTab(System.IAsyncResult asyncResult, out Message[] messages) {
        object[] results = this.EndInvoke(asyncResult);
        messages = ((Message[])(results[1]));
        return ((SBU2[])(results[0]));
    }
    
    /// <remarks/>
    public void LoadTabAsync(string session, SBU2 search, int flags, SBU2UsedFields fields_to_load, SearchParameters search_parameters) {
        this.LoadTabAsync(session, search, flags, fields_to_load, search_parameters, null);
    }
    
    /// <remarks/>
    public void LoadTabAsync(string session, SBU2 search, int flags, SBU2UsedFields fields_to_load, SearchParameters search_parameters, object userState) {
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
    
    /// <remarks/>
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/SaveTab", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public bool SaveTab(string session, SBU2[] dataTab, int flags, SBU2UsedFields fields_to_save, out string[] keyTab, out Message[] messages) {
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
    public System.IAsyncResult BeginSaveTab(string session, SBU2[] dataTab, int flags, SBU2UsedFields fields_to_save, System.AsyncCallback callback, object asyncState) {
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
    public void SaveTabAsync(string session, SBU2[] dataTab, int flags, SBU2UsedFields fields_to_save) {
        this.SaveTabAsync(session, dataTab, flags, fields_to_save, null);
    }
    
    /// <remarks/>
    public void SaveTabAsync(string session, SBU2[] dataTab, int flags, SBU2UsedFields fields_to_save, object userState) {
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
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/Load", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public SBU2 Load(string session, string key, int flags, SBU2UsedFields fields_to_load, out Message[] messages) {
        object[] results = this.Invoke("Load", new object[] {
                    session,
                    key,
                    flags,
                    fields_to_load});
        messages = ((Message[])(results[1]));
        return ((SBU2)(results[0]));
    }
    
    /// <remarks/>
    public System.IAsyncResult BeginLoad(string session, string key, int flags, SBU2UsedFields fields_to_load, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("Load", new object[] {
                    session,
                    key,
                    flags,
                    fields_to_load}, callback, asyncState);
    }
    
    /// <remarks/>
    public SBU2 EndLoad(System.IAsyncResult asyncResult, out Message[] messages) {
        object[] results = this.EndInvoke(asyncResult);
        messages = ((Message[])(results[1]));
        return ((SBU2)(results[0]));
    }
    
    /// <remarks/>
    public void LoadAsync(string session, string key, int flags, SBU2UsedFields fields_to_load) {
        this.LoadAsync(session, key, flags, fields_to_load, null);
    }
    
    /// <remarks/>
    public void LoadAsync(string session, string key, int flags, SBU2UsedFields fields_to_load, object userState) {
        if ((this.LoadOperationCompleted == null)) {
            this.LoadOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLoadOperationCompleted);
        }
        this.InvokeAsync("Load", new object[] {
                    session,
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
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/Save", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public bool Save(string session, SBU2 data, int flags, SBU2UsedFields fields_to_save, out string key, out Message[] messages) {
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
    public System.IAsyncResult BeginSave(string session, SBU2 data, int flags, SBU2UsedFields fields_to_save, System.AsyncCallback callback, object asyncState) {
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
    public void SaveAsync(string session, SBU2 data, int flags, SBU2UsedFields fields_to_save) {
        this.SaveAsync(session, data, flags, fields_to_save, null);
    }
    
    /// <remarks/>
    public void SaveAsync(string session, SBU2 data, int flags, SBU2UsedFields fields_to_save, object userState) {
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
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/GetDimensionDesignation", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public string GetDimensionDesignation(string SessionID, bool FromSystem, out Message[] Messages) {
        object[] results = this.Invoke("GetDimensionDesignation", new object[] {
                    SessionID,
                    FromSystem});
        Messages = ((Message[])(results[1]));
        return ((string)(results[0]));
    }
    
    /// <remarks/>
    public System.IAsyncResult BeginGetDimensionDesignation(string SessionID, bool FromSystem, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("GetDimensionDesignation", new object[] {
                    SessionID,
                    FromSystem}, callback, asyncState);
    }
    
    /// <remarks/>
    public string EndGetDimensionDesignation(System.IAsyncResult asyncResult, out Message[] Messages) {
        object[] results = this.EndInvoke(asyncResult);
        Messages = ((Message[])(results[1]));
        return ((string)(results[0]));
    }
    
    /// <remarks/>
    public void GetDimensionDesignationAsync(string SessionID, bool FromSystem) {
        this.GetDimensionDesignationAsync(SessionID, FromSystem, null);
    }
    
    /// <remarks/>
    public void GetDimensionDesignationAsync(string SessionID, bool FromSystem, object userState) {
        if ((this.GetDimensionDesignationOperationCompleted == null)) {
            this.GetDimensionDesignationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetDimensionDesignationOperationCompleted);
        }
        this.InvokeAsync("GetDimensionDesignation", new object[] {
                    SessionID,
                    FromSystem}, this.GetDimensionDesignationOperationCompleted, userState);
    }
    
    private void OnGetDimensionDesignationOperationCompleted(object arg) {
        if ((this.GetDimensionDesignationCompleted != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.GetDimensionDesignationCompleted(this, new GetDimensionDesignationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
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
public class SBU2 : SBU {
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(SBU2))]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
public class SBU : ServiceData {
    
    private string userNumberField;
    
    private string dimensionField;
    
    private string designationField;
    
    private string designation2Field;
    
    private string matchcodeField;
    
    private string hierarchyField;
    
    private string hierarchy_TextField;
    
    private bool deleteRegisteredField;
    
    private bool deleteRegisteredFieldSpecified;
    
    private bool postBlockedField;
    
    private bool postBlockedFieldSpecified;
    
    private System.DateTime changeDateField;
    
    private bool changeDateFieldSpecified;
    
    private string changedByField;
    
    private int versionField;
    
    private bool versionFieldSpecified;
    
    private string groupObjectField;
    
    private bool indivDifferenceField;
    
    private bool indivDifferenceFieldSpecified;
    
    private string infoField;
    
    /// <remarks/>
    public string UserNumber {
        get {
            return this.userNumberField;
        }
        set {
            this.userNumberField = value;
        }
    }
    
    /// <remarks/>
    public string Dimension {
        get {
            return this.dimensionField;
        }
        set {
            this.dimensionField = value;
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
    public string Designation2 {
        get {
            return this.designation2Field;
        }
        set {
            this.designation2Field = value;
        }
    }
    
    /// <remarks/>
    public string Matchcode {
        get {
            return this.matchcodeField;
        }
        set {
            this.matchcodeField = value;
        }
    }
    
    /// <remarks/>
    public string Hierarchy {
        get {
            return this.hierarchyField;
        }
        set {
            this.hierarchyField = value;
        }
    }
    
    /// <remarks/>
    public string Hierarchy_Text {
        get {
            return this.hierarchy_TextField;
        }
        set {
            this.hierarchy_TextField = value;
        }
    }
    
    /// <remarks/>
    public bool DeleteRegistered {
        get {
            return this.deleteRegisteredField;
        }
        set {
            this.deleteRegisteredField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool DeleteRegisteredSpecified {
        get {
            return this.deleteRegisteredFieldSpecified;
        }
        set {
            this.deleteRegisteredFieldSpecified = value;
        }
    }
    
    /// <remarks/>
    public bool PostBlocked {
        get {
            return this.postBlockedField;
        }
        set {
            this.postBlockedField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool PostBlockedSpecified {
        get {
            return this.postBlockedFieldSpecified;
        }
        set {
            this.postBlockedFieldSpecified = value;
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
    
    /// <remarks/>
    public int Version {
        get {
            return this.versionField;
        }
        set {
            this.versionField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool VersionSpecified {
        get {
            return this.versionFieldSpecified;
        }
        set {
            this.versionFieldSpecified = value;
        }
    }
    
    /// <remarks/>
    public string GroupObject {
        get {
            return this.groupObjectField;
        }
        set {
            this.groupObjectField = value;
        }
    }
    
    /// <remarks/>
    public bool IndivDifference {
        get {
            return this.indivDifferenceField;
        }
        set {
            this.indivDifferenceField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool IndivDifferenceSpecified {
        get {
            return this.indivDifferenceFieldSpecified;
        }
        set {
            this.indivDifferenceFieldSpecified = value;
        }
    }
    
    /// <remarks/>
    public string Info {
        get {
            return this.infoField;
        }
        set {
            this.infoField = value;
        }
    }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(SBU))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(SBU2))]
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
[System.Xml.Serialization.XmlIncludeAttribute(typeof(SBUUsedFields))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(SBU2UsedFields))]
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
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(SBU2UsedFields))]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
public class SBUUsedFields : ServiceDataUsedFields {
    
    private string userNumberField;
    
    private string dimensionField;
    
    private string designationField;
    
    private string designation2Field;
    
    private string matchcodeField;
    
    private string hierarchyField;
    
    private string hierarchy_TextField;
    
    private string deleteRegisteredField;
    
    private string postBlockedField;
    
    private string changeDateField;
    
    private string changedByField;
    
    private string versionField;
    
    private string groupObjectField;
    
    private string indivDifferenceField;
    
    private string infoField;
    
    /// <remarks/>
    public string UserNumber {
        get {
            return this.userNumberField;
        }
        set {
            this.userNumberField = value;
        }
    }
    
    /// <remarks/>
    public string Dimension {
        get {
            return this.dimensionField;
        }
        set {
            this.dimensionField = value;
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
    public string Designation2 {
        get {
            return this.designation2Field;
        }
        set {
            this.designation2Field = value;
        }
    }
    
    /// <remarks/>
    public string Matchcode {
        get {
            return this.matchcodeField;
        }
        set {
            this.matchcodeField = value;
        }
    }
    
    /// <remarks/>
    public string Hierarchy {
        get {
            return this.hierarchyField;
        }
        set {
            this.hierarchyField = value;
        }
    }
    
    /// <remarks/>
    public string Hierarchy_Text {
        get {
            return this.hierarchy_TextField;
        }
        set {
            this.hierarchy_TextField = value;
        }
    }
    
    /// <remarks/>
    public string DeleteRegistered {
        get {
            return this.deleteRegisteredField;
        }
        set {
            this.deleteRegisteredField = value;
        }
    }
    
    /// <remarks/>
    public string PostBlocked {
        get {
            return this.postBlockedField;
        }
        set {
            this.postBlockedField = value;
        }
    }
    
    /// <remarks/>
    public string ChangeDate {
        get {
            return this.changeDateField;
        }
        set {
            this.changeDateField = value;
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
    
    /// <remarks/>
    public string Version {
        get {
            return this.versionField;
        }
        set {
            this.versionField = value;
        }
    }
    
    /// <remarks/>
    public string GroupObject {
        get {
            return this.groupObjectField;
        }
        set {
            this.groupObjectField = value;
        }
    }
    
    /// <remarks/>
    public string IndivDifference {
        get {
            return this.indivDifferenceField;
        }
        set {
            this.indivDifferenceField = value;
        }
    }
    
    /// <remarks/>
    public string Info {
        get {
            return this.infoField;
        }
        set {
            this.infoField = value;
        }
    }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
public class SBU2UsedFields : SBUUsedFields {
}
}
