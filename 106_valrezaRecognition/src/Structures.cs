/*
 * Holds the data objects passed around a recognition pipeline. RecognitionStructure ties one OCR
 * result file to its image file, script file, locale number, OCR reader and result set. Pairs of
 * started and completed EventArgs classes report the OCR build, line items, document, fingerprint,
 * supplier and learning stages; where present, each carries a file path, page count, elapsed
 * milliseconds and a timestamp. RecognitionObjectProcessingDetail forms a serializable tree of
 * processing notes, and RecognitionObjectState holds a result set with pre-recognized results.
 * Nearly every member is a plain get/set wrapper with no validation; the only real logic is the
 * disk probe in RecognitionStructure.OcrfileName and the name choice in its ToString.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.PageOcr.Quick;
using valreza.TestControls;
using valreza.CaptureThis.Common.Recognition;
using valreza.AF.Common.Extensions;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.AF.Common.PageOcr;
using System.Drawing;
using System.IO;
namespace valreza.Recognition
{
    /// <summary>
    /// The runtime serializer writes every field of this class, so the types of timeResult,
    /// ocrResults and resultSet must also be serializable when a populated instance is serialized.
    /// Otherwise serialization throws for that instance.
    /// </summary>
    [Serializable()]
    public class RecognitionStructure
    {
        #region Member Declarations

        /// <summary>
        /// Stays null until TimeResult is assigned. Nothing in this class fills it.
        /// </summary>
        ScriptTimeResults timeResult = null;

        /// <summary>
        /// Defaults to 0 until Lcid is set. The value is stored as given, with no range check.
        /// </summary>
        private int lcid;
        /// <summary>
        /// OCR reader for the document's pages. It stays null until OcrResults is assigned and is
        /// not tied to ocrfileName by any code here.
        /// </summary>
        private MultiPageResultReaderQuick ocrResults;
        private RecognitionResultSet resultSet;
        /// <summary>
        /// Starts as an empty string rather than null. ToString therefore falls back to ocrfileName
        /// until OcrfileName finds an image on disk or ImageFileName is assigned.
        /// </summary>
        private string imagefileName = string.Empty;
        /// <summary>
        /// May be null if OcrfileName was never set. In that case ToString can return null.
        /// </summary>
        private string ocrfileName;
        private string scriptFile;
        #endregion Member Declarations

        #region Interface Members

        /// <summary>
        /// Returns the image name when it is non-empty, otherwise the OCR file name. Example: with
        /// imagefileName "" and ocrfileName "a.xml", the result is "a.xml". Once the probe has
        /// found an image, the image name is returned instead.
        /// </summary>
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(imagefileName))
            {
                return imagefileName;
            }
            else
            {
                return ocrfileName;
            }
        }
        public int Lcid
        {
            get
            {
                return lcid;
            }
            set
            {
                lcid = value;
            }
        }
        public MultiPageResultReaderQuick OcrResults
        {
            get
            {
                return ocrResults;
            }
            set
            {
                ocrResults = value;
            }
        }
        public RecognitionResultSet Results
        {
            get
            {
                return resultSet;
            }
            set
            {
                resultSet = value;
            }
        }
        public ScriptTimeResults TimeResult
        {
            get
            {
                return timeResult;
            }
            set
            {
                timeResult = value;
            }
        }

        /// <summary>
        /// The OCR name is stored as given, even when it is null or empty, and only a non-empty
        /// value triggers the image probe.
        /// </summary>
        public string OcrfileName
        {
            get
            {
                return ocrfileName;
            }
            set
            {
                // The value is stored before probing, so ocrfileName is already current when the
                // GetNewFileName candidates below are built from it.
                ocrfileName = value;
                // A null or empty value skips the probe entirely and leaves any earlier image name
                // in place.
                if (!string.IsNullOrEmpty(value))
                {
                    // Candidates are checked in the fixed order tif, pdf, jpg, tiff, and the first
                    // one that exists is kept. If both a tif and a pdf candidate exist, the tif
                    // wins. If none exists, imagefileName keeps its previous value, which may
                    // belong to an earlier OCR file.
                    if (File.Exists(ocrfileName.GetNewFileName("tif")))
                    {
                        // The candidate name is built a second time here rather than reused from
                        // the File.Exists check. It is the same call with the same argument.
                        this.imagefileName = ocrfileName.GetNewFileName("tif");
                    }
                    else
                    if (File.Exists(ocrfileName.GetNewFileName("pdf")))
                    {
                        this.imagefileName = ocrfileName.GetNewFileName("pdf");
                    }
                    else
                    if (File.Exists(ocrfileName.GetNewFileName("jpg")))
                    {
                        this.imagefileName = ocrfileName.GetNewFileName("jpg");
                    }
                    else
                    if (File.Exists(ocrfileName.GetNewFileName("tiff")))
                    {
                        this.imagefileName = ocrfileName.GetNewFileName("tiff");
                    }
                }
            }
        }
        /// <summary>
        /// Returns the stored image name, which is an empty string by default.
        /// </summary>
        public string ImageFileName
        {
            get
            {
                string name_one_Temp;
                // Reading a field cannot fail, so the result is whatever imagefileName currently
                // holds.
                try
                {
                    name_one_Temp = imagefileName;
                }
                catch
                {
                    name_one_Temp = string.Empty;
                }
                return name_one_Temp;
            }
            // Assigning here bypasses the disk probe and stores any value, including null. A later
            // OcrfileName assignment overwrites it only when one of the probed candidates exists.
            set
            {
                imagefileName = value;
            }
        }
        /// <summary>
        /// Stored as given; nothing in this class reads or checks the script path.
        /// </summary>
        public string ScriptFile
        {
            get
            {
                return scriptFile;
            }
            set
            {
                scriptFile = value;
            }
        }

        #endregion Interface Members

    }
    /// <summary>
    /// Reported when line-item processing for a file finishes, together with its duration and page
    /// count.
    /// </summary>
    public class LineItemsCompletedEventArgs : EventArgs
    {
        private long elapsedMilliseconds;
        private string filePath;
        private DateTime time;
        private int pageCount;

        /// <summary>
        /// The elapsed time is measured by the caller and stored unchanged. Time is taken from
        /// DateTime.Now while the args object is built, so it is local clock time at construction,
        /// not a value passed in.
        /// </summary>
        public LineItemsCompletedEventArgs(string filePath, long elapsedMilliseconds, int pages)
        {
            this.filePath = filePath;
            this.elapsedMilliseconds = elapsedMilliseconds;
            time = DateTime.Now;
            pageCount = pages;
        }

        /// <summary>
        /// Settable after construction, so a handler can overwrite the reported duration seen by
        /// later handlers that share the same args instance.
        /// </summary>
        public long ElapsedMilliseconds
        {
            get
            {
                return elapsedMilliseconds;
            }
            set
            {
                elapsedMilliseconds = value;
            }
        }
        public string FilePath
        {
            get
            {
                return filePath;
            }
            set
            {
                filePath = value;
            }
        }
        /// <summary>
        /// Local time from construction unless a handler replaces it.
        /// </summary>
        public DateTime Time
        {
            get
            {
                return time;
            }
            set
            {
                time = value;
            }
        }
        public int PageCount
        {
            get
            {
                return pageCount;
            }
            set
            {
                pageCount = value;
            }
        }
    }
    /// <summary>
    /// Start counterpart of LineItemsCompletedEventArgs. It has no elapsed time, because nothing
    /// has run yet when it is built.
    /// </summary>
    public class LineItemsStartedEventArgs : EventArgs
    {
        private string filePath;
        private DateTime time;
        private int pageCount;

        /// <summary>
        /// The page count is known before processing starts and is passed in by the caller.
        /// </summary>
        public LineItemsStartedEventArgs(string filePath, int pages)
        {
            this.filePath = filePath;
            time = DateTime.Now;
            pageCount = pages;
        }
        public string FilePath
        {
            get
            {
                return filePath;
            }
            set
            {
                filePath = value;
            }
        }
        public DateTime Time
        {
            get
            {
                return time;
            }
            set
            {
                time = value;
            }
        }
        public int PageCount
        {
            get
            {
                return pageCount;
            }
            set
            {
                pageCount = value;
            }
        }
    }

    /// <summary>
    /// Reported when the OCR build for a file finishes, with its duration and page count.
    /// </summary>
    public class OcrBuildCompletedEventArgs : EventArgs
    {
        private long elapsedMilliseconds;
        private string filePath;
        private DateTime time;
        private int pageCount;

        /// <summary>
        /// Same construction pattern as the line-item completion args: caller-supplied duration and
        /// pages, plus a local timestamp from DateTime.Now.
        /// </summary>
        public OcrBuildCompletedEventArgs(string filePath, long elapsedMilliseconds, int pages)
        {
            this.filePath = filePath;
            this.elapsedMilliseconds = elapsedMilliseconds;
            time = DateTime.Now;
            pageCount = pages;
        }

        public long ElapsedMilliseconds
        {
            get
            {
                return elapsedMilliseconds;
            }
            set
            {
                elapsedMilliseconds = value;
            }
        }
        public string FilePath
        {
            get
            {
                return filePath;
            }
            set
            {
                filePath = value;
            }
        }
        public DateTime Time
        {
            get
            {
                return time;
            }
            set
            {
                time = value;
            }
        }
        public int PageCount
        {
            get
            {
                return pageCount;
            }
            set
            {
                pageCount = value;
            }
        }
    }
    /// <summary>
    /// Start of the OCR build. It carries only the path and a timestamp, with no page count, since
    /// pages are reported with the completion args.
    /// </summary>
    public class OcrBuildStartedEventArgs : EventArgs
    {
        private string filePath;
        private DateTime time;

        /// <summary>
        /// Time is set from DateTime.Now here; the path is stored unchecked and may be null.
        /// </summary>
        public OcrBuildStartedEventArgs(string filePath)
        {
            this.filePath = filePath;
            time = DateTime.Now;
        }
        public string FilePath
        {
            get
            {
                return filePath;
            }
            set
            {
                filePath = value;
            }
        }
        public DateTime Time
        {
            get
            {
                return time;
            }
            set
            {
                time = value;
            }
        }
    }
    /// <summary>
    /// Start of document recognition. The learning file is optional and depends on which
    /// constructor is used.
    /// </summary>
    public class DocumentRecognitionStartedEventArgs : EventArgs
    {
        /// <summary>
        /// Null when the path-only constructor is used.
        /// </summary>
        LearningFile learningFile;
        private string filePath;
        private DateTime time;
        /// <summary>
        /// Path-only form, which sets LearningFile to null explicitly.
        /// </summary>
        public DocumentRecognitionStartedEventArgs(string filePath)
        {
            this.filePath = filePath;
            time = DateTime.Now;
            this.learningFile = null;
        }

        /// <summary>
        /// Form used when a learning file is already associated with the document. The reference is
        /// stored as passed, and null is allowed.
        /// </summary>
        public DocumentRecognitionStartedEventArgs(string filePath, LearningFile learningFile)
        {
            this.filePath = filePath;
            time = DateTime.Now;
            this.learningFile = learningFile;
        }
        public LearningFile LearningFile
        {
            get
            {
                return learningFile;
            }
            set
            {
                learningFile = value;
            }
        }
        public string FilePath
        {
            get
            {
                return filePath;
            }
            set
            {
                filePath = value;
            }
        }
        public DateTime Time
        {
            get
            {
                return time;
            }
            set
            {
                time = value;
            }
        }

    }
    /// <summary>
    /// End of document recognition. Its three constructors fill different subsets of fields, so
    /// handlers should expect Results, RecognitionDocument or LearningFile to be null depending on
    /// which one was used.
    /// </summary>
    public class DocumentRecognitionCompletedEventArgs : EventArgs
    {
        /// <summary>
        /// Written with its full namespace, while the property below exposes the same type.
        /// </summary>
        private valreza.Learning.Domain.ValueObjects.Recognition.RecognitionDocument _recognitionDocument;
        private RecognitionResultSet _results;
        LearningFile learningFile;
        private long elapsedMilliseconds;
        private int pageCount;
        private string filePath;
        private DateTime time;

        /// <summary>
        /// Sets only path, page count, timestamp and elapsed time. LearningFile is set to null, and
        /// Results and RecognitionDocument keep their default null.
        /// </summary>
        public DocumentRecognitionCompletedEventArgs(string filePath, int pageCount, long elapsedMilliseconds)
        {
            this.filePath = filePath;
            this.pageCount = pageCount;
            time = DateTime.Now;
            this.elapsedMilliseconds = elapsedMilliseconds;
            this.learningFile = null;
        }
        /// <summary>
        /// Stores path, page count, timestamp, elapsed time and learningFile. The results argument
        /// is not assigned to any field, so Results and RecognitionDocument stay null after this
        /// constructor.
        /// </summary>
        public DocumentRecognitionCompletedEventArgs(string filePath, int pageCount, long elapsedMilliseconds, RecognitionResultSetBase results, LearningFile learningFile)
        {
            this.filePath = filePath;
            this.pageCount = pageCount;
            time = DateTime.Now;
            this.elapsedMilliseconds = elapsedMilliseconds;
            this.learningFile = learningFile;
        }
        /// <summary>
        /// Stores the result set and the recognition document. LearningFile is not assigned, so it
        /// keeps its default null.
        /// </summary>
        public DocumentRecognitionCompletedEventArgs(string filePath, int pageCount, long elapsedMilliseconds, RecognitionResultSet results, valreza.Learning.Domain.ValueObjects.Recognition.RecognitionDocument recognitionDocument)
        {
            this.filePath = filePath;
            this.pageCount = pageCount;
            time = DateTime.Now;
            this.elapsedMilliseconds = elapsedMilliseconds;
            this._results = results;
            this._recognitionDocument = recognitionDocument;
        }
        public valreza.Learning.Domain.ValueObjects.Recognition.RecognitionDocument RecognitionDocument
        {
            get
            {
                return _recognitionDocument;
            }
            set
            {
                _recognitionDocument = value;
            }
        }
        /// <summary>
        /// Exposed as RecognitionResultSet, which only the third constructor or this setter fills.
        /// </summary>
        public RecognitionResultSet Results
        {
            get
            {
                return _results;
            }
            set
            {
                _results = value;
            }
        }
        public LearningFile LearningFile
        {
            get
            {
                return learningFile;
            }
            set
            {
                learningFile = value;
            }
        }
        public long ElapsedMilliseconds
        {
            get
            {
                return elapsedMilliseconds;
            }
            set
            {
                elapsedMilliseconds = value;
            }
        }
        public int PageCount
        {
            get
            {
                return pageCount;
            }
            set
            {
                pageCount = value;
            }
        }
        public string FilePath
        {
            get
            {
                return filePath;
            }
            set
            {
                filePath = value;
            }
        }
        public DateTime Time
        {
            get
            {
                return time;
            }
            set
            {
                time = value;
            }
        }
    }


    /// <summary>
    /// Start of fingerprint recognition for one learning file. It has no path or timestamp.
    /// </summary>
    public class FingerprintRecognitionStartedEventArgs : EventArgs
    {
        LearningFile learningFile;
        /// <summary>
        /// The learning file is stored as passed, with no null check.
        /// </summary>
        public FingerprintRecognitionStartedEventArgs(LearningFile learningFile)
        {
            this.learningFile = learningFile;
        }
        public LearningFile LearningFile
        {
            get
            {
                return learningFile;
            }
            set
            {
                learningFile = value;
            }
        }
    }
    /// <summary>
    /// Carries the container produced by fingerprint analysis. The type name is used exactly as
    /// declared.
    /// </summary>
    public class FingerprintAnalysisCompletedEventArgs : EventArgs
    {
        LearingFileContainer container;
        public FingerprintAnalysisCompletedEventArgs(LearingFileContainer container)
        {
            this.container = container;
        }
        public LearingFileContainer Container
        {
            get
            {
                return container;
            }
            set
            {
                container = value;
            }
        }
    }


    /// <summary>
    /// End of fingerprint recognition. It carries the learning file plus the variant and
    /// document-type fingerprints.
    /// </summary>
    public class FingerprintRecognitionCompletedEventArgs : EventArgs
    {
        LearningFile learningFile;
        DoctypeFingerprint doctypeFp;
        VariantFingerprint variantFp;
        /// <summary>
        /// The variant fingerprint comes before the document-type fingerprint in the parameter
        /// list, so callers passing them positionally must keep that order.
        /// </summary>
        public FingerprintRecognitionCompletedEventArgs(LearningFile learningFile, VariantFingerprint variantFp, DoctypeFingerprint doctypeFp)
        {
            this.learningFile = learningFile;
            this.doctypeFp = doctypeFp;
            this.variantFp = variantFp;
        }
        public LearningFile LearningFile
        {
            get
            {
                return learningFile;
            }
            set
            {
                learningFile = value;
            }
        }
        /// <summary>
        /// Either fingerprint may be null if the caller passed none; nothing here checks them.
        /// </summary>
        public DoctypeFingerprint DoctypeFp
        {
            get
            {
                return doctypeFp;
            }
            set
            {
                doctypeFp = value;
            }
        }
        public VariantFingerprint VariantFp
        {
            get
            {
                return variantFp;
            }
            set
            {
                variantFp = value;
            }
        }
    }

    /// <summary>
    /// Marker with no data; handlers learn only that supplier recognition ended.
    /// </summary>
    public class SupplierRecognitionCompletedEventArgs : EventArgs
    {
        public SupplierRecognitionCompletedEventArgs() : base() { }
    }
    /// <summary>
    /// Marker with no data for the start of supplier recognition.
    /// </summary>
    public class SupplierRecognitionStartedEventArgs : EventArgs
    {
        public SupplierRecognitionStartedEventArgs() : base() { }
    }
    /// <summary>
    /// End of the fingerprint pass whose result is exposed as DmsResult.
    /// </summary>
    public class DmsFingerprintRecognitionCompletedEventArgs : EventArgs
    {
        /// <summary>
        /// Held through the IFingerprintDocumentResults interface, so the concrete result type is
        /// up to the caller.
        /// </summary>
        IFingerprintDocumentResults _dmsResult;
        public DmsFingerprintRecognitionCompletedEventArgs(IFingerprintDocumentResults dmsResult)
        {
            _dmsResult = dmsResult;
        }
        public IFingerprintDocumentResults DmsResult
        {
            get
            {
                return _dmsResult;
            }
            set
            {
                _dmsResult = value;
            }
        }
    }
    /// <summary>
    /// Marker with no data for the start of the DmsResult fingerprint pass.
    /// </summary>
    public class DmsFingerprintRecognitionStartedEventArgs : EventArgs
    {
        public DmsFingerprintRecognitionStartedEventArgs() : base() { }
    }

    /// <summary>
    /// Reported when learning recognition for a file finishes, with its duration and page count.
    /// </summary>
    public class LearningRecognitionCompletedEventArgs : EventArgs
    {
        private long elapsedMilliseconds;
        private string filePath;
        private DateTime time;
        private int pageCount;

        /// <summary>
        /// Same shape as the other completion args: caller-measured milliseconds, page count, and a
        /// local DateTime.Now stamp taken here.
        /// </summary>
        public LearningRecognitionCompletedEventArgs(string filePath, long elapsedMilliseconds,int pages)
        {
            this.filePath = filePath;
            this.elapsedMilliseconds = elapsedMilliseconds;
            time = DateTime.Now;
            this.pageCount = pages;
        }

        public long ElapsedMilliseconds
        {
            get
            {
                return elapsedMilliseconds;
            }
            set
            {
                elapsedMilliseconds = value;
            }
        }
        public string FilePath
        {
            get
            {
                return filePath;
            }
            set
            {
                filePath = value;
            }
        }
        public DateTime Time
        {
            get
            {
                return time;
            }
            set
            {
                time = value;
            }
        }
        public int PageCount
        {
            get
            {
                return pageCount;
            }
            set
            {
                pageCount = value;
            }
        }
    }
    /// <summary>
    /// Start counterpart of LearningRecognitionCompletedEventArgs, carrying path, page count and
    /// timestamp.
    /// </summary>
    public class LearningRecognitionStartedEventArgs : EventArgs
    {
        private string filePath;
        private DateTime time;
        private int pageCount;

        public LearningRecognitionStartedEventArgs(string filePath, int pages)
        {
            this.filePath = filePath;
            time = DateTime.Now;
            this.pageCount = pages;
        }
        public string FilePath
        {
            get
            {
                return filePath;
            }
            set
            {
                filePath = value;
            }
        }
        public DateTime Time
        {
            get
            {
                return time;
            }
            set
            {
                time = value;
            }
        }
        public int PageCount
        {
            get
            {
                return pageCount;
            }
            set
            {
                pageCount = value;
            }
        }
    }
    /// <summary>
    /// The runtime serializer writes every field, so each child detail and each referenced table,
    /// OCR item and result must itself be serializable when it is populated.
    /// </summary>
    [Serializable()]
    public class RecognitionObjectProcessingDetail
    {
        /// <summary>
        /// Created empty, so children can be added to a new node without a null check unless the
        /// setter replaces the list with null.
        /// </summary>
        private List<RecognitionObjectProcessingDetail> details = new List<RecognitionObjectProcessingDetail>();
        /// <summary>
        /// Null until assigned; line-item tables are attached only when a caller sets Table.
        /// </summary>
        LineItemDataTable table;
        /// <summary>
        /// Starts at 0. Callers set any ordering value themselves; nothing here increments it.
        /// </summary>
        private long index = 0;
        private string identifier;
        /// <summary>
        /// Default DateTime value until assigned; unlike the event args, no timestamp is taken
        /// automatically.
        /// </summary>
        private DateTime time;
        private int page;
        private string name;
        private Type itemType;
        /// <summary>
        /// Named rectangles, null until assigned. The single Region field below is separate and
        /// defaults to an empty rectangle.
        /// </summary>
        private Dictionary<string, Rectangle> regions;
        private Rectangle region;
        /// <summary>
        /// Items holds a set of OCR items, while item holds a single one; both are independent and
        /// null by default.
        /// </summary>
        private OcrItem[] items;
        OcrItem item;
        private RecognitionResult result;
        private string message;
        /// <summary>
        /// A value type, so it reads as (0,0) when never set rather than null.
        /// </summary>
        private Point point;
        private RecognitionResult[] results;
        /// <summary>
        /// Jagged array in which each inner array can have a different length. It is kept
        /// separately from results and recResult.
        /// </summary>
        private RecognitionResult[][] resultsArray;
        private RecognitionResult recResult;
        /// <summary>
        /// Maps a key to several strings. It stays null until assigned, so readers must check
        /// before indexing.
        /// </summary>
        private Dictionary<string, string[]> dict;


        public List<RecognitionObjectProcessingDetail> Details
        {
            get
            {
                return details;
            }
            set
            {
                details = value;
            }
        }
        public LineItemDataTable Table
        {
            get
            {
                return table;
            }
            set
            {
                table = value;
            }
        }
        public String Identifier
        {
            get
            {
                return identifier;
            }
            set
            {
                identifier = value;
            }
        }
        public DateTime Time
        {
            get
            {
                return time;
            }
            set
            {
                time = value;
            }
        }
        public int Page
        {
            get
            {
                return page;
            }
            set
            {
                page = value;
            }
        }
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }
        public long Index
        {
            get
            {
                return index;
            }
            set
            {
                index = value;
            }
        }
        public Type ItemType
        {
            get
            {
                return itemType;
            }
            set
            {
                itemType = value;
            }
        }
        public Dictionary<string, Rectangle> Regions
        {
            get
            {
                return regions;
            }
            set
            {
                regions = value;
            }
        }
        public Rectangle Region
        {
            get
            {
                return region;
            }
            set
            {
                region = value;
            }
        }
        public OcrItem[] Items
        {
            get
            {
                return items;
            }
            set
            {
                items = value;
            }
        }
        public OcrItem Item
        {
            get
            {
                return item;
            }
            set
            {
                item = value;
            }
        }
        public RecognitionResult Result
        {
            get
            {
                return result;
            }
            set
            {
                result = value;
            }
        }
        public string Message
        {
            get
            {
                return message;
            }
            set
            {
                message = value;
            }
        }
        public Point Point
        {
            get
            {
                return point;
            }
            set
            {
                point = value;
            }
        }
        public RecognitionResult[] Results
        {
            get
            {
                return results;
            }
            set
            {
                results = value;
            }
        }
        public RecognitionResult[][] ResultsArray
        {
            get
            {
                return resultsArray;
            }
            set
            {
                resultsArray = value;
            }
        }
        public RecognitionResult RecResult
        {
            get
            {
                return recResult;
            }
            set
            {
                recResult = value;
            }
        }
        public Dictionary<string, string[]> Dict
        {
            get
            {
                return dict;
            }
            set
            {
                dict = value;
            }
        }
    }
    /// <summary>
    /// Unlike the other record classes, this one carries no Serializable attribute. It holds a
    /// result set, a locale number and a list of pre-recognized result arrays.
    /// </summary>
    public class RecognitionObjectState
    {
        /// <summary>
        /// Null until PreReconizedResults is assigned. Each list entry is one array of results, and
        /// the property name is used as declared.
        /// </summary>
        List<RecognitionResult[]> preReconizedResults;
        private RecognitionResultSet resultSet;
        /// <summary>
        /// Defaults to 0 until Lcid is assigned; it is not linked to RecognitionStructure.Lcid by
        /// any code here.
        /// </summary>
        private int lcid;
        #region Interface Members
        public RecognitionResultSet ResultSet
        {
            get
            {
                return resultSet;
            }
            set
            {
                resultSet = value;
            }
        }
        public int Lcid
        {
            get
            {
                return lcid;
            }
            set
            {
                lcid = value;
            }
        }
        /// <summary>
        /// Returns the list reference itself, so callers that add to it change the state seen by
        /// every other holder of this object.
        /// </summary>
        public List<RecognitionResult[]> PreReconizedResults
        {
            get
            {
                return preReconizedResults;
            }
            set
            {
                preReconizedResults = value;
            }
        }
        #endregion Interface Members
    }
}
