/*
 * Runs the update's SQL script, then removes every "!" from the Description column of three value
 * lists chosen by exact internal name, and saves each list back. Rows are loaded through
 * IValueListServiceTemp and written through IValueListService. Every loaded row is handed back in
 * RowsForDb, but only rows whose text changed are marked Update. A matching list with no
 * Description column stops the update with an exception.
 */
#nullable enable
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;
using System.Collections.Generic;
using System.Linq;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 10, 10)]
    [VersionDescription("Neuer Dokumenttyp Auftragsbestätigungen")]
    public class UpdateV_4_10_10 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_10_10));

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_10_10);

            var valueListGet = serviceFactory.Get<IValueListServiceTemp>();
            var valueListSave = serviceFactory.Get<IValueListService>();
            // If no list has one of these three names, the loop body never runs and the update
            // still reports success.
            var valueLists = valueListSave.GetValueLists().Where(x => x.InternalName.Equals("OrderCheckStatus_ValueList")
                                                                   || x.InternalName.Equals("DeliveryCheckStatus_ValueList")
                                                                   || x.InternalName.Equals("JobNumberCheckStatus_ValueList"));
            var descIndex = -1;
            var rows = new List<ValueListRow>();
            foreach (var valueList in valueLists)
            {
                // The same row list is reused for each value list, so it is emptied before the
                // next list's rows are collected.
                rows.Clear();
                // SingleOrDefault also throws when more than one column is named Description.
                var descColumn = valueList.Columns.SingleOrDefault(c => c.ColumnName.Equals("Description"));
                if (descColumn == null)
                {
                    throw new System.NullReferenceException(nameof(descColumn));
                }
                descIndex = descColumn.ColumnIndex;

                var loadedRows = valueListGet.LoadRowsForClient(valueList, -1, ValueListRow.ValueListRowGroupLoadType.AllRows);
                foreach (var row in loadedRows)
                {
                    // A null value becomes an empty string, which has no "!" and so leaves the row
                    // unchanged. For example, "Geprüft!" becomes "Geprüft".
                    var desc = row.Values[descIndex]?.ToString() ?? "";
                    if (desc.Contains("!"))
                    {
                        desc = desc.Replace("!", "");
                        row.Values[descIndex] = desc;
                        row.State = ValueListElementDataState.Update;
                    }
                    // Unchanged rows are added too and keep the state they were loaded with.
                    rows.Add(row);
                }

                valueList.RowsForDb = rows;
                valueListSave.Update(valueList);
            }


            return new StandardVersionUpdateResult { Success = true };
        }

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }
    }
}
