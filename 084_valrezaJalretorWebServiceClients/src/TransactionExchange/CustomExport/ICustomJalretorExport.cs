using valreza.Jalretor.WebServiceClients.Domain;
using valreza.Jalretor.WebServiceClients.JalretorIIBTransactionService;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Jalretor.WebServiceClients.TransactionExchange.CustomExport
{
    /// <summary>
    /// A customer's change of the IIB transaction before JalretorDocumentExchange sends it; the
    /// profile list CustomJalretorExport names the types, which run in that order.
    /// </summary>
    public interface ICustomJalretorExport
    {
        IIBTransaction Run(IIBTransaction transaction, JalretorTransactionContainer doc, Profile profile);
    }
}
