/*
 * Learns lookup rules from a recognized document by turning the final recognition values for a
 * lookup table's fields into candidate rules and letting an event handler choose which table's
 * rules to store. ProcessAutoLearning loads the tables by id and groups them by their comma-joined
 * output field names. For each group it asks CreateLookupRules for candidates per table and keeps
 * those with no equal stored rule. It then raises LookupAutoTrainingNeedsUserReaction once per
 * group and inserts the selected table's rules. CreateLookupRules builds either one header rule or
 * one rule per complete line-item row, then drops duplicates via LookupRuleComparar and any rules
 * the conflict service reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Lookup;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;

namespace valreza.Learning.Core.Services.Lookups
{

    public class LookupAutoLearningService : ServiceBase.ServiceBase, ILookupAutoLearningService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(LookupAutoLearningService));

        #region AutoLernen

        /// <summary>
        /// Raised once per output-field group that has new candidate rules. The handler answers
        /// through the Cancel and SelectedTable properties of the same args object, which
        /// ProcessAutoLearning reads right after the call returns.
        /// </summary>
        public event LookupAutoTrainingNeedsUserReactionEventHandler LookupAutoTrainingNeedsUserReaction;

        /// <summary>
        /// Every id in lookupTableIds is loaded before anything else. Nothing is written unless a
        /// handler names one of the offered tables in SelectedTable and leaves Cancel unset.
        /// </summary>
        public void ProcessAutoLearning(RecognitionDocument document, Profile profile, List<int> lookupTableIds)
        {
            var lookupTableService = ServiceFactory.Get<ILookupTableService>();
            List<LookupTable> lookupTables = new List<LookupTable>();

            foreach (var id in lookupTableIds)
            {
                LookupTable lookup = lookupTableService.GetLookupTable(id);
                lookupTables.Add(lookup);
            }

            var lookupRuleService = ServiceFactory.Get<ILookupRuleService>();

            if (!lookupTables.Any()) return;
            //lookups nach ausgabefeldern gruppieren
            var lookupsGroupedByOutputFields = lookupTables.GroupBy(GetOutputFieldNames);
            foreach (var lookupsWithSameOutputFields in lookupsGroupedByOutputFields)
            {

                // Maps table name to its new candidate rules. Add throws if two tables in one
                // group share a name.
                var tables = new Dictionary<string,List<LookupRule>>();

                foreach (var table in lookupsWithSameOutputFields)
                {
                    // Tables without virtual fields all fall into the empty-name group and are
                    // skipped here, because they have no outputs to learn.
                    if (!table.VirtualFields.Any()) continue;

                    var createdRules = CreateLookupRules(document, table, profile);

                    if (createdRules != null && createdRules.Count > 0)
                    {
                        // Candidates that already exist as stored rules are filtered out, so a
                        // document that was learned before produces no prompt.
                        createdRules = createdRules.Where(c => !lookupRuleService.EqualRuleExists(c)).ToList();

                        if (createdRules.Count > 0)
                        {
                            tables.Add(table.Name, createdRules);
                        }
                    }                  
                }

                if (tables.Count > 0)
                {
                    string detailText = CreateDetailText(tables);
                    var eventArgs = new LookupAutoTrainingNeedsUserReactionEventArgs(tables.Select(c => c.Key).ToList(), detailText);
                    OnLookupAutoTrainingNeedsUserReaction(eventArgs);
                    if (!eventArgs.Cancel)
                    {
                        if (!string.IsNullOrWhiteSpace(eventArgs.SelectedTable))
                        {
                            // The indexer throws if the handler returns a name that is not one of
                            // the offered keys.
                            var rules = tables[eventArgs.SelectedTable];

                            foreach (var rule in rules)
                            {

                                try
                                {   
                                    // Stored rules with the same conditions as the new rule are
                                    // deleted before the insert, so the new rule replaces them. A
                                    // stored rule with the same Id as the new rule is kept.
                                    var equalRules =
                                        lookupRuleService.GetRulesWithEqualConditions(rule).ToList();
                                    foreach (var equalRule in equalRules)
                                    {
                                        if (equalRule.Id != rule.Id)
                                        {
                                            lookupRuleService.DeleteRule(equalRule);
                                        }
                                    }

                                    var lTable =
                                        lookupTables.FirstOrDefault(c => c.Name == eventArgs.SelectedTable);
                                
                                    // The table's rules are fetched again for every rule, after
                                    // the deletions above. The conflict check then compares
                                    // against the rules as they stand at that moment.
                                    var lookupRules =
                                        lookupRuleService.GetLookupRulesForLookupTable(lTable, true);

                                    lookupRuleService.InsertRuleWithConflictCheck(rule,lookupRules,
                                        profile.Id);
                                }
                                catch (Exception e)
                                {
                                    // A failure is only logged, and the loop carries on with the
                                    // next rule of the selected table.
                                    _log.Error(e);
                                }

                            }
                        }
                    }
                }

            }
        }
       
        /// <summary>
        /// Builds the grouping key: the virtual field names joined with commas, in their stored
        /// order, or String.Empty when there are none. Aggregate needs at least one element, which
        /// the guard above ensures.
        /// </summary>
        private string GetOutputFieldNames(LookupTable lookupTable)
        {
            if (!lookupTable.VirtualFields.Any()) return String.Empty;

            var enumerable = lookupTable.VirtualFields.Select(c => c.Name);
            string aggregate = enumerable.Aggregate((string current, string next) => current + "," + next);

            return aggregate;
        }

        /// <summary>
        /// Builds the description shown with the event. For each candidate rule it lists one line
        /// per input condition as field name, translated check type and value. It then lists one
        /// line per output mapping as field name = value. Mappings without a FieldId are left out.
        /// </summary>
        private string CreateDetailText(Dictionary<string, List<LookupRule>> ruleDict)
        {
            StringBuilder sb = new StringBuilder();
            var fieldService = ServiceFactory.Get<IFieldService>();

            foreach (var ruleValues in ruleDict.Values)
            {
                foreach (var rule in ruleValues)
                {
                    sb.AppendLine("Erstelle Lookup mit folgenden Eigenschaften:");
                    sb.AppendLine(" Eingabe:");
                    foreach (var ruleCondition in rule.RuleConditions)
                    {
                        var ruleField = fieldService.GetField(ruleCondition.FieldId.Value);
                        string ruleTerm =
                            ruleCondition.CheckType.GetTranslatedName();
                        sb.AppendFormat(" * {0} {1} {2}", ruleField.Name, ruleTerm, ruleCondition.CheckValue);
                        sb.AppendLine();
                    }

                    sb.AppendLine(" Ausgabe:");
                    foreach (var outputMappingGroup in rule.OutputMappingGroups)
                    {
                        // The split distribution is printed only when a rule has more than one
                        // output group, because with a single group there is nothing to split.
                        if (rule.OutputMappingGroups.Count > 1)
                        {
                            sb.AppendFormat("Verteilung zu: {0}", outputMappingGroup.SplitDistribution);
                            sb.AppendLine();
                        }

                        foreach (var outputMapping in outputMappingGroup.OutputMappings)
                        {
                            if (outputMapping.FieldId != null)
                            {
                                var field = fieldService.GetField(outputMapping.FieldId.Value);
                                sb.AppendFormat(" * {0} = {1}", field.Name, outputMapping.OutputValue);
                                sb.AppendLine();
                            }
                        }
                    }
                }
            }

            var text = sb.ToString();

            return text;
        }
        
        /// <summary>
        /// Returns an empty list, never null, whenever a precondition fails. A table must be
        /// enabled for auto-training and have virtual fields, and every header input needs a final
        /// result. Every header output needs a final result that came from a lookup.
        /// </summary>
        public List<LookupRule> CreateLookupRules(RecognitionDocument recognitionDocument, LookupTable lookupTable, Profile profile)
        {
            if (!lookupTable.UseForAutoTraining)
                return new List<LookupRule>();

            if (lookupTable.VirtualFields == null) return new List<LookupRule>();

            ILineItemService lineItemService = ServiceFactory.Get<ILineItemService>();
            IFieldService fieldService = ServiceFactory.Get<IFieldService>();

            List<LineItemTable> lineItemTables = lineItemService.GetTables();
            IDoctypeService docTypeService = ServiceFactory.Get<IDoctypeService>();

            var lineItemTableDocTypeIds = docTypeService.GetAllDocTypeTableIdsForProfile(profile);

            // The types of line-item tables used by the profile's doc types are loaded here if
            // they are not already present. Later code reads them, for example when checking
            // whether a field is attached to a table.
            foreach (var lineItemTable in lineItemTables)
            {
                if (!lineItemTableDocTypeIds.Contains(lineItemTable.Id)) continue;

                if (lineItemTable.Types == null || lineItemTable.Types.Count == 0)
                {
                    lineItemService.LoadTypes(lineItemTable);
                }
            }


            //line items liste ermitteln die im lookup vorkommen

            List<int> usedLineItemTableIdsInLookup = new List<int>();
            // Collects the ids of the lookup table's fields, both input and virtual, that are
            // attached to any line-item table of the profile. Those fields are read per row
            // instead of from the document header.
            foreach (var t in lineItemTables)
            {
                if (!lineItemTableDocTypeIds.Contains(t.Id)) continue;
                foreach (var field in lookupTable.Fields)
                {
                    if (lineItemService.IsAttachedToTable(field, t))
                    {
                        usedLineItemTableIdsInLookup.Add(field.Id);
                    }
                }

                foreach (var field in lookupTable.VirtualFields)
                {
                    if (lineItemService.IsAttachedToTable(field, t))
                    {
                        usedLineItemTableIdsInLookup.Add(field.Id);
                    }
                }

            }

            // The three ids stay 0 unless the lookup table has a field with the matching internal
            // name. The DocumentInputType check further down relies on that.
            int debPhysNummerId = 0;
            int suppPhysNummerId = 0;
            int documentInputDocTypeMappingId = 0;

            var inputFields = new Dictionary<int, Field>();
            var outputFields = new Dictionary<int, Field>();
            var lineItemInputFields = new Dictionary<int, Field>();
            var lineItemOutputFields = new Dictionary<int, Field>();

            foreach (var field in lookupTable.Fields)
            {
                var recField = fieldService.GetField(field.Id);
                if (recField.InternalName == "DebitorNumber")
                {
                    debPhysNummerId = recField.Id;
                }
                if (recField.InternalName == "SupplierRefId")
                {
                    suppPhysNummerId = recField.Id;
                }

                if (recField.InternalName == "DocumentInputType")
                {
                    documentInputDocTypeMappingId = recField.Id;
                }

                // Input fields are split into line-item inputs and header inputs.
                if (usedLineItemTableIdsInLookup.Contains(field.Id))
                {
                    lineItemInputFields.Add(field.Id, fieldService.GetField(field.Id));
                    continue;
                }

                inputFields.Add(field.Id, fieldService.GetField(field.Id));
            }

            foreach (var field in lookupTable.VirtualFields)
            {
                // A virtual field that appears twice is added only once.
                if (outputFields.ContainsKey(field.Id) || lineItemOutputFields.ContainsKey(field.Id)) continue;

                if (usedLineItemTableIdsInLookup.Contains(field.Id))
                {
                    lineItemOutputFields.Add(field.Id, fieldService.GetField(field.Id));
                    continue;
                }

                outputFields.Add(field.Id, fieldService.GetField(field.Id));
            }


            #region mapping header felder

            var headerRuleConditions = new List<RuleCondition>();
            var headerOutputMappings = new List<OutputMapping>();

            foreach (var fieldKvp in inputFields.Values)
            {
                var recognitionResult =
                    recognitionDocument.GetFinalResult(fieldKvp);

                if (recognitionResult == null)
                    return new List<LookupRule>();

                // The DocumentInputType value sets an extra requirement. Kreditor requires a
                // SupplierRefId field among the inputs, and Debitor requires a DebitorNumber
                // field. Without it no rules are created at all.
                if (documentInputDocTypeMappingId > 0 && recognitionResult.FieldId == documentInputDocTypeMappingId)
                {
                    if (recognitionResult.Text == DocumentInputType.Kreditor.ToString())
                    {
                        if (suppPhysNummerId <= 0)
                            return new List<LookupRule>();
                    }

                    else if (recognitionResult.Text == DocumentInputType.Debitor.ToString())
                    {
                        if (debPhysNummerId <= 0)
                            return new List<LookupRule>();
                    }
                }

                headerRuleConditions.Add(CreateRuleCondition(recognitionResult, fieldKvp.Id));
            }

            foreach (var fieldKvp in outputFields.Values)
            {
                var recognitionResult =
                    recognitionDocument.GetFinalResult(fieldKvp);

                if (recognitionResult == null)
                    return new List<LookupRule>();

                // Output values are learned only when a lookup produced them. A value from any
                // other recognition source cancels rule creation for this table.
                if (recognitionResult.RecognitionSource != RecognitionSource.Lookup)
                    return new List<LookupRule>();

                headerOutputMappings.Add(CreateOutputmapping(recognitionResult, fieldKvp.Id));
            }


            #endregion

            List<LookupRule> createdRules = new List<LookupRule>();


            // With any line-item field involved, rules are built per row only. If no row
            // qualifies, the result is empty even when header values are present.
            if (lineItemOutputFields.Count > 0 || lineItemInputFields.Count > 0)
            {

                var tables = new List<TableContainer>();

                // Each line-item table's final data is read from the document and used only if the
                // document has it.
                foreach (var lineItemTable in lineItemTables)
                {

                    LineItemDataTable recognitionLineItemTable =
                        recognitionDocument.GetFinalTable(lineItemTable.Id);

                    if (recognitionLineItemTable != null)
                    {
                        foreach (var recognitionLineItemRow in recognitionLineItemTable.Rows)
                        {
                            var container = new TableContainer();
                            // The row is kept only if every line-item output and input cell has
                            // text. An empty or missing cell clears the flag, and the row is
                            // skipped.
                            bool abort = true;

                            foreach (var fieldKvp in lineItemOutputFields)
                            {
                                var cell = recognitionLineItemRow[fieldKvp.Value.Name];
                                if (cell == null || String.IsNullOrEmpty(cell.Text))
                                {
                                    abort = false;
                                    break;
                                }

                                container.OutputMappings.Add(CreateOutputmapping(cell.RecognitionResult,
                                    fieldKvp.Value.Id));
                            }

                            foreach (var fieldKvp in lineItemInputFields)
                            {
                                var cell = recognitionLineItemRow[fieldKvp.Value.Name];
                                if (cell == null || String.IsNullOrEmpty(cell.Text))
                                {
                                    abort = false;
                                    break;
                                }

                                container.RuleConditions.Add(CreateRuleCondition(cell.RecognitionResult,
                                    fieldKvp.Value.Id));
                            }

                            if (abort)
                                tables.Add(container);
                        }

                    }

                }


                // regeln

                foreach (var tableContainer in tables)
                {
                    var rule = new LookupRule {Name = "Autotraining Rule"};
                    CreateRule(lookupTable, headerRuleConditions, headerOutputMappings, rule);
                    CreateRule(lookupTable, tableContainer.RuleConditions, tableContainer.OutputMappings, rule);
                    createdRules.Add(rule);
                }
            }
            else
            {
                var rule = new LookupRule {Name = "Autotraining Rule"};
                CreateRule(lookupTable, headerRuleConditions, headerOutputMappings, rule);
                createdRules.Add(rule);
            }

            // All rules hash alike in LookupRuleComparar, so Distinct compares each pair with
            // Equals and keeps the first rule of each equal set.
            createdRules = createdRules.Distinct(new LookupRuleComparar()).ToList();

            if (createdRules.Count > 0)
            {
                var conflictService = ServiceFactory.Get<ILookupConflictService>();

                var entriesToRemove = new List<LookupRule>();

                // Each rule is checked against the whole candidate list. Every rule named in a
                // reported conflict entry is collected, so all rules involved in a conflict are
                // dropped.
                foreach (var rule in createdRules)
                {
                    var conflicts = conflictService.CheckForConflict(rule, createdRules);
                    if (conflicts != null && conflicts.Count > 0)
                    {
                        foreach (var conflict in conflicts)
                        {
                            foreach (var conflictEntry in conflict.LookupRuleConflictEntries)
                            {
                                entriesToRemove.Add(conflictEntry.LookupRule);
                            }
                        }
                    }
                }

                // The rules are removed only after the check loop ends, because changing
                // createdRules while enumerating it would throw. Remove drops one occurrence per
                // collected entry.
                foreach (var lookupRule in entriesToRemove)
                {
                    createdRules.Remove(lookupRule);
                }
            }


            return createdRules;
        }



        //erstellt temporäre lookups; die noch nicht in der datenbank gespeichert sind

        private void CreateRule(LookupTable table, List<RuleCondition> fieldRuleConditions, List<OutputMapping> fieldOutputMappings, LookupRule rule)
        {
            // Links the rule to its table and appends clones of the given mappings and conditions.
            // It can be called twice on one rule, first with the header lists and then with a
            // row's lists.
            rule.LookupTable = table;

            foreach (var currentOutputMapping in fieldOutputMappings)
            {
                // Cloning matters here because the header lists are shared by every row rule.
                // Without clones, all rules would hold the same condition and mapping objects.
                rule.CreateAndGetDefaultOutputgroup().OutputMappings.Add((OutputMapping)currentOutputMapping.Clone());
            }

            foreach (var ruleCondition in fieldRuleConditions)
            {
                rule.RuleConditions.Add((RuleCondition)ruleCondition.Clone());
            }
        }
        
        #endregion

        private void OnLookupAutoTrainingNeedsUserReaction(LookupAutoTrainingNeedsUserReactionEventArgs e)
        {
            // The null check avoids a NullReferenceException when nothing is subscribed. The args
            // then reach ProcessAutoLearning exactly as they were constructed.
            if (LookupAutoTrainingNeedsUserReaction != null)
            {
                LookupAutoTrainingNeedsUserReaction(this, e);
            }
        }

        /// <summary>
        /// Builds an active Like condition on the field with the recognized text as its value, so
        /// the learned rule matches documents showing that text.
        /// </summary>
        public RuleCondition CreateRuleCondition(RecognitionResult result, int fieldId)
        {
            var ruleCondition = new RuleCondition();
            ruleCondition.CheckType = CheckType.Like;
            ruleCondition.CheckValue = result.Text;
            ruleCondition.FieldId = fieldId;
            ruleCondition.IsActive = true;
            return ruleCondition;
        }

        /// <summary>
        /// Builds an active mapping that writes the recognized text into the given output field.
        /// </summary>
        public OutputMapping CreateOutputmapping(RecognitionResult result, int fieldId)
        {
            var outputMapping = new OutputMapping();
            outputMapping.FieldId = fieldId;
            outputMapping.OutputValue = result.Text;
            outputMapping.IsActive = true;
            return outputMapping;

        }

    }

    /// <summary>
    /// Holds the conditions and output mappings collected from one line-item row until
    /// CreateLookupRules merges them with the header values into a rule.
    /// </summary>
    class TableContainer
    {
        private List<RuleCondition> _ruleConditions = new List<RuleCondition>();

        public List<RuleCondition> RuleConditions
        {
            get { return _ruleConditions; }
            set { _ruleConditions = value; }
        }

        private List<OutputMapping> _outputMappings = new List<OutputMapping>();

        public List<OutputMapping> OutputMappings
        {
            get { return _outputMappings; }
            set { _outputMappings = value; }
        }

        public TableContainer()
        {
            
        }

    }

    /// <summary>
    /// Equality for candidate rules, used by Distinct in CreateLookupRules. Two rules are equal
    /// when CompareTo with all four flags set returns true.
    /// </summary>
    public class LookupRuleComparar : IEqualityComparer<LookupRule>
    {
        public bool Equals(LookupRule x, LookupRule y)
        {
            if (x != null && y == null) return false;
           
            return x.CompareTo(y,true,true,true,true);
        }

        public int GetHashCode(LookupRule obj)
        {
            // A constant hash puts every rule in one bucket, so equality is decided by Equals
            // alone.
            return 1;
        }
    }

}
