/*
 * Keeps a list of cropped page regions (thumbnails) for anonymizing a document and keeps them in
 * step with an image viewer and a page-thumbnail container. Regions reach the list in three ways:
 * imported from XML in a background worker, drawn by the user through SetText, or found by
 * RecognizeLicensePlates from the OCR picture zones. Each region becomes an ImageControl in
 * imagePanel. Its ImageElement holds the page, the pixel rectangle and the sub-regions to hide,
 * and the viewer draws a region under the control's IdentifierName. All pages share one cache of
 * 10%-scaled page bitmaps, keyed by page number, which every thumbnail crops from. Setup must run
 * before anything else that touches the viewer. LoadData and DocumentClosing cancel and restart
 * the workers through the _mustLoadData and _mustDraw flags.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation.Forms;
using valreza.AF.Presentation.ShortCuts;
using valreza.CaptureThis.Common.Recognition;
using valreza.CompletionV2.Common;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using valreza.CompletionV2.WinForm.Base.Validations;
using valreza.ImageViewer;
using valreza.ImageViewer.Entities;
using valreza.ImageViewer.Thumbnails;
using valreza.Learning.Core.IServices.Anonymization;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.Services.Anonymization;
using valreza.Learning.Domain.ValueObjects.Anonymization;
using valreza.Translation;

namespace valreza.Learning.WinForms.Anonymization
{
	public class ImageListControl : valreza.CaptureThis.Common.Presentation.ControlBase, IShortCutControl, valreza.CompletionV2.WinForm.Base.BaseControls.ICompletionControl, valreza.CompletionV2.WinForm.Base.BaseControls.IResetableControl, valreza.Learning.Core.IServices.Completion.ISelectNextControlBehaviour
	{
		/// <summary>
		/// Page bitmaps are loaded at 10% of full size to save memory. CreateImageForThumbnail
		/// multiplies pixel regions by this same factor so they match the cached bitmaps.
		/// </summary>
		private const float BitmapScalingForThumbnails = 0.1f;
		private static readonly ILog _log = LogManager.GetLogger(typeof(ImageListControl));
		private bool _eventsSetted;
		/// <summary>
		/// Cache of scaled page bitmaps keyed by page number. Reset and RecognizeLicensePlates
		/// dispose and clear it; RedrawImageControl expects the control's page to be present.
		/// </summary>
		private readonly BitmapDictionary<int> _resizedBitmapImages = new BitmapDictionary<int>();
		/// <summary>
		/// Serializes RecognizeLicensePlates, Draw and ChangeBackgroundImage, so that region
		/// drawing and background painting do not run while regions are being rebuilt.
		/// </summary>
		private readonly object _lock = new object();
		private BackgroundWorker _gbLoadImageControls;
		private BackgroundWorker _gbSearchAndHighlightLicensePlate;
		/// <summary>
		/// Set when Draw is asked for while a worker is busy. The search worker's completion
		/// handler then calls Draw; OnLeave and DocumentClosing clear it.
		/// </summary>
		private bool _mustDraw;
		/// <summary>
		/// Set when LoadData has to cancel a running worker. The cancelled worker's completion
		/// handler then calls LoadData again with the stored _container and _errorProvider.
		/// </summary>
		private bool _mustLoadData;
		private ActionConfiguration _paintAction;
		private ActionConfiguration _panelTextAction;
		private readonly IAnonymizationService _anonymizationService;
		private readonly ImageSizeChecker _imageSizeChecker = new ImageSizeChecker();
		/// <summary>
		/// Target thumbnail height passed to Setup. CreateImageForThumbnail uses it to compute the
		/// scale factor.
		/// </summary>
		private int _maxPicSize;
		private ThumbnailContainer _thumbnailControl;
		private ValrezaViewer _viewer;
		private valreza.Workflow.Core.DocumentContainer _container;
		private string _text;

		private IContainer components = null;
		private FlowLayoutPanel imagePanel;
		private valreza.CompletionV2.WinForm.Controls.RichTextControlWPF commentTextControl;
		private Label label1;
		private ContextMenuStrip imagePanelContextMenuStrip;
		private ToolStripMenuItem allesMarkierenToolStripMenuItem;
		private ToolStripMenuItem allesLöschenToolStripMenuItem;
		private ToolStripMenuItem sortierenNachSeitennummerToolStripMenuItem;
		private ToolStripMenuItem kennzeichenerkennungAusführenToolStripMenuItem;
		private ToolStripMenuItem bilderExportTestToolStripMenuItem;

		/// <summary>
		/// Builds the designer layout. Shortcut registration and the anonymization service lookup
		/// happen only when DebugTools.IsVisualStudio is false, so otherwise _anonymizationService
		/// stays null.
		/// </summary>
		public ImageListControl()
		{
			InitializeComponent();

			if (!DebugTools.IsVisualStudio)
			{
				var sc = IoC_Kernel.Kernel.Instance.Get<IShortCutList>();
				string context = TranslationKeys.Anonymisierung;
				string action = TranslationKeys.Alle_auswählen;
				// Registers three shortcuts scoped to this control (A, Delete, Return), each with
				// a fixed Guid as its identifier. The lambda discards HighlightedAll's optional
				// argument so that it selects all thumbnails.
				sc.Add(new ShortCut(Keys.A, action, true, false, false, this, () => HighlightedAll(), context,
					new Guid("9634C43A-5E40-475E-817C-20A51367F4BD")));

				action = TranslationKeys.Markierte_Bilder_loeschen;
				sc.Add(new ShortCut(Keys.Delete, action, false, false, false, this, DeleteSelectedImages, context,
					new Guid("FB0F9252-D1AE-48E0-90AE-34EB09FBADF6")));

				action = TranslationKeys.Naechstes_Element_auswaehlen;
				sc.Add(new ShortCut(Keys.Return, action, true, false, false, this, SelectNextControl, context,
					new Guid("6FFC3268-0425-42CE-ACF2-599D114EE82C")));
				_anonymizationService = IoC_Kernel.Kernel.Instance.Get<IAnonymizationService>();
			}
		}

		[Browsable(true)]
		public bool ProcessIfNotFoused { get; set; }

		private bool _allowDragAndDrop = true;

		public bool AllowDragAndDrop
		{
			get { return _allowDragAndDrop; }
			set { _allowDragAndDrop = value; }
		}

		public event valreza.CompletionV2.WinForm.BaseControls.ValidityChangedEventHandler ValidityChanged;

		/// <summary>
		/// Empties the list: frees each thumbnail's image and the control, disposes the cached page
		/// bitmaps, clears the panel and removes every region from the viewer. It needs Setup to
		/// have run, because _viewer is used.
		/// </summary>
		public void Reset()
		{
			// Copied into an array first because the loop disposes controls that belong to the
			// collection being read.
			ImageControl[] tmp = GetImageControls().ToArray();

			//Alle ImageControls löschen
			foreach (var control in tmp)
			{
				control.DisposeImage();
				control.Dispose();
			}
			ClearResizedBitmapImages();
			_documentLoaded = false;
			imagePanel.Controls.Clear();
			_viewer.ClearRegions();
		}

		private void ClearResizedBitmapImages()
		{
			_resizedBitmapImages.DisposeImagesAndClear();
		}

		/// <summary>
		/// Binds the control to a viewer and a thumbnail container and returns this so calls can be
		/// chained. The viewer, container and size are checked first, and the size must be at least
		/// 1.
		/// </summary>
		public ImageListControl Setup(ValrezaViewer viewer, int pictureBoxSize, ThumbnailContainer thumbnailControl)
		{
			if (viewer == null)
				throw new ArgumentNullException("viewer");

			if (thumbnailControl == null)
				throw new ArgumentNullException("thumbnailControl");

			if (pictureBoxSize <= 0)
				throw new ArgumentOutOfRangeException("pictureBoxSize", pictureBoxSize, "PictureBoxSize should be bigger than 0");

			_viewer = viewer;

			viewer.SetAnonymizationMode(true);
			_maxPicSize = pictureBoxSize;
			_thumbnailControl = thumbnailControl;
			// Registers two actions on the thumbnail container: a text action whose label comes
			// from RequestText, and a paint action drawn by ChangeBackgroundImage. Both are
			// refreshed through OnActionChanged whenever the list changes.
			_panelTextAction = _thumbnailControl.AddNewActionAndGetIdentifier(CheckIfIsImage, "", ActionType.Text, PanelLocation.Top, RequestText);
			_paintAction = _thumbnailControl.AddNewActionAndGetIdentifier(ChangeBackgroundImage, "", ActionType.Paint, PanelLocation.Top);

			_viewer.DeleteImage += viewer_DeleteImage;
			_viewer.Anonymization += _viewer_Anonymization;
			_viewer.LoadedImage += _viewer_LoadedImage;
			_viewer.ChangedPage += _viewer_ChangedPage;
			_thumbnailControl.PageSelected += _thumbnailControl_PageSelected;
			_thumbnailControl.LoadedImage += _thumbnailControl_LoadedImage;
			commentTextControl.TextChanged += CommentTextControlTextChanged;

			return this;
		}

		private bool DeleteSelectedImages()
		{
			var selectedImages = GetSelectedImages();

			return DeleteImages(selectedImages);
		}

		/// <summary>
		/// Converts the controls to their identifier names, so deletion goes through the same
		/// name-based path that the viewer's delete event uses.
		/// </summary>
		private bool DeleteImages(IEnumerable<ImageControl> selectedImages)
		{
			var names = selectedImages.Select(x => x.IdentifierName).ToList();
			return DeleteItem(names);
		}

		private void _thumbnailControl_LoadedImage(object sender, valreza.AF.Common.ImageViewer.LoadedImageEventArgs e)
		{
			ReloadThumbnails();
		}

		/// <summary>
		/// Clears the current list and then parses and builds thumbnails on a new cancellable
		/// BackgroundWorker. The completion handler restarts LoadData if the worker was cancelled.
		/// </summary>
		public void ImportFromXml(string xmlString)
		{
			try
			{
				Reset();
				_gbLoadImageControls = new BackgroundWorker();
				_gbLoadImageControls.WorkerSupportsCancellation = true;
				_gbLoadImageControls.DoWork += gbLoadImageControls_DoWork;
				_gbLoadImageControls.RunWorkerCompleted += gbLoadImageControls_RunWorkerCompleted;
				_gbLoadImageControls.RunWorkerAsync(xmlString);
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

		/// <summary>
		/// Serializes every thumbnail's ImageElement in panel order, stores the XML in _text and
		/// returns it. On failure it reports the exception and returns an empty string.
		/// </summary>
		public string CreateExportXml()
		{
			try
			{
				var imageElements = GetImageControls().Select(element => element.ImageElement).ToList();
				_text = IoC_Kernel.Kernel.Instance.Get<IImageElementImportExport>().ConvertToXml(imageElements);
				return _text;
			}
			catch (Exception ex)
			{
				HandleException(ex);
				return "";
			}
		}

		/// <summary>
		/// Each name is treated first as a thumbnail identifier. If no thumbnail has that name, it
		/// is treated as a hidden sub-region, which is removed from the first control that holds
		/// it. The method returns true in every case, so it can serve as a shortcut callback.
		/// </summary>
		private bool DeleteItem(IEnumerable<string> names)
		{
			bool deleted = false;
			foreach (string name in names)
			{
				ImageControl imageControl = GetImageControlByName(name);
				if (imageControl != null)
				{
					// Removes the thumbnail's own viewer region and then each hidden sub-region
					// drawn for it, so no orphaned rectangles are left in the viewer.
					_viewer.ClearRegionByName(name);
					foreach (string regionName in imageControl.ImageElement.ElementsToHide.Keys)
					{
						_viewer.ClearRegionByName(regionName);
					}

					imagePanel.Controls.Remove(imageControl);
					imageControl.Dispose();
					deleted = true;
					continue;
				}

				// try delete hide region
				var controls = GetImageControls().ToList();
				foreach (ImageControl control in controls)
				{
					if (control.ImageElement != null &&
						control.ImageElement.ElementsToHide != null &&
						control.ImageElement.ElementsToHide.Count > 0 &&
						control.ImageElement.ElementsToHide.ContainsKey(name))
					{
						control.ImageElement.ElementsToHide.Remove(name);
						_viewer.ClearRegionByName(name);

						RedrawImageControl(control);
						break;
					}
				}
			}

			// After a thumbnail is removed, the last remaining thumbnail is selected without
			// switching the viewer page.
			if (deleted)
			{
				var imageControls = GetImageControls();

				var imageControl = imageControls.LastOrDefault();

				// SwitchPage ist false, da bei löschen die Seite weitergesprungen wird.

				if (imageControl != null)
					ThumbnailSelection(imageControl, false);
			}

			// The thumbnail container's text and paint actions are refreshed in every case, so
			// page labels and background highlights match the list.
			_paintAction.OnActionChanged();
			_panelTextAction.OnActionChanged();

			return true;
		}

		private IEnumerable<ImageControl> GetImageControls()
		{
			return imagePanel.Controls.OfType<ImageControl>();
		}

		/// <summary>
		/// Returns a materialized List, which matters because Thumbnail_MouseDown passes this
		/// object to DoDragDrop and the drop handlers read it back as List&lt;ImageControl&gt;.
		/// </summary>
		private ICollection<ImageControl> GetSelectedImages()
		{
			return GetImageControls().Where(imageControl => imageControl.Highlighted).ToList();
		}

		private ImageControl GetCurrentControl()
		{
			return GetSelectedImages().FirstOrDefault();
		}

		/// <summary>
		/// Copies the comment box text to every selected thumbnail, so one edit applies to a
		/// multi-selection. ThumbnailSelection unhooks this handler while it fills the box.
		/// </summary>
		private void CommentTextControlTextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
		{
			var textBox = sender as valreza.CompletionV2.WinForm.Controls.RichTextControlWPF;
			if (textBox != null)
			{
				var allSelected = GetSelectedImages();

				foreach (var selectedImage in allSelected)
				{
					selectedImage.Comment = textBox.Text;
				}
			}
		}

		public bool HighlightedAll(bool highlight = true)
		{
			IEnumerable<ImageControl> imageControls = GetImageControls();
			foreach (var imageControl in imageControls)
			{
				imageControl.Highlighted = highlight;
			}
			return true;
		}

		/// <summary>
		/// A left click marks the control as validated by the user. With Ctrl held it toggles the
		/// clicked thumbnail and drags only when the thumbnail ends up selected. Without Ctrl,
		/// clicking an unselected thumbnail makes it the only selection; when drag-and-drop is off
		/// it is reselected alone even if already selected.
		/// </summary>
		private void Thumbnail_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				Validity = ValidityContainer.ValidatedByUser;
				var thumbnail = sender as ImageControl;

				if (thumbnail == null)
					return;

				bool starteDrag = true;
				var imageControls = GetSelectedImages();

				var isKeyDown = (ModifierKeys & (Keys.Control)) == (Keys.Control);
				if (isKeyDown)
				{
					thumbnail.Highlighted = !imageControls.Contains(thumbnail);

					thumbnail.Invalidate();

					if (!thumbnail.Highlighted)
						starteDrag = false;
				}
				else
				{
					// nur ein Element selektiert
					if (!imageControls.Contains(thumbnail))
					{
						SelectThumbnail(thumbnail);
						imageControls = GetSelectedImages();
					}
					else if (!AllowDragAndDrop)
					{
						SelectThumbnail(thumbnail);
					}
				}

				if (starteDrag && AllowDragAndDrop)
				{
					// Starts a move drag that carries all selected thumbnails, not just the one
					// clicked.
					DoDragDrop(imageControls, DragDropEffects.Move);
				}
			}
		}

		/// <summary>
		/// Dropping onto a thumbnail outside the dragged set moves each dragged thumbnail to the
		/// target's current child index. Dropping onto one of the dragged thumbnails without Ctrl
		/// selects only the sender instead.
		/// </summary>
		private void Thumbnail_DragDrop(object sender, DragEventArgs e)
		{
			if (e.Data != null && e.Data.GetData(typeof(List<ImageControl>)) != null)
			{
				var pageNodes = (List<ImageControl>)e.Data.GetData(typeof(List<ImageControl>));

				Point point = imagePanel.PointToClient(new Point(e.X, e.Y));
				Control control = imagePanel.GetChildAtPoint(point);
				if (control != null && control is ImageControl)
				{
					var thumbnailControl = control as ImageControl;
					if (!pageNodes.Contains(thumbnailControl))
					{
						foreach (var pageNode in pageNodes)
						{
							MovePage(thumbnailControl, pageNode);
						}
					}
					else
					{
						if (!((ModifierKeys & Keys.Control) == Keys.Control))
						{
							SelectThumbnail(sender as ImageControl);
						}
					}
				}
			}
		}

		/// <summary>
		/// Optionally clears all highlights, highlights the given control only if it is a child of
		/// imagePanel, and scrolls it into view.
		/// </summary>
		private void SelectThumbnail(ImageControl sender, bool unselectOthers = true)
		{
			if (unselectOthers)
				HighlightedAll(false);

			foreach (Control control in imagePanel.Controls)
			{
				if (control == sender)
				{
					sender.Highlighted = true;
					break;
				}
			}

			imagePanel.ScrollControlIntoView(sender);
		}

		private void Thumbnail_DragEnter(object sender, DragEventArgs e)
		{
			e.Effect = DragDropEffects.Move;
		}

		private void Thumbnail_DragOver(object sender, DragEventArgs e)
		{
			e.Effect = DragDropAllowed(e) ? DragDropEffects.Move : DragDropEffects.None;
		}

		/// <summary>
		/// A drop is allowed only over an ImageControl that is not part of the dragged set. Empty
		/// panel space and self-drops show no drop effect.
		/// </summary>
		private bool DragDropAllowed(DragEventArgs e)
		{
			var pageNodes = (List<ImageControl>)e.Data.GetData(typeof(List<ImageControl>));
			Point point = imagePanel.PointToClient(new Point(e.X, e.Y));
			Control control = imagePanel.GetChildAtPoint(point);
			if (control != null && control is ImageControl)
			{
				var thumbnailControl = control as ImageControl;
				if (!pageNodes.Contains(thumbnailControl))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Reorders by giving the origin the destination's child index. In a FlowLayoutPanel this
		/// moves the origin into the destination's slot and shifts the controls in between by one.
		/// </summary>
		public void MovePage(ImageControl destinationPage, ImageControl originPage)
		{
			Control originImage = originPage;
			Control destinationImage = destinationPage;

			if ((originImage != null) && (destinationImage != null))
			{
				int index = imagePanel.Controls.GetChildIndex(destinationImage);
				imagePanel.Controls.SetChildIndex(originImage, index);
			}
		}

		/// <summary>
		/// Runs off the UI thread. It parses the XML and, per element, loads and caches the page
		/// bitmap once, crops the thumbnail and adds the control; AddImageControl marshals the
		/// insert to the UI thread. The loop checks for cancellation before each element and stops
		/// early if the viewer has no quick OCR results.
		/// </summary>
		private void gbLoadImageControls_DoWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				var importer = IoC_Kernel.Kernel.Instance.Get<IImageElementImportExport>();
				IList<ImageElement> imageElements = importer.ConvertFromXml(e.Argument.ToString());
				foreach (ImageElement imageElement in imageElements)
				{
					// Abbruch wenn im GUI-Thread ein neues Dokument geöffnet wurde.
					if (_gbLoadImageControls.CancellationPending)
					{
						e.Cancel = true;
						return;
					}

					if (!_resizedBitmapImages.ContainsKey(imageElement.Page))
					{
						if (_viewer.OcrResultsQuick == null)
							return;

						Bitmap bitmapForPage = GetBitmapForPage(imageElement.Page, BitmapScalingForThumbnails);
						if (bitmapForPage != null)
							_resizedBitmapImages.Add(imageElement.Page, bitmapForPage);
					}

					if (_resizedBitmapImages.ContainsKey(imageElement.Page))
					{
						Bitmap bitmapForPage = _resizedBitmapImages[imageElement.Page];
						Bitmap imageForThumbnail = CreateImageForThumbnail(imageElement.ImageRegionInPixel, bitmapForPage);

						AddImageControl(imageForThumbnail, imageElement.Page, imageElement.ImageRegionInPixel, imageElement.ElementsToHide);
					}
				}

				// Polls every 10 ms until the thumbnail container is idle, still honoring
				// cancellation, so the action refresh below is not run while the container is
				// busy.
				while (_thumbnailControl.IsBusy)
				{
					if (_gbLoadImageControls.CancellationPending)
					{
						e.Cancel = true;
						return;
					}
					System.Threading.Thread.Sleep(10);
				}

				// Both refreshes must run on the UI thread, so they go through Invoke when called
				// from the worker.
				if (InvokeRequired)
				{
					Invoke(new Action(() => ReloadThumbnails()));
				}
				else
				{
					ReloadThumbnails();
				}

				if (_viewer.InvokeRequired)
				{
					Invoke(new Action(() => _viewer.Refresh()));
				}
				else
				{
					_viewer.Refresh();
				}
			}
			catch (Exception ex)
			{
				_log.Error(ex);
			}
		}

		private Bitmap GetFullBitmapForPage(int pageNo)
		{
			return GetBitmapForPage(pageNo, 1f);
		}

		/// <summary>
		/// Renders the page through the viewer at the given scale and stamps it with the OCR page's
		/// DPI, so crops keep the page resolution. A null bitmap is logged and returned as null.
		/// </summary>
		private Bitmap GetBitmapForPage(int pageNo, float bitmapScaling)
		{
			var bitmap = _viewer.GetPageAsBitmap(pageNo, bitmapScaling);
			if (bitmap != null)
			{
				var page = _viewer.OcrResultsQuick.GetPage(pageNo);
				bitmap.SetResolution(page.DpiX, page.DpiY);
			}
			else
			{
				_log.ErrorFormat("Can not load Image for Page {0}", pageNo);
			}

			return bitmap;
		}

		/// <summary>
		/// On a normal finish this runs a Draw that was deferred while the worker was busy. On
		/// cancellation it reruns a LoadData that was deferred.
		/// </summary>
		private void gbSearchAndHighlightLicensePlate_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (!e.Cancelled)
			{
				if (_mustDraw)
				{
					// Es wurde von fremden Eventen angefordert Drawn Regions zu zeichnen
					// wartet bis zum ersten Enter...
					Draw();
				}
			}
			else
			{
				if (_mustLoadData)
				{
					LoadData(_container, _errorProvider);
				}
			}
		}

		/// <summary>
		/// Only the cancelled case matters here: it replays the LoadData call that cancelled this
		/// worker.
		/// </summary>
		private void gbLoadImageControls_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (!e.Cancelled)
			{
			}
			else
			{
				if (_mustLoadData)
				{
					LoadData(_container, _errorProvider);
				}
			}
		}

		private void gbSearchAndHighlightLicensePlate_DoWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				var controls = GetImageControls().ToList();
				foreach (ImageControl control in controls)
				{
					// Abbruch wenn im GUI-Thread ein neues Dokument geöffnet wurde.
					if (_gbSearchAndHighlightLicensePlate.CancellationPending)
						return;

					SearchAndHighlightLicensePlate(control);
				}
			}
			catch (Exception ex)
			{
				_log.Error(ex);
			}
		}

		/// <summary>
		/// Rebuilds thumbnails from the OCR picture zones under _lock. It first caches a 10% bitmap
		/// for each page that has at least one zone large enough for ImageSizeChecker. It then adds
		/// a thumbnail and a pixel-space highlight for each such zone, and finally runs plate
		/// recognition on every control in the panel.
		/// </summary>
		public void RecognizeLicensePlates()
		{
			lock (_lock)
			{
				IOcrPageCollection pageCollection = _viewer.GetIOcrPageCollection();
				if (pageCollection == null)
				{
					_log.WarnFormat("No IOcrPageCollection found! RecognizeLicensePlates canceled!");
					return;
				}

				ClearResizedBitmapImages();

				//load images
				foreach (IOcrPage page in pageCollection.OcrPages)
				{
					// Pages without picture zones are skipped and get no cached bitmap, which the
					// second loop depends on.
					if (page.PictureZones == null || page.PictureZones.Count == 0)
						continue;

					bool pageIsAllowed = false;
					foreach (Rectangle region in page.PictureZones)
					{
						Rectangle rect = region;
						// Zones are converted from twips when the viewer works in twips, so the
						// size check and the cropping use pixels.
						if (_viewer.ConvertTwips)
							rect = _viewer.ConvertFromTwips(page.Page, region);

						if (!_imageSizeChecker.ImageTooSmall(rect, page.SizeX, page.SizeY))
							pageIsAllowed = true;
					}

					if (!pageIsAllowed)
						continue;

					if (_resizedBitmapImages.ContainsKey(page.Page))
						continue;

					Bitmap bitmapForPage = GetBitmapForPage(page.Page, BitmapScalingForThumbnails);
					_resizedBitmapImages.Add(page.Page, bitmapForPage);
				}

				//recognize images
				var highlightRegions = new List<HighlightRegion>();
				// Only pages cached in the first loop are visited, so only pages with at least one
				// large enough zone produce thumbnails.
				foreach (var item in _resizedBitmapImages)
				{
					IOcrPage page = pageCollection.GetPage(item.Key);
					foreach (Rectangle region in page.PictureZones)
					{
						Rectangle r = _viewer.ConvertTwips ? _viewer.ConvertFromTwips(item.Key, region) : region;
						if (!_imageSizeChecker.ImageTooSmall(r, page.SizeX, page.SizeY))
						{
							Bitmap imageForThumbnail = CreateImageForThumbnail(r, item.Value);
							ImageControl imageControl = AddImageControl(imageForThumbnail, item.Key, r);
							var hr = new HighlightRegion(imageControl.IdentifierName, r, ColorsForAnonymization.Highlight, item.Key) { RegionInTwips = false };
							highlightRegions.Add(hr);
						}
					}
				}

				if (highlightRegions.Count > 0)
					_viewer.DrawRectangle(highlightRegions, PaintMode.AddToActiveRegions, false);

				// Highlight new License Plate regions
				var controls = GetImageControls().ToList();
				foreach (ImageControl control in controls)
				{
					SearchAndHighlightLicensePlate(control);
				}
			}
		}

		/// <summary>
		/// Runs recognition on the control's region and then, if the element has regions to hide,
		/// draws them on the viewer and on the thumbnail.
		/// </summary>
		private void SearchAndHighlightLicensePlate(ImageControl control)
		{
			if (control == null)
				throw new ArgumentNullException("control");

			//Highlihgt license plates
			SearchLicensePlate(control);

			// highlight manual records! Erkannte Ergebnisse grau machen
			if (control.ImageElement.ElementsToHide.Count != 0)
			{
				HighlightLicensePlates(control);
			}
		}

		/// <summary>
		/// Recognition works on a full-resolution render of the page (scale 1), not on the 10%
		/// cache, cropped to the element's pixel region. The crop and the page bitmap are both
		/// disposed after the service call.
		/// </summary>
		private void SearchLicensePlate(ImageControl control)
		{
			if (control == null)
				throw new ArgumentNullException("control");

			// erstelle Bild mit der KFZ-Region. Regionen als Pixel.

			ImageElement imageElement = control.ImageElement;
			using (var bitmapForPage = GetFullBitmapForPage(imageElement.Page))
			{
				if (bitmapForPage == null)
				{
					_log.WarnFormat("No Bitmap for Page: {0}", imageElement.Page);
					return;
				}

				using (var imageByRegion = CreateSubImageByRegion(imageElement.ImageRegionInPixel, bitmapForPage))
				{
					SaveForDebug(imageElement, bitmapForPage, imageByRegion);
					_anonymizationService.RecognizeLicensePlates(imageByRegion, imageElement);
				}

				imageElement.FileName = _viewer.FileName;
			}
		}

		/// <summary>
		/// Writes the cropped region and the full page as JPEG files into a per-document folder.
		/// This happens only when DebugTools.IsCurrentPc returns true for the listed machine, and
		/// existing files with the same name are replaced.
		/// </summary>
		private static void SaveForDebug(ImageElement imageElement, Bitmap bitmapForPage, Bitmap imageByRegion)
		{
			if (DebugTools.IsCurrentPc(DebugTools.CompanyPc.IsDevEbq102))
			{
				// Debug
				string docId = "";
				if (CompletionSession.Instance.CurrentDocument != null)
					docId = CompletionSession.Instance.CurrentDocument.Header.DocumentId.ToString();

				string tempPath = string.Format(@"d:\IMG_{0}\", docId);
				if (!Directory.Exists(tempPath))
					Directory.CreateDirectory(tempPath);

				string filePath = string.Format(@"{2}{0}_AnonSmall_{1}.jpg", imageElement.Page,
					imageElement.ImageRegionInPixel, tempPath);

				if (File.Exists(filePath))
					File.Delete(filePath);

				imageByRegion.Save(filePath, System.Drawing.Imaging.ImageFormat.Jpeg);

				string filePath1 = string.Format(@"{2}{0}_AnonBig___{1}.jpg", imageElement.Page,
					imageElement.ImageRegionInPixel, tempPath);
				if (File.Exists(filePath1))
					File.Delete(filePath1);
				bitmapForPage.Save(filePath1, System.Drawing.Imaging.ImageFormat.Jpeg);
			}
		}

		/// <summary>
		/// Copies the given pixel rectangle into a new bitmap of the same size, keeping the source
		/// DPI. Example: region (1000, 2000, 800, 400) gives an 800×400 bitmap whose origin is page
		/// pixel (1000, 2000).
		/// </summary>
		private Bitmap CreateSubImageByRegion(Rectangle imageRegionInPixel, Bitmap bitmapForPage)
		{
			var bitmap = new Bitmap(imageRegionInPixel.Width, imageRegionInPixel.Height);
			bitmap.SetResolution(bitmapForPage.HorizontalResolution, bitmapForPage.VerticalResolution);
			using (var g = Graphics.FromImage(bitmap))
			{
				var targetRegion = new Rectangle(0, 0, imageRegionInPixel.Width, imageRegionInPixel.Height);

				//target, source koordinatnsystem
				g.DrawImage(bitmapForPage, targetRegion, imageRegionInPixel, GraphicsUnit.Pixel);
			}

			return bitmap;
		}

		/// <summary>
		/// Redraws the element's hidden sub-regions on the thumbnail image and adds them to the
		/// viewer's active regions.
		/// </summary>
		private void HighlightLicensePlates(ImageControl control)
		{
			List<HighlightRegion> highlightRegions = GetHighlightRegions(control.ImageElement);

			control.HideRegions();

			if (highlightRegions.Count > 0)
				_viewer.DrawRectangle(highlightRegions, PaintMode.AddToActiveRegions, false);
		}

		/// <summary>
		/// Hidden sub-regions are stored as point lists relative to the image region. Each becomes
		/// a bounding rectangle, is shifted by the region origin into page pixels and is then
		/// converted to twips for the viewer. Example: origin (1000, 2000) and a local rectangle
		/// (10, 20, 50, 15) give page rectangle (1010, 2020, 50, 15).
		/// </summary>
		private List<HighlightRegion> GetHighlightRegions(ImageElement imageElement)
		{
			var regions = new List<HighlightRegion>();
			foreach (KeyValuePair<string, List<Point>> elementToHide in imageElement.ElementsToHide)
			{
				Rectangle region = elementToHide.Value.ToRectangle();

				// convert to document coordinates
				Rectangle o = imageElement.ImageRegionInPixel;
				region.X += o.X;
				region.Y += o.Y;

				var highlightRegion = new HighlightRegion(elementToHide.Key, region, ColorsForAnonymization.AnoynmousSelection, imageElement.Page);
				highlightRegion.Region = _viewer.ConvertToTwips(imageElement.Page, region);
				highlightRegion.RegionInTwips = true;
				regions.Add(highlightRegion);
			}
			return regions;
		}

		/// <summary>
		/// Creates a thumbnail sized to the bitmap, with a new Guid as the name that links it to
		/// its viewer region. The element records the page, pixel region, file name and hidden
		/// sub-regions; a null toHide becomes an empty dictionary. Pages below 1 are rejected.
		/// </summary>
		private ImageControl AddImageControl(Bitmap bitmap, int page, Rectangle rectangleInPixel, Dictionary<string, List<Point>> toHide = null)
		{
			if (page <= 0)
				throw new ArgumentOutOfRangeException("page", page, "Must be bigger than 0");

			var thumb = new ImageControl();
			thumb.AllowDrop = true;
			// thumbnail in Panel erstellen
			_log.DebugFormat("AddItem for Page: {2} with W:{0} H:{1}", bitmap.Size.Width, bitmap.Size.Height, page);
			int imageWidth = bitmap.Size.Width;
			int imageHeight = bitmap.Size.Height;
			thumb.Size = new Size(imageWidth, imageHeight);
			thumb.IdentifierName = Guid.NewGuid().ToString();
			thumb.TabStop = true;
			thumb.ImageElement = new ImageElement();
			thumb.ImageElement.ImageRegionInPixel = new Rectangle(rectangleInPixel.X, rectangleInPixel.Y, rectangleInPixel.Width, rectangleInPixel.Height);
			thumb.ImageElement.ImageRegion = new DrawingContainer<Rectangle>(MeasurementUnit.Pixel, thumb.ImageElement.ImageRegionInPixel);
			thumb.ImageElement.Page = page;
			thumb.ImageElement.ImageScaling = 1f;
			thumb.ImageElement.FileName = _viewer.FileName;
			thumb.ImageElement.ElementsToHide = toHide ?? new Dictionary<string, List<Point>>();
			thumb.Image = bitmap;
			thumb.HideRegions();

			// gehören ausschließlich diesem Control.
			thumb.DragDrop += Thumbnail_DragDrop;
			thumb.DragEnter += Thumbnail_DragEnter;
			thumb.DragOver += Thumbnail_DragOver;
			thumb.MouseDown += Thumbnail_MouseDown;

			// externe Events
			thumb.ItemClicked += thumb_Click;
			thumb.DeleteItem += item_DeleteItem;
			AddImageControl(thumb);
			return thumb;
		}

		/// <summary>
		/// Inserts the new control right after the first selected thumbnail, or at the end when
		/// none is selected. Example: selected at index 2 puts the new control at index 3; with no
		/// selection index stays 0 and the control is simply appended.
		/// </summary>
		private void AddImageControl(ImageControl imageControl)
		{
			ImageControl current = GetCurrentControl();

			int index = 0;
			if (current != null)
			{
				index = imagePanel.Controls.IndexOf(current);
				if (index >= 0)
					index++;
			}

			// It can be called from the import worker, so the panel change is marshalled to the UI
			// thread.
			if (imagePanel.InvokeRequired)
			{
				imagePanel.Invoke(new Action(() => AddImageControlToIndex(imageControl, index)));
			}
			else
			{
				AddImageControlToIndex(imageControl, index);
			}
		}

		private void AddImageControlToIndex(ImageControl thumb, int index)
		{
			imagePanel.Controls.Add(thumb);

			if (index > 0)
				imagePanel.Controls.SetChildIndex(thumb, index);
		}

		/// <summary>
		/// löscht die gezeichneten Regionen auf dem Viewer und zeichnet sie wieder im Anonymisierungs-Modus.
		/// </summary>
		private void Draw()
		{
			// When a worker is running, the redraw is deferred through _mustDraw instead of
			// drawing over a half-built list.
			if (_gbLoadImageControls != null && _gbLoadImageControls.IsBusy ||
				(_gbSearchAndHighlightLicensePlate != null && _gbSearchAndHighlightLicensePlate.IsBusy))
			{
				_mustDraw = true;
				return;
			}

			lock (_lock)
			{
				var regions = new List<HighlightRegion>();
				var imageControls = GetImageControls().ToList();
				foreach (ImageControl control in imageControls)
				{
					var region = new HighlightRegion(control.IdentifierName, control.ImageElement.ImageRegionInPixel, ColorsForAnonymization.Highlight, control.ImageElement.Page);
					// Regions are stored in pixels. When the viewer works in twips, each region is
					// converted before it is handed over, so the viewer interprets all regions in
					// one unit.
					if (_viewer.ConvertTwips && (!region.RegionInTwips.HasValue || !region.RegionInTwips.Value))
					{
						region.Region = _viewer.ConvertToTwips(control.ImageElement.Page, region.Region);
						region.RegionInTwips = true;
					}
					else
					{
						region.RegionInTwips = _viewer.ConvertTwips;
					}

					regions.Add(region);
					//damit die Regionen neu gemalt werden
					HighlightLicensePlates(control);
				}

				_viewer.DrawRectangle(regions, PaintMode.AddToActiveRegions, false);
			}
		}

		private List<ImageControl> GetControlsByPage(int page)
		{
			return GetImageControls().Where(item => item.ImageElement.Page == page).ToList();
		}

		/// <summary>
		/// Crops a region from a 10%-scaled page bitmap. The region is scaled by 0.1, then
		/// stretched so its height reaches _maxPicSize, and the output height is then fixed at 120.
		/// Example: region (1000, 2000, 800, 400) becomes source (100, 200, 80, 40); with
		/// _maxPicSize 120 the scale is 3, giving a 240×120 thumbnail.
		/// </summary>
		private Bitmap CreateImageForThumbnail(Rectangle sourceImageRegion, Bitmap originalImage)
		{
			// rectangle skalieren für viewer zu thumbnail conversion
			sourceImageRegion.X = (int)(sourceImageRegion.X * BitmapScalingForThumbnails);
			sourceImageRegion.Y = (int)(sourceImageRegion.Y * BitmapScalingForThumbnails);
			sourceImageRegion.Width = (int)(sourceImageRegion.Width * BitmapScalingForThumbnails);
			sourceImageRegion.Height = (int)(sourceImageRegion.Height * BitmapScalingForThumbnails);

			// anhand der Originalregion bestimmen wir die Lage der Region im Thumbnail
			var targetImageRegion = Rectangle.Empty;
			targetImageRegion.X = sourceImageRegion.X;
			targetImageRegion.Y = sourceImageRegion.Y;
			targetImageRegion.Width = sourceImageRegion.Width;
			targetImageRegion.Height = sourceImageRegion.Height;

			// skalieren auf die größe des Thumbnails
			double scale = (_maxPicSize) * 1.0 / targetImageRegion.Height;
			targetImageRegion.X = (int)(targetImageRegion.X * scale);
			targetImageRegion.Y = (int)(targetImageRegion.Y * scale);
			targetImageRegion.Width = (int)(targetImageRegion.Width * scale);
			targetImageRegion.Height = (int)(targetImageRegion.Height * scale);

			// da die Bilder im vochform sind, möchte ich keine Breiter Bilder, sondern dafür von der Höhe _maxPicSize
			targetImageRegion.Height = 120;

			int bitmapWidth = targetImageRegion.Width;
			int bitmapHeight = targetImageRegion.Height;

			// A region that scales to zero width or height gets a 5×5 blank bitmap instead of a
			// failing Bitmap constructor.
			if (!(bitmapWidth > 0 && bitmapHeight > 0))
				return new Bitmap(5, 5);

			var result = new Bitmap(bitmapWidth, bitmapHeight);
			result.SetResolution(originalImage.HorizontalResolution, originalImage.VerticalResolution);

			// bitmap mit der region lesen und ins thumbnail einsetzen
			using (var g = Graphics.FromImage(result))
			{
				var targetRegion = new Rectangle(0, 0, bitmapWidth, bitmapHeight);

				//target, source koordinatnsystem
				g.DrawImage(originalImage, targetRegion, sourceImageRegion, GraphicsUnit.Pixel);
			}

			return result;
		}

		/// <summary>
		/// Without Ctrl held, the new selection replaces the old one. With switchPage the control
		/// takes focus and the viewer jumps to its page. The region is colored aqua, and the
		/// comment box shows the control's own comment.
		/// </summary>
		private void ThumbnailSelection(ImageControl imageControlToSelect, bool switchPage)
		{
			if (imageControlToSelect == null)
				throw new ArgumentNullException("sender");

			try
			{
				// markieren der Selektierten Region im Viewer
				if (ModifierKeys != Keys.Control)
					HighlightedAll(false);

				if (switchPage)
				{
					imageControlToSelect.Select();
					imageControlToSelect.Focus();
				}

				imageControlToSelect.Highlighted = true;

				// The handler is detached while the box is filled, otherwise loading this comment
				// would overwrite the comments of all selected thumbnails.
				commentTextControl.TextChanged -= CommentTextControlTextChanged;
				commentTextControl.Text = imageControlToSelect.Comment;
				commentTextControl.TextChanged += CommentTextControlTextChanged;
				_viewer.SetRegionColor(imageControlToSelect.IdentifierName, Color.Aqua);

				if (switchPage)
					_viewer.Page = imageControlToSelect.ImageElement.Page;

				_viewer.Refresh();
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
			finally
			{
				Invalidate();
			}
		}

		/// <summary>
		/// Triggers the thumbnail container to recompute page labels and repaint backgrounds, and
		/// logs how long that took.
		/// </summary>
		private void ReloadThumbnails()
		{
			var sp = new Stopwatch();
			sp.Start();
			/*Main Painting*/
			_panelTextAction.OnActionChanged();
			_paintAction.OnActionChanged();
			/*Main Painting*/
			sp.Stop();
			_log.DebugFormat("Thumbnails laden (Anonymisierung) {0}ms", sp.ElapsedMilliseconds);
		}

		#region IShortCutControl implementation

		/// <summary>
		/// Registered shortcuts fire only while focus is inside this control.
		/// </summary>
		public bool CanHandleKey(KeyEventArgs keyEventArgs)
		{
			return ContainsFocus;
		}

		#endregion IShortCutControl implementation

		#region events

		/// <summary>
		/// The event either deletes the whole selection or only the named items.
		/// </summary>
		private void item_DeleteItem(object sender, ImageControl.DeleteEventArgs e)
		{
			try
			{
				if (e.DeleteAllSelectedImages)
				{
					DeleteSelectedImages();
				}
				else
				{
					DeleteItem(e.ItemNames);
				}
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

		/// <summary>
		/// Adds a user-drawn region as a new selected thumbnail. It is ignored unless this control
		/// has focus, and it is ignored when width or height is below 100 in the units passed in,
		/// before any twips conversion. A page bitmap that cannot be loaded raises an exception,
		/// which is reported.
		/// </summary>
		private void AddNewImageRegion(int pageNo, Rectangle region, bool regionInTwips)
		{
			try
			{
				if (!ContainsFocus)
					return;

				Rectangle regionInPixel = region;

				// wir erlauben keine kleinen Bereiche, um Problemen die -
				// bei der OCR Konvertierung entstehen aus dem Weg zu Gehen und zu verhindern dass zu kleine Bilder entstehen
				if (region.Width < 100 || region.Height < 100)
					return;

				IOcrPage ocrPage = _viewer.OcrResultsQuick.GetPage(pageNo);
				if (regionInTwips)
					regionInPixel = _viewer.ConvertFromTwips(pageNo, regionInPixel);

				if (!_resizedBitmapImages.ContainsKey(pageNo))
				{
					// The viewer switches to the page before rendering it for the cache.
					_viewer.Page = pageNo;
					// Es wird nur 10% des Bildes geladen um Speicherkosten zu sparen.
					Bitmap bitmap = _viewer.GetPageAsBitmap(pageNo, BitmapScalingForThumbnails);
					if (bitmap == null)
						throw new OperationCanceledException("Seite " + pageNo + " konnte nicht als Bild geladen werden");

					bitmap.SetResolution(ocrPage.DpiX, ocrPage.DpiY);

					_resizedBitmapImages.Add(pageNo, bitmap);
				}

				Bitmap imageForThumbnail = CreateImageForThumbnail(regionInPixel, _resizedBitmapImages[pageNo]);
				ImageControl thumb = AddImageControl(imageForThumbnail, pageNo, regionInPixel);

				var hr = new HighlightRegion(thumb.IdentifierName, region, ColorsForAnonymization.Highlight, pageNo);
				_viewer.DrawRectangle(hr, PaintMode.AddToActiveRegions, false);

				// Auswahl ändert sich auf den neuen Thumbnail
				SelectThumbnail(thumb);

				// neue Anziege laden
				ReloadThumbnails();
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

		/// <summary>
		/// Records a sub-region the viewer marked for hiding under its parent thumbnail and redraws
		/// that thumbnail. Dictionary.Add throws on a repeated region name, and HandleException
		/// reports it.
		/// </summary>
		private void _viewer_Anonymization(object sender, AnonymizationEventArgs e)
		{
			try
			{
				ImageControl thumbnailControl = GetImageControlByName(e.ParentRegionName);
				if (thumbnailControl != null)
				{
					// sichergehen dass keine doppelte Regionen hinzugefügt werden.
					thumbnailControl.ImageElement.ElementsToHide.Add(e.RegionName, e.Edges);

					RedrawImageControl(thumbnailControl);
				}
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

		/// <summary>
		/// Rebuilds the thumbnail image from the cached page bitmap and redraws the hidden areas on
		/// it. The cache must hold the control's page, or the indexer throws.
		/// </summary>
		private void RedrawImageControl(ImageControl imageControl)
		{
			Bitmap bitmapForPage = _resizedBitmapImages[imageControl.ImageElement.Page];
			imageControl.Image = CreateImageForThumbnail(imageControl.ImageElement.ImageRegionInPixel, bitmapForPage);
			imageControl.HideRegions();
			imageControl.Invalidate();
			_panelTextAction.OnActionChanged();
			_paintAction.OnActionChanged();
		}

		private ImageControl GetImageControlByName(string name)
		{
			return GetImageControls().FirstOrDefault(x => x.IdentifierName == name);
		}

		private void viewer_DeleteImage(object sender, DeleteImageEventArgs e)
		{
			try
			{
				DeleteItem(e.RegionNames);
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

		private void _viewer_ChangedPage(object sender, ChangedPageEventArgs e)
		{
		}

		private void _viewer_LoadedImage(object sender, valreza.AF.Common.ImageViewer.LoadedImageEventArgs e)
		{
		}

		private void _thumbnailControl_PageSelected(object sender, PageSelectedEventArgs e)
		{
		}

		private void thumb_Click(object sender, EventArgs e)
		{
			var thumbnail = sender as ImageControl;
			if (thumbnail != null)
			{
				ThumbnailSelection(thumbnail, true);
			}
		}

		/// <summary>
		/// The viewer is in anonymization mode only while focus is in the image panel.
		/// </summary>
		private void panel_Enter(object sender, EventArgs e)
		{
			_viewer.SetAnonymizationMode(true);
		}

		private void panel_Leave(object sender, EventArgs e)
		{
			_viewer.SetAnonymizationMode(false);
		}

		private void panel_Click(object sender, EventArgs e)
		{
			Focus();
		}

		/// <summary>
		/// Entering the control redraws all regions first (or defers that while a worker runs),
		/// then registers this control as current with the next-control engine.
		/// </summary>
		protected override void OnEnter(EventArgs e)
		{
			Draw();
			base.OnEnter(e);

			if (CompletionSession.Instance.SelectNextControlEngine != null)
				CompletionSession.Instance.SelectNextControlEngine.SetCurrentControl(this);
		}

		/// <summary>
		/// A deferred draw is dropped when focus leaves, so a worker finishing later does not draw
		/// over another control's regions.
		/// </summary>
		protected override void OnLeave(EventArgs e)
		{
			_mustDraw = false;
			base.OnLeave(e);
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
		}

		#endregion events

		#region ICompletionControl implementation

		public ErrorProvider _errorProvider { get; set; }

		public ErrorProvider ErrorProvider
		{
			get { return null; }
		}

		private bool _documentLoaded;

		[Browsable(false),
		EditorBrowsable(EditorBrowsableState.Never),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Bindable(false)]
		public bool DocumentLoaded
		{
			get { return _documentLoaded; }
			set { _documentLoaded = value; }
		}

		private const string _fieldName = "AnonymisierungsFeld";

		/// <summary>
		/// Does nothing until the session has a document. It stores the container and error
		/// provider so a deferred reload can replay them. If a worker is busy, it cancels that
		/// worker and lets the completion handler call it again; otherwise it imports the XML
		/// stored in the field named by _fieldName, when present and non-empty.
		/// </summary>
		public void LoadData(valreza.Workflow.Core.DocumentContainer container, ErrorProvider errorProvider)
		{
			if (!CompletionSession.Instance.DocumentLoaded)
				return;

			_container = container;
			_errorProvider = errorProvider;

			// The DocumentClosing handler is attached only once per control instance.
			if (!_eventsSetted)
			{
				CompletionSession.Instance.DocumentClosing += Instance_DocumentClosing;
				_eventsSetted = true;
			}

			if (_gbLoadImageControls != null && _gbLoadImageControls.IsBusy)
			{
				_mustLoadData = true;
				_gbLoadImageControls.CancelAsync();
			}

			else if (_gbSearchAndHighlightLicensePlate != null && _gbSearchAndHighlightLicensePlate.IsBusy)
			{
				_mustLoadData = true;
				_gbSearchAndHighlightLicensePlate.CancelAsync();
			}

			else
			{
				// load xml
				if (container != null && container.FieldCollection.ContainsKey(_fieldName))
				{
					var field = container.FieldCollection[_fieldName];
					if (field != null)
					{
						var value = field.Text;
						if (!string.IsNullOrEmpty(value))
						{
							ImportFromXml(value);
						}
					}
				}
			}
		}

		public void InitializeValidations()
		{
		}

		/// <summary>
		/// Always returns a result for this list with the MustBeSafe setting; no content is
		/// checked.
		/// </summary>
		public ValidationResult ValidateContent(ValidationExecutionReason validationExecutionReason)
		{
			var result = new ValidationResult("Bilderliste", this.MustBeSafe);
			return result;
		}

		public void SetText(string text, object internalValue)
		{
			_text = text;
		}

		/// <summary>
		/// FocusBox display
		/// </summary>
		public void SetText(string text, List<string> alternatives, object internalValue, Rectangle region = default, int page = 0, ValidityState validityState = ValidityState.Unsafe, bool disableEvents = true)
		{
			if (ModifierKeys == Keys.Alt)
			{
				commentTextControl.Text = text;
			}
			else
			{
				AddNewImageRegion(page, region, _viewer.ConvertTwips);
			}
		}

		public void SetTextIfFieldIsSet(string text, object internalValue, valreza.Learning.Domain.Entities.Recognition.Field field)
		{
		}

		/// <summary>
		/// Uses a directly created ImageElementImportExport rather than the IoC-resolved one in
		/// CreateExportXml. Like that method, it stores the XML in _text.
		/// </summary>
		public string GetText()
		{
			var imageElements = GetImageControls().Select(x => x.ImageElement).ToList();
			var imageElementExporter = new ImageElementImportExport();
			_text = imageElementExporter.ConvertToXml(imageElements);
			return _text;
		}

		public bool LocationIsFixed { get; set; }

		public event valreza.CompletionV2.WinForm.BaseControls.FieldValueChangedEventHandler FieldValueChanged;

		#endregion ICompletionControl implementation

		#region IField implementation

		public bool IsMandatory
		{
			get { return true; }
		}

		public string Context
		{
			get { return "Bilder"; }
		}

		private ValidityContainer _validity;

		public ValidityContainer Validity
		{
			get
			{
				if (_validity == null)
					_validity = new ValidityContainer();
				return _validity;
			}
			set { _validity = value; }
		}

		public bool FocusInputControl()
		{
			return false;
		}

		public bool OcrSelectEnabled
		{
			get { return true; }
		}

		public bool MustBeSafe
		{
			get { return CompletionFieldBehaviorAnalyzer.MustBeSafe(this.Behavior); }
		}

		public valreza.Learning.Domain.ValueObjects.FieldBehaviour.CompletionFieldBehavior Behavior
		{
			get { return valreza.Learning.Domain.ValueObjects.FieldBehaviour.CompletionFieldBehavior.Anonymisierung; }
		}

		public RecognitionSource RecognitionSource
		{
			get { return RecognitionSource.Unknown; }
		}

		#endregion IField implementation

		#region ISelectNextControlBehaviour Members

		/// <summary>
		/// The control refuses to be left while Return can still advance to another thumbnail, so
		/// focus moves through all thumbnails before it moves to the next field.
		/// </summary>
		public bool CanLeaveControl()
		{
			if (SelectNextControl())
				return false;

			return true;
		}

		public bool ShouldBeSelected()
		{
			return true;
		}

		#endregion ISelectNextControlBehaviour Members

		/// <summary>
		/// The flags are cleared before the workers are cancelled, so their completion handlers
		/// neither reload nor redraw the closing document. The list is then reset.
		/// </summary>
		public void Instance_DocumentClosing(object sender, DocumentClosingEventArgs e)
		{
			try
			{
				_mustLoadData = false;
				_mustDraw = false;
				if (_gbLoadImageControls != null && _gbLoadImageControls.IsBusy)
				{
					_gbLoadImageControls.CancelAsync();
				}
				if (_gbSearchAndHighlightLicensePlate != null && _gbSearchAndHighlightLicensePlate.IsBusy)
				{
					_gbSearchAndHighlightLicensePlate.CancelAsync();
				}
				Reset();
			}
			catch (Exception exception)
			{
				_log.Error(exception);
			}
		}

		private void CheckIfIsImage(object sender, ImagePage page, string config)
		{
		}

		/// <summary>
		/// Finds the panel child that holds focus and selects the next ImageControl after it,
		/// switching the viewer page. It returns false when nothing has focus or the focused
		/// thumbnail is the last one.
		/// </summary>
		public bool SelectNextControl()
		{
			ImageControl imageControlToSelect = null;
			var next = false;
			foreach (Control control in imagePanel.Controls)
			{
				if (next && control is ImageControl)
				{
					imageControlToSelect = control as ImageControl;
					break;
				}

				if (!next && control.ContainsFocus)
				{
					next = true;
				}
			}

			if (imageControlToSelect != null)
			{
				ThumbnailSelection(imageControlToSelect, true);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Supplies the page label for the thumbnail container. The first control on the page
		/// decides it: "Bild und Schwärzen" when it has hidden regions, otherwise "Bild". Pages
		/// with no controls get an empty string.
		/// </summary>
		private string RequestText(ImagePage page, ActionConfiguration config, Thumbnail thumbnail)
		{
			if (page == null)
				throw new ArgumentNullException("page");

			try
			{
				var controls = GetControlsByPage(page.Page).ToList();
				foreach (ImageControl control in controls)
				{
					if (control.ImageElement != null &&
						control.ImageElement.ElementsToHide != null &&
						control.ImageElement.ElementsToHide.Count > 0)
					{
						return "Bild und Schwärzen";
					}
					if (control.ImageElement != null)
						return "Bild";
				}

				// kann vorkommen bei Löschung mit entf
				return "";
			}
			catch (Exception ex)
			{
				HandleException(ex);
				return "";
			}
		}

		/// <summary>
		/// Paint action for a page tile. Pages with thumbnails get a clone of the page bitmap with
		/// hidden areas drawn and each region outlined with a 10-pixel pen. Other pages show the
		/// original bitmap. The previous background is disposed unless it is the page bitmap
		/// itself.
		/// </summary>
		private void ChangeBackgroundImage(object sender, ImagePage page, string config)
		{
			try
			{
				lock (_lock)
				{
					_log.InfoFormat("ChangeBackgroundImage: -------------------> {0}", page.Page);
					var thumbnailPanel = sender as Panel;
					if (thumbnailPanel == null)
						return;

					if (page.Bitmap == null)
					{
						_log.ErrorFormat("Bitmap für Seite: {0} ist null", page.Page);
						return;
					}

					List<ImageControl> controlsByPage = GetControlsByPage(page.Page);
					if (controlsByPage.Count > 0)
					{
						var bitmapForPage = (Bitmap)page.Bitmap.Clone();
						if (!ReferenceEquals(page.Bitmap, thumbnailPanel.BackgroundImage) && thumbnailPanel.BackgroundImage != null)
						{
							thumbnailPanel.BackgroundImage.Dispose();
						}

						var highlightRegions = new List<Rectangle>();
						foreach (ImageControl imageControl in controlsByPage)
						{
							// Regions are in full-image pixels but the tile bitmap is smaller, so
							// coordinates are scaled by the size ratio. Example: a 250-pixel tile
							// over a 2500-pixel image gives factor 0.1, so X 1000 becomes 100.
							Size imageResolutionPixel = _viewer.GetImageResolution(false);
							// neuberechnung der Bildregionen aufgrund der der verkleinerung des Originalbildes
							float xfactor = bitmapForPage.Width / (float)imageResolutionPixel.Width;
							float yfactor = bitmapForPage.Height / (float)imageResolutionPixel.Height;

							Rectangle rect = imageControl.ImageElement.ImageRegionInPixel;
							rect.X = (int)(rect.X * xfactor);
							rect.Y = (int)(rect.Y * yfactor);
							rect.Width = (int)(rect.Width * xfactor);
							rect.Height = (int)(rect.Height * yfactor);

							// bereich markieren, region muss in Threadsicheren Datensetruktur kopiert werden
							int originX = rect.X;
							int originY = rect.Y;

							imageControl.HideRegions(bitmapForPage, xfactor, yfactor, originX, originY);
							highlightRegions.Add(rect);
						}

						using (Graphics g = Graphics.FromImage(bitmapForPage))
						{
							foreach (Rectangle region in highlightRegions)
							{
								g.DrawRectangle(
									new Pen(ColorsForAnonymization.Highlight, 10),
									region);
							}
						}

						thumbnailPanel.BackgroundImage = bitmapForPage;
					}
					else
					{
						thumbnailPanel.BackgroundImage = page.Bitmap;
					}
				}
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

		private void allesMarkierenToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				HighlightedAll();
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

		private void allesLöschenToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				IEnumerable<ImageControl> imageControls = GetImageControls();
				DeleteImages(imageControls);
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

		/// <summary>
		/// Reorders the panel by page ascending and, within a page, by region Y descending,
		/// assigning child indexes 0 to n−1 in that order.
		/// </summary>
		private void sortierenNachSeitennummerToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				IList<ImageControl> imageControls = GetImageControls().ToList();
				IList<ImageControl> sorted = imageControls.OrderBy(c => c.ImageElement.Page)
														  .ThenByDescending(c => c.ImageElement.ImageRegionInPixel.Y)
														  .ToList();

				for (int i = 0; i < sorted.Count; i++)
				{
					var origin = sorted[i];

					imagePanel.Controls.SetChildIndex(origin, i);
				}
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

		private void imagePanel_MouseClick(object sender, MouseEventArgs e)
		{
			try
			{
				if (e.Button == MouseButtons.Right)
				{
					// The menu opens at the click point. The panel is docked at this control's
					// origin, so its coordinates match this control's coordinates.
					imagePanelContextMenuStrip.Show(this, e.Location);
				}
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

		/// <summary>
		/// Clears the list and rebuilds it from OCR picture zones, then shows the elapsed time in a
		/// message box.
		/// </summary>
		private void kennzeichenerkennungAusführenToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				var sw = new System.Diagnostics.Stopwatch();
				sw.Start();
				Reset();
				RecognizeLicensePlates();
				sw.Stop();
				string message = string.Format("Recognition Finished! in {0}ms", sw.ElapsedMilliseconds);

				MessageBoxAdapter.Show(message, null, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

		/// <summary>
		/// Shows the current export XML in a message box without storing it in _text.
		/// </summary>
		private void bilderExportTestToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				var imageElements = GetImageControls().Select(x => x.ImageElement).ToList();
				var exText = IoC_Kernel.Kernel.Instance.Get<IImageElementImportExport>().ConvertToXml(imageElements);
				MessageBoxAdapter.Show(exText, null, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

		public bool DisableAutoCorrection
		{
			get { return this.commentTextControl.DisableAutoCorrection; }
			set { this.commentTextControl.DisableAutoCorrection = value; }
		}

		/// <summary>
		/// Only the designer components are disposed here; thumbnails and cached bitmaps are freed
		/// through Reset.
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
		/// Docking depends on the add order: the comment box, added last, docks first at the
		/// bottom, the label docks above it, and imagePanel fills the rest.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			this.imagePanel = new FlowLayoutPanel();
			this.commentTextControl = new valreza.CompletionV2.WinForm.Controls.RichTextControlWPF();
			this.label1 = new Label();
			this.imagePanelContextMenuStrip = new ContextMenuStrip(this.components);
			this.allesMarkierenToolStripMenuItem = new ToolStripMenuItem();
			this.allesLöschenToolStripMenuItem = new ToolStripMenuItem();
			this.sortierenNachSeitennummerToolStripMenuItem = new ToolStripMenuItem();
			this.kennzeichenerkennungAusführenToolStripMenuItem = new ToolStripMenuItem();
			this.bilderExportTestToolStripMenuItem = new ToolStripMenuItem();
			this.imagePanelContextMenuStrip.SuspendLayout();
			this.SuspendLayout();
			//
			// imagePanel
			//
			this.imagePanel.AllowDrop = true;
			this.imagePanel.AutoScroll = true;
			this.imagePanel.BackColor = Color.White;
			this.imagePanel.Dock = DockStyle.Fill;
			this.imagePanel.Location = new Point(0, 0);
			this.imagePanel.Name = "imagePanel";
			this.imagePanel.Size = new Size(595, 218);
			this.imagePanel.TabIndex = 0;
			this.imagePanel.TabStop = true;
			this.imagePanel.Click += new EventHandler(this.panel_Click);
			this.imagePanel.Enter += new EventHandler(this.panel_Enter);
			this.imagePanel.Leave += new EventHandler(this.panel_Leave);
			this.imagePanel.MouseClick += new MouseEventHandler(this.imagePanel_MouseClick);
			//
			// commentTextControl
			//
			this.commentTextControl.CustomMenuItems = null;
			this.commentTextControl.Dock = DockStyle.Bottom;
			this.commentTextControl.FontSize = 11D;
			this.commentTextControl.Location = new Point(0, 234);
			this.commentTextControl.Name = "commentTextControl";
			this.commentTextControl.Size = new Size(595, 54);
			this.commentTextControl.TabIndex = 1;
			//
			// label1
			//
			this.label1.Dock = DockStyle.Bottom;
			this.label1.Font = new Font("Tahoma", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.label1.Location = new Point(0, 218);
			this.label1.Name = "label1";
			this.label1.Size = new Size(595, 16);
			this.label1.TabIndex = 2;
			this.label1.Text = "Kommentar:";
			//
			// imagePanelContextMenuStrip
			//
			this.imagePanelContextMenuStrip.Items.AddRange(new ToolStripItem[] {
				this.allesMarkierenToolStripMenuItem,
				this.allesLöschenToolStripMenuItem,
				this.sortierenNachSeitennummerToolStripMenuItem,
				this.kennzeichenerkennungAusführenToolStripMenuItem,
				this.bilderExportTestToolStripMenuItem});
			this.imagePanelContextMenuStrip.Name = "imagePanelContextMenuStrip";
			this.imagePanelContextMenuStrip.Size = new Size(255, 136);
			//
			// allesMarkierenToolStripMenuItem
			//
			this.allesMarkierenToolStripMenuItem.Name = "allesMarkierenToolStripMenuItem";
			this.allesMarkierenToolStripMenuItem.Size = new Size(254, 22);
			this.allesMarkierenToolStripMenuItem.Text = "Alles auswählen";
			this.allesMarkierenToolStripMenuItem.Click += new EventHandler(this.allesMarkierenToolStripMenuItem_Click);
			//
			// allesLöschenToolStripMenuItem
			//
			this.allesLöschenToolStripMenuItem.Name = "allesLöschenToolStripMenuItem";
			this.allesLöschenToolStripMenuItem.Size = new Size(254, 22);
			this.allesLöschenToolStripMenuItem.Text = "Alles löschen";
			this.allesLöschenToolStripMenuItem.Click += new EventHandler(this.allesLöschenToolStripMenuItem_Click);
			//
			// sortierenNachSeitennummerToolStripMenuItem
			//
			this.sortierenNachSeitennummerToolStripMenuItem.Name = "sortierenNachSeitennummerToolStripMenuItem";
			this.sortierenNachSeitennummerToolStripMenuItem.Size = new Size(254, 22);
			this.sortierenNachSeitennummerToolStripMenuItem.Text = "Sortieren nach Seitennummer";
			this.sortierenNachSeitennummerToolStripMenuItem.Click += new EventHandler(this.sortierenNachSeitennummerToolStripMenuItem_Click);
			//
			// kennzeichenerkennungAusführenToolStripMenuItem
			//
			this.kennzeichenerkennungAusführenToolStripMenuItem.Name = "kennzeichenerkennungAusführenToolStripMenuItem";
			this.kennzeichenerkennungAusführenToolStripMenuItem.Size = new Size(254, 22);
			this.kennzeichenerkennungAusführenToolStripMenuItem.Text = "Kennzeichenerkennung ausführen";
			this.kennzeichenerkennungAusführenToolStripMenuItem.Click += new EventHandler(this.kennzeichenerkennungAusführenToolStripMenuItem_Click);
			//
			// bilderExportTestToolStripMenuItem
			//
			this.bilderExportTestToolStripMenuItem.Name = "bilderExportTestToolStripMenuItem";
			this.bilderExportTestToolStripMenuItem.Size = new Size(254, 22);
			this.bilderExportTestToolStripMenuItem.Text = "Bilder export";
			this.bilderExportTestToolStripMenuItem.Click += new EventHandler(this.bilderExportTestToolStripMenuItem_Click);
			//
			// ImageListControl
			//
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = SystemColors.Control;
			this.Controls.Add(this.imagePanel);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.commentTextControl);
			this.Name = "ImageListControl";
			this.Size = new Size(595, 288);
			this.imagePanelContextMenuStrip.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
