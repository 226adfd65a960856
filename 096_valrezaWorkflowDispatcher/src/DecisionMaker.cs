/*
 * Maps a document and the station type of its processing step to a DocumentStatus, and answers
 * per-step questions about how many document instances to load and whether a document may be
 * deleted. Each public decision method first looks up the step's settings through the shared
 * _config. The constructor sets _config and Initialize replaces it, so it must be non-null before
 * Decide, MaxConcurrentlyLoadedDocumentInstances or CanDelete is called. Decide relies on
 * IsDocumentComplete for OCR and generic steps.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.Logging;
using valreza.Workflow.Core.Supervisor;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Domain;
using valreza.CaptureThis.Common.Tools;

namespace valreza.Workflow.Dispatcher
{
    public class DecisionMaker : IDecisionMaker
    {
        #region Private Fields

        private static readonly ILog _log = LogManager.GetLogger(typeof(DecisionMaker));

        /// <summary>
        /// Configuration looked up by processing step; the Type of the settings returned by
        /// GetConfigData(step) selects the branch in every decision method.
        /// </summary>
        private WorkflowFullConfigData _config = null;

        #endregion Private Fields

        public DecisionMaker(WorkflowFullConfigData config)
        {
            _config = config;
        }

        /// <summary>
        /// Only swaps in the new configuration; settingsIn is not read, and the result is always
        /// true.
        /// </summary>
        public bool Initialize(Dictionary<string, string> settingsIn, WorkflowFullConfigData config)
        {
            _config = config;
            return true;
        }

        /// <summary>
        /// A document counts as complete only when it is both AllValid and CanProcessDark; a null
        /// container, or one with either flag false, gives false. When exactly one of the two flags
        /// is set, the mismatch is logged as a warning and
        /// DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce is called, but the result stays false.
        /// </summary>
        public bool IsDocumentComplete(DocumentContainer documentContainer) 
        {
            bool result = false;
            if (documentContainer != null)
            {
                if (documentContainer.AllValid 
                    && documentContainer.CanProcessDark)
                {
                    result = true;
                    _log.InfoFormat("Dokument wird automatisch Exportiert durchgeschaltet");
                }
                else if( documentContainer.AllValid )
                {
                    _log.WarnFormat("Dokument steht ist valide ist aber nicht für CanProcessDark markiert");
                    DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce();
                }
                else if( documentContainer.CanProcessDark )
                {
                    _log.WarnFormat("Dokument steht ist für CanProcessDark markiert aber AllValid ist false");
                    DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce();
                }
            }
            return result;
        }

        private bool FieldsAreFilled(bool onlyMustFields)
        {
            bool result = true;
            return result;
        }

        private bool AllIndexDataAreIdentical()
        {
            bool result = true;
            return result;
        }

        /// <summary>
        /// Park wins over everything else: a parked document returns Park whatever its station,
        /// although the step's settings are looked up first. Export steps always yield Exported.
        /// OCR steps give IntelligentlyCompleted for complete documents, then PendingTraining when
        /// the first document file has at least one OCR XML file, otherwise PendingIndexing. Every
        /// other station type gives IntelligentlyCompleted, then WaitingRecognition when
        /// WaitInRecognition is set, otherwise Pending. RoutingRules.Evaluate turns these statuses
        /// into the next step.
        /// </summary>
        public virtual DocumentStatus Decide(DocumentContainer documentContainer, int stepIn)
        {
            DocumentStatus statusResult = DocumentStatus.Pending;
            var settingsData = _config.GetConfigData(stepIn);

            if( documentContainer.Park )
            {
                return DocumentStatus.Park;
            }
            if (StationType2.Export == settingsData.Type)
            {
                statusResult = DocumentStatus.Exported;
            }
            else if (StationType2.Ocr == settingsData.Type)
            {
                if (IsDocumentComplete(documentContainer))
                {
                    statusResult = DocumentStatus.IntelligentlyCompleted;
                }
                // Do we have to Train the OCR
                else if (documentContainer.GetFirstDocumentFile().OcrXmlFiles != null
                        && documentContainer.GetFirstDocumentFile().OcrXmlFiles.Count > 0)
                {
                    statusResult = DocumentStatus.PendingTraining;
                }
                else
                {
                    statusResult = DocumentStatus.PendingIndexing;
                }
            }
            else
            {
                if (IsDocumentComplete(documentContainer))
                {
                    statusResult = DocumentStatus.IntelligentlyCompleted;
                }
                else if (documentContainer.WaitInRecognition)
                {
                    statusResult = DocumentStatus.WaitingRecognition;
                }
                else
                {
                    statusResult = DocumentStatus.Pending;
                }
            }
            if (_log.IsInfoEnabled) _log.InfoFormat("Decide for DocId: {0} Step: {1} Status: {2}",documentContainer.Header.DocumentId, stepIn, statusResult);
           
            return statusResult;
        }

        private static bool CheckFieldForTrue(DocumentContainer container, string fieldName)
        {
            string resultantlyComplete = container.GetResultText(fieldName);
            if (resultantlyComplete != null
                && !string.IsNullOrEmpty(resultantlyComplete)
                && resultantlyComplete.ToLower() == "true")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Every branch yields 1, so each station type loads one document instance at a time. Types
        /// other than RemoteIndexing, Validation, Verification and Export also log a warning that
        /// the default is used.
        /// </summary>
        public virtual int MaxConcurrentlyLoadedDocumentInstances(int stepIn)
        {
            int instanceCounter;
            var settingsData = _config.GetConfigData(stepIn);

            if (StationType2.RemoteIndexing == settingsData.Type)
            {
                instanceCounter = 1;
            }
            else if (StationType2.Validation == settingsData.Type)
            {
                instanceCounter = 1;
            }
            else if (StationType2.Verification == settingsData.Type)
            {
                instanceCounter = 1;
            }
            else if (StationType2.Export == settingsData.Type)
            {
                instanceCounter = 1;
            }
            else
            {
                _log.WarnFormat("Using Default for {0}", settingsData.Type);
                instanceCounter = 1;
            }
            return instanceCounter;
        }

        /// <summary>
        /// RemoteIndexing, Validation and Verification steps allow deletion for any status. An
        /// Export step allows it only when the status is Exported, and any other station type, such
        /// as Ocr or Archiv, gives false.
        /// </summary>
        public virtual bool CanDelete(DocumentStatus statusIn, int stepIn)
        {
            bool result = false;
            var settingsData = _config.GetConfigData(stepIn);

            if( StationType2.RemoteIndexing == settingsData.Type)
            {
                result = true;
            }
            else if (StationType2.Validation == settingsData.Type)
            {
                result = true;
            }
            else if (StationType2.Verification == settingsData.Type)
            {
                result = true;
            }
            else if (StationType2.Export == settingsData.Type)
            {
                if (DocumentStatus.Exported == statusIn) result = true;
            }
            return result;
        }
    }
}
