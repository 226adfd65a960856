using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.OrganizationLevel;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories.KnowledgeLookup;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace valreza.Learning.Core.Services.KnowledgeLookup
{
    /// <summary>
    /// Diensrt für den Zugriff auf die Wissensdatenbank
    /// </summary>
    public class KnowledgeLookupService : valreza.Learning.Core.ServiceBase.ServiceBase, IKnowledgeLookupService
    {
        /// <summary>
        /// Locates one searchable column inside one organization value list. The class holds what
        /// the repository needs to probe that column, plus an optional synonym column in the same
        /// list.
        /// </summary>
        private class OrganizationvalreZaTableInfo
        {
            /// <summary>
            /// Holds the value list's InternalName. GetOrganisationvalreZaTableInfo compares it,
            /// ignoring case, with a list name that has "_ValueList" appended.
            /// </summary>
            public string InternalFieldName { get; set; }
            /// <summary>
            /// The column name as it appears in the value list, for example "City". Lookups compare
            /// it ignoring case.
            /// </summary>
            public string InternalNameValueListColumn { get; set; }
            /// <summary>
            /// Id of the value list. It is passed to every repository probe together with a column
            /// index.
            /// </summary>
            public int ValueListId { get; set; }
            /// <summary>
            /// Position of the searched column, taken from the column's own ColumnIndex when the
            /// entry is built.
            /// </summary>
            public int ValueListColumnIndex { get; set; }
            /// <summary>
            /// Index of a Synonyms column tagged with the same single field type, or -1 when there
            /// is none. Any value of 0 or more makes IsKnownValueForOrganizationvalreZa run a
            /// second probe against that column.
            /// </summary>
            public int ValueListSynonymColumnIndex { get; set; }
        }

        /// <summary>
        /// Read only while the table infos are built in the constructor. The lookup methods do not
        /// use it afterwards.
        /// </summary>
        private readonly IValueListService _valueListService;
        /// <summary>
        /// Resolves field types by internal name, both for allowed-value lists and for the regex
        /// lists used by FindRegExMatch.
        /// </summary>
        private readonly IFieldTypeService _fieldTypeService;
        /// <summary>
        /// Applied to every allowed value before GetSalutations, GetTitles and
        /// GetUnidentifiedContent return it.
        /// </summary>
        private readonly IRecognitionNormalizationService _recognitionNormalizationService;
        /// <summary>
        /// Filled only once, by CreateOrganizationvalreZaTableInfo during construction, and read by
        /// every organization probe and by the city-by-zip fallback. It holds one entry per found
        /// column of each registered list, so at most ten entries per list.
        /// </summary>
        private List<OrganizationvalreZaTableInfo> _organizationvalreZaTableInfos;
        /// <summary>
        /// Static, so every instance writes to the same logger.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(KnowledgeLookupService));

        /// <summary>
        /// When false, IsKnownValueForOrganisationvalreZa returns false at once, so only the
        /// general master data is consulted.
        /// </summary>
        public bool UseMasterData { get; set; }
        /// <summary>
        /// All three services are required, and a null argument throws ArgumentNullException.
        /// Because the table infos are built here, the constructor already reads value lists, and
        /// any exception from the value list service or from the column scan propagates out of the
        /// constructor.
        /// </summary>
        public KnowledgeLookupService(IValueListService valueListService, IFieldTypeService fieldTypeService,
            IRecognitionNormalizationService recognitionNormalizationService)
        {
            _valueListService = valueListService ?? throw new ArgumentNullException(nameof(valueListService));
            _fieldTypeService = fieldTypeService ?? throw new ArgumentNullException(nameof(fieldTypeService));
            _recognitionNormalizationService = recognitionNormalizationService ??
                                               throw new ArgumentNullException(nameof(recognitionNormalizationService));
            // Starts as true, so the organization lists take part in every lookup unless a caller
            // switches them off later. Switching it off does not clear the table infos.
            UseMasterData = true;
            // Must come after _valueListService is assigned, because it reads every value list
            // through that field.
            CreateOrganizationvalreZaTableInfo();
        }

        /// <summary>
        /// Collects table infos from up to fifteen candidate lists: six receiver levels (2 to 7),
        /// the three goods and invoice lists, and six company levels. A list the service does not
        /// return is left out, and every later lookup for it then finds no entry and counts as a
        /// miss.
        /// </summary>
        private void CreateOrganizationvalreZaTableInfo()
        {
            // A fresh list is created on every call, so a repeated call would rebuild the entries
            // rather than append duplicates.
            _organizationvalreZaTableInfos = new List<OrganizationvalreZaTableInfo>();
            // Levels 2 to 7 use GetValueListByName, while the three goods and invoice lists and the
            // company organization lists use TryGetValueListByName. All results are checked for
            // null before use.
            var valueList = _valueListService.GetValueListByName("ReceiverOrganizationvalreZa2");
            if (valueList != null)
                AddOrganizationvalreZaTableInfo(valueList);

            valueList = _valueListService.GetValueListByName("ReceiverOrganizationvalreZa3");
            if (valueList != null)
                AddOrganizationvalreZaTableInfo(valueList);

            valueList = _valueListService.GetValueListByName("ReceiverOrganizationvalreZa4");
            if (valueList != null)
                AddOrganizationvalreZaTableInfo(valueList);

            valueList = _valueListService.GetValueListByName("ReceiverOrganizationvalreZa5");
            if (valueList != null)
                AddOrganizationvalreZaTableInfo(valueList);

            valueList = _valueListService.GetValueListByName("ReceiverOrganizationvalreZa6");
            if (valueList != null)
                AddOrganizationvalreZaTableInfo(valueList);

            valueList = _valueListService.GetValueListByName("ReceiverOrganizationvalreZa7");
            if (valueList != null)
                AddOrganizationvalreZaTableInfo(valueList);

            valueList = _valueListService.TryGetValueListByName("ReceiverOfGoods");
            if (valueList != null)
                AddOrganizationvalreZaTableInfo(valueList);

            valueList = _valueListService.TryGetValueListByName("SenderOfGoods");
            if (valueList != null)
                AddOrganizationvalreZaTableInfo(valueList);

            valueList = _valueListService.TryGetValueListByName("ReceiverOfInvoice");
            if (valueList != null)
                AddOrganizationvalreZaTableInfo(valueList);

            // Company organization lists are used by the city-by-zip fallback and may be absent.
            foreach (var companyListName in new[] { "CompanyOrganizationvalreZa2", "CompanyOrganizationvalreZa3",
                         "CompanyOrganizationvalreZa4", "CompanyOrganizationvalreZa5", "CompanyOrganizationvalreZa6",
                         "CompanyOrganizationvalreZa7" })
            {
                // A missing company level only leaves a gap.
                // GetCityByCompanyOrganizationvalreZaZipCode then gets an empty result for that
                // level and moves on to the next one.
                valueList = _valueListService.TryGetValueListByName(companyListName);
                if (valueList != null)
                    AddOrganizationvalreZaTableInfo(valueList);
            }
        }

        /// <summary>
        /// Registers the ten fixed column names of one value list, each through its own lookup, so
        /// one missing column does not prevent the others from being added. A list with at most one
        /// column is skipped silently: no entry is added and no message is logged.
        /// </summary>
        private void AddOrganizationvalreZaTableInfo(IValueList valueList)
        {
            if(valueList.Columns.Count<=1)
                  return;

            // The order of these calls only sets the order of entries. Lookups search by list name
            // and column name together, so they do not depend on it.
            AddOrganizationvalreZaTableInfo("Zipcode", valueList);
            AddOrganizationvalreZaTableInfo("City", valueList);
            AddOrganizationvalreZaTableInfo("Street", valueList);
            AddOrganizationvalreZaTableInfo("Company", valueList);
            AddOrganizationvalreZaTableInfo("Description", valueList);
            AddOrganizationvalreZaTableInfo("FirstName", valueList);
            AddOrganizationvalreZaTableInfo("Surname", valueList);
            AddOrganizationvalreZaTableInfo("Salutation", valueList);
            AddOrganizationvalreZaTableInfo("Title", valueList);
            AddOrganizationvalreZaTableInfo("Country", valueList);
        }

        /// <summary>
        /// Adds one entry when the list has a column with exactly this name. The synonym column is
        /// found through the column descriptions, and only if the column's description carries
        /// exactly one field type id; then the first Synonyms-type description tagged with that
        /// same single id supplies the index. Example: City tagged with id 7 and a Synonyms column
        /// tagged only with 7 gives City a synonym index. If City carried ids 7 and 8, or the
        /// Synonyms column carried 7 and 9, the index stays -1.
        /// </summary>
        private void AddOrganizationvalreZaTableInfo(string internalColumnName, IValueList valueList )
        {
            // Column names are compared case-sensitively here, while the later lookup in
            // GetOrganisationvalreZaTableInfo ignores case.
            var column = valueList.Columns.FirstOrDefault(x => x.ColumnName == internalColumnName);
            int synonymColumnIndex;
            ValueListColumnDescription columnDescription;

            if (column == null)
            {
                string message =
                    $"ValueList '{valueList.InternalName}' does not contain column with name '{internalColumnName}'.";
                // The same missing-column message is logged as an error on a developer machine and
                // only as a warning elsewhere, so regular installations are not flooded with
                // errors for lists that omit optional columns.
                if (DebugTools.IsDeveloperPC())
                {
                    Log.Error(message);
                }
                else
                {
                    Log.Warn(message);
                }
                // Without an entry, every later probe of this list and column logs a warning in
                // GetOrganisationvalreZaTableInfo and is treated as a miss.
                return;
            }

            // -1 is the marker for "no synonym column" that IsKnownValueForOrganizationvalreZa
            // tests with ">= 0".
            synonymColumnIndex = -1;
            // SingleOrDefault throws InvalidOperationException when two descriptions share this
            // column name. Since this runs from the constructor, such a list would make
            // construction fail.
            columnDescription = valueList.ValueListDescription.ValueListColumnDescriptions.SingleOrDefault(x => x.ColumnName == column.ColumnName);
            // The null-conditional chain treats a missing description or a null id list as "not
            // exactly one id", which leaves the synonym index at -1.
            if (columnDescription?.FieldTypeIds?.Count == 1)
            {
                var synonymColumnDescription = valueList.ValueListDescription.ValueListColumnDescriptions.FirstOrDefault(x =>
                    x.ValueListColumnType == ValueListColumnType.Synonyms && x.FieldTypeIds?.Count == 1 &&
                    x.FieldTypeIds[0] == columnDescription.FieldTypeIds[0]);
                if (synonymColumnDescription != null)
                {
                    // The index is resolved by the column's name through the value list itself,
                    // not taken from the description object.
                    synonymColumnIndex = valueList.GetColumnIndex(synonymColumnDescription.ColumnName);
                }
            }

            // InternalFieldName receives the list's InternalName, which is the key
            // GetOrganisationvalreZaTableInfo matches. The field name used by callers is not
            // stored.
            _organizationvalreZaTableInfos.Add(new OrganizationvalreZaTableInfo()
            {
                InternalFieldName = valueList.InternalName,
                InternalNameValueListColumn = column.ColumnName,
                ValueListId = valueList.Id,
                ValueListColumnIndex = column.ColumnIndex,
                ValueListSynonymColumnIndex = synonymColumnIndex
            });
        }

        private bool CheckFieldTypeSpecialFormatByInternalName(string internalNameFieldtypeMapper, string value)
        {
            return false;
        }

        /// <summary>
        /// Tries three sources in order and returns at the first hit, always with Rating 100: the
        /// special format, then the Zipcode columns of the organization lists, then the
        /// repository's zip code data. A value-list hit reports RecognitionSource
        /// OrganizationvalreZa and a repository hit reports Virtual, both with
        /// CaptureThisMasterData and Approximately. If every source misses, the result has Rating
        /// 0, Value false and default values for the remaining properties.
        /// </summary>
        public KnowledgeLookupResult IsKnownZipCode(string value)
        {
            // Null and empty input return before any database access, so no unit of work is opened
            // for them.
            if (string.IsNullOrEmpty(value))
            {
                return new KnowledgeLookupResult
                {
                    Rating = 0,
                    Value = false
                };
            }

            if (CheckFieldTypeSpecialFormatByInternalName("ZipCode", value))
            {
                return new KnowledgeLookupResult
                {
                    Rating = 100,
                    Value = true,
                    RecognitionSource = RecognitionSource.SpecialFormat,
                    ValiditySource = ValiditySource.SpecialFormat,
                    MatchingValidity = MatchingValidity.Full,
                    ValidityState = ValidityState.Valid
                };
            }

            // "Zipcode" must match the column name registered in AddOrganizationvalreZaTableInfo,
            // ignoring case. A different spelling finds no entry, and the step is then silently a
            // miss.
            if (IsKnownValueForOrganisationvalreZa("Zipcode", value))
            {
                return new KnowledgeLookupResult
                {
                    Rating = 100,
                    Value = true,
                    RecognitionSource = RecognitionSource.OrganizationvalreZa,
                    ValiditySource = ValiditySource.CaptureThisMasterData,
                    MatchingValidity = MatchingValidity.Approximately,
                    ValidityState = ValidityState.Valid
                };
            }

            // The organization probe above has already opened and disposed its own unit of work,
            // so at most two short-lived read-only units are used one after the other.
            using (var uow = CreateUnitOfWork(UnitOfWorkType.Readonly))
            {
                try
                {
                    IKnowledgeLookupRepository repository = RepositoryFactory.Get<IKnowledgeLookupRepository>(uow);
                    if (repository.IsKnownZipCode(value))
                    {
                        return new KnowledgeLookupResult
                        {
                            Rating = 100,
                            Value = true,
                            RecognitionSource = RecognitionSource.Virtual,
                            ValiditySource = ValiditySource.CaptureThisMasterData,
                            MatchingValidity = MatchingValidity.Approximately,
                            ValidityState = ValidityState.Valid
                        };
                    }
                }
                catch (Exception exception)
                {
                    // The bare throw keeps the original stack trace. A failing repository
                    // therefore reaches the caller as an exception, not as a "not known" result.
                    Log.Error(exception);
                    throw;
                }
            }
            // Reached only after all three sources have missed.
            return new KnowledgeLookupResult
            {
                Rating = 0,
                Value = false
            };
        }

        /// <summary>
        /// Probes receiver levels 2 to 7 and then ReceiverOfGoods, SenderOfGoods and
        /// ReceiverOfInvoice for the given column, and returns true at the first list that knows
        /// the value. All probes share one repository and one read-only unit of work. A level
        /// without a registered column logs a warning and counts as a miss. The company
        /// organization lists are not consulted here; only the zip-to-city fallback uses them.
        /// </summary>
        private bool IsKnownValueForOrganisationvalreZa(string internalNameValueListColumn, string value,
            bool checkSoundEx = false)
        {
            // Checked before any unit of work is opened, so turning UseMasterData off avoids every
            // database call for this step.
            if (!UseMasterData)
            {
                return false;
                    
            }

            // In SoundEx mode, an empty value or one that the IsNumeric extension accepts is
            // rejected at once. Without checkSoundEx such values go to the exact probes unchanged.
            if (checkSoundEx &&(string.IsNullOrEmpty(value) || value.IsNumeric()))
            {
                return false;
            }

            using (var uow = CreateUnitOfWork(UnitOfWorkType.Readonly))
            {
                try
                {
                    IKnowledgeLookupRepository repository = RepositoryFactory.Get<IKnowledgeLookupRepository>(uow);
                    // The order of these calls decides which list is asked first. Only a bool
                    // comes back, so callers cannot tell which list produced the hit.
                    var tableInfo = GetOrganisationvalreZaTableInfo("ReceiverOrganizationvalreZa2", internalNameValueListColumn);
                    if (IsKnownValueForOrganizationvalreZa(value, tableInfo, repository, checkSoundEx))
                        return true;

                    tableInfo = GetOrganisationvalreZaTableInfo("ReceiverOrganizationvalreZa3", internalNameValueListColumn);
                    if (IsKnownValueForOrganizationvalreZa(value, tableInfo, repository, checkSoundEx))
                        return true;

                    tableInfo = GetOrganisationvalreZaTableInfo("ReceiverOrganizationvalreZa4", internalNameValueListColumn);
                    if (IsKnownValueForOrganizationvalreZa(value, tableInfo, repository, checkSoundEx))
                        return true;

                    tableInfo = GetOrganisationvalreZaTableInfo("ReceiverOrganizationvalreZa5", internalNameValueListColumn);
                    if (IsKnownValueForOrganizationvalreZa(value, tableInfo, repository, checkSoundEx))
                        return true;

                    tableInfo = GetOrganisationvalreZaTableInfo("ReceiverOrganizationvalreZa6", internalNameValueListColumn);
                    if (IsKnownValueForOrganizationvalreZa(value, tableInfo, repository, checkSoundEx))
                        return true;

                    tableInfo = GetOrganisationvalreZaTableInfo("ReceiverOrganizationvalreZa7", internalNameValueListColumn);
                    if (IsKnownValueForOrganizationvalreZa(value, tableInfo, repository, checkSoundEx))
                        return true;

                    tableInfo = GetOrganisationvalreZaTableInfo("ReceiverOfGoods", internalNameValueListColumn);
                    if (IsKnownValueForOrganizationvalreZa(value, tableInfo, repository, checkSoundEx))
                        return true;

                    tableInfo = GetOrganisationvalreZaTableInfo("SenderOfGoods", internalNameValueListColumn);
                    if (IsKnownValueForOrganizationvalreZa(value, tableInfo, repository, checkSoundEx))
                        return true;

                    tableInfo = GetOrganisationvalreZaTableInfo("ReceiverOfInvoice", internalNameValueListColumn);
                    if (IsKnownValueForOrganizationvalreZa(value, tableInfo, repository, checkSoundEx))
                        return true;

                    // False covers two cases: no list knew the value, or no list had a table info
                    // for this column at all.
                    return false;
                }
                catch (Exception exception)
                {
                    // An exception from any level stops the remaining levels and propagates
                    // through the calling IsKnown method.
                    Log.Error(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Checks one list. It probes the main column first and, only if that misses and a synonym
        /// column exists, the synonym column, both with the same list id and the same probe
        /// function. Example: ValueListId 12, column index 3 and synonym index 5 call func(value,
        /// 12, 3) and, when that is false, func(value, 12, 5). With synonym index -1 only the first
        /// call is made.
        /// </summary>
        private bool IsKnownValueForOrganizationvalreZa(string value, OrganizationvalreZaTableInfo tableInfo, IKnowledgeLookupRepository rep, bool checkSoundEx = false)
        {
            // A null table info means the list or column was never registered. It counts as a
            // miss, not as an error.
            if (tableInfo == null || rep == null)
            {

                return false;
            }

            // The delegate lets the same two-step probe run either as the repository's exact match
            // or, when checkSoundEx is set, as its SoundEx match, without duplicating the synonym
            // logic.
            Func<string, int, int, bool> func = rep.IsKnownOrganizationvalreZaValue;
            if (checkSoundEx)
            {
                func = rep.IsKnownOrganizationvalreZaValueBySoundEx;
            }

            bool isKnownOrganizationvalreZaValue =
                func(value, tableInfo.ValueListId, tableInfo.ValueListColumnIndex);
            if (!isKnownOrganizationvalreZaValue && tableInfo.ValueListSynonymColumnIndex >= 0)
            {
                isKnownOrganizationvalreZaValue =
                    func(value, tableInfo.ValueListId, tableInfo.ValueListSynonymColumnIndex);
            }

            return isKnownOrganizationvalreZaValue;
        }

        private OrganizationvalreZaTableInfo GetOrganisationvalreZaTableInfo(string internalNameField,
            string internalNameValueListColumn)
        {
            // The list is keyed by the value list's InternalName, which is compared against the
            // given name with "_ValueList" appended. For example, "ReceiverOrganizationvalreZa3"
            // and "City" match an entry whose InternalName is
            // "ReceiverOrganizationvalreZa3_ValueList" (case ignored) and whose column is named
            // "City".
            string valueListName = $"{internalNameField}_ValueList";
            // Both comparisons use the current culture's case rules and return the first matching
            // entry. An entry is unique per list and column unless the same list was registered
            // twice.
            var tableInfo = _organizationvalreZaTableInfos.FirstOrDefault(t => t.InternalFieldName.Equals(valueListName, StringComparison.CurrentCultureIgnoreCase)
                         && t.InternalNameValueListColumn.Equals(internalNameValueListColumn, StringComparison.CurrentCultureIgnoreCase));

            // The warning is written on every call that finds nothing. A column absent from
            // several lists therefore logs once per list for each lookup of that field.
            if (tableInfo == null)
            {
                Log.Warn($"No tableInfo for '{internalNameField}' and column '{internalNameValueListColumn}' ");
            }
            return tableInfo;
        }

        /// <summary>
        /// Checks a country code through the special format, then the Country columns of the
        /// organization lists, then the repository's country codes. Unlike the zip code check, a
        /// repository miss returns a filled-in result with ValidityState Invalid and the
        /// OrganizationvalreZa and CaptureThisMasterData flags, rather than a bare Rating 0 result.
        /// </summary>
        public KnowledgeLookupResult IsKnownCountry(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return new KnowledgeLookupResult
                {
                    Rating = 0,
                    Value = false
                };
            }


            if (CheckFieldTypeSpecialFormatByInternalName("Country", value))
            {
                return new KnowledgeLookupResult
                {
                    Rating = 100,
                    Value = true,
                    RecognitionSource = RecognitionSource.SpecialFormat,
                    ValiditySource = ValiditySource.SpecialFormat,
                    MatchingValidity = MatchingValidity.Full,
                    ValidityState = ValidityState.Valid
                };
            }

            if (IsKnownValueForOrganisationvalreZa("Country", value))
            {
                return new KnowledgeLookupResult
                {
                    Rating = 100,
                    Value = true,
                    RecognitionSource = RecognitionSource.OrganizationvalreZa,
                    ValiditySource = ValiditySource.CaptureThisMasterData,
                    MatchingValidity = MatchingValidity.Approximately,
                    ValidityState = ValidityState.Valid
                };
            }

            using (var uow = CreateUnitOfWork(UnitOfWorkType.Readonly))
            {
                try
                {
                    IKnowledgeLookupRepository repository = RepositoryFactory.Get<IKnowledgeLookupRepository>(uow);
                    // Codes go through IsKnownCountryCode here, while full names go through
                    // IsKnownCountryName in the next method.
                    bool known = repository.IsKnownCountryCode(value);
                    // A repository hit and a value-list hit produce identical flags, so the source
                    // of the match cannot be told from the result.
                    if (known)
                    {
                        // A master data hit is reported with RecognitionSource
                        // OrganizationvalreZa, the same as the value list hit above.
                        return new KnowledgeLookupResult
                        {
                            Rating = 100,
                            Value = true,
                            RecognitionSource = RecognitionSource.OrganizationvalreZa,
                            ValiditySource = ValiditySource.CaptureThisMasterData,
                            MatchingValidity = MatchingValidity.Approximately,
                            ValidityState = ValidityState.Valid
                        };

                    }

                    // Only produced once the repository has answered. Empty input yields the bare
                    // Rating 0 result above instead, and a repository exception yields no result
                    // at all.
                    return new KnowledgeLookupResult
                    {
                        Rating = 0,

                        Value = false,
                        RecognitionSource = RecognitionSource.OrganizationvalreZa,
                        ValiditySource = ValiditySource.CaptureThisMasterData,
                        MatchingValidity = MatchingValidity.Approximately,
                        ValidityState = ValidityState.Invalid
                    };
                }
                catch (Exception exception)
                {
                    Log.Error(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Works like IsKnownCountry but skips the organization lists: after the special-format
        /// check, only the repository's country names decide. It shares the special-format key
        /// "Country" with the code check.
        /// </summary>
        public KnowledgeLookupResult IsKnownCountryName(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return new KnowledgeLookupResult
                {
                    Rating = 0,
                    Value = false
                };
            }


            if (CheckFieldTypeSpecialFormatByInternalName("Country", value))
            {
                return new KnowledgeLookupResult
                {
                    Rating = 100,
                    Value = true,
                    RecognitionSource = RecognitionSource.SpecialFormat,
                    ValiditySource = ValiditySource.SpecialFormat,
                    MatchingValidity = MatchingValidity.Full,
                    ValidityState = ValidityState.Valid
                };
            }

            using (var uow = CreateUnitOfWork(UnitOfWorkType.Readonly))
            {
                try
                {
                    IKnowledgeLookupRepository repository = RepositoryFactory.Get<IKnowledgeLookupRepository>(uow);
                    // Matching is done by the repository, so any tolerance for case or spelling
                    // depends on its query.
                    bool known = repository.IsKnownCountryName(value);
                    if (known)
                    {
                        return new KnowledgeLookupResult
                        {
                            Rating = 100,
                            Value = true,
                            RecognitionSource = RecognitionSource.OrganizationvalreZa,
                            ValiditySource = ValiditySource.CaptureThisMasterData,
                            MatchingValidity = MatchingValidity.Approximately,
                            ValidityState = ValidityState.Valid
                        };

                    }

                    // Like the code check, a miss here is reported with ValidityState Invalid
                    // rather than as a bare negative result.
                    return new KnowledgeLookupResult
                    {
                        Rating = 0,

                        Value = false,
                        RecognitionSource = RecognitionSource.OrganizationvalreZa,
                        ValiditySource = ValiditySource.CaptureThisMasterData,
                        MatchingValidity = MatchingValidity.Approximately,
                        ValidityState = ValidityState.Invalid
                    };
                }
                catch (Exception exception)
                {
                    Log.Error(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// possibleCountries is used only in the repository step. The special-format check and the
        /// organization lists ignore it, so a city found in any organization list is accepted
        /// whatever countries are expected.
        /// </summary>
        public KnowledgeLookupResult IsKnownCity(string value, List<string> possibleCountries)
        {

            if (string.IsNullOrEmpty(value))
            {
                return new KnowledgeLookupResult
                {
                    Rating = 0,
                    Value = false
                };
            }

            if (CheckFieldTypeSpecialFormatByInternalName("City", value))
            {
                return new KnowledgeLookupResult
                {
                    Rating = 100,
                    Value = true,
                    RecognitionSource = RecognitionSource.SpecialFormat,
                    ValiditySource = ValiditySource.SpecialFormat,
                    MatchingValidity = MatchingValidity.Full,
                    ValidityState = ValidityState.Valid
                };
            }

            if (IsKnownValueForOrganisationvalreZa("City", value))
            {
                return new KnowledgeLookupResult
                {
                    Rating = 100,
                    Value = true,
                    RecognitionSource = RecognitionSource.OrganizationvalreZa,
                    ValiditySource = ValiditySource.CaptureThisMasterData,
                    MatchingValidity = MatchingValidity.Approximately,
                    ValidityState = ValidityState.Valid
                };
            }

            using (var uow = CreateUnitOfWork(UnitOfWorkType.Readonly))
            {
                try
                {
                    IKnowledgeLookupRepository repository = RepositoryFactory.Get<IKnowledgeLookupRepository>(uow);
                    // The country list is passed on as given. How a null or empty list affects the
                    // search is decided inside the repository.
                    if (repository.IsKnownCity(value, possibleCountries))
                    {
                        // Repository hits report RecognitionSource Virtual, which keeps them apart
                        // from the OrganizationvalreZa hits returned by the value-list step.
                        return new KnowledgeLookupResult
                        {
                            Rating = 100,
                            Value = true,
                            RecognitionSource = RecognitionSource.Virtual,
                            ValiditySource = ValiditySource.CaptureThisMasterData,
                            MatchingValidity = MatchingValidity.Approximately,
                            ValidityState = ValidityState.Valid
                        }; 
                    }
                }
                catch (Exception exception)
                {
                    Log.Error(exception);
                    throw;
                }
            }
            return new KnowledgeLookupResult
            {
                Rating = 0,
                Value = false
            };
        }

        /// <summary>
        /// A hit in the organization lists is reported here as SpecialFormat with Full matching,
        /// unlike the other fields, which report OrganizationvalreZa with Approximately.
        /// </summary>
        public KnowledgeLookupResult IsKnownDescription(string value)
        {

            // As in every field check, null and empty values never reach the organization lists or
            // the database.
            if (string.IsNullOrEmpty(value))
            {
                return new KnowledgeLookupResult
                {
                    Rating = 0,
                    Value = false
                };
            }

            if (CheckFieldTypeSpecialFormatByInternalName("Description", value))
            {
                return new KnowledgeLookupResult
                {
                    Rating = 100,
                    Value = true,
                    RecognitionSource = RecognitionSource.SpecialFormat,
                    ValiditySource = ValiditySource.SpecialFormat,
                    MatchingValidity = MatchingValidity.Full,
                    ValidityState = ValidityState.Valid
                };
            }

            // The flags set here are identical to those of the special-format branch above, so a
            // value-list hit for descriptions is reported as a full special-format match.
            if (IsKnownValueForOrganisationvalreZa("Description", value))
            {
                return new KnowledgeLookupResult
                {
                    Rating = 100,
                    Value = true,
                    RecognitionSource = RecognitionSource.SpecialFormat,
                    ValiditySource = ValiditySource.SpecialFormat,
                    MatchingValidity = MatchingValidity.Full,
                    ValidityState = ValidityState.Valid
                };
            }

            using (var uow = CreateUnitOfWork(UnitOfWorkType.Readonly))
            {
                try
                {
                    IKnowledgeLookupRepository repository = RepositoryFactory.Get<IKnowledgeLookupRepository>(uow);
                    // The repository step reports Virtual with Approximately, like the other
                    // fields, which leaves the value-list hit as the only exception for
                    // descriptions.
                    bool known = repository.IsKnownDescription(value);
                    if (known)
                    {
                        return new KnowledgeLookupResult
                        {
                            Rating = 100,
                            Value = true,
                            RecognitionSource = RecognitionSource.Virtual,
                            ValiditySource = ValiditySource.CaptureThisMasterData,
                            MatchingValidity = MatchingValidity.Approximately,
                            ValidityState = ValidityState.Valid
                        };
                    }

                    // The miss is returned from inside the using block, so the unit of work is
                    // disposed after the result is built.
                    return new KnowledgeLookupResult
                    {
                        Rating = 0,
                        Value = false
                    };
                }
                catch (Exception exception)
                {
                    Log.Error(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Checks a company name through the special format, then the Company columns of all nine
        /// receiver, goods and invoice lists, then the repository's company data. The first hit
        /// returns Rating 100. A miss everywhere returns Rating 0 with the other properties unset.
        /// </summary>
        public KnowledgeLookupResult IsKnownCompany(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return new KnowledgeLookupResult
                {
                    Rating = 0,
                    Value = false
                };
            }

            if (CheckFieldTypeSpecialFormatByInternalName("Company", value))
            {
                return new KnowledgeLookupResult
                {
                    Rating = 100,
                    Value = true,
                    RecognitionSource = RecognitionSource.SpecialFormat,
                    ValiditySource = ValiditySource.SpecialFormat,
                    MatchingValidity = MatchingValidity.Full,
                    ValidityState = ValidityState.Valid
                };
            }

            // The Company column is probed in every registered list before the database, so a
            // company recorded for any receiver, goods or invoice list is accepted without a
            // repository call.
            if (IsKnownValueForOrganisationvalreZa("Company", value))
            {
                return new KnowledgeLookupResult
                {
                    Rating = 100,
                    Value = true,
                    RecognitionSource = RecognitionSource.OrganizationvalreZa,
                    ValiditySource = ValiditySource.CaptureThisMasterData,
                    MatchingValidity = MatchingValidity.Approximately,
                    ValidityState = ValidityState.Valid
                };
            }

            using (var uow = CreateUnitOfWork(UnitOfWorkType.Readonly))
            {
                try
                {
                    IKnowledgeLookupRepository repository = RepositoryFactory.Get<IKnowledgeLookupRepository>(uow);
                    
                    // Reached only when the value lists did not know the name, or when
                    // UseMasterData is false.
                    bool known = repository.IsKnownCompany(value);
                    if (known)
                    {
                        return new KnowledgeLookupResult
                        {
                            Rating = 100,
                            Value = true,
                            RecognitionSource = RecognitionSource.Virtual,
                            ValiditySource = ValiditySource.CaptureThisMasterData,
                            MatchingValidity = MatchingValidity.Approximately,
                            ValidityState = ValidityState.Valid
                        };
                    }
                }
                catch (Exception exception)
                {
                    Log.Error(exception);
                    throw;
                }
            }
            return new KnowledgeLookupResult
            {
                Rating = 0,
                Value = false
            };
        }

        /// <summary>
        /// Checks a salutation through the special format, the Salutation columns of the
        /// organization lists and the repository. This check does not consult GetSalutations, which
        /// reads the allowed values of the Salutation field type instead of the database.
        /// </summary>
        public KnowledgeLookupResult IsKnownSalutation(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return new KnowledgeLookupResult
                {
                    Rating = 0,
                    Value = false
                };
            }

            if (CheckFieldTypeSpecialFormatByInternalName("Salutation", value))
            {
                return new KnowledgeLookupResult
                {
                    Rating = 100,
                    Value = true,
                    RecognitionSource = RecognitionSource.SpecialFormat,
                    ValiditySource = ValiditySource.SpecialFormat,
                    MatchingValidity = MatchingValidity.Full,
                    ValidityState = ValidityState.Valid
                };
            }

            // Rating 100 is given on any hit; the result never carries a partial rating between 0
            // and 100.
            if (IsKnownValueForOrganisationvalreZa("Salutation", value))
            {
                return new KnowledgeLookupResult
                {
                    Rating = 100,
                    Value = true,
                    RecognitionSource = RecognitionSource.OrganizationvalreZa,
                    ValiditySource = ValiditySource.CaptureThisMasterData,
                    MatchingValidity = MatchingValidity.Approximately,
                    ValidityState = ValidityState.Valid
                };
            }

            using (var uow = CreateUnitOfWork(UnitOfWorkType.Readonly))
            {
                try
                {
                    IKnowledgeLookupRepository repository = RepositoryFactory.Get<IKnowledgeLookupRepository>(uow);
                    
                    bool known = repository.IsKnownSalutation(value);
                    if (known)
                    {
                        return new KnowledgeLookupResult
                        {
                            Rating = 100,
                            Value = true,
                            RecognitionSource = RecognitionSource.Virtual,
                            ValiditySource = ValiditySource.CaptureThisMasterData,
                            MatchingValidity = MatchingValidity.Approximately,
                            ValidityState = ValidityState.Valid
                        };
                    }
                }
                catch (Exception exception)
                {
                    Log.Error(exception);
                    throw;
                }
            }
            return new KnowledgeLookupResult
            {
                Rating = 0,
                Value = false
            };
        }

        /// <summary>
        /// Two spellings are in play here. The special-format check uses the key "Firstname", while
        /// the organization lookup uses "FirstName", the column name registered in
        /// AddOrganizationvalreZaTableInfo. The latter is matched ignoring case, so both spellings
        /// find the same column.
        /// </summary>
        public KnowledgeLookupResult IsKnownFirstname(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return new KnowledgeLookupResult
                {
                    Rating = 0,
                    Value = false
                };
            }

            if (CheckFieldTypeSpecialFormatByInternalName("Firstname", value))
            {
                return new KnowledgeLookupResult
                {
                    Rating = 100,
                    Value = true,
                    RecognitionSource = RecognitionSource.SpecialFormat,
                    ValiditySource = ValiditySource.SpecialFormat,
                    MatchingValidity = MatchingValidity.Full,
                    ValidityState = ValidityState.Valid
                };
            }

            if (IsKnownValueForOrganisationvalreZa("FirstName", value))
            {
                return new KnowledgeLookupResult
                {
                    Rating = 100,
                    Value = true,
                    RecognitionSource = RecognitionSource.OrganizationvalreZa,
                    ValiditySource = ValiditySource.CaptureThisMasterData,
                    MatchingValidity = MatchingValidity.Approximately,
                    ValidityState = ValidityState.Valid
                };
            }

            using (var uow = CreateUnitOfWork(UnitOfWorkType.Readonly))
            {
                try
                {
                    IKnowledgeLookupRepository repository = RepositoryFactory.Get<IKnowledgeLookupRepository>(uow);
                    
                    // The repository is asked only after the special-format and value-list steps
                    // have both missed.
                    bool known = repository.IsKnownFirstname(value);
                    if (known)
                    {
                        return new KnowledgeLookupResult
                        {
                            Rating = 100,
                            Value = true,
                            RecognitionSource = RecognitionSource.Virtual,
                            ValiditySource = ValiditySource.CaptureThisMasterData,
                            MatchingValidity = MatchingValidity.Approximately,
                            ValidityState = ValidityState.Valid
                        };
                    }
                }
                catch (Exception exception)
                {
                    Log.Error(exception);
                    throw;
                }
            }
            return new KnowledgeLookupResult
            {
                Rating = 0,
                Value = false
            };
        }

        /// <summary>
        /// Same three-step chain as first names, using the Surname columns of the organization
        /// lists and the repository's surname data.
        /// </summary>
        public KnowledgeLookupResult IsKnownSurname(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return new KnowledgeLookupResult
                {
                    Rating = 0,
                    Value = false
                };
            }

            if (CheckFieldTypeSpecialFormatByInternalName("Surname", value))
            {
                return new KnowledgeLookupResult
                {
                    Rating = 100,
                    Value = true,
                    RecognitionSource = RecognitionSource.SpecialFormat,
                    ValiditySource = ValiditySource.SpecialFormat,
                    MatchingValidity = MatchingValidity.Full,
                    ValidityState = ValidityState.Valid
                };
            }

            // The lookup is done independently of IsKnownFirstname, so a full name has to be split
            // by the caller before each part is checked.
            if (IsKnownValueForOrganisationvalreZa("Surname", value))
            {
                return new KnowledgeLookupResult
                {
                    Rating = 100,
                    Value = true,
                    RecognitionSource = RecognitionSource.OrganizationvalreZa,
                    ValiditySource = ValiditySource.CaptureThisMasterData,
                    MatchingValidity = MatchingValidity.Approximately,
                    ValidityState = ValidityState.Valid
                };
            }

            using (var uow = CreateUnitOfWork(UnitOfWorkType.Readonly))
            {
                try
                {
                    IKnowledgeLookupRepository repository = RepositoryFactory.Get<IKnowledgeLookupRepository>(uow);

                    bool known = repository.IsKnownSurname(value);
                    if (known)
                    {
                        return new KnowledgeLookupResult
                        {
                            Rating = 100,
                            Value = true,
                            RecognitionSource = RecognitionSource.Virtual,
                            ValiditySource = ValiditySource.CaptureThisMasterData,
                            MatchingValidity = MatchingValidity.Approximately,
                            ValidityState = ValidityState.Valid
                        };
                    }
                }
                catch (Exception exception)
                {
                    Log.Error(exception);
                    throw;
                }
            }
            return new KnowledgeLookupResult
            {
                Rating = 0,
                Value = false
            };
        }

        /// <summary>
        /// Checks a street through the special format, the Street columns of the organization lists
        /// and the repository. The street keyword helpers further down test prefixes and suffixes
        /// of text and play no part in this check.
        /// </summary>
        public KnowledgeLookupResult IsKnownStreet(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return new KnowledgeLookupResult
                {
                    Rating = 0,
                    Value = false
                };
            }

            if (CheckFieldTypeSpecialFormatByInternalName("Street", value))
            {
                return new KnowledgeLookupResult
                {
                    Rating = 100,
                    Value = true,
                    RecognitionSource = RecognitionSource.SpecialFormat,
                    ValiditySource = ValiditySource.SpecialFormat,
                    MatchingValidity = MatchingValidity.Full,
                    ValidityState = ValidityState.Valid
                };
            }

            // A value-list hit needs the whole street value to match a stored entry, as decided by
            // the repository's probe of that column.
            if (IsKnownValueForOrganisationvalreZa("Street", value))
            {
                return new KnowledgeLookupResult
                {
                    Rating = 100,
                    Value = true,
                    RecognitionSource = RecognitionSource.OrganizationvalreZa,
                    ValiditySource = ValiditySource.CaptureThisMasterData,
                    MatchingValidity = MatchingValidity.Approximately,
                    ValidityState = ValidityState.Valid
                };
            }

            using (var uow = CreateUnitOfWork(UnitOfWorkType.Readonly))
            {
                try
                {
                    IKnowledgeLookupRepository repository = RepositoryFactory.Get<IKnowledgeLookupRepository>(uow);
                    
                    bool known = repository.IsKnownStreet(value);
                    if (known)
                    {
                        return new KnowledgeLookupResult
                        {
                            Rating = 100,
                            Value = true,
                            RecognitionSource = RecognitionSource.Virtual,
                            ValiditySource = ValiditySource.CaptureThisMasterData,
                            MatchingValidity = MatchingValidity.Approximately,
                            ValidityState = ValidityState.Valid
                        };
                    }
                }
                catch (Exception exception)
                {
                    Log.Error(exception);
                    throw;
                }
            }
            return new KnowledgeLookupResult
            {
                Rating = 0,
                Value = false
            };
        }

        /// <summary>
        /// Identifier fields such as this one have no organization column registered, so they go
        /// straight from the special-format check to the repository. UseMasterData has no effect on
        /// them.
        /// </summary>
        public KnowledgeLookupResult IsKnownVatId(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return new KnowledgeLookupResult
                {
                    Rating = 0,
                    Value = false
                };
            }

            if (CheckFieldTypeSpecialFormatByInternalName("VatId", value))
            {
                return new KnowledgeLookupResult
                {
                    Rating = 100,
                    Value = true,
                    RecognitionSource = RecognitionSource.SpecialFormat,
                    ValiditySource = ValiditySource.SpecialFormat,
                    MatchingValidity = MatchingValidity.Full,
                    ValidityState = ValidityState.Valid
                };
            }

            using (var uow = CreateUnitOfWork(UnitOfWorkType.Readonly))
            {
                try
                {
                    IKnowledgeLookupRepository repository = RepositoryFactory.Get<IKnowledgeLookupRepository>(uow);
                    
                    // The value is passed as received. Any removal of spaces or separators has to
                    // happen before the call or inside the repository.
                    bool known = repository.IsKnownVatId(value);
                    if (known)
                    {
                        return new KnowledgeLookupResult
                        {
                            Rating = 100,
                            Value = true,
                            RecognitionSource = RecognitionSource.Virtual,
                            ValiditySource = ValiditySource.CaptureThisMasterData,
                            MatchingValidity = MatchingValidity.Approximately,
                            ValidityState = ValidityState.Valid
                        }; 
                    }
                    // The miss is returned inside the unit of work, unlike the address fields,
                    // which fall out of the using block first. The caller sees the same Rating 0
                    // result either way.
                    return new KnowledgeLookupResult
                    {
                        Rating = 0,
                        Value = false
                    };
                }
                catch (Exception exception)
                {
                    Log.Error(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Tax numbers follow the identifier pattern: special format, then the repository only. A
        /// miss returns Rating 0 and Value false.
        /// </summary>
        public KnowledgeLookupResult IsKnownTaxNo(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return new KnowledgeLookupResult
                {
                    Rating = 0,
                    Value = false
                };
            }

            if (CheckFieldTypeSpecialFormatByInternalName("TaxNo", value))
            {
                return new KnowledgeLookupResult
                {
                    Rating = 100,
                    Value = true,
                    RecognitionSource = RecognitionSource.SpecialFormat,
                    ValiditySource = ValiditySource.SpecialFormat,
                    MatchingValidity = MatchingValidity.Full,
                    ValidityState = ValidityState.Valid
                };
            }
            using (var uow = CreateUnitOfWork(UnitOfWorkType.Readonly))
            {
                try
                {
                    IKnowledgeLookupRepository repository = RepositoryFactory.Get<IKnowledgeLookupRepository>(uow);

                    bool known = repository.IsKnownTaxNo(value);
                    if (known)
                    {
                        return new KnowledgeLookupResult
                        {
                            Rating = 100,
                            Value = true,
                            RecognitionSource = RecognitionSource.Virtual,
                            ValiditySource = ValiditySource.CaptureThisMasterData,
                            MatchingValidity = MatchingValidity.Approximately,
                            ValidityState = ValidityState.Valid
                        };
                    }

                    return new KnowledgeLookupResult
                    {
                        Rating = 0,
                        Value = false
                    };
                }
                catch (Exception exception)
                {
                    Log.Error(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// IBANs follow the identifier pattern, with the special-format key "IBAN" in upper case.
        /// Whether that key is found with a different case depends on the special-format check.
        /// </summary>
        public KnowledgeLookupResult IsKnownIban(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return new KnowledgeLookupResult
                {
                    Rating = 0,
                    Value = false
                };
            }

            if (CheckFieldTypeSpecialFormatByInternalName("IBAN", value))
            {
                return new KnowledgeLookupResult
                {
                    Rating = 100,
                    Value = true,
                    RecognitionSource = RecognitionSource.SpecialFormat,
                    ValiditySource = ValiditySource.SpecialFormat,
                    MatchingValidity = MatchingValidity.Full,
                    ValidityState = ValidityState.Valid
                };
            }

            using (var uow = CreateUnitOfWork(UnitOfWorkType.Readonly))
            {
                try
                {
                    IKnowledgeLookupRepository repository = RepositoryFactory.Get<IKnowledgeLookupRepository>(uow);
                    
                    bool known = repository.IsKnownIban(value);
                    if (known)
                    {
                        return new KnowledgeLookupResult
                        {
                            Rating = 100,
                            Value = true,
                            RecognitionSource = RecognitionSource.Virtual,
                            ValiditySource = ValiditySource.CaptureThisMasterData,
                            MatchingValidity = MatchingValidity.Approximately,
                            ValidityState = ValidityState.Valid
                        };

                    }
                    return new KnowledgeLookupResult
                    {
                        Rating = 0,
                        Value = false
                    };
                }
                catch (Exception exception)
                {
                    Log.Error(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Bank account numbers follow the identifier pattern and are checked only by the
        /// repository after the special-format step.
        /// </summary>
        public KnowledgeLookupResult IsKnownBankAccount(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return new KnowledgeLookupResult
                {
                    Rating = 0,
                    Value = false
                };
            }

            if (CheckFieldTypeSpecialFormatByInternalName("BankAccount", value))
            {
                return new KnowledgeLookupResult
                {
                    Rating = 100,
                    Value = true,
                    RecognitionSource = RecognitionSource.SpecialFormat,
                    ValiditySource = ValiditySource.SpecialFormat,
                    MatchingValidity = MatchingValidity.Full,
                    ValidityState = ValidityState.Valid
                };
            }

            using (var uow = CreateUnitOfWork(UnitOfWorkType.Readonly))
            {
                try
                {
                    IKnowledgeLookupRepository repository = RepositoryFactory.Get<IKnowledgeLookupRepository>(uow);
                    bool known = repository.IsKnownBankAccount(value);
                    if (known)
                    {
                        return new KnowledgeLookupResult
                        {
                            Rating = 100,
                            Value = true,
                            RecognitionSource = RecognitionSource.Virtual,
                            ValiditySource = ValiditySource.CaptureThisMasterData,
                            MatchingValidity = MatchingValidity.Approximately,
                            ValidityState = ValidityState.Valid
                        };
                    }
                    return new KnowledgeLookupResult
                    {
                        Rating = 0,
                        Value = false
                    };
                }
                catch (Exception exception)
                {
                    Log.Error(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Bank codes follow the identifier pattern. The value is not combined with an account
        /// number or an IBAN here.
        /// </summary>
        public KnowledgeLookupResult IsKnownBankCode(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return new KnowledgeLookupResult
                {
                    Rating = 0,
                    Value = false
                };
            }

            if (CheckFieldTypeSpecialFormatByInternalName("BankCode", value))
            {
                return new KnowledgeLookupResult
                {
                    Rating = 100,
                    Value = true,
                    RecognitionSource = RecognitionSource.SpecialFormat,
                    ValiditySource = ValiditySource.SpecialFormat,
                    MatchingValidity = MatchingValidity.Full,
                    ValidityState = ValidityState.Valid
                };
            }

            using (var uow = CreateUnitOfWork(UnitOfWorkType.Readonly))
            {
                try
                {
                    IKnowledgeLookupRepository repository = RepositoryFactory.Get<IKnowledgeLookupRepository>(uow);
                    
                    bool known = repository.IsKnownBankCode(value);
                    if (known)
                    {
                        return new KnowledgeLookupResult
                        {
                            Rating = 100,
                            Value = true,
                            RecognitionSource = RecognitionSource.Virtual,
                            ValiditySource = ValiditySource.CaptureThisMasterData,
                            MatchingValidity = MatchingValidity.Approximately,
                            ValidityState = ValidityState.Valid
                        };

                    }
                    return new KnowledgeLookupResult
                    {
                        Rating = 0,
                        Value = false
                    };
                }
                catch (Exception exception)
                {
                    Log.Error(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Title is one of the ten registered organization columns, so the organization lists are
        /// probed before the repository. GetTitles reads the allowed values of the Title field type
        /// instead and is not used by this check.
        /// </summary>
        public KnowledgeLookupResult IsKnownTitle(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return new KnowledgeLookupResult
                {
                    Rating = 0,
                    Value = false
                };
            }

            if (CheckFieldTypeSpecialFormatByInternalName("Title", value))
            {
                return new KnowledgeLookupResult
                {
                    Rating = 100,
                    Value = true,
                    RecognitionSource = RecognitionSource.SpecialFormat,
                    ValiditySource = ValiditySource.SpecialFormat,
                    MatchingValidity = MatchingValidity.Full,
                    ValidityState = ValidityState.Valid
                };
            }

            if (IsKnownValueForOrganisationvalreZa("Title", value))
            {
                return new KnowledgeLookupResult
                {
                    Rating = 100,
                    Value = true,
                    RecognitionSource = RecognitionSource.OrganizationvalreZa,
                    ValiditySource = ValiditySource.CaptureThisMasterData,
                    MatchingValidity = MatchingValidity.Approximately,
                    ValidityState = ValidityState.Valid
                };
            }

            using (var uow = CreateUnitOfWork(UnitOfWorkType.Readonly))
            {
                try
                {
                    IKnowledgeLookupRepository repository = RepositoryFactory.Get<IKnowledgeLookupRepository>(uow);
                    
                    bool known = repository.IsKnownTitle(value);
                    if (known)
                    {
                        return new KnowledgeLookupResult
                        {
                            Rating = 100,
                            Value = true,
                            RecognitionSource = RecognitionSource.Virtual,
                            ValiditySource = ValiditySource.CaptureThisMasterData,
                            MatchingValidity = MatchingValidity.Approximately,
                            ValidityState = ValidityState.Valid
                        }; 
                    }
                    return new KnowledgeLookupResult
                    {
                        Rating = 0,
                        Value = false
                    };
                }
                catch (Exception exception)
                {
                    Log.Error(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// No organization column is registered for departments, so after the special-format check
        /// only the repository decides. The fixed list returned by GetDepartments is not consulted
        /// here.
        /// </summary>
        public KnowledgeLookupResult IsKnownDepartment(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return new KnowledgeLookupResult
                {
                    Rating = 0,
                    Value = false
                };
            }

            if (CheckFieldTypeSpecialFormatByInternalName("Department", value))
            {
                return new KnowledgeLookupResult
                {
                    Rating = 100,
                    Value = true,
                    RecognitionSource = RecognitionSource.SpecialFormat,
                    ValiditySource = ValiditySource.SpecialFormat,
                    MatchingValidity = MatchingValidity.Full,
                    ValidityState = ValidityState.Valid
                };
            }
            using (var uow = CreateUnitOfWork(UnitOfWorkType.Readonly))
            {
                try
                {
                    IKnowledgeLookupRepository repository = RepositoryFactory.Get<IKnowledgeLookupRepository>(uow);
                    bool known = repository.IsKnownDepartment(value);
                    if (known)
                    {
                        return new KnowledgeLookupResult
                        {
                            Rating = 100,
                            Value = true,
                            RecognitionSource = RecognitionSource.Virtual,
                            ValiditySource = ValiditySource.CaptureThisMasterData,
                            MatchingValidity = MatchingValidity.Approximately,
                            ValidityState = ValidityState.Valid
                        };
                    }

                    return new KnowledgeLookupResult
                    {
                        Rating = 0,
                        Value = false
                    };
                }
                catch (Exception exception)
                {
                    Log.Error(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// The special-format key is "UndefinedContent", the same field type name that
        /// GetUnidentifiedContent passes to the field type service. The repository method keeps the
        /// "Unidentified" spelling.
        /// </summary>
        public KnowledgeLookupResult IsKnownUnidentifiedContent(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return new KnowledgeLookupResult
                {
                    Rating = 0,
                    Value = false
                };
            }

            if (CheckFieldTypeSpecialFormatByInternalName("UndefinedContent",
                    value))
            {
                return new KnowledgeLookupResult
                {
                    Rating = 100,
                    Value = true,
                    RecognitionSource = RecognitionSource.SpecialFormat,
                    ValiditySource = ValiditySource.SpecialFormat,
                    MatchingValidity = MatchingValidity.Full,
                    ValidityState = ValidityState.Valid
                };
            }

            using (var uow = CreateUnitOfWork(UnitOfWorkType.Readonly))
            {
                try
                {
                    IKnowledgeLookupRepository repository = RepositoryFactory.Get<IKnowledgeLookupRepository>(uow);
                    
                    bool known = repository.IsKnownUnidentifiedContent(value);
                    if (known)
                    {
                        return new KnowledgeLookupResult
                        {
                            Rating = 100,
                            Value = true,
                            RecognitionSource = RecognitionSource.Virtual,
                            ValiditySource = ValiditySource.CaptureThisMasterData,
                            MatchingValidity = MatchingValidity.Approximately,
                            ValidityState = ValidityState.Valid
                        };
                    }
                    return new KnowledgeLookupResult
                    {
                        Rating = 0,
                        Value = false
                    };

                }
                catch (Exception exception)
                {
                    Log.Error(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns the repository's cities for the zip code. If it finds none, the company
        /// organization lists are searched from level 2 to 7 and the first level with any city
        /// wins. If no source knows the zip code, the result is an empty list. The repository
        /// result must not be null, because Any is called on it.
        /// </summary>
        public List<string> GetCityByZipCode(string value)
        {
            List<string> list;
            // This unit of work is disposed before the fallback opens its own, so the two never
            // overlap.
            using (var uow = CreateUnitOfWork(UnitOfWorkType.Readonly))
            {
                try
                {
                    IKnowledgeLookupRepository repository = RepositoryFactory.Get<IKnowledgeLookupRepository>(uow);
                    list = repository.GetCityByZipCode(value);
                }
                catch (Exception exception)
                {
                    Log.Error(exception);
                    throw;
                }
            }
            // Only an empty repository result triggers the fallback. A non-empty result is
            // returned even if the company lists hold other cities for the same zip code.
            if (list.Any())
            {
                return list;
            }

            // Falls back to the CompanyOrganizationvalreZa2 to 7 lists. These are looked up by
            // name in the registered table infos.
            list = GetCityByCompanyOrganizationvalreZaZipCode(value);
            return list;
        }

        /// <summary>
        /// Only the repository is asked, and its result is returned as it is, empty or not. There
        /// is no organization-list fallback as there is for cities.
        /// </summary>
        public List<string> GetCountryByZipCode(string value)
        {
            var list = new List<string>();
            using (var uow = CreateUnitOfWork(UnitOfWorkType.Readonly))
            {
                try
                {
                    IKnowledgeLookupRepository repository = RepositoryFactory.Get<IKnowledgeLookupRepository>(uow);
                    list = repository.GetCountryByZipCode(value);
                }
                catch (Exception exception)
                {
                    Log.Error(exception);
                    throw;
                }
            }
            if (list.Any())
            {
                return list;
            }
            return list;
        }

        /// <summary>
        /// Pairs the Zipcode and City entries of one company list and passes the city column index,
        /// the list id and the zip column index to the repository, together with the zip value.
        /// Example: Zipcode at index 2 and City at index 4 of list 30 calls the repository with (4,
        /// 30, 2, value). If either column is not registered, an empty list is returned without a
        /// repository call.
        /// </summary>
        private List<string> GetCityByCompanyOrganizationvalreZaZipCode(IKnowledgeLookupRepository repository,
           string companyOrganizationvalreZa, string value)
        {
           
            var tableInfoZip = GetOrganisationvalreZaTableInfo(companyOrganizationvalreZa, "Zipcode");
            var tableInfoCity = GetOrganisationvalreZaTableInfo(companyOrganizationvalreZa, "City");
            // Both lookups log their own warning when they fail, so a company level without these
            // columns logs up to two warnings per call.
            if (tableInfoCity == null || tableInfoZip== null)
                return new List<string>();

            return repository.GetValueByCopmanyOrganizationsLevelSearchValue(tableInfoCity.ValueListColumnIndex, tableInfoCity.ValueListId,
                tableInfoZip.ValueListColumnIndex, value);
        }

        /// <summary>
        /// Tries company levels 2 to 7 in order, all through one repository and one read-only unit
        /// of work, and returns the first non-empty list. After level 7 it returns that level's
        /// list, which is then empty.
        /// </summary>
        private List<string> GetCityByCompanyOrganizationvalreZaZipCode(string value)
        {
            using (var uow = CreateUnitOfWork(UnitOfWorkType.Readonly))
            {
                try
                {
                    var repository = RepositoryFactory.Get<IKnowledgeLookupRepository>(uow);
                    List<string> list;
                    list = GetCityByCompanyOrganizationvalreZaZipCode(repository, "CompanyOrganizationvalreZa2", value);
                    if (list.Any())
                    {
                        return list;
                    }

                    list = GetCityByCompanyOrganizationvalreZaZipCode(repository, "CompanyOrganizationvalreZa3", value);
                    if (list.Any())
                    {
                        return list;
                    }

                    list = GetCityByCompanyOrganizationvalreZaZipCode(repository, "CompanyOrganizationvalreZa4", value);
                    if (list.Any())
                    {
                        return list;
                    }

                    list = GetCityByCompanyOrganizationvalreZaZipCode(repository, "CompanyOrganizationvalreZa5", value);
                    if (list.Any())
                    {
                        return list;
                    }

                    list = GetCityByCompanyOrganizationvalreZaZipCode(repository, "CompanyOrganizationvalreZa6", value);
                    if (list.Any())
                    {
                        return list;
                    }

                    list = GetCityByCompanyOrganizationvalreZaZipCode(repository, "CompanyOrganizationvalreZa7", value);
                    if (list.Any())
                    {
                        return list;
                    }

                    return list;
                }
                catch (Exception exception)
                {
                    Log.Error(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// The salutations are the normalized allowed values of the Salutation field type, read
        /// from its first special format. The result is empty when that field type defines no
        /// allowed values.
        /// </summary>
        public List<string> GetSalutations()
        {
            return GetAllowedValuesFromSpecialFieldType("Salutation");
        }

        /// <summary>
        /// Reads the allowed values of the Title field type in the same way as GetSalutations.
        /// </summary>
        public List<string> GetTitles()
        {
            return GetAllowedValuesFromSpecialFieldType("Title");
        }

        /// <summary>
        /// Uses the field type name "UndefinedContent", matching the key used by
        /// IsKnownUnidentifiedContent.
        /// </summary>
        public List<string> GetUnidentifiedContent()
        {
            return GetAllowedValuesFromSpecialFieldType("UndefinedContent");
        }

        /// <summary>
        /// Returns a fixed list that does not come from the field types or the database. Because
        /// the string ends with ';', Split yields seven elements, the last one an empty string.
        /// </summary>
        public List<string> GetDepartments()
        {
            var allowedValues =
                "buchhaltung;entwicklung;vertieb;geschaeftsfuehrung;einkauf;marketing;";
            return allowedValues.Split(';').ToList();
        }

        /// <summary>
        /// Passes the normalized list straight through, without further filtering.
        /// </summary>
        private List<string> GetAllowedValuesFromSpecialFieldType(string internalFieldTypeName)
        {
            var list = GetNormalizedAllowedValueFromSpecialFieldType(internalFieldTypeName);
            return list;
        }

        /// <summary>
        /// Only the first assigned special format is read. The result is an empty list when the
        /// field type is not a SpecialFormatFieldType, has no assigned formats, or its first format
        /// has no allowed values list. Otherwise every allowed value is normalized against the
        /// field type, keeping the original order and any duplicates.
        /// </summary>
        private List<string> GetNormalizedAllowedValueFromSpecialFieldType(string internalFieldTypeName)
        {
            var fieldType = _fieldTypeService.GetFieldTypeByInternalName(internalFieldTypeName);
            var allowedValues = new List<string>();
            if (fieldType is SpecialFormatFieldType sfft && sfft.AssignedSpecialFormats.Count > 0)
            {
                if(sfft.AssignedSpecialFormats[0].AllowedValuesList == null)
                {
                    return allowedValues;
                }
                foreach (var allowedValue in sfft.AssignedSpecialFormats[0].AllowedValuesList.AllowedValues)
                {
                    // Normalization takes the field type along, so the same raw value may
                    // normalize differently for different field types.
                    allowedValues.Add(_recognitionNormalizationService.Normalize(allowedValue, fieldType));
                }
            }

            return allowedValues;
        }

        /// <summary>
        /// Delegates to the static KeyWordService. This is the only keyword accessor that calls a
        /// method; the others read list properties.
        /// </summary>
        public List<string> GetStreetKeywordList()
        {
            return KeyWordService.StreetKeywordList();
        }

        /// <summary>
        /// Lowercases the input with the current culture and tests each keyword as a prefix,
        /// returning true at the first match. The keywords are compared as stored, so only
        /// lowercase keywords can match. A null input throws NullReferenceException as soon as the
        /// keyword list has an entry. An empty list always gives false.
        /// </summary>
        public bool StartWithStreetBuzzword(string input)
        {
            List<string> streetKeywordsList = KeyWordService.StreetKeywordAtStartList;
            foreach (string streetKeyword in streetKeywordsList)
            {
                if (input.ToLower().StartsWith(streetKeyword))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The suffix counterpart of StartWithStreetBuzzword. It uses its own list from
        /// KeyWordService, lowercases the input the same way and returns true at the first keyword
        /// the input ends with.
        /// </summary>
        public bool EndWithStreetBuzzword(string input)
        {
            List<string> streetKeywordsList = KeyWordService.StreetKeywordAtEndList;
            foreach (string streetKeyword in streetKeywordsList)
            {
                if (input.ToLower().EndsWith(streetKeyword))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the keyword list held by KeyWordService. Callers receive it without any
        /// filtering.
        /// </summary>
        public List<string> GetCompanyKeywordList()
        {
            return KeyWordService.CompanyKeywordsList;
        }

        /// <summary>
        /// Returns the cities keyword list held by KeyWordService, as it is.
        /// </summary>
        public List<string> GetCitiesKeywordList()
        {
            return KeyWordService.CitiesKeywordsList;
        }

        /// <summary>
        /// Runs every regex of the field type's first assigned special format over the text,
        /// ignoring case, and collects the matched substrings: grouped by regex in list order, then
        /// in match order within each regex. Matches from different regexes are all kept, so the
        /// same substring can appear more than once. An unknown field type, a field type that is
        /// not a special format, or one without assigned formats yields an empty list.
        /// </summary>
        public List<string> FindRegExMatch(string text, string internalFieldTypeName)
        {
            var regExLines = new List<string>();
            var currentFieldType = _fieldTypeService.GetFieldTypeByInternalName(internalFieldTypeName) as SpecialFormatFieldType;
            var defSpecialFormat = currentFieldType?.AssignedSpecialFormats?.FirstOrDefault();
            if (defSpecialFormat == null)
            {
                return regExLines;
            }

            var matches = new List<MatchCollection>();
            // Each list element is cast to string to get its pattern. A pattern that is not valid
            // makes Regex.Matches throw ArgumentException, which ends the call.
            foreach (RegexListElement listElement in defSpecialFormat.RegexList.Regexes)
            {
                matches.Add(Regex.Matches(text, (string)listElement, RegexOptions.IgnoreCase));
            }

            // The match collections are evaluated while they are enumerated here, so the matching
            // work is actually done in this second loop.
            foreach (MatchCollection matchCollection in matches)
            {
                foreach (Match match in matchCollection)
                {
                    regExLines.Add(match.Value);
                }
            }

            return regExLines;
        }


    }
}
