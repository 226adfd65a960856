/*
 * Adds a given instance ID to the class's shutdown list.
 */
namespace valreza.OcrRecognition.QuickPdf.DebenuPDFLibraryDLL0912
{
    internal partial class DLL
    {
        public void RegisterForShutdown(int instanceID)
        {
            shutDownList.Add(instanceID);
        }
    }
}
