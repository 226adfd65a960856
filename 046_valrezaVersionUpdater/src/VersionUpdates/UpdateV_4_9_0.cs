/*
 * Runs the bundled 4.9.0 script, then branches on two conditions: whether the database is empty or
 * a development one, and whether the default profile is a booking product. Empty or development
 * booking databases get six extra fields on their invoice and credit-note doctypes. Every
 * installation gets lookup table internal names updated. Booking installations also get the Export
 * lookup table's condition types and two default export rules. The lookup tables are re-sorted by
 * priority as the last step.
 */
using System;
using System.Linq;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.CaptureIntelligence.Services.CustomSettings.Conditions;
using valreza.CaptureThis.Common.Lookup;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;
using Ninject;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 9, 0, 0, 0)]
    [VersionDescription("4.9.0 Konfigurierbarer Export")]
    public class UpdateV_4_9_0 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_9_0));

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_9_0);

            // Both flags come from the UpdaterSession singleton; either one being true enables the
            // doctype extension below.
            var isEmptyOrDevDatabase = UpdaterSession.Instance.IsDatabaseEmpty || UpdaterSession.Instance.IsDevelopmentDatabase;

            var fieldService = serviceFactory.Get<IFieldService>();

            var profileService = serviceFactory.Get<IProfileService>();
            var defaultProfile = profileService.GetDefaultProfile();

            // Read once and reused for both the doctype branch and the export-rule branch.
            var isBookingInstallation = defaultProfile.IsBookingProduct();

            if (isEmptyOrDevDatabase)
            {
                if (isBookingInstallation)
                {
                    var doctypeService = Kernel.Instance.Get<IDoctypeService>();
                    // Keeps only doctypes whose StandardDoctype counts as an invoice or a credit
                    // note under StandardDoctypeExtensions.
                    var doctypes = doctypeService.GetDoctypes().Where(x => CaptureThis.Common.Doctypes.StandardDoctypeExtensions.IsInvoice(x.StandardDoctype) || CaptureThis.Common.Doctypes.StandardDoctypeExtensions.IsCreditNote(x.StandardDoctype)).ToList();

                    // Each of the six fields is looked up by internal name and attached to the
                    // filtered doctypes.
                    CreateFieldHelper.AddFieldToDoctypes(fieldService.GetFieldByInternalName("SubDoctype"), doctypeService, doctypes);
                    CreateFieldHelper.AddFieldToDoctypes(fieldService.GetFieldByInternalName("Shipping"), doctypeService, doctypes);
                    CreateFieldHelper.AddFieldToDoctypes(fieldService.GetFieldByInternalName("Packaging"), doctypeService, doctypes);
                    CreateFieldHelper.AddFieldToDoctypes(fieldService.GetFieldByInternalName("PackagingAndShipping"), doctypeService, doctypes);
                    CreateFieldHelper.AddFieldToDoctypes(fieldService.GetFieldByInternalName("DiscountTotal"), doctypeService, doctypes);
                    CreateFieldHelper.AddFieldToDoctypes(fieldService.GetFieldByInternalName("AdditionalChargeTotal"), doctypeService, doctypes);

                    profileService.Update(defaultProfile);
                }
            }

            // Runs on every installation, whatever the database state or product type.
            var updater = new LookupTableInternalNameUpdater();
            updater.UpdateLookupTableInternalNames(serviceFactory);

            //Booking >= 4.9
            if (isBookingInstallation)
            {
                // Applies to booking installations on any database, not only empty or development
                // ones. Exceptions inside it are logged and swallowed, so ExecuteUpdate still
                // reports success.
                CreateDefaultExportSourceRules(serviceFactory, fieldService, defaultProfile);
            }

            var lookupTablePriorizer = Kernel.Instance.Get<ILookupTablePriorizer>();
            // Runs last, so any rules inserted by CreateDefaultExportSourceRules are already
            // stored when the sort happens.
            lookupTablePriorizer.SortByPrioAndUpdateIfRequired(true);

            return new StandardVersionUpdateResult
            {
                Success = true
            };
        }

        /// <summary>
        /// Does nothing if there is no lookup table with the internal name Export. Otherwise it
        /// attaches the two condition types needed by the default rules and saves the table only if
        /// something was added. It creates the two default rules only when the table has no rules
        /// yet, so running it again does not add duplicates.
        /// </summary>
        public static void CreateDefaultExportSourceRules(IServiceFactory serviceFactory, IFieldService fieldService, Profile profile)
        {
            try
            {
                var lookupTableService = Kernel.Instance.Get<ILookupTableService>();
                var lookupTables = lookupTableService.GetLookupTables();
                var exportTable = lookupTables.FirstOrDefault(x => x.InternalName == "Export");
                if (exportTable != null)
                {
                    var conditionTypeService = Kernel.Instance.Get<ICustomConditionTypeService>();
                    var customConditionTypes = conditionTypeService.ListAvailable(profile);

                    var isChanged = AddIfConditionNotExists(customConditionTypes, typeof(AlwaysSuccesfulCheck), exportTable);
                    // The call comes before `|| isChanged` so it always runs; written the other
                    // way round, short-circuiting would skip the second add once the first had
                    // succeeded.
                    isChanged = AddIfConditionNotExists(customConditionTypes, typeof(LineItemsCompleteByReferenceAndFromTraining), exportTable) || isChanged;
                    if (isChanged)
                    {
                        lookupTableService.UpdateLookupTable(exportTable);
                    }

                    var ruleService = serviceFactory.Get<ILookupRuleService>();
                    var existingRules = ruleService.GetLookupRulesForLookupTable(exportTable, true);
                    // Any existing rule blocks both default rules, including when only one of them
                    // was created earlier.
                    if (existingRules.Any())
                    {
                        return;
                    }

                    var dataSourceForExportField = fieldService.GetFieldByInternalName("DataSourceToExport");
                    CreateDefaultLineItemsRule(profile, exportTable, dataSourceForExportField, ruleService);
                    CreateDefaultHeadValuesRule(profile, exportTable, dataSourceForExportField, ruleService);
                }
            }
            catch (Exception e)
            {
                // Any failure, including one from rule creation, is only logged.
                _log.Error(e);
            }
        }

        /// <summary>
        /// Fallback rule: the always-true condition exports from the booking table of the head data. No
        /// status is set, so it keeps whatever default CreateLookupRule gives.
        /// </summary>
        private static void CreateDefaultHeadValuesRule(Profile profile, LookupTable exportTable, Learning.Domain.Entities.Recognition.Field dataSourceForExportField, ILookupRuleService lookupRuleService)
        {
            var rule = LookupRule.CreateLookupRule(exportTable);
            var ruleCondition = new RuleCondition();
            ruleCondition.IsActive = true;
            // The condition stores the same assembly-qualified name that AddIfConditionNotExists
            // matches on, with CheckValue set to bool.TrueString, which is "True".
            ruleCondition.CustomSettingImpl = typeof(AlwaysSuccesfulCheck).AssemblyQualifiedName;
            ruleCondition.CheckType = CheckType.CustomConditionSet;
            ruleCondition.CheckValue = bool.TrueString;

            rule.RuleConditions.Add(ruleCondition);

            var mapping = new OutputMapping();
            mapping.IsActive = true;
            mapping.FieldId = dataSourceForExportField.Id;
            // The mapping stores the enum member's name, here "Amounts", as the output value for
            // DataSourceToExport.
            mapping.OutputValue = Workflow.Core.BookingTableToUse.Amounts.ToString();
            rule.GetOrCreateDefaultOutputgroup().OutputMappings.Add(mapping);
            // The head-values rule gets 999995 and the line-items rule gets 999990.
            rule.Prio = 999995m;
            lookupRuleService.UpdateRuleSearchAndDisplayNames(rule, profile.Id);
            lookupRuleService.UpdateOrInsertRule(rule);
        }

        /// <summary>
        /// Builds a rule that sets DataSourceToExport from a
        /// LineItemsCompleteByReferenceAndFromTraining condition. Unlike the head-values rule, it
        /// sets an explicit Active status.
        /// </summary>
        private static void CreateDefaultLineItemsRule(Profile profile, LookupTable exportTable, Learning.Domain.Entities.Recognition.Field dataSourceForExportField, ILookupRuleService lookupRuleService)
        {
            var rule = LookupRule.CreateLookupRule(exportTable);
            var ruleCondition = new RuleCondition();
            ruleCondition.IsActive = true;
            ruleCondition.CustomSettingImpl = typeof(LineItemsCompleteByReferenceAndFromTraining).AssemblyQualifiedName;
            ruleCondition.CheckType = CheckType.CustomConditionSet;
            ruleCondition.CheckValue = bool.TrueString;

            rule.RuleConditions.Add(ruleCondition);

            var mapping = new OutputMapping();
            mapping.IsActive = true;
            mapping.FieldId = dataSourceForExportField.Id;

            // When the profile's COMPLETION_DISABLE_LINEITEM_GROUPING setting is true, the mapping
            // outputs LineItemsNotGrouped; otherwise it outputs LineItems.
            var disableLineitemGrouping = profile.GetCustomSettingValue(ProfileCustomSettingConstants.COMPLETION_DISABLE_LINEITEM_GROUPING, false);
            if (disableLineitemGrouping)
            {
                mapping.OutputValue = Workflow.Core.BookingTableToUse.LineItemsNotGrouped.ToString();
            }
            else
            {
                mapping.OutputValue = Workflow.Core.BookingTableToUse.LineItems.ToString();
            }

            rule.GetOrCreateDefaultOutputgroup().OutputMappings.Add(mapping);
            rule.Prio = 999990m;
            rule.Status = RuleStatus.Active;
            // Search and display names are set on the rule before UpdateOrInsertRule stores it.
            lookupRuleService.UpdateRuleSearchAndDisplayNames(rule, profile.Id);
            lookupRuleService.UpdateOrInsertRule(rule);
        }

        /// <summary>
        /// Returns true only when the type is found among the profile's available condition types
        /// and is not already on the table, and in that case it is added. For example, if the table
        /// already lists AlwaysSuccesfulCheck, or the profile doesn't offer it, the table is
        /// unchanged and the result is false.
        /// </summary>
        public static bool AddIfConditionNotExists(System.Collections.Generic.List<CustomConditionType> customConditionTypes, Type type, LookupTable exportTable)
        {
            bool result = false;
            // Matching compares TypeName with the type's AssemblyQualifiedName, so the assembly
            // identity must match as well as the class name.
            var typeFound = customConditionTypes.FirstOrDefault(x => x.TypeName == type.AssemblyQualifiedName);
            if (typeFound != null)
            {
                if (exportTable.CustomConditionTypes.All(x => x.TypeName != typeFound.TypeName))
                {
                    exportTable.CustomConditionTypes.Add(typeFound);
                    result = true;
                }
            }

            return result;
        }

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }
    }
}
