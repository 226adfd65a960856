/*
 * Three-valued setting kind: Regex, FullPageRegex and Fuzzy.
 */
namespace valreza.DocumentClassifier.Configuration
{
    public enum SettingType
    {
        Regex, FullPageRegex, Fuzzy
    }
}
