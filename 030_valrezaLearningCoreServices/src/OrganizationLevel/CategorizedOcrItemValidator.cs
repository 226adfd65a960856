/*
 * Turns OCR regions whose inner items carry categories into rated classification items. The public
 * Validate walks the regions, appends each region's raw text to a combined text block, and gathers
 * items from the per-region Validate. That method resolves each category to a field type. It then
 * either accepts the category outright when database validation is off, or calls
 * ValidateByDatabase. ValidateByDatabase compares against a supplied recognition result's row when
 * one is given, and otherwise asks the knowledge lookup service. Categories with no field type,
 * and null lookup results, produce no item.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.OrganizationLevel;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.ValueObjects.Recognition;
using Ninject;

#endregion

namespace valreza.Learning.Core.Services.OrganizationLevel
{
	public class CategorizedOcrItemValidator : ICategorizedOcrItemValidator
	{
		private static readonly ILog Log = LogManager.GetLogger(typeof(CategorizedOcrItemValidator));

		private readonly IKnowledgeLookupService _knowledgeLookupService;
		private readonly IFieldTypeService _fieldTypeService;

		/// <summary>
		/// Both dependencies are checked here so that a later Validate call cannot fail on a null
		/// service.
		/// </summary>
		public CategorizedOcrItemValidator(IKnowledgeLookupService knowledgeLookupService, IFieldTypeService fieldTypeService)
		{
			if(knowledgeLookupService == null) throw new ArgumentNullException("knowledgeLookupService");
			if(fieldTypeService == null) throw new ArgumentNullException("fieldTypeService");

			_knowledgeLookupService = knowledgeLookupService;
			_fieldTypeService = fieldTypeService;
		}

		/// <summary>
		/// A null list yields an empty result. Each inner item can contribute one classification
		/// item per category that has a known field type, so a single region may yield many items.
		/// </summary>
		public ClassificationItemList Validate(List<RecognitionNormalizationItem> normalizedRegions, bool validateByDatabase, RecognitionResult safeOrganisationvalreZaResult = null)
		{
			var result = new ClassificationItemList();

			if(normalizedRegions == null)
			{
				return result;
			}

			foreach(var normalizedRegion in normalizedRegions)
			{
				// The separator is appended after every region, the last one included. For regions
				// "A" and "B" the block reads A, separator, B, separator, each followed by a
				// newline.
				result.OrginalTextBlock = result.OrginalTextBlock + normalizedRegion.OcrItem.Text + Environment.NewLine + "--------- Next Region ----------" + Environment.NewLine;
				result.AddRange(Validate(normalizedRegion, validateByDatabase, safeOrganisationvalreZaResult));
			}

			return result;
		}

		/// <summary>
		/// A null region yields an empty list rather than an exception, so one missing region does
		/// not stop the others.
		/// </summary>
		private ClassificationItemList Validate(RecognitionNormalizationItem normalizedRegion, bool validateByDatabase, RecognitionResult safeOrganisationvalreZaResult = null)
		{
			var result = new ClassificationItemList();

			if(normalizedRegion == null)
			{
				return result;
			}

			foreach(var normalizedInnerItem in normalizedRegion.InnerItems)
			{

				// Items without categories have nothing to classify, so they add no item.
				if(!normalizedInnerItem.OcrItem.Categories.Any())
				{
					// nothing to normalize or to validate
					continue;
				}

				// Example: 
				// Categories                 NormalizedValues
				// (Company, FirstName)   ->  ||Value1, Value2||
				// (Company, FirstName)       ||Value3, Value4||
				// (Surname)                  ||Value5||
				// normalize each value of a value list depending to its categories
				foreach(var category in normalizedInnerItem.OcrItem.Categories)
				{
					// Get the field Type
					var fieldType = _fieldTypeService.GetFieldTypeByInternalName(category);
					// A category the field type service cannot resolve is dropped silently, so no
					// item is created for it.
					if(fieldType == null)
					{
						// unknown field Type
						continue;
					}

					// Get the matching Classification Item Type
					var type = OcrItemCategoryConverter.ToClassificationItemType(category);

					KnowledgeLookupResult validationResult;
					if(validateByDatabase)
					{
						// The normalized text is looked up by the field type's Id, so the inner
						// item must hold an entry for every categorized field type.
						var normalizedTextForType = normalizedInnerItem.NormalizedTextByFieldTypeId[fieldType.Id];
						validationResult = ValidateByDatabase(type, normalizedTextForType, fieldType, safeOrganisationvalreZaResult);
					}
					else
					{
						// With database validation off, every known category is accepted at full
						// rating 100. It is tagged as skipped by configuration and not validated.
						validationResult = new KnowledgeLookupResult
						{
							Rating = 100,
							RecognitionSource = RecognitionSource.Regular,
							ValiditySource = ValiditySource.SkippedByConfiguration,
							MatchingValidity = MatchingValidity.Valid,
							ValidityState = ValidityState.NotValidated
						};
					}

					// Null comes only from the NullThings case, so that category yields no item. A
					// failed match still returns a non-null result with rating 0, and an item is
					// created for it.
					if(validationResult != null)
					{
						var type1 = new ClassificationItem
						{
							RecognitionNormalizationItem = normalizedInnerItem,
							TypeRating = new ClassificationItemTypeRating
							{
								Type = type,
								FieldTypeId = fieldType.Id,
								Rating = validationResult.Rating,
								RecognitionSource = validationResult.RecognitionSource,
								ValiditySource = validationResult.ValiditySource,
								MatchingValidity = validationResult.MatchingValidity,
								ValidityState = validationResult.ValidityState
							}
						};

						result.Add(type1);
					}

				}
			}
			return result;
		}

		/// <summary>
		/// When a recognition result is supplied, it replaces the lookup service entirely. Column
		/// names do not always match the type names: Name reads "Surname" and ZipCode reads
		/// "Zipcode". An unlisted type throws, which aborts the whole public Validate call.
		/// </summary>
		private KnowledgeLookupResult ValidateByDatabase(ClassificationItemType type, string normalizedTextForType, FieldType fieldType, RecognitionResult safeOrganisationvalreZaResult = null)
		{
			switch(type)
			{
				case ClassificationItemType.NullThings: // => do not doing anything
					break;
				case ClassificationItemType.Description: // Entry Type
					return safeOrganisationvalreZaResult != null
						? ValidateSafeResult(safeOrganisationvalreZaResult, "Description", normalizedTextForType, fieldType)
						: _knowledgeLookupService.IsKnownDescription(normalizedTextForType);
				case ClassificationItemType.Company:
					return safeOrganisationvalreZaResult != null
						? ValidateSafeResult(safeOrganisationvalreZaResult, "Company", normalizedTextForType, fieldType)
						: _knowledgeLookupService.IsKnownCompany(normalizedTextForType);
				case ClassificationItemType.Salutation:
					return safeOrganisationvalreZaResult != null
						? ValidateSafeResult(safeOrganisationvalreZaResult, "Salutation", normalizedTextForType, fieldType)
						: _knowledgeLookupService.IsKnownSalutation(normalizedTextForType);
				case ClassificationItemType.Title:
					return safeOrganisationvalreZaResult != null
						? ValidateSafeResult(safeOrganisationvalreZaResult, "Title", normalizedTextForType, fieldType)
						: _knowledgeLookupService.IsKnownTitle(normalizedTextForType);
				case ClassificationItemType.FirstName:
					return safeOrganisationvalreZaResult != null
						? ValidateSafeResult(safeOrganisationvalreZaResult, "FirstName", normalizedTextForType, fieldType)
						: _knowledgeLookupService.IsKnownFirstname(normalizedTextForType);
				case ClassificationItemType.Name:
					return safeOrganisationvalreZaResult != null
						? ValidateSafeResult(safeOrganisationvalreZaResult, "Surname", normalizedTextForType, fieldType)
						: _knowledgeLookupService.IsKnownSurname(normalizedTextForType);
				case ClassificationItemType.Street:
					return safeOrganisationvalreZaResult != null
						? ValidateSafeResult(safeOrganisationvalreZaResult, "Street", normalizedTextForType, fieldType)
						: _knowledgeLookupService.IsKnownStreet(normalizedTextForType);
				case ClassificationItemType.ZipCode:
					return safeOrganisationvalreZaResult != null
						? ValidateSafeResult(safeOrganisationvalreZaResult, "Zipcode", normalizedTextForType, fieldType)
						: _knowledgeLookupService.IsKnownZipCode(normalizedTextForType);
				case ClassificationItemType.Country:
					return safeOrganisationvalreZaResult != null
						? ValidateSafeResult(safeOrganisationvalreZaResult, "Country", normalizedTextForType, fieldType)
						: _knowledgeLookupService.IsKnownCountry(normalizedTextForType);
				case ClassificationItemType.City:
					return safeOrganisationvalreZaResult != null
						? ValidateSafeResult(safeOrganisationvalreZaResult, "City", normalizedTextForType, fieldType)
						: _knowledgeLookupService.IsKnownCity(normalizedTextForType, null);
				default:
					throw new ArgumentOutOfRangeException("type", type, null);
			}

			// Reached only by the NullThings case, which breaks out of the switch.
			return null;
		}

		/// <summary>
		/// A missing column returns rating 0 with Value false. Source and validity fields are left
		/// at their defaults.
		/// </summary>
		private static KnowledgeLookupResult ValidateSafeResult(RecognitionResult safeOrganisationvalreZaResult, string columnName, string normalizedTextForType, FieldType fieldType)
		{
			object safeFirstname;
			if(!safeOrganisationvalreZaResult.InternalValueRow.RowData.TryGetValue(columnName, out safeFirstname))
			{
				return new KnowledgeLookupResult
				{
					Rating = 0,
					Value = false
				};
			}

			// The normalization service is resolved from the kernel on each call, because this
			// static method has no injected fields.
			var normalizationService = IoC_Kernel.Kernel.Instance.Get<IRecognitionNormalizationService>();

			// The stored value is normalized with the same field type as the OCR text, so both
			// sides are in the same form before comparison. A null stored value is passed through
			// as null.
			var safeValueToCompare = normalizationService.Normalize(safeFirstname != null ? safeFirstname.ToString() : null, fieldType);

			// The match ignores case. If normalization yields "Berlin" and the OCR text is
			// "BERLIN", this counts as safe with rating 100. An empty stored value never matches,
			// even against empty OCR text.
			if(!string.IsNullOrEmpty(safeValueToCompare) && safeValueToCompare.Equals(normalizedTextForType, StringComparison.OrdinalIgnoreCase))
			{
				return new KnowledgeLookupResult
				{
					Rating = 100,
					Value = true,
					RecognitionSource = RecognitionSource.SafeOrganisationvalreZa,
					ValiditySource = ValiditySource.RecognizedOrganisationvalreZa,
					MatchingValidity = MatchingValidity.Valid,
					ValidityState = ValidityState.Safe
				};
			}

			// A mismatch looks identical to a missing column: rating 0 and Value false.
			return new KnowledgeLookupResult
			{
				Rating = 0,
				Value = false
			};
		}
	}
}
