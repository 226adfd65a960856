/*
 * Contract for an action on document highlight regions. Execute takes a page painter, a collection
 * of regions and the document container, and returns a bool. The other method builds a region list
 * from the document container.
 */
using System.Collections.Generic;
using valreza.AF.Common;
using valreza.AF.Common.ImageViewer;
using valreza.Workflow.Core;

namespace valreza.CompletionV2.Common.HighLighting.Jumps
{
    public interface IHighlightJumpAction
    {
        bool Execute(IRectangeOnPagePainter viewer, ICollection<CompletionHighlightRegion> completionHighlightRegions, DocumentContainer documentContainer);

        List<CompletionHighlightRegion> GetHighLightRegionsFromFieldsToLoad(DocumentContainer documentContainer);
    }
}
