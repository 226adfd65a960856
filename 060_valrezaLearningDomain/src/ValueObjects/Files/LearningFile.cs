/*
 * Holds the working state for one document as it moves through learning and recognition: its
 * source files and folder, pages, per-field processing data, several keyed sets of line-item
 * tables, the supplier, choices made on the fingerprint form, and the recognition outcome. Most
 * members are plain get/set pairs that callers fill and read. Files, Fields and OverviewDatas
 * create their object on first read, so they never return null. The derived checks, such as
 * IsDoctypeTrained, read the first entry of Files and the learning and cache field maps on it.
 * ClientId and CanProcessDark read RecognitionDocument, so those must be filled before the checks
 * give useful answers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Files;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Files;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.UIClasses;

namespace valreza.Learning.Domain.ValueObjects.Files {
    public class LearningFile {
        /// <summary>
        /// "-" is the unset marker. IsDocumentFieldStatusSet treats it the same as null or
        /// whitespace, and RuleFieldStatus follows the same convention.
        /// </summary>
        public string DocumentFieldStatus { get; set; } = "-";
        public string RuleFieldStatus { get; set; } = "-";

        /// <summary>
        /// Reads the file field, which only the File setter writes, rather than Files. Null parts
        /// fall back to empty text and a supplier Id of -1, so with no supplier the text contains
        /// "Id:-1 CustomerSupplierNumber: Name:".
        /// </summary>
        public override string ToString()
        {
            var supplier = _supplier;
            string learningFile = $"[LearningFile - {file?.ToString() ?? ""} [ " +
                        $"Supplier - Id:{supplier?.Id ?? -1} CustomerSupplierNumber:{supplier?.CustomerSupplierNumber ?? ""} Name:{supplier?.Name ?? ""} ] ]";
            return learningFile;
        }

        private Doctype completionDoctype;
        private Dictionary<int, LineItemDataTable> cloudTables = new Dictionary<int, LineItemDataTable>();
        private DmsFingerprint dmsFingerprintFromFingerprintForm;
        private File file;
        private List<File> files;
        private string filepath;

        private Dictionary<int, LearningFilePage> pages;
        private RecognitionState recognitionState;
        /// <summary>
        /// Starts as NotRequested, so a new instance reports that no recognition has been asked for
        /// until a caller sets it.
        /// </summary>
        private RecognitionRequestState recognitionRequestState = RecognitionRequestState.NotRequested;
        private Doctype recognizedDoctype;

        private Doctype recognizedDoctypeInFingerprintForm;
        private Dictionary<int, LineItemDataTable> supplierTables = new Dictionary<int, LineItemDataTable>();
        private bool supplierFreeFormCorrect;
        private string supplierFromFingerprint;

        private Dictionary<int, LineItemDataTable> _databaseTables = new Dictionary<int, LineItemDataTable>();

        private ValueRowsByInternalNameOfField _valueRowsByInternalNameOfField;

        private VariantFingerprint tempVariantFp;
        private List<LineItemDataTable> tables = new List<LineItemDataTable>();
        private UIClasses.StatisticOverviewDataContainer _overviewDatas;
        /// <summary>
        /// Serializers that honour NonSerialized skip this flag, so after a round trip it comes
        /// back false.
        /// </summary>
        [NonSerialized]
        private bool _rerunRecognition;
        private Dictionary<int, FieldProcessingData> _fields;

        private Dictionary<int, LineItemDataTable> _scriptTables = new Dictionary<int, LineItemDataTable>();
        private Entities.Suppliers.Supplier _supplier;
        private int variantFingerprintFromFingerprintForm;
        private string variantFingerprintNameFromFingerprintForm;
        private int _clientId;
        private string _archiveId;

        /// <summary>
        /// Only pages needs creating here. The table dictionaries are created at their
        /// declarations, and Files and Fields are created lazily by their getters.
        /// </summary>
        public LearningFile() {
            pages = new Dictionary<int, LearningFilePage>();
        }

        public Dictionary<int, LineItemDataTable> XmlDefaultMappingTables { get; set; } = new Dictionary<int, LineItemDataTable>();
        public Dictionary<int, LineItemDataTable> XmlTrainingTables { get; set; } = new Dictionary<int, LineItemDataTable>();

        public Entities.Suppliers.Supplier Supplier { get => _supplier; set => _supplier = value; }

        public bool RerunRecognition { get => _rerunRecognition; set => _rerunRecognition = value; }


        public VariantFingerprint TempVariantFp {
            get { return tempVariantFp; }
            set { tempVariantFp = value; }
        }

        public string SupplierFromFingerprint { //supplier selected as manual supplier on fingerprint_form
            get { return supplierFromFingerprint; }
            set { supplierFromFingerprint = value; }
        }

        public DmsFingerprint DmsFingerprintFromFingerprintForm {
            get { return dmsFingerprintFromFingerprintForm; }
            set { dmsFingerprintFromFingerprintForm = value; }
        }

        public bool SupplierFreeFormCorrect {
            get { return supplierFreeFormCorrect; }
            set { supplierFreeFormCorrect = value; }
        }

        public int VariantFingerprintFromFingerprintForm {
            get { return variantFingerprintFromFingerprintForm; }
            set { variantFingerprintFromFingerprintForm = value; }
        }

        public string VariantFingerprintNameFromFIngerprintForm {
            get { return variantFingerprintNameFromFingerprintForm; }
            set { variantFingerprintNameFromFingerprintForm = value; }
        }

        public Doctype RecognizedDoctypeInFingerprintForm {
            get { return recognizedDoctypeInFingerprintForm; }
            set { recognizedDoctypeInFingerprintForm = value; }
        }



        /// <summary>
        /// Assigning null does not stick, because the next read replaces it with a new empty list.
        /// Callers can therefore always enumerate or add without a null check.
        /// </summary>
        public List<File> Files {
            get {
                if (files == null)
                {
                    files = new List<File>();
                }

                return files;
            }
            set { files = value; }
        }

        /// <summary>
        /// The getter and setter use different storage. Reading returns the first entry of Files,
        /// or null when Files is empty. Writing stores into the separate file field, which only
        /// ToString and Originalfilename read.
        /// </summary>
        [Obsolete("Use Files")]
        public File File {
            get { return Files.FirstOrDefault(); }
            set { file = value; }
        }

        public string Filepath {
            get { return filepath; }
            set { filepath = value; }
        }

        [Obsolete]
        public string FileName => Files.FirstOrDefault()?.Filename;

        public string ArchiveId { get => _archiveId; set => _archiveId = value; }

        [Obsolete]
        public string Originalfilename => file?.Originalfilename;



        /// <summary>
        /// Returns the highest Revision among the files, or 0 when there are none. For example,
        /// revisions 1, 3 and 2 give 3.
        /// </summary>
        public int FilesRevision =>
            (Files != null && Files.Any()) ?
                Files.Max(f => f.Revision) : 0;

        /// <summary>
        /// Picks the first file whose OcrType is neither None nor CUSTOMER. It strips that file's
        /// extension and places "&lt;name&gt;.ocrXml" under filepath, so Filename "scan.pdf" under
        /// folder "in" gives "in\scan.ocrXml". With no such file the result is an empty string, not
        /// null.
        /// </summary>
        public string OcrFileDirectoryPath {
            get {
                var ocr = Files.FirstOrDefault(f =>
                    f.OcrType != valreza.AF.Common.PageOcr.OcrType.None &&
                    f.OcrType != valreza.AF.Common.PageOcr.OcrType.CUSTOMER);
                if (ocr == null)
                    return String.Empty;
                var ocrFileDirName = System.IO.Path.ChangeExtension(ocr.Filename, null);
                return System.IO.Path.Combine(filepath, ocrFileDirName + ".ocrXml");
            }
        }

        public List<string> OcrDestinationPaths { get; set; }

        public RecognitionState RecognitionState {
            get { return recognitionState; }
            set { recognitionState = value; }
        }
        public RecognitionRequestState RecognitionRequestState {
            get { return recognitionRequestState; }
            set { recognitionRequestState = value; }
        }

        public Dictionary<int, LearningFilePage> Pages {
            get { return pages; }
            set { pages = value; }
        }

        public Dictionary<int, FieldProcessingData> Fields {
            get {
                if (_fields == null) {
                    _fields = new Dictionary<int, FieldProcessingData>();
                }
                return _fields;
            }
            set { _fields = value; }
        }

        public List<LineItemDataTable> Tables {
            get { return tables; }
            set { tables = value; }
        }

        public Dictionary<int, LineItemDataTable> CloudTables {
            get { return cloudTables; }
            set { cloudTables = value; }
        }

        public Dictionary<int, LineItemDataTable> SupplierTables {
            get { return supplierTables; }
            set { supplierTables = value; }
        }

        public Dictionary<int, LineItemDataTable> DatabaseTables {
            get { return _databaseTables; }
            set { _databaseTables = value; }
        }

        public DmsFingerprint CompletedDmsFingerprint { get; set; }

        public RecognitionDocument RecognitionDocument { get; set; }

        /// <summary>
        /// A value of zero or less counts as unset. The getter then copies
        /// RecognitionDocument.ClientId into the field once, and later reads return the cached
        /// value unless the setter overrides it.
        /// </summary>
        public int ClientId {
            get {
                if (_clientId <= 0 && RecognitionDocument != null) {
                    _clientId = RecognitionDocument.ClientId;
                }
                return _clientId;
            }
            set { _clientId = value; }
        }

        public bool IsDocumentFieldStatusSet => !String.IsNullOrWhiteSpace(DocumentFieldStatus) && DocumentFieldStatus != "-";
        public bool IsRuleFieldStatusSet => !String.IsNullOrWhiteSpace(RuleFieldStatus) && RuleFieldStatus != "-";

        /// <summary>
        /// Returns null, rather than false, when no RecognitionDocument is attached, so callers can
        /// tell "unknown" apart from a real answer.
        /// </summary>
        public bool? CanProcessDark => RecognitionDocument?.CanProcessDark;

        public UIClasses.StatisticOverviewDataContainer OverviewDatas {
            // Creates an empty container on first read and keeps it, so repeated reads return the
            // same instance.
            get { return _overviewDatas ?? (_overviewDatas = new UIClasses.StatisticOverviewDataContainer()); }
            set { _overviewDatas = value; }
        }

        /// <summary>
        /// Returns true as soon as one cloud learning field is not a doctype field. It reads
        /// through File, so it depends on Files having a first entry.
        /// </summary>
        public bool IsFieldTrainedForCloud {
            get {

                if (File.ExistingLearningFieldsCloud != null) {
                    if (File.ExistingLearningFieldsCloud.Values.Any(x => x.IsDoctype == false)) {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Only the first list in ExistingLearningFields is considered. It keeps the fields that
        /// are both non-doctype and released, and returns a new empty list when the map is null or
        /// empty.
        /// </summary>
        public List<LearningField> LearningFieldsTrainedForSupplier {
            get {
                if (File.ExistingLearningFields != null && File.ExistingLearningFields.Values.Any()) {
                    List<LearningField> firstLearningFieldList = File.ExistingLearningFields.Values.First();
                    List<LearningField> trainedInSupplierFieldDataset = firstLearningFieldList.Where(x => x.IsDoctype == false && x.IsReleased).ToList();
                    return trainedInSupplierFieldDataset;
                }
                return new List<LearningField>();
            }
        }

        /// <summary>
        /// logic to determine if a cloud or supplier teachined Doctype field was found to enable doctype substitution even if no recocognition with other fields worked
        /// </summary>
        public bool IsDoctypeTrained {
            // Checks the supplier-trained case first and the cloud case second, and stops at the
            // first that is true.
            get {
                if (IsDoctypeTrainedBySupplier)
                    return true;
                if (IsDoctypeTrainedByCloud)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Collects the FieldIds of the cloud doctype fields. It then returns true as soon as any
        /// cached field has an id outside that set. For example, doctype ids {7} with cached ids 7
        /// and 12 give true, because of 12. The result is false when there are no doctype ids or no
        /// cache map.
        /// </summary>
        private bool IsDoctypeTrainedByCloud {
            get {
                if (File.ExistingLearningFieldsCloud != null) {
                    List<int> learningFieldIds = new List<int>();
                    learningFieldIds.AddRange(File.ExistingLearningFieldsCloud.Where(x => x.Value.IsDoctype).Select(x => x.Value.FieldId));

                    if (File.ExistingCacheFields != null) {
                        learningFieldIds = learningFieldIds.Distinct().ToList();
                        if (learningFieldIds.Any()) {
                            foreach (var cfList in File.ExistingCacheFields) {
                                foreach (var cf in cfList.Value) {
                                    if (!learningFieldIds.Contains(cf.FieldId))
                                        return true;
                                }
                            }
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Uses the same test as the cloud check, but tests only the first learning field of each
        /// supplier list for IsDoctype and takes its FieldId. For example, supplier doctype ids {4}
        /// with cached ids 4 and 9 give true.
        /// </summary>
        private bool IsDoctypeTrainedBySupplier {
            get {
                if (File.ExistingLearningFields != null) {
                    List<int> learningFieldIds = new List<int>();
                    learningFieldIds.AddRange(File.ExistingLearningFields.Where(x => x.Value.FirstOrDefault().IsDoctype)
                                                 .Select(x => x.Value.FirstOrDefault().FieldId));

                    if (File.ExistingCacheFields != null) {
                        learningFieldIds = learningFieldIds.Distinct().ToList();
                        if (learningFieldIds.Any()) {
                            foreach (var cfList in File.ExistingCacheFields) {
                                foreach (var cf in cfList.Value) {
                                    if (!learningFieldIds.Contains(cf.FieldId))
                                        return true;
                                }
                            }
                        }
                    }
                }
                return false;
            }
        }

        public Dictionary<int, LineItemDataTable> ScriptTables {
            get { return _scriptTables; }
            set { _scriptTables = value; }
        }

        public RecognitionResult ExportedResultForDoctype { get; set; }
        public Entities.Recognition.Field FieldForDoctype { get; set; }
        public FieldProcessingData FieldProcessingDataForDoctype { get; set; }
        public bool SetFixedValueForDoctype { get; set; }
        public LearningField LearningFieldForDoctype { get; set; }
        public Doctype CompletionDoctype { get; set; }
        /// <summary>
        /// Returns -1 when no doctype field has been assigned; otherwise it returns that field's
        /// DoctypeId.
        /// </summary>
        public int LearningToolDoctypeId => FieldForDoctype != null ? FieldForDoctype.DoctypeId : -1;

        public ValueRowsByInternalNameOfField ValueRowsByInternalNameOfField {
            get { return _valueRowsByInternalNameOfField; }
            set { _valueRowsByInternalNameOfField = value; }
        }
    }
}
