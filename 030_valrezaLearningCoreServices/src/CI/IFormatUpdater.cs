/*
 * Formats attached to a field, keyed by an int field id and a FieldType, are checked through bool
 * queries, corrected, deleted, or updated from an old to a new FieldType.
 */
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.ValueObjects.CI;

namespace valreza.Learning.Core.Services.CI
{
    public interface IFormatUpdater
    {
        bool HasBadAttachedCompletionFormat(int fieldId, FieldType fieldType);

        bool HasBadAttachedExportFormat(int fieldId, FieldType fieldType);

        void CorrectAttachedFormats(int fieldId, FieldType fieldType);

        bool IsFormatUpdateNecessary(int fieldId);

        void DeleteFormats(int fieldId);

        void Delete(FormatUpdateResult updateResult);

        /// <summary>
        /// Returns a FormatUpdateResult, the same type that Delete takes as its parameter.
        /// </summary>
        FormatUpdateResult UpdateFormats(int fieldId, FieldType oldFieldType, FieldType newFieldType);
    }
}
