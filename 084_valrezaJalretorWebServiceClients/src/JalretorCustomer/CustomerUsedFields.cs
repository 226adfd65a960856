namespace valreza.Jalretor.WebServiceClients.JalretorCustomer {
  using System.Xml.Serialization;


  /// <remarks/>
  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
  [System.SerializableAttribute()]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
  public partial class CustomerUsedFields : PersAccountUsedFields {
    
    private string zaCExclusionField;
    
    private string dunningAddressNoField;
    
    private string dunningAddressStringField;
    
    private string dunningAddressNameField;
    
    private string debitAdviceField;
    
    private string dunExclusionReasonField;
    
    private string dunExclusionReason_TextField;
    
    private string zaCInformationTabField;
    
    /// <remarks/>
    public string ZaCExclusion {
      get {
        return this.zaCExclusionField;
      }
      set {
        this.zaCExclusionField = value;
      }
    }
    
    /// <remarks/>
    public string DunningAddressNo {
      get {
        return this.dunningAddressNoField;
      }
      set {
        this.dunningAddressNoField = value;
      }
    }
    
    /// <remarks/>
    public string DunningAddressString {
      get {
        return this.dunningAddressStringField;
      }
      set {
        this.dunningAddressStringField = value;
      }
    }
    
    /// <remarks/>
    public string DunningAddressName {
      get {
        return this.dunningAddressNameField;
      }
      set {
        this.dunningAddressNameField = value;
      }
    }
    
    /// <remarks/>
    public string DebitAdvice {
      get {
        return this.debitAdviceField;
      }
      set {
        this.debitAdviceField = value;
      }
    }
    
    /// <remarks/>
    public string DunExclusionReason {
      get {
        return this.dunExclusionReasonField;
      }
      set {
        this.dunExclusionReasonField = value;
      }
    }
    
    /// <remarks/>
    public string DunExclusionReason_Text {
      get {
        return this.dunExclusionReason_TextField;
      }
      set {
        this.dunExclusionReason_TextField = value;
      }
    }
    
    /// <remarks/>
    public string ZaCInformationTab {
      get {
        return this.zaCInformationTabField;
      }
      set {
        this.zaCInformationTabField = value;
      }
    }
  }
}
