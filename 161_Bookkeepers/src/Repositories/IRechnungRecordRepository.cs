/*
 * Data access for invoice records: insert, update, lookup by archive id, a client id from a
 * string, and an external number from a client id.
 */
using valreza.AF.Data.Repositories;
using Bookkeepers.Domain;

namespace Bookkeepers.Repositories
{
    public interface IRechnungRecordRepository : IRepository
    {
        void Insert(RechnungItem record);
        void Update(RechnungItem record);
        RechnungItem GetByArchiveId(string archiveId);
        int GetClientId(string mandant);
        string GetValrezaClientExternalNumber(int clientId);
    }
}
