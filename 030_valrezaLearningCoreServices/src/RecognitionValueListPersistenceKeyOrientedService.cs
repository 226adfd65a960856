/*
 * Collects, for each recognition field, which of its value lists have no key column or more than
 * one, and writes this out as an indented text report. Each CheckForKeyColumnsByFieldsResult pairs
 * a field with value lists and their key-column descriptions. CheckForKeyColumnsByFieldsResults
 * merges results for the same field through UpSert, and WriteToDisc then renders the whole list to
 * a file. The two exception types describe the same two conditions, and the multiple-key one
 * carries the column descriptions.
 */
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace valreza.Learning.Core.Services
{
    #region HelperMethods by and for KeyOriented Methods(HomeFunction)

    public class CheckForKeyColumnsByFieldsResult
    {
        public Field Field { get; }
        /// <summary>
        /// Maps each value list to the columns found as its key. An empty list stands for a value
        /// list without a key column, and a list of two or more for an ambiguous one.
        /// </summary>
        public Dictionary<IValueList, List<ValueListColumnDescription>> ValuelistsWithKeyColumns = new Dictionary<IValueList, List<ValueListColumnDescription>>();

        /// <summary>
        /// Seeds the value list with an empty column list, so the report later shows it as having
        /// no key column.
        /// </summary>
        public CheckForKeyColumnsByFieldsResult(Field field, IValueList valueList)
        {
            this.Field = field;
            ValuelistsWithKeyColumns[valueList] = new List<ValueListColumnDescription>();
        }

        public CheckForKeyColumnsByFieldsResult(Field field, IValueList valueList, List<ValueListColumnDescription> keyColumnDescriptions)
        {
            this.Field = field;
            ValuelistsWithKeyColumns[valueList] = keyColumnDescriptions;
        }
    }

    public class CheckForKeyColumnsByFieldsResults : List<CheckForKeyColumnsByFieldsResult>
    {
        /// <summary>
        /// Merges into an existing entry for the same field, or appends a new one, so repeated
        /// calls for one field build a single entry.
        /// </summary>
        public void UpSert(CheckForKeyColumnsByFieldsResult itemToUpsert)
        {
            // Field.CompareTo is used here as an equality predicate, and the first matching entry
            // wins.
            CheckForKeyColumnsByFieldsResult foundItem = this.Find(item => item.Field.CompareTo(itemToUpsert.Field));
            if (foundItem != null)
            {
                foreach (KeyValuePair<IValueList, List<ValueListColumnDescription>> valueListWithKeyColumnDescriptions in itemToUpsert.ValuelistsWithKeyColumns)
                {
                    // A value list already recorded for this field is replaced, not appended to.
                    foundItem.ValuelistsWithKeyColumns[valueListWithKeyColumnDescriptions.Key] = valueListWithKeyColumnDescriptions.Value;
                }
            }
            else
                this.Add(itemToUpsert);
        }

        /// <summary>
        /// Writes one block per field: its name and id, then lines for each value list with zero or
        /// several key columns, ending with a blank line and a dashed separator.
        /// </summary>
        public void WriteToDisc(String fullFileName)
        {
            StringBuilder keyColumnsStringBuilder = new StringBuilder();
            Int32 tabCount = 0;

            foreach (CheckForKeyColumnsByFieldsResult item in this)
            {
                keyColumnsStringBuilder.AppendLine(String.Format("{0}Field InternalName/Id: {1}/{2}", Space(tabCount), item.Field.InternalName, item.Field.Id));
                if (item.ValuelistsWithKeyColumns.Count > 0)
                {
                    foreach (KeyValuePair<IValueList, List<ValueListColumnDescription>> pair in item.ValuelistsWithKeyColumns)
                    {
                        // tabCount counts spaces, not tabs: the field line sits at 0, a value list
                        // line at 1 and listed columns at 2. Every branch brings it back to 0
                        // before the next pair.
                        tabCount++;
                        if (pair.Value.Count == 0)
                        {
                            keyColumnsStringBuilder.AppendLine(String.Format("{0}ValueList Name/id '{1}/{2}': No KeyColumn", Space(tabCount), pair.Key.Name, pair.Key.Id));
                            tabCount--;
                        }
                        else
                        {
                            // A value list with exactly one key column falls through with no
                            // output, so the report shows only the zero and multiple cases.
                            if (pair.Value.Count > 1)
                            {
                                keyColumnsStringBuilder.AppendLine(String.Format("{0}ValueList Name/id '{1}/{2}': Multiple KeyColumn", Space(tabCount), pair.Key.Name, pair.Key.Id));
                                keyColumnsStringBuilder.AppendLine(Space(tabCount) + "Columns defined as KeyColumn:");
                                tabCount++;
                                foreach (ValueListColumnDescription keyColumnDescription in pair.Value)
                                {
                                    keyColumnsStringBuilder.AppendLine(Space(tabCount) + "Column ColumnName/Displayname " + keyColumnDescription.ColumnName + "/" + keyColumnDescription.Displayname);
                                }
                                tabCount--;
                            }
                            tabCount--;
                        }
                    }
                }
                keyColumnsStringBuilder.AppendLine();
                keyColumnsStringBuilder.AppendLine("--------------------------------------------------------------------");
            }

            // File.WriteAllText replaces any existing file at this path.
            File.WriteAllText(fullFileName, keyColumnsStringBuilder.ToString(), Encoding.UTF8);
        }

        #region Private Helper Methods

        /// <summary>
        /// Returns count spaces, e.g. 2 gives two spaces; 0 gives an empty string.
        /// </summary>
        private String Space(Int32 count)
        {
            if (count == 0)
            {
                return String.Empty;
            }
            else
            {
                StringBuilder sb = new StringBuilder(count);
                for (var i = 1; i <= count; i++)
                {
                    sb.Append(" ");
                }

                return sb.ToString();
            }
        }

        #endregion
    }

    /// <summary>
    /// Will be thrown if a ValueList has no KeyColumn
    /// </summary>
    public class ValueListKeyColumnNotFoundException : Exception
    {
        public ValueListKeyColumnNotFoundException()
        {
        }
    }

    /// <summary>
    /// Will be thrown if a ValueList has more than one KeyColumn
    /// </summary>
    public class ValueListMultipleKeyColumnsFoundException : Exception
    {
        /// <summary>
        /// Keeps the column descriptions passed in when the exception is created.
        /// </summary>
        public List<ValueListColumnDescription> KeyColumnDescriptions { get; }

        public ValueListMultipleKeyColumnsFoundException(List<ValueListColumnDescription> keyColumnDescriptions)
        {
            this.KeyColumnDescriptions = keyColumnDescriptions;
        }
    }
    #endregion
}
