/*
 * Hosts one page's image as a clickable thumbnail with configurable action elements around it.
 * AddAction maps each ActionConfiguration, by its ActionType and Location, onto a label, button,
 * custom control or context-menu entry placed in one of four edge panels around pImage. The same
 * thumbnail and pImage also serve as the targets of colour and background actions. actionControls
 * links every such element back to its config, so clicks (b_Click) and refreshes
 * (actionConfig_ActionChanged) can find the Action to run. The assigned ImagePage drives the
 * control: a Bitmap change reloads the picture, a Deleted change adds or removes a marker label,
 * and Paint draws the page number and any highlight frame.
 */
using valreza.ImageViewer.Entities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Presentation;
using valreza.ImageViewer.Properties;
using valreza.CaptureThis.Common.Presentation;
using DevExpress.XtraEditors;

namespace valreza.ImageViewer.Thumbnails
{
    public partial class Thumbnail : ControlBase
    {
        private volatile object _lock = new object();

        /// <summary>
        /// Maps each element built for an action to its config. Keys are labels, buttons, menu
        /// items or custom controls, or this/pImage for Color and ChangeBackgroundImage actions.
        /// One config can own several keys.
        /// </summary>
        private Dictionary<object, ActionConfiguration> actionControls = new Dictionary<object,ActionConfiguration>();

        /// <summary>
        /// Every config passed to AddAction, in order. This includes ContextMenu and Paint actions,
        /// which get no element here. Their menu items are built when the menu opens, and Paint
        /// actions run from pImage_Paint.
        /// </summary>
        private List<ActionConfiguration> allActions = new List<ActionConfiguration>();

        private ImagePage _thumbnailPage = null;

        /// <summary>
        /// Thumbnail zugeordnete ImagePage
        /// </summary>
        public ImagePage ThumbnailPage 
        { 
            get
            {
                return _thumbnailPage;
            } 
            // Unsubscribes from the old page before subscribing to the new one, so only the
            // current page's changes reach this thumbnail. Reassigning the same page still leaves
            // exactly one subscription.
            set
            {
                if(_thumbnailPage != null)
                {
                    ThumbnailPage.PropertyChanged -= thumbnailPage_PropertyChanged;
                }

                if(value != null)
                    value.PropertyChanged += thumbnailPage_PropertyChanged;

                _thumbnailPage = value;
            }
        }

        private bool highlighted = false;

        public bool Highlighted 
        {
            get
            {
                return highlighted;
            }
            // Repaints only on a real change, because Thumbnail_Paint draws the frame from this
            // flag.
            set
            {
                if (value != highlighted)
                {
                    highlighted = value;

                    Invalidate();
                }
            }
        }

        private Label lblDeleted = null;

        private string _deletedText = "X";

        /// <summary>
        /// Browsable exposes the text in the designer's property grid. The default "X" is what the
        /// deleted marker shows.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        public string DeletedText 
        {
            get
            {
                return _deletedText;
            }
            set
            {
                _deletedText = value;
            }
        }
        
        public bool ShowPageInThumbnail { get; set; }

        public Thumbnail()
        {
            InitializeComponent();
        }

        public void DisposeEvents()
        {
            if (actionControls != null) 
            {
                foreach (var action in allActions) 
                {
                    if(action != null)
                    {
                        action.ActionChanged -= actionConfig_ActionChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Reacts to the two page properties this control displays. Any other property name is
        /// ignored.
        /// </summary>
        private void thumbnailPage_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "Bitmap")
            {
                LoadImage();
            }
            else if(e.PropertyName == "Deleted")
            {
                // Each switch to Deleted builds a fresh 15px label at the top of the bottom panel
                // and grows the control by 15, e.g. 146 to 161.
                if(ThumbnailPage.Deleted)
                {
                    lblDeleted = new Label();
                    lblDeleted.AutoSize = false;
                    lblDeleted.Text = _deletedText;
                    lblDeleted.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                    lblDeleted.Dock = DockStyle.Top;
                    lblDeleted.Height = 15;
                    pBottomElements.Controls.Add(lblDeleted);
                    Height += lblDeleted.Height;
                }
                else
                {
                    // Only the label from the most recent Deleted switch is tracked, and only it
                    // is removed; the Contains check keeps Height unchanged when it was never
                    // added.
                    if(pBottomElements.Controls.Contains(lblDeleted))
                    {
                        pBottomElements.Controls.Remove(lblDeleted);
                        Height -= lblDeleted.Height;
                    }
                }
            }
        }

        public void LoadImage()
        {
            // Invoke runs the update on the control's UI thread and blocks until it finishes, so
            // page events raised on another thread can still update the panel. Zoom replaces the
            // designer's Stretch so the page keeps its aspect ratio.
            this.Invoke(new Action(() =>
                {
                    pImage.BackgroundImageLayout = ImageLayout.Zoom; 
                    pImage.BackgroundImage = ThumbnailPage.Bitmap;
                }));
        }

        /// <summary>
        /// Builds a clickable text element for a Label action. Clicks go through b_Click to the
        /// config's Action.
        /// </summary>
        private void CreateLabel(ActionConfiguration actionConfig)
        {
            var lbl = new Label();
            lbl.AutoSize = false;
            lbl.Text = RequestText(actionConfig);
            lbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            lbl.Click += new EventHandler(b_Click);            
            lbl.Dock = DockStyle.Top;
            lbl.Height = 15;
            actionControls.Add(lbl, actionConfig);

            // Top and bottom panels are AutoSize and docked, so each added element makes them
            // taller, and the whole control grows by the same 15px. Left and right panels widen
            // instead, so Height stays the same.
            switch(actionConfig.Location)
            {
                case PanelLocation.Top:
                    lbl.Width = pTopElements.Width;
                    pTopElements.Controls.Add(lbl);
                    Height += lbl.Height;
                    break;
                case PanelLocation.Bottom:
                    lbl.Width = pBottomElements.Width;
                    pBottomElements.Controls.Add(lbl);
                    Height += lbl.Height;
                    break;
                case PanelLocation.Left:
                    pLeftElements.Controls.Add(lbl);
                    break;
                case PanelLocation.Right:
                    pRightElements.Controls.Add(lbl);
                    break;
            }
        }

        public void SetTextForAction(ActionConfiguration actionConfig)
        {
            // Scans every entry because one config may own several elements. Only Label keys get
            // the new text; buttons, menu items and custom controls keep theirs.
            foreach (var b in actionControls)
            {
                if(b.Value == actionConfig)
                {
                    if(b.Key is Label)
                    {
                        (b.Key as Label).Text = RequestText(actionConfig);
                    }
                }
            }
        }

        private void CreateContextMenu(List<ActionConfiguration> actionConfigs)
        {
            foreach (var actionConfig in actionConfigs)
			{
                // Skips configs that already have an entry, so opening the menu repeatedly adds
                // each item only once.
                if(actionControls.Values.Any(c => c == actionConfig) == false)
                {
                    ToolStripItem menu = RequestToolTripItem(actionConfig);
                    menu.Text = RequestText(actionConfig);
                    menu.Dock = DockStyle.Top;
                    // A default item from RequestToolTripItem already has b_Click attached.
                    // Removing it first and adding it back leaves exactly one subscription. For a
                    // caller-supplied item, the removal does nothing when no handler is attached.
                    menu.Click -= new EventHandler(b_Click);
                    menu.Click += new EventHandler(b_Click);
                    contextMenuStrip1.Items.Add(menu);
                    actionControls.Add(menu, actionConfig);
                }
			}            
        }

        /// <summary>
        /// Same placement rules as CreateLabel, with a 22px DevExpress button. A Top or Bottom
        /// button makes the control 22px taller, e.g. 146 to 168.
        /// </summary>
        private void CreateButton(ActionConfiguration actionConfig)
        {
            var button = new SimpleButton();
            button.Text = RequestText(actionConfig);
            button.Click += new EventHandler(b_Click);
            button.Dock = DockStyle.Top;
            button.Height = 22;
            actionControls.Add(button, actionConfig);

            switch(actionConfig.Location)
            {
                case PanelLocation.Top:
                    button.Width = pTopElements.Width;
                    pTopElements.Controls.Add(button);
                    Height += button.Height;
                    break;
                case PanelLocation.Bottom:
                    button.Width = pBottomElements.Width;
                    pBottomElements.Controls.Add(button);
                    Height += button.Height;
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
        /// Same as CreateLabel but with no click handler, so the text is display-only.
        /// </summary>
        private void CreateText(ActionConfiguration actionConfig)
        {
            var lbl = new Label();
            lbl.AutoSize = false;
            lbl.Text = RequestText(actionConfig);
            lbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            lbl.Dock = DockStyle.Top;
            lbl.Height = 15;
            actionControls.Add(lbl, actionConfig);

            switch (actionConfig.Location)
            {
                case PanelLocation.Top:
                    lbl.Width = pTopElements.Width;
                    pTopElements.Controls.Add(lbl);
                    Height += lbl.Height;
                    break;
                case PanelLocation.Bottom:
                    lbl.Width = pBottomElements.Width;
                    pBottomElements.Controls.Add(lbl);
                    Height += lbl.Height;
                    break;
                case PanelLocation.Left:
                    pLeftElements.Controls.Add(lbl);
                    break;
                case PanelLocation.Right:
                    pRightElements.Controls.Add(lbl);
                    break;
            }
        }

        /// <summary>
        /// actionConfig.Control must be a WinForms Control as well as an IThumbnailControl,
        /// otherwise control is null and the next steps throw. It gets the current page before
        /// being placed, and its own Height is what the thumbnail grows by.
        /// </summary>
        private void CreateControl(ActionConfiguration actionConfig)
        {
            var control = actionConfig.Control as Control;
            actionConfig.Control.ThumbnailPage = _thumbnailPage;
            control.AutoSize = false;
            control.Text = RequestText(actionConfig);
            control.Dock = DockStyle.Top;
            actionControls.Add(control, actionConfig);

            switch (actionConfig.Location)
            {
                case PanelLocation.Top:
                    control.Width = pTopElements.Width;
                    pTopElements.Controls.Add(control);
                    Height += control.Height;
                    break;
                case PanelLocation.Bottom:
                    control.Width = pBottomElements.Width;
                    pBottomElements.Controls.Add(control);
                    Height += control.Height;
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
        /// A RequestText delegate computes the text from the page, the config and this thumbnail.
        /// Without a delegate, the fixed Text is used.
        /// </summary>
        private string RequestText(ActionConfiguration actionConfig)
        {
            if(actionConfig.RequestText != null)
            {
                return actionConfig.RequestText(_thumbnailPage, actionConfig, this);
            }
            else
                return actionConfig.Text;
        }

        /// <summary>
        /// Lets the config supply its own menu item. Otherwise a plain ToolStripMenuItem already
        /// wired to b_Click is returned.
        /// </summary>
        private ToolStripItem RequestToolTripItem(ActionConfiguration actionConfig)
        {
            if(actionConfig.RequestToolStripItem != null)
            {
                return actionConfig.RequestToolStripItem(_thumbnailPage, actionConfig);
            }
            else
            {
                var item = new ToolStripMenuItem();
                item.Click += new EventHandler(b_Click);
                return item;
            }
        }

        private void ColorControl(Control control, ActionConfiguration actionConfig)
        {
            control.BackColor = actionConfig.ControlColor;            
        }

        /// <summary>
        /// Finds the sender's config and calls its Action with this thumbnail, the current page and
        /// the Config string. Senders without an entry, and configs with no Action, do nothing.
        /// Exceptions from the action are passed to HandleException with false instead of
        /// propagating.
        /// </summary>
        private void b_Click(object sender, EventArgs e)
        {
            try
            {
                if (actionControls.ContainsKey(sender))
                {
                    var action = actionControls[sender].Action;
                    var param = actionControls[sender].Config;

                    if (action != null)
                    {
                        action(this, ThumbnailPage, param);
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Forwards child-panel events as this control's own, so a parent subscribing to the
        /// thumbnail sees clicks, drags and mouse events on the image and edge panels.
        /// </summary>
        private void pImage_Click(object sender, EventArgs e)
        {
            OnClick(e);
        }           

        private bool _colorChanged = false;
        
        private void Thumbnail_Paint(object sender, PaintEventArgs e)
        {
            // The frame for a 124x146 control is Rectangle(1,1,122,144) drawn with a 2px pen.
            using (var g = e.Graphics)
            {
                if (highlighted)
                {
                    float width = 2;
                    g.DrawRectangle(new System.Drawing.Pen(Color.Black, width), new System.Drawing.Rectangle(1, 1, this.Width - (int)width, this.Height - (int)width));
                }

                // Draws the page number in the bottom-left corner unless SetHidden was called. It
                // reads ThumbnailPage.Page, so a page must be assigned before the first paint.
                if (!hiddenMode)
                {
                    DrawTextToControl(ThumbnailPage.Page.ToString(), ColorLibrary.InactiveTabPageFontColor, TextPosition.BottomLeft, g);
                }
            }
        }

        private void Thumbnail_DragDrop(object sender, DragEventArgs e)
        {
            OnDragDrop(e);
        }

        private void Thumbnail_DragEnter(object sender, DragEventArgs e)
        {
            OnDragEnter(e);
        }

        private void Thumbnail_DragOver(object sender, DragEventArgs e)
        {
            OnDragOver(e);
        }

        private void pImage_MouseDown(object sender, MouseEventArgs e)
        {
            OnMouseDown(e);
        }

        private void pImage_MouseUp(object sender, MouseEventArgs e)
        {
            OnMouseUp(e);
        }

        public override System.Drawing.Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            // Until SetColor has been called, every assignment also records OriginalColor,
            // starting with the designer's initial colour. After SetColor, _colorChanged stays
            // true, so later colours never overwrite OriginalColor.
            set
            {
                base.BackColor = value;

                if (_colorChanged == false)
                {
                    OriginalColor = value;
                }
            }
        }

        public Color OriginalColor { get; set; }

        /// <summary>
        /// Restores the last colour recorded before SetColor. _colorChanged stays set, so this
        /// assignment does not change OriginalColor.
        /// </summary>
        public void ResetColor()
        {
            BackColor = OriginalColor;
        }

        public void SetColor(System.Drawing.Color color)
        {   
            _colorChanged = true;
            BackColor = color;
        }

        /// <summary>
        /// The unsubscribe-then-subscribe keeps one ActionChanged subscription even if the same
        /// config is added twice. A second Color or ChangeBackgroundImage action makes
        /// Dictionary.Add throw ArgumentException, because this or pImage is already a key.
        /// ContextMenu and Paint actions get no entry here.
        /// </summary>
        public void AddAction(ActionConfiguration actionConfig)
        {
            allActions.Add(actionConfig);
            actionConfig.ActionChanged -= actionConfig_ActionChanged;
            actionConfig.ActionChanged += actionConfig_ActionChanged;

            switch (actionConfig.ActionType)
            {
                case ActionType.Button:
                    CreateButton(actionConfig);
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
                case ActionType.Color:
                    actionControls.Add(this, actionConfig);
                    break;
                case ActionType.ChangeBackgroundImage:
                    actionControls.Add(pImage, actionConfig);
                    break;
            }
        }

        /// <summary>
        /// Checks all four edge panels rather than relying on the config's Location. Context-menu
        /// items are not Controls, so they are left in place.
        /// </summary>
        internal void RemoveAction(ActionConfiguration actionConfig)
        {
            actionConfig.ActionChanged -= actionConfig_ActionChanged;
            allActions.Remove(actionConfig);

            foreach (var item in actionControls)
            {
                if(item.Value == actionConfig)
                {
                    if (item.Key is Control)
                    {
                        if (pBottomElements.Controls.Contains(item.Key as Control))
                        {
                            pBottomElements.Controls.Remove(item.Key as Control);
                        }
                        if (pTopElements.Controls.Contains(item.Key as Control))
                        {
                            pTopElements.Controls.Remove(item.Key as Control);
                        }
                        if (pRightElements.Controls.Contains(item.Key as Control))
                        {
                            pRightElements.Controls.Remove(item.Key as Control);
                        }
                        if (pLeftElements.Controls.Contains(item.Key as Control))
                        {
                            pLeftElements.Controls.Remove(item.Key as Control);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// p is in screen coordinates. Menu items for ContextMenu actions are built on demand, and
        /// an empty menu is not shown.
        /// </summary>
        public void ShowContextMenu(Point p)
        {
            CreateContextMenu(allActions.Where(c => c.ActionType == ActionType.ContextMenu).ToList());

            if (contextMenuStrip1.Items.Count > 0)
                contextMenuStrip1.Show(p);
        }

        /// <summary>
        /// Same as ShowContextMenu but positioned relative to pImage at the click point.
        /// </summary>
        private void pImage_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                CreateContextMenu(allActions.Where(c => c.ActionType == ActionType.ContextMenu).ToList());

                if (contextMenuStrip1.Items.Count > 0)
                    contextMenuStrip1.Show(pImage, new Point(e.X, e.Y));
            }
        }

        /// <summary>
        /// Passing checkSender false refreshes every entry, not just one config's.
        /// </summary>
        public void ResetTextsImageAndColor()
        {
            actionConfig_ActionChanged(null, new ActionChangedEventArgs(), false);
        }

        private void actionConfig_ActionChanged(object sender, ActionChangedEventArgs e)
        {
            actionConfig_ActionChanged(sender, e, true);
        }

        /// <summary>
        /// With checkSender true, only elements of the config that raised ActionChanged are
        /// refreshed. The order of the type checks matters: pImage is a Panel and this is a
        /// Control, so their special cases must come before the general Control branch.
        /// ToolStripItem keys match no branch and keep their text. A null Action throws and the
        /// exception goes to HandleException with false.
        /// </summary>
        private void actionConfig_ActionChanged(object sender, ActionChangedEventArgs e, bool checkSender)
        {
            try
            {
                foreach (var item in actionControls)
                {
                    if (item.Value != sender && checkSender)
                        continue;

                    var control = item.Key;

                    // For background actions, the Action receives pImage rather than this
                    // thumbnail, so it can change the image panel directly.
                    if (control is Panel && item.Value.ActionType == ActionType.ChangeBackgroundImage)
                    {
                        item.Value.Action(pImage, _thumbnailPage, item.Value.Config);
                    }
                    else if (control is Button)
                    {
                        (control as Button).Text = RequestText(item.Value);
                        (control as Control).BackColor = item.Value.ControlColor;
                    }
                    else if (control is Label)
                    {
                        (control as Label).Text = RequestText(item.Value);
                        (control as Control).BackColor = item.Value.ControlColor;
                    }
                    else if (control is Thumbnail && item.Value.ActionType == ActionType.Color)
                    {
                        item.Value.Action(this, _thumbnailPage, item.Value.Config);
                    }
                    else if (control is Control)
                    {
                        (control as Control).Text = RequestText(item.Value);
                        (control as Control).BackColor = item.Value.ControlColor;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// The box width is estimated at 12px per character and the height is a fixed 15px. Page
        /// "12" gives a 24x15 box, which BottomLeft on a 124x146 control places at (0,131). An
        /// unknown position leaves the box at (0,0).
        /// </summary>
        public void DrawTextToControl(string text, System.Drawing.Color color, TextPosition position, Graphics g)
        {
            var stringBox = new Rectangle() { Width = text.Length * 12, Height = 15 };

            switch (position)
            {
                case TextPosition.TopLeft:
                    stringBox.X = 0;
                    stringBox.Y = 0;
                    break;
                case TextPosition.TopRight:
                    stringBox.X = (this.Width - stringBox.Width);
                    stringBox.Y = 0;
                    break;
                case TextPosition.BottomLeft:
                    stringBox.X = 0;
                    stringBox.Y = (this.Height - stringBox.Height);
                    break;
                case TextPosition.BottomRight:
                    stringBox.X = (this.Width - stringBox.Width);
                    stringBox.Y = (this.Height - stringBox.Height);
                    break;
                default:
                    break;
            }

            g.FillRectangle(new System.Drawing.SolidBrush(color), stringBox);
            g.DrawString(text, new System.Drawing.Font("Courier New", 10), new System.Drawing.SolidBrush(Color.White), stringBox);
        }

        public enum TextPosition
        {
            TopLeft, TopRight, BottomLeft, BottomRight
        }

        /// <summary>
        /// Each Paint action is called with pImage and a null Config on every repaint of the image
        /// panel.
        /// </summary>
        private void pImage_Paint(object sender, PaintEventArgs e)
        {
            foreach (var actionConfig in allActions)
            {
                if(actionConfig.ActionType == ActionType.Paint)
                {
                    actionConfig.Action(pImage, _thumbnailPage, null);
                }
            }
        }

        bool hiddenMode = false;

        /// <summary>
        /// Hidden mode only suppresses the page number in Thumbnail_Paint. Invalidate makes the
        /// change visible immediately.
        /// </summary>
        internal void SetHidden()
        {
            hiddenMode = true;
            Invalidate();
        }

        internal void SetVisible()
        {
            hiddenMode = false;
            Invalidate();
        }

        bool _valid = false;

        public bool Valid
        {
            get { return _valid; }
        }

        private void Thumbnail_KeyDown(object sender, KeyEventArgs e)
        {

        }

        /// <summary>
        /// The validity flag and the visibility of its indicator are set independently: an invalid
        /// page can still show the empty indicator. A valid page shows the check image.
        /// </summary>
        public void SetValidity(bool valid, bool validityVisible)
        {
            _valid = valid;

            pnlValidity.Visible = validityVisible;

            if (valid)
            {
                pnlValidity.BackgroundImage = Properties.Resources._1291824208_check;

            }
            else
            {
                pnlValidity.BackgroundImage = null;
            }

        }

        /// <summary>
        /// Changes only whether the indicator shows; Valid and the indicator image stay as they
        /// are.
        /// </summary>
        public void SetValidityVisibility(bool validityVisible)
        {            
            pnlValidity.Visible = validityVisible;
        }

        /// <summary>
        /// components owns contextMenuStrip1, because the strip was created with the container, so
        /// disposing it also disposes the menu.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary>
        /// Docking is applied in reverse order of addition. pBottomElements and pTopElements take
        /// the full 124px width first, then the right and left panels take 8px each from the
        /// remaining 130px height. pImage fills the last 108x130. Every panel forwards drag and
        /// mouse-up events to the same handlers, so the whole surface acts as one drop target.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pTopElements = new System.Windows.Forms.Panel();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.pBottomElements = new System.Windows.Forms.Panel();
            this.pRightElements = new System.Windows.Forms.Panel();
            this.pLeftElements = new System.Windows.Forms.Panel();
            this.pImage = new System.Windows.Forms.Panel();
            this.pnlValidity = new System.Windows.Forms.Panel();
            this.pImage.SuspendLayout();
            this.SuspendLayout();
            // 
            // pTopElements
            // 
            this.pTopElements.AutoSize = true;
            this.pTopElements.BackColor = System.Drawing.Color.Transparent;
            this.pTopElements.ContextMenuStrip = this.contextMenuStrip1;
            this.pTopElements.Dock = System.Windows.Forms.DockStyle.Top;
            this.pTopElements.Location = new System.Drawing.Point(0, 0);
            this.pTopElements.Margin = new System.Windows.Forms.Padding(0);
            this.pTopElements.MinimumSize = new System.Drawing.Size(0, 8);
            this.pTopElements.Name = "pTopElements";
            this.pTopElements.Size = new System.Drawing.Size(124, 8);
            this.pTopElements.TabIndex = 1;
            this.pTopElements.DragDrop += new System.Windows.Forms.DragEventHandler(this.Thumbnail_DragDrop);
            this.pTopElements.DragEnter += new System.Windows.Forms.DragEventHandler(this.Thumbnail_DragEnter);
            this.pTopElements.DragOver += new System.Windows.Forms.DragEventHandler(this.Thumbnail_DragOver);
            this.pTopElements.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pImage_MouseUp);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(61, 4);
            // 
            // pBottomElements
            // 
            this.pBottomElements.AutoSize = true;
            this.pBottomElements.BackColor = System.Drawing.Color.Transparent;
            this.pBottomElements.ContextMenuStrip = this.contextMenuStrip1;
            this.pBottomElements.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pBottomElements.Location = new System.Drawing.Point(0, 138);
            this.pBottomElements.Margin = new System.Windows.Forms.Padding(0);
            this.pBottomElements.MinimumSize = new System.Drawing.Size(0, 8);
            this.pBottomElements.Name = "pBottomElements";
            this.pBottomElements.Size = new System.Drawing.Size(124, 8);
            this.pBottomElements.TabIndex = 2;
            this.pBottomElements.DragDrop += new System.Windows.Forms.DragEventHandler(this.Thumbnail_DragDrop);
            this.pBottomElements.DragEnter += new System.Windows.Forms.DragEventHandler(this.Thumbnail_DragEnter);
            this.pBottomElements.DragOver += new System.Windows.Forms.DragEventHandler(this.Thumbnail_DragOver);
            this.pBottomElements.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pImage_MouseUp);
            // 
            // pRightElements
            // 
            this.pRightElements.AutoSize = true;
            this.pRightElements.BackColor = System.Drawing.Color.Transparent;
            this.pRightElements.ContextMenuStrip = this.contextMenuStrip1;
            this.pRightElements.Dock = System.Windows.Forms.DockStyle.Right;
            this.pRightElements.Location = new System.Drawing.Point(116, 8);
            this.pRightElements.Margin = new System.Windows.Forms.Padding(0);
            this.pRightElements.MinimumSize = new System.Drawing.Size(8, 0);
            this.pRightElements.Name = "pRightElements";
            this.pRightElements.Size = new System.Drawing.Size(8, 130);
            this.pRightElements.TabIndex = 3;
            this.pRightElements.DragDrop += new System.Windows.Forms.DragEventHandler(this.Thumbnail_DragDrop);
            this.pRightElements.DragEnter += new System.Windows.Forms.DragEventHandler(this.Thumbnail_DragEnter);
            this.pRightElements.DragOver += new System.Windows.Forms.DragEventHandler(this.Thumbnail_DragOver);
            this.pRightElements.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pImage_MouseUp);
            // 
            // pLeftElements
            // 
            this.pLeftElements.AutoSize = true;
            this.pLeftElements.BackColor = System.Drawing.Color.Transparent;
            this.pLeftElements.ContextMenuStrip = this.contextMenuStrip1;
            this.pLeftElements.Dock = System.Windows.Forms.DockStyle.Left;
            this.pLeftElements.Location = new System.Drawing.Point(0, 8);
            this.pLeftElements.Margin = new System.Windows.Forms.Padding(0);
            this.pLeftElements.MinimumSize = new System.Drawing.Size(8, 0);
            this.pLeftElements.Name = "pLeftElements";
            this.pLeftElements.Size = new System.Drawing.Size(8, 130);
            this.pLeftElements.TabIndex = 4;
            this.pLeftElements.DragDrop += new System.Windows.Forms.DragEventHandler(this.Thumbnail_DragDrop);
            this.pLeftElements.DragEnter += new System.Windows.Forms.DragEventHandler(this.Thumbnail_DragEnter);
            this.pLeftElements.DragOver += new System.Windows.Forms.DragEventHandler(this.Thumbnail_DragOver);
            this.pLeftElements.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pImage_MouseUp);
            // 
            // pImage
            // 
            this.pImage.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pImage.ContextMenuStrip = this.contextMenuStrip1;
            this.pImage.Controls.Add(this.pnlValidity);
            this.pImage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pImage.Location = new System.Drawing.Point(8, 8);
            this.pImage.Margin = new System.Windows.Forms.Padding(0);
            this.pImage.Name = "pImage";
            this.pImage.Size = new System.Drawing.Size(108, 130);
            this.pImage.TabIndex = 5;
            this.pImage.Click += new System.EventHandler(this.pImage_Click);
            this.pImage.DragDrop += new System.Windows.Forms.DragEventHandler(this.Thumbnail_DragDrop);
            this.pImage.DragEnter += new System.Windows.Forms.DragEventHandler(this.Thumbnail_DragEnter);
            this.pImage.DragOver += new System.Windows.Forms.DragEventHandler(this.Thumbnail_DragOver);
            this.pImage.Paint += new System.Windows.Forms.PaintEventHandler(this.pImage_Paint);
            this.pImage.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pImage_MouseClick);
            this.pImage.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pImage_MouseDown);
            this.pImage.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pImage_MouseUp);
            // 
            // pnlValidity
            // 
            this.pnlValidity.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pnlValidity.BackColor = System.Drawing.Color.White;
            this.pnlValidity.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pnlValidity.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pnlValidity.Location = new System.Drawing.Point(3, 107);
            this.pnlValidity.MinimumSize = new System.Drawing.Size(0, 20);
            this.pnlValidity.Name = "pnlValidity";
            this.pnlValidity.Size = new System.Drawing.Size(22, 20);
            this.pnlValidity.TabIndex = 5;
            this.pnlValidity.Visible = false;
            // 
            // Thumbnail
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.Controls.Add(this.pImage);
            this.Controls.Add(this.pLeftElements);
            this.Controls.Add(this.pRightElements);
            this.Controls.Add(this.pTopElements);
            this.Controls.Add(this.pBottomElements);
            this.MinimumSize = new System.Drawing.Size(124, 146);
            this.Name = "Thumbnail";
            this.Size = new System.Drawing.Size(124, 146);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.Thumbnail_Paint);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Thumbnail_KeyDown);
            this.pImage.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private Panel pTopElements;
        private Panel pBottomElements;
        private Panel pRightElements;
        private Panel pLeftElements;
        /// <summary>
        /// Holds the page bitmap and contains pnlValidity, which is anchored to its bottom-left
        /// corner.
        /// </summary>
        private Panel pImage;
        private ContextMenuStrip contextMenuStrip1;
        private Panel pnlValidity;

        #endregion
    }
}
