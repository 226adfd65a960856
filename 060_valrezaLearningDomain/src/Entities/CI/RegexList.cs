/*
 * A named, serializable list of regex elements with an internal name; its Regexes collection is
 * created with a predicate on each element's IsActive flag.
 */
using System;
using valreza.CaptureThis.Common;

namespace valreza.Learning.Domain.Entities.CI
{
    [Serializable]
    public class RegexList : EntityBase
    {
        public virtual string Name { get; set; }

        public virtual string InternalName { get; set; }

        public virtual FilteredList<RegexListElement> Regexes { get; set; } = new FilteredList<RegexListElement>(r => r.IsActive);
    }
}
