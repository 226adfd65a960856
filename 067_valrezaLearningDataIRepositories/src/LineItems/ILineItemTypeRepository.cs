/*
 * Defines storage of LineItemType definitions and their field order. Types are inserted, updated,
 * deleted and fetched by name or table id, and a field id can be switched to another across all
 * types' fields. CheckAndCreateDefaultRow and RemoveNotConnectedLienItemTyps take no arguments.
 */
using System;
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories.LineItems
{
    /// <summary>
    /// Contract of LineItemTypeRepository, as the learning services reach it through the kernel.
    /// </summary>
    public interface ILineItemTypeRepository : IRepository, IDisposable
    {
        void CheckAndCreateDefaultRow ();
        void ChangeFieldOnAllLineItemTypesFields(int sourceFieldId, int targetFieldId);
        /// <summary>
        /// Returns int-to-int pairs for one type; UpdateLineItemTypeOrder writes one field id and
        /// order at a time.
        /// </summary>
        Dictionary<int, int> GetLineItemTypeFieldsOrder(int lineItemTypeId);
        void UpdateLineItemTypeOrder(int lineItemTypeId, int fieldId, int order);
        void RemoveNotConnectedLienItemTyps ();
        void InsertLineItemType (LineItemType lineItemType);
        void UpdateLineItemType (LineItemType lineItemType);
        void DeleteLineItemType (LineItemType lineItemType);
        LineItemType GetLineItemType (string typename);
        List<LineItemType> GetLineItemTypes ();
        List<LineItemType> GetLineItemTypesByTableId (int tableId);
    }
}
