namespace valreza.Learning.Domain.ValueObjects.Addresses
{
    public interface IDatabaseSearchCacheList
    {
    }
}
