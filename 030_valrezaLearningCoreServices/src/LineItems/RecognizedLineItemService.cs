/*
 * Stores, loads and caches recognized line-item tables by archive id and recognition source, and
 * builds a learning table from two of them. Each database call runs in its own unit of work from
 * the base class and is committed before the method returns. The public data-access methods log
 * any exception and rethrow it unchanged. Writes and deletes change the database first and update
 * the shared EntityCache.RecognizedDataTables only after the commit, while reads check that cache
 * before asking the repository. RecognitionForTableNeeded compares a stored table's date with the
 * newest training date of each fingerprint linked to the archive.
 */
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories.LineItems;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using Ninject;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Core.Services.LineItems
{
    public class RecognizedLineItemService : ServiceBase.ServiceBase, IRecognizedLineItemService
    {
        /// <summary>
        /// This is a static logger shared by all instances and written in every catch block before
        /// the rethrow.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(RecognizedLineItemService));

        /// <summary>
        /// Löscht eine erkannte Datentabelle
        /// </summary>
        /// <param name="archiveId"></param>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ArgumentException"></exception>
        public void DeleteRecognizedTable(string archiveId)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var repo = RepositoryFactory.Get<IRecognizedLineItemRepository>(uow);

                    repo.DeleteRecognizedTable(archiveId);
                    uow.Commit();
                }

                // The cache is cleared only after the delete has committed, so a failing delete
                // leaves the cached tables in place.
                RemoveFromCache(archiveId);
            }
            catch (Exception exc)
            {
                _log.Error(exc);
                throw;
            }
        }

        /// <summary>
        /// Legt eine erkannte Datentabelle an bzw. aktualisiert sie
        /// </summary>
        /// <param name="archiveId"></param>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ArgumentException"></exception>
        public void InsertOrUpdateRecognizedTable(LineItemDataTable table, string archiveId)
        {
            // Both arguments are checked before any unit of work is opened, so bad input touches
            // neither the database nor the cache.
            if (table == null) throw new ArgumentNullException("table");
            if (string.IsNullOrEmpty(archiveId)) throw new ArgumentNullException("archiveId");

            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var repo = RepositoryFactory.Get<IRecognizedLineItemRepository>(uow);

                    // The repository decides from the table and archive id whether to insert or
                    // update, and both happen inside the same unit of work.
                    if (!repo.RecognizedLineItemsExists(table, archiveId))
                    {
                        repo.InsertRecognizedTable(table, archiveId);
                    }
                    else
                    {
                        repo.UpdateRecognizedTable(table, archiveId);
                    }

                    uow.Commit();
                }

                // The cache slot is chosen by the table's own RecognitionSource, and it replaces
                // any table cached for that archive and source.
                AddToCache(archiveId, table);
            }
            catch (Exception exc)
            {
                _log.Error(exc);
                throw;
            }
        }

        public DateTime? GetDateOfLineItemDataTable(string archiveId, RecognitionSource source)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var repo = RepositoryFactory.Get<IRecognizedLineItemRepository>(uow);

                    // A null result is read by RecognitionForTableNeeded as meaning recognition is
                    // needed.
                    var result = repo.GetDateOfLineItemDataTable(archiveId, source);
                    
                    uow.Commit();

                    return result;
                }
            }
            catch (Exception exc)
            {
                _log.Error(exc);
                throw;
            }
        }

        public bool RecognitionForTableNeeded(string archiveId, RecognitionSource source)
        {
            try
            {
                var date = GetDateOfLineItemDataTable(archiveId, source);
                if (date == null)
                    return true;
                FieldtableType fieldtableType;
                // Only File and Doc map to a field table type; any other source throws
                // NotSupportedException, which the catch logs and rethrows.
                switch (source)
                {
                    case RecognitionSource.File:
                        fieldtableType = FieldtableType.Archiv;
                        break;

                    case RecognitionSource.Doc:
                        fieldtableType = FieldtableType.Doch;
                        break;

                    default:
                        throw new NotSupportedException(source.ToString());
                }
                // The fingerprint ids come from the IResultService, which is resolved through the
                // shared kernel and not through ServiceFactory.
                var fingerprintIds = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IResultService>().GetFingerprintIDs(archiveId, fieldtableType);
                // For example, if some fingerprint's newest trained line item is later than the
                // stored table's date, the check maximumDate > date holds and the method returns
                // true. If there are no fingerprint ids, it returns false.
                foreach(var fingerprintId in fingerprintIds)
                {
                    // Each fingerprint costs one unit of work, and the loop stops at the first
                    // fingerprint trained after the table's date.
                    var maximumDate = GetMaximumDateForTrainedLineItems(fingerprintId);
                    if (maximumDate > date)
                    {
                        return true;
                    }
                }

                return false;
            }
            catch (Exception exc)
            {
                _log.Error(exc);
                throw;
            }
        }

        /// <summary>
        /// Liefert eine erkannte Datentabelle
        /// </summary>
        /// <param name="archiveId"></param>
        /// <param name="source"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ArgumentException"></exception>
        public LineItemDataTable GetRecognizedTable(string archiveId, RecognitionSource source)
        {
            try
            {
                // On a cache hit the method returns without touching the database.
                var table = GetFromCache(archiveId, source);

                if (table == null)
                {
                    using (var uow = CreateUnitOfWork())
                    {
                        var repo = RepositoryFactory.Get<IRecognizedLineItemRepository>(uow);
                        table = repo.GetRecognizedTable(archiveId, source);
                        // Only found tables are cached, so a missing table is looked up in the
                        // repository again on every call. AddToCache stores the table under its
                        // own RecognitionSource, not under the requested source.
                        if (table != null)
                        {
                            AddToCache(archiveId, table);
                        }

                        uow.Commit();
                    }
                }

                return table;

            }
            catch (Exception exc)
            {
                _log.Error(exc);
                throw;
            }

        }

        /// <summary>
        /// Returns null if the cache, its dictionary, the archive entry or the source entry is
        /// missing, and GetRecognizedTable then falls back to the repository.
        /// </summary>
        private LineItemDataTable GetFromCache(string archiveId, RecognitionSource source)
        {
            if(EntityCache != null && EntityCache.RecognizedDataTables != null)
            {
                // sind welche da?
                if(EntityCache.RecognizedDataTables.ContainsKey(archiveId))
                {
                    if (EntityCache.RecognizedDataTables[archiveId].ContainsKey(source))
                    {
                        return EntityCache.RecognizedDataTables[archiveId][source];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Keeps a two-level map from archive id to source to table, and an existing entry for the
        /// same source is overwritten. Nothing happens when there is no EntityCache.
        /// </summary>
        public void AddToCache(string archiveId, LineItemDataTable table)
        {
            if (EntityCache == null)
                return;

            if (!EntityCache.RecognizedDataTables.ContainsKey(archiveId))
            {
                EntityCache.RecognizedDataTables.Add(archiveId, new Dictionary<RecognitionSource, LineItemDataTable>());
            }

            var dictionary = EntityCache.RecognizedDataTables[archiveId];

            if (!dictionary.ContainsKey(table.RecognitionSource))
            {
                dictionary.Add(table.RecognitionSource, table);
            }
            else
            {
                dictionary[table.RecognitionSource] = table;
            }
        }

        /// <summary>
        /// Drops every source cached for the archive at once, so the next GetRecognizedTable call
        /// for any source reads from the repository.
        /// </summary>
        public void RemoveFromCache(string archiveId)
        {
            if (EntityCache == null)
                return;

            if(EntityCache.RecognizedDataTables.ContainsKey(archiveId))
            {
                EntityCache.RecognizedDataTables.Remove(archiveId);
            }
        }

        /// <summary>
        /// Erstellt aus der ursprünglich erkannten Tabelle und den Erkennungsvorschläge eine Trainingstabelle.
        /// </summary>
        /// <param name="recognizedTable"></param>
        /// <param name="tableWithRecommendations"></param>
        /// <returns></returns>
        public LineItemDataTable CreateRecommendedLearningTable(LineItemDataTable recognizedTable, LineItemDataTable tableWithRecommendations)
        {
            // If both inputs are null there is nothing to build; if only one is null, the other
            // one supplies the table's identity and columns.
            if (tableWithRecommendations == null &&
                recognizedTable == null) 
                return null;

            var recommendedLearningTable = new LineItemDataTable();

            // The recognized table supplies the name, ids and script name, and its columns are
            // added first, so they keep the leading positions.
            if (recognizedTable != null)
            {
                // Daten aus der erkannten Tabelle
                recommendedLearningTable.InternalName = recognizedTable.InternalName;
                recommendedLearningTable.TableId = recognizedTable.TableId;
                recommendedLearningTable.TableName = recognizedTable.TableName;
                recommendedLearningTable.FFSkriptName = recognizedTable.FFSkriptName;

                foreach (var col in recognizedTable.Columns)
                {
                    recommendedLearningTable.Columns.Add(col.ColumnName);
                }

                if (tableWithRecommendations != null)
                {
                    // Und noch die fehlenden Spalten aus dem Ergebnis der Shadow-Recognition dazu.
                    foreach (var col in tableWithRecommendations.Columns)
                    {
                        // A lookup by name gives null for an absent column, so only recommended
                        // columns not yet present are appended. For example, recognized A,B plus
                        // recommended B,C gives A,B,C.
                        if (recommendedLearningTable.Columns[col.ColumnName] == null)
                        {
                            recommendedLearningTable.Columns.Add(col.ColumnName);
                        }
                    }
                }
            }
            else
            {
                recommendedLearningTable.TableId = tableWithRecommendations.TableId;
                recommendedLearningTable.TableName = tableWithRecommendations.TableName;
                recommendedLearningTable.FFSkriptName = tableWithRecommendations.FFSkriptName;

                foreach (var col in tableWithRecommendations.Columns)
                {
                    recommendedLearningTable.Columns.Add(col.ColumnName);
                }
            }

            // Rows of recognizedTable are never copied; only recommended rows without an equal
            // recognized row are added. If both arguments are the same instance, no rows are
            // added.
            if (tableWithRecommendations != recognizedTable && tableWithRecommendations != null)
            {
                foreach (var recommendedRow in tableWithRecommendations.Rows)
                {
                    var rowAlreadyExists = false;

                    if(recognizedTable != null)
                    {
                        foreach (var row in recognizedTable.Rows)
                        {
                            // Rows are compared only when they share the page and the first line
                            // number on that page, and have the same number of linked cells.
                            if (row.Page == recommendedRow.Page && row.GetFirstLineNoFromCurrentPage() == recommendedRow.GetFirstLineNoFromCurrentPage())
                            {
                                if (row.LinkedDataCells.Count == recommendedRow.LinkedDataCells.Count)
                                {
                                    var rowsMatch = true;

                                    foreach (var cell in row.LinkedDataCells)
                                    {
                                        // Each recognized cell needs a counterpart under the same
                                        // column name in the recommended row, with equal Region
                                        // and Text. One mismatch rejects that candidate row.
                                        var cell2 = recommendedRow[cell.ParentColumn.ColumnName];

                                        if (cell2 == null || cell.Region != cell2.Region || cell.Text != cell2.Text)
                                        {
                                            rowsMatch = false;
                                            break;
                                        }
                                    }

                                    if (rowsMatch)
                                    {
                                        rowAlreadyExists = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    if (!rowAlreadyExists)
                    {
                        recommendedLearningTable.Rows.Add(recommendedRow);
                    }
                }
            }
            

            
            recommendedLearningTable.SortRows();

            return recommendedLearningTable;
        }

        /// <summary>
        /// Erstellt eine Trainigstabelle anhand der gespeicherten erkannten Tabelle und den Erkennungsvorschlägen.
        /// </summary>
        /// <param name="archiveId"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ArgumentException"></exception>
        public LineItemDataTable CreateRecommendedLearningTable(string archiveId)
        {
            // Both tables are read through the cache, with File as the recognized table and Doc as
            // the recommendations. Unlike the two-table overload, this one returns null unless
            // both are found.
            LineItemDataTable recognizedTable = GetRecognizedTable(archiveId, RecognitionSource.File);
            LineItemDataTable tableWithRecommendations = GetRecognizedTable(archiveId, RecognitionSource.Doc);

            if (recognizedTable != null && tableWithRecommendations != null)
                return CreateRecommendedLearningTable(recognizedTable, tableWithRecommendations);
            return null;
        }

        /// <summary>
        /// Reads the newest training date through the trained line item repository, and
        /// RecognitionForTableNeeded calls it once for each fingerprint.
        /// </summary>
        public DateTime GetMaximumDateForTrainedLineItems(int fingerprinId)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var repo = RepositoryFactory.Get<ITrainedLineItemRepository>(uow);

                    var result = repo.GetMaximumDateForTrainedLineItems(fingerprinId);

                    uow.Commit();

                    return result;
                }
            }
            catch (Exception exc)
            {
                _log.Error(exc);
                throw;
            }
        }
    }
}
