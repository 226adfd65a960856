/*
 * Exposes a single query whose result comes back as an ADO.NET DataTable.
 */
using System.Data;

namespace valreza.Learning.Core.IServices
{
    public interface IDatabaseSizeService
    {
        DataTable GetContentOfTable();
    }
}
