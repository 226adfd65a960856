/*
 * Two column kinds for normalized value lists, Value and Synonyms, implicitly numbered 0 and 1.
 */
namespace valreza.Learning.Core.Services.ValueListNormalizedValues
{
    public enum ValueListNormalizedValuesColumnType
    {
        Value,
        Synonyms
    }
}
