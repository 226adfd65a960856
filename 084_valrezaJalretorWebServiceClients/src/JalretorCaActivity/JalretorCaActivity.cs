namespace valreza.Jalretor.WebServiceClients.JalretorCaActivity {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.ComponentModel;
    using System.Web.Services;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="CaActivityServiceSoap", Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceData))]
    public partial class CaActivityService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback LoadTabOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveTabOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveOperationCompleted;

		private bool useDefaultCredentialsSetExplicitly;

        public CaActivityService() {
            this.Url = "http://accounting-server.example/Produktiv/Rechnungswesen/services/WS7Base/CaActivityService.asmx";
			
			if ((this.IsLocalFileSystemWebService(this.Url) == true))
			{
				this.UseDefaultCredentials = true;
				this.useDefaultCredentialsSetExplicitly = false;
            }
			else
			{
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }

		public new string Url
		{
			get
			{
				return base.Url;
			}
			set
			{
				if (((this.IsLocalFileSystemWebService(base.Url) == true)
							&& (this.useDefaultCredentialsSetExplicitly == false)
							&& (this.IsLocalFileSystemWebService(value) == false)))
				{
					base.UseDefaultCredentials = false;
				}
				base.Url = value;
			}
		}

		public new bool UseDefaultCredentials
		{
			get
			{
				return base.UseDefaultCredentials;
			}
			set
			{
				base.UseDefaultCredentials = value;
				this.useDefaultCredentialsSetExplicitly = true;
			}
		}

        public event LoadTabCompletedEventHandler LoadTabCompleted;

        public event SaveTabCompletedEventHandler SaveTabCompleted;

        public event LoadCompletedEventHandler LoadCompleted;

        public event SaveCompletedEventHandler SaveCompleted;

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/LoadTab", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CaActivity[] LoadTab(string Session, CaActivity Search, int Flags, CaActivityUsedFields FieldsToLoad, SearchParameters SearchParams, out Message[] Messages) {
            object[] results = this.Invoke("LoadTab", new object[] {
                        Session,
                        Search,
                        Flags,
                        FieldsToLoad,
                        SearchParams});
            Messages = ((Message[])(results[1]));
            return ((CaActivity[])(results[0]));
        }
        
        public System.IAsyncResult BeginLoadTab(string Session, CaActivity Search, int Flags, CaActivityUsedFields FieldsToLoad, SearchParameters SearchParams, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadTab", new object[] {
                        Session,
                        Search,
                        Flags,
                        FieldsToLoad,
                        SearchParams}, callback, asyncState);
        }
        
        public CaActivity[] EndLoadTab(System.IAsyncResult asyncResult, out Message[] Messages) {
            object[] results = this.EndInvoke(asyncResult);
            Messages = ((Message[])(results[1]));
            return ((CaActivity[])(results[0]));
        }
        
        public void LoadTabAsync(string Session, CaActivity Search, int Flags, CaActivityUsedFields FieldsToLoad, SearchParameters SearchParams) {
            this.LoadTabAsync(Session, Search, Flags, FieldsToLoad, SearchParams, null);
        }
        
        public void LoadTabAsync(string Session, CaActivity Search, int Flags, CaActivityUsedFields FieldsToLoad, SearchParameters SearchParams, object userState) {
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
        public bool SaveTab(string Session, CaActivity[] DataTab, int Flags, CaActivityUsedFields FieldsToSave, out string[] KeyTab, out Message[] Messages) {
            object[] results = this.Invoke("SaveTab", new object[] {
                        Session,
                        DataTab,
                        Flags,
                        FieldsToSave});
            KeyTab = ((string[])(results[1]));
            Messages = ((Message[])(results[2]));
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginSaveTab(string Session, CaActivity[] DataTab, int Flags, CaActivityUsedFields FieldsToSave, System.AsyncCallback callback, object asyncState) {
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
        
        public void SaveTabAsync(string Session, CaActivity[] DataTab, int Flags, CaActivityUsedFields FieldsToSave) {
            this.SaveTabAsync(Session, DataTab, Flags, FieldsToSave, null);
        }
        
        public void SaveTabAsync(string Session, CaActivity[] DataTab, int Flags, CaActivityUsedFields FieldsToSave, object userState) {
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
        public CaActivity Load(string Session, string Key, int Flags, CaActivityUsedFields FieldsToLoad, out Message[] Messages) {
            object[] results = this.Invoke("Load", new object[] {
                        Session,
                        Key,
                        Flags,
                        FieldsToLoad});
            Messages = ((Message[])(results[1]));
            return ((CaActivity)(results[0]));
        }
        
        public System.IAsyncResult BeginLoad(string Session, string Key, int Flags, CaActivityUsedFields FieldsToLoad, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Load", new object[] {
                        Session,
                        Key,
                        Flags,
                        FieldsToLoad}, callback, asyncState);
        }
        
        public CaActivity EndLoad(System.IAsyncResult asyncResult, out Message[] Messages) {
            object[] results = this.EndInvoke(asyncResult);
            Messages = ((Message[])(results[1]));
            return ((CaActivity)(results[0]));
        }
        
        public void LoadAsync(string Session, string Key, int Flags, CaActivityUsedFields FieldsToLoad) {
            this.LoadAsync(Session, Key, Flags, FieldsToLoad, null);
        }
        
        public void LoadAsync(string Session, string Key, int Flags, CaActivityUsedFields FieldsToLoad, object userState) {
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
        public bool Save(string Session, CaActivity Data, int Flags, CaActivityUsedFields FieldsToSave, out string Key, out Message[] Messages) {
            object[] results = this.Invoke("Save", new object[] {
                        Session,
                        Data,
                        Flags,
                        FieldsToSave});
            Key = ((string)(results[1]));
            Messages = ((Message[])(results[2]));
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginSave(string Session, CaActivity Data, int Flags, CaActivityUsedFields FieldsToSave, System.AsyncCallback callback, object asyncState) {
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
        
        public void SaveAsync(string Session, CaActivity Data, int Flags, CaActivityUsedFields FieldsToSave) {
            this.SaveAsync(Session, Data, Flags, FieldsToSave, null);
        }
        
        public void SaveAsync(string Session, CaActivity Data, int Flags, CaActivityUsedFields FieldsToSave, object userState) {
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

		private bool IsLocalFileSystemWebService(string url)
		{
			if (((url == null)
						|| (url == string.Empty)))
			{
				return false;
			}
            System.Uri wsUri = new System.Uri(url);
			if (((wsUri.Port >= 1024)
						&& (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0)))
			{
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
    public partial class CaActivity : Masterdata {
        
        private string abbreviationField;
        
        private string designationField;
        
        private int typeField;
        
        private bool typeFieldSpecified;

        private string quantityUnitField;

        private int priceUnitField;
        
        private bool priceUnitFieldSpecified;
        
        private decimal price1Field;
        
        private bool price1FieldSpecified;
        
        private decimal price2Field;
        
        private bool price2FieldSpecified;
        
        private decimal price3Field;
        
        private bool price3FieldSpecified;
        
        private decimal price4Field;
        
        private bool price4FieldSpecified;
        
        private decimal price5Field;
        
        private bool price5FieldSpecified;
        
        private System.DateTime changeDateField;
        
        private bool changeDateFieldSpecified;
        
        private string changedByField;
        
        public string Abbreviation {
            get {
                return this.abbreviationField;
            }
            set {
                this.abbreviationField = value;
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
        
        public int Type {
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

        public string QuantityUnit {
            get {
                return this.quantityUnitField;
            }
            set {
                this.quantityUnitField = value;
            }
        }
        
        public int PriceUnit {
            get {
                return this.priceUnitField;
            }
            set {
                this.priceUnitField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PriceUnitSpecified {
            get {
                return this.priceUnitFieldSpecified;
            }
            set {
                this.priceUnitFieldSpecified = value;
            }
        }
        
        public decimal Price1 {
            get {
                return this.price1Field;
            }
            set {
                this.price1Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Price1Specified {
            get {
                return this.price1FieldSpecified;
            }
            set {
                this.price1FieldSpecified = value;
            }
        }
        
        public decimal Price2 {
            get {
                return this.price2Field;
            }
            set {
                this.price2Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Price2Specified {
            get {
                return this.price2FieldSpecified;
            }
            set {
                this.price2FieldSpecified = value;
            }
        }
        
        public decimal Price3 {
            get {
                return this.price3Field;
            }
            set {
                this.price3Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Price3Specified {
            get {
                return this.price3FieldSpecified;
            }
            set {
                this.price3FieldSpecified = value;
            }
        }
        
        public decimal Price4 {
            get {
                return this.price4Field;
            }
            set {
                this.price4Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Price4Specified {
            get {
                return this.price4FieldSpecified;
            }
            set {
                this.price4FieldSpecified = value;
            }
        }
        
        public decimal Price5 {
            get {
                return this.price5Field;
            }
            set {
                this.price5Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Price5Specified {
            get {
                return this.price5FieldSpecified;
            }
            set {
                this.price5FieldSpecified = value;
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
    }
}
