using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Learning.Core.IServices.Programmability
{

    /// <summary>
    /// <para>
    /// Old Category: batch processing -> export conditions
    /// </para>
    /// <para>
    /// This programmability is to read values from any export file before it is outputted to a file system.
    /// </para>
    /// </summary>
    public interface IPreExportFileProcessing
    {
        #region methods

        /// <summary>
        /// Set skipNormalExport to true to stop the standard export for this document.
        /// </summary>
        void Process(string directoryName, Profile profile, object documentContainer, out bool skipNormalExport);

        #endregion
    }
}
