/*
 * Serves completion lookups from the shared data held by the session's completion container, so
 * every adapter reads the same per-document state. CommonCompletionData is fetched from
 * CompletionSession.Instance on each access and never kept in a field. The lookups search it
 * first; on a miss they ask whether the container reports changed data, search again if so, and
 * otherwise return null.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CompletionV2.Common.Container;
using valreza.Learning.Core.IServices.Completion;
using Ninject;

namespace valreza.CompletionV2.Services.Adapters
{
    /// <summary>
    /// Wenn der CompletionContainerService mitbekommt, dass ein neues Dokument angelegt wurde, sollen alle anderen Service 
    /// nicht mehr die alten Daten verwenden, weil sie falsch im Ergebnis wären.
    /// </summary>
    public class CompletionServiceAdapterBase
    {
        /// <summary>
        /// Only reads the container's HasDataChanged flag; nothing is reset here.
        /// </summary>
        protected bool CheckForNewDataAndReset()
        {
            return CommonCompletionData.HasDataChanged;
        }

        protected CommonCompletionData CommonCompletionData
        {
            get { return CompletionSession.Instance.CompletionContainerService.GetCommonCompletionData(); }
        }
    }

    public class LineItemCompletionServiceAdapter : CompletionServiceAdapterBase, ILineItemCompletionService
    {
        public Learning.Domain.Entities.Recognition.LineItems.LineItemTable GetTableById(int tableId)
        {
            // Linear search by Id; the first table with a matching Id wins.
            foreach (var lineItem in CommonCompletionData.LineItemTables)
            {
                if (lineItem.Id == tableId)
                    return lineItem;
            }
            // On a miss the call recurses, re-reading CommonCompletionData, only while the
            // container reports changed data.
            if (CheckForNewDataAndReset())
                return GetTableById(tableId);
            else return null;
        }

        public System.Collections.Generic.List<Learning.Domain.Entities.Recognition.Field> GetColumnsByLineItemType(int lineItemTypeId)
        {
            if (CommonCompletionData.LineItemFields.ContainsKey(lineItemTypeId))
                return CommonCompletionData.LineItemFields[lineItemTypeId];
            if (CheckForNewDataAndReset())
                return GetColumnsByLineItemType(lineItemTypeId);
            else return null;
        }

        public Learning.Domain.Entities.Recognition.LineItems.LineItemTable GetTableByName(string tableName)
        {
            foreach (var lineItem in CommonCompletionData.LineItemTables)
            {
                if (lineItem.TableName == tableName)
                    return lineItem;
            }
            if (CheckForNewDataAndReset())
                return GetTableByName(tableName);
            else return null;
        }

        public System.Collections.Generic.Dictionary<int, int> GetLineItemTypeFieldsOrder(int id)
        {
            // Not served from the shared data: an ILineItemService is resolved from the Ninject
            // kernel on every call.
            var lineItemTypeService = Kernel.Instance.Get<Learning.Core.IServices.ILineItemService>();
            return lineItemTypeService.GetLineItemTypeFieldsOrder(id);
        }
    }
}
