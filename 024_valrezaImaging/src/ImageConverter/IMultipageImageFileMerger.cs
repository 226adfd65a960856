/*
 * Two merger contracts. One copies chosen pages of a single file into a destination. The other
 * also reports progress, states which types it reads and creates, and merges at a given dpi.
 */
namespace valreza.Imaging.ImageConverter
{
    public interface IMultipageImageFileMerger
    {
        void MergeFile(string inputFile, string destinationFile, int[] pagesFromSource);
    }

    public interface IImageFileMerger : valreza.AF.Common.ProcessStatus.IHasProcessPercentStatusEvent
    {
        bool CanRead(Common.DocumentType documentType);
        bool CanCreate(Common.DocumentType documentType);
        bool MergeFile(string[] inputFiles, string destinationFile, int dpi);

        bool MergeFile(string inputFile, string destinationFile, int[] pagesFromSource, int dpi, bool appendToFile);
    }
}
