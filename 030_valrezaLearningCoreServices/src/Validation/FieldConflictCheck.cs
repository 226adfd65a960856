/*
 * Detects conflicting training rules for a supplier and reports them by throwing a
 * FieldTrainingConflictException. Check gathers the distinct variant fingerprint ids from two
 * supplier queries and loads the learned fields of each fingerprint. For each document field it
 * looks for two kinds of conflict among the learning fields that have a keyword: more than one
 * distinct keyword, and the same keyword trained with value regions that do not overlap once
 * placed relative to their keyword. Conflicts are collected per field internal name, each with one
 * text line, and thrown together after all fingerprints are processed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using Ninject;
using valreza.Learning.Core.IServices;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Exceptionhandling;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.FormatProvider;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.AF.Common;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Training.FieldConflict;

namespace valreza.Learning.Core.Services.Validation
{
	internal class FieldConflictCheck
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(FieldConflictCheck));

		/// <summary>
		/// Errors for a single fingerprint or field are logged and skipped, so the remaining ones
		/// are still checked. Only the final conflict exception, or a failure outside those loops,
		/// leaves the method, and it is logged before being rethrown. A null supplier throws before
		/// any logging.
		/// </summary>
		public void Check(Supplier supplier)
		{
			if (supplier == null) throw new ArgumentNullException(nameof(supplier));

			try
			{
				var allSupplierVariantFingerprintIds = GetAllVariantFingerprintIdsForSender(supplier);

				var learningFieldService = IoC_Kernel.Kernel.Instance.Get<ILearningFieldService>();

				var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();

				var conflictByFieldErrorMessageStringBuilder = new StringBuilder();
				var table = true;
				var tableType = FieldtableType.Unknown;
				var ruleConflictsForFields = new Dictionary<string, RuleConflictsForField>();

				foreach (var variantFingerprintId in allSupplierVariantFingerprintIds)
				{
					try
					{
						DebugCTTools.WriteLine4Debug($"Check VariantFingerprintId: {variantFingerprintId}", true);

						// Each entry maps a field id to the learning fields trained for it; the
						// table type and table flag are the same for every fingerprint.
						var learnedFields = learningFieldService.GetLearningFieldsForRecognition(variantFingerprintId, tableType, table);
						foreach (var learnedField in learnedFields)
						{
							try
							{
								var hasField = false;
								var fieldId = learnedField.Key;
								var field = fieldService.GetField(fieldId);
								DebugCTTools.WriteLine4Debug("Check Rules for " + field.DisplayName + " (" + field.InternalName + ")", true);
								var ruleConflictsForField = new RuleConflictsForField();
								ruleConflictsForField.InternalNameOfField = field.InternalName;
								ruleConflictsForField.Field = field;

								var learningFieldsForField = learnedField.Value;

								foreach (var learningField in learningFieldsForField)
								{
									var info = string.Format(@"{0} : {1} ({2} / {3} / {4})", field.DisplayName, learningField, learningField.Keyword, learningField.ValueRegion, learningField.ValueRegex);
									DebugCTTools.WriteLine4Debug(info, true);
								}

								// Keeps only learning fields whose keyword is not blank; fields
								// without a keyword take part in neither conflict check.
								var learningFieldsForFieldWithoutKeyword = learningFieldsForField.Where(  x => !string.IsNullOrWhiteSpace(x.Keyword)).ToList();

								// Grouping ignores case, so "Total" and "TOTAL" count as one
								// keyword, and the group key is the upper-cased form.
								var learningFieldsForFieldGroupedByKeyword = learningFieldsForFieldWithoutKeyword.GroupBy(x => x.Keyword.ToUpper()).ToList();

								//1. Konflikt: Mehrere Schlüsselwörter
								if (learningFieldsForFieldGroupedByKeyword.Count() > 1)
								{
									// Example: keywords "Total", "total" and "Sum" give two
									// groups, TOTAL and SUM; each of the three learning fields
									// gets its own MultipleKeywords entry with the message "TOTAL
									// | SUM".
									foreach (var groupWithLearningFields in learningFieldsForFieldGroupedByKeyword)
									{
										foreach (var learningField in groupWithLearningFields)
										{
											var ruleConflictInfo = new RuleConflictInfo();
											ruleConflictInfo.HintForUser = "Achtung: Sie haben bei diesem Dokumentenfeld verschiedene Trainingsregeln mit verschiedenen Schlüsselwörtern verwendet. Achten Sie darauf das dadurch nicht verschiedene Informationen für das gleiche Dokumentenfeld ermittelt werden.";
											ruleConflictInfo.ErrorCategoryDisplayText = "Verschiedene Schlüsselwörter für ein Feld";
											ruleConflictInfo.ErrorCategory = FieldConflictCategory.MultipleKeywords;

											var message = string.Join(" | ", learningFieldsForFieldGroupedByKeyword.Select(x => x.Key));

											ruleConflictInfo.Message = message;
											ruleConflictInfo.LearningField = learningField;
											ruleConflictInfo.Keyword = learningField.Keyword;
											ruleConflictInfo.LearningFieldId = learningField.Id;
											ruleConflictsForField.RuleConflictInfos.Add(ruleConflictInfo);

											conflictByFieldErrorMessageStringBuilder.AppendLine($"{field.DisplayName}: {message} -> {ruleConflictInfo.ErrorCategoryDisplayText}");

											hasField = true;
										}
									}
								}


								//2. Konflikt Gleiches Schlüsselwort aber abweichende Wertregion innerhalb der Regionen

								foreach (var groupWitLearningFields in learningFieldsForFieldGroupedByKeyword)
								{
									var learningFieldsForKeyword = groupWitLearningFields.ToArray();
									if (learningFieldsForKeyword.Length > 1)
									{
										var key = groupWitLearningFields.Key;

										// Keyed by adjusted rectangle, so learning fields whose
										// adjusted regions are identical collapse into one entry,
										// and only the last of them can be reported.
										var valueRegionsForLearningFields = new Dictionary<Rectangle, LearningField>();

										foreach (var learningField in learningFieldsForKeyword)
										{
											var adjustedValueRegion = AdjustValueRegion(learningField.KeywordRegion, learningField.ValueRegion);
											valueRegionsForLearningFields[adjustedValueRegion] = learningField;
										}

										var learningFieldsWithoutRegionOverlap = new List<LearningField>();

										//'Search for conflicting regions across all pair combinations within a group.
										foreach (var regionWithLearningField in valueRegionsForLearningFields)
										{
											// A learning field is flagged when at least one
											// adjusted region in its group does not intersect its
											// own; fields whose regions all overlap produce no
											// entry.
											var otherRegions = valueRegionsForLearningFields.Keys.Where(x => x.IntersectsWith(regionWithLearningField.Key) == false).ToArray();

											if (otherRegions.Length > 0)
											{
												learningFieldsWithoutRegionOverlap.Add(regionWithLearningField.Value);
											}
										}

										//'Add all conflicting regions to the conflict table.
										foreach (var learningField in learningFieldsWithoutRegionOverlap)
										{
											var ruleConflictInfo = new RuleConflictInfo();
											ruleConflictInfo.HintForUser = "Achtung: Es wurden für das gleiche Schlüsselwort abweichende Werteregionen trainiert. Bitte prüfen Sie die eindeutigkeit der Schlüsselwörter und das Layout der Dokumente.";
											ruleConflictInfo.ErrorCategoryDisplayText = "Abweichende Wertregion";
											ruleConflictInfo.ErrorCategory = FieldConflictCategory.SameKeywordOtherValueRegion;

											ruleConflictInfo.Message = key;
											ruleConflictInfo.LearningField = learningField;
											ruleConflictInfo.Keyword = learningField.Keyword;
											ruleConflictInfo.LearningFieldId = learningField.Id;
											ruleConflictsForField.RuleConflictInfos.Add(ruleConflictInfo);

											conflictByFieldErrorMessageStringBuilder.AppendLine($"{field.DisplayName}: {key} -> {ruleConflictInfo.ErrorCategoryDisplayText}");

											hasField = true;
										}
									}
								}

								if (hasField)
								{
									// Keyed by internal name, so if the same field conflicts under
									// a later fingerprint, that later entry replaces the earlier
									// one, while the message text keeps the lines of both.
									ruleConflictsForFields[field.InternalName] = ruleConflictsForField;
								}
							}
							catch (Exception ex)
							{
								_log.Error(ex);
							}
						}
					}
					catch (Exception e)
					{
						_log.Error(e);
					}
				}

				if (ruleConflictsForFields.Any())
				{
					// The builder holds one line per conflict entry and becomes the exception's
					// detail text; the dictionary is attached so the per-field entries reach
					// whoever catches the exception.
					var exception = new FieldTrainingConflictException("Konflikt in den Felderregeln", conflictByFieldErrorMessageStringBuilder.ToString(), AF.Common.Exceptionhandling.ExceptionHandlers.ExceptionHandlingDefaultActions.LogAndShowErrorMessage);
					exception.RuleConflictsPerInternalNameOFields = ruleConflictsForFields;
					throw exception;
				}
			}
			catch (Exception ex)
			{
				_log.Error(ex);
				throw;
			}
		}

		/// <summary>
		/// Expresses the value region as an offset from the top-left corner of the keyword region,
		/// keeping its width and height. Example: a keyword at (100,50) and a value at
		/// (300,50,80,20) give (200,0,80,20). A keyword at (110,60) and a value at (310,60,80,20)
		/// give the same rectangle, so both count as one layout.
		/// </summary>
		private Rectangle AdjustValueRegion(Rectangle learningFieldKeywordRegion, Rectangle learningFieldValueRegion)
		{
			//Der Schlüsselwortbereich kann unterschiedlich groß sein bzw. die Schrift sich unterscheiden, daher verschiebe ich den Wertebereich um die Differenz.
			var adjustedValueRegion = new Rectangle(learningFieldValueRegion.X, learningFieldValueRegion.Y, learningFieldValueRegion.Width, learningFieldValueRegion.Height);
			adjustedValueRegion.X = learningFieldValueRegion.X - learningFieldKeywordRegion.X;
			adjustedValueRegion.Y = learningFieldValueRegion.Y - learningFieldKeywordRegion.Y;
			return adjustedValueRegion;
		}

		/// <summary>
		/// Merges the ids from both supplier queries into one list without duplicates, so a
		/// fingerprint returned by both queries is checked once.
		/// </summary>
		private List<int> GetAllVariantFingerprintIdsForSender(Supplier supplier)
		{
			var fingerpirntService = IoC_Kernel.Kernel.Instance.Get<IFingerprintService>();
			var variantFingerprints = fingerpirntService.GetVariantFingerprintsForSupplier(supplier);
			var allVariantFingerprints = fingerpirntService.GetAllVariantFingerprintsForSupplier(supplier);

			var allVariantFingerprintIds = (new List<int>().Union(variantFingerprints.Select(x => x.Id))
				.Union(allVariantFingerprints.Select(x => x.Id))).Distinct().ToList();
			return allVariantFingerprintIds;
		}
	}
}
