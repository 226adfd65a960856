/*
 * Fluent extensions set link properties on a ValueListColumnDescription and return the same
 * instance, so calls can be chained.
 */
using valreza.Learning.Domain.ValueObjects.ValueLists;

namespace valreza.VersionUpdater.VersionUpdates
{
    public static class ValueListColumnDescriptionExtension
    {
        public static ValueListColumnDescription SetLinkedField(this ValueListColumnDescription columnDescription, string internalNameOfField)
        {
            columnDescription.LinkedInternalNameOfField = internalNameOfField;

            return columnDescription;
        }

        public static ValueListColumnDescription SetAsOutput(this ValueListColumnDescription columnDescription, string internalNameOfField)
        {
            columnDescription.SetLinkedField(internalNameOfField);
            // This reads the linked name that was just set, so both properties end up equal to
            // internalNameOfField.
            columnDescription.ReferenceTargetFieldName = columnDescription.LinkedInternalNameOfField;

            return columnDescription;
        }
    }
}
