/*
 * Finds the column of line-item position numbers. FindColumn runs per page that passes the auto
 * condition and collects words of one to five digits that fall vertically within the enlarged
 * header label or a fixed strip near the left edge, keeping the last such word in each OCR line.
 * Validate works on the extracted numeric combinations and tries text lengths of one to two,
 * three, four and five digits in turn, looking for an ascending run. The first run of at least two
 * items becomes the rows; otherwise the base rule decides. Validate sets ProcessedForImage, after
 * which FindColumn returns null.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.CaptureIntelligence.Services;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;

namespace valreza.Recognition.LineItems.LineItemRules
{
    [Serializable]
    public class LineItemPositionRule : LineItemRuleBase
    {
        /// <summary>
        /// Anchored at both ends, so the whole word must be one to five digits; FindColumn is the
        /// only user.
        /// </summary>
        private string posRegex = @"^\d{1,5}$";
        public LineItemPositionRule()
        {
            IsFinalizationRule = true;
            RuleType = LineItemRuleType.Vertical;
        }
        public override string ToString()
        {
            return "Vertical: Find position field";
        }
        public override LineItemRuleType RuleType
        {
            get
            {
                return base.RuleType;
            }
            set
            {
                base.RuleType = value;
            }
        }

        /// <summary>
        /// Builds a full-height strip from 4% of the image width, twice as wide as the 4%–9% span.
        /// For a width of 2480, stepWidth is 24, start 96 and end 216, giving x 96 and width 240.
        /// Integer division makes the strip empty below 100 pixels.
        /// </summary>
        private RecognitionResult CreateFakeFIeld(SinglePageResultReader reader)
        {
            int stepWidth = reader.ImageWidth / 100;
            int start = stepWidth * 4;
            int end = stepWidth * 9;

            int maxWidth = (end - start);
            RecognitionResult fakeField = new RecognitionResult(RecognitionSource.Mixed);
            fakeField.Region = new Rectangle(start, 0, maxWidth * 2, reader.ImageHeight);

            // The strip is recorded as a trace detail only in test mode with a detail trace
            // present.
            if (this.Testmode)
            {
                if (LineItemTrace.Detail != null)
                {
                    AddDetail("Created Fake Field", fakeField.Region, LineItemTrace.Detail, reader.Page);
                }
            }

            return fakeField;
        }

        /// <summary>
        /// Returns the candidate position words of all pages, or null once Validate has marked the
        /// image as processed.
        /// </summary>
        public override IEnumerable<AF.Common.PageOcr.OcrItem> FindColumn(LineItemConfiguration configuration)
        {
            if (ProcessedForImage == false)
            {

                List<OcrItem> foundItems = new List<OcrItem>();
                //// erst die Headerinfo
                foreach (SinglePageResultReader reader in this.ocrResults)
                {
                    // Pages rejected by AutoCondition add nothing to the result.
                    if (!LineItemFinder.AutoCondition(reader.Page, ParentItemName, Container, MainScriptName))
                    {
                        continue;
                    }
                    RecognitionResult baseField = null;
                    RecognitionResult fakeField = null;

                    if (this.HeaderFinder != null)
                    {
                        baseField = this.HeaderFinder.GetHeaderField("Pos_Label_Position", reader.Page);
                    }

                    fakeField = CreateFakeFIeld(reader);

                    // When no header label was found, or its text has six or more characters, this
                    // yields null and the page contributes no words. The strip is therefore only
                    // searched alongside a found label.
                    baseField = EnlargePosField(baseField);

                    IEnumerable<OcrItem> posFields = null;

                    if (baseField != null)
                    {
                        if (reader.Words != null)
                        {
                            // A word qualifies if it meets either region through IntersectVertical
                            // and its text matches posRegex.
                            posFields = reader.Words.Where(v => (v.Region.IntersectVertical(baseField.Region) || v.Region.IntersectVertical(fakeField.Region)) &&  Regex.IsMatch(v.Text, posRegex));
                        }
                    }

                    if (posFields != null)
                    {

                        // Words are grouped by OCR line, and the last of each group in the
                        // reader's word order is taken, so each line adds at most one position.
                        var groupedByRow = posFields.GroupBy(c => c.Line);
                        //// per default nehmen wir den letzten Wert als position. 
                        foreach (var posRows in groupedByRow)
                        {
                            OcrItem posField = posRows.Last();
                            foundItems.Add(posField);
                        }
                    }
                }
                return foundItems;
            }
            return null;
            
        }

        /// <summary>
        /// Keeps the label's top-left corner, doubles its width and fixes the height at 100. A
        /// label at (300, 500, 40, 20) becomes (300, 500, 80, 100).
        /// </summary>
        private RecognitionResult EnlargePosField(RecognitionResult posFIeld)
        {
            if (posFIeld != null)
            {
                if (posFIeld.Text.Length < 6)
                {
                    RecognitionResult newResult = new RecognitionResult(RecognitionSource.Mixed);
                    newResult.Region = new Rectangle(posFIeld.Region.X, posFIeld.Region.Y, posFIeld.Region.Width * 2, 100);
                    return newResult;
                }
            }
            return null;
            
        }

        private bool CheckCombinationAlignment(IEnumerable<ItemAmountCombination> combis)
        {
            return true;
        }

        /// <summary>
        /// Makes two passes over the same sequence and returns null if neither yields at least two
        /// items.
        /// </summary>
        private List<ItemAmountCombination> GetPositionCombination(IEnumerable<ItemAmountCombination> combis)
        {
            if (combis != null)
            {
                // teach step 1
                // Combi muss immer um eine Zahl ansteigen
                List<ItemAmountCombination> found = new List<ItemAmountCombination>();
                ItemAmountCombination lastCombi = null;
                foreach(ItemAmountCombination combi in combis)
                {
                    // The first pass starts a run at any value of at least one.
                    if (found.Count == 0 && combi.Value >= 1)
                    {
                        found.Add(combi);
                        lastCombi = combi;
                    }
                    else if (found.Count > 0)
                    {
                        // Only a value exactly one above the previous one extends the run. Any
                        // other value clears the run without starting a new one from that item;
                        // the next item may start it. For 1, 2, 5, 6 the run is cleared at 5,
                        // restarts at 6 and ends with one item, so this pass fails.
                        if (lastCombi.Value < combi.Value && (combi.Value - 1) == lastCombi.Value) 
                        {
                            lastCombi = combi;
                            found.Add(combi);
                        }
                        else
                        {
                            found.Clear();
                        }
                    }
                }
                if (found.Count > 1 && CheckCombinationAlignment(found))
                {
                    return found;
                }
                // Clearing lets the second pass start fresh, and lastCombi is reassigned when its
                // first item is taken.
                found.Clear();
                // teach step2
                // Combi beginnt ab 10 und steigt immer um 10 oder um 1 an
                int interval = 0;
                foreach (ItemAmountCombination combi in combis)
                {
                    if (found.Count == 0 && combi.Value >= 10)
                    {
                        found.Add(combi);
                        lastCombi = combi;
                    }
                    else if (found.Count > 0)
                    {
                        if (interval != 0)
                        {
                            // Once the step is known, non-matching values are skipped instead of
                            // ending the run. For 10, 20, 25, 30 the result is 10, 20, 30.
                            if (lastCombi.Value < combi.Value && (combi.Value - interval) == lastCombi.Value)
                            {
                                lastCombi = combi;
                                found.Add(combi);
                            }
                            else if( found.Count == 1)
                            {
                                found.Clear();
                                interval = 0;
                            }
                        }
                        else
                        {
                            // A step of 10 is checked before a step of 1. For 10, 11, 12 the step
                            // becomes 1 and the result is 10, 11, 12.
                            if (lastCombi.Value < combi.Value && (combi.Value - 10) == lastCombi.Value)
                            {
                                lastCombi = combi;
                                found.Add(combi);
                                interval = 10;
                            }
                            else if (lastCombi.Value < combi.Value && (combi.Value - 1) == lastCombi.Value)
                            {
                                interval = 1;
                                lastCombi = combi;
                                found.Add(combi);
                            }
                            else
                            {
                                // A third value that fits neither step drops the start, and the
                                // search begins again.
                                found.Clear();
                            }
                        }
                    }
                }
                if (found.Count > 1 && CheckCombinationAlignment(found))
                {
                    return found;
                }
            }
            return null;
        }

        public override RowColumnResult Validate(IEnumerable<OcrItem> items, LineItemDataRow row, SinglePageResultReader reader)
        {
            if (items != null)
            {
                if (ProcessedForImage == false)
                {
                    // Set before searching, so later calls for this image skip straight to the
                    // base rule, and FindColumn returns null.
                    ProcessedForImage = true;
                    IEnumerable<ItemAmountCombination> allCombinations = items.ExtractAmountCombinations(this.Culture);
                    if (allCombinations != null)
                    {
                        List<ItemAmountCombination> found = null;
                        // One- and two-digit texts are tried together first, then three, four and
                        // five digits alone. The first length group that forms a run wins.
                        IEnumerable<ItemAmountCombination> singleDigits = allCombinations.Where(v => Regex.IsMatch(v.Item.Text, @"^\d{1,2}$"));
                        found = GetPositionCombination(singleDigits);
                        if (found != null)
                        {
                            return CreateStructure(found);
                        }
                        singleDigits = allCombinations.Where(v => Regex.IsMatch(v.Item.Text, @"^\d{3}$"));
                        found = GetPositionCombination(singleDigits);
                        if (found != null)
                        {
                            return CreateStructure(found);
                        }
                        singleDigits = allCombinations.Where(v => Regex.IsMatch(v.Item.Text, @"^\d{4}$"));
                        found = GetPositionCombination(singleDigits);
                        if (found != null)
                        {
                            return CreateStructure(found);
                        }
                        singleDigits = allCombinations.Where(v => Regex.IsMatch(v.Item.Text, @"^\d{5}$"));
                        found = GetPositionCombination(singleDigits);
                        if (found != null)
                        {
                            return CreateStructure(found);
                        }
                    }
                }
            }
            // Reached when items is null, the image is already processed, or no length group
            // formed a run.
            return base.Validate(items, row, reader);
        }

        /// <summary>
        /// Rows follow the order of the run, with one OCR item per position.
        /// </summary>
        private RowColumnResult CreateStructure(List<ItemAmountCombination> combinations)
        {
            RowColumnResult result = new RowColumnResult();
            result.Rows = new List<OcrItem>();
            foreach (ItemAmountCombination combi in combinations)
            {
                result.Rows.Add(combi.Item);
            }
            return result;
        }
    }
}
