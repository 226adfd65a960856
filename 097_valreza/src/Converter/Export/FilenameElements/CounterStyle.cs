/*
 * Counter formats: none, brackets, point, minus, underscore, whitespace, or unknown.
 */
namespace valreza.Converter.Export.FilenameElements
{
    public enum CounterStyle
    {
        Unknown,
        None,
        Brackets,
        Point,
        Minus,
        UnderScore,
        Whitespace
    }
}
