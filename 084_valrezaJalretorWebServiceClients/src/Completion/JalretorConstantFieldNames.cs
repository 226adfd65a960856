/*
 * Holds two field names as public static strings, each equal to its own member name.
 */
namespace valreza.Jalretor.WebServiceClients.Completion
{
    public static class JalretorConstantFieldNames
    {
        public static string Sachkonto = "Sachkonto";
        public static string Kreditorennummer = "Kreditorennummer";
    }
}
