/*
 * A tool strip menu item that also stores a settable DmsName string.
 */
using System;
using System.Windows.Forms;

namespace valreza.LearningTool.Viewer
{
    class DmsItem : ToolStripMenuItem
    {
        public String DmsName { get; set; }
    }
}
