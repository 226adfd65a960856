using valreza.AF.Common.ImageViewer;

namespace valreza.ImageViewer
{
    /// <summary>
    /// Because this also extends IValrezaViewer, a group of viewers can be used as a single viewer.
    /// </summary>
    public interface IImageViewerList : ISimpleImageviewer, IRectangeOnPagePainter, IValrezaViewer
    {
        /// <summary>
        /// Returns the concrete list type, so Add calls can be chained.
        /// </summary>
        ImageViewerList Add(ISimpleImageviewer viewer);
        void Remove(ISimpleImageviewer viewer);
        void Clear();
        bool SetPrimaryViewer(ISimpleImageviewer viewer);
        ISimpleImageviewer GetPrimaryViewer();
        bool SyncronizeViewers();
        void ClearFileName();
        IValrezaViewer GetZoomFixedViewer();
    }
}
