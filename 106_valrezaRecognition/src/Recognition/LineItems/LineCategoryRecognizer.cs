/*
 * Fills the LineCategory cell of line-item rows in both the possible and the final data tables of
 * a recognition document, unless the profile setting disables it. Categories come by key from a
 * search cache built from the LineCategory field's value lists. A row with an empty category tries
 * its description keywords, then its StaticText cells, then matches its total price against
 * document-level amounts such as goods value, shipping and packaging. As a last resort it falls
 * back to "AmountOfGoods". Exceptions are logged and not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using Ninject;
using Profile = valreza.Learning.Domain.Entities.Profiles.Profile;

namespace valreza.Recognition.Recognition.LineItems
{
	internal class LineCategoryRecognizer
	{
		#region Fields

		private static readonly ILog _log = LogManager.GetLogger(typeof(LineCategoryRecognizer));

		#endregion Fields

		#region Methods

		public void RecognizeLineCategories(Profile profile, RecognitionDocument currentDocument)
		{
			try
			{
				bool recognizeLineCategories = profile.GetCustomSettingValue(ProfileCustomSettingConstants.RecognizeLineCategories, true);

				if (!recognizeLineCategories)
					return;

				_log.InfoFormatOrConsole("RecognizeLineCategories");

				IFieldService fieldService = Kernel.Instance.Get<IFieldService>();

				// Without a LineCategory field nothing is recognized.
				Field lineCategoryField = fieldService.GetFieldByInternalName("LineCategory");
				if (lineCategoryField != null)
				{
					IValueListService valueListService = Kernel.Instance.Get<IValueListService>();
					IDatabaseSearchCacheList searchCache = valueListService.CreateDatabaseSearchCache(lineCategoryField.ValueLists, false);
					// The amounts are gathered once per document and shared by every table below.
					List<FieldCategoryValue> fieldCategoryValues = GetFieldCategoryValues(currentDocument);
					int clientId = currentDocument.ClientId;

					foreach (var lineITemDataTable in currentDocument.GetPossibleDataTables())
					{
						RecognizeLineCategories(lineITemDataTable, searchCache, clientId, fieldCategoryValues);
					}

					foreach (var lineItemDataTable in currentDocument.GetFinalDataTables())
					{
						RecognizeLineCategories(lineItemDataTable, searchCache, clientId, fieldCategoryValues);
					}
				}
			}
			catch (Exception ex)
			{
				_log.Error(ex);
			}
		}

		/// <summary>
		/// For each of the four fields, the final result's decimal is preferred, otherwise the
		/// first possible result's. Fields with no decimal value are skipped, and each kept amount
		/// carries the category key mapped from its field name.
		/// </summary>
		private static List<FieldCategoryValue> GetFieldCategoryValues(RecognitionDocument currentDocument)
		{
			List<FieldCategoryValue> result = new List<FieldCategoryValue>(5);
			string[] fieldInternalNames = new string[]
			{
					"InvoiceValueOfGoods",
					"PackagingAndShipping",
					"Shipping",
					"Packaging"
			};

			foreach (string fieldInternalName in fieldInternalNames)
			{
				decimal? value = currentDocument.GetFinalResultByInternalName(fieldInternalName).GetDecimal();

				if (!value.HasValue)
				{
					value = currentDocument.GetPossibleResults(fieldInternalName).FirstOrDefault().GetDecimal();
				}

				if (value.HasValue)
				{
					FieldCategoryValue fcv = new FieldCategoryValue();

					fcv.InternalNameOfField = fieldInternalName;
					fcv.Value = value;
					fcv.Category = InternalNameLineCategoryMapper.GetByInternalNameOfField(fieldInternalName);
					result.Add(fcv);
				}
			}

			return result;
		}

		/// <summary>
		/// A table missing any of the Description, LineCategory or TotalPrice columns is left
		/// untouched.
		/// </summary>
		private void RecognizeLineCategories(LineItemDataTable lineItemDataTable, IDatabaseSearchCacheList searchCache, int clientId, List<FieldCategoryValue> fieldCategoryValues)
		{
			var descrColumn = lineItemDataTable.GetColumnByInternalNameOrName("Description");
			if (descrColumn == null)
				return;

			var lineCategoryColumn = lineItemDataTable.GetColumnByInternalNameOrName("LineCategory");
			if (lineCategoryColumn == null)
				return;

			var totalPriceColumn = lineItemDataTable.GetColumnByInternalNameOrName("TotalPrice");
			if (totalPriceColumn == null)
				return;

			foreach (var lineItemDataRow in lineItemDataTable.Rows)
			{
				var lineCategoryCell = lineItemDataRow.GetOrCreateCell(lineCategoryColumn.ColumnName);

				// Only empty category cells are filled, so categories already present are kept.
				if (string.IsNullOrWhiteSpace(lineCategoryCell.Text))
				{
					ValueRow lineCategory = null;
					Rectangle lineCategoryRegion = Rectangle.Empty;
					// These defaults remain when only the final fallback applies: an empty region
					// on page 1.
					int pageIndex = 1;

					//Description
					var descrCell = lineItemDataRow.GetCellByColumn(descrColumn);
					if (descrCell != null)
					{
						var description = descrCell.Text;
						if (!string.IsNullOrWhiteSpace(description))
						{
							lineCategory = GetLineCategory(description, searchCache, clientId);
							if (lineCategory != null)
							{
								lineCategoryRegion = descrCell.Region;
								pageIndex = descrCell.Page;
							}
						}
					}

					//StaticLineText
					if (lineCategory == null)
					{
						var descrCells = lineItemDataRow.GetCellsByInternalName("StaticText");
						if (descrCells.Any())
						{
							// Every static text cell is checked, and the last one yielding a
							// category wins.
							foreach (var staticTextCell in descrCells)
							{
								string description = staticTextCell.Text;
								if (!string.IsNullOrWhiteSpace(description))
								{
									var staticLineCategory = GetLineCategory(description, searchCache, clientId);

									if (staticLineCategory != null)
									{
										lineCategory = staticLineCategory;
										lineCategoryRegion = staticTextCell.Region;
										pageIndex = staticTextCell.Page;
									}
								}
							}
						}
					}

					//TotalPriceValue
					if (lineCategory == null)
					{
						var totalPriceCell = lineItemDataRow.GetCellByColumn(totalPriceColumn);
						if (totalPriceCell != null)
						{
							// The cast gives null unless InternalValue holds a decimal, and the
							// price step is then skipped.
							var totalPriceNetValue = totalPriceCell.InternalValue as decimal?;

							if (totalPriceNetValue.HasValue)
							{
								// Takes the first document amount that IsSimilar finds within 0.01
								// of the row total. Example: a total of 12.50 and a Shipping
								// amount of 12.50 give that field's mapped category.
								var matchedFcv = fieldCategoryValues.FirstOrDefault(x=>x.Value.IsSimilar(totalPriceNetValue, 0.01M));

								if (matchedFcv != null)
								{
									lineCategory = searchCache.GetEntryByKey(matchedFcv.Category, clientId);
									if (lineCategory != null)
									{
										lineCategoryRegion = totalPriceCell.Region;
										pageIndex = totalPriceCell.Page;
									}
								}
							}
						}
					}

					//Last if there is still no category, set it to GoodsWorth
					if (lineCategory == null)
					{
						lineCategory = searchCache.GetEntryByKey("AmountOfGoods", clientId);
					}

					//Set the linecategory in the datatable
					if (lineCategory != null)
					{
						// The region and page from the matching source cell are written along with
						// the value.
						lineCategoryCell.RecognitionSource = RecognitionSource.DomainKnowledgeWithPossibleResults;
						lineCategoryCell.Region = lineCategoryRegion;
						lineCategoryCell.Page = pageIndex;
						lineCategoryCell.Set(lineCategory);
					}
				}
			}
		}

		/// <summary>
		/// The keyword groups are checked in a fixed order, and each match overwrites the earlier
		/// result, so the last matching group wins. For example, "Versand Rabatt" yields Discount,
		/// and "Warenwert" overrides everything. A later match whose key is missing from the cache
		/// replaces an earlier hit with null.
		/// </summary>
		private static ValueRow GetLineCategory(string description, IDatabaseSearchCacheList searchCache, int clientId)
		{
			ValueRow lineCategory = null;

			if (ContainsAny(description, "Bezugskosten", "PackagingAndShipping"))
			{
				lineCategory = searchCache.GetEntryByKey("PackagingAndShipping", clientId);
			}

			if (ContainsAny(description, "Verpackung", "Packaging"))
			{
				lineCategory = searchCache.GetEntryByKey("Packaging", clientId);
			}

			if (ContainsAny(description, "Porto", "Shipping", "Versand", "Paketdienst", "Frachtkosten", "Frachtpauschale", "Fracht"))
			{
				lineCategory = searchCache.GetEntryByKey("Shipping", clientId);
			}

			if (ContainsAny(description, "Zuschlag", "Aufschlag"))
			{
				lineCategory = searchCache.GetEntryByKey("AdditionalCharge", clientId);
			}

			if (ContainsAny(description, "Rabatt", "Discount"))
			{
				lineCategory = searchCache.GetEntryByKey("Discount", clientId);
			}

			if (ContainsAny(description, "Warenwert", "Goods"))
			{
				lineCategory = searchCache.GetEntryByKey("AmountOfGoods", clientId);
			}

			return lineCategory;
		}

		/// <summary>
		/// string.Contains is ordinal here, so the matching is case-sensitive.
		/// </summary>
		private static bool ContainsAny(string descr, params string[] wordsToCheck)
		{
			foreach (string wordToCheck in wordsToCheck)
			{
				if (descr.Contains(wordToCheck))
					return true;
			}

			return false;
		}

		#endregion Methods

		#region Classes

		/// <summary>
		/// Pairs a document-level amount with the field it came from and the line category key
		/// mapped to that field.
		/// </summary>
		public class FieldCategoryValue
		{
			public string InternalNameOfField { get; set; }
			public string Category { get; set; }
			public decimal? Value { get; set; }

			public override string ToString()
			{
				return $"{nameof(InternalNameOfField)}: {InternalNameOfField}, {nameof(Category)}: {Category}, {nameof(Value)}: {Value}";
			}
		}

		#endregion Classes
	}
}
