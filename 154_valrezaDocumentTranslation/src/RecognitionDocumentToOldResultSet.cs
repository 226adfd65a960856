/*
 * Builds an old-style RecognitionResultSet from a RecognitionDocument. It starts from a clone of
 * the document's free-form results, or from an empty set. Supplier results are copied in when they
 * are a RecognitionResultSet. The document's file names, field results and line-item tables are
 * then laid on top. Document values win: fields are overwritten by key, and a table with the same
 * name is swapped out.
 */
namespace valreza.DocumentTranslation
{
    using valreza.CaptureThis.Common.Recognition.LineItems;
    using valreza.Learning.Domain.ValueObjects.Recognition;
    using valreza.Recognition;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class RecognitionDocumentToOldResultSet
    {
        /// <summary>
        /// The true argument makes every compiled call to this method an error rather than a
        /// warning.
        /// </summary>
        [Obsolete("Bitte melden falls noch verwendet wird (Hinweis vom 06.03.2014)", true)]
        public RecognitionResultSet Translate(RecognitionDocument document)
        {
            // A null document still yields an empty set, and the null check below then skips all
            // copying.
            RecognitionResultSet resultSet = CreateRecognitionResultSet(document);
            if (document != null)
            {
                if (document.SupplierResults != null)
                {
                    // Supplier results of any other type are ignored without notice.
                    RecognitionResultSet set2 = document.SupplierResults as RecognitionResultSet;
                    if (set2 != null)
                    {
                        set2.WriteDataTo(resultSet);
                    }
                }
                resultSet.FileName = document.ArchiveId;
                resultSet.OriginalFileName = document.OriginalFileName;
                if (document.Results != null)
                {
                    foreach (KeyValuePair<string, valreza.CaptureThis.Common.Recognition.RecognitionResult> pair in document.Results)
                    {
                        // A key already filled from the clone or the supplier data is overwritten,
                        // so the document's own results take precedence.
                        if (resultSet.Fields.ContainsKey(pair.Key))
                        {
                            resultSet.Fields[pair.Key] = pair.Value;
                        }
                        else
                        {
                            resultSet.Fields.Add(pair.Key, pair.Value);
                        }
                    }
                }
                if (document.DataTables != null)
                {
                    foreach (LineItemDataTable table in document.DataTables)
                    {
                        LineItemDataTable table2 = resultSet.GetTable(table.TableName);
                        // If the set already holds this same table instance, nothing changes;
                        // otherwise the table that GetTable returns for that name is dropped
                        // before the document's table is appended.
                        if (table2 != table)
                        {
                            if (table2 != null)
                            {
                                // Builds a new list without every reference equal to table2,
                                // instead of removing in place.
                                resultSet.DataTables = resultSet.DataTables.Where<LineItemDataTable>(c => c != table2).ToList<LineItemDataTable>();
                            }
                            resultSet.DataTables.Add(table);
                        }
                    }
                }
            }
            return resultSet;
        }

        private static RecognitionResultSet CreateRecognitionResultSet(RecognitionDocument document)
        {
            // Casting through object lets the compiler accept the cast, which throws
            // InvalidCastException at run time if FreeFormResults is another type; Clone makes the
            // returned set a separate object from document.FreeFormResults.
            RecognitionResultSet set = ((document != null) && (document.FreeFormResults != null)) ? (RecognitionResultSet)((RecognitionResultSet)(object)document.FreeFormResults).Clone() : new RecognitionResultSet();
            return set;
        }
    }
}
