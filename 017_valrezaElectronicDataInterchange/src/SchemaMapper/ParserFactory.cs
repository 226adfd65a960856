/*
 * Turns a full type name into a parser instance by looking the type up in an assembly loaded on
 * each call. Unknown names give null.
 */
using System;
using System.Reflection;
using valreza.ElectronicDataInterchange.Parser;

namespace valreza.ElectronicDataInterchange.SchemaMapper;

public class ParserFactory : IParserFactory
{
    public IEdiParser? CreateParserByFullName(string parserFullName)
    {
        // Evaluates to "valreza.ElectronicDataInterchange". Renaming the namespace changes which
        // assembly is loaded.
        const string parserAssemblyName = $"{nameof(valreza)}.{nameof(ElectronicDataInterchange)}";
        var parserAssembly = Assembly.Load(parserAssemblyName);
        var invoiceParserType = parserAssembly.GetType(parserFullName);

        if (invoiceParserType != null)
        {
            // Needs a public parameterless constructor. A type that does not implement IEdiParser
            // makes this cast throw.
            return (IEdiParser?)Activator.CreateInstance(invoiceParserType);
        }

        return null;
    }
}
