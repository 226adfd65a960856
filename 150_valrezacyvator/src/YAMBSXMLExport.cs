/*
 * Hands pre-export processing to a YAMBSXMLExportByDotnetSerializer that is created on first use
 * and whose MetaFilePath it exposes. After the export runs, it checks the meta file on a developer
 * PC and only logs any exception.
 */
namespace valreza.cyvator {
    using valreza.AF.Common.Logging;
    using valreza.AF.Common.Tools;
    using valreza.CaptureThis.Common.Assemblies;
    using valreza.CaptureThis.Common.Profiles;
    using valreza.CaptureThis.Common.Tools;
    using valreza.Learning.Core.IServices.Programmability;
    using valreza.Learning.Domain.Entities.Profiles;
    using valreza.Workflow.Core;
    using System;

    [ProgrammabilityAttribute("CYVATOR", "CYVATOR - Standard XML Export für CYVATOR", 999999)]
    public class YAMBSXMLExport : IPreExportFileProcessing
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(YAMBSXMLExport));


        private YAMBSXMLExportBase _export;

        /// <summary>
        /// The instance is created lazily and cached, so setting MetaFilePath before Process
        /// configures the same object that Process later uses.
        /// </summary>
        protected YAMBSXMLExportBase ExportImpl
        {
            get
            {
                if (_export == null)
                {
                    _export = new YAMBSXMLExportByDotnetSerializer();
                }
                return _export;
            }
        }

        public string MetaFilePath
        {
            get { return ExportImpl.MetaFilePath; }
            set { ExportImpl.MetaFilePath = value; }
        }

        public void Process(string directoryName, Profile profile, object documentContainer, out bool skipNormalExport)
        {
            ExportImpl.Process(directoryName, profile, documentContainer, out skipNormalExport);

            // The check runs after skipNormalExport has been set. Any exception is logged and not
            // rethrown, so the check cannot change the export outcome.
            try
            {
                    
                if (DebugTools.IsDeveloperPC(null))
                {
                    var t = new XmlTools();

                    t.IsXmlFileValid(MetaFilePath);
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }

       
    }
}
