/*
 * Upgrades the database to 4.10.0 and writes progress messages to the UI between stages.
 * ExecuteUpdate runs the main and address index SQL resources, then four stored procedure scripts.
 * Next it adjusts and saves the default profile, rebuilds indices on value list tables, and fills
 * search texts on supplier statistic results. Index work runs per value list, and a failure is
 * logged and skipped rather than ending the update. CreateIndexForColumn drops any index with the
 * generated name before creating it again, so it can be run repeatedly. The method returns success
 * once all steps have completed.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Profiles;
using valreza.Data;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Suppliers;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;
using Ninject;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 10, 0)]
    [VersionDescription("Performance und Speichernutzung verbessert")]
    public class UpdateV_4_10_0 : VersionUpdaterBase
    {
        /// <summary>
        /// Only used to log errors from individual value lists in CreateIndexForValueLists.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_10_0));

        public override IVersionUpdateResult ExecuteUpdate(valreza.AF.Core.Services.IServiceFactory serviceFactory)
        {
            WriteInfoToUI("running main update script");
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_10_0);

            WriteInfoToUI("creating indices for addresses");
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_10_0_AddressIndices);

            WriteInfoToUI("creating stored procedures");
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_10_0__SP_SenderGroup, false, true);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_10_0__SP_SenderGroups, false, true);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_10_0__SP_NeedsStatisticRun, false, true);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_10_0__SP_InsertAddressWithMapping, false, true);

            // Vehicle profiles get the sender recognition options switched off, a cleanup flag and
            // a lookup flag turned on, and two health monitor times of "02:00:00" stored as
            // strings.
            IProfileService profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            Profile profile = profileService.GetDefaultProfile();
            if (profile.IsVehicleProfile())
            {
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.Recognition_UseSenderFreeform, false);
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.Recognition_UseSenderVatIdAndTax, false);
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.Enable_SenderRecognitionByEmail, false);
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.Recognition_UseSenderOnFullTextRecognition, false);
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.Recognition_SearchForAddressValuesBySelectedSenderData, false);
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.CLEANUP_ENABLE_FILE_DELETION_NO_AGE_CHECK, true);
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.Lookups_DisableRemoveSpecialChars, true);
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.HealthMonitor_WaitTillNextRestart, "02:00:00");
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.HealthMonitor_MaxTimePerDocument, "02:00:00");
            }
            // The document count limit is set for every profile type. Update then writes all the
            // changes made on the loaded profile object in a single call.
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_MAXDOCUMENTCOUNT, 100000000);
            profileService.Update(profile);

            WriteInfoToUI("creating indices for value lists");
            CreateIndexForValueLists();

            WriteInfoToUI("creating serach texts for statistic monitor results");
            CreateSearchTextsForStatResults();

            return new StandardVersionUpdateResult { Success = true };
        }

        /// <summary>
        /// Takes the first active profile and the ids of all clients, then fetches sender statistic
        /// results, passing 100000000 as the last argument. For each result it computes
        /// AdditionalSearchText and stores it through UpdateMonitorResult, one update call per
        /// result.
        /// </summary>
        private void CreateSearchTextsForStatResults()
        {
            ISupplierStatisticService supplierStatisticsService = IoC_Kernel.Kernel.Instance.Get<ISupplierStatisticService>();
            Profile profile = IoC_Kernel.Kernel.Instance.Get<IProfileService>().GetAllActiveProfiles()
                                                               .FirstOrDefault();
            ISupplierService supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();

            List<int> clientIds = IoC_Kernel.Kernel.Instance.Get<IClientService>().GetClients().Select(c => c.Id).ToList();
            var result = supplierStatisticsService.GetSuppliersWithoutQs(profile, clientIds, Learning.Domain.Entities.Addresses.AddressConnections.AddressType.Sender, 100000000);

            foreach (StatisticMonitorResult statResult in result)
            {
                FillSearchtext(supplierService, statResult);
                supplierStatisticsService.UpdateMonitorResult(statResult);
            }
        }

        /// <summary>
        /// The AddressesShowExternalNumber2 setting is read from the default profile on every call,
        /// with false passed as the second argument. GetAdditionalSearchText then builds the text
        /// from the result and that flag.
        /// </summary>
        private static bool FillSearchtext(ISupplierService supplierService,
                                    StatisticMonitorResult statisticMonitorResult)
        {
            var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            var profile = profileService.GetDefaultProfile();
            var displayExternalNumber =
                profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.AddressesShowExternalNumber2, false);

            statisticMonitorResult.AdditionalSearchText =
                IoC_Kernel.Kernel.Instance.Get<ISupplierService>().GetAdditionalSearchText(statisticMonitorResult, displayExternalNumber);
            return true;
        }

        /// <summary>
        /// Every value list is processed inside its own try block, so an exception stops only the
        /// remaining columns of that list. The loop then continues with the next list.
        /// </summary>
        private void CreateIndexForValueLists()
        {
            var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
            var valueLists = valueListService.GetValueLists();

            // The same connection object is handed to every index step, and each step opens it
            // inside its own using block.
            var con = IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>().LastSetupDbConnection;
            foreach (IValueList valueList in valueLists)
            {
                try
                {
                    var columns = valueList.Columns;
                    // Lists that use an external connection are skipped, because their tables are
                    // not in this database.
                    if (!valueList.ValueListDescription.UseInternalConnection && valueList.ValueListDescription.DBConnection != null)
                    {
                        continue;
                    }

                    // A list without columns gets no index at all, not even the ClientId one.
                    if (columns != null && columns.Any())
                    {
                        // Example: the list with Id 7 uses table Value_7. Lists with
                        // UseDbConnection set are skipped just below, so indices are built only on
                        // Value_{Id} tables.
                        string tableName = string.Format("Value_{0}", valueList.Id);
                        if (!string.IsNullOrEmpty(valueList.ValueListDescription.DbTableName) && valueList.ValueListDescription.UseDbConnection)
                        {
                            tableName = valueList.ValueListDescription.DbTableName;
                        }

                        if (valueList.ValueListDescription.UseDbConnection)
                        {
                            continue;
                        }

                        WriteInfoToUI("dropping and recreating indices for valuelist " + valueList.Name);

                        foreach (var structure in columns)
                        {
                            // ColIndex 2 gives column Value2. A negative ColIndex falls back to
                            // ColumnName. If both are unusable, the name stays empty.
                            string columnName = "";
                            if (structure.ColIndex > -1 && !valueList.ValueListDescription.UseDbConnection)
                            {
                                columnName += $"Value{structure.ColIndex}";
                            }
                            else if (!string.IsNullOrEmpty(structure.ColumnName))
                            {
                                columnName += $"{structure.ColumnName}";
                            }

                            CreateIndexForColumn(tableName, columnName, con);
                        }

                        // Index auf clientId, falls in der Value-List vorhanden
                        using (con)
                        {
                            // OBJECT_ID resolves the unqualified table name here. The count is
                            // greater than zero only when the table has a ClientId column.
                            var sql =
                                "SELECT Count(*) FROM sys.columns WHERE[name] = N'ClientId' AND[object_id] = OBJECT_ID(@tableName)";
                            con.Open();
                            using (var command = new SqlCommand(sql, (SqlConnection)con.Connection))
                            {
                                command.Parameters.AddWithValue("@tableName", tableName);
                                var ret = command.ExecuteScalar();
                                // COUNT(*) comes back from ExecuteScalar as a boxed int, so the
                                // pattern match both unboxes it and tests it.
                                if (ret is int i && i > 0)
                                {
                                    CreateIndexForColumn(tableName, "ClientId", con);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    //nur Fehler mitloggen, ansonsten egal
                    _log.Error(ex);
                }
            }
        }

        /// <summary>
        /// Builds the index name IX_{table}_{column}, so Value_7 and Value2 give IX_Value_7_Value2.
        /// The existing index is dropped in one command and the new one created in a second, and
        /// each command opens the connection separately.
        /// </summary>
        private static void CreateIndexForColumn(string tableName, string valueListColumn, IDBConnection con)
        {
            string str = "IX_" + tableName + "_" + valueListColumn;

            // The existence check uses parameters, but DROP INDEX cannot take names as parameters.
            // For that reason the index and table names are inserted already bracketed through
            // QuoteName.
            const string cmdStr = @"IF EXISTS(SELECT * FROM sys.indexes WHERE name= @indexName AND object_id = OBJECT_ID(@tableName)) BEGIN DROP INDEX {0} ON dbo.{1} END";
            var deleteCommandStr = string.Format(cmdStr, QuoteName(str), QuoteName(tableName));
            using (con)
            {
                con.Open();
                using (var deleteCommand = new SqlCommand(deleteCommandStr, (SqlConnection)con.Connection))
                {
                    deleteCommand.Parameters.AddWithValue("@indexName", str);
                    // The table name gets the dbo prefix here, matching the dbo schema used in the
                    // DROP and CREATE statements.
                    deleteCommand.Parameters.AddWithValue("@tableName", "dbo." + tableName);
                    deleteCommand.ExecuteNonQuery();
                }
            }

            // Creates one ascending nonclustered index per column, covering only that column.
            var createCommStr =
                $"CREATE NONCLUSTERED INDEX {QuoteName(str)} ON [dbo].{QuoteName(tableName)} ({QuoteName(valueListColumn)} ASC)";

            using (con)
            {
                con.Open();
                using (var createCommand = new SqlCommand(createCommStr, (SqlConnection)con.Connection))
                    createCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Wraps a name in brackets and doubles any closing bracket inside it, so a]b becomes
        /// [a]]b]. A null name becomes [].
        /// </summary>
        private static string QuoteName(string name)
        {
            return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
        }

        public override string Module => "CaptureThis.Core";
    }
}
