/*
 * Default jump action that draws all given regions. When one of them comes from the focused
 * control, it also switches the viewer to that region's page.
 */
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.ImageViewer;
using valreza.Workflow.Core;

namespace valreza.CompletionV2.Common.HighLighting.Jumps
{
    public class AlwaysJump : HighlightJumpActionBase
    {
        public override bool Execute(IRectangeOnPagePainter viewer, ICollection<CompletionHighlightRegion> completionHighlightRegions, DocumentContainer documentContainer)
        {
            // An empty list is the only case reported as not handled, so an action list moves on
            // to its next action.
            if (completionHighlightRegions.Count == 0) return false;

            var highlightRegions = completionHighlightRegions.Select(x => (HighlightRegion) x).ToList();

            var region = highlightRegions.FirstOrDefault(c => c.FromFocusedControl == true);
            if (region != null)
            {
                viewer.DrawRectangle(highlightRegions, PaintMode.NewRectangles, false);
                // The page switch happens after drawing and uses the first focused region found.
                viewer.Page = region.Page;
            }
            else
            {                
                viewer.DrawRectangle(highlightRegions, PaintMode.NewRectangles, false, true);
            }
            return true;
        }
    }
}
