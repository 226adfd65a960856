/*
 * Abstract base for document storage backends in the workflow. Initialize stores the full workflow
 * configuration and sets up the inherited logger, GetConfigDataForProcessingStep looks up per-step
 * settings from that configuration, and subclasses supply loading, saving, preparing, finalizing,
 * deleting and field writing. Initialize must run before step lookups can return anything but
 * null.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.Workflow.Core.Domain;
using valreza.Workflow.Core.Exceptions;
using valreza.Workflow.Core.Supervisor;

namespace valreza.Workflow.Core
{
    /// <summary>
    ///     Basisklasse für InternalStorage-Erweiterungen. Benutzt ObjectWithErrorHandling.
    /// </summary>
    public abstract class InternalStorage : ObjectWithErrorHandling, IInternalStorage
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof (InternalStorage));
        protected string _name = string.Empty;
        protected string _version = string.Empty;

        public WorkflowFullConfigData WorkflowFullConfigData { get; set; }

        #region IInternalStorage Members

        protected InternalStorage()
        {
            // Subclasses can overwrite the protected version; _name stays empty unless a subclass
            // sets it.
            _version = "1.0.0.0";
        }

        public WorkstationConfigData GetConfigDataForProcessingStep(int processingStep)
        {
            // Returns null instead of throwing when Initialize has not run or the configuration
            // has no per-step map, so callers must check the result.
            if (WorkflowFullConfigData != null && WorkflowFullConfigData.ProcessingConfigDataByStep != null)
            {
                return WorkflowFullConfigData.GetConfigData(processingStep);
            }
            return null;
        }

        /// <summary>
        /// Overrides should call this base method, otherwise the configuration is never stored.
        /// </summary>
        public virtual void Initialize(Dictionary<string, string> settings, WorkflowFullConfigData configData)
        {
            if (configData == null) throw new ArgumentNullException("configData");
            WorkflowFullConfigData = configData;
            // The logger is optional; if it exists and reports failure, an exception is thrown
            // after the configuration has already been assigned.
            if (_logger != null)
            {
                if (!_logger.Initialize(settings)) throw new ApplicationException("Logger could not be Initialized");
            }
        }

        #region abstract members
        public abstract bool LoadDocument(ref DocumentContainer docInOut, int curProcessingStepIn, List<string> validNamesForAlternativeLoading);

        public abstract bool SaveDocument(DocumentContainer docIn, int curProcessingStepIn);

        public abstract bool FinalizeDocument(DocumentHeader docHeaderIn, int curProcessingStepIn);

        public abstract bool PrepareDocument(DocumentHeader docHeaderIn, int curProcessingStepIn, int nextProcessingStepIn);

        /// <summary>
        /// Same like SaveDocument but excluding parent folder.
        /// This makes the resulting path shorter to prevent
        /// postprocessing path length problems with a MAX_PATH or the defined MaxPath
        /// parameter value in PostProcessing/config.ini.
        /// </summary>
        public abstract void WriteFieldsToStoragePath(DocumentContainer docIn, string trackingid, string stepdir, string location, string docid);

        public abstract void DeleteDocument(DocumentHeader docHeaderIn);

        #endregion 

        #endregion
    }
}
