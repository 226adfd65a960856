using System;
using valreza.Learning.Domain.ValueObjects.CI;
using System.Collections.Generic;

namespace valreza.Learning.Domain.Entities.CI
{
    [Serializable]
    public class FormatAttached : EntityBase
    {
        public FormatAttached()
        {
        }

        /// <summary>
        /// Attaches the format to the rule, field or field type that the container names.
        /// </summary>
        public FormatAttached(Format format, CiDbContentContainer container = null)
        {
            RelatedFormat = format;
            RelatedFormatId = format.Id;
            CiContentContainer = container;
        }

        /// <summary>
        /// The format attached to the learning field or cell.
        /// </summary>
        public virtual Format RelatedFormat { get; set; }
        public virtual CiDbContentContainer CiContentContainer { get; set; }
        public virtual bool Active { get; set; }
        public virtual int RelatedFormatId { get; set; }
        public virtual string Name { get; set; }
    }
}
