using valreza.SplitThis.Configuration;
using valreza.SplitThis.Configuration.Objects;

namespace valreza.SplitThis.Core.IServices
{
    /// <summary>
    /// Exports a split batch into the destination of its profile.
    /// </summary>
    public interface ISplitThisExportService
    {
        void Export(SplitThisProfile profile, Batch batch);
    }
}
