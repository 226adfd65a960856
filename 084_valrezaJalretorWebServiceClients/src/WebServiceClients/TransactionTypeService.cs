/*
 * Declares TransactionTypeService as a public class with no members.
 */
namespace valreza.Jalretor.WebServiceClients.WebServiceClients
{
    public class TransactionTypeService
    {
    }
}
