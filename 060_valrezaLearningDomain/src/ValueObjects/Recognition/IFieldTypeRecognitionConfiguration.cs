/*
 * Exposes two read-only arrays configuring field type recognition: internal names to split and
 * special format field types.
 */
namespace valreza.Learning.Domain.ValueObjects.Recognition
{
    public interface IFieldTypeRecognitionConfiguration
    {
        string[] SplitFieldTypeInternalNames { get; }
        valreza.Learning.Domain.Entities.CI.SpecialFormatFieldType[] FieldTypes { get; }
    }
}
