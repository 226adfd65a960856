using valreza.ElectronicDataInterchange.Parser;

namespace valreza.ElectronicDataInterchange.SchemaMapper
{
    /// <summary>
    /// Offers parser instantiation logic.
    /// </summary>
    public interface IParserFactory
    {
        /// <summary>
        /// Instanciates parsers.
        /// </summary>
        /// <param name="parserFullName"></param>
        /// <returns></returns>
        IEdiParser CreateParserByFullName(string parserFullName);
    }
}
