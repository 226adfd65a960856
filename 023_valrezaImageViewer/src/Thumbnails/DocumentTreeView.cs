/*
 * Shows documents and their image pages as a two-level tree, with DocumentNode objects at the top
 * level and PageNode objects, each holding an ImagePage, as their children. Pages arrive by drag
 * and drop, AddNewDocument or AddToDocument. They move or leave through drags, the Delete shortcut
 * or a page's own "Deleted" property change. The add, move and delete paths all go through
 * AddNode, MoveNode, DeleteSelectedNode or DeleteNode, which keep the tree in step with the
 * PageAdded, PageRemoved, DocumentAdded and DocumentRemoved events. After each change SetNodeTexts
 * rebuilds the captions from CompletionContainer, so that property must be set before pages are
 * added, and host code can attach buttons, labels, menu items or controls whose clicks run a
 * registered ImageAction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using valreza.AF.Presentation.ShortCuts;
using valreza.CaptureThis.Common.Presentation;
using valreza.ImageViewer.Entities;
using valreza.SplitThis.Configuration;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.Workflow.Core;
using DevExpress.XtraEditors;
using Ninject;

namespace valreza.ImageViewer.Thumbnails
{
    /// <summary>
    /// WinForms user control derived from ControlBase that implements IShortCutControl, so it can
    /// act as the owner of the shortcuts its constructor registers.
    /// </summary>
    public class DocumentTreeView : ControlBase, IShortCutControl
    {
        /// <summary>
        /// When false, AddNode skips a page that already has a node anywhere in the tree, so each
        /// page appears at most once; when true the same page can be added to several documents.
        /// </summary>
        [Browsable(true)]
        public bool AllowPagesToBeMultiple { get; set; }

        [Browsable(true)]
        public bool ProcessIfNotFoused { get; set; }

        /// <summary>
        /// Set only while Clear empties the tree, so tvDocs_AfterSelect raises no selection events
        /// for the nodes being removed.
        /// </summary>
        private bool _noEvent;
        private TreeView tvDocs;
        private Panel pTopElements;
        private Panel pBottomElements;
        private Panel pLeftElements;
        private Panel pRightElements;
        private ContextMenuStrip contextMenuStrip1;
        private IContainer components = null;

        /// <summary>
        /// Moves the selection to the next visible node in tree order, so pages of collapsed
        /// documents are skipped. With nothing selected it selects the first document and reports
        /// true, even when the tree is empty; it returns false only at the last visible node.
        /// </summary>
        private bool SelectNextNode()
        {
            TreeNode selectedNode = tvDocs.SelectedNode;
            if(selectedNode != null)
            {
                TreeNode nextNode = selectedNode.NextVisibleNode;
                if(nextNode != null)
                {
                    tvDocs.SelectedNode = nextNode;
                    return true;
                }
            }
            else
            {
                SelectFirstNode();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Mirror of SelectNextNode using PrevVisibleNode: at the first node it returns false and
        /// the selection stays, and with nothing selected it jumps to the first document.
        /// </summary>
        private bool SelectPreviousNode()
        {
            TreeNode selectedNode = tvDocs.SelectedNode;
            if (selectedNode != null)
            {
                TreeNode nextNode = selectedNode.PrevVisibleNode;
                if (nextNode != null)
                {
                    tvDocs.SelectedNode = nextNode;
                    return true;
                }
            }
            else
            {
                SelectFirstNode();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Setting SelectedNode raises AfterSelect and thus DocumentSelected; an empty tree is left
        /// untouched.
        /// </summary>
        public void SelectFirstNode()
        {
            if (tvDocs.Nodes.Count > 0)
            {
                tvDocs.SelectedNode = tvDocs.Nodes[0];
            }
        }

        /// <summary>
        /// Returns false only when nothing is selected; otherwise it removes the selected document
        /// or page, raises the matching events and returns true.
        /// </summary>
        private bool DeleteSelectedNode()
        {
            if(tvDocs.SelectedNode != null)
            {
                #region Delete document node
                if (tvDocs.SelectedNode is DocumentNode)
                {
                    // The pages are collected before the node leaves the tree so the events below
                    // can still name them.
                    List<ImagePage> imagePages = new List<ImagePage>();
                    // Alle eventuellen Seiten entfernen
                    foreach (PageNode page in tvDocs.SelectedNode.Nodes)
                    {
                        imagePages.Add(page.ImagePage);
                    }

                    TreeNode selNode = tvDocs.SelectedNode;

                    this.tvDocs.Nodes.Remove(selNode);

                    // The tree's selection after the removal gets its captions rebuilt if it is a
                    // document; a page or empty selection casts to null, which SetNodeTexts
                    // ignores.
                    SetNodeTexts(tvDocs.SelectedNode as DocumentNode);

                    // PageRemoved is raised once per page first, then DocumentRemoved once with
                    // the whole list: a document with three pages gives three PageRemoved events
                    // followed by one DocumentRemoved carrying three pages.
                    foreach (var page in imagePages)
                    {
                        OnPageRemoved(page);
                    }
                    OnDocumentRemoved(selNode as DocumentNode, imagePages);
                    return true;
                }
                #endregion
                #region Delete page node
                else
                {
                    // Any selected node that is not a DocumentNode is treated as a PageNode here.
                    TreeNode parent = (tvDocs.SelectedNode as PageNode).Parent;
                    ImagePage page = (tvDocs.SelectedNode as PageNode).ImagePage;

                    // Deleting the only page removes its document as well, raising PageRemoved and
                    // then DocumentRemoved with that single page; otherwise the document stays and
                    // SetNodeTexts renumbers its remaining pages, so the page after the deleted
                    // one moves down by one.
                    if (parent.Nodes.Count == 1)
                    {
                        this.tvDocs.Nodes.Remove(parent);
                        OnPageRemoved(page);
                        OnDocumentRemoved(parent as DocumentNode, new List<ImagePage>() { page });
                    }
                    else
                    {
                        parent.Nodes.Remove(tvDocs.SelectedNode);
                        SetNodeTexts(parent as DocumentNode);
                        OnPageRemoved(page);
                    }
                    return true;
                }
                #endregion
            }
            return false;
        }
       
        /// <summary>
        /// Removes the node of a page whose "Deleted" property changed; a page without a node is
        /// ignored. GetNodeForPage yields only the first match in tree order, so with
        /// AllowPagesToBeMultiple on, further copies of the page stay. Events follow the same order
        /// as in DeleteSelectedNode: PageRemoved first, then DocumentRemoved if the document became
        /// empty.
        /// </summary>
        private void DeleteNode(ImagePage page)
        {
            PageNode node = GetNodeForPage(page);
            if (node != null)
            {
                // The parent is kept before removal because TreeNode.Parent is null once the node
                // has left its collection.
                TreeNode parent = node.Parent;
                node.Parent.Nodes.Remove(node);
                OnPageRemoved(page);
                if (parent.Nodes.Count == 0) {
                    tvDocs.Nodes.Remove(parent);
                    OnDocumentRemoved(parent as DocumentNode, new List<ImagePage>() { page });
                }
                else { 
                    SetNodeTexts(parent as DocumentNode);
                }
            }
        }
        /// <summary>
        /// Maps each created button, label, menu item or control to the ImageAction that b_Click
        /// runs for it; the key is the element object itself.
        /// </summary>
        Dictionary<object, ImageAction> actions = new Dictionary<object, ImageAction>();
        /// <summary>
        /// Resolved from the IoC kernel when the field initializer runs, which is before the
        /// constructor body.
        /// </summary>
        private ITranslationService translationService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
        /// <summary>
        /// Builds the child controls and, only when DebugTools.IsVisualStudio is false, registers
        /// Delete, Up and Down as shortcuts bound to this control, each with a fixed Guid and
        /// calling DeleteSelectedNode, SelectPreviousNode or SelectNextNode.
        /// </summary>
        public DocumentTreeView()
        {
            this.InitializeComponent();

            #region ShortCuts
            if (!valreza.AF.Common.Tools.DebugTools.IsVisualStudio)
            {
                IShortCutList _shortCuts = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IShortCutList>();
                _shortCuts.Add(new ShortCut(Keys.Delete, TranslationKeys.Seite_löschen, false, false, false, this, () => DeleteSelectedNode(), TranslationKeys.Dokument_Liste, Guid.Parse("2784E0EC-7CDB-48B2-A9BA-83CC3923BDF5"), false, "", ""));
                _shortCuts.Add(new ShortCut(Keys.Up, TranslationKeys.Zum_vorherigen_Eintrag, false, false, false, this, () => SelectPreviousNode(), TranslationKeys.Dokument_Liste, Guid.Parse("DF5CD0C9-E77C-4DD2-AF7E-2D9A8444BEA5"), false, "", ""));
                _shortCuts.Add(new ShortCut(Keys.Down, TranslationKeys.Zum_nächsten_Eintrag, false, false, false, this, () => SelectNextNode(), TranslationKeys.Dokument_Liste, Guid.Parse("A90829E9-D2A6-4B4F-A721-300316B969AE"), false, "", ""));

            }
            #endregion
        }

        /// <summary>
        /// Every page ever passed to AddNode, kept so each page gets exactly one PropertyChanged
        /// subscription; this class never removes entries from it.
        /// </summary>
        private List<ImagePage> _imagePagesCache = new List<ImagePage>();
        /// <summary>
        /// Checks three payload kinds in turn: a List&lt;ImagePage&gt;, or a PageNode or
        /// DocumentNode dragged inside the tree by tvDocs_MouseDown. The drop point is converted
        /// from screen to tree coordinates, and a drop on empty space gives a null destination.
        /// </summary>
        private void tvDocs_DragDrop(object sender, DragEventArgs e)
        {
            // Drop images
            object data = e.Data.GetData(typeof(List<ImagePage>));
            Point targetPoint = tvDocs.PointToClient(new Point(e.X, e.Y));
            TreeNode destinationNode = tvDocs.GetNodeAt(targetPoint);
            if (data != null)
            {
                List<ImagePage> imagePages = data as List<ImagePage>;
                foreach (var image in imagePages)
                {
                    // destinationNode is passed by ref: on empty space the first page creates a
                    // new document and destinationNode becomes that document, so the remaining
                    // pages join it. Dropping pages A, B and C on blank space gives one document
                    // holding A, B, C.
                    AddNode(image, ref destinationNode);
                }
            }

            data = e.Data.GetData(typeof(PageNode));
            // A node dropped onto itself is ignored.
            if (data != null && data != destinationNode)
            {
                MoveNode(data as TreeNode, destinationNode);
            }

            data = e.Data.GetData(typeof(DocumentNode));
            if (data != null && data != destinationNode)
            {
                MoveNode(data as DocumentNode, destinationNode);
            }
        }

        /// <summary>
        /// Any drag entering the tree is accepted as a move; DragOver may then narrow it.
        /// </summary>
        private void tvDocs_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Move;
        }

        /// <summary>
        /// The node under the cursor is expanded and selected so the drop target is visible, which
        /// also raises the selection events for it. The effect becomes None when the payload is a
        /// single ImagePage that already has a node and pages may not repeat.
        /// </summary>
        private void tvDocs_DragOver(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Move;
            Point targetPoint = tvDocs.PointToClient(new Point(e.X, e.Y));

            if (!AllowPagesToBeMultiple)
            {
                object data = e.Data.GetData(typeof(ImagePage));
                if (data != null)
                {
                    PageNode existing = GetNodeForPage(data as ImagePage);
                    if (existing != null)
                    {
                        e.Effect = DragDropEffects.None;
                    }
                }
            }

            TreeNode destinationNode = tvDocs.GetNodeAt(targetPoint);
            if (destinationNode != null)
            {
                if (!destinationNode.IsExpanded)
                {
                    destinationNode.Expand();
                }
                tvDocs.SelectedNode = destinationNode;
            }
        }

        /// <summary>
        /// Re-adds the pages of a dragged document or page at destinationNode through AddNode, so
        /// the same placement rules as for a drop of new pages apply. Throws when sourceNode is
        /// null.
        /// </summary>
        private void MoveNode(TreeNode sourceNode, TreeNode destinationNode)
        {
            if (sourceNode == null) throw new ArgumentNullException(translationService.Translate(TranslationKeys.Quellseite_kein_Knoten, "Für die Quellseite wurde kein Knoten gefunden"));       
            List<ImagePage> lstMovedPages = new List<ImagePage>();

            #region Add nodes from source node
            // Drag document node
            if (sourceNode is DocumentNode)
            {
                // The source is taken out of the tree before its pages are added again. Otherwise
                // AddNode would still find the old page nodes and, when pages may not be multiple,
                // would skip them. Dropping a document onto one of its own pages does nothing.
                if (destinationNode != null && destinationNode.Parent == sourceNode) return;
                tvDocs.Nodes.Remove(sourceNode);

                // The removed DocumentNode still holds its page nodes, so they can be read after
                // it has left the tree. No DocumentRemoved is raised for it, while AddNode raises
                // PageAdded for each page, and DocumentAdded as well if a new document is created.
                foreach (PageNode page in (sourceNode as DocumentNode).Nodes)
                {
                    lstMovedPages.Add(page.ImagePage);
                }
            }
            // Drag page node
            if (sourceNode is PageNode)
            {
                // As with documents, the page leaves its parent before AddNode runs, so the
                // duplicate check there does not find it.
                TreeNode parent = sourceNode.Parent;
                parent.Nodes.Remove(sourceNode);
                lstMovedPages.Add((sourceNode as PageNode).ImagePage);

                // A document left with no pages is dropped from the tree unless it is the target.
                // No removed events are raised here; AddNode then raises PageAdded for each moved page.
                if (parent.Nodes.Count == 0 && parent != destinationNode)
                {
                    tvDocs.Nodes.Remove(parent);
                }
                else
                {
                    SetNodeTexts(parent as DocumentNode);
                }
            }
            // Same ref rule as in tvDocs_DragDrop: with a null destination the first page creates
            // a document that the rest join, so a document dragged to blank space comes back as
            // one new document with its page order kept.
            foreach (var page in lstMovedPages)
            {
                AddNode(page, ref destinationNode);
            }
            #endregion
        }

        /// <summary>
        /// Moves the node of sourcePage in front of the node of destinationPage, inside the
        /// latter's document. Both pages must have nodes, otherwise an ArgumentException with a
        /// translated message is thrown.
        /// </summary>
        public void MovePage(ImagePage sourcePage, ImagePage destinationPage)
        {
            PageNode sourceNode = GetNodeForPage(sourcePage);
            PageNode destinationNode = GetNodeForPage(destinationPage);
            if (sourceNode == null) throw new ArgumentException(translationService.Translate(TranslationKeys.Quellseite_kein_Knoten, "Für die Quellseite wurde kein Knoten gefunden"));
            if (destinationNode == null) throw new ArgumentException(translationService.Translate(TranslationKeys.Zielseite_kein_Knoten, "Für die Zielseite wurde kein Knoten gefunden"));
            MoveNode(sourceNode, destinationNode);
        }

        /// <summary>
        /// Subscribes only the first time a page is seen, so repeated adds or moves of the same
        /// page do not make DeleteNode run several times for one change.
        /// </summary>
        private void AddToCache(ImagePage sourcePage)
        {
            if (!_imagePagesCache.Contains(sourcePage))
            {
                _imagePagesCache.Add(sourcePage);
                sourcePage.PropertyChanged += new PropertyChangedEventHandler(sourcePage_PropertyChanged);
            }
        }

        /// <summary>
        /// Only the "Deleted" property leads to action; any other property change is ignored here.
        /// </summary>
        private void sourcePage_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Deleted")
            {
                DeleteNode(sender as ImagePage);
            }
        }

        /// <summary>
        /// The single place where page nodes are created. A document target gets the page appended.
        /// A page target gets it inserted before itself in the same document. With no target a new
        /// document is made and stored back into destinationNode for the caller. PageAdded is
        /// raised in every case that adds, and DocumentAdded only for a new document.
        /// </summary>
        private void AddNode(ImagePage sourcePage, ref TreeNode destinationNode)
        {
            PageNode existing = GetNodeForPage(sourcePage);

            // The page is cached and subscribed even when the duplicate check below then skips it.
            AddToCache(sourcePage);

            if ((!AllowPagesToBeMultiple) && (existing != null))
            {
                return;
            }
            // Der Knoten auf den gedroppt wurde
            if (destinationNode != null)
            {
                // Knoten ist ein Dokumentenknoten => seite am Ende anhängen
                if (destinationNode is DocumentNode)
                {
                    string nodeName = GetPageNodeName(destinationNode as DocumentNode, sourcePage);
                    PageNode newPageNode = new PageNode(nodeName, sourcePage);
                    destinationNode.Nodes.Add(newPageNode);
                    SetNodeTexts(destinationNode as DocumentNode);
                    destinationNode.Expand();
                }
                else
                {
                    // Insert uses the target's current index, so successive pages land before the
                    // target in their given order: dropping A and B on a page at index 2 puts A at
                    // 2, then B at the target's new index 3, giving A, B, target.
                    TreeNode parent = destinationNode.Parent;
                    string nodeName = GetPageNodeName(parent as DocumentNode, sourcePage);
                    PageNode newPageNode = new PageNode(nodeName, sourcePage);
                    int destinationIndex = parent.Nodes.IndexOf(destinationNode);
                    parent.Nodes.Insert(destinationIndex, newPageNode);
                    SetNodeTexts(parent as DocumentNode);
                }

                OnPageAdded(sourcePage);
            }
            // Kein Zielknoten => neuer Dokumenten-Knoten wird erstellt
            else
            {
                // The names from GetNextDocumentName and GetPageNodeName are only initial texts;
                // SetNodeTexts replaces them once the node is in place.
                DocumentNode node = new DocumentNode(GetNextDocumentName());
                string nodeName = GetPageNodeName(node, sourcePage);
                PageNode newPageNode = new PageNode(nodeName, sourcePage);
                node.Nodes.Add(newPageNode);
                node.ExpandAll();
                tvDocs.Nodes.Add(node);
                destinationNode = node;

                SetNodeTexts(node);

                OnPageAdded(sourcePage);
                OnDocumentAdded(node, new List<ImagePage>() { sourcePage });
            }
        }

        /// <summary>
        /// Rebuilds the captions of every document and its pages, for example after values in
        /// CompletionContainer have changed.
        /// </summary>
        public void SetNodeTexts()
        {
            foreach (DocumentNode node in GetAllDocumentNodes())
            {
                SetNodeTexts(node);
            }
        }

        /// <summary>
        /// Linear search over every document and its pages that returns the first PageNode whose
        /// ImagePage equals page by ==, or null. The foreach casts expect every top-level node to
        /// be a DocumentNode and every child to be a PageNode.
        /// </summary>
        private PageNode GetNodeForPage(ImagePage page)
        {
            foreach (DocumentNode documentNode in tvDocs.Nodes)
            {
                if (documentNode != null)
                {
                    foreach (PageNode pageNode in documentNode.Nodes)
                    {
                        if(pageNode != null && pageNode.ImagePage == page)
                        {
                            return pageNode;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Wraps the translated word for a document in angle brackets, giving "&lt;Dokument&gt;"
        /// when the fallback text is used.
        /// </summary>
        public string GetNextDocumentName()
        {
            return "<" + translationService.Translate(TranslationKeys.Dokument, "Dokument") + ">";
        }


        /// <summary>
        /// Returns only the file name part of the page's parent file path, and the node argument
        /// plays no part; a path ending in scans\a.tif gives "a.tif".
        /// </summary>
        public string GetPageNodeName(DocumentNode node, ImagePage page)
        {
            return Path.GetFileName(page.ParentFile.Filename);
        }

        /// <summary>
        /// Selects the node under the cursor for any mouse button, so a right-clicked node is the
        /// selection when the context menu opens. A left click on a node starts a move drag with
        /// the node itself as payload, which tvDocs_DragDrop reads back as PageNode or
        /// DocumentNode; DoDragDrop returns only when the drag ends.
        /// </summary>
        private void tvDocs_MouseDown(object sender, MouseEventArgs e)
        {
            Point pt = new Point(e.X, e.Y);
            TreeNode sourceNode = tvDocs.GetNodeAt(pt);
            tvDocs.SelectedNode = sourceNode; // Markierung wird entfernt durch Drag Drop

            if (e.Button == MouseButtons.Left)
            {
                if (sourceNode != null)
                {
                    DoDragDrop(sourceNode, DragDropEffects.Move);
                }
            }
        }

        /// <summary>
        /// Reports ContainsFocus, which is true only while the focus is in this control or one of
        /// its children.
        /// </summary>
        public bool CanHandleKey(System.Windows.Forms.KeyEventArgs keyEventArgs)
        {
            return this.ContainsFocus;
        }

        private void tvDocs_Click(object sender, EventArgs e)
        {
        }

        #region IThumbnailActionContainer Members
        /// <summary>
        /// Created on first use by AddNewActionAndGetIdentifier and filled only there; a
        /// configuration passed straight to AddAction is not recorded.
        /// </summary>
        private List<ActionConfiguration> ActionConfigurations { get; set; }
        /// <summary>
        /// Wraps the arguments into an ActionConfiguration with a fresh Guid, records it and builds
        /// its element through AddAction; the returned Guid equals the configuration's
        /// ActionConfigId.
        /// </summary>
        public Guid AddNewActionAndGetIdentifier(ImageAction action, string buttonText, ActionType actionType, PanelLocation location, RequestText requestText = null, RequestToolStripItem requestToolStrip = null, IThumbnailControl control = null)
        {
            if (ActionConfigurations == null) ActionConfigurations = new List<ActionConfiguration>();
            Guid guid = Guid.NewGuid();
            ActionConfiguration config = new ActionConfiguration()
            {
                Action = action,
                Text = buttonText,
                Location = location,
                ActionType = actionType,
                RequestText = requestText,
                RequestToolStripItem = requestToolStrip,
                ActionConfigId = guid,
                Control = control
            };
            ActionConfigurations.Add(config);
            AddAction(config);
            return guid;
        }

        /// <summary>
        /// Creates the element for the configuration's ActionType; a value outside these five cases
        /// creates nothing.
        /// </summary>
        public void AddAction(ActionConfiguration actionConfig)
        {
            switch (actionConfig.ActionType)
            {
                case ActionType.Button:
                    CreateButton(actionConfig);
                    break;
                case ActionType.ContextMenu:
                    CreateContextMenu(actionConfig);
                    break;
                case ActionType.Label:
                    CreateLabel(actionConfig);
                    break;
                case ActionType.Text:
                    CreateText(actionConfig);
                    break;
                case ActionType.Control:
                    CreateControl(actionConfig);
                    break;
            }
        }

        /// <summary>
        /// A 15-pixel label docked at the top of its panel that runs its action through b_Click.
        /// Top and bottom placements grow this control's Height by the label height, so the added
        /// row does not take space from the tree; left and right placements leave Height unchanged.
        /// </summary>
        private void CreateLabel(ActionConfiguration actionConfig)
        {
            Label label = new Label();
            label.AutoSize = false;
            label.Text = RequestText(actionConfig);
            label.TextAlign = ContentAlignment.MiddleCenter;
            label.Click += b_Click;
            label.Dock = DockStyle.Top;
            label.Height = 15;
            // Dictionary.Add throws on a duplicate key, but each label here is a new object, so
            // its key is unique.
            actions.Add(label, actionConfig.Action);

            switch (actionConfig.Location)
            {
                case PanelLocation.Top:
                    label.Width = pTopElements.Width;
                    pTopElements.Controls.Add(label);
                    this.Height += label.Height;
                    break;
                case PanelLocation.Bottom:
                    label.Width = pBottomElements.Width;
                    pBottomElements.Controls.Add(label);
                    this.Height += label.Height;
                    break;
                case PanelLocation.Left:
                    pLeftElements.Controls.Add(label);
                    break;
                case PanelLocation.Right:
                    pRightElements.Controls.Add(label);
                    break;
            }
        }

        /// <summary>
        /// The item comes from the configuration's callback or is a new ToolStripMenuItem; only the
        /// new item is wired to b_Click here, while a callback item gets no click handler from this
        /// method.
        /// </summary>
        private void CreateContextMenu(ActionConfiguration actionConfig)
        {
            ToolStripItem item = RequestToolTripItem(actionConfig);
            item.Text = RequestText(actionConfig);
            item.Dock = DockStyle.Top;
            contextMenuStrip1.Items.Add(item);
            actions.Add(item, actionConfig.Action);
        }

        /// <summary>
        /// Same placement and height rules as CreateLabel, with a 22-pixel DevExpress SimpleButton.
        /// </summary>
        private void CreateButton(ActionConfiguration actionConfig)
        {
            DevExpress.XtraEditors.SimpleButton button = new SimpleButton();
            button.Text = RequestText(actionConfig);
            button.Click += new EventHandler(b_Click);
            button.Dock = DockStyle.Top;
            button.Height = 22; //buttonHeight
            actions.Add(button, actionConfig.Action);
            switch (actionConfig.Location)
            {
                case PanelLocation.Top:
                    button.Width = pTopElements.Width;
                    pTopElements.Controls.Add(button);
                    this.Height += button.Height;
                    break;
                case PanelLocation.Bottom:
                    button.Width = pBottomElements.Width;
                    pBottomElements.Controls.Add(button);
                    this.Height += button.Height;
                    break;
                case PanelLocation.Left:
                    pLeftElements.Controls.Add(button);
                    break;
                case PanelLocation.Right:
                    pRightElements.Controls.Add(button);
                    break;
            }
        }

        /// <summary>
        /// Like CreateLabel but without a Click handler, so b_Click never runs the action
        /// registered for this label.
        /// </summary>
        private void CreateText(ActionConfiguration actionConfig)
        {
            Label label = new Label();
            label.AutoSize = false;
            label.Text = RequestText(actionConfig);
            label.TextAlign = ContentAlignment.MiddleCenter;
            label.Dock = DockStyle.Top;
            label.Height = 15;
            actions.Add(label, actionConfig.Action);
            switch (actionConfig.Location)
            {
                case PanelLocation.Top:
                    label.Width = pTopElements.Width;
                    pTopElements.Controls.Add(label);
                    this.Height += label.Height;
                    break;
                case PanelLocation.Bottom:
                    label.Width = pBottomElements.Width;
                    pBottomElements.Controls.Add(label);
                    this.Height += label.Height;
                    break;
                case PanelLocation.Left:
                    pLeftElements.Controls.Add(label);
                    break;
                case PanelLocation.Right:
                    pRightElements.Controls.Add(label);
                    break;
            }
        }

        /// <summary>
        /// Places the caller's own control, which must derive from Control because the cast result
        /// is used without a check. Its ThumbnailPage is set before layout, and its existing Height
        /// is what top and bottom placements add. Adding the same control twice makes actions.Add
        /// throw, since Dictionary.Add rejects duplicate keys.
        /// </summary>
        private void CreateControl(ActionConfiguration actionConfig)
        {
            Control control = actionConfig.Control as Control;
            actionConfig.Control.ThumbnailPage = GetSelectedPage();

            control.AutoSize = false;
            control.Text = RequestText(actionConfig);

            control.Dock = DockStyle.Top;
            actions.Add(control, actionConfig.Action);
            switch (actionConfig.Location)
            {
                case PanelLocation.Top:
                    control.Width = pTopElements.Width;
                    pTopElements.Controls.Add(control);
                    this.Height += control.Height;
                    break;
                case PanelLocation.Bottom:
                    control.Width = pBottomElements.Width;
                    pBottomElements.Controls.Add(control);
                    this.Height += control.Height;
                    break;
                case PanelLocation.Left:
                    pLeftElements.Controls.Add(control);
                    break;
                case PanelLocation.Right:
                    pRightElements.Controls.Add(control);
                    break;
            }
        }

        /// <summary>
        /// A RequestText callback, when set, supplies the text; otherwise the configuration's
        /// static Text is used.
        /// </summary>
        private string RequestText(ActionConfiguration actionConfig)
        {
            if (actionConfig.RequestText != null)
            {
                return actionConfig.RequestText(GetSelectedPage(), actionConfig, null);
            }
            return actionConfig.Text;
        }

        private ImagePage GetSelectedPage()
        {
            return null;
        }

        private ToolStripItem RequestToolTripItem(ActionConfiguration actionConfig)
        {
            if (actionConfig.RequestToolStripItem != null)
            {
                return actionConfig.RequestToolStripItem(GetSelectedPage(), actionConfig);
            }
            else { 
                ToolStripMenuItem item = new ToolStripMenuItem();
                item.Click += new System.EventHandler(this.b_Click);
                return item;
            }
        }

        /// <summary>
        /// Runs the ImageAction registered for the clicked element, passing this control and an
        /// empty string; senders not found in actions are ignored.
        /// </summary>
        private void b_Click(object sender, EventArgs e)
        {
            if (actions.ContainsKey(sender))
            {
                ImageAction act = actions[sender];
                act(this, GetSelectedPage(), "");
            }
        }

        /// <summary>
        /// All pages share one target that starts null, so by the ref rule in AddNode they end up
        /// in a single new document. A page that is skipped as a duplicate leaves the target
        /// unchanged, and a null or empty list does nothing.
        /// </summary>
        public void AddNewDocument(List<ImagePage> pages)
        {
            TreeNode dummyTarget = null;
            if (pages != null)
            {
                foreach (ImagePage img in pages)
                {
                    AddNode(img, ref dummyTarget);
                }
            }
        }

        public bool ContainsPage(ImagePage c)
        {
            return false;
        }

        /// <summary>
        /// Walks every document and keeps the last page seen, which gives the last page of the last
        /// document that has any pages, or null when the tree holds no pages.
        /// </summary>
        public ImagePage GetLastPageNode()
        {
            TreeNode lastNode = null;
            foreach (TreeNode doc in tvDocs.Nodes)
            {
                if (doc.Nodes.Count > 0)
                {
                    foreach (TreeNode page in doc.Nodes)
                    {
                        lastNode = page;
                    }
                }
            }
            return lastNode != null ? (lastNode as PageNode).ImagePage : null;
        }

        /// <summary>
        /// Event um eine selektierte Seite anzuzeigen.
        /// </summary>
        public event PageSelectedEventHandler PageSelected;
        /// <summary>
        /// Event aufrufen.
        /// </summary>
        /// <param name="page"></param>
        private void OnPageSelected(ImagePage page)
        {
            if (PageSelected != null)
            {
                PageSelected(this, new PageSelectedEventArgs(page));
            }
        }

        /// <summary>
        /// Event um einen Selektierten Node anzuzeigen.
        /// </summary>
        public event DocumentSelectedEventHandler DocumentSelected;
        /// <summary>
        /// Event aufrufen.
        /// </summary>
        /// <param name="documentNode"></param>
        private void OnDocumentSelected(DocumentNode documentNode)
        {
            if (DocumentSelected != null)
            {
                DocumentSelected(this, new DocumentSelectedEventArgs(documentNode));
            }
        }

        /// <summary>
        /// Turns a tree selection into DocumentSelected or PageSelected; nothing is raised while
        /// _noEvent is set.
        /// </summary>
        private void tvDocs_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (_noEvent) return;
            if (e.Node != null)
            {
                if (e.Node is DocumentNode)
                {
                    OnDocumentSelected(e.Node as DocumentNode);
                }
                else 
                    if (e.Node is PageNode)
                {
                    OnPageSelected((e.Node as PageNode).ImagePage);
                }
            }
        }

        /// <summary>
        /// Event wenn eine Page hinzugefügt wird.
        /// </summary>
        public event PageAddedEventHandler PageAdded;
        /// <summary>
        /// Event das eine Page entfernt wird.
        /// </summary>
        public event PageRemovedEventHandler PageRemoved;

        private void OnPageAdded(ImagePage page)
        {
            if (PageAdded != null)
            {
                PageAdded(this, new PageAddedEventArgs(page));
            }
        }

        private void OnPageRemoved(ImagePage page)
        {
            if (PageRemoved != null)
            {
                PageRemoved(this, new PageRemovedEventArgs(page));
            }
        }

        public event DocumentAddedEventHandler DocumentAdded;
        public event OnDocumentRemovedEventHandler DocumentRemoved;

        private void OnDocumentAdded(DocumentNode node, List<ImagePage> pages)
        {
            if (DocumentAdded != null)
            {
                DocumentAdded(this, new DocumentAddedEventArgs(node, pages));
            }
        }

        private void OnDocumentRemoved(DocumentNode node, List<ImagePage> pages)
        {
            if (DocumentRemoved != null)
            {
                DocumentRemoved(this, new DocumentRemovedEventArgs(node, pages));
            }
        }

        /// <summary>
        /// Gibt den DocumentNode von einer Bildseite zurück. Ist die Bildseite nicht enthalten wird NULL zurück gegeben.
        /// </summary>
        /// <param name="page">Bildseite.</param>
        /// <returns>Den DocumentNode.</returns>
        public DocumentNode GetDocumentNode(ImagePage page)
        {
            var pgNode = GetNodeForPage(page);
            if (pgNode != null)
            {
                return pgNode.Parent as DocumentNode;
            }
            return null;
        }

        /// <summary>
        /// Gibt alle DocumentNodes in der TreeView zurück.
        /// </summary>
        /// <returns>Alle DocumentNodes.</returns>
        public List<DocumentNode> GetAllDocumentNodes()
        {
            List<DocumentNode> docN = new List<DocumentNode>();

            // The foreach cast expects every top-level node to be a DocumentNode; the result is a
            // new list, so callers can change the tree while walking it.
            foreach (DocumentNode tn in tvDocs.Nodes)
            {
                docN.Add(tn);
            }
            return docN;
        }

        /// <summary>
        /// Fügt dem DocumentNode die Bildseiten hinzu.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="pages">Die hinzuzufügenden Seiten.</param>
        public void AddToDocument(DocumentNode d, List<ImagePage> pages)
        {
            foreach (var page in pages)
            {
                // parent is declared inside the loop, so a null d makes each page start its own
                // new document, unlike AddNewDocument; with a DocumentNode every page is appended
                // to it.
                TreeNode parent = d as TreeNode;
                AddNode(page, ref parent);
            }
        }

        /// <summary>
        /// Löscht alle Node.
        /// </summary>
        public void Clear()
        {
            // Clearing raises no PageRemoved or DocumentRemoved events, and _noEvent keeps
            // selection events quiet while the nodes go.
            _noEvent = true;
            tvDocs.Nodes.Clear();
            _noEvent = false;
        }

        #endregion

        private void tvDocs_ControlAdded(object sender, ControlEventArgs e)
        {

        }

        /// <summary>
        /// Sets a page node's text to its one-based position among its siblings, so the third page
        /// gives "&lt;Seite 3&gt;" with the fallback text.
        /// </summary>
        private void tvDocs_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            if (e.Node is PageNode)
            {
                if (e.Node.Parent != null)
                {
                    e.Node.Text = "<" + translationService.Translate(TranslationKeys.Seite, "Seite") + " " + (e.Node.Parent.Nodes.IndexOf(e.Node) + 1).ToString() + ">";
                }
            }
        }

        /// <summary>
        /// Liste der Feldnamen die am DocumentNode angezeigt werden sollen.
        /// </summary>
        public List<string> DocumentNodeFieldNames { get; set; }

        /// <summary>
        /// Liste der Feldnamen die am PageNode angezeigt werden sollen.
        /// </summary>
        public List<string> PageNodeFieldNames { get; set; }
    
        /// <summary>
        /// Aktualisiert die Texte der Nodes.
        /// </summary>
        /// <param name="node"></param>
        private void SetNodeTexts(DocumentNode node)
        {
            #region SetNodeTexts
            // Builds the captions of one document and its pages; a null node does nothing, while a
            // non-null node needs CompletionContainer to be set.
            if (node != null)
            {
                #region Document
                // Without completion results for this node, or with no field names configured, the
                // document shows only the translated word for a document.
                if (CompletionContainer.DocumentCompletionResults.ContainsKey(node))
                {
                    if (this.DocumentNodeFieldNames != null && this.DocumentNodeFieldNames.Count > 0)
                    {
                        // Field entries are joined as name:value with no separator; for fields Nr
                        // and Datum, with only Nr = 5 present, the text becomes "Nr:5Datum:".
                        string tt = "";
                        foreach (string nfName in this.DocumentNodeFieldNames)
                        {
                            if (CompletionContainer.DocumentCompletionResults[node].FieldCollection!=null && CompletionContainer.DocumentCompletionResults[node].FieldCollection.ContainsKey(nfName))
                            {
                                tt = tt + nfName + ":" + CompletionContainer.DocumentCompletionResults[node].FieldCollection[nfName].Text;
                            }
                            else
                            {
                                tt = tt + nfName + ":";
                            }
                        }
                        node.Text = tt;
                    }
                    else { 
                        node.Text = this.translationService.Translate(TranslationKeys.Dokument, "Dokument");
                    }


                }
                else
                {
                    node.Text = this.translationService.Translate(TranslationKeys.Dokument, "Dokument");
                }
                #endregion

                // Pages are numbered by position from 1, so the numbers follow the current order
                // after each insert or removal. Field entries follow the trailing space, so the
                // second page with field Typ = A reads "Seite 2 Typ:A" with the fallback word.
                int pageNumber = 1;
                foreach (var pageNode in node.Nodes)
                {
                    string title = this.translationService.Translate(TranslationKeys.Seite, "Seite") + " " + pageNumber.ToString() + " ";
                    pageNumber++;

                    #region Page Node
                    // A page without completion results keeps only its number text.
                    if (CompletionContainer.PageCompletionResults.ContainsKey((pageNode as PageNode).ImagePage))
                    {
                        if (this.PageNodeFieldNames != null && this.PageNodeFieldNames.Count > 0)
                        {
                            foreach (string nfName in this.PageNodeFieldNames)
                            {
                                if (CompletionContainer.PageCompletionResults[(pageNode as PageNode).ImagePage].FieldCollection != null && CompletionContainer.PageCompletionResults[(pageNode as PageNode).ImagePage].FieldCollection.ContainsKey(nfName))
                                {
                                    title = title + nfName + ":" + CompletionContainer.PageCompletionResults[(pageNode as PageNode).ImagePage].FieldCollection[nfName].Text;
                                }
                                else
                                {
                                    title = title + nfName + ":";
                                }
                            }
                        }
                    }
                    #endregion

                    (pageNode as PageNode).Text = title;
                }
            }
            #endregion
        }

        /// <summary>
        /// Completion results keyed by DocumentNode and by ImagePage, read by SetNodeTexts to build
        /// the captions.
        /// </summary>
        public CompletionContainer<DocumentContainer, ImagePage, DocumentNode, int> CompletionContainer { get; set; }

        /// <summary>
        /// The components container owns the context menu strip, so disposing it here also disposes
        /// the menu.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the tree and four AutoSize edge panels that start with zero height or width, so
        /// they take space only once action elements are added. Docking is applied in reverse order
        /// of addition, so the top, bottom, right and left panels claim their edges first and the
        /// tree fills what remains.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            tvDocs = new System.Windows.Forms.TreeView();
            contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(components);
            pTopElements = new System.Windows.Forms.Panel();
            pBottomElements = new System.Windows.Forms.Panel();
            pLeftElements = new System.Windows.Forms.Panel();
            pRightElements = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // tvDocs
            // 
            tvDocs.AllowDrop = true;
            tvDocs.ContextMenuStrip = contextMenuStrip1;
            tvDocs.Dock = System.Windows.Forms.DockStyle.Fill;
            tvDocs.HideSelection = false;
            tvDocs.Location = new Point(0, 0);
            tvDocs.Name = "tvDocs";
            tvDocs.Size = new Size(199, 430);
            tvDocs.TabIndex = 0;
            tvDocs.DrawNode += new System.Windows.Forms.DrawTreeNodeEventHandler(tvDocs_DrawNode);
            tvDocs.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(tvDocs_AfterSelect);
            tvDocs.Click += new System.EventHandler(tvDocs_Click);
            tvDocs.ControlAdded += new System.Windows.Forms.ControlEventHandler(tvDocs_ControlAdded);
            tvDocs.DragDrop += new System.Windows.Forms.DragEventHandler(tvDocs_DragDrop);
            tvDocs.DragEnter += new System.Windows.Forms.DragEventHandler(tvDocs_DragEnter);
            tvDocs.DragOver += new System.Windows.Forms.DragEventHandler(tvDocs_DragOver);
            tvDocs.MouseDown += new System.Windows.Forms.MouseEventHandler(tvDocs_MouseDown);
            // 
            // contextMenuStrip1
            // 
            contextMenuStrip1.Name = "contextMenuStrip1";
            contextMenuStrip1.Size = new Size(61, 4);
            // 
            // pTopElements
            // 
            pTopElements.AutoSize = true;
            pTopElements.Dock = System.Windows.Forms.DockStyle.Top;
            pTopElements.Location = new Point(0, 0);
            pTopElements.Name = "pTopElements";
            pTopElements.Size = new Size(199, 0);
            pTopElements.TabIndex = 1;
            // 
            // pBottomElements
            // 
            pBottomElements.AutoSize = true;
            pBottomElements.Dock = System.Windows.Forms.DockStyle.Bottom;
            pBottomElements.Location = new Point(0, 430);
            pBottomElements.Name = "pBottomElements";
            pBottomElements.Size = new Size(199, 0);
            pBottomElements.TabIndex = 2;
            // 
            // pLeftElements
            // 
            pLeftElements.AutoSize = true;
            pLeftElements.Dock = System.Windows.Forms.DockStyle.Left;
            pLeftElements.Location = new Point(0, 0);
            pLeftElements.Name = "pLeftElements";
            pLeftElements.Size = new Size(0, 430);
            pLeftElements.TabIndex = 3;
            // 
            // pRightElements
            // 
            pRightElements.AutoSize = true;
            pRightElements.Dock = System.Windows.Forms.DockStyle.Right;
            pRightElements.Location = new Point(199, 0);
            pRightElements.Name = "pRightElements";
            pRightElements.Size = new Size(0, 430);
            pRightElements.TabIndex = 3;
            // 
            // DocumentTreeView
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(tvDocs);
            Controls.Add(pLeftElements);
            Controls.Add(pRightElements);
            Controls.Add(pBottomElements);
            Controls.Add(pTopElements);
            Name = "DocumentTreeView";
            Size = new Size(199, 430);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
