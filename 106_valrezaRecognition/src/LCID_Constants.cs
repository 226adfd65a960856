/*
 * Holds one process-wide default LCID in a static field that any code can reassign.
 */
namespace valreza.Recognition
{
    public class LCID_Constants
    {
        public static int DefaultLCID = 1031;
    }
}
