/*
 * Data-access contract for accounting records: insert and update single records, list the records
 * pending export for all clients or one client, and track export runs through a last-run
 * timestamp.
 */
using System;
using valreza.AF.Data.Repositories;
using System.Collections.Generic;
using Torderel.Torderel.Domain;

namespace Torderel.Torderel.Repositories
{
    public interface IAccountingRecordRepository : IRepository
    {
        void Insert(AccountingRecord record);
        void Update(AccountingRecord record);
        DateTime GetLastExportRun();
        void ExportRunReady();
        List<AccountingRecord> GetAllBookingItemsToExport();
        List<AccountingRecord>  GetAllBookingItemsToExportForClient(string clientNumber);
        
        void ResetBlockedBookingItems();
    }
}
