namespace valreza.Jalretor.WebServiceClients.JalretorCustomer {
  using System.Xml.Serialization;


  /// <remarks/>
  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
  [System.SerializableAttribute()]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
  public partial class BankDetails : ServiceData {

    private string accountField;

    private int bankNoField;

    private bool bankNoFieldSpecified;

    private int bankTypeField;

    private bool bankTypeFieldSpecified;

    private string bankCountryField;

    private string bankNameField;

    private int bankCodeNoField;

    private bool bankCodeNoFieldSpecified;

    private string bankSwiftField;

    private string bankAccountNoField;

    private int checkDigitField;

    private bool checkDigitFieldSpecified;

    private string iBANNumberField;

    private string accountHolderField;

    private string eSRParticipatorNoField;

    private string eSRBankNoField;

    private System.DateTime lastUsageField;

    private bool lastUsageFieldSpecified;

    private string bankBranchField;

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
    public int BankNo {
      get {
        return this.bankNoField;
      }
      set {
        this.bankNoField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool BankNoSpecified {
      get {
        return this.bankNoFieldSpecified;
      }
      set {
        this.bankNoFieldSpecified = value;
      }
    }

    /// <remarks/>
    public int BankType {
      get {
        return this.bankTypeField;
      }
      set {
        this.bankTypeField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool BankTypeSpecified {
      get {
        return this.bankTypeFieldSpecified;
      }
      set {
        this.bankTypeFieldSpecified = value;
      }
    }

    /// <remarks/>
    public string BankCountry {
      get {
        return this.bankCountryField;
      }
      set {
        this.bankCountryField = value;
      }
    }

    /// <remarks/>
    public string BankName {
      get {
        return this.bankNameField;
      }
      set {
        this.bankNameField = value;
      }
    }

    /// <remarks/>
    public int BankCodeNo {
      get {
        return this.bankCodeNoField;
      }
      set {
        this.bankCodeNoField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool BankCodeNoSpecified {
      get {
        return this.bankCodeNoFieldSpecified;
      }
      set {
        this.bankCodeNoFieldSpecified = value;
      }
    }

    /// <remarks/>
    public string BankSwift {
      get {
        return this.bankSwiftField;
      }
      set {
        this.bankSwiftField = value;
      }
    }

    /// <remarks/>
    public string BankAccountNo {
      get {
        return this.bankAccountNoField;
      }
      set {
        this.bankAccountNoField = value;
      }
    }

    /// <remarks/>
    public int CheckDigit {
      get {
        return this.checkDigitField;
      }
      set {
        this.checkDigitField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool CheckDigitSpecified {
      get {
        return this.checkDigitFieldSpecified;
      }
      set {
        this.checkDigitFieldSpecified = value;
      }
    }

    /// <remarks/>
    public string IBANNumber {
      get {
        return this.iBANNumberField;
      }
      set {
        this.iBANNumberField = value;
      }
    }

    /// <remarks/>
    public string AccountHolder {
      get {
        return this.accountHolderField;
      }
      set {
        this.accountHolderField = value;
      }
    }

    /// <remarks/>
    public string ESRParticipatorNo {
      get {
        return this.eSRParticipatorNoField;
      }
      set {
        this.eSRParticipatorNoField = value;
      }
    }

    /// <remarks/>
    public string ESRBankNo {
      get {
        return this.eSRBankNoField;
      }
      set {
        this.eSRBankNoField = value;
      }
    }

    /// <remarks/>
    public System.DateTime LastUsage {
      get {
        return this.lastUsageField;
      }
      set {
        this.lastUsageField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool LastUsageSpecified {
      get {
        return this.lastUsageFieldSpecified;
      }
      set {
        this.lastUsageFieldSpecified = value;
      }
    }

    /// <remarks/>
    public string BankBranch {
      get {
        return this.bankBranchField;
      }
      set {
        this.bankBranchField = value;
      }
    }
  }
}
