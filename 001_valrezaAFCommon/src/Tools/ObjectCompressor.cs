using valreza.AF.Common.Extensions;

namespace valreza.AF.Common.Tools
{
    /// <summary>
    /// Serialises an object and compresses it (ToZipByteArray), and back.
    /// </summary>
    public class ObjectCompressor : IObjectCompressor
    {
        public byte[] ZipObject<T>(T obj) where T : class
        {
            return obj.ToZipByteArray();
        }

        public T UnZipObject<T>(byte[] bytes) where T : class
        {
            return bytes.ToObjectFromZipByteArray<T>();
        }
    }
}
