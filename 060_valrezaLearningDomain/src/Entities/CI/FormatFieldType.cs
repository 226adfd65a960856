/*
 * A field type that carries a list of assigned formats, which starts out empty rather than null.
 */
using System;
using System.Collections.Generic;

namespace valreza.Learning.Domain.Entities.CI
{
    [Serializable]
    public class FormatFieldType : FieldType
    {
        public virtual List<Format> AssignedFormats { get; set; } = new List<Format>();
    }
}
