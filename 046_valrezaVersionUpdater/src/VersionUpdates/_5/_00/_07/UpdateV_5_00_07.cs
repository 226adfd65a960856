/*
 * Moves lookup data from the client-number fields with internal names "ExternalClientNumber" and
 * "MandantNo" to the company field, working over the lookup tables and lookup rules. First, each
 * table that holds a client-number field but no company field gets the company field appended.
 * Then rule conditions pointing at either client-number field are repointed to the company field,
 * and the changed rules are saved. Last, the "ExternalClientNumber" field is dropped from the
 * tables that hold it. ExecuteUpdate fetches the services into fields, and they must be set before
 * any helper runs.
 */
using System;
using System.Linq;
using System.Reflection;

using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;

using Iesi.Collections.Generic;

namespace valreza.VersionUpdater.VersionUpdates._5._00._07;

[Version(5, 0, 7, 0, 0, false, false)]
[VersionDescription("Entfernen des alten, doppelten Firmen-Eintrags für die Bedingungen in den Wenn-Dann-Regeln")]
public class UpdateV_5_00_07 : VersionUpdaterBase
{
	private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_5_00_07));
	private IFieldService _fieldService;
	private valreza.Learning.Core.IServices.CaptureIntelligence.ICustomSettingService _customSettingService;
	private ICIService _ciService;
	private valreza.Learning.Core.IServices.Lookup.ILookupTableService _lookupTableService;
	private valreza.Learning.Core.IServices.Lookup.ILookupRuleService _lookupRuleService;
	private IProfileService _profileService;

	public override string Module => SystemModules.CaptureThis_Core;

	public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
	{
		_fieldService = serviceFactory.Get<IFieldService>();
		_customSettingService = serviceFactory.Get<valreza.Learning.Core.IServices.CaptureIntelligence.ICustomSettingService>();
		_ciService = serviceFactory.Get<ICIService>();
		_lookupTableService = serviceFactory.Get<valreza.Learning.Core.IServices.Lookup.ILookupTableService>();
		_lookupRuleService = serviceFactory.Get<valreza.Learning.Core.IServices.Lookup.ILookupRuleService>();
		_profileService = serviceFactory.Get<IProfileService>();

		// The adding step must run before the removal step, because it finds the tables to extend
		// by the very field the removal step deletes; with the two swapped, no table would get the
		// company field.
		AddCompanyFieldToLookupTablesIfItHasExternalClientNumberField();
		MigrateLookupRuleConditionsFromExternalClientNumberToCompanyOrganizationvalreZa3("ExternalClientNumber");
		MigrateLookupRuleConditionsFromExternalClientNumberToCompanyOrganizationvalreZa3("MandantNo");
		RemoveOldExternalClientNumberFieldFromLookupTables();

		return new StandardVersionUpdateResult { Success = true };
	}

	private void AddCompanyFieldToLookupTablesIfItHasExternalClientNumberField()
	{
		var lookupTables = _lookupTableService.GetLookupTables();

		foreach (var lookupTable in lookupTables)
		{
			// Either source name qualifies a table, and the company-field check keeps the step
			// from appending a second copy to a table that already has it.
			var hasExternalClientNumberField = lookupTable.Fields.Any(field => field.InternalNameOfField == "ExternalClientNumber" || field.InternalNameOfField == "MandantNo");
			var hasCompanyField = lookupTable.Fields.Any(field => field.InternalNameOfField == "CompanyOrganizationvalreZa3");

			if (hasExternalClientNumberField && !hasCompanyField)
			{
				var companyField = _fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa3");
				var lookupField = FieldForLookup.Convert(companyField, "");
				lookupTable.Fields.Add(lookupField);
				_lookupTableService.UpdateLookupTable(lookupTable);
			}
		}
	}

	private void MigrateLookupRuleConditionsFromExternalClientNumberToCompanyOrganizationvalreZa3(string sourceFieldName)
	{
		var externalClientNumberField = _fieldService.GetFieldByInternalName(sourceFieldName);
		// A source field that does not exist ends this pass at once, so each of the two calls from
		// ExecuteUpdate stands on its own.
		if (externalClientNumberField == null)
		{
			return;
		}

		var companyOrganizationvalreZa3Field = _fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa3");
		var profile = _profileService.GetDefaultProfile();

		var lookupRules = _lookupRuleService.GetAllRules();
		foreach (var lookupRule in lookupRules)
		{
			var updateRequired = false;
			foreach (var ruleCondition in lookupRule.RuleConditions)
			{
				// All matching conditions of a rule are repointed in one pass and the rule is
				// saved once; for example, a rule with two conditions on the source field and one
				// on another field gets two changed conditions and a single save.
				if (ruleCondition.FieldId == externalClientNumberField.Id)
				{
					ruleCondition.FieldId = companyOrganizationvalreZa3Field.Id;
					updateRequired = true;
				}
			}
			if (updateRequired)
			{
				// This runs with the default profile's id before the first save, so both the first
				// save and the retry store what it sets on the rule.
				_lookupRuleService.UpdateRuleSearchAndDisplayNames(lookupRule, profile.Id);
				try
				{
					_log.InfoFormatOrConsole($"Update Rule: {lookupRule.Id} {lookupRule.FullNameForDisplay}");
					_lookupRuleService.UpdateRule(lookupRule);
				}
				catch (Exception ex)
				{
					_log.ErrorFormatOrConsole(ex.Message);
					// After a failed save, values longer than 2048 characters are cut to 2048 and
					// the save is tried once more; only a failure of that retry stops the update.
					foreach (var condition in lookupRule.RuleConditions)
					{
						if (condition.CheckValue.Length > 2048)
						{
							condition.CheckValue = condition.CheckValue.Substring(0, 2048);
						}
					}
					_lookupRuleService.UpdateRule(lookupRule);
				}
			}
		}
	}

	private void RemoveOldExternalClientNumberFieldFromLookupTables()
	{
		var lookupTables = _lookupTableService.GetLookupTables();

		foreach (var lookupTable in lookupTables)
		{
			// Only "ExternalClientNumber" is matched here, so a table whose client-number field is
			// "MandantNo" keeps that field alongside the company field.
			var hasExternalClientNumberField = lookupTable.Fields.Any(field => field.InternalNameOfField == "ExternalClientNumber");
			if (hasExternalClientNumberField)
			{
				var newFieldList = lookupTable.Fields.Where(field => field.InternalNameOfField != "ExternalClientNumber").ToList();
				// The field list is replaced by a new list that holds the remaining fields, and then
				// the table is saved.
				lookupTable.Fields = newFieldList;
				_lookupTableService.UpdateLookupTable(lookupTable);
			}
		}
	}
}
