/*
 * Carries the column to sort by in an event. The column is fixed when the object is built, and
 * everything here is internal to the assembly.
 */
using System;
using System.Windows.Forms;

namespace valreza.LearningTool.UI
{
    public class SortElementsEventArgs : EventArgs
    {
        private ColumnSort sortColumn;
        internal ColumnSort SortColumn
        {
            get { return this.sortColumn; }
        }

        internal SortElementsEventArgs(ColumnSort sortColumn)
        {
            this.sortColumn = sortColumn;
        }

		/// <summary>
		/// Sort columns with explicit values; Undefined is 0, which is also the value of an unset
		/// field.
		/// </summary>
		internal enum ColumnSort
		{
			Undefined = 0,				
			Default = 1,
			Field = 2,
			PercentageOfStatisticRelevantData = 3,
			PercentageOfStatisticRelevantKnowledgeData = 4,
			OpenDocumentCount = 5,
			DarkCount = 6,
			RuleCount = 7,
			Keyword = 8,
			Fieldvalue = 9,
			Rulename = 10,
			SenderNumber = 11,
			SenderName = 12,
			PercentageOfSender = 13,
			ExportedCount = 14,
			GroupIndex = 15,
			DocumentPosition = 16,
			PercentageOfDarkProcessing = 17
		}
    }
}
