/*
 * Normalize returns its input unchanged; no normalization is applied.
 */
namespace valreza.Nornetix.Normalizations
{
    public class PONormalizer
    {
        public string Normalize(string input)
        {
            return input;
        }
    }
}
