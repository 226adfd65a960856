/*
 * Chooses between two extracted line-item tables by keeping whichever has more rows, and gives the
 * chosen table the common name Invoice Line Items.
 */
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using System;

namespace valreza.Recognition.Recognition.Analyzer
{
    [Serializable]
    public class GetBestLineItems : valreza.Recognition.Analyzer.AnalyzerBase
    {
        public override string ToString()
        {
            return "Get best LineItems";
        }

        public override bool Analyze()
        {
            var table1 = Results.GetTable("Invoice Line Items 1");
            var table2 = Results.GetTable("Invoice Line Items TotalAmount");

            GetBestTable(table1, table2);

            return base.Analyze();
        }

        /// <summary>
        /// Returns the only non-null table, or the one with the larger Count, or table1 on a tie,
        /// and null when both are null. Counts 4 and 7 pick table2, and 5 and 5 pick table1.
        /// </summary>
        public static LineItemDataTable GetBestTable(LineItemDataTable table1, LineItemDataTable table2)
        {
            LineItemDataTable bestTable = null;

            if(table1 == null && table2 != null)
            {
                bestTable = table2;
            }
            else if(table1 != null && table2 == null)
            {
                bestTable = table1;
            }
            else if(table1 != null)
            {
                if(table1.Count > table2.Count)
                {
                    bestTable = table1;
                }
                else if(table2.Count > table1.Count)
                {
                    bestTable = table2;
                }
                else
                {
                    bestTable = table1;
                }
            }

            if(bestTable != null)
            {
                // The name is set on the chosen table object itself, so any other reference to
                // that table also sees it.
                bestTable.TableName = "Invoice Line Items";
            }

            return bestTable;
        }
    }
}
