/*
 * Links free-form recognition results to profile fields and, for post-distributor profiles,
 * renames certain invoice result names to generic document names. AdjustFFFields is the entry
 * point. For each relevant field it asks FreeFormNameMapper for a script name and keywords, lets
 * PrototypeMerger build a result, and binds that result to the field. For post-distributor
 * profiles it then renames script results on every page and finally calls AdjustFieldNames to
 * rename entries in the free-form result set. Both UpdateRecognitionResult overloads write the
 * field id and internal name into a result and fill an empty internal value by parsing the
 * result's text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Recognition;
using valreza.AF.Common;
using Ninject;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.Results;
using valreza.Recognition.LearningSolution.PrototypeMergingAndValidation;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Domain.Entities;

namespace valreza.Recognition.LearningSolution
{
    public class FreeFormFieldValueMapping
    {
        private static readonly valreza.AF.Common.Logging.ILog _log = valreza.AF.Common.Logging.LogManager.GetLogger(typeof(FreeFormFieldValueMapping));


        /// <summary>
        /// Any exception in here is only logged, so a failure part way leaves the results already
        /// updated in place and the method returns normally.
        /// </summary>
        public void AdjustFFFields(RecognitionContainer container, valreza.Learning.Domain.Entities.Profiles.Profile profile)
        {
            try
            {
                IProfileService profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
                List<Field> fields = profileService.GetRelevantFieldsForProfile(profile);
                foreach (var field in fields)
                {
                    // Doctype and virtual fields are never mapped from free-form results.
                    if (field.IsDoctypeField) continue;
                    if (field.IsVirtual) continue;
                    // A fresh list is needed for each field because the mapper appends keyword
                    // names to it.
                    List<string> keywordNames = new List<string>();
                    string scriptFieldName = FreeFormNameMapper.GetScriptFieldName(field, ref keywordNames, container.RecognitionDocument.FreeFormResults, profile);

                    // Fields with no script name or no keywords are skipped. For example, the UPE
                    // field gets the name "UPE" but no keyword, so it never reaches the merger.
                    if (String.IsNullOrEmpty(scriptFieldName) || keywordNames.Count == 0)
                    {
                        continue;
                    }
                    var result = PrototypeMerger.GetFFResult(scriptFieldName, keywordNames, container.RecognitionDocument.FreeFormResults, ValidityState.Valid, container.RecognitionDocument, field, null);
                    if (result != null)
                    {
                        // Binds the merged result to this field, and keeps the result even when
                        // its text does not parse.
                        UpdateRecognitionResult(result, field, clearDataIfFormatFails: false);
                    }
                }

                bool isPostDistributorProduct = profile.IsPostDistributorProduct();
                if(isPostDistributorProduct){
                    var namesToBeReplaced = GetNamesToBeReplaced();
                    var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                    foreach (RecognitionPage page in container.RecognitionDocument.Pages.Values)
                    {
                        foreach (List<RecognitionResult> recognitionResults in page.Results.Values)
                        {
                            foreach (RecognitionResult result in recognitionResults)
                            {
                                // Only results produced by the script source are renamed. The
                                // field name is matched before the internal name, so a result
                                // whose FieldName is InvoiceNo maps to DocumentNumber whatever its
                                // internal name is.
                                if (result.RecognitionSource == RecognitionSource.Script)
                                {
                                    string newName = string.Empty;
                                    if (!string.IsNullOrWhiteSpace(result.FieldName) && namesToBeReplaced.ContainsKey(result.FieldName))
                                    {
                                        newName = namesToBeReplaced[result.FieldName];
                                    }
                                    else if (!string.IsNullOrWhiteSpace(result.InternalNameOfField) && namesToBeReplaced.ContainsKey(result.InternalNameOfField))
                                    {
                                        newName = namesToBeReplaced[result.InternalNameOfField];
                                    }
                                    if (!string.IsNullOrWhiteSpace(newName))
                                    {
                                        // Rebinds the result to the field found under the new
                                        // name, or detaches it from any field if no such field
                                        // exists.
                                        UpdateRecognitionResult(fieldService, newName, result);
                                    }
                                }
                            }
                        }
                    }
                    // Runs after the page pass so the free-form result set is renamed too. Results
                    // it copies onto pages are added next to those already there.
                    AdjustFieldNames(container, namesToBeReplaced);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Maps old result names to their replacements. Several invoice and delivery-note names
        /// share the same DocumentNumber or DocumentDate target.
        /// </summary>
        private static Dictionary<string, string> GetNamesToBeReplaced()
        {
            var namesToBeReplaced = new Dictionary<string, string>();
            namesToBeReplaced["InvoiceNo"] = "DocumentNumber";
            namesToBeReplaced["InvoiceDate"] = "DocumentDate";
            namesToBeReplaced["DeliveryNoteNumber"] = "DocumentNumber";
            namesToBeReplaced["InvoiceNumber"] = "DocumentNumber";
            namesToBeReplaced["InvoiceDate"] = "DocumentDate";
            return namesToBeReplaced;
        }

        /// <summary>
        /// For each mapping whose old name exists in the free-form results, this rebinds that
        /// result to the new field, copies it onto its page and re-registers it in the result set
        /// under the new name. Each mapping has its own try block, so a failing entry is logged and
        /// the remaining entries still run.
        /// </summary>
        public void AdjustFieldNames(RecognitionContainer container, Dictionary<string, string> namesToBeReplaced)
        {
            RecognitionResultSetBase freeFormFieldResults = container.RecognitionDocument.FreeFormResults;
            // Does nothing when there are no free-form results or the mapping is empty.
            if (freeFormFieldResults != null && namesToBeReplaced.Any())
            {
                var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                foreach (KeyValuePair<string, string> kv in namesToBeReplaced)
                {
                    try
                    {
                        string oldName = kv.Key;
                        string newName = kv.Value;
                        if (freeFormFieldResults.ContainsField(oldName))
                        {
                            var existingResult = freeFormFieldResults.GetResult(oldName);
                            if (existingResult != null)
                            {
                                // newName becomes the field's display name when the field is
                                // found, and that name can differ from the mapping value.
                                newName = UpdateRecognitionResult(fieldService, newName, existingResult);

                                // Only results with a page number and a resolved field are copied
                                // onto a page. An unresolved name sets FieldId to 0, so such a
                                // result stays only in the free-form set.
                                if (existingResult.Page > 0 && existingResult.FieldId > 0)
                                {
                                    RecognitionPage page = container.RecognitionDocument.GetOrCreatePage(existingResult.Page);
                                    // The page keeps one list of results per field id, and the
                                    // list is created on first use.
                                    if (!page.Results.ContainsKey(existingResult.FieldId))
                                    {
                                        page.Results.Add(existingResult.FieldId, new List<RecognitionResult>());
                                    }
                                    page.Results[existingResult.FieldId].Add(existingResult);
                                }
                            }
                            freeFormFieldResults.RemoveResult(oldName);
                            freeFormFieldResults.AddResult(existingResult);
                            // Once one old name has registered the new key, later old names
                            // mapping to the same target leave that entry unchanged.
                            if (!freeFormFieldResults.Fields.ContainsKey(newName)) freeFormFieldResults.Fields.Add(newName, existingResult);

                            _log.Info(oldName + " wurde umbenannt in " + newName);
                        }
                        else
                        {
                            _log.DebugFormat(oldName + " wurde nicht erkannt");
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Looks the field up by name first and then by internal name. It returns the name the
        /// result ends up with: the field's display name when found, which can differ from newName
        /// if only the internal-name lookup matched.
        /// </summary>
        static private string UpdateRecognitionResult(IFieldService fieldService, string newName, RecognitionResult existingResult)
        {
            Field field = fieldService.GetField(newName);
            if (field == null)
            {
                field = fieldService.GetFieldByInternalName(newName);
            }
            if (field != null)
            {
                newName = field.Name;
                existingResult.FieldName = field.Name;
                UpdateRecognitionResult(existingResult, field, clearDataIfFormatFails: false);
            }
            else
            {
                // With no matching field, the result keeps the requested name but loses its field
                // id and internal name, and an attached debugger breaks here.
                var message = String.Format("Feld mit dem Namen {0} nicht gefunden!", newName);
                _log.WarnFormat(message);
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(message);
                existingResult.FieldName = newName;
                existingResult.FieldId = 0;
                existingResult.InternalNameOfField = String.Empty;
            }

            return newName;
        }
        /// <summary>
        /// Assigns the field's id and internal name, then fills an empty internal value by parsing
        /// the visible text with the field's format. If that parse fails, it falls back to the
        /// linked OCR item's text. An internal value that is already set is never reparsed.
        /// </summary>
        static private void UpdateRecognitionResult(RecognitionResult existingResult, Field field, bool clearDataIfFormatFails)
        {
            existingResult.FieldId = field.Id;
            existingResult.InternalNameOfField = field.InternalName;

            if ((existingResult.InternalValue == null || existingResult.InternalValue == String.Empty) && !String.IsNullOrWhiteSpace(existingResult.Text))
            {
                IFieldFormatParser formatParser = IoC_Kernel.Kernel.Instance.Get<IFieldFormatParser>();
                var parseResult = formatParser.Parse(field, existingResult.Text, existingResult.ClientId);
                if (!parseResult.Matched)
                {
                    parseResult = formatParser.Parse(field, existingResult.LinkedOcrItem?.Text, existingResult.ClientId);
                }
                if (parseResult.Matched)
                {
                    existingResult.InternalValue = parseResult.ParsedValue;
                    _log.WarnFormat("Set Empty InternalValue by Text {0}", existingResult.Text);
                }
                else
                {
                    // Both calls in this class pass false, so a result whose text does not parse
                    // keeps its data and simply stays without an internal value.
                    if (clearDataIfFormatFails)
                    {
                        existingResult.ClearData(keepField: false);
                    }
                }
            }
        }
    }
}
