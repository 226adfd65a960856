/*
 * Adds the viewer's Extras menu handlers, its page rotation, and its OCR inspection tools.
 * Rotation by 90 degrees goes through RotateViewer, which keeps a per-file, per-page orientation
 * cache with a current and an expected angle. CheckOrientation later reconciles those two angles,
 * or falls back to the orientation stored in the OCR results. The OCR text mode works by
 * subscribing ShowReportItemInfo to the ReportItems event while the mode is on. Saving copies the
 * image and its OCR file in two independent steps whose error messages are gathered and reported
 * together.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.PageOcr.Quick;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation.ShortCuts;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Presentation;
using valreza.OcrRecognition.QuickPdf;
using valreza.Translation;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace valreza.ImageViewer {

	public sealed partial class ValrezaViewer : ControlBase, IShortCutControl, IValrezaViewer,
				 IImageviewer, ISimpleImageviewer, IRectangeOnPagePainter {

		/// <summary>
		/// Splits the text into lines and measures each one, then returns the widest line's size
		/// with its height multiplied by the line count. Only multi-line text is measured with
		/// maxSize and the no-wrap, word-trimming format. For example, three lines whose widest
		/// measures 120x15 give 120x45.
		/// </summary>
		private SizeF MeasureText(Graphics graphics, string text, Font font, SizeF maxSize) {
			StringFormat format = new StringFormat();
			format.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.LineLimit;
			format.Trimming = StringTrimming.Word;

			// Normalising CRLF first means splitting on '\n' alone leaves no trailing '\r' in any
			// line.
			text = text.Replace("\r\n", "\n");
			string[] lines = text.Split('\n');
			var sizes = new List<SizeF>();

			if (lines.Length == 0)
				return default;

			if (lines.Length == 1) {
				sizes.Add(graphics.MeasureString(text, font));//no formatting!!
			}

			if (lines.Length > 1) {
				sizes.AddRange(lines.Select(line => graphics.MeasureString(line, font, maxSize, format)));
			}

			// An empty list would make Max throw, but there is always at least one line here.
			var maxwidth = sizes.Max(x => x.Width);

			// Find returns the first size with the maximum width, and its height is taken as the
			// height of every line.
			var result = sizes.Find(x => x.Width == maxwidth);
			result.Height *= lines.Count();

			return result;
		}

		#region IShortCutControl Members

		/// <summary>
		/// Returns true for every key, so the shortcut system offers every key to this control.
		/// </summary>
		public bool CanHandleKey(KeyEventArgs keyEventArgs) {
			return true;
		}
		#endregion

		/// <summary>
		/// Counts a document as loaded as soon as FileName is non-empty; it does not check that the
		/// file exists.
		/// </summary>
		public bool IsDocumentLoaded() {
			return !string.IsNullOrEmpty(this.FileName);
		}

		/// <summary>
		/// Renders the OCR pages into a TIF at the temp path for the current archive id, but only
		/// when that file does not exist yet, so repeated calls reuse the earlier rendering.
		/// OnProgressEnds sits in the finally block, so it runs after a failed creation and also
		/// when no progress was started.
		/// </summary>
		private string CreateOCRView(IOcrPageCollection ocrPageCollection) {
			string result;
			try {
				result = this._currentTmpImage.GetCurrentOrNewTMPFile(this._archiveId);
				if (!File.Exists(result)) {
					this._eventManager.OnProgressStarts(TranslationService.Translate(TranslationKeys.Erzeuge_OCR_Ansicht) + "...", false, false);
					ImagingService imagingService = new ImagingService();
					// The handler is attached only while CreateTifFile runs. The removal works
					// with a new delegate instance because delegates compare equal by target and
					// method.
					imagingService.OnCreationProgressEvent += new ImagingService.CreationProgressEventHandler(this.tifCreator_OnCreationProgressEvent);
					imagingService.CreateTifFile(ocrPageCollection, result);
					imagingService.OnCreationProgressEvent -= new ImagingService.CreationProgressEventHandler(this.tifCreator_OnCreationProgressEvent);
				} else {
					_log.Debug("Image musste nicht erzeugt werden");
				}
			} finally {
				this._eventManager.OnProgressEnds("");
			}
			return result;
		}

		private void tifCreator_OnCreationProgressEvent(object sender, ImagingService.CreationProgressEventArgs e) {
			string text = TranslationService.Translate(TranslationKeys.Erzeuge_Seite_von);
			string progressText = string.Format(text, e.CurrentPage, e.AllPages);
			// The percentage is truncated to an integer; for example, page 3 of 12 gives 25.
			// Negative values are not reported.
			int progressPercent = (int)((double)e.CurrentPage / (double)e.AllPages * 100.0);
			if (progressPercent < 0)
				return;
			this._eventManager.OnReportProgress(progressText, progressPercent);
		}

		private void oCRAnzeigenToolStripMenuItem_Click(object sender, EventArgs e) {
			try {
				ImageSource imageSource = ImageSource.Unknown;
				// Image switches to Ocr, while Unknown and Ocr switch to Image. Any other value
				// throws, and the exception is passed to HandleException.
				switch (this.ImageSource) {
				case ImageSource.Unknown:
				case ImageSource.Ocr:
					imageSource = ImageSource.Image;
					break;
				case ImageSource.Image:
					imageSource = ImageSource.Ocr;
					break;
				default:
					throw new NotSupportedException(this.ImageSource.ToString());
				}
				this.ShowImageFromImageSource(imageSource);
			} catch (Exception ex) {
				this.HandleException(ex, false);
			}
		}

		private void rechteckZeichnenToolStripMenuItem_Click(object sender, EventArgs e) {
			try {
				using (frmTestRect rectForm = new frmTestRect()) {
					rectForm.MaxSizeForCurrentPage = new Size(this.viewer.PageWidth, this.viewer.PageHeight);
					// The dialog starts from the previous settings and is limited to the current
					// page size.
					rectForm.SetSettings(this._lastDrawRectangleSettings);
					DialogResult ret = rectForm.ShowDialog();
					// The settings are stored even when the dialog is cancelled, so the next
					// opening shows what was last entered.
					this._lastDrawRectangleSettings = rectForm.DrawRectangleSettings;
					if (ret == DialogResult.OK) {
						this.DrawRectangle(this._lastDrawRectangleSettings.Region, this._lastDrawRectangleSettings.Mode, this._lastDrawRectangleSettings.PageJumping);
						if (rectForm.TryToLoadOCR) {
							HighlightRegion highlightRegion = this._lastDrawRectangleSettings.Region;
							this.ShowOcrForHighlightRegion(highlightRegion);
						}
					}
				}
			} catch (Exception ex) {
				this.HandleException(ex, false);
			}
		}

		/// <summary>
		/// Looks up the OCR page of the region's page. Outside the quick-reader case, it gathers
		/// the OCR items inside the region, combines them, and shows the text of the first
		/// combination, or a "not found" message when there is none. A missing page is reported
		/// only while a debugger is attached.
		/// </summary>
		private void ShowOcrForHighlightRegion(HighlightRegion highlightRegion) {

			IOcrPage pageOcr = this.GetOcrPage(highlightRegion.Page);
			if (pageOcr != null) {
				SinglePageResultReaderQuick singlePageResultReaderQuick = pageOcr as SinglePageResultReaderQuick;
				if (singlePageResultReaderQuick != null) {
					var ocrItem = OcrItemByKlickFinder.GetOcrItemQuicks(singlePageResultReaderQuick, highlightRegion.Region);
				} else {
					OcrItem[] ocrItem = OcrItemByKlickFinder.GetOcrItems(pageOcr, highlightRegion.Region);
					var list = ocrItem.GetOcrItemCombinations(true, 1000);

					var x = list.FirstOrDefault();
					if (x != null) {
						MessageBoxAdapter.Show(x.Text, null, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
					} else {
						MessageBoxAdapter.Show("No OCR Text found!", null, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
					}
				}
			} else {

				if (Debugger.IsAttached) {
					MessageBoxAdapter.Show(string.Format("OCR Page {0} not found!", highlightRegion.Page), null, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
				}
			}
		}

		/// <summary>
		/// Full OCR results take precedence over quick results, and the method returns null when
		/// neither is set.
		/// </summary>
		private IOcrPage GetOcrPage(int page) {
			if (this._ocrResults != null) {
				return this._ocrResults.GetPage(page);
			}
			if (this._ocrResultsQuick != null) {
				return this._ocrResultsQuick.GetPage(page);
			}
			return null;
		}

		private void oCRTextToolStripMenuItem_Click(object sender, EventArgs e) {
			try {
				// The mode flag flips on every click, so subscribing and unsubscribing alternate
				// and the handler is attached at most once.
				this.ViewerSettings2.GetOCRTextMode = !this.ViewerSettings2.GetOCRTextMode;
				this.SetOcrTextToolMenuText();
				if (this.ViewerSettings2.GetOCRTextMode) {
					ReportItems += this.ShowReportItemInfo;
				} else {
					ReportItems -= this.ShowReportItemInfo;
				}
			} catch (Exception ex) {
				this.HandleException(ex, false);
			}
		}

		private void SetOcrTextToolMenuText() {
			this.oCRTextToolStripMenuItem.Checked = this.ViewerSettings2.GetOCRTextMode;
		}

		private void ShowReportItemInfo(object sender, ReportOcrItemEventArgs e) {
			try {
				// Uses Items when it is not null and otherwise ItemsQuick; the cast lets both be
				// handled as one sequence of IOcrItem.
				IEnumerable<IOcrItem> ocrItems = (IEnumerable<IOcrItem>)e.Items ?? e.ItemsQuick;
				// Picks the widest item by region width. OrderByDescending is stable, so on a tie
				// the earliest item wins.
				IOcrItem ocrItem = ocrItems != null ? ocrItems.OrderByDescending((IOcrItem c) => c.ItemRegion.Width).FirstOrDefault() : null;
				string text;
				if (ocrItem != null) {
					StringBuilder message = new StringBuilder();
					message.AppendFormat("Region: {0}", ocrItem.ItemRegion);
					message.AppendLine();
					message.AppendFormat("Page: {0}", ocrItem.Page);
					message.AppendLine();
					message.AppendFormat("Line: {0}", ocrItem.Line);
					message.AppendLine();
					message.AppendFormat("Text: {0}", ocrItem.Text);
					message.AppendLine();
					text = message.ToString();
				} else {
					text = base.TranslationService.Translate(TranslationKeys.Keine_OCR_Items);
				}
				MessageBoxAdapter.Show(text, "OCR", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
			} catch (Exception ex) {
				this.HandleException(ex, false);
			}
		}
		/// <summary>
		/// A 90-degree selection turns the page by -90 through RotateViewer, and with
		/// RotateAllPages it first adds -90 to every page's expected orientation. Any other angle
		/// rotates freely by its negative through RotateByAngle and leaves the orientation cache
		/// untouched.
		/// </summary>
		public void RotateLeft() {
			var rotationAngle = cbRotationAngle.SelectedItem as ComboBoxItemRotationAngle;
			if (rotationAngle == null)
				return;


			if (rotationAngle.RotationValue == 90f) {
				int orientation = -90;
				if (RotateAllPages) {
					this.SetExpectedRotationCacheForAllPages(orientation);
				}
				RotateViewer(orientation);//rotiere Viewer
			}
			if (rotationAngle.RotationValue != 90f) {
				viewer.RotateByAngle(rotationAngle.RotationValue * -1f);

			}
			viewer.Focus();
		}
		private void btRotateLeft_Click(object sender, EventArgs e) {
			try {
				RotateLeft();
			} catch (Exception ex) {
				this.HandleException(ex, false);
			}
		}

		/// <summary>
		/// Mirrors RotateLeft with positive angles: 90 degrees goes through RotateViewer, and other
		/// angles go to RotateByAngle.
		/// </summary>
		public void RotateRight() {
			var rotationAngle = cbRotationAngle.SelectedItem as ComboBoxItemRotationAngle;
			if (rotationAngle == null)
				return;

			if (rotationAngle.RotationValue == 90f) {
				int orientation = 90;
				if (RotateAllPages) {
					this.SetExpectedRotationCacheForAllPages(orientation);
				}
				RotateViewer(orientation);//rotiere Viewer
			}
			if (rotationAngle.RotationValue != 90f) {
				viewer.RotateByAngle(rotationAngle.RotationValue);
			}
			viewer.Focus();
		}

		/// <summary>
		/// Adds the turn to each page's expected orientation, creating a zero entry for pages not
		/// yet cached. The entry for _fileName must already exist, as
		/// GetOrCreatePageOrientationFromCache ensures; otherwise the indexer throws. RotateViewer
		/// then resets the current page's expected angle, so only the other pages differ until
		/// CheckOrientation reaches them.
		/// </summary>
		private void SetExpectedRotationCacheForAllPages(int orientation) {
			for (int i = 1; i <= PageCount; i++) {
				if (!_orientationCache[_fileName].ContainsKey(i))
					_orientationCache[_fileName][i] = new PageOrientation(i, 0);
				var pageOrient = _orientationCache[_fileName][i];
				// The sum is not normalised. For example, 270 + 90 gives 360, and RotateViewer
				// later maps that difference to no rotation.
				pageOrient.ExpectedOrientation = orientation + pageOrient.ExpectedOrientation;
			}
		}

		private void btRotateRight_Click(object sender, EventArgs e) {
			try {
				RotateRight();
			} catch (Exception ex) {
				this.HandleException(ex, false);
			}
		}

		/// <summary>
		/// Maps negative angles to their positive equivalents (-90 to 270, -270 to 90, -180 to 180)
		/// and any angle of 360 or more in either direction to 0. It then picks the matching
		/// RotateFlipType; invert swaps 90 and 270. The cache is updated before the viewer rotates,
		/// and listeners are notified afterwards.
		/// </summary>
		private void RotateViewer(int orientation, bool invert = false) {
			if (orientation == -90)
				orientation = 270;
			else if (orientation == -270)
				orientation = 90;
			else if (orientation == -180)
				orientation = 180;
			else if (orientation >= 360 || orientation <= -360)
				orientation = 0;

			RotateFlipType rotateType = RotateFlipType.RotateNoneFlipNone;
			if (!invert) {
				if (orientation == 270)
					rotateType = RotateFlipType.Rotate270FlipNone;
				else if (orientation == 90)
					rotateType = RotateFlipType.Rotate90FlipNone;
				else if (orientation == 180)
					rotateType = RotateFlipType.Rotate180FlipNone;
			} else {
				if (orientation == 270)
					rotateType = RotateFlipType.Rotate90FlipNone;
				else if (orientation == 90)
					rotateType = RotateFlipType.Rotate270FlipNone;
				else if (orientation == 180)
					rotateType = RotateFlipType.Rotate180FlipNone;
			}


			var cachedPage = GetOrCreatePageOrientationFromCache();
			if (cachedPage != null) {
				// The double modulo keeps the result in 0..359 even for negative sums; for
				// example, 270 + 180 gives 90.
				cachedPage.CurrentOrientation = ((cachedPage.CurrentOrientation + orientation) % 360 + 360) % 360;
				// Setting expected equal to current marks this page as settled, so
				// CheckOrientation will not rotate it again.
				cachedPage.ExpectedOrientation = cachedPage.CurrentOrientation;
			}

			viewer.Rotate(rotateType);

			if (cachedPage != null) {
				OnOrientationChanged(cachedPage.CurrentOrientation, this.FileName);
			}
		}

		/// <summary>
		/// Turns the page by expected minus current when they differ. For example, expected 90 and
		/// current 270 give -180, which is normalised to 180 and leaves the current angle at 90. An
		/// entry is created whenever _fileName is set, so the OCR fallback below runs only without
		/// a file name.
		/// </summary>
		private void CheckOrientation() {
			try {
				var cachedPage = GetOrCreatePageOrientationFromCache();
				if (cachedPage != null) {
					if (cachedPage.CurrentOrientation != cachedPage.ExpectedOrientation) {
						int rotateDiffOrientation = cachedPage.ExpectedOrientation - cachedPage.CurrentOrientation;
						RotateViewer(rotateDiffOrientation);
					}
					return; // unsere Rotation hat Vorrang
				}

				// The orientation from the OCR page is applied with invert set, so the viewer
				// turns the opposite way from the angle recorded in the cache.
				if (_ocrResults != null) {
					var page = _ocrResults.GetPage(Page);
					if (page != null) {
						int orientation = page.Orientation;
						if (orientation == 270)
							orientation = 90;
						if (orientation == 90)
							orientation = 270;
						RotateViewer(orientation, true);
					}
				} else if (_ocrResultsQuick != null) {
					IOcrPage pageQuick = _ocrResultsQuick.GetPage(Page);
					if (pageQuick != null) {
						int orientation = pageQuick.Orientation;
						if (orientation == 270)
							orientation = 90;
						if (orientation == 90)
							orientation = 270;
						RotateViewer(orientation, true);
					}
				}
			} catch (Exception ex) {
				_log.Error(ex);
				// Logs the error and rethrows it with its original stack trace, leaving handling
				// to the caller.
				throw;
			}
		}

		#region Page Id Cache
		/// <summary>
		/// Creates the per-file dictionary and the current page's zero-orientation entry on demand.
		/// It returns null only when no file name is set.
		/// </summary>
		private PageOrientation GetOrCreatePageOrientationFromCache() {
			if (_fileName == null) return null;
			if (!_orientationCache.ContainsKey(_fileName))
				_orientationCache.Add(_fileName, new Dictionary<int, PageOrientation>());

			if (!_orientationCache[_fileName].ContainsKey(this.Page)) {
				_orientationCache[_fileName][this.Page] = new PageOrientation(this.Page, 0);
			}
			return _orientationCache[_fileName][this.Page];
		}
		#endregion

		/// <summary>
		/// Collects resolution, displayed area, file, PDF and page-size details, then writes them
		/// to the log and shows them in an info box. A null _fileName makes ToLower throw, and that
		/// exception goes to HandleException.
		/// </summary>
		private void showPictureInfoToolStripMenuItem_Click(object sender, EventArgs e) {
			try {
				StringBuilder infoString = new StringBuilder();
				infoString.AppendFormat("DpiX:{0} DpiY:{1}", viewer.HorizontalResolution, viewer.VerticalResolution);
				infoString.AppendLine();

				Rectangle displayedArea = this.GetDisplayedArea();
				infoString.AppendFormat("DisplayedArea: {0}", displayedArea);
				infoString.AppendLine();

				infoString.AppendFormat("FileName: {0}", this._fileName);
				infoString.AppendLine();

				// PDF details are added when the name ends in .pdf in any letter case, or when the
				// file was flagged as a PDF.
				if (this._fileName.ToLower().EndsWith(".pdf") || this._isPdfFile) {
					IQuickPdfOcrRecognition quickPdfOcrRecognition = QuickPdfOcrRecognitionFactory.Create();
					string info = quickPdfOcrRecognition.GetInfo(this._fileName);
					infoString.AppendFormat("PDF-Info: {0}", info);
					infoString.AppendLine();
				}

				// The archive id shown here is the text of txtFilename.
				infoString.AppendFormat("ArchiveId: {0}", txtFilename.Text);
				infoString.AppendLine();
				infoString.AppendFormat("ImageResolution: {0}", GetImageResolution(false));
				infoString.AppendLine();
				infoString.AppendFormat("ConvertTwips: {0}", ConvertTwips);
				infoString.AppendLine();
				infoString.AppendFormat("IsPdf: {0}", this._isPdfFile);
				infoString.AppendLine();
				infoString.AppendFormat("PageWidth: {0} PageHeight: {1}", viewer.PageWidth, viewer.PageHeight);
				infoString.AppendLine();
				if (this._isPdfFile) {
					infoString.AppendFormat("PDF: PageWidth: {0} PageHeight: {1}", viewer.PdfGetPageWidth(), viewer.PdfGetPageHeight());
					infoString.AppendLine();
				}

				_log.Info(infoString.ToString());

				string caption = TranslationService.Translate(TranslationKeys.Info);
				valreza.AF.Presentation.Dialogs.InfoMessageBox.Show(infoString.ToString(), caption, null);
			} catch (Exception ex) {
				this.HandleException(ex, false);
			}
		}

		private void openImageToolStripMenuItem_Click(object sender, EventArgs e) {
			this.ShowOpenFileDialog();
		}
		public void ShowOpenFileDialog() {
			try {
				OpenFileDialog openFileDialog = new OpenFileDialog();
				// The dialog opens in the current file's folder with that file preselected, or on
				// the Desktop when there is no such file.
				if (File.Exists(_fileName)) {
					openFileDialog.InitialDirectory = Path.GetDirectoryName(_fileName);
					openFileDialog.FileName = _fileName;
				} else {
					openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
				}
				openFileDialog.Filter = "Image Files|*.PDF;*.TIF;*.TIFF;*.BMP;*.PNG;*.JPG;*.GIF|OCR files|*.OCR;*.XML|All Files (*.*)|*.*";
				openFileDialog.FilterIndex = 0;// Default: PDF and all Image Files
				openFileDialog.RestoreDirectory = true;

				if (openFileDialog.ShowDialog() == DialogResult.OK) {
					ShowImageWithOcrCheck(openFileDialog.FileName);
				}
			} catch (Exception ex) {
				this.HandleException(ex, false);
			}
		}
		/// <summary>
		/// Looks for an OCR file beside the image, trying the .ocr extension first and then .xml.
		/// For example, scan.pdf is checked as scan.ocr, then scan.xml. If one exists, it is loaded
		/// and the OCR functions are enabled before the image is shown; otherwise any earlier
		/// OcrResults stay in place.
		/// </summary>
		public void ShowImageWithOcrCheck(string fileName) {
			var fileNameWithExt = Path.ChangeExtension(fileName, "ocr");
			if (!File.Exists(fileNameWithExt)) {
				fileNameWithExt = Path.ChangeExtension(fileName, "xml");
			}
			if (File.Exists(fileNameWithExt)) {
				var ocrResults = new MultiPageResultReader();
				ocrResults.AddPages(fileNameWithExt);
				this.OcrResults = ocrResults;
				this.EnableOcrFunctions = true;
			}
			ShowImage(fileName);
		}

		private void freezeZoomToolStripMenuItem_Click(object sender, EventArgs e) {
			try {
				// The check mark is read back through IsZoomFixed rather than the field.
				this._isZoomFixed = !this._isZoomFixed;
				this.SetFreezeZoomText();
			} catch (Exception ex) {
				this.HandleException(ex, false);
			}
		}
		private void SetFreezeZoomText() {
			this.fixZoomToolStripMenuItem.Checked = this.IsZoomFixed;
		}

		private void fixPageToolStripMenuItem_Click(object sender, EventArgs e) {
			this.SetFixPage();
		}
		public void SetFixPage() {
			bool fix = this.ViewerSettings2.FixPage;
			this.ViewerSettings2.FixPage = !fix;
			// A chained assignment copies the new setting into both FixPage and the menu check
			// mark.
			this.fixPageToolStripMenuItem.Checked = FixPage = this.ViewerSettings2.FixPage;
		}

		private void moveUpToolStripMenuItem_Click(object sender, EventArgs e) {
			try {
				this.ViewUp();
			} catch (Exception ex) {
				this.HandleException(ex, false);
			}
		}

		private void moveDownToolStripMenuItem_Click(object sender, EventArgs e) {
			try {
				this.ViewDown();
			} catch (Exception ex) {
				this.HandleException(ex, false);
			}
		}

		private void drawRegionsToolStripMenuItem_Click(object sender, EventArgs e) {
			try {
				var fileNameWithoutExt = System.IO.Path.GetFileNameWithoutExtension(FileName);
				string filePath = System.IO.Path.Combine(DebugTools.DebuggingPath, "RecordedRegions_" + fileNameWithoutExt + ".bin");
				filePath = FileDialogs.OpenFile("Select Recorded Regions", DebugTools.DebuggingPath, "bin-Files (*.bin)|*.bin", filePath);

				// An empty or blank result means the dialog was cancelled.
				if (!string.IsNullOrWhiteSpace(filePath)) {
					frmRegionReplay frmRegionReplay = new frmRegionReplay();
					frmRegionReplay.LoadFileAndShow(filePath, this);
				}

			} catch (Exception ex) {
				this.HandleException(ex, false);
			}
		}

		private void drawRectanglePerMouseToolStripMenuItem_Click(object sender, EventArgs e) {
			this.ViewerSettings2.RectanglePerMouse = !this.ViewerSettings2.RectanglePerMouse;
			this.SetRectanglePerMouseToolMenuText();
			// The grid is drawn exactly while drawing rectangles with the mouse is enabled.
			DrawGrid = this.ViewerSettings2.RectanglePerMouse;
		}
		private void SetRectanglePerMouseToolMenuText() {
			this.drawRectanglePerMouseToolStripMenuItem.Checked = this.ViewerSettings2.RectanglePerMouse;
		}

		/// <summary>
		/// Copies the current image and its OCR file into the chosen folder under the chosen base
		/// name. Each copy has its own try block, so a failure in one does not stop the other. Both
		/// messages are collected and shown in a single error box; the outer catch handles errors
		/// from the dialog itself.
		/// </summary>
		private void bildUndOCRSpeichernToolStripMenuItem_Click(object sender, EventArgs e) {
			string ocrException = string.Empty;
			string imgageException = string.Empty;

			try {
				SaveFileDialog saveDlg = new SaveFileDialog();
				saveDlg.AddExtension = false;
				saveDlg.FileName = System.IO.Path.GetFileName(this._fileName);
				saveDlg.InitialDirectory = "c:\\";
				saveDlg.Filter = "JPEG Files (*.jpeg)|*.jpeg|PNG Files (*.png)|*.png|JPG Files (*.jpg)|*.jpg|GIF Files (*.gif)|*.gif|PDF Files (*.pdf)|*.pdf|All Files (*.*)|*.*";

				if (saveDlg.ShowDialog() == DialogResult.OK) {
					// Only the chosen folder and base name are used, and each copy keeps its
					// source extension. For example, choosing out.png for a TIF source saves
					// out.tif.
					string savePath = Path.GetFileNameWithoutExtension(saveDlg.FileName);
					string path = Path.GetDirectoryName(saveDlg.FileName);
					try {
						if (string.IsNullOrEmpty(_fileName))
							throw new Exception(TranslationService.Translate(TranslationKeys.Keine_Bilddatei_geladen));
						if (!File.Exists(_fileName))
							throw new Exception(TranslationService.Translate(TranslationKeys.Bilddatei_existiert_nicht));

						var newNameWithExt = Path.Combine(path, savePath + Path.GetExtension(_fileName));

						// The copy is skipped when the target resolves to the source file,
						// ignoring case, because deleting the target would otherwise delete the
						// source before it is copied.
						if (!string.Equals(Path.GetFullPath(newNameWithExt), Path.GetFullPath(_fileName), StringComparison.OrdinalIgnoreCase)) {
							if (File.Exists(newNameWithExt))
								File.Delete(newNameWithExt);
							File.Copy(_fileName, newNameWithExt);
						}
					} catch (Exception ex) {
						_log.Error(ex);
						imgageException = ex.Message;
					}

					try {
						var ocrPageCollection = this.GetIOcrPageCollection();
						if (ocrPageCollection == null)
							throw new Exception(TranslationService.Translate(TranslationKeys.Keine_OCR_Datei_geladen));

						// Prefers the file name recorded in the OCR collection and falls back to
						// the image name with an xml extension.
						var fileNameWithExt = ocrPageCollection.Filename;
						if (string.IsNullOrEmpty(fileNameWithExt)) {
							fileNameWithExt = _fileName.GetNewFileName("xml");
						}
						if (string.IsNullOrEmpty(fileNameWithExt)) {
							throw new Exception(TranslationService.Translate(TranslationKeys.OCR_Dateiname_nicht_gesetzt));
						}
						if (!File.Exists(fileNameWithExt))
							throw new Exception(TranslationService.Translate(TranslationKeys.OCR_Datei_existiert_nicht) + ": " + fileNameWithExt);

						var newImgFileName = Path.Combine(path, savePath + Path.GetExtension(fileNameWithExt));
						if (!string.Equals(Path.GetFullPath(newImgFileName), Path.GetFullPath(fileNameWithExt), StringComparison.OrdinalIgnoreCase)) {
							if (File.Exists(newImgFileName))
								File.Delete(newImgFileName);
							File.Copy(fileNameWithExt, newImgFileName);
						}
					} catch (Exception ex) {
						// When any OCR step fails, it retries by copying the image's xml sibling
						// to <name>.xml. File.Copy here does not overwrite, so an existing target
						// makes the fallback fail. If the fallback fails too, the first
						// exception's message is the one reported.
						_log.Warn(ex);
						try {
							bool success = false;
							if (!string.IsNullOrEmpty(_fileName)) {
								string ocrFileName = _fileName.GetNewFileName("xml");
								if (File.Exists(ocrFileName)) {
									File.Copy(ocrFileName, Path.Combine(path, savePath + ".xml"));
									success = true;
								}
							}
							if (!success)
								throw new OperationCanceledException(TranslationService.Translate(TranslationKeys.OCR_Datei_nicht_gefunden), ex);
						} catch (Exception ex2) {
							_log.Warn(ex2);
							ocrException = ex.Message;
						}
					}
					// Builds one of three messages: both files failed, only the image failed, or
					// only the OCR file failed.
					if (!string.IsNullOrEmpty(imgageException) || !string.IsNullOrEmpty(ocrException)) {
						string error;
						if (!string.IsNullOrEmpty(imgageException) && !string.IsNullOrEmpty(ocrException)) {
							error = TranslationService.Translate(TranslationKeys.Bilddatei_OCRdatei_nicht_gespeichert) + "\n\n" + TranslationService.Translate(TranslationKeys.Fehlermeldungen)
								+ ":\n* " + imgageException + "\n* " + ocrException;
						} else if (!string.IsNullOrEmpty(imgageException)) {
							error = TranslationService.Translate(TranslationKeys.Bilddatei_nicht_gespeichert) + "\n\n"
								+ TranslationService.Translate(TranslationKeys.Fehlermeldungen) + ":\n" + imgageException;
						} else {
							error = TranslationService.Translate(TranslationKeys.OCR_Datei_nicht_gespeichert) + "\n\n"
								+ TranslationService.Translate(TranslationKeys.Fehlermeldungen) + ":\n" + ocrException;
						}
						MessageBoxAdapter.Show(error,
								TranslationService.Translate(TranslationKeys.Fehler),
								MessageBoxButtons.OK,
								MessageBoxIcon.Error,
								MessageBoxDefaultButton.Button1,
								MessageBoxOptions.DefaultDesktopOnly);
					}
				}
			} catch (Exception ex) {
				_log.Error(ex);
				MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Fehler_beim_oeffnen) + "\n\n"
						+ TranslationService.Translate(TranslationKeys.Fehlermeldung) + ":\n" + ex.Message,
						TranslationService.Translate(TranslationKeys.Fehler),
						MessageBoxButtons.OK,
						MessageBoxIcon.Error,
						MessageBoxDefaultButton.Button1,
						MessageBoxOptions.DefaultDesktopOnly);
			}
		}
		/// <summary>
		/// Each panel and the Extras menu are visible only when their flag is set in the combined
		/// layout value.
		/// </summary>
		public void SetViewerControlLayout(ViewerControlLayout layout) {
			this.headPanel.Visible = ((layout & ViewerControlLayout.ShowHeadLine) == ViewerControlLayout.ShowHeadLine);
			this.bottomPanel.Visible = ((layout & ViewerControlLayout.ShowBottomline) == ViewerControlLayout.ShowBottomline);
			this.extrasToolStripMenuItem.Visible = ((layout & ViewerControlLayout.ShowExtras) == ViewerControlLayout.ShowExtras);
		}

		/// <summary>
		/// Converts the region to pixels with the viewer's resolution when it is stored in twips.
		/// All four edges are inclusive: for a region at (10,10) sized 20x20, the point (30,30) is
		/// inside and (31,30) is outside.
		/// </summary>
		private bool PointInRegion(Point point, HighlightRegion highlight) {
			var region = highlight.Region;
			if (highlight.RegionInTwips.HasValue && highlight.RegionInTwips.Value)
				region = region.TwipsToPixel(viewer.HorizontalResolution, viewer.VerticalResolution);
			if (point.X < region.X)
				return false;
			if (point.Y < region.Y)
				return false;
			if (point.X > region.X + region.Width)
				return false;
			if (point.Y > region.Y + region.Height)
				return false;
			return true;
		}

		/// <summary>
		/// Collects the regions on the current page that contain the last grid point, skipping
		/// names that start with "Anonym". With one match, the default index 0 removes it; with
		/// several, a selection dialog picks the indexes, and cancelling aborts. Afterwards every
		/// "Cross" region is cleared, the anonymisation state is reset, and OnDeleteImage receives
		/// the removed names.
		/// </summary>
		private void bildEntfernenToolStripMenuItem_Click(object sender, EventArgs e) {
			try {
				List<HighlightRegion> regions = new List<HighlightRegion>();
				List<int> regionIndex = new List<int>();
				regionIndex.Add(0);
				foreach (HighlightRegion region in this._activeRegions) {
					if (region.Page != viewer.CurrentPage || !PointInRegion(this.gridUpPoint, region) || region.Name.StartsWith("Anonym"))
						continue;
					regions.Add(region);
				}
				if (regions.Count == 0)
					return;
				if (regions.Count > 1) {
					frmDeleteSelection frm = new frmDeleteSelection(regions);
					if (frm.ShowDialog() == DialogResult.OK)
						regionIndex = frm.Index;
					else
						return;
				}
				List<string> regionNames = new List<string>();
				// The indexes refer to the local regions list, which does not change while items
				// are removed from _activeRegions.
				foreach (int i in regionIndex) {
					regionNames.Add(regions[i].Name);
					this.viewer.RemoveRegionByName(regions[i].Name);
					this._activeRegions.Remove(regions[i]);
				}
				// The "Cross" regions are gathered into a separate list first, so _activeRegions
				// is not being enumerated while ClearRegionByName runs.
				List<HighlightRegion> regions2 = new List<HighlightRegion>();
				foreach (HighlightRegion region in this._activeRegions) {
					if (!region.Name.StartsWith("Cross"))
						continue;
					regions2.Add(region);
				}
				foreach (HighlightRegion item in regions2) {
					ClearRegionByName(item.Name);
				}

				_anonymisierung.Clear();
				_anonymisierungRegion = "";
				OnDeleteImage(regionNames);
			} catch (Exception ex) {
				this.HandleException(ex, false);
			}
		}
	}
}
