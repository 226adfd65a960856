/*
 * Runs trained-rule recognition over a document's OCR pages in three passes: document type, header
 * fields, then line-item tables. Results are stored as candidates on the RecognitionDocument's
 * pages and in its PossibleDataTables. Process copies its arguments into instance fields that
 * every private helper reads, so a run works on shared per-call state, and Cleanup drops part of
 * that state afterward. Doctype and header passes use only pages that have a variant fingerprint,
 * and their per-field results are normalized, deduplicated and ordered by region. The line-item
 * pass hands each table to a line-item recognition service and forwards that service's page events
 * as this class's own page events.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Tools;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common.Training;
using valreza.CaptureThis.Common.Workflow;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Events;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.Services;
using valreza.Learning.Core.Services.Recognition;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Recognition.Results;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Translation;
using Ninject;

namespace valreza.Recognition.LearningSolution
{
	/// <summary>
	/// Process and ProcessSingleField overwrite the same fields that the helpers read, so one
	/// instance can only work on one document at a time; a second run started before the first ends
	/// would mix both documents' state.
	/// </summary>
	public class LearningProcessorV2 : ServiceBase, ILearningProcessor
	{
		#region ILearningProcessor Members

		/// <summary>
		/// One logger shared by all instances; the static helper methods also log through it.
		/// </summary>
		private static readonly ILog _log = LogManager.GetLogger(typeof(LearningProcessorV2));

		/// <summary>
		/// Rebuilt empty at the start of each doctype pass, then given the fingerprint id of each
		/// doctype rule that produced a result, with each id added once.
		/// </summary>
		private List<int> _variantFpIdsForDoctypeLearningFields;
		/// <summary>
		/// In the line-item pass, ForRelease lets tables be recognized even when the mode is
		/// neither EDocumentSorter nor EDocument5.
		/// </summary>
		private TrainControlMode _trainControlMode;

		/// <summary>
		/// Drops the references to the document, OCR results, archive id and doctype fingerprint
		/// list. Profile, mode, train mode and normalization helper stay set until the next run
		/// overwrites them.
		/// </summary>
		public void Cleanup()
		{
			_archiveId = null;
			_ocrResults = null;
			_document = null;
			_variantFpIdsForDoctypeLearningFields = null;
		}

		/// <summary>
		/// Holds EDocumentSorter until the first run stores the caller's mode; the line-item pass
		/// reads it to decide whether tables are recognized.
		/// </summary>
		private ManagerMode _mode = ManagerMode.EDocumentSorter;
		private Profile _profile;
		private RecognitionDocument _document;
		private MultiPageResultReader _ocrResults;
		private string _archiveId;
		/// <summary>
		/// Created fresh by the header pass and by ProcessSingleField before any rule runs, because
		/// ProcessLearningFields normalizes every non-row result through it.
		/// </summary>
		private NormalizationHelperForTraining _normalizationHelperForTraining;
		/// <summary>
		/// Set only by Process, from a profile custom setting whose default is whether this is a
		/// developer PC. ProcessSingleField keeps whatever value an earlier Process left, or false.
		/// </summary>
		private bool _writeDebugLogs;

		/// <summary>
		/// Raised once per header page that passes the skip check, and also for each page event the
		/// line-item service reports during the line-item pass.
		/// </summary>
		public event PageRecognitionCompletedEventHandler PageRecognitionCompleted;
		public event PageRecognitionStartedEventHandler PageRecognitionStarted;
		public event PageRecognitionCompletedEventHandler LineItemPageRecognitionCompleted;
		public event PageRecognitionStartedEventHandler LineItemPageRecognitionStarted;

		#endregion

		#region Events

		/// <summary>
		/// Each raiser checks for a null delegate first, since invoking an event that has no
		/// subscribers would throw.
		/// </summary>
		private void OnLineItemPageCompleted(int page, string image, int pageCount, long elapsedMilliseconds)
		{
			if (LineItemPageRecognitionCompleted != null)
			{
				LineItemPageRecognitionCompleted(this, new PageRecognitionCompletedEventArgs(page, image, pageCount, elapsedMilliseconds));
			}
		}

		private void OnLineItemPageStarted(int page, string image, int pageCount)
		{
			if (LineItemPageRecognitionStarted != null)
			{
				LineItemPageRecognitionStarted(this, new PageRecognitionStartedEventArgs(page, image, pageCount));
			}
		}

		private void OnPageCompleted(int page, string image, int pageCount, long elapsedMilliseconds)
		{
			if (PageRecognitionCompleted != null)
			{
				PageRecognitionCompleted(this, new PageRecognitionCompletedEventArgs(page, image, pageCount, elapsedMilliseconds));
			}
		}

		private void OnPageStarted(int page, string image, int pageCount)
		{
			if (PageRecognitionStarted != null)
			{
				PageRecognitionStarted(this, new PageRecognitionStartedEventArgs(page, image, pageCount));
			}
		}

		#endregion

		/// <summary>
		/// Runs only the header-field step, for one field and one fingerprint. Pages are skipped
		/// when the top/bottom page settings exclude them or when the document has no page with
		/// that number. Rules are loaded again for each page, because the RecFromLearningTool flag
		/// that picks them belongs to the page. Every result is tagged as SenderTraining.
		/// </summary>
		public void ProcessSingleField(Profile profile,
												RecognitionDocument document,
												MultiPageResultReader ocrResults,
												ManagerMode mode,
												TrainControlMode trainControlMode,
												string archiveId,
												int fingerprintId,
												Field field
												)
		{
			if (profile == null) throw new ArgumentNullException("profile");
			if (document == null) throw new ArgumentNullException("document");
			if (ocrResults == null) throw new ArgumentNullException("ocrResults");

			_profile = profile;
			_document = document;
			_ocrResults = ocrResults;
			_mode = mode;
			_trainControlMode = trainControlMode;

			// The document's ClientId is what is later passed as the clientId argument of rule
			// recognition.
			int documenttypeId = _document.ClientId;

			RecognitionSettings recognitionSettings = new RecognitionSettings(_profile);
			// MustSkip decides, from the page number and the total page count, whether a page
			// falls outside the configured number of top and bottom pages.
			PageSkipChecker pageSkipChecker = new PageSkipChecker(recognitionSettings.CountOfTopPagesTosUse, recognitionSettings.CountOfBottomPagesTosUse);

			// Must be created before the page loop: ProcessLearningFields uses this helper for
			// every rule result whose value is not a row.
			INormalizationService normalizationService = IoC_Kernel.Kernel.Instance.Get<INormalizationService>();
			_normalizationHelperForTraining = new NormalizationHelperForTraining(normalizationService);

			ILearningFieldService learningFieldService = IoC_Kernel.Kernel.Instance.Get<ILearningFieldService>();

			foreach (SinglePageResultReader singlePage in _ocrResults)
			{
				if (pageSkipChecker.MustSkip(singlePage.Page, _ocrResults.PageCount))
				{
					continue;
				}

				// Like the doctype and header passes, OCR pages that are not in the document are
				// skipped before this lookup.
				if (!_document.Pages.ContainsKey(singlePage.Page))
				{
					continue;
				}

				RecognitionPage page = _document.Pages[singlePage.Page];
				bool recFromLearningTool = page.RecFromLearningTool;
				// The returned dictionary is keyed by field id; a null or empty result means the
				// fingerprint has no rules for this page, and the page is passed over.
				Dictionary<int, List<LearningField>> learningFields = learningFieldService.GetLearningFieldsForRecognition(fingerprintId, FieldtableType.Field, recFromLearningTool);
				if (learningFields != null && learningFields.Count > 0)
				{
					ProcessLearningFields(singlePage, page, fingerprintId, RecognitionSource.SenderTraining, documenttypeId, field, learningFields, learningFieldService);
				}
			}
		}

		/// <summary>
		/// Runs the three passes in a fixed order. The line-item pass comes last and chooses its
		/// tables from the document's possible doctype ids. Each pass reports through a ref flag
		/// whether it added candidates, and their OR becomes TrainingAlreadyExecuted.
		/// </summary>
		public void Process(Profile profile,
											RecognitionDocument document,
											MultiPageResultReader ocrResults,
											ManagerMode mode,
											TrainControlMode trainControlMode,
											string archiveId)

		{
			if (profile == null) throw new ArgumentNullException("profile");
			if (document == null) throw new ArgumentNullException("document");
			if (ocrResults == null) throw new ArgumentNullException("ocrResults");

			_trainControlMode = trainControlMode;
			_mode = mode;
			_ocrResults = ocrResults;
			_document = document;
			_profile = profile;
			_archiveId = archiveId;

			// When the setting is missing, detailed logging is on only on a developer PC.
			_writeDebugLogs = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.RECOGNITION_WRITE_DETAIL_LEARNING_DEBUG_LOGS, DebugTools.IsDeveloperPC());

			LearningSettings settings = IoC_Kernel.Kernel.Instance.Get<LearningSettings>();

			int documenttypeId = document.ClientId;

			IPerformanceLogger logger = IoC_Kernel.Kernel.Instance.Get<IPerformanceLogger>();

			//Kopfdaten
			Stopwatch _SWTables = new Stopwatch();
			// One stopwatch times all three passes. Stop, log and Reset after each pass so every
			// log entry and document timing holds only its own pass.
			_SWTables.Start();

			//DOKUMENTTYP
			bool possibleDoctypeAdded = false;

			ProcessDoctypeRecognition(documenttypeId, ref possibleDoctypeAdded);

			_SWTables.Stop();
			logger.CreateEntry("recognize", "Kopfdaten", "Zeit für Dokumenttyp", _SWTables.ElapsedMilliseconds, false);
			_SWTables.Reset();

			//KOPF
			_SWTables.Start();
			bool possibleHeaderFieldsAdded = false;

			ProcessHeaderRecognition(documenttypeId, ref possibleHeaderFieldsAdded);

			_SWTables.Stop();
			logger.CreateEntry("recognize", "Kopfdaten", "Zeit für Kopfdaten", _SWTables.ElapsedMilliseconds, false);
			// Only the header time is kept on the document; the doctype time goes to the
			// performance log alone.
			document.TimeForFields = _SWTables.ElapsedMilliseconds;

			//Position
			_SWTables.Reset();
			_SWTables.Start();

			bool possibleDataTableAdded = false;

			// Line items run only when they are enabled in LearningSettings.
			if (settings.AreLineItemsEnabled)
			{
				// If any table of any id already came from SenderTraining, the pass is not started
				// and those tables stay as they are. For example, a document whose table 3 already
				// holds a SenderTraining result gets no new line-item recognition here.
				bool possibleDataTablesExistFromAIS = _document.PossibleDataTables.SelectMany(x => x.Value)
					.Any(x => x.RecognitionSource == RecognitionSource.SenderTraining);
				if (possibleDataTablesExistFromAIS)
				{
					//wird nicht gestartet
				}
				else
				{
					ProcessLineItemRecognition(ref possibleDataTableAdded);
				}
			}
			_SWTables.Stop();
			logger.CreateEntry("recognize", "Positionsdaten", "Zeit für Positionsdaten", _SWTables.ElapsedMilliseconds, false);
			document.TimeForTables = _SWTables.ElapsedMilliseconds;

			// True as soon as any one pass reported new candidates, for example when only a
			// doctype candidate was added.
			bool possibleValuesAdded = possibleDoctypeAdded || possibleDataTableAdded || possibleHeaderFieldsAdded;
			document.TrainingAlreadyExecuted = possibleValuesAdded;
		}

		/// <summary>
		/// Rebuilds the fingerprint id list and loads the profile's doctype fields once, then
		/// checks each OCR page against all of them.
		/// </summary>
		private void ProcessDoctypeRecognition(int clientId, ref bool possibleDoctypeAdded)
		{
			_variantFpIdsForDoctypeLearningFields = new List<int>();

			var learningFieldService = base.ServiceFactory.Get<ILearningFieldService>();
			var profileService = base.ServiceFactory.Get<IFieldService>();

			var doctypeFields = profileService.GetDoctypeFieldsForProfile(_profile);

			RecognitionSettings recognitionSettings = new RecognitionSettings(_profile);
			PageSkipChecker pageSkipChecker = new PageSkipChecker(recognitionSettings.CountOfTopPagesTosUse, recognitionSettings.CountOfBottomPagesTosUse);

			// A value of 0, the default, means there is no page limit.
			int maxDoctypeRecognitionPageNo = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.Recognition_MaxDoctypeRecognitionPageNo, 0);
			foreach (SinglePageResultReader singlePage in _ocrResults)
			{
				// With a limit of 2, pages 1 and 2 are processed and the loop ends at the first
				// page numbered above 2. Because this is break and not continue, every page
				// enumerated after that one is skipped as well.
				if (maxDoctypeRecognitionPageNo > 0 && singlePage.Page > maxDoctypeRecognitionPageNo)
				{
					WriteLog($"Break Doctype Recognition after Page {maxDoctypeRecognitionPageNo}", "Debug");
					break;
				}

				ProcessDoctypeRecognitionForPage(clientId, learningFieldService, singlePage, doctypeFields,
					pageSkipChecker, ref possibleDoctypeAdded);
			}
		}

		/// <summary>
		/// Returns without touching the document if the page is null, has no words, is not part of
		/// the document, or is excluded by the skip checker.
		/// </summary>
		private void ProcessDoctypeRecognitionForPage(int clientId, ILearningFieldService learningFieldService,
			SinglePageResultReader singlePage, List<Field> doctypeFields, PageSkipChecker pageSkipChecker,
			ref bool possibleDoctypeAdded)
		{
			if (singlePage == null)
				return;
			else if (singlePage.Words == null)
				return;
			else if (singlePage.Words.Length == 0)
				return;
			else if (!_document.Pages.ContainsKey(singlePage.Page))
				return;
			else if (pageSkipChecker.MustSkip(singlePage.Page, _ocrResults.PageCount))
				return;
			else
			{
				RecognitionPage page = _document.Pages[singlePage.Page];

				foreach (Field doctypeField in doctypeFields)
				{
					// A new list for each doctype field, so candidates never carry over from one
					// doctype to another.
					List<RecognitionResult> possibleResults = new List<RecognitionResult>();

					// A fixed value applies only when the page has a variant fingerprint id. The
					// result is relabelled with the field's name as text and the doctype id as
					// internal value.
					if (page.FingerprintIdByVariantFingerprint > 0)
					{
						if (doctypeField.HasFixedValue(page.FingerprintIdByVariantFingerprint))
						{
							RecognitionResult tmp = doctypeField.RecognizeFixedValue(page.FingerprintIdByVariantFingerprint, RecognitionSource.SenderTraining);
							tmp.Text = doctypeField.Name;
							tmp.InternalValue = doctypeField.DoctypeId;
							tmp.RecognitionSource = RecognitionSource.SenderTraining;
							// List.Contains compares with RecognitionResult's own equality, so an
							// equal candidate is not added twice.
							if (!possibleResults.Contains(tmp))
							{
								possibleResults.Add(tmp);
								possibleDoctypeAdded = true;
							}
						}
					}

					RecognitionSource recognitionSource;
					// Without a variant fingerprint on the page this returns null with source
					// Unknown, so only fixed values, if any, can produce candidates.
					List<LearningField> trainedRulesForField = GetDocTypeLearningFields(doctypeField, learningFieldService, page, out recognitionSource);

					if (recognitionSource == RecognitionSource.Unknown &&
						DebugTools.IsDeveloperPC())
					{
						_log.Warn("Source for Doctype is Unknown!");
					}


					if (trainedRulesForField != null && trainedRulesForField.Any())
					{
						foreach (LearningField learningfield in trainedRulesForField)
						{
							// True tells Recognize to search for the keyword on the whole image
							// instead of only near the trained position.
							bool searchForKeywordOnCompleteImage = SearchForKeywordOnCompleteImage(learningfield, trainedRulesForField);

							RecognitionResult tmp = learningFieldService.Recognize(singlePage, _profile, learningfield, clientId, searchForKeywordOnCompleteImage);
							if (tmp != null)
							{
								string wroteFoundMsg = string.Format("Der Dokumenttyp [{0}] wurde als möglicher Wert erkannt Regel #{1} | {2}", tmp, tmp.LearningFieldId, tmp.Keyword);
								_log.Info(wroteFoundMsg);
								if (!_variantFpIdsForDoctypeLearningFields.Contains(learningfield.FingerprintId))
								{
									_variantFpIdsForDoctypeLearningFields.Add(learningfield.FingerprintId);
								}
								tmp.RecognitionSource = recognitionSource;
								tmp.OcrSource = _ocrResults.OcrType;

								// A rule whose keyword area held several words still yields a
								// candidate, but it is marked invalid both before and after
								// merging.
								if (learningfield.KeywordStatus == KeywordStatus.Multiple)
								{
									tmp.ValidBeforeMerge = false;
									tmp.Valid = false;
								}

								if (!possibleResults.Contains(tmp))
								{
									_log.InfoFormat("Found possible Result: {0}", tmp);
									// A rule trained on this same page number gains 50 threshold
									// points, capped at 100. For example, 70 becomes 100 and not
									// 120, and 30 becomes 80. A negative PageNo gets no bonus.
									if (learningfield.PageNo >= 0)
									{
										//Bestätigung mit Vorlagentraining PageNo
										if (learningfield.PageNo == singlePage.Page)
										{
											tmp.TresholdPoints += 50;
											if (tmp.TresholdPoints > 100) tmp.TresholdPoints = 100;
										}
									}
									possibleDoctypeAdded = true;
									possibleResults.Add(tmp);
									if (_writeDebugLogs)
									{
										WriteLog(wroteFoundMsg, "Debug");
									}
								}
							}
							else
							{
								// A rule that finds nothing is reported only with detailed logs in
								// EDocument5 mode, and only when its fingerprint has a combination
								// on this page and its training file belongs to this archive. In
								// that case the rule fails on the very page it was trained on.
								if (_writeDebugLogs)
								{
									if (_document.Mode == ManagerMode.EDocument5)
									{
										Fingerprint fingerprint = learningfield.DoctypeFingerprint as Fingerprint;
										if (fingerprint.Combinations.Any(x => x.Page == singlePage.Page))
										{
											IFileService fileService = IoC_Kernel.Kernel.Instance.Get<IFileService>();
											var trainingFile = fileService.GetFile(learningfield.FileId);
											if (trainingFile != null && trainingFile.ArchiveId == _document.ArchiveId)
											{
												string err = string.Format("Dokumenttyp-Regel #{0} für {1} wird nicht auf der trainierten Seite erkannt!", learningfield.Id, doctypeField.DisplayName);
												_log.ErrorFormat(err);

												WriteLog(err, "Error");

												DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(err);
											}
										}
									}
								}
							}
						}
					}

					// A doctype field with no candidates leaves the page's results for that field
					// unchanged.
					if (possibleResults.Count <= 0) continue;

					AddPossibleResultsToPage(page, doctypeField, possibleResults);
				}
			}
		}

		/// <summary>
		/// Merges under a lock on the page's result dictionary. A missing key gets the new list
		/// itself; a null entry is replaced by it; otherwise only results not already present, by
		/// equality, are appended.
		/// </summary>
		private static void AddPossibleResultsToPage(RecognitionPage page, Field doctypeField, List<RecognitionResult> possibleResults)
		{
			lock (page.Results)
			{
				if (!page.Results.ContainsKey(doctypeField.Id))
				{
					page.Results.Add(doctypeField.Id, possibleResults);
				}
				else if (page.Results.ContainsKey(doctypeField.Id))
				{
					if (page.Results[doctypeField.Id] == null)
					{
						page.Results[doctypeField.Id] = possibleResults;
					}
					else
					{
						foreach (RecognitionResult recognitionResult in possibleResults)
						{
							if (page.Results[doctypeField.Id].Contains(recognitionResult))
							{
								continue;
							}

							page.Results[doctypeField.Id].Add(recognitionResult);
						}
					}
				}
			}
		}

		/// <summary>
		/// Rules come only from the page's variant fingerprint and are then tagged SenderTraining;
		/// otherwise the result is null with source Unknown.
		/// </summary>
		private static List<LearningField> GetDocTypeLearningFields(Field doctypeField, ILearningFieldService learningFieldService, RecognitionPage page, out RecognitionSource recognitionSource)
		{
			List<LearningField> trainedRulesForField = null;
			recognitionSource = RecognitionSource.Unknown;

			if (page.FingerprintByVariantFingerprint != null)
			{
				trainedRulesForField = learningFieldService.GetLearningFields(page.FingerprintIdByVariantFingerprint, doctypeField.Id, FieldtableType.Field, page.RecFromLearningTool);
				recognitionSource = RecognitionSource.SenderTraining;
			}

			return trainedRulesForField;
		}

		#region Header

		/// <summary>
		/// Runs the rules page by page once at least one OCR page exists. A single page that is
		/// skipped, empty, missing or without rules makes the combined flag false, and that writes
		/// the "rules not applied" entry to the document log.
		/// </summary>
		private void ProcessHeaderRecognition(int clientId, ref bool possibleHeaderFieldsAdded)
		{
			_log.InfoFormat("ProcessHeaderRecognition");

			INormalizationService normalizationService = IoC_Kernel.Kernel.Instance.Get<INormalizationService>();
			_normalizationHelperForTraining = new NormalizationHelperForTraining(normalizationService);

			var settings = IoC_Kernel.Kernel.Instance.Get<LearningSettings>();

			RecognitionSettings recognitionSettings = new RecognitionSettings(_profile);
			PageSkipChecker pageSkipChecker = new PageSkipChecker(recognitionSettings.CountOfTopPagesTosUse, recognitionSettings.CountOfBottomPagesTosUse);

			if (_ocrResults.Any())
			{
				bool recognized = true;

				foreach (SinglePageResultReader singlePageResultReader in _ocrResults)
				{
					// The compound &= still calls the method for every page after a false result.
					// For example, with page 1 skipped and pages 2 and 3 recognized, all three
					// pages run and the result is false.
					recognized &= ProcessHeaderRecognitionForPage(clientId, settings, singlePageResultReader, pageSkipChecker);
				}

				if (!recognized)
				{
					WriteLog(TranslationKeys.Trainingsregeln_wurden_nicht_angewendet, "Debug");
				}

				possibleHeaderFieldsAdded = possibleHeaderFieldsAdded;
			}
		}

		/// <summary>
		/// Skipped pages return false before any event. Pages that pass the skip check raise
		/// PageStarted, but those with no words, or with no matching document page, return before
		/// PageCompleted is raised.
		/// </summary>
		private bool ProcessHeaderRecognitionForPage(int clientId, LearningSettings settings, SinglePageResultReader singlePage, PageSkipChecker pageSkipChecker)
		{
			if (pageSkipChecker.MustSkip(singlePage.Page, _ocrResults.PageCount))
			{
				return false;
			}
			else
			{
				OnPageStarted(singlePage.Page, "", _ocrResults.PageCount);

				if (singlePage.Words == null)
				{
					_log.WarnFormat("SinglePageResultReader.Words is null (Page {0})", singlePage.Page);
					return false;
				}
				else if (singlePage.Words.Length == 0)
				{
					_log.WarnFormat("SinglePageResultReader.Words hat keine Einträge (Page {0})", singlePage.Page);
					return false;
				}
				else if (!_document.Pages.ContainsKey(singlePage.Page))
				{
					_log.WarnFormat("SinglePageResultReader für Seite {0} befindet sich nicht im Dokument!", singlePage.Page);
					return false;
				}
				else
				{
					Stopwatch sw = new Stopwatch();
					sw.Start();

					bool recognized = false;
					RecognitionPage page = _document.Pages[singlePage.Page];
					// Only a page with a variant fingerprint runs rules; otherwise the document
					// log records that no sender training matched the page, and the page reports
					// false.
					if (page.FingerprintByVariantFingerprint != null)
					{
						_log.DebugFormat("Run RecognizeFields for Supplier/Sender Fingerprint on Page: {0} with {1}", singlePage.Page, page.FingerprintIdByVariantFingerprint);
						recognized |= RecognizeFields(singlePage, page, FieldtableType.Field, page.FingerprintIdByVariantFingerprint, RecognitionSource.SenderTraining, clientId);
					}
					else
					{
						WriteLog(TranslationKeys.Seite_p0_kein_Absendertraining_p0_getroffen, new[] { page.Page.ToString() }, "Debug");

						WriteLog(TranslationKeys.Trainingsregeln_werden_nicht_angewendet, "Debug");
					}

					if (!recognized)
					{
						_log.WarnFormat("No Recognition for Learning on Page: {0}", singlePage.Page);
					}

					sw.Stop();
					OnPageCompleted(singlePage.Page, "", _ocrResults.PageCount, sw.ElapsedMilliseconds);
					return recognized;
				}
			}
		}

		/// <summary>
		/// Resolves the log service on each call and writes against _document, so it needs a
		/// document already stored by Process or ProcessSingleField.
		/// </summary>
		private void WriteLog(string msg, string logEntryType)
		{
			var logger = IoC_Kernel.Kernel.Instance.Get<ILogService>();
			logger.WriteLog(_document, msg, logEntryType);
		}

		private void WriteLog(string msg, string[] messageParameter, string logEntryType)
		{
			var logger = IoC_Kernel.Kernel.Instance.Get<ILogService>();
			logger.WriteLog(_document, msg, logEntryType, messageParameter);
		}

		/// <summary>
		/// Returns false only when the fingerprint has no rules for this table type. If rules
		/// exist, every relevant profile field that passes IsTrainingField(true) is processed, and
		/// the method returns true even when no field yields a result.
		/// </summary>
		private bool RecognizeFields(SinglePageResultReader singlePage, RecognitionPage page, FieldtableType tableType, int fingerprintId, RecognitionSource source, int clientId)
		{
			ILearningFieldService learningFieldService = IoC_Kernel.Kernel.Instance.Get<ILearningFieldService>();

			_log.DebugFormat("Load Rules for FingerprintId: {0}", fingerprintId);

			bool recFromLearningTool = page.RecFromLearningTool;

			Dictionary<int, List<LearningField>> learningFields = learningFieldService.GetLearningFieldsForRecognition(fingerprintId, tableType, recFromLearningTool);

			bool recognized;

			if (learningFields == null || learningFields.Count <= 0)
			{
				_log.DebugFormat("Es existieren keine Trainierten Regeln für den Fingerprint {0} und {1}", fingerprintId, tableType);
				recognized = false;
			}
			else
			{
				IProfileService profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
				List<Field> fields = profileService.GetRelevantFieldsForProfile(_profile);
				List<Field> headerFields = fields.Where(x => x.IsTrainingField(true)).ToList();
				foreach (Field field in headerFields)
				{
					ProcessLearningFields(singlePage, page, fingerprintId, source, clientId, field, learningFields, learningFieldService);
				}
				recognized = true;
			}
			return recognized;
		}

		private void ProcessLearningFields(SinglePageResultReader singlePage, RecognitionPage page, int fingerprintId, RecognitionSource source,
														int clientId, Field field, Dictionary<int, List<LearningField>> learningFields, ILearningFieldService learningFieldService)
		{
			// The outer catch logs and swallows any failure, so one broken field does not stop the
			// caller's loop over the remaining fields.
			try
			{
				// Virtual fields and fields hidden in training never get results.
				if (field.IsVirtual || field.DoNotShowInTraining)
				{
					return;
				}

				//Analyse every Field
				List<RecognitionResult> possibleResults = new List<RecognitionResult>();

				// A fixed value for the fingerprint takes the place of all trained rules for this
				// field.
				if (field.HasFixedValue(fingerprintId))
				{
					RecognitionResult tmp = field.RecognizeFixedValue(fingerprintId, source);
					tmp.RecognitionSource = source;
					possibleResults.Add(tmp);
				}
				else
				{
					// The setting lists internal names that must not search for the keyword on the
					// whole image. With a list of ["A"], field A gets false while every other
					// field gets true. The default single empty entry matches no name.
					string[] disableTextMergeForInternalFieldNames = _profile.GetCustomSettingValues(ProfileCustomSettingConstants.Recognition_DisableSearchForKeywordOnCompleteImageForInternalFieldNames, new[] { string.Empty });
					bool useTextMerge = disableTextMergeForInternalFieldNames.Length == 0 ||
										disableTextMergeForInternalFieldNames.All(x => x != field.InternalName);
					if (learningFields.ContainsKey(field.Id))
					{
						// A position-only field trained as a header field is logged and returns
						// without adding anything to the page.
						if (field.InternalName.IsPositionFieldOnly())
						{
							_log.WarnFormat("Position only Field {0} is trained as header field!", field.InternalName);
							return;
						}
						List<LearningField> trainedRulesForField = learningFields[field.Id];
						if (trainedRulesForField.Any())
						{
							// Only logs when the rule count is high; every rule still runs.
							CheckForRuleCount(trainedRulesForField, field);

							foreach (LearningField learningfield in trainedRulesForField)
							{
								// Each rule has its own catch, so one failing rule is logged and
								// the other rules still run.
								try
								{
									bool isKeywordInCompleteImage = useTextMerge
																		&& SearchForKeywordOnCompleteImage(learningfield, trainedRulesForField);

									RecognitionResult tmp = learningFieldService.Recognize(singlePage, _profile, learningfield, clientId, isKeywordInCompleteImage);
									if (tmp != null)
									{
										_log.InfoFormat("Der Feldwert '{0}' wurde erkannt (Quelle:'{1}')", tmp, tmp.RecognitionSource);
										WriteLog(string.Format("Recognized by {0}: {1} by {2} #{3}", tmp.RecognitionSource.GetShortSymbol("?"), tmp, tmp.Keyword, tmp.LearningFieldId), "Debug");
										try
										{
											tmp.ArchiveId = _document.ArchiveId;
											string normalized = tmp.Text;
											// Row values are left as they are; only plain values
											// go through normalization.
											bool isRow = tmp.InternalValue is IValueRow;
											if (!isRow)
											{
												// When normalization changes the text and the
												// internal value is a typed, non-string value, the
												// new text is parsed again. A match replaces the
												// value and the text; a failed parse changes only
												// the text. A string or null internal value is set
												// to the new text directly.
												string newValue = _normalizationHelperForTraining.ApplyNormalization(learningfield, normalized);

												if (normalized != newValue)
												{
													WriteLog("Normalized: " + normalized + " to " + newValue + " for " + field.DisplayName + "/" + field.InternalName, "Debug");
													if (tmp.InternalValue != null && tmp.InternalValue is string == false)
													{
														//neuer Wert muss geparsed werden
														var profileFormatParser = IoC_Kernel.Kernel.Instance.Get<IFieldFormatParser>();
														var result = profileFormatParser.Parse(field, newValue, clientId);
														if (result.Matched)
														{
															tmp.InternalValue = result.ParsedValue; //im Innenleben ebenfalls vergeben.
															tmp.Text = result.ParsedText;
															tmp.LinkedOcrItem.ModifiedText = result.ParsedText;
														}
														else
														{
															tmp.Text = newValue;
															tmp.LinkedOcrItem.ModifiedText = newValue;
														}
													}
													else
													{
														tmp.Text = newValue;
														tmp.InternalValue = newValue; //im Innenleben ebenfalls vergeben.
														tmp.LinkedOcrItem.ModifiedText = newValue;
													}
												}

												// A null internal value at this point only causes a
												// one-time debugger break; the result is still kept.
												if (tmp.InternalValue == null)
												{
													DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Formatfehler!?");
												}
											}
										}
										catch (Exception ex)
										{
											_log.Error(ex);
										}
										// Results that come back without a rule id get the id of
										// the rule that produced them.
										if (tmp.LearningFieldId <= 0)
										{
											//Workaround falls nicht gesetzt
											DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("recognitionResult.LearningFieldId wurde nicht gesetzt!");
											tmp.LearningFieldId = learningfield.Id;
										}
										//Workaround set source
										tmp.RecognitionSource = source;

										// Candidates from a rule with a Multiple keyword status
										// are kept but marked invalid, the same way the doctype
										// pass handles them.
										if (learningfield.KeywordStatus == KeywordStatus.Multiple)
										{
											tmp.ValidBeforeMerge = false;
											tmp.Valid = false;
										}

										// Two rules that find the same text in the same region on
										// the same page add only one candidate.
										if (possibleResults.Any(x => x.Page == tmp.Page && x.Region == tmp.Region && x.Text == tmp.Text))
										{
											_log.DebugFormat("Ergebnis {0} bereits vorhanden!", tmp);
											continue;
										}

										if (_writeDebugLogs)
										{
											WriteLog($"{tmp} wurde als möglicher Wert erkannt", "Debug");
										}
										possibleResults.Add(tmp);
										// Only with a developer PC or an attached debugger, in
										// EDocument5 mode, on the rule's training page and for its
										// own archive: a result outside the trained value region
										// is recorded in red and logged as a warning.
										if (DebugTools.IsDeveloperPC() || Debugger.IsAttached)
										{
											if (_document.Mode == ManagerMode.EDocument5)
											{
												//Prüfen ob Trainingsseite stimmt!
												if (singlePage.Page == learningfield.PageNo)
												{
													IFileService fileService = IoC_Kernel.Kernel.Instance.Get<IFileService>();
													var trainingFile = fileService.GetFile(learningfield.FileId);
													if (trainingFile != null && trainingFile.ArchiveId == _document.ArchiveId)
													{
														if (!tmp.Region.IntersectsWith(learningfield.ValueRegion))
														{
															RegionRecorder.Instance.Record("Error", learningfield.PageNo, tmp.Line, learningfield.ValueRegion,
																"LearningFields", "FieldRecognition", "Wrong Region for " + field.InternalName,
																Color.Red, learningfield.Id);
															string err = string.Format("Feldregel #{0} für {1} wurde nicht in der erwarteten Region erkannt!", learningfield.Id, field.DisplayName);
															_log.WarnFormat(err);

															WriteLog(err, "Warning");

															DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(err);
														}
													}
												}
											}
										}
									}
									else
									{
										// No result: logs keyword problems first. The
										// training-page check then reports an error only for rules
										// that have a keyword, since a rule without one is allowed
										// to find nothing.
										CheckKeywordAndLog(learningfield);
										if (DebugTools.IsDeveloperPC() || Debugger.IsAttached)
										{
											if (_document.Mode == ManagerMode.EDocument5)
											{
												//Prüfen ob Trainingsseite stimmt!
												if (singlePage.Page == learningfield.PageNo)
												{
													IFileService fileService = IoC_Kernel.Kernel.Instance.Get<IFileService>();
													var trainingFile = fileService.GetFile(learningfield.FileId);
													if (trainingFile != null && trainingFile.ArchiveId == _document.ArchiveId)
													{
														//Debug runde 2, wenn Keyowrd eingetragen wurde!
														if (!string.IsNullOrWhiteSpace(learningfield.Keyword))
														{
															string err = string.Format("Feldregel #{0} für {1} wird nicht auf der trainierten Seite erkannt!", learningfield.Id, field.DisplayName);
															_log.ErrorFormat(err);

															WriteLog(err, "Error");

															DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(err);
														}
														else
														{
															//noch kein KW angegeben, dann lassen wir es zu das keine Ergebnisse kommen!
														}
													}
												}
											}
										}
									}
								}
								catch (Exception ex)
								{
									_log.Error(ex);
								}
							}
						}
					}
				}

				// Ordered before storing, so candidates from the region found by the most rules
				// come first.
				List<RecognitionResult> ordered = GetResultsOrderedByCount(possibleResults);

				if (possibleResults.Count > 0)
				{
					// New candidates are appended to any existing list for the field; AddRange
					// does not check them against earlier entries.
					lock (page.Results)
					{
						if (!page.Results.ContainsKey(field.Id))
						{
							page.Results.Add(field.Id, new List<RecognitionResult>());
						}
						page.Results[field.Id].AddRange(ordered);
					}
				}
			}
			catch (Exception ex)
			{
				_log.Error(ex);
			}
		}

		/// <summary>
		/// Logs, without throwing, rules whose keyword area held several words or whose keyword
		/// contains a line break; the rule itself is not changed.
		/// </summary>
		private static void CheckKeywordAndLog(LearningField learningField)
		{
			if (learningField.KeywordStatus == KeywordStatus.Multiple)
			{
				_log.Error($"Es gibt mehrere Wörter im Bereich des Schlüsselworts für die Trainingsregel '{learningField.Id}' Feld '{learningField.FieldId}'!");
			}

			if (learningField.Keyword != null && learningField.Keyword.Contains(Environment.NewLine))
			{
				_log.Error($"Das Schlüsselwort für Trainingsregel '{learningField.Id}' Feld '{learningField.FieldId}' enthält Zeilenumbrüche!");
			}
		}

		/// <summary>
		/// Grades the number of rules for one field: 3 logs nothing, 4 or 5 a warning, 6 to 9 an
		/// error, and 10 or more a fatal entry.
		/// </summary>
		private static void CheckForRuleCount(List<LearningField> trainedRulesForField, Field field)
		{
			if (trainedRulesForField.Count >= 10)
			{
				_log.FatalFormat(TranslationKeys.p0_Rgeln_fuer_Feld_p1, trainedRulesForField.Count, field.DisplayName);
			}
			else if (trainedRulesForField.Count >= 6)
			{
				_log.ErrorFormat(TranslationKeys.p0_Rgeln_fuer_Feld_p1, trainedRulesForField.Count, field.DisplayName);
			}
			else if (trainedRulesForField.Count >= 4)
			{
				_log.WarnFormat(TranslationKeys.p0_Rgeln_fuer_Feld_p1, trainedRulesForField.Count, field.DisplayName);
			}
		}

		/// <summary>
		/// Groups candidates by exact region rectangle and emits the larger groups first; inside a
		/// group, longer keywords come first. Later duplicates by page, region and text are
		/// dropped. For example, three results in region A and one in B give A's three first, then
		/// B's one.
		/// </summary>
		private static List<RecognitionResult> GetResultsOrderedByCount(List<RecognitionResult> possibleResults)
		{
			Dictionary<Rectangle, List<RecognitionResult>> byRegion = new Dictionary<Rectangle, List<RecognitionResult>>();
			foreach (RecognitionResult recognitionResult in possibleResults)
			{
				if (!byRegion.ContainsKey(recognitionResult.Region))
				{
					byRegion.Add(recognitionResult.Region, new List<RecognitionResult>());
				}

				byRegion[recognitionResult.Region].Add(recognitionResult);
			}

			List<RecognitionResult> tmpList = new List<RecognitionResult>();
			foreach (List<RecognitionResult> values in byRegion.Values.OrderByDescending(x => x.Count))
			{
				foreach (RecognitionResult recognitionResult in values.OrderByDescending(x => x.Keyword != null ? x.Keyword.Length : 0))
				{
					if (DuplicateResultExists(recognitionResult, tmpList))
					{
						continue;
					}

					tmpList.Add(recognitionResult);
				}
			}
			return tmpList;
		}

		/// <summary>
		/// Doctype rules compare fingerprint combinations; field rules compare their own keyword
		/// and keyword region.
		/// </summary>
		private bool SearchForKeywordOnCompleteImage(LearningField learningField, List<LearningField> trainedRulesForField)
		{
			bool searchForKeywordOnCompleteImage;

			if (learningField.IsDoctype)
			{
				searchForKeywordOnCompleteImage = SearchForKeywordOnCompleteImageForDoctype(learningField, trainedRulesForField);

				_log.Info(string.Format("Search for SearchForKeywordOnCompleteImageForDoctype={0}", searchForKeywordOnCompleteImage));
			}
			else
			{
				searchForKeywordOnCompleteImage = SearchForKeywordOnCompleteImageForField(learningField, trainedRulesForField);
			}

			return searchForKeywordOnCompleteImage;
		}

		/// <summary>
		/// Loads missing doctype fingerprints through one unit of work and stores them on the rules
		/// for later calls. Only rules with the same number of combinations are compared. The flag
		/// becomes true when a keyword pair matches but the regions are not similar; a pair whose
		/// keywords differ sets it false and ends that inner scan, and a false after any inner scan
		/// ends the outer one. Any exception gives false.
		/// </summary>
		private bool SearchForKeywordOnCompleteImageForDoctype(LearningField learningField, List<LearningField> trainedRulesForField)
		{
			try
			{
				using (IUnitOfWork unitOfWork = CreateUnitOfWork())
				{
					if (learningField.DoctypeFingerprint == null)
					{
						IFingerprintService fingerprintService = base.ServiceFactory.Get<IFingerprintService>(unitOfWork);
						learningField.DoctypeFingerprint = fingerprintService.GetFingerprint(learningField.DoctypeFingerprintId);
					}
					// ReSharper disable once UseNullPropagation
					var fingerprint = learningField.DoctypeFingerprint as Fingerprint;
					// ReSharper disable once PossibleNullReferenceException
					int combCount = fingerprint.Combinations.Count;

					foreach (LearningField field in trainedRulesForField)
					{
						// The rule is compared by reference so that it is never compared with
						// itself.
						if (field == learningField) continue;

						if (field.DoctypeFingerprint == null)
						{
							IFingerprintService fingerprintService = base.ServiceFactory.Get<IFingerprintService>(unitOfWork);
							field.DoctypeFingerprint = fingerprintService.GetFingerprint(field.DoctypeFingerprintId);
						}

						// ReSharper disable once UseNullPropagation
						var fp = field.DoctypeFingerprint as Fingerprint;
						// ReSharper disable once PossibleNullReferenceException

						if (fp.Combinations.Count != combCount) continue;

						bool tmp = false;
						foreach (RegionKeywordCombination rkcField in fingerprint.Combinations.OrderBy(x => x.Keyword))
						{
							foreach (RegionKeywordCombination rkcFp in fp.Combinations.OrderBy(x => x.Keyword))
							{
								if (rkcField.AreKeywordsEqual(rkcFp) || rkcField.IsStartOrEndOfKeywordEqual(rkcFp))
								{
									if (IsRegionSimilarForDoctype(rkcField.Region, rkcFp.Region))
									{
										continue;
									}

									tmp = true;
								}
								else
								{
									tmp = false;
									break;
								}
							}
							if (!tmp)
							{
								break;
							}
						}

						if (tmp)
						{
							return true;
						}
					}
				}
			}
			catch (Exception ex)
			{
				_log.Error(ex);
			}

			return false;
		}

		/// <summary>
		/// Returns true when another rule has the same keyword, or a matching start or end of it,
		/// at a region that is not similar. The recognizer is then asked to search the whole image
		/// for that keyword.
		/// </summary>
		private static bool SearchForKeywordOnCompleteImageForField(LearningField learningField, List<LearningField> trainedRulesForField)
		{
			foreach (LearningField field in trainedRulesForField)
			{
				if (field == learningField) continue;
				if (learningField.AreKeywordsEqual(field) || learningField.IsStartOrEndOfKeywordEqual(field))
				{
					if (IsRegionSimilar(learningField.KeywordRegion, field.KeywordRegion))
					{
						continue;
					}

					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Equal rectangles always match. Otherwise top and bottom must differ by no more than the
		/// default height tolerance, and left and right by no more than the width tolerance. With a
		/// width tolerance of 20, lefts 100 and 125 fail.
		/// </summary>
		public static bool IsRegionSimilar(Rectangle keywordRegion, Rectangle otherKeywordRegion)
		{
			LearningParameterConfiguration parameterConfig = LearningParameterConfigurationFactory.GetDefaultParameters(false);
			int widthTolerance = parameterConfig.KeywordCandidateSearchWidthTolerance;
			int heightTolerance = parameterConfig.KeywordCandidateSearchHeightTolerance;

			if (keywordRegion == otherKeywordRegion)
				return true;

			if (Math.Abs(keywordRegion.Top - otherKeywordRegion.Top) > heightTolerance)
				return false;

			if (Math.Abs(keywordRegion.Left - otherKeywordRegion.Left) > widthTolerance)
				return false;

			if (Math.Abs(keywordRegion.Right - otherKeywordRegion.Right) > widthTolerance)
				return false;

			if (Math.Abs(keywordRegion.Bottom - otherKeywordRegion.Bottom) > heightTolerance)
				return false;

			return true;
		}

		public static bool IsRegionSimilarForDoctype(Rectangle keywordRegion, Rectangle otherKeywordRegion)
		{
			// The tolerance comes from the first rectangle's height only, truncated, so swapping
			// the arguments can change the result. A height of 21 gives 31; tops 31 pixels apart
			// still match, 32 apart do not.
			int tolerance = (int)(keywordRegion.Height * 1.5);

			if (keywordRegion == otherKeywordRegion)
				return true;

			if (Math.Abs(keywordRegion.Top - otherKeywordRegion.Top) > tolerance)
				return false;

			if (Math.Abs(keywordRegion.Left - otherKeywordRegion.Left) > tolerance)
				return false;

			if (Math.Abs(keywordRegion.Right - otherKeywordRegion.Right) > tolerance)
				return false;

			if (Math.Abs(keywordRegion.Bottom - otherKeywordRegion.Bottom) > tolerance)
				return false;

			return true;
		}

		/// <summary>
		/// Same page, identical rectangle and identical text count as a duplicate; the keyword is
		/// not compared.
		/// </summary>
		private static bool DuplicateResultExists(RecognitionResult recognitionResult, List<RecognitionResult> possibleResults)
		{
			bool exists = possibleResults.Any(x => x.Page == recognitionResult.Page && x.Region == recognitionResult.Region && x.Text == recognitionResult.Text);
			return exists;
		}

		#endregion Header

		#region Position

		/// <summary>
		/// Removes the handlers before adding them, so a service instance reused from an earlier
		/// run never calls them twice. They are removed again after the table loop.
		/// </summary>
		private void ProcessLineItemRecognition(ref bool possibleDataTableAdded)
		{
			_log.InfoFormat("ProcessLineItemRecognition");
			ILineItemRecognitionService lineItemRecognitionService = base.ServiceFactory.Get<ILineItemRecognitionService>();
			lineItemRecognitionService.LineItemPageRecognitionCompleted -= lineItemRecognitionService_LineItemPageRecognitionCompleted;
			lineItemRecognitionService.LineItemPageRecognitionStarted -= lineItemRecognitionService_LineItemPageRecognitionStarted;

			lineItemRecognitionService.LineItemPageRecognitionCompleted += lineItemRecognitionService_LineItemPageRecognitionCompleted;
			lineItemRecognitionService.LineItemPageRecognitionStarted += lineItemRecognitionService_LineItemPageRecognitionStarted;

			List<LineItemTable> activeTables = new List<LineItemTable>();

			// Tables come from every possible doctype that is found; with no possible doctype, all
			// relevant tables of the profile are tried.
			IList<int> possibleDoctypeIds = _document.GetPossibleDoctypeIds();
			if (possibleDoctypeIds.Count >= 1)
			{
				IDoctypeService doctypeService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
				foreach (int doctypeId in possibleDoctypeIds)
				{
					Doctype doctype = doctypeService.GetDoctype(doctypeId);
					if (doctype != null)
					{
						WriteLog($"Doctype {doctype} recognized. Use Tables of Doctype", "Debug");
						AddTablesFromDoctype(doctype, activeTables);
					}
				}
			}
			else
			{
				WriteLog("Doctype not recognized. Run all Lineitem-Trainingrules", "Debug");
				IProfileService profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
				activeTables = profileService.GetRelevantTablesForProfile(_profile, true);
			}

			// Outside these two modes, tables are recognized only when the train mode is
			// ForRelease; otherwise each table is skipped after the start log.
			bool isLearningTool = _mode == ManagerMode.EDocumentSorter || _mode == ManagerMode.EDocument5;

			// The archive's stored recognized tables are deleted once before the loop, then each
			// table found is inserted again.
			IRecognizedLineItemService recognizedLineItemService = IoC_Kernel.Kernel.Instance.Get<IRecognizedLineItemService>();

			//löschen vor da beim Erkennen neue Objekte übernommen werden!
			recognizedLineItemService.DeleteRecognizedTable(_document.ArchiveId);

			foreach (var singleTable in activeTables)
			{
				if (singleTable.IsVirtual) continue;
				// Virtual tables and tables whose internal name is mapped as read-only are never
				// recognized.
				if (InternalNameTableMapper.IsReadOnly(singleTable.InternalName)) continue;

				_log.InfoFormat("Process: {0}", singleTable.DisplayName);
				WriteLog(String.Format("Start recognition of {0}", singleTable), "Debug");

				if (isLearningTool || _trainControlMode == TrainControlMode.ForRelease)
				{
					List<int> fingerprintIds = _document.GetFingerprintIds(FieldtableType.Field);

					var result = lineItemRecognitionService.Process(singleTable.Id, FieldtableType.Field, _profile, fingerprintIds, _ocrResults, _mode, _document);

					if (result != null)
					{
						// Replaces any earlier SenderTraining result for this table on the
						// document and sets the pass's flag.
						AddPossibleDataTable(result, singleTable.Id);
						possibleDataTableAdded = true;

						recognizedLineItemService.InsertOrUpdateRecognizedTable(result, _archiveId);

						if (Debugger.IsAttached)
						{
							// With a debugger attached, the table is also written to a file in the
							// temp folder.
							WriteTableToTempPath(result);
						}
					}
				}
			}

			lineItemRecognitionService.LineItemPageRecognitionCompleted -= lineItemRecognitionService_LineItemPageRecognitionCompleted;
			lineItemRecognitionService.LineItemPageRecognitionStarted -= lineItemRecognitionService_LineItemPageRecognitionStarted;
		}

		/// <summary>
		/// Adds each table of the doctype that exists, is not virtual and is not already in the
		/// list by id. Two doctypes sharing table 5 therefore add it once.
		/// </summary>
		private static void AddTablesFromDoctype(Doctype doctype, List<LineItemTable> lineItemTables)
		{
			List<int> activeTableIds = doctype.ActiveTableIds;
			if (activeTableIds.Any())
			{
				ILineItemService lineItemService = IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
				foreach (int tableId in activeTableIds)
				{
					LineItemTable lineItemTable = lineItemService.GetTable(tableId);
					if (lineItemTable != null && !lineItemTable.IsVirtual && lineItemTables.All(x => x.Id != lineItemTable.Id))
					{
						lineItemTables.Add(lineItemTable);
					}
				}
			}
		}

		/// <summary>
		/// Skips null or empty tables. The file is named after the archive id and is overwritten,
		/// so when several tables are found only the last one is kept.
		/// </summary>
		private void WriteTableToTempPath(LineItemDataTable lineItemDataTable)
		{
			if (lineItemDataTable == null || !lineItemDataTable.Rows.Any()) return;

			string tableLogPath = CaptureThisPathHelper.GetFullTempDirPath("Tables");

			if (!Directory.Exists(tableLogPath))
			{
				Directory.CreateDirectory(tableLogPath);
			}

			string logTableFileName = Path.Combine(tableLogPath, $"{_archiveId}.txt");
			string tableContent = lineItemDataTable.ToStringWithAllLines(true);
			File.WriteAllText(logTableFileName, tableContent);
		}

		/// <summary>
		/// Forwards line-item page progress as the ordinary page events, with an empty image name.
		/// </summary>
		private void lineItemRecognitionService_LineItemPageRecognitionStarted(object sender, PageRecognitionStartedEventArgs e)
		{
			OnPageStarted(e.CurrentPage, "", e.PageCount);
		}

		private void lineItemRecognitionService_LineItemPageRecognitionCompleted(object sender, PageRecognitionCompletedEventArgs e)
		{
			OnPageCompleted(e.CurrentPage, "", e.PageCount, e.ElapsedMilliseconds);
		}

		/// <summary>
		/// Logs the row count, and the table content when on a developer PC or with info logging.
		/// It then removes older SenderTraining tables for this id before adding the new one. A
		/// list holding one table from another source and an old SenderTraining table ends with
		/// that other table plus the new one.
		/// </summary>
		private void AddPossibleDataTable(LineItemDataTable lineItemDataTable, int tableId)
		{
			if (lineItemDataTable.Rows.Count > 0)
			{
				_log.Info($"Found {lineItemDataTable.TableName} by {lineItemDataTable.RecognitionSource} with {lineItemDataTable.Rows.Count} Rows");
			}

			if (DebugTools.IsDeveloperPC() || _log.IsInfoEnabled)
			{
				var content = lineItemDataTable.ToStringWithAllLines(true);
				WriteLog(lineItemDataTable.TableName + ":" + Environment.NewLine + content, "Debug");
			}

			if (!_document.PossibleDataTables.ContainsKey(tableId))
			{
				_document.PossibleDataTables.Add(tableId, new List<LineItemDataTable>());
			}

			//neu Ergebnisse von Learnings löschen
			_document.PossibleDataTables[tableId].RemoveAll(x => x.RecognitionSource == RecognitionSource.SenderTraining);

			_document.PossibleDataTables[tableId].Add(lineItemDataTable);
		}

		#endregion Position
	}
}
