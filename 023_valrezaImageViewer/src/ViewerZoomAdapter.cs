/*
 * Adapts an IValrezaViewer to the zoom-view completion interface by turning a region request into
 * a ZoomToRegion call on that viewer instead of drawing a separate preview. ShowRectangle is the
 * only member with behavior; the clear, load, reset, hide and dispose members do nothing, and both
 * disposal flags report false.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Presentation;
using valreza.Learning.Core.IServices.Completion;
using valreza.Translation;
using valreza.Translation.Service;

using System;
using System.Drawing;
using System.Windows.Forms;

using Ninject;

namespace valreza.ImageViewer {

    public partial class ViewerZoomAdapter : IZoomViewCompletion {

        private readonly IValrezaViewer _viewer;
        private bool _isManualSelectedRegion;
        /// <summary>
        /// Field initializers run before the constructor body, so the service is already resolved
        /// when the null check below uses it.
        /// </summary>
        private ITranslationService translationService = Kernel.Instance.Get<ITranslationService>();

        public ViewerZoomAdapter(IValrezaViewer viewer) {
            if (viewer == null) throw new ArgumentNullException(translationService.Translate(TranslationKeys.Viewer, "viewer"));
            _viewer = viewer;
        }

        public bool IsManualSelectedRegion {
            get => _isManualSelectedRegion;
        }

        public void ClearRegion() {
        }

        public void ShowRectangle(Rectangle rectangleRegion, int page, bool isManualSelectedRegion) {
            // Manual selections are dropped while the magnifier is off, and requests for another
            // page are dropped while the viewer's page is fixed; the stored flag and page stay
            // unchanged in both cases.
            if (!_viewer.IsMagnifierEnabled & isManualSelectedRegion) return;
            if (_viewer.FixPage && !(_viewer.Page == page)) return;

            _isManualSelectedRegion = isManualSelectedRegion;
            _viewer.Page = page;

            // Only automatic regions are converted from twips; a zero DPI aborts the request after
            // the page has already been switched.
            if (_viewer.ConvertTwips && !isManualSelectedRegion) {
                if (_viewer.DpiX == 0 || _viewer.DpiY == 0) {
                    return;
                }
                rectangleRegion = rectangleRegion.TwipsToPixel((float)_viewer.DpiX, (float)_viewer.DpiY);
            }

            Rectangle region;
            if (isManualSelectedRegion) {
                region = rectangleRegion;
            } else {
                var resolution = _viewer.GetImageResolution(false);
                region = rectangleRegion.Enlarge(5, 5, resolution.Height, resolution.Width);
            }

            _viewer.ZoomToRegion(region);
        }

        public void LoadRegion() {
        }

        public void Reset() {
        }

        public bool Disposing => false;
        public bool IsDisposed => false;
        public void Hide() {
        }

        public void Dispose() { }

        public string Name => translationService.Translate(TranslationKeys.ZoomViewAdapter, "ZoomViewAdapter");
    }
}
