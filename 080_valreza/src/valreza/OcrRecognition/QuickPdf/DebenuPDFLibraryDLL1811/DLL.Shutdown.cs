/*
 * Appends each registered instance ID to a list that every DLL object keeps for itself.
 */
using System.Collections.Generic;

namespace valreza.OcrRecognition.QuickPdf.DebenuPDFLibraryDLL1811
{
    internal partial class DLL
    {
        private List<int> shutDownList = new List<int>();

        public void RegisterForShutdown(int instanceID)
        {
            // Duplicate IDs are kept, and IDs stay in the order they were registered.
            shutDownList.Add(instanceID);
        }
    }
}
