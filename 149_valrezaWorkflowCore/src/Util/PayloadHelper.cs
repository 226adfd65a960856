/*
 * Turns objects into compressed byte arrays and back, with the engine chosen per call or taken
 * from a process-wide default. Both directions switch on CompressionEngine, time the work with a
 * Stopwatch and report it through WriteToLogger using the duration thresholds below. Bytes must be
 * read with the engine they were written with; the one-argument overloads both use GetDefault,
 * which lazily picks QuickLZ unless SetDefault changed it.
 * CompressedBytesToObjectWithCompressionTest tries other engines when the expected one fails, and
 * failures otherwise come back as null.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization.Formatters.Binary;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Serialization;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Tools;
using valreza.Workflow.Core.Util.Compression;

namespace valreza.Workflow.Core.Util
{
    public static class PayloadHelper
    {
        /// <summary>
        /// Duration thresholds handed to WriteToLogger for fatal, error, warn and info: 60 000, 5
        /// 000, 1 000 and 500 ms.
        /// </summary>
        private const int MillisecondsForFatal = 1*60*1000;
        private const int MillisecondsForError = 5*1000;
        private const int MillisecondsForWarn = 1*1000;
        private const int MillisecondsForInfo = (int)(0.5*1000);
        private static readonly ILog _log = LogManager.GetLogger(typeof (PayloadHelper));
        //4 Default CompressionStream
        private static CompressionEngine _defaultCompressionEngine = CompressionEngine.Unknown;

        //Compression

        public static byte[] ObjectToCompressedBytes(this object obj)
        {
            CompressionEngine compressionType = GetDefault();
            return ObjectToCompressedBytes(obj, compressionType);
        }

        public static byte[] ObjectToCompressedBytes(this object obj, CompressionEngine compressionType)
        {
            // A null object gives null without logging, as a failure below also does, so callers
            // cannot tell the two apart.
            if (obj == null)
                return null;

            byte[] compressedBytes;
            try
            {
                Stopwatch stopwatch = new Stopwatch();
                stopwatch.Start();
                switch (compressionType)
                {
                    case CompressionEngine.QuickLZ:
                        compressedBytes = QuickLZBinarySerializer.ZipObject(obj);
                        break;
                    case CompressionEngine.Ionic:
                        compressedBytes = ZipExtensions.ZipObject(obj);
                        break;
                    case CompressionEngine.GZipStream:
                        compressedBytes = obj.ToZipByteArray();
                        break;
                    case CompressionEngine.BZip2:
                        // BZip2 serializes first, then compresses into memory. The true argument
                        // keeps the MemoryStream open, and the BZip2 stream is disposed before
                        // ToArray so all compressed data is flushed into it.
                        using (var output = new System.IO.MemoryStream())
                        {
                            var serialized = BinarySerializer.Serialize(obj);
                            using (var bzip2 = new Ionic.BZip2.BZip2OutputStream(output, true))
                            {
                                bzip2.Write(serialized, 0, serialized.Length);
                            }
                            compressedBytes = output.ToArray();
                        }
                        break;
                    case CompressionEngine.None:
                        compressedBytes = BinarySerializer.Serialize(obj);
                        break;
                    default:
                        // Any other value, Unknown included, throws here and ends as a logged null
                        // below.
                        throw new ArgumentOutOfRangeException("compressionType");
                }

                stopwatch.Stop();

                // The logged size is that of the output bytes, after compression.
                string sizeFormatted = ByteToHumanReadableSize.ConvertByteLengthToHumanReadableSize(compressedBytes.Length);
                stopwatch.WriteToLogger(_log, "ObjectToCompressedBytes with " + compressionType.ToString() + " for " + sizeFormatted, MillisecondsForFatal, MillisecondsForError, MillisecondsForWarn, MillisecondsForInfo);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                compressedBytes = null;
            }
            return compressedBytes;
        }

        public static object CompressedBytesToObject(this byte[] compressed)
        {
            CompressionEngine compressionType = GetDefault();
            return CompressedBytesToObject(compressed, compressionType);
        }

        /// <summary>
        /// If uncompression with expected CompressionEngine is not possible, test other CompressionEngine to uncompress it.
        /// This function is used for debugging
        /// </summary>
        /// <param name="compressedBytes"></param>
        /// <param name="expectedCompressionEngine"></param>
        /// <param name="throwEx"></param>
        /// <returns></returns>
        public static object CompressedBytesToObjectWithCompressionTest(this byte[] compressedBytes, CompressionEngine expectedCompressionEngine, bool throwEx = false)
        {
            if (compressedBytes == null || compressedBytes.Length == 0) return null;

            object obj = null;
            try
            {
                // throwEx is true so a failure reaches the catch below and starts the fallback.
                obj = CompressedBytesToObject(compressedBytes, expectedCompressionEngine, true);
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("Error at ExpectedCompressionEngine: {0} -> {1}", expectedCompressionEngine, ex);

                // Fallback order is GZipStream, None, QuickLZ, Ionic, skipping the expected
                // engine; BZip2 is not tried. The first engine that deserializes wins and is
                // logged as an error with the stack trace.
                CompressionEngine[] otherCompressionEngines = new CompressionEngine[] { CompressionEngine.GZipStream, CompressionEngine.None, CompressionEngine.QuickLZ, CompressionEngine.Ionic };
                foreach (var currentCompressionEngine in otherCompressionEngines)
                {
                    if (currentCompressionEngine == expectedCompressionEngine)
                        continue;

                    try
                    {
                        obj = CompressedBytesToObject(compressedBytes, currentCompressionEngine, true);
                        _log.ErrorFormat("Found: '{0}' instead of ExpectedCompressionEngine: '{1}' ({2})", currentCompressionEngine, expectedCompressionEngine, Environment.StackTrace);
                        // Success clears throwEx so the rethrow below is skipped even if the
                        // caller asked for it.
                        throwEx = false;
                        break;
                    }
                    catch (Exception ex2)
                    {
                        _log.Warn(ex2);
                    }
                }

                if (throwEx)
                {
                    DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("CompressionEngine konnte nicht ermittelt werden");
                    // Rethrows the exception from the expected engine, not from the fallbacks;
                    // without throwEx the method returns null.
                    throw;
                }
            }

            return obj;
        }

        /// <summary>
        /// By default a failure is logged and gives null; with throwEx the exception is rethrown
        /// after logging.
        /// </summary>
        public static object CompressedBytesToObject(this byte[] compressedBytes, CompressionEngine compressionType, bool throwEx = false)
        {
            if (compressedBytes == null || compressedBytes.Length == 0) return null;
            object obj;
            try
            {
                Stopwatch stopwatch = new Stopwatch();
                stopwatch.Start();
                switch (compressionType)
                {
                    case CompressionEngine.QuickLZ:
                        obj = QuickLZBinarySerializer.UnzipObject(compressedBytes);
                        break;
                    case CompressionEngine.Ionic:
                        obj = ZipExtensions.UnzipObject(compressedBytes);
                        break;
                    case CompressionEngine.GZipStream:
                        obj = compressedBytes.ToObjectFromZipByteArray();
                        break;
                    case CompressionEngine.BZip2:
                        // The whole BZip2 stream is decompressed into memory before deserializing.
                        using (var bzip2 = new Ionic.BZip2.BZip2InputStream(new System.IO.MemoryStream(compressedBytes)))
                        using (var output = new System.IO.MemoryStream())
                        {
                            bzip2.CopyTo(output);
                            obj = BinarySerializer.Deserialize(output.ToArray());
                        }
                        break;
                    case CompressionEngine.None:
                        obj = BinarySerializer.Deserialize(compressedBytes);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("compressionType");
                }

                stopwatch.Stop();
           
                // Here the logged size is the compressed input length.
                string sizeFormatted = ByteToHumanReadableSize.ConvertByteLengthToHumanReadableSize(compressedBytes.Length);
                stopwatch.WriteToLogger(_log, "CompressedBytesToObject with " + compressionType.ToString() + " for " + sizeFormatted, MillisecondsForFatal, MillisecondsForError, MillisecondsForWarn, MillisecondsForInfo);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                if (throwEx) throw;
                obj = null;
            }
            return obj;
        }

        public static CompressionEngine GetDefault()
        {
            // Lazy initialization: the first call with the default unset fixes QuickLZ, which
            // SetDefault can later replace.
            if (_defaultCompressionEngine == CompressionEngine.Unknown)
            {
                _defaultCompressionEngine = CompressionEngine.QuickLZ;
            }
            return _defaultCompressionEngine;
        }

        public static void SetDefault(CompressionEngine compressionEngine)
        {
            // Only a real change is logged and stored; setting the same engine again does nothing.
            if (_defaultCompressionEngine != compressionEngine)
            {
                _log.InfoFormat("Change CompressionEngine from {0} to {1}", _defaultCompressionEngine, compressionEngine);
                _defaultCompressionEngine = compressionEngine;
            }
        }
    }
}
