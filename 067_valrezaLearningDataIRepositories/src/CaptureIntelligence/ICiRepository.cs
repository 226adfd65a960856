/*
 * Declares the capture intelligence store in one contract. It covers CI rules, cultures, OCR
 * normalizations for a given normalization table type, and custom settings, each with insert,
 * update, delete and read. Reads and bulk deletes are scoped by a CiDbContentContainer, and most
 * take a flag for exact matching. It also deletes results and final results by id, reports change
 * times for regex lists and custom settings, and lists custom settings that lack an archive id.
 */
using System;
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories.CaptureIntelligence
{
    /// <summary>
    /// Contract of CiRepository, as the learning services reach it through the kernel.
    /// </summary>
    public interface ICiRepository : IRepository, IDisposable
    {
        void InsertCiObject(Learning.Domain.Entities.CI.CiRule obj);
        void DeleteCiObject(Learning.Domain.Entities.CI.CiRule obj);
        void UpdateCiObject(Learning.Domain.Entities.CI.CiRule obj);
        List<CiRule> GetCaptureIntelligenceBase();
        Learning.Domain.Entities.CI.CiRule GetCaptureIntelligenceBase(int id);
        /// <summary>
        /// Two bulk-delete overloads: with an explicit exact-search flag and without one, whose
        /// matching is decided by the implementation.
        /// </summary>
        void DeleteCiObjects(CiDbContentContainer ci, bool searchExcat);
        void DeleteCiObjects(CiDbContentContainer ci);
        List<CiRule> GetCiRules(CiDbContentContainer container, bool searchExact);
        void DeleteCulture(Culture culture);
        void InsertCulture(Culture culture);
        void UpdateCulture(Culture culture);
        void UpdateOcrNormalization(OcrNormalization ocrNormalization, OcrNormalizationTable ocrNormalizationTable);
        void DeleteOcrNormalization(OcrNormalization ocrNormalization, OcrNormalizationTable ocrNormalizationTable);
        void InsertOcrNormalization(OcrNormalization ocrNormalization, OcrNormalizationTable ocrNormalizationTable);
        List<OcrNormalization> GetOcrNormalizations(CiDbContentContainer container, OcrNormalizationTable tableType, bool searchExact);
        List<Culture> GetCultures();
        void DeleteFinalResult(int id);
        void DeleteResult(int id);
        bool LastChangeOnChangedForRegexList(DateTime lastChangeOn, int regexListId);
        /// <summary>
        /// Narrows custom settings by container, exact-search flag, processing step number and
        /// event name together.
        /// </summary>
        List<CustomSetting> GetCustomSettings(CiDbContentContainer container, bool searchExact, int processingStep, string eventName);
        void DeleteCustomSettings(CiDbContentContainer ci, bool searchExact);
        void DeleteCustomSettings(CiDbContentContainer ci);
        void DeleteCustomSetting(CustomSetting obj);
        void InsertCustomSetting(CustomSetting obj);
        void UpdateCustomSetting(CustomSetting obj);
        /// <summary>
        /// Three forms of the same query: all settings without an archive id, only those from a
        /// minimum date, or just their count.
        /// </summary>
        List<CustomSetting> GetCustomSettingsWithoutArchiveIdSet();
        List<CustomSetting> GetCustomSettingsWithoutArchiveIdSet(DateTime minDate);
        int GetCustomSettingsCountWithoutArchiveIdSet();
        bool LastChangeOnChangedForCustomSettings(DateTime lastChangeOn);
        void Refresh(CustomSetting customSetting);
        CustomSetting GetCustomSettingById(int id);
        void UpdatePriority(CustomSetting rule);
    }
}
