/*
 * Builds an empty line item data table whose columns follow a line item table's structure, then
 * fills the type column of its rows. CreateDataTableByStructure adds the "Typ" column only when
 * the structure has more than one type. FillTypeColumn writes a cell only when that column exists,
 * so the two methods stay in step through the shared constant.
 */
using System;
using System.Linq;
using Ninject;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using Field = valreza.Learning.Domain.Entities.Recognition.Field;
using valreza.CaptureThis.Common.Recognition.LineItems;

namespace valreza.Learning.Core.Services.LineItems.Recognition
{
    public class LineItemTableHelper
    {
        /// <summary>
        /// Name of the type column. Both methods read it, so renaming it here changes where cells
        /// are created and where they are looked for.
        /// </summary>
        private const string columnNameOfLineIntemType = "Typ";


        public static LineItemDataTable CreateDataTableByStructure(LineItemTable linkedLineItemTable)
        {
            if (linkedLineItemTable == null) throw new ArgumentNullException("linkedLineItemTable");
            LineItemDataTable lineItemTable = new LineItemDataTable();
            lineItemTable.TableId = linkedLineItemTable.Id;
            lineItemTable.TableName = linkedLineItemTable.TableName; 
            lineItemTable.FFSkriptName = linkedLineItemTable.FFSkriptName;
            lineItemTable.LinkedLineItemTable = linkedLineItemTable;
			lineItemTable.RecognitionSource = valreza.CaptureThis.Common.Recognition.RecognitionSource.Unknown;
       lineItemTable.OcrType = valreza.AF.Common.PageOcr.OcrType.no;
            
            // With no Types the result has no columns at all, only the identity and source fields
            // set above.
            if (linkedLineItemTable.Types != null)
            {
                if (linkedLineItemTable.Types.Count > 1) //If we have only one type we don't need a artikeltype colum
                {
                    lineItemTable.Columns.Add(columnNameOfLineIntemType);
                }

                foreach (LineItemType lineItemType in linkedLineItemTable.Types)
                {
                    // Only types flagged UseForTableColumns contribute columns. The type column
                    // above is still added when the count is over one.
                    if (lineItemType.UseForTableColumns)
                    {
                        foreach (Field field in lineItemType.Fields.Values)
                        {
                            // Columns are keyed by field name, so a name shared across types gives
                            // one column, taken from the first type that has it. For example,
                            // types A and B both with "Menge" produce one "Menge" column carrying
                            // A's field id and field types.
                            bool colExist = lineItemTable.Columns[field.Name] != null;
                            if (!colExist)
                            {
                                var listOfFieldTypeInternalName = field.FieldTypes.Select(x => x.InternalName);
                                lineItemTable.Columns.Add(field.Name, field.InternalName, listOfFieldTypeInternalName, field.Id);
                            }
                        }
                    }
                }
            }

            return lineItemTable;
        }

        public static void FillTypeColumn(LineItemTable lineItemTable, LineItemDataRow lineItemDataRow)
        {
            if (lineItemDataRow.DataTable.Columns[columnNameOfLineIntemType] != null)
            {
                LineItemType type = null;
                // Ids of zero or below skip the lookup, so the cell gets the translated fallback
                // text.
                if (lineItemDataRow.LineItemTypeId > 0)
                {
                    type = lineItemTable.GetType(lineItemDataRow.LineItemTypeId);
                }
                // The translated text for Unbekannt is used whenever no type was resolved, whether
                // the id was not positive or the lookup returned null.
                string val = type != null ? type.DisplayName : valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Translation.Service.ITranslationService>().Translate(valreza.Translation.TranslationKeys.Unbekannt, "Unbekannt");
                LineItemDataCell lineItemDataCell = CaptureThis.Common.Extensions.LineItemExtensions.CreateDataCell(val, lineItemDataRow.Page, CaptureThis.Common.Recognition.RecognitionType.Raw, lineItemDataRow.DataTable.RecognitionSource, columnNameOfLineIntemType, 0);
                lineItemDataRow.AddDataCell(columnNameOfLineIntemType, lineItemDataCell, true);
            }
        }
    }
}
