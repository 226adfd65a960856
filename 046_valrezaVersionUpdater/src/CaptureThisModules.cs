/*
 * Defines one shared string constant, Core, for other code to reference.
 */
namespace valreza.VersionUpdater
{
    public class CaptureThisModules
    {
        public const string Core = "CaptureThis.Core";
    }
}
