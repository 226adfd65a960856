/*
 * Applies rule tables to a recognition document and writes the rule outputs into header fields and
 * line-item table cells. The multi-table entry point picks the active tables for an execution area
 * and prepares the document. It then calls the per-table overload for each table. That overload
 * builds or rebuilds one LookupRecognitionProcessor per table when needed, gets the matching check
 * results, orders them by priority and applies each one unless an already applied result overlaps
 * its output. Row outputs go through FillLineItemRow and FillByMapping, header outputs through
 * FillFields and SetValueByOutput, and both mark what they write via UpdateStatus. All processing
 * runs under one static lock, and the processor maps, the log dedupe sets and the kept processing
 * data are shared instance state.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Tools;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Lookup;
using valreza.CaptureThis.Common.Lookup.Completion;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Converter;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Core.IServices.OrganizationLevel;
using valreza.Learning.Core.IServices.ValueLists;
using valreza.Learning.Core.Services.Booking;
using valreza.Learning.Core.Services.LineItems.Recognition;
using valreza.Learning.Data.Repositories;
using JetBrains.Annotations;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.Lookup;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Translation;
using valreza.Workflow.Core;
using Ionic.Zip;
using Ninject;
using System;
using System.Data;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Data;
using System.Threading.Tasks;
using System.Data;

namespace valreza.Learning.Core.Services.Lookups
{
    public class LookupRecognitionService : ServiceBase.ServiceBase, ILookupRecognitionService
    {
        /// <summary>
        /// Returns the dictionary the field holds right now. Initialize replaces that field with a
        /// new dictionary on every rebuild, so a reference taken before a rebuild keeps pointing at
        /// the old processors.
        /// </summary>
        public Dictionary<int, LookupRecognitionProcessor> RecognitionProcessorsByLookupTable { get { return _recognitionProcessorsByLookupTable; } }

        /// <summary>
        /// Taken from the table's processor after a per-table run with KeepRuleProcessingData set.
        /// The per-table overload sets that flag only for the FactualCheck and FormalCheck tables.
        /// Initialize resets this to an empty list on every rebuild.
        /// </summary>
        public List<LookupCheckResultWrapper> AllLookupCheckResults { get; set; }
        /// <summary>
        /// Filled the same way as AllLookupCheckResults, from the processor of the last
        /// FactualCheck or FormalCheck run. Initialize resets it to an empty dictionary.
        /// </summary>
        public IDictionary<string, bool> ConditionResults { get; set; }
        /// <summary>
        /// Handed to DocumentCheckTextByLookupFactory for the FactualCheck and FormalCheck tables.
        /// It is not assigned in this class, so it holds whatever a caller set, possibly null.
        /// </summary>
        public List<string> UsedFormalCheckFieldInternalNames { get; set; }

        private readonly ILogService _logService;
        private readonly IValueListTargetFieldService _valueListTargetFieldService;

        /// <summary>
        /// Set only after every active table has got a processor in Initialize. Together with
        /// _lastLookupInitialization it decides whether the processors must be rebuilt.
        /// </summary>
        bool _initialized = false;
        /// <summary>
        /// Start time of the last rebuild. While it is MinValue, any later maximum date reported by
        /// the database makes MustInitializeByChangesInDatabase ask for a rebuild. A failed rebuild
        /// sets it back to MinValue.
        /// </summary>
        DateTime _lastLookupInitialization = DateTime.MinValue;

        /// <summary>
        /// One processor per lookup table id, covering only the tables that were active at the last
        /// rebuild. The per-table overload throws OperationCanceledException for a table id not
        /// found here.
        /// </summary>
        private Dictionary<int, LookupRecognitionProcessor> _recognitionProcessorsByLookupTable = new Dictionary<int, LookupRecognitionProcessor>();
        /// <summary>
        /// Condition field id mapped to the tables whose Fields list contains it. A table is added
        /// once per occurrence of the field in its Fields list.
        /// </summary>
        private Dictionary<int, List<LookupTable>> _lookupTableByConditionFields = new Dictionary<int, List<LookupTable>>();
        /// <summary>
        /// Lookup table id mapped to the ids of the line-item tables that its virtual fields are
        /// attached to. An id is added once per attached virtual field, so it can repeat, and
        /// readers apply Distinct. Null until the first Initialize.
        /// </summary>
        private Dictionary<int, List<int>> _lineItemTablesByLookupTable = null;

        private static readonly ILog _log = LogManager.GetLogger(typeof(LookupRecognitionService));
        /// <summary>
        /// Static, so every instance shares it and all recognition runs in the process are
        /// serialized. The nested lock blocks in the overloads and in Initialize re-enter it on the
        /// same thread without blocking, because C# locks are reentrant.
        /// </summary>
        private static readonly object _lock = new object();

        /// <summary>
        /// Name of the table the multi-table overload is processing right now. It is used only as a
        /// parameter of the "output value not in value list" log entries written by FillByMapping
        /// and SetValueByOutput.
        /// </summary>
        private string currentLookupTableInternalName = "";

        /// <summary>
        /// Both services are required. A null argument throws ArgumentNullException here instead of
        /// failing later during logging or value-list filling.
        /// </summary>
        public LookupRecognitionService([NotNullAttribute] ILogService logService, [NotNullAttribute] IValueListTargetFieldService valueListTargetFieldService)
        {
            _logService = logService ?? throw new ArgumentNullException(nameof(logService));
            _valueListTargetFieldService = valueListTargetFieldService ?? throw new ArgumentNullException(nameof(valueListTargetFieldService));
        }
        public RecognizeLookupRulesResult RecognizeLookupRules(RecognitionDocument recognitionDocument, LookupRecognitionSettings lookupRecognitionSettings = null)
        {
            // Uses the OCR results carried by the document itself as the source for completion
            // views and OCR locations.
            return RecognizeLookupRules(recognitionDocument, recognitionDocument.OcrResults, lookupRecognitionSettings);
        }

        /// <summary>
        /// Runs every eligible table in turn and merges their field changes into one result. Any
        /// exception inside the lock is logged and swallowed, so the caller always gets a result.
        /// After a failure that result lists only the tables started before it and their changes.
        /// </summary>
        public RecognizeLookupRulesResult RecognizeLookupRules(RecognitionDocument recognitionDocument, MultiPageResultReader ocrResults, LookupRecognitionSettings lookupRecognitionSettings = null)
        {
            var lookupRulesResult = new RecognizeLookupRulesResult();

            lock (_lock)
            {
                try
                {
                    // Resolved on each call rather than held in a field.
                    var _tableService = ServiceFactory.Get<ILookupTableService>();

                    _log.InfoFormat(nameof(RecognizeLookupRules));
                    // With no settings given, the defaults apply with ExecutionArea.Default, which
                    // also admits tables that declare no execution area.
                    if (lookupRecognitionSettings == null)
                    {
                        lookupRecognitionSettings = LookupRecognitionSettings.CreateDefault();
                        lookupRecognitionSettings.ExecutionArea = ExecutionArea.Default;
                    }

                    var sw = new Stopwatch();
                    sw.Start();

                    // A table qualifies if it is active and its ExecutionAreas contain the
                    // requested area. Under Default, tables with no areas at all also qualify.
                    // Example: a table with areas {X} runs only when X is requested, and a table
                    // with no areas runs only under Default.
                    var tables = _tableService.GetLookupTables().Where(x => x.IsActive).Where(x => x.ExecutionAreas.Contains(lookupRecognitionSettings.ExecutionArea)
                                                                                                    || (lookupRecognitionSettings.ExecutionArea == ExecutionArea.Default && !x.ExecutionAreas.Any()));
                    var tablesList = tables.ToList();
                    sw.Stop();
                    _log.InfoFormat("GetLookupTables in {0} ms", sw.ElapsedMilliseconds);

                    // Without a qualifying table the method returns an empty result and leaves the
                    // document untouched.
                    if (!tablesList.Any())
                    {
                        _log.WarnFormat("Keine Geschäftstabelle für {0} vorhanden", lookupRecognitionSettings.ExecutionArea);

                        return lookupRulesResult;
                    }

                    var swRecognizeLookupRules = new Stopwatch();
                    swRecognizeLookupRules.Start();

                    // Without this translator the container and the document cannot be kept in
                    // step, so the method returns before anything changes the document.
                    var docToContainer = Kernel.Instance.TryGet<IRecognitionDocumentToDocumentContainer>();
                    if (docToContainer == null)
                    {
                        _log.ErrorFormat("IRecognitionDocumentToDocumentContainer ist nicht im Kernel registriert!");

                        return lookupRulesResult;
                    }

                    var isFinal = recognitionDocument.IsFinal;
                    var profileService = Kernel.Instance.Get<IProfileService>();
                    var profile = profileService.GetById(recognitionDocument.ProfileId);

                    // Before the first table, cell and field values are synced, value-list target
                    // fields are set and line-item rows are merged by type. The same three steps
                    // run again after each table that reports changes, so every table's conditions
                    // see the current document.
                    var syncCellsAndFieldValuesIfUnique = new SyncCellsAndFieldValuesIfUnique();
                    syncCellsAndFieldValuesIfUnique.SyncDataIfUnique(recognitionDocument);
                    _valueListTargetFieldService.SetFieldsByValueLists(recognitionDocument);

                    var mergeAndValidateTable = new MergeAndValidateTable();
                    mergeAndValidateTable.MergeRowsByLineItemTypes(recognitionDocument, profile, isFinal);
                    var isChanged = false;
                    for (var lookupCounter = 0; lookupCounter < tablesList.Count; lookupCounter++)
                    {
                        LookupTable lookupTable = tablesList[lookupCounter];

                        currentLookupTableInternalName = lookupTable.InternalName;

                        var swCurrent = Stopwatch.StartNew();

                        lookupRulesResult.ProcessedLookupRuleTableNames.Add(currentLookupTableInternalName);
                        // Parameters for the progress message are the table name, its 1-based
                        // position and the total count. Example: the third of five tables gives
                        // "3" and "5".
                        string[] messageParameter = { lookupTable.InternalName, (lookupCounter + 1).ToString(), tablesList.Count.ToString() };

                        WriteLog(recognitionDocument, TranslationKeys.Verarbeite_Geschaeftsregel_p0_p1_p2, messageParameter);
                        var message = string.Format(TranslationKeys.Verarbeite_Geschaeftsregel_p0_p1_p2, messageParameter);
                        _log.Info(message);

                        recognitionDocument.DocumentContainer = docToContainer.Translate(recognitionDocument.DocumentContainer as DocumentContainer, recognitionDocument, profile); //Zur Sicherheit nochmal alles nach vorne kopieren

                        // The per-table overload takes the same static lock again. This works
                        // because the lock is reentrant on the current thread.
                        var result = RecognizeLookupRules(recognitionDocument, lookupTable, ocrResults, lookupRecognitionSettings);
                        // Only when a table produced changes are they merged into the overall
                        // result, the container written back into the document and the preparation
                        // steps repeated. Tables without changes leave the document as it is.
                        if (result.Changes.Count > 0)
                        {
                            isChanged = true;
                            CopyChanges(result, lookupRulesResult);

                            var documentContainer = recognitionDocument.DocumentContainer as DocumentContainer;
                            docToContainer.WriteBackToRecognitionDocument(documentContainer, recognitionDocument); //wieder zurück

                            syncCellsAndFieldValuesIfUnique.SyncDataIfUnique(recognitionDocument);
                            _valueListTargetFieldService.SetFieldsByValueLists(recognitionDocument);
                            mergeAndValidateTable.MergeRowsByLineItemTypes(recognitionDocument, profile, isFinal);
                        }

                        swCurrent.Stop();

                        WriteLog(recognitionDocument, "Finished: " + currentLookupTableInternalName + " in " + HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(swCurrent.Elapsed), null, "Debug");
                    }

                    // The final container translation from the document happens only if at least
                    // one table changed something.
                    if (isChanged)
                    {
                        recognitionDocument.DocumentContainer = docToContainer.Translate(recognitionDocument, profile); //falls sich was geändert hat wieder in die Passenden Container schreiben
                    }

                    swRecognizeLookupRules.Stop();
                    _log.InfoFormat("Finished RecognizeLookupRules in {0} ms", swRecognizeLookupRules.ElapsedMilliseconds);
                }
                catch (Exception e)
                {
                    _log.Error(e);
                }
            }

            return lookupRulesResult;
        }

        /// <summary>
        /// Loads the table's active rules, reloading the cache if the settings ask for it, and
        /// delegates to the rule-list overload. With no active rule, or after a logged exception,
        /// it returns a result that names only the table.
        /// </summary>
        public RecognizeLookupRulesResult RecognizeLookupRules(RecognitionDocument recognitionDocument, LookupTable lookupTable, MultiPageResultReader ocrResults = null, LookupRecognitionSettings lookupRecognitionSettings = null)
        {
            if (recognitionDocument == null)
                throw new ArgumentNullException(nameof(recognitionDocument));

            if (lookupTable == null)
                throw new ArgumentNullException(nameof(lookupTable));

            if (lookupRecognitionSettings == null)
                lookupRecognitionSettings = LookupRecognitionSettings.CreateDefault();

            lock (_lock)
            {
                try
                {
                    var _lookupRuleService = ServiceFactory.Get<ILookupRuleService>();
                    var rulesToCheck = _lookupRuleService.GetLookupRulesForLookupTable(lookupTable, lookupRecognitionSettings.ReloadCache).Where(r => r.IsActive).ToList();

                    if (rulesToCheck.Any())
                    {
                        var result = RecognizeLookupRules(recognitionDocument, lookupTable, rulesToCheck, ocrResults, lookupRecognitionSettings);
                        return result;
                    }
                }
                catch (Exception e)
                {
                    _log.Error(e);
                }

                var lookupRulesResult = new RecognizeLookupRulesResult();
                lookupRulesResult.ProcessedLookupRuleTableNames.Add(lookupTable.InternalName);
                return lookupRulesResult;
            }
        }
        /// <summary>
        /// Copies each change into the target by key. An existing key is overwritten, so when
        /// several tables change the same field, the table processed last wins.
        /// </summary>
        private void CopyChanges(RecognizeLookupRulesResult source, RecognizeLookupRulesResult target)
        {
            foreach (var change in source.Changes)
            {
                target.Changes[change.Key] = change.Value;
            }
        }

        /// <summary>
        /// Runs the rule list with throwExceptionOnConflict set to false.
        /// </summary>
        private RecognizeLookupRulesResult RecognizeLookupRules(RecognitionDocument recognitionDocument, LookupTable lookupTable, List<LookupRule> rulesToCheck, MultiPageResultReader ocrResults = null, LookupRecognitionSettings lookupRecognitionSettings = null)
        {
            if (recognitionDocument == null)
                throw new ArgumentNullException(nameof(recognitionDocument));

            if (lookupTable == null)
                throw new ArgumentNullException(nameof(lookupTable));

            if (rulesToCheck == null)
                throw new ArgumentNullException(nameof(rulesToCheck));

            lock (_lock)
            {
                var result = RecognizeLookupRules(recognitionDocument, lookupTable, rulesToCheck, false, ocrResults, lookupRecognitionSettings);
                return result;
            }
        }

        /// <summary>
        /// Core per-table run: check all rules through the table's processor, order the matches and
        /// apply each unless an earlier applied match overlaps it. Changes to header fields are
        /// recorded in the result. Exceptions, including the one for a missing processor, are
        /// logged and the result so far is returned.
        /// </summary>
        public RecognizeLookupRulesResult RecognizeLookupRules(RecognitionDocument recognitionDocument, LookupTable lookupTable, List<LookupRule> rulesToCheck, bool throwExceptionOnConflict, MultiPageResultReader ocrResults = null, LookupRecognitionSettings lookupRecognitionSettings = null)
        {
            if (recognitionDocument == null)
                throw new ArgumentNullException(nameof(recognitionDocument));

            if (lookupTable == null)
                throw new ArgumentNullException(nameof(lookupTable));

            if (rulesToCheck == null)
                throw new ArgumentNullException(nameof(rulesToCheck));

            var lookupRulesResult = new RecognizeLookupRulesResult();

            try
            {
                lookupRulesResult.ProcessedLookupRuleTableNames.Add(lookupTable.InternalName);

                // A table without virtual fields has no output targets, so its rules are not
                // checked at all.
                if (lookupTable.VirtualFields == null || !lookupTable.VirtualFields.Any())
                {
                    _log.Error("No output set for " + lookupTable.DisplayName + "/" + lookupTable.InternalName);
                    return lookupRulesResult;
                }

                if (!rulesToCheck.Any())
                {
                    DebugCTTools.WriteLine4Debug("No Rules for " + lookupTable.DisplayName + "/" + lookupTable.InternalName, true);
                    return lookupRulesResult;
                }

                DebugCTTools.WriteLine4Debug($"Check {rulesToCheck.Count} Rules for {lookupTable.DisplayName}/{lookupTable.InternalName}", true);

                lock (_lock)
                {
                    if (lookupRecognitionSettings == null)
                        lookupRecognitionSettings = LookupRecognitionSettings.CreateDefault();

                    // May rebuild every processor, this table's included, when the database
                    // reports rule changes made after the last rebuild started.
                    Initialize(lookupRecognitionSettings);

                    // A table that was not active at the last rebuild has no processor. The
                    // exception thrown here is caught by the outer handler, which logs it, and the
                    // result names only the table.
                    if (!_recognitionProcessorsByLookupTable.ContainsKey(lookupTable.Id))
                        throw new OperationCanceledException($"lookupTable.Id {lookupTable.Id} not initialized!");

                    var swTotal = Stopwatch.StartNew();
                    swTotal.Start();

                    // Only these two tables keep per-rule processing data, publish it through the
                    // public properties and produce document check text at the end of the run.
                    var keepRuleProcessingData = lookupTable.InternalName == "FactualCheck" || lookupTable.InternalName == "FormalCheck";
                    lookupRecognitionSettings.KeepRuleProcessingData = keepRuleProcessingData;

                    var recognitionProcessor = _recognitionProcessorsByLookupTable[lookupTable.Id];

                    WriteLog(recognitionDocument, "Check for Matching Results for Table {0}", new[]{lookupTable.InternalName } , "Debug");
                    // RunCheck returns the check results whose conditions matched. One rule can
                    // yield several results, for example one for each matching line-item row.
                    var matchedLookupCheckResults = recognitionProcessor.RunCheck(recognitionDocument, lookupRecognitionSettings, lookupTable);

                    // The log dedupe sets are cleared per table, so within one table run each rule
                    // and row position is logged at most once as applied and once as skipped.
                    writeLogRuleIdApplied.Clear();
                    writeLogRuleIdSkipped.Clear();

                    // Results applied so far in this table. Each later result is compared with
                    // these through IsOverlappingRule and skipped on overlap, so the earlier
                    // position in the ordering wins a conflict.
                    var processedRules = new List<LookupCheckResult>();

                    if (matchedLookupCheckResults != null && matchedLookupCheckResults.Any())
                    {
                        CreateTableOutput(recognitionDocument, matchedLookupCheckResults);

                        WriteLog(recognitionDocument, "Process {0} Matching Results", new[] { matchedLookupCheckResults.Count.ToString() }, "Debug");
                        // Ordering puts lower Prio first, then lower rule Id, results with a table
                        // condition or output before others, more relevant table columns before
                        // fewer, and newer change dates first. Example: rules with Prio 1 and Prio
                        // 5 writing the same field lead to Prio 1 being applied and Prio 5 being
                        // skipped.
                        var results = matchedLookupCheckResults.OrderBy(c => c.Rule.Prio)
                                                               .ThenBy(c => c.Rule.Id)
                                                               .ThenByDescending(c => c.HasTableConditionOrOutput)
                                                               .ThenByDescending(c => c.TableRelevantColumns)
                                                               .ThenByDescending(c => c.Rule.LastChangeOn)
                                                               .ToList();

                        // The numbered list of matches is written only on a developer machine or
                        // when debug logging is on.
                        if (DebugTools.IsDeveloperPC() || _log.IsDebugEnabled)
                        {
                            for (var resultIndex = 0; resultIndex < results.Count; resultIndex++)
                            {
                                var matchedRule = results[resultIndex];
                                WriteLog(recognitionDocument, $"{resultIndex + 1:##}/{results.Count}={matchedRule.DisplayText}", "Debug");
                            }
                        }

                        // Field entities for the table's fields and virtual fields are loaded once
                        // and reused by every FillFields call of this run.
                        var fieldsByFieldId = GetFieldsByFieldId(lookupTable);
                        foreach (LookupCheckResult currentRuleToExecute in results)
                        {
                            // hasLineItemsRule is true when the result is not bound to a line-item
                            // row, that is when its row id is empty. isLineItemsOutput is the
                            // opposite and is true for results bound to one row.
                            var hasLineItemsRule = currentRuleToExecute.RowIdInLineItemDataTable == Guid.Empty;
                            
                            var isLineItemsOutput = currentRuleToExecute.RowIdInLineItemDataTable != Guid.Empty;

                            var processed = false;

                            if (processedRules.Any())
                            {
                                // Results with only header output are compared by shared output
                                // fields alone. Row-bound results always get the full table and
                                // row comparison, so the same rule may still fill another row.
                                var checkOnlyFields = currentRuleToExecute.HasOnlyHeaderFieldOutput;

                                if (isLineItemsOutput && checkOnlyFields)
                                    checkOnlyFields = false; //nur sinnvoll für New_Value_For_Tables (eine Zeile schließt die nächste Zeile aus) wird bei Header Feldern nicht benötigt

                                var overlappingProcessedRule = processedRules.Where(processed => IsOverlappingRule(processed, currentRuleToExecute, checkOnlyFields)).ToArray();
                    
                                LookupCheckResult overlappingRuleResult = overlappingProcessedRule.FirstOrDefault();
                    
                                if (overlappingRuleResult != null)
                                {
                                    WriteLogRuleSkipped(recognitionDocument, currentRuleToExecute, overlappingRuleResult);
                                    continue;
                                }
                            }

                            processed = false;
                            // Prepares the completion view from the OCR results, which may be
                            // null, before any output is written. The cells and results written
                            // later take LookupViewResultForCompletion from this check result.
                            currentRuleToExecute.FillCompletionViewResult(ocrResults);

                            var rules = new List<LookupCheckResult> { currentRuleToExecute };

                            List<LookupCheckResult> outPutForHeaderFields = null;

                            // A row-bound result with column output fills only its own row in the
                            // final line-item table.
                            if (isLineItemsOutput && !currentRuleToExecute.HasOnlyHeaderFieldOutput)
                            {
                                LineItemDataTable table = recognitionDocument.GetFinalTable(currentRuleToExecute.LineItemTableId);
                                if (table != null && table.Rows.Any())
                                {
                                    LineItemDataRow row = table.Rows.FirstOrDefault(x => x.Id == currentRuleToExecute.RowIdInLineItemDataTable);

                                    if (row != null)
                                    {
                                        // outPutForHeaderFields receives this result when one of
                                        // its active output fields is not a column of the table.
                                        bool fillLineItemRow = FillLineItemRow(row, rules, recognitionDocument, table, out outPutForHeaderFields);

                                        if (fillLineItemRow)
                                        {
                                            WriteLogRuleApplied(recognitionDocument, currentRuleToExecute, row);
                                            processed = true;

                                            if (processed && !processedRules.Contains(currentRuleToExecute))
                                            {
                                                processedRules.Add(currentRuleToExecute);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // The row id is no longer present in the final table, so
                                        // nothing is filled for this row.
                                        _log.ErrorFormatOrConsole("ZeileNr {0} existiert nicht", currentRuleToExecute.RowIdInLineItemDataTable);
                                    }
                                }

                                // Outputs that are not columns switch over to the header path.
                                // rules becomes the collected results, and RunForNonColumnFields
                                // lets the field block below run. The second overlap check is by
                                // fields only and excludes the result itself, which may already
                                // have been added to processedRules.
                                if (outPutForHeaderFields != null && outPutForHeaderFields.Any())
                                {
                                    rules = outPutForHeaderFields;
                                    currentRuleToExecute.RunForNonColumnFields = true;

                                    var overlappingProcessedRule = processedRules.FirstOrDefault(processed => processed != currentRuleToExecute && IsOverlappingRule(processed, currentRuleToExecute, true));
                    
                                    if (overlappingProcessedRule != null)
                                    {
                                        WriteLogRuleSkipped(recognitionDocument, currentRuleToExecute, overlappingProcessedRule);
                                        continue;
                                    }

                                    WriteLogRuleApplied(recognitionDocument, currentRuleToExecute);
                                    processed = true;
                                }
                            }
                            else if (currentRuleToExecute.IsGlobalTableCondition)
                            {
                                // A global table condition is applied to every row of its table.
                                // The rows are copied into a list first because FillLineItemRow
                                // can insert split rows, and the inserted rows are not visited in
                                // this loop.
                                LineItemDataTable table = recognitionDocument.GetFinalTable(currentRuleToExecute.LineItemTableId);
                                if (table != null && table.Rows.Any())
                                {
                                    foreach (LineItemDataRow row in table.Rows.ToList())
                                    {
                                        var fillLineItemRow = FillLineItemRow(row, rules, recognitionDocument, table, out outPutForHeaderFields);

                                        if (fillLineItemRow)
                                        {
                                            WriteLogRuleApplied(recognitionDocument, currentRuleToExecute, row);
                                            processed = true;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Marks results with header output that were not handled as
                                // row-bound. For a row-bound result with only header output this
                                // is what lets the field path run. IsOverlappingRule also reads
                                // the flag.
                                if (!processed && currentRuleToExecute.HasHeaderFieldOutput)
                                    currentRuleToExecute.RunForNonColumnFields = true;
                            }

                            if (hasLineItemsRule || currentRuleToExecute.RunForNonColumnFields)
                            {
                                // Stays true unless a line-item row is filled or a row is skipped,
                                // and only then do the header fields get filled.
                                var processByFields = true;

                                if (!currentRuleToExecute.HasOnlyHeaderFieldOutput)
                                {
                                    // A result not bound to a row but with column output is first
                                    // tried on every row of each line-item table linked to this
                                    // lookup table. Filling any row, or skipping any row, turns
                                    // off the header fill.
                                    if (_lineItemTablesByLookupTable.ContainsKey(lookupTable.Id) && _lineItemTablesByLookupTable[lookupTable.Id].Any() && hasLineItemsRule)
                                    {
                                        var lineItemTableIds = _lineItemTablesByLookupTable[lookupTable.Id].Distinct().ToList();

                                        foreach (var lineItemTableId in lineItemTableIds)
                                        {
                                            LineItemDataTable table = recognitionDocument.GetFinalTable(lineItemTableId);

                                            if(table == null)
                                                continue;

                                            // Tables whose recognition source is Insert are left
                                            // out and are never filled here.
                                            if (table.RecognitionSource == RecognitionSource.Insert)
                                            {
                                                continue;
                                            }

                                            // A snapshot of the rows, because filling can insert
                                            // split rows into the table while the loop runs.
                                            var copiedRows = table.Rows.ToList();

                                            foreach (LineItemDataRow row in copiedRows)
                                            {
                                                if (row == null)
                                                {
                                                    continue;
                                                }

                                                if (currentRuleToExecute.RowIdInLineItemDataTable != Guid.Empty && row.Id != currentRuleToExecute.RowIdInLineItemDataTable)
                                                {
                                                    DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Zeile passt nicht zur Regel! -> Darf nicht nicht ankommen!");
                                                    continue;
                                                }

                                                // Only applied results bound to this same row can
                                                // block it here.
                                                var overlappingProcessedRule = processedRules.FirstOrDefault(processed => processed.RowIdInLineItemDataTable == row.Id && IsOverlappingRule(processed, currentRuleToExecute, true));

                                                // rowIdNull is true when the row has no CopyFromId.
                                                // Rows that carry one are never filled here, but
                                                // they still disable the header fill.
                                                var rowIdNull = row.CopyFromId.Equals(Guid.Empty);
                                                if (overlappingProcessedRule == null && rowIdNull)
                                                {
                                                    var fillLineItemRow = FillLineItemRow(row, rules, recognitionDocument, table, out outPutForHeaderFields);

                                                    if (fillLineItemRow)
                                                    {
                                                        // The table id and the HasTableConditionOrOutput
                                                        // flag are stored on the result so that later
                                                        // IsOverlappingRule calls compare it as a table
                                                        // result.
                                                        currentRuleToExecute.LineItemTableId = lineItemTableId;
                                                        currentRuleToExecute.HasTableConditionOrOutput = true;
                                                        processByFields = false;

                                                        WriteLogRuleApplied(recognitionDocument, currentRuleToExecute, row);
                                                        processed = true;

                                                        if (processed && !processedRules.Contains(currentRuleToExecute))
                                                        {
                                                            processedRules.Add(currentRuleToExecute);
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    processByFields = false;
                                                    if (overlappingProcessedRule != null)
                                                        WriteLogRuleSkipped(recognitionDocument, currentRuleToExecute, overlappingProcessedRule, row);
                                                }
                                            }
                                        }
                                    }
                                }

                                if (processByFields)
                                {
                                    // The final overlap check is by fields only and excludes the
                                    // result itself. A hit skips the result without the error
                                    // entry at the end of the loop.
                                    var matchedOverlappingProcessedRules = processedRules.Where(processed => processed != currentRuleToExecute && IsOverlappingRule(processed, currentRuleToExecute, true)).ToArray();

                                    var overlappingRuleResult = matchedOverlappingProcessedRules.FirstOrDefault();
                    
                                    if (overlappingRuleResult != null)
                                    {
                                        WriteLogRuleSkipped(recognitionDocument, currentRuleToExecute, overlappingRuleResult);
                                        continue;
                                    }

                                    // Writes the collected outputs into the document's final
                                    // results, skipping fields already filled from a safe source.
                                    // Changed texts go into the result's change map, and ignored
                                    // field ids from the settings are left out.
                                    var fillByFields = FillFields(rules, fieldsByFieldId, recognitionDocument, lookupRecognitionSettings.FieldIdsToIgnore, lookupRulesResult.Changes);


                                    if (fillByFields)
                                    {
                                        WriteLogRuleApplied(recognitionDocument, currentRuleToExecute);
                                        processed = true;
                                    }
                                    else
                                    {
                                        WriteLog(recognitionDocument, $"Rule #{currentRuleToExecute.Rule.Id} was not applied. Check log for more details", Array.Empty<string>(), "Debug");
                                    }
                                }
                            }

                            // A result that was not applied is logged at Error level. When the
                            // failure came from the field fill, a Debug entry was already written
                            // as well.
                            if (processed)
                            {
                                if (!processedRules.Contains(currentRuleToExecute))
                                {
                                    processedRules.Add(currentRuleToExecute);
                                }
                            }
                            else
                            {
                                WriteLog(recognitionDocument, $"Rule #{currentRuleToExecute.Rule.Id} was not applied. Check log for more details", Array.Empty<string>(), "Error");
                            }
                        }
                    }

                    // For the two check tables, document check text is built from the applied
                    // results and the processor's data.
                    if (lookupTable.InternalName == "FactualCheck" || lookupTable.InternalName == "FormalCheck")
                    {
                        DocumentCheckTextByLookupFactory documentCheckTextByLookupFactory = new DocumentCheckTextByLookupFactory(UsedFormalCheckFieldInternalNames);
                        documentCheckTextByLookupFactory.CreateDocumentCheckText(recognitionDocument, processedRules, recognitionProcessor);
                    }

                    // Publishes the processor's condition and check results on this service so
                    // callers can read them after the run. Runs for other tables leave the earlier
                    // values in place.
                    if (lookupRecognitionSettings.KeepRuleProcessingData)
                    {
                        ConditionResults = recognitionProcessor.ConditionResults;
                        AllLookupCheckResults = recognitionProcessor.AllLookupCheckResults;
                    }
                    
                    DebugCTTools.WriteLine4Debug($"Checked {rulesToCheck.Count} Rules for {lookupTable.DisplayName}/{lookupTable.InternalName} in {HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(swTotal.Elapsed)}", true);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            return lookupRulesResult;
        }

        private static void CreateTableOutput(RecognitionDocument recognitionDocument, List<LookupCheckResult> results)
        {
        }

        /// <summary>
        /// Writes nothing in BdeProcessing mode, or when both results come from the same rule, for
        /// example one rule matching two rows. The dedupe key is the rule id plus the 1-based row
        /// position: rule 42 on a row with Index 2 gives "42_LineIndex=3". Without a row the
        /// position part is empty, so a header skip is logged once per rule in each table run.
        /// </summary>
        private void WriteLogRuleSkipped(RecognitionDocument recognitionDocument, LookupCheckResult currentLookupCheckResult, LookupCheckResult overlappingRuleResult, LineItemDataRow row = null)
        {
            if (recognitionDocument.Mode == CaptureThis.Common.ManagerMode.BdeProcessing)
                return;

            LookupRule rule = currentLookupCheckResult.Rule;
            LookupRule overlappingRule = overlappingRuleResult.Rule;

            if (rule.Id == overlappingRule.Id)
                return;

            string lineIndex = (row?.Index + 1).ToString() ?? "";

            var key = rule.Id + "_LineIndex=" + lineIndex;

            if (writeLogRuleIdSkipped.Contains(key))
                return;

            writeLogRuleIdSkipped.Add(key);

            // Message parameters, in order: the skipped rule's id and short name, the blocking
            // rule's id and short name, then both priorities.
            string[] messageParameter =
            {
                rule.Id.ToString(), rule.ShortNameForDisplay, overlappingRule.Id.ToString(), overlappingRule.ShortNameForDisplay, rule.Prio.ToString(), overlappingRule.Prio.ToString()
            };

            WriteLog(recognitionDocument, TranslationKeys.Regel_uebersprungen, messageParameter, "Debug");
        }

        /// <summary>
        /// Dedupe keys of rule id and row position for skip and apply messages. They are instance
        /// state and are cleared at the start of each per-table run.
        /// </summary>
        readonly HashSet<string> writeLogRuleIdSkipped = new HashSet<string>();
        readonly HashSet<string> writeLogRuleIdApplied = new HashSet<string>();

        /// <summary>
        /// Writes the developer trace even in BdeProcessing mode, but the stored Success entry only
        /// outside that mode and once per rule and row position in each table run. Row-bound
        /// entries include the 1-based row position.
        /// </summary>
        private void WriteLogRuleApplied(RecognitionDocument recognitionDocument, LookupCheckResult lookupCheckResult, LineItemDataRow row = null)
        {
            LookupRule rule = lookupCheckResult.Rule;

            string lineIndex = (row?.Index + 1).ToString() ?? "";

            if (Environment.UserInteractive && DebugTools.IsDeveloperPC())
            {
                if (row != null)
                {
                    DebugCTTools.WriteLine4Debug(string.Format(TranslationKeys.Regel_p0_auf_Position_p1_angewendet_p2_p3, rule.Id, lineIndex + " Tabelle (" + row.DataTable.InternalName + ")", " ", rule.FullNameForDisplay + " " + lookupCheckResult.ToString()), true);
                }
                else
                {
                    DebugCTTools.WriteLine4Debug(string.Format(TranslationKeys.Regel_p0_angewendet_p1_p2, rule.Id, " ", rule.FullNameForDisplay + " " + lookupCheckResult.ToString()), true);
                }
            }

            if (recognitionDocument.Mode == CaptureThis.Common.ManagerMode.BdeProcessing)
                return;

            var key = rule.Id + "_LineIndex=" + lineIndex;

            if (writeLogRuleIdApplied.Contains(key))
                return;

            writeLogRuleIdApplied.Add(key);

            if (row != null)
                WriteLog(recognitionDocument, TranslationKeys.Regel_p0_auf_Position_p1_angewendet_p2_p3, new[] { rule.Id.ToString(), lineIndex, DocumentIssueControlConstants.NEWLINE, rule.FullNameForDisplay }, "Success");
            else
                WriteLog(recognitionDocument, TranslationKeys.Regel_p0_angewendet_p1_p2, new[] { rule.Id.ToString(), DocumentIssueControlConstants.NEWLINE, rule.FullNameForDisplay }, "Success");
        }

        /// <summary>
        /// Returns true when currentRuleToExecute must be skipped because processedRule already
        /// wrote one of its output fields. Without a shared active output field the answer is
        /// always false. With checkOnlyFields the shared field alone decides. Otherwise the table,
        /// row and condition kinds decide, as traced below.
        /// </summary>
        public bool IsOverlappingRule(LookupCheckResult processedRule, LookupCheckResult currentRuleToExecute, bool checkOnlyFields = false)
        {
            //führt wenn true zum Skippen der zweiten Regel

            var wroteSameOutput = IsOverlappingOutput(processedRule.Rule, currentRuleToExecute.Rule, false);

            if (!wroteSameOutput)
                return false; //Wenn die Felder nicht überlappen kann die andere Regel auch angewandt werden

            var isOverlapping = true; //wenn true wird eine der Regeln geskippt

            if (!checkOnlyFields)
            {
                // When both results belong to line-item tables: different tables never overlap,
                // the same row in the same table does, and different rows do not. Example: one
                // rule matching rows A and B fills both, because the result for B differs in its
                // row.
                if (processedRule.LineItemTableId > 0 && currentRuleToExecute.LineItemTableId > 0) //beide Regeln haben LineItemDataOutput
                {
                    var sameTable = processedRule.LineItemTableId == currentRuleToExecute.LineItemTableId;

                    if (sameTable)
                    {
                        var bothHaveRowsOutputs = processedRule.RowIdInLineItemDataTable != Guid.Empty && currentRuleToExecute.RowIdInLineItemDataTable != Guid.Empty;
                        if (bothHaveRowsOutputs)
                        {
                            var sameRow = processedRule.RowIdInLineItemDataTable == currentRuleToExecute.RowIdInLineItemDataTable;

                            var equal1 = sameTable && sameRow;
                            if (equal1)
                            {
                                return true; // die Spalte wurde bereits befüllt, das muss nicht noch einmal getan werden
                            }

                            var doupled = (sameTable && !sameRow);
                            if (doupled) //andere Zeile, Regel wird gleich befüllt
                            {
                                return false;
                            }
                        }
                        else
                        {
                            if (processedRule.RowIdInLineItemDataTable == Guid.Empty && currentRuleToExecute.RowIdInLineItemDataTable == Guid.Empty) // regel wurde bei Tabelle angewendet und ist die aktuelle Tabellenregel jetzt wieder im Header?
                            {
                                return true; //-> Regel wurde bereits angewendet
                            }
                        }
                    }
                    else
                    {
                        return false; //anderen Tabellen darauf angewendet
                    }
                }

                var bothOnlyHaveHeaderFieldConditions = processedRule.HasOnlyHeaderFieldConditions && currentRuleToExecute.HasOnlyHeaderFieldConditions;
                if (bothOnlyHaveHeaderFieldConditions)
                {
                    return true; //nur Zeilenunabhängige wenn beide reine Headerregeln sind: Feld kann nur einmalig aus irgend einem Kontext gefüllt werden
                }

                if (processedRule.HasOnlyHeaderFieldConditions && !currentRuleToExecute.HasOnlyHeaderFieldConditions)
                {
                    return true; //nur Zeilenunabhängige: Kopfregel kann nicht die Zeilenregel überschreiben
                }

                // Reached only when no earlier branch returned. The results do not overlap when
                // three things hold: they are not both header-only; their tables differ or neither
                // is a global table condition; and their row ids differ, unless processedRule is
                // row-bound while the current result has no row and only header output. Example:
                // processed on table 3, row A, and current with table 0, no row and header-only
                // output gives overlapping. An applied result that ran for non-column fields
                // always overlaps a later global table condition.
                var overlapping = !(
                     (!processedRule.HasOnlyHeaderFieldConditions || !currentRuleToExecute.HasOnlyHeaderFieldConditions)
                     && (processedRule.LineItemTableId != currentRuleToExecute.LineItemTableId || !currentRuleToExecute.IsGlobalTableCondition && !processedRule.IsGlobalTableCondition)
                     && (processedRule.RowIdInLineItemDataTable != currentRuleToExecute.RowIdInLineItemDataTable &&
                         !(processedRule.RowIdInLineItemDataTable != Guid.Empty && currentRuleToExecute.RowIdInLineItemDataTable == Guid.Empty && currentRuleToExecute.HasOnlyHeaderFieldOutput))) || processedRule.RunForNonColumnFields && currentRuleToExecute.IsGlobalTableCondition;

                if (!overlapping)
                {
                    isOverlapping = false;
                }
            }

            return isOverlapping;
        }

        /// <summary>
        /// With checkall, the rules overlap only when both have the same number of distinct active
        /// output fields and every field of rule2 is in rule1, which makes the sets equal.
        /// Otherwise one shared field is enough. Example: {5,7} and {7,9} overlap through 7, but
        /// with checkall they do not.
        /// </summary>
        public bool IsOverlappingOutput(LookupRule rule1, LookupRule rule2, bool checkall = false)
        {
            var outPut1Ids = GetActiveOutputFieldIds(rule1);
            var outPut2Ids = GetActiveOutputFieldIds(rule2);

            if (checkall)
            {
                if (outPut1Ids.Count == outPut2Ids.Count)
                {
                    foreach (int outputTarget in outPut2Ids)
                    {
                        if (!outPut1Ids.Contains(outputTarget))
                        {
                            return false;
                        }
                    }

                    return true;
                }
            }
            else
            {
                //überschneiden sich die Regelausgabewerte?
                foreach (int outPut1Id in outPut2Ids)
                {
                    if (outPut1Ids.Contains(outPut1Id))
                    {
                        return true;
                    }
                }

                foreach (int outPut1Id in outPut1Ids)
                {
                    if (outPut2Ids.Contains(outPut1Id))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Flattens all output groups, keeps active mappings that name a field, and lists each
        /// field id once even if several groups write it.
        /// </summary>
        private static List<int> GetActiveOutputFieldIds(LookupRule lookupRule)
        {
            return lookupRule.OutputMappingGroups.SelectMany(x => x.OutputMappings).Where(c => c.IsActive && c.FieldId.HasValue).Select(c => c.FieldId.Value).Distinct().ToList();
        }

        /// <summary>
        /// Builds rule id mapped to condition id mapped to OCR item. The first OCR item seen for a
        /// condition is kept, inputs without an OCR item are ignored, and a rule with no OCR inputs
        /// still gets an empty inner dictionary.
        /// </summary>
        private static Dictionary<int, Dictionary<int, OcrItem>> FillLookupRulesConditionsOcrItems(IGrouping<int, LookupCheckResult> g)
        {
            var result = new Dictionary<int, Dictionary<int, OcrItem>>();

            foreach (var lookupCheckResult in g)
            {
                if (!result.ContainsKey(lookupCheckResult.Rule.Id))
                {
                    result.Add(lookupCheckResult.Rule.Id, new Dictionary<int, OcrItem>());
                }
                
                foreach (var conditionToCheckInput in lookupCheckResult.Inputs)
                {
                    if(conditionToCheckInput.OcrItem == null)
                        continue;
                    
                    if (!result[lookupCheckResult.Rule.Id].ContainsKey(conditionToCheckInput.Condition.Id))
                    {
                        result[lookupCheckResult.Rule.Id].Add(conditionToCheckInput.Condition.Id, conditionToCheckInput.OcrItem);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Loads the field entity for every field and virtual field of the table. An id present in
        /// both lists is loaded once, from the Fields entry.
        /// </summary>
        private Dictionary<int, Learning.Domain.Entities.Recognition.Field> GetFieldsByFieldId(LookupTable table)
        {
            using (var unitOfWork = CreateUnitOfWork())
            {
                var _fieldService = ServiceFactory.Get<IFieldService>(unitOfWork);
                var result = new Dictionary<int, Learning.Domain.Entities.Recognition.Field>();
                foreach (var fieldForLookup in table.Fields)
                {
                    if (result.ContainsKey(fieldForLookup.Id))
                    {
                        continue;
                    }

                    var field = _fieldService.GetField(fieldForLookup.Id);
                    result.Add(fieldForLookup.Id, field);
                }

                foreach (var fieldForLookup in table.VirtualFields)
                {
                    if (result.ContainsKey(fieldForLookup.Id))
                    {
                        continue;
                    }

                    var field = _fieldService.GetField(fieldForLookup.Id);
                    result.Add(fieldForLookup.Id, field);
                }

                unitOfWork.Commit();

                return result;
            }
        }

        /// <summary>
        /// Fills one row from each given result and returns true if a cell was written or a row was
        /// split. A rule with several output groups first splits the row: a detached snapshot keeps
        /// the old values, one copy per extra group is inserted, and each group scales and fills
        /// its own row. The rounding difference is then corrected. Example: three groups give
        /// currentRows[0] as the original row and [1] and [2] as copies, and group i fills
        /// currentRows[i].
        /// </summary>
        private bool FillLineItemRow(LineItemDataRow row, List<LookupCheckResult> rules, RecognitionDocument document, LineItemDataTable table, out List<LookupCheckResult> outPutForHeaderFields, bool throwExceptionOnConflict = false, bool overlapping = false)
        {
            var changed = false;
            outPutForHeaderFields = new List<LookupCheckResult>();

            var newlyCreatedCells = new List<LineItemDataCell>();

            if (row != null && rules != null && rules.Count > 0)
            {
                using (var unitOfWork = CreateUnitOfWork())
                {
                    var _valueService = ServiceFactory.Get<IValueService>(unitOfWork);
                    var _fieldService = ServiceFactory.Get<IFieldService>(unitOfWork);
                    var _lineItemService = ServiceFactory.Get<ILineItemService>(unitOfWork);
                    var _doctypeService = ServiceFactory.Get<IDoctypeService>(unitOfWork);

                    var tableStructure = _lineItemService.GetTable(table.TableId);
                    var distributeOutputMappingGroup = new DistributeOutputMappingGroup();

                    int doctypeId = document.GetDoctypeId();
                    var doctype = doctypeId > 0 ? _doctypeService.GetDoctype(doctypeId) : null;

                    foreach (LookupCheckResult checkResult in rules)
                    {
                        LookupRule rule = checkResult.Rule;
                        bool hasMultipleOutputGroups = rule.HasMultipleOutputGroups;
                        var currentRows = new List<LineItemDataRow>();

                        OutputMappingGroup[] currentOutputMappingGroup = rule.OutputMappingGroups.ToArray();
                        currentRows.Add(row);

                        LineItemDataRow originalRow = null;

                        if (hasMultipleOutputGroups)
                        {
                            originalRow = row.Copy(false);
                            // The output groups are distributed against a total of 1.0 before any
                            // row is scaled, and SplitRow then multiplies each group's row by that
                            // group's SplitDistribution.
                            distributeOutputMappingGroup.DistributeToTotalSum(rule.OutputMappingGroups, 1.0M);

                            for (int i = 1; i < currentOutputMappingGroup.Length; i++)
                            {
                                var copiedRow = row.Copy(true);
                                currentRows.Add(copiedRow);
                                table.Rows.InsertAt(copiedRow, row.Index);
                            }

                            // Counts as a change even if no mapping writes later, because the
                            // table gained rows.
                            changed = true;
                        }

                        for (int index = 0; index < currentOutputMappingGroup.Length; index++)
                        {
                            var outputMappingGroup = currentOutputMappingGroup[index];
                            LineItemDataRow currentRow = currentRows[index];
                               
                            if (hasMultipleOutputGroups)
                            {
                                SplitRow(tableStructure, outputMappingGroup, currentRow, doctype);
                            }

                            bool filledByMapping = FillByMapping(currentRow, document, table, outPutForHeaderFields, overlapping, newlyCreatedCells, _valueService, tableStructure, outputMappingGroup, checkResult, _fieldService, rule.Id);
                            if (filledByMapping)
                                changed = true;
                        }

                        if (originalRow != null)
                        {
                            if (hasMultipleOutputGroups)
                            {
                                // Compares the pre-split snapshot with the split rows so that the
                                // summed amounts match the original value.
                                SolveRowDiffs(tableStructure, originalRow, currentRows);
                            }

                            originalRow.Detach();
                        }
                    }

                    // The list holds every cell FillByMapping wrote in this call, possibly the
                    // same cell more than once. Duplicate alternatives are removed first. Example:
                    // two rules writing "A" and "B" to one cell leave two alternatives, which is a
                    // conflict, while "A" twice is not.
                    foreach (var cell in newlyCreatedCells)
                    {
                        cell.Alternatives = cell.Alternatives.Distinct().ToList();
                        if (cell.Alternatives.Count > 1)
                        {
                            if (throwExceptionOnConflict)
                                throw new ConflictsFoundException();

                            cell.Validity = ValidityContainer.UnsafeByLookup;
                        }
                    }

                    unitOfWork.Commit();
                }
            }

            return changed;
        }

        /// <summary>
        /// Rounding correction after a split, used only for SplitThrough columns and for
        /// ByGroupingCriteria columns usable in calculations. The split rows' decimal values are
        /// subtracted from the original value, and a remainder of at least 0.01 in absolute value
        /// is added to the first row, written with two decimals. Example: 100.00 split as 33.33
        /// three times leaves 0.01, so the first row becomes 33.34. That first row is the original
        /// row object.
        /// </summary>
        private void SolveRowDiffs(LineItemTable tableStructure, LineItemDataRow originalRow, List<LineItemDataRow> listOfRowsToFill)
        {
            if(listOfRowsToFill.Count <= 1)
                return;

            foreach (LineItemDataCell cell in originalRow)
            {
                Learning.Domain.Entities.Recognition.Field column = tableStructure.GetColumn(cell.FieldName);

                if (column == null)
                {
                    continue;
                }

                if (column.GroupingAction != GroupingAction.SplitThrough && !(column.GroupingAction == GroupingAction.ByGroupingCriteria && column.CanBeUsedForCalculation()))
                {
                    continue;
                }

                var currentCell = originalRow[column.Name];

                if (currentCell == null)
                {
                    continue;
                }

                decimal? originalValue = currentCell.InternalValue as decimal?;

                if (!originalValue.HasValue)
                {
                    continue;
                }

                var result = originalValue.Value;

                foreach (var targetRow in listOfRowsToFill)
                {
                    var targetCell = targetRow[column.Name];
                    var val = targetCell?.InternalValue;
                    if (val is decimal newValue)
                        result -= newValue;
                }

                if (Math.Abs(result) >= 0.01M) //manipuliere die erste Zeile, damit ein konsistenter Wert in der Tabelle vorliegt
                {
                    var firstOrDefault = listOfRowsToFill.FirstOrDefault();
                    var targetColumn = firstOrDefault[column.Name];
                    var val = targetColumn.InternalValue;
                    if (val is decimal newValue)
                    {
                        var resultTo = newValue + result;
                        var resultText = resultTo.ToString("0.00");

                        targetColumn.Set(resultText, resultTo);
                    }
                }
            }
        }

        /// <summary>
        /// Multiplies every decimal cell of the qualifying columns by the group's SplitDistribution
        /// and rewrites its text through the column formatter for the doctype. Example: 200 with a
        /// split of 0.25 becomes 50. Cells with no decimal value are left as they are.
        /// </summary>
        private static void SplitRow(LineItemTable tableStructure, OutputMappingGroup outputMappingGroup, LineItemDataRow currentRow, Doctype doctype)
        {
            var splitDistribution = outputMappingGroup.SplitDistribution;

            foreach (LineItemDataCell cell in currentRow)
            {
                Learning.Domain.Entities.Recognition.Field column = tableStructure.GetColumn(cell.FieldName);

                if (column == null)
                {
                    continue;
                }

                if (column.GroupingAction != GroupingAction.SplitThrough && !(column.GroupingAction == GroupingAction.ByGroupingCriteria && column.CanBeUsedForCalculation()))
                {
                    continue;
                }

                var currentCell = currentRow[column.Name];

                object val = currentCell?.InternalValue;
                if (val is decimal decimalValue)
                {
                    var newValue = decimalValue * splitDistribution;
                    var newTextValue = ColumnFormatterService.GetFormattedTextForColumn(column, newValue, doctype);
                    currentCell.Set(newTextValue, newValue);
                }
            }
        }

        /// <summary>
        /// Writes the active mappings of one output group into a row and returns true if any cell
        /// was set. Outputs that are not columns of the table are passed back through
        /// outPutForHeaderFields instead of being written.
        /// </summary>
        private bool FillByMapping(LineItemDataRow row, RecognitionDocument document, LineItemDataTable table, List<LookupCheckResult> outPutForHeaderFields, bool overlapping, List<LineItemDataCell> cells, IValueService valueService, LineItemTable tableStructure, OutputMappingGroup outputMappingGroup, LookupCheckResult checkResult, IFieldService fieldService, int currentLookupRuleId = 0)
        {
            var changed = false;

            OutputMapping[] activeMappings = outputMappingGroup.OutputMappings.Where(outputMapping => outputMapping.FieldId is > 0 && outputMapping.IsActive).ToArray();

            if (activeMappings.Length == 0)
                return false;

            List<Learning.Domain.Entities.Recognition.Field> fields = tableStructure.GetFields();

            foreach (OutputMapping outputMapping in activeMappings)
            {
                Learning.Domain.Entities.Recognition.Field field = fields.FirstOrDefault(x => x.Id == outputMapping.FieldId.Value);

                // The result is queued once for the header path even if several of its fields are
                // missing from the table.
                if (field == null)
                {
                    if(!outPutForHeaderFields.Contains(checkResult)) outPutForHeaderFields.Add(checkResult);
                        
                    _log.WarnFormatOrConsole($"Feld {outputMapping.FieldId} existiert nicht in der Tabelle {tableStructure.InternalName}");
                    continue;
                }

                var name = field.Name;
                var displayName = field.DisplayName;

                // A missing column is added to the data table before the cell is created, using
                // the field's name, internal name, type names and id.
                if (table.Columns[name] == null)
                {
                    table.Columns.Add(name, field.InternalName, field.FieldTypes.Select(x => x.InternalName), field.Id);
                }

                LineItemDataCell cell = row[name];
                if (cell == null)
                {
                    row.AddDataCell(name, "", null);
                    cell = row[name];
                }
                else
                {
                    // Cells changed by a user are never overwritten. Cells from an earlier rule
                    // carry DatabaseColumn, because UpdateStatus sets that source, and they are
                    // overwritten after a warning.
                    if (cell.RecognitionSource == RecognitionSource.ChangedByUser)
                    {
                        _log.InfoFormatOrConsole("Diese Zelle {0} ist bereits mit {1} durch eine sichere Quelle befüllt!", displayName, cell.Text);
                        continue; //bereits durch User bearbeitet
                    }
                    
                    if(cell.RecognitionSource == RecognitionSource.DatabaseColumn)
                        _log.WarnFormatOrConsole("Diese Zelle {0} ist bereits mit {1} durch eine WENN-DANN-REGEL befüllt!", displayName, cell.Text);
                }

                // With overlapping set, only empty cells are filled and any cell with text is
                // kept.
                if (overlapping)
                {
                    if (!string.IsNullOrWhiteSpace(cell.Text))
                    {
                        _log.DebugFormat("Diese Zelle {0} ist bereits mit {1} durch eine andere Regel befüllt!", displayName, cell.Text);
                        continue;
                    }
                    
                    _log.DebugFormat("Zelle {0} ist noch leer und kann befüllt werden!", displayName);
                }

                cell.LookupViewResult = checkResult.LookupViewResultForCompletion;

                // The output text is resolved to an internal value for the document's client. For
                // value-list fields this is expected to be an IValueRow.
                object value = valueService.GetInternalValue(field, outputMapping.OutputValue, document.ClientId);

                var valueRow = value as IValueRow;
                string text = outputMapping.OutputValue;

                // For value-list fields: a found value row supplies the display text and returns a
                // rule marked ActiveWithoutConnection to Active. Non-empty output that is missing
                // from a non-grouped list is logged, cleared and marks the rule
                // ActiveWithoutConnection. Status changes are saved through UpdateRule. While the
                // rule is marked, the mapping is skipped.
                if (field.IsValueList)
                {
                    var ruleChanged = false;
                    LookupRule currentRule = checkResult.Rule;

                    if (valueRow != null)
                    {
                        text = valueRow.DisplayValue;
                            
                        if (currentRule.Status == RuleStatus.ActiveWithoutConnection)
                        {
                            currentRule.Status = RuleStatus.Active;
                            ruleChanged = true;
                        }
                    }
                    else
                    {
                        IValueListService valueListService = Kernel.Instance.Get<IValueListService>();
                        // Requires at least one value list on the field, because First throws on
                        // an empty list.
                        IValueList valueListItem = valueListService.GetValueList(field.ValueLists.First().Id);

                        if (!valueListItem.IsGroupedValueList && !string.IsNullOrWhiteSpace(text))
                        {
                            _log.ErrorFormat("'{0}' can't converted for {1}", outputMapping.OutputValue, field.DisplayName);
                            this._logService.WriteLog(document.DocumentContainer as DocumentContainer, TranslationKeys.Ausgabewert_nicht_in_Werteliste, "Error", new[] { currentLookupRuleId.ToString(), currentLookupTableInternalName, outputMapping.OutputValue, field.InternalName }, "EU", ResolveAction.EU_Regel_ueberpruefen);
                            text = null;
                            value = null;
                            
                            if (currentRule.Status == RuleStatus.Active)
                            {
                                currentRule.Status = RuleStatus.ActiveWithoutConnection;
                                ruleChanged = true;
                            }
                        }
                    }

                    if (ruleChanged)
                    {
                        var lookupRuleService = Kernel.Instance.Get<ILookupRuleService>();

                        lookupRuleService.UpdateRule(currentRule);
                    }

                    if (currentRule.Status == RuleStatus.ActiveWithoutConnection)
                    {
                        continue;
                    }
                }

                // A TaxRateKey output also sets the TaxRate column from the value row's decimal,
                // written with two decimals. Example: 19 gives "19.00". Without a decimal the cell
                // gets empty text and a null value.
                if (field.InternalName == "TaxRateKey")
                {
                    LineItemDataColumn columnStructure = table.GetColumnByInternalNameOrName("TaxRate");
                    if (columnStructure != null)
                    {
                        LineItemDataCell taxRateCell = row.GetOrCreateCell(columnStructure.ColumnName);
                        decimal? setValue = valueRow?.DecimalValue;
                        
                        if(valueRow == null && value != null)
                            _log.Error("InternalValue ist keine ValueRow!");
                        
                        string text1 = setValue.HasValue ? setValue.Value.ToString("0.00") : string.Empty;
                        taxRateCell.Set(text1, setValue);
                    }
                    else
                    {
                        _log.WarnFormat("Keine TaxRate Spalte vorhanden!");
                    }
                }

                // Checked before the cell is cleared. If neither the text nor the value matches
                // the old content, the cell no longer points at a document area, so its page is
                // set to 1 and its region to empty.
                var isEqual = cell.Text == text || cell.InternalValue == value;

                cell.ClearData();
                cell.InternalValue = value;
                cell.Text = text;
                cell.Alternatives ??= new List<string>();
                // Every raw output value written to the cell is kept as an alternative.
                // FillLineItemRow counts the distinct ones to detect conflicts.
                cell.Alternatives.Add(outputMapping.OutputValue);

                if (!isEqual)
                {
                    cell.Page = 1;
                    cell.Region = Rectangle.Empty;
                }

                UpdateStatus(cell);
                changed = true;

                cells.Add(cell);
            }
            return changed;
        }
        /// <summary>
        /// Gathers the outputs of all given results into one RecognitionResult per field id, then
        /// writes each one into the document unless the field already holds a value from a safe
        /// source. Each written text is recorded in changes under both the display name and the
        /// internal name. Returns true if any field was written.
        /// </summary>
        private bool FillFields(List<LookupCheckResult> matchedLookupCheckResults, Dictionary<int, Learning.Domain.Entities.Recognition.Field> fields, RecognitionDocument document, List<int> fieldIdsToIgnore, IDictionary<string, string> changes)
        {
            var changed = false;
            ConcurrentDictionary<int, RecognitionResult> results = new ConcurrentDictionary<int, RecognitionResult>();

            using (var unitOfWork = CreateUnitOfWork())
            {
                var _fieldService = ServiceFactory.Get<IFieldService>(unitOfWork);
                var _valueService = ServiceFactory.Get<IValueService>(unitOfWork);

                foreach (LookupCheckResult lookupCheckResult in matchedLookupCheckResults)
                {
                    SetValueByOutput(document, _valueService, lookupCheckResult, lookupCheckResult.Rule, results, _fieldService, fieldIdsToIgnore);
                }

                if (results.Count > 0)
                {
                    foreach (RecognitionResult recognitionResult in results.Values)
                    {
                        // Uses the preloaded field entity when the field belongs to the table.
                        // Otherwise the field is loaded, for example for hierarchy fields added by
                        // SetCompanyOrganizationvalreZaValues.
                        Learning.Domain.Entities.Recognition.Field field = fields.ContainsKey(recognitionResult.FieldId) ? fields[recognitionResult.FieldId] : _fieldService.GetField(recognitionResult.FieldId);
                        if (field == null)
                        {
                            continue;
                        }

                        RecognitionResult existingResult = document.GetFinalResult(field);
                        if (existingResult is { HasValue: true } && existingResult.RecognitionSource.IsSafe())
                        {
                            WriteLog(document, "The Field {0} is already filled with {1} by {2}", new[] { existingResult.InternalNameOfField, existingResult.Text, existingResult.RecognitionSource.ToString() }, "Debug");
                            continue;
                        }

                        // Results from rules with several output groups carry one clone per group,
                        // and RefreshByMultipleValues builds the final value from them.
                        if (recognitionResult.MultipleValues.Any())
                        {
                            recognitionResult.RefreshByMultipleValues();
                        }

                        recognitionResult.Alternatives = recognitionResult.Alternatives.Distinct().ToList();

                        // Example: two results writing "A" and "B" to the same field leave two
                        // distinct alternatives, which marks the field UnsafeByLookup.
                        if (recognitionResult.Alternatives.Count > 1)
                        {
                            recognitionResult.Validity = ValidityContainer.UnsafeByLookup;
                        }

                        changes[field.DisplayName] = recognitionResult.Text;
                        changes[field.InternalName] = recognitionResult.Text;
                        document.AddFinalResult(field, recognitionResult);
                        // Runs after the result is added, so a CompanyOrganizationvalreZa3 output
                        // can switch the document's client.
                        UpdateClientIdIfRequired(document, field, recognitionResult);
                        changed = true;
                    }
                }

                unitOfWork.Commit();
            }

            return changed;
        }

        /// <summary>
        /// A CompanyOrganizationvalreZa3 output whose value-row key maps to a client id greater
        /// than 0 switches the document to that client. ExternalClientNumber and MandantNo are set
        /// to the key, and results that carry a different positive client id are moved to the new
        /// client. Errors are logged and not rethrown.
        /// </summary>
        private static void UpdateClientIdIfRequired(RecognitionDocument document, Learning.Domain.Entities.Recognition.Field field, RecognitionResult recognitionResult)
        {
            if (field.InternalName == "CompanyOrganizationvalreZa3")
            {
                try
                {
                    var externalClientNumber = recognitionResult.InternalValueRow?.Key;
                    if (!string.IsNullOrWhiteSpace(externalClientNumber))
                    {
                        var clientService = Kernel.Instance.Get<IClientService>();
                        var clientId = clientService.GetIdByExternalNumber(externalClientNumber);
                        if (clientId > 0)
                        {
                            var message = $"Set ClientId to {clientId} by OE3={externalClientNumber} - (Prev-ClientId:{document.ClientId})";
                            _log.InfoFormatOrConsole(message);
                            recognitionResult.ClientId = clientId;
                            document.ClientId = clientId;
                            Kernel.Instance.Get<ILogService>().WriteLog(document, message, "Debug");

                            var clientNumberResult = document.GetFinalResultByInternalName("ExternalClientNumber");
                            if (clientNumberResult != null)
                            {
                                clientNumberResult.Set(externalClientNumber);
                                clientNumberResult.ClientId = clientId;
                                clientNumberResult.RecognitionSource = recognitionResult.RecognitionSource;
                            }

                            var mandantnoResult = document.GetFinalResultByInternalName("MandantNo");
                            if (mandantnoResult != null)
                            {
                                mandantnoResult.Set(externalClientNumber);
                                mandantnoResult.ClientId = clientId;
                                mandantnoResult.RecognitionSource = recognitionResult.RecognitionSource;
                            }

                            //Clientnummer auch in der generischen Sicht anpassen
                            foreach (var result in document.Results.Values)
                            {
                                // Document-level results without a client id of their own, zero or
                                // less, keep it, and only results tied to a different client are
                                // moved.
                                if (result.ClientId <= 0 || result.ClientId == clientId)
                                    continue;

                                result.ClientId = clientId;
                            }

                            //und in der Seitensicht
                            foreach (var page in document.Pages.Values)
                            {
                                // In the page view, ExternalClientNumber and MandantNo entries
                                // also get the new key as text and the triggering result's source.
                                foreach (var pageResult in page.Results.Values)
                                {
                                    foreach (var result in pageResult)
                                    {
                                        if (result.InternalFieldName == "ExternalClientNumber" ||
                                            result.InternalFieldName == "MandantNo")
                                        {
                                            result.Set(externalClientNumber);
                                            result.ClientId = clientId;
                                            result.RecognitionSource = recognitionResult.RecognitionSource;
                                        }
                                        else if (result.ClientId > 0 && result.ClientId != clientId)
                                        {
                                            result.ClientId = clientId;
                                        }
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
        /// Builds the RecognitionResults for one rule's outputs in results, keyed by field id.
        /// Value-list and supplier outputs also update the rule's connection status, and a rule
        /// marked ActiveWithoutConnection writes nothing for the mappings checked after that.
        /// </summary>
        private void SetValueByOutput(RecognitionDocument document, IValueService valueService, LookupCheckResult lookupCheckResult, LookupRule lookupRule, ConcurrentDictionary<int, RecognitionResult> results, IFieldService fieldService, List<int> fieldIdsToIgnore)
        {
            //clear TargetFieldResults
            ICollection<int> fieldIds = lookupRule.GetAffectedFieldIdsInOutput();
            // ClearData(false) is called on results already collected for fields this rule writes,
            // so the rule's output replaces what an earlier rule in the same FillFields call put
            // there.
            foreach (var fieldId in fieldIds)
            {
                if (results.TryGetValue(fieldId, out RecognitionResult valueForField))
                {
                    valueForField.ClearData(false);
                }
            }

            // Counts the output groups in order, starting at 0, and is stored on each group's
            // clone.
            var splitDistributionIndex = 0;
            foreach (OutputMappingGroup outputMappingGroup in lookupRule.OutputMappingGroups)
            {
                // The mappings of one group run in parallel, which is why results is a
                // ConcurrentDictionary. Parallel.ForEach returns only after all of them finish, so
                // the index moves forward once per group.
                Parallel.ForEach(outputMappingGroup.OutputMappings, outputMapping =>
                {
                    if(outputMapping.FieldId is not > 0 || !outputMapping.IsActive)
                        return;
                        
                    Learning.Domain.Entities.Recognition.Field field = fieldService.GetField(outputMapping.FieldId.Value);

                    // Fields listed in the settings' FieldIdsToIgnore get no result from any rule.
                    if (fieldIdsToIgnore.Contains(field.Id))
                    {
                        return;
                    }

                    object value = valueService.GetInternalValue(field, outputMapping.OutputValue, document.ClientId);
                    string text = value?.ToString() ?? "";

                    // noOutput is true when the mapping has non-whitespace output text. The
                    // value-list checks run only then.
                    bool noOutput = !string.IsNullOrWhiteSpace(outputMapping.OutputValue);

                    bool ruleChanged = false;

                    if (field.IsValueList && noOutput)
                    {
                        var valueRow = value as IValueRow;
                        if (valueRow == null)
                        {
                            var valueListService = Kernel.Instance.Get<IValueListService>();

                            var firstValueList = field.ValueLists.FirstOrDefault();
                            // A value-list field with no value list attached is logged and the
                            // mapping is dropped.
                            if (firstValueList == null)
                            {
                                _log.ErrorFormatOrConsole("ValueList on " + field.InternalName + " is missing!");
                                return;
                            }

                            var valueListItem = valueListService.GetValueList(firstValueList.Id);
                            if (!valueListItem.IsGroupedValueList)
                            {
                                _log.ErrorFormat("'{0}' can't converted for {1}", outputMapping.OutputValue, field.DisplayName);
                                this._logService.WriteLog(document.DocumentContainer as DocumentContainer, TranslationKeys.Ausgabewert_nicht_in_Werteliste, "Error", new[] { lookupRule.Id.ToString(), currentLookupTableInternalName, outputMapping.OutputValue, field.InternalName }, "EU", ResolveAction.EU_Regel_ueberpruefen);
                                text = null;
                                value = null;

                                if (lookupRule.Status == RuleStatus.Active)
                                {
                                    lookupRule.Status = RuleStatus.ActiveWithoutConnection;
                                    ruleChanged = true;
                                }
                            }
                        }
                        else
                        {
                            text = valueRow.DisplayValue;

                            // A company organization field also fills the related hierarchy fields
                            // in results.
                            if (field.IsCompanyOrganizationvalreZaField())
                                SetCompanyOrganizationvalreZaValues(valueRow, document, results, field);

                            if (lookupRule.Status == RuleStatus.ActiveWithoutConnection)
                            {
                                lookupRule.Status = RuleStatus.Active;
                                ruleChanged = true;
                            }
                        }
                    }
                    else if (field.InternalName == "SupplierRefId")
                    {
                        try
                        {
                            var supplierService = Kernel.Instance.Get<ISupplierService>();
                            Supplier supplierRefWithNumber = supplierService.GetSupplier(outputMapping.OutputValue, document.ClientId, AddressType.Sender);
                            if (supplierRefWithNumber == null || supplierRefWithNumber.Deleted)
                            {
                                if (lookupRule.Status == RuleStatus.Active)
                                {
                                    lookupRule.Status = RuleStatus.ActiveWithoutConnection;
                                    ruleChanged = true;
                                }
                            }
                            else
                            {
                                if (lookupRule.Status == RuleStatus.ActiveWithoutConnection)
                                {
                                    lookupRule.Status = RuleStatus.Active;
                                    ruleChanged = true;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            _log.Error(e);
                        }
                    }

                    if (ruleChanged)
                    {
                        var lookupRuleService = Kernel.Instance.Get<ILookupRuleService>();

                        lookupRuleService.UpdateRule(lookupRule);
                    }

                    if (lookupRule.Status == RuleStatus.ActiveWithoutConnection)
                        return;

                    // TryAdd lets two threads add the same key without failing. The indexer then
                    // reads whichever entry was stored.
                    if (!results.ContainsKey(outputMapping.FieldId.Value))
                    {
                        results.TryAdd(outputMapping.FieldId.Value, new RecognitionResult { FieldId = outputMapping.FieldId.Value });
                    }

                    RecognitionResult result = results[outputMapping.FieldId.Value];

                    result.FieldName = field.Name;
                    result.InternalNameOfField = field.InternalName;
                    result.FieldId = outputMapping.FieldId.Value;
                    result.ClientId = document.ClientId;
                    result.ProfileId = document.ProfileId;

                    result.LookupViewResult = lookupCheckResult.LookupViewResultForCompletion;
                    result.InternalValue = value;
                    result.Text = text;
                    result.Alternatives.Add(outputMapping.OutputValue);

                    // UpdateStatus sets page 1 and an empty region. The block below replaces these
                    // with the location of the first matched OCR item of the first input that has
                    // an OCR item, or else with that input's own OCR item.
                    UpdateStatus(result);

                    _log.InfoFormatOrConsole("Write Lookupvalue: {0} = {1}", field.Name, result.Text);

                    if (result.LookupViewResult != null)
                    {
                        try
                        {
                            var checkInput = result.LookupViewResult.Inputs.FirstOrDefault(x => x.OcrItem != null);
                            if (checkInput != null)
                            {
                                if(checkInput.MatchedOcrItems.Any())
                                {
                                    OcrItem foundOcrItem = checkInput.MatchedOcrItems.First();
                                    result.Page = foundOcrItem.Page;
                                    result.Region = foundOcrItem.Region;
                                }
                                else
                                {
                                    OcrItem ocrItem = checkInput.OcrItem;
                                    result.Page = ocrItem.Page;
                                    result.Region = ocrItem.Region;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            _log.Error(e);
                        }
                    }

                    // For rules with several output groups a clone without alternatives records
                    // this group's split and index. FillFields later rebuilds the result from
                    // these clones.
                    if (lookupRule.HasMultipleOutputGroups)
                    {
                        var clonedRecognitionResult = result.CloneWithoutAlternatives();
                        clonedRecognitionResult.SplitDistribution = outputMappingGroup.SplitDistribution;
                        clonedRecognitionResult.SplitDistributionIndex = splitDistributionIndex;

                        result.MultipleValues.Add(clonedRecognitionResult);
                    }
                });

                splitDistributionIndex++;
            }
        }

        /// <summary>
        /// Collects the hierarchy values the document already holds and asks the company
        /// organization service which hierarchy values follow from valueRow. Each value is looked
        /// up by key in its field's first value list. Found rows are written into
        /// recognitionResults, and values not found are skipped.
        /// </summary>
        private static void SetCompanyOrganizationvalreZaValues(IValueRow valueRow, RecognitionDocument document,
            ConcurrentDictionary<int, RecognitionResult> recognitionResults, Learning.Domain.Entities.Recognition.Field lookupOutputField)
        {
            var fieldService = Kernel.Instance.Get<IFieldService>();
            IList<Learning.Domain.Entities.Recognition.Field> fieldsFromHierarchie = fieldService.GetCompanyOrganizationvalreZaFields();

            var valuesAlreadyInDocument = new Dictionary<string, IValueRow>();
            foreach (Learning.Domain.Entities.Recognition.Field fieldFromHierarchie in fieldsFromHierarchie)
            {
                var valueRowFromRulesOutput = document.GetFinalValueByInternalName<IValueRow>(fieldFromHierarchie.InternalName);

                if (valueRowFromRulesOutput != null)
                {
                    valuesAlreadyInDocument.Add(fieldFromHierarchie.InternalName, valueRowFromRulesOutput);
                }
            }

            var companyOrganizationvalreZaService = Kernel.Instance.Get<ICompanyOrganizationvalreZaService>();
            var calculatedValues = companyOrganizationvalreZaService.CreateValuesToSetForInsertion(valueRow, valuesAlreadyInDocument);
            
            var valueListService = Kernel.Instance.Get<IValueListService>();
            foreach (var valueToSet in calculatedValues)
            {
                // Single throws unless exactly one hierarchy field has the computed key as its
                // internal name.
                var field = fieldsFromHierarchie.Single(x => x.InternalName == valueToSet.Key);
                var databaseSearchCache = valueListService.CreateDatabaseSearchCache(field.ValueLists[0], false);

                // isFiltered is true when the field ignores the client filter or when the
                // document's client is ValbeNorlientId. It is passed to GetEntryByKey as is.
                bool isFiltered = field.IgnoreClientFilter || document.ClientId == Client.ValbeNorlientId;
                var foundValueRowForInsertion = databaseSearchCache.GetEntryByKey(valueToSet.Value, document.ClientId, null, isFiltered);
                if (foundValueRowForInsertion != null)
                {
                    // Reuses and clears a result already collected for this field, or creates a
                    // new one, then stores it back under the field id.
                    var result = recognitionResults.ContainsKey(field.Id) ? recognitionResults[field.Id] : new RecognitionResult();
                    result.ClearData(false);
                    result.FieldId = field.Id;
                    result.FieldName = field.Name;
                    result.InternalFieldName = field.InternalName;
                    result.ClientId = document.ClientId;
                    result.ProfileId = document.ProfileId;
                    result.Set(foundValueRowForInsertion);
                    UpdateStatus(result);
                    recognitionResults[field.Id] = result;
                }
            }
        }

        /// <summary>
        /// Validity follows from the text. Text that either mapper accepts as OK becomes
        /// SafeByLookup, text recognized as not OK becomes WrongByLookup, and any other text keeps
        /// a validity that is already safe and otherwise gets UnsafeByLookup. Every call sets the
        /// source to DatabaseColumn, the page to 1 and the region to empty.
        /// </summary>
        private static void UpdateStatus(IRecognitionResult recognitionResult)
        {
            var text = recognitionResult.Text;
            if (InternalNameSimpleCheckStatusMapper.IsOK(text) == true || InternalNameCheckStatusMapper.IsOK(text) == true)
            {
                recognitionResult.Validity = ValidityContainer.SafeByLookup;
            }
            else if (InternalNameSimpleCheckStatusMapper.IsNOK(text) == true || InternalNameCheckStatusMapper.IsNOK(text) == true)
            {
                recognitionResult.Validity = ValidityContainer.WrongByLookup;
            }
            else
            {
                if (!recognitionResult.Validity.IsSafe())
                {
                    recognitionResult.Validity = ValidityContainer.UnsafeByLookup;
                }
            }

            recognitionResult.RecognitionSource = RecognitionSource.DatabaseColumn;
            recognitionResult.Page = 1;
            recognitionResult.Region = Rectangle.Empty;
        }

        /// <summary>
        /// Rebuilds all per-table data when not yet initialized, when forced, or when rules changed
        /// in the database. The database is queried only when already initialized and not forced,
        /// because the checks short-circuit. Each rebuild also resets the kept processing data.
        /// </summary>
        private void Initialize(LookupRecognitionSettings lookupRecognitionSettings, bool force = false)
        {
            lock (_lock)
            {
                if (!_initialized || force || MustInitializeByChangesInDatabase())
                {
                    AllLookupCheckResults = new List<LookupCheckResultWrapper>();
                    ConditionResults = new Dictionary<string, bool>();
                    try
                    {
                        var swTotal = new Stopwatch();
                        swTotal.Start();

                        // Taken before loading, so a rule change saved while the rebuild runs
                        // still triggers a rebuild on a later call.
                        _lastLookupInitialization = DateTime.Now;

                        using (var unitOfWork = CreateUnitOfWork())
                        {
                            var _tableService = ServiceFactory.Get<ILookupTableService>(unitOfWork);
                            var _lineItemService = ServiceFactory.Get<ILineItemService>(unitOfWork);
                            var _lookupRuleService = ServiceFactory.Get<ILookupRuleService>(unitOfWork);
                            var tables = _tableService.GetLookupTables().Where(x => x.IsActive);
                            // Fresh dictionaries replace the old ones. References taken through
                            // RecognitionProcessorsByLookupTable before now keep the old
                            // processors.
                            _lookupTableByConditionFields = new Dictionary<int, List<LookupTable>>();
                            _recognitionProcessorsByLookupTable = new Dictionary<int, LookupRecognitionProcessor>();
                            _lineItemTablesByLookupTable = new Dictionary<int, List<int>>();
                            var lineItemTables = _lineItemService.GetTables();
                            foreach (LookupTable table in tables)
                            {
                                _log.InfoFormat("Initialize {0}", table.DisplayName);
                                _lineItemTablesByLookupTable.Add(table.Id, new List<int>());
                                
                                foreach (Learning.Domain.Entities.Recognition.FieldForLookup lookupTableField in table.Fields)
                                {
                                    if (!_lookupTableByConditionFields.ContainsKey(lookupTableField.Id))
                                    {
                                        _lookupTableByConditionFields.Add(lookupTableField.Id, new List<LookupTable>());
                                    }

                                    _lookupTableByConditionFields[lookupTableField.Id].Add(table);
                                }

                                foreach (Learning.Domain.Entities.Recognition.FieldForLookup lookupTableField in table.VirtualFields)
                                {
                                    foreach (LineItemTable lineItemTable in lineItemTables)
                                    {
                                        if (_lineItemService.IsAttachedToTable(lookupTableField, lineItemTable))
                                        {
                                            _lineItemTablesByLookupTable[table.Id].Add(lineItemTable.Id);
                                        }
                                    }
                                }

                                // Rules are passed to the processor without filtering by IsActive,
                                // while the per-table overload checks only active rules.
                                List<LookupRule> rules = _lookupRuleService.GetLookupRulesForLookupTable(table, lookupRecognitionSettings.ReloadCache);

                                var recognitionProcessor = new LookupRecognitionProcessor();
                                recognitionProcessor.Initialize(rules, table);
                                _recognitionProcessorsByLookupTable.Add(table.Id, recognitionProcessor);
                            }
                            
                            _initialized = true;

                            unitOfWork.Commit();
                        }

                        swTotal.Stop();

                        if (_log.IsInfoEnabled)
                        {
                            string message = "Initialize LookupRecognitionService in " + HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(swTotal.Elapsed);
                            _log.InfoFormatOrConsole(message);
                            DebugCTTools.WriteLine4Debug(message, true);
                        }
                    }
                    catch (Exception e)
                    {
                        // Resetting the time makes the next database check ask for a rebuild
                        // again. The exception is rethrown, and the per-table overload's handler
                        // logs it.
                        _lastLookupInitialization = DateTime.MinValue;
                        _log.Error(e);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuild is needed when the newest lookup change date in the database is later than the
        /// start of the last rebuild. Example: a rule saved after the last rebuild started triggers
        /// a new rebuild on the next call.
        /// </summary>
        private bool MustInitializeByChangesInDatabase()
        {
            var _ruleService = Kernel.Instance.Get<ILookupRuleService>();
            var maxDateInDb = _ruleService.GetMaxDateForLookups();

            var mustInitializeByChangesInDatabase = maxDateInDb > _lastLookupInitialization;

            if (mustInitializeByChangesInDatabase)
            {
                DebugCTTools.WriteLine4Debug(string.Format("Lookups has Changed! {0} vs {1}", maxDateInDb, _lastLookupInitialization), true);
            }

            return mustInitializeByChangesInDatabase;
        }

        /// <summary>
        /// Writes the message without placeholder parameters.
        /// </summary>
        private void WriteLog(RecognitionDocument recognitionDocument, string message, string logtype = "Info")
        {
            WriteLog(recognitionDocument, message, null, logtype);
        }

        /// <summary>
        /// Writes nothing without a document. Otherwise the entry gets the archive id, the
        /// document's barcode, the log type, the current user name and a station name derived from
        /// the document's mode. messageParameter fills the placeholders of message, which is often
        /// a translation key.
        /// </summary>
        private void WriteLog(RecognitionDocument recognitionDocument, string message, string[] messageParameter, string logtype = "Info")
        {
            if (recognitionDocument == null)
                return;


            var barcode = recognitionDocument.GetBarcode();

            if (_logService != null)
            {
                string stationName = Learning.Core.IServices.Log.LogServiceStationNames.GetStationNameByManagerMode(recognitionDocument.Mode);
                _logService.Insert(recognitionDocument.ArchiveId, message, barcode, logtype, EnvironmentTools.UserName, stationName, messageParameter);
            }
        }
    }
}
