/*
 * Runs the version 4.10.19 database step: five SQL script resources in a fixed order, then an
 * index pass over the value-list tables, after which it reports success.
 * ValueListColumnIndexCreator asks the value-list service from the Ninject kernel for all lists.
 * For each list of type Values it builds drop-and-recreate SQL for nonclustered indexes on the
 * ClientId and GroupId columns of that list's Value_<Id> table. It hands that text to the same
 * script runner the update uses.
 */
using System;
using System.Text;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.SQL;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;
using Ninject;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 10, 19)]
    [VersionDescription("Performanceverbesserungen und Protokollierungen")]
    public class UpdateV_4_10_19 : VersionUpdaterBase
    {
        static readonly ILog _log = LogManager.GetLogger(typeof (UpdateV_4_10_19));

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_10_15_BarcodeName, false);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_10_19, false);
            SqlScriptRunner.RunScriptFile(Resources.PerformanceAndLogEntries, false);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_11_00_SP_MoveDocumentsToRecognition, false,
                true);
            SqlScriptRunner.RunScriptFile(Resources.SystemLogEntries, false);
            // The creator is given the update's own SqlScriptRunner, so the index SQL runs through
            // the same runner as the script resources above, and only after all of them.
            var creator = new ValueListColumnIndexCreator();
            creator.CreateIndexForValueLists(SqlScriptRunner);
            return new StandardVersionUpdateResult {Success = true};
        }

        public override string Module => "CaptureThis.Core";
    }

    public class ValueListColumnIndexCreator
    {
        static readonly ILog _log = LogManager.GetLogger(typeof(ValueListColumnIndexCreator));

        /// <summary>
        /// richtet für die Wertelisten einen Index für die Spalten ClientId und GroupId ein.
        /// </summary>
        /// <param name="sqlScriptRunner"></param>
        public void CreateIndexForValueLists(ISqlScriptRunner sqlScriptRunner)
        {
            var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
            var valueLists = valueListService.GetValueLists();
            foreach (var valueList in valueLists)
            {
                // The try sits inside the loop, so an error on one list is logged and the
                // remaining lists are still indexed; if the ClientId index throws, the GroupId
                // index of that same list is skipped.
                try
                {
                    // Lists of any other ListType get no table indexes here.
                    if (valueList.ListType == ValueListType.Value.Values)
                    {
                        var tableName = $"Value_{valueList.Id}";
                        _log.Info("Create Index for " + tableName);
                        sqlScriptRunner.RunScriptFile(GetSQLForColumnIndexCreation(tableName, "ClientId"), false);
                        sqlScriptRunner.RunScriptFile(GetSQLForColumnIndexCreation(tableName, "GroupId"), false);
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }
        }

        /// <summary>
        /// Frägt ab, ob der Index vorhanden ist,
        /// wirft ihn raus und erstellt ihn neu.
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="column"></param>
        /// <returns></returns>
        public string GetSQLForColumnIndexCreation(string tableName, string column)
        {
            var stringBuilder = new StringBuilder();
            // Example: list Id 12 and column ClientId give table Value_12 and index
            // IX_Value_12_ClientId.
            string indexName = "IX_" + tableName + "_" + column;

            // Dropping an existing index of the same name first lets the update run again and
            // recreate the index instead of failing on a duplicate name.
            stringBuilder.AppendLine("IF EXISTS (SELECT * FROM sys.indexes ");
            stringBuilder.AppendLine($"WHERE name='{indexName}' AND object_id = OBJECT_ID('dbo.{tableName}'))");
            stringBuilder.AppendLine("BEGIN");
            stringBuilder.AppendLine($"DROP INDEX {indexName} ON dbo.{tableName}");
            stringBuilder.AppendLine("END    ");
            // The GO lines put the drop and the create into separate batches.
            stringBuilder.AppendLine("GO");

            stringBuilder.AppendLine("CREATE NONCLUSTERED INDEX " + indexName + " ON dbo." + tableName + " (" + column + ")");
            stringBuilder.AppendLine("GO");

            var sql = stringBuilder.ToString();
            _log.Info(sql);

            return sql;
        }
    }
}
