/*
 * Matches the values of a recognized document against lookup rules and returns the rules whose
 * active conditions are all satisfied, each with its output mappings. The public Initialize must
 * run before RunCheck. It groups every active non-custom condition into a ConditionContainer keyed
 * by field id and every custom condition into a container keyed by implementation and check value.
 * It also counts the active conditions per rule and collects the table and doctype field ids that
 * a run needs. RunCheck then feeds header results, null defaults, line-item cells and custom
 * checks into those containers and collects each hit in a dictionary keyed by condition id.
 * GetLookupCheckResults merges the hits into per-rule candidates, keeps only the complete ones,
 * and FillOutputOfLookupCheckResults attaches the output mappings.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureIntelligence.Services.CustomSettings.Conditions;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Lookup;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.CaptureIntelligence;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.Services.Lookups.Checks;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Workflow.Core;
using Ninject;


namespace valreza.Learning.Core.Services.Lookups
{
  /// <summary>
  /// State built by the public Initialize lives in instance fields and is read by every later
  /// RunCheck call, so one instance serves one lookup table's rule set. The setting read into
  /// _fillMatchedText is static and is shared by all instances.
  /// </summary>
  public class LookupRecognitionProcessor
  {
    private static readonly valreza.AF.Common.Logging.ILog _log =
      valreza.AF.Common.Logging.LogManager.GetLogger(typeof(valreza.Learning.Core.Services.Lookups
        .LookupRecognitionProcessor));

    /// <summary>
    /// Read once when the type is initialized. It gates only the per-table and per-cell debug lines
    /// in RunCheck; the other WriteLine4Debug calls in this class run unconditionally.
    /// </summary>
    private static readonly bool _writeLineForDebug = valreza.CaptureThis.Common.Tools.DebugCTTools
      .EnableWriteLine4Debug;

    /// <summary>
    /// Static, so every instance sees the value last written by the static Initialize. Both
    /// Initialize and RunCheck write it from a profile. When it is true, the fill methods compute
    /// MatchedTexts for hits whose condition has a positive field id.
    /// </summary>
    private static bool _fillMatchedText =
      false;

    /// <summary>
    /// Maps a lookup-table field id to the ids of the line item tables that field is attached to,
    /// for example {7: [2, 3]}. GetTableFields fills it, and the public Initialize replaces it
    /// before each rebuild.
    /// </summary>
    private Dictionary<int, List<int>> _lineItemtableIdsForFields = new Dictionary<int, List<int>>();
    /// <summary>
    /// Loaded lazily and used only by the diagnostic logging in IsCompleteResult, together with
    /// _senderGroupField.
    /// </summary>
    private valreza.Learning.Domain.Entities.Recognition.Field _senderField;

    private valreza.Learning.Domain.Entities.Recognition.Field _senderGroupField;

    /// <summary>
    /// The key is the field id of a non-custom condition, and the value holds that field's
    /// conditions from all rules. The keys decide which header results and table columns are
    /// checked at all. The parallel loops in RunCheck read it concurrently, while only Initialize
    /// adds to it.
    /// </summary>
    private ConcurrentDictionary<int, ConditionContainer> _conditionContainersGroupedByField =
      new ConcurrentDictionary<int, ConditionContainer>();


    /// <summary>
    /// The key joins the custom implementation and the check value, so conditions that share both
    /// also share one container. Two conditions with the same implementation but check values 1 and
    /// 2 get separate containers and separate ConditionResults keys.
    /// </summary>
    private readonly Dictionary<string, ConditionContainerForCustomCheck> _customCheckTypesFromConditions =
      new Dictionary<string, ConditionContainerForCustomCheck>();


    /// <summary>
    /// Replacing the dictionary through this setter has no effect on a later Initialize call, which
    /// creates a new dictionary.
    /// </summary>
    public System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>> LineItemtableIdsForFields
    {
      get => _lineItemtableIdsForFields;

      set => _lineItemtableIdsForFields = value;
    }

    /// <summary>
    /// Holds the distinct ids of the line item tables that have at least one field of the lookup
    /// table attached. GetTableFields builds it during Initialize.
    /// </summary>
    public System.Collections.Generic.List<int> TableIds { get; set; }

    /// <summary>
    /// Holds the lookup-table fields that occur on any doctype or among the doctype fields. Only
    /// these fields get synthetic empty results or null-value checks when no recognition result
    /// exists.
    /// </summary>
    public System.Collections.Generic.List<int> AllFieldIdsOnDoctype { get; set; }

    /// <summary>
    /// The parallel header and table loops in RunCheck read this dictionary concurrently and never
    /// modify it.
    /// </summary>
    public System.Collections.Concurrent.ConcurrentDictionary<int, ConditionContainer>
      ConditionContainersGroupedByField
    {
      get => _conditionContainersGroupedByField;

      set => _conditionContainersGroupedByField = value;
    }

    /// <summary>
    /// RunCheck resets it after its early return. It is filled only when KeepRuleProcessingData is
    /// set, with one wrapper per collected input, and each wrapper records the rule, an input count
    /// of one and the rule's expected condition count.
    /// </summary>
    public System.Collections.Generic.List<valreza.Learning.Domain.Entities.Lookup.LookupCheckResultWrapper>
      AllLookupCheckResults { get; set; }

    /// <summary>
    /// The key is a field's internal name (or its name when that is empty) or a custom-check key.
    /// The value is true once any condition on it produced a hit; a later miss under the same key
    /// never turns a true back to false.
    /// </summary>
    public System.Collections.Generic.IDictionary<string, bool> ConditionResults { get; set; }

    /// <summary>
    /// Copies two profile settings into static state. Without a profile it uses the default
    /// profile, which is what the public Initialize does; RunCheck then calls it again with the
    /// document's profile, so that profile's values apply for the run.
    /// </summary>
    private static void Initialize(valreza.Learning.Domain.Entities.Profiles.Profile profile = null)
    {
      if (profile == null)
      {
        var profileService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.IProfileService>();
        profile = profileService.GetDefaultProfile();
      }

      // StringCheck keeps this flag statically, so the value affects every StringCheck in the
      // process and not only this processor.
      bool disableRemoveSpecialChars = profile.GetCustomSettingValue<bool>(
        valreza.CaptureThis.Common.Profiles.ProfileCustomSettingConstants.Lookups_DisableRemoveSpecialChars);

      valreza.Learning.Core.Services.Lookups.Checks.StringCheck.DisableRemoveSpecialChars =
        disableRemoveSpecialChars;

      const string key = "Lookups_FillMatchedText";
      // This default applies only when the profile has no value for the setting, so matched texts
      // are filled by default in recognition or statistic executables.
      var defaultValue = valreza.CaptureThis.Common.Tools.ApplicationExecutableHelper.IsRecognitionOrStatistic;
      bool value = profile.GetCustomSettingValue<bool>(key, defaultValue);

      _fillMatchedText = value;
    }

    /// <summary>
    /// Rebuilds the expected counts, table ids and doctype field ids. The two condition container
    /// dictionaries are never cleared, so a repeated call adds the same conditions again to the
    /// existing containers. Any rule condition without an active flag is ignored entirely.
    /// </summary>
    public void Initialize(
      System.Collections.Generic.List<valreza.Learning.Domain.Entities.Lookup.LookupRule> rules,
      valreza.Learning.Domain.Entities.Lookup.LookupTable table)
    {
      var initializeStopWatch = Stopwatch.StartNew();

      // Loads the default-profile settings so that StringCheck and _fillMatchedText are set before
      // any algorithm is initialized below.
      Initialize();

      _lineItemtableIdsForFields = new Dictionary<int, List<int>>();

      TableIds = new List<int>();

      // This call must come after TableIds is reset, because GetTableFields appends to TableIds
      // and to _lineItemtableIdsForFields.
      FillColumnFieldsForLineItemTable(table,
        valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.ILineItemService>());

      _expectedConditionCountPerRuleToMatch = new Dictionary<int, int>();

      CollectAllFieldIdsFromDoctype(table);

      // Inactive rules are skipped and get no entry in the expected counts. Their conditions never
      // enter a container, so no hit can refer to them later.
      foreach (var lookupRule in rules)
      {
        if (!lookupRule.IsActive)
        {
          continue;
        }

        // Add throws on a duplicate key, so two active rules with the same Id make the whole
        // Initialize fail.
        _expectedConditionCountPerRuleToMatch.Add(lookupRule.Id, 0);

        foreach (var ruleCondition in lookupRule.RuleConditions)
        {
          if (!ruleCondition.IsActive)
          {
            continue;
          }

          // Counts every active condition, custom ones included. For example, a rule with three
          // active conditions and one inactive one expects exactly three inputs before
          // IsCompleteResult accepts it.
          _expectedConditionCountPerRuleToMatch[lookupRule.Id] += 1;

          if (ruleCondition.CheckType != valreza.CaptureThis.Common.Lookup.CheckType.Custom)
          {
            if (!ruleCondition.FieldId.HasValue)
            {
              // Any active non-custom condition without a field id aborts the whole
              // initialization. The containers filled before this point keep their conditions.
              throw new OperationCanceledException("FieldId not set!");
            }

            if (!_conditionContainersGroupedByField.ContainsKey(ruleCondition.FieldId.Value))
            {
              _conditionContainersGroupedByField.TryAdd(ruleCondition.FieldId.Value,
                new ConditionContainer()
                {
                  FieldId = ruleCondition.FieldId.Value
                });
            }

            // The container exists at this point whether it was just added or added for an earlier
            // condition, so the indexer cannot miss.
            var container = _conditionContainersGroupedByField[ruleCondition.FieldId.Value];
            container.AddCondition(ruleCondition, lookupRule);
          }
          else if (ruleCondition.CheckType == valreza.CaptureThis.Common.Lookup.CheckType.Custom)
          {
            // For example, an implementation X with check value 5 gives the key X[CheckVal5].
            var conditionKey = string.Concat(ruleCondition.CustomSettingImpl, "[CheckVal",
              ruleCondition.CheckValue, "]");

            if (!_customCheckTypesFromConditions.ContainsKey(conditionKey))
            {
              _customCheckTypesFromConditions.Add(conditionKey,
                new ConditionContainerForCustomCheck(ruleCondition.CustomSettingImpl));
            }

            var container = _customCheckTypesFromConditions[conditionKey];
            container.AddCondition(ruleCondition, lookupRule);
          }
        }
      }


      // Each field algorithm is initialized once, after all its conditions are added. Custom-check
      // algorithms are not initialized here; RunCheck initializes them on every run just before
      // use.
      foreach (var container in _conditionContainersGroupedByField.Values)
      {
        foreach (var checkTypeAlgorithmBase in container.CheckTypeContainers.Values)
        {
          checkTypeAlgorithmBase.CheckTypeAlgorithm.Initialze();
        }
      }

      initializeStopWatch.Stop();
      valreza.CaptureThis.Common.Tools.DebugCTTools.WriteLine4Debug(string.Format("LookupRecognitionProcessor.Initialize {0} Rules for {1} ({2}) is {3}",
        rules.Count, table.DisplayName, table.InternalName,
        valreza.AF.Common.Tools.HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(
          initializeStopWatch.Elapsed)), true);
    }

    private void ProcessRecognitionResult(
      valreza.CaptureThis.Common.Recognition.RecognitionResult recognitionResult,
      System.Collections.Concurrent.ConcurrentDictionary<int, System.Collections.Concurrent.ConcurrentBag<valreza.Learning.Core.Services.Lookups.ConditionToCheckInput>>
        conditionResultsByConditionId,
      valreza.Learning.Domain.Entities.Lookup.LookupRecognitionSettings lookupRecognitionSettings)
    {
      var swProcessRecognitionResult = Stopwatch.StartNew();
      valreza.CaptureThis.Common.Tools.DebugCTTools.WriteLine4Debug("LookupRecognitionProcessor.Load value from Field: '" + recognitionResult.InternalNameOfField + "'");

      // RunCheck passes only results whose FieldId is a container key, so this indexer lookup
      // succeeds.
      var container = _conditionContainersGroupedByField[recognitionResult.FieldId];
      Object internalValue = recognitionResult.InternalValue;

      // A missing internal value falls back to the recognized text, except for the three fields
      // excluded by CanUseTextInsteadOfInternalValue, which then stay null.
      if (internalValue == null)
      {
        var canUseText = CanUseTextInsteadOfInternalValue(recognitionResult.FieldId);

        if (canUseText)
        {
          internalValue = recognitionResult.Text;
        }
      }

      //Set FieldValue as DoctypeId
      if (recognitionResult.IsDoctypeResult)
      {
        // For a doctype result, the value to check becomes the doctype id: the result's own id
        // when it is positive, otherwise the id of the doctype whose name equals the text, or null
        // when no doctype has that name. On an exception the result is logged and skipped, so it
        // adds no hits and no ConditionResults entry.
        try
        {
          if (recognitionResult.DoctypeId > 0)
          {
            internalValue = recognitionResult.DoctypeId;
          }
          else
          {
            var doctypeService = Kernel.Instance.Get<valreza.Learning.Core.IServices.IDoctypeService>();
            internalValue = doctypeService.GetDoctypeByName(recognitionResult.Text)?.Id;
          }
        }
        catch (Exception exception)
        {
          _log.Error(exception);
          return;
        }
      }

      System.Collections.Generic.List<LookupConditionResult> lookupConditionResults;

      // With more than one distinct alternative, each alternative is checked on its own and only
      // hits whose rule matched every alternative are kept. In that case internalValue is not
      // checked itself, but FillCheckResults still uses it for the matched text.
      if (recognitionResult.Alternatives != null &&
          recognitionResult.Alternatives.Distinct().Count() > 1)
      {
        System.Collections.Generic.List<System.Collections.Generic.List<LookupConditionResult>>
          resultsToConnect =
            new System.Collections.Generic.List<System.Collections.Generic.List<LookupConditionResult>>();

        foreach (var alternative in recognitionResult.Alternatives)
        {
          System.Collections.Generic.List<LookupConditionResult> outputConditionResults =
            container.Check(alternative);
          resultsToConnect.Add(outputConditionResults);
        }

        lookupConditionResults =
          this.GetIntersectionOfAllResults(resultsToConnect);
      }
      else
      {
        lookupConditionResults = container.Check(internalValue);
      }

      var resultCount = lookupConditionResults.Any();

      if (resultCount)
      {
        FillCheckResults(lookupConditionResults, conditionResultsByConditionId, recognitionResult,
          internalValue);
      }

      // Records per field name whether anything matched. For example, if two results share a name
      // and the first one hits, the key stays true even though the second one misses.
      if (lookupRecognitionSettings.KeepRuleProcessingData)
      {
        if (resultCount || !ConditionResults.ContainsKey(recognitionResult.InternalNameOfFieldOrFieldNameIfEmpty))
        {
          var key = recognitionResult.InternalNameOfFieldOrFieldNameIfEmpty;
          ConditionResults[key] = resultCount;
        }
      }

      swProcessRecognitionResult.Stop();
      valreza.CaptureThis.Common.Tools.DebugCTTools.WriteLine4Debug(string.Format("LookupRecognitionProcessor.Load RecognitionResult and set ConditionResults for {0} takes {1}ms", recognitionResult.InternalNameOfField, swProcessRecognitionResult.ElapsedMilliseconds));
    }


    /// <summary>
    /// Builds the union of the fields of every doctype and all doctype fields, then keeps the
    /// lookup-table fields found in it in table order. For example, table fields 4, 7 and 9 with a
    /// doctype set {4, 9, 12} give [4, 9].
    /// </summary>
    private void CollectAllFieldIdsFromDoctype(valreza.Learning.Domain.Entities.Lookup.LookupTable lookupTable)
    {
      AllFieldIdsOnDoctype = new System.Collections.Generic.List<int>();

      var doctypeService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.IDoctypeService>();
      var doctypes = doctypeService.GetDoctypes();

      var allFieldIds = new System.Collections.Generic.List<int>();

      foreach (var doctype in doctypes)
      {
        var fields = doctypeService.GetFieldsForDoctype(doctype.Id);

        var fieldIds = fields.Select(c => c.Id);

        allFieldIds.AddRange(fieldIds);
      }

      var fieldService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.IFieldService>();
      var doctypeFields = fieldService.GetDoctypeFields();

      foreach (var doctypeField in doctypeFields)
      {
        allFieldIds.Add(doctypeField.Id);
      }

      // Distinct only removes duplicate ids before the Contains tests below; the order of
      // AllFieldIdsOnDoctype comes from lookupTable.Fields.
      allFieldIds = allFieldIds.Distinct().ToList();

      foreach (var lookupTableField in lookupTable.Fields)
      {
        if (allFieldIds.Contains(lookupTableField.Id))
        {
          AllFieldIdsOnDoctype.Add(lookupTableField.Id);
        }
      }
    }

    /// <summary>
    /// Returns false only for the fields named ReceiverOfGoods, SenderOfGoods and
    /// ReceiverOfInvoice, so their text is never used in place of a missing internal value. An id
    /// with no field returns true. The parallel loops call it once per null value, and each call
    /// resolves the field through the service.
    /// </summary>
    public bool CanUseTextInsteadOfInternalValue(int fieldId)
    {
      bool result = true;

      var fieldService =
        valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.IFieldService>();

      var field = fieldService.GetField(fieldId);

      if (field != null)
      {
        bool isHandlingRegionDataIdControlPoints = (field.InternalName == "ReceiverOfGoods" ||
                                                    field.InternalName == "SenderOfGoods" ||
                                                    field.InternalName == "ReceiverOfInvoice");


        result = !isHandlingRegionDataIdControlPoints;
      }

      return result;
    }

    /// <summary>
    /// Checks lookup rules for a doctype
    /// </summary>
    /// <param name="document">the recognized document</param>
    /// <param name="lookupRecognitionSettings">the settings of the lookup recognition</param>
    /// <param name="lookupTable">the lookup table whose rules are checked</param>
    /// <returns>the lookup check results whose conditions are all matched, with their output mappings</returns>
    public System.Collections.Generic.List<LookupCheckResult>
      RunCheck(
        valreza.Learning.Domain.ValueObjects.Recognition.RecognitionDocument
          document,
        valreza.Learning.Domain.Entities.Lookup.LookupRecognitionSettings lookupRecognitionSettings,
        valreza.Learning.Domain.Entities.Lookup.LookupTable lookupTable)
    {
      // Only document is checked here; lookupTable is dereferenced for the debug message that
      // follows the early return below.
      if (document == null) throw new ArgumentNullException(nameof(document));

      // With no containers of either kind, this returns before anything is reset, so
      // AllLookupCheckResults and ConditionResults keep whatever an earlier run left in them.
      if (_conditionContainersGroupedByField.Count <= 0 && !(_customCheckTypesFromConditions.Count > 0))
      {
        return new System.Collections.Generic.List<LookupCheckResult>();
      }

      var logService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.Log.ILogService>();
      var profileService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.IProfileService>();
      var profile = profileService.GetById(document.ProfileId);

      // Replaces the static settings with those of the document's profile. Because the settings
      // are static, other instances see these values too.
      Initialize(profile);

      AllLookupCheckResults = new System.Collections.Generic.List<valreza.Learning.Domain.Entities.Lookup.LookupCheckResultWrapper>();
      // A concurrent dictionary, because the parallel header and row loops write to it.
      ConditionResults = new ConcurrentDictionary<string, bool>();

      var stopWatch = Stopwatch.StartNew();
      valreza.CaptureThis.Common.Tools.DebugCTTools.WriteLine4Debug("LookupRecognitionProcessor.RunCheck for " + lookupTable.DisplayName + "/" + lookupTable.InternalName + " started...");

      // A missing container is only logged. The table workaround and the writing of custom-check
      // results skip it, while the custom checks still receive it as null.
      var container = document.DocumentContainer as DocumentContainer;

      if (container == null)
      {
        _log.Error("DocumentContainer is not set");
      }

      // This is the central accumulator for the run: condition id mapped to every input that
      // satisfied the condition. It is concurrent because the parallel loops and the fill methods
      // add to it from several threads.
      ConcurrentDictionary<int, ConcurrentBag<ConditionToCheckInput>>
        conditionResultsByConditionId =
          new ConcurrentDictionary<int, ConcurrentBag<ConditionToCheckInput>>();

      if (_conditionContainersGroupedByField.Count > 0)
      {
        //##### HEAD #####    
        var results = GetRecognitionResultsForLookupRules(document).Where(x =>
          _conditionContainersGroupedByField.ContainsKey(x.FieldId)).ToArray();
        // Results are processed in parallel unless a debugger is attached on one specific
        // workstation, where the loop runs sequentially so it can be stepped through.
        bool useParalelForEach = true;

        if (System.Diagnostics.Debugger.IsAttached && Environment.MachineName.Equals("wks01.example", StringComparison.OrdinalIgnoreCase))
        {
          useParalelForEach = false;
        }

        if (useParalelForEach)
        {
          System.Threading.Tasks.Parallel.ForEach(results, recognitionResult =>
          {
            ProcessRecognitionResult(
              recognitionResult,
              conditionResultsByConditionId,
              lookupRecognitionSettings);
          });
        }
        else
        {
          foreach (var recognitionResult in results)
          {
            ProcessRecognitionResult(
              recognitionResult,
              conditionResultsByConditionId,
              lookupRecognitionSettings);
          }
        }

        // This is the default-value pass. For each condition field on a doctype that is not itself
        // a doctype field and has no result at all, the container is checked with null, so
        // conditions that accept an empty value can still produce hits. A field that has a result,
        // even an empty one, was already checked by ProcessRecognitionResult and is skipped.
        foreach (var kvp in _conditionContainersGroupedByField)
        {
          var fieldId = kvp.Key;

          if (!AllFieldIdsOnDoctype.Contains(fieldId))
          {
            continue;
          }

          var fieldService =
            valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.IFieldService>();
          // lookupField is dereferenced without a null check, so each container key is expected to
          // resolve to a field here.
          var lookupField = fieldService.GetField(fieldId);

          if (lookupField.IsDoctypeField)
          {
            continue;
          }

          var recognitionResult = results.FirstOrDefault(x => x.FieldId == fieldId);

          // This block only logs. It reports an error for company, organization, PersonalAccount
          // and SupplierRefId fields and a warning for the others. It fires only when the field's
          // conditions use a check type that needs a recognized value.
          if (recognitionResult == null || recognitionResult.IsEmpty)
          {
            //Try to evaluate if we can generate a default recognition result
            if (kvp.Value.CheckTypeContainers.Any(x => x.Key == valreza.CaptureThis.Common.Lookup.CheckType.Regex ||
                                                       x.Key == valreza.CaptureThis.Common.Lookup.CheckType.Replace ||
                                                       x.Key == valreza.CaptureThis.Common.Lookup.CheckType
                                                         .ContainedInMaxDistance ||
                                                       x.Key == valreza.CaptureThis.Common.Lookup.CheckType.PointPosition))
            {
              var message =
                $"Kein Erkennungsergebnis für {lookupField.DisplayName} ({lookupField.InternalName})";

              if (lookupField.IsCompanyOrganizationvalreZaField() || lookupField.InternalName == "PersonalAccount" ||
                  lookupField.InternalName == "SupplierRefId")
              {
                _log.ErrorFormatOrConsole(message);
              }
              else
              {
                _log.WarnFormatOrConsole(message);
              }
            }
          }

          if (recognitionResult != null)
          {
            continue;
          }

          object defaultValue = null;

          var lookupConditionResults = kvp.Value.Check(defaultValue);

          // These inputs carry no recognition result and no OCR item, because both optional
          // arguments stay null.
          FillCheckResults(lookupConditionResults, conditionResultsByConditionId);
        }

        if (document.DataTables.Any())
        {
          // Missing columns are added first so that the column loop below finds every configured
          // column of each known table.
          AddMissingColumnsInTables(document);

          foreach (var lineItemDataTable in document.DataTables)
          {
            // Read-only tables are neither checked nor, in FillOutputOfLookupCheckResults, used as
            // output targets.
            if (valreza.CaptureThis.Common.Recognition.InternalNameTableMapper.IsReadOnly(lineItemDataTable.InternalName))
            {
              continue;
            }

            if (_writeLineForDebug)
              valreza.CaptureThis.Common.Tools.DebugCTTools.WriteLine4Debug("LookupRecognitionProcessor.Check Table: " + lineItemDataTable.TableName + " / " + lineItemDataTable.InternalName);

            // One try block covers a whole table. An exception in any row, which Parallel.For
            // wraps in an AggregateException, stops that table and is logged, and the next table
            // is still processed.
            try
            {
              var columns = lineItemDataTable.Columns.ToArray();
              // Only rows of type BlockData, Data or BlockSum are checked; all other row types are
              // ignored for lookups.
              var rows = lineItemDataTable.Rows.Where(x => UseLineItemTypeForLookups(x.InternalNameOfLineItemType)).ToArray();

              // Rows run in parallel while each row's columns run in order. rowIndex indexes the
              // filtered rows array, not the table, so it serves only the debug output.
              Parallel.For(0, rows.Length, rowIndex =>
              {
                var row = rows[rowIndex];

                for (int c = 0; c < columns.Length; c++)
                {
                  var column = columns[c];

                  if (_conditionContainersGroupedByField.ContainsKey(column.FieldId))
                  {
                    var cell = row.GetCellByColumn(column);

                    if (cell == null)
                    {
                      _log.Info(string.Format(@"Created Cell for {0} by LookupRecognitionProcessor", column));
                      // A configured column without a cell gets an empty cell created in the row,
                      // so the condition can still be checked against a null or empty value.
                      cell = row.GetOrCreateCell(column);
                    }

                    if (_writeLineForDebug)
                      DebugCTTools.WriteLine4Debug(string.Format(
                        @"LookupRecognitionProcessor. Load value from Table: '{0}.{1}/{2}.{3} {4}/{5}",
                        lineItemDataTable.TableName, rowIndex, rows.Length, column.InternalNameOfField, c, columns.Length));

                    // Applies the same text fallback as the header path, keyed by the column's
                    // field.
                    Object internalValue = cell.InternalValue;
                    if (internalValue == null)
                    {
                      var canUseText = CanUseTextInsteadOfInternalValue(cell.ParentColumn.FieldId);

                      if (canUseText)
                      {
                        internalValue = cell.Text;
                      }
                    }

                    var conditionContainer = _conditionContainersGroupedByField[cell.ParentColumn.FieldId];

                    ConcurrentBag<LookupConditionResult> lookupConditionResults;
                    // Handles alternatives as the header path does: each distinct alternative is
                    // checked, and only rules that hit in all of them survive.
                    if (cell.Alternatives != null &&
                        cell.Alternatives.Distinct().Count() > 1)
                    {
                      System.Collections.Generic.List<System.Collections.Generic.List<LookupConditionResult>>
                        resultsToConnect =
                          new System.Collections.Generic.List<System.Collections.Generic.List<LookupConditionResult>>();

                      foreach (var alternative in cell.Alternatives)
                      {
                        System.Collections.Generic.List<LookupConditionResult> outputConditionResults =
                          conditionContainer.Check(alternative);

                        resultsToConnect.Add(outputConditionResults);
                      }

                      lookupConditionResults = new ConcurrentBag<LookupConditionResult>(this
                        .GetIntersectionOfAllResults(resultsToConnect));
                    }
                    else
                    {
                      lookupConditionResults =
                        new ConcurrentBag<LookupConditionResult>(conditionContainer.Check(internalValue));
                    }

                    var resultCount = lookupConditionResults.Any();

                    if (resultCount)
                    {
                      // Unlike header hits, these inputs record the table id, the row and its
                      // position, which later decide which hits can be merged into one rule
                      // candidate.
                      FillCheckResultsForTable(lookupConditionResults, conditionResultsByConditionId,
                        cell, row, lineItemDataTable, conditionContainer, internalValue);
                    }

                    if (lookupRecognitionSettings.KeepRuleProcessingData)
                    {
                      // A cell's key is its field name, so cells of the same column in different
                      // rows share one entry, and one hit anywhere keeps it true.
                      var key = cell.InternalNameOfFieldOrFieldNameIfEmpty;
                      if (resultCount || !ConditionResults.ContainsKey(key))
                      {
                        ConditionResults[key] = resultCount;
                      }
                    }
                  }
                }
              });
            }
            catch (Exception e)
            {
              _log.Error(e);
            }
          }

          //Workaround for not recognized lineItemTable
          if (container != null && container.LineItemData.Any())
          {
            try
            {
              var lineItemService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.ILineItemService>();

              foreach (var lineItemData in container.LineItemData.Values)
              {
                if (lineItemData.RecognitionSource.IsTraining() && lineItemData.Rows.Count > 1 &&
                    lineItemData.Rows.All(x => x.InternalNameOfLineItemType != "Data"))
                {
                  // A positive id selects the table by id, otherwise the table is resolved by its
                  // internal name.
                  var lineItemTable = lineItemData.Id > 0
                    ? lineItemService.GetTable(lineItemData.Id)
                    : lineItemService.GetTableByInternalName(lineItemData.InternalName);

                  if (lineItemTable.IsVirtual)
                  {
                    continue;
                  }

                  logService.WriteLog(container,
                    $"No Data-Rows for Table {lineItemTable.DisplayName}. Train Data Rows",
                    "Error");
                }
              }
            }
            catch (Exception e)
            {
              _log.Error(e);
            }
          }
        }
      }

      ////##### CUSTOMCHECK CONDITION #####
      if (_customCheckTypesFromConditions != null && _customCheckTypesFromConditions.Count > 0)
      {
        // Shared by all custom checks in this run. CustomCheck records each evaluated condition
        // with its outcome here, and the entries are logged and written to the container after the
        // loop.
        Dictionary<ICustomSettingCondition, bool> evaluationDictionary =
          new Dictionary<ICustomSettingCondition, bool>();

        if (_writeLineForDebug)
          valreza.CaptureThis.Common.Tools.DebugCTTools.WriteLine4Debug(
            string.Format("LookupRecognitionProcessor.Check {0} CustomCheckTypesFromConditions",
              _customCheckTypesFromConditions.Count));

        // Each custom container holds a single Custom entry. Its algorithm is initialized again on
        // every run, and a failure in one check is logged without stopping the others.
        foreach (var key in _customCheckTypesFromConditions.Keys)
        {
          try
          {
            var customCheckTypeContainer = _customCheckTypesFromConditions[key];

            var checkTypeContainer = customCheckTypeContainer.CheckTypeContainers[CheckType.Custom];
            var algorithm = checkTypeContainer.CheckTypeAlgorithm;
            algorithm.Initialze();

            ICollection<LookupConditionResult> lookupConditionResults;

            // Only CustomCheck receives the evaluation dictionary, the profile and the lookup
            // table; any other algorithm is given just the container.
            if (algorithm is CustomCheck)
            {
              var customCheck =
                (CustomCheck)algorithm;

              lookupConditionResults = customCheck.Check(
                container
                , evaluationDictionary
                , profile
                , lookupTable);
            }
            else
            {
              lookupConditionResults = algorithm.Check(container);
            }

            FillCheckResults(lookupConditionResults, conditionResultsByConditionId);

            if (lookupRecognitionSettings.KeepRuleProcessingData)
            {
              var resultCount = lookupConditionResults.Any();
              // Custom results are recorded under their condition key, for example X[CheckVal5],
              // not under a field name.
              if (resultCount || !ConditionResults.ContainsKey(key))
              {
                ConditionResults[key] = resultCount;
              }
            }
          }
          catch (Exception e)
          {
            _log.Error(e);
          }
        }

        if (evaluationDictionary.Any())
        {
          // Only FormalCheckConditionBase entries are reported: true outcomes at info level, false
          // ones as warnings, and both are written to the container when one exists.
          foreach (var keyValuePair in evaluationDictionary)
          {
            var condition = keyValuePair.Key as FormalCheckConditionBase;

            if (condition == null)
            {
              continue;
            }

            try
            {
              string message = keyValuePair.Key.DisplayName + " : " + keyValuePair.Value;
              if (keyValuePair.Value)
              {
                _log.Info(message);
              }
              else
              {
                _log.Warn(message);
              }

              if (container != null)
              {
                condition.WriteResultToContainer(container, keyValuePair.Value);
              }
            }
            catch (Exception e)
            {
              _log.Error(e);
            }
          }
        }
      }

      //##### LOOKUPRULES #####
      stopWatch.Stop();

      if (_writeLineForDebug)
        valreza.CaptureThis.Common.Tools.DebugCTTools.WriteLine4Debug("LookupRecognitionProcessor.RunCheck for " + lookupTable.DisplayName + "/" + lookupTable.InternalName +
                            " finished in " +
                            valreza.AF.Common.Tools.HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(
                              stopWatch.Elapsed) + " ...");

      // The input list contains only complete results, and the outputs are then filled in place on
      // those same objects.
      var lookupCheckResults =
        GetLookupCheckResults(conditionResultsByConditionId, lookupRecognitionSettings.KeepRuleProcessingData);

      FillOutputOfLookupCheckResults(lookupCheckResults, profile);

      return lookupCheckResults;
    }

    /// <summary>
    /// An ordinal, case-sensitive comparison, so a differently cased type name counts as unusable.
    /// </summary>
    private static bool UseLineItemTypeForLookups(string internalName)
    {
      return "BlockData" == internalName || "Data" == internalName || "BlockSum" == internalName;
    }

    /// <summary>
    /// Collects the document's results, its XML default mapping data and its XML training data. It
    /// adds an empty result for each condition field that is on a doctype but has no result, then
    /// drops results for fields without conditions. If the service calls throw, the unfiltered list
    /// is returned, and RunCheck filters it by container key again.
    /// </summary>
    private System.Collections.Generic.List<valreza.CaptureThis.Common.Recognition.RecognitionResult>
      GetRecognitionResultsForLookupRules(valreza.Learning.Domain.ValueObjects.Recognition.RecognitionDocument document)
    {
      var results = document.Results.Values.ToList();

      results.AddRange(document.XmlDefaultMappingData.HeadData.SelectMany(result => result.Value));
      results.AddRange(document.XmlDefaultMappingData.ReceiverData.SelectMany(result => result.Value));
      results.AddRange(document.XmlDefaultMappingData.SenderData.SelectMany(result => result.Value));

      //Web Training
      results.AddRange(document.XmlTrainingData.HeadData.SelectMany(result => result.Value));
      results.AddRange(document.XmlTrainingData.ReceiverData.SelectMany(result => result.Value));
      results.AddRange(document.XmlTrainingData.SenderData.SelectMany(result => result.Value));

      //some fields can be filled with doctypeSpecificRecognition
      try
      {
        var fieldService =
          valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.IFieldService>();

        var usedFieldIds = _conditionContainersGroupedByField.Keys.ToArray();
        // Ids of zero or below are ignored, so a condition field whose only results have such ids
        // still counts as missing.
        var existingFieldIdResults = results.Select(x => x.FieldId).Where(x => x > 0).Distinct().ToArray();

        //Check also if evtl. missing data in RecognitionResults e.g. trained in doctypespecific
        var missingFieldInResultsButInLookups =
          usedFieldIds.Where(x => !existingFieldIdResults.Contains(x)).ToArray();

        foreach (var fieldId in missingFieldInResultsButInLookups)
        {
          if (!AllFieldIdsOnDoctype.Contains(fieldId))
          {
            continue;
          }

          var field = fieldService.GetField(fieldId);

          if (field != null)
          {
            // The synthetic result has a source, an id and names but no value, so
            // ProcessRecognitionResult checks it with an empty value, or with its text when the
            // text fallback applies.
            var rr = new valreza.CaptureThis.Common.Recognition.RecognitionResult(
              valreza.CaptureThis.Common.Recognition.RecognitionSource.DefaultDoctypeRecognition, field.Id,
              field.Name,
              field.InternalName);

            results.Add(rr);
          }
        }

        //remove results from default recognition result for which there aren't lookup conditions
        results.RemoveAll(x => !usedFieldIds.Contains(x.FieldId));
      }
      catch (Exception ex)
      {
        _log.Error(ex);
      }

      return results;
    }

    /// <summary>
    /// Adds the configured columns that a recognized table lacks. Tables with an id of zero or
    /// below are left unchanged because no configuration can be loaded for them.
    /// </summary>
    private static void AddMissingColumnsInTables(valreza.Learning.Domain.ValueObjects.Recognition.RecognitionDocument document)
    {
      valreza.CaptureThis.Common.Tools.DebugCTTools.WriteLine4Debug("LookupRecognitionProcessor.AddMissingColumnsInTables");

      var lineItemService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.ILineItemService>();
      var factory = new valreza.Learning.Domain.Entities.Recognition.LineItems.LineItemDataTableFactory();

      foreach (var lineItemDataTable in document.DataTables)
      {
        if (lineItemDataTable.TableId > 0)
        {
          var lineItemTable = lineItemService.GetTable(lineItemDataTable.TableId);
          factory.CreateMissingColumns(lineItemTable, lineItemDataTable);
        }
      }
    }

    /// <summary>
    /// Turns each table hit into an input that records the cell, row and table. The value used for
    /// matched text is the row key when the internal value is an IValueRow, otherwise its
    /// default-format string.
    /// </summary>
    private static void FillCheckResultsForTable(
      ConcurrentBag<LookupConditionResult> lookupConditionResults,
      ConcurrentDictionary<int, ConcurrentBag<ConditionToCheckInput>> conditionResultsByConditionId,
      LineItemDataCell cell,
      LineItemDataRow row,
      LineItemDataTable lineItemDataTable, ConditionContainer conditionContainer, object internalValue)
    {
      if (lookupConditionResults.Any())
      {
        string valueOfCondition;
        //#issue 88363
        if (internalValue is IValueRow iValueRow)
        {
          valueOfCondition = iValueRow.Key;
        }
        else
        {
          valueOfCondition = internalValue.ToStringByDefaultFormat();
        }

        foreach (LookupConditionResult conditionResult in lookupConditionResults)
        {
          if (!conditionResultsByConditionId.ContainsKey(conditionResult.RuleCondition.Id))
          {
            conditionResultsByConditionId.TryAdd(conditionResult.RuleCondition.Id, new ConcurrentBag<ConditionToCheckInput>());
          }

          var conditionResultForColumn = new ConditionToCheckInput();
          var lookupFieldId = conditionResult.RuleCondition.FieldId.GetValueOrDefault();
          conditionResultForColumn.LookupFieldId = lookupFieldId;
          conditionResultForColumn.OcrItem = cell.LinkedOcrItem;
          conditionResultForColumn.LineItemTableId = lineItemDataTable.TableId;
          conditionResultForColumn.Row = row; //used for column of field condition
          // IndexOf searches the table's full Rows list, so this is the position in the document
          // table. For example, a hit in the second Data row of [Header, Data, Data] gets index 2.
          conditionResultForColumn.RowIndexInLineItemDataTable = lineItemDataTable.Rows.IndexOf(row); //used for Output mapping requirements
          conditionResultForColumn.RowIdInLineItemDataTable = row.Id; //used for Output mapping requirements
          // This stores the cell's raw internal value, not the text that may have replaced it for
          // the check.
          conditionResultForColumn.ValueFromImageOrCompletionToCheck = cell.InternalValue;
          conditionResultForColumn.Rule = conditionResult.LookupRule;
          conditionResultForColumn.Condition = conditionResult.RuleCondition;

          //#Issue 85475
          if (lookupFieldId > 0 && _fillMatchedText)
          {
            conditionResultForColumn.MatchedTexts =
              conditionContainer.GetMatchedValueFromCondition(valueOfCondition,
                conditionResult.RuleCondition.CheckValue);
          }

          AddConditionResults(conditionResultsByConditionId, conditionResultForColumn);
        }
      }
    }

    /// <summary>
    /// Turns header, default-value and custom hits into inputs. Both optional arguments may be
    /// null, and these inputs set no table or row information.
    /// </summary>
    private void FillCheckResults(
      System.Collections.Generic.ICollection<LookupConditionResult>
        lookupConditionResults,
      System.Collections.Concurrent.ConcurrentDictionary<int, System.Collections.Concurrent.ConcurrentBag<valreza.Learning.Core.Services.Lookups.ConditionToCheckInput>>
        conditionResultsByConditionId,
      RecognitionResult recognitionResult = null, Object internalValue = null)
    {
      if (lookupConditionResults.Any())
      {
        string valueOfCondition;
        //#issue 88363
        if (internalValue is IValueRow iValueRow)
        {
          valueOfCondition = iValueRow.Key;
        }
        else
        {
          valueOfCondition = internalValue.ToStringByDefaultFormat();
        }

        foreach (LookupConditionResult conditionResult in lookupConditionResults)
        {
          if (!conditionResultsByConditionId.ContainsKey(conditionResult.RuleCondition.Id))
          {
            conditionResultsByConditionId.TryAdd(conditionResult.RuleCondition.Id, new ConcurrentBag<ConditionToCheckInput>());
          }

          var conditionResultForField = new ConditionToCheckInput();
          var lookupFieldId = conditionResult.RuleCondition.FieldId.GetValueOrDefault();
          conditionResultForField.LookupFieldId = lookupFieldId;
          conditionResultForField.OcrItem = recognitionResult?.LinkedOcrItem;
          conditionResultForField.RecognitionResult = recognitionResult;
          conditionResultForField.ValueFromImageOrCompletionToCheck =
            recognitionResult?.InternalValue;
          conditionResultForField.Rule = conditionResult.LookupRule;
          conditionResultForField.Condition = conditionResult.RuleCondition;

          if (lookupFieldId > 0 && _fillMatchedText)
          {
            // Matched text is looked up in the container of the condition's own field, which may
            // differ from the container that produced the hit.
            var conditionToEvaluate = _conditionContainersGroupedByField[lookupFieldId];
            conditionResultForField.MatchedTexts = conditionToEvaluate.GetMatchedValueFromCondition(valueOfCondition, conditionResult.RuleCondition.CheckValue);
          }

          AddConditionResults(conditionResultsByConditionId, conditionResultForField);
        }
      }
    }

    /// <summary>
    /// Appends one input to the bag of its condition. If two threads race, TryAdd keeps the first
    /// bag and the indexer returns that bag to both, so no input is lost.
    /// </summary>
    private static void AddConditionResults(
      ConcurrentDictionary<int, ConcurrentBag<ConditionToCheckInput>>
        conditionResultsByConditionId,
      ConditionToCheckInput conditionResultForField)
    {
      var conditionId = conditionResultForField.Condition.Id;
      if (!conditionResultsByConditionId.ContainsKey(conditionId))
      {
        conditionResultsByConditionId.TryAdd(conditionId, new ConcurrentBag<ConditionToCheckInput>());
      }

      var list = conditionResultsByConditionId[conditionId];
      list.Add(conditionResultForField);
    }

    /// <summary>
    /// Builds one output result for each active mapping with a field id, across all mapping groups
    /// of each complete rule. Mappings without a field id are skipped, and a null or empty list
    /// does nothing.
    /// </summary>
    private void FillOutputOfLookupCheckResults(List<LookupCheckResult> lookupCheckResults, Profile profile)
    {
      if (lookupCheckResults != null && lookupCheckResults.Any())
      {
        valreza.CaptureThis.Common.Tools.DebugCTTools.WriteLine4Debug("LookupRecognitionProcessor.FillOutputOfLookupCheckResults...");

        var profileService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.IProfileService>();
        var lineItemService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.ILineItemService>();

        // Only the profile's tables that are not read-only can receive table outputs.
        var lineItemTables = profileService.GetRelevantTablesForProfile(profile)
          .Where(x => !valreza.CaptureThis.Common.Recognition.InternalNameTableMapper.IsReadOnly(x.InternalName)).ToArray();
        var profileHeadFieldIds = profileService.GetRelevantFieldIdsForProfile(profile);

        foreach (var checkResult in lookupCheckResults)
        {
          checkResult.OutputmappingResults = new System.Collections.Generic.List<OutputmappingResult>();

          foreach (var outputMappingGroup in checkResult.Rule.OutputMappingGroups)
          {
            foreach (var output in outputMappingGroup.OutputMappings)
            {
              if (output.IsActive)
              {
                if (!output.FieldId.HasValue)
                {
                  continue;
                }

                OutputmappingResult outputmappingResult =
                  new OutputmappingResult();
                outputmappingResult.LookupFieldId = output.FieldId.Value;
                outputmappingResult.LineItemTableId = checkResult.LineItemTableId;
                outputmappingResult.RowIndexInLineItemDataTable = checkResult.RowIndexInLineItemDataTable;
                outputmappingResult.RowIdInLineItemDataTable = checkResult.RowIdInLineItemDataTable;

                // A result with a table condition keeps its table: the output is a table output if
                // that table has a column for the field, otherwise a header-only output.
                if (checkResult.LineItemTableId > 0)
                {
                  checkResult.HasTableConditionOrOutput = true;

                  var lineItemTable = lineItemService.GetTable(outputmappingResult.LineItemTableId);
                  var lineItemField = lineItemTable.GetColumn(outputmappingResult.LookupFieldId);
                  if (lineItemField != null)
                  {
                    outputmappingResult.IsOnlyHeaderFieldOutput = false;
                    outputmappingResult.IsTableFieldOutput = true;
                  }
                  else
                  {
                    outputmappingResult.IsOnlyHeaderFieldOutput = true;
                    outputmappingResult.IsTableFieldOutput = false;
                  }
                }
                else
                {
                  // A header-only result searches the profile's tables and adopts the first one
                  // that has the field as a column. Because checkResult.LineItemTableId is set
                  // then, the remaining outputs of the same result take the table branch above.
                  var isFieldFoundInLineItemForProfile = false;

                  foreach (var lineItemTable in lineItemTables)
                  {
                    var lineItemField = lineItemTable.GetColumn(outputmappingResult.LookupFieldId);
                    isFieldFoundInLineItemForProfile = lineItemField != null;

                    if (isFieldFoundInLineItemForProfile)
                    {
                      checkResult.LineItemTableId = lineItemTable.Id;
                      break;
                    }
                  }

                  outputmappingResult.IsTableFieldOutput = isFieldFoundInLineItemForProfile;

                  checkResult.HasTableConditionOrOutput = isFieldFoundInLineItemForProfile;
                  outputmappingResult.IsOnlyHeaderFieldOutput = !isFieldFoundInLineItemForProfile;
                }

                // This is independent of the table flags, so a field can be both a header output
                // and a table output.
                outputmappingResult.IsHeaderFieldOutput =
                  profileHeadFieldIds.Any(x => x == outputmappingResult.LookupFieldId);
                outputmappingResult.Value = output.OutputValue;

                checkResult.OutputmappingResults.Add(outputmappingResult);

                if (_log.IsInfoEnabled)
                {
                  _log.InfoFormat("LookupRecognitionProcessor Prepare Output: {0} for {1}", output.OutputValue,
                    output.FieldId);
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Keeps the hits from the first list whose rule also hit in every later list. For example,
    /// alternatives hitting rules {1, 2} and {2, 3} leave only the first list's hits for rule 2. A
    /// null or empty list anywhere returns an empty list, and an empty intersection stops the loop
    /// early.
    /// </summary>
    private System.Collections.Generic.List<LookupConditionResult>
      GetIntersectionOfAllResults(
        System.Collections.Generic.List<
          System.Collections.Generic.List<LookupConditionResult>>
          resultsToConnect)
    {
      System.Collections.Generic.List<LookupConditionResult> intersection =
        new System.Collections.Generic.List<LookupConditionResult>();

      foreach (var results in resultsToConnect)
      {
        if (results == null || results.Count == 0)
        {
          return new System.Collections.Generic.List<LookupConditionResult>();
        }

        if (intersection.Count == 0)
        {
          intersection.AddRange(results);
        }
        else
        {
          System.Collections.Generic.List<LookupConditionResult>
            listOfResultsToRemove =
              new System.Collections.Generic.List<LookupConditionResult>();

          for (int resultIndex = 0; resultIndex < intersection.Count; resultIndex++)
          {
            var resultToCheck =
              intersection[resultIndex];

            bool checkOccurrence = results.All(c => c.LookupRule != resultToCheck.LookupRule);

            if (checkOccurrence)
            {
              listOfResultsToRemove.Add(resultToCheck);
            }
          }

          if (listOfResultsToRemove.Any())
          {
            foreach (var result in listOfResultsToRemove)
            {
              intersection.Remove(result);
            }
          }

          if (intersection.Count == 0)
          {
            //Nothing more to check
            break;
          }
        }
      }

      return intersection;
    }

    /// <summary>
    /// Rule id mapped to the number of active conditions, rebuilt by Initialize. A rule is complete
    /// only when its candidate holds exactly this many inputs.
    /// </summary>
    private Dictionary<int, int> _expectedConditionCountPerRuleToMatch = new Dictionary<int, int>();

    /// <summary>
    /// Merges inputs into per-rule candidates. Condition groups are ordered by the highest rule
    /// priority among their inputs, then by input count descending. When fillLookupCheckResults is
    /// true, one wrapper per input is also recorded in AllLookupCheckResults.
    /// </summary>
    private System.Collections.Generic.List<LookupCheckResult>
      GetLookupCheckResults(
        System.Collections.Concurrent.ConcurrentDictionary<int, System.Collections.Concurrent.ConcurrentBag<ConditionToCheckInput>>
          conditionResultsByConditionId, bool fillLookupCheckResults = false)
    {
      valreza.CaptureThis.Common.Tools.DebugCTTools.WriteLine4Debug("LookupRecognitionProcessor.GetLookupCheckResults...");

      System.Collections.Generic.List<LookupCheckResult>
        lookupCheckResults = new System.Collections.Generic.List<LookupCheckResult>();

      var list = conditionResultsByConditionId.Where(c => c.Value.Any())
        .OrderBy(c => c.Value?.Max(x => x.Rule.Prio))
        .ThenByDescending(x => x.Value?.Count)
        .ToArray();

      foreach (var newList in list)
      {
        int conditionId = newList.Key;

        foreach (var input in newList.Value)
        {
          var lookupRule = input.Rule;

          var newLookupCheckResult = new LookupCheckResult();
          newLookupCheckResult.Rule = lookupRule;
          newLookupCheckResult.Inputs = new System.Collections.Generic.List<valreza.Learning.Core.Services.Lookups.ConditionToCheckInput>() { input };

          if (fillLookupCheckResults)
          {
            var expectedConditionCountToMatch = _expectedConditionCountPerRuleToMatch[newLookupCheckResult.Rule.Id];
            AllLookupCheckResults.Add(new valreza.Learning.Domain.Entities.Lookup.LookupCheckResultWrapper(newLookupCheckResult.Rule, newLookupCheckResult.Inputs.Count, expectedConditionCountToMatch));
          }
                
          // Each input joins every candidate of its rule that lacks its condition and whose row
          // matches: either row id is empty or both are equal, else either index is negative or
          // both are equal. With no such candidate it starts a new one. If candidates exist but
          // none matches the row, the input is dropped.
          var existingResults = lookupCheckResults
            .Where(c => c.Rule.Id == lookupRule.Id && !c.Inputs.Any(x => x.Condition.Id == conditionId))
            .OrderBy(x => x.Rule.Prio)
            .ThenBy(c => c.Rule.Id).ToList();

          if (existingResults.Any())
          {
            // For example, take a rule with header condition A and table condition B with hits in
            // rows r1 and r2. B's group comes first because it has more inputs, and its two inputs
            // start separate candidates. If A's input has an empty row id, it joins both, giving
            // one complete result per row.
            foreach (var existingResult in existingResults)
            {
              //#Issue 85978
              if (input.RowIdInLineItemDataTable == Guid.Empty ||
                  existingResult.RowIdInLineItemDataTable == Guid.Empty ||
                  existingResult.RowIdInLineItemDataTable == input.RowIdInLineItemDataTable)
              {
                existingResult.Inputs.Add(input);
              }
              else if (input.RowIndexInLineItemDataTable < 0 || existingResult.RowIndexInLineItemDataTable < 0 ||
                       existingResult.RowIndexInLineItemDataTable == input.RowIndexInLineItemDataTable)
              {
                existingResult.Inputs.Add(input);
              }
            }
          }
          else
          {
            lookupCheckResults.Add(newLookupCheckResult);
          }
        }
      }

      //Check if all conditions are matched
      List<LookupCheckResult> foundResults =
        new List<LookupCheckResult>();

      // Incomplete candidates are discarded here, so partly matched rules never reach the output
      // stage.
      foreach (var checkResult in lookupCheckResults.Where(c => IsCompleteResult(c)))
      {
        foundResults.Add(checkResult);
      }

      return foundResults;
    }

    /// <summary>
    /// Returns true only when the input count equals the rule's expected count, and false for null.
    /// When debug logging is on or a debugger is attached, it also logs why a rule failed.
    /// </summary>
    private bool IsCompleteResult(LookupCheckResult checkResult)
    {
      if (checkResult != null)
      {
        var ruleId = checkResult.Rule.Id;
        var expectedConditionCountToMatch = _expectedConditionCountPerRuleToMatch[ruleId];
        List<ConditionToCheckInput> inputList = checkResult.Inputs;
        var result = inputList.Count == expectedConditionCountToMatch;

        if (_log.IsDebugEnabled || Debugger.IsAttached)
        {
          if (result)
          {
            _log.DebugFormat("Rule {0} {1} could match", ruleId,
            checkResult.Rule.Name);
          }
          else
          {
            {
              var fieldService =
                valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.IFieldService>();

              if (_senderField == null)
              {
                _senderField = fieldService.GetFieldByInternalName("SupplierRefId");
              }

              if (_senderGroupField == null)
              {
                _senderGroupField = fieldService.GetFieldByInternalName("SenderGroup");
              }

              _log.DebugFormat("Rule {0} {1} can't match", ruleId,
                checkResult.Rule.Name);

              // Diagnostics run when a sender or sender-group condition was matched or the rule
              // has no sender condition. They then warn about the rule's other condition fields
              // that got no input.
              bool skipForSender = inputList.Any(x => x.Condition.FieldId == _senderField.Id);
              bool skipForSupplier =
                checkResult.Rule.RuleConditions.All(x => x.FieldId != _senderField.Id);
              bool skipForSenderGroup = inputList.Any(x => x.Condition.FieldId == _senderGroupField.Id);

              if (skipForSender || skipForSupplier || skipForSenderGroup)
              {
                // Conditions without a field id map to -1 and are skipped in the loop below, as
                // are the sender fields themselves.
                var fields = checkResult.Rule.RuleConditions.Select(x => x.FieldId.HasValue ? x.FieldId.Value : -1)
                  .ToList();
                var inputFields = inputList.Select(x => x.LookupFieldId).ToList();

                //InEquality-Join
                List<string> possibleMissingFields = new List<string>();

                foreach (var field in fields)
                {
                  if (field == -1)
                  {
                    continue;
                  }

                  if (inputFields.Contains(field))
                  {
                    continue;
                  }

                  if (field == _senderField.Id || field == _senderGroupField.Id)
                  {
                    continue;
                  }

                  var missingField = fieldService.GetField(field);
                  possibleMissingFields.Add(missingField.ToString());
                }

                if (possibleMissingFields.Any())
                {
                  string missingFields = string.Join(",", possibleMissingFields);
                  _log.Warn(string.Format(@"Possible-Missing LookupMatch for Rule#{0}: {1}", ruleId,
                    missingFields));
                }
              }
            }


          }
        }

        return result;
      }

      return false;
    }

    /// <summary>
    /// Loads the types of any table that has none before GetTableFields tests which lookup fields
    /// are attached to which table.
    /// </summary>
    private void FillColumnFieldsForLineItemTable(valreza.Learning.Domain.Entities.Lookup.LookupTable table,
      valreza.Learning.Core.IServices.ILineItemService lineItemService)
    {
      var lineItemTables = lineItemService.GetTables();

      foreach (var lineItemTable in lineItemTables)
      {
        if (lineItemTable.Types == null || lineItemTable.Types.Count == 0)
        {
          lineItemService.LoadTypes(lineItemTable);
        }
      }

      GetTableFields(table, lineItemService, lineItemTables);
    }

    /// <summary>
    /// Records each table for every lookup-table field attached to it, then makes TableIds
    /// distinct. For example, field 7 attached to tables 2 and 3 yields {7: [2, 3]} and TableIds
    /// [2, 3].
    /// </summary>
    private void GetTableFields(valreza.Learning.Domain.Entities.Lookup.LookupTable table,
      valreza.Learning.Core.IServices.ILineItemService lineItemService, System.Collections.Generic.List<valreza.Learning.Domain.Entities.Recognition.LineItems.LineItemTable> tables)
    {
      foreach (var tableEntities in tables)
      {
        foreach (var tableField in table.Fields)
        {
          if (lineItemService.IsAttachedToTable(tableField, tableEntities))
          {
            if (!_lineItemtableIdsForFields.ContainsKey(tableField.Id))
            {
              _lineItemtableIdsForFields.Add(tableField.Id, new List<int>());
            }

            _lineItemtableIdsForFields[tableField.Id].Add(tableEntities.Id);
            TableIds.Add(tableEntities.Id);
          }
        }
      }

      TableIds = TableIds.Distinct().ToList();
    }
  }
}
