/*
 * Manages the capture-intelligence data of the learning core: CI rules, cultures, OCR
 * normalizations and custom settings. Each persistence call gets an ICiRepository from its own
 * unit of work, commits on success, and in most methods logs and rethrows on failure.
 * CheckTrainingItem is the parsing core: it runs candidate formats, or the older field parser,
 * over a text and decides whether the parsed values agree, and the two Translate methods build on
 * its result. Cultures and custom settings are also kept in EntityCache, so reads of them refresh
 * or fill the cache first and then filter from it. The rest builds rule formulas, decides which
 * custom settings apply to a document, and assembles the condition and action choices offered for
 * a profile.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureIntelligence.Services.FormatProvider;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.CaptureIntelligence;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories.CaptureIntelligence;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.FieldBehaviour;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.CI.Regexes;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using valreza.CaptureIntelligence.Services.CustomSettings.Actions;
using valreza.CaptureIntelligence.Services.CustomSettings.Conditions;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Lookup;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.FormatProvider;
using valreza.Completion.Converter;
using valreza.Translation;
using valreza.Workflow.Core;
using IFormatProvider = valreza.Learning.Domain.ValueObjects.CI.IFormatProvider;
using Microsoft.VisualBasic;
using Ninject;

namespace valreza.Learning.Core.Services.CaptureIntelligence
{
    /// <summary>
    /// Stateless apart from the shared EntityCache and the static logger. Every data method opens a
    /// fresh unit of work, so calls from this class to its own public methods (UpdateCiObject,
    /// InsertCulture, GetCultures and others) each commit on their own and are not grouped into one
    /// transaction.
    /// </summary>
    public class CIService : valreza.Learning.Core.ServiceBase.ServiceBase, ICIService
    {
        /// <summary>
        /// Parses the rule formula and resolves the method it calls. Returns null when the formula
        /// is empty, when parsing yields no element, or when the outer element does not have
        /// exactly one argument.
        /// </summary>
        public CiMethodInfo GetMethodInfo(CiRule ciRule)
        {
            CiFormulaParser myParser = new CiFormulaParser();
            if (!string.IsNullOrEmpty(ciRule.Formula))
            {
                CiParsingElement element = myParser.ParseCompleteFormula(ciRule.Formula);
                // Only the single inner argument's formula text is handed to CiTypeManager. For
                // example, an outer element with one argument resolves that argument, while zero
                // or two arguments fall through to the null at the end.
                if (element != null && element.Arguments != null && element.Arguments.Count == 1)
                {
                    CiMethodInfo methodInfo = CiTypeManager.GetMethodInfo(element.Arguments[0].Formula);
                    return methodInfo;
                }
            }
            return null;

        }

        /// <summary>
        /// Uses the same parse rule as GetMethodInfo, but writes the resolved method's Description
        /// into Name instead of returning it. Rules with an empty formula, or with a different
        /// argument count, keep their current Name. The loaders below call this on every rule they
        /// return, so callers receive Name already set from the formula.
        /// </summary>
        public void InitializeCiRule(CiRule ciRule)
        {

            if (!string.IsNullOrEmpty(ciRule.Formula))
            {
                CiFormulaParser myParser = new CiFormulaParser();
                CiParsingElement element = myParser.ParseCompleteFormula(ciRule.Formula);
                if (element != null && element.Arguments != null && element.Arguments.Count == 1)
                {
                    CiMethodInfo methodInfo = CiTypeManager.GetMethodInfo(element.Arguments[0].Formula);
                    ciRule.Name = methodInfo.Description;
                }
            }

        }

        public CiRule GetCaptureIntelligenceBase(int id)
        {

            // Only an id of exactly 0 is rejected here, before any unit of work is opened.
            // Negative ids go on to the repository lookup.
            if (id == 0)
                throw new ArgumentException("id");

            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
                {
                    var captureIntelligenceRepository = RepositoryFactory.Get<ICiRepository>(uow);
                    CiRule captureIntelligence = captureIntelligenceRepository.GetCaptureIntelligenceBase(id);

                    // The loaded rule gets its Name from its formula before it is returned.
                    InitializeCiRule(captureIntelligence);

                    return captureIntelligence;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Loads every stored rule and initializes each one. Unlike the id overload, there is no
        /// try/catch here, so a failure propagates without being logged by this method.
        /// </summary>
        public List<CiRule> GetCaptureIntelligenceBase()
        {
            using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
            {
                var captureIntelligenceRepository = RepositoryFactory.Get<ICiRepository>(uow);
                List<CiRule> captureIntelligence = captureIntelligenceRepository.GetCaptureIntelligenceBase();

                foreach (CiRule item in captureIntelligence)
                {
                    InitializeCiRule(item);
                }

                uow.Commit();

                return captureIntelligence;
            }
        }

        /// <summary>
        /// Writes changes to a rule that already has a stored row. The null check runs outside the
        /// try, so an ArgumentNullException is not logged.
        /// </summary>
        public void UpdateCiObject(CiRule obj)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");

            try
            {
                // This check runs inside the try, so the InvalidOperationException is logged
                // before it is rethrown. An Id below 1 means the rule has no row yet;
                // InsertOrUpdate sends such rules to InsertCiObject instead.
                if (obj.Id < 1)
                    throw new InvalidOperationException("Das Ci Objekt ist noch nicht in der Datenbank vorhanden");

                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var captureIntelligenceRepository = RepositoryFactory.Get<ICiRepository>(uow);

                    captureIntelligenceRepository.UpdateCiObject(obj);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Inserts a new rule in its own committed unit of work. The repository decides how the Id
        /// is assigned.
        /// </summary>
        public void InsertCiObject(CiRule obj)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");

            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var captureIntelligenceRepository = RepositoryFactory.Get<ICiRepository>(uow);

                    captureIntelligenceRepository.InsertCiObject(obj);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Deletes one rule. Delete(CiRule) further down only forwards to this method.
        /// </summary>
        public void DeleteCiObject(CiRule obj)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");

            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var captureIntelligenceRepository = RepositoryFactory.Get<ICiRepository>(uow);

                    captureIntelligenceRepository.DeleteCiObject(obj);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Deletes every rule the repository matches against the container. This overload leaves
        /// the matching mode to the repository's default.
        /// </summary>
        public void DeleteCiObjects(CiDbContentContainer ci)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var captureIntelligenceRepository = RepositoryFactory.Get<ICiRepository>(uow);
                    captureIntelligenceRepository.DeleteCiObjects(ci);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Same as the overload above, except that searchExact is passed through and chooses
        /// between the repository's exact and non-exact container match.
        /// </summary>
        public void DeleteCiObjects(CiDbContentContainer ci, bool searchExact)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var captureIntelligenceRepository = RepositoryFactory.Get<ICiRepository>(uow);
                    captureIntelligenceRepository.DeleteCiObjects(ci, searchExact);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Loads the rules matching the container and sets each rule's Name from its formula.
        /// LoadFieldTypeFormats uses this with searchExact true to load a field type's
        /// normalization and validation rules.
        /// </summary>
        public List<CiRule> GetCiRules(CiDbContentContainer container, bool searchExact)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var captureIntelligenceRepository = RepositoryFactory.Get<ICiRepository>(uow);
                    var result = captureIntelligenceRepository.GetCiRules(container, searchExact);

                    // The rules are initialized through an ICIService resolved for the same unit
                    // of work, not through this instance, so the name lookup runs against the
                    // service bound to that unit of work.
                    var service = ServiceFactory.Get<ICIService>(uow);
                    foreach (var item in result)
                    {
                        service.InitializeCiRule(item);
                    }

                    uow.Commit();
                    return result;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Removes the culture from storage and from EntityCache.Cultures, which is keyed by Lcid.
        /// The cache entry is removed before Commit, so GetCultureInfo stops resolving that Lcid
        /// even if the commit then fails.
        /// </summary>
        public void DeleteCulture(Culture culture)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var captureIntelligenceRepository = RepositoryFactory.Get<ICiRepository>(uow);
                    captureIntelligenceRepository.DeleteCulture(culture);
                    EntityCache.Cultures.Remove(culture.Lcid);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public void InsertCulture(Culture culture)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var captureIntelligenceRepository = RepositoryFactory.Get<ICiRepository>(uow);
                    captureIntelligenceRepository.InsertCulture(culture);
                    // Adds the culture to the cache, or replaces it, under its Lcid.
                    // GetCultureInfo sees it at once without a reload.
                    EntityCache.Cultures.AddOrReplace(culture.Lcid, culture);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Writes changes to a stored culture. Unlike insert and delete, this does not touch
        /// EntityCache.Cultures, so the cached entry stays as it is until GetCultures refills the
        /// cache.
        /// </summary>
        public void UpdateCulture(Culture culture)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var captureIntelligenceRepository = RepositoryFactory.Get<ICiRepository>(uow);
                    captureIntelligenceRepository.UpdateCulture(culture);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        /// <summary>
        /// Updates an OCR normalization. The table argument tells the repository which
        /// normalization table the row belongs to.
        /// </summary>
        public void UpdateOcrNormalization(OcrNormalization ocrNormalization, OcrNormalizationTable ocrNormalizationTable)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var captureIntelligenceRepository = RepositoryFactory.Get<ICiRepository>(uow);
                    captureIntelligenceRepository.UpdateOcrNormalization(ocrNormalization, ocrNormalizationTable);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Deletes an OCR normalization from the given normalization table.
        /// </summary>
        public void DeleteOcrNormalization(OcrNormalization ocrNormalization, OcrNormalizationTable ocrNormalizationTable)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var captureIntelligenceRepository = RepositoryFactory.Get<ICiRepository>(uow);
                    captureIntelligenceRepository.DeleteOcrNormalization(ocrNormalization, ocrNormalizationTable);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Inserts an OCR normalization into the given normalization table.
        /// </summary>
        public void InsertOcrNormalization(OcrNormalization ocrNormalization, OcrNormalizationTable ocrNormalizationTable)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var captureIntelligenceRepository = RepositoryFactory.Get<ICiRepository>(uow);
                    captureIntelligenceRepository.InsertOcrNormalization(ocrNormalization, ocrNormalizationTable);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Formats are not stored through this service. Both format writers throw
        /// NotSupportedException and point callers to FormatService.
        /// </summary>
        public void InsertFormat(Format format, FormatTable formatTable)
        {
            throw new NotSupportedException("Use FormatService");
        }

        public void Update(Format attachedFormat)
        {
            throw new NotSupportedException("Use FormatService");
        }

        /// <summary>
        /// Reads the normalizations of one table type that match the container, using exact or
        /// non-exact matching as the flag selects.
        /// </summary>
        public List<OcrNormalization> GetOcrNormalizations(CiDbContentContainer container, OcrNormalizationTable tableType, bool searchExact)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var captureIntelligenceRepository = RepositoryFactory.Get<ICiRepository>(uow);
                    List<OcrNormalization> result = captureIntelligenceRepository.GetOcrNormalizations(container, tableType, searchExact);
                    uow.Commit();
                    return result;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Resolves an Lcid against the cultures that are configured, not against every culture
        /// .NET knows. If the cache is empty, it is filled once from the database through
        /// GetCultures.
        /// </summary>
        public CultureInfo GetCultureInfo(int lcid)
        {
            if (EntityCache.Cultures.Count == 0)
            {
                //Alte möglichkeit noch unterstützen falls noch keine Kulturen verfügbar sind
                GetCultures();
            }

            // Searches the cached values by Lcid, not by dictionary key, so a culture is found
            // even if it was stored under a different key.
            var culture = EntityCache.Cultures.Values.FirstOrDefault(item => item.Lcid == lcid);

            if (culture != null)
            {
                return culture.CultureInfo;
            }

            // The CultureInfo built here only supplies the culture name for the exception message.
            // The constructor itself throws CultureNotFoundException if .NET does not know the
            // Lcid.
            CultureInfo cultureInfo = new CultureInfo(lcid);
            throw new ArgumentException("Die Kultur " + cultureInfo.Name + " ist nicht als gültige Kultur hinterlegt");
        }

        /// <summary>
        /// Reloads all cultures and replaces the cache contents with them, keyed by Lcid.
        /// </summary>
        public List<Culture> GetCultures()
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var captureIntelligenceRepository = RepositoryFactory.Get<ICiRepository>(uow);
                    // The timestamp is taken before the query and stored with the cache fill, so
                    // it marks the moment from which the cached data is known to be current.
                    var dt = DateTime.Now;
                    var result = captureIntelligenceRepository.GetCultures();
                    // ToDictionary throws ArgumentException if two stored cultures share an Lcid.
                    // When that happens, neither the cache fill nor the commit takes place.
                    EntityCache.Cultures.Fill(result.ToDictionary(v => v.Lcid), dt);
                    uow.Commit();
                    return result;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Parses the recognized Text and CompletionText against the possible formats and stores
        /// the internal values on the result. It returns false as soon as a non-empty text yields
        /// no selected format. In that case, an InternalValue set from Text may already be on the
        /// result when the completion text then fails.
        /// </summary>
        public bool TranslateRecognitionResultFormats(RecognitionResult result, FieldType fieldType, Field field,
            IList<Format> possibleFormats)
        {
            if (result == null)
                throw new ArgumentNullException("result");
            if (fieldType == null)
                throw new ArgumentNullException("fieldType");
            if (possibleFormats == null)
                throw new ArgumentNullException("possibleFormats");

            // Special-format field types do not use the format pipeline. Their internal values,
            // matched formats and conflict flag are cleared, and the result counts as translated.
            if (fieldType is SpecialFormatFieldType)
            {
                result.InternalValue = null;
                result.CompletionInternalValue = null;
                result.MatchedFormats = null;
                result.FormatConflict = false;
                return true;
            }

            int defaultLcid = GetDefaultLcid();

            if (!string.IsNullOrEmpty(result.Text))
            {
                // No completion value is passed in, so CheckTrainingItem runs only the format
                // match. The result's ClientId is passed through to the older parser, which runs
                // when possibleFormats is empty.
                var parseResult = CheckTrainingItem(result.Text, null, field, possibleFormats, result.ClientId);

                if (parseResult.SelectedFormatMatchResult != null)
                {
                    result.InternalValue = parseResult.SelectedFormatMatchResult.InternalResult;
                }
                else
                {
                    // The first text that cannot be parsed stops the method, so CompletionText is
                    // not looked at in that case.
                    return false;
                }
            }

            if (!string.IsNullOrEmpty(result.CompletionText))
            {
                // Handled the same way as Text, but the parsed value goes into
                // CompletionInternalValue. An empty text on either side is skipped and does not
                // count as a failure.
                var parseResult = CheckTrainingItem(result.CompletionText, null, field, possibleFormats, result.ClientId);

                if (parseResult.SelectedFormatMatchResult != null)
                {
                    result.CompletionInternalValue = parseResult.SelectedFormatMatchResult.InternalResult;
                }
                else
                {
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// Rebuilds the attached formats of a learning field from the value cached for its field
        /// and file. It returns false when no cached value exists, when nothing parses, or when the
        /// parsed formats disagree. In those cases no new attachments are added.
        /// </summary>
        public bool TranslateLearningFieldFormats(
            LearningField learningField,
            FieldType fieldType,
            Field field,
            IList<Format> possibleFormats,
            List<CacheField> cacheFields)
        {
            // The cached value is chosen by both the field id and the learning field's file id.
            // With no such entry, the method returns before anything is deleted.
            CacheField cacheField = cacheFields.FirstOrDefault(c => c.FieldId == field.Id && c.FileId == learningField.FileId);
            if (cacheField == null)
                return false;

            // delete all before recreation
            var ciDbContentContainer = GetDbContentContainerForLearningField(learningField);

            using (var uow = CreateUnitOfWork())
            {
                var service = ServiceFactory.Get<IFormatService>();
                // The existing attachments are deleted before parsing, so they are also gone when
                // the method then returns false because of no match or a conflict.
                service.DeleteAttachedFormats(ciDbContentContainer, false);

                // Uses the default clientId and no profile or special formats, so only
                // possibleFormats, or the older parser if that list is empty, decide the match.
                var parseResult = CheckTrainingItem(cacheField.FieldValue, null, field, possibleFormats);

                // A conflict means the formats produced different values and none equals the
                // completion value. Attaching any of them would record an ambiguous format, so
                // nothing is inserted.
                if (parseResult == null || parseResult.FormatResults == null || parseResult.FormatResults.Count == 0 || parseResult.HasFormatConflict)
                {
                    return false;
                }

                // The format service's cache is initialized before the inserts that follow. The
                // meaning of the false flag lies with IFormatService.
                service.InitCache(false);

                foreach (var formatResult in parseResult.FormatResults)
                {
                    // Each result has to carry a stored format with a positive Id, because a
                    // FormatAttached links to a format by its Id. Results from special formats
                    // carry no Format, so they would stop the loop here.
                    if (formatResult.Format == null)
                        throw new InvalidOperationException("No format assigned!");

                    if (formatResult.Format.Id <= 0)
                        throw new InvalidOperationException("Can only save an FormatAttached with a FormatId");

                    var newFormatAttached = new FormatAttached(formatResult.Format, ciDbContentContainer);

                    service.InsertAttachedFormat(newFormatAttached);


                }
                uow.Commit();
            }

            return true;
        }

        /// <summary>
        /// Maps a learning field to the container column for its field table type. Only Cloud and
        /// Supplier are supported; any other table type throws NotSupportedException with the type
        /// name.
        /// </summary>
        private static CiDbContentContainer GetDbContentContainerForLearningField(LearningField learningField)
        {
            CiDbContentContainer ciDbContentContainer = new CiDbContentContainer();
            switch (learningField.TableType)
            {
                case FieldtableType.Cloud:
                    ciDbContentContainer.FieldTableCloudId = learningField.Id;
                    break;
                case FieldtableType.Supplier:
                    ciDbContentContainer.FieldTableSupplierId = learningField.Id;
                    break;
                default:
                    throw new NotSupportedException(learningField.TableType.ToString());
            }
            return ciDbContentContainer;
        }

        /// <summary>
        /// Parses a text with every candidate format and reports whether the results agree.
        /// completionText is the value a parse is compared with to resolve disagreement. When
        /// possibleFormats is null or empty, the older field parser is used instead. Special
        /// formats are parsed in addition whenever they are given.
        /// </summary>
        public StandardFormatMatchResult CheckTrainingItem(string text, object completionText, Field field,
            IList<Format> possibleFormats = null,
            int clientId = -1,
            Profile profile = null,
            IList<SpecialFormat> specialFormats = null)
        {
            // The original, uncorrected text is kept on the result, while all parsing below uses
            // the corrected copy.
            StandardFormatMatchResult parseResult = new StandardFormatMatchResult(text)
            { CompletionInternalValue = completionText };

            var results = new List<FormatResult>();

            var internalFormatResults = new List<object>();

            // Some characters are known recognition errors for certain fields and are removed
            // before parsing. A null field or null text skips this step.
            string textCorrectedWithInternalKnownErrors = text;
            if(field != null && textCorrectedWithInternalKnownErrors != null)
            {
                // For the currency field, all the listed punctuation and spaces are removed. For
                // example, "E.U-R" becomes "EUR".
                if (field.InternalName=="CurrencyUnit")
                {
                    //Currency only '—・-:,.\#' ; 
                    char[] removedChars = new char[] { '—', '•', '-', ':', ',', '.', '\\', '#', '\'', ';',' ' };
                    foreach (var item in removedChars)
                    {
                        textCorrectedWithInternalKnownErrors = textCorrectedWithInternalKnownErrors.Replace(item.ToString(), "");
                    }
                }
                else if(field.InternalName=="InvoiceNumber" && profile != null && valreza.Learning.Domain.Entities.Profiles.ProfileExtension.GetCustomSettingValue(profile, valreza.CaptureThis.Common.Profiles.ProfileCustomSettingConstants.REMOVE_SPACES_FROM_INVOICENUMBER, false))
                {
                    // For invoice numbers, spaces are removed only when the profile's custom
                    // setting for this is on. The setting defaults to false, and with no profile
                    // the text stays unchanged.
                    textCorrectedWithInternalKnownErrors = textCorrectedWithInternalKnownErrors.Replace(" ", "");
                }
            }

            // The field parser is resolved up front because both the older parsing path and the
            // special-format step below use it.
            IFieldFormatParser parser = Kernel.Instance.Get<IFieldFormatParser>();

            if (possibleFormats != null && possibleFormats.Any()) // formatteil ist gegeben
            {

                // On a developer machine, a warning is logged when a field has more than 300
                // candidate formats. This does not affect parsing.
                if (DebugTools.IsDeveloperPC()
                    )//nur für Entwickler
                {
                    #region Besondere Logausgabe für Formatfelder

                    if (possibleFormats.Count > 300)
                    {
                        _log.WarnFormat("More than 300 Formats: ({0}) for {1}", possibleFormats.Count, field);
                    }
                    #endregion
                }

                // Each format first normalizes the text with its own attached OCR normalizations,
                // then tests the normalized text. A format that throws is logged and skipped, so
                // one broken format cannot stop the other formats from being tried.
                foreach (var possibleFormat in possibleFormats)
                {
                    try
                    {
                        // convert List<OcrNormalization> to List<IOcrNormalization>
                        var normalizations = possibleFormat.AttachedOcrNormalizations.Select(c => c.NormalizationProvider);

                        // normalize text ist täte text darstellen wie er im soll ist 
                        string convertedText = possibleFormat.FormatProvider.RunNormalizations(textCorrectedWithInternalKnownErrors, normalizations);

                        // parse text

                        FormatResult formatResult = possibleFormat.FormatProvider.IsMatch(convertedText);
                        // das Format für das aktuelle Feld wird an das Ergebnis-Objekt gehängt
                        if (formatResult != null
                            && formatResult.Success)
                        {
                            // The matching format is recorded on its result, which
                            // TranslateLearningFieldFormats later needs in order to attach it.
                            formatResult.Format = possibleFormat;
                            // Some providers return a match without a parsed value. Those are
                            // parsed again from the same normalized text, so every successful
                            // result carries an internal value.
                            if (formatResult.InternalResult == null)
                            {
                                formatResult.InternalResult = possibleFormat.FormatProvider.Parse(convertedText);
                            }
                            // internalFormatResults holds the parsed values only, in the same
                            // order as results. The agreement test below works on this list.
                            internalFormatResults.Add(formatResult.InternalResult);
                            results.Add(formatResult);
                        }
                    }

                    catch (Exception e)
                    {
                        _log.Error(e);
                    }
                }


            }
            else //Alter Parser
            {
                // The older path lets the field parser choose the formats itself, using the client
                // id. Only results with a non-null FormatResults list are collected here.
                ParseResult fieldParseResult = parser.Parse(field, textCorrectedWithInternalKnownErrors, clientId);

                if (fieldParseResult != null)
                {
                    // A parsed value with no format result stops an attached debugger once, as a
                    // check for developers. Execution continues either way.
                    if (fieldParseResult.ParsedValue != null
                        && !fieldParseResult.FormatResults.Any()
                        )
                    {
                        DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Es muss mindestens ein Format vorhanden sein");
                    }


                    if (fieldParseResult.FormatResults.Any()) // es wurde ein Format gefunden
                    {
                        internalFormatResults.AddRange(fieldParseResult.FormatResults.Select(x => x.InternalResult)); ;//Sammle alle Gemeinsamkeiten
                        results.AddRange(fieldParseResult.FormatResults);
                    }
                }
            }
            try
            {
                // Special formats are tried after the normal formats whenever they are given, and
                // their match is added as one more result with no Format attached. Errors in this
                // step are logged and ignored.
                if (specialFormats != null) // new style
                {
                    ParseResult specialFormatParseResult = parser.ParseSpecialFormats(textCorrectedWithInternalKnownErrors, specialFormats.ToList());
                    if( specialFormatParseResult != null && specialFormatParseResult.Matched)
                    {
                        var specialFormatFormatResult = new FormatResult(true, specialFormatParseResult.ParsedValue, null);
                        internalFormatResults.Add(specialFormatParseResult.ParsedValue);//Sammle alle Gemeinsamkeiten
                        results.Add(specialFormatFormatResult);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            // With nothing parsed, the result is empty and reports neither a conflict nor
            // equality, so callers show the raw text without any format.
            if (results.Count == 0) // Es wurde kein Format gefunden/ formatparser lieferte kein matched zurück
            {
                parseResult.FormatResults = new List<FormatResult>();
                //Abweichungen überhaupt ohne verarbeitung anzeigen.
                parseResult.HasFormatConflict = false;
                parseResult.InternalValueEqual = false;
            }
            else
            {
                // Distinct uses each value's Equals method. If two formats both parse to 1234m,
                // the count is 1, all results are kept, and the shared value is compared with the
                // completion value.
                if (internalFormatResults.Distinct().Count() == 1)//Meine Werte sind alle gleich können default eintrag wählen
                {
                    parseResult.FormatResults = results.ToList();
                    parseResult.HasFormatConflict = false;
                    var internalValue = internalFormatResults.FirstOrDefault();
                    // try to match
                    parseResult.InternalValueEqual = FormatIsEqual(internalValue, completionText);
                }
                else
                {
                    // When the values differ, only the results that equal the completion value are
                    // kept. For example, if one format yields 1234 and another 1.234 and the
                    // completion value is 1234, only the first is kept and there is no conflict.
                    var resultsWhichAreEqual = results.Where(c => FormatIsEqual(c.InternalResult, completionText)).ToList();
                    if (resultsWhichAreEqual.Any())
                    {
                        parseResult.FormatResults = resultsWhichAreEqual;
                        parseResult.HasFormatConflict = false;
                        parseResult.InternalValueEqual = true;
                    }
                    else
                    {
                        // No result matches the completion value, so all results are kept and the
                        // conflict is reported. This includes the case where completionText is
                        // null.
                        parseResult.FormatResults = results.ToList();
                        parseResult.HasFormatConflict = true;
                        parseResult.InternalValueEqual = false;
                    }
                }
            }

            return parseResult;
        }

        /// <summary>
        /// Compares a parsed value with a completion value in three steps: plain Equals, then equal
        /// ToString output, then equality of both values translated through IFormatProvider. Two
        /// nulls are equal through the first step.
        /// </summary>
        private bool FormatIsEqual(object a, object b)
        {
            if (Equals(a, b))
                return true;
            // Catches values of different types that print the same text, for example a number and
            // a string holding the same digits.
            if (a != null && b != null)
                if (Equals(a.ToString(), b.ToString()))
                    return true;

            IFormatProviderBase aFormat = null;
            IFormatProviderBase bFormat = null;
            // Translation is only tried for values that implement IFormatProvider.
            if (a is IFormatProvider)
            {
                IFormatProvider aIFormatProvider = a as IFormatProvider;
                aFormat = aIFormatProvider.Translate();
            }
            if (b is IFormatProvider)
            {
                IFormatProvider bIFormatProvider = b as IFormatProvider;
                bFormat = bIFormatProvider.Translate();
            }

            // If a is not a translatable provider, aFormat stays null and the result is false,
            // whatever b is.
            return aFormat != null && Equals(aFormat, bFormat);
        }

        /// <summary>
        /// Returns a fixed LCID. It is not read from the cached cultures.
        /// </summary>
        public int GetDefaultLcid()
        {
            return 1031;// deutsch
        }

        /// <summary>
        /// Turns training values into a list of distinct regex strings. When values is null, an
        /// empty list is returned. Empty entries are skipped, and two values that produce the same
        /// regex are stored only once, the first one being kept.
        /// </summary>
        public List<string> CreateRegexes(RegexImportSettings regexImportSettings,
            List<string> values)
        {
            Dictionary<string, string> regexValues = new Dictionary<string, string>();

            if (values == null)
                return new List<string>();

            foreach (var value in values)
            {
                if (string.IsNullOrEmpty(value))
                    continue;

                // With FillWithZeroes, only values shorter than the configured length are used,
                // after left-padding with zeros. For example, with length 6, "123" becomes
                // "000123". Values of length 6 or more are dropped entirely.
                if (regexImportSettings.FillWithZeroes)
                {
                    if (value.Length < regexImportSettings.Lenght)
                    {
                        var trainingitem = value.PadLeft(regexImportSettings.Lenght, '0');
                        var regex = trainingitem.ToRegex();
                        if (!regexValues.ContainsKey(regex))
                        {
                            regexValues.Add(regex, trainingitem);
                        }
                    }
                }
                else
                {
                    var regex = value.ToRegex();
                    if (!regexValues.ContainsKey(regex))
                    {
                        regexValues.Add(regex, value);
                    }
                }

            }

            // Only the regex keys are returned, in sorted order. The padded training values stored
            // as dictionary values are not returned.
            return regexValues.Keys.OrderBy(x => x.Length).OrderBy(x => x).ToList();

        }

        /// <summary>
        /// Deletes a final result by id in its own unit of work. There is no try/catch, so failures
        /// are not logged here.
        /// </summary>
        public void DeleteFinalResult(int id)
        {

            using (IUnitOfWork uow = CreateUnitOfWork())
            {
                var attachmentInfoRepository = RepositoryFactory.Get<ICiRepository>(uow);
                attachmentInfoRepository.DeleteFinalResult(id);
                uow.Commit();
            }
        }

        /// <summary>
        /// Deletes a result by id in its own unit of work, in the same way as DeleteFinalResult.
        /// </summary>
        public void DeleteResult(int id)
        {
            using (IUnitOfWork uow = CreateUnitOfWork())
            {
                var attachmentInfoRepository = RepositoryFactory.Get<ICiRepository>(uow);
                attachmentInfoRepository.DeleteResult(id);
                uow.Commit();
            }
        }

        /// <summary>
        /// Simple alias for DeleteCiObject, with its null check and its error logging.
        /// </summary>
        public void Delete(CiRule ciRule)
        {
            DeleteCiObject(ciRule);
        }

        /// <summary>
        /// Sets up the base data in a fixed order: a default doctype if none exists, a doctype
        /// field for each doctype, formulas for rules that have none, an invoice amount rule when
        /// the Net, VAT and Gross fields exist, and a default culture if none is stored. Every
        /// write goes through its own committing service call.
        /// </summary>
        public void InitializeCi()
        {
            //Datentypen der Felder werden geprüft und angepasst und Checks angelegt

            //Fields
            IFieldService service = ServiceFactory.Get<IFieldService>();
            // This field list is loaded before the doctype fields are inserted, and it is only
            // reloaded further down.
            List<Field> fields = service.GetFields();

            IDoctypeService doctypeService = Kernel.Instance.Get<IDoctypeService>();

            List<Doctype> doctypes = doctypeService.GetDoctypes();


            // When there is no doctype at all, one standard document type is created. The list is
            // then reloaded so it includes the new doctype's Id.
            if (doctypes.Count == 0)
            {
                var newDoctype = new Doctype();
                newDoctype.Name = "Dokument";
                newDoctype.LastChangeOn = DateTime.Now;
                newDoctype.Description = "Standard Dokument";
                doctypeService.Insert(newDoctype);
            }

            doctypes = doctypeService.GetDoctypes();

            IFieldTypeService fieldTypeService = Kernel.Instance.Get<IFieldTypeService>();
            var fieldtypes = fieldTypeService.GetFieldtypes();

            foreach (var doctype in doctypes)
            {
                // A doctype field is created only for doctypes that have none yet, so running this
                // again adds nothing. The field gets the field type whose internal name is "Text",
                // and First throws if no such field type exists.
                if (!fields.Any(c => c.IsDoctypeField && c.DoctypeId == doctype.Id))
                {
                    Field doctypeField = new Field();
                    doctypeField.IsDoctypeField = true;
                    doctypeField.Name = doctype.Name;
                    FieldType textFieldType = fieldtypes.First(c => c.InternalName == "Text");
                    doctypeField.FieldTypes.Add(textFieldType);
                    doctypeField.DoctypeId = doctype.Id;
                    service.Insert(doctypeField);
                }
            }


            // The rules are loaded through the public method, so each already has Name set from
            // its formula. The list is reused below for the duplicate check and for maxId.
            List<CiRule> rules = GetCaptureIntelligenceBase();
            foreach (var rule in rules)
            {
                // Older rules without a formula get one built from the method name for their
                // RuleId and the field of their validity container.
                if (string.IsNullOrEmpty(rule.Formula))
                {

                    // The first argument is always the container's field as "Feld:" plus its Id.
                    // Every further argument is filled with 1. For a method with three arguments
                    // and field 7, the formula becomes name(Feld:7;1;1).
                    var methodName = CiTypeManager.RequestMethodName(rule.RuleId);

                    CiMethodInfo methodInfo = CiTypeManager.GetMethodInfo(methodName);
                    rule.Formula = methodName + "(";

                    // GetField is called with the container's FieldId, and the formula is built
                    // from the Id of the field that comes back.
                    Field cf = service.GetField(rule.ValidityContainer.FieldId);
                    rule.Formula = rule.Formula + "Feld:" + cf.Id.ToString();

                    int i = 0;
                    foreach (var item in methodInfo.ArgumentInfos)
                    {
                        if (i > 0)
                        {
                            rule.Formula += ";1";

                        }
                        i++;
                    }

                    rule.Formula += ")";
                    // Each rebuilt formula is saved at once in its own unit of work.
                    UpdateCiObject(rule);
                }
            }

            int maxId = 1;

            if (rules.Count > 0)
            {
                maxId = rules.Max(c => c.Id) + 1;
            }

            // The fields are reloaded so that the doctype fields inserted above are included.
            fields = service.GetFields(); // aktualiert daten

            var net = fields.FirstOrDefault(c => c.InternalName == "Net");
            var vat = fields.FirstOrDefault(c => c.InternalName == "VAT");
            var gross = fields.FirstOrDefault(c => c.InternalName == "Gross");

            // The rule is added only when all three amount fields exist and no rule formula starts
            // with its name yet, so repeated runs do not create duplicates.
            if (net != null
                && vat != null
                && gross != null
                && rules.Count(c => c.Formula.StartsWith("RECHNUNGSBETRÄGE")) == 0)// Wenn noch nicht exisitiert
            {
                CiRule ciRule = new CiRule();
                ciRule.Formula = "RECHNUNGSBETRÄGE()";
                ciRule.ValidityContainer = new CiDbContentContainer();
                ciRule.ValidityContainer.CiType = CiType.TypeValidation;
                // Name is filled from the new formula before insert, in the same way the loaders
                // do it after a read.
                InitializeCiRule(ciRule);
                maxId++;
                rules.Add(ciRule);
                InsertCiObject(ciRule);
            }

            //Cultures
            List<Culture> cultures = GetCultures();
            // When no culture is stored, one default culture is inserted, using the same LCID that
            // GetDefaultLcid returns.
            if (cultures.Count == 0)
            {
                Culture culture = new Culture();
                culture.Lcid = 1031;
                culture.IsDefault = true;
                InsertCulture(culture);
                cultures.Add(culture);
            }

        }

        /// <summary>
        /// Writes a formula of the form ShortFormulaName(arg1;arg2;...) into the rule. When
        /// arguments is null, each argument takes its default value or is derived from the
        /// container. Example: two arguments, the first with no default and valid for fields with
        /// container FieldId 5, the second with default 1, give the field prefix plus "5" followed
        /// by ";1".
        /// </summary>
        public void CreateMethod(CiRule ciRule, CiDbContentContainer container, CiMethodInfo methodInfo, object[] arguments = null)
        {
            ciRule.Formula = methodInfo.ShortFormulaName + "(";
            // The array length comes from ArgumentCount, while it is filled by walking
            // ArgumentInfos, one slot per info.
            if (arguments == null)
            {
                arguments = new object[methodInfo.ArgumentCount];
                var index = 0;
                foreach (var item in methodInfo.ArgumentInfos)
                {
                    if (item.DefaultValue != null)
                    {
                        arguments[index] = item.DefaultValue;
                    }
                    else
                    {
                        arguments[index] = CreateArgument(item, container);
                    }
                    index++;
                }
            }

            // Arguments are separated by ";" with no separator before the first. A null argument,
            // whether passed in or left in the array, is derived again from the matching
            // ArgumentInfos entry.
            var i = 0;
            foreach (var argument in arguments)
            {
                if (i > 0)
                    ciRule.Formula += ";";

                var arg = "";
                // When CreateArgument finds nothing it returns null, which adds no text, so that
                // slot stays empty between its separators.
                if (argument == null)
                {
                    arg = CreateArgument(methodInfo.ArgumentInfos[i], container);
                }
                else
                {
                    arg = argument.ToString();
                }

                ciRule.Formula += arg;
                i++;

            }

            ciRule.Formula += ")";
        }

        /// <summary>
        /// Builds a reference for an argument from the first container id that is both set (greater
        /// than 0) and allowed by the argument's validity flags, checked in the order field, line
        /// item table, field type. It returns null when none of them applies.
        /// </summary>
        private string CreateArgument(CiArgumentInfo item, CiDbContentContainer container)
        {
            if ((item.Validity & CiFormulaValidity.Field) == CiFormulaValidity.Field && container.FieldId > 0)
            {
                return CiFormulaParser.fielddPrefix + container.FieldId;
            }

            if ((item.Validity & CiFormulaValidity.Table) == CiFormulaValidity.Table && container.TableId > 0)
            {
                return CiFormulaParser.LineItemPrefix + container.TableId;
            }

            if ((item.Validity & CiFormulaValidity.FieldType) == CiFormulaValidity.FieldType && container.FieldTypeId > 0)
            {
                return CiFormulaParser.FieldTypePrefix + container.FieldTypeId;
            }

            return null;
        }

        /// <summary>
        /// Fills the field type's Normalizations and Validations with the rules whose container has
        /// exactly this field type and the matching CI type. Each of the two lists comes from its
        /// own unit of work.
        /// </summary>
        public void LoadFieldTypeFormats(FieldType fieldType)
        {
            if (fieldType == null)
                throw new ArgumentNullException("fieldType");

            var normalizationContainer = new CiDbContentContainer()
            {
                CiType = CiType.TypeNormalization,
                FieldTypeId = fieldType.Id
            };

            fieldType.Normalizations = GetCiRules(normalizationContainer, true);
            var validationContainer = new CiDbContentContainer()
            {
                CiType = CiType.TypeValidation,
                FieldTypeId = fieldType.Id
            };
            fieldType.Validations = GetCiRules(validationContainer, true);
        }

        /// <summary>
        /// Switches amount and date-time providers to invariant culture parsing. Other provider
        /// types are left unchanged.
        /// </summary>
        public void SetupFormatorInvariantCulture(Format format)
        {
            if (format.FormatProvider is AmountFormatProvider)
            {
                (format.FormatProvider as AmountFormatProvider).InvariantCulture = true;
            }
            if (format.FormatProvider is DateTimeFormatProvider)
            {
                (format.FormatProvider as DateTimeFormatProvider).InvariantCulture = true;
            }
        }

        /// <summary>
        /// Kept only for the interface. It always throws and points callers to the completion field
        /// behavior service.
        /// </summary>
        [Obsolete("use CompletionFieldBehaviorService oder Values from Field(type)")]
        public List<Format> GetFormats(int fieldId, FormatTable formatTable)
        {
            throw new NotSupportedException("use CompletionFieldBehaviorService oder Values from Field(type)");
        }

        /// <summary>
        /// Reads one custom setting by id from the repository. This read does not use the custom
        /// setting cache.
        /// </summary>
        public CustomSetting GetCustomSettingById(int id)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var captureIntelligenceRepository = RepositoryFactory.Get<ICiRepository>(uow);
                    var result = captureIntelligenceRepository.GetCustomSettingById(id);

                    uow.Commit();
                    return result;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Updates a stored custom setting, sets its entity values from the current user session,
        /// and writes a debug system log entry, all in one unit of work.
        /// </summary>
        public void UpdateCustomSetting(CustomSetting obj)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");

            try
            {
                // Same rule as UpdateCiObject: an Id below 1 means there is no stored row yet, and
                // the exception is logged because it is raised inside the try.
                if (obj.Id < 1)

                    throw new InvalidOperationException("Das Ci Objekt ist noch nicht in der Datenbank vorhanden");

                using (var uow = CreateUnitOfWork())
                {
                    // The false flag sets the update values of the entity. The insert path passes
                    // true instead.
                    SetEntityValuesByCurrentUserSession(obj, false);
                    var captureIntelligenceRepository = RepositoryFactory.Get<ICiRepository>(uow);
                    captureIntelligenceRepository.UpdateCustomSetting(obj);
                    // The system log entry is written in the same unit of work, so it is committed
                    // together with the update.
                    ServiceFactory.Get<ISystemLogService>().Insert($"Update AE-Rule #{obj.Id} {obj.FullNameForSearch}", "Debug");

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Insert path for custom settings. The session values are set with the true flag, and the
        /// log entry is written after the repository insert.
        /// </summary>
        public void InsertCustomSetting(CustomSetting obj)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");

            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    SetEntityValuesByCurrentUserSession(obj, true);
                    var captureIntelligenceRepository = RepositoryFactory.Get<ICiRepository>(uow);

                    captureIntelligenceRepository.InsertCustomSetting(obj);
                    ServiceFactory.Get<ISystemLogService>().Insert($"Insert AE-Rule #{obj.Id} {obj.FullNameForSearch}", "Debug");
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Delete path for custom settings. The log entry is written before the row is removed, so
        /// it still reads the setting's Id and search name.
        /// </summary>
        public void DeleteCustomSetting(CustomSetting obj)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");

            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var captureIntelligenceRepository = RepositoryFactory.Get<ICiRepository>(uow);

                    ServiceFactory.Get<ISystemLogService>().Insert($"Delete AE-Rule #{obj.Id} {obj.FullNameForSearch}", "Debug");
                    captureIntelligenceRepository.DeleteCustomSetting(obj);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Deletes every custom setting the repository matches against the container, using the
        /// default match mode.
        /// </summary>
        public void DeleteCustomSettings(CiDbContentContainer ci)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var captureIntelligenceRepository = RepositoryFactory.Get<ICiRepository>(uow);
                    captureIntelligenceRepository.DeleteCustomSettings(ci);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Deletes the custom settings that match the container, with the match mode given by
        /// searchExact.
        /// </summary>
        public void DeleteCustomSettings(CiDbContentContainer ci, bool searchExact)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var captureIntelligenceRepository = RepositoryFactory.Get<ICiRepository>(uow);
                    captureIntelligenceRepository.DeleteCustomSettings(ci, searchExact);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the custom settings for a container. A container with an ArchiveId is always
        /// checked against the database. Any other container is answered from EntityCache after the
        /// cache is refreshed.
        /// </summary>
        public List<CustomSetting> GetCustomSettings(CiDbContentContainer container, bool searchExact, int processingStep, string eventName)
        {
            try
            {
                // The caller's container is changed here: its CiType is set to custom export
                // before any lookup.
                container.CiType = CiType.TypeCustomExport;

                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ICiRepository captureIntelligenceRepository = RepositoryFactory.Get<ICiRepository>(uow);

                    List<CustomSetting> ret;
                    // Only this branch passes processingStep and eventName on to the repository.
                    // The cache branches filter on them themselves.
                    if (!string.IsNullOrEmpty(container.ArchiveId))
                    {
                        //Wenn eine Archive Id der Container hat dann muss die gegen die DB geprüft werden,
                        //da sich die Indexierung geändert haben kann

                        ret = captureIntelligenceRepository.GetCustomSettings(container, searchExact, processingStep, eventName);
                    }
                    else
                    {
                        //Prüft ob some Änderungen in der DB stattgefunden haben

                        var updatedCI = CheckCustomSettingsCache(captureIntelligenceRepository);

                        // Changed or reloaded settings are merged into the cache. The newest
                        // LastChangeOn becomes the mark used for the next change check.
                        if (updatedCI != null && updatedCI.Count > 0)
                        {
                            foreach (CustomSetting item in updatedCI)
                            {
                                EntityCache.CustomSettings.AddOrReplace(item);
                            }
                            EntityCache.LastCustomSettingDate = updatedCI.Max(c => c.LastChangeOn);
                        }

                        // An exact search compares the whole validity container and ignores
                        // processingStep and eventName.
                        if (searchExact)
                        {
                            ret = EntityCache.CustomSettings.Values.Where(c => c.ValidityContainer.CompareTo(container)).ToList();

                        }
                        else
                        {

                            // A non-exact search requires the same processing step and event name,
                            // and a validity container that CompareWithRecognitionContainer
                            // accepts for the given container.
                            ret = EntityCache.CustomSettings.Values.Where(
                                c => c.ProcessingStepId == processingStep
                                    && c.EventName == eventName
                                    && c.ValidityContainer.CompareWithRecognitionContainer(container)).ToList();

                        }
                    }
                    uow.Commit();
                    return ret;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Decides which custom settings must be reloaded into the cache: all of them when the
        /// cache is empty, only those changed since the stored date when the repository reports a
        /// newer change, all of them after clearing when the row count differs, and otherwise none.
        /// Only settings without an ArchiveId are involved.
        /// </summary>
        private List<CustomSetting> CheckCustomSettingsCache(ICiRepository rep)
        {
            //Wenn der Cache nicht mehr den letzten DB Stand hat muss all ausgelesen werden
            if (EntityCache.CustomSettings.Count == 0)
                return rep.GetCustomSettingsWithoutArchiveIdSet(); // Achtung die filtern der Daten auch vom Cache später beachten!
            else
            {
                // The date check runs before the count check. If it finds changes, the count is
                // not compared in the same call.
                if (rep.LastChangeOnChangedForCustomSettings(EntityCache.LastCustomSettingDate))
                    return rep.GetCustomSettingsWithoutArchiveIdSet(EntityCache.LastCustomSettingDate);

                //wenn im cache noch nicht alle zeilen sind müssen diese aus der db geholt werden
                if (EntityCache.CustomSettings.Count != rep.GetCustomSettingsCountWithoutArchiveIdSet())
                {
                    // A count mismatch means the cache has more or fewer rows than the database,
                    // which newer dates alone cannot repair. The cache is cleared and reloaded in
                    // full.
                    EntityCache.CustomSettings.Clear();
                    return rep.GetCustomSettingsWithoutArchiveIdSet();
                }
            }

            return new List<CustomSetting>();
        }



        /// <summary>
        /// Finds the registered condition implementation whose assembly-qualified type name equals
        /// typeName, or null if none matches.
        /// </summary>
        public ICustomSettingCondition GetCustomSettingCondition(string typeName)
        {
            return CiTypeManager.GetCustomSettingConditions().FirstOrDefault(c => c.GetType().AssemblyQualifiedName == typeName);
        }

        /// <summary>
        /// Finds the registered action implementation by assembly-qualified type name, or null if
        /// none matches.
        /// </summary>
        public ICustomSettingAction GetCustomSettingAction(string typeName)
        {
            return CiTypeManager.GetCustomSettingActions().FirstOrDefault(c => c.GetType().AssemblyQualifiedName == typeName);
        }

        /// <summary>
        /// Keeps the settings that MustRun accepts for the document and orders them by Prio, then
        /// by Id, so settings with equal priority always run in the same order.
        /// </summary>
        public List<CustomSetting> GetCustomSettingsToRun(List<CustomSetting> possibleCustomSettings, DocumentContainer documentContainer, bool filterByClientAndSender = false)
        {
            List<CustomSetting> customSettings = new List<CustomSetting>();

            DocumentField client = null;
            DocumentField sender = null;
            DocumentField senderGroup = null;
            // The client, sender and sender group fields are only read when filtering is requested
            // and the document has fields. Otherwise they stay null and MustRun skips those
            // checks.
            if (filterByClientAndSender && documentContainer.FieldCollection != null)
            {
                client = documentContainer.GetResultByInternalName("ExternalClientNumber");
                sender = documentContainer.GetResultByInternalName("SupplierRefId");
                senderGroup = documentContainer.GetResultByInternalName("SenderGroup");
            }

            foreach (CustomSetting customSetting in possibleCustomSettings)
            {
                bool run = MustRun(customSetting, documentContainer, filterByClientAndSender, client, sender, senderGroup);

                if (run)
                    customSettings.Add(customSetting);
            }
            List<CustomSetting> customSettingsSorted = customSettings.OrderBy(x => x.Prio).ThenBy(x => x.Id).ToList();

            return customSettingsSorted;
        }

        /// <summary>
        /// checkValues holds one allowed value per line. Equal and exactly need a line equal to
        /// value. Unequal and except need no such line. Contains is true when a line contains
        /// value, so "12345" contains "234". Any other check type gives false.
        /// </summary>
        private bool ValueMatchesCheckType(string checkValues, string value, string checktype)
        {
            bool ret = false;
            // Leading and trailing line breaks are trimmed and empty lines are dropped, so both
            // CRLF and LF separated lists give the same entries.
            List<string> regexValueList = checkValues.Trim(new[] { '\r', '\n' }).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            if (checktype.Equals(CheckType.equal.ToString())
                || checktype.Equals(CheckType.exactly.ToString()))
            {
                ret = regexValueList.Any(x => x.Equals(value));
            }
            else if (checktype.Equals(CheckType.unequal.ToString())
                || checktype.Equals(CheckType.except.ToString()))
            {
                ret = !regexValueList.Any(x => x.Equals(value));
            }
            else if (checktype.Equals(CheckType.contains.ToString()))
            {
                ret = regexValueList.Any(x => x.Contains(value));
            }
            else if (checktype.Equals(CheckType.doesnotcontain.ToString()))
            {
                ret = !regexValueList.Any(x => x.Contains(value));
            }

            return ret;
        }



        /// <summary>
        /// Returns true only when the setting is active, has a validity container, passes the
        /// optional client, sender and sender group filters, and every restriction set in its
        /// container is found in the document. A container with no restrictions matches any
        /// document.
        /// </summary>
        private bool MustRun(CustomSetting customSetting, DocumentContainer documentContainer, bool filterByClientAndSender, DocumentField clientResult, DocumentField senderResult, DocumentField senderGroupResult)
        {
            if (customSetting.ValidityContainer == null)
                return false;

            if (customSetting.IsActive == false)
                return false;


            #region filter client, sender und GroupSender
            //Client, Sender und SenderGroup werden im CoustomSetting als Condition geführt.            
            try
            {
                // The filter uses only conditions that have Settings, a check value and a rule
                // name set, and whose check type is one of the six comparison types. Settings
                // holds the field id the condition refers to.
                if (filterByClientAndSender)
                {
                    string[] checkTypeOperators = new string[] { CheckType.equal.ToString(), CheckType.unequal.ToString(), CheckType.exactly.ToString(), CheckType.except.ToString(), CheckType.contains.ToString(), CheckType.doesnotcontain.ToString() };
                    List<CustomSettingCondition> clientFilter = customSetting.Conditions.Where(x => !string.IsNullOrWhiteSpace(x.Settings) && !string.IsNullOrWhiteSpace(x.CheckValue) && !string.IsNullOrWhiteSpace(x.RuleName) && checkTypeOperators.Any(o => o.Equals(x.CheckType))).ToList();
                    if (clientFilter.Any())
                    {
                        if(clientResult != null)
                        {
                            string clientValueToCheck = clientResult?.Text ?? "";
                            // The setting is rejected when a condition for this field's id either
                            // fails the value check or the document value is blank. For example, a
                            // client condition "equal 100" rejects a document whose client text is
                            // 200 or empty.
                            if (clientFilter.Any(x => x.Settings.Equals(clientResult.FieldId.ToString()) && (!ValueMatchesCheckType(x.CheckValue, clientValueToCheck, x.CheckType) || string.IsNullOrWhiteSpace(clientValueToCheck))))
                            {
                                return false;
                            }
                        }

                        if (senderResult != null)
                        {
                            string senderValueToCheck = senderResult?.Text ?? "";
                            if (clientFilter.Any(x => x.Settings.Equals(senderResult.FieldId.ToString()) && (!ValueMatchesCheckType(x.CheckValue, senderValueToCheck, x.CheckType) || string.IsNullOrWhiteSpace(senderValueToCheck))))
                            {
                                return false;
                            }
                        }

                        if (senderGroupResult != null)
                        {
                            string senderGroupValueToCheck = senderGroupResult?.Text ?? "";
                            if (clientFilter.Any(x => x.Settings.Equals(senderGroupResult.FieldId.ToString()) 
                                && (!ValueMatchesCheckType(x.CheckValue,
                                senderGroupValueToCheck, x.CheckType) 
                                || string.IsNullOrWhiteSpace(senderGroupValueToCheck))))
                            {
                                return false;
                            }
                        }
                        else
                        {
                            // When the document has no sender group value, a condition on the
                            // sender group field that has a check value rejects the setting,
                            // because it cannot be satisfied.
                            Field senderGroupField = Kernel.Instance.Get<IFieldService>().GetFieldByInternalName("SenderGroup");
                            if (senderGroupField != null)
                            {
                                if (clientFilter.Any(x => x.Settings.Equals(senderGroupField.Id.ToString()) && !string.IsNullOrWhiteSpace(x.CheckValue)))
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
            }catch(Exception)
            {
                // Filter errors stop a debugger on development machines and are then rethrown to
                // the caller.
                DebugCTTools.BreakIfOnDevelopmentPc("Fehler in FilterByClientAndSender : ");
                throw;
            }
            #endregion

            CiDbContentContainer customSettingContainer = customSetting.ValidityContainer;

            // An ArchiveId ties the setting to one document. It is compared as text with the
            // document header's DocumentId.
            if (!string.IsNullOrEmpty(customSettingContainer.ArchiveId))
            {
                if (customSettingContainer.ArchiveId != documentContainer.Header.DocumentId.ToString())
                    return false;
            }

            // The doctype, field and supplier restrictions only require that at least one document
            // field carries the id. The field's value is not checked.
            if (customSettingContainer.DoctypeId > 0)
            {
                if (documentContainer.FieldCollection == null)
                    return false;

                //Hier nur checken ob diesen Containerfeld im Dokument vorhanden ist
                if (!documentContainer.FieldCollection.Values.Any(c => c.DoctypeId == customSettingContainer.DoctypeId))
                {
                    return false;
                }
            }

            if (customSettingContainer.FieldId > 0)
            {
                if (documentContainer.FieldCollection == null)
                    return false;

                //Hier nur checken ob diesen Containerfeld im Dokument vorhanden ist
                if (!documentContainer.FieldCollection.Values.Any(c => c.FieldId == customSettingContainer.FieldId))
                {
                    return false;
                }
            }

            // The profile restriction loads the profile by the container's ProfileId and rejects
            // the setting when the loaded profile's Id differs from it.
            if (customSettingContainer.ProfileId > 0)
            {
                var profileService = ServiceFactory.Get<IProfileService>();
                var profile = profileService.GetById(customSettingContainer.ProfileId);
                if (profile.Id != customSettingContainer.ProfileId)
                {
                    return false;
                }
            }

            if (customSettingContainer.SupplierId > 0)
            {
                if (documentContainer.FieldCollection == null)
                    return false;

                //Hier nur checken ob diesen Containerfeld im Dokument vorhanden ist
                if (!documentContainer.FieldCollection.Values.Any(c => c.SupplierId == customSettingContainer.SupplierId))
                {
                    return false;
                }
            }

            // The receiver, supplier and client numbers must equal the Text of the document field
            // with the matching internal name exactly, including case.
            if (!string.IsNullOrEmpty(customSettingContainer.ReceiverExternalNumber))
            {
                if (documentContainer.FieldCollection == null)
                    return false;

                //Hier nur checken ob diesen Containerfeld im Dokument vorhanden ist
                if (!documentContainer.FieldCollection.Values.Any(c => c.InternalNameOfField == "DebitorNumber" && c.Text == customSettingContainer.ReceiverExternalNumber))
                {
                    return false;
                }
            }

            if (!string.IsNullOrEmpty(customSettingContainer.SupplierExternalNumber))
            {
                if (documentContainer.FieldCollection == null)
                    return false;

                //Hier nur checken ob diesen Containerfeld im Dokument vorhanden ist
                if (!documentContainer.FieldCollection.Values.Any(c => c.InternalNameOfField == "SupplierRefId" && c.Text == customSettingContainer.SupplierExternalNumber))
                {
                    return false;
                }
            }
            if (!string.IsNullOrEmpty(customSettingContainer.ClientExternalNumber))
            {
                if (documentContainer.FieldCollection == null)
                    return false;

                //Hier nur checken ob diesen Containerfeld im Dokument vorhanden ist
                if (!documentContainer.FieldCollection.Values.Any(c => c.InternalNameOfField == "ExternalClientNumber" && c.Text == customSettingContainer.ClientExternalNumber))
                {
                    return false;
                }
            }

            // A table restriction needs line item data containing a table with the same TableId.
            if (customSettingContainer.TableId > 0)
            {
                if (documentContainer.LineItemData == null)
                    return false;

                //Hier nur checken ob diesen Containerfeld im Dokument vorhanden ist
                if (!documentContainer.LineItemData.Values.Any(c => c.TableId == customSettingContainer.TableId))
                {
                    return false;
                }
            }

            if (customSettingContainer.FingerprintId > 0)
            {
            }

            if (customSettingContainer.VariantFingerprintId > 0)
            {
            }

            if (customSettingContainer.TrainedLineItemId > 0)
            {
            }

            if (customSettingContainer.FieldTableCloudId > 0)
            {
            }

            if (customSettingContainer.FieldTableSupplierId > 0)
            {
            }


            if (customSettingContainer.LineItemTypeId > 0)
            {
            }

            // Reached when no restriction above rejected the setting.
            return true;
        }

        /// <summary>
        /// Pairs each stored condition of the setting with its registered implementation, found by
        /// type name. Stored conditions with no registered type are left out of the dictionary.
        /// </summary>
        public Dictionary<CustomSettingCondition, ICustomSettingCondition> GetConditionsForCustomSettingForm(CustomSetting customSetting)
        {
            var conditionList = new Dictionary<CustomSettingCondition, ICustomSettingCondition>();

            List<ICustomSettingCondition> allConditions = CiTypeManager.GetCustomSettingConditions();

            if (allConditions == null)
                return conditionList;

            foreach (var customSettingAction in customSetting.Conditions)
            {
                var condition = allConditions.FirstOrDefault(c => c.GetType().AssemblyQualifiedName == customSettingAction.TypeName);
                if (condition != null)
                {
                    conditionList.Add(customSettingAction, condition);
                }
            }

            return conditionList;
        }

        /// <summary>
        /// Pairs each stored action of the setting with its registered implementation, found by
        /// type name. Stored actions with no registered type are left out.
        /// </summary>
        public Dictionary<CustomSettingAction, ICustomSettingAction> GetActionsForCustomSettingForm(CustomSetting customSetting)
        {
            var actionList = new Dictionary<CustomSettingAction, ICustomSettingAction>();

            List<ICustomSettingAction> allActions = CiTypeManager.GetCustomSettingActions();

            if (allActions == null)
                return actionList;

            foreach (var customSettingAction in customSetting.Actions)
            {
                var action = allActions.FirstOrDefault(c => c.GetType().AssemblyQualifiedName == customSettingAction.TypeName);
                if (action != null)
                {
                    actionList.Add(customSettingAction, action);
                }
            }

            return actionList;
        }

        /// <summary>
        /// Creates an unsaved custom setting for a step and event. The validity container is a
        /// clone of the given one, or an empty container when none is given, so later edits to the
        /// setting do not change the caller's container.
        /// </summary>
        public CustomSetting CreateCustomSettingFromContainer(CiDbContentContainer ciDbContentContainer, int processingStep, string eventName)
        {
            var ret = new CustomSetting();

            if (ciDbContentContainer == null)
            {
                ret.ValidityContainer = new CiDbContentContainer();
            }
            else
            {
                ret.ValidityContainer = (CiDbContentContainer)ciDbContentContainer.Clone();
            }

            ret.ProcessingStepId = processingStep;
            ret.EventName = eventName;

            return ret;
        }

        /// <summary>
        /// Reloads the setting's state through the repository in a committed unit of work. The
        /// cache is not touched.
        /// </summary>
        public void RefreshCustomSetting(CustomSetting customSetting)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var captureIntelligenceRepository = RepositoryFactory.Get<ICiRepository>(uow);
                    captureIntelligenceRepository.Refresh(customSetting);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Delegates the skip decision to the type named in the profile, resolved through
        /// IAssemblyService. When no type is named, every page is recognized. The profile must not
        /// be null.
        /// </summary>
        public bool IgnorePageInRecognition(int page, DocumentContainer documentContainer, Profile profile)
        {


            if (!string.IsNullOrWhiteSpace(profile.IgnorePageInRecognitionTypeName))
            {
                IIgnorePageInRecognition action = Kernel.Instance.Get<IAssemblyService>().GetInterfaceObject<IIgnorePageInRecognition>(profile.IgnorePageInRecognitionTypeName);

                return action.IgnorePage(page, documentContainer);
            }

            return false;
        }

        /// <summary>
        /// Same pattern as IgnorePageInRecognition, for the OCR step, using the profile's OCR type
        /// name.
        /// </summary>
        public bool IgnorePageInOcr(int page, DocumentContainer documentContainer, Profile profile)
        {
            if (!string.IsNullOrWhiteSpace(profile.IgnorePageInOcrTypeName))
            {
                IAssemblyService ser = Kernel.Instance.Get<IAssemblyService>();
                IIgnorePageInOcr action = ser.GetInterfaceObject<IIgnorePageInOcr>(profile.IgnorePageInOcrTypeName);

                return action.IgnorePage(page, documentContainer);
            }

            return false;
        }

        /// <summary>
        /// Chooses the write by Id: positive Ids update an existing row, and anything else is
        /// inserted.
        /// </summary>
        public void InsertOrUpdate(CiRule rule)
        {
            if (rule.Id > 0)
            {
                UpdateCiObject(rule);
            }
            else
            {
                InsertCiObject(rule);
            }
        }

        /// <summary>
        /// Pairs each field named with the "_Suchfeld" suffix with the field whose name is the same
        /// without the suffix. Search fields with no such partner field are skipped.
        /// </summary>
        public Dictionary<Field, Field> GetGroupedSearchFieldAndField()
        {
            IFieldService service = ServiceFactory.Get<IFieldService>();
            var fields = service.GetFields();

            var searchFields = fields.Where(c => c.Name.EndsWith("_Suchfeld"));

            Dictionary<Field, Field> groupedSearchFields = new Dictionary<Field, Field>();
            foreach (var searchField in searchFields)
            {
                // Replace removes every occurrence of the suffix. For example, "Amount_Suchfeld"
                // is paired with the field named "Amount".
                var field = fields.FirstOrDefault(c => c.Name == searchField.Name.Replace("_Suchfeld", ""));
                if (field != null)
                {
                    groupedSearchFields.Add(searchField, field);
                }
            }
            return groupedSearchFields;
        }

        /// <summary>
        /// Decides whether a field is left out of the export for a doctype. Null, doctype and
        /// non-format fields, and calls without a doctype, are always exported. Format fields are
        /// skipped unless the doctype's display setting has an export format with a provider.
        /// </summary>
        public bool IgnoreFieldInExport(Field field, int doctypeId)
        {
            if (field == null)
            {
                return false; //Billling code 1
            }
            if (doctypeId <= 0)
            {
                _log.ErrorFormat("DoctypeId war leer! Feld {0} wird exportiert!", field.Name);
                return false;//Sollte passieren, wenn das XML für globale Felder generiert wird.
            }
            if (field.IsDoctypeField)
            {
                return false; //Billling code 2
            }
            if (!field.IsFormatField())
            {
                return false; //Billling code 3
            }

            try
            {
                var completionBehaviorService = Kernel.Instance.Get<ICompletionFieldBehaviorService>();
                // The display settings are looked up by field id, and the container is then
                // indexed by the doctype id.
                DoctypeDisplaySettingContainer settingContainer = completionBehaviorService.GetSettingContainer(field.Id);
                if (settingContainer == null)
                {
                    return true; //Billling code 4
                }

                DoctypeDisplaySetting doctypeDisplaySetting = settingContainer[doctypeId];
                if (doctypeDisplaySetting == null)
                {
                    return true; //Billling code 5
                }
                Format exportFormat = doctypeDisplaySetting.ExportFormat;

                bool ignoreFieldInExport = exportFormat == null || exportFormat.FormatProvider == null;
                return ignoreFieldInExport;
            }
            catch (Exception e)
            {
                // Any error during the lookup is logged, and the field is then left out of the
                // export.
                _log.ErrorFormat("Error at IgnoreFieldInExport for {0} Details: {1}", field.Name, e);
                return true;
            }
        }

        /// <summary>
        /// Builds the actions offered for the given action slot. The order is the line item table
        /// action, any SetDocumentDark actions, one pre-filled action per field used for custom
        /// settings, and then the changes made by the actions that come before the slot.
        /// </summary>
        public List<CustomSettingsActionMapper> GetPossibleActionsForCustomSettingForm(CustomSetting setting, CustomSettingAction action, Profile profile)
        {
            List<ICustomSettingAction> allActions = CiTypeManager.GetCustomSettingActions();

            List<CustomSettingsActionMapper> ret = new List<CustomSettingsActionMapper>();
            CustomSettingsActionMapper dummyAction = new CustomSettingsActionMapper();
            dummyAction.Action = allActions.FirstOrDefault(c => c.IsRelevantType(typeof(LineItemTable)));
            if (dummyAction.Action != null)
            {
                ret.Add(dummyAction);
            }

            foreach (var actions1 in allActions)
            {
                var newAction = new CustomSettingsActionMapper();
                newAction.Action = actions1;

                // An action type that is already in the list is not added again, and from the
                // remaining types only those whose type name contains "SetDocumentDark" are
                // offered.
                if (!ret.Any(c => c.Action.GetType() == actions1.GetType()))
                {
                    string typeName = newAction.Action.GetType().AssemblyQualifiedName;
                    if (typeName.Contains("SetDocumentDark"))
                    {
                        ret.Add(newAction);
                    }
                }
            }

            // Collects the setting's actions that come before the given one. If the given action
            // is not in the setting, all of its actions are collected.
            List<CustomSettingAction> settingBefore = new List<CustomSettingAction>();
            foreach (var actionfind in setting.Actions)
            {
                if (actionfind == action)
                {
                    break;
                }

                settingBefore.Add(actionfind);

            }

            var profileService = Kernel.Instance.Get<IProfileService>();
            var fields = profileService.GetRelevantFieldsForProfile(profile);
            var fieldsCustomSetting = fields.Where(c => c.UseForCustomSettings);

            foreach (var allField in fieldsCustomSetting)
            {
                var newAction = new CustomSettingsActionMapper();
                newAction.Action = allActions.FirstOrDefault(c => c.IsRelevantType(allField.GetType()));
                if (newAction.Action != null)
                {
                    CustomSetting cs = new CustomSetting();
                    CustomSettingAction customSettingAction = new CustomSettingAction();
                    // The action writes its settings for the field id into a temporary setting and
                    // action. Only the resulting Settings string is kept on the mapper.
                    newAction.Action.WriteActionToSetting(cs, allField.Id.ToString(), "", "", customSettingAction);
                    newAction.Settings = customSettingAction.Settings;
                    ret.Add(newAction);
                }
            }

            // Each earlier action may change the offered list through UpdatePossibleActions, in
            // the order the actions appear in the setting.
            foreach (var beforeAction in settingBefore)
            {
                var foundAction = allActions.FirstOrDefault(c => c.GetType().AssemblyQualifiedName == beforeAction.TypeName);
                if (foundAction != null)
                {
                    foundAction.UpdatePossibleActions(ret, beforeAction, setting, profile);
                }
            }

            return ret;
        }

        /// <summary>
        /// Builds the conditions offered for a condition slot of a custom setting in a profile.
        /// What is offered depends on the profile's fields and tables, on two profile flags for
        /// unclear and old condition kinds, on whether the profile is a post distributor or
        /// bookkeeping profile, and on the conditions that come before the slot. AddCondition adds
        /// one entry per listed condition type.
        /// </summary>
        public List<CustomSettingsConditionMapper> GetPossibleConditionsForCustomSettings(CustomSetting setting, CustomSettingCondition condition, Profile profile)
        {
            var allConditions = CiTypeManager.GetCustomSettingConditions();

            List<CustomSettingsConditionMapper> ret = new List<CustomSettingsConditionMapper>();

            var fieldService = Kernel.Instance.Get<IFieldService>();
            var profileService = Kernel.Instance.Get<IProfileService>();

            // Fields and columns are de-duplicated before use, so a field used in several places
            // is checked once.
            var fields = profileService.GetRelevantFieldsAndColumnsForProfile(profile).Distinct().ToList();
            var fieldsCustomSetting = fields.Where(c => c.UseForCustomSettings);


            if (!allConditions.Any())
            {
                _log.WarnFormat("Es sind keine Felder für CustomSettings vorhanden! Normalerweise sollte hier mindestens das Mandanten und das Absenderfeld vorhanden sein!");
            }

            var isPostDistributorProduct = profile.IsPostDistributorProduct();

            // Wenn PostdistributorProduct dann dürfen die Custom Exportbedinungen nicht auf Tabellen gemacht werden
            List<LineItemTable> lineItemTables;
            // For post distributor profiles, the table list stays empty, so every table-based
            // condition below is left out.
            if (isPostDistributorProduct)
            {
                lineItemTables = new List<LineItemTable>();
            }
            else
            {
                lineItemTables = profileService.GetRelevantTablesForProfile(profile);
            }


            // Both flags default to true when the profile does not set them, so profiles without
            // these settings see every condition kind.
            var unclearCustomSettings = profile.GetCustomSettingValue(ProfileCustomSettingConstants.ShowUnclearCustomSettingConditions, true);//default true für alte Kunden
            var oldCustomSettings = profile.GetCustomSettingValue(ProfileCustomSettingConstants.ShowOldCustomSettingConditionsPre_4_12, true);//default true für alte Kunden

            if ((setting is null && condition is null) == false)// für die liste der Options, wenn condition == null trifft nicht zu. dann muss neue condition angelegt werden
            {
                foreach (var allField in fieldsCustomSetting)
                {
                    // For each field used in custom settings, only the first field-relevant
                    // condition is added, pre-filled with that field's id, because the loop ends
                    // after one pass.
                    var relevantConditions = allConditions.Where(c => c.IsRelevantType(typeof(Field)));

                    foreach (var actions1 in relevantConditions)
                    {


                        CustomSettingsConditionMapper newCondition = new CustomSettingsConditionMapper();
                        newCondition.Condition = actions1;
                        if (newCondition.Condition != null)
                        {
                            CustomSetting cs = new CustomSetting();
                            CustomSettingCondition customSettingCondition = new CustomSettingCondition();
                            newCondition.Condition.WriteConditionToSetting(cs, allField.Id.ToString(), "", "", customSettingCondition);
                            newCondition.Settings = customSettingCondition.Settings;
                            ret.Add(newCondition);
                        }

                        break;
                    }
                }
                // On the machine listed in DebugTools, one extra field condition is added,
                // pre-filled with a fixed settings text instead of a field id.
                if (DebugTools.IsCurrentPc(DebugTools.CompanyPc.HG))
                {
                    var actions1 = allConditions.FirstOrDefault(c => c.IsRelevantType(typeof(Field)));
                    CustomSettingsConditionMapper newCondition = new CustomSettingsConditionMapper();
                    newCondition.Condition = actions1;
                    if (newCondition.Condition != null)
                    {
                        CustomSetting cs = new CustomSetting();
                        CustomSettingCondition customSettingCondition = new CustomSettingCondition();
                        newCondition.Condition.WriteConditionToSetting(cs, "Dokumenttyp", "", "", customSettingCondition);
                        newCondition.Settings = customSettingCondition.Settings;
                        ret.Add(newCondition);
                    }
                }
            }

            // Only the first condition relevant to line item tables is added, and only when the
            // profile has tables and unclear conditions are allowed.
            if ((setting is null && condition is null) == false && unclearCustomSettings && lineItemTables.Any())
            {
                var actions1 = allConditions.Where(c => c.IsRelevantType(typeof(LineItemTable)));
                foreach (var action in actions1)
                {

                    CustomSettingsConditionMapper newCondition = new CustomSettingsConditionMapper();
                    newCondition.Condition = action;
                    if (newCondition.Condition != null)
                    {
                        ret.Add(newCondition);
                    }

                    break;
                }
            }

            var showCustomConditionsForTables = true;
            // Table conditions are shown only when the profile has a table other than the
            // accounting table, and never for post distributor profiles.
            showCustomConditionsForTables = lineItemTables.Any(x => x.InternalName != "AccountingTable");
            if (isPostDistributorProduct) // Bei Postdistributor auch für Orderlist deaktivieren
            {
                showCustomConditionsForTables = false;
            }
            if ((showCustomConditionsForTables && oldCustomSettings))
            {
                AddCondition(allConditions, typeof(LineItemsFromTraining), ret);
                AddCondition(allConditions, typeof(LineItemsNetOrGrossFromTraining), ret);
                AddCondition(allConditions, typeof(LineItemsCompleteByReferenceAndFromTraining), ret);
            }
            // The group below needs both flags. Within it, the net total and client recognition
            // conditions also depend on a field or a profile setting.
            if ((unclearCustomSettings && oldCustomSettings))
            {
                if((showCustomConditionsForTables))
                {
                    AddCondition(allConditions, typeof(AllMandatoryLineItemsAreFilled), ret);
                }

                if (fields.Any(x => x.InternalName == "NetTotal"))
                {
                    AddCondition(allConditions, typeof(NetTotalSafeAndFromTraining), ret);
                }

                if (valreza.Learning.Domain.Entities.Profiles.ProfileExtension.GetCustomSettingValue(profile, ProfileCustomSettingConstants.EnableClientRecognition, false))
                {
                    AddCondition(allConditions, typeof(ClientRecognizedCheck), ret);
                }

                AddCondition(allConditions, typeof(SenderRecognizedCheck), ret);
                AddCondition(allConditions, typeof(DarkProcessingByCompletionBehavoirAndTraining), ret);
                AddCondition(allConditions, typeof(DarkProcessingByCompletionBehavoirIgnoreSource), ret);
            }

            // These five conditions are offered for every profile, whatever the flags.
            AddCondition(allConditions, typeof(AlwaysSuccesfulCheck), ret);
            AddCondition(allConditions, typeof(DarkProcessingByStatisticIgnoreSource), ret);
            AddCondition(allConditions, typeof(DarkProcessingByStatisticOnlyTraining), ret);
            AddCondition(allConditions, typeof(DarkProcessingByStatisticOnlyTrainingAndElectronicDocument), ret);
            AddCondition(allConditions, typeof(DarkProcessingByStatisticOnlyElectronicDocument), ret);

            #region spezial Begindungen für die Buchhaltung

            var profileName = profile.Name.ToUpper();

            // Bookkeeping is recognized by the upper-cased profile name equal to the bookkeeping
            // constant, or by the profile being a booking product.
            var profileBookkeeping = profileName == ProfileNameConstants.BUCHHALTUNG || profile.IsBookingProduct();
            if (profileBookkeeping)
            {
                var hasAvisLineItems = lineItemTables.Any(x => x.InternalName == "Avis Line Items");

                if (hasAvisLineItems)
                {
                    if (oldCustomSettings)
                    {
                        AddCondition(allConditions, typeof(AvisDataCompleteFromTraining), ret);
                        AddCondition(allConditions, typeof(PaymentAvisDataCompleteFromTraining), ret);
                    }
                    
                }

                if (unclearCustomSettings && oldCustomSettings)
                {
                    var hasDeliveryNoteLineItems = lineItemTables.Any(x => x.InternalName == "Delivery note Line Items");
                    if (hasDeliveryNoteLineItems)
                    {
                        AddCondition(allConditions, typeof(PositionsCompleteByWeightAndFromTraining), ret);
                        AddCondition(allConditions, typeof(DeliveryNoteDataCompleteFromTraining), ret);
                        AddCondition(allConditions, typeof(DeliveryPositionsMatchesOrderPositions), ret);
                    }
                }

                bool hasAccountingTable = lineItemTables.Any(x => x.InternalName == "AccountingTable");


                if (profileBookkeeping || hasAccountingTable)
                {
                    if (hasAccountingTable)
                    {
                        if (unclearCustomSettings && oldCustomSettings)
                        {
                            AddCondition(allConditions, typeof(AccountingTableIsFilled), ret);
                            if (fields.Any(x => x.InternalName == "InvoiceNumber")
                                    && fields.Any(x => x.InternalName == "InvoiceDate"))
                            {
                                AddCondition(allConditions, typeof(InvoiceDataCompleteFromTraining), ret);
                                AddCondition(allConditions, typeof(InvoiceDataCompleteFromTrainingOnlyGross), ret);
                                AddCondition(allConditions, typeof(InvoiceDataCompleteAnySource), ret);

                                AddCondition(allConditions, typeof(InvoiceDataComplete), ret);
                            }
                        }

                    }

                    if(showCustomConditionsForTables && oldCustomSettings)
                    {
                        if (fields.Any(x => x.InternalName == "OrderPositionNumber"))
                        {
                            AddCondition(allConditions, typeof(OrderPositionnumerExistForLineItems), ret);
                        }

                        if (fields.Any(x => x.InternalName == "JobPositionId"))
                        {
                            AddCondition(allConditions, typeof(JobPositionIdExistForLineItems), ret);
                        }

                        if (fields.Any(x => x.InternalName == "Servicecode"))
                        {
                            AddCondition(allConditions, typeof(ServicecodeExistForLineItems), ret);
                        }

                        if (fields.Any(x => x.InternalName == "ArticleNo"))
                        {
                            AddCondition(allConditions, typeof(ArticleNoExistForLineItems), ret);
                        }

                        AddCondition(allConditions, typeof(ERPLineItemsCompleteByReference), ret);

                        if (unclearCustomSettings)
                        {
                            if (fields.Any(x => x.InternalName == "Quantity"))
                            {
                                AddCondition(allConditions, typeof(QuantityExistForLineItems), ret);
                            }

                            if (fields.Any(x => x.InternalName == "Quantity"))
                            {
                                AddCondition(allConditions, typeof(QuantityExistInBookingTable), ret);
                            }

                        }

                    }
                }

                if (unclearCustomSettings && oldCustomSettings)
                {
                    if (fields.Any(x => x.InternalName == "OrderNo") && fields.Any(x => x.InternalName == "OrderNoOK"))
                    {
                        AddCondition(allConditions, typeof(OrderNoCheckIsSuccessful), ret);
                    }
                    if (fields.Any(x => x.InternalName == "DeliveryNoteNumber") && fields.Any(x => x.InternalName == "DeliveryNoteNumberOK"))
                    {
                        AddCondition(allConditions, typeof(DeliveryNoteCheckIsSuccessful), ret);
                    }
                }
            }

            #endregion


            // Collects the conditions that come before the given one. Nothing is collected when
            // setting or condition is null.
            List<CustomSettingCondition> settingBefore = new List<CustomSettingCondition>();
            if (setting != null && condition != null)
                foreach (var actionfind in setting.Conditions)
                {
                    if (actionfind == condition)
                    {
                        break;
                    }

                    settingBefore.Add(actionfind);
                }


            foreach (var customSettingCondition in settingBefore)
            {
                // An earlier condition with a rule name but no check value, whose rule is not
                // exist or notexist, cannot update the list. It is logged as a warning and
                // skipped.
                if (string.IsNullOrWhiteSpace(customSettingCondition.CheckValue)
                    && (string.IsNullOrWhiteSpace(customSettingCondition.RuleName) == false)
                    && (customSettingCondition.RuleName != CheckType.exist.ToString() && customSettingCondition.RuleName != CheckType.notexist.ToString()))
                {
                    _log.WarnFormat("Eine Bedingung für die Regel zum autom. Export {0} kann nicht aktualisiert werden. {1} Regel: {2} {3} Bedingung: {4}",
                        setting.Id,
                        Environment.NewLine,
                        setting.FullNameForSearch ?? setting.ToString() ?? TranslationKeys.Text_ist_leer,
                        Environment.NewLine,
                        customSettingCondition);
                }
                else
                {
                    // Every registered condition of that type may adjust the offered list, given
                    // the earlier condition, the setting and the profile.
                    var exportConditions = allConditions.Where(c => c.GetType().AssemblyQualifiedName == customSettingCondition.TypeName).ToList();
                    foreach (var exportCondition in exportConditions)
                    {
                        exportCondition.UpdatePossibleConditions(ret, customSettingCondition, setting, profile);
                    }
                }
            }


            if (oldCustomSettings)
            {
                // The sender validation setting selects the bank data check alone, or the
                // bank-with-tax-or-VAT check plus the bank data check. When it is disabled,
                // neither is offered.
                var senderDatabaseValidationType = profile.GetCustomSettingValue(ProfileCustomSettingConstants.SENDER_DATABASE_VALIDATION_TYPE, ProfileCustomSettingConstants.DISABLED);
                if (!senderDatabaseValidationType.Equals(ProfileCustomSettingConstants.DISABLED))
                {
                    if (senderDatabaseValidationType.Equals(ProfileCustomSettingConstants.SENDER_DATABASE_VALIDATION_TYPE_ONLY_IBAN))
                    {
                        AddCondition(allConditions, typeof(SenderBankDataCheck), ret);
                    }
                    if (senderDatabaseValidationType.Equals(ProfileCustomSettingConstants.SENDER_DATABASE_VALIDATION_TYPE_IBAN_AND_TAXID_OR_VATID))
                    {
                        AddCondition(allConditions, typeof(SenderBankAndTaxOrVatDataCheck), ret);
                        AddCondition(allConditions, typeof(SenderBankDataCheck), ret);
                    }
                }

                var receiverVatIdDatabaseValidationType = profile.GetCustomSettingValue(ProfileCustomSettingConstants.RECEIVER_DATABASE_VALIDATION_TYPE_VATID, ProfileCustomSettingConstants.DISABLED);
                if (receiverVatIdDatabaseValidationType.Equals(ProfileCustomSettingConstants.ENABLED))
                {
                    AddCondition(allConditions, typeof(ReceiverVatIdAndDatabaseVatIdEqualCheck), ret);
                }
            }

            // Accounting ----------------------------------------------------------
            if(fields.Any(x => x.InternalName == "PostingAccount"))
            {
                AddCondition(allConditions, typeof(AccountsExists), ret);
            }

            if(fields.Any(x => x.InternalName == "CostCentre"))
            {
                AddCondition(allConditions, typeof(CostCentresExists), ret);
            }

            if(fields.Any(x => x.InternalName == "CostCentre2"))
            {
                AddCondition(allConditions, typeof(CostCentres2Exists), ret);
            }

            if(fields.Any(x => x.InternalName == "CostObject"))
            {
                AddCondition(allConditions, typeof(CostObjectExists), ret);
            }

            if(fields.Any(x => x.InternalName == "Project"))
            {
                AddCondition(allConditions, typeof(ProjectExists), ret);
            }

            if(fields.Any(x => x.InternalName == "TaxRateKey"))
            {
                AddCondition(allConditions, typeof(TaxRateKeyExists), ret);
            }

            if(oldCustomSettings)
            {
                // The document age condition is offered only when the profile sets a maximum age
                // in days above 0. The default of 0 turns it off.
                decimal maxDocumentAge = valreza.Learning.Domain.Entities.Profiles.ProfileExtension.GetCustomSettingValue(profile,
                    ProfileCustomSettingConstants.DARKPROCESSING_MAX_DOCUMENT_AGE_IN_DAYS, 0.0m);

                if (maxDocumentAge > 0)
                {
                    AddCondition(allConditions, typeof(MaxDocumentAgeReached), ret);
                }
            }
            // --------------------------------------------------------------------

            return ret;
        }

        /// <summary>
        /// Adds one mapper for the first condition relevant to the type, with Settings written from
        /// empty arguments. When no condition matches, the mapper is still added, with a null
        /// Condition.
        /// </summary>
        private static void AddCondition(List<ICustomSettingCondition> allConditions, Type type, List<CustomSettingsConditionMapper> ret)
        {
            if (allConditions == null) throw new ArgumentNullException("allConditions");
            if (ret == null) throw new ArgumentNullException("ret");

            CustomSettingsConditionMapper condMapper = new CustomSettingsConditionMapper();
            condMapper.Condition = allConditions.FirstOrDefault(c => c.IsRelevantType(type));
            CustomSetting cs = new CustomSetting();
            CustomSettingCondition customSettingCondition = new CustomSettingCondition();
            // With no matching condition nothing is written, so Settings comes from an untouched
            // CustomSettingCondition.
            if(condMapper.Condition != null) condMapper.Condition.WriteConditionToSetting(cs, "", "", "", customSettingCondition);
            condMapper.Settings = customSettingCondition.Settings;
            ret.Add(condMapper);
        }

        /// <summary>
        /// Refreshes the custom setting cache in the same way as GetCustomSettings, then returns
        /// every cached setting without filtering. The cache only holds settings without an
        /// ArchiveId.
        /// </summary>
        public List<CustomSetting> GetAllCustomSettings()
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var captureIntelligenceRepository = RepositoryFactory.Get<ICiRepository>(uow);

                    //Prüft ob some Änderungen in der DB stattgefunden haben

                    var updatedCI = CheckCustomSettingsCache(captureIntelligenceRepository);

                    if (updatedCI != null && updatedCI.Count > 0)
                    {
                        foreach (CustomSetting item in updatedCI)
                        {
                            // Stored under its Id, so a changed setting replaces its older cached
                            // copy.
                            EntityCache.CustomSettings.AddOrReplace(item.Id, item);
                        }
                        EntityCache.LastCustomSettingDate = updatedCI.Max(c => c.LastChangeOn);

                    }
                    var ret = EntityCache.CustomSettings.Select(c => c.Value).ToList();
                    uow.Commit();
                    return ret;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// One logger shared by all instances. It is used by the catch blocks above and for the
        /// warnings.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(CIService));
    }
}
