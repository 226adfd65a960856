/*
 * Converts persisted datasource configurations (CSV, SQL and LDAP) into the import models used by
 * the external data import. The public entry walks the list and dispatches each item by runtime
 * type to one of three private overloads. Each overload copies the connection settings one by one
 * onto a new model and then appends one row model per configured row. Rows for CSV and SQL share a
 * basic row model whose two organizational-unit strings become trimmed lists. LDAP rows instead
 * carry a field-mapping configuration built from their mapping entries.
 */
using valreza.ImportExport.ExternalDataImport.Model;
using valreza.Learning.Domain.Entities.ExternalDataImport.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.MasterDataSyncConsole
{
    public static class DatasourceMapper
    {
        /// <summary>
        /// Returns a new list in input order, one model per recognised datasource; the input list
        /// itself is not modified.
        /// </summary>
        public static IList<IDatasourceImportModel> ConvertImportModel(IList<IDatasource> datasources)
        {
            var result = new List<IDatasourceImportModel>();
            foreach (var datasource in datasources)
            {
                // Type patterns pick the overload by runtime type. Any other IDatasource
                // implementation matches no case and is skipped without error, so the result can
                // be shorter than the input.
                switch (datasource)
                {
                    case CsvDatasource csvDatasource:
                        result.Add(ConvertImportModel(csvDatasource));
                        break;
                    case SqlDatasource sqlDatasource:
                        result.Add(ConvertImportModel(sqlDatasource));
                        break;
                    case LdapDatasource ldapDatasource:
                        result.Add(ConvertImportModel(ldapDatasource));
                        break;
                }
            }
            return result;
        }
        /// <summary>
        /// Copies the file location, naming, encoding and separator/quote detection settings, then
        /// adds one row model per entry in CsvDatasourceRows.
        /// </summary>
        private static CsvDatasourceImportModel ConvertImportModel(CsvDatasource csvDatasource)
        {
            var result = new CsvDatasourceImportModel
            {
                Id = csvDatasource.Id,
                Title = csvDatasource.Title,
                ImportPath = csvDatasource.ImportPath,
                FileNamePrefix = csvDatasource.FileNamePrefix,
                FileNameSuffix = csvDatasource.FileNameSuffix,
                FileExtension = csvDatasource.FileExtension,
                FileEncodingCodePage = csvDatasource.FileEncodingCodePage,
                AutoDetectColumnSeparator = csvDatasource.AutoDetectColumnSeparator,
                ColumnSeparator = csvDatasource.ColumnSeparator,
                AutoDetectQuoteChar = csvDatasource.AutoDetectQuoteChar,
                QuoteChar = csvDatasource.QuoteChar,
                MappingFileExtension = csvDatasource.MappingFileExtension
            };
            foreach (var row in csvDatasource.CsvDatasourceRows)
            {
                // Organizational units are split on commas, empty pieces dropped, then trimmed.
                // For example "A, B ,,C" gives ["A","B","C"], but "A, ,B" gives ["A","","B"],
                // because a blank piece is not empty until after the trim. There is no null check
                // here, so a null string throws.
                result.Add(new BasicDatasourceRowImportModel
                {
                    Id = row.Id,
                    ImportTable = row.ImportTable,
                    SourceName = row.SourceName,
                    CompanyOrganizationalUnits2 = row.CompanyOrganizationalUnits2.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(cou => cou.Trim()).ToList(),
                    CompanyOrganizationalUnits3 = row.CompanyOrganizationalUnits3.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(cou => cou.Trim()).ToList()
                });
            }
            return result;
        }

        /// <summary>
        /// Copies connection, table naming, command timeout and difference-sync settings, then adds
        /// one basic row model per entry in SqlDatasourceRows.
        /// </summary>
        private static SqlDatasourceImportModel ConvertImportModel(SqlDatasource sqlDatasource)
        {
            var result = new SqlDatasourceImportModel
            {
                Id = sqlDatasource.Id,
                Title = sqlDatasource.Title,
                ConnectionString = sqlDatasource.ConnectionString,
                TablePrefix = sqlDatasource.TablePrefix,
                TableSuffix = sqlDatasource.TableSuffix,
                CommandTimeoutInSeconds = sqlDatasource.CommandTimeoutInSeconds,
                EnableDifferenceSync = sqlDatasource.EnableDifferenceSync,
                DifferenceSyncOffsetInMinutes = sqlDatasource.DifferenceSyncOffsetInMinutes,
                DifferenceSyncAdjustmentInMinutes = sqlDatasource.DifferenceSyncAdjustmentInMinutes
            };
            foreach (var row in sqlDatasource.SqlDatasourceRows)
            {
                // Unlike the CSV mapping, the null-conditional split leaves a unit list null when
                // the source string is null, rather than throwing. An empty string still gives an
                // empty list.
                result.Add(new BasicDatasourceRowImportModel
                {
                    Id = row.Id,
                    ImportTable = row.ImportTable,
                    SourceName = row.SourceName,
                    CompanyOrganizationalUnits2 = row.CompanyOrganizationalUnits2?.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(cou => cou.Trim()).ToList(),
                    CompanyOrganizationalUnits3 = row.CompanyOrganizationalUnits3?.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(cou => cou.Trim()).ToList()
                });
            }
            return result;
        }

        /// <summary>
        /// Copies server, SSL, bind and protocol settings, with AuthType stored as its string form,
        /// then adds one LDAP row model per entry in LdapDatasourceRows.
        /// </summary>
        private static LdapDatasourceImportModel ConvertImportModel(LdapDatasource ldapDatasource)
        {
            var result = new LdapDatasourceImportModel
            {
                Id = ldapDatasource.Id,
                Title = ldapDatasource.Title,
                ServerName = ldapDatasource.ServerName,
                ServerPort = ldapDatasource.ServerPort,
                UseSSL = ldapDatasource.UseSSL,
                AuthType = ldapDatasource.AuthType.ToString(),
                ProtocolVersion = ldapDatasource.ProtocolVersion,
                TrustAllCertificates = ldapDatasource.TrustAllCertificates,
                BindDn = ldapDatasource.BindDn,
                BindPassword = ldapDatasource.BindPassword
            };
            foreach (var row in ldapDatasource.LdapDatasourceRows)
            {
                // A fresh dictionary per row, so mappings from one row never leak into the next.
                var fieldMapping = new Dictionary<string, string>();
                foreach (var fieldMappingConfiguration in row.LdapFieldMappingConfigurations)
                {
                    // Dictionary.Add throws ArgumentException if two mapping entries of the same
                    // row share a FieldName, and ArgumentNullException on a null FieldName, which
                    // aborts the whole conversion.
                    fieldMapping.Add(fieldMappingConfiguration.FieldName, fieldMappingConfiguration.Value);
                }
                // The row's own search settings and the collected field mapping are bundled into
                // one LdapFieldMappingConfig value object.
                result.Add(new LdapDatasourceRowImportModel
                {
                    Id = row.Id,
                    LdapFieldMappingConfig = new Learning.Domain.ValueObjects.Ldap.LdapFieldMappingConfig
                    {
                        BaseDn = row.BaseDn,
                        FieldMapping = fieldMapping,
                        FieldName = row.FieldName,
                        IsActive = row.IsActive,
                        LdapFilter = row.LdapFilter,
                        SearchScope = row.SearchScope
                    }
                });
            }
            return result;
        }
    }
}
