namespace valreza.ElectronicDataInterchange.Parser
{
    /// <summary>
    /// Offers the ability to transform a valueToParse into a culture-independent value.
    /// </summary>
    public interface IEdiParser
    {
        /// <summary>
        /// Performs parsing logic and returns the parsed value as an object.
        /// </summary>
        /// <param name="valueToParse">Value as string that should be parsed.</param>
        /// <returns>Different output depending on the parser.</returns>
        object Parse(string valueToParse);
    }
}
