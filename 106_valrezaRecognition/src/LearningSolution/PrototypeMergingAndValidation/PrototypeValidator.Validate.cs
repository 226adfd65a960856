/*
 * Picks free-form (script) recognition results for fields and runs the profile's validation
 * categories over a recognition document. Validate stores the profile and document in the _profile
 * and _document fields and initializes the executer. It then runs format validation and calls the
 * per-category Validate overload in list order, passing the last non-null input container forward.
 * In final mode, when the Gross result is safe, it resets amount results that validation marked
 * invalid, and Clear runs at the end. GetScriptFieldResult works through several lookups and
 * filters before normalizing its result. FillLineItemsInInputContainer keeps one table per table
 * id, chosen by recognition source, and fills empty header columns from the container.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Data;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.Results;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core;
using valreza.Validation.Core.Input;


namespace valreza.Recognition.LearningSolution.PrototypeMergingAndValidation
{
    public partial class PrototypeValidator
    {
        #region auxilliary functions fri 2:10 06/25/2004
        /// <summary>
        /// Returns a normalized free-form result for the field, or null. The lookups run in order:
        /// the order-number shortcut, then per-page results filtered by prioritized doctypes (or by
        /// source when no doctypes are given), then a name-based lookup, then the document's
        /// possible mappings. Rejection filters and normalization run last.
        /// </summary>
        RecognitionResult GetScriptFieldResult(Field field, RecognitionDocument document, RecognitionSource recognitionSource, List<string> priorizedDoctypes  = null)
        {
            if (field == null) throw new ArgumentNullException("field");
            if (document == null) throw new ArgumentNullException("document");

            RecognitionResult scriptFieldResult = null;

            // For OrderNo, a FreeForm final result is returned directly here, so the rejection
            // filters and normalization below are skipped for it.
            if (PrototypeValidator.HandleOrderNumberField(field, document, recognitionSource, ref scriptFieldResult))
                return scriptFieldResult;

            if (priorizedDoctypes != null && priorizedDoctypes.Count > 0)
            {
                // Fallback if no Script result exists, if so, take the highest priorized FFResult   
                List<RecognitionResult> allFFResults = new List<RecognitionResult>();

                // The inner loop overwrites scriptFieldResult on every matching page. The break
                // therefore tests the value left by the last page that matched the previous
                // doctype, and scanning stops as soon as that page held a result.
                foreach (var priorizedDoctype in priorizedDoctypes)
                {
                    if (scriptFieldResult != null)
                        break;

                    foreach (var pageResult in document.FreeFormResults.PageResults)
                    {
                        // Page keys below 1 are skipped before document.Pages is indexed with the
                        // key.
                        if (pageResult.Key < 1)
                            continue;

                        RecognitionPage page = document.Pages[pageResult.Key];
                        if (page.ClassifierResults != null && page.ClassifierResults.Count > 0 &&
                            page.ClassifierResults.Contains(priorizedDoctype))
                        {
                            scriptFieldResult = pageResult.Value.Values.FirstOrDefault(x => x.FieldId == field.Id);

                            if (scriptFieldResult != null)
                            {
                                allFFResults.Add(scriptFieldResult);
                            }
                        }
                    }

                }

                // allFFResults is in doctype-then-page order, so the first valid entry wins.
                // Example: one doctype matching pages 2 and 3, where page 2 is invalid and page 3
                // is valid, gives page 3's result; with no valid entry the first one collected is
                // used.
                scriptFieldResult = allFFResults.FirstOrDefault(c => c.Valid);

                if (scriptFieldResult == null)
                {
                    scriptFieldResult = allFFResults.FirstOrDefault();
                }
            }
            else if (recognitionSource == RecognitionSource.FreeForm  && document.FreeFormResults != null)
            {
                // Without doctypes, FreeForm uses the document-level field collection matched by
                // field id.
                scriptFieldResult = document.FreeFormResults?.Fields.Values.FirstOrDefault(x => x.FieldId == field.Id);
            }
            else if (recognitionSource == RecognitionSource.NirvanaIntern)
            {
                // NirvanaIntern takes the first entry the XML default mapping holds for this field
                // id.
                scriptFieldResult = document.XmlDefaultMappingData.GetAllRecognitionResultsByFieldId(field.Id).FirstOrDefault();
            }

            // If there is no IT1->FF20 mapping
            if (scriptFieldResult == null)
            {
                // Name-based lookup: the field is mapped to a script field name through
                // FreeFormNameMapper with the current _profile, and the page and document
                // collections are then searched by that name.
                string fieldName = GetScriptFieldName(field, document.FreeFormResults);
                if (!string.IsNullOrEmpty(fieldName))
                {
                    if (document.FreeFormResults.Fields.ContainsKey(fieldName))
                    {
                        string originalName = document.FreeFormResults.Fields[fieldName].OriginalName;
                        // The entry's OriginalName is preferred when set. The page lookup below
                        // tries it first and falls back to the mapped name.
                        string originalFieldName = !string.IsNullOrEmpty(originalName) ? originalName : fieldName;

                        if (priorizedDoctypes != null && priorizedDoctypes.Count > 0)
                        {
                            //Fallback if no Script result exists, if so, take the highest priorized FFResult   
                            List<RecognitionResult> allFFResults = new List<RecognitionResult>();

                            foreach (var priorizedDoctype in priorizedDoctypes)
                            {
                                if (scriptFieldResult != null)
                                    break;

                                foreach (var pageResult in document.FreeFormResults.PageResults)
                                {
                                    if (pageResult.Key < 1)
                                        continue;

                                    RecognitionPage page = document.Pages[pageResult.Key];
                                    if (page.ClassifierResults != null && page.ClassifierResults.Count > 0 &&
                                        page.ClassifierResults.Contains(priorizedDoctype))
                                    {
                                        if (pageResult.Value.ContainsKey(originalFieldName))
                                        {
                                            RecognitionResult foundFFResult = pageResult.Value[originalFieldName];
                                            allFFResults.Add(foundFFResult);
                                        }
                                        else if (pageResult.Value.ContainsKey(fieldName))
                                        {
                                            RecognitionResult foundFFResult = pageResult.Value[fieldName];
                                            allFFResults.Add(foundFFResult);
                                        }
                                    }
                                }

                            }

                            scriptFieldResult = allFFResults.FirstOrDefault(c => c.Valid);

                            if (scriptFieldResult == null)
                            {
                                scriptFieldResult = allFFResults.FirstOrDefault();
                            }
                        }
                        else
                        {
                            // Without doctypes, the document-level entry under the mapped name is
                            // taken as is.
                            scriptFieldResult = document.FreeFormResults.Fields[fieldName];
                        }
                    }
                }

                if (scriptFieldResult == null)
                {
                    // Possible common mappings of field
                    List<RecognitionResult> results = document.GetPossibleFFResults(field);
                    // Last fallback: the first of the document's possible free-form results for
                    // the field.
                    if (results.Count > 0)
                    {
                        scriptFieldResult = results.FirstOrDefault();
                    }
                }
            }

            if (scriptFieldResult != null)
            {
                // Format fields whose InternalValue is null are dropped in two cases. VIN is
                // always dropped; other results are dropped when neither valid nor safe, unless
                // their ItemName or the field's InternalName is on the exempt lists. Example:
                // ItemName "X", invalid and unsafe, gives null; the same result with ItemName
                // "Gross" is kept.
                if (field.IsFormatField() &&
                    scriptFieldResult.InternalValue == null &&
                    ((!scriptFieldResult.Valid &&
                      !scriptFieldResult.Validity.IsSafe() &&
                      scriptFieldResult.ItemName != "InvoiceNo" &&
                      scriptFieldResult.ItemName != "Gross" &&
                      scriptFieldResult.ItemName != "NetCash" &&
                      scriptFieldResult.ItemName != "NetCash2" &&
                      scriptFieldResult.ItemName != "VAT" &&
                      scriptFieldResult.ItemName != "VAT2" &&
                      scriptFieldResult.ItemName != "Hersteller" &&
                      scriptFieldResult.ItemName != "Typ" &&
                      field.InternalName != "CarManufacturer" &&
                      field.InternalName != "HSN" && 
                      field.InternalName != "TSN" &&
                      field.InternalName != "Mileage") ||
                      field.InternalName == "VIN"))
                {
                    scriptFieldResult = null;
                }
                else if (scriptFieldResult.FieldId > 0 && !(field.Id == scriptFieldResult.FieldId))
                {
                    scriptFieldResult = null;
                }
            }

            if (scriptFieldResult == null)
                return null;

            // ApplyNormalization is called on the very instance taken from the document's
            // collections, and that same reference is returned.
            NormalizationHelperForFreeForm normHelper = GetNormalizationHelperForFreeForm();
            normHelper.ApplyNormalization(scriptFieldResult, field);

            return scriptFieldResult;
        }

        /// <summary>
        /// Returns true and writes the ref argument only for OrderNo under FreeForm or
        /// NirvanaIntern, and only when the document's final result for the field itself came from
        /// FreeForm.
        /// </summary>
        private static bool HandleOrderNumberField(
            Field field,
            RecognitionDocument document,
            RecognitionSource recognitionSource,
            ref RecognitionResult scriptFieldResult1)
        {
            if (field.InternalName != "OrderNo")
            {
                return false;
            }
            if (!(((recognitionSource == RecognitionSource.FreeForm) || (recognitionSource == RecognitionSource.NirvanaIntern))))
            {
                return false;
            }
            RecognitionResult finalResult = document.GetFinalResult(field);
            if (((finalResult != null) && (finalResult.RecognitionSource == RecognitionSource.FreeForm)))
            {
                scriptFieldResult1 = finalResult;
                return true;
            }
            return false;
        }

        /// <summary>
        /// The synonym list is filled by reference only to meet the mapper's signature and is then
        /// discarded.
        /// </summary>
        private string GetScriptFieldName(Field field, RecognitionResultSetBase ffResults)
        {
            List<string> fieldSynonyms = null;
            return FreeFormNameMapper.GetScriptFieldName(field, ref fieldSynonyms, ffResults, _profile);
        }

        #endregion

        #region validations thu 9:33 06/24/2004

        /// <summary>
        /// Entry point for one document. _profile and _document are set first because helpers such
        /// as GetScriptFieldName read them. When no config container is passed, one is built from
        /// the profile and the document's client id. An empty category list returns early, before
        /// Clear runs.
        /// </summary>
        public void Validate(RecognitionDocument document, Profile profile, bool final, ValidationConfigContainer validationConfigContainer = null)
        {
            if (profile == null) throw new ArgumentNullException("profile");
            _profile = profile;
            _document = document;
            

            if (validationConfigContainer == null)
            {
                 validationConfigContainer = CreateConfig(profile, document.ClientId);
            }
            _executer.Initialize(validationConfigContainer);

            // Format validation runs on every call, even when no validation category applies to
            // the profile.
            FormatFieldValidator formatValidator = new FormatFieldValidator();
            formatValidator.ValidateByFormat(document);
            int clientId = document.ClientId;

            var validCategories = GetValidationsToExecute(profile.Name);
            if (!validCategories.Any())
                return;

            // Called before the _fieldsToInput and _mappedFieldsToInput maps are read below.
            FillRelevantFields(profile, validCategories);

            // In final mode, only FinalResult is passed as a finished source. Otherwise the array
            // stays empty and amount-type fields are reset to defaults before any category runs.
            var finishedRecognitionSources = new RecognitionSource[]{ };
            if (final)
            {
                finishedRecognitionSources = new[] { RecognitionSource.FinalResult };
            }
            else
            {
                SetFieldsToDefault(document, _fieldsToInput.Values.Where(x => x.IsAmountType()));
                SetFieldsToDefault(document, _mappedFieldsToInput.Values.Where(x => x.IsAmountType()));
            }

            ValidationInputContainer validationContainer = null;
            // Categories run one by one, and an exception in one is logged without stopping the
            // rest. Example: if category 2 of 3 returns null, category 3 receives category 1's
            // container.
            for (int i = 0; i < validCategories.Count; i++)
            {
                try
                {
                    var validation = validCategories[i];
                    _log.Info(string.Format("Run Validation {0} {1}/{2}", validation, i + 1, validCategories.Count));

                    var result = Validate(document, validation, validationContainer, profile, final, clientId, finishedRecognitionSources);
                    if (result != null)
                    {
                        // if no valid config is available but there was a valid result from a previous execution we take the previous
                        validationContainer = result;
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }

            // The cleanup runs only in final mode, only when some category produced a container,
            // and only when the Gross final result exists and is safe.
            if (final)
            {
                if (validationContainer != null)
                {
                    var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                    var grossField = fieldService.GetFieldByInternalName("Gross");
                    if (grossField != null)
                    {
                        var grossFieldResult = document.GetFinalResult(grossField);
                        if (grossFieldResult != null && grossFieldResult.Validity.IsSafe())
                        {
                            // remove all wrong FFResult to give a validation result a reality check 
                           ClearAllWrongFFValues(document);
                        }
                    }                  
                }
            }

            // Clear runs after every category has finished, including ones that threw.
            Clear();
        }

        /// <summary>
        /// Runs the payment advice validation and logs any exception instead of throwing it.
        /// </summary>
        private static void ValidateByCustomSetting(RecognitionDocument document)
        {
            try
            {
                new PaymentAdviceValidation().Validate(document);
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }

        /// <summary>
        /// Resets every non-learning result that has a positive field id, was marked Invalid by
        /// Validation or ValidationStrict, and belongs to an amount field on the supported list.
        /// Returns whether anything was reset; Validate ignores this value.
        /// </summary>
        private bool ClearAllWrongFFValues(RecognitionDocument document)
        {
            _log.InfoFormat("ClearAllWrongFFValues!");

            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();

            bool changeOccured = false;

            foreach (var recognitionResult in document.Results.Values)
            {

                if (recognitionResult.RecognitionSource.IsLearning())
                {
                    continue;
                }
                if (recognitionResult.FieldId <= 0)
                {
                    continue;
                }

                bool changeValueCondition = (recognitionResult.Validity.Source == ValiditySource.Validation ||
                                 recognitionResult.Validity.Source == ValiditySource.ValidationStrict) &&
                                recognitionResult.Validity.State == ValidityState.Invalid;
                if (!changeValueCondition)
                {
                    continue;
                }
                
                var recognitionResultField = fieldService.GetField(recognitionResult.FieldId);
                if (!recognitionResultField.IsAmountType())
                {
                    continue;
                }
                
                if (IsSupportedByValidation(recognitionResultField))
                {
                    _log.InfoFormat("Clear wrong Fieldvalue {0} for {1}", recognitionResult.Text, recognitionResultField.Name);
                    recognitionResult.Reset();
                    changeOccured = true;
                }
            }


            return changeOccured;
        }


        /// <summary>
        /// Checks the field's InternalName against the fixed list in the string overload.
        /// </summary>
        private static bool IsSupportedByValidation(Field field)
        {
            string fieldInternalName = field.InternalName;
            if (IsSupportedByValidation(fieldInternalName))
                return true;

            return false;
        }

        /// <summary>
        /// Exact, case-sensitive match against a fixed set of amount and weight total names; any
        /// other name, including a null one, returns false.
        /// </summary>
        private static bool IsSupportedByValidation(string fieldInternalName)
        {
            if (fieldInternalName == "Gross")
                return true;
            if (fieldInternalName == "NetTotal")
                return true;
            if (fieldInternalName == "Net")
                return true;
            if (fieldInternalName == "Net2")
                return true;
            if (fieldInternalName == "Net3")
                return true;
            if (fieldInternalName == "VatTotal")
                return true;
            if (fieldInternalName == "VAT")
                return true;
            if (fieldInternalName == "VAT2")
                return true;
            if (fieldInternalName == "VAT3")
                return true;
            if (fieldInternalName == "TotalAvisGrossBeforeCashDiscount")
                return true;
            if (fieldInternalName == "TotalAvisPositionCashDiscount")
                return true;
            if (fieldInternalName == "TotalAvisGrossAfterCashDiscount")
                return true;
            if (fieldInternalName == "NetTotalWeight")
                return true;

            if (fieldInternalName == "GrossTotalWeight")
                return true;

            return false;
        }

        /// <summary>
        /// Created lazily, once per validator instance. INormalizationService is resolved from the
        /// kernel only on the first call and reused afterwards.
        /// </summary>
        private NormalizationHelperForFreeForm GetNormalizationHelperForFreeForm()
        {
            if (_normalizationHelperForFreeForm == null)
            {
                var normalizationService = IoC_Kernel.Kernel.Instance.Get<INormalizationService>();
                _normalizationHelperForFreeForm = new NormalizationHelperForFreeForm(normalizationService);
            }
            return _normalizationHelperForFreeForm;
        }
        
        /// <summary>
        /// Takes the document's non-empty tables (final or not, per the flag), groups them by
        /// TableId and adds one input table per id to the container. Source priority is
        /// LearningSolution, ExternalTraining, TrainingTool, NirvanaIntern, FreeForm, then the
        /// largest CellCount. Example: an id with TrainingTool and FreeForm tables uses the
        /// TrainingTool one. An exception is logged and only that id is skipped.
        /// </summary>
        private void FillLineItemsInInputContainer(RecognitionDocument document, ValidationInputContainer container, bool final)
        {
            if (document == null) throw new ArgumentNullException("document");

            var liTables = document.GetTables(final).Where(x=> x.Rows.Count > 0).ToList();

            var tablesIds = liTables.Select(x => x.TableId).Distinct().ToList();

            foreach (var tableId in tablesIds)
            {
                try
                {
                    var currentPageTables = liTables.Where(v => v.TableId == tableId).ToList();
                    if (currentPageTables.Any())
                    {
                        LineItemDataTable preferedTable = null;

                        // if there is a table detected with LearningSolution, take this one (it is almost in all cases the best table)
                        if (preferedTable == null)
                        {
                            preferedTable = currentPageTables.FirstOrDefault(v => v.RecognitionSource == RecognitionSource.LearningSolution);
                        }

                        // if there is a table detected with External Training, take it
                        if (preferedTable == null)
                        {
                            preferedTable = currentPageTables.FirstOrDefault(v => v.RecognitionSource == RecognitionSource.ExternalTraining);
                        }

                        // if yet no preferedTable has been found, take all other detected sources
                        if (preferedTable == null)
                        {
                            preferedTable = currentPageTables.FirstOrDefault(v => v.RecognitionSource == RecognitionSource.TrainingTool);
                        }
                        if (preferedTable == null)
                        {
                            preferedTable = currentPageTables.FirstOrDefault(v => v.RecognitionSource == RecognitionSource.NirvanaIntern);
                        }
                        if (preferedTable == null)
                        {
                            preferedTable = currentPageTables.FirstOrDefault(v => v.RecognitionSource == RecognitionSource.FreeForm);
                            // Only a table chosen as FreeForm is normalized here; tables from the
                            // other sources are used as they are.
                            Normalize(preferedTable);
                        }
                        if (preferedTable == null)
                        {
                            // currentPageTables is non-empty here, so Max has values. On a tie,
                            // the first table with the top cell count is taken.
                            int maxCellCount = currentPageTables.Max(v => v.CellCount);
                            preferedTable = currentPageTables.FirstOrDefault(v => v.CellCount == maxCellCount);
                        }
                        var inputTable = CreateInputTableFromLineItemTable(preferedTable, document.ClientId);
                        // The Empty sentinel is never added. When two table ids yield the same
                        // input table name, the first one added is kept.
                        if (!inputTable.Equals(ValidationInputTable.Empty))
                        {
                            // catch error "table is already present", should be considered when fetching the collection. If an exception is thrown before,
                            // a table may not get added to the "valid"-list but that's enough to continue the processing without runtime-errors
                            // but it was not safe to remove the exception - so resolve it here
                            var existingInputTable = container.LineItemTables.FirstOrDefault(x => x.Name == inputTable.Name);
                            if (existingInputTable == null)
                            {
                                FillEmptyColumns(inputTable, container);
                                container.LineItemTables.Add(inputTable);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }
        }

        /// <summary>
        /// Each linked cell is resolved to its Field by FieldName and normalized in place on the
        /// cell's RecognitionResult. A null or row-less table is left untouched.
        /// </summary>
        private void Normalize(LineItemDataTable preferedTable)
        {
            if (preferedTable != null && preferedTable.Rows.Any())
            {
                var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                NormalizationHelperForFreeForm normHelper = GetNormalizationHelperForFreeForm();
                foreach (var row in preferedTable.Rows)
                {
                    foreach (var liDataCell in row.LinkedDataCells)
                    {
                        var field = fieldService.GetField(liDataCell.FieldName);
                        normHelper.ApplyNormalization(liDataCell.RecognitionResult, field);
                    }
                }
            }
        }

        /// <summary>
        /// For each header value the container holds (order, delivery note, job, performance start
        /// and end), the value is copied into every row. This only happens when all rows have that
        /// column empty. Example: order number "A1" and no row with an order number sets every row
        /// to "A1"; a single filled row leaves the column as it is.
        /// </summary>
        private void FillEmptyColumns(ValidationInputTable inputTable, ValidationInputContainer container)
        {
            try
            {
                if (!container.OrderNo.IsEmpty)
                {
                    if (inputTable.Rows.All(x => x.OrderNumber.IsEmpty))
                    {
                        foreach (var row in inputTable.Rows)
                        {
                            // DeepCopy gives each row its own instance rather than one shared with
                            // the container.
                            row.OrderNumber = container.OrderNo.DeepCopy();
                        }
                    }
                }
                if (!container.DeliveryNoteNumber.IsEmpty)
                {
                    if (inputTable.Rows.All(x => x.DeliveryNoteNumber.IsEmpty))
                    {
                        foreach (var row in inputTable.Rows)
                        {
                            row.DeliveryNoteNumber = container.DeliveryNoteNumber.DeepCopy();
                        }
                    }
                }
                if (!container.JobNumber.IsEmpty)
                {
                    if (inputTable.Rows.All(x => x.JobNumber.IsEmpty))
                    {
                        foreach (var row in inputTable.Rows)
                        {
                            row.JobNumber = container.JobNumber.DeepCopy();
                        }
                    }
                }
                if (!container.PerformanceDate.IsEmpty)
                {
                    if (inputTable.Rows.All(x => x.PerformanceDate.IsEmpty))
                    {
                        foreach (var row in inputTable.Rows)
                        {
                            row.PerformanceDate = container.PerformanceDate.DeepCopy();
                        }
                    }
                }
                if (!container.PerformanceDateEnd.IsEmpty)
                {
                    if (inputTable.Rows.All(x => x.PerformanceDateEnd.IsEmpty))
                    {
                        foreach (var row in inputTable.Rows)
                        {
                            row.PerformanceDateEnd = container.PerformanceDateEnd.DeepCopy();
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // An exception is logged, and columns filled before it stay filled.
                _log.Error(exception);
            }
        }
        #endregion                
    }
}
