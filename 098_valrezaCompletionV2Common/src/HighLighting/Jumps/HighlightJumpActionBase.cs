/*
 * Base for the configurable jump actions, which decide how highlight regions are drawn and whether
 * the viewer changes page. Each action carries a configuration string, the fields it must find and
 * how many of them, and a list of fields whose stored regions are added to the highlights before
 * it runs.
 */
using System.Collections.Generic;
using System.Drawing;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.Logging;
using valreza.Workflow.Core;

namespace valreza.CompletionV2.Common.HighLighting.Jumps
{
    public abstract class HighlightJumpActionBase : IHighlightJumpAction
    {
        public string Configuration { get; set; }
        public int MinimumFieldsToFind { get; set; }
        public List<string> FieldsToFind { get; set; }
        public List<string> FieldsToLoadRegionsFrom { get; set; }

        public abstract bool Execute(IRectangeOnPagePainter viewer, ICollection<CompletionHighlightRegion> completionHighlightRegions, DocumentContainer documentContainer);
                
        /// <summary>
        /// Returns an empty list when the field list or the container is null, and skips names that
        /// are missing from the field collection. For example, fields A and B with only A present
        /// give one region named Field_A.
        /// </summary>
        public List<CompletionHighlightRegion> GetHighLightRegionsFromFieldsToLoad(DocumentContainer documentContainer)
        {
            var completionHighlightRegions = new List<CompletionHighlightRegion>();
            if (FieldsToLoadRegionsFrom != null && documentContainer != null)
            {
                foreach (var fieldname in FieldsToLoadRegionsFrom)
                {
                    if (documentContainer.FieldCollection.ContainsKey(fieldname))
                    {
                        var newRegion = CreateRegionFromField(documentContainer, fieldname);
                        completionHighlightRegions.Add(newRegion);
                    }
                }
            }

            return completionHighlightRegions;
        }

        private static CompletionHighlightRegion CreateRegionFromField(DocumentContainer documentContainer, string fieldname)
        {
            var region = documentContainer.FieldCollection[fieldname];
            var regionName = "Field_" + fieldname;
            // The region takes the field's own rectangle and page, the fixed colour PeachPuff and
            // the default recognition source None.
            var hlfromfield = new HighlightRegion(regionName, region.Region, Color.PeachPuff,
                region.Page);
            
            var newRegion = new CompletionHighlightRegion(hlfromfield);
            return newRegion;
        }


    }
}
