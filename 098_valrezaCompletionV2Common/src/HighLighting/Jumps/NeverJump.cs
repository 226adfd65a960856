/*
 * Draws the regions only if the first one is on the page currently shown, and never changes page.
 * It reports success even when nothing is drawn or the list is empty, which ends a surrounding
 * action list.
 */
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.ImageViewer;
using valreza.Workflow.Core;

namespace valreza.CompletionV2.Common.HighLighting.Jumps
{
    public class NeverJump : HighlightJumpActionBase
    {
        public override bool Execute(IRectangeOnPagePainter viewer, ICollection<CompletionHighlightRegion> completionHighlightRegions, DocumentContainer documentContainer)
        {
            var firstRegion = completionHighlightRegions.FirstOrDefault();
            if (firstRegion != null)
            {
                if (firstRegion.Page == viewer.Page)
                {
                    
                    var highlightRegions = completionHighlightRegions.Select(x => (HighlightRegion) x).ToList();
                    // Uses the three-argument DrawRectangle form, whereas JumpIfOnPage passes an
                    // extra true flag.
                    viewer.DrawRectangle(highlightRegions, PaintMode.NewRectangles, false);
                }
            }
            return true;
        }
    }
}
