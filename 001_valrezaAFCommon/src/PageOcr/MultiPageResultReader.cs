/*
 * Keeps a document's OCR results as an ordered list of page readers and fills it from OCR files or
 * streams. For each input an OCR plugin is detected, its CreateOcr returns the pages, and each
 * page is renumbered after those already held and attached through Add, which sets its Parent.
 * After every load the current word and group regions are copied into OriginalRegion, and
 * Initialize later builds lines and word groups page by page. Equality compares the pages in order
 * and then the file name. Binary serialization writes only the pages and a "full" or "partial"
 * marker, and the reader can also be turned into the quick form or a byte array.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Xml.Serialization;

using Ionic.Zip;

using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr.Quick;

namespace valreza.AF.Common.PageOcr
{
    /// <summary>
    /// Abstract per-page properties with no logic of their own; each derived page reader supplies
    /// every member and decides for itself what IsEmpty means.
    /// </summary>
    [Serializable]
    public abstract class SinglePageResultReaderBase
    {
        public abstract List<Rectangle> PictureZones { get; set; }
    
        public abstract string XmlFile { get; set; }
    
        public abstract int SizeY { get; set; }
    
        public abstract int SizeX { get; set; }
    
        public abstract int ImageHeight { get; set; }
    
        /// <summary>
        /// DpiX and DpiY of a page are what GetItemsAtRectangle uses to convert a pixel region into
        /// twips for that page.
        /// </summary>
        public abstract int DpiY { get; set; }
    
        public abstract int DpiX { get; set; }
    
        public abstract int ImageWidth { get; set; }
    
        public abstract int Page { get; set; }

        public abstract int Orientation { get; set; }

        public abstract bool IsEmpty { get; }
    }
    
    /// <summary>
    /// The explicit Guid gives the class a fixed GUID instead of one generated from its name.
    /// </summary>
    [Serializable]
    [System.Runtime.InteropServices.Guid("505F9435-4CAB-421D-B52D-E589F6DBC400")]
    public class MultiPageResultReader : ISerializable, IEquatable<MultiPageResultReader>, IEnumerable<SinglePageResultReader>, ICloneable, IOcrPageCollection
    {
        /// <summary>
        /// Copied onto every plugin that AddPages takes into use, and onto the current plugin by
        /// the LoadPictureZones setter.
        /// </summary>
        private bool loadPictureZones;
        
        /// <summary>
        /// Chooses whether GetObjectData writes the marker "full" or "partial"; the pages are
        /// written in both cases.
        /// </summary>
        private bool serializeFull;
        
        /// <summary>
        /// Can be null after deserialization when the stream held no page list; the OcrPages getter
        /// replaces null with an empty list, and some members check the field themselves.
        /// </summary>
        private List<SinglePageResultReader> ocrPages;
       
        /// <summary>
        /// Set to the last OCR file read by the file-based AddPages and taken into account by both
        /// Equals methods.
        /// </summary>
        private string fileName;

        /// <summary>
        /// Set only by the deserialization constructor from the stored marker; a new or cloned
        /// reader keeps true unless copied otherwise.
        /// </summary>
        private bool serializedFull = true;
        
        /// <summary>
        /// Not written by GetObjectData, so a deserialized reader has no plugin until OcrPlugin is
        /// set or AddPages detects one.
        /// </summary>
        [NonSerialized] private IOcrPlugin ocrPlugin;

       
        public override bool Equals(object obj)
        {
            MultiPageResultReader other = obj as MultiPageResultReader;
            if (this == null && other == null)
            {
                return true;
            }
            
            if (other == null || this == null)
            {
                return false;
            }
            
            if (this == other)
            {
                return true;
            }
            
            // Two readers without page lists count as equal, whatever their file names.
            if (this.ocrPages == null)
            {
                if (other.ocrPages == null)
                {
                    return true;
                }
                return false;
            }
            
            if (other.ocrPages == null)
            {
                return this.ocrPages == null;
            }
            
            // A different page count ends the comparison before any page is compared; for example,
            // 3 pages against 4 gives false at once.
            if (this.ocrPages.Count != other.ocrPages.Count)
            {
                return false;
            }
            
            // Pages are compared in list order, and then the file name is compared.
            for (int i = 0; i < this.ocrPages.Count; i++)
            {
                if (!this.ocrPages[i].Equals(other.ocrPages[i]))
                {
                    return false;
                }
            }
            
            if (fileName != other.fileName)
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// The hash has only seven possible values, so equal readers always share one but many
        /// unequal readers collide.
        /// </summary>
        public override int GetHashCode()
        {
            if (this.ocrPages != null)
            {
                // Only the page count feeds the hash, so readers that are equal get equal hashes.
                return this.ocrPages.Count % 7;
            }
            // With no page list the hash comes from the flag instead: 1 when SerializeFull is
            // true, 0 when it is false.
            return Convert.ToInt32(serializeFull) % 7;
        }

        public object Clone()
        {
            // Pages are cloned one by one, while the plugin instance is shared with the copy.
            MultiPageResultReader multiPageResultReader = new MultiPageResultReader();
            multiPageResultReader.fileName = this.fileName;
            multiPageResultReader.loadPictureZones = this.loadPictureZones;
            // A fresh list is set before the pages are added, so that Add attaches each cloned
            // page to the copy rather than to this reader.
            multiPageResultReader.ocrPages = new List<SinglePageResultReader>();
            foreach (SinglePageResultReader ocrPage in this.ocrPages)
            {
                multiPageResultReader.Add((SinglePageResultReader)ocrPage.Clone());
            }
            multiPageResultReader.ocrPlugin = this.ocrPlugin;
            multiPageResultReader.serializeFull = this.serializeFull;
            multiPageResultReader.serializedFull = this.serializedFull;
            return multiPageResultReader;
        }

        /// <summary>
        /// Uses the same checks as the object overload, but tests reference equality first.
        /// </summary>
        public bool Equals(MultiPageResultReader other)
        {
            if (this == other)
            {
                return true;
            }
            if (this == null && other == null)
            {
                return true;
            }
            if (other == null)
            {
                return false;
            }
            if (this.ocrPages == null)
            {
                if (other.ocrPages == null)
                {
                    return true;
                }
                return false;
            }
            if (other.ocrPages == null)
            {
                return false;
            }
            if (this.ocrPages.Count != other.ocrPages.Count)
            {
                return false;
            }
            for (int i = 0; i < this.ocrPages.Count; i++)
            {
                SinglePageResultReader item = this.ocrPages[i];
                SinglePageResultReader item2 = other.ocrPages[i];
                if (!item.Equals(item2))
                {
                    return false;
                }
            }
            if (fileName != other.fileName)
            {
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Setting the value also changes it on the plugin currently held; plugins detected later
        /// receive it in AddPages.
        /// </summary>
        public bool LoadPictureZones
        {
            get
            {
                return this.loadPictureZones;
            }
            set
            {
                this.loadPictureZones = value;
                if (this.ocrPlugin != null)
                {
                    this.ocrPlugin.LoadPictureZones = value;
                }
            }
        }

        public bool SerializeFull
        {
            get { return this.serializeFull; }
            set { this.serializeFull = value; }
        }

        /// <summary>
        /// Demands the permission to use serialization formatters before the data is written.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Only the pages and the serialization type are written. The file name, the flags and
            // the plugin are not restored.
            string serializationType = "partial";

            if (this.serializeFull)
            {
                info.AddValue("ocrPages", this.ocrPages);
                serializationType = "full";
                info.AddValue("serializationType", serializationType);
            }
            else
            {
                info.AddValue("ocrPages", this.ocrPages);
                info.AddValue("serializationType", serializationType);
            }
        }

        /// <summary>
        /// The restored pages are not given a Parent here; call UpdateParentsInOcrPages afterwards
        /// to attach them.
        /// </summary>
        protected MultiPageResultReader(SerializationInfo info, StreamingContext context)
        {
            string serializedType = info.GetString("serializationType");

            // A stored null leaves the list null, while a stored value of another type makes the
            // cast yield null and is rejected.
            if (info.GetValue("ocrPages", typeof(List<SinglePageResultReader>)) != null)
            {
                this.ocrPages = info.GetValue("ocrPages", typeof(List<SinglePageResultReader>)) as List<SinglePageResultReader>;
                if (this.ocrPages == null)
                {
                    throw new SerializationException("Data is invalid. Serialized data incomplete or corrupted");
                }
            }
            else
            {
                this.ocrPages = null;
            }

            // A missing type is rejected. Values other than "partial" or "full" leave
            // serializedFull at its default of true.
            if (serializedType == null)
            {
                throw new SerializationException("Data is invalid. Serialized data incomplete or corrupted");
            }
            else if (serializedType == "partial")
            {
                this.serializedFull = false;
            }
            else if (serializedType == "full")
            {
                this.serializedFull = true;
            }
        }

        /// <summary>
        /// Pages whose Words is null count as having no words; for example, pages with 0 and 3
        /// words sum to 3, so the result is true.
        /// </summary>
        public bool HasAnyWords
        {
            get
            {
                if (OcrPages != null)
                    return OcrPages.Sum(x => x.Words != null ? x.Words.Length : 0) > 0;
                else
                    return false;
            }
        }
        /// <summary>
        /// Reads the field directly instead of going through the OcrPages getter.
        /// </summary>
        public int PageCount
        {
            get { return ocrPages.Count; }
        }

        public string Filename
        {
            get
            {
                return fileName;
            }
            set
            {
                fileName = value;
            }
        }

        /// <summary>
        /// Gets or sets the ocr result list.
        /// </summary>
        /// <value>The ocr result list.</value>
        public List<SinglePageResultReader> OcrPages
        {
            get
            {
                // Created on first access, so callers never get null.
                if (ocrPages == null)
                {
                    ocrPages = new List<SinglePageResultReader>();
                }
                return ocrPages;
            }
            set
            {
                // The old pages lose their Parent. The new pages are not attached here;
                // UpdateParentsInOcrPages does that.
                ResetParentsInOcrPages();
                ocrPages = value;
            }
        }
        /// <summary>
        /// Needed after replacing OcrPages or after deserialization, because neither of these sets
        /// Parent on the pages.
        /// </summary>
        public void UpdateParentsInOcrPages()
        {
            if (ocrPages != null)
            {
                foreach (SinglePageResultReader singlePageResultReader in ocrPages)
                {
                    singlePageResultReader.Parent = this;
                }
            }
        }
        /// <summary>
        /// Clears the back reference so that pages that are removed or replaced no longer point to
        /// this reader.
        /// </summary>
        private void ResetParentsInOcrPages()
        {
            if (ocrPages != null)
            {
                foreach (SinglePageResultReader singlePageResultReader in ocrPages)
                {
                    singlePageResultReader.Parent = null;
                }
            }
        }
        /// <summary>
        /// Pages are detached before removal so they no longer point to this reader.
        /// </summary>
        public void Clear()
        {
            ResetParentsInOcrPages();
            this.ocrPages.Clear();
        }
        /// <summary>
        /// The number passed to CreateOcr is the next page number; for example, with 2 pages held
        /// and 3 pages returned, they are stored as pages 3, 4 and 5.
        /// </summary>
        public void AddPages(System.IO.Stream stream, int maxWords)
        {
            // A null stream still adds one empty page, numbered after the existing ones.
            if (stream == null)
            {
                var page = new SinglePageResultReader(this.ocrPages.Count + 1);
                Add(page);
            }
            else
            {
                // When no plugin is detected, the previously set plugin is used.
                IOcrPlugin ocrPlugin = stream.GetOcrPlugin();
                if (ocrPlugin != null)
                {
                    ocrPlugin.LoadPictureZones = this.loadPictureZones;
                    this.ocrPlugin = ocrPlugin;
                }

                int pageNo =this.ocrPages.Count + 1;
                // The plugin in use must also implement IMultiPageResultReader, because all
                // reading goes through that interface.
                var page = ((IMultiPageResultReader)this.ocrPlugin).CreateOcr(stream, pageNo, maxWords);
                var pageIx = 0;
                foreach (var item in page)
                {
                    // Returned pages are renumbered consecutively after the pages already held,
                    // whatever numbers the plugin gave them.
                    item.Page = pageNo + pageIx;
                    Add(item);
                    pageIx++;
                }
                // Snapshots Region into OriginalRegion for every page, including pages added
                // earlier.
                this.InitializeOriginalRegions();
            }
        }

        /// <summary>
        /// Unlike the overload above, the requested page goes to the plugin unchanged, but the
        /// stored number is still Count + 1; asking for page 4 while holding 1 page stores it as
        /// page 2.
        /// </summary>
        public void AddPages(System.IO.Stream stream, int page, int maxWords)
        {
            if (stream == null)
            {
                var ocr = new SinglePageResultReader(this.ocrPages.Count + 1);
                Add(ocr);
            }
            else
            {
                IOcrPlugin ocrPlugin = stream.GetOcrPlugin();
                if (ocrPlugin != null)
                {
                    ocrPlugin.LoadPictureZones = this.loadPictureZones;
                    this.ocrPlugin = ocrPlugin;
                }

                int pageNo = this.ocrPages.Count + 1;
                var reedResults = ((IMultiPageResultReader)this.ocrPlugin).CreateOcr(stream, page, maxWords);
                var pageIx = 0;
                foreach (var item in reedResults)
                {
                    item.Page = pageNo + pageIx;
                    Add(item);
                    pageIx++;
                }
                this.InitializeOriginalRegions();
            }
        }

        /// <summary>
        /// An empty name fails with ArgumentNullException for "XmlFile", and a missing file fails
        /// with FileNotFoundException, both before any plugin is looked up.
        /// </summary>
        public void AddPages(string ocrFile, int page, int maxWords)
        {
            if (string.IsNullOrEmpty(ocrFile))
            {
                throw new ArgumentNullException("XmlFile");
            }

            if (!System.IO.File.Exists(ocrFile))
            {
                throw new System.IO.FileNotFoundException(ocrFile);
            }

            IOcrPlugin ocrPlugin = ocrFile.GetOcrPlugin();
            if (ocrPlugin != null)
            {
                ocrPlugin.LoadPictureZones = this.loadPictureZones;
                this.ocrPlugin = ocrPlugin;
            }

            // The file name is overwritten, so after several files only the last one is kept.
            this.fileName = ocrFile;
            // Needed because the string constructor calls this method while the list field is
            // still null.
            if (this.ocrPages == null)
            {
                this.ocrPages = new List<SinglePageResultReader>();
            }

            int pageNo = this.ocrPages.Count + 1;
            var sw = new System.Diagnostics.Stopwatch();
            sw.Start();
           
            // A page of 0 or less asks the plugin for the next page number.
            var readResults = ((IMultiPageResultReader)this.ocrPlugin).CreateOcr(ocrFile, page > 0 ? page : pageNo, maxWords);
            sw.Stop();
            var pageIx = 0;
            foreach (var item in readResults)
            {
                item.Page = pageNo + pageIx;
                Add(item);
                pageIx++;
            }
            this.InitializeOriginalRegions();
            
        }

        /// <summary>
        /// Kept only to forward to ResetRecognizedState.
        /// </summary>
        [Obsolete("use ResetRecognizedState")]
        public void Reinit()
        {
            this.ResetRecognizedState();
        }

        /// <summary>
        /// Reinitialize words at page
        /// </summary>
        public void ResetRecognizedState()
        {
            _log.DebugFormat("Reinit MulitPageResultReader");
            if( ocrPages != null )
            {
                foreach (SinglePageResultReader singlePageResultReader in ocrPages)
                {
                    singlePageResultReader.ReInit();
                }
            }
        }
        
        /// <summary>
        /// Reinitialize words at page
        /// </summary>
        public void InitializeOcrWordsAndLines()
        {
            _log.DebugFormat("ReInitialize MulitPageResultReader");
            if(ocrPages != null)
            {
                foreach (SinglePageResultReader singlePageResultReader in ocrPages)
                {
                    singlePageResultReader.InitializeOcrWordsAndLines();
                }
            }
        }

        /// <summary>
        /// Adds the pages.
        /// </summary>
        /// <param name="ocrFile">The ocr file.</param>
        /// <param name="pages">The pages.</param>
        public void AddPages(string ocrFile, int[] pages, int maxWords)
        {
            // Each requested page is read and appended in turn, so the pages follow the order of
            // the array.
            foreach (int page in pages)
            {
                AddPages(ocrFile, page, maxWords);
            }
        }
        /// <summary>
        /// Adds all the page of ocr file.
        /// </summary>
        /// <param name="ocrFile">The ocr file.</param>
        public void AddPages(string ocrFile, int maxWords)
        {
            AddPages(ocrFile, 0, maxWords);
        }
        /// <summary>
        /// Adds all the page of ocr file.
        /// </summary>
        /// <param name="ocrFile">The ocr file.</param>
        public void AddPages(string ocrFile)
        {
            AddPages(ocrFile, 0, 0);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiPageResultReader"/> class.
        /// </summary>
        /// <param name="ocrPlugin">The ocr plugin.</param>
        public MultiPageResultReader(IOcrPlugin ocrPlugin)
        {
            if (ocrPlugin == null)
            {
                throw new ArgumentNullException("ocrPlugin");
            }
            this.ocrPlugin = ocrPlugin;
            this.ocrPages = new List<SinglePageResultReader>();
        }

        public MultiPageResultReader()
        {
            this.ocrPages = new List<SinglePageResultReader>();
        }

        /// <summary>
        /// The pages in the internal OCR format (see ValrezaOcrPlugin).
        /// </summary>
        public byte[] GetAsByteArray()
        {
            return new Valreza.ValrezaOcrPlugin().WriteToArray(this);
        }

        /// <summary>
        /// The page list field is still null here; the file-based AddPages creates it before
        /// reading.
        /// </summary>
        public MultiPageResultReader(String ocrFile)
        {
            this.AddPages(ocrFile);
        }

        [XmlIgnore]
        public IOcrPlugin OcrPlugin
        {
            get { return ocrPlugin; }
            set
            {
                ocrPlugin = value;
            }
        }
        /// <summary>
        /// Returns Unknown whenever no plugin is held, for example after deserialization.
        /// </summary>
        public OcrType OcrType
        {
            get
            {
                if (this.ocrPlugin != null)
                {
                    return this.ocrPlugin.OcrType;
                }
                return OcrType.Unknown;
            }
        }

        /// <summary>
        /// Gets the items at rectangle.
        /// </summary>
        /// <param name="region">The region.</param>
        /// <param name="page">The page.</param>
        /// <returns></returns>
        public List<string> GetItemsAtRectangle(Rectangle region, int page)
        {
            // The page is 1-based and is taken by list position, not by the Page property.
            if (ocrPages.Count >= page)
            {
                return ocrPages[page - 1].GetItemsAtRectangle(region);
            }

            return new List<string>();
        }

        /// <summary>
        /// Gets the items at rectangle.
        /// </summary>
        /// <param name="region">The region.</param>
        /// <param name="page">The page.</param>
        /// <returns></returns>
        public List<string> GetItemsAtRectangle(Rectangle region, int page, bool convertToTwips)
        {
            if (ocrPages.Count >= page)
            {
                if (convertToTwips)
                {
                    // Converts a pixel region using that page's own DPI.
                    region = region.PixelToTwips(ocrPages[page - 1].DpiX, ocrPages[page - 1].DpiY);
                }
                return ocrPages[page - 1].GetItemsAtRectangle(region);
            }

            return new List<string>();
        }

        /// <summary>
        /// Page numbers given by AddPages are Count + 1 onward, so they match list positions unless
        /// pages were added through Add or OcrPages with other numbers.
        /// </summary>
        public SinglePageResultReader GetPage(int page)
        {
            // Looks the page up by its Page property; returns null when no page matches.
            return this.ocrPages.FirstOrDefault(c => c.Page == page);
        }

        /// <summary>
        /// Yields the pages lazily from the live list and yields nothing when the list is null.
        /// </summary>
        public IEnumerator<SinglePageResultReader> GetEnumerator()
        {
            if (ocrPages != null)
            {
                foreach (SinglePageResultReader singlePageResultReader in ocrPages)
                {
                    yield return singlePageResultReader;
                }
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            if (ocrPages != null)
            {
                foreach (SinglePageResultReader singlePageResultReader in ocrPages)
                {
                    yield return singlePageResultReader;
                }
            }
        }

        /// <summary>
        /// Pages are converted in list order, and the file name and the plugin's OCR type are
        /// copied; without a plugin the type is Unknown.
        /// </summary>
        public MultiPageResultReaderQuick ToQuickOcr()
        {
            MultiPageResultReaderQuick quick = new MultiPageResultReaderQuick();
            quick.OcrType = this.OcrType;
            quick.Filename = Filename;

            foreach (var page in ocrPages)
            {
                var singlePageResultReaderQuick = page.ToQuickOcr();
                quick.Add(singlePageResultReaderQuick);
            }

            return quick;
        }

        /// <summary>
        /// Copies Region into OriginalRegion for words, short groups and long groups; null pages
        /// and null collections are skipped.
        /// </summary>
        private void InitializeOriginalRegions()
        {
            if (ocrPages != null)
            {
                foreach (SinglePageResultReader ocrPage in ocrPages)
                {
                    if (ocrPage != null)
                    {
                        if (ocrPage.Words != null)
                        {
                            foreach (OcrItem ocrGroup in ocrPage.Words)
                            {
                                ocrGroup.OriginalRegion = ocrGroup.Region;
                            }
                        }

                        if (ocrPage.ShortGroups != null)
                        {
                            foreach (OcrItem ocrGroup in ocrPage.ShortGroups)
                            {
                                ocrGroup.OriginalRegion = ocrGroup.Region;
                            }
                        }

                        if (ocrPage.LongGroups != null)
                        {
                            foreach (OcrItem ocrGroup in ocrPage.LongGroups)
                            {
                                ocrGroup.OriginalRegion = ocrGroup.Region;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Goes through the OcrPages getter, so a null list becomes an empty one and nothing is
        /// initialized.
        /// </summary>
        public void Initialize()
        {
            // Pages are initialized in parallel only when there are more than 10; each page is
            // handled on its own.
            if (this.OcrPages.Count > 10)
            {
                Parallel.ForEach(this.OcrPages, MultiPageResultReader.InitializePage);
            }
            else
            {
                foreach (SinglePageResultReader singlePageResultReader in this.OcrPages)
                {
                    MultiPageResultReader.InitializePage(singlePageResultReader);
                }
            }
        }

        /// <summary>
        /// Static and working only on the page it is given, so Parallel.ForEach can call it for
        /// several pages at once.
        /// </summary>
        private static void InitializePage(SinglePageResultReader singlePageResultReader)
        {
            // Lines are found only when none exist yet. Word groups and lines are then built from
            // them, in that order.
            if (singlePageResultReader.NumberofLines <= 0)
            {
                singlePageResultReader.FindOutLines();
            }

            singlePageResultReader.InitializeWordGroups();
            singlePageResultReader.InitializeLines();
        }

        /// <summary>
        /// Logs the reinitialization calls made by ResetRecognizedState and
        /// InitializeOcrWordsAndLines.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(MultiPageResultReader));

        /// <summary>
        /// Exposes the same list as IOcrPage items, creating it first if it is null.
        /// </summary>
        IEnumerable<IOcrPage> IOcrPageCollection.OcrPages
        {
            get { return this.OcrPages; }
        }

        /// <summary>
        /// Looks the page up by its Page property, like the public GetPage, and returns null when
        /// no page matches.
        /// </summary>
        IOcrPage IOcrPageCollection.GetPage(int pageNo)
        {
            return GetPage(pageNo);
        }
        
        /// <summary>
        /// Goes through the OcrPages getter, so pages can be added even when the list field was
        /// null.
        /// </summary>
        public void Add(SinglePageResultReader ocrPage)
        {
            if (ocrPage == null)
            {
                throw new ArgumentNullException(nameof(ocrPage));
            }
            
            // Every added page is attached to this reader through its Parent.
            this.OcrPages.Add(ocrPage);
            ocrPage.Parent = this;
        }
    }
}
