/*
 * Runs the MT940 import over every .txt and .STA file in the input directory before batch input
 * processing, using one Mt940Import instance for all of them.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Mt940;
using Evdenia.Mt940Import;
using System;
using System.IO;
using Ninject;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices.Log;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Domain;
using valreza.Workflow.Core.Util;

namespace Evdenia
{   
    [Programmability("Evdenia Mt940", 999999)]
    public class PreInputProcessing: IPreInputBatchProcessing
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(PreExportFileProcessing));


        private readonly ILogService _logService = Kernel.Instance.Get<ILogService>();
        private string _archiveId;
        private string _barcode;


        public void Process(string targetDirectoryName, Profile profile)
        {
            try
            {
                Mt940Import.Mt940Import mty = new Mt940Import.Mt940Import();
                // A missing directory is not an error; nothing is imported.
                if (Directory.Exists(targetDirectoryName))
                {
                    string[] files = Directory.GetFiles(targetDirectoryName);
                    foreach (string file in files)
                    {
                        // Two separate checks, so a file matching either extension is imported
                        // once.
                        if (FileTools.IsExtension(file, ".txt"))
                        {
                            mty.Import(file);
                        }
                        if (FileTools.IsExtension(file, ".STA"))
                        {
                            mty.Import(file);
                        }
                    
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and swallowed, so one failing file stops the remaining
                // files without failing the caller.
                _log.Error(ex);
            }
        }

        protected void WriteLog(string message, string logtype = "Info")
        {
            if (!String.IsNullOrEmpty(_archiveId))
            {
                _logService.Insert(_archiveId, message, _barcode, logtype, EnvironmentTools.UserName, "Export_Mt940");
            }
        }
    }
}
