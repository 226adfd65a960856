/*
 * Shows a control's hierarchy as a tree and lets the user inspect and mark up the live controls
 * from it. ShowControlsDetails creates the form and calls Analyze, which builds the TreeView and
 * stores the analysed control. Every node carries its control in Tag, and the handlers read it
 * back from there. Search, colouring, focus and reset handlers walk the nodes recursively and
 * change node colours and SelectedNode. Border, tooltip and control-reset handlers walk the live
 * control tree instead. The tooltips share one static ToolTip across all instances.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using valreza.AF.Presentation.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace valreza.AF.Presentation.ControlHelper
{
    public partial class ControlTreeForm : FormBase, IForm
    {
        #region Show

        /// <summary>
        /// Builds the form and fills it before it is shown, so the tree is already there on first
        /// paint. With showDialog true, the call blocks until the dialog closes and the returned
        /// form is already disposed. Otherwise the form stays open without blocking, and the caller
        /// gets a live instance.
        /// </summary>
        public static ControlTreeForm ShowControlsDetails(Control controlToAnalyze, bool showDialog = false)
        {
            if (controlToAnalyze == null)
                throw new ArgumentNullException(nameof(controlToAnalyze));

            var form = new ControlTreeForm();
            form.Analyze(controlToAnalyze);
            if (showDialog)
            {
                form.ShowDialog();
                form.Dispose();
            }
            else
            {
                form.Show();
            }

            return form;
        }

        #endregion

        #region Members

        private TreeView _treeView;
        /// <summary>
        /// Static, so every ControlTreeForm shares it. RemoveAll in one form also clears tooltips
        /// that another form has set.
        /// </summary>
        private readonly static ToolTip _toolTip = new ToolTip();

        #endregion

        #region Properties

        /// <summary>
        /// Holds the same control as _controlToAnalyze. Both are set together in Analyze;
        /// newTreeButton_Click reads this one and the remaining handlers read the field.
        /// </summary>
        public Control ControlToAnalyze { get; private set; }

        #endregion

        #region Construction

        public ControlTreeForm()
        {
            InitializeComponent();
        }

        #endregion

        #region Event Handlers

        private void ControlTreeForm_Load(object sender, EventArgs e)
        {
        }

        #endregion

        #region Methods

        private Control _controlToAnalyze;

        /// <summary>
        /// Must run before any handler, because every handler dereferences _treeView or
        /// _controlToAnalyze.
        /// </summary>
        private void Analyze(Control controlToAnalyze)
        {
            // The caption is built from the type, Name, Text and TabIndex of the control, plus the
            // name list that ControlTools returns for it.
            Text = GetControlDetailsText(controlToAnalyze);

            _controlToAnalyze = controlToAnalyze;
            ControlToAnalyze = controlToAnalyze;

            var converter = new ControlTreeToTreeView();
            // Nodes from the converter are expected to carry their control in Tag; all lookups
            // below cast Tag with as and skip nodes that hold no Control.
            _treeView = converter.Execute(controlToAnalyze);
            contentPanel.Controls.Add(_treeView);
            _treeView.Dock = DockStyle.Fill;
            _treeView.NodeMouseDoubleClick += treeView_NodeMouseDoubleClick;
            // Starting fully expanded matches the initial false value of _collapsed, so the first
            // Expand/Colapse click collapses.
            _treeView.ExpandAll();
        }

        private static string GetControlDetailsText(Control control)
        {
            Type type = control.GetType();
            string parentNameList = ControlTools.GetFullNameList(control);
            return $"Control Details of Type:'{type}' Name:'{control.Name}' Text:{control.Text} TAB: {control.TabIndex} (Parent:{parentNameList})";
        }

        /// <summary>
        /// KeyPreview is set on the form, so these shortcuts reach this handler even while the tree
        /// has focus: Ctrl+F searches and Ctrl+S exports.
        /// </summary>
        private void ControlTreeForm_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Control && (e.KeyCode == Keys.F))
                {
                    Search();
                }
                else if (e.Control && (e.KeyCode == Keys.S))
                {
                    Export();
                }
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        /// <summary>
        /// Kept between searches so the input box opens prefilled with the previous text.
        /// </summary>
        string lastSearchText;

        #endregion

        #region Search

        /// <summary>
        /// Depth-first walk of all nodes. Every node whose control Text contains searchText (a
        /// case-sensitive ordinal Contains) is selected and coloured, so SelectedNode ends on the
        /// last match in walk order. Only a match found while the found flag is still false gets
        /// focus and a blink. The recursive call does not pass found, so the flag starts false
        /// again inside each nested collection. The result is true if any node at this level or
        /// below matched.
        /// </summary>
        private bool FindNodeBySearchText(TreeNodeCollection treeNodeCollection, string searchText, bool found = false)
        {
            foreach (TreeNode treeNode in treeNodeCollection)
            {
                var control = treeNode.Tag as Control;
                // The node that is selected at this moment is skipped, so it is not matched again.
                if ((control != null) && control.Text.Contains(searchText) && (_treeView.SelectedNode != treeNode))
                {
                    _treeView.SelectedNode = treeNode;
                    ColorizeTreeNode(treeNode);

                    var fullNameList = ControlTools.GetFullNameList(control);
                    Console.WriteLine("Found: " + fullNameList);
                    if (!found)
                    {
                        // Focus moves to the found control and then straight back to the tree,
                        // presumably so the user can keep working in the tree; the blink then
                        // shows where the control is.
                        control.Focus();
                        _treeView.Focus();
                        ControlBlinker.BlinkControl(control);
                    }

                    found = true;
                }

                if (FindNodeBySearchText(treeNode.Nodes, searchText))
                {
                    found = true;
                }
            }

            return found;
        }

        private void ColorizeTreeNode(TreeNode treeNode)
        {
            treeNode.BackColor = Color.Yellow;
            treeNode.ForeColor = Color.Red;
        }

        #endregion

        #region Viewer

        /// <summary>
        /// Clears the selection and node colours, and removes all tooltips from the shared ToolTip.
        /// The controls themselves are not restored; resetControlsButton_Click does that.
        /// </summary>
        private void resetButton_Click(object sender, EventArgs e)
        {
            try
            {
                _treeView.SelectedNode = null;
                ResetTreeNodes(_treeView.Nodes);

                _toolTip.RemoveAll();
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        /// <summary>
        /// Sets every node to white on black rather than to colours it had before, so any custom
        /// node colours from the converter are lost.
        /// </summary>
        private void ResetTreeNodes(TreeNodeCollection treeNodeCollection)
        {
            foreach (TreeNode treeNode in treeNodeCollection)
            {
                treeNode.BackColor = Color.White;
                treeNode.ForeColor = Color.Black;
                ResetTreeNodes(treeNode.Nodes);
            }
        }

        /// <summary>
        /// Pre-order depth-first search by reference equality. It returns the first node whose Tag
        /// is controlToSearch, or null if no node holds it.
        /// </summary>
        private TreeNode FindTreeNodeByControl(TreeNodeCollection treeNodeCollection, Control controlToSearch)
        {
            foreach (TreeNode treeNode in treeNodeCollection)
            {
                var control = treeNode.Tag as Control;
                if ((control != null) && (control == controlToSearch))
                {
                    return treeNode;
                }

                TreeNode childNode = FindTreeNodeByControl(treeNode.Nodes, controlToSearch);
                if (childNode != null)
                {
                    return childNode;
                }
            }

            return null;
        }

        private void colorizeButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Resetting first keeps highlights from an earlier search or focus action from
                // mixing with the status colours.
                ResetTreeNodes(_treeView.Nodes);
                ColorizeNodesByStatus(_treeView.Nodes);
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        /// <summary>
        /// Both marks can apply to one node: a violet background means not Visible, and gray text
        /// means not Enabled. In WinForms, Visible also reads false when an ancestor is hidden, so
        /// whole hidden branches turn violet.
        /// </summary>
        private void ColorizeNodesByStatus(TreeNodeCollection treeNodeCollection)
        {
            foreach (TreeNode treeNode in treeNodeCollection)
            {
                var control = treeNode.Tag as Control;
                if (control != null)
                {
                    if (!control.Visible)
                    {
                        treeNode.BackColor = Color.Violet;
                    }

                    if (!control.Enabled)
                    {
                        treeNode.ForeColor = Color.Gray;
                    }
                }

                ColorizeNodesByStatus(treeNode.Nodes);
            }
        }

        /// <summary>
        /// The designer hides this button, so this path is only reachable if it is made visible.
        /// </summary>
        private void focusTreeNodeButton_Click(object sender, EventArgs e)
        {
            try
            {
                Control control = FindFocusedControl(_treeView.Nodes);
                if (control != null)
                {
                    SetFocusTo(control);
                }
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        private void focusControlButton_Click(object sender, EventArgs e)
        {
            try
            {
                // With no node selected, SelectedNode is null, and the resulting exception goes to
                // HandleException.
                var control = _treeView.SelectedNode.Tag as Control;
                if (control != null)
                {
                    SetFocusTo(control);
                }
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        /// <summary>
        /// Returns the first control in pre-order whose Focused is true, and selects and colours
        /// its node on the way. It returns null when no control in the tree holds focus.
        /// </summary>
        private Control FindFocusedControl(TreeNodeCollection treeNodeCollection)
        {
            foreach (TreeNode treeNode in treeNodeCollection)
            {
                var control = treeNode.Tag as Control;
                if ((control != null) && control.Focused)
                {
                    ColorizeTreeNode(treeNode);
                    _treeView.SelectedNode = treeNode;
                    return control;
                }

                Control focusedChild = FindFocusedControl(treeNode.Nodes);
                if (focusedChild != null)
                {
                    return focusedChild;
                }
            }

            return null;
        }

        /// <summary>
        /// Public, so callers can point an open form at a control. The blink happens first, then
        /// each control from ControlTools.GetParentStack gets Focus and Select in the order that
        /// stack enumerates. Last, the node for the control is selected and highlighted, if the
        /// tree holds one.
        /// </summary>
        public void SetFocusTo(Control controlToAnalyze)
        {
            ControlBlinker.BlinkControl(controlToAnalyze);

            foreach (Control parentControl in ControlTools.GetParentStack(controlToAnalyze))
            {
                parentControl.Focus();
                parentControl.Select();
            }


            TreeNode treeNode = FindTreeNodeByControl(_treeView.Nodes, controlToAnalyze);
            if (treeNode != null)
            {
                Console.WriteLine("Set SelectedNode to " + treeNode.Text);
                _treeView.SelectedNode = treeNode;
                ColorizeTreeNode(treeNode);
            }
        }

        #endregion

        #region Export

        private void exportButton_Click(object sender, EventArgs e)
        {
            try
            {
                Export();
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        private void searchButton_Click(object sender, EventArgs e)
        {
            try
            {
                Search();
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        private bool Search()
        {
            // The returned text replaces lastSearchText even when empty, and the whitespace check
            // below then stops the search.
            lastSearchText = InputBox.ShowDialog(lastSearchText, "Text zur Suche:", "", true, false, false);
            if (!string.IsNullOrWhiteSpace(lastSearchText))
            {
                if (FindNodeBySearchText(_treeView.Nodes, lastSearchText))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The file extension picks the format: a name ending in csv after ToLower uses the CSV
        /// printer, and anything else the plain printer. For example, "Tree.CSV" becomes "tree.csv"
        /// and gets CSV. The check has no dot, so a name like "x.mycsv" also counts as CSV. Both
        /// printers run on the analysed root control, not on the tree nodes, so node colours do not
        /// show in the output.
        /// </summary>
        private void Export()
        {
            using (var dialog = new SaveFileDialog())
            {
                dialog.FileName = "TreeView-" + _controlToAnalyze.Name;
                dialog.Filter = $"*.txt|*.txt|*.csv|*.csv|*.*|*.*";
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    string filename = dialog.FileName;

                    string result;
                    if (filename.ToLower().EndsWith("csv"))
                    {
                        result = new ControlTreeCsvPrinter()
                            .Execute(_controlToAnalyze);
                    }
                    else
                    {
                        result = new ControlTreePrinter()
                            .Execute(_controlToAnalyze);
                    }

                    // Any existing file is overwritten; Process.Start then opens the written file.
                    File.WriteAllText(filename, result);
                    Process.Start(filename);
                }
            }
        }

        #endregion

        #region Buttons

        /// <summary>
        /// True while the tree is collapsed. The click handler flips it after each toggle.
        /// </summary>
        private bool _collapsed;

        private void expandCollapseButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (_collapsed)
                {
                    _treeView.ExpandAll();
                }
                else
                {
                    _treeView.CollapseAll();
                }

                _collapsed = !_collapsed;
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        private void blinkButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Same rule as focusControlButton_Click: with no selection, the null dereference
                // ends up in HandleException.
                var control = _treeView.SelectedNode.Tag as Control;
                if (control != null)
                {
                    ControlBlinker.BlinkControl(control);
                }
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        private void treeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            try
            {
                var control = e.Node.Tag as Control;
                if (control != null)
                {
                    ControlBlinker.BlinkControl(control);
                }
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        /// <summary>
        /// Opens a second, non-modal form for the selected node's control. With no node selected,
        /// or a node holding no control, it reopens the current root.
        /// </summary>
        private void newTreeButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (_treeView.SelectedNode != null)
                {
                    var control = _treeView.SelectedNode.Tag as Control;
                    if (control != null)
                    {
                        ShowControlsDetails(control);
                        return;
                    }
                }

                ShowControlsDetails(ControlToAnalyze);
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        private void addBorderButton_Click(object sender, EventArgs e)
        {
            try
            {
                AddBorder(_controlToAnalyze);
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        /// <summary>
        /// Post-order recursion over descendants only; the root control itself is never changed.
        /// Panel, Label, TextBox, DataGridView and PictureBox get a single border, and since
        /// FlowLayoutPanel derives from Panel it gets one too. Buttons turn dark violet. The
        /// XtraEditors base controls toggle orange: a second run on a control that is already
        /// orange resets its colour and Appearance.
        /// </summary>
        private static void AddBorder(Control controlToAnalyze)
        {
            foreach (Control controlToAdd in controlToAnalyze.Controls)
            {
                AddBorder(controlToAdd);

                BorderStyle borderStyle = BorderStyle.FixedSingle;

                if (controlToAdd is Panel _)
                {
                    ((Panel)controlToAdd).BorderStyle = borderStyle;
                }

                if (controlToAdd is Label _)
                {
                    ((Label)controlToAdd).BorderStyle = borderStyle;
                }

                if (controlToAdd is TextBox _)
                {
                    ((TextBox)controlToAdd).BorderStyle = borderStyle;
                }

                if (controlToAdd is DataGridView _)
                {
                    ((DataGridView)controlToAdd).BorderStyle = borderStyle;
                }

                if (controlToAdd is PictureBox _)
                {
                    ((PictureBox)controlToAdd).BorderStyle = borderStyle;
                }


                // Standard FlatStyle does not add a visible frame to these controls; for buttons,
                // the back colour below is what marks them.
                FlatStyle flatStyle = FlatStyle.Standard;

                if (controlToAdd is Button _button)
                {
                    _button.FlatStyle = flatStyle;
                    _button.BackColor = Color.DarkViolet;
                }

                if (controlToAdd is ComboBox _comboBox)
                {
                    _comboBox.FlatStyle = flatStyle;
                }

                if (controlToAdd is GroupBox _groupBox)
                {
                    _groupBox.FlatStyle = flatStyle;
                }

                if (controlToAdd is CheckBox _checkBox)
                {
                    _checkBox.FlatStyle = flatStyle;
                }


                if (controlToAdd is BaseStyleControl _vendControl)
                {
                    _vendControl.BorderStyle = BorderStyles.Simple;

                    Color colorToBlink = Color.Orange;
                    if (_vendControl.BackColor == colorToBlink)
                    {
                        _vendControl.ResetBackColor();
                        _vendControl.Appearance.Reset();
                    }
                    else
                    {
                        _vendControl.BackColor = colorToBlink;
                        _vendControl.Appearance.BackColor = colorToBlink;
                    }
                }
            }
        }

        private void addToolTipsButton_Click(object sender, EventArgs e)
        {
            try
            {
                AddToolTips(_controlToAnalyze);
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        /// <summary>
        /// Post-order walk that gives every descendant, but not the root, a tooltip with the same
        /// details text as the caption. Calling it again replaces the existing tooltips in the
        /// shared ToolTip.
        /// </summary>
        private static void AddToolTips(Control controlToAnalyze)
        {
            foreach (Control controlToAdd in controlToAnalyze.Controls)
            {
                AddToolTips(controlToAdd);

                var details = GetControlDetailsText(controlToAdd);
                _toolTip.SetToolTip(controlToAdd, details);
            }
        }

        private void resetControlsButton_Click(object sender, EventArgs e)
        {
            try
            {
                ResetControls(_controlToAnalyze);

                _toolTip.RemoveAll();
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        /// <summary>
        /// Partly undoes AddBorder: buttons go back to SystemColors.Control, and XtraEditors
        /// controls get their default border, back colour and Appearance. Border styles set on
        /// panels, labels, text boxes, grids and picture boxes are left as they are.
        /// </summary>
        private static void ResetControls(Control controlToAnalyze)
        {
            foreach (Control controlToAdd in controlToAnalyze.Controls)
            {
                ResetControls(controlToAdd);

                FlatStyle flatStyle = FlatStyle.Standard;

                if (controlToAdd is Button _button)
                {
                    _button.FlatStyle = flatStyle;
                    _button.BackColor = SystemColors.Control;
                }

                if (controlToAdd is ComboBox _comboBox)
                {
                    _comboBox.FlatStyle = flatStyle;
                }

                if (controlToAdd is GroupBox _groupBox)
                {
                    _groupBox.FlatStyle = flatStyle;
                }

                if (controlToAdd is CheckBox _checkBox)
                {
                    _checkBox.FlatStyle = flatStyle;
                }


                if (controlToAdd is BaseStyleControl _vendControl)
                {
                    _vendControl.BorderStyle = BorderStyles.Default;
                    _vendControl.ResetBackColor();
                    _vendControl.Appearance.Reset();
                }
            }
        }

        #endregion
    }
}
