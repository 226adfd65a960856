/*
 * Keeps licensing counts of recognized documents in step between a per-client database row, a
 * global database row and a client-side counter store. IncreaseCounter holds a named mutex while
 * it reads the stored counter for the current database id, passes it to IncreaseCounterCore and
 * writes the returned counter back. IncreaseCounterCore opens the connection and loads both
 * license rows. It then either adds the count to both rows or, when the stored counter is newer
 * than the client row, rebuilds the counts from the stored values. UpdateDataBase stamps and saves
 * both rows, and SumOfOtherClients supplies totals for the rebuild.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using valreza.AF.Common.Lock;
using valreza.AF.Common.Logging;
using valreza.Data;
using valreza.Learning.Core.IServices.Licensing;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Data.Repositories;
using valreza.Learning.Domain.Entities.Licensing;

namespace valreza.Learning.Core.Services.Licensing
{
    public sealed class RecognizedDocumentsCalculator : IRecognizedDocumentsCalculator
    {
        private readonly ILicensingService _licensingService;

        /// <summary>
        /// The licensing service is required for every database read and write, so a null one is
        /// rejected at construction.
        /// </summary>
        public RecognizedDocumentsCalculator(ILicensingService licensingService)
        {
            if (licensingService == null) throw new ArgumentNullException("licensingService");
            _licensingService = licensingService;
        }

        public RecognizedDocumentCounter IncreaseCounterCore(IDBConnection connection,
            RecognizedDocumentCounter recognizedDocumentCounterFromRegistry, int count)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }
            if (recognizedDocumentCounterFromRegistry == null)
            {
                throw new ArgumentNullException("recognizedDocumentCounterFromRegistry");
            }
            // Zero or negative counts are rejected, so every call raises both counts by at least
            // one.
            if (count < 1)
            {
                throw new ArgumentOutOfRangeException("count", count, "Must be bigger zero");
            }
            Debug.WriteLine("Registry: " + recognizedDocumentCounterFromRegistry);

            connection.Open();
            try
            {
                LicensingData actualLicenseDataForClient = _licensingService.GetSingleLicense(recognizedDocumentCounterFromRegistry.ClientComputerId);
                LicensingData actualLicenseDataForGlobal = _licensingService.GetSingleLicense(LicensingData.ValbeNorlientId);

                Debug.Assert(recognizedDocumentCounterFromRegistry.ClientComputerId == actualLicenseDataForClient.ClientId, "ClientId muss übereinstimmen");

                // The client row's date is at least as recent as the stored counter's last
                // database access, so the database is current and both rows simply grow by count.
                if (recognizedDocumentCounterFromRegistry.LastDBAccess <=  actualLicenseDataForClient.Date)
                {
                    actualLicenseDataForClient.Count += count;
                    actualLicenseDataForGlobal.Count += count;                            
                }
                else
                {
                    //BACKUP!
                    Debug.WriteLine("Backup detected! : " + (recognizedDocumentCounterFromRegistry.LastDBAccess - actualLicenseDataForClient.Date).TotalSeconds + " Seconds in Past");
                    //GetAll since we need to calculat the sum of all other clients :(
                    ICollection<LicensingData> allSourceLicenseDatas = _licensingService.GetAllLicensingData();
                    // The database is older than the stored counter, as after a restore. The sum
                    // skips the global row and this client.
                    int sumOfOtherClients = SumOfOtherClients(recognizedDocumentCounterFromRegistry.ClientComputerId, allSourceLicenseDatas);
                    int valbeNorount = actualLicenseDataForGlobal.Count;
                    // The global count is corrected only when other clients plus the stored local
                    // counter reach it. Example: global 100, others 60, stored local 50, client
                    // row 30 gives 110, which is not below 100. The delta is 20, so global becomes
                    // max(120, stored global), then count is added.
                    if (!(sumOfOtherClients + recognizedDocumentCounterFromRegistry.LocalDocumentCounter < valbeNorount))
                    {
                        var deltaToNullinLocal = recognizedDocumentCounterFromRegistry.LocalDocumentCounter - actualLicenseDataForClient.Count;
                        actualLicenseDataForGlobal.Count = (int)Math.Max(valbeNorount + deltaToNullinLocal, recognizedDocumentCounterFromRegistry.GlobalDocumentCounter);
                    }
                    actualLicenseDataForGlobal.Count += count;
                    // The client row is rebuilt from the stored local counter rather than from its
                    // older database value.
                    actualLicenseDataForClient.Count = (int)(recognizedDocumentCounterFromRegistry.LocalDocumentCounter + count);
                }

                UpdateDataBase(actualLicenseDataForGlobal, actualLicenseDataForClient);

                // The counter is reread after the update so the caller stores database values, not
                // the in-memory ones.
                var recognizedDocumentcounterFromDB = _licensingService.GetRecognizedDocumentCounterFromDB();
                Debug.WriteLine("Database: " + recognizedDocumentcounterFromDB);
                return recognizedDocumentcounterFromDB;
            }
            catch (Exception e)
            {
                // Errors are logged and rethrown; the finally block closes the connection on
                // success and failure.
                _log.Error(e);
                throw;
            }
            finally
            {
                connection.Close();
            }
        }

        public void UpdateDataBase(LicensingData actualLicenseDataForGlobal, LicensingData actualLicenseDataForClient)
        {
            // Both rows get one shared timestamp, which the next call compares against the stored
            // last access.
            DateTime timeNow = DateTime.Now;
            actualLicenseDataForClient.Date = timeNow;
            actualLicenseDataForGlobal.Date = timeNow;

            _licensingService.Update(actualLicenseDataForClient);
            _licensingService.Update(actualLicenseDataForGlobal);
        }

        public void IncreaseCounter(IDBConnection connection, int count = 1)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }
            if (count < 1)
            {
                throw new ArgumentOutOfRangeException("count", count, "Must be bigger zero");
            }
            string globalLock = "valreza.capturethis.lic-reg.lock";
            // The named lock is held until the using block ends, so read, update and write-back of
            // the stored counter happen as one step.
            using (MutexTaskLock taskLock = new MutexTaskLock(globalLock))
            {
                taskLock.TrySetLock(10000, 10, true);
                IClientCounterRepository clientCounterRepository =
                    new ClientCounterRegistryRepository();
                // The database id keys the stored counter, so each database keeps its own client
                // counter.
                Guid databaseGuid = _licensingService.GetOrCreateDataBaseID();
                RecognizedDocumentCounter recognizedDocumentCounter =
                    clientCounterRepository.GetOrCreateRecognizedDocumentCounter(databaseGuid);
                RecognizedDocumentCounter updateCounter =
                    IncreaseCounterCore(connection, recognizedDocumentCounter,
                        count);
                clientCounterRepository.UpdateRecognizedDocumentCounter(updateCounter, databaseGuid);
            }
        }

        /// <summary>
        /// Adds the counts of all rows except the global row and the given client; an empty
        /// collection yields zero.
        /// </summary>
        private static int SumOfOtherClients(Guid clientIdToFilter, IEnumerable<LicensingData> allLicensingData)
        {
            int sum = 0;
            foreach (var licensingData in allLicensingData)
            {
                if (licensingData.ClientId == LicensingData.ValbeNorlientId)
                {
                    continue;
                }
                if (licensingData.ClientId == clientIdToFilter)
                {
                    continue;
                }
                sum += licensingData.Count;
            }
            return sum;
        }

        /// <summary>
        /// Static logger shared by all instances, used when IncreaseCounterCore fails.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(RecognizedDocumentsCalculator));

    }
}
