/*
 * Four distinct painting modes (0 to 3). Every other name is an alias of clearing existing regions
 * (0) or adding to them (1).
 */
namespace valreza.AF.Common.ImageViewer
{
    public enum PaintMode
    {
        ClearExistingRegions = 0,
        AddToExistingRegions = 1,
        OnlySelectedPage = 2,
        AllPages = 3,
        Clear = ClearExistingRegions,
        Overlap = AddToExistingRegions,
        NewRectangles = ClearExistingRegions,
        Normal = ClearExistingRegions,
        Draw = ClearExistingRegions,
        /// <summary>
        /// Erase shares value 1 with AddToExistingRegions, so it is equal to Overlap and Persistent
        /// at runtime.
        /// </summary>
        Erase = AddToExistingRegions,
        Persistent = AddToExistingRegions,
        // used by the completion screens (130)
        ShowTheOne = ClearExistingRegions,
        SingleRectangle = ClearExistingRegions,
        // used by the anonymisation control (032)
        AddToActiveRegions = AddToExistingRegions
    }
}
