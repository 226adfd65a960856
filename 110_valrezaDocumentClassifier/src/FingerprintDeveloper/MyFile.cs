/*
 * Wraps a full path; ToString returns only the file-name part, for example "a.txt" for
 * "C:\x\a.txt".
 */
namespace valreza.DocumentClassifier.FingerprintDeveloper
{
    public class MyFile
    {
        public string FullPath;
        public MyFile(string fullPath)
        {
            FullPath = fullPath;
        }

        public override string ToString()
        {
            return System.IO.Path.GetFileName(FullPath);
        }
    }
}
