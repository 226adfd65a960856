// Stand-in for the Nuance OmniPage CSDK (its .NET interface: argument types and the RecAPI functions that
// the OCR engine classes of valreza.OcrRecognition call). The engine is not on this machine: sessions,
// settings and pages are kept, page images are read with System.Drawing, recognition finds no letters,
// and the document written holds each page's size and no text. Every call answers OCR_OK.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Nuance.OmniPage.CSDK.ArgTypes;

namespace Nuance.OmniPage.CSDK.ArgTypes
{
    public enum RECERR
    {
        OCR_OK = 0,
        WARN_NO_IMAGE = 1,
        IMG_FILE_READ_ERR = 100,
        OCR_CORRUPTED_FILE = 200,
        OCR_LICENSE_EXPIRED = 201,
        OCR_CAPI_INVALID_LICENSE = 202,
    }

    [Flags]
    public enum CHR_FILTER
    {
        FILTER_DIGIT = 0x1,
        FILTER_UPPERCASE = 0x2,
        FILTER_LOWERCASE = 0x4,
        FILTER_PUNCTUATION = 0x8,
        FILTER_MISCELLANEOUS = 0x10,
        FILTER_PLUS = 0x20,
        CHR_FILTER_NO_DAWG = 0x100,
        CHR_FILTER_NO_FORMAT_ATTRIBUTE = 0x200,
        CHR_FILTER_NO_SUSPECTS = 0x400,
    }

    /// <summary>The recognition languages (index into the language table of kRecSetLanguages); LANG_NO and LANG_AUTO only for the spell checker.</summary>
    public enum LANGUAGES
    {
        LANG_NO = -2,
        LANG_AUTO = -1,
        LANG_ENG = 0, LANG_GER, LANG_FRE, LANG_ITA, LANG_SPA, LANG_DUT, LANG_POR, LANG_DAN, LANG_SWE, LANG_NOR, LANG_FIN, LANG_POL, LANG_CZH, LANG_HUN,
        LANG_SIZE
    }

    public enum LANG_ENA { LANG_DISABLED = 0, LANG_ON = 1 }

    public enum RECOGNITIONMODULE { RM_AUTO = 0, RM_OMNIFONT_PLUS3W = 1 }

    public enum IMG_ROTATE { ROT_NO = 0, ROT_AUTO = 1 }

    public enum IMG_DESKEW { DSK_NO = 0, DSK_AUTO = 1 }

    [Flags]
    public enum PREPROC_FLAGS { NONE = 0, ROTATED = 1, DESKEWED = 2 }

    /// <summary>What preprocessing did to a page.</summary>
    public struct PREPROC_INFO
    {
        public IMG_ROTATE Rotation;
        public PREPROC_FLAGS Flags;
        public int Slope;
        public Matrix Matrix;
    }

    public struct Matrix
    {
        public double M11, M12, M21, M22;
        public override string ToString() { return M11 + " " + M12 + " " + M21 + " " + M22; }
    }

    /// <summary>One recognised letter: its place on the page (pixels), its code and its confidence (0-100).</summary>
    public struct LETTER
    {
        public int Left, Top, Width, Height;
        public char Code;
        public byte Confidence;
    }
}

namespace Nuance.OmniPage.CSDK.CAPI
{
    /// <summary>The settings of a session that the developer hooks change.</summary>
    public class Settings
    {
        public Settings(int sid) { Sid = sid; }
        public int Sid { get; }
        public IMG_ROTATE RotationMode { get; set; }
        public bool Despeckle { get; set; }
        public IMG_DESKEW DeskewMode { get; set; }
        public int Slope { get; set; }
    }

    public static class RecAPI
    {
        class Page { public string File; public int Index; public Size Size; public int DpiX, DpiY; }

        static readonly Dictionary<IntPtr, Page> Pages = new Dictionary<IntPtr, Page>();
        static readonly Dictionary<int, Dictionary<string, object>> Sessions = new Dictionary<int, Dictionary<string, object>>();
        static int _nextPage;

        static Dictionary<string, object> Session(int sid)
        {
            lock (Sessions)
            {
                if (!Sessions.TryGetValue(sid, out var settings)) Sessions[sid] = settings = new Dictionary<string, object>();
                return settings;
            }
        }

        static RECERR Set(int sid, string name, object value) { lock (Sessions) Session(sid)[name] = value; return RECERR.OCR_OK; }

        /// <summary>
        /// Company and product are ignored and no licence is checked, so this stub never returns
        /// the licence errors of RECERR, which the CSDK's initialisation can report.
        /// </summary>
        public static RECERR kRecInit(string company, string product) { return RECERR.OCR_OK; }
        public static RECERR kRecQuit() { lock (Sessions) Sessions.Clear(); return RECERR.OCR_OK; }
        public static RECERR kRecSetTrainingFileName(int sid, string fileName) { return Set(sid, "TrainingFile", fileName); }

        /// <summary>Settings files are name=value lines.</summary>
        public static RECERR kRecLoadSettings(int sid, string fileName)
        {
            foreach (var line in File.ReadAllLines(fileName).Where(l => l.Contains("=")))
                Set(sid, line.Substring(0, line.IndexOf('=')), line.Substring(line.IndexOf('=') + 1));
            return RECERR.OCR_OK;
        }

        public static RECERR kRecSaveSettings(int sid, string fileName)
        {
            lock (Sessions) File.WriteAllLines(fileName, Session(sid).Select(s => s.Key + "=" + s.Value));
            return RECERR.OCR_OK;
        }

        /// <summary>
        /// Both setting and allSettings are ignored and every value stored for the session is
        /// dropped. With allSettings false, the CSDK resets only the named setting.
        /// </summary>
        public static RECERR kRecSettingSetToDefault(int sid, IntPtr setting, bool allSettings) { lock (Sessions) Session(sid).Clear(); return RECERR.OCR_OK; }
        public static RECERR kRecSetSpell(int sid, bool spell) { return Set(sid, "Spell", spell); }
        public static RECERR kRecSetSpellLanguage(int sid, LANGUAGES language) { return Set(sid, "SpellLanguage", language); }
        public static RECERR kRecSetLanguages(int sid, LANG_ENA[] languages) { return Set(sid, "Languages", string.Join(",", languages.Select((l, i) => l == LANG_ENA.LANG_ON ? ((LANGUAGES)i).ToString() : null).Where(l => l != null))); }
        public static RECERR kRecSetCharacterFilter(int sid, CHR_FILTER filter) { return Set(sid, "Filter", filter); }
        public static RECERR kRecSetDefaultRecognitionModule(int sid, RECOGNITIONMODULE module) { return Set(sid, "Module", module); }

        public static RECERR kRecGetDefaultRecognitionModule(int sid, out RECOGNITIONMODULE module)
        {
            lock (Sessions) module = Session(sid).TryGetValue("Module", out var value) ? (RECOGNITIONMODULE)value : RECOGNITIONMODULE.RM_AUTO;
            return RECERR.OCR_OK;
        }

        public static RECERR kRecGetImgFilePageCount(string fileName, out int pageCount)
        {
            pageCount = 0;
            try { using (var image = Image.FromStream(new MemoryStream(File.ReadAllBytes(fileName)))) pageCount = image.GetFrameCount(FrameDimension.Page); }
            catch (Exception) { return RECERR.IMG_FILE_READ_ERR; }
            return RECERR.OCR_OK;
        }

        /// <summary>Loads page <paramref name="page"/> (from 0) of an image file.</summary>
        public static RECERR kRecLoadImgF(int sid, string fileName, out IntPtr hPage, int page)
        {
            hPage = IntPtr.Zero;
            try
            {
                using (var image = Image.FromStream(new MemoryStream(File.ReadAllBytes(fileName))))
                {
                    if (page > 0) image.SelectActiveFrame(FrameDimension.Page, page);
                    lock (Pages)
                    {
                        hPage = new IntPtr(++_nextPage);
                        // an image that names no resolution is read at 300 dpi
                        Pages[hPage] = new Page { File = fileName, Index = page, Size = image.Size, DpiX = Dpi(image.HorizontalResolution), DpiY = Dpi(image.VerticalResolution) };
                    }
                }
            }
            catch (Exception) { return RECERR.IMG_FILE_READ_ERR; }
            return RECERR.OCR_OK;
        }

        static int Dpi(float resolution) { return resolution > 1 ? (int)Math.Round(resolution) : 300; }

        public static RECERR kRecFreeImg(IntPtr hPage) { lock (Pages) Pages.Remove(hPage); return RECERR.OCR_OK; }
        /// <summary>
        /// Does nothing in this stub, whatever rotation or deskew the session's settings ask for,
        /// where the CSDK preprocesses the page image here.
        /// </summary>
        public static RECERR kRecPreprocessImg(int sid, IntPtr hPage) { return RECERR.OCR_OK; }

        public static RECERR kRecGetPreprocessInfo(IntPtr hPage, out PREPROC_INFO info)
        {
            // A fixed answer for any handle, loaded or not: no rotation, no deskew, a Slope of
            // zero and the identity matrix. The CSDK reports what preprocessing actually did to
            // that page.
            info = new PREPROC_INFO { Rotation = IMG_ROTATE.ROT_NO, Flags = PREPROC_FLAGS.NONE, Matrix = new Matrix { M11 = 1, M22 = 1 } };
            return RECERR.OCR_OK;
        }

        /// <summary>Recognises the page, or only the zone when it is not empty: no engine is here, no letter is found.</summary>
        public static RECERR kRecRecognize(int sid, IntPtr hPage, Rectangle zone)
        {
            // The zone and the session are not read, so a non-empty zone is treated the same as
            // the whole page.
            lock (Pages) if (!Pages.ContainsKey(hPage)) return RECERR.WARN_NO_IMAGE;
            return RECERR.OCR_OK;
        }

        public static RECERR kRecGetLetters(IntPtr hPage, out LETTER[] letters)
        {
            // Always an empty array, even after kRecRecognize, where the CSDK gives back the
            // letters it recognised on the page.
            letters = new LETTER[0];
            return RECERR.OCR_OK;
        }

        /// <summary>Writes the recognised pages as an XML document: the size of each page (twips) and its (missing) text.</summary>
        public static RECERR kRecConvert2Doc(int sid, IntPtr[] hPages, string fileName)
        {
            XNamespace ns = "http://www.scansoft.com/omnipage/xml/ssdoc-schema3.xsd";
            Page[] pages;
            lock (Pages) pages = hPages.Select(h => Pages.TryGetValue(h, out var p) ? p : null).Where(p => p != null).ToArray();
            new XDocument(new XElement(ns + "document", pages.Select(p => new XElement(ns + "page", new XAttribute("ocr-vers", "OmniPageCSDK22"),
                new XElement(ns + "description",
                    new XElement(ns + "source", new XAttribute("dpix", p.DpiX), new XAttribute("dpiy", p.DpiY), new XAttribute("sizex", p.Size.Width), new XAttribute("sizey", p.Size.Height)),
                    new XElement(ns + "theoreticalPage", new XAttribute("width", p.Size.Width * 1440 / p.DpiX), new XAttribute("height", p.Size.Height * 1440 / p.DpiY))))))).Save(fileName);
            return RECERR.OCR_OK;
        }
    }
}
