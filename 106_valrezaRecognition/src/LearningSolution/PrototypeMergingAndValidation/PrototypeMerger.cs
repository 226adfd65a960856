// ReSharper disable all
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Recognition.Results;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Recognition.Recognition.PostScriptActions.AOTemp;
using valreza.Learning.Core.IServices.Log;
using Ninject;


namespace valreza.Recognition.LearningSolution.PrototypeMergingAndValidation
{
    /// <summary>
    /// Merges the candidate results gathered by the recognition stages into one final result per
    /// field and one table per table id, and prepares the per-source values used for statistics.
    /// Each public entry point stores the profile in _profile before any private helper runs,
    /// because several helpers read the profile's custom settings from that field.
    /// </summary>
    public class PrototypeMerger
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(PrototypeMerger));
        /// <summary>
        /// Resolved once from the IoC kernel when the instance is built, and used for every lookup
        /// of a field by internal name or id.
        /// </summary>
        private readonly IFieldService _fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
        /// <summary>
        /// Shared state between the public entry points and the helpers. It is assigned by
        /// MergeDoctypeResults, MergeFieldAndTableResults and PrepareResultsForStatistic.
        /// GetScriptResult, GetResultByDefaultSourcePrio and GetResultByValidityStateAndSource read
        /// it, so calling them before an entry point has run leaves them with no profile.
        /// </summary>
        private Profile _profile;

        /// <summary>
        /// Picks at most one doctype result for the document. Returns true only when a result was
        /// chosen and the document accepted it as a final result. Throws OperationCanceledException
        /// when the profile has no doctype field, so a caller never gets a plain false for a
        /// profile without doctypes.
        /// </summary>
        public bool MergeDoctypeResults(RecognitionDocument document, Profile profile)
        {
            if (document == null)
                throw new ArgumentNullException("document");
            if (profile == null)
                throw new ArgumentNullException("profile");

            // Must be set before the private overload runs, because the lookup chain under
            // GetRecognitionResult reads the profile's priority settings from _profile.
            _profile = profile;

            var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            // Only doctype fields take part here. The non-doctype fields are handled separately by
            // MergeFieldAndTableResults.
            var doctypeFields = profileService.GetRelevantFieldsForProfile(profile)
                .Where(x => x.IsDoctypeField)
                .ToList();

            if (doctypeFields.Count < 1)
            {
                throw new OperationCanceledException(String.Format("At least one Doctype must be on Profile {0}", profile));
            }

            return MergeDoctypeResults(document, profile, doctypeFields);
        }

        /// <summary>
        /// Collects one best candidate per doctype field, then resolves them to a single winner. A
        /// field that yields nothing is only logged at debug level. With no candidates at all the
        /// method returns false and writes a debug entry to the document log.
        /// </summary>
        private bool MergeDoctypeResults(RecognitionDocument recognitionDocument, Profile profile, List<Field> doctypeFields)
        {
            List<RecognitionResult> possibleResults = new List<RecognitionResult>(doctypeFields.Count);

            foreach (var field in doctypeFields)
            {
                // Null for most profiles, which means no classification preference is applied
                // during the lookup.
                var priorizedClassificationPages = GetPriorizedClassificationPagenames(profile, field);
                var result = this.GetRecognitionResult(recognitionDocument, field, priorizedClassificationPages);
                if (result != null)
                {
                    possibleResults.Add(result);
                    _log.InfoFormat("Möglicher Treffer: {0} für '{1}' (Source:{2})", result, result.FieldName, result.RecognitionSource);
                }
                else
                {
                    _log.DebugFormat("Keine Erkennung für Feld: {0}", field.Name);
                }
            }

            RecognitionResult finalResult = null;

            // Several doctype fields produced a candidate, so the results are compared page by
            // page to pick one.
            if (possibleResults.Count > 1)
            {
                // Groups are ordered by ascending page number. Every path through the loop body
                // either breaks or returns, so only the group with the lowest page number is ever
                // evaluated. Example: candidates on pages 2, 1 and 1 are decided by the two on
                // page 1.
                var groups = possibleResults.GroupBy(x => x.Page)
                    .OrderBy(x => x.Key)
                    .ToList();

                foreach (var grouping in groups)
                {
                    var resultItems = grouping.ToArray();
                    // A page holding exactly one candidate settles the choice without any
                    // ambiguity handling.
                    if (resultItems.Length == 1)
                    {
                        finalResult = resultItems.FirstOrDefault();
                        break;
                    }
                    // Ranking for ambiguous pages. Results with an empty region are dropped. The
                    // rest are ordered by more fingerprint keyword combinations first, then by the
                    // lower line, then by the larger region area. If every result has an empty
                    // region, the list is empty and the first-match path yields null, so the
                    // method returns false.
                    var resultsToMerge = resultItems.Where(x => !x.Region.IsEmpty)
                        .OrderByDescending(x => x.DoctypeFingerprintResult?.Combinations?.Count ?? 0)
                        .ThenBy(x => x.Line)
                        .ThenByDescending(x => x.Region.Width * x.Region.Height)
                        .ToList();

                    // Builds a readable list of the competing candidates for the document log.
                    // Each line shows the result text, then either its fingerprint keywords in
                    // line order or its single keyword, then its source.
                    string founds = string.Empty;
                    try
                    {

                        foreach (var item in resultsToMerge)
                        {
                            String text;
                            if ((item.DoctypeFingerprintResult)?.Combinations.Count > 0)
                            {
                                text = String.Join(" ", item.DoctypeFingerprintResult.Combinations.OrderBy(x => x.Line).Select(x => x.Keyword));
                            }
                            else
                            {
                                text = item.Keyword;
                            }
                            founds += $"{item.Text}: {text} (Source: {item.RecognitionSource})" + Environment.NewLine;
                        }


                    }
                    catch (Exception e)
                    {
                        // Any exception while formatting the detailed list is logged. A simpler
                        // semicolon-joined list of text and source replaces it, so the ambiguity
                        // log entry is still written.
                        _log.Error(e);

                        founds = String.Join(";", resultsToMerge.Select(x => String.Format("{0} {1}", x.Text, x.RecognitionSource)));
                    }


                    var sKey = ProfileCustomSettingConstants.DOCTYPESEARCH_USE_FIRST_MATCH;
                    // The profile setting defaults to true when absent, so by default an ambiguous
                    // page resolves to the top-ranked candidate instead of aborting.
                    var sd = ProfileExtension.GetCustomSettingValue(profile ,sKey, true);

                    string s2 = "Keine eindeutige Dokumenttyp Erkennung möglich! " + Environment.NewLine + founds;

                    this.WriteLog(recognitionDocument, s2, "Debug");
                    // The first entry of resultsToMerge is the winner because of the ordering
                    // applied above.
                    if (sd)
                    {
                        finalResult = resultsToMerge.FirstOrDefault();
                        WriteLog(recognitionDocument, $"use first Doctype Match: {finalResult} by {sKey}={sd}", "Debug");
                        break;
                    }

                    // With the setting turned off, the ambiguity ends doctype recognition. A
                    // warning is written and no final result is stored.
                    WriteLog(recognitionDocument, $"break Doctype Recognition: {finalResult} by {sKey} ({founds})", "Warning");
                    return false;
                }

            }
            else if (possibleResults.Count == 1)
            {
                finalResult = possibleResults.FirstOrDefault();
            }
            else
            {
                WriteLog(recognitionDocument, "Keine Erkennung für Dokumenttyp", "Debug");
            }

            if (finalResult != null)
            {
                string s = $"Verwende {finalResult} für '{finalResult.FieldName}' (Source:{finalResult.RecognitionSource})";
                WriteLog(recognitionDocument, s, "Debug");

                // Maps the winning result back to its field by FieldId, because AddFinalResult
                // takes the field together with the result.
                var field = doctypeFields.FirstOrDefault(x => x.Id == finalResult.FieldId);
                // Exported is marked only when the document reports that the result was actually
                // merged.
                var wasMerged = recognitionDocument.AddFinalResult(field, finalResult);
                if (wasMerged)
                {
                    finalResult.Exported = true;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Merges table results first, then every non-doctype field of the profile plus fixed extra
        /// fields (electronic data interchange validation, receiver and sender fields). Both
        /// arguments are required, and the profile is stored in _profile for the helpers.
        /// </summary>
        public void MergeFieldAndTableResults(RecognitionDocument recognitionDocument, Profile profile)
        {
            if (recognitionDocument == null)
            {
                throw new ArgumentNullException("recognitionDocument");
            }

            if (profile == null)
            {
                throw new ArgumentNullException("profile");
            }

            _profile = profile;

            var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();

            // Tables are merged before fields. The field merge does not depend on them.
            MergeTableResults(recognitionDocument);

            // The extra fields are appended to this same list, so a field found under several of
            // these routes is merged once for each time it appears.
            var relevantFieldsForProfile = profileService.GetRelevantFieldsForProfile(profile)
                .Where(x => !x.IsDoctypeField)
                .ToList();

            // These four lookups add whatever GetFieldByInternalName returns, including null.
            // MergeFieldResults skips null entries.
            AddElectronicDataInterchangeValidationFields(relevantFieldsForProfile);
            AddReceiverDocumentFields(relevantFieldsForProfile);
            AddSenderDocumentFields(relevantFieldsForProfile);

            this.MergeFieldResults(recognitionDocument, profile, relevantFieldsForProfile);
        }

        /// <summary>
        /// Appends each receiver field that exists in the field service. Missing names are logged
        /// as warnings and skipped.
        /// </summary>
        private void AddReceiverDocumentFields(List<Field> relevantFieldsForProfile)
        {
            AddFieldIfExists(relevantFieldsForProfile, "ReceiverCompany");
            AddFieldIfExists(relevantFieldsForProfile, "ReceiverStreet");
            AddFieldIfExists(relevantFieldsForProfile, "ReceiverZip");
            AddFieldIfExists(relevantFieldsForProfile, "ReceiverCity");
            AddFieldIfExists(relevantFieldsForProfile, "ReceiverCountry");
            AddFieldIfExists(relevantFieldsForProfile, "ReceiverDescription");
            AddFieldIfExists(relevantFieldsForProfile, "ReceiverSalutation");
            AddFieldIfExists(relevantFieldsForProfile, "ReceiverTitle");
            AddFieldIfExists(relevantFieldsForProfile, "ReceiverFirstName");
            AddFieldIfExists(relevantFieldsForProfile, "ReceiverSurname");
        }

        /// <summary>
        /// Same pattern as the receiver fields, for the sender fields read from the document,
        /// including up to five IBAN, account number and bank code slots.
        /// </summary>
        private void AddSenderDocumentFields(List<Field> relevantFieldsForProfile)
        {
            AddFieldIfExists(relevantFieldsForProfile, "SenderNameDocument");
            AddFieldIfExists(relevantFieldsForProfile, "SenderStreetDocument");
            AddFieldIfExists(relevantFieldsForProfile, "SenderZipDocument");
            AddFieldIfExists(relevantFieldsForProfile, "SenderCityDocument");
            AddFieldIfExists(relevantFieldsForProfile, "SenderCountryDocument");
            AddFieldIfExists(relevantFieldsForProfile, "SenderEmailDocument");
            AddFieldIfExists(relevantFieldsForProfile, "SenderPhoneDocument");
            AddFieldIfExists(relevantFieldsForProfile, "SenderIban1Document");
            AddFieldIfExists(relevantFieldsForProfile, "SenderIban2Document");
            AddFieldIfExists(relevantFieldsForProfile, "SenderIban3Document");
            AddFieldIfExists(relevantFieldsForProfile, "SenderIban4Document");
            AddFieldIfExists(relevantFieldsForProfile, "SenderIban5Document");
            AddFieldIfExists(relevantFieldsForProfile, "SenderAccountNo1Document");
            AddFieldIfExists(relevantFieldsForProfile, "SenderAccountNo2Document");
            AddFieldIfExists(relevantFieldsForProfile, "SenderAccountNo3Document");
            AddFieldIfExists(relevantFieldsForProfile, "SenderAccountNo4Document");
            AddFieldIfExists(relevantFieldsForProfile, "SenderAccountNo5Document");
            AddFieldIfExists(relevantFieldsForProfile, "SenderBankCode1Document");
            AddFieldIfExists(relevantFieldsForProfile, "SenderBankCode2Document");
            AddFieldIfExists(relevantFieldsForProfile, "SenderBankCode3Document");
            AddFieldIfExists(relevantFieldsForProfile, "SenderBankCode4Document");
            AddFieldIfExists(relevantFieldsForProfile, "SenderBankCode5Document");
            AddFieldIfExists(relevantFieldsForProfile, "SenderTaxNoDocument");
            AddFieldIfExists(relevantFieldsForProfile, "SenderVatIdDocument");
        }

        /// <summary>
        /// Adds the field only when the service finds it by internal name. Otherwise it logs a
        /// warning that the field does not exist.
        /// </summary>
        private void AddFieldIfExists(List<Field> relevantFieldsForProfile, string internalNameOfField)
        {
            var field = _fieldService.GetFieldByInternalName(internalNameOfField);
            if (field == null)
            {
                _log.Warn($"Das Feld mit dem internen Namen {internalNameOfField} existiert nicht.");
                return;
            }
            relevantFieldsForProfile.Add(field);
        }

        /// <summary>
        /// Unlike AddFieldIfExists, these lookups add the result without a null check. The null
        /// filtering happens later in MergeFieldResults.
        /// </summary>
        private void AddElectronicDataInterchangeValidationFields(List<Field> relevantFieldsForProfile)
        {
            var field = _fieldService.GetFieldByInternalName(InternalNameFieldMapper.ElectronicDataInterchangeLogicalValidationResultStatus);
            relevantFieldsForProfile.Add(field);

            field = _fieldService.GetFieldByInternalName(InternalNameFieldMapper.ElectronicDataInterchangeLogicalValidationResultText);
            relevantFieldsForProfile.Add(field);

            field = _fieldService.GetFieldByInternalName(InternalNameFieldMapper.ElectronicDataInterchangeSchemaValidationResultStatus);
            relevantFieldsForProfile.Add(field);

            field = _fieldService.GetFieldByInternalName(InternalNameFieldMapper.ElectronicDataInterchangeSchemaValidationResultText);
            relevantFieldsForProfile.Add(field);
        }

        /// <summary>
        /// Merges each field independently. The boolean outcome of MergeFieldResult is ignored
        /// here.
        /// </summary>
        private void MergeFieldResults(RecognitionDocument recognitionDocument, Profile profile, List<Field> relevantFieldsForProfile)
        {
            foreach (var field in relevantFieldsForProfile)
            {
                // Needed because AddElectronicDataInterchangeValidationFields may have added null
                // entries.
                if (field == null)
                    continue;

                MergeFieldResult(recognitionDocument, profile, field);
            }
        }

        /// <summary>
        /// Looks up the best candidate for one field and stores it as the document's final result.
        /// The result is marked Exported and normalised only when the document accepts it. Returns
        /// false when nothing is found or the document rejects the result.
        /// </summary>
        private bool MergeFieldResult(RecognitionDocument recognitionDocument, Profile profile, Field field)
        {
            var priorizedClassificationPages = GetPriorizedClassificationPagenames(profile, field);
            var result = this.GetRecognitionResult(recognitionDocument, field, priorizedClassificationPages);

            if (result != null)
            {
                string s = $"Verwende {result} für '{result.FieldName}' (Source:{result.RecognitionSource})";
                WriteLog(recognitionDocument, s, "Debug");

                var wasMerged = recognitionDocument.AddFinalResult(field, result);
                if (wasMerged)
                {
                    result.Exported = true;
                    // Normalisation runs after the merge because it edits the entry now held in
                    // document.Results under the field's name.
                    Normalize(recognitionDocument, field);
                    return true;
                }
            }
            else
            {
                _log.DebugFormat("Keine Erkennung für Feld: {0}", field.Name);
            }

            return false;
        }

        /// <summary>
        /// Ermittelt das passende Recognitionresult. (man kann dann anhand der Attribute ImageId und Text auswerten, in welches Feld es gehört)
        /// </summary>
        /// <param name="recognitionDocument"></param>
        /// <param name="field"></param>
        /// <returns></returns>
        private RecognitionResult GetRecognitionResult(RecognitionDocument recognitionDocument, Field field,
            List<String> priorizedClassificationPages)
        {
            // The search runs the validity-state list as the outer loop and the source list as the
            // inner loop. The first non-null lookup ends both loops. A normal field therefore
            // tries up to 3 × 8 = 24 state and source pairs, and an amount field tries 2 × 8 = 16
            // before the fallbacks.
            RecognitionResult recognitionResult = null;

            // Order of preference: Safe results first, then results that were never validated, and
            // Unsafe ones last.
            var stateByPrioListing = new[]
            {
                ValidityState.Safe,
                ValidityState.NotValidated,
                ValidityState.Unsafe // present an NOT Safe result as last chance
            };

            // Sources tried within each state, from the strongest evidence to NoValidation.
            // NoValidation matches any source in GetResultByValidityStateAndSource.
            var sourceByPrioListing = new[]
            {
                ValiditySource.KeywordsPlusFingerprint,
                ValiditySource.Fingerprint,
                ValiditySource.Keywords,
                ValiditySource.Background,
                ValiditySource.UserRecognition,
                ValiditySource.UserDefinedField,
                ValiditySource.UserTraining,
                ValiditySource.NoValidation
            };

            var isAmountFieldAndSupportedByValidation = field.IsAmountFieldAndSupportedByValidation();

            foreach (ValidityState validityState in stateByPrioListing)
            {
                // Amount fields that validation supports skip the NotValidated state entirely.
                // Only Safe or Unsafe results are considered for them.
                if (isAmountFieldAndSupportedByValidation && validityState == ValidityState.NotValidated)
                    continue; // dont search for known bad values

                foreach (ValiditySource validitySource in sourceByPrioListing)
                {
                    recognitionResult = GetResultByValidityStateAndSource(recognitionDocument, validityState, validitySource, field, priorizedClassificationPages);
                    if (recognitionResult != null)
                    {
                        break;
                    }

                }
                if (recognitionResult != null)
                {
                    break;
                }
            }

            // Fallback chain when no state and source pair matched: learning results that are not
            // valid (skipped for validated amount fields), then a script result with any state,
            // and finally the best-ranked result of any kind from the pages.
            if (recognitionResult == null)
            {
                if (!isAmountFieldAndSupportedByValidation)
                {
                    recognitionResult = GetOtherLearningResult(recognitionDocument, field, priorizedClassificationPages);
                }

                if (recognitionResult == null)
                {
                    // ValidityState.Unknown makes GetScriptResult try every state in turn, not
                    // just one.
                    recognitionResult = this.GetScriptResult(recognitionDocument, field, ValidityState.Unknown, priorizedClassificationPages);
                    if (recognitionResult == null)
                    {
                        recognitionResult = this.GetFirstOrDefaultResultFromPages(recognitionDocument, field);
                    }
                }
            }

            return recognitionResult;
        }

        /// <summary>
        /// Applies fixed text clean-ups to the final result of three name fields only. It edits the
        /// stored result's Text in place, and does nothing when the document has no result under
        /// the field's name.
        /// </summary>
        private static void Normalize(RecognitionDocument document, Field field)
        {
            // The match is on field.Name, not the internal name, and is case-sensitive.
            if (field.Name == "Name" || field.Name == "RecCompany" || field.Name == "BillCompany")
            {
                if (document.Results.ContainsKey(field.Name))
                {
                    RecognitionResult rr = document.Results[field.Name];
                    // Two regular expressions delete fixed tokens and their surrounding separators
                    // (slashes, backslashes and optional spaces) from the text. Every match is
                    // replaced by an empty string.
                    rr.Text = Regex.Replace(rr.Text, @"DA\\( )?|DA\/( )?|( )?\/DA|\\( )?DA( )?|DASG(\/|\\)( )?|((\/V)|(A\/))(i|l)( )?te(rr|m)a( )?(AG)?|DTANN\/",
                        "");
                    rr.Text = Regex.Replace(rr.Text, @"DAIG(\/|\\)( )?|DAWG(\/|\\)( )?|(\/|\\)( )?((DAWG)|(ET.?DA)|(DASG)|(Dt\.Mivanor)|(Mivanor))",
                        "");
                    // Removes the literal word LEERSTAND in any letter case.
                    rr.Text = Regex.Replace(rr.Text, "LEERSTAND", "", RegexOptions.IgnoreCase);
                }

            }
        }

        /// <summary>
        /// Versucht eine Recoginition aus den freeformresults anhand des InterneNamesOfField zu bekommen.
        /// In einigen Doctypen gibt es mehrere Script keywords für ein Feldinternalname.
        /// </summary>
        private RecognitionResult GetScriptResult(RecognitionDocument recognitionDocument, Field field, ValidityState state, List<String> priorizedDoctypes)
        {

            // Returns null at once when the document has no free-form results, so none of the
            // lookups below run.
            if (recognitionDocument.FreeFormResults == null)
                return null;

            var keywordNames = new List<string>();
            // Resolves which free-form field name applies to this field. It also fills
            // keywordNames, which GetFFResult later uses to attach a linked keyword.
            var fieldName = FreeFormNameMapper.GetScriptFieldName(field, ref keywordNames, recognitionDocument.FreeFormResults, _profile);

            RecognitionResult item = GetFFResult(
                fieldName, keywordNames, recognitionDocument.FreeFormResults, state, recognitionDocument, field, priorizedDoctypes);

            // With the state Unknown and no direct hit, further lookups are chained with ??, so
            // the first non-null wins. The order is NotValidated, then the enum's default value,
            // then Unsafe, then Unknown again.
            if (state == ValidityState.Unknown && item == null)
            {
                item =
                    GetFFResult(fieldName, keywordNames, recognitionDocument.FreeFormResults, ValidityState.NotValidated, recognitionDocument, field, priorizedDoctypes) ??
                    GetFFResult(fieldName, keywordNames, recognitionDocument.FreeFormResults, default(ValidityState), recognitionDocument, field, priorizedDoctypes) ??
                    GetFFResult(fieldName, keywordNames, recognitionDocument.FreeFormResults, ValidityState.Unsafe, recognitionDocument, field, priorizedDoctypes) ??
                    GetFFResult(fieldName, keywordNames, recognitionDocument.FreeFormResults, ValidityState.Unknown, recognitionDocument, field, priorizedDoctypes);
            }

            if (item == null)
                return null;

            // For format fields a result counts only when it has a parsed InternalValue. Other
            // field types accept the result whatever its text.
            var fieldIsFormatField = field.IsFormatField();

            // These assignments change the free-form result object itself before it is cloned, so
            // the shared entry in FreeFormResults also carries this field's ids afterwards.
            item.ClientId = recognitionDocument.ClientId;
            item.FieldId = field.Id;
            item.DoctypeId = field.DoctypeId;
            // Keeps Script or FreeformXml as the source. Any other source is relabelled as Script.
            if(item.RecognitionSource != RecognitionSource.Script && item.RecognitionSource != RecognitionSource.FreeformXml)
            item.RecognitionSource = RecognitionSource.Script;

            bool doAdd = false;
            if (fieldIsFormatField)
            {
                String text = item.Text;
                // Parses the text only when no internal value exists yet and the text is not
                // blank. A failed parse is logged as an error and leaves InternalValue null, which
                // rejects the result below.
                if (item.InternalValue == null && !string.IsNullOrWhiteSpace(text))
                {
                    var fieldFormatParser = IoC_Kernel.Kernel.Instance.Get<IFieldFormatParser>();
                    ParseResult parseResult = fieldFormatParser.Parse(field, text, recognitionDocument.ClientId);

                    if (parseResult.Matched)
                    {
                        item.InternalValue = parseResult.ParsedValue;
                    }
                    else
                    {
                        _log.ErrorFormat("Can not Parse FF Value: '{0}' for Field: {1} ({2})", text, field.DisplayName, field.InternalName);
                    }
                }

                if (item.InternalValue != null)
                {
                    doAdd = true;
                }
            }
            else
            {
                doAdd = true;
            }

            if (!doAdd)
            {
                return null;
            }

            // A clone is returned so that setting FieldName does not rename the shared free-form
            // entry.
            RecognitionResult toAdd = (RecognitionResult)item.Clone();
            toAdd.FieldName = field.Name;
            return toAdd;
        }

        /// <summary>
        /// Last-resort choice for a field. It takes the best-ranked result from every source, with
        /// no filtering by validity state or classification. Unsupported field kinds throw
        /// NotSupportedException, as in GetResultByValidityStateAndSource.
        /// </summary>
        private RecognitionResult GetFirstOrDefaultResultFromPages(RecognitionDocument document, Field field)
        {
            var results = GetAllResultsForField(document, field);

            //priorize results by format and existing value and score, save and amount fields
            if (!results.Any())
            {
                // GetAllResultsForField already falls back to document.Results when empty, so this
                // repeat normally finds nothing new.
                results = document.Results.Values.Where(x => x.FieldId == field.Id).ToList();
            }

            var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            // The priority list comes from the profile loaded by document.ProfileId, not from
            // _profile. A built-in default order is used when the setting is absent.
            string[] orderedRecognitionSourcesByPriority = profileService.GetById(document.ProfileId).GetCustomSettingValues(ProfileCustomSettingConstants.OrderedRecognitionSourcesByPriority, RecognitionSourceExtension.GetDefaultOrderedRecognitionSource());

            IEnumerable<RecognitionResult> priorizedResultItems;
            // Value-typed format fields are ranked on their parsed value. Only results with an
            // InternalValue qualify. Ties are broken in this order: configured source priority,
            // internal value quality index, XML results, safe validity, threshold points, longer
            // keyword, and wider region.
            if (field.IsFormatField() && !field.IsDoctypeField && !field.IsTextType())
            {
                priorizedResultItems = results.Where(y => y.InternalValue != null)
                    .OrderBy(x => RecognitionSourceExtension.GetPrioIndex(x.RecognitionSource, orderedRecognitionSourcesByPriority))
                    .ThenBy(x => x.GetInternalValueQualitySortIndex())
                    .ThenByDescending(x => x.IsXmlResult)
                    .ThenByDescending(y => y.Validity.IsSafe())
                    .ThenByDescending(x => x.TresholdPoints)
                    .ThenByDescending(x => x.Keyword != null ? x.Keyword.Length : 0)
                    .ThenByDescending(c => c.Region.Width);
            }
            else if (field.IsSpecialFormatField() || field.IsDoctypeField || field.IsTextType())
            {
                // Special format, doctype and text fields are ranked on non-empty Text, using the
                // same tie-breaking order.
                priorizedResultItems = results.Where(y => !String.IsNullOrEmpty(y.Text))
                    .OrderBy(x => RecognitionSourceExtension.GetPrioIndex(x.RecognitionSource, orderedRecognitionSourcesByPriority))
                    .ThenBy(x => x.GetInternalValueQualitySortIndex())
                    .ThenByDescending(x => x.IsXmlResult)
                    .ThenByDescending(y => y.Validity.IsSafe())
                    .ThenByDescending(x => x.TresholdPoints)
                    .ThenByDescending(x => x.Keyword != null ? x.Keyword.Length : 0)
                    .ThenByDescending(c => c.Region.Width);
            }
            else
            {
                // Any other field kind is rejected. The message names the first field type's
                // category, or says that the field has no field types.
                if (field.FieldTypes.Count == 0)
                {
                    throw new NotSupportedException(field.DisplayName + " enthält keinen Feldtypen!");
                }
                throw new NotSupportedException(field.DisplayName + " " + field.FieldTypes.First().Category.Category);
            }

            // Null when no result passes the filter.
            return priorizedResultItems.FirstOrDefault();
        }

        /// <summary>
        /// Gathers every candidate for the field by FieldId from all page results, then from the
        /// learned default XML mapping data and the XML training data. Only when all three are
        /// empty does it use the document's existing results.
        /// </summary>
        private static List<RecognitionResult> GetAllResultsForField(
            RecognitionDocument recognitionDocument, Field field)
        {

            List<RecognitionResult> results = recognitionDocument.Pages.Values.SelectMany(v => v.Results).SelectMany(x => x.Value).Where(t => t.FieldId == field.Id).Select(y => y).ToList();


            // Read Learned Ffxml Value
            results.AddRange(recognitionDocument.XmlDefaultMappingData.GetAllRecognitionResultsByFieldId(field.Id));

            results.AddRange(recognitionDocument.XmlTrainingData.GetAllRecognitionResultsByFieldId(field.Id));

            if (!results.Any())
            {
                results = recognitionDocument.Results.Values.Where(x => x.FieldId == field.Id).ToList();
            }

            return results;
        }

        /// <summary>
        /// Sucht im freeFormResults nach dem zutreffenden RecognitionResult aus den validTexts
        /// </summary>
        /// <param name="fieldName">Das Feld wonach gesucht werder soll zb. AccNoDocument </param>
        /// <param name="keywordNames">Liste aus den Schlüsselwörtern zu dem Feld wonach gesucht werden soll für den MatchingContext</param>
        /// <param name="freeFormResults">Das Ergebnis der Verarbeitung des Skriptes</param>
        /// <param name="validityState">Der gesuchte Validitystatus des Textes. (Normal immer Safe)</param>
        /// <param name="recognitionDocument"></param>
        /// <param name="field"></param>
        /// <param name="priorizedDoctypes"></param>
        public static RecognitionResult GetFFResult(string fieldName, IEnumerable<string> keywordNames, RecognitionResultSetBase freeFormResults, ValidityState validityState, RecognitionDocument recognitionDocument, Field field, List<String> priorizedDoctypes = null)
        {
            // Keeps its last assignment if an exception is caught below, so the method can return
            // a partly processed candidate instead of null.
            RecognitionResult rrItem = null;
            try
            {
                // A missing result set, a missing field table, an empty name or an unknown name
                // each return null without logging.
                if (freeFormResults == null || freeFormResults.Fields == null)
                {
                    return null;
                }
                if (string.IsNullOrEmpty(fieldName) || !freeFormResults.Fields.ContainsKey(fieldName))
                {
                    return null;
                }
                // The entry is read from the document's own FreeFormResults, not from the
                // freeFormResults argument. A safe entry with an empty region is returned as is,
                // and so is an entry under one of the four fixed field names checked next,
                // whatever the requested state.
                var firstOrDefaultRR = recognitionDocument.FreeFormResults.Fields[fieldName];
                if (firstOrDefaultRR.Validity.IsSafe() && firstOrDefaultRR.Region == System.Drawing.Rectangle.Empty)
                    return firstOrDefaultRR;

                /*Textsystem,Kalkulationssystem = Patch_Textsystem*/
                if (firstOrDefaultRR?.FieldName == "Textstatus" || firstOrDefaultRR?.FieldName == "Lacksystem" || firstOrDefaultRR?.FieldName == "Kalkulationssystem" || firstOrDefaultRR?.FieldName == "Textsystem")
                    return firstOrDefaultRR;

                var firstOrDefault = recognitionDocument.FreeFormResults.Fields[fieldName];
                // Page-level results are stored under the script's original field name when one is
                // set. Otherwise the plain field name is used as the key.
                var originalName = firstOrDefault.OriginalName;
                var script_field_name = fieldName;
                if (!String.IsNullOrEmpty(originalName))
                {
                    script_field_name = originalName;
                }

                var results = new List<RecognitionResult>();
                var valueService = IoC_Kernel.Kernel.Instance.Get<IValueService>();
                // Prioritised path: the classification names are taken in order, and only pages
                // whose first classifier result equals the current name are searched.
                if (priorizedDoctypes != null && priorizedDoctypes.Count > 0)
                {
                    foreach (var softWordPageName in priorizedDoctypes)
                    {
                        // The outer loop stops once the most recent candidate is non-null. Later
                        // classification names are then never examined, even if they would match.
                        if (rrItem != null)
                            break;

                        foreach (KeyValuePair<int, Dictionary<string, RecognitionResult>> page in freeFormResults.PageResults)
                        {
                            if (recognitionDocument.Pages.ContainsKey(page.Key))
                            {
                                var recognitionResultsOfPage = recognitionDocument.Pages[page.Key];

                                if (recognitionResultsOfPage.ClassifierResults != null && recognitionResultsOfPage.ClassifierResults.Count > 0)
                                {
                                    if (recognitionResultsOfPage.ClassifierResults.First() == softWordPageName)
                                    {
                                        // ValidityState.Unknown acts as a wildcard and accepts any
                                        // state. Any other value must match the result's state
                                        // exactly.
                                        if (page.Value.ContainsKey(script_field_name) && (page.Value[script_field_name].Validity.State == validityState || validityState == ValidityState.Unknown))
                                        {
                                            // Candidates without a region are ignored on this
                                            // path.
                                            if (page.Value[script_field_name].Region != Rectangle.Empty)
                                            {
                                                rrItem = page.Value[script_field_name];
                                                // This field's text must convert to an internal
                                                // value through the value service. Otherwise the
                                                // candidate is dropped.
                                                if (field.Name == "Fahrgestellnummer")
                                                {
                                                    var result = valueService.GetInternalValue(field, rrItem.Text, recognitionDocument.ClientId);
                                                    if (result == null)
                                                    {
                                                        rrItem = null;
                                                    }
                                                }

                                                if (rrItem != null)
                                                {
                                                    // Unit suffixes are stripped by lowercasing the
                                                    // whole text and removing "ccm" or "kw". This
                                                    // changes the stored page result itself, not a copy.
                                                    // Example: "1998 CCM" becomes "1998 ".
                                                    if (field.Name == "Hubraum" && !String.IsNullOrEmpty(rrItem.Text))
                                                    {
                                                        rrItem.Text = rrItem.Text.ToLower().Replace("ccm", "");
                                                    }

                                                    if (field.Name == "Leistung" && !String.IsNullOrEmpty(rrItem.Text))
                                                    {
                                                        rrItem.Text = rrItem.Text.ToLower().Replace("kw", "");
                                                    }
                                                }

                                                if (rrItem != null)
                                                    results.Add(rrItem);

                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Majority vote across the collected candidates. Valid candidates are voted on
                    // when there are any, otherwise all of them. Results are grouped by identical
                    // Text, and the first member of the largest group wins. Example: texts A, B, A
                    // give A. On equal counts the group seen first wins, because the ordering is
                    // stable.
                    if (results.Any())
                    {
                        var resultItems = results.Where(c => c.Valid);
                        if (resultItems.Any())
                        {
                            var groupedGuys =
                                resultItems.GroupBy(c => c.Text).OrderByDescending(c => c.Count()).ToList();
                            rrItem = groupedGuys.ElementAt(0).FirstOrDefault();
                        }
                        else
                        {
                            var elementAtGuys =
                                results.GroupBy(c => c.Text).OrderByDescending(c => c.Count()).ToList();
                            rrItem = elementAtGuys.ElementAt(0).FirstOrDefault();

                        }
                    }
                }

                //Kein Treffer aus der Schnittmenge des FreeFormDokumenttypen und der erkannten Fingerprints
                //Wir verwenden das Ergebnis aus dem ersten gefundenen Dokumenttyp überhaupt.
                if (rrItem == null)
                {
                    // Fallback without classification: the document-level free-form entry is used
                    // when its state matches (or Unknown was asked) and its region is not empty.
                    // The same vehicle-number check applies.
                    var fieldResult = freeFormResults.Fields[fieldName];
                    if (fieldResult.Validity.State == validityState || validityState == ValidityState.Unknown)
                    {
                        if (fieldResult.Region != Rectangle.Empty)
                        {
                            rrItem = fieldResult;
                            if (field.Name == "Fahrgestellnummer")
                            {
                                var result = valueService.GetInternalValue(field, rrItem.Text, recognitionDocument.ClientId);
                                if (result == null)
                                {
                                    rrItem = null;
                                }
                            }
                        }
                    }
                }

                // Attaches a linked keyword only when the chosen result's page has free-form page
                // results. keywordNames are scanned in order, and the first keyword on that page
                // with a LinkedOcrItem is used.
                if (rrItem != null && freeFormResults.PageResults.ContainsKey(rrItem.Page))
                { 
                    // at least we need to update the linked keyword values.. 
                    foreach (var keywordName in keywordNames)
                    {
                        var page = freeFormResults.PageResults[rrItem.Page];
                        if (page.ContainsKey(keywordName))
                        {
                            var keywordResult = page[keywordName];
                            if (keywordResult.LinkedOcrItem != null)
                            {
                                rrItem.LinkedKeywordItem = keywordResult.LinkedOcrItem;
                                break; //linked keyword SHOULD be searched by prio order.. 
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Any exception is logged and swallowed. The caller then receives whatever
                // candidate was held at that moment.
                _log.Error(ex);
            }
            return rrItem;
        }


        /// <summary>
        /// Fallback over learning results that did not validate. It takes page results for the
        /// field that are not Valid, have text and match the prioritised classification, then adds
        /// XML training results. Returns null when nothing is found.
        /// </summary>
        private RecognitionResult GetOtherLearningResult(RecognitionDocument document, Field field, List<String> priorizedDoctypes)
        {
            var classificationResults = document.GetClassificationResults();
            var possibleResults = new List<RecognitionResult>();

            var learningResults = document.Pages.Values.SelectMany(v => v.Results).SelectMany(x => x.Value)
               .Where(t => t.FieldId == field.Id && !t.Valid && !String.IsNullOrEmpty(t.Text)
               && t.HasClassification(priorizedDoctypes, classificationResults));
                
            foreach (var result in learningResults)
            {
                possibleResults.Add(result);
            }


            // Read Learned Ffxml Value
            possibleResults.AddRange(document.XmlTrainingData.GetAllRecognitionResultsByFieldId(field.Id));


            // Classification priority comes first. Among equal priorities, XML results come before
            // others, because true sorts above false in a descending order.
            possibleResults = possibleResults.OrderBy(recognitionResult =>
                    recognitionResult.GetClassificationPriorization(priorizedDoctypes, classificationResults))
                .ThenByDescending(recognitionResult => recognitionResult.IsXmlResult)
                .ToList();

            if (!possibleResults.Any())
            {
                return null;
            }

            // Every candidate is flagged as not valid after the merge, including those that are
            // not returned.
            foreach (var result in possibleResults)
            {
                result.ValidAfterMerge = false;
            }
            // Sentence and Amount field types take the widest region. All other types choose by
            // the profile's source priority.
            if (field.FieldTypes.Any(x => x.InternalName == "Sentence") || field.FieldTypes.Any(x => x.InternalName == "Amount"))
            {
                return possibleResults.OrderByDescending(c => c.Region.Width).First();
            }
            return GetResultByDefaultSourcePrio(possibleResults);
        }

        /// <summary>
        /// Converts the profile's ordered source names into enum values, drops any name that does
        /// not parse, and returns the first result from the most preferred source. It reads
        /// _profile, so an entry point must already have set it.
        /// </summary>
        private RecognitionResult GetResultByDefaultSourcePrio(List<RecognitionResult> recognitionResults)
        {
            var sourcesByPrio = _profile.GetCustomSettingValues(ProfileCustomSettingConstants.OrderedRecognitionSourcesByPriority, RecognitionSourceExtension.GetDefaultOrderedRecognitionSource())
                .Select(s =>
                {
                    RecognitionSource item;
                    return Enum.TryParse(s, out item) ? item : (RecognitionSource?)null;
                })
                .Where(e => e != null)
                .Select(e => e.Value)
                .ToArray();

            // useFirstItemIfNoneFound is true, so a non-empty list always yields a result even
            // when no source in the priority list matches.
            var result = this.GetResultBySource(recognitionResults, true, sourcesByPrio);
            return result;
        }

        ///<summary>
        /// sucht in der Liste der RecogResultate anhand der Prio eines der passenden herauszufiltern.
        /// wenn useFirstItemIfNoneFound true, dann wird das erste Element zurückgegeben wenn kein Resultat mit den Source gefunden wird
        ///</summary>
        private RecognitionResult GetResultBySource(List<RecognitionResult> recognitionResults, bool useFirstItemIfNoneFound, params RecognitionSource[] sourcesByPrio)
        {
            // The loop keeps going after a match, but later sources no longer replace it. The
            // result is the first list item whose source ranks highest. Example: with priority
            // [AutoLearning, Script] and a list [Script x, AutoLearning y], y is returned.
            RecognitionResult recognitionResult = null;
            foreach (var recognitionSource in sourcesByPrio)
            {
                if (recognitionResult == null)
                    recognitionResult = recognitionResults.FirstOrDefault(x => x.RecognitionSource == recognitionSource);
            }

            // Returns null only when the list is empty or the flag is false.
            if (recognitionResult == null && (useFirstItemIfNoneFound))
                recognitionResult = recognitionResults.FirstOrDefault();

            return recognitionResult;
        }

        /// <summary>
        /// Returns the best result for the field that has exactly the given validity state and,
        /// unless NoValidation is passed, the given validity source. Results must also match the
        /// prioritised classification. For some sources, and for doctype fields, an already stored
        /// final result is checked first.
        /// </summary>
        private RecognitionResult GetResultByValidityStateAndSource(RecognitionDocument recognitionDocument, ValidityState validityState, ValiditySource validitySource, Field field, List<String> priorizedDoctypes = null)
        {
            // versucht zuerst das finalResult aus dem Post - Skript auszuwerten
            // das ist zwar ein bisschen uneinheitlich, löst aber das Problem von mehreren Ergebnissen von Script-Keywords

            if (validitySource == ValiditySource.KeywordsPlusFingerprint || validitySource == ValiditySource.UserDefinedField || field.IsDoctypeField)
            {

                // An existing final result is returned only when its validity source equals the
                // requested one. Otherwise the mismatch is logged and the normal search continues.
                var finalResult = recognitionDocument.GetFinalResult(field);
                if (finalResult != null)
                {
                    if (finalResult.Validity.Source == validitySource)
                    {
                        _log.InfoFormat("Found {0} for {1}", finalResult.Text, field.DisplayName);
                        return finalResult;
                    }
                    else
                    {
                        _log.InfoFormat("Found {0} for {1} but ValiditySource={2}", finalResult.Text, field.DisplayName, validitySource);
                    }
                }
            }

            // The classification results drive both HasClassification, which filters, and
            // GetClassificationPriorization, which orders.
            var classificationResults = recognitionDocument.GetClassificationResults();
            var results = GetAllResultsForField(recognitionDocument, field);

            // Reads the source priority from _profile, so this method depends on an entry point
            // having set it.
            string[] orderedRecognitionSourcesByPriority = _profile.GetCustomSettingValues(ProfileCustomSettingConstants.OrderedRecognitionSourcesByPriority, RecognitionSourceExtension.GetDefaultOrderedRecognitionSource());


            IEnumerable<RecognitionResult> possibleResult;
            
            // The filter is shared by both branches: matching state, matching source (or any
            // source for NoValidation) and classification. Value-typed format fields additionally
            // need an InternalValue. Ordering is by classification priority, configured source
            // priority, value quality, safety, threshold points, keyword length, XML flag and
            // region width.
            if (field.IsFormatField() && !field.IsDoctypeField && !field.IsTextType())
            {
                possibleResult = results.Where(recognitionResult => recognitionResult.Validity.State == validityState
                        && (validitySource == ValiditySource.NoValidation || recognitionResult.Validity.Source == validitySource)
                        && recognitionResult.InternalValue != null
                        && recognitionResult.HasClassification(priorizedDoctypes, classificationResults))
                    .OrderBy(y => y.GetClassificationPriorization(priorizedDoctypes, classificationResults))
                    .ThenBy(x => RecognitionSourceExtension.GetPrioIndex(x.RecognitionSource, orderedRecognitionSourcesByPriority))
                    .ThenBy(x => x.GetInternalValueQualitySortIndex())
                    .ThenByDescending(y => y.Validity.IsSafe())
                    .ThenByDescending(x => x.TresholdPoints)
                    .ThenByDescending(x => x.Keyword != null ? x.Keyword.Length : 0)
                    .ThenByDescending(x => x.IsXmlResult)
                    .ThenByDescending(c => c.Region.Width);
            }
            else if (field.IsSpecialFormatField() || field.IsDoctypeField || field.IsTextType())
            {
                // Same filter and ordering for special format, doctype and text fields, except
                // that a non-empty Text replaces the InternalValue requirement.
                possibleResult = results.Where(recognitionResult => recognitionResult.Validity.State == validityState
                        && (validitySource == ValiditySource.NoValidation || recognitionResult.Validity.Source == validitySource)
                        && !String.IsNullOrEmpty(recognitionResult.Text)
                        && recognitionResult.HasClassification(priorizedDoctypes, classificationResults))
                    .OrderBy(y => y.GetClassificationPriorization(priorizedDoctypes, classificationResults))
                    .ThenBy(x => RecognitionSourceExtension.GetPrioIndex(x.RecognitionSource, orderedRecognitionSourcesByPriority))
                    .ThenBy(x => x.GetInternalValueQualitySortIndex())
                    .ThenByDescending(y => y.Validity.IsSafe())
                    .ThenByDescending(x => x.TresholdPoints)
                    .ThenByDescending(x => x.Keyword != null ? x.Keyword.Length : 0)
                    .ThenByDescending(x => x.IsXmlResult)
                    .ThenByDescending(c => c.Region.Width);
            }
            else
            {
                // Field kinds that fit neither branch throw, just as in
                // GetFirstOrDefaultResultFromPages.
                if (field.FieldTypes.Count == 0)
                {
                    throw new NotSupportedException(field.DisplayName + " enthält keinen Feldtypen!");
                }

                throw new NotSupportedException(field.DisplayName + " " + field.FieldTypes.First().Category.Category);
            }

            RecognitionResult rValue = null;
            
            
            var resultList = possibleResult.ToList();
            if (resultList.Any())
            {
                // A single candidate is taken directly. Several are narrowed by the profile's
                // source priority, which keeps the sorted order within a source.
                if (resultList.Count == 1)
                {
                    rValue = resultList.FirstOrDefault();
                }
                else
                {
                    rValue = GetResultByDefaultSourcePrio(resultList);
                }

                if (rValue != null)
                {
                    #region Broken Learning Kill Code
                    // Diagnostic only: a script result chosen while learning results exist for the
                    // field is logged as an error and breaks into an attached debugger. The
                    // returned result is not changed.
                    if(rValue.RecognitionSource == RecognitionSource.Script)
                    {
                        

                            var learningOnlyLearningTextResult = results.Where(x => x.RecognitionSource.IsLearning()).ToArray();
                            if(learningOnlyLearningTextResult.Length > 0)
                            {
                                var foundStrings = learningOnlyLearningTextResult.Select(x => "# " + x).ToArray();
                                _log.ErrorFormat("Found {0} for {1} from Script with existing LearningResult! ({2})", rValue.Text, field.DisplayName, String.Join(",", foundStrings));
                                DebugTools.BreakIfDebuggerIsAttached();
                            }
                            
                    }
                    #endregion Broken Learning Kill Code
                   _log.InfoFormat("Found {0} for {1} by {2} (Page:{3} Line:{4})", rValue.Text, field.DisplayName, rValue.RecognitionSource, rValue.Page, rValue.Line);
                }
            }

            return rValue;
        }

        /// <summary>
        /// Chooses one table per TableId and adds it to the document's DataTables unless that exact
        /// table is already present.
        /// </summary>
        private void MergeTableResults(RecognitionDocument recognitionDocument)
        {
            // Every candidate table is gathered once. The same list is used for grouping and for
            // the cloud or script fallback below.
            var possibleTables = recognitionDocument.GetPossibleDataTables();
            var tableIdGroups = possibleTables.GroupBy(item => item.TableId);

            foreach (var tableGroup in tableIdGroups)
            {
                LineItemDataTable firstTable = null;

				if (firstTable == null)
				{
					// Order of preference within a group: the validated cloud source, then
					// auto-learning, then the table with the most safe or unvalidated cells, then
					// the learned free-form XML table.
					firstTable = this.GetFirstOrDefaultLineItemDataTableByRecognitionSource(tableGroup, RecognitionSource.LineItemDistanceValidatedCloud);
				}

				if (firstTable == null)
				{
					firstTable = this.GetFirstOrDefaultLineItemDataTableByRecognitionSource(tableGroup, RecognitionSource.AutoLearning);
				}

				if (firstTable == null)
                {
                    firstTable = this.GetTablePlausibleAndSafe(tableGroup);
                }

                if (firstTable == null)
                {
                    firstTable = this.GetFirstOrDefaultLineItemDataTableByRecognitionSource(tableGroup, RecognitionSource.FreeformXml);
                }

                if (firstTable == null)
                {
                    // This last fallback searches the full list of candidate tables, not only the
                    // current group, so the table it picks can carry a different TableId.
                    firstTable = GetCloudOrScriptTable(possibleTables);
                }

                // The Contains check stops the same table from being added twice, for example when
                // the fallback returns the same table for several groups.
                if (firstTable != null && !recognitionDocument.DataTables.Contains(firstTable))
                {
                    _log.DebugFormat("Use Table from {0} for {1}", firstTable.RecognitionSource, firstTable.TableName);
                    recognitionDocument.DataTables.Add(firstTable);
                }
            }
        }


        /// <summary>
        /// Het die Tabelle mit den meissten Safe und NotValidatedYet Zellen aus
        /// </summary>
        private LineItemDataTable GetTablePlausibleAndSafe(IEnumerable<LineItemDataTable> possibleTables)
        {
            // Returns null for a null or empty input.
            if (possibleTables == null || !possibleTables.Any())
                return null;

            LineItemDataTable resultItem = null;
            Int32 posCount = 0;
            foreach (LineItemDataTable possibleTable in possibleTables)
            {
                Int32 cntItem = 0;
                foreach (LineItemDataRow lineItemDataRow in possibleTable.Rows)
                {
                    // Counts the cells in every row whose validity is safe or not yet validated,
                    // then sums them per table.
                    int count = lineItemDataRow.LinkedDataCells.Count(v => v.Validity.IsSafe() || v.Validity.State == ValidityState.NotValidated);
                    cntItem = cntItem + count;
                }

                // The comparison is strict, so on a tie the earlier table stays. A table whose
                // count is zero is never chosen, so a group with no such cells yields null.
                if (cntItem > posCount)
                {
                    posCount = cntItem;
                    resultItem = possibleTable;
                }
            }

            return resultItem;
        }

        /// <summary>
        /// Returns the first table in the given order whose source matches exactly, or null.
        /// </summary>
        private LineItemDataTable GetFirstOrDefaultLineItemDataTableByRecognitionSource(IEnumerable<LineItemDataTable> lineItemDataTables, RecognitionSource recognitionSource)
        {
            return lineItemDataTables.FirstOrDefault(v => v.RecognitionSource == recognitionSource);
        }

        /// <summary>
        /// Chooses between the grid table with the most rows and the first script table.
        /// </summary>
        private LineItemDataTable GetCloudOrScriptTable(List<LineItemDataTable> possibleTables)
        {
            var cloud = possibleTables.OrderByDescending(c => c.Rows.Count).FirstOrDefault(c => c.RecognitionSource == RecognitionSource.RecoplusGrid);
            var script = possibleTables.FirstOrDefault(c => c.RecognitionSource == RecognitionSource.Script);

            LineItemDataTable winner = null;
            // When both exist, the grid table wins ties. Example: 5 rows against 5 rows picks the
            // grid table, and 0 against 0 also picks it, even though it is empty.
            if(script != null && cloud != null)
                winner = cloud.Rows.Count >= script.Rows.Count ? cloud : script;
                

            // When only one of the two exists, it is used only if it has at least one row.
            // Otherwise the method returns null.
            if (winner == null && cloud != null && cloud.Rows.Count > 0)
                winner = cloud;

            if (winner == null && script != null && script.Rows.Count > 0)
                winner = script;

            return winner;
        }

        [Obsolete("Kann die Methode weg? Ist anscheinend nur für alte Auto-Branche Kunden")]
        private List<String> GetPriorizedClassificationPagenames(Profile profile, Field field)
        {
            // Prioritised classification names exist only for the profile names tested here: an
            // uppercase name of WOM or one containing GUTACHTEN, or the exact name GlasCheck.
            // Every other profile gets null, which disables the preference downstream.
            String name = profile.Name.ToUpper();
            if (name == "WOM" || name.Contains("GUTACHTEN") || profile.Name == "GlasCheck")
            {
                // This tests whether the field name occurs as a substring of the
                // semicolon-separated text, not whether it equals one of the listed entries.
                if ("Fahrzeugausstattung;Serienausstattung;Sonderausstattung;Zusatzausstattung".Contains(field.Name))
                {
                    return new List<string> { "FahrzeugdatenKalkulation", "Gutachten_Audatex", "Gutachten_DAT", "KV_Audatex", "KV_DAT" };
                }

                if ("Platform;Aufbau".Contains(field.Name))
                {
                    return new List<string> { "Nationale", "FahrzeugdatenKalkulation", "Werkstattrechnung" };
                }

                // The profile name decides which list of duplicate amount fields applies, invoice
                // or calculation, and which classification names are returned for amount fields.
                if (profile.Name == "InvoiceCheck" || profile.Name == "GlasCheck")
                {
                    if (ClassificationHelper.amountFields.Contains(field.Name) || ClassificationHelper.duplicateAmountFieldsInvoice.Contains(field.Name))
                    {
                        return new List<string> { "Werkstattrechnung" };
                    }
                }
                else if (ClassificationHelper.amountFields.Contains(field.Name) || ClassificationHelper.duplicateAmountFieldsCalculation.Contains(field.Name))
                {
                    return new List<string> { "Endsummenkalkulation", "Werkstattrechnung", "Gutachten_Hauptblatt", "Gutachten_DAT", "Gutachten_Audatex", "KV_DAT", "KV_Audatex" };
                }


                // Vehicle fields get a profile-specific order. Fields that match none of the
                // checks fall through to null.
                if (ClassificationHelper.vehicleFields.Contains(field.Name))
                {
                    if (profile.Name == "GlasCheck")
                    {
                        return new List<string>
                        {
                            "Werkstattrechnung",
                            "ATU Auftragsbestätigung",
                            "FahrzeugdatenKalkulation",
                            "Nationale",
                            "Anschreiben",
                        };
                    }
                    if (field.Name == "Aufbau")
                    {
                        return new List<string> { "Nationale", "FahrzeugdatenKalkulation", "Werkstattrechnung" };
                    }

                    return new List<string> { "FahrzeugdatenKalkulation", "Nationale", "Werkstattrechnung" };
                }
            }

            return null;
        }




        /// <summary>
        /// Kombiniert eventuell vorhandene Rechnungsergebnisse aus dem Freeform Recognition im Ergebnis String
        /// </summary>
        /// <param name="recognitionDocument"></param>
        /// <param name="profile"></param>
        public void PrepareResultsForStatistic(RecognitionDocument recognitionDocument, Profile profile)
        {
            // Stores the profile for the helpers, then fills the statistic values of every stored
            // result. It also makes sure each relevant profile field ends up with a final result,
            // creating empty ones where needed.
            _profile = profile;
            // The supplier field must exist. Without it the method throws before any result is
            // touched.
            var supplierField = _fieldService.GetFieldByInternalName("SupplierRefId");
            if (supplierField == null)
            {
                throw new Exception(
                    "Ein Profil ohne definiertes Absendernamens-Feld ist nicht erlaubt.");
            }
            // The supplier's final result, when present, supplies the AddressNumber text copied
            // onto every result below. When it is absent, AddressNumber is set to an empty string.
            RecognitionResult recognitionResult = recognitionDocument.GetFinalResult(supplierField.Id);

            // Each result is processed inside its own try block. An exception is logged and the
            // loop moves on to the next result.
            foreach (RecognitionResult result in recognitionDocument.Results.Values)
            {
                try
                {
                    if (result != null)
                    {
                        Field field = null;
                        // Only positive field ids are looked up. For others the field stays null,
                        // and only AddressNumber is set.
                        if (result.FieldId > 0)
                        {
                            field = _fieldService.TryGetField(result.FieldId);
                        }
                        
                        if (field != null)
                        {
                            // Aligns the stored internal name with the field definition. A warning
                            // is logged whether an existing name is overridden or a missing one is
                            // filled in.
                            if (result.InternalNameOfField != field.InternalName)
                            {
                                if (!String.IsNullOrWhiteSpace(result.InternalNameOfField))
                                {
                                    _log.WarnFormat("Override InternalNameOfField " + result.InternalNameOfField 
                                    + " with " + field.InternalName);
                                }
                                else
                                {
                                    _log.WarnFormat("Set InternalNameOfField with " + field.InternalName);
                                }
                                result.InternalNameOfField = field.InternalName;
                            }

                            // A result with no alternatives whose source is a fingerprint
                            // conflict, none or trained is relabelled as a script result. This
                            // changes what GetTextBySource returns directly for the Script source.
                            if ((result.AlternativeResults == null || result.AlternativeResults.Count == 0)
                                && (result.RecognitionSource == RecognitionSource.LearnedFingerprintConflict || result.RecognitionSource == RecognitionSource.None || result.RecognitionSource == RecognitionSource.TrainedSource))
                            {
                                result.RecognitionSource = RecognitionSource.Script;
                            }

                            // Free-form statistics take the learned free-form XML text when it is
                            // not blank, and the script text otherwise.
                            String textByLearnedFF = GetTextBySource(result, field, RecognitionSource.FreeformXml, recognitionDocument, profile);
                            String textByScript = GetTextBySource(result, field, RecognitionSource.Script, recognitionDocument, profile);

                            var ffScriptProcValue = String.IsNullOrWhiteSpace(textByLearnedFF)
                                ? textByScript
                                : textByLearnedFF;


                            result.FreeformValue = ffScriptProcValue;

                            String textByLearnedCloud = GetTextBySource(result, field, RecognitionSource.LineItemDistanceValidatedCloud, recognitionDocument, profile);
                            String textByLearnedKeyword = GetTextBySource(result, field, RecognitionSource.AutoLearning, recognitionDocument, profile);
                            

                            // The validated cloud text is preferred. When it is blank, the
                            // auto-learning text is taken.
                            var learningValue = String.IsNullOrWhiteSpace(textByLearnedCloud)
                                ? textByLearnedKeyword
                                : textByLearnedCloud;

                           result.LearningValue = learningValue;

                        }

                        result.AddressNumber = recognitionResult != null ? recognitionResult.Text : "";

                    }
                }
                catch (Exception ex)
                {
                    // Logging here keeps one bad result from stopping the statistics for the
                    // remaining results.
                    _log.Error(ex);
                }
            }

            var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            var relevantFieldsForProfile = profileService.GetRelevantFieldsForProfile(profile);

            // Every field relevant to the profile gets a final result. Fields with none receive an
            // empty placeholder with source None and the supplier's address number, so the output
            // always has a complete set of fields.
            foreach (Field field in relevantFieldsForProfile)
            {
                RecognitionResult rr = recognitionDocument.GetFinalResult(field);
                if (rr == null)
                {
                    rr = field.CreateResult(String.Empty, -1, Rectangle.Empty, recognitionDocument.ClientId, null);
                    rr.RecognitionSource = RecognitionSource.None;
                    rr.AddressNumber = recognitionResult != null ? recognitionResult.Text : "";
                    recognitionDocument.AddFinalResult(rr);
                }

                // Only the supplier field's final result carries the fingerprint sender conflict
                // taken from the document.
                if (rr.FieldId == supplierField.Id)
                {
                    rr.SupplierFingerprintConflictResult = recognitionDocument.ConflictResultFromFingerprintSender;
                }
            }                        
        }

        /// <summary>
        /// Returns the text this field would get from one specific source. The result's own text is
        /// used when it already comes from that source. Otherwise a lookup is run, and the text is
        /// returned only when the result found there comes from the requested source. Returns null
        /// when nothing matches.
        /// </summary>
        private String GetTextBySource(RecognitionResult result, Field field, RecognitionSource recognitionSource, RecognitionDocument recognitionDocument, Profile profile)
        {
            if (result.RecognitionSource == recognitionSource)
            {
                return result.Text;
            }

            // The same classification preference as the merge is used, so the texts for the
            // statistics follow the same page priorities.
            var priorizedDoctypes = GetPriorizedClassificationPagenames(profile, field);

            RecognitionResult rr = null;

            var isAmountFieldAndSupportedByValidation = field.IsAmountFieldAndSupportedByValidation();

            // Non-script sources run a fixed cascade: Safe keyword results, Safe results from any
            // source, NotValidated (non-amount fields) or Unsafe (validated amount fields), and
            // then learning results that did not validate.
            if (recognitionSource != RecognitionSource.Script)
            {
                if(rr == null)
                    rr = GetResultByValidityStateAndSource(recognitionDocument, ValidityState.Safe, ValiditySource.Keywords, field, priorizedDoctypes);

                if (rr == null)
                    rr = GetResultByValidityStateAndSource(recognitionDocument, ValidityState.Safe, ValiditySource.NoValidation, field, priorizedDoctypes);  //Leben im Bonus..

                if (rr == null && !isAmountFieldAndSupportedByValidation)
                    rr = GetResultByValidityStateAndSource(recognitionDocument, ValidityState.NotValidated, ValiditySource.NoValidation, field, priorizedDoctypes); //Zum Bewerten bei Amounts brauchen wir "alle" validen infos

                if (rr == null && isAmountFieldAndSupportedByValidation)
                    rr = GetResultByValidityStateAndSource(recognitionDocument, ValidityState.Unsafe, ValiditySource.NoValidation, field, priorizedDoctypes);

                if (rr == null)
                    rr = GetOtherLearningResult(recognitionDocument, field, priorizedDoctypes);

                // The cascade may find a result from another source. That result is discarded
                // rather than reported under the wrong source.
                if(rr != null && rr.RecognitionSource != recognitionSource)
                    rr = null;
            }
            else
            {
                //Safe Ergebnisse können aus verschiedenen Quellen kommen
                if (rr == null)
                    rr = GetScriptResult(recognitionDocument, field, ValidityState.Safe, priorizedDoctypes);
                // Script lookups try Safe, then NotValidated (not for validated amount fields),
                // then Unsafe. The final Unknown try, also skipped for validated amount fields,
                // expands into the full chain of states inside GetScriptResult.
                if (rr == null && !isAmountFieldAndSupportedByValidation)
                    rr = GetScriptResult(recognitionDocument, field, ValidityState.NotValidated, priorizedDoctypes);
                if (rr == null)
                    rr = GetScriptResult(recognitionDocument, field, ValidityState.Unsafe, priorizedDoctypes);
                if (rr == null && !isAmountFieldAndSupportedByValidation)
                    rr = GetScriptResult(recognitionDocument, field, ValidityState.Unknown, priorizedDoctypes);
            }


            if (rr != null)
            {
                return rr.Text;
            }

            return null;
        }

        /// <summary>
        /// Resolves the log service on each call and writes the message with the given entry type
        /// into the document's log.
        /// </summary>
        private void WriteLog(RecognitionDocument document, String msg, String logEntryType)
        {
            var service = IoC_Kernel.Kernel.Instance.Get<ILogService>();
            service.WriteLog(document, msg, logEntryType);
        }
    }
}
