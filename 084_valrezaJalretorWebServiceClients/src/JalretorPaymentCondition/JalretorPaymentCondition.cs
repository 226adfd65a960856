namespace valreza.Jalretor.WebServiceClients.JalretorPaymentCondition {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="PaymentConditionServiceSoap", Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceData))]
    public class PaymentConditionService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback LoadTabOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveTabOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        /// <remarks/>
        public PaymentConditionService() {
            this.Url = "http://accounting-server.example/Produktiv/Rechnungswesen/services/WS3Base/PaymentConditionServ" +
                "ice.asmx";
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
        new public string Url {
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
        new public bool UseDefaultCredentials {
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
        public event LoadCompletedEventHandler LoadCompleted;
        
        /// <remarks/>
        public event SaveCompletedEventHandler SaveCompleted;
        
        /// <remarks/>
        public event SaveTabCompletedEventHandler SaveTabCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/LoadTab", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PaymentCondition[] LoadTab(string session, PaymentCondition search, int flags, PaymentConditionUsedFields fields_to_load, SearchParameters search_parameters, out Message[] messages) {
            object[] results = this.Invoke("LoadTab", new object[] {
                        session,
                        search,
                        flags,
                        fields_to_load,
                        search_parameters});
            messages = ((Message[])(results[1]));
            return ((PaymentCondition[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoadTab(string session, PaymentCondition search, int flags, PaymentConditionUsedFields fields_to_load, SearchParameters search_parameters, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadTab", new object[] {
                        session,
                        search,
                        flags,
                        fields_to_load,
                        search_parameters}, callback, asyncState);
        }
        
        /// <remarks/>
        public PaymentCondition[] EndLoadTab(System.IAsyncResult asyncResult, out Message[] messages) {
            object[] results = this.EndInvoke(asyncResult);
            messages = ((Message[])(results[1]));
            return ((PaymentCondition[])(results[0]));
        }
        
        /// <remarks/>
        public void LoadTabAsync(string session, PaymentCondition search, int flags, PaymentConditionUsedFields fields_to_load, SearchParameters search_parameters) {
            this.LoadTabAsync(session, search, flags, fields_to_load, search_parameters, null);
        }
        
        /// <remarks/>
        public void LoadTabAsync(string session, PaymentCondition search, int flags, PaymentConditionUsedFields fields_to_load, SearchParameters search_parameters, object userState) {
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
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/Load", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PaymentCondition Load(string session, string key, int flags, PaymentConditionUsedFields fields_to_load, out Message[] messages) {
            object[] results = this.Invoke("Load", new object[] {
                        session,
                        key,
                        flags,
                        fields_to_load});
            messages = ((Message[])(results[1]));
            return ((PaymentCondition)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoad(string session, string key, int flags, PaymentConditionUsedFields fields_to_load, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Load", new object[] {
                        session,
                        key,
                        flags,
                        fields_to_load}, callback, asyncState);
        }
        
        /// <remarks/>
        public PaymentCondition EndLoad(System.IAsyncResult asyncResult, out Message[] messages) {
            object[] results = this.EndInvoke(asyncResult);
            messages = ((Message[])(results[1]));
            return ((PaymentCondition)(results[0]));
        }
        
        /// <remarks/>
        public void LoadAsync(string session, string key, int flags, PaymentConditionUsedFields fields_to_load) {
            this.LoadAsync(session, key, flags, fields_to_load, null);
        }
        
        /// <remarks/>
        public void LoadAsync(string session, string key, int flags, PaymentConditionUsedFields fields_to_load, object userState) {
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
        public bool Save(string session, PaymentCondition data, int flags, PaymentConditionUsedFields fields_to_save, out string key, out Message[] messages) {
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
        public System.IAsyncResult BeginSave(string session, PaymentCondition data, int flags, PaymentConditionUsedFields fields_to_save, System.AsyncCallback callback, object asyncState) {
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
        public void SaveAsync(string session, PaymentCondition data, int flags, PaymentConditionUsedFields fields_to_save) {
            this.SaveAsync(session, data, flags, fields_to_save, null);
        }
        
        /// <remarks/>
        public void SaveAsync(string session, PaymentCondition data, int flags, PaymentConditionUsedFields fields_to_save, object userState) {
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
        public bool SaveTab(string session, PaymentCondition[] dataTab, int flags, PaymentConditionUsedFields fields_to_save, out string[] keyTab, out Message[] messages) {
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
        public System.IAsyncResult BeginSaveTab(string session, PaymentCondition[] dataTab, int flags, PaymentConditionUsedFields fields_to_save, System.AsyncCallback callback, object asyncState) {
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
        public void SaveTabAsync(string session, PaymentCondition[] dataTab, int flags, PaymentConditionUsedFields fields_to_save) {
            this.SaveTabAsync(session, dataTab, flags, fields_to_save, null);
        }
        
        /// <remarks/>
        public void SaveTabAsync(string session, PaymentCondition[] dataTab, int flags, PaymentConditionUsedFields fields_to_save, object userState) {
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
        new public void CancelAsync(object userState) {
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
    public class PaymentCondition : Masterdata {
        
        private string typeField;
        
        private string designationField;
        
        private int discountDays1Field;
        
        private bool discountDays1FieldSpecified;
        
        private decimal discountPercent1Field;
        
        private bool discountPercent1FieldSpecified;
        
        private int discountDays2Field;
        
        private bool discountDays2FieldSpecified;
        
        private decimal discountPercent2Field;
        
        private bool discountPercent2FieldSpecified;
        
        private int graceDaysField;
        
        private bool graceDaysFieldSpecified;
        
        private decimal pettySumLimitField;
        
        private bool pettySumLimitFieldSpecified;
        
        private int dueDaysField;
        
        private bool dueDaysFieldSpecified;
        
        private int valueDateDaysField;
        
        private bool valueDateDaysFieldSpecified;
        
        private int numberInstallmentsField;
        
        private bool numberInstallmentsFieldSpecified;
        
        private string payingFormField;
        
        private int versionField;
        
        private bool versionFieldSpecified;
        
        private string groupObjectField;
        
        private bool indivDifferenceField;
        
        private bool indivDifferenceFieldSpecified;
        
        private bool deleteRegisteredField;
        
        private bool deleteRegisteredFieldSpecified;
        
        private System.DateTime changeDateField;
        
        private bool changeDateFieldSpecified;
        
        private string changedByField;
        
        private Computation[] computationTabField;
        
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
        public string Designation {
            get {
                return this.designationField;
            }
            set {
                this.designationField = value;
            }
        }
        
        /// <remarks/>
        public int DiscountDays1 {
            get {
                return this.discountDays1Field;
            }
            set {
                this.discountDays1Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DiscountDays1Specified {
            get {
                return this.discountDays1FieldSpecified;
            }
            set {
                this.discountDays1FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal DiscountPercent1 {
            get {
                return this.discountPercent1Field;
            }
            set {
                this.discountPercent1Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DiscountPercent1Specified {
            get {
                return this.discountPercent1FieldSpecified;
            }
            set {
                this.discountPercent1FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int DiscountDays2 {
            get {
                return this.discountDays2Field;
            }
            set {
                this.discountDays2Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DiscountDays2Specified {
            get {
                return this.discountDays2FieldSpecified;
            }
            set {
                this.discountDays2FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal DiscountPercent2 {
            get {
                return this.discountPercent2Field;
            }
            set {
                this.discountPercent2Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DiscountPercent2Specified {
            get {
                return this.discountPercent2FieldSpecified;
            }
            set {
                this.discountPercent2FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int GraceDays {
            get {
                return this.graceDaysField;
            }
            set {
                this.graceDaysField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GraceDaysSpecified {
            get {
                return this.graceDaysFieldSpecified;
            }
            set {
                this.graceDaysFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal PettySumLimit {
            get {
                return this.pettySumLimitField;
            }
            set {
                this.pettySumLimitField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PettySumLimitSpecified {
            get {
                return this.pettySumLimitFieldSpecified;
            }
            set {
                this.pettySumLimitFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int DueDays {
            get {
                return this.dueDaysField;
            }
            set {
                this.dueDaysField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DueDaysSpecified {
            get {
                return this.dueDaysFieldSpecified;
            }
            set {
                this.dueDaysFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int ValueDateDays {
            get {
                return this.valueDateDaysField;
            }
            set {
                this.valueDateDaysField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ValueDateDaysSpecified {
            get {
                return this.valueDateDaysFieldSpecified;
            }
            set {
                this.valueDateDaysFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int NumberInstallments {
            get {
                return this.numberInstallmentsField;
            }
            set {
                this.numberInstallmentsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NumberInstallmentsSpecified {
            get {
                return this.numberInstallmentsFieldSpecified;
            }
            set {
                this.numberInstallmentsFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string PayingForm {
            get {
                return this.payingFormField;
            }
            set {
                this.payingFormField = value;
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
        public Computation[] ComputationTab {
            get {
                return this.computationTabField;
            }
            set {
                this.computationTabField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public class Computation : ServiceData {
        
        private int invoiceFromField;
        
        private bool invoiceFromFieldSpecified;
        
        private int invoiceToField;
        
        private bool invoiceToFieldSpecified;
        
        private int discountToField;
        
        private bool discountToFieldSpecified;
        
        private int discountToMonthField;
        
        private bool discountToMonthFieldSpecified;
        
        private int dueToField;
        
        private bool dueToFieldSpecified;
        
        private int dueToMonthField;
        
        private bool dueToMonthFieldSpecified;
        
        /// <remarks/>
        public int InvoiceFrom {
            get {
                return this.invoiceFromField;
            }
            set {
                this.invoiceFromField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool InvoiceFromSpecified {
            get {
                return this.invoiceFromFieldSpecified;
            }
            set {
                this.invoiceFromFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int InvoiceTo {
            get {
                return this.invoiceToField;
            }
            set {
                this.invoiceToField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool InvoiceToSpecified {
            get {
                return this.invoiceToFieldSpecified;
            }
            set {
                this.invoiceToFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int DiscountTo {
            get {
                return this.discountToField;
            }
            set {
                this.discountToField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DiscountToSpecified {
            get {
                return this.discountToFieldSpecified;
            }
            set {
                this.discountToFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int DiscountToMonth {
            get {
                return this.discountToMonthField;
            }
            set {
                this.discountToMonthField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DiscountToMonthSpecified {
            get {
                return this.discountToMonthFieldSpecified;
            }
            set {
                this.discountToMonthFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int DueTo {
            get {
                return this.dueToField;
            }
            set {
                this.dueToField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DueToSpecified {
            get {
                return this.dueToFieldSpecified;
            }
            set {
                this.dueToFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int DueToMonth {
            get {
                return this.dueToMonthField;
            }
            set {
                this.dueToMonthField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DueToMonthSpecified {
            get {
                return this.dueToMonthFieldSpecified;
            }
            set {
                this.dueToMonthFieldSpecified = value;
            }
        }
    }
}
