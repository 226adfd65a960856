/*
 * Identifies which OCR engine produced a result file or stream by scanning at most its first four
 * lines for engine marker text. Each entry point reads line by line and hands every line to
 * GetOcrPluginFromText, whose ordered, case-insensitive substring tests return a new plugin
 * instance for the first marker found. The file-based GetOcrType then maps that plugin's concrete
 * type to an OcrType value. Lines without a marker are collected so that, when none of the scanned
 * lines match, the start of that text can be logged as an unknown format. Running out of lines
 * before a marker ends the search with Unknown or null and logs nothing.
 */
using System;
using System.IO;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.PageOcr.Abbyy;
using valreza.AF.Common.PageOcr.Valreza;
using valreza.AF.Common.PageOcr.Google;
using valreza.AF.Common.PageOcr.Nuance;
using valreza.AF.Common.PageOcr.QuickPdfLibrary;
using valreza.AF.Common.Static;
using System.Text;

namespace valreza.AF.Common.Extensions
{
    public static class OcrPluginExtensions
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(OcrPluginExtensions));
        /// <summary>
        /// Only this many leading lines are searched, so a marker further down the file is not
        /// found.
        /// </summary>
        private const int _firstTextLinesToCheckForPlugin = 4;

        public static OcrType GetOcrType(this string fileName)
        {
            // The reader is disposed by the using block, so the file is closed on every return
            // path, including the early ones inside the loop.
            using (var reader = new StreamReader(fileName))
            {
                var otherInfoText = new StringBuilder();
                for (var i = 0; i < _firstTextLinesToCheckForPlugin; i++)
                {
                    var text = reader.ReadLine();
                    // A file with fewer lines than the search window ends here as Unknown, without
                    // the error log below.
                    if (text == null)
                    {
                        return OcrType.Unknown;
                    }
                    var plugin = GetOcrPluginFromText(text);
                    if (plugin != null)
                    {
                        // The plugin instance only serves to identify the engine; its concrete
                        // type decides the OcrType value.
                        var type = plugin.GetType();
                        if (type == typeof(NuanceOcrPlugin))
                        {
                            return OcrType.Nuance;
                        }
                        if (type == typeof(AbbyyOcrPlugin))
                        {
                            return OcrType.Abbyy;
                        }
                        if (type == typeof(QuickPdfLibraryPlugin))
                        {
                            return OcrType.QuickPdf;
                        }
                        if (type == typeof(GoogleOcrPlugin))
                        {
                            return OcrType.Google;
                        }
                        if (type == typeof(ValrezaOcrPlugin))
                        {
                            return OcrType.InternalOcrFormat;
                        }
                        if (type == typeof(ValrezaOcrPlugin))
                        {
                            return OcrType.GdPictureOCR;
                        }
                    }
                    else
                    { otherInfoText.AppendLine(text); }
                }

                // Marker-free lines are gathered so the log entry shows the file's start; the text
                // goes through SubstringWithLengthCheck with 50 before it is logged.
                var fileInfo = otherInfoText.ToString().SubstringWithLengthCheck(50);
                _log.Error("Unknown OCR-Format: " + fileInfo);
            }
            return OcrType.Unknown;
        }

        /// <summary>
        /// Same scan as GetOcrType, but it returns the detected plugin instance itself, or null
        /// when no marker was found.
        /// </summary>
        public static IOcrPlugin GetOcrPlugin(this string fileName) 
        {
            var otherInfoText = new StringBuilder();
            using (var reader = new StreamReader(fileName)) {
                for (var i = 0; i < _firstTextLinesToCheckForPlugin; i++)
                {
                    var text = reader.ReadLine();
                    if(text == null)   
                    {
                        return null;
                    }
                    var plugin = GetOcrPluginFromText(text);
                    if(plugin != null)
                    {
                        return plugin;
                    }
                    else
                    { otherInfoText.AppendLine(text); }
                }
            }
            var fileInfo = otherInfoText.ToString().SubstringWithLengthCheck(50);
            _log.Error("Unknown OCR-Format: " + fileInfo);
            return null; 
        }
        
        public static IOcrPlugin GetOcrPlugin(this Stream stream)
        {
            // The reader is deliberately not disposed, because disposing it would close the
            // caller's stream. A non-seekable stream gets null at once, since its position could
            // not be reset afterwards.
            var reader = new StreamReader(stream);
            if (!stream.CanSeek)
            { return null; }

            var otherInfoText = new StringBuilder();
            for (var i = 0; i < _firstTextLinesToCheckForPlugin; i++)
            {
                var text = reader.ReadLine();
                if (text == null)
                {
                    return null;
                }
                var plugin = GetOcrPluginFromText(text);
                if (plugin != null)
                {
                    // Rewinding the stream and dropping the reader's buffer puts the stream back
                    // at its start, so the caller can parse the whole content.
                    stream.Position = 0;
                    reader.DiscardBufferedData();
                    return plugin;
                }
                else
                { otherInfoText.AppendLine(text); }
            }
            reader.DiscardBufferedData();
            stream.Position = 0;
            var fileInfo = otherInfoText.ToString().SubstringWithLengthCheck(50);
            _log.Error("Unknown OCR-Format: " + fileInfo);
            return null;
        }

        /// <summary>
        /// The tests run in order and the first marker found wins, all ignoring case. A line naming
        /// both "Abbyy" and "OmniPage" therefore yields the Abbyy plugin. Null or blank text
        /// returns null, and each match creates a new plugin instance.
        /// </summary>
        public static IOcrPlugin GetOcrPluginFromText(string text) {
            if(!string.IsNullOrWhiteSpace(text)) {
                var comparison = StringComparison.OrdinalIgnoreCase;
                if ((text.IndexOf("QuickPdf", comparison) > -1))
                {
                    return new QuickPdfLibraryPlugin();
                }
                else if ((text.IndexOf("Quick PDF", comparison) > -1))
                {
                    return new QuickPdfLibraryPlugin();
                }
                else if ((text.IndexOf("Abbyy", comparison) > -1))
                {
                    return new AbbyyOcrPlugin();
                }
                else if ((text.IndexOf("FineReader", comparison) > -1))
                {
                    return new AbbyyOcrPlugin();
                }
                else if ((text.IndexOf("OmniPageCSDK", comparison) > -1))
                {
                    return new NuanceOcrPlugin();
                }
                else if ((text.ToLower().IndexOf("omnipage", comparison) > -1))
                {
                    return new NuanceOcrPlugin();
                }
                else if ((text.IndexOf("ScanSoft", comparison) > -1))
                {
                    return new NuanceOcrPlugin();
                }
                else if ((text.IndexOf("CaptureThis! Internal OCR FORMAT", comparison) > -1))
                {
                    return new ValrezaOcrPlugin();
                }
            }
            return null;
        }
    }
}
