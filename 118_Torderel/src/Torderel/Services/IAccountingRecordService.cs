/*
 * Service contract for accounting records: bulk insert from a DataTable with a beraterNummer,
 * fetch the records to export for a mandant, and run an export into a directory, either for a
 * whole profile or for a given list of records.
 */
using valreza.AF.Core.Services;
using Torderel.Torderel.Domain;
using System.Data;
using valreza.Learning.Domain.Entities.Profiles;
using System.Collections.Generic;

namespace Torderel.Torderel.Services
{
    public interface IAccountingRecordService : IService
    {
        void RunExport(string destinationDirectory, valreza.Learning.Domain.Entities.Profiles.Profile profile, bool exportBeleglink, string bookingText);
        void InsertBookingItems(DataTable table, string beraterNummer);
        void RunExport(string destinationDirectory, bool exportBelegLink, List<AccountingRecord> bookingItems, string bookingText);
        List<AccountingRecord> GetRecordsToExport(string mandant);

        void Insert(AccountingRecord record);
        void Update(AccountingRecord record);
    }
}
