namespace valreza.Jalretor.WebServiceClients.JalretorCustomer {
  using System.Xml.Serialization;


  /// <remarks/>
  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
  [System.SerializableAttribute()]
  [System.Xml.Serialization.XmlIncludeAttribute(typeof(PersAccountUsedFields))]
  [System.Xml.Serialization.XmlIncludeAttribute(typeof(CustomerUsedFields))]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
  public partial class AccountUsedFields : ServiceDataUsedFields {
    
    private string classField;
    
    private string accountNoField;
    
    private string designationField;
    
    private string designation2Field;
    
    private string matchcodeField;
    
    private string rightField;
    
    private string asOIAccountField;
    
    private string postBlockedField;
    
    private string validFromField;
    
    private string validToField;
    
    private string deleteRegisteredField;
    
    private string lastAccPageField;
    
    private string designationPrevField;
    
    private string designation2PrevField;
    
    private string oldDescValidUntilField;
    
    private string changeDateField;
    
    private string changedByField;
    
    private string versionField;
    
    private string groupObjectField;
    
    private string indivDifferenceField;
    
    private string balanceAmountField;
    
    private string dimension5Field;
    
    private string dimension6Field;
    
    private string accountingWithDim5Field;
    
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
    public string AccountNo {
      get {
        return this.accountNoField;
      }
      set {
        this.accountNoField = value;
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
    public string Right {
      get {
        return this.rightField;
      }
      set {
        this.rightField = value;
      }
    }
    
    /// <remarks/>
    public string AsOIAccount {
      get {
        return this.asOIAccountField;
      }
      set {
        this.asOIAccountField = value;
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
    public string ValidFrom {
      get {
        return this.validFromField;
      }
      set {
        this.validFromField = value;
      }
    }
    
    /// <remarks/>
    public string ValidTo {
      get {
        return this.validToField;
      }
      set {
        this.validToField = value;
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
    public string LastAccPage {
      get {
        return this.lastAccPageField;
      }
      set {
        this.lastAccPageField = value;
      }
    }
    
    /// <remarks/>
    public string DesignationPrev {
      get {
        return this.designationPrevField;
      }
      set {
        this.designationPrevField = value;
      }
    }
    
    /// <remarks/>
    public string Designation2Prev {
      get {
        return this.designation2PrevField;
      }
      set {
        this.designation2PrevField = value;
      }
    }
    
    /// <remarks/>
    public string OldDescValidUntil {
      get {
        return this.oldDescValidUntilField;
      }
      set {
        this.oldDescValidUntilField = value;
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
    public string BalanceAmount {
      get {
        return this.balanceAmountField;
      }
      set {
        this.balanceAmountField = value;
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
    public string AccountingWithDim5 {
      get {
        return this.accountingWithDim5Field;
      }
      set {
        this.accountingWithDim5Field = value;
      }
    }
  }
}
