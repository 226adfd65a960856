using System.Linq;

namespace valreza.AF.Common.Levensthein
{
    /// <summary>
    /// inteface für den erweiterten Levensthein- Algorithmus
    /// </summary>
    public interface ILevenshteinPercentage : ILevenshtein
    {
        /// <summary> 
        /// Get two strings similarity 
        /// Lowercase input, no invalid symbols, normalized whitespace, similarity only from "from left to right".
        /// </summary>
        /// <param name="s">Source string</param>
        /// <param name="t">Target string</param>
        decimal GetEqualPercentage(string s, string t);

        /// <summary>
        /// Get two strings similarity 
        /// Lowercase input, no invalid symbols, normalized whitespace, distance is sum of delta length and every change between sutrings,
        /// similarity is distance/length. Similarity is only "from left to right".
        /// </summary>
        /// <param name="s">Source string</param>
        /// <param name="t">Target string</param>
        /// <returns></returns>
        decimal GetDistancePercentage(string s, string t);
    }
}
