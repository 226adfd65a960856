/*
 * Checks a line-item column against an amount read elsewhere on the document. The column's cell
 * amounts are summed and compared with a target: the net amount from a static net-cash hook or the
 * Field result, or one derived from the GrossField result, plus any Discount result.
 * Validate(table) picks the target and calls CheckAmount, which runs Validate(bool, ...) first on
 * the cell text as is and then with digit-only text rewritten to two decimals. When the sum
 * misses, ColumnAmountAnalyzer proposes rows to drop; when it hits, trailing total rows are cut.
 * The discount and tolerance fields carry state between these calls.
 */
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Recognition;
using valreza.AF.Data;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Recognition;
using valreza.Recognition.Attributes;
using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.InvoiceAmounts;
using valreza.Translation;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace valreza.Recognition.LineItems
{
	[Serializable]
	public class ColumnAmountValidator : LineItemValidatorBase
	{
		private string field;

		private string grossField;

		private string columnName;

		/// <summary>
		/// Defaults to true; in this mode Validate(table) retries the net amount without a
		/// currency-type or gross requirement, and the stricter Valid-only paths are skipped.
		/// </summary>
		private bool justLearning = true;

		[NonSerialized]
		private readonly ColumnAmountAnalyzer amountAnalyzer = new ColumnAmountAnalyzer();

		/// <summary>
		/// Reset and filled by Validate(table), then added to the target amount inside
		/// Validate(bool, ...).
		/// </summary>
		private decimal discount = 0.00M;

		/// <summary>
		/// Overwritten on every Validate(bool, ...) call from Configuration.AmountTolerance, or
		/// zero when there is no configuration.
		/// </summary>
		decimal tolerance = 0.00M;

		[SerializeToScript(null, false)]
		[ShowConfiguration(typeof(FieldnameConfiguration), "", "", "The field with the value to validate against:", 0)]
		[Configurable(Attributes.ConfigurationType.Fieldname)]
		public string Field
		{
			get
			{
				return this.field;
			}
			set
			{
				this.field = value;
			}
		}

		[SerializeToScript(null, false)]
		[ShowConfiguration(typeof(FieldnameConfiguration), "", "", "The gross field with the value to validate against:", 0)]
		[Configurable(Attributes.ConfigurationType.Fieldname)]
		public string GrossField
		{
			get
			{
				return this.grossField;
			}
			set
			{
				this.grossField = value;
			}
		}

		[SerializeToScript(null, false)]
		[ShowConfiguration(typeof(StringConfiguration), "", "", "The column in the datatable:", 0)]
		public string ColumnName
		{
			get
			{
				return this.columnName;
			}
			set
			{
				this.columnName = value;
			}
		}

		[SerializeToScript(null, false)]
		[ShowConfiguration(typeof(BooleanConfiguration), "", "", "Just learning?", 5)]
		public bool JustLearning
		{
			get
			{
				return this.justLearning;
			}
			set
			{
				this.justLearning = value;
			}
		}

		public ColumnAmountValidator()
		{
		}

		public override string ToString()
		{
			return "Validate column amounts";
		}

		/// <summary>
		/// Returns the first Safe result for the field in page order; only if no page has one does
		/// it fall back to the first Valid result, and it returns null when neither exists.
		/// </summary>
		private RecognitionResult GetBestResult(string fieldName)
		{
			foreach (SinglePageResultReader ocrPage in base.ocrResults.OcrPages)
			{
				RecognitionResult result = base._results.GetResult(fieldName, ocrPage.Page);
				if (result == null || !result.Safe)
				{
					continue;
				}
				return result;
			}
			foreach (SinglePageResultReader singlePageResultReader in base.ocrResults.OcrPages)
			{
				RecognitionResult recognitionResult = base._results.GetResult(fieldName, singlePageResultReader.Page);
				if (recognitionResult == null || !recognitionResult.Valid)
				{
					continue;
				}
				return recognitionResult;
			}
			return null;
		}

		public override void Validate(valreza.CaptureThis.Common.Recognition.LineItems.LineItemDataTable table)
		{
			decimal? netAmount;
			int taxRate = 19;
			if (table != null)
			{
				bool matched = false;
				LineItemDataColumn item = table.Columns[this.columnName];
				if (item != null)
				{
					RecognitionResult bestResult1 = null;
					RecognitionResult bestResult2 = null;
					RecognitionResult bestResult3 = null;
					decimal adjustment = 0.00M;
					this.discount = 0.00M;
					// Collects the OCR items of the net, discount and gross amounts;
					// Validate(bool, ...) removes rows whose cells overlap them on the same page.
					List<OcrItem> ocrItems = new List<OcrItem>();
					// An installed GetNetCash hook takes precedence over the recognised Field
					// result, and its result is renamed to Field.
					if (StaticVariables.GetNetCash != null)
					{
						bestResult1 = StaticVariables.GetNetCash.GetNetCash(base.ocrResults.Filename);
						if (bestResult1 != null)
						{
							bestResult1.FieldName = this.Field;
						}
					}
					if (bestResult1 == null)
					{
						bestResult1 = this.GetBestResult(this.Field);
					}
					if (bestResult1 != null)
					{
						item.RelatedAmountField = bestResult1;
					}
					if (bestResult1 != null && bestResult1.LinkedOcrItem != null)
					{
						ocrItems.Add(bestResult1.LinkedOcrItem);
					}
					CultureInfo culture = this.GetCulture();
					// Only the first page carrying a Discount result is used: the loop breaks
					// there even when its text does not parse, which leaves discount at zero.
					foreach (SinglePageResultReader ocrPage in base.ocrResults.OcrPages)
					{
						bestResult3 = base._results.GetResult("Discount", ocrPage.Page);
						if (bestResult3 == null)
						{
							continue;
						}
						decimal? discountAmount = bestResult3.Text.ConvertAmount(culture);
						if (discountAmount.HasValue)
						{
							this.discount = discountAmount.Value;
							if (bestResult3.LinkedOcrItem != null)
							{
								ocrItems.Add(bestResult3.LinkedOcrItem);
							}
						}
						break;
					}
					bestResult2 = this.GetBestResult(this.GrossField);
					netAmount = null;
					// First attempt: the net amount itself, only when it is currency-typed and a
					// gross result also exists; the gross OCR item is added so rows overlapping it
					// can be removed too.
					if (!matched && bestResult2 != null && bestResult1 != null && bestResult1.RecognitionType == valreza.CaptureThis.Common.Recognition.RecognitionType.IsCurrency)
					{
						netAmount = bestResult1.Text.ConvertAmount(culture);
						if (netAmount.HasValue)
						{
							if (bestResult2.LinkedOcrItem != null)
							{
								ocrItems.Add(bestResult2.LinkedOcrItem);
							}
							matched = this.CheckAmount(netAmount.Value - adjustment, item, table, ocrItems);
							// A non-zero discount marks the Discount result's validity as Unknown;
							// the same happens in the later attempts.
							if (this.discount != decimal.Zero)
							{
								bestResult3.Validity = new valreza.CaptureThis.Common.Recognition.ValidityContainer(valreza.CaptureThis.Common.Recognition.ValidityState.Unknown, valreza.CaptureThis.Common.Recognition.ValiditySource.Unknown, valreza.CaptureThis.Common.Recognition.MatchingValidity.None, null);
							}
						}
					}
					// Second attempt, only when no net amount was parsed: the currency-typed gross
					// amount goes through CalcNetFromGross with rate 19 and is rounded to two
					// decimals.
					if (!matched && bestResult2 != null && bestResult2.RecognitionType == valreza.CaptureThis.Common.Recognition.RecognitionType.IsCurrency && !netAmount.HasValue)
					{
						netAmount = bestResult2.Text.ConvertAmount(culture);
						if (netAmount.HasValue)
						{
							if (bestResult2.LinkedOcrItem != null)
							{
								ocrItems.Add(bestResult2.LinkedOcrItem);
							}
							netAmount = new decimal?(Math.Round(netAmount.CalcNetFromGross(new decimal?(taxRate)).Value, 2));
							matched = this.CheckAmount(netAmount.Value - adjustment, item, table, ocrItems);
							if (this.discount != decimal.Zero)
							{
								bestResult3.Validity = new valreza.CaptureThis.Common.Recognition.ValidityContainer(valreza.CaptureThis.Common.Recognition.ValidityState.Unknown, valreza.CaptureThis.Common.Recognition.ValiditySource.Unknown, valreza.CaptureThis.Common.Recognition.MatchingValidity.None, null);
							}
							if (!matched)
							{
								matched = this.CheckAmount((netAmount.HasValue ? new decimal?(netAmount.GetValueOrDefault() + adjustment) : null), item, table, ocrItems);
							}
						}
					}
					// In learning mode the net amount is retried without the currency-type or
					// gross conditions.
					if (!matched && this.justLearning && bestResult1 != null)
					{
						netAmount = bestResult1.Text.ConvertAmount(culture);
						if (netAmount.HasValue)
						{
							matched = this.CheckAmount(netAmount, item, table, ocrItems);
						}
						if (!matched && netAmount.HasValue && adjustment != decimal.Zero)
						{
							matched = this.CheckAmount((netAmount.HasValue ? new decimal?(netAmount.GetValueOrDefault() - adjustment) : null), item, table, ocrItems);
						}
					}
					// Outside learning mode only Valid results are used, and the gross fallback
					// again runs only if no earlier step parsed a net amount.
					if (!this.justLearning)
					{
						if (!matched && bestResult1 != null && bestResult1.Valid)
						{
							netAmount = bestResult1.Text.ConvertAmount(culture);
							if (netAmount.HasValue)
							{
								matched = this.CheckAmount((netAmount.HasValue ? new decimal?(netAmount.GetValueOrDefault() - adjustment) : null), item, table, ocrItems);
								if (this.discount != decimal.Zero)
								{
									bestResult3.Validity = new valreza.CaptureThis.Common.Recognition.ValidityContainer(valreza.CaptureThis.Common.Recognition.ValidityState.Unknown, valreza.CaptureThis.Common.Recognition.ValiditySource.Unknown, valreza.CaptureThis.Common.Recognition.MatchingValidity.None, null);
								}
								if (!matched)
								{
									matched = this.CheckAmount((netAmount.HasValue ? new decimal?(netAmount.GetValueOrDefault() + adjustment) : null), item, table, ocrItems);
								}
							}
						}
						if (!matched && bestResult2 != null && bestResult2.Valid && !netAmount.HasValue)
						{
							netAmount = bestResult2.Text.ConvertAmount(culture);
							if (netAmount.HasValue)
							{
								netAmount = new decimal?(Math.Round(netAmount.CalcNetFromGross(new decimal?(taxRate)).Value, 2));
								matched = this.CheckAmount((netAmount.HasValue ? new decimal?(netAmount.GetValueOrDefault() - adjustment) : null), item, table, ocrItems);
								if (!matched)
								{
									matched = this.CheckAmount((netAmount.HasValue ? new decimal?(netAmount.GetValueOrDefault() + adjustment) : null), item, table, ocrItems);
								}
							}
						}
					}
					// A match resets every cell of the column to Unknown validity.
					if (matched)
					{
						foreach (LineItemDataCell linkedDataCell in item)
						{
							linkedDataCell.Validity = new valreza.CaptureThis.Common.Recognition.ValidityContainer(valreza.CaptureThis.Common.Recognition.ValidityState.Unknown, valreza.CaptureThis.Common.Recognition.ValiditySource.Unknown, valreza.CaptureThis.Common.Recognition.MatchingValidity.None, null);
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns false for a null amount. Tries the cell text unchanged first; only if that fails
		/// does it retry with ConvertAmount applied, and on success it writes the converted text
		/// back into each cell.
		/// </summary>
		private bool CheckAmount(decimal? amount, LineItemDataColumn column, valreza.CaptureThis.Common.Recognition.LineItems.LineItemDataTable table, List<OcrItem> badItems)
		{
			bool matched = false;
			if (amount.HasValue)
			{
				matched = this.Validate(false, amount.Value, column, table, badItems);
				if (!matched)
				{
					matched = this.Validate(true, amount.Value, column, table, badItems);
					if (matched)
					{
						foreach (LineItemDataCell linkedDataCell in column)
						{
							linkedDataCell.Text = this.ConvertAmount(linkedDataCell.Text, matched);
						}
					}
				}
			}
			return matched;
		}

		/// <summary>
		/// When convertAmount is true, "12;50" or "12:50" becomes "12,50", and a run of 3 to 6
		/// digits gets a comma before its last two digits, so "1250" becomes "12,50"; any other
		/// text is returned unchanged.
		/// </summary>
		private string ConvertAmount(string text, bool convertAmount)
		{
			if (!convertAmount)
			{
				return text;
			}
			if (Regex.IsMatch(text, "^\\d{2,4}(\\;|\\:)\\d{2}$"))
			{
				text = text.Replace(";", ",");
				text = text.Replace(":", ",");
			}
			if (!Regex.IsMatch(text, "^\\d{3,6}$"))
			{
				return text;
			}
			return string.Concat(text.Substring(0, text.Length - 2), ",", text.Substring(text.Length - 2, 2));
		}

		/// <summary>
		/// Returns true when the column sum fits the target or when analyzer-suggested rows were
		/// removed. The overlap branch removes rows yet returns false, so callers may see a changed
		/// table even after a failure.
		/// </summary>
		public bool Validate(bool convertAmount, decimal amount, LineItemDataColumn column, valreza.CaptureThis.Common.Recognition.LineItems.LineItemDataTable table, List<OcrItem> badItems)
		{
			bool result;
			bool success = false;
			tolerance = 0.00M;
			if (Configuration != null)
			{
				tolerance = Configuration.AmountTolerance;
			}
			decimal? sum = new decimal?(0.00M);
			bool lastRowIsTotal = false;
			int cutOffIndex = 0;
			int cellCount = 0;
			List<decimal> nums = new List<decimal>();
			// A cell whose text does not parse ends the check with false before any row is
			// removed.
			foreach (LineItemDataCell linkedDataCell in column)
			{
				decimal? cellAmount = this.ConvertAmount(linkedDataCell.Text, convertAmount).ConvertAmount(this.GetCulture());
				if (!cellAmount.HasValue)
				{
					return false;
				}
				else
				{
					// Rows whose Description matches the pattern are forced negative, because |x|
					// - |2x| = -|x|: both 5.00 and -5.00 become -5.00, and the cell text is
					// rewritten to that value.
					if (table.Rows[linkedDataCell.ArrayIndex]["Description"] != null && Regex.IsMatch(table.Rows[linkedDataCell.ArrayIndex]["Description"].Text, "(Nachlass|rabatt)$|Kulanzanteil", RegexOptions.IgnoreCase))
					{
						cellAmount = new decimal?(Math.Abs(cellAmount.Value) - Math.Abs(cellAmount.Value * 2m));
						linkedDataCell.Text = cellAmount.Value.ToString(this.GetCulture());
					}
					nums.Add(cellAmount.Value);
					sum = (sum.HasValue & cellAmount.HasValue ? new decimal?(sum.GetValueOrDefault() + cellAmount.GetValueOrDefault()) : null);
					cellCount++;
					// An exact match with the target, without the discount, after all but the last
					// cell means the last row holds a total. An exact match earlier, in a column
					// of more than four cells, marks its row as the cut-off. Summing stops in
					// either case.
					if (cellCount == Enumerable.Count<LineItemDataCell>(column) - 1 && sum == amount)
					{
						lastRowIsTotal = true;
						break;
					}
					else if (sum == amount && Enumerable.Count<LineItemDataCell>(column) > 4)
					{
						cutOffIndex = linkedDataCell.ParentRow.Index;
						break;
					}
				}
			}
			// The comparison adds the discount and allows the configured tolerance.
			if (!sum.Value.IsSimilar(amount + discount, tolerance))
			{
				amountAnalyzer.AnalyzeAmounts(nums, amount + discount);
				// Only the first RemoveAmounts entry and its CorruptIndices are used.
				if (amountAnalyzer.Succeed && amountAnalyzer.RemoveAmounts != null && amountAnalyzer.RemoveAmounts.Count > 0 && amountAnalyzer.RemoveAmounts[0].CorruptIndices != null)
				{
					int removeAmounts = 0;
					bool totalRowsFound = false;
					List<LineItemDataRow> lineItemDataRows = new List<LineItemDataRow>();
					// Rows outside the corrupt indices are searched for cells whose region
					// overlaps a bad OCR item on the same page; a row is added once for each
					// overlapping cell.
					if (badItems != null && badItems.Any())
					{
						using (IEnumerator<LineItemDataRow> rowEnumerator = table.Rows.GetEnumerator())
						{
							while (rowEnumerator.MoveNext())
							{
								LineItemDataRow current = rowEnumerator.Current;
								if (amountAnalyzer.RemoveAmounts[0].CorruptIndices.Contains(current.Index))
								{
									continue;
								}
								IEnumerable<OcrItem> ocrItems = 
									from c in badItems
									where c.Page == current.Page
									select c;
								foreach (LineItemDataCell linkedDataCell1 in current.LinkedDataCells)
								{
									if (!linkedDataCell1.Region.IntersectsWithItem(ocrItems))
									{
										continue;
									}
									totalRowsFound = true;
									lineItemDataRows.Add(current);
								}
							}
						}
					}
					// Overlapping rows are removed and false is returned, so the next attempt in
					// CheckAmount or Validate(table) runs on the reduced table.
					if (totalRowsFound)
					{
						foreach (LineItemDataRow lineItemDataRow in lineItemDataRows)
						{
							table.Rows.Remove(lineItemDataRow);
						}
						result = false;
					}
					else
					{
						removeAmounts = 0;
						// Each index is shifted down by the number of rows already removed, which
						// relies on ascending indices: [2, 5] removes index 2, then index 4, which
						// was row 5.
						foreach (int corruptIndex in amountAnalyzer.RemoveAmounts[0].CorruptIndices)
						{
							table.Rows.RemoveAt(corruptIndex - removeAmounts);
							removeAmounts++;
							success = true;
						}
						result = success;
					}
				}
				else
				{
					// Without a usable analyzer suggestion no row is removed and false is
					// returned.
					result = success;
				}
			}
			else
			{
				success = true;
				if (lastRowIsTotal)
				{
					table.Rows.RemoveAt(table.Rows.Count - 1);
				}
				// Drops every row after the cut-off: with 6 rows and cutOffIndex 3, rows 4 and 5
				// are removed. An index of 0 means no cut-off, so a match on row 0 cuts nothing.
				if (cutOffIndex != 0)
				{
					while (table.Rows.Count - 1 > cutOffIndex)
					{
						table.Rows.RemoveAt(cutOffIndex + 1);
					}
				}
				result = success;
			}
			return result;
		}
	}
}
