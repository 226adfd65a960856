/*
 * Builds one line-item row by mapping configured field names to OCR items on a page. Assigning
 * HeaderFinder reads header data for the current Page and hands it to the row rules, so Page and
 * RowRules must be set before it. FindRowByHeaders first asks the row rules for a match, then
 * fills the missing fields either from the header structure or by searching each configuration's
 * column below its linked header. It accepts the row only if enough fields were found. The fields
 * foundItems, otherBottom and lastRowBottom hold per-call state shared by the search helpers and
 * AddItem, and RowFinderResult returns the success flag with the field-to-item map.
 */
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Recognition.Configuration;
using valreza.Recognition.LineItems.LineItemRules;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace valreza.Recognition.LineItems
{
	[Serializable]
	internal class RowFinder : RecognitionObjectBase
	{
		private LineItemHeaderFinder headerFinder ;
		private LineItemConfiguration[] lineItemConfiguration;
		private ILineItemRule[] columnRules;
		private ILineItemRule[] rowRules;

		private LineItemStructure structure;

		/// <summary>
		/// Starts at 1, is replaced by the header finder's line count for the page, and drops to 0
		/// when the finder is cleared.
		/// </summary>
		int headercount = 1;
		/// <summary>
		/// Header results from GetRelativeHeaders; the multi-line search reads related short groups
		/// through this map, and it is null while no header finder is set.
		/// </summary>
		Dictionary<int, RecognitionResult[]> headerFields = null;
		public LineItemHeaderFinder HeaderFinder
		{
			get
			{
				return headerFinder;
			}
			// Every value here is computed from Page, so Page must already be set. Rules added to
			// RowRules after this setter has run do not receive the finder or header fields.
			set
			{
				headerFinder = value;
				if (value != null)
				{
					headercount = value.LineCount(Page);
					headerFields = value.GetRelativeHeaders(Page);
					value.InitializeHeaderStructure(Page);
					// Only a non-null finder replaces headerStructure; clearing the finder leaves
					// the previous structure in place.
					headerStructure = value.HeaderStructure;
				}
				else
				{
					headerFields = null;
					headercount = 0;
				}
				if (rowRules != null)
				{
					foreach (var r in rowRules)
					{
						r.HeaderFinder = value;
						r.HeaderFields = headerFields;
					}
				}
			}
		}
		public LineItemConfiguration[] LineItemConfiguration
		{
			get
			{
				return lineItemConfiguration;
			}
			set
			{
				lineItemConfiguration = value;
			}
		}
		public ILineItemRule[] ColumnRules
		{
			get
			{
				return columnRules;
			}
			set
			{
				columnRules = value;
			}
		}
		public ILineItemRule[] RowRules
		{
			get
			{
				return rowRules;
			}
			set
			{
				rowRules = value;
			}
		}
		public LineItemStructure Structure
		{
			get
			{
				return structure;
			}
			set
			{
				structure = value;
			}
		}

		public RowFinderResult FindRow(Rectangle region)
		{
			RowFinderResult result = new RowFinderResult();
			return result;
		}
		/// <summary>
		/// Resets lastRowBottom to 0 and checks the rules without an existing row to extend.
		/// </summary>
		public RowFinderResult FindRowByHorizontalRule(IEnumerable<OcrItem> items, IEnumerable<OcrItem> shortGroups, SinglePageResultReader reader)
		{
			lastRowBottom = 0;
			return FindRowByHorizontalRule(items, shortGroups, reader, null);
		}
		/// <summary>
		/// Rules are tried in array order and the first non-null Validate result wins. Its rule
		/// type is recorded on the result, and Succeed is true only when that rule is a
		/// finalization rule. Returns null when there is no configuration, no rules, or no match.
		/// </summary>
		private RowFinderResult FindRowByHorizontalRule(IEnumerable<OcrItem> items, IEnumerable<OcrItem> shortGroups, SinglePageResultReader reader, LineItemDataRow row)
		{
			RowFinderResult result = null;
			if (lineItemConfiguration != null)
			{
				if (rowRules != null)
				{
					foreach (var r in rowRules)
					{
						var rowResult = r.Validate(items, row, reader);
						if (rowResult != null)
						{
							result = new RowFinderResult();
							result.RowColumnResult = rowResult;
							rowResult.Rules.Add(r.GetType());
							result.Succeed = r.IsFinalizationRule;
							break;
						}
					}
				}
			}
			return result;
		}

		public RowFinderResult FindRowByHeaders(IEnumerable<OcrItem> items, IEnumerable<OcrItem> shortGroups, SinglePageResultReader reader, int minColumns, int lastFoundRowBottom, bool multiLineRecognition, ScriptConfiguration config)
		{
			// Passes the same items and short groups as the price inputs, with no existing row.
			return FindRowByHeaders(items, shortGroups, items, shortGroups, reader, null, minColumns, lastFoundRowBottom, multiLineRecognition, config);
		}

		private LineItemStructure headerStructure;
		public LineItemStructure HeaderStructure
		{
			get
			{
				return headerStructure;
			}
			set
			{
				headerStructure = value;
			}
		}
		public RowFinderResult FindRowByHeaders(IEnumerable<OcrItem> items, IEnumerable<OcrItem> shortGroups, IEnumerable<OcrItem> priceItems, IEnumerable<OcrItem> priceShortGroups, SinglePageResultReader reader, LineItemDataRow existingRow, int minColumns, int lastRowBottomI, bool multiLineRecognition, ScriptConfiguration config)
		{
			// Resets per-call state: lastRowBottom comes from the caller, and otherBottom starts
			// at 0 so the first structure search has no previous column bottom.
			lastRowBottom = lastRowBottomI;
			otherBottom = 0;
			// Empty input returns null before the rules run.
			if (items == null || !items.Any())
				return null;
			RowFinderResult result, insertResult;
			// Fresh for each call and passed to every search, so each search can see which items
			// this row has already taken.
			foundItems = new List<OcrItem>();

			result = null;
			insertResult = null;
			Dictionary<string, OcrItem> foundColumns = null;
			if (lineItemConfiguration != null)
			{
				// When a rule matches, its own column dictionary is filled further and written
				// back at the end. The rule's columns therefore take priority, because AddItem
				// never replaces a key or accepts an overlapping region.
				insertResult = FindRowByHorizontalRule(priceItems, priceShortGroups, reader, existingRow);
				if (insertResult != null)
				{
					foundColumns = insertResult.RowColumnResult.Columns;
				}
				else
				{
					foundColumns = new Dictionary<string, OcrItem>();
				}
				
				var line = items.ElementAt(0).Line;
				// The row's top is the smallest top of all items. The line number comes from the
				// first item only.
				var top = items.Min(c => c.Region.Top);
				var ocrLine = reader.GetLine(line);
				// LineItemTrace.old selects the search strategy: the header-structure path below,
				// or the per-configuration column search in the else branch.
				if (!LineItemTrace.old)
				{
					if (headerStructure != null && headerFinder != null)
					{
						foreach (var c in HeaderStructure.StructureConfigurations)
						{
							// Borders are copied from the linked configuration before each
							// FindItem, so the structure entry always searches with the linked
							// configuration's current header borders.
							c.HeaderBorders = c.LinkedConfig.HeaderBorders;
							c.LeftHeaderBorders = c.LinkedConfig.LeftHeaderBorders;

							if (!foundColumns.ContainsKey(c.Fieldname))
							{
								if (Testmode)
								{
									if (LineItemTrace.Detail != null)
									{
										LineItemTrace.LastBase = this;
										LineItemTrace.Detail3 = AddDetail("Prüfe struktur für " +c.Fieldname, LineItemTrace.Detail2, reader.Page);
									}
								}
								// otherBottom is the bottom of the item AddItem accepted most
								// recently in this call, so each structure column sees where the
								// previous column ended.
								var item = c.FindItem(reader, top, foundItems, ocrLine, true, otherBottom, config);
								if (item != null)
								{
									AddItem(item, foundColumns, c.Fieldname);
								}
							}

						}
					}


				}
				else
				{
					foreach (var c in lineItemConfiguration)
					{
						// Fields already filled by the matching rule are not searched again.
						if (insertResult == null || !insertResult.ContainsColumn(c.Fieldname))
						{
							if (Testmode)
							{
								if (LineItemTrace.Detail != null)
								{
									LineItemTrace.LastBase = this;
									LineItemTrace.Detail3 = AddDetail("Prüfe " + c.Fieldname, LineItemTrace.Detail2, reader.Page);
								}
							}

							FindColumn(shortGroups, c, foundColumns, reader, config);
						}
					}
					if (multiLineRecognition)
					{
						// The multi-line retry runs only when at least one column was already
						// found. It looks for the missing fields among short groups that the
						// header fields relate to this line.
						if (foundColumns.Any())
						{
							foreach (var c in lineItemConfiguration)
							{
								if (!foundColumns.ContainsKey(c.Fieldname))
								{
									if (insertResult == null || !insertResult.ContainsColumn(c.Fieldname))
									{
										IEnumerable<OcrItem> tempShortGroups = null;
										if (multiLineRecognition)
											tempShortGroups = headerFields.GetRelatedItems(c, reader, WordType.ShortGroup, line);
										if (tempShortGroups != null)
										{
											FindColumn(tempShortGroups, c, foundColumns, reader, config);
										}
									}
								}
							}
						}
					}

					foreach (var c in lineItemConfiguration)
					{
						// Runs for every configuration. FindColumnNotOnLine returns at once for
						// fields already found, or when nothing has been found yet.
						FindColumnNotOnLine(c, foundColumns, reader, config);
					}
				}
			}
			// Example: with minColumns 3 and two fields found, the row is rejected. With
			// minColumns 2 and two fields, it passes both tests. With minColumns 0 and two fields,
			// it passes only if an existing row is being extended or IsNebenkosten holds;
			// otherwise the result is null.
			if (foundColumns != null && (minColumns == 0 || foundColumns.Count >= minColumns))
			{
				if (foundColumns != null && ((foundColumns.Count > 2 || minColumns > 0 || existingRow != null && foundColumns.Count > 0) || IsNebenkosten(foundColumns)))
				{
					if (insertResult == null)
					{
						insertResult = new RowFinderResult();
						insertResult.RowColumnResult = new RowColumnResult();
					}
					if (insertResult.RowColumnResult == null)
					{
						insertResult.RowColumnResult = new RowColumnResult();
					}
					// Success is set here even when the matching rule was not a finalization rule.
					insertResult.Succeed = true;
					insertResult.RowColumnResult.Columns = foundColumns;
				}
				else
				{
					insertResult = null;
				}
			}
			else
			{
				insertResult = null;
			}
			return insertResult;
		}
		private bool IsNebenkosten(Dictionary<string, OcrItem> foundColumns)
		{
			// True only for exactly the two keys "EUR" and "Benennung" while ItemName is
			// "Nebenkosten".
			if (foundColumns.Count == 2 &&
				foundColumns.ContainsKey("EUR") &&
				foundColumns.ContainsKey("Benennung"))
			{
				if (ItemName == "Nebenkosten")
					return true;
			}
			return false;
		}
		public static bool IsTextBased { get; set; }
		public string ItemName { get; set; }
		private List<OcrItem> foundItems = null;
		/// <summary>
		/// Updated by AddItem to the bottom of the most recently accepted item.
		/// </summary>
		private int otherBottom = 0;
		/// <summary>
		/// Candidates taken from reader.ShortGroups must have a bottom greater than this value,
		/// which keeps the search below the previous row.
		/// </summary>
		private int lastRowBottom = 0;

		/// <summary>
		/// Searches the page's short groups to the right of the last found column for the missing
		/// field. A candidate must line up with that column by bottom or top, or intersect it
		/// horizontally. The tolerance is half the column's height, for example 10 for an item 20
		/// high.
		/// </summary>
		private void FindColumnNotOnLine(LineItemConfiguration lineItemConfig, Dictionary<string, OcrItem> foundColumns, SinglePageResultReader reader, ScriptConfiguration config)
		{


			// With no linked header or no header finder there is nothing to anchor the search, so
			// nothing is added.
			if (String.IsNullOrEmpty(lineItemConfig.LinkedHeader) || headerFinder == null)
			{

			}
			else
			{
				if (foundColumns.ContainsKey(lineItemConfig.Fieldname) || foundColumns.Count == 0)
				{
					return;
				}
				var lastResult = headerFinder.GetHeaderField(lineItemConfig.LinkedHeader, Page);
				OcrItem item = null;
				if (lastResult != null)
				{

					var region = foundColumns.Last().Value.Region;
					var verserror = region.Height / 2;
					var items = reader.ShortGroups.Where(c => c.Region.Bottom > lastRowBottom
						&& c.Region.Left > region.Right
						&& ((c.Region.Bottom.IsSimilar(region.Bottom, verserror) || (c.Region.Top.IsSimilar(region.Top, verserror))) || c.Region.IntersectHorizontal(region)));

					if (items != null)
					{
						// Three passes follow, using Right|Left, then Center, then NoBorder
						// alignment under the header region. AddItem ignores later finds once the
						// field is filled, so the first pass that matches decides. The first two
						// passes use the Configuration property and the last uses the config
						// argument.
						item = items.GetLineItemBelow(lastResult.Region, lineItemConfig, LineItemBorderStyle.Right | LineItemBorderStyle.Left, foundItems, Configuration);
						if (item != null)
						{
							AddItem(item, foundColumns, lineItemConfig.Fieldname);
						}
					}

					if (items != null)
					{
						item = items.GetLineItemBelow(lastResult.Region, lineItemConfig, LineItemBorderStyle.Center, foundItems, Configuration);
						if (item != null)
						{
							AddItem(item, foundColumns, lineItemConfig.Fieldname);
						}
					}
					
					if (items != null)
					{
						item = items.GetLineItemBelow(lastResult.Region, lineItemConfig, LineItemBorderStyle.NoBorder, foundItems, config);
						if (item != null)
						{
							AddItem(item, foundColumns, lineItemConfig.Fieldname);
						}
					}
				}
			}
		}
		/// <summary>
		/// For each of three border styles (Right|Left, Center, NoBorder), searches the given items
		/// under the linked header first. Only if that finds nothing does it fall back to
		/// tempItems: short groups to the right of the last given item, lined up by top or bottom,
		/// and below lastRowBottom. The first accepted item keeps the field, because AddItem
		/// ignores later ones.
		/// </summary>
		private void FindColumn(IEnumerable<OcrItem> items, LineItemConfiguration lineItemConfig, Dictionary<string, OcrItem> foundColumns, SinglePageResultReader reader, ScriptConfiguration config)
		{
			if (String.IsNullOrEmpty(lineItemConfig.LinkedHeader) || headerFinder == null)
			{
			}
			else
			{
				var lastResult = headerFinder.GetHeaderField(lineItemConfig.LinkedHeader, Page);
				// An empty item set would have no last region to measure against, so it is
				// skipped.
				if (lastResult != null && items.Count() > 0)
				{
					var region = items.Last().Region;
					var verserror = region.Height / 2;
					var tempItems = reader.ShortGroups.Where(c => c.Region.Bottom > lastRowBottom
						&& c.Region.Left > region.Right
						&& ((c.Region.Bottom.IsSimilar(region.Bottom, verserror) || (c.Region.Top.IsSimilar(region.Top, verserror)))
					)
					);
					// Trace details are written only while a previous trace base exists, is in
					// test mode, and has a detail node.
					if (LineItemTrace.LastBase != null)
					{
						if (LineItemTrace.LastBase.Testmode)
						{
							if (LineItemTrace.Detail != null)
							{
								LineItemTrace.LastBase.AddDetail("Prüfe Items", items.ToArray(), LineItemTrace.Detail3, reader.Page);
								LineItemTrace.LastBase.AddDetail("Prüfe TempItems", tempItems.ToArray(), LineItemTrace.Detail3, reader.Page);
							}
						}
					}
					var item = items.GetLineItemBelow(lastResult.Region, lineItemConfig, LineItemBorderStyle.Right | LineItemBorderStyle.Left, foundItems, config);
					if (item != null)
					{
						if (LineItemTrace.LastBase != null)
						{
							if (LineItemTrace.LastBase.Testmode)
							{
								if (LineItemTrace.Detail != null)
								{
									LineItemTrace.LastBase.AddDetail("Gefunden (Right/Left on line) Item " + item.Text, item.Region, LineItemTrace.Detail3, reader.Page);
								}
							}
						}
						AddItem(item, foundColumns, lineItemConfig.Fieldname);
					}
					else
					{
						if (tempItems != null)
						{
							item = tempItems.GetLineItemBelow(lastResult.Region, lineItemConfig, LineItemBorderStyle.Right | LineItemBorderStyle.Left, foundItems, config);
							if (item != null)
							{
								if (LineItemTrace.LastBase != null)
								{
									if (LineItemTrace.LastBase.Testmode)
									{
										if (LineItemTrace.Detail != null)
										{
											LineItemTrace.LastBase.AddDetail("Gefunden (Right/Left) Item " + item.Text, item.Region, LineItemTrace.Detail3, reader.Page);
										}
									}
								}
								AddItem(item, foundColumns, lineItemConfig.Fieldname);
							}
						}
					}
					item = items.GetLineItemBelow(lastResult.Region, lineItemConfig, LineItemBorderStyle.Center, foundItems, config);
					if (item != null)
					{
						if (LineItemTrace.LastBase != null)
						{
							if (LineItemTrace.LastBase.Testmode)
							{
								if (LineItemTrace.Detail != null)
								{
									LineItemTrace.LastBase.AddDetail("Gefunden (Center on line) Item " + item.Text, item.Region, LineItemTrace.Detail3, reader.Page);
								}
							}
						}
						AddItem(item, foundColumns, lineItemConfig.Fieldname);
					}
					else
					{
						if (tempItems != null)
						{
							item = tempItems.GetLineItemBelow(lastResult.Region, lineItemConfig, LineItemBorderStyle.Center, foundItems, config);
							if (item != null)
							{
								if (LineItemTrace.LastBase != null)
								{
									if (LineItemTrace.LastBase.Testmode)
									{
										if (LineItemTrace.Detail != null)
										{
											LineItemTrace.LastBase.AddDetail("Gefunden (Center) Item " + item.Text, item.Region, LineItemTrace.Detail3, reader.Page);
										}
									}
								}
								AddItem(item, foundColumns, lineItemConfig.Fieldname);
							}
						}
					}
					item = items.GetLineItemBelow(lastResult.Region, lineItemConfig, LineItemBorderStyle.NoBorder, foundItems, config);
					if (item != null)
					{
						if (LineItemTrace.LastBase != null)
						{
							if (LineItemTrace.LastBase.Testmode)
							{
								if (LineItemTrace.Detail != null)
								{
									LineItemTrace.LastBase.AddDetail("Gefunden (NoBorder line) Item " + item.Text, item.Region, LineItemTrace.Detail3, reader.Page);
								}
							}
						}
						AddItem(item, foundColumns, lineItemConfig.Fieldname);
					}
					else
					{
						if (tempItems != null)
						{
							item = tempItems.GetLineItemBelow( lastResult.Region, lineItemConfig, LineItemBorderStyle.NoBorder, foundItems, config);
							if (item != null)
							{
								if (LineItemTrace.LastBase != null)
								{
									if (LineItemTrace.LastBase.Testmode)
									{
										if (LineItemTrace.Detail != null)
										{
											LineItemTrace.LastBase.AddDetail("Gefunden (NoBorder) Item " + item.Text, item.Region, LineItemTrace.Detail3, reader.Page);
										}
									}
								}
								AddItem(item, foundColumns, lineItemConfig.Fieldname);
							}
						}
					}


				}
			}
		}
		/// <summary>
		/// foundItems is created by FindRowByHeaders before any helper runs. An item is rejected if
		/// its region intersects any item already found for this row, or if the field is already
		/// filled, so the first assignment always stands.
		/// </summary>
		private void AddItem(OcrItem item, Dictionary<string, OcrItem> foundColumns, string fieldName)
		{
			if (item != null && foundColumns.Values.Where(c => c.Region.IntersectsWith(item.Region)).Count() == 0)
			{
				if (!foundColumns.ContainsKey(fieldName))
				{
					otherBottom = item.Region.Bottom;
					foundColumns.Add(fieldName, item);
					foundItems.Add(item);
				}
			}
		}
	}

	/// <summary>
	/// Carries whether the row was accepted and the field-to-item map behind it.
	/// </summary>
	internal class RowFinderResult
	{
		private bool succeed;
		private RowColumnResult rowColumnResult;

		public bool Succeed
		{
			get { return succeed; }
			set { succeed = value; }
		}

		public RowColumnResult RowColumnResult
		{
			get
			{
				return rowColumnResult;
			}
			set
			{
				rowColumnResult = value;
			}
		}
		/// <summary>
		/// Returns false rather than failing when no column result is set.
		/// </summary>
		public bool ContainsColumn(string columnName)
		{
			if (rowColumnResult == null)
				return false;
			return rowColumnResult.ContainsColumn(columnName);
		}
	}
}
