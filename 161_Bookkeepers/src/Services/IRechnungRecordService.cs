using valreza.AF.Core.Services;
using Bookkeepers.Domain;
using Bookkeepers.Repositories;

namespace Bookkeepers.Services
{
    /// <summary>
    /// Rechnung interface
    /// </summary>
    public interface IRechnungRecordService : IService
    {
        /// <summary>
        /// Insert a record
        /// </summary>
        void Insert(RechnungItem record);

        /// <summary>
        /// Insert or update a record
        /// </summary>
        void InsertOrUpdate(RechnungItem record);
    }
}
