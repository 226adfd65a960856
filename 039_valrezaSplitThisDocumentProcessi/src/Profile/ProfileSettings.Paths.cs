using System.IO;

namespace valreza.SplitThis.DocumentProcessing.Profile
{
    public partial class ProfileSettings
    {
        /// <summary>
        /// A path is valid when it is set and the folder exists.
        /// </summary>
        protected static bool IsValidPath(string path)
        {
            return !string.IsNullOrWhiteSpace(path) && Directory.Exists(path);
        }
    }
}
