/*
 * Draws the regions unless the first one was recognised from the input screen, and never changes
 * page.
 */
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.ImageViewer;
using valreza.CaptureThis.Common.Recognition;
using valreza.Workflow.Core;

namespace valreza.CompletionV2.Common.HighLighting.Jumps
{
    public class OnlyIfNotCompleted : HighlightJumpActionBase
    {
        public override bool Execute(IRectangeOnPagePainter viewer, ICollection<CompletionHighlightRegion> completionHighlightRegions, DocumentContainer documentContainer)
        {
            // Only an empty list returns false. If the first region comes from InputScreen,
            // nothing is drawn but success is still reported, so no later action in a list runs.
            if (completionHighlightRegions.Count == 0) return false;
            var firstRegion = completionHighlightRegions.FirstOrDefault();
            if (firstRegion != null)
            {                
                if (firstRegion.RecognitionSource != RecognitionSource.InputScreen)
                {
                    var highlightRegions = completionHighlightRegions.Select(x => (HighlightRegion) x).ToList();
                    viewer.DrawRectangle(highlightRegions, PaintMode.NewRectangles, false, true);
                }
            }
            return true;
        }
    }
}
