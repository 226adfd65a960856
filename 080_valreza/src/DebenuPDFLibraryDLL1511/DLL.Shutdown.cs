/*
 * Records instance IDs that callers register for shutdown, in a list held by each DLL object.
 */
using System.Collections.Generic;

namespace DebenuPDFLibraryDLL1511
{
    internal partial class DLL
    {
        private List<int> shutDownList = new List<int>();

        public void RegisterForShutdown(int instanceID)
        {            
            // Each call appends, so registering an ID twice stores it twice.
            this.shutDownList.Add(instanceID);        
        }            

    }
}
