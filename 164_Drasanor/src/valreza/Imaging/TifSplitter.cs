using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;


namespace valreza.Imaging
{
    /// <summary> 
    /// Split 1 Tiff file into multiple page Tiff file 
    /// </summary> 
    class TifSplitter
    {
        /// <summary>
        /// Holds the input file's compression code as set by LoadFile. It stays 0 until LoadFile
        /// runs.
        /// </summary>
        private int compressionType = 0;

        public TifSplitter()
        { }

        /// <summary>
        /// Also picks the shared codec from this file's format, and sets up the other encoder state
        /// if no earlier call has done so.
        /// </summary>
        public TifSplitter(string inputFile)
        {
            this.inputFile = inputFile;
            
            //Get image encoder
            using (Image tmpImage = Image.FromFile(inputFile))
            {
                assignEncoder(tmpImage);
            }
        }

        public string InputFile
        {
            get { return inputFile; }
            set { inputFile = value; }
        }

        /// <summary> 
        /// Gets the number of page in an image file. 
        /// </summary> 
        /// <returns></returns> 
        public int getPageCount(Image img)
        {
            // -1 is returned when the frame count cannot be read, which includes images without a
            // page dimension.
            int frameCount = -1;
            try
            {
                frameCount = img.GetFrameCount(FrameDimension.Page);
            }
            catch (Exception c)
            { Console.WriteLine(c.Message); }
            return frameCount;
        }

        /// <summary>
        /// Gets a TIFF image from a source image, from the page number.
        /// </summary>
        /// <param name="sourceImage">The source image</param>
        /// <param name="pageNumber">The page number</param>
        /// <returns>Returns an image containing only the requested image from the multiple page image.</returns>
        public Image getTiffImage(Image sourceImage, int pageNumber)
        {
            MemoryStream ms = null;
            Image returnImage = null;

            try
            {
                ms = new MemoryStream();

                // Use get dimensions
                Guid objGuid = sourceImage.FrameDimensionsList[0];
                FrameDimension objDimension = new FrameDimension(objGuid);

                //Get the requested page

                sourceImage.SelectActiveFrame(objDimension, pageNumber);
                // After SelectActiveFrame, Save writes only the active frame, so reading the
                // stream back gives a single-page image.
                sourceImage.Save(ms, sourceImage.RawFormat);

                // Read from the memory stream into an image object
                returnImage = Image.FromStream(ms);
                
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                ms.Close();
            }

            return returnImage;
        }

        /// <summary>
        /// Merges a TIFF image, with one additional image into another TIFF file
        /// </summary>
        /// <param name="tiff">The first image.</param>
        /// <param name="tiffAppend">The image to add to the first image file.</param>
        /// <returns>An image representing the stitched image.</returns>
        public Image TiffMerge(Image tiff, Image tiffAppend)
        {
            //Ensure both files are tiffs and have a compression type
            if (tiff == null)
                throw new ArgumentNullException("tiff");

            if (tiffAppend == null)
                throw new ArgumentNullException("tiffAppend");

            int comp = 0;
            int compAppend = 0;
            Image updatedTiff = null;

            try
            {
                comp = getCompression(tiff);
                compAppend = getCompression(tiffAppend);
            }
            catch (ArgumentException)
            {
                //Images are not tiffs
                throw new ArgumentException("At least one of the images is not a TIFF");
            }
            catch (NullReferenceException)
            {
                //Images are not tiffs
                throw new ArgumentException("At least one of the images is not a TIFF");
            }

            // A code of 0 comes from a non-TIFF image. Merging is refused instead of picking a
            // scheme.
            if (comp == 0 || compAppend == 0)
                throw new ArgumentException("No compression type can be determined");

            EncoderParameter p = null;
            // Files with different compressions cannot share one scheme, so both pages are written
            // with LZW. When the compressions match, the source scheme is kept.
            if (comp != compAppend)
            {
                //Compression of the tiffs do not match
                p = new EncoderParameter(tifEncoderCompression, (long)EncoderValue.CompressionLZW);
            }
            else
            {
                p = getCompressionParameter(comp);
            }

            MemoryStream ms = new MemoryStream();
            {
                EncoderParameters eps = new EncoderParameters(2);
                eps.Param[0] = new EncoderParameter(tifEncoderSaveFlag, (long)EncoderValue.MultiFrame);
                eps.Param[1] = p;

                // The first image is saved with MultiFrame before SaveAdd appends the second. Both
                // calls use the same compression setting, so the pages match.
                tiff.Save(ms, tifImageCodecInfo, eps);
                eps.Dispose();

                eps = new EncoderParameters(2);
                eps.Param[0] = new EncoderParameter(tifEncoderSaveFlag, (long)EncoderValue.FrameDimensionPage);
                eps.Param[1] = comp != compAppend ? new EncoderParameter(tifEncoderCompression, (long)EncoderValue.CompressionLZW) : getCompressionParameter(comp);

                tiff.SaveAdd(tiffAppend, eps);
                tiff.SaveAdd(tifEncoderParametersPageLast);
                // The Flush closes the file before it is read back. The stream stays open for the
                // life of the returned image.
                ms.Position = 0;
                updatedTiff = Image.FromStream(ms);
            }

            // Both inputs are disposed even though the caller passed them in. They must not be
            // used after this call returns.
            tiff.Dispose();
            tiffAppend.Dispose();

            return updatedTiff;
        }

        /// <summary>
        /// Stitches a bunch of TIFF image, file names should be stored in the files, and the resulting updated image will be stored in destinationFilename
        /// </summary>
        /// <param name="files">The first image to be attached to, and the resulting updated, stitched image.</param>
        /// <param name="destinationFileName">The path to store the resulting stitched image.</param>
        public static void TiffMerge2(string[] files, string destinationFileName)
        {
            if (string.IsNullOrEmpty(destinationFileName))
                throw new ArgumentNullException("tiffAppend");

            // one file, copy it
            if (files.Length == 1)
            {
                File.Copy(files[0], destinationFileName);
                return;
            }

            var images = new List<Image>();

            try
            {
                foreach (var file in files)
                { 
                    try
                    {
                        var image = Image.FromFile(file);
                        images.Add(image);
                    }
                    catch (OutOfMemoryException e)
                    {
                        throw new ArgumentException("The file does not contain a valid image", e);
                    }
                    catch (FileNotFoundException e)
                    {
                        throw new ArgumentException("The file does not exist", e);
                    }
                    catch (ArgumentException e)
                    {
                        throw new ArgumentException("The path is a URI", e);
                    }
                }    

                mergeTiffs(images, destinationFileName);
            }
            finally
            {
                // Every image that loaded is disposed, even when a later file or the merge throws.
                foreach (var image in images)            
                {
                    if (image != null)
                        image.Dispose();
                }      
            }
        }

        /// <summary>
        /// Merges a TIFF image, with one additional image into another TIFF file, and then stores the file.
        /// </summary>
        /// <param name="tiff">The first image.</param>
        /// <param name="tiffAppend">The image to be attached to the first image.</param>
        /// <param name="savePath">The path to store the resulting updated, stitched image.</param>
        public void TiffMerge(Image tiff, Image tiffAppend, string savePath)
        {
            //Ensure both files are tiffs and have a compression type
            if (tiff == null)
                throw new ArgumentNullException("tiff");

            if (tiffAppend == null)
                throw new ArgumentNullException("tiffAppend");

            int comp = 0;
            int compAppend = 0;

            try
            {
                comp = getCompression(tiff);
                compAppend = getCompression(tiffAppend);
            }
            catch (ArgumentException)
            {
                //Images are not tiffs
                throw new ArgumentException("At least one of the images is not a TIFF");
            }
            catch (NullReferenceException)
            {
                //Images are not tiffs
                throw new ArgumentException("At least one of the images is not a TIFF");
            }

            if (comp == 0 || compAppend == 0)
                throw new ArgumentException("No compression type can be determined");

            EncoderParameter p = null;
            if (comp != compAppend)
            {
                //Compression of the tiffs do not match
                p = new EncoderParameter(tifEncoderCompression, (long)EncoderValue.CompressionLZW);
            }
            else
            {
                p = getCompressionParameter(comp);
            }

            using (MemoryStream ms = new MemoryStream())
            {
                EncoderParameters eps = new EncoderParameters(2);
                eps.Param[0] = new EncoderParameter(tifEncoderSaveFlag, (long)EncoderValue.MultiFrame);
                eps.Param[1] = p;

                tiff.Save(ms, tifImageCodecInfo, eps);
                eps.Dispose();

                eps = new EncoderParameters(2);
                eps.Param[0] = new EncoderParameter(tifEncoderSaveFlag, (long)EncoderValue.FrameDimensionPage);
                eps.Param[1] = comp != compAppend ? new EncoderParameter(tifEncoderCompression, (long)EncoderValue.CompressionLZW) : getCompressionParameter(comp);

                tiff.SaveAdd(tiffAppend, eps);
                tiff.SaveAdd(tifEncoderParametersPageLast);

                File.WriteAllBytes(savePath, ms.ToArray());
            }

            // The caller's images are disposed here. savePath is overwritten if it exists.
            tiff.Dispose();
            tiffAppend.Dispose();
        }

        /// <summary>
        /// Merges a TIFF image, with one additional image into another TIFF file, and then stores the resulting file.
        /// </summary>
        /// <param name="tiffPath">The path to the first image.</param>
        /// <param name="tiffAppendPath">The path to the image to be appended to the first image.</param>
        /// <param name="savePath">The path to store the resulting stitched image.</param>
        public void TiffMerge(string tiffPath, string tiffAppendPath, string savePath)
        {

            if (string.IsNullOrEmpty(tiffPath))
                throw new ArgumentNullException("tiff");

            if (string.IsNullOrEmpty(tiffAppendPath))
                throw new ArgumentNullException("tiffAppend");

            Image tiffImage = null;
            Image tiffAppendImage = null;

            try
            {
                // If the second load throws, the first image has already been opened and is not
                // disposed by this method.
                tiffImage = Image.FromFile(tiffPath);
                tiffAppendImage = Image.FromFile(tiffAppendPath);
            }
            catch (OutOfMemoryException e)
            {
                throw new ArgumentException("The file does not contain a valid image", e);
            }
            catch (FileNotFoundException e)
            {
                throw new ArgumentException("The file does not exist", e);
            }
            catch (ArgumentException e)
            {
                throw new ArgumentException("The path is a URI", e);
            }

            if (tiffImage != null && tiffAppendImage != null)
            {
                int comp = 0;
                int compAppend = 0;

                try
                {
                    comp = getCompression(tiffImage);
                    compAppend = getCompression(tiffAppendImage);
                }
                catch (ArgumentException)
                {
                    //Images are not tiffs
                    throw new ArgumentException("At least one of the images is not a TIFF");
                }
                catch (NullReferenceException)
                {
                    //Images are not tiffs
                    throw new ArgumentException("At least one of the images is not a TIFF");
                }

                if (comp == 0 || compAppend == 0)
                    throw new ArgumentException("No compression type can be determined");

                EncoderParameter p = null;
                if (comp != compAppend)
                {
                    //Compression of the tiffs do not match
                    p = new EncoderParameter(tifEncoderCompression, (long)EncoderValue.CompressionLZW);
                }
                else
                {
                    p = getCompressionParameter(comp);
                }

                using (MemoryStream ms = new MemoryStream())
                {
                    EncoderParameters eps = new EncoderParameters(2);
                    eps.Param[0] = new EncoderParameter(tifEncoderSaveFlag, (long)EncoderValue.MultiFrame);
                    eps.Param[1] = p;

                    // Use the save encoder
                    tiffImage.Save(ms, tifImageCodecInfo, eps);
                    eps.Dispose();

                    eps = new EncoderParameters(2);
                    eps.Param[0] = new EncoderParameter(tifEncoderSaveFlag, (long)EncoderValue.FrameDimensionPage);
                    eps.Param[1] = comp != compAppend ? new EncoderParameter(tifEncoderCompression, (long)EncoderValue.CompressionLZW) : getCompressionParameter(comp);

                    // Save the bitmap as a TIFF file with correct settings.
                    tiffImage.SaveAdd(tiffAppendImage, eps);
                    tiffImage.SaveAdd(tifEncoderParametersPageLast);

                    File.WriteAllBytes(savePath, ms.ToArray());
                }

                // Release the images

                tiffImage.Dispose();
                tiffAppendImage.Dispose();
                
            }
        }

        /// <summary>
        /// Splits selected pages out of a multipage tiff into a target file.
        /// </summary>
        /// <param name="indexes">The index numbers, of the pages, that should be stored in the new file.</param>
        /// <param name="targetFile">The new file.</param>
        public void splitTiffPages(int[] indexes, string targetFile)
        {
            try
            {
                int tifpages = splittedImages.Length; // Number of Tiff page/frame

                List<Image> selPages = new List<Image>();
                foreach (int i in indexes)
                {
                    // Indexes are zero-based positions into the pages loaded by LoadFile. An index
                    // outside 0 to page count minus 1 throws, and a duplicate index adds that page
                    // twice. mergeTiffs disposes the first page, so it gets a copy.
                    selPages.Add(selPages.Count == 0 ? (Image)splittedImages[i].Clone() : splittedImages[i]);
                }

                mergeTiffs(selPages, targetFile);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Splits selected pages out of a multipage tiff and returns the pages as a List<Image>.
        /// </summary>
        /// <param name="indexes">The index numbers, of the pages, that should be returned.</param>
        public List<Image> splitTiffPages(int[] indexes)
        {
            List<Image> selPages = new List<Image>();
            
            try
            {
                int tifpages = splittedImages.Length; // Number of Tiff page/frame

                foreach (int i in indexes)
                {
                    // The returned list holds the same Image objects as splittedImages. Disposing
                    // them, or calling Dispose on this instance, affects both.
                    selPages.Add(splittedImages[i]);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return selPages;
        }

        /// <summary>
        /// Maps a TIFF compression code to a GDI+ encoder parameter. Code 0 gives null, which means
        /// no compression parameter is passed. Any code not listed falls back to no compression.
        /// </summary>
        private static EncoderParameter getCompressionParameter(int compression)
        {
            switch (compression)
            {
                case 0:
                    return null;

                // uncompressed
                case 1:
                    return new EncoderParameter(tifEncoderCompression, (long)EncoderValue.CompressionNone);

                // modified Huffman run length
                case 2:
                    return new EncoderParameter(tifEncoderCompression, (long)EncoderValue.CompressionRle);

                case 3:
                    return new EncoderParameter(tifEncoderCompression, (long)EncoderValue.CompressionCCITT3);

                case 4:
                    return new EncoderParameter(tifEncoderCompression, (long)EncoderValue.CompressionCCITT4);

                case 5:
                    return new EncoderParameter(tifEncoderCompression, (long)EncoderValue.CompressionLZW);

                // PackBits, read as a signed 16 bit value
                case -32763:
                    return new EncoderParameter(tifEncoderCompression, (long)EncoderValue.CompressionRle);

                default:
                    return new EncoderParameter(tifEncoderCompression, (long)EncoderValue.CompressionNone);

            }
        }

        private static int getCompression(Image image)
        {
            //Ensure that the image is a Tiff
            if (!image.RawFormat.Equals(ImageFormat.Tiff))
                return 0;

            try
            {
                PropertyItem propItem = image.GetPropertyItem(259);
                // Tag 259 is the TIFF Compression tag. Its first two bytes are read as a signed
                // 16-bit value, so codes above 32767 come out negative. For example, PackBits is
                // 32773, which is read as 32773 - 65536 = -32763.
                int compressionType = BitConverter.ToInt16(propItem.Value, 0);
                return compressionType;
            }
            catch (ArgumentException ex)
            {
                //Image doesn't have a 259 (compression) property
                throw new ArgumentException("Image does not contain a compression property", "image", ex);
            }
        }

        /// <summary>
        /// Takes a List<Image> consisting of images that should be merged, and stores them in targetFile.
        /// </summary>
        /// <param name="tifsStream">The images, stored as one multipage tif in the returned List<Image></param>
        /// <param name="targetFile">The path to the new file.</param>
        /// <param name="compression">The compression used to store the new file.</param>
        public void mergeTiffs(List<Image> tifsStream, string targetFile, int compression)
        {
            EncoderParameters encoderParams = null;

            MemoryStream ms = new MemoryStream();

            Image multipage = null; // Destination Tif

            try
            {
                multipage = tifsStream[0];

                EncoderParameter encodeParam = null;
                // Only positive codes are mapped. PackBits arrives as -32763, so it gets no
                // compression parameter here and the encoder default applies.
                if (compression > 0)
                    encodeParam = getCompressionParameter(compression);

                // With more than one page, the first Save must carry MultiFrame so that SaveAdd
                // can append frames afterwards. A single page is written by one plain Save, with
                // the compression parameter if there is one, or with null parameters.
                if (tifsStream.Count > 1)
                {
                    if (encodeParam != null)
                    {
                        encoderParams = new EncoderParameters(2);
                        encoderParams.Param[0] = new EncoderParameter(tifEncoderSaveFlag, (long)EncoderValue.MultiFrame);
                        encoderParams.Param[1] = encodeParam;
                        
                    }
                    else
                    {
                        encoderParams = new EncoderParameters(1);
                        encoderParams.Param[0] = new EncoderParameter(tifEncoderSaveFlag, (long)EncoderValue.MultiFrame);
                        
                    }
                }
                else
                {
                    if (encodeParam != null)
                    {
                        encoderParams = new EncoderParameters(1);
                        encoderParams.Param[0] = encodeParam;
                    }
                }

                multipage.Save(ms, tifImageCodecInfo, encoderParams);

                // The first Save above has to come before any SaveAdd. Frames are appended in list
                // order, so list index 0 becomes page 1.
                if (tifsStream.Count > 1)
                {
                    encoderParams.Dispose();

                    if (encodeParam != null)
                    {
                        encoderParams = new EncoderParameters(2);
                        encoderParams.Param[0] = new EncoderParameter(tifEncoderSaveFlag, (long)EncoderValue.FrameDimensionPage);
                        // Appended pages take their compression from the instance field
                        // compressionType, which is set by LoadFile. The compression argument does
                        // not apply to them. The first page alone uses the argument.
                        encoderParams.Param[1] = getCompressionParameter(compressionType);
                    }
                    else
                    {
                        encoderParams = new EncoderParameters(1);
                        encoderParams.Param[0] = new EncoderParameter(tifEncoderSaveFlag, (long)EncoderValue.FrameDimensionPage);
                    }

                    for (int iFrame = 1; iFrame < tifsStream.Count; iFrame++)
                    {
                        Image tmpImage = tifsStream[iFrame];
                        multipage.SaveAdd(tmpImage, encoderParams);
                    }

                    encoderParams.Dispose();
                    encoderParams = new EncoderParameters(1);
                    encoderParams.Param[0] = new EncoderParameter(tifEncoderSaveFlag, (long)EncoderValue.Flush);
                    // Flush finishes the multiframe file in the stream. It must run before the
                    // stream bytes are written out.
                    multipage.SaveAdd(encoderParams);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (encoderParams != null)
                {
                    encoderParams.Dispose();
                }

            }

            // The file is only written after the whole image is built in memory. An exception
            // before this point leaves the target untouched.
            File.WriteAllBytes(targetFile, ms.ToArray());
            ms.Dispose();
        }

        /// <summary>
        /// Takes a List<Image> consisting of images that should be merged, and stores them in targetFile.
        /// </summary>
        /// <param name="tifsStream">The images, stored as one multipage tif in the returned List<Image></param>
        /// <param name="targetFile">The path to the new file.</param>
        public static void mergeTiffs(List<Image> tifsStream, string targetFile)
        {
            EncoderParameters encoderParams = null;

            MemoryStream ms = new MemoryStream();

            Image multipage = null; // Destination Tif
            bool writeStarted = false;

            try
            {
                multipage = tifsStream[0];
                // The codec is chosen from the first image's format.
                assignEncoder(multipage);

                // Pages after the first reuse the first image's compression. If the first image is
                // not a TIFF, the code is 0 and no compression parameter is used.
                var compression = getCompression(multipage);
                EncoderParameter encodeParam = getCompressionParameter(compression);

                if (tifsStream.Count > 1)
                {
                    if (encodeParam != null)
                    {
                        encoderParams = new EncoderParameters(2);
                        encoderParams.Param[0] = new EncoderParameter(tifEncoderSaveFlag, (long)EncoderValue.MultiFrame);
                        encoderParams.Param[1] = encodeParam;
                        
                    }
                    else
                    {
                        encoderParams = new EncoderParameters(1);
                        encoderParams.Param[0] = new EncoderParameter(tifEncoderSaveFlag, (long)EncoderValue.MultiFrame);
                        
                    }
                }
                else
                {
                    if (encodeParam != null)
                    {
                        encoderParams = new EncoderParameters(1);
                        encoderParams.Param[0] = encodeParam;
                    }
                }

                multipage.Save(ms, tifImageCodecInfo, encoderParams);

                if (tifsStream.Count > 1)
                {
                    encoderParams.Dispose();

                    if (encodeParam != null)
                    {
                        encoderParams = new EncoderParameters(2);
                        encoderParams.Param[0] = new EncoderParameter(tifEncoderSaveFlag, (long)EncoderValue.FrameDimensionPage);
                        encoderParams.Param[1] = getCompressionParameter(compression);
                    }
                    else
                    {
                        encoderParams = new EncoderParameters(1);
                        encoderParams.Param[0] = new EncoderParameter(tifEncoderSaveFlag, (long)EncoderValue.FrameDimensionPage);
                    }

                    for (int iFrame = 1; iFrame < tifsStream.Count; iFrame++)
                    {
                        Image tmpImage = tifsStream[iFrame];
                        multipage.SaveAdd(tmpImage, encoderParams);
                    }

                    encoderParams.Dispose();
                    encoderParams = new EncoderParameters(1);
                    encoderParams.Param[0] = new EncoderParameter(tifEncoderSaveFlag, (long)EncoderValue.Flush);
                    multipage.SaveAdd(encoderParams);
                }

                writeStarted = true;
                File.WriteAllBytes(targetFile, ms.ToArray());
            }
            catch (Exception e)
            {
                if (ms != null)
                    ms.Dispose();

                // Only a failure during the write deletes the target. A file that existed before
                // the call is kept when the failure comes earlier.
                if (writeStarted && File.Exists(targetFile))
                    File.Delete(targetFile);

                throw e;
            }
            finally
            {
                if (ms != null)
                    ms.Dispose();

                if (encoderParams != null)
                {
                    encoderParams.Dispose();
                }

                // The first image of the list is disposed here. Callers must not use tifsStream[0]
                // afterwards.
                if(multipage != null)
                    multipage.Dispose();
            }
        }

        /// <summary> 
        /// Splits a multiple page TIFF image into single pages 
        /// Saves each tif page into seperate image 
        /// </summary> 
        /// <param name="sourceImage"></param> 
        public void splitTiffPages(Image sourceImage)
        {
            try
            {
                int pgCount = getPageCount(sourceImage); // Tiff Pages
                // A page count of -1 makes the array size negative, and the array creation throws.
                splittedImages = new Image[pgCount];

                for (int i = 0; i < pgCount; i++)
                {

                    Image split = getTiffImage(sourceImage, i);
                    // The clone is kept and the image that was read from the memory stream is
                    // disposed. The stored page therefore stays usable after this loop.
                    splittedImages[i] = (Image)split.Clone();
                    split.Dispose();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary> 
        /// Splits a multiple page TIFF image into single pages 
        /// Saves pages into a List<Image> 
        /// </summary> 
        /// <param name="sourceImage"></param> 
        public List<Image> splitTiffPagesList(Image sourceImage)
        {
            try
            {
                List<Image> returnList = new List<Image>();
                int pgCount = getPageCount(sourceImage); // Tiff Pages

                for (int i = 0; i < pgCount; i++)
                {
                    Image split = getTiffImage(sourceImage, i);
                    // Each entry is a clone. The caller owns these images and must dispose them.
                    returnList.Add((Image)split.Clone());
                    split.Dispose();
                }

                return returnList;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        private string inputFile;
        private Image[] splittedImages;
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

        private static bool encoderAssigned = false;

        public static string tempDir = null;
        public static bool initComplete = false;

        /// <summary>
        /// Picks the shared codec from the image's format on every call, and sets up the other
        /// static encoder state once per process. Every instance depends on it.
        /// </summary>
        private static void assignEncoder(Image tmpImage)
        {
            try
            {
                foreach (ImageCodecInfo ici in ImageCodecInfo.GetImageEncoders())
                {
                    // The TIFF codec is chosen only for a TIFF image, and the JPEG codec only for
                    // a JPEG image. Any other format leaves tifImageCodecInfo unchanged.
                    if (ici.MimeType == "image/tiff" && tmpImage.RawFormat.Equals(ImageFormat.Tiff))
                    {
                        TifSplitter.tifImageCodecInfo = ici;
                    }
                    if (ici.MimeType == "image/jpeg" && tmpImage.RawFormat.Equals(ImageFormat.Jpeg))
                    {
                        TifSplitter.tifImageCodecInfo = ici;
                    }
                }
                if (TifSplitter.encoderAssigned)
                    return;

                //Encoder.Save is a generic parameter used by all encoders
                TifSplitter.tifEncoderSaveFlag = Encoder.SaveFlag;

                //Used in tif, compression TIFF specific
                TifSplitter.tifEncoderCompression = Encoder.Compression;

                //Used in tif, colordepth TIFF specific
                TifSplitter.tifEncoderColorDepth = Encoder.ColorDepth;

                /* A specific value for EncoderParameter
                 * This determines what the encoder is needed for
                 * as well as its intended use. This is used once the Save method is called.
                 */
                TifSplitter.tifEncoderParameterMultiFrame = new EncoderParameter(TifSplitter.tifEncoderSaveFlag, (long)EncoderValue.MultiFrame);
                TifSplitter.tifEncoderParameterFrameDimensionPage = new EncoderParameter(TifSplitter.tifEncoderSaveFlag, (long)EncoderValue.FrameDimensionPage);
                TifSplitter.tifEncoderParameterFlush = new EncoderParameter(TifSplitter.tifEncoderSaveFlag, (long)EncoderValue.Flush);
                TifSplitter.tifEncoderParameterCompression = new EncoderParameter(TifSplitter.tifEncoderCompression, (long)EncoderValue.CompressionRle);
                TifSplitter.tifEncoderParameterLastFrame = new EncoderParameter(TifSplitter.tifEncoderSaveFlag, (long)EncoderValue.LastFrame);
                TifSplitter.tifEncoderParameter24BPP = new EncoderParameter(TifSplitter.tifEncoderColorDepth, 24L);
                TifSplitter.tifEncoderParameter1BPP = new EncoderParameter(TifSplitter.tifEncoderColorDepth, 8L);

                /* EncoderParameters class
                 * Is a class that is used for storing a value for each encoder value.
                 */
                TifSplitter.tifEncoderParametersPage1 = new EncoderParameters(1);
                TifSplitter.tifEncoderParametersPage1.Param[0] = TifSplitter.tifEncoderParameterMultiFrame;
                TifSplitter.tifEncoderParametersPageX = new EncoderParameters(1);
                TifSplitter.tifEncoderParametersPageX.Param[0] = TifSplitter.tifEncoderParameterFrameDimensionPage;
                TifSplitter.tifEncoderParametersPageLast = new EncoderParameters(1);
                TifSplitter.tifEncoderParametersPageLast.Param[0] = TifSplitter.tifEncoderParameterFlush;
                // The flag is set last. A throw before it means the next call starts the setup
                // again.
                TifSplitter.encoderAssigned = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }

        /// <summary> 
        /// Append specific page of current instance to a selected Tiff File
        /// </summary> 
        public void AppendFile(int[] pages, string targetFile)
        {
            // Pages of the input file are loaded on first use and kept for the life of the
            // instance.
            if (splittedImages == null)
            {
                LoadFile();
            } 
            
            // The target must already exist, because its pages come first in the rewritten file.
            if (string.IsNullOrEmpty(targetFile) || !File.Exists(targetFile))
                throw new ArgumentException("The file does not exist", "targetFile");

            if (pages == null)
                throw new ArgumentNullException("pages");

            if (string.IsNullOrEmpty(this.inputFile) || !File.Exists(this.inputFile))
                throw new ArgumentException("The file does not exist", "inputFile");

            Image sourceImageTmp = null;
            Image importingImageTmp = null;

            try
            {
                sourceImageTmp = Image.FromFile(targetFile);
                importingImageTmp = Image.FromFile(this.inputFile);
            }
            catch (OutOfMemoryException e)
            {
                throw new ArgumentException("The file is not a valid image", e);
            }
            catch (ArgumentException e)
            {
                throw new ArgumentException("The filepath is a URI", e);
            }

            if (sourceImageTmp != null && importingImageTmp != null)
            {
                bool isTif = false;
                
                //Determine file type from the codec of the import file
                assignEncoder(importingImageTmp);
                if (tifImageCodecInfo.MimeType == "image/tiff")
                    if (sourceImageTmp.RawFormat.Equals(ImageFormat.Tiff))
                        isTif = true;
                    else
                        throw new InvalidOperationException("The images are of different types");
                    
                if (tifImageCodecInfo.MimeType == "image/jpeg")
                    if (!sourceImageTmp.RawFormat.Equals(ImageFormat.Jpeg))
                        throw new InvalidOperationException("The images are of different types");
                
                int comp = 0;
                int compAppend = 0;

                if (isTif)
                {
                    // comp comes from the imported file and is passed to mergeTiffs for the first
                    // page. For a JPEG pair it stays 0, so no compression parameter is used.
                    comp = getCompression(importingImageTmp);
                    compAppend = getCompression(sourceImageTmp);
                }
                
                List<Image> sourceImagePages = new List<Image>();
                sourceImagePages = splitTiffPagesList(sourceImageTmp);
                
                //Start merge process now each image is in a list
                List<Image> tifsStream = new List<Image>();
                
                //1. Add original tiff
                tifsStream.AddRange(sourceImagePages);

                //Dispose of original streams as they are not needed anymore
                sourceImageTmp.Dispose();
                importingImageTmp.Dispose();
                //2. Add the selected pages of the import file
                for(int i = 0; i < splittedImages.Length; i++)
                {
                    foreach (int x in pages)
                    {
                        if (x == i)
                        {
                            tifsStream.Add(splittedImages[i]);
                            break;
                        }
                    }
                }

                //3. Use internal mergeTiffs to merge the images
                mergeTiffs(tifsStream, targetFile, comp);
                
            }
        }

        private void LoadFile()
        {
            // Splitting happens only once per instance. Later calls reuse the pages already
            // loaded.
            if (splittedImages == null)
            {
                using (Image sourceImageTmp = Image.FromFile(this.inputFile))
                    {
                        try
                        {
                            // A file without a readable compression tag is treated as code 0.
                            // Appended pages then get no compression parameter.
                            compressionType = getCompression(sourceImageTmp);
                        }
                        catch
                        {
                            compressionType = 0; //uncompressed
                        }
                        splitTiffPages(sourceImageTmp);
                    }
            }
        }

        public void SplitFile(int[] pages, string targetFile)
        {
            LoadFile();
            splitTiffPages(pages, targetFile);
        }

        public int GetPageCount()
        {
            LoadFile();
            return splittedImages.Length;
        }

        /// <summary>
        /// This releases only the cached pages. Lists returned by splitTiffPages share these
        /// objects.
        /// </summary>
        public void Dispose()
        {
            if (splittedImages != null)
                foreach (Image img in splittedImages)
                    img.Dispose();
        }

        /// <summary>
        /// Each key is a target path. An existing file gets the pages appended, and a missing one
        /// is created with just those pages.
        /// </summary>
        public void SplitFile(Dictionary<string, int[]> targetFiles, bool append)
        {
            foreach (var targetFile in targetFiles)
            {
                if (File.Exists(targetFile.Key))
                {
                    AppendFile(targetFile.Value, targetFile.Key);
                } else 
                    SplitFile(targetFile.Value, targetFile.Key);
            }
        }
    }
}
