/*
 * Declares the capture-intelligence service: upkeep of CI rules, cultures, OCR normalizations and
 * custom settings, translation and checking of values against candidate formats, and per-page and
 * per-field decisions on what recognition, OCR and export leave out. Rule, normalization and
 * custom-setting queries take a CiDbContentContainer, several of them with a searchExact flag.
 * Custom settings go from lookup by event name and processing step, through filtering for one
 * document, to their resolved condition and action implementations.
 */
using System.Collections.Generic;
using System.Globalization;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices.CaptureIntelligence;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.CI.Regexes;
using valreza.Workflow.Core;

namespace valreza.Learning.Core.IServices
{
    public interface ICIService : IService
    {
        CiRule GetCaptureIntelligenceBase(int id);
        List<CiRule> GetCaptureIntelligenceBase();
        void InsertOrUpdate(CiRule rule);
        void UpdateCiObject(CiRule obj);
        void InsertCiObject(CiRule obj);
        void DeleteCiObject(CiRule obj);
        void DeleteCiObjects(CiDbContentContainer ci);
        void DeleteCiObjects(CiDbContentContainer ci, bool searchExact);
        List<CiRule> GetCiRules(CiDbContentContainer container, bool searchExact);
        void DeleteCulture(Culture culture);
        void InsertCulture(Culture culture);
        void UpdateCulture(Culture culture);
        CultureInfo GetCultureInfo(int lcid);
        List<Culture> GetCultures();
        void UpdateOcrNormalization(OcrNormalization ocrNormalization, OcrNormalizationTable ocrNormalizationTable);
        void DeleteOcrNormalization(OcrNormalization ocrNormalization, OcrNormalizationTable ocrNormalizationTable);
        void InsertOcrNormalization(OcrNormalization ocrNormalization, OcrNormalizationTable ocrNormalizationTable);
        List<OcrNormalization> GetOcrNormalizations(CiDbContentContainer container, OcrNormalizationTable tableType, bool searchExact);
        /// <summary>
        /// Both translate methods return a bool and receive the candidate formats as an IList; the
        /// learning-field version also receives a list of cache fields.
        /// </summary>
        bool TranslateRecognitionResultFormats(RecognitionResult result, FieldType fieldType, Field field,
            IList<Format> possibleFormats);
        bool TranslateLearningFieldFormats(LearningField learningField, FieldType fieldType, Field field,
            IList<Format> possibleFormats, List<CacheField> cacheFields);
        /// <summary>
        /// The profile and the special formats are optional and default to null.
        /// </summary>
        StandardFormatMatchResult CheckTrainingItem(string text, object completionText, Field field,
            IList<Format> possibleFormats, int clientId, Profile profile = null, IList<SpecialFormat> specialFormats = null);
        /// <summary>
        /// Returns an int LCID, the same kind of value GetCultureInfo takes.
        /// </summary>
        int GetDefaultLcid();
        List<string> CreateRegexes(RegexImportSettings regexImportSettings, List<string> values);
        void DeleteFinalResult(int id);
        void DeleteResult(int id);
        void Delete(CiRule ciRule);
        CiMethodInfo GetMethodInfo(CiRule ciRule);
        void InitializeCiRule(CiRule ciRule);
        void InitializeCi();
        /// <summary>
        /// arguments is optional and null by default.
        /// </summary>
        void CreateMethod(CiRule ciRule, CiDbContentContainer container, CiMethodInfo methodInfo, object[] arguments = null);
        void SetupFormatorInvariantCulture(Format format);

        /// <summary>
        /// Obsolete with a warning only, so callers still build; the attribute points to
        /// CompletionFieldBehaviorService instead.
        /// </summary>
        [System.Obsolete("Use CompletionFieldBehaviorService")]
        List<Format> GetFormats(int fieldId, FormatTable formatTable);

        CustomSetting GetCustomSettingById(int id);
        void UpdateCustomSetting(CustomSetting obj);
        void InsertCustomSetting(CustomSetting obj);
        void DeleteCustomSetting(CustomSetting obj);
        void DeleteCustomSettings(CiDbContentContainer ci);
        void DeleteCustomSettings(CiDbContentContainer ci, bool searchExact);

        /// <summary>
        /// Selects by container, processing step and event name, the same step and event pair that
        /// ICustomSettingProcessor.RunCustomSettings receives.
        /// </summary>
        List<CustomSetting> GetCustomSettings(CiDbContentContainer container, bool searchExact, int processingStep, string eventName);

        /// <summary>
        /// Condition and action implementations are resolved from a type name string.
        /// </summary>
        ICustomSettingCondition GetCustomSettingCondition(string typeName);

        ICustomSettingAction GetCustomSettingAction(string typeName);

        /// <summary>
        /// Takes candidate settings and one document and returns the ones to run;
        /// filterByClientAndSender decides whether client and sender take part in the filter.
        /// </summary>
        List<CustomSetting> GetCustomSettingsToRun(List<CustomSetting> possibleCustomSettings,
            DocumentContainer documentContainer, bool filterByClientAndSender);

        void RefreshCustomSetting(CustomSetting customSetting);
        List<CustomSetting> GetAllCustomSettings();
        /// <summary>
        /// Recognition and OCR are asked separately, so a page can be left out of one step and kept
        /// in the other.
        /// </summary>
        bool IgnorePageInRecognition(int page, DocumentContainer documentContainer, Profile profile);
        bool IgnorePageInOcr(int page, DocumentContainer documentContainer, Profile profile);
        Dictionary<Field, Field> GetGroupedSearchFieldAndField();
        bool IgnoreFieldInExport(Field field, int doctypeId);
        CustomSetting CreateCustomSettingFromContainer(CiDbContentContainer ciDbContentContainer, int processingStep, string eventName);
        /// <summary>
        /// Return stored actions or conditions keyed to their resolved implementations.
        /// </summary>
        Dictionary<CustomSettingAction, ICustomSettingAction> GetActionsForCustomSettingForm(CustomSetting customSetting);
        Dictionary<CustomSettingCondition, ICustomSettingCondition> GetConditionsForCustomSettingForm(CustomSetting customSetting);
        List<CustomSettingsActionMapper> GetPossibleActionsForCustomSettingForm(CustomSetting setting, 
            CustomSettingAction action, Profile profile);
        List<CustomSettingsConditionMapper> GetPossibleConditionsForCustomSettings(CustomSetting setting,
            CustomSettingCondition condition, Profile profile);

        /// <summary>
        /// Still part of the contract, so implementations must provide it, while callers get an
        /// obsolete warning.
        /// </summary>
        [System.Obsolete("Delete")]
        void InsertFormat(Format attachedFormat, FormatTable completion);
        [System.Obsolete("Delete")]
        void Update(Format attachedFormat);
    }
}
