/*
 * Serves capture-intelligence data (CiRule objects, cultures and custom settings) through the
 * ICiRepository contract by passing each proxy-backed call straight to WebConnection.Proxy. No
 * member here keeps state, caches or reshapes data. Arguments go out as received, and the proxy's
 * return value comes back unchanged, so any filtering or matching, such as the searchExact switch,
 * happens behind the proxy. The two LastChangeOnChanged checks take a timestamp, plus a list id
 * for regex lists, and return the proxy's bool answer without comparing anything on this side.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Data.IRepositories.CaptureIntelligence;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.ValueObjects.CI;

namespace valreza.Learning.Data.Repositories.Web.CaptureIntelligence
{
    public partial class CiRepositoryWeb : RepositoryBase, ICiRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(CiRepositoryWeb));

        /// <summary>
        /// The unit of work goes only to RepositoryBase. None of the forwarding members below reads
        /// it, because each one goes through WebConnection.Proxy instead.
        /// </summary>
        public CiRepositoryWeb(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// Sends the rule to the proxy with no null check or validation here, so any failure
        /// surfaces as whatever the proxy throws.
        /// </summary>
        public void InsertCiObject(CiRule obj)
        {
           WebConnection.Proxy.InsertCiObject(obj);
        }

        /// <summary>
        /// This parameterless overload fetches the whole CiRule list in one proxy call and applies
        /// no filter on this side.
        /// </summary>
        public List<CiRule> GetCaptureIntelligenceBase()
        {
            return WebConnection.Proxy.GetCaptureIntelligenceBase();
        }

        /// <summary>
        /// Both container and searchExact pass through untouched, so the proxy alone decides how an
        /// exact match differs from a loose one.
        /// </summary>
        public List<CiRule> GetCiRules(CiDbContentContainer container, bool searchExact)
        {
            return WebConnection.Proxy.GetCiRules(container, searchExact);
        }

        public List<Culture> GetCultures()
        {
            return WebConnection.Proxy.GetCultures();
        }

        /// <summary>
        /// Forwards all four filters in the same order. processingStep and eventName are not
        /// checked here, so a null eventName or any int value reaches the proxy as is.
        /// </summary>
        public List<CustomSetting> GetCustomSettings(CiDbContentContainer container, bool searchExact, int processingStep, string eventName)
        {
            return WebConnection.Proxy.GetCustomSettings(container, searchExact, processingStep, eventName);
        }

        /// <summary>
        /// Delete, insert and update of a custom setting each make one proxy call and return
        /// nothing. Success shows only as the absence of an exception.
        /// </summary>
        public void DeleteCustomSetting(CustomSetting obj)
        {
            WebConnection.Proxy.DeleteCustomSetting(obj);
        }

        public void InsertCustomSetting(CustomSetting obj)
        {
            WebConnection.Proxy.InsertCustomSetting(obj);
        }

        public void UpdateCustomSetting(CustomSetting obj)
        {
            WebConnection.Proxy.UpdateCustomSetting(obj);
        }

        /// <summary>
        /// Returns the proxy's verdict for the given timestamp. No comparison against lastChangeOn
        /// is made in this class.
        /// </summary>
        public bool LastChangeOnChangedForCustomSettings(DateTime lastChangeOn)
        {
            return WebConnection.Proxy.LastChangeOnChangedForCustomSettings(lastChangeOn);
        }

        /// <summary>
        /// The list read and the count read below are separate proxy calls. A count taken before
        /// fetching the list can therefore differ from the list's length if the data changes
        /// between the two calls.
        /// </summary>
        public List<CustomSetting> GetCustomSettingsWithoutArchiveIdSet()
        {
            return WebConnection.Proxy.GetCustomSettingsWithoutArchiveIdSet();
        }

        public int GetCustomSettingsCountWithoutArchiveIdSet()
        {
            return WebConnection.Proxy.GetCustomSettingsCountWithoutArchiveIdSet();
        }

        public void DeleteCiObject(Learning.Domain.Entities.CI.CiRule obj)
        {
            throw new NotImplementedException();
        }

        public void DeleteCiObjects(CiDbContentContainer ci)
        {
            throw new NotImplementedException();
        }

        public void DeleteCiObjects(CiDbContentContainer ci, bool searchExcat)
        {
            throw new NotImplementedException();
        }

        public void DeleteCulture(Culture culture)
        {
            throw new NotImplementedException();
        }

        public void DeleteCustomSettings(CiDbContentContainer ci)
        {
            throw new NotImplementedException();
        }

        public void DeleteCustomSettings(CiDbContentContainer ci, bool searchExact)
        {
            throw new NotImplementedException();
        }

        public void DeleteFinalResult(int id)
        {
            throw new NotImplementedException();
        }

        public void DeleteOcrNormalization(OcrNormalization ocrNormalization, OcrNormalizationTable ocrNormalizationTable)
        {
            throw new NotImplementedException();
        }

        public void DeleteResult(int id)
        {
            throw new NotImplementedException();
        }

        public Learning.Domain.Entities.CI.CiRule GetCaptureIntelligenceBase(int id)
        {
            throw new NotImplementedException();
        }

        public CustomSetting GetCustomSettingById(int id)
        {
            throw new NotImplementedException();
        }

        public List<CustomSetting> GetCustomSettingsWithoutArchiveIdSet(DateTime minDate)
        {
            throw new NotImplementedException();
        }

        public List<OcrNormalization> GetOcrNormalizations(CiDbContentContainer container, OcrNormalizationTable tableType, bool searchExact)
        {
            throw new NotImplementedException();
        }

        public void InsertCulture(Culture culture)
        {
            throw new NotImplementedException();
        }

        public void InsertOcrNormalization(OcrNormalization ocrNormalization, OcrNormalizationTable ocrNormalizationTable)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Makes the same proxy call as RegexListRepositoryWeb.LastChangeOnChangedForRegexList, so
        /// both repositories forward identical arguments for the same regexListId and timestamp.
        /// </summary>
        public bool LastChangeOnChangedForRegexList(DateTime lastChangeOn, int regexListId)
        {
            return WebConnection.Proxy.LastChangeOnChangedForRegexList(lastChangeOn, regexListId);
        }

        public void Refresh(CustomSetting customSetting)
        {
            throw new NotImplementedException();
        }

        public void UpdateCiObject(Learning.Domain.Entities.CI.CiRule obj)
        {
            throw new NotImplementedException();
        }

        public void UpdateCulture(Culture culture)
        {
            throw new NotImplementedException();
        }

        public void UpdateOcrNormalization(OcrNormalization ocrNormalization, OcrNormalizationTable ocrNormalizationTable)
        {
            throw new NotImplementedException();
        }

        public void UpdatePriority(CustomSetting rule)
        {
            throw new NotImplementedException();
        }
    }
}
