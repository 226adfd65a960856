using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using LineItemType = valreza.Learning.Domain.Entities.Recognition.LineItems.LineItemType;

namespace valreza.Learning.Core.IServices
{
    /// <summary>
    /// Line item types and the fields they are made of, including the order of those fields.
    /// </summary>
    public interface ILineItemTypeService : IService
    {

        /// <summary>
        /// GetLineItemTypes
        /// </summary>
        /// <param name="tableId">tableId &lt; 0 => all lineitemtypes are returned</param>
        List<LineItemType> GetLineItemTypes(int tableId);


        void Insert(LineItemType lineItemType);
        void Update(LineItemType lineItemType);
        void Delete(LineItemType lineItemType);

        /// <summary>
        /// Removes the type but keeps the trained data that uses it.
        /// </summary>
        void DeleteLineItemTypeWithoutDeletingTrainedData(LineItemType lineItemType);

        LineItemType GetLineItemType(string typename);

        List<LineItemType> GetLineItemTypes();

        /// <summary>
        /// Creates the default row only when the check finds it missing.
        /// </summary>
        void CheckAndCreateDefaultRow();

        LineItemType GetLineItemType(int lineItemTypeId);

        /// <summary>
        /// Get list of fields connected to the passed lineitemtype.
        /// </summary>
        /// <param name="lineItemTypeId"></param>
        List<Field> GetFields(int lineItemTypeId);

        void LoadFields(LineItemType lineItemType);

        void InsertOrUpdate(LineItemType lineItemType);

        void LoadLineItemTypesIntoCache(bool forceRefresh = false);

        /// <summary>
        /// returns a dictionary containing fieldId and order for the couple of field and lineitemtype
        /// </summary>
        /// <param name="lineItemTypeId"></param>
        Dictionary<int, int> GetLineItemTypeFieldsOrder(int lineItemTypeId);

        /// <summary>
        /// ChangeFieldOnAllLineItemTypesFields
        /// </summary>
        /// <param name="sourceFieldId"></param>
        /// <param name="targetFieldId"></param>
        void ChangeFieldOnAllLineItemTypesFields(int sourceFieldId, int targetFieldId);

        /// <summary>
        /// Sets the position of one field inside one line item type.
        /// </summary>
        void UpdateLineItemTypeOrder(int lineItemTypeId, int fieldId, int order);

        /// <summary>
        /// Removes line item types that are not connected.
        /// </summary>
        void RemoveNotConnectedLienItemTyps();

    }

}
