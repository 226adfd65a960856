/*
 * Adds a "TaxNoOfSender" text field and then switches fields whose special-format type imposes no
 * restrictions to the plain "Text" field type. Both steps take their services from the passed
 * factory and run in sequence inside one try block. A throw during field creation therefore skips
 * the type replacement, and the error message comes back as a failed result.
 */
using System;
using System.Linq;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;

namespace valreza.VersionUpdater.VersionUpdates._4._11._11
{
    [Version(4, 11, 11, 0, 0, false)]
    [VersionDescription("Update auf V 4.11.11.000")]
    public class UpdateV_4_11_11 : VersionUpdaterBase
    {
        public override string Module => "CaptureThis.Core";

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            try
            {
                CreateFieldTaxNoOfSender(serviceFactory);
                ReplaceEmptySpacialFormatFieldTypes(serviceFactory);
            }
            catch (Exception e)
            {
                return new StandardVersionUpdateResult { Success = false, Message = e.Message };
            }
            return new StandardVersionUpdateResult() { Success = true };
        }

        private void CreateFieldTaxNoOfSender(IServiceFactory serviceFactory)
        {
            WriteInfoToUI("Erstelle Feld 'TaxNoOfSender' ...");

            IFieldService fieldService = serviceFactory.Get<IFieldService>();
            IFieldTypeService fieldTypeService = serviceFactory.Get<IFieldTypeService>();
            FieldType fieldtype = fieldTypeService.GetFieldTypeByInternalName("Text");

            // CreateField receives the "Text" field type and the Value value type; the returned
            // field is persisted by the following Update call.
            var field = StandardBookingSettings.CreateField(fieldService,
                fieldtype, "TaxNoOfSender", "Steuernummer des Absenders", FieldValueType.Value.Value);

            fieldService.Update(field);
        }

        private void ReplaceEmptySpacialFormatFieldTypes(IServiceFactory serviceFactory)
        {
            WriteInfoToUI("Setze an Feldern den Feldtyp 'Text', wenn der verwendetet Sonderformatfeldtyp keine Einschränkungen hat ...");
            IFieldService fieldService = serviceFactory.Get<IFieldService>();
            fieldService.InitCache();
            IFieldTypeService fieldTypeService = serviceFactory.Get<IFieldTypeService>();
            FieldType textFieldType = fieldTypeService.GetFieldTypeByInternalName("Text");
            var fields = fieldService.GetFields();
            foreach (var field in fields)
            {
                // Only the first field type of each field is checked, so a special-format type in
                // a later position is ignored. A field with no types yields null, which fails the
                // type test.
                var fieldType = field.FieldTypes.FirstOrDefault();
                if (fieldType is SpecialFormatFieldType specialFormatFieldType)
                {
                    var sf = specialFormatFieldType.AssignedSpecialFormats.FirstOrDefault();
                    // A special format counts as unrestricted when there is none, or when its
                    // regex list, allowed characters and forbidden characters are all empty. For
                    // example, 0 regexes, 0 allowed and 0 forbidden is replaced, while a single
                    // regex keeps the field unchanged. Only the first assigned special format is
                    // examined.
                    if (sf == null ||
                        (sf.RegexList.Regexes.BaseList.Count == 0 &&
                         sf.AllowedCharacters.Count == 0 &&
                         sf.ForbiddenCharacters.Count == 0))
                    {
                        // The whole type list is replaced, not just the first entry, so the field
                        // ends up with exactly one type, "Text".
                        field.FieldTypes = new System.Collections.Generic.List<FieldType> { textFieldType };
                        fieldService.Update(field);
                    }
                }
            }
        }

    }
}
