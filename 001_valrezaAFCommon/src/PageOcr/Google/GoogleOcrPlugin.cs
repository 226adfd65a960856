/*
 * Builds one SinglePageResultReader for each GooglePage element under the root's Pages element,
 * read from a file path or a stream. Pages are numbered from 1 in document order, and page 0
 * selects all of them. InitializeReader fills the reader's words first, then its image size and
 * DPI, and then lets the reader build word groups and lines. A page with more Word elements than
 * maxWords gets no words and is marked MaxWordBreakUp. The words field is overwritten for each
 * page, so one instance handles pages one after another.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr.Nuance;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace valreza.AF.Common.PageOcr.Google
{
    [Serializable]
    public class GoogleOcrPlugin : IOcrPlugin, IMultiPageResultReader, ISinglePageResultReader
    {
        /// <summary>
        /// Array for the page being read, handed to the reader as Words; it is replaced on each
        /// page and left unchanged when maxWords breaks a page up.
        /// </summary>
        private OcrItem[] words;
        private string xmlFile;
        /// <summary>
        /// Backing value for LoadPictureZones; this class only stores and returns it.
        /// </summary>
        private bool loadPictureZones;

        /// <summary>
        /// Checks the path, loads the whole document and returns readers only for the selected
        /// page: with five pages, page 3 gives one reader with Page 3, page 0 gives five readers,
        /// and page 9 gives an empty list.
        /// </summary>
        public List<SinglePageResultReader> CreateOcr(string ocrFile, int page, int maxWords)
        {
            if (string.IsNullOrEmpty(ocrFile))
            {
                throw new ArgumentNullException("XmlFile");
            }
            if (!File.Exists(ocrFile))
            {
                throw new FileNotFoundException(ocrFile);
            }
            IEnumerable<XElement> pageElements = XElement.Load(ocrFile).Element("Pages").Elements("GooglePage");
            List<SinglePageResultReader> readerList = new List<SinglePageResultReader>();
            if (pageElements == null)
            {
                throw new XmlException("no pages in xml file");
            }
            int pageNumber = 1;
            foreach (XElement pageElement in pageElements)
            {
                if ((page == 0) || (pageNumber == page))
                {
                    readerList.Add(this.InitializeReader(pageElement, pageNumber, maxWords));
                }
                pageNumber++;
            }
            return readerList;
        }

        /// <summary>
        /// Same page selection as the file overload, with the XML read from the stream instead of a
        /// checked path.
        /// </summary>
        public List<SinglePageResultReader> CreateOcr(Stream stream, int page, int maxWords)
        {
            XElement root = XElement.Load(XmlReader.Create(stream));
            IEnumerable<XElement> pageElements = root.Element("Pages").Elements("GooglePage");
            List<SinglePageResultReader> readerList = new List<SinglePageResultReader>();
            if (pageElements == null)
            {
                throw new XmlException("no pages in xml file");
            }
            int pageNumber = 1;
            foreach (XElement pageElement in pageElements)
            {
                if ((page == 0) || (pageNumber == page))
                {
                    readerList.Add(this.InitializeReader(pageElement, pageNumber, maxWords));
                }
                pageNumber++;
            }
            return readerList;
        }

        public bool LoadPictureZones
        {
            get { return loadPictureZones; }
            set { loadPictureZones = value; }
        }

        /// <summary>
        /// Word reading runs first because it may set MaxWordBreakUp. The reader is still flagged
        /// Initialized afterwards, and only a page without that mark has its type changed to
        /// Initialized.
        /// </summary>
        public SinglePageResultReader InitializeReader(XElement pageElement, int page, int maxWords)
        {
            SinglePageResultReader reader = new SinglePageResultReader();
            reader.Page = page;
            reader.MaximumWords = maxWords;
            this.initializeOcrNew(pageElement, maxWords, reader);
            this.InitializeCoordinatesNew(pageElement, reader);
            reader.InitializeWordGroups();
            reader.InitializeLines();
            reader.Initialized = true;
            if (reader.InitializationType != OcrInitializeationType.MaxWordBreakUp)
            {
                reader.InitializationType = OcrInitializeationType.Initialized;
            }
            return reader;
        }

        private void initializeOcrNew(XElement pageElement, int maxWords, SinglePageResultReader reader)
        {
            int pageNumber = reader.Page;
            new StringBuilder();
            new List<string>();
            new List<OcrItem>();
            int wordCount = 0;
            XElement resultsElement = pageElement.Element("Results");
            // Word elements are taken from any depth under the page. A count equal to maxWords is
            // accepted, while maxWords 0 breaks up every page that has at least one word.
            IEnumerable<XElement> wordElements = pageElement.Descendants("Word");
            if (wordElements.Count<XElement>() > maxWords)
            {
                reader.InitializationType = OcrInitializeationType.MaxWordBreakUp;
                return;
            }
            this.words = new OcrItem[wordElements.Count<XElement>()];
            OcrItem item = null;
            int index = 0;
            int top = 0;
            int left = 0;
            int right = 0;
            int bottom = 0;
            foreach (XElement wordElement in wordElements)
            {
                item = new OcrItem();
                item.Line = int.Parse(wordElement.Element("LineIndex").Value) + 1;
                item.Page = pageNumber;
                wordCount++;
                string text = wordElement.Element("Text").Value;
                // Entities are decoded with &amp; last, so "&amp;lt;" stays "&lt;" instead of
                // becoming "<". Carriage returns and line feeds are then dropped.
                text = text.Replace("&lt;", "<");
                text = text.Replace("&gt;", ">");
                text = text.Replace("&quot;", '"'.ToString());
                text = text.Replace("&apos;", "'");
                text = text.Replace("&amp;", "&");
                text = text.Replace("\r", string.Empty);
                text = text.Replace("\n", string.Empty);
                item.Text = text;
                top = int.Parse(wordElement.Element("Top").Value);
                left = int.Parse(wordElement.Element("Left").Value);
                bottom = int.Parse(wordElement.Element("Bottom").Value);
                // The right edge comes from the element named Rigth. Width and height are edge
                // differences, so Left 10 and Right 50 give Width 40.
                right = int.Parse(wordElement.Element("Rigth").Value);
                item.Region.X=left;
                item.Region.Y=top;
                item.Region.Width=right - left;
                item.Region.Height=bottom - top;
                this.words[index] = item;
                index++;
            }
            reader.Words = this.words;
            // NumberofLines is the highest one-based line number, or 0 for a page without words.
            reader.NumberofLines = this.words.Length > 0 ? this.words.Max<OcrItem>(c=>c.Line) : 0;
        }

        internal void InitializeCoordinatesNew(XElement pageElement, SinglePageResultReader reader)
        {
            try
            {
                // ImageWidth, ImageHeight, DpiX and DpiY must all be present and numeric; a
                // missing or bad element throws, and the exception goes on to the caller.
                reader.ImageWidth = Convert.ToInt32(pageElement.Element("ImageWidth").Value);
                reader.ImageHeight = Convert.ToInt32(pageElement.Element("ImageHeight").Value);
                
                reader.DpiX = Convert.ToInt32(pageElement.Element("DpiX").Value);
                reader.DpiY = Convert.ToInt32(pageElement.Element("DpiY").Value);
                reader.SizeX = 0;
                reader.SizeY = 0;
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Delegates line detection to the reader; InitializeReader does not call it.
        /// </summary>
        public void FindOutLines(SinglePageResultReader reader)
        {
            reader.FindOutLines();
        }

        public OcrType OcrType { get { return OcrType.Google; } }
    }
}
