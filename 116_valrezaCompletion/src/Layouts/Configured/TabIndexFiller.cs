using valreza.CompletionV2.Common.ConfiguredLayout;

namespace valreza.Completion.Layouts.Configured
{
    /// <summary>
    /// Traverses a <see cref="LayoutItem"/>-Tree to set its TabIndices
    /// Initial TabIndex is set to 0
    /// </summary>
    internal class TabIndexFiller
    {
        private int _tabIndex = 0;

        public void CreateMissingTabIndices(LayoutItem parent)
        {
            // Items with a TabIndex of 0 or less receive the next running number in depth-first
            // order, parent before children; positive indices are kept.
            if (parent.TabIndex <= 0)
            {
                parent.TabIndex = _tabIndex;
                _tabIndex++;
            }

            // Children are numbered in the order they were added to Childs, so call order in the
            // layout code decides tab order.
            foreach (var child in parent.Childs)
            {
                CreateMissingTabIndices(child);
            }
        }
    }
}
