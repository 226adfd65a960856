/*
 * Post-processes the recognized line-item table held in dataTable. It clears the Recognized flags
 * on result words and OCR items, normalizes unit cells for invoice line items, and fills in
 * missing quantity and unit cells from nearby OCR short groups using unitRegex. It also decides
 * from classification results and DMS checks whether a page should be searched, drops rows that
 * learning results mark as poor, and picks a sentence cell for a row from its first line.
 * RunUnitRecognition and RemoveBadRowsLearning only select rows whose Page matches the reader's
 * page, and they edit dataTable in place through AddDataCell and Rows.Remove.
 */
#region Using Directives

using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Classification;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Data.MasterData;
using valreza.Learning;
using valreza.Learning.Domain;
using valreza.Learning.Core.IServices;
using valreza.Recognition.Recognition.LineItems;
using valreza.Translation.Service;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;

#endregion Using Directives

namespace valreza.Recognition.LineItems
{
	public partial class LineItemFinder : RecognitionBase
	{
		#region Methods

		/// <summary>
		/// Clears the Recognized flag on every word in Results.PageResults and on the short groups,
		/// words and long groups of each OCR page reader, skipping any null collection, so no item
		/// stays marked as recognized.
		/// </summary>
		private void SetOcrItemsNoNotRecognized()
		{
            // clean ocr items
			foreach (var pageResult in Results.PageResults)
			{
				foreach (var word in pageResult.Value)
				{
                    word.Value.Recognized = false;
				}
			}

			if (ocrResults != null)
			{
				foreach (SinglePageResultReader reader in ocrResults)
				{
					if (reader.ShortGroups != null)
					{
						foreach (OcrItem ocrItem in reader.ShortGroups)
						{
							ocrItem.Recognized = false;
						}
					}

					if (reader.Words != null)
					{
                        foreach (OcrItem ocrItem in reader.Words)
                        {
                            ocrItem.Recognized = false;
                        }
                    }

					if (reader.LongGroups != null)
					{
                        foreach (OcrItem ocrItem in reader.LongGroups)
                        {
                            ocrItem.Recognized = false;
                        }
                    }
                }
			}
        }

		private void NormalizeUnits()
		{
			// Runs only when the item name starts with "Invoice Line Items", the keyword analyzer
			// holds a UnitsToNormalize entry and a unit column is configured.
			if (ItemName.StartsWith("Invoice Line Items") && KeywordAnalyzer != null && KeywordAnalyzer.ContainsKey("UnitsToNormalize") && !string.IsNullOrEmpty(unitColumn))
			{
				foreach (LineItemDataRow row in dataTable.Rows)
				{
					var quantityCell = row[quantityColumn];
				    // A quantity whose OCR text is one or two digits followed by m2, such as
				    // "12m2", yields a unit cell with text "m2" built from that same OCR item.
				    if (quantityCell?.LinkedOcrItem != null && Regex.IsMatch(quantityCell.LinkedOcrItem.CleanText, @"^\d{1,2}m2$"))
				    {
				        row.AddDataCell(unitColumn, quantityCell.LinkedOcrItem.CreateDataCell("m2"), true);
				    }

					var unitCell = row[unitColumn];
					if (unitCell?.LinkedOcrItem != null)
					{
						// Keeps only a trailing m2 or m3 from the OCR text, so "10m3" becomes "m3"
						// before normalization.
						if(Regex.IsMatch(unitCell.LinkedOcrItem.Text,"m(2|3)$"))
						{
							unitCell.Text = Regex.Match(unitCell.LinkedOcrItem.Text, "m(2|3)$").Value;
						}

						// Every unit cell with a linked OCR item is normalized against the
						// UnitsToNormalize entry, whether or not it was trimmed above.
						var unit = UnitNormalizer.Normalize(unitCell.Text, KeywordAnalyzer["UnitsToNormalize"]);
						unitCell.Text = unit;
					}
				}
			}
		}

		private void RunUnitRecognition(SinglePageResultReader reader)
		{
			// Skipped when learning is enabled, or when the quantity column, the unit column or
			// unitRegex is empty.
			if (!string.IsNullOrEmpty(quantityColumn) && !string.IsNullOrEmpty(unitColumn) && !StaticFunctions.useLearning && !string.IsNullOrEmpty(unitRegex))
			{
				foreach (LineItemDataRow row in dataTable.Rows)
				{
					if (row.Page == reader.Page)
					{
						// First case: the row has neither quantity nor unit, so short groups
						// inside the row's region on this page are searched.
						if (row[quantityColumn] == null && row[unitColumn] == null)
						{
							var candidates = reader.GetItemsAtRectangle(row.Region(reader.Page), AF.Common.PageOcr.WordType.ShortGroup, true);

							if (candidates != null)
							{
                                // Unit matches are taken left to right, and the widest comes first
                                // when several share a left edge.
                                var possible = candidates.Where(v => Regex.IsMatch(v.Text, unitRegex, RegexOptions.IgnoreCase)).OrderBy(v => v.Region.Left).ThenByDescending(v => v.Region.Width);
								bool found = false;

								var culture = GetCulture();
								if (possible != null)
								{
									foreach (var possibleCandidate in possible)
									{
										// The last of the short groups to the left of a unit
										// candidate is treated as the number that belongs to the
										// unit.
										var left = possibleCandidate.GetLeftWords(reader, AF.Common.PageOcr.WordType.ShortGroup, 1, 7, reader.ImageWidth, reader.ImageHeight);
										if (left != null)
										{
											var quantityOrPrice = left.Last();

											if (quantityOrPrice.Text.ConvertAmount(culture).HasValue)
											{
											    var unitPriceCell = row[unitPriceColumn];
											    // The number becomes the quantity unless its region
											    // is exactly the one already stored as the unit
											    // price; the first accepted pair ends the search.
											    if (unitPriceCell == null || unitPriceCell.Region != quantityOrPrice.Region)
											    {
											        row.AddDataCell(quantityColumn, quantityOrPrice.CreateDataCell(), false);
											        row.AddDataCell(unitColumn, possibleCandidate.CreateDataCell(), false);
											        found = true;
											        break;
											    }
											}
										}
									}
								}

								if (!found)
								{
                                    // Fallback when no left neighbour qualified: groups that
                                    // contain a unitRegexWithoutStartStop match anywhere, matched
                                    // case-sensitively here.
                                    possible = candidates.Where(v => Regex.IsMatch(v.Text, unitRegexWithoutStartStop)).OrderBy(v => v.Region.Left).ThenByDescending(v => v.Region.Width);
									if (possible != null)
									{
                                        // try to find value in unit candidate
										foreach (var possibleCandidate in possible)
										{
											var unitText = possibleCandidate.Text;

                                            // Splits one group in two: the matched part is the
                                            // unit, and the remainder is parsed as the quantity.
                                            // If the pattern matches "Stk", then "5Stk" gives unit
                                            // "Stk" and quantity text "5".
                                            var quantityString = Regex.Match(possibleCandidate.Text, unitRegexWithoutStartStop).Value;
                                            var unitOrQuantity = Regex.Replace(unitText, unitRegexWithoutStartStop, "");

											if (!string.IsNullOrEmpty(quantityString) && !string.IsNullOrEmpty(unitOrQuantity))
											{
												var quantityNumber = unitOrQuantity.ConvertAmount(culture);

												if (quantityNumber != null)
												{
													// Both cells link to the same OCR item, and the
													// first candidate whose remainder parses as an
													// amount wins.
													row.AddDataCell(quantityColumn, possibleCandidate.CreateDataCell(quantityNumber.ToString()), false);
                                                    row.AddDataCell(unitColumn, possibleCandidate.CreateDataCell(quantityString), false);
													break;
												}
											}
										}
									}
								}
							}
						}
						else if (row[unitColumn] == null && row[quantityColumn] != null)
						{
						    // Second case: a quantity exists but no unit.
						    var quantityCell = row[quantityColumn];
						    var quantityOcrItem = quantityCell.LinkedOcrItem;
						    if (quantityOcrItem != null)
						    {
						        bool added = false;

						        // First looks for a unit embedded in the quantity's own OCR text,
						        // matched case-insensitively.
						        if (!string.IsNullOrEmpty(unitRegexWithoutStartStop) && Regex.IsMatch(quantityOcrItem.Text, unitRegexWithoutStartStop, RegexOptions.IgnoreCase))
						        {
						            var unitString = Regex.Match(quantityOcrItem.Text, unitRegexWithoutStartStop, RegexOptions.IgnoreCase).Value;
						            if (!string.IsNullOrEmpty(unitString))
						            {
						                row.AddDataCell(unitColumn, quantityOcrItem.CreateDataCell(unitString), false);
						                added = true;
						            }
						        }

						        if (!added)
						        {
						            var right = quantityOcrItem.GetRightWords(reader, WordType.ShortGroup, 10);
						            if (right != null && right.Any())
						            {
						                // Otherwise only the groups to the right that share the
						                // smallest left edge are kept, and the first of them
						                // matching unitRegex becomes the unit.
						                var possible = right.OrderBy(c => c.Region.Left).ThenByDescending(c => c.Region.Width).GroupBy(x => x.Region.Left).First();

						                foreach (var possibleItem in possible)
						                {
						                    if (Regex.IsMatch(possibleItem.Text, unitRegex, RegexOptions.IgnoreCase))
						                    {
						                        row.AddDataCell(unitColumn, possibleItem.CreateDataCell(), false);
						                        break;
						                    }
						                }
						            }
						        }
						    }
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns false when the page should not be searched for line items and true otherwise;
		/// the checks run in order and the first decisive one returns.
		/// </summary>
		private bool RunValidPageForDmsCheck(SinglePageResultReader reader)
		{
			// Classifier labels are checked only for the exact item name "Invoice Line Items". If
			// the page's first classifier result equals any of the three labels, the page is
			// rejected.
			if (ClassificationResult != null && ClassificationResult.PageResults != null && ItemName == "Invoice Line Items")
			{
				var pageResult = ClassificationResult.PageResults.FirstOrDefault(c => c.Page == reader.Page);
			    if (pageResult != null)
			    {
			        if (pageResult.ClassifierResults.FirstOrDefault() == "Mietwagen-Rechnung")
			        {
			            return false;
			        }

			        if (pageResult.ClassifierResults.FirstOrDefault() == "Anwalts-Rechnung")
			        {
			            return false;
			        }

			        if (pageResult.ClassifierResults.FirstOrDefault() == "Kostenvoranschlag")
			        {
			            return false;
			        }
			    }
			}

            if (SimpleDmsChecker.IsAnlageZurkalkulation(reader))
			{
				return false;
			}

			var isKontrollBlaDms = false;
			// A control-sheet page is rejected unless the checker reports it as the DMS variant
			// through the out flag.
			if (SimpleDmsChecker.IsKontrollBlatt(reader, out isKontrollBlaDms))
			{
				// its a valid kontrollblatt nothing to do
				if (!isKontrollBlaDms)
				{
					return false;
				}
			}

			if (SimpleDmsChecker.IsDms("Sprint_Seite1", OcrFile, OcrResults, reader.Page))
			{
				return false;
			}

			// This profile accepts the page for "Invoice Line Items" and rejects it for any other
			// item, and it is checked before the document-wide check below.
			if (SimpleDmsChecker.IsDms("ATU_Auftragsbestätigung", OcrFile, OcrResults, reader.Page) && ItemName == "Invoice Line Items")
			{
				return true;
			}
			else if (SimpleDmsChecker.IsDms("ATU_Auftragsbestätigung", OcrFile, OcrResults, reader.Page))
			{
				return false;
			}
            
			// Document-wide check with page -1: a page after the page of the last valid Gross
			// result found is rejected. With Gross valid on page 2, page 3 returns false and page
			// 2 passes.
			if (SimpleDmsChecker.IsDms("ATU", OcrFile, OcrResults, -1))
			{
				int pageWithGross = -1;
				foreach (var pageResult in Results.PageResults)
				{
					if (pageResult.Value.ContainsKey("Gross") && pageResult.Value["Gross"].Valid)
					{
						pageWithGross = pageResult.Value["Gross"].Page;
					}
				}

				if (pageWithGross > -1 && reader.Page > pageWithGross)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Works only with learning enabled. Columns are first checked against the main structure,
		/// and then rows on this page that lack the article column are judged from the bottom up
		/// and removed if bad.
		/// </summary>
		private void RemoveBadRowsLearning(SinglePageResultReader reader)
		{
			if (StaticFunctions.useLearning)
			{
				List<LineItemDataRow> deleteRows= new List<LineItemDataRow>();
				if (mainStructure != null && mainStructure.maxRightConfiguration != null)
				{
					columnCorrector.CheckNonFittingRows(dataTable, mainStructure.maxRightConfiguration, reader.Page, reader);
				}

				var lineConfig = lineItemConfiguration.FirstOrDefault(c => c.Fieldname == "Description");

				if (mainStructure != null && mainStructure.articleColumn != null)
				{
					columnCorrector.CheckNonFittingRows(dataTable, mainStructure.StructureConfigurations.FirstOrDefault(x => x.Fieldname == mainStructure.articleColumn), reader.Page, reader);
				    var articleColumn = dataTable.Columns[mainStructure.articleColumn];
					if (articleColumn != null && articleColumn.LinkedDataCells.Count > 0)
					{
                        // Descending Index starts the walk at the lowest row on the page.
                        var possibleRowsToRemove = dataTable.Rows.Where(v => v.Page == reader.Page && !v.ContainsColumn(mainStructure.articleColumn)).OrderByDescending(v => v.Index);

						// row under table found
						if (possibleRowsToRemove.Any())
						{
                            var otherRows = dataTable.Rows.Where(v => v.ContainsColumn(mainStructure.articleColumn));
                            int removeRowUnderIndex = -1;

							foreach (var word in possibleRowsToRemove)
							{
							    var descriptionCell = word["Description"];
							    // A description that matches the configured format regexes gets
							    // its learning cell marked as regex-matched before the row is
							    // judged.
							    if (descriptionCell != null && word.LearningRowResult != null && !word.LearningRowResult.AllRegexesMatched 
								    && word.LearningRowResult.LearningCellResults["Description"] != null && lineConfig != null && lineConfig.FormatRegexes != null)
								{
									if (descriptionCell.Text.IsMatch(lineConfig.FormatRegexes, RegexOptions.None))
									{
										word.LearningRowResult.LearningCellResults["Description"].RegexMatched = true;
									}
								}

								if (word.LearningRowResult == null || !word.LearningRowResult.AllRegexesMatched)
								{
                                     var columnNames = word.LinkedDataCells.Select(c => c.ArrayName).ToList();
									columnNames.Add(mainStructure.articleColumn);
			
									// if its the last row on the page it will cause a problems
									if (!dataTable.IsLastRowOnPage(word))
									{
										if (word.Index != removeRowUnderIndex - 1)
										{
											break;
										}
									}
									
									// A row elsewhere holding just these columns plus the article
									// column counts as a known good pattern. The bad row is
									// removed only when no such row exists and its learning result
									// is missing or fails IsGoodResult(50, 50).
									var hasNoneBadRow = otherRows.FirstOrDefault(c => c.JustContainsColumnnames(columnNames));

									// fine sorround bad row not found
									if (hasNoneBadRow == null || hasNoneBadRow.Count() == 0)
									{
                                        if(word.LearningRowResult == null || !word.LearningRowResult.IsGoodResult(50, 50)){
										    removeRowUnderIndex = word.Index;
										    deleteRows.Add(word);
									    }
                                    }
								}
							}
						}
					}
				}

				System.Diagnostics.Debug.WriteLine("Nächstes Dokument!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                
				// Rows are removed after the walk, so dataTable.Rows is not changed while the
				// queries above enumerate it.
				foreach (var deleteRow in deleteRows.Distinct())
				{
                    System.Diagnostics.Debug.WriteLine(deleteRow.ToString());
					dataTable.Rows.Remove(deleteRow);
				}

				// In test mode a snapshot of the table after removal is added as a detail.
				if (Testmode)
				{
					AddDetail("Table after removing bad learning rows", detail, dataTable, reader.Page, reader);
				}
			}
		}

		/// <summary>
		/// Chooses one OCR group on the row's topmost line, its smallest cell Line, as the row's
		/// sentence cell. Three rules are tried in order, and the first rule with a candidate adds
		/// the cell.
		/// </summary>
		private void FindWidestSentence(LineItemDataRow row, SinglePageResultReader reader)
		{
		    var minLine = row.Min(c => c.Line);
			var lineResult = reader.GetWordsGroupsAtLine(minLine, true);
			if (lineResult != null)
			{
				// Rule one: the longest word group holding a run of 7 to 30 letters, umlauts
				// included and case ignored, that does not match the unit pattern.
				var possible = lineResult.Where(v => Regex.IsMatch(v.Text, "[A-ZÜÖÄ]{7,30}", RegexOptions.IgnoreCase) && !Regex.IsMatch(v.Text,StaticVariables.unitRegex,RegexOptions.IgnoreCase)).OrderByDescending(v => v.Text.Length);

				if (possible.Any())
				{
					var sentenceCell = possible.ElementAt(0).CreateDataCell(RecognitionType.Sentence, RecognitionSource.CaptureThis);
					row.AddDataCell(this.sentenceColumn, sentenceCell, true);
					return;
				}
			}

            var shortGroupsAtLine = reader.GetShortGroupsAtLine(minLine, true);
            if (shortGroupsAtLine != null)
            {
                // Rule two: the longest short group made only of 5 to 50 letters that does not
                // match the unit pattern.
                var possible = shortGroupsAtLine.Where(v => Regex.IsMatch(v.Text, "^[A-ZÜÖÄ]{5,50}$", RegexOptions.IgnoreCase) && !Regex.IsMatch(v.Text, StaticVariables.unitRegex, RegexOptions.IgnoreCase)).OrderByDescending(v => v.Text.Length);
                if (possible.Any())
                {
                    var sentenceCell = possible.ElementAt(0).CreateDataCell(RecognitionType.Sentence, RecognitionSource.CaptureThis);
                    row.AddDataCell(this.sentenceColumn, sentenceCell, true);
                    return;
                }
                else
                {
                    // Rule three: short groups accepted by IsSentence, ranked by how far their
                    // horizontal centre lies from the page middle. The later OrderBy replaces the
                    // length order, which then only breaks ties; with width 2000, a group centred
                    // at 1100 beats one at 600.
                    possible = shortGroupsAtLine.Where(v => v.Text.IsSentence()).OrderByDescending(v => v.Text.Length);

                    var middle = reader.ImageWidth / 2;
                    possible = possible.OrderBy(c => Math.Abs(c.Region.GetHorizontalCenterPosition() - middle));
                    
                    if (possible.Any())
                    {
                        var sentenceCell = possible.ElementAt(0).CreateDataCell(RecognitionType.Sentence, RecognitionSource.CaptureThis);
                        row.AddDataCell(this.sentenceColumn, sentenceCell, true);
                    }
                }
            }
		}

		#endregion Methods
	}
}
