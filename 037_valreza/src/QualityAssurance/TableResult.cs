/*
 * Three-level grade for a table result: green, orange or red.
 */
namespace valreza.QualityAssurance
{
    public enum TableResult
    {
        Green,
        Orange,
        Red
    }
}
