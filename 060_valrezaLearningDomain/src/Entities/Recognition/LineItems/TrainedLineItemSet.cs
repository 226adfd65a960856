using System;

namespace valreza.Learning.Domain.Entities.Recognition.LineItems
{
    /// <summary>
    /// A set of line items trained on a document.
    /// </summary>
    [Serializable]
    public class TrainedLineItemSet : EntityBase
    {

    }
}
