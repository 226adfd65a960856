/*
 * Records each registered instance ID in a private list, in call order.
 */
using System.Collections.Generic;

namespace DebenuPDFLibraryDLL1411
{
	internal partial class DLL
	{
		private List<int> shutDownList = new List<int>();

		public void RegisterForShutdown(int instanceID)
		{
			// Repeated IDs are appended again, not merged.
			shutDownList.Add(instanceID);
		}
	}
}
