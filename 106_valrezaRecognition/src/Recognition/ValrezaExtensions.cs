/*
 * Adds read-only helpers on recognition documents and line-item tables. They look up a field's
 * text across header, free-form and page results, dump fields and tables as text, and convert
 * documents to and from Base64 through BinaryFormatter. They also count total, safe and plausible
 * fields; these counts treat a null document or table as zero and can leave line items out, adding
 * header fields and line-item cells counted separately.
 */
using System;
using System.Text;
using valreza.AF.Common.PageOcr;
using valreza.Learning.Domain.ValueObjects.Recognition;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Linq;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;

namespace valreza.Recognition.Recognition
{
    public static class ValrezaExtensions
    {

        /// <summary>
        /// Searches in a fixed order and returns the first hit: header Results by key, then
        /// free-form fields by key, then each page's result groups by FieldName or OriginalName.
        /// The document itself must not be null, as there is no null check here.
        /// </summary>
        public static string GetFieldText(this RecognitionDocument document, string fieldName)
        {
            if (document.Results.ContainsKey(fieldName))
            {
                return document.Results[fieldName].Text;
            }

            // Page results are searched only when FreeFormResults is set; without it, a field
            // missing from Results yields an empty string.
            if (document.FreeFormResults != null)
            {
                if (document.FreeFormResults.Fields.ContainsKey(fieldName))
                {
                    return document.FreeFormResults.Fields[fieldName].Text;
                }

                foreach (var page in document.Pages)
                {
                    foreach (var dataItem in page.Value.Results)
                    {
                        // Within a page, the first group holding a match wins, and pages are
                        // visited in dictionary order.
                        var dataResult = dataItem.Value.FirstOrDefault(c => c.FieldName == fieldName || c.OriginalName == fieldName);
                        if (dataResult != null)
                        {
                            return dataResult.Text;
                        }
                    }
                }
            }

            // An empty string, not null, signals that the field was not found anywhere.
            return string.Empty;
        }

        public static string GetText(this RecognitionDocument document)
        {
            if (document != null)
            {
                var builder = new StringBuilder();
                foreach (var field in document.Results)
                {
                    // Each field is written through its value's string form; a null document
                    // yields an empty string instead of text.
                    builder.AppendLine("Feld " + field.Value);
                }

                foreach (var table in document.DataTables)
                {
                    // Each table gets a heading line followed by one line per row from the row's
                    // ToString.
                    builder.AppendFormat("Tabelle {0}:", table.TableName);
                    builder.AppendLine();
                    foreach (var row in table.Rows)
                    {
                        builder.AppendLine(row.ToString());
                    }
                }

                return builder.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Result als Base64-String
        /// </summary>
        public static string SerializeToBase64String(this MultiPageResultReader document)
        {
            string result;
            // BinaryFormatter writes the whole object graph, so every type it reaches must be
            // serializable; the stream's bytes are then Base64-encoded.
            using (var memoryStream = new MemoryStream())
            {
                try
                {
                    var formatter = new BinaryFormatter();
                    formatter.Serialize(memoryStream, document);
                }
                finally
                {
                    result = Convert.ToBase64String(memoryStream.ToArray());
                }
            }
            return result;
        }

        /// <summary>
        /// Result als Base64-String
        /// </summary>
        public static string SerializeToBase64String(this RecognitionDocument document)
        {
            string result;
            using (var memoryStream = new MemoryStream())
            {
                try
                {
                    var formatter = new BinaryFormatter();
                    formatter.Serialize(memoryStream, document);
                }
                finally
                {
                    result = Convert.ToBase64String(memoryStream.ToArray());
                }
            }
            return result;
        }

        public static MultiPageResultReader DeserializeFromBase64String(this MultiPageResultReader document, string base64String)
        {
            // Any failure, whether invalid Base64, a formatter error or a graph of another type,
            // yields null instead of an exception.
            try
            {
                var base64EncodedBytes = Convert.FromBase64String(base64String);
                var binaryFormatter = new BinaryFormatter();
                var memoryStream = new MemoryStream(base64EncodedBytes);
                var result = (MultiPageResultReader)binaryFormatter.Deserialize(memoryStream);

                return result;
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// Counts header results whose Safe flag is set plus line-item cells whose validity IsSafe,
        /// skipping null tables. For example, 3 safe header fields and tables with 2 and 4 safe
        /// cells give 9, or 3 with noLineItems.
        /// </summary>
        public static int SafeFieldCount(this RecognitionDocument document, bool noLineItems = false)
        {
            if (document != null)
            {
                var fieldcount = document.Results.Values.Count(c => c.Safe);

                if (noLineItems)
                    return fieldcount;

                var linecount = document.DataTables
                                        .Where(c => c != null)
                                        .Select(table => table.Rows
                                                              .SelectMany(c => c.LinkedDataCells)
                                                              .Count(c => c.Validity.IsSafe()))
                                        .Sum();
                return linecount + fieldcount;
            }
            else
                return 0;
        }

        public static int PlausibleFieldCount(this RecognitionDocument document, bool noLineItems = false)
        {
            if (document != null)
            {
                // Header fields use their Plausible flag, while cells count when their state is
                // Plausible or any ValidityState value ordered after it.
                var fieldcount = document.Results.Values.Count(c => c.Plausible);

                if (noLineItems)
                    return fieldcount;

                var linecount = document.DataTables
                                        .Where(c => c != null)
                                        .Select(table => table.Rows
                                                              .SelectMany(c => c.LinkedDataCells)
                                                              .Count(c => c.Validity.State >= ValidityState.Plausible))
                                        .Sum();
                return linecount + fieldcount;
            }
            else
                return 0;
        }

        public static int FieldCount(this RecognitionDocument document, bool noLineItems = false)
        {
            if (document != null)
            {
                // Counts every header result regardless of validity.
                var fieldcount = document.Results.Values.Count();

                if (noLineItems)
                    return fieldcount;

                var linecount = document.DataTables
                                        .Where(c => c != null)
                                        .Select(table => table.Rows
                                                              .SelectMany(c => c.LinkedDataCells)
                                                              .Count())
                                        .Sum();
                return linecount + fieldcount;
            }
            else
                return 0;
        }

        public static int FieldCount(this LineItemDataTable table)
        {
            if (table != null)
            {
                // Takes the table's CellCount rather than counting linked cells as the document
                // overload does.
                var linecount = table.CellCount;
                return linecount;
            }
            else
                return 0;
        }

        /// <summary>
        /// Same safe-cell count as one table's share in the document-level SafeFieldCount; null
        /// gives 0.
        /// </summary>
        public static int SafeFieldCount(this LineItemDataTable table)
        {
            if (table != null)
            {
                var linecount = table.Rows.SelectMany(c => c.LinkedDataCells)
                                          .Count(c => c.Validity.IsSafe());
                return linecount;
            }
            else
                return 0;
        }

        public static int PlausibleFieldCount(this LineItemDataTable table)
        {
            if (table != null)
            {
                var linecount = table.Rows.SelectMany(c => c.LinkedDataCells)
                                          .Count(c => c.Validity.State >= ValidityState.Plausible);
                return linecount;
            }
            else
                return 0;
        }
    }
}
