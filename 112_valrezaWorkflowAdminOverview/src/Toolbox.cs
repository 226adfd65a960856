/*
 * An items control that wraps each item in a ToolboxItem container unless the item already is one,
 * and keeps an item size that defaults to 150 by 150.
 */
using System.Windows;
using System.Windows.Controls;

namespace valreza.Workflow.Admin.Overview
{
    public class Toolbox : ItemsControl
    {
        private Size itemSize = new Size(150, 150);

        public Size ItemSize
        {
            get => itemSize;
            set => itemSize = value;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new ToolboxItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is ToolboxItem;
        }
    }
}
