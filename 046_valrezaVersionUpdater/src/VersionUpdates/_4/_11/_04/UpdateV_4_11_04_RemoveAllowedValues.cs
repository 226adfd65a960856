/*
 * Removes the allowed-values list from thirteen fixed field types, each looked up by its internal
 * name. ExecuteUpdate calls RemoveAllowedValues once per name, in a fixed order, and then always
 * reports success. An exception from either service is not caught, so it leaves ExecuteUpdate
 * before a result is built. For each name, a list is removed only from a SpecialFormatFieldType
 * whose first assigned special format has one. The reference is cleared, the field type is saved,
 * and only then is the detached list deleted.
 */
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using System.Linq;
using valreza.Learning.Domain.Entities.CI;
using valreza.AF.Common.Logging;

namespace valreza.VersionUpdater.VersionUpdates._4._11._04
{
    [Version(4, 11, 4)]
    [VersionDescription("Entferne erlaubte Werte an Feldtypen")]
    public class UpdateV_4_11_04_RemoveAllowedValues : VersionUpdaterBase
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(UpdateV_4_11_04_RemoveAllowedValues));

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            var fieldTypeService = serviceFactory.Get<IFieldTypeService>();
            var allowedValueListService = serviceFactory.Get<IAllowedValueListService>();

            RemoveAllowedValues(fieldTypeService, allowedValueListService, "Company");
            RemoveAllowedValues(fieldTypeService, allowedValueListService, "Salutation");
            RemoveAllowedValues(fieldTypeService, allowedValueListService, "Firstname");
            RemoveAllowedValues(fieldTypeService, allowedValueListService, "Surname");
            RemoveAllowedValues(fieldTypeService, allowedValueListService, "Street");
            RemoveAllowedValues(fieldTypeService, allowedValueListService, "ZipCode");
            RemoveAllowedValues(fieldTypeService, allowedValueListService, "City");
            RemoveAllowedValues(fieldTypeService, allowedValueListService, "Country");
            RemoveAllowedValues(fieldTypeService, allowedValueListService, "VatId");
            RemoveAllowedValues(fieldTypeService, allowedValueListService, "TaxNo");
            RemoveAllowedValues(fieldTypeService, allowedValueListService, "BankCode");
            RemoveAllowedValues(fieldTypeService, allowedValueListService, "Title");
            RemoveAllowedValues(fieldTypeService, allowedValueListService, "UndefinedContent");

            return new StandardVersionUpdateResult { Success = true };
        }

        /// <summary>
        /// Does nothing when the name is unknown, the type is not a SpecialFormatFieldType, it has
        /// no special formats, or the first one has no list. Special formats after the first are
        /// not looked at.
        /// </summary>
        private void RemoveAllowedValues(IFieldTypeService fieldTypeService, IAllowedValueListService allowedValueListService, string fieldTypeInternalName)
        {
            var fieldType = fieldTypeService.GetFieldTypeByInternalName(fieldTypeInternalName);
            if (fieldType is SpecialFormatFieldType sff)
            {
                var specialFormat = sff.AssignedSpecialFormats?.FirstOrDefault();
                if (specialFormat?.AllowedValuesList != null)
                {
                    // The list is held in a local because the next line clears the property, and
                    // the delete call still needs it.
                    var allowedValuesList = specialFormat.AllowedValuesList;
                    specialFormat.AllowedValuesList = null; // No Foreign Key anymore

                    // The field type is saved before the list is deleted, so the stored special
                    // format no longer points at the list when the list is removed.
                    fieldTypeService.UpdateFieldtype(sff);
                    allowedValueListService.DeleteAllowedValuesList(allowedValuesList);                    
                }
            }
        }
    }
}
