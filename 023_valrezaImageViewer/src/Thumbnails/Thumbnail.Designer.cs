using valreza.AF.Common;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common.Presentation;
using valreza.ImageViewer.Entities;
using valreza.ImageViewer.Properties;
using DevExpress.XtraEditors;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace valreza.ImageViewer.Thumbnails
{
    public partial class Thumbnail : ControlBase
    {
        /// <summary>
        ///     Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
    }

    public class ActionConfiguration
    {
        public ImageAction Action { get; set; }

        public string Text { get; set; }

        public PanelLocation Location { get; set; }

        public ActionType ActionType { get; set; }

        public RequestText RequestText { get; set; }

        public RequestToolStripItem RequestToolStripItem { get; set; }

        public Bitmap Icon { get; set; }

        public IThumbnailControl Control { get; set; }

        public Guid ActionConfigId { get; set; }

        public Color ControlColor { get; set; }

        public string Config { get; set; }

        public event ActionChangedEventHandler ActionChanged;

        public void OnActionChanged()
        {
            if(ActionChanged != null){
                ActionChanged(this, new ActionChangedEventArgs());
            }
        }
    }
}
