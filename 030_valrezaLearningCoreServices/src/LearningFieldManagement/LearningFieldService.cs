/*
 * Stores, loads, releases and deletes learned field rules, and uses them to recognize field values
 * and document types on one OCR-read page. Recognize is the entry point: doctype rules go to
 * RecognizeDoctype, which searches each keyword combination of the rule's fingerprint through
 * GetKeyword and builds a result from the hits. Other rules find their keyword through GetKeyword
 * and their value through GetValue. Most data methods open a unit of work, call
 * ILearningFieldRepository, commit, and log and rethrow on failure. Insert, UpdateLearningField
 * and Delete keep the doctype fingerprint, the attached formats and the shared
 * EntityCache.LearningFieldCacheManager in step with the stored rule row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Training;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Core.IServices.TimeLog;
using valreza.Learning.Core.Services.Keyword.KeywordRecognition;
using valreza.Learning.Core.Services.TimeLog;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.QA;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.TimeLog;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.Recognition;
using Ninject;
using Field = valreza.Learning.Domain.Entities.Recognition.Field;
using Client = valreza.Learning.Domain.Entities.Addresses.Clients.Client;

namespace valreza.Learning.Core.Services.LearningFieldManagement
{
    /// <summary>
    /// Service of the LEARNING fields.
    /// </summary>
    public class LearningFieldService : valreza.Learning.Core.ServiceBase.ServiceBase, ILearningFieldService
    {
        /// <summary>
        /// One static logger shared by all instances; almost every catch block in the class logs
        /// the exception here before rethrowing it.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(LearningFieldService));

        /// <summary>
        /// Recognizes a data field for a given page result element.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="profile"></param>
        /// <param name="learningField"></param>
        /// <param name="enlargeCompleteImage"></param>
        /// <returns></returns>
        public RecognitionResult RecognizeDoctype(SinglePageResultReader reader, Profile profile, LearningField learningField, bool enlargeCompleteImage)
        {
            // Searches the page for every keyword combination of the rule's doctype fingerprint.
            // It returns a full-validity doctype result only when at least one combination is
            // found and at least MustMatchCount are found. Otherwise it returns null. It also
            // returns null, with only a warning, when the rule's doctype is not on the profile.
            RecognitionResult recognitionResult;
            OcrItem keywordItem = null;
            // A rule whose doctype is not assigned to the profile is skipped rather than thrown,
            // so recognition of the remaining rules can go on.
            if (!profile.DoctypeIds.Contains(learningField.DoctypeId))
            {
                _log.Warn($"There are existing DoctypeRules for {learningField.DoctypeId} but Doctype is not on Profile.");
                return null;
            }

            // One unit of work covers the field, doctype and fingerprint lookups; every early
            // return inside it commits before leaving.
            using (IUnitOfWork uof = CreateUnitOfWork())
            {
                IFieldService fieldService = ServiceFactory.Get<IFieldService>(uof);
                Field doctypeField = fieldService.GetField(learningField.FieldId);


                // Only a field flagged as a doctype field may carry a doctype rule. Otherwise this
                // throws, and the unit of work is disposed without a commit.
                if (!doctypeField.IsDoctypeField)
                {
                    string errorMessage = $"Das Feld '{doctypeField}' ist kein Dokumenttyp-Feld";
                    throw new OperationCanceledException(errorMessage);
                }

                IDoctypeService doctypeService = ServiceFactory.Get<IDoctypeService>(uof);
                Doctype doctype = doctypeService.GetDoctype(doctypeField.DoctypeId);

                // Loads the fingerprint lazily by DoctypeFingerprintId and stores it on the rule
                // object, so later calls with the same object skip the lookup.
                if (learningField.DoctypeFingerprint == null)
                {
                    IFingerprintService fingerprintService = ServiceFactory.Get<IFingerprintService>(uof);
                    learningField.DoctypeFingerprint = fingerprintService.GetFingerprint(learningField.DoctypeFingerprintId);
                }
                // The as-cast yields null for any other IFingerprint implementation. In that case
                // the loop is skipped, keywordItem stays null, and the method returns null further
                // down.
                var fingerPrint = learningField.DoctypeFingerprint as Fingerprint;
                var keywordItems = new List<OcrItem>();
                int counter = 0;

                if (null != fingerPrint)
                {
                    // Keyword and KeywordRegion on the caller's rule object are overwritten for
                    // each combination. After the loop they hold the values of the last
                    // combination tried.
                    learningField.Keyword = string.Empty;

                    var orderedCombinations = fingerPrint.Combinations.OrderBy(x => x.Line).ThenBy(x => x.Region.Left).ToArray();
                    foreach (var combination in orderedCombinations)
                    {
                        // GetKeyword reads the keyword and its region from the rule object, which
                        // is why each combination is copied onto it before the search.
                        learningField.Keyword = combination.Keyword;
                        learningField.KeywordRegion = combination.Region;

                        // Client.NonClientId is passed, so tax-rate pairs for amount fields are
                        // not resolved for a specific client here.
                        keywordItem = GetKeyword(reader, profile, learningField, Client.NonClientId, enlargeCompleteImage);
                        if (null != keywordItem)
                        {
                            // The searched keyword is lower-cased, stripped of spaces and passed
                            // through TrimSpecialChars; for instance "Invoice No" becomes
                            // "invoiceno" before the trim. The found text on the next line is only
                            // lower-cased and stripped of spaces.
                            string normalizedKeywordToSearch = combination.Keyword.ToLower().Replace(" ", "").TrimSpecialChars();
                            if (keywordItem.Text.ToLower().Replace(" ", "") != normalizedKeywordToSearch)
                            {
                                // When the found item's text differs from the keyword, for example
                                // a whole line that contains it, its inner items are searched for
                                // an exact normalized match. The longest matching text wins. If
                                // none matches, the outer item is kept.
                                List<OcrItem> innerOcrItem = keywordItem.InnerItems.Where(x => (x.Text.ToLower().Replace(" ", "").TrimSpecialChars() == normalizedKeywordToSearch)).ToList();
                                if (innerOcrItem.Any())
                                {
                                    keywordItem = innerOcrItem.OrderByDescending(x => x.Text.Length).FirstOrDefault();
                                }
                            }
                        }

                        // A combination that is not found is skipped and does not stop the loop,
                        // so counter always equals keywordItems.Count.
                        if (null != keywordItem)
                        {
                            ++counter;

                            // store the item to keep the most readable one
                            keywordItems.Add(keywordItem);
                        }
                    }

                    // No combination found at all: the unit of work is committed and the rule
                    // gives no result.
                    if (counter == 0)
                    {
                        uof.Commit();
                        return null;
                    }

                    // Too few hits for the fingerprint's threshold also give no result. For
                    // example, with MustMatchCount 3 and only 2 of 4 combinations found, null is
                    // returned.
                    if (counter < fingerPrint.MustMatchCount)
                    {
                        uof.Commit();
                        return null;
                    }

                    // A single hit is used as it is; several hits are merged into one item whose
                    // text and region span all of them.
                    keywordItem = keywordItems.First();
                    if (keywordItems.Count > 1)
                    {
                        // only if more than one match: use the most readable one and create a combined keyword
                        keywordItem = CreateCombinedKeywordItem(keywordItems);
                    }
                }

                // Only reached with null when no concrete fingerprint was available, because the
                // fingerprint branch either returns early or leaves a non-null item here.
                if (null == keywordItem)
                {
                    uof.Commit();
                    return null;
                }

                // The result lists one RegionKeywordCombination per hit, in reading order. Each
                // entry carries the OCR text actually found, not the fingerprint's stored keyword.
                recognitionResult = new RecognitionResult();
                recognitionResult.DoctypeFingerprintResult = new DoctypeFingerprintResult();
                recognitionResult.DoctypeFingerprintResult.FingerprintFingerprintId = learningField.DoctypeFingerprintId;
                recognitionResult.DoctypeFingerprintResult.Combinations = new List<RegionKeywordCombination>();
                foreach (var keywordItem1 in keywordItems)
                {
                    RegionKeywordCombination combination = new RegionKeywordCombination();
                    combination.RelatedItem = keywordItem1;
                    combination.Region = keywordItem1.Region;
                    combination.Keyword = keywordItem1.Text;
                    combination.Page = keywordItem1.Page;
                    combination.Line = keywordItem1.Line;

                    recognitionResult.DoctypeFingerprintResult.Combinations.Add(combination);
                }
                // Name and ids come from the doctype, while the keyword text and region come from
                // the single or combined keyword item.
                recognitionResult.Page = keywordItem.Page;
                recognitionResult.LinkedOcrItem = keywordItem;
                recognitionResult.Text = doctype.Name;
                recognitionResult.DoctypeId = doctype.Id;
                recognitionResult.InternalValue = doctype.Id;
                // Learned doctype matches are marked relevant and fully matching, and valid both
                // before and after merge.
                recognitionResult.Validity = new ValidityContainer(ValidityState.Relevant, ValiditySource.Learning, MatchingValidity.Full);
                recognitionResult.FieldId = learningField.FieldId;
                recognitionResult.FieldName = "Dokumenttyp";
                recognitionResult.InternalNameOfField = "Doctype";
                recognitionResult.InternalFieldName = "Doctype";
                recognitionResult.LinkedKeywordItem = keywordItem;
                recognitionResult.Page = reader.Page;
                recognitionResult.RecognitionType = RecognitionType.DoctypeMatch;
                recognitionResult.ValidBeforeMerge = true;
                recognitionResult.Exported = false;
                recognitionResult.Keyword = keywordItem.Text;
                recognitionResult.KeywordRegion = keywordItem.Region;
                recognitionResult.OriginalText = keywordItem.Text;
                recognitionResult.RecognitionDate = DateTime.Now;
                recognitionResult.ValidAfterMerge = true;

                // The recognition source follows the rule's table type, and SetLearningRelatedId
                // links the result back to the rule that produced it.
                recognitionResult.RecognitionSource = learningField.TableType.ConvertToRecognitionSource();
                recognitionResult.SetLearningRelatedId(learningField.Id);

                uof.Commit();
            }

            return recognitionResult;
        }

        private static OcrItem CreateCombinedKeywordItem(List<OcrItem> matchedItems)
        {
            OcrItem combinedKeywordItem = matchedItems.OrderBy(x => x.Line).ThenBy(x => x.Region.Left).FirstOrDefault();
            try
            {
                OcrItem combinedOcrItems = combinedKeywordItem.CloneWithoutInnerItemClones();
                // The text is cleared so that the first item is taken as it is and only later
                // items get a leading space.
                combinedOcrItems.Text = string.Empty;
                foreach (OcrItem matchedItem in matchedItems.OrderBy(x => x.Line).ThenBy(x => x.Region.Left))
                {
                    if (string.IsNullOrWhiteSpace(combinedOcrItems.Text))
                    {
                        combinedOcrItems.Text = matchedItem.Text;
                    }
                    else
                    {
                        combinedOcrItems.Text = combinedOcrItems.Text + " " + matchedItem.Text;
                    }

                    // An empty region is replaced by the item's region, and a non-empty one is
                    // widened to cover it.
                    if (combinedOcrItems.Region.IsEmpty)
                    {
                        combinedOcrItems.Region = matchedItem.Region;
                    }
                    else
                    {
                        combinedOcrItems.Region = combinedOcrItems.Region.JoinRegion(matchedItem.Region);
                    }

                    // The page is overwritten on each pass, so the merged item ends up with the
                    // page of the last item in reading order.
                    combinedOcrItems.Page = matchedItem.Page;
                }

                combinedKeywordItem = combinedOcrItems;
            }
            catch (Exception e1)
            {
                _log.Error(e1);
            }

            return combinedKeywordItem;
        }

        /// <inheritdoc />
        public RecognitionResult Recognize(SinglePageResultReader reader, Profile profile, LearningField learningField, int clientId, bool enlargeCompleteImage)
        {
            // A null reader is rejected, and so is an unsaved rule (Id of 0 or less), because
            // results are linked back by rule id. Doctype rules ignore clientId. For other rules
            // the keyword item is handed to GetValue even when no keyword was found.
            if (null == reader) throw new ArgumentNullException("reader");
            if (learningField.Id <= 0) throw new InvalidOperationException("The field has not been filled");

            if (learningField.IsDoctype)
            {
                return RecognizeDoctype(reader, profile, learningField, enlargeCompleteImage);
            }
            OcrItem keywordItem = GetKeyword(reader, profile, learningField, clientId, enlargeCompleteImage);
            return GetValue(keywordItem, reader, learningField, clientId);
        }

        /// <inheritdoc />
        public OcrItem GetKeyword(SinglePageResultReader reader, Profile profile, LearningField learningField, int clientId, bool enlargeCompleteImage)
        {
            // Returns null without touching the database when the rule has no keyword (null, empty
            // or whitespace). Otherwise it searches with the default parameters first. Only if
            // that finds nothing and enlargeCompleteImage is set does it search again with the
            // enlarged defaults.
            OcrItem keywordItem = null;
            if (!string.IsNullOrWhiteSpace(learningField.Keyword))
            {
                using (IUnitOfWork uof = CreateUnitOfWork())
                {
                    IFieldService fieldService = ServiceFactory.Get<IFieldService>(uof);
                    Field field = fieldService.GetField(learningField.FieldId);

                    // The searcher is resolved from the IoC kernel, not from the unit of work. The
                    // service passes itself to the searcher as the last-but-one argument.
                    ILearningKeywordSearch keywordSearcher = IoC_Kernel.Kernel.Instance.Get<ILearningKeywordSearch>();
                    LearningParameterConfiguration defaultParameters = LearningParameterConfigurationFactory.GetDefaultParameters(false);
                    // Only amount-type fields get tax-rate pairs added to the search parameters.
                    if (field.IsAmountType())
                    {
                        UpdateByProfileAndClient(defaultParameters, profile, clientId);
                    }
                    keywordItem = keywordSearcher.GetKeyword(reader, learningField, field, this, defaultParameters);
                    if (keywordItem == null && enlargeCompleteImage)
                    {
                        // The enlarged configuration is a new object, so it needs its own tax-rate
                        // update before the second search.
                        LearningParameterConfiguration larger = LearningParameterConfigurationFactory.GetDefaultParameters(true);
                        if (field.IsAmountType())
                        {
                            UpdateByProfileAndClient(larger, profile, clientId);
                        }
                        keywordItem = keywordSearcher.GetKeyword(reader, learningField, field, this, larger);
                    }

                    // The unit of work is committed whether or not a keyword was found.
                    uof.Commit();
                }
            }

            return keywordItem;
        }

        /// <summary>
        /// Replaces the configuration's TaxRatePairs with the pairs resolved for the profile and
        /// client. With a null profile the configuration is left as it was, with no tax-rate pairs
        /// set.
        /// </summary>
        private void UpdateByProfileAndClient(LearningParameterConfiguration learningParameterConfiguration, Profile profile, int clientId)
        {
            if (null != profile)
            {
                var taxRateService = IoC_Kernel.Kernel.Instance.Get<ITaxRateService>();
                TaxRateContainer taxRateContainer = taxRateService.GetTaxRateContainer(profile, clientId);
                learningParameterConfiguration.TaxRatePairs = taxRateContainer.GetTaxRatePairs();
            }
        }

        /// <summary>
        /// Recognizes the value for a keyword for a page element at a given keyword region.
        /// </summary>
        /// <param name="keywordItem"></param>
        /// <param name="reader"></param>
        /// <param name="learningField"></param>
        /// <param name="clientId"></param>
        /// <returns></returns>
        public RecognitionResult GetValue(OcrItem keywordItem, SinglePageResultReader reader, LearningField learningField, int clientId)
        {
            // Runs without a unit of work of its own. It uses fresh non-enlarged default
            // parameters with no tax-rate pairs, and tags a found result with the rule's id; null
            // is passed through unchanged.
            IFieldService fieldService = ServiceFactory.Get<IFieldService>();
            Field field = fieldService.GetField(learningField.FieldId);
            LearningParameterConfiguration parameterConfiguration = LearningParameterConfigurationFactory.GetDefaultParameters(false);

            LearningValueSearch valueSearch = new LearningValueSearch(learningField, keywordItem, reader, field, parameterConfiguration);
            RecognitionResult recognizedValue = valueSearch.GetFieldValue(clientId);
            if (null != recognizedValue)
            {
                recognizedValue.LearningFieldId = learningField.Id;
            }

            return recognizedValue;
        }

        /// <inheritdoc />
        public void DeleteLearningFieldsForFingerprint(int fingerprintId, int fieldId)
        {
            // Deletes only supplier-table rules for the fingerprint and field. For each rule it
            // first removes the cache field of the rule's file, then calls Delete, which opens its
            // own unit of work. Errors are logged and rethrown.
            if (fingerprintId <= 0) throw new ArgumentNullException("fingerprintId");
            if (fieldId <= 0) throw new ArgumentNullException("fieldId");

            try
            {
                using (IUnitOfWork uof = CreateUnitOfWork())
                {
                    ILearningFieldRepository learningFiledRepository = RepositoryFactory.Get<ILearningFieldRepository>(uof);
                    List<LearningField> learningFields = learningFiledRepository.GetAllLearningFields(fingerprintId, fieldId, FieldtableType.Supplier);
                    foreach (LearningField learningField in learningFields)
                    {
                        learningFiledRepository.DeleteCacheField(learningField.FileId, fieldId);
                        Delete(learningField);
                    }

                    uof.Commit();
                }
            }
            catch (Exception e1)
            {
                _log.Error(e1);
                throw;
            }
        }

        /// <inheritdoc />
        public void DeleteNotReleasedLearningFields()
        {
            try
            {
                using (IUnitOfWork uof = CreateUnitOfWork())
                {
                    ILearningFieldRepository learningFiledRepository = RepositoryFactory.Get<ILearningFieldRepository>(uof);
                    List<LearningField> learningFieldsToDelete = learningFiledRepository.GetNotReleasedLearningFields();
                    foreach (LearningField learningField in learningFieldsToDelete)
                    {
                        // Delete and CreateDbContentContainer choose the table, the result cleanup
                        // and the format link by TableType, and any type other than Cloud or
                        // Supplier throws there. Setting Supplier here fixes the table that
                        // unreleased rules are removed from.
                        learningField.TableType = FieldtableType.Supplier;
                        Delete(learningField);
                    }

                    uof.Commit();
                }
            }
            catch (Exception e1)
            {
                _log.Error(e1);
                throw;
            }
        }

        /// <inheritdoc />
        public void CreateNewLearningFieldRelease(int releaseId, List<int> fingerprintIds, out List<LearningField> fieldsToRelease)
        {
            // Gathers unreleased rules from both the regular and the cloud query and keeps those
            // whose FingerprintId is in fingerprintIds. It marks them released under releaseId in
            // one repository call. The out list holds exactly the rules selected, and is empty
            // when none matched.
            if (releaseId <= 0) throw new ArgumentException("releaseId");
            try
            {
                using (IUnitOfWork uof = CreateUnitOfWork())
                {
                    ILearningFieldRepository learningFiledRepository = RepositoryFactory.Get<ILearningFieldRepository>(uof);
                    IFileService fileService = ServiceFactory.Get<IFileService>(uof);
                    fieldsToRelease = new List<LearningField>();

                    List<LearningField> learningFieldsToRelease = learningFiledRepository.GetNotReleasedLearningFields();
                    List<LearningField> cloudfieldsToRelease = learningFiledRepository.GetNotReleasedLearningFieldsCloud();
                    learningFieldsToRelease.AddRange(cloudfieldsToRelease);
                    // fingerprintIds is only read when at least one unreleased rule exists.
                    if (learningFieldsToRelease.Count > 0)
                    {
                        foreach (LearningField learningField in learningFieldsToRelease)
                        {
                            if (fingerprintIds.Contains(learningField.FingerprintId))
                            {
                                fieldsToRelease.Add(learningField);
                            }
                        }

                        // The repository release call is skipped when no rule matched, but the
                        // unit of work is still committed.
                        if (fieldsToRelease.Count > 0)
                        {
                            learningFiledRepository.ReleaseLearningFields(fieldsToRelease, true, releaseId);
                        }
                    }

                    uof.Commit();
                }
            }
            catch (Exception e1)
            {
                _log.Error(e1);
                throw;
            }
        }

        /// <inheritdoc />
        public Dictionary<int, List<LearningField>> GetLearningFieldsForRecognition(int fingerprintId, FieldtableType tableType, bool allLearningFields)
        {
            try
            {
                // The argument check sits inside the try, so a bad id is also logged before it
                // propagates.
                if (fingerprintId <= 0) throw new ArgumentNullException("fingerprintId");

                List<LearningField> lfs;
                using (IUnitOfWork uof = CreateUnitOfWork())
                {
                    ILearningFieldRepository learningFieldRepository = RepositoryFactory.Get<ILearningFieldRepository>(uof);
                    // allLearningFields picks the repository's "all" query instead of the default
                    // one for the fingerprint and table.
                    lfs = allLearningFields ? learningFieldRepository.GetAllLearningFields(fingerprintId, tableType) : learningFieldRepository.GetLearningFields(fingerprintId, tableType);

                    // Groups rules by FieldId, keeping repository order within each list. For
                    // example, rules a, b, c with FieldIds 5, 7, 5 give {5: [a, c], 7: [b]}.
                    Dictionary<int, List<LearningField>> dict = new Dictionary<int, List<LearningField>>();
                    foreach (LearningField lf in lfs)
                    {
                        if (!dict.ContainsKey(lf.FieldId)) dict.Add(lf.FieldId, new List<LearningField>());
                        dict[lf.FieldId].Add(lf);
                    }

                    uof.Commit();
                    return dict;
                }
            }
            catch (Exception e1)
            {
                _log.Error(e1);
                throw;
            }
        }

        /// <inheritdoc />
        public List<LearningField> GetLearningFieldsForRecognitionByFieldId(int fieldId, FieldtableType tableType, bool fromLearningTool)
        {
            try
            {
                if (fieldId <= 0) throw new ArgumentNullException("fieldId");
                using (IUnitOfWork uof = CreateUnitOfWork())
                {
                    ILearningFieldRepository learningFieldRepository = RepositoryFactory.Get<ILearningFieldRepository>(uof);
                    List<LearningField> lfs;
                    // Calls from the learning tool use the repository's "all" query; other callers
                    // use the default query for the field and table.
                    if (fromLearningTool)
                        lfs = learningFieldRepository.GetAllLearningFieldsByFieldId(fieldId, tableType);
                    else
                        lfs = learningFieldRepository.GetLearningFieldsByFieldId(fieldId, tableType);
                    uof.Commit();
                    return lfs;
                }
            }
            catch (Exception e1)
            {
                _log.Error(e1);
                throw;
            }
        }

        /// <inheritdoc />
        public void DeleteFieldTableFields(int fieldId)
        {
            // Removes every rule row of the given field through one repository call. A failure is
            // logged only as a warning and is not rethrown, so callers cannot tell that it failed.
            if (fieldId <= 0) throw new ArgumentNullException("fieldId");

            try
            {
                using (IUnitOfWork uof = CreateUnitOfWork())
                {
                    ILearningFieldRepository learningFieldRepository = RepositoryFactory.Get<ILearningFieldRepository>(uof);
                    learningFieldRepository.DeleteFieldTableFields(fieldId);
                    uof.Commit();
                }
            }
            catch (Exception e1)
            {
                _log.Warn(e1);
            }
        }

        /// <inheritdoc />
        public List<LearningField> GetAllLearningFields(FieldtableType tableType)
        {
            try
            {
                using (IUnitOfWork uof = CreateUnitOfWork())
                {
                    ILearningFieldRepository learningFieldRepository = RepositoryFactory.Get<ILearningFieldRepository>(uof);
                    List<LearningField> lf = learningFieldRepository.GetAllLearningFields(tableType);
                    uof.Commit();
                    return lf;
                }
            }
            catch (Exception e1)
            {
                _log.Error(e1);
                throw;
            }
        }

        /// <inheritdoc />
        public int GetCountOfLearningFields(FieldtableType tableType, int fieldId)
        {
            // Unlike most methods here it has no catch block, so repository errors propagate
            // without being logged.
            using (IUnitOfWork uof = CreateUnitOfWork())
            {
                ILearningFieldRepository learningFieldRepository = RepositoryFactory.Get<ILearningFieldRepository>(uof);
                var count = learningFieldRepository.GetCountOfLearningFields(tableType, fieldId);
                uof.Commit();
                return count;
            }
        }

        /// <inheritdoc />
        public int GetCountOfLearningFieldsForFile(FieldtableType tableType, int fileId)
        {
            // Same pattern as the field count, keyed by file: no catch block, and the count is
            // returned after the commit.
            using (IUnitOfWork uof = CreateUnitOfWork())
            {
                ILearningFieldRepository learningFieldRepository = RepositoryFactory.Get<ILearningFieldRepository>(uof);
                var count = learningFieldRepository.GetCountOfLearningFieldsForFile(tableType, fileId);
                uof.Commit();
                return count;
            }
        }

        /// <inheritdoc />
        public List<LearningField> GetAllLearningFields(FieldtableType tableType, int fieldId)
        {
            try
            {
                using (IUnitOfWork uof = CreateUnitOfWork())
                {
                    ILearningFieldRepository learningFieldRepository = RepositoryFactory.Get<ILearningFieldRepository>(uof);
                    // Pass-through to the repository's "all" query for one table type and field.
                    List<LearningField> lf = learningFieldRepository.GetAllLearningFields(tableType, fieldId);
                    uof.Commit();
                    return lf;
                }
            }
            catch (Exception e1)
            {
                _log.Error(e1);
                throw;
            }
        }

        /// <inheritdoc />
        public List<LearningField> GetLearningFields(FieldtableType tableType)
        {
            try
            {
                using (IUnitOfWork uof = CreateUnitOfWork())
                {
                    ILearningFieldRepository learningFieldRepository = RepositoryFactory.Get<ILearningFieldRepository>(uof);
                    // Pass-through to the repository's default query for a whole table type.
                    List<LearningField> lf = learningFieldRepository.GetLearningFields(tableType);
                    uof.Commit();
                    return lf;
                }
            }
            catch (Exception e1)
            {
                _log.Error(e1);
                throw;
            }
        }

        /// <inheritdoc />
        public List<LearningField> GetLearningFields(int fingerprintId, FieldtableType tableType)
        {
            // A fingerprint id of 0 or less is rejected before any unit of work is opened.
            if (fingerprintId <= 0) throw new ArgumentNullException("fingerprintId");

            try
            {
                using (IUnitOfWork uof = CreateUnitOfWork())
                {
                    ILearningFieldRepository learningFieldRepository = RepositoryFactory.Get<ILearningFieldRepository>(uof);
                    List<LearningField> lf = learningFieldRepository.GetLearningFields(fingerprintId, tableType);
                    uof.Commit();
                    return lf;
                }
            }
            catch (Exception e1)
            {
                _log.Error(e1);
                throw;
            }
        }

        /// <inheritdoc />
        public List<LearningField> GetAllLearningFields(int fingerprintId, FieldtableType tableType)
        {
            try
            {
                using (IUnitOfWork uof = CreateUnitOfWork())
                {
                    ILearningFieldRepository learningFieldRepository = RepositoryFactory.Get<ILearningFieldRepository>(uof);
                    // Pass-through to the "all" query for a fingerprint; LoadLearningFieldCache
                    // uses it to fill the cache.
                    List<LearningField> lf = learningFieldRepository.GetAllLearningFields(fingerprintId, tableType);
                    uof.Commit();
                    return lf;
                }
            }
            catch (Exception e1)
            {
                _log.Error(e1);
                throw;
            }
        }

        /// <inheritdoc />
        public List<LearningField> GetLearningFields(int fingerprintId, int fieldId, FieldtableType tableType)
        {
            // Defaults to the default query; the learning-tool variant below switches to the "all"
            // query.
            return GetLearningFields(fingerprintId, fieldId, tableType, false);
        }

        /// <inheritdoc />
        public List<LearningField> GetLearningFields(int fingerprintId, int fieldId, FieldtableType tableType, bool fromLearningTool)
        {
            try
            {
                using (IUnitOfWork uof = CreateUnitOfWork())
                {
                    ILearningFieldRepository learningFieldRepository = RepositoryFactory.Get<ILearningFieldRepository>(uof);
                    List<LearningField> lf;
                    // The fromLearningTool flag chooses between the default and the "all"
                    // repository query, as in the field-id lookup above.
                    if (fromLearningTool == false)
                    {
                        lf = learningFieldRepository.GetLearningFields(fingerprintId, fieldId, tableType);
                    }
                    else
                    {
                        lf = learningFieldRepository.GetAllLearningFields(fingerprintId, fieldId, tableType);
                    }

                    uof.Commit();
                    return lf;
                }
            }
            catch (Exception e1)
            {
                _log.Error(e1);
                throw;
            }
        }

        /// <inheritdoc />
        public List<LearningField> GetAllLearningFields(int fingerprintId, int fieldId, FieldtableType tableType)
        {
            try
            {
                using (IUnitOfWork uof = CreateUnitOfWork())
                {
                    ILearningFieldRepository learningFieldRepository = RepositoryFactory.Get<ILearningFieldRepository>(uof);
                    // Pass-through to the "all" query narrowed to one fingerprint, field and
                    // table.
                    List<LearningField> lf = learningFieldRepository.GetAllLearningFields(fingerprintId, fieldId, tableType);
                    uof.Commit();
                    return lf;
                }
            }
            catch (Exception e1)
            {
                _log.Error(e1);
                throw;
            }
        }

        /// <inheritdoc />
        public List<LearningField> GetLearningFieldsByFile(int fileId, FieldtableType tableType)
        {
            try
            {
                using (IUnitOfWork uof = CreateUnitOfWork())
                {
                    ILearningFieldRepository learningFieldRepository = RepositoryFactory.Get<ILearningFieldRepository>(uof);
                    // Pass-through to the default query for every rule learned on one file.
                    List<LearningField> lf = learningFieldRepository.GetLearningFieldsByFile(fileId, tableType);
                    uof.Commit();
                    return lf;
                }
            }
            catch (Exception e1)
            {
                _log.Error(e1);
                throw;
            }
        }

        /// <inheritdoc />
        public List<LearningField> GetAllLearningFieldsByFile(int fileId, FieldtableType tableType)
        {
            try
            {
                using (IUnitOfWork uof = CreateUnitOfWork())
                {
                    ILearningFieldRepository learningFieldRepository = RepositoryFactory.Get<ILearningFieldRepository>(uof);
                    // Pass-through to the "all" query for every rule learned on one file.
                    List<LearningField> lf = learningFieldRepository.GetAllLearningFieldsByFile(fileId, tableType);
                    uof.Commit();
                    return lf;
                }
            }
            catch (Exception e1)
            {
                _log.Error(e1);
                throw;
            }
        }

        /// <inheritdoc />
        public List<int> GetLearningFieldIds(int fieldId)
        {
            // Returns the repository's rule ids for the field; an id of 0 or less is rejected
            // first.
            if (fieldId <= 0) throw new ArgumentNullException("fieldId");

            try
            {
                using (IUnitOfWork uof = CreateUnitOfWork())
                {
                    ILearningFieldRepository learningFieldRepository = RepositoryFactory.Get<ILearningFieldRepository>(uof);
                    List<int> fieldIds = learningFieldRepository.GetLearningFieldIds(fieldId);
                    uof.Commit();
                    return fieldIds;
                }
            }
            catch (Exception e1)
            {
                _log.Error(e1);
                throw;
            }
        }

        /// <inheritdoc />
        public List<int> GetLearningFieldIds(int fieldId, int profileId)
        {
            // Same lookup narrowed to a profile; both ids must be positive.
            if (fieldId <= 0) throw new ArgumentNullException("fieldId");
            if (profileId <= 0) throw new ArgumentNullException("profileId");

            try
            {
                using (IUnitOfWork uof = CreateUnitOfWork())
                {
                    ILearningFieldRepository learningFieldRepository = RepositoryFactory.Get<ILearningFieldRepository>(uof);
                    List<int> fieldIds = learningFieldRepository.GetLearningFieldIds(fieldId, profileId);
                    uof.Commit();
                    return fieldIds;
                }
            }
            catch (Exception e1)
            {
                _log.Error(e1);
                throw;
            }
        }

        /// <inheritdoc />
        public LearningField GetLearningField(int learningFieldId, FieldtableType tableType)
        {
            // A non-positive id is rejected with the offending value attached.
            if (learningFieldId <= 0) throw new ArgumentOutOfRangeException("learningFieldId", learningFieldId, "Should be > 0");

            try
            {
                using (IUnitOfWork uof = CreateUnitOfWork())
                {
                    ILearningFieldRepository learningFieldRepository = RepositoryFactory.Get<ILearningFieldRepository>(uof);
                    LearningField lf = learningFieldRepository.GetLearningField(learningFieldId, tableType);
                    uof.Commit();
                    return lf;
                }
            }
            catch (Exception e1)
            {
                _log.Error(e1);
                throw;
            }
        }

        /// <inheritdoc />
        public void DeactiveLearningField(LearningField learningField)
        {
            // The inactive state is stored and committed first. The caller's object is set
            // inactive only after that succeeds, so on failure it keeps its old state.
            if (null == learningField) throw new ArgumentNullException("learningField");

            try
            {
                using (IUnitOfWork uof = CreateUnitOfWork())
                {
                    ILearningFieldRepository learningFieldRepository = RepositoryFactory.Get<ILearningFieldRepository>(uof);
                    learningFieldRepository.SetLearningFieldActiveState(learningField, false);
                    uof.Commit();

                }

                learningField.Active = false;
            }
            catch (Exception e1)
            {
                _log.Error(e1);
                throw;
            }
        }

        /// <inheritdoc />
        public void DeactivateLearningFields(int releaseId, FieldtableType tableType)
        {
            // Deactivates every rule of the release in the given table with one repository call.
            // It does not change the in-memory cache or any loaded rule objects.
            if (releaseId <= 0) throw new ArgumentNullException("learningField");

            try
            {
                using (IUnitOfWork uof = CreateUnitOfWork())
                {
                    ILearningFieldRepository learningFieldRepository = RepositoryFactory.Get<ILearningFieldRepository>(uof);
                    learningFieldRepository.SetLearningFieldsActiveState(releaseId, tableType, false);
                    uof.Commit();
                }
            }
            catch (Exception e1)
            {
                _log.Error(e1);
                throw;
            }
        }

        /// <inheritdoc />
        public List<CacheField> GetCacheFields()
        {
            try
            {
                using (IUnitOfWork uof = CreateUnitOfWork())
                {
                    ILearningFieldRepository fieldsRepository = RepositoryFactory.Get<ILearningFieldRepository>(uof);

                    // Pass-through to the repository's cache-field query.
                    List<CacheField> cacheFields = fieldsRepository.GetCacheFields();

                    uof.Commit();
                    return cacheFields;
                }
            }
            catch (Exception e1)
            {
                _log.Error(e1);
                throw;
            }
        }

        /// <inheritdoc />
        public List<CacheField> GetAllCacheFields()
        {
            try
            {
                using (IUnitOfWork uof = CreateUnitOfWork())
                {
                    ILearningFieldRepository fieldsRepository = RepositoryFactory.Get<ILearningFieldRepository>(uof);

                    // Pass-through to the repository's query for all cache fields.
                    var cacheFields = fieldsRepository.GetAllCacheFields();

                    uof.Commit();
                    return cacheFields;
                }
            }
            catch (Exception e1)
            {
                _log.Error(e1);
                throw;
            }
        }

        /// <inheritdoc />
        public void GetLearningFieldData(LearningField learningField)
        {
            // Fills the passed rule object in place from the table named by its own TableType;
            // nothing is returned.
            FieldtableType tableType = learningField.TableType;

            try
            {
                using (IUnitOfWork uof = CreateUnitOfWork())
                {
                    ILearningFieldRepository learningFieldRepository = RepositoryFactory.Get<ILearningFieldRepository>(uof);
                    learningFieldRepository.GetFieldtableFieldData(learningField, tableType);
                    uof.Commit();
                }
            }
            catch (Exception e1)
            {
                _log.Error(e1);
                throw;
            }
        }

        /// <inheritdoc />
        public void Train(KeywordCheckResult keywordCheckResult, QALevel qALevel)
        {
            if (null == keywordCheckResult) throw new ArgumentNullException("keywordCheckResult");
            if (null == qALevel) throw new ArgumentNullException("qALevel");

            try
            {
                // Both allowed actions train the same way, through an insert or update of the
                // rule. Any other action throws, and the exception is logged and rethrown.
                switch (keywordCheckResult.ResultAction)
                {
                    case KeywordCheckAction.TrainNewKeywordFromOCRText:
                        {
                            TrainLearningFieldToNewRefData(keywordCheckResult.LearningFieldToTrain);
                            break;
                        }
                    case KeywordCheckAction.TrainNewKeywordFromRegion:
                        {
                            TrainLearningFieldToNewRefData(keywordCheckResult.LearningFieldToTrain);
                            break;
                        }
                    default:
                        {
                            throw new InvalidOperationException("Operation not allowed");
                        }
                }
            }
            catch (Exception e1)
            {
                _log.Error(e1);
                throw;
            }
        }

        /// <summary>
        /// A rule with a positive Id is updated, and any other rule is inserted. A doctype rule
        /// also sets its doctype on the result of its file's archive, but only when the file is
        /// found. That step uses services from the IoC kernel, outside the insert or update's unit
        /// of work.
        /// </summary>
        private void TrainLearningFieldToNewRefData(LearningField learningField)
        {
            if (learningField.Id > 0)
            {
                UpdateLearningField(learningField);
            }
            else
            {
                Insert(learningField);
            }

            if (learningField.IsDoctype)
            {
                IResultService resultService = IoC_Kernel.Kernel.Instance.Get<IResultService>();
                IFileService fileService = IoC_Kernel.Kernel.Instance.Get<IFileService>();
                valreza.Learning.Domain.Entities.Files.File fileToTrain = fileService.GetFile(learningField.FileId);
                if (null != fileToTrain)
                {
                    resultService.SetDoctype(fileToTrain.ArchiveId, learningField.DoctypeId, true);
                }
            }
        }

        /// <summary>
        /// Returns the repository's id map for the given rule ids.
        /// </summary>
        public Dictionary<int, int> GetFieldIdsForLF(List<int> lfIds)
        {
            try
            {
                using (IUnitOfWork uof = CreateUnitOfWork())
                {
                    ILearningFieldRepository fieldsRepository = RepositoryFactory.Get<ILearningFieldRepository>(uof);

                    Dictionary<int, int> oHash = fieldsRepository.GetFieldIds(lfIds);

                    uof.Commit();
                    return oHash;
                }
            }
            catch (Exception e1)
            {
                _log.Error(e1);
                throw;
            }
        }

        /// <inheritdoc />
        public void Insert(LearningField learningField)
        {
            // Writes a new rule row, and before that inserts or updates its doctype fingerprint.
            // Afterwards it attaches any matched formats and adds the rule to the shared cache,
            // all within one unit of work.
            if (null == learningField) throw new ArgumentNullException("learningField");

            try
            {
                using (IUnitOfWork uof = CreateUnitOfWork())
                {
                    if (null != learningField.DoctypeFingerprint)
                    {
                        IFingerprintService fingerprintService = ServiceFactory.Get<IFingerprintService>(uof);
                        // A fingerprint with an Id below 1 is treated as new and inserted,
                        // otherwise it is updated. Its Id is then copied to DoctypeFingerprintId,
                        // so the rule row is written with the current fingerprint id.
                        if (learningField.DoctypeFingerprint.Id < 1)
                        {
                            fingerprintService.Insert(learningField.DoctypeFingerprint);
                        }
                        else
                        {
                            fingerprintService.Update(learningField.DoctypeFingerprint);
                        }

                        learningField.DoctypeFingerprintId = learningField.DoctypeFingerprint.Id;
                    }

                    ILearningFieldRepository learningFieldRepository = RepositoryFactory.Get<ILearningFieldRepository>(uof);
                    // The row goes to the table named by TableType; CreateDbContentContainer below
                    // reads learningField.Id, so it runs after this write.
                    learningFieldRepository.InsertFieldtableField(learningField, learningField.TableType);

                    if (null != learningField.FormatMatchResult)
                    {
                        IFormatService formatService = ServiceFactory.Get<IFormatService>(uof);
                        // The format cache is initialised before any format is attached.
                        formatService.InitCache(false);
                        CiDbContentContainer ciContentContainer = CreateDbContentContainer(learningField);
                        foreach (FormatResult formatResult in learningField.FormatMatchResult.FormatResults)
                        {
                            // The null check is Debug.Assert, so it runs in debug builds only.
                            System.Diagnostics.Debug.Assert(null != formatResult.Format);

                            var foundFormats = new FormatAttached
                            {
                                RelatedFormat = formatResult.Format,
                                CiContentContainer = ciContentContainer
                            };

                            formatService.InsertAttachedFormat(foundFormats);
                        }
                    }
                    else
                    {
                        // if no format match result found (normal case) nothing to do
                    }



                    // The cache is updated before the commit.
                    EntityCache.LearningFieldCacheManager.AddLearningField(learningField);
                    uof.Commit();
                }
            }
            catch (Exception e1)
            {
                _log.Error(e1);
                throw;
            }
        }

        /// <inheritdoc />
        public void UpdateLearningField(LearningField learningField)
        {
            // Mirrors Insert but updates the row. When a format match result is present, existing
            // attached formats are deleted before the current ones are attached. When it is null,
            // existing attachments stay untouched.
            if (null == learningField) throw new ArgumentNullException("learningField");

            try
            {
                using (IUnitOfWork uof = CreateUnitOfWork())
                {
                    if (null != learningField.DoctypeFingerprint)
                    {
                        IFingerprintService fingerprintService = ServiceFactory.Get<IFingerprintService>(uof);
                        if (learningField.DoctypeFingerprint.Id < 1)
                        {
                            fingerprintService.Insert(learningField.DoctypeFingerprint);
                        }
                        else
                        {
                            fingerprintService.Update(learningField.DoctypeFingerprint);
                        }
                        learningField.DoctypeFingerprintId = learningField.DoctypeFingerprint.Id;
                    }

                    ILearningFieldRepository learningFieldRepository = RepositoryFactory.Get<ILearningFieldRepository>(uof);
                    learningFieldRepository.UpdateFieldtableField(learningField, learningField.TableType);

                    if (null != learningField.FormatMatchResult)
                    {
                        IFormatService formatService = ServiceFactory.Get<IFormatService>(uof);
                        formatService.InitCache(false);
                        CiDbContentContainer ciContentContainer = CreateDbContentContainer(learningField);
                        // Without this delete, formats from earlier training would stay attached
                        // next to the new ones.
                        formatService.DeleteAttachedFormats(ciContentContainer);
                        foreach (FormatResult formatResult in learningField.FormatMatchResult.FormatResults)
                        {
                            System.Diagnostics.Debug.Assert(null != formatResult.Format);

                            var foundFormats = new FormatAttached
                            {
                                RelatedFormat = formatResult.Format,
                                CiContentContainer = ciContentContainer
                            };

                            formatService.InsertAttachedFormat(foundFormats);
                        }
                    }
                    else
                    {
                        // if no format match result found (normal case) nothing to do
                    }




                    // AddLearningField is also used for updates, and the cache is written before
                    // the commit.
                    EntityCache.LearningFieldCacheManager.AddLearningField(learningField);

                    uof.Commit();
                }
            }
            catch (Exception e1)
            {
                _log.Error(e1);
                throw;
            }
        }

        /// <summary>
        /// Builds the key that links attached formats to a rule row. Cloud rules set
        /// FieldTableCloudId and supplier rules set FieldTableSupplierId; for example, supplier
        /// rule 42 gives FieldTableSupplierId 42. Any other table type throws
        /// NotSupportedException.
        /// </summary>
        private static CiDbContentContainer CreateDbContentContainer(LearningField learningField)
        {
            var ciDbContentContainer = new CiDbContentContainer();
            switch (learningField.TableType)
            {
                case FieldtableType.Cloud:
                {
                    ciDbContentContainer.FieldTableCloudId = learningField.Id;
                    break;
                }
                case FieldtableType.Supplier:
                {
                    ciDbContentContainer.FieldTableSupplierId = learningField.Id;
                    break;
                }
                default:
                {
                    throw new NotSupportedException(learningField.TableType.ToString());
                }
            }

            return ciDbContentContainer;
        }

        /// <inheritdoc />
        public void Delete(LearningField learningField)
        {
            // Uses a CacheBackground unit of work. It deletes the rule's field results, removes
            // the rule from the cache, deletes its attached formats and then its row. For a
            // doctype rule it then resets the file's doctype and deletes the fingerprint, and
            // finally raises the learning-rule-deleted event.
            if (null == learningField) throw new ArgumentNullException("learningField");
            try
            {
                using (IUnitOfWork uof = CreateUnitOfWork(UnitOfWorkType.CacheBackground))
                {
                    IResultService resultService = ServiceFactory.Get<IResultService>(uof);
                    resultService.DeleteFieldResultsForLearningField(learningField.Id, learningField.TableType);
                    // The cache entry is removed before the database rows are deleted.
                    EntityCache.LearningFieldCacheManager.RemoveLearningField(learningField);

                    IFormatService formatService = ServiceFactory.Get<IFormatService>(uof);
                    formatService.InitCache(false);
                    CiDbContentContainer ciContentContainer = CreateDbContentContainer(learningField);
                    formatService.DeleteAttachedFormats(ciContentContainer);

                    ILearningFieldRepository learningFieldRepository = RepositoryFactory.Get<ILearningFieldRepository>(uof);
                    learningFieldRepository.DeleteFieldtableField(learningField, learningField.TableType);

                    // File and fingerprint services here come from the IoC kernel rather than the
                    // unit of work. The archive reset and the fingerprint delete each happen only
                    // when the lookup finds something.
                    if (learningField.IsDoctype)
                    {
                        IFileService fileService = IoC_Kernel.Kernel.Instance.Get<IFileService>();
                        valreza.Learning.Domain.Entities.Files.File fileToTrain = fileService.GetFile(learningField.FileId);
                        if (null != fileToTrain)
                        {
                            resultService.ResetDoctype(fileToTrain.ArchiveId);
                        }

                        IFingerprintService fingerprintService = IoC_Kernel.Kernel.Instance.Get<IFingerprintService>();
                        IFingerprint fingerprint = fingerprintService.GetFingerprint(learningField.DoctypeFingerprintId);
                        if (null != fingerprint)
                        {
                            fingerprintService.DeleteFingerprint(fingerprint);
                        }
                    }

                    // The event is raised with -1 for both trailing arguments, before the commit.
                    EventManager.OnLearningRuleDeleted(learningField, -1, -1);

                    uof.Commit();
                }
            }
            catch (Exception e1)
            {
                _log.Error(e1);
                throw;
            }
        }

        /// <inheritdoc />
        public void DeleteLearningFieldsForRelease(int releaseId)
        {
            // Loads the release's rules with the outer unit of work and deletes each one through
            // Delete, which opens its own CacheBackground unit of work.
            if (releaseId <= 0) throw new ArgumentNullException("releaseId");

            try
            {
                using (IUnitOfWork uof = CreateUnitOfWork())
                {
                    ILearningFieldRepository fieldsRepository = RepositoryFactory.Get<ILearningFieldRepository>(uof);
                    List<LearningField> fields = fieldsRepository.GetLearningFieldsForRelease(releaseId);
                    foreach (LearningField field in fields)
                    {
                        Delete(field);
                    }

                    uof.Commit();
                }
            }
            catch (Exception e1)
            {
                _log.Error(e1);
                throw;
            }
        }

        /// <inheritdoc />
        public void LoadLearningFieldCache(int supplierId)
        {
            // Loads every rule of each variant fingerprint of the supplier into the cache, with
            // the second argument false on each add, then calls BuildCache once. A null
            // fingerprint list leaves the cache untouched and skips BuildCache; an empty list
            // still builds.
            IFingerprintService fingerprintService = IoC_Kernel.Kernel.Instance.Get<IFingerprintService>();
            // lade alle aktiven fingerprints des Lieferanten (zum erkennen welche LearningFields erkannt werden sollen)
            List<IFingerprint> fingerprints = fingerprintService.GetAllVariantFingerprintsForSupplier(supplierId);
            if (null != fingerprints)
            {
                foreach (IFingerprint fingerprint in fingerprints)
                {
                    List<LearningField> learningFields = GetAllLearningFields(fingerprint.Id, FieldtableType.Supplier);
                    if (null != learningFields)
                    {
                        foreach (LearningField learningField in learningFields)
                        {
                            EntityCache.LearningFieldCacheManager.AddLearningField(learningField, false);
                        }
                    }
                }

                EntityCache.LearningFieldCacheManager.BuildCache();
            }
        }

        /// <inheritdoc />
        public void ClearLearningFieldCache()
        {
            // Empties the shared rule cache; the database is not touched.
            EntityCache.LearningFieldCacheManager.Clear();
        }

        /// <inheritdoc />
        public void DeleteTrainedDataForFieldId(int fieldId, int fileId, FieldtableType tableType, Profile profile)
        {
            // Deletes the rule that was learned for this field on this file, if any. For a doctype
            // fingerprint, once no rule remains for the field, the fingerprint is looked up and
            // passed to DeleteFingerprint.
            LearningField learningField = GetLearningFieldByFile(fileId, fieldId, tableType);
            if (null != learningField)
            {
                Delete(learningField);

                if (learningField.DoctypeFingerprintId > 0)
                {
                    List<LearningField> lfs = GetAllLearningFieldsByFieldId(fieldId, tableType);
                    if (!lfs.Any())
                    {
                        // auch den Fingerprint löschen
                        IFingerprintService fingerprintService = IoC_Kernel.Kernel.Instance.Get<IFingerprintService>();
                        valreza.CaptureThis.Common.Fingerprints.IFingerprint fingerprint = fingerprintService.GetFingerprint(learningField.DoctypeFingerprintId);
                        fingerprintService.DeleteFingerprint(fingerprint);
                    }
                }
            }

            // The following steps run whether or not a rule was found. The file is used without a
            // null check, so fileId must name an existing file, and profile must not be null.
            IFileService fileService = IoC_Kernel.Kernel.Instance.Get<IFileService>();
            valreza.Learning.Domain.Entities.Files.File file = fileService.GetFile(fileId);
            ICacheFieldService cacheFieldService = IoC_Kernel.Kernel.Instance.Get<ICacheFieldService>();
            // Removes the cached field value of this file and field, if one exists.
            CacheField cacheField = cacheFieldService.GetCacheField(fileId, fieldId);
            if (null != cacheField)
            {
                cacheFieldService.Delete(cacheField);
            }

            // A time-log entry for the file's archive is recorded, and profile.HelpImprove is
            // passed to TryInsert with it.
            TimeLogFactory timeLogFactory = new TimeLogFactory(file.ArchiveId);
            ITimeLogService timeLogService = IoC_Kernel.Kernel.Instance.Get<ITimeLogService>();
            TimeLogEntry timeLogEntry = timeLogFactory.Create(TimeLogActionType.RegelGelöscht);
            timeLogService.TryInsert(timeLogEntry, profile.HelpImprove);
        }

        /// <inheritdoc />
        public void DeleteTrainedDataForDoctype(int fileId, FieldtableType tableType, Profile profile)
        {
            // Runs the field-level deletion for the doctype field of every doctype on the profile.
            // This writes one time-log entry per doctype, even for doctypes that had no rule on
            // the file.
            IDoctypeService doctypeService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
            IFieldService fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            List<Doctype> doctypes = doctypeService.GetDoctypesForProfile(profile);
            foreach (Doctype doctype in doctypes)
            {
                Field doctypeField = fieldService.GetDoctypeField(doctype.Id);

                DeleteTrainedDataForFieldId(doctypeField.Id, fileId, tableType, profile);
            }
        }

        /// <inheritdoc />
        public LearningField GetLearningFieldByFile(int fileId, int fieldId, FieldtableType tableType)
        {
            try
            {
                using (IUnitOfWork uof = CreateUnitOfWork())
                {
                    ILearningFieldRepository learningFieldRepository = RepositoryFactory.Get<ILearningFieldRepository>(uof);
                    // Returns the single rule that the repository holds for this file, field and
                    // table.
                    LearningField lf = learningFieldRepository.GetLearningFieldByFile(fileId, fieldId, tableType);
                    uof.Commit();
                    return lf;
                }
            }
            catch (Exception e1)
            {
                _log.Error(e1);
                throw;
            }
        }

        /// <inheritdoc />
        public List<LearningField> GetLearningFieldsByFile(int fileId, int fieldId, FieldtableType tableType)
        {
            try
            {
                using (IUnitOfWork uof = CreateUnitOfWork())
                {
                    ILearningFieldRepository learningFieldRepository = RepositoryFactory.Get<ILearningFieldRepository>(uof);
                    // List overload: all rules for the file, field and table.
                    List<LearningField> lf = learningFieldRepository.GetLearningFieldsByFile(fileId, fieldId, tableType);
                    uof.Commit();
                    return lf;
                }
            }
            catch (Exception e1)
            {
                _log.Error(e1);
                throw;
            }
        }

        /// <inheritdoc />
        public List<LearningField> GetLearningFieldsByFieldId(int fieldId, FieldtableType fieldtableType)
        {
            try
            {
                using (IUnitOfWork uof = CreateUnitOfWork())
                {
                    ILearningFieldRepository learningFieldRepository = RepositoryFactory.Get<ILearningFieldRepository>(uof);
                    // Default query by field id; the "all" variant below is the one
                    // DeleteTrainedDataForFieldId uses to check whether any rule is left.
                    List<LearningField> lf = learningFieldRepository.GetLearningFieldsByFieldId(fieldId, fieldtableType);
                    uof.Commit();
                    return lf;
                }
            }
            catch (Exception e1)
            {
                _log.Error(e1);
                throw;
            }
        }

        /// <inheritdoc />
        public List<LearningField> GetAllLearningFieldsByFieldId(int fieldId, FieldtableType fieldtableType)
        {
            try
            {
                using (IUnitOfWork uof = CreateUnitOfWork())
                {
                    ILearningFieldRepository learningFieldRepository = RepositoryFactory.Get<ILearningFieldRepository>(uof);
                    // Pass-through to the repository's "all" query by field id and table type.
                    List<LearningField> lf = learningFieldRepository.GetAllLearningFieldsByFieldId(fieldId, fieldtableType);
                    uof.Commit();
                    return lf;
                }
            }
            catch (Exception e1)
            {
                _log.Error(e1);
                throw;
            }
        }

        /// <inheritdoc />
        public void MoveFingerprintIdOnLearningFields(int sourceFingerprintId, int destinationFingerprintId)
        {
            try
            {
                using (IUnitOfWork uof = CreateUnitOfWork())
                {
                    ILearningFieldRepository learningFieldRepository = RepositoryFactory.Get<ILearningFieldRepository>(uof);
                    uof.Commit();
                }
            }
            catch (Exception e1)
            {
                _log.Error(e1);
                throw;
            }
        }

        /// <inheritdoc />
        public string GetMissingFieldValue(int fieldId, int fileId, string keyword)
        {
            // Returns the repository's value for the field, file and keyword; a repository error
            // is logged and rethrown, so the empty initial value is never returned in that case.
            string missingValue = "";
            try
            {
                using (IUnitOfWork uof = CreateUnitOfWork())
                {
                    ILearningFieldRepository learningFieldRepository = RepositoryFactory.Get<ILearningFieldRepository>(uof);
                    missingValue = learningFieldRepository.GetMissingFieldValue(fieldId, fileId, keyword);
                    uof.Commit();
                }
            }
            catch (Exception e1)
            {
                _log.Error(e1);
                throw;
            }
            return missingValue;
        }
    }
}
