/*
 * Builds per-field statistic overview rows for a supplier and profile, each row carrying a list of
 * rule entries. The public methods start from rows returned by IStatisticService, or from a single
 * row for a requested field. They then look up the fingerprint ids for the supplier and profile
 * and map them through the learning-field repository to field ids and learning-field ids. The two
 * GetData overloads fill each matching row with one rule entry per learning field, reading keyword
 * and field value in separate units of work. Most data-loading blocks log and rethrow errors; the
 * field-list completion in GetOverviewDatas logs and continues.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.UIClasses;
using Ninject;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Core.Services.Statistic
{
    /// <summary>
    /// Collaborators come both from ServiceFactory, sometimes bound to the current unit of work,
    /// and directly from the Ninject kernel.
    /// </summary>
    public class FieldStatisticService : ServiceBase.ServiceBase, IFieldStatisticService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(FieldStatisticService));

        #region public Methods

        /// <summary>
        /// Returns overview rows for the profile's fields with their text-table rules attached.
        /// When overviewField is given, IStatisticService is skipped and the result holds at most
        /// that one field's row. When supplier is null, the statistic-service rows come back
        /// without rules, or an empty list if overviewField was given.
        /// </summary>
        public List<StatisticOverviewData> GetOverviewDatas(Supplier supplier, Profile profile, int clientId, AddressType addressType, bool removeIgnoredFields, List<string> archiveIdsFromTraining, Field overviewField = null)
        {
            var results = new List<StatisticOverviewData>();

            // Rows from the statistic service are only wanted for the full overview; a
            // single-field request starts from an empty list.
            if (overviewField == null)
            {
                var service = ServiceFactory.Get<IStatisticService>();

                results = service.GetStatisticOverviewDataForFields(supplier, (int)profile.Id, clientId, addressType, removeIgnoredFields, archiveIdsFromTraining);
            }

            if (supplier != null)
            {
                try
                {
                    // The requested field gets a bare row with only its identity set; its rules
                    // are added later by the fingerprint pass.
                    if (overviewField != null)
                    {
                        var overviewData = new StatisticOverviewData();
                        overviewData.FieldId = overviewField.Id;
                        overviewData.DisplayName = overviewField.DisplayName;
                        overviewData.InternalName = overviewField.InternalName;
                        results.Add(overviewData);
                    }
                    else if (!removeIgnoredFields)
                    {
                        // When ignored fields are kept, each relevant profile field that the
                        // statistic service returned no row for gets a placeholder row, so it
                        // still appears even without rules.
                        var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
                        var profileFields = profileService.GetRelevantFieldsForProfile(profile);

                        foreach (Field field in profileFields)
                        {
                            // Don't display doctype field in statistic
                            if (field.IsDoctypeField)
                                continue;

                            if (field.IsVirtual)
                                continue;

                            if (field.DoNotShowInTraining)
                                continue;

                            // The supplier reference field is excluded by its internal name,
                            // alongside doctype, virtual and training-hidden fields.
                            if (field.InternalName == "SupplierRefId")
                                continue;

                            // A placeholder is added only when no row has this field id yet, so
                            // existing rows are never duplicated; each addition logs a warning
                            // naming the field.
                            if (!results.Any(x => x.FieldId == field.Id))
                            {
                                _log.WarnFormat("Feld {0} fehlt in den Regeln Datenfelder", field.DisplayName);
                                var overviewData = new StatisticOverviewData();
                                overviewData.FieldId = field.Id;
                                overviewData.DisplayName = field.DisplayName;
                                overviewData.InternalName = field.InternalName;
                                results.Add(overviewData);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // A failure while completing the field list is logged and swallowed, so the
                    // rows built so far stay and the fingerprint pass below still runs.
                    _log.Error(e);
                }

                try
                {
                    using (var uow = CreateUnitOfWork())
                    {
                        var fingerprintService = ServiceFactory.Get<IFingerprintService>(uow);

                        // These are the fingerprints of this supplier and profile; their learning
                        // fields become the rule entries.
                        var fingerprintIds = fingerprintService.GetAllFingerprintIds(supplier.Id, profile.Id);

                        var fieldService = ServiceFactory.Get<IFieldService>(uow);

                        // The guard is required because GetFieldAndLFIdsForFP throws on a null or
                        // empty list.
                        if (fingerprintIds != null && fingerprintIds.Count > 0)
                        {
                            // Keys are used as field ids and values as the learning-field ids
                            // found for the fingerprints, read from the text table only.
                            Dictionary<int, List<int>> fieldIdLearningFieldIds = GetFieldAndLFIdsForFP(fingerprintIds, FieldtableType.Text);

                            foreach (int fieldId in fieldIdLearningFieldIds.Keys)
                            {
                                // In single-field mode every other field id from the mapping is
                                // skipped.
                                if (overviewField != null && fieldId != overviewField.Id)
                                    continue;

                                var field = fieldService.GetField(fieldId);

                                // Only fields that already have a row receive rules. For example,
                                // with the mapping {5: [11, 12], 9: [13]} and a row only for field
                                // 5, that row gains two entries and RuleCount is set to its
                                // RuleDatas count, while field 9 is dropped.
                                var overviewData = results.FirstOrDefault(c => c.FieldId == fieldId);

                                if (overviewData != null)
                                {
                                    List<int> learningFieldIds = fieldIdLearningFieldIds[fieldId];
                                    GetData(overviewData, learningFieldIds, field, FieldtableType.Text, false);
                                }
                            }
                        }

                        uow.Commit();
                    }
                }
                catch (Exception e)
                {
                    _log.Error(e);
                    throw;
                }
            }

            return results;
        }

        /// <summary>
        /// Attaches every fingerprint of the supplier as a rule to every row, so all rows share the
        /// same rule set. For example, 3 rows and 2 supplier fingerprints give each row 2 entries
        /// and RuleCount 2. A null supplier returns an empty list before any service is called.
        /// </summary>
        public List<StatisticOverviewData> GetOverviewDatasForSupplier(Supplier supplier, Profile profile, int clientId, AddressType addressType, bool checkIgnoredFields, List<string> archiveIdsFromTraining)
        {
            var results = new List<StatisticOverviewData>();
            if (supplier == null)
                return results;

            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var service = ServiceFactory.Get<IStatisticService>(uow);

                    List<StatisticOverviewData> lstTmp = service.GetStatisticOverviewDatasForSupplier(supplier, (int)profile.Id, clientId, addressType, checkIgnoredFields, archiveIdsFromTraining);
                    results.AddRange(lstTmp);

                    //get all rules from supplier
                    var fingerprintService = IoC_Kernel.Kernel.Instance.Get<IFingerprintService>();
                    // This fingerprint service is resolved from the kernel, not through
                    // ServiceFactory with the open unit of work.
                    var supplierFingerprints = fingerprintService.GetAllSupplierFingerprintsForSupplier(supplier.Id);
                    foreach (var statisticOverviewData in results)
                    {
                        // Any rule list the statistic service put on the row is replaced, not
                        // extended.
                        statisticOverviewData.RuleDatas = new List<OverviewRuleData>();
                        statisticOverviewData.RuleCount = supplierFingerprints.Count;

                        foreach (SupplierFingerprint supplierFingerprint in supplierFingerprints)
                        {
                            var ruleData = new OverviewRuleData(FieldtableType.Text);
                            ruleData.FileId = supplierFingerprint.FileId;
                            // The rule shows the fingerprint as the keywords of its combinations.
                            ruleData.FingerprintValues = supplierFingerprint.Data.Combinations.Select(c => c.Keyword).ToList();
                            ruleData.SupplierFingerprintId = supplierFingerprint.Id;
                            ruleData.Fingerprint = supplierFingerprint.Data;
                            statisticOverviewData.RuleDatas.Add(ruleData);
                        }
                    }

                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }

            return results;
        }

        /// <summary>
        /// Returns doctype statistic rows, adding rules grouped by doctype for each field found
        /// through the supplier's fingerprints. A null supplier still queries the statistic service
        /// but skips the fingerprint pass.
        /// </summary>
        public List<StatisticOverviewData> GetOverviewDatasForDoctypes(Supplier supplier, Profile profile, int clientId, AddressType addressType, bool checkIgnoredFields, List<string> archiveIdsFromTraining)
        {
            List<StatisticOverviewData> addressResult;
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var service = ServiceFactory.Get<IStatisticService>(uow);

                    addressResult = service.GetStatisticOverviewDataForDoctype(supplier, (int)profile.Id, clientId, addressType, checkIgnoredFields, archiveIdsFromTraining, false);

                    var fingerprintService = ServiceFactory.Get<IFingerprintService>(uow);

                    var fingerprintIds = supplier != null ? fingerprintService.GetAllFingerprintIds(supplier.Id, profile.Id) : null;

                    if (fingerprintIds != null && fingerprintIds.Count > 0)
                    {
                        Dictionary<int, List<DoctypeDataResult>> fieldIdLearningFieldIds = GetFieldAndLFIdsForFPForDoctype(fingerprintIds, FieldtableType.Text);

                        var fieldService = ServiceFactory.Get<IFieldService>(uow);
                        foreach (int fieldId in fieldIdLearningFieldIds.Keys)
                        {
                            // Each doctype forms its own group, and all groups for a field are
                            // appended to the same row. For example, entries with doctypes A, A, B
                            // give three rules in that order, RuleCount 3 after the second group,
                            // and DoctypeId B.
                            var learningFieldIdsFingerPrints = fieldIdLearningFieldIds[fieldId].GroupBy(c => c.DoctypeId);

                            foreach (var learningFieldIdsFingerPrint in learningFieldIdsFingerPrints)
                            {
                                Field tmpField = fieldService.GetField(fieldId);

                                var overviewData = addressResult.FirstOrDefault(c => c.FieldId == tmpField.Id);

                                // A missing row is created with fixed doctype names, but GetData
                                // below overwrites DisplayName and InternalName with the field's
                                // own names.
                                if (overviewData == null)
                                {
                                    overviewData = new StatisticOverviewData();
                                    overviewData.FieldId = tmpField.Id;
                                    overviewData.DisplayName = "Dokumenttyp";
                                    overviewData.InternalName = "Doctype";
                                    addressResult.Add(overviewData);
                                }

                                //LearningFields
                                List<int> learningFieldIds = learningFieldIdsFingerPrint.Select(x => x.LearningFieldId).ToList();

                                // Passing true makes each rule carry the keywords of its doctype
                                // fingerprint instead of only emitting debug output.
                                GetData(overviewData, learningFieldIds, tmpField, FieldtableType.Text, true);
                                // Each group overwrites DoctypeId, so the row keeps the doctype of
                                // the last group processed.
                                overviewData.DoctypeId = learningFieldIdsFingerPrint.First().DoctypeId;
                            }
                        }
                    }

                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }

            return addressResult;
        }

        /// <summary>
        /// Returns only the statistic row of the field whose internal name is DocumentInputType, or
        /// an empty list when no such field exists.
        /// </summary>
        public List<StatisticOverviewData> GetOverviewDataForDocumentDirection(Supplier supplier, Profile profile, int clientId, AddressType addressType, bool removeIgnoredFields, List<string> archiveIdsFromTraining)
        {
            var fieldService = ServiceFactory.Get<IFieldService>();
            // The null-conditional yields null when GetField finds nothing, which the HasValue
            // check turns into an early empty result.
            int? documentDirectionFieldId = fieldService.GetField("DocumentInputType")?.Id;

            if (!documentDirectionFieldId.HasValue)
                return new List<StatisticOverviewData>();

            var service = ServiceFactory.Get<IStatisticService>();
            var result = service.GetStatisticOverviewDataForFields(supplier, (int)profile.Id, clientId, addressType, removeIgnoredFields, archiveIdsFromTraining)
                .Where(statisticOverview => statisticOverview.FieldId == documentDirectionFieldId.Value).ToList();

            return result;
        }

        /// <summary>
        /// Same filtering as the document-direction method, but for the field named
        /// PersonalAccount.
        /// </summary>
        public List<StatisticOverviewData> GetOverviewDataForPersonalAccount(Supplier supplier, Profile profile, int clientId, AddressType addressType, bool removeIgnoredFields, List<string> archiveIdsFromTraining)
        {
            var fieldService = ServiceFactory.Get<IFieldService>();
            int? documentDirectionFieldId = fieldService.GetField("PersonalAccount")?.Id;

            if (!documentDirectionFieldId.HasValue)
                return new List<StatisticOverviewData>();

            var service = ServiceFactory.Get<IStatisticService>();
            var result = service.GetStatisticOverviewDataForFields(supplier, (int)profile.Id, clientId, addressType, removeIgnoredFields, archiveIdsFromTraining)
                .Where(statisticOverview => statisticOverview.FieldId == documentDirectionFieldId.Value).ToList();

            return result;
        }

        /// <summary>
        /// Completes one rule entry with its learning field, file id, cache field and, if blank,
        /// its field value. Both arguments must be non-null, otherwise ArgumentNullException is
        /// thrown.
        /// </summary>
        public void FillFileInfos(OverviewRuleData overviewRuleData, ICacheFieldService cacheFieldService)
        {
            if (overviewRuleData == null) throw new ArgumentNullException("overviewRuleData");
            if (cacheFieldService == null) throw new ArgumentNullException("cacheFieldService");

            var learningfieldService = ServiceFactory.Get<ILearningFieldService>();
            overviewRuleData.LearningField = learningfieldService.GetLearningField(overviewRuleData.LearningFieldId, overviewRuleData.TableType);

            // A FileId of -1 means no file, in which case FileId and CacheField keep their
            // previous values.
            if (overviewRuleData.LearningField != null && overviewRuleData.LearningField.FileId != -1)
            {
                overviewRuleData.FileId = overviewRuleData.LearningField.FileId;

                overviewRuleData.CacheField = cacheFieldService.GetCacheField(overviewRuleData.FileId, overviewRuleData.LearningField.FieldId);
            }

            // This fallback must run after the cache field is loaded. A non-blank value already on
            // the entry is kept.
            if (string.IsNullOrWhiteSpace(overviewRuleData.Fieldvalue) && overviewRuleData.CacheField != null)
            {
                overviewRuleData.Fieldvalue = overviewRuleData.CacheField.FieldValue;
            }
        }

        #endregion

        #region private Methods

        /// <summary>
        /// Overwrites the row's identity from the field, then appends one rule entry per
        /// learning-field id in list order. RuleCount is set to the total size of RuleDatas, so
        /// repeated calls on the same row accumulate.
        /// </summary>
        private void GetData(StatisticOverviewData overviewData, List<int> learningFieldIds, Field field, FieldtableType tableType, bool isDoctype)
        {
            overviewData.FieldId = field.Id;
            overviewData.DisplayName = field.DisplayName;
            overviewData.InternalName = field.InternalName;

            // The index runs from 1, and i - 1 addresses the list, so every id is visited exactly
            // once.
            for (int i = 1; i <= learningFieldIds.Count; i++)
            {
                var ruleData = new OverviewRuleData(tableType);
                int learningFieldId = learningFieldIds[i - 1];

                GetData(ruleData, learningFieldId, tableType, isDoctype, field);

                overviewData.RuleDatas.Add(ruleData);
            }

            overviewData.RuleCount = overviewData.RuleDatas.Count;
        }

        /// <summary>
        /// Fills one rule entry: keyword and field value are each read in their own unit of work.
        /// In doctype mode the doctype fingerprint's keywords are attached; otherwise blank
        /// keywords or values only produce debug output and the entry is still kept.
        /// </summary>
        private void GetData(OverviewRuleData overviewRuleData, int learningFieldId, FieldtableType tableType, bool isDoctype, Field field)
        {
            overviewRuleData.LearningFieldId = learningFieldId;
            // A learning-field id of zero or less makes GetKeyword throw, which aborts the calling
            // overview method.
            overviewRuleData.Keyword = GetKeyword(learningFieldId, tableType);
            overviewRuleData.Fieldvalue = GetFieldValue(learningFieldId, tableType);

            if (isDoctype)
            {
                var learningFieldService = IoC_Kernel.Kernel.Instance.Get<ILearningFieldService>();
                var lfForFingerprint = learningFieldService.GetLearningField(learningFieldId, FieldtableType.Text);
                // Fingerprint data is attached only when the learning field exists and references
                // a positive doctype fingerprint id.
                if (lfForFingerprint != null && lfForFingerprint.DoctypeFingerprintId > 0)
                {
                    var fingerprintService = IoC_Kernel.Kernel.Instance.Get<IFingerprintService>();
                    var fingerprint = fingerprintService.GetFingerprint(lfForFingerprint.DoctypeFingerprintId);
                    // Only a result of type Fingerprint is used; anything else leaves
                    // FingerprintValues and Fingerprint unset.
                    if (fingerprint is Fingerprint)
                    {
                        overviewRuleData.FingerprintValues = ((Fingerprint)fingerprint).Combinations.Select(c => c.Keyword).ToList();
                        overviewRuleData.Fingerprint = ((Fingerprint)fingerprint);
                    }
                }
            }
            else
            {
                if (string.IsNullOrWhiteSpace(overviewRuleData.Keyword))
                {
                    DebugCTTools.WriteLine4Debug(string.Format("Keyword is empty for {0} LearningFieldId: {1}", field.InternalName, learningFieldId), true);
                }

                if (string.IsNullOrWhiteSpace(overviewRuleData.Fieldvalue))
                {
                    DebugCTTools.WriteLine4Debug(string.Format("Fieldvalue is empty for {0} LearningFieldId: {1}", field.InternalName, learningFieldId), true);
                }
            }
        }

        /// <summary>
        /// Reads the keyword of one learning field in its own unit of work and commits it before
        /// returning; errors are logged and rethrown.
        /// </summary>
        private string GetKeyword(int learningFieldId, FieldtableType tableType)
        {
            // Non-positive ids are rejected up front with ArgumentNullException.
            if (learningFieldId <= 0) throw new ArgumentNullException("learningFieldId");

            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var repository = RepositoryFactory.Get<ILearningFieldRepository>(uow);

                    var keyword = repository.GetKeyword(learningFieldId, tableType);

                    uow.Commit();

                    return keyword;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Mirrors GetKeyword for the stored field value: same id check, own unit of work, log and
        /// rethrow.
        /// </summary>
        private string GetFieldValue(int learningFieldId, FieldtableType tableType)
        {
            if (learningFieldId <= 0) throw new ArgumentNullException("learningFieldId");

            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var repository = RepositoryFactory.Get<ILearningFieldRepository>(uow);

                    var fieldvalue = repository.GetFieldvalue(learningFieldId, tableType);

                    uow.Commit();

                    return fieldvalue;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Returns the repository mapping for the given fingerprints and table type in its own unit
        /// of work. An empty list is rejected with ArgumentNullException just like null, which is
        /// why callers check the count first.
        /// </summary>
        private Dictionary<int, List<int>> GetFieldAndLFIdsForFP(List<int> fingerprintIds, FieldtableType tableType)
        {
            if (fingerprintIds == null || !(fingerprintIds.Count > 0)) throw new ArgumentNullException("fingerprintIds");

            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var repository = RepositoryFactory.Get<ILearningFieldRepository>(uow);

                    var fingerprintAndLFIds = repository.GetFingerprintAndFieldIdsForFP(fingerprintIds, tableType);

                    uow.Commit();

                    return fingerprintAndLFIds;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Doctype variant of the mapping: each field id maps to entries carrying a doctype id and
        /// a learning-field id, which GetOverviewDatasForDoctypes groups by doctype.
        /// </summary>
        private Dictionary<int, List<DoctypeDataResult>> GetFieldAndLFIdsForFPForDoctype(List<int> fingerprintIds, FieldtableType tableType)
        {
            if (fingerprintIds == null || !(fingerprintIds.Count > 0)) throw new ArgumentNullException("fingerprintIds");

            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var repository = RepositoryFactory.Get<ILearningFieldRepository>(uow);

                    var fingerprintAndLFIds = repository.GetFingerprintAndFieldIdsForFPForDoctype(fingerprintIds, tableType);

                    uow.Commit();

                    return fingerprintAndLFIds;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        #endregion
    }
}
