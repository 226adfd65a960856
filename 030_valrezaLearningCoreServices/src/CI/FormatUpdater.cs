/*
 * Translates or removes the stored learning fields and recognition results of one field when its
 * field type changes. It also checks and repairs the display and export formats of the field's
 * completion settings. UpdateFormats loads supplier and cloud learning fields, field-level
 * recognition results and final recognition results through FillResultsToTranslate. It asks
 * ICIService to translate each entry into the new type's assigned formats and gathers failures
 * into a FormatUpdateResult. Delete takes such a result and removes every listed entry with its
 * attached formats. Progress events go to an event manager taken from the IoC kernel, and each one
 * is guarded by WithProgressInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.FieldBehaviour;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using valreza.Learning.Core.IServices.Completion;

namespace valreza.Learning.Core.Services.CI
{
    /// <summary>
    /// Coordinates format translation, deletion and completion-format checks for a field, using
    /// injected services plus services resolved from the IoC kernel.
    /// </summary>
    public class FormatUpdater : IFormatUpdater
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(FormatUpdater));
        private readonly ICIService _ciService;
        private readonly IFieldService _fieldService;
        private readonly ILearningFieldService _learningFieldService;
        private readonly IResultService _resultService;
        /// <summary>
        /// Resolved from the kernel in the constructor rather than injected, so the kernel must be
        /// able to supply an IEventManager before this class is created.
        /// </summary>
        private readonly IEventManager _eventManager;
        /// <summary>
        /// Defaults to true, so progress events are raised unless a caller turns them off.
        /// </summary>
        private bool _withProgressInfo = true;

        /// <summary>
        /// All four injected services are required; a null one throws before any field is assigned.
        /// </summary>
        public FormatUpdater(IResultService resultService, ICIService ciService, ILearningFieldService learningFieldService, IFieldService fieldService)
        {
            if (resultService == null)
                throw new ArgumentNullException(nameof(resultService));
            if (ciService == null)
                throw new ArgumentNullException(nameof(ciService));
            if (learningFieldService == null)
                throw new ArgumentNullException(nameof(learningFieldService));
            if (fieldService == null)
                throw new ArgumentNullException(nameof(fieldService));
            _resultService = resultService;
            _ciService = ciService;
            _learningFieldService = learningFieldService;
            _fieldService = fieldService;
            _eventManager = IoC_Kernel.Kernel.Instance.Get<IEventManager>();
        }

        /// <summary>
        /// Every OnProgressStarts, OnReportProgress and OnProgressEnds call in this class checks
        /// this flag first, so setting it to false silences all progress reporting.
        /// </summary>
        public bool WithProgressInfo
        {
            get { return _withProgressInfo; }
            set { _withProgressInfo = value; }
        }

        /// <summary>
        /// Removes every stored entry for the field without trying to translate it. It fills all
        /// four "bad" lists of a FormatUpdateResult with everything found for the field and hands
        /// that result to Delete.
        /// </summary>
        public void DeleteFormats(int fieldId)
        {
            try
            {
                if (WithProgressInfo)
                    _eventManager.OnProgressStarts("Formate werden gelöscht", false, false);
                FormatUpdateResult updateResult = new FormatUpdateResult();
                updateResult.BadFieldTableCloudIds = _learningFieldService.GetAllLearningFields(FieldtableType.Cloud, fieldId);
                updateResult.BadFieldTableSupplierIds = _learningFieldService.GetAllLearningFields(FieldtableType.Supplier, fieldId);
                updateResult.BadRecognitionFieldResults = _resultService.GetRecognitionFieldResults(fieldId);
                // Uses the four-argument GetFinalResults overload, passing DateTime.MinValue twice
                // and an empty string together with the field id, whereas FillResultsToTranslate
                // uses the one-argument overload.
                updateResult.BadRecognitionResults = _resultService.GetFinalResults(DateTime.MinValue, DateTime.MinValue, "", fieldId);
                // Delete raises its own progress start and end, so with progress enabled this
                // method's finally block raises a second OnProgressEnds after Delete's.
                Delete(updateResult);
            }
            catch (Exception ex)
            {
                // The exception is logged and rethrown with its original stack; the finally block
                // still ends the progress display.
                _log.Error(ex);
                throw;
            }
            finally
            {
                if (WithProgressInfo)
                    _eventManager.OnProgressEnds("Vorgang abgeschlossen");
            }
        }

        /// <summary>
        /// Returns true when any of the four stores holds at least one entry for the field. For
        /// example, counts of 0, 0, 3 and 0 sum to 3, which gives true, while all zeros give false.
        /// </summary>
        public bool IsFormatUpdateNecessary(int fieldId)
        {
            int countLearningFieldCloud = _learningFieldService.GetCountOfLearningFields(FieldtableType.Cloud, fieldId);
            int countLearningFieldSupplier = _learningFieldService.GetCountOfLearningFields(FieldtableType.Supplier, fieldId);
            int countRecognitionFieldResults = _resultService.CountResults(fieldId);
            int countRecognitionResults = _resultService.CountFinalResults(fieldId);
            int count = countLearningFieldCloud + countLearningFieldSupplier + countRecognitionFieldResults + countRecognitionResults;
            return (count != 0);
        }

        /// <summary>
        /// Delegates to the three-argument overload with a null old field type.
        /// </summary>
        public FormatUpdateResult UpdateFormats(int fieldId, FieldType newFieldType)
        {
            return UpdateFormats(fieldId, null, newFieldType);
        }

        public FormatUpdateResult UpdateFormats(int fieldId, FieldType oldFieldType, FieldType newFieldType)
        {
            // These checks run before the try block, so an invalid argument throws without raising
            // any progress start or end event.
            if (fieldId <= 0)
                throw new ArgumentOutOfRangeException(nameof(fieldId), fieldId, "Not an Valid FieldId");
            if(newFieldType == null)
                throw new ArgumentNullException(nameof(newFieldType));
            try
            {
                if (WithProgressInfo)
                    _eventManager.OnProgressStarts("Formate werden übersetzt", false, false);
                Field field = _fieldService.GetField(fieldId);
                FormatUpdateResult updateResult = new FormatUpdateResult();
                CiDbContentContainer usedContainer = new CiDbContentContainer { FieldTypeId = newFieldType.Id };
                // A new type that is not a FormatFieldType gives an empty format list, so
                // translations are attempted with no formats available.
                IList<Format> availableFormats = (newFieldType as FormatFieldType)?.AssignedFormats ?? new List<Format>();
                // Loads all four lists up front along with the shared cache fields, starts index
                // at 0 and sets countAllDocuments to the combined size used as the progress
                // denominator.
                var allCacheFields = FillResultsToTranslate(fieldId, out int index, out List<RecognitionResult> recognitionResults, out int countAllDocuments, out List<LearningField> learningFieldsCloud, out List<RecognitionResult> recognitionFieldResults, out List<LearningField> learningFieldsSupplier);
                
                foreach (LearningField learningField in learningFieldsSupplier)
                {
                    // index keeps counting across all four loops, so progress runs over the
                    // combined total. For example, with 2 supplier fields, 3 cloud fields and 5
                    // results, the first cloud field is reported as 3 of 10.
                    index++;
                    if (WithProgressInfo)
                        _eventManager.OnReportProgress("Update für Regel " + index, MathExtensions.GetPercent(countAllDocuments, index));
                    // A false return records the learning field as bad. No save call follows here
                    // for learning fields, unlike the result loops below.
                    if (!_ciService.TranslateLearningFieldFormats(learningField, newFieldType, field, availableFormats, allCacheFields))
                    {
                        updateResult.BadFieldTableSupplierIds.Add(learningField);
                    }
                }
                foreach (LearningField learningField in learningFieldsCloud)
                {
                    index++;
                    if (WithProgressInfo)
                        _eventManager.OnReportProgress("Update für Regel " + index, MathExtensions.GetPercent(countAllDocuments, index));
                    if (!_ciService.TranslateLearningFieldFormats(learningField, newFieldType, field, availableFormats, allCacheFields))
                    {
                        updateResult.BadFieldTableCloudIds.Add(learningField);
                    }
                }
                foreach (RecognitionResult recognitionResult in recognitionFieldResults)
                {
                    index++;
                    if (WithProgressInfo)
                        _eventManager.OnReportProgress("Update für erkannten Wert " + index, MathExtensions.GetPercent(countAllDocuments, index));
                    if (!_ciService.TranslateRecognitionResultFormats(recognitionResult, newFieldType, field,
                        availableFormats))
                    {
                        updateResult.BadRecognitionFieldResults.Add(recognitionResult);
                    }
                    else
                    {
                        // Only results whose translation succeeded are written back, by id, to the
                        // field-result store.
                        _resultService.UpdateFieldResultById(recognitionResult);
                    }
                }
                foreach (RecognitionResult recognitionResult in recognitionResults)
                {
                    index++;
                    if (WithProgressInfo)
                        _eventManager.OnReportProgress("Update für Erkannten Wert " + index, MathExtensions.GetPercent(countAllDocuments, index));
                    if (!_ciService.TranslateRecognitionResultFormats(recognitionResult, newFieldType, field,
                        availableFormats))
                    {
                        updateResult.BadRecognitionResults.Add(recognitionResult);
                    }
                    else
                    {
                        // Successfully translated final results are written back by id; failed
                        // ones stay unchanged and are only listed in the result.
                        _resultService.UpdateFinalResultById(recognitionResult);
                    }
                }
                // The returned result holds only the entries that failed to translate, in the
                // shape that Delete accepts.
                return updateResult;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            finally
            {
                // Runs on success and on failure, so a started progress display is always closed.
                if (WithProgressInfo)
                    _eventManager.OnProgressEnds("Vorgang abgeschlossen");
            }
        }

        /// <summary>
        /// Loads the data to translate and returns the cache fields, passing the four lists, the
        /// start index and their total count back through out parameters.
        /// </summary>
        private List<CacheField> FillResultsToTranslate(int fieldId, out int index,
            out List<RecognitionResult> recognitionResults, out int countAllDocuments,
            out List<LearningField> learningFieldsCloud,
            out List<RecognitionResult> recognitionFieldResults, out List<LearningField> learningFieldsSupplier)
        {
            // OnProgressStarts is raised before each of the five loads, so with progress enabled
            // the start event fires five times in a row, plus once more from UpdateFormats.
            if (WithProgressInfo)
                _eventManager.OnProgressStarts("Formate werden übersetzt", false, false);
            List<CacheField> allCacheFields = _learningFieldService.GetAllCacheFields();
            if (WithProgressInfo)
                _eventManager.OnProgressStarts("Formate werden übersetzt", false, false);
            learningFieldsCloud = _learningFieldService.GetAllLearningFields(FieldtableType.Cloud, fieldId);
            if (WithProgressInfo)
                _eventManager.OnProgressStarts("Formate werden übersetzt", false, false);
            learningFieldsSupplier = _learningFieldService.GetAllLearningFields(FieldtableType.Supplier, fieldId);
            if (WithProgressInfo)
                _eventManager.OnProgressStarts("Formate werden übersetzt", false, false);
            recognitionFieldResults = _resultService.GetRecognitionFieldResults(fieldId);
            if (WithProgressInfo)
                _eventManager.OnProgressStarts("Formate werden übersetzt", false, false);
            recognitionResults = _resultService.GetFinalResults(fieldId);
            index = 0;
            // A field with no stored entries gives 0 here, and none of the loops in UpdateFormats
            // then runs.
            countAllDocuments = learningFieldsCloud.Count + learningFieldsSupplier.Count + recognitionFieldResults.Count + recognitionResults.Count;
            return allCacheFields;
        }

        /// <summary>
        /// Deletes every entry listed in the four lists of updateResult: cloud learning fields,
        /// then supplier learning fields, then final results, then field results. Each list must be
        /// non-null, since Count is read on all four before any deletion.
        /// </summary>
        public void Delete(FormatUpdateResult updateResult)
        {
            try
            {
                // The format service is resolved from the kernel on each call, not held as a
                // field.
                IFormatService formatService = IoC_Kernel.Kernel.Instance.Get<IFormatService>();
                if (WithProgressInfo)
                    _eventManager.OnProgressStarts("Formate werden gelöscht", false, false);
                List<LearningField> learningFieldsCloud = updateResult.BadFieldTableCloudIds;
                List<LearningField> learningFieldsSupplier = updateResult.BadFieldTableSupplierIds;
                List<RecognitionResult> recognitionFieldResults = updateResult.BadRecognitionFieldResults;
                List<RecognitionResult> recognitionResults = updateResult.BadRecognitionResults;
                // Used together with index to report progress across all four loops as one run.
                int countAllDocuments = learningFieldsCloud.Count + learningFieldsSupplier.Count + recognitionFieldResults.Count + recognitionResults.Count;
                int index = 0;
                foreach (LearningField learningField in learningFieldsCloud)
                {
                    index++;
                    if (WithProgressInfo)
                        _eventManager.OnReportProgress("Lösche trainiertes Feld " + index, MathExtensions.GetPercent(countAllDocuments, index));
                    // The attached formats are removed through a container keyed by the cloud
                    // table id before the learning field itself is deleted.
                    CiDbContentContainer container = new CiDbContentContainer() { FieldTableCloudId = learningField.Id };
                    formatService.DeleteAttachedFormats(container, false);
                    _learningFieldService.Delete(learningField);
                }
                foreach (LearningField learningField in learningFieldsSupplier)
                {
                    index++;
                    if (WithProgressInfo)
                        _eventManager.OnReportProgress("Lösche trainirtes Feld " + index, MathExtensions.GetPercent(countAllDocuments, index));
                    // Same sequence as for cloud fields, but the container is keyed by the
                    // supplier table id.
                    CiDbContentContainer container = new CiDbContentContainer() { FieldTableSupplierId = learningField.Id };
                    formatService.DeleteAttachedFormats(container, false);
                    _learningFieldService.Delete(learningField);
                }
                foreach (RecognitionResult recognitionResult in recognitionResults)
                {
                    index++;
                    if (WithProgressInfo)
                        _eventManager.OnReportProgress("Lösche Erkanntes Ergebnis " + index, MathExtensions.GetPercent(countAllDocuments, index));
                    // Final results are removed by id through the CI service rather than the
                    // result service.
                    _ciService.DeleteFinalResult(recognitionResult.Id);
                }
                foreach (RecognitionResult recognitionResult in recognitionFieldResults)
                {
                    index++;
                    if (WithProgressInfo)
                        _eventManager.OnReportProgress("Lösche Erkanntes Ergebnis " + index, MathExtensions.GetPercent(countAllDocuments, index));
                    // Field-level results are deleted last, after the final results.
                    _ciService.DeleteResult(recognitionResult.Id);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            finally
            {
                if (WithProgressInfo)
                    _eventManager.OnProgressEnds("Vorgang abgeschlossen");
            }
        }

        /// <summary>
        /// Reports true when the field's completion settings contain a display format that is
        /// missing or not offered by the given field type.
        /// </summary>
        public bool HasBadAttachedCompletionFormat(int fieldId, FieldType fieldType)
        {
            ICompletionFieldBehaviorService completionFieldBehaviorService = IoC_Kernel.Kernel.Instance.Get<ICompletionFieldBehaviorService>();
            DoctypeDisplaySettingContainer fieldBehavior = completionFieldBehaviorService.GetSettingContainer(fieldId);


            // Any setting without a display format makes the answer true at once. This check also
            // ensures the loop below never reads a null DisplayFormat.
            if (fieldBehavior.DoctypeSettings.Any(v => v.DisplayFormat == null))
                return true;
            bool floatHasFormat = true;
            // A field type that is not a FormatFieldType gives an empty list, so any non-empty
            // settings list then yields true.
            IList<Format> availableFormats = (fieldType as FormatFieldType)?.AssignedFormats ?? new List<Format>();
            foreach (DoctypeDisplaySetting doctypeSetting in fieldBehavior.DoctypeSettings)
            {
                // CompareTo returns a bool here and is used as an equality test between format
                // providers.
                if (!availableFormats.Any(x => x.FormatProvider.CompareTo(doctypeSetting.DisplayFormat.FormatProvider)))
                {
                    floatHasFormat = false;
                }
            }
            // The result is true as soon as one setting matches no available provider. For
            // example, with three settings of which one matches, the method returns true. With no
            // settings at all, it returns false.
            return !floatHasFormat;
        }

        /// <summary>
        /// Clears every display or export format that none of the type's assigned formats matches
        /// by provider, then saves the settings container. Types that are not FormatFieldType
        /// return before any settings are loaded or saved.
        /// </summary>
        public void CorrectAttachedFormats(int fieldId, FieldType fieldType)
        {
            ICompletionFieldBehaviorService completionFieldBehaviorService = IoC_Kernel.Kernel.Instance.Get<ICompletionFieldBehaviorService>();
            if (!(fieldType is FormatFieldType formatFieldType))
                return;
            IList<Format> availableFormats = formatFieldType.AssignedFormats;
            DoctypeDisplaySettingContainer fieldBehavior = completionFieldBehaviorService.GetSettingContainer(fieldId);
            foreach (DoctypeDisplaySetting doctypeSetting in fieldBehavior.DoctypeSettings)
            {
                // A null format is left as it is; the null check prevents dereferencing it in the
                // provider comparison.
                if (doctypeSetting.DisplayFormat != null)
                    if (availableFormats.All(v => !v.FormatProvider.CompareTo(doctypeSetting.DisplayFormat.FormatProvider)))
                        doctypeSetting.DisplayFormat = null;
                // Export formats are checked on their own, so one setting can lose its export
                // format and keep its display format.
                if (doctypeSetting.ExportFormat != null)
                    if (availableFormats.All(v => !v.FormatProvider.CompareTo(doctypeSetting.ExportFormat.FormatProvider)))
                    doctypeSetting.ExportFormat = null;

            }
            // The whole container is saved once after the loop, even when no format was cleared.
            completionFieldBehaviorService.Update(fieldBehavior);
        }

        /// <summary>
        /// Mirrors HasBadAttachedCompletionFormat but tests ExportFormat, returning true for a
        /// missing export format or one whose provider matches no available format.
        /// </summary>
        public bool HasBadAttachedExportFormat(int fieldId, FieldType fieldType)
        {
            ICompletionFieldBehaviorService completionFieldBehaviorService = IoC_Kernel.Kernel.Instance.Get<ICompletionFieldBehaviorService>();
            DoctypeDisplaySettingContainer fieldBehavior = completionFieldBehaviorService.GetSettingContainer(fieldId);


            // Returns early on any missing export format, which also keeps the loop below from
            // dereferencing a null ExportFormat.
            if (fieldBehavior.DoctypeSettings.Any(v => v.ExportFormat == null))
                return true;
            bool floatHasFormat = true;
            // A field type that is not a FormatFieldType gives an empty list, so any remaining
            // setting counts as unmatched.
            IList<Format> availableFormats = (fieldType as FormatFieldType)?.AssignedFormats ?? new List<Format>();
            foreach (DoctypeDisplaySetting doctypeSetting in fieldBehavior.DoctypeSettings)
            {
                if (!availableFormats.Any(x => x.FormatProvider.CompareTo(doctypeSetting.ExportFormat.FormatProvider)))
                {
                    floatHasFormat = false;
                }
            }
            // The result is true as soon as one setting matches no available provider. With no
            // settings at all, it returns false.
            return !floatHasFormat;
        }
    }
}
