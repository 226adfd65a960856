using System.Windows.Forms;

namespace valreza.ImageViewer {

    /// <summary>
    /// The adapter zooms the viewer itself and has no window: showing and closing it do nothing.
    /// </summary>
    public partial class ViewerZoomAdapter {

        public string AccessibleName => Name;

        public Control.ControlCollection Controls => null;

        public void Show() {
        }

        public void Close() {
        }

        public DialogResult ShowDialog() {
            return DialogResult.None;
        }
    }
}
