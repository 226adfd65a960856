using System.Reflection;
using System.Runtime.InteropServices;

namespace valreza.Workflow.Core
{
    /// <summary>
    ///  Static class to get common assembly system information
    /// </summary>
    internal static class ProgramInfo
    {
        /// <summary>
        /// Returns GuidAttribute from entryassembly
        /// </summary>
        internal static string AssemblyGuid
        {
            get
            {
                // Only the entry assembly is read, so the GUID belongs to the hosting executable,
                // not to this library; when no managed entry assembly exists, the call yields
                // null.
                object[] attributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(GuidAttribute), false);
                if (attributes.Length == 0)
                {
                    // Without a GuidAttribute an empty string comes back, so instance names then
                    // rest on the title alone.
                    return string.Empty;
                }
                return ((GuidAttribute)attributes[0]).Value;
            }
        }
    }
}
