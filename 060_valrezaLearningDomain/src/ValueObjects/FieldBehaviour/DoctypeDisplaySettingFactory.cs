/*
 * Builds a display setting for one field of a doctype and table, either copying display and format
 * choices from a given setting or deriving defaults from the field itself.
 */
using System.Linq;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.Domain.ValueObjects.FieldBehaviour
{
    public static class DoctypeDisplaySettingFactory
    {
        /// <summary>
        /// The field must not be null, since its Id is read at once.
        /// </summary>
        public static DoctypeDisplaySetting CreateDefaultDoctypeDisplaySetting(int doctypeId, Field field, int tableId, DoctypeDisplaySetting doctypeFieldBehaviour = null)
        {
            DoctypeDisplaySetting result = new DoctypeDisplaySetting(doctypeId)
            {
                TableId = tableId,
                Field = field,
                FieldId = field.Id
            };

            // Doctype, table and field always come from the arguments, so a setting from elsewhere
            // can act as a template for its display and export values.
            if(doctypeFieldBehaviour != null)
            {
                result.DisplayBehaviour = doctypeFieldBehaviour.DisplayBehaviour;
                result.DisplayNameTranslationContainer = doctypeFieldBehaviour.DisplayNameTranslationContainer;
                result.DisplayFormat = doctypeFieldBehaviour.DisplayFormat;
                result.ExportFormat = doctypeFieldBehaviour.ExportFormat;
                result.ExportName = doctypeFieldBehaviour.ExportName;
            }
            else
            {
                // Without a template, the field is optional and its own display name serves as the
                // export name.
                result.DisplayBehaviour = FieldDisplayBehaviour.GetFieldBehaviour(CompletionFieldBehavior.OptionalField);
                result.DisplayNameTranslationContainer = field.DisplayNameTranslationContainer;

                // The first format of the field's first FormatFieldType becomes both display and
                // export format; if there is no such type or no assigned format, both are null.
                FormatFieldType formatFieldType = field.FieldTypes.OfType<FormatFieldType>().FirstOrDefault();
                Format assignedFormat = formatFieldType?.AssignedFormats.FirstOrDefault();

                result.DisplayFormat = assignedFormat;
                result.ExportFormat = assignedFormat;
                result.ExportName = field.DisplayName;
            }

            return result;
        }
    }
}
