/*
 * Lets an item give the regions to highlight, along with its display name and internal field name.
 */
using System.Collections.Generic;
using valreza.AF.Common.ImageViewer;

namespace valreza.Learning.Core.IServices.Completion
{
    public interface ICanBeHighlighted
    {
        ICollection<HighlightRegion> GetRegionsForHighlighting();
        string FieldName { get; }
        string InternalNameOfField { get; }
    }
}
