/*
 * Link entity that pairs a trained line item set id with a trained line item id.
 */
using System;

namespace valreza.Learning.Domain.Entities.Recognition.LineItems
{
    [Serializable]
    public class TrainedLineItemSetLineItemData : EntityBase
    {
        public int TrainedLineItemSetId { get; set; }

        public int TrainedLineItemId { get; set; }
    }
}
