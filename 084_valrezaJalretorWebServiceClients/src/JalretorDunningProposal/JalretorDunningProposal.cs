namespace valreza.Jalretor.WebServiceClients.JalretorDunningProposal {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="DunningProposalServiceSoap", Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceData))]
    public class DunningProposalService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback LoadTabOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetPrintInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadTabTestOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetPrintInfoTestOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        public DunningProposalService() {
            this.Url = "http://accounting-server.example/Produktiv/Rechnungswesen/services/WS3Dun/DunningProposalService.asmx";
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
        
        public event GetPrintInfoCompletedEventHandler GetPrintInfoCompleted;
        
        public event LoadTabTestCompletedEventHandler LoadTabTestCompleted;
        
        public event GetPrintInfoTestCompletedEventHandler GetPrintInfoTestCompleted;
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/LoadTab", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public DunningProposal[] LoadTab(string session, DunningProposal search, int flags, DunningProposalUsedFields fields_to_load, SearchParameters search_parameters, out Message[] messages) {
            object[] results = this.Invoke("LoadTab", new object[] {
                        session,
                        search,
                        flags,
                        fields_to_load,
                        search_parameters});
            messages = ((Message[])(results[1]));
            return ((DunningProposal[])(results[0]));
        }
        
        public System.IAsyncResult BeginLoadTab(string session, DunningProposal search, int flags, DunningProposalUsedFields fields_to_load, SearchParameters search_parameters, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadTab", new object[] {
                        session,
                        search,
                        flags,
                        fields_to_load,
                        search_parameters}, callback, asyncState);
        }
        
        public DunningProposal[] EndLoadTab(System.IAsyncResult asyncResult, out Message[] messages) {
            object[] results = this.EndInvoke(asyncResult);
            messages = ((Message[])(results[1]));
            return ((DunningProposal[])(results[0]));
        }
        
        public void LoadTabAsync(string session, DunningProposal search, int flags, DunningProposalUsedFields fields_to_load, SearchParameters search_parameters) {
            this.LoadTabAsync(session, search, flags, fields_to_load, search_parameters, null);
        }
        
        public void LoadTabAsync(string session, DunningProposal search, int flags, DunningProposalUsedFields fields_to_load, SearchParameters search_parameters, object userState) {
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
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/GetPrintInfo", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public DunningProposalPrintInfo[] GetPrintInfo(string session, int proposalID, out Message[] messages) {
            object[] results = this.Invoke("GetPrintInfo", new object[] {
                        session,
                        proposalID});
            messages = ((Message[])(results[1]));
            return ((DunningProposalPrintInfo[])(results[0]));
        }
        
        public System.IAsyncResult BeginGetPrintInfo(string session, int proposalID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetPrintInfo", new object[] {
                        session,
                        proposalID}, callback, asyncState);
        }
        
        public DunningProposalPrintInfo[] EndGetPrintInfo(System.IAsyncResult asyncResult, out Message[] messages) {
            object[] results = this.EndInvoke(asyncResult);
            messages = ((Message[])(results[1]));
            return ((DunningProposalPrintInfo[])(results[0]));
        }
        
        public void GetPrintInfoAsync(string session, int proposalID) {
            this.GetPrintInfoAsync(session, proposalID, null);
        }
        
        public void GetPrintInfoAsync(string session, int proposalID, object userState) {
            if ((this.GetPrintInfoOperationCompleted == null)) {
                this.GetPrintInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPrintInfoOperationCompleted);
            }
            this.InvokeAsync("GetPrintInfo", new object[] {
                        session,
                        proposalID}, this.GetPrintInfoOperationCompleted, userState);
        }
        
        private void OnGetPrintInfoOperationCompleted(object arg) {
            if ((this.GetPrintInfoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetPrintInfoCompleted(this, new GetPrintInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/LoadTabTest", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public DunningProposal[] LoadTabTest(string session, bool use_external_template, bool no_longer_editable, bool notification_completed) {
            object[] results = this.Invoke("LoadTabTest", new object[] {
                        session,
                        use_external_template,
                        no_longer_editable,
                        notification_completed});
            return ((DunningProposal[])(results[0]));
        }
        
        public System.IAsyncResult BeginLoadTabTest(string session, bool use_external_template, bool no_longer_editable, bool notification_completed, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadTabTest", new object[] {
                        session,
                        use_external_template,
                        no_longer_editable,
                        notification_completed}, callback, asyncState);
        }
        
        public DunningProposal[] EndLoadTabTest(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((DunningProposal[])(results[0]));
        }
        
        public void LoadTabTestAsync(string session, bool use_external_template, bool no_longer_editable, bool notification_completed) {
            this.LoadTabTestAsync(session, use_external_template, no_longer_editable, notification_completed, null);
        }
        
        public void LoadTabTestAsync(string session, bool use_external_template, bool no_longer_editable, bool notification_completed, object userState) {
            if ((this.LoadTabTestOperationCompleted == null)) {
                this.LoadTabTestOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLoadTabTestOperationCompleted);
            }
            this.InvokeAsync("LoadTabTest", new object[] {
                        session,
                        use_external_template,
                        no_longer_editable,
                        notification_completed}, this.LoadTabTestOperationCompleted, userState);
        }
        
        private void OnLoadTabTestOperationCompleted(object arg) {
            if ((this.LoadTabTestCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.LoadTabTestCompleted(this, new LoadTabTestCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/GetPrintInfoTest", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public DunningProposalPrintInfo[] GetPrintInfoTest(string session, int proposalID) {
            object[] results = this.Invoke("GetPrintInfoTest", new object[] {
                        session,
                        proposalID});
            return ((DunningProposalPrintInfo[])(results[0]));
        }
        
        public System.IAsyncResult BeginGetPrintInfoTest(string session, int proposalID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetPrintInfoTest", new object[] {
                        session,
                        proposalID}, callback, asyncState);
        }
        
        public DunningProposalPrintInfo[] EndGetPrintInfoTest(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((DunningProposalPrintInfo[])(results[0]));
        }
        
        public void GetPrintInfoTestAsync(string session, int proposalID) {
            this.GetPrintInfoTestAsync(session, proposalID, null);
        }
        
        public void GetPrintInfoTestAsync(string session, int proposalID, object userState) {
            if ((this.GetPrintInfoTestOperationCompleted == null)) {
                this.GetPrintInfoTestOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPrintInfoTestOperationCompleted);
            }
            this.InvokeAsync("GetPrintInfoTest", new object[] {
                        session,
                        proposalID}, this.GetPrintInfoTestOperationCompleted, userState);
        }
        
        private void OnGetPrintInfoTestOperationCompleted(object arg) {
            if ((this.GetPrintInfoTestCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetPrintInfoTestCompleted(this, new GetPrintInfoTestCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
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
}

namespace valreza.Jalretor.WebServiceClients.JalretorDunningProposal {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public class DunningProposal : Proposal {
        
        private string invoiceTypeField;
        
        private int dunningTypeField;
        
        private bool dunningTypeFieldSpecified;
        
        private bool publicSectorField;
        
        private bool publicSectorFieldSpecified;
        
        private System.DateTime paymentsUntilField;
        
        private bool paymentsUntilFieldSpecified;
        
        private int numberOfDunningLettersField;
        
        private bool numberOfDunningLettersFieldSpecified;
        
        private decimal totalAmountDunnedField;
        
        private bool totalAmountDunnedFieldSpecified;
        
        private bool chargesPostedField;
        
        private bool chargesPostedFieldSpecified;
        
        private bool useExternalTemplateField;
        
        private bool useExternalTemplateFieldSpecified;
        
        private bool printPerDunninglevelField;
        
        private bool printPerDunninglevelFieldSpecified;
        
        private DunningPropAccount[] accountTabField;
        
        public string InvoiceType {
            get {
                return this.invoiceTypeField;
            }
            set {
                this.invoiceTypeField = value;
            }
        }
        
        public int DunningType {
            get {
                return this.dunningTypeField;
            }
            set {
                this.dunningTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DunningTypeSpecified {
            get {
                return this.dunningTypeFieldSpecified;
            }
            set {
                this.dunningTypeFieldSpecified = value;
            }
        }
        
        public bool PublicSector {
            get {
                return this.publicSectorField;
            }
            set {
                this.publicSectorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PublicSectorSpecified {
            get {
                return this.publicSectorFieldSpecified;
            }
            set {
                this.publicSectorFieldSpecified = value;
            }
        }
        
        public System.DateTime PaymentsUntil {
            get {
                return this.paymentsUntilField;
            }
            set {
                this.paymentsUntilField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PaymentsUntilSpecified {
            get {
                return this.paymentsUntilFieldSpecified;
            }
            set {
                this.paymentsUntilFieldSpecified = value;
            }
        }
        
        public int NumberOfDunningLetters {
            get {
                return this.numberOfDunningLettersField;
            }
            set {
                this.numberOfDunningLettersField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NumberOfDunningLettersSpecified {
            get {
                return this.numberOfDunningLettersFieldSpecified;
            }
            set {
                this.numberOfDunningLettersFieldSpecified = value;
            }
        }
        
        public decimal TotalAmountDunned {
            get {
                return this.totalAmountDunnedField;
            }
            set {
                this.totalAmountDunnedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TotalAmountDunnedSpecified {
            get {
                return this.totalAmountDunnedFieldSpecified;
            }
            set {
                this.totalAmountDunnedFieldSpecified = value;
            }
        }
        
        public bool ChargesPosted {
            get {
                return this.chargesPostedField;
            }
            set {
                this.chargesPostedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ChargesPostedSpecified {
            get {
                return this.chargesPostedFieldSpecified;
            }
            set {
                this.chargesPostedFieldSpecified = value;
            }
        }
        
        public bool UseExternalTemplate {
            get {
                return this.useExternalTemplateField;
            }
            set {
                this.useExternalTemplateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UseExternalTemplateSpecified {
            get {
                return this.useExternalTemplateFieldSpecified;
            }
            set {
                this.useExternalTemplateFieldSpecified = value;
            }
        }
        
        public bool PrintPerDunninglevel {
            get {
                return this.printPerDunninglevelField;
            }
            set {
                this.printPerDunninglevelField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PrintPerDunninglevelSpecified {
            get {
                return this.printPerDunninglevelFieldSpecified;
            }
            set {
                this.printPerDunninglevelFieldSpecified = value;
            }
        }
        
        public DunningPropAccount[] AccountTab {
            get {
                return this.accountTabField;
            }
            set {
                this.accountTabField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public class DunningPropAccount : ProposalAccount {
        
        private string dunningTypeField;
        
        private System.DateTime paymentsUntilField;
        
        private bool paymentsUntilFieldSpecified;
        
        private string dunningLevelField;
        
        private System.DateTime lastDunningDateField;
        
        private bool lastDunningDateFieldSpecified;
        
        private bool existingLawCaseField;
        
        private bool existingLawCaseFieldSpecified;
        
        private decimal interestRateField;
        
        private bool interestRateFieldSpecified;
        
        private decimal interestChargedField;
        
        private bool interestChargedFieldSpecified;
        
        private decimal sumInterestChargedField;
        
        private bool sumInterestChargedFieldSpecified;
        
        private decimal dunningChargeField;
        
        private bool dunningChargeFieldSpecified;
        
        private decimal sumDunningChargesField;
        
        private bool sumDunningChargesFieldSpecified;
        
        private decimal dCfromGradingField;
        
        private bool dCfromGradingFieldSpecified;
        
        private decimal dCPrevDunnedField;
        
        private bool dCPrevDunnedFieldSpecified;
        
        private decimal sumDCsFromGradingField;
        
        private bool sumDCsFromGradingFieldSpecified;
        
        private decimal latePaymentFineField;
        
        private bool latePaymentFineFieldSpecified;
        
        private decimal sumLatePaymentFinesField;
        
        private bool sumLatePaymentFinesFieldSpecified;
        
        private decimal principalClaimField;
        
        private bool principalClaimFieldSpecified;
        
        private decimal subsidaryClaimField;
        
        private bool subsidaryClaimFieldSpecified;
        
        private decimal totalClaimField;
        
        private bool totalClaimFieldSpecified;
        
        private decimal totalAmountField;
        
        private bool totalAmountFieldSpecified;
        
        private decimal sumAllOIsField;
        
        private bool sumAllOIsFieldSpecified;
        
        private decimal sumLawCasesField;
        
        private bool sumLawCasesFieldSpecified;
        
        private System.DateTime paymentExpectedByField;
        
        private bool paymentExpectedByFieldSpecified;
        
        private string rOCAddressField;
        
        private int legalFormField;
        
        private bool legalFormFieldSpecified;
        
        private string dunningLetterTemplateField;
        
        private string externalTemplateField;
        
        private DunningProposalOI[] oITabField;
        
        public string DunningType {
            get {
                return this.dunningTypeField;
            }
            set {
                this.dunningTypeField = value;
            }
        }
        
        public System.DateTime PaymentsUntil {
            get {
                return this.paymentsUntilField;
            }
            set {
                this.paymentsUntilField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PaymentsUntilSpecified {
            get {
                return this.paymentsUntilFieldSpecified;
            }
            set {
                this.paymentsUntilFieldSpecified = value;
            }
        }
        
        public string DunningLevel {
            get {
                return this.dunningLevelField;
            }
            set {
                this.dunningLevelField = value;
            }
        }
        
        public System.DateTime LastDunningDate {
            get {
                return this.lastDunningDateField;
            }
            set {
                this.lastDunningDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LastDunningDateSpecified {
            get {
                return this.lastDunningDateFieldSpecified;
            }
            set {
                this.lastDunningDateFieldSpecified = value;
            }
        }
        
        public bool ExistingLawCase {
            get {
                return this.existingLawCaseField;
            }
            set {
                this.existingLawCaseField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ExistingLawCaseSpecified {
            get {
                return this.existingLawCaseFieldSpecified;
            }
            set {
                this.existingLawCaseFieldSpecified = value;
            }
        }
        
        public decimal InterestRate {
            get {
                return this.interestRateField;
            }
            set {
                this.interestRateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool InterestRateSpecified {
            get {
                return this.interestRateFieldSpecified;
            }
            set {
                this.interestRateFieldSpecified = value;
            }
        }
        
        public decimal InterestCharged {
            get {
                return this.interestChargedField;
            }
            set {
                this.interestChargedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool InterestChargedSpecified {
            get {
                return this.interestChargedFieldSpecified;
            }
            set {
                this.interestChargedFieldSpecified = value;
            }
        }
        
        public decimal SumInterestCharged {
            get {
                return this.sumInterestChargedField;
            }
            set {
                this.sumInterestChargedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SumInterestChargedSpecified {
            get {
                return this.sumInterestChargedFieldSpecified;
            }
            set {
                this.sumInterestChargedFieldSpecified = value;
            }
        }
        
        public decimal DunningCharge {
            get {
                return this.dunningChargeField;
            }
            set {
                this.dunningChargeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DunningChargeSpecified {
            get {
                return this.dunningChargeFieldSpecified;
            }
            set {
                this.dunningChargeFieldSpecified = value;
            }
        }
        
        public decimal SumDunningCharges {
            get {
                return this.sumDunningChargesField;
            }
            set {
                this.sumDunningChargesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SumDunningChargesSpecified {
            get {
                return this.sumDunningChargesFieldSpecified;
            }
            set {
                this.sumDunningChargesFieldSpecified = value;
            }
        }
        
        public decimal DCfromGrading {
            get {
                return this.dCfromGradingField;
            }
            set {
                this.dCfromGradingField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DCfromGradingSpecified {
            get {
                return this.dCfromGradingFieldSpecified;
            }
            set {
                this.dCfromGradingFieldSpecified = value;
            }
        }
        
        public decimal DCPrevDunned {
            get {
                return this.dCPrevDunnedField;
            }
            set {
                this.dCPrevDunnedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DCPrevDunnedSpecified {
            get {
                return this.dCPrevDunnedFieldSpecified;
            }
            set {
                this.dCPrevDunnedFieldSpecified = value;
            }
        }
        
        public decimal SumDCsFromGrading {
            get {
                return this.sumDCsFromGradingField;
            }
            set {
                this.sumDCsFromGradingField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SumDCsFromGradingSpecified {
            get {
                return this.sumDCsFromGradingFieldSpecified;
            }
            set {
                this.sumDCsFromGradingFieldSpecified = value;
            }
        }
        
        public decimal LatePaymentFine {
            get {
                return this.latePaymentFineField;
            }
            set {
                this.latePaymentFineField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LatePaymentFineSpecified {
            get {
                return this.latePaymentFineFieldSpecified;
            }
            set {
                this.latePaymentFineFieldSpecified = value;
            }
        }
        
        public decimal SumLatePaymentFines {
            get {
                return this.sumLatePaymentFinesField;
            }
            set {
                this.sumLatePaymentFinesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SumLatePaymentFinesSpecified {
            get {
                return this.sumLatePaymentFinesFieldSpecified;
            }
            set {
                this.sumLatePaymentFinesFieldSpecified = value;
            }
        }
        
        public decimal PrincipalClaim {
            get {
                return this.principalClaimField;
            }
            set {
                this.principalClaimField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PrincipalClaimSpecified {
            get {
                return this.principalClaimFieldSpecified;
            }
            set {
                this.principalClaimFieldSpecified = value;
            }
        }
        
        public decimal SubsidaryClaim {
            get {
                return this.subsidaryClaimField;
            }
            set {
                this.subsidaryClaimField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SubsidaryClaimSpecified {
            get {
                return this.subsidaryClaimFieldSpecified;
            }
            set {
                this.subsidaryClaimFieldSpecified = value;
            }
        }
        
        public decimal TotalClaim {
            get {
                return this.totalClaimField;
            }
            set {
                this.totalClaimField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TotalClaimSpecified {
            get {
                return this.totalClaimFieldSpecified;
            }
            set {
                this.totalClaimFieldSpecified = value;
            }
        }
        
        public decimal TotalAmount {
            get {
                return this.totalAmountField;
            }
            set {
                this.totalAmountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TotalAmountSpecified {
            get {
                return this.totalAmountFieldSpecified;
            }
            set {
                this.totalAmountFieldSpecified = value;
            }
        }
        
        public decimal SumAllOIs {
            get {
                return this.sumAllOIsField;
            }
            set {
                this.sumAllOIsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SumAllOIsSpecified {
            get {
                return this.sumAllOIsFieldSpecified;
            }
            set {
                this.sumAllOIsFieldSpecified = value;
            }
        }
        
        public decimal SumLawCases {
            get {
                return this.sumLawCasesField;
            }
            set {
                this.sumLawCasesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SumLawCasesSpecified {
            get {
                return this.sumLawCasesFieldSpecified;
            }
            set {
                this.sumLawCasesFieldSpecified = value;
            }
        }
        
        public System.DateTime PaymentExpectedBy {
            get {
                return this.paymentExpectedByField;
            }
            set {
                this.paymentExpectedByField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PaymentExpectedBySpecified {
            get {
                return this.paymentExpectedByFieldSpecified;
            }
            set {
                this.paymentExpectedByFieldSpecified = value;
            }
        }
        
        public string ROCAddress {
            get {
                return this.rOCAddressField;
            }
            set {
                this.rOCAddressField = value;
            }
        }
        
        public int LegalForm {
            get {
                return this.legalFormField;
            }
            set {
                this.legalFormField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LegalFormSpecified {
            get {
                return this.legalFormFieldSpecified;
            }
            set {
                this.legalFormFieldSpecified = value;
            }
        }
        
        public string DunningLetterTemplate {
            get {
                return this.dunningLetterTemplateField;
            }
            set {
                this.dunningLetterTemplateField = value;
            }
        }
        
        public string ExternalTemplate {
            get {
                return this.externalTemplateField;
            }
            set {
                this.externalTemplateField = value;
            }
        }
        
        public DunningProposalOI[] OITab {
            get {
                return this.oITabField;
            }
            set {
                this.oITabField = value;
            }
        }
    }
}
