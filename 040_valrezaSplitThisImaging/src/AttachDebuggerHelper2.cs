/*
 * Declares an internal class whose static AttachDebugger method returns without doing anything.
 */
namespace valreza.SplitThis.Imaging
{
   internal class AttachDebuggerHelper2
        {
            private static bool _hasBeenAttached = false;
            public static void AttachDebugger()
            {
            }
        }
}
