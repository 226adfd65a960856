using System;
using System.Collections.Generic;

namespace valreza.Learning.Domain.Entities.CI
{
    /// <summary>
    /// A special format recognises its values by the regexes of its regex list.
    /// </summary>
    [Serializable]
    public class SpecialFormat : EntityBase
    {
        public virtual string Name { get; set; }

        public virtual string InternalName { get; set; }

        public virtual List<char> AllowedCharacters { get; set; } = new List<char>();

        public virtual List<char> ForbiddenCharacters { get; set; } = new List<char>();

        public virtual RegexList RegexList { get; set; }
        public virtual int RegexListId { get; set; }
        public virtual int AllowedValuesListId { get; set; }
        public virtual AllowedValuesList AllowedValuesList { get; set; }

        /// <summary>
        /// The text as the regexes of the format see it: a special format has no OCR normalizations
        /// of its own, so only the surrounding white space goes.
        /// </summary>
        public virtual string RunNormalizations(string text)
        {
            return text?.Trim();
        }
    }
}
