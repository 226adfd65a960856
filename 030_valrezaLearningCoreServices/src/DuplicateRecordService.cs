/*
 * Wraps the duplicate-record repository so that nearly every public method opens its own unit of
 * work, gets the repository from it, makes one repository call, commits, and on failure logs the
 * exception to the class logger and rethrows it. Insert and Update first validate the record and
 * write a debug entry through the log service. InsertOrUpdate chooses between them by Id, and
 * before an insert it removes the stored rows for the same archive id. GetDuplicateDocuments
 * expands the document number into spelling variants with NormalizeInvoiceNumber and passes them,
 * together with the other record values and an optional select mapping, to the repository query.
 */
using valreza.AF.Common.Logging;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.DuplicateCheck;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.ValueObjects.DublicateChecker;
using Ninject;

namespace valreza.Learning.Core.Services
{
    /// <summary>
    /// Stellt eine Schicht für den Zugriff auf die Datenschicht bereit.
    /// </summary>
    public class DuplicateRecordService : valreza.Learning.Core.ServiceBase.ServiceBase, IDuplicateRecordService
    {
        /// <summary>
        /// Static and shared by all instances; it receives the exceptions caught below and the
        /// timings written by the stopwatch helper.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(DuplicateRecordService));

        /// <summary>
        /// Erstellt einen Datenbankeintrag.
        /// </summary>
        /// <param name="record">Instanz des <see cref="DuplicateRecord"/>.</param>
        public void Insert(DuplicateRecord record)
        {
            try
            {
                // Validation runs before any database work. An invalid record throws
                // OperationCanceledException, which the catch below logs a second time and
                // rethrows, so nothing is inserted.
                ValidateForDatabase(record);

                WriteLog(record, "Insert DuplicateRecord: " + record.FullDetails, "Debug");

                using (var unitOfWork = base.CreateUnitOfWork())
                {
                    IDuplicateRecordRepository repository = base.RepositoryFactory.Get<IDuplicateRecordRepository>(unitOfWork);
                    Stopwatch stopwatch = new Stopwatch();
                    stopwatch.Start();
                    repository.Insert(record);

                    stopwatch.Stop();
                    stopwatch.WriteToLogger(_log, "Insert-DuplicateRecord");

                    // Commit is reached only after the repository call returns; if that call
                    // throws, the using block disposes the unit of work without committing.
                    unitOfWork.Commit();
                }
            }
            catch (Exception exception)
            {
                _log.Error(exception);
                throw;
            }
        }

        /// <summary>
        /// Collects every failed rule into one message instead of stopping at the first, so the
        /// exception lists all problems at once. A null record throws ArgumentNullException before
        /// any rule is checked.
        /// </summary>
        private void ValidateForDatabase(DuplicateRecord duplicateRecord)
        {
            if (duplicateRecord == null)
                throw new ArgumentNullException(nameof(duplicateRecord));

            StringBuilder errorMessage = new StringBuilder();

            if (string.IsNullOrWhiteSpace(duplicateRecord.Barcode))
            {
                errorMessage.AppendLine("Barcode is empty for DuplicateRecord");
            }

            // A client number is required only when a sender is present. For example, sender
            // "K100" with a blank client number fails, while a blank sender with a blank client
            // number passes.
            if (!string.IsNullOrWhiteSpace(duplicateRecord.Sender) 
                && string.IsNullOrWhiteSpace(duplicateRecord.ClientNumber))
            {
                errorMessage.AppendLine("ClientNumber is empty for DuplicateRecord");
            }

            // The null-conditional length makes the comparison false for a null Sender, so null
            // passes this check; the same holds for ClientNumber below.
            if (duplicateRecord.Sender?.Length > 255)
            {
                errorMessage.AppendLine($"Sendernubmer is to long: ({duplicateRecord.Sender?.Length} Chars) {duplicateRecord.Sender}");
            }

            if (duplicateRecord.ClientNumber?.Length > 50)
            {
                errorMessage.AppendLine($"ClientNumber is to long: ({duplicateRecord.ClientNumber?.Length} Chars) {duplicateRecord.ClientNumber}");
            }

            // ArchiveId is read without a null check, so a null value ends in a
            // NullReferenceException rather than in the collected message. Any other length than
            // 36, including a blank string, is reported.
            if (!(duplicateRecord.ArchiveId.Length == 36))
            {
                errorMessage.AppendLine("Wrong ArchiveId: " + duplicateRecord.ArchiveId);
            }

            string errMessage = errorMessage.ToString();

            // Any appended line makes the text non-blank. The message goes to both the class
            // logger and the log service before the throw.
            if (!string.IsNullOrWhiteSpace(errMessage))
            {
                _log.Error(errMessage);
                WriteLog(duplicateRecord, errMessage, "Error");
                throw new OperationCanceledException(errMessage);
            }
        }
        
        /// <summary>
        /// Resolves the log service from the kernel on each call and stamps the entry with the
        /// application's station name and the environment user. It dereferences the record, which
        /// is safe from Insert and Update because validation has already rejected null.
        /// </summary>
        private void WriteLog(DuplicateRecord recognitionContainer, string message, string logEntryType)
        {
            string barcode = recognitionContainer.Barcode;
            string stationName = LogServiceStationNames.GetStationNameByApplication();
            var _logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
            _logService.Insert(recognitionContainer.ArchiveId, message, barcode,
                logEntryType, EnvironmentTools.UserName, stationName);
        }

        /// <summary>
        /// Aktualisiert einen Datenbankeintrag.
        /// </summary>
        /// <param name="record">Instanz des <see cref="DuplicateRecord"/>.</param>
        public void Update(DuplicateRecord record)
        {
            try
            {
                ValidateForDatabase(record);

                WriteLog(record, "Update DuplicateRecord: " + record.FullDetails, "Debug");

                using (var unitOfWork = base.CreateUnitOfWork())
                {
                    IDuplicateRecordRepository repository = base.RepositoryFactory.Get<IDuplicateRecordRepository>(unitOfWork);
                    Stopwatch stopwatch = new Stopwatch();
                    stopwatch.Start();
                    repository.Update(record);
                    stopwatch.Stop();
                    stopwatch.WriteToLogger(_log, "Update-DuplicateRecord");

                    unitOfWork.Commit();
                }
            }
            catch (Exception exception)
            {
                _log.Error(exception);
                throw;
            }
        }

        /// <summary>
        /// Removes whatever rows the repository keys on this archive id, with no validation of the
        /// argument.
        /// </summary>
        public void Delete(string archiveId)
        {
            try
            {
                using (var unitOfWork = base.CreateUnitOfWork())
                {
                    IDuplicateRecordRepository repository = base.RepositoryFactory.Get<IDuplicateRecordRepository>(unitOfWork);
                    Stopwatch stopwatch = new Stopwatch();
                    stopwatch.Start();
                    repository.Delete(archiveId);
                    stopwatch.Stop();
                    stopwatch.WriteToLogger(_log, "Delete-DuplicateRecord");
                    unitOfWork.Commit();
                }
            }
            catch (Exception exception)
            {
                _log.Error(exception);
                throw;
            }
        }

        public List<DuplicateRecord> GetDuplicateRecordsForSearchTerm(string term)
        {
            try
            {
                using (var unitOfWork = base.CreateUnitOfWork())
                {
                    IDuplicateRecordRepository repository = base.RepositoryFactory.Get<IDuplicateRecordRepository>(unitOfWork);
                    Stopwatch stopwatch = new Stopwatch();
                    stopwatch.Start();
                    List<DuplicateRecord> data = repository.GetDuplicateRecordsForSearchTerm(term);
                    stopwatch.Stop();
                    stopwatch.WriteToLogger(_log, "GetDuplicateRecordsForSearchTerm");
                    unitOfWork.Commit();

                    return data;
                }
            }
            catch (Exception exception)
            {
                _log.Error(exception);
                throw;
            }
        }

        /// <summary>
        /// Unlike the other methods, this has no catch, so failures propagate without an error
        /// entry from this class.
        /// </summary>
        public void RemoveAllDuplicates()
        {
            using (var unitOfWork = base.CreateUnitOfWork())
            {
                IDuplicateRecordRepository repository = base.RepositoryFactory.Get<IDuplicateRecordRepository>(unitOfWork);
                repository.RemoveAllDuplicates();
                _log.InfoFormat("Removed all duplicate entries from database.");
                unitOfWork.Commit();
            }
        }

        public List<DuplicateRecord> GetDuplicateRecords(string archiveId)
        {
            try
            {
                using (var unitOfWork = base.CreateUnitOfWork())
                {
                    IDuplicateRecordRepository repository = base.RepositoryFactory.Get<IDuplicateRecordRepository>(unitOfWork);
                    Stopwatch stopwatch = new Stopwatch();
                    stopwatch.Start();
                    List<DuplicateRecord> data = repository.GetDuplicateRecords(archiveId);
                    stopwatch.Stop();
                    stopwatch.WriteToLogger(_log, "GetDuplicateRecords for " + archiveId);
                    unitOfWork.Commit();

                    return data;
                }
            }
            catch (Exception exception)
            {
                _log.Error(exception);
                throw;
            }
        }

        public DuplicateRecord GetDuplicateRecord(int id)
        {
            try
            {
                using (var unitOfWork = base.CreateUnitOfWork())
                {
                    IDuplicateRecordRepository repository = base.RepositoryFactory.Get<IDuplicateRecordRepository>(unitOfWork);
                    Stopwatch stopwatch = new Stopwatch();
                    stopwatch.Start();
                    DuplicateRecord data = repository.GetDuplicateRecord(id);
                    stopwatch.Stop();
                    stopwatch.WriteToLogger(_log, $"GetDuplicateRecord for {id}");
                    unitOfWork.Commit();

                    return data;
                }
            }
            catch (Exception exception)
            {
                _log.Error(exception);
                throw;
            }

        }

        /// <summary>
        /// An Id greater than 0 marks a stored row and goes to Update. Otherwise the record is
        /// validated before Delete, so an invalid record cannot remove the existing rows for its
        /// archive id. Delete and Insert then run in separate units of work, which means a failing
        /// Insert leaves the deletion committed.
        /// </summary>
        public void InsertOrUpdate(DuplicateRecord record)
        {
            if (record.Id > 0)
            {
                Update(record);
            }
            else
            {
                if (!String.IsNullOrWhiteSpace(record.ArchiveId))
                {
                    ValidateForDatabase(record);
                    Delete(record.ArchiveId);
                }
                Insert(record);
            }
        }

        /// <summary>
        /// DuplicateChecker calls this once with a null mapping and, if nothing is found, again
        /// with a mapping built by DuplicateSelectMappingFactory; either mapping is passed to the
        /// repository unchanged.
        /// </summary>
        public DuplicateRecordCheckResult GetDuplicateDocuments(DuplicateRecord duplicateRecord,DuplicateSelectMapping duplicateSelectMapping)
        {
            try
            {
                WriteLog(duplicateRecord, "Check for Duplicates: " + duplicateRecord.FullDetails, "Debug");

                using (var unitOfWork = base.CreateUnitOfWork())
                {
                    // A null DocumentNumber throws inside NormalizeInvoiceNumber at ToUpper. The
                    // catch below logs that exception and rethrows it.
                    var normalizedInvoiceNumbers = NormalizeInvoiceNumber(duplicateRecord.DocumentNumber);
                    IDuplicateRecordRepository repository = base.RepositoryFactory.Get<IDuplicateRecordRepository>(unitOfWork);
                    Stopwatch stopwatch = new Stopwatch();
                    stopwatch.Start();
                    // Only the normalized number variants are searched. Sender, amount, date,
                    // client number and barcode are passed through as they are.
                    DuplicateRecordCheckResult data = repository.GetDuplicateRecords(normalizedInvoiceNumbers, 
                        duplicateRecord.Sender, 
                        duplicateRecord.TotalAmount, 
                        duplicateRecord.DocumentDate, 
                        duplicateRecord.ClientNumber, 
                        duplicateRecord.Barcode,
                        duplicateSelectMapping);
                    stopwatch.Stop();
                    stopwatch.WriteToLogger(_log, $"GetDuplicateDocuments for {duplicateRecord}");
                    unitOfWork.Commit();

                    return data;
                }
            }
            catch (Exception exception)
            {
                _log.Error(exception);
                throw;
            }
        }

        public List<DuplicateSelectStyle> ServiceGetDuplicateSelectStyles()
        {    
            try
            {
                using (var unitOfWork = base.CreateUnitOfWork())
                {
                    IDuplicateRecordRepository repository = base.RepositoryFactory.Get<IDuplicateRecordRepository>(unitOfWork);
                    List<DuplicateSelectStyle> styles = repository.GetDuplicateSelectStyles();
                    unitOfWork.Commit();
                    return styles;
                }
            }
            catch (Exception exception)
            {
                _log.Error(exception);
                throw;
            }
        }

        /// <summary>
        /// The returned flag is whatever the repository reports, and Commit runs whether it is true
        /// or false; the same applies to the update and delete methods below.
        /// </summary>
        public bool ServiceInsertDuplicateSelectStyles(DuplicateSelectStyle duplicateSelectStyle)
        {
            try
            {
                using (var unitOfWork = base.CreateUnitOfWork())
                {
                    IDuplicateRecordRepository repository = base.RepositoryFactory.Get<IDuplicateRecordRepository>(unitOfWork);
                    bool inserted = repository.InsertDuplicateSelectStyles(duplicateSelectStyle);
                    unitOfWork.Commit();
                    return inserted;
                }
            }
            catch (Exception exception)
            {
                _log.Error(exception);
                throw;
            }
        }

        public bool ServiceUpdateDuplicateSelectStyles(DuplicateSelectStyle duplicateSelectStyle)
        {
            try
            {
                using (var unitOfWork = base.CreateUnitOfWork())
                {
                    IDuplicateRecordRepository repository = base.RepositoryFactory.Get<IDuplicateRecordRepository>(unitOfWork);
                    bool updated = repository.UpdateDuplicateSelectStyles(duplicateSelectStyle);
                    unitOfWork.Commit();
                    return updated;
                }
            }
            catch (Exception exception)
            {
                _log.Error(exception);
                throw;
            }
        }

        public bool ServiceDeleteDuplicateSelectStyles(DuplicateSelectStyle duplicateSelectStyle)
        {
            try
            {
                using (var unitOfWork = base.CreateUnitOfWork())
                {
                    IDuplicateRecordRepository repository = base.RepositoryFactory.Get<IDuplicateRecordRepository>(unitOfWork);
                    bool updated = repository.DeleteDuplicateSelectStyles(duplicateSelectStyle);
                    unitOfWork.Commit();
                    return updated;
                }
            }
            catch (Exception exception)
            {
                _log.Error(exception);
                throw;
            }
        }

        #region Utility
        /// <summary>
        /// Builds the list in four stages, each appending to the list. First come the input, its
        /// uppercase form and its lowercase form (3 entries). Each of those is then added after
        /// RemoveSpecialChars and space removal (6). Every entry is then added again without spaces
        /// (12), and finally every entry is added with its leading zeros trimmed (24). Distinct
        /// drops the repeats. For example, "0A 1" yields "0A1" from the space stage and "A1" from
        /// the zero stage. A null input throws at ToUpper.
        /// </summary>
        public static List<string> NormalizeInvoiceNumber(string input)
        {
            var normalizedNumber = new List<string>();
            normalizedNumber.Add(input);
            normalizedNumber.Add(input.ToUpper());
            normalizedNumber.Add(input.ToLower());
            
            // The count is captured before each loop so that it walks only the entries from
            // earlier stages and not the ones it is appending.
            int length = normalizedNumber.Count;
            for (int i = 0; i < length; i++)
            {
                normalizedNumber.Add(normalizedNumber[i].RemoveSpecialChars(true).Replace(" ", ""));
            }

            length = normalizedNumber.Count;
            for (int i = 0; i < length; i++)
            {
                string numberWithoutSpaces = normalizedNumber[i].Replace(" ", "");
                normalizedNumber.Add(numberWithoutSpaces);
            }

            length = normalizedNumber.Count;
            for (int i = 0; i < length; i++)
            {
                normalizedNumber.Add(normalizedNumber[i].TrimStart(new char[] {'0'}));
            }

            var result = normalizedNumber.Distinct().ToList();
            return result;
        }

        #endregion
    }
}
