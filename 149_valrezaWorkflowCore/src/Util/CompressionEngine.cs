/*
 * Negative values mark Unknown and None; actual engines count from zero.
 */
namespace valreza.Workflow.Core.Util
{
    public enum CompressionEngine
    {
        Unknown = -2,
        None = -1,
        QuickLZ = 0,
        Ionic = 1,
        GZipStream = 2,
        BZip2 = 3,
    }
}
