/*
 * Version 4.7.12 update for module CaptureThis.Core. ExecuteUpdate runs an embedded SQL script,
 * then adds five boolean fields and one text field through CreateFieldHelper. The boolean fields
 * need only the service factory. The text field also needs the field service and the field type
 * looked up by the internal name Text.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using System;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 7, 12, 0, 0)]
    [VersionDescription("IBAN Prüfung: Felder für SenderDatabaseValidation")]
    public class UpdateV_4_7_12 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_7_12));

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            // The script from the project resources runs before any field is created, so its
            // database changes come first; ignoreAlreadyExists is passed as false.
            SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_7_12, ignoreAlreadyExists: false);
            IFieldService fieldService = serviceFactory.Get<IFieldService>();

            // Each of the five boolean flags below gets just a field name, a German display label
            // and the service factory; no field type or field service is passed.
            CreateFieldHelper.GetOrCreateBooleanField(
                fieldName: "SenderIbanFromDbFoundOnDocument",
                displayName: "IBAN des Absenders gefunden",
                serviceFactory: serviceFactory);

            CreateFieldHelper.GetOrCreateBooleanField(
                fieldName: "SenderVatIdFromDbFoundOnDocument",
                displayName: "UmsatzsteuerId des Absenders gefunden",
                serviceFactory: serviceFactory);

            CreateFieldHelper.GetOrCreateBooleanField(
                fieldName: "SenderTaxIdFromDbFoundOnDocument",
                displayName: "Steuernummer des Absenders gefunden",
                serviceFactory: serviceFactory);

            CreateFieldHelper.GetOrCreateBooleanField(
                fieldName: "SenderCheckedMissingIbanOnDocument",
                displayName: "Benutzer hat fehlende Absender IBAN bestätigt",
                serviceFactory: serviceFactory);

            CreateFieldHelper.GetOrCreateBooleanField(
               fieldName: "SenderCheckedWrongIbanInDatabase",
               displayName: "Benutzer hat falsche Absender IBAN bestätigt",
               serviceFactory: serviceFactory);

            IFieldTypeService fieldTypeService = serviceFactory.Get<IFieldTypeService>();

            // The text field below takes a FieldType object, so the type with internal name Text
            // is fetched here first.
            FieldType fieldTypeText = fieldTypeService.GetFieldTypeByInternalName("Text");

            CreateFieldHelper.GetOrCreateFieldByInternalName(
                fieldType: fieldTypeText,
                fieldService: fieldService,
                internalFieldName: "SenderCheckedIbanChars",
                displayName: "Manuell vom Benutzer erfasste IBANs");


            // Success is set to true without inspecting any result of the calls above.
            return new StandardVersionUpdateResult() { Success = true };
        }
    }
}
