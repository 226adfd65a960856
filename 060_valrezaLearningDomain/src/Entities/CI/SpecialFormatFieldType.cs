/*
 * A field type that holds its assigned special formats in a list that starts out empty rather than
 * null.
 */
using System;
using System.Collections.Generic;

namespace valreza.Learning.Domain.Entities.CI
{
    [Serializable]
    public class SpecialFormatFieldType : FieldType
    {
        public virtual List<SpecialFormat> AssignedSpecialFormats { get; set; } = new List<SpecialFormat>();
    }
}
