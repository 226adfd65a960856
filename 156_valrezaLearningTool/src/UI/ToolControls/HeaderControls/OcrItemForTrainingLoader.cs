/*
 * Finds the OCR item lying in a rectangle so it can be used for training. The given page reader is
 * tried first, then every other page of the multi-page result. For fields with value lists, the
 * fallback merges the region's single-word items into per-line and whole-region items. The found
 * item is cloned and, on request, its text is normalized either through a normalization container
 * service or by text extraction based on user modifications.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Training;
using valreza.Learning.Core.Services.Training;
using valreza.Learning.Domain.Entities.Recognition;
using Ninject;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace valreza.LearningTool.UI.ToolControls.HeaderControls
{
    public static class OcrItemForTrainingLoader
    {
        /// <summary>
        /// Returns null when nothing matches. multiPage is iterated whenever the reader misses or
        /// is null, and field is read only in the fallback.
        /// </summary>
        public static OcrItem GetOcrItem(Field field, LearningField learningField, MultiPageResultReader multiPage, SinglePageResultReader reader, Rectangle region, bool normalize = false)
        {
            OcrItem ocrItem = null;

            if (reader != null)
                ocrItem = reader.GetItemAtRectangle(region);

            if (ocrItem == null)
            {
                foreach (SinglePageResultReader page in multiPage.OcrPages)
                {
                    // The reader was already tried above.
                    if (page == reader)
                        continue;

                    ocrItem = page.GetItemAtRectangle(region);
                    if (ocrItem != null)
                        break;
                }

                if (ocrItem == null)
                {
                    if (reader != null)
                    {
                        if (field.ValueListIds.Any())
                        {
                            // Only reached when the reader exists and the field has value lists.
                            // ConnectItems sorts by width descending, so element 0 is the widest
                            // candidate.
                            OcrItem[] itemsAtRectangleEqualAllowed = reader.GetItemsAtRectangleEqualAllowed(region);
                            if (itemsAtRectangleEqualAllowed != null)
                            {
                                List<OcrItem> connectedItems = ConnectItems(field, itemsAtRectangleEqualAllowed);
                                if (connectedItems != null && connectedItems.Any())
                                {
                                    ocrItem = connectedItems.ElementAt(0);
                                }
                            }
                        }
                    }
                }
            }

            if (ocrItem != null)
            {
                // Normalization is applied to the returned clone, not to the item obtained from
                // the reader.
                OcrItem clone = ocrItem.Clone(false);
                if (normalize)
                    clone = Normalize(learningField, clone);
                return clone;
            }
            return null;
        }

        public static OcrItem Normalize(LearningField learningField, OcrItem ocrItem, int normalizationContainerId = 0)
        {
            // Text is kept and only ModifiedText changes. The same instance is returned.
            ocrItem.ModifiedText = Normalize(learningField, ocrItem.Text, normalizationContainerId);

            return ocrItem;
        }

        public static string Normalize(LearningField learningField, string recText, int normalizationContainerId = 0)
        {
            string result = recText;
            // The service runs only for non-blank text with a positive id. Blank text, or an id of
            // 0 or less, falls through to extraction when learningField is present. Otherwise the
            // text is returned unchanged.
            if (!String.IsNullOrWhiteSpace(result) && normalizationContainerId > 0)
            {
                INormalizationService normalziationService = Kernel.Instance.Get<INormalizationService>();
                result = normalziationService.ApplyNormalization(normalizationContainerId, result);
            }
            else
            {
                if (learningField != null)
                {
                    ITextExtractor textExtractor = new TextExtractorByUserModifications();
                    if (textExtractor.MustExtract(learningField))
                    {
                        result = textExtractor.ExtractText(recText, learningField);
                    }
                }
            }

            return result;
        }


        public static List<OcrItem> ConnectItems(Field field, OcrItem[] items)
        {
            // Items whose text contains a space are left out of merging, but they are still added
            // unchanged near the end.
            var itemsWithOneWord = items.Where(c => c.Text.IndexOf(" ") == -1);

            List<OcrItem> newItems = new List<OcrItem>();

            // Sorting by Left before grouping gives each line's words in left-to-right order.
            IEnumerable<IGrouping<int, OcrItem>> linesOfItems = itemsWithOneWord.OrderBy(x => x.Region.Left).GroupBy(c => c.Line);

            bool isCheckBox = false;
            if (field.ValueListIds.Any())
            {
                isCheckBox = true;
                // Without value lists, lines stay in order of first appearance by Left.
                linesOfItems = linesOfItems.OrderBy(x => x.Key);
            }

            // Collects every line into one item, with lines separated by a newline.
            OcrItem allItemsConnected = new OcrItem();
            foreach (IGrouping<int, OcrItem> linesOfItem in linesOfItems)
            {
                var firstItem = linesOfItem.OrderBy(x => x.Region.Left).First();
                DebugCTTools.WriteLine4Debug($"{linesOfItem.Key}: {firstItem}", true);

                OcrItem newItem = new OcrItem();
                newItem.Page = firstItem.Page;
                newItem.Region = firstItem.Region;

                allItemsConnected.Page = firstItem.Page;
                if (allItemsConnected.Region == Rectangle.Empty)
                    allItemsConnected.Region = firstItem.Region;

                if (linesOfItem.Any())
                {
                    // Example: lines "A B" and "C" give "A B", then the newline, then " C",
                    // because the space check sees non-empty text.
                    if (!String.IsNullOrEmpty(allItemsConnected.Text))
                        allItemsConnected.Text += Environment.NewLine;
                }

                foreach (OcrItem item in linesOfItem)
                {
                    if (!String.IsNullOrEmpty(newItem.Text)) newItem.Text += " " + item.Text; else newItem.Text = item.Text;
                    if (!String.IsNullOrEmpty(allItemsConnected.Text)) allItemsConnected.Text += " " + item.Text; else allItemsConnected.Text = item.Text;

                    newItem.Region = newItem.Region.ConnectRectangle(item.Region);
                    newItem.InnerItems.Add(item);

                    allItemsConnected.Region = allItemsConnected.Region.ConnectRectangle(item.Region);
                    allItemsConnected.InnerItems.Add(item);
                }

                // A line holding one item would duplicate that item's region, so it is skipped.
                if (items.All(c => c.Region != newItem.Region))
                {
                    newItems.Add(newItem);
                }
            }

            // The whole-region item is added only for value-list fields that span more than one
            // line.
            if (isCheckBox && allItemsConnected != null && linesOfItems.Count() > 1)
            {
                if (newItems.Count == 0)
                    newItems.Add(allItemsConnected);
                else
                    newItems.Insert(0, allItemsConnected);
            }

            // Every original item is kept as a candidate, including multi-word ones.
            foreach (OcrItem item in items)
            {
                newItems.Add(item);
            }

            // Widest first. The stable sort keeps insertion order among equal widths.
            List<OcrItem> result = newItems.OrderByDescending(c => c.Region.Width).ToList();
            return result;
        }
    }
}
