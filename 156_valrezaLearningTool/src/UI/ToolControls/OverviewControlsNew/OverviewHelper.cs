/*
 * Resolves suppliers, learning fields, file details and highlight regions for rule rows in a field
 * overview, and handles the delete, edit and view clicks on those rows. Services are fetched from
 * the IoC kernel on each call, and the results are written back into the shared OverviewRuleData
 * objects, so later calls see fields loaded by earlier ones. Every click handler first calls
 * GetRuleData to collect the rows that belong with the clicked control. Those rows are then passed
 * to the learning form held by WorkingObject.Instance to delete rules, select a file or show
 * highlighted regions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation.Forms;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Core.IServices.Login;
using valreza.Learning.Domain.Entities.Files;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.ValueObjects.UIClasses;
using valreza.Translation.Service;
using valreza.Translation;
using Ninject;

namespace valreza.LearningTool.UI.ToolControls.OverviewControlsNew
{
    public class OverviewHelper
    {
        /// <summary>
        /// Shared by all the static methods below to report lookups that fail and exceptions that
        /// are caught.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(OverviewHelper));

        /// <summary>
        /// Resolves in three steps: it loads a missing LearningField by id, then uses the supplier
        /// fingerprint path when no field exists, otherwise the field's fingerprint path. The two
        /// lookup helpers can themselves return null. The empty Supplier is returned only when
        /// neither path applies.
        /// </summary>
        public static valreza.Learning.Domain.Entities.Suppliers.Supplier GetSupplierForRuleData(OverviewRuleData ruleData)
        {
            // Writes the loaded field back into ruleData, so the checks below and later callers
            // see it.
            if (ruleData.LearningField == null && ruleData.LearningFieldId > 0)
            {
                var service = IoC_Kernel.Kernel.Instance.Get<ILearningFieldService>();
                ruleData.LearningField = service.GetLearningField(ruleData.LearningFieldId, ruleData.TableType);
            }

            if (ruleData.LearningField == null && ruleData.SupplierFingerprintId > 0)
            {
                return GetSupplierForSupplierFingerprintId(ruleData);
            }

            if (ruleData.LearningField != null && ruleData.LearningField.FingerprintId > 0)
            {
              var  supplier = GetSupplierForFingerprintId(ruleData.LearningField.FingerprintId);
                return supplier;
            }
            _log.Error($"Can not finde Supplier for {ruleData}");

            // On a machine the debug check recognizes, the unresolved case throws instead of
            // returning an empty Supplier.
            if (DebugTools.IsValrezaPC())
                throw new NotSupportedException($"{ruleData}");
            return new valreza.Learning.Domain.Entities.Suppliers.Supplier();
        }

        /// <summary>
        /// Returns null when the id is not positive or the supplier fingerprint is not found. A
        /// missing fingerprint is only logged as a warning.
        /// </summary>
        private static valreza.Learning.Domain.Entities.Suppliers.Supplier GetSupplierForSupplierFingerprintId(OverviewRuleData ruleData)
        {
            valreza.Learning.Domain.Entities.Suppliers.Supplier supplier = null;

            if (ruleData.SupplierFingerprintId > 0)
            {
                var fingerprintService = IoC_Kernel.Kernel.Instance.Get<IFingerprintService>();

                var supplierFingerprint = fingerprintService.GetSupplierFingerprint(ruleData.SupplierFingerprintId);

                if (supplierFingerprint == null)
                {
                    _log.WarnFormat("SupplierFingerprint with Id: {0} not fount!", ruleData.SupplierFingerprintId);
                }
                else
                {
                    var supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();
                    // The supplier id comes from the fingerprint id stored on the supplier
                    // fingerprint, not from the SupplierFingerprintId itself.
                    var id = fingerprintService.GetSupplierIdByFingerprintId(supplierFingerprint.FingerprintId);

                    supplier = supplierService.GetSupplier(id, false);
                }
            }

            return supplier;
        }


        /// <summary>
        /// Returns null for a non-positive fingerprint id or when no supplier id above zero is
        /// mapped to it.
        /// </summary>
        private static valreza.Learning.Domain.Entities.Suppliers.Supplier GetSupplierForFingerprintId(int fingerprintId)
        {
            if (fingerprintId > 0)
            {
                var fingerprintService = IoC_Kernel.Kernel.Instance.Get<IFingerprintService>();
                var id = fingerprintService.GetSupplierIdByFingerprintId(fingerprintId);

                if (id > 0)
                {
                    var supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();
                    var supplier = supplierService.GetSupplier(id, true);
                    return supplier;
                }
            }

            return null;
        }

        /// <summary>
        /// Runs in two passes over RuleDatas. Both queries use deferred LINQ evaluation, so the
        /// second filter runs after the first loop and includes fields that loop just loaded.
        /// </summary>
        public static void FillEmptyLeaningFields(StatisticOverviewData overviewData)
        {
            // The filter also matches rows with LearningFieldId <= 0, but the loop skips those
            // because there is no id to load from.
            var rulesWithoutLearningFieldObjects = overviewData.RuleDatas.Where(d => d.LearningFieldId <= 0 || d.LearningField == null);

            foreach (var elem in rulesWithoutLearningFieldObjects)
            {
                if (elem.LearningFieldId > 0)
                {
                    var learningField = IoC_Kernel.Kernel.Instance.Get<ILearningFieldService>().
                       GetLearningField(elem.LearningFieldId, elem.TableType);
                    if (learningField != null)
                    {
                        // Keeps an existing FileId and takes the field's FileId only when it is 0.
                        // For example, FileId 0 with field FileId 42 becomes 42, while FileId 7
                        // stays 7.
                        elem.FileId = elem.FileId == 0 ? learningField.FileId : elem.FileId;
                        elem.LearningField = learningField;
                    }
                }
            }


            // Only rows that now have a loaded field but a blank value are filled. The missing
            // value is looked up by field id, file id and keyword.
            var rulesWithoutValues = overviewData.RuleDatas.Where(d => d.LearningFieldId > 0 && d.LearningField != null && string.IsNullOrWhiteSpace(d.Fieldvalue));
            foreach (var ruleWithoutValue in rulesWithoutValues)
            {
                var fieldId = ruleWithoutValue.LearningField.FieldId;
                var fileId = ruleWithoutValue.FileId;
                var keyWord = ruleWithoutValue.Keyword;
                var value = IoC_Kernel.Kernel.Instance.Get<ILearningFieldService>().
                    GetMissingFieldValue(fieldId, fileId, keyWord);
                ruleWithoutValue.Fieldvalue = value;
            }
        }

        /// <summary>
        /// Both outputs start as empty strings and stay empty when the FileId is not positive or no
        /// file is found.
        /// </summary>
        public static void FillFileInfos(OverviewRuleData ruleData, out string archiveId, out string barcode)
        {
            archiveId = "";
            barcode = "";
            if (ruleData.FileId <= 0)
                return;

            var fileService = IoC_Kernel.Kernel.Instance.Get<IFileService>();
            var file = fileService.GetFile(ruleData.FileId);

            if (file == null)
                return;
            archiveId = file.ArchiveId;

            // Drops the last four characters of the original file name. For example, a
            // 10-character name keeps its first 6 characters.
            barcode = file.Originalfilename.Remove(file.Originalfilename.Length - 4, 4);

        }

        /// <summary>
        /// Builds one region per fingerprint combination, using its keyword, region and page, all
        /// in the trained-value colour. Returns an empty list when there is no fingerprint.
        /// </summary>
        public static List<HighlightRegion> GetRegions(OverviewRuleData ruleData)
        {
            var regions = new List<HighlightRegion>();
            if (ruleData.Fingerprint != null)
            {
                foreach (RegionKeywordCombination combi in ruleData.Fingerprint.Combinations)
                {
                    var region = new HighlightRegion(combi.Keyword, combi.Region, ColorLibrary.trainedValue, combi.Page);
                    regions.Add(region);
                }
            }

            return regions;
        }

        /// <summary>
        /// Does nothing unless the logged-in user has the administrator view permission and
        /// confirms the translated Yes/No prompt.
        /// </summary>
        public static void OnLabelDeleteClicked(object sender, List<RuleOverviewElementControl> elements)
        {
            var ruleDatas = GetRuleData(sender, elements);
            var userLoginService = IoC_Kernel.Kernel.Instance.Get<IUserLoginService>();

            if (userLoginService.HasPermission(WorkingObject.Instance.Login.User, Permissions.AdministratorView))
            {
                var translation = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();

                if (MessageBoxAdapter.Show(
              translation.Translate(TranslationKeys.Frage_trainierte_Regel_Löschen),
              translation.Translate(TranslationKeys.Loeschen),
              MessageBoxButtons.YesNo,
              MessageBoxIcon.Question,
              MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                {
                    foreach (var rule in ruleDatas)
                    {
                        var fileStatisticService = IoC_Kernel.Kernel.Instance.Get<IFieldStatisticService>();
                        var fileService = IoC_Kernel.Kernel.Instance.Get<ICacheFieldService>();

                        OverviewRuleData ruleData = rule;

                        // Rows without a supplier fingerprint are deleted as learning fields
                        // through the form. FillFileInfos runs first so the row carries its file
                        // and cache field details.
                        if (ruleData.SupplierFingerprintId < 1)
                        {
                            fileStatisticService.FillFileInfos(ruleData, fileService);
                            WorkingObject.Instance.LearningForm.DeleteLearningField(ruleData.LearningField, ruleData.CacheField);
                        }
                        else
                        {
                            var fingerprintService = IoC_Kernel.Kernel.Instance.Get<IFingerprintService>();
                            // The supplier fingerprint is searched only among those of the
                            // supplier currently in training. A row whose id is not in that list
                            // is skipped without deleting anything.
                            var sfList = fingerprintService.GetAllSupplierFingerprintsForSupplier(TrainingSession.Instance.CurrentSupplierInTraining.Id);
                            var supplierFingerprint = sfList.FirstOrDefault(c => c.Id == ruleData.SupplierFingerprintId);
                            if (supplierFingerprint != null)
                            {
                                fingerprintService.DeleteSupplierFingerprint(supplierFingerprint);
                            }

                        }
                    }

                    // Runs once after all rows are processed. Recognition states are reset unless
                    // the session disables this, and the overview is flagged for reload and then
                    // refilled.
                    if (!TrainingSession.Instance.DisableRecognitionOnTrainingAction) WorkingObject.Instance.ViewerControl.ResetAllRecognitionStates();
                    WorkingObject.Instance.MustLoadFieldOverview = true;
                    WorkingObject.Instance.LearningForm.FillFieldOverviewDatas();
                }
            }
        }

        /// <summary>
        /// Acts only on the first collected row. When no row matches, FirstOrDefault gives null and
        /// nothing happens.
        /// </summary>
        public static void OnLabelEditClicked(object sender, List<RuleOverviewElementControl> elements)
        {
            var ruleDatas = GetRuleData(sender, elements);
            var selectedRow = ruleDatas.FirstOrDefault();
            if (selectedRow != null)
            {
                var fileStatisticService = IoC_Kernel.Kernel.Instance.Get<IFieldStatisticService>();
                var fileService = IoC_Kernel.Kernel.Instance.Get<ICacheFieldService>();

                // Filling file infos here can set the row's FileId, which the check below depends
                // on.
                if (selectedRow.LearningFieldId > 0)
                {
                    fileStatisticService.FillFileInfos(selectedRow, fileService);
                }

                // Without a positive FileId, a translated message is shown and no file is
                // selected.
                if (selectedRow.FileId <= 0)
                {
                    MessageBoxAdapter.Show(
                  IoC_Kernel.Kernel.Instance.Get<ITranslationService>().Translate(TranslationKeys.Datei_zur_Regel_existiert_nicht));
                    return;
                }
                WorkingObject.Instance.LearningForm.SelectFile(selectedRow.FileId);
            }
        }

        /// <summary>
        /// Collects highlight regions for all rows and shows them on the file of the last row. If
        /// any step throws, the error is logged and the regions are drawn on a dummy file instead.
        /// </summary>
        public static void OnLabelViewClicked(object sender, List<RuleOverviewElementControl> elements)
        {
            var ruleDatas = GetRuleData(sender, elements);
            var workingObject = WorkingObject.Instance;

            try
            {
                var fileStatisticService = IoC_Kernel.Kernel.Instance.Get<IFieldStatisticService>();
                var fileService = workingObject.MainManager.CacheFieldManager;

                var regions = new List<HighlightRegion>();
                // Overwritten by each row, so the last row's FileId decides which file is shown.
                int fileId = -1;
                foreach (OverviewRuleData ruleData in ruleDatas)
                {
                    if (ruleData.LearningFieldId > 0 && ruleData.LearningField == null)
                    {
                        fileStatisticService.FillFileInfos(ruleData, fileService);
                    }

                    fileId = ruleData.FileId;

                    // ist ein von der ImageDetection erkanntes Legacy LearningField
                    // oder ein CaptureThis LearningField
                    if (ruleData.SupplierFingerprintId > 0)
                    {
                        var fieldRegions = GetRegions(ruleData);
                        regions.AddRange(fieldRegions);
                    }
                    else
                    {
                        // Both regions use the field's page number and carry empty text, unlike
                        // the dummy-file path, which labels them with the value and keyword.
                        var valueRegion = new HighlightRegion(string.Empty, ruleData.LearningField.ValueRegion, ColorLibrary.trainedValue, (ruleData.LearningField).PageNo);
                        regions.Add(valueRegion);
                        var keywordReg = new HighlightRegion(string.Empty, ruleData.LearningField.KeywordRegion, ColorLibrary.trainedKeyword, (ruleData.LearningField).PageNo);
                        regions.Add(keywordReg);
                    }
                }

                // This early return also skips the thumbnail activation at the end.
                if (fileId <= 0)
                {
                    MessageBoxAdapter.Show(IoC_Kernel.Kernel.Instance.Get<ITranslationService>().Translate(TranslationKeys.Datei_zur_Regel_existiert_nicht));
                    return;
                }

                workingObject.LearningForm.ShowFileAndHighlightRegions(fileId, regions);

            }
            catch (Exception exception)
            {
                _log.Error(exception);
                ShowRuleRegionsInDummyFile(ruleDatas, workingObject);
            }

            // Runs after both a successful show and the exception fallback.
            workingObject.CurrentThumbNail.SetActive();
        }



        /// <summary>
        /// Mirrors the region building in OnLabelViewClicked. Value and keyword regions are
        /// labelled with Fieldvalue and Keyword, and all regions go to a dummy file instead of a
        /// real one.
        /// </summary>
        private static void ShowRuleRegionsInDummyFile(IEnumerable<OverviewRuleData> rules, IWorkingObject workingObject)
        {
            var regions = new List<HighlightRegion>();

            foreach (OverviewRuleData ruleData in rules)
            {
                // ist ein von der ImageDetection erkanntes Legacy LearningField
                // oder ein CaptureThis LearningField
                if (ruleData.SupplierFingerprintId > 0)
                {
                    var fieldRegions = GetRegions(ruleData);
                    regions.AddRange(fieldRegions);
                }
                else
                {
                    var valueRegion = new HighlightRegion(ruleData.Fieldvalue, ruleData.LearningField.ValueRegion, ColorLibrary.trainedValue, (ruleData.LearningField).PageNo);
                    regions.Add(valueRegion);
                    var keywordReg = new HighlightRegion(ruleData.Keyword, ruleData.LearningField.KeywordRegion, ColorLibrary.trainedKeyword, (ruleData.LearningField).PageNo);
                    regions.Add(keywordReg);
                }
            }

            workingObject.LearningForm.ShowDummyFileAndHighlightRegions(regions);
        }

        /// <summary>
        /// Throws for a null sender. Because &amp;&amp; binds tighter than ||, a control is
        /// included when its rule has a Fingerprint and the same FileId as the sender, or when both
        /// share the same non-blank ArchiveId. The sender's own row is included only when it meets
        /// one of these conditions, so the list can be empty.
        /// </summary>
        private static List<valreza.Learning.Domain.ValueObjects.UIClasses.OverviewRuleData> GetRuleData(object sender, List<RuleOverviewElementControl> elements)
        {
            if (sender == null) throw new ArgumentNullException("sender");
            var snd = sender as RuleOverviewElementControl;

            // habe ich einen CaptureThis LF hole ich die anderen LFs zum selben Fingerprint raus
            var ruleDatas = elements.Where(e => e.RuleData.Fingerprint != null && e.RuleData.FileId == snd.RuleData.FileId
                                                || (!string.IsNullOrWhiteSpace(e.RuleData.ArchiveId)
                                                   && !string.IsNullOrWhiteSpace(snd.RuleData.ArchiveId)
                                                   && e.RuleData.ArchiveId.Equals(snd.RuleData.ArchiveId)))
                .Select(x => x.RuleData).ToList();
            return ruleDatas;
        }

    }
}
