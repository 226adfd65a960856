namespace valreza.Learning.Core.IServices
{
    /// <summary>
    /// Keyword lists of the knowledge lookup (street, company, city and stop words); the lists are
    /// static members of the implementing class.
    /// </summary>
    public interface IKeyWordService
    {
    }
}
