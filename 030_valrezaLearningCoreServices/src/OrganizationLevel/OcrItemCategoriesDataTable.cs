/*
 * Builds a measuring table with one row per OCR item. The row records which address categories the
 * item carries and, for each category, whether a high-confidence classification of that item
 * agrees. GetAndCreateDataTable replaces the static base table and defines its columns: Barcode
 * and OcrItemText, then each of ten categories followed by its OeMatch_ column, then
 * DocumentRegion. FillDataTable walks the inner items of every normalized region and adds one row
 * for each. While doing so it increments total and per-category counters on the DebugMeasuringData
 * it is passed, both for found categories and for confirmed matches.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.Services.OrganizationLevel
{
    public static class OcrItemCategoriesDataTable
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(OcrItemCategoriesDataTable));
        /// <summary>
        /// Holds the table built by the latest GetAndCreateDataTable call. CreateBaseTable adds its
        /// columns to this field, so the field must be assigned first.
        /// </summary>
        private static DataTable _baseTable;
        private class InternalNameOcrItemCategoriesMapper
        {
            /// <summary>
            /// These strings are both column names and the values compared in the counter methods.
            /// An OCR item category is counted only when it equals one of them exactly, including
            /// "Firstname" with a lower-case n.
            /// </summary>
            public static string ZipCode => "ZipCode";
            public static string Company => "Company";
            public static string Salutation => "Salutation";
            public static string FirstName => "Firstname";
            public static string Surname => "Surname";
            public static string Street => "Street";
            public static string City => "City";
            public static string Country => "Country";
            public static string Title => "Title";
            public static string Description => "Description";
        }

        /// <summary>
        /// Get and create basic data table
        /// </summary>
        /// <returns>DataTable</returns>
        public static DataTable GetAndCreateDataTable()
        {
            // A new table is created on every call. A table returned by an earlier call keeps its
            // rows and no longer shares the field.
            _baseTable = new DataTable("BaseTable");
            CreateBaseTable();
            return _baseTable;
        }

        /// <summary>
        /// Create base table
        /// </summary>
        /// <returns>DataTable</returns>
        private static DataTable CreateBaseTable()
        {
            // The column order here is the table's column order. Each category column is directly
            // followed by its OeMatch_ partner, giving 23 columns in all.
            AddColumn(_baseTable, "Barcode", typeof(string));
            AddColumn(_baseTable, "OcrItemText", typeof(string));
            AddColumn(_baseTable, InternalNameOcrItemCategoriesMapper.Description, typeof(string), addOeMatchingColumn: true);
            AddColumn(_baseTable, InternalNameOcrItemCategoriesMapper.Company, typeof(string), addOeMatchingColumn: true);
            AddColumn(_baseTable, InternalNameOcrItemCategoriesMapper.Street, typeof(string), addOeMatchingColumn: true);
            AddColumn(_baseTable, InternalNameOcrItemCategoriesMapper.ZipCode, typeof(string), addOeMatchingColumn: true);
            AddColumn(_baseTable, InternalNameOcrItemCategoriesMapper.City, typeof(string), addOeMatchingColumn: true);
            AddColumn(_baseTable, InternalNameOcrItemCategoriesMapper.Country, typeof(string), addOeMatchingColumn: true);
            AddColumn(_baseTable, InternalNameOcrItemCategoriesMapper.Salutation, typeof(string), addOeMatchingColumn: true);
            AddColumn(_baseTable, InternalNameOcrItemCategoriesMapper.Title, typeof(string), addOeMatchingColumn: true);
            AddColumn(_baseTable, InternalNameOcrItemCategoriesMapper.Surname, typeof(string), addOeMatchingColumn: true);
            AddColumn(_baseTable, InternalNameOcrItemCategoriesMapper.FirstName, typeof(string), addOeMatchingColumn: true);
            AddColumn(_baseTable, "DocumentRegion", typeof(string));
            return _baseTable;
        }

        /// <summary>
        /// Add column
        /// </summary>
        /// <param name="baseTable">DataTable</param>
        /// <param name="columnName">Name of column</param>
        /// <param name="dataType">Type of datatype</param>
        /// <param name="allowDbNull">Allow Database null</param>
        /// <param name="addOeMatchingColumn">Add a matching column for the OE match</param>
        private static void AddColumn(DataTable baseTable, string columnName, Type dataType, bool allowDbNull = true,
            bool addOeMatchingColumn = false)
        {
            // allowDbNull defaults to true and every call here keeps that default. Cells left
            // unset in a row stay DBNull rather than empty.
            baseTable.Columns.Add(new DataColumn()
            {
                AllowDBNull = allowDbNull,
                ColumnName = columnName,
                DataType = dataType
            });

            //Dont add Barcod and DocumentarRegion Columns
            if (addOeMatchingColumn)
            {
                // The partner column is named by prefixing the category name, for example
                // "OeMatch_City". AddRowToTable builds the same name to mark a confirmed match.
                baseTable.Columns.Add(new DataColumn()
                {
                    AllowDBNull = allowDbNull,
                    ColumnName = "OeMatch_" + columnName,
                    DataType = dataType
                });
            }
        }

        /// <summary>
        /// Fill datatable
        /// </summary>
        /// <param name="dataTable">Data table</param>
        /// <param name="normalizedRegions">Normalized regions</param>
        /// <param name="classifications">Classifications</param>
        /// <param name="barcode">Barcode</param>
        /// <param name="debugMeasuringData">debug measuring data</param>
        public static void FillDataTable(DataTable dataTable, List<RecognitionNormalizationItem> normalizedRegions,
            ClassificationItemList classifications, string barcode, DebugMeasuringData debugMeasuringData)
        {
            // Only inner items become rows. A region with no inner items adds nothing, and the
            // outer region item itself is never written.
            foreach (RecognitionNormalizationItem normalizedRegion in normalizedRegions)
            {
                foreach (RecognitionNormalizationItem innerItem in normalizedRegion.InnerItems)
                {
                    AddRowToTable(dataTable, barcode, innerItem.OcrItem, classifications, debugMeasuringData);
                }
            }
        }

        /// <summary>
        /// Add new row to DataTable
        /// </summary>
        /// <param name="dataTable">Data Table</param>
        /// <param name="barccode">Barcode</param>
        /// <param name="ocrItem">ORC Item</param>
        /// <param name="classifications">Classifications</param>
        /// <param name="debugMeasuringData">Debug measuring data</param>
        private static void AddRowToTable(DataTable dataTable, string barccode, OcrItem ocrItem,
            ClassificationItemList classifications, DebugMeasuringData debugMeasuringData)
        {
            var newRow = dataTable.NewRow();

            // Every row gets the barcode, the OCR text and the region text. The category and match
            // cells stay DBNull unless marked below.
            newRow["Barcode"] = barccode;
            newRow["OcrItemText"] = ocrItem.Text;
            newRow["DocumentRegion"] = ocrItem.Region.ToString();

            // A category without a matching column is ignored. The counters therefore only see
            // known column names.
            foreach (string category in ocrItem.Categories)
            {
                if (dataTable.Columns.Contains(category))
                {
                    // This counter grows once per recognised category, not once per item. An item
                    // tagged with both City and ZipCode adds two.
                    debugMeasuringData.CountOfOcrItemsToProof++;
                    newRow[category] = "x";
                    FillCategoriesCount(category, debugMeasuringData);

                    //Check match
                    if (classifications.Any(x =>
                        x.RecognitionNormalizationItem.OcrItem.Equals(ocrItem) &&
                        x.TypeRating.Type == OcrItemCategoryConverter.ToClassificationItemType(category) &&
                        x.TypeRating.ValidityState == ValidityState.ClassificationWithHighConfidence))
                    {
                        // A matched category increments both the overall match counter and the
                        // per-category counter. For any category, the match count cannot exceed
                        // the category count from FillCategoriesCount.
                        debugMeasuringData.CountOfMatchedOcrItems++;
                        newRow["OeMatch_" + category] = "x";
                        FillMatchCount(category, debugMeasuringData);
                    }
                }
            }

            dataTable.Rows.Add(newRow);
        }

        /// <summary>
        /// Fill counting datas
        /// </summary>
        /// <param name="columnName">Columnname</param>
        /// <param name="debugMeasuringData">Datacontainer</param>
        private static void FillCategoriesCount(string columnName,
            DebugMeasuringData debugMeasuringData)
        {
            // Each check is independent and the names are distinct, so at most one counter is
            // incremented. A name not listed here changes nothing.
            if (columnName.Equals(InternalNameOcrItemCategoriesMapper.ZipCode))
            {
                debugMeasuringData.CategoriesCountZipcode++;
            }

            if (columnName.Equals(InternalNameOcrItemCategoriesMapper.City))
            {
                debugMeasuringData.CategoriesCountCity++;
            }

            if (columnName.Equals(InternalNameOcrItemCategoriesMapper.Street))
            {
                debugMeasuringData.CategoriesCountStreet++;
            }

            if (columnName.Equals(InternalNameOcrItemCategoriesMapper.Company))
            {
                debugMeasuringData.CategoriesCountCompany++;
            }

            if (columnName.Equals(InternalNameOcrItemCategoriesMapper.Description))
            {
                debugMeasuringData.CategoriesCountDescription++;
            }

            if (columnName.Equals(InternalNameOcrItemCategoriesMapper.FirstName))
            {
                debugMeasuringData.CategoriesCountFirstName++;
            }

            if (columnName.Equals(InternalNameOcrItemCategoriesMapper.Surname))
            {
                debugMeasuringData.CategoriesCountSurname++;
            }

            if (columnName.Equals(InternalNameOcrItemCategoriesMapper.Salutation))
            {
                debugMeasuringData.CategoriesCountSalutation++;
            }

            if (columnName.Equals(InternalNameOcrItemCategoriesMapper.Title))
            {
                debugMeasuringData.CategoriesCountTitle++;
            }

            if (columnName.Equals(InternalNameOcrItemCategoriesMapper.Country))
            {
                debugMeasuringData.CategoriesCountCountry++;
            }
        }

        /// <summary>
        /// Fill count match data in DebugMeasuringData
        /// </summary>
        /// <param name="columnName">Columnname</param>
        /// <param name="debugMeasuringData">Datacontainer</param>
        private static void FillMatchCount(string columnName,
            DebugMeasuringData debugMeasuringData)
        {
            // Mirrors FillCategoriesCount, incrementing the match counter of the same category
            // instead.
            if (columnName.Equals(InternalNameOcrItemCategoriesMapper.ZipCode))
            {
                debugMeasuringData.MatchCountZipcode++;
            }

            if (columnName.Equals(InternalNameOcrItemCategoriesMapper.City))
            {
                debugMeasuringData.MatchCountCity++;
            }

            if (columnName.Equals(InternalNameOcrItemCategoriesMapper.Street))
            {
                debugMeasuringData.MatchCountStreet++;
            }

            if (columnName.Equals(InternalNameOcrItemCategoriesMapper.Company))
            {
                debugMeasuringData.MatchCountCompany++;
            }

            if (columnName.Equals(InternalNameOcrItemCategoriesMapper.Description))
            {
                debugMeasuringData.MatchCountDescription++;
            }

            if (columnName.Equals(InternalNameOcrItemCategoriesMapper.FirstName))
            {
                debugMeasuringData.MatchCountFirstName++;
            }

            if (columnName.Equals(InternalNameOcrItemCategoriesMapper.Surname))
            {
                debugMeasuringData.MatchCountSurname++;
            }

            if (columnName.Equals(InternalNameOcrItemCategoriesMapper.Salutation))
            {
                debugMeasuringData.MatchCountSalutation++;
            }

            if (columnName.Equals(InternalNameOcrItemCategoriesMapper.Title))
            {
                debugMeasuringData.MatchCountTitle++;
            }

            if (columnName.Equals(InternalNameOcrItemCategoriesMapper.Country))
            {
                debugMeasuringData.MatchCountCountry++;
            }
        }
    }
}
