/*
 * Adds a caller's instance ID to the class's shared shutdown list.
 */
namespace valreza.OcrRecognition.QuickPdf.DebenuPDFLibraryDLL0916
{
	internal partial class DLL
	{

		public void RegisterForShutdown(int instanceID)
		{
			this.shutDownList.Add(instanceID);
		}

		
	}
}
