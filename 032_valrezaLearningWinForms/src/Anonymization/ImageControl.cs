/*
 * A WinForms user control that shows one page image in a docked, stretched PictureBox and can fill
 * polygons from ImageElement.ElementsToHide over that image in place. Clicks, focus entry and the
 * two context menu items raise ItemClicked or DeleteItem with a DeleteEventArgs built from
 * IdentifierName, and subscribers decide what happens. Hovering shows the Comment in a tooltip.
 * When the IoC-resolved LearningSettings has IsDebug set, the tooltip also shows element details.
 * Mouse-down and drag events of the picture box are passed on as this control's own events.
 * Exceptions in the handlers go to the kernel's IExceptionHandler.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Workflow;
using valreza.CompletionV2.WinForm.Layout;
using valreza.Learning.Core.IServices.Anonymization;
using valreza.Learning.Domain.ValueObjects.Anonymization;



namespace valreza.Learning.WinForms.Anonymization
{
    public sealed class ImageControl : ControlBase
    {
        #region Classes
        #region DeleteEventArgs
        /// <summary>
        /// Carries the data for both the delete and the click events. The bool constructor leaves
        /// ItemNames empty. The name constructors leave DeleteAllSelectedImages false.
        /// </summary>
        public class DeleteEventArgs : EventArgs
        {
            private readonly bool _deleteAllSelectedImages;
            private readonly bool _switchPage;

            /// <summary>
            /// Created here, so ItemNames is never null, even when the bool constructor is used.
            /// </summary>
            private readonly List<string> _itemNames = new List<string>();
            public DeleteEventArgs(bool deleteAllSelectedImages, bool switchPage = false)
            {
                _deleteAllSelectedImages = deleteAllSelectedImages;
                _switchPage = switchPage;
            }
            public DeleteEventArgs(IEnumerable<string> itemNames, bool switchPage = false)
            {
                _itemNames.AddRange(itemNames);
                _switchPage = switchPage;
            }
            public DeleteEventArgs(string itemName, bool switchPage = false)
            {              
                _itemNames.Add(itemName);
                _switchPage = switchPage;
            }

            public bool DeleteAllSelectedImages
            {
                get
                {
                    return _deleteAllSelectedImages;
                }
            }

            /// <summary>
            /// Returns the internal list itself, so each handler of the same event sees changes
            /// made by earlier handlers.
            /// </summary>
            public List<string> ItemNames
            {
                get
                {
                    return _itemNames;
                }
            }

            public bool SwitchPage
            {
                get
                {
                    return _switchPage;
                }
            }
        }
        #endregion DeleteEventArgs
        #endregion Classes

        #region Delegates
        public delegate void DeleteItemEventHandler(object sender, DeleteEventArgs e);
        public delegate void ItemClickedEventHandler(object sender, DeleteEventArgs e);
        #endregion

        #region Fields
        /// <summary>
        /// Built in code, outside the designer container. It carries both the Comment tooltip and
        /// the hover text.
        /// </summary>
        private readonly ToolTip _t;
        private Color _color;
        private string _comment;
        private bool _highlighted;
        private ImageElement _imageElement;
        private PictureBox pictureBox1;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem bildEntfernenToolStripMenuItem;
        private ToolTip toolTip1;
        private ToolStripMenuItem bilderEntfernenToolStripMenuItem;
        private System.ComponentModel.IContainer components = null;
        #endregion

        #region Initialization
        public ImageControl()
        {
            InitializeComponent();
            // InitializeComponent has just set BackColor to ControlDark. Copying it here makes
            // that the colour that Highlighted = false restores.
            BackgroundColor = BackColor;

            _t = new ToolTip();
            // Delays are in milliseconds: the tooltip appears after 250, stays for 5000 and
            // reappears after 100.
            _t.AutoPopDelay = 5000;
            _t.BackColor = Color.DeepSkyBlue;
            _t.InitialDelay = 250;
            _t.ReshowDelay = 100;
            _t.ShowAlways = true;
            _t.ToolTipIcon = ToolTipIcon.Info;
            _t.UseAnimation = false;
            _t.UseFading = false;
        }
        #endregion

        /// <summary>
        /// Sent as the item name in every click and single-delete event. The designer starts it as
        /// "ImageControl".
        /// </summary>
        public string IdentifierName { get; set; }
        /// <summary>
        /// Setting this repaints the picture box at once, even while Highlighted is true. It stays
        /// that way until Highlighted is set again.
        /// </summary>
        public Color BackgroundColor
        {
            get
            {
                return _color;
            }
            set
            {
                _color = value;
                pictureBox1.BackColor = value;
            }
        }

        public ImageElement ImageElement
        {
            get
            {
                // Created lazily, so the getter never returns null.
                if (_imageElement == null) _imageElement = new ImageElement();
                return _imageElement;
            }
            set { _imageElement = value; }
        }

        public Bitmap Image
        {
            // The cast holds as long as the picture box image is only assigned through this
            // setter, which accepts only Bitmap.
            get { return (Bitmap)pictureBox1.Image; }
            set
            {
                pictureBox1.Image = value;
                pictureBox1.Invalidate();
            }
        }

        /// <summary>
        /// Changes the passed image in place. Each point list becomes one filled polygon, with
        /// points scaled from ImageRegionInPixel coordinates by the ratios and then shifted by the
        /// offsets.
        /// </summary>
        public void HideRegions(Image bitmap, float ratioX = 1.0f, float ratioY = 1.0f, int offsetX = 0, int offsetY = 0)
        {
            var regions = ImageElement.ElementsToHide;
            // Returns before creating a Graphics when there is nothing to hide.
            if (regions.Values.Count == 0) return;

            using (var graphics = Graphics.FromImage(bitmap))
            {
                foreach (var list in regions.Values)
                {
                    // ToArray yields a new array of Point structs, so the scaling below leaves the
                    // stored points unchanged.
                    var points = list.SortByDistance().ToArray();
                    ConvertPointByFactor(points, ratioX, ratioY, offsetX, offsetY);
                    // Alternate fill mode uses the even-odd rule for polygons that cross
                    // themselves.
                    graphics.FillPolygon(new SolidBrush(ColorsForAnonymization.FinalAnoynmous), points, System.Drawing.Drawing2D.FillMode.Alternate);
                }
                graphics.Flush();
            }
        }

        /// <summary>
        /// Blacks out the regions on the displayed bitmap itself, scaled from ImageRegionInPixel to
        /// the bitmap's real size. A null Image throws a NullReferenceException at bitmap.Size.
        /// </summary>
        public void HideRegions()
        {
            var bitmap = Image;
            // The local names are swapped: ratioX holds the height ratio and ratioY the width
            // ratio. The call passes them crosswise, so X is still scaled by width. Example:
            // bitmap 800x300, region 400x300 gives HideRegions(bitmap, 2, 1), so x doubles and y
            // is unchanged.
            var ratioX = (float)bitmap.Size.Height / ImageElement.ImageRegionInPixel.Height;
            var ratioY = (float)bitmap.Size.Width / ImageElement.ImageRegionInPixel.Width;
            HideRegions(bitmap, ratioY, ratioX);

            // Refresh repaints at once, so the hidden regions show before any further work on the
            // UI thread.
            pictureBox1.Invalidate();
            pictureBox1.Refresh();
        }

        /// <summary>
        /// vFactor scales X and hFactor scales Y. Each result is truncated to int before its offset
        /// is added. Example: (150, 40) with factors 0.5 and 2 and offsets (10, 5) becomes (85,
        /// 85).
        /// </summary>
        private static void ConvertPointByFactor(Point[] points, float vFactor, float hFactor, int offsetX = 0, int offsetY = 0)
        {
            for (var i = 0; i < points.Length; i++)
            {
                var point = points[i];
                point.Y = (int)(point.Y * hFactor) + offsetY;
                point.X = (int)(point.X * vFactor) + offsetX;
                // Point is a struct, so the changed copy must be written back into the array.
                points[i] = point;
            }
        }

        public string Comment
        {
            get
            {
                return _comment;
            }
            set
            {
                // SetToolTip is called only when the text actually changes.
                if (value != _comment)
                {
                    _t.SetToolTip(this, value);
                }
                _comment = value;
            }
        }

        public bool Highlighted
        {
            get
            {
                return _highlighted;
            }
            set
            {
                _highlighted = value;
                // Highlighting swaps only the picture box colour; clearing it restores
                // BackgroundColor.
                pictureBox1.BackColor = _highlighted ? ColorsForCompletion.Highlight4Control : BackgroundColor;
            }
        }

        /// <summary>
        /// Deletes just this image: DeleteItem gets a one-name list, and DeleteAllSelectedImages
        /// stays false.
        /// </summary>
        private void bildEntfernenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                var items = new List<string> { IdentifierName };
                OnDeleteItem(items);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        public event ItemClickedEventHandler ItemClicked;

        private void pictureBox1_MouseUp(object sender, MouseEventArgs e)
        {
            // e.Location is relative to the picture box. The box is docked at (0, 0), so
            // converting it through this control's PointToScreen opens the menu under the cursor.
            if (e.Button == MouseButtons.Right)
                contextMenuStrip1.Show(PointToScreen(e.Location));
        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {
            // A click asks subscribers to switch page. Focus entry in OnEnter raises the same
            // event with switchPage false.
            OnItemClicked(new[] { IdentifierName }, true);
        }

        private void OnItemClicked(IEnumerable<string> itemNames, bool switchPage)
        {
            if (ItemClicked != null)
            {
                ItemClicked(this, new DeleteEventArgs(itemNames, switchPage));
            }
        }

        public event DeleteItemEventHandler DeleteItem;

        private void OnDeleteItem(IEnumerable<string> itemName)
        {
            if (DeleteItem != null)
            {
                var args = new DeleteEventArgs(itemName);
                DeleteItem(this, args);
            }
        }

        public void DrawPageToControl(Color color, TextPosition position)
        {

        }

        private void ImageControl_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// The base method is not called, so handlers attached to this control's Enter event are
        /// not raised.
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            OnItemClicked(new[] { IdentifierName }, false);
        }

        /// <summary>
        /// Frees the bitmap, but pictureBox1.Image still refers to the disposed object afterwards.
        /// </summary>
        public void DisposeImage()
        {
            if (pictureBox1.Image != null)
            {
                pictureBox1.Image.Dispose();
            }
        }

        private void pictureBox1_MouseEnter(object sender, EventArgs e)
        {
            try
            {
                // A null comment is stored as empty so that the Trim calls below work.
                if (_comment == null) _comment = string.Empty;
                // Trims whitespace first, then any newline characters still at either end.
                var comment = _comment.Trim().Trim(Environment.NewLine.ToCharArray());
                // The debug flag is read from the kernel on every hover, so changing the setting
                // takes effect without recreating the control.
                if (IoC_Kernel.Kernel.Instance.Get<LearningSettings>().IsDebug)
                {
                    var sb = new System.Text.StringBuilder();
                    sb.AppendLine(comment);
                    sb.AppendFormat("Highlighted: {0}", Highlighted);
                    sb.AppendLine();
                    if (ImageElement != null)
                    {
                        sb.AppendFormat("FileName: {0}", ImageElement.FileName);
                        sb.AppendLine();
                        sb.AppendFormat("Page: {0}", ImageElement.Page);
                        sb.AppendLine();
                        sb.AppendFormat("ImageRegion: {0} in px", ImageElement.ImageRegionInPixel);
                        sb.AppendLine();
                        // Writes one line per key, listing that key's points separated by commas.
                        foreach (var element in ImageElement.ElementsToHide)
                        {
                            sb.AppendFormat("Key: " + element.Key);
                            for (int i = 0; i < element.Value.Count; i++)
                            {
                                var point = element.Value[i];
                                sb.AppendFormat("{0} in px", point);
                                if (i < element.Value.Count - 1) sb.Append(",");
                            }

                            sb.AppendLine();
                        }
                    }

                    comment = sb.ToString();
                }
                // In debug mode the text always has the Highlighted line, so the tooltip always
                // shows.
                if (!string.IsNullOrWhiteSpace(comment))
                {
                    // Shown right away next to the picture box; MouseLeave removes it with
                    // RemoveAll.
                    _t.Show(comment, pictureBox1);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void pictureBox1_MouseLeave(object sender, EventArgs e)
        {
            try
            {
                _t.RemoveAll();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// The picture box fills the whole control and would otherwise swallow these events, so
        /// they are re-raised for subscribers of this control.
        /// </summary>
        private void pictureBox1_MouseDown(object sender, MouseEventArgs e)
        {
            OnMouseDown(e);
        }

        private void pictureBox1_DragDrop(object sender, DragEventArgs e)
        {
            OnDragDrop(e);
        }

        private void pictureBox1_DragEnter(object sender, DragEventArgs e)
        {
            OnDragEnter(e);
        }

        private void pictureBox1_DragOver(object sender, DragEventArgs e)
        {
            OnDragOver(e);
        }

        private void pictureBox1_DragLeave(object sender, EventArgs e)
        {
            OnDragLeave(e);
        }

        /// <summary>
        /// Carries no names, only DeleteAllSelectedImages = true; subscribers decide which images
        /// count as selected.
        /// </summary>
        private void bilderEntfernenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (DeleteItem != null)
                {
                    var args = new DeleteEventArgs(true);
                    DeleteItem(this, args);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
        /// <summary>
        /// Every try/catch in this control sends its exception here, so exceptions in UI handlers
        /// do not propagate further.
        /// </summary>
        private void HandleException(Exception ex)
        {
            IoC_Kernel.Kernel.Instance.Get<IExceptionHandler>().HandleException(ex);
        }

        /// <summary>
        /// Disposes the designer container, which holds contextMenuStrip1 and toolTip1. _t is not
        /// in that container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// The picture box fills the control with StretchImage, so any bitmap is scaled to the
        /// control's size, 80x80 by default.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            pictureBox1 = new PictureBox();
            contextMenuStrip1 = new ContextMenuStrip(components);
            bildEntfernenToolStripMenuItem = new ToolStripMenuItem();
            bilderEntfernenToolStripMenuItem = new ToolStripMenuItem();
            toolTip1 = new ToolTip(components);
            ((System.ComponentModel.ISupportInitialize)pictureBox1).BeginInit();
            contextMenuStrip1.SuspendLayout();
            SuspendLayout();
            // 
            // pictureBox1
            // 
            pictureBox1.BackColor = SystemColors.ControlDark;
            pictureBox1.Dock = DockStyle.Fill;
            pictureBox1.Location = new Point(0, 0);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Padding = new Padding(5);
            pictureBox1.Size = new Size(80, 80);
            pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox1.TabIndex = 0;
            pictureBox1.TabStop = false;
            pictureBox1.Click += new EventHandler(pictureBox1_Click);
            pictureBox1.DragDrop += new DragEventHandler(pictureBox1_DragDrop);
            pictureBox1.DragEnter += new DragEventHandler(pictureBox1_DragEnter);
            pictureBox1.DragOver += new DragEventHandler(pictureBox1_DragOver);
            pictureBox1.DragLeave += new EventHandler(pictureBox1_DragLeave);
            pictureBox1.MouseDown += new MouseEventHandler(pictureBox1_MouseDown);
            pictureBox1.MouseEnter += new EventHandler(pictureBox1_MouseEnter);
            pictureBox1.MouseLeave += new EventHandler(pictureBox1_MouseLeave);
            pictureBox1.MouseUp += new MouseEventHandler(pictureBox1_MouseUp);
            // 
            // contextMenuStrip1
            // 
            contextMenuStrip1.Items.AddRange(new ToolStripItem[] { bildEntfernenToolStripMenuItem, bilderEntfernenToolStripMenuItem });
            contextMenuStrip1.Name = "contextMenuStrip1";
            contextMenuStrip1.Size = new Size(212, 48);
            // 
            // bildEntfernenToolStripMenuItem
            // 
            bildEntfernenToolStripMenuItem.Name = "bildEntfernenToolStripMenuItem";
            bildEntfernenToolStripMenuItem.Size = new Size(211, 22);
            bildEntfernenToolStripMenuItem.Text = "Dieses Bild entfernen";
            bildEntfernenToolStripMenuItem.Click += new EventHandler(bildEntfernenToolStripMenuItem_Click);
            // 
            // bilderEntfernenToolStripMenuItem
            // 
            bilderEntfernenToolStripMenuItem.Name = "bilderEntfernenToolStripMenuItem";
            bilderEntfernenToolStripMenuItem.Size = new Size(211, 22);
            bilderEntfernenToolStripMenuItem.Text = "Markierte Bilder entfernen";
            bilderEntfernenToolStripMenuItem.Click += new EventHandler(bilderEntfernenToolStripMenuItem_Click);
            // 
            // ImageControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.ControlDark;
            Controls.Add(pictureBox1);
            IdentifierName = "ImageControl";
            Size = new Size(80, 80);
            Paint += new PaintEventHandler(ImageControl_Paint);
            ((System.ComponentModel.ISupportInitialize)pictureBox1).EndInit();
            contextMenuStrip1.ResumeLayout(false);
            ResumeLayout(false);
        }
        #endregion

    }
}
