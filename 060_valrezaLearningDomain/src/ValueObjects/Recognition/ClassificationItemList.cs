/*
 * List of classification items plus their source text block, which ToString renders as a report:
 * the block, then each item's OCR texts, type and rating, then the block with every recognized
 * text removed under a final heading. The report can be sent to debug output or written to a file.
 * Two filters pick items of one type with at least a given rating; one returns all matches, and
 * the other succeeds only when exactly one item matches.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.IO;

namespace valreza.Learning.Domain.ValueObjects.Recognition
{
    public class ClassificationItemList : List<ClassificationItem>
    {
        public string OrginalTextBlock { get; set; }

        public override string ToString()
        {
            return GetContentAsString();
        }

        private string GetContentAsString()
        {
            StringBuilder builder = new StringBuilder();
            // Side effect: a null block is stored back as empty, so calling ToString changes
            // OrginalTextBlock.
            if (string.IsNullOrEmpty(OrginalTextBlock))
            {
                OrginalTextBlock = string.Empty;
            }

            string rest = OrginalTextBlock;

            builder.AppendLine("Textblock:");
            builder.AppendLine(OrginalTextBlock);
            builder.AppendLine();

            foreach (var classificationItem in this)
            {
                // Each item needs a RecognitionNormalizationItem with an OcrItem and a TypeRating,
                // or this loop throws.
                builder.AppendLine("OcrItem Text:'" + classificationItem.RecognitionNormalizationItem.OcrItem.Text + "', ModifiedText:'" +
                    classificationItem.RecognitionNormalizationItem.OcrItem.ModifiedText + "', Cleantext:'" + classificationItem.RecognitionNormalizationItem.OcrItem.CleanText + "' ");
                var tpr = classificationItem.TypeRating;
                builder.AppendLine($" - Type: {tpr.Type}");
                builder.AppendLine($" - Rating: {tpr.Rating:N}%");

                if (!string.IsNullOrWhiteSpace(classificationItem.RecognitionNormalizationItem.OcrItem.Text))
                {
                    // Removes every occurrence, in list order: with the block "A B A" and an item
                    // text "A", rest becomes " B ".
                    rest = rest.Replace(classificationItem.RecognitionNormalizationItem.OcrItem.Text, "");
                }
            }
            builder.AppendLine();

            builder.AppendLine("Nicht erkannt:");
            builder.AppendLine(rest);

            return builder.ToString();
        }

        public void DebugPrintoutClassification()
        {
            Debug.WriteLine(ToString());
        }

        public void PrintToFileoutClassification(string fullFileName)
        {
            File.WriteAllText(fullFileName, ToString());
        }

        public ClassificationItemList GetItemsWithTypeAndRatingGreaterOrEqual(ClassificationItemType type, decimal rating)
        {
            var resultList = new ClassificationItemList();
            resultList.AddRange(this.Where(c => c.TypeRating.Type == type && c.TypeRating.Rating >= rating));
            return resultList;
        }

        public bool TryGetSingleItemWithTypeAndRatingGreaterOrEqual(ClassificationItemType type, decimal rating, out ClassificationItem classificationItem)
        {
            var resultList = new ClassificationItemList();
            resultList.AddRange(this.Where(c => c.TypeRating.Type == type && c.TypeRating.Rating >= rating));

            // Two or more matches also return false with a null item, the same as no match.
            if (resultList.Count == 1)
            {
                classificationItem = resultList[0];
                return true;
            }
            else
            {
                classificationItem = null;
                return false;
            }
        }
    }
}
