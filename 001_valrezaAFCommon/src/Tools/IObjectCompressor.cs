/*
 * Zips a reference-type object to bytes and unzips bytes back by type.
 */
namespace valreza.AF.Common.Tools
{
    public interface IObjectCompressor
    {
        byte[] ZipObject<T>(T obj) where T : class;

        T UnZipObject<T>(byte[] bytes) where T : class;
    }
}
