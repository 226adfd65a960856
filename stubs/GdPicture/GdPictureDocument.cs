// Stand-in for LicenseManager, GdPictureDocumentUtilities, GdPictureDocumentConverter and GdPictureOCR
// of GdPicture.NET. The library's key registration needs no key here. HTML to PDF prints the HTML with
// Debian's headless chromium (apt-get install chromium) where it is on the PATH; only where it is absent
// does it fall back to writing the text of the HTML with PdfPig. OCR is a plain stand-in: no OCR engine
// is on this machine.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
#if GDPICTURE12
namespace GdPicture12
#elif GDPICTURE8
namespace GdPicture
#else
namespace GdPicture14
#endif
{
    public class LicenseManager
    {
        /// <summary>The stand-in needs no key.</summary>
        public bool RegisterKEY(string key) { return true; }
    }

    public static class GdPictureDocumentUtilities
    {
        internal static string BrowserPath;

        /// <summary>Tells the format from the first bytes of the file.</summary>
        public static DocumentFormat GetDocumentFormat(string path)
        {
            var head = new byte[8];
            using (var stream = File.OpenRead(path)) stream.Read(head, 0, head.Length);
            var text = Encoding.ASCII.GetString(head);
            if (text.StartsWith("%PDF")) return DocumentFormat.DocumentFormatPDF;
            if (text.StartsWith("II*") || text.StartsWith("MM\0*")) return DocumentFormat.DocumentFormatTIFF;
            if (head[0] == 0xFF && head[1] == 0xD8) return DocumentFormat.DocumentFormatJPEG;
            if (text.Substring(1, 3) == "PNG") return DocumentFormat.DocumentFormatPNG;
            if (text.StartsWith("BM")) return DocumentFormat.DocumentFormatBMP;
            if (text.StartsWith("GIF")) return DocumentFormat.DocumentFormatGIF;
            if (text.TrimStart().StartsWith("<")) return DocumentFormat.DocumentFormatHTML;
            return DocumentFormat.DocumentFormatUNKNOWN;
        }

        /// <summary>Downloads nothing: gives Debian's chromium from the PATH back, else the folder.</summary>
        public static string FetchLatestChromeHeadlessShell(string folder)
        {
            return (Environment.GetEnvironmentVariable("PATH") ?? "").Split(Path.PathSeparator)
                .Select(dir => Path.Combine(dir, "chromium")).FirstOrDefault(File.Exists) ?? folder;
        }

        public static GdPictureStatus SetWebBrowserPath(string path) { BrowserPath = path; return GdPictureStatus.OK; }
    }

    public class GdPictureDocumentConverter : IDisposable
    {
        public string[] HTMLDefaultBrowserStartupArguments { get; set; } = new string[0];
        public EmulationMedia HtmlEmulationType { get; set; }
        public float HtmlPageWidth { get; set; } = 595;
        public float HtmlPageHeight { get; set; } = 842;
        public float HtmlPageMarginTop { get; set; }
        public float HtmlPageMarginBottom { get; set; }
        public float HtmlPageMarginLeft { get; set; }
        public float HtmlPageMarginRight { get; set; }
        public bool HtmlPreferOnePage { get; set; }

        /// <summary>Prints the HTML with the browser set by SetWebBrowserPath; without one, writes its text, line by line, into a PDF on Helvetica.</summary>
        public GdPictureStatus ConvertToPDF(Stream input, DocumentFormat format, Stream output, PdfConformance conformance)
        {
            if (format != DocumentFormat.DocumentFormatHTML) return GdPictureStatus.UnsupportedFeature;
            try
            {
                var html = new StreamReader(input).ReadToEnd();
                if (File.Exists(GdPictureDocumentUtilities.BrowserPath)) return PrintWithBrowser(html, output);
                html = Regex.Replace(html, @"<(script|style)[^>]*>.*?</\1>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
                html = Regex.Replace(html, @"<(br|/p|/div|/tr|/h\d|/li)[^>]*>", "\n", RegexOptions.IgnoreCase);
                var text = System.Net.WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]+>", ""));
                var lines = text.Split('\n').Select(l => Regex.Replace(l, @"\s+", " ").Trim()).Where(l => l.Length > 0).ToList();
                var builder = new UglyToad.PdfPig.Writer.PdfDocumentBuilder();
                var font = builder.AddStandard14Font(UglyToad.PdfPig.Fonts.Standard14Fonts.Standard14Font.Helvetica);
                double width = HtmlPageWidth > 0 ? HtmlPageWidth : 595, height = HtmlPageHeight > 0 ? HtmlPageHeight : 842;
                var page = builder.AddPage(width, height);
                double y = height - 36 - HtmlPageMarginTop;
                foreach (var line in lines)
                {
                    if (y < 36 + HtmlPageMarginBottom) { page = builder.AddPage(width, height); y = height - 36 - HtmlPageMarginTop; }
                    var printable = new string(line.Where(c => c >= ' ' && c <= 'ÿ').ToArray());
                    page.AddText(printable, 10, new UglyToad.PdfPig.Core.PdfPoint(36 + HtmlPageMarginLeft, y), font);
                    y -= 14;
                }
                var bytes = builder.Build();
                output.Write(bytes, 0, bytes.Length);
                return GdPictureStatus.OK;
            }
            catch (Exception) { return GdPictureStatus.GenericError; }
        }

        /// <summary>Runs the browser headless with --print-to-pdf; page size and margins (points) go in as CSS @page.</summary>
        GdPictureStatus PrintWithBrowser(string html, Stream output)
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                string htmlFile = Path.Combine(folder, "input.html"), pdfFile = Path.Combine(folder, "output.pdf");
                var page = FormattableString.Invariant($"<style>@page {{ size: {HtmlPageWidth}pt {HtmlPageHeight}pt; margin: {HtmlPageMarginTop}pt {HtmlPageMarginRight}pt {HtmlPageMarginBottom}pt {HtmlPageMarginLeft}pt }}</style>");
                int head = html.IndexOf("</head>", StringComparison.OrdinalIgnoreCase);
                File.WriteAllText(htmlFile, head < 0 ? page + html : html.Insert(head, page));
                var arguments = new[] { "--headless", "--no-sandbox", "--disable-gpu", "--no-pdf-header-footer", $"--user-data-dir=\"{folder}\"", $"--print-to-pdf=\"{pdfFile}\"" }
                    .Concat(HTMLDefaultBrowserStartupArguments ?? new string[0]).Concat(new[] { $"\"{htmlFile}\"" });
                var start = new ProcessStartInfo(GdPictureDocumentUtilities.BrowserPath, string.Join(" ", arguments)) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
                // On a busy machine the browser at times exits without writing the PDF: it is run once more then.
                for (var attempt = 0; attempt < 2 && !File.Exists(pdfFile); attempt++)
                    using (var browser = Process.Start(start))
                    {
                        browser.OutputDataReceived += (s, e) => { };
                        browser.ErrorDataReceived += (s, e) => { };
                        browser.BeginOutputReadLine();
                        browser.BeginErrorReadLine();
                        if (!browser.WaitForExit(120000)) { browser.Kill(); return GdPictureStatus.Aborted; }
                    }
                if (!File.Exists(pdfFile)) return GdPictureStatus.GenericError;
                // Under Mono a read that a child process's exit interrupts at times stops short of the file's end
                // (EndOfStreamException): the file is read once more then.
                byte[] bytes;
                try { bytes = File.ReadAllBytes(pdfFile); }
                catch (EndOfStreamException) { bytes = File.ReadAllBytes(pdfFile); }
                output.Write(bytes, 0, bytes.Length);
                return GdPictureStatus.OK;
            }
            finally { try { Directory.Delete(folder, true); } catch (IOException) { } }
        }

        public void Dispose() { }
    }

    /// <summary>Plain stand-in: no OCR engine is on this machine, so nothing is recognised.</summary>
    public class GdPictureOCR : IDisposable
    {
        readonly List<OCRLanguage> _languages = new List<OCRLanguage>();
        public OCRMode OCRMode { get; set; }
        public string ResourceFolder { get; set; }
        public GdPictureStatus AddLanguage(OCRLanguage language) { _languages.Add(language); return GdPictureStatus.OK; }
        public GdPictureStatus ResetSelectedDictionaries() { _languages.Clear(); return GdPictureStatus.OK; }
        int _image;
        readonly List<string> _results = new List<string>();
        public GdPictureStatus SetImage(int imageId) { _image = imageId; return GdPictureStatus.OK; }
        /// <summary>Runs the OCR of the image set; no engine is here, so every result holds no words.</summary>
        public string RunOCR() { var id = Guid.NewGuid().ToString(); _results.Add(id); return id; }
        public int GetWordCount(string resultId) { return 0; }
        public string GetWordValue(string resultId, int wordIdx) { throw new ArgumentOutOfRangeException(nameof(wordIdx)); }
        public Rectangle GetWordBoundingBox(string resultId, int wordIdx) { throw new ArgumentOutOfRangeException(nameof(wordIdx)); }
        public void Dispose() { }
    }
}
