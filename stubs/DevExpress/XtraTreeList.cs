// Stand-in for the DevExpress WinForms tree list (DevExpress.XtraTreeList, its Nodes and Columns), written for this
// project. TreeList is a TreeView: each TreeListNode keeps one value per column and shows the visible columns'
// values as its text; check boxes are the TreeView's.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
    public enum ShowFilterPanelMode { Default, ShowAlways, Never }
    public enum DrawFocusRectStyle { None, CellFocus, RowFocus, RowFullFocus }

    public delegate void NodeEventHandler(object sender, NodeEventArgs e);
    public class NodeEventArgs : EventArgs
    {
        public NodeEventArgs(TreeListNode node) { Node = node; }
        public TreeListNode Node { get; }
    }

    public class TreeListOptionsView
    {
        public bool ShowCheckBoxes { get; set; }
        public ShowFilterPanelMode ShowFilterPanelMode { get; set; }
        public bool ShowHorzLines { get; set; } = true;
        public bool ShowVertLines { get; set; } = true;
        public bool ShowIndicator { get; set; } = true;
        public bool ShowColumns { get; set; } = true;
        public bool AutoWidth { get; set; } = true;
        public DrawFocusRectStyle FocusRectStyle { get; set; }
    }
    public class TreeListOptionsSelection
    {
        public bool EnableAppearanceFocusedCell { get; set; } = true;
        public bool EnableAppearanceFocusedRow { get; set; } = true;
        public bool MultiSelect { get; set; }
    }
    public class TreeListOptionsBehavior
    {
        public bool Editable { get; set; } = true;
    }

    /// <summary>
    /// Each node appears as a single line of text in this stub: the visible columns' values in
    /// VisibleIndex order, joined by spaces, with empty values left out. DevExpress shows each
    /// column as a cell under a header. Captions, widths and most Options settings are stored and
    /// have no effect here.
    /// </summary>
    public class TreeList : TreeView
    {
        int _unboundLoad;
        public TreeList()
        {
            Columns = new TreeListColumnCollection(this);
            Nodes = new TreeListNodes(this, null);
            HideSelection = false;
        }
        public TreeListColumnCollection Columns { get; }
        public new TreeListNodes Nodes { get; }
        internal TreeNodeCollection BaseNodes => base.Nodes;
        public TreeListOptionsView OptionsView { get; } = new TreeListOptionsView();
        public TreeListOptionsSelection OptionsSelection { get; } = new TreeListOptionsSelection();
        public TreeListOptionsBehavior OptionsBehavior { get; } = new TreeListOptionsBehavior();
        public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new DevExpress.LookAndFeel.UserLookAndFeel(null);
        public event NodeEventHandler AfterCheckNode;
        public event NodeEventHandler BeforeExpand;
        public event NodeEventHandler FocusedNodeChanged;

        public TreeListNode FocusedNode { get => (SelectedNode as TreeNodeItem)?.Owner; set => SelectedNode = value?.TreeNode; }

        public TreeListNode AppendNode(object nodeData, TreeListNode parentNode) => AppendNode(nodeData, parentNode, null);
        public TreeListNode AppendNode(object nodeData, TreeListNode parentNode, object tag)
        {
            var node = new TreeListNode(this, nodeData as object[] ?? new[] { nodeData }) { Tag = tag };
            (parentNode?.Nodes ?? Nodes).Add(node);
            // The check boxes follow OptionsView.ShowCheckBoxes only when a node is appended or an
            // unbound load ends, not at the moment the option is set, unlike DevExpress.
            CheckBoxes = OptionsView.ShowCheckBoxes;
            return node;
        }
        public void ClearNodes() => Nodes.Clear();
        public void BeginUnboundLoad() { _unboundLoad++; BeginUpdate(); }
        public void EndUnboundLoad() { if (_unboundLoad > 0) { _unboundLoad--; EndUpdate(); } CheckBoxes = OptionsView.ShowCheckBoxes; }
        public List<TreeListNode> GetNodeList() { var list = new List<TreeListNode>(); Collect(Nodes, list, n => true); return list; }
        public List<TreeListNode> GetAllCheckedNodes() { var list = new List<TreeListNode>(); Collect(Nodes, list, n => n.Checked); return list; }
        static void Collect(TreeListNodes nodes, List<TreeListNode> list, Func<TreeListNode, bool> take)
        {
            foreach (var node in nodes) { if (take(node)) list.Add(node); Collect(node.Nodes, list, take); }
        }
        public void CheckAll() { foreach (var node in GetNodeList()) node.Checked = true; }
        public void UncheckAll() { foreach (var node in GetNodeList()) node.Checked = false; }
        public TreeListNode FindNodeByFieldValue(string fieldName, object value) => GetNodeList().FirstOrDefault(n => Equals(n.GetValue(fieldName), value));

        internal bool Silent;
        protected override void OnAfterCheck(TreeViewEventArgs e)
        {
            base.OnAfterCheck(e);
            if (Silent || !(e.Node is TreeNodeItem item)) return;
            item.Owner.CheckStateValue = e.Node.Checked ? CheckState.Checked : CheckState.Unchecked;
            if (e.Action != TreeViewAction.Unknown) AfterCheckNode?.Invoke(this, new NodeEventArgs(item.Owner));
        }
        protected override void OnBeforeExpand(TreeViewCancelEventArgs e) { base.OnBeforeExpand(e); if (e.Node is TreeNodeItem item) BeforeExpand?.Invoke(this, new NodeEventArgs(item.Owner)); }
        protected override void OnAfterSelect(TreeViewEventArgs e) { base.OnAfterSelect(e); FocusedNodeChanged?.Invoke(this, new NodeEventArgs((e.Node as TreeNodeItem)?.Owner)); }
        internal void RefreshTexts() { foreach (var node in GetNodeList()) node.UpdateText(); }
    }

    internal class TreeNodeItem : TreeNode
    {
        public TreeNodeItem(TreeListNode owner) { Owner = owner; }
        public TreeListNode Owner { get; }
    }
}

namespace DevExpress.XtraTreeList.Nodes
{
    public class TreeListNodes : IEnumerable<TreeListNode>
    {
        readonly TreeList _tree;
        readonly TreeListNode _parent;
        readonly List<TreeListNode> _nodes = new List<TreeListNode>();
        internal TreeListNodes(TreeList tree, TreeListNode parent) { _tree = tree; _parent = parent; }
        TreeNodeCollection Target => _parent == null ? _tree.BaseNodes : _parent.TreeNode.Nodes;
        public TreeListNode this[int index] => _nodes[index];
        public int Count => _nodes.Count;
        internal void Add(TreeListNode node) { node.ParentNode = _parent; _nodes.Add(node); Target.Add(node.TreeNode); }
        public void Remove(TreeListNode node) { _nodes.Remove(node); Target.Remove(node.TreeNode); }
        public void Clear() { _nodes.Clear(); Target.Clear(); }
        public IEnumerator<TreeListNode> GetEnumerator() => _nodes.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class TreeListNode
    {
        readonly TreeList _tree;
        readonly object[] _values;
        internal CheckState CheckStateValue;
        internal TreeListNode(TreeList tree, object[] values)
        {
            _tree = tree;
            _values = values;
            TreeNode = new TreeNodeItem(this);
            Nodes = new TreeListNodes(tree, this);
            UpdateText();
        }
        internal TreeNode TreeNode { get; }
        public TreeListNodes Nodes { get; }
        public TreeListNode ParentNode { get; internal set; }
        public TreeList TreeList => _tree;
        public object Tag { get; set; }
        public bool HasChildren => Nodes.Count > 0;
        public int Level => ParentNode == null ? 0 : ParentNode.Level + 1;
        /// <summary>
        /// Id is the node's position in a depth-first walk of all nodes. It therefore shifts when
        /// earlier nodes are added or removed, and it is -1 once the node has been removed from the
        /// tree. In DevExpress, Id does not depend on the node's place in the tree.
        /// </summary>
        public int Id => _tree.GetNodeList().IndexOf(this);
        public bool Expanded { get => TreeNode.IsExpanded; set { if (value) TreeNode.Expand(); else TreeNode.Collapse(); } }
        public bool Checked { get => CheckStateValue == CheckState.Checked; set => CheckState = value ? CheckState.Checked : CheckState.Unchecked; }
        /// <summary>
        /// A TreeView box has only two states, so Indeterminate is kept in CheckStateValue while
        /// the box shows unchecked; DevExpress can draw the third state.
        /// </summary>
        public CheckState CheckState
        {
            get => CheckStateValue;
            set { CheckStateValue = value; _tree.Silent = true; try { TreeNode.Checked = value == CheckState.Checked; } finally { _tree.Silent = false; } }
        }
        public object GetValue(int columnIndex) => columnIndex >= 0 && columnIndex < _values.Length ? _values[columnIndex] : null;
        public object GetValue(string fieldName) => GetValue(_tree.Columns.IndexOfField(fieldName));
        public object GetValue(TreeListColumn column) => GetValue(column.AbsoluteIndex);
        public void SetValue(int columnIndex, object value) { if (columnIndex >= 0 && columnIndex < _values.Length) { _values[columnIndex] = value; UpdateText(); } }
        public void SetValue(string fieldName, object value) => SetValue(_tree.Columns.IndexOfField(fieldName), value);
        public string GetDisplayText(string fieldName) => GetValue(fieldName)?.ToString() ?? string.Empty;
        public void ExpandAll() => TreeNode.ExpandAll();
        internal void UpdateText()
        {
            var visible = _tree.Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).Select(c => c.AbsoluteIndex).ToList();
            if (visible.Count == 0 && _tree.Columns.Count == 0) visible = Enumerable.Range(0, _values.Length).ToList();
            TreeNode.Text = string.Join(" ", visible.Select(i => GetValue(i)?.ToString()).Where(t => !string.IsNullOrEmpty(t)));
        }
    }
}

namespace DevExpress.XtraTreeList.Columns
{
    public class TreeListColumn
    {
        readonly TreeList _tree;
        bool _visible; int _visibleIndex = -1;
        internal TreeListColumn(TreeList tree) { _tree = tree; }
        public string FieldName { get; set; }
        public string Name { get; set; }
        public string Caption { get; set; }
        public int Width { get; set; }
        public int MinWidth { get; set; }
        public bool Visible { get => _visible; set { _visible = value; if (value && _visibleIndex < 0) _visibleIndex = _tree.Columns.Count(c => c.Visible && c != this); if (!value) _visibleIndex = -1; _tree.RefreshTexts(); } }
        public int VisibleIndex { get => _visibleIndex; set { _visibleIndex = value; _visible = value >= 0; _tree.RefreshTexts(); } }
        public int AbsoluteIndex => _tree.Columns.IndexOf(this);
        public DevExpress.XtraTreeList.Columns.TreeListOptionsColumn OptionsColumn { get; } = new TreeListOptionsColumn();
        public DevExpress.XtraGrid.Columns.OptionsColumnFilter OptionsFilter { get; } = new DevExpress.XtraGrid.Columns.OptionsColumnFilter();
        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
        public AppearanceObject AppearanceHeader { get; } = new AppearanceObject();
    }
    public class TreeListOptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
        public bool AllowSort { get; set; } = true;
        public bool AllowFocus { get; set; } = true;
        public bool ReadOnly { get; set; }
    }

    public class TreeListColumnCollection : List<TreeListColumn>
    {
        readonly TreeList _tree;
        internal TreeListColumnCollection(TreeList tree) { _tree = tree; }
        public TreeListColumn Add() { var column = new TreeListColumn(_tree); base.Add(column); return column; }
        public TreeListColumn AddField(string fieldName) { var column = Add(); column.FieldName = fieldName; return column; }
        public TreeListColumn this[string fieldName] => Find(c => c.FieldName == fieldName);
        public TreeListColumn ColumnByFieldName(string fieldName) => this[fieldName];
        internal int IndexOfField(string fieldName) => FindIndex(c => c.FieldName == fieldName);
    }
}
