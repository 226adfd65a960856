/*
 * Holds a pair of FingerprintErg results named Min and Max together with two folder strings; the
 * constructor stores all four unchanged.
 */
namespace valreza.DocumentClassifier.FingerprintDeveloper
{
    public class DirectoryErg
    {
        public FingerprintErg Min;
        public FingerprintErg Max;
        public string Folder1;
        public string Folder2;
        public DirectoryErg(FingerprintErg  min, FingerprintErg max, string folder1, string folder2)
        {
            Min = min;
            Max = max;
            Folder1 = folder1;
            Folder2 = folder2;
        }
    }
}
