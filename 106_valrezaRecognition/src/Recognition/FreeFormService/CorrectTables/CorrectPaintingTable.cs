/*
 * Rewrites the operation-name cell in rows of the first free-form table named "Lackierung",
 * appending "OBERFLAECHENLACK S2" when a row's operation text and part number match one of two
 * fixed pairs. Correct looks the table up through GetTable and edits the cell objects in place, so
 * nothing is returned.
 */
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Recognition.Recognition.FreeFormService.CorrectTables
{
    public class CorrectPaintingTable
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(CorrectPaintingTable));

        public void Correct(RecognitionContainer container)
        {

            // Every step of the path down to DataTables is null-checked, so a partial recognition
            // result leaves the container untouched instead of throwing.
            if (container != null && container.RecognitionDocument != null && container.RecognitionDocument.FreeFormResults != null && container.RecognitionDocument.FreeFormResults.DataTables != null)
            {
                // A null result means no table has that name, and the method then does nothing.
                LineItemDataTable lineItemDataTable = GetTable(container);

                if (lineItemDataTable != null)
                {
                    _log.InfoFormat("CorrectPaintingTable");



                    foreach (var rowDoc in lineItemDataTable.Rows)
                    {


                        // The part-number cell can be null independently, so each match below
                        // checks it before reading its text.
                        var cell = rowDoc["Arbeitsgang-Benennung"];
                        var cellTeil = rowDoc["Teile-Nummer"];

                        if(cell != null)
                        {
                            // Both the operation text and the part number must match exactly,
                            // including spacing; a row with only one of them matching is left
                            // unchanged.
                            if (cell.Text == "TUER V L")
                            {
                                if(cellTeil != null && cellTeil.Text == "57 51 79 02")
                                {
                                    cell.Text = "TUER V L OBERFLAECHENLACK S2";
                                }

                            }

                            // This test runs after the first rewrite, but the rewritten text no
                            // longer equals "TANKKLAPPE", so a row can be changed at most once.
                            if(cell.Text == "TANKKLAPPE")
                            {
                                if (cellTeil != null && cellTeil.Text == "55 37 79 52")
                                {
                                    cell.Text = "TANKKLAPPE OBERFLAECHENLACK S2";
                                }

                            }


                        }
                       
                      
                    }

                }
            }

        }


        private LineItemDataTable GetTable(RecognitionContainer container)
        {
            // Only the first table with this name is corrected; FirstOrDefault yields null when
            // none exists.
            var lineItemDataTable = container.RecognitionDocument.FreeFormResults.DataTables.FirstOrDefault(c => c.TableName == "Lackierung");

            return lineItemDataTable;
        }

    }
}
