/*
 * Records one comparison: a standard file, the file compared with it, and a percentage. The
 * constructor stores all three unchanged.
 */
namespace valreza.DocumentClassifier.FingerprintDeveloper
{
    public class FingerprintErg
    {
        public string StandardFile;
        public string VergleichsFile;
        public double Prozent;
        public FingerprintErg(string standardFile, string vergleichsFile, double prozent)
        {
            StandardFile = standardFile;
            VergleichsFile = vergleichsFile;
            Prozent = prozent;
        }
    }
}
