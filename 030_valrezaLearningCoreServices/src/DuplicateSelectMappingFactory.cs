/*
 * Translates a value list's column layout into a DuplicateSelectMapping. The source name is
 * "Value_" plus the list id, and each of six logical fields is matched by exact column name to a
 * column named "Value" plus that column's index, or to an empty string when the list has no such
 * column. Lists of the Database type are rejected with NotSupportedException.
 */
using System;
using System.Linq;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.DublicateChecker;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.Services
{
    /// <summary>
    /// Stellt eine Fabrik zur Erstellung von Instanzen von <see cref="DuplicateSelectMapping"/> basierend auf einer Feldzuordnung dar.
    /// </summary>
    public class DuplicateSelectMappingFactory
    {
        /// <summary>
        /// Erstellt ein DuplicateSelectMapping auf Basis eines Wertelisten-Typen.
        /// </summary>
        public DuplicateSelectMapping Create(IValueList valueList)
        {
            DuplicateSelectMapping result = DuplicateSelectMapping.Default;

            result.TableOrViewName = GetTableOrViewName(valueList);

            // ColumnName dem ColumnIndex zurodnen
            result.BarcodeColumn = GetColumnNameByValueListColumnName(valueList,  "Barcode");
            result.ClientNoColumn = GetColumnNameByValueListColumnName(valueList,  "MandantNo");
            result.SenderColumn = GetColumnNameByValueListColumnName(valueList,  "SenderNumber");
            result.DocumentNoColumn = GetColumnNameByValueListColumnName(valueList,  "DocumentNumber");
            result.DocumentDateColumn = GetColumnNameByValueListColumnName(valueList,  "DocumentDate");
            result.GrossAmountColumn = GetColumnNameByValueListColumnName(valueList,  "GrossTotal");
         
            return result;
        }

        private static string GetColumnNameByValueListColumnName(IValueList valueList, string name)
        {
            if (valueList.ListType == ValueListType.Value.Database)
            {
                throw new NotSupportedException(valueList.ListType.ToString());
            }

            // The comparison is ordinal and case-sensitive, and the first match wins. For example,
            // "SenderNumber" at ColumnIndex 3 maps to "Value3".
            var columnDescription = valueList.Columns.FirstOrDefault(x => x.ColumnName == name);
            if(columnDescription!=null)
                return "Value" + columnDescription.ColumnIndex;
            return "";
        } 


        private static string GetTableOrViewName(IValueList valueList)
        {
            if (valueList.ListType == ValueListType.Value.Database)
            {
                throw new NotSupportedException(valueList.ListType.ToString());
            }

            // For example, a list with Id 12 gives "Value_12".
            return "Value_" + valueList.Id;
        }
    }
}
