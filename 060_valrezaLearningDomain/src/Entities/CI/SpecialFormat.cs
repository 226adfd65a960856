using System;
using System.Collections.Generic;
using valreza.Learning.Domain.ValueObjects.CI;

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
        /// The OCR normalizations of this format (e.g. its default normalization), run in order.
        /// </summary>
        public virtual List<OcrNormalizationBase> OcrNormalizations { get; set; } = new List<OcrNormalizationBase>();

        /// <summary>
        /// The text as the regexes of the format see it: trimmed, then through each of its OCR
        /// normalizations that normalizes it.
        /// </summary>
        public virtual string RunNormalizations(string text)
        {
            text = text?.Trim();
            foreach (var normalization in OcrNormalizations ?? new List<OcrNormalizationBase>())
            {
                if (text != null && normalization != null && normalization.TryNormalize(text, null, out string output))
                    text = output;
            }
            return text;
        }
    }
}
