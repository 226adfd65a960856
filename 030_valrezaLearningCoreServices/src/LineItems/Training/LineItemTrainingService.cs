/*
 * Checks a trained line item rule and saves it into a rule set. Train runs its checks in a fixed
 * order: rule errors, undefined regions, access to the file's OCR result, at least one selected
 * cell, rule conflicts, and cells on one page. Only after all of these pass does it pick or create
 * a TrainedLineItemSet, then insert or update the item and its set link. Last, it writes a system
 * log entry and a time log entry and raises the training-changed event. ContainesUndefinedRegions
 * uses the single-page OCR reader and a region checker, and it can ask subscribers of
 * ItemsInEmptyRegionsFound whether to continue anyway.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.AF.Common.PageOcr;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.Services.LineItems.Recognition;
using valreza.Learning.Core.Services.TimeLog;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.TimeLog;
using valreza.Learning.Domain.ValueObjects.Files;

using valreza.AF.Core.Services;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.CaptureThis.Common.LineItems;
using valreza.CaptureThis.Common.Training;



using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Core.IServices.TimeLog;
using valreza.AF.Common;
using Ninject;


namespace valreza.Learning.Core.Services.LineItems.Training
{
	/// <summary>
	/// Resolves its collaborating services from the IoC kernel inside each call. The two fields are
	/// refilled on every Train call that gets past the checks.
	/// </summary>
	public class LineItemTrainingService : valreza.Learning.Core.ServiceBase.ServiceBase
			,ILineItemTrainingService
	{


		/// <summary>
		/// Set only near the end of Train from the file's archive id, and used there to build the
		/// time log entry.
		/// </summary>
		private TimeLogFactory _timeLogFactory;
		private ITimeLogService _timelogService;
		/// <summary>
		/// Returns false only when undefined regions stop the save. Every other rejection throws
		/// NoTrainingPossibleException with a translated message. The out value insert ends true
		/// only when a new item was inserted, and stays false on a false return.
		/// </summary>
		public bool Train(TrainedLineItem trainedLineItem, LearningFile learningFile, Profile profile, int fpId, LineItemTable table, TrainControlMode trainControlMode, string chosenDms, out bool insert, int clientId)
		{
			if (trainedLineItem == null) throw new ArgumentNullException("trainedLineItem");
			insert = false;
			var translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
			if (trainedLineItem.HasErrors)
			{
				var e = translationService.Translate(TranslationKeys.Fehler_in_der_Positionsregel) + Environment.NewLine + translationService.Translate(TranslationKeys.Bitte_vor_dem_Speichern_korrigieren);
				throw new NoTrainingPossibleException(e, "", valreza.AF.Common.Exceptionhandling.ExceptionHandlers.ExceptionHandlingDefaultActions.ExceptionType);
			}
			// An id below 1 counts as unset. FileId must be filled before the undefined-region
			// check, because that check only runs when FileId equals the current file's id.
			if (trainedLineItem.FileId < 1) { trainedLineItem.FileId = learningFile.File.Id; }
			if (!trainedLineItem.AllowUndefinedCells)
			{
				// Called non-silent, so a subscriber may be asked. A true result ends training
				// without saving anything.
				if (this.ContainesUndefinedRegions(false, trainedLineItem, learningFile, profile)) { return false; }
			}
			if (trainedLineItem.TableId < 1) { trainedLineItem.TableId = table.Id; }
		
			IMultiPageService multiService = IoC_Kernel.Kernel.Instance.Get<IMultiPageService>();
			// The multi-page result is used here only for its OCR plugin, which the conflict check
			// needs.
			MultiPageResultReader multi = multiService.GetMultiPage(learningFile, profile);
			if (multi == null)
			{
				var s = translationService.Translate(TranslationKeys.Nicht_auf_Datei_p0_zugegriffen);
				var es1 = string.Format(s, learningFile.ArchiveId);
				throw new NoTrainingPossibleException(es1, "", valreza.AF.Common.Exceptionhandling.ExceptionHandlers.ExceptionHandlingDefaultActions.ExceptionType);
			}

			IOcrPlugin ocrPlugin = multi.OcrPlugin;
			// The rule needs at least one trained cell, undefined cell or static text.
			if (trainedLineItem.Data.TrainedCells.Count == 0 && trainedLineItem.Data.UndefinedCells.Count == 0 && trainedLineItem.Data.StaticTexts.Count == 0) 
			{
				var echosenCellsEmpty = translationService.Translate(TranslationKeys.Keine_Zellen_ausgewaehlt);
				throw new NoTrainingPossibleException(echosenCellsEmpty, "", valreza.AF.Common.Exceptionhandling.ExceptionHandlers.ExceptionHandlingDefaultActions.ExceptionType);
			}


			ILineItemConflictCheckService conflictCheckService = IoC_Kernel.Kernel.Instance.Get<ILineItemConflictCheckService>();
			LineItemConflictCheckResult conflictCheckResult = conflictCheckService.CheckForConflict(trainedLineItem, fpId, table, ocrPlugin, clientId, profile);
			// The conflicts are listed as "1:", description, "2:", description and so on, then put
			// into the translated message as its second placeholder, with a newline as the first.
			if (conflictCheckResult.LineItemCheckAction == LineItemCheckAction.RequestUser)
            {
                StringBuilder sb = new StringBuilder();
				for (int i = 0; i < conflictCheckResult.TrainedLineItemConflicts.Count; i++)
				{
					var eintragListe = conflictCheckResult.TrainedLineItemConflicts[i];
					sb.AppendLine((i + 1) + ":");
					sb.AppendLine(eintragListe.Description);
				}
				var problem = translationService.Translate(TranslationKeys.Keine_Position_Regelkonflikt_p0p1);
				var eproble = string.Format(problem, Environment.NewLine, sb);
				throw new NoTrainingPossibleException(eproble, "", valreza.AF.Common.Exceptionhandling.ExceptionHandlers.ExceptionHandlingDefaultActions.ExceptionType);
			}
			


			// Grouping by page yields one group per page used. For example, cells on pages 1 and 2
			// give two groups, and the message then holds one line per page with the page label,
			// number and OCR items.
			List<IGrouping<int, Domain.Entities.Recognition.LineItems.TrainedLineItemCellData>> sortedGroupedTrainedLineItemCells = trainedLineItem.Data.AllCells.GroupBy(x => x.Page).ToList();
			if (sortedGroupedTrainedLineItemCells.Count > 1)
			{
				StringBuilder sb = new StringBuilder();
				var seite = translationService.Translate(TranslationKeys.Seite);
				foreach (IGrouping<int, Domain.Entities.Recognition.LineItems.TrainedLineItemCellData> group in sortedGroupedTrainedLineItemCells)
				{
					sb.Append(string.Format("{0}: {1}", seite, group.Key));
					foreach (var trainedLineItemCellData in group)
					{
						sb.Append(trainedLineItemCellData.OcrItem);
					}
					sb.AppendLine();
				}
				sb.AppendLine(translationService.Translate(TranslationKeys.Nur_eine_Auswahl_erlaubt));
				var eTexte = sb.ToString();
				throw new NoTrainingPossibleException(eTexte, "", valreza.AF.Common.Exceptionhandling.ExceptionHandlers.ExceptionHandlingDefaultActions.ExceptionType);
			}

			ILineItemService lineItemService = IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
			TrainedLineItemSet trainLineItemSet = null;
			// A positive SetIdToMergeWith reuses that set. Otherwise a new set is inserted first,
			// so its Id exists before the link rows are written.
			if (conflictCheckResult.SetIdToMergeWith > 0)
			{
				trainLineItemSet = lineItemService.GetTrainedLineItemSet(conflictCheckResult.SetIdToMergeWith);
			}
			else
			{
				trainLineItemSet = new TrainedLineItemSet();
				lineItemService.Insert(trainLineItemSet);
			}

			insert = true;
			// For an existing item only the first link row is looked at. If it points to another
			// set it is moved, if it points to the same set nothing changes, and if there is none
			// a new link row is created. The item is updated in every case.
			if (trainedLineItem.Id > 0)
			{
				//bereits vorhandener TrainedLineItem

				//muss von einem TrainedLineItemSet ins Andere verschoben werden?
				List<TrainedLineItemSetLineItemData> listOfTrainedLineItemSetLineItemDatas = lineItemService.GetTrainedLineItemSetLineItemDatasForTrainedLineItemId(trainedLineItem.Id);
				if (listOfTrainedLineItemSetLineItemDatas.Count > 0 && listOfTrainedLineItemSetLineItemDatas[0].TrainedLineItemSetId != trainLineItemSet.Id)
				{
					listOfTrainedLineItemSetLineItemDatas[0].TrainedLineItemSetId = trainLineItemSet.Id;
					lineItemService.Update(listOfTrainedLineItemSetLineItemDatas[0]);
				}
				else if (listOfTrainedLineItemSetLineItemDatas.Count > 0 && listOfTrainedLineItemSetLineItemDatas[0].TrainedLineItemSetId == trainLineItemSet.Id)
				{
					//keine Änderung
				}
				else if (listOfTrainedLineItemSetLineItemDatas.Count == 0)
				{
					TrainedLineItemSetLineItemData trainedLineItemSetLineItemData = new TrainedLineItemSetLineItemData();
					trainedLineItemSetLineItemData.TrainedLineItemId = trainedLineItem.Id;
					trainedLineItemSetLineItemData.TrainedLineItemSetId = trainLineItemSet.Id;
					lineItemService.Insert(trainedLineItemSetLineItemData);
				}

				insert = false;
				lineItemService.Update(trainedLineItem);
			}
			else
			{
				//neuer TrainedLineItem

				trainedLineItem.TrainingDate = DateTime.Now;
				// The item is inserted before its link row because the link reads
				// trainedLineItem.Id afterwards.
				IoC_Kernel.Kernel.Instance.Get<ILineItemService>().Insert(trainedLineItem);

				TrainedLineItemSetLineItemData trainedLineItemSetLineItemData = new TrainedLineItemSetLineItemData();
				trainedLineItemSetLineItemData.TrainedLineItemId = trainedLineItem.Id;
				trainedLineItemSetLineItemData.TrainedLineItemSetId = trainLineItemSet.Id;
				lineItemService.Insert(trainedLineItemSetLineItemData);
			}

			// The log is written after saving, so the message carries the item's stored Id.
			this.ServiceFactory.Get<ISystemLogService>().Insert($"Saved LineItemRule #{trainedLineItem.Id}", "Info");

			this._timeLogFactory = new TimeLogFactory(learningFile.ArchiveId);
			_timelogService = IoC_Kernel.Kernel.Instance.Get<ITimeLogService>();
			// Records a PositionsdatenTrainiert time log entry for the archive, passing the
			// profile's HelpImprove flag.
			this._timelogService.TryInsert(this._timeLogFactory.Create(TimeLogActionType.PositionsdatenTrainiert), profile.HelpImprove, false);

			// Listeners are notified only after all database writes have finished.
			EventManager.OnTrainingChanged();
			return true;
		}

		/// <summary>
		/// Returns false without checking when the item is null or belongs to another file.
		/// Otherwise it returns true when the checker reports OCR items for the line item region
		/// given all of the rule's cell regions. When not silent, a subscriber that allows such
		/// items turns the result into false.
		/// </summary>
		public bool ContainesUndefinedRegions(bool silent, TrainedLineItem trainedLineItem, LearningFile learningFile, Profile profile)
		{
			bool containes = false;
			if (trainedLineItem != null && trainedLineItem.FileId == learningFile.File.Id)
			{
				SinglePageResultReader reader = this.GetSinglePageResultReader(learningFile, profile, trainedLineItem);

				IRegionForUnknownItemsChecker checker = IoC_Kernel.Kernel.Instance.Get<IRegionForUnknownItemsChecker>();
				List<Rectangle> unknownItemRegionsInTrainedLineItem = trainedLineItem.Data.GetAllRegions();
				valreza.CaptureThis.Common.LineItems.RegionCheckResult checkResult = checker.Check(reader, trainedLineItem.LineItemRegion, unknownItemRegionsInTrainedLineItem);

				containes = checkResult.OcrItemsInRegion.Count > 0;
				if (containes && !silent)
				{
					bool continueChosen = this.OnItemsInEmptyRegionsFound(checkResult.OcrItemsInRegion);
					if (continueChosen)
					{
						return false;
					}
				}
			}
			return containes;
		}

		public event ItemsInEmptyRegionsFoundEventHandler ItemsInEmptyRegionsFound;
		/// <summary>
		/// With no subscriber it returns false, so undefined items count as blocking and Train
		/// stops.
		/// </summary>
		private bool OnItemsInEmptyRegionsFound(List<OcrItem> ocrItems)
		{
			//continue choosen result
			if (this.ItemsInEmptyRegionsFound != null)
			{
				ItemsInEmptyRegionsFoundEventArgs e = new ItemsInEmptyRegionsFoundEventArgs(ocrItems);
				this.ItemsInEmptyRegionsFound(this, e);

				return e.CanContain;
			}
			return false;
		}

		/// <summary>
		/// Loads the OCR reader for the page the rule's cells are on. It works inside a unit of
		/// work that is committed before the reader is returned, and it throws the same exception
		/// as Train when the file's OCR result is missing.
		/// </summary>
		private SinglePageResultReader GetSinglePageResultReader(LearningFile learningFile, Profile profile, TrainedLineItem lineItem)
		{
			SinglePageResultReader reader;
			using (IUnitOfWork unitOfWork = this.CreateUnitOfWork())
			{
				IMultiPageService multiPageService = this.ServiceFactory.Get<IMultiPageService>(unitOfWork);

				int page = lineItem.Data.GetPage();
				MultiPageResultReader multi = multiPageService.GetMultiPage(learningFile, profile);
				if (multi == null)
				{
					var translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
					var s = translationService.Translate(TranslationKeys.Nicht_auf_Datei_p0_zugegriffen);
					throw new NoTrainingPossibleException(string.Format(s, learningFile.ArchiveId), "", valreza.AF.Common.Exceptionhandling.ExceptionHandlers.ExceptionHandlingDefaultActions.ExceptionType);
				}
				reader = multi.GetPage(page);
				unitOfWork.Commit();
			}
			return reader;
		}

	}
}
