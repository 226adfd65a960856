/*
 * Ordered chain of jump actions that is itself a jump action. Execute tries each action in turn
 * and stops at the first one that reports success. Every action receives the caller's regions plus
 * the regions loaded from its own configured fields, so one action's extra regions never reach
 * another action.
 */
using valreza.AF.Common.ImageViewer;
using System.Collections.Generic;
using valreza.AF.Common.Logging;
using valreza.Workflow.Core;

namespace valreza.CompletionV2.Common.HighLighting.Jumps
{
    public class HighlightJumpActionList : List<HighlightJumpActionBase>, IHighlightJumpAction
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(HighlightJumpActionList));

        public bool Execute(IRectangeOnPagePainter viewer, ICollection<CompletionHighlightRegion> completionHighlightRegions, DocumentContainer documentContainer)
        {
            // AlwaysJump is added to the list itself, so the change persists and later calls skip
            // this warning.
            if (Count == 0)
            {
                _log.WarnFormat("No Jumpaction exists. Using Default!");
                this.Add(new AlwaysJump());
            }                        

            foreach (var highlightJumpAction in this)
            {
                var regionsFromFields = highlightJumpAction.GetHighLightRegionsFromFieldsToLoad(documentContainer);

                var combinedRegions = new List<CompletionHighlightRegion>();
                // A fresh list for each action leaves the caller's collection untouched; the
                // caller's collection must not be null.
                combinedRegions.AddRange(completionHighlightRegions);
                if (regionsFromFields != null && regionsFromFields.Count > 0)
                {
                    combinedRegions.AddRange(regionsFromFields);
                }

                var ret = highlightJumpAction.Execute(viewer, combinedRegions, documentContainer);
                if (ret)
                {
                    _log.DebugFormat("Jumpaction was successfull: {0}", highlightJumpAction.GetType());
                    return true;
                }
                else
                {
                    // A failure is logged only when there was something to draw.
                    if (combinedRegions.Count > 0)
                    {
                        _log.DebugFormat("Jumpaction could not be executed: {0}", highlightJumpAction.GetType());
                    }
                }
            }
            _log.DebugFormat("No Jumpaction could not be executed!");
            return false;
        }

        /// <summary>
        /// Concatenates the field regions of all actions in order, so a field listed by two actions
        /// yields two regions.
        /// </summary>
        public List<CompletionHighlightRegion> GetHighLightRegionsFromFieldsToLoad(DocumentContainer documentContainer)
        {
            var regions = new List<CompletionHighlightRegion>();
            foreach(var action in this)
            {
                regions.AddRange(action.GetHighLightRegionsFromFieldsToLoad(documentContainer));            
            }

            return regions;
        }
        

    }
}
