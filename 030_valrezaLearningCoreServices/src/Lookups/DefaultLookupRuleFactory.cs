/*
 * Builds default lookup rules for one lookup table of a profile, picks the rule set by the table's
 * InternalName, and saves them. Nothing is built unless the profile is a booking product.
 * CreateDefaultRules looks up fields by internal name through services taken from the IoC kernel.
 * It builds each candidate rule with CreateLookupRule, CreateSubDoctypeRule or AddTaxRateKeyRule,
 * then hands every candidate to AddDefaultRulesIfIsNewAndInserted. That method drops null rules,
 * rules that use fields the table lacks, and rules equal to an existing one; the rest are inserted
 * through the rule service and returned. Before any branch runs, GetOrCreateAlwaysSuccesfulCheck
 * may add a condition type to the table and save the table.
 */
namespace valreza.Learning.Core.Services.Lookups
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using valreza.AF.Common.IoC_Kernel;
    using valreza.AF.Common.Logging;
    using valreza.CaptureThis.Common.Lookup;
    using valreza.CaptureThis.Common.Profiles;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.Learning.Core.IServices;
    using valreza.Learning.Core.IServices.Lookup;
    using valreza.Learning.Domain.Entities.Lookup;
    using valreza.Learning.Domain.Entities.Profiles;
    using valreza.Learning.Domain.Entities.Recognition;
    using Ninject;

    /// <summary>
    /// Holds no state besides the injected rule service. It changes the LookupTable passed in,
    /// through GetOrCreateAlwaysSuccesfulCheck, and the stored rule set.
    /// </summary>
    public class DefaultLookupRuleFactory
    {
        /// <summary>
        /// One static logger shared by all instances. It records unsupported tables and rules
        /// skipped because of missing fields.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(DefaultLookupRuleFactory));

        /// <summary>
        /// Sets rule priorities, updates search and display names, detects duplicates and inserts
        /// new rules.
        /// </summary>
        private readonly ILookupRuleService _lookupRuleService;

        public DefaultLookupRuleFactory(ILookupRuleService lookupRuleService)
        {
            if (lookupRuleService == null) throw new ArgumentNullException(nameof(lookupRuleService));

            _lookupRuleService = lookupRuleService;
        }

        /// <summary>
        /// The returned list holds only rules inserted during this call; rejected or already
        /// existing rules are left out. A profile that is not a booking product gets an empty list
        /// and no service is called.
        /// </summary>
        public List<LookupRule> CreateDefaultRules(LookupTable lookupTable, Profile profile)
        {
            var defaultRules = new List<LookupRule>();

            if (profile.IsBookingProduct())
            {
                // These services are resolved from the global kernel at call time, not injected,
                // so they must be registered in the kernel before this method runs.
                var fieldService = Kernel.Instance.Get<IFieldService>();
                // Used only by the FormalCheck branch, as a membership filter on internal names.
                var allFields = fieldService.GetFields();

                var profileService = Kernel.Instance.Get<IProfileService>();
                // Used only by the FactualCheck branch, to limit status and detail fields to those
                // this profile uses.
                var relevantFieldsForProfile = profileService.GetRelevantFieldsForProfile(profile);

                // The customer and supplier fields feed only the FormalCheck rule; the sub-doctype
                // field is the output of every Doctype rule.
                var customerIdField = fieldService.GetFieldByInternalName("ExternalClientNumber");
                var supplierIdField = fieldService.GetFieldByInternalName("SupplierRefId");
                var subDoctypeField = fieldService.GetFieldByInternalName("SubDoctype");

                // Runs for every booking profile before the table name is checked, so the table
                // can be changed and saved even when its name matches no branch.
                var alwaysSuccesfulCheckType = GetOrCreateAlwaysSuccesfulCheck(lookupTable);

                // Four rules set SubDoctype from whether a reference number is found. All of them
                // get the fixed priority 999990 from CreateSubDoctypeRule.
                if (lookupTable.InternalName == "Doctype")
                {
                    var orderNumberOnDocumentField = fieldService.GetFieldByInternalName("OrderNo");
                    var deliveryNumberOnDocumentField = fieldService.GetFieldByInternalName("DeliveryNoteNumber");
                    var jobNumberOnDocumentField = fieldService.GetFieldByInternalName("JobNumber");

                    //purchase invoice for sale
                    var rule = CreateSubDoctypeRule(lookupTable, orderNumberOnDocumentField, subDoctypeField, "Warenrechnung", CheckType.COMPLEX_CONDITION_TRUE);
                    // Every candidate goes through this helper, which inserts it only if its
                    // fields exist on the table and no equal rule already exists.
                    AddDefaultRulesIfIsNewAndInserted(profile, rule, defaultRules);

                    // This rule gives the same output as the order-number rule, but is triggered
                    // by the delivery-note number.
                    rule = CreateSubDoctypeRule(lookupTable, deliveryNumberOnDocumentField, subDoctypeField, "Warenrechnung", CheckType.COMPLEX_CONDITION_TRUE);
                    AddDefaultRulesIfIsNewAndInserted(profile, rule, defaultRules);

                    //invoice for transport costs
                    rule = CreateSubDoctypeRule(lookupTable, jobNumberOnDocumentField, subDoctypeField, "Speditionsrechnung", CheckType.COMPLEX_CONDITION_TRUE);
                    AddDefaultRulesIfIsNewAndInserted(profile, rule, defaultRules);

                    //invoice for service
                    rule = CreateSubDoctypeRule(lookupTable, orderNumberOnDocumentField, subDoctypeField, "Kostenrechnung", CheckType.COMPLEX_CONDITION_FALSE);
                    // Uses the same order-number field as the first rule with the opposite check
                    // type, so the two rules split on that one field.
                    AddDefaultRulesIfIsNewAndInserted(profile, rule, defaultRules);
                }
                else if (lookupTable.InternalName == "TableAndLineCategories")
                {
                    // Description is the condition field for every keyword rule below;
                    // LineCategory receives each category value.
                    var descriptionField = fieldService.GetFieldByInternalName("Description");
                    var staticTextField = fieldService.GetFieldByInternalName("StaticText");
                    var lineCategoryField = fieldService.GetFieldByInternalName("LineCategory");

                    //discount
                    var rule = CreateLookupRule(lookupTable).AddCondition(descriptionField.Id, CheckType.Contains, $@"Rabatt{Environment.NewLine}Abzüge").AddOutput(lineCategoryField.Id, "Discount");
                    AddDefaultRulesIfIsNewAndInserted(profile, rule, defaultRules);

                    //surcharge
                    rule = CreateLookupRule(lookupTable).AddCondition(descriptionField.Id, CheckType.Contains, $@"Zuschläge{Environment.NewLine}Zuschlag").AddOutput(lineCategoryField.Id, "AdditionalCharge");
                    AddDefaultRulesIfIsNewAndInserted(profile, rule, defaultRules);

                    //shipping
                    rule = CreateLookupRule(lookupTable).AddCondition(descriptionField.Id, CheckType.Contains, @"Versand").AddOutput(lineCategoryField.Id, "Shipping");
                    AddDefaultRulesIfIsNewAndInserted(profile, rule, defaultRules);

                    //packaging
                    rule = CreateLookupRule(lookupTable).AddCondition(descriptionField.Id, CheckType.Contains, @"Verpackung").AddOutput(lineCategoryField.Id, "Packaging");
                    AddDefaultRulesIfIsNewAndInserted(profile, rule, defaultRules);

                    // Three terms joined by newlines map to a single category,
                    // PackagingAndShipping.
                    rule = CreateLookupRule(lookupTable).AddCondition(descriptionField.Id, CheckType.Contains, $"Bezugskosten{Environment.NewLine}Lieferung{Environment.NewLine}Zoll").AddOutput(lineCategoryField.Id, "PackagingAndShipping");
                    AddDefaultRulesIfIsNewAndInserted(profile, rule, defaultRules);

                    //article
                    rule = CreateLookupRule(lookupTable);
                    // This rule has no field condition: its only condition is the
                    // always-successful custom type, given by TypeName with the value true. Its
                    // priority comes from InitializePriorizationForRule, as for the keyword rules.
                    rule.AddCondition(alwaysSuccesfulCheckType.TypeName, true).AddOutput(lineCategoryField.Id, "AmountOfGoods");
                    AddDefaultRulesIfIsNewAndInserted(profile, rule, defaultRules);
                }
                else if (lookupTable.InternalName == "FactualCheck")
                {
                    // These five status fields receive the NOK catch-all rules added after the
                    // loop.
                    var articleCheckStatusField = fieldService.GetFieldByInternalName("ArticleCheckStatus");
                    var orderCheckStatusField = fieldService.GetFieldByInternalName("OrderCheckStatus");
                    var deliveryCheckStatusField = fieldService.GetFieldByInternalName("DeliveryCheckStatus");
                    var jobCheckStatusField = fieldService.GetFieldByInternalName("JobNumberCheckStatus");
                    var factualCheckStatusField = fieldService.GetFieldByInternalName("FactualCheckStatus");

                    // Takes only the header status fields this profile uses. Each one is the
                    // output field of the OK rules built from its detail fields.
                    var factualCheckStatusFields = relevantFieldsForProfile.Where(x => InternalNameFieldMapper.IsFactualCheckHeaderStatusField(x.InternalName)).ToList();
                    foreach (var factualCheckStatusHeaderField in factualCheckStatusFields)
                    {
                        // The two lookups differ only in their third and fourth flags. Each
                        // resulting list of detail names is turned into OK rules on its own.
                        var factualStatusDetailFieldsRows = InternalNameFieldMapper.GetFactualStatusDetailFields(factualCheckStatusHeaderField.InternalName, true, false, false, true);

                        CreateLookupRulesForFactualFields(profile, factualStatusDetailFieldsRows, relevantFieldsForProfile, factualCheckStatusHeaderField, defaultRules, lookupTable);

                        factualStatusDetailFieldsRows = InternalNameFieldMapper.GetFactualStatusDetailFields(factualCheckStatusHeaderField.InternalName, true, false, true, false);
                        CreateLookupRulesForFactualFields(profile, factualStatusDetailFieldsRows, relevantFieldsForProfile, factualCheckStatusHeaderField, defaultRules, lookupTable);
                    }

                    // CreateLookupRule returns null when the output field is not a virtual field
                    // of the table, and the add helper then skips that rule. A missing status
                    // field therefore drops only its own NOK rule.
                    var rule = CreateLookupRule(lookupTable, alwaysSuccesfulCheckType, articleCheckStatusField, "NOK", RuleStatus.Active);
                    AddDefaultRulesIfIsNewAndInserted(profile, rule, defaultRules);
                    rule = CreateLookupRule(lookupTable, alwaysSuccesfulCheckType, orderCheckStatusField, "NOK", RuleStatus.Active);
                    AddDefaultRulesIfIsNewAndInserted(profile, rule, defaultRules);
                    rule = CreateLookupRule(lookupTable, alwaysSuccesfulCheckType, deliveryCheckStatusField, "NOK", RuleStatus.Active);
                    AddDefaultRulesIfIsNewAndInserted(profile, rule, defaultRules);
                    rule = CreateLookupRule(lookupTable, alwaysSuccesfulCheckType, jobCheckStatusField, "NOK", RuleStatus.Active);
                    AddDefaultRulesIfIsNewAndInserted(profile, rule, defaultRules);
                    rule = CreateLookupRule(lookupTable, alwaysSuccesfulCheckType, factualCheckStatusField, "NOK", RuleStatus.Active);
                    AddDefaultRulesIfIsNewAndInserted(profile, rule, defaultRules);

                }
                else if (lookupTable.InternalName == "Accounting")
                {
                    var taxRateField = fieldService.GetFieldByInternalName("TaxRate");
                    var taxRate1Field = fieldService.GetFieldByInternalName("TaxRate1");
                    var taxRate2Field = fieldService.GetFieldByInternalName("TaxRate2");
                    var taxRate3Field = fieldService.GetFieldByInternalName("TaxRate3");
                    var taxRateKeyField = fieldService.GetFieldByInternalName("TaxRateKey");
                    var taxRateKey1Field = fieldService.GetFieldByInternalName("TaxRateKey1");
                    var taxRateKey2Field = fieldService.GetFieldByInternalName("TaxRateKey2");
                    var taxRateKey3Field = fieldService.GetFieldByInternalName("TaxRateKey3");

                    // Die TaxRate Werte werden auf TaxRate kopiert und die Verknüpfung wird gelesen von TaxRate1 nach TaxRateKey1
                    decimal? baseTaxRate1 = profile.GetCustomSettingValue<decimal>(ProfileCustomSettingConstants.BaseTaxRate1, 19.0m);
                    decimal? baseTaxRate2 = profile.GetCustomSettingValue<decimal>(ProfileCustomSettingConstants.BaseTaxRate2, 7.0m);
                    decimal? baseTaxRate3 = profile.GetCustomSettingValue<decimal>(ProfileCustomSettingConstants.BaseTaxRate3, 0.0m);

                    // The alternatives default to null, and AddTaxRateKeyRule returns null for
                    // them, so an unset alternative adds no rule.
                    var baseTaxRate1Alt = profile.GetCustomSettingValue<decimal?>(ProfileCustomSettingConstants.BaseTaxRate1Alternative, null);
                    var baseTaxRate2Alt = profile.GetCustomSettingValue<decimal?>(ProfileCustomSettingConstants.BaseTaxRate2Alternative, null);
                    var baseTaxRate3Alt = profile.GetCustomSettingValue<decimal?>(ProfileCustomSettingConstants.BaseTaxRate3Alternative, null);

                    // Die TaxRate Werte der spezialisierten Felder (1 bis 3) werden mit den Ausgabewerten des Steuersatzkennzeichens gefüllt
                    var rule = AddTaxRateKeyRule(lookupTable, profile, baseTaxRate1, taxRate1Field, taxRateKey1Field);
                    AddDefaultRulesIfIsNewAndInserted(profile, rule, defaultRules);
                    rule = AddTaxRateKeyRule(lookupTable, profile, baseTaxRate2, taxRate2Field, taxRateKey2Field);
                    AddDefaultRulesIfIsNewAndInserted(profile, rule, defaultRules);
                    rule = AddTaxRateKeyRule(lookupTable, profile, baseTaxRate3, taxRate3Field, taxRateKey3Field);
                    AddDefaultRulesIfIsNewAndInserted(profile, rule, defaultRules);

                    // Es werden noch die alternativ Werte auf den spezialisiserten Feldern übernommen obwohl diese eine Aufteilung nach TaxRate vorsehen.
                    rule = AddTaxRateKeyRule(lookupTable, profile, baseTaxRate1Alt, taxRate1Field, taxRateKey1Field);
                    AddDefaultRulesIfIsNewAndInserted(profile, rule, defaultRules);
                    rule = AddTaxRateKeyRule(lookupTable, profile, baseTaxRate2Alt, taxRate2Field, taxRateKey2Field);
                    AddDefaultRulesIfIsNewAndInserted(profile, rule, defaultRules);
                    rule = AddTaxRateKeyRule(lookupTable, profile, baseTaxRate3Alt, taxRate3Field, taxRateKey3Field);
                    AddDefaultRulesIfIsNewAndInserted(profile, rule, defaultRules);

                    // Die TaxRate Werte werden auf Basis der Profilangaben auf die Kennzeichenfelder übernommen.
                    rule = AddTaxRateKeyRule(lookupTable, profile, baseTaxRate1, taxRateField, taxRateKeyField);
                    AddDefaultRulesIfIsNewAndInserted(profile, rule, defaultRules);
                    rule = AddTaxRateKeyRule(lookupTable, profile, baseTaxRate2, taxRateField, taxRateKeyField);
                    AddDefaultRulesIfIsNewAndInserted(profile, rule, defaultRules);
                    rule = AddTaxRateKeyRule(lookupTable, profile, baseTaxRate3, taxRateField, taxRateKeyField);
                    AddDefaultRulesIfIsNewAndInserted(profile, rule, defaultRules);
                    rule = AddTaxRateKeyRule(lookupTable, profile, baseTaxRate1Alt, taxRateField, taxRateKeyField);
                    AddDefaultRulesIfIsNewAndInserted(profile, rule, defaultRules);
                    rule = AddTaxRateKeyRule(lookupTable, profile, baseTaxRate2Alt, taxRateField, taxRateKeyField);
                    AddDefaultRulesIfIsNewAndInserted(profile, rule, defaultRules);
                    rule = AddTaxRateKeyRule(lookupTable, profile, baseTaxRate3Alt, taxRateField, taxRateKeyField);
                    AddDefaultRulesIfIsNewAndInserted(profile, rule, defaultRules);

                    // Falls back to "EUR" when the setting is absent. An empty or blank stored
                    // value skips the currency rule.
                    var currencyString = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.ACCOUNTING_COMPANY_CURRENCY, "EUR");
                    if (!string.IsNullOrWhiteSpace(currencyString))
                    {
                        rule = CreateLookupRule(lookupTable);
                        var currencyUnitField = fieldService.GetFieldByInternalName("CurrencyUnit");
                        rule.AddCondition(alwaysSuccesfulCheckType.TypeName, true).AddOutput(currencyUnitField.Id, currencyString);
                        AddDefaultRulesIfIsNewAndInserted(profile, rule, defaultRules);
                    }
                }
                else if (lookupTable.InternalName == "FormalCheck")
                {
                    // The in-allFields filter applies to all formal check predicates.
                    var allFormalCreckFields = fieldService.GetFields().Where(x =>
                        allFields.Any(cf => cf.InternalName == x.InternalName)
                        && (InternalNameFieldMapper.IsOldTawLawStatusField(x.InternalName)
                        || InternalNameFieldMapper.IsOldTawLawTextField(x.InternalName)
                        || InternalNameFieldMapper.IsFormalValidationStatusField(x.InternalName)
                        || InternalNameFieldMapper.IsFormalValidationTextField(x.InternalName))).ToList();


                    // FormalCheckStatus is the output field of both the OK rule and the NOK rule
                    // in this branch.
                    var globalStatusField = fieldService.GetFieldByInternalName("FormalCheckStatus");
                    // Only the old status fields become conditions; the text fields picked above
                    // add no condition.
                    var fieldsOfJob2 = allFormalCreckFields
                        .Where(f => InternalNameFieldMapper.IsOldTawLawStatusField(f.InternalName))
                        .ToList();

                    const string outputValue = "Formale Prüfung: Standardregel";
                    // The output mapping is built by hand, not with AddOutput, and is added to a
                    // new group after all conditions are in place.
                    var mapping = new OutputMapping { IsActive = true, FieldId = globalStatusField.Id, OutputValue = "FORMALCHECK_OK" }; // status formalcheck ok
                    var smapping = new OutputMappingGroup();
                    // Built directly rather than through CreateLookupRule, so
                    // InitializePriorizationForRule is not called. Priority stays at the fixed
                    // 999990 and the status is ActiveForLearning.
                    var rule = new LookupRule()
                    {
                        LookupTable = lookupTable,
                        Status = RuleStatus.ActiveForLearning,
                        Prio = 999990 //sehr niedrige Prio gibt die tiefste Priorisierung
                    };
                    // The customer and supplier conditions use COMPLEX_CONDITION_TRUE with no
                    // check value.
                    rule.RuleConditions.Add(new RuleCondition() { FieldId = customerIdField.Id, CustomSettingImpl = null, CheckType = CheckType.COMPLEX_CONDITION_TRUE, IsActive = true });
                    rule.RuleConditions.Add(new RuleCondition() { FieldId = supplierIdField.Id, CustomSettingImpl = null, CheckType = CheckType.COMPLEX_CONDITION_TRUE, IsActive = true });

                    // This filter is applied to fields already limited to status fields. The loop
                    // below therefore adds conditions for each distinct status field.
                    fieldsOfJob2 = fieldsOfJob2.Where(f => InternalNameFieldMapper.IsOldTawLawStatusField(f.InternalName)).Distinct().ToList();

                    foreach (var field in fieldsOfJob2)
                    {
                        // Each status field must equal the literal string "True", compared as
                        // text.
                        rule.RuleConditions.Add(new RuleCondition() { CheckType = CheckType.Equal, CustomSettingImpl = null, FieldId = field.Id, CheckValue = "True", IsActive = true });
                    }

                    smapping.OutputMappings.Add(mapping);
                    rule.OutputMappingGroups.Add(smapping);

                    // If any customer, supplier or status field is not among the table's Fields,
                    // the whole OK rule is rejected.
                    AddDefaultRulesIfIsNewAndInserted(profile, rule, defaultRules);

                    //  ausser in den Feldern findet sich ein NOK-Status, dann OUTPUT auf dieses Feld = NOK
                    if (alwaysSuccesfulCheckType != null)
                    {
                        // Priority 999991 puts this rule directly after the OK rule's 999990. Like
                        // the OK rule, it is only active for learning.
                        var nokRule = CreateLookupRule(lookupTable, alwaysSuccesfulCheckType, globalStatusField, "FORMALCHECK_NOK", RuleStatus.ActiveForLearning, 999991);
                        AddDefaultRulesIfIsNewAndInserted(profile, nokRule, defaultRules);
                    }
                }
                else if (lookupTable.InternalName == "ApprovalWorkflow")
                {
                }
                else if (lookupTable.InternalName == "Export")
                {
                }
                else if (lookupTable.InternalName == "DarkProcessing")
                {
                }
                else
                {
                    // Only a warning is logged; the always-successful check may already have been
                    // added to the table and saved.
                    _log.Warn($"{lookupTable.InternalName} is not Supported for 'CreateDefaultRules'");
                }
            }

            return defaultRules;
        }

        /// <summary>
        /// Returns null for a missing rate so callers can pass unset alternatives without checking
        /// them first.
        /// </summary>
        private LookupRule AddTaxRateKeyRule(LookupTable lookupTable, Profile profile,
            decimal? taxRate, Field taxRateField, Field taxRateKeyField)
        {
            if (!taxRate.HasValue) return null;

            // With format "n" and de-DE, 19.0m becomes "19,00". The setting read is then
            // "{Default_TaxKey}_19,00", defaulting to "".
            var taxRateString = taxRate.Value.ToString("n", new System.Globalization.CultureInfo("de-DE"));
            var taxRateString2 = profile.GetCustomSettingValue($"{ProfileCustomSettingConstants.Default_TaxKey}_{taxRateString}", "");
            var rule = CreateLookupRule(lookupTable);
            // The condition value uses the current culture's decimal.ToString(), which keeps the
            // value's scale ("19.0" under invariant culture). It is not the de-DE string used to
            // find the key.
            rule
                .AddCondition(taxRateField.Id, CheckType.Equal, taxRate.ToString())
                .AddOutput(taxRateKeyField.Id, taxRateString2 ?? "");
            return rule;
        }

        /// <summary>
        /// Turns a list of detail field names into one or two OK rules for the header status field.
        /// An empty list adds nothing.
        /// </summary>
        private void CreateLookupRulesForFactualFields(Profile profile, List<string> factualStatusDetailFieldsRows, List<Field> relevantFieldsForProfile,
            Field outputStatusField, ICollection<LookupRule> defaultRules, LookupTable lookupTable)
        {
            if (factualStatusDetailFieldsRows.Any())
            {
                // Keeps only names that are relevant fields of the profile, in the order of
                // relevantFieldsForProfile.
                var factualStatusDetailFields = relevantFieldsForProfile.Where(x => factualStatusDetailFieldsRows.Contains(x.InternalName)).ToList();
                // When both a reference-system-unique status and a row-match status are present,
                // they go into separate rules. Example: from X_InReferenceSystemUniqueStatus,
                // X_RowmatchStatus, X_NumberOnDocumentStatus and X_Other, the first rule gets all
                // but Rowmatch and the second gets Rowmatch and X_Other.
                if (factualStatusDetailFields.Any(x => x.InternalName.EndsWith("InReferenceSystemUniqueStatus"))
                    && factualStatusDetailFields.Any(x => x.InternalName.EndsWith("RowmatchStatus")))
                {
                    CreateLookupRulesForFactualFields(profile, outputStatusField, defaultRules, lookupTable,
                        factualStatusDetailFields.Where(x => !x.InternalName.EndsWith("RowmatchStatus")).ToList());
                    CreateLookupRulesForFactualFields(profile, outputStatusField, defaultRules, lookupTable,
                        factualStatusDetailFields.Where(x =>
                            !x.InternalName.EndsWith("InReferenceSystemUniqueStatus")
                            && !x.InternalName.EndsWith("NumberOnDocumentStatus")).ToList());
                }
                else
                {
                    CreateLookupRulesForFactualFields(profile, outputStatusField, defaultRules, lookupTable,
                        factualStatusDetailFields);
                }
            }
        }

        /// <summary>
        /// Builds one rule that requires "OK" on every given field present in the table's Fields.
        /// Fields that are not present are logged and skipped; they do not reject the rule.
        /// </summary>
        private void CreateLookupRulesForFactualFields(Profile profile, Field outputStatusField, ICollection<LookupRule> defaultRules, LookupTable lookupTable,
            List<Field> fields)
        {
            // The rule is created, and prioritised by the service, before any check, so a rule
            // discarded below still had InitializePriorizationForRule run on it.
            var rule = CreateLookupRule(lookupTable);
            foreach (var field in fields)
            {
                if (lookupTable.Fields.Any(x => x.Id == field.Id))
                {
                    rule.AddCondition(field.Id, CheckType.Equal, "OK");
                }
                else
                {
                    _log.Warn($"{field.DisplayName} ist nicht als Bedingung auf {lookupTable.DisplayName} vorhanden");
                }
            }

            // A rule with no usable conditions is dropped silently, so an empty field list adds no
            // rule.
            if (rule.RuleConditions.Any())
            {
                // The output must be a virtual field of the table; if it is not, an error is
                // logged and the rule is discarded.
                if (lookupTable.VirtualFields.Any(x => x.Id == outputStatusField.Id))
                {
                    rule.AddOutput(outputStatusField.Id, "OK");
                }
                else
                {
                    _log.Error($"{outputStatusField.DisplayName} ist nicht als Ausgabe auf {lookupTable.DisplayName} vorhanden");
                    return;
                }
                AddDefaultRulesIfIsNewAndInserted(profile, rule, defaultRules);
            }
        }

        /// <summary>
        /// Default status is Active. The priority is set by the rule service based on the table.
        /// </summary>
        private LookupRule CreateLookupRule(LookupTable lookupTable, RuleStatus lookupRuleStatus = RuleStatus.Active)
        {
            var rule = new LookupRule { LookupTable = lookupTable, Status = lookupRuleStatus };
            _lookupRuleService.InitializePriorizationForRule(rule, lookupTable);
            return rule;
        }

        /// <summary>
        /// Builds a catch-all rule: the always-successful condition plus one output. The output
        /// field is matched by InternalNameOfField against the field's internal name, while the add
        /// helper later checks outputs by Id.
        /// </summary>
        private LookupRule CreateLookupRule(LookupTable lookupTable, CustomConditionType recognitionRunCheck, Field outputField, string outputValue, RuleStatus lookupRuleStatus, int? lookupRulePrio = null)
        {
            if (!lookupTable.VirtualFields.Any(x => x.InternalNameOfField == outputField.InternalName))
            {
                return null;
            }

            var rule = new LookupRule { LookupTable = lookupTable, Status = lookupRuleStatus };
            // An explicit priority skips the service's prioritisation entirely.
            if (lookupRulePrio != null)
            {
                rule.Prio = lookupRulePrio.Value;
            }
            else
            {
                _lookupRuleService.InitializePriorizationForRule(rule, lookupTable);
            }

            rule.AddCondition(recognitionRunCheck.TypeName, true).AddOutput(outputField.Id, outputValue);
            return rule;
        }

        /// <summary>
        /// Static and never uses the rule service; every sub-doctype rule gets the fixed priority
        /// 999990. The condition has a check type but no check value.
        /// </summary>
        private static LookupRule CreateSubDoctypeRule(LookupTable lookupTable, Field conditionField,
            Field subDoctypeField, string outputValue, CheckType checkType)
        {
            var rule = new LookupRule { LookupTable = lookupTable, Status = RuleStatus.Active, Prio = 999990 };
            rule
                .AddCondition(conditionField.Id, checkType)
                .AddOutput(subDoctypeField.Id, outputValue);
            return rule;
        }

        /// <summary>
        /// Finds the always-successful type by substring match on TypeName. SingleOrDefault throws
        /// if more than one type matches.
        /// </summary>
        private CustomConditionType GetOrCreateAlwaysSuccesfulCheck(LookupTable lookupTable)
        {
            CustomConditionType alwaysSuccesfulCheckType = null;
            if (lookupTable.CustomConditionTypes.Any(t => t.TypeName.Contains("AlwaysSuccesfulCheck")))
            {
                // The Any check above already ensures a match, so this returns the type already
                // attached to the table.
                alwaysSuccesfulCheckType = lookupTable.CustomConditionTypes.SingleOrDefault(t => t.TypeName.Contains("AlwaysSuccesfulCheck"));
            }
            else
            {
                //Typ wird in der Datenbank im Standard gepflegt welcher anschliessend in die alten Lookuptable geschrieben werden muss
                var customConditionsTypes = Kernel.Instance.Get<ICustomConditionTypeService>().List();
                // The same substring match is applied to the full list from the condition type
                // service.
                alwaysSuccesfulCheckType = customConditionsTypes.SingleOrDefault(x => x.TypeName.Contains("AlwaysSuccesfulCheck"));
                lookupTable.CustomConditionTypes.Add(alwaysSuccesfulCheckType);

                var lookupTableService = Kernel.Instance.Get<ILookupTableService>();
                // Saves the table right away so the added condition type is stored before rules
                // that refer to it are inserted.
                lookupTableService.UpdateLookupTable(lookupTable);
            }
            return alwaysSuccesfulCheckType;
        }

        /// <summary>
        /// Returns true only when the rule passed every check and was inserted; it is also appended
        /// to defaultRules only in that case.
        /// </summary>
        private bool AddDefaultRulesIfIsNewAndInserted(Profile profile, LookupRule lookupRule, ICollection<LookupRule> defaultRules)
        {
            if (lookupRule == null) return false;
            var lookupTable = lookupRule.LookupTable;

            foreach (var ruleCondition in lookupRule.RuleConditions)
            {
                // Conditions without a FieldId, such as custom condition types, pass this check;
                // field conditions must use one of the table's Fields.
                if (ruleCondition.FieldId.HasValue && !lookupTable.Fields.Any(x => x.Id == ruleCondition.FieldId))
                {
                    _log.Warn($"{ruleCondition.FieldId} ist nicht als Bedingung auf {lookupTable.DisplayName} vorhanden");
                    return false;
                }
            }

            // Outputs are checked against VirtualFields, across all output mapping groups. One
            // missing field rejects the whole rule.
            foreach (var outputMapping in lookupRule.OutputMappingGroups.SelectMany(x => x.OutputMappings))
            {
                if (!lookupTable.VirtualFields.Any(x => x.Id == outputMapping.FieldId))
                {
                    _log.Warn($"{outputMapping.FieldId} ist nicht als Bedingung auf {lookupTable.DisplayName} vorhanden");
                    return false;
                }
            }

            // Names are updated with the profile id before the equality check, so EqualRuleExists
            // compares the rule with its names already set.
            _lookupRuleService.UpdateRuleSearchAndDisplayNames(lookupRule, profile.Id);
            if (!_lookupRuleService.EqualRuleExists(lookupRule))
            {
                _lookupRuleService.InsertRule(lookupRule);
                defaultRules.Add(lookupRule);
                return true;
            }
            return false;
        }
    }
}
