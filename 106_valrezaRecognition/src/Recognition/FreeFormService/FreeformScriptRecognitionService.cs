/*
 * Runs a fixed chain of free-form recognition passes over one RecognitionContainer, all reading
 * and writing the same RecognitionDocument. Each pass sits in its own try/catch, so a failing pass
 * only logs a warning and the later passes still run. Order matters: the two ERP services and the
 * keyword-file pass add results first. Clearing for profile-excluded fields then runs, so it sees
 * whatever CapturingSkript results those passes left. The document-date fallback comes last, so it
 * can see every earlier result and add a date only when none exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ninject;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.ValbeNor.Recognition.FieldValidator;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Recognition.FieldValidator;
using valreza.Recognition.Recognition.FreeFormService.CorrectTables;

namespace valreza.Recognition.Recognition.FreeFormService
{
    /// <summary>
    /// Holds no instance state beyond the static logger, so one instance can serve many containers;
    /// services are resolved from the IoC kernel on each call.
    /// </summary>
    public class FreeformScriptRecognitionService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(FreeformScriptRecognitionService));

        /// <summary>
        /// Returns silently when the container, its page reader or its recognition document is
        /// missing, so no pass runs on partial input.
        /// </summary>
        public void Recognize(RecognitionContainer container)
        {
            if (container == null || container.MultiPageResultReader == null || container.RecognitionDocument == null) return;
            try
            {
                var oldErpService = new ERPDataRecognitionService();
                // The older service runs without the clean-OCR fallback while the additional
                // service below runs with it.
                oldErpService.UseCleanOcrWhenNoResult = false;
                oldErpService.Recognize(container);
            }
            catch (Exception e)
            {
                _log.Warn(e);
            }
            
            try
            {
                var newErpDataService = new AdditionalFreeFormRecognitionService();
                newErpDataService.UseCleanOcrWhenNoResult = true;
                newErpDataService.Recognize(container);
            }
            catch (Exception e)
            {
                _log.Warn(e);
            }

            try
            {
                // Fields with keyword files get a further search after both ERP services have
                // written their results.
                RecognizeByConfigFiles(container);
            }
            catch (Exception e)
            {
                _log.Warn(e);
            }
            
            try
            {
                // Must follow the recognizer passes so that script-sourced results they produced
                // for excluded fields get cleared.
                ClearFFResultsByProfileSettings(container);
            }
            catch (Exception e)
            {
                _log.Warn(e);
            }

            try
            {
                // Table correction runs after clearing, so it works on the already filtered
                // results.
                CorrectPaintingTable correctionTable = new CorrectPaintingTable();
                correctionTable.Correct(container);
            }
            catch (Exception e)
            {
                _log.Warn(e);
            }

            try
            {
                FindDocumentDate(container);
            }
            catch (Exception e)
            {
                _log.Warn(e);
            }
        }
        

        /// <summary>
        /// Last-resort InvoiceDate search: when the field has no final, possible or free-form
        /// result, it scans the top half of the first page for the topmost text that parses as a
        /// plausible past date. It adds that text as a possible result. It has its own try/catch,
        /// so a failure here is only logged.
        /// </summary>
        private void FindDocumentDate(RecognitionContainer container)
        {
            try
            {
                if (container == null || container.MultiPageResultReader == null) return;
                var recognitionDocument = container.RecognitionDocument;
                if (recognitionDocument == null) return;

                var profileSerivce = AF.Common.IoC_Kernel.Kernel.Instance.Get<IProfileService>();
                var profile = container.Profile;
                
                // The whole fallback can be switched off by this profile setting.
                var enabled = profile.GetCustomSettingValue(CaptureThis.Common.Profiles.ProfileCustomSettingConstants.RECOGNITION_FF_USE_FIRSTDATE_AS_DOCUMENTDATE, true);
                if (!enabled) return;
                var allFields = profileSerivce.GetRelevantFieldsForProfile(profile);
                var noFFFields = profile.GetCustomSettingValues(CaptureThis.Common.Profiles.ProfileCustomSettingConstants.Disable_FF_Recognition_For_InternalFieldNameList);
                // Honours the same exclusion list that ClearFFResultsByProfileSettings uses,
                // matching the exact text "InvoiceDate", so an excluded date field never gets a
                // script result here.
                if (noFFFields.Contains("InvoiceDate")) return;
                var field = allFields.FirstOrDefault(x => x.InternalName == "InvoiceDate");
                if (field == null)
                {
                    _log.Warn("Field InvoiceDate is not on any used Doctype");
                    return;
                }
                
                // Any existing final, possible or free-form InvoiceDate result stops the search,
                // so this step never competes with or overrides earlier passes.
                var finalResult = recognitionDocument.GetFinalResult(field);
                if(finalResult != null && !finalResult.IsEmpty){
                    DebugCTTools.WriteLine4Debug($"Found existing final Result: {finalResult}");
                    return;
                } 
                var possibleResults = recognitionDocument.GetPossibleResults(field);
                if (possibleResults.Any())
                {
                    DebugCTTools.WriteLine4Debug("Found possible Date: " + String.Join(",", possibleResults.Select(x=>x.Text)));
                    return;
                }
                possibleResults = recognitionDocument.GetPossibleFFResults(field);
                if (possibleResults.Any())
                {
                    DebugCTTools.WriteLine4Debug("Found FF-Date: " + String.Join(",", possibleResults.Select(x=>x.Text)));
                    return;
                }
                // Only the first page result is searched.
                var pageResult = container.MultiPageResultReader.FirstOrDefault();
                if (pageResult != null)
                {
                    var fieldFormatParses = AF.Common.IoC_Kernel.Kernel.Instance.Get<IFieldFormatParser>();
                    // Limits the search to the upper half of the page height.
                    var maxY = pageResult.ImageHeight / 2;
                    // Keeps groups whose bottom lies strictly between 0 and the half-height line,
                    // sorted top to bottom, so the first accepted match is the highest on the
                    // page.
                    var possibleOcrItems = pageResult.ShortGroups.Where(x => x.Region.Bottom > 0 && x.Region.Bottom < maxY).OrderBy(x => x.Region.Top).ToArray();

                    foreach (var possibleOcrItem in possibleOcrItems)
                    {
                        if (possibleOcrItem.Region.Bottom > maxY)
                            break;
                        // Texts under 8 characters are not parsed: "1.1.24" (6 characters) is
                        // skipped, "01.01.2024" (10) goes to the parser.
                        if(possibleOcrItem.Text.Length < 8) continue;
                        // The parser gets the field and the client id.
                        ParseResult result = fieldFormatParses.Parse(field, possibleOcrItem.Text, container.ClientId);
                        if (result.Matched)
                        {
                            RecognitionResult rr = new RecognitionResult(RecognitionSource.CapturingSkript, field.Id, field.Name, field.InternalName);
                            rr.LinkedOcrItem = possibleOcrItem;
                            var dt = result.ParsedValue as DateTime?;
                            // A parsed value that is not a DateTime becomes null, and lifted
                            // comparisons with null are false, so such values are skipped. A date
                            // must be earlier than both the current time and the document's
                            // creation date.
                            if (dt < DateTime.Now && dt < recognitionDocument.CreationDate)
                            {
                                // Dates more than a year before the creation date are passed over
                                // and the scan continues: a date 14 months earlier is skipped, one
                                // 2 months earlier is accepted.
                                if(dt.Value.AddYears(1) < recognitionDocument.CreationDate) continue;
                                rr.Set(result.ParsedText, result.ParsedValue);
                                recognitionDocument.AddPossibleResult(rr);
                                DebugCTTools.WriteLine4Debug($"Found {rr} by first Format Match");
                                // Stops after the first accepted date, so at most one possible
                                // result is added.
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _log.Warn(e);
            }
        }

        /// <summary>
        /// Runs the keyword-file finder for each profile field whose internal name has a keyword
        /// file. A quick return when no files are defined avoids resolving the profile service.
        /// </summary>
        private static void RecognizeByConfigFiles(RecognitionContainer container)
        {
            var allDefinedInternalNames =
                FreeFormValueByKeywordFinder.GetInternalNamesForKeywordFiles();
            if (allDefinedInternalNames.Count <= 0)
                return;
            try
            {
                var ffKeywordFinder = new FreeFormValueByKeywordFinder();
                var profileSerivce = AF.Common.IoC_Kernel.Kernel.Instance.Get<IProfileService>();
                // Internal names are compared case-insensitively here, unlike the exact match in
                // ClearFFResultsByProfileSettings.
                var allfields = profileSerivce.GetRelevantFieldsForProfile(container.Profile)
                    .Where(@field => allDefinedInternalNames.Any(x => String.Equals(@field.InternalName, x, StringComparison.InvariantCultureIgnoreCase)))
                    .ToList();
                foreach (var field in allfields)
                {
                    // A failure on one field is logged as an error and the remaining fields are
                    // still processed.
                    try
                    {
                        FieldValidationBase validator;
                        // The validator follows the field type. Any field that is neither amount
                        // nor date gets the invoice-number validator.
                        if (field.IsAmountType())
                        {
                            validator = new ValidationAmount();
                        }else if (field.IsDateType())
                        {
                            validator = new ValidationDate();
                        }
                        else
                        {
                            validator = new ValidationInvoiceNo();
                        }
                        // A new list is created for each field, so invalid values found for one
                        // field are not carried into the next.
                        var invalidValues = new List<string>();
                        ffKeywordFinder.Recognize(container, field.InternalName, invalidValues, validator);
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// For every internal name in the profile's exclusion list, clears CapturingSkript results
        /// for the matching field in three places. These are the document-level results, the
        /// per-page free-form results and each page's result lists. Names with no matching relevant
        /// field are ignored, and each name has its own try/catch.
        /// </summary>
        public void ClearFFResultsByProfileSettings(RecognitionContainer container)
        {
            var noFFFields = container.Profile.GetCustomSettingValues(CaptureThis.Common.Profiles.ProfileCustomSettingConstants.Disable_FF_Recognition_For_InternalFieldNameList);
            var profileSerivce = AF.Common.IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            var allfields = profileSerivce.GetRelevantFieldsForProfile(container.Profile);
            foreach (var internalNameOfField in noFFFields)
            {
                try
                {
                    // Exact, case-sensitive comparison against the configured name.
                    var field = allfields.FirstOrDefault(x=>  x.InternalName == internalNameOfField);
                    if (field != null)
                    {
                        var recognitionDocument = container.RecognitionDocument;
                        if (recognitionDocument.Results != null)
                        {
        
                            foreach (var recognitionResult in recognitionDocument.Results.Values)
                            {
                                ClearIfFieldMatchesAndSourceIsScript(recognitionResult, field);
                            }
                        }
        
                        // Free-form results are nested per page, so two loops are needed to reach
                        // each result.
                        if (recognitionDocument.FreeFormResults != null && recognitionDocument.FreeFormResults.PageResults!= null)
                        {
                            foreach (var recognitionResultList in recognitionDocument.FreeFormResults.PageResults.Values)
                            {
                                foreach (var recognitionResult in recognitionResultList.Values)
                                {
                                    ClearIfFieldMatchesAndSourceIsScript(recognitionResult, field);
                                }
                            }
                        }
        
                        if (recognitionDocument.Pages != null)
                        {
                            // Page results map to lists of results, hence the third nesting level.
                            foreach (var recognitionPage in recognitionDocument.Pages.Values)
                            {
                                foreach (var recognitionResultList in recognitionPage.Results.Values)
                                {
                                    foreach (var recognitionResult in recognitionResultList)
                                    {
                                        ClearIfFieldMatchesAndSourceIsScript(recognitionResult, field);
                                    }
                                    
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    
                    _log.Error(e);
                }
            }
            
        }
        /// <summary>
        /// Walks the same three result stores as ClearFFResultsByProfileSettings, once per
        /// amount-type field. A result is cleared only when its internal value is a decimal equal
        /// to zero and it matches the field and came from CapturingSkript. Recognize does not call
        /// this method.
        /// </summary>
        public void DeleteZeroAmounts(RecognitionContainer container)
        {
            var profileSerivce = AF.Common.IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            var allfields = profileSerivce.GetRelevantFieldsForProfile(container.Profile).Where(x=>x.IsAmountType()).ToList();
            foreach (var field in allfields)
            {
                try
                {
                    var recognitionDocument = container.RecognitionDocument;
                    if (recognitionDocument.Results != null)
                    {

                        foreach (var recognitionResult in recognitionDocument.Results.Values)
                        {
                            // A null or non-decimal value becomes null after the cast and compares
                            // unequal to zero, so it is kept.
                            if (recognitionResult.InternalValue as decimal? == 0.0m)
                                ClearIfFieldMatchesAndSourceIsScript(recognitionResult, field);
                        }
                    }

                    if (recognitionDocument.FreeFormResults != null && recognitionDocument.FreeFormResults.PageResults!= null)
                    {
                        foreach (var recognitionResultList in recognitionDocument.FreeFormResults.PageResults.Values)
                        {
                            foreach (var recognitionResult in recognitionResultList.Values)
                            {
                                if (recognitionResult.InternalValue as decimal? == 0.0m) 
                                    ClearIfFieldMatchesAndSourceIsScript(recognitionResult, field);
                            }
                        }
                    }

                    if (recognitionDocument.Pages != null)
                    {
                        foreach (var recognitionPage in recognitionDocument.Pages.Values)
                        {
                            foreach (var recognitionResultList in recognitionPage.Results.Values)
                            {
                                foreach (var recognitionResult in recognitionResultList)
                                {
                                    if (recognitionResult.InternalValue as decimal? == 0.0m) 
                                        ClearIfFieldMatchesAndSourceIsScript(recognitionResult, field);
                                }
                                
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    _log.Error(e);
                }
            }
        }

        /// <summary>
        /// Clears a result only when it belongs to the field and came from CapturingSkript; results
        /// from any other source are left as they are.
        /// </summary>
        private static void ClearIfFieldMatchesAndSourceIsScript(RecognitionResult recognitionResult, valreza.Learning.Domain.Entities.Recognition.Field field)
        {
            if (recognitionResult == null) return;
            // Matching any one of name, id or internal name is enough, so a result still matches
            // when some of its identifiers differ from the field's.
            if (
                (recognitionResult.FieldName == field.Name || recognitionResult.FieldId == field.Id) ||
                recognitionResult.InternalNameOfField == field.InternalName)
            {
                if (recognitionResult.RecognitionSource == RecognitionSource.CapturingSkript)
                {
                    _log.Info($"Clear {recognitionResult} by ProfileSetting");
                    recognitionResult.ClearData();
                }

            }
        }
    }
}
