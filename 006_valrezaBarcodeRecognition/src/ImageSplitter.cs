using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace valreza.BarcodeRecognition
{
	public static class ImageSplitter
	{
		private static ImageCodecInfo tifImageCodecInfo;
		private static EncoderParameter tifEncoderParameterMultiFrame;
		private static EncoderParameter tifEncoderParameterFrameDimensionPage;
		private static EncoderParameter tifEncoderParameterFlush;
		private static EncoderParameters tifEncoderParametersPage1;
		private static EncoderParameters tifEncoderParametersPageX;
		private static EncoderParameters tifEncoderParametersPageLast;
		private static System.Drawing.Imaging.Encoder tifEncoderSaveFlag;

		/// <summary>
		/// Einen Bereich einer TIFF Datei extrahieren
		/// </summary>
		/// <param name="sourceImage">Quelldatei</param>
		/// <param name="pageNumbers">Array der zu extrahierenden Seiten, die 1. Seite hat Index 0</param>
		/// <returns></returns>
		public static Image[] GetImages(Image sourceImage, int[] pageNumbers)
		{
			MemoryStream tempstream = null;
			Image[] splitedImages = new Image[pageNumbers.Length];

			try
			{
				// Set up to process the frames of the image
				Guid objGuid = sourceImage.FrameDimensionsList[0];
				FrameDimension objDimension = new System.Drawing.Imaging.FrameDimension(objGuid);

				for (int indexImages = 0; indexImages < pageNumbers.Length; indexImages++)
				{
					// convert the requested frame to an Image in a memory stream
					tempstream = new MemoryStream();
					sourceImage.SelectActiveFrame(objDimension, pageNumbers[indexImages]);

					// Each frame is re-encoded as a single-page TIFF and loaded again, so the
					// returned image no longer depends on sourceImage. The frame is copied first:
					// under Mono, Save writes the first frame whatever frame is selected.
					using (Bitmap frame = new Bitmap(sourceImage))
						frame.Save(tempstream, ImageFormat.Tiff);
					splitedImages[indexImages] = Image.FromStream(tempstream);
					// the returned image keeps using its stream
					tempstream = null;
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				// close the memory stream
				if (tempstream != null)
					tempstream.Close();
			}

			return splitedImages;
		}

		/// <summary>
		/// Takes the first count frames. The returned images stay usable after the source file is
		/// closed, because each frame was re-encoded into its own stream.
		/// </summary>
		public static Image[] GetImages(string sourceFile, int count)
		{
			Image[] splitedImages = new Image[count];
			try
			{
				int[] tiffPageNumbers = new int[count];
				for (int i = 0; i < count; i++)
				{
					tiffPageNumbers[i] = i;
				}
				using (Image sourceImage = Image.FromFile(sourceFile))
				{
					splitedImages = GetImages(sourceImage, tiffPageNumbers);
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			return splitedImages;
		}

		/// <summary>
		/// Mehrere Image Dateien werden zu einer TIFF Datei zusammengefügt.
		/// </summary>
		/// <param name="sourceFiles">array von Bilddateien</param>
		/// <param name="targetFile">Speicherort und Name der zu erstellenden Multiframe-File</param>
		/// <returns>Erfolg true oder false</returns>
		public static bool MergeImages(Image[] sourceFiles, string targetFile)
		{
			bool ok = false;
			try
			{
				// Get an ImageCodecInfo object that represents the TIFF codec.
				assignEncoder();

				// A single image is saved as-is, with no multi-frame parameters.
				if (sourceFiles.Length == 1)
				{
					sourceFiles[0].Save(targetFile);
					sourceFiles[0].Dispose();
					return true;
				}

				int sourceFilesCount = sourceFiles.Length;

				Image sourceFileFirst = sourceFiles[0];

				// Save the first page (frame).
				sourceFileFirst.Save(targetFile, tifImageCodecInfo, tifEncoderParametersPage1);
				for (int i = 1; i < sourceFilesCount; i++)
				{
					// Save the next page (frame).
					Image sourceFileNext = sourceFiles[i];
					sourceFileFirst.SaveAdd(sourceFileNext, tifEncoderParametersPageX);
					sourceFileNext.Dispose();
				}
				// Close out the file.
				sourceFileFirst.SaveAdd(tifEncoderParametersPageLast);
				sourceFileFirst.Dispose();
				
				ok = true;
			}
			catch (Exception ex)
			{
				throw ex;
			}
			return ok;
		}

		/// <summary>
		/// Rebuilds the shared static encoder settings on every merge. Concurrent merges share
		/// these fields.
		/// </summary>
		private static void assignEncoder()
		{
			// Get an ImageCodecInfo object that represents the TIFF codec.
			try
			{
				ImageCodecInfo[] arrayICI = ImageCodecInfo.GetImageEncoders();
				foreach (ImageCodecInfo ici in arrayICI)
				{
					if (ici.MimeType == "image/tiff")
					{
						tifImageCodecInfo = ici;
					}
				}
				// The "SaveFlag" property is based on the "Encoder.SaveFlag" 
				// object's "Guid" property. The "Guid" property is 
				// initialized based on the static "Encoder.SaveFlag" field. 

				tifEncoderSaveFlag = System.Drawing.Imaging.Encoder.SaveFlag;

				// Create an EncoderParameters object.
				// An EncoderParameters object has an array of EncoderParameter
				// objects. In this case, we only want one EncoderParameter object 
				// in the array.
				tifEncoderParameterMultiFrame = new EncoderParameter(tifEncoderSaveFlag, 
				                                                     (long)EncoderValue.MultiFrame);

				tifEncoderParameterFrameDimensionPage = new EncoderParameter(tifEncoderSaveFlag, (long)EncoderValue.FrameDimensionPage);
				tifEncoderParameterFlush = new EncoderParameter(tifEncoderSaveFlag, (long)EncoderValue.LastFrame);

				tifEncoderParametersPage1 = new EncoderParameters(1);
				tifEncoderParametersPage1.Param[0] = tifEncoderParameterMultiFrame;

				tifEncoderParametersPageX = new EncoderParameters(1);
				tifEncoderParametersPageX.Param[0] = tifEncoderParameterFrameDimensionPage;

				tifEncoderParametersPageLast = new EncoderParameters(1);
				tifEncoderParametersPageLast.Param[0] = tifEncoderParameterFlush;
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
				throw ex;
			}
		}
	}
}
