/*
 * Splits multi-page TIFF images into single-page images and writes chosen pages to new files,
 * appends them to existing files, or merges whole images and files into one multi-page TIFF. Pages
 * of the input file are loaded lazily into _splittedImages and reused by every page method until
 * Dispose. All writing follows the GDI+ multi-frame sequence: Save with SaveFlag MultiFrame for
 * the first page, SaveAdd with FrameDimensionPage for each further page, then SaveAdd with Flush.
 * The codec and encoder objects are static and shared by all instances, so assignEncoder must have
 * run (through the path constructor, the static mergeTiffs or AppendFile) before the TiffMerge
 * overloads save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SYS = System.IO;
using System.Drawing.Text;
using System.Drawing;
using System.Drawing.Imaging;
using valreza.AF.Common.Logging;

namespace valreza.Imaging.Tools
{
  /// <summary>
  /// A fast TIFF spliter and combiner class developed specifically for image storage systems.
  /// </summary>
  public class TifSplitter : IDisposable
  {
    private static readonly ILog _log = LogManager.GetLogger(typeof(TifSplitter));
    /// <summary>
    /// TIFF compression tag value of the input file, or 0 when it cannot be read; set by
    /// LoadFileSingleImages and used by the instance mergeTiffs for every page after the first.
    /// </summary>
    int _compressionType;
    string _inputFile = null;
    /// <summary>
    /// Single-page clones of the input file, null until LoadFileSingleImages runs. The instance
    /// owns them and disposes them in Dispose.
    /// </summary>
    System.Drawing.Image[] _splittedImages = null;
    /// <summary>
    /// Codec used by every save; assignEncoder sets it to the JPEG encoder when the last image it
    /// saw was a JPEG.
    /// </summary>
    private static ImageCodecInfo tifImageCodecInfo;
    private static EncoderParameter tifEncoderParameterMultiFrame;
    private static EncoderParameter tifEncoderParameterFrameDimensionPage;
    private static EncoderParameter tifEncoderParameterFlush;
    private static EncoderParameter tifEncoderParameterCompression;
    private static EncoderParameter tifEncoderParameterLastFrame;
    private static EncoderParameter tifEncoderParameter24BPP;
    private static EncoderParameter tifEncoderParameter1BPP;
    private static EncoderParameters tifEncoderParametersPage1;
    private static EncoderParameters tifEncoderParametersPageX;
    private static EncoderParameters tifEncoderParametersPageLast;
    private static Encoder tifEncoderSaveFlag;
    private static Encoder tifEncoderCompression;
    private static Encoder tifEncoderColorDepth;
    private static Encoder jpgEncoderCompression;
    /// <summary>
    /// Makes assignEncoder build the shared encoder objects only on its first successful call in
    /// the process.
    /// </summary>
    private static bool encoderAssigned = false;


    /// <summary>
    /// Leaves InputFile unset; the page methods throw OperationCanceledException through
    /// LoadFileSingleImages until it is assigned.
    /// </summary>
    public TifSplitter()
    {
    }
    #region Public Methods

    /// <summary>
    /// A constructor allowing you to specify the full path to the tiff file. 
    /// </summary>
    /// <param name="inputFile">A full path to the image</param>
    public TifSplitter(string inputFile)
    {
      _inputFile = inputFile;
      // The image is opened only so assignEncoder can pick the codec from its format, and is
      // disposed at once so the file is not kept locked.
      using (System.Drawing.Image img = System.Drawing.Image.FromFile(inputFile))
      {
        assignEncoder(img);
      }
    }

    public static string tempDir = null;
    public static bool initComplete = false;

    /// <summary>
    /// The full path to the source file.
    /// </summary>
    public string InputFile
    {
      get { return _inputFile; }
      set { _inputFile = value; }
    }

    /// <summary>
    /// Returns the number of frames in the page dimension, or -1 after logging when the count
    /// cannot be read.
    /// </summary>
    public int GetPageCount(System.Drawing.Image img)
    {
      int pageCount = -1;
      try
      {
        pageCount = img.GetFrameCount(System.Drawing.Imaging.FrameDimension.Page);
      }
      catch (Exception ex)
      {
        _log.Error(ex);
      }

      return pageCount;
    }

    /// <summary>
    /// Returns a single page of the image, using the System.Drawing.Image frame methods.
    /// </summary>
    /// <param name="sourceImage">Image to split.</param>
    /// <param name="pageNumber">The 0 based index of the page.</param>
    public System.Drawing.Image GetTiffImage(System.Drawing.Image sourceImage, int pageNumber)
    {
      System.Drawing.Image target = null;
      try
      {
        using (var ms = new System.IO.MemoryStream())
        {
          // Assumes the first frame dimension is the page dimension; that holds for TIFF. The frame
          // is copied and saved as TIFF: under Mono, Save writes the first frame whatever frame is
          // selected.
          Guid objGuid = sourceImage.FrameDimensionsList[0];
          FrameDimension objDimension = new FrameDimension(objGuid);
          sourceImage.SelectActiveFrame(objDimension, pageNumber);
          using (Bitmap frame = new Bitmap(sourceImage))
            frame.Save(ms, ImageFormat.Tiff);
          target = System.Drawing.Image.FromStream(ms);
        };
      }
      catch (Exception ex)
      {
        _log.Error(ex);
      }
      return target;
    }

    /// <summary>
    /// Appends tiffAppend after tiff and returns the result as a new image read from an in-memory
    /// TIFF. Both inputs must be TIFFs carrying a compression tag. Matching compression is kept,
    /// while mixed compression is re-encoded as LZW; for example tag 4 (CCITT4) with tag 5 (LZW)
    /// gives LZW for all pages. The inputs are not disposed here.
    /// </summary>
    public Image TiffMerge(Image tiff, Image tiffAppend)
    {
      if (tiff == null)
        throw new ArgumentNullException("tiff");

      if (tiffAppend == null)
        throw new ArgumentNullException("tiffAppend");


      int firstImageCompression;
      int secondImageCompression;

      try
      {
        firstImageCompression = getCompression(tiff);
        secondImageCompression = getCompression(tiffAppend);
      }
      catch (ArgumentException)
      {
        // Both kinds of failure from reading the compression tag are reported to the caller as the
        // same ArgumentException.
        throw new ArgumentException("At least one of the images is not a TIFF");
      }
      catch (NullReferenceException)
      {
        throw new ArgumentException("At least one of the images is not a TIFF");
      }


      // getCompression returns 0 for an image whose raw format is not TIFF.
      if (firstImageCompression == 0 || secondImageCompression == 0)
        throw new ArgumentException("No compression type can be determined");

      EncoderParameter compressionParameter;

      if (firstImageCompression != secondImageCompression)
      {
        compressionParameter = new EncoderParameter(tifEncoderCompression, (long)EncoderValue.CompressionLZW);
      }
      else
      {
        compressionParameter = getCompressionParameter(firstImageCompression);
      }

      var tiffImageMemoryStream = new System.IO.MemoryStream();
      {
        var firstPageEncoderParams = new EncoderParameters(2);
        firstPageEncoderParams.Param[0] = new EncoderParameter(tifEncoderSaveFlag, (long)EncoderValue.MultiFrame);
        firstPageEncoderParams.Param[1] = compressionParameter;
        tiff.Save(tiffImageMemoryStream, tifImageCodecInfo, firstPageEncoderParams);
        firstPageEncoderParams.Dispose();

        var additionalPagesEncoderParams = new EncoderParameters(2);
        additionalPagesEncoderParams.Param[0] = new EncoderParameter(tifEncoderSaveFlag, (long)EncoderValue.FrameDimensionPage);
        // The added pages get the same compression choice as the first page: LZW when the tags
        // differ, otherwise the shared tag.
        additionalPagesEncoderParams.Param[1] = firstImageCompression != secondImageCompression ? new EncoderParameter(tifEncoderCompression, (long)EncoderValue.CompressionLZW) : getCompressionParameter(firstImageCompression);
        // The Flush closes the multi-frame document before the returned image is read from the
        // stream.
        tiff.SaveAdd(tiffAppend, additionalPagesEncoderParams);
        // This uses the shared Flush parameter set that assignEncoder builds.
        tiff.SaveAdd(tifEncoderParametersPageLast);

        // Image.FromStream needs the stream to stay open for the life of the image, so the stream
        // is left open.
        tiffImageMemoryStream.Position = 0;
        return Image.FromStream(tiffImageMemoryStream);
      }
    }


    /// <summary>
    /// Merges the given TIFF files into one file.
    /// </summary>
    /// <param name="files">The files to merge.</param>
    /// <param name="destinationFileName">A path to save.</param>
    public static void TiffMerge2(string[] files, string destinationFileName)
    {
      if (string.IsNullOrEmpty(destinationFileName))
        throw new ArgumentNullException("tiffAppend");


      // With one file, the file is copied as it is and nothing is merged; a destination that
      // already exists makes File.Copy throw.
      if (files.Length == 1)
      {
        SYS.File.Copy(files[0], destinationFileName);
        return;
      }


      List<Image> images = new List<Image>();

      try
      {
        foreach (var file in files)
        {
          try
          {
            Image fromFile = Image.FromFile(file);
            images.Add(fromFile);
          }
          catch (OutOfMemoryException ex)
          {
            throw new ArgumentException("The file does not contain a valid image", ex);
          }
          catch (SYS.FileNotFoundException ex)
          {
            throw new ArgumentException("The file does not exist", ex);
          }
          catch (ArgumentException ex)
          {
            throw new ArgumentException("The path is a URI", ex);
          }
        }
        // mergeTiffs takes its compression from the first file and applies it to all pages.
        mergeTiffs(images, destinationFileName);
      }
      finally
      {
        foreach (var image in images)
        {
          if (image != null)
            image.Dispose();
        }
      }
    }
    /// <summary>
    /// Same merge as the overload that returns an image, but the bytes are written to savePath,
    /// replacing any existing file, and both input images are disposed once the write succeeds, so
    /// callers must not use them afterwards.
    /// </summary>
    public void TiffMerge(Image tiff, Image tiffAppend, string savePath)
    {
      if (tiff == null)
        throw new ArgumentNullException("tiff");


      if (tiffAppend == null)
        throw new ArgumentNullException("tiffAppend");
      int firstImageCompression = 0;
      int secondImageCompression = 0;

      try
      {
        firstImageCompression = getCompression(tiff);
        secondImageCompression = getCompression(tiffAppend);
      }
      catch (ArgumentException)
      {
        throw new ArgumentException("At least one of the images is not a TIFF");
      }
      catch (NullReferenceException)
      {
        throw new ArgumentException("At least one of the images is not a TIFF");
      }


      if (firstImageCompression == 0 || secondImageCompression == 0)
        throw new ArgumentException("No compression type can be determined");
      EncoderParameter compressionParameter = null;

      if (firstImageCompression != secondImageCompression)
      {
        compressionParameter = new EncoderParameter(tifEncoderCompression, (long)EncoderValue.CompressionLZW);
      }
      else
      {
        compressionParameter = getCompressionParameter(firstImageCompression);
      }

      using (var tiffImageMemoryStream = new SYS.MemoryStream())
      {
        //save first image
        var firstPageEncoderParams = new EncoderParameters(2);
        firstPageEncoderParams.Param[0] = new EncoderParameter(tifEncoderSaveFlag, (long)EncoderValue.MultiFrame);


        firstPageEncoderParams.Param[1] = compressionParameter;
        tiff.Save(tiffImageMemoryStream, tifImageCodecInfo, firstPageEncoderParams);
        firstPageEncoderParams.Dispose();

        var additionalPagesEncoderParams = new EncoderParameters(2);
        additionalPagesEncoderParams.Param[0] = new EncoderParameter(tifEncoderSaveFlag, (long)EncoderValue.FrameDimensionPage);
        additionalPagesEncoderParams.Param[1] = firstImageCompression != secondImageCompression ? new EncoderParameter(tifEncoderCompression, (long)EncoderValue.CompressionLZW) : getCompressionParameter(firstImageCompression);
        tiff.SaveAdd(tiffAppend, additionalPagesEncoderParams);
        tiff.SaveAdd(tifEncoderParametersPageLast);

        SYS.File.WriteAllBytes(savePath, tiffImageMemoryStream.ToArray());
      }
      tiff.Dispose();
      tiffAppend.Dispose();
    }

    /// <summary>
    /// Loads two TIFF files and saves the second appended to the first one.
    /// </summary>
    /// <param name="tiffPath">The file to append to.</param>
    /// <param name="tiffAppendPath">The file to append.</param>
    /// <param name="savePath">A path to save.</param>
    public void TiffMerge(string tiffPath, string tiffAppendPath, string savePath)
    {
      if (string.IsNullOrEmpty(tiffPath))
        throw new ArgumentNullException("tiff");

      if (string.IsNullOrEmpty(tiffAppendPath))
        throw new ArgumentNullException("tiffAppend");

      Image tiff = null;
      Image tiffAppend = null;

      try
      {
        // Image.FromFile keeps each file open until its image is disposed, which the image
        // overload does after writing.
        tiff = Image.FromFile(tiffPath);
        tiffAppend = Image.FromFile(tiffAppendPath);
      }
      catch (OutOfMemoryException ex)
      {
        throw new ArgumentException("The file does not contain a valid image", ex);
      }
      catch (SYS.FileNotFoundException ex)
      {
        throw new ArgumentException("The file does not exist", ex);
      }
      catch (ArgumentException ex)
      {
        throw new ArgumentException("The path is a URI", ex);
      }

      if (tiff != null && tiffAppend != null)
      {
        this.TiffMerge(tiff, tiffAppend, savePath);
      }
    }


    /// <summary>
    /// Saves the selected pages to a file.
    /// </summary>
    /// <param name="indexes">The 0 base indexes of the pages to save.</param>
    /// <param name="targetFile">The target file name.</param>
    private void saveTiffPagesToFile(int[] indexes, string targetFile)
    {
      try
      {
        int pageCount = this._splittedImages.Length;
        var tmpSplittedImageList = new List<System.Drawing.Image>();
        foreach (var index in indexes)
        {
          tmpSplittedImageList.Add(tmpSplittedImageList.Count == 0 ? (System.Drawing.Image)this._splittedImages[index].Clone() : this._splittedImages[index]);
        }
        mergeTiffs(tmpSplittedImageList, targetFile);
      }
      catch (Exception ex)
      {
        _log.Error(ex);
        throw ex;
      }

    }

    /// <summary>
    /// Returns the cached page objects themselves, not copies, in the order of indexes, so they
    /// become unusable once this instance is disposed. The pages must already be loaded.
    /// </summary>
    public List<Image> splitTiffPages(int[] indexes)
    {
      var retVal = new List<System.Drawing.Image>();
      try
      {
        int pageCount = this._splittedImages.Length;
        foreach (var index in indexes)
        {
          retVal.Add(this._splittedImages[index]);
        }
      }
      catch (Exception ex)
      {
        _log.Error(ex);
        throw ex;
      }
      return retVal;
    }

		#endregion Public Methods

		#region Private Methods

    /// <summary>
    /// Maps a TIFF compression tag value to a GDI+ compression parameter. 0 yields null, which
    /// makes the callers save without a compression parameter. Any unlisted value falls back to no
    /// compression.
    /// </summary>
    private static EncoderParameter getCompressionParameter(int compression)
    {
      // compression holds the value of the TIFF compression tag
      switch (compression)
      {
        case 0:
          return null;
        case 1:
          return new EncoderParameter(tifEncoderCompression, (long)EncoderValue.CompressionNone);
        case 2:
          return new EncoderParameter(tifEncoderCompression, (long)EncoderValue.CompressionRle);
        case 3:
          return new EncoderParameter(tifEncoderCompression, (long)EncoderValue.CompressionCCITT3);
        case 4:
          return new EncoderParameter(tifEncoderCompression, (long)EncoderValue.CompressionCCITT4);
        case 5:
          return new EncoderParameter(tifEncoderCompression, (long)EncoderValue.CompressionLZW);
        // PackBits has tag 32773; read as a signed 16-bit value by getCompression it arrives as
        // 32773 - 65536 = -32763.
        case -32763:
          // PackBits
          return new EncoderParameter(tifEncoderCompression, (long)EncoderValue.CompressionRle);
        default:
          return new EncoderParameter(tifEncoderCompression, (long)EncoderValue.CompressionNone);
      }
    }

    /// <summary>
    /// Returns 0 for images that are not TIFF, without reading any tag. For TIFFs it reads tag
    /// 0x103, the TIFF Compression tag, and throws ArgumentException when the tag is missing.
    /// </summary>
    private static int getCompression(Image image)
    {
      if (!image.RawFormat.Equals(ImageFormat.Tiff))
        return 0;

      try
      {
        PropertyItem item = image.GetPropertyItem(0x103);
        // Only the first two bytes are read, as a signed short, so tag values above 32767 come
        // back negative.
        var val = BitConverter.ToInt16(item.Value, 0);

        return val;
      }
      catch (ArgumentException ex)
      {
	    throw (new ArgumentException("Image does not contain a compression property", "image", ex));

		}
	}


	/// <summary>
	/// Merges the images into one multi-page file.
	/// Based on an example found on MSDN (http://support.microsoft.com/kb/313000).
	/// </summary>
	/// <param name="tifsStream">The pages to merge.</param>
	/// <param name="targetFile">The target file name.</param>
	/// <param name="compression">The TIFF compression tag value used for the first page.</param>
	public void mergeTiffs(System.Collections.Generic.List<System.Drawing.Image> tifsStream, string targetFile, int compression)
	{
      EncoderParameters tifEncoderParameters = null;

		var streamOut = new System.IO.MemoryStream();
		Image tifStream = null;

		try
		{
          tifStream = tifsStream[0];

          EncoderParameter tifEncoderParameterX = null;
          tifEncoderParameterX = getCompressionParameter(compression);

          // A multi-page output needs MultiFrame on the first Save, otherwise the following
          // SaveAdd calls could not add frames.
          if (tifsStream.Count > 1)
          {
            if (tifEncoderParameterX != null)
            {
              tifEncoderParameters = new EncoderParameters(2);
              tifEncoderParameters.Param[0] = new EncoderParameter(tifEncoderSaveFlag, (long)EncoderValue.MultiFrame);
              tifEncoderParameters.Param[1] = tifEncoderParameterX;
            }
            else
            {
              tifEncoderParameters = new EncoderParameters(1);
              tifEncoderParameters.Param[0] = new EncoderParameter(tifEncoderSaveFlag, (long)EncoderValue.MultiFrame);
            }
          }
          else
          {
            if (tifEncoderParameterX != null)
            {
              tifEncoderParameters = new EncoderParameters(1);
              tifEncoderParameters.Param[0] = tifEncoderParameterX;
            }
          }
          tifStream.Save(streamOut, tifImageCodecInfo, tifEncoderParameters);


          // Each further image becomes a new frame, and the closing Flush finishes the multi-frame
          // document before the buffer is copied out.
          if (tifsStream.Count > 1)
          {
            tifEncoderParameters.Dispose();

            if (tifEncoderParameterX != null)
            {
              tifEncoderParameters = new EncoderParameters(2);
              tifEncoderParameters.Param[0] = new EncoderParameter(tifEncoderSaveFlag, (long)EncoderValue.FrameDimensionPage);
              tifEncoderParameters.Param[1] = getCompressionParameter(this._compressionType);
            }
            else
            {
              tifEncoderParameters = new EncoderParameters(1);
              tifEncoderParameters.Param[0] = new EncoderParameter(tifEncoderSaveFlag, (long)EncoderValue.FrameDimensionPage);
            }
            for (int bilderImStreamZaehler = 1; bilderImStreamZaehler < tifsStream.Count; bilderImStreamZaehler++)
            {
              var tifStreamX = tifsStream[bilderImStreamZaehler];
              tifStream.SaveAdd(tifStreamX, tifEncoderParameters);
            }
            tifEncoderParameters.Dispose();

            tifEncoderParameters = new EncoderParameters(1);

            tifEncoderParameters.Param[0] = new EncoderParameter(tifEncoderSaveFlag, (long)EncoderValue.Flush);
            tifStream.SaveAdd(tifEncoderParameters);
          }
        }
		catch (Exception ex)
		{
          _log.Error(ex);
          throw;
		}
		finally
		{

            if (tifEncoderParameters != null)
            {
                tifEncoderParameters.Dispose();
            }
		
        }
        SYS.File.WriteAllBytes(targetFile, streamOut.ToArray());
        streamOut.Dispose();
	}


    /// <summary>
    /// Takes ownership of the first image in the list: it is disposed in the finally block whatever
    /// the outcome, while the other images stay with the caller. Compression is read from the first
    /// image and used for every page, and an empty list throws on the first access.
    /// </summary>
    public static void mergeTiffs(System.Collections.Generic.List<System.Drawing.Image> tifsStream, string targetFile)
    {
      EncoderParameters tifEncoderParameters = null;

      var streamOut = new System.IO.MemoryStream();
      Image tifStream = null;
      bool targetWriteStarted = false;

      try
      {
        tifStream = tifsStream[0];

        // The codec is chosen from this image; the other encoder objects are built once per
        // process.
        assignEncoder(tifStream);

        int compressionType = getCompression(tifStream);
        EncoderParameter tifEncoderParameterX = null;
        tifEncoderParameterX = getCompressionParameter(compressionType);

        if (tifsStream.Count > 1)
        {
          if (tifEncoderParameterX != null)
          {
            tifEncoderParameters = new EncoderParameters(2);
            tifEncoderParameters.Param[0] = new EncoderParameter(tifEncoderSaveFlag, (long)EncoderValue.MultiFrame);
            tifEncoderParameters.Param[1] = tifEncoderParameterX;
          }
          else
          {
            tifEncoderParameters = new EncoderParameters(1);
            tifEncoderParameters.Param[0] = new EncoderParameter(tifEncoderSaveFlag, (long)EncoderValue.MultiFrame);
          }
        }
        else
        {
          if (tifEncoderParameterX != null)
          {
            tifEncoderParameters = new EncoderParameters(1);
            tifEncoderParameters.Param[0] = tifEncoderParameterX;
          }
        }
        tifStream.Save(streamOut, tifImageCodecInfo, tifEncoderParameters);

        #region Add more images to the image stream
        if (tifsStream.Count > 1)
        {
          tifEncoderParameters.Dispose();

          if (tifEncoderParameterX != null)
          {
            tifEncoderParameters = new EncoderParameters(2);
            tifEncoderParameters.Param[0] = new EncoderParameter(tifEncoderSaveFlag, (long)EncoderValue.FrameDimensionPage);
            // Added pages repeat the compression of the first page so that the whole output uses
            // one scheme.
            tifEncoderParameters.Param[1] = getCompressionParameter(compressionType);
          }
          else
          {
            tifEncoderParameters = new EncoderParameters(1);
            tifEncoderParameters.Param[0] = new EncoderParameter(tifEncoderSaveFlag, (long)EncoderValue.FrameDimensionPage);
          }
          for (int bilderImStreamZaehler = 1; bilderImStreamZaehler < tifsStream.Count; bilderImStreamZaehler++)
          {
            var tifStreamX = tifsStream[bilderImStreamZaehler];
            tifStream.SaveAdd(tifStreamX, tifEncoderParameters);
          }
          tifEncoderParameters.Dispose();

          tifEncoderParameters = new EncoderParameters(1);

          tifEncoderParameters.Param[0] = new EncoderParameter(tifEncoderSaveFlag, (long)EncoderValue.Flush);
          tifStream.SaveAdd(tifEncoderParameters);
        }
        #endregion Add more images to the image stream

        // The flag is set before the write, so the catch block removes a partly written target.
        targetWriteStarted = true;
        SYS.File.WriteAllBytes(targetFile, streamOut.ToArray());

      }
      catch (Exception ex)
      {
        if (streamOut != null)
          streamOut.Dispose();

        // Deletes the target only when the failure came during the write.
        if (targetWriteStarted && SYS.File.Exists(targetFile))
          SYS.File.Delete(targetFile);
        // If WriteAllBytes fails, the catch block has already disposed the stream; the finally
        // block disposes it again, which MemoryStream allows.
        throw ex;
      }
      finally
      {
        if (streamOut != null)
          streamOut.Dispose();

        if (tifEncoderParameters != null)
        {
            tifEncoderParameters.Dispose();
        }
        if (tifStream != null)
            tifStream.Dispose();
      }
    }

		/// <summary>
		/// Splits the image into its different parts.
		/// </summary>
		/// <param name="sourceImage">Image to split.</param>
		public void splitTiffPages(System.Drawing.Image sourceImage)
		{
			try
			{
				int pageCount = this.GetPageCount(sourceImage);
				this._splittedImages = new System.Drawing.Image[pageCount];
				for (int pageIndex = 0; pageIndex < pageCount; pageIndex++)
				{
					using (Image pageImage = this.GetTiffImage(sourceImage, pageIndex))
					{
						this._splittedImages[pageIndex] = (System.Drawing.Image)pageImage.Clone();
					}
				}

			}
			catch (Exception splitException)
			{
				throw splitException;
			}
		}

        /// <summary>
        /// Returns a list of the individual pages contained within the source Tiff.
        /// </summary>
        /// <param name="sourceImage">Source Image</param>
        /// <returns></returns>
        public List<Image> splitTiffPagesList(Image sourceImage)
        {
            try
            {
                var retVal = new List<Image>();
                int pageCount = this.GetPageCount(sourceImage);
                for (int pageIndex = 0; pageIndex < pageCount; pageIndex++)
                {
                    Image pageImage = this.GetTiffImage(sourceImage, pageIndex);
                    retVal.Add((System.Drawing.Image)pageImage.Clone());
                    pageImage.Dispose();
                }
                return retVal;
            }
            catch (Exception splitException)
            {
                throw splitException;
            }
        }

		/// <summary>
		/// Loads the pages only while _splittedImages is null, so repeated calls reuse the first
		/// split. The source file is released when the using block ends, because the cached pages
		/// are independent clones.
		/// </summary>
		private void LoadFileSingleImages()
		{
			if (this._splittedImages == null)
			{
				//check file property
				if (string.IsNullOrEmpty(this._inputFile)) throw new OperationCanceledException("Set InputFile first!");
				//split images
				using (var imageToSplit = System.Drawing.Image.FromFile(this._inputFile))
				{
					try
					{
						this._compressionType = getCompression(imageToSplit);
					}
					catch
					{
						this._compressionType = 0;
					}
					this.splitTiffPages(imageToSplit);
				}
			}
		}

		/// <summary>
		/// Saves the selected pages of the input file to a file.
		/// </summary>
		/// <param name="pages">The 0 based indexes of the pages to save.</param>
		/// <param name="targetFile">The target file name.</param>
		public void SaveTiffPagesToFile(int[] pages, string targetFile)
		{
			// Loading must come first, because saveTiffPagesToFile reads the cached pages.
			this.LoadFileSingleImages();
			this.saveTiffPagesToFile(pages, targetFile);
		}

		/// <summary>
		/// Gets the number of pages of the image.
		/// </summary>
		/// <returns>The number of pages.</returns>
		public int GetPageCount()
		{
			// The first call opens and splits the input file; later calls return the cached count.
			this.LoadFileSingleImages();
			return this._splittedImages.Length;
		}

		#endregion Private Methods

		#region IDisposable Members

		/// <summary>
		/// Frees up the resources and memory.
		/// </summary>
		public void Dispose()
		{
			// Disposes every cached page, including the objects previously returned by
			// splitTiffPages(int[]).
			this._inputFile = null;
			if (this._splittedImages != null)
			{
				foreach (Image tmpImage in this._splittedImages)
				{
					tmpImage.Dispose();
				}
			}
		}

		#endregion

    public void SaveTiffPagesToFile(System.Collections.Generic.Dictionary<string, int[]> targetFiles, bool append)
    {

      // Each key is a target path and each value holds 0-based page indexes. A target that already
      // exists gets the pages appended; a missing one is created with only those pages.
      foreach (KeyValuePair<string, int[]> entry in targetFiles)
      {
        if (SYS.File.Exists(entry.Key))
        {
          AppendFile(entry.Value, entry.Key);
        }
        else
        {
          this.SaveTiffPagesToFile(entry.Value, entry.Key);
        }
      }
    }

    /// <summary>
    /// Chooses the codec on every call; tifImageCodecInfo is set only when the image is a TIFF or
    /// JPEG, and otherwise keeps its value. The other encoder objects are built once per process.
    /// </summary>
    private static void assignEncoder(Image tmpImage)
    {

      try
      {
        // All installed encoders are scanned, and the codec changes only when the image is a TIFF
        // or a JPEG; for any other format the codec chosen earlier stays in use.
        foreach (ImageCodecInfo ici in ImageCodecInfo.GetImageEncoders())
        {
          if (ici.MimeType == "image/tiff" && tmpImage.RawFormat.Equals(ImageFormat.Tiff))
          {
            tifImageCodecInfo = ici;
          }

          if (ici.MimeType == "image/jpeg" && tmpImage.RawFormat.Equals(ImageFormat.Jpeg))
          {
            tifImageCodecInfo = ici;
          }

        }
        // The codec is picked again on every call, while the encoder objects below are built only
        // once.
        if (encoderAssigned)
          return;

        tifEncoderSaveFlag = System.Drawing.Imaging.Encoder.SaveFlag;
        tifEncoderCompression = System.Drawing.Imaging.Encoder.Compression;
        tifEncoderColorDepth = System.Drawing.Imaging.Encoder.ColorDepth;

        tifEncoderParameterMultiFrame = new EncoderParameter(tifEncoderSaveFlag, (long)EncoderValue.MultiFrame);
        tifEncoderParameterFrameDimensionPage = new EncoderParameter(tifEncoderSaveFlag, (long)EncoderValue.FrameDimensionPage);
        tifEncoderParameterFlush = new EncoderParameter(tifEncoderSaveFlag, (long)EncoderValue.Flush);
        tifEncoderParameterCompression = new EncoderParameter(tifEncoderCompression, (long)EncoderValue.CompressionRle);
        tifEncoderParameterLastFrame = new EncoderParameter(tifEncoderSaveFlag, (long)EncoderValue.LastFrame);
        tifEncoderParameter24BPP = new EncoderParameter(tifEncoderColorDepth, 24L);
        tifEncoderParameter1BPP = new EncoderParameter(tifEncoderColorDepth, 8L);
        tifEncoderParametersPage1 = new EncoderParameters(1);
        tifEncoderParametersPage1.Param[0] = tifEncoderParameterMultiFrame;

        tifEncoderParametersPageX = new EncoderParameters(1);
        tifEncoderParametersPageX.Param[0] = tifEncoderParameterFrameDimensionPage;

        tifEncoderParametersPageLast = new EncoderParameters(1);
        tifEncoderParametersPageLast.Param[0] = tifEncoderParameterFlush;


        encoderAssigned = true;
      }
      catch (Exception ex)
      {
          System.Console.WriteLine(ex.Message);
        throw ex;
      }
    }

      /// <summary>
      /// Appends the selected pages of the input file to an existing file.
      /// </summary>
      /// <param name="pages">The 0 based indexes of the pages to append.</param>
      /// <param name="targetFile">The existing file the pages are appended to.</param>
      public void AppendFile(int[] pages, string targetFile)
		{
			//split images if necessary
			if (this._splittedImages == null)
			{
				// The pages are split before the argument checks, so a missing InputFile fails
				// here with OperationCanceledException.
				LoadFileSingleImages();
			}

			//check arguments
			if (string.IsNullOrEmpty(targetFile) || !SYS.File.Exists(targetFile)) throw new ArgumentException("The file does not exist", "targetFile");
			if (pages == null) throw new ArgumentNullException("pages");
			if (string.IsNullOrEmpty(this._inputFile) || !SYS.File.Exists(this._inputFile)) throw new ArgumentException("The file does not exist", "inputFile");

			//load appending file
			System.Drawing.Image firstImage = null;
			System.Drawing.Image secondImage = null;
			try
			{
				// The target is opened to be split into its pages, and the input file only to
				// check its type and compression.
				firstImage = System.Drawing.Image.FromFile(targetFile);
				secondImage = System.Drawing.Image.FromFile(this._inputFile);
			}
			catch (OutOfMemoryException ex)
			{
				throw new ArgumentException("The file is not a valid image", ex);
			}
			catch (ArgumentException ex)
			{
				throw new ArgumentException("The filepath is a URI", ex);
			}
			if (firstImage != null && secondImage != null)
			{
				//test, if both are tifs OR both are jpgs
				bool firstIsTif = false;
				// The codec chosen by assignEncoder from the input file decides which type is
				// expected.
				assignEncoder(secondImage);
				// If the input file is a TIFF the target must be a TIFF, and if it is a JPEG the
				// target must be a JPEG; otherwise InvalidOperationException is thrown.
				if (tifImageCodecInfo.MimeType == "image/tiff")
					if (firstImage.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Tiff)) firstIsTif = true; else throw new InvalidOperationException("The images are of different types");
				if (tifImageCodecInfo.MimeType == "image/jpeg")
					if (!firstImage.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Jpeg)) throw new InvalidOperationException("The images are of different types");

				int secondImageCompression = 0;
				int firstImageCompression = 0;
				if (firstIsTif)
				{
					secondImageCompression = getCompression(secondImage);
					firstImageCompression = getCompression(firstImage);
				}
				var splittedSourceTmp = this.splitTiffPagesList(firstImage);

				var splittedSource = new System.Collections.Generic.List<Image>();
                splittedSource.AddRange(splittedSourceTmp);

                // Image.FromFile keeps targetFile open, so it must be disposed before mergeTiffs
                // writes to that path.
                firstImage.Dispose();
                secondImage.Dispose();

                for (int bilderZaehler = 0; bilderZaehler < this._splittedImages.Length; bilderZaehler++)
				{
					foreach (int page in pages)
					{
						if (page == bilderZaehler)
						{
							splittedSource.Add(this._splittedImages[bilderZaehler]);
							break;
						}
					}

				}
                // The list holds clones of the target pages followed by cached input pages.
                // mergeTiffs disposes none of them, so the cached pages remain usable.
                this.mergeTiffs(splittedSource, targetFile, secondImageCompression);
            }
        }

        /// <summary>
        /// pageList holds 1-based start pages in ascending order, and each range ends just before
        /// the next start, with the last one ending at the final page. With 10 pages and {1, 4, 8}
        /// the ranges are 1-3, 4-7 and 8-10, which become indexes 0-2, 3-6 and 7-9.
        /// </summary>
        public void SplitTiffPages(List<int> pageList, string outputDirectory)
        {
          var allPages = GetPageCount();

          var indexeList = new List<List<int>>();
          for (int i = 0; i < pageList.Count; i++)
          {
            var list = new List<int>();
            var pagenumber = pageList[i];
            // For the last start, allPages + 1 makes the range run up to and including the final
            // page.
            var nextpagenumber = pageList.Count > i + 1 ? pageList[i + 1] : allPages + 1;
            for (int j = pagenumber; j < nextpagenumber; j++)
            {
              list.Add(j - 1);
            }
            indexeList.Add(list);
          }

          foreach (var item in indexeList)
          {
            var array = item.ToArray();
            // For input "scan.tif" and range 1-3 the name is "scan_1-3_.tif", since GetExtension
            // includes the dot. Two equal consecutive starts give an empty range, and Min then
            // throws InvalidOperationException.
            var outputFile = SYS.Path.Combine(outputDirectory, SYS.Path.GetFileNameWithoutExtension(this.InputFile) + "_" + (array.Min() + 1).ToString() + "-" + (array.Max() + 1).ToString() + "_" + SYS.Path.GetExtension(this.InputFile));
            this.saveTiffPagesToFile(array, outputFile);
          }
        }
  }
}
