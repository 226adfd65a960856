/*
 * Keeps a per-value-list store of normalized values in step with value list rows, and creates,
 * drops and reads that store. UpSertNormalizedValues loads the stored entries for one row and
 * normalizes each configured column's current value, splitting synonym columns first. Entries that
 * still match are marked Unchanged, new results are marked New, and leftover Saved entries are
 * marked Deleted. The deletes, updates and inserts are then written in that order, each in its own
 * unit of work. The other public methods delete entries by row or by key column, drop or create
 * the table, and read entries by column. Every repository call logs and rethrows any exception.
 */
using valreza.CaptureThis.Common;
using System;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.Entities.ValueListNormalizedValues;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using DevExpress.XtraPrinting.Native;
using Ninject;

namespace valreza.Learning.Core.Services.ValueListNormalizedValues
{
    public class ValueListNormalizedValuesService : valreza.Learning.Core.ServiceBase.ServiceBase, IValueListNormalizedValuesService
    {
        private static readonly ILog Log = valreza.AF.Common.Logging.LogManager.GetLogger(typeof(ValueListNormalizedValuesService));

        private readonly IValueListNormalizedValuesConfig _valueListNormalizedValuesConfig;

        public ValueListNormalizedValuesService()
        {
        }

        /// <summary>
        /// The config is resolved from the IoC kernel by this property initializer, which runs
        /// before the constructor body. The protected setter lets a subclass replace it.
        /// </summary>
        protected IValueListNormalizedValuesConfig Config { get; set; } = Kernel.Instance.Get<IValueListNormalizedValuesConfig>();

        public void UpSertNormalizedValues(ValueListRow valueListRow, IValueList valueList)
        {
            // Lists outside the configured set are ignored completely: nothing is read or written
            // for them.
            if (!this.Config.NormalizationActiveForValueList(valueList))
            {
                return;
            }

            // When nothing is stored for the row yet, an empty list is used, so every value found
            // below becomes a New entry.
            var normalizedValueList = this.SelectByValueId(valueListRow.Id, valueList.Id) ?? new ValueListNormalizedValueList();

            var columnConfigurations = this.Config.GetColumnConfig(valueList);

            foreach (var config in columnConfigurations)
            {
                var valueId = valueListRow.Id;
                // Row values are keyed by column index. A missing or null value adds nothing, so
                // that column's stored entries stay Saved and are deleted below.
                if (!valueListRow.Values.ContainsKey(config.ColumnIdx))
                {
                    continue;
                }

                var value = valueListRow.Values[config.ColumnIdx];

                if (value is null)
                {
                    continue;
                }

                // value is non-null at this point, so the empty-string fallback never applies.
                var valueString = value?.ToString() ?? "";
                string[] transformedValues;

                switch (config.ColumnType)
                {
                    case ValueListNormalizedValuesColumnType.Value:
                        transformedValues = new[] { valueString };
                        break;
                    case ValueListNormalizedValuesColumnType.Synonyms:
                        // A synonym column expands into one string per synonym, and each synonym
                        // is normalized separately in PrepareUpSertMany.
                        transformedValues = valueString.GetSynonyms().ToArray();
                        break;
                    default:
                        // An unknown column type aborts the whole upsert before any write is made.
                        throw new ArgumentOutOfRangeException();
                }

                if (transformedValues.Length == 0)
                {
                    continue;
                }

                PrepareUpSertMany(transformedValues, config, valueId, normalizedValueList);
            }

            // Every entry matched or created in PrepareUpSertMany is Unchanged or New by now. Any
            // entry still Saved has no current counterpart. For example, stored "ABC" and "XYZ"
            // for column 2, with the row now normalizing only to "ABC", leaves "XYZ" Saved, so it
            // is marked Deleted here.
            normalizedValueList.Where(x => x.State == ValueListElementDataState.Saved)
                      .ForEach(x => x.State = ValueListElementDataState.Deleted);

            // Each of these three calls commits its own unit of work, so a failure in a later step
            // leaves the earlier steps committed. This method sets only Unchanged, New and
            // Deleted, so Updated entries can come only from the loaded list.
            this.DeleteNormalizedValues(normalizedValueList, valueList.Id);
            this.UpdateNormalizedValues(normalizedValueList, valueList.Id);
            this.InsertNormalizedValues(normalizedValueList, valueList.Id);
        }

        protected void PrepareUpSertMany(string[] values, ValueListNormalizedValuesColumnConfig config, int valueId, ValueListNormalizedValueList normalizedValueList)
        {
            var normalizedValues = new System.Collections.Generic.List<string>();

            for (int i = 0; i < values.Length; i++)
            {
                // All normalized outputs of all input strings are gathered first. The Distinct
                // below then makes two synonyms that normalize to the same string yield a single
                // entry.
                normalizedValues.AddRange(config.NormalizeAction(values[i]));
            }

            normalizedValues = normalizedValues.Distinct().ToList();

            foreach (var transformedValue in normalizedValues)
            {
                // Blank normalization results are never stored.
                if (string.IsNullOrWhiteSpace(transformedValue))
                {
                    continue;
                }

                // Matching uses the row id, the column index and exact, case-sensitive string
                // equality. The column index keeps equal strings in different columns as separate
                // entries.
                var normalizedValue = normalizedValueList.FirstOrDefault(x =>
                    x.ValueId == valueId && x.ColumnIdx == config.ColumnIdx && x.NormalizedValue.Equals(transformedValue));

                if (normalizedValue != null)
                {
                    // Marking the entry Unchanged keeps it from being switched to Deleted after
                    // all columns are processed.
                    normalizedValue.State = ValueListElementDataState.Unchanged;
                    continue;
                }

                var newValueListNormalizedValue = normalizedValueList.GetNewValueListNormalizedValue();
                newValueListNormalizedValue.ValueId = valueId;
                newValueListNormalizedValue.ColumnIdx = config.ColumnIdx;
                newValueListNormalizedValue.NormalizedValue = transformedValue;
                newValueListNormalizedValue.SoundExValues = string.Empty;
                newValueListNormalizedValue.State = ValueListElementDataState.New;
                // The new entry joins the same list, so a repeat of the value in a later pass for
                // this column finds it instead of adding a duplicate.
                normalizedValueList.Add(newValueListNormalizedValue);
            }
        }

        /// <summary>
        /// Reads one row's stored entries for the given list in a read-only unit of work. The
        /// result may be null, which UpSertNormalizedValues replaces with an empty list.
        /// </summary>
        protected ValueListNormalizedValueList SelectByValueId(int valueId, int valueListId)
        {
            ValueListNormalizedValueList valueListDtoIList;

            // 2. Phase - prepare update
            using (var uow = this.CreateUnitOfWork(UnitOfWorkType.ReadOnly))
            {
                try
                {
                    var valueListNormalizedValuesRepository = this.RepositoryFactory.Get<Data.IRepositories.ValueListNormalizedValues.IValueListNormalizedValuesRepository>(uow);

                    valueListDtoIList = valueListNormalizedValuesRepository.SelectByValueId(valueId, valueListId);
                    uow.Commit();
                }
                catch (Exception e)
                {
                    Log.Error(e);
                    throw;
                }
            }

            return valueListDtoIList;
        }

        protected void UpdateNormalizedValues(ValueListNormalizedValueList normalizedValueList, int valueListId)
        {
            // When there is nothing to update, no unit of work is opened at all. The delete and
            // insert steps follow the same pattern.
            var valuesToUpdate = normalizedValueList.Where(x => x.State == ValueListElementDataState.Updated).ToList();

            if (!valuesToUpdate.Any())
            {
                return;
            }

            using (var uow = this.CreateUnitOfWork(UnitOfWorkType.ReadWrite))
            {
                try
                {
                    var valueListNormalizedValuesRepository = this.RepositoryFactory.Get<Data.IRepositories.ValueListNormalizedValues.IValueListNormalizedValuesRepository>(uow);

                    valueListNormalizedValuesRepository.UpdateValueListNormalizedValue(valuesToUpdate, valueListId);

                    uow.Commit();
                }
                catch (Exception e)
                {
                    Log.Error(e);
                    throw;
                }
            }
        }

        protected void DeleteNormalizedValues(ValueListNormalizedValueList normalizedValueList, int valueListId)
        {
            // Selects entries by their Deleted state. UpSertNormalizedValues sets that state on
            // every entry no current value matched.
            var valuesToDelete = normalizedValueList.Where(x => x.State == ValueListElementDataState.Deleted).ToList();

            if (!valuesToDelete.Any())
            {
                return;
            }

            using (var uow = this.CreateUnitOfWork(UnitOfWorkType.ReadWrite))
            {
                try
                {
                    var valueListNormalizedValuesRepository = this.RepositoryFactory.Get<Data.IRepositories.ValueListNormalizedValues.IValueListNormalizedValuesRepository>(uow);

                    valueListNormalizedValuesRepository.DeleteValueListNormalizedValue(valuesToDelete, valueListId);

                    uow.Commit();
                }
                catch (Exception e)
                {
                    Log.Error(e);
                    throw;
                }
            }
        }

        protected void InsertNormalizedValues(ValueListNormalizedValueList normalizedValueList, int valueListId)
        {
            // Only New entries are inserted. Unchanged entries are left as stored.
            var valuesToInsert = normalizedValueList.Where(x => x.State == ValueListElementDataState.New).ToList();

            if (!valuesToInsert.Any())
            {
                return;
            }

            // 2. Phase - Perform insert
            using (var uow = this.CreateUnitOfWork(UnitOfWorkType.ReadWrite))
            {
                try
                {
                    var valueListNormalizedValuesRepository = this.RepositoryFactory.Get<Data.IRepositories.ValueListNormalizedValues.IValueListNormalizedValuesRepository>(uow);

                    valueListNormalizedValuesRepository.InsertValueListNormalizedValue(valuesToInsert, valueListId);

                    uow.Commit();
                }
                catch (Exception e)
                {
                    Log.Error(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Removes every stored entry of one row in the list without checking whether normalization
        /// is active for that list, unlike UpSertNormalizedValues.
        /// </summary>
        public void DeleteNormalizedValues(ValueListRow valueListRow, IValueList valueList)
        {
            using (var uow = this.CreateUnitOfWork(UnitOfWorkType.ReadWrite))
            {
                try
                {
                    var valueListNormalizedValuesRepository = this.RepositoryFactory.Get<Data.IRepositories.ValueListNormalizedValues.IValueListNormalizedValuesRepository>(uow);

                    valueListNormalizedValuesRepository.DeleteValueListNormalizedValue(valueListRow.Id, valueList.Id);

                    uow.Commit();
                }
                catch (Exception e)
                {
                    Log.Error(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Deletes entries by the values of a key column within one client. Note that the
        /// repository call takes the client id first, in a different argument order from this
        /// method.
        /// </summary>
        public void DeleteNormalizedValues(int valueListId, string[] keysToDelete, string keyColumnName, int clientId)
        {
            using (var uow = this.CreateUnitOfWork(UnitOfWorkType.ReadWrite))
            {
                try
                {
                    var valueListNormalizedValuesRepository = RepositoryFactory.Get<Data.IRepositories.ValueListNormalizedValues.IValueListNormalizedValuesRepository>(uow);
                    valueListNormalizedValuesRepository.DeleteValueListNormalizedValue(clientId, valueListId, keyColumnName, keysToDelete);
                    uow.Commit();
                }
                catch (Exception e)
                {
                    Log.Error(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Drops the list's whole normalized-values table in one read-write unit of work.
        /// </summary>
        public void DeleteNormalizedValuesTable(IValueList valueList)
        {
            using (var uow = this.CreateUnitOfWork(UnitOfWorkType.ReadWrite))
            {
                try
                {
                    var valueListNormalizedValuesRepository = this.RepositoryFactory.Get<Data.IRepositories.ValueListNormalizedValues.IValueListNormalizedValuesRepository>(uow);

                    valueListNormalizedValuesRepository.DropTable(valueList.Id);

                    uow.Commit();
                }
                catch (Exception e)
                {
                    Log.Error(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Both overloads do the same work; this one needs only the list id, and the other reads
        /// the id from the list.
        /// </summary>
        public void CreateTableIfNotExist(int valueListId)
        {
            using (var uow = this.CreateUnitOfWork(UnitOfWorkType.ReadWrite))
            {
                try
                {
                    var valueListNormalizedValuesRepository = this.RepositoryFactory.Get<Data.IRepositories.ValueListNormalizedValues.IValueListNormalizedValuesRepository>(uow);

                    valueListNormalizedValuesRepository.CreateTableIfNotExist(valueListId);

                    uow.Commit();
                }
                catch (Exception e)
                {
                    Log.Error(e);
                    throw;
                }
            }
        }

        public void CreateTableIfNotExist(IValueList valueList)
        {
            using (var uow = this.CreateUnitOfWork(UnitOfWorkType.ReadWrite))
            {
                try
                {
                    var valueListNormalizedValuesRepository = this.RepositoryFactory.Get<Data.IRepositories.ValueListNormalizedValues.IValueListNormalizedValuesRepository>(uow);

                    valueListNormalizedValuesRepository.CreateTableIfNotExist(valueList.Id);

                    uow.Commit();
                }
                catch (Exception e)
                {
                    Log.Error(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// The result is returned from inside the using block, so the unit of work is committed and
        /// disposed before the caller receives the list.
        /// </summary>
        public ValueListNormalizedValueList FindByColumnIdx(int columnIdx, int valueListId)
        {
            using (var uow = this.CreateUnitOfWork(UnitOfWorkType.ReadOnly))
            {
                try
                {
                    var valueListNormalizedValuesRepository = this.RepositoryFactory.Get<Data.IRepositories.ValueListNormalizedValues.IValueListNormalizedValuesRepository>(uow);

                    var result = valueListNormalizedValuesRepository.SelectByColumnIdx(columnIdx, valueListId);

                    uow.Commit();

                    return result;
                }
                catch (Exception e)
                {
                    Log.Error(e);
                    throw;
                }
            }
        }
    }
}
