/*
 * Shows a ZoomViewControl filling the window and meets IZoomViewCompletion by forwarding every
 * member to that control, so the form keeps no state of its own. Closing the window releases the
 * control's images.
 */
using System.Drawing;
using System.Windows.Forms;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Presentation.Forms;
using valreza.Learning.Core.IServices.Completion;

namespace valreza.ImageViewer {

    /// <summary>
    /// The magnifier window ("Lupe"): shows the ZoomViewControl, which draws the zoomed region of the viewer's page.
    /// </summary>
    public class frmZoomView : FormBase, IZoomViewCompletion {

        private readonly ZoomViewControl _zoomView = new ZoomViewControl { Dock = DockStyle.Fill };

        public frmZoomView() {
            ClientSize = new Size(418, 87);
            Name = "frmZoomView";
            Text = "Lupe";
            Controls.Add(_zoomView);
            // The images are released as soon as closing starts, through the form's event rather
            // than the control's own disposal.
            FormClosing += (sender, e) => _zoomView.DisposeImages();
        }

        /// <summary>
        /// The viewer is held only by the control, and reads return whatever the control holds.
        /// </summary>
        public IImageviewer Viewer {
            get => _zoomView.Viewer;
            set => _zoomView.Viewer = value;
        }

        public bool IsManualSelectedRegion => _zoomView.IsManualSelectedRegion;

        public void ClearRegion() => _zoomView.ClearRegion();

        public void ShowRectangle(Rectangle rectangleRegion, int page, bool isManualSelectedRegion) => _zoomView.ShowRectangle(rectangleRegion, page, isManualSelectedRegion);

        public void LoadRegion() => _zoomView.LoadRegion();

        public void Reset() => _zoomView.Reset();
    }
}
