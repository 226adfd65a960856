/*
 * Parses OCR result XML into one SinglePageResultReader per page, each holding the page size,
 * resolution, orientation, word boxes with text and style, and line numbers. The main path,
 * CreateOcr, loads the file with LINQ to XML. For each page element it calls InitializeReader,
 * which reads the page geometry first and then one of two word readers chosen by the page's
 * ocr-vers attribute. If that path throws, the XmlDocument/XPath path (CreateOcrOld) parses the
 * same input again. Both paths merge word pieces with OcrItemListJoin before the reader builds
 * groups and lines. The per-page state lives in instance fields that each page overwrites, so
 * pages are read one after another.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.IO;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Extensions;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Text.RegularExpressions;

namespace valreza.AF.Common.PageOcr.Nuance
{
	/// <summary>
	/// Only loadPictureZones is serialized; every other instance field is marked NonSerialized and
	/// is filled again while a page is read.
	/// </summary>
	[Serializable]
	public class NuanceOcrPlugin : IOcrPlugin, IMultiPageResultReader, ISinglePageResultReader
	{
        [NonSerialized()]
        private static readonly ILog _log = LogManager.GetLogger(typeof(NuanceOcrPlugin));
        /// <summary>
        /// Maps the def prefix for the XPath queries in InitializeCoordinates and InitializeOcrOld.
        /// InitializeReaderOld rebuilds it for every page.
        /// </summary>
        [NonSerialized()]
        private XmlNamespaceManager namespaceManager;
        /// <summary>
        /// Scratch array for the XPath word reader. Each create method sets it back to null before
        /// returning.
        /// </summary>
        [NonSerialized()]
        private OcrItem[] words;
        /// <summary>
        /// Set to the path by the file-based CreateOcrOld and to null by the stream-based one.
        /// InitializeCoordinates branches on whether it is empty.
        /// </summary>
        [NonSerialized()]
        private string xmlFile;
        /// <summary>
        /// Page node currently being read. InitializeReaderOld sets it before InitializeCoordinates
        /// reads the description elements from it.
        /// </summary>
        [NonSerialized()]
        private XmlNode xmlNode;
        [NonSerialized()]
        private XmlDocument document;

        private bool loadPictureZones;
        /// <summary>
        /// Set by InitializeCoordinatesNew from the page's ocr-vers attribute and read by
        /// InitializeReader right after. It must be set before the word reader is chosen.
        /// </summary>
        [NonSerialized()]
        private bool _isSdk16Or19;

        /// <summary>
        /// When true, the LINQ path fills reader.PictureZones from pictureZone elements. The XPath
        /// path never reads this flag.
        /// </summary>
        public bool LoadPictureZones
        {
            get { return loadPictureZones; }
            set { loadPictureZones = value; }
        }

        /// <summary>
        /// A page of 0 returns every page. Any other value returns only the page at that 1-based
        /// position, numbered by its position. Example: with three page elements and page = 2, one
        /// reader with Page 2 comes back. A number past the end returns an empty list.
        /// </summary>
        public List<SinglePageResultReader> CreateOcrOld(string ocrFile, int page, int maxWords)
        {
            if (string.IsNullOrEmpty(ocrFile))
            {
                throw new ArgumentException("XmlFile");
            }
            if (!File.Exists(ocrFile))
            {
                throw new FileNotFoundException(ocrFile);
            }
            XmlDocument doc = new XmlDocument();
            // Set before parsing so that InitializeCoordinates takes its file branch for every
            // page of this call.
            xmlFile = ocrFile;
            doc.Load(ocrFile);

            // The page and word elements are in a default namespace, so the XPath queries need the
            // def prefix to match them.
            XmlNamespaceManager manager = new XmlNamespaceManager(doc.NameTable);
            manager.AddNamespace("xsi", "http://www.w3.org/2001/XMLSchema-instance");
            manager.AddNamespace("def", "http://www.scansoft.com/omnipage/xml/ssdoc-schema3.xsd");


            XmlNodeList nodes = doc.SelectNodes("/def:document/def:page", manager);
            // A document without page elements directly under the root element fails here, before
            // any reader is built.
            if (nodes == null || nodes.Count == 0)
            {
                throw new XmlException("no pages found in xml");
            }
            List<SinglePageResultReader> readerList = new List<SinglePageResultReader>();
            int i = 1;
            foreach (XmlNode node in nodes)
            {
                if (page == 0 || i == page)
                {
                    // Passes the loop position i, not the requested page, so the reader's Page is
                    // the page's place in the file.
                    readerList.Add(InitializeReaderOld(node, doc, i, maxWords));
                }
                i++;

            }
            words = null;
            return readerList;
        }

        /// <summary>
        /// Here page is the number given to the first page, and it goes up by one per page element;
        /// it does not filter. Example: page = 5 with three pages gives readers numbered 5, 6 and
        /// 7. The stream must be seekable.
        /// </summary>
        public List<SinglePageResultReader> CreateOcrOld(Stream stream, int page, int maxWords)
        {
            // Rewinds the stream because CreateOcr(Stream) calls this method after a failed LINQ
            // load that may already have read it.
            stream.Position = 0;
            // Cleared so that InitializeCoordinates uses the stored page node rather than loading
            // a file again.
            xmlFile = null;
            XmlDocument doc = new XmlDocument();
            doc.Load(stream);
            XmlNamespaceManager manager = new XmlNamespaceManager(doc.NameTable);
            manager.AddNamespace("xsi", "http://www.w3.org/2001/XMLSchema-instance");
            manager.AddNamespace("def", "http://www.scansoft.com/omnipage/xml/ssdoc-schema3.xsd");


            XmlNodeList nodes = doc.SelectNodes("/def:document/def:page", manager);
            if (nodes == null || nodes.Count == 0)
            {
                throw new XmlException("No pages in xml file");
            }
            List<SinglePageResultReader> readerList = new List<SinglePageResultReader>();
            foreach (XmlNode node in nodes)
            {
                readerList.Add(InitializeReaderOld(node, doc, page, maxWords));
                page++;
            }
            words = null;
            return readerList;
        }

        /// <summary>
        /// Builds one reader in a fixed order: words, page geometry, word groups, lines. The node,
        /// document and namespace manager are stored in fields because InitializeOcrOld and
        /// InitializeCoordinates read them rather than taking them as parameters.
        /// </summary>
        public SinglePageResultReader InitializeReaderOld(XmlNode pageNode, XmlDocument doc, int page, int maxWords)
        {
            SinglePageResultReader reader = new SinglePageResultReader();
            reader.MaximumWords = maxWords;

            if (pageNode == null)
            {
                throw new ArgumentNullException("pageNode");
            }
            if (doc == null)
            {
                throw new ArgumentNullException("doc");
            }
            xmlNode = pageNode;
            document = doc;
            // A fresh manager on the document's name table, so prefixes resolve for this page's
            // document.
            namespaceManager = new XmlNamespaceManager(doc.NameTable);
            namespaceManager.AddNamespace("xsi", "http://www.w3.org/2001/XMLSchema-instance");
            namespaceManager.AddNamespace("def", "http://www.scansoft.com/omnipage/xml/ssdoc-schema3.xsd");

            reader.Page = page;
            InitializeOcrOld(pageNode, maxWords, reader);

            InitializeCoordinates(reader);

            reader.InitializeWordGroups();
            reader.InitializeLines();

            reader.Initialized = true;
            // A page cut short by the word limit keeps MaxWordBreakUp; every other page ends as
            // Initialized.
            if (reader.InitializationType != OcrInitializeationType.MaxWordBreakUp)
            {
                reader.InitializationType = OcrInitializeationType.Initialized;
            }
            return reader;
        }

        /// <summary>
        /// Reads the page size, resolution and orientation. When a file path is set, the file is
        /// loaded again and the description is taken from the stored page node.
        /// Otherwise the stored page node is used. A missing theoreticalPage or source element
        /// throws an XmlException. A missing orientation leaves the reader's value unchanged.
        /// </summary>
        internal void InitializeCoordinates(SinglePageResultReader reader)
        {
            try
            {
                if (!string.IsNullOrEmpty(xmlFile))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(xmlFile);

                    /* <theoreticalPage width="4961" height="1748" / > */
                    XmlNode node = xmlNode.SelectSingleNode("def:description/def:theoreticalPage", namespaceManager);
                    if (node == null)
                    {
                        throw new XmlException("cannot find node theoreticalPage");
                    }

                    // A missing width or height attribute throws a NullReferenceException here,
                    // and a value that is not a number throws a FormatException.
                    reader.ImageWidth = Convert.ToInt32(node.Attributes["width"].Value);
                    reader.ImageHeight = Convert.ToInt32(node.Attributes["height"].Value);

                    /* <source	dpix="150" dpiy="150" sizex="4961" sizey="138" orientation="0" / > */
                    XmlNode nodeSource = xmlNode.SelectSingleNode("def:description/def:source", namespaceManager);
                    if (nodeSource == null)
                    {
                        throw new XmlException("cannot finde node source");
                    }
                    reader.DpiX = Convert.ToInt32(nodeSource.Attributes["dpix"].Value);
                    reader.DpiY = Convert.ToInt32(nodeSource.Attributes["dpiy"].Value);
                    reader.SizeX = Convert.ToInt32(nodeSource.Attributes["sizex"].Value);
                    reader.SizeY = Convert.ToInt32(nodeSource.Attributes["sizey"].Value);
                    // Orientation is optional; without it the reader keeps whatever value it
                    // already had.
                    if (nodeSource.Attributes["orientation"] != null)
                    {
                        reader.Orientation = Convert.ToInt32(nodeSource.Attributes["orientation"].Value);
                    }
                }
                else if (xmlNode != null)
                {
                    /* <theoreticalPage width="4961" height="1748" / > */
                    XmlNode node = xmlNode.SelectSingleNode("def:description/def:theoreticalPage", namespaceManager);
                    if (node == null)
                    {
                        throw new XmlException("cannot find node theoreticalPage");
                    }

                    reader.ImageWidth = Convert.ToInt32(node.Attributes["width"].Value);
                    reader.ImageHeight = Convert.ToInt32(node.Attributes["height"].Value);

                    /* <source	dpix="150" dpiy="150" sizex="4961" sizey="138" orientation="0" / > */
                    XmlNode nodeSource = xmlNode.SelectSingleNode("def:description/def:source", namespaceManager);
                    if (nodeSource == null)
                    {
                        throw new XmlException("cannot finde node source");
                    }
                    reader.DpiX = Convert.ToInt32(nodeSource.Attributes["dpix"].Value);
                    reader.DpiY = Convert.ToInt32(nodeSource.Attributes["dpiy"].Value);
                    reader.SizeX = Convert.ToInt32(nodeSource.Attributes["sizex"].Value);
                    reader.SizeY = Convert.ToInt32(nodeSource.Attributes["sizey"].Value);
                    if (nodeSource.Attributes["orientation"] != null)
                    {
                        reader.Orientation = Convert.ToInt32(nodeSource.Attributes["orientation"].Value);
                    }
                    
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Reads every word box on the page, merges pieces, sorts by bottom edge, and gives each
        /// word a line number with a tolerance heuristic. It then stores the words grouped by line
        /// and ordered left to right. Lines are numbered from 1, and NumberofLines gets the highest
        /// number.
        /// </summary>
        private void InitializeOcrOld(XmlNode node, int maxWords, SinglePageResultReader reader)
        {
            int page = reader.Page;
            int intLine = 0;

            if (node == null)
            {
                throw new XmlException("pageNode is null");
            }
            // Cloning detaches the page from its document, so the absolute // query finds word
            // elements only within this page's copy.
            XmlNodeList wordList = node.Clone().SelectNodes("//def:wd", namespaceManager);
            if (wordList == null) return;
            if (wordList.Count == 0) return;
            // Unlike the LINQ readers, this check happens before any word is read. If the count
            // goes over the limit, the method returns with no words at all. Example: maxWords =
            // 500 and 501 words ends the page here, and reader.Words is never set.
            if (maxWords > 0)
            {
                if (wordList.Count > maxWords)
                {
                    reader.InitializationType = OcrInitializeationType.MaxWordBreakUp;
                    _log.Warn(string.Format("Break by WaxWords: {0} on Page {1}", maxWords, reader.Page));
                    return;
                }
            }
            words = new OcrItem[wordList.Count];


            int inx = 0;

            foreach (XmlNode wd in wordList)
            {
                OcrItem ocrWord = new OcrItem();

                string txt = wd.InnerText;
                // Named entities are undone one at a time with &amp; last, so "&amp;lt;" becomes
                // "&lt;" and not "<".
                txt = txt.Replace("&lt;", "<");
                txt = txt.Replace("&gt;", ">");
                txt = txt.Replace("&quot;", "\"");
                txt = txt.Replace("&apos;", "'");
                txt = txt.Replace("&amp;", "&");
                // Line breaks inside a word's text are removed, so each OcrItem holds a
                // single-line string.
                txt = txt.Replace("\r", string.Empty);
                txt = txt.Replace("\n", string.Empty);
                ocrWord.Text = txt;
                ocrWord.Page = page;
                // The first four attributes are taken by position as left, top, right and bottom.
                // Width and height are the differences, for example left 100 and right 340 give
                // width 240.
                ocrWord.Region.X = int.Parse(wd.Attributes[0].Value); //L
                ocrWord.Region.Y = int.Parse(wd.Attributes[1].Value); //T
                ocrWord.Region.Width = int.Parse(wd.Attributes[2].Value) - int.Parse(wd.Attributes[0].Value); //R
                ocrWord.Region.Height = int.Parse(wd.Attributes[3].Value) - int.Parse(wd.Attributes[1].Value);// B

                words[inx] = ocrWord;
                inx++;
            }
            // Adjacent word pieces are merged before line grouping, so the line tests see whole
            // words.
            words = new OcrItemListJoin().JoinOCRWords(words).ToArray();


            // Sorting by bottom edge (Y + Height) makes words on the same text line sit next to
            // each other in the loop below.
            OcrItem[] sortWords = words.OrderBy(result => result.Region.Y + result.Region.Height).ToArray();
            OcrItem[] wordsNew = new OcrItem[sortWords.Count()];
            inx = 0;

            bool first = true;
            // Line state: b and x are the top and bottom of the line's anchor word, y and a are
            // the top and bottom of the last word placed, and by and bx widen to the smallest top
            // and largest bottom seen. bbx is a mid-height reference, bk is a reference height,
            // and ak is the current word's vertical centre.
            int b = 0, x = 0, y = 0, a = 0, by = 0, bx = 0, bbx = 0, ak = 0, bk = 0;
            foreach (OcrItem c in sortWords)
            {
                ak = c.Region.Bottom - c.Region.Height / 2;
                // Because && binds tighter than ||, the last three tests (by, bx, bbx) count only
                // when the word's bottom or top is also near the anchor within 65. Any one of the
                // earlier tests alone puts the word on the current line. The tolerances that use
                // bk scale with word height. Example: bk = 60 gives bk / 3 * 2 = 40 and bk / 5 * 6
                // = 72, using integer division.
                if ((MathExtensions.IsSimilar(c.Region.Top, b, 50) && MathExtensions.IsSimilar(c.Region.Bottom, x, bk / 3 * 2)) || (MathExtensions.IsSimilar(c.Region.Bottom, x, 50)) || (MathExtensions.IsSimilar(c.Region.Top, y, 25) && MathExtensions.IsSimilar(c.Region.Bottom, a, bk / 3 * 2)) ||
                    (MathExtensions.IsSimilar(c.Region.Bottom, a, 30)) ||
                    (MathExtensions.IsSimilar(c.Region.Top, y, 10) && MathExtensions.IsSimilar(c.Region.Bottom, a, bk / 5 * 6)) ||
                    (MathExtensions.IsSimilar(c.Region.Top, by, 20) || MathExtensions.IsSimilar(c.Region.Bottom, bx, 30) || MathExtensions.IsSimilar(ak, bbx, 30))
                    && (MathExtensions.IsSimilar(c.Region.Bottom, x, 65) || MathExtensions.IsSimilar(c.Region.Top, b, 65))
                    )
                {
                    c.Line = intLine;
                    // After a line break first is true, so the first word that joins the line
                    // becomes the new anchor. by and bx start from the previous word's edges, and
                    // bk gets a floor of 60. Example: a joining word 40 high sets bk to 60, and
                    // one 75 high sets it to 75.
                    if (first == true)
                    {
                        first = false;
                        b = c.Region.Top;
                        x = c.Region.Bottom;
                        by = y;
                        bx = a;
                        if (c.Region.Height > 60)
                        {
                            bk = c.Region.Height;
                        }
                        else
                        {
                            bk = 60;
                        }
                    }
                    // Uses a before it is overwritten: the previous word's bottom minus half the
                    // current word's height.
                    bbx = a - c.Region.Height / 2;
                    a = c.Region.Bottom;
                    y = c.Region.Top;
                    if (y < by)
                    {
                        by = y;
                    }
                    if (a > bx)
                    {
                        bx = a;
                    }


                    // bk only shrinks, and only to a height above 60, so the height-based
                    // tolerances follow the smallest normal-sized word on the line.
                    if (c.Region.Height < bk && c.Region.Height > 60)
                        bk = c.Region.Height;
                }
                else
                {
                    // A word that passes no test starts a new line and becomes the reference for
                    // every edge. first is set again so the next joining word re-anchors the line.
                    intLine = intLine + 1;
                    first = true;
                    c.Line = intLine;
                    a = c.Region.Bottom;
                    y = c.Region.Top;
                    by = y;
                    bx = a;
                    bk = c.Region.Height;
                    b = y;
                    x = a;
                    bbx = a - bk / 2;
                }
                wordsNew[inx] = c;
                inx = inx + 1;
            }

            reader.NumberofLines = intLine;
            
            inx = 0;
            for (int i = 1; i <= intLine; i++)
            {
                foreach (OcrItem d in words.Where(c => c.Line == i).OrderBy(c => c.Region.Left))
                {
                    wordsNew[inx] = d;
                    inx = inx + 1;
                }
            }


            reader.Words = wordsNew;
            words = null;
        }

        /// <summary>
        /// InitializeCoordinatesNew must run first, because it sets _isSdk16Or19, which chooses the
        /// word reader below. Picture zones are loaded after lines are built, and the
        /// initialization state is set last.
        /// </summary>
        public SinglePageResultReader InitializeReader(XElement pageElement, int page, int maxWords)
        {
            SinglePageResultReader reader = new SinglePageResultReader();
            
            reader.MaximumWords = maxWords;
            reader.Page = page;

            InitializeCoordinatesNew(pageElement, reader);
            if (_isSdk16Or19)
            {
                initializeOcrNewV16orV19(pageElement, maxWords, reader);
            }
            else
            {
                initializeOcrNewPreV16(pageElement, maxWords, reader);
            }

            reader.InitializeWordGroups();
            reader.InitializeLines();

            LoadPictureZonesFromReader(reader, pageElement);
            reader.Initialized = true;
            if (reader.InitializationType != OcrInitializeationType.MaxWordBreakUp)
            {
                reader.InitializationType = OcrInitializeationType.Initialized;
            }

            return reader;
        }

        /// <summary>
        /// An empty path throws ArgumentNullException here, where CreateOcrOld throws
        /// ArgumentException. Any failure in the LINQ path is logged, and also written to the
        /// console in an interactive session. Then the XPath path parses the same file again. If
        /// that also fails, an OperationCanceledException carrying the path and the second error is
        /// thrown.
        /// </summary>
        public List<SinglePageResultReader> CreateOcr(string ocrFile, int page, int maxWords)
        {
            if (string.IsNullOrEmpty(ocrFile))
            {
                throw new ArgumentNullException("ocrFile");
            }
            if (!File.Exists(ocrFile))
            {
                throw new FileNotFoundException(ocrFile);
            }

            try
            {
                XElement doc = XElement.Load(ocrFile);
                return CreateOcr(page, maxWords, doc);
            }
            catch (Exception ex)
            {
                if (Environment.UserInteractive)
                {
                    Console.WriteLine(ex);
                }
                _log.Error(ex);

                try
                {
                    return CreateOcrOld(ocrFile, page, maxWords);
                }
                catch (Exception ex2)
                {
                    _log.Error(ex2);
                    throw new OperationCanceledException(string.Format("CreateOcr failed! {0} seems to be corrupt! {1}", ocrFile, ex2));
                }
            }
            
        }

        /// <summary>
        /// Page elements are found at any depth. Every page is returned; page only sets the first
        /// number, with 0 or less starting at 1. Example: page = 3 over three pages gives readers
        /// 3, 4 and 5, while CreateOcrOld(string) would return only the third page.
        /// </summary>
        private List<SinglePageResultReader> CreateOcr(int page, int maxWords, XElement doc)
        {
            XNamespace ns = "http://www.scansoft.com/omnipage/xml/ssdoc-schema3.xsd";
            IEnumerable<XElement> nodes = doc.Descendants(ns + "page");
            if (nodes == null)
            {
                throw new XmlException("No pages in xml file");
            }
            List<SinglePageResultReader> readerList = new List<SinglePageResultReader>();
            int _page = page > 0 ? page : 1;
            foreach (XElement node in nodes)
            {
                SinglePageResultReader spr = InitializeReader(node, _page, maxWords);
                readerList.Add(spr);
                _page++;
            }
            words = null;
            return readerList;
        }

        /// <summary>
        /// Any exception from the LINQ path, including one thrown while building a page, falls back
        /// to the XPath path on the same stream. That path rewinds the stream first.
        /// </summary>
        public List<SinglePageResultReader> CreateOcr(Stream stream, int page, int maxWords)
        {
            try
            {
                XElement doc = XElement.Load(XmlReader.Create(stream));
                return CreateOcr(page, maxWords, doc);
            }
            catch 
            {
                return CreateOcrOld(stream, page, maxWords);
            }
            
        }

        /// <summary>
        /// Walks every ln element on the page. Each line's underlined, italic and bold attributes
        /// apply to the wd elements directly under it, and each run element's own attributes apply
        /// to the wd elements inside that run. A word whose rectangle equals one already taken is
        /// skipped, because Rectangle compares by value. The words are then merged and handed to
        /// FindOutLines.
        /// </summary>
        private void initializeOcrNewV16orV19(XElement pageElement, int maxWords, SinglePageResultReader reader)
        {
            int page = reader.Page;
            List<OcrItem> wordList = new List<OcrItem>();
            List<Rectangle> rectangles = new List<Rectangle>();
            OcrItem e = new OcrItem();
            string fontName = "";
            string underLined = "";
            bool bold = false;
            bool italic = false;
            int baseLine = 0;
            int maxWordsCounter = 0;
            XAttribute italicAttribute = null;
            XAttribute underlinedAttribute = null;
            XAttribute boldAttribute = null;
            XNamespace ns = "http://www.scansoft.com/omnipage/xml/ssdoc-schema3.xsd";
            IEnumerable<XElement> lnElements = pageElement.Descendants(ns + "ln");
            foreach (XElement lnElement in lnElements)
            {
                // baseLine is required on every line; without it the whole LINQ path fails and
                // CreateOcr falls back to the XPath parser.
                baseLine = int.Parse(lnElement.Attribute("baseLine").Value);
                underlinedAttribute = lnElement.Attribute("underlined");
                if (underlinedAttribute != null)
                {
                    underLined = underlinedAttribute.Value;
                }
                else
                {
                    underLined = "none";
                }

                italicAttribute = lnElement.Attribute("italic");
                if (italicAttribute != null)
                {
                    // bool.Parse accepts only true or false in any letter case. Any other value
                    // throws and also sends the page to the fallback parser.
                    italic = bool.Parse(lnElement.Attribute("italic").Value);
                }
                else
                {
                    italic = false;
                }
                boldAttribute = lnElement.Attribute("bold");
                if(boldAttribute!=null)
                {
                    bold = bool.Parse(lnElement.Attribute("bold").Value);
                }
                else
                {
                    bold = false;
                }


                foreach (XElement w in lnElement.Elements(ns + "wd"))
                {
                    // Counted before the duplicate check, so repeated rectangles still use up the
                    // word limit in this reader.
                    maxWordsCounter++;
                    e = new OcrItem();
                    e.Region.X = int.Parse(w.Attribute("l").Value);
                    e.Region.Y = int.Parse(w.Attribute("t").Value);
                    e.Region.Width = int.Parse(w.Attribute("r").Value) - int.Parse(w.Attribute("l").Value);
                    e.Region.Height = int.Parse(w.Attribute("b").Value) - int.Parse(w.Attribute("t").Value);
                    if (!rectangles.Contains(e.Region))
                    {

                        string txt = w.Value;
                        txt = txt.Replace("&lt;", "<");
                        txt = txt.Replace("&gt;", ">");
                        txt = txt.Replace("&quot;", "\"");
                        txt = txt.Replace("&apos;", "'");
                        txt = txt.Replace("&amp;", "&");
                        txt = txt.Replace("\r", string.Empty);
                        // Removes a line feed, the spaces after it and one more line feed if
                        // present. Example: "ab\n  \ncd" becomes "abcd".
                        txt = Regex.Replace(txt, @"\n( )*\n?", "");
                        e.Text = txt;
                        e.Page = page;
                        e.Underlined=underLined;
                        e.Italic = italic;
                        e.Bold = bold;
                        e.BaseLine=baseLine;


                        rectangles.Add(e.Region);
                        wordList.Add(e);
                    }
                }

                //check if words are inside  <run>
                foreach (XElement r in lnElement.Elements(ns + "run"))
                {
                    underlinedAttribute = r.Attribute("underlined");
                    if (underlinedAttribute != null)
                    {
                        underLined = underlinedAttribute.Value;
                    }
                    else
                    {
                        underLined = "none";
                    }

                    italicAttribute = r.Attribute("italic");
                    if (italicAttribute != null)
                    {
                        italic = bool.Parse(r.Attribute("italic").Value);
                    }
                    else
                    {
                        italic = false;
                    }
                    boldAttribute = r.Attribute("bold");
                    if (boldAttribute != null)
                    {
                        bold = bool.Parse(r.Attribute("bold").Value);
                    }
                    else
                    {
                        bold = false;
                    }

                    foreach (XElement w in r.Elements(ns + "wd"))
                    {
                        maxWordsCounter++;
                        e = new OcrItem();
                        e.Region.X = int.Parse(w.Attribute("l").Value);
                        e.Region.Y = int.Parse(w.Attribute("t").Value);
                        e.Region.Width = int.Parse(w.Attribute("r").Value) - int.Parse(w.Attribute("l").Value);
                        e.Region.Height = int.Parse(w.Attribute("b").Value) - int.Parse(w.Attribute("t").Value);
                        if (!rectangles.Contains(e.Region))
                        {
                            // Words inside runs are cleaned by MainOcrTextNormalizer instead of
                            // the manual entity replacement used for direct words. A result that
                            // is empty or only whitespace is dropped and not counted.
                            string txt = MainOcrTextNormalizer.Normalize(w.Value);
                            if (string.IsNullOrWhiteSpace(txt))
                            {
                                maxWordsCounter--;
                                continue;
                            }
                            e.Text = txt;
                            e.Page = page;
                            e.Font = fontName;
                            e.Underlined = underLined;
                            e.Italic = italic;
                            e.Bold = bold;
                            e.BaseLine = baseLine;

                            rectangles.Add(e.Region);
                            wordList.Add(e);
                        }
                    }
                }
                // Checked once per ln element after all its words, with >=. Words read so far are
                // kept and still merged and split into lines. Example: maxWords = 100 and a line
                // that brings the count from 95 to 103 keeps all 103 words and stops.
                if (maxWords > 0 && maxWordsCounter >= maxWords)
                {
                    reader.InitializationType = OcrInitializeationType.MaxWordBreakUp;
                    _log.Warn(string.Format("Break by WaxWords: {0} on Page {1}", maxWords, reader.Page));
                    break;
                }
            }
            wordList = new OcrItemListJoin().JoinOCRWords(wordList);
            reader.Words = wordList.ToArray();
            FindOutLines(reader);

        }

        /// <summary>
        /// Same walk as the V16/V19 reader, with three differences. Only new rectangles are
        /// counted, every word's text gets the manual entity replacement with no whitespace filter,
        /// and Font is never set.
        /// </summary>
        private void initializeOcrNewPreV16(XElement pageElement, int maxWords, SinglePageResultReader reader)
        {
            int page = reader.Page;
            List<OcrItem> wordList = new List<OcrItem>();
            OcrItem e = new OcrItem();
            string underLined = "";
            bool bold = false;
            bool italic = false;
            int baseLine = 0;
            int maxWordsCounter = 0;
            XAttribute italicAttribute = null;
            XAttribute underlinedAttribute = null;
            XAttribute boldAttribute = null;
            XNamespace ns = "http://www.scansoft.com/omnipage/xml/ssdoc-schema3.xsd";
            var allLnElements = pageElement.Descendants(ns + "ln");
            List<Rectangle> rectangles = new List<Rectangle>();
            foreach (XElement lnElement in allLnElements)
            {
                baseLine = int.Parse(lnElement.Attribute("baseLine").Value);
                underlinedAttribute = lnElement.Attribute("underlined");
                if (underlinedAttribute != null)
                {
                    underLined = underlinedAttribute.Value;
                }
                else
                {
                    underLined = "none";
                }

                italicAttribute = lnElement.Attribute("italic");
                if (italicAttribute != null)
                {
                    italic = bool.Parse(lnElement.Attribute("italic").Value);
                }
                else
                {
                    italic = false;
                }
                boldAttribute = lnElement.Attribute("bold");
                if (boldAttribute != null)
                {
                    bold = bool.Parse(lnElement.Attribute("bold").Value);
                }
                else
                {
                    bold = false;
                }
                foreach (XElement w in lnElement.Elements(ns + "wd"))
                {

                    e = new OcrItem();
                    e.Region.X = int.Parse(w.Attribute("l").Value);
                    e.Region.Y = int.Parse(w.Attribute("t").Value);
                    e.Region.Width = int.Parse(w.Attribute("r").Value) - int.Parse(w.Attribute("l").Value);
                    e.Region.Height = int.Parse(w.Attribute("b").Value) - int.Parse(w.Attribute("t").Value);
                    if (!rectangles.Contains(e.Region))
                    {
                        rectangles.Add(e.Region);
                        maxWordsCounter++;
                        string txt = w.Value;
                        txt = txt.Replace("&lt;", "<");
                        txt = txt.Replace("&gt;", ">");
                        txt = txt.Replace("&quot;", "\"");
                        txt = txt.Replace("&apos;", "'");
                        txt = txt.Replace("&amp;", "&");
                        txt = txt.Replace("\r", string.Empty);
                        txt = Regex.Replace(txt, @"\n( )*\n?", "");
                        e.Text = txt;
                        e.Page = page;
                        e.Underlined = underLined;
                        e.Italic = italic;
                        e.Bold = bold;
                        e.BaseLine = baseLine;

                        wordList.Add(e);
                    }
                }

                //check if words are inside  <run>
                foreach (XElement r in lnElement.Elements(ns + "run"))
                {
                    underlinedAttribute = r.Attribute("underlined");
                    if (underlinedAttribute != null)
                    {
                        underLined = underlinedAttribute.Value;
                    }
                    else
                    {
                        underLined = "none";
                    }

                    italicAttribute = r.Attribute("italic");
                    if (italicAttribute != null)
                    {
                        italic = bool.Parse(r.Attribute("italic").Value);
                    }
                    else
                    {
                        italic = false;
                    }
                    boldAttribute = r.Attribute("bold");
                    if (boldAttribute != null)
                    {
                        bold = bool.Parse(r.Attribute("bold").Value);
                    }
                    else
                    {
                        bold = false;
                    }


                    foreach (XElement w in r.Elements(ns + "wd"))
                    {
                       
                        e = new OcrItem();
                        e.Region.X = int.Parse(w.Attribute("l").Value);
                        e.Region.Y = int.Parse(w.Attribute("t").Value);
                        e.Region.Width = int.Parse(w.Attribute("r").Value) - int.Parse(w.Attribute("l").Value);
                        e.Region.Height = int.Parse(w.Attribute("b").Value) - int.Parse(w.Attribute("t").Value);
                        if (!rectangles.Contains(e.Region))
                        {
                            maxWordsCounter++;
                            rectangles.Add(e.Region);
                            string txt = w.Value;
                            txt = txt.Replace("&lt;", "<");
                            txt = txt.Replace("&gt;", ">");
                            txt = txt.Replace("&quot;", "\"");
                            txt = txt.Replace("&apos;", "'");
                            txt = txt.Replace("&amp;", "&");
                            txt = txt.Replace("\r", string.Empty);
                            txt = Regex.Replace(txt, @"\n( )*\n?", "");
                            e.Text = txt;
                            e.Page = page;
                            e.Underlined = underLined;
                            e.Italic = italic;
                            e.Bold = bold;
                            e.BaseLine = baseLine;

                            wordList.Add(e);
                        }
                    }
                }
                // Here the limit uses > and is checked after a whole line. Words read so far are
                // kept, and the page is still joined and split into lines.
                if (maxWords > 0 && maxWordsCounter > maxWords)
                {
                    reader.InitializationType = OcrInitializeationType.MaxWordBreakUp;
                    _log.Warn(string.Format("Break by WaxWords: {0} on Page {1}", maxWords, reader.Page));
                    break;
                }
            }
            wordList = new OcrItemListJoin().JoinOCRWords(wordList);
            reader.Words = wordList.ToArray();
            FindOutLines(reader);
        }
        /// <summary>
        /// Reads page size, resolution, size and orientation from the first theoreticalPage and
        /// source descendants, and sets _isSdk16Or19. A missing ocr-vers attribute or a missing
        /// theoreticalPage or source element throws, which makes CreateOcr fall back to the XPath
        /// parser.
        /// </summary>
        internal void InitializeCoordinatesNew(XElement pageElement, SinglePageResultReader reader)
        {
            try
            {
                XNamespace ns = "http://www.scansoft.com/omnipage/xml/ssdoc-schema3.xsd";

                string sdkVersion = pageElement.Attribute("ocr-vers").Value;
                // Only these two exact ocr-vers strings select the V16/V19 word reader; any other
                // value selects the pre-V16 reader.
                bool isSDKv19 = sdkVersion=="OmniPageCSDK16" || sdkVersion == "OmniPageCSDK19" ;

                _isSdk16Or19 = isSDKv19;

                bool doResize = false;
                // app-vers is optional. Only an exact match with this value turns on the size
                // conversion for files from other ocr-vers values.
                if(pageElement.Attribute("app-vers")!=null)
                {
                    if (pageElement.Attribute("app-vers").Value == "ArcFlow")
                    {
                        doResize = true;
                    }
                }

                IEnumerable<XElement> theoreticalPage = pageElement.Descendants(ns + "theoreticalPage");
                reader.ImageWidth = Convert.ToInt32(theoreticalPage.ElementAt(0).Attribute("width").Value);
                reader.ImageHeight = Convert.ToInt32(theoreticalPage.ElementAt(0).Attribute("height").Value);

                XElement nodeSource = pageElement.Descendants(ns + "source").ElementAt(0);
                reader.DpiX = Convert.ToInt32(nodeSource.Attribute("dpix").Value);
                reader.DpiY = Convert.ToInt32(nodeSource.Attribute("dpiy").Value);

                // The condition reduces to isSDKv19 || doResize. Width and height are converted
                // with PixelToTwips using the DPI of their own axis, so the DPI has to be read
                // first. SizeX and SizeY are stored unconverted.
                if (isSDKv19 || (!isSDKv19 && doResize))
                {
                    reader.ImageWidth = reader.ImageWidth.PixelToTwips(reader.DpiX);
                    reader.ImageHeight = reader.ImageHeight.PixelToTwips(reader.DpiY);
                }
                
                reader.SizeX = Convert.ToInt32(nodeSource.Attribute("sizex").Value);
                reader.SizeY = Convert.ToInt32(nodeSource.Attribute("sizey").Value);
                if (nodeSource.Attribute("orientation") != null)
                {
                    reader.Orientation = Convert.ToInt32(nodeSource.Attribute("orientation").Value);
                }
            }
            
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// With the flag off, PictureZones is left untouched and no pictureZone element is read.
        /// </summary>
        private void LoadPictureZonesFromReader(SinglePageResultReader reader, XElement pageElement)
        {
            if (loadPictureZones)
            {
                reader.PictureZones = new List<Rectangle>();
                CreateZones(pageElement, reader.PictureZones);
            }
        }

        /// <summary>
        /// Every pictureZone element at any depth under the page becomes one rectangle, in document
        /// order.
        /// </summary>
        private void CreateZones(XElement pageElement, List<Rectangle> zones)
        {
            XNamespace ns = "http://www.scansoft.com/omnipage/xml/ssdoc-schema3.xsd";
            string tagName = "";
            /*<pictureZone l="23300" t="36229" r="90270" b="50721" score="8935" colorScore="8935" />*/
            tagName = "pictureZone";
            IEnumerable<XElement> rectangleElements = pageElement.Descendants(ns + tagName);
            foreach (var rectangleElement in rectangleElements)
            {
                CreateRegion(rectangleElement, zones);
            }
            
        }

        /// <summary>
        /// Turns l, t, r and b into x, y, width and height. Example from the sample: l 23300 and r
        /// 90270 give width 66970, and t 36229 and b 50721 give height 14492. Missing or
        /// non-numeric attributes throw.
        /// </summary>
        private void CreateRegion(XElement element, List<Rectangle> zones)
        {
            /*
             *<pictureZone l="23300" t="36229" r="90270" b="50721" score="8935" colorScore="8935" />
             */
            Rectangle r = new Rectangle(
                int.Parse(element.Attribute("l").Value),
                int.Parse(element.Attribute("t").Value),
                int.Parse(element.Attribute("r").Value) - int.Parse(element.Attribute("l").Value),
                int.Parse(element.Attribute("b").Value) - int.Parse(element.Attribute("t").Value));
            zones.Add(r);
        }

		#region IOcrPlugin Member

		/// <summary>
		/// Always reports OcrType.Nuance, whatever the input.
		/// </summary>
		public OcrType OcrType
		{
			get { return OcrType.Nuance; }
		}

        /// <summary>
        /// Both LINQ word readers call this after storing the merged words, so line detection runs
        /// on the final word list.
        /// </summary>
        public void FindOutLines(SinglePageResultReader reader)
        {
            reader.FindOutLines();
        }

        #endregion
    }
}
