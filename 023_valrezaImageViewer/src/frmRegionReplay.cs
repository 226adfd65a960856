/*
 * Loads a recorded region file into the shared RegionRecorder singleton, fills a list with the
 * items it replays, and draws whichever item the user selects onto the supplied viewer.
 * LoadFileAndShow has to run first, because it sets the viewer that the selection handler checks
 * before drawing anything.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Tools;

namespace valreza.ImageViewer
{
    /// <summary>
    /// Developer window: lists the regions that a recognition run recorded (RegionRecorder) and draws the chosen one
    /// in the viewer.
    /// </summary>
    public class frmRegionReplay : FormBase
    {
        private readonly ListBox _itemList = new ListBox { Dock = DockStyle.Fill };
        private IRectangeOnPagePainter _viewer;

        public frmRegionReplay()
        {
            Text = "Recorded Regions";
            ClientSize = new Size(500, 400);
            Controls.Add(_itemList);
            _itemList.SelectedIndexChanged += ItemList_SelectedIndexChanged;
        }

        public void LoadFileAndShow(string filePath, IRectangeOnPagePainter viewer)
        {
            _viewer = viewer;
            RegionRecorder.Instance.Load(filePath);
            // Clearing before refilling stops a second load from adding to the items of an earlier
            // file.
            _itemList.Items.Clear();
            foreach (var item in RegionRecorder.Instance.Replay()) _itemList.Items.Add(item);
            Show();
        }

        private void ItemList_SelectedIndexChanged(object sender, EventArgs e)
        {
            var item = _itemList.SelectedItem as RegionRecorder.RegionRecordItem;
            // The cast yields null when nothing is selected, for example after the list is
            // cleared.
            if (item == null || _viewer == null) return;
            // The page is switched first so the rectangle is drawn on the page the item was
            // recorded on.
            _viewer.Page = item.Page;
            _viewer.DrawRectangle(item, PaintMode.Clear, true);
        }
    }
}
