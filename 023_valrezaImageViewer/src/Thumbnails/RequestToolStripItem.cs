/*
 * Callback that builds a ToolStripItem from a page and action configuration.
 */
using valreza.ImageViewer.Entities;
using System.Windows.Forms;

namespace valreza.ImageViewer.Thumbnails
{
    public delegate ToolStripItem RequestToolStripItem(ImagePage page, ActionConfiguration config);
}
