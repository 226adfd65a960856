/*
 * Classifies how a field being trained relates to fields already learned, by comparing its
 * keyword, keyword region and value region with those of cached learning fields. DoKeywordCheck is
 * the entry point: it resolves a display name, sets the keyword status on the field, and runs a
 * fixed cascade of private checks in which the first non-empty list decides the
 * KeywordMatchingCase. Fields with a doctype go instead to DoKeywordCheckDoctype, which runs only
 * the other-doctype check. GetBestMatchingKeyword separately picks an OCR item that matches one of
 * a field's cached keywords. All checks share the injected configuration thresholds and entity
 * cache, and several services are pulled from the global Kernel at call time.
 */
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common.Training;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Core.IServices.Training;
using valreza.Learning.Core.Services.LearningFieldManagement;
using valreza.Learning.Data.Cache.Cache;
using valreza.Learning.Domain.Entities.FieldBehaviour;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Core.IServices.Completion;
using Ninject;
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.Learning.Core.Services.Keyword.KeywordRecognition;

namespace valreza.Learning.Core.Services.Keyword.KeywordCheck
{
    public class KeywordChecker : IKeywordChecker
    {
        /// <summary>
        /// Static logger shared by all instances; records exceptions swallowed inside the check
        /// loops and invalid page numbers.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(KeywordChecker));

        /// <summary>
        /// Supplies the thresholds used by every comparison here; it is also handed to the keyword
        /// search, region checks and the status checker so they all use the same values.
        /// </summary>
        private readonly LearningParameterConfiguration _learningParameterConfiguration;

        /// <summary>
        /// Source of learned keywords and learning fields; each check queries its
        /// LearningFieldCacheManager afresh.
        /// </summary>
        private readonly IEntityCache _entityCache;

        private readonly IFieldService _fieldService;

        private readonly ITestsetService _testsetService;

        private readonly IKeywordStatusChecker _keywordStatusChecker;

        private readonly IFieldAreaTester _fieldAreaTester;

        /// <summary>
        /// Created here instead of injected, so it cannot be replaced through the constructor.
        /// </summary>
        private readonly ILearningKeywordSearch _learningKeywordSearch = new LearningKeywordSearch();

        public KeywordChecker(LearningParameterConfiguration learningParameterConfiguration,
            IEntityCache entityCache,
            IFieldService fieldService,
            ITestsetService testsetService,
	        IFieldAreaTester fieldAreaTester)
        {
            // Only the configuration is null-checked; the other dependencies are stored as given,
            // so a null one fails only when the method using it runs.
            if (learningParameterConfiguration == null)
                throw new ArgumentNullException("learningParameterConfiguration");

            _learningParameterConfiguration = learningParameterConfiguration;
            _entityCache = entityCache;
            _fieldService = fieldService;
            _testsetService = testsetService;
            _fieldAreaTester = fieldAreaTester;
            // Built from the same configuration so status decisions use the same thresholds as the
            // checks below.
            _keywordStatusChecker = new KeywordStatusChecker(learningParameterConfiguration);
        }

        /// <summary>
        /// Gets the best matching keyword for a field for a list of possible OcrItems
        /// </summary>
        /// <param name="possibleItems">possible OcrItems</param>
        /// <param name="field">field to find keyword</param>
        /// <param name="variantFingerprintId">variant fingerprint id</param>
        /// <returns>best OcrItem or null</returns>
        public OcrItem GetBestMatchingKeyword(IEnumerable<OcrItem> possibleItems, Field field, int variantFingerprintId)
        {
            // Null or empty candidates return null before the cache is touched; field is not
            // dereferenced in that case.
            if (possibleItems != null && possibleItems.Any())
            {
                // Keywords are looked up per field and per variant fingerprint, so the same field
                // can match different keywords on different variants.
                var fieldKeywords = _entityCache.LearningFieldCacheManager.GetAllKeywordsForField(field.Id, variantFingerprintId);

                if (fieldKeywords != null)
                {
                    var minPercentage = this._learningParameterConfiguration.KeywordMatchPercentageThreshold;

                    // Keyword order decides the winner: the first keyword in cache order that
                    // matches any item wins, and for that keyword the first matching item in
                    // possibleItems order is returned. Example: keywords "Invoice No" then
                    // "Number", items "Number" then "Invoice-No"; if "Invoice-No" passes the
                    // threshold against "Invoice No", it is returned even though "Number" comes
                    // first in the items.
                    foreach (var keyword in fieldKeywords)
                    {
                        try
                        {
                            // possibleItems is enumerated once per keyword, so a lazily built
                            // sequence is re-evaluated on every pass.
                            var possibleOcrItem = possibleItems.FirstOrDefault(c => c.Text.AreWordsEqualByLevenshtein(keyword, minPercentage, true));

                            if (possibleOcrItem != null)
                            {
                                DebugCTTools.WriteLine4Debug(String.Format("KeywordChecker.GetBestMatchingKeyword= {0} ({1}) for {2}/{3}", possibleOcrItem, keyword, field.DisplayName, field.InternalName), true);

                                return possibleOcrItem;
                            }
                        }
                        catch (Exception exception)
                        {
                            // A failure on one keyword is logged and the loop continues with the
                            // next keyword rather than ending the search.
                            _log.Error(exception);
                            // Ignore errrors caused by user input e.g. # as regex
                        }
                    }
                }
            }

            // Reached when there are no items, no cached keywords, or no keyword matched any item.
            return null;
        }

        /// <summary>
        /// Check the keyword for the field to be trained.
        /// </summary>
        public KeywordCheckResult DoKeywordCheckDoctype(MultiPageResultReader reader,
            LearningField learningFieldToTrain, Profile profile, string displayName)
        {
            // Handles fields bound to a doctype: only looks for learned fields of other doctypes
            // whose doctype fingerprints share text with this one.
            if(reader == null)
                throw new ArgumentNullException("reader");
            if(learningFieldToTrain == null)
                throw new ArgumentNullException("learningFieldToTrain");

            // LearningFieldToTrain is the caller's object, so the status written below is visible
            // to the caller after the call.
            var result = new KeywordCheckResult(displayName)
            {
                MatchingCase = KeywordMatchingCase.NoKeyword,
                LearningFieldToTrain = learningFieldToTrain,
            };
            result.LearningFieldToTrain.KeywordStatus = KeywordStatus.Unknown;
            result.MatchedLearningFields = CheckSameKeywordOnOtherDoctype(result, reader, profile);
            // Any match yields KeywordOnOtherDoctypeFingerprint; otherwise the result keeps
            // NoKeyword with the empty list.
            if (result.MatchedLearningFields.Count > 0)
            {
                result.MatchingCase = KeywordMatchingCase.KeywordOnOtherDoctypeFingerprint;
                return result;
            }
            return result;
        }

        /// <summary>
        /// Check the keyword for the field to be trained.
        /// </summary>
        public KeywordCheckResult DoKeywordCheck(MultiPageResultReader reader, 
            LearningField learningFieldToTrain, Profile profile)
        {
            if(reader == null)
                throw new ArgumentNullException("reader");
            if(learningFieldToTrain == null)
                throw new ArgumentNullException("learningFieldToTrain");

            // field is dereferenced right away, so a field id the service cannot resolve fails
            // here.
            var field = _fieldService.GetField(learningFieldToTrain.FieldId);

            // Completion and training-session services are resolved from the global kernel on
            // every call rather than injected.
            var completionFieldBehaviourService = Kernel.Instance.Get<ICompletionFieldBehaviorService>();
            var settingContainer = completionFieldBehaviourService.GetSettingContainer(field.Id);

            var trainingSession = Kernel.Instance.Get<ITrainingSession>();
            var chosenDoctype = trainingSession.ChosenDoctype;

            DoctypeDisplaySetting fieldDoctypeSetting = null;
            // The display name override applies only when the current training session has a
            // chosen doctype and the field has a setting for it; SingleOrDefault throws if two
            // settings share that DoctypeId.
            if (chosenDoctype != null && settingContainer != null && settingContainer.DoctypeSettings != null)
            {
                var fieldDoctypeId = chosenDoctype.Id;
                fieldDoctypeSetting = settingContainer.DoctypeSettings.SingleOrDefault(x => x.DoctypeId == fieldDoctypeId);
            }

            // Example: field DisplayName "Total" with a setting "Gross total" for the chosen
            // doctype gives a result named "Gross total".
            var displayName = fieldDoctypeSetting == null ? field.DisplayName : fieldDoctypeSetting.DisplayName;

            var result = new KeywordCheckResult(displayName);
            result.MatchingCase = KeywordMatchingCase.NoKeyword;
            result.LearningFieldToTrain = learningFieldToTrain;
            // A DoctypeId above zero routes to the doctype check; the result built just above is
            // discarded and only the display name carries over.
            if (result.LearningFieldToTrain.DoctypeId > 0)
            {
                return DoKeywordCheckDoctype(reader, learningFieldToTrain, profile,  displayName);
            }
            // The status is stored on the caller's learning field; when it comes back NoKeyword it
            // is computed a second time with the same arguments.
            result.LearningFieldToTrain.KeywordStatus = _keywordStatusChecker.CheckKeywordStatus(reader, result.LearningFieldToTrain, field);
            if (result.LearningFieldToTrain.KeywordStatus ==KeywordStatus.NoKeyword)
            {
                result.LearningFieldToTrain.KeywordStatus = _keywordStatusChecker.CheckKeywordStatus(reader, result.LearningFieldToTrain, field);
            }

            // The shifted check runs before the ReceiverRegion test, so its list stays on the
            // result even for that field.
            result.MatchedLearningFields = CheckKeywordAndValueShifted(result, reader, field, learningFieldToTrain);

            // For the field named ReceiverRegion the case is always NoKeyword, whatever the
            // shifted check found.
            if(field.InternalName == "ReceiverRegion")
            {
                result.MatchingCase = KeywordMatchingCase.NoKeyword;
                return result;
            }
            // Cascade order is shifted, similar, different, value shifted, then status; the first
            // non-empty list fixes the case and later checks do not run, so MatchedLearningFields
            // always holds the list of the last check that ran.
            if (result.MatchedLearningFields.Count > 0)
            {
                result.MatchingCase = KeywordMatchingCase.SameKeywordAndValueShifted;
            }
            else
            {
                result.MatchedLearningFields = CheckKeywordSimilar(result, reader, field, learningFieldToTrain);
                if (result.MatchedLearningFields.Count > 0)
                {
                    result.MatchingCase = KeywordMatchingCase.SimilarKeyword;
                }
                else
                {
                    result.MatchedLearningFields = CheckDifferentKeyword(result, reader, field, learningFieldToTrain);

                    if (result.MatchedLearningFields.Count > 0)
                    {
                        result.MatchingCase = KeywordMatchingCase.DifferentKeyword;
                    }
                    else
                    {
                        result.MatchedLearningFields = CheckValueShifted(result, reader, field, learningFieldToTrain);

                        if (result.MatchedLearningFields.Count > 0)
                        {
                            result.MatchingCase = KeywordMatchingCase.ValueShifted;
                        }
                        else
                        {
                            // Only when all four lists are empty: a KeywordOtherPos status becomes
                            // SameKeywordOtherPosition with an empty match list.
                            if (result.LearningFieldToTrain.KeywordStatus == KeywordStatus.KeywordOtherPos)
                            {
                                result.MatchingCase = KeywordMatchingCase.SameKeywordOtherPosition;
                                return result;
                            }

                            //noMatch
                            result.MatchingCase = KeywordMatchingCase.NoKeyword;
                        }
                    }
                }
            }
            return result;
        }

        #region private methods

        /// <summary>
        /// Check for Case 1: Keyword and value of field shifted. 
        /// 
        /// Precondition:
        /// The Field has a keyword.
        /// 
        /// Check Criteria:
        /// - Check if the keyword has changed to an other LearningField position and both Fields are fitting (CheckFitting()).
        /// </summary>
        /// <returns></returns>
        private List<LearningField> CheckKeywordAndValueShifted(KeywordCheckResult result, MultiPageResultReader reader, Field field, LearningField learningFieldToTrain)
        {
            // Candidates are learned fields whose value has the same regex or format as the field
            // being trained.
            var formatService = Kernel.Instance.Get<IFormatService>();
            var sameFieldValueFormatOrRegexFields = _entityCache.LearningFieldCacheManager.GetLearningFieldsSameRegexOrFormatForField(result.LearningFieldToTrain, field
								, formatService);
            
            // A trained field without keyword yields an empty list; the candidate lookup above has
            // already run by then.
            if (String.IsNullOrWhiteSpace(result.LearningFieldToTrain.Keyword))
                return new List<LearningField>();
            else
            {
                var resultList = new List<LearningField>();
                if (sameFieldValueFormatOrRegexFields != null)
                {
					// Region check is resolved once per call and reused for every candidate.
					var learningFieldRegionCheck = Kernel.Instance.Get<ILearningFieldRegionCheck>();
					foreach (var item in sameFieldValueFormatOrRegexFields)
                    {
                        //Identical learningfield -> continue
                        if (item.Id == learningFieldToTrain.Id)
                            continue;

                        //other learningfield has no keyword -> continue
                        if (string.IsNullOrWhiteSpace(item.Keyword))
                        {
                            continue;
                        }
                        // Skips candidates whose keyword is not close enough to the trained
                        // keyword under the configured rules.
                        if(!_learningKeywordSearch.IsKeywordCandidate(item.Keyword, result.LearningFieldToTrain.Keyword, _learningParameterConfiguration))
                        {
                            continue;
                        }

                        // Page numbers start at 1; since the check sits inside the loop, an
                        // invalid page is logged once per remaining candidate.
                        if (result.LearningFieldToTrain.PageNo <= 0)
                        {
                            _log.ErrorFormat("Page {0} is less than 1", result.LearningFieldToTrain.PageNo);
                            continue;
                        }

                        //Check if keyword is search area from other.
                        var readerPage = reader.GetPage(result.LearningFieldToTrain.PageNo);
                        if (readerPage == null)
                        {
                            _log.ErrorFormat("Page {0} not found", result.LearningFieldToTrain.PageNo);
                            continue;
                        }


                        //Check if learning field to train.
                        // 1) is outside the search area for keyword of other field (and vice versa), and ...
                        // 2) region regions intersect (... but last position might be displaced)

                        var fieldOfItem = _fieldService.GetField(item.FieldId);
                        // The trained keyword must lie outside the candidate's keyword search
                        // area, meaning the keyword moved; only then is the value fit tested.
                        if (_learningKeywordSearch.KeywordOutsideSearchArea(item.KeywordRegion, result.LearningFieldToTrain.KeywordRegion, fieldOfItem, readerPage, _learningParameterConfiguration))
                        {
                            // Wraps the trained keyword and value regions as OcrItems with only
                            // Region set, so the region-check methods that take OcrItems can be
                            // used.
                            var resultKeyword = new OcrItem { Region = result.LearningFieldToTrain.KeywordRegion };
							var resultValue = new OcrItem { Region = result.LearningFieldToTrain.ValueRegion };
							// The candidate's field region is shifted relative to the new keyword
							// position, and the trained value must fit into that adjusted region
							// for the candidate to count.
							var adjustedFieldRegion = learningFieldRegionCheck.GetAdjustedFieldRegion(item, resultKeyword);
							if (learningFieldRegionCheck.CheckFitting(adjustedFieldRegion, resultValue, fieldOfItem, null, readerPage, item, _learningParameterConfiguration))
                            {
                                resultList.Add(item);
                            }

                        }
                    }
                }
                return resultList;
            }
        }

        /// <summary>
        /// Check for Case 7: Same keyword on other doctype learningfield for same position or other position.
        /// </summary>
        /// <returns></returns>
        private List<LearningField> CheckSameKeywordOnOtherDoctype(KeywordCheckResult result, MultiPageResultReader reader, Profile profile)
        {
            // Collects, for every doctype field of the profile on a different doctype, the learned
            // fields of that field on the same fingerprint, excluding the field being trained.
            var resultList = new List<LearningField>();
            // Uses a kernel-resolved field service rather than the injected one.
            var profileFields = Kernel.Instance.Get<IFieldService>().GetDoctypeFieldsForProfile(profile);
            foreach (var field in profileFields)
            {
                if(field.DoctypeId != result.LearningFieldToTrain.DoctypeId)
                {
                    var searchLearningField = new LearningField();
                    searchLearningField.FieldId = field.Id;
                    searchLearningField.FingerprintId = result.LearningFieldToTrain.FingerprintId;

                    var learningFieldsSameField = _entityCache.LearningFieldCacheManager.GetLearningFieldsSameField(searchLearningField);
                    if (learningFieldsSameField != null)
                    {
                        resultList.AddRange(learningFieldsSameField.Where(c => c.Id != result.LearningFieldToTrain.Id));
                    }
                }
            }
            var checkedDocumentresultList = new List<LearningField>();
            // The trained field's doctype fingerprint is dereferenced without a null check, so it
            // must be present.
            var itemsToCheck = result.LearningFieldToTrain.DoctypeFingerprint.GetOcrItems();
            if (resultList != null)
            {
                foreach (var learningField in resultList)
                {
                    // Each candidate's doctype fingerprint is loaded; candidates with a missing or
                    // empty fingerprint are dropped.
                    IFingerprint doctypeFingerprint = Kernel.Instance.Get<IFingerprintService>().GetFingerprint(learningField.DoctypeFingerprintId);
                    if (doctypeFingerprint != null)
                    {
                        var doctypeFingerprintOcrItems = doctypeFingerprint.GetOcrItems();
                        if (doctypeFingerprintOcrItems != null && doctypeFingerprintOcrItems.Any())
                        {
                            // A candidate is kept when at least one text of its doctype
                            // fingerprint equals a text of the trained field's fingerprint
                            // exactly; the == comparison is ordinal and case-sensitive, so
                            // "Invoice" matches "Invoice" but not "INVOICE".
                            if (doctypeFingerprintOcrItems.Any(ocrItem => itemsToCheck.Any(c => c.Text == ocrItem.Text))) {
                            checkedDocumentresultList.Add(learningField);
                            }
                        }

                    }
                }
            }

            return checkedDocumentresultList;
        }

        /// <summary>
        /// Check for Case 3: Different keyword with same doctype.
        /// </summary>
        /// <returns></returns>
        private List<LearningField> CheckDifferentKeywordSameDoctypeSameRegion(KeywordCheckResult result, MultiPageResultReader reader, FieldRecognitionType type)
        {
            // Keeps learned fields of the same field and same doctype whose keyword lies inside
            // the search area around the trained keyword.
            var learningFieldsSameField = _entityCache.LearningFieldCacheManager.GetLearningFieldsSameField(result.LearningFieldToTrain);
            List<LearningField> sameDoctypeFingerprintFields = null;
            if (learningFieldsSameField != null)
            {
                sameDoctypeFingerprintFields = learningFieldsSameField.Where(c => c.DoctypeId == result.LearningFieldToTrain.DoctypeId).ToList();
            }
            var differentKeywordList = new List<LearningField>();
            if(sameDoctypeFingerprintFields != null)
            {
                foreach (var learningField in sameDoctypeFingerprintFields)
                {
                    var page = reader.GetPage(result.LearningFieldToTrain.PageNo);
                    var field = _fieldService.GetField(learningField.FieldId);
                    // The negation keeps keywords inside the area; the method below keeps, for the
                    // same inputs, exactly the ones this one drops.
                    if (!_learningKeywordSearch.KeywordOutsideSearchArea(learningField.KeywordRegion,
                            result.LearningFieldToTrain.KeywordRegion, field, page, _learningParameterConfiguration))
                    {

                        differentKeywordList.Add(learningField);
                    }
                }
            }
            return differentKeywordList;
        }

        /// <summary>
        /// Check for Case 4: Different keyword with same doctype.
        /// </summary>
        /// <returns></returns>
        private List<LearningField> CheckDifferentKeywordSameDoctypeOtherRegion(KeywordCheckResult result, MultiPageResultReader reader, FieldRecognitionType type)
        {
            // Same candidate list as above, but keeps learned fields whose keyword lies outside
            // the search area around the trained keyword.
            var learningFieldsSameField = _entityCache.LearningFieldCacheManager.GetLearningFieldsSameField(result.LearningFieldToTrain);
            List<LearningField> sameDoctypeFingerprintFields = null;
            if (learningFieldsSameField != null)
            {
                sameDoctypeFingerprintFields = learningFieldsSameField.Where(c => c.DoctypeId == result.LearningFieldToTrain.DoctypeId).ToList();
            }
            var differentKeywordList = new List<LearningField>();
            if(sameDoctypeFingerprintFields != null)
            {
                foreach (var learningField in sameDoctypeFingerprintFields)
                {
                    var page = reader.GetPage(result.LearningFieldToTrain.PageNo);
                    var field = _fieldService.GetField(learningField.FieldId);
                    if (_learningKeywordSearch.KeywordOutsideSearchArea(learningField.KeywordRegion,
                            result.LearningFieldToTrain.KeywordRegion, field, page, _learningParameterConfiguration))
                    {
                        differentKeywordList.Add(learningField);
                    }
                }
            }
            return differentKeywordList;
        }

        /// <summary>
        /// Check for Case 5b: Similar keyword on other doctype.
        /// </summary>
        /// <returns></returns>
        private List<LearningField> CheckSimilarKeywordOnOtherDoctype(KeywordCheckResult result, MultiPageResultReader reader, FieldRecognitionType type)
        {
            // Keeps learned fields of the same field on other doctypes whose keyword passes the
            // candidate test; no region filter is applied.
            var learningFieldsSameField = _entityCache.LearningFieldCacheManager.GetLearningFieldsSameField(result.LearningFieldToTrain);
            List<LearningField> differentDoctypeFingerprintFields = null;
            if (learningFieldsSameField != null)
            {
                differentDoctypeFingerprintFields = learningFieldsSameField.Where(c => c.DoctypeId != result.LearningFieldToTrain.DoctypeId).ToList();
            }
            var similarKeywordList = new List<LearningField>();
            if (differentDoctypeFingerprintFields != null)
            {
                foreach (var learningField in differentDoctypeFingerprintFields)
                {
                    if (_learningKeywordSearch.IsKeywordCandidate(learningField.Keyword,
                            result.LearningFieldToTrain.Keyword, _learningParameterConfiguration))
                    {
                        var page = reader.GetPage(result.LearningFieldToTrain.PageNo);
                        var field = _fieldService.GetField(learningField.FieldId);
                        similarKeywordList.Add(learningField);
                    }
                }
            }
            return similarKeywordList;
        }

        /// <summary>
        /// Check for Case 5: Similar keyword.
        /// </summary>
        /// <returns></returns>
        private List<LearningField> CheckKeywordSimilar(KeywordCheckResult result, MultiPageResultReader reader, Field type, LearningField learningFieldToTrain)
        {
            // Case 5 candidates are learned fields with the same value regex or format as the
            // trained field.
            var formatService = Kernel.Instance.Get<IFormatService>();
            var sameFieldValueFormatOrRegexFields = _entityCache.LearningFieldCacheManager.GetLearningFieldsSameRegexOrFormatForField(result.LearningFieldToTrain, type
								, formatService);
            var similarKeywordList = new List<LearningField>();
            if (sameFieldValueFormatOrRegexFields != null)
            {
                // Page and field are looked up once; the trained field's own definition sets the
                // search area for every candidate.
                var page = reader.GetPage(result.LearningFieldToTrain.PageNo);
                var field = _fieldService.GetField(result.LearningFieldToTrain.FieldId);
                foreach (var item in sameFieldValueFormatOrRegexFields)
                {
                    //Identical learningfield -> continue
                    if (item.Id == learningFieldToTrain.Id)
                        continue;

                    // Keeps keywords similar at the fixed level 40 but not string-equal; Equals is
                    // ordinal, so "INVOICE" versus "Invoice" counts as different and can land
                    // here, while an identical keyword does not.
                    if (_learningKeywordSearch.KeywordIsSimilar(item.Keyword,
                            result.LearningFieldToTrain.Keyword, 40) && !item.Keyword.Equals(result.LearningFieldToTrain.Keyword))
                    {
                        // The similar keyword must also lie inside the search area around the
                        // trained keyword.
                        if (!_learningKeywordSearch.KeywordOutsideSearchArea(item.KeywordRegion,
                            result.LearningFieldToTrain.KeywordRegion, field, page, _learningParameterConfiguration))
                            similarKeywordList.Add(item);
                    }
                }
            }

            return similarKeywordList;
        }

        /// <summary>
        /// Finds learned fields with the same value format or regex whose keyword is not similar to
        /// the trained one but whose value sits inside the trained value's search area; a missing
        /// page or field gives an empty list.
        /// </summary>
        private List<LearningField> CheckDifferentKeyword(KeywordCheckResult result, MultiPageResultReader reader, Field type, LearningField learningFieldToTrain)
        {
            var formatService = Kernel.Instance.Get<IFormatService>();
			var sameFieldValueFormatOrRegexFields = _entityCache.LearningFieldCacheManager.GetLearningFieldsSameRegexOrFormatForField(result.LearningFieldToTrain, type, formatService);
            var differentKeywordList = new List<LearningField>();
            var page = reader.GetPage(result.LearningFieldToTrain.PageNo);
            var field = _fieldService.GetField(result.LearningFieldToTrain.FieldId);

            if (sameFieldValueFormatOrRegexFields != null && page != null && field != null)
            {
                foreach (var item in sameFieldValueFormatOrRegexFields)
                {
                    //Identical learningfield -> continue
                    if (item.Id == learningFieldToTrain.Id)
                        continue;

                    //other learningfield has no keyword -> continue
                    if (string.IsNullOrWhiteSpace(item.Keyword))
                    {
                        continue;
                    }
                    // An exception on one candidate is logged and that candidate is skipped.
                    try
                    {
                        if (!_learningKeywordSearch.KeywordIsSimilar(item.Keyword,
                            result.LearningFieldToTrain.Keyword, 40))
                        {
                            // The value position is tested with the field area tester, not the
                            // keyword search area.
                            if (!_fieldAreaTester.FieldOutsideSearchArea(item.ValueRegion, result.LearningFieldToTrain.ValueRegion, _learningParameterConfiguration, page, field))
                                differentKeywordList.Add(item);
                        }
                    }
                    catch (Exception exception)
                    {
                        _log.Error(exception);
                        // Ignore errrors caused by user input e.g. # as regex
                    }
                }
            }

            return differentKeywordList;
        }

        /// <summary>
        /// Check for Case 6: Value shifted.
        /// The other learningfield has a matching keyword inside the keyword search area,
        /// but its value lies outside the value search area.
        /// </summary>
        /// <returns></returns>
        private List<LearningField> CheckValueShifted(KeywordCheckResult result, MultiPageResultReader reader, Field type, LearningField learningFieldToTrain)
        {
            // Case 6 requires all three: keyword candidate, keyword inside the keyword search
            // area, value outside the value search area.
            var formatService = Kernel.Instance.Get<IFormatService>();
			var sameFieldValueFormatOrRegexFields = _entityCache.LearningFieldCacheManager.GetLearningFieldsSameRegexOrFormatForField(result.LearningFieldToTrain, type
								, formatService);
            var resultList = new List<LearningField>();
            if (sameFieldValueFormatOrRegexFields != null)
            {
                var page = reader.GetPage(result.LearningFieldToTrain.PageNo);
                var field = _fieldService.GetField(result.LearningFieldToTrain.FieldId);

                // A missing page or field yields an empty list without logging, unlike the shifted
                // check.
                if (page != null && field != null)
                {
                    foreach (var item in sameFieldValueFormatOrRegexFields)
                    {
                        //Identical learningfield -> continue
                        if (item.Id == learningFieldToTrain.Id)
                            continue;

                        //other learningfield has no keyword -> continue
                        if (string.IsNullOrWhiteSpace(item.Keyword))
                        {
                            continue;
                        }
                        try
                        {
                            if (_learningKeywordSearch.IsKeywordCandidate(item.Keyword, result.LearningFieldToTrain.Keyword, _learningParameterConfiguration))
                            {
                                if (!_learningKeywordSearch.KeywordOutsideSearchArea(item.KeywordRegion,
                                result.LearningFieldToTrain.KeywordRegion, field, page, _learningParameterConfiguration))
                                {
                                    // Opposite of the different-keyword check: here the value must
                                    // lie outside the search area.
                                    if (_fieldAreaTester.FieldOutsideSearchArea(item.ValueRegion, result.LearningFieldToTrain.ValueRegion, _learningParameterConfiguration, page, field))
                                        resultList.Add(item);
                                }
                            }
                        }
                        catch (Exception exception)
                        {
                            _log.Error(exception);
                            // Ignore errrors caused by user input e.g. # as regex
                        }
                    }
                }
            }
            // Empty when no candidate meets all three conditions, which lets DoKeywordCheck fall
            // through to the keyword status.
            return resultList;
        }
        #endregion
    }
}
