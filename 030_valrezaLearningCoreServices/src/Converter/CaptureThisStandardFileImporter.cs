/*
 * Wraps an injected IXmlImportFromSingleFile that reads a DocumentContainer from one XML file.
 * Load returns that container as read, while Import merges its field and table data into a
 * container the caller already holds. The injected importer is the only state.
 */
using valreza.AF.Common.Logging;
using valreza.ImportExport.DocumentContainerExport;
using valreza.Learning.Core.IServices.Converter;
using valreza.Learning.Core.ServiceBase;
using valreza.Workflow.Core;
using System;

namespace valreza.Learning.Core.Services.Converter
{
    public class CaptureThisStandardFileImporter : ServiceBase.ServiceBase,
        ICaptureThisStandardFileImporter
    {
        #region members
        private readonly IXmlImportFromSingleFile _xmlImportFromSingleFile;
        private static readonly ILog _log = LogManager.GetLogger(typeof(CaptureThisStandardFileImporter));
        #endregion

        #region constructor
        public CaptureThisStandardFileImporter(IXmlImportFromSingleFile xmlImportFromSingleFile)
        {
            _xmlImportFromSingleFile = xmlImportFromSingleFile;
        }

        #endregion

        #region public methods

        /// <summary>
        /// The existing container is changed in place, and the freshly loaded one is dropped once
        /// its data has been merged.
        /// </summary>
        public void Import(DocumentContainer existingDocumentContainer, string welvorioFile)
        {
            DocumentContainer loadedDocumentContainer = _xmlImportFromSingleFile.Import(welvorioFile);
            existingDocumentContainer.MergeFieldAndTableData(loadedDocumentContainer, true);
        }

        public DocumentContainer Load(string welvorioFile)
        {
            return _xmlImportFromSingleFile.Import(welvorioFile);
        }
        #endregion
    }
}
