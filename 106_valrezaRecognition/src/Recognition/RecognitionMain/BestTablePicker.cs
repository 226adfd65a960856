/*
 * Decides which recognized line-item table stands for each invoice and writes the chosen tables
 * back into the recognition results. PickBestTables reads the "InvoiceLineItems" containers and
 * "ClassifiedInvoices" list from the result variables. It scores each invoice by whether its
 * "TotalPrice" column sums to a net amount found on its pages. It may swap a "Werkstattrechnung"
 * with its duplicate, builds a merged table from the four category tables for invoices flagged
 * HasAudatexInvoice, and then replaces the results' "Invoice Line Items" table with the merged
 * selection. The private helpers compute column sums, merge tables and copy rows through column
 * mappings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Gutachten;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Recognition.Export;
using valreza.Recognition.Recognition.PostScriptActions.AOTemp;
using valreza.AF.Common;
using valreza.Learning.Core.IServices;
using valreza.Recognition.Recognition.Analyzer;
using Ninject;

namespace valreza.Recognition.Recognition.RecognitionMain
{
    public static class BestTablePicker
    {
        /// <summary>
        /// Nothing happens unless results is non-null and holds both "InvoiceLineItems" and
        /// "ClassifiedInvoices"; both are cast directly to their list types. Containers are matched
        /// to invoices by reference through container.Invoice.
        /// </summary>
        public static void PickBestTables(RecognitionResultSet results, MultiPageResultReader reader,Profile profile)
        {
            List<InvoiceDataTableContainer> containers = null;
            if (results != null)
            {

                if (results.Variables.ContainsKey("InvoiceLineItems") &&
                    results.Variables.ContainsKey("ClassifiedInvoices"))
                {
                    containers = (List<InvoiceDataTableContainer>)results.Variables["InvoiceLineItems"];
                    List<Invoice> invoices = (List<Invoice>)results.Variables["ClassifiedInvoices"];
                    // filteredTables collects tables accepted as final; removedTables collects
                    // line-item tables whose column sum did not match. Both feed the merge at the
                    // end.
                    var filteredTables = new List<LineItemDataTable>();
                    var removedTables = new List<LineItemDataTable>();
                    foreach (Invoice invoice in invoices)
                    {
                        InvoiceDataTableContainer container = containers.FirstOrDefault(c => c.Invoice == invoice);
                        // Invoices with HasAudatexInvoice are not scored here, so their
                        // ColumnSumCorrect and RowCount keep whatever values they already had.
                        if (container != null && invoice.HasAudatexInvoice == false)
                        {
                            LineItemDataTable tbl = container.LineItemDataTables.FirstOrDefault(c => c.TableName == "Invoice Line Items");

                            if (tbl != null)
                            {
                                invoice.ColumnSumCorrect = ColumnSumCorrect(container, tbl, results);
                                invoice.RowCount = tbl.Rows.Count;
                            }
                        }
                    }
                    //sofern eine Kopie vorhanden ist, dann darauf pruefen
                    var werksrechnungs = invoices.Where(c => c.Type == "Werkstattrechnung");
                    // The Where query is lazy, so a copy promoted to "Werkstattrechnung" below is
                    // also visited by this loop if it comes later in the list.
                    foreach (Invoice invoice in werksrechnungs)
                    {
                        if (invoice.ColumnSumCorrect) continue;
                        if (invoice.Duplicate != null)
                        {
                            Invoice copy = invoice.Duplicate;
                            // Roles swap when the copy's sum matched or it has more rows. For
                            // example, an invoice with 3 rows and a failed sum, whose duplicate
                            // has 5 rows, becomes "Rechnungskopie" and the duplicate becomes the
                            // "Werkstattrechnung". The Original and Duplicate links are reversed
                            // to match.
                            if (copy.ColumnSumCorrect == true || copy.RowCount > invoice.RowCount)
                            {
                                
                                invoice.Type = "Rechnungskopie";
                                invoice.Original = copy;
                                invoice.Duplicate = null;
                                copy.Duplicate = invoice;
                                copy.Original = null;
                                copy.Type = "Werkstattrechnung";
                            }
                        }
                    }
                    
                    // For the "ExpertiseCheck" profile only the scoring and swapping above take
                    // effect; no tables are rebuilt or replaced.
                    if (profile.DisplayName == "ExpertiseCheck")
                        return;
                    
                    
                    // ToList takes a snapshot of the invoices typed "Werkstattrechnung" after the
                    // swaps, so promoted copies are processed and demoted originals are not.
                    foreach (Invoice invoice in invoices.Where(c => c.Type == "Werkstattrechnung").ToList())
                    {
                        var container = containers.FirstOrDefault(c => c.Invoice == invoice);
                        if (container != null)
                        {
                            // kalkulation stays null unless the invoice has HasAudatexInvoice and
                            // "Kalkulation_Invoice" exists, and TranslateEskFieldsForInvoice below
                            // receives it either way.
                            Endsummenkalkulation kalkulation = null;
                            if (invoice.HasAudatexInvoice)
                            {
   
                                LineItemDataTable wageTable = container.LineItemDataTables.FirstOrDefault(c => c.TableName == "Arbeitslohn");


                                LineItemDataTable additionalCostable =
                                    container.LineItemDataTables.FirstOrDefault(c => c.TableName == "Nebenkosten");

                                LineItemDataTable paintingTable =
                                    container.LineItemDataTables.FirstOrDefault(c => c.TableName == "Lackierung");


                                // The translation steps run only when the calculation variable
                                // exists, but the merge further down does not depend on it. They
                                // run in a fixed order: painting time first, then the
                                // wage-to-additional-cost move, then the calculation fields and
                                // paint material.
                                if (results.Variables.ContainsKey("Kalkulation_Invoice"))
                                {
                                    kalkulation = (Endsummenkalkulation)results.Variables["Kalkulation_Invoice"];

                                    CalculationTranslater2.TranslateLackierzeit(kalkulation, results, paintingTable, reader,
                                                                        profile, "_Invoice");
                                    LabourTableCorrector.TranslateArbeitslohnToNebenkosten(wageTable, additionalCostable, kalkulation, results,
                                        profile, true);
                                    CalculationTranslater2.TranslateCalculationFields(kalkulation, results, reader,null,
                                                                                      " (Rechnung)");
                                    CalculationTranslater2.TranslateLackMaterial(kalkulation, results, reader,
                                                                                      " (Rechnung)");
                                }
                                LineItemDataTable partTable = container.LineItemDataTables.FirstOrDefault(c => c.TableName == "Ersatzteile");


                                // A merged table is built only when all four category tables exist
                                // and at least one of them has rows.
                                if (wageTable != null && additionalCostable != null && paintingTable != null && partTable != null &&
                                    (wageTable.Rows.Any() || additionalCostable.Rows.Any() || paintingTable.Rows.Any()
                                     || partTable.Rows.Any()))
                                {
                                    if (profile.DisplayName != "ExpertiseCheck")
                                    {
                                        // MergeTablesToLineItems also sets container.FinalTable,
                                        // so the "Invoice Line Items" fallback below is skipped
                                        // for this container.
                                        LineItemDataTable final = MergeTablesToLineItems(wageTable, additionalCostable, paintingTable, partTable,
                                            container);
                                        filteredTables.Add(final);
                                    }
                                    
                                }

                            }
                            CalculationTranslater2.TranslateEskFieldsForInvoice(kalkulation, results, reader, " (Rechnung)", invoice.Pages);
                            // Falls back to the recognized "Invoice Line Items" table when no
                            // final table has been chosen. It is accepted only if its column sum
                            // matched; otherwise it is kept aside in removedTables.
                            if (container.FinalTable == null)
                            {
                                LineItemDataTable lineItems = container.LineItemDataTables.FirstOrDefault(c => c.TableName == "Invoice Line Items");
                                if (invoice.ColumnSumCorrect)
                                {
                                    container.FinalTable = lineItems;
                                    filteredTables.Add(lineItems);
                                }
                                else
                                    if (lineItems != null) 
                                        removedTables.Add(lineItems);
                                
                            }
                        }
                    }
                    // Removed tables are written back only when at least one table was accepted.
                    if (filteredTables.Any())
                    {
                        LineItemDataTable origin = results.DataTables.FirstOrDefault(c => c.TableName == "Invoice Line Items");
                        if (origin != null)
                        {                            
                            results.DataTables.Remove(origin);
                        }
                        // Union drops repeated references, and accepted tables come first, so the
                        // first accepted table becomes the merge target that receives all other
                        // rows.
                        results.DataTables.Add(MergeTables(filteredTables.Union(removedTables).ToList()));
                    }

                }
            }
        }


        /// <summary>
        /// The sum of "TotalPrice" is computed once and compared page by page. The method returns
        /// true at the first page whose net amount matches, and false when the column is missing or
        /// no page matches.
        /// </summary>
        private static bool ColumnSumCorrect(InvoiceDataTableContainer container, LineItemDataTable invoiceLineItems,
            RecognitionResultSet results)
        {
            
            var totalColumn = invoiceLineItems.Columns["TotalPrice"];
            if (totalColumn != null)
            {
                var sum = GetColumnAmount(invoiceLineItems, "TotalPrice");
                foreach (int page in container.Invoice.Pages)
                {
                    // "NetCash" on the page is preferred over "Nettobetrag" on the page.
                    var totalLineItemPriceResult = results.GetResult("NetCash", page) ??
                                                   results.GetResult("Nettobetrag", page);
                    if (totalLineItemPriceResult == null)
                    {
                        // The page-agnostic "Nettobetrag" lookup is accepted only if that result
                        // lies on the current page.
                        totalLineItemPriceResult = results.GetResult("Nettobetrag");
                        if (totalLineItemPriceResult != null && totalLineItemPriceResult.Page != page)
                            totalLineItemPriceResult = null;
                    }
                    if (totalLineItemPriceResult != null)
                    {
                        if (!string.IsNullOrEmpty(totalLineItemPriceResult.Text))
                        {
                            

                            var totalLineItemPrice = totalLineItemPriceResult.Text.ConvertAmount(new CultureInfo("de-DE"));
                            // The parsed amount is compared with the column sum through IsSimilar,
                            // with 0.04m passed as its second argument.
                            if (totalLineItemPrice.HasValue && totalLineItemPrice.IsSimilar(sum, 0.04m))
                            {
                                return true;


                            }
                        }
                    }

                }
            }
            return false;
        }

        /// <summary>
        /// Returns 0 for a null table or a missing column. Cells that are missing or have empty
        /// text add nothing.
        /// </summary>
        private static decimal GetColumnAmount(LineItemDataTable table, string columnName)
        {
            if (table == null) return 0;
            var column = table.Columns[columnName];
            if (column == null) return 0;
            Decimal sum = default(Decimal);
            foreach (LineItemDataRow row in table.Rows)
            {
                LineItemDataCell cell = row[columnName];
                if (cell != null)
                {
                    if (!string.IsNullOrEmpty(cell.Text))
                    {

                        // Asterisks and spaces are trimmed before parsing with the de-DE culture.
                        // A decimal InternalValue overrides the parsed text; for example, text
                        // "12,50" with InternalValue 13m adds 13.
                        var price = cell.Text.Trim('*', ' ').ConvertAmount(new CultureInfo("de-DE"));
                        if (cell.InternalValue !=  null && cell.InternalValue is decimal)
                        {
                            price = (decimal)cell.InternalValue;
                        }
                        if (price != null)
                        {
                            sum += (decimal)price;
                        }
                    }
                }
            }
            return sum;
        }

        /// <summary>
        /// Appends the rows of every later table to the first table and returns that first table. A
        /// single table is returned unchanged, and an empty list gives null.
        /// </summary>
        private static LineItemDataTable MergeTables(List<LineItemDataTable> toMerge)
        {

            if (toMerge.Count > 1)
            {
                var first = toMerge.FirstOrDefault();
                if (first != null)
                {
                    try
                    {
                        foreach (var table in toMerge.Skip(1))
                        {
                            // The loop runs over a snapshot of the rows, so moving rows into the
                            // first table does not disturb the enumeration of the source
                            // collection.
                            foreach (var row in table.Rows.ToList())
                            {
                                //transfer Column
                                foreach (var cell in row.LinkedDataCells)
                                {
                                    // Missing columns are created on the target before the row is
                                    // added, so every cell of the row has a same-named column
                                    // there.
                                    if (first.Columns[cell.ParentColumn.ColumnName] == null)
                                    {
                                        first.Columns.Add(cell.ParentColumn.ColumnName);
                                    }
                                }

                                first.Rows.Add(row);

                                // Each cell is re-pointed to the target table's column of the same
                                // name, so the moved cells refer to columns of the table that now
                                // holds them.
                                foreach (var cell in row.LinkedDataCells)
                                {
                                    if (first.Columns[cell.ParentColumn.ColumnName] != null)
                                    {
                                        cell.ParentColumn = first.Columns[cell.ParentColumn.ColumnName];

                                    }
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        
                    }
                }
                
            }
            return toMerge.FirstOrDefault();
        }

        /// <summary>
        /// Builds a new "Invoice Line Items" table whose rows follow a fixed order: wages ("Lohn"),
        /// parts ("Teile"), additional costs ("Nebenkosten"), then painting ("Lack Lohn"). Each
        /// category uses its own column mapping, and each row is tagged with its category label.
        /// </summary>
        private static LineItemDataTable MergeTablesToLineItems(LineItemDataTable wageTable, LineItemDataTable additionalCostable, LineItemDataTable paintingTable,LineItemDataTable partTable,
            InvoiceDataTableContainer container)
        {
            var result = new LineItemDataTable();
            result.TableName = "Invoice Line Items";


            //mappings and rows arbeitslohn
            var arbeitslohnMapping = MappingFactory.GetColumnsArbeitslohnAudatexForLineItemMapping();
            CopyRowsToTableTableByMapping(wageTable, result, arbeitslohnMapping, "Lohn");
            
            
            var partsMapping = MappingFactory.GetColumnsErsatzteileAudatexForLineItemMapping();
            CopyRowsToTableTableByMapping(partTable, result, partsMapping,"Teile");


            //mappings and rows Nebenkosten
            var additionalCostsMapping = MappingFactory.GetColumnsNebenkostenAudatexForLineItemMapping();
            CopyRowsToTableTableByMapping(additionalCostable, result, additionalCostsMapping,"Nebenkosten");
            
            //mappings and rows Lackierung
            var paintingMapping = MappingFactory.GetColumnsLackierungAudatexForLineItemMapping();
            CopyRowsToTableTableByMapping(paintingTable, result, paintingMapping,"Lack Lohn");
            // Storing the result as FinalTable stops PickBestTables from also using the recognized
            // line-item table for this container.
            container.FinalTable = result;
            return result;
        }

        /// <summary>
        /// Returns without doing anything for a null or empty source table.
        /// </summary>
        private static void CopyRowsToTableTableByMapping(LineItemDataTable sourceTable,
            LineItemDataTable destinationTable, FieldAndTableMapping columns, string typeToSet)
        {
            if (sourceTable == null) return;
            if (sourceTable.Rows.Count == 0) return;

            // The "Zeilentyp" field and its internal value for typeToSet are resolved once through
            // the IoC kernel and shared by all rows. If the field is not found, no type cells are
            // written.
            var field = IoC_Kernel.Kernel.Instance.Get<IFieldService>().GetField("Zeilentyp");
            object value = IoC_Kernel.Kernel.Instance.Get<IValueService>().GetInternalValue(field, typeToSet, -1);
            

            foreach (LineItemDataRow row in sourceTable.Rows)
            {
                // The destination row is created lazily, so a source row with no non-empty mapped
                // cell adds no row to the destination.
                LineItemDataRow destinationRow = null;
                foreach (var mapping in columns.ColumnMappingsForLineItems)
                {
                    // Within a mapping, only the first free-form column whose cell has text is
                    // used; that cell is cloned into the mapping's CaptureThisColumn, and break
                    // skips the remaining candidates.
                    foreach (var column in mapping.FreeFormColumns)
                    {
                        LineItemDataCell cell = row[column];
                        if (cell != null)
                        {
                            if (!string.IsNullOrEmpty(cell.Text))
                            {
                                var cellClone = (LineItemDataCell) cell.Clone();
                                if (destinationRow == null)
                                {
                                    destinationRow = new LineItemDataRow();
                                    destinationTable.Rows.Add(destinationRow);
                                }
                                if (destinationTable.Columns[mapping.CaptureThisColumn] == null)
                                {
                                    destinationTable.Columns.Add(mapping.CaptureThisColumn);
                                }
                                destinationRow.AddDataCell(mapping.CaptureThisColumn, cellClone);
                                break;
                            }
                        }
                    }

                    if (destinationRow != null)
                    {
                        // The type cell carries both the label and its resolved internal value,
                        // and it takes the page of the source row.
                        if (!string.IsNullOrEmpty(typeToSet) && field != null)
                        {
                            if (destinationRow.DataTable.Columns["Zeilentyp"] == null)
                            {
                                // When the "Zeilentyp" column is missing, it is created with the
                                // field's Id.
                                destinationRow.DataTable.Columns.Add("Zeilentyp","" , null,field.Id);
                            }
                            destinationRow.AddDataCell(field.Name, typeToSet, value, Rectangle.Empty, Rectangle.Empty,
                                ValidityContainer.Default, row.Page);
                        }
                    }
                }
            }
        }

        
    }
}
