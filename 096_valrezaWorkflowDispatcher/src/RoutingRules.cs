/*
 * Chooses the next processing step for a document from the station type of its current step and a
 * DocumentStatus such as one from DecisionMaker.Decide, and copies the route's ProcessedDark flag
 * onto the container. A step can carry its own RoutingObject, which replaces the built-in table
 * entirely. Otherwise a fixed station-to-station table applies, with target steps resolved by
 * station type through _config. Initialize must run before Evaluate because it supplies that
 * configuration.
 */
using System;
using System.Collections.Generic;

using valreza.AF.Common.Logging;

using valreza.Workflow.Core.Supervisor;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Domain;

namespace valreza.Workflow.Dispatcher
{
    public class RoutingRules : IRoutingRules
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(RoutingRules));

        #region Fields

        private WorkflowFullConfigData _config;

        #endregion Fields

        #region Members

        /// <summary>
        /// Only stores the configuration; settingsIn and customSettings are not read and the result
        /// is always true.
        /// </summary>
        public virtual bool Initialize(Dictionary<string, string> settingsIn, WorkflowFullConfigData config, string customSettings) 
        {
            _config = config;

            return true;
        }

        public virtual RouteLocation Evaluate(DocumentStatus statusIn, DocumentContainer documentContainer, int processingStepIn)
        {
            if (documentContainer == null) throw new ArgumentNullException("documentContainer");
            
            // Branches that match no status leave this object as constructed; the container flag
            // below then changes only if construction gives ProcessedDark a value.
            var routeLocationResult = new RouteLocation();
            var settingsData = _config.GetConfigData(processingStepIn);

            // A per-step RoutingObject takes over completely and its RouteLocation is returned as
            // is, possibly null. The container's ProcessedDark becomes true only when the route's
            // nullable flag is exactly true, so null counts as false, and a null route leaves the
            // container untouched.
            if (settingsData.RoutingObject != null)
            {
                RouteLocation rl = settingsData.RoutingObject.Evaluate(statusIn, documentContainer, processingStepIn);
                if( rl != null  )
                {
                    documentContainer.ProcessedDark = ( rl.ProcessedDark == true );
                }
                return rl;
            }

            // Only the IntelligentlyCompleted routes out of Ocr, RemoteIndexing and Validation
            // mark the document as processed dark. Every other explicit route sets false or, for
            // Export and Archiv, leaves the flag alone.
            var t = settingsData.Type;
            if (t == StationType2.Ocr)
            {
                #region OCR
                if (statusIn == DocumentStatus.Pending || statusIn == DocumentStatus.PendingIndexing )
                {
                    routeLocationResult.NextStep = _config.GetConfigData(StationType2.RemoteIndexing).ProcessingStep;
                    routeLocationResult.ProcessedDark = false;
                }
                else if (statusIn == DocumentStatus.PendingTraining)
                {
                    routeLocationResult.NextStep = _config.GetConfigData(StationType2.Validation).ProcessingStep;
                    routeLocationResult.ProcessedDark = false;
                }
                else if (statusIn == DocumentStatus.IntelligentlyCompleted)
                {
                    routeLocationResult.NextStep = _config.GetConfigData(StationType2.Export).ProcessingStep;
                    routeLocationResult.ProcessedDark = true;
                }
                #endregion
            }


            else if (t == StationType2.RemoteIndexing)
            {
                #region RemoteIndexing
                if (DocumentStatus.Pending == statusIn)
                {
                    routeLocationResult.NextStep = _config.GetConfigData(StationType2.Validation).ProcessingStep;
                    routeLocationResult.ProcessedDark = false;
                }
                else if (DocumentStatus.IntelligentlyCompleted == statusIn)
                {
                    routeLocationResult.NextStep = _config.GetConfigData(StationType2.Export).ProcessingStep;
                    routeLocationResult.ProcessedDark = true;
                }
                #endregion
            }

            else if (t == StationType2.Validation)
            {
                #region Validation
                if (DocumentStatus.Pending == statusIn)
                {
                    routeLocationResult.NextStep = _config.GetConfigData(StationType2.Verification).ProcessingStep;
                    routeLocationResult.ProcessedDark = false;
                }
                else if (DocumentStatus.IntelligentlyCompleted == statusIn)
                {
                    routeLocationResult.NextStep = _config.GetConfigData(StationType2.Export).ProcessingStep;
                    routeLocationResult.ProcessedDark = true;
                }
                else if (DocumentStatus.WaitingRecognition == statusIn)
                {
                    // WaitingRecognition sends the document to the configured Validation step
                    // again rather than moving it on.
                    routeLocationResult.NextStep = _config.GetConfigData(StationType2.Validation).ProcessingStep;
                    routeLocationResult.ProcessedDark = false;
                }
                #endregion
            }

            else if (StationType2.Verification == t)
            {
                #region Verification
                
                // A configured Archiv station takes precedence for every status, so the Pending
                // and IntelligentlyCompleted routes to Export apply only when GetConfigData
                // returns null for Archiv. The other station lookups in this method are
                // dereferenced directly, so those stations must exist in the configuration.
                var configData = _config.GetConfigData(StationType2.Archiv);
                if( configData != null)
                {
                    routeLocationResult.NextStep = configData.ProcessingStep;
                    routeLocationResult.ProcessedDark = false;
                }
                else if (DocumentStatus.Pending == statusIn)
                {
                    routeLocationResult.NextStep = _config.GetConfigData(StationType2.Export).ProcessingStep;
                    routeLocationResult.ProcessedDark = false;
                }
                else if (DocumentStatus.IntelligentlyCompleted == statusIn)
                {
                    routeLocationResult.NextStep = _config.GetConfigData(StationType2.Export).ProcessingStep;
                    routeLocationResult.ProcessedDark = false;
                }
                #endregion
            }
            else if (StationType2.Export == t )
            {
                // Export and Archiv steps both point at the Export step and do not set
                // ProcessedDark here; unknown station types stay on their current step.
                routeLocationResult.NextStep = _config.GetConfigData(StationType2.Export).ProcessingStep;
            }
            else if (StationType2.Archiv == t )
            {
                routeLocationResult.NextStep = _config.GetConfigData(StationType2.Export).ProcessingStep;
            }
            else
            {
                routeLocationResult.NextStep = processingStepIn;
            }

            // Only routes with a non-null ProcessedDark update the container and log, so a route
            // that leaves it null keeps the flag an earlier step set.
            if( routeLocationResult.ProcessedDark != null )
            {
                documentContainer.ProcessedDark = (bool)routeLocationResult.ProcessedDark;
                _log.InfoFormat("Dokument: '{0}' wird über {1} auf ProcessedDark={2} (NextStep:{3})", documentContainer.Barcode, t.ToString(),  documentContainer.ProcessedDark, routeLocationResult.NextStep);
            }

            return routeLocationResult;
        }

        #endregion Members
    }
}
