/*
 * Lists every item of a PropertyGrid's tree depth-first, each parent before its children, by
 * climbing from the selected item to the root and then recursing through GridItems.
 */
using System.Collections.Generic;
using System.Windows.Forms;

public static class PropertyGridExtensions
{
    public static IEnumerable<GridItem> EnumerateAllItems(this PropertyGrid grid)
    {
        if (grid == null)
            yield break;
        GridItem start = grid.SelectedGridItem;
        // With no selection nothing is yielded, because the root is reached only through
        // SelectedGridItem.
        if (start == null)
            yield break;
        while (start.Parent != null)
            start = start.Parent;
        foreach (GridItem item in EnumerateAllItems(start))
            yield return item;
    }
    public static IEnumerable<GridItem> EnumerateAllItems(this GridItem item)
    {
        if (item == null)
            yield break;
        yield return item;

        foreach (GridItem child in item.GridItems)
            foreach (GridItem gc in EnumerateAllItems(child))
                yield return gc;
    }
}
