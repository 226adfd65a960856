/*
 * Renumbers line-item cells when one page is moved to a new position, shifting the pages in
 * between by one so that the order stays contiguous. For example, moving page 2 to 4 sets cells on
 * page 2 to 4 and shifts pages 3 and 4 down to 2 and 3. Moving page 4 to 2 sets 4 to 2 and shifts
 * pages 2 and 3 up to 3 and 4.
 */
using valreza.CaptureThis.Common.Recognition.LineItems;
using System.Collections.Generic;

namespace valreza.CompletionV2.Services
{
    public class PageRegionMover
    {
        public void Execute(int currentPage, int newPage, IEnumerable<LineItemDataTable> tableModels)
        {
            // Equal pages would otherwise match the first branch and change nothing anyway;
            // returning early skips the loop.
            if (currentPage == newPage) return;

            bool moveDown = currentPage > newPage;
            bool moveUp = currentPage < newPage;

            foreach (LineItemDataTable table in tableModels)
            {
                foreach (LineItemDataRow row in table.Rows)
                {
                    foreach (LineItemDataCell cell in row.LinkedDataCells)
                    {
                        // This is checked first so that the moved page's cells are not shifted
                        // again by the range tests below.
                        if (cell.Page == currentPage)
                        {
                            cell.Page = newPage;
                        }
                        else if (moveUp && cell.Page <= newPage && cell.Page > currentPage)
                        {
                            cell.Page -= 1;
                        }
                        else if (moveDown && cell.Page >= newPage && cell.Page < currentPage)
                        {
                            cell.Page += 1;
                        }
                    }
                }
            }
        }
    }
}
