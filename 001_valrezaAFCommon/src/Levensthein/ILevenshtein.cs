namespace valreza.AF.Common.Levensthein
{
    /// <summary>
    /// Levensthein- algorithmus.
    /// Extendable, da es ein interface ist.
    /// </summary>
    public interface ILevenshtein
    {
        /// <summary> Get the distance between two strings </summary>
        /// <param name="source">Source string</param>
        /// <param name="target">Target string</param>
        int GetDistance(string source, string target);

    }
}
