namespace valreza.Workflow.Admin.Overview.GridVirtualizing
{
    using System.Collections.Generic;

    /// <summary>
    /// Source of a VirtualizingCollection: the total count and one range of items at a time.
    /// </summary>
    public interface IItemsProvider<T>
    {
        int FetchCount();

        IList<T> FetchRange(int startIndex, int count);
    }
}
