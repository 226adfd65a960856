/*
 * Mirrors a WinForms control hierarchy into a TreeView for inspection. Execute clears the view,
 * makes sure it has an image list, hangs one node per control under a fixed Root node and wires
 * the view's mouse and selection handlers. PrintControlTree walks the hierarchy depth-first, and
 * CreateTreeNode builds each node, storing the control in its Tag and picking an icon key from the
 * control type's full name. A later right-click on a node reads that Tag to offer a menu that
 * opens the control's details. The _controlCounter field is shared by every node built in one
 * Execute run and is reset at its start.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using valreza.AF.Common.Logging;
using valreza.AF.Presentation.Controls.Helper;

namespace valreza.AF.Presentation
{
    public class ControlTreeToTreeView
    {
        /// <summary>
        /// Numbers nodes in creation order so node names stay distinct; Root is not counted, so the
        /// first control gets suffix 0.
        /// </summary>
        private int _controlCounter = 0;
        private static readonly ILog _log = LogManager.GetLogger(typeof(ControlTreeToTreeView));

        /// <summary>
        /// Builds a new TreeView that the caller still has to place on a form; the handlers are
        /// attached as in the two-argument overload.
        /// </summary>
        public TreeView Execute(Control control)
        {
            TreeView treeView = new TreeView();
            return Execute(control, treeView);
        }

        public TreeView Execute(Control control, TreeView treeView)
        {
            // Any earlier tree is dropped, so repeated calls on the same view rebuild the tree
            // rather than append to it.
            treeView.Nodes.Clear();
            AddImageList(treeView);

            TreeNode rootTreeNode = new TreeNode { Text = @"Root", Name = "Root" };
            treeView.Nodes.Add(rootTreeNode);

            // Reset before the walk so node suffixes start at 0 on every rebuild.
            _controlCounter = 0;
            // A null control throws ArgumentNullException from CreateTreeNode, after the view was
            // already cleared and Root added but before the handlers are attached.
            PrintControlTree(rootTreeNode, control);

            // Removing before adding keeps one subscription per handler when Execute runs again on
            // the same view; removing a handler that is not attached does nothing.
            treeView.AfterSelect -= treeView_AfterSelect;
            treeView.NodeMouseDoubleClick -= treeView_NodeMouseDoubleClick;
            treeView.NodeMouseClick -= treeView_NodeMouseClick;

            treeView.AfterSelect += treeView_AfterSelect;
            treeView.NodeMouseDoubleClick += treeView_NodeMouseDoubleClick;
            treeView.NodeMouseClick += treeView_NodeMouseClick;

            return treeView;
        }

        private void treeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            try
            {
                _log.DebugFormat("Clicked: {0}", e.Node);
                // Only right-clicks on nodes whose Tag holds a Control open a menu; the Root node
                // has no Tag, so it never does.
                if (e.Button == MouseButtons.Right)
                {
                    Control control = e.Node.Tag as Control;
                    if (control != null)
                    {
                        TreeView treeView = sender as TreeView;
                        if (treeView != null)
                        {
                            // A new single-item menu is built on every right-click; the item's Tag
                            // carries the clicked control to showDetailsItem_Click.
                            ContextMenuStrip contextMenuStrip = new ContextMenuStrip();
                            ToolStripMenuItem toolStripMenuItem = new ToolStripMenuItem();
                            toolStripMenuItem.Name = "showDetailsItem";
                            toolStripMenuItem.Tag = control;
                            toolStripMenuItem.Text = "Details für " + control.ToString();
                            toolStripMenuItem.Size = new Size(190, 92);
                            toolStripMenuItem.Click += showDetailsItem_Click;
                            
                            contextMenuStrip.Items.Add(toolStripMenuItem);
                            contextMenuStrip.Size = new Size(190, 92);

                            // e.Location is relative to the tree, so it is converted to screen
                            // coordinates for the popup.
                            contextMenuStrip.Show(treeView.PointToScreen(e.Location));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        private void showDetailsItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem toolStripMenuItem = sender as ToolStripMenuItem;
            if (toolStripMenuItem != null)
            {
                Control tag = toolStripMenuItem.Tag as Control;
                if (tag != null)
                {
                    PropertyGridForm.ShowObjectDetails(tag);
                }
            }
        }

        private void treeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            try
            {
                Console.WriteLine(string.Format("Double Clicked: {0}", e.Node));
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            try
            {
                Console.WriteLine(string.Format("Selected: {0}", e.Node));
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        private void PrintControlTree(TreeNode treeView, Control control)
        {
            // The node is created before the children are visited, so each child attaches under
            // its parent's node; the walk is depth-first pre-order.
            TreeNode treeNode = CreateTreeNode(treeView, control);

            foreach (Control childControl in control.Controls)
            {
                PrintControlTree(treeNode, childControl);
            }
        }

        private TreeNode CreateTreeNode(TreeNode parentTreeNode, Control control)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }

            TreeNode treeNode = new TreeNode();
            Type controlType = control.GetType();

            treeNode.Text = string.Format("Name:'{0}' Text:{1} Type:'{2}' TAB: {3}", control.Name, control.Text,
                controlType, control.TabIndex);
            // Example: a control named btnOk reached third in the walk is named btnOkTreeNode_2;
            // controls with equal or empty names still differ by the suffix.
            treeNode.Name = string.Format("{0}TreeNode_{1}", control.Name, _controlCounter);
            treeNode.Tag = control;

            // Order matters: "valreza" matches anywhere in the lowercased full name and wins over
            // the prefix checks below.
            string name = controlType.FullName.ToLower();
            if (name.Contains("valreza"))
            {
                treeNode.ImageKey = @"valreza";
                treeNode.SelectedImageKey = @"valreza";
            }
            else if (name.StartsWith("system") || name.StartsWith("microsoft"))
            {
                // Example: System.Windows.Forms.Button lowercases to system.windows.forms.button,
                // which starts with system and gets the system icon.
                treeNode.ImageKey = @"system";
                treeNode.SelectedImageKey = @"system";
            }
            else if (name.StartsWith("devexpress"))
            {
                treeNode.ImageKey = @"warn";
                treeNode.SelectedImageKey = @"warn";
            }
            else
            {
                // Types matching none of the prefixes get no image key, only index -1.
                treeNode.ImageIndex = -1;
                treeNode.SelectedImageIndex = -1;
            }

            _controlCounter++;
            // The counter is bumped before the node is attached, so the next node built gets the
            // next suffix.
            parentTreeNode.Nodes.Add(treeNode);

            return treeNode;
        }

        /// <summary>
        /// A caller-supplied ImageList is left as is. It needs the keys "valreza", "system" and
        /// "warn" for node icons to show.
        /// </summary>
        private static void AddImageList(TreeView treeView)
        {
            if (treeView.ImageList == null)
            {
                ImageList imageList = new ImageList();
                imageList.Images.Add("default", SystemIcons.Asterisk.ToBitmap());
                imageList.Images.Add("system", SystemIcons.WinLogo.ToBitmap());
                imageList.Images.Add("3rdParty", SystemIcons.Application.ToBitmap());
                imageList.Images.Add("info", Properties.Resources._109_AllAnnotations_Info_48x48_72);
                imageList.Images.Add("valreza", Properties.Resources.captureThis);
                imageList.Images.Add("warn", Properties.Resources._109_AllAnnotations_Warning_48x48_72);

                treeView.ImageList = imageList;
            }
        }
    }
}
