/*
 * Reads entries from an LDAP directory into DataTables and builds key lists from them for the
 * import. Each constructor reads connection settings from a profile's custom settings or from an
 * LDAP datasource model. It passes them to Setup on the connection factory resolved from the IoC
 * kernel, then loads the field mapping configs. GetData picks the active mapping for a context
 * name, runs one search with that mapping's base DN, filter and scope, and stores the filled table
 * in ResultTables under that context. GetKeysForClient reads only that stored table, so it must
 * follow a GetData call with the same name; without one it returns null.
 */
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Profiles;
using valreza.Data;
using valreza.ImportExport.ExternalDataImport.Model;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Ldap;
using Newtonsoft.Json;
using Ninject;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.DirectoryServices.Protocols;
using System.Linq;
using System.Text;

namespace valreza.ImportExport.RemoteObjectRepository
{
    public class RemoteLdapRepository : IRemoteObjectRepository
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(RemoteLdapRepository));
        private List<string> _mandantColumnNames;
        private ILdapConnectionFactory LdapConnectionFactory { get; }
        private LdapFieldMappingConfigList _ldapFieldMappingConfigList;
        /// <summary>
        /// Created empty on first read. Both SetLdapFieldMappingConfigList overloads append to it,
        /// and GetData searches it.
        /// </summary>
        public LdapFieldMappingConfigList LdapFieldMappings => _ldapFieldMappingConfigList ?? (_ldapFieldMappingConfigList = new LdapFieldMappingConfigList());
        /// <summary>
        /// Rebuilt from the fixed list whenever the backing list is null or empty. The entries are
        /// lower-cased so the client-filter code can compare them with lower-cased column names.
        /// </summary>
        private List<string> MandantColumnNames => (_mandantColumnNames == null || _mandantColumnNames.Count == 0
                                                 ? _mandantColumnNames = new List<string>() { "OrgnizationvalreZa3".ToLower(), "OrgnizationalUnit3".ToLower(), "Organisationseinheit3".ToLower(), "Organisationsebene3".ToLower(), "Mandant".ToLower() }
                                                 : _mandantColumnNames);


        /// <summary>
        /// The connection is held by the factory. Reading it before Setup has given the factory a
        /// connection throws InvalidOperationException.
        /// </summary>
        private LdapConnection LdapConnection
        {
            get
            {
                if (LdapConnectionFactory.LdapConnection == null)
                    throw new InvalidOperationException("@First use Setup");
                return LdapConnectionFactory.LdapConnection;
            }
        }

        private Dictionary<string, DataTable> _resultTables;

        /// <summary>
        /// Holds one table per context name passed to GetData. Each call replaces the entry for its
        /// own context, and GetKeys reads these entries.
        /// </summary>
        public Dictionary<string, DataTable> ResultTables => _resultTables ?? (_resultTables = new Dictionary<string, DataTable>());

        /// <summary>
        /// Used by RemoteLdapRepositoryFactory. The datasource supplies the connection settings,
        /// and the row supplies exactly one mapping config.
        /// </summary>
        public RemoteLdapRepository(LdapDatasourceImportModel ldapDatasource, LdapDatasourceRowImportModel ldapDatasourceRow)
        {

            LdapConnectionFactory = IoC_Kernel.Kernel.Instance.Get<ILdapConnectionFactory>();
            CreateLdapConnecetion(ldapDatasource);
            SetLdapFieldMappingConfigList(ldapDatasourceRow);
        }

        /// <summary>
        /// In this variant, both the connection settings and the mapping list are read from the
        /// profile's custom settings.
        /// </summary>
        public RemoteLdapRepository(Profile profile)
        {

            LdapConnectionFactory = IoC_Kernel.Kernel.Instance.Get<ILdapConnectionFactory>();
            CreateLdapConnecetion(profile);
            SetLdapFieldMappingConfigList(profile);
        }

        /// <summary>
        /// The mappings come from a JSON setting on the profile. A blank setting only logs a
        /// warning and leaves LdapFieldMappings empty, so every later GetData call finds no mapping
        /// and returns null.
        /// </summary>
        private void SetLdapFieldMappingConfigList(Profile profile)
        {
            string json = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.LDAP_FieldMappingConfig, null);
            if (string.IsNullOrWhiteSpace(json))
            {
                Log.Warn("Keine LDAP_FieldMappingConfig vorhanden. Es erfolgt kein Import. Empfehlung: a) LDAP Spaltenzuordnung konfigurieren b) LDAP-Import deaktivieren");
                return;
            }
            var ldapFieldMappingConfigList = JsonConvert.DeserializeObject<LdapFieldMappingConfigList>(json);

            LdapFieldMappings.AddRange(ldapFieldMappingConfigList);
        }

        private void SetLdapFieldMappingConfigList(LdapDatasourceRowImportModel ldapDatasourceRow)
        {
            // Wraps the row's single config in a list so it can be appended the same way as in the
            // profile variant.
            var ldapFieldMappingConfigList = new LdapFieldMappingConfigList { ldapDatasourceRow.LdapFieldMappingConfig };
            LdapFieldMappings.AddRange(ldapFieldMappingConfigList);
        }

        /// <summary>
        /// A blank baseDn throws ArgumentException. A blank filter becomes (objectClass=*), which
        /// matches every entry, so a mapping without a filter reads everything within its base DN
        /// and scope.
        /// </summary>
        private SearchResponse SendSearchRequest(string baseDn, string filter, SearchScope seachScope)
        {
            if (string.IsNullOrWhiteSpace(baseDn))
                throw new ArgumentException("baseDn muss angegeben werden", nameof(baseDn));

            filter = string.IsNullOrWhiteSpace(filter) ? "(objectClass=*)" : filter;

            var searchResponse = (SearchResponse)LdapConnection.SendRequest(new SearchRequest(baseDn, filter, seachScope));

            return searchResponse;
        }

        /// <summary>
        /// Builds the table for one source from a search result. Each FieldMapping pair maps a
        /// table column (Key) to an LDAP attribute name or the [DN] marker (Value). A null or
        /// unsuccessful response leaves ResultTables untouched; otherwise any earlier table under
        /// sourceName is replaced.
        /// </summary>
        private void CreateFillAndSetResultTableBySearchResponse(string sourceName, SearchResponse searchResponse, LdapFieldMappingConfig mappingConfig)
        {
            if (searchResponse == null || searchResponse.ResultCode != ResultCode.Success)
                return;

            ResultTables[sourceName] = new DataTable(sourceName);

            // Columns come only from mappings with a non-blank Value. Every mapping filled below
            // has such a Value, so its column exists when SetField writes it.
            foreach (var mapping in mappingConfig.FieldMapping)
            {
                if (string.IsNullOrWhiteSpace(mapping.Value))
                    continue;

                AddColumToTableIfNotExists(ResultTables[sourceName], mapping.Key);
            }

            foreach (SearchResultEntry entry in searchResponse.Entries)
            {
                var row = ResultTables[sourceName].NewRow();

                // Mappings whose Value is [DN], in any case, receive the entry's distinguished
                // name instead of an attribute value.
                var mappings = mappingConfig.FieldMapping
                                            .Where(mapping => string.Equals(mapping.Value, "[DN]", StringComparison.CurrentCultureIgnoreCase))
                                            .ToList();

                foreach (var mapping in mappings)
                {
                    row.SetField(mapping.Key, entry.DistinguishedName);
                }

                var collection = entry.Attributes;
                // Each returned attribute is matched against the mapping Values, ignoring case.
                // One attribute can feed several columns.
                foreach (DictionaryEntry serverAttribute in collection)
                {
                    DirectoryAttribute attr = (DirectoryAttribute)serverAttribute.Value;

                    string columnName = serverAttribute.Key.ToString();

                    mappings = mappingConfig.FieldMapping
                                            .Where(mapping => string.Equals(mapping.Value, columnName, StringComparison.CurrentCultureIgnoreCase))
                                            .ToList();


                    if (!mappings.Any())
                    {
                        continue; // Mapping ist nicht aktiv
                    }

                    // Multi-valued attributes are joined with commas: values a and b give a,b. A
                    // single value stays as it is, and an attribute with no values gives an empty
                    // string.
                    string value = string.Empty;
                    for (int i = 0; i < attr.Count; i++)
                    {
                        if (i > 0)
                        {
                            value += ",";
                        }

                        value += attr[i].ToString();
                    }

                    foreach (var mapping in mappings)
                    {
                        row.SetField(mapping.Key, value);
                    }
                }

                // Any column with no matching attribute on this entry stays DBNull in this row.
                ResultTables[sourceName].Rows.Add(row);
            }
        }

        /// <summary>
        /// Lets several mappings share one Key column. Within a row, the value written last wins.
        /// </summary>
        private static void AddColumToTableIfNotExists(DataTable dataTable, string columnName)
        {
            if (dataTable.Columns.Contains(columnName))
                return;

            dataTable.Columns.Add(columnName);
        }

        /// <summary>
        /// This is the single-key variant; it returns the distinct values of the first key column.
        /// Unless isGlobal is set, the first column whose lower-cased name is in MandantColumnNames
        /// filters the rows. A row is kept when its value equals clientExternalNumber (ignoring
        /// case) or is blank: for client 100, rows holding 100, empty and 200 keep the first two.
        /// Without such a column, or when isGlobal is set, all rows count.
        /// </summary>
        private List<string> CreateKeysForClient(DataTable dataTable, List<DataColumn> keyDataColumns, string clientExternalNumber, bool isGlobal)
        {
            var lstKeysWithMandant = new List<string>();
            var keyColumn = keyDataColumns[0];
            DataColumn mandantColum = null;

            if (!isGlobal)
            {
                mandantColum = dataTable.Columns.Cast<DataColumn>().FirstOrDefault(dataColumn => MandantColumnNames.Contains(dataColumn.ColumnName.ToLower()));
            }

            if (mandantColum == null)
            {
                // The as-cast turns DBNull key cells into null, so after Distinct a null key can
                // appear once in the result.
                lstKeysWithMandant.AddRange(dataTable.AsEnumerable().Select(x => x[keyColumn] as string));
            }
            else
            {
                lstKeysWithMandant.AddRange(dataTable.AsEnumerable().Where(x =>
                                                                           {
                                                                               var mandant = x[mandantColum]?.ToString() ?? "";
                                                                               return string.Equals(mandant, clientExternalNumber, StringComparison.InvariantCultureIgnoreCase) || String.IsNullOrWhiteSpace(mandant);
                                                                           })
                                                          .Select(x => x[keyColumn] as string));
            }

            return lstKeysWithMandant.Distinct().ToList();
        }

        /// <summary>
        /// This is the composite-key variant and uses the same client filter as
        /// CreateKeysForClient. Each row becomes Caption=value pairs joined by semicolons in
        /// keyDataColumns order, such as A=1;B=x. GetKeys sets Caption to the name the caller asked
        /// for. A DBNull cell gives an empty value, as in A=;B=x.
        /// </summary>
        private List<string> CreateMultiKeysForClient(DataTable dataTable, List<DataColumn> keyDataColumns, string clientExternalNumber, bool isGlobal)
        {
            var lstKeysWithMandant = new List<string>();

            DataColumn mandantColum = null;

            if (!isGlobal)
            {
                mandantColum = dataTable.Columns.Cast<DataColumn>().FirstOrDefault(dataColumn => MandantColumnNames.Contains(dataColumn.ColumnName.ToLower()));
            }

            var filteredRows = mandantColum == null ? dataTable.AsEnumerable()
                                                    : dataTable.AsEnumerable()
                                                               .Where(x =>
                                                                      {
                                                                          var mandant = x[mandantColum]?.ToString() ?? "";
                                                                          return string.Equals(mandant, clientExternalNumber, StringComparison.InvariantCultureIgnoreCase) || String.IsNullOrWhiteSpace(mandant);
                                                                      });

            foreach (var row in filteredRows)
            {
                var builder = new StringBuilder();
                foreach (var column in keyDataColumns)
                {
                    if (builder.Length > 0)
                        builder.Append(";");
                    builder.Append($"{column.Caption}={row[column]}");
                }

                lstKeysWithMandant.Add(builder.ToString());
            }

            var distinctedKeysWithMandant = lstKeysWithMandant.Distinct().ToList();
            return distinctedKeysWithMandant;
        }

        private void CreateLdapConnecetion(LdapDatasourceImportModel ldapDatasource)
        {
            var container = GetLdapConnectionConfigurationContainerByDatasource(ldapDatasource);
            LdapConnectionFactory.Setup(container);
        }

        private void CreateLdapConnecetion(Profile profile)
        {
            var container = GetLdapConnectionConfigurationContainerByProfile(profile);
            LdapConnectionFactory.Setup(container);
        }

        /// <summary>
        /// Gathers server, port, SSL, auth type, protocol version, certificate trust and bind
        /// credentials from the profile's custom settings into one container for the factory's
        /// Setup.
        /// </summary>
        private static LdapConnectionConfigurationContainer GetLdapConnectionConfigurationContainerByProfile(Profile profile)
        {
            var serverName = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.LDAP_ServerName);
            var port = profile.GetCustomSettingValue<int>(ProfileCustomSettingConstants.LDAP_ServerPort);
            var useSsl = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.LDAP_UseSSL);
            var authType = profile.GetCustomSettingValue<AuthType>(ProfileCustomSettingConstants.LDAP_AuthType);
            var protcollversion = profile.GetCustomSettingValue<int>(ProfileCustomSettingConstants.LDAP_ProtocolVersion);

            var trustAllCerts = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.LDAP_TrustAllCertificates);

            var bindDn = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.LDAP_BindDn);
            var bindPassword = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.LDAP_BindPasswort);

            var container = new LdapConnectionConfigurationContainer
            {
                ServerName = serverName,
                Port = port,
                UseSsl = useSsl,
                Protcollversion = protcollversion,
                AuthType = authType,
                BindDn = bindDn,
                BindPassword = bindPassword,
                TrustAllCertificates = trustAllCerts,
            };
            return container;
        }

        private static LdapConnectionConfigurationContainer GetLdapConnectionConfigurationContainerByDatasource(LdapDatasourceImportModel ldapDatasource)
        {
            // The name is parsed ignoring case. An unknown or empty name leaves authType at its
            // default value, AuthType.Anonymous, and raises no error.
            Enum.TryParse<AuthType>(ldapDatasource.AuthType, true, out var authType);

            var container = new LdapConnectionConfigurationContainer
            {
                ServerName = ldapDatasource.ServerName,
                Port = ldapDatasource.ServerPort,
                UseSsl = ldapDatasource.UseSSL,
                Protcollversion = ldapDatasource.ProtocolVersion,
                AuthType = authType,
                BindDn = ldapDatasource.BindDn,
                BindPassword = ldapDatasource.BindPassword,
                TrustAllCertificates = ldapDatasource.TrustAllCertificates,
            };
            return container;
        }

        /// <summary>
        /// Maps the upper-case source names of organization levels 2 to 7 to mapping field names;
        /// for example, FIRMAORGANISATIONSEBENE3 gives CompanyOrganizationvalreZa3. The match is
        /// case-sensitive, and any other name is returned unchanged.
        /// </summary>
        private string SourceNameToFieldName(string sourceName)
        {
            switch (sourceName)
            {
                case "FIRMAORGANISATIONSEBENE2":
                    return "CompanyOrganizationvalreZa2";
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

        /// <summary>
        /// Uses the row's ImportTable as the context, with an empty client number and isGlobal set
        /// to true.
        /// </summary>
        public DataTable GetData(BaseDatasourceRowImportModel baseDatasourceRow)
        {
            return GetData(baseDatasourceRow.ImportTable, string.Empty, DateTime.MinValue, true);
        }

        public DataTable GetData(string context, string clientExternalNumber, DateTime dateTimeFromLastRun, bool isGlobal)
        {
            var lastChangeOnValueInDataSource = (DateTime?)null;
            return GetData(context, clientExternalNumber, dateTimeFromLastRun, isGlobal, ref lastChangeOnValueInDataSource);
        }

        /// <summary>
        /// The mapping is looked up first by the context itself, then by its SourceNameToFieldName
        /// form. Both lookups ignore case and skip inactive configs, and the first hit in list
        /// order wins. With no match, the method logs and returns null without searching.
        /// </summary>
        public DataTable GetData(string context, string clientExternalNumber, DateTime dateTimeFromLastRun, bool isGlobal, ref DateTime? lastChangeOnValueInDataSource)
        {
            var mappingConfig = LdapFieldMappings.FirstOrDefault(mapping => mapping.FieldName.Equals(context, StringComparison.CurrentCultureIgnoreCase) && mapping.IsActive);

            if (mappingConfig == null)
            {
                var sourceName = SourceNameToFieldName(context);

                mappingConfig = LdapFieldMappings.FirstOrDefault(mapping => mapping.FieldName.Equals(sourceName, StringComparison.CurrentCultureIgnoreCase) && mapping.IsActive);
                if (mappingConfig == null)
                {
                    Log.Info("Kein aktives LDAP Mapping für " + sourceName + "(" + context + ") vorhanden");
                    return null;
                }
            }

            var searchResponse = SendSearchRequest(mappingConfig.BaseDn, mappingConfig.LdapFilter, mappingConfig.SearchScope);
            // The table is stored under context, not under the translated name, so later
            // GetKeysForClient calls must use the same context string. Only a successful response
            // stores a table. Otherwise the lookup below finds an earlier call's table for this
            // context, or throws KeyNotFoundException if there is none.
            CreateFillAndSetResultTableBySearchResponse(context, searchResponse, mappingConfig);

            return ResultTables[context];
        }

        public bool EnableDifferenceSync { get; set; }


        /// <summary>
        /// Returns null, not an empty list, when GetData has stored no table for sourceName.
        /// fieldName is used only in the log text. Any exception from key building is logged and
        /// rethrown.
        /// </summary>
        public List<string> GetKeysForClient(string sourceName, string clientExternalNumber, bool isGlobal, params string[] keyColumnNames)
        {
            try
            {
                var fieldName = SourceNameToFieldName(sourceName);
                if (!ResultTables.ContainsKey(sourceName))
                {
                    Log.Debug($"Kein Daten für {fieldName}({sourceName}) vorhanden");
                    return null;
                }

                var lstKeysWithMandant = GetKeys(sourceName, clientExternalNumber, isGlobal, keyColumnNames);
                return lstKeysWithMandant;
            }
            catch (Exception e)
            {
                Log.Error(e);
                throw;
            }
        }

        public List<string> GetAllImportSourceNames()
        {
            var returnedList = new List<string>();
            return returnedList;
        }

        /// <summary>
        /// Resolves each requested key column, then uses the composite form when there is more than
        /// one column and the single form otherwise.
        /// </summary>
        private List<string> GetKeys(string sourceName, string clientExternalNumber, bool isGlobal, params string[] keyColumnNames)
        {
            var returnedList = new List<string>();

            if (!ResultTables.ContainsKey(sourceName))
                return returnedList;

            var table = ResultTables[sourceName];
            var keyDataColumns = new List<DataColumn>();

            foreach (var keyColumnName in keyColumnNames)
            {
                // Looks up the trimmed name as it is, then in its ReplaceUmlaut form. A name found
                // by neither throws OperationCanceledException.
                var keyColumn = table.Columns[keyColumnName.Trim()] ?? table.Columns[keyColumnName.Trim().ReplaceUmlaut()];

                if (keyColumn == null)
                    throw new OperationCanceledException($"Table {table.TableName} does not contain keyColumn '{keyColumnName}'");

                // Caption is set to the untrimmed requested name and stays on the stored table's
                // column. CreateMultiKeysForClient writes it into each key.
                keyColumn.Caption = keyColumnName;
                keyDataColumns.Add(keyColumn);
            }

            if (keyDataColumns.Count > 1)
            {
                returnedList = CreateMultiKeysForClient(table, keyDataColumns, clientExternalNumber, isGlobal);
                return returnedList;
            }

            returnedList = CreateKeysForClient(table, keyDataColumns, clientExternalNumber, isGlobal);
            return returnedList;
        }

        public string SourcePrefix { get; set; }
        public string SourcePostfix { get; set; }
        public string MappingFileExtension { get; set; }

        public void Dispose()
        {
        }
    }
}
