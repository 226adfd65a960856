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

        /// <summary>
        /// True when the other attachment names the same format with the same state; the container
        /// and the id of the attachment itself are left out.
        /// </summary>
        public virtual bool CompareToWithoutContainerAndId(FormatAttached other)
        {
            return other != null && RelatedFormatId == other.RelatedFormatId && Active == other.Active && Name == other.Name;
        }
    }
}
