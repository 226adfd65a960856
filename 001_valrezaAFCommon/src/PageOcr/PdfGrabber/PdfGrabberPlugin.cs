/*
 * Turns a PdfGrabber XML export into SinglePageResultReader objects, one per Page element. Within
 * a page, each Item whose first child element is not named Name becomes an OcrItem with text, a
 * box from its Dimension element and a bold flag from its font name. InitializeOcrNew hands the
 * words to the reader and runs its line detection. InitializeReader then adds the image size, a
 * fixed DPI of 200, word groups and lines. The file overload reads only top-level Page elements
 * and drops leading pages, while the stream overload takes Page elements at any depth and drops
 * none.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr.Nuance;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace valreza.AF.Common.PageOcr.PdfGrabber
{
    [Serializable]
    public class PdfGrabberPlugin : IOcrPlugin, IMultiPageResultReader, ISinglePageResultReader
    {
        /// <summary>
        /// Words of the page being read. The field is reset to null at the start of each page, so a
        /// page with no Item elements, or one broken up by maxWords, hands the reader null Words.
        /// </summary>
        private OcrItem[] words;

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
            try
            {
                // Each page whose first word item contains PdfGrabber removes one more page from
                // the front of the sequence. The loop enumerates the sequence as it was before any
                // skip.
                var xmlPageList = XElement.Load(ocrFile).Elements("Page");
                foreach (var xmlPage in xmlPageList)
                {
                    var words = xmlPage.Descendants("Item").Where(word => word.Descendants().First().Name != "Name");
                    if (words.Any() && words.First().Value.Contains("PdfGrabber"))
                    {
                        xmlPageList = xmlPageList.Skip(1);
                    }
                }

                List<SinglePageResultReader> readerList = new List<SinglePageResultReader>();
                if (xmlPageList == null)
                {
                    throw new XmlException("no pages in xml file");
                }
                // Pages are numbered from 1 after the skipped ones. Page 0 selects every page, and
                // a number beyond the count yields an empty list.
                int pageNumber = 1;
                foreach (XElement xmlPage in xmlPageList)
                {
                    if ((page == 0) || (pageNumber == page))
                    {
                        readerList.Add(this.InitializeReader(xmlPage, pageNumber, maxWords));
                    }
                    pageNumber++;
                }
                return readerList;
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// No pages are dropped here, so the same export read from a stream can number its pages
        /// differently from the file overload.
        /// </summary>
        public List<SinglePageResultReader> CreateOcr(Stream stream, int page, int maxWords)
        {
            try
            {
                IEnumerable<XElement> pageElements = XElement.Load(XmlReader.Create(stream)).Descendants("Page");
                List<SinglePageResultReader> readerList = new List<SinglePageResultReader>();
                if (pageElements == null)
                {
                    throw new XmlException("no pages in xml file");
                }
                int pageNumber = 1;
                foreach (XElement xmlPage in pageElements)
                {
                    if ((page == 0) || (pageNumber == page))
                    {
                        readerList.Add(this.InitializeReader(xmlPage, pageNumber, maxWords));
                    }
                    pageNumber++;
                }
                return readerList;
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// InitializeOcrNew already runs line detection on the reader, so word groups and lines are
        /// built after it. A page marked MaxWordBreakUp is still flagged Initialized but keeps that
        /// type.
        /// </summary>
        public SinglePageResultReader InitializeReader(XElement pageElement, int page, int maxWords)
        {
            try
            {
                SinglePageResultReader reader = new SinglePageResultReader();
                reader.Page = page;
                reader.MaximumWords = maxWords;
                this.InitializeOcrNew(pageElement, maxWords, reader);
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
            catch (Exception exception)
            {
                throw exception;
            }
        }

        private void InitializeOcrNew(XElement pageElement, int maxWords, SinglePageResultReader reader)
        {
            int pageNumber = reader.Page;
            this.words = null;
            new StringBuilder();
            new List<string>();
            new List<OcrItem>();
            int wordCount = 0;
            try
            {
                IEnumerable<XElement> items = pageElement.Descendants("Item");
                // A page without Item elements keeps null words and is not marked as broken up.
                if (items.Count<XElement>() != 0)
                {
                    items = from word in items.Where<XElement>(word => word.Descendants().First<XElement>().Name != "Name")
                                 select word;
                    // Returning here still runs the finally block below, which sets the reader's
                    // Words to null, and it skips FindOutLines.
                    if (items.Count<XElement>() > maxWords)
                    {
                        reader.InitializationType = OcrInitializeationType.MaxWordBreakUp;
                        return;
                    }
                    this.words = new OcrItem[items.Count<XElement>()];
                    OcrItem item = null;
                    int top = 0;
                    int left = 0;
                    int width = 0;
                    int height = 0;
                    int index = 0;
                    foreach (XElement itemElement in items)
                    {
                        item = new OcrItem();
                        item.Page = pageNumber;
                        wordCount++;
                        XElement textElement = itemElement.Element("Text");
                        if (textElement != null)
                        {
                            string text = textElement.Value;
                            text = text.Replace("&lt;", "<");
                            text = text.Replace("&gt;", ">");
                            text = text.Replace("&quot;", '"'.ToString());
                            text = text.Replace("&apos;", "'");
                            // "&amp;" is replaced last, so a text like "&amp;lt;" ends up as
                            // "&lt;" and is not decoded twice.
                            text = text.Replace("&amp;", "&");
                            text = text.Replace("\r", string.Empty);
                            text = text.Replace("\n", string.Empty);
                            item.Text = text;
                        }
                        // Items with missing or empty text take the value of their Image element
                        // instead.
                        if (string.IsNullOrEmpty(item.Text))
                        {
                            XElement imageElement = itemElement.Element("Image");
                            if (imageElement != null)
                            {
                                item.Text = imageElement.Value;
                            }
                        }
                        XElement dimensionElement = itemElement.Element("Dimension");
                        if (dimensionElement != null)
                        {
                            // Coordinates may use a comma as decimal separator; it is turned into
                            // a dot and parsed invariantly. Convert.ToInt32 rounds half to even,
                            // so "12,5" gives 12 and "13,5" gives 14. An item without Dimension
                            // keeps the default region of a new OcrItem.
                            top = Convert.ToInt32(Convert.ToDouble(dimensionElement.Element("Top").Value.Replace(',', '.'), CultureInfo.InvariantCulture));
                            left = Convert.ToInt32(Convert.ToDouble(dimensionElement.Element("Left").Value.Replace(',', '.'), CultureInfo.InvariantCulture));
                            width = Convert.ToInt32(Convert.ToDouble(dimensionElement.Element("Width").Value.Replace(',', '.'), CultureInfo.InvariantCulture));
                            height = Convert.ToInt32(Convert.ToDouble(dimensionElement.Element("Height").Value.Replace(',', '.'), CultureInfo.InvariantCulture));
                            item.Region.X=left;
                            item.Region.Y=top;
                            // Width and height are given directly here rather than derived from
                            // edges.
                            item.Region.Width=width;
                            item.Region.Height=height;
                        }
                        XElement fontElement = itemElement.Element("Font");
                        if (fontElement != null)
                        {
                            XElement fontNameElement = fontElement.Element("Name");
                            if (fontNameElement != null)
                            {
                                // The check is case-sensitive, so a font name containing bold in
                                // lower case does not set Bold.
                                item.Bold = fontNameElement.Value.Contains("Bold");
                            }
                        }
                        this.words[index] = item;
                        index++;
                    }
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
            finally
            {
                // Runs on every exit, including the early maxWords return and a thrown exception,
                // so the reader gets whatever words array is current.
                reader.Words = this.words;
            }
            // Reached only when the page was read completely.
            this.FindOutLines(reader);
        }

        /// <summary>
        /// Image size is optional. Without a Dimensions element, or with Width or Height missing,
        /// the reader's size is left unset; "612,0" becomes 612. DPI is fixed at 200 whatever the
        /// export contains.
        /// </summary>
        internal void InitializeCoordinatesNew(XElement pageElement, SinglePageResultReader reader)
        {
            try
            {
                XElement dimensionsElement = pageElement.Element("Dimensions");
                if (dimensionsElement != null)
                {
                    XElement widthElement = dimensionsElement.Element("Width");
                    XElement heightElement = dimensionsElement.Element("Height");
                    if ((widthElement != null) && (heightElement != null))
                    {
                        reader.ImageWidth = Convert.ToInt32(Convert.ToDouble(widthElement.Value.Replace(',', '.'), CultureInfo.InvariantCulture));
                        reader.ImageHeight = Convert.ToInt32(Convert.ToDouble(heightElement.Value.Replace(',', '.'), CultureInfo.InvariantCulture));
                    }
                }
                reader.DpiX = 200;
                reader.DpiY = 200;
                reader.SizeX = 0;
                reader.SizeY = 0;
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Nur für die Schnittstellen-kompatibilität vorhanden
        /// </summary>
        public bool LoadPictureZones
        {
            // Always reads false and ignores assignments.
            get { return false; }
            set { }
        }



        /// <summary>
        /// Delegates to the reader; InitializeOcrNew calls it for each completely read page.
        /// </summary>
        public void FindOutLines(SinglePageResultReader reader)
        {
            reader.FindOutLines();
        }

        public OcrType OcrType { get { return OcrType.PdfGrabber; } }
    }
}
