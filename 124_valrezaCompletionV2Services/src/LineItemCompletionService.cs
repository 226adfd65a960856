using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Exceptions;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using Ninject;

namespace valreza.CompletionV2.Services
{
    /// <summary>
    /// Thin wrapper that passes line-item table and column queries to the ILineItemService resolved
    /// from the kernel.
    /// </summary>
    public class LineItemCompletionService : ILineItemCompletionService
    {

        private readonly ILineItemService _lineItemService;

        public LineItemCompletionService()
        {
            // Resolved once at construction, so the kernel must already have ILineItemService
            // bound when this class is created.
            _lineItemService = Kernel.Instance.Get<ILineItemService>();
        }

        /// <summary>
        /// Gets the table by id.
        /// </summary>
        /// <param name="tableId">The table id.</param>
        /// <returns></returns>
        public LineItemTable GetTableById(int tableId)
        {
            LineItemTable lineItemTable = _lineItemService.GetTable(tableId);
            return lineItemTable;
        }



        /// <summary>
        /// Gets the fields by line item type.
        /// </summary>
        /// <param name="lineItemTypeId">The line item type id.</param>
        /// <returns></returns>
        public List<Field> GetColumnsByLineItemType(int lineItemTypeId)
        {
            List<Field> fields = _lineItemService.GetFields(lineItemTypeId);
            // ToList returns a copy, so callers can change the list without affecting what the
            // service returned.
            return fields.ToList();
        }

        /// <summary>
        /// Gets the table by name.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <returns>A table, if exists</returns>
        public LineItemTable GetTableByName(string tableName)
        {
            // Same lookup as GetTableById but by name; what is returned when the name is unknown
            // depends on the line item service.
            LineItemTable lineItemTable = _lineItemService.GetTable(tableName);
            return lineItemTable;
        }

        /// <summary>
        /// Gets the line item type fields order.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns></returns>
        public System.Collections.Generic.Dictionary<int, int> GetLineItemTypeFieldsOrder(int id)
        {
            // The dictionary comes straight from the line item service without being copied.
            return _lineItemService.GetLineItemTypeFieldsOrder(id);
        }
    }
}
