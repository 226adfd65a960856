/*
 * Builds a plain-text developer dump of a document container: a headline with archive id and first
 * file name, then fields, tables and per-page classification results. CreateDevInfo creates one
 * StringBuilder and hands it to the four static writers in turn, so the section order in the
 * output follows the call order. Each section starts with a German heading padded with '#' to 80
 * characters, and field, cell and alternative lines share one column layout.
 */
using System.Linq;
using System.Text;

namespace valreza.Workflow.Core.Util
{
    public class DocumentContainerDevInfo
    {
        /// <summary>
        /// PadRight fills each heading up to _totalWidth with this character; 'Felder: ' has 8
        /// characters, so 72 '#' follow. A heading of 80 or more characters is left as is, not cut.
        /// </summary>
        public const char paddingChar = '#';

        public const int _totalWidth = 80;

        public string CreateDevInfo(DocumentContainer documentContainer)
        {
            StringBuilder sb = new StringBuilder();

            WriteHeadline(documentContainer, sb);
            WriteFields(documentContainer, sb);
            WriteTables(documentContainer, sb);
            WriteClassification(documentContainer, sb);

            return sb.ToString();
        }

        private static void WriteHeadline(DocumentContainer documentContainer, StringBuilder sb)
        {
            sb.AppendLine("Dokument: ".PadRight(_totalWidth, paddingChar));
            sb.AppendFormat("ArchiveId: {0}", documentContainer.Header.DocumentId);
            sb.AppendLine();
            // Only the first document file is named; other files of the container do not appear.
            sb.AppendFormat("FileName: {0}", documentContainer.GetFirstDocumentFile().FileName);
            sb.AppendLine();
        }

        private static void WriteClassification(DocumentContainer documentContainer, StringBuilder sb)
        {
            sb.AppendLine("Klassifizierungsergebnisse: ".PadRight(_totalWidth, paddingChar));

            // Sorting by Page makes the output follow page order instead of the collection's
            // enumeration order.
            foreach (var documentPage in documentContainer.PageCollection.Values.OrderBy(c => c.Page))
            {
                foreach (var result in documentPage.ClassifierResults)
                {
                    sb.AppendFormat("Page: {0} Results:{1}", documentPage.Page, result);
                    sb.AppendLine();
                    // Only the first classifier result of each page is written; a page with no
                    // results adds no line.
                    break;
                }
            }
        }

        private static void WriteTables(DocumentContainer documentContainer, StringBuilder sb)
        {
            sb.AppendLine("Tabellen: ".PadRight(_totalWidth, paddingChar));

            foreach (var dt in documentContainer.LineItemData.Values)
            {
                sb.AppendFormat("Table: '{0}' / '{1}'", dt.TableName, dt.Description);
                sb.AppendLine();
                sb.AppendFormat("RecognitionSource: '{0}'", dt.RecognitionSource);
                sb.AppendLine();
                foreach (var row in dt.Rows)
                {
                    sb.AppendFormat("  Row: {0}", row.Index);
                    sb.AppendLine();
                    // Cells are sorted by the left edge of their region so a row reads left to
                    // right as on the page.
                    foreach (var cell in row.LinkedDataCells.OrderBy(x => x.Region.Left))
                    {
                        // {0,-20} pads the name to 20 characters on the right, the other widths
                        // pad on the left; longer values are not cut. A cell without a parent
                        // column is shown as 'Column'.
                        sb.AppendFormat(
                            "    FieldName: '{0,-20}' Text:'{1,20}' Value: '{2,20}' Source: '{3,10}' Validity: '{4,10}' Type of Value '{5}'",
                                                cell.ParentColumn != null ? cell.ParentColumn.ColumnName : "Column",
                                                cell.Text,
                                                cell.InternalValue,
                                                cell.RecognitionSource,
                                                cell.Validity,
                                                cell.InternalValue != null ? cell.InternalValue.GetType().Name : "null");
                        sb.AppendLine();
                    }

                    sb.AppendLine();
                }
                sb.AppendLine();
            }
        }

        private static void WriteFields(DocumentContainer documentContainer, StringBuilder sb)
        {
            sb.AppendLine("Felder: ".PadRight(_totalWidth, paddingChar));

            // Fields sort by name; among equal names the higher FieldId comes first, e.g. 5 before
            // 3, and with equal ids a doctype field (true) precedes a non-doctype one.
            var fields = documentContainer.FieldCollection.Values.OrderBy(x => x.FieldName)
                .ThenByDescending(x => x.FieldId)
                .ThenByDescending(x => x.IsDoctype); //Keine Ahnung warum, aber Ordner hat vorrang
            foreach (var field in fields)
            {
                sb.AppendFormat("  FieldName: '{0,-20}' Text:'{1,20}' Value: '{2,20}' Source: '{3,10}' Validity: '{4,10}' Type of Value '{5}'",
                                                field.FieldName,
                                                field.Text,
                                                field.InternalValue,
                                                field.RecognitionSource,
                                                field.Validity,
                                                field.InternalValue != null ? field.InternalValue.GetType().Name : "null");
                sb.AppendLine();

                // Alternatives follow their field in the same line format, only when the list is
                // non-empty.
                if (field.Alternatives != null && field.Alternatives.Any())
                {
                    sb.AppendLine("Field with Alternatives:");
                    foreach (var alternative in field.Alternatives)
                    {
                        sb.AppendFormat("  FieldName: '{0,-20}' Text:'{1,20}' Value: '{2,20}' Source: '{3,10}' Validity: '{4,10}' Type of Value '{5}'",
                                                            alternative.FieldName,
                                                            alternative.Text,
                                                            alternative.InternalValue,
                                                            alternative.RecognitionSource,
                                                            alternative.Validity,
                                                            alternative.InternalValue != null ? alternative.InternalValue.GetType().Name : "null");
                        sb.AppendLine();
                    }
                }
            }
        }
    }
}
