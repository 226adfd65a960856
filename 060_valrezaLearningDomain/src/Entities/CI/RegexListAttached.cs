using System;
using valreza.Learning.Domain.ValueObjects.CI;

namespace valreza.Learning.Domain.Entities.CI
{
    /// <summary>
    /// A regex list attached to the fields, doctypes or suppliers that its validity container names.
    /// </summary>
    [Serializable]
    public class RegexListAttached : EntityBase
    {
        public virtual int RegexListId { get; set; }
        public virtual CiDbContentContainer ContentContainer { get; set; }
    }
}
