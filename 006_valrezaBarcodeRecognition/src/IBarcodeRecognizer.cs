/*
 * Declares a recognizer contract: a parameterless Run and a save step that returns a string.
 */
using valreza.BarcodeRecognition.Profile;

namespace valreza.BarcodeRecognition
{
    public interface IBarcodeRecognizer {
        #region Methods

        void Run();
        string SaveResultsToFile(string destinationPath, string parts, string barcode);

        #endregion
    }
}
