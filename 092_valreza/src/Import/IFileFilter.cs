/*
 * Decides by file name alone whether a file matches the filter.
 */
namespace valreza.Import
{
    public interface IFileFilter
    {
        bool Match(string fileName);
    }
}
