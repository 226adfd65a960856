/*
 * Runs three ordered steps over service fields set at the start of ExecuteUpdate. First it marks
 * the target field as usable in custom settings, then rewrites field conditions from each old
 * field to the target, then marks both old fields unusable. Each step looks fields up by internal
 * name and does nothing when the field to change or replace is absent.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Common;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices.CaptureIntelligence;
using valreza.Learning.Core.IServices;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using System;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition;
using Field = valreza.Learning.Domain.Entities.Recognition.Field;

namespace valreza.VersionUpdater.VersionUpdates._5._00._06;

/// <summary>
/// Version step 5.00.06. It moves export-rule conditions that point at the external client number
/// fields so that they point at CompanyOrganizationvalreZa3, and sets which fields can be picked in
/// custom settings.
/// </summary>
[Version(major: 5, minor: 00, build: 06, revision: 00, defaultProfileOnly: false, needsToBeInstalled: false)]
[VersionDescription("Entfernen des alten, doppelten Firmen-Eintrags für die Bedingungen in den automatischen Exportregeln")]
public class UpdateV_5_00_06 : VersionUpdaterBase
{
    private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_5_00_06));

    private IFieldService _fieldService;
    private ICustomSettingService _customSettingService;
    private ICIService _ciService;

    public override string Module
    {
        get { return "CaptureThis.Core"; }
    }

    public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
    {
        // Both helper methods read these fields, so they must be set before either is called.
        _fieldService = serviceFactory.Get<IFieldService>();
        _customSettingService = serviceFactory.Get<ICustomSettingService>();
        _ciService = serviceFactory.Get<ICIService>();

        UpdateUseForCustomSettings("CompanyOrganizationvalreZa3", true);

        MigrateCustomSettingConditionsFromExternalCLientNumberToCompanyOrganizationvalreZa3(
            "ExternalClientNumber",
            "CompanyOrganizationvalreZa3");

        // Both old fields are merged into the same target. A setting whose conditions used both
        // fields ends up with two conditions on CompanyOrganizationvalreZa3.
        MigrateCustomSettingConditionsFromExternalCLientNumberToCompanyOrganizationvalreZa3(
            "MandantNo",
            "CompanyOrganizationvalreZa3");

        UpdateUseForCustomSettings("ExternalClientNumber", false);
        UpdateUseForCustomSettings("MandantNo", false);

        return new StandardVersionUpdateResult
        {
            Success = true,
        };
    }

    /// <summary>Migrate custom setting conditions from one field to another</summary>
    private void MigrateCustomSettingConditionsFromExternalCLientNumberToCompanyOrganizationvalreZa3(string internalNameOfFieldToReplace, string internalNameOfFieldToSet)
    {
        // Returns without changes when the source field is missing. The target field is used
        // without a null check, so it must exist whenever the source does.
        var fieldToReplace = _fieldService.GetFieldByInternalName(internalNameOfFieldToReplace);

        if (fieldToReplace == null)
        {
            return;
        }

        var targetField = _fieldService.GetFieldByInternalName(internalNameOfFieldToSet);

        // Conditions hold the field id as text in Settings, so ids are compared as strings, e.g.
        // Id 42 matches only the exact string "42".
        var fromFieldId = fieldToReplace.Id.ToString();
        var toFieldId = targetField.Id.ToString();

        var customerSettings = _customSettingService.GetCustomSettings();

        foreach (var customerSetting in customerSettings)
        {
            foreach (var condition in customerSetting.Conditions)
            {
                // Conditions that are null or lack a type name or settings are skipped.
                if (condition?.TypeName == null || condition.Settings == null)
                {
                    continue;
                }

                var hasChanges = false;

                // Only field conditions, recognised by the type-name prefix, are rewritten. Any
                // other condition type whose Settings equals the id stays as it is.
                if (condition.TypeName.StartsWith("valreza.CaptureIntelligence.Services.CustomSettings.Conditions.FieldCondition") &&
                    condition.Settings == fromFieldId)
                {
                    condition.Settings = toFieldId;
                    hasChanges = true;
                }

                // hasChanges is reset for every condition, so the custom setting is saved once per
                // changed condition; a setting with two matching conditions is saved twice.
                if (hasChanges)
                {
                    _ciService.UpdateCustomSetting(customerSetting);
                }
            }
        }
    }

    /// <summary>
    /// Sets the custom-settings flag on the named field and saves it, or does nothing if no such
    /// field exists.
    /// </summary>
    private void UpdateUseForCustomSettings(string internalNameOfFieldToUpdate, bool useForCustomSettings)
    {
        var fieldToUpdate = _fieldService.GetFieldByInternalName(internalNameOfFieldToUpdate);

        if (fieldToUpdate == null)
        {
            return;
        }

        fieldToUpdate.UseForCustomSettings = useForCustomSettings;

        _fieldService.Update(fieldToUpdate);
    }
}
