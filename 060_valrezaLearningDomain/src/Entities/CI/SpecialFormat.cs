using System;

namespace valreza.Learning.Domain.Entities.CI
{
    /// <summary>
    /// A special format recognises its values by the regexes of its regex list.
    /// </summary>
    [Serializable]
    public class SpecialFormat : EntityBase
    {
        public virtual RegexList RegexList { get; set; }
    }
}
