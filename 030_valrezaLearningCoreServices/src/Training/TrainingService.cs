/*
 * Trains the field and sender rules of one document and writes the results to the learning,
 * fingerprint, cache and time-log services. Train stores its inputs in instance fields and gives
 * unassigned items the requested fingerprint. CheckAndTrainCompleteDocument then runs a fixed
 * sequence: input status check, building learning fields, keyword check, sender fingerprint
 * training, field rule training, cache entries, fixed values, and a change notification. User
 * decisions are obtained by raising TrainingNeedsUserReaction and KeywordCheckNeedsUserReaction.
 * Any step can end the run by throwing NoTrainingPossibleException, UserCancelledTrainingException
 * or SimpleMessageException. The private steps read the instance fields, so they only work after
 * Train has set them, and one instance handles one training at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common.Training;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Core.IServices.TimeLog;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Core.Services.Keyword.KeywordCheck;
using valreza.Learning.Core.Services.LearningFieldManagement;
using valreza.Learning.Core.Services.TimeLog;
using valreza.Learning.Core.Services.Validation;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.QA;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.Entities.TimeLog;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.Training;
using valreza.Learning.Domain.ValueObjects.Training.SenderConflict;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;
using valreza.AF.Presentation.Forms;

namespace valreza.Learning.Core.Services.Training
{
	/// <summary>
	/// Collaborating services are resolved once from the Ninject kernel in the constructor; only
	/// the fingerprint service is fetched per call through ServiceFactory.
	/// </summary>
	public class TrainingService : valreza.Learning.Core.ServiceBase.ServiceBase, ITrainingService
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(TrainingService));
		/// <summary>
		/// These four fields describe the training in progress; every Train call overwrites them
		/// and the private steps read them instead of taking parameters.
		/// </summary>
		private LearningFile _learningFile;
		private Profile _profile;
		private Supplier _supplier;
		private List<FieldElementData> _fieldElementData;
		private readonly ITestsetService _testsetService;
		private readonly IFieldService _fieldService;
		private readonly ICacheFieldService _cacheFieldService;
		private readonly IMultiPageService _multipageService;
		private readonly ILearningFieldService _learningFieldService;
		private readonly ITimeLogService _timelogService;
		/// <summary>
		/// Recreated in every Train call with the file's archive id, so each time-log entry written
		/// during that call refers to the same archive.
		/// </summary>
		private TimeLogFactory _timeLogFactory;
		/// <summary>
		/// Stamped onto every cache field written by AddToCache.
		/// </summary>
		private int _userId;
		private readonly ITranslationService _translationService;

		/// <summary>
		/// Raised once per UserChoice status reaction in CheckInputStatus; a handler that sets
		/// Cancel aborts the whole training.
		/// </summary>
		public event TrainingNeedsUserReactionEventHandler TrainingNeedsUserReaction;
		/// <summary>
		/// Raised by RunKeywordCheck for ambiguous, mismatching or moved keywords; the handler's
		/// chosen KeywordCheckAction becomes the result's action.
		/// </summary>
		public event KeywordCheckNeedsUserReactionEventHandler KeywordCheckNeedsUserReaction;

		public TrainingService() : base()
		{
			_testsetService = IoC_Kernel.Kernel.Instance.Get<ITestsetService>();
			_fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
			_cacheFieldService = IoC_Kernel.Kernel.Instance.Get<ICacheFieldService>();
			_multipageService = IoC_Kernel.Kernel.Instance.Get<IMultiPageService>();
			_learningFieldService = IoC_Kernel.Kernel.Instance.Get<ILearningFieldService>();
			_timelogService = IoC_Kernel.Kernel.Instance.Get<ITimeLogService>();
			_translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
		}

		/// <summary>
		/// Detaches every subscriber of both events; after this, raising either event invokes no
		/// handler.
		/// </summary>
		public void ClearAllEvents()
		{
			KeywordCheckNeedsUserReaction = null;
			TrainingNeedsUserReaction = null;
		}

		/// <summary>
		/// Trainiert die gegeben Feld- bzw. Senderelemente mit dem gegebenen Absender und der dazu gegebenen Datei.
		/// </summary>
		/// <param name="fieldElementData"></param>
		/// <param name="supplier"></param>
		/// <param name="profile"></param>
		/// <param name="learningFile"></param>
		/// <param name="userId"></param>
		/// <param name="trainControlMode"></param>
		/// <param name="fingerprintIdToTrain">Wenn mehrere Fingerprints exisiteren, z.B. bei mehreren Lernvorlagen in Kombilayouts, kann hiermit gesteuert werden, auf welchen Fingerprint trainiert wird. Wenn keine Angabe, wird der erste Fingerprint des Anbieters verwendet. Wenn kein Fingerprint vohanden ist, wird ein neuer angelegt.</param>
		public void Train(List<FieldElementData> fieldElementData, Supplier supplier, Profile profile,
		                  LearningFile learningFile, int userId, TrainControlMode trainControlMode, int fingerprintIdToTrain)
		{
			// Supplier is not checked here; with a null supplier, CheckAndTrainCompleteDocument
			// passes supplier id 0 to the QA level lookup.
			if (fieldElementData == null) throw new ArgumentNullException("fieldElementData");
			if (profile == null) throw new ArgumentNullException("profile");
			if (learningFile == null) throw new ArgumentNullException("learningFile");
			if (trainControlMode == TrainControlMode.None)
				throw new ArgumentOutOfRangeException("trainControlMode", trainControlMode, "Value must be set!");

			DebugCTTools.WriteLine4Debug("Train Fields");
			// Every field is set before any step runs, because the private methods read them
			// instead of taking parameters.
			_userId = userId;
			_timeLogFactory = new TimeLogFactory(learningFile.ArchiveId);
			_fieldElementData = fieldElementData;
			_profile = profile;
			_supplier = supplier;
			_learningFile = learningFile;

			//In Perfect-Client Fall ist LearningFile.Suppliere nicht gesetzt.
			//Hier hat der Aufrufe den Anbiter schon ausgewählt oder angelegt.
			if(_learningFile.Supplier != _supplier)
			{
				var msg =
					$"Falscher Absender für das Training geladen! File: {_learningFile.Supplier?.CustomerSupplierNumber} vs CurrentTraining:{_supplier?.CustomerSupplierNumber}";
				_log.Error(msg);
				DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(msg);
			}

			// Only items without their own fingerprint id (below 1) take the caller's value; an
			// item already set to 5 keeps 5 even if fingerprintIdToTrain is 7.
			foreach (var item in fieldElementData)
			{
				if (item.FingerprintIdToTrainOn < 1)
				{
					item.FingerprintIdToTrainOn = fingerprintIdToTrain;
				}
			}

			CheckAndTrainCompleteDocument(fieldElementData);
			
			// Reached only when no step threw, so the completion entry marks a finished training.
			WriteTimeLogForTrainComplete(profile, trainControlMode);
		}

		private void WriteTimeLogForTrainComplete(Profile profile, TrainControlMode trainControlMode)
		{
			// The trailing true distinguishes this completion entry from the per-rule entries in
			// TrainFields, which pass false.
			var tLogActionType = GetTimeLogActionTypeByTrainControlMode(trainControlMode);
			_timelogService.TryInsert(_timeLogFactory.Create(tLogActionType), profile.HelpImprove, true);
		}

		/// <summary>
		/// Keyword maps to the DMS completion type, Sender and StandardFormat both map to the
		/// supplier completion type, and any other mode yields Unknown.
		/// </summary>
		private static TimeLogActionType GetTimeLogActionTypeByTrainControlMode(TrainControlMode trainControlMode)
		{
			var tLogActionType = TimeLogActionType.Unknown;
			if(trainControlMode == TrainControlMode.Keyword)
			{
				tLogActionType = TimeLogActionType.DmsTrainingFürDokumentAbgeschlossen;
			}
			else if(trainControlMode == TrainControlMode.Sender)
			{
				tLogActionType = TimeLogActionType.SupplierTrainingFürDokumentAbgeschlossen;
			}
			else if(trainControlMode == TrainControlMode.StandardFormat)
			{
				tLogActionType = TimeLogActionType.SupplierTrainingFürDokumentAbgeschlossen;
			}
			return tLogActionType;
		}

		private void CheckAndTrainCompleteDocument(List<FieldElementData> fieldElementData)
		{
			// The status check runs first because it can delete learning fields and reload the
			// cache, and the keyword check below must see that state.
			CheckInputStatus(fieldElementData);

			// Built before the keyword check, which needs one LearningField per trainable field.
			List<LearningField> learningFields = BuildLearningFields(fieldElementData);
			List<KeywordCheckResult> keywordCheckResult = RunKeywordCheck(learningFields);
			// Stays 0 when no supplier is set; it is passed to the QA level lookup.
			int supplierId = 0;
			if(_supplier != null)
			{
				supplierId = _supplier.Id;
				var senderRuleNo = _supplier.CustomerSupplierNumber;
				var file_senderRuleNo = _learningFile.Supplier;
				// When the objects differ, only a difference in customer supplier number is
				// logged, so a distinct object with the same number passes silently.
				if(file_senderRuleNo != _supplier)
				{
					if(!string.Equals(file_senderRuleNo?.CustomerSupplierNumber, senderRuleNo))
					{
						var msg = 
							$"Falscher Absender für das Training! File: {file_senderRuleNo?.CustomerSupplierNumber} vs CurrentTraining:{senderRuleNo}";
						_log.Error(msg);
						DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(msg);
					}
				}				

			}
			// Deferred query; it is enumerated inside TrainSupplierFps.
			var senderFeDatas = fieldElementData.Where(c => c.IsSenderRule);

			// Sender fingerprints are stored before any field rule is trained, so an exception
			// here prevents all field training.
			TrainSupplierFps(senderFeDatas, _profile);

			TrainFields(keywordCheckResult, _profile.Id, supplierId, fieldElementData);
			// The cache and fixed values are written only after TrainFields returned without
			// throwing.
			AddToCache(fieldElementData);
			SetFixedValues(fieldElementData);
			EventManager.OnTrainingChanged();
		}

		/// <summary>
		/// Stores every sender fingerprint of the given elements and optionally runs a sender
		/// conflict check against the supplier of the learning file, not the _supplier field.
		/// </summary>
		private void TrainSupplierFps(IEnumerable<FieldElementData> fieldElementDatas, Profile profile)
		{
			var supplier = _learningFile.Supplier;
			var fingerprintService = ServiceFactory.Get<IFingerprintService>();

			// All fingerprints are collected first so the conflict check sees the complete set.
			var fingerprintsToTrain = new List<SupplierFingerprint>();
			foreach (var data in fieldElementDatas)
			{
				foreach(var fp in data.SupplierFingerprint)
				{
					fingerprintsToTrain.Add(fp);
				}
			}
			foreach (var fingerprint in fingerprintsToTrain)
			{
				// A fingerprint without combinations skips the page check but is still stored
				// below.
				if (fingerprint.Data.Combinations.Count > 0) // Fingerprint ist leer bei Absendername / ID befindet sich nicht im DT-Locator
				{
					// Example: combinations on pages 1, 1 and 2 give distinct pages {1, 2}, count
					// 2, so training stops with a list of each keyword's page and text.
					var distinctPages = fingerprint.Data.Combinations.Select(x => x.RelatedItem.Page).Distinct();
					if (distinctPages.Count() != 1)
					{
						var sb = new StringBuilder();
						//Wenn die Keywords aus einem LernInput nicht auf der selben Seite sind,
						//wir hier versucht einen Hinweis für die Executive zu geben.
						var pageText = _translationService.Translate(TranslationKeys.Seite);
						foreach (var combi in fingerprint.Data.Combinations.Select(x => x.RelatedItem))
						{
							// Each detail line reads like "<page word>: #2 -> 'keyword text'".
							sb.AppendFormat(pageText + ": #{0} -> '{1}'", combi.Page, combi.Text);
							sb.AppendLine();
						}
						var value = _translationService.Translate(TranslationKeys.Klassifizierungsfehler_Schluesselwoerter_nicht_auf_gleicher_Seite);
						// Thrown inside the loop, so fingerprints earlier in the list have already
						// been passed to InsertOrUpdate.
						throw new NoTrainingPossibleException(value, sb.ToString());
					}
				}

				fingerprintService.InsertOrUpdate(fingerprint);
			}

			// The second argument is the default, so the check runs unless the profile setting
			// turns it off.
			if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.TRAINING_SHOW_SENDER_CONFLICTS, true))
			{
				var conflictCheck = new SenderConflictCheck();
				conflictCheck.Check(supplier, fingerprintsToTrain);
			}
		}

		/// <summary>
		/// Senderkonfliktprüfung - wird z.B. durch den Executive- Assistenten aufgerufen.
		/// </summary>
		/// <param name="supplier"></param>
		/// <exception cref="ArgumentNullException"></exception>
		public void CheckFingerprintsForConflicts(Supplier supplier)
		{
			// Both catch blocks rethrow after logging; a sender conflict is logged at Info,
			// anything else at Error.
			if (supplier == null) throw new ArgumentNullException("supplier");
			try
			{
				var conflictCheck = new SenderConflictCheck();
				conflictCheck.Check(supplier);
			}
			catch(SenderConflictException exc)
			{
				_log.Info(exc);
				throw;
			}
			catch(Exception exc)
			{
				_log.Error(exc);
				throw;
			}
		}

		/// <summary>
		/// Feldkonfliktprüfung  - wird z.B. durch den Executive- Assistenten aufgerufen.
		/// </summary>
		/// <param name="supplier"></param>
		public void CheckFieldRulesForConflicts(Supplier supplier)
		{
			// Unlike CheckFingerprintsForConflicts, the supplier is passed on without a null check
			// or logging.
			var check = new FieldConflictCheck();
			check.Check(supplier);
		}

		/// <summary>
		/// Prüft, ob die Feld-LernInputs für das Training in einem erwarteten Zustand sind.
		/// 
		/// Für das Training müssen gleichzeitig als nicht leer markierte AreaItems zum Feld existieren.
		/// 
		/// Insbesondere wird in die LearningStatusDefinitions geguckt und je nach
		/// konfiguriertem Verhalten für InputStatus verfahren - Dialog anzeigen,
		/// Lernobjekt löschen oder auch ignorieren.
		/// </summary>
		/// <param name="fieldElementDataEntries"></param>
		/// <exception cref="NoTrainingPossibleException">Wenn der Eingabestatus nicht passt und nicht aufgelöst werden konnte.</exception>
		/// <exception cref="UserCancelledTrainingException"></exception>
		private void CheckInputStatus(List<FieldElementData> fieldElementDataEntries)
		{
			var reactions = CreateReactions(fieldElementDataEntries);

			// Break and None both block training; only the first blocking reaction's message and
			// detail are reported.
			var reactionsTrainingRuled = reactions.Where(v => v.Reaction == StatusReaction.Break || v.Reaction == StatusReaction.None).ToArray();
			// Wir brechen sofort ab, wenn wir auf eine Regel stoßen, die ein Training verhindert, da es sonst ggf. mehrfach Dialoge anzeigt.
			if (reactionsTrainingRuled.Any())
			{
				var break_reaction = reactionsTrainingRuled.First();
				string msg = break_reaction.GetMessage();
				string more_detail = break_reaction.GetDetailMessage();
				throw new NoTrainingPossibleException(msg, more_detail);
			}
			// User-choice reactions are handled one after another; the first cancel throws, so
			// later dialogs are never shown.
			if(reactions.Any(v => v.Reaction == StatusReaction.UserChoice)) {
				var reactionsUserChoice = reactions.Where(v => v.Reaction == StatusReaction.UserChoice).ToArray();
				foreach (var dialogReact in reactionsUserChoice)
				{
					string detail = dialogReact.GetDetailMessage();
					string text_hint = _translationService.Translate(TranslationKeys.Hinweis, TranslationKeys.Hinweis);
					var e = new TrainingNeedsUserReactionEventArgs(detail, "", text_hint);
					OnTrainingNeedsUserReaction(e);
					if(e.Cancel) { throw new UserCancelledTrainingException(); }
					// Set to Ok before ProcessUserReaction, which acts only on Ok reactions.
					dialogReact.UserReaction = LearningUserReaction.Ok;
					// First throws if no element carries the reaction's field id, so every
					// reaction must come from one of these entries.
					FieldElementData fieldData = fieldElementDataEntries.First(c => c.FieldId == dialogReact.StatusInformation.FieldId);
					ProcessUserReaction(dialogReact, fieldData);
				}
			}
		}
		/// <summary>
		/// Erstellt alle Reaktionsobjekte plus eventuell benötigte User-Reaktionen.
		/// </summary>
		/// <param name="fieldElementDataToCheck"></param>
		/// <returns></returns>
		private static List<LearningStatusReaction> CreateReactions(IEnumerable<FieldElementData> fieldElementDataToCheck)
		{
			//Die zustandsbasierenden Ausgaben werden gesammelt.
			var listOfReactions = new List<LearningStatusReaction>();
			var lsm = new LearningStatusManagement();
			foreach(var daten_feld in fieldElementDataToCheck)
			{
				var reaction = lsm.GetReactionForLearningInput(daten_feld);
				// Elements with nothing to check produce no reaction and take no part in the
				// decisions above.
				if(reaction.Reaction == StatusReaction.NixObjectToCheck)
				{
					continue;
				}
				listOfReactions.Add(reaction);
			}
			return listOfReactions;
		}

		/// <summary>
		/// Applies an accepted user choice by removing stored rules that no longer fit the
		/// document, so the following keyword check and training start from the corrected rule set.
		/// </summary>
		private void ProcessUserReaction(LearningStatusReaction reaction, FieldElementData fieldData)
		{
			if(reaction == null) throw new ArgumentNullException("reaction");
			if(fieldData == null) throw new ArgumentNullException("fieldData");
			if(reaction.UserReaction == LearningUserReaction.Ok)
			{
				// A non-trainable status deletes all learning fields of this field on the
				// element's fingerprint and clears the rule cache.
				if(reaction.StatusInformation.NotTrainable)
				{
					int fingerprintIdToTrain = fieldData.FingerprintIdToTrainOn;
					_learningFieldService.DeleteLearningFieldsForFingerprint(fingerprintIdToTrain, fieldData.FieldId);
					_learningFieldService.ClearLearningFieldCache();
					// The cache is rebuilt for the supplier, when one is set, right after the delete,
					// so the keyword check that follows sees the rules as they are now.
					if (_supplier != null)
					{
						_learningFieldService.LoadLearningFieldCache(_supplier.Id);
					}

				}
				else if (reaction.StatusInformation.RecognitionError || reaction.StatusInformation.NotOnDocument)
				{
					//Der Extrahierte Wert ist am Dokument (sonst würde die Dialogregel nicht ausgelöst werden),
					//ABER die Keywords/StandardFormats stimmen nicht mehr.
					//Das trifft z.b. zu, wenn das Dokument als neu aufsetzend gescaned wurde UND
					//im Verlauf des einlernens die Nachbarn gelöscht wurden - oder anders gesagt - wenn die 
					//lernung aus einem Smart Shortcut heraus erfolgt
					if (fieldData.ProcessingData.ExportedResult != null &&
					    fieldData.ProcessingData.ExportedResult.RecognitionSource == RecognitionSource.LearningField &&
					    fieldData.ProcessingData.ExportedResult.LearningFieldId > 0)
					{
						var learningField = _learningFieldService.GetLearningField(fieldData.ProcessingData.ExportedResult.LearningFieldId, FieldtableType.Keyword);
						// Either lookup may find nothing, in which case that delete is skipped.
						if (learningField != null) _learningFieldService.Delete(learningField);
						var cacheField = _cacheFieldService.GetCacheField(_learningFile.File.Id, fieldData.FieldId, null);
						if (cacheField != null) _cacheFieldService.Delete(cacheField);
					}
				}
			}
		}

		/// <summary>
		/// Turns the keyword check results into trained rules, or aborts the training before any
		/// rule is stored.
		/// </summary>
		private void TrainFields(List<KeywordCheckResult> keywordResults, int profileId, int supplierId, List<FieldElementData> fieldElementDatas)
		{
			foreach (var checkResult in keywordResults)
			{
				var data = fieldElementDatas.FirstOrDefault(c => c.FieldId == checkResult.FieldId);
				// For standard-format fields a moved keyword is not a conflict: such a result is
				// reset to NoConflict and Train before the checks below.
				if (data != null && data.TrainControlMode == TrainControlMode.StandardFormat)
				{
					if (checkResult.MatchingCase == KeywordMatchingCase.KeywordPositionChanged)
					{
						checkResult.MatchingCase = KeywordMatchingCase.NoConflict;
						checkResult.ResultAction = KeywordCheckAction.Train;
					}
				}
			}

			// Cancel and DoNotTrain are checked for the whole list first, so a single such result
			// stops training before any rule is stored.
			if (keywordResults.Any(v => v.ResultAction == KeywordCheckAction.Cancel))
			{
				throw new UserCancelledTrainingException("");
			}

			if (keywordResults.Any(v => v.ResultAction == KeywordCheckAction.DoNotTrain))
			{
				// Only the first non-trainable result is reported to the user.
				var notTrainable = keywordResults.First(v => v.ResultAction == KeywordCheckAction.DoNotTrain);
				var field = _fieldService.GetField(notTrainable.LearningFieldToTrain.FieldId);
				string message = notTrainable.GetMessageForUI(field);
				throw new NoTrainingPossibleException(message, "");
			}

			// At this point every result is Train or TrainAnyway, so the Cancel and DoNotTrain
			// cases are not reached.
			foreach (var result in keywordResults)
			{
				// The QA level is looked up per field for the current profile and supplier id,
				// which is 0 without a supplier.
				QALevel qaLevel = _fieldService.GetQALevel(result.LearningFieldToTrain.FieldId, profileId, supplierId);
				switch (result.ResultAction)
				{
					case KeywordCheckAction.Cancel:
					case KeywordCheckAction.DoNotTrain:
						break;
					case KeywordCheckAction.TrainAnyway:
					case KeywordCheckAction.Train:
						_learningFieldService.Train(result, qaLevel);
						// One time-log entry per trained rule, with false in place of the true
						// used for the completion entry.
						_timelogService.TryInsert(_timeLogFactory.Create(TimeLogActionType.RegelTrainiert), _profile.HelpImprove, false);
						break;
				}
			}
		}

		/// <summary>
		/// Adds, changes or removes a fixed value per fingerprint on each field; elements without a
		/// field id are skipped.
		/// </summary>
		private void SetFixedValues(List<FieldElementData> fieldElementDatas)
		{
			foreach (var data in fieldElementDatas)
			{
				if (data.FieldId < 1)
				{
					continue;
				}
				int fingerprintId = data.FingerprintIdToTrainOn;
				var field = _fieldService.GetField(data.FieldId);
				// Setting takes precedence over removal; an element with SetFixedValue but an
				// empty FixedValue falls through to the removal branch.
				if (data.SetFixedValue && !string.IsNullOrEmpty(data.FixedValue))
				{
					if (field.HasFixedValue(fingerprintId))
					{
						field.ChangeFixedValue(fingerprintId, data.FixedValue);
					}
					else
					{
						field.AddFixedValue(fingerprintId, data.FixedValue);
					}
					// The field is saved only when its fixed values actually changed.
					_fieldService.Update(field);
				}
				else if (data.RemoveFixedValue)
				{
					if (field.HasFixedValue(fingerprintId))
					{
						field.DeleteFixedValue(fingerprintId);
						_fieldService.Update(field);
					}
				}
			}
		}

		/// <summary>
		/// Checks each learning field against the document's recognition data, and for conflicts
		/// asks the caller which KeywordCheckAction to take.
		/// </summary>
		private List<KeywordCheckResult> RunKeywordCheck(IEnumerable<LearningField> learningFields)
		{
			var results = new List<KeywordCheckResult>();
			// The multi-page data is read once and reused for every learning field.
			MultiPageResultReader multiPage = _multipageService.GetMultiPage(_learningFile, _profile);
			var parameters = LearningParameterConfigurationFactory.GetDefaultParameters(false);
			var keywordChecker = new KeywordChecker(parameters, EntityCache, _fieldService, _testsetService, new FieldAreaTester());
			foreach (var learningField in learningFields)
			{
				var checkResult = keywordChecker.DoKeywordCheck(multiPage, learningField, _profile);
				switch (checkResult.MatchingCase)
				{
					case KeywordMatchingCase.KeywordAmbiguous:
					case KeywordMatchingCase.ValueMismatch:
					case KeywordMatchingCase.KeywordPositionChanged:
						var field = _fieldService.GetField(learningField.FieldId);
						string message = checkResult.GetMessageForUI(field);
						var possibleActions = GetPossibleActions(checkResult.MatchingCase);
						string caption = _translationService.Translate(TranslationKeys.Hinweis);
						// Cancel is passed as the preset action, and the handler's choice is read
						// back from the args.
						var e = new KeywordCheckNeedsUserReactionEventArgs(message, "", caption, KeywordCheckAction.Cancel, possibleActions);
						OnKeywordCheckNeedsUserReaction(e);
						checkResult.ResultAction = e.KeywordCheckAction;
						break;
					case KeywordMatchingCase.NoConflict:
					case KeywordMatchingCase.SameRuleExists:
						checkResult.ResultAction = KeywordCheckAction.Train;
						break;
					// When the keyword or value is not found, the field cannot be trained, which
					// later stops TrainFields with the field's message.
					case KeywordMatchingCase.ValueNotFound:
					case KeywordMatchingCase.KeywordNotFound:
						checkResult.ResultAction = KeywordCheckAction.DoNotTrain;
						break;
					default:
						// An unhandled matching case becomes Cancel, which makes TrainFields abort
						// the whole training.
						_log.Warn(string.Format("No case for {0}", checkResult.MatchingCase));
						checkResult.ResultAction = KeywordCheckAction.Cancel;
						break;
				}
				// The field id is copied onto the result so TrainFields can find the matching
				// element data.
				checkResult.FieldId = learningField.FieldId;
				results.Add(checkResult);
			}
			return results;
		}

		/// <summary>
		/// Ambiguous keywords offer DoNotTrain, Train and Cancel; every other case offers only
		/// Train and Cancel.
		/// </summary>
		private static List<KeywordCheckAction> GetPossibleActions(KeywordMatchingCase keywordMatchingCase)
		{
			var actions = new List<KeywordCheckAction>();
			if (keywordMatchingCase == KeywordMatchingCase.KeywordAmbiguous) actions.Add(KeywordCheckAction.DoNotTrain);
			actions.Add(KeywordCheckAction.Train);
			actions.Add(KeywordCheckAction.Cancel);
			return actions;
		}

		/// <summary>
		/// Writes a fresh cache field for every element marked for training, replacing the one it
		/// already carried.
		/// </summary>
		private void AddToCache(List<FieldElementData> fieldElementDatas)
		{
			var textExtractor = new TextExtractorByUserModifications();
			foreach (var data in fieldElementDatas)
			{
				if (!data.DoTraining)
				{
					_log.DebugFormat("{0} wird nicht trainiert!", data.Fieldname);
					continue;
				}
				// Each element without a field id shows its own blocking message box and is
				// skipped.
				if (data.FieldId <= 0)
				{
					string displayName = data.DisplayName;
					MessageBoxAdapter.Show(displayName + " : " + _translationService.Translate(TranslationKeys.Keine_Werte_fuer_Training), null,
						MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
					continue;
				}
				// The previous cache field is deleted first, so this path leaves at most one cache
				// field per element.
				if (data.CacheField != null)
				{
					_cacheFieldService.Delete(data.CacheField);
				}
				var cacheField = new CacheField();
				cacheField.FieldId = data.FieldId;
				cacheField.NormalizationContainerId = data.NormalizationContainerId;
				if (data.ValueItem != null)
				{
					cacheField.FieldValue = data.ValueItem.ModifiedText;
					textExtractor.SetTextExtractProperties(cacheField, data);
					cacheField.OriginalFieldValue = data.ValueItem.Text;
					cacheField.PageNo = data.ValueItem.Page;
					cacheField.ValueRegion = data.ValueItem.Region;
				}
				else
				{
					// Without a value item the text extraction settings are reset and the page
					// defaults to 1.
					textExtractor.ResetTextExtractProperties(cacheField);
					cacheField.PageNo = 1;
				}
				cacheField.FileId = _learningFile.File.Id;
				// Keyword data and alignment are stored only when both keyword and value items
				// exist, since the alignment is measured between the two.
				if (data.KeywordItem != null && data.ValueItem != null)
				{
					cacheField.Keyword = data.KeywordItem.ModifiedText;
					cacheField.KeywordValueAlignment = data.ValueItem.getAlignment(data.KeywordItem);
					cacheField.KeywordRegion = data.KeywordItem.Region;
				}
				cacheField.TrainingDate = DateTime.Now;
				cacheField.UserId = _userId;
				_cacheFieldService.InsertCacheField(cacheField);
				// Assigned back so that the next training of this element deletes this entry.
				data.CacheField = cacheField;
			}
		}

		/// <summary>
		/// Sender rules, fixed-value elements and elements without a field id are skipped;
		/// untrained elements only produce debug output on developer machines.
		/// </summary>
		private List<LearningField> BuildLearningFields(List<FieldElementData> fieldElementDatas)
		{
			var learningFields = new List<LearningField>();
			foreach (var data in fieldElementDatas)
			{
				if (data.IsSenderRule || data.SetFixedValue || data.FieldId < 1)
				{
					continue;
				}
				if (data.DoTraining)
				{
					learningFields.Add(BuildLearningField(data));
				}
				else if (DebugTools.IsDeveloperPC(null))
				{
					if (data.KeywordItem != null && data.ValueItem != null)
					{
						string keywordText = "";
						if (!string.IsNullOrEmpty(data.KeywordItem.Text))
						{
							// Texts shorter than 10 characters lose their last one, longer ones
							// are cut to 9: "Rechnung" (8) prints 7 characters, a 15-character
							// text prints 9.
							int length = data.KeywordItem.Text.Length < 10 ? data.KeywordItem.Text.Length - 1 : 9;
							keywordText = data.KeywordItem.Text.Substring(0, length);
						}
						string valueText = "";
						if (!string.IsNullOrEmpty(data.ValueItem.Text))
						{
							int length = data.ValueItem.Text.Length < 10 ? data.ValueItem.Text.Length - 1 : 9;
							valueText = data.ValueItem.Text.Substring(0, length);
						}
						string ruleId = data.LearningField != null ? data.LearningField.Id.ToString() : "";
						DebugCTTools.WriteLine4Debug("Regel " + ruleId + " '" + keywordText + "' , '" + valueText + "' .. wird nicht trainiert");
					}
					else
					{
						DebugCTTools.WriteLine4Debug("Regel für" + data.Fieldname + " wird nicht trainiert");
					}
				}
			}
			return learningFields;
		}

		/// <summary>
		/// Validates the element and fills a learning field with its keyword, value, page, format
		/// and fingerprint data.
		/// </summary>
		private LearningField BuildLearningField(FieldElementData fieldElementData)
		{
			if (fieldElementData == null) throw new ArgumentNullException("fieldElementData");
			// A header field rule cannot be trained without a keyword.
			if (fieldElementData.KeywordItem == null && fieldElementData.IsHeaderFieldRule)
			{
				string format = _translationService.Translate(TranslationKeys.Kein_SchluesselwortWert_p0_ausgewaehlt);
				throw new SimpleMessageException(string.Format(format, fieldElementData.DisplayName));
			}
			// Keyword and value must lie on the same page; a page of 0 or less counts as not yet
			// trained.
			if (fieldElementData.KeywordItem != null && fieldElementData.ValueItem != null &&
			    fieldElementData.KeywordItem.Page != fieldElementData.ValueItem.Page)
			{
				string message = _translationService.Translate(TranslationKeys.Schluesselwort_Wert_gleicheSeite);
				string detail = "";
				// With both pages positive the detail names both texts and pages; otherwise it
				// asks to train whichever part has no page, possibly both.
				if (fieldElementData.KeywordItem.Page > 0 && fieldElementData.ValueItem.Page > 0)
				{
					string format = _translationService.Translate(TranslationKeys.Schluesselwort_p0_Seite_p1_Wert_p2_Seite_p3);
					detail = string.Format(format, fieldElementData.KeywordItem.Text, fieldElementData.KeywordItem.Page,
						fieldElementData.ValueItem.Text, fieldElementData.ValueItem.Page);
				}
				else
				{
					if (fieldElementData.KeywordItem.Page <= 0)
					{
						detail += string.Format(_translationService.Translate(TranslationKeys.Trainieren_Sie_Schlüsselwort_p0), fieldElementData.DisplayName);
					}
					if (fieldElementData.ValueItem.Page <= 0)
					{
						detail += string.Format(_translationService.Translate(TranslationKeys.Trainieren_Sie_Wert_p0), fieldElementData.DisplayName);
					}
				}
				throw new NoTrainingPossibleException(message, detail);
			}

			var learningField = new LearningField();
			// An existing learning field is reused and changed in place; giving a keyword resets
			// its KeywordStatus to Normal.
			if (fieldElementData.LearningField != null)
			{
				learningField = fieldElementData.LearningField;
				if (fieldElementData.KeywordItem != null)
				{
					learningField.KeywordStatus = KeywordStatus.Normal;
				}
			}
			// Every built rule starts inactive, with ReleaseId -1 set further down.
			learningField.Active = false;
			learningField.FieldId = fieldElementData.FieldId;
			learningField.FileId = _learningFile.File.Id;
			learningField.FingerprintId = fieldElementData.FingerprintIdToTrainOn;
			// Only StandardFormat and Keyword are supported; sender rules never reach this point
			// because BuildLearningFields skips them.
			switch (fieldElementData.TrainControlMode)
			{
				case TrainControlMode.StandardFormat:
					learningField.TableType = FieldtableType.StandardFormat;
					break;
				case TrainControlMode.Keyword:
					learningField.TableType = FieldtableType.Keyword;
					break;
				default:
					throw new NotSupportedException(fieldElementData.TrainControlMode.ToString());
			}
			learningField.NormalizationContainerId = fieldElementData.NormalizationContainerId;
			if (fieldElementData.KeywordItem != null)
			{
				learningField.Keyword = fieldElementData.KeywordItem.ModifiedText;
				learningField.KeywordRegion = fieldElementData.KeywordItem.Region;
			}

			var textExtractor = new TextExtractorByUserModifications();
			if (fieldElementData.ValueItem != null)
			{
				if (fieldElementData.KeywordItem != null)
				{
					learningField.KeywordValueAlignment = fieldElementData.ValueItem.getAlignment(fieldElementData.KeywordItem);
				}
				textExtractor.SetTextExtractProperties(learningField, fieldElementData);
				learningField.PageNo = fieldElementData.ValueItem.Page;
				// The value's modified text is turned into the rule's regex through the ToRegex
				// extension.
				learningField.ValueRegex = fieldElementData.ValueItem.ModifiedText.ToRegex();
				learningField.ValueRegion = fieldElementData.ValueItem.Region;
			}
			else
			{
				textExtractor.ResetTextExtractProperties(learningField);
				// Doctype rules without a value item keep their page number; all others default to
				// page 1.
				if (!learningField.IsDoctype)
				{
					learningField.PageNo = 1;
				}
			}

			// Any match result that is not a StandardFormatMatchResult becomes null.
			learningField.FormatMatchResult = fieldElementData.FormatMatchResult as StandardFormatMatchResult;
			learningField.DoctypeFingerprint = fieldElementData.Fingerprint;
			if (learningField.DoctypeFingerprint != null)
			{
				// The doctype fingerprint is tied to the current profile and must hold at least
				// one OCR item, or training stops.
				learningField.DoctypeFingerprint.ProfileId = _profile.Id;
				IEnumerable<OcrItem> ocrItems = learningField.DoctypeFingerprint.GetOcrItems();
				if (ocrItems == null || !ocrItems.Any())
				{
					string message = _translationService.Translate(TranslationKeys.Mindestens_ein_Schluesselwort_fuer_Dokumenttyp);
					throw new NoTrainingPossibleException(message, "");
				}
			}
			learningField.ReleaseId = -1;
			learningField.DoctypeId = fieldElementData.DoctypeId;
			return learningField;
		}

		private void OnTrainingNeedsUserReaction(TrainingNeedsUserReactionEventArgs e)
		{
			// Without subscribers nothing is invoked and the args keep their initial values.
			TrainingNeedsUserReaction?.Invoke(this, e);
		}

		private void OnKeywordCheckNeedsUserReaction(KeywordCheckNeedsUserReactionEventArgs e)
		{
			// Without subscribers the args keep their preset Cancel action, if the args type
			// leaves it unchanged.
			KeywordCheckNeedsUserReaction?.Invoke(this, e);
		}
	}
}
