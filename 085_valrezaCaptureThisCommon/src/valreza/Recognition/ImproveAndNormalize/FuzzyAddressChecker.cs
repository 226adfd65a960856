/*
 * Fuzzy matching of recognised bank data against database values, plus the configuration that
 * drives fuzzy address improvement. FuzzyAddressChecker holds shared comparer instances, and
 * FuzzyBankData uses its BankComparer. FuzzyBankData is first filled with candidate bank code and
 * account number pairs from a recognition result set, then receives database values from a
 * DataRow, an IDataReader or plain strings. Check then scores each pair and writes the best one
 * into the two FuzzyImprovementField objects. FuzzyImprovementConfiguration loads its fields,
 * queries and sets from XML and compares and clones them, and TraceFuzzyDetails collects matching
 * messages whenever its Details is set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using valreza.AF.Common.Comparer;
using valreza.AF.Common.Fuzzy;
using valreza.CaptureThis.Common.ObjectBuilder;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Recognition.ImproveAndNormalize.FuzzyImprovement;

namespace valreza.Recognition.ImproveAndNormalize
{
  /// <summary>
  /// The comparers are public static fields shared by the whole process, so every caller uses the
  /// same instances and reassigning one affects all callers.
  /// </summary>
  public static class FuzzyAddressChecker
  {

    public static FuzzySearch FuzzySearch = new FuzzySearch();
    public static CompanyComparer CompanyComparer = new CompanyComparer();
    public static StreetComparer StreetComparer = new StreetComparer();
    public static PoBoxComparer PoBoxComparer = new PoBoxComparer();
    public static ZipCodeComparer ZipComparer = new ZipCodeComparer();
    public static CityComparer CityComparer = new CityComparer();
    public static PhoneFaxComparer PhoneFaxComparer = new PhoneFaxComparer();
    public static WebsiteComparer WebsiteComparer = new WebsiteComparer();
    public static EmailComparer EmailComparer = new EmailComparer();
    public static VatIdComparer VatIdComparer = new VatIdComparer();
    public static TaxNumberComparer TaxNoComparer = new TaxNumberComparer();
    public static BankdataComparer BankComparer = new BankdataComparer();

  }

  [Serializable]
  public class FuzzyBankData
  {
    /// <summary>
    /// Match quotes per candidate pair, added by Check in the same order as ValueBankCode. Reset
    /// replaces both lists with new empty ones.
    /// </summary>
    private List<int> tresHoldBankCode = new List<int>();
    private List<int> tresHoldAccountNo = new List<int>();
    private string loadValueFromAccountNo;
    private string loadValueFromBankCode;
    private string accountNoFieldname;
    private FuzzyImprovementField bankCodeField;
    private FuzzyImprovementField accountNoField;
    private string bankCodeFieldname;

    #region Properties
    public string LoadValueFromAccountNo
    {
      get { return this.loadValueFromAccountNo; }
      set { this.loadValueFromAccountNo = value; }
    }
    public string LoadValueFromBankCode
    {
      get { return this.loadValueFromBankCode; }
      set { this.loadValueFromBankCode = value; }
    }

    public string AccountNoFieldname
    {
      get { return this.accountNoFieldname; }
      set { this.accountNoFieldname = value; }
    }
    public FuzzyImprovementField BankCodeField
    {
      get { return this.bankCodeField; }
      set { this.bankCodeField = value; }
    }
    public FuzzyImprovementField AccountNoField
    {
      get { return this.accountNoField; }
      set { this.accountNoField = value; }
    }
    public string BankCodeFieldname
    {
      get { return bankCodeFieldname; }
      set { bankCodeFieldname = value; }
    }
    /// <summary>
    /// Database values the candidates are compared with; the LoadDataValueAndSetValidState
    /// overloads set them.
    /// </summary>
    internal string DataValueBankCode { get; set; }
    /// <summary>
    /// ValueBankCode, ValueAccountNo and ArrayIndex are parallel lists built by FillFields, and
    /// position i in each list belongs to the same candidate pair.
    /// </summary>
    internal List<string> ValueBankCode { get; set; }
    internal List<int> ArrayIndex { get; set; }
    public List<int> TresholdBankCode
    {
      get { return this.tresHoldBankCode; }
      set { this.tresHoldBankCode = value; }
    }
    internal string DataValueAccountNo { get; set; }
    internal List<string> ValueAccountNo { get; set; }
    public List<int> TresholdAccountNo
    {
      get { return this.tresHoldAccountNo; }
      set { this.tresHoldAccountNo = value; }
    }
    #endregion

    /// <summary>
    /// Requires FillFields to have run and both BankCodeField and AccountNoField to be set. A null
    /// or DBNull column value becomes an empty string, and any other value is trimmed.
    /// </summary>
    public void LoadDataValueAndSetValidState(DataRow row)
    {
      object v = row[this.bankCodeField.RelatedColumn];
      DataValueBankCode = (v != null && v.GetType() != typeof(DBNull)) ? v.ToString().Trim() : "";
      v = row[this.accountNoField.RelatedColumn];
      this.DataValueAccountNo = (v != null && v.GetType() != typeof(DBNull)) ? v.ToString().Trim() : "";
      // Check scores the pairs and selects the best one. The loop below only recomputes each
      // pair's match quotes to write trace messages, and it records nothing while
      // TraceFuzzyDetails.Details is null.
      Check();
      int i = 0;

      foreach (string item in this.ValueBankCode)
      {
        int THBankCode = FuzzyAddressChecker.BankComparer.GetMatchingQuote(item, DataValueBankCode);
        int THAccountNo = FuzzyAddressChecker.BankComparer.GetMatchingQuote(ValueAccountNo[i], DataValueAccountNo);
        if (TraceFuzzyDetails.Details != null)
        {
          // Trace messages number the fields from 1 by candidate position, not by ArrayIndex.
          TraceFuzzyDetails.Details.Messages.Add("Feld '" + this.accountNoFieldname + (i + 1) + "' stimmt zu " + THAccountNo
            + " % mit Datenbank Wert " + DataValueAccountNo + " überein");
          TraceFuzzyDetails.Details.Messages.Add("Feld '" + this.bankCodeFieldname + (i + 1) + "' stimmt zu " + THBankCode
            + " % mit Datenbank Wert " + DataValueBankCode + " überein");
        }
        i++;
      }
    }
    /// <summary>
    /// Unlike the DataRow overload, a field whose RelatedColumn is null or empty is not read, and
    /// its database value stays empty.
    /// </summary>
    public void LoadDataValueAndSetValidState(IDataReader reader)
    {
      DataValueAccountNo = "";
      DataValueBankCode = "";
      if (!string.IsNullOrEmpty(this.bankCodeField.RelatedColumn))
      {
        object v = reader[this.bankCodeField.RelatedColumn];
        DataValueBankCode = (v != null && v.GetType() != typeof(DBNull)) ? v.ToString().Trim() : "";
      }
      if (!string.IsNullOrEmpty(this.accountNoField.RelatedColumn))
      {
        object v = reader[this.accountNoField.RelatedColumn];
        this.DataValueAccountNo = (v != null && v.GetType() != typeof(DBNull)) ? v.ToString().Trim() : "";
      }
      Check();
    }
    /// <summary>
    /// Uses the values exactly as passed; unlike the other overloads, they are not trimmed.
    /// </summary>
    public void LoadDataValueAndSetValidState(String bankCode, string accountNo)
    {
      DataValueBankCode = bankCode;
      this.DataValueAccountNo = accountNo;
      this.Check();
    }

    /// <summary>
    /// Scores every candidate pair against the database values and copies the pair with the best
    /// average into the two fields. Example: a bank code quote of 91 and an account quote of 80
    /// average (91+80)/2 = 85, using integer division.
    /// </summary>
    public void Check()
    {
      Reset();

      // maxTH starts at 0 and the comparison is strict, so a pair averaging 0 is never chosen and
      // the earlier pair wins a tie. index stays -1 when there are no pairs or every pair averages
      // 0.
      int maxTH = 0;
      int index = -1;
      for (int i = 0; i < this.ValueBankCode.Count; i++)
      {
        String tempAccountNo = this.ValueAccountNo[i];
        String tempBankCode = this.ValueBankCode[i];


        int THBankCode = FuzzyAddressChecker.BankComparer.GetMatchingQuote(tempAccountNo, this.DataValueAccountNo);
        int THAccountNo = FuzzyAddressChecker.BankComparer.GetMatchingQuote(tempBankCode, this.DataValueBankCode);
        // tresHoldBankCode receives the quote computed from the bank code values, and
        // tresHoldAccountNo receives the one computed from the account numbers.
        tresHoldBankCode.Add(THAccountNo);
        tresHoldAccountNo.Add(THBankCode);
        int avgTH = (THAccountNo + THBankCode) / 2;
        if (avgTH > maxTH)
        {
          maxTH = avgTH;
          index = i;
        }
      }
      // If no pair was chosen, the fields keep the cleared state from Reset: no thresholds, an
      // empty DataValue and empty Values.
      if (index > -1)
      {
        this.bankCodeField.tresHolds.Add(this.tresHoldBankCode[index]);
        this.accountNoField.tresHolds.Add(this.tresHoldAccountNo[index]);
        this.bankCodeField.DataValue = this.DataValueBankCode;
        this.accountNoField.DataValue = this.DataValueAccountNo;
        this.bankCodeField.Values = new List<String>();
        this.accountNoField.Values = new List<string>();
        // OldFieldName is the field name followed by the chosen pair's ArrayIndex; for a pair
        // recognised at array index 2, the name is followed by 2.
        this.bankCodeField.OldFieldName = this.bankCodeField.Name + this.ArrayIndex[index];
        this.accountNoField.OldFieldName = this.accountNoField.Name + this.ArrayIndex[index];
        this.bankCodeField.Values.Add(this.ValueBankCode[index]);
        this.accountNoField.Values.Add(ValueAccountNo[index]);
      }
    }
    /// <summary>
    /// Clears both fields' thresholds and values and replaces the per-pair quote lists, so each
    /// Check call starts from scratch.
    /// </summary>
    private void Reset()
    {
      this.bankCodeField.tresHolds.Clear();
      this.accountNoField.tresHolds.Clear();
      this.bankCodeField.DataValue = "";
      this.accountNoField.DataValue = "";
      this.bankCodeField.Values = new List<string>();
      this.accountNoField.Values = new List<string>();
      tresHoldAccountNo = new List<int>();
      tresHoldBankCode = new List<int>();
    }
    /// <summary>
    /// Rebuilds the three parallel candidate lists from the multi-results for the given page. They
    /// stay empty when resultSet or either result list is null.
    /// </summary>
    public void FillFields(RecognitionResultSetBase resultSet, int page)
    {
      this.ValueAccountNo = new List<string>();
      this.ValueBankCode = new List<string>();
      ArrayIndex = new List<int>();
      if (resultSet != null)
      {
        List<RecognitionResult> bankCodes = resultSet.GetMultiResults(this.bankCodeFieldname, page);
        List<RecognitionResult> AccountNos = resultSet.GetMultiResults(this.accountNoFieldname, page);
        if (bankCodes != null && AccountNos != null)
          foreach (RecognitionResult r in bankCodes)
          {
            // Each bank code is paired with the first account number that has the same ArrayIndex.
            // A bank code without one gets an empty account number, and account numbers without a
            // bank code are not used.
            RecognitionResult temp = AccountNos.FirstOrDefault(c => c.ArrayIndex == r.ArrayIndex);
            if (temp != null)
            {
              ValueAccountNo.Add(temp.Text);
              ValueBankCode.Add(r.Text);
              ArrayIndex.Add(r.ArrayIndex);
            }
            else
            {
              ValueAccountNo.Add("");
              ValueBankCode.Add(r.Text);
              ArrayIndex.Add(r.ArrayIndex);
            }
          }
      }
    }
  }

  [Serializable]
  public class FuzzyImprovementConfiguration : IDisposable, IEquatable<FuzzyImprovementConfiguration>, ICloneable
  {
    private bool ignoreFuzzy;
    private ValidationType validationType;
    /// <summary>
    /// These fields hold runtime match data and are excluded from serialization of this
    /// [Serializable] type.
    /// </summary>
    [NonSerialized] private List<StreetCompanyCombination> dbCombinations;
    [NonSerialized] private List<StreetCompanyCombination> quickDbCombinations;
    [NonSerialized] private FuzzyMatchResultSet matchedResult;
    [NonSerialized] private List<FuzzyMatchResultSet> alternatives;
    private List<FuzzyImprovementField> fields = new List<FuzzyImprovementField>();
    private List<FuzzyImprovementQuery> queries = new List<FuzzyImprovementQuery>();
    private List<FuzzyImprovementSet> sets = new List<FuzzyImprovementSet>();
    private String border = "------------------------------------------------------------------------------";

    private System.Data.DataTable topSupplierTable = null;

    #region Save/Load
    public void Save(string fileName)
    {
      ObjectSerializer.Serialize(fileName, "FuzzyConfiguration", "FuzzyConfiguration", this);
    }
    /// <summary>
    /// Builds the configuration from the "FuzzyConfiguration/Property" element of the file, and
    /// returns null for a null or empty file name without reading anything.
    /// </summary>
    public static FuzzyImprovementConfiguration LoadConfig(string fileName)
    {
      if (!string.IsNullOrEmpty(fileName))
      {
        var loDocument = new XmlDocument();
        loDocument.Load(fileName);
        var root = loDocument.SelectSingleNode("FuzzyConfiguration/Property") as XmlElement;
        return ObjectBuilderBaseFactory.BuildUp<FuzzyImprovementConfiguration>(root);
      }
      else
        return null;
    }

    /// <summary>
    /// Same as LoadConfig, but parses XML text; malformed text makes LoadXml throw an XmlException.
    /// </summary>
    public static FuzzyImprovementConfiguration LoadConfigFromString(string text)
    {
      if (!String.IsNullOrEmpty(text))
      {
        var doc = new XmlDocument();
        doc.LoadXml(text);

        var root = doc.SelectSingleNode("FuzzyConfiguration/Property") as XmlElement;

        return ObjectBuilderBaseFactory.BuildUp<FuzzyImprovementConfiguration>(root);
      }
      else
        return null;
    }
    #endregion

    #region Properties
    public bool IgnoreFuzzy
    {
      get { return this.ignoreFuzzy; }
      set { this.ignoreFuzzy = value; }
    }
    [valreza.AF.Common.Attributes.SerializeToScript()]
    public List<FuzzyImprovementField> Fields
    {
      get { return this.fields; }
      set { this.fields = value; }
    }
    [valreza.AF.Common.Attributes.SerializeToScript()]
    public List<FuzzyImprovementQuery> Queries
    {
      get { return this.queries; }
      set { this.queries = value; }
    }
    [valreza.AF.Common.Attributes.SerializeToScript()]
    public List<FuzzyImprovementSet> Sets
    {
      get { return this.sets; }
      set { this.sets = value; }
    }
    /// <summary>
    /// Gives each set and each query a back reference to this configuration before initializing it.
    /// Sets are initialized before queries, and null lists are skipped.
    /// </summary>
    public void Initialize()
    {
      if (sets != null)
        foreach (FuzzyImprovementSet set in sets)
        {
          set.ParentConfig = this;
          set.Initialize();
        }
      if (queries != null)
        foreach (FuzzyImprovementQuery query in queries)
        {
          query.ParentConfig = this;
          query.Initialize();
        }
    }
    public ValidationType ValidationType
    {
      get { return validationType; }
      set { this.validationType = value; }
    }
    public String Border
    {
      get { return this.border; }
      set { this.border = value; }
    }

    #region Private Functions
    private Dictionary<string, string[]> GetResults(List<int> indices)
    {
      var fields = new Dictionary<string, string[]>();
      return fields;
    }
    #endregion
    public List<StreetCompanyCombination> DBCombinations
    {
      get { return this.dbCombinations; }
      set { this.dbCombinations = value; }
    }
    public List<StreetCompanyCombination> QuickDbCombinations
    {
      get { return this.quickDbCombinations; }
      set { this.quickDbCombinations = value; }
    }
    public FuzzyMatchResultSet MatchedResult
    {
      get { return matchedResult; }
      set { matchedResult = value; }
    }
    public List<FuzzyMatchResultSet> Alternatives
    {
      get { return alternatives; }
      set { this.alternatives = value; }
    }

    #endregion

    /// <summary>
    /// Disposes only the queries; fields and sets are left untouched.
    /// </summary>
    public void Dispose()
    {
      if (queries != null)
        foreach (FuzzyImprovementQuery query in queries)
        {
          query.Dispose();
        }
    }

    /// <summary>
    /// Two configurations are equal when their fields, queries and sets match element by element in
    /// the same order, and a null list matches only another null list. IgnoreFuzzy, ValidationType,
    /// Border and the runtime match results are not compared.
    /// </summary>
    public bool Equals(FuzzyImprovementConfiguration other)
    {
      if (this == null && other == null)
        return true;
      if (this != null && other == null)
        return false;
      if (this == null && other != null)
        return false;
      if (this.fields == null && other.fields != null)
        return false;
      if (this.fields != null && other.fields == null)
        return false;
      if (this.fields != null && other.fields != null)
      {
        if (!(this.fields.Count == other.fields.Count))
          return false;
        for (int i = 0; i < this.fields.Count; i++)
        {
          if (!this.fields[i].Equals(other.fields[i]))
            return false;
        }
      }
      if (this.queries == null && other.queries != null)
        return false;
      if (this.queries != null && other.queries == null)
        return false;
      if (this.queries != null && other.queries != null)
      {
        if (!(this.queries.Count == other.queries.Count))
          return false;
        for (int i = 0; i < this.queries.Count; i++)
        {
          if (!this.queries[i].Equals(other.queries[i]))
            return false;
        }
      }
      if (this.sets == null && other.sets != null)
        return false;
      if (this.sets != null && other.sets == null)
        return false;
      if (this.sets != null && other.sets != null)
      {
        if (!(this.sets.Count == other.sets.Count))
          return false;
        for (int i = 0; i < this.sets.Count; i++)
        {
          if (!this.sets[i].Equals(other.sets[i]))
            return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Applies the same list comparison as the typed Equals to any object that is a
    /// FuzzyImprovementConfiguration.
    /// </summary>
    public override bool Equals(object obj)
    {
      FuzzyImprovementConfiguration other = obj as FuzzyImprovementConfiguration;
      if (this == null && (object)other == obj)
        return true;
      if (this != null && other == null)
        return false;
      if (this == null && other != null)
        return false;
      if (this.fields == null && other.fields != null)
        return false;
      if (this.fields != null && other.fields == null)
        return false;
      if (this.fields != null && other.fields != null)
      {
        if (!(this.fields.Count == other.fields.Count))
          return false;
        for (int i = 0; i < this.fields.Count; i++)
        {
          if (!this.fields[i].Equals(other.fields[i]))
            return false;
        }
      }
      if (this.queries == null && other.queries != null)
        return false;
      if (this.queries != null && other.queries == null)
        return false;
      if (this.queries != null && other.queries != null)
      {
        if (!(this.queries.Count == other.queries.Count))
          return false;
        for (int i = 0; i < this.queries.Count; i++)
        {
          if (!this.queries[i].Equals(other.queries[i]))
            return false;
        }
      }
      if (this.sets == null && other.sets != null)
        return false;
      if (this.sets != null && other.sets == null)
        return false;
      if (this.sets != null && other.sets != null)
      {
        if (!(this.sets.Count == other.sets.Count))
          return false;
        for (int i = 0; i < this.sets.Count; i++)
        {
          if (!this.sets[i].Equals(other.sets[i]))
            return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Copies each query, field and set through its own Clone into new lists, so all three lists
    /// must be non-null. All other properties keep their default values in the clone.
    /// </summary>
    public object Clone()
    {
      var clone = new FuzzyImprovementConfiguration();
      clone.Queries = new List<FuzzyImprovementQuery>();
      foreach (var item in this.queries)
      {
        clone.queries.Add(item.Clone() as FuzzyImprovementQuery);
      }
      clone.Fields = new List<FuzzyImprovementField>();
      foreach (var item in this.fields)
      {
        clone.fields.Add(item.Clone() as FuzzyImprovementField);
      }
      clone.Sets = new List<FuzzyImprovementSet>();
      foreach (var item in this.sets)
      {
        clone.sets.Add(item.Clone() as FuzzyImprovementSet);
      }
      return clone;
    }
  }

  /// <summary>
  /// Helper für <see cref="FuzzyImprovementDetails">FuzzyDetails</see>.
  /// </summary>
  public static class TraceFuzzyDetails
  {
    /// <summary>
    /// Static state shared by every caller. FuzzyBankData adds messages only while Details is
    /// non-null.
    /// </summary>
    private static FuzzyImprovementDetails details = null;
    private static bool trace;

    /// <summary>
    /// Die Trace-Details.
    /// </summary>
    public static FuzzyImprovementDetails Details
    {
      get { return TraceFuzzyDetails.details; }
      set { TraceFuzzyDetails.details = value; }
    }

    /// <summary>
    /// Soll getraced werden?
    /// </summary>
    public static bool Trace
    {
      get { return TraceFuzzyDetails.trace; }
      set { TraceFuzzyDetails.trace = value; }
    }
  }
}
