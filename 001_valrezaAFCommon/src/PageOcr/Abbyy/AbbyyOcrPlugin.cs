/*
 * Parses FineReader XML output into SinglePageResultReader objects, one for each selected page.
 * CreateOcr loads the XML from a path or a stream, walks the page elements in document order and
 * passes each selected page to InitializeReader. InitializeReader fills in the words first, then
 * the image size and resolution, and then has the reader build word groups and lines. Words are
 * assembled from charParams elements: a character flagged as a word start opens a new OcrItem, and
 * later characters extend its text and box until the next start. The namespace field is shared
 * state, and CreateOcr assigns it before every parse.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Xml.Linq;
using System.Xml;
using valreza.AF.Common.Extensions;

namespace valreza.AF.Common.PageOcr.Abbyy
{
    using Logging;

    [Serializable]
    public class AbbyyOcrPlugin : IOcrPlugin
    {
        /// <summary>
        /// Static logger; in this class it only reports the word-limit break.
        /// </summary>
        [NonSerialized] private static readonly ILog _log = LogManager.GetLogger(typeof(AbbyyOcrPlugin));
        /// <summary>
        /// Element names are matched in this FineReader 6 schema namespace, while attributes such
        /// as width or l are read without a namespace. Because the field is NonSerialized, a
        /// deserialized instance holds null here.
        /// </summary>
        [NonSerialized] private XNamespace def = "http://www.abbyy.com/FineReader_xml/FineReader6-schema-v1.xml";
        /// <summary>
        /// The only instance field without NonSerialized, so it is the only one kept when an
        /// instance is serialized.
        /// </summary>
        private bool loadPictureZones;

        [NonSerialized()] private OcrItem[] words;

        public bool LoadPictureZones
        {
            get { return loadPictureZones; }
            set { loadPictureZones = value; }
        }

        #region IOcrPlugin Members

        /// <summary>
        /// Pages are numbered 1 and up by their position in document order. A page of 0 selects
        /// every page, and a page number past the end yields an empty list. maxWords is passed on
        /// unchanged, and 0 or less means no limit.
        /// </summary>
        public List<SinglePageResultReader> CreateOcr(string ocrFile, int page, int maxWords)
        {
            try
            {
                // A null or empty path fails before any file access, and a missing file raises
                // FileNotFoundException carrying the path.
                if (string.IsNullOrEmpty(ocrFile))
                {
                    throw new ArgumentNullException("XmlFile");
                }
                if (!File.Exists(ocrFile))
                {
                    throw new FileNotFoundException(ocrFile);
                }
                // Assigned before the first lookup so that an instance restored from
                // serialization, whose field is null, still matches the elements.
                def = "http://www.abbyy.com/FineReader_xml/FineReader6-schema-v1.xml";
                XElement root = XElement.Load(ocrFile);
                var pages = root.Descendants(def + "page");
                if (pages == null)
                {
                    throw new XmlException("No pages in xml file");
                }
                List<SinglePageResultReader> sprrs = new List<SinglePageResultReader>();
                int pageCount = 1;
                foreach (var pg in pages)
                {
                    // With three pages and page 2, pageCount 1 is skipped, 2 is added and 3 is
                    // skipped, so the list holds one reader whose Page is 2.
                    if (page == 0 || pageCount == page)
                    {

                        sprrs.Add(InitializeReader(pg, pageCount, maxWords));
                    }
                    pageCount++;
                }
                words = null;
                return sprrs;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public List<SinglePageResultReader> CreateOcr(Stream stream, int page, int maxWords)
        {
            try
            {
                var read = XmlReader.Create(stream);
                XElement root = XElement.Load(read);
                // Assigned after the load but before Descendants, which is its first use in this
                // method.
                def = "http://www.abbyy.com/FineReader_xml/FineReader6-schema-v1.xml";
                var pages = root.Descendants(def + "page");
                if(pages == null)
                {
                    throw new XmlException("no pages in xml file");
                }
                List<SinglePageResultReader> sprrs = new List<SinglePageResultReader>();
                int pageCount = 1;
                foreach (var pg in pages)
                {
                    if (page == 0 || pageCount == page)
                    {
                        sprrs.Add(InitializeReader(pg, pageCount, maxWords));
                    }
                    pageCount++;
                }
                words = null;
                return sprrs;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The order matters: words are read before size and resolution, and both come before the
        /// reader builds word groups and lines. A MaxWordBreakUp set during word parsing is kept,
        /// and any other value becomes Initialized.
        /// </summary>
        public SinglePageResultReader InitializeReader(XElement pageElement, int page, int maxWords)
        {
            try
            {
                SinglePageResultReader spr = new SinglePageResultReader();
                spr.Page = page;
                spr.MaximumWords = maxWords;
                initializeOcrNew(pageElement, maxWords, spr);
                InitializeCoordinatesNew(pageElement, spr);
                spr.InitializeWordGroups();
                spr.InitializeLines();
                spr.Initialized = true;
                if (spr.InitializationType != OcrInitializeationType.MaxWordBreakUp)
                {
                    spr.InitializationType = OcrInitializeationType.Initialized;
                }
                return spr;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// All three attributes must be present and numeric. A missing one throws
        /// NullReferenceException and a non-numeric one throws FormatException. The single
        /// resolution attribute serves both axes, so DpiX always equals DpiY.
        /// </summary>
        internal void InitializeCoordinatesNew(XElement pageElement, SinglePageResultReader reader)
        {
            try
            {
                reader.ImageWidth = Convert.ToInt32(pageElement.Attribute("width").Value);
                reader.ImageHeight = Convert.ToInt32(pageElement.Attribute("height").Value);
                reader.DpiX = Convert.ToInt32(pageElement.Attribute("resolution").Value);
                reader.DpiY = Convert.ToInt32(pageElement.Attribute("resolution").Value);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void initializeOcrNew(XElement pageElement, int maxWords, SinglePageResultReader reader)
        {
            List<OcrItem> wordsL = new List<OcrItem>();
            var chars = pageElement
                .Descendants(def + "charParams");
            string currentText = string.Empty;
            OcrItem currentItem = null;
            Rectangle currentRegion = Rectangle.Empty;
            int l = 0, t = 0, r = 0, b = 0;
            XAttribute attr = null;
            foreach (var item in chars)
            {
                // A character without a wordStart attribute is skipped entirely and adds neither
                // text nor area to any word.
                attr = item.Attribute("wordStart");
                if (attr != null)
                {
                    if (attr.Value == "true")
                    {
                        // Starting a word completes the previous one. An item's text, region and
                        // page are set only at this point or after the loop, so an item stays
                        // empty while its characters are still being read.
                        if (currentItem != null)
                        {
                            currentItem.Text = currentText;
                            currentItem.Region = currentRegion;
                            currentItem.Page = reader.Page;
                        }
                        currentText = string.Empty;
                        currentItem = new OcrItem();
                        wordsL.Add(currentItem);
                        // The limit is checked after the add. With maxWords 100, the 101st word
                        // start stops the page while the list holds 101 items. The unfilled last
                        // item is dropped, so reader.Words holds the first maxWords words.
                        if (maxWords > 0 && maxWords < wordsL.Count)
                        {
                            reader.InitializationType = OcrInitializeationType.MaxWordBreakUp;
                            _log.Warn(string.Format("Break by WaxWords: {0} on Page {1}", maxWords, reader.Page));
                            wordsL.RemoveAt(wordsL.Count - 1);
                            reader.Words = wordsL.ToArray();
                            FindOutLines(reader);
                            return;
                        }
                        // TryParse leaves 0 for a malformed number, while a missing attribute
                        // throws. For edges l 10, t 5, r 25 and b 20, the box starts at (10,5) and
                        // is 15 wide and 15 high.
                        int.TryParse(item.Attribute("l").Value, out l);
                        int.TryParse(item.Attribute("t").Value, out t);
                        int.TryParse(item.Attribute("r").Value, out r);
                        int.TryParse(item.Attribute("b").Value, out b);
                        currentRegion = new Rectangle(l, t, r - l, b - t);
                        currentText += item.Value; 
                    }
                    else
                    {
                        // Any wordStart value other than "true" continues the current word. The
                        // character's box is joined to the word's region through ConnectRectangle.
                        currentText += item.Value;
                        int.TryParse(item.Attribute("l").Value, out l);
                        int.TryParse(item.Attribute("t").Value, out t);
                        int.TryParse(item.Attribute("r").Value, out r);
                        int.TryParse(item.Attribute("b").Value, out b);
                        currentRegion =  currentRegion.ConnectRectangle(new Rectangle(l, t, r - l, b - t));
                    }
                }
            }
            // The last word has no following start, so it is completed here. When there are no
            // word starts at all, Words ends up empty.
            if (currentItem != null)
            {
                currentItem.Text = currentText;
                currentItem.Region = currentRegion;
                currentItem.Page = reader.Page;
            }
            reader.Words = wordsL.ToArray();
            FindOutLines(reader);            
        }
        /// <summary>
        /// Delegates to the reader. It runs after Words is set, both on the normal path and on the
        /// word-limit path.
        /// </summary>
        public void FindOutLines(SinglePageResultReader reader)
        {
            reader.FindOutLines();
        }

        public OcrType OcrType
        {
            // Constant tag naming this plugin's engine.
            get { return OcrType.Abbyy; }
        }

        #endregion
    }
}
