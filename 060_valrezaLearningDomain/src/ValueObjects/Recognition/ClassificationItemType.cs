namespace valreza.Learning.Domain.ValueObjects.Recognition
{
    public enum ClassificationItemType
    {
        None
    }
}
