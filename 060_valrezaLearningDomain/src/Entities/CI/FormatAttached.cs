using System;
using System.Collections.Generic;

namespace valreza.Learning.Domain.Entities.CI
{
    [Serializable]
    public class FormatAttached : EntityBase
    {
        /// <summary>
        /// The format attached to the learning field or cell.
        /// </summary>
        public virtual Format RelatedFormat { get; set; }
    }
}
