/*
 * Converts data-source settings between four shapes: the stored entities (SqlDatasource,
 * CsvDatasource and LdapDatasource with their rows), the config models the editing forms work on,
 * the display models for the overview grid, and the import models passed to the external data
 * import. Each source kind has its own set of static overloads. Every method that builds a source
 * creates the parent first and then converts its rows, passing the parent along so each row can
 * refer to it or copy its Id. Organizational unit lists are stored on SQL and CSV rows as one
 * comma-separated string. That string is split and trimmed for import, or resolved through
 * GetCouValueListRows into value rows for editing and display. The level-3 string "-1" is read as
 * the global marker, and Cou3IsGlobal is written back as Client.ValbeNorlientId.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.ImportExport.ExternalDataImport.Model;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.ExternalDataImport.Entities;
using valreza.Learning.Domain.ValueObjects.Ldap;
using Ninject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace valreza.Learning.WinForms.CommonDataSync.Models
{
    /// <summary>
    /// Holds no state. Every member is static and either builds new objects or writes into the ones
    /// passed in. The only outside dependency is the IoC kernel that GetCouValueListRows reads.
    /// </summary>
    public static class DatasourceMapper
    {

        #region ImportModel

        /// <summary>
        /// Builds an import model straight from a config model, without going through a saved
        /// entity. Scalar settings are copied one to one, and each row is converted with the new
        /// parent passed in.
        /// </summary>
        public static SqlDatasourceImportModel ConvertImportModel(SqlDatasourceConfigModel configModel)
        {
            var sqlDatasource = new SqlDatasourceImportModel
            {
                CommandTimeoutInSeconds = configModel.CommandTimeoutInSeconds,
                ConnectionString = configModel.ConnectionString,
                DifferenceSyncOffsetInMinutes = configModel.DifferenceSyncOffsetInMinutes,
                DifferenceSyncAdjustmentInMinutes = configModel.DifferenceSyncAdjustmentInMinutes,
                EnableDifferenceSync = configModel.EnableDifferenceSync,
                Id = configModel.Id,
                TablePrefix = configModel.TablePrefix,
                TableSuffix = configModel.TableSuffix,
                Title = configModel.Title,
            };

            // Rows keep the order of configModel.DatasourceRows. The parent has to exist before
            // this loop because every converted row stores a reference to it in DataSource.
            foreach (var sqlDatasourceRow in configModel.DatasourceRows)
            {
                var sqlDatasourceRowImportModel = ConvertImportModel(sqlDatasourceRow, sqlDatasource);
                sqlDatasource.DatasourceRows.Add(sqlDatasourceRowImportModel);
            }

            return sqlDatasource;
        }

        /// <summary>
        /// This private overload is chosen by its SqlDatasourceRowConfigModel argument. It reads
        /// the raw comma-separated CompanyOrganizationalUnits2 and CompanyOrganizationalUnits3
        /// strings of the config row, not its value-row lists.
        /// </summary>
        private static BasicDatasourceRowImportModel ConvertImportModel(SqlDatasourceRowConfigModel sqlDatasourceRow, SqlDatasourceImportModel sqlDatasource)
        {
            // Each unit string is split on commas, empty pieces are dropped and the rest are
            // trimmed, so "10, 20,,30" gives ["10", "20", "30"]. A piece made only of spaces
            // survives the split and becomes "" after Trim: "10, ,20" gives ["10", "", "20"]. A
            // null unit string makes Split throw a NullReferenceException here.
            return new BasicDatasourceRowImportModel
            {
                ObjectId = sqlDatasourceRow.ObjectId,
                CompanyOrganizationalUnits2 = sqlDatasourceRow.CompanyOrganizationalUnits2.Split(new[] { ',', }, StringSplitOptions.RemoveEmptyEntries).Select(cou => cou.Trim()).ToList(),
                CompanyOrganizationalUnits3 = sqlDatasourceRow.CompanyOrganizationalUnits3.Split(new[] { ',', }, StringSplitOptions.RemoveEmptyEntries).Select(cou => cou.Trim()).ToList(),
                Id = sqlDatasourceRow.Id,
                ImportTable = sqlDatasourceRow.ImportTable,
                SourceName = sqlDatasourceRow.SourceName,
                DataSource = sqlDatasource,
            };
        }

        /// <summary>
        /// CSV counterpart of the SQL overload. ColumnSeparator and QuoteChar are strings on the
        /// config model but single chars on the import model.
        /// </summary>
        public static CsvDatasourceImportModel ConvertImportModel(CsvDatasourceConfigModel configModel)
        {
            // Appending string.Empty turns a null separator or quote string into "", so
            // FirstOrDefault yields '\0' instead of throwing. Only the first character is kept, so
            // both ";" and ";," give ';'.
            var csvDatasource = new CsvDatasourceImportModel
            {
                Id = configModel.Id,
                Title = configModel.Title,
                ImportPath = configModel.ImportPath,
                FileNamePrefix = configModel.FileNamePrefix,
                FileNameSuffix = configModel.FileNameSuffix,
                FileExtension = configModel.FileExtension,
                FileEncodingCodePage = configModel.FileEncodingCodePage,
                AutoDetectColumnSeparator = configModel.AutoDetectColumnSeparator,
                ColumnSeparator = (configModel.ColumnSeparator + string.Empty).FirstOrDefault(),
                AutoDetectQuoteChar = configModel.AutoDetectQuoteChar,
                QuoteChar = (configModel.QuoteChar + string.Empty).FirstOrDefault(),
                MappingFileExtension = configModel.MappingFileExtension,
            };

            // Rows are converted in list order, and each one gets the CSV parent created above.
            foreach (var csvDatasourceRow in configModel.DatasourceRows)
            {
                var csvDatasourceRowImportModel = ConvertImportModel(csvDatasourceRow, csvDatasource);
                csvDatasource.DatasourceRows.Add(csvDatasourceRowImportModel);
            }

            return csvDatasource;
        }

        /// <summary>
        /// Uses the same split-and-trim rules as the SQL row overload, and DataSource points at the
        /// CSV parent built by the caller.
        /// </summary>
        private static BasicDatasourceRowImportModel ConvertImportModel(CsvDatasourceRowConfigModel csvDatasourceRow, CsvDatasourceImportModel csvDatasource)
        {
            return new BasicDatasourceRowImportModel
            {
                ObjectId = csvDatasourceRow.ObjectId,
                CompanyOrganizationalUnits2 = csvDatasourceRow.CompanyOrganizationalUnits2.Split(new[] { ',', }, StringSplitOptions.RemoveEmptyEntries).Select(cou => cou.Trim()).ToList(),
                CompanyOrganizationalUnits3 = csvDatasourceRow.CompanyOrganizationalUnits3.Split(new[] { ',', }, StringSplitOptions.RemoveEmptyEntries).Select(cou => cou.Trim()).ToList(),
                Id = csvDatasourceRow.Id,
                ImportTable = csvDatasourceRow.ImportTable,
                SourceName = csvDatasourceRow.SourceName,
                DataSource = csvDatasource,
            };
        }

        /// <summary>
        /// LDAP connection settings are copied as they are, with AuthType passed on as its ToString
        /// form. Rows are attached through the import model's Add method instead of a
        /// DatasourceRows list.
        /// </summary>
        public static LdapDatasourceImportModel ConvertImportModel(LdapDatasourceConfigModel configModel)
        {
            var ldapDataSourceImportModel = new LdapDatasourceImportModel
            {
                Id = configModel.Id,
                Title = configModel.Title,
                AuthType = configModel.AuthType.ToString(),
                BindDn = configModel.BindDn,
                BindPassword = configModel.BindPassword,
                ProtocolVersion = configModel.ProtocolVersion,
                ServerName = configModel.ServerName,
                ServerPort = configModel.ServerPort,
                TrustAllCertificates = configModel.TrustAllCertificates,
                UseSSL = configModel.UseSsl,
            };

            foreach (var datasourceRow in configModel.DatasourceRows)
            {
                var ldapDataSourceRowImportModel = ConvertImportModel(datasourceRow, ldapDataSourceImportModel);
                ldapDataSourceImportModel.Add(ldapDataSourceRowImportModel);
            }

            return ldapDataSourceImportModel;
        }

        /// <summary>
        /// Builds the LDAP row together with its LdapFieldMappingConfig. The config's FieldName is
        /// taken from the row's ImportTable, so for rows made here the two values are equal.
        /// </summary>
        private static LdapDatasourceRowImportModel ConvertImportModel(LdapDatasourceRowConfigModel ldapDatasourceRow, LdapDatasourceImportModel ldapDatasource)
        {
            var fieldMapping = new Dictionary<string, string>();
            // The field mappings become a name-to-value dictionary, and a null Value is stored as
            // "". Two mappings with the same FieldName make Dictionary.Add throw an
            // ArgumentException, which aborts the whole conversion.
            foreach (var fieldMappingConfigurationModel in ldapDatasourceRow.LdapFieldMappingConfigurationConfigModelList)
            {
                fieldMapping.Add(fieldMappingConfigurationModel.FieldName, fieldMappingConfigurationModel.Value ?? string.Empty);
            }

            return new LdapDatasourceRowImportModel
            {
                Id = ldapDatasourceRow.Id,
                ObjectId = ldapDatasourceRow.ObjectId,
                ImportTable = ldapDatasourceRow.ImportTable,
                SourceName = ldapDatasourceRow.SourceName,
                DataSource = ldapDatasource,
                LdapFieldMappingConfig = new LdapFieldMappingConfig
                {
                    BaseDn = ldapDatasourceRow.BaseDn,
                    IsActive = ldapDatasourceRow.IsActive,
                    LdapFilter = ldapDatasourceRow.LdapFilter,
                    SearchScope = ldapDatasourceRow.SearchScope,
                    FieldName = ldapDatasourceRow.ImportTable,
                    FieldMapping = fieldMapping
                },
            };
        }

        #endregion

        #region DisplayModel

        /// <summary>
        /// Builds the grid entry for any data source: the shared Id and Title plus the runtime type
        /// from GetType, which tells the source kinds apart. The three type tests are independent
        /// ifs. A source that is none of these types gets a display model with no rows.
        /// </summary>
        public static DatasourceConfigDisplayModel ConvertDisplayModel(IDatasource datasource)
        {
            var displayModel = new DatasourceConfigDisplayModel
            {
                Id = datasource.Id,
                Title = datasource.Title,
                DatasourceType = datasource.GetType()
            };

            // Pattern matching casts and tests in one step, so each branch reads the row
            // collection that belongs to that source kind.
            if (datasource is SqlDatasource sqlDatasource)
            {
                foreach (var sqlDatasourceRow in sqlDatasource.SqlDatasourceRows)
                {
                    var datasourceRowModel = ConvertDisplayModel(sqlDatasourceRow);
                    displayModel.DatasourceRows.Add(datasourceRowModel);
                }
            }

            if (datasource is CsvDatasource csvDatasource)
            {
                foreach (var csvDatasourceRow in csvDatasource.CsvDatasourceRows)
                {
                    var datasourceRowModel = ConvertDisplayModel(csvDatasourceRow);
                    displayModel.DatasourceRows.Add(datasourceRowModel);
                }
            }

            if (datasource is LdapDatasource ldapDatasource)
            {
                foreach (var ldapDatasourceRow in ldapDatasource.LdapDatasourceRows)
                {
                    var datasourceRowModel = ConvertDisplayModel(ldapDatasourceRow);
                    displayModel.DatasourceRows.Add(datasourceRowModel);
                }
            }

            return displayModel;
        }

        /// <summary>
        /// The level-2 and level-3 unit strings are resolved to value rows through the field with
        /// the matching internal name. Each call goes through GetCouValueListRows, and so to the
        /// field service and the search cache, once per unit level.
        /// </summary>
        private static DatasourceRowConfigDisplayModel ConvertDisplayModel(SqlDatasourceRow sqlDatasourceRow)
        {
            var datasourceRowModel = new DatasourceRowConfigDisplayModel
            {
                ObjectId = sqlDatasourceRow.ObjectId,
                CompanyOrganizationalUnits2ValueRows = GetCouValueListRows(sqlDatasourceRow.CompanyOrganizationalUnits2, "CompanyOrganizationvalreZa2"),
                CompanyOrganizationalUnits3ValueRows = GetCouValueListRows(sqlDatasourceRow.CompanyOrganizationalUnits3, "CompanyOrganizationvalreZa3"),
                Id = sqlDatasourceRow.Id,
                ImportTable = sqlDatasourceRow.ImportTable,
                SourceName = sqlDatasourceRow.SourceName,
            };

            // Only the exact string "-1" sets Cou3IsGlobal. For that value GetCouValueListRows
            // returns an empty list, so a global row shows the flag and no level-3 entries.
            if (sqlDatasourceRow.CompanyOrganizationalUnits3 == "-1")
            {
                datasourceRowModel.Cou3IsGlobal = true;
            }
            return datasourceRowModel;
        }

        /// <summary>
        /// Maps the same way as the SQL display row, reading from a CSV row.
        /// </summary>
        private static DatasourceRowConfigDisplayModel ConvertDisplayModel(CsvDatasourceRow csvDatasourceRow)
        {
            var datasourceRowModel = new DatasourceRowConfigDisplayModel
            {
                ObjectId = csvDatasourceRow.ObjectId,
                CompanyOrganizationalUnits2ValueRows = GetCouValueListRows(csvDatasourceRow.CompanyOrganizationalUnits2, "CompanyOrganizationvalreZa2"),
                CompanyOrganizationalUnits3ValueRows = GetCouValueListRows(csvDatasourceRow.CompanyOrganizationalUnits3, "CompanyOrganizationvalreZa3"),
                Id = csvDatasourceRow.Id,
                ImportTable = csvDatasourceRow.ImportTable,
                SourceName = csvDatasourceRow.SourceName,
            };

            if (csvDatasourceRow.CompanyOrganizationalUnits3 == "-1")
            {
                datasourceRowModel.Cou3IsGlobal = true;
            }
            return datasourceRowModel;
        }

        /// <summary>
        /// LDAP rows have no unit strings or SourceName. Only Id, ObjectId and the row's FieldName,
        /// shown as ImportTable, reach the display model.
        /// </summary>
        private static DatasourceRowConfigDisplayModel ConvertDisplayModel(LdapDatasourceRow ldapDatasourceRow)
        {
            var datasourceRowModel = new DatasourceRowConfigDisplayModel
            {
                ObjectId = ldapDatasourceRow.ObjectId,
                Id = ldapDatasourceRow.Id,
                ImportTable = ldapDatasourceRow.FieldName,
            };

            return datasourceRowModel;
        }

        #endregion

        #region Convert

        /// <summary>
        /// Turns a stored SQL source into the config model for editing. Each row's unit strings
        /// become value rows, and the "-1" marker becomes the Cou3IsGlobal flag.
        /// </summary>
        public static SqlDatasourceConfigModel Convert(SqlDatasource sqlDatasource)
        {
            var sqlDatasourceConfigModel = new SqlDatasourceConfigModel
            {
                CommandTimeoutInSeconds = sqlDatasource.CommandTimeoutInSeconds,
                ConnectionString = sqlDatasource.ConnectionString,
                DifferenceSyncOffsetInMinutes = sqlDatasource.DifferenceSyncOffsetInMinutes,
                DifferenceSyncAdjustmentInMinutes = sqlDatasource.DifferenceSyncAdjustmentInMinutes,
                EnableDifferenceSync = sqlDatasource.EnableDifferenceSync,
                Id = sqlDatasource.Id,
                TablePrefix = sqlDatasource.TablePrefix,
                TableSuffix = sqlDatasource.TableSuffix,
                Title = sqlDatasource.Title,
            };

            // Rows are converted in stored order. The config rows do not point back to the config
            // parent.
            foreach (var sqlDatasourceRow in sqlDatasource.SqlDatasourceRows)
            {
                var sqlDatasourceRowConfigModel = Convert(sqlDatasourceRow);
                sqlDatasourceConfigModel.DatasourceRows.Add(sqlDatasourceRowConfigModel);
            }

            return sqlDatasourceConfigModel;
        }

        /// <summary>
        /// Cou3IsGlobal is true only when the stored level-3 string is exactly "-1". In that case
        /// the level-3 value-row list is empty.
        /// </summary>
        private static SqlDatasourceRowConfigModel Convert(SqlDatasourceRow sqlDatasourceRow)
        {
            return new SqlDatasourceRowConfigModel
            {
                ObjectId = sqlDatasourceRow.ObjectId,
                CompanyOrganizationalUnits2ValueRows = GetCouValueListRows(sqlDatasourceRow.CompanyOrganizationalUnits2, "CompanyOrganizationvalreZa2"),
                CompanyOrganizationalUnits3ValueRows = GetCouValueListRows(sqlDatasourceRow.CompanyOrganizationalUnits3, "CompanyOrganizationvalreZa3"),
                Id = sqlDatasourceRow.Id,
                ImportTable = sqlDatasourceRow.ImportTable,
                SourceName = sqlDatasourceRow.SourceName,
                Cou3IsGlobal = sqlDatasourceRow.CompanyOrganizationalUnits3 == "-1"
            };
        }

        /// <summary>
        /// CSV counterpart of the SQL overload. ColumnSeparator and QuoteChar go from char to
        /// string with ToString, so a '\0' char becomes a one-character string rather than "".
        /// </summary>
        public static CsvDatasourceConfigModel Convert(CsvDatasource csvDatasource)
        {
            var csvDatasourceConfigModel = new CsvDatasourceConfigModel
            {
                Id = csvDatasource.Id,
                Title = csvDatasource.Title,
                FileNamePrefix = csvDatasource.FileNamePrefix,
                FileNameSuffix = csvDatasource.FileNameSuffix,
                FileExtension = csvDatasource.FileExtension,
                FileEncodingCodePage = csvDatasource.FileEncodingCodePage,
                AutoDetectColumnSeparator = csvDatasource.AutoDetectColumnSeparator,
                ColumnSeparator = csvDatasource.ColumnSeparator.ToString(),
                AutoDetectQuoteChar = csvDatasource.AutoDetectQuoteChar,
                QuoteChar = csvDatasource.QuoteChar.ToString(),
                MappingFileExtension = csvDatasource.MappingFileExtension,
                ImportPath = csvDatasource.ImportPath,
            };

            foreach (var csvDatasourceRow in csvDatasource.CsvDatasourceRows)
            {
                csvDatasourceConfigModel.DatasourceRows.Add(Convert(csvDatasourceRow));
            }

            return csvDatasourceConfigModel;
        }

        private static CsvDatasourceRowConfigModel Convert(CsvDatasourceRow csvDatasourceRow)
        {
            return new CsvDatasourceRowConfigModel
            {
                ObjectId = csvDatasourceRow.ObjectId,
                CompanyOrganizationalUnits2ValueRows = GetCouValueListRows(csvDatasourceRow.CompanyOrganizationalUnits2, "CompanyOrganizationvalreZa2"),
                CompanyOrganizationalUnits3ValueRows = GetCouValueListRows(csvDatasourceRow.CompanyOrganizationalUnits3, "CompanyOrganizationvalreZa3"),
                Id = csvDatasourceRow.Id,
                ImportTable = csvDatasourceRow.ImportTable,
                SourceName = csvDatasourceRow.SourceName,
                Cou3IsGlobal = csvDatasourceRow.CompanyOrganizationalUnits3 == "-1"
            };
        }

        /// <summary>
        /// LDAP connection settings are copied field by field, and each row is converted together
        /// with its field mapping configurations.
        /// </summary>
        public static LdapDatasourceConfigModel Convert(LdapDatasource ldapDatasource)
        {
            var ldapDatasourceConfigModel = new LdapDatasourceConfigModel
            {
                AuthType = ldapDatasource.AuthType,
                BindDn = ldapDatasource.BindDn,
                BindPassword = ldapDatasource.BindPassword,
                Id = ldapDatasource.Id,
                ProtocolVersion = ldapDatasource.ProtocolVersion,
                ServerName = ldapDatasource.ServerName,
                ServerPort = ldapDatasource.ServerPort,
                Title = ldapDatasource.Title,
                TrustAllCertificates = ldapDatasource.TrustAllCertificates,
                UseSsl = ldapDatasource.UseSSL,
            };

            foreach (var csvDatasourceRow in ldapDatasource.LdapDatasourceRows)
            {
                ldapDatasourceConfigModel.DatasourceRows.Add(Convert(csvDatasourceRow));
            }

            return ldapDatasourceConfigModel;
        }

        /// <summary>
        /// The stored row's FieldName is exposed as ImportTable on the config model. The mapping
        /// list is filled from LdapFieldMappingConfigurations in stored order.
        /// </summary>
        private static LdapDatasourceRowConfigModel Convert(LdapDatasourceRow ldapDatasourceRow)
        {
            var ldapDatasourceRowConfigModel = new LdapDatasourceRowConfigModel
            {
                ObjectId = ldapDatasourceRow.ObjectId,
                Id = ldapDatasourceRow.Id,
                ImportTable = ldapDatasourceRow.FieldName,
                BaseDn = ldapDatasourceRow.BaseDn,
                SearchScope = ldapDatasourceRow.SearchScope,
                LdapFilter = ldapDatasourceRow.LdapFilter,
                IsActive = ldapDatasourceRow.IsActive,
            };

            foreach (var configuration in ldapDatasourceRow.LdapFieldMappingConfigurations)
            {
                ldapDatasourceRowConfigModel.LdapFieldMappingConfigurationConfigModelList.Add(Convert(configuration));
            }

            return ldapDatasourceRowConfigModel;
        }

        /// <summary>
        /// Copies one mapping and keeps its stored Id and LdapDatasourceRowId unchanged.
        /// </summary>
        private static LdapFieldMappingConfigurationConfigModel Convert(LdapFieldMappingConfiguration config)
        {
            return new LdapFieldMappingConfigurationConfigModel
            {
                FieldName = config.FieldName,
                Id = config.Id,
                Value = config.Value,
                LdapDatasourceRowId = config.LdapDatasourceRowId,
            };
        }

        #endregion

        #region ConvertModel

        /// <summary>
        /// Builds a new SqlDatasource entity from the config model. The parent, with its Id set, is
        /// created before the rows, because each row copies that Id into SqlDatasourceId and also
        /// holds the parent in Datasource.
        /// </summary>
        public static SqlDatasource Convert(SqlDatasourceConfigModel configModel)
        {
            var sqlDatasource = new SqlDatasource
            {
                CommandTimeoutInSeconds = configModel.CommandTimeoutInSeconds,
                ConnectionString = configModel.ConnectionString,
                DifferenceSyncOffsetInMinutes = configModel.DifferenceSyncOffsetInMinutes,
                DifferenceSyncAdjustmentInMinutes = configModel.DifferenceSyncAdjustmentInMinutes,
                EnableDifferenceSync = configModel.EnableDifferenceSync,
                Id = configModel.Id,
                TablePrefix = configModel.TablePrefix,
                TableSuffix = configModel.TableSuffix,
                Title = configModel.Title,
            };

            // Rows are added in the config model's order, so entity row i comes from config row i.
            foreach (var sqlDatasourceRow in configModel.DatasourceRows)
            {
                var sqlDatasourceRowEntry = Convert(sqlDatasourceRow, sqlDatasource);
                sqlDatasource.SqlDatasourceRows.Add(sqlDatasourceRowEntry);
            }

            return sqlDatasource;
        }

        /// <summary>
        /// Converts one config row into a SqlDatasourceRow tied to the given parent. The selected
        /// value rows are turned back into the stored comma-separated unit strings.
        /// </summary>
        private static SqlDatasourceRow Convert(SqlDatasourceRowConfigModel sqlDatasourceRow, SqlDatasource sqlDatasource)
        {
            // The Keys of the selected value rows are joined with "," and no space, so keys 10 and
            // 20 give "10,20" and an empty selection gives "". Level 3 is written here first and
            // may be replaced just below.
            var sqlDatasourceRowEntry = new SqlDatasourceRow
            {
                ObjectId = sqlDatasourceRow.ObjectId,
                CompanyOrganizationalUnits2 = string.Join(",", sqlDatasourceRow.CompanyOrganizationalUnits2ValueRows.Select(row => row.Key)),
                CompanyOrganizationalUnits3 = string.Join(",", sqlDatasourceRow.CompanyOrganizationalUnits3ValueRows.Select(row => row.Key)),
                Id = sqlDatasourceRow.Id,
                ImportTable = sqlDatasourceRow.ImportTable,
                SqlDatasourceId = sqlDatasource.Id,
                Datasource = sqlDatasource,
                SourceName = sqlDatasourceRow.SourceName,
            };

            // The global flag wins over any selected level-3 rows and stores Client.ValbeNorlientId
            // in their place.
            if (sqlDatasourceRow.Cou3IsGlobal)
            {
                sqlDatasourceRowEntry.CompanyOrganizationalUnits3 = Domain.Entities.Addresses.Clients.Client.ValbeNorlientId.ToString();
            }

            return sqlDatasourceRowEntry;
        }

        /// <summary>
        /// Reverse of Convert(CsvDatasource). Each separator or quote string collapses to its first
        /// char, or to '\0' when it is null or empty.
        /// </summary>
        public static CsvDatasource Convert(CsvDatasourceConfigModel configModel)
        {
            var csvDatasource = new CsvDatasource
            {
                Id = configModel.Id,
                Title = configModel.Title,
                ImportPath = configModel.ImportPath,
                FileNamePrefix = configModel.FileNamePrefix,
                FileNameSuffix = configModel.FileNameSuffix,
                FileExtension = configModel.FileExtension,
                FileEncodingCodePage = configModel.FileEncodingCodePage,
                AutoDetectColumnSeparator = configModel.AutoDetectColumnSeparator,
                ColumnSeparator = (configModel.ColumnSeparator + string.Empty).FirstOrDefault(),
                AutoDetectQuoteChar = configModel.AutoDetectQuoteChar,
                QuoteChar = (configModel.QuoteChar + string.Empty).FirstOrDefault(),
                MappingFileExtension = configModel.MappingFileExtension,
            };

            // The parent is built before its rows because each row copies its Id into
            // CsvDatasourceId.
            foreach (var csvDatasourceRow in configModel.DatasourceRows)
            {
                var csvDatasourceRowEntry = Convert(csvDatasourceRow, csvDatasource);
                csvDatasource.CsvDatasourceRows.Add(csvDatasourceRowEntry);
            }

            return csvDatasource;
        }

        private static CsvDatasourceRow Convert(CsvDatasourceRowConfigModel configModel, CsvDatasource datasource)
        {
            // CSV rows join keys with ", " where SQL rows use ",", so keys 10 and 20 give "10, 20"
            // here. Every split in this class trims each piece, so both forms read back as ["10",
            // "20"].
            var csvDatasourceRowEntry = new CsvDatasourceRow
            {
                ObjectId = configModel.ObjectId,
                CompanyOrganizationalUnits2 = string.Join(", ", configModel.CompanyOrganizationalUnits2ValueRows.Select(row => row.Key)),
                CompanyOrganizationalUnits3 = string.Join(", ", configModel.CompanyOrganizationalUnits3ValueRows.Select(row => row.Key)),
                Datasource = datasource,
                Id = configModel.Id,
                ImportTable = configModel.ImportTable,
                SourceName = configModel.SourceName,
                CsvDatasourceId = datasource.Id,
            };

            // The global flag replaces any selected level-3 keys with Client.ValbeNorlientId.
            if (configModel.Cou3IsGlobal)
            {
                csvDatasourceRowEntry.CompanyOrganizationalUnits3 = Domain.Entities.Addresses.Clients.Client.ValbeNorlientId.ToString();
            }

            return csvDatasourceRowEntry;
        }

        /// <summary>
        /// Builds the LDAP entity. Each row gets the parent so it can copy the parent's Id into
        /// LdapDatasourceId.
        /// </summary>
        public static LdapDatasource Convert(LdapDatasourceConfigModel configModel)
        {
            var ldapDatasourceEntry = new LdapDatasource
            {
                AuthType = configModel.AuthType,
                BindDn = configModel.BindDn,
                BindPassword = configModel.BindPassword,
                Id = configModel.Id,
                ProtocolVersion = configModel.ProtocolVersion,
                ServerName = configModel.ServerName,
                ServerPort = configModel.ServerPort,
                Title = configModel.Title,
                TrustAllCertificates = configModel.TrustAllCertificates,
                UseSSL = configModel.UseSsl,
            };

            foreach (var ldapDatasourceRow in configModel.DatasourceRows)
            {
                ldapDatasourceEntry.LdapDatasourceRows.Add(Convert(ldapDatasourceRow, ldapDatasourceEntry));
            }

            return ldapDatasourceEntry;
        }

        /// <summary>
        /// The config model's ImportTable is stored as the row's FieldName, the reverse of
        /// Convert(LdapDatasourceRow).
        /// </summary>
        private static LdapDatasourceRow Convert(LdapDatasourceRowConfigModel configModel, LdapDatasource datasource)
        {
            var ldapDatasourceRowEntry = new LdapDatasourceRow
            {
                ObjectId = configModel.ObjectId,
                Id = configModel.Id,
                LdapDatasourceId = datasource.Id,
                BaseDn = configModel.BaseDn,
                FieldName = configModel.ImportTable,
                IsActive = configModel.IsActive,
                LdapFilter = configModel.LdapFilter,
                SearchScope = configModel.SearchScope,
            };

            // The mapping entries are created after the row's initializer has run, so
            // ldapDatasourceRowEntry.Id already holds configModel.Id when each mapping copies it
            // into LdapDatasourceRowId.
            foreach (var fieldMappingConfigurationModel in configModel.LdapFieldMappingConfigurationConfigModelList)
            {
                ldapDatasourceRowEntry.LdapFieldMappingConfigurations.Add(new LdapFieldMappingConfiguration
                {
                    FieldName = fieldMappingConfigurationModel.FieldName,
                    Id = fieldMappingConfigurationModel.Id,
                    LdapDatasourceRowId = ldapDatasourceRowEntry.Id,
                    Value = fieldMappingConfigurationModel.Value,
                });

            }

            return ldapDatasourceRowEntry;
        }

        #endregion

        #region Update

        /// <summary>
        /// Changes the given config model in place instead of returning a new one, so every
        /// existing reference to it sees the new Id and values.
        /// </summary>
        public static void UpdateConfigModel(SqlDatasource sqlDatasource, SqlDatasourceConfigModel configModel)
        {
            configModel.Id = sqlDatasource.Id;
            configModel.Title = sqlDatasource.Title;
            configModel.ConnectionString = sqlDatasource.ConnectionString;
            configModel.TablePrefix = sqlDatasource.TablePrefix;
            configModel.TableSuffix = sqlDatasource.TableSuffix;
            configModel.EnableDifferenceSync = sqlDatasource.EnableDifferenceSync;
            configModel.CommandTimeoutInSeconds = sqlDatasource.CommandTimeoutInSeconds;
            configModel.DifferenceSyncAdjustmentInMinutes = sqlDatasource.DifferenceSyncAdjustmentInMinutes;
            configModel.DifferenceSyncOffsetInMinutes = sqlDatasource.DifferenceSyncOffsetInMinutes;

            // Rows are matched by index: entity row i updates config row i. Both lists must be in
            // the same order, and the config model needs at least as many rows as the entity, or
            // indexing past its end fails. Any extra config rows are left untouched.
            for (var i = 0; i < sqlDatasource.SqlDatasourceRows.Count; i++)
            {
                configModel.DatasourceRows[i].Id = sqlDatasource.SqlDatasourceRows[i].Id;
                configModel.DatasourceRows[i].ObjectId = sqlDatasource.SqlDatasourceRows[i].ObjectId;
                configModel.DatasourceRows[i].ImportTable = sqlDatasource.SqlDatasourceRows[i].ImportTable;
                configModel.DatasourceRows[i].SourceName = sqlDatasource.SqlDatasourceRows[i].SourceName;
                // Only the raw comma-separated strings are copied. The value-row lists and
                // Cou3IsGlobal on the config row are not recomputed here.
                configModel.DatasourceRows[i].CompanyOrganizationalUnits2 = sqlDatasource.SqlDatasourceRows[i].CompanyOrganizationalUnits2;
                configModel.DatasourceRows[i].CompanyOrganizationalUnits3 = sqlDatasource.SqlDatasourceRows[i].CompanyOrganizationalUnits3;
            }
        }

        /// <summary>
        /// Follows the same in-place pattern for CSV, with ColumnSeparator turned back into a
        /// string by ToString.
        /// </summary>
        public static void UpdateConfigModel(CsvDatasource csvDatasource, CsvDatasourceConfigModel configModel)
        {
            configModel.Id = csvDatasource.Id;
            configModel.Title = csvDatasource.Title;
            configModel.AutoDetectColumnSeparator = csvDatasource.AutoDetectColumnSeparator;
            configModel.AutoDetectQuoteChar = csvDatasource.AutoDetectQuoteChar;
            configModel.ColumnSeparator = csvDatasource.ColumnSeparator.ToString();
            configModel.FileEncodingCodePage = csvDatasource.FileEncodingCodePage;
            configModel.FileExtension = csvDatasource.FileExtension;
            configModel.FileNamePrefix = csvDatasource.FileNamePrefix;
            configModel.FileNameSuffix = csvDatasource.FileNameSuffix;
            configModel.ImportPath = csvDatasource.ImportPath;
            configModel.MappingFileExtension = csvDatasource.MappingFileExtension;

            // Rows are paired by position under the same rules as the SQL overload.
            for (var i = 0; i < csvDatasource.CsvDatasourceRows.Count; i++)
            {
                configModel.DatasourceRows[i].Id = csvDatasource.CsvDatasourceRows[i].Id;
                configModel.DatasourceRows[i].ObjectId = csvDatasource.CsvDatasourceRows[i].ObjectId;
                configModel.DatasourceRows[i].ImportTable = csvDatasource.CsvDatasourceRows[i].ImportTable;
                configModel.DatasourceRows[i].SourceName = csvDatasource.CsvDatasourceRows[i].SourceName;
                configModel.DatasourceRows[i].CompanyOrganizationalUnits2 = csvDatasource.CsvDatasourceRows[i].CompanyOrganizationalUnits2;
                configModel.DatasourceRows[i].CompanyOrganizationalUnits3 = csvDatasource.CsvDatasourceRows[i].CompanyOrganizationalUnits3;
            }
        }

        /// <summary>
        /// For LDAP only Id, Title and AuthType are written back at the source level. Per row, only
        /// Id, ObjectId and FieldName are written back, with FieldName going into ImportTable.
        /// </summary>
        public static void UpdateConfigModel(LdapDatasource csvDatasource, LdapDatasourceConfigModel configModel)
        {
            configModel.Id = csvDatasource.Id;
            configModel.Title = csvDatasource.Title;
            configModel.AuthType = csvDatasource.AuthType;

            // The loop runs over the entity's row count, so the config model must hold at least
            // that many rows in the same order.
            for (var i = 0; i < csvDatasource.LdapDatasourceRows.Count; i++)
            {
                configModel.DatasourceRows[i].Id = csvDatasource.LdapDatasourceRows[i].Id;
                configModel.DatasourceRows[i].ObjectId = csvDatasource.LdapDatasourceRows[i].ObjectId;
                configModel.DatasourceRows[i].ImportTable = csvDatasource.LdapDatasourceRows[i].FieldName;
            }
        }

        #endregion

        #region ConvertModel

        /// <summary>
        /// Builds the import model from a stored CSV entity rather than from a config model. The
        /// unit strings are split and trimmed as in the config-based overloads, and the two chars
        /// pass through without conversion.
        /// </summary>
        public static CsvDatasourceImportModel ConvertImportModel(CsvDatasource csvDatasource)
        {
            var csvDatasourceImportModel = new CsvDatasourceImportModel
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
                MappingFileExtension = csvDatasource.MappingFileExtension,
            };

            foreach (var csvDatasourceRow in csvDatasource.CsvDatasourceRows)
            {
                // These rows are added through the import model's Add method. They set no
                // DataSource reference, which the config-based row overloads do set.
                csvDatasourceImportModel.Add(new BasicDatasourceRowImportModel
                {
                    Id = csvDatasourceRow.Id,
                    ObjectId = csvDatasourceRow.ObjectId,
                    ImportTable = csvDatasourceRow.ImportTable,
                    SourceName = csvDatasourceRow.SourceName,
                    CompanyOrganizationalUnits2 = csvDatasourceRow.CompanyOrganizationalUnits2.Split(new[] { ',', }, StringSplitOptions.RemoveEmptyEntries).Select(cou => cou.Trim()).ToList(),
                    CompanyOrganizationalUnits3 = csvDatasourceRow.CompanyOrganizationalUnits3.Split(new[] { ',', }, StringSplitOptions.RemoveEmptyEntries).Select(cou => cou.Trim()).ToList(),
                });
            }

            return csvDatasourceImportModel;
        }

        /// <summary>
        /// Builds the SQL import model from a stored entity, copying the connection, table naming
        /// and difference-sync settings.
        /// </summary>
        public static SqlDatasourceImportModel ConvertImportModel(SqlDatasource sqlDatasource)
        {
            var sqlDatasourceImportModel = new SqlDatasourceImportModel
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

            foreach (var sqlDatasourceRow in sqlDatasource.SqlDatasourceRows)
            {
                // With ?. a null stored unit string gives a null list instead of an exception. A
                // non-null string is split and trimmed as in the other overloads.
                sqlDatasourceImportModel.Add(new BasicDatasourceRowImportModel()
                {
                    Id = sqlDatasourceRow.Id,
                    ObjectId = sqlDatasourceRow.ObjectId,
                    ImportTable = sqlDatasourceRow.ImportTable,
                    SourceName = sqlDatasourceRow.SourceName,
                    CompanyOrganizationalUnits2 = sqlDatasourceRow.CompanyOrganizationalUnits2?.Split(new[] { ',', }, StringSplitOptions.RemoveEmptyEntries).Select(cou => cou.Trim()).ToList(),
                    CompanyOrganizationalUnits3 = sqlDatasourceRow.CompanyOrganizationalUnits3?.Split(new[] { ',', }, StringSplitOptions.RemoveEmptyEntries).Select(cou => cou.Trim()).ToList(),
                });
            }

            return sqlDatasourceImportModel;
        }

        /// <summary>
        /// Builds the LDAP import model from a stored entity, with AuthType passed as its ToString
        /// form.
        /// </summary>
        public static LdapDatasourceImportModel ConvertImportModel(LdapDatasource ldapDatasource)
        {
            var ldapDatasourceImportModel = new LdapDatasourceImportModel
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
                BindPassword = ldapDatasource.BindPassword,
            };

            foreach (var ldapDatasourceRow in ldapDatasource.LdapDatasourceRows)
            {
                // A new dictionary is built for each row. Null values become "", and a duplicate
                // FieldName within one row throws on Add.
                var fieldMapping = new Dictionary<string, string>();
                foreach (var fieldMappingConfiguration in ldapDatasourceRow.LdapFieldMappingConfigurations)
                {
                    fieldMapping.Add(fieldMappingConfiguration.FieldName, fieldMappingConfiguration.Value ?? string.Empty);
                }

                // ImportTable and the mapping's FieldName both come from the row's FieldName.
                ldapDatasourceImportModel.Add(new LdapDatasourceRowImportModel()
                {
                    Id = ldapDatasourceRow.Id,
                    ObjectId = ldapDatasourceRow.ObjectId,
                    ImportTable = ldapDatasourceRow.FieldName,
                    LdapFieldMappingConfig = new LdapFieldMappingConfig
                    {
                        BaseDn = ldapDatasourceRow.BaseDn,
                        FieldMapping = fieldMapping,
                        FieldName = ldapDatasourceRow.FieldName,
                        IsActive = ldapDatasourceRow.IsActive,
                        LdapFilter = ldapDatasourceRow.LdapFilter,
                        SearchScope = ldapDatasourceRow.SearchScope,
                    }
                });
            }

            return ldapDatasourceImportModel;
        }

        #endregion

        /// <summary>
        /// Turns a comma-separated key string into value rows of the field with the given internal
        /// name, looking the keys up in that field's database search cache. It returns an empty
        /// list, never null, when there is nothing to resolve.
        /// </summary>
        private static List<IValueRow> GetCouValueListRows(string companyOrganizationalUnits, string internalNameOfField)
        {
            var valueRows = new List<IValueRow>();
            // Blank input and the "-1" marker both return the empty list before any service lookup
            // takes place.
            if (string.IsNullOrWhiteSpace(companyOrganizationalUnits) || companyOrganizationalUnits.Equals("-1", StringComparison.CurrentCultureIgnoreCase))
            {
                return valueRows;
            }

            // Uses the same split as the import conversions: "10, 20," gives ["10", "20"].
            var values = companyOrganizationalUnits.Split(new[] { ',', }, StringSplitOptions.RemoveEmptyEntries).Select(cou => cou.Trim()).ToList();

            // Passed by ref to GetDatabaseSearchCache and not read afterwards in this method.
            List<int> fieldIds = null;

            // The field service is fetched from the shared Ninject kernel on every call. The
            // kernel therefore has to be set up before any display or config conversion of SQL or
            // CSV rows runs.
            var fieldService = AF.Common.IoC_Kernel.Kernel.Instance.Get<IFieldService>();

            var field = fieldService.TryGetFieldByInternalName(internalNameOfField);

            // If no field is returned for the internal name, the method yields the empty list
            // rather than failing.
            if (field == null)
            {
                return valueRows;
            }

            var databaseSearchCache = new DatabaseSearchCacheHelper().GetDatabaseSearchCache(field, ref fieldIds, 0);

            // All keys are looked up in one batch.
            var valueLists = databaseSearchCache.GetEntriesByKeys(values, new List<int>(), null);

            // Each returned value list can contribute several rows. They are all flattened into
            // one list in the order returned.
            foreach (var valueList in valueLists)
            {
                valueRows.AddRange(valueList.GetAllValueRows());
            }

            return valueRows;
        }
    }
}
