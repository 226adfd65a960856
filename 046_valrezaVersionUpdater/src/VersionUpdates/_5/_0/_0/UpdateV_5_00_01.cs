/*
 * Migrates data for version 5.00.01. An embedded SQL script runs first, then a text field
 * DocumentSenderFingerprint is fetched or created, hidden in training and attached to every
 * document type. The existing SupplierRefId and SenderGroup fields are flagged IgnoreForStatistic,
 * and their per-supplier, per-doctype statistic ignore entries are copied onto the new field.
 * ExecuteUpdate fixes this order and stores the services in fields that the helper methods read,
 * so the helpers work only after those assignments.
 */
using System.Linq;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using Ninject;
using Ninject.Syntax;

namespace valreza.VersionUpdater.VersionUpdates._5._0._0
{
    [Version(5, 00, 01, 0)]
    [VersionDescription("Anlegen des Feldes Dokumentenabsender. Ändert den Feldnamen des alten Mandanten-Felds zu MandantNo, falls er geändert wurde, da die Erkennung das Feld mit diesem Namen sucht.")]
    public class UpdateV_5_00_01 : VersionUpdaterBase
    {
        private IServiceFactory _serviceFactory;
        private IFieldTypeService _fieldTypeService;
        private IFieldService _fieldService;
        private IProfileService _profileService;
        private IDoctypeService _doctypeService;

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            _serviceFactory = serviceFactory;
            _profileService = serviceFactory.Get<IProfileService>();
            _fieldService = serviceFactory.Get<IFieldService>();
            _fieldTypeService = serviceFactory.Get<IFieldTypeService>();
            _doctypeService = serviceFactory.Get<IDoctypeService>();
            var statisticService = serviceFactory.Get<IStatisticService>();

            // The script runs before any field work, and script exceptions are not suppressed
            // because ignoreScriptExceptions is false.
            SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_5_00_01_FixExternalClientNumberFieldName, ignoreScriptExceptions: false, showProgress: false);


            // The field has to exist before it can be attached to doctypes or receive statistic
            // settings, which is why it is created first.
            var documentSenderFingerprintField = CreateDocumentSenderFingerprintField();
            AddDocumentSenderFingerprintFieldToDoctypes(documentSenderFingerprintField);

            Field senderNo;
            Field senderGroup;
            // Both fields come back through out parameters so the copy step below can read their
            // statistic settings by Id.
            SetIgnoreForStatisticToSenderAndAsenderGroup(out senderNo, out senderGroup);

            AddDocumentSenderFingerprintFieldToIgnoredFieldsForStatisticTabele(statisticService, senderNo,
                                                                               senderGroup,
                                                                               documentSenderFingerprintField);

            return new StandardVersionUpdateResult { Success = true };
        }




        private void SetDocumentSenderFingerprintFieldMandatoryOnAllDoctypes(Field documentSenderFingerprintField, IStatisticService statisticService)
        {
            var allDoctypes = _doctypeService.GetDoctypes();
            foreach (var currentDoctype in allDoctypes)
            {
                statisticService.AddIgnoringField(documentSenderFingerprintField.Id, -1, currentDoctype.Id, false);
            }                        
        }

        /// <summary>
        /// Copies statistic ignore entries onto the new field. For each SupplierRefId entry that is
        /// not ignored, a SenderGroup entry with the same SupplierId and DoctypeId is used instead,
        /// if one exists; the chosen entry then gets the new FieldId and is saved through
        /// AddIgnoringField. Example: SupplierRefId (supplier 7, doctype 3, Ignored false) and
        /// SenderGroup (7, 3, Ignored true) produce (fingerprint, 7, 3, true). SenderGroup entries
        /// with no SupplierRefId counterpart are not copied.
        /// </summary>
        private static void AddDocumentSenderFingerprintFieldToIgnoredFieldsForStatisticTabele(IStatisticService statisticService, Field senderNo, Field senderGroup, Field documentSenderFingerprintField)
        {
            var senderNoIgnoredFieldsInStatisticSettings = statisticService.GetIgnoredFieldsForStatistic(senderNo.Id);
            var senderGroupIgnoredFieldsInStatisticSettings = statisticService.GetIgnoredFieldsForStatistic(senderGroup.Id);

            // Übernehmen möglicherweise bereits gesetzter Einstellungen für die Bestimmung der einzelnen Jahre etc., ansonsten bleibt alles auf "NeverIgnore"
            foreach (var ignoredField in senderNoIgnoredFieldsInStatisticSettings)
            {
                var statisticsForWhichFieldIsIgnored = ignoredField;

                // Ignored SupplierRefId entries are taken over as they are; only non-ignored ones
                // may be replaced by the SenderGroup entry.
                if (!statisticsForWhichFieldIsIgnored.Ignored)
                {
                    var statisticsForSenderGroup = senderGroupIgnoredFieldsInStatisticSettings.FirstOrDefault(x => x.SupplierId == statisticsForWhichFieldIsIgnored.SupplierId && x.DoctypeId == statisticsForWhichFieldIsIgnored.DoctypeId);

                    if (statisticsForSenderGroup != null)
                    {
                        statisticsForWhichFieldIsIgnored = statisticsForSenderGroup;
                    }
                }

                // FieldId is reassigned on the chosen entry object itself before its values are
                // passed to AddIgnoringField.
                statisticsForWhichFieldIsIgnored.FieldId = documentSenderFingerprintField.Id;
                statisticService.AddIgnoringField(statisticsForWhichFieldIsIgnored.FieldId, statisticsForWhichFieldIsIgnored.SupplierId, statisticsForWhichFieldIsIgnored.DoctypeId, statisticsForWhichFieldIsIgnored.Ignored);
            }
        }

        /// <summary>
        /// Each field is looked up by internal name, and IgnoreForStatistic = true is saved to it.
        /// If a lookup returns null, the property assignment throws before anything is saved for
        /// that field.
        /// </summary>
        private void SetIgnoreForStatisticToSenderAndAsenderGroup(out Field senderNo, out Field senderGroup)
        {
            senderNo = _fieldService.GetFieldByInternalName("SupplierRefId");
            senderNo.IgnoreForStatistic = true;
            _fieldService.Update(senderNo);

            senderGroup = _fieldService.GetFieldByInternalName("SenderGroup");
            senderGroup.IgnoreForStatistic = true;
            _fieldService.Update(senderGroup);
        }


        /// <summary>
        /// Calls AddFieldToDoctype once for each doctype returned by GetDoctypes; this method makes
        /// no existence check of its own.
        /// </summary>
        private void AddDocumentSenderFingerprintFieldToDoctypes(Field documentSenderFingerprintField)
        {
            // Feld an allen Dokumententypen anlegen
            var allDoctypes = _doctypeService.GetDoctypes();
            foreach (var currentDoctype in allDoctypes)
            {
                _doctypeService.AddFieldToDoctype(documentSenderFingerprintField.Id, currentDoctype.Id);
            }
        }

        /// <summary>
        /// Uses the Text field type with the String value type. The returned field gets
        /// DoNotShowInTraining and is saved before it is handed to the doctype and statistic steps.
        /// </summary>
        private Field CreateDocumentSenderFingerprintField()
        {
            FieldType textFieldType = _fieldTypeService.GetFieldTypeByInternalName("Text");

            var field = CreateFieldHelper.GetOrCreateFieldByInternalName(textFieldType, _fieldService, "DocumentSenderFingerprint", "DocumentSenderFingerprint", "Dokumentenabsender", true, true, FieldValueType.Value.String, null);
            field.DoNotShowInTraining = true;
            _fieldService.Update(field);
            return field;
        }
    }
}
