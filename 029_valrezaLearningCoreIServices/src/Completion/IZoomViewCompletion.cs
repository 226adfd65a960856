/*
 * A zoom form that shows a rectangle on a given page, keeps whether it was chosen manually, and
 * can clear, load or reset the region.
 */
using System.Drawing;
using valreza.AF.Presentation;

namespace valreza.Learning.Core.IServices.Completion
{
    public interface IZoomViewCompletion : IForm
    {
        bool IsManualSelectedRegion { get; }

        void ClearRegion();

        void ShowRectangle(Rectangle rectangleRegion, int page, bool isManualSelectedRegion);

        void LoadRegion();

        void Reset();
    }
}
