/*
 * Matches classification items against the normalized values stored for value lists and turns the
 * hits into per-value match results carrying company organizational unit keys. GetMatchResult
 * indexes the items by Id and, inside one unit of work, handles each field recognition
 * configuration in turn. It builds per-column search texts, queries the normalized-values
 * repository, wraps each hit as a column result and groups the hits by value id. It then copies
 * organizational unit keys 3 to 7 from each group's first hit and stamps the configuration on
 * every result. GetValueRowFromMatchResult later resolves a result's key to a row through a value
 * list search cache.
 */
namespace valreza.Learning.Core.Services.OrganizationLevel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using valreza.AF.Common.Logging;
    using valreza.AF.Data.UnitOfWork;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.Learning.Core.IServices;
    using valreza.Learning.Core.IServices.OrganizationLevel;
    using valreza.Learning.Core.ServiceBase;
    using valreza.Learning.Data.IRepositories.ValueListNormalizedValues;
    using valreza.Learning.Domain.Entities;
    using valreza.Learning.Domain.Entities.CI;
    using valreza.Learning.Domain.Entities.Recognition.ValueLists;
    using valreza.Learning.Domain.Entities.ValueListNormalizedValues;
    using valreza.Learning.Domain.ValueObjects.Addresses;
    using valreza.Learning.Domain.ValueObjects.Recognition;

    public class CompanyOrganizationvalreZaMatcherService : ServiceBase, ICompanyOrganizationvalreZaMatcherService
    {
        #region field

        private static readonly ILog Log = LogManager.GetLogger(typeof(CompanyOrganizationvalreZaMatcherService));
        /// <summary>
        /// Used only by GetValueRowFromMatchResult to build the search cache for a result's value
        /// list.
        /// </summary>
        private readonly IValueListService _valueListService;

        #endregion

        #region constuctor

        public CompanyOrganizationvalreZaMatcherService(IValueListService valueListService)
        {
            _valueListService = valueListService;
        }

        #endregion

        #region method: interface

        public MatchOeResultList GetMatchResult(ClassificationItemList classificationItemList, FieldRecognitionConfigurationList fieldRecognitionConfigurations)
        {
            if (classificationItemList==null)
                throw new ArgumentNullException(nameof(classificationItemList));

            var matchOeResultList = new MatchOeResultList();

            // An empty item list returns an empty result before any unit of work is opened or any
            // repository is queried.
            if (classificationItemList.Count == 0)
                return matchOeResultList;

            // The item Id doubles as the search value id sent to the repository, so hits can be
            // mapped back to their item; duplicate Ids make ToDictionary throw.
            var classificationItemsById = classificationItemList.ToDictionary(x => x.Id);
            // A single LearnBase unit of work is shared by the repository queries for every
            // configuration.
            using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.LearnBase))
            {
                foreach (var fieldRecognitionConfiguration in fieldRecognitionConfigurations)
                {
                    var valueList = fieldRecognitionConfiguration.ColumnConfigurations.ValueList;
                    var normalizedValueSearchValues = GetValueListNormalizedValueSearchValues(classificationItemsById, fieldRecognitionConfiguration.ColumnConfigurations);

                    try
                    {
                        // A configuration whose columns match no item type yields an empty search
                        // list and is skipped without a query.
                        if(normalizedValueSearchValues.Count>0)
                        {
                        var valueListNormalizedValueRepository=RepositoryFactory.Get<IValueListNormalizedValuesRepository>(unitOfWork);
                        var valueListNormalizedValueList = valueListNormalizedValueRepository.SelectMatchResults(normalizedValueSearchValues, valueList, OrganizationvalreZaRecognitionTarget.Receiver, -1); // no target of its own, all clients
                        // Order matters: hits must be grouped into per-value results before keys
                        // are filled and the configuration is stamped, because both steps walk the
                        // grouped list.
                        var matchColumnResultList = GetMatchColumnResultList(valueListNormalizedValueList, classificationItemsById, fieldRecognitionConfiguration.ColumnConfigurations);
                        var matchResultList = GetMatchOeResultList(matchColumnResultList);
                        FillCompanyOrganizationalUnitKey(matchResultList);
                        SetFieldRecognitionConfiguration(matchResultList, fieldRecognitionConfiguration);

                        matchOeResultList.AddRange(matchResultList);
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex);
                        // A bare throw rethrows the original exception with its stack trace after
                        // it has been logged.
                        throw;
                    }
                }
            }

            return matchOeResultList;
        }

        public IValueRow GetValueRowFromMatchResult(MatchOeResult result)
        {
            var cache = this._valueListService.CreateDatabaseSearchCache(result.FieldRecognitionConfiguration.ColumnConfigurations.ValueList,false);
            // The lookup uses CompanyOrganizationalUnitKey together with the value list from the
            // result's stamped configuration, so the result must have been through
            // SetFieldRecognitionConfiguration first.
            var valueRow = cache.GetEntryByKey(result.CompanyOrganizationalUnitKey);
            return valueRow;
        }

        public void FillCompanyOrganizationalUnitKey(MatchOeResultList matchOeResultList)
        {
            foreach (var matchOeResult in matchOeResultList)
            {
                // Keys are read from the first hit in the group only; the other hits for the same
                // value are not consulted, and a result with no hits keeps its keys unchanged.
                var matchColumnResult = matchOeResult.MatchColumnResultList.FirstOrDefault();
                if (matchColumnResult == null)
                    continue;

                var address = matchColumnResult.ValueListNormalizedValue.OrgnisationalUnitCollection;
                matchOeResult.CompanyOrganizationalUnit3Key = address.OrgansiationalUnit3;
                matchOeResult.CompanyOrganizationalUnit4Key=address.OrgansiationalUnit4;
                matchOeResult.CompanyOrganizationalUnit5Key = address.OrgansiationalUnit5;
                matchOeResult.CompanyOrganizationalUnit6Key = address.OrgansiationalUnit6;
                matchOeResult.CompanyOrganizationalUnit7Key = address.OrgansiationalUnit7;
            }

        }

        public void SetFieldRecognitionConfiguration(MatchOeResultList matchResultList, FieldRecognitionConfiguration fieldRecognitionConfiguration)
        {
            foreach (var matchOeResult in matchResultList)
            {
                matchOeResult.FieldRecognitionConfiguration = fieldRecognitionConfiguration;
            }
        }


        public MatchOeResultList GetMatchOeResultList(MatchColumnResultList matchColumnResultList)
        {
            var result = new MatchOeResultList();

            // Hits that point at the same value list entry are merged into one result. For
            // example, hits with ValueIds A, B, A give two results: A with two column results and
            // B with one.
            var matchColumnResultGroups = matchColumnResultList.GroupBy(x => x.ValueListNormalizedValue.ValueId);

            foreach (var matchColumnResultGroup in matchColumnResultGroups)
            {
                var matchResult = new MatchOeResult();
                foreach (var matchColumnResult in matchColumnResultGroup)
                {
                    matchResult.MatchColumnResultList.Add(matchColumnResult);
                }

                result.Add(matchResult);
            }

            return result;
        }

        public MatchColumnResultList GetMatchColumnResultList(ValueListNormalizedValueList valueListNormalizedValueList, Dictionary<Guid, ClassificationItem> classificationItemsBySearchValueId, ValueListColumnRecognitionConfigurationList columnConfigurations)
        {
            var result = new MatchColumnResultList();

            foreach (var valueListNormalizedValue in valueListNormalizedValueList)
            {
                var columnConfiguration = columnConfigurations.SingleOrDefault(x => x.ColumnIndex == valueListNormalizedValue.ColumnIdx);

                // Each repository hit becomes one column result that records the value list id
                // from the configuration list.
                var matchResult = new MatchColumnResult
                {
                    ValueListNormalizedValue = valueListNormalizedValue,
                    ClassificationItem = classificationItemsBySearchValueId[valueListNormalizedValue.SearchValueId],
                    ValueListId = columnConfigurations.ValueList.Id
                };

                result.Add(matchResult);
            }

            return result;
        }

        public ValueListNormalizedValueSearchValueList GetValueListNormalizedValueSearchValues(Dictionary<Guid, ClassificationItem> classificationItemsBySearchValueId, ValueListColumnRecognitionConfigurationList columnConfigurations)
        {
            if (classificationItemsBySearchValueId == null)
                throw new ArgumentNullException(nameof(classificationItemsBySearchValueId));

            if (columnConfigurations == null)
                throw new ArgumentNullException(nameof(columnConfigurations));

            var result = new ValueListNormalizedValueSearchValueList();

            // An empty dictionary returns an empty list, which makes GetMatchResult skip the
            // repository query.
            if (classificationItemsBySearchValueId.Count==0)
                return result;

            foreach (var columnConfiguration in columnConfigurations)
            {
                // The column's field type is converted to a classification item type, and the
                // column searches only items of that type.
                var masterType = OcrItemCategoryConverter.ToClassificationItemType(columnConfiguration.FieldType.InternalName);
                var filteredClassificationItemsBySearchValueId = classificationItemsBySearchValueId
                    .Where(x => x.Value.TypeRating.Type == masterType)
                    .ToArray();

                // A column with no items of its type adds no search entry, so the result can have
                // fewer entries than there are columns.
                if (filteredClassificationItemsBySearchValueId.Length == 0)
                    continue;

                // One search entry is built per column. For example, given columns 0 and 1 whose
                // types map to X and Y, and items of types X, X and Z, there is one entry with
                // ColumnIdx 0 holding two texts.
                var searchValue = new ValueListNormalizedValueSearchValue
                {
                    SearchValues = new List<ValueListNormalizedValueSearchValueText>(),
                    ColumnIdx = columnConfiguration.ColumnIndex
                };

                foreach (var classificationItemBySearchValueId in filteredClassificationItemsBySearchValueId)
                {
                    // Every item of the column's type must have normalized text for this field
                    // type id, or the dictionary indexer throws KeyNotFoundException.
                    var normalizedValue = classificationItemBySearchValueId.Value.RecognitionNormalizationItem.NormalizedTextByFieldTypeId[columnConfiguration.FieldType.Id];
                    // Each search text is paired with its item's Id, which is the SearchValueId
                    // that GetMatchColumnResultList later uses to find the item again.
                    searchValue.SearchValues.Add(new ValueListNormalizedValueSearchValueText(classificationItemBySearchValueId.Key, normalizedValue));
                }

                result.Add(searchValue);
            }

            return result;
        }

        #endregion
    }
}
