/*
 * Groups the learning files of one supplier with its OCR type, statistic results and request
 * flags, and raises events when a file is added or removed. The raising methods are public, so
 * callers announce these changes themselves after changing Files. FileRequestResult gathers
 * exceptions per file, and LearningFilePage holds the fingerprint ids of a single page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Suppliers;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Domain.ValueObjects.Files {
	public class LearingFileContainer {
		private static readonly ILog _log = LogManager.GetLogger(typeof(LearingFileContainer));
		private SupplierOcrType _supplierOcrType;
		private StatisticMonitorResult _statResult;
		private DmsStatResultNew _dmsStatResult;
		private Supplier _supplier;
		private List<LearningFile> _files;

		/// <summary>
		/// Supplier OcrType
		/// </summary>
		public SupplierOcrType SupplierOcrType {
			get {
				return _supplierOcrType;
			}
			set {
				_supplierOcrType = value;
			}
		}

		public StatisticMonitorResult StatResult {
			get {
				return _statResult;
			}
			set {
				_statResult = value;
			}
		}

		public DmsStatResultNew DmsStatResult {
			get {
				return _dmsStatResult;
			}
			set {
				_dmsStatResult = value;
			}
		}

		/// <summary>
		/// Supplier of the files
		/// </summary>
		public Supplier Supplier {
			get {
				return _supplier;
			}
			set {
				if(_supplier != value) {
					_supplier = value;
				}
			}
		}

		public List<LearningFile> Files {
			get {
				// Creates an empty list on the first read, so readers never get null, even after
				// Files was set to null.
				return _files ?? (_files = new List<LearningFile>());
			}
			set {
				_files = value;
			}
		}

		/// <summary>
		/// Set RequestStatus
		/// </summary>
		public void SetRecognitionRequestState(LearningFile file, RecognitionRequestState requestState, bool priorize) {
			file.RecognitionRequestState = requestState;
		}

		/// <summary>
		/// Occurs after a document got removed.
		/// </summary>
		public event RemovedLearningFileEventHandler RemovedFile;

		/// <summary>
		/// Raises the <see cref="RemovedFile" /> event.
		/// </summary>
		/// <param name="file">The Learning file argument</param>
		public void OnRemovedFile(LearningFile file) {
			// Checks for subscribers first, because invoking an event with no handlers would
			// throw; with none attached, the call does nothing.
			if(RemovedFile != null)
				RemovedFile(this, new RemovedLearningFileEventArgs(file));
		}

		/// <summary>
		/// Occurs after a document got stored and added to this collection.
		/// </summary>
		public event AddedLearningFileEventHandler AddedFile;

		/// <summary>
		/// Raises the <see cref="AddedFile" /> event.
		/// </summary>
		/// <param name="file">The Learning file argument.</param>
		public void OnAddedFile(LearningFile file) {
			// Same guard as OnRemovedFile.
			if(AddedFile != null)
				AddedFile(this, new AddedLearningFileEventArgs(file));
		}

		public bool ForceFileRequest { get; set; }

		/// <summary>
		/// Gets the archive ids from the files.
		/// </summary>
		public List<string> ArchiveIds => Files.Select(c => c.ArchiveId).ToList();

		public bool JustFromTraining {
			get; set;
		}
	}

	/// <summary>
	/// Records the failure of each learning file, keyed by the file; the constructor creates the
	/// dictionary.
	/// </summary>
	public class FileRequestResult {

		public FileRequestResult() {
			Exceptions = new Dictionary<LearningFile, Exception>();
		}

		public Dictionary<LearningFile, Exception> Exceptions { get; set; }

		public void AddError(LearningFile file, Exception ex) {
			// A second error for the same file replaces the first, so only the last exception per
			// file remains; keys are matched by LearningFile's equality.
			if(!Exceptions.ContainsKey(file)) {
				Exceptions.Add(file, ex);
			} else {
				Exceptions[file] = ex;
			}
		}
	}

	public class LearningFilePage {
		private int page;
		private int fingerprintId;
		private int doctypeFingerprintId;
		private DmsFingerprint dmsFingerprint;

		public int Page { get { return page; } set { page = value; } }
		public int FingerprintId { get { return fingerprintId; } set { fingerprintId = value; } }
		public int DoctypeFingerprintId { get { return doctypeFingerprintId; } set { doctypeFingerprintId = value; } }

		public int DmsFingerprintFingerprintId {
			get {
				// Returns 0 when no DMS fingerprint is attached, while FingerprintId uses -1 as
				// its default.
				return dmsFingerprint != null ? dmsFingerprint.FingerprintId : 0;
			}
		}

		public DmsFingerprint DmsFingerprint {
			get {
				return dmsFingerprint;
			}
			set {
				dmsFingerprint = value;
			}
		}

		/// <summary>
		/// A new page starts as page 1 with FingerprintId -1, while DoctypeFingerprintId stays 0
		/// and DmsFingerprint stays null.
		/// </summary>
		public LearningFilePage() {
			this.fingerprintId = -1;
			this.Page = 1;
		}
	}
}
