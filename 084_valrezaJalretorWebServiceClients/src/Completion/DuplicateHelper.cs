/*
 * Declares the DuplicateHelper class, which has no members, in this namespace.
 */
using valreza.Learning.Core.Services;
using valreza.Learning.Domain;

namespace valreza.Jalretor.WebServiceClients.Completion
{
    public class DuplicateHelper
    {      

    }
}
