using System;
using System.Collections.Generic;
using valreza.CaptureThis.Common.Doctypes;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.Domain.Entities.Doctypes
{
    [Serializable]
    public class Doctype : EntityBase
    {
        public virtual string Name { get; set; }
        public virtual string InternalName { get; set; }
        public virtual IList<Field> ActiveFields { get; set; } = new List<Field>();
        public virtual StandardDoctype StandardDoctype { get; set; }
        public virtual IList<int> ActiveTableIds { get; set; } = new List<int>();
    }
}
