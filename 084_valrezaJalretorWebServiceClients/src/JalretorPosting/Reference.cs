namespace valreza.Jalretor.WebServiceClients.JalretorPosting {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="PostingServiceSoap", Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceData))]
    public partial class PostingService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback LoadTabOperationCompleted;
        
        private System.Threading.SendOrPostCallback SettleOperationCompleted;
        
        private System.Threading.SendOrPostCallback UndoSettleOperationCompleted;

        private System.Threading.SendOrPostCallback LoadTabTestOperationCompleted;

        private bool useDefaultCredentialsSetExplicitly;

        /// <remarks/>
        public PostingService() {
            Url = global::valreza.Jalretor.WebServiceClients.Properties.Settings.Default.valreza_Jalretor_WebServiceClients_JalretorPosting_PostingService;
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
        public event SettleCompletedEventHandler SettleCompleted;
        
        /// <remarks/>
        public event UndoSettleCompletedEventHandler UndoSettleCompleted;

        /// <remarks/>
        public event LoadTabTestCompletedEventHandler LoadTabTestCompleted;

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/LoadTab", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Posting[] LoadTab(string session, Posting search, int flags, PostingUsedFields fields_to_load, SearchParameters search_parameters, out Message[] messages) {
            object[] results = this.Invoke("LoadTab", new object[] {
                        session,
                        search,
                        flags,
                        fields_to_load,
                        search_parameters});
            messages = ((Message[])(results[1]));
            return ((Posting[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoadTab(string session, Posting search, int flags, PostingUsedFields fields_to_load, SearchParameters search_parameters, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadTab", new object[] {
                        session,
                        search,
                        flags,
                        fields_to_load,
                        search_parameters}, callback, asyncState);
        }
        
        /// <remarks/>
        public Posting[] EndLoadTab(System.IAsyncResult asyncResult, out Message[] messages) {
            object[] results = this.EndInvoke(asyncResult);
            messages = ((Message[])(results[1]));
            return ((Posting[])(results[0]));
        }
        
        /// <remarks/>
        public void LoadTabAsync(string session, Posting search, int flags, PostingUsedFields fields_to_load, SearchParameters search_parameters) {
            this.LoadTabAsync(session, search, flags, fields_to_load, search_parameters, null);
        }
        
        /// <remarks/>
        public void LoadTabAsync(string session, Posting search, int flags, PostingUsedFields fields_to_load, SearchParameters search_parameters, object userState) {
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
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/Settle", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool Settle(string session, string account, int[] keyList, out Message[] messages) {
            object[] results = this.Invoke("Settle", new object[] {
                        session,
                        account,
                        keyList});
            messages = ((Message[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginSettle(string session, string account, int[] keyList, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Settle", new object[] {
                        session,
                        account,
                        keyList}, callback, asyncState);
        }
        
        /// <remarks/>
        public bool EndSettle(System.IAsyncResult asyncResult, out Message[] messages) {
            object[] results = this.EndInvoke(asyncResult);
            messages = ((Message[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void SettleAsync(string session, string account, int[] keyList) {
            this.SettleAsync(session, account, keyList, null);
        }
        
        /// <remarks/>
        public void SettleAsync(string session, string account, int[] keyList, object userState) {
            if ((this.SettleOperationCompleted == null)) {
                this.SettleOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSettleOperationCompleted);
            }
            this.InvokeAsync("Settle", new object[] {
                        session,
                        account,
                        keyList}, this.SettleOperationCompleted, userState);
        }
        
        private void OnSettleOperationCompleted(object arg) {
            if ((this.SettleCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SettleCompleted(this, new SettleCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/UndoSettle", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UndoSettle(string session, string account, int genLedgNumber, out Message[] messages) {
            object[] results = this.Invoke("UndoSettle", new object[] {
                        session,
                        account,
                        genLedgNumber});
            messages = ((Message[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginUndoSettle(string session, string account, int genLedgNumber, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UndoSettle", new object[] {
                        session,
                        account,
                        genLedgNumber}, callback, asyncState);
        }
        
        /// <remarks/>
        public bool EndUndoSettle(System.IAsyncResult asyncResult, out Message[] messages) {
            object[] results = this.EndInvoke(asyncResult);
            messages = ((Message[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void UndoSettleAsync(string session, string account, int genLedgNumber) {
            this.UndoSettleAsync(session, account, genLedgNumber, null);
        }
        
        /// <remarks/>
        public void UndoSettleAsync(string session, string account, int genLedgNumber, object userState) {
            if ((this.UndoSettleOperationCompleted == null)) {
                this.UndoSettleOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUndoSettleOperationCompleted);
            }
            this.InvokeAsync("UndoSettle", new object[] {
                        session,
                        account,
                        genLedgNumber}, this.UndoSettleOperationCompleted, userState);
        }
        
        private void OnUndoSettleOperationCompleted(object arg) {
            if ((this.UndoSettleCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UndoSettleCompleted(this, new UndoSettleCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/LoadTabTest", RequestNamespace = "http://jalretor-software/webservices/", ResponseNamespace = "http://jalretor-software/webservices/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Posting[] LoadTabTest(string Session, string Account) {
            object[] results = this.Invoke("LoadTabTest", new object[] {
                        Session,
                        Account});
            return ((Posting[])(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginLoadTabTest(string Session, string Account, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadTabTest", new object[] {
                        Session,
                        Account}, callback, asyncState);
        }

        /// <remarks/>
        public Posting[] EndLoadTabTest(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((Posting[])(results[0]));
        }

        /// <remarks/>
        public void LoadTabTestAsync(string Session, string Account) {
            this.LoadTabTestAsync(Session, Account, null);
        }

        /// <remarks/>
        public void LoadTabTestAsync(string Session, string Account, object userState) {
            if ((this.LoadTabTestOperationCompleted == null)) {
                this.LoadTabTestOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLoadTabTestOperationCompleted);
            }
            this.InvokeAsync("LoadTabTest", new object[] {
                        Session,
                        Account}, this.LoadTabTestOperationCompleted, userState);
        }

        private void OnLoadTabTestOperationCompleted(object arg) {
            if ((this.LoadTabTestCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.LoadTabTestCompleted(this, new LoadTabTestCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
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
    public partial class Posting : ServiceData {
        
        private int transactionKeyField;
        
        private bool transactionKeyFieldSpecified;
        
        private string accountField;
        
        private string classField;
        
        private string postingPeriodField;
        
        private int taxCodeField;
        
        private bool taxCodeFieldSpecified;
        
        private string postingIDField;
        
        private string infoContraAccountField;
        
        private decimal debitField;
        
        private bool debitFieldSpecified;
        
        private decimal creditField;
        
        private bool creditFieldSpecified;
        
        private decimal postingAmountField;
        
        private bool postingAmountFieldSpecified;
        
        private decimal turnoverField;
        
        private bool turnoverFieldSpecified;
        
        private string textField;
        
        private decimal fCDebitField;
        
        private bool fCDebitFieldSpecified;
        
        private decimal fCCreditField;
        
        private bool fCCreditFieldSpecified;
        
        private decimal fCPostingAmountField;
        
        private bool fCPostingAmountFieldSpecified;
        
        private decimal fCTurnoverField;
        
        private bool fCTurnoverFieldSpecified;
        
        private string transTypeField;
        
        private int ledgerEntryNumberField;
        
        private bool ledgerEntryNumberFieldSpecified;
        
        private System.DateTime entryOnField;
        
        private bool entryOnFieldSpecified;
        
        private string entryFromField;
        
        private System.DateTime postingOnField;
        
        private bool postingOnFieldSpecified;
        
        private string postingFromField;
        
        private System.DateTime transDateField;
        
        private bool transDateFieldSpecified;
        
        private string transNumberField;
        
        private string internalTransNoField;
        
        private string refField;
        
        private string currencyField;
        
        private decimal rateField;
        
        private bool rateFieldSpecified;
        
        private string originField;
        
        private int genLedgeSettlementNumberField;
        
        private bool genLedgeSettlementNumberFieldSpecified;
        
        private bool genLedgeSettlementField;
        
        private bool genLedgeSettlementFieldSpecified;
        
        private bool selectedToPrintField;
        
        private bool selectedToPrintFieldSpecified;
        
        private string groupMovementTypeField;
        
        private string commentOnPostingField;
        
        private int sourceCompanyField;
        
        private bool sourceCompanyFieldSpecified;
        
        private string rightField;
        
        private string accountDesignationField;
        
        private string accountDesignation2Field;
        
        private string dimension5Field;
        
        private string dimension6Field;
        
        private decimal partiallySelectedPostingAmountField;
        
        private bool partiallySelectedPostingAmountFieldSpecified;
        
        private decimal partiallySelectedFCPostingAmountField;
        
        private bool partiallySelectedFCPostingAmountFieldSpecified;
        
        private CAccData[] cAccDataTabField;
        
        /// <remarks/>
        public int TransactionKey {
            get {
                return this.transactionKeyField;
            }
            set {
                this.transactionKeyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TransactionKeySpecified {
            get {
                return this.transactionKeyFieldSpecified;
            }
            set {
                this.transactionKeyFieldSpecified = value;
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
        public string Class {
            get {
                return this.classField;
            }
            set {
                this.classField = value;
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
        public int TaxCode {
            get {
                return this.taxCodeField;
            }
            set {
                this.taxCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TaxCodeSpecified {
            get {
                return this.taxCodeFieldSpecified;
            }
            set {
                this.taxCodeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string PostingID {
            get {
                return this.postingIDField;
            }
            set {
                this.postingIDField = value;
            }
        }
        
        /// <remarks/>
        public string InfoContraAccount {
            get {
                return this.infoContraAccountField;
            }
            set {
                this.infoContraAccountField = value;
            }
        }
        
        /// <remarks/>
        public decimal Debit {
            get {
                return this.debitField;
            }
            set {
                this.debitField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DebitSpecified {
            get {
                return this.debitFieldSpecified;
            }
            set {
                this.debitFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal Credit {
            get {
                return this.creditField;
            }
            set {
                this.creditField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CreditSpecified {
            get {
                return this.creditFieldSpecified;
            }
            set {
                this.creditFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal PostingAmount {
            get {
                return this.postingAmountField;
            }
            set {
                this.postingAmountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PostingAmountSpecified {
            get {
                return this.postingAmountFieldSpecified;
            }
            set {
                this.postingAmountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal Turnover {
            get {
                return this.turnoverField;
            }
            set {
                this.turnoverField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TurnoverSpecified {
            get {
                return this.turnoverFieldSpecified;
            }
            set {
                this.turnoverFieldSpecified = value;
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
        public decimal FCDebit {
            get {
                return this.fCDebitField;
            }
            set {
                this.fCDebitField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FCDebitSpecified {
            get {
                return this.fCDebitFieldSpecified;
            }
            set {
                this.fCDebitFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal FCCredit {
            get {
                return this.fCCreditField;
            }
            set {
                this.fCCreditField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FCCreditSpecified {
            get {
                return this.fCCreditFieldSpecified;
            }
            set {
                this.fCCreditFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal FCPostingAmount {
            get {
                return this.fCPostingAmountField;
            }
            set {
                this.fCPostingAmountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FCPostingAmountSpecified {
            get {
                return this.fCPostingAmountFieldSpecified;
            }
            set {
                this.fCPostingAmountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal FCTurnover {
            get {
                return this.fCTurnoverField;
            }
            set {
                this.fCTurnoverField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FCTurnoverSpecified {
            get {
                return this.fCTurnoverFieldSpecified;
            }
            set {
                this.fCTurnoverFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string TransType {
            get {
                return this.transTypeField;
            }
            set {
                this.transTypeField = value;
            }
        }
        
        /// <remarks/>
        public int LedgerEntryNumber {
            get {
                return this.ledgerEntryNumberField;
            }
            set {
                this.ledgerEntryNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LedgerEntryNumberSpecified {
            get {
                return this.ledgerEntryNumberFieldSpecified;
            }
            set {
                this.ledgerEntryNumberFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime EntryOn {
            get {
                return this.entryOnField;
            }
            set {
                this.entryOnField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EntryOnSpecified {
            get {
                return this.entryOnFieldSpecified;
            }
            set {
                this.entryOnFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string EntryFrom {
            get {
                return this.entryFromField;
            }
            set {
                this.entryFromField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime PostingOn {
            get {
                return this.postingOnField;
            }
            set {
                this.postingOnField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PostingOnSpecified {
            get {
                return this.postingOnFieldSpecified;
            }
            set {
                this.postingOnFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string PostingFrom {
            get {
                return this.postingFromField;
            }
            set {
                this.postingFromField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime TransDate {
            get {
                return this.transDateField;
            }
            set {
                this.transDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TransDateSpecified {
            get {
                return this.transDateFieldSpecified;
            }
            set {
                this.transDateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string TransNumber {
            get {
                return this.transNumberField;
            }
            set {
                this.transNumberField = value;
            }
        }
        
        /// <remarks/>
        public string InternalTransNo {
            get {
                return this.internalTransNoField;
            }
            set {
                this.internalTransNoField = value;
            }
        }
        
        /// <remarks/>
        public string Ref {
            get {
                return this.refField;
            }
            set {
                this.refField = value;
            }
        }
        
        /// <remarks/>
        public string Currency {
            get {
                return this.currencyField;
            }
            set {
                this.currencyField = value;
            }
        }
        
        /// <remarks/>
        public decimal Rate {
            get {
                return this.rateField;
            }
            set {
                this.rateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RateSpecified {
            get {
                return this.rateFieldSpecified;
            }
            set {
                this.rateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string Origin {
            get {
                return this.originField;
            }
            set {
                this.originField = value;
            }
        }
        
        /// <remarks/>
        public int GenLedgeSettlementNumber {
            get {
                return this.genLedgeSettlementNumberField;
            }
            set {
                this.genLedgeSettlementNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GenLedgeSettlementNumberSpecified {
            get {
                return this.genLedgeSettlementNumberFieldSpecified;
            }
            set {
                this.genLedgeSettlementNumberFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool GenLedgeSettlement {
            get {
                return this.genLedgeSettlementField;
            }
            set {
                this.genLedgeSettlementField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GenLedgeSettlementSpecified {
            get {
                return this.genLedgeSettlementFieldSpecified;
            }
            set {
                this.genLedgeSettlementFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool SelectedToPrint {
            get {
                return this.selectedToPrintField;
            }
            set {
                this.selectedToPrintField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SelectedToPrintSpecified {
            get {
                return this.selectedToPrintFieldSpecified;
            }
            set {
                this.selectedToPrintFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string GroupMovementType {
            get {
                return this.groupMovementTypeField;
            }
            set {
                this.groupMovementTypeField = value;
            }
        }
        
        /// <remarks/>
        public string CommentOnPosting {
            get {
                return this.commentOnPostingField;
            }
            set {
                this.commentOnPostingField = value;
            }
        }
        
        /// <remarks/>
        public int SourceCompany {
            get {
                return this.sourceCompanyField;
            }
            set {
                this.sourceCompanyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SourceCompanySpecified {
            get {
                return this.sourceCompanyFieldSpecified;
            }
            set {
                this.sourceCompanyFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string Right {
            get {
                return this.rightField;
            }
            set {
                this.rightField = value;
            }
        }
        
        /// <remarks/>
        public string AccountDesignation {
            get {
                return this.accountDesignationField;
            }
            set {
                this.accountDesignationField = value;
            }
        }
        
        /// <remarks/>
        public string AccountDesignation2 {
            get {
                return this.accountDesignation2Field;
            }
            set {
                this.accountDesignation2Field = value;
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
        public decimal PartiallySelectedPostingAmount {
            get {
                return this.partiallySelectedPostingAmountField;
            }
            set {
                this.partiallySelectedPostingAmountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PartiallySelectedPostingAmountSpecified {
            get {
                return this.partiallySelectedPostingAmountFieldSpecified;
            }
            set {
                this.partiallySelectedPostingAmountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal PartiallySelectedFCPostingAmount {
            get {
                return this.partiallySelectedFCPostingAmountField;
            }
            set {
                this.partiallySelectedFCPostingAmountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PartiallySelectedFCPostingAmountSpecified {
            get {
                return this.partiallySelectedFCPostingAmountFieldSpecified;
            }
            set {
                this.partiallySelectedFCPostingAmountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public CAccData[] CAccDataTab {
            get {
                return this.cAccDataTabField;
            }
            set {
                this.cAccDataTabField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class CAccData : ServiceData {
        
        private string costCenterField;
        
        private string costObjectField;
        
        private string dimension3Field;
        
        private string dimension4Field;
        
        private string dimension5Field;
        
        private string dimension6Field;
        
        private string dimension7Field;
        
        private string dimension8Field;
        
        private string discountAccountField;
        
        private int taxCodeField;
        
        private bool taxCodeFieldSpecified;
        
        private decimal amountField;
        
        private bool amountFieldSpecified;
        
        private decimal fCAmountField;
        
        private bool fCAmountFieldSpecified;
        
        private decimal quantityField;
        
        private bool quantityFieldSpecified;
        
        private string unitField;
        
        private int apportioningField;
        
        private bool apportioningFieldSpecified;
        
        private decimal factorVariablePartField;
        
        private bool factorVariablePartFieldSpecified;
        
        private bool statisticalField;
        
        private bool statisticalFieldSpecified;
        
        private string costElementField;
        
        private string accountNoField;
        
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
        public string DiscountAccount {
            get {
                return this.discountAccountField;
            }
            set {
                this.discountAccountField = value;
            }
        }
        
        /// <remarks/>
        public int TaxCode {
            get {
                return this.taxCodeField;
            }
            set {
                this.taxCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TaxCodeSpecified {
            get {
                return this.taxCodeFieldSpecified;
            }
            set {
                this.taxCodeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal Amount {
            get {
                return this.amountField;
            }
            set {
                this.amountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AmountSpecified {
            get {
                return this.amountFieldSpecified;
            }
            set {
                this.amountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal FCAmount {
            get {
                return this.fCAmountField;
            }
            set {
                this.fCAmountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FCAmountSpecified {
            get {
                return this.fCAmountFieldSpecified;
            }
            set {
                this.fCAmountFieldSpecified = value;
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
        public string Unit {
            get {
                return this.unitField;
            }
            set {
                this.unitField = value;
            }
        }
        
        /// <remarks/>
        public int Apportioning {
            get {
                return this.apportioningField;
            }
            set {
                this.apportioningField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ApportioningSpecified {
            get {
                return this.apportioningFieldSpecified;
            }
            set {
                this.apportioningFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal FactorVariablePart {
            get {
                return this.factorVariablePartField;
            }
            set {
                this.factorVariablePartField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FactorVariablePartSpecified {
            get {
                return this.factorVariablePartFieldSpecified;
            }
            set {
                this.factorVariablePartFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool Statistical {
            get {
                return this.statisticalField;
            }
            set {
                this.statisticalField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StatisticalSpecified {
            get {
                return this.statisticalFieldSpecified;
            }
            set {
                this.statisticalFieldSpecified = value;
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
        public string AccountNo {
            get {
                return this.accountNoField;
            }
            set {
                this.accountNoField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CAccData))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Posting))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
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
}
