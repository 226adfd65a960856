/*
 * Reads and writes an XML OCR format in which each page element carries width, height and DPI
 * attributes and holds wd word elements with l, t, r and b edges plus the word text. Loading turns
 * every page, in document order, into a SinglePageResultReader with its words, word groups and
 * lines built. It then fills zero DPI and height values on a page from the other pages. Writing
 * emits a document, version, source and pages structure with the same page and word attributes,
 * which CreateOcr can read back because it finds page elements at any depth.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

namespace valreza.AF.Common.PageOcr.Valreza 
{
    [Serializable]
    public class ValrezaOcrPlugin : IOcrPlugin, IMultiPageResultReader, ISinglePageResultReader
	{
		[NonSerialized]
		private static readonly ILog _log = LogManager.GetLogger(typeof(ValrezaOcrPlugin));

	    /// <summary>
	    /// Throws ArgumentNullException for a null or empty path and FileNotFoundException for a
	    /// missing file, then loads the whole document into memory.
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

	        XElement doc = XElement.Load(ocrFile);
	        return CreateOcr(page, maxWords, doc);
	    }

        /// <summary>
        /// The stream is parsed as XML with no further checks.
        /// </summary>
        public List<SinglePageResultReader> CreateOcr(Stream stream, int page, int maxWords)
        {
            XElement doc = XElement.Load(XmlReader.Create(stream));
            return CreateOcr(page, maxWords, doc);
        }

	    /// <summary>
	    /// Pages are numbered from the page argument, or from 1 when it is zero or negative, rising
	    /// by one per page element in document order; page 3 with two page elements gives pages 3
	    /// and 4. maxWords is passed to each page unchanged.
	    /// </summary>
	    private List<SinglePageResultReader> CreateOcr(int page, int maxWords, XElement doc)
	    {
	        IEnumerable<XElement> pageElements = doc.Descendants("page");
	        if (pageElements == null)
	        {
	            throw new XmlException("No pages in xml file");
	        }
	        List<SinglePageResultReader> list = new List<SinglePageResultReader>();
	        int pageCounter = page > 0 ? page : 1;
	        foreach (XElement pageElement in pageElements)
	        {
	            SinglePageResultReader reader = InitializeReader(pageElement, pageCounter, maxWords);
	            list.Add(reader);
	            pageCounter++;
	        }
	        FixWrongValues(list);
	        return list;
	    }

	    /// <summary>
	    /// The largest DpiX and DpiY over all pages replace both values on any page whose DpiX is
	    /// 0. The fallback height and width are taken from pages in order until one has a non-zero
	    /// height, read before that page's own FixWrongValues call; pages still at height 0
	    /// afterwards take them. Example: heights 0, 3300, 0 give the third page 3300, while the
	    /// first stays 0 because no height was known yet.
	    /// </summary>
	    private void FixWrongValues(List<SinglePageResultReader> pages)
	    {
	        if (pages.Any())
	        {
	            int firstDpix = pages.Max(x => x.DpiX);
	            int firstDpiy = pages.Max(x => x.DpiY);
                int firstHeight = 0;
                int firstWidth = 0;
	            foreach (SinglePageResultReader page in pages)
	            {
	                if (firstHeight == 0)
	                {
	                    firstHeight = page.ImageHeight;
	                    firstWidth = page.ImageWidth;
	                }

                    if (page.DpiX == 0)
	                {
	                    page.DpiX = firstDpix;
	                    page.DpiY = firstDpiy;
	                }

	                page.FixWrongValues();

	                if (page.ImageHeight == 0)
	                {
	                    page.ImageHeight = firstHeight;
	                    page.ImageWidth = firstWidth;
	                }
	            }
	        }
	    }

	    /// <summary>
	    /// Coordinates are set before the words, and word groups and lines are built only after
	    /// initializeOcr has set Words. A page cut short by the word limit keeps MaxWordBreakUp;
	    /// every other page is marked Initialized.
	    /// </summary>
	    private SinglePageResultReader InitializeReader(XElement pageElement, int page, int maxWords)
        {
            SinglePageResultReader result = new SinglePageResultReader();
	        result.MaximumWords = maxWords;
            result.Page = page;
            InitializeCoordinates(pageElement, result);
            initializeOcr(pageElement, maxWords, result);
            result.InitializeWordGroups();
            result.InitializeLines();
            result.Initialized = true;
            if (result.InitializationType != OcrInitializeationType.MaxWordBreakUp)
            {
                result.InitializationType = OcrInitializeationType.Initialized;
            }
            return result;
	    }

	    private void initializeOcr(XElement pageElement, int maxWords, SinglePageResultReader reader)
        {
            List<OcrItem> items = new List<OcrItem>();
            foreach (XElement wordElement in pageElement.Elements("wd"))
            {
                OcrItem word = new OcrItem();
                // Width and height are the right and bottom edges minus left and top: l=100, t=50,
                // r=180, b=70 gives an 80 by 20 rectangle at 100,50. A missing attribute makes
                // Attribute return null, so reading Value throws.
                word.Region = new Rectangle()
                                  {
                                      X = int.Parse(wordElement.Attribute("l").Value),
                                      Y = int.Parse(wordElement.Attribute("t").Value),
                                      Width = int.Parse(wordElement.Attribute("r").Value) - int.Parse(wordElement.Attribute("l").Value),
                                      Height = int.Parse(wordElement.Attribute("b").Value) - int.Parse(wordElement.Attribute("t").Value)
                                  };
                // The XML parser has already unescaped the text once; these replacements decode
                // one more level. "&amp;" goes last so its output is not decoded again: parsed
                // text "&amp;lt;" becomes "&lt;", not "<".
                string value = wordElement.Value;
                value = value.Replace("&lt;", "<");
                value = value.Replace("&gt;", ">");
                value = value.Replace("&quot;", "\"");
                value = value.Replace("&apos;", "'");
                value = value.Replace("&amp;", "&");

                // Carriage returns are dropped. Then each newline, with the spaces after it and an
                // optional second newline, is removed, so "ab\n  \ncd" becomes "abcd".
                value = value.Replace("\r", string.Empty);
                value = Regex.Replace(value, @"\n( )*\n?", "");

                word.Text = value;
                word.Page = reader.Page;
                items.Add(word);
                
                // The check runs after the word is added, so with maxWords 100 the page keeps 101
                // words; zero or a negative value means no limit.
                if (maxWords > 0 && items.Count > maxWords)
                {
                    reader.InitializationType = OcrInitializeationType.MaxWordBreakUp;
                    _log.Warn(string.Format("Break by WaxWords: {0} on Page {1}", maxWords, reader.Page));
                    break;
                }
            }
            
	        // The collected words go through OcrItemListJoin.JoinOCRWords, and that result, not
	        // the raw list, becomes Words before lines are found.
	        items = new OcrItemListJoin().JoinOCRWords(items);
            reader.Words = items.ToArray();
            FindOutLines(reader);
        }

        private void InitializeCoordinates(XElement pageElement, SinglePageResultReader reader)
        {
            // Convert.ToInt32 throws FormatException on non-numeric attributes. SizeX and SizeY
            // are derived from the image size and DPI through the TwipsToPixel extension.
            reader.ImageWidth = Convert.ToInt32(pageElement.Attribute("width").Value);
            reader.ImageHeight = Convert.ToInt32(pageElement.Attribute("height").Value);
            reader.DpiX = Convert.ToInt32(pageElement.Attribute("dpix").Value);
            reader.DpiY = Convert.ToInt32(pageElement.Attribute("dpiy").Value);
            reader.SizeX = reader.ImageWidth.TwipsToPixel(reader.DpiX);
            reader.SizeY = reader.ImageHeight.TwipsToPixel(reader.DpiY);
        }

	    public bool LoadPictureZones { get; set; }

        public void FindOutLines(SinglePageResultReader reader)
        {
            reader.FindOutLines();
        }

	    /// <summary>
	    /// Throws ArgumentNullException for a null reader. The writer is created on the path and
	    /// disposed once FillXmlWriter returns.
	    /// </summary>
	    public void WriteToFile(MultiPageResultReader reader, string ocrFile)
	    {
	        if (reader == null)
	        {
	            throw new ArgumentNullException("reader");
	        }

	        var settings = CreateXmlWriterSettings();
	        using (var writer = XmlWriter.Create(ocrFile, settings))
	        {
	            FillXmlWriter(reader, writer);
	        }
        }
	    /// <summary>
	    /// The writer is disposed before ToArray so all output is in the stream; the bytes are
	    /// UTF-16 as set by CreateXmlWriterSettings.
	    /// </summary>
	    public byte[] WriteToArray(MultiPageResultReader reader)
	    {
	        using (var ms = new MemoryStream())
	        {
	            var settings = CreateXmlWriterSettings();
	            using (var writer = XmlWriter.Create(ms, settings))
	            {
	                FillXmlWriter(reader, writer);
	            }
	            return ms.ToArray();
	        }
	    }

        /// <summary>
        /// Writes the whole document and closes the writer itself. Words are ordered by Line and
        /// then by left edge. The r and b attributes hold Region.Right and Bottom, so reading them
        /// back restores the same width and height.
        /// </summary>
        private static void FillXmlWriter(MultiPageResultReader reader, XmlWriter writer)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            writer.WriteStartDocument();
            writer.WriteComment("XML document generated using CaptureThis! Internal OCR FORMAT");
            writer.WriteStartElement("document");
            writer.WriteStartElement("version");
            writer.WriteValue("1.0");
            writer.WriteEndElement();
            writer.WriteStartElement("source");
            writer.WriteAttributeString("file", reader.Filename);
            writer.WriteEndElement();
            writer.WriteStartElement("pages");

            int tempPageCounter = 0;
            foreach (SinglePageResultReader spr in reader.OcrPages)
            {
                try
                {
                    writer.WriteStartElement("page");

                    tempPageCounter++;
                    // A page number below 1 is replaced by the page's 1-based position, and the
                    // new number is written back to the reader object as well as to the output.
                    if (spr.Page < 1)
                    {
                        spr.Page = tempPageCounter;
                    }

                    writer.WriteAttributeString("page", spr.Page.ToString());
                    writer.WriteAttributeString("dpix", spr.DpiX.ToString());
                    writer.WriteAttributeString("dpiy", spr.DpiY.ToString());
                    writer.WriteAttributeString("width", spr.ImageWidth.ToString());
                    writer.WriteAttributeString("height", spr.ImageHeight.ToString());

                    // A page with null Words is written with its attributes only.
                    if (spr.Words is object)
                    {
                        var sortedWords = spr.Words.OrderBy(x => x.Line).ThenBy(x => x.Region.Left).ToList();

                        foreach (OcrItem word in sortedWords)
                        {
                            try
                            {
                                writer.WriteStartElement("wd");
                                writer.WriteAttributeString("l", word.Region.Left.ToString());
                                writer.WriteAttributeString("t", word.Region.Top.ToString());
                                writer.WriteAttributeString("r", word.Region.Right.ToString());
                                writer.WriteAttributeString("b", word.Region.Bottom.ToString());

                                // Characters that XML cannot hold are removed; WriteValue escapes
                                // the rest.
                                string cleanText = XmlValidCharHelper.RemoveInvalidXmlChars(word.Text);
                                writer.WriteValue(cleanText);
                            }
                            catch (Exception)
                            {
                            }
                            finally
                            {
                                // The finally closes the wd element even when a write failed,
                                // keeping the nesting balanced; the exception is ignored and the
                                // next word follows.
                                writer.WriteEndElement();
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    // The same applies per page: an error ends the page's words early, but its
                    // element is still closed.
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
            writer.Close();
        }

	    private static XmlWriterSettings CreateXmlWriterSettings()
	    {
	        // Tab-indented UTF-16 output with no XML declaration, shared by file and array
	        // writing.
	        return new XmlWriterSettings
	        {
	            Indent = true,
	            IndentChars = "\t",
	            OmitXmlDeclaration = true,
	            Encoding = System.Text.Encoding.Unicode
	        };
	    }

        public OcrType OcrType
        {
            get
            {
                // Reports the internal OCR format as this plugin's type.
                return OcrType.InternalOcrFormat;

            }
        }
	}
}
