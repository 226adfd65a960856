/*
 * Reads a decimal amount from a line-item row, turns a text or an OCR item into a new
 * LineItemDataCell through a RecognitionResult, and finds a column's display name. The OCR-based
 * cell is built through OcrExtensions.ToRecognitionResult, and some of that result's properties
 * are then overwritten. The display name comes from a loader resolved out of the Ninject kernel,
 * with the column's FieldName as fallback.
 */
using valreza.AF.Common;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using System.Drawing;
using valreza.AF.Common.PageOcr;
using Ninject;

namespace valreza.CaptureThis.Common.Extensions
{
	public static class LineItemExtensions
	{
		/// <summary>
		/// Returns the cell's InternalValue only when it already is a boxed decimal, with no
		/// parsing: a cell holding the text "12.50" or the double 12.5 gives null, as do a blank
		/// column name, a null row or a null cell.
		/// </summary>
		public static decimal? GetAmount(this LineItemDataRow row, string columnName)
		{
			decimal? result;
			if (string.IsNullOrWhiteSpace(columnName))
			{
				result = null;
			}
			else if (row == null)
			{
				result = null;
			}
			else
			{
				LineItemDataCell lineItemDataCell = row[columnName];
				if (lineItemDataCell == null)
				{
					result = null;
				}
				else if (lineItemDataCell.InternalValue is decimal)
				{
					result = new decimal?((decimal)lineItemDataCell.InternalValue);
				}
				else
				{
					result = null;
				}
			}
			return result;
		}

		/// <summary>
		/// The cell has no location (Rectangle.Empty) and no InternalValue; fieldId and source are
		/// written again after being passed to the constructor.
		/// </summary>
		public static LineItemDataCell CreateDataCell(this string text, int page, RecognitionType type, RecognitionSource source, string fieldName = "", int fieldId = 0)
		{
			RecognitionResult recognitionResult = new RecognitionResult(source, fieldId, fieldName);
			recognitionResult.Text = text;
			recognitionResult.InternalValue = null;
			recognitionResult.InternalNameOfField = null;
			recognitionResult.Page = page;
			recognitionResult.Region = Rectangle.Empty;
			recognitionResult.FieldId = fieldId;
			recognitionResult.RecognitionSource = source;
			recognitionResult.RecognitionType = type;
			return new LineItemDataCell(recognitionResult);
		}

		public static LineItemDataCell CreateDataCell(this OcrItem ocrItem, RecognitionType type, RecognitionSource source, string fieldName = "", int fieldId = 0)
		{
			// That overload sets Region from OriginalRegion, 100 points and source Script. The
			// lines below replace Region with the scaled ocrItem.Region and the source with the
			// given one, and Points stays 100.
			RecognitionResult recognitionResult = ocrItem.ToRecognitionResult(fieldName, 100, type);
			recognitionResult.Text = ocrItem.Text;
			recognitionResult.InternalValue = null;
			recognitionResult.InternalNameOfField = null;
			recognitionResult.Page = ocrItem.Page;
			recognitionResult.Region = ocrItem.Region;
			recognitionResult.FieldId = fieldId;
			recognitionResult.RecognitionSource = source;
			recognitionResult.RecognitionType = type;
			return new LineItemDataCell(recognitionResult);
		}

		public static string GetDisplayName(this LineItemDataColumn lineItemDataColumn)
		{
			string text = "";
			// TryGet gives null when the kernel cannot resolve the loader. In that case, or when
			// FieldId is 0 or less, or when the loader returns a blank name, the column's
			// FieldName is used.
			IDisplayNameForFieldIdLoader displayNameForFieldIdLoader = valreza.AF.Common.IoC_Kernel.Kernel.Instance.TryGet<IDisplayNameForFieldIdLoader>();
			if (displayNameForFieldIdLoader != null && lineItemDataColumn.FieldId > 0)
			{
				text = displayNameForFieldIdLoader.GetDisplayName(lineItemDataColumn.FieldId, lineItemDataColumn.DataTable.TableId);
			}
			if (string.IsNullOrWhiteSpace(text))
			{
				text = lineItemDataColumn.FieldName;
			}
			return text;
		}
	}
}
