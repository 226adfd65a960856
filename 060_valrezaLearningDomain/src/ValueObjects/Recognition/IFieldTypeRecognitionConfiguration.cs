namespace valreza.Learning.Domain.ValueObjects.Recognition
{
    public interface IFieldTypeRecognitionConfiguration
    {
    }
}
