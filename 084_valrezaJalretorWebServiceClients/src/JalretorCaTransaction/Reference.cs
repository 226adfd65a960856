namespace valreza.Jalretor.WebServiceClients.JalretorCaTransaction {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="CaTransactionServiceSoap", Namespace="http://jalretor-software/webservices/")]
    public partial class CaTransactionService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback SaveTabOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadTabOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        public CaTransactionService() {
            this.Url = "http://accounting-server.example/Produktiv/Rechnungswesen/services/WS5CaTransaction/CaTransactionService.asmx";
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
        public event SaveTabCompletedEventHandler SaveTabCompleted;
        
        /// <remarks/>
        public event LoadTabCompletedEventHandler LoadTabCompleted;

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/SaveTab", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SaveTab(string session, CaTransaction[] dataTab, int flags, CaTransactionUsedFields fields_to_save, out string[] keyTab, out Message[] messages) {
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
        public System.IAsyncResult BeginSaveTab(string session, CaTransaction[] dataTab, int flags, CaTransactionUsedFields fields_to_save, System.AsyncCallback callback, object asyncState) {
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
        public void SaveTabAsync(string session, CaTransaction[] dataTab, int flags, CaTransactionUsedFields fields_to_save) {
            this.SaveTabAsync(session, dataTab, flags, fields_to_save, null);
        }
        
        /// <remarks/>
        public void SaveTabAsync(string session, CaTransaction[] dataTab, int flags, CaTransactionUsedFields fields_to_save, object userState) {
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
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/LoadTab", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CaTransaction[] LoadTab(string Session, CaTransaction Search, int Flags, CaTransactionUsedFields FieldsToLoad, SearchParameters SearchParams, out Message[] Messages) {
            object[] results = this.Invoke("LoadTab", new object[] {
                        Session,
                        Search,
                        Flags,
                        FieldsToLoad,
                        SearchParams});
            Messages = ((Message[])(results[1]));
            return ((CaTransaction[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoadTab(string Session, CaTransaction Search, int Flags, CaTransactionUsedFields FieldsToLoad, SearchParameters SearchParams, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadTab", new object[] {
                        Session,
                        Search,
                        Flags,
                        FieldsToLoad,
                        SearchParams}, callback, asyncState);
        }
        
        /// <remarks/>
        public CaTransaction[] EndLoadTab(System.IAsyncResult asyncResult, out Message[] Messages) {
            object[] results = this.EndInvoke(asyncResult);
            Messages = ((Message[])(results[1]));
            return ((CaTransaction[])(results[0]));
        }
        
        /// <remarks/>
        public void LoadTabAsync(string Session, CaTransaction Search, int Flags, CaTransactionUsedFields FieldsToLoad, SearchParameters SearchParams) {
            this.LoadTabAsync(Session, Search, Flags, FieldsToLoad, SearchParams, null);
        }
        
        /// <remarks/>
        public void LoadTabAsync(string Session, CaTransaction Search, int Flags, CaTransactionUsedFields FieldsToLoad, SearchParameters SearchParams, object userState) {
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
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CaPosting))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CaTransaction))]
    public abstract partial class ServiceData {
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
    public partial class SearchParameters {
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
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CaTransactionUsedFields))]
    public partial class ServiceDataUsedFields {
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
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class CaTransactionUsedFields : ServiceDataUsedFields {
        private string caCollectiveTransactionField;
        private string transactionNumberField;
        private string planningField;
        private string selectActivityTypeField;
        private string measureUnitField;
        private string dateField;
        private string postingPeriodField;
        private string businessYearField;
        private string apportionQuantityField;
        private string apportionTypeField;
        private string transactionTypeField;
        private string quantityField;
        private string quantityUnitField;
        private string planningCostRateField;
        private string numberCostRateField;
        private string costRateFixedField;
        private string costRateVariableField;
        private string costRateField;
        private string textField;
        private string postingsTabField;

        /// <remarks/>
        public string CaCollectiveTransaction {
            get {
                return this.caCollectiveTransactionField;
            }
            set {
                this.caCollectiveTransactionField = value;
            }
        }

        /// <remarks/>
        public string TransactionNumber {
            get {
                return this.transactionNumberField;
            }
            set {
                this.transactionNumberField = value;
            }
        }

        /// <remarks/>
        public string Planning {
            get {
                return this.planningField;
            }
            set {
                this.planningField = value;
            }
        }

        /// <remarks/>
        public string SelectActivityType {
            get {
                return this.selectActivityTypeField;
            }
            set {
                this.selectActivityTypeField = value;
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
        public string Date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
            }
        }

        /// <remarks/>
        public string PostingPeriod {
            get {
                return this.postingPeriodField;
            }
            set {
                this.postingPeriodField = value;
            }
        }

        /// <remarks/>
        public string BusinessYear {
            get {
                return this.businessYearField;
            }
            set {
                this.businessYearField = value;
            }
        }

        /// <remarks/>
        public string ApportionQuantity {
            get {
                return this.apportionQuantityField;
            }
            set {
                this.apportionQuantityField = value;
            }
        }

        /// <remarks/>
        public string ApportionType {
            get {
                return this.apportionTypeField;
            }
            set {
                this.apportionTypeField = value;
            }
        }

        /// <remarks/>
        public string TransactionType {
            get {
                return this.transactionTypeField;
            }
            set {
                this.transactionTypeField = value;
            }
        }

        /// <remarks/>
        public string Quantity {
            get {
                return this.quantityField;
            }
            set {
                this.quantityField = value;
            }
        }

        /// <remarks/>
        public string QuantityUnit {
            get {
                return this.quantityUnitField;
            }
            set {
                this.quantityUnitField = value;
            }
        }

        /// <remarks/>
        public string PlanningCostRate {
            get {
                return this.planningCostRateField;
            }
            set {
                this.planningCostRateField = value;
            }
        }

        /// <remarks/>
        public string NumberCostRate {
            get {
                return this.numberCostRateField;
            }
            set {
                this.numberCostRateField = value;
            }
        }

        /// <remarks/>
        public string CostRateFixed {
            get {
                return this.costRateFixedField;
            }
            set {
                this.costRateFixedField = value;
            }
        }

        /// <remarks/>
        public string CostRateVariable {
            get {
                return this.costRateVariableField;
            }
            set {
                this.costRateVariableField = value;
            }
        }

        /// <remarks/>
        public string CostRate {
            get {
                return this.costRateField;
            }
            set {
                this.costRateField = value;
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

        /// <remarks/>
        public string PostingsTab {
            get {
                return this.postingsTabField;
            }
            set {
                this.postingsTabField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class CaPosting : ServiceData {
        private int caTransactionField;
        private bool caTransactionFieldSpecified;
        private string accountField;
        private string costElementField;
        private int costElementInternalField;
        private bool costElementInternalFieldSpecified;
        private string costCenterField;
        private string costObjectField;
        private string dimension3Field;
        private string dimension4Field;
        private string dimension5Field;
        private string dimension6Field;
        private string dimension7Field;
        private string dimension8Field;
        private bool isCreditField;
        private bool isCreditFieldSpecified;
        private string valueCharacterField;
        private decimal variatorField;
        private bool variatorFieldSpecified;
        private decimal fixValueField;
        private bool fixValueFieldSpecified;
        private decimal variableValueField;
        private bool variableValueFieldSpecified;
        private decimal valueField;
        private bool valueFieldSpecified;
        private decimal currentValueField;
        private bool currentValueFieldSpecified;

        /// <remarks/>
        public int CaTransaction {
            get {
                return this.caTransactionField;
            }
            set {
                this.caTransactionField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CaTransactionSpecified {
            get {
                return this.caTransactionFieldSpecified;
            }
            set {
                this.caTransactionFieldSpecified = value;
            }
        }

        /// <remarks/>
        public string Account {
            get {
                return this.accountField;
            }
            set {
                this.accountField = value;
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
        public int CostElementInternal {
            get {
                return this.costElementInternalField;
            }
            set {
                this.costElementInternalField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CostElementInternalSpecified {
            get {
                return this.costElementInternalFieldSpecified;
            }
            set {
                this.costElementInternalFieldSpecified = value;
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
        public string CostObject {
            get {
                return this.costObjectField;
            }
            set {
                this.costObjectField = value;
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
        public string Dimension4 {
            get {
                return this.dimension4Field;
            }
            set {
                this.dimension4Field = value;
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
        public string Dimension6 {
            get {
                return this.dimension6Field;
            }
            set {
                this.dimension6Field = value;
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
        public string Dimension8 {
            get {
                return this.dimension8Field;
            }
            set {
                this.dimension8Field = value;
            }
        }

        /// <remarks/>
        public bool IsCredit {
            get {
                return this.isCreditField;
            }
            set {
                this.isCreditField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsCreditSpecified {
            get {
                return this.isCreditFieldSpecified;
            }
            set {
                this.isCreditFieldSpecified = value;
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
        public decimal Variator {
            get {
                return this.variatorField;
            }
            set {
                this.variatorField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool VariatorSpecified {
            get {
                return this.variatorFieldSpecified;
            }
            set {
                this.variatorFieldSpecified = value;
            }
        }

        /// <remarks/>
        public decimal FixValue {
            get {
                return this.fixValueField;
            }
            set {
                this.fixValueField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FixValueSpecified {
            get {
                return this.fixValueFieldSpecified;
            }
            set {
                this.fixValueFieldSpecified = value;
            }
        }

        /// <remarks/>
        public decimal VariableValue {
            get {
                return this.variableValueField;
            }
            set {
                this.variableValueField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool VariableValueSpecified {
            get {
                return this.variableValueFieldSpecified;
            }
            set {
                this.variableValueFieldSpecified = value;
            }
        }

        /// <remarks/>
        public decimal Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ValueSpecified {
            get {
                return this.valueFieldSpecified;
            }
            set {
                this.valueFieldSpecified = value;
            }
        }

        /// <remarks/>
        public decimal CurrentValue {
            get {
                return this.currentValueField;
            }
            set {
                this.currentValueField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CurrentValueSpecified {
            get {
                return this.currentValueFieldSpecified;
            }
            set {
                this.currentValueFieldSpecified = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class CaTransaction : ServiceData {
        private int caTransactionField;
        private bool caTransactionFieldSpecified;
        private bool caCollectiveTransactionField;
        private bool caCollectiveTransactionFieldSpecified;
        private string transactionNumberField;
        private bool planningField;
        private bool planningFieldSpecified;
        private int selectActivityTypeField;
        private bool selectActivityTypeFieldSpecified;
        private int measureUnitField;
        private bool measureUnitFieldSpecified;
        private System.DateTime dateField;
        private bool dateFieldSpecified;
        private System.DateTime postingPeriodField;
        private bool postingPeriodFieldSpecified;
        private int businessYearField;
        private bool businessYearFieldSpecified;
        private decimal apportionQuantityField;
        private bool apportionQuantityFieldSpecified;
        private int apportionTypeField;
        private bool apportionTypeFieldSpecified;
        private int transactionTypeField;
        private decimal quantityField;
        private bool quantityFieldSpecified;
        private string quantityUnitField;
        private decimal planningCostRateField;
        private bool planningCostRateFieldSpecified;
        private int numberCostRateField;
        private bool numberCostRateFieldSpecified;
        private decimal costRateFixedField;
        private bool costRateFixedFieldSpecified;
        private decimal costRateVariableField;
        private bool costRateVariableFieldSpecified;
        private decimal costRateField;
        private bool costRateFieldSpecified;
        private string textField;
        private CaPosting[] postingsTabField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("CaTransaction")]
        public int CaTransaction1 {
            get {
                return this.caTransactionField;
            }
            set {
                this.caTransactionField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CaTransaction1Specified {
            get {
                return this.caTransactionFieldSpecified;
            }
            set {
                this.caTransactionFieldSpecified = value;
            }
        }

        /// <remarks/>
        public bool CaCollectiveTransaction {
            get {
                return this.caCollectiveTransactionField;
            }
            set {
                this.caCollectiveTransactionField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CaCollectiveTransactionSpecified {
            get {
                return this.caCollectiveTransactionFieldSpecified;
            }
            set {
                this.caCollectiveTransactionFieldSpecified = value;
            }
        }

        /// <remarks/>
        public string TransactionNumber {
            get {
                return this.transactionNumberField;
            }
            set {
                this.transactionNumberField = value;
            }
        }

        /// <remarks/>
        public bool Planning {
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
        public int SelectActivityType {
            get {
                return this.selectActivityTypeField;
            }
            set {
                this.selectActivityTypeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SelectActivityTypeSpecified {
            get {
                return this.selectActivityTypeFieldSpecified;
            }
            set {
                this.selectActivityTypeFieldSpecified = value;
            }
        }

        /// <remarks/>
        public int MeasureUnit {
            get {
                return this.measureUnitField;
            }
            set {
                this.measureUnitField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MeasureUnitSpecified {
            get {
                return this.measureUnitFieldSpecified;
            }
            set {
                this.measureUnitFieldSpecified = value;
            }
        }

        /// <remarks/>
        public System.DateTime Date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DateSpecified {
            get {
                return this.dateFieldSpecified;
            }
            set {
                this.dateFieldSpecified = value;
            }
        }

        /// <remarks/>
        public System.DateTime PostingPeriod {
            get {
                return this.postingPeriodField;
            }
            set {
                this.postingPeriodField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PostingPeriodSpecified {
            get {
                return this.postingPeriodFieldSpecified;
            }
            set {
                this.postingPeriodFieldSpecified = value;
            }
        }

        /// <remarks/>
        public int BusinessYear {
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
        public decimal ApportionQuantity {
            get {
                return this.apportionQuantityField;
            }
            set {
                this.apportionQuantityField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ApportionQuantitySpecified {
            get {
                return this.apportionQuantityFieldSpecified;
            }
            set {
                this.apportionQuantityFieldSpecified = value;
            }
        }

        /// <remarks/>
        public int ApportionType {
            get {
                return this.apportionTypeField;
            }
            set {
                this.apportionTypeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ApportionTypeSpecified {
            get {
                return this.apportionTypeFieldSpecified;
            }
            set {
                this.apportionTypeFieldSpecified = value;
            }
        }

        /// <remarks/>
        public int TransactionType {
            get {
                return this.transactionTypeField;
            }
            set {
                this.transactionTypeField = value;
            }
        }

        /// <remarks/>
        public decimal Quantity {
            get {
                return this.quantityField;
            }
            set {
                this.quantityField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool QuantitySpecified {
            get {
                return this.quantityFieldSpecified;
            }
            set {
                this.quantityFieldSpecified = value;
            }
        }

        /// <remarks/>
        public string QuantityUnit {
            get {
                return this.quantityUnitField;
            }
            set {
                this.quantityUnitField = value;
            }
        }

        /// <remarks/>
        public decimal PlanningCostRate {
            get {
                return this.planningCostRateField;
            }
            set {
                this.planningCostRateField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PlanningCostRateSpecified {
            get {
                return this.planningCostRateFieldSpecified;
            }
            set {
                this.planningCostRateFieldSpecified = value;
            }
        }

        /// <remarks/>
        public int NumberCostRate {
            get {
                return this.numberCostRateField;
            }
            set {
                this.numberCostRateField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NumberCostRateSpecified {
            get {
                return this.numberCostRateFieldSpecified;
            }
            set {
                this.numberCostRateFieldSpecified = value;
            }
        }

        /// <remarks/>
        public decimal CostRateFixed {
            get {
                return this.costRateFixedField;
            }
            set {
                this.costRateFixedField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CostRateFixedSpecified {
            get {
                return this.costRateFixedFieldSpecified;
            }
            set {
                this.costRateFixedFieldSpecified = value;
            }
        }

        /// <remarks/>
        public decimal CostRateVariable {
            get {
                return this.costRateVariableField;
            }
            set {
                this.costRateVariableField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CostRateVariableSpecified {
            get {
                return this.costRateVariableFieldSpecified;
            }
            set {
                this.costRateVariableFieldSpecified = value;
            }
        }

        /// <remarks/>
        public decimal CostRate {
            get {
                return this.costRateField;
            }
            set {
                this.costRateField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CostRateSpecified {
            get {
                return this.costRateFieldSpecified;
            }
            set {
                this.costRateFieldSpecified = value;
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

        /// <remarks/>
        public CaPosting[] PostingsTab {
            get {
                return this.postingsTabField;
            }
            set {
                this.postingsTabField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    public delegate void SaveTabCompletedEventHandler(object sender, SaveTabCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class SaveTabCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal SaveTabCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }
        
        /// <remarks/>
        public string[] KeyTab {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string[])(this.results[1]));
            }
        }
        
        /// <remarks/>
        public Message[] Messages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Message[])(this.results[2]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    public delegate void LoadTabCompletedEventHandler(object sender, LoadTabCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class LoadTabCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal LoadTabCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public CaTransaction[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((CaTransaction[])(this.results[0]));
            }
        }
        
        /// <remarks/>
        public Message[] Messages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Message[])(this.results[1]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class LoadCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal LoadCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public CaTransaction Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((CaTransaction)(this.results[0]));
            }
        }
        
        /// <remarks/>
        public Message[] Messages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Message[])(this.results[1]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class SaveCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal SaveCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }
        
        /// <remarks/>
        public string Key {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[1]));
            }
        }
        
        /// <remarks/>
        public Message[] Messages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Message[])(this.results[2]));
            }
        }
    }
}
