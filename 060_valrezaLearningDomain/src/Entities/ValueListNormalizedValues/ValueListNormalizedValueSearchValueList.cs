using System;
using System.Collections.Generic;

namespace valreza.Learning.Domain.Entities.ValueListNormalizedValues
{
    /// <summary>
    /// The texts searched in the normalized values of a value list, one entry per column.
    /// </summary>
    [Serializable]
    public class ValueListNormalizedValueSearchValueList : List<ValueListNormalizedValueSearchValue>
    {
    }

    /// <summary>
    /// The texts searched in one column (ColumnIdx) of the normalized values.
    /// </summary>
    [Serializable]
    public class ValueListNormalizedValueSearchValue
    {
        public int ColumnIdx { get; set; }
        public List<ValueListNormalizedValueSearchValueText> SearchValues { get; set; }
    }

    /// <summary>
    /// One searched text; a hit carries its Id back as SearchValueId.
    /// </summary>
    [Serializable]
    public class ValueListNormalizedValueSearchValueText
    {
        public ValueListNormalizedValueSearchValueText(Guid id, string text)
        {
            Id = id;
            Text = text;
        }

        public Guid Id { get; set; }
        public string Text { get; set; }
    }
}
