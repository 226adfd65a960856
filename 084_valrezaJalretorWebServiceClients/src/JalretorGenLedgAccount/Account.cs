// The account that a G/L account extends, as the customer service declares it.
namespace valreza.Jalretor.WebServiceClients.JalretorGenLedgAccount {

  /// <remarks/>
  [System.SerializableAttribute()]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
  public partial class Account : ServiceData {

    /// <summary>
    /// These fields come on top of Key and AddedFieldTab from ServiceData. Strings are left out of
    /// the XML when null, while each bool, int, decimal and DateTime field has a Specified partner
    /// deciding whether it is written.
    /// </summary>
    private string classField;

    private string accountNoField;

    private string designationField;

    private string designation2Field;

    private string matchcodeField;

    private string rightField;

    private bool asOIAccountField;

    /// <summary>
    /// XmlSerializer writes AsOIAccount only when this flag is true, so setting AsOIAccount = true
    /// alone sends nothing for it. After a load, the flag tells whether the service returned the
    /// field.
    /// </summary>
    private bool asOIAccountFieldSpecified;

    /// <summary>
    /// Same pairing: false and absent differ only through PostBlockedSpecified.
    /// </summary>
    private bool postBlockedField;

    private bool postBlockedFieldSpecified;

    /// <summary>
    /// An unset DateTime reads as DateTime.MinValue. ValidFromSpecified, not that value, tells
    /// whether a date was sent or received.
    /// </summary>
    private System.DateTime validFromField;

    private bool validFromFieldSpecified;

    /// <summary>
    /// ValidFrom and ValidTo have separate flags, so either end can be sent without the other.
    /// </summary>
    private System.DateTime validToField;

    private bool validToFieldSpecified;

    private bool deleteRegisteredField;

    private bool deleteRegisteredFieldSpecified;

    /// <summary>
    /// A LastAccPage of 0 is sent only while LastAccPageSpecified is true.
    /// </summary>
    private int lastAccPageField;

    private bool lastAccPageFieldSpecified;

    private string designationPrevField;

    private string designation2PrevField;

    /// <summary>
    /// Like ValidFrom, OldDescValidUntil and ChangeDate read as DateTime.MinValue when unset; only
    /// their flags show presence.
    /// </summary>
    private System.DateTime oldDescValidUntilField;

    private bool oldDescValidUntilFieldSpecified;

    private System.DateTime changeDateField;

    private bool changeDateFieldSpecified;

    private string changedByField;

    /// <summary>
    /// With VersionSpecified false nothing is sent, which differs from sending version 0.
    /// </summary>
    private int versionField;

    private bool versionFieldSpecified;

    private string groupObjectField;

    private bool indivDifferenceField;

    private bool indivDifferenceFieldSpecified;

    /// <summary>
    /// Example: a BalanceAmount of 0.00 reaches the XML only when BalanceAmountSpecified is true.
    /// With the flag false the element is missing, although the property still reads 0.
    /// </summary>
    private decimal balanceAmountField;

    private bool balanceAmountFieldSpecified;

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
    public bool AsOIAccount {
      get {
        return this.asOIAccountField;
      }
      set {
        // This setter leaves AsOIAccountSpecified as it was; set that too, or the new value is not
        // sent.
        this.asOIAccountField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool AsOIAccountSpecified {
      get {
        return this.asOIAccountFieldSpecified;
      }
      set {
        this.asOIAccountFieldSpecified = value;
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
    public System.DateTime ValidFrom {
      get {
        return this.validFromField;
      }
      set {
        // Assigning a date here does not mark it specified; ValidFromSpecified must be set
        // separately.
        this.validFromField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool ValidFromSpecified {
      get {
        return this.validFromFieldSpecified;
      }
      set {
        this.validFromFieldSpecified = value;
      }
    }

    /// <remarks/>
    public System.DateTime ValidTo {
      get {
        return this.validToField;
      }
      set {
        this.validToField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool ValidToSpecified {
      get {
        return this.validToFieldSpecified;
      }
      set {
        this.validToFieldSpecified = value;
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
    public int LastAccPage {
      get {
        return this.lastAccPageField;
      }
      set {
        this.lastAccPageField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool LastAccPageSpecified {
      get {
        return this.lastAccPageFieldSpecified;
      }
      set {
        this.lastAccPageFieldSpecified = value;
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
    public System.DateTime OldDescValidUntil {
      get {
        return this.oldDescValidUntilField;
      }
      set {
        this.oldDescValidUntilField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool OldDescValidUntilSpecified {
      get {
        return this.oldDescValidUntilFieldSpecified;
      }
      set {
        this.oldDescValidUntilFieldSpecified = value;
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
        // As with every pair here, the setter stores only the value; VersionSpecified stays
        // unchanged.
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
    public decimal BalanceAmount {
      get {
        return this.balanceAmountField;
      }
      set {
        // Setting BalanceAmount alone does not set BalanceAmountSpecified.
        this.balanceAmountField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool BalanceAmountSpecified {
      get {
        return this.balanceAmountFieldSpecified;
      }
      set {
        this.balanceAmountFieldSpecified = value;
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
      // AccountingWithDim5 is a string, not a bool, so null rather than a flag keeps it out of the
      // XML.
      get {
        return this.accountingWithDim5Field;
      }
      set {
        this.accountingWithDim5Field = value;
      }
    }
  }
}
