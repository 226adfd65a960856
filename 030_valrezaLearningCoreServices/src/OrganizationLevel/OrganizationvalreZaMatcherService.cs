/*
 * Matches recognized document text against value-list master data to find organizational units,
 * either exactly or fuzzily. The exact path turns classification items into per-column search
 * values and queries the normalized-values repository. It maps the returned rows back to their
 * items and groups them by value id into match results. It then fills the unit keys and attaches
 * the configuration. The fuzzy path loads the value-list rows per OrganizationvalreZa level,
 * builds length-bounded word combinations once per OCR region, and compares each row's recognition
 * columns against them by Levenshtein distance percentage, producing one result per row that has
 * hits.
 */
using valreza.AF.Common.Levensthein;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Tools;
using valreza.AF.Data;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.CaptureThis.Common.Extensions;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.OrganizationLevel;
using valreza.Learning.Core.Services.Addresses.Recognition;
using valreza.Learning.Data.IRepositories.ValueListNormalizedValues;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.Entities.ValueListNormalizedValues;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace valreza.Learning.Core.Services.OrganizationLevel
{
    public class OrganizationvalreZaMatcherService : ServiceBase.ServiceBase, IOrganizationvalreZaMatcherService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(OrganizationvalreZaMatcherService));
        private readonly IValueListService _valueListService;
        private readonly IValueListServiceTemp _valueListDataService;
        private readonly IFieldTypeService _fieldTypeService;
        /// <summary>
        /// Characters at which OCR words are cut into parts before combinations are built: every
        /// character of SpecialCharsWithoutDot plus a space, so a dot never splits a word.
        /// </summary>
        private readonly char[] _splitCharsForWordCombinations;

        public OrganizationvalreZaMatcherService(IValueListService valueListService, IValueListServiceTemp valueListDataService, IFieldTypeService fieldTypeService)
        {
            _valueListService = valueListService ?? throw new ArgumentNullException(nameof(valueListService));
            _valueListDataService = valueListDataService ?? throw new ArgumentNullException(nameof(valueListDataService));
            _fieldTypeService = fieldTypeService ?? throw new ArgumentNullException(nameof(fieldTypeService));

            // The List constructor copies the source chars, so adding the space below leaves
            // SpecialCharsWithoutDot itself unchanged.
            var specialCharsForFuzzyMatching = new List<char>(RecognitionNormalizationService.SpecialCharsWithoutDot);
            specialCharsForFuzzyMatching.Add(' ');

            _splitCharsForWordCombinations = specialCharsForFuzzyMatching.ToArray();
        }

        /// <summary>
        /// Only a null item list throws; an empty one returns an empty result without opening a
        /// unit of work. A single master-database unit of work serves every configuration, and
        /// configurations that yield no search values are skipped without a repository call.
        /// </summary>
        public OrganizationvalreZaMatchResultList GetExactMatchResults(ClassificationItemList classificationItemList, FieldRecognitionConfigurationList fieldRecognitionConfigurations, OrganizationvalreZaRecognitionTarget recognitionTarget, int clientId)
        {
            if (classificationItemList == null) throw new ArgumentNullException(nameof(classificationItemList));

            var matchResults = new OrganizationvalreZaMatchResultList();

            if (classificationItemList.Count == 0)
            {
                return matchResults;
            }

            // Keyed by item Id, which is the search-value id sent to the repository; duplicate Ids
            // make ToDictionary throw, and CreateMatchColumnResults later indexes this dictionary
            // with each returned SearchValueId.
            var classificationItemsById = classificationItemList.ToDictionary(x => x.Id);

            using (var uow = CreateUnitOfWork(UnitOfWorkType.MasterDb))
            {
                foreach (var fieldRecognitionConfiguration in fieldRecognitionConfigurations)
                {
                    var valueList = fieldRecognitionConfiguration.ColumnConfigurations.ValueList;
                    // Built outside the try, so an exception here propagates without the Log.Error
                    // below.
                    var searchValues = GetValueListNormalizedValueSearchValues(classificationItemsById, fieldRecognitionConfiguration.ColumnConfigurations);
                    try
                    {
                        if (searchValues.Count > 0)
                        {
                            var valueListNormalizedValuesRepository = RepositoryFactory.Get<IValueListNormalizedValuesRepository>(uow);

                            // Each returned normalized value must carry a SearchValueId present in
                            // classificationItemsById, otherwise CreateMatchColumnResults throws
                            // KeyNotFoundException.
                            var valueListNormalizedValueList = valueListNormalizedValuesRepository.SelectMatchResults(searchValues, valueList, recognitionTarget, clientId);
                            var matchColumnResults = CreateMatchColumnResults(valueListNormalizedValueList, classificationItemsById, fieldRecognitionConfiguration.ColumnConfigurations);
                            var matchOrganizationalResults = CreateMatchResults(matchColumnResults);

                            // CreateMatchResults leaves the keys and FieldRecognitionConfiguration
                            // empty, so both calls are needed before the results are added; the
                            // keys come from the first column result of each group.
                            FillCompanyOrganizationalUnitKey(matchOrganizationalResults);
                            SetFieldRecognitionConfiguration(matchOrganizationalResults, fieldRecognitionConfiguration);

                            matchResults.AddRange(matchOrganizationalResults);

                        }
                    }
                    catch (Exception e)
                    {
                        Log.Error(e);
                        // Rethrowing keeps the stack trace and aborts the whole call on the first
                        // failing configuration, unlike the fuzzy path, which logs and continues.
                        throw;
                    }
                }
            }

            return matchResults;
        }

        /// <summary>
        /// Runs in three stages: load rows and the global length range, build word combinations per
        /// region once, then score every row of every configuration against all regions.
        /// </summary>
        public OrganizationvalreZaMatchResultList GetFuzzyMatchResults(List<RecognitionResult> regions,
            FieldRecognitionConfigurationList fieldRecognitionConfigurations, OrganizationvalreZaRecognitionTarget recognitionTarget,
            int clientId, Profile profile)
        {
            // Falls back to 80 when the profile has no setting; 80 lets a combination differ from
            // a master value by at most 20 distance percent.
            var fuzzyMatchingPercent = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Recognition_AddressRecognition_FuzzyMatchingPercent, 80);
            // One row list per OrganizationvalreZa level; a level repeated across configurations
            // makes Dictionary.Add throw there, before any matching starts.
            var valueListRowsByOrganizationvalreZa = LoadValueListRows(fieldRecognitionConfigurations, clientId);

            // A single range over all master values lets each region's combinations be built once
            // and reused for every row, instead of once per row.
            GetMinAndMaxCharCountFromValueLists(fieldRecognitionConfigurations, valueListRowsByOrganizationvalreZa,
                out var minTextLengthOfMasterData, out var maxTextLengthOfMasterData);

            var wordCombinationsByRegion = new Dictionary<RecognitionResult, List<OcrItem>>();
            foreach (var region in regions)
            {
                // A failing region is logged and left out of wordCombinationsByRegion, so matching
                // continues with the other regions; adding the same region object twice also lands
                // here.
                try
                {
                    var wordCombinationsForRegion = GetWordCombinations(region,
                        minTextLengthOfMasterData, maxTextLengthOfMasterData, fuzzyMatchingPercent);
                    wordCombinationsByRegion.Add(region, wordCombinationsForRegion);
                    Log.InfoFormatOrConsole($"GetFuzzyMatchResults Region: Page={region.Page} Line={region.OcrLine} has {wordCombinationsForRegion.Count} WordCombinations");
                }
                catch (Exception e)
                {
                    Log.ErrorFormatOrConsole(e.ToString());
                }
            }

            // One instance is reused for every comparison in all loops below.
            var levenshtein = new VectorLevenshtein();
            var matchResults = new OrganizationvalreZaMatchResultList();

            var watchTotal = Stopwatch.StartNew();
            foreach (var fieldRecognitionConfiguration in fieldRecognitionConfigurations)
            {
                try
                {
                    var valueList = fieldRecognitionConfiguration.ColumnConfigurations.ValueList;
                    if (valueList == null)
                    {
                        Log.ErrorFormatOrConsole("Keine Auswahlliste (Werteliste) für " + fieldRecognitionConfiguration.Field.InternalName + " (" +
                                                 string.Join(",", fieldRecognitionConfigurations.SplitFieldTypeInternalNames) + ") hinterlegt");
                        continue;
                    }

                    var watchForCurrentValueList = Stopwatch.StartNew();
                    Log.InfoFormatOrConsole($"GetFuzzyMatchResults {valueList.Displayname} ({valueList.InternalName}) for {wordCombinationsByRegion.Count} Regions");

                    // Only columns marked for recognition are compared; the same filter drives the
                    // length range, so the combinations fit these columns.
                    var valueListColumnRecognitionConfigurations = GetColumnConfigurationsForRecognition(fieldRecognitionConfiguration);

                    // Holds only the current client's rows when clientId is positive, otherwise
                    // all loaded rows.
                    var valueListRows = valueListRowsByOrganizationvalreZa[fieldRecognitionConfiguration.OrganizationvalreZa];
                    foreach (var valueListRow in valueListRows)
                    {
                        // Collects hits for this row across all regions and all recognition
                        // columns, so one row yields at most one match result.
                        var matchColumnResults = new MatchColumnResultList();
                        foreach (var kv in wordCombinationsByRegion)
                        {
                            var region = kv.Key;
                            var wordCombinations = kv.Value;

                            foreach (var valueListColumnRecognitionConfiguration in valueListColumnRecognitionConfigurations)
                            {
                                var index = valueList.GetColumnIndex(valueListColumnRecognitionConfiguration.ValueListColumnDescription.ColumnName, true);

                                // Concatenating string.Empty turns a null cell into an empty
                                // string, which the blank check below then skips.
                                var masterString = valueListRow.Values[index] + string.Empty;

                                masterString = NormalizerForAddressUstg14Check.NormalizeForAddressCheck(masterString, true, true);

                                if (string.IsNullOrWhiteSpace(masterString))
                                {
                                    continue;
                                }

                                // Per-value window, e.g. a 12-char master string at 80 percent:
                                // ceil(12 * 20 / 100.0) = ceil(2.4) = 3, so only combinations of 9
                                // to 15 chars are compared.
                                var maximalDifference = 100 - fuzzyMatchingPercent;

                                var allowedOffsetNumberOfChars = (int) Math.Ceiling(masterString.Length * maximalDifference / 100.0);
                                var minTextLength = masterString.Length - allowedOffsetNumberOfChars;
                                var maxTextLength = masterString.Length + allowedOffsetNumberOfChars;

                                // Lazy filter re-evaluated for each column; it keeps the costly
                                // Levenshtein call to candidates whose length could pass the
                                // threshold.
                                var filteredWordCombinations =
                                    wordCombinations.Where(ocrItem => ocrItem.ModifiedText.Length >= minTextLength &&
                                                                      ocrItem.ModifiedText.Length <= maxTextLength);

                                foreach (var pixwordCombination in filteredWordCombinations)
                                {
                                    var distancePercentage = levenshtein.GetDistancePercentage(pixwordCombination.ModifiedText, masterString);
                                    // With 80 percent, a distance of 15 passes and gives a rating
                                    // of 85, while 21 is rejected.
                                    if (distancePercentage <= 100 - fuzzyMatchingPercent)
                                    {
                                        // An empty FieldTypeIds yields the default id; a missing
                                        // field type then falls back to an empty internal name for
                                        // the type conversion.
                                        var typeId = valueListColumnRecognitionConfiguration.ValueListColumnDescription.FieldTypeIds.FirstOrDefault();
                                        var fieldType = _fieldTypeService.GetFieldtype(typeId);

                                        var typeRating = new ClassificationItemTypeRating
                                        {
                                            Rating = 100 - distancePercentage,
                                            Type = OcrItemCategoryConverter.ToClassificationItemType(fieldType?.InternalName ?? string.Empty),
                                            RecognitionSource = RecognitionSource.InsertPixierWorkerAdress,
                                            MatchingValidity = MatchingValidity.ValueListShouln14Check,
                                            ValiditySource = ValiditySource.InsertPixierWorkerAdress,
                                            ValidityState = ValidityState.Profile,
                                            FieldTypeId = typeId
                                        };

                                        // A synthetic normalized value ties the hit to the row Id
                                        // and master string, and each hit gets its own
                                        // classification item built from the combined OCR item and
                                        // the region's source and learning field.
                                        var matchColumnResult = new MatchColumnResult
                                        {
                                            ValueListNormalizedValue = new ValueListNormalizedValue {ValueId = valueListRow.Id, NormalizedValue = masterString},
                                            ClassificationItem = new ClassificationItem
                                            {
                                                TypeRating = typeRating,
                                                RecognitionNormalizationItem = new RecognitionNormalizationItem(pixwordCombination, region.RecognitionSource, region.LearningFieldId)
                                            },
                                            ValueListId = valueList.Id
                                        };
                                        matchColumnResults.Add(matchColumnResult);
                                    }
                                }
                            }
                        }

                        // Rows with no hit in any region or column produce no result.
                        if (matchColumnResults.Count > 0) CreateAndAddOEMatchResult(recognitionTarget, fieldRecognitionConfiguration, matchColumnResults, valueList, valueListRow, matchResults);
                    }

                    watchForCurrentValueList.Stop();
                    Log.InfoFormatOrConsole("GetFuzzyMatchResults " + valueList.Displayname + " (" + valueList.InternalName + ") finished in " +
                                            HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(watchForCurrentValueList));
                }
                catch (Exception e)
                {
                    Log.ErrorFormatOrConsole(e.ToString());
                }
            }
            watchTotal.Stop();

            Log.InfoFormatOrConsole($"GetFuzzyMatchResults for {matchResults.Count} Results finished in {HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(watchTotal)}");
            return matchResults;
        }

        /// <summary>
        /// For ReceiverDepartmentAndPostBox, fills the keys from level 7 down to level 2 according
        /// to the configuration's level, e.g. level 4 fills Unit4, Unit3 and Unit2 keys from their
        /// ReceiverOrganizationalUnitN columns. Any other target sets only OrganizationalUnit3Key
        /// from the Pointbased column. The finished result is appended to matchResults.
        /// </summary>
        private static void CreateAndAddOEMatchResult(OrganizationvalreZaRecognitionTarget recognitionTarget, FieldRecognitionConfiguration fieldRecognitionConfiguration, MatchColumnResultList matchColumnResults, IValueList valueList, ValueListRow valueListRow, OrganizationvalreZaMatchResultList matchResults)
        {
            var matchOeResult = new OrganizationvalreZaMatchResult
            {
                FieldRecognitionConfiguration = fieldRecognitionConfiguration,
                MatchColumnResultList = matchColumnResults
            };

            if (recognitionTarget == OrganizationvalreZaRecognitionTarget.ReceiverDepartmentAndPostBox)
            {
                if (fieldRecognitionConfiguration.OrganizationvalreZa >= 7)
                {
                    var primaryIndex = valueList.GetColumnIndex("ReceiverOrganizationalUnit7", true);
                    var organizationalUnitKey = valueListRow.Values[primaryIndex] + string.Empty;
                    matchOeResult.OrganizationalUnit7Key = organizationalUnitKey;
                }

                if (fieldRecognitionConfiguration.OrganizationvalreZa >= 6)
                {
                    var primaryIndex = valueList.GetColumnIndex("ReceiverOrganizationalUnit6", true);
                    matchOeResult.OrganizationalUnit6Key = valueListRow.Values[primaryIndex] + string.Empty;
                }

                if (fieldRecognitionConfiguration.OrganizationvalreZa >= 5)
                {
                    var primaryIndex = valueList.GetColumnIndex("ReceiverOrganizationalUnit5", true);
                    matchOeResult.OrganizationalUnit5Key = valueListRow.Values[primaryIndex] + string.Empty;
                }

                if (fieldRecognitionConfiguration.OrganizationvalreZa >= 4)
                {
                    var primaryIndex = valueList.GetColumnIndex("ReceiverOrganizationalUnit4", true);
                    matchOeResult.OrganizationalUnit4Key = valueListRow.Values[primaryIndex] + string.Empty;
                }

                if (fieldRecognitionConfiguration.OrganizationvalreZa >= 3)
                {
                    var primaryIndex = valueList.GetColumnIndex("ReceiverOrganizationalUnit3", true);
                    matchOeResult.OrganizationalUnit3Key = valueListRow.Values[primaryIndex] + string.Empty;
                }

                if (fieldRecognitionConfiguration.OrganizationvalreZa >= 2)
                {
                    var primaryIndex = valueList.GetColumnIndex("ReceiverOrganizationalUnit2", true);
                    matchOeResult.OrganizationalUnit2Key = valueListRow.Values[primaryIndex] + string.Empty;
                }
            }
            else
            {
                var primaryIndex = valueList.GetColumnIndex(ValueListColumnType.Pointbased);
                matchOeResult.OrganizationalUnit3Key = valueListRow.Values[primaryIndex] + string.Empty;
            }

            matchResults.Add(matchOeResult);
        }

        /// <summary>
        /// Loads each configuration's rows without the first row and keys them by
        /// OrganizationvalreZa level. A positive clientId keeps only that client's rows, and zero
        /// or less keeps all. A repeated level throws on Add.
        /// </summary>
        private Dictionary<int, List<ValueListRow>> LoadValueListRows(FieldRecognitionConfigurationList fieldRecognitionConfigurations, int clientId)
        {
            var valueListRowsByOrganizationvalreZa = new Dictionary<int, List<ValueListRow>>();
            foreach (var fieldRecognitionConfiguration in fieldRecognitionConfigurations)
            {
                var valueListRows = _valueListDataService.LoadRows(fieldRecognitionConfiguration.ColumnConfigurations.ValueList, ValueListRow.ValueListRowGroupLoadType.SkipFirstRow);
                if (clientId > 0)
                {
                    valueListRowsByOrganizationvalreZa.Add(fieldRecognitionConfiguration.OrganizationvalreZa,
                        valueListRows.Where(r => r.ClientId == clientId).ToList());
                }
                else
                {
                    valueListRowsByOrganizationvalreZa.Add(fieldRecognitionConfiguration.OrganizationvalreZa, valueListRows);
                }

                // Tests the unfiltered count, so rows removed entirely by the client filter do not
                // produce this debug message.
                if (valueListRows.Count == 0)
                {
                    Log.Debug($"No ValueList/ValueListRows found for organizationvalreZa '{fieldRecognitionConfiguration.OrganizationvalreZa}' " +
                              "field " + fieldRecognitionConfiguration?.Field?.InternalName);
                }
            }
            return valueListRowsByOrganizationvalreZa;
        }

        /// <summary>
        /// Widens the global range by the allowed difference, e.g. min 5 and max 30 at 80 percent
        /// become 5 - ceil(1.0) = 4 and 30 + ceil(6.0) = 36. It then builds contiguous runs of
        /// normalized word parts whose summed length falls inside that range.
        /// </summary>
        private List<OcrItem> GetWordCombinations(RecognitionResult region, int minTextLengthOfMasterData, int maxTextLengthOfMasterData, int fuzzyMatchingPercent)
        {
            var maximalDifference = 100 - fuzzyMatchingPercent;

            var allowedOffsetNumberOfChars = (int) Math.Ceiling(minTextLengthOfMasterData * maximalDifference / 100.0);
            minTextLengthOfMasterData -= allowedOffsetNumberOfChars;

            allowedOffsetNumberOfChars = (int) Math.Ceiling(maxTextLengthOfMasterData * maximalDifference / 100.0);
            maxTextLengthOfMasterData += allowedOffsetNumberOfChars;
            var skipFirstLine = 0;
            // When the linked item equals its own first inner item, that inner item is not used as
            // a word.
            if (region.LinkedOcrItem == region.LinkedOcrItem.InnerItems.FirstOrDefault())
            {
                skipFirstLine = 1;
            }

            var orderedWords = region.LinkedOcrItem.InnerItems.Skip(skipFirstLine).ToList();
            var tmpCopiedWords = new List<OcrItem>();
            foreach (var word in orderedWords)
            {
                // Each word is split at the split characters; parts that normalize to blank are
                // dropped, and the rest keep their normalized text in ModifiedText for length
                // checks and matching.
                var copiedWord = word.Clone(false);
                var copiedWords = OcrExtensions.SplitByText(copiedWord, _splitCharsForWordCombinations);

                foreach (var item in copiedWords)
                {
                    var itemText = NormalizerForAddressUstg14Check.NormalizeForAddressCheck(item.Text, true, true);
                    if (string.IsNullOrWhiteSpace(itemText))
                    {
                        continue;
                    }

                    item.ModifiedText = itemText;
                    tmpCopiedWords.Add(item);
                }
            }

            var results = new List<OcrItem>();
            // Every start index is extended with following parts while the summed length stays
            // within max. E.g. part lengths 3, 4, 6 with range 6..10 give [0,1] (7), [1,2] (10)
            // and [2] (6); [0,1,2] reaches 13 and stops extension.
            for (var outerIndex = 0; outerIndex < tmpCopiedWords.Count; outerIndex++)
            {
                var currentWord = tmpCopiedWords[outerIndex];
                var collectedWords = new List<OcrItem>
                {
                    currentWord
                };

                // Lengths are summed from the parts' ModifiedText, without separators between
                // them.
                var accumulatedText = collectedWords.Sum(x => x.ModifiedText.Length);
                if (accumulatedText >= minTextLengthOfMasterData && accumulatedText <= maxTextLengthOfMasterData)
                {
                    results.Add(CreateResult(collectedWords));
                }

                // Every kept part is non-blank, so any extension adds at least one char; a start
                // already at max cannot produce another run in range.
                if (accumulatedText < maxTextLengthOfMasterData)
                {
                    for (var innerIndex = outerIndex + 1; innerIndex < tmpCopiedWords.Count; innerIndex++)
                    {
                        var innerItem = tmpCopiedWords[innerIndex];
                        collectedWords.Add(innerItem);

                        accumulatedText = collectedWords.Sum(x => x.ModifiedText.Length);

                        if (accumulatedText >= minTextLengthOfMasterData && accumulatedText <= maxTextLengthOfMasterData)
                        {
                            results.Add(CreateResult(collectedWords));
                        }

                        // Sums only grow as parts are added, so once max is exceeded, no longer
                        // run from this start can fit.
                        if (accumulatedText > maxTextLengthOfMasterData)
                        {
                            break;
                        }
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Joins clones of the later words into a clone of the first one. ModifiedText is
        /// normalized again from the joined Text. The fuzzy length filter and distance therefore
        /// use this text, not the summed part lengths used to pick the run.
        /// </summary>
        internal static OcrItem CreateResult(List<OcrItem> words)
        {
            var result = words[0].Clone(false);
            foreach (var word in words.Skip(1))
            {
                var clone = word.Clone(false);
                result.Join(clone);
            }

            result.ModifiedText = NormalizerForAddressUstg14Check.NormalizeForAddressCheck(result.Text, true, true);

            return result;
        }

        /// <summary>
        /// Scans every recognition column of every configuration. For synonym columns, either
        /// PrimarySynonyms type or a name containing "Synonyms", each synonym counts separately;
        /// for other columns the whole cell counts. Blank values are ignored. With no values at
        /// all, min stays int.MaxValue and max int.MinValue.
        /// </summary>
        private void GetMinAndMaxCharCountFromValueLists(FieldRecognitionConfigurationList fieldRecognitionConfigurations,
            Dictionary<int, List<ValueListRow>> valueListRowsByOrganizationvalreZa, out int minTextLength, out int maxTextLength)
        {
            minTextLength = int.MaxValue;
            maxTextLength = int.MinValue;

            foreach (var fieldRecognitionConfiguration in fieldRecognitionConfigurations)
            {
                var valueList = fieldRecognitionConfiguration.ColumnConfigurations.ValueList;
                var valueListColumnRecognitionConfigurations = GetColumnConfigurationsForRecognition(fieldRecognitionConfiguration);
                foreach (var config in valueListColumnRecognitionConfigurations)
                {
                    var index = valueList.GetColumnIndex(config.ValueListColumnDescription.ColumnName, true);
                    // Always present, because LoadValueListRows adds an entry for each
                    // configuration's level.
                    var valueListRows = valueListRowsByOrganizationvalreZa[fieldRecognitionConfiguration.OrganizationvalreZa];

                    if (config.ValueListColumnDescription.ValueListColumnType == ValueListColumnType.PrimarySynonyms ||
                        config.ValueListColumnDescription.ColumnName.Contains("Synonyms"))
                    {
                        foreach (var row in valueListRows)
                        {
                            var synonyms = (row.Values[index] + string.Empty).GetSynonyms();
                            foreach (var synonym in synonyms)
                            {
                                UpdateMinMaxTextLength(synonym, ref minTextLength, ref maxTextLength);
                            }
                        }
                    }
                    else
                    {
                        foreach (var row in valueListRows)
                        {
                            var value = row.Values[index] + string.Empty;
                            UpdateMinMaxTextLength(value, ref minTextLength, ref maxTextLength);
                        }
                    }
                }
            }
            Log.DebugFormatOrConsole($"MIN:{minTextLength} MAX:{maxTextLength} for {nameof(OrganizationvalreZaMatcherService)}");
        }

        /// <summary>
        /// Lengths are measured after normalization, so they compare with the normalized
        /// ModifiedText of the word combinations.
        /// </summary>
        private void UpdateMinMaxTextLength(string value, ref int minTextLength, ref int maxTextLength)
        {
            if (!string.IsNullOrWhiteSpace(value))
            {
                var temp = GetTextLength(value);
                if (temp < minTextLength)
                {
                    minTextLength = temp;
                }

                if (temp > maxTextLength)
                {
                    maxTextLength = temp;
                }
            }
        }

        private int GetTextLength(string input)
        {
            var normalizedValue = NormalizerForAddressUstg14Check.NormalizeForAddressCheck(input, true, true);
            return normalizedValue.Length;
        }

        /// <summary>
        /// Keeps only column configurations whose description reports UseColumnValueForRecognition
        /// for the configuration's value list.
        /// </summary>
        private List<ValueListColumnRecognitionConfiguration> GetColumnConfigurationsForRecognition(FieldRecognitionConfiguration fieldRecognitionConfiguration)
        {
            var valueList = fieldRecognitionConfiguration.ColumnConfigurations.ValueList;
            return fieldRecognitionConfiguration.ColumnConfigurations
                .Where(config => config.ValueListColumnDescription.UseColumnValueForRecognition(valueList)).ToList();
        }

        /// <summary>
        /// Builds a search cache for the result's value list on every call and looks the row up by
        /// the result's OrganizationalUnitKey.
        /// </summary>
        public IValueRow GetValueRowFromMatchResult(OrganizationvalreZaMatchResult result)
        {
            var databaseSearchCache = _valueListService.CreateDatabaseSearchCache(result.FieldRecognitionConfiguration.ColumnConfigurations.ValueList);
            var oeValueRow = databaseSearchCache.GetEntryByKey(result.OrganizationalUnitKey);
            return oeValueRow;
        }

        /// <summary>
        /// Copies unit keys 2 to 7 from the first column result's OrgnisationalUnitCollection;
        /// results without column results keep their keys. In the exact path all column results of
        /// one result share a ValueId, so the first one stands for the group.
        /// </summary>
        public void FillCompanyOrganizationalUnitKey(OrganizationvalreZaMatchResultList matchOeResultList)
        {
            foreach (var matchResult in matchOeResultList)
            {
                var matchresultItem = matchResult.MatchColumnResultList.FirstOrDefault();
                if (matchresultItem is null)
                {
                    continue;
                }

                var result = matchresultItem.ValueListNormalizedValue.OrgnisationalUnitCollection;

                matchResult.OrganizationalUnit2Key = result.OrgansiationalUnit2;
                matchResult.OrganizationalUnit3Key = result.OrgansiationalUnit3;
                matchResult.OrganizationalUnit4Key = result.OrgansiationalUnit4;
                matchResult.OrganizationalUnit5Key = result.OrgansiationalUnit5;
                matchResult.OrganizationalUnit6Key = result.OrgansiationalUnit6;
                matchResult.OrganizationalUnit7Key = result.OrgansiationalUnit7;
            }
        }

        public void SetFieldRecognitionConfiguration(OrganizationvalreZaMatchResultList matchResultList, FieldRecognitionConfiguration fieldRecognitionConfiguration)
        {
            foreach (var item in matchResultList)
            {
                item.FieldRecognitionConfiguration = fieldRecognitionConfiguration;
            }
        }

        /// <summary>
        /// One result per distinct ValueId, holding that value's column results in input order;
        /// FieldRecognitionConfiguration and keys are left for the caller to set.
        /// </summary>
        public OrganizationvalreZaMatchResultList CreateMatchResults(MatchColumnResultList matchColumnResultList)
        {
            var matchResults = new OrganizationvalreZaMatchResultList();

            var resultsGroupedByValueId = matchColumnResultList.GroupBy(x => x.ValueListNormalizedValue.ValueId);
            foreach (var group in resultsGroupedByValueId)
            {
                var matchResult = new OrganizationvalreZaMatchResult();

                foreach (var item in group)
                {
                    matchResult.MatchColumnResultList.Add(item);
                }

                matchResults.Add(matchResult);
            }

            return matchResults;
        }

        /// <summary>
        /// Each normalized value is paired with the classification item whose Id equals its
        /// SearchValueId, so one item may back several column results; an unknown id throws
        /// KeyNotFoundException.
        /// </summary>
        public MatchColumnResultList CreateMatchColumnResults(ValueListNormalizedValueList valueListNormalizedValueList,
            Dictionary<Guid, ClassificationItem> classificationItemsBySearchValueId, ValueListColumnRecognitionConfigurationList columnConfigurations)
        {
            var resultList = new MatchColumnResultList();
            foreach (var valueListNormalizedValue in valueListNormalizedValueList)
            {
                var classificationItem = classificationItemsBySearchValueId[valueListNormalizedValue.SearchValueId];

                var matchColumnResult = new MatchColumnResult
                {
                    ValueListNormalizedValue = valueListNormalizedValue,
                    ClassificationItem = classificationItem,
                    ValueListId = columnConfigurations.ValueList.Id
                };
                resultList.Add(matchColumnResult);
            }

            return resultList;
        }

        /// <summary>
        /// For each column, selects the items whose classified type equals the column's field type
        /// after conversion. It emits one search entry with the column index and (item id,
        /// normalized text for that field type) pairs. Columns with no such items are left out, and
        /// an empty result makes the caller skip the repository query.
        /// </summary>
        public ValueListNormalizedValueSearchValueList GetValueListNormalizedValueSearchValues(Dictionary<Guid, ClassificationItem> classificationItemsBySearchValueId,
            ValueListColumnRecognitionConfigurationList columnConfigurations)
        {
            if (classificationItemsBySearchValueId == null) throw new ArgumentNullException(nameof(classificationItemsBySearchValueId));
            if (columnConfigurations == null) throw new ArgumentNullException(nameof(columnConfigurations));

            var result = new ValueListNormalizedValueSearchValueList();

            if (classificationItemsBySearchValueId.Count == 0)
            {
                return result;
            }

            foreach (var columnConfiguration in columnConfigurations)
            {
                var masterType = OcrItemCategoryConverter.ToClassificationItemType(columnConfiguration.FieldType.InternalName);
                var itemsForMasterType = classificationItemsBySearchValueId.Where(x => x.Value.TypeRating.Type == masterType).ToArray();

                if (itemsForMasterType.Length == 0)
                {
                    continue;
                }

                var columnValueList = new ValueListNormalizedValueSearchValue
                {
                    SearchValues = new List<ValueListNormalizedValueSearchValueText>(),
                    ColumnIdx = columnConfiguration.ColumnIndex
                };

                foreach (var kv in itemsForMasterType)
                {
                    // The indexer throws when the item has no normalized text for this column's
                    // field type id.
                    var normalizedText = kv.Value.RecognitionNormalizationItem.NormalizedTextByFieldTypeId[columnConfiguration.FieldType.Id];
                    columnValueList.SearchValues.Add(new ValueListNormalizedValueSearchValueText(kv.Key, normalizedText));
                }

                result.Add(columnValueList);
            }

            return result;
        }
    }
}
