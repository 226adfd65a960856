/*
 * Fills the Pos and Description cells of "Invoice Line Items" rows from the OCR lines just above
 * each row, and only when SimpleDmsChecker.IsDms matches "Mibag". For each row, GetLineToParse
 * gathers the lines between the previous row's last line and the row's first line.
 * ParseDescriptionAboveRowsWithPositionText then takes the columns under the position and
 * description header labels. The description is widened to the right and downward, and a cell pair
 * is added to the row.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Recognition.LineItems;

namespace valreza.Recognition.Recognition.LineItems
{
	public class DescriptionParser
	{
		public void Parse(LineItemDataTable table, RecognitionResultSet resultSet, MultiPageResultReader reader, List<LineItemConfiguration> structureConfigurations)
		{
			// Every exception is swallowed. A failure partway through leaves the rows handled so
			// far with their new cells and reports nothing.
			try
			{
				if (table == null)
					return;

				if (resultSet == null)
					return;

				if (reader == null)
					return;

				if (table.TableName != "Invoice Line Items")
					return;

				bool mustFindDescriptionAboveRows = MustFindDescriptionAboveRows(reader);

				if (mustFindDescriptionAboveRows)
				{
					ParseDescriptionAboveRowsWithPositionText(table, resultSet, reader, structureConfigurations);
				}
			}
			catch (Exception)
			{
				//ignore
			}
		}

		private bool MustFindDescriptionAboveRows(MultiPageResultReader reader)
		{
			if (SimpleDmsChecker.IsDms("Mibag", "", reader))
			{
				return true;
			}
			return false;
		}

		private void ParseDescriptionAboveRowsWithPositionText(LineItemDataTable table, RecognitionResultSet resultSet, MultiPageResultReader reader, List<LineItemConfiguration> structureConfigurations)
		{
			// The header labels give the column x-ranges. The unit price label is optional and
			// only limits how far the description may extend.
			var posResult = resultSet.GetFirstFoundResult("Pos_Label_Position");
			var descriptionResult = resultSet.GetFirstFoundResult("Pos_Label_Description");
			var unitPriceResult = resultSet.GetFirstFoundResult("Pos_Label_UnitPrice");

			if (posResult == null || descriptionResult == null)
			{
				return;
			}

			// Without both column configurations nothing can be read, so the table is left
			// unchanged.
			LineItemConfiguration posConfig = structureConfigurations.FirstOrDefault(c => c.Fieldname == "Pos");
			LineItemConfiguration descConfig = structureConfigurations.FirstOrDefault(c => c.Fieldname == "Description");

			if (posConfig == null) return;
			if (descConfig == null) return;

			foreach (var row in table.Rows)
			{
				var linesToParse = GetLineToParse(row, reader, table, posResult);
				foreach (var l in linesToParse)
				{
					if (l == null || l.InnerItems == null || l.InnerItems.Count == 0)
					{
						continue;
					}

					var page = reader.GetPage(l.InnerItems.First().Page);
					// The search area keeps the header label's horizontal span and height but
					// starts at Y 0. A left-bordered position is tried first, then right or center
					// as a fallback.
					var posItem = l.InnerItems.GetLineItemBelow(new Rectangle(posResult.Region.X, 0, posResult.Region.Width, posResult.Region.Height), posConfig, LineItemBorderStyle.Left, new List<OcrItem>(), resultSet.Configuration);

					if (posItem == null)
					{
						posItem = l.InnerItems.GetLineItemBelow(new Rectangle(posResult.Region.X, 0, posResult.Region.Width, posResult.Region.Height), posConfig, LineItemBorderStyle.Right | LineItemBorderStyle.Center, new List<OcrItem>(), resultSet.Configuration);
					}

					var descItem = l.InnerItems.GetLineItemBelow(new Rectangle(descriptionResult.Region.X, 0, descriptionResult.Region.Width, descriptionResult.Region.Height), descConfig, LineItemBorderStyle.Left, new List<OcrItem>(), resultSet.Configuration);

					// By default the description may reach the line's right edge. With a unit
					// price label it stops 20 px past that label's left edge, for example at 520
					// when the label starts at 500.
					var descMaxX = l.Region.Right;
					if (unitPriceResult != null)
					{
						descMaxX = unitPriceResult.Region.Left + 20;
					}

					// The multi-line fill may go down to the bottom of the last gathered line, not
					// just the current one.
					var maxY = linesToParse.Last().Region.Bottom;

					if (posItem != null && descItem != null)
					{
						var description = descItem.FillSentenceRight(page, descMaxX, descConfig.AllowWideDistances)
							.FillMultiLineSentence(page, maxY, 2, descMaxX, 0, 0, descConfig.AllowWideDistances);
						row.AddDataCell("Pos", posItem.Text, posItem.Region, page: posItem.Page, added: true);
						row.AddDataCell("Description", description.Text, description.Region, page: description.Page, added: true);
						// The row takes the first line that yields both a position and a
						// description, so each row gets at most one such pair.
						break;
					}
				}
			}
		}

		private List<OcrLine> GetLineToParse(LineItemDataRow row, MultiPageResultReader ocrRersults, LineItemDataTable table, RecognitionResult posResult)
		{
			List<OcrLine> result = new List<OcrLine>();
			Dictionary<int, List<OcrLine>> linesForEachPage = new Dictionary<int, List<OcrLine>>();

			int firstLineIndex = -1;
			int firstPageIndex = -1;
			int lastPageIndex = row.Page;
			int lastLineIndex = row.FirstLine;

			var previousLineItem = table.Rows.FirstOrDefault(x => x.Index == row.Index - 1);

			if (previousLineItem != null)
			{
				firstPageIndex = previousLineItem.Page;
				firstLineIndex = previousLineItem.Lines(previousLineItem.Page).LastOrDefault();
			}
			else if (posResult != null && posResult.Page == row.Page)
			{
				firstPageIndex = posResult.Page;
				firstLineIndex = posResult.Line;
			}

			if (firstLineIndex == -1 || lastLineIndex == -1)
			{
				return result;
			}

			if (firstPageIndex == -1 || lastPageIndex == -1)
			{
				return result;
			}

			// Pages strictly between the first and the last match no branch below, so they get an
			// empty list and contribute nothing.
			for (int pi = firstPageIndex; pi <= lastPageIndex; pi++)
			{
				var page = ocrRersults.GetPage(pi);
				linesForEachPage.Add(pi, new List<OcrLine>());

				foreach (var ol in page.OcrLines)
				{
					if (firstPageIndex == lastPageIndex)
					{
						if (ol.LineIndex > firstLineIndex && ol.LineIndex < lastLineIndex)
						{
							linesForEachPage[pi].Add(ol);
						}
					}
					else if (firstPageIndex == pi)
					{
						if (ol.LineIndex > firstLineIndex)
						{
							linesForEachPage[pi].Add(ol);
						}
					}
					else if (lastPageIndex == pi)
					{
						if (ol.LineIndex < lastLineIndex)
						{
							linesForEachPage[pi].Add(ol);
						}
					}
				}
			}

			foreach (var li in linesForEachPage)
			{
				if (li.Value.Count == 0)
				{
					continue;
				}

				bool takeTheRest = false;

				// The count includes empty lists, so this branch is taken only when start and end
				// are on the same page; then all lines are used unfiltered.
				if (linesForEachPage.Count == 1)
				{
					result.AddRange(li.Value);
					continue;
				}

				// On the start page, lines are taken in order until the first line containing any
				// of the three lowercase markers. Later lines on that page are dropped.
				if (li.Key == firstPageIndex)
				{
					foreach (var ol in li.Value)
					{
						if (ol.Text.ToLower().Contains("mibag"))
						{
							break;
						}

						if (ol.Text.ToLower().Contains("geschäftsführer"))
						{
							break;
						}

						if (ol.Text.ToLower().Contains("volksban"))
						{
							break;
						}

						result.Add(ol);
					}
				}
				else if (li.Key == lastPageIndex)
				{
					// On the end page, only lines after the first one containing "seite " or "zu
					// angebot n" are taken. The marker line itself is excluded because the flag is
					// set after the add, and without a marker the page adds nothing.
					foreach (var ol in li.Value)
					{
						if (takeTheRest)
						{
							result.Add(ol);
						}

						if (ol.Text.ToLower().Contains("seite "))
							takeTheRest = true;

						if (ol.Text.ToLower().Contains("zu angebot n"))
							takeTheRest = true;
					}
				}
			}

			return result;
		}
	}
}
