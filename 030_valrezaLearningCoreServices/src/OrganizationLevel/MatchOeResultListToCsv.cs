/*
 * Writes one scan's recognition results to a semicolon-separated CSV file named after the barcode.
 * Export keeps its inputs in static properties and builds a DataSet from them. The first table
 * holds the classified recipient fields. Each later table holds one OE match result, grouped by
 * value list and unit key. WriteToFile then writes every table in DataSet order under section
 * headings. CreateTable defines the same columns for all tables: seven OE key columns plus one per
 * classification type. AddValueToColumn places each value in the column of its type and skips
 * repeats.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Recognition;
using Ninject;

namespace valreza.Learning.Core.Services.OrganizationLevel
{
    public static class MatchOeResultListToCsv
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(MatchOeResultListToCsv));
        /// <summary>
        /// Export stores its inputs here before building anything. The two table builders read
        /// these properties instead of taking parameters, so they depend on Export having set them
        /// first, and every call replaces the values of the previous one.
        /// </summary>
        private static OrganizationvalreZaMatchResultList MatchOeResultList { get; set; }
        private static ClassificationItemList ClassificationItemList { get; set; }
        private static string Barcode { get; set; }

        /// <summary>
        /// Export result to csv file
        /// </summary>
        /// <param name="matchOeResultList">OrganizationvalreZaMatchResultList</param>
        /// <param name="barcode">Barcode</param>
        /// <param name="exportPath">Export path</param>
        /// <param name="classificationItemList">ClassificationItemList</param>
        /// <param name="filenameAddition">Filename addition</param>
        public static void Export(OrganizationvalreZaMatchResultList matchOeResultList, string barcode,
            string exportPath, ClassificationItemList classificationItemList, string filenameAddition)
        {
            ClassificationItemList = classificationItemList;
            MatchOeResultList = matchOeResultList;
            Barcode = barcode;

            try
            {
                // The classification table must be added before the match tables. WriteToFile
                // treats the first table in the DataSet as the recognised-fields section and every
                // later table as a possible OE.
                DataSet dataSet = new DataSet(nameof(MatchOeResultListToCsv));

                //Add classification table
                dataSet.Tables.Add(CreateAndFillClassificationDataTable());

                //Add OE Tabeles
                dataSet.Tables.AddRange(CreateAndFillMatchResultTables());

                //Export all DataTables
                WriteToFile(dataSet, barcode, exportPath, filenameAddition);
            }
            catch (Exception ex)
            {
                // Errors from building the tables are written to the console and logged, not
                // rethrown, so Export returns normally either way. WriteToFile catches its own
                // errors separately.
                Console.WriteLine(ex);
                Log.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Save the DataSet to CSV
        /// </summary>
        /// <param name="dataset">dataset</param>
        /// <param name="barcode">barcode</param>
        /// <param name="exportPath">export path</param>
        /// <param name="filenameAddition">filename</param>
        public static void WriteToFile(DataSet dataset, string barcode = "na", string exportPath = @"C:\",
            string filenameAddition = "")
        {
            try
            {
                // An addition gets a leading underscore, so barcode "123" with addition "x" gives
                // "123_x.csv". A null or whitespace addition gives "123.csv".
                filenameAddition = string.IsNullOrWhiteSpace(filenameAddition) ? "" : "_" + filenameAddition;
                string csvFullFilename = Path.Combine(exportPath, barcode + filenameAddition + ".csv");

                if (!Directory.Exists(exportPath))
                {
                    Directory.CreateDirectory(exportPath);
                }

                StringBuilder sb = new StringBuilder();
                bool firstHeader = true;

                // Each table is written as a header line of quoted column names, then one line per
                // row, with values joined by semicolons.
                sb.AppendLine("Phase 2 - Erkannte Empfängerfelder");

                //Table
                foreach (DataTable table in dataset.Tables)
                {
                    //Columns
                    for (int i = 0; i < table.Columns.Count; i++)
                    {
                        if (i > 0)
                        {
                            sb.Append(";");
                        }

                        sb.Append("\"" + table.Columns[i].ColumnName + "\"");
                    }

                    sb.AppendLine();

                    //Rows
                    foreach (DataRow row in table.Rows)
                    {
                        for (int i = 0; i < row.ItemArray.Length; i++)
                        {
                            if (i > 0)
                            {
                                sb.Append(";");
                            }

                            // Every column is a non-null string that defaults to empty, so an
                            // unset cell is written as "".
                            sb.Append($"\"{row.ItemArray[i]}\"");
                        }

                        sb.AppendLine();
                    }

                    //Phase 2 ends, start Phase 3
                    if (firstHeader)
                    {
                        // The section heading for the OE tables is written right after the first
                        // table only. This is why the classification table has to come first.
                        firstHeader = false;
                        sb.AppendLine();
                        sb.AppendLine("Phase 3 - Mögliche OEs");
                    }
                    else
                    {
                        // Every table after the first ends with a hit line holding its row count.
                        // For example, a match table with three distinct values ends with
                        // "Treffer;3" and then a blank line.
                        sb.AppendLine($"Treffer;{table.Rows.Count}");
                        sb.AppendLine();
                    }
                }

                // Any existing file with the same name is removed, and the whole text is then
                // written in one call.
                if (File.Exists(csvFullFilename))
                {
                    File.Delete(csvFullFilename);
                }

                File.WriteAllText(csvFullFilename, sb.ToString(), Encoding.UTF8);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        /// <summary>
        /// Create and fill matched tables
        /// </summary>
        /// <returns>Array with matched tables</returns>
        private static DataTable[] CreateAndFillMatchResultTables()
        {
            List<DataTable> tempTableList = new List<DataTable>();
            // Results that share both value list id and unit key fall into one group. Each result
            // in a group still becomes its own table.
            var organizationvalreZaMatchResults = MatchOeResultList.GroupBy(
                p => new
                {
                    OrganizationLevel = p.ValueListId,
                    OrganizationUnitKey = p.OrganizationalUnitKey
                });

            DataTable table;

            //foreach match OE result list of organisation levels
            foreach (var matchResultListPerOe in organizationvalreZaMatchResults)
            {
                // foreach list of OE units in one organisation level
                foreach (OrganizationvalreZaMatchResult matchResult in matchResultListPerOe)
                {
                    // The table name is built from the group key plus the running table count, so
                    // several results in one group still produce tables with distinct names.
                    table = CreateTable($"OeTabele{matchResultListPerOe.Key.OrganizationLevel}-{matchResultListPerOe.Key.OrganizationUnitKey}-{tempTableList.Count}");

                    // A null classification gives the name "NoClassification". That name is not a
                    // column, so AddValueToColumn logs a warning and drops the value. A type that
                    // has no column, such as None, is dropped the same way.
                    foreach (MatchColumnResult matchColumnResult in matchResult.MatchColumnResultList)
                    {
                        // With useEmptyColumns set to false, every new value gets its own row
                        // carrying the group's level and unit key and the result's OU2 to OU6
                        // keys. Repeated values are skipped.
                        AddValueToColumn(table,
                            matchColumnResult.ClassificationItem == null
                                ? "NoClassification"
                                : matchColumnResult.ClassificationItem.TypeRating.Type.ToString(),
                                matchColumnResult.ValueListNormalizedValue.NormalizedValue,
                            false,
                            matchResultListPerOe.Key.OrganizationLevel.ToString(),
                            matchResultListPerOe.Key.OrganizationUnitKey,
                            matchResult.OrganizationalUnit2Key,
                            matchResult.OrganizationalUnit3Key,
                            matchResult.OrganizationalUnit4Key,
                            matchResult.OrganizationalUnit5Key,
                            matchResult.OrganizationalUnit6Key
                        );
                    }

                    // A result whose values were all dropped or repeated produces an empty table.
                    // Such tables are left out of the export.
                    if (table.Rows.Count > 0)
                    {
                        tempTableList.Add(table);
                    }
                }
            }

            DataTable[] dataTables = tempTableList.ToArray();

            return dataTables;
        }

        /// <summary>
        /// Create and fill classification table
        /// </summary>
        /// <returns>DataTable</returns>
        private static DataTable CreateAndFillClassificationDataTable()
        {
            DataTable classificationDataTable = CreateTable("ClassificationData");

            // The OCR text of each classification item goes into the column named after its type.
            foreach (ClassificationItem matchResult in ClassificationItemList)
            {
                var classificationItemType = matchResult.TypeRating;

                // With the default useEmptyColumns of true, values of different types share rows.
                // For example, Street "A", City "B", Street "C" gives row 1 with Street A and City
                // B. Because row 1 already holds A in Street, C goes into a new row 2.
                AddValueToColumn(classificationDataTable,
                    classificationItemType.Type.ToString(),
                    matchResult.RecognitionNormalizationItem.OcrItem.Text);
            }

            return classificationDataTable;
        }

        /// <summary>
        /// Add value to column in data table
        /// </summary>
        /// <param name="dataTable">DataTable</param>
        /// <param name="columnName">Columnname/title</param>
        /// <param name="text">Text to add to Colum</param>
        /// <param name="useEmptyColumns">Use empty columns if not in exact match</param>
        /// <param name="organsiationlevel">Organisation level</param>
        /// <param name="organsiationUnit">Organisation Unit</param>
        /// <param name="ou2">Organisation level 2</param>
        /// <param name="ou3">Organisation level 3</param>
        /// <param name="ou4">Organisation level 4</param>
        /// <param name="ou5">Organisation level 5</param>
        /// <param name="ou6">Organisation level 6</param>
        private static void AddValueToColumn(DataTable dataTable, string columnName, string text, bool useEmptyColumns = true,
            string organsiationlevel = "", string organsiationUnit = "", string ou2 = "", string ou3 = "", string ou4 = "",
            string ou5 = "", string ou6 = "")
        {
            // The column name comes from a type name or the fallback text. A name with no matching
            // column is logged and ignored instead of throwing.
            if (!dataTable.Columns.Contains(columnName))
            {
                Log.Warn($"Column '{columnName}' does not exist in table '{dataTable.TableName}'");
                return;
            }

            // Field<string> cannot return null here, because CreateTable makes every column
            // non-null with an empty default. Equals is therefore safe to call on each cell.
            DataRow row = dataTable.AsEnumerable()
                .FirstOrDefault(dataRow => dataRow.Field<string>(columnName).Equals(text));

            //Text already exists, do not add again
            if (row != null)
                return;

            //Find empty row
            row = dataTable.AsEnumerable()
                .FirstOrDefault(dataRow => dataRow.Field<string>(columnName).Equals(string.Empty));

            // A new row is created when no row has an empty cell in this column, or when the
            // caller asked for one row per value.
            if (row != null && useEmptyColumns)
            {
                Log.Debug(
                    $"Row exists, set value '{text}' for column '{columnName}' in table '{dataTable.TableName}'");
                row[columnName] = text;
            }
            else
            {
                Log.Debug(
                    $"Row does not exists, add new, set value '{text}' for column '{columnName}' in table '{dataTable.TableName}'");

                row = dataTable.NewRow();
                row[columnName] = text;

                // The level arrives as text. A numeric id is replaced by the value list's name;
                // for example, "5" becomes the name of value list 5. Non-numeric text, including
                // the empty default, is stored unchanged.
                if (int.TryParse(organsiationlevel, out int intValue))
                {
                    row["OeLevel"] = GetValuelistName(intValue);
                }
                else
                {
                    row["OeLevel"] = organsiationlevel;
                }

                row["OeUnit"] = organsiationUnit;
                row["OU2"] = ou2;
                row["OU3"] = ou3;
                row["OU4"] = ou4;
                row["OU5"] = ou5;
                row["OU6"] = ou6;

                dataTable.Rows.Add(row);
            }
        }
        
        /// <summary>
        /// Create a new data table
        /// </summary>
        /// <param name="tabelName">Name of the Table</param>
        /// <returns>Data Table</returns>
        private static DataTable CreateTable(string tabelName)
        {
            var dataTable = new DataTable(tabelName);

            List<string> columnNames = new List<string>()
            {
                "OeLevel",
                "OeUnit",
                "OU2",
                "OU3",
                "OU4",
                "OU5",
                "OU6"
            };

            // This gives the seven fixed OE columns plus one column for every
            // ClassificationItemType name except None. Every table therefore has the same layout,
            // and the header lines in the CSV line up.
            columnNames.AddRange(Enum.GetNames(typeof(ClassificationItemType)).ToList());

            //Remove first type(none)
            columnNames.Remove(ClassificationItemType.None.ToString());

            foreach (var columnName in columnNames)
            {
                // Non-null columns with an empty default mean every cell in a new row starts as
                // "". AddValueToColumn looks for this value to find free cells.
                dataTable.Columns.Add(new DataColumn(columnName, typeof(string))
                {
                    AllowDBNull = false,
                    DefaultValue = string.Empty
                });
            }

            return dataTable;
        }

        /// <summary>
        /// Get value list name by value list id
        /// </summary>
        /// <param name="valulistId">Value list id</param>
        /// <returns>Name of value list</returns>
        private static string GetValuelistName(int valulistId)
        {
            // The service is resolved from the IoC kernel on every call, so each new match row
            // with a numeric level makes one service lookup.
            var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
            IValueList valueList = valueListService.GetValueList(valulistId);
            return valueList.Name;
        }
    }
}
