using System;
using System.Collections.Generic;

namespace valreza.Learning.Domain.Entities.ValueListNormalizedValues
{
    /// <summary>
    /// The normalized values of a value list.
    /// </summary>
    [Serializable]
    public class ValueListNormalizedValueList : List<ValueListNormalizedValue>
    {
        public ValueListNormalizedValue GetNewValueListNormalizedValue()
        {
            return new ValueListNormalizedValue();
        }
    }
}
