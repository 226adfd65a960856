/*
 * Decides whether one page of a document counts as blank. A page with extractable text is never
 * blank; otherwise a grayscale thumbnail is rendered, and the page is blank when its count of
 * non-white pixels stays at or below the configured limit. The parameterless constructor creates
 * the viewer and imaging objects and checks both licenses; the path constructor chains to it and
 * also opens PDFs for import. Each IsEmptyPage call loads the file into the viewer and closes it
 * again, and any failure is logged and reported as not blank.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using GdPicture;
using log4net;
using valreza.Pdf.IO;

namespace valreza.BarcodeRecognition
{
	public class EmptyPages : IDisposable
	{
		private static readonly ILog Log = LogManager.GetLogger(typeof(EmptyPages));
		/// <summary>
		/// Inclusive upper bound on non-white thumbnail pixels for a page that still counts as
		/// blank.
		/// </summary>
		private readonly int maxBlackPixelForEmptyPage;
		private readonly GdPictureImaging histCheck;
		private readonly GdViewer viewer;
		/// <summary>
		/// Handle of the last grayscale image created from a thumbnail; Dispose releases it again.
		/// </summary>
		private int imgID;

		private readonly valreza.Pdf.PdfDocument doc;
		public string Filepath { get; set; }

		/// <summary>
		/// The extension test ignores case through ToUpper. Only .pdf files are opened here, and
		/// they stay open until Dispose.
		/// </summary>
		public EmptyPages(string filepath, int maxBlackPixelForEmptyPage)
			: this()
		{
			this.Filepath = filepath;
			this.maxBlackPixelForEmptyPage = maxBlackPixelForEmptyPage;

			if (Path.GetExtension(Filepath).ToUpper() == ".PDF")
				doc = PdfReader.Open(filepath, valreza.Pdf.IO.PdfDocumentOpenMode.Import);
		}

		/// <summary>
		/// Both license calls must succeed, or construction fails with OperationCanceledException.
		/// The path constructor runs this first.
		/// </summary>
		public EmptyPages()
		{
			this.histCheck = new GdPictureImaging();
			this.viewer = new GdViewer();
			bool licenseSucceeded = false;

			licenseSucceeded = this.histCheck.SetLicenseNumber("YOUR-GDPICTURE-LICENSE-KEY");
			if (!licenseSucceeded)
				throw new OperationCanceledException("1 Lizenz konnte nicht initialisiert werden");

			licenseSucceeded = this.viewer.SetLicenseNumber("YOUR-GDPICTURE-LICENSE-KEY");
			if (!licenseSucceeded)
				throw new OperationCanceledException("3 Lizenz konnte nicht initialisiert werden");
		}

		public void Dispose()
		{
			if (doc != null)
				doc.Dispose();
			if (histCheck != null)
				this.histCheck.ReleaseGdPictureImage(imgID);
		}

		/// <param name="pageIndex">erste Seite hat Index 0</param>
		public bool IsEmptyPage(int pageIndex)
		{
			// The viewer loads the whole file on every call. Every failure, including a missing
			// file, is logged and returns false, and the finally block closes the document on all
			// paths.
			try
			{
				if (!File.Exists(Filepath))
					throw new FileNotFoundException(Filepath);

				GdPictureStatus status = this.viewer.DisplayFromFile(Filepath);

				if (status != GdPictureStatus.OK)
					throw new OperationCanceledException("DisplayFromFile failed: " + status);

				// Viewer pages are one-based, so index 0 asks for page 1.
				int pageNumer = pageIndex + 1;
				string text = this.viewer.PdfGetPageText(pageNumer);
				status = this.viewer.GetStat();

				if (status != GdPictureStatus.OK)
					throw new OperationCanceledException("PdfGetPageText failed: " + status);

				// Any extracted text, even a single character, marks the page as not blank before
				// any rendering is done.
				if (!string.IsNullOrEmpty(text))
				{
					// es hat Text, also keine leere Seite
					this.viewer.CloseDocument(); // Dokument schliessen (sonst kackt irgendwann die DLL ab)
					return false;
				}

				int[] histogram = new int[256];

				int thumbnailWidth = 250;
				int thumbnailHeight = 350;
				Bitmap bm = this.viewer.GetPageThumbnailAsBitmap(thumbnailWidth, thumbnailHeight, pageIndex + 1, Color.White);

				// A null bitmap with an OK status still ends in the exception thrown below.
				if (bm == null)
				{
					status = this.viewer.GetStat();
					if (status != GdPictureStatus.OK)
						throw new OperationCanceledException("GetPageThumbnailAsBitmap failed: " + status);
				}

				if (bm == null)
					throw new OperationCanceledException("Es konnte kein Thumbnail erstellt werden");

				this.imgID = this.histCheck.CreateGdPictureImageFromBitmap(bm);
				if (imgID == 0)
					throw new OperationCanceledException("Es konnte kein Bild geladen werden");

				this.histCheck.ConvertTo8BppGrayScale(imgID);  // fuer die Histogramm-Funktion brauchen wir ein 8BPP Bild
				this.histCheck.HistogramGet8Bpp(imgID, ref histogram);
				this.viewer.CloseDocument(); // Dokument schliessen (sonst kackt irgendwann die DLL ab)
				this.histCheck.ReleaseGdPictureImage(this.imgID); // Bild wieder freigeben	

				// der Wert an der Position 255 gibt an wie viele Pixel den Farbindex 255 haben, also Weiss sind,
				// um den tatsaechlichen Schwarz-Anteil der Seite zu ermitteln wird die Menge an Schwarz-Pixeln ermittelt
				int histogramWhitePixel = histogram[255];
				// Example: the thumbnail has 250 × 350 = 87500 pixels. With 87450 at value 255, 50
				// pixels are non-white, so the page is blank if the limit is 50 or more. Every
				// gray shade below 255 counts, not only black.
				int allPixel = thumbnailWidth * thumbnailHeight;
				int histogramFirstBlackPixel = allPixel - histogramWhitePixel;

				bool isEmptyPage = histogramFirstBlackPixel <= this.maxBlackPixelForEmptyPage;
				return isEmptyPage;
			}
			catch (System.Exception ex)
			{
				Log.ErrorFormat("{0} at file : '{1}'", ex, Filepath);
				return false;
			}
			finally
			{
				this.viewer.CloseDocument();
			}
		}
	}
}
