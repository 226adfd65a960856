using valreza.Workflow.Core;

namespace valreza.ImportExport.DocumentContainerExport
{
    /// <summary>
    /// import documentcontainerinfo from a single file
    /// </summary>
    public interface IXmlImportFromSingleFile
    {
        /// <summary>
        /// Builds a container from one file. With WithoutDb set, nothing is written to the
        /// database.
        /// </summary>
        DocumentContainer Import(string fileToImport);

        /// <summary>
        /// true if the import should work on the container only and never save anything to the DB
        /// </summary>
        bool WithoutDb { get; set; }
    }
}
