/*
 * Trains line-item recognition from one already recognized table. After checking its inputs, it
 * takes the row with the most entries as the sample. Each non-null cell of that row becomes a
 * structure entry in a TableCache, and each column linked to a header also gets a header entry in
 * a HeaderCache. Both caches go into one HeaderTableCacheGetter, which is handed to a
 * LineItemFinder with learning switched on before Process runs. The table the finder produces is
 * stored in RecognizedTable.
 */
using valreza.AF.Common.Recognition;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Recognition.Configuration;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace valreza.Recognition.LineItems.Learning
{
    public class TableAutoLearner
    {
        /// <summary>
        /// Result of the last RunAutoTrain. It keeps its previous value if a run throws before the
        /// end.
        /// </summary>
        private LineItemDataTable recognizedTable;

        public LineItemDataTable RecognizedTable { get => recognizedTable; set => recognizedTable = value; }

        /// <summary>
        /// Throws ArgumentException for a null or row-less table, a null connection or reader, or
        /// an empty identifier or file name.
        /// </summary>
        public void RunAutoTrain(LineItemDataTable table, String fileName, string supplierId, string identifier,
            System.Data.IDbConnection connection, AF.Common.PageOcr.MultiPageResultReader reader, List<string> articleFormats)
        {
            if (table == null)
            {
                throw new ArgumentException("Keine Tabelle zum trainieren vorhanden.");
            }


            if (table.Rows.Count == 0)
            {
                throw new ArgumentException("In der Tabelle sind keine Spalten zum trainieren vorhanden.");
            }

            if (connection == null)
            {
                throw new ArgumentException("Die Datenbankverbindung ist nicht vorhanden.");
            }

            if (String.IsNullOrEmpty(identifier))
            {
                throw new ArgumentException("Es muss ein identifier zum trainieren vorhanden sein.");
            }

            if (String.IsNullOrEmpty(fileName))
            {
                throw new ArgumentException("Der Dateiname darf nicht leer sein");
            }

            if (reader == null)
            {
                throw new ArgumentException("Keine OCR für den Trainigsvorgang vorhanden");
            }

            // The row count was checked above, so First cannot fail. OrderByDescending is stable,
            // so ties go to the earlier row: counts 3, 5, 5 pick the second row.
            var row = table.Rows.OrderByDescending(c => c.Count()).First();

            //  split the structure into the table and header section, header can have multi regions, so they are groupedo
            TableCache tableCache = new TableCache();
            HeaderCache headerCache = new HeaderCache();
            var columns = table.Columns.Select(x => new
            {
                ColumnName = x.ColumnName,
                FieldType = x.FieldType,
                LinkedHeader = x.LinkedHeader
            });


            // A column whose cell in the sample row is null gets neither a structure entry nor a
            // header entry.
            foreach (var item in columns)
            {

                var cellInfo = row[item.ColumnName];
                if (cellInfo != null)
                {
                    // The header entry is added before the column's structure entry so that the
                    // FirstOrDefault lookup below can find it.
                    if (item.LinkedHeader != null)
                    {
                        LineItemHeaderConfiguration newconfig = new LineItemHeaderConfiguration();
                        newconfig.FieldName = item.ColumnName;
                        newconfig.AddRegion(item.LinkedHeader.Region);
                        newconfig.FieldValues = new List<string>();
                        newconfig.FieldValues.Add(item.LinkedHeader.Text);
                        headerCache.Headers.Add(newconfig);
                    }

                    LineItemStructureConfiguration config = new LineItemStructureConfiguration();
                    config.Fieldtype = item.FieldType;
                    config.Fieldname = item.ColumnName;

                    var region = cellInfo.Region;
                    // Uses the first inner item of the linked OCR item when there is one.
                    if (config.Fieldtype == FieldType.ArticleNumber && cellInfo.LinkedOcrItem != null && cellInfo.LinkedOcrItem.InnerItems.Any())
                    {
                        //  Für Article Fields wird nur ein Rechteck benötigt, ansonsten entstehen Probleme wenn Senf und Mainlabel zusammen erkannt wurden.
                        region = cellInfo.LinkedOcrItem.InnerItems.ElementAt(0).Region;
                    }

                    config.Region = region;
                    if (config.Formats == null)
                        config.Formats = new List<string>();
                    // The sample cell's text becomes a known format for this column.
                    config.Formats.Add(cellInfo.Text);
                    if (headerCache != null)
                    {
                        // Passes null when the column has no linked header, because FirstOrDefault
                        // then finds no entry.
                        config.AddHeaderConfiguration(headerCache.Headers.FirstOrDefault(c => c.FieldName == item.ColumnName), region);
                    }
                    else
                    {
                        config.AddHeaderConfiguration(null, region);
                    }

                    tableCache.Structure.Add(config);
                }

            }

            var tableContainer = new HeaderTableCacheGetter();
            tableContainer.TableCache = tableCache;
            tableContainer.HeaderCache = headerCache;
            // Links the two caches by copying the table cache's LinkedHeader into the header
            // cache's Identifier, replacing the random Guid HeaderCache started with.
            headerCache.Identifier = tableCache.LinkedHeader;


            // Given article formats replace, rather than extend, the sample text for the first
            // ArticleNumber column. The caller's list is assigned by reference, so later changes
            // to it show up in the cache.
            if (articleFormats != null)
            {
                var articleconfig = tableCache.Structure.FirstOrDefault(c => c.Fieldtype == FieldType.ArticleNumber);
                if (articleconfig != null)
                {
                    articleconfig.Formats = articleFormats;
                }
            }




            //
            //  run the learning algorithm
            //
            LineItemFinder finder = new LineItemFinder();
            finder.OcrResults = reader;
            // The same container serves both lookups, so the finder sees exactly the two caches
            // built above.
            finder.GetHeaderCache = tableContainer;
            finder.GetTableCache = tableContainer;
            finder.Connection = connection;
            finder.TableName = table.TableName;
            finder.ItemName = table.TableName;
            finder.Configuration = new ScriptConfiguration();

            finder.UseLearning = true;
            finder.Results = new RecognitionResultSet();
            // A related amount field, if present, is added to the result set both as a result and
            // under its ItemName in Fields.
            if (table.RelatedAmountField != null)
            {
                finder.Results.AddResult(table.RelatedAmountField, false);
                finder.Results.Fields.Add(table.RelatedAmountField.ItemName, table.RelatedAmountField);
            }


            reader.Reinit();

            finder.Process(null);

            // The caches exist only in locals and the finder. Only the finder's DataTable is kept.
            this.recognizedTable = finder.DataTable;
        }


    }
}
