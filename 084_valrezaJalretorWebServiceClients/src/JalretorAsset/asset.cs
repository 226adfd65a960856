namespace valreza.Jalretor.WebServiceClients.JalretorAsset {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="AssetServiceSoap", Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceData))]
    public class AssetService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback LoadTabOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveTabOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        public AssetService() {
            this.Url = "http://accounting-host.example/Produktiv/Rechnungswesen/services/WS6Asset/AssetService.asmx";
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
        public Asset[] LoadTab(string session, Asset search, int flags, AssetUsedFields fields_to_load, SearchParameters search_parameters, out Message[] messages) {
            object[] results = this.Invoke("LoadTab", new object[] {
                        session,
                        search,
                        flags,
                        fields_to_load,
                        search_parameters});
            messages = ((Message[])(results[1]));
            return ((Asset[])(results[0]));
        }
        
        public System.IAsyncResult BeginLoadTab(string session, Asset search, int flags, AssetUsedFields fields_to_load, SearchParameters search_parameters, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadTab", new object[] {
                        session,
                        search,
                        flags,
                        fields_to_load,
                        search_parameters}, callback, asyncState);
        }
        
        public Asset[] EndLoadTab(System.IAsyncResult asyncResult, out Message[] messages) {
            object[] results = this.EndInvoke(asyncResult);
            messages = ((Message[])(results[1]));
            return ((Asset[])(results[0]));
        }
        
        public void LoadTabAsync(string session, Asset search, int flags, AssetUsedFields fields_to_load, SearchParameters search_parameters) {
            this.LoadTabAsync(session, search, flags, fields_to_load, search_parameters, null);
        }
        
        public void LoadTabAsync(string session, Asset search, int flags, AssetUsedFields fields_to_load, SearchParameters search_parameters, object userState) {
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
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/SaveTab", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SaveTab(string session, Asset[] dataTab, int flags, AssetUsedFields fields_to_save, out string[] keyTab, out Message[] messages) {
            object[] results = this.Invoke("SaveTab", new object[] {
                        session,
                        dataTab,
                        flags,
                        fields_to_save});
            keyTab = ((string[])(results[1]));
            messages = ((Message[])(results[2]));
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginSaveTab(string session, Asset[] dataTab, int flags, AssetUsedFields fields_to_save, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SaveTab", new object[] {
                        session,
                        dataTab,
                        flags,
                        fields_to_save}, callback, asyncState);
        }
        
        public bool EndSaveTab(System.IAsyncResult asyncResult, out string[] keyTab, out Message[] messages) {
            object[] results = this.EndInvoke(asyncResult);
            keyTab = ((string[])(results[1]));
            messages = ((Message[])(results[2]));
            return ((bool)(results[0]));
        }
        
        public void SaveTabAsync(string session, Asset[] dataTab, int flags, AssetUsedFields fields_to_save) {
            this.SaveTabAsync(session, dataTab, flags, fields_to_save, null);
        }
        
        public void SaveTabAsync(string session, Asset[] dataTab, int flags, AssetUsedFields fields_to_save, object userState) {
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
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/Load", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Asset Load(string session, string key, int flags, AssetUsedFields fields_to_load, out Message[] messages) {
            object[] results = this.Invoke("Load", new object[] {
                        session,
                        key,
                        flags,
                        fields_to_load});
            messages = ((Message[])(results[1]));
            return ((Asset)(results[0]));
        }
        
        public System.IAsyncResult BeginLoad(string session, string key, int flags, AssetUsedFields fields_to_load, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Load", new object[] {
                        session,
                        key,
                        flags,
                        fields_to_load}, callback, asyncState);
        }
        
        public Asset EndLoad(System.IAsyncResult asyncResult, out Message[] messages) {
            object[] results = this.EndInvoke(asyncResult);
            messages = ((Message[])(results[1]));
            return ((Asset)(results[0]));
        }
        
        public void LoadAsync(string session, string key, int flags, AssetUsedFields fields_to_load) {
            this.LoadAsync(session, key, flags, fields_to_load, null);
        }
        
        public void LoadAsync(string session, string key, int flags, AssetUsedFields fields_to_load, object userState) {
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
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/Save", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool Save(string session, Asset data, int flags, AssetUsedFields fields_to_save, out string key, out Message[] messages) {
            object[] results = this.Invoke("Save", new object[] {
                        session,
                        data,
                        flags,
                        fields_to_save});
            key = ((string)(results[1]));
            messages = ((Message[])(results[2]));
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginSave(string session, Asset data, int flags, AssetUsedFields fields_to_save, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Save", new object[] {
                        session,
                        data,
                        flags,
                        fields_to_save}, callback, asyncState);
        }
        
        public bool EndSave(System.IAsyncResult asyncResult, out string key, out Message[] messages) {
            object[] results = this.EndInvoke(asyncResult);
            key = ((string)(results[1]));
            messages = ((Message[])(results[2]));
            return ((bool)(results[0]));
        }
        
        public void SaveAsync(string session, Asset data, int flags, AssetUsedFields fields_to_save) {
            this.SaveAsync(session, data, flags, fields_to_save, null);
        }
        
        public void SaveAsync(string session, Asset data, int flags, AssetUsedFields fields_to_save, object userState) {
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
    public class Asset : ServiceData {
        
        private int assetGroupField;

        private bool assetGroupFieldSpecified;

        private string assetTypeField;

        private string assetNumberField;

        private int additionalNumberField;

        private bool additionalNumberFieldSpecified;

        private string designationField;

        private string designation2Field;

        private string stateField;

        private decimal quantityField;

        private bool quantityFieldSpecified;

        private System.DateTime finishedFromField;

        private bool finishedFromFieldSpecified;

        private bool oldAssetEntryField;

        private bool oldAssetEntryFieldSpecified;

        private string assetAccountField;

        private string balanceSheetItemField;

        private System.DateTime acquisitionDateField;

        private bool acquisitionDateFieldSpecified;

        private string supplierField;

        private string persAccountField;

        private string branchField;

        private string serialNumberField;

        private string selectionField;

        private string matchcodeField;

        private int promotionMeasureField;

        private bool promotionMeasureFieldSpecified;

        private int indexRVField;

        private bool indexRVFieldSpecified;

        private decimal manualRVField;

        private bool manualRVFieldSpecified;

        private decimal scrapValueField;

        private bool scrapValueFieldSpecified;

        private System.DateTime leasContractStartField;

        private bool leasContractStartFieldSpecified;

        private decimal leasInstallmentField;

        private bool leasInstallmentFieldSpecified;

        private int leasIntervalField;

        private bool leasIntervalFieldSpecified;

        private int leasNoInstallmentsField;

        private bool leasNoInstallmentsFieldSpecified;

        private decimal leasInterestRateField;

        private bool leasInterestRateFieldSpecified;

        private string leasCashvalueField;

        private int insuranceField;

        private bool insuranceFieldSpecified;

        private string insuranceNoField;

        private System.DateTime lifespanFromField;

        private bool lifespanFromFieldSpecified;

        private System.DateTime lifespanUntilField;

        private bool lifespanUntilFieldSpecified;

        private int riskCategoryField;

        private bool riskCategoryFieldSpecified;

        private int assetLocationField;

        private bool assetLocationFieldSpecified;

        private int indexInsuranceField;

        private bool indexInsuranceFieldSpecified;

        private string insuranceBaseField;

        private decimal manInsuranceValueField;

        private bool manInsuranceValueFieldSpecified;

        private decimal assessedValueField;

        private bool assessedValueFieldSpecified;

        private string textField;

        private decimal manPropertyValueField;

        private bool manPropertyValueFieldSpecified;

        private decimal cutoffPercentageField;

        private bool cutoffPercentageFieldSpecified;

        private decimal cutoffValueField;

        private bool cutoffValueFieldSpecified;

        private decimal propertyValueField;

        private bool propertyValueFieldSpecified;

        private string deprTypeField;

        private int amountOfYearsField;

        private bool amountOfYearsFieldSpecified;

        private int previewStartYearField;

        private bool previewStartYearFieldSpecified;

        private string toPeriodField;

        private string fromPeriodField;

        private bool recordedDeprField;

        private bool recordedDeprFieldSpecified;

        private bool cancelledField;

        private bool cancelledFieldSpecified;

        private string viewTypeField;

        private bool showAdditionalNumbersField;

        private bool showAdditionalNumbersFieldSpecified;

        private System.DateTime lockingUpField;

        private bool lockingUpFieldSpecified;

        private System.DateTime orderDateField;

        private bool orderDateFieldSpecified;

        private System.DateTime changeDateField;

        private bool changeDateFieldSpecified;

        private string changedByField;

        private string assetChoiceField;

        private string producerField;

        private AssetDeprType[] deprTypeTabField;

        private AssetCCe[] costCenterTabField;

        private InvestTaxCredit[] invTaxCreditTabField;

        private Movement[] movementTabField;

        private Movement[] storedMovementTabField;

        private AssetPreview[] previewTabField;

        private AssetPreview[] deprValuesTabField;

        public int AssetGroup {
            get {
                return this.assetGroupField;
            }
            set {
                this.assetGroupField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AssetGroupSpecified {
            get {
                return this.assetGroupFieldSpecified;
            }
            set {
                this.assetGroupFieldSpecified = value;
            }
        }
        
        public string AssetType {
            get {
                return this.assetTypeField;
            }
            set {
                this.assetTypeField = value;
            }
        }
        
        public string AssetNumber {
            get {
                return this.assetNumberField;
            }
            set {
                this.assetNumberField = value;
            }
        }
        
        public int AdditionalNumber {
            get {
                return this.additionalNumberField;
            }
            set {
                this.additionalNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AdditionalNumberSpecified {
            get {
                return this.additionalNumberFieldSpecified;
            }
            set {
                this.additionalNumberFieldSpecified = value;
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
        
        public string State {
            get {
                return this.stateField;
            }
            set {
                this.stateField = value;
            }
        }
        
        public decimal Quantity {
            get {
                return this.quantityField;
            }
            set {
                this.quantityField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool QuantitySpecified {
            get {
                return this.quantityFieldSpecified;
            }
            set {
                this.quantityFieldSpecified = value;
            }
        }
        
        public System.DateTime FinishedFrom {
            get {
                return this.finishedFromField;
            }
            set {
                this.finishedFromField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FinishedFromSpecified {
            get {
                return this.finishedFromFieldSpecified;
            }
            set {
                this.finishedFromFieldSpecified = value;
            }
        }
        
        public bool OldAssetEntry {
            get {
                return this.oldAssetEntryField;
            }
            set {
                this.oldAssetEntryField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OldAssetEntrySpecified {
            get {
                return this.oldAssetEntryFieldSpecified;
            }
            set {
                this.oldAssetEntryFieldSpecified = value;
            }
        }
        
        public string AssetAccount {
            get {
                return this.assetAccountField;
            }
            set {
                this.assetAccountField = value;
            }
        }
        
        public string BalanceSheetItem {
            get {
                return this.balanceSheetItemField;
            }
            set {
                this.balanceSheetItemField = value;
            }
        }
        
        public System.DateTime AcquisitionDate {
            get {
                return this.acquisitionDateField;
            }
            set {
                this.acquisitionDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AcquisitionDateSpecified {
            get {
                return this.acquisitionDateFieldSpecified;
            }
            set {
                this.acquisitionDateFieldSpecified = value;
            }
        }
        
        public string Supplier {
            get {
                return this.supplierField;
            }
            set {
                this.supplierField = value;
            }
        }
        
        public string PersAccount {
            get {
                return this.persAccountField;
            }
            set {
                this.persAccountField = value;
            }
        }
        
        public string Branch {
            get {
                return this.branchField;
            }
            set {
                this.branchField = value;
            }
        }
        
        public string SerialNumber {
            get {
                return this.serialNumberField;
            }
            set {
                this.serialNumberField = value;
            }
        }
        
        public string Selection {
            get {
                return this.selectionField;
            }
            set {
                this.selectionField = value;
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
        
        public int PromotionMeasure {
            get {
                return this.promotionMeasureField;
            }
            set {
                this.promotionMeasureField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PromotionMeasureSpecified {
            get {
                return this.promotionMeasureFieldSpecified;
            }
            set {
                this.promotionMeasureFieldSpecified = value;
            }
        }
        
        public int IndexRV {
            get {
                return this.indexRVField;
            }
            set {
                this.indexRVField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IndexRVSpecified {
            get {
                return this.indexRVFieldSpecified;
            }
            set {
                this.indexRVFieldSpecified = value;
            }
        }
        
        public decimal ManualRV {
            get {
                return this.manualRVField;
            }
            set {
                this.manualRVField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ManualRVSpecified {
            get {
                return this.manualRVFieldSpecified;
            }
            set {
                this.manualRVFieldSpecified = value;
            }
        }
        
        public decimal ScrapValue {
            get {
                return this.scrapValueField;
            }
            set {
                this.scrapValueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ScrapValueSpecified {
            get {
                return this.scrapValueFieldSpecified;
            }
            set {
                this.scrapValueFieldSpecified = value;
            }
        }
        
        public System.DateTime LeasContractStart {
            get {
                return this.leasContractStartField;
            }
            set {
                this.leasContractStartField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LeasContractStartSpecified {
            get {
                return this.leasContractStartFieldSpecified;
            }
            set {
                this.leasContractStartFieldSpecified = value;
            }
        }
        
        public decimal LeasInstallment {
            get {
                return this.leasInstallmentField;
            }
            set {
                this.leasInstallmentField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LeasInstallmentSpecified {
            get {
                return this.leasInstallmentFieldSpecified;
            }
            set {
                this.leasInstallmentFieldSpecified = value;
            }
        }
        
        public int LeasInterval {
            get {
                return this.leasIntervalField;
            }
            set {
                this.leasIntervalField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LeasIntervalSpecified {
            get {
                return this.leasIntervalFieldSpecified;
            }
            set {
                this.leasIntervalFieldSpecified = value;
            }
        }
        
        public int LeasNoInstallments {
            get {
                return this.leasNoInstallmentsField;
            }
            set {
                this.leasNoInstallmentsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LeasNoInstallmentsSpecified {
            get {
                return this.leasNoInstallmentsFieldSpecified;
            }
            set {
                this.leasNoInstallmentsFieldSpecified = value;
            }
        }
        
        public decimal LeasInterestRate {
            get {
                return this.leasInterestRateField;
            }
            set {
                this.leasInterestRateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LeasInterestRateSpecified {
            get {
                return this.leasInterestRateFieldSpecified;
            }
            set {
                this.leasInterestRateFieldSpecified = value;
            }
        }
        
        public string LeasCashvalue {
            get {
                return this.leasCashvalueField;
            }
            set {
                this.leasCashvalueField = value;
            }
        }
        
        public int Insurance {
            get {
                return this.insuranceField;
            }
            set {
                this.insuranceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool InsuranceSpecified {
            get {
                return this.insuranceFieldSpecified;
            }
            set {
                this.insuranceFieldSpecified = value;
            }
        }
        
        public string InsuranceNo {
            get {
                return this.insuranceNoField;
            }
            set {
                this.insuranceNoField = value;
            }
        }
        
        public System.DateTime LifespanFrom {
            get {
                return this.lifespanFromField;
            }
            set {
                this.lifespanFromField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LifespanFromSpecified {
            get {
                return this.lifespanFromFieldSpecified;
            }
            set {
                this.lifespanFromFieldSpecified = value;
            }
        }
        
        public System.DateTime LifespanUntil {
            get {
                return this.lifespanUntilField;
            }
            set {
                this.lifespanUntilField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LifespanUntilSpecified {
            get {
                return this.lifespanUntilFieldSpecified;
            }
            set {
                this.lifespanUntilFieldSpecified = value;
            }
        }
        
        public int RiskCategory {
            get {
                return this.riskCategoryField;
            }
            set {
                this.riskCategoryField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RiskCategorySpecified {
            get {
                return this.riskCategoryFieldSpecified;
            }
            set {
                this.riskCategoryFieldSpecified = value;
            }
        }
        
        public int AssetLocation {
            get {
                return this.assetLocationField;
            }
            set {
                this.assetLocationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AssetLocationSpecified {
            get {
                return this.assetLocationFieldSpecified;
            }
            set {
                this.assetLocationFieldSpecified = value;
            }
        }
        
        public int IndexInsurance {
            get {
                return this.indexInsuranceField;
            }
            set {
                this.indexInsuranceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IndexInsuranceSpecified {
            get {
                return this.indexInsuranceFieldSpecified;
            }
            set {
                this.indexInsuranceFieldSpecified = value;
            }
        }
        
        public string InsuranceBase {
            get {
                return this.insuranceBaseField;
            }
            set {
                this.insuranceBaseField = value;
            }
        }
        
        public decimal ManInsuranceValue {
            get {
                return this.manInsuranceValueField;
            }
            set {
                this.manInsuranceValueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ManInsuranceValueSpecified {
            get {
                return this.manInsuranceValueFieldSpecified;
            }
            set {
                this.manInsuranceValueFieldSpecified = value;
            }
        }
        
        public decimal AssessedValue {
            get {
                return this.assessedValueField;
            }
            set {
                this.assessedValueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AssessedValueSpecified {
            get {
                return this.assessedValueFieldSpecified;
            }
            set {
                this.assessedValueFieldSpecified = value;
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
        
        public decimal ManPropertyValue {
            get {
                return this.manPropertyValueField;
            }
            set {
                this.manPropertyValueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ManPropertyValueSpecified {
            get {
                return this.manPropertyValueFieldSpecified;
            }
            set {
                this.manPropertyValueFieldSpecified = value;
            }
        }
        
        public decimal CutoffPercentage {
            get {
                return this.cutoffPercentageField;
            }
            set {
                this.cutoffPercentageField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CutoffPercentageSpecified {
            get {
                return this.cutoffPercentageFieldSpecified;
            }
            set {
                this.cutoffPercentageFieldSpecified = value;
            }
        }
        
        public decimal CutoffValue {
            get {
                return this.cutoffValueField;
            }
            set {
                this.cutoffValueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CutoffValueSpecified {
            get {
                return this.cutoffValueFieldSpecified;
            }
            set {
                this.cutoffValueFieldSpecified = value;
            }
        }
        
        public decimal PropertyValue {
            get {
                return this.propertyValueField;
            }
            set {
                this.propertyValueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PropertyValueSpecified {
            get {
                return this.propertyValueFieldSpecified;
            }
            set {
                this.propertyValueFieldSpecified = value;
            }
        }
        
        public string DeprType {
            get {
                return this.deprTypeField;
            }
            set {
                this.deprTypeField = value;
            }
        }
        
        public int AmountOfYears {
            get {
                return this.amountOfYearsField;
            }
            set {
                this.amountOfYearsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AmountOfYearsSpecified {
            get {
                return this.amountOfYearsFieldSpecified;
            }
            set {
                this.amountOfYearsFieldSpecified = value;
            }
        }
        
        public int PreviewStartYear {
            get {
                return this.previewStartYearField;
            }
            set {
                this.previewStartYearField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PreviewStartYearSpecified {
            get {
                return this.previewStartYearFieldSpecified;
            }
            set {
                this.previewStartYearFieldSpecified = value;
            }
        }
        
        public string ToPeriod {
            get {
                return this.toPeriodField;
            }
            set {
                this.toPeriodField = value;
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
        
        public bool RecordedDepr {
            get {
                return this.recordedDeprField;
            }
            set {
                this.recordedDeprField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RecordedDeprSpecified {
            get {
                return this.recordedDeprFieldSpecified;
            }
            set {
                this.recordedDeprFieldSpecified = value;
            }
        }
        
        public bool Cancelled {
            get {
                return this.cancelledField;
            }
            set {
                this.cancelledField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CancelledSpecified {
            get {
                return this.cancelledFieldSpecified;
            }
            set {
                this.cancelledFieldSpecified = value;
            }
        }
        
        public string ViewType {
            get {
                return this.viewTypeField;
            }
            set {
                this.viewTypeField = value;
            }
        }
        
        public bool ShowAdditionalNumbers {
            get {
                return this.showAdditionalNumbersField;
            }
            set {
                this.showAdditionalNumbersField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShowAdditionalNumbersSpecified {
            get {
                return this.showAdditionalNumbersFieldSpecified;
            }
            set {
                this.showAdditionalNumbersFieldSpecified = value;
            }
        }
        
        public System.DateTime LockingUp {
            get {
                return this.lockingUpField;
            }
            set {
                this.lockingUpField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LockingUpSpecified {
            get {
                return this.lockingUpFieldSpecified;
            }
            set {
                this.lockingUpFieldSpecified = value;
            }
        }
        
        public System.DateTime OrderDate {
            get {
                return this.orderDateField;
            }
            set {
                this.orderDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OrderDateSpecified {
            get {
                return this.orderDateFieldSpecified;
            }
            set {
                this.orderDateFieldSpecified = value;
            }
        }
        
        public System.DateTime ChangeDate {
            get {
                return this.changeDateField;
            }
            set {
                this.changeDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ChangeDateSpecified {
            get {
                return this.changeDateFieldSpecified;
            }
            set {
                this.changeDateFieldSpecified = value;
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
        
        public string AssetChoice {
            get {
                return this.assetChoiceField;
            }
            set {
                this.assetChoiceField = value;
            }
        }
        
        public string Producer {
            get {
                return this.producerField;
            }
            set {
                this.producerField = value;
            }
        }
        
        public AssetDeprType[] DeprTypeTab {
            get {
                return this.deprTypeTabField;
            }
            set {
                this.deprTypeTabField = value;
            }
        }
        
        public AssetCCe[] CostCenterTab {
            get {
                return this.costCenterTabField;
            }
            set {
                this.costCenterTabField = value;
            }
        }
        
        public InvestTaxCredit[] InvTaxCreditTab {
            get {
                return this.invTaxCreditTabField;
            }
            set {
                this.invTaxCreditTabField = value;
            }
        }
        
        public Movement[] MovementTab {
            get {
                return this.movementTabField;
            }
            set {
                this.movementTabField = value;
            }
        }
        
        public Movement[] StoredMovementTab {
            get {
                return this.storedMovementTabField;
            }
            set {
                this.storedMovementTabField = value;
            }
        }
        
        public AssetPreview[] PreviewTab {
            get {
                return this.previewTabField;
            }
            set {
                this.previewTabField = value;
            }
        }
        
        public AssetPreview[] DeprValuesTab {
            get {
                return this.deprValuesTabField;
            }
            set {
                this.deprValuesTabField = value;
            }
        }
    }
}
