/*
 * Marks a version as a test version only when its Revision is exactly 999; a null version throws.
 */
using System;

namespace valreza.CaptureThis.Common.Recognition
{
    public static class VersionExtensions
    {
        public static bool IsTestVersion(this Version version)
        {
            if (version.Revision == 999)
            {
                return true;
            }

            return false;
        }
    }
}
