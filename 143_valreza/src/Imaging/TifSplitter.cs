/*
 * Splits a multi-page image file into per-page images, writes chosen pages to a new file or
 * appends them to an existing one, and merges files or image pairs into one multi-page TIFF.
 * LoadFile reads a file once into the splittedImages cache, and SplitFile, AppendFile and
 * GetPageCount all work from that cache. Multi-page writes follow one GDI+ sequence: Save the
 * first image to a MemoryStream with a multi-frame flag, SaveAdd each further page, SaveAdd a
 * flush, then write the stream's bytes to disk. The codec, encoder keys and encoder parameters are
 * static fields filled by assignEncoder, so all instances share them and the codec follows the
 * last image passed in.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using Encoder = System.Drawing.Imaging.Encoder;

namespace valreza.Imaging
{
    class TifSplitter
    {

        #region variablen

        /// <summary>
        /// One cloned image per page of inputFile, filled by splitTiffPages(Image) through LoadFile
        /// and null until then. splitTiffPages(int[]) hands out these same objects, so disposing
        /// one of them also disposes it in the cache.
        /// </summary>
        private Image[] splittedImages;
        /// <summary>
        /// LoadFile and AppendFile read this path. Changing it after LoadFile has filled
        /// splittedImages does not reload the cache.
        /// </summary>
        private String inputFile;

        /// <summary>
        /// Set by assignEncoder from each image it sees: the TIFF encoder if that image is a TIFF,
        /// the JPEG encoder if it is a JPEG. Save calls with this codec fail until one of the
        /// constructors, the static mergeTiffs or AppendFile has run assignEncoder.
        /// </summary>
        private static ImageCodecInfo tifImageCodecInfo;
        private static EncoderParameter tifEncoderParameterMultiFrame;
        private static EncoderParameter tifEncoderParameterFrameDimensionPage;
        private static EncoderParameter tifEncoderParameterFlush;
        private static EncoderParameter tifEncoderParameterCompression;
        private static EncoderParameter tifEncoderParameterLastFrame;
        private static EncoderParameter tifEncoderParameter24BPP;
        private static EncoderParameter tifEncoderParameter1BPP;
        /// <summary>
        /// Ready-made one-entry parameter sets that assignEncoder builds. PageLast holds the flush
        /// flag, which each TiffMerge passes as its last SaveAdd to close the multi-frame file.
        /// </summary>
        private static EncoderParameters tifEncoderParametersPage1;
        private static EncoderParameters tifEncoderParametersPageX;
        private static EncoderParameters tifEncoderParametersPageLast;


        /// <summary>
        /// Encoder keys copied from the library's Encoder statics by assignEncoder. Every
        /// EncoderParameter in this class is built from them, so they stay null until assignEncoder
        /// has run.
        /// </summary>
        private static Encoder tifEncoderSaveFlag;
        private static Encoder tifEncoderCompression;
        private static Encoder tifEncoderColorDepth;
        /// <summary>
        /// Guards assignEncoder so the encoder parameters are built only once per process; the
        /// codec is chosen on every call.
        /// </summary>
        private static Boolean encoderAssigned = false;

        public static String tempDir;
        public static Boolean initComplete = false;
        #endregion

        #region Funktionen

        /// <summary>
        /// Counts frames along the page dimension. When the image cannot report them, the message
        /// goes to the console and the method returns -1.
        /// </summary>
        public int getPageCount(Image img)
        {
            int pageCount = -1;
            try
            {
                pageCount = img.GetFrameCount(FrameDimension.Page);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return pageCount;
        }

        /// <summary>
        /// Extracts one page as its own image. Selecting the frame sets which page the source
        /// saves, so Save in the source's raw format writes that page to the stream, and a new
        /// image is read back from it. pageNumber is zero-based along the source's first frame
        /// dimension. Returns null on any failure.
        /// </summary>
        public Image getTiffImage(Image sourceImage, int pageNumber)
        {
            MemoryStream ms = null;
            Image destImage = null;
            try
            {
                ms = new MemoryStream();

                Guid objGuid = sourceImage.FrameDimensionsList[0];
                FrameDimension objDimension = new FrameDimension(objGuid);

                // Changes the source image's active frame, and that frame stays selected after the
                // call.
                sourceImage.SelectActiveFrame(objDimension, pageNumber);
                sourceImage.Save(ms, sourceImage.RawFormat);
                // On success the stream is left open, because an image read by Image.FromStream
                // needs its stream for as long as it lives.
                destImage = Image.FromStream(ms);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                ms.Close();
            }
            return destImage;
        }

        /// <summary>
        /// Writes tiff as page one and tiffAppend as the next page into a new in-memory TIFF and
        /// returns it read back from that stream. On success both inputs are disposed, so the
        /// caller gives up ownership of them. Needs a previous assignEncoder call for the codec and
        /// encoder keys.
        /// </summary>
        public Image TiffMerge(Image tiff, Image tiffAppend)
        {
            if (tiff == null)
            {
                throw new ArgumentNullException("tiff");
            }
            if (tiffAppend == null)
            {
                throw new ArgumentNullException("tiffAppend");
            }

            int compressionTiff = 0;
            int compressionTiffAppend = 0;
            Image result = null;

            try
            {
                // A TIFF without a compression tag makes getCompression throw ArgumentException.
                // It is rethrown here with the not-a-TIFF message.
                compressionTiff = TifSplitter.getCompression(tiff);
                compressionTiffAppend = TifSplitter.getCompression(tiffAppend);
            }
            catch (ArgumentException)
            {
                throw new ArgumentException("At least one of the images is not a TIFF");
            }
            catch (NullReferenceException)
            {
                throw new ArgumentException("At least one of the images is not a TIFF");
            }

            // getCompression returns 0 for any non-TIFF image, so JPEG or PNG inputs are rejected
            // here.
            if (compressionTiff == 0 || compressionTiffAppend == 0)
            {
                throw new ArgumentException("No compression type can be determined");
            }

            EncoderParameter cp = null;
            // When the two compressions differ, both pages fall back to one fixed compression
            // value. Matching compressions are kept through getCompressionParameter.
            if (compressionTiff != compressionTiffAppend)
            {
                cp = new EncoderParameter(tifEncoderCompression, 2L);
            }
            else
            {
                cp = TifSplitter.getCompressionParameter(compressionTiff);
            }

            MemoryStream mem = new MemoryStream();
            {
                EncoderParameters eps = new EncoderParameters(2);
                eps.Param[0] = new EncoderParameter(tifEncoderSaveFlag, 18L);
                eps.Param[1] = cp;

                // tiff becomes page one of an unfinished multi-frame file in mem, and the
                // following SaveAdd calls extend the same stream.
                tiff.Save(mem, tifImageCodecInfo, eps);

                eps.Dispose();
                eps = new EncoderParameters(2);
                eps.Param[0] = new EncoderParameter(tifEncoderSaveFlag, 23L);
                // The second page gets a fresh compression parameter, chosen the same way as cp.
                eps.Param[1] = compressionTiff != compressionTiffAppend ? new EncoderParameter(tifEncoderCompression, 2L) : TifSplitter.getCompressionParameter(compressionTiff);
                tiff.SaveAdd(tiffAppend, eps);
                tiff.SaveAdd(tifEncoderParametersPageLast);

                // The Flush closes the file before it is read back. The stream stays open for the
                // life of the returned image.
                mem.Position = 0;
                result = Image.FromStream(mem);
            }

            // Reached only when every save succeeded. If a save throws, both inputs are left to
            // the caller.
            tiff.Dispose();
            tiffAppend.Dispose();
            
            return result;
        }

        #region TifMergeFile
        /// <summary>
        /// Merges whole files into destinationFileName in the order given, through the static
        /// mergeTiffs, which takes codec and compression from the first file. Image.FromFile keeps
        /// each file locked until disposal. The finally disposes every image loaded so far,
        /// including when a later file fails to load. With more than one file, an existing
        /// destination is replaced by File.WriteAllBytes. An empty array reaches mergeTiffs, where
        /// reading tifsStream[0] throws.
        /// </summary>
        public static void TiffMerge2(String[] files, String destinationFileName)
        {
            if (String.IsNullOrEmpty(destinationFileName))
            {
                throw new ArgumentNullException("tiffAppend");
            }
            // With a single file, the file is copied as it is and nothing is merged. File.Copy
            // throws if destinationFileName already exists.
            if(files.Length == 1)
            {
                File.Copy(files[0], destinationFileName);
                return;
            }
            List<Image> source = new List<Image>();

            try
            {
                foreach (String file in files)
                {
                    try
                    {
                        Image img = Image.FromFile(file);
                        source.Add(img);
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
                TifSplitter.mergeTiffs(source, destinationFileName);
            }
            finally
            {
                foreach (Image img in source)
                {
                    if(img != null)
                        img.Dispose();
                }
            }
        }
        #endregion
        /// <summary>
        /// Runs the same merge as the returning overload, but copies the finished bytes to savePath
        /// and disposes the stream. File.WriteAllBytes replaces any existing file at savePath.
        /// </summary>
        public void TiffMerge(Image tiff, Image tiffAppend, String savePath)
        {
            if (tiff == null)
            {
                throw new ArgumentNullException("tiff");
            }
            if (tiffAppend == null)
            {
                throw new ArgumentNullException("tiffAppend");
            }

            int compressionTiff = 0;
            int compressionTiffAppend = 0;

            try
            {
                compressionTiff = TifSplitter.getCompression(tiff);
                compressionTiffAppend = TifSplitter.getCompression(tiffAppend);
            }
            catch (ArgumentException)
            {
                throw new ArgumentException("At least one of the images is not a TIFF");
            }
            catch (NullReferenceException)
            {
                throw new ArgumentException("At least one of the images is not a TIFF");
            }

            if (compressionTiff == 0 || compressionTiffAppend == 0)
            {
                throw new ArgumentException("No compression type can be determined");
            }

            EncoderParameter cp = null;
            if (compressionTiff != compressionTiffAppend)
            {
                // Here, differing compressions fall back to LZW.
                cp = new EncoderParameter(tifEncoderCompression, (long)EncoderValue.CompressionLZW);
            }
            else
            {
                cp = TifSplitter.getCompressionParameter(compressionTiff);
            }

            using (MemoryStream mem = new MemoryStream())
            {


                EncoderParameters parms = new EncoderParameters(2);
                parms.Param[0] = new EncoderParameter(tifEncoderSaveFlag, (long)EncoderValue.MultiFrame);
                parms.Param[1] = cp;

                tiff.Save(mem, tifImageCodecInfo, parms);

                parms.Dispose();
                parms = new EncoderParameters(2);
                parms.Param[0] = new EncoderParameter(tifEncoderSaveFlag, (long)EncoderValue.FrameDimensionPage);
                parms.Param[1] = compressionTiff != compressionTiffAppend ? new EncoderParameter(tifEncoderCompression, (long)EncoderValue.CompressionLZW) : TifSplitter.getCompressionParameter(compressionTiff);
                tiff.SaveAdd(tiffAppend, parms);
                tiff.SaveAdd(tifEncoderParametersPageLast);

                // mem holds a complete file at this point, because the flush SaveAdd has already
                // finished it.
                File.WriteAllBytes(savePath, mem.ToArray());
            }
            tiff.Dispose();
            tiffAppend.Dispose();
        }

        /// <summary>
        /// Loads both paths and runs the same merge as the Image overloads, writing the result to
        /// savePath. Both source files stay locked by Image.FromFile until the Dispose calls at the
        /// end, so writing savePath over either input fails.
        /// </summary>
        public void TiffMerge(String tiffPath, String tiffAppendPath, String savePath)
        {
            if (String.IsNullOrEmpty(tiffPath))
            {
                throw new ArgumentNullException("tiff");
            }
            if (String.IsNullOrEmpty(tiffAppendPath))
            {
                throw new ArgumentNullException("tiffAppend");
            }

            Image tiff = null;
            Image tiffAppend = null;
            try
            {
                tiff = Image.FromFile(tiffPath);
                tiffAppend = Image.FromFile(tiffAppendPath);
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

            if (tiff != null && tiffAppend != null)
            {
                int compressionTiff = 0;
                int compressionTiffAppend = 0;

                try
                {
                    compressionTiff = TifSplitter.getCompression(tiff);
                    compressionTiffAppend = TifSplitter.getCompression(tiffAppend);
                }
                catch (ArgumentException)
                {
                    throw new ArgumentException("At least one of the images is not a TIFF");
                }
                catch (NullReferenceException)
                {
                    throw new ArgumentException("At least one of the images is not a TIFF");
                }

                if (compressionTiff == 0 || compressionTiffAppend == 0)
                {
                    throw new ArgumentException("No compression type can be determined");
                }

                EncoderParameter cp = null;
                if (compressionTiff != compressionTiffAppend)
                {
                    cp = new EncoderParameter(tifEncoderCompression, 2L);
                }
                else
                {
                    cp = TifSplitter.getCompressionParameter(compressionTiff);
                }
                using (MemoryStream mem = new MemoryStream())
                {
                    EncoderParameters eps = new EncoderParameters(2);
                    eps.Param[0] = new EncoderParameter(tifEncoderSaveFlag, 18L);
                    eps.Param[1] = cp;

                    tiff.Save(mem, tifImageCodecInfo, eps);

                    eps.Dispose();
                    eps = new EncoderParameters(2);
                    eps.Param[0] = new EncoderParameter(tifEncoderSaveFlag, 23L);
                    eps.Param[1] = compressionTiff != compressionTiffAppend ? new EncoderParameter(tifEncoderCompression, 2L) : TifSplitter.getCompressionParameter(compressionTiff);
                    tiff.SaveAdd(tiffAppend, eps);
                    tiff.SaveAdd(tifEncoderParametersPageLast);

                    File.WriteAllBytes(savePath, mem.ToArray());
                }
                tiff.Dispose();
                tiffAppend.Dispose();
            }
        }

        /// <summary>
        /// Writes the cached pages at the given zero-based indexes to targetFile, in the order
        /// listed. LoadFile must have filled splittedImages first, as SplitFile does. A duplicate
        /// index writes the same page twice, and an index outside the cache throws
        /// IndexOutOfRangeException. Example: {2,0} on a three-page file gives a two-page file with
        /// page 2 first and page 0 second.
        /// </summary>
        public void splitTiffPages(int[] indexes, string targetFile)
        {
            try
            {
                int splittedImagesPages = splittedImages.Length;

                List<Image> pages = new List<Image>();

                foreach (int index in indexes)
                {
                    // mergeTiffs disposes the first page, so it gets a copy of the cached one.
                    pages.Add(pages.Count == 0 ? (Image)splittedImages[index].Clone() : splittedImages[index]);
                }

                mergeTiffs(pages, targetFile);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Returns the cached page objects themselves, not copies. LoadFile must have run first;
        /// otherwise splittedImages is null and reading its Length throws.
        /// </summary>
        public List<Image> splitTiffPages(int[] indexes)
        {
            List<Image> pages = new List<Image>();
            try
            {
                int splittedImagesPages = splittedImages.Length;

                foreach (int index in indexes)
                {
                    pages.Add(splittedImages[index]);
                }

            }
            catch (Exception e)
            {
                throw e;
            }
            return pages;
        }

        /// <summary>
        /// Maps a code from getCompression to a compression parameter. 0 returns null, so callers
        /// leave compression out; 1 and any unlisted code give CompressionNone; 5 gives
        /// CompressionLZW; the other listed codes give fixed encoder values. getCompression reads a
        /// signed 16-bit value, so codes above 32767 arrive negative, as in the -32763 case.
        /// Example: a code of 7 falls to the default and the page is written with CompressionNone.
        /// </summary>
        private static EncoderParameter getCompressionParameter(int compression)
        {
            switch (compression)
            {
                case 0:
                    {
                        return null;
                    }
                case 1:
                    {
                        return new EncoderParameter(tifEncoderCompression, (long)EncoderValue.CompressionNone);
                    }
                case 2:
                    {
                        return new EncoderParameter(tifEncoderCompression, 5L);
                    }
                case 3:
                    {
                        return new EncoderParameter(tifEncoderCompression, 3L);
                    }
                case 4:
                    {
                        return new EncoderParameter(tifEncoderCompression, 4L);
                    }
                case 5:
                    {
                        return new EncoderParameter(tifEncoderCompression, (long)EncoderValue.CompressionLZW);
                    }
                case -32763:
                    {
                        return new EncoderParameter(tifEncoderCompression, 5L);
                    }
                default:
                    {
                        return new EncoderParameter(tifEncoderCompression, (long)EncoderValue.CompressionNone);
                    }
            }
        }

        /// <summary>
        /// Returns 0 for any non-TIFF image. For a TIFF it reads property 259, the TIFF compression
        /// tag, and converts its first two bytes with BitConverter.ToInt16. If the tag is missing,
        /// GetPropertyItem throws ArgumentException, which is rewrapped with the parameter name
        /// image.
        /// </summary>
        private static int getCompression(Image image)
        {
            if (image.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Tiff))
            {
                try
                {
                    System.Drawing.Imaging.PropertyItem propItem = image.GetPropertyItem(259);
                    int compression = BitConverter.ToInt16(propItem.Value, 0);
                    return compression;
                }
                catch (ArgumentException e)
                {
                    throw new ArgumentException("Image does not contain a compression property", "image", e);
                }
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Saves the first image with the multi-frame flag, plus compression when the compression
        /// argument maps to a parameter. It then adds each further image as a page and flushes
        /// before the bytes go to targetFile. Unlike the static overload, it neither calls
        /// assignEncoder nor disposes any image, so the codec is whatever the last assignEncoder
        /// call chose. With a single image no save flag is set, and only one Save is done.
        /// </summary>
        public void mergeTiffs(List<Image> tifsStream, String targetFile, int compression)
        {
            EncoderParameters ep = null;
            MemoryStream ms = new MemoryStream();
            Image startingImage = null;
            try
            {
                startingImage = tifsStream[0];

                EncoderParameter cp = null;
                if (compression > 0)
                {
                    cp = TifSplitter.getCompressionParameter(compression);
                }
                if (tifsStream.Count > 1)
                {
                    if (cp != null)
                    {
                        ep = new EncoderParameters(2);
                        ep.Param[0] = new EncoderParameter(tifEncoderSaveFlag, (long)EncoderValue.MultiFrame);
                        ep.Param[1] = cp;
                    }
                    else
                    {
                        ep = new EncoderParameters(1);
                        ep.Param[0] = new EncoderParameter(tifEncoderSaveFlag, (long)EncoderValue.MultiFrame);
                    }
                }
                else
                {
                    if (cp != null)
                    {
                        ep = new EncoderParameters(1);
                        ep.Param[0] = cp;
                    }
                }

                startingImage.Save(ms, tifImageCodecInfo, ep);

                if (tifsStream.Count > 1)
                {
                    ep.Dispose();

                    if (cp != null)
                    {
                        ep = new EncoderParameters(2);
                        ep.Param[0] = new EncoderParameter(tifEncoderSaveFlag, (long)EncoderValue.FrameDimensionPage);
                        // Later pages take their compression from the compressionType field that
                        // LoadFile read, not from the compression argument. In AppendFile both
                        // values come from inputFile, so they match.
                        ep.Param[1] = TifSplitter.getCompressionParameter(compressionType);
                    }
                    else
                    {
                        ep = new EncoderParameters(1);
                        ep.Param[0] = new EncoderParameter(tifEncoderSaveFlag, (long)EncoderValue.FrameDimensionPage);
                    }

                    for (int i = 1; i < tifsStream.Count; i++)
                    {
                        Image imageAdd = tifsStream[i];
                        startingImage.SaveAdd(imageAdd, ep);
                    }

                    ep.Dispose();
                    ep = new EncoderParameters(1);
                    ep.Param[0] = new EncoderParameter(tifEncoderSaveFlag, (long)EncoderValue.Flush);
                    startingImage.SaveAdd(ep);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (ep != null)
                {
                    ep.Dispose();
                }
            }

            // Reached only after the flush, so ms holds a complete file. WriteAllBytes replaces
            // targetFile, which can be the same file AppendFile read the existing pages from.
            File.WriteAllBytes(targetFile, ms.ToArray());
            ms.Dispose();
        }

        /// <summary>
        /// Uses the same save sequence as the instance overload, but takes codec and compression
        /// from the first image. assignEncoder chooses TIFF or JPEG from its format, and
        /// getCompression gives 0 for a non-TIFF, which means no compression parameter. Only the
        /// first image is owned here and disposed in the finally; the caller disposes the rest.
        /// Example: three TIFF pages with code 5 get Save with MultiFrame and LZW, two
        /// FrameDimensionPage SaveAdds, then a flush. An empty list throws at tifsStream[0].
        /// </summary>
        public static void mergeTiffs(List<Image> tifsStream, String targetFile)
        {
            EncoderParameters ep = null;
            MemoryStream ms = new MemoryStream();
            Image startingImage = null;
            bool writeStarted = false;
            try
            {
                startingImage = tifsStream[0];
                // The codec is chosen from this image.
                assignEncoder(startingImage);
                // A TIFF with no compression tag throws here, before anything is written.
                int compression  = getCompression(startingImage);
                EncoderParameter cp = getCompressionParameter(compression);
                if (tifsStream.Count > 1)
                {
                    if (cp != null)
                    {
                        ep = new EncoderParameters(2);
                        ep.Param[0] = new EncoderParameter(tifEncoderSaveFlag, (long)EncoderValue.MultiFrame);
                        ep.Param[1] = cp;
                    }
                    else
                    {
                        ep = new EncoderParameters(1);
                        ep.Param[0] = new EncoderParameter(tifEncoderSaveFlag, (long)EncoderValue.MultiFrame);
                    }
                }
                else
                {
                    if (cp != null)
                    {
                        ep = new EncoderParameters(1);
                        ep.Param[0] = cp;
                    }
                }

                startingImage.Save(ms, tifImageCodecInfo, ep);

                if (tifsStream.Count > 1)
                {
                    ep.Dispose();

                    if (cp != null)
                    {
                        ep = new EncoderParameters(2);
                        ep.Param[0] = new EncoderParameter(tifEncoderSaveFlag, (long)EncoderValue.FrameDimensionPage);
                        ep.Param[1] = TifSplitter.getCompressionParameter(compression);
                    }
                    else
                    {
                        ep = new EncoderParameters(1);
                        ep.Param[0] = new EncoderParameter(tifEncoderSaveFlag, (long)EncoderValue.FrameDimensionPage);
                    }

                    for (int i = 1; i < tifsStream.Count; i++)
                    {
                        Image imageAdd = tifsStream[i];
                        startingImage.SaveAdd(imageAdd, ep);
                    }

                    ep.Dispose();
                    ep = new EncoderParameters(1);
                    ep.Param[0] = new EncoderParameter(tifEncoderSaveFlag, (long)EncoderValue.Flush);
                    startingImage.SaveAdd(ep);
                }

                writeStarted = true;
                File.WriteAllBytes(targetFile, ms.ToArray());
            }
            catch (Exception e)
            {
                if(ms != null)
                    ms.Dispose();
                // Only a failure during the write leaves an incomplete file, which is removed. A
                // file that existed before the call is kept on earlier failures.
                if (writeStarted && File.Exists(targetFile))
                    File.Delete(targetFile);
                throw e;
            }
            finally
            {
                // ms may already have been disposed in the catch; calling Dispose on a
                // MemoryStream a second time has no effect.
                if (ms != null)
                    ms.Dispose();
                if (ep != null)
                {
                    ep.Dispose();
                }
                if (startingImage != null)
                    startingImage.Dispose();
            }
        }

        #endregion

        /// <summary>
        /// Leaves inputFile unset, so InputFile must be assigned before any call that reaches
        /// LoadFile.
        /// </summary>
        public TifSplitter()
        {

        }

        /// <summary>
        /// Opens inputFile only to choose the codec and build the encoder parameters, then releases
        /// it. Pages are not read until LoadFile runs.
        /// </summary>
        public TifSplitter(string inputFile)
        {
            this.inputFile = inputFile;
            using (Image img = Image.FromFile(inputFile))
            {
                assignEncoder(img);
            }
        }

        /// <summary>
        /// Compression code of inputFile, set by LoadFile. It is 0 when the file is not a TIFF or
        /// has no compression tag. The instance mergeTiffs uses it for every page after the first.
        /// </summary>
        int compressionType = 0;
        public String InputFile
        {
            get { return inputFile; }
            set { inputFile = value; }
        }

        /// <summary>
        /// Reads inputFile once and caches its pages; while splittedImages is set, later calls do
        /// nothing. The cache holds clones, so the source is disposed right away, which also
        /// releases the lock Image.FromFile holds on inputFile.
        /// </summary>
        private void LoadFile()
        {
            if (splittedImages == null)
            {
                using (Image sourceImage = Image.FromFile(inputFile))
                {
                    try
                    {
                        compressionType = getCompression(sourceImage);
                    }
                    catch
                    {
                        compressionType = 0;
                    }
                    splitTiffPages(sourceImage);
                }
            }
        }

        /// <summary>
        /// Loads the cache if needed, then writes the chosen pages to targetFile, replacing any
        /// file already there.
        /// </summary>
        public void SplitFile(int[] pages, String targetFile)
        {
            LoadFile();
            splitTiffPages(pages, targetFile);
        }

        /// <summary>
        /// Returns the number of cached pages, loading the file first if needed.
        /// </summary>
        public int GetPageCount()
        {
            LoadFile();
            return splittedImages.Length;
        }

        /// <summary>
        /// Disposes each cached page but leaves the array set, so a later LoadFile does not reload
        /// the file.
        /// </summary>
        public void Dispose()
        {
            if (splittedImages != null)
            {
                foreach (Image img in splittedImages)
                {
                    img.Dispose();
                }
            }
        }

        /// <summary>
        /// Sends each entry's pages of inputFile to its target path. An existing target has them
        /// appended through AppendFile; a missing one gets a new file through SplitFile. All
        /// entries read from the same cached split.
        /// </summary>
        public void SplitFile(Dictionary<String, int[]> targetFiles, bool append)
        {
            foreach (KeyValuePair<String, int[]> pair in targetFiles)
            {
                
                if (File.Exists(pair.Key))
                {
                    AppendFile(pair.Value, pair.Key);
                }
                else
                {
                    SplitFile(pair.Value, pair.Key);
                }
                
            }
        }

        /// <summary>
        /// Any exception is written to the console and rethrown, so encoderAssigned stays false and
        /// the next call rebuilds the parameters.
        /// </summary>
        private static void assignEncoder(Image tmpImage)
        {
            try
            {
                foreach (ImageCodecInfo de in ImageCodecInfo.GetImageEncoders())
                {
                    // The last matching encoder wins. The codec keeps its earlier value if the
                    // image is neither TIFF nor JPEG.
                    if (de.MimeType == "image/tiff" && tmpImage.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Tiff))
                    {
                        TifSplitter.tifImageCodecInfo = de;
                    }
                    if (de.MimeType == "image/jpeg" && tmpImage.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Jpeg))
                    {
                        TifSplitter.tifImageCodecInfo = de;
                    }
                }
                if (encoderAssigned)
                {
                    return;
                }

                TifSplitter.tifEncoderSaveFlag = Encoder.SaveFlag;
                TifSplitter.tifEncoderCompression = Encoder.Compression;
                TifSplitter.tifEncoderColorDepth = Encoder.ColorDepth;

                // All instances share these parameter objects, and later saves reuse them, so they
                // must not be disposed.
                TifSplitter.tifEncoderParameterMultiFrame = new EncoderParameter(TifSplitter.tifEncoderSaveFlag, (long)EncoderValue.MultiFrame);
                TifSplitter.tifEncoderParameterFrameDimensionPage = new EncoderParameter(TifSplitter.tifEncoderSaveFlag, (long)EncoderValue.FrameDimensionPage);
                TifSplitter.tifEncoderParameterFlush = new EncoderParameter(TifSplitter.tifEncoderSaveFlag, (long)EncoderValue.Flush);
                TifSplitter.tifEncoderParameterCompression = new EncoderParameter(TifSplitter.tifEncoderCompression, (long)EncoderValue.CompressionRle);
                TifSplitter.tifEncoderParameterLastFrame = new EncoderParameter(TifSplitter.tifEncoderSaveFlag, (long)EncoderValue.LastFrame);
                TifSplitter.tifEncoderParameter24BPP = new EncoderParameter(TifSplitter.tifEncoderColorDepth, 24L);
                TifSplitter.tifEncoderParameter1BPP = new EncoderParameter(TifSplitter.tifEncoderColorDepth, 8L);

                TifSplitter.tifEncoderParametersPage1 = new EncoderParameters(1);
                TifSplitter.tifEncoderParametersPage1.Param[0] = TifSplitter.tifEncoderParameterMultiFrame;
                TifSplitter.tifEncoderParametersPageX = new EncoderParameters(1);
                TifSplitter.tifEncoderParametersPageX.Param[0] = TifSplitter.tifEncoderParameterFrameDimensionPage;
                TifSplitter.tifEncoderParametersPageLast = new EncoderParameters(1);
                TifSplitter.tifEncoderParametersPageLast.Param[0] = TifSplitter.tifEncoderParameterFlush;

                encoderAssigned = true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Appends the chosen cached pages to the end of the existing targetFile. It splits the
        /// target's pages into clones, releases both files, and rewrites the target's pages
        /// followed by the chosen ones through the instance mergeTiffs. Chosen pages go in source
        /// order and each at most once; indexes outside the cache are skipped. Example: pages
        /// {3,0,3} from a four-page input appended to a two-page target gives target 0, target 1,
        /// input 0, input 3.
        /// </summary>
        public void AppendFile(int[] pages, String targetFile)
        {
            if (splittedImages == null)
            {
                // LoadFile runs before the argument checks, so a missing inputFile fails here with
                // Image.FromFile's exception rather than the ArgumentException below.
                LoadFile();
            }

            if (String.IsNullOrEmpty(targetFile) || !File.Exists(targetFile))
                throw new ArgumentException("The file does not exist", "targetFile");

            if (pages == null)
                throw new ArgumentNullException("pages");

            if (String.IsNullOrEmpty(inputFile) || !File.Exists(inputFile))
                throw new ArgumentException("The file does not exist", "inputFile");

            Image output = null;

            Image input = null;

            try
            {
                output = Image.FromFile(targetFile);
                input = Image.FromFile(inputFile);
            }
            catch (OutOfMemoryException e)
            {
                throw new ArgumentException("The file is not a valid image", e);
            }
            catch (ArgumentException e)
            {
                throw new ArgumentException("The filepath is a URI", e);
            }

            if (output != null && input != null)
            {
                bool multiframe = false;
                // Appending is allowed only when targetFile has the same format as inputFile, whose
                // codec assignEncoder chooses here. A TIFF target marks a multi-frame merge.
                assignEncoder(input);
                if (tifImageCodecInfo.MimeType == "image/tiff")
                    if (output.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Tiff))
                        multiframe = true;
                    else
                        throw new InvalidOperationException("The images are of different types");
                if (tifImageCodecInfo.MimeType == "image/jpeg")
                    if (!output.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Jpeg))
                        throw new InvalidOperationException("The images are of different types");

                // compression comes from inputFile and sets the compression of the merged file.
                // For JPEG it stays 0, so no compression parameter is added.
                int compression = 0;
                int compression2 = 0;
                if (multiframe)
                {
                    compression = getCompression(input);
                    compression2 = getCompression(output);
                }

                

                List<Image> splittedImage = splitTiffPagesList(output);
                List<Image> pagesToMerge = new List<Image>();
                pagesToMerge.AddRange(splittedImage);

                // Both files must be released here, because Image.FromFile keeps targetFile locked
                // and mergeTiffs overwrites it.
                output.Dispose();
                input.Dispose();

                // Walks the cache in page order and tests each page against pages, so the order of
                // pages does not matter and duplicates in it have no effect.
                for (int i = 0; i < splittedImages.Length; i++)
                {
                    foreach (int index in pages)
                    {
                        if (index == i)
                        {
                            pagesToMerge.Add(splittedImages[i]);
                            break;
                        }
                    }
                }

                // The first element is the target's own first page, so its Save starts the output
                // file.
                this.mergeTiffs(pagesToMerge, targetFile, compression);
            }

        }
        #region Private Funktionen

        /// <summary>
        /// Replaces splittedImages with one clone per page of sourceImage, disposing each temporary
        /// page from getTiffImage once it is cloned. A page count of -1 from getPageCount makes the
        /// array allocation throw, and that exception is rethrown.
        /// </summary>
        public void splitTiffPages(Image sourceImage)
        {
            try
            {
                int pageCount = getPageCount(sourceImage);
                splittedImages = new Image[pageCount];

                for (int i = 0; i < pageCount; i++)
                {
                    using (Image pageImage = getTiffImage(sourceImage, i))
                    {
                        splittedImages[i] = (Image)pageImage.Clone();
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Does the same split as splitTiffPages(Image) but returns a new list and leaves the cache
        /// untouched. AppendFile uses it to read the target file's pages, and the caller owns the
        /// returned images.
        /// </summary>
        public List<Image> splitTiffPagesList(Image sourceImage)
        {
            try
            {
                List<Image> splittedImages = new List<Image>();
                int pageCount = getPageCount(sourceImage);
                for (int i = 0; i < pageCount; i++)
                {
                    using (Image pageImage = getTiffImage(sourceImage, i))
                    {
                        splittedImages.Add((Image)pageImage.Clone());
                    }
                }
                return splittedImages;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        #endregion
        
    }
}
