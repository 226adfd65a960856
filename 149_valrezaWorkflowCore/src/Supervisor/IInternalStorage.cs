/*
 * Document storage for the supervisor, keyed by processing step. Loading fills a container by ref,
 * saving writes one, and prepare, finalize and delete act on a DocumentHeader alone. Errors are
 * kept as LastError, with HasError and ClearError around it and LastErrorChanged to report
 * changes.
 */
using System;
using System.Collections.Generic;
using valreza.Workflow.Core.Domain;
using valreza.Workflow.Core.Exceptions;
using valreza.Workflow.Core.Logging;

namespace valreza.Workflow.Core.Supervisor
{
    public interface IInternalStorage
    {
        void Initialize(Dictionary<string, string> settings, WorkflowFullConfigData configData);
        bool LoadDocument(ref DocumentContainer docInOut, int curProcessingStepIn, List<string> validNamesForAlternativeLoading = null);
        bool SaveDocument(DocumentContainer docIn, int curProcessingStepIn);
        void DeleteDocument(DocumentHeader docHeaderIn);
        bool FinalizeDocument(DocumentHeader docHeaderIn, int curProcessingStepIn);
        bool PrepareDocument(DocumentHeader docHeaderIn, int curProcessingStepIn, int nextProcessingStepIn);

        // handling user data Exception
        event LastErrorChangedEventHandler LastErrorChanged;

        /// <summary>
        /// Marked obsolete in favour of Log4Net, so the compiler warns at each use.
        /// </summary>
        [Obsolete("Use Log4Net")]
        ILogging Logger { get; set; }
        Exception LastError { get; set; }
        bool HasError { get; }
        void ClearError();
        void InitializeErrorHandling(Dictionary<string, string> settingsIn);
        void WriteFieldsToStoragePath(DocumentContainer docIn, string trackingid, string stepdir, string location, string docid);
    }
}
