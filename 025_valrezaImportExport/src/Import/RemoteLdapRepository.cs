/*
 * Loads LDAP directory entries into DataTables for an import, driven by a profile. The constructor
 * resolves an ILdapConnectionFactory from the IoC kernel, configures it with connection settings
 * read from the profile's custom settings, then parses the JSON field-mapping list from the
 * profile. GetData translates the source name, picks the first active mapping with that field
 * name, runs one LDAP search with the mapping's base DN, filter and scope, and caches the
 * resulting table in ResultTables under the untranslated source name. GetKeysForClient works only
 * on that cache, so GetData must run first for the same source name; it returns plain values for
 * one key column or "Caption=value;..." strings for several.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.DirectoryServices.Protocols;
using System.Linq;
using System.Text;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Profiles;
using valreza.Data;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Ldap;
using Newtonsoft.Json;
using Ninject;

// ReSharper disable once CheckNamespace
namespace valreza.ImportExport.Import
{
  public class RemoteLdapRepository : IRemoteObjectRepository
  {
    private static readonly ILog Log = LogManager.GetLogger(typeof(MasterDataSyncFromSQL));

    private ILdapConnectionFactory LdapConnectionFactory { get; }

    /// <summary>
    /// Filled from the constructor; when the profile holds no mapping JSON it stays empty and every
    /// GetData call logs and returns null.
    /// </summary>
    private LdapFieldMappingConfigList _ldapFieldMappingConfigList;

    public LdapFieldMappingConfigList LdapFieldMappings
    {
      get
      {
        if (_ldapFieldMappingConfigList == null)
        {
          _ldapFieldMappingConfigList = new LdapFieldMappingConfigList();
        }
        return _ldapFieldMappingConfigList;
      }
    }

    private List<string> _mandantColumnNames;

    /// <summary>
    /// Entries are lowercase and are compared with lowercased column names, so a client column is
    /// recognised whatever its case; the list is rebuilt whenever it is null or empty.
    /// </summary>
    private List<string> MandantColumnNames
    {
      get
      {
        if (_mandantColumnNames == null || _mandantColumnNames.Count == 0)
        {
          _mandantColumnNames = new List<string>()
                                  {
                                    "OrgnizationvalreZa3".ToLower(),
                                    "OrgnizationalUnit3".ToLower(),
                                    "Organisationseinheit3".ToLower(),
                                    "Organisationsebene3".ToLower(),
                                    "Mandant".ToLower()
                                  };
        }
        return _mandantColumnNames;
      }
    }

    
    /// <summary>
    /// Throws until the factory's Setup, called through CreateLdapConnecetionByProfile, has
    /// produced a connection; every search goes through this property.
    /// </summary>
    private LdapConnection LdapConnection 
    {
      get
      {
        if (LdapConnectionFactory.LdapConnection == null)
        {
          throw new InvalidOperationException("@First use Setup");
        }
        return LdapConnectionFactory.LdapConnection;
      }
    }

    /// <summary>
    /// Cache of the last table built for each source name, keyed by the name as passed to GetData
    /// and not by its translated field name; a new search for the same name replaces the entry.
    /// </summary>
    private Dictionary<string, DataTable> _resultTables;

    public Dictionary<string, DataTable> ResultTables
    {
      get
      {
        if (_resultTables == null)
        {
          _resultTables = new Dictionary<string, DataTable>();
        }
        return _resultTables;
      }
    }

    public RemoteLdapRepository(Profile profile)
    {

      // The factory has to be resolved before the next call, which hands it the connection
      // settings; the mapping list is loaded afterwards and does not depend on the connection.
      LdapConnectionFactory = IoC_Kernel.Kernel.Instance.Get<ILdapConnectionFactory>();

      CreateLdapConnecetionByProfile(profile);

      SetLdapFieldMappingConfigList(profile);

    }

    private void SetLdapFieldMappingConfigList(Profile profile)
    {
      string ldapFieldMappingConfig;

      ldapFieldMappingConfig = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.LDAP_FieldMappingConfig, null);

      // Blank or missing JSON leaves LdapFieldMappings empty, so no source can be imported; the
      // warning says so and recommends configuring or disabling the LDAP import.
      if (string.IsNullOrWhiteSpace(ldapFieldMappingConfig))
      {
        Log.Warn(
                 "Keine LDAP_FieldMappingConfig vorhanden. Es erfolgt kein Import. Empfehlung: a) LDAP Spaltenzuordnung konfigurieren b) LDAP-Import deaktivieren");
        return;
      }

      // The JSON must deserialize to the mapping list type; its entries are appended to the lazily
      // created list.
      LdapFieldMappingConfigList configs = JsonConvert.DeserializeObject<LdapFieldMappingConfigList>(ldapFieldMappingConfig);

      LdapFieldMappings.AddRange(configs);
    }

    /// <summary>
    /// Rejects a blank base DN; a blank filter becomes (objectClass=*), which matches every entry
    /// in the chosen scope. No attribute names are listed in the request.
    /// </summary>
    private SearchResponse SendSearchRequest(string baseDn, string filter,
                                             SearchScope seachScope)
    {
      if (string.IsNullOrWhiteSpace(baseDn))
      {
        throw new ArgumentException("baseDn muss angegeben werden", nameof(baseDn));
      }
      if (string.IsNullOrWhiteSpace(filter))
      {
        filter = "(objectClass=*)";
      }

      SearchResponse response = (SearchResponse)LdapConnection.SendRequest(new SearchRequest(baseDn, filter, seachScope, Array.Empty<string>()));
      return response;
    }

    /// <summary>
    /// Builds a fresh table for sourceName from the search entries; a null or unsuccessful response
    /// leaves any earlier table in ResultTables untouched. Columns are the mapping keys whose LDAP
    /// side is non-blank. Example: mapping {Id: "[DN]", Login: "uid"} and an entry with DN
    /// "uid=a,dc=x" and uid "a" yield a row Id="uid=a,dc=x", Login="a"; mapped attributes the entry
    /// lacks stay DBNull.
    /// </summary>
    private void CreateFillAndSetResultTableBySearchResponse(string sourceName, SearchResponse searchResponse, LdapFieldMappingConfig mappingConfig)
    {
      if (searchResponse == null || searchResponse.ResultCode != ResultCode.Success)
      {
        return;
      }

      // Replacing rather than reusing the table keeps rows from an earlier search out of this
      // result.
      ResultTables[sourceName] = new DataTable(sourceName);

      foreach (KeyValuePair<string, string> pair in mappingConfig.FieldMapping)
      {
        // A blank LDAP side can match neither "[DN]" nor an attribute name, so skipping its column
        // loses no data.
        if (string.IsNullOrWhiteSpace(pair.Value))
        {

          continue;
        }

        AddColumToTableIfNotExists(ResultTables[sourceName], pair.Key);
      }

      foreach (SearchResultEntry searchResult in searchResponse.Entries)
      {
        DataRow row = ResultTables[sourceName].NewRow();

        //alle dn-keyNames belegen

        List<KeyValuePair<string, string>> keyValuePairs = mappingConfig.FieldMapping.Where(mapping => string.Equals(mapping.Value, "[DN]", StringComparison.CurrentCultureIgnoreCase)).ToList();

        foreach (KeyValuePair<string, string> pair in keyValuePairs)
        {
          row.SetField(pair.Key, searchResult.DistinguishedName);
        }

        //alle LDAP-attribute belegen
        SearchResultAttributeCollection attributes = searchResult.Attributes;

        foreach (DictionaryEntry item in attributes)
        {
          DirectoryAttribute value = (DirectoryAttribute)item.Value;
          string columnName = item.Key.ToString();

          //alle koolonnen die zugeordnet sind

          keyValuePairs = mappingConfig.FieldMapping.Where(mapping => string.Equals(mapping.Value, columnName, StringComparison.CurrentCultureIgnoreCase)).ToList();

          // Attributes that no mapping value names, compared case-insensitively with the current
          // culture, are dropped.
          if (!keyValuePairs.Any())
          {
            continue;
          }

          string valueBuffer = string.Empty;

          // Multi-valued attributes are joined with commas in the order returned, e.g. values "x"
          // and "y" give "x,y"; each value is appended through its ToString text.
          for (int i = 0; i < value.Count; i++)
          {
            if (i > 0) { valueBuffer += ","; }
            valueBuffer += value[i];
          }

          //alle keys bekamen den gleichen wert
          foreach (KeyValuePair<string, string> pair in keyValuePairs)
          {
            // Several keys may map to the same attribute and each gets the same joined text; their
            // columns exist because their non-blank values created them above.
            row.SetField(pair.Key, valueBuffer);
          }
        }

        ResultTables[sourceName].Rows.Add(row);
      }
    }

    /// <summary>
    /// DataColumnCollection.Contains ignores case, so mapping keys that differ only in case share
    /// one column.
    /// </summary>
    private void AddColumToTableIfNotExists(DataTable dataTable, string columnName)
    {
      if (dataTable.Columns.Contains(columnName))
      {
        return;
      }

      dataTable.Columns.Add(columnName); ;
    }

    private void ChangeDataColumnNamesByMapping(DataTable dataTable, string sourceName)
    {

      LdapFieldMappingConfig fieldMappingConfig = LdapFieldMappings.FirstOrDefault(mapping => mapping.FieldName.Equals(sourceName, StringComparison.CurrentCultureIgnoreCase) && mapping.IsActive);

      if (fieldMappingConfig == null)
      {
        Log.Info($"Kein aktives LDAP Mapping für {sourceName} vorhanden");
        return;
      }

      foreach (KeyValuePair<string, string> pair in fieldMappingConfig.FieldMapping)
      {

        if (dataTable.Columns.Contains(pair.Value))
        {
          DataColumn dataColumn = dataTable.Columns[pair.Value];
          dataColumn.ColumnName = pair.Key;
        }
      }

      dataTable.AcceptChanges();


    }

    private void WriteToDataTable(DataTable dataTable, Dictionary<string, string> rowAndColumnData)
    {
      foreach (KeyValuePair<string, string> pair in rowAndColumnData)
      {
        AddColumToTableIfNotExists(dataTable, pair.Key);
      }

      DataRow dataRow = dataTable.NewRow();

      foreach (KeyValuePair<string, string> pair in rowAndColumnData)
      {
        dataRow.SetField(pair.Key, pair.Value);
      }
      dataTable.Rows.Add(dataRow);


      dataTable.AcceptChanges();

    }

    /// <summary>
    /// Reads only the first key column. When not global and a column named like an entry of
    /// MandantColumnNames exists, keeps rows whose client value equals clientExternalNumber
    /// ignoring case or is blank; otherwise takes every row. Example: rows (A,"12"), (B,""),
    /// (C,"13") with client "12" give [A, B]. DBNull keys come out as null through the as-cast, and
    /// duplicates are removed.
    /// </summary>
    private List<string> CreateKeysForClient(DataTable dataTable, List<DataColumn> keyDataColumns,
                                             string clientExternalNumber, bool isGlobal)
    {
      List<string> keys = new List<string>();

      DataColumn keyColumn = keyDataColumns[0];
      DataColumn mandantColum = null;

      if (!isGlobal)
      {
        // If several client-like columns exist, the first in column order is used.
        mandantColum = dataTable.Columns.Cast<DataColumn>().FirstOrDefault(dataColumn => MandantColumnNames.Contains(dataColumn.ColumnName.ToLower()));
      }

      if (mandantColum == null)
      {
        keys.AddRange(dataTable.AsEnumerable().Select(x => x[keyColumn] as string));
      }
      else
      {

        keys.AddRange(dataTable.AsEnumerable().Where(x =>
                                                     {
                                                       string strBuffer = x[mandantColum]?.ToString() ?? string.Empty;

                                                       return string.Equals(strBuffer, clientExternalNumber,
                                                                            StringComparison.InvariantCultureIgnoreCase) ||
                                                              string.IsNullOrWhiteSpace(strBuffer);
                                                     }).Select(x => x[keyColumn] as string));
      }

      return keys.Distinct().ToList();

    }

    /// <summary>
    /// Applies the same client filter, then builds one string per row from all key columns in the
    /// order given, as Caption=value joined by semicolons; e.g. captions Name and Dept give
    /// "Name=Ann;Dept=IT". DBNull cells print as empty text, and identical strings are collapsed.
    /// </summary>
    private List<string> CreateMultiKeysForClient(DataTable dataTable, List<DataColumn> keyDataColumns, string clientExternalNumber, bool isGlobal)
    {
      List<string> multiKeys = new List<string>();

      DataColumn mandantColum = null;

      if (!isGlobal)
      {
        mandantColum = dataTable.Columns.Cast<DataColumn>().FirstOrDefault(dataColumn => MandantColumnNames.Contains(dataColumn.ColumnName.ToLower()));
      }

      EnumerableRowCollection<DataRow> collection;

      if (mandantColum == null)
      {
        collection = dataTable.AsEnumerable();
      }
      else
      {
        collection = dataTable.AsEnumerable().Where(x =>
                                                    {
                                                      string strBuffer = x[mandantColum]?.ToString() ?? string.Empty;

                                                      return string.Equals(strBuffer, clientExternalNumber,
                                                                           StringComparison.InvariantCultureIgnoreCase) ||
                                                             string.IsNullOrWhiteSpace(strBuffer);
                                                    });
      }




      foreach (DataRow dataRow in collection)
      {
        StringBuilder multiKeyString = new StringBuilder();
        foreach (DataColumn column in keyDataColumns)
        {
          if (multiKeyString.Length > 0)
          {
            multiKeyString.Append(";");
          }

          multiKeyString.Append($"{column.Caption}={dataRow[column]}");
        }
        multiKeys.Add(multiKeyString.ToString());
      }

      List<string> distinct = multiKeys.Distinct().ToList();
      return distinct;
    }

    /// <summary>
    /// Hands the profile's connection settings to the shared factory; the LdapConnection property
    /// fails until this has run.
    /// </summary>
    public void CreateLdapConnecetionByProfile(Profile profile)
    {
      LdapConnectionConfigurationContainer settings = GetLdapConnectionConfigurationContainerByProfile(profile);

      LdapConnectionFactory.Setup(settings);
    }
    /// <summary>
    /// Each value is read by its own setting constant with no default given; the container simply
    /// carries them to the factory's Setup.
    /// </summary>
    private static LdapConnectionConfigurationContainer GetLdapConnectionConfigurationContainerByProfile(Profile profile)
    {
      string serverName = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.LDAP_ServerName);

      int serverPort = profile.GetCustomSettingValue<int>(ProfileCustomSettingConstants.LDAP_ServerPort);

      bool serverUseSSL = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.LDAP_UseSSL);

      AuthType serverAuthType = profile.GetCustomSettingValue<AuthType>(ProfileCustomSettingConstants.LDAP_AuthType);

      int serverProtocolVersion = profile.GetCustomSettingValue<int>(ProfileCustomSettingConstants.LDAP_ProtocolVersion);


      bool trustAllCertificates = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.LDAP_TrustAllCertificates);

      string username = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.LDAP_BindDn);

      string password = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.LDAP_BindPasswort);

      LdapConnectionConfigurationContainer cfg = new LdapConnectionConfigurationContainer
                                                   {
                                                     ServerName = serverName,
                                                     Port = serverPort,
                                                     UseSsl = serverUseSSL,
                                                     Protcollversion = serverProtocolVersion,
                                                     AuthType = serverAuthType,
                                                     BindDn = username,
                                                     BindPassword = password,
                                                     TrustAllCertificates = trustAllCertificates,
                                                   };
      return cfg;
    }

    /// <summary>
    /// Only these exact uppercase names are translated, case-sensitively; any other name is used as
    /// the mapping field name unchanged. The result serves only for the mapping lookup and log
    /// text, while tables stay keyed by the original name.
    /// </summary>
    private string SourceNameToFieldName(string sourceName)
    {
      switch (sourceName)
      {
        case "FIRMAORGANISATIONSEBENE3":
          return "CompanyOrganizationvalreZa3";

        case "FIRMAORGANISATIONSEBENE4":
          return "CompanyOrganizationvalreZa4";

        case "FIRMAORGANISATIONSEBENE5":
          return "CompanyOrganizationvalreZa5";

        case "FIRMAORGANISATIONSEBENE6":
          return "CompanyOrganizationvalreZa6";

        case "FIRMAORGANISATIONSEBENE7":
          return "CompanyOrganizationvalreZa7";

        default:
          return sourceName;
      }
    }

    #region IRemoteObjectRepository
    /// <summary>
    /// Convenience overload that passes a throwaway last-change value.
    /// </summary>
    public DataTable GetData(string sourceName, string clientExternalNumber,
                             DateTime dateTimeFromLastRun, bool isGlobal)
    {
      DateTime? lastChange = null;
      return this.GetData(sourceName, clientExternalNumber, dateTimeFromLastRun, isGlobal, ref lastChange);
    }

    /// <summary>
    /// Returns null when no active mapping exists for the translated name; otherwise searches LDAP
    /// afresh on each call and returns the cached table that GetKeysForClient later reads.
    /// lastChangeOnValueInDataSource is not assigned here.
    /// </summary>
    public DataTable GetData(string sourceName, string clientExternalNumber,
                             DateTime dateTimeFromLastRun, bool isGlobal,
                             ref DateTime? lastChangeOnValueInDataSource)
    {
      string fieldName = SourceNameToFieldName(sourceName);

      // Field names compare case-insensitively and inactive mappings are skipped, so the first
      // active one in configuration order is used.
      LdapFieldMappingConfig fieldMappingConfig = LdapFieldMappings.FirstOrDefault(mapping => mapping.FieldName.Equals(fieldName, StringComparison.CurrentCultureIgnoreCase) && mapping.IsActive);

      if (fieldMappingConfig == null)
      {
        Log.Info($"Kein aktives LDAP Mapping für {fieldName}({sourceName}) vorhanden");
        return null;
      }

      //User abholen
      SearchResponse searchResponse = SendSearchRequest(fieldMappingConfig.BaseDn, fieldMappingConfig.LdapFilter, fieldMappingConfig.SearchScope);

      CreateFillAndSetResultTableBySearchResponse(sourceName, searchResponse, fieldMappingConfig);

      return ResultTables[sourceName];
    }

    /// <summary>
    /// Stored for the interface; nothing in this class reads it.
    /// </summary>
    public bool EnableDifferenceSync { get; set; }

      /// <summary>
      /// wenn die Tabelle eine Mandanten-Spalte hat, wird der Mandanten-Wert berücksichtigt
      /// bei multi keys sind die Spalten mit Spaltennamen und Daten vorhanden.
      ///
      /// bei einem Key eigentlich auch. der Spaltenname wird hier aber auch nicht entfernt.
      /// </summary>
    public List<string> GetKeysForClient(string sourceName, string clientExternalNumber,
                                         bool isGlobal, bool allKeyColumnsMustBePresent,
                                         params string[] keyColumnNames)
    {
      // Returns null, not an empty list, when GetData has not cached a table for this source name.
      // Any failure is logged and rethrown with its original stack trace.
      try
      {
        string fieldName = SourceNameToFieldName(sourceName);

        if (!ResultTables.ContainsKey(sourceName))
        {
          Log.Debug($"Kein Daten für {fieldName}({sourceName}) vorhanden");
          return null;
        }

        List<string> keys = GetKeys(sourceName, clientExternalNumber, isGlobal, keyColumnNames);

        return keys;
      }
      catch (Exception e)
      {
        Log.Error(e);
        throw;
      }
    }

    /// <summary>
    /// Resolves each requested key name to a cached column, first as trimmed and then with umlauts
    /// replaced by ReplaceUmlaut; a name matching neither throws OperationCanceledException. Each
    /// column's Caption is set to the requested name, which the multi-key strings use.
    /// </summary>
    private List<String> GetKeys(string sourceName, string clientExternalNumber, bool isGlobal,params string[] keyColumnNames)
    {
      List<string> keys = new List<string>();

      if (!ResultTables.ContainsKey(sourceName))
      {
        return keys;
      }

      DataTable dataTable = ResultTables[sourceName];

      List<DataColumn> colsToRead = new List<DataColumn>();

      foreach (string name in keyColumnNames)
      {
        var col = dataTable.Columns[name.Trim()];
        if (col == null) col = dataTable.Columns[name.Trim().ReplaceUmlaut()];
        if (col == null) throw new OperationCanceledException("Table " + dataTable.TableName + " does not contain keyColumn '" + name + "'");
        // Advantage: in the returned rows same column can have distinct names
        col.Caption = name;
        colsToRead.Add(col);
      }

      // Several names produce combined keys and one name produces plain values; with no names the
      // column list is empty and CreateKeysForClient fails on keyDataColumns[0].
      if (colsToRead.Count > 1)
      {
        keys = CreateMultiKeysForClient(dataTable, colsToRead, clientExternalNumber, isGlobal);
        return keys;
      }

      keys = CreateKeysForClient(dataTable, colsToRead, clientExternalNumber, isGlobal);
      return keys;

    }

    /// <summary>
    /// Kept for the interface; the LDAP code here never reads these settings.
    /// </summary>
    public string SourcePrefix { get; set; }

    public string SourcePostfix { get; set; }

    public bool IgnoreNonExistingSources { get; set; }

    public string MappingFileExtension { get; set; }

    public Encoding Encoding { get; set; }

    #endregion


  }
}
