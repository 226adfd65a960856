using System.Collections.Generic;
using valreza.Learning.Domain.Entities.CI;

namespace valreza.Learning.Domain.ValueObjects.Recognition.ValueLists
{
    /// <summary>
    /// Settings by which the TextNormalizer normalizes a text before it is searched.
    /// </summary>
    public interface ITextNormalizationContainer
    {
        List<FieldType> FieldTypes { get; set; }

        RegexReplacementConfiguration RegexReplacementConfiguration { get; }

        ReplaceWordsConfiguration ReplaceWordsConfiguration { get; }

        IgnoreWordsConfiguration IgnoreWordsConfiguration { get; }

        bool RemoveSpecialChars { get; set; }

        bool IgnoreWhitespace { get; set; }

        int MinimumWordLength { get; set; }
    }
}
