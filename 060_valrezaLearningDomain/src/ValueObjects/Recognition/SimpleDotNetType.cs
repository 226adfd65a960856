namespace valreza.Learning.Domain.ValueObjects.Recognition
{
    /// <summary>
    /// The plain .NET types a field type's values take; their names are stored as FieldType.ValueTypeName.
    /// </summary>
    public enum SimpleDotNetType
    {
        String,
        DateTime,
        Double
    }
}
